/*
 * Extends List<ValidationError> with two guard helpers that each add at most one error per call.
 * Validators can therefore chain field checks on one collection and read an empty list as success.
 */
using System.Collections.Generic;

namespace DORTELOR.CertificateProfiles.Validators;

/// <summary>
/// Custom list of validation errors.
/// </summary>
public class ValidationErrorCollection : List<ValidationError>
{
	/// <summary>
	/// Adds new <see cref="ValidationError"/> into collection if <paramref name="value"/> is <see langword="null"/> or empty string.
	/// </summary>
	/// <param name="value">String to check</param>
	/// <param name="propertyName">Name of property which is checked.</param>
	/// <param name="errMsgResKey">Resx resource key regarding message.</param>
	/// <param name="message">Message which will be added as <see cref="ValidationError.ErrorMessage"/>.</param>
	public void AddNewIfStringIsNullOrEmpty(string value, string propertyName, string errMsgResKey, string message = null)
	{
		// Any non-empty string passes, including one made only of spaces. When message is null,
		// the default text names the property.
		if (!string.IsNullOrEmpty(value))
		{
			return;
		}

		Add(new ValidationError(propertyName, errMsgResKey, message ?? $"'{propertyName}' is null or empty."));
	}

	/// <summary>
	/// Adds new <see cref="ValidationError"/> into collection if string is <see langword="null"/>, empty or longer than <paramref name="length"/>.
	/// </summary>
	/// <param name="value">String to check</param>
	/// <param name="length">Allowed length of string.</param>
	/// <param name="propertyName">Name of property which is checked.</param>
	/// <param name="errMsgResKey">Resx resource key regarding message.</param>
	/// <param name="message">Message which will be added as <see cref="ValidationError.ErrorMessage"/>.</param>
	public void AddNewIfStringIsNUllOrEmptyOrLongerThan(string value, int length, string propertyName, string errMsgResKey, string message = null)
	{
		// The upper bound is inclusive: with length 2, 'CZ' passes, while null, '' and 'CZE' each
		// add one error. A caller can pass a null value to force the error.
		if (!string.IsNullOrEmpty(value) && value.Length <= length)
		{
			return;
		}

		Add(new ValidationError(propertyName, errMsgResKey, message ?? $"'{propertyName}' is null or empty or longer than {length}."));
	}
}

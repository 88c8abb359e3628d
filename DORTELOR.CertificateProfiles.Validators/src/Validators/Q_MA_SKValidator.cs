/*
 * Validates a mandate certificate in a fixed order: the common name, the mandatary person's names
 * and identity document, an optional address, the Mandator organization, then the mandatary
 * person's employer. Every step adds to one collection, so a single call reports all failing
 * fields. Mandator fields are tested by hand and then reported by passing a null value, which
 * always adds an error.
 */
using System;
using System.Collections.Generic;
using DORTELOR.CertificateProfiles.Definitions.QC;
using DORTELOR.CertificateProfiles.Validators.Internal;

namespace DORTELOR.CertificateProfiles.Validators.Validators;

/// <summary>
/// Validator for <see cref="Q_MA_SK"/>.
/// </summary>
public class Q_MA_SKValidator : ICertificateValidator<Q_MA_SK>
{
	/// <summary>
	/// Validates the <see cref="Q_MA_SK"/> for its specifications.
	/// </summary>
	/// <param name="data">Data with certificate information.</param>
	/// <returns>List of errors. If list is empty the <paramref name="data"/> are valid.</returns>
	public ValidationErrorCollection Validate(Q_MA_SK data)
	{
		// Uses the general common-name key; the person's names are checked separately against
		// GivenNameLength and SurnameLength.
		var errors = InternalValidator.ValidateCommonName(data.CommonName, ResxKeys.CommonNameGeneralEmpty);

		errors.AddNewIfStringIsNUllOrEmptyOrLongerThan(
			value: data.MandataryPerson?.FirstName?.Data,
			length: Configuration.GivenNameLength,
			propertyName: nameof(data.MandataryPerson.FirstName),
			errMsgResKey: ResxKeys.PersonNameEmpty,
			message: null);

		errors.AddNewIfStringIsNUllOrEmptyOrLongerThan(
			value: data.MandataryPerson?.LastName?.Data,
			length: Configuration.SurnameLength,
			propertyName: nameof(data.MandataryPerson.LastName),
			errMsgResKey: ResxKeys.PersonLastNameEmpty,
			message: null);

		// With no IdCardInfo object the value passed is null, so this call always adds
		// PrimaryIdCardIsEmpty.
		if (data?.MandataryPerson?.IdCardInfo is null)
		{
			errors.AddNewIfStringIsNullOrEmpty(
			value: data?.MandataryPerson?.IdCardInfo?.Data,
			propertyName: nameof(data.MandataryPerson.IdCardInfo),
			errMsgResKey: ResxKeys.PrimaryIdCardIsEmpty,
			message: null);
		}
		else
		{
			// AsSpan on a null Data string gives an empty span, so a missing value fails the
			// prefix test below instead of throwing.
			var idCardData = data.MandataryPerson.IdCardInfo.Data.AsSpan();
			// The country code sits right after the three-letter prefix: for 'IDCSK-123' the slice
			// is 'SK'. A value shorter than five characters yields an empty span, which never
			// equals a non-empty country name.
			var countryName = idCardData.Length >= 5 ? idCardData.Slice(3, 2) : ReadOnlySpan<char>.Empty;

			// One error covers both a wrong prefix and a country code that differs from
			// MandataryPerson.CountryName, e.g. 'PASCZ-1' with country 'SK'.
			if ((!idCardData.StartsWith("IDC") && !idCardData.StartsWith("PAS") && !idCardData.StartsWith("PNO")) ||
				!countryName.SequenceEqual(data.MandataryPerson.CountryName.Data))
			{
				errors.Add(new(
					nameof(data.MandataryPerson.IdCardInfo),
					ResxKeys.MandatarIdCardBadType,
					$"'MandataryPersonData.{nameof(data.MandataryPerson.IdCardInfo)}' must start with one of those: IDCss-, PASss-,PNOss-" +
					$" where 'ss' is {nameof(data.MandataryPerson.CountryName)}"));
			}

			// Only a PNO document requires a secondary identifier; for IDC and PAS documents it is
			// not checked. The first call reports a missing value, and the second also adds an
			// entry when the value exceeds SerialNumberLength.
			if (idCardData.StartsWith("PNO"))
			{
				errors.AddNewIfStringIsNullOrEmpty(
					value: data?.MandataryPerson?.SecondaryIdCardInfo?.Data,
					propertyName: nameof(data.MandataryPerson.SecondaryIdCardInfo),
					errMsgResKey: ResxKeys.MandatarSecondIdEmpty,
					message: $"'{nameof(data.MandataryPerson)}.{nameof(data.MandataryPerson.SecondaryIdCardInfo)}' cannot be null or empty if " +
					$"'{nameof(data.MandataryPerson)}.{nameof(data.MandataryPerson.IdCardInfo)}' starts with PNO.");

				errors.AddNewIfStringIsNUllOrEmptyOrLongerThan(
					value: data?.MandataryPerson?.SecondaryIdCardInfo?.Data,
					length: Configuration.SerialNumberLength,
					propertyName: nameof(data.MandataryPerson.SecondaryIdCardInfo),
					errMsgResKey: ResxKeys.MandatarSecondIdLength,
					message: $"'{nameof(data.MandataryPerson)}.{nameof(data.MandataryPerson.SecondaryIdCardInfo)}' cannot be longer than {Configuration.SerialNumberLength}");
			}
		}

		if (data?.MandataryPerson?.Address is not null)
		{
			errors.AddRange(InternalValidator.ValidateAddress(data.MandataryPerson.Address));
		}

		// The Mandator name is rejected when it is absent, exactly 'MANDANT ' with its trailing
		// space, or longer than OrganizationNameLength. A null Data value makes the length
		// comparison false.
		if (data?.Mandator?.OrganizationName is null || data?.Mandator?.OrganizationName.Data == "MANDANT " ||
			data?.Mandator?.OrganizationName?.Data?.Length > Configuration.OrganizationNameLength)
		{
			// Passing null forces the helper to add the error, so the condition above alone
			// decides whether an error is reported.
			errors.AddNewIfStringIsNUllOrEmptyOrLongerThan(
				value: null,
				length: Configuration.OrganizationNameLength,
				propertyName: nameof(data.Mandator.OrganizationName),
				errMsgResKey: ResxKeys.MandantOrgNameEmpty,
				message: $"'MandatorData.{nameof(data.Mandator.OrganizationName)}' cannot be null or empty or longer than {Configuration.OrganizationNameLength}.");
		}

		// The same three-way test applies to the identifier, bounded by SerialNumberLength; e.g. a
		// 65-character identifier is reported.
		if (data?.Mandator?.OrganizationIdentifier is null || data?.Mandator?.OrganizationIdentifier.Data == "MANDANT " ||
			data?.Mandator?.OrganizationIdentifier?.Data?.Length > Configuration.SerialNumberLength)
		{
			errors.AddNewIfStringIsNUllOrEmptyOrLongerThan(
				value: null,
				length: Configuration.SerialNumberLength,
				propertyName: nameof(data.Mandator.OrganizationIdentifier),
				errMsgResKey: ResxKeys.MandantOrgIdEmpty,
				message: $"'MandatorData.{nameof(data.Mandator.OrganizationIdentifier)}' cannot be null or empty or longer than {Configuration.SerialNumberLength}.");
		}

		// The employer's name and identifier go straight through the helper, so null, empty and
		// too-long values are all reported.
		errors.AddNewIfStringIsNUllOrEmptyOrLongerThan(
			value: data?.MandataryPersonEmployer?.OrganizationName?.Data,
			length: Configuration.OrganizationNameLength,
			propertyName: nameof(data.MandataryPersonEmployer.OrganizationName),
			errMsgResKey: ResxKeys.MandatarOrgNameEmpty,
			message: $"'{nameof(data.MandataryPersonEmployer)}.{nameof(data.MandataryPersonEmployer.OrganizationName)}' cannot be null or empty or longer than {Configuration.OrganizationNameLength}.");

		errors.AddNewIfStringIsNUllOrEmptyOrLongerThan(
			value: data?.MandataryPersonEmployer?.OrganizationIdentifier?.Data,
			length: Configuration.SerialNumberLength,
			propertyName: nameof(data.MandataryPersonEmployer.OrganizationIdentifier),
			errMsgResKey: ResxKeys.MandatarOrgIdEmpty,
			message: $"'{nameof(data.MandataryPersonEmployer)}.{nameof(data.MandataryPersonEmployer.OrganizationIdentifier)}' cannot be null or empty or longer than {Configuration.SerialNumberLength}.");

		return errors;
	}
}

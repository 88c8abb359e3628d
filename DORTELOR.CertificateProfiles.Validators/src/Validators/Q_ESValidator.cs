/*
 * Validates an electronic seal request: the common name, the organization with the true flag, and
 * a country name of one or two characters. Every error is collected in one list.
 */
using DORTELOR.CertificateProfiles.Definitions.QC;
using DORTELOR.CertificateProfiles.Validators.Internal;
using System.Collections.Generic;

namespace DORTELOR.CertificateProfiles.Validators.Validators;

/// <summary>
/// Validator for <see cref="Q_ES"/>.
/// </summary>
public class Q_ESValidator : ICertificateValidator<Q_ES>
{
	/// <summary>
	/// Validates the <see cref="Q_ES"/> for its specifications.
	/// </summary>
	/// <param name="data">Data with certificate information.</param>
	/// <returns>List of errors. If list is empty the <paramref name="data"/> are valid.</returns>
	public ValidationErrorCollection Validate(Q_ES data)
	{
		var errors = InternalValidator.ValidateCommonName(data.CommonName);
		errors.AddRange(InternalValidator.ValidateOrganization(data.Organization, true));

		// A null CountryName becomes a null value here and is reported under CountryNameEmpty;
		// 'CZ' passes and 'CZE' fails.
		errors.AddNewIfStringIsNUllOrEmptyOrLongerThan(
			data.CountryName?.Data,
			Configuration.CountryNameLength,
			nameof(data.CountryName),
			ResxKeys.CountryNameEmpty,
			null);

		return errors;
	}
}

/*
 * Checks a non-personal certificate with organization: the common name, the organization with the
 * true flag, and a country name of one or two characters. All three checks always run, and their
 * errors collect in one list.
 */
using DORTELOR.CertificateProfiles.Definitions.KC;
using DORTELOR.CertificateProfiles.Validators.Internal;
using System.Collections.Generic;

namespace DORTELOR.CertificateProfiles.Validators.Validators;

/// <summary>
/// Validator for <see cref="PublicNonPersonalCertificateWithOrganization"/>.
/// </summary>
public sealed class PublicNonPersonalCertificateWithOrganizationValidator : ICertificateValidator<PublicNonPersonalCertificateWithOrganization>
{
	/// <summary>
	/// Validates the <see cref="PublicNonPersonalCertificateWithOrganization"/> for its specifications.
	/// </summary>
	/// <param name="data">Data with certificate information.</param>
	/// <returns>List of errors. If list is empty the <paramref name="data"/> are valid.</returns>
	public ValidationErrorCollection Validate(PublicNonPersonalCertificateWithOrganization data)
	{
		var errors = InternalValidator.ValidateCommonName(data.CommonName);
		errors.AddRange(InternalValidator.ValidateOrganization(data.Organization, true));

		// CountryName may be null; the ?. operator turns that into a null value, which the helper
		// reports under OrgCountryIsEmpty.
		errors.AddNewIfStringIsNUllOrEmptyOrLongerThan(
			data.CountryName?.Data,
			Configuration.CountryNameLength,
			nameof(data.CountryName),
			ResxKeys.OrgCountryIsEmpty,
			null);

		return errors;
	}
}

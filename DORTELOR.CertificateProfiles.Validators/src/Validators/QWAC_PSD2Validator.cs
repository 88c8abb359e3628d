/*
 * Applies the same checks as QwacValidator, repeated inline rather than by calling it, and then
 * adds the payment-services rule on OrganizationIdentifier.
 */
using DORTELOR.CertificateProfiles.Definitions.QC;
using DORTELOR.CertificateProfiles.Validators.Internal;
using System.Collections.Generic;

namespace DORTELOR.CertificateProfiles.Validators.Validators;

/// <summary>
/// Validator for <see cref="QWAC_PSD2"/>.
/// </summary>
public sealed class QWAC_PSD2Validator : ICertificateValidator<QWAC_PSD2>
{
	/// <summary>
	/// Validates the <see cref="QWAC_PSD2"/> for its specifications.
	/// </summary>
	/// <param name="data">Data with certificate information.</param>
	/// <returns>List of errors. If list is empty the <paramref name="data"/> are valid.</returns>
	public ValidationErrorCollection Validate(QWAC_PSD2 data)
	{
		var errors = new ValidationErrorCollection();

		// A null common name is allowed and skipped; a given one goes through the SSL common-name
		// rules.
		if (data.CommonName is not null)
		{
			errors.AddRange(InternalValidator.ValidateSslCommonName(data.CommonName));
		}

		errors.AddRange(InternalValidator.ValidateOrganization(new(data.OrganizationName), false));
		errors.AddRange(InternalValidator.ValidateBusinessCategory(data.BusinessCategory));
		errors.AddRange(InternalValidator.ValidateQwacJurisdictionCountryName(data.JurisdictionCountryName));

		// This check runs last, so payment-services identifier errors follow the general website
		// errors in the list.
		errors.AddRange(InternalValidator.ValidatePsd2OrganizationIdentifier(data.OrganizationIdentifier));

		return errors;
	}
}

/*
 * Validates a website certificate. The common name is checked only when given; the organization,
 * business category and jurisdiction country are always checked, each through InternalValidator,
 * and all errors go into one list.
 */
using DORTELOR.CertificateProfiles.Definitions.QC;
using DORTELOR.CertificateProfiles.Validators.Internal;
using System.Collections.Generic;

namespace DORTELOR.CertificateProfiles.Validators.Validators;

/// <summary>
/// Validator for <see cref="QWAC"/>.
/// </summary>
public class QwacValidator : ICertificateValidator<QWAC>
{
	/// <summary>
	/// Validates the <see cref="QWAC"/> for its specifications.
	/// </summary>
	/// <param name="data">Data with certificate information.</param>
	/// <returns>List of errors. If list is empty the <paramref name="data"/> are valid.</returns>
	public ValidationErrorCollection Validate(QWAC data)
	{
		var errors = new ValidationErrorCollection();

		if (data.CommonName is not null)
		{
			errors.AddRange(InternalValidator.ValidateSslCommonName(data.CommonName));
		}

		// The organization object is built from OrganizationName alone and validated with false,
		// where the seal validators pass true.
		errors.AddRange(InternalValidator.ValidateOrganization(new(data.OrganizationName), false));
		errors.AddRange(InternalValidator.ValidateBusinessCategory(data.BusinessCategory));
		errors.AddRange(InternalValidator.ValidateQwacJurisdictionCountryName(data.JurisdictionCountryName));

		return errors;
	}
}

/*
 * Validates a pseudonym certificate. The common name goes through the pseudonym common-name check,
 * and the Pseudonym value must be present and at most PseudonymLength characters. An address is
 * checked only when one is given.
 */
using DORTELOR.CertificateProfiles.Definitions.KC;
using DORTELOR.CertificateProfiles.Validators.Internal;
using System.Collections.Generic;

namespace DORTELOR.CertificateProfiles.Validators.Validators;

/// <summary>
/// Validator for <see cref="PublicPseudonymCertificate"/>.
/// </summary>
public class PublicPseudonymCertificateValidator : ICertificateValidator<PublicPseudonymCertificate>
{
	/// <summary>
	/// Validates the <see cref="PublicPseudonymCertificate"/> for its specifications.
	/// </summary>
	/// <param name="data">Data with certificate information.</param>
	/// <returns>List of errors. If list is empty the <paramref name="data"/> are valid.</returns>
	public ValidationErrorCollection Validate(PublicPseudonymCertificate data)
	{
		var errors = InternalValidator.ValidatePseudonymCommonName(data.CommonName);

		// A missing Pseudonym, a null or empty Data value, or one longer than
		// 64 characters, adds one CommonNamePseudonymEmpty error.
		errors.AddNewIfStringIsNUllOrEmptyOrLongerThan(data.Pseudonym?.Data, Configuration.PseudonymLength, nameof(data.Pseudonym), ResxKeys.CommonNamePseudonymEmpty);

		if (data.Address is not null)
		{
			errors.AddRange(InternalValidator.ValidateAddress(data.Address));
		}

		return errors;
	}
}

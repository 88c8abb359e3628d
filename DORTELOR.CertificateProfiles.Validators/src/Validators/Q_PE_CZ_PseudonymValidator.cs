/*
 * Validates a pseudonym Q_PE_CZ request the same way as PublicPseudonymCertificateValidator. When
 * an IdCardInfo is given, it is also checked against CountryName.
 */
using DORTELOR.CertificateProfiles.Definitions.QC.PE;
using DORTELOR.CertificateProfiles.Validators.Internal;

namespace DORTELOR.CertificateProfiles.Validators.Validators;

/// <summary>
/// Validator for <see cref="Q_PE_CZ_Pseudonym"/>.
/// </summary>
public class Q_PE_CZ_PseudonymValidator : ICertificateValidator<Q_PE_CZ_Pseudonym>
{
	/// <summary>
	/// Validates the <see cref="Q_PE_CZ_Pseudonym"/> for its specifications.
	/// </summary>
	/// <param name="data">Data with certificate information.</param>
	/// <returns>List of errors. If list is empty the <paramref name="data"/> are valid.</returns>
	public ValidationErrorCollection Validate(Q_PE_CZ_Pseudonym data)
	{
		var errors = InternalValidator.ValidatePseudonymCommonName(data.CommonName);

		errors.AddNewIfStringIsNUllOrEmptyOrLongerThan(data.Pseudonym?.Data, Configuration.PseudonymLength, nameof(data.Pseudonym), ResxKeys.CommonNamePseudonymEmpty);

		if (data.Address is not null)
		{
			errors.AddRange(InternalValidator.ValidateAddress(data.Address));
		}

		// IdCardInfo is optional here; when it is absent, no identity-document error is raised.
		if (data.IdCardInfo is not null)
		{
			// ValidateIdCardInfo returns a single error or null rather than a collection, so only
			// a non-null result is added.
			var error = InternalValidator.ValidateIdCardInfo(data.IdCardInfo, data.CountryName, true);

			if (error is not null)
			{
				errors.Add(error);
			}
		}

		return errors;
	}
}

/*
 * Validates a personal certificate with the same steps as Q_PE_CZValidator. First come the person
 * errors, then the common name that AsCommonName composes from the person, checked against
 * CommonNameMaximumLength, then address errors when an address is present.
 */
using DORTELOR.CertificateProfiles.Definitions.KC;
using DORTELOR.CertificateProfiles.Validators.Internal;
using System.Collections.Generic;

namespace DORTELOR.CertificateProfiles.Validators.Validators;

/// <summary>
/// Validator for <see cref="PublicPersonalCertificate"/>.
/// </summary>
public class PublicPersonalCertificateValidator : ICertificateValidator<PublicPersonalCertificate>
{
	/// <summary>
	/// Validates the <see cref="PublicPersonalCertificate"/> for its specifications.
	/// </summary>
	/// <param name="data">Data with certificate information.</param>
	/// <returns>List of errors. If list is empty the <paramref name="data"/> are valid.</returns>
	public ValidationErrorCollection Validate(PublicPersonalCertificate data)
	{
		var errors = InternalValidator.ValidatePerson(data.Person, true, false, false);

		errors.AddRange(InternalValidator.ValidateCommonName(
			data.Person.AsCommonName(),
			ResxKeys.PersonCommonNameLength,
			$"CommonName cannot be null or empty and cannot be longer than {Configuration.CommonNameMaximumLength}. CommonName is concatenated from items " +
			$"'DegreeBeforeName' '{nameof(data.Person.FirstName)}' '{nameof(data.Person.LastName)}' 'DegreeAftername.'"));

		// The address is optional in this profile: a null address adds no error, while a given one
		// must pass every address rule.
		if (data.Address is not null)
		{
			errors.AddRange(InternalValidator.ValidateAddress(data.Address));
		}

		return errors;
	}
}

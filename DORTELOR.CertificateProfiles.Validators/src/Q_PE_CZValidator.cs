/*
 * Validates a Q_PE_CZ request in three steps. It starts from the person's errors, adds the check
 * of the common name that AsCommonName builds from the person, and adds address errors only when
 * an address is given. An empty result means every check passed.
 */
using DORTELOR.CertificateProfiles.Definitions.QC.PE;
using DORTELOR.CertificateProfiles.Validators.Internal;
using System.Collections.Generic;

namespace DORTELOR.CertificateProfiles.Validators;

/// <summary>
/// Validator for Q_PE_CZ.
/// </summary>
public class Q_PE_CZValidator : ICertificateValidator<Q_PE_CZ>
{
	/// <summary>
	/// Validates the <see cref="Q_PE_CZ"/> for its specifications.
	/// </summary>
	/// <param name="data">Data with certificate information.</param>
	/// <returns>List of errors. If list is empty the <paramref name="data"/> are valid.</returns>
	public ValidationErrorCollection Validate(Q_PE_CZ data)
	{
		var errors = InternalValidator.ValidatePerson(data.Person, true, false, false);

		// The custom key and message tell the user which person fields make up the common name, so
		// they know which ones to shorten.
		errors.AddRange(InternalValidator.ValidateCommonName(
			data.Person.AsCommonName(),
			ResxKeys.PersonCommonNameLength,
			$"CommonName cannot be null or empty and cannot be longer than {Configuration.CommonNameMaximumLength}. CommonName is concatenated from items " +
			$"'DegreeBeforeName' '{nameof(data.Person.FirstName)}' '{nameof(data.Person.LastName)}' 'DegreeAftername.'"));

		if (data.Address is not null)
		{
			errors.AddRange(InternalValidator.ValidateAddress(data.Address));
		}

		return errors;
	}
}

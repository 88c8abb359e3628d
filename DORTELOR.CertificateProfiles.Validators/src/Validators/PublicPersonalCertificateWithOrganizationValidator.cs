/*
 * Validates a personal certificate that also names an organization. The person, the common name
 * built from the person, the organization and an optional address are checked in turn, and all
 * errors are kept. The flag given at construction is forwarded to ValidateOrganization as its
 * second argument.
 */
using DORTELOR.CertificateProfiles.Definitions.KC;
using DORTELOR.CertificateProfiles.Validators.Internal;
using System.Collections.Generic;

namespace DORTELOR.CertificateProfiles.Validators.Validators;

/// <summary>
/// Validator for <see cref="PublicPersonalCertificateWithOrganization"/>.
/// </summary>
public class PublicPersonalCertificateWithOrganizationValidator : ICertificateValidator<PublicPersonalCertificateWithOrganization>
{
	/// <summary>
	/// Set once in the constructor and forwarded unchanged to ValidateOrganization, where other
	/// validators hard-code true or false instead.
	/// </summary>
	private readonly bool _validateOrgId;
	/// <summary>
	/// Ctor.
	/// </summary>
	public PublicPersonalCertificateWithOrganizationValidator(bool validateOrgId) => _validateOrgId = validateOrgId;

	/// <summary>
	/// Validates the <see cref="PublicPersonalCertificateWithOrganization"/> for its specifications.
	/// </summary>
	/// <param name="data">Data with certificate information.</param>
	/// <returns>List of errors. If list is empty the <paramref name="data"/> are valid.</returns>
	public ValidationErrorCollection Validate(PublicPersonalCertificateWithOrganization data)
	{
		var errors = InternalValidator.ValidatePerson(data.Person, true, false, false);

		errors.AddRange(InternalValidator.ValidateCommonName(
			data.Person.AsCommonName(),
			ResxKeys.PersonCommonNameLength,
			$"CommonName cannot be null or empty and cannot be longer than {Configuration.CommonNameMaximumLength}. CommonName is concatenated from items " +
			$"'DegreeBeforeName' '{nameof(data.Person.FirstName)}' '{nameof(data.Person.LastName)}' 'DegreeAftername.'"));

		// Organization errors follow the person and common-name errors, so the order of the list
		// mirrors the order of the checks.
		errors.AddRange(InternalValidator.ValidateOrganization(data.Organization, _validateOrgId));

		if (data.Address is not null)
		{
			errors.AddRange(InternalValidator.ValidateAddress(data.Address));
		}

		return errors;
	}
}

/*
 * Runs the full Q_ESValidator check on the same data, then adds the payment-services rules: the
 * organization identifier format and a ban on job titles.
 */
using DORTELOR.CertificateProfiles.Definitions.QC;
using DORTELOR.CertificateProfiles.Validators.Internal;
using System.Collections.Generic;

namespace DORTELOR.CertificateProfiles.Validators.Validators;

/// <summary>
/// Validator for <see cref="Q_ES_PSD2"/>.
/// </summary>
public class Q_ES_PSD2Validator : ICertificateValidator<Q_ES_PSD2>
{
	/// <summary>
	/// Validates the <see cref="Q_ES_PSD2"/> for its specifications.
	/// </summary>
	/// <param name="data">Data with certificate information.</param>
	/// <returns>List of errors. If list is empty the <paramref name="data"/> are valid.</returns>
	public ValidationErrorCollection Validate(Q_ES_PSD2 data)
	{
		var errors = new Q_ESValidator().Validate(data);

		// When Organization is null, null is handed to the identifier check.
		errors.AddRange(InternalValidator.ValidatePsd2OrganizationIdentifier(data.Organization?.OrganizationIdentifier));

		var jobTitles = data.Organization?.JobTitles;
		// Null or an empty list is accepted. Any entry adds exactly one error, however many titles
		// there are.
		if (jobTitles is not null && jobTitles.Count > 0)
		{
			errors.Add(new(nameof(data.Organization.JobTitles), ResxKeys.Psd2OrganizationJobTitlesNotNull, "'Q_ES_PSD2' 'Organization' must not have 'JobTitles'"));
		}

		return errors;
	}
}

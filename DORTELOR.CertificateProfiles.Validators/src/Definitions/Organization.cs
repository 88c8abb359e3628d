/*
 * Subject organization data. The constructor sets only OrganizationName; the identifier, unit name
 * and job titles stay null until assigned.
 */
using System.Collections.Generic;

namespace DORTELOR.CertificateProfiles.Definitions;

/// <summary>
/// Organization named in a certificate.
/// </summary>
public class Organization
{
	public Organization(OrganizationName organizationName) => OrganizationName = organizationName;

	public OrganizationName OrganizationName { get; set; }

	public OrganizationIdentifier OrganizationIdentifier { get; set; }

	public OrganizationUnitName OrganizationUnitName { get; set; }

	/// <summary>
	/// ValidateOrganization accepts null here and flags only titles longer than
	/// Configuration.TitleLength.
	/// </summary>
	public List<JobTitle> JobTitles { get; set; }
}

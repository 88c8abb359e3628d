namespace DORTELOR.CertificateProfiles.Definitions.KC;

/// <summary>
/// Public certificate of a device or service of an organization.
/// </summary>
public class PublicNonPersonalCertificateWithOrganization
{
	public CommonName CommonName { get; set; }

	public Organization Organization { get; set; }

	public CountryName CountryName { get; set; }
}

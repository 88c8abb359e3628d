namespace DORTELOR.CertificateProfiles.Definitions.KC;

/// <summary>
/// Public certificate of a natural person within an organization.
/// </summary>
public class PublicPersonalCertificateWithOrganization
{
	public Person Person { get; set; }

	public Organization Organization { get; set; }

	/// <summary>
	/// Optional.
	/// </summary>
	public Address Address { get; set; }
}

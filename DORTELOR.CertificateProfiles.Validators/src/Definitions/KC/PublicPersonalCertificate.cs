namespace DORTELOR.CertificateProfiles.Definitions.KC;

/// <summary>
/// Public certificate of a natural person.
/// </summary>
public class PublicPersonalCertificate
{
	public Person Person { get; set; }

	/// <summary>
	/// Optional.
	/// </summary>
	public Address Address { get; set; }
}

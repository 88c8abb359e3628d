namespace DORTELOR.CertificateProfiles.Definitions.KC;

/// <summary>
/// Public certificate under a pseudonym.
/// </summary>
public class PublicPseudonymCertificate
{
	public CommonName CommonName { get; set; }

	public Pseudonym Pseudonym { get; set; }

	/// <summary>
	/// Optional.
	/// </summary>
	public Address Address { get; set; }
}

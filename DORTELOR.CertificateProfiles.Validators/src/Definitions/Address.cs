namespace DORTELOR.CertificateProfiles.Definitions;

/// <summary>
/// Postal address of a certificate subject.
/// </summary>
public class Address
{
	public StreetAddress StreetAddress { get; set; }

	public LocalityName LocalityName { get; set; }

	public PostalCode PostalCode { get; set; }

	public StateOrProvinceName StateOrProvinceName { get; set; }
}

namespace DORTELOR.CertificateProfiles.Definitions.QC;

/// <summary>
/// Qualified website authentication certificate of a payment service provider.
/// </summary>
public class QWAC_PSD2 : QWAC
{
	public OrganizationIdentifier OrganizationIdentifier { get; set; }
}

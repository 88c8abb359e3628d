namespace DORTELOR.CertificateProfiles.Definitions.QC;

/// <summary>
/// Qualified website authentication certificate.
/// </summary>
public class QWAC
{
	/// <summary>
	/// Optional.
	/// </summary>
	public CommonName CommonName { get; set; }

	public OrganizationName OrganizationName { get; set; }

	public BusinessCategory BusinessCategory { get; set; }

	public JurisdictionCountryName JurisdictionCountryName { get; set; }
}

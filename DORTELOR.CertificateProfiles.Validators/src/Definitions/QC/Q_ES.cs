/*
 * Subject data of a qualified electronic seal; Q_ES_PSD2 inherits all three properties.
 */
namespace DORTELOR.CertificateProfiles.Definitions.QC;

/// <summary>
/// Qualified electronic seal.
/// </summary>
public class Q_ES
{
	public CommonName CommonName { get; set; }

	public Organization Organization { get; set; }

	public CountryName CountryName { get; set; }
}

namespace DORTELOR.CertificateProfiles.Definitions.QC.PE;

/// <summary>
/// Qualified certificate of a Czech natural person under a pseudonym.
/// </summary>
public class Q_PE_CZ_Pseudonym
{
	public CommonName CommonName { get; set; }

	public Pseudonym Pseudonym { get; set; }

	/// <summary>
	/// Optional.
	/// </summary>
	public Address Address { get; set; }

	/// <summary>
	/// Optional; when given, its country must be <see cref="CountryName"/>.
	/// </summary>
	public IdCardInfo IdCardInfo { get; set; }

	public CountryName CountryName { get; set; }
}

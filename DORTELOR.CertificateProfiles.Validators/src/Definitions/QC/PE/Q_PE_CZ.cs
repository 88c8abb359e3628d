namespace DORTELOR.CertificateProfiles.Definitions.QC.PE;

/// <summary>
/// Qualified certificate of a Czech natural person.
/// </summary>
public class Q_PE_CZ
{
	public Person Person { get; set; }

	/// <summary>
	/// Optional.
	/// </summary>
	public Address Address { get; set; }
}

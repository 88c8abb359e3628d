using System.Linq;

namespace DORTELOR.CertificateProfiles.Definitions;

/// <summary>
/// Natural person named in a certificate.
/// </summary>
public class Person
{
	public DegreeBeforeName DegreeBeforeName { get; set; }

	public FirstName FirstName { get; set; }

	public LastName LastName { get; set; }

	public DegreeAfterName DegreeAfterName { get; set; }

	public CountryName CountryName { get; set; }

	public IdCardInfo IdCardInfo { get; set; }

	/// <summary>
	/// Builds the common name from 'DegreeBeforeName' 'FirstName' 'LastName' 'DegreeAfterName', skipping empty items.
	/// </summary>
	public CommonName AsCommonName() => new(string.Join(" ",
		new[] { DegreeBeforeName?.Data, FirstName?.Data, LastName?.Data, DegreeAfterName?.Data }.Where(s => !string.IsNullOrEmpty(s))));
}

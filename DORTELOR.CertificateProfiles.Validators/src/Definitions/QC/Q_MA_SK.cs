namespace DORTELOR.CertificateProfiles.Definitions.QC;

/// <summary>
/// Slovak qualified mandate certificate: a mandatary person acting for a Mandator organization.
/// </summary>
public class Q_MA_SK
{
	public CommonName CommonName { get; set; }

	public MandataryPersonData MandataryPerson { get; set; }

	public Organization Mandator { get; set; }

	public Organization MandataryPersonEmployer { get; set; }
}

/// <summary>
/// The mandatary person: a <see cref="Person"/> with a second identity document and an address.
/// </summary>
public class MandataryPersonData : Person
{
	/// <summary>
	/// Required when <see cref="Person.IdCardInfo"/> starts with PNO.
	/// </summary>
	public IdCardInfo SecondaryIdCardInfo { get; set; }

	/// <summary>
	/// Optional.
	/// </summary>
	public Address Address { get; set; }
}

namespace DORTELOR.CertificateProfiles.Definitions.QC;

/// <summary>
/// Qualified electronic seal of a payment service provider: a <see cref="Q_ES"/> whose organization has a PSD2 identifier.
/// </summary>
public class Q_ES_PSD2 : Q_ES
{
}

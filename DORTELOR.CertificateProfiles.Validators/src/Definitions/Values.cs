/*
 * The single values of a certificate subject. Each holds the text of one subject attribute in Data.
 */
namespace DORTELOR.CertificateProfiles.Definitions;

/// <summary>
/// One value of a certificate subject.
/// </summary>
/// <param name="Data">Text of the value.</param>
public abstract record ProfileValue(string Data);

public sealed record CommonName(string Data) : ProfileValue(Data);

public sealed record Pseudonym(string Data) : ProfileValue(Data);

public sealed record CountryName(string Data) : ProfileValue(Data);

public sealed record FirstName(string Data) : ProfileValue(Data);

public sealed record LastName(string Data) : ProfileValue(Data);

public sealed record DegreeBeforeName(string Data) : ProfileValue(Data);

public sealed record DegreeAfterName(string Data) : ProfileValue(Data);

/// <summary>
/// Identity document, e.g. 'IDCCZ-123456789' (type IDC, PAS or PNO, country, '-', number).
/// </summary>
public sealed record IdCardInfo(string Data) : ProfileValue(Data);

public sealed record StreetAddress(string Data) : ProfileValue(Data);

public sealed record LocalityName(string Data) : ProfileValue(Data);

public sealed record PostalCode(string Data) : ProfileValue(Data);

public sealed record StateOrProvinceName(string Data) : ProfileValue(Data);

public sealed record OrganizationName(string Data) : ProfileValue(Data);

/// <summary>
/// Identifier of an organization, e.g. 'NTRCZ-12345678' or 'PSDCZ-CNB-123456'.
/// </summary>
public sealed record OrganizationIdentifier(string Data) : ProfileValue(Data);

public sealed record OrganizationUnitName(string Data) : ProfileValue(Data);

public sealed record JobTitle(string Data) : ProfileValue(Data);

public sealed record BusinessCategory(string Data) : ProfileValue(Data);

public sealed record JurisdictionCountryName(string Data) : ProfileValue(Data);

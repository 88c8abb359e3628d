namespace DORTELOR.NET.ZALLELIA.Enums;

/// <summary>
/// Type of a GeneralName (OpenSSL GEN_* values)
/// </summary>
public enum OpenSslGeneralNameType
{
    GEN_OTHERNAME = 0,
    GEN_EMAIL = 1,
    GEN_DNS = 2,
    GEN_X400 = 3,
    GEN_DIRNAME = 4,
    GEN_EDIPARTY = 5,
    GEN_URI = 6,
    GEN_IPADD = 7,
    GEN_RID = 8
}

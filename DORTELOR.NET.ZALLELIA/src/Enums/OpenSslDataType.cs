namespace DORTELOR.NET.ZALLELIA.Enums;

/// <summary>
/// ASN.1 string type of a value (OpenSSL V_ASN1_* values)
/// </summary>
public enum OpenSslDataType
{
    V_ASN1_UTF8STRING = 12,
    V_ASN1_NUMERICSTRING = 18,
    V_ASN1_PRINTABLESTRING = 19,
    V_ASN1_IA5STRING = 22
}

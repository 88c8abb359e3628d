namespace DORTELOR.NET.ZALLELIA.Enums;

/// <summary>
/// How DeleteOldCert picks the certificates to delete
/// </summary>
public enum DeleteOldCertOperations
{
    cptDelOldCertDefault = 0
}

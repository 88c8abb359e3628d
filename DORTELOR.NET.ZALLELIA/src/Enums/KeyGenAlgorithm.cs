namespace DORTELOR.NET.ZALLELIA.Enums;

/// <summary>
/// Algorithm of a generated key: RSA (RSAKeyLength applies) or ECDSA (ECCCurveOID applies)
/// </summary>
public enum KeyGenAlgorithm
{
    RSA_PUB_RSA1 = 1,
    ECDSA = 2
}

namespace DORTELOR.NET.ZALLELIA.Enums;

/// <summary>
/// RSA signature padding
/// </summary>
public enum Padding
{
    cptPadPKCS1 = 0,
    cptPadPSS = 1
}

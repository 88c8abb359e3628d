namespace DORTELOR.NET.ZALLELIA.Enums;

/// <summary>
/// Flags of key generation
/// </summary>
public enum KeyGenFlag
{
    cptKeyGenDefault = 0
}

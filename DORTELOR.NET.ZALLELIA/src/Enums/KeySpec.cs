namespace DORTELOR.NET.ZALLELIA.Enums;

/// <summary>
/// Which key of a container is meant
/// </summary>
public enum KeySpec
{
    cptKeyExchange = 1,
    cptSignature = 2
}

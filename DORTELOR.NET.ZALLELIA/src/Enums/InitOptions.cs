namespace DORTELOR.NET.ZALLELIA.Enums;

/// <summary>
/// Initialization options passed to ZALLELIA_Initialize
/// </summary>
public enum InitOptions
{
    cptInitDefault = 0
}

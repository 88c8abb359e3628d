namespace DORTELOR.NET.ZALLELIA.Enums;

/// <summary>
/// Configuration the module works with
/// </summary>
public enum Profile
{
    cptDefaultProfile = 0
}

namespace DORTELOR.NET.ZALLELIA.Enums;

/// <summary>
/// Language of the module's messages and alerts
/// </summary>
public enum Language
{
    cptLangDefault = 0,
    cptLangEnglish = 1
}

namespace DORTELOR.NET.ZALLELIA.Enums;

/// <summary>
/// GUI options passed to ZALLELIA_Initialize
/// </summary>
public enum GuiOptions
{
    cptGuiDefault = 0
}

using DORTELOR.NET.ZALLELIA.Enums;
using Newtonsoft.Json;

namespace DORTELOR.NET.ZALLELIA.Models;

/// <summary>
///     Модель свойств ZalleLia
/// </summary>
public sealed class ZalleliaPropertiesModel
{
    /// <summary>
    ///     Error
    /// </summary>
    [JsonProperty("Error")]
    public string? Error { get; internal set; }

    /// <summary>
    ///     Язык, используемый при формировании сообщений об ошибке
    /// </summary>
    [JsonProperty("GUILanguage")]
    public Language GuiLanguage { get; internal set; }

    /// <summary>
    ///     Версия ИС ZalleLia
    /// </summary>
    [JsonProperty("Version")]
    public string Version { get; internal set; } = null!;

    /// <summary>
    ///     Кодовая страница
    /// </summary>
    [JsonProperty("CodePage")]
    public string CodePage { get; internal set; } = null!;

    /// <summary>
    ///     Версия функций работы с защищённым хранилищем
    /// </summary>
    [JsonProperty("SecureStoreVersion")]
    public string? SecureStoreVersion { get; internal set; }
}

using DORTELOR.NET.ZALLELIA.Enums;
using Newtonsoft.Json;

namespace DORTELOR.NET.ZALLELIA.Operations;

/// <summary>
///     Операция для установки свойств ZalleLia
/// </summary>
public sealed class SetPropertyOperation : OperationBase<SetPropertyData>
{
    /// <summary>
    ///     Конструктор
    /// </summary>
    /// <param name="data"></param>
    public SetPropertyOperation(SetPropertyData data) : base("SetProperty", data)
    {
    }
}

/// <summary>
///     Входные данные для установки свойств
/// </summary>
public sealed class SetPropertyData
{
    /// <summary>
    ///     Если true то сброс всех свойств в значения по-умолчанию
    /// </summary>
    [JsonProperty("Reset")]
    internal bool Reset { get; set; }

    /// <summary>
    ///     Error
    /// </summary>
    [JsonProperty("Error")]
    public string? Error { get; set; }

    /// <summary>
    ///     Язык, используемый при формировании сообщений об ошибке
    /// </summary>
    [JsonProperty("GUILanguage")]
    public Language GuiLanguage { get; set; }

    /// <summary>
    ///     Конфигурация программы, с которой предпочтительно выполнять работу
    /// </summary>
    [JsonProperty("Profile")]
    public Profile Profile { get; set; }

    /// <summary>
    ///     При вызове любых функций при Silent = true не выводятся никакие диалоги,
    ///     но если они необходимы, то функция возвращает ошибку с кодом «Ошибочное состояние операции»
    /// </summary>
    [JsonProperty("Silent")]
    public bool Silent { get; set; }

    /// <summary>
    ///     Кодовая страница
    /// </summary>
    [JsonProperty("CodePage")]
    public string? CodePage { get; set; }
}

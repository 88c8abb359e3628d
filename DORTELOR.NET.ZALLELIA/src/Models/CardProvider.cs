using Newtonsoft.Json;

namespace DORTELOR.NET.ZALLELIA.Models;

/// <summary>
///     Провайдер СКЗИ
/// </summary>
/// <param name="Name">Название провайдера</param>
/// <param name="Type">Тип провайдера</param>
/// <param name="ReaderName">Название считывателя</param>
/// <param name="CardName">Название карты</param>
/// <param name="CardNumber">Номер карты</param>
/// <param name="ContainerCount">Количество контейнеров на карте</param>
public sealed record CardProvider(
    string Name,
    Enums.ProviderType Type,
    [property: JsonProperty("ReaderName")] string ReaderName,
    [property: JsonProperty("CardName")] string CardName,
    [property: JsonProperty("CardNumber")] string CardNumber,
    [property: JsonProperty("ContainerCount")] int ContainerCount
) : Provider(Name, Type);

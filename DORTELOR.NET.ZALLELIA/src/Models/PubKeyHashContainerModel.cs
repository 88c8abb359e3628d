using DORTELOR.NET.ZALLELIA.Enums;

using Newtonsoft.Json;

namespace DORTELOR.NET.ZALLELIA.Models;

/// <summary>
/// Модель хэш-контейнера ключа
/// </summary>
/// <param name="Hash">Хэш от SubjectPublicKeyInfo ключа subject (у контейнера ключа)</param>
/// <param name="X509Pem">X509 сертификат</param>
/// <param name="Properties">Битовая маска свойств вычисленных модулей c ключами ZALLELIA</param>
public sealed record PubKeyHashContainerModel([property: JsonProperty("Hash")] string Hash, 
                                              [property: JsonProperty("X509PEM")] string X509Pem,
                                              [property: JsonProperty("Property")] CertProperties Properties);

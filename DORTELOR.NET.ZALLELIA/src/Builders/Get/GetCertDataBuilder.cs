/*
 * Collects the filters for a certificate query and produces a GetCertData. Build validates
 * nothing, so every field may be left unset. AddProperty merges flags across calls, with All and
 * None acting as overrides.
 */
using DORTELOR.NET.ZALLELIA.Enums;
using DORTELOR.NET.ZALLELIA.Operations;

namespace DORTELOR.NET.ZALLELIA.Builders.Get;

/// <summary>
/// Построитель класса <see cref="GetCertData"/>
/// </summary>
public sealed class GetCertDataBuilder
{
    private string ProviderName;
    private string ReaderName;
    private List<string> CaX509Pem;
    private CertProperties Properties;
    private int? Index;

    /// <summary>
    /// Задать наименование провайдера
    /// </summary>
    public GetCertDataBuilder SetProviderName(string name)
    {
        ProviderName = name;
        return this;
    }

    /// <summary>
    /// Задать номер считывателя
    /// </summary>
    public GetCertDataBuilder SetReaderName(string name)
    {
        ReaderName = name;
        return this;
    }

    /// <summary>
    /// Добавить сертификат X509 УЦ в PEM-формате
    /// </summary>
    public GetCertDataBuilder AddCaX509Pem(string pem)
    {
        // CA certificates are appended in call order, and the list stays null if this is never
        // called.
        CaX509Pem ??= new();
        CaX509Pem.Add(pem);
        return this;
    }

    /// <summary>
    /// Задать номер контейнера
    /// </summary>
    public GetCertDataBuilder SetIndex(int? index)
    {
        // Index is nullable and is passed through as given, so leaving it unset sends null rather
        // than 0.
        Index = index;
        return this;
    }

    /// <summary>
    /// Добавить свойства вычисляемых данных для сертификата
    /// </summary>
    public GetCertDataBuilder AddProperty(params CertProperties[] properties)
    {
        // All takes priority over anything else in the same call and replaces flags collected
        // earlier. For example, AddProperty(A, None, All) gives All.
        if (properties.Any(x => x == CertProperties.All))
        {
            Properties = CertProperties.All;
            return this;
        }
        // None clears earlier flags. For example, AddProperty(A) followed by AddProperty(B, None)
        // leaves None.
        if (properties.Any(x => x == CertProperties.None))
        {
            Properties = CertProperties.None;
            return this;
        }

        // Any other flags are ORed into the current value. For example, AddProperty(A) followed by
        // AddProperty(B) gives A | B, and an empty call changes nothing. A null array throws in
        // Any above.
        foreach(CertProperties prop in properties)
        {
            Properties |= prop;
        }

        return this;
    }

    /// <summary>
    /// Сформировать GetCertData
    /// </summary>
    public GetCertData Build()
    {
        // Without any AddProperty call, Properties keeps the enum's default value.
        return new()
        {
            ProviderName = ProviderName,
            ReaderName = ReaderName,
            CaX509Pem = CaX509Pem,
            Properties = Properties,
            Index = Index,
        };
    }
}

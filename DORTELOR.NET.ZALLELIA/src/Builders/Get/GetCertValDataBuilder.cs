/*
 * Builds the request that asks for computed values of one PEM certificate. The provider and reader
 * are optional. AddProperty merges flags across calls, with All and None as overrides, and Build
 * requires both a PEM and a property selection other than None.
 */
using DORTELOR.NET.ZALLELIA.Enums;
using DORTELOR.NET.ZALLELIA.Operations;

namespace DORTELOR.NET.ZALLELIA.Builders.Get;

/// <summary>
/// Построитель класса <see cref="GetCertValData"/>
/// </summary>
public sealed class GetCertValDataBuilder
{
    private string ProviderName;
    private string ReaderName;
    private string X509Pem;
    private CertProperties Properties;

    /// <summary>
    /// Задать наименование провайдера
    /// </summary>
    public GetCertValDataBuilder SetProviderName(string name)
    {
        ProviderName = name;
        return this;
    }

    /// <summary>
    /// Задать номер считывателя
    /// </summary>
    public GetCertValDataBuilder SetReaderName(string name)
    {
        ReaderName = name;
        return this;
    }

    /// <summary>
    /// Задать сертификат X509 в PEM-формате
    /// </summary>
    public GetCertValDataBuilder SetX509Pem(string pem)
    {
        X509Pem = pem;
        return this;
    }

    /// <summary>
    /// Добавить свойства вычисляемых данных для сертификата
    /// </summary>
    public GetCertValDataBuilder AddProperty(params CertProperties[] properties)
    {
        // All in the same call wins and replaces everything collected before. For example,
        // AddProperty(A, All) gives All.
        if (properties.Any(x => x == CertProperties.All))
        {
            Properties = CertProperties.All;
            return this;
        }
        // None resets the selection, which Build then rejects. For example, AddProperty(A)
        // followed by AddProperty(None) leaves None and Build throws.
        if (properties.Any(x => x == CertProperties.None))
        {
            Properties = CertProperties.None;
            return this;
        }

        // Other flags accumulate by OR. For example, AddProperty(A) followed by AddProperty(B)
        // gives A | B.
        foreach (CertProperties prop in properties)
        {
            Properties |= prop;
        }

        return this;
    }

    /// <summary>
    /// Сформировать GetCertData
    /// </summary>
    public GetCertValData Build()
    {
        // The certificate is checked first, so a missing PEM is hit before an empty property
        // selection.
        ThrowHelper.ThrowIfStringIsNullOrEmpty(X509Pem);
        // A request that asks for no computed properties is rejected, whether it comes from
        // AddProperty(None) or from no call that leaves Properties equal to None.
        ThrowHelper.ThrowIfTrue(Properties == CertProperties.None);

        return new()
        {
            ProviderName = ProviderName,
            ReaderName = ReaderName,
            X509Pem = X509Pem,
            Properties = Properties
        };
    }
}

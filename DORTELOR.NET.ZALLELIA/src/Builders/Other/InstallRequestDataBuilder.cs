/*
 * Collects the provider, reader and PKCS#10 PEM request and produces an InstallRequestData.
 * Setters overwrite earlier values.
 */
using DORTELOR.NET.ZALLELIA.Operations;

namespace DORTELOR.NET.ZALLELIA.Builders.Other;

/// <summary>
/// Построитель класса <see cref="InstallRequestData"/>
/// </summary>
public sealed class InstallRequestDataBuilder
{
    private string ProviderName;
    private string ReaderName;
    private string Pkcs10Pem;

    /// <summary>
    /// Задать наименование провайдера
    /// </summary>
    public InstallRequestDataBuilder SetProviderName(string name)
    {
        ProviderName = name;

        return this;
    }

    /// <summary>
    /// Задать номер считывателя
    /// </summary>
    public InstallRequestDataBuilder SetReaderName(string name)
    {
        ReaderName = name;

        return this;
    }

    /// <summary>
    /// Задать PKCS#10 запрос в PEM-формате
    /// </summary>
    public InstallRequestDataBuilder SetPkcs10Pem(string pem)
    {
        Pkcs10Pem = pem;

        return this;
    }

    /// <summary>
    /// Сформировать InstallRequestData
    /// </summary>
    public InstallRequestData Build()
    {
        // The checks run in this order, so a missing provider name is hit before a missing PEM.
        // ReaderName is optional and passes through even when null.
        ThrowHelper.ThrowIfStringIsNullOrEmpty(ProviderName);
        ThrowHelper.ThrowIfStringIsNullOrEmpty(Pkcs10Pem);

        // The builder is not reset, so calling Build again gives a new instance with the same
        // values.
        return new()
        {
            ProviderName = ProviderName,
            ReaderName = ReaderName,
            Pkcs10Pem = Pkcs10Pem
        };
    }
}

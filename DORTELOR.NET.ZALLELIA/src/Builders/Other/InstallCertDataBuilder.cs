/*
 * Gathers the fields of a certificate installation request and produces an InstallCertData.
 * Setters can be called in any order and overwrite earlier values, while each Add call appends to
 * its CA list. Build validates the certificate PEM and checks the provider name together with the
 * system-store flag. It never resets the builder, so repeated calls produce instances with the
 * same values.
 */
using DORTELOR.NET.ZALLELIA.Operations;

namespace DORTELOR.NET.ZALLELIA.Builders.Other;

/// <summary>
/// Построитель класса <see cref="InstallCertData"/>
/// </summary>
public sealed class InstallCertDataBuilder
{
    private string ProviderName;
    private string Readername;
    private string X509Pem;
    private List<string> CaCmfs;
    private List<string> CaIcfs;
    private bool ToSysStore;

    /// <summary>
    /// Задать наименование провайдера
    /// </summary>
    public InstallCertDataBuilder SetProviderName(string name)
    {
        ProviderName = name;
        return this;
    }

    /// <summary>
    /// Задать номер считывателя
    /// </summary>
    public InstallCertDataBuilder SetReaderName(string name)
    {
        Readername = name;
        return this;
    }

    /// <summary>
    /// Задать сертификат X509 в PEM-формате
    /// </summary>
    public InstallCertDataBuilder SetX509Pem(string pem)
    {
        X509Pem = pem;
        return this;
    }

    /// <summary>
    /// Добавить инфо CA_CMF
    /// </summary>
    public InstallCertDataBuilder AddCaCmf(string cmf)
    {
        // The CA lists stay null until their first Add call, so an InstallCertData built without
        // CA entries gets null rather than an empty list.
        CaCmfs ??= new();
        CaCmfs.Add(cmf);
        return this;
    }

    /// <summary>
    /// Добавить инфо CA_ICF
    /// </summary>
    public InstallCertDataBuilder AddCaIcf(string icf)
    {
        CaIcfs ??= new();
        CaIcfs.Add(icf);
        return this;
    }

    /// <summary>
    /// Задать признак установки сертификата в системное хранилище
    /// </summary>
    public InstallCertDataBuilder SetInstallToSysStore(bool toSysStore)
    {
        ToSysStore = toSysStore;
        return this;
    }

    /// <summary>
    /// Сформировать INSTALL_CERT_DATA
    /// </summary>
    public InstallCertData Build()
    {
        // ProviderName is checked only in combination with ToSysStore, so whether a missing
        // provider is rejected depends on that flag.
        ThrowHelper.ThrowIfNullIf(ProviderName, ToSysStore);
        // The PEM certificate is the only field that must always be non-empty.
        ThrowHelper.ThrowIfStringIsNullOrEmpty(X509Pem);

        // ReaderName and both CA lists are passed through unchecked and may be null.
        return new()
        {
            ProviderName = ProviderName,
            ReaderName = Readername,
            X509Pem = X509Pem,
            CaCmfs = CaCmfs,
            CaIcfs = CaIcfs,
            ToSysStore = ToSysStore
        };
    }
}

/*
 * Collects the provider, reader, container name, key spec and property flags that identify a key
 * container, and produces a GetPubKeyHashContainerData. Setters overwrite earlier values.
 * AddProperty merges flags across calls, with All and None as overrides, and Build requires only
 * the provider and container names.
 */
using DORTELOR.NET.ZALLELIA.Enums;
using DORTELOR.NET.ZALLELIA.Operations;

namespace DORTELOR.NET.ZALLELIA.Builders.Get;

/// <summary>
/// Построитель класса <see cref="GetPubKeyHashContainerData"/>
/// </summary>
public sealed class GetPubKeyHashContainerDataBuilder
{
    private string ProviderName;
    private string ReaderName;
    private string ContainerName;
    /// <summary>
    /// KeySpec and Properties keep their enum default value of 0 when their setters are never
    /// called, and Build passes that default on without checking it.
    /// </summary>
    private KeySpec KeySpec;
    private CertProperties Properties;

    /// <summary>
    /// Задать наименование провайдера
    /// </summary>
    public GetPubKeyHashContainerDataBuilder SetProviderName(string providerName)
    {
        ProviderName = providerName;
        return this;
    }

    /// <summary>
    /// Задать номер считывателя
    /// </summary>
    public GetPubKeyHashContainerDataBuilder SetReaderName(string readerName)
    {
        ReaderName = readerName;
        return this;
    }

    /// <summary>
    /// Задать наименование контейнера в считывателе/хранилище
    /// </summary>
    public GetPubKeyHashContainerDataBuilder SetContainerName(string containerName)
    {
        ContainerName = containerName;
        return this;
    }

    /// <summary>
    /// Задать назначение ключа
    /// </summary>
    public GetPubKeyHashContainerDataBuilder SetKeySpec(KeySpec keySpec)
    {
        KeySpec = keySpec;
        return this;
    }

    /// <summary>
    /// Задать свойства вычисляемых данных для сертификата
    /// </summary>
    public GetPubKeyHashContainerDataBuilder AddProperty(params CertProperties[] properties)
    {
        // All in the same call wins and replaces earlier flags. For example, AddProperty(A, None,
        // All) gives All.
        if (properties.Any(x => x == CertProperties.All))
        {
            Properties = CertProperties.All;
            return this;
        }
        // None wipes every flag collected so far. For example, AddProperty(A) followed by
        // AddProperty(None) leaves None.
        if (properties.Any(x => x == CertProperties.None))
        {
            Properties = CertProperties.None;
            return this;
        }

        // Other flags accumulate by OR across calls. For example, AddProperty(A) followed by
        // AddProperty(B) gives A | B. An empty call leaves the value unchanged, and a null array
        // throws in Any above.
        foreach (CertProperties prop in properties)
        {
            Properties |= prop;
        }

        return this;
    }

    /// <summary>
    /// Сформировать GetPubKeyHashContainerData
    /// </summary>
    public GetPubKeyHashContainerData Build()
    {
        // The provider name is checked first and then the container name. ReaderName may be null
        // and is not checked.
        ThrowHelper.ThrowIfStringIsNullOrEmpty(ProviderName);
        ThrowHelper.ThrowIfStringIsNullOrEmpty(ContainerName);

        // The builder is not reset, so later setter calls followed by another Build produce a
        // separate instance with the updated values.
        return new()
        {
            ContainerName = ContainerName,
            ReaderName = ReaderName,
            ProviderName = ProviderName,
            KeySpec = KeySpec,
            Properties = Properties
        };
    }
}

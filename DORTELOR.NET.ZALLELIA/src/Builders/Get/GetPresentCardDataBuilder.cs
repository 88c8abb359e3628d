/*
 * Collects the provider and reader for a card query and produces a GetPresentCardData.
 */
using DORTELOR.NET.ZALLELIA.Operations;

namespace DORTELOR.NET.ZALLELIA.Builders.Get;

/// <summary>
/// Построитель класса <see cref="GetPresentCardData"/>
/// </summary>
public sealed class GetPresentCardDataBuilder
{
    private string ProviderName;
    private string ReaderName;

    /// <summary>
    /// Задать наименование провайдера
    /// </summary>
    public GetPresentCardDataBuilder SetProviderName(string name)
    {
        ProviderName = name;
        return this;
    }

    /// <summary>
    /// Задать номер считывателя
    /// </summary>
    public GetPresentCardDataBuilder SetReaderName(string name)
    {
        ReaderName = name;
        return this;
    }

    /// <summary>
    /// Сформировать GetPresentCardData
    /// </summary>
    public GetPresentCardData Build()
    {
        // Only the provider name must be non-empty. ReaderName may stay null and is passed
        // through. Build does not reset the builder, so it can be called again with the same
        // values.
        ThrowHelper.ThrowIfStringIsNullOrEmpty(ProviderName);

        return new()
        {
            ProviderName = ProviderName,
            ReaderName = ReaderName
        };
    }
}

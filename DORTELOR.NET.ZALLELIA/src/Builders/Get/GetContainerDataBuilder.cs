/*
 * Collects the container index, provider and reader and produces a GetContainerData. Build
 * requires both an index and a provider name.
 */
using DORTELOR.NET.ZALLELIA.Operations;

namespace DORTELOR.NET.ZALLELIA.Builders.Get;

/// <summary>
/// Построитель класса <see cref="GetContainerData"/>
/// </summary>
public sealed class GetContainerDataBuilder
{
    /// <summary>
    /// Index is nullable so that Build can tell "never set" apart from a valid index 0.
    /// </summary>
    private int? Index;
    private string ProviderName;
    private string ReaderName;

    /// <summary>
    /// Задать номер контейнера
    /// </summary>
    public GetContainerDataBuilder SetIndex(int index)
    {
        Index = index;
        return this;
    }

    /// <summary>
    /// Задать наименование провайдера
    /// </summary>
    public GetContainerDataBuilder SetProviderName(string name)
    {
        ProviderName = name;
        return this;
    }

    /// <summary>
    /// Задать номер считывателя
    /// </summary>
    public GetContainerDataBuilder SetReaderName(string name)
    {
        ReaderName = name;
        return this;
    }

    public GetContainerData Build()
    {
        // The index is checked before the provider, so an unset index is hit first.
        ThrowHelper.ThrowIfNull(Index);
        ThrowHelper.ThrowIfStringIsNullOrEmpty(ProviderName);

        // The cast unwraps the index once the null check has passed, so GetContainerData always
        // receives a concrete int.
        return new() 
        {
            ReaderName = ReaderName,
            ProviderName = ProviderName,
            Index = (int)Index
        };
    }
}

/*
 * Collects the provider-type and algorithm-OID filters for a query of providers with a present
 * card and produces a GetPresentCardProvidersData. Nothing is validated.
 */
using DORTELOR.NET.ZALLELIA.Enums;
using DORTELOR.NET.ZALLELIA.Operations;

namespace DORTELOR.NET.ZALLELIA.Builders.Get;

/// <summary>
/// Построитель класса <see cref="GetPresentCardProvidersData"/>
/// </summary>
public sealed class GetPresentCardProvidersDataBuilder
{
    private List<ProviderType> ProviderTypes;
    private List<string> SupportedCypherAlgorithmOids;

    /// <summary>
    /// Добавить тип провайдера
    /// </summary>
    public GetPresentCardProvidersDataBuilder AddProviderType(ProviderType providerType)
    {
        // Types are appended in call order and duplicates are kept.
        ProviderTypes ??= new();
        ProviderTypes.Add(providerType);
        return this;
    }

    /// <summary>
    /// Добавить OID алгоритма
    /// </summary>
    public GetPresentCardProvidersDataBuilder AddSupportedCypherAlgorithmOid(string oid)
    {
        // The list is created before the null check. Any call to this method, even with null,
        // therefore makes Build pass an empty list instead of null.
        SupportedCypherAlgorithmOids ??= new();

        if (oid is null)
        {
            return this;
        }

        // Only non-null OIDs are stored, and their text is not checked.
        SupportedCypherAlgorithmOids.Add(oid);

        return this;
    }

    /// <summary>
    /// Сформировать GetPresentCardProvidersData
    /// </summary>
    public GetPresentCardProvidersData Build()
    {
        // A filter that was never touched is passed as null.
        return new()
        {
            SupportedCypherAlgorithmOids = SupportedCypherAlgorithmOids,
            ProviderTypes = ProviderTypes
        };
    }
}

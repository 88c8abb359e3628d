/*
 * Collects the provider-type and algorithm-OID filters for a provider query and produces a
 * GetProvidersData. Build validates nothing.
 */
using DORTELOR.NET.ZALLELIA.Enums;
using DORTELOR.NET.ZALLELIA.Operations;

namespace DORTELOR.NET.ZALLELIA.Builders.Get;

/// <summary>
/// Построитель класса <see cref="GetProvidersData"/>
/// </summary>
public class GetProvidersDataBuilder
{
    private List<ProviderType> ProviderTypes;
    private List<string> SupportedCypherAlgorithmOids;

    /// <summary>
    /// Добавить тип провайдера
    /// </summary>
    public GetProvidersDataBuilder AddProviderType(ProviderType providerType)
    {
        ProviderTypes ??= new();
        ProviderTypes.Add(providerType);
        return this;
    }

    /// <summary>
    /// Добавить OID алгоритма
    /// </summary>
    public GetProvidersDataBuilder AddSupportedCypherAlgorithmOid(string oid)
    {
        // The list is created before the null check. AddSupportedCypherAlgorithmOid(null) is
        // skipped, yet it still makes Build send an empty list rather than null.
        SupportedCypherAlgorithmOids ??= new();

        if(oid is null)
        {
            return this;
        }

        SupportedCypherAlgorithmOids.Add(oid);

        return this;
    }

    public GetProvidersData Build()
    {
        // ProviderTypes stays null unless AddProviderType was called, and the same holds for OIDs
        // when their method was never called.
        return new()
        {
            SupportedCypherAlgorithmOids = SupportedCypherAlgorithmOids,
            ProviderTypes = ProviderTypes
        };
    }
}

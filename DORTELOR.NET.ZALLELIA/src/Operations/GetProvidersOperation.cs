/*
 * Builds the GetProviders request, whose payload carries optional lists of provider types and
 * signature algorithm OIDs.
 */
using DORTELOR.NET.ZALLELIA.Enums;

using Newtonsoft.Json;

using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace DORTELOR.NET.ZALLELIA.Operations;

public sealed class GetProvidersOperation : OperationBase<GetProvidersData>
{
    public GetProvidersOperation(GetProvidersData data) : base("GetProviders", data)
    {

    }
}

[SuppressMessage("?", "IDE1006")]//JSON Property sadly needs this Pascal Case
public sealed class GetProvidersData
{
    /// <summary>
    /// The JSON key stays singular even though the property holds a list.
    /// </summary>
    [JsonProperty("ProviderType")]
    public List<ProviderType>? ProviderTypes { get; set; }

    [JsonProperty("SignatureAlgorithmOID")]
    public List<string>? SupportedCypherAlgorithmOids { get; set; }
}

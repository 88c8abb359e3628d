using DORTELOR.NET.ZALLELIA.Enums;

using Newtonsoft.Json;

using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace DORTELOR.NET.ZALLELIA.Operations;

public sealed class GetPresentCardProvidersOperation : OperationBase<GetPresentCardProvidersData>
{
    public GetPresentCardProvidersOperation(GetPresentCardProvidersData data) : base("GetPresentCardProviders",data)
    {

    }
}
[SuppressMessage("?", "IDE1006")]//JSON Property sadly needs this Pascal Case
public sealed class GetPresentCardProvidersData
{
    /// <summary>
    /// Provider type of the provider where the smart card resides. Provider types are supported from <see cref="ProviderType"/>.
    /// </summary>
    [JsonProperty("ProviderType")]
    public List<ProviderType>? ProviderTypes { get; set; }

    /// <summary>
    /// Signature Algorithm OID to be supported by the registered provider of the smart card reader. Must be null or empty when ProviderType is CAPICOM.
    /// </summary>
    [JsonProperty("SignatureAlgorithmOID")]
    public List<string>? SupportedCypherAlgorithmOids { get; set; }
}

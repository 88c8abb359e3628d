using DORTELOR.NET.ZALLELIA.Enums;

using Newtonsoft.Json;

using System.Diagnostics.CodeAnalysis;

namespace DORTELOR.NET.ZALLELIA.Operations;

public sealed class GetPresentCardOperation : OperationBase<GetPresentCardData>
{
    public GetPresentCardOperation(GetPresentCardData data) : base("GetPresentCard", data)
    {

    }
}
[SuppressMessage("?", "IDE1006")]//JSON Property sadly needs this Pascal Case
public sealed class GetPresentCardData
{
    /// <summary>
    /// The name of the provider where the smart card resides. Valid provider name is: Microsoft Base Smart Card Crypto Provider.
    /// </summary>
    [JsonProperty]
    public string? ProviderName { get; set; }

    /// <summary>
    /// The name of the smart card reader where the smart card resides.
    /// </summary>
    [JsonProperty]
    public string? ReaderName { get; set; }
}

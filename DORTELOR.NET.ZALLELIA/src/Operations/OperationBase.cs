/*
 * Generic request envelope that serializes the native method name as Method and the operation
 * payload under the key IN.
 */
using Newtonsoft.Json;

using System.Diagnostics.CodeAnalysis;

namespace DORTELOR.NET.ZALLELIA.Operations;

[SuppressMessage("?", "IDE1006")]//JSON Property sadly needs this Pascal Case
public class OperationBase<T>
{
    public OperationBase(string method, T data)
    {
        Method = method;
        Data = data;
    }

    [JsonProperty]
    public string Method { get; init; }

    [JsonProperty("IN")]
    public T Data { get; init; }
}

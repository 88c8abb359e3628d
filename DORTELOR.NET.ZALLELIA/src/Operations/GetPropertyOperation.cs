/*
 * Builds the GetProperty request, whose IN payload is an anonymous object holding only the
 * requested property name.
 */
using DORTELOR.NET.ZALLELIA.Enums;

using Newtonsoft.Json;

using System.Diagnostics.CodeAnalysis;

namespace DORTELOR.NET.ZALLELIA.Operations;

public sealed class GetPropertyOperation : OperationBase<object>
{
    public GetPropertyOperation(string property) : base("GetProperty", new { Property = property })
    {
    }
}

/*
 * Empty response type: the add-attribute reply maps to no properties.
 */
using Newtonsoft.Json;

namespace TelviLix.Services.Esc.Operations.Attributes
{
    [JsonObject]
    public class AddNewAttributeResp
    {

    }
}

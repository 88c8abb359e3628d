/*
 * Empty type for the add-account-state reply; it maps no fields.
 */
using Newtonsoft.Json;

namespace TelviLix.Services.Esc.Operations
{
    [JsonObject]
    public class EscAddAccountStateResp
    {
    }
}

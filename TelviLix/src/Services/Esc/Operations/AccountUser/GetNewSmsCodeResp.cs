/*
 * Empty JSON object type for the body of a new SMS code answer; no fields are read from it.
 */
using TelviLix.Http;
using TelviLix.Services.Esc.Operations.AccountUser;
using TelviLix.Services.Esc.Utils;

namespace TelviLix.Services.Esc.Operations.AccountUser
{
    [Newtonsoft.Json.JsonObject]
    public class GetNewSmsCodeResp
    {
    }
}

/*
 * Carries two optional smart-card flags and the requested extensions. Each flag is a nullable
 * bool, so "not set" stays null and is kept apart from false.
 */
using Newtonsoft.Json;

namespace DORTELOR.NET.ZALLELIA.Models
{
    public sealed record AttributeModel(
        [property: JsonProperty("SecureStoreCardInfo")] bool? SecureStoreCardInfo = null,
        [property: JsonProperty("eOPCardInfo")] bool? EoPCardInfo = null,
        [property: JsonProperty("RequestedExtensions")] RequestedExtensionsModel? RequestedExtensions = null);
}

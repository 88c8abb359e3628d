/*
 * Holds one name/value attribute, sent as the JSON body when an attribute is added to a person.
 * Both properties are Required.Always, so neither may be null.
 */
using Newtonsoft.Json;

namespace TelviLix.Services.Esc.Operations.Attributes
{
    [JsonObject]
    public class AddNewAttributeReq
    {
        public AddNewAttributeReq() {}

        public AddNewAttributeReq(string attributeName, string attributeValue)
        {
            AttributeName = attributeName;
            AttributeValue = attributeValue;
        }
        [JsonProperty("attributeName", Required = Required.Always)]
        public string AttributeName { get; set; }
        [JsonProperty("attributeValue", Required = Required.Always)]
        public string AttributeValue { get; set; }
    }
}

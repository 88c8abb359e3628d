/*
 * Turns the Base64 answer passed to ChooseCertHolderDialog into CertHolder objects: it decodes to
 * UTF-8 XML, converts the OK node to JSON and deserializes an OkModel.
 */
using BradaTix.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;

namespace BradaTix.Utils
{
    internal static class CertHolderUtils
    {
        public static List<CertHolder> ParseCertHoldersFromBase64String(string certHoldersBase64String)
        {
            // Blank input and an absent or empty OK node both return null, which the caller
            // reports as NoData.
            if (string.IsNullOrWhiteSpace(certHoldersBase64String))
            {
                return null;
            }

            string xmlString = Encoding.UTF8.GetString(Convert.FromBase64String(certHoldersBase64String));

            XmlDocument document = new XmlDocument();
            // A null resolver stops loading from fetching external resources such as DTDs.
            document.XmlResolver = null;
            document.LoadXml(xmlString);
            // The path is relative to the document, so the root element must be DORTELOR.
            XmlNode okNode = document.SelectSingleNode("DORTELOR/Answer/Body/OK");

            if (okNode == null || okNode?.ChildNodes?.Count <= 0)
            {
                return null;
            }

            // a single CertHolder element has to be forced into a JSON array
            if (okNode.ChildNodes?.Count == 1)
            {
                // Json.NET turns repeated elements into an array but a lone element into an
                // object, so the json:Array attribute forces an array that the List property can
                // still deserialize.
                var attribute = document.CreateAttribute("json", "Array", "http://james.newtonking.com/projects/json");
                attribute.Value = "true";
                okNode.ChildNodes.Item(0).Attributes.Append(attribute);
            }

            string json = JsonConvert.SerializeXmlNode(okNode);

            var model = JsonConvert.DeserializeObject<OkModel>(json);

            return model?.OK?.CertHolders;
        }
    }
}

/*
 * Holds the three header values, fixed at construction, and renders them through ToString as a
 * Header XML element that escapes the client and language text.
 */
using System.Security.Policy;
using System.Text;


namespace RADorraviaGetEmployeeData.DorraviaCommunication
{
    public class HeaderObject
    {
        public HeaderObject(SubTypes subType, string client, string language)
        {
            SubType = subType;
            Client = client;
            Language = language;
        }

        public SubTypes SubType { get; private set; }

        public string Client { get; private set; }

        public string Language { get; private set; }

        public enum SubTypes
        {
            GetPayParentEmployee,
            GetPayParentUseEcoe
        }

        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("<Header>");
            sb.Append("<Type version=\"1\">DorraviaRaCom</Type>");
            // SubType is written by its enum member name, e.g. GetPayParentEmployee, so renaming a
            // member changes the request text; names are identifiers and need no escaping.
            sb.Append(string.Format("<SubType>{0}</SubType>", SubType));
            sb.Append("<Client>" + System.Security.SecurityElement.Escape(Client) + "</Client>");
            sb.Append("<AnswerFormat><Language>" + System.Security.SecurityElement.Escape(Language) + "</Language></AnswerFormat>");
            sb.Append("</Header>");
            return sb.ToString();
        }
    }
}

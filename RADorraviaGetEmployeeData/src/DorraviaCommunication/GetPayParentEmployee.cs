/*
 * Asks the service for the employees of one pay parent and returns them as parsed Employee
 * records. SelectEmployeeVM.Refresh builds a new instance on each refresh.
 */
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;

namespace RADorraviaGetEmployeeData.DorraviaCommunication
{
    /// <summary>
    /// Request for employees of the pay parent
    /// </summary>
    public class GetPayParentEmployee : DorraviaRequest
    {
        public GetPayParentEmployee(string url, string client, string language, string codeRA) : base(url, client, language, codeRA)
        {
        }

        public List<Employee> PostRequest(string ppId, string ppName, X509Certificate2 operatorCertificate)
        {
            // ppId is inserted as is between the PayParentID tags; ppName is not sent and goes
            // only to the parser.
            string resp = Send(HeaderObject.SubTypes.GetPayParentEmployee, "<Body><PayParentID>" + ppId + "</PayParentID></Body>", operatorCertificate);
            return XmlUtils.ParseGetPayParentEmployeeResp(resp, ppId, ppName);
        }
    }
}

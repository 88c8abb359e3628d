/*
 * Sends an empty body under the GetPayParentUseEcoe subtype and returns the parsed list of
 * PayParent entries. MainWinVM loads it once at startup, and SelectPayParentsVM loads it again on
 * each refresh.
 */
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;

namespace RADorraviaGetEmployeeData.DorraviaCommunication
{
    /// <summary>
    /// Request for pay parents of the RA
    /// </summary>
    public class GetPayParentUseEcoe : DorraviaRequest
    {
        public GetPayParentUseEcoe(string url, string client, string language, string codeRA) : base(url, client, language, codeRA)
        {
        }

        public List<PayParent> PostRequest(X509Certificate2 operatorCertificate)
        {
            string resp = Send(HeaderObject.SubTypes.GetPayParentUseEcoe, "<Body></Body>", operatorCertificate);
            return XmlUtils.ParseGetPayParentEcoeResp(resp);
        }
    }
}

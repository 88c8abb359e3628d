/*
 * Builds request XML around caller-supplied header and body fragments, and turns response XML into
 * Employee and PayParent lists. Both parse methods first run PreParse, which loads the text and
 * checks the status attribute of Answer/Body: "ok" returns the document, "error" throws a
 * GetEmployeeException with code DorraviaError, and any other shape throws. Each parser then looks
 * for its list element under Body/OK. If that element is missing, it throws UnexpectedResponseXml.
 * If it has no children, it throws NoData. Apart from the shared logger, the class keeps no state.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using log4net;
using RADorraviaGetEmployeeData.Exceptions;
using RADorraviaGetEmployeeData.Properties;

namespace RADorraviaGetEmployeeData.DorraviaCommunication
{
    public static class XmlUtils
    {
        /// <summary>
        /// Shared by all the static methods, for errors in PreParse and for notes about unknown
        /// employee elements.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof(XmlUtils));

        /// <summary>
        /// Converts request parameters to valid request xml
        /// </summary>
        /// <param name="header">Valid header xml element</param>
        /// <param name="body">Valid body xml element</param>
        public static string GetRequestXml(string header, string body)
        {
            // Header and body are appended verbatim, with no escaping or checks, so they must
            // already be well-formed fragments for the result to parse.
            var sb = new StringBuilder();
            sb.Append("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
            sb.Append("<DORTELOR><Request product_version=\"5.11\" product_name=\"Billing Certification Authority\">");
            sb.Append(header);
            sb.Append(body);
            
            sb.Append("</Request></DORTELOR>");
            return sb.ToString();
        }

        /// <summary>
        /// ppId and ppName are used only to build the message when no employees come back.
        /// </summary>
        public static List<Employee> ParseGetPayParentEmployeeResp(string resp, string ppId, string ppName)
        {
            var xmlResp = PreParse(resp);
            var n = xmlResp.SelectSingleNode("//Answer/Body/OK/Employees");
            if (n != null)
            {
                // An Employees element with no children is reported as NoData instead of returning
                // an empty list.
                if (!n.HasChildNodes)
                {
                    throw new GetEmployeeException(Resources.XmlUtils_NoEmployeesReturned_Part1 + " " + ppName + " (" + ppId + ") " + Resources.XmlUtils_NoEmployeesReturned_Part2, GetEmployeeException.ErrorCode.NoData);
                }

                var empls = new List<Employee>();
                foreach (XmlNode emplNode in n.ChildNodes)
                {
                    var empl = new Employee();
                    // The id attribute is required. If it is missing, the indexer returns null and
                    // a NullReferenceException follows. This runs outside PreParse's catch, so
                    // that exception is not converted to GetEmployeeException.
                    empl.Id = emplNode.Attributes["id"].Value;
                    foreach (XmlNode node in emplNode.ChildNodes)
                    {
                        // Matching is by exact, case-sensitive element name. Fields with no
                        // matching element keep their defaults: null for strings, and UserSpecify
                        // (value 0) for the Eku fields.
                        switch (node.Name)
                        {
                            case "Name":
                                empl.Name = node.InnerText;
                                break;
                            case "Surname":
                                empl.Surname = node.InnerText;
                                break;
                            case "TitleBefore":
                                empl.TitleBefore = node.InnerText;
                                break;
                            case "TitleAfter":
                                empl.TitleAfter = node.InnerText;
                                break;
                            case "Email":
                                empl.Email = node.InnerText;
                                break;
                            case "SanUpn":
                                // SanUpn goes through the same mapping as the Eku flags: "0" gives
                                // Forbidden, "1" gives Required, and anything else gives
                                // UserSpecify.
                                empl.SanUpn = GetEkuPosibility(node.InnerText);
                                break;
                            case "SanIkMpsv":
                                empl.SanIkMpsv = node.InnerText;
                                break;
                            case "EkuClientAuth":
                                empl.EkuClientAuth = GetEkuPosibility(node.InnerText);
                                break;
                            case "EkuEmailProtection":
                                empl.EkuEmailProtection = GetEkuPosibility(node.InnerText);
                                break;
                            case "EkuMsDocumentSigning":
                                empl.EkuMsDocumentSigning = GetEkuPosibility(node.InnerText);
                                break;
                            case "EkuMsSmartCardLogon":
                                empl.EkuMsSmartCardLogon = GetEkuPosibility(node.InnerText);
                                break;
                            // Each child yields one Organization built from five attributes, all
                            // required. A second Organizations element would replace the earlier
                            // list.
                            case "Organizations":
                                var orgs = new List<Organization>();
                                foreach (XmlNode org in node.ChildNodes)
                                {
                                    orgs.Add(new Organization
                                    {
                                        Name = org.Attributes["organization"].Value,
                                        Unit = org.Attributes["organizationUnit"].Value,
                                        Identifier = org.Attributes["organizationIdentifier"].Value,
                                        Title = org.Attributes["title"].Value,
                                        EmployeeId = org.Attributes["organizationEmployeeId"].Value
                                    });
                                }
                                empl.Organizations = orgs;
                                break;
                            // For onCard, only the exact text "0" gives false; "1" or any other
                            // text gives true. Description is optional through ?. and becomes null
                            // when absent, while name and onCard are required.
                            case "Certificate":
                                var certificates = new List<Certificate>();
                                foreach (XmlNode certNode in node.ChildNodes)
                                {
                                    certificates.Add(new Certificate
                                    {
                                        BillingType = certNode.Attributes["name"].Value,
                                        IsOnCard = !(certNode.Attributes["onCard"].Value == "0"),
                                        Description = certNode.Attributes["description"]?.Value
                                    });
                                }
                                empl.Certificates= certificates;
                                break;
                            default:
                                // Unknown elements are logged and skipped, so extra elements in
                                // the response do not stop parsing.
                                log.Info("Unknown element in Employe element");
                                break;
                        }
                    }
                    empls.Add(empl);
                }
                return empls;
            }

            // Reached when the status is ok but OK/Employees is absent, for example when the body
            // holds PayParents instead.
            throw new GetEmployeeException(Resources.XmlUtils_UnexpectedResponseBody, GetEmployeeException.ErrorCode.UnexpectedResponseXml);
        }

        public static List<PayParent> ParseGetPayParentEcoeResp(string resp)
        {
            var xmlResp = PreParse(resp);
            // Same flow as the employee parser, but reading the PayParents list.
            var n = xmlResp.SelectSingleNode("//Answer/Body/OK/PayParents");
            if (n != null)
            {
                if (!n.HasChildNodes)
                {
                    throw new GetEmployeeException(Resources.XmlUtils_NoPayParentsReturned, GetEmployeeException.ErrorCode.NoData);
                }
                var pps = new List<PayParent>();
                foreach (XmlNode ppNode in n.ChildNodes)
                {
                    var pp = new PayParent
                    {
                        Id = ppNode.Attributes["id"].Value,
                        Name = ppNode.ChildNodes[0]?.InnerText
                    };

                    pps.Add(pp);
                }
                return pps;
            }

            throw new GetEmployeeException(Resources.XmlUtils_UnexpectedResponseBody, GetEmployeeException.ErrorCode.UnexpectedResponseXml);
        }


        /// <summary>
        /// Prepares xml document from string, parses shared basic nodes and throws appropriate exceptions if anything is wrong
        /// </summary>
        private static XmlDocument PreParse(string xmlString)
        {
            // Empty input throws a plain Exception, not GetEmployeeException, so callers that
            // catch only the latter will not see it.
            if (string.IsNullOrEmpty(xmlString))
            {
                log.Error("Inserted xml is null or empty.");
                throw new Exception("Inserted xml is null or empty.");
            }

            // Set only on the two unexpected-shape paths and thrown after the try block. Because
            // of that, the catch never wraps it, and callers get a plain Exception carrying the
            // whole response text.
            string error;
            try
            {
                var resp = new XmlDocument();
                // Malformed XML throws here and ends up in the catch as UnexpectedResponseXml.
                resp.LoadXml(xmlString);

                var n = resp.SelectSingleNode("//Answer/Body");
                if (n != null)
                {
                    // A missing status attribute causes a NullReferenceException that the catch
                    // turns into UnexpectedResponseXml. The comparisons are case-sensitive, so
                    // "OK" counts as unexpected.
                    var status = n.Attributes["status"].Value;

                    if ("ok".Equals(status))
                    {
                        return resp;
                    }
                    else if ("error".Equals(status))
                    {
                        // The message is assembled from the optional Code and Message nodes. For
                        // example, code 42 with message "x" gives the error prefix, then ": ",
                        // then the code label " - 42", then ", ", then the message label " - x".
                        // Without a Code node, the text starts with ", ".
                        var errorSb = new StringBuilder();

                        var error_code = resp.SelectSingleNode("//Answer/Body/Error/Code");
                        if (error_code != null)
                        {
                            errorSb.Append(Resources.XmlUtils_Code + " - " + error_code.InnerText);
                        }

                        var error_message = resp.SelectSingleNode("//Answer/Body/Error/Message");
                        if (error_message != null && !string.IsNullOrWhiteSpace(error_message.InnerText))
                        {
                            errorSb.Append(", " + Resources.XmlUtils_Message + " - " + error_message.InnerText);
                        }

                        throw new GetEmployeeException(Resources.XmlUtils_DorraviaReturnedError + ": " + errorSb.ToString(), GetEmployeeException.ErrorCode.DorraviaError);
                    }
                    else
                    {
                        error = "CA returned unexpected xml: " + xmlString;
                    }
                }
                else
                {
                    error = "CA returned unexpected xml: " + xmlString;
                }
            }
            catch (Exception ex)
            {
                // The DorraviaError exception thrown above is rethrown as is, so the generic parse
                // error does not hide the server's message.
                if (ex is GetEmployeeException)
                {
                    throw ex;
                }

                // Only the original message is logged; the thrown exception carries fixed text.
                log.Error("Unable to parse response: " + ex.Message);
                throw new GetEmployeeException("Unable to parse response - unexpected xml format", GetEmployeeException.ErrorCode.UnexpectedResponseXml);
            }

            log.Error(error);
            throw new Exception(error);

        }

        private static EkuElementsPosibilities GetEkuPosibility(string nodeValue)
        {
            // Values are compared exactly. Blank, " 1" or "2" all fall back to UserSpecify.
            if (string.IsNullOrWhiteSpace(nodeValue))
            {
                return EkuElementsPosibilities.UserSpecify;
            }
            if (nodeValue == "0")
            {
                return EkuElementsPosibilities.Forbidden;
            }
            if (nodeValue == "1")
            {
                return EkuElementsPosibilities.Required;
            }
            return EkuElementsPosibilities.UserSpecify;
        }
    }
}

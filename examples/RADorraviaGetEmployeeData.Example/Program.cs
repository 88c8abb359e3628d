// Does the host's part for RADorraviaGetEmployeeData: Init, then the two requests the wizard makes
// (its window cannot open here), printing the pay parents and their employees.
// Usage: RADorraviaGetEmployeeData.Example.exe DORRAVIA_URL RA_CODE OPERATOR_CERT.pem [LANGUAGE]
using System;
using System.IO;
using System.Linq;
using RADorraviaGetEmployeeData;
using RADorraviaGetEmployeeData.DorraviaCommunication;
using RADorraviaGetEmployeeData.Exceptions;
using RADorraviaGetEmployeeData.Models;

internal static class Program
{
    private static int Main(string[] args)
    {
        // Fewer than three arguments prints usage to standard error and exits with 1. Language is
        // optional and defaults to "cs".
        if (args.Length < 3)
        {
            Console.Error.WriteLine("usage: RADorraviaGetEmployeeData.Example.exe DORRAVIA_URL RA_CODE OPERATOR_CERT.pem [LANGUAGE]");
            return 1;
        }
        // The certificate file is read outside the try, so a missing file is not turned into exit
        // code 2 by the GetEmployeeException handler.
        string url = args[0], raCode = args[1], certPem = File.ReadAllText(args[2]), language = args.Length > 3 ? args[3] : "cs";
        try
        {
            // Init is called on a throw-away GetEmployee. Only its not throwing is used, and its
            // failure goes to the outer handler with exit code 2.
            new GetEmployee().Init(url, "RADorraviaGetEmployeeData.Example", raCode, language, certPem, null, 0);
            Console.WriteLine("Init: ok");

            // what the wizard does with the start data
            var sd = new StartupDataModel(url, raCode, "RADorraviaGetEmployeeData.Example", language, certPem);
            Console.WriteLine("Operator: " + sd.OperatorCertificate.Subject);
            // The first request takes the operator certificate. Each returned pay parent's Id and
            // Name then feed the employee request below.
            var payParents = new GetPayParentUseEcoe(sd.DorraviaUrl, sd.ClientInfo, sd.Language, sd.CodeRA).PostRequest(sd.OperatorCertificate);
            foreach (PayParent pp in payParents)
            {
                Console.WriteLine("Pay parent " + pp.Id + ": " + pp.Name);
                // A failing employee request for one pay parent prints its code and message, and
                // the loop moves on. Only Init and the pay-parent request reach the outer handler.
                try
                {
                    var employees = new GetPayParentEmployee(sd.DorraviaUrl, sd.ClientInfo, sd.Language, sd.CodeRA).PostRequest(pp.Id, pp.Name, sd.OperatorCertificate);
                    foreach (Employee e in employees)
                    {
                        // Empty or null name parts are dropped, so an employee without titles
                        // prints as "Name Surname" with no extra spaces.
                        Console.WriteLine("  Employee " + e.Id + ": " + string.Join(" ", new[] { e.TitleBefore, e.Name, e.Surname, e.TitleAfter }.Where(x => !string.IsNullOrEmpty(x)))
                            + " <" + e.Email + ">, SanUpn " + e.SanUpn + ", EkuClientAuth " + e.EkuClientAuth);
                        // Null organization or certificate lists are treated as empty.
                        foreach (Organization o in e.Organizations ?? Enumerable.Empty<Organization>())
                            Console.WriteLine("    Organization: " + o.Name + " / " + o.Unit + " (" + o.Identifier + "), " + o.Title);
                        foreach (Certificate c in e.Certificates ?? Enumerable.Empty<Certificate>())
                            Console.WriteLine("    Certificate type: " + c.BillingType + (c.IsOnCard ? " (on card)" : "") + " - " + c.Description);
                    }
                }
                catch (GetEmployeeException e)
                {
                    Console.WriteLine("  " + e.Code + ": " + e.Message);
                }
            }
            return 0;
        }
        catch (GetEmployeeException e)
        {
            Console.WriteLine(e.Code + ": " + e.Message);
            return 2;
        }
    }
}

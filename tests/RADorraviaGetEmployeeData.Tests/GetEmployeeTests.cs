/*
 * Sends the Dorravia requests to the shared fixture's server and checks the parsed results and the
 * error codes. Startup builds a StartupDataModel from the fixture's URL and certificate, and
 * PayParents and Employees post requests with that model's RA code, client info and language. The
 * expected ids and names come from dorravia-data.xml.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using RADorraviaGetEmployeeData.DorraviaCommunication;
using RADorraviaGetEmployeeData.Exceptions;
using RADorraviaGetEmployeeData.Models;
using Xunit;

namespace RADorraviaGetEmployeeData.Tests
{
    [Collection("Dorravia")]
    public class GetEmployeeTests
    {
        private readonly DorraviaFixture fx;

        public GetEmployeeTests(DorraviaFixture fx)
        {
            this.fx = fx;
        }

        // the start data as GetEmployee.Init makes it
        private StartupDataModel Startup(string raCode = "PR") =>
            new StartupDataModel(fx.Server.Url, raCode, "Tests", "cs", fx.CertPem);

        /// <summary>
        /// Returns the pay parents the server lists for the model's RA code.
        /// </summary>
        private static List<PayParent> PayParents(StartupDataModel sd) =>
            new GetPayParentUseEcoe(sd.DorraviaUrl, sd.ClientInfo, sd.Language, sd.CodeRA).PostRequest(sd.OperatorCertificate);

        /// <summary>
        /// The display name "PP " + id is passed along and appears in the NoData message, as
        /// EmptyEmployeeListGivesNoData checks.
        /// </summary>
        private static List<Employee> Employees(StartupDataModel sd, string ppId) =>
            new GetPayParentEmployee(sd.DorraviaUrl, sd.ClientInfo, sd.Language, sd.CodeRA).PostRequest(ppId, "PP " + ppId, sd.OperatorCertificate);

        [Fact]
        public void InitChecksArgumentsAndSetsUpLogging()
        {
            string log = Path.Combine(fx.Dir, "getemployee.log");
            // With log level 1 and a path, Init creates the log file.
            new GetEmployee().Init(fx.Server.Url, "Tests", "PR", "cs", fx.CertPem, log, 1);
            Assert.True(File.Exists(log));

            // An empty Dorravia URL is reported as BadParameter, the same code that the unknown
            // certificate below gets.
            var empty = Assert.Throws<GetEmployeeException>(() => new GetEmployee().Init("", "Tests", "PR", "cs", fx.CertPem, null, 0));
            Assert.Equal(GetEmployeeException.ErrorCode.BadParameter, empty.Code);
            // a certificate that is not in the current user's store
            var unknown = Assert.Throws<GetEmployeeException>(() => new GetEmployee().Init(fx.Server.Url, "Tests", "PR", "cs", OperatorCertificate.CreateUnknown(fx.Dir), null, 0));
            Assert.Equal(GetEmployeeException.ErrorCode.BadParameter, unknown.Code);
        }

        [Fact]
        public void PayParentsAreLoaded()
        {
            var pps = PayParents(Startup());
            Assert.Equal(new[] { "10001", "10002" }, pps.Select(x => x.Id));
            Assert.Equal("Obec Horní Lhota", pps[0].Name);
        }

        [Fact]
        public void EmployeesAreLoaded()
        {
            var empls = Employees(Startup(), "10001");
            Assert.Equal(new[] { "E100", "E101" }, empls.Select(x => x.Id));
            Employee e = empls[0];
            Assert.Equal(new[] { "Ing.", "Jana", "Nováková", "123456789" }, new[] { e.TitleBefore, e.Name, e.Surname, e.SanIkMpsv });
            // The SAN and EKU settings are read into EkuElementsPosibilities values; this employee
            // has Required, Forbidden and UserSpecify in different fields.
            Assert.Equal(EkuElementsPosibilities.Required, e.SanUpn);
            Assert.Equal(EkuElementsPosibilities.Forbidden, e.EkuMsDocumentSigning);
            Assert.Equal(EkuElementsPosibilities.UserSpecify, e.EkuEmailProtection);
            Assert.Equal("NTRCZ-00012345", e.Organizations.Single().Identifier);
            Assert.Equal(new[] { true, false }, e.Certificates.Select(x => x.IsOnCard));
            // A title missing for the second employee comes back as null, not as an empty string.
            Assert.Null(empls[1].TitleBefore);
        }

        [Fact]
        public void ErrorAnswerGivesDorraviaError()
        {
            // RA code XY makes the server answer with an error, and the server's message is
            // carried into the exception.
            var e = Assert.Throws<GetEmployeeException>(() => PayParents(Startup("XY")));
            Assert.Equal(GetEmployeeException.ErrorCode.DorraviaError, e.Code);
            Assert.Contains("Unknown RA code", e.Message);
        }

        [Fact]
        public void EmptyEmployeeListGivesNoData()
        {
            // Pay parent 10002 has no employees in the data, and the request turns this into
            // NoData rather than an empty list.
            var e = Assert.Throws<GetEmployeeException>(() => Employees(Startup(), "10002"));
            Assert.Equal(GetEmployeeException.ErrorCode.NoData, e.Code);
            Assert.Contains("PP 10002 (10002)", e.Message);
        }
    }
}

using System;
using System.Linq;
using TelviLix.Services.Ca;
using TelviLix.Services.Ca.Exceptions;
using TelviLix.Services.Ca.Operations;
using TelviLix.Utils;
using Xunit;
using HttpClient = TelviLix.Http.HttpClient;

namespace TelviLix.Tests
{
    public sealed class CaConnectorTests : IDisposable
    {
        private readonly StandIns _s = new StandIns();

        public void Dispose() => _s.Dispose();

        private static CaGetUserCertsReq Request(CaUserData user) => new CaGetUserCertsReq
        {
            Header = new CaGetUserCertsReqHeader("RA-DESK"),
            Body = new CaGetUserCertsReqBody(new CaCertificateProperties(BillingTypes.GeAllBillingTypes()), user)
        };

        private CaRaCgiConnector Connector(int raNumber) =>
            new CaRaCgiConnector(raNumber, CertUtils.FindCertificateInStore(OperatorStore.CertificatePem), new HttpClient(), _s.Ca.Url);

        [Fact]
        public void SignedRequest_FindsTheUsersCertificatesByDocument()
        {
            var resp = Connector(42).PostGetUserCerts(Request(new CaUserData
            {
                Name = "Jan", Surname = "Novák", Document = new CaDocument(DocumentType.IdentityCard, "123456789", null)
            }));

            var user = resp.Body.Ok.UserList.Users.Single();
            Assert.Equal("1", user.MatchType);
            var cert = user.CertificateList.Certificates.Single();
            Assert.Equal("439041101", cert.SerialNumber);
            Assert.Equal(_s.Registry.Certificates.Single().Pem.Trim(), cert.X509.Pem.Trim());
        }

        [Fact]
        public void NameAndBirthDate_MatchWhenNoDocumentDoes()
        {
            var resp = Connector(42).PostGetUserCerts(Request(new CaUserData { Name = "Eva", Surname = "Svobodová", BirthDate = "12.06.1985" }));

            var user = resp.Body.Ok.UserList.Users.Single();
            Assert.Equal("3", user.MatchType);
            Assert.Empty(user.CertificateList.Certificates);
        }

        [Fact]
        public void UnknownRaNumber_ComesBackAsCaError()
        {
            var ex = Assert.Throws<CaErrorAnswerException>(() => Connector(7).PostGetUserCerts(Request(new CaUserData { BirthNumber = "7801011229" })));
            Assert.Equal("RA", ex.CaErrorResponse.Code);
        }

        private const string Head = "<DORTELOR><Answer><Header><Type>{0}</Type><SubType>{1}</SubType></Header><Body>{2}</Body></Answer></DORTELOR>";

        [Fact]
        public void Answers_AreCheckedForTypeSubTypeAndStatus()
        {
            var error = Assert.Throws<CaErrorAnswerException>(() => CaGetUserCertsResp.FromXmlString(
                string.Format(Head, "racom", "getusercerts", "<Status>error</Status><Error><Code>E1</Code><Message>bad</Message></Error>")));
            Assert.Equal("E1:bad", error.Message);
            Assert.Equal(ErrorCode.CaError, error.ErrorCode);

            Assert.Throws<CaFormatAnswerException>(() => CaGetUserCertsResp.FromXmlString(string.Format(Head, "other", "getusercerts", "<Status>ok</Status>")));
            Assert.Throws<CaFormatAnswerException>(() => CaGetUserCertsResp.FromXmlString(string.Format(Head, "racom", "getcert", "<Status>ok</Status>")));
            Assert.Throws<CaFormatAnswerException>(() => CaGetUserCertsResp.FromXmlString("not xml"));
        }
    }
}

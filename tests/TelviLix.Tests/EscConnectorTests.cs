using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using TelviLix.Services.Esc;
using TelviLix.Services.Esc.Exceptions;
using TelviLix.Services.Esc.Operations;
using TelviLix.Services.Esc.Operations.AccountAcl;
using TelviLix.Services.Esc.Operations.AccountParents;
using TelviLix.Services.Esc.Operations.AccountUser;
using TelviLix.Services.Esc.Operations.Attributes;
using TelviLix.Services.Esc.Operations.CertRequest;
using TelviLix.Services.Esc.Operations.UserInfo;
using Xunit;
using EscUtils = TelviLix.Utils.EscUtils;

namespace TelviLix.Tests
{
    public sealed class EscConnectorTests : IDisposable
    {
        private const string EvasAccount = "1000000000000002";
        private readonly StandIns _s = new StandIns();
        private readonly EscRaRestApiConnector _esc;

        public EscConnectorTests()
        {
            _esc = _s.EscConnector();
        }

        public void Dispose() => _s.Dispose();

        private static PersonalData Eva => new PersonalData
        {
            GivenName = "Eva", Surname = "Svobodová", TitleBefore = "Ing.", Country = "CZ", Email = "eva@example.cz"
        };

        /// <summary>The certificate a CA would issue for the request (signed by a throw-away issuer).</summary>
        private static string Issue(string pkcs10)
        {
            var csr = new Pkcs10CertificationRequest(Convert.FromBase64String(pkcs10));
            var gen = new RsaKeyPairGenerator();
            gen.Init(new KeyGenerationParameters(new SecureRandom(), 1024));
            var issuer = gen.GenerateKeyPair();
            var certGen = new X509V3CertificateGenerator();
            certGen.SetSerialNumber(BigInteger.ValueOf(DateTime.UtcNow.Ticks));
            certGen.SetIssuerDN(new X509Name("CN=Test CA"));
            certGen.SetSubjectDN(csr.GetCertificationRequestInfo().Subject);
            certGen.SetNotBefore(DateTime.UtcNow.AddDays(-1));
            certGen.SetNotAfter(DateTime.UtcNow.AddYears(1));
            certGen.SetPublicKey(csr.GetPublicKey());
            var cert = certGen.Generate(new Asn1SignatureFactory("SHA256WITHRSA", issuer.Private));
            return "-----BEGIN CERTIFICATE-----\n" + Convert.ToBase64String(cert.GetEncoded()) + "\n-----END CERTIFICATE-----";
        }

        [Fact]
        public void CertificateRequest_GivesPkcs10OfTheSubjectAndExtensions()
        {
            var resp = _esc.PostAddCertRequest(EvasAccount, EscUtils.GetEscAddRequestReq(Eva, ServiceProviders.General));

            var csr = new Pkcs10CertificationRequest(Convert.FromBase64String(resp.Pkcs10));
            Assert.True(csr.Verify());
            var subject = csr.GetCertificationRequestInfo().Subject;
            Assert.Equal("Ing. Eva Svobodová", subject.GetValueList(X509Name.CN).Cast<string>().Single());
            Assert.Equal("CZ", subject.GetValueList(X509Name.C).Cast<string>().Single());
            Assert.Contains("eva@example.cz", Encoding.ASCII.GetString(csr.GetDerEncoded()));
            Assert.Contains(_s.Registry.Account(EvasAccount).KeyPairs, k => k.KeyPairId == resp.KeyPairId);
        }

        [Fact]
        public void AddedCertificate_IsFoundByItsDecimalSerialNumber()
        {
            var pkcs10 = _esc.PostAddCertRequest(EvasAccount, EscUtils.GetEscAddRequestReq(Eva, ServiceProviders.General));
            var pem = Issue(pkcs10.Pkcs10);
            _esc.PostAddCert(EvasAccount, new EscAddCertReq
            {
                X509Pem = pem, PersonId = "5002", CertType = "Q-PE:RS-CZ",
                AgreementOnCertificateIssuance = new EscCertIssuanceAgreement { CertificateRequestNumber = "1", DocumentToBeSigned = "UEsDBA==" }
            });

            var sn = TelviLixServers.Certificate.SerialDec(new System.Security.Cryptography.X509Certificates.X509Certificate2(Encoding.ASCII.GetBytes(pem)));
            var detail = _esc.GetExtCertDetail(sn);
            Assert.Equal(EvasAccount, detail.AccountId);
            Assert.Equal(pkcs10.KeyPairId, detail.KeyPairId);
            Assert.Equal("Valid", detail.State);
            Assert.Throws<EscConflictException>(() => _esc.PostAddCert(EvasAccount, new EscAddCertReq { X509Pem = pem }));
        }

        [Fact]
        public void Certificate_OfAnotherKeyPair_IsRefused()
        {
            var foreign = _s.Registry.Certificates.Single().Pem;
            var ex = Assert.Throws<EscFormatAnswerException>(() => _esc.PostAddCert(EvasAccount, new EscAddCertReq { X509Pem = foreign }));
            Assert.Equal("UNKNOWN_KEY", ex.EscErrorResponse.Code);
        }

        [Fact]
        public void RevokedAccount_RevokesItsCertificatesAndTakesNoMoreChanges()
        {
            _esc.PostAddAccountState("1000000000000001", new EscAddAccountStateReq { State = "Revoked", Reason = "new request" });

            var account = _esc.GetAccount("1000000000000001");
            Assert.Equal("Revoked", account.CurrentState.State);
            Assert.Equal("new request", account.CurrentState.Reason);
            Assert.False(account.IsAbleToSign);
            Assert.Equal("Revoked", _esc.GetExtCertDetail("439041101").State);
            Assert.Throws<EscConflictException>(() =>
                _esc.PostAddAccountState("1000000000000001", new EscAddAccountStateReq { State = "Active" }));
        }

        [Fact]
        public void Account_ReadsStateSamTypeAndPerson()
        {
            var account = _esc.GetAccount("1000000000000003");
            Assert.Equal(SamType.Sdas, account.SamType);
            Assert.Equal("5002", account.PersonId);
            var ex = Assert.Throws<EscNotFoundException>(() => _esc.GetAccount("1999999999999999"));
            Assert.Equal("ACCOUNT_NOT_FOUND", ex.EscErrorResponse.Code);
        }

        [Fact]
        public void Me_ReadsRolesAndValidity()
        {
            var me = _esc.GetInfoAboutLoggedUser();
            Assert.Equal(501, me.AuthUserId);
            var rs = me.CurrentRoles.Single(r => r.AuthRole == AuthRoles.OpRA_RS);
            Assert.Null(rs.NotAfter);
            Assert.Equal(2099, me.CurrentRoles.Single(r => r.AuthRole == AuthRoles.OpRA_RSeal).NotAfter.Value.Year);
        }

        [Fact]
        public async System.Threading.Tasks.Task AccountParents_ArePagedSortedAndFiltered()
        {
            var page = _esc.GetAccountParents(new GetAccountParentsQueryParams
            {
                Limit = 2, Offset = 1, OrderBy = GetAccountParentsOrderBy.name, Order = Orders.DESC
            });
            Assert.Equal(5, page.Total);
            Assert.Equal(new[] { "Epsilon a.s.", "Delta s.r.o." }, page.Content.Select(c => c.Name));

            var found = await _esc.GetAccountParentsAsync(new GetAccountParentsQueryParams { Name = "a.s.", AccountParentIdFrom = 12 });
            Assert.Equal(21, found.Content.Single().AccountParentId);
            Assert.Equal(102, found.Content.Single().WorldID);
        }

        [Fact]
        public async System.Threading.Tasks.Task AccountAcls_AreFilteredByParentsAndPermissions()
        {
            var acls = _esc.GetAccountAcls(new GetAccountAclQueryParams
            {
                AccountParentId = new[] { 10, 11 }, DesktopScaPermission = ScaPermission.Allow
            });
            Assert.Equal(new[] { 100, 101 }, acls.Content.Select(a => a.AccountAclId));

            var seal = await _esc.GetAccountAclsAsync(new GetAccountAclQueryParams { AccountParentId = new[] { 20 } });
            Assert.Equal(ScaPermission.AllowForSharedTrustedAuthUser, seal.Content.Single().DesktopScaPermission);
            Assert.Equal(501, seal.Content.Single().DesktopScaTrustedAuthUserId);
        }

        [Fact]
        public void AccountUser_VerifiedBySms_GetsAccountAndActivationFile()
        {
            var user = _esc.CreateAccount(new CreateAccountUserReq
            {
                ActivationType = ActivationTypes.M_S, AccountAclId = 100, EmailAddress = "petr@alfa.cz",
                PhoneNumber = 420601123456, Verification = VerificationTypes.TelephoneNumber
            });
            Assert.True(user.SmsSend);
            var create = new CreateAccountReq { AccountType = AccountTypes.MailSms, AccountUserId = int.Parse(user.AccountUserId) };
            Assert.Throws<EscForbiddenException>(() => _esc.CreateAccount(create));
            Assert.Throws<EscFormatAnswerException>(() => _esc.VerifySmsCode(user.AccountUserId, new VerifySmsCodeReq { VerificationCode = "x" }));

            _esc.GetNewSmsCode(user.AccountUserId);
            var code = _s.Registry.AccountUsers.Single().SmsCode;
            _esc.VerifySmsCode(user.AccountUserId, new VerifySmsCodeReq { VerificationCode = code });
            var activation = JsonConvert.DeserializeObject<ActivationFile>(_esc.CreateAccount(create).ActívationFile);

            Assert.Equal(long.Parse(user.AccountId), activation.AccountID);
            Assert.Equal("Active", _esc.GetAccount(user.AccountId).CurrentState.State);
        }

        [Fact]
        public void AccountUser_WithEmailOutsideTheAcl_IsRefused()
        {
            var ex = Assert.Throws<EscFormatAnswerException>(() => _esc.CreateAccount(new CreateAccountUserReq
            {
                AccountAclId = 100, EmailAddress = "petr@example.cz", Verification = VerificationTypes.None
            }));
            Assert.Equal("EMAIL_NOT_ALLOWED", ex.EscErrorResponse.Code);
        }

        [Fact]
        public void PersonAttribute_IsAddedOnce()
        {
            _esc.AddAttributeToPerson("5001", new AddNewAttributeReq("personalNumber", "12345678"));

            Assert.Equal("12345678", _s.Registry.Person("5001").Attributes["personalNumber"]);
            Assert.Throws<EscConflictException>(() => _esc.AddAttributeToPerson("5001", new AddNewAttributeReq("personalNumber", "1")));
        }

        [Fact]
        public void Drive_IsCreatedOncePerScaAccount()
        {
            var req = new CreateDriveReq
            {
                ScaID = 10000000000000020000, AuID = 9001, MaxCapacity = 100,
                InitialData = new DriveInitialData { FileName = "activation.json", Content = Convert.ToBase64String(Encoding.UTF8.GetBytes("{}")) }
            };
            var key = Guid.NewGuid().ToString();
            _esc.CreateDrive(req, key);
            _esc.CreateDrive(req, key);

            Assert.Equal("{}", Encoding.UTF8.GetString(_s.Drive.Drives.Single().Files["activation.json"]));
            Assert.Throws<EscConflictException>(() => _esc.CreateDrive(req, Guid.NewGuid().ToString()));
        }
    }
}

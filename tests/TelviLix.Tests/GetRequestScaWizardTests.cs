/*
 * Every step sets texts, selects grid rows or clicks buttons on the wizard's current page, then
 * pumps messages with Application.DoEvents, since the wizard is shown modelessly. A message box
 * the wizard raises is modal, so the Operator's timer runs inside its loop, closes it and records
 * its text. The tests then check the page reached, the wizard's results and what the servers wrote
 * to their shared registry.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using TelviLix.Dialogs.GetRequestScaWin;
using TelviLix.Properties;
using TelviLix.Services.Ca;
using Xunit;
using HttpClient = TelviLix.Http.HttpClient;

namespace TelviLix.Tests
{
    /// <summary>
    /// Drives the SCA wizard (GetRequestMainDialog and its pages) under a display against the ESC stand-in, as the
    /// operator would: it fills the fields and clicks the buttons; the Operator closes the message boxes.
    /// The "02" wizard reads the stand-in card (stubs/SmartCardStandIn) in a folder of the test.
    /// </summary>
    public sealed class GetRequestScaWizardTests : IDisposable
    {
        /// <summary>
        /// Key identifier bytes of the company CA in space-separated hex; Open hands it to the
        /// wizard, and AuthCertificate puts the same bytes in a certificate's authority key
        /// identifier so that the card's certificate matches.
        /// </summary>
        private const string CompanyCaSkid = "5a 17 c0 de 01 02 03 04";
        private readonly StandIns _s = new StandIns();
        private readonly Operator _operator = new Operator();
        private readonly List<string> _cleanUp = new List<string>();
        private GetRequestMainDialog _wizard;

        /// <summary>
        /// Cleans up in order: the wizard, the servers, the operator, which throws if a dialog
        /// handler failed or a modal form timed out, then the card folder and any minidriver file
        /// this test created, then the card folder variable.
        /// </summary>
        public void Dispose()
        {
            _wizard?.Dispose();
            _s.Dispose();
            _operator.Dispose();
            _cleanUp.ForEach(p => { if (Directory.Exists(p)) Directory.Delete(p, true); else File.Delete(p); });
            Environment.SetEnvironmentVariable("SCARD_STANDIN_DIR", null);
        }

        private GetRequestMainDialog Open(string worldId, ApplicantType applicantType = ApplicantType.EmployeeOrPerson, string reader = null)
        {
            // Each call builds a new wizard on the running ESC and CA servers and keeps it in
            // _wizard for Dispose.
            _wizard = new GetRequestMainDialog(_s.EscConnector(), new CaRaCgiConnector(42, null, new HttpClient(), _s.Ca.Url), "RA-DESK",
                "Q-PE:RS-CZ", 501, CompanyCaSkid, applicantType, reader, worldId, SamTypes.DortelorSam);
            _wizard.Show();
            // Lets the modeless wizard lay out its first page before its fields are searched.
            Application.DoEvents();
            return _wizard;
        }

        /// <summary>
        /// The wizard's first control hosts exactly one page at a time; Single fails the test if a
        /// transition left none or two.
        /// </summary>
        private Control Page => _wizard.Controls[0].Controls.Cast<Control>().Single();

        /// <summary>
        /// Searches the current page recursively by control name; Single fails on a missing or
        /// duplicated name, which also catches a step that landed on another page.
        /// </summary>
        private T Field<T>(string name) where T : Control => (T)Page.Controls.Find(name, true).Single();

        private void Type(string field, string text) => Field<Control>(field).Text = text;

        /// <summary>Clicks a button of the shown page; the operator closes a message box it opens and keeps its text.</summary>
        private void Click(string button)
        {
            // PerformClick runs the handler at once; DoEvents then processes what it queued, such
            // as the next page's layout.
            Field<Button>(button).PerformClick();
            Application.DoEvents();
        }

        private void SelectRow(string grid, string firstCell)
        {
            var rows = Field<DataGridView>(grid).Rows.Cast<DataGridViewRow>();
            // Compares the first cell as a string, so ids are given as text, and Single fails
            // unless exactly one row carries it.
            rows.Single(r => (string)r.Cells[0].Value == firstCell).Selected = true;
        }

        private void FillApplicant(string email)
        {
            Type("TbGivenName", "Petr");
            Type("TbLastName", "Dvořák");
            Type("TbBirthNumber", "12.05.1990");
            Type("TbEmail", email);
            Type("TbPhoneNumber", "+420601123456");
        }

        /// <summary>"01" up to the SMS page: parent 10 of world 101, its ACL 100 (e-mails of alfa.cz), the applicant.</summary>
        private void GoToSmsPage()
        {
            // World 101 lists parent 10; by the time the SMS page shows, the recap's Continue has
            // recorded an account user with its SMS code in the registry, while the account itself
            // waits for that code.
            Open("101");
            SelectRow("DgAccountParents", "10");
            Click("BtnContinue");
            SelectRow("DgAccountAcls", "100");
            Click("BtnContinue");
            FillApplicant("petr@alfa.cz");
            Click("BtnContinue");
            Assert.IsType<RecapForm>(Page);
            Click("BtnContinue");
            Assert.IsType<InsertSmsCodeForm>(Page);
        }

        [Fact]
        public void Sign01_VerifiesTheSmsCodeThenCreatesTheAccountAndItsRequest()
        {
            GoToSmsPage();
            var user = _s.Registry.AccountUsers.Single();
            // The phone typed with a plus is stored as a number without it: +420601123456 becomes
            // 420601123456.
            Assert.Equal(420601123456, user.Phone);
            Assert.Equal(100, user.AccountAclId);

            Type("TbSmsCode", user.SmsCode);
            Click("BtnContinue");

            Assert.IsType<FinishForm>(Page);
            Assert.Empty(_operator.Messages);
            Assert.Equal(user.AccountId, _wizard.CreatedAccountInfo.AccountId);
            Assert.Single(_s.Registry.Account(user.AccountId).KeyPairs);
            // ReqPkcs10 is base64 DER, and its subject CN joins the given name and surname with a
            // space.
            var subject = new Pkcs10CertificationRequest(Convert.FromBase64String(_wizard.ReqPkcs10)).GetCertificationRequestInfo().Subject;
            Assert.Equal("Petr Dvořák", subject.GetValueList(X509Name.CN).Cast<string>().Single());
            // The value typed into TbBirthNumber is a date and ends up in BirthDate, while
            // BirthNumber stays null.
            Assert.Equal("12.05.1990", _wizard.PersonalData.BirthDate);
            Assert.Null(_wizard.PersonalData.BirthNumber);
            Click("BtnFinish");
            Assert.Equal(DialogResult.OK, _wizard.DialogResult);
        }

        [Fact]
        public void ApplicantPage_NeedsTheRequiredFieldsAndAnEmailTheAclAllows()
        {
            Open("101");
            SelectRow("DgAccountParents", "10");
            Click("BtnContinue");
            SelectRow("DgAccountAcls", "100");
            Click("BtnContinue");
            var page = Assert.IsType<GetApplicantInfoForm>(Page);

            // CheckFields returns the messages in the page's order; on an empty page only the four
            // required fields are reported.
            Assert.Equal(new[] { Resources.Validator_GivenNameCantBeEmptyMsg, Resources.Validator_SurnameCantBeEmptyMsg,
                Resources.Validator_EmailIsRequired, Resources.Validator_PhoneNumberIsRequired }, page.CheckFields());

            FillApplicant("petr@example.cz");
            Type("TbPhoneNumber", "601123456");
            // ACL 100 accepts e-mails of its own domain only, so an address of another domain is
            // refused, and a phone without its plus prefix is refused too.
            Assert.Equal(new[] { Resources.Validator_EmailBadFormat, Resources.Validator_PhoneNumberWrongFormat }, page.CheckFields());
            Click("BtnContinue");
            // A refused page stays shown behind a single message box, and nothing reaches the
            // registry.
            Assert.Same(page, Page);
            Assert.Single(_operator.Messages);
            Assert.Empty(_s.Registry.AccountUsers);
        }

        [Fact]
        public void ApplicantPage_OfAnEmployeeNeedsTheOrganization()
        {
            Open("101", ApplicantType.Employee);
            SelectRow("DgAccountParents", "10");
            Click("BtnContinue");
            SelectRow("DgAccountAcls", "101");
            Click("BtnContinue");
            var page = Assert.IsType<GetApplicantInfoForm>(Page);
            FillApplicant("petr@example.cz");

            // With the employee applicant type and ACL 101 the personal fields pass, and only the
            // organization name and identifier are missing.
            Assert.Equal(new[] { Resources.Validator_CompanyNameIsRequired, Resources.Validator_OrgIdValIsRequired }, page.CheckFields());
        }

        [Fact]
        public void SmsPage_ChecksTheCodeAndCountsWrongOnes()
        {
            GoToSmsPage();
            var user = _s.Registry.AccountUsers.Single();

            // Three attempts in order: empty, not all digits, then six digits that differ from the
            // real code; only the last counts as wrong, and the account is still not created.
            Click("BtnContinue");
            Type("TbSmsCode", "12a456");
            Click("BtnContinue");
            Assert.Equal(0, user.WrongCodes);
            // Picks whichever of the two codes is not the real one, so the attempt is wrong
            // whatever code the server drew.
            Type("TbSmsCode", user.SmsCode == "111111" ? "222222" : "111111");
            Click("BtnContinue");
            Assert.Equal(1, user.WrongCodes);
            Assert.IsType<InsertSmsCodeForm>(Page);
            Assert.Null(_s.Registry.Account(user.AccountId));

            Assert.Equal(3, _operator.Messages.Count);
            Assert.Contains(Resources.InsertSmsCodeForm_SmsCodeNotFilled, _operator.Messages[0]);
            Assert.Contains(Resources.InsertSmsCodeForm_SmsCodeBadFormat, _operator.Messages[1]);
            Assert.Contains(Resources.InsertSmsCodeForm_SmsCodeWrong, _operator.Messages[2]);
        }

        [Fact]
        public void Seal02_TakesTheCompanyAuthCertificateFromTheCardThenCreatesAccountAndSealRequest()
        {
            var card = StandInCard();
            Open("102");
            // Parent 20 of world 102 leads straight to the seal data page, with no ACL to select.
            SelectRow("DgAccountParents", "20");
            Click("BtnContinue");
            Assert.IsType<SealUserDataForm>(Page);
            Type("TbCompanyName", "Delta s.r.o.");
            Type("TbOrgId", "NTRCZ-12345678");
            Type("TbCompanyMail", "pecet@delta.cz");
            Click("BtnContinue");
            // Continue without a reader only raises a message box about the missing reader.
            Assert.Contains(Resources.NoCardScannerSelectedText, _operator.Messages.Single());

            Click("BtnSelectReader");
            SelectRow("scannerDataGrid", "Stand-in Reader 1");
            Click("selectScannerButton");
            Assert.Equal("Stand-in Reader 1", Field<TextBox>("TbReader").Text);

            // The card's certificate file first holds a certificate whose authority key id differs
            // from CompanyCaSkid; the recap's Continue rejects it as unsupported and no account
            // user is created.
            File.WriteAllBytes(Path.Combine(card, "c0.cert1"), AuthCertificate("ff ee dd cc").GetEncoded());
            Click("BtnContinue");
            Click("BtnContinue");
            Assert.Contains(Resources.RecapForm_UnsupportedCert, _operator.Messages.Last());
            Assert.Empty(_s.Registry.AccountUsers);

            var authCert = AuthCertificate(CompanyCaSkid);
            File.WriteAllBytes(Path.Combine(card, "c0.cert1"), authCert.GetEncoded());
            // Going back keeps what was typed on the seal page, and the way forward uses the card
            // file rewritten just before.
            Click("BtnGoBack");
            Assert.Equal("Delta s.r.o.", Field<TextBox>("TbCompanyName").Text);
            Click("BtnContinue");
            Click("BtnContinue");

            Assert.IsType<FinishForm>(Page);
            var user = _s.Registry.AccountUsers.Single();
            // The registry's AuthCertSN is compared as upper-case hex with leading zeros trimmed,
            // since BigInteger.ToString(16) gives none.
            Assert.Equal(authCert.SerialNumber.ToString(16).ToUpperInvariant(), user.AuthCertSN.TrimStart('0'));
            Assert.Equal(user.AccountId, _wizard.CreatedAccountInfo.AccountId);
            Assert.NotNull(_s.Registry.Account(user.AccountId));
            Assert.Contains("\"type\":\"AuthCert\"", _wizard.UserActivationFile);
            // UserCert is the card certificate as PEM text; the BouncyCastle parser reads its
            // ASCII bytes back into the same certificate.
            Assert.Equal(authCert, new X509CertificateParser().ReadCertificate(System.Text.Encoding.ASCII.GetBytes(_wizard.UserCert)));
            var subject = new Pkcs10CertificationRequest(Convert.FromBase64String(_wizard.ReqPkcs10)).GetCertificationRequestInfo().Subject;
            Assert.Equal("NTRCZ-12345678", subject.GetValueList(X509Name.OrganizationIdentifier).Cast<string>().Single());
        }

        /// <summary>
        /// The stand-in card in a folder of the test, held in "Stand-in Reader 1", seen through the minidriver only
        /// (no CSP line), and the vendor minidriver file where DalneVo looks for it.
        /// </summary>
        private string StandInCard()
        {
            // A unique temp folder per call, registered for deletion in Dispose.
            var dir = Path.Combine(Path.GetTempPath(), "telvilix-card-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            _cleanUp.Add(dir);
            // Describes two readers, the card held in the second one, its number and name, and one
            // key container.
            File.WriteAllText(Path.Combine(dir, "card.txt"), "ksp=Microsoft Smart Card Key Storage Provider\nreader=Stand-in Reader 0\n"
                + "reader=Stand-in Reader 1\ncard=Stand-in Reader 1\nnumber=SC00000000000009\nname=Stand-in card\ncontainer=1:Auth key\n");
            Environment.SetEnvironmentVariable("SCARD_STANDIN_DIR", dir);
            // The file is created empty only when absent and only then scheduled for deletion, so
            // a file already there is left untouched.
            var minidriver = Environment.SystemDirectory + "\\DORTELORSecureStoreMinidriver_64.dll";
            if (!File.Exists(minidriver))
            {
                File.WriteAllBytes(minidriver, new byte[0]);
                _cleanUp.Add(minidriver);
            }
            return dir;
        }

        private static X509Certificate AuthCertificate(string issuerSkid)
        {
            // Two 1024-bit RSA pairs: one signs as the company CA, the other is the holder's key
            // placed in the certificate.
            var keys = new RsaKeyPairGenerator();
            keys.Init(new KeyGenerationParameters(new SecureRandom(), 1024));
            AsymmetricCipherKeyPair ca = keys.GenerateKeyPair(), holder = keys.GenerateKeyPair();
            var gen = new X509V3CertificateGenerator();
            gen.SetSerialNumber(BigInteger.ValueOf(DateTime.UtcNow.Ticks));
            gen.SetIssuerDN(new X509Name("CN=Company CA"));
            gen.SetSubjectDN(new X509Name("CN=Seal operator,O=Delta s.r.o."));
            gen.SetNotBefore(DateTime.UtcNow.AddDays(-1));
            gen.SetNotAfter(DateTime.UtcNow.AddDays(30));
            gen.SetPublicKey(holder.Public);
            // Parses the space-separated hex pairs into the key identifier bytes: "ff ee dd cc"
            // gives the four bytes 0xFF, 0xEE, 0xDD, 0xCC.
            gen.AddExtension(X509Extensions.AuthorityKeyIdentifier, false,
                new AuthorityKeyIdentifier(issuerSkid.Split(' ').Select(b => Convert.ToByte(b, 16)).ToArray()));
            return gen.Generate(new Asn1SignatureFactory("SHA256WITHRSA", ca.Private));
        }
    }
}

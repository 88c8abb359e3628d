/*
 * Runs the public jobs of the TelviLix COM class end to end against the StandIns servers, with an
 * Operator answering each dialog through a handler registered per form type. A job shows its
 * dialogs modally on the test's thread, so the handlers run from the Operator's timer inside those
 * dialogs' message loops, and afterwards the test checks the class's properties and the shared
 * registry. Reflection reaches private dialog fields and one private step of the class. Operator
 * collects handler failures and timeouts and throws them from Dispose, failing the test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using TelviLix.Dialogs;
using TelviLix.Dialogs.GetRequestScaWin;
using TelviLix.Dialogs.TalvoZo;
using TelviLix.Exceptions;
using TelviLix.Model;
using Xunit;
using TelviLixCom = TelviLix.TelviLix;

// The dialogs of the tests share Application.OpenForms, where each test's operator looks for its own: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TelviLix.Tests
{
    /// <summary>
    /// The jobs of the COM class TelviLix as its host calls them, against the stand-ins, with an operator (a timer on
    /// the job's thread) who fills and confirms each dialog the job shows and closes the message boxes.
    /// </summary>
    public sealed class TelviLixJobTests : IDisposable
    {
        /// <summary>
        /// Each envelope id is its account id with one more digit, as the tests pair
        /// 10000000000000113 with account 1000000000000011.
        /// </summary>
        internal const string Envelope11 = "10000000000000113", Envelope12 = "10000000000000122"; // accounts ...11, ...12 of world 1
        /// <summary>
        /// Fresh servers and registry per test; the Operator starts its timer at construction, on
        /// the test's thread.
        /// </summary>
        private readonly StandIns _s = new StandIns();
        private readonly Operator _operator = new Operator();

        public void Dispose()
        {
            _s.Dispose();
            _operator.Dispose();
        }

        private TelviLixCom NewTelviLix(PersonalData personalData = null)
        {
            // World 1, RA code 42 and client RA-DESK are set before Init; PersonalData, when
            // given, is what the request dialog starts with.
            var telviLix = new TelviLixCom { WorldId = "1", RaNumCode = 42, CaClient = "RA-DESK", PersonalData = personalData };
            // Init takes the ESC and CA URLs, the operator certificate's PEM, which OperatorStore
            // installs once per process on first use, the language and the drive URL.
            telviLix.Init(_s.Esc.Url, _s.Ca.Url, OperatorStore.CertificatePem, "cs", _s.Drive.Url);
            return telviLix;
        }

        /// <summary>
        /// An applicant with no account yet, paired with envelope 11.
        /// </summary>
        internal static PersonalData Karel() => new PersonalData
        {
            GivenName = "Karel", Surname = "Nový", BirthNumber = "9001011239", BirthDate = "01.01.1990", DocumentNumber = "200300400",
            Country = "CZ", Email = "karel.novy@example.cz", OrganizationName = "Alfa s.r.o.", OrganizationIdentifier = "NTRCZ-12345678"
        };

        /// <summary>
        /// An applicant who already has active account 1000000000000001 as person 5001, paired with
        /// envelope 12.
        /// </summary>
        private static PersonalData Jan() => new PersonalData
        {
            GivenName = "Jan", Surname = "Novák", BirthNumber = "7801011229", BirthDate = "01.01.1978", DocumentNumber = "123456789",
            Country = "CZ", Email = "jan.novak@example.cz", OrganizationName = "Alfa s.r.o.", OrganizationIdentifier = "NTRCZ-12345678"
        };

        private static void Confirm(CertificateRequestForm form, string envelopeId)
        {
            // Only the envelope id is typed; every other field keeps what PersonalData put there,
            // and OK confirms.
            form.TbEnvelopeId.Text = envelopeId;
            form.BtnOk.PerformClick();
        }

        /// <summary>
        /// Parses the base64 DER request and returns its subject as an X509Name string, the form
        /// the tests search with Contains, such as "CN=...".
        /// </summary>
        private static string Subject(string pkcs10) => new Pkcs10CertificationRequest(Convert.FromBase64String(pkcs10)).GetCertificationRequestInfo().Subject.ToString();

        [Fact]
        public void GetCertRequest_NewPerson_MakesTheRequestOnTheEnvelopesAccount()
        {
            var telviLix = NewTelviLix(Karel());
            _operator.On<CertificateRequestForm>(f => Confirm(f, Envelope11));

            telviLix.GetCertRequest(IntPtr.Zero, ServiceProviders.Desktop);

            // The account is the envelope's, new, with no person yet and the desk billing type.
            Assert.Equal("1000000000000011", telviLix.AccountId);
            Assert.Equal(AccountStatus.New, telviLix.AccountStatus);
            Assert.Null(telviLix.PersonId);
            Assert.Equal("Q-PE:RS-CZ", telviLix.BillingType);
            Assert.Contains("CN=Karel Nový", Subject(telviLix.CertRequestPkcs10));
            Assert.Single(_s.Registry.Account("1000000000000011").KeyPairs);
        }

        [Fact]
        public void GetCertRequest_PersonWithAnOldCertificate_RevokesTheOldAccountWhenTheOperatorAgrees()
        {
            var telviLix = NewTelviLix(Jan());
            _operator.On<CertificateRequestForm>(f => Confirm(f, Envelope12));
            _operator.On<AccountWizardForm>(f =>
            {
                // The wizard preselects the person's existing account.
                Assert.Equal("1000000000000001", f.SelectedAccountId);
                WizardButton(f, "Další >").PerformClick(); // the account and the person to compare
                WizardButton(f, "Další >").PerformClick();
                Field<RadioButton>(f, "radioButtonAgreeWithAction").Checked = true;
                WizardButton(f, "&Dokončit").PerformClick();
            });

            telviLix.GetCertRequest(IntPtr.Zero, ServiceProviders.Desktop);

            // Agreeing revokes the old account and puts the request on the envelope's account,
            // whose person is now known.
            Assert.Equal(AccountStatus.RevokedAndNew, telviLix.AccountStatus);
            Assert.Equal("5001", telviLix.PersonId);
            Assert.Equal("1000000000000012", telviLix.AccountId);
            Assert.Equal("Revoked", _s.Registry.Account("1000000000000001").State);
            Assert.Single(_s.Registry.Account("1000000000000012").KeyPairs);
        }

        [Fact]
        public void GetCertRequest_OperatorDisagreeing_CancelsAndRevokesNothing()
        {
            var telviLix = NewTelviLix(Jan());
            _operator.On<CertificateRequestForm>(f => Confirm(f, Envelope12));
            _operator.On<AccountWizardForm>(f =>
            {
                WizardButton(f, "Další >").PerformClick();
                WizardButton(f, "Další >").PerformClick();
                // Finishing without checking the agreement ends the job as cancelled, and the old
                // account stays active.
                WizardButton(f, "&Dokončit").PerformClick();
            });

            var e = Assert.Throws<TelviLixException>(() => telviLix.GetCertRequest(IntPtr.Zero, ServiceProviders.Desktop));

            Assert.Equal(ErrorCode.UserCanceled, e.ErrorCode);
            Assert.Equal("Active", _s.Registry.Account("1000000000000001").State);
        }

        [Fact]
        public void GetCertRequest_TalvoZoEmployee_TakesTheDataAndBillingTypeFromTalvoZo()
        {
            var telviLix = NewTelviLix();
            // The last argument maps TalvoZo company ids to billing types, in the format parsed in
            // TalvoZoConnectorTests.
            telviLix.InitTalvoZoSettings(_s.TalvoZo.Url, "talvozo", "heslo", "1000=>Q-PE:RS-CZ-TM;2000=>Q-PE:RS-SK-TM");
            _operator.On<TalvoZoGetIdForm>(f =>
            {
                f.TbPersonalNumber.Text = "12345678";
                f.BtnOk.PerformClick();
            });
            _operator.On<CertificateRequestForm>(f =>
            {
                Assert.Equal("Petr", f.TbGivenName.Text);
                // Data fetched for the personal number fills the dialog and locks the
                // organizational unit; the test types the remaining identity and company fields.
                Assert.True(f.TbOrgUnit.ReadOnly);
                f.TbBirthNumber.Text = "8203154322";
                f.TbDocumentNumber.Text = "987654321";
                f.TbCompanyName.Text = "T-Mobile Czech Republic a.s.";
                f.TbOrgId.Text = "NTRCZ-64949681";
                Confirm(f, "10000000000000131");
            });

            telviLix.GetCertRequest(IntPtr.Zero, ServiceProviders.TalvoZo);

            // The employee's company 1000 selects its billing type from the map, and the OU
            // carries the personal number after "OSC ".
            Assert.Equal("Q-PE:RS-CZ-TM", telviLix.BillingType);
            Assert.Equal("1000", telviLix.PersonalData.CompanyId);
            Assert.Contains("OU=OSC 12345678", Subject(telviLix.CertRequestPkcs10));
        }

        [Fact]
        public void GetCertRequest_TalvoZoDataEnteredManually_TakesTheTypedPersonalNumber()
        {
            var telviLix = NewTelviLix(Karel());
            telviLix.InitTalvoZoSettings(_s.TalvoZo.Url, "talvozo", "heslo", "1000=>Q-PE:RS-CZ-TM");
            _operator.On<TalvoZoGetIdForm>(f => f.BtnManually.PerformClick());
            _operator.On<CertificateRequestForm>(f =>
            {
                // Entering data manually leaves the organizational unit editable, and the typed
                // number goes into the OU.
                Assert.False(f.TbOrgUnit.ReadOnly);
                f.TbOrgUnit.Text = "87654321";
                Confirm(f, "10000000000000131");
            });

            telviLix.GetCertRequest(IntPtr.Zero, ServiceProviders.TalvoZo);

            Assert.Contains("OU=OSC 87654321", Subject(telviLix.CertRequestPkcs10));
        }

        [Fact]
        public void GetCertRequest_TalvoZoWithoutSettingsOrCancelled_ThrowsItsCodes()
        {
            var e = Assert.Throws<TelviLixException>(() => NewTelviLix().GetCertRequest(IntPtr.Zero, ServiceProviders.TalvoZo));
            Assert.Equal(ErrorCode.BadParameter, e.ErrorCode);
            Assert.Contains("InitTalvoZoSettings()", e.Message);

            var telviLix = NewTelviLix();
            telviLix.InitTalvoZoSettings(_s.TalvoZo.Url, "talvozo", "heslo", "2000=>Q-PE:RS-SK-TM");
            _operator.On<TalvoZoGetIdForm>(f => f.BtnCancel.PerformClick());
            // Cancelling the id dialog ends the job with UserCanceled.
            Assert.Equal(ErrorCode.UserCanceled, Assert.Throws<TelviLixException>(() => telviLix.GetCertRequest(IntPtr.Zero, ServiceProviders.TalvoZo)).ErrorCode);

            // On replaces the handler for the form type; this personal number belongs to company
            // 1000, as the earlier test shows, which has no entry in this map of 2000 only.
            _operator.On<TalvoZoGetIdForm>(f =>
            {
                f.TbPersonalNumber.Text = "12345678";
                f.BtnOk.PerformClick();
            });
            e = Assert.Throws<TelviLixException>(() => telviLix.GetCertRequest(IntPtr.Zero, ServiceProviders.TalvoZo));
            Assert.Equal(ErrorCode.TalvoZoCompanyIdNoBillingTypeFound, e.ErrorCode);
        }

        [Fact]
        public void GetCertRequest_ObeliskForAPersonWithAnAccount_ShowsItsCertificatesAndCancels()
        {
            var telviLix = NewTelviLix(Jan());
            telviLix.HelpdeskEmail = "helpdesk@example.cz";
            _operator.On<CertificateRequestForm>(f => Confirm(f, Envelope12));
            // With the Obelisk provider, a person who already has an account is shown its
            // certificates and the helpdesk address instead of a request.
            _operator.On<UserCertInDalnevioForm>(f =>
            {
                Assert.Equal("1000000000000001", f.LvCertificates.Items[0].Text);
                Assert.Contains("helpdesk@example.cz", f.LblDesc.Text);
                f.BtnClose.PerformClick();
            });

            var e = Assert.Throws<TelviLixException>(() => telviLix.GetCertRequest(IntPtr.Zero, ServiceProviders.Obelisk));

            Assert.Equal(ErrorCode.UserCanceled, e.ErrorCode);
            Assert.Equal("5001", telviLix.PersonId);
            // No key pair is created on the envelope's account, though the person was found.
            Assert.Empty(_s.Registry.Account("1000000000000012").KeyPairs);
        }

        [Fact]
        public void GetCertRequest_CancelledDialog_ThrowsUserCanceled()
        {
            _operator.On<CertificateRequestForm>(f => f.BtnCancel.PerformClick());

            var e = Assert.Throws<TelviLixException>(() => NewTelviLix(Karel()).GetCertRequest(IntPtr.Zero, ServiceProviders.Desktop));

            Assert.Equal(ErrorCode.UserCanceled, e.ErrorCode);
        }

        [Fact]
        public void GetCertRequestGeneral_ForSkCommunication_AddsTheSlovakSerialNumber()
        {
            // An applicant from SK with a birth number and no birth date.
            var maria = new PersonalData
            {
                GivenName = "Mária", Surname = "Horváthová", BirthNumber = "8556124445", DocumentNumber = "EA123456", Country = "SK",
                Email = "maria.horvathova@example.sk"
            };
            var telviLix = NewTelviLix(maria);
            _operator.On<CertificateRequestForm>(f =>
            {
                // With the SK communication box checked, the subject gains SERIALNUMBER as PNOSK-
                // followed by the birth number.
                f.CbCertForSkCommunication.Checked = true;
                Confirm(f, "10000000000000140");
            });

            telviLix.GetCertRequestGeneral(IntPtr.Zero, ApplicantType.PhysicalPerson);

            Assert.Contains("SERIALNUMBER=PNOSK-8556124445", Subject(telviLix.CertRequestPkcs10));
        }

        [Fact]
        public void GetCertRequestGeneral_AfterAnotherPersonsCheck_OffersNoneOfTheirAccounts()
        {
            var telviLix = NewTelviLix(Jan());
            _operator.On<CertificateRequestForm>(f => Confirm(f, Envelope12));
            // Closing the account wizard fails the first job; the second job then runs for another
            // applicant on the same object.
            _operator.On<AccountWizardForm>(f => f.Close());
            Assert.Throws<TelviLixException>(() => telviLix.GetCertRequest(IntPtr.Zero, ServiceProviders.Desktop));

            telviLix.PersonalData = Karel();
            _operator.On<CertificateRequestForm>(f => Confirm(f, Envelope11));
            telviLix.GetCertRequestGeneral(IntPtr.Zero, ApplicantType.PhysicalPerson);

            // The second applicant gets a new account on its own envelope, so nothing from the
            // first person's check was offered.
            Assert.Equal(AccountStatus.New, telviLix.AccountStatus);
            Assert.Equal("1000000000000011", telviLix.AccountId);
        }

        [Fact]
        public void MandateRequest_CarriesTheMandateAndTheMandant()
        {
            // The mandate window is WPF, which Mono lacks: the request is made by the job's own step after it.
            var telviLix = NewTelviLix(new PersonalData
            {
                GivenName = "Mária", Surname = "Horváthová", DocumentType = DocumentType.Passport, DocumentNumber = "EA123456", Country = "SK",
                OrganizationName = "Gama s.r.o.", OrganizationIdentifier = "NTRSK-12345678", Email = "maria.horvathova@example.sk"
            });
            // The job's earlier steps are skipped, so their results are set by hand: the account,
            // the billing type and, through reflection, the private service provider.
            telviLix.AccountId = "1000000000000014";
            telviLix.BillingType = "Q-MA:RS-SK";
            typeof(TelviLixCom).GetField("_serviceProvider", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(telviLix, ServiceProviders.General);

            // Invokes the private step with the mandate the window would return; any exception it
            // throws arrives wrapped in TargetInvocationException.
            typeof(TelviLixCom).GetMethod("GetCertRequestSkMandate", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(telviLix, new object[] { new MandateData { MandateId = "0042", MandantOrg = "Delta a.s.", MandantOrgIdentifier = "87654321" } });

            var subject = Subject(telviLix.CertRequestPkcs10);
            // The CN appends "OPRÁVNENIE" and the mandate id, O names the mandant after "MANDANT",
            // and the passport number gives SERIALNUMBER with the PASSK- prefix.
            Assert.Contains("CN=Mária Horváthová OPRÁVNENIE 0042", subject);
            Assert.Contains("O=MANDANT Delta a.s.", subject);
            Assert.Contains("SERIALNUMBER=PASSK-EA123456", subject);
            Assert.Contains("C=SK", subject);
        }

        [Fact]
        public void GetCertRequestForScaWin_ChecksTheOperatorsRoleThenOpensTheWizard()
        {
            var telviLix = NewTelviLix();
            telviLix.WorldId = "1";
            Assert.Equal(ErrorCode.WrongWorldId, Assert.Throws<TelviLixException>(() => telviLix.GetCertRequestForScaWin(IntPtr.Zero, null, ApplicantType.Employee)).ErrorCode);

            telviLix.WorldId = "102";
            // Editing the registry's operator data in place makes the second current role end in
            // the past, which the job reports as an expired role for world 102.
            _s.Registry.Operator["currentRoles"][1]["notAfter"] = "2020-12-31T00:00:00Z";
            var e = Assert.Throws<TelviLixException>(() => telviLix.GetCertRequestForScaWin(IntPtr.Zero, null, ApplicantType.Employee));
            Assert.Equal(ErrorCode.OperatorUnsupportedRole, e.ErrorCode);
            Assert.Contains("expired", e.Message);

            telviLix.WorldId = "101";
            // Setting DialogResult closes the modal wizard, and Cancel becomes UserCanceled.
            _operator.On<GetRequestMainDialog>(f => f.DialogResult = DialogResult.Cancel);
            Assert.Equal(ErrorCode.UserCanceled, Assert.Throws<TelviLixException>(() => telviLix.GetCertRequestForScaWin(IntPtr.Zero, null, ApplicantType.Employee)).ErrorCode);
        }

        [Fact]
        public void AddCertificate_ThenGetAccountDetail_GivesThePersonOfTheNewAccount()
        {
            var telviLix = NewTelviLix(Karel());
            _operator.On<CertificateRequestForm>(f => Confirm(f, Envelope11));
            telviLix.GetCertRequest(IntPtr.Zero, ServiceProviders.Desktop);
            // "-" is not a certificate, so AddCertificate rejects it with BadParameter.
            Assert.Equal(ErrorCode.BadParameter, Assert.Throws<TelviLixException>(() => telviLix.AddCertificate("-", "REQ-1", null)).ErrorCode);

            // The agreement is base64: bytes 1, 2, 3 encode to "AQID", which the registry then
            // holds.
            telviLix.AddCertificate(Issue(telviLix.CertRequestPkcs10), "REQ-1", Convert.ToBase64String(new byte[] { 1, 2, 3 }));
            telviLix.GetAccountDetail();

            var cert = _s.Registry.Certificates.Single(c => c.AccountId == "1000000000000011");
            Assert.Equal("AQID", cert.Agreement);
            Assert.Equal("Q-PE:RS-CZ", cert.BillingType);
            // GetAccountDetail reads back the account, whose person is the one the certificate
            // created, with the applicant's given name.
            Assert.Equal(cert.PersonId, telviLix.AccountDetails.PersonId);
            Assert.Equal("Karel", _s.Registry.Person(cert.PersonId).GivenName);
        }

        [Fact]
        public void AddAttribute_AddsItToThePerson()
        {
            var telviLix = NewTelviLix();
            telviLix.PersonId = "5001";

            telviLix.AddAttribute("personalNumber", "12345678");

            Assert.Equal("12345678", _s.Registry.Person("5001").Attributes["personalNumber"]);
            // Adding the same attribute again is refused by the server, which the class reports as
            // EscError.
            Assert.Equal(ErrorCode.EscError, Assert.ThrowsAny<TelviLixException>(() => telviLix.AddAttribute("personalNumber", "1")).ErrorCode);
        }

        [Fact]
        public void PutActivationInfoToTalvoZo_SetsTheEmployeesFlag()
        {
            var telviLix = NewTelviLix();
            // Without InitTalvoZoSettings the call fails with a message naming that method.
            Assert.Contains("InitTalvoZoSettings()", Assert.Throws<TelviLixException>(() => telviLix.PutActivationInfoToTalvoZo("12345678", true)).Message);
            // A null billing map is accepted when only activation info is sent.
            telviLix.InitTalvoZoSettings(_s.TalvoZo.Url, "talvozo", "heslo", null);

            telviLix.PutActivationInfoToTalvoZo("12345678", true);

            // true sets the employee's Signed flag to "Y"; an unknown personal number fails as a
            // connector error.
            Assert.Equal("Y", (string)_s.Registry.TalvoZo.Employees.Single()["Signed"]);
            Assert.Equal(ErrorCode.RaTalvoZoConnectorError,
                Assert.Throws<TelviLixException>(() => telviLix.PutActivationInfoToTalvoZo("99999999", false)).ErrorCode);
        }

        [Fact]
        public void CreateDriveForUser_CreatesTheDriveWithTheActivationFile()
        {
            var telviLix = NewTelviLix();
            telviLix.AccountId = "1000000000000011";
            telviLix.AuthUserId = 9001;
            // The drive takes the account, the auth user id, the size and the activation JSON from
            // the properties set before the call.
            telviLix.DriveSize = 1048576;
            telviLix.UserActivationFile = "{\"acNum\":1}";

            telviLix.CreateDriveForUser();

            var drive = _s.Drive.Drives.Single();
            // The drive's SCA id is the account id followed by four zeros: 1000000000000011
            // becomes 10000000000000110000, which is beyond long and needs a ulong.
            Assert.Equal(10000000000000110000UL, drive.ScaId);
            Assert.Equal(9001, drive.AuId);
            Assert.Equal("{\"acNum\":1}", System.Text.Encoding.UTF8.GetString(drive.Files["activation.json"]));
            // A second call for the same account throws InvalidOperationException with a message
            // in Czech.
            Assert.Equal("Disk pro uživatele už existuje.", Assert.Throws<InvalidOperationException>(() => telviLix.CreateDriveForUser()).Message);
        }

        [Fact]
        public void Init_LogAndTalvoZoSettings()
        {
            var log = Path.Combine(Path.GetTempPath(), "telvilix-" + Guid.NewGuid().ToString("N") + ".log");
            var telviLix = NewTelviLix();
            telviLix.SetLogLevelOnDebug();
            // Debug level is set before InitLog so that InitLogging's own debug line is written.
            telviLix.InitLog(log);
            telviLix.InitTalvoZoSettings(_s.TalvoZo.Url, "talvozo", "heslo", "1000=>Q-PE:RS-CZ-TM");
            // A blank URL is refused with BadParameter.
            Assert.Equal(ErrorCode.BadParameter, Assert.Throws<TelviLixException>(() => telviLix.InitTalvoZoSettings(" ", "talvozo", "heslo", null)).ErrorCode);

            string text;
            // FileShare.ReadWrite lets the file be read while the logger still has it open for
            // writing.
            using (var reader = new StreamReader(new FileStream(log, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                text = reader.ReadToEnd();
            Assert.Contains("DEBUG TelviLix.Utils.LogUtils - InitLogging()", text);
            Assert.Contains("INFO  TelviLix.TelviLix - Talvozo settings initialized", text);
        }

        [Fact]
        public void TelviLixException_HResultIsTheCodeBelowTheCustomerBit()
        {
            // 0xA0000000 sets the HRESULT severity and customer bits, and the ErrorCode value
            // fills the bits below: UserCanceled gives 1 and WrongWorldId 15, with or without an
            // inner exception.
            Assert.Equal(unchecked((int)0xA0000001), new TelviLixException("x", ErrorCode.UserCanceled).HResult);
            Assert.Equal(unchecked((int)0xA000000F), new TelviLixException("x", new Exception(), ErrorCode.WrongWorldId).HResult);
            Assert.Equal(ErrorCode.CertError, Assert.Throws<TelviLixException>(() =>
            {
                var telviLix = NewTelviLix();
                // Init again with the PEM of a registry certificate the store lacks, so the first
                // call that needs the operator's certificate fails with CertError.
                telviLix.Init(_s.Esc.Url, _s.Ca.Url, _s.Registry.Certificates[0].Pem, "cs", _s.Drive.Url); // not in the store
                telviLix.PersonId = "5001";
                telviLix.AddAttribute("a", "b");
            }).ErrorCode);
        }

        /// <summary>
        /// Reads a private instance field by name, to reach controls a form does not expose.
        /// </summary>
        internal static T Field<T>(object form, string name) =>
            (T)form.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);

        /// <summary>
        /// Buttons are found by caption in the single FlowLayoutPanel of the private wizard
        /// control.
        /// </summary>
        private static Button WizardButton(Form form, string text) =>
            Field<Control>(form, "advancedWizardAccount").Controls.OfType<FlowLayoutPanel>().Single().Controls.OfType<Button>().Single(b => b.Text == text);

        /// <summary>The certificate a CA would issue on the request, as PEM.</summary>
        private static string Issue(string pkcs10)
        {
            // Copies the subject and public key from the request and signs with a throwaway
            // 1024-bit key; the serial is fixed at 700001, and the PEM body carries base64 line
            // breaks.
            var request = new Pkcs10CertificationRequest(Convert.FromBase64String(pkcs10));
            var keys = new RsaKeyPairGenerator();
            keys.Init(new KeyGenerationParameters(new SecureRandom(), 1024));
            var gen = new X509V3CertificateGenerator();
            gen.SetSerialNumber(BigInteger.ValueOf(700001));
            gen.SetIssuerDN(new X509Name("CN=Test CA"));
            gen.SetSubjectDN(request.GetCertificationRequestInfo().Subject);
            gen.SetNotBefore(DateTime.UtcNow.AddDays(-1));
            gen.SetNotAfter(DateTime.UtcNow.AddDays(365));
            gen.SetPublicKey(request.GetPublicKey());
            var cert = gen.Generate(new Asn1SignatureFactory("SHA256WITHRSA", keys.GenerateKeyPair().Private));
            return "-----BEGIN CERTIFICATE-----\n" + Convert.ToBase64String(cert.GetEncoded(), Base64FormattingOptions.InsertLineBreaks) + "\n-----END CERTIFICATE-----\n";
        }
    }

    /// <summary>
    /// The desk operator: a timer on the job's thread hands each dialog, once, to the handler for its type; it
    /// closes any other modal form (the message boxes) and keeps its text. Wait forms close themselves. A modal form
    /// still open after <see cref="Limit"/>, or whose handler failed, is closed, and Dispose closes the test's forms and
    /// fails the test with it.
    /// </summary>
    internal sealed class Operator : IDisposable
    {
        /// <summary>
        /// How long a modal form may stay open before the timer closes it and records a
        /// TimeoutException.
        /// </summary>
        private static readonly TimeSpan Limit = TimeSpan.FromSeconds(30);
        /// <summary>
        /// A Windows Forms timer ticks on the thread that created it, also while a modal dialog
        /// runs its message loop there, which is when the handlers act.
        /// </summary>
        private readonly Timer _timer = new Timer { Interval = 50 };
        private readonly Dictionary<Type, Action<Form>> _handlers = new Dictionary<Type, Action<Form>>();
        /// <summary>
        /// HashSet.Add returning false keeps each form instance from being handled twice, while a
        /// new instance of the same type is handled again.
        /// </summary>
        private readonly HashSet<Form> _handled = new HashSet<Form>();
        /// <summary>
        /// When each modal form was first seen, for the timeout.
        /// </summary>
        private readonly Dictionary<Form, DateTime> _opened = new Dictionary<Form, DateTime>();
        private readonly List<Exception> _failures = new List<Exception>();
        public readonly List<string> Messages = new List<string>();

        public Operator()
        {
            _timer.Tick += (s, e) =>
            {
                // Copies the visible forms to a list, since closing a form changes
                // Application.OpenForms while it is enumerated.
                var forms = Application.OpenForms.Cast<Form>().Where(f => f.Visible).ToList();
                // Wait forms are skipped and never marked as handled.
                foreach (var form in forms.Where(f => !(f is WaitForm) && _handled.Add(f)))
                {
                    if (_handlers.TryGetValue(form.GetType(), out var handler))
                    {
                        try
                        {
                            handler(form);
                        }
                        catch (Exception ex)
                        {
                            // A failing handler, such as a failed Assert, is kept for Dispose and
                            // its form closed so the job can return.
                            _failures.Add(ex);
                            form.Close();
                        }
                    }
                    else if (form.Modal)
                    {
                        // Mono's message box keeps its text in the field msgbox_text
                        Messages.Add(form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(form) as string);
                        form.Close();
                    }
                }
                // Every modal form still open, handled or not, is timed from the first tick that
                // sees it; after Limit it is closed and the timeout kept.
                foreach (var form in forms.Where(f => f.Modal && !f.IsDisposed))
                {
                    if (!_opened.TryGetValue(form, out var since))
                        _opened[form] = DateTime.UtcNow;
                    else if (DateTime.UtcNow - since > Limit)
                    {
                        _failures.Add(new TimeoutException(form.GetType().Name + " \"" + form.Text + "\" still open after " + Limit));
                        form.Close();
                    }
                }
            };
            _timer.Start();
        }

        public Operator On<T>(Action<T> handler) where T : Form
        {
            // Registering again for the same type replaces the earlier handler; the cast lets each
            // handler take its own form type.
            _handlers[typeof(T)] = f => handler((T)f);
            return this;
        }

        public void Dispose()
        {
            _timer.Dispose();
            // Closes every form still open, then throws all kept failures at once, which fails the
            // test through its Dispose.
            foreach (var form in Application.OpenForms.Cast<Form>().ToList())
                form.Close();
            if (_failures.Count > 0)
                throw new AggregateException(_failures);
        }
    }
}

/*
 * Opens TelviLix's certificate-request and TalvoZo dialogs with no user present, fills their text
 * boxes and presses OK in code. Operator collects the messages a user would be shown. Each test
 * gets a fresh StandIns and a fresh Operator, both disposed afterwards, so messages from one test
 * do not carry into the next.
 */
using System;
using System.Windows.Forms;
using TelviLix.Dialogs;
using TelviLix.Dialogs.TalvoZo;
using TelviLix.Properties;
using TelviLix.Services.TalvoZo;
using Xunit;

namespace TelviLix.Tests
{
    /// <summary>
    /// The checks of this part's WinForms dialogs, against the stand-ins. The mandate window's view model has a field of
    /// the WPF type Window, so Mono cannot load it (no PresentationFramework): its checks stay untried here.
    /// </summary>
    public sealed class DialogTests : IDisposable
    {
        private const string SdasEnvelope = "10000000000000031"; // account ...03 of world 2, an SDAS one
        private readonly StandIns _s = new StandIns();
        private readonly Operator _operator = new Operator();

        public void Dispose()
        {
            _s.Dispose();
            _operator.Dispose();
        }

        /// <summary>
        /// Shows the form and pumps pending window messages once, so the form is set up before the
        /// test fills in its fields.
        /// </summary>
        private CertificateRequestForm RequestForm(ApplicantType applicantType, PersonalData personalData, string worldId = "1")
        {
            var form = new CertificateRequestForm(ServiceProviders.General, "Q-PE:RS-CZ", _s.EscConnector(), applicantType)
            {
                WorldId = worldId, PersonalData = personalData
            };
            form.Show();
            Application.DoEvents();
            return form;
        }

        [Fact]
        public void CertificateRequestForm_AnEmployeeNeedsTheOrganizationAPersonNone()
        {
            var karel = TelviLixJobTests.Karel();
            // Without organization data, the employee form must name both missing fields in this
            // order, while the physical-person form reports nothing.
            karel.OrganizationName = karel.OrganizationIdentifier = null;
            using (var employee = RequestForm(ApplicantType.Employee, karel))
            using (var person = RequestForm(ApplicantType.PhysicalPerson, karel))
            {
                employee.TbEnvelopeId.Text = person.TbEnvelopeId.Text = TelviLixJobTests.Envelope11;
                Assert.Equal(new[] { Resources.Validator_CompanyNameIsRequired, Resources.Validator_OrgIdValIsRequired }, employee.CheckFields());
                Assert.Empty(person.CheckFields());

                // A wrong envelope id together with an empty birth number and birth date gives two
                // messages, in this order.
                person.TbEnvelopeId.Text = "10000000000000112";
                person.TbBirthNumber.Text = person.TbBirthDate.Text = "";
                Assert.Equal(new[] { Resources.Validator_EnvelopeIdIncorrectValueMsg, Resources.Validator_BirthNumberOrDateCantBeEmptyMsg }, person.CheckFields());
            }
        }

        [Fact]
        public void CertificateRequestForm_RefusesAnSdasOrUnknownEnvelopeAndStaysOpen()
        {
            using (var form = RequestForm(ApplicantType.PhysicalPerson, TelviLixJobTests.Karel(), "2"))
            {
                form.TbEnvelopeId.Text = SdasEnvelope;
                form.BtnOk.PerformClick();
                form.TbEnvelopeId.Text = "10000000000000086";
                // The account is the envelope id without its last digit: 10000000000000086 gives
                // account 1000000000000008.
                form.BtnOk.PerformClick();

                Assert.Equal(string.Format(Resources.CertificateRequestForm_EnvelopeNotSupported, SdasEnvelope), _operator.Messages[0]);
                Assert.Contains("Account 1000000000000008 does not exist", _operator.Messages[1]);
                // Refused envelopes leave DialogResult at None and AccountId null, so the form
                // stays open.
                Assert.Equal(DialogResult.None, form.DialogResult);
                Assert.Null(form.AccountId);
            }
        }

        [Fact]
        public void TalvoZoGetIdForm_ShowsTheServersErrorAndStaysOpen()
        {
            using (var form = new TalvoZoGetIdForm(new RaTalvoZoConnector(_s.TalvoZo.Url, "talvozo", "heslo")))
            {
                form.Show();
                // The digits-only check produces a local message; 99999999 passes that check, and
                // the server's not-found text is shown instead.
                form.TbPersonalNumber.Text = "1234A";
                form.BtnOk.PerformClick();
                form.TbPersonalNumber.Text = "99999999";
                form.BtnOk.PerformClick();

                Assert.Equal(Resources.Validator_EmployeNumOnlyNumbers, _operator.Messages[0]);
                Assert.Contains("Employee 99999999 not found", _operator.Messages[1]);
                Assert.Null(form.TalvoZoUserData);
                Assert.Equal(DialogResult.None, form.DialogResult);
            }
        }
    }
}

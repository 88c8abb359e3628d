/*
 * Lists the certificates of an existing account and lets the user ask a helpdesk, by e-mail, to
 * add another service provider to that account. Each list row keeps its AccountCertificate in Tag.
 * Selecting a row updates SelectedAccountPersonId, and the Load handler selects the first row, so
 * the value is set whenever the list is not empty. BtnNewSp builds the mail subject and body from
 * the selected certificate and opens them as a mailto link. Close ends the dialog with Cancel.
 */
using log4net;
using TelviLix.Accounts;
using TelviLix.Properties;
using TelviLix.Utils;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace TelviLix.Dialogs
{
    /// <summary>
    /// Žadatel už má účet RemoteSign: dialog ukáže jeho certifikáty a nabídne e-mail na helpdesk, který
    /// k účtu přidá nového poskytovatele služby. Nový účet se nezakládá.
    /// </summary>
    public class UserCertInDalnevioForm : Form
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(UserCertInDalnevioForm));
        /// <summary>
        /// Also the fallback for the e-mail when no row is selected; First then needs at least one
        /// certificate and throws on an empty list.
        /// </summary>
        private readonly List<AccountCertificate> _accountCerts;
        private readonly ServiceProviders _serviceProvider;
        private readonly string _helpdeskEmail;
        internal readonly Label LblDesc = new Label { Dock = DockStyle.Top, Height = 50, Padding = new Padding(8) };
        internal readonly LinkLabel LnkHideDesc = new LinkLabel { Dock = DockStyle.Top, Height = 22, Text = Resources.UserCertForm_HideDesc };
        internal readonly ListView LvCertificates = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, MultiSelect = false, HideSelection = false };
        internal readonly Button BtnNewSp = new Button { Text = Resources.UserCertForm_NewSp, AutoSize = true };
        internal readonly Button BtnClose = new Button { Text = "Zavřít", DialogResult = DialogResult.Cancel, AutoSize = true };

        public UserCertInDalnevioForm(List<AccountCertificate> accountCerts, ServiceProviders serviceProvider, string helpdeskEmail)
        {
            _accountCerts = accountCerts;
            _serviceProvider = serviceProvider;
            _helpdeskEmail = helpdeskEmail;

            Text = Resources.UserCertForm_Desc;
            ClientSize = new Size(640, 320);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = ShowIcon = ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            // The label joins the general description with the request to add the chosen provider
            // and the helpdesk address.
            LblDesc.Text = $"{Resources.UserCertForm_Desc}{Environment.NewLine}{Resources.UserCertForm_AddSpPart1} "
                           + $"{_serviceProvider.GetDisplayName()} {Resources.UserCertForm_AddSpPart2} {_helpdeskEmail}";
            LvCertificates.Columns.Add(Resources.UserCertForm_AccountId, 130);
            LvCertificates.Columns.Add(Resources.UserCertForm_PersonId, 80);
            LvCertificates.Columns.Add(Resources.AccountWizardForm_CertSubject, 300);
            LvCertificates.Columns.Add(Resources.AccountWizardForm_CertSerialNumber, 110);
            foreach (var cert in _accountCerts)
            {
                // The cell order must match the columns added above: account ID, person ID,
                // subject, decimal serial number.
                LvCertificates.Items.Add(new ListViewItem(new[] { cert.AccountId, cert.PersonId, cert.Subject, cert.SerialNumberDec }) { Tag = cert });
            }
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 40, FlowDirection = FlowDirection.RightToLeft, Padding = new Padding(6) };
            buttons.Controls.AddRange(new Control[] { BtnClose, BtnNewSp });
            // WinForms docks controls in reverse of the order they were added. The buttons take
            // the bottom first, then LblDesc and LnkHideDesc take the top, and the Fill list gets
            // the space that is left.
            Controls.Add(LvCertificates);
            Controls.Add(LnkHideDesc);
            Controls.Add(LblDesc);
            Controls.Add(buttons);
            CancelButton = BtnClose;

            // Reads the person ID from the first selected item's Tag; when a row is deselected and
            // nothing is selected, the value becomes null.
            LvCertificates.SelectedIndexChanged += (s, e) =>
                SelectedAccountPersonId = (LvCertificates.SelectedItems.Cast<ListViewItem>().FirstOrDefault()?.Tag as AccountCertificate)?.PersonId;
            // Hiding the label lets the list, which is docked to fill, grow into the freed space.
            LnkHideDesc.LinkClicked += (s, e) => LblDesc.Visible = !LblDesc.Visible;
            BtnNewSp.Click += BtnNewSp_Click;
            // Selecting in Load fires SelectedIndexChanged, so SelectedAccountPersonId is set
            // before the user clicks anything.
            Load += (s, e) =>
            {
                if (LvCertificates.Items.Count > 0)
                {
                    LvCertificates.Items[0].Selected = true;
                }
            };
        }

        /// <summary>Person ID of the selected account certificate</summary>
        public string SelectedAccountPersonId { get; private set; }

        private void BtnNewSp_Click(object sender, EventArgs e)
        {
            // Takes the selected row's certificate, or the first certificate when nothing is
            // selected.
            var cert = LvCertificates.SelectedItems.Cast<ListViewItem>().FirstOrDefault()?.Tag as AccountCertificate ?? _accountCerts.First();
            Messages.Info(Resources.UserCertForm_OpenMailClientWarning);
            string subject = $"{Resources.UserCertForm_NewSp}: {_serviceProvider.GetDisplayName()}";
            string body = $"{Resources.UserCertForm_AccountId}: {cert.AccountId}\n{Resources.UserCertForm_PersonId}: {cert.PersonId}\n"
                          + $"{Resources.AccountWizardForm_CertSubject}: {cert.Subject}\n{Resources.AccountWizardForm_CertSerialNumber}: {cert.SerialNumberDec}";
            try
            {
                // EscapeDataString percent-encodes the subject and body so that spaces, newlines
                // and ampersands survive inside the mailto URL; for example, a newline becomes
                // %0A.
                Process.Start($"mailto:{_helpdeskEmail}?subject={Uri.EscapeDataString(subject)}&body={Uri.EscapeDataString(body)}");
            }
            catch (Exception ex)
            {
                // A failure is logged and shown, and the dialog stays open so the user can read
                // the helpdesk address from the label.
                _log.Error("UserCertInDalnevioForm - opening the e-mail client failed", ex);
                Messages.Error(Resources.SendEmail_OpenEmailClientErrMsg);
            }
        }
    }
}

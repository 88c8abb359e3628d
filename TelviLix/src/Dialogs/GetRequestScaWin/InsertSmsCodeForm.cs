/*
 * Verifies the account user's phone number with an SMS code, for the account user whose creation
 * response is passed in. Continue rejects an empty or non-digit code locally, then calls
 * VerifySmsCode inside a WaitForm. A failure becomes a message and keeps the user on the page with
 * focus back in the code box. Success moves the wizard to GoUcFinish. New SMS code requests
 * another code for the same account user and refreshes the info label.
 */
using log4net;
using TelviLix.Properties;
using TelviLix.Services.Esc;
using TelviLix.Services.Esc.Exceptions;
using TelviLix.Services.Esc.Operations.AccountUser;
using System;
using System.Linq;
using System.Windows.Forms;

namespace TelviLix.Dialogs.GetRequestScaWin
{
    /// <summary>
    /// Ověření telefonního čísla uživatele účtu SMS kódem; po ověření se založí účet a žádost (<see cref="GetRequestMainDialog.GoUcFinish"/>)
    /// </summary>
    public partial class InsertSmsCodeForm : UserControl
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(InsertSmsCodeForm));
        private readonly GetRequestMainDialog _mainWin;
        private readonly EscRaRestApiConnector _escConnector;
        private readonly CreateAccountUserResp _createdAccountInfo;

        public InsertSmsCodeForm(GetRequestMainDialog mainWin, EscRaRestApiConnector escConnector, CreateAccountUserResp createdAccountInfo)
        {
            InitializeComponent();

            _mainWin = mainWin;
            _escConnector = escConnector;
            _createdAccountInfo = createdAccountInfo;

            // Without a phone number a fixed notice is shown; otherwise the "code sent" prefix
            // appears only when the creation response reports SmsSend.
            LblInfo.Text = string.IsNullOrWhiteSpace(_mainWin.PhoneNumber)
                ? Resources.InsertSmsCodeForm_NoPhoneNumAvailable
                : (_createdAccountInfo.SmsSend ? Resources.InsertSmsCodeForm_SmsCodeSend + " " : string.Empty) + "Telefonní číslo: " + _mainWin.PhoneNumber;
        }

        public void FocusSmsCodeTb()
        {
            TbSmsCode.Select();
        }

        private void BtnContinue_Click(object sender, EventArgs e)
        {
            var code = TbSmsCode.Text.Trim();
            string error = null;
            // The code is trimmed first, so "  1234 " passes as "1234", while "12 34" fails the
            // digit check below without a server call.
            if (code.Length == 0)
            {
                error = Resources.InsertSmsCodeForm_SmsCodeNotFilled;
            }
            else if (!code.All(char.IsDigit))
            {
                error = Resources.InsertSmsCodeForm_SmsCodeBadFormat;
            }
            else
            {
                try
                {
                    // WaitForm runs the call while showing the message; its captured Error is
                    // rethrown so this single catch handles both local and server failures.
                    using (var wait = new WaitForm(() => _escConnector.VerifySmsCode(_createdAccountInfo.AccountUserId, new VerifySmsCodeReq { VerificationCode = code }), "Ověřuji SMS kód..."))
                    {
                        if (wait.ShowDialog() != DialogResult.OK && wait.Error != null)
                        {
                            throw wait.Error;
                        }
                    }
                }
                catch (Exception ex)
                {
                    _log.Error("InsertSmsCodeForm - SMS code verification FAILED: " + ex.Message, ex);
                    // EscForbiddenException means no attempts are left. A format answer shows the
                    // server's message after the wrong-code text, and that message may be empty
                    // when EscErrorResponse is null. Anything else shows the exception text.
                    error = ex is EscForbiddenException ? Resources.InsertSmsCodeForm_NoAttempsLeft
                        : ex is EscFormatAnswerException format ? Resources.InsertSmsCodeForm_SmsCodeWrong + Environment.NewLine + format.EscErrorResponse?.Message
                        : Resources.InsertSmsCodeForm_SmsCodeUnknownError + Environment.NewLine + ex.Message;
                }
            }

            // All error paths meet here: show the message, return focus to the code box and stay
            // on the page.
            if (error != null)
            {
                MessageBox.Show(_mainWin, error, Resources.GetApplicantInfoForm_Info, MessageBoxButtons.OK, MessageBoxIcon.Information);
                FocusSmsCodeTb();
                return;
            }

            _log.Info($"InsertSmsCodeForm - account user {_createdAccountInfo.AccountUserId} verified");
            _mainWin.GoUcFinish();
        }

        private void BtnNewCode_Click(object sender, EventArgs e)
        {
            try
            {
                using (var wait = new WaitForm(() => _escConnector.GetNewSmsCode(_createdAccountInfo.AccountUserId), Resources.InsertSmsCodeForm_GettingsSmsCodeRequest))
                {
                    if (wait.ShowDialog() != DialogResult.OK && wait.Error != null)
                    {
                        throw wait.Error;
                    }
                }
                // Updated only after a successful request, and unlike the constructor it shows the
                // "sent" prefix unconditionally.
                LblInfo.Text = Resources.InsertSmsCodeForm_SmsCodeSend + " Telefonní číslo: " + _mainWin.PhoneNumber;
            }
            catch (Exception ex)
            {
                _log.Error("InsertSmsCodeForm - new SMS code FAILED: " + ex.Message, ex);
                MessageBox.Show(_mainWin, Resources.InsertSmsCodeForm_SmsCodeUnknownError + Environment.NewLine + ex.Message, Resources.Messages_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            // Runs whether or not the request failed, so the user can type the code straight away.
            FocusSmsCodeTb();
        }

        private void BtnStorno_Click(object sender, EventArgs e)
        {
            _mainWin.DialogResult = DialogResult.Cancel;
        }
    }
}

/*
 * Distinguishes accounts using mail and SMS from those using authentication certificates.
 */
namespace TelviLix.Services.Esc.Operations.AccountUser
{
    public enum AccountTypes
    {
        MailSms,
        AuthCert
    }
}

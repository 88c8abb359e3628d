/*
 * Lists the activation methods, mail and SMS or authentication certificate.
 */
namespace TelviLix.Services.Esc.Operations.AccountUser
{
    public enum ActivationTypes
    {
        M_S,
        AuthCert
    }
}

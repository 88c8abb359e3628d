/*
 * Lists the user verification options, by telephone number or none.
 */
namespace TelviLix.Services.Esc.Operations.AccountUser
{
    public enum VerificationTypes
    {
        TelephoneNumber,
        None
    }
}

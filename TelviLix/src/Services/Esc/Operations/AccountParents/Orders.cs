/*
 * Gives the sort directions, ascending or descending, for ordered list requests.
 */
namespace TelviLix.Services.Esc.Operations.AccountParents
{
    public enum Orders
    {
        ASC,
        DESC
    }
}

/*
 * Lists the sort fields available when listing account parents.
 */
namespace TelviLix.Services.Esc.Operations.AccountParents
{
    public enum GetAccountParentsOrderBy
    {
        accountParentId,
        name
    }
}

/*
 * Lists the sort fields available when listing account ACL entries.
 */
namespace TelviLix.Services.Esc.Operations.AccountAcl
{
    public enum GetAccountAclOrderBy
    {
        accountAclId,
        name
    }
}

/*
 * Lists the permission levels an SCA access rule can grant.
 */
namespace TelviLix.Services.Esc.Operations.AccountAcl
{
    public enum ScaPermission
    {
        Deny,
        Allow,
        AllowForSharedTrustedAuthUser,
        AllowForIndividualAuthUsers
    }
}

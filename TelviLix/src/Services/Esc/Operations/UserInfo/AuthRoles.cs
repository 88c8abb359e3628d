/*
 * Lists the authorization roles that can appear in user info returned by ESC, including the
 * operator and administrator roles.
 */
namespace TelviLix.Services.Esc.Operations.UserInfo
{
    public enum AuthRoles
    {
        Admin,
        OpAC,
        SPS,
        Sales,
        OpRA_RS,
        OpRA_RS_MS,
        OpRA_RSeal,
        Dev,
        SPHD,
        ICAHD,
        ManSP,
        SealMan,
        SealEmpl,
        VaultUsr,
        AuthCons,
        Storage,
        Monit,
        SignUsr,
    }
}

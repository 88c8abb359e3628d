/*
 * Context scopes; User, which is zero, is the default-initialised value.
 */
namespace DalneVo.WinSmartCard
{
    public enum SCARD_SCOPE : uint
    {
        User = 0x0000,
        Terminal = 0x0001,
        System = 0x0002
    }
}

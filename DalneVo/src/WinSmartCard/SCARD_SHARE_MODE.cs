/*
 * Connection sharing modes; no member is zero, so a default-initialised value matches none of
 * them.
 */
namespace DalneVo.WinSmartCard
{
    public enum SCARD_SHARE_MODE : uint
    {
        Exclusive = 0x0001,
        Shared = 0x0002,
        Direct = 0x0003
    }
}

/*
 * Card dispositions on disconnect; Leave, which is zero, is the default-initialised value.
 */
namespace DalneVo.WinSmartCard
{
    public enum SCARD_DISCONNECT : uint
    {
        Leave = 0x0000,
        Reset = 0x0001,
        Unpower = 0x0002,
        Eject = 0x0003
    }
}

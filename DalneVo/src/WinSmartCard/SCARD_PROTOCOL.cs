/*
 * Bit flags; Tx combines T0 and T1, giving 3.
 */
namespace DalneVo.WinSmartCard
{
    public enum SCARD_PROTOCOL : uint
    {
        Undefined = 0,
        T0 = 0x0001,
        T1 = 0x0002,
        Raw = 0x00010000,
        Default = 0x80000000,
        Tx = T0 | T1
    }
}

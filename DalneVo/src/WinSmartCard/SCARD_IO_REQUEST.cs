/*
 * Protocol header for card transmits, where cbPciLength is the header's byte size.
 */
namespace DalneVo.WinSmartCard
{
    public struct SCARD_IO_REQUEST
    {
        public uint dwProtocol;
        public uint cbPciLength;
    }
}

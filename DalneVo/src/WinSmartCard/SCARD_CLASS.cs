namespace DalneVo.WinSmartCard
{
    internal enum SCARD_CLASS :uint
    {
        VENDOR_INFO = 1,             /* Vendor information definitions */
        COMMUNICATIONS = 2,          /* Communication definitions */
        PROTOCOL = 3,                /* Protocol definitions */
        POWER_MGMT = 4,              /* Power Management definitions */
        SECURITY = 5,                /* Security Assurance definitions */
        MECHANICAL = 6,              /* Mechanical characteristic definitions */
        VENDOR_DEFINED = 7,          /* Vendor specific definitions */
        IFD_PROTOCOL = 8,            /* Interface Device Protocol options */
        ICC_STATE = 9,               /* ICC State specific definitions */
        PERF = 0x7ffe,               /* performance counters */
        SYSTEM = 0x7fff              /* reserved for testing */
    }
}

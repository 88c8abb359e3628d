/*
 * Exposes a settable PersonId through a COM-visible class with a fixed GUID and no generated class
 * interface.
 */
using System.Runtime.InteropServices;

namespace TelviLix
{
    [Guid("5B9E1F04-8C2D-4A7B-B3E6-2F81D9C4A6E0")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class AccountDetails : IAccountDetails
    {
        public string PersonId { get; set; }
    }
}

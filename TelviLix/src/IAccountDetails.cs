/*
 * Exposes to COM an account detail record that holds a person identifier.
 */
using System.Runtime.InteropServices;

namespace TelviLix
{
    [Guid("2caac11e-4a3c-4e48-9275-661fb496004c")]
    [ComVisible(true)]
    public interface IAccountDetails
    {
        string PersonId { get; set; }
    }
}

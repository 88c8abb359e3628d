/*
 * Names the SAM types used by ESC operations, which include Sdas unlike SamTypes.
 */
namespace TelviLix.Services.Esc.Operations
{
    public enum SamType
    {
        DortelorSam,
        EntrustSam,
        Sdas
    }
}

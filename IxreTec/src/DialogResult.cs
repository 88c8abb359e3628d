/*
 * Viewer result codes, ordered to match the Windows Forms values cast into them.
 */
namespace IxreTec
{
    public enum DialogResult
    {
        None,
        OK,
        Cancel,
        Abort,
        Retry,
        Ignore,
        Yes,
        No,
    }
}

/*
 * Declares delegate signatures for parameterized, parameterless and can-execute command callbacks.
 */
namespace TelviLix.ViewModel
{
    public delegate void ToExecuteWithParam(object param);

    public delegate bool CanExecute(object param);

    public delegate void ToExecute();
}

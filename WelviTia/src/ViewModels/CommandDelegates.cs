/*
 * Declares delegate signatures for command checks and for actions with or without a parameter.
 */
namespace WelviTia.ViewModels
{
    public delegate bool CanExecute(object param);

    public delegate void ToExecute();

    public delegate void ToExecuteWithParam(object param);
}

/*
 * Delegate signatures for command checks and actions, with or without a parameter.
 */
using System.Windows;

namespace RADorraviaGetEmployeeData.ViewModels
{
    public delegate bool CanExecute(object param);

    public delegate void ToExecute();

    public delegate void ToExecuteWithParam(object param);
}

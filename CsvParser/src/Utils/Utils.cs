/*
 * Declares delegate types for boolean checks and object-parameter actions.
 */
namespace CsvParser.Utils
{
    internal delegate bool CanExecuteDeterminatingMethod();
    internal delegate bool CanExecuteDeterminatingMethodWithParam(object param);
    internal delegate void ToExecuteWithParam(object param);
}

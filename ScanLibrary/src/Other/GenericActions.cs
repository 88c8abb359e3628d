/*
 * Defines two void callback delegate types: one without arguments, one taking an object.
 */
namespace ScanLibrary.Other
{
    public delegate void ToExecute();
    public delegate void ToExecuteWithParam(object param);

}

namespace BradaTix.ViewModels
{
    /// <summary>
    /// Below are delegates that replaces ICommand with own delegate
    /// </summary>
    public delegate bool CanExecute(object param);
    public delegate void ToExecute();
    public delegate void ToExecuteWithParam(object param);
    
}

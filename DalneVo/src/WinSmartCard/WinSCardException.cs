namespace DalneVo.WinSmartCard
{
    using DalneVo.Exceptions;

    /// <summary>A WinSCard call that returned a nonzero result; HResult holds that result.</summary>
    public class WinSCardException : DalneVoException
    {
        public WinSCardException(string operation, int errorCode) : base($"{operation} failed with 0x{errorCode:X8}")
        {
            HResult = errorCode;
        }
    }
}

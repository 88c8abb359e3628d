using System;

namespace RADorraviaGetEmployeeData.Exceptions
{
    /// <summary>
    /// Error of the employee selection, with the code the caller gets
    /// </summary>
    public class GetEmployeeException : Exception
    {
        public enum ErrorCode
        {
            UserCancelled,
            InternallError,
            BadParameter,
            NoData,
            UnexpectedResponseXml,
            DorraviaError
        }

        public GetEmployeeException(string message, ErrorCode code) : base(message)
        {
            Code = code;
        }

        public ErrorCode Code { get; private set; }
    }
}

/*
 * Defines the two error types of the library. ZALLELIAException carries the service's numeric
 * error code and its own message next to the ordinary .NET message. ZALLELIAExceptionFromNet
 * carries only a message and an optional inner exception.
 */
using System.Runtime.Serialization;

namespace DORTELOR.NET.ZALLELIA.Exceptions;

/// <summary>
/// Ошибка при вполнении запроса к ZALLELIA.NET
/// </summary>
public class ZALLELIAException : Exception
{
    /// <summary>
    /// Код ошибки из технических справочников: ZALLELIA.Liberery.ErrorCodes
    /// </summary>
    public int ErrorCode { get; init; }

    /// <summary>
    /// Сообщение из запроса json
    /// [Поле Message из json-запроса]
    /// </summary>
    public string ZalleliaErrorMessage { get; init; }

    public ZALLELIAException() : base() { }

    /// <summary>
    /// ErrorCode and ZalleliaErrorMessage are init-only, so they can be set here or in an object
    /// initializer and not later. The parameterless constructor leaves ErrorCode at 0 and
    /// ZalleliaErrorMessage null.
    /// </summary>
    public ZALLELIAException(string message, string zalleliaErrorMessage, int errorCode) : base(message)
    {
        ZalleliaErrorMessage = zalleliaErrorMessage;
        ErrorCode = errorCode;
    }

    public ZALLELIAException(string message, string zalleliaErrorMessage, int errorCode, Exception innerException) : base(message, innerException)
    {
        ZalleliaErrorMessage = zalleliaErrorMessage;
        ErrorCode = errorCode;
    }

    protected ZALLELIAException(SerializationInfo info, StreamingContext context) : base(info, context) { }
}

/// <summary>
/// Ошибка, возникающая в ZALLELIA.NET
/// </summary>
public class ZALLELIAExceptionFromNet : Exception
{
    public ZALLELIAExceptionFromNet() : base() { }

    public ZALLELIAExceptionFromNet(string message) : base(message) { }

    public ZALLELIAExceptionFromNet(string message, Exception innerException) : base(message, innerException) { }

    protected ZALLELIAExceptionFromNet(SerializationInfo info, StreamingContext context) : base(info, context) { }
}

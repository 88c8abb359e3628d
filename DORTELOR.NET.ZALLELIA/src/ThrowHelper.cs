using DORTELOR.NET.ZALLELIA.Exceptions;

using Microsoft.Extensions.Logging;

using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;

namespace DORTELOR.NET.ZALLELIA;

internal class ThrowHelper
{
    [StackTraceHidden]
    public static void ThrowOnZALLELIAError(ILogger logger, int res, string message, ZALLELIA instance,[CallerMemberName] string callerName = "")
    {
        if (res == 0)
            return;

        var error = instance.GetError();

        logger.LogError("{c} - FAILED. {e}", callerName, error);

        if (message == null)
            throw new ZALLELIAException(error, error, res);
        else
            throw new ZALLELIAException(message, error, res);
    }

    [StackTraceHidden]
    public static void ThrowIfNull<T>([NotNull] T? value, string? message = null, [CallerArgumentExpression(nameof(value))] string paramName = "")
    {
        if (value is not null)
            return;

        throw new ZALLELIAExceptionFromNet(message ?? paramName + " is null!");
    }

    [StackTraceHidden]
    public static void ThrowIfNullIf<T>(T value, [DoesNotReturnIf(true)] bool condition, string? message = null , [CallerArgumentExpression(nameof(value))] string eval = "", [CallerArgumentExpression(nameof(condition))] string conditionEval = "")
    {
        if (value is not null)
            return;

        if (!condition)
            return;

        throw new ZALLELIAExceptionFromNet(message ?? eval + " is null if " + conditionEval + " is true!");
    }

    [StackTraceHidden]
    public static void ThrowIfTrue([DoesNotReturnIf(true)] bool condition, string? message = null, [CallerArgumentExpression(nameof(condition))] string conditionEval = "")
    {
        if (!condition)
            return;

        throw new ZALLELIAExceptionFromNet(message ?? $"'{conditionEval}' is true, which is considered as a fault state!");
    }

    [StackTraceHidden]
    public static void ThrowIfStringIsNullOrEmpty([NotNull] string? value, string? message = null, [CallerArgumentExpression(nameof(value))] string paramName = "")
    {
        if (value is not null && value != "")
            return;

        throw new ZALLELIAExceptionFromNet(message ?? paramName + " is null or empty!");
    }

    [StackTraceHidden]
    public static void ThrowIfCollectionIsEmpty<T>(IEnumerable<T>? collection, string? message = null, [CallerArgumentExpression(nameof(collection))] string paramName = "")
    {
        if (collection is not null && collection.Any())
            return;

        throw new ZALLELIAExceptionFromNet(message ?? $"Collection {paramName} cannot be null or empty!");
    }

    /// <summary>
    /// Some operations return empty string or "{}", this methods first identifies such result and throws if present.
    /// </summary>
    /// <param name="res">Method result to be checked</param>
    /// <param name="message">Optional message about the thrown exception</param>
    /// <param name="callerName">Identifies the caller method that invoked this method. This parameter is optional as it's populated by the compiler from context.</param>
    /// <exception cref="ZALLELIAExceptionFromNet">
    /// Thrown when the <paramref name="res"/> string matches specified pattern
    /// <br/>
    /// where the message is either the <paramref name="message"/> when specified
    /// <br/> 
    /// or message with <paramref name="callerName"/> as the identifier.
    /// </exception>
    [StackTraceHidden]
    public static void ThrowIfInvalidOperationResult(string res, string? message = null, [CallerMemberName] string callerName = "")
    {
        if (res != "{}" && res != "")
            return;

        throw new ZALLELIAExceptionFromNet(message ?? $"Invalid result of operation {callerName}!");
    }
}

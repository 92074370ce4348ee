/*
 * Static helpers that return an exception's stack trace or message, plus a logging switch that
 * always reports false.
 */
using System;

internal class ExceptionLogger
{
    internal static string GetStackTrace(Exception exception)
    {
        return exception.StackTrace;
    }

    internal static string GetMessage(Exception exception)
    {
        return exception.Message;
    }

    internal static bool IsLoggingEnabled()
    {
        return false;
    }

    internal static void Log(string message)
    {
    }

    internal static void LogException(Exception exception)
    {
    }
}

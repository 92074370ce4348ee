/// <summary>
/// Static helpers that read an exception's message and stack trace; IsEnabled always returns false,
/// and both Log overloads ignore their argument.
/// </summary>
internal class ExceptionFormatter
{
    internal static string      GetStackTrace(global::System.Exception exception) { return exception.StackTrace; }
    internal static string      GetMessage(global::System.Exception exception) { return exception.Message; }
    internal static bool        IsEnabled() { return false; }
    internal static void        Log(string message) { }
    internal static void        Log(global::System.Exception exception) { }
}

/// <summary>
/// Wraps a value, passing it and the source cast to SessionState to AppObject.
/// </summary>
internal class SessionWrapper : AppObject
{
    internal SessionWrapper(SessionStateSource source, object value) : base((SessionState)source, value)
    {
    }
}

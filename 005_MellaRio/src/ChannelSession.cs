/// <summary>
/// A Channel built from an application, cast to ApplicationImplementation, and a state object.
/// </summary>
internal class ChannelSession : Channel
{
    internal ChannelSession(ApplicationBase application, object state)
        : base((ApplicationImplementation)application, state)
    {
    }
}

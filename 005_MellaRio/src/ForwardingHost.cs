/// <summary>
/// Builds a HostBase by explicitly casting the given HandleSource to FormHandle and passing it on
/// with the state.
/// </summary>
internal class ForwardingHost : HostBase
{
    internal ForwardingHost(HandleSource source, object state)
        : base((FormHandle)source, state)
    {
    }
}

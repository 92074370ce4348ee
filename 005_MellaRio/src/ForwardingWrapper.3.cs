/// <summary>
/// Adds no members; its constructor converts the host context to AppHost for the base.
/// </summary>
internal class ForwardingWrapper : ParentNode
{
    internal ForwardingWrapper(HostContext hostContext, object parent) : base((AppHost)hostContext, parent)
    {
    }
}

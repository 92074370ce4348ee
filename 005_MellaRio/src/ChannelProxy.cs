/// <summary>
/// Builds a ChannelBase from a descriptor, passing it on as an ApplicationHost.
/// </summary>
internal class ChannelProxy : ChannelBase
{
    internal ChannelProxy(ChannelDescriptor book, object axisCollection)
     : base((ApplicationHost)book, axisCollection)
    {
    }
}

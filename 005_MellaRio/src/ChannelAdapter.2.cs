/// <summary>
/// Builds a channel from a ChannelSource by casting it to ChannelHandle and passing it, with the
/// state object, to ChannelBase.
/// </summary>
internal class ChannelAdapter : ChannelBase
{
    internal ChannelAdapter(ChannelSource source, object state) : base((ChannelHandle)source, state) { }
}

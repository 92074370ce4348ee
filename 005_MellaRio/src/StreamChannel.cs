/*
 * Defines a channel type that adds nothing to ChannelBase beyond its constructor.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

internal class StreamChannel : ChannelBase
{
    /// <summary>
    /// The source is cast to AppHost before being passed with state to the base constructor.
    /// </summary>
    internal StreamChannel(ChannelSource source, object state)    : base((AppHost) source, state)
    {
    }
}

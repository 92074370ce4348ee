/*
 * Adds only a constructor, forwarding host and parent to CellFormat3.
 */
using System.Drawing.Design;
using System.Security.Cryptography;
using System.Windows.Forms;

internal class ChannelAdapter : CellFormat3
{
    /// <summary>
    /// The cast throws InvalidCastException unless host is null or an ApplicationImplementation.
    /// </summary>
    internal ChannelAdapter(ApplicationHost host, object parent) : base((ApplicationImplementation)host, parent)
    {
    }
}

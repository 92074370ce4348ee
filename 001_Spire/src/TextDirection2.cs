/*
 * Thirteen text direction values numbered 0 to 12, from Default to Mixed. IShapeProperties exposes
 * one of them through its Mode accessor.
 */
using System.Drawing.Imaging;
using System.Web;
using System.Windows.Forms;
using Spire.License;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Security;

internal enum TextDirection2
{
    Default,

    Horizontal,

    Left,

    Right,

    Top,

    Bottom,

    TopToBottom,

    BottomToTop,

    Rotated,

    Vertical,

    VerticalRotated,

    Stacked,

    Mixed
}

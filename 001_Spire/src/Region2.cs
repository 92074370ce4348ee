/*
 * Nine regions numbered 0 to 8; the eight edge and corner positions come first and Center is last
 * at 8.
 */
using System.Drawing.Imaging;
using System.Web;
using System.Windows.Forms;
using Spire.License;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Security;

internal enum Region2
{
    TopLeft,

    Top,

    TopRight,

    Left,

    Right,

    BottomLeft,

    Bottom,

    BottomRight,

    Center
}

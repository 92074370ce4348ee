/*
 * Five sbyte-backed layers numbered 0 to 4, from Background up to Top.
 */
using System.Drawing.Imaging;
using System.Web;
using System.Windows.Forms;
using Spire.License;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Security;

internal enum Layer : sbyte
{
    Background,

    Grid,

    Content,

    Overlay,

    Top
}

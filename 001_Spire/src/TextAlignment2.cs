/*
 * Sbyte-backed alignment with Left -1, Center 0 and Right 1, so the default is Center.
 */
using System.Drawing.Imaging;
using System.Web;
using System.Windows.Forms;
using Spire.License;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Security;

internal enum TextAlignment2 : sbyte
{
    Left = -1,
    Center = 0,
    Right = 1
}

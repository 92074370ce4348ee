/*
 * Four sbyte-backed line styles: Solid is 0, Dashed 1, Dotted 2 and DashDot 3.
 */
using System.Drawing.Imaging;
using System.Web;
using System.Windows.Forms;
using Spire.License;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Security;

internal enum LineStyle3 : sbyte
{
    Solid,

    Dashed,

    Dotted,

    DashDot
}

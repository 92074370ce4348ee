/*
 * Four sbyte-backed zoom steps numbered 0 to 3; the values are indexes, not percentages.
 */
using System.Drawing.Imaging;
using System.Web;
using System.Windows.Forms;
using Spire.License;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Security;

internal enum ZoomLevel : sbyte
{
    Zoom100,

    Zoom125,

    Zoom150,

    Zoom200
}

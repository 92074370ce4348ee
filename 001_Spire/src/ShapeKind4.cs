/*
 * Two sbyte-backed shape kinds, Rectangle 0 and Ellipse 1, so Rectangle is the default.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Web;
using System.Windows.Forms;
using Spire.License;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Security;

internal enum ShapeKind4 : sbyte
{
    Rectangle,

    Ellipse
}

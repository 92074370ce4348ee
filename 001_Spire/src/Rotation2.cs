/*
 * Values run from -1 to 2, and each value times 90 gives the degrees in its name.
 */
using System.Drawing.Imaging;
using System.Web;
using System.Windows.Forms;
using Spire.License;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Security;

internal enum Rotation2
{
    Minus90 = -1,
    Zero,
    Plus90,
    Plus180
}

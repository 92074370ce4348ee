/*
 * Four sbyte-backed rounding modes: Nearest is 0, Up 1, Down 2 and Truncate 3.
 */
using System.Drawing.Imaging;
using System.Web;
using System.Windows.Forms;
using Spire.License;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Security;

internal enum RoundingMode : sbyte
{
    Nearest,

    Up,

    Down,

    Truncate
}

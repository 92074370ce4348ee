/*
 * Three sbyte-backed directions numbered 0 to 2, from North through East to South.
 */
using System.Drawing.Imaging;
using System.Web;
using System.Windows.Forms;
using Spire.License;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Security;

internal enum Direction2 : sbyte
{
    North,

    East,

    South
}

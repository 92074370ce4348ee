/*
 * Explicit values: Port128 is 128 and Port260 is 260, and Port261 and Port262 each continue by
 * one.
 */
using System.Drawing.Imaging;
using System.Web;
using System.Windows.Forms;
using Spire.License;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Security;

internal enum Port
{
    Port128 = 128,

    Port260 = 260,

    Port261,

    Port262
}

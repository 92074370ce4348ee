/*
 * Three scroll modes: Auto is 0, Manual 1 and Disabled 2.
 */
using System.Drawing.Imaging;
using System.Web;
using System.Windows.Forms;
using Spire.License;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Security;

internal enum ScrollMode
{
    Auto,

    Manual,

    Disabled
}

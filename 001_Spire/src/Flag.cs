/*
 * Three settings: Off is 0, On 1 and Auto 2.
 */
using System.Drawing.Imaging;
using System.Web;
using System.Windows.Forms;
using Spire.License;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Security;

internal enum Flag
{
    Off,

    On,

    Auto
}

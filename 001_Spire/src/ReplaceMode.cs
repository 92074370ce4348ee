/*
 * Two modes, Replace 0 and Append 1, so Replace is the default.
 */
using System.Drawing.Imaging;
using System.Web;
using System.Windows.Forms;
using Spire.License;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Security;

internal enum ReplaceMode
{
    Replace,

    Append
}

/*
 * Two states, Hidden 0 and Visible 1, so Hidden is the default.
 */
using System.Drawing.Imaging;
using System.Web;
using System.Windows.Forms;
using Spire.License;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Security;

internal enum VisibilityState
{
    Hidden,

    Visible
}

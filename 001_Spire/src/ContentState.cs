/*
 * Two states, Stale 0 and Fresh 1, so default(ContentState) is Stale.
 */
using System.Drawing.Imaging;
using System.Web;
using System.Windows.Forms;
using Spire.License;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Security;

internal enum ContentState
{
    Stale,

    Fresh
}

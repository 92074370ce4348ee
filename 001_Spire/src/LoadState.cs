/*
 * Five load states numbered 0 to 4, so default(LoadState) is NotLoaded.
 */
using System.Drawing.Imaging;
using System.Web;
using System.Windows.Forms;
using Spire.License;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Security;

internal enum LoadState
{
    NotLoaded,

    Loading,

    Loaded,

    Failed,

    Unloaded
}

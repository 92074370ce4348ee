/*
 * Four regions numbered 0 to 3 in declaration order, with Header first.
 */
using System.Drawing.Imaging;
using System.Web;
using System.Windows.Forms;
using Spire.License;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Security;

internal enum CacheRegion
{
    Header,

    Body,

    Footer,

    Sidebar
}

/*
 * Two sbyte-backed values, Show 0 and Hide 1, so Show is the default.
 */
using System.Drawing.Imaging;
using System.Web;
using System.Windows.Forms;
using Spire.License;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Security;

internal enum Visibility : sbyte
{
    Show,

    Hide
}

/*
 * Two codes: Ok is 0 and Error is set explicitly to 254.
 */
using System.Drawing.Imaging;
using System.Web;
using System.Windows.Forms;
using Spire.License;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Security;

internal enum StatusCode
{
    Ok,

    Error = 254
}

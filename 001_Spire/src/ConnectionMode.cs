/*
 * Two sbyte-backed modes: Synchronous is 0 and so the default, and Asynchronous is 1.
 */
using System.Drawing.Imaging;
using System.Web;
using System.Windows.Forms;
using Spire.License;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Security;

internal enum ConnectionMode : sbyte
{
    Synchronous,

    Asynchronous
}

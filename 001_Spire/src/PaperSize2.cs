/*
 * Six paper size choices numbered 0 to 5, with A4 first and Custom last.
 */
using System.Drawing.Imaging;
using System.Web;
using System.Windows.Forms;
using Spire.License;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Security;

internal enum PaperSize2
{
    A4,

    Letter,

    Legal,

    A3,

    A5,

    Custom
}

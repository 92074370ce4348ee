/*
 * Four image format choices: Bitmap is 0, Jpeg 1, Png 2 and Gif 3.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Web;
using System.Windows.Forms;
using Spire.License;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Security;

internal enum ImageFormat3
{
    Bitmap,

    Jpeg,

    Png,

    Gif
}

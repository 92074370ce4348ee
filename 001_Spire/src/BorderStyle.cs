/*
 * Three border choices with int values 0 to 2, so default(BorderStyle) is None.
 */
using System.Drawing.Imaging;
using System.Security.Cryptography;
using System.Web;
using System.Windows.Forms;
using Spire.License;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Security;

internal enum BorderStyle
{
    None,

    Solid,

    Dashed
}

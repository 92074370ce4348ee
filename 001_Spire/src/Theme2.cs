/*
 * Two sbyte-backed themes, Light 0 and Dark 1, so Light is the default.
 */
using System.Drawing.Imaging;
using System.Security.Cryptography;
using System.Web;
using System.Windows.Forms;
using Spire.License;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Security;

internal enum Theme2 : sbyte
{
    Light,

    Dark
}

/*
 * Three scheme values, Light 0, Dark 1 and HighContrast 2, so the default is Light.
 */
using System.Drawing.Imaging;
using System.Web;
using System.Windows.Forms;
using Spire.License;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Security;

internal enum ColorScheme3
{
    Light,

    Dark,

    HighContrast
}

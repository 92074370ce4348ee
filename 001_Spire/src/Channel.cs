/*
 * Three int values: Left is 0, Right 1 and Both 2.
 */
using System.Drawing.Imaging;
using System.Web;
using System.Windows.Forms;
using Spire.License;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Security;

internal enum Channel
{
    Left,

    Right,

    Both
}

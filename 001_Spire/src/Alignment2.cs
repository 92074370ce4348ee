/*
 * Three sbyte-backed positions counted from -1: Start is -1, Middle 0 and End 1.
 */
using System.Drawing.Imaging;
using System.Web;
using System.Windows.Forms;
using Spire.License;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Security;

internal enum Alignment2 : sbyte
{
    Start = -1,
    Middle,
    End
}

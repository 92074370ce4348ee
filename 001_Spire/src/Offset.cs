/*
 * Three sbyte-backed signs, Negative -1, Zero 0 and Positive 1, each matching its numeric sign.
 */
using System.Drawing.Imaging;
using System.Web;
using System.Windows.Forms;
using Spire.License;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Security;

internal enum Offset : sbyte
{
    Negative = -1,
    Zero,
    Positive
}

/*
 * Three sbyte-backed weights: Light is 0, Regular 1 and Bold 2.
 */
using System.Drawing.Imaging;
using System.Web;
using System.Windows.Forms;
using Spire.License;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Security;

internal enum Weight : sbyte
{
    Light,

    Regular,

    Bold
}

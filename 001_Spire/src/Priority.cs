/*
 * Three sbyte-backed priorities: Low is 0, Normal 1 and High 2.
 */
using System.Drawing.Imaging;
using System.Web;
using System.Windows.Forms;
using Spire.License;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Security;

internal enum Priority : sbyte
{
    Low,

    Normal,

    High
}

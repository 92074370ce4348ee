/*
 * Four sbyte-backed quality levels rising from Low 0 to Best 3.
 */
using System.Drawing.Imaging;
using System.Web;
using System.Windows.Forms;
using Spire.License;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Security;

internal enum Quality2 : sbyte
{
    Low,

    Medium,

    High,

    Best
}

/*
 * Byte-backed values where None, Low and Medium are 0 to 2, then High is 18 and Max is 34.
 */
using System.Drawing.Imaging;
using System.Web;
using System.Windows.Forms;
using Spire.License;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Security;

internal enum ByteFlag2 : byte
{
    None,

    Low,

    Medium,

    High = 18,

    Max = 34
}

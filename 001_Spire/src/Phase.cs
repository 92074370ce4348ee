/*
 * Four phases numbered 0 to 3 in order: Pending, Running, Paused, then Finished.
 */
using System.Drawing.Imaging;
using System.Web;
using System.Windows.Forms;
using Spire.License;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Security;

internal enum Phase
{
    Pending,

    Running,

    Paused,

    Finished
}

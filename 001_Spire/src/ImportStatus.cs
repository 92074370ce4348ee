/*
 * Six import states numbered 0 to 5, starting with Queued and ending with Skipped.
 */
using System.Drawing.Imaging;
using System.Web;
using System.Windows.Forms;
using Spire.License;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Security;

internal enum ImportStatus
{
    Queued,

    Running,

    Paused,

    Completed,

    Failed,

    Skipped
}

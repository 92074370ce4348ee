/*
 * Idle is 0, Sending 1 and Receiving 2, then Done is set explicitly to 5.
 */
using System.Drawing.Imaging;
using System.Web;
using System.Windows.Forms;
using Spire.License;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Security;

internal enum TransferState
{
    Idle,

    Sending,

    Receiving,

    Done = 5
}

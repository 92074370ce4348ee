/*
 * Six payment states numbered 0 to 5, so default(PaymentStatus) is Pending, the first member.
 */
using System.Drawing.Imaging;
using System.Web;
using System.Windows.Forms;
using Spire.License;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Security;

internal enum PaymentStatus
{
    Pending,

    Approved,

    Declined,

    Refunded,

    Cancelled,

    Expired
}

/*
 * Three retry policies: NoRetry is 0, FixedRetry 1 and ExponentialRetry 2.
 */
using System.Drawing.Imaging;
using System.Web;
using System.Windows.Forms;
using Spire.License;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Security;

internal enum RetryPolicy
{
    NoRetry,

    FixedRetry,

    ExponentialRetry
}

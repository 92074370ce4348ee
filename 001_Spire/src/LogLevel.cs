/*
 * Four log levels in rising value: Trace is 0, Debug 1, Information 2 and Warning 3.
 */
using System.Drawing.Imaging;
using System.Web;
using System.Windows.Forms;
using Spire.License;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Security;

internal enum LogLevel
{
    Trace,

    Debug,

    Information,

    Warning
}

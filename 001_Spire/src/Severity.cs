/*
 * Four severities in rising value: Info is 0, Warning 1, Error 2 and Critical 3.
 */
using System.Drawing.Imaging;
using System.Web;
using System.Windows.Forms;
using Spire.License;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Security;

internal enum Severity
{
    Info,

    Warning,

    Error,

    Critical
}

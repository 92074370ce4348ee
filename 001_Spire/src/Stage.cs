/*
 * Four stages numbered 0 to 3: Prepare, Validate, Apply, Commit.
 */
using System.Drawing.Imaging;
using System.Web;
using System.Windows.Forms;
using Spire.License;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Security;

internal enum Stage
{
    Prepare,

    Validate,

    Apply,

    Commit
}

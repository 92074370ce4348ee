/*
 * Four levels starting at -1: Below is -1, Equal 0, Above 1 and Top 2.
 */
using System.Drawing.Imaging;
using System.Web;
using System.Windows.Forms;
using Spire.License;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Security;

internal enum Level2
{
    Below = -1,
    Equal,
    Above,
    Top
}

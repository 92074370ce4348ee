/*
 * Five weekdays numbered by declaration order, from Monday 0 through Friday 4.
 */
using System.Drawing.Imaging;
using System.Web;
using System.Windows.Forms;
using Spire.License;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Security;

internal enum Weekday
{
    Monday,

    Tuesday,

    Wednesday,

    Thursday,

    Friday
}

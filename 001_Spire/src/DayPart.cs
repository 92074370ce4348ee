/*
 * Seven parts of the day in sequence, numbered by declaration order from Dawn 0 through Midnight
 * 6.
 */
using System.Drawing.Imaging;
using System.Web;
using System.Windows.Forms;
using Spire.License;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Security;

internal enum DayPart
{
    Dawn,

    Morning,

    Noon,

    Afternoon,

    Evening,

    Night,

    Midnight
}

/*
 * Ten months from January 0 through October 9. The values are zero-based, so each is one less than
 * the calendar month number.
 */
using System.Drawing.Imaging;
using System.Web;
using System.Windows.Forms;
using Spire.License;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Security;

internal enum Month
{
    January,

    February,

    March,

    April,

    May,

    June,

    July,

    August,

    September,

    October
}

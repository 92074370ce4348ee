/*
 * Signed values: Descending is -1, None 0 and Ascending 1, so the default is None.
 */
using System.Drawing.Imaging;
using System.Web;
using System.Windows.Forms;
using Spire.License;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Security;

internal enum SortOrder
{
    Descending = -1,
    None,
    Ascending
}

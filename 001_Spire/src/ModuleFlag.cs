/*
 * Twelve members, Flag00 to Flag11, valued 0 to 11 to match their names. The values are
 * sequential, not bit flags.
 */
using System.Drawing.Imaging;
using System.Web;
using System.Windows.Forms;
using Spire.License;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Security;

internal enum ModuleFlag
{
    Flag00,

    Flag01,

    Flag02,

    Flag03,

    Flag04,

    Flag05,

    Flag06,

    Flag07,

    Flag08,

    Flag09,

    Flag10,

    Flag11
}

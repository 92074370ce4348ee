/*
 * Two sbyte-backed states: Off is 0 and On is 1.
 */
using System.Drawing.Imaging;
using System.Web;
using System.Windows.Forms;
using Spire.License;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Security;

internal enum ToggleState2 : sbyte
{
    Off,

    On
}

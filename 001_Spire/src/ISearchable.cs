/*
 * A single lookup method, Find, which maps an int index to an IFontSettings.
 */
using System.Drawing.Imaging;
using System.Security.Cryptography;
using System.Web;
using System.Windows.Forms;
using Spire.License;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Security;

internal interface ISearchable
{
    IFontSettings Find(int index);
}

/*
 * Three export format choices: Csv is 0, Xml 1 and Json 2.
 */
using System.Drawing.Imaging;
using System.Web;
using System.Windows.Forms;
using System.Xml;
using Spire.License;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Security;

internal enum ExportFormat2
{
    Csv,

    Xml,

    Json
}

/*
 * Two read-only accessors: Primary returns an IFormatSettings and Secondary an IColorFill, and no
 * setters are declared.
 */
using System.Drawing.Imaging;
using System.Runtime.CompilerServices;
using System.Web;
using System.Windows.Forms;
using Spire.License;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Security;

internal interface IPrimaryAndSecondaryPair
{
    [SpecialName]
    IFormatSettings Primary();

    [SpecialName]
    IColorFill Secondary();
}

/*
 * Get and set method pairs for four int values: Left, Top, Width and Height. Each method carries
 * SpecialName, but C# callers still invoke them with method syntax.
 */
using System.Drawing.Imaging;
using System.Runtime.CompilerServices;
using System.Web;
using System.Windows.Forms;
using Spire.License;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Security;

internal interface IDimensions
{
    [SpecialName]
    int Left();

    [SpecialName]
    void SetLeft(int value);

    [SpecialName]
    int Top();

    [SpecialName]
    void SetTop(int value);

    [SpecialName]
    int Width();

    [SpecialName]
    void SetWidth(int value);

    [SpecialName]
    int Height();

    [SpecialName]
    void SetHeight(int value);
}

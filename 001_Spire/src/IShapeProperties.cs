/*
 * Getter and setter pairs for a width held as a double and for ten further typed settings. The
 * accessor names do not follow their types: Mode holds a TextDirection2, Anchor a JoinKind, Start
 * and End an EndKind, Minimum and Maximum an EndWidthKind, and Left and Right an EndLengthKind.
 */
using System.Drawing.Imaging;
using System.Runtime.CompilerServices;
using System.Web;
using System.Windows.Forms;
using Spire.License;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Security;

internal interface IShapeProperties
{
    /// <summary>
    /// Width here is a double, unlike the int Width in IDimensions.
    /// </summary>
    [SpecialName]
    double Width();

    [SpecialName]
    void SetWidth(double value);

    [SpecialName]
    ShapeFormat Format();

    [SpecialName]
    void SetFormat(ShapeFormat value);

    [SpecialName]
    TextDirection2 Mode();

    [SpecialName]
    void SetMode(TextDirection2 value);

    [SpecialName]
    CapKind Cap();

    [SpecialName]
    void SetCap(CapKind value);

    [SpecialName]
    JoinKind Anchor();

    [SpecialName]
    void SetAnchor(JoinKind value);

    /// <summary>
    /// Start and End share EndKind, so one set of values describes both ends.
    /// </summary>
    [SpecialName]
    EndKind Start();

    [SpecialName]
    void SetStart(EndKind value);

    /// <summary>
    /// Minimum pairs with Maximum and Left pairs with Right, and each pair shares one type.
    /// </summary>
    [SpecialName]
    EndWidthKind Minimum();

    [SpecialName]
    void SetMinimum(EndWidthKind value);

    [SpecialName]
    EndLengthKind Left();

    [SpecialName]
    void SetLeft(EndLengthKind value);

    [SpecialName]
    EndKind End();

    [SpecialName]
    void SetEnd(EndKind value);

    [SpecialName]
    EndWidthKind Maximum();

    [SpecialName]
    void SetMaximum(EndWidthKind value);

    [SpecialName]
    EndLengthKind Right();

    [SpecialName]
    void SetRight(EndLengthKind value);
}

/// <summary>
/// Holds one set of style values: a FillStyle2, two colours, numeric values for scale, rotation,
/// opacity, shadow, glow, margins and stroke dashing, and visible and locked flags. Every value is
/// read and written through a pair of same-named methods, one with no argument that returns the
/// field and one with an argument that overwrites it. Every accessor carries SpecialName. There is
/// no constructor and no validation, so every field keeps its type's default until a setter runs,
/// and any value, including negative ones, is stored as given.
/// </summary>
internal class ShapeStyleValues
{
    /// <summary>
    /// This stays at FillStyle2's default until Style(value) is called.
    /// </summary>
    private FillStyle2 style;
    /// <summary>
    /// Both colours start as Color.Empty, whose alpha, red, green and blue are all zero, until set.
    /// </summary>
    private System.Drawing.Color fillColor;
    private System.Drawing.Color lineColor;
    /// <summary>
    /// Scale starts at 0, not 1, so a caller that multiplies by it before setting it gets zero.
    /// </summary>
    private double scale;
    private double rotation;
    /// <summary>
    /// Opacity also starts at 0, and no range such as 0 to 1 is enforced when it is set.
    /// </summary>
    private double opacity;
    private double shadowOffsetX;
    private double shadowOffsetY;
    private double shadowBlur;
    private double glowRadius;
    /// <summary>
    /// The four margins are independent values, and nothing keeps them consistent with each other
    /// or non-negative.
    /// </summary>
    private double marginLeft;
    private double marginTop;
    private double marginRight;
    private double marginBottom;
    /// <summary>
    /// The stroke width, dash length and gap length are stored separately, and no relation between
    /// them is checked.
    /// </summary>
    private double strokeWidth;
    private double dashLength;
    private double gapLength;
    /// <summary>
    /// Both flags start as false, so a fresh instance reports not visible and not locked.
    /// </summary>
    private bool isVisible;
    private bool isLocked;
    [System.Runtime.CompilerServices.SpecialName]
    internal FillStyle2 Style() =>
        style;
    [System.Runtime.CompilerServices.SpecialName]
    internal void Style(FillStyle2 value) =>
        style = value;
    [System.Runtime.CompilerServices.SpecialName]
    internal System.Drawing.Color FillColor() =>
        fillColor;
    [System.Runtime.CompilerServices.SpecialName]
    internal void FillColor(System.Drawing.Color value) =>
        fillColor = value;
    [System.Runtime.CompilerServices.SpecialName]
    internal System.Drawing.Color LineColor() =>
        lineColor;
    [System.Runtime.CompilerServices.SpecialName]
    internal void LineColor(System.Drawing.Color value) =>
        lineColor = value;
    [System.Runtime.CompilerServices.SpecialName]
    internal double Scale() =>
        scale;
    [System.Runtime.CompilerServices.SpecialName]
    internal void Scale(double value) =>
        scale = value;
    [System.Runtime.CompilerServices.SpecialName]
    internal double Rotation() =>
        rotation;
    [System.Runtime.CompilerServices.SpecialName]
    internal void Rotation(double value) =>
        rotation = value;
    [System.Runtime.CompilerServices.SpecialName]
    internal double Opacity() =>
        opacity;
    [System.Runtime.CompilerServices.SpecialName]
    internal void Opacity(double value) =>
        opacity = value;
    [System.Runtime.CompilerServices.SpecialName]
    internal double ShadowOffsetX() =>
        shadowOffsetX;
    [System.Runtime.CompilerServices.SpecialName]
    internal void ShadowOffsetX(double value) =>
        shadowOffsetX = value;
    [System.Runtime.CompilerServices.SpecialName]
    internal double ShadowOffsetY() =>
        shadowOffsetY;
    [System.Runtime.CompilerServices.SpecialName]
    internal void ShadowOffsetY(double value) =>
        shadowOffsetY = value;
    [System.Runtime.CompilerServices.SpecialName]
    internal double ShadowBlur() =>
        shadowBlur;
    [System.Runtime.CompilerServices.SpecialName]
    internal void ShadowBlur(double value) =>
        shadowBlur = value;
    [System.Runtime.CompilerServices.SpecialName]
    internal double GlowRadius() =>
        glowRadius;
    [System.Runtime.CompilerServices.SpecialName]
    internal void GlowRadius(double value) =>
        glowRadius = value;
    [System.Runtime.CompilerServices.SpecialName]
    internal double MarginLeft() =>
        marginLeft;
    [System.Runtime.CompilerServices.SpecialName]
    internal void MarginLeft(double value) =>
        marginLeft = value;
    [System.Runtime.CompilerServices.SpecialName]
    internal double MarginTop() =>
        marginTop;
    [System.Runtime.CompilerServices.SpecialName]
    internal void MarginTop(double value) =>
        marginTop = value;
    [System.Runtime.CompilerServices.SpecialName]
    internal double MarginRight() =>
        marginRight;
    [System.Runtime.CompilerServices.SpecialName]
    internal void MarginRight(double value) =>
        marginRight = value;
    [System.Runtime.CompilerServices.SpecialName]
    internal double MarginBottom() =>
        marginBottom;
    [System.Runtime.CompilerServices.SpecialName]
    internal void MarginBottom(double value) =>
        marginBottom = value;
    [System.Runtime.CompilerServices.SpecialName]
    internal double StrokeWidth() =>
        strokeWidth;
    [System.Runtime.CompilerServices.SpecialName]
    internal void StrokeWidth(double value) =>
        strokeWidth = value;
    [System.Runtime.CompilerServices.SpecialName]
    internal double DashLength() =>
        dashLength;
    [System.Runtime.CompilerServices.SpecialName]
    internal void DashLength(double value) =>
        dashLength = value;
    [System.Runtime.CompilerServices.SpecialName]
    internal double GapLength() =>
        gapLength;
    [System.Runtime.CompilerServices.SpecialName]
    internal void GapLength(double value) =>
        gapLength = value;
    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsVisible() =>
        isVisible;
    /// <summary>
    /// Visibility and locking are stored separately, and setting one does not change the other.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal void IsVisible(bool value) =>
        isVisible = value;
    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsLocked() =>
        isLocked;
    [System.Runtime.CompilerServices.SpecialName]
    internal void IsLocked(bool value) =>
        isLocked = value;
}

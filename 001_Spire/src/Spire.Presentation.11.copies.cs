// Other copies of types that are built from another file (moved out of Spire.Presentation.11.2.cs; listed in Copies.props).
using System.Drawing;
using System.Drawing.Drawing2D;

internal enum ImageFormat2
{
    ImageFormat0 = 0,
    ImageFormat1 = 1,
    ImageFormat22 = 2,
    ImageFormat3 = 3,
}

internal enum FillMode2
{
    FillMode0 = 0,
    FillMode1 = 1,
    FillMode22 = 2,
    FillMode3 = 3,
}

/// <summary>
/// The base is uint, so a member can never be negative. Subtracting two members wraps around
/// instead of going below zero.
/// </summary>
internal enum SortOrder : uint
{
    SortOrder0 = 0,
    SortOrder1 = 1,
    SortOrder2 = 2,
    SortOrder3 = 3,
    SortOrder4 = 4,
    SortOrder5 = 5,
    SortOrder6 = 6,
    SortOrder7 = 7,
    SortOrder8 = 8,
    SortOrder9 = 9,
    SortOrder10 = 10,
    SortOrder11 = 11,
    SortOrder12 = 12,
    SortOrder13 = 13,
    SortOrder14 = 14,
    SortOrder15 = 15,
    SortOrder16 = 16,
}

internal enum ZoomLevel : sbyte
{
    ZoomLevel0 = 0,
    ZoomLevel1 = 1,
    ZoomLevel2 = 2,
    ZoomLevel3 = 3,
    ZoomLevel4 = 4,
}

internal enum ToggleState : sbyte
{
    ToggleState0 = 0,
    ToggleState1 = 1,
}

/// <summary>
/// The base is sbyte, so the values must stay within -128 to 127. DirectionNeg1 makes
/// default(Direction2), which is 0, fall between the named values and not at the bottom.
/// </summary>
internal enum Direction2 : sbyte
{
    DirectionNeg1 = -1,
    Direction0 = 0,
    Direction1 = 1,
    Direction22 = 2,
}

internal enum ModeKind
{
    ModeKind0 = 0,
    ModeKind1 = 1,
}

internal enum ErrorCode
{
    ErrorCode0 = 0,
    ErrorCode1 = 1,
    ErrorCode2 = 2,
    ErrorCode3 = 3,
    ErrorCode4 = 4,
    ErrorCode5 = 5,
    ErrorCode6 = 6,
    ErrorCode7 = 7,
    ErrorCode8 = 8,
    ErrorCode9 = 9,
}

internal enum EdgeKind
{
    EdgeKind0 = 0,
    EdgeKind1 = 1,
    EdgeKind2 = 2,
}

/// <summary>
/// These members follow the System.Drawing.Graphics members of the same names, so a Graphics-backed
/// implementation can pass each call straight through. Changing PageUnit or Transform changes the
/// units and coordinates of every measurement after it.
/// </summary>
internal partial interface ITextMeasure
{
    [System.Runtime.CompilerServices.SpecialName]
    GraphicsUnit PageUnit();
    [System.Runtime.CompilerServices.SpecialName]
    void SetPageUnit(GraphicsUnit unit);
    [System.Runtime.CompilerServices.SpecialName]
    Matrix Transform();
    [System.Runtime.CompilerServices.SpecialName]
    void SetTransform(Matrix matrix);
    RectangleF GetRegionBounds(Region region);
    bool IsVisibleRegion(Region region);
    /// <summary>
    /// The result holds one Region per range set on the StringFormat, in the same order as those
    /// ranges.
    /// </summary>
    Region[] MeasureCharacterRanges(string text, Font font, RectangleF layoutRect, StringFormat format);
    SizeF MeasureString(string text, Font font);
    SizeF MeasureString(string text, Font font, SizeF layoutArea);
    SizeF MeasureString(string text, Font font, int width);
    SizeF MeasureString(string text, Font font, PointF origin, StringFormat format);
    SizeF MeasureString(string text, Font font, SizeF layoutArea, StringFormat format);
    SizeF MeasureString(string text, Font font, int width, StringFormat format);
    /// <summary>
    /// charactersFitted and linesFilled report how much of the text fits in layoutArea. They are
    /// out parameters, so every implementation must assign both before it returns.
    /// </summary>
    SizeF MeasureString(string text, Font font, SizeF layoutArea, StringFormat format, out int charactersFitted, out int linesFilled);
    /// <summary>
    /// After Reset, any PageUnit or Transform set earlier should not be assumed to remain in
    /// effect.
    /// </summary>
    void Reset();
}

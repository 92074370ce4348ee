/*
 * Declares shared types with no behaviour of their own: enumerations, two interfaces that expose
 * item and picture state through paired Get and Set methods, an exception type, and two structs of
 * public fields. Nothing here holds state or runs code. What it fixes is the numeric value of each
 * enum member and the members any implementer of the interfaces must supply.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// Members take 0, 1 and 2 in order, so PrefixNone is also default(PrefixKind).
/// </summary>
internal enum PrefixKind
{
    PrefixNone,
    PrefixFirst,
    PrefixSecond
}

internal interface IItemSource
{
    /// <summary>
    /// Every interface member carries SpecialName, which marks its name as meaningful to tools and
    /// compilers beyond ordinary method lookup.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    void SetTarget(IItemTarget target);

    [System.Runtime.CompilerServices.SpecialName]
    ItemKind GetKind();

    [System.Runtime.CompilerServices.SpecialName]
    ItemInfo GetInfo();

    [System.Runtime.CompilerServices.SpecialName]
    void SetInfo(ItemInfo info);
}

/// <summary>
/// FillNone is 0, so a zero-initialised field of this type reads as FillNone.
/// </summary>
internal enum FillMode
{
    FillNone,
    FillSolid,
    FillGradient,
    FillPattern,
    FillTexture,
    FillImage
}

internal enum ShapeKind5
{
    ShapeRectangle,
    ShapeEllipse,
    ShapeLine,
    ShapeArc,
    ShapePolygon,
    ShapeCustom
}

/// <summary>
/// Being a struct, assigning or passing it copies all four fields, so setting Row on a copy leaves
/// the original unchanged; a default instance has Row and Column 0.
/// </summary>
internal struct ShapeAnchor2
{
    public int Row;
    public int Column;
    public Worksheet2 Style;
    public CellRange2 Range;
}

/// <summary>
/// Values are ordinals 0 to 5, not percentages: Zoom100 casts to 2, not 100.
/// </summary>
internal enum ZoomLevel
{
    Zoom50,
    Zoom75,
    Zoom100,
    Zoom125,
    Zoom150,
    Zoom200
}

internal enum ValidationMode
{
    ValidateNone,
    ValidateWarn,
    ValidateStrict
}

/// <summary>
/// Only the implicit parameterless constructor exists, since none is declared; the private constant
/// is its only member.
/// </summary>
[Serializable]
internal class InvalidRangeException : ApplicationException
{
    private const string InvalidRangeMessage = "Invalid range. ";
}

internal enum CellDataType
{
    CellEmpty,
    CellNumber,
    CellText,
    CellBoolean,
    CellDate,
    CellError,
    CellFormula
}

/// <summary>
/// ProtectNone to ProtectAll take 0 to 6, then ProtectLocked jumps to 8 and ProtectMax to 32767.
/// These are not bit flags: ProtectAll is 6, not the bitwise union of the values before it.
/// </summary>
internal enum ProtectionLevel
{
    ProtectNone,
    ProtectRead,
    ProtectWrite,
    ProtectStructure,
    ProtectFormat,
    ProtectObject,
    ProtectAll,
    ProtectLocked = 8,
    ProtectMax = 32767
}

/// <summary>
/// Implementers must also supply Dispose. Scale and rotation have getters only, while position,
/// size and margin have both getters and setters.
/// </summary>
internal interface IPictureItem : IDisposable
{
    [System.Runtime.CompilerServices.SpecialName]
    Image GetImage();

    [System.Runtime.CompilerServices.SpecialName]
    void SetImage(Image image);

    [System.Runtime.CompilerServices.SpecialName]
    int GetIndex();

    [System.Runtime.CompilerServices.SpecialName]
    void SetIndex(int index);

    [System.Runtime.CompilerServices.SpecialName]
    bool GetVisible();

    [System.Runtime.CompilerServices.SpecialName]
    void SetVisible(bool visible);

    [System.Runtime.CompilerServices.SpecialName]
    double GetLeft();

    [System.Runtime.CompilerServices.SpecialName]
    double GetTop();

    [System.Runtime.CompilerServices.SpecialName]
    double GetWidth();

    [System.Runtime.CompilerServices.SpecialName]
    void SetLeft(double value);

    [System.Runtime.CompilerServices.SpecialName]
    ColorValue GetColor();

    [System.Runtime.CompilerServices.SpecialName]
    void SetColor(ColorValue color);

    [System.Runtime.CompilerServices.SpecialName]
    LineStyle2 GetLineStyle();

    [System.Runtime.CompilerServices.SpecialName]
    void SetLineStyle(LineStyle2 lineStyle);

    [System.Runtime.CompilerServices.SpecialName]
    ImageFormat2 GetFormat();

    [System.Runtime.CompilerServices.SpecialName]
    void SetFormat(ImageFormat2 format);

    [System.Runtime.CompilerServices.SpecialName]
    double GetScale();

    [System.Runtime.CompilerServices.SpecialName]
    double GetRotation();

    [System.Runtime.CompilerServices.SpecialName]
    void SetTop(double value);

    [System.Runtime.CompilerServices.SpecialName]
    void SetWidth(double value);

    [System.Runtime.CompilerServices.SpecialName]
    double GetHeight();

    [System.Runtime.CompilerServices.SpecialName]
    void SetHeight(double value);

    [System.Runtime.CompilerServices.SpecialName]
    double GetMargin();

    [System.Runtime.CompilerServices.SpecialName]
    void SetMargin(double value);
}

internal enum ImageQuality
{
    QualityLow,
    QualityMedium,
    QualityHigh
}

/// <summary>
/// Values rise from LevelDebug at 0 to LevelFatal at 4.
/// </summary>
internal enum ReportLevel
{
    LevelDebug,
    LevelInfo,
    LevelWarning,
    LevelError,
    LevelFatal
}

internal enum ShapeLayer
{
    LayerBack,
    LayerMiddle,
    LayerFront
}

internal enum BreakType
{
    BreakNone,
    BreakPage,
    BreakColumn,
    BreakLine,
    BreakSection,
    BreakWord
}

internal enum FontWeightKind
{
    WeightThin,
    WeightLight,
    WeightNormal,
    WeightMedium,
    WeightSemiBold,
    WeightBold,
    WeightHeavy,
    WeightBlack
}

/// <summary>
/// The underlying type is byte, so each value takes one byte.
/// </summary>
internal enum ByteUnit : byte
{
    UnitPixel,
    UnitPoint,
    UnitInch,
    UnitCentimeter,
    UnitMillimeter,
    UnitTwip
}

internal enum MergeMode
{
    MergeNone,
    MergeRows,
    MergeColumns,
    MergeBoth
}

/// <summary>
/// In a default instance every bool is false and Indent is 0.0.
/// </summary>
internal struct CellFlags
{
    public bool IsLocked;

    public bool IsHidden;

    public bool IsWrapped;

    /// <summary>
    /// Indent is the only field that is not a bool.
    /// </summary>
    public double Indent;

    public bool IsBold;

    public bool IsItalic;

    public bool IsUnderlined;

    public bool IsStrikethrough;

    public bool IsShrink;

    public bool IsMerged;

    public bool IsSelected;
}

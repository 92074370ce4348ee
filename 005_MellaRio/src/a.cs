using System;
using System.Collections.Generic;
using System.Drawing;
using MellaRio.Core.Parser.Biff_Records;

internal enum PrefixKind
{
    PrefixNone,
    PrefixFirst,
    PrefixSecond
}

internal enum TextAlignment
{
    AlignLeft,
    AlignCenter,
    AlignRight,
    AlignJustify
}

internal enum BorderStyle
{
    BorderNone,
    BorderSolid,
    BorderDashed,
    BorderDotted
}

internal interface IItemSource
{
    [System.Runtime.CompilerServices.SpecialName]
    void SetTarget(IItemTarget target);

    [System.Runtime.CompilerServices.SpecialName]
    ItemKind GetKind();

    [System.Runtime.CompilerServices.SpecialName]
    ItemInfo GetInfo();

    [System.Runtime.CompilerServices.SpecialName]
    void SetInfo(ItemInfo info);
}

internal enum FillMode
{
    FillNone,
    FillSolid,
    FillGradient,
    FillPattern,
    FillTexture,
    FillImage
}

internal enum ChartType
{
    ChartLine,
    ChartBar,
    ChartColumn,
    ChartPie,
    ChartArea,
    ChartScatter,
    ChartBubble,
    ChartRadar,
    ChartStock
}

internal enum SortDirection
{
    /// <summary>
    /// Values are signed: ascending and descending are +1 and -1, so a sign can pick the order;
    /// none is 0, the default of an unset field.
    /// </summary>
    SortDescending = -1,
    SortAscending = 1,
    SortNone = 0,
    /// <summary>
    /// Custom is 2, outside the -1..1 sign range, so code that multiplies by this value must treat
    /// it on its own.
    /// </summary>
    SortCustom = 2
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
/// A value type holding two references; copying the anchor copies the references, not the worksheet
/// or range they point to.
/// </summary>
internal struct ShapeAnchor2
{
    public int Row;
    public int Column;
    public Worksheet2 Style;
    public CellRange2 Range;
}

internal enum ExportFormat
{
    ExportPdf,
    ExportImage,
    ExportText
}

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

internal enum LegendPosition
{
    LegendTop,
    LegendBottom,
    LegendLeft,
    LegendRight,
    LegendOverlay,
    LegendHidden
}

internal enum PageOrientation
{
    OrientationPortrait,
    OrientationLandscape,
    OrientationAuto,
    OrientationMirror,
    OrientationCustom
}

internal enum ErrorCode2
{
    /// <summary>
    /// These three values are consecutive and sit just below the 16-bit signed maximum of 32767;
    /// keep them distinct from ordinary small counts.
    /// </summary>
    ErrorLow = 32763,
    ErrorMid = 32764,
    ErrorHigh = 32765
}

/// <summary>
/// Has no constructors of its own, so only the parameterless one exists and InvalidRangeMessage is
/// never passed to the base.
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

internal enum ProtectionLevel
{
    ProtectNone,
    ProtectRead,
    ProtectWrite,
    ProtectStructure,
    ProtectFormat,
    ProtectObject,
    ProtectAll,
    /// <summary>
    /// Locked is pinned at 8 and Max at 32767, the largest 16-bit signed value, so values 7 and 9
    /// to 32766 have no name and a cast may still produce them.
    /// </summary>
    ProtectLocked = 8,
    ProtectMax = 32767
}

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

internal enum SelectionMode
{
    SelectNone,
    SelectSingle,
    SelectMultiple
}

internal enum ReportLevel
{
    LevelDebug,
    LevelInfo,
    LevelWarning,
    LevelError,
    LevelFatal
}

internal enum Direction
{
    /// <summary>
    /// Forward and backward are +1 and -1 so the value can be added to an index as a step;
    /// default(Direction) is 0, which names neither.
    /// </summary>
    DirectionForward = 1,
    DirectionBackward = -1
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

internal enum ArrowStyle
{
    ArrowNone,
    ArrowOpen,
    ArrowClosed
}

internal enum ColorIndex
{
    Color0,
    Color1,
    Color2,
    Color3,
    Color4,
    Color5,
    Color6,
    Color7,
    Color8,
    Color9,
    Color10,
    Color11,
    Color12,
    Color13,
    Color14,
    Color15,
    Color16,
    Color17,
    Color18,
    Color19,
    Color20,
    Color21,
    Color22,
    Color23,
    Color24,
    Color25,
    Color26,
    Color27,
    Color28,
    Color29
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
/// Stored as a byte, so each unit takes one byte in fields and arrays; adding members past 255
/// would not compile.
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

internal enum PrintScope
{
    PrintAll,
    PrintSelection,
    PrintRange
}

internal enum MergeMode
{
    MergeNone,
    MergeRows,
    MergeColumns,
    MergeBoth
}

/// <summary>
/// A value type: copies taken from arrays or properties are independent, so a change to a copy is
/// lost unless written back.
/// </summary>
internal struct CellFlags
{
    public bool IsLocked;

    public bool IsHidden;

    public bool IsWrapped;

    /// <summary>
    /// Indent is the only non-boolean member; default(CellFlags) gives 0 and every flag false.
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

/// <summary>
/// Implementers receive the whole list at once; the contract sets no rule for empty or null lists.
/// </summary>
internal interface IRecordWriter
{
    void WriteRecords(IList<IRecordStorage> records);
}

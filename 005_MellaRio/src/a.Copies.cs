// Other versions of fourteen types that a.cs repeated: each stands in its own file (or in Enums.3.cs),
// under the names its callers use. Moved out of a.cs unchanged; listed in Copies.props.
using System;
using System.Collections.Generic;
using System.Drawing;
using MellaRio.Core.Parser.Biff_Records;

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

internal enum ExportFormat
{
    ExportPdf,
    ExportImage,
    ExportText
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

internal enum SelectionMode
{
    SelectNone,
    SelectSingle,
    SelectMultiple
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

internal enum PrintScope
{
    PrintAll,
    PrintSelection,
    PrintRange
}

/// <summary>
/// Implementers receive the whole list at once; the contract sets no rule for empty or null lists.
/// </summary>
internal interface IRecordWriter
{
    void WriteRecords(IList<IRecordStorage> records);
}

// Other versions of enums that Enums.2.cs, Enums.cs, Enums.3.cs, 01-159.cs and index.cs repeated, whose value names no caller
// uses (index.cs's PaperSize2: 4 uses, against 44 of PaperSize2.cs; index.cs's ProtectionMode, None/Locked/Hidden, whose Locked and Hidden no caller names): the versions their callers name stand in
// their own files or in Enums.cs. Moved here unchanged; listed in Copies.props.
using System;

// from Enums.2.cs
internal enum StateKind : int
{
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
    Value3 = 3,
    Value4 = 4,
    Value5 = 5,
    Value6 = 6,
    Value7 = 7,
    Value8 = 8,
}

internal enum CellAlignment : int
{
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
    Value3 = 3,
    Value4 = 4,
    Value5 = 5,
}

[System.Flags]
internal enum OptionFlags : int
{
    Value0 = 0,
    Value3 = 3,
    Value7 = 7,
    Value8 = 8,
    Value11 = 11,
    Value12 = 12,
    Value22 = 22,
    Value30 = 30,
    Value31 = 31,
    Value64 = 64,
    Value4096 = 4096,
}

internal enum FormatKind : int
{
    Value2 = 2,
    Value3 = 3,
    Value4 = 4,
    Value5 = 5,
    Value6 = 6,
    Value7 = 7,
    Value8 = 8,
    Value9 = 9,
    Value10 = 10,
    Value11 = 11,
    Value12 = 12,
    Value13 = 13,
    Value14 = 14,
    Value15 = 15,
    Value16 = 16,
    Value17 = 17,
    Value18 = 18,
    Value19 = 19,
}

internal enum DirectionKind : int
{
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
    Value3 = 3,
}

internal enum LevelKind : int
{
    Value1 = 1,
    Value2 = 2,
    Value3 = 3,
    Value4 = 4,
}

internal enum PaletteIndex : int
{
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
    Value3 = 3,
    Value4 = 4,
    Value5 = 5,
    Value6 = 6,
    Value7 = 7,
    Value8 = 8,
    Value9 = 9,
    Value10 = 10,
    Value11 = 11,
}

// from Enums.cs
internal enum ColorMode : int
{
    Color = 0,
    Grayscale = 1,
    BlackAndWhite = 2,
}

// from 01-159.cs
internal enum SortOrder
{
    Item0,
    Item1,
    Item2
}

/// <summary>
/// Item0 is 1 and Item1 is 2. 0 is unnamed.
/// </summary>
internal enum DirectionKind
{
    Item0 = 1,
    Item1
}

// from index.cs
internal enum PaperSize2
{
Default = 0,
Letter = 1,
Legal = 2,
A3 = 3,
A4 = 4,
A5 = 5
}

internal enum ProtectionMode
{
None = 0,
Locked = 1,
Hidden = 2
}

// from Enums.3.cs
internal enum ValueKind6 : int
{
    Kind0 = 0,
    Kind1 = 1,
    Kind2 = 2,
    Kind3 = 3,
    MaxValue = 2147483647,
}

internal enum ColorIndex : int
{
    Color0 = 0,
    Color1 = 1,
    Color2 = 2,
    Color3 = 3,
    Color4 = 4,
    Color5 = 5,
    Color6 = 6,
    Color7 = 7,
}

// from Enums.2.cs (LineStyle4 is the line of a shape, LineStyle4.cs)
internal enum LineStyle4 : int
{
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
    Value3 = 3,
}

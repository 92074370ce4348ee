/*
 * Declares the named constants the rest of the program casts, stores and switches on; none of them
 * carries any logic. Only the numeric value of a member counts, not its place in the list, so
 * renumbering a member changes what every int cast to that enum means. Several enums list members
 * out of value order, leave gaps in their values, or give two names the same value. The comments
 * below note where this affects casting, ToString and switch statements.
 */
using System;

internal enum BlockKind : int
{
    None = 0,
    Header = 1,
    Body = 2,
    Footer = 3,
}

internal enum SegmentKind : int
{
    None = 0,
    Line = 1,
    Curve = 2,
    Close = 3,
}

internal enum AnchorKind : int
{
    TwoCell = 0,
    OneCell = 1,
    Absolute = 2,
}

/// <summary>
/// None is -1, so it cannot clash with Normal at 0, but a default-initialised CellStyleCode is
/// Normal, not None. The values skip 10, 13, 21 to 23 and 26 to 28. Total (25) is listed before
/// LinkedCell (24), and Accent1Light (30) before Accent1 (29), so listing order is not value order.
/// Casting a skipped number gives an unnamed value that Enum.IsDefined rejects.
/// </summary>
internal enum CellStyleCode : int
{
    None = -1,
    Normal = 0,
    RowLevel = 1,
    ColumnLevel = 2,
    Comma = 3,
    Currency = 4,
    Percent = 5,
    CommaZero = 6,
    CurrencyZero = 7,
    Hyperlink = 8,
    FollowedHyperlink = 9,
    WarningText = 11,
    Emphasis1 = 12,
    Emphasis3 = 14,
    Title = 15,
    Heading1 = 16,
    Heading2 = 17,
    Heading3 = 18,
    Heading4 = 19,
    Input = 20,
    Total = 25,
    LinkedCell = 24,
    Accent1Light = 30,
    Accent1 = 29,
}

internal enum RangeKind : int
{
    Cell = 0,
    Row = 1,
    Column = 2,
    Area = 3,
}

internal enum FlagKind : int
{
    None = 0,
    Low = 1,
    Medium = 2,
    High = 3,
}

internal enum MarkKind : int
{
    None = 0,
    Circle = 1,
    Square = 2,
    Diamond = 3,
    Triangle = 4,
}

internal enum LevelKind : int
{
    None = 0,
    Low = 1,
    Normal = 2,
    High = 3,
}

internal enum ShapeKind : int
{
    Rectangle = 0,
    Ellipse = 1,
    Line = 2,
    Arrow = 3,
    Polygon = 4,
    TextBox = 5,
    Picture = 6,
    Group = 7,
}

/// <summary>
/// Each EntryN equals N and the values run from 0 to 21 with no gaps. An int in that range casts
/// straight across, and 22 or more gives an unnamed value.
/// </summary>
internal enum PaletteIndex : int
{
    Entry0 = 0,
    Entry1 = 1,
    Entry2 = 2,
    Entry3 = 3,
    Entry4 = 4,
    Entry5 = 5,
    Entry6 = 6,
    Entry7 = 7,
    Entry8 = 8,
    Entry9 = 9,
    Entry10 = 10,
    Entry11 = 11,
    Entry12 = 12,
    Entry13 = 13,
    Entry14 = 14,
    Entry15 = 15,
    Entry16 = 16,
    Entry17 = 17,
    Entry18 = 18,
    Entry19 = 19,
    Entry20 = 20,
    Entry21 = 21,
}

internal enum ViewKind : int
{
    Normal = 0,
    PageLayout = 1,
    PageBreakPreview = 2,
}

internal enum RunKind : int
{
    Text = 0,
    Field = 1,
    Break = 2,
    Tab = 3,
}

internal enum ItemKind : int
{
    None = 0,
    Text = 1,
    Number = 2,
    Date = 3,
    Boolean = 4,
}

/// <summary>
/// Each KindN equals N. The values cover 0 to 53 except 12, 13 and 14, listed out of value order.
/// Values 29 to 52 appear as four runs that step by 4: 30 to 50, 31 to 51, 32 to 52, and 29 to 49.
/// A cast from 12, 13 or 14 yields a value with no name.
/// </summary>
internal enum TokenKind4 : int
{
    Kind30 = 30,
    Kind34 = 34,
    Kind38 = 38,
    Kind42 = 42,
    Kind46 = 46,
    Kind50 = 50,
    Kind31 = 31,
    Kind35 = 35,
    Kind39 = 39,
    Kind43 = 43,
    Kind47 = 47,
    Kind51 = 51,
    Kind32 = 32,
    Kind36 = 36,
    Kind40 = 40,
    Kind44 = 44,
    Kind48 = 48,
    Kind52 = 52,
    Kind29 = 29,
    Kind33 = 33,
    Kind37 = 37,
    Kind41 = 41,
    Kind45 = 45,
    Kind49 = 49,
    Kind27 = 27,
    Kind22 = 22,
    Kind23 = 23,
    Kind3 = 3,
    Kind6 = 6,
    Kind4 = 4,
    Kind7 = 7,
    Kind53 = 53,
    Kind26 = 26,
    Kind16 = 16,
    Kind17 = 17,
    Kind18 = 18,
    Kind19 = 19,
    Kind8 = 8,
    Kind9 = 9,
    Kind20 = 20,
    Kind24 = 24,
    Kind28 = 28,
    Kind0 = 0,
    Kind10 = 10,
    Kind21 = 21,
    Kind5 = 5,
    Kind15 = 15,
    Kind25 = 25,
    Kind11 = 11,
    Kind1 = 1,
    Kind2 = 2,
}

internal enum OrientationKind : int
{
    Horizontal = 0,
    Vertical = 1,
}

/// <summary>
/// The values are single bits that can be combined with |. The enum has no [Flags], so Horizontal |
/// Vertical (3) prints as "3" from ToString rather than as the two names.
/// </summary>
internal enum BorderEdges : int
{
    Horizontal = 1,
    Vertical = 2,
    Diagonal = 4,
}

/// <summary>
/// The attribute is needed because the underlying type is uint, which is not CLS-compliant. Every
/// code other than Ok and False exceeds int.MaxValue (2147483647), so an unchecked cast to int
/// turns it negative.
/// </summary>
[CLSCompliant(false)]
internal enum ResultCode : uint
{
    Ok = 0u,
    False = 1u,
    AccessDenied = 2147680261u,
    FileAlreadyExists = 2147680336u,
    FileNotFound = 2147680258u,
    InsufficientMemory = 2147680264u,
    InvalidFlag = 2147680511u,
    InvalidFunction = 2147680257u,
    InvalidHandle = 2147680262u,
    InvalidName = 2147680508u,
    InvalidPointer = 2147680265u,
    LockViolation = 2147680289u,
    StorageError274 = 2147680530u,
    StorageError261 = 2147680517u,
    StorageError260 = 2147680516u,
    PathNotFound = 2147680259u,
    ShareViolation = 2147680288u,
    TooManyOpenFiles = 2147680260u,
}

internal enum PrintMode : int
{
    Default = 0,
    Portrait = 1,
    Landscape = 2,
    FitWidth = 3,
    FitHeight = 4,
    FitPage = 5,
    Custom = 6,
}

internal enum ColumnKind : int
{
    General = 0,
    Text = 1,
    Number = 2,
    Date = 3,
    Skip = 4,
    Custom = 5,
}

internal enum SheetKind : int
{
    Worksheet = 0,
    Chartsheet = 1,
    MacroSheet = 2,
    DialogSheet = 3,
    InternationalMacro = 4,
    Vba = 5,
    Workspace = 6,
    Template = 7,
    Module = 8,
    Hidden = 9,
    VeryHidden = 10,
    External = 11,
    Unknown = 12,
}

/// <summary>
/// The enum is marked [Flags], so HasTitle | HasLegend is 3 and prints as "HasTitle, HasLegend".
/// Test a bit with (value &amp; HasAxes) != 0, and use None to mean no bits set.
/// </summary>
[Flags]
internal enum ChartFlags : int
{
    None = 0,
    HasTitle = 1,
    HasLegend = 2,
    HasAxes = 4,
    HasDataTable = 8,
}

/// <summary>
/// The data kinds use 0 to 7. The dash names after Array have no initializers, so they continue the
/// count: Solid is 8, SolidPattern 9, and so on up to RoundDot at 16. A DataKind of 8 therefore
/// reads as Solid, and inserting a data kind after Array would renumber every dash.
/// </summary>
internal enum DataKind : int
{
    Empty = 0,
    Number = 1,
    String = 2,
    Boolean = 3,
    Error = 4,
    Formula = 5,
    Date = 6,
    Array = 7,

    // The dash of a shape's line, under the names the line painters give it.
    Solid,
    SolidPattern,
    Dash,
    DashDot,
    DashDotDot,
    LongDash,
    LongDashDot,
    SquareDot,
    RoundDot,
}

internal enum VisibilityKind : int
{
    Visible = 0,
    Hidden = 1,
}

/// <summary>
/// Each name equals its number. The values form a run from 320 to 336, then 383, 448 and 449.
/// </summary>
internal enum PageSetupKind : int
{
    PageSetup320 = 320,
    PageSetup321 = 321,
    PageSetup322 = 322,
    PageSetup323 = 323,
    PageSetup324 = 324,
    PageSetup325 = 325,
    PageSetup326 = 326,
    PageSetup327 = 327,
    PageSetup328 = 328,
    PageSetup329 = 329,
    PageSetup330 = 330,
    PageSetup331 = 331,
    PageSetup332 = 332,
    PageSetup333 = 333,
    PageSetup334 = 334,
    PageSetup335 = 335,
    PageSetup336 = 336,
    PageSetup383 = 383,
    PageSetup448 = 448,
    PageSetup449 = 449,
}

internal enum ProtectionKind : int
{
    None = 0,
    Partial = 1,
    Full = 2,
}

/// <summary>
/// The members are bits, but the enum has no [Flags]. Default is 1073741835, which is 2^30 + 11,
/// and 11 is Values (1) + Formats (2) + Formulas (8). So Default holds those three bits plus bit
/// 30, which no member names, and (Default &amp; Styles) is 0.
/// </summary>
internal enum ExportFlags : int
{
    None = 0,
    Values = 1,
    Formats = 2,
    Styles = 4,
    Formulas = 8,
    Default = 1073741835,
}

/// <summary>
/// The fourteen members cover every value from 0 to 13 exactly once, listed out of order.
/// </summary>
internal enum PatternKind : int
{
    Pattern9 = 9,
    Pattern11 = 11,
    Pattern3 = 3,
    Pattern4 = 4,
    Pattern6 = 6,
    Pattern7 = 7,
    Pattern10 = 10,
    Pattern12 = 12,
    Pattern8 = 8,
    Pattern0 = 0,
    Pattern2 = 2,
    Pattern13 = 13,
    Pattern5 = 5,
    Pattern1 = 1,
}

/// <summary>
/// Stored as a byte, so each value takes one byte. The members use 0 to 16, and casting any byte
/// above 16 gives an unnamed value.
/// </summary>
internal enum ContentKind : byte
{
    Empty = 0,
    Text = 1,
    Number = 2,
    Boolean = 3,
    Error = 4,
    Formula = 5,
    Date = 6,
    Time = 7,
    Hyperlink = 8,
    Comment = 9,
    Picture = 10,
    Chart = 11,
    Shape = 12,
    Table = 13,
    Array = 14,
    RichText = 15,
    Other = 16,
}

internal enum SortOrder : int
{
    Ascending = 0,
    Descending = 1,
}

/// <summary>
/// Here None is 5 rather than 0, so a default-initialised LineStyle2 is Solid.
/// </summary>
internal enum LineStyle2 : int
{
    Solid = 0,
    Dash = 1,
    Dot = 2,
    DashDot = 3,
    DashDotDot = 4,
    None = 5,
}

/// <summary>
/// CodeN equals N for 0 to 202, except that 14 and 100 are missing. After those come 2049 to 2076
/// and then 4095.
/// </summary>
internal enum FormatCode : int
{
    Code0 = 0,
    Code1 = 1,
    Code2 = 2,
    Code3 = 3,
    Code4 = 4,
    Code5 = 5,
    Code6 = 6,
    Code7 = 7,
    Code8 = 8,
    Code9 = 9,
    Code10 = 10,
    Code11 = 11,
    Code12 = 12,
    Code13 = 13,
    Code15 = 15,
    Code16 = 16,
    Code17 = 17,
    Code18 = 18,
    Code19 = 19,
    Code20 = 20,
    Code21 = 21,
    Code22 = 22,
    Code23 = 23,
    Code24 = 24,
    Code25 = 25,
    Code26 = 26,
    Code27 = 27,
    Code28 = 28,
    Code29 = 29,
    Code30 = 30,
    Code31 = 31,
    Code32 = 32,
    Code33 = 33,
    Code34 = 34,
    Code35 = 35,
    Code36 = 36,
    Code37 = 37,
    Code38 = 38,
    Code39 = 39,
    Code40 = 40,
    Code41 = 41,
    Code42 = 42,
    Code43 = 43,
    Code44 = 44,
    Code45 = 45,
    Code46 = 46,
    Code47 = 47,
    Code48 = 48,
    Code49 = 49,
    Code50 = 50,
    Code51 = 51,
    Code52 = 52,
    Code53 = 53,
    Code54 = 54,
    Code55 = 55,
    Code56 = 56,
    Code57 = 57,
    Code58 = 58,
    Code59 = 59,
    Code60 = 60,
    Code61 = 61,
    Code62 = 62,
    Code63 = 63,
    Code64 = 64,
    Code65 = 65,
    Code66 = 66,
    Code67 = 67,
    Code68 = 68,
    Code69 = 69,
    Code70 = 70,
    Code71 = 71,
    Code72 = 72,
    Code73 = 73,
    Code74 = 74,
    Code75 = 75,
    Code76 = 76,
    Code77 = 77,
    Code78 = 78,
    Code79 = 79,
    Code80 = 80,
    Code81 = 81,
    Code82 = 82,
    Code83 = 83,
    Code84 = 84,
    Code85 = 85,
    Code86 = 86,
    Code87 = 87,
    Code88 = 88,
    Code89 = 89,
    Code90 = 90,
    Code91 = 91,
    Code92 = 92,
    Code93 = 93,
    Code94 = 94,
    Code95 = 95,
    Code96 = 96,
    Code97 = 97,
    Code98 = 98,
    Code99 = 99,
    Code101 = 101,
    Code102 = 102,
    Code103 = 103,
    Code104 = 104,
    Code105 = 105,
    Code106 = 106,
    Code107 = 107,
    Code108 = 108,
    Code109 = 109,
    Code110 = 110,
    Code111 = 111,
    Code112 = 112,
    Code113 = 113,
    Code114 = 114,
    Code115 = 115,
    Code116 = 116,
    Code117 = 117,
    Code118 = 118,
    Code119 = 119,
    Code120 = 120,
    Code121 = 121,
    Code122 = 122,
    Code123 = 123,
    Code124 = 124,
    Code125 = 125,
    Code126 = 126,
    Code127 = 127,
    Code128 = 128,
    Code129 = 129,
    Code130 = 130,
    Code131 = 131,
    Code132 = 132,
    Code133 = 133,
    Code134 = 134,
    Code135 = 135,
    Code136 = 136,
    Code137 = 137,
    Code138 = 138,
    Code139 = 139,
    Code140 = 140,
    Code141 = 141,
    Code142 = 142,
    Code143 = 143,
    Code144 = 144,
    Code145 = 145,
    Code146 = 146,
    Code147 = 147,
    Code148 = 148,
    Code149 = 149,
    Code150 = 150,
    Code151 = 151,
    Code152 = 152,
    Code153 = 153,
    Code154 = 154,
    Code155 = 155,
    Code156 = 156,
    Code157 = 157,
    Code158 = 158,
    Code159 = 159,
    Code160 = 160,
    Code161 = 161,
    Code162 = 162,
    Code163 = 163,
    Code164 = 164,
    Code165 = 165,
    Code166 = 166,
    Code167 = 167,
    Code168 = 168,
    Code169 = 169,
    Code170 = 170,
    Code171 = 171,
    Code172 = 172,
    Code173 = 173,
    Code174 = 174,
    Code175 = 175,
    Code176 = 176,
    Code177 = 177,
    Code178 = 178,
    Code179 = 179,
    Code180 = 180,
    Code181 = 181,
    Code182 = 182,
    Code183 = 183,
    Code184 = 184,
    Code185 = 185,
    Code186 = 186,
    Code187 = 187,
    Code188 = 188,
    Code189 = 189,
    Code190 = 190,
    Code191 = 191,
    Code192 = 192,
    Code193 = 193,
    Code194 = 194,
    Code195 = 195,
    Code196 = 196,
    Code197 = 197,
    Code198 = 198,
    Code199 = 199,
    Code200 = 200,
    Code201 = 201,
    Code202 = 202,
    Code2049 = 2049,
    Code2050 = 2050,
    Code2051 = 2051,
    Code2052 = 2052,
    Code2053 = 2053,
    Code2054 = 2054,
    Code2055 = 2055,
    Code2056 = 2056,
    Code2057 = 2057,
    Code2058 = 2058,
    Code2059 = 2059,
    Code2060 = 2060,
    Code2061 = 2061,
    Code2062 = 2062,
    Code2063 = 2063,
    Code2064 = 2064,
    Code2065 = 2065,
    Code2066 = 2066,
    Code2067 = 2067,
    Code2068 = 2068,
    Code2069 = 2069,
    Code2070 = 2070,
    Code2071 = 2071,
    Code2072 = 2072,
    Code2073 = 2073,
    Code2074 = 2074,
    Code2075 = 2075,
    Code2076 = 2076,
    Code4095 = 4095,

    // The shape types under the names the painters give them (Office drawing shape-type numbers).
    NotPrimitive = 0,
    /// <summary>
    /// Every shape name reuses a value already held by a CodeN member; for example NotPrimitive
    /// equals Code0 and Rectangle equals Code1. Such pairs compare equal, a switch cannot have case
    /// labels for both, and ToString on the shared value may return either name.
    /// </summary>
    Rectangle = 1,
    Ellipse = 3,
    RightArrow = 13,
    Line = 20,
    StraightConnector1 = 32,
    LeftArrow = 66,
    DownArrow = 67,
    UpArrow = 68,
    LeftRightArrow = 69,
    UpDownArrow = 70,
    QuadArrow = 76,
    LeftArrowCallout = 77,
    RightArrowCallout = 78,
    RightBrace = 88,
    BlockArc = 95,
    FlowchartProcess = 109,
    FlowchartAlternateProcess = 176,
    LeftRightUpArrow = 182,
}

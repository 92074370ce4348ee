using System;

/// <summary>
/// The only member is 0, which is also default(ItemState3), so a fresh field is always Default. The
/// type is stored as sbyte, so any value added here must lie in -128..127.
/// </summary>
internal enum ItemState3 : sbyte {
    Default = 0,
}

internal enum ViewMode : sbyte {
    Mode0 = 0,
    Mode1 = 1,
    Mode2 = 2,
    Mode3 = 3,
    View0 = 0,
    View1 = 1,
    View2 = 2,
    View3 = 3
}

internal enum SortOrder2 : sbyte {
    Order0 = 0,
    Order1 = 1,
    Order2 = 2,
}

internal enum SegmentKind : int {
    Segment0 = 0,
    Segment1 = 1,
    Segment2 = 2,
}

/// <summary>
/// Each member is a separate bit, so members combine with | and are tested with &amp; or HasFlag.
/// All ten together give 1023. No member has the value 0, so an empty combination prints as "0".
/// </summary>
[Flags]
internal enum AccessFlags : int {
    Bit0 = 1,
    Bit1 = 2,
    Bit2 = 4,
    Bit3 = 8,
    Bit4 = 16,
    Bit5 = 32,
    Bit6 = 64,
    Bit7 = 128,
    Bit8 = 256,
    Bit9 = 512,
}

internal enum ConnectionState : sbyte {
    State0 = 0,
    State1 = 1,
    State2 = 2,
    State3 = 3,
}

internal enum AlignmentMode2 : sbyte {
    Mode0 = 0,
    Mode1 = 1,
    Mode2 = 2,
}

internal enum FieldIndex : int {
    Field0 = 0,
    Field1 = 1,
    Field2 = 2,
    Field3 = 3,
    Field4 = 4,
    Field5 = 5,
    Field6 = 6,
    Field7 = 7,
    Field8 = 8,
    Field9 = 9,
}

/// <summary>
/// These values are consecutive integers, not separate bits, and the type has no [Flags] attribute.
/// Flag1 | Flag2 gives 3, which no member names.
/// </summary>
internal enum PathFlags : int {
    Flag0 = 0,
    Flag1 = 1,
    Flag2 = 2,
}

internal enum PathPointType : int {
    Point0 = 0,
    Point1 = 1,
    Point2 = 2,
    Point3 = 3,
}

internal enum ScrollDirection : sbyte {
    Direction0 = 0,
    Direction1 = 1,
    Direction2 = 2,
}

/// <summary>
/// Numbering starts at 1 and runs to 187 without a gap. default(PresetKind) is 0, which no member
/// names, so Enum.IsDefined is false for a field that was never assigned.
/// </summary>
internal enum PresetKind : int {
    Preset1 = 1,
    Preset2 = 2,
    Preset3 = 3,
    Preset4 = 4,
    Preset5 = 5,
    Preset6 = 6,
    Preset7 = 7,
    Preset8 = 8,
    Preset9 = 9,
    Preset10 = 10,
    Preset11 = 11,
    Preset12 = 12,
    Preset13 = 13,
    Preset14 = 14,
    Preset15 = 15,
    Preset16 = 16,
    Preset17 = 17,
    Preset18 = 18,
    Preset19 = 19,
    Preset20 = 20,
    Preset21 = 21,
    Preset22 = 22,
    Preset23 = 23,
    Preset24 = 24,
    Preset25 = 25,
    Preset26 = 26,
    Preset27 = 27,
    Preset28 = 28,
    Preset29 = 29,
    Preset30 = 30,
    Preset31 = 31,
    Preset32 = 32,
    Preset33 = 33,
    Preset34 = 34,
    Preset35 = 35,
    Preset36 = 36,
    Preset37 = 37,
    Preset38 = 38,
    Preset39 = 39,
    Preset40 = 40,
    Preset41 = 41,
    Preset42 = 42,
    Preset43 = 43,
    Preset44 = 44,
    Preset45 = 45,
    Preset46 = 46,
    Preset47 = 47,
    Preset48 = 48,
    Preset49 = 49,
    Preset50 = 50,
    Preset51 = 51,
    Preset52 = 52,
    Preset53 = 53,
    Preset54 = 54,
    Preset55 = 55,
    Preset56 = 56,
    Preset57 = 57,
    Preset58 = 58,
    Preset59 = 59,
    Preset60 = 60,
    Preset61 = 61,
    Preset62 = 62,
    Preset63 = 63,
    Preset64 = 64,
    Preset65 = 65,
    Preset66 = 66,
    Preset67 = 67,
    Preset68 = 68,
    Preset69 = 69,
    Preset70 = 70,
    Preset71 = 71,
    Preset72 = 72,
    Preset73 = 73,
    Preset74 = 74,
    Preset75 = 75,
    Preset76 = 76,
    Preset77 = 77,
    Preset78 = 78,
    Preset79 = 79,
    Preset80 = 80,
    Preset81 = 81,
    Preset82 = 82,
    Preset83 = 83,
    Preset84 = 84,
    Preset85 = 85,
    Preset86 = 86,
    Preset87 = 87,
    Preset88 = 88,
    Preset89 = 89,
    Preset90 = 90,
    Preset91 = 91,
    Preset92 = 92,
    Preset93 = 93,
    Preset94 = 94,
    Preset95 = 95,
    Preset96 = 96,
    Preset97 = 97,
    Preset98 = 98,
    Preset99 = 99,
    Preset100 = 100,
    Preset101 = 101,
    Preset102 = 102,
    Preset103 = 103,
    Preset104 = 104,
    Preset105 = 105,
    Preset106 = 106,
    Preset107 = 107,
    Preset108 = 108,
    Preset109 = 109,
    Preset110 = 110,
    Preset111 = 111,
    Preset112 = 112,
    Preset113 = 113,
    Preset114 = 114,
    Preset115 = 115,
    Preset116 = 116,
    Preset117 = 117,
    Preset118 = 118,
    Preset119 = 119,
    Preset120 = 120,
    Preset121 = 121,
    Preset122 = 122,
    Preset123 = 123,
    Preset124 = 124,
    Preset125 = 125,
    Preset126 = 126,
    Preset127 = 127,
    Preset128 = 128,
    Preset129 = 129,
    Preset130 = 130,
    Preset131 = 131,
    Preset132 = 132,
    Preset133 = 133,
    Preset134 = 134,
    Preset135 = 135,
    Preset136 = 136,
    Preset137 = 137,
    Preset138 = 138,
    Preset139 = 139,
    Preset140 = 140,
    Preset141 = 141,
    Preset142 = 142,
    Preset143 = 143,
    Preset144 = 144,
    Preset145 = 145,
    Preset146 = 146,
    Preset147 = 147,
    Preset148 = 148,
    Preset149 = 149,
    Preset150 = 150,
    Preset151 = 151,
    Preset152 = 152,
    Preset153 = 153,
    Preset154 = 154,
    Preset155 = 155,
    Preset156 = 156,
    Preset157 = 157,
    Preset158 = 158,
    Preset159 = 159,
    Preset160 = 160,
    Preset161 = 161,
    Preset162 = 162,
    Preset163 = 163,
    Preset164 = 164,
    Preset165 = 165,
    Preset166 = 166,
    Preset167 = 167,
    Preset168 = 168,
    Preset169 = 169,
    Preset170 = 170,
    Preset171 = 171,
    Preset172 = 172,
    Preset173 = 173,
    Preset174 = 174,
    Preset175 = 175,
    Preset176 = 176,
    Preset177 = 177,
    Preset178 = 178,
    Preset179 = 179,
    Preset180 = 180,
    Preset181 = 181,
    Preset182 = 182,
    Preset183 = 183,
    Preset184 = 184,
    Preset185 = 185,
    Preset186 = 186,
    Preset187 = 187,
}

internal enum ExportFormat : int {
    /// <summary>
    /// Default and Format0 share the value 0, so they compare equal and ToString on 0 may print
    /// either name.
    /// </summary>
    Default = 0,
    Format0 = 0,
    Format1 = 1,
    Format2 = 2,
    Format3 = 3,
    Format4 = 4,
    Format5 = 5,
    Format6 = 6,
    Format7 = 7,
    /// <summary>
    /// No member has the value 8. A cast from 8 gives an unnamed value that Enum.IsDefined rejects.
    /// </summary>
    Format9 = 9,
    Format10 = 10,
    Format11 = 11,
    Format12 = 12,
    Format13 = 13,
    Format14 = 14,
    Format8 = 8
}

/// <summary>
/// -1, 0 and 1 match what Math.Sign returns, so a Math.Sign result converts with a plain cast.
/// CompareTo results guarantee only their sign, not these magnitudes, and need Math.Sign first.
/// </summary>
internal enum ShapeOrientation : sbyte {
    Negative = -1,
    Zero = 0,
    Positive = 1,
}

internal enum ErrorLevel : int {
    Level0 = 0,
    Level1 = 1,
    Level2 = 2,
    Level3 = 3,
    Level4 = 4,
}

internal enum TokenKind : int {
    Token0 = 0,
    Token1 = 1,
    Token2 = 2,
}

internal enum RenderTarget : int {
    Target0 = 0,
    Target1 = 1,
    Target2 = 2,
}

internal enum AnchorType : int {
    Anchor0 = 0,
    Anchor1 = 1,
    // A SmartArt constraint or rule: given by its own value (Fixed) or relative to a reference value.
    Fixed = 0,
    Relative = 1,
}

internal enum BorderStyle3 : sbyte {
    Style0 = 0,
    Style1 = 1,
    Style2 = 2,
    Style3 = 3,
}

internal enum ZoomLevel2 : int {
    Level0 = 0,
    Level1 = 1,
    Level2 = 2,
    Zoom0 = 0,
    Zoom1 = 1,
    Zoom2 = 2,
    Zoom3 = 3,
    Zoom4 = 4,
    Zoom5 = 5,
    Zoom6 = 6
}

internal enum LabelPosition : int {
    Position0 = 0,
    Position1 = 1,
    Position2 = 2,
    // The names the chart renderer's files use: axis kinds, tick-label and data-label positions.
    Date = 3,
    TimeScale = 4,
    MultiLevel = 5,
    Low = 6,
    High = 7,
    NextTo = 8,
    None = 9,
    Center = 10,
    CENTER = Center,
    InsideEnd = 11,
    INSIDE_END = InsideEnd,
    InsideBase = 12,
    INSIDE_BASE = InsideBase,
    OutsideEnd = 13,
    Outside = 14,
    BestFit = 15,
    Left = 16,
    Bottom = 17,
    Above = 18,
    Vertical = 19,
    Maximum = 20,
    Custom = 21,
    BetweenTickMarks = 22,
    Auto = 23,
    ajvs = 24,
}

internal enum LayoutSpacing : int {
    Spacing0 = 0,
    Spacing1 = 1,
    Spacing2 = 2,
    Spacing3 = 3,
}

internal enum ItemFlag : sbyte {
    Flag0 = 0,
    Flag1 = 1,
}

internal enum EventKind : sbyte {
    Event0 = 0,
    Event1 = 1,
    Event2 = 2,
    Event3 = 3,
    Event4 = 4,
    Event5 = 5,
    Event6 = 6,
}

internal enum PaintStage : sbyte {
    Stage0 = 0,
    Stage1 = 1,
    Stage2 = 2,
}

internal enum LocaleId : int {
    Locale0 = 0,
    Locale1 = 1,
    Locale2 = 2,
}

internal enum ButtonState : int {
    State0 = 0,
    State1 = 1,
    State2 = 2,
    State3 = 3,
    State4 = 4,
    State5 = 5,
}

internal enum AnchorSide : int {
    Side0 = 0,
    Side1 = 1,
    Side2 = 2,
}

internal enum LogLevel2 : sbyte {
    Level0 = 0,
    Level1 = 1,
    Level2 = 2,
}

internal enum ColumnKind : int {
    Column0 = 0,
    Column1 = 1,
    Column2 = 2,
    Column3 = 3,
    Column4 = 4,
    Column5 = 5,
    Column6 = 6,
    Column7 = 7,
    Column8 = 8,
    Column9 = 9,
    Column10 = 10,
}

/// <summary>
/// This is not System.Drawing.Imaging.ImageFormat, which is a class. The image-format accessors on
/// IControlStyle take this enum.
/// </summary>
internal enum ImageFormat : int {
    Format0 = 0,
    Format1 = 1,
    Format2 = 2,
    Format3 = 3,
}

internal enum AdditiveKind : sbyte {
    Kind0 = 0,
    Kind1 = 1,
    Kind2 = 2,
}

internal enum AlignmentKind : int {
    /// <summary>
    /// None is -1, so "no alignment" can never collide with Kind0. Kind0 is also what a
    /// zero-initialized field holds.
    /// </summary>
    None = -1,
    Kind0 = 0,
    Kind1 = 1,
    Kind2 = 2,
    Kind3 = 3,
    Kind4 = 4,
    Kind5 = 5,
    Kind6 = 6,
    Kind7 = 7,
    Kind8 = 8,
    Kind9 = 9,
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
    Value3 = 3
}

internal enum FillMode : sbyte {
    Mode0 = 0,
    Mode1 = 1,
}

internal enum HitTestResult : int {
    Result0 = 0,
    Result1 = 1,
    Result2 = 2,
}

internal enum Quality : int {
    Level0 = 0,
    Level1 = 1,
    Level2 = 2,
}

internal enum TransferMode : sbyte {
    Mode0 = 0,
    Mode1 = 1,
    Mode2 = 2,
}

internal enum RunKind : int {
    Run0 = 0,
    Run1 = 1,
    Run2 = 2,
    Run3 = 3,
    Run4 = 4,
    Run5 = 5,
    Run6 = 6,
}

internal enum RecordType : sbyte {
    Type0 = 0,
    Type1 = 1,
    Type2 = 2,
    Type3 = 3,
    Type4 = 4,
    Type5 = 5,
    Type6 = 6,
    Type7 = 7,
}

internal enum ToolMode : int {
    Mode0 = 0,
    Mode1 = 1,
    Mode2 = 2,
    Mode3 = 3,
    Mode4 = 4,
}

internal enum ScaleMode : int {
    Mode0 = 0,
    Mode1 = 1,
    Mode2 = 2,
}

internal enum ElementKind : sbyte {
    Element0 = 0,
    Element1 = 1,
    Element2 = 2,
    Element3 = 3,
    Element4 = 4,
    Element5 = 5,
    Element6 = 6,
    Element7 = 7,
    Element8 = 8,
    Element9 = 9,
    Element10 = 10,
    Element11 = 11,
    Element12 = 12,
    Element13 = 13,
    Element14 = 14,
}

internal enum DrawOrder : sbyte {
    Order0 = 0,
    Order1 = 1,
    Order2 = 2,
    Order3 = 3,
    Order4 = 4,
    Order5 = 5,
}

internal enum BorderSide : int {
    Side0 = 0,
    Side1 = 1,
    Side2 = 2,
    Side3 = 3,
    Side4 = 4,
    Side5 = 5,
    Side6 = 6,
    Side7 = 7,
    Side8 = 8,
    Side9 = 9,
    Side10 = 10,
    Side11 = 11,
    Side12 = 12,
    Side13 = 13,
    Side14 = 14,
    Side15 = 15,
    Side16 = 16,
}

internal enum SearchScope : int {
    Scope0 = 0,
    Scope1 = 1,
    Scope2 = 2,
    Scope3 = 3,
}

/// <summary>
/// Only 1, 3 and 20 have names. default(RetryPolicy2) is 0, which is not one of them.
/// </summary>
internal enum RetryPolicy2 : int {
    Value1 = 1,
    Value3 = 3,
    Value20 = 20,
}

/// <summary>
/// Numbering starts at 1, so a zero-initialized field holds no named group.
/// </summary>
internal enum AxisGroup : int {
    Group1 = 1,
    Group2 = 2,
    // The chart renderer names the two groups Primary and Secondary (some files primaryAxis and secondaryAxis).
    Primary = Group1,
    Secondary = Group2,
    primaryAxis = Group1,
    secondaryAxis = Group2,
    Horizontal = 3,
}

/// <summary>
/// There are 65 members, 0..64, stored as sbyte. The type has room up to 127; a member above that
/// will not compile.
/// </summary>
internal enum CharacterClass : sbyte {
    Class0 = 0,
    Class1 = 1,
    Class2 = 2,
    Class3 = 3,
    Class4 = 4,
    Class5 = 5,
    Class6 = 6,
    Class7 = 7,
    Class8 = 8,
    Class9 = 9,
    Class10 = 10,
    Class11 = 11,
    Class12 = 12,
    Class13 = 13,
    Class14 = 14,
    Class15 = 15,
    Class16 = 16,
    Class17 = 17,
    Class18 = 18,
    Class19 = 19,
    Class20 = 20,
    Class21 = 21,
    Class22 = 22,
    Class23 = 23,
    Class24 = 24,
    Class25 = 25,
    Class26 = 26,
    Class27 = 27,
    Class28 = 28,
    Class29 = 29,
    Class30 = 30,
    Class31 = 31,
    Class32 = 32,
    Class33 = 33,
    Class34 = 34,
    Class35 = 35,
    Class36 = 36,
    Class37 = 37,
    Class38 = 38,
    Class39 = 39,
    Class40 = 40,
    Class41 = 41,
    Class42 = 42,
    Class43 = 43,
    Class44 = 44,
    Class45 = 45,
    Class46 = 46,
    Class47 = 47,
    Class48 = 48,
    Class49 = 49,
    Class50 = 50,
    Class51 = 51,
    Class52 = 52,
    Class53 = 53,
    Class54 = 54,
    Class55 = 55,
    Class56 = 56,
    Class57 = 57,
    Class58 = 58,
    Class59 = 59,
    Class60 = 60,
    Class61 = 61,
    Class62 = 62,
    Class63 = 63,
    Class64 = 64,
}

/// <summary>
/// Members are declared out of numeric order and each has an explicit value. Moving a declaration
/// changes nothing, but editing a number changes what every int cast maps to. The 1200s run from
/// 1200 to 1228 without a gap, while 2601..2604 are followed directly by 2608.
/// </summary>
internal enum Address : int {
    /// <summary>
    /// Enum.GetValues sorts by unsigned magnitude, so -1 (0xFFFFFFFF) puts None last, after
    /// Code2700. Code0 is a separate named value and is what a zero-initialized field holds.
    /// </summary>
    None = -1,
    Code1203 = 1203,
    Code1200 = 1200,
    Code1202 = 1202,
    Code1201 = 1201,
    Code1206 = 1206,
    Code1207 = 1207,
    Code1204 = 1204,
    Code1205 = 1205,
    Code200 = 200,
    Code201 = 201,
    Code1101 = 1101,
    Code1100 = 1100,
    Code1700 = 1700,
    Code0 = 0,
    Code300 = 300,
    Code301 = 301,
    Code1900 = 1900,
    Code800 = 800,
    Code801 = 801,
    Code906 = 906,
    Code904 = 904,
    Code907 = 907,
    Code905 = 905,
    Code1400 = 1400,
    Code1401 = 1401,
    Code1402 = 1402,
    Code1215 = 1215,
    Code1212 = 1212,
    Code1214 = 1214,
    Code1213 = 1213,
    Code2700 = 2700,
    Code1301 = 1301,
    Code1300 = 1300,
    Code1303 = 1303,
    Code1302 = 1302,
    Code1003 = 1003,
    Code1000 = 1000,
    Code1002 = 1002,
    Code1001 = 1001,
    Code500 = 500,
    Code1209 = 1209,
    Code1208 = 1208,
    Code1210 = 1210,
    Code1211 = 1211,
    Code100 = 100,
    Code101 = 101,
    Code2601 = 2601,
    Code2602 = 2602,
    Code2603 = 2603,
    Code2604 = 2604,
    Code2608 = 2608,
    Code1227 = 1227,
    Code1222 = 1222,
    Code1224 = 1224,
    Code1223 = 1223,
    Code1226 = 1226,
    Code1225 = 1225,
    Code1228 = 1228,
    Code1217 = 1217,
    Code1220 = 1220,
    Code1216 = 1216,
    Code1219 = 1219,
    Code1221 = 1221,
    Code1218 = 1218,
}

/// <summary>
/// This is not System.Drawing.Imaging.PixelFormat. Its values are 0..40, while most GDI+ pixel
/// format constants are far larger, so converting between the two needs an explicit mapping, not a
/// cast.
/// </summary>
internal enum PixelFormat : int {
    Format0 = 0,
    Format1 = 1,
    Format2 = 2,
    Format3 = 3,
    Format4 = 4,
    Format5 = 5,
    Format6 = 6,
    Format7 = 7,
    Format8 = 8,
    Format9 = 9,
    Format10 = 10,
    Format11 = 11,
    Format12 = 12,
    Format13 = 13,
    Format14 = 14,
    Format15 = 15,
    Format16 = 16,
    Format17 = 17,
    Format18 = 18,
    Format19 = 19,
    Format20 = 20,
    Format21 = 21,
    Format22 = 22,
    Format23 = 23,
    Format24 = 24,
    Format25 = 25,
    Format26 = 26,
    Format27 = 27,
    Format28 = 28,
    Format29 = 29,
    Format30 = 30,
    Format31 = 31,
    Format32 = 32,
    Format33 = 33,
    Format34 = 34,
    Format35 = 35,
    Format36 = 36,
    Format37 = 37,
    Format38 = 38,
    Format39 = 39,
    Format40 = 40,
}

internal enum StorageMode : int {
    Mode0 = 0,
    Mode1 = 1,
    Mode2 = 2,
    Mode3 = 3,
}

internal enum MarkerStyle2 : int {
    Style0 = 0,
    Style1 = 1,
}

/// <summary>
/// No member has the value 2, so a cast from 2 gives an unnamed value.
/// </summary>
internal enum ThemeVariant : int {
    Variant0 = 0,
    Variant1 = 1,
    Variant3 = 3,
    Variant4 = 4,
}

internal enum BarType : int {
    Bar0 = 0,
    Bar1 = 1,
    Bar2 = 2,
    Bar3 = 3,
    Bar4 = 4,
    Bar5 = 5,
}

/// <summary>
/// This is a tri-state with Unset at -1. default(OnOffValue) is Off, not Unset, so a field that
/// must start unset needs an explicit initializer.
/// </summary>
internal enum OnOffValue : sbyte {
    Unset = -1,
    Off = 0,
    On = 1,
}

internal enum TextAlignment : int {
    Alignment0 = 0,
    Alignment1 = 1,
    Alignment2 = 2,
    Alignment3 = 3,
    Alignment4 = 4,
    Alignment5 = 5,
    Alignment6 = 6,
    Alignment7 = 7,
    Alignment8 = 8,
    Alignment9 = 9,
    // The names the chart renderer's files use. Center is 1: TextMeasurer3.tsv is passed (TextAlignment)1 twice where
    // the other measuring calls pass Center twice. Near, Middle and Far are Left, Center and Right (TextMeasurer maps
    // Left and Top to the near side, Right and Bottom to the far side).
    Left = 0,
    Near = Left,
    Center = 1,
    Middle = Center,
    Right = 2,
    Far = Right,
    Top = 3,
    Bottom = 4,
    Justify = 5,
    Default = 6,
    Distributed = 7,
}

internal enum CacheMode : sbyte {
    Mode0 = 0,
    Mode1 = 1,
    Mode2 = 2,
}

internal enum SelectionState : int {
    State0 = 0,
    State1 = 1,
    State2 = 2,
}

internal enum EndLengthKind : int {
    Length0 = 0,
    Length1 = 1,
    Length2 = 2,
}

internal enum ShapeKind : int {
    Kind0 = 0,
    Kind1 = 1,
    Kind2 = 2,
    Kind3 = 3,
    ShapeKind0 = 0,
    ShapeKind1 = 1
}

internal enum RowState : sbyte {
    State0 = 0,
    State1 = 1,
    State2 = 2,
    State3 = 3,
}

internal enum ItemKind : int {
    Kind0 = 0,
    Kind1 = 1,
    Kind2 = 2,
    Kind3 = 3,
    Kind4 = 4,
    Kind5 = 5,
    Kind6 = 6,
    Kind7 = 7,
    Kind8 = 8,
    Kind9 = 9,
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
    Value12 = 12,
    Value13 = 13,
    Value14 = 14,
    Value15 = 15,
    Value16 = 16,
    Value17 = 17,
    Value18 = 18,
    Value19 = 19,
    Value20 = 20,
    Value21 = 21,
    Value22 = 22,
    Value23 = 23,
    Value24 = 24,
    Value25 = 25,
    Value26 = 26,
    Value27 = 27
}

/// <summary>
/// None is -1 and the real members run 0..63, 64 in all. A valid property is therefore any value in
/// 0..63, and None is the only negative one.
/// </summary>
internal enum ShapeProperty : int {
    None = -1,
    Property0 = 0,
    Property1 = 1,
    Property2 = 2,
    Property3 = 3,
    Property4 = 4,
    Property5 = 5,
    Property6 = 6,
    Property7 = 7,
    Property8 = 8,
    Property9 = 9,
    Property10 = 10,
    Property11 = 11,
    Property12 = 12,
    Property13 = 13,
    Property14 = 14,
    Property15 = 15,
    Property16 = 16,
    Property17 = 17,
    Property18 = 18,
    Property19 = 19,
    Property20 = 20,
    Property21 = 21,
    Property22 = 22,
    Property23 = 23,
    Property24 = 24,
    Property25 = 25,
    Property26 = 26,
    Property27 = 27,
    Property28 = 28,
    Property29 = 29,
    Property30 = 30,
    Property31 = 31,
    Property32 = 32,
    Property33 = 33,
    Property34 = 34,
    Property35 = 35,
    Property36 = 36,
    Property37 = 37,
    Property38 = 38,
    Property39 = 39,
    Property40 = 40,
    Property41 = 41,
    Property42 = 42,
    Property43 = 43,
    Property44 = 44,
    Property45 = 45,
    Property46 = 46,
    Property47 = 47,
    Property48 = 48,
    Property49 = 49,
    Property50 = 50,
    Property51 = 51,
    Property52 = 52,
    Property53 = 53,
    Property54 = 54,
    Property55 = 55,
    Property56 = 56,
    Property57 = 57,
    Property58 = 58,
    Property59 = 59,
    Property60 = 60,
    Property61 = 61,
    Property62 = 62,
    Property63 = 63,
    // The SmartArt constraint kinds that the layout algorithms name, by their order in the layout definition's
    // constraint types (alignOff, begMarg, bendDist, begPad, b, ...); some carry two names.
    ChildOffset = 0,
    Distance = 2,
    BeginPadding = 3,
    PaddingStart = 3,
    Bottom = 4,
    BottomMargin = 5,
    MarginBottom = 5,
    BottomOffset = 6,
    CenterX = 7,
    CenterXOffset = 8,
    CenterY = 9,
    CenterYOffset = 10,
    ConnectorDistance = 11,
    Diameter = 12,
    EndPadding = 14,
    PaddingEnd = 14,
    Height = 15,
    HeightOffset = 17,
    Left = 18,
    LeftMargin = 19,
    MarginLeft = 19,
    LeftOffset = 20,
    Right = 21,
    RightMargin = 22,
    MarginRight = 22,
    RightOffset = 23,
    PrimaryFontSize = 24,
    SecondaryFontSize = 26,
    SiblingSpacing = 27,
    SecondarySiblingSpacing = 28,
    Spacing = 29,
    NodeSpacing = 29,
    StemThickness = 30,
    Top = 31,
    TopMargin = 32,
    MarginTop = 32,
    TopOffset = 33,
    // The snake layout's stagger and the scale it records, kept in user-defined kinds.
    Stagger = 34,
    ScaleX = 35,
    ScaleY = 36,
    Width = 60,
    WidthOffset = 62,
    // Shape3 (another version of this layout node, whose readable twin is ChartNode2) names this enum Axis
    // (GlobalUsings.cs) and some kinds by other names: the rule kind its Arrange evens out, the height, the
    // centres, bottom and top of its edge cases, the offsets it scales with the size, the font sizes, and no kind.
    ᜈ = 11,
    ᜐ = 15,
    ᜉ = 7,
    ᜋ = 9,
    ᜂ = 4,
    ᜡ = 31,
    ᝀ = 62,
    ContentHeight = 17,
    TextScale = 24,
    TextSpacing = 26,
    Offset = -1,
}

internal enum ShadowStyle : sbyte {
    Style0 = 0,
    Style1 = 1,
    Style2 = 2,
}

internal enum ItemState : int {
    State0 = 0,
    State1 = 1,
    State2 = 2,
    State3 = 3,
    State4 = 4,
}

internal enum CapKind : int {
    Cap0 = 0,
    Cap1 = 1,
    Cap2 = 2,
    Cap3 = 3,
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
    Value3 = 3,
    Value4 = 4,
    Value5 = 5,
    Value6 = 6,
    Value7 = 7
}

/// <summary>
/// The -1/0/1 layout is the same as ShapeOrientation, so a Math.Sign result casts directly. The
/// default value is Zero.
/// </summary>
internal enum ResultCode : sbyte {
    Negative = -1,
    Zero = 0,
    Positive = 1,
}

/// <summary>
/// The -1/0/1 layout is the same as ShapeOrientation. default(MotionKind) is Zero.
/// </summary>
internal enum MotionKind : sbyte {
    Negative = -1,
    Zero = 0,
    Positive = 1,
}

internal enum ResizeMode : int {
    Mode0 = 0,
    Mode1 = 1,
    Mode2 = 2,
}

/// <summary>
/// Declared out of order. The named values are 0, 1, 5..9, 11..16, 20, 21 and 255; 2..4, 10 and
/// 17..19 have no name. Enum.GetValues still returns them in ascending order.
/// </summary>
internal enum MessageId : int {
    Message1 = 1,
    Message6 = 6,
    Message7 = 7,
    Message8 = 8,
    Message9 = 9,
    Message11 = 11,
    Message12 = 12,
    Message13 = 13,
    Message14 = 14,
    Message5 = 5,
    Message15 = 15,
    Message16 = 16,
    Message0 = 0,
    Message255 = 255,
    Message20 = 20,
    Message21 = 21,
}

internal enum ClipMode : sbyte {
    Mode0 = 0,
    Mode1 = 1,
    Mode2 = 2,
    Mode3 = 3,
    Mode4 = 4,
}

internal enum ReportSection : int {
    Section0 = 0,
    Section1 = 1,
    Section2 = 2,
    Section3 = 3,
}

/// <summary>
/// None (-1) lies outside 0..2, so a check for a real step can test &gt;= 0.
/// </summary>
internal enum StepResult : int {
    None = -1,
    Step0 = 0,
    Step1 = 1,
    Step2 = 2,
}

internal enum TextRole : int {
    Role0 = 0,
    Role1 = 1,
    Role2 = 2,
    Role3 = 3,
    Role4 = 4,
}

internal enum ImageScale : sbyte {
    Scale0 = 0,
    Scale1 = 1,
    Scale2 = 2,
    Scale3 = 3,
}

internal enum TableCell : int {
    Cell0 = 0,
    Cell1 = 1,
    Cell2 = 2,
    Cell3 = 3,
    Cell4 = 4,
    Cell5 = 5,
}

internal enum GeometryProperty : int {
    Property0 = 0,
    Property1 = 1,
    Property2 = 2,
    Property3 = 3,
    Property4 = 4,
    Property5 = 5,
    Property6 = 6,
    Property7 = 7,
    Property8 = 8,
    Property9 = 9,
    Property10 = 10,
    Property11 = 11,
    Property12 = 12,
    Property13 = 13,
    Property14 = 14,
}

internal enum RotationMode : sbyte {
    Mode0 = 0,
    Mode1 = 1,
    Mode2 = 2,
    Mode3 = 3,
}

/// <summary>
/// The -1/0/1 layout is the same as ShapeOrientation. default(SignedLevel2) is Zero.
/// </summary>
internal enum SignedLevel2 : sbyte {
    Negative = -1,
    Zero = 0,
    Positive = 1,
}

internal enum ShapeKind2 : int {
    Kind0 = 0,
    Kind1 = 1,
    Kind2 = 2,
    Kind3 = 3,
    Kind4 = 4,
    Kind5 = 5,
    Kind6 = 6,
    Kind7 = 7,
    Kind8 = 8,
    Kind9 = 9,
    Kind10 = 10,
    Kind11 = 11,
    Kind12 = 12,
    Kind13 = 13,
    Kind14 = 14,
    Kind15 = 15,
    Kind16 = 16,
    Kind17 = 17,
    Kind18 = 18,
    Kind19 = 19,
    Kind20 = 20,
    Kind21 = 21,
    Kind22 = 22,
    Kind23 = 23,
    Kind24 = 24,
    Kind25 = 25,
    Kind26 = 26,
    Kind27 = 27,
    Kind28 = 28,
    Kind29 = 29,
    Kind30 = 30,
    Kind31 = 31,
    Kind32 = 32,
    Kind33 = 33,
    Kind34 = 34,
    Kind35 = 35,
    Kind36 = 36,
    Kind37 = 37,
    Kind38 = 38,
    Kind39 = 39,
    Kind40 = 40,
    Kind41 = 41,
}

/// <summary>
/// Values jump from 4 to 99. Any &lt; or &gt; comparison on this type treats Version99 as above
/// every other member.
/// </summary>
internal enum ProtocolVersion : int {
    Version0 = 0,
    Version1 = 1,
    Version2 = 2,
    Version3 = 3,
    Version4 = 4,
    Version99 = 99,
}

internal enum SoundEffect : int {
    Effect0 = 0,
    Effect1 = 1,
    Effect2 = 2,
    Effect3 = 3,
    Effect4 = 4,
    Effect5 = 5,
    Effect6 = 6,
    Effect7 = 7,
    Effect8 = 8,
    Effect9 = 9,
    Effect10 = 10,
    Effect11 = 11,
    Effect12 = 12,
}

internal enum ToggleState3 : int {
    State0 = 0,
    State1 = 1,
}

/// <summary>
/// 8 follows 2 directly, so 3..7 are unnamed values.
/// </summary>
internal enum BufferMode : int {
    Mode0 = 0,
    Mode1 = 1,
    Mode2 = 2,
    Mode8 = 8,
}

internal enum SpeedLevel : sbyte {
    Level0 = 0,
    Level1 = 1,
    Level2 = 2,
}

internal enum FilterKind : sbyte {
    Filter0 = 0,
    Filter1 = 1,
    Filter2 = 2,
}

internal enum ErrorCategory : int {
    Category0 = 0,
    Category1 = 1,
    Category2 = 2,
    Category3 = 3,
    Category4 = 4,
    Category5 = 5,
    Category6 = 6,
    Category7 = 7,
    Category8 = 8,
    Category9 = 9,
}

internal enum ConnectorType : byte { Connector0, Connector1, Connector2, Connector3, Connector4, Connector5, /* the names the code gives the path commands (close moveTo lnTo arcTo quadBezTo cubicBezTo), in the schema's order */ Close = 0, End = 0, MoveTo = 1, Line = 1, LineTo = 2, ArcTo = 3, QuadBezierTo = 4, QuadTo = 4, CubicBezierTo = 5, /* the hidden names of the effect presets (EffectPresetOne3, ...), read from the points each takes */ f = 1, b = 2, c = 3, d = 5 }

/// <summary>
/// The base is byte, so each value fits in one unsigned byte of 0 to 255.
/// </summary>
internal enum CodeKind : byte
{
    CodeKind0 = 0,
    CodeKind1 = 1,
    CodeKind2 = 2,
    CodeKind3 = 3,
    CodeKind4 = 4,
    CodeKind5 = 5,
    // the names the code gives the path fill modes (none norm lighten lightenLess darken darkenLess), in the schema's order
    None = 0,
    Normal = 1,
    Norm = 1,
    Lighten = 2,
    LightenLess = 3,
    Darken = 4,
    DarkenLess = 5,
    // The four presets that name it have one path, which they fill and stroke: the normal fill.
    StretchToRight = 1
}

// Enums written from their callers. The names a value list reads them by are hidden,
// so the members carry the index their converters give (Kind0, Kind1, ...) and the names the callers use.

/// <summary>A text warp preset (prstTxWarp): the 41 presets in the order of ShapeSettings2's name list; UnDefined when
/// the element is absent, Custom for a warp that has no preset name (writing it is refused).</summary>
internal enum TextShapeType : int {
    UnDefined = -1,
    None = 0,
    Custom = 41,
}

/// <summary>A time node's type (p:cTn nodeType), read by MapKindConverter's nine names in the schema's order; the
/// names are the ones AnimationTimingBuilder uses (the ninth, the timing root, has no caller).</summary>
internal enum MapKind : int {
    ClickEffect, WithEffect, AfterEffect, MainSequence, InteractiveSequence, ClickParallel, WithGroup, AfterGroup, Kind8,
}

/// <summary>The kind CodeConverter reads by its two names.</summary>
internal enum TextKind : int {
    Kind0, Kind1,
}

/// <summary>ScaleOption's three values; zne (index 2) is its default.</summary>
internal enum ScaleKind : int {
    Kind0 = 0, Kind1 = 1, zne = 2,
}

/// <summary>DirectionOption's three values; znl (index 2) is its default.</summary>
internal enum EffectKind6 : int {
    Kind0 = 0, Kind1 = 1, znl = 2,
}

/// <summary>SchemeSerializer's value; Zero is its default.</summary>
internal enum ValueKind2 : int {
    Zero = 0,
}

/// <summary>ReferenceElement2's kind, read by its two names.</summary>
internal enum ReferenceKind : int {
    Kind0, Kind1,
}

/// <summary>ColorStyleSerializer's mode: Default when the attribute holds its default text, else Custom.</summary>
internal enum DocumentMode : int {
    Default, Custom,
}

/// <summary>An attribute that is on or off.</summary>
internal enum AttributeMode : int {
    Off, On,
}

/// <summary>The point types of a GraphicsPath (PathTypes): start, line, cubic Bezier point, and the flag that closes the figure.</summary>
[Flags]
internal enum PathPointKind : byte {
    ᜀ = 0,
    ᜁ = 1,
    ᜂ = 3,
    ᜅ = 0x80,
}

/// <summary>A connection site: the first three by index, Unknown for any other (KindConverter's names give -1 for an unknown text).</summary>
internal enum ConnectionSiteKind : sbyte {
    Unknown = -1, First = 0, Second = 1, Third = 2,
}

/// <summary>A time node's type: its stored value less one (0..8), NotDefined when absent; the names are the ones
/// AnimationConverter uses, in the order of MapKind (the same nine types).</summary>
internal enum AnimationKind : int {
    NotDefined = -1,
    ClickEffect, WithEffect, AfterEffect, MainSequence, InteractiveSequence, ClickParagraph, WithGroup, AfterGroup, Kind8,
}

/// <summary>The values TriStateValueConverter reads by its three names (-1 for an unknown text).</summary>
internal enum TriStateValue : int {
    Kind0, Kind1, Kind2,
}

/// <summary>The values DualStateValueConverter reads by its two names.</summary>
internal enum DualStateValue : int {
    Kind0, Kind1,
}

/// <summary>The dash styles LineDashConverter reads by its three names.</summary>
internal enum LineDashStyle : int {
    Kind0, Kind1, Kind2,
}

/// <summary>TypedElement's mode, read by its eight names (default 5).</summary>
internal enum ElementType : int {
    Kind0, Kind1, Kind2, Kind3, Kind4, Kind5, Kind6, Kind7,
}

/// <summary>SettingsElement's kind, read by its four names.</summary>
internal enum ElementKind3 : int {
    Kind0, Kind1, Kind2, Kind3,
}

/// <summary>The alignment ShapeElement and AnimationEffectElement2 read by name (default 1).</summary>
internal enum AlignmentKind3 : int {
    Kind0, Kind1, Kind2, Kind3,
}

/// <summary>ColorAttributeElement's alignment, read by its six names.</summary>
internal enum AlignmentKind4 : sbyte {
    Kind0, Kind1, Kind2, Kind3, Kind4, Kind5,
}

/// <summary>EnumValueSerializer's alignment, read by its three names.</summary>
internal enum TextAlignmentType2 : int {
    Kind0, Kind1, Kind2,
}

/// <summary>MotionEffectElement's origin and mode values (default 0).</summary>
internal enum OriginKind : int {
    Kind0 = 0,
}

/// <summary>A date field's format (its style code 0..13, ListSyncer); None when the field has no parameters or its code is
/// out of range.</summary>
internal enum Alignment3 : int {
    None = -1,
    Format0, Format1, Format2, Format3, Format4, Format5, Format6, Format7, Format8, Format9, Format10, Format11, Format12, Format13,
}

/// <summary>ShapeAttributes' alignment, fill mode, line style and cap values, each read by index from its name list.</summary>
internal enum AlignType : int { Kind0 = 0 }
internal enum FillType2 : int { Kind0 = 0 }
internal enum LineType : int { Kind0 = 0 }
internal enum MeasureKind : int { Kind0 = 0 }

/// <summary>A color list's method (ColorListEffect): the three values its attribute names.</summary>
internal enum ColorListState : int { First, Second, Third }

/// <summary>A color list's fill mode (ColorListEffect): the value its attribute names, or the other.</summary>
internal enum FillFlag : int { First, Second }

/// <summary>TimingElement's direction, read by index from its name list.</summary>
internal enum Direction3 : int { Kind0 = 0 }

/// <summary>FormulaXmlElement's function set, format and scope values, each read by index from its name list.</summary>
internal enum CodeKind2 : sbyte { Kind0 = 0 }
internal enum FormatKind : sbyte { Kind0 = 0 }
internal enum ScopeKind : sbyte { Kind0 = 0 }

/// <summary>EffectOptions' values: each is the index of an element's local name in its list, -1 when absent.</summary>
internal enum ContainerKind : sbyte { Kind0 = 0 }
internal enum EffectKind5 : sbyte { Kind0 = 0 }
internal enum SpeedKind : sbyte { Kind0 = 0 }
internal enum TimingKind : sbyte { Kind0 = 0 }

/// <summary>A time condition's target element (EffectOptions: the index of the target's local name among the schema's
/// sldTgt, sndTgt, spTgt, inkTgt), None when it has none; AudioShape and AnimationTimingNode name Slide and Shape.</summary>
internal enum TargetKind : sbyte { None = -1, Slide = 0, Shape = 2 }

/// <summary>A time condition's trigger event (SpreadsheetAttributes reads it by its 11 names, the schema's onBegin .. onStopAudio),
/// None when absent; AudioShape names the last three.</summary>
internal enum EffectKind4 : int { None = -1, OnNext = 8, OnPrevious = 9, OnStopAudio = 10 }

/// <summary>A line end's type in the order of the DrawingML values (none, triangle, stealth, diamond, oval, arrow); the
/// names are the ones IShapeProperties' users give.</summary>
internal enum EndKind : int { None, Triangle, Stealth, Diamond, Oval, Arrow }

/// <summary>How a picture that a text's HTML export writes is referred to (IDataSource.Write, kept per picture by
/// ReferenceIndexTable): None writes no picture, Linked reads its address back from the data source, Embedded writes
/// its bytes into the page.</summary>
internal enum ImageRelation : int { None, Embedded, Linked }

/// <summary>A colour's contrast rule (ContrastColor.ResolveDisplayColor): the two automatic rules become darken or
/// lighten by the base colour's brightness; the others give a fixed colour, the base colour, or a shade of it.</summary>
internal enum ContrastMode : int { Auto, AutoAlt, Transparent, WindowText, Same, Darken, DarkenAlt, Lighten, LightenAlt, BlackOrWhite }

/// <summary>ToggleAttributeSerializer's flag: the two states its attribute's text stands for (names hidden).</summary>
internal enum spr6288 : int { vml, vmm }

/// <summary>TwoStateConverter's value: the index of its text among its two names (names hidden).</summary>
internal enum aos : int { Kind0, Kind1 }

/// <summary>ValueElement2's value: the index of its text among its four names (names hidden; the chart code names the third).</summary>
internal enum spr᩹ : int { ᜀ, ᜁ, ᜂ, ᜃ }

/// <summary>Where a text style takes its font from (FontSettings, TableCellTextStyle): none, its own font (a:font, a
/// LocaleFonts), or a reference to the theme's major/minor font (a:fontRef). TextFrame2 switches on the values 0, 1, 2.</summary>
internal enum ColorSchemeMode : int { None = 0, Font = 1, FontReference = 2, FontRef = FontReference }

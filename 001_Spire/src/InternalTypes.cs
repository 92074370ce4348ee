/*
 * Declares the shared value types: enumerations over int, sbyte and byte, one flags enum, one
 * plain data struct and a color-stop interface. None of it has behavior. Each enum is a set of
 * named integer constants, so a cast from the underlying type lets through any number, including
 * numbers with no name. Many enums give one value several names; those names compare equal, and
 * converting the value back to text yields only one of them. Where an enum has no zero member, or
 * uses -1 as a sentinel, a field that is never assigned holds 0, not that sentinel.
 */
using System;
using System.Drawing;

/// <summary>
/// Numbering starts at 1 and there is no zero member. default(SlotIndex), as found in a new array
/// or an unassigned field, is 0, matches none of the 24 names, and fails Enum.IsDefined.
/// </summary>
internal enum SlotIndex : int
{
    Slot1 = 1,
    Slot2 = 2,
    Slot3 = 3,
    Slot4 = 4,
    Slot5 = 5,
    Slot6 = 6,
    Slot7 = 7,
    Slot8 = 8,
    Slot9 = 9,
    Slot10 = 10,
    Slot11 = 11,
    Slot12 = 12,
    Slot13 = 13,
    Slot14 = 14,
    Slot15 = 15,
    Slot16 = 16,
    Slot17 = 17,
    Slot18 = 18,
    Slot19 = 19,
    Slot20 = 20,
    Slot21 = 21,
    Slot22 = 22,
    Slot23 = 23,
    Slot24 = 24,
}

/// <summary>
/// There are 75 members, 0 through 74, with no gaps. The range check 0 &lt;= n &amp;&amp; n &lt;=
/// 74 alone tells whether an int names a preset.
/// </summary>
internal enum PresetIndex : int
{
    Preset0 = 0,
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
}

/// <summary>
/// The first six members carry their own numbers and are not in ascending order. Code comparing
/// sizes should use the numbers, not declaration order.
/// </summary>
internal enum SizeCode : int
{
    Size534 = 534,
    Size980 = 980,
    Size1346 = 1346,
    Size1760 = 1760,
    Size1130 = 1130,
    Size1960 = 1960,
    /// <summary>
    /// From SizeCode0 on, the numbers equal FontCharset's members one for one, so a cast between
    /// the two enums keeps them; for example (FontCharset)SizeCode.SizeCode204 is Russian.
    /// </summary>
    SizeCode0 = 0,
    SizeCode1 = 1,
    SizeCode2 = 2,
    SizeCode77 = 77,
    SizeCode128 = 128,
    /// <summary>
    /// SizeCode129a and SizeCode129b are both 129. They compare equal, and ToString on 129 returns
    /// only one of the two names.
    /// </summary>
    SizeCode129a = 129,
    SizeCode129b = 129,
    SizeCode130 = 130,
    SizeCode134 = 134,
    SizeCode136 = 136,
    SizeCode161 = 161,
    SizeCode162 = 162,
    SizeCode163 = 163,
    SizeCode177 = 177,
    SizeCode178 = 178,
    SizeCode186 = 186,
    SizeCode204 = 204,
    SizeCode222 = 222,
    SizeCode238 = 238,
    SizeCode255 = 255
}

internal enum EndWidthKind : int
{
    Small = 0,
    Medium = 1,
    Large = 2,
}

internal enum TriMode : int
{
    Mode0 = 0,
    Mode1 = 1,
    Mode2 = 2,
}

/// <summary>
/// FlagByte, SwitchState and BitKind all sit on sbyte with 0 and 1, so a cast from one to another
/// keeps the value.
/// </summary>
internal enum FlagByte : sbyte
{
    Off = 0,
    On = 1,
}

internal enum ChoiceKind : int
{
    Choice0 = 0,
    Choice1 = 1,
    Choice2 = 2,
}

internal enum SwitchState : sbyte
{
    Off = 0,
    On = 1,
}

/// <summary>
/// Level0..Level2 and Value0..Value2 share 0 to 2, so either name parses to the same sbyte, and a
/// switch cannot list both names of one value.
/// </summary>
internal enum LevelKind : sbyte
{
    Level0 = 0,
    Level1 = 1,
    Level2 = 2,
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
    Value3 = 3,
    Value4 = 4,
    // ModeOption's default (the value it reads when the attribute is absent).
    zoh = 4
}

internal enum PointKind : int
{
    MoveTo = 0,
    LineTo = 1,
    CurveTo = 2,
    ArcTo = 3,
    Close = 4,
}

internal enum CategoryKind : sbyte
{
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
    Category10 = 10,
    Category11 = 11,
}

/// <summary>
/// This is a mutable struct, so assigning it or passing it by value copies all twelve doubles, the
/// sbyte and the int. A change made to a copy never reaches the original, and its default has every
/// field zero.
/// </summary>
internal struct GeometryData
{
    internal double Value1;
    internal double Value2;
    internal double Value3;
    internal double Value4;
    internal double Value5;
    internal double Value6;
    internal double Value7;
    internal double Value8;
    internal double Value9;
    internal double Value10;
    internal double Value11;
    internal double Value12;
    internal sbyte Flag;
    internal int Index;
}

/// <summary>
/// The values equal what Math.Sign returns, so (SignKind)Math.Sign(x) maps -3.5 to Negative, 0 to
/// Zero and 7 to Positive.
/// </summary>
internal enum SignKind : sbyte
{
    Negative = -1,
    Zero = 0,
    Positive = 1,
}

internal enum LabelPosition2 : int
{
    BestFit = 0,
    Bottom = 1,
    Center = 2,
    InsideBase = 3,
    InsideEnd = 4,
    Left = 5,
    OutsideEnd = 6,
    Right = 7,
    Top = 8,
    // The names the chart renderer's files use: error-bar value kinds and other label placements.
    FixedValue = 9,
    /// <summary>
    /// FixedValue, Fixed and FIXED are one value, 9, so == treats them alike. ToString on 9 returns
    /// just one of these names, so text written back out can differ from text read in.
    /// </summary>
    Fixed = FixedValue,
    FIXED = FixedValue,
    Percentage = 10,
    StandardDeviation = 11,
    StandardError = 12,
    Custom = 13,
    CUSTOM = Custom,
    Average = 14,
    Averaged = Average,
    AVERAGE = Average,
    Proportional = 15,
    PROPORTIONAL = Proportional,
    Auto = 16,
    AUTO = Auto,
    Manual = 17,
    Sized = 18,
    Default = 19,
    Above = 20,
    Below = 21,
    Outside = 22,
    /// <summary>
    /// InnerEnd and InnerBase are the numbers 4 and 3, not new positions. A switch holding both
    /// InnerEnd and InsideEnd as case labels will not compile.
    /// </summary>
    InnerEnd = InsideEnd,
    InnerBase = InsideBase,
}

internal enum AlignmentKind2 : int
{
    Near = 0,
    Far = 1,
}

/// <summary>
/// System.Drawing.Color is a struct, so the getter returns a copy, and a new color takes effect
/// only through the setter. Position is a float whose range is not set here.
/// </summary>
internal interface ColorStop
{
    Color Color { get; set; }

    float Position { get; set; }
}

internal enum ByteMode : byte
{
    Mode0 = 0,
    Mode1 = 1,
    Mode2 = 2,
}

/// <summary>
/// The values are whole degrees. Any other angle cast to this type, such as 45, gives an unnamed
/// value that Enum.IsDefined rejects.
/// </summary>
internal enum RotationCode : int
{
    None = 0,
    Rotate90 = 90,
    Rotate180 = 180,
    Rotate270 = 270,
}

/// <summary>
/// StepKind0..StepKind4 repeat 0 to 4, so the type has ten distinct values, 0 to 9, under fifteen
/// names.
/// </summary>
internal enum StepKind : int
{
    Step0 = 0,
    Step1 = 1,
    Step2 = 2,
    Step3 = 3,
    Step4 = 4,
    Step5 = 5,
    Step6 = 6,
    Step7 = 7,
    Step8 = 8,
    Step9 = 9,
    StepKind0 = 0,
    StepKind1 = 1,
    StepKind2 = 2,
    StepKind3 = 3,
    StepKind4 = 4
}

internal enum LineKind : int
{
    Single = 0,
    Double = 1,
    Triple = 2,
}

internal enum PlacementKind : int
{
    Placement0 = 0,
    Placement1 = 1,
    Placement2 = 2,
}

internal enum PatternIndex : int
{
    Pattern0 = 0,
    Pattern1 = 1,
    Pattern2 = 2,
    Pattern3 = 3,
    Pattern4 = 4,
    Pattern5 = 5,
    Pattern6 = 6,
    Pattern7 = 7,
    Pattern8 = 8,
    Pattern9 = 9,
    Pattern10 = 10,
    Pattern11 = 11,
    Pattern12 = 12,
    Pattern13 = 13,
    Pattern14 = 14,
    Pattern15 = 15,
    Pattern16 = 16,
    Pattern17 = 17,
    Pattern18 = 18,
    Pattern19 = 19,
    Pattern20 = 20,
}

internal enum SectionKind : int
{
    Section0 = 0,
    Section1 = 1,
    Section2 = 2,
    Section3 = 3,
    Section4 = 4,
    Section5 = 5,
}

/// <summary>
/// Each of 0 and 1 carries three names, so parsing "Yes", "Choice1" or "Value1" gives the same
/// value.
/// </summary>
internal enum BinaryChoice : int
{
    No = 0,
    Yes = 1,
    Choice0 = 0,
    Choice1 = 1,
    Value0 = 0,
    Value1 = 1
}

/// <summary>
/// None is -1, while default(ExitKind) is 0, which is Exit0. A field never assigned therefore reads
/// as Exit0, not None.
/// </summary>
internal enum ExitKind : sbyte
{
    None = -1,
    Exit0 = 0,
    Exit1 = 1,
    Exit2 = 2,
    Exit3 = 3,
    Exit4 = 4,
    Exit5 = 5,
}

internal enum ToggleKind : int
{
    Disabled = 0,
    Enabled = 1,
    Value0 = 0,
    Value1 = 1
}

/// <summary>
/// The numbers match the Windows GDI character-set constants of the same names. Hangul and Hangeul
/// share 129, and every value fits in a byte since the largest is 255.
/// </summary>
internal enum FontCharset : int
{
    Ansi = 0,
    Default = 1,
    Symbol = 2,
    Mac = 77,
    ShiftJis = 128,
    Hangul = 129,
    Hangeul = 129,
    Johab = 130,
    Gb2312 = 134,
    ChineseBig5 = 136,
    Greek = 161,
    Turkish = 162,
    Vietnamese = 163,
    Hebrew = 177,
    Arabic = 178,
    Baltic = 186,
    Russian = 204,
    Thai = 222,
    EastEurope = 238,
    Oem = 255,
}

internal enum StateKind : sbyte
{
    /// <summary>
    /// Unset is -1 but the default is 0, State0, so a value must be set to Unset explicitly.
    /// Value0..Value2 alias State0..State2.
    /// </summary>
    Unset = -1,
    State0 = 0,
    State1 = 1,
    State2 = 2,
    State3 = 3,
    State4 = 4,
    Value0 = 0,
    Value1 = 1,
    Value2 = 2
}

/// <summary>
/// PhaseKind0..PhaseKind2 repeat 0 to 2, leaving six distinct values, 0 to 5.
/// </summary>
internal enum PhaseKind : sbyte
{
    Phase0 = 0,
    Phase1 = 1,
    Phase2 = 2,
    Phase3 = 3,
    Phase4 = 4,
    Phase5 = 5,
    PhaseKind0 = 0,
    PhaseKind1 = 1,
    PhaseKind2 = 2
}

internal enum FormatIndex : int
{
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
}

internal enum ByteCategory : byte
{
    Category0 = 0,
    Category1 = 1,
    Category2 = 2,
    Category3 = 3,
    Category4 = 4,
    Category5 = 5,
    Category6 = 6,
    Category7 = 7,
    Category8 = 8,
}

/// <summary>
/// Each Centered member is its plain counterpart plus 5, for example Bottom 2 gives BottomCentered
/// 7. So value % 5 gives the base and value &gt;= 5 marks centering; Distributed 4 plus 5 gives 9.
/// </summary>
internal enum AnchorCode : int
{
    Top = 0,
    Center = 1,
    Bottom = 2,
    Justified = 3,
    Distributed = 4,
    TopCentered = 5,
    CenterCentered = 6,
    BottomCentered = 7,
    JustifiedCentered = 8,
    DistributedCentered = 9,
}

/// <summary>
/// Only the listed numbers are named. Values such as 3, 4, 7, 8, 12, 14, 24 and 25 fall in gaps,
/// and with no zero member default(AttributeId) is unnamed too.
/// </summary>
internal enum AttributeId : int
{
    Id2 = 2,
    Id5 = 5,
    Id6 = 6,
    Id9 = 9,
    Id10 = 10,
    Id11 = 11,
    Id13 = 13,
    Id15 = 15,
    Id16 = 16,
    Id17 = 17,
    Id18 = 18,
    Id19 = 19,
    Id20 = 20,
    Id21 = 21,
    Id22 = 22,
    Id23 = 23,
    Id26 = 26,
}

/// <summary>
/// Each member is 1 shifted left by its bit number, so members combine with |. Bit0 | Bit3 is 9,
/// which ToString prints as "Bit0, Bit3", and all twelve together make 4095. With no zero member,
/// an empty set prints as "0".
/// </summary>
[Flags]
internal enum FeatureFlags : int
{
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
    Bit10 = 1024,
    Bit11 = 2048,
}

internal enum PriorityKind : int
{
    Priority0 = 0,
    Priority1 = 1,
    Priority2 = 2,
    Priority3 = 3,
    Priority4 = 4,
}

internal enum SmallKind : sbyte
{
    Kind0 = 0,
    Kind1 = 1,
    Kind2 = 2,
    Kind3 = 3,
    Kind4 = 4
}

internal enum CompressionKind : int
{
    None = 0,
    Deflate = 1,
    Lzw = 2,
    RunLength = 3,
    Jpeg = 4,
}

/// <summary>
/// Every member is a multiple of 16, so code &gt;&gt; 4 gives 0 to 5 (Code48 &gt;&gt; 4 is 3), and
/// the low four bits of a named value are zero.
/// </summary>
internal enum NibbleCode : int
{
    Code0 = 0,
    Code16 = 16,
    Code32 = 32,
    Code48 = 48,
    Code64 = 64,
    Code80 = 80,
}

/// <summary>
/// The sixteen entries, 0 to 15, each fit in four bits.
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
}

internal enum Orientation : int
{
    Horizontal = 0,
    Vertical = 1,
    Vertical270 = 2,
    WordArtVertical = 3,
    EastAsianVertical = 4,
}

/// <summary>
/// First and Second alias Value0 and Value1. Value2 has no other name, so it has no named
/// counterpart among First and Second.
/// </summary>
internal enum PairKind : int
{
    First = 0,
    Second = 1,
    Value0 = 0,
    Value1 = 1,
    Value2 = 2
}

internal enum ThreeWay : sbyte
{
    Option0 = 0,
    Option1 = 1,
    Option2 = 2,
}

internal enum Alignment : int
{
    /// <summary>
    /// None is -1 but the default is 0, Left, so an unassigned field reads as Left.
    /// </summary>
    None = -1,
    Left = 0,
    Center = 1,
    Right = 2,
    Justify = 3,
    Distributed = 4,
    JustifyLow = 5,
}

internal enum PeriodIndex : int
{
    Period0 = 0,
    Period1 = 1,
    Period2 = 2,
    Period3 = 3,
    Period4 = 4,
    Period5 = 5,
    Period6 = 6,
    Period7 = 7,
    Period8 = 8,
    Period9 = 9,
    Period10 = 10,
    Period11 = 11,
}

internal enum DualKind : int
{
    Primary = 0,
    Secondary = 1,
}

internal enum LevelCode : int
{
    /// <summary>
    /// None is -1 while the default is Level0, so None must be assigned explicitly.
    /// </summary>
    None = -1,
    Level0 = 0,
    Level1 = 1,
    Level2 = 2,
    Level3 = 3,
    Level4 = 4,
}

internal enum ShapeKind3 : int
{
    // A chart marker's symbol, under the names the chart layouts use, in the order of the schema's marker styles.
    Circle = 0,
    Dash = 1,
    Diamond = 2,
    Dot = 3,
    None = 4,
    Picture = 5,
    Plus = 6,
    Square = 7,
    Star = 8,
    Triangle = 9,
    X = 10,
    Automatic = 11,
    /// <summary>
    /// Kind0..Kind11 are listed out of order, but each equals the Circle..Automatic member with the
    /// same number, as does each of Value0..Value11. Value12..Value16 go past Automatic and carry
    /// no other name.
    /// </summary>
    Kind0 = 0,
    Kind7 = 7,
    Kind10 = 10,
    Kind2 = 2,
    Kind9 = 9,
    Kind1 = 1,
    Kind8 = 8,
    Kind3 = 3,
    Kind6 = 6,
    Kind4 = 4,
    Kind5 = 5,
    Kind11 = 11,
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
    Value16 = 16
}

internal enum GradeKind : int
{
    Grade0 = 0,
    Grade1 = 1,
    Grade2 = 2,
    Grade3 = 3,
    Grade4 = 4,
}

internal enum JustifyKind : sbyte
{
    Left = 0,
    Center = 1,
    Right = 2,
    Justify = 3,
}

internal enum DirectionKind : sbyte
{
    LeftToRight = 0,
    RightToLeft = 1,
}

internal enum TripleKind : int
{
    Kind0 = 0,
    Kind1 = 1,
    Kind2 = 2,
}

/// <summary>
/// Value0..Value7 alias Style0..Style7. Value8 and Value9 go past Style7 with no other name.
/// </summary>
internal enum StyleKind : sbyte
{
    Style0 = 0,
    Style1 = 1,
    Style2 = 2,
    Style3 = 3,
    Style4 = 4,
    Style5 = 5,
    Style6 = 6,
    Style7 = 7,
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
    Value3 = 3,
    Value4 = 4,
    Value5 = 5,
    Value6 = 6,
    Value7 = 7,
    Value8 = 8,
    Value9 = 9
}

internal enum DayIndex : int
{
    Day0 = 0,
    Day1 = 1,
    Day2 = 2,
    Day3 = 3,
    Day4 = 4,
    Day5 = 5,
    Day6 = 6,
}

internal enum NodeType : int
{
    Node0 = 0,
    Node1 = 1,
    Node2 = 2,
    Node3 = 3,
    Node4 = 4,
    Node5 = 5,
    Node6 = 6,
    Node7 = 7,
    Node8 = 8,
    Node9 = 9,
}

internal enum StageKind : sbyte
{
    Stage0 = 0,
    Stage1 = 1,
    Stage2 = 2,
    Stage3 = 3,
    Stage4 = 4,
    Stage5 = 5,
}

internal enum BitKind : sbyte
{
    Zero = 0,
    One = 1,
}

/// <summary>
/// Numbering starts at 1, so the default, 0, matches neither Screen nor Print.
/// </summary>
internal enum RenderMode : int
{
    Screen = 1,
    Print = 2,
}

internal enum TierKind : sbyte
{
    Tier0 = 0,
    Tier1 = 1,
    Tier2 = 2,
    Tier3 = 3,
    Tier4 = 4,
}

internal enum SymbolIndex : int
{
    /// <summary>
    /// Unset is -1 while default(SymbolIndex) is Symbol0. The named symbols run 0 to 61 with no
    /// gaps.
    /// </summary>
    Unset = -1,
    Symbol0 = 0,
    Symbol1 = 1,
    Symbol2 = 2,
    Symbol3 = 3,
    Symbol4 = 4,
    Symbol5 = 5,
    Symbol6 = 6,
    Symbol7 = 7,
    Symbol8 = 8,
    Symbol9 = 9,
    Symbol10 = 10,
    Symbol11 = 11,
    Symbol12 = 12,
    Symbol13 = 13,
    Symbol14 = 14,
    Symbol15 = 15,
    Symbol16 = 16,
    Symbol17 = 17,
    Symbol18 = 18,
    Symbol19 = 19,
    Symbol20 = 20,
    Symbol21 = 21,
    Symbol22 = 22,
    Symbol23 = 23,
    Symbol24 = 24,
    Symbol25 = 25,
    Symbol26 = 26,
    Symbol27 = 27,
    Symbol28 = 28,
    Symbol29 = 29,
    Symbol30 = 30,
    Symbol31 = 31,
    Symbol32 = 32,
    Symbol33 = 33,
    Symbol34 = 34,
    Symbol35 = 35,
    Symbol36 = 36,
    Symbol37 = 37,
    Symbol38 = 38,
    Symbol39 = 39,
    Symbol40 = 40,
    Symbol41 = 41,
    Symbol42 = 42,
    Symbol43 = 43,
    Symbol44 = 44,
    Symbol45 = 45,
    Symbol46 = 46,
    Symbol47 = 47,
    Symbol48 = 48,
    Symbol49 = 49,
    Symbol50 = 50,
    Symbol51 = 51,
    Symbol52 = 52,
    Symbol53 = 53,
    Symbol54 = 54,
    Symbol55 = 55,
    Symbol56 = 56,
    Symbol57 = 57,
    Symbol58 = 58,
    Symbol59 = 59,
    Symbol60 = 60,
    Symbol61 = 61,
}

internal enum RankKind : sbyte
{
    Rank0 = 0,
    Rank1 = 1,
    Rank2 = 2,
    Rank3 = 3,
    Rank4 = 4,
    Rank5 = 5,
    Rank6 = 6,
    Rank7 = 7,
    Rank8 = 8,
}

internal enum QuadrantKind : sbyte
{
    Quadrant0 = 0,
    Quadrant1 = 1,
    Quadrant2 = 2,
    Quadrant3 = 3,
}

internal enum OctetKind : int
{
    Kind0 = 0,
    Kind1 = 1,
    Kind2 = 2,
    Kind3 = 3,
    Kind4 = 4,
    Kind5 = 5,
    Kind6 = 6,
    Kind7 = 7,
}

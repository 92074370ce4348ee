/*
 * Declares internal numeric enums, one struct and four interfaces, with no method bodies or logic.
 * IPresentationSurface is the one type here that links the others: it returns an IColorBox and a
 * NegativeStep value. Most enums number their members in sequence from 0 or -1. Several give more
 * than one name to the same value. Those aliases are interchangeable when parsing or comparing,
 * but converting such a value back to text may yield any of its names.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Uses uint storage and starts at 2, so default(ExtendedCode), an unset field or a cast from 0 or
/// 1 gives a value with no member name, and Enum.IsDefined returns false for it.
/// </summary>
internal enum ExtendedCode : uint
{
    Code2 = 2u,
    Code3 = 3u,
    Code4 = 4u,
    Code5 = 5u,
    Code6 = 6u,
    Code7 = 7u,
    Code8 = 8u,
    Code9 = 9u,
    Code10 = 10u,
    Code11 = 11u,
    Code12 = 12u,
    Code13 = 13u,
    Code14 = 14u,
    Code15 = 15u,
    Code16 = 16u,
    Code17 = 17u,
    Code18 = 18u,
    Code19 = 19u
}

internal enum BinaryToggle
{
    Off = 0,
    On = 1
}

internal enum ThreeStateKind
{
    Unspecified = 0,
    First = 1,
    Second = 2
}

/// <summary>
/// Uses sbyte storage, so values are limited to -128..127. Enum.GetValues sorts members by unsigned
/// magnitude, which puts Minus (-1, stored as 0xFF) after Two rather than first.
/// </summary>
internal enum SignedLevel : sbyte
{
    Minus = -1,
    Zero = 0,
    Plus = 1,
    Two = 2
}

internal enum SignedIndex : sbyte
{
    Minus = -1,
    Zero = 0,
    One = 1,
    Two = 2,
    Three = 3,
    Four = 4,
    Five = 5,
    Six = 6,
    Seven = 7,
    Eight = 8,
    Nine = 9,
    Ten = 10
}

/// <summary>
/// Uses the default int storage, unlike the sbyte and byte enums with similar member counts, so
/// casts from wider integers keep their full value here.
/// </summary>
internal enum ColorMode2
{
    Mode0 = 0,
    Mode1 = 1,
    Mode2 = 2,
    Mode3 = 3
}



internal enum SmallChoice : sbyte
{
    Choice0 = 0,
    Choice1 = 1,
    Choice2 = 2
}

internal enum QuadState
{
    State0 = 0,
    State1 = 1,
    State2 = 2,
    State3 = 3
}

internal enum TriState2
{
    Minus = -1,
    Zero = 0,
    One = 1,
    Two = 2
}

internal enum SignedStep : sbyte
{
    Minus = -1,
    Zero = 0,
    One = 1,
    Two = 2
}

internal enum RoleCode
{
    Role0 = 0,
    Role1 = 1,
    Role2 = 2,
    Role3 = 3,
    Role4 = 4,
    Role5 = 5,
    Role6 = 6,
    Role7 = 7,
    Role8 = 8
}

internal enum SmallMode : sbyte
{
    Mode0 = 0,
    Mode1 = 1,
    Mode2 = 2,
    Mode3 = 3,
    Mode4 = 4
}

internal enum BinaryFlag
{
    Off = 0,
    On = 1
}

internal enum SmallPhase : sbyte
{
    Phase0 = 0,
    Phase1 = 1
}

internal enum RowCode
{
    Code0 = 0,
    Code1 = 1
}

internal enum SmallLevel : sbyte
{
    Level0 = 0,
    Level1 = 1,
    Level2 = 2
}

internal enum ExtendedIndex
{
    Index0 = 0,
    Index1 = 1,
    Index2 = 2,
    Index3 = 3,
    Index4 = 4,
    Index5 = 5,
    Index6 = 6,
    Index7 = 7,
    Index8 = 8,
    Index9 = 9,
    Index10 = 10,
    Index11 = 11,
    Index12 = 12,
    Index13 = 13,
    Index14 = 14,
    Index15 = 15,
    Index16 = 16,
    Index17 = 17,
    Index18 = 18,
    Index19 = 19,
    Index20 = 20,
    Index21 = 21,
    Index22 = 22,
    Index23 = 23
}

internal enum SmallSequence : sbyte
{
    Step0 = 0,
    Step1 = 1,
    Step2 = 2,
    Step3 = 3,
    Step4 = 4
}

internal enum SmallSwitch : sbyte
{
    Off = 0,
    On = 1
}

internal enum SixLevel
{
    Level0 = 0,
    Level1 = 1,
    Level2 = 2,
    Level3 = 3,
    Level4 = 4,
    Level5 = 5
}

internal enum SmallPair : sbyte
{
    Pair0 = 0,
    Pair1 = 1
}

internal enum OctoKind : sbyte
{
    Kind0 = 0,
    Kind1 = 1,
    Kind2 = 2,
    Kind3 = 3,
    Kind4 = 4,
    Kind5 = 5,
    Kind6 = 6,
    Kind7 = 7
}

internal enum StepCode
{
    Minus = -1,
    Zero = 0,
    One = 1,
    Two = 2,
    Three = 3,
    Four = 4,
    Five = 5,
    Six = 6,
    Seven = 7,
    Eight = 8,
    Nine = 9,
    Ten = 10,
    Eleven = 11,
    Twelve = 12,
    Thirteen = 13
}

/// <summary>
/// Members are declared out of numeric order, with values such as 1100 and 1101 listed high before
/// low. Enum.GetValues and other reflection-based listings return them sorted by value, not in
/// declaration order, so code must not rely on position.
/// </summary>
internal enum ElementCode
{
    Code2 = 2,
    Code200 = 200,
    Code201 = 201,
    Code1101 = 1101,
    Code1100 = 1100,
    Code300 = 300,
    Code301 = 301,
    Code2100 = 2100,
    Code2101 = 2101,
    Code400 = 400,
    Code401 = 401,
    Code402 = 402,
    Code403 = 403,
    Code404 = 404,
    Code405 = 405,
    Code406 = 406,
    Code407 = 407,
    Code0 = 0,
    Code1 = 1,
    Code500 = 500,
    Code2300 = 2300,
    Code600 = 600,
    Code2200 = 2200,
    Code2003 = 2003,
    Code2000 = 2000,
    Code2002 = 2002,
    Code2001 = 2001,
    Code800 = 800,
    Code801 = 801,
    Code2700 = 2700,
    Code1700 = 1700,
    Code1800 = 1800,
    Code1301 = 1301,
    Code1300 = 1300,
    Code1303 = 1303,
    Code1302 = 1302,
    Code906 = 906,
    Code904 = 904,
    Code907 = 907,
    Code905 = 905,
    Code703 = 703,
    Code700 = 700,
    Code706 = 706,
    Code704 = 704,
    Code702 = 702,
    Code707 = 707,
    Code705 = 705,
    Code701 = 701,
    Code1900 = 1900,
    Code2601 = 2601,
    Code2602 = 2602,
    Code2603 = 2603,
    Code2604 = 2604,
    Code2608 = 2608,
    Code1003 = 1003,
    Code1000 = 1000,
    Code1002 = 1002,
    Code1001 = 1001,
    Code101 = 101
}

internal enum QuadKind
{
    Kind0 = 0,
    Kind1 = 1,
    Kind2 = 2,
    Kind3 = 3
}

/// <summary>
/// Only GetFill has a setter with a matching name. The other TextAlignment setter, SetAlignment,
/// shares its type with GetBorder. The title, index, colour box, layer and active state are
/// read-only through this interface.
/// </summary>
internal interface IPresentationSurface
{
    IColorBox GetColorBox();
    NegativeStep GetLayer();
    string GetTitle();
    int GetIndex();
    TextAlignment GetBorder();
    void SetAlignment(TextAlignment value);
    TextAlignment GetFill();
    void SetFill(TextAlignment value);
    bool IsActive();
}

internal enum ItemCode
{
    Item0 = 0,
    Item1 = 1,
    Item2 = 2,
    Item3 = 3,
    Item4 = 4,
    Item5 = 5,
    Item6 = 6,
    Item7 = 7,
    Item8 = 8,
    Item9 = 9,
    Item10 = 10,
    Item11 = 11,
    Item12 = 12,
    Item13 = 13,
    Item14 = 14,
    Item15 = 15,
    Item16 = 16,
    Item17 = 17
}

internal enum SmallRank : sbyte
{
    Rank0 = 0,
    Rank1 = 1,
    Rank2 = 2,
    Rank3 = 3
}

internal enum OctoCode : sbyte
{
    Code0 = 0,
    Code1 = 1,
    Code2 = 2,
    Code3 = 3,
    Code4 = 4,
    Code5 = 5,
    Code6 = 6,
    Code7 = 7
}

/// <summary>
/// A [Flags] enum whose members are not all single bits: Flag3 is 1|2 and Flag7 is 1|2|4, while bit
/// 2 and bit 4 have no name of their own. HasFlag(Flag3) is true only when bits 1 and 2 are both
/// set. For example, a value of 3 formats as "Flag3", and a value of 2 formats as the number "2".
/// </summary>
[Flags]
internal enum StyleFlags2
{
    None = 0,
    Flag1 = 1,
    Flag3 = 3,
    Flag7 = 7,
    Flag32 = 32,
    Flag128 = 128
}

/// <summary>
/// Only the height and the selected state can be changed through this interface. X, Y, width and
/// bounds are read-only, and GetBounds is a separate call from the individual coordinate getters.
/// </summary>
internal interface IColorBox
{
    Color GetColor();
    int GetX();
    int GetY();
    int GetWidth();
    void SetHeight(int value);
    int GetHeight();
    Rectangle GetBounds();
    bool IsFilled();
    bool IsOpaque();
    bool IsVisible();
    bool IsEmpty();
    bool IsSelected();
    void SetSelected(bool value);
}

/// <summary>
/// Has no member for 0, so a default or uninitialised TwoWay holds an unnamed value.
/// </summary>
internal enum TwoWay
{
    One = 1,
    Two = 2
}

internal enum SmallTrio
{
    Item0 = 0,
    Item1 = 1,
    Item2 = 2
}

internal enum FiveKind
{
    Kind0 = 0,
    Kind1 = 1,
    Kind2 = 2,
    Kind3 = 3,
    Kind4 = 4
}

internal enum TrioKind
{
    Kind0 = 0,
    Kind1 = 1,
    Kind2 = 2
}

internal enum SmallBand : sbyte
{
    Band0 = 0,
    Band1 = 1,
    Band2 = 2,
    Band3 = 3,
    Band4 = 4
}

/// <summary>
/// The indexer is set-only, so callers can store a number under a string key but cannot read it
/// back through this interface.
/// </summary>
internal interface IKeyedValues
{
    double this[string key] { set; }
}

internal enum SmallAxis : sbyte
{
    Axis0 = 0,
    Axis1 = 1
}

internal enum SparseCode
{
    Code0 = 0,
    Code1 = 1,
    Code7 = 7,
    Code8 = 8,
    Code9 = 9,
    Code10 = 10
}

internal enum SmallTwin : sbyte
{
    Twin0 = 0,
    Twin1 = 1
}

internal enum SmallPick : sbyte
{
    Pick0 = 0,
    Pick1 = 1
}

/// <summary>
/// Alias0 and Code0 share the value 0. Comparisons treat them as equal, and a switch statement
/// cannot use both as case labels.
/// </summary>
internal enum DozenCode
{
    Code0 = 0,
    Alias0 = 0,
    Code1 = 1,
    Code2 = 2,
    Code3 = 3,
    Code4 = 4,
    Code5 = 5,
    Code6 = 6,
    Code7 = 7,
    Code8 = 8,
    Code9 = 9,
    Code10 = 10
}

internal enum QuadPick
{
    Pick0 = 0,
    Pick1 = 1,
    Pick2 = 2,
    Pick3 = 3
}

internal enum SmallOrder : sbyte
{
    Order0 = 0,
    Order1 = 1,
    Order2 = 2,
    Order3 = 3,
    Order4 = 4
}

internal enum QuintCode
{
    Code0 = 0,
    Code1 = 1,
    Code2 = 2,
    Code3 = 3,
    Code4 = 4
}

internal enum SmallStyle : sbyte
{
    Style0 = 0,
    Style1 = 1,
    Style2 = 2,
    Style3 = 3,
    Style4 = 4,
    Style5 = 5
}

/// <summary>
/// A mutable value type: assignment, parameters and collections copy all four ints. Changing a
/// field on a copy leaves the original unchanged, and default(Quad) has all four fields at 0.
/// </summary>
internal struct Quad
{
    internal int First;
    internal int Second;
    internal int Third;
    internal int Fourth;
}

internal enum SmallToggle : sbyte
{
    Off = 0,
    On = 1
}



internal enum QuadLevel
{
    Minus = -1,
    Zero = 0,
    One = 1,
    Two = 2
}

internal enum SignedKind : sbyte
{
    Minus = -1,
    Zero = 0,
    One = 1
}

internal enum SignedMode : sbyte
{
    Minus = -1,
    Zero = 0,
    One = 1,
    Two = 2
}

internal enum SevenCode
{
    Code0 = 0,
    Code1 = 1,
    Code2 = 2,
    Code3 = 3,
    Code4 = 4,
    Code5 = 5,
    Code6 = 6
}

internal enum NineCode
{
    Code0 = 0,
    Code1 = 1,
    Code2 = 2,
    Code3 = 3,
    Code4 = 4,
    Code5 = 5,
    Code6 = 6,
    Code7 = 7,
    Code8 = 8
}

/// <summary>
/// Uses byte storage, so values run 0..255. Each of Kind0..Kind5 has one or more alias names with
/// the same value. For example, MoveTo and Line both equal Kind1, so ToString on such a value may
/// return either name.
/// </summary>
internal enum ByteKind : byte
{
    Kind0 = 0,
    Kind1 = 1,
    Kind2 = 2,
    Kind3 = 3,
    Kind4 = 4,
    Kind5 = 5,
    // the names the code gives the path commands (close moveTo lnTo arcTo quadBezTo cubicBezTo), in the schema's order
    Close = 0,
    End = 0,
    MoveTo = 1,
    Line = 1,
    LineTo = 2,
    ArcTo = 3,
    QuadBezierTo = 4,
    QuadTo = 4,
    CubicBezierTo = 5
}

/// <summary>
/// Every member is negative and none is 0, so a default NegativeCode is an unnamed value.
/// </summary>
internal enum NegativeCode
{
    Code1 = -1,
    Code2 = -2,
    Code3 = -3,
    Code4 = -4
}

internal enum SignedCode : sbyte
{
    Minus = -1,
    Zero = 0,
    One = 1,
    Two = 2,
    Three = 3,
    Four = 4,
    Five = 5,
    Six = 6,
    Seven = 7,
    Eight = 8
}

internal enum SmallTrio2 : sbyte
{
    Item0 = 0,
    Item1 = 1,
    Item2 = 2
}



internal enum BinaryKind
{
    Kind0 = 0,
    Kind1 = 1
}

internal enum QuadChoice
{
    Choice0 = 0,
    Choice1 = 1,
    Choice2 = 2,
    Choice3 = 3
}

/// <summary>
/// The values form groups of three at each multiple of 16 from 0 to 80, with low parts 0, 1 and 2.
/// For example, Flag50 is 48 + 2. Unlike StyleFlags2, this enum has no [Flags] attribute.
/// </summary>
internal enum ExtendedFlag
{
    Flag0 = 0,
    Flag1 = 1,
    Flag2 = 2,
    Flag16 = 16,
    Flag17 = 17,
    Flag18 = 18,
    Flag32 = 32,
    Flag33 = 33,
    Flag34 = 34,
    Flag48 = 48,
    Flag49 = 49,
    Flag50 = 50,
    Flag64 = 64,
    Flag65 = 65,
    Flag66 = 66,
    Flag80 = 80,
    Flag81 = 81,
    Flag82 = 82
}

internal enum SmallQuad
{
    Item0 = 0,
    Item1 = 1,
    Item2 = 2,
    Item3 = 3
}

internal enum BinaryMode
{
    Mode0 = 0,
    Mode1 = 1
}

/// <summary>
/// Days, Months and Years are defined by reference to Index1..Index3, and Day, Month and Year refer
/// to those. Changing an IndexN value therefore moves both of its aliases with it. No member is 0.
/// </summary>
internal enum PairedIndex
{
    Index1 = 1,
    Index2 = 2,
    Index3 = 3,
    // The chart renderer's date-axis time units.
    Days = Index1,
    Months = Index2,
    Years = Index3,
    Day = Days,
    Month = Months,
    Year = Years
}

internal enum SixKind
{
    Kind0 = 0,
    Kind1 = 1,
    Kind2 = 2,
    Kind3 = 3,
    Kind4 = 4,
    Kind5 = 5
}

internal enum SignedPhase
{
    Minus = -1,
    Zero = 0,
    One = 1,
    Two = 2
}

internal enum OctoMode : sbyte
{
    Mode0 = 0,
    Mode1 = 1,
    Mode2 = 2,
    Mode3 = 3,
    Mode4 = 4,
    Mode5 = 5,
    Mode6 = 6,
    Mode7 = 7
}

internal enum SignedTier : sbyte
{
    Minus = -1,
    Zero = 0,
    One = 1
}

internal enum SixAlignment
{
    Align0 = 0,
    Align1 = 1,
    Align2 = 2,
    Align3 = 3,
    Align4 = 4,
    Align5 = 5
}

/// <summary>
/// Holds 0 and negative steps only, and GetLayer returns this type. The values are not evenly
/// spaced: 0, -2, -3, -6, -9, -12.
/// </summary>
internal enum NegativeStep
{
    Zero = 0,
    Minus2 = -2,
    Minus3 = -3,
    Minus6 = -6,
    Minus9 = -9,
    Minus12 = -12
}

internal enum SmallMark
{
    Mark0 = 0,
    Mark1 = 1,
    Mark2 = 2
}

internal partial interface ITextMeasure
{
    /// <summary>
    /// The page unit and the transform each have a getter and a setter, so an implementation can
    /// change them between measurements. Matrix comes from System.Drawing.Drawing2D.
    /// </summary>
    GraphicsUnit GetPageUnit();
    void SetPageUnit(GraphicsUnit value);
    Matrix GetTransform();
    void SetTransform(Matrix value);
    /// <summary>
    /// The parameter lists of this method and of the MeasureString overloads below match those of
    /// System.Drawing.Graphics, so a Graphics-backed implementation can pass arguments straight
    /// through.
    /// </summary>
    Region[] MeasureCharacterRanges(string text, Font font, RectangleF layoutRect, StringFormat format);
    SizeF MeasureString(string text, Font font);
    SizeF MeasureString(string text, Font font, SizeF layoutArea);
    SizeF MeasureString(string text, Font font, int width);
    SizeF MeasureString(string text, Font font, PointF origin, StringFormat format);
    SizeF MeasureString(string text, Font font, SizeF layoutArea, StringFormat format);
    SizeF MeasureString(string text, Font font, int width, StringFormat format);
    /// <summary>
    /// The only overload with out parameters. It reports characters fitted and lines filled for the
    /// given layout area, in addition to the size.
    /// </summary>
    SizeF MeasureString(string text, Font font, SizeF layoutArea, StringFormat format, out int charactersFitted, out int linesFilled);
    void Reset();
    /// <summary>
    /// Takes only a Font, so the line spacing cannot depend on the text or the layout area.
    /// </summary>
    float GetLineSpacing(Font font);
}

internal enum SixStep : sbyte
{
    Step0 = 0,
    Step1 = 1,
    Step2 = 2,
    Step3 = 3,
    Step4 = 4,
    Step5 = 5
}

internal enum SmallBit : sbyte
{
    Bit0 = 0,
    Bit1 = 1
}

/// <summary>
/// Second equals Step1 (1), so a switch cannot list both as cases, and ToString on 1 may give
/// either name.
/// </summary>
internal enum BinaryStep
{
    Step0 = 0,
    Step1 = 1,
    // OptionElement's default (the value it reads when the attribute is absent).
    Second = 1
}

internal enum SmallRoute : sbyte
{
    Route0 = 0,
    Route1 = 1,
    Route2 = 2,
    Route3 = 3
}

internal enum SmallPart : sbyte
{
    Part0 = 0,
    Part1 = 1
}

internal enum BinaryRank
{
    Rank0 = 0,
    Rank1 = 1
}

internal enum SixPhase
{
    Phase0 = 0,
    Phase1 = 1,
    Phase2 = 2,
    Phase3 = 3,
    Phase4 = 4,
    Phase5 = 5
}

/// <summary>
/// Uses byte storage. Code0..Code16 cover 0..16, so a cast from any byte above 16 produces an
/// unnamed value rather than an error.
/// </summary>
internal enum ByteCode : byte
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
    Code14 = 14,
    Code15 = 15,
    Code16 = 16,
    // the names the code gives the 17 guide formula operators (*/ +- +/ ?: abs at2 cat2 cos max min mod pin sat2 sin sqrt tan val), in the schema's order
    MultiplyDivide = 0,
    AddSubtract = 1,
    AddDivide = 2,
    IfElse = 3,
    /// <summary>
    /// IfElse and Conditional are the same value, 3. The aliases below likewise group several names
    /// per value: for example, Mod, Modulus and Modulo all equal 10.
    /// </summary>
    Conditional = 3,
    Abs = 4,
    Absolute = 4,
    ArcTan = 5,
    /// <summary>
    /// ArcTan, ArcTan2 and ArcTangent all equal 5, so Enum.Parse on any of these names returns the
    /// same value.
    /// </summary>
    ArcTan2 = 5,
    ArcTangent = 5,
    CosArcTan = 6,
    Cat2 = 6,
    CosineArcTangent = 6,
    Cos = 7,
    Cosine = 7,
    Max = 8,
    Maximum = 8,
    Min = 9,
    Minimum = 9,
    Mod = 10,
    Modulus = 10,
    Modulo = 10,
    Pin = 11,
    SinArcTan = 12,
    Sat2 = 12,
    SineArcTangent = 12,
    Sin = 13,
    Sine = 13,
    Sqrt = 14,
    SquareRoot = 14,
    Tan = 15,
    Tangent = 15,
    Value = 16,
    Val = 16
}

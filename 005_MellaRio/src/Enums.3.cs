/// <summary>
/// Integer-backed enums, except ShadowStyle, which is byte-backed, naming modes, styles, ranges and
/// codes as plain constants with no behavior. None carries the Flags attribute, so combined values
/// print as numbers rather than as lists of names.
/// </summary>
internal enum BarVariant : int
{
    Plain = 0,
    Variant1 = 1,
    Variant2 = 2,
}

internal enum AlignmentMode4 : int
{
    Left = 0,
    Center = 1,
    Right = 2,
}

/// <summary>
/// Numbering starts at 2, so the default value 0 of an IdRange field matches no member.
/// </summary>
internal enum IdRange : int
{
    First = 2,
    Second = 3,
    Third = 4,
    Fourth = 5,
    Fifth = 6,
    Sixth = 7,
    Seventh = 8,
    Eighth = 9,
    Ninth = 10,
    Tenth = 11,
    Eleventh = 12,
    Twelfth = 13,
    Thirteenth = 14,
    Fourteenth = 15,
    Fifteenth = 16,
}

internal enum WrapLevel : int
{
    None = 0,
    /// <summary>
    /// Default shares the value 0 with None, so the two compare equal and parsing either name gives
    /// the same value; ToString on 0 can return either name.
    /// </summary>
    Default = 0,
    Partial = 1,
    Full = 2,
}

internal enum AlignStyle : int
{
    Style0 = 0,
    Style1 = 1,
    Style2 = 2,
    /// <summary>
    /// Bottom is the only named style, sitting at 3 among the numbered ones, so code that tests for
    /// it cannot rely on the numeric pattern of the other names.
    /// </summary>
    Bottom = 3,
    Style4 = 4,
    Style5 = 5,
}

internal enum GradientKind : int
{
    Linear = 0,
    Radial = 1,
}

internal enum FlagState : int
{
    Off = 0,
    On = 1,
}

internal enum StepKind : int
{
    Step0 = 0,
    Step1 = 1,
    Step2 = 2,
    Step3 = 3,
    Step4 = 4,
    Step5 = 5,
    Step6 = 6,
}

internal enum PatternKind2 : int
{
    Solid = 0,
    Pattern1 = 1,
    Pattern2 = 2,
    Hatched = 3,
}

internal enum ErrorCode2 : int
{
    /// <summary>
    /// Values run from 2 to 19 and then from 1000 to 1014; 0 and everything from 20 to 999 are
    /// unnamed, so a default ErrorCode2 is not a member.
    /// </summary>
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
    Code17 = 17,
    Code18 = 18,
    Code19 = 19,
    Code1000 = 1000,
    Code1001 = 1001,
    Code1002 = 1002,
    Code1003 = 1003,
    Code1004 = 1004,
    Code1005 = 1005,
    Code1006 = 1006,
    Code1007 = 1007,
    Code1008 = 1008,
    Code1009 = 1009,
    Code1010 = 1010,
    Code1011 = 1011,
    Code1012 = 1012,
    Code1013 = 1013,
    Code1014 = 1014,
}

internal enum PrintScope : int
{
    Scope0 = 0,
    Scope1 = 1,
    Scope2 = 2,
    Scope3 = 3,
    Scope4 = 4,
    Scope5 = 5,
    Scope6 = 6,
    Scope7 = 7,
    Scope8 = 8,
    Scope9 = 9,
    Scope10 = 10,
    Scope11 = 11,
    Scope12 = 12,
    Scope13 = 13,
    Scope14 = 14,
    Scope15 = 15,
    Scope16 = 16,
    Scope17 = 17,
    Scope18 = 18,
    Scope19 = 19,
    Scope20 = 20,
    Scope21 = 21,
    Scope22 = 22,
    Scope23 = 23,
    Scope24 = 24,
    Scope25 = 25,
    Scope26 = 26,
    Scope27 = 27,
    Scope28 = 28,
    Scope29 = 29,
}

internal enum BorderStyle4 : int
{
    None = 0,
    Thin = 1,
    Medium = 2,
    Thick = 3,
    Double = 4,
    Hair = 5,
}

/// <summary>
/// The byte backing keeps each value within 0 to 255; casting a larger int to this type keeps only
/// its low byte.
/// </summary>
internal enum ShadowStyle : byte
{
    NoShadow = 0,
    Soft = 1,
    Hard = 2,
    Offset = 3,
    Inner = 4,
    Outer = 5,
}

internal enum LineStyle : int
{
    Hairline = 0,
    Single = 1,
    Double = 2,
    Triple = 3,
    Wavy = 4,
}

internal enum ChartType : int
{
    Unknown = 0,
    Column = 1,
    Bar = 2,
    Line = 3,
    Pie = 4,
    Area = 5,
    Scatter = 6,
    Radar = 7,
    Bubble = 8,
}

internal enum TextDirection2 : int
{
    Horizontal = 0,
    Vertical = 1,
    RotatedUp = 2,
    RotatedDown = 3,
}

internal enum Orientation2 : int
{
    /// <summary>
    /// Numbering starts at 1, so an unset Orientation2 holds 0, which no member names.
    /// </summary>
    Portrait = 1,
    Landscape = 2,
    Rotated = 3,
    Mirrored = 4,
}

internal enum ScaleMode2 : int
{
    Scale0 = 0,
    Scale1 = 1,
    Scale2 = 2,
    Scale3 = 3,
    Scale4 = 4,
    Scale5 = 5,
    Scale6 = 6,
    Scale7 = 7,
    Scale8 = 8,
    Scale9 = 9,
    Scale10 = 10,
    Scale11 = 11,
}

internal enum FillFlags : int
{
    /// <summary>
    /// Each value is a distinct power of two, so members can be combined with bitwise OR and tested
    /// with AND without overlapping.
    /// </summary>
    Flag1 = 1,
    Flag2 = 2,
    Flag4 = 4,
    Flag8 = 8,
    Flag16 = 16,
    Flag32 = 32,
    Flag64 = 64,
    Flag128 = 128,
}

internal enum CellFormat15 : int
{
    General = 0,
    Number = 1,
    Currency = 2,
    Date = 3,
    Time = 4,
    Percent = 5,
    Fraction = 6,
    /// <summary>
    /// Value 7 is skipped between Fraction and Scientific.
    /// </summary>
    Scientific = 8,
    /// <summary>
    /// Custom is 32767, the largest Int16 value, well apart from the small sequential codes.
    /// </summary>
    Custom = 32767,
}

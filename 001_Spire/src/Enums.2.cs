using System;

/// <summary>
/// Members are listed out of numeric order, so reordering them changes nothing. Code that persists
/// or compares these kinds must use the numeric value, never the declaration position.
/// </summary>
internal enum ElementKind2 : int
{
	/// <summary>
	/// -1 sits outside every real kind, so it can mark "no kind" without clashing with a stored
	/// code.
	/// </summary>
	None = -1,
	Kind7 = 7,
	Kind8 = 8,
	Kind4 = 4,
	Kind2 = 2,
	Kind10 = 10,
	Kind5 = 5,
	Kind6 = 6,
	Kind9 = 9,
	Kind11 = 11,
	Kind56 = 56,
	Kind22 = 22,
	Kind16 = 16,
	Kind84 = 84,
	Kind65 = 65,
	Kind96 = 96,
	Kind23 = 23,
	Kind57 = 57,
	Kind95 = 95,
	Kind74 = 74,
	Kind73 = 73,
	Kind183 = 183,
	Kind184 = 184,
	Kind19 = 19,
	Kind185 = 185,
	Kind186 = 186,
	Kind21 = 21,
	Kind85 = 85,
	Kind86 = 86,
	Kind87 = 87,
	Kind88 = 88,
	Kind13 = 13,
	Kind66 = 66,
	Kind68 = 68,
	Kind67 = 67,
	Kind69 = 69,
	Kind70 = 70,
	Kind76 = 76,
	Kind182 = 182,
	Kind91 = 91,
	Kind101 = 101,
	Kind89 = 89,
	Kind90 = 90,
	Kind102 = 102,
	Kind103 = 103,
	Kind104 = 104,
	Kind105 = 105,
	Kind93 = 93,
	Kind94 = 94,
	Kind15 = 15,
	Kind55 = 55,
	Kind78 = 78,
	Kind77 = 77,
	Kind79 = 79,
	Kind80 = 80,
	Kind81 = 81,
	Kind82 = 82,
	Kind83 = 83,
	Kind99 = 99,
	Kind109 = 109,
	Kind176 = 176,
	Kind110 = 110,
	Kind111 = 111,
	Kind112 = 112,
	Kind113 = 113,
	Kind114 = 114,
	Kind115 = 115,
	Kind116 = 116,
	Kind117 = 117,
	Kind118 = 118,
	Kind119 = 119,
	Kind120 = 120,
	Kind177 = 177,
	Kind121 = 121,
	Kind122 = 122,
	Kind123 = 123,
	Kind124 = 124,
	Kind125 = 125,
	Kind126 = 126,
	Kind127 = 127,
	Kind128 = 128,
	Kind130 = 130,
	Kind135 = 135,
	Kind131 = 131,
	Kind132 = 132,
	Kind133 = 133,
	Kind134 = 134,
	Kind71 = 71,
	Kind72 = 72,
	Kind187 = 187,
	Kind12 = 12,
	Kind58 = 58,
	Kind59 = 59,
	Kind92 = 92,
	Kind60 = 60,
	Kind54 = 54,
	Kind53 = 53,
	Kind108 = 108,
	Kind107 = 107,
	Kind97 = 97,
	Kind98 = 98,
	Kind64 = 64,
	Kind188 = 188,
	Kind61 = 61,
	Kind62 = 62,
	Kind63 = 63,
	Kind106 = 106,
	Kind180 = 180,
	Kind47 = 47,
	Kind48 = 48,
	Kind49 = 49,
	Kind179 = 179,
	Kind44 = 44,
	Kind45 = 45,
	Kind46 = 46,
	Kind178 = 178,
	Kind41 = 41,
	Kind42 = 42,
	Kind43 = 43,
	Kind181 = 181,
	Kind50 = 50,
	Kind51 = 51,
	Kind52 = 52,
	Kind189 = 189,
	Kind190 = 190,
	Kind191 = 191,
	Kind192 = 192,
	Kind194 = 194,
	Kind193 = 193,
	Kind196 = 196,
	Kind195 = 195,
	Kind197 = 197,
	Kind198 = 198,
	Kind199 = 199,
	Kind200 = 200,
	Kind17 = 17,
	Kind100 = 100,
	Kind32 = 32,
	Kind33 = 33,
	Kind34 = 34,
	Kind35 = 35,
	Kind36 = 36,
	Kind37 = 37,
	Kind38 = 38,
	Kind39 = 39,
	Kind40 = 40,
}

/// <summary>
/// The int values are the stored form, so existing members must keep their numbers.
/// </summary>
internal enum BlendMode : int
{
	Normal = 0,
	Multiply = 1,
	Screen = 2,
	Overlay = 3,
}

internal enum FillKind3 : int
{
	None = 0,
	Solid = 1,
	Gradient = 2,
	Pattern = 3,
	// The tick-mark kinds the chart renderer compares against.
	Cross = 4,
	Inside = 5,
	Outside = 6,
	// The renderer's files also name this enum LayoutMode and Alignment6 (GlobalUsings.Chart.cs). In and Out are the
	// inside and outside marks; const_0..const_3 are the four marks in the schema's order (cross, in, none, out), as
	// LayoutEngine's tick drawing switches on them (const_0 draws both sides, const_1 and const_3 one side each).
	In = Inside,
	Out = Outside,
	const_0 = Cross,
	const_1 = Inside,
	const_2 = None,
	const_3 = Outside,
	Descending = 7,
	Hidden = 8,
	Flat = 9,
	Flip = 10,
	Left = 11,
	Right = 12,
	Rotate90 = 13,
	Stacked = 14,
}

/// <summary>
/// Unset (-1) is separate from Start (0), so a default-initialised field (0) reads as Start, not as
/// unset.
/// </summary>
internal enum AlignmentMode : sbyte
{
	Unset = -1,
	Start = 0,
	End = 1,
}

internal enum ToggleState : sbyte
{
	Off = 0,
	On = 1,
}

internal enum TextDirection : sbyte
{
	// No value (XmlPropertyElement writes nothing for it).
	NotDefined = -1,
	Horizontal = 0,
	Vertical = 1,
	Vertical270 = 2,
	WordArtVertical = 3,
	EastAsianVertical = 4,
	MongolianVertical = 5,
	WordArtVerticalRightToLeft = 6,
}

internal enum SlideLayoutKind : sbyte
{
	Title = 0,
	TitleAndContent = 1,
	SectionHeader = 2,
	TwoContent = 3,
	TitleOnly = 4,
	Blank = 5,
}

internal enum ShapeFormat : int
{
	None = 0,
	Rectangle = 1,
	Ellipse = 2,
	Triangle = 3,
	Custom = 4,
}

internal enum ArrowType : int
{
	None = 0,
	Open = 1,
	Closed = 2,
}

internal enum VisibilityMode : sbyte
{
	Hidden = 0,
	Visible = 1,
}

/// <summary>
/// Default and Horizontal share 0, so Enum.ToString and Enum.GetName may return either name for
/// that value. Compare values, not names.
/// </summary>
internal enum Orientation2 : int
{
	Default = 0,
	Horizontal = 0,
	Vertical = 1,
	Both = 2,
}

/// <summary>
/// The numbered formats run 0 to 72 with gaps at 15 and 32 to 63. Any check that walks the range
/// must skip those missing values.
/// </summary>
internal enum ImageFormat2 : int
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
	Format64 = 64,
	Format65 = 65,
	Format66 = 66,
	Format67 = 67,
	Format68 = 68,
	Format69 = 69,
	Format70 = 70,
	Format71 = 71,
	Format72 = 72,
	/// <summary>
	/// From here the values are single bits above the 12-bit range, so they can be ORed onto a
	/// format number. For example, Format5 | Format8192 gives 8197.
	/// </summary>
	Format4096 = 4096,
	Format8192 = 8192,
	Format16384 = 16384,
	Format32768 = 32768,
	/// <summary>
	/// 65535 sets all sixteen low bits, so it covers every format number together with all four
	/// high bits.
	/// </summary>
	All = 65535,
	/// <summary>
	/// 4095 keeps only the low 12 bits. (value &amp; FormatMask) removes the high bits, so 8197
	/// &amp; 4095 gives 5.
	/// </summary>
	FormatMask = 4095,
	/// <summary>
	/// Same value as FormatMask, so name lookups for 4095 may return either alias.
	/// </summary>
	FormatMaskAlias = 4095,
}

internal enum PaperSize : int
{
	Letter = 0,
	Legal = 1,
	A4 = 2,
	A3 = 3,
	B4 = 4,
	B5 = 5,
	Executive = 6,
	Custom = 7,
}

/// <summary>
/// -1 marks no rotation setting, distinct from an explicit Rotate0.
/// </summary>
internal enum RotationAngle : sbyte
{
	None = -1,
	Rotate0 = 0,
	Rotate90 = 1,
	Rotate180 = 2,
}

internal enum FlowDirection : int
{
	LeftToRight = 0,
	RightToLeft = 1,
	TopToBottom = 2,
	BottomToTop = 3,
}

internal enum GradientBias : int
{
	Start = 0,
	End = 1,
}

/// <summary>
/// None (-1) sits below Lowest (0), so an ordering comparison on the raw value puts an unset
/// priority first.
/// </summary>
internal enum RenderPriority : int
{
	None = -1,
	Lowest = 0,
	Low = 1,
	BelowNormal = 2,
	Normal = 3,
	AboveNormal = 4,
	High = 5,
	Highest = 6,
}

internal enum EdgeKind : sbyte
{
	Hard = 0,
	Soft = 1,
}

internal enum CharacterSet : int
{
	Set0 = 0,
	Set1 = 1,
	Set2 = 2,
	Set3 = 3,
	Set4 = 4,
	Set5 = 5,
	Set6 = 6,
	Set7 = 7,
	Set8 = 8,
	Set9 = 9,
	Set10 = 10,
	Set11 = 11,
	Set12 = 12,
	Set13 = 13,
	Set14 = 14,
	Set15 = 15,
	Set16 = 16,
	Set17 = 17,
	Set18 = 18,
	Set19 = 19,
	Set20 = 20,
	Set21 = 21,
	Set22 = 22,
	Set23 = 23,
	Set24 = 24,
	Set25 = 25,
	Set26 = 26,
}

/// <summary>
/// Flags can be combined with bitwise OR. Each named member is a distinct bit, so Bold | Italic
/// gives 3.
/// </summary>
[Flags]
internal enum StyleFlags : uint
{
	/// <summary>
	/// Zero means no style bits. HasFlag(None) is always true, so test for emptiness with == None
	/// instead.
	/// </summary>
	None = 0u,
	Bold = 1u,
	Italic = 2u,
	Underline = 4u,
	Strikethrough = 8u,
	Shadow = 16u,
	Outline = 32u,
	Superscript = 64u,
	Subscript = 128u,
	SmallCaps = 256u,
	AllCaps = 512u,
}

internal enum LineStyle2 : int
{
	Single = 0,
	Double = 1,
	ThickThin = 2,
	ThinThick = 3,
	ThickBetweenThin = 4,
	Custom = 5,
}

/// <summary>
/// Numbering starts at 1, so a default (0) value of this type matches no named member.
/// </summary>
internal enum ColumnIndex : int
{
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
	Column11 = 11,
	Column12 = 12,
	Column13 = 13,
	Column14 = 14,
	Column15 = 15,
	Column16 = 16,
	Column17 = 17,
	Column18 = 18,
}

internal enum TableBorder : int
{
	None = 0,
	Top = 1,
	Bottom = 2,
	Left = 3,
	Right = 4,
	Inside = 5,
}

internal enum HatchStyle2 : sbyte
{
	Horizontal = 0,
	Vertical = 1,
}

/// <summary>
/// None and Default share 0, so a zero-initialised field reads as both.
/// </summary>
internal enum ZOrder : int
{
	None = 0,
	Default = 0,
	BringToFront = 1,
	SendToBack = 2,
	BringForward = 3,
	SendBackward = 4,
}

internal enum MarkerShape : int
{
	None = 0,
	Square = 1,
	Circle = 2,
	Diamond = 3,
	Triangle = 4,
	Cross = 5,
}

internal enum DashStyle2 : int
{
	Solid = 0,
	Dash = 1,
	Dot = 2,
	DashDot = 3,
	DashDotDot = 4,
	Custom = 5,
}

internal enum PatternKind : int
{
	Foreground = 0,
	Background = 1,
}

internal enum AnchorPoint : int
{
	TopLeft = 0,
	TopRight = 1,
	Center = 2,
	BottomLeft = 3,
	BottomRight = 4,
}

/// <summary>
/// Unset (-1) is separate from Weight0, so a zero-initialised field means Weight0, not unset.
/// </summary>
internal enum FontWeight : int
{
	Unset = -1,
	Weight0 = 0,
	Weight1 = 1,
	Weight2 = 2,
	Weight3 = 3,
	Weight4 = 4,
	Weight5 = 5,
	Weight6 = 6,
	Weight7 = 7,
	Weight8 = 8,
	Weight9 = 9,
	Weight10 = 10,
	Weight11 = 11,
	Weight12 = 12,
	Weight13 = 13,
	Weight14 = 14,
	Weight15 = 15,
	Weight16 = 16,
	Weight17 = 17,
	Weight18 = 18,
	Weight19 = 19,
	Weight20 = 20,
	Weight21 = 21,
	Weight22 = 22,
	Weight23 = 23,
	Weight24 = 24,
	Weight25 = 25,
	Weight26 = 26,
	Weight27 = 27,
	Weight28 = 28,
	Weight29 = 29,
	Weight30 = 30,
	Weight31 = 31,
	Weight32 = 32,
	Weight33 = 33,
	Weight34 = 34,
	Weight35 = 35,
	Weight36 = 36,
	Weight37 = 37,
	Weight38 = 38,
	Weight39 = 39,
	Weight40 = 40,
	Weight41 = 41,
	Weight42 = 42,
	Weight43 = 43,
	Weight44 = 44,
	Weight45 = 45,
	Weight46 = 46,
	Weight47 = 47,
	Weight48 = 48,
	Weight49 = 49,
	Weight50 = 50,
}

internal enum ShadowKind : sbyte
{
	None = 0,
	Outer = 1,
	Inner = 2,
}

internal enum GlowSize : int
{
	Small = 0,
	Large = 1,
}

internal enum ReflectionKind : int
{
	None = 0,
	Tight = 1,
	Half = 2,
	Full = 3,
	// The kinds of a SmartArt connection (SmartArtNode2 reads and writes its type attribute as one of these).
	pt = 4,
	presNode = 5,
	parTrans = 6,
	sibTrans = 7,
}

internal enum PictureEffect : int
{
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
	Effect13 = 13,
	Effect14 = 14,
	Effect15 = 15,
	Effect16 = 16,
	Effect17 = 17,
	Effect18 = 18,
	Effect19 = 19,
	Effect20 = 20,
	Effect21 = 21,
	Effect22 = 22,
	Effect23 = 23,
	Effect24 = 24,
	Effect25 = 25,
	Effect26 = 26,
	Effect27 = 27,
	Effect28 = 28,
	Effect29 = 29,
	Effect30 = 30,
	Effect31 = 31,
	Effect32 = 32,
	Effect33 = 33,
	Effect34 = 34,
	Effect35 = 35,
	Effect36 = 36,
	Effect37 = 37,
	Effect38 = 38,
	Effect39 = 39,
	Effect40 = 40,
	Effect41 = 41,
	Effect42 = 42,
	Effect43 = 43,
	Effect44 = 44,
	Effect45 = 45,
	Effect46 = 46,
	Effect47 = 47,
	Effect48 = 48,
}

internal enum SoftEdgeKind : sbyte
{
	Level0 = 0,
	Level1 = 1,
	Level2 = 2,
	Level3 = 3,
	Level4 = 4,
	Level5 = 5,
	Level6 = 6,
	Level7 = 7,
	Level8 = 8,
	Level9 = 9,
	Level10 = 10,
	Level11 = 11,
	Level12 = 12,
	Level13 = 13,
	Level14 = 14,
	Level15 = 15,
	Level16 = 16,
}

internal enum ParagraphAlignment : int
{
	Near = 0,
	Far = 1,
}

internal enum BulletStyle : int
{
	None = 0,
	Disc = 1,
	Circle = 2,
	Square = 3,
	Diamond = 4,
	Arrow = 5,
	Check = 6,
	Number = 7,
	Letter = 8,
	Roman = 9,
	Picture = 10,
}

internal enum KerningMode : int
{
	None = 0,
	Normal = 1,
	Tight = 2,
}

internal enum ConnectorKind : sbyte
{
	None = 0,
	Straight = 1,
	Elbow = 2,
	Curved = 3,
	Bent = 4,
	Custom = 5,
}

internal enum LineJoin : int
{
	Round = 0,
	Bevel = 1,
	Miter = 2,
	None = 3,
}

/// <summary>
/// Default and Top share 0, so a zero-initialised anchor is Top.
/// </summary>
internal enum TextAnchor : int
{
	Default = 0,
	Top = 0,
	Middle = 1,
	Bottom = 2,
}

internal enum SpacingUnit : int
{
	Points = 0,
	Percent = 1,
}

internal enum ShapeOutline : int
{
	None = 0,
	Solid = 1,
}

internal enum ArrowSize : sbyte
{
	Small = 0,
	Large = 1,
}

/// <summary>
/// All values lie between 61440 and 61730 and are not contiguous. Casting any other int still
/// compiles but matches no name, so use Enum.IsDefined when validating input.
/// </summary>
internal enum ErrorCode : int
{
	Code61440 = 61440,
	Code61441 = 61441,
	Code61442 = 61442,
	Code61443 = 61443,
	Code61444 = 61444,
	Code61445 = 61445,
	Code61446 = 61446,
	Code61447 = 61447,
	Code61448 = 61448,
	Code61449 = 61449,
	Code61450 = 61450,
	Code61451 = 61451,
	Code61453 = 61453,
	Code61455 = 61455,
	Code61456 = 61456,
	Code61457 = 61457,
	Code61458 = 61458,
	Code61459 = 61459,
	Code61460 = 61460,
	Code61463 = 61463,
	Code61464 = 61464,
	Code61466 = 61466,
	Code61467 = 61467,
	Code61468 = 61468,
	Code61469 = 61469,
	Code61470 = 61470,
	Code61471 = 61471,
	Code61720 = 61720,
	Code61730 = 61730,
}

internal enum GradientStop2 : int
{
	Stop0 = 0,
	Stop1 = 1,
	Stop2 = 2,
	Stop3 = 3,
	Stop4 = 4,
	Stop5 = 5,
}

/// <summary>
/// None (-1) marks "no level", separate from Level0.
/// </summary>
internal enum IndentLevel : int
{
	None = -1,
	Level0 = 0,
	Level1 = 1,
	Level2 = 2,
	Level3 = 3,
}

/// <summary>
/// The values are not contiguous. Extended (256) does not fit in a byte, so this cannot be narrowed
/// to byte without losing it.
/// </summary>
internal enum CodePage : int
{
	Ansi = 0,
	Default = 1,
	Symbol = 2,
	Mac = 77,
	ShiftJis = 128,
	Hangul = 129,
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
	Extended = 256,
}

internal enum TabStop : int
{
	Left = 0,
	Center = 1,
	Right = 2,
	Decimal = 3,
	Bar = 4,
	// The renderer's error bars name their value type TabStop too (DataLabel2 hands it out; the bar layouts switch on it).
	Custom = 5,
	FixedValue = 6,
	Fixed = FixedValue,
	Percentage = 7,
	StandardDeviation = 8,
	StandardError = 9,
	// The same value types under the names other bar layouts switch on: custom values per point, a percentage of the
	// value, the standard deviation (bars around the mean) and the standard error.
	PerPoint = Custom,
	ValueScaled = Percentage,
	Proportional = Percentage,
	Averaged = StandardDeviation,
	Average = StandardDeviation,
	Stacked = StandardDeviation,
	Auto = StandardError,
}

internal enum CellMargin : int
{
	Margin0 = 0,
	Margin1 = 1,
	Margin2 = 2,
	Margin3 = 3,
	Margin4 = 4,
	Margin5 = 5,
	Margin6 = 6,
	Margin7 = 7,
	Margin8 = 8,
	Margin9 = 9,
	Margin10 = 10,
	Margin11 = 11,
	Margin12 = 12,
}

/// <summary>
/// No member has the value 0, so a default-initialised ShapeFill matches no named member.
/// </summary>
internal enum ShapeFill : int
{
	Solid = 1,
	Gradient = 2,
}

internal enum PageOrientation : int
{
	Default = 0,
	Portrait = 1,
	Landscape = 2,
}

internal enum ChartLegendPosition : int
{
	Bottom = 0,
	Corner = 1,
	Top = 2,
	Right = 3,
	Left = 4,
}

/// <summary>
/// The values are sparse, so casting an arbitrary int can produce an unnamed transition.
/// </summary>
internal enum SlideTransition : int
{
	Transition0 = 0,
	Transition1 = 1,
	Transition3 = 3,
	Transition20 = 20,
	Transition21 = 21,
	Transition57 = 57,
	Transition75 = 75,
	Transition202 = 202,
}

internal enum ThemeColor : int
{
	Color0 = 0,
	Color1 = 1,
	Color2 = 2,
	Color3 = 3,
	Color4 = 4,
	Color5 = 5,
	Color6 = 6,
	Color7 = 7,
	Color8 = 8,
	Color9 = 9,
	Color10 = 10,
	Color11 = 11,
	Color12 = 12,
	Color13 = 13,
	Color14 = 14,
	Color15 = 15,
	Color16 = 16,
	Color17 = 17,
	Color18 = 18,
	Color19 = 19,
	Color20 = 20,
	Color21 = 21,
	Color22 = 22,
	Color23 = 23,
	Color24 = 24,
	Color25 = 25,
	Color26 = 26,
}

internal enum ColumnAlignment : int
{
	Left = 0,
	Right = 1,
}

/// <summary>
/// Success is 0, so a default-initialised result reads as Success.
/// </summary>
internal enum StorageResult : int
{
	Success = 0,
	Failed = 1,
	Skipped = 2,
}

/// <summary>
/// Byte-backed, so any cast value above 255 wraps instead of failing unless the cast is checked.
/// </summary>
internal enum ByteFlag : byte
{
	Flag0 = 0,
	Flag1 = 1,
	Flag2 = 2,
	Flag3 = 3,
	Flag4 = 4,
	Flag5 = 5,
    // the names the code gives the path fill modes (none norm lighten lightenLess darken darkenLess), in the schema's order
    None = 0,
    Normal = 1,
    Norm = 1,
    Lighten = 2,
    LightenLess = 3,
    Darken = 4,
    DarkenLess = 5
}

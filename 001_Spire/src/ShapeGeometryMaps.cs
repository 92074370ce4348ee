/*
 * Translates numeric codes and enum values from an input shape and slide description into
 * Spire.Presentation enums, and rewrites shape adjustment values into the form the target geometry
 * expects. The static constructor builds every table once. Pairs of enum values go into
 * BidirectionalMap instances that the small To... methods query with GetPartner, a flat
 * code/ShapeType array is expanded into an indexable table, and per-shape converters are
 * registered as delegates in a Hashtable. ApplyAdjustments is the geometry entry point: it picks a
 * converter by ShapeType, falls back to ConvertDefault, writes into the caller's ShapeAdjust
 * array, then copies acgc from the geometry that ShapeGeometryFactory2 returns. Most converters
 * rescale inputs on a 0 to 21600 range to 0 to 100000 by multiplying by 1000/216, sometimes
 * inverting, centring or stretching them by the shape's aspect ratio.
 */
using System;
using System.Collections;
using System.Drawing;
using Spire.Presentation;
using Spire.Presentation.Drawing;

/// <summary>
/// Holds only static state. The static constructor fills every table before the first member is
/// used, so callers need no set-up call or call order.
/// </summary>
internal class ShapeGeometryMaps
{
	/// <summary>
	/// Pairs LineSpacingKind codes with NumberedBulletStyle members. It is read only for styles
	/// whose sbyte value is above 37, because ToNumberedBulletCode casts the lower ones directly.
	/// </summary>
	private static readonly BidirectionalMap NumberedBulletLookup;
	private static readonly BidirectionalMap PlaceholderLookup;
	/// <summary>
	/// Indexed by the numeric shape code, with 203 slots. Every slot is first set to ShapeType.None
	/// and then overwritten from ShapeTypePairs, so codes absent from the pairs resolve to None.
	/// </summary>
	private static readonly ShapeType[] ShapeTypeTable;
	/// <summary>
	/// Flat list alternating an int code and its ShapeType, read only by the static constructor to
	/// fill ShapeTypeTable. Several codes share a type: 20 and 32 both give Line, and 178 and 179
	/// both give Callout1.
	/// </summary>
	private static readonly object[] ShapeTypePairs;
	private static readonly BidirectionalMap SlideSizeLookup;
	private static readonly BidirectionalMap SlideLayoutLookup;
	/// <summary>
	/// Eight entries indexed 0 to 7. Slot 0 is never assigned, so it holds the default SchemeColor
	/// value.
	/// </summary>
	private static readonly SchemeColor[] SchemeColors;
	internal static readonly BidirectionalMap LineEndTypeLookup;
	internal static readonly BidirectionalMap LineEndLengthLookup;
	internal static readonly BidirectionalMap LineEndWidthLookup;
	internal static readonly BidirectionalMap TextLineStyleLookup;
	internal static readonly BidirectionalMap LineDashLookup;
	internal static readonly BidirectionalMap LineJoinLookup;
	/// <summary>
	/// Queried in both directions: ToPatternFillType looks up by PatternFillCode, and
	/// ToPatternFillCode looks up by PatternFillType.
	/// </summary>
	internal static BidirectionalMap PatternFillLookup;
	/// <summary>
	/// Together with AnchorCenterLookup, splits one ErrorCode into a vertical anchor and a centring
	/// flag. Both maps are keyed by the same ten codes, 0 to 9.
	/// </summary>
	private static BidirectionalMap TextAnchorLookup;
	private static BidirectionalMap AnchorCenterLookup;
	/// <summary>
	/// Maps a ShapeType to the AdjustHandler that converts its adjustment values. Shape types with
	/// no entry fall back to ConvertDefault in ApplyAdjustments.
	/// </summary>
	private static Hashtable AdjustHandlers;

	/// <summary>
	/// Reinterprets the code's number through sbyte as a NumberedBulletStyle without consulting
	/// NumberedBulletLookup, so the result is whichever member shares that number.
	/// </summary>
	internal static NumberedBulletStyle ToNumberedBulletStyle(LineSpacingKind kind)
	{
		return (NumberedBulletStyle)(sbyte)kind;
	}

	internal static LineSpacingKind ToNumberedBulletCode(NumberedBulletStyle style)
	{
		// Styles whose sbyte value is 37 or less are cast straight back to a code. Only larger
		// values go through NumberedBulletLookup, whose final pairs give
		// BulletKanjiSimpChinDBPeriod code 27, BulletHindiNumParenRight code 37 and
		// BulletHindiAlpha1Period code 36.
		if ((sbyte)style <= 37)
		{
			return (LineSpacingKind)style;
		}

		return (LineSpacingKind)NumberedBulletLookup.GetPartner(style);
	}

	internal static void SplitPlaceholderType(PresetShape shape, out PlaceholderType placeholderType, out Direction direction)
	{
		// Both outputs come from the same shape value: the map supplies the placeholder kind and
		// the switch decides orientation. For example, shape 17 gives Title and Vertical, shape 1
		// gives Title and Horizontal, and shape 0 pairs with placeholder value -1 rather than a
		// named member.
		placeholderType = (PlaceholderType)PlaceholderLookup.GetPartner(shape);
		switch (shape)
		{
		case (PresetShape)17:
		case (PresetShape)18:
			direction = Direction.Vertical;
			break;
		default:
			direction = Direction.Horizontal;
			break;
		}
	}

	internal static ShapeType GetShapeType(int code)
	{
		// Guards the index, so negative codes and codes of 203 or more return None instead of
		// throwing. In-range codes with no pair, such as 14, 75 or 150, also give None because of
		// the table's prefill.
		if (code >= 0 && code < ShapeTypeTable.Length)
		{
			return ShapeTypeTable[code];
		}

		return ShapeType.None;
	}

	internal static LineJoinType GetLineJoinType(ShapeType shapeType)
	{
		// These ten curved or folded shapes get round joins. Every other type, None and Custom
		// included, gets a miter join.
		switch (shapeType)
		{
		case ShapeType.FoldedCorner:
		case ShapeType.Ribbon:
		case ShapeType.Ribbon2:
		case ShapeType.EllipseRibbon:
		case ShapeType.EllipseRibbon2:
		case ShapeType.Wave:
		case ShapeType.DoubleWave:
		case ShapeType.LeftBrace:
		case ShapeType.RightBrace:
		case ShapeType.BracePair:
			return LineJoinType.Round;
		default:
			return LineJoinType.Miter;
		}
	}

	internal static void ConvertSlideSize(System.Drawing.Size size, ShadowType sizeCode, out System.Drawing.SizeF slideSize, out SlideSizeType sizeType)
	{
		// Looks up by the code, not by SlideSizeType. Code 6 is shared by Custom and nine other
		// sizes, so which SlideSizeType comes back for 6 is decided by BidirectionalMap.
		sizeType = (SlideSizeType)SlideSizeLookup.GetPartner(sizeCode);
		// Each dimension is divided by 8 in float arithmetic, so 5760 by 4320 becomes 720 by 540.
		// The size is converted whichever size type was found.
		slideSize = new System.Drawing.SizeF(size.Width / 8f, size.Height / 8f);
	}

	internal static SlideLayoutType ToSlideLayoutType(ParagraphLevel layout)
	{
		// Several layouts share a code (8 appears eight times and 1 four times), so this direction
		// depends on which partner BidirectionalMap returns for a shared key.
		object obj = SlideLayoutLookup.GetPartner(layout);
		// Unlike the other lookups in this class, a missing partner is handled here: a null result
		// returns Blank instead of being unboxed.
		if (obj != null)
		{
			return (SlideLayoutType)obj;
		}

		return SlideLayoutType.Blank;
	}

	internal static SchemeColor GetSchemeColor(int index)
	{
		// Clamps the index into 0 to 7 before indexing, so out-of-range input cannot throw. For
		// example, -3 reads slot 0 and 12 reads slot 7 (FollowedHyperlink).
		if (index < 0)
		{
			index = 0;
		}
		else if (index > 7)
		{
			index = 7;
		}

		return SchemeColors[index];
	}

	internal static LineDashStyleType ToLineDashStyle(LineDashCode dash)
	{
		// The To... methods from here on share one pattern: a single GetPartner call on a table
		// built in the static constructor, unboxed to the target enum.
		return (LineDashStyleType)LineDashLookup.GetPartner(dash);
	}

	internal static LineEndType ToLineEndType(LineEndTypeCode endType)
	{
		return (LineEndType)LineEndTypeLookup.GetPartner(endType);
	}

	internal static LineEndLength ToLineEndLength(LineEndLengthCode endLength)
	{
		// Code 0 pairs with both Short and None, so which of the two comes back for 0 is decided
		// by BidirectionalMap.
		return (LineEndLength)LineEndLengthLookup.GetPartner(endLength);
	}

	internal static LineEndWidth ToLineEndWidth(LineEndWidthCode endWidth)
	{
		// As with lengths, code 0 pairs with both Narrow and None.
		return (LineEndWidth)LineEndWidthLookup.GetPartner(endWidth);
	}

	internal static TextLineStyle ToTextLineStyle(TextLineStyleCode lineStyle)
	{
		return (TextLineStyle)TextLineStyleLookup.GetPartner(lineStyle);
	}

	/// <summary>
	/// The ImageFitMode argument is used only as a key: codes 0, 1 and 2 give Bevel, Miter and
	/// Round.
	/// </summary>
	internal static LineJoinType ToLineJoin(ImageFitMode join)
	{
		return (LineJoinType)LineJoinLookup.GetPartner(join);
	}

	internal static PatternFillType ToPatternFillType(PatternFillCode pattern)
	{
		// Codes 13 to 16 each pair with two fill types (for example DarkHorizontal and
		// Horizontal), and code 0 pairs with None, Cross and DiagonalCross. For those codes, the
		// result is whichever partner BidirectionalMap returns.
		return (PatternFillType)PatternFillLookup.GetPartner(pattern);
	}

	internal static PatternFillCode ToPatternFillCode(PatternFillType pattern)
	{
		// In this direction every listed fill type has a single code, but round trips can change
		// the value: Cross goes to 0, and 0 comes back through ToPatternFillType as one of three
		// types.
		return (PatternFillCode)PatternFillLookup.GetPartner(pattern);
	}

	internal static TabAlignmentType ToTabAlignment(EntryKind alignment)
	{
		// A plain numeric cast with no table: the result is the TabAlignmentType member with the
		// same underlying value.
		return (TabAlignmentType)alignment;
	}

	internal static TextAnchorType ToTextAnchorType(ErrorCode anchor, out TriState anchorCenter)
	{
		// Two parallel lookups on the same key. For example, code 4 gives Center with centring
		// True, code 3 gives Top with True, and code 6 gives Top with False.
		anchorCenter = (TriState)AnchorCenterLookup.GetPartner(anchor);
		return (TextAnchorType)TextAnchorLookup.GetPartner(anchor);
	}

	internal static void ApplyAdjustments(ShapeAdjust[] adjusts, ShapeType shapeType, int[] values, float width, float height)
	{
		// Hashtable's indexer returns null for a missing key, so shape types without a registered
		// converter reach ConvertDefault.
		AdjustHandler handler = (AdjustHandler)AdjustHandlers[shapeType];
		if (handler == null)
		{
			// ConvertDefault writes only as many entries as the shorter of the two arrays. The
			// converters that do not call Math.Min read fixed positions instead, so values and
			// adjusts must be long enough for them.
			ConvertDefault(width, height, adjusts, values);
		}
		else
		{
			handler(width, height, adjusts, values);
		}

		// Runs after the converter has written its numbers. When the shape type has a geometry
		// with adjust definitions, each definition's acgc is copied onto the adjust at the same
		// index.
		AnimationEffectTables geometry = ShapeGeometryFactory2.GetGeometry(shapeType);
		if (geometry != null && geometry.Adjusts != null)
		{
			for (int i = 0; i < geometry.Adjusts.Length; i++)
			{
				adjusts[i].acgc = geometry.Adjusts[i].acgc;
			}
		}
	}

	/// <summary>
	/// Each BidirectionalMap receives a flat Enum array read as consecutive pairs. The only
	/// ordering that matters is that ShapeTypeTable is filled from ShapeTypePairs at the end, after
	/// both are assigned.
	/// </summary>
	static ShapeGeometryMaps()
	{
		// Codes 0 to 37 pair with styles in listing order, and -1 pairs with None. The last three
		// entries reuse codes 27, 37 and 36 for additional styles.
		NumberedBulletLookup = new BidirectionalMap(new Enum[]
		{
			(LineSpacingKind)(-1), NumberedBulletStyle.None,
			(LineSpacingKind)0, NumberedBulletStyle.BulletAlphaLCPeriod,
			(LineSpacingKind)1, NumberedBulletStyle.BulletAlphaUCPeriod,
			(LineSpacingKind)2, NumberedBulletStyle.BulletArabicParenRight,
			(LineSpacingKind)3, NumberedBulletStyle.BulletArabicPeriod,
			(LineSpacingKind)4, NumberedBulletStyle.BulletRomanLCParenBoth,
			(LineSpacingKind)5, NumberedBulletStyle.BulletRomanLCParenRight,
			(LineSpacingKind)6, NumberedBulletStyle.BulletRomanLCPeriod,
			(LineSpacingKind)7, NumberedBulletStyle.BulletRomanUCPeriod,
			(LineSpacingKind)8, NumberedBulletStyle.BulletAlphaLCParenBoth,
			(LineSpacingKind)9, NumberedBulletStyle.BulletAlphaLCParenRight,
			(LineSpacingKind)10, NumberedBulletStyle.BulletAlphaUCParenBoth,
			(LineSpacingKind)11, NumberedBulletStyle.BulletAlphaUCParenRight,
			(LineSpacingKind)12, NumberedBulletStyle.BulletArabicParenBoth,
			(LineSpacingKind)13, NumberedBulletStyle.BulletArabicPlain,
			(LineSpacingKind)14, NumberedBulletStyle.BulletRomanUCParenBoth,
			(LineSpacingKind)15, NumberedBulletStyle.BulletRomanUCParenRight,
			(LineSpacingKind)16, NumberedBulletStyle.BulletSimpChinPlain,
			(LineSpacingKind)17, NumberedBulletStyle.BulletSimpChinPeriod,
			(LineSpacingKind)18, NumberedBulletStyle.BulletCircleNumDBPlain,
			(LineSpacingKind)19, NumberedBulletStyle.BulletCircleNumWDWhitePlain,
			(LineSpacingKind)20, NumberedBulletStyle.BulletCircleNumWDBlackPlain,
			(LineSpacingKind)21, NumberedBulletStyle.BulletTradChinPlain,
			(LineSpacingKind)22, NumberedBulletStyle.BulletTradChinPeriod,
			(LineSpacingKind)23, NumberedBulletStyle.BulletArabicAlphaDash,
			(LineSpacingKind)24, NumberedBulletStyle.BulletArabicAbjadDash,
			(LineSpacingKind)25, NumberedBulletStyle.BulletHebrewAlphaDash,
			(LineSpacingKind)26, NumberedBulletStyle.BulletKanjiKoreanPlain,
			(LineSpacingKind)27, NumberedBulletStyle.BulletKanjiKoreanPeriod,
			(LineSpacingKind)28, NumberedBulletStyle.BulletArabicDBPlain,
			(LineSpacingKind)29, NumberedBulletStyle.BulletArabicDBPeriod,
			(LineSpacingKind)30, NumberedBulletStyle.BulletThaiAlphaPeriod,
			(LineSpacingKind)31, NumberedBulletStyle.BulletThaiAlphaParenRight,
			(LineSpacingKind)32, NumberedBulletStyle.BulletThaiAlphaParenBoth,
			(LineSpacingKind)33, NumberedBulletStyle.BulletThaiNumPeriod,
			(LineSpacingKind)34, NumberedBulletStyle.BulletThaiNumParenRight,
			(LineSpacingKind)35, NumberedBulletStyle.BulletThaiNumParenBoth,
			(LineSpacingKind)36, NumberedBulletStyle.BulletHindiAlphaPeriod,
			(LineSpacingKind)37, NumberedBulletStyle.BulletHindiNumPeriod,
			(LineSpacingKind)27, NumberedBulletStyle.BulletKanjiSimpChinDBPeriod,
			(LineSpacingKind)37, NumberedBulletStyle.BulletHindiNumParenRight,
			(LineSpacingKind)36, NumberedBulletStyle.BulletHindiAlpha1Period
		});
		// Covers placeholder codes 0 to 25. Several codes share a placeholder type (Body appears
		// for 2, 6, 12, 14 and 18, and Title for 1, 13 and 17).
		PlaceholderLookup = new BidirectionalMap(new Enum[]
		{
			(PresetShape)0, (PlaceholderType)(-1),
			(PresetShape)1, PlaceholderType.Title,
			(PresetShape)2, PlaceholderType.Body,
			(PresetShape)3, PlaceholderType.CenteredTitle,
			(PresetShape)4, PlaceholderType.Subtitle,
			(PresetShape)5, PlaceholderType.SlideImage,
			(PresetShape)6, PlaceholderType.Body,
			(PresetShape)7, PlaceholderType.DateAndTime,
			(PresetShape)8, PlaceholderType.SlideNumber,
			(PresetShape)9, PlaceholderType.Footer,
			(PresetShape)10, PlaceholderType.Header,
			(PresetShape)11, PlaceholderType.SlideImage,
			(PresetShape)12, PlaceholderType.Body,
			(PresetShape)13, PlaceholderType.Title,
			(PresetShape)14, PlaceholderType.Body,
			(PresetShape)15, PlaceholderType.CenteredTitle,
			(PresetShape)16, PlaceholderType.Subtitle,
			(PresetShape)17, PlaceholderType.Title,
			(PresetShape)18, PlaceholderType.Body,
			(PresetShape)19, PlaceholderType.Object,
			(PresetShape)20, PlaceholderType.Chart,
			(PresetShape)21, PlaceholderType.Table,
			(PresetShape)22, PlaceholderType.Diagram,
			(PresetShape)23, PlaceholderType.Diagram,
			(PresetShape)24, PlaceholderType.Media,
			(PresetShape)25, PlaceholderType.Object
		});
		// 203 slots, so the highest listed code, 202, fits.
		ShapeTypeTable = new ShapeType[203];
		// 298 elements, which is 149 code/type pairs. Gaps in the codes (14, 17, 18, 24 to 31, 75,
		// 129, 136 to 175 and 201) are left as None.
		object[] array = new object[298]
		{
			0, ShapeType.Custom, 1, ShapeType.Rectangle, 2, ShapeType.RoundCornerRectangle, 3, ShapeType.Ellipse, 4, ShapeType.Diamond,
			5, ShapeType.Triangle, 6, ShapeType.RightTriangle, 7, ShapeType.Parallelogram, 8, ShapeType.Custom, 9, ShapeType.Hexagon,
			10, ShapeType.Octagon, 11, ShapeType.Plus, 12, ShapeType.FivePointedStar, 13, ShapeType.RightArrow, 15, ShapeType.HomePlate,
			16, ShapeType.Cube, 19, ShapeType.CurvedArc, 20, ShapeType.Line, 21, ShapeType.Plaque, 22, ShapeType.Can,
			23, ShapeType.Donut, 32, ShapeType.Line, 33, ShapeType.BentConnector2, 34, ShapeType.BentConnector3, 35, ShapeType.BentConnector4,
			36, ShapeType.BentConnector5, 37, ShapeType.CurvedConnector2, 38, ShapeType.CurvedConnector3, 39, ShapeType.CurvedConnector4, 40, ShapeType.CurvedConnector5,
			41, ShapeType.Callout1, 42, ShapeType.Callout2, 43, ShapeType.Callout3, 44, ShapeType.Callout1WithAccent, 45, ShapeType.Callout2WithAccent,
			46, ShapeType.Callout3WithAccent, 47, ShapeType.Callout1WithBorder, 48, ShapeType.Callout2WithBorder, 49, ShapeType.Callout3WithBorder, 50, ShapeType.Callout1WithBorderAndAccent,
			51, ShapeType.Callout2WithBorderAndAccent, 52, ShapeType.Callout3WithBorderAndAccent, 53, ShapeType.Ribbon, 54, ShapeType.Ribbon2, 55, ShapeType.Chevron,
			56, ShapeType.Pentagon, 57, ShapeType.NoSmoking, 58, ShapeType.EightPointedStar, 59, ShapeType.SixteenPointedStar, 60, ShapeType.ThirtyTwoPointedStar,
			61, ShapeType.CalloutWedgeRectangle, 62, ShapeType.CalloutWedgeRoundRectangle, 63, ShapeType.CalloutWedgeEllipse, 64, ShapeType.Wave, 65, ShapeType.FoldedCorner,
			66, ShapeType.LeftArrow, 67, ShapeType.DownArrow, 68, ShapeType.UpArrow, 69, ShapeType.LeftRightArrow, 70, ShapeType.UpDownArrow, 71, ShapeType.IrregularSeal1,
			72, ShapeType.IrregularSeal2, 73, ShapeType.LightningBolt, 74, ShapeType.Custom, 76, ShapeType.Custom, 77, ShapeType.CalloutLeftArrow, 78, ShapeType.CalloutRightArrow,
			79, ShapeType.CalloutUpArrow, 80, ShapeType.CalloutDownArrow, 81, ShapeType.CalloutLeftRightArrow, 82, ShapeType.CalloutUpDownArrow, 83, ShapeType.Custom, 84, ShapeType.Bevel,
			85, ShapeType.LeftBracket, 86, ShapeType.RightBracket, 87, ShapeType.LeftBrace, 88, ShapeType.RightBrace, 89, ShapeType.Custom, 90, ShapeType.Custom,
			91, ShapeType.Custom, 92, ShapeType.TwentyFourPointedStar, 93, ShapeType.Custom, 94, ShapeType.NotchedRightArrow, 95, ShapeType.BlockArc, 96, ShapeType.SmileyFace,
			97, ShapeType.VerticalScroll, 98, ShapeType.HorizontalScroll, 99, ShapeType.Custom, 100, ShapeType.Custom, 101, ShapeType.Custom, 102, ShapeType.CurvedRightArrow,
			103, ShapeType.CurvedLeftArrow, 104, ShapeType.CurvedUpArrow, 105, ShapeType.CurvedDownArrow, 106, ShapeType.CalloutCloud, 107, ShapeType.EllipseRibbon, 108, ShapeType.EllipseRibbon2,
			109, ShapeType.ProcessFlow, 110, ShapeType.DecisionFlow, 111, ShapeType.InputOutputFlow, 112, ShapeType.PredefinedProcessFlow, 113, ShapeType.InternalStorageFlow, 114, ShapeType.DocumentFlow,
			115, ShapeType.MultiDocumentFlow, 116, ShapeType.TerminatorFlow, 117, ShapeType.PreparationFlow, 118, ShapeType.ManualInputFlow, 119, ShapeType.ManualOperationFlow, 120, ShapeType.ConnectorFlow,
			121, ShapeType.PunchedCardFlow, 122, ShapeType.PunchedTapeFlow, 123, ShapeType.SummingJunctionFlow, 124, ShapeType.OrFlow, 125, ShapeType.CollateFlow, 126, ShapeType.SortFlow,
			127, ShapeType.ExtractFlow, 128, ShapeType.MergeFlow, 130, ShapeType.OnlineStorageFlow, 131, ShapeType.MagneticTapeFlow, 132, ShapeType.MagneticDiskFlow, 133, ShapeType.MagneticDrumFlow,
			134, ShapeType.DisplayFlow, 135, ShapeType.DelayFlow, 176, ShapeType.AlternateProcessFlow, 177, ShapeType.OffPageConnectorFlow, 178, ShapeType.Callout1, 179, ShapeType.Callout1,
			180, ShapeType.Callout1WithBorder, 181, ShapeType.Callout1WithBorder, 182, ShapeType.Custom, 183, ShapeType.Sun, 184, ShapeType.Moon, 185, ShapeType.BracketPair,
			186, ShapeType.BracePair, 187, ShapeType.FourPointedStar, 188, ShapeType.DoubleWave, 189, ShapeType.Custom, 190, ShapeType.HomeButton, 191, ShapeType.HelpButton,
			192, ShapeType.InformationButton, 193, ShapeType.ForwardOrNextButton, 194, ShapeType.BackOrPreviousButton, 195, ShapeType.EndButton, 196, ShapeType.BeginningButton, 197, ShapeType.ReturnButton,
			198, ShapeType.DocumentButton, 199, ShapeType.SoundButton, 200, ShapeType.MovieButton, 202, ShapeType.Rectangle
		};
		ShapeTypePairs = array;
		// Entries here list SlideSizeType first and the code second. Codes 0 to 5 are one-to-one,
		// while code 6 collects Custom and nine more sizes.
		SlideSizeLookup = new BidirectionalMap(new Enum[]
		{
			SlideSizeType.Screen4x3, (ShadowType)0,
			SlideSizeType.Letter, (ShadowType)1,
			SlideSizeType.A4, (ShadowType)2,
			SlideSizeType.Film35mm, (ShadowType)3,
			SlideSizeType.Overhead, (ShadowType)4,
			SlideSizeType.Banner, (ShadowType)5,
			SlideSizeType.Custom, (ShadowType)6,
			SlideSizeType.Ledger, (ShadowType)6,
			SlideSizeType.A3, (ShadowType)6,
			SlideSizeType.B4ISO, (ShadowType)6,
			SlideSizeType.B5ISO, (ShadowType)6,
			SlideSizeType.B4JIS, (ShadowType)6,
			SlideSizeType.B5JIS, (ShadowType)6,
			SlideSizeType.HagakiCard, (ShadowType)6,
			SlideSizeType.Screen16x9, (ShadowType)6,
			SlideSizeType.Screen16x10, (ShadowType)6
		});
		// Codes 0, 7, 13, 14, 15 and 16 map to one layout each, while codes 1, 8, 9, 10 and 11 are
		// shared by several layouts.
		SlideLayoutLookup = new BidirectionalMap(new Enum[]
		{
			(ParagraphLevel)0, SlideLayoutType.Title,
			(ParagraphLevel)7, SlideLayoutType.TitleOnly,
			(ParagraphLevel)1, SlideLayoutType.TitleAndObject,
			(ParagraphLevel)8, SlideLayoutType.TwoObjects,
			(ParagraphLevel)16, SlideLayoutType.Blank,
			(ParagraphLevel)15, SlideLayoutType.Object,
			(ParagraphLevel)10, SlideLayoutType.ObjectAndTwoObject,
			(ParagraphLevel)11, SlideLayoutType.TwoObjectsAndObject,
			(ParagraphLevel)14, SlideLayoutType.FourObjects,
			(ParagraphLevel)8, SlideLayoutType.ObjectAndText,
			(ParagraphLevel)10, SlideLayoutType.TextAndTwoObjects,
			(ParagraphLevel)11, SlideLayoutType.TwoObjectsAndText,
			(ParagraphLevel)9, SlideLayoutType.TextOverObject,
			(ParagraphLevel)9, SlideLayoutType.ObjectOverText,
			(ParagraphLevel)13, SlideLayoutType.TwoObjectsOverText,
			(ParagraphLevel)8, SlideLayoutType.TextAndClipArt,
			(ParagraphLevel)8, SlideLayoutType.ClipArtAndText,
			(ParagraphLevel)8, SlideLayoutType.TextAndChart,
			(ParagraphLevel)8, SlideLayoutType.ChartAndText,
			(ParagraphLevel)8, SlideLayoutType.TextAndMedia,
			(ParagraphLevel)8, SlideLayoutType.MediaAndText,
			(ParagraphLevel)1, SlideLayoutType.Table,
			(ParagraphLevel)1, SlideLayoutType.Diagram,
			(ParagraphLevel)1, SlideLayoutType.Chart
		});
		// Slot 0 stays at the default value, and GetSchemeColor reaches it for index 0 and for any
		// negative index.
		SchemeColor[] colors = new SchemeColor[8];
		colors[1] = SchemeColor.Text1;
		colors[2] = SchemeColor.Background2;
		colors[3] = SchemeColor.Text2;
		colors[4] = SchemeColor.Accent1;
		colors[5] = SchemeColor.Accent2;
		colors[6] = SchemeColor.Hyperlink;
		colors[7] = SchemeColor.FollowedHyperlink;
		SchemeColors = colors;
		// Codes 0 to 5 each pair with one line end type, in an order that differs from the
		// listing: NoEnd is 5 and Diamond is 3.
		LineEndTypeLookup = new BidirectionalMap(new Enum[]
		{
			LineEndType.None, (LineEndTypeCode)0,
			LineEndType.NoEnd, (LineEndTypeCode)5,
			LineEndType.TriangleArrowHead, (LineEndTypeCode)1,
			LineEndType.StealthArrow, (LineEndTypeCode)2,
			LineEndType.Oval, (LineEndTypeCode)4,
			LineEndType.Diamond, (LineEndTypeCode)3
		});
		LineEndLengthLookup = new BidirectionalMap(new Enum[]
		{
			LineEndLength.Short, (LineEndLengthCode)0,
			LineEndLength.Medium, (LineEndLengthCode)1,
			LineEndLength.Long, (LineEndLengthCode)2,
			LineEndLength.None, (LineEndLengthCode)0
		});
		LineEndWidthLookup = new BidirectionalMap(new Enum[]
		{
			LineEndWidth.Narrow, (LineEndWidthCode)0,
			LineEndWidth.Medium, (LineEndWidthCode)1,
			LineEndWidth.Wide, (LineEndWidthCode)2,
			LineEndWidth.None, (LineEndWidthCode)0
		});
		// One-to-one over codes 0 to 4.
		TextLineStyleLookup = new BidirectionalMap(new Enum[]
		{
			TextLineStyle.Single, (TextLineStyleCode)0,
			TextLineStyle.ThickBetweenThin, (TextLineStyleCode)4,
			TextLineStyle.ThickThin, (TextLineStyleCode)2,
			TextLineStyle.ThinThick, (TextLineStyleCode)3,
			TextLineStyle.ThinThin, (TextLineStyleCode)1
		});
		// One-to-one over codes 0 to 10: the System styles take 1 to 4, and the named dash
		// patterns take 5 to 10.
		LineDashLookup = new BidirectionalMap(new Enum[]
		{
			LineDashStyleType.Dash, (LineDashCode)6,
			LineDashStyleType.DashDot, (LineDashCode)8,
			LineDashStyleType.Dot, (LineDashCode)5,
			LineDashStyleType.LargeDash, (LineDashCode)7,
			LineDashStyleType.LargeDashDot, (LineDashCode)9,
			LineDashStyleType.LargeDashDotDot, (LineDashCode)10,
			LineDashStyleType.Solid, (LineDashCode)0,
			LineDashStyleType.SystemDot, (LineDashCode)2,
			LineDashStyleType.SystemDash, (LineDashCode)1,
			LineDashStyleType.SystemDashDot, (LineDashCode)3,
			LineDashStyleType.SystemDashDotDot, (LineDashCode)4
		});
		LineJoinLookup = new BidirectionalMap(new Enum[]
		{
			LineJoinType.Bevel, (ImageFitMode)0,
			LineJoinType.Miter, (ImageFitMode)1,
			LineJoinType.Round, (ImageFitMode)2
		});
		// Codes 1 to 48 follow the listing order. The last six entries reuse codes 13 to 16 for
		// the plain direction patterns and code 0 for Cross and DiagonalCross.
		PatternFillLookup = new BidirectionalMap(new Enum[]
		{
			PatternFillType.None, (PatternFillCode)0,
			PatternFillType.Percent05, (PatternFillCode)1,
			PatternFillType.Percent10, (PatternFillCode)2,
			PatternFillType.Percent20, (PatternFillCode)3,
			PatternFillType.Percent25, (PatternFillCode)4,
			PatternFillType.Percent30, (PatternFillCode)5,
			PatternFillType.Percent40, (PatternFillCode)6,
			PatternFillType.Percent50, (PatternFillCode)7,
			PatternFillType.Percent60, (PatternFillCode)8,
			PatternFillType.Percent70, (PatternFillCode)9,
			PatternFillType.Percent75, (PatternFillCode)10,
			PatternFillType.Percent80, (PatternFillCode)11,
			PatternFillType.Percent90, (PatternFillCode)12,
			PatternFillType.DarkHorizontal, (PatternFillCode)13,
			PatternFillType.DarkVertical, (PatternFillCode)14,
			PatternFillType.DarkDownwardDiagonal, (PatternFillCode)15,
			PatternFillType.DarkUpwardDiagonal, (PatternFillCode)16,
			PatternFillType.SmallCheckerBoard, (PatternFillCode)17,
			PatternFillType.Trellis, (PatternFillCode)18,
			PatternFillType.LightHorizontal, (PatternFillCode)19,
			PatternFillType.LightVertical, (PatternFillCode)20,
			PatternFillType.LightDownwardDiagonal, (PatternFillCode)21,
			PatternFillType.LightUpwardDiagonal, (PatternFillCode)22,
			PatternFillType.SmallGrid, (PatternFillCode)23,
			PatternFillType.DottedDiamond, (PatternFillCode)24,
			PatternFillType.WideDownwardDiagonal, (PatternFillCode)25,
			PatternFillType.WideUpwardDiagonal, (PatternFillCode)26,
			PatternFillType.DashedUpwardDiagonal, (PatternFillCode)27,
			PatternFillType.DashedDownwardDiagonal, (PatternFillCode)28,
			PatternFillType.NarrowVertical, (PatternFillCode)29,
			PatternFillType.NarrowHorizontal, (PatternFillCode)30,
			PatternFillType.DashedVertical, (PatternFillCode)31,
			PatternFillType.DashedHorizontal, (PatternFillCode)32,
			PatternFillType.LargeConfetti, (PatternFillCode)33,
			PatternFillType.LargeGrid, (PatternFillCode)34,
			PatternFillType.HorizontalBrick, (PatternFillCode)35,
			PatternFillType.LargeCheckerBoard, (PatternFillCode)36,
			PatternFillType.SmallConfetti, (PatternFillCode)37,
			PatternFillType.Zigzag, (PatternFillCode)38,
			PatternFillType.SolidDiamond, (PatternFillCode)39,
			PatternFillType.DiagonalBrick, (PatternFillCode)40,
			PatternFillType.OutlinedDiamond, (PatternFillCode)41,
			PatternFillType.Plaid, (PatternFillCode)42,
			PatternFillType.Sphere, (PatternFillCode)43,
			PatternFillType.Weave, (PatternFillCode)44,
			PatternFillType.DottedGrid, (PatternFillCode)45,
			PatternFillType.Divot, (PatternFillCode)46,
			PatternFillType.Shingle, (PatternFillCode)47,
			PatternFillType.Wave, (PatternFillCode)48,
			PatternFillType.Horizontal, (PatternFillCode)13,
			PatternFillType.Vertical, (PatternFillCode)14,
			PatternFillType.Cross, (PatternFillCode)0,
			PatternFillType.DownwardDiagonal, (PatternFillCode)15,
			PatternFillType.UpwardDiagonal, (PatternFillCode)16,
			PatternFillType.DiagonalCross, (PatternFillCode)0
		});
		// Collapses the ten codes to Top, Center or Bottom. AnchorCenterLookup supplies the second
		// value that tells pairs such as 0 and 3 apart (both Top, centring False and True).
		TextAnchorLookup = new BidirectionalMap(new Enum[]
		{
			(ErrorCode)0, TextAnchorType.Top,
			(ErrorCode)1, TextAnchorType.Center,
			(ErrorCode)2, TextAnchorType.Bottom,
			(ErrorCode)3, TextAnchorType.Top,
			(ErrorCode)8, TextAnchorType.Top,
			(ErrorCode)6, TextAnchorType.Top,
			(ErrorCode)4, TextAnchorType.Center,
			(ErrorCode)5, TextAnchorType.Bottom,
			(ErrorCode)7, TextAnchorType.Bottom,
			(ErrorCode)9, TextAnchorType.Bottom
		});
		AnchorCenterLookup = new BidirectionalMap(new Enum[]
		{
			(ErrorCode)0, TriState.False,
			(ErrorCode)3, TriState.True,
			(ErrorCode)1, TriState.False,
			(ErrorCode)2, TriState.False,
			(ErrorCode)8, TriState.True,
			(ErrorCode)6, TriState.False,
			(ErrorCode)4, TriState.True,
			(ErrorCode)5, TriState.True,
			(ErrorCode)7, TriState.False,
			(ErrorCode)9, TriState.True
		});
		// The prefill runs before the pair loop, so any code not listed in ShapeTypePairs reads as
		// None rather than as the array's default element.
		for (int i = 0; i < ShapeTypeTable.Length; i++)
		{
			ShapeTypeTable[i] = ShapeType.None;
		}
		// Steps two elements at a time: element i is unboxed as the int index and element i+1 as
		// its ShapeType. A code listed twice would keep the later type.
		for (int i = 0; i < ShapeTypePairs.Length; i += 2)
		{
			ShapeTypeTable[(int)ShapeTypePairs[i]] = (ShapeType)ShapeTypePairs[i + 1];
		}
		// Hashtable.Add throws on a duplicate key, so each ShapeType can be registered only once.
		// Several types share one converter; for instance, all four Callout1 variants use
		// ConvertCallout1.
		AdjustHandlers = new Hashtable();
		AdjustHandlers.Add(ShapeType.CurvedArc, new AdjustHandler(ConvertArcAngle));
		AdjustHandlers.Add(ShapeType.FoldedCorner, new AdjustHandler(ConvertInverted));
		AdjustHandlers.Add(ShapeType.Can, new AdjustHandler(ConvertScaledByHeight));
		AdjustHandlers.Add(ShapeType.Parallelogram, new AdjustHandler(ConvertScaledByWidth));
		AdjustHandlers.Add(ShapeType.LeftBracket, new AdjustHandler(ConvertScaledByHeight));
		AdjustHandlers.Add(ShapeType.RightBracket, new AdjustHandler(ConvertScaledByHeight));
		AdjustHandlers.Add(ShapeType.SmileyFace, new AdjustHandler(ConvertSmiley));
		AdjustHandlers.Add(ShapeType.BlockArc, new AdjustHandler(ConvertBlockArc));
		AdjustHandlers.Add(ShapeType.CircularArrow, new AdjustHandler(ConvertCircularArrow));
		AdjustHandlers.Add(ShapeType.LeftBrace, new AdjustHandler(ConvertBrace));
		AdjustHandlers.Add(ShapeType.RightBrace, new AdjustHandler(ConvertBrace));
		AdjustHandlers.Add(ShapeType.RightArrow, new AdjustHandler(ConvertRightArrow));
		AdjustHandlers.Add(ShapeType.NotchedRightArrow, new AdjustHandler(ConvertRightArrow));
		AdjustHandlers.Add(ShapeType.LeftArrow, new AdjustHandler(ConvertLeftArrow));
		AdjustHandlers.Add(ShapeType.DownArrow, new AdjustHandler(ConvertDownArrow));
		AdjustHandlers.Add(ShapeType.UpArrow, new AdjustHandler(ConvertUpArrow));
		AdjustHandlers.Add(ShapeType.Hexagon, new AdjustHandler(ConvertHexagon));
		AdjustHandlers.Add(ShapeType.Pentagon, new AdjustHandler(ConvertPentagon));
		AdjustHandlers.Add(ShapeType.LeftRightArrow, new AdjustHandler(ConvertLeftArrow));
		AdjustHandlers.Add(ShapeType.UpDownArrow, new AdjustHandler(ConvertUpDownArrow));
		AdjustHandlers.Add(ShapeType.HomePlate, new AdjustHandler(ConvertInvertedScaledByWidth));
		AdjustHandlers.Add(ShapeType.Chevron, new AdjustHandler(ConvertInvertedScaledByWidth));
		AdjustHandlers.Add(ShapeType.CurvedLeftArrow, new AdjustHandler(ConvertCurvedLeftArrow));
		AdjustHandlers.Add(ShapeType.CurvedRightArrow, new AdjustHandler(ConvertCurvedRightArrow));
		AdjustHandlers.Add(ShapeType.CurvedUpArrow, new AdjustHandler(ConvertCurvedUpArrow));
		AdjustHandlers.Add(ShapeType.CurvedDownArrow, new AdjustHandler(ConvertCurvedDownArrow));
		AdjustHandlers.Add(ShapeType.Wave, new AdjustHandler(ConvertWave));
		AdjustHandlers.Add(ShapeType.DoubleWave, new AdjustHandler(ConvertWave));
		AdjustHandlers.Add(ShapeType.CalloutRightArrow, new AdjustHandler(ConvertCalloutRightArrow));
		AdjustHandlers.Add(ShapeType.CalloutLeftArrow, new AdjustHandler(ConvertCalloutLeftArrow));
		AdjustHandlers.Add(ShapeType.CalloutDownArrow, new AdjustHandler(ConvertCalloutDownArrow));
		AdjustHandlers.Add(ShapeType.CalloutUpArrow, new AdjustHandler(ConvertCalloutUpArrow));
		AdjustHandlers.Add(ShapeType.CalloutLeftRightArrow, new AdjustHandler(ConvertCalloutLeftRightArrow));
		AdjustHandlers.Add(ShapeType.CalloutUpDownArrow, new AdjustHandler(ConvertCalloutUpDownArrow));
		AdjustHandlers.Add(ShapeType.FourPointedStar, new AdjustHandler(ConvertStar));
		AdjustHandlers.Add(ShapeType.FivePointedStar, new AdjustHandler(ConvertFivePointedStar));
		AdjustHandlers.Add(ShapeType.SixPointedStar, new AdjustHandler(ConvertStar));
		AdjustHandlers.Add(ShapeType.EightPointedStar, new AdjustHandler(ConvertStar));
		AdjustHandlers.Add(ShapeType.TwelvePointedStar, new AdjustHandler(ConvertStar));
		AdjustHandlers.Add(ShapeType.SixteenPointedStar, new AdjustHandler(ConvertStar));
		AdjustHandlers.Add(ShapeType.TwentyFourPointedStar, new AdjustHandler(ConvertStar));
		AdjustHandlers.Add(ShapeType.ThirtyTwoPointedStar, new AdjustHandler(ConvertStar));
		AdjustHandlers.Add(ShapeType.EllipseRibbon, new AdjustHandler(ConvertEllipseRibbon));
		AdjustHandlers.Add(ShapeType.EllipseRibbon2, new AdjustHandler(ConvertEllipseRibbon2));
		AdjustHandlers.Add(ShapeType.Ribbon, new AdjustHandler(ConvertRibbon));
		AdjustHandlers.Add(ShapeType.Ribbon2, new AdjustHandler(ConvertRibbon2));
		AdjustHandlers.Add(ShapeType.CalloutWedgeEllipse, new AdjustHandler(ConvertCalloutWedge));
		AdjustHandlers.Add(ShapeType.CalloutWedgeRoundRectangle, new AdjustHandler(ConvertCalloutWedgeRoundRectangle));
		AdjustHandlers.Add(ShapeType.CalloutWedgeRectangle, new AdjustHandler(ConvertCalloutWedge));
		AdjustHandlers.Add(ShapeType.CalloutCloud, new AdjustHandler(ConvertCalloutWedge));
		AdjustHandlers.Add(ShapeType.Callout1, new AdjustHandler(ConvertCallout1));
		AdjustHandlers.Add(ShapeType.Callout1WithBorder, new AdjustHandler(ConvertCallout1));
		AdjustHandlers.Add(ShapeType.Callout1WithAccent, new AdjustHandler(ConvertCallout1));
		AdjustHandlers.Add(ShapeType.Callout1WithBorderAndAccent, new AdjustHandler(ConvertCallout1));
		AdjustHandlers.Add(ShapeType.Callout2, new AdjustHandler(ConvertCallout2));
		AdjustHandlers.Add(ShapeType.Callout2WithBorder, new AdjustHandler(ConvertCallout2));
		AdjustHandlers.Add(ShapeType.Callout2WithAccent, new AdjustHandler(ConvertCallout2));
		AdjustHandlers.Add(ShapeType.Callout2WithBorderAndAccent, new AdjustHandler(ConvertCallout2));
		AdjustHandlers.Add(ShapeType.Callout3, new AdjustHandler(ConvertCallout3));
		AdjustHandlers.Add(ShapeType.Callout3WithBorder, new AdjustHandler(ConvertCallout3));
		AdjustHandlers.Add(ShapeType.Callout3WithAccent, new AdjustHandler(ConvertCallout3));
		AdjustHandlers.Add(ShapeType.Callout3WithBorderAndAccent, new AdjustHandler(ConvertCallout3));
	}

	/// <summary>
	/// Linear rescale by 1000/216, so 0 to 21600 becomes 0 to 100000: 5400 gives 25000, and 1 gives
	/// 4.63, rounded to 5. Math.Round rounds halves to even. Only the first
	/// Math.Min(adjusts.Length, values.Length) entries are written, the rest are left untouched,
	/// and an empty array writes nothing.
	/// </summary>
	private static void ConvertDefault(float width, float height, ShapeAdjust[] adjusts, int[] values)
	{
		int num = Math.Min(adjusts.Length, values.Length);
		for (int i = 0; i < num; i++)
		{
			adjusts[i].RawValue = (long)Math.Round(values[i] * 1000d / 216d);
		}
	}

	/// <summary>
	/// Measures from the far end by taking 21600 minus the value before the usual rescale. So 18900
	/// becomes 2700 and then 12500, and 0 becomes 100000.
	/// </summary>
	private static void ConvertInverted(float width, float height, ShapeAdjust[] adjusts, int[] values)
	{
		int num = Math.Min(adjusts.Length, values.Length);
		for (int i = 0; i < num; i++)
		{
			adjusts[i].RawValue = (long)Math.Round((21600 - values[i]) * 1000d / 216d);
		}
	}

	/// <summary>
	/// Multiplies the rescaled value by height / min(height, width), a factor of 1 whenever width
	/// is not smaller than height. For example, height 200, width 100 and value 2160 give 10000
	/// times 2, which is 20000.
	/// </summary>
	private static void ConvertScaledByHeight(float width, float height, ShapeAdjust[] adjusts, int[] values)
	{
		int num = Math.Min(adjusts.Length, values.Length);
		for (int i = 0; i < num; i++)
		{
			adjusts[i].RawValue = (long)Math.Round(values[i] * 1000d / 216d * height / Math.Min(height, width));
		}
	}

	/// <summary>
	/// Mirror of ConvertScaledByHeight using width: a shape 300 wide and 100 high triples the
	/// rescaled value.
	/// </summary>
	private static void ConvertScaledByWidth(float width, float height, ShapeAdjust[] adjusts, int[] values)
	{
		int num = Math.Min(adjusts.Length, values.Length);
		for (int i = 0; i < num; i++)
		{
			adjusts[i].RawValue = (long)Math.Round(values[i] * 1000d / 216d * width / Math.Min(height, width));
		}
	}

	/// <summary>
	/// Combines the inversion with the width factor: value 16200 on a 200 by 100 shape gives 5400,
	/// then 25000, then 50000.
	/// </summary>
	private static void ConvertInvertedScaledByWidth(float width, float height, ShapeAdjust[] adjusts, int[] values)
	{
		int num = Math.Min(adjusts.Length, values.Length);
		for (int i = 0; i < num; i++)
		{
			adjusts[i].RawValue = (long)Math.Round((21600 - values[i]) * 1000d / 216d * width / Math.Min(height, width));
		}
	}

	/// <summary>
	/// Writes Value, not RawValue. Each input is divided by 65536, reduced modulo 360 and rounded
	/// to whole degrees. C# % keeps the dividend's sign, so negative results are lifted by 360; for
	/// example, -5898240 gives -90, stored as 270.
	/// </summary>
	private static void ConvertArcAngle(float width, float height, ShapeAdjust[] adjusts, int[] values)
	{
		int num = Math.Min(adjusts.Length, values.Length);
		for (int i = 0; i < num; i++)
		{
			adjusts[i].Value = (long)Math.Round((double)(values[i] / 65536f % 360f));
			if (adjusts[i].Value < 0f)
			{
				adjusts[i].Value += 360f;
			}
		}
	}

	/// <summary>
	/// Offsets by 15510 and scales by 500/216, half the usual factor. So 17520 gives 2010 times 500
	/// / 216, about 4652.8, rounded to 4653; values below 15510 come out negative.
	/// </summary>
	private static void ConvertSmiley(float width, float height, ShapeAdjust[] adjusts, int[] values)
	{
		int num = Math.Min(adjusts.Length, values.Length);
		for (int i = 0; i < num; i++)
		{
			adjusts[i].RawValue = (long)Math.Round((values[i] - 15510) * 500d / 216d);
		}
	}

	/// <summary>
	/// Indexes fixed positions, so it needs at least two values and three adjusts.
	/// </summary>
	private static void ConvertBlockArc(float width, float height, ShapeAdjust[] adjusts, int[] values)
	{
		// Converts the first value to radians after the same 65536 division used by
		// ConvertArcAngle.
		double num = values[0] / 65536f / 180f * Math.PI;
		// Adjusts the angle for the shape's aspect by weighting the sine with height and the
		// cosine with width before Atan2. For 45 degrees on a 200 by 100 shape, Atan2(70.7, 141.4)
		// is about 26.57, stored as 27.
		adjusts[0].Value = (long)Math.Round(Math.Atan2(Math.Sin(num) * height, Math.Cos(num) * width) / Math.PI * 180d);
		if (adjusts[0].Value < 0f)
		{
			adjusts[0].Value += 360f;
		}
		// The second angle is the first reflected about 90 degrees (180 minus the first), wrapped
		// into 0 to 360. So 27 gives 153, and a first angle of 270 gives -90, stored as 270.
		adjusts[1].Value = 180f - adjusts[0].Value;
		if (adjusts[1].Value < 0f)
		{
			adjusts[1].Value += 360f;
		}
		// The third adjust is the plain 1000/216 rescale of the second value.
		adjusts[2].RawValue = (long)Math.Round(values[1] * 1000d / 216d);
	}

	/// <summary>
	/// Applies the same aspect correction as ConvertBlockArc, but to two independent angles,
	/// values[0] and values[1]. values[2] is rescaled plainly, so three entries of each array are
	/// needed.
	/// </summary>
	private static void ConvertCircularArrow(float width, float height, ShapeAdjust[] adjusts, int[] values)
	{
		double num = values[0] / 65536f / 180f * Math.PI;
		adjusts[0].Value = (long)Math.Round(Math.Atan2(Math.Sin(num) * height, Math.Cos(num) * width) / Math.PI * 180d);
		if (adjusts[0].Value < 0f)
		{
			adjusts[0].Value += 360f;
		}
		num = values[1] / 65536f / 180f * Math.PI;
		adjusts[1].Value = (long)Math.Round(Math.Atan2(Math.Sin(num) * height, Math.Cos(num) * width) / Math.PI * 180d);
		if (adjusts[1].Value < 0f)
		{
			adjusts[1].Value += 360f;
		}
		adjusts[2].RawValue = (long)Math.Round(values[2] * 1000d / 216d);
	}

	/// <summary>
	/// The first value is scaled by height / min(height, width) and the second is plain, so a shape
	/// wider than it is tall leaves both unscaled.
	/// </summary>
	private static void ConvertBrace(float width, float height, ShapeAdjust[] adjusts, int[] values)
	{
		adjusts[0].RawValue = (long)Math.Round(values[0] * 1000d / 216d * height / Math.Min(height, width));
		adjusts[1].RawValue = (long)Math.Round(values[1] * 1000d / 216d);
	}

	/// <summary>
	/// The indices are swapped: adjusts[0] comes from values[1], and adjusts[1] from values[0].
	/// </summary>
	private static void ConvertRightArrow(float width, float height, ShapeAdjust[] adjusts, int[] values)
	{
		// Distance of values[1] from 10800, doubled by the 2000 factor: 5400 gives 5400 times 2000
		// / 216, which is 50000, and 10800 gives 0.
		adjusts[0].RawValue = (long)Math.Round((10800 - values[1]) * 2000d / 216d);
		// Length measured back from 21600 and stretched by width / min(height, width).
		adjusts[1].RawValue = (long)Math.Round((21600 - values[0]) * 1000d / 216d * width / Math.Min(height, width));
	}

	/// <summary>
	/// Same as ConvertRightArrow, except that values[0] is used as it is rather than subtracted
	/// from 21600. LeftRightArrow is registered with this converter too.
	/// </summary>
	private static void ConvertLeftArrow(float width, float height, ShapeAdjust[] adjusts, int[] values)
	{
		adjusts[0].RawValue = (long)Math.Round((10800 - values[1]) * 2000d / 216d);
		adjusts[1].RawValue = (long)Math.Round(values[0] * 1000d / 216d * width / Math.Min(height, width));
	}

	/// <summary>
	/// Vertical counterpart of ConvertRightArrow: the second adjust is stretched by height instead
	/// of width.
	/// </summary>
	private static void ConvertDownArrow(float width, float height, ShapeAdjust[] adjusts, int[] values)
	{
		adjusts[0].RawValue = (long)Math.Round((10800 - values[1]) * 2000d / 216d);
		adjusts[1].RawValue = (long)Math.Round((21600 - values[0]) * 1000d / 216d * height / Math.Min(height, width));
	}

	/// <summary>
	/// Vertical counterpart of ConvertLeftArrow, stretched by height.
	/// </summary>
	private static void ConvertUpArrow(float width, float height, ShapeAdjust[] adjusts, int[] values)
	{
		adjusts[0].RawValue = (long)Math.Round((10800 - values[1]) * 2000d / 216d);
		adjusts[1].RawValue = (long)Math.Round(values[0] * 1000d / 216d * height / Math.Min(height, width));
	}

	/// <summary>
	/// Reads only values[0], stretched by width. The second adjust is a fixed constant.
	/// </summary>
	private static void ConvertHexagon(float width, float height, ShapeAdjust[] adjusts, int[] values)
	{
		adjusts[0].RawValue = (long)Math.Round(values[0] * 1000d / 216d * width / Math.Min(height, width));
		adjusts[1].RawValue = 115470L;
	}

	/// <summary>
	/// Ignores values, width and height and writes two fixed constants, so values may be empty but
	/// adjusts needs two entries.
	/// </summary>
	private static void ConvertPentagon(float width, float height, ShapeAdjust[] adjusts, int[] values)
	{
		adjusts[0].RawValue = 105146L;
		adjusts[1].RawValue = 110557L;
	}

	/// <summary>
	/// Unlike the other arrow converters, values[0] feeds the centred, doubled first adjust and
	/// values[1] feeds the height-scaled second. On a square shape, values 5400 and 5400 give 50000
	/// and 25000.
	/// </summary>
	private static void ConvertUpDownArrow(float width, float height, ShapeAdjust[] adjusts, int[] values)
	{
		adjusts[0].RawValue = (long)Math.Round((10800 - values[0]) * 2000d / 216d);
		adjusts[1].RawValue = (long)Math.Round(values[1] * 1000d / 216d * height / Math.Min(height, width));
	}

	private static void ConvertCurvedLeftArrow(float width, float height, ShapeAdjust[] adjusts, int[] values)
	{
		// Shared scale base: the first two adjusts are stretched by height / num and the third by
		// width / num.
		double num = Math.Min(width, height);
		// Example on a square shape: values[0] 12960 and values[1] 19440 give 2 times 19440 minus
		// 12960 minus 21600, which is 4320, and so 20000.
		adjusts[0].RawValue = (long)Math.Round((2 * values[1] - values[0] - 21600) * 1000d / 216d * height / num);
		// Reads back the adjusts[0].RawValue just written, so these two lines must stay in this
		// order. With the same numbers, 2 times 6480 is 12960, which gives 60000; minus 20000,
		// that leaves 40000.
		adjusts[1].RawValue = (long)Math.Round(2 * (values[1] - values[0]) * 1000d / 216d * height / num) - adjusts[0].RawValue;
		// The left and up variants measure values[2] from 21600; the right and down variants use
		// it directly.
		double num2 = 21600 - values[2];
		// 4.6656E+08 is 21600 squared, so num3 lies between 1 and 2 while num2 stays within plus
		// or minus 21600. Outside that range, Math.Sqrt returns NaN.
		double num3 = Math.Sqrt(4.6656E+08 - num2 * num2) / 21600.0 + 1.0;
		double num4 = (values[0] + 21600 - values[1]) / 2.0;
		double num5 = (values[0] - values[1] + 21600d) / 2.0;
		// num4 and num5 evaluate to the same number, so num6 works out to 1 minus num3 whenever
		// num5 is not zero.
		double num6 = (num5 - num3 * num4) / num5;
		// Example: values[2] 10800 gives num2 10800, num3 about 1.866 and num6 about -0.866. Then
		// sqrt(1 minus 0.75) is 0.5, giving 25000 on a square shape; values[2] 21600 gives num3 2
		// and a result of 0.
		adjusts[2].RawValue = (long)Math.Round(Math.Sqrt(1.0 - num6 * num6) * 100000.0 / 2.0 * width / num);
	}

	/// <summary>
	/// Same formula as ConvertCurvedLeftArrow, except that num2 is values[2] itself, so values[2] 0
	/// gives num3 2 and a third adjust of 0.
	/// </summary>
	private static void ConvertCurvedRightArrow(float width, float height, ShapeAdjust[] adjusts, int[] values)
	{
		double num = Math.Min(width, height);
		adjusts[0].RawValue = (long)Math.Round((2 * values[1] - values[0] - 21600) * 1000d / 216d * height / num);
		adjusts[1].RawValue = (long)Math.Round(2 * (values[1] - values[0]) * 1000d / 216d * height / num) - adjusts[0].RawValue;
		double num2 = values[2];
		double num3 = Math.Sqrt(4.6656E+08 - num2 * num2) / 21600.0 + 1.0;
		double num4 = (values[0] + 21600 - values[1]) / 2.0;
		double num5 = (values[0] - values[1] + 21600d) / 2.0;
		double num6 = (num5 - num3 * num4) / num5;
		adjusts[2].RawValue = (long)Math.Round(Math.Sqrt(1.0 - num6 * num6) * 100000.0 / 2.0 * width / num);
	}

	/// <summary>
	/// ConvertCurvedLeftArrow with the axes swapped: width stretches the first two adjusts and
	/// height stretches the third.
	/// </summary>
	private static void ConvertCurvedUpArrow(float width, float height, ShapeAdjust[] adjusts, int[] values)
	{
		double num = Math.Min(width, height);
		adjusts[0].RawValue = (long)Math.Round((2 * values[1] - values[0] - 21600) * 1000d / 216d * width / num);
		adjusts[1].RawValue = (long)Math.Round(2 * (values[1] - values[0]) * 1000d / 216d * width / num) - adjusts[0].RawValue;
		double num2 = 21600 - values[2];
		double num3 = Math.Sqrt(4.6656E+08 - num2 * num2) / 21600.0 + 1.0;
		double num4 = (values[0] + 21600 - values[1]) / 2.0;
		double num5 = (values[0] - values[1] + 21600d) / 2.0;
		double num6 = (num5 - num3 * num4) / num5;
		adjusts[2].RawValue = (long)Math.Round(Math.Sqrt(1.0 - num6 * num6) * 100000.0 / 2.0 * height / num);
	}

	/// <summary>
	/// Swapped-axis form of ConvertCurvedRightArrow, with num2 taken from values[2] unchanged.
	/// </summary>
	private static void ConvertCurvedDownArrow(float width, float height, ShapeAdjust[] adjusts, int[] values)
	{
		double num = Math.Min(width, height);
		adjusts[0].RawValue = (long)Math.Round((2 * values[1] - values[0] - 21600) * 1000d / 216d * width / num);
		adjusts[1].RawValue = (long)Math.Round(2 * (values[1] - values[0]) * 1000d / 216d * width / num) - adjusts[0].RawValue;
		double num2 = values[2];
		double num3 = Math.Sqrt(4.6656E+08 - num2 * num2) / 21600.0 + 1.0;
		double num4 = (values[0] + 21600 - values[1]) / 2.0;
		double num5 = (values[0] - values[1] + 21600d) / 2.0;
		double num6 = (num5 - num3 * num4) / num5;
		adjusts[2].RawValue = (long)Math.Round(Math.Sqrt(1.0 - num6 * num6) * 100000.0 / 2.0 * height / num);
	}

	/// <summary>
	/// The first value is rescaled plainly. The second is centred on 10800, so 11880 gives 5000 and
	/// 9720 gives -5000. DoubleWave uses the same mapping.
	/// </summary>
	private static void ConvertWave(float width, float height, ShapeAdjust[] adjusts, int[] values)
	{
		adjusts[0].RawValue = (long)Math.Round(values[0] * 1000d / 216d);
		adjusts[1].RawValue = (long)Math.Round((values[1] - 10800) * 1000d / 216d);
	}

	/// <summary>
	/// Reorders four inputs. adjusts[0] comes from values[3] (centred, doubled, height-scaled) and
	/// adjusts[1] from values[1] (centred, height-scaled). adjusts[2] comes from values[2]
	/// (measured from 21600, width-scaled), and adjusts[3] from values[0] (plain).
	/// </summary>
	private static void ConvertCalloutRightArrow(float width, float height, ShapeAdjust[] adjusts, int[] values)
	{
		adjusts[0].RawValue = (long)Math.Round((10800 - values[3]) * 2000d / 216d * height / Math.Min(height, width));
		adjusts[1].RawValue = (long)Math.Round((10800 - values[1]) * 1000d / 216d * height / Math.Min(height, width));
		adjusts[2].RawValue = (long)Math.Round((21600 - values[2]) * 1000d / 216d * width / Math.Min(height, width));
		adjusts[3].RawValue = (long)Math.Round(values[0] * 1000d / 216d);
	}

	/// <summary>
	/// Differs from the right-arrow callout only in adjusts[2], which uses values[2] directly, and
	/// adjusts[3], which is measured from 21600.
	/// </summary>
	private static void ConvertCalloutLeftArrow(float width, float height, ShapeAdjust[] adjusts, int[] values)
	{
		adjusts[0].RawValue = (long)Math.Round((10800 - values[3]) * 2000d / 216d * height / Math.Min(height, width));
		adjusts[1].RawValue = (long)Math.Round((10800 - values[1]) * 1000d / 216d * height / Math.Min(height, width));
		adjusts[2].RawValue = (long)Math.Round(values[2] * 1000d / 216d * width / Math.Min(height, width));
		adjusts[3].RawValue = (long)Math.Round((21600 - values[0]) * 1000d / 216d);
	}

	/// <summary>
	/// Vertical form of ConvertCalloutRightArrow: width scales the first two adjusts and height the
	/// third.
	/// </summary>
	private static void ConvertCalloutDownArrow(float width, float height, ShapeAdjust[] adjusts, int[] values)
	{
		adjusts[0].RawValue = (long)Math.Round((10800 - values[3]) * 2000d / 216d * width / Math.Min(height, width));
		adjusts[1].RawValue = (long)Math.Round((10800 - values[1]) * 1000d / 216d * width / Math.Min(height, width));
		adjusts[2].RawValue = (long)Math.Round((21600 - values[2]) * 1000d / 216d * height / Math.Min(height, width));
		adjusts[3].RawValue = (long)Math.Round(values[0] * 1000d / 216d);
	}

	/// <summary>
	/// Vertical form of ConvertCalloutLeftArrow: width scales the first two adjusts and height the
	/// third.
	/// </summary>
	private static void ConvertCalloutUpArrow(float width, float height, ShapeAdjust[] adjusts, int[] values)
	{
		adjusts[0].RawValue = (long)Math.Round((10800 - values[3]) * 2000d / 216d * width / Math.Min(height, width));
		adjusts[1].RawValue = (long)Math.Round((10800 - values[1]) * 1000d / 216d * width / Math.Min(height, width));
		adjusts[2].RawValue = (long)Math.Round(values[2] * 1000d / 216d * height / Math.Min(height, width));
		adjusts[3].RawValue = (long)Math.Round((21600 - values[0]) * 1000d / 216d);
	}

	/// <summary>
	/// Distance of values[0] below 10800: 8100 gives 2700, then 12500, and values above 10800 give
	/// negative results. Every registered star type except the five-pointed one uses this
	/// converter.
	/// </summary>
	private static void ConvertStar(float width, float height, ShapeAdjust[] adjusts, int[] values)
	{
		adjusts[0].RawValue = (long)Math.Round((10800 - values[0]) * 1000d / 216d);
	}

	/// <summary>
	/// Ignores all inputs and writes three fixed constants, so adjusts needs three entries.
	/// </summary>
	private static void ConvertFivePointedStar(float width, float height, ShapeAdjust[] adjusts, int[] values)
	{
		adjusts[0].RawValue = 19098L;
		adjusts[1].RawValue = 105146L;
		adjusts[2].RawValue = 110557L;
	}

	/// <summary>
	/// values[0] is rescaled plainly, values[1] is doubled (5400 gives 50000), and values[2] is
	/// measured from 21600.
	/// </summary>
	private static void ConvertEllipseRibbon(float width, float height, ShapeAdjust[] adjusts, int[] values)
	{
		adjusts[0].RawValue = (long)Math.Round(values[0] * 1000d / 216d);
		adjusts[1].RawValue = (long)Math.Round(values[1] * 2000d / 216d);
		adjusts[2].RawValue = (long)Math.Round((21600 - values[2]) * 1000d / 216d);
	}

	/// <summary>
	/// Like ConvertEllipseRibbon, but the doubled middle value is measured from 21600 and the third
	/// value is plain.
	/// </summary>
	private static void ConvertEllipseRibbon2(float width, float height, ShapeAdjust[] adjusts, int[] values)
	{
		adjusts[0].RawValue = (long)Math.Round(values[0] * 1000d / 216d);
		adjusts[1].RawValue = (long)Math.Round((21600 - values[1]) * 2000d / 216d);
		adjusts[2].RawValue = (long)Math.Round(values[2] * 1000d / 216d);
	}

	/// <summary>
	/// The indices are swapped: adjusts[0] is values[1] rescaled, and adjusts[1] is values[0]
	/// centred on 10800 and doubled.
	/// </summary>
	private static void ConvertRibbon(float width, float height, ShapeAdjust[] adjusts, int[] values)
	{
		adjusts[0].RawValue = (long)Math.Round(values[1] * 1000d / 216d);
		adjusts[1].RawValue = (long)Math.Round((10800 - values[0]) * 2000d / 216d);
	}

	/// <summary>
	/// Same as ConvertRibbon, except that adjusts[0] measures values[1] from 21600.
	/// </summary>
	private static void ConvertRibbon2(float width, float height, ShapeAdjust[] adjusts, int[] values)
	{
		adjusts[0].RawValue = (long)Math.Round((21600 - values[1]) * 1000d / 216d);
		adjusts[1].RawValue = (long)Math.Round((10800 - values[0]) * 2000d / 216d);
	}

	/// <summary>
	/// Both values are centred on 10800, so a point at 0 and 21600 gives -50000 and 50000. The
	/// wedge rectangle, wedge ellipse and cloud callouts all use this converter.
	/// </summary>
	private static void ConvertCalloutWedge(float width, float height, ShapeAdjust[] adjusts, int[] values)
	{
		adjusts[0].RawValue = (long)Math.Round((values[0] - 10800) * 1000d / 216d);
		adjusts[1].RawValue = (long)Math.Round((values[1] - 10800) * 1000d / 216d);
	}

	/// <summary>
	/// Same as ConvertCalloutWedge, plus a fixed third adjust.
	/// </summary>
	private static void ConvertCalloutWedgeRoundRectangle(float width, float height, ShapeAdjust[] adjusts, int[] values)
	{
		adjusts[0].RawValue = (long)Math.Round((values[0] - 10800) * 1000d / 216d);
		adjusts[1].RawValue = (long)Math.Round((values[1] - 10800) * 1000d / 216d);
		adjusts[2].RawValue = 16667L;
	}

	/// <summary>
	/// Copies four values in reverse order with the plain rescale, so both arrays need at least
	/// four entries.
	/// </summary>
	private static void ConvertCallout1(float width, float height, ShapeAdjust[] adjusts, int[] values)
	{
		adjusts[0].RawValue = (long)Math.Round(values[3] * 1000d / 216d);
		adjusts[1].RawValue = (long)Math.Round(values[2] * 1000d / 216d);
		adjusts[2].RawValue = (long)Math.Round(values[1] * 1000d / 216d);
		adjusts[3].RawValue = (long)Math.Round(values[0] * 1000d / 216d);
	}

	/// <summary>
	/// Copies six values in reverse order, so values[5] becomes adjusts[0].
	/// </summary>
	private static void ConvertCallout2(float width, float height, ShapeAdjust[] adjusts, int[] values)
	{
		adjusts[0].RawValue = (long)Math.Round(values[5] * 1000d / 216d);
		adjusts[1].RawValue = (long)Math.Round(values[4] * 1000d / 216d);
		adjusts[2].RawValue = (long)Math.Round(values[3] * 1000d / 216d);
		adjusts[3].RawValue = (long)Math.Round(values[2] * 1000d / 216d);
		adjusts[4].RawValue = (long)Math.Round(values[1] * 1000d / 216d);
		adjusts[5].RawValue = (long)Math.Round(values[0] * 1000d / 216d);
	}

	/// <summary>
	/// Copies eight values in reverse order: values[7] becomes adjusts[0] and values[0] becomes
	/// adjusts[7].
	/// </summary>
	private static void ConvertCallout3(float width, float height, ShapeAdjust[] adjusts, int[] values)
	{
		adjusts[0].RawValue = (long)Math.Round(values[7] * 1000d / 216d);
		adjusts[1].RawValue = (long)Math.Round(values[6] * 1000d / 216d);
		adjusts[2].RawValue = (long)Math.Round(values[5] * 1000d / 216d);
		adjusts[3].RawValue = (long)Math.Round(values[4] * 1000d / 216d);
		adjusts[4].RawValue = (long)Math.Round(values[3] * 1000d / 216d);
		adjusts[5].RawValue = (long)Math.Round(values[2] * 1000d / 216d);
		adjusts[6].RawValue = (long)Math.Round(values[1] * 1000d / 216d);
		adjusts[7].RawValue = (long)Math.Round(values[0] * 1000d / 216d);
	}

	/// <summary>
	/// Like ConvertCalloutLeftArrow, except that the last adjust is values[0] centred on 10800 and
	/// doubled.
	/// </summary>
	private static void ConvertCalloutLeftRightArrow(float width, float height, ShapeAdjust[] adjusts, int[] values)
	{
		adjusts[0].RawValue = (long)Math.Round((10800 - values[3]) * 2000d / 216d * height / Math.Min(height, width));
		adjusts[1].RawValue = (long)Math.Round((10800 - values[1]) * 1000d / 216d * height / Math.Min(height, width));
		adjusts[2].RawValue = (long)Math.Round(values[2] * 1000d / 216d * width / Math.Min(height, width));
		adjusts[3].RawValue = (long)Math.Round((10800 - values[0]) * 2000d / 216d);
	}

	/// <summary>
	/// Vertical form of ConvertCalloutLeftRightArrow: width scales the first two adjusts and height
	/// the third.
	/// </summary>
	private static void ConvertCalloutUpDownArrow(float width, float height, ShapeAdjust[] adjusts, int[] values)
	{
		adjusts[0].RawValue = (long)Math.Round((10800 - values[3]) * 2000d / 216d * width / Math.Min(height, width));
		adjusts[1].RawValue = (long)Math.Round((10800 - values[1]) * 1000d / 216d * width / Math.Min(height, width));
		adjusts[2].RawValue = (long)Math.Round(values[2] * 1000d / 216d * height / Math.Min(height, width));
		adjusts[3].RawValue = (long)Math.Round((10800 - values[0]) * 2000d / 216d);
	}

	/// <summary>
	/// The signature every converter shares. Width and height are read only by the converters that
	/// apply aspect scaling or angle correction.
	/// </summary>
	private delegate void AdjustHandler(float width, float height, ShapeAdjust[] adjusts, int[] values);
}

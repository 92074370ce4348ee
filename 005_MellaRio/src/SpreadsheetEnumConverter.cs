/*
 * Converts spreadsheet enum values to and from their text forms, converts numbers to and from
 * invariant-culture strings, and decodes `_xHHHH_` escapes in text. Every text form comes from
 * RecordTableEnumerator.b. Three parsers keep a text-to-index dictionary in a static LookupTables
 * field. Each dictionary is built on the first call and reused afterwards, and a switch then maps
 * the index to an enum value, so the index given in each Add call must match its case label. The
 * parsers handle null or unknown text differently: icon sets throw, dynamic filters yield None,
 * operators yield Equal and date groupings yield Day.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using RecordTableEnumerator = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator;
using FilterOperatorType = MellaRio.Core.Spreadsheet.AutoFilter.FilterOperatorType;
using DynamicFilterType = MellaRio.Core.Spreadsheet.AutoFilter.DynamicFilterType;
using DateTimeGroupingType = MellaRio.Core.Spreadsheet.AutoFilter.DateTimeGroupingType;
using IconSetType = MellaRio.IconSetType;
using PrstGeomShapeType = MellaRio.PrstGeomShapeType;

/// <summary>
/// Holds no instance state; every member is static, and the only shared state is the lazily built
/// dictionaries in LookupTables.
/// </summary>
internal class SpreadsheetEnumConverter
{
	/// <summary>
	/// Expects a non-null value, because reading Length on null throws NullReferenceException
	/// before any comparison runs.
	/// </summary>
	internal static bool IsBlankOrAllValue(string value)
	{
		// A one-character value is checked only against three fixed texts with ordinal,
		// case-sensitive ==. It never reaches the case-insensitive test below, so a single
		// character can match only by exact equality.
		if (value.Length == 1)
		{
			if (value == RecordTableEnumerator.b("", 0)
				|| value == RecordTableEnumerator.b("", 0)
				|| value == RecordTableEnumerator.b("", 0))
			{
				return true;
			}
			return false;
		}
		// Longer values, including the empty string, are compared ignoring case. string.Compare
		// with ignoreCase true uses the current culture, and a result of 0 means equal.
		return string.Compare(value, RecordTableEnumerator.b("", 0), true) == 0;
	}

	/// <summary>
	/// Returns text for five of the operators. Equal, and any operator not listed (such as None),
	/// return null, so callers must treat null as "no operator text to write".
	/// </summary>
	internal static string FilterOperatorToText(FilterOperatorType value)
	{
		switch (value)
		{
			case FilterOperatorType.LessOrEqual:
				return RecordTableEnumerator.b("", 3);
			case FilterOperatorType.LessThan:
				return RecordTableEnumerator.b("", 3);
			case FilterOperatorType.GreaterThan:
				return RecordTableEnumerator.b("", 3);
			case FilterOperatorType.NotEqual:
				return RecordTableEnumerator.b("", 3);
			case FilterOperatorType.GreaterOrEqual:
				return RecordTableEnumerator.b("", 3);
			// Equal deliberately shares the default branch, so it produces null rather than text.
			case FilterOperatorType.Equal:
			default:
				return null;
		}
	}

	/// <summary>
	/// Maps each listed code to the shape value of the same name, with two kinds of exception. The
	/// four *Callout90 codes fold onto Callout1 or BorderCallout1, and any code not listed falls
	/// back to Rect. The result is therefore never an unmapped value.
	/// </summary>
	internal static PrstGeomShapeType PrstGeomCodeToShape(PrstGeomCode code)
	{
		switch (code)
		{
			case PrstGeomCode.RoundRect:
				return PrstGeomShapeType.RoundRect;
			case PrstGeomCode.Ellipse:
				return PrstGeomShapeType.Ellipse;
			case PrstGeomCode.Diamond:
				return PrstGeomShapeType.Diamond;
			case PrstGeomCode.Triangle:
				return PrstGeomShapeType.Triangle;
			case PrstGeomCode.RtTriangle:
				return PrstGeomShapeType.RtTriangle;
			case PrstGeomCode.Parallelogram:
				return PrstGeomShapeType.Parallelogram;
			case PrstGeomCode.Trapezoid:
				return PrstGeomShapeType.Trapezoid;
			case PrstGeomCode.Hexagon:
				return PrstGeomShapeType.Hexagon;
			case PrstGeomCode.Octagon:
				return PrstGeomShapeType.Octagon;
			case PrstGeomCode.Plus:
				return PrstGeomShapeType.Plus;
			case PrstGeomCode.Star5:
				return PrstGeomShapeType.Star5;
			case PrstGeomCode.RightArrow:
				return PrstGeomShapeType.RightArrow;
			case PrstGeomCode.HomePlate:
				return PrstGeomShapeType.HomePlate;
			case PrstGeomCode.Cube:
				return PrstGeomShapeType.Cube;
			case PrstGeomCode.Arc:
				return PrstGeomShapeType.Arc;
			case PrstGeomCode.Line:
				return PrstGeomShapeType.Line;
			case PrstGeomCode.Plaque:
				return PrstGeomShapeType.Plaque;
			case PrstGeomCode.Can:
				return PrstGeomShapeType.Can;
			case PrstGeomCode.Donut:
				return PrstGeomShapeType.Donut;
			case PrstGeomCode.StraightConnector1:
				return PrstGeomShapeType.StraightConnector1;
			case PrstGeomCode.BentConnector2:
				return PrstGeomShapeType.BentConnector2;
			case PrstGeomCode.BentConnector3:
				return PrstGeomShapeType.BentConnector3;
			case PrstGeomCode.BentConnector4:
				return PrstGeomShapeType.BentConnector4;
			case PrstGeomCode.BentConnector5:
				return PrstGeomShapeType.BentConnector5;
			case PrstGeomCode.CurvedConnector2:
				return PrstGeomShapeType.CurvedConnector2;
			case PrstGeomCode.CurvedConnector3:
				return PrstGeomShapeType.CurvedConnector3;
			case PrstGeomCode.CurvedConnector4:
				return PrstGeomShapeType.CurvedConnector4;
			case PrstGeomCode.CurvedConnector5:
				return PrstGeomShapeType.CurvedConnector5;
			case PrstGeomCode.Callout1:
				return PrstGeomShapeType.Callout1;
			case PrstGeomCode.Callout2:
				return PrstGeomShapeType.Callout2;
			case PrstGeomCode.Callout3:
				return PrstGeomShapeType.Callout3;
			case PrstGeomCode.AccentCallout1:
				return PrstGeomShapeType.AccentCallout1;
			case PrstGeomCode.AccentCallout2:
				return PrstGeomShapeType.AccentCallout2;
			case PrstGeomCode.AccentCallout3:
				return PrstGeomShapeType.AccentCallout3;
			case PrstGeomCode.BorderCallout1:
				return PrstGeomShapeType.BorderCallout1;
			case PrstGeomCode.BorderCallout2:
				return PrstGeomShapeType.BorderCallout2;
			case PrstGeomCode.BorderCallout3:
				return PrstGeomShapeType.BorderCallout3;
			case PrstGeomCode.AccentBorderCallout1:
				return PrstGeomShapeType.AccentBorderCallout1;
			case PrstGeomCode.AccentBorderCallout2:
				return PrstGeomShapeType.AccentBorderCallout2;
			case PrstGeomCode.AccentBorderCallout3:
				return PrstGeomShapeType.AccentBorderCallout3;
			case PrstGeomCode.Ribbon:
				return PrstGeomShapeType.Ribbon;
			case PrstGeomCode.Ribbon2:
				return PrstGeomShapeType.Ribbon2;
			case PrstGeomCode.Chevron:
				return PrstGeomShapeType.Chevron;
			case PrstGeomCode.Pentagon:
				return PrstGeomShapeType.Pentagon;
			case PrstGeomCode.NoSmoking:
				return PrstGeomShapeType.NoSmoking;
			case PrstGeomCode.Star8:
				return PrstGeomShapeType.Star8;
			case PrstGeomCode.Star16:
				return PrstGeomShapeType.Star16;
			case PrstGeomCode.Star32:
				return PrstGeomShapeType.Star32;
			case PrstGeomCode.WedgeRectCallout:
				return PrstGeomShapeType.WedgeRectCallout;
			case PrstGeomCode.WedgeRoundRectCallout:
				return PrstGeomShapeType.WedgeRoundRectCallout;
			case PrstGeomCode.WedgeEllipseCallout:
				return PrstGeomShapeType.WedgeEllipseCallout;
			case PrstGeomCode.Wave:
				return PrstGeomShapeType.Wave;
			case PrstGeomCode.FoldedCorner:
				return PrstGeomShapeType.FoldedCorner;
			case PrstGeomCode.LeftArrow:
				return PrstGeomShapeType.LeftArrow;
			case PrstGeomCode.DownArrow:
				return PrstGeomShapeType.DownArrow;
			case PrstGeomCode.UpArrow:
				return PrstGeomShapeType.UpArrow;
			case PrstGeomCode.LeftRightArrow:
				return PrstGeomShapeType.LeftRightArrow;
			case PrstGeomCode.UpDownArrow:
				return PrstGeomShapeType.UpDownArrow;
			case PrstGeomCode.IrregularSeal1:
				return PrstGeomShapeType.IrregularSeal1;
			case PrstGeomCode.IrregularSeal2:
				return PrstGeomShapeType.IrregularSeal2;
			case PrstGeomCode.LightningBolt:
				return PrstGeomShapeType.LightningBolt;
			case PrstGeomCode.Heart:
				return PrstGeomShapeType.Heart;
			case PrstGeomCode.QuadArrow:
				return PrstGeomShapeType.QuadArrow;
			case PrstGeomCode.LeftArrowCallout:
				return PrstGeomShapeType.LeftArrowCallout;
			case PrstGeomCode.RightArrowCallout:
				return PrstGeomShapeType.RightArrowCallout;
			case PrstGeomCode.UpArrowCallout:
				return PrstGeomShapeType.UpArrowCallout;
			case PrstGeomCode.DownArrowCallout:
				return PrstGeomShapeType.DownArrowCallout;
			case PrstGeomCode.LeftRightArrowCallout:
				return PrstGeomShapeType.LeftRightArrowCallout;
			case PrstGeomCode.UpDownArrowCallout:
				return PrstGeomShapeType.UpDownArrowCallout;
			case PrstGeomCode.QuadArrowCallout:
				return PrstGeomShapeType.QuadArrowCallout;
			case PrstGeomCode.Bevel:
				return PrstGeomShapeType.Bevel;
			case PrstGeomCode.LeftBracket:
				return PrstGeomShapeType.LeftBracket;
			case PrstGeomCode.RightBracket:
				return PrstGeomShapeType.RightBracket;
			case PrstGeomCode.LeftBrace:
				return PrstGeomShapeType.LeftBrace;
			case PrstGeomCode.RightBrace:
				return PrstGeomShapeType.RightBrace;
			case PrstGeomCode.LeftUpArrow:
				return PrstGeomShapeType.LeftUpArrow;
			case PrstGeomCode.BentUpArrow:
				return PrstGeomShapeType.BentUpArrow;
			case PrstGeomCode.BentArrow:
				return PrstGeomShapeType.BentArrow;
			case PrstGeomCode.Star24:
				return PrstGeomShapeType.Star24;
			case PrstGeomCode.StripedRightArrow:
				return PrstGeomShapeType.StripedRightArrow;
			case PrstGeomCode.NotchedRightArrow:
				return PrstGeomShapeType.NotchedRightArrow;
			case PrstGeomCode.BlockArc:
				return PrstGeomShapeType.BlockArc;
			case PrstGeomCode.SmileyFace:
				return PrstGeomShapeType.SmileyFace;
			case PrstGeomCode.VerticalScroll:
				return PrstGeomShapeType.VerticalScroll;
			case PrstGeomCode.HorizontalScroll:
				return PrstGeomShapeType.HorizontalScroll;
			case PrstGeomCode.CircularArrow:
				return PrstGeomShapeType.CircularArrow;
			case PrstGeomCode.UturnArrow:
				return PrstGeomShapeType.UturnArrow;
			case PrstGeomCode.CurvedRightArrow:
				return PrstGeomShapeType.CurvedRightArrow;
			case PrstGeomCode.CurvedLeftArrow:
				return PrstGeomShapeType.CurvedLeftArrow;
			case PrstGeomCode.CurvedUpArrow:
				return PrstGeomShapeType.CurvedUpArrow;
			case PrstGeomCode.CurvedDownArrow:
				return PrstGeomShapeType.CurvedDownArrow;
			case PrstGeomCode.CloudCallout:
				return PrstGeomShapeType.CloudCallout;
			case PrstGeomCode.EllipseRibbon:
				return PrstGeomShapeType.EllipseRibbon;
			case PrstGeomCode.EllipseRibbon2:
				return PrstGeomShapeType.EllipseRibbon2;
			case PrstGeomCode.FlowChartProcess:
				return PrstGeomShapeType.FlowChartProcess;
			case PrstGeomCode.FlowChartDecision:
				return PrstGeomShapeType.FlowChartDecision;
			case PrstGeomCode.FlowChartInputOutput:
				return PrstGeomShapeType.FlowChartInputOutput;
			case PrstGeomCode.FlowChartPredefinedProcess:
				return PrstGeomShapeType.FlowChartPredefinedProcess;
			case PrstGeomCode.FlowChartInternalStorage:
				return PrstGeomShapeType.FlowChartInternalStorage;
			case PrstGeomCode.FlowChartDocument:
				return PrstGeomShapeType.FlowChartDocument;
			case PrstGeomCode.FlowChartMultidocument:
				return PrstGeomShapeType.FlowChartMultidocument;
			case PrstGeomCode.FlowChartTerminator:
				return PrstGeomShapeType.FlowChartTerminator;
			case PrstGeomCode.FlowChartPreparation:
				return PrstGeomShapeType.FlowChartPreparation;
			case PrstGeomCode.FlowChartManualInput:
				return PrstGeomShapeType.FlowChartManualInput;
			case PrstGeomCode.FlowChartManualOperation:
				return PrstGeomShapeType.FlowChartManualOperation;
			case PrstGeomCode.FlowChartConnector:
				return PrstGeomShapeType.FlowChartConnector;
			case PrstGeomCode.FlowChartPunchedCard:
				return PrstGeomShapeType.FlowChartPunchedCard;
			case PrstGeomCode.FlowChartPunchedTape:
				return PrstGeomShapeType.FlowChartPunchedTape;
			case PrstGeomCode.FlowChartSummingJunction:
				return PrstGeomShapeType.FlowChartSummingJunction;
			case PrstGeomCode.FlowChartOr:
				return PrstGeomShapeType.FlowChartOr;
			case PrstGeomCode.FlowChartCollate:
				return PrstGeomShapeType.FlowChartCollate;
			case PrstGeomCode.FlowChartSort:
				return PrstGeomShapeType.FlowChartSort;
			case PrstGeomCode.FlowCharquasaVo:
				return PrstGeomShapeType.FlowCharquasaVo;
			case PrstGeomCode.FlowChartMerge:
				return PrstGeomShapeType.FlowChartMerge;
			case PrstGeomCode.FlowChartOnlineStorage:
				return PrstGeomShapeType.FlowChartOnlineStorage;
			case PrstGeomCode.FlowChartMagneticTape:
				return PrstGeomShapeType.FlowChartMagneticTape;
			case PrstGeomCode.FlowChartMagneticDisk:
				return PrstGeomShapeType.FlowChartMagneticDisk;
			case PrstGeomCode.FlowChartMagneticDrum:
				return PrstGeomShapeType.FlowChartMagneticDrum;
			case PrstGeomCode.FlowChartDisplay:
				return PrstGeomShapeType.FlowChartDisplay;
			case PrstGeomCode.FlowChartDelay:
				return PrstGeomShapeType.FlowChartDelay;
			case PrstGeomCode.FlowChartAlternateProcess:
				return PrstGeomShapeType.FlowChartAlternateProcess;
			case PrstGeomCode.FlowChartOffpageConnector:
				return PrstGeomShapeType.FlowChartOffpageConnector;
			// Callout90 and AccentCallout90 both become Callout1, so the accent variant is not
			// kept in the result.
			case PrstGeomCode.Callout90:
				return PrstGeomShapeType.Callout1;
			case PrstGeomCode.AccentCallout90:
				return PrstGeomShapeType.Callout1;
			case PrstGeomCode.BorderCallout90:
				return PrstGeomShapeType.BorderCallout1;
			// AccentBorderCallout90 shares BorderCallout1 with BorderCallout90, so the two cannot
			// be told apart after this conversion.
			case PrstGeomCode.AccentBorderCallout90:
				return PrstGeomShapeType.BorderCallout1;
			case PrstGeomCode.LeftRightUpArrow:
				return PrstGeomShapeType.LeftRightUpArrow;
			case PrstGeomCode.Sun:
				return PrstGeomShapeType.Sun;
			case PrstGeomCode.Moon:
				return PrstGeomShapeType.Moon;
			case PrstGeomCode.BracketPair:
				return PrstGeomShapeType.BracketPair;
			case PrstGeomCode.BracePair:
				return PrstGeomShapeType.BracePair;
			case PrstGeomCode.Star4:
				return PrstGeomShapeType.Star4;
			case PrstGeomCode.DoubleWave:
				return PrstGeomShapeType.DoubleWave;
			case PrstGeomCode.Heptagon:
				return PrstGeomShapeType.Heptagon;
			case PrstGeomCode.Decagon:
				return PrstGeomShapeType.Decagon;
			case PrstGeomCode.Dodecagon:
				return PrstGeomShapeType.Dodecagon;
			case PrstGeomCode.Star6:
				return PrstGeomShapeType.Star6;
			case PrstGeomCode.Star7:
				return PrstGeomShapeType.Star7;
			case PrstGeomCode.Star10:
				return PrstGeomShapeType.Star10;
			case PrstGeomCode.Star12:
				return PrstGeomShapeType.Star12;
			case PrstGeomCode.Round1Rect:
				return PrstGeomShapeType.Round1Rect;
			case PrstGeomCode.Round2SameRect:
				return PrstGeomShapeType.Round2SameRect;
			case PrstGeomCode.Round2DiagRect:
				return PrstGeomShapeType.Round2DiagRect;
			case PrstGeomCode.SnipRoundRect:
				return PrstGeomShapeType.SnipRoundRect;
			case PrstGeomCode.Snip1Rect:
				return PrstGeomShapeType.Snip1Rect;
			case PrstGeomCode.Snip2SameRect:
				return PrstGeomShapeType.Snip2SameRect;
			case PrstGeomCode.Snip2DiagRect:
				return PrstGeomShapeType.Snip2DiagRect;
			case PrstGeomCode.Teardrop:
				return PrstGeomShapeType.Teardrop;
			case PrstGeomCode.Pie:
				return PrstGeomShapeType.Pie;
			case PrstGeomCode.Frame:
				return PrstGeomShapeType.Frame;
			case PrstGeomCode.HalfFrame:
				return PrstGeomShapeType.HalfFrame;
			case PrstGeomCode.Corner:
				return PrstGeomShapeType.Corner;
			case PrstGeomCode.DiagStripe:
				return PrstGeomShapeType.DiagStripe;
			case PrstGeomCode.Chord:
				return PrstGeomShapeType.Chord;
			case PrstGeomCode.Cloud:
				return PrstGeomShapeType.Cloud;
			case PrstGeomCode.MathPlus:
				return PrstGeomShapeType.MathPlus;
			case PrstGeomCode.MathMinus:
				return PrstGeomShapeType.MathMinus;
			case PrstGeomCode.MathMultiply:
				return PrstGeomShapeType.MathMultiply;
			case PrstGeomCode.MathDivide:
				return PrstGeomShapeType.MathDivide;
			case PrstGeomCode.MathEqual:
				return PrstGeomShapeType.MathEqual;
			case PrstGeomCode.MathNotEqual:
				return PrstGeomShapeType.MathNotEqual;
			// Any code without its own case, including values added to PrstGeomCode later, becomes
			// a plain Rect instead of throwing.
			default:
				return PrstGeomShapeType.Rect;
		}
	}

	/// <summary>
	/// Returns the number of icons in a set, decided by which group the value falls in: 10 sets
	/// give 3, five sets give 4 and five sets give 5. For example, FourRating returns 4.
	/// </summary>
	internal static int GetIconSetIconCount(IconSetType iconSet)
	{
		switch (iconSet)
		{
			case IconSetType.ThreeArrows:
			case IconSetType.ThreeArrowsGray:
			case IconSetType.ThreeFlags:
			case IconSetType.ThreeTrafficLights1:
			case IconSetType.ThreeTrafficLights2:
			case IconSetType.ThreeSigns:
			case IconSetType.ThreeSymbols:
			case IconSetType.ThreeSymbols2:
			case IconSetType.ThreeTriangles:
			case IconSetType.ThreeStars:
				return 3;
			case IconSetType.FourArrows:
			case IconSetType.FourArrowsGray:
			case IconSetType.FourRedToBlack:
			case IconSetType.FourRating:
			case IconSetType.FourTrafficLights:
				return 4;
			case IconSetType.FiveArrows:
			case IconSetType.FiveArrowsGray:
			case IconSetType.FiveRating:
			case IconSetType.FiveQuarters:
			case IconSetType.FiveBoxes:
				return 5;
			// None, and any value not listed, gives 0, so a caller looping over the icon count
			// does no iterations for them.
			default:
				return 0;
		}
	}

	/// <summary>
	/// Parses with the invariant culture, so the result does not depend on the machine's locale.
	/// int.Parse throws ArgumentNullException on null, FormatException on text that is not an
	/// integer, and OverflowException beyond Int32 range, for example "3000000000".
	/// </summary>
	internal static int ParseInt(string value)
	{
		return int.Parse(value, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Maps text to an icon set through a cached dictionary. Unlike the other parsers here, null or
	/// unrecognised text is an error: control falls through to the throw at the end instead of
	/// returning a default.
	/// </summary>
	internal static IconSetType ParseIconSetType(string value)
	{
		// A null value skips both the lookup and the switch and reaches the throw directly. This
		// matters because Dictionary.TryGetValue would throw ArgumentNullException on a null key.
		if (value != null)
		{
			// Built only on the first call and then kept in the shared static field, so later
			// calls skip the 21 Add calls. Every key must be distinct, since Dictionary.Add throws
			// ArgumentException on a duplicate.
			if (LookupTables.bcmc == null)
			{
				// The capacity of 21 matches the 21 entries added, indices 0 to 20, so the
				// dictionary never has to grow.
				Dictionary<string, int> dictionary = new Dictionary<string, int>(21);
				dictionary.Add(RecordTableEnumerator.b("", 4), 0);
				dictionary.Add(RecordTableEnumerator.b("", 4), 1);
				dictionary.Add(RecordTableEnumerator.b("", 4), 2);
				dictionary.Add(RecordTableEnumerator.b("", 4), 3);
				dictionary.Add(RecordTableEnumerator.b("", 4), 4);
				dictionary.Add(RecordTableEnumerator.b("", 4), 5);
				dictionary.Add(RecordTableEnumerator.b("", 4), 6);
				dictionary.Add(RecordTableEnumerator.b("", 4), 7);
				dictionary.Add(RecordTableEnumerator.b("", 4), 8);
				dictionary.Add(RecordTableEnumerator.b("", 4), 9);
				dictionary.Add(RecordTableEnumerator.b("", 4), 10);
				dictionary.Add(RecordTableEnumerator.b("", 4), 11);
				dictionary.Add(RecordTableEnumerator.b("", 4), 12);
				dictionary.Add(RecordTableEnumerator.b("", 4), 13);
				dictionary.Add(RecordTableEnumerator.b("", 4), 14);
				dictionary.Add(RecordTableEnumerator.b("", 4), 15);
				dictionary.Add(RecordTableEnumerator.b("", 4), 16);
				dictionary.Add(RecordTableEnumerator.b("", 4), 17);
				dictionary.Add(RecordTableEnumerator.b("", 4), 18);
				dictionary.Add(RecordTableEnumerator.b("", 4), 19);
				dictionary.Add(RecordTableEnumerator.b("", 4), 20);
				LookupTables.bcmc = dictionary;
			}
			int index;
			// The stored index is only an intermediate key; the switch below turns it into the
			// enum value. A new entry needs both an Add call and a matching case label, or a found
			// key would fall out of the switch and throw.
			if (LookupTables.bcmc.TryGetValue(value, out index))
			{
				switch (index)
				{
					case 0:
						return IconSetType.ThreeArrows;
					case 1:
						return IconSetType.FourArrows;
					case 2:
						return IconSetType.FiveArrows;
					case 3:
						return IconSetType.ThreeArrowsGray;
					case 4:
						return IconSetType.FourArrowsGray;
					case 5:
						return IconSetType.FiveArrowsGray;
					case 6:
						return IconSetType.ThreeFlags;
					case 7:
						return IconSetType.FiveQuarters;
					case 8:
						return IconSetType.FourRating;
					case 9:
						return IconSetType.FiveRating;
					case 10:
						return IconSetType.FourRedToBlack;
					case 11:
						return IconSetType.ThreeSigns;
					case 12:
						return IconSetType.ThreeSymbols;
					case 13:
						return IconSetType.ThreeSymbols2;
					case 14:
						return IconSetType.ThreeTrafficLights1;
					case 15:
						return IconSetType.ThreeTrafficLights2;
					case 16:
						return IconSetType.FourTrafficLights;
					case 17:
						return IconSetType.ThreeStars;
					case 18:
						return IconSetType.FiveBoxes;
					case 19:
						return IconSetType.ThreeTriangles;
					// Index 20 is the only text that parses to None; it is distinct from unknown
					// text, which throws.
					case 20:
						return IconSetType.None;
				}
			}
		}
		// Reached for null, for text not in the dictionary, and for any index without a case
		// label. The exception carries the ErrorCategory.InvalidValue category.
		throw new ParseFailureException(ErrorCategory.InvalidValue, RecordTableEnumerator.b("", 4));
	}

	/// <summary>
	/// Uses the invariant culture, so the decimal separator is always '.' whatever the locale; for
	/// example, 1.5 becomes "1.5". This output round-trips through ParseDouble.
	/// </summary>
	internal static string FormatDouble(double value)
	{
		return value.ToString(CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Invariant formatting writes negatives with a plain '-', for example -42 becomes "-42", which
	/// ParseInt reads back.
	/// </summary>
	internal static string FormatInt(int value)
	{
		return value.ToString(CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Returns text for all 21 icon set values, including None, which are the same 21 that
	/// ParseIconSetType accepts.
	/// </summary>
	internal static string IconSetToText(IconSetType iconSet)
	{
		switch (iconSet)
		{
			case IconSetType.ThreeArrows:
				return RecordTableEnumerator.b("", 2);
			case IconSetType.ThreeArrowsGray:
				return RecordTableEnumerator.b("", 2);
			case IconSetType.ThreeFlags:
				return RecordTableEnumerator.b("", 2);
			case IconSetType.ThreeTrafficLights1:
				return RecordTableEnumerator.b("", 2);
			case IconSetType.ThreeTrafficLights2:
				return RecordTableEnumerator.b("", 2);
			case IconSetType.ThreeSigns:
				return RecordTableEnumerator.b("", 2);
			case IconSetType.ThreeSymbols:
				return RecordTableEnumerator.b("", 2);
			case IconSetType.ThreeSymbols2:
				return RecordTableEnumerator.b("", 2);
			case IconSetType.ThreeTriangles:
				return RecordTableEnumerator.b("", 2);
			case IconSetType.ThreeStars:
				return RecordTableEnumerator.b("", 2);
			case IconSetType.FiveBoxes:
				return RecordTableEnumerator.b("", 2);
			case IconSetType.FourArrows:
				return RecordTableEnumerator.b("", 2);
			case IconSetType.FourArrowsGray:
				return RecordTableEnumerator.b("", 2);
			case IconSetType.FourRedToBlack:
				return RecordTableEnumerator.b("", 2);
			case IconSetType.FourRating:
				return RecordTableEnumerator.b("", 2);
			case IconSetType.FourTrafficLights:
				return RecordTableEnumerator.b("", 2);
			case IconSetType.FiveArrows:
				return RecordTableEnumerator.b("", 2);
			case IconSetType.FiveArrowsGray:
				return RecordTableEnumerator.b("", 2);
			case IconSetType.FiveRating:
				return RecordTableEnumerator.b("", 2);
			case IconSetType.FiveQuarters:
				return RecordTableEnumerator.b("", 2);
			case IconSetType.None:
				return RecordTableEnumerator.b("", 2);
			// Only a value outside the enum's named members gets null here; None has its own text.
			default:
				return null;
		}
	}

	/// <summary>
	/// Parses with the invariant culture to match FormatDouble. double.Parse throws
	/// ArgumentNullException on null and FormatException on text it cannot read, and
	/// locale-specific separators such as "1,5" are not read as one and a half.
	/// </summary>
	internal static double ParseDouble(string value)
	{
		return double.Parse(value, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Maps text to a dynamic filter through a cached dictionary. Any miss, whether null, unknown
	/// text or an index without a case label, returns None instead of throwing.
	/// </summary>
	internal static DynamicFilterType ParseDynamicFilterType(string value)
	{
		// Returning before the lookup avoids the ArgumentNullException that TryGetValue raises for
		// a null key.
		if (value == null)
		{
			return DynamicFilterType.None;
		}
		// Built once and stored in LookupTables.bcmd, then reused. The 34 entries carry indices 0
		// to 33, matching the capacity and the case labels below, and a duplicate key would make
		// Add throw.
		if (LookupTables.bcmd == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(34);
			dictionary.Add(RecordTableEnumerator.b("", 0), 0);
			dictionary.Add(RecordTableEnumerator.b("", 0), 1);
			dictionary.Add(RecordTableEnumerator.b("", 0), 2);
			dictionary.Add(RecordTableEnumerator.b("", 0), 3);
			dictionary.Add(RecordTableEnumerator.b("", 0), 4);
			dictionary.Add(RecordTableEnumerator.b("", 0), 5);
			dictionary.Add(RecordTableEnumerator.b("", 0), 6);
			dictionary.Add(RecordTableEnumerator.b("", 0), 7);
			dictionary.Add(RecordTableEnumerator.b("", 0), 8);
			dictionary.Add(RecordTableEnumerator.b("", 0), 9);
			dictionary.Add(RecordTableEnumerator.b("", 0), 10);
			dictionary.Add(RecordTableEnumerator.b("", 0), 11);
			dictionary.Add(RecordTableEnumerator.b("", 0), 12);
			dictionary.Add(RecordTableEnumerator.b("", 0), 13);
			dictionary.Add(RecordTableEnumerator.b("", 0), 14);
			dictionary.Add(RecordTableEnumerator.b("", 0), 15);
			dictionary.Add(RecordTableEnumerator.b("", 0), 16);
			dictionary.Add(RecordTableEnumerator.b("", 0), 17);
			dictionary.Add(RecordTableEnumerator.b("", 0), 18);
			dictionary.Add(RecordTableEnumerator.b("", 0), 19);
			dictionary.Add(RecordTableEnumerator.b("", 0), 20);
			dictionary.Add(RecordTableEnumerator.b("", 0), 21);
			dictionary.Add(RecordTableEnumerator.b("", 0), 22);
			dictionary.Add(RecordTableEnumerator.b("", 0), 23);
			dictionary.Add(RecordTableEnumerator.b("", 0), 24);
			dictionary.Add(RecordTableEnumerator.b("", 0), 25);
			dictionary.Add(RecordTableEnumerator.b("", 0), 26);
			dictionary.Add(RecordTableEnumerator.b("", 0), 27);
			dictionary.Add(RecordTableEnumerator.b("", 0), 28);
			dictionary.Add(RecordTableEnumerator.b("", 0), 29);
			dictionary.Add(RecordTableEnumerator.b("", 0), 30);
			dictionary.Add(RecordTableEnumerator.b("", 0), 31);
			dictionary.Add(RecordTableEnumerator.b("", 0), 32);
			dictionary.Add(RecordTableEnumerator.b("", 0), 33);
			LookupTables.bcmd = dictionary;
		}
		int index;
		// Lookup uses the dictionary's default comparer, so matching is ordinal and
		// case-sensitive; text that differs only in letter case counts as unknown.
		if (!LookupTables.bcmd.TryGetValue(value, out index))
		{
			return DynamicFilterType.None;
		}
		// The index order here (averages, Last*, months, Next*, quarters, This*, then single days)
		// must stay aligned with the order of the Add calls above. Reordering one without the
		// other would silently swap filter types.
		switch (index)
		{
			case 0:
				return DynamicFilterType.AboveAverage;
			case 1:
				return DynamicFilterType.BelowAverage;
			case 2:
				return DynamicFilterType.LastMonth;
			case 3:
				return DynamicFilterType.LastQuarter;
			case 4:
				return DynamicFilterType.LastWeek;
			case 5:
				return DynamicFilterType.LastYear;
			case 6:
				return DynamicFilterType.January;
			case 7:
				return DynamicFilterType.Februray;
			case 8:
				return DynamicFilterType.March;
			case 9:
				return DynamicFilterType.April;
			case 10:
				return DynamicFilterType.May;
			case 11:
				return DynamicFilterType.June;
			case 12:
				return DynamicFilterType.July;
			case 13:
				return DynamicFilterType.August;
			case 14:
				return DynamicFilterType.September;
			case 15:
				return DynamicFilterType.October;
			case 16:
				return DynamicFilterType.November;
			case 17:
				return DynamicFilterType.December;
			case 18:
				return DynamicFilterType.NextMonth;
			case 19:
				return DynamicFilterType.NextQuarter;
			case 20:
				return DynamicFilterType.NextWeek;
			case 21:
				return DynamicFilterType.NextYear;
			case 22:
				return DynamicFilterType.Quarter1;
			case 23:
				return DynamicFilterType.Quarter2;
			case 24:
				return DynamicFilterType.Quarter3;
			case 25:
				return DynamicFilterType.Quarter4;
			case 26:
				return DynamicFilterType.ThisMonth;
			case 27:
				return DynamicFilterType.ThisQuarter;
			case 28:
				return DynamicFilterType.ThisWeek;
			case 29:
				return DynamicFilterType.ThisYear;
			case 30:
				return DynamicFilterType.Today;
			case 31:
				return DynamicFilterType.Tomorrow;
			case 32:
				return DynamicFilterType.YearToDate;
			case 33:
				return DynamicFilterType.Yesterday;
			// Cannot be reached for any index in the dictionary; it keeps the method total if an
			// Add gets an index with no case.
			default:
				return DynamicFilterType.None;
		}
	}

	/// <summary>
	/// Compares the value against six texts in turn with ordinal ==, returning at the first match.
	/// Null and text that matches none of them both give Day, so Day is also the default.
	/// </summary>
	internal static DateTimeGroupingType ParseDateTimeGrouping(string value)
	{
		// Null is handled first, so the comparisons below never run on null.
		if (value == null)
		{
			return DateTimeGroupingType.Day;
		}
		// Order matters only if two of these texts were equal: the earlier branch would win and
		// the later grouping could never be parsed.
		if (value == RecordTableEnumerator.b("", 19))
		{
			return DateTimeGroupingType.Day;
		}
		if (value == RecordTableEnumerator.b("", 19))
		{
			return DateTimeGroupingType.Hour;
		}
		if (value == RecordTableEnumerator.b("", 19))
		{
			return DateTimeGroupingType.Minute;
		}
		if (value == RecordTableEnumerator.b("", 19))
		{
			return DateTimeGroupingType.Month;
		}
		if (value == RecordTableEnumerator.b("", 19))
		{
			return DateTimeGroupingType.Second;
		}
		if (value == RecordTableEnumerator.b("", 19))
		{
			return DateTimeGroupingType.Year;
		}
		// Unrecognised text is treated like a missing value and becomes Day rather than an error.
		return DateTimeGroupingType.Day;
	}

	/// <summary>
	/// Returns text for all six groupings. Unlike FilterOperatorToText and IconSetToText, the
	/// default branch also returns text, so this method never returns null.
	/// </summary>
	internal static string DateTimeGroupingToText(DateTimeGroupingType grouping)
	{
		switch (grouping)
		{
			case DateTimeGroupingType.Day:
				return RecordTableEnumerator.b("", 1);
			case DateTimeGroupingType.Hour:
				return RecordTableEnumerator.b("", 1);
			case DateTimeGroupingType.Minute:
				return RecordTableEnumerator.b("", 1);
			case DateTimeGroupingType.Month:
				return RecordTableEnumerator.b("", 1);
			case DateTimeGroupingType.Second:
				return RecordTableEnumerator.b("", 1);
			case DateTimeGroupingType.Year:
				return RecordTableEnumerator.b("", 1);
			// A value outside the six named groupings still produces text instead of null.
			default:
				return RecordTableEnumerator.b("", 1);
		}
	}

	/// <summary>
	/// Returns text for every named filter type, including None, and the default branch also
	/// returns text, so the result is never null.
	/// </summary>
	internal static string DynamicFilterToText(DynamicFilterType filterType)
	{
		switch (filterType)
		{
			case DynamicFilterType.AboveAverage:
				return RecordTableEnumerator.b("", 9);
			case DynamicFilterType.BelowAverage:
				return RecordTableEnumerator.b("", 9);
			case DynamicFilterType.LastMonth:
				return RecordTableEnumerator.b("", 9);
			case DynamicFilterType.LastQuarter:
				return RecordTableEnumerator.b("", 9);
			case DynamicFilterType.LastWeek:
				return RecordTableEnumerator.b("", 9);
			case DynamicFilterType.LastYear:
				return RecordTableEnumerator.b("", 9);
			case DynamicFilterType.January:
				return RecordTableEnumerator.b("", 9);
			case DynamicFilterType.October:
				return RecordTableEnumerator.b("", 9);
			case DynamicFilterType.November:
				return RecordTableEnumerator.b("", 9);
			case DynamicFilterType.December:
				return RecordTableEnumerator.b("", 9);
			case DynamicFilterType.Februray:
				return RecordTableEnumerator.b("", 9);
			case DynamicFilterType.March:
				return RecordTableEnumerator.b("", 9);
			case DynamicFilterType.April:
				return RecordTableEnumerator.b("", 9);
			case DynamicFilterType.May:
				return RecordTableEnumerator.b("", 9);
			case DynamicFilterType.June:
				return RecordTableEnumerator.b("", 9);
			case DynamicFilterType.July:
				return RecordTableEnumerator.b("", 9);
			case DynamicFilterType.August:
				return RecordTableEnumerator.b("", 9);
			case DynamicFilterType.September:
				return RecordTableEnumerator.b("", 9);
			case DynamicFilterType.NextMonth:
				return RecordTableEnumerator.b("", 9);
			case DynamicFilterType.NextQuarter:
				return RecordTableEnumerator.b("", 9);
			case DynamicFilterType.NextWeek:
				return RecordTableEnumerator.b("", 9);
			case DynamicFilterType.NextYear:
				return RecordTableEnumerator.b("", 9);
			case DynamicFilterType.None:
				return RecordTableEnumerator.b("", 9);
			case DynamicFilterType.Quarter1:
				return RecordTableEnumerator.b("", 9);
			case DynamicFilterType.Quarter2:
				return RecordTableEnumerator.b("", 9);
			case DynamicFilterType.Quarter3:
				return RecordTableEnumerator.b("", 9);
			case DynamicFilterType.Quarter4:
				return RecordTableEnumerator.b("", 9);
			case DynamicFilterType.ThisMonth:
				return RecordTableEnumerator.b("", 9);
			case DynamicFilterType.ThisQuarter:
				return RecordTableEnumerator.b("", 9);
			case DynamicFilterType.ThisWeek:
				return RecordTableEnumerator.b("", 9);
			case DynamicFilterType.ThisYear:
				return RecordTableEnumerator.b("", 9);
			case DynamicFilterType.Today:
				return RecordTableEnumerator.b("", 9);
			case DynamicFilterType.Tomorrow:
				return RecordTableEnumerator.b("", 9);
			case DynamicFilterType.YearToDate:
				return RecordTableEnumerator.b("", 9);
			case DynamicFilterType.Yesterday:
				return RecordTableEnumerator.b("", 9);
			// A value outside the enum's named members still gets text from
			// RecordTableEnumerator.b rather than null.
			default:
				return RecordTableEnumerator.b("", 9);
		}
	}

	/// <summary>
	/// Maps text to a filter operator through a cached dictionary. Null and unknown text both
	/// return Equal; None is returned only for the text stored at index 6.
	/// </summary>
	internal static FilterOperatorType ParseFilterOperator(string value)
	{
		if (value == null)
		{
			return FilterOperatorType.Equal;
		}
		// Built once in LookupTables.bcme with seven distinct keys, indices 0 to 6, matching the
		// capacity and the switch below.
		if (LookupTables.bcme == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(7);
			dictionary.Add(RecordTableEnumerator.b("", 14), 0);
			dictionary.Add(RecordTableEnumerator.b("", 14), 1);
			dictionary.Add(RecordTableEnumerator.b("", 14), 2);
			dictionary.Add(RecordTableEnumerator.b("", 14), 3);
			dictionary.Add(RecordTableEnumerator.b("", 14), 4);
			dictionary.Add(RecordTableEnumerator.b("", 14), 5);
			dictionary.Add(RecordTableEnumerator.b("", 14), 6);
			LookupTables.bcme = dictionary;
		}
		int index;
		// A missing key defaults to Equal, so a value that FilterOperatorToText turned into null
		// still reads back as Equal.
		if (!LookupTables.bcme.TryGetValue(value, out index))
		{
			return FilterOperatorType.Equal;
		}
		switch (index)
		{
			case 0:
				return FilterOperatorType.GreaterThan;
			case 1:
				return FilterOperatorType.GreaterOrEqual;
			case 2:
				return FilterOperatorType.LessThan;
			case 3:
				return FilterOperatorType.LessOrEqual;
			case 4:
				return FilterOperatorType.NotEqual;
			case 5:
				return FilterOperatorType.Equal;
			// This is the only path that yields None; every failed parse yields Equal instead.
			case 6:
				return FilterOperatorType.None;
			default:
				return FilterOperatorType.Equal;
		}
	}

	/// <summary>
	/// Converts one hexadecimal digit to its value from 0 to 15, or returns -1 for any other
	/// character. The -1 lets DecodeEscapedText reject a malformed escape.
	/// </summary>
	private static int HexDigitValue(char digit)
	{
		if (digit >= '0' && digit <= '9')
		{
			return digit - '0';
		}
		// OR-ing with 32 lowercases an ASCII letter, so both cases share one formula. For example,
		// 'C' is 0x43, 0x43 | 0x20 is 0x63 ('c'), and 'c' - 'a' + 10 gives 12.
		if ((digit >= 'A' && digit <= 'F') || (digit >= 'a' && digit <= 'f'))
		{
			return (digit | 32) - 'a' + 10;
		}
		return -1;
	}

	/// <summary>
	/// Replaces each escape of the form underscore, lowercase 'x', four hex digits, underscore with
	/// the UTF-16 character of that code. Escapes for code 13 are dropped entirely, and malformed
	/// escapes are copied through unchanged. A null value throws at IndexOf.
	/// </summary>
	internal static string DecodeEscapedText(string value)
	{
		// Fast path: without a match for this text the input is returned as is, with no copying.
		// IndexOf with a string argument uses a culture-sensitive comparison.
		if (value.IndexOf(RecordTableEnumerator.b("", 1)) == -1)
		{
			return value;
		}
		// The capacity is the input length because decoding only removes characters, seven per
		// escape in exchange for at most one, so the result never grows past it.
		StringBuilder result = new StringBuilder(value.Length);
		char[] chars = value.ToCharArray();
		for (int i = 0; i < chars.Length; i++)
		{
			// Requires i + 6 to be inside the array before reading chars[i + 6], which keeps every
			// index used by the escape in range. Only lowercase 'x' is recognised, so "_X0041_"
			// stays as written.
			if (chars[i] == '_' && i + 6 < chars.Length && chars[i + 1] == 'x' && chars[i + 6] == '_')
			{
				int code = 0;
				// Reads exactly four digits, from i + 2 to i + 5, building the code most
				// significant digit first. Since four hex digits give at most 0xFFFF, the result
				// always fits in a char.
				for (int j = 0; j < 4; j++)
				{
					int digit = HexDigitValue(chars[i + 2 + j]);
					if (digit == -1)
					{
						// -1 can serve as the failure marker because four valid digits can only
						// produce values from 0 to 65535.
						code = -1;
						break;
					}
					// Shift binds tighter than OR, so each step is (code << 4) | digit. For
					// "_x0041_" the digits 0, 0, 4, 1 give 0, 0, 4 and then 65, which is 'A'.
					code = code << 4 | digit;
				}
				if (code != -1)
				{
					// An escape for code 13 (0x000D) is consumed but adds nothing, so "a_x000D_b"
					// becomes "ab". Every other code, including 0, is appended.
					if (code != 13)
					{
						result.Append((char)code);
					}
					// Adding 6 here plus the loop's own increment moves past all seven escape
					// characters. For example, "A_x0041_B" resumes at 'B' and yields "AAB".
					i += 6;
					continue;
				}
			}
			// Reached for ordinary characters and for a failed escape. In "_x00G1_" the 'G' gives
			// -1, so only the '_' is copied here, and scanning resumes at the 'x' that follows.
			result.Append(chars[i]);
		}
		return result.ToString();
	}
}

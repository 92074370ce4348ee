/*
 * Converts between text tokens such as "lessThan", "3Arrows" or "thisMonth" and the spreadsheet
 * library's enums for filter operators, dynamic filters, date grouping and icon sets. It also maps
 * legacy auto-shape kinds to preset geometry, formats and parses numbers with the invariant
 * culture, and decodes _xHHHH_ character escapes. Every member is static and independent, so
 * callers may use them in any order. The only shared state is three lookup dictionaries kept in
 * static fields of LookupTables, each built on the first call that needs it and reused afterwards.
 * Lookups that miss either throw, return a fallback enum value, or return null, depending on the
 * method.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Text;

using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.AutoFilter;
using MellaRio.Core.Spreadsheet.Exceptions;

/// <summary>
/// Stateless holder of static conversion helpers; it is never instantiated by the code shown and
/// keeps no instance fields.
/// </summary>
internal class IconTypeParser
{
	/// <summary>
	/// Returns true for exactly the one-character inputs "a", "g" and "r". Any other one-character
	/// input returns false. Longer inputs are compared to the literal below ignoring case. The
	/// argument must not be null, because the first thing read is Length.
	/// </summary>
	internal static bool IsTrueString(string A_0)
	{
		// Single-character inputs never reach the case-insensitive comparison, so a one-letter
		// string matching that literal would still come back false.
		if (A_0.Length == 1)
		{
			string a = A_0;
			if (a == "a")
			{
				return true;
			}
			if (a == "g")
			{
				return true;
			}
			if (a == "r")
			{
				return true;
			}
			return false;
		}
		// string.Compare with ignoreCase true uses the current culture's case rules, so the
		// outcome can depend on the thread culture.
		return string.Compare(A_0, "", true) == 0;
	}

	/// <summary>
	/// Gives the text token for five of the comparison operators. Equal, None and any other value
	/// fall to the default and yield null, so a caller writing the token must handle a null result.
	/// </summary>
	internal static string GetFilterOperatorText(FilterOperatorType A_0)
	{
		switch (A_0)
		{
		case FilterOperatorType.LessThan:
			return "lessThan";
		case FilterOperatorType.GreaterOrEqual:
			return "greaterThanOrEqual";
		case FilterOperatorType.GreaterThan:
			return "greaterThan";
		case FilterOperatorType.NotEqual:
			return "notEqual";
		case FilterOperatorType.LessOrEqual:
			return "lessThanOrEqual";
		// Returning null rather than throwing lets the caller decide whether to omit the operator
		// attribute.
		default:
			return null;
		}
	}

	/// <summary>
	/// Maps each legacy auto-shape kind to a preset geometry through one large switch with no
	/// lookup table or state. Most kinds map one-to-one by name. Several are deliberately
	/// collapsed: for example LineCalloutNoBorder1 and LineCalloutNoBorder2 both become Callout1,
	/// while LineCalloutNoBorder3 becomes Callout2. Anything unrecognised, including values added
	/// to the enum later, becomes Rect through the default.
	/// </summary>
	internal static PrstGeomShapeType ToPresetGeometry(XLSAutoShapeType A_0)
	{
		switch (A_0)
		{
		// Some targets differ in name from their source, e.g. Oval becomes Ellipse, ElbowConnector
		// becomes BentConnector3 and Cross becomes Plus; keep these pairings when editing.
		case XLSAutoShapeType.Arc:
			return PrstGeomShapeType.Arc;
		case XLSAutoShapeType.Oval:
			return PrstGeomShapeType.Ellipse;
		case XLSAutoShapeType.Rectangle:
			return PrstGeomShapeType.Rect;
		case XLSAutoShapeType.RoundedRectangle:
			return PrstGeomShapeType.RoundRect;
		case XLSAutoShapeType.IsoscelesTriangle:
			return PrstGeomShapeType.Triangle;
		case XLSAutoShapeType.RightTriangle:
			return PrstGeomShapeType.RtTriangle;
		case XLSAutoShapeType.Parallelogram:
			return PrstGeomShapeType.Parallelogram;
		case XLSAutoShapeType.Trapezoid:
			return PrstGeomShapeType.Trapezoid;
		case XLSAutoShapeType.DownArrow:
			return PrstGeomShapeType.DownArrow;
		case XLSAutoShapeType.UpArrow:
			return PrstGeomShapeType.UpArrow;
		case XLSAutoShapeType.Diamond:
			return PrstGeomShapeType.Diamond;
		case XLSAutoShapeType.ElbowConnector:
			return PrstGeomShapeType.BentConnector3;
		case XLSAutoShapeType.Hexagon:
			return PrstGeomShapeType.Hexagon;
		case XLSAutoShapeType.Octagon:
			return PrstGeomShapeType.Octagon;
		case XLSAutoShapeType.RegularPentagon:
			return PrstGeomShapeType.Pentagon;
		case XLSAutoShapeType.UpDownArrow:
			return PrstGeomShapeType.UpDownArrow;
		case XLSAutoShapeType.FoldedCorner:
			return PrstGeomShapeType.FoldedCorner;
		case XLSAutoShapeType.Heptagon:
			return PrstGeomShapeType.Heptagon;
		case XLSAutoShapeType.Decagon:
			return PrstGeomShapeType.Decagon;
		case XLSAutoShapeType.Dodecagon:
			return PrstGeomShapeType.Dodecagon;
		case XLSAutoShapeType.Wave:
			return PrstGeomShapeType.Wave;
		case XLSAutoShapeType.FlowChartProcess:
			return PrstGeomShapeType.FlowChartProcess;
		case XLSAutoShapeType.FlowChartDecision:
			return PrstGeomShapeType.FlowChartDecision;
		case XLSAutoShapeType.FlowChartData:
			return PrstGeomShapeType.FlowChartInputOutput;
		case XLSAutoShapeType.FlowChartTerminator:
			return PrstGeomShapeType.FlowChartTerminator;
		case XLSAutoShapeType.FlowChartManualOperation:
			return PrstGeomShapeType.FlowChartManualOperation;
		case XLSAutoShapeType.FlowChartCard:
			return PrstGeomShapeType.FlowChartPunchedCard;
		case XLSAutoShapeType.FlowChartPunchedTape:
			return PrstGeomShapeType.FlowChartPunchedTape;
		case XLSAutoShapeType.FlowChartSummingJunction:
			return PrstGeomShapeType.FlowChartSummingJunction;
		case XLSAutoShapeType.FlowChartOr:
			return PrstGeomShapeType.FlowChartOr;
		case XLSAutoShapeType.FlowChartCollate:
			return PrstGeomShapeType.FlowChartCollate;
		case XLSAutoShapeType.Star4:
			return PrstGeomShapeType.Star4;
		case XLSAutoShapeType.Star5:
			return PrstGeomShapeType.Star5;
		case XLSAutoShapeType.Star6:
			return PrstGeomShapeType.Star6;
		case XLSAutoShapeType.Star7:
			return PrstGeomShapeType.Star7;
		case XLSAutoShapeType.Star8:
			return PrstGeomShapeType.Star8;
		case XLSAutoShapeType.Star10:
			return PrstGeomShapeType.Star10;
		case XLSAutoShapeType.Star12:
			return PrstGeomShapeType.Star12;
		case XLSAutoShapeType.Star16:
			return PrstGeomShapeType.Star16;
		case XLSAutoShapeType.Star24:
			return PrstGeomShapeType.Star24;
		case XLSAutoShapeType.Star32:
			return PrstGeomShapeType.Star32;
		case XLSAutoShapeType.RoundedRectangularCallout:
			return PrstGeomShapeType.WedgeRoundRectCallout;
		case XLSAutoShapeType.FlowChartAlternateProcess:
			return PrstGeomShapeType.FlowChartAlternateProcess;
		case XLSAutoShapeType.Moon:
			return PrstGeomShapeType.Moon;
		case XLSAutoShapeType.LeftArrow:
			return PrstGeomShapeType.LeftArrow;
		case XLSAutoShapeType.RightArrow:
			return PrstGeomShapeType.RightArrow;
		case XLSAutoShapeType.LeftRightArrow:
			return PrstGeomShapeType.LeftRightArrow;
		case XLSAutoShapeType.Cube:
			return PrstGeomShapeType.Cube;
		case XLSAutoShapeType.Bevel:
			return PrstGeomShapeType.Bevel;
		case XLSAutoShapeType.LeftBracket:
			return PrstGeomShapeType.LeftBracket;
		case XLSAutoShapeType.RightBracket:
			return PrstGeomShapeType.RightBracket;
		case XLSAutoShapeType.LeftBrace:
			return PrstGeomShapeType.LeftBrace;
		case XLSAutoShapeType.RightBrace:
			return PrstGeomShapeType.RightBrace;
		case XLSAutoShapeType.DoubleBracket:
			return PrstGeomShapeType.BracketPair;
		case XLSAutoShapeType.DoubleBrace:
			return PrstGeomShapeType.BracePair;
		case XLSAutoShapeType.HomePlate:
			return PrstGeomShapeType.HomePlate;
		case XLSAutoShapeType.Chevron:
			return PrstGeomShapeType.Chevron;
		case XLSAutoShapeType.StripedRightArrow:
			return PrstGeomShapeType.StripedRightArrow;
		case XLSAutoShapeType.NotchedRightArrow:
			return PrstGeomShapeType.NotchedRightArrow;
		case XLSAutoShapeType.BlockArc:
			return PrstGeomShapeType.BlockArc;
		case XLSAutoShapeType.SmileyFace:
			return PrstGeomShapeType.SmileyFace;
		case XLSAutoShapeType.VerticalScroll:
			return PrstGeomShapeType.VerticalScroll;
		case XLSAutoShapeType.HorizontalScroll:
			return PrstGeomShapeType.HorizontalScroll;
		case XLSAutoShapeType.CircularArrow:
			return PrstGeomShapeType.CircularArrow;
		case XLSAutoShapeType.UTurnArrow:
			return PrstGeomShapeType.UturnArrow;
		case XLSAutoShapeType.CurvedRightArrow:
			return PrstGeomShapeType.CurvedRightArrow;
		case XLSAutoShapeType.CurvedLeftArrow:
			return PrstGeomShapeType.CurvedLeftArrow;
		case XLSAutoShapeType.CurvedUpArrow:
			return PrstGeomShapeType.CurvedUpArrow;
		case XLSAutoShapeType.CurvedDownArrow:
			return PrstGeomShapeType.CurvedDownArrow;
		case XLSAutoShapeType.CurvedDownRibbon:
			return PrstGeomShapeType.EllipseRibbon;
		case XLSAutoShapeType.CurvedUpRibbon:
			return PrstGeomShapeType.EllipseRibbon2;
		case XLSAutoShapeType.FlowChartPredefinedProcess:
			return PrstGeomShapeType.FlowChartPredefinedProcess;
		case XLSAutoShapeType.FlowChartInternalStorage:
			return PrstGeomShapeType.FlowChartInternalStorage;
		case XLSAutoShapeType.FlowChartDocument:
			return PrstGeomShapeType.FlowChartDocument;
		case XLSAutoShapeType.FlowChartMultidocument:
			return PrstGeomShapeType.FlowChartMultidocument;
		case XLSAutoShapeType.FlowChartPreparation:
			return PrstGeomShapeType.FlowChartPreparation;
		case XLSAutoShapeType.FlowChartManualInput:
			return PrstGeomShapeType.FlowChartManualInput;
		case XLSAutoShapeType.FlowChartConnector:
			return PrstGeomShapeType.FlowChartConnector;
		case XLSAutoShapeType.FlowChartOffpageConnector:
			return PrstGeomShapeType.FlowChartOffpageConnector;
		case XLSAutoShapeType.FlowChartMagneticDisk:
			return PrstGeomShapeType.FlowChartMagneticDisk;
		case XLSAutoShapeType.FlowChartDisplay:
			return PrstGeomShapeType.FlowChartDisplay;
		case XLSAutoShapeType.FlowChartDelay:
			return PrstGeomShapeType.FlowChartDelay;
		// All text-effect kinds, plus Balloon, Seal, PictureFrame and FlowChartOfflineStorage,
		// have no preset geometry here and are drawn as a plain rectangle.
		case XLSAutoShapeType.TextSimple:
		case XLSAutoShapeType.TextOctagon:
		case XLSAutoShapeType.TextHexagon:
		case XLSAutoShapeType.TextCurve:
		case XLSAutoShapeType.TextWave:
		case XLSAutoShapeType.TextRing:
		case XLSAutoShapeType.TextOnCurve:
		case XLSAutoShapeType.msosptTextOnRing:
		case XLSAutoShapeType.TextPlainText:
		case XLSAutoShapeType.TextStop:
		case XLSAutoShapeType.TextTriangle:
		case XLSAutoShapeType.TextTriangleInverted:
		case XLSAutoShapeType.TextChevron:
		case XLSAutoShapeType.TextChevronInverted:
		case XLSAutoShapeType.TextRingInside:
		case XLSAutoShapeType.TextRingOutside:
		case XLSAutoShapeType.TextArchUpCurve:
		case XLSAutoShapeType.TextArchDownCurve:
		case XLSAutoShapeType.TextCircleCurve:
		case XLSAutoShapeType.TextButtonCurve:
		case XLSAutoShapeType.TextArchUpPour:
		case XLSAutoShapeType.TextArchDownPour:
		case XLSAutoShapeType.TextCirclePour:
		case XLSAutoShapeType.TextButtonPour:
		case XLSAutoShapeType.TextCurveUp:
		case XLSAutoShapeType.TextCurveDown:
		case XLSAutoShapeType.TextCascadeUp:
		case XLSAutoShapeType.TextCascadeDown:
		case XLSAutoShapeType.TextWave1:
		case XLSAutoShapeType.TextWave2:
		case XLSAutoShapeType.TextWave3:
		case XLSAutoShapeType.TextWave4:
		case XLSAutoShapeType.TextInflate:
		case XLSAutoShapeType.TextDeflate:
		case XLSAutoShapeType.TextInflateBottom:
		case XLSAutoShapeType.TextDeflateBottom:
		case XLSAutoShapeType.TextInflateTop:
		case XLSAutoShapeType.TextDeflateTop:
		case XLSAutoShapeType.TextDeflateInflate:
		case XLSAutoShapeType.TextDeflateInflateDeflate:
		case XLSAutoShapeType.TextFadeRight:
		case XLSAutoShapeType.TextFadeLeft:
		case XLSAutoShapeType.TextFadeUp:
		case XLSAutoShapeType.TextFadeDown:
		case XLSAutoShapeType.TextSlantUp:
		case XLSAutoShapeType.TextSlantDown:
		case XLSAutoShapeType.TextCanUp:
		case XLSAutoShapeType.TextCanDown:
		case XLSAutoShapeType.Balloon:
		case XLSAutoShapeType.Seal:
		case XLSAutoShapeType.PictureFrame:
		case XLSAutoShapeType.FlowChartOfflineStorage:
			return PrstGeomShapeType.Rect;
		case XLSAutoShapeType.StraightConnector:
			return PrstGeomShapeType.StraightConnector1;
		case XLSAutoShapeType.BentConnector2:
			return PrstGeomShapeType.BentConnector2;
		case XLSAutoShapeType.BentConnector4:
			return PrstGeomShapeType.BentConnector4;
		case XLSAutoShapeType.BentConnector5:
			return PrstGeomShapeType.BentConnector5;
		case XLSAutoShapeType.CurvedConnector2:
			return PrstGeomShapeType.CurvedConnector2;
		case XLSAutoShapeType.CurvedConnector:
			return PrstGeomShapeType.CurvedConnector3;
		case XLSAutoShapeType.CurvedConnector4:
			return PrstGeomShapeType.CurvedConnector4;
		case XLSAutoShapeType.CurvedConnector5:
			return PrstGeomShapeType.CurvedConnector5;
		// The numbered callout kinds are shifted by one: variants 1 and 2 share the first preset,
		// and 3 and 4 map to the second and third. So LineCalloutWithBorder4 becomes
		// BorderCallout3.
		case XLSAutoShapeType.LineCalloutNoBorder1:
			return PrstGeomShapeType.Callout1;
		case XLSAutoShapeType.LineCalloutNoBorder2:
			return PrstGeomShapeType.Callout1;
		case XLSAutoShapeType.LineCalloutNoBorder3:
			return PrstGeomShapeType.Callout2;
		case XLSAutoShapeType.LineCalloutNoBorder4:
			return PrstGeomShapeType.Callout3;
		// The accent-bar families follow the same shift, except that variant 1 falls back to the
		// plain Callout1 or BorderCallout1 rather than an accent preset.
		case XLSAutoShapeType.LineCalloutWithAccentBar1:
			return PrstGeomShapeType.Callout1;
		case XLSAutoShapeType.LineCalloutWithAccentBar2:
			return PrstGeomShapeType.AccentCallout1;
		case XLSAutoShapeType.LineCalloutWithAccentBar3:
			return PrstGeomShapeType.AccentCallout2;
		case XLSAutoShapeType.LineCalloutWithAccentBar4:
			return PrstGeomShapeType.AccentCallout3;
		case XLSAutoShapeType.LineCalloutWithBorder1:
			return PrstGeomShapeType.BorderCallout1;
		case XLSAutoShapeType.LineCalloutWithBorder2:
			return PrstGeomShapeType.BorderCallout1;
		case XLSAutoShapeType.LineCalloutWithBorder3:
			return PrstGeomShapeType.BorderCallout2;
		case XLSAutoShapeType.LineCalloutWithBorder4:
			return PrstGeomShapeType.BorderCallout3;
		case XLSAutoShapeType.LineCalloutWithBorderAndAccentBar1:
			return PrstGeomShapeType.BorderCallout1;
		case XLSAutoShapeType.LineCalloutWithBorderAndAccentBar2:
			return PrstGeomShapeType.AccentBorderCallout1;
		case XLSAutoShapeType.LineCalloutWithBorderAndAccentBar3:
			return PrstGeomShapeType.AccentBorderCallout2;
		case XLSAutoShapeType.LineCalloutWithBorderAndAccentBar4:
			return PrstGeomShapeType.AccentBorderCallout3;
		case XLSAutoShapeType.Cross:
			return PrstGeomShapeType.Plus;
		case XLSAutoShapeType.DiagonalStripe:
			return PrstGeomShapeType.DiagStripe;
		case XLSAutoShapeType.Teardrop:
			return PrstGeomShapeType.Teardrop;
		case XLSAutoShapeType.L_Shape:
			return PrstGeomShapeType.Corner;
		case XLSAutoShapeType.Chord:
			return PrstGeomShapeType.Chord;
		case XLSAutoShapeType.Frame:
			return PrstGeomShapeType.Frame;
		case XLSAutoShapeType.HalfFrame:
			return PrstGeomShapeType.HalfFrame;
		case XLSAutoShapeType.Cloud:
			return PrstGeomShapeType.Cloud;
		case XLSAutoShapeType.RoundSingleCornerRectangle:
			return PrstGeomShapeType.Round1Rect;
		case XLSAutoShapeType.RoundDiagonalCornerRectangle:
			return PrstGeomShapeType.Round2DiagRect;
		case XLSAutoShapeType.RoundSameSideCornerRectangle:
			return PrstGeomShapeType.Round2SameRect;
		case XLSAutoShapeType.SnipRoundSingleCornerRectangle:
			return PrstGeomShapeType.SnipRoundRect;
		case XLSAutoShapeType.SnipSingleCornerRectangle:
			return PrstGeomShapeType.Snip1Rect;
		case XLSAutoShapeType.SnipSameSideCornerRectangle:
			return PrstGeomShapeType.Snip2SameRect;
		case XLSAutoShapeType.SnipDiagonalCornerRectangle:
			return PrstGeomShapeType.Snip2DiagRect;
		case XLSAutoShapeType.FlowChartSort:
			return PrstGeomShapeType.FlowChartSort;
		case XLSAutoShapeType.FlowCharquasaVo:
			return PrstGeomShapeType.FlowCharquasaVo;
		case XLSAutoShapeType.FlowChartMerge:
			return PrstGeomShapeType.FlowChartMerge;
		case XLSAutoShapeType.FlowChartStoredData:
			return PrstGeomShapeType.FlowChartOnlineStorage;
		case XLSAutoShapeType.FlowChartSequentialAccessStorage:
			return PrstGeomShapeType.FlowChartMagneticTape;
		case XLSAutoShapeType.FlowChartDirectAccessStorage:
			return PrstGeomShapeType.FlowChartMagneticDrum;
		case XLSAutoShapeType.RectangularCallout:
			return PrstGeomShapeType.WedgeRectCallout;
		case XLSAutoShapeType.OvalCallout:
			return PrstGeomShapeType.WedgeEllipseCallout;
		case XLSAutoShapeType.QuadArrow:
			return PrstGeomShapeType.QuadArrow;
		case XLSAutoShapeType.LeftArrowCallout:
			return PrstGeomShapeType.LeftArrowCallout;
		case XLSAutoShapeType.RightArrowCallout:
			return PrstGeomShapeType.RightArrowCallout;
		case XLSAutoShapeType.UpArrowCallout:
			return PrstGeomShapeType.UpArrowCallout;
		case XLSAutoShapeType.DownArrowCallout:
			return PrstGeomShapeType.DownArrowCallout;
		case XLSAutoShapeType.LeftRightArrowCallout:
			return PrstGeomShapeType.LeftRightArrowCallout;
		case XLSAutoShapeType.UpDownArrowCallout:
			return PrstGeomShapeType.UpDownArrowCallout;
		case XLSAutoShapeType.QuadArrowCallout:
			return PrstGeomShapeType.QuadArrowCallout;
		case XLSAutoShapeType.LeftUpArrow:
			return PrstGeomShapeType.LeftUpArrow;
		case XLSAutoShapeType.BentUpArrow:
			return PrstGeomShapeType.BentUpArrow;
		case XLSAutoShapeType.BentArrow:
			return PrstGeomShapeType.BentArrow;
		case XLSAutoShapeType.Sun:
			return PrstGeomShapeType.Sun;
		case XLSAutoShapeType.Donut:
			return PrstGeomShapeType.Donut;
		case XLSAutoShapeType.NoSymbol:
			return PrstGeomShapeType.NoSmoking;
		case XLSAutoShapeType.Plaque:
			return PrstGeomShapeType.Plaque;
		case XLSAutoShapeType.Can:
			return PrstGeomShapeType.Can;
		case XLSAutoShapeType.DownRibbon:
			return PrstGeomShapeType.Ribbon;
		case XLSAutoShapeType.UpRibbon:
			return PrstGeomShapeType.Ribbon2;
		case XLSAutoShapeType.Line:
			return PrstGeomShapeType.Line;
		case XLSAutoShapeType.Pie:
			return PrstGeomShapeType.Pie;
		case XLSAutoShapeType.DoubleWave:
			return PrstGeomShapeType.DoubleWave;
		case XLSAutoShapeType.CloudCallout:
			return PrstGeomShapeType.CloudCallout;
		case XLSAutoShapeType.Explosion1:
			return PrstGeomShapeType.IrregularSeal1;
		case XLSAutoShapeType.Explosion2:
			return PrstGeomShapeType.IrregularSeal2;
		case XLSAutoShapeType.MathPlus:
			return PrstGeomShapeType.MathPlus;
		case XLSAutoShapeType.MathMinus:
			return PrstGeomShapeType.MathMinus;
		case XLSAutoShapeType.MathMultiply:
			return PrstGeomShapeType.MathMultiply;
		case XLSAutoShapeType.MathDivide:
			return PrstGeomShapeType.MathDivide;
		case XLSAutoShapeType.MathEqual:
			return PrstGeomShapeType.MathEqual;
		case XLSAutoShapeType.MathNotEqual:
			return PrstGeomShapeType.MathNotEqual;
		case XLSAutoShapeType.LightningBolt:
			return PrstGeomShapeType.LightningBolt;
		case XLSAutoShapeType.Heart:
			return PrstGeomShapeType.Heart;
		case XLSAutoShapeType.LeftRightUpArrow:
			return PrstGeomShapeType.LeftRightUpArrow;
		// The default guarantees a valid geometry for every input, so this method never throws.
		default:
			return PrstGeomShapeType.Rect;
		}
	}

	/// <summary>
	/// Returns how many icons an icon set holds, read from the case lists rather than from the
	/// enum's numeric value. The ten three-icon sets listed give 3, the five four-icon sets give 4
	/// and the five five-icon sets give 5.
	/// </summary>
	internal static int GetIconSetIndex(IconSetType A_0)
	{
		switch (A_0)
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
		case IconSetType.FiveBoxes:
		case IconSetType.FiveArrows:
		case IconSetType.FiveArrowsGray:
		case IconSetType.FiveRating:
		case IconSetType.FiveQuarters:
			return 5;
		// None and any value not listed give 0, which callers can treat as "no icons".
		default:
			return 0;
		}
	}

	/// <summary>
	/// Parses with the invariant culture, so input must use plain ASCII digits and an optional sign
	/// regardless of the thread's culture. Null, malformed text or a value outside Int32 range
	/// raises the usual int.Parse exceptions.
	/// </summary>
	internal static int ParseInt(string A_0)
	{
		return int.Parse(A_0, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Turns an icon-set token into IconSetType in two steps. A string-to-int dictionary, cached in
	/// LookupTables.bbbg, maps the token to a local index. A switch then maps that index to the
	/// enum. Matching is exact and case-sensitive, because the dictionary uses the default string
	/// comparer. Null, unknown tokens and out-of-range indices all throw SpreadsheetException2 with
	/// InvalidData.
	/// </summary>
	internal static IconSetType ParseIconSetType(string A_0)
	{
		int num;
		// Null is rejected up front because Dictionary.TryGetValue would throw
		// ArgumentNullException on a null key.
		if (A_0 == null)
		{
			throw new SpreadsheetException2(ExceptionType.InvalidData, "");
		}
		// The table is built once, on the first call that finds the field null. Its capacity of 21
		// equals the number of entries added. Each key must be unique, since Add throws on a
		// duplicate.
		if (LookupTables.bbbg == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(21);
			dictionary.Add("3Arrows", 0);
			dictionary.Add("4Arrows", 1);
			dictionary.Add("5Arrows", 2);
			dictionary.Add("3ArrowsGray", 3);
			dictionary.Add("4ArrowsGray", 4);
			dictionary.Add("5ArrowsGray", 5);
			dictionary.Add("3Flags", 6);
			dictionary.Add("5Quarters", 7);
			dictionary.Add("4Rating", 8);
			dictionary.Add("5Rating", 9);
			dictionary.Add("4RedToBlack", 10);
			dictionary.Add("3Signs", 11);
			dictionary.Add("3Symbols", 12);
			dictionary.Add("3Symbols2", 13);
			dictionary.Add("3TrafficLights", 14);
			dictionary.Add("3TrafficLights2", 15);
			dictionary.Add("4TrafficLights", 16);
			dictionary.Add("3Stars", 17);
			dictionary.Add("5Boxes", 18);
			dictionary.Add("3Triangles", 19);
			dictionary.Add("", 20);
			LookupTables.bbbg = dictionary;
		}
		// TryGetValue avoids an exception for a miss; the miss is then reported as the library's
		// own InvalidData exception.
		if (!LookupTables.bbbg.TryGetValue(A_0, out num))
		{
			throw new SpreadsheetException2(ExceptionType.InvalidData, "");
		}
		// The indices here must stay in step with the values added above. For example "4Rating"
		// was stored as 8, and case 8 returns FourRating.
		switch (num)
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
		case 20:
			return IconSetType.None;
		// Unreachable while the table and switch agree; it guards against an index added to the
		// table without a matching case.
		default:
			throw new SpreadsheetException2(ExceptionType.InvalidData, "");
		}
	}

	/// <summary>
	/// Formats with the invariant culture, so the decimal separator is always '.', e.g. 0.5 gives
	/// "0.5" under any thread culture.
	/// </summary>
	internal static string FormatDouble(double A_0)
	{
		return A_0.ToString(CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Invariant formatting keeps the output free of culture-specific signs, so negative numbers
	/// always use '-'.
	/// </summary>
	internal static string FormatInt(int A_0)
	{
		return A_0.ToString(CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Writes the icon-set token for an IconSetType by direct switch, with no lookup table. None
	/// has its own case. Any value not listed gives null.
	/// </summary>
	internal static string GetIconSetName(IconSetType A_0)
	{
		switch (A_0)
		{
		case IconSetType.ThreeArrows:
			return "3Arrows";
		case IconSetType.ThreeArrowsGray:
			return "3ArrowsGray";
		case IconSetType.ThreeFlags:
			return "3Flags";
		case IconSetType.ThreeTrafficLights1:
			return "3TrafficLights1";
		case IconSetType.ThreeTrafficLights2:
			return "3TrafficLights2";
		case IconSetType.ThreeSigns:
			return "3Signs";
		case IconSetType.ThreeSymbols:
			return "3Symbols";
		case IconSetType.ThreeSymbols2:
			return "3Symbols2";
		case IconSetType.ThreeTriangles:
			return "3Triangles";
		case IconSetType.ThreeStars:
			return "3Stars";
		case IconSetType.FourArrows:
			return "4Arrows";
		case IconSetType.FourArrowsGray:
			return "4ArrowsGray";
		case IconSetType.FourRedToBlack:
			return "4RedToBlack";
		case IconSetType.FourRating:
			return "4Rating";
		case IconSetType.FourTrafficLights:
			return "4TrafficLights";
		case IconSetType.FiveArrows:
			return "5Arrows";
		case IconSetType.FiveArrowsGray:
			return "5ArrowsGray";
		case IconSetType.FiveRating:
			return "5Rating";
		case IconSetType.FiveQuarters:
			return "5Quarters";
		case IconSetType.FiveBoxes:
			return "5Boxes";
		case IconSetType.None:
			return "";
		// A null result lets callers tell an unhandled enum value apart from None's token.
		default:
			return null;
		}
	}

	/// <summary>
	/// Parses with the invariant culture so '.' is the decimal separator. Null or malformed text
	/// raises the standard double.Parse exceptions.
	/// </summary>
	internal static double ParseDouble(string A_0)
	{
		return double.Parse(A_0, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Turns a dynamic-filter token into DynamicFilterType using the same table-then-switch scheme
	/// as ParseIconSetType. Unlike that method it never throws: null, unknown tokens and unmatched
	/// indices all return DynamicFilterType.None. Matching is case-sensitive, so "Today" misses
	/// while "today" hits.
	/// </summary>
	internal static DynamicFilterType ParseDynamicFilterType(string A_0)
	{
		int num;
		if (A_0 == null)
		{
			return DynamicFilterType.None;
		}
		// Built once and cached in LookupTables.bbbh. The capacity of 34 equals the number of
		// keys. The month keys take the form "M1" to "M12", stored as 6 to 17.
		if (LookupTables.bbbh == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(34);
			dictionary.Add("aboveAverage", 0);
			dictionary.Add("belowAverage", 1);
			dictionary.Add("lastMonth", 2);
			dictionary.Add("lastQuarter", 3);
			dictionary.Add("lastWeek", 4);
			dictionary.Add("lastYear", 5);
			dictionary.Add("M1", 6);
			dictionary.Add("M2", 7);
			dictionary.Add("M3", 8);
			dictionary.Add("M4", 9);
			dictionary.Add("M5", 10);
			dictionary.Add("M6", 11);
			dictionary.Add("M7", 12);
			dictionary.Add("M8", 13);
			dictionary.Add("M9", 14);
			dictionary.Add("M10", 15);
			dictionary.Add("M11", 16);
			dictionary.Add("M12", 17);
			dictionary.Add("nextMonth", 18);
			dictionary.Add("nextQuarter", 19);
			dictionary.Add("nextWeek", 20);
			dictionary.Add("nextYear", 21);
			dictionary.Add("Q1", 22);
			dictionary.Add("Q2", 23);
			dictionary.Add("Q3", 24);
			dictionary.Add("Q4", 25);
			dictionary.Add("thisMonth", 26);
			dictionary.Add("thisQuarter", 27);
			dictionary.Add("thisWeek", 28);
			dictionary.Add("thisYear", 29);
			dictionary.Add("today", 30);
			dictionary.Add("tomorrow", 31);
			dictionary.Add("yearToDate", 32);
			dictionary.Add("yesterday", 33);
			LookupTables.bbbh = dictionary;
		}
		// A miss returns None rather than throwing, so an unexpected token silently disables the
		// dynamic filter.
		if (!LookupTables.bbbh.TryGetValue(A_0, out num))
		{
			return DynamicFilterType.None;
		}
		// Indices follow the order of insertion above. For example "M3" was stored as 8, and case
		// 8 returns March; "Q2" was stored as 23, which returns Quarter2.
		switch (num)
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
		default:
			return DynamicFilterType.None;
		}
	}

	/// <summary>
	/// Maps an "is…" grouping token to DateTimeGroupingType by chained ordinal string comparisons.
	/// The comparisons are case-sensitive, so "isday" does not match.
	/// </summary>
	internal static DateTimeGroupingType ParseDateTimeGroupingType(string A_0)
	{
		string text;
		if ((text = A_0) != null)
		{
			if (text == "isDay")
			{
				return DateTimeGroupingType.Day;
			}
			if (text == "isHour")
			{
				return DateTimeGroupingType.Hour;
			}
			if (text == "isMinute")
			{
				return DateTimeGroupingType.Minute;
			}
			if (text == "isMonth")
			{
				return DateTimeGroupingType.Month;
			}
			if (text == "isSecond")
			{
				return DateTimeGroupingType.Second;
			}
			if (text == "isYear")
			{
				return DateTimeGroupingType.Year;
			}
		}
		// Null and any unmatched token both fall back to Day.
		return DateTimeGroupingType.Day;
	}

	/// <summary>
	/// Gives a capitalised name for a grouping level by direct switch.
	/// </summary>
	internal static string GetDateTimeGroupingName(DateTimeGroupingType A_0)
	{
		switch (A_0)
		{
		case DateTimeGroupingType.Year:
			return "Year";
		case DateTimeGroupingType.Day:
			return "Day";
		case DateTimeGroupingType.Hour:
			return "Hour";
		case DateTimeGroupingType.Minute:
			return "Minute";
		case DateTimeGroupingType.Second:
			return "Second";
		// Month shares its label with the default, so any value outside the listed members also
		// yields "Month".
		case DateTimeGroupingType.Month:
		default:
			return "Month";
		}
	}

	/// <summary>
	/// Writes the token for a DynamicFilterType by direct switch. Month members produce a number
	/// followed by "M", e.g. October gives "10M". None has an explicit token. Values not listed
	/// give an empty result rather than null.
	/// </summary>
	internal static string GetDynamicFilterName(DynamicFilterType A_0)
	{
		switch (A_0)
		{
		case DynamicFilterType.AboveAverage:
			return "aboveAverage";
		case DynamicFilterType.BelowAverage:
			return "belowAverage";
		case DynamicFilterType.LastMonth:
			return "lastMonth";
		case DynamicFilterType.LastQuarter:
			return "lastQuarter";
		case DynamicFilterType.LastWeek:
			return "lastWeek";
		case DynamicFilterType.LastYear:
			return "lastYear";
		case DynamicFilterType.January:
			return "1M";
		case DynamicFilterType.October:
			return "10M";
		case DynamicFilterType.November:
			return "11M";
		case DynamicFilterType.December:
			return "12M";
		case DynamicFilterType.Februray:
			return "2M";
		case DynamicFilterType.March:
			return "3M";
		case DynamicFilterType.April:
			return "4M";
		case DynamicFilterType.May:
			return "5M";
		case DynamicFilterType.June:
			return "6M";
		case DynamicFilterType.July:
			return "7M";
		case DynamicFilterType.August:
			return "8M";
		case DynamicFilterType.September:
			return "9M";
		case DynamicFilterType.NextMonth:
			return "nextMonth";
		case DynamicFilterType.NextQuarter:
			return "nextQuarter";
		case DynamicFilterType.NextWeek:
			return "nextWeek";
		case DynamicFilterType.NextYear:
			return "nextYear";
		case DynamicFilterType.None:
			return "none";
		case DynamicFilterType.Quarter1:
			return "Q1";
		case DynamicFilterType.Quarter2:
			return "Q2";
		case DynamicFilterType.Quarter3:
			return "quarter3";
		case DynamicFilterType.Quarter4:
			return "quarter4";
		case DynamicFilterType.ThisMonth:
			return "thisMonth";
		case DynamicFilterType.ThisQuarter:
			return "thisQuarter";
		case DynamicFilterType.ThisWeek:
			return "thisWeek";
		case DynamicFilterType.ThisYear:
			return "thisYear";
		case DynamicFilterType.Today:
			return "today";
		case DynamicFilterType.Tomorrow:
			return "tomorrow";
		case DynamicFilterType.YearToDate:
			return "yearToDate";
		case DynamicFilterType.Yesterday:
			return "yesterday";
		// Callers cannot tell an unlisted enum value apart from an empty token by this result
		// alone.
		default:
			return "";
		}
	}

	/// <summary>
	/// Turns a comparison-operator token into FilterOperatorType using a cached table and a switch.
	/// Null, unknown tokens and unmatched indices all return Equal. Matching is case-sensitive.
	/// </summary>
	internal static FilterOperatorType ParseFilterOperatorType(string A_0)
	{
		int num;
		if (A_0 == null)
		{
			return FilterOperatorType.Equal;
		}
		// Cached in LookupTables.bbbi with capacity 7, one slot per key. The seventh key, stored
		// as 6, is the only one that maps to None.
		if (LookupTables.bbbi == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(7);
			dictionary.Add("greaterThan", 0);
			dictionary.Add("greaterThanOrEqual", 1);
			dictionary.Add("lessThan", 2);
			dictionary.Add("lessThanOrEqual", 3);
			dictionary.Add("notEqual", 4);
			dictionary.Add("equal", 5);
			dictionary.Add("", 6);
			LookupTables.bbbi = dictionary;
		}
		// Falling back to Equal means a misspelt operator such as "greaterthan" is treated as an
		// equality test, not rejected.
		if (!LookupTables.bbbi.TryGetValue(A_0, out num))
		{
			return FilterOperatorType.Equal;
		}
		// Indices must match insertion order. For example "lessThanOrEqual" was stored as 3, and
		// case 3 returns LessOrEqual.
		switch (num)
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
		case 6:
			return FilterOperatorType.None;
		default:
			return FilterOperatorType.Equal;
		}
	}

	/// <summary>
	/// Returns the value 0 to 15 of one hexadecimal digit, accepting both letter cases, or -1 for
	/// any other character. DecodeXEscapes uses -1 as its stop signal.
	/// </summary>
	private static int GetHexDigitValue(char A_0)
	{
		switch (A_0)
		{
		case '0':
		case '1':
		case '2':
		case '3':
		case '4':
		case '5':
		case '6':
		case '7':
		case '8':
		case '9':
			return A_0 - '0';
		case 'A':
		case 'B':
		case 'C':
		case 'D':
		case 'E':
		case 'F':
		case 'a':
		case 'b':
		case 'c':
		case 'd':
		case 'e':
		case 'f':
			// ORing with ' ' (0x20) sets the bit that separates ASCII upper from lower case,
			// folding 'A' to 'F' onto 'a' to 'f'. For example 'C' is 0x43; OR 0x20 gives 0x63,
			// which is 'c', and 'c' - 'a' + 10 = 12.
			return (A_0 | ' ') - 'a' + 10;
		// Any non-hex character gives -1, which DecodeXEscapes treats as "not an escape".
		default:
			return -1;
		}
	}

	/// <summary>
	/// Replaces each _xHHHH_ sequence (underscore, 'x', four hex digits, underscore) with the
	/// UTF-16 code unit those digits name. For example "a_x0041_b" becomes "aAb", since 0x0041 is
	/// 'A'. Sequences that do not fit the pattern are copied unchanged. A decoded carriage return
	/// (code 13) is dropped entirely. The argument must not be null.
	/// </summary>
	internal static string DecodeXEscapes(string A_0)
	{
		// Fast path: text with no underscore cannot hold an escape, so the same string is returned
		// without allocating a builder.
		if (A_0.IndexOf('_') == -1)
		{
			return A_0;
		}
		StringBuilder stringBuilder = new StringBuilder(A_0.Length);
		char[] array = A_0.ToCharArray();
		for (int i = 0; i < array.Length; i++)
		{
			// An escape needs seven characters starting at i, so i + 6 must be a valid index. Both
			// 'x' and the closing underscore are checked before any digit is parsed. Only
			// lower-case 'x' qualifies, so "_X0041_" is copied as is.
			if (array[i] == '_' && i + 6 < array.Length && array[i + 1] == 'x' && array[i + 6] == '_')
			{
				int code = 0;
				// The four digits are read from i + 2 to i + 5. The first invalid digit aborts the
				// escape, and the loop does not read the rest.
				for (int j = 0; j < 4; j++)
				{
					int digit = GetHexDigitValue(array[i + 2 + j]);
					if (digit == -1)
					{
						code = -1;
						break;
					}
					// Each digit shifts the total left by four bits. For "00E9" the steps are 0,
					// 0, 14 (0xE), then 14 × 16 + 9 = 233, which is 'é'. Four digits give at most
					// 0xFFFF, so a valid escape can never collide with the -1 marker.
					code = code << 4 | digit;
				}
				// On a failed escape, control drops to the append below. Only the underscore is
				// copied, and scanning resumes at the next character, so a later valid escape
				// starting inside this span can still be decoded.
				if (code != -1)
				{
					// Code 13 is skipped rather than appended, so an escaped carriage return is
					// removed from the output while the rest of the text is kept.
					if (code != 13)
					{
						stringBuilder.Append((char)code);
					}
					// Together with the loop's own increment, this moves past all seven characters
					// of the escape, whether or not a character was appended.
					i += 6;
					continue;
				}
			}
			// Ordinary characters, and the underscore of an escape that failed to parse, are
			// copied one at a time.
			stringBuilder.Append(array[i]);
		}
		return stringBuilder.ToString();
	}
}

/*
 * Converts spreadsheet enumeration values to and from text, maps each XLSAutoShapeType kind onto a
 * PrstGeomShapeType kind, formats and parses numbers with the invariant culture, and expands
 * underscore-delimited hex escapes inside strings. The icon-set, dynamic-filter and
 * filter-operator parsers build a string-to-index Dictionary on first use and keep it in a static
 * field of AttributeTables (bbdj, bbdk, bbdl). Every later call reuses that table, and a switch
 * then turns the index into an enum member. Each writer is a plain switch from enum member to
 * text, so the parser and the writer for one enum keep separate lists: the parser orders its list
 * by insertion position and the writer by case. Both lists must be edited together when a member
 * changes. No method has to run before another, and those three caches are the only state carried
 * between calls.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

/// <summary>
/// Every member apart from the empty constructor is static, so an instance holds no state of its
/// own.
/// </summary>
internal class SpreadsheetEnumHelper
{
	/// <summary>
	/// Reports whether value matches a text obtained through RecordTableEnumerator.b, and the test
	/// depends on length. A one-character value is checked with exact, case-sensitive equality
	/// against three texts. Any other length, including an empty string, goes through a single
	/// case-insensitive comparison. A null value throws NullReferenceException at value.Length
	/// before any comparison runs.
	/// </summary>
	internal static bool IsSpecialToken(string value)
	{
		// Shared by all four RecordTableEnumerator.b calls below, so every comparison in this
		// method is made against text requested with key 8.
		int stringKey = 8;
		if (value.Length != 1)
		{
			// string.Compare with ignoreCase set to true returns 0 only for a match. Its casing
			// rules come from the current culture rather than the invariant culture used by the
			// number helpers in this class.
			return string.Compare(value, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), true) == 0;
		}
		string text = value;
		// The == operator on strings compares characters ordinally and is case-sensitive. The ||
		// chain stops at the first of the three texts that matches.
		return text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)
			|| text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)
			|| text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
	}

	/// <summary>
	/// Returns the text for five of the operators. Equal and every value without its own case, None
	/// among them, yield null, so callers must be ready for a null result. ParseFilterOperatorType
	/// turns a null text back into Equal, so Equal survives a write-then-read trip as Equal, then
	/// null, then Equal.
	/// </summary>
	internal static string FilterOperatorToString(MellaRio.Core.Spreadsheet.AutoFilter.FilterOperatorType value)
	{
		// Every text returned here is requested with key 7, the same key that
		// ParseDateTimeGroupingType and DateTimeGroupingToString pass.
		int stringKey = 7;
		switch (value)
		{
		case MellaRio.Core.Spreadsheet.AutoFilter.FilterOperatorType.LessOrEqual:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
		case MellaRio.Core.Spreadsheet.AutoFilter.FilterOperatorType.LessThan:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
		case MellaRio.Core.Spreadsheet.AutoFilter.FilterOperatorType.Equal:
			// Equal has no text of its own. This case and the default both return null, and
			// ParseFilterOperatorType reads null back as Equal.
			return null;
		case MellaRio.Core.Spreadsheet.AutoFilter.FilterOperatorType.GreaterThan:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
		case MellaRio.Core.Spreadsheet.AutoFilter.FilterOperatorType.NotEqual:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
		case MellaRio.Core.Spreadsheet.AutoFilter.FilterOperatorType.GreaterOrEqual:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
		default:
			return null;
		}
	}

	/// <summary>
	/// Maps each XLSAutoShapeType to a PrstGeomShapeType. Most cases pair a source kind with one
	/// target, often renamed, but some targets are shared: a block of text-effect and other kinds
	/// all become Rect, and several line-callout kinds land on the same callout. The mapping
	/// therefore cannot be run backwards to recover the source kind. No input throws, because any
	/// value without a case falls to the default and becomes Rect.
	/// </summary>
	internal static MellaRio.PrstGeomShapeType AutoShapeToGeomType(MellaRio.XLSAutoShapeType value)
	{
		switch (value)
		{
		// Rectangle, Balloon, Seal, PictureFrame, FlowChartOfflineStorage and every Text kind in
		// this list fall through to Rect, the same result the default branch gives. A kind removed
		// from this list still ends up as Rect through the default unless it gets its own case
		// with a different return.
		case MellaRio.XLSAutoShapeType.Rectangle:
		case MellaRio.XLSAutoShapeType.Balloon:
		case MellaRio.XLSAutoShapeType.Seal:
		case MellaRio.XLSAutoShapeType.TextSimple:
		case MellaRio.XLSAutoShapeType.TextOctagon:
		case MellaRio.XLSAutoShapeType.TextHexagon:
		case MellaRio.XLSAutoShapeType.TextCurve:
		case MellaRio.XLSAutoShapeType.TextWave:
		case MellaRio.XLSAutoShapeType.TextRing:
		case MellaRio.XLSAutoShapeType.TextOnCurve:
		case MellaRio.XLSAutoShapeType.msosptTextOnRing:
		case MellaRio.XLSAutoShapeType.PictureFrame:
		case MellaRio.XLSAutoShapeType.FlowChartOfflineStorage:
		case MellaRio.XLSAutoShapeType.TextPlainText:
		case MellaRio.XLSAutoShapeType.TextStop:
		case MellaRio.XLSAutoShapeType.TextTriangle:
		case MellaRio.XLSAutoShapeType.TextTriangleInverted:
		case MellaRio.XLSAutoShapeType.TextChevron:
		case MellaRio.XLSAutoShapeType.TextChevronInverted:
		case MellaRio.XLSAutoShapeType.TextRingInside:
		case MellaRio.XLSAutoShapeType.TextRingOutside:
		case MellaRio.XLSAutoShapeType.TextArchUpCurve:
		case MellaRio.XLSAutoShapeType.TextArchDownCurve:
		case MellaRio.XLSAutoShapeType.TextCircleCurve:
		case MellaRio.XLSAutoShapeType.TextButtonCurve:
		case MellaRio.XLSAutoShapeType.TextArchUpPour:
		case MellaRio.XLSAutoShapeType.TextArchDownPour:
		case MellaRio.XLSAutoShapeType.TextCirclePour:
		case MellaRio.XLSAutoShapeType.TextButtonPour:
		case MellaRio.XLSAutoShapeType.TextCurveUp:
		case MellaRio.XLSAutoShapeType.TextCurveDown:
		case MellaRio.XLSAutoShapeType.TextCascadeUp:
		case MellaRio.XLSAutoShapeType.TextCascadeDown:
		case MellaRio.XLSAutoShapeType.TextWave1:
		case MellaRio.XLSAutoShapeType.TextWave2:
		case MellaRio.XLSAutoShapeType.TextWave3:
		case MellaRio.XLSAutoShapeType.TextWave4:
		case MellaRio.XLSAutoShapeType.TextInflate:
		case MellaRio.XLSAutoShapeType.TextDeflate:
		case MellaRio.XLSAutoShapeType.TextInflateBottom:
		case MellaRio.XLSAutoShapeType.TextDeflateBottom:
		case MellaRio.XLSAutoShapeType.TextInflateTop:
		case MellaRio.XLSAutoShapeType.TextDeflateTop:
		case MellaRio.XLSAutoShapeType.TextDeflateInflate:
		case MellaRio.XLSAutoShapeType.TextDeflateInflateDeflate:
		case MellaRio.XLSAutoShapeType.TextFadeRight:
		case MellaRio.XLSAutoShapeType.TextFadeLeft:
		case MellaRio.XLSAutoShapeType.TextFadeUp:
		case MellaRio.XLSAutoShapeType.TextFadeDown:
		case MellaRio.XLSAutoShapeType.TextSlantUp:
		case MellaRio.XLSAutoShapeType.TextSlantDown:
		case MellaRio.XLSAutoShapeType.TextCanUp:
		case MellaRio.XLSAutoShapeType.TextCanDown:
			return MellaRio.PrstGeomShapeType.Rect;
		// From here most cases pair names that differ only in spelling. Examples are
		// RoundedRectangle to RoundRect, Oval to Ellipse, IsoscelesTriangle to Triangle and Cross
		// to Plus.
		case MellaRio.XLSAutoShapeType.RoundedRectangle:
			return MellaRio.PrstGeomShapeType.RoundRect;
		case MellaRio.XLSAutoShapeType.Oval:
			return MellaRio.PrstGeomShapeType.Ellipse;
		case MellaRio.XLSAutoShapeType.Diamond:
			return MellaRio.PrstGeomShapeType.Diamond;
		case MellaRio.XLSAutoShapeType.IsoscelesTriangle:
			return MellaRio.PrstGeomShapeType.Triangle;
		case MellaRio.XLSAutoShapeType.RightTriangle:
			return MellaRio.PrstGeomShapeType.RtTriangle;
		case MellaRio.XLSAutoShapeType.Parallelogram:
			return MellaRio.PrstGeomShapeType.Parallelogram;
		case MellaRio.XLSAutoShapeType.Trapezoid:
			return MellaRio.PrstGeomShapeType.Trapezoid;
		case MellaRio.XLSAutoShapeType.Hexagon:
			return MellaRio.PrstGeomShapeType.Hexagon;
		case MellaRio.XLSAutoShapeType.Octagon:
			return MellaRio.PrstGeomShapeType.Octagon;
		case MellaRio.XLSAutoShapeType.Cross:
			return MellaRio.PrstGeomShapeType.Plus;
		case MellaRio.XLSAutoShapeType.Star5:
			return MellaRio.PrstGeomShapeType.Star5;
		case MellaRio.XLSAutoShapeType.RightArrow:
			return MellaRio.PrstGeomShapeType.RightArrow;
		case MellaRio.XLSAutoShapeType.HomePlate:
			return MellaRio.PrstGeomShapeType.HomePlate;
		case MellaRio.XLSAutoShapeType.Cube:
			return MellaRio.PrstGeomShapeType.Cube;
		case MellaRio.XLSAutoShapeType.Arc:
			return MellaRio.PrstGeomShapeType.Arc;
		case MellaRio.XLSAutoShapeType.Line:
			return MellaRio.PrstGeomShapeType.Line;
		case MellaRio.XLSAutoShapeType.Plaque:
			return MellaRio.PrstGeomShapeType.Plaque;
		case MellaRio.XLSAutoShapeType.Can:
			return MellaRio.PrstGeomShapeType.Can;
		case MellaRio.XLSAutoShapeType.Donut:
			return MellaRio.PrstGeomShapeType.Donut;
		// Connector numbering shifts between the two enums. StraightConnector becomes
		// StraightConnector1, ElbowConnector becomes BentConnector3 and CurvedConnector becomes
		// CurvedConnector3. The numbered bent and curved connectors 2, 4 and 5 keep their numbers.
		case MellaRio.XLSAutoShapeType.StraightConnector:
			return MellaRio.PrstGeomShapeType.StraightConnector1;
		case MellaRio.XLSAutoShapeType.BentConnector2:
			return MellaRio.PrstGeomShapeType.BentConnector2;
		case MellaRio.XLSAutoShapeType.ElbowConnector:
			return MellaRio.PrstGeomShapeType.BentConnector3;
		case MellaRio.XLSAutoShapeType.BentConnector4:
			return MellaRio.PrstGeomShapeType.BentConnector4;
		case MellaRio.XLSAutoShapeType.BentConnector5:
			return MellaRio.PrstGeomShapeType.BentConnector5;
		case MellaRio.XLSAutoShapeType.CurvedConnector2:
			return MellaRio.PrstGeomShapeType.CurvedConnector2;
		case MellaRio.XLSAutoShapeType.CurvedConnector:
			return MellaRio.PrstGeomShapeType.CurvedConnector3;
		case MellaRio.XLSAutoShapeType.CurvedConnector4:
			return MellaRio.PrstGeomShapeType.CurvedConnector4;
		case MellaRio.XLSAutoShapeType.CurvedConnector5:
			return MellaRio.PrstGeomShapeType.CurvedConnector5;
		// The callout suffix drops by one, so LineCalloutNoBorder2, 3 and 4 become Callout1, 2 and
		// 3. The WithAccentBar, WithBorder and WithBorderAndAccentBar families follow the same
		// pattern with AccentCallout, BorderCallout and AccentBorderCallout targets. The kinds
		// ending in 1 have their own cases further down.
		case MellaRio.XLSAutoShapeType.LineCalloutNoBorder2:
			return MellaRio.PrstGeomShapeType.Callout1;
		case MellaRio.XLSAutoShapeType.LineCalloutNoBorder3:
			return MellaRio.PrstGeomShapeType.Callout2;
		case MellaRio.XLSAutoShapeType.LineCalloutNoBorder4:
			return MellaRio.PrstGeomShapeType.Callout3;
		case MellaRio.XLSAutoShapeType.LineCalloutWithAccentBar2:
			return MellaRio.PrstGeomShapeType.AccentCallout1;
		case MellaRio.XLSAutoShapeType.LineCalloutWithAccentBar3:
			return MellaRio.PrstGeomShapeType.AccentCallout2;
		case MellaRio.XLSAutoShapeType.LineCalloutWithAccentBar4:
			return MellaRio.PrstGeomShapeType.AccentCallout3;
		case MellaRio.XLSAutoShapeType.LineCalloutWithBorder2:
			return MellaRio.PrstGeomShapeType.BorderCallout1;
		case MellaRio.XLSAutoShapeType.LineCalloutWithBorder3:
			return MellaRio.PrstGeomShapeType.BorderCallout2;
		case MellaRio.XLSAutoShapeType.LineCalloutWithBorder4:
			return MellaRio.PrstGeomShapeType.BorderCallout3;
		case MellaRio.XLSAutoShapeType.LineCalloutWithBorderAndAccentBar2:
			return MellaRio.PrstGeomShapeType.AccentBorderCallout1;
		case MellaRio.XLSAutoShapeType.LineCalloutWithBorderAndAccentBar3:
			return MellaRio.PrstGeomShapeType.AccentBorderCallout2;
		case MellaRio.XLSAutoShapeType.LineCalloutWithBorderAndAccentBar4:
			return MellaRio.PrstGeomShapeType.AccentBorderCallout3;
		// DownRibbon maps to Ribbon and UpRibbon to Ribbon2. CurvedDownRibbon and CurvedUpRibbon
		// further down follow the same order with EllipseRibbon and EllipseRibbon2.
		case MellaRio.XLSAutoShapeType.DownRibbon:
			return MellaRio.PrstGeomShapeType.Ribbon;
		case MellaRio.XLSAutoShapeType.UpRibbon:
			return MellaRio.PrstGeomShapeType.Ribbon2;
		case MellaRio.XLSAutoShapeType.Chevron:
			return MellaRio.PrstGeomShapeType.Chevron;
		case MellaRio.XLSAutoShapeType.RegularPentagon:
			return MellaRio.PrstGeomShapeType.Pentagon;
		case MellaRio.XLSAutoShapeType.NoSymbol:
			return MellaRio.PrstGeomShapeType.NoSmoking;
		case MellaRio.XLSAutoShapeType.Star8:
			return MellaRio.PrstGeomShapeType.Star8;
		case MellaRio.XLSAutoShapeType.Star16:
			return MellaRio.PrstGeomShapeType.Star16;
		case MellaRio.XLSAutoShapeType.Star32:
			return MellaRio.PrstGeomShapeType.Star32;
		case MellaRio.XLSAutoShapeType.RectangularCallout:
			return MellaRio.PrstGeomShapeType.WedgeRectCallout;
		case MellaRio.XLSAutoShapeType.RoundedRectangularCallout:
			return MellaRio.PrstGeomShapeType.WedgeRoundRectCallout;
		case MellaRio.XLSAutoShapeType.OvalCallout:
			return MellaRio.PrstGeomShapeType.WedgeEllipseCallout;
		case MellaRio.XLSAutoShapeType.Wave:
			return MellaRio.PrstGeomShapeType.Wave;
		case MellaRio.XLSAutoShapeType.FoldedCorner:
			return MellaRio.PrstGeomShapeType.FoldedCorner;
		case MellaRio.XLSAutoShapeType.LeftArrow:
			return MellaRio.PrstGeomShapeType.LeftArrow;
		case MellaRio.XLSAutoShapeType.DownArrow:
			return MellaRio.PrstGeomShapeType.DownArrow;
		case MellaRio.XLSAutoShapeType.UpArrow:
			return MellaRio.PrstGeomShapeType.UpArrow;
		case MellaRio.XLSAutoShapeType.LeftRightArrow:
			return MellaRio.PrstGeomShapeType.LeftRightArrow;
		case MellaRio.XLSAutoShapeType.UpDownArrow:
			return MellaRio.PrstGeomShapeType.UpDownArrow;
		// The two Explosion kinds become IrregularSeal1 and IrregularSeal2 and keep their numbers.
		case MellaRio.XLSAutoShapeType.Explosion1:
			return MellaRio.PrstGeomShapeType.IrregularSeal1;
		case MellaRio.XLSAutoShapeType.Explosion2:
			return MellaRio.PrstGeomShapeType.IrregularSeal2;
		case MellaRio.XLSAutoShapeType.LightningBolt:
			return MellaRio.PrstGeomShapeType.LightningBolt;
		case MellaRio.XLSAutoShapeType.Heart:
			return MellaRio.PrstGeomShapeType.Heart;
		case MellaRio.XLSAutoShapeType.QuadArrow:
			return MellaRio.PrstGeomShapeType.QuadArrow;
		case MellaRio.XLSAutoShapeType.LeftArrowCallout:
			return MellaRio.PrstGeomShapeType.LeftArrowCallout;
		case MellaRio.XLSAutoShapeType.RightArrowCallout:
			return MellaRio.PrstGeomShapeType.RightArrowCallout;
		case MellaRio.XLSAutoShapeType.UpArrowCallout:
			return MellaRio.PrstGeomShapeType.UpArrowCallout;
		case MellaRio.XLSAutoShapeType.DownArrowCallout:
			return MellaRio.PrstGeomShapeType.DownArrowCallout;
		case MellaRio.XLSAutoShapeType.LeftRightArrowCallout:
			return MellaRio.PrstGeomShapeType.LeftRightArrowCallout;
		case MellaRio.XLSAutoShapeType.UpDownArrowCallout:
			return MellaRio.PrstGeomShapeType.UpDownArrowCallout;
		case MellaRio.XLSAutoShapeType.QuadArrowCallout:
			return MellaRio.PrstGeomShapeType.QuadArrowCallout;
		case MellaRio.XLSAutoShapeType.Bevel:
			return MellaRio.PrstGeomShapeType.Bevel;
		case MellaRio.XLSAutoShapeType.LeftBracket:
			return MellaRio.PrstGeomShapeType.LeftBracket;
		case MellaRio.XLSAutoShapeType.RightBracket:
			return MellaRio.PrstGeomShapeType.RightBracket;
		case MellaRio.XLSAutoShapeType.LeftBrace:
			return MellaRio.PrstGeomShapeType.LeftBrace;
		case MellaRio.XLSAutoShapeType.RightBrace:
			return MellaRio.PrstGeomShapeType.RightBrace;
		case MellaRio.XLSAutoShapeType.LeftUpArrow:
			return MellaRio.PrstGeomShapeType.LeftUpArrow;
		case MellaRio.XLSAutoShapeType.BentUpArrow:
			return MellaRio.PrstGeomShapeType.BentUpArrow;
		case MellaRio.XLSAutoShapeType.BentArrow:
			return MellaRio.PrstGeomShapeType.BentArrow;
		case MellaRio.XLSAutoShapeType.Star24:
			return MellaRio.PrstGeomShapeType.Star24;
		case MellaRio.XLSAutoShapeType.StripedRightArrow:
			return MellaRio.PrstGeomShapeType.StripedRightArrow;
		case MellaRio.XLSAutoShapeType.NotchedRightArrow:
			return MellaRio.PrstGeomShapeType.NotchedRightArrow;
		case MellaRio.XLSAutoShapeType.BlockArc:
			return MellaRio.PrstGeomShapeType.BlockArc;
		case MellaRio.XLSAutoShapeType.SmileyFace:
			return MellaRio.PrstGeomShapeType.SmileyFace;
		case MellaRio.XLSAutoShapeType.VerticalScroll:
			return MellaRio.PrstGeomShapeType.VerticalScroll;
		case MellaRio.XLSAutoShapeType.HorizontalScroll:
			return MellaRio.PrstGeomShapeType.HorizontalScroll;
		case MellaRio.XLSAutoShapeType.CircularArrow:
			return MellaRio.PrstGeomShapeType.CircularArrow;
		case MellaRio.XLSAutoShapeType.UTurnArrow:
			return MellaRio.PrstGeomShapeType.UturnArrow;
		case MellaRio.XLSAutoShapeType.CurvedRightArrow:
			return MellaRio.PrstGeomShapeType.CurvedRightArrow;
		case MellaRio.XLSAutoShapeType.CurvedLeftArrow:
			return MellaRio.PrstGeomShapeType.CurvedLeftArrow;
		case MellaRio.XLSAutoShapeType.CurvedUpArrow:
			return MellaRio.PrstGeomShapeType.CurvedUpArrow;
		case MellaRio.XLSAutoShapeType.CurvedDownArrow:
			return MellaRio.PrstGeomShapeType.CurvedDownArrow;
		case MellaRio.XLSAutoShapeType.CloudCallout:
			return MellaRio.PrstGeomShapeType.CloudCallout;
		case MellaRio.XLSAutoShapeType.CurvedDownRibbon:
			return MellaRio.PrstGeomShapeType.EllipseRibbon;
		case MellaRio.XLSAutoShapeType.CurvedUpRibbon:
			return MellaRio.PrstGeomShapeType.EllipseRibbon2;
		// Flowchart kinds mostly keep their names, with these exceptions: FlowChartData becomes
		// FlowChartInputOutput, FlowChartCard becomes FlowChartPunchedCard and FlowChartStoredData
		// becomes FlowChartOnlineStorage. FlowChartSequentialAccessStorage becomes
		// FlowChartMagneticTape and FlowChartDirectAccessStorage becomes FlowChartMagneticDrum.
		// FlowChartOfflineStorage has no case here and goes to Rect with the group at the top.
		case MellaRio.XLSAutoShapeType.FlowChartProcess:
			return MellaRio.PrstGeomShapeType.FlowChartProcess;
		case MellaRio.XLSAutoShapeType.FlowChartDecision:
			return MellaRio.PrstGeomShapeType.FlowChartDecision;
		case MellaRio.XLSAutoShapeType.FlowChartData:
			return MellaRio.PrstGeomShapeType.FlowChartInputOutput;
		case MellaRio.XLSAutoShapeType.FlowChartPredefinedProcess:
			return MellaRio.PrstGeomShapeType.FlowChartPredefinedProcess;
		case MellaRio.XLSAutoShapeType.FlowChartInternalStorage:
			return MellaRio.PrstGeomShapeType.FlowChartInternalStorage;
		case MellaRio.XLSAutoShapeType.FlowChartDocument:
			return MellaRio.PrstGeomShapeType.FlowChartDocument;
		case MellaRio.XLSAutoShapeType.FlowChartMultidocument:
			return MellaRio.PrstGeomShapeType.FlowChartMultidocument;
		case MellaRio.XLSAutoShapeType.FlowChartTerminator:
			return MellaRio.PrstGeomShapeType.FlowChartTerminator;
		case MellaRio.XLSAutoShapeType.FlowChartPreparation:
			return MellaRio.PrstGeomShapeType.FlowChartPreparation;
		case MellaRio.XLSAutoShapeType.FlowChartManualInput:
			return MellaRio.PrstGeomShapeType.FlowChartManualInput;
		case MellaRio.XLSAutoShapeType.FlowChartManualOperation:
			return MellaRio.PrstGeomShapeType.FlowChartManualOperation;
		case MellaRio.XLSAutoShapeType.FlowChartConnector:
			return MellaRio.PrstGeomShapeType.FlowChartConnector;
		case MellaRio.XLSAutoShapeType.FlowChartCard:
			return MellaRio.PrstGeomShapeType.FlowChartPunchedCard;
		case MellaRio.XLSAutoShapeType.FlowChartPunchedTape:
			return MellaRio.PrstGeomShapeType.FlowChartPunchedTape;
		case MellaRio.XLSAutoShapeType.FlowChartSummingJunction:
			return MellaRio.PrstGeomShapeType.FlowChartSummingJunction;
		case MellaRio.XLSAutoShapeType.FlowChartOr:
			return MellaRio.PrstGeomShapeType.FlowChartOr;
		case MellaRio.XLSAutoShapeType.FlowChartCollate:
			return MellaRio.PrstGeomShapeType.FlowChartCollate;
		case MellaRio.XLSAutoShapeType.FlowChartSort:
			return MellaRio.PrstGeomShapeType.FlowChartSort;
		case MellaRio.XLSAutoShapeType.FlowCharquasaVo:
			return MellaRio.PrstGeomShapeType.FlowCharquasaVo;
		case MellaRio.XLSAutoShapeType.FlowChartMerge:
			return MellaRio.PrstGeomShapeType.FlowChartMerge;
		case MellaRio.XLSAutoShapeType.FlowChartStoredData:
			return MellaRio.PrstGeomShapeType.FlowChartOnlineStorage;
		case MellaRio.XLSAutoShapeType.FlowChartSequentialAccessStorage:
			return MellaRio.PrstGeomShapeType.FlowChartMagneticTape;
		case MellaRio.XLSAutoShapeType.FlowChartMagneticDisk:
			return MellaRio.PrstGeomShapeType.FlowChartMagneticDisk;
		case MellaRio.XLSAutoShapeType.FlowChartDirectAccessStorage:
			return MellaRio.PrstGeomShapeType.FlowChartMagneticDrum;
		case MellaRio.XLSAutoShapeType.FlowChartDisplay:
			return MellaRio.PrstGeomShapeType.FlowChartDisplay;
		case MellaRio.XLSAutoShapeType.FlowChartDelay:
			return MellaRio.PrstGeomShapeType.FlowChartDelay;
		case MellaRio.XLSAutoShapeType.FlowChartAlternateProcess:
			return MellaRio.PrstGeomShapeType.FlowChartAlternateProcess;
		case MellaRio.XLSAutoShapeType.FlowChartOffpageConnector:
			return MellaRio.PrstGeomShapeType.FlowChartOffpageConnector;
		// The callout kinds ending in 1 share targets with other kinds. LineCalloutNoBorder1 and
		// LineCalloutWithAccentBar1 both give Callout1, which LineCalloutNoBorder2 also gives.
		// LineCalloutWithBorder1 and LineCalloutWithBorderAndAccentBar1 both give BorderCallout1,
		// so the accent-bar variants of these two kinds cannot be told apart in the result.
		case MellaRio.XLSAutoShapeType.LineCalloutNoBorder1:
			return MellaRio.PrstGeomShapeType.Callout1;
		case MellaRio.XLSAutoShapeType.LineCalloutWithAccentBar1:
			return MellaRio.PrstGeomShapeType.Callout1;
		case MellaRio.XLSAutoShapeType.LineCalloutWithBorder1:
			return MellaRio.PrstGeomShapeType.BorderCallout1;
		case MellaRio.XLSAutoShapeType.LineCalloutWithBorderAndAccentBar1:
			return MellaRio.PrstGeomShapeType.BorderCallout1;
		case MellaRio.XLSAutoShapeType.LeftRightUpArrow:
			return MellaRio.PrstGeomShapeType.LeftRightUpArrow;
		case MellaRio.XLSAutoShapeType.Sun:
			return MellaRio.PrstGeomShapeType.Sun;
		case MellaRio.XLSAutoShapeType.Moon:
			return MellaRio.PrstGeomShapeType.Moon;
		// The double bracket and double brace kinds map to BracketPair and BracePair.
		case MellaRio.XLSAutoShapeType.DoubleBracket:
			return MellaRio.PrstGeomShapeType.BracketPair;
		case MellaRio.XLSAutoShapeType.DoubleBrace:
			return MellaRio.PrstGeomShapeType.BracePair;
		case MellaRio.XLSAutoShapeType.Star4:
			return MellaRio.PrstGeomShapeType.Star4;
		case MellaRio.XLSAutoShapeType.DoubleWave:
			return MellaRio.PrstGeomShapeType.DoubleWave;
		case MellaRio.XLSAutoShapeType.Heptagon:
			return MellaRio.PrstGeomShapeType.Heptagon;
		case MellaRio.XLSAutoShapeType.Decagon:
			return MellaRio.PrstGeomShapeType.Decagon;
		case MellaRio.XLSAutoShapeType.Dodecagon:
			return MellaRio.PrstGeomShapeType.Dodecagon;
		case MellaRio.XLSAutoShapeType.Star6:
			return MellaRio.PrstGeomShapeType.Star6;
		case MellaRio.XLSAutoShapeType.Star7:
			return MellaRio.PrstGeomShapeType.Star7;
		case MellaRio.XLSAutoShapeType.Star10:
			return MellaRio.PrstGeomShapeType.Star10;
		case MellaRio.XLSAutoShapeType.Star12:
			return MellaRio.PrstGeomShapeType.Star12;
		// The corner-variant rectangles are named on the target side by corner count and position.
		// One rounded corner gives Round1Rect, same-side rounded corners give Round2SameRect and
		// diagonal ones give Round2DiagRect. The snipped kinds follow as Snip1Rect, Snip2SameRect
		// and Snip2DiagRect, and SnipRoundSingleCornerRectangle becomes SnipRoundRect.
		case MellaRio.XLSAutoShapeType.RoundSingleCornerRectangle:
			return MellaRio.PrstGeomShapeType.Round1Rect;
		case MellaRio.XLSAutoShapeType.RoundSameSideCornerRectangle:
			return MellaRio.PrstGeomShapeType.Round2SameRect;
		case MellaRio.XLSAutoShapeType.RoundDiagonalCornerRectangle:
			return MellaRio.PrstGeomShapeType.Round2DiagRect;
		case MellaRio.XLSAutoShapeType.SnipRoundSingleCornerRectangle:
			return MellaRio.PrstGeomShapeType.SnipRoundRect;
		case MellaRio.XLSAutoShapeType.SnipSingleCornerRectangle:
			return MellaRio.PrstGeomShapeType.Snip1Rect;
		case MellaRio.XLSAutoShapeType.SnipSameSideCornerRectangle:
			return MellaRio.PrstGeomShapeType.Snip2SameRect;
		case MellaRio.XLSAutoShapeType.SnipDiagonalCornerRectangle:
			return MellaRio.PrstGeomShapeType.Snip2DiagRect;
		case MellaRio.XLSAutoShapeType.Teardrop:
			return MellaRio.PrstGeomShapeType.Teardrop;
		case MellaRio.XLSAutoShapeType.Pie:
			return MellaRio.PrstGeomShapeType.Pie;
		case MellaRio.XLSAutoShapeType.Frame:
			return MellaRio.PrstGeomShapeType.Frame;
		case MellaRio.XLSAutoShapeType.HalfFrame:
			return MellaRio.PrstGeomShapeType.HalfFrame;
		// L_Shape maps to Corner and DiagonalStripe to DiagStripe. The remaining cases keep their
		// names.
		case MellaRio.XLSAutoShapeType.L_Shape:
			return MellaRio.PrstGeomShapeType.Corner;
		case MellaRio.XLSAutoShapeType.DiagonalStripe:
			return MellaRio.PrstGeomShapeType.DiagStripe;
		case MellaRio.XLSAutoShapeType.Chord:
			return MellaRio.PrstGeomShapeType.Chord;
		case MellaRio.XLSAutoShapeType.Cloud:
			return MellaRio.PrstGeomShapeType.Cloud;
		case MellaRio.XLSAutoShapeType.MathPlus:
			return MellaRio.PrstGeomShapeType.MathPlus;
		case MellaRio.XLSAutoShapeType.MathMinus:
			return MellaRio.PrstGeomShapeType.MathMinus;
		case MellaRio.XLSAutoShapeType.MathMultiply:
			return MellaRio.PrstGeomShapeType.MathMultiply;
		case MellaRio.XLSAutoShapeType.MathDivide:
			return MellaRio.PrstGeomShapeType.MathDivide;
		case MellaRio.XLSAutoShapeType.MathEqual:
			return MellaRio.PrstGeomShapeType.MathEqual;
		case MellaRio.XLSAutoShapeType.MathNotEqual:
			return MellaRio.PrstGeomShapeType.MathNotEqual;
		// Any value without a case above returns Rect instead of throwing. In the result, an
		// unmapped kind therefore looks the same as Rectangle or any kind in the Rect group.
		default:
			return MellaRio.PrstGeomShapeType.Rect;
		}
	}

	/// <summary>
	/// Returns the count written in each icon set's name: 3 for the Three members, 4 for the Four
	/// members and 5 for the Five members. For example, FourRating gives 4 and ThreeStars gives 3.
	/// None and every value not listed give 0, so a 0 result marks an input outside the three
	/// groups.
	/// </summary>
	internal static int IconSetToIndex(MellaRio.IconSetType value)
	{
		switch (value)
		{
		case MellaRio.IconSetType.ThreeArrows:
		case MellaRio.IconSetType.ThreeArrowsGray:
		case MellaRio.IconSetType.ThreeFlags:
		case MellaRio.IconSetType.ThreeTrafficLights1:
		case MellaRio.IconSetType.ThreeTrafficLights2:
		case MellaRio.IconSetType.ThreeSigns:
		case MellaRio.IconSetType.ThreeSymbols:
		case MellaRio.IconSetType.ThreeSymbols2:
		case MellaRio.IconSetType.ThreeTriangles:
		case MellaRio.IconSetType.ThreeStars:
			return 3;
		case MellaRio.IconSetType.FourArrows:
		case MellaRio.IconSetType.FourArrowsGray:
		case MellaRio.IconSetType.FourRedToBlack:
		case MellaRio.IconSetType.FourRating:
		case MellaRio.IconSetType.FourTrafficLights:
			return 4;
		case MellaRio.IconSetType.FiveBoxes:
		case MellaRio.IconSetType.FiveArrows:
		case MellaRio.IconSetType.FiveArrowsGray:
		case MellaRio.IconSetType.FiveRating:
		case MellaRio.IconSetType.FiveQuarters:
			return 5;
		default:
			return 0;
		}
	}

	/// <summary>
	/// Parses with the invariant culture and the default integer style, which accepts surrounding
	/// whitespace and a leading sign, so " -12 " gives -12. Group separators are rejected, so
	/// "1,000" throws FormatException. Values outside the int range throw OverflowException, and
	/// null throws ArgumentNullException.
	/// </summary>
	internal static int ParseInt(string value)
	{
		return int.Parse(value, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Maps an icon-set text onto an IconSetType. Unlike the other enum parsers in this class, it
	/// rejects bad input: a null text and a text missing from the table both raise
	/// SpreadsheetException with ExceptionType.InvalidData. The lookup is an ordinal,
	/// case-sensitive Dictionary match, so a text that differs only in case is rejected too.
	/// </summary>
	internal static MellaRio.IconSetType ParseIconSetType(string value)
	{
		// Key 1 is passed for all 21 table texts and for both exception messages.
		int stringKey = 1;
		string text = value;
		if (text == null)
		{
			throw new SpreadsheetException(MellaRio.Core.Spreadsheet.Exceptions.ExceptionType.InvalidData, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
		}
		// The table is built on the first call that gets past the null check and is kept in
		// AttributeTables.bbdj, and later calls skip straight to the lookup. A null input throws
		// before this point, so it never triggers the build.
		if (AttributeTables.bbdj == null)
		{
			// Capacity 21 matches the 21 entries added below. Each entry's value is its insertion
			// position, and the switch further down turns that number into an enum member.
			// Inserting a text in the middle shifts every later index, so the cases must be
			// renumbered to match. Dictionary.Add throws ArgumentException on a repeated key, so
			// the texts must all differ.
			Dictionary<string, int> dictionary = new Dictionary<string, int>(21);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 0);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 1);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 2);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 3);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 4);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 5);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 6);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 7);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 8);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 9);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 10);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 11);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 12);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 13);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 14);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 15);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 16);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 17);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 18);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 19);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 20);
			AttributeTables.bbdj = dictionary;
		}
		int index;
		// For an unknown text TryGetValue returns false, the if body is skipped and control falls
		// to the throw after it.
		if (AttributeTables.bbdj.TryGetValue(text, out index))
		{
			// Each index becomes a member: the text stored at position 7 gives FiveQuarters, and
			// position 20 gives None. An index with no case here, which a table holding positions
			// 0 to 20 cannot produce, would also fall through to the throw.
			switch (index)
			{
			case 0:
				return MellaRio.IconSetType.ThreeArrows;
			case 1:
				return MellaRio.IconSetType.FourArrows;
			case 2:
				return MellaRio.IconSetType.FiveArrows;
			case 3:
				return MellaRio.IconSetType.ThreeArrowsGray;
			case 4:
				return MellaRio.IconSetType.FourArrowsGray;
			case 5:
				return MellaRio.IconSetType.FiveArrowsGray;
			case 6:
				return MellaRio.IconSetType.ThreeFlags;
			case 7:
				return MellaRio.IconSetType.FiveQuarters;
			case 8:
				return MellaRio.IconSetType.FourRating;
			case 9:
				return MellaRio.IconSetType.FiveRating;
			case 10:
				return MellaRio.IconSetType.FourRedToBlack;
			case 11:
				return MellaRio.IconSetType.ThreeSigns;
			case 12:
				return MellaRio.IconSetType.ThreeSymbols;
			case 13:
				return MellaRio.IconSetType.ThreeSymbols2;
			case 14:
				return MellaRio.IconSetType.ThreeTrafficLights1;
			case 15:
				return MellaRio.IconSetType.ThreeTrafficLights2;
			case 16:
				return MellaRio.IconSetType.FourTrafficLights;
			case 17:
				return MellaRio.IconSetType.ThreeStars;
			case 18:
				return MellaRio.IconSetType.FiveBoxes;
			case 19:
				return MellaRio.IconSetType.ThreeTriangles;
			case 20:
				return MellaRio.IconSetType.None;
			}
		}
		// Reached for any text missing from the table, and also after a null check failure's
		// sibling case of an index with no case.
		throw new SpreadsheetException(MellaRio.Core.Spreadsheet.Exceptions.ExceptionType.InvalidData, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
	}

	/// <summary>
	/// Formats with the invariant culture, so the decimal separator is '.' and no group separators
	/// appear whatever the machine's culture. For example, 1234.5 becomes "1234.5". Non-finite
	/// values come out under their invariant names, such as "NaN".
	/// </summary>
	internal static string DoubleToString(double value)
	{
		return value.ToString(CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// With invariant formatting, -5 becomes "-5" and 12000 stays "12000", with no group separator
	/// added.
	/// </summary>
	internal static string IntToString(int value)
	{
		return value.ToString(CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Writes the text for an icon set. All 21 members that ParseIconSetType can return have a case
	/// here, None included. Any other value returns null rather than text, unlike
	/// DateTimeGroupingToString and DynamicFilterToString, whose default branches also return a
	/// RecordTableEnumerator.b result.
	/// </summary>
	internal static string IconSetToString(MellaRio.IconSetType value)
	{
		int stringKey = 6;
		switch (value)
		{
		case MellaRio.IconSetType.ThreeArrows:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
		case MellaRio.IconSetType.ThreeArrowsGray:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
		case MellaRio.IconSetType.ThreeFlags:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
		case MellaRio.IconSetType.ThreeTrafficLights1:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
		case MellaRio.IconSetType.ThreeTrafficLights2:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
		case MellaRio.IconSetType.ThreeSigns:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
		case MellaRio.IconSetType.ThreeSymbols:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
		case MellaRio.IconSetType.ThreeSymbols2:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
		case MellaRio.IconSetType.ThreeTriangles:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
		case MellaRio.IconSetType.ThreeStars:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
		case MellaRio.IconSetType.FiveBoxes:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
		case MellaRio.IconSetType.FourArrows:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
		case MellaRio.IconSetType.FourArrowsGray:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
		case MellaRio.IconSetType.FourRedToBlack:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
		case MellaRio.IconSetType.FourRating:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
		case MellaRio.IconSetType.FourTrafficLights:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
		case MellaRio.IconSetType.FiveArrows:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
		case MellaRio.IconSetType.FiveArrowsGray:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
		case MellaRio.IconSetType.FiveRating:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
		case MellaRio.IconSetType.FiveQuarters:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
		case MellaRio.IconSetType.None:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
		default:
			return null;
		}
	}

	/// <summary>
	/// Parses with the invariant culture and the default floating-point style. That style allows a
	/// sign, a decimal point, an exponent and ',' as a group separator, so "1,234.5" gives 1234.5
	/// and "1e3" gives 1000. A comma is never read as a decimal separator here. Malformed text
	/// throws FormatException, and null throws ArgumentNullException.
	/// </summary>
	internal static double ParseDouble(string value)
	{
		return double.Parse(value, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Maps a dynamic-filter text onto DynamicFilterType and never throws for bad input: a null
	/// text and an unknown text both return None. None is not among the 34 table entries and is
	/// reached only as the fallback.
	/// </summary>
	internal static MellaRio.Core.Spreadsheet.AutoFilter.DynamicFilterType ParseDynamicFilterType(string value)
	{
		int stringKey = 13;
		string text = value;
		if (text == null)
		{
			return MellaRio.Core.Spreadsheet.AutoFilter.DynamicFilterType.None;
		}
		// Built on first use and cached in AttributeTables.bbdk, as with the icon-set table. A
		// null input returns before this point and never builds it.
		if (AttributeTables.bbdk == null)
		{
			// Capacity 34 equals the number of Add calls. The stored value is each text's
			// insertion position, and the switch below reads it back, so the order of these lines
			// and the numbering of the cases must change together.
			Dictionary<string, int> dictionary = new Dictionary<string, int>(34);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 0);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 1);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 2);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 3);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 4);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 5);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 6);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 7);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 8);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 9);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 10);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 11);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 12);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 13);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 14);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 15);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 16);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 17);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 18);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 19);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 20);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 21);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 22);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 23);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 24);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 25);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 26);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 27);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 28);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 29);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 30);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 31);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 32);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 33);
			AttributeTables.bbdk = dictionary;
		}
		int index;
		// This is a case-sensitive ordinal lookup, and a miss returns None at once.
		if (!AttributeTables.bbdk.TryGetValue(text, out index))
		{
			return MellaRio.Core.Spreadsheet.AutoFilter.DynamicFilterType.None;
		}
		// Each index becomes a member: position 0 gives AboveAverage, positions 6 through 17 give
		// the twelve months in calendar order, and 22 through 25 give Quarter1 to Quarter4. The
		// default branch returns None for an index the table cannot hold.
		switch (index)
		{
		case 0:
			return MellaRio.Core.Spreadsheet.AutoFilter.DynamicFilterType.AboveAverage;
		case 1:
			return MellaRio.Core.Spreadsheet.AutoFilter.DynamicFilterType.BelowAverage;
		case 2:
			return MellaRio.Core.Spreadsheet.AutoFilter.DynamicFilterType.LastMonth;
		case 3:
			return MellaRio.Core.Spreadsheet.AutoFilter.DynamicFilterType.LastQuarter;
		case 4:
			return MellaRio.Core.Spreadsheet.AutoFilter.DynamicFilterType.LastWeek;
		case 5:
			return MellaRio.Core.Spreadsheet.AutoFilter.DynamicFilterType.LastYear;
		case 6:
			return MellaRio.Core.Spreadsheet.AutoFilter.DynamicFilterType.January;
		case 7:
			return MellaRio.Core.Spreadsheet.AutoFilter.DynamicFilterType.Februray;
		case 8:
			return MellaRio.Core.Spreadsheet.AutoFilter.DynamicFilterType.March;
		case 9:
			return MellaRio.Core.Spreadsheet.AutoFilter.DynamicFilterType.April;
		case 10:
			return MellaRio.Core.Spreadsheet.AutoFilter.DynamicFilterType.May;
		case 11:
			return MellaRio.Core.Spreadsheet.AutoFilter.DynamicFilterType.June;
		case 12:
			return MellaRio.Core.Spreadsheet.AutoFilter.DynamicFilterType.July;
		case 13:
			return MellaRio.Core.Spreadsheet.AutoFilter.DynamicFilterType.August;
		case 14:
			return MellaRio.Core.Spreadsheet.AutoFilter.DynamicFilterType.September;
		case 15:
			return MellaRio.Core.Spreadsheet.AutoFilter.DynamicFilterType.October;
		case 16:
			return MellaRio.Core.Spreadsheet.AutoFilter.DynamicFilterType.November;
		case 17:
			return MellaRio.Core.Spreadsheet.AutoFilter.DynamicFilterType.December;
		case 18:
			return MellaRio.Core.Spreadsheet.AutoFilter.DynamicFilterType.NextMonth;
		case 19:
			return MellaRio.Core.Spreadsheet.AutoFilter.DynamicFilterType.NextQuarter;
		case 20:
			return MellaRio.Core.Spreadsheet.AutoFilter.DynamicFilterType.NextWeek;
		case 21:
			return MellaRio.Core.Spreadsheet.AutoFilter.DynamicFilterType.NextYear;
		case 22:
			return MellaRio.Core.Spreadsheet.AutoFilter.DynamicFilterType.Quarter1;
		case 23:
			return MellaRio.Core.Spreadsheet.AutoFilter.DynamicFilterType.Quarter2;
		case 24:
			return MellaRio.Core.Spreadsheet.AutoFilter.DynamicFilterType.Quarter3;
		case 25:
			return MellaRio.Core.Spreadsheet.AutoFilter.DynamicFilterType.Quarter4;
		case 26:
			return MellaRio.Core.Spreadsheet.AutoFilter.DynamicFilterType.ThisMonth;
		case 27:
			return MellaRio.Core.Spreadsheet.AutoFilter.DynamicFilterType.ThisQuarter;
		case 28:
			return MellaRio.Core.Spreadsheet.AutoFilter.DynamicFilterType.ThisWeek;
		case 29:
			return MellaRio.Core.Spreadsheet.AutoFilter.DynamicFilterType.ThisYear;
		case 30:
			return MellaRio.Core.Spreadsheet.AutoFilter.DynamicFilterType.Today;
		case 31:
			return MellaRio.Core.Spreadsheet.AutoFilter.DynamicFilterType.Tomorrow;
		case 32:
			return MellaRio.Core.Spreadsheet.AutoFilter.DynamicFilterType.YearToDate;
		case 33:
			return MellaRio.Core.Spreadsheet.AutoFilter.DynamicFilterType.Yesterday;
		default:
			return MellaRio.Core.Spreadsheet.AutoFilter.DynamicFilterType.None;
		}
	}

	/// <summary>
	/// Maps a grouping text onto DateTimeGroupingType with six ordinal, case-sensitive comparisons
	/// tried in order, and the first equal text wins. Day is returned for null, for the first text
	/// and for any text that matches none, so an unrecognised value is read as Day without any
	/// error. No table is cached, so each call asks RecordTableEnumerator.b for up to six texts.
	/// </summary>
	internal static MellaRio.Core.Spreadsheet.AutoFilter.DateTimeGroupingType ParseDateTimeGroupingType(string value)
	{
		int stringKey = 7;
		string text = value;
		// A missing value counts as Day, the same answer as the first match and the final
		// fallback.
		if (text == null)
		{
			return MellaRio.Core.Spreadsheet.AutoFilter.DateTimeGroupingType.Day;
		}
		if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))
		{
			return MellaRio.Core.Spreadsheet.AutoFilter.DateTimeGroupingType.Day;
		}
		if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))
		{
			return MellaRio.Core.Spreadsheet.AutoFilter.DateTimeGroupingType.Hour;
		}
		if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))
		{
			return MellaRio.Core.Spreadsheet.AutoFilter.DateTimeGroupingType.Minute;
		}
		if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))
		{
			return MellaRio.Core.Spreadsheet.AutoFilter.DateTimeGroupingType.Month;
		}
		if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))
		{
			return MellaRio.Core.Spreadsheet.AutoFilter.DateTimeGroupingType.Second;
		}
		if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))
		{
			return MellaRio.Core.Spreadsheet.AutoFilter.DateTimeGroupingType.Year;
		}
		return MellaRio.Core.Spreadsheet.AutoFilter.DateTimeGroupingType.Day;
	}

	/// <summary>
	/// Writes the text for a grouping member, and each of the six members has a case. The default
	/// branch returns another RecordTableEnumerator.b result rather than null, unlike
	/// FilterOperatorToString.
	/// </summary>
	internal static string DateTimeGroupingToString(MellaRio.Core.Spreadsheet.AutoFilter.DateTimeGroupingType value)
	{
		int stringKey = 7;
		switch (value)
		{
		case MellaRio.Core.Spreadsheet.AutoFilter.DateTimeGroupingType.Day:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
		case MellaRio.Core.Spreadsheet.AutoFilter.DateTimeGroupingType.Hour:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
		case MellaRio.Core.Spreadsheet.AutoFilter.DateTimeGroupingType.Minute:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
		case MellaRio.Core.Spreadsheet.AutoFilter.DateTimeGroupingType.Month:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
		case MellaRio.Core.Spreadsheet.AutoFilter.DateTimeGroupingType.Second:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
		case MellaRio.Core.Spreadsheet.AutoFilter.DateTimeGroupingType.Year:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
		default:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
		}
	}

	/// <summary>
	/// Writes the text for a dynamic-filter member. Each of the 34 members ParseDynamicFilterType
	/// can produce from a known text has a case, and None has one too. Values outside the enum
	/// reach the default branch, which also returns a RecordTableEnumerator.b result. The cases run
	/// in a different order from the parser's table (October to December follow January), but since
	/// each case returns on its own, the order has no effect on the result.
	/// </summary>
	internal static string DynamicFilterToString(MellaRio.Core.Spreadsheet.AutoFilter.DynamicFilterType value)
	{
		int stringKey = 11;
		switch (value)
		{
		case MellaRio.Core.Spreadsheet.AutoFilter.DynamicFilterType.AboveAverage:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
		case MellaRio.Core.Spreadsheet.AutoFilter.DynamicFilterType.BelowAverage:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
		case MellaRio.Core.Spreadsheet.AutoFilter.DynamicFilterType.LastMonth:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
		case MellaRio.Core.Spreadsheet.AutoFilter.DynamicFilterType.LastQuarter:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
		case MellaRio.Core.Spreadsheet.AutoFilter.DynamicFilterType.LastWeek:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
		case MellaRio.Core.Spreadsheet.AutoFilter.DynamicFilterType.LastYear:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
		case MellaRio.Core.Spreadsheet.AutoFilter.DynamicFilterType.January:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
		case MellaRio.Core.Spreadsheet.AutoFilter.DynamicFilterType.October:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
		case MellaRio.Core.Spreadsheet.AutoFilter.DynamicFilterType.November:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
		case MellaRio.Core.Spreadsheet.AutoFilter.DynamicFilterType.December:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
		case MellaRio.Core.Spreadsheet.AutoFilter.DynamicFilterType.Februray:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
		case MellaRio.Core.Spreadsheet.AutoFilter.DynamicFilterType.March:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
		case MellaRio.Core.Spreadsheet.AutoFilter.DynamicFilterType.April:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
		case MellaRio.Core.Spreadsheet.AutoFilter.DynamicFilterType.May:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
		case MellaRio.Core.Spreadsheet.AutoFilter.DynamicFilterType.June:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
		case MellaRio.Core.Spreadsheet.AutoFilter.DynamicFilterType.July:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
		case MellaRio.Core.Spreadsheet.AutoFilter.DynamicFilterType.August:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
		case MellaRio.Core.Spreadsheet.AutoFilter.DynamicFilterType.September:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
		case MellaRio.Core.Spreadsheet.AutoFilter.DynamicFilterType.NextMonth:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
		case MellaRio.Core.Spreadsheet.AutoFilter.DynamicFilterType.NextQuarter:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
		case MellaRio.Core.Spreadsheet.AutoFilter.DynamicFilterType.NextWeek:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
		case MellaRio.Core.Spreadsheet.AutoFilter.DynamicFilterType.NextYear:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
		case MellaRio.Core.Spreadsheet.AutoFilter.DynamicFilterType.None:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
		case MellaRio.Core.Spreadsheet.AutoFilter.DynamicFilterType.Quarter1:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
		case MellaRio.Core.Spreadsheet.AutoFilter.DynamicFilterType.Quarter2:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
		case MellaRio.Core.Spreadsheet.AutoFilter.DynamicFilterType.Quarter3:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
		case MellaRio.Core.Spreadsheet.AutoFilter.DynamicFilterType.Quarter4:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
		case MellaRio.Core.Spreadsheet.AutoFilter.DynamicFilterType.ThisMonth:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
		case MellaRio.Core.Spreadsheet.AutoFilter.DynamicFilterType.ThisQuarter:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
		case MellaRio.Core.Spreadsheet.AutoFilter.DynamicFilterType.ThisWeek:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
		case MellaRio.Core.Spreadsheet.AutoFilter.DynamicFilterType.ThisYear:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
		case MellaRio.Core.Spreadsheet.AutoFilter.DynamicFilterType.Today:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
		case MellaRio.Core.Spreadsheet.AutoFilter.DynamicFilterType.Tomorrow:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
		case MellaRio.Core.Spreadsheet.AutoFilter.DynamicFilterType.YearToDate:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
		case MellaRio.Core.Spreadsheet.AutoFilter.DynamicFilterType.Yesterday:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
		default:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
		}
	}

	/// <summary>
	/// Maps an operator text onto FilterOperatorType. Null and unknown texts both yield Equal,
	/// which pairs with FilterOperatorToString writing null for Equal. The table is cached in
	/// AttributeTables.bbdl after the first non-null call.
	/// </summary>
	internal static MellaRio.Core.Spreadsheet.AutoFilter.FilterOperatorType ParseFilterOperatorType(string value)
	{
		int stringKey = 14;
		string text = value;
		if (text == null)
		{
			return MellaRio.Core.Spreadsheet.AutoFilter.FilterOperatorType.Equal;
		}
		if (AttributeTables.bbdl == null)
		{
			// Seven entries hold positions 0 to 6: position 5 yields Equal and position 6 yields
			// None. None is therefore reachable only through its own text and never as a fallback.
			Dictionary<string, int> dictionary = new Dictionary<string, int>(7);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 0);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 1);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 2);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 3);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 4);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 5);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 6);
			AttributeTables.bbdl = dictionary;
		}
		int index;
		if (!AttributeTables.bbdl.TryGetValue(text, out index))
		{
			return MellaRio.Core.Spreadsheet.AutoFilter.FilterOperatorType.Equal;
		}
		// For example, the text stored at position 2 gives LessThan and position 3 gives
		// LessOrEqual. The default case returns Equal for an index the table cannot hold.
		switch (index)
		{
		case 0:
			return MellaRio.Core.Spreadsheet.AutoFilter.FilterOperatorType.GreaterThan;
		case 1:
			return MellaRio.Core.Spreadsheet.AutoFilter.FilterOperatorType.GreaterOrEqual;
		case 2:
			return MellaRio.Core.Spreadsheet.AutoFilter.FilterOperatorType.LessThan;
		case 3:
			return MellaRio.Core.Spreadsheet.AutoFilter.FilterOperatorType.LessOrEqual;
		case 4:
			return MellaRio.Core.Spreadsheet.AutoFilter.FilterOperatorType.NotEqual;
		case 5:
			return MellaRio.Core.Spreadsheet.AutoFilter.FilterOperatorType.Equal;
		case 6:
			return MellaRio.Core.Spreadsheet.AutoFilter.FilterOperatorType.None;
		default:
			return MellaRio.Core.Spreadsheet.AutoFilter.FilterOperatorType.Equal;
		}
	}

	/// <summary>
	/// Returns the value of one hexadecimal digit, 0 to 15, or -1 for any other character.
	/// UnescapeHexEscapes reads -1 as meaning that the sequence is not an escape.
	/// </summary>
	private static int HexDigitValue(char value)
	{
		if (value >= '0' && value <= '9')
		{
			// 48 is the code of '0', so '7' (code 55) gives 7.
			return value - 48;
		}
		if ((value >= 'A' && value <= 'F') || (value >= 'a' && value <= 'f'))
		{
			// OR with 32 sets the bit that separates ASCII upper-case from lower-case letters,
			// folding 'A' to 'F' onto 'a' to 'f'. Subtracting 97, the code of 'a', and adding 10
			// then gives 10 to 15. Example: 'C' is 67, 67 | 32 = 99, and 99 - 97 + 10 = 12.
			return (value | 32) - 97 + 10;
		}
		return -1;
	}

	/// <summary>
	/// Replaces each seven-character sequence of the form _xHHHH_ with the character of that code,
	/// where HHHH is four hex digits in either case. Everything else is copied unchanged, and a
	/// decoded code of 13 produces no character at all. The 'x' must be lower-case. A null value
	/// throws at IndexOf.
	/// </summary>
	internal static string UnescapeHexEscapes(string value)
	{
		int stringKey = 5;
		// Fast path: when the text requested with key 5 does not occur in value, the same string
		// instance is returned without building anything.
		if (value.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)) == -1)
		{
			return value;
		}
		// A capacity of value.Length is enough because the output never grows: each decoded escape
		// turns seven characters into one or none.
		StringBuilder stringBuilder = new StringBuilder(value.Length);
		char[] array = value.ToCharArray();
		for (int index = 0; index < array.Length; index++)
		{
			// An escape needs '_' at index, 'x' one place after it and a closing '_' six places
			// after it. The index + 6 >= array.Length test rejects a start too close to the end to
			// hold all seven characters. Because || stops early, that test runs before array[index
			// + 1] or array[index + 6] is read, so neither is read out of range. Any failed test
			// copies just this one character and moves on, and since the 'x' test is
			// case-sensitive, _X0041_ stays as written.
			if (array[index] != '_' || index + 6 >= array.Length || array[index + 1] != 'x' || array[index + 6] != '_')
			{
				stringBuilder.Append(array[index]);
				continue;
			}
			// Builds the code from four digits, most significant first. For _x0041_ the digits are
			// 0, 0, 4 and 1, so charValue goes 0, 0, 4, 65, and the character appended is 'A'.
			int charValue = 0;
			for (int digit = 0; digit < 4; digit++)
			{
				int digitValue = HexDigitValue(array[index + 2 + digit]);
				// One non-hex digit abandons the escape. -1 cannot clash with a real result,
				// because four digits decode to a value between 0 and 0xFFFF.
				if (digitValue == -1)
				{
					charValue = -1;
					break;
				}
				charValue = charValue << 4 | digitValue;
			}
			if (charValue == -1)
			{
				// Only the opening '_' is copied. The loop then resumes at the 'x', so the rest of
				// the failed sequence is copied one character at a time, and a later '_' inside it
				// can still start a valid escape.
				stringBuilder.Append(array[index]);
				continue;
			}
			// 13 is the carriage-return code: its escape is consumed but nothing is appended, so
			// "A_x000D_B" becomes "AB".
			if (charValue != 13)
			{
				stringBuilder.Append((char)charValue);
			}
			// Skips the six characters after the opening '_'. With the loop's own increment,
			// scanning resumes just past the closing '_'.
			index += 6;
		}
		return stringBuilder.ToString();
	}

	/// <summary>
	/// The constructor does nothing, and no member of the class reads instance state.
	/// </summary>
	public SpreadsheetEnumHelper()
	{
	}
}

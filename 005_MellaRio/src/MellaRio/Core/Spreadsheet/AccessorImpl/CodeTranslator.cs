/*
 * Translates between enum values (CellKind3, ValueKind2, PatternKind) and their text tokens, and
 * joins index ranges of an ArrayList of CellBounds into one string. Every lookup is a static
 * switch with no shared state, so the methods can be called in any order. A string switch matches
 * exactly and case-sensitively, so a null or unlisted input reaches the default branch. Every
 * default branch throws FormulaException with ErrorCode3.InvalidValue and the rejected input,
 * rather than returning a fallback value. The two join methods walk items from start up to, but
 * not including, end.
 */
using System.Collections;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Atoms.Text;

namespace MellaRio.Core.Spreadsheet.AccessorImpl
{
	internal partial class CodeTranslator
	{
		/// <summary>
		/// Maps a category name to its CellKind3 value; "dataLabelPos", for example, yields
		/// CellKind3.DataLabelPosition.
		/// </summary>
		internal static CellKind3 ParseCategory(string name)
		{
			switch (name)
            {
            case "chartsStartOnScreen":
				return CellKind3.ChartsStartOnScreen;
            case "dataLabel":
				return CellKind3.DataLabel;
            case "dataLabelPos":
				return CellKind3.DataLabelPosition;
            case "dataLabels":
				return CellKind3.DataLabels;
            case "gapWidth":
				return CellKind3.GapWidth;
            case "shapeProperties":
				return CellKind3.ShapeProperties;
            case "shapeType":
                    return CellKind3.ShapeType;
            case "upDownBars":
				return CellKind3.UpDownBars;
            default:
				// A null name matches no case and lands here, so callers get an exception, never a
				// default kind.
				throw new FormulaException(ErrorCode3.InvalidValue, name);
            }

		}
		/// <summary>
		/// Returns a fixed token for exactly eight CellKind3 members; CellKind3.CrossesAt, for
		/// example, yields "titlePos". Any other member, or an integer cast to the enum that names
		/// no member, reaches the default branch.
		/// </summary>
		internal static string FormatToken(CellKind3 kind)
		{
			switch (kind)
            {
            case CellKind3.DigitizedPlotArea :
                		return "tickSpacing";

            case CellKind3.DefaultFields :
                		return "upBar";

            case CellKind3.DataLabels:
                		return "titlesDataRange";

            case CellKind3.CustomView:
                		return "titleOverlay";

            case CellKind3.CustomProperty:
                		return "titleMinor";

            case CellKind3.Curve:
                		return "titleMajor";

            case CellKind3.ChartLayout:
                		return "toolbarVisible";

            case CellKind3.CrossesAt:
                		return "titlePos";

            default:
				// kind.ToString() gives the member name, or the bare number for a value that names
				// no member, so the message still identifies the input.
				throw new FormulaException(ErrorCode3.InvalidValue, kind.ToString());
			}
		}
		/// <summary>
		/// Handles the same eight CellKind3 members as FormatToken, so a kind accepted by one
		/// method is accepted by the other.
		/// </summary>
		internal static string DescribeToken(CellKind3 kind)
		{
			switch (kind)
            {
            case CellKind3.DigitizedPlotArea :
                		return "digitizedPlotArea";

            case CellKind3.DefaultFields :
                		return "defaultFields";

            case CellKind3.DataLabels:
                		return "dataLabels";

            case CellKind3.CustomView:
                		return "custView";

            case CellKind3.CustomProperty:
                		return "customProperty";

            case CellKind3.Curve:
                		return "curve";

            case CellKind3.ChartLayout:
                		return "crtLayout";

            case CellKind3.CrossesAt:
                		return "crossesAt";

            default:
				throw new FormulaException(ErrorCode3.InvalidValue, kind.ToString());
			}
		}
		/// <summary>
		/// Parses a token back to CellKind3 by exact match; "curve" becomes CellKind3.Curve, while
		/// "Curve" throws.
		/// </summary>
		internal static CellKind3 ParseToken(string name)
		{
			switch (name)
            {
            case "crossesAt1":
				return CellKind3.CrossesAt;
            case "crtLayout":
				return CellKind3.ChartLayout;
            case "curve":
				return CellKind3.Curve;
            case "customProperty":
				return CellKind3.CustomProperty;
            case "custView":
				return CellKind3.CustomView;
            case "dataLabels":
				return CellKind3.DataLabels;
            case "defaultField":
				return CellKind3.DefaultFields;
            case "digitizedPlotArea":
				return CellKind3.DigitizedPlotArea;
            default:
				throw new FormulaException(ErrorCode3.InvalidValue, name);
            }

		}
		/// <summary>
		/// Each item in the range is cast to CellBounds and rendered by DescribeBounds. If start is
		/// not below end, the loop never runs and the result is an empty string. An index past
		/// items.Count makes the ArrayList indexer throw, and an element that is not a CellBounds
		/// throws InvalidCastException.
		/// </summary>
		internal static string JoinSegments(ArrayList items, int start, int end)
		{
			StringBuilder oB = new StringBuilder();
			for(int i = start; i < end; ++i)
			{if (i > start)
			oB.Append(RecordTableEnumerator.b("", 12));
			oB.Append(DescribeBounds((CellBounds)items[i]));
			}
			return oB.ToString();
		}

		/// <summary>
		/// Uses the same traversal as JoinSegments, but renders each item with FormatBounds and
		/// takes the text between items from a different RecordTableEnumerator.b argument. Items
		/// are visited in ascending index order from start.
		/// </summary>
		internal static string JoinSegmentsReversed(ArrayList items, int start, int end)
		{
			StringBuilder oB = new StringBuilder();
			int i = start;
			while (i < end)
			{if (i > start)
			oB.Append(RecordTableEnumerator.b("", 5));
			oB.Append(FormatBounds((CellBounds)items[i]));
			// The increment comes after both appends, so the i > start test sees the current
			// index. With start 2 and end 4, the output is item 2, the joining text, then item 3.
			i++;
			}
			return oB.ToString();
		}
		/// <summary>
		/// The mapping is not one-to-one: PrimaryGridlines, MajorGridlines and SecondaryGridlines
		/// all produce "majorGridlines", so this text alone cannot tell those three apart.
		/// </summary>
		internal static string DescribeKeyword(ValueKind2 kind)
		{
			switch (kind)
            {
            case ValueKind2.MajorUnit:
                		return "majorUnit";

            case ValueKind2.MajorTickMark:
                		return "majorTickMark";

            case ValueKind2.MajorTimeUnit:
                		return "majorTimeUnit";

            case ValueKind2.PrimaryGridlines:
                		return "majorGridlines";

            case ValueKind2.Max:
                		return "max";

            case ValueKind2.LegendPosition:
                		return "legendPos";

            case ValueKind2.MajorGridlines:
                		return "majorGridlines";

            case ValueKind2.SecondaryGridlines:
                		return "majorGridlines";

            case ValueKind2.MinorTickMark:
                		return "minorTickMark";

            case ValueKind2.MinorTimeUnit:
                		return "minorTimeUnit";

            case ValueKind2.Min :
                		return "min";

            case ValueKind2.MinTimeUnit :
                		return "minTimeUnit";

            case ValueKind2.MinorUnit :
                		return "minorUnit";

            case ValueKind2.MinorGridlines :
                		return "minorGridlines";

            case ValueKind2.Orientation :
                		return "orientation";

            case ValueKind2.LabelOffset :
                		return "lblOffset";

            case ValueKind2.LogBase :
                		return "logBase";

            // Extra1 and Extra2 return the result of the same RecordTableEnumerator.b call.
            case ValueKind2.Extra1 :
                		return RecordTableEnumerator.b("", 10);

            case ValueKind2.Extra2 :
                		return RecordTableEnumerator.b("", 10);

            default:
				throw new FormulaException(ErrorCode3.InvalidValue, kind.ToString());
			}
		}
		/// <summary>
		/// The numbered suffixes select distinct members: "majorGridlines2" gives
		/// SecondaryGridlines, while plain "majorGridlines" gives MajorGridlines.
		/// </summary>
		internal static ValueKind2 ParseKeyword(string name)
		{
			switch (name)
            {
            case "lblOffset":
				return ValueKind2.LabelOffset;
            case "legendPos":
				return ValueKind2.LegendPosition;
            case "logBase":
				return ValueKind2.LogBase;
            case "majorGridlines":
				return ValueKind2.MajorGridlines;
            case "majorGridlines1":
				return ValueKind2.PrimaryGridlines;
            case "majorGridlines2":
				return ValueKind2.SecondaryGridlines;
            case "majorTickMark":
				return ValueKind2.MajorTickMark;
            case "majorTickMark1":
				return ValueKind2.MajorUnit;
            case "majorTimeUnit":
				return ValueKind2.MajorTimeUnit;
            case "max":
				return ValueKind2.Max;
            case "min":
				return ValueKind2.Min;
            case "minorGridlines":
				return ValueKind2.MinorGridlines;
            case "minorTickMark":
				return ValueKind2.MinorTickMark;
            case "minorTimeUnit":
				return ValueKind2.MinorTimeUnit;
            case "minTimeUnit":
				return ValueKind2.MinTimeUnit;
            case "minorUnit":
				return ValueKind2.MinorUnit;
            default:
				throw new FormulaException(ErrorCode3.InvalidValue, name);
            }

		}
		/// <summary>
		/// ShapeProperties and its Secondary and Tertiary variants all return "shapeProperties".
		/// The four Extra members share one RecordTableEnumerator.b call, so the returned text does
		/// not identify the member.
		/// </summary>
		internal static string DescribeErrorCode(PatternKind kind)
		{
			switch (kind)
            {
            case PatternKind.Rich:
                		return "rich";

            case PatternKind.RadarStyle :
                		return "radarStyle";

            case PatternKind.RadarChart :
                		return "radarChart";

            case PatternKind.PlotVisibleOnly :
                		return "plotVisOnly";

            case PatternKind.PlotArea :
                		return "plotArea";

            case PatternKind.PlotData :
                		return "plotData";

            case PatternKind.RChart :
                		return "rChart";

            case PatternKind.ShapePropertiesSecondary :
                		return "shapeProperties";

            case PatternKind.ShapeProperties :
                		return "shapeProperties";

            case PatternKind.ShapePropertiesTertiary :
                		return "shapeProperties";

            case PatternKind.Extra1 :
                		return RecordTableEnumerator.b("", 8);

            case PatternKind.Extra2 :
                		return RecordTableEnumerator.b("", 8);

            case PatternKind.Extra3 :
                		return RecordTableEnumerator.b("", 8);

            case PatternKind.Extra4 :
                		return RecordTableEnumerator.b("", 8);

            // Any PatternKind without a case throws here, with the member's ToString() text in the
            // exception.
            default:
				throw new FormulaException(ErrorCode3.InvalidValue, kind.ToString());
			}
		}
	}
}

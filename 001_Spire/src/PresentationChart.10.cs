/*
 * Translates line and text-line style values from Spire.Presentation enums into the chart's own
 * enums, one pure switch per kind of setting. Each converter reads only its argument and touches
 * no shared state, so they can be called in any order. Values a switch does not list fall through
 * to a fixed default instead of throwing.
 */
using System;
using Spire.Presentation;

internal partial class PresentationChart : ChartElementBase, Spire.Presentation.Charts.IChart {
	/// <summary>
	/// Several source styles collapse onto one target. For example, Dash, LargeDash and SystemDash
	/// all become Dash, and DashDot, LargeDashDot and SystemDashDot all become DashDot. Any
	/// unlisted value yields Solid.
	/// </summary>
	private TextDirection2 ConvertDashStyle(Spire.Presentation.LineDashStyleType dashStyle) {
		switch (dashStyle)
		{
		case Spire.Presentation.LineDashStyleType.Solid:
			return TextDirection2.Solid;
		case Spire.Presentation.LineDashStyleType.Dot:
			return TextDirection2.Dot;
		case Spire.Presentation.LineDashStyleType.Dash:
			return TextDirection2.Dash;
		case Spire.Presentation.LineDashStyleType.LargeDash:
			return TextDirection2.Dash;
		case Spire.Presentation.LineDashStyleType.DashDot:
			return TextDirection2.DashDot;
		case Spire.Presentation.LineDashStyleType.LargeDashDot:
			return TextDirection2.DashDot;
		case Spire.Presentation.LineDashStyleType.LargeDashDotDot:
			return TextDirection2.DashDotDot;
		case Spire.Presentation.LineDashStyleType.SystemDash:
			return TextDirection2.Dash;
		case Spire.Presentation.LineDashStyleType.SystemDot:
			return TextDirection2.Dot;
		case Spire.Presentation.LineDashStyleType.SystemDashDot:
			return TextDirection2.DashDot;
		// The two dash-dot-dot variants split: SystemDashDotDot gives ShortDashDotDot, while
		// LargeDashDotDot gives DashDotDot.
		case Spire.Presentation.LineDashStyleType.SystemDashDotDot:
			return TextDirection2.ShortDashDotDot;
		default:
			return TextDirection2.Solid;
		}
	}
	/// <summary>
	/// The thin-thin compound line becomes Double and thick-between-thin becomes Triple. Unlisted
	/// values fall back to Single, the same result as an explicit Single.
	/// </summary>
	private ShapeFormat ConvertTextLineStyle(Spire.Presentation.TextLineStyle textLineStyle) {
		switch (textLineStyle)
		{
		case Spire.Presentation.TextLineStyle.Single:
			return ShapeFormat.Single;
		case Spire.Presentation.TextLineStyle.ThinThin:
			return ShapeFormat.Double;
		case Spire.Presentation.TextLineStyle.ThinThick:
			return ShapeFormat.ThinThick;
		case Spire.Presentation.TextLineStyle.ThickThin:
			return ShapeFormat.ThickThin;
		case Spire.Presentation.TextLineStyle.ThickBetweenThin:
			return ShapeFormat.Triple;
		default:
			return ShapeFormat.Single;
		}
	}
	/// <summary>
	/// An unrecognised cap style gives CapKind.None rather than one of the three cap shapes.
	/// </summary>
	private CapKind ConvertCapStyle(Spire.Presentation.LineCapStyle lineCapStyle) {
		switch (lineCapStyle)
		{
		case Spire.Presentation.LineCapStyle.Round:
			return CapKind.Round;
		case Spire.Presentation.LineCapStyle.Square:
			return CapKind.Square;
		case Spire.Presentation.LineCapStyle.Flat:
			return CapKind.Flat;
		default:
			return CapKind.None;
		}
	}
	/// <summary>
	/// As with caps, an unlisted join type gives JoinKind.None instead of a concrete join.
	/// </summary>
	private JoinKind ConvertJoinType(Spire.Presentation.LineJoinType lineJoinType) {
		switch (lineJoinType)
		{
		case Spire.Presentation.LineJoinType.Round:
			return JoinKind.Round;
		case Spire.Presentation.LineJoinType.Bevel:
			return JoinKind.Bevel;
		case Spire.Presentation.LineJoinType.Miter:
			return JoinKind.Miter;
		default:
			return JoinKind.None;
		}
	}
	/// <summary>
	/// Only the listed end types have explicit mappings, and any other value produces EndKind.None.
	/// </summary>
	private EndKind ConvertEndType(Spire.Presentation.LineEndType lineEndType) {
		switch (lineEndType)
		{
		case Spire.Presentation.LineEndType.TriangleArrowHead:
			return EndKind.Triangle;
		case Spire.Presentation.LineEndType.StealthArrow:
			return EndKind.Stealth;
		case Spire.Presentation.LineEndType.Diamond:
			return EndKind.Diamond;
		case Spire.Presentation.LineEndType.Oval:
			return EndKind.Oval;
		case Spire.Presentation.LineEndType.NoEnd:
			return EndKind.Arrow;
		default:
			return EndKind.None;
		}
	}
	/// <summary>
	/// Only Short and Long are matched explicitly. Every other input, whatever its value, becomes
	/// Medium.
	/// </summary>
	private EndLengthKind ConvertEndLength(Spire.Presentation.LineEndLength lineEndLength) {
		switch (lineEndLength)
		{
		case Spire.Presentation.LineEndLength.Short:
			return EndLengthKind.Short;
		case Spire.Presentation.LineEndLength.Long:
			return EndLengthKind.Long;
		default:
			return EndLengthKind.Medium;
		}
	}
	/// <summary>
	/// Only Narrow and Wide are matched explicitly, and every other input becomes Medium.
	/// </summary>
	private EndWidthKind ConvertEndWidth(Spire.Presentation.LineEndWidth lineEndWidth) {
		switch (lineEndWidth)
		{
		case Spire.Presentation.LineEndWidth.Narrow:
			return EndWidthKind.Narrow;
		case Spire.Presentation.LineEndWidth.Wide:
			return EndWidthKind.Wide;
		default:
			return EndWidthKind.Medium;
		}
	}
}

/*
 * Copies a table cell's four border line formats onto the drawing writers that represent those
 * borders in the output. ApplyCellBorders takes the writer list for each side (left, top, right,
 * bottom) and passes it, with the cell's matching TextLineFormat, to ApplyBorderFormat.
 * ApplyBorderFormat translates the presentation's fill type, colour, width, compound style, dash
 * pattern, join and both line ends into the writer-side enums. Every writer in a side's list
 * receives the same settings taken from that one format.
 */
using System;
using System.Collections;
using System.Drawing;

using Spire.Presentation;
using Spire.Presentation.Drawing;
using Spire.Presentation.Converter.Entity;

internal sealed partial class SlideShapeConverter
{
    /// <summary>
    /// Pairs each border collection side with the cell property of the same side; each call works
    /// only on that side's list and format.
    /// </summary>
    private void ApplyCellBorders(CellBorderCollection borders, Cell c)
    {
        ArrayList left = borders.GetLeftBorder().Items;
        ApplyBorderFormat(left, c.BorderLeft);
        ArrayList top = borders.GetTopBorder().Items;
        ApplyBorderFormat(top, c.BorderTop);
        ArrayList right = borders.GetRightBorder().Items;
        ApplyBorderFormat(right, c.BorderRight);
        ArrayList bottom = borders.GetBottomBorder().Items;
        ApplyBorderFormat(bottom, c.BorderBottom);
    }

    /// <summary>
    /// Some properties fall back to an explicit value for unlisted enum members: fill becomes
    /// NotSupported, dash becomes Solid, and begin and end type become None. Others leave the
    /// writer's current value untouched for unlisted members: compound style, join, and both end
    /// lengths and widths.
    /// </summary>
    private void ApplyBorderFormat(ArrayList list, TextLineFormat lineFormat)
    {
        for (int i = 0; i < list.Count; i++)
        {
            // Fill type and line format are both set on this same writer, so a list holding
            // several writers gets identical settings on each.
            DrawingWriter writer = list[i] as DrawingWriter;
            // Only the four listed fill kinds map directly. Any other FillFormatType is written as
            // NotSupported rather than being left unset.
            switch (lineFormat.FillType)
            {
                case FillFormatType.None:
                    writer.GetFill().SetFillType(FillType.NoFill);
                    break;
                case FillFormatType.Solid:
                    writer.GetFill().SetFillType(FillType.Solid);
                    break;
                case FillFormatType.Gradient:
                    writer.GetFill().SetFillType(FillType.Gradient);
                    break;
                case FillFormatType.Pattern:
                    writer.GetFill().SetFillType(FillType.Pattern);
                    break;
                default:
                    writer.GetFill().SetFillType(FillType.NotSupported);
                    break;
            }
            LineFormatWriter StrokeMeta = writer.GetLineFormat();
            // The stroke colour is read only for solid fills. Gradient and pattern borders always
            // get Color.Empty as their line colour here.
            Color strokeColour = Color.Empty;
            if (lineFormat.FillType == FillFormatType.Solid)
            {
                strokeColour = lineFormat.SolidFillColor.Color;
            }
            // Comparing names filters out a solid fill whose colour is Color.Empty, so that case
            // also writes Color.Empty instead of the source colour.
            if (lineFormat.FillType == FillFormatType.Solid && strokeColour.Name != Color.Empty.Name)
            {
                StrokeMeta.SetColor(lineFormat.SolidFillColor.Color);
            }
            else
            {
                StrokeMeta.SetColor(Color.Empty);
            }
            // A NaN width means no width was given and becomes 1. Any other value passes through
            // unchanged, so a width of 0.75 is written as 0.75 and 0 stays 0.
            StrokeMeta.SetWidth(double.IsNaN(lineFormat.Width) ? 1d : (double)lineFormat.Width);
            // None is treated as Single. A style not listed in the cases leaves the writer's
            // previous style in place.
            switch (lineFormat.Style)
            {
                case TextLineStyle.None:
                    StrokeMeta.SetStyle(LineStyleValue.Single);
                    break;
                case TextLineStyle.Single:
                    StrokeMeta.SetStyle(LineStyleValue.Single);
                    break;
                case TextLineStyle.ThinThin:
                    StrokeMeta.SetStyle(LineStyleValue.ThinThin);
                    break;
                case TextLineStyle.ThinThick:
                    StrokeMeta.SetStyle(LineStyleValue.ThinThick);
                    break;
                case TextLineStyle.ThickThin:
                    StrokeMeta.SetStyle(LineStyleValue.ThickThin);
                    break;
                case TextLineStyle.ThickBetweenThin:
                    StrokeMeta.SetStyle(LineStyleValue.ThickBetweenThin);
                    break;
                default:
                    break;
            }
            // None, Solid and any dash value without a case all produce a solid line, so the
            // writer always ends up with a dash style.
            switch (lineFormat.DashStyle)
            {
                case LineDashStyleType.None:
                    StrokeMeta.SetDashStyle(DashPatternKind.Solid);
                    break;
                case LineDashStyleType.Solid:
                    StrokeMeta.SetDashStyle(DashPatternKind.Solid);
                    break;
                case LineDashStyleType.Dot:
                    StrokeMeta.SetDashStyle(DashPatternKind.Dot);
                    break;
                case LineDashStyleType.Dash:
                    StrokeMeta.SetDashStyle(DashPatternKind.Dash);
                    break;
                case LineDashStyleType.LargeDash:
                    StrokeMeta.SetDashStyle(DashPatternKind.LargeDash);
                    break;
                case LineDashStyleType.DashDot:
                    StrokeMeta.SetDashStyle(DashPatternKind.DashDot);
                    break;
                case LineDashStyleType.LargeDashDot:
                    StrokeMeta.SetDashStyle(DashPatternKind.LargeDashDot);
                    break;
                case LineDashStyleType.LargeDashDotDot:
                    StrokeMeta.SetDashStyle(DashPatternKind.LargeDashDotDot);
                    break;
                case LineDashStyleType.SystemDash:
                    StrokeMeta.SetDashStyle(DashPatternKind.SystemDash);
                    break;
                case LineDashStyleType.SystemDot:
                    StrokeMeta.SetDashStyle(DashPatternKind.SystemDot);
                    break;
                case LineDashStyleType.SystemDashDot:
                    StrokeMeta.SetDashStyle(DashPatternKind.SystemDashDot);
                    break;
                default:
                    StrokeMeta.SetDashStyle(DashPatternKind.Solid);
                    break;
            }
            // Begin length None is written as Short. Lengths outside the listed cases leave the
            // writer's begin length as it was.
            switch (lineFormat.LineBeginLength)
            {
                case LineEndLength.None:
                    StrokeMeta.SetBeginLength(LineEndLengthKind.Short);
                    break;
                case LineEndLength.Short:
                    StrokeMeta.SetBeginLength(LineEndLengthKind.Short);
                    break;
                case LineEndLength.Medium:
                    StrokeMeta.SetBeginLength(LineEndLengthKind.Medium);
                    break;
                case LineEndLength.Long:
                    StrokeMeta.SetBeginLength(LineEndLengthKind.Long);
                    break;
                default:
                    break;
            }
            // Join None is written as Bevel. Round, Bevel and Miter map one to one, and unlisted
            // join values change nothing.
            switch (lineFormat.JoinStyle)
            {
                case LineJoinType.None:
                    StrokeMeta.SetJoinStyle(LineJoinKind.Bevel);
                    break;
                case LineJoinType.Round:
                    StrokeMeta.SetJoinStyle(LineJoinKind.Round);
                    break;
                case LineJoinType.Bevel:
                    StrokeMeta.SetJoinStyle(LineJoinKind.Bevel);
                    break;
                case LineJoinType.Miter:
                    StrokeMeta.SetJoinStyle(LineJoinKind.Miter);
                    break;
                default:
                    break;
            }
            // Each listed begin type maps to its writer kind, with NoEnd mapped to Arrow. Any
            // other value is written as None, so the begin type is always set.
            switch (lineFormat.LineBeginType)
            {
                case LineEndType.None:
                    StrokeMeta.SetBeginType(LineEndKind.None);
                    break;
                case LineEndType.TriangleArrowHead:
                    StrokeMeta.SetBeginType(LineEndKind.Triangle);
                    break;
                case LineEndType.StealthArrow:
                    StrokeMeta.SetBeginType(LineEndKind.Stealth);
                    break;
                case LineEndType.Diamond:
                    StrokeMeta.SetBeginType(LineEndKind.Diamond);
                    break;
                case LineEndType.Oval:
                    StrokeMeta.SetBeginType(LineEndKind.Oval);
                    break;
                case LineEndType.NoEnd:
                    StrokeMeta.SetBeginType(LineEndKind.Arrow);
                    break;
                default:
                    StrokeMeta.SetBeginType(LineEndKind.None);
                    break;
            }
            // Begin width None becomes Narrow, the same as an explicit Narrow. Unlisted widths
            // leave the writer's begin width unchanged.
            switch (lineFormat.LineBeginWidth)
            {
                case LineEndWidth.None:
                    StrokeMeta.SetBeginWidth(LineEndWidthKind.Narrow);
                    break;
                case LineEndWidth.Narrow:
                    StrokeMeta.SetBeginWidth(LineEndWidthKind.Narrow);
                    break;
                case LineEndWidth.Medium:
                    StrokeMeta.SetBeginWidth(LineEndWidthKind.Medium);
                    break;
                case LineEndWidth.Wide:
                    StrokeMeta.SetBeginWidth(LineEndWidthKind.Wide);
                    break;
                default:
                    break;
            }
            // Mirrors the begin-length mapping for the far end of the line: None becomes Short,
            // and unlisted values leave the end length unchanged.
            switch (lineFormat.LineEndLength)
            {
                case LineEndLength.None:
                    StrokeMeta.SetEndLength(LineEndLengthKind.Short);
                    break;
                case LineEndLength.Short:
                    StrokeMeta.SetEndLength(LineEndLengthKind.Short);
                    break;
                case LineEndLength.Medium:
                    StrokeMeta.SetEndLength(LineEndLengthKind.Medium);
                    break;
                case LineEndLength.Long:
                    StrokeMeta.SetEndLength(LineEndLengthKind.Long);
                    break;
                default:
                    break;
            }
            // Uses the same table as the begin type, including NoEnd to Arrow and the None
            // fallback, applied to the line's end instead.
            switch (lineFormat.LineEndType)
            {
                case LineEndType.None:
                    StrokeMeta.SetEndType(LineEndKind.None);
                    break;
                case LineEndType.TriangleArrowHead:
                    StrokeMeta.SetEndType(LineEndKind.Triangle);
                    break;
                case LineEndType.StealthArrow:
                    StrokeMeta.SetEndType(LineEndKind.Stealth);
                    break;
                case LineEndType.Diamond:
                    StrokeMeta.SetEndType(LineEndKind.Diamond);
                    break;
                case LineEndType.Oval:
                    StrokeMeta.SetEndType(LineEndKind.Oval);
                    break;
                case LineEndType.NoEnd:
                    StrokeMeta.SetEndType(LineEndKind.Arrow);
                    break;
                default:
                    StrokeMeta.SetEndType(LineEndKind.None);
                    break;
            }
            // Mirrors the begin-width mapping for the line's end: None becomes Narrow, and
            // unlisted values leave the end width as it was.
            switch (lineFormat.LineEndWidth)
            {
                case LineEndWidth.None:
                    StrokeMeta.SetEndWidth(LineEndWidthKind.Narrow);
                    break;
                case LineEndWidth.Narrow:
                    StrokeMeta.SetEndWidth(LineEndWidthKind.Narrow);
                    break;
                case LineEndWidth.Medium:
                    StrokeMeta.SetEndWidth(LineEndWidthKind.Medium);
                    break;
                case LineEndWidth.Wide:
                    StrokeMeta.SetEndWidth(LineEndWidthKind.Wide);
                    break;
                default:
                    break;
            }
        }
    }
}

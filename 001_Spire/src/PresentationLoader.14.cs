/*
 * Copies a table cell's four border line formats onto the fill and line targets of a border set.
 * ApplyCellBorders takes the left, top, right and bottom sides of the BorderSet in turn, reads
 * each side's ArrayList of targets and passes it with the matching cell border to
 * ApplyBorderFormat. ApplyBorderFormat visits every target in the list and writes fill type, line
 * color, width, compound style, dash, join, and head and tail end type, length and width,
 * translating each Spire.Presentation enum value into the converter's own enum. The border set is
 * changed in place and nothing is returned.
 */
using System.Collections;
using System.Drawing;
using Spire.Presentation;
using Spire.Presentation.Drawing;
using EntityFillType = Spire.Presentation.Converter.Entity.FillType;

internal sealed partial class PresentationLoader
{
    /// <summary>
    /// Each side is handled on its own and in a fixed order, and no side reads another's result. A
    /// side whose target list is empty gets no writes, while the other sides are still filled in.
    /// </summary>
    private void ApplyCellBorders(BorderSet borders, Cell cell)
    {
        ArrayList list = borders.GetLeft().Targets;
        this.ApplyBorderFormat(list, cell.BorderLeft);
        ArrayList topList = borders.GetTop().Targets;
        this.ApplyBorderFormat(topList, cell.BorderTop);
        ArrayList list3 = borders.GetRight().Targets;
        this.ApplyBorderFormat(list3, cell.BorderRight);
        ArrayList list4 = borders.GetBottom().Targets;
        this.ApplyBorderFormat(list4, cell.BorderBottom);
    }

    /// <summary>
    /// Every element of the list receives the same settings from one TextLineFormat, read as a
    /// FillFormatTarget. An empty list performs no writes.
    /// </summary>
    private void ApplyBorderFormat(ArrayList list, TextLineFormat border)
    {
        for (int index = 0; index < list.Count; index++)
        {
            FillFormatTarget target = list[index] as FillFormatTarget;

            // Any fill type other than None, Solid, Gradient or Pattern is written as
            // NotSupported, so the fill type is set for every target.
            switch (border.FillType)
            {
                case FillFormatType.None:
                    target.GetFill().SetFillType(EntityFillType.NoFill);
                    break;

                case FillFormatType.Solid:
                    target.GetFill().SetFillType(EntityFillType.Solid);
                    break;

                case FillFormatType.Gradient:
                    target.GetFill().SetFillType(EntityFillType.Gradient);
                    break;

                case FillFormatType.Pattern:
                    target.GetFill().SetFillType(EntityFillType.Pattern);
                    break;

                default:
                    target.GetFill().SetFillType(EntityFillType.NotSupported);
                    break;
            }

            // A color is copied only for a solid fill whose color name differs from Color.Empty's
            // name. Gradient and pattern borders, and solid borders with an empty color, get
            // Color.Empty, which replaces any color the target already had. For example, a
            // Gradient border whose solid color is red still ends with Color.Empty.
            if (border.FillType == FillFormatType.Solid
                && border.SolidFillColor.Color.Name != Color.Empty.Name)
            {
                target.GetLine().SetColor(border.SolidFillColor.Color);
            }
            else
            {
                target.GetLine().SetColor(Color.Empty);
            }

            LineStyleTarget line = target.GetLine();
            // A NaN width falls back to 1, and any other value passes through unchanged. For
            // example, NaN becomes 1 and 0.75 stays 0.75.
            double lineWidth = double.IsNaN(border.Width) ? 1d : border.Width;
            line.SetWidth(lineWidth);

            // None and Single both become a single compound line. There is no default case, so a
            // style not listed here leaves the target's existing compound setting in place.
            switch (border.Style)
            {
                case TextLineStyle.None:
                case TextLineStyle.Single:
                    target.GetLine().SetCompound(ZOrder.Single);
                    break;

                case TextLineStyle.ThinThin:
                    target.GetLine().SetCompound(ZOrder.Double);
                    break;

                case TextLineStyle.ThinThick:
                    target.GetLine().SetCompound(ZOrder.ThinThick);
                    break;

                case TextLineStyle.ThickThin:
                    target.GetLine().SetCompound(ZOrder.ThickThin);
                    break;

                case TextLineStyle.ThickBetweenThin:
                    target.GetLine().SetCompound(ZOrder.Triple);
                    break;
            }

            // The default case maps Solid and any value not listed to a solid dash, so a dash is
            // always written.
            switch (border.DashStyle)
            {
                case LineDashStyleType.Dot:
                    target.GetLine().SetDash(DozenCode.Dot);
                    break;

                case LineDashStyleType.Dash:
                    target.GetLine().SetDash(DozenCode.Dash);
                    break;

                case LineDashStyleType.LargeDash:
                    target.GetLine().SetDash(DozenCode.LongDash);
                    break;

                case LineDashStyleType.DashDot:
                    target.GetLine().SetDash(DozenCode.DashDot);
                    break;

                case LineDashStyleType.LargeDashDot:
                    target.GetLine().SetDash(DozenCode.LongDashDot);
                    break;

                case LineDashStyleType.LargeDashDotDot:
                    target.GetLine().SetDash(DozenCode.LongDashDotDot);
                    break;

                case LineDashStyleType.SystemDash:
                    target.GetLine().SetDash(DozenCode.SystemDash);
                    break;

                case LineDashStyleType.SystemDashDot:
                    target.GetLine().SetDash(DozenCode.SystemDashDot);
                    break;

                default:
                    target.GetLine().SetDash(DozenCode.Solid);
                    break;
            }

            // None and Short both become a short head. Because there is no default case, an
            // unlisted length keeps whatever head length the target already had.
            switch (border.LineBeginLength)
            {
                case LineEndLength.None:
                case LineEndLength.Short:
                    target.GetLine().SetHeadLength(TextAnchor.Short);
                    break;

                case LineEndLength.Medium:
                    target.GetLine().SetHeadLength(TextAnchor.Medium);
                    break;

                case LineEndLength.Long:
                    target.GetLine().SetHeadLength(TextAnchor.Long);
                    break;
            }

            // A join of None is written as Bevel. With no default case, other values leave the
            // existing join.
            switch (border.JoinStyle)
            {
                case LineJoinType.None:
                case LineJoinType.Bevel:
                    target.GetLine().SetJoin(LineJoinKind.Bevel);
                    break;

                case LineJoinType.Round:
                    target.GetLine().SetJoin(LineJoinKind.Round);
                    break;

                case LineJoinType.Miter:
                    target.GetLine().SetJoin(LineJoinKind.Miter);
                    break;
            }

            // Values not matched by any case fall to None, so the head type is always written,
            // unlike the lengths and widths.
            switch (border.LineBeginType)
            {
                case LineEndType.TriangleArrowHead:
                    target.GetLine().SetHeadType(DashStyle2.Triangle);
                    break;

                case LineEndType.StealthArrow:
                    target.GetLine().SetHeadType(DashStyle2.Stealth);
                    break;

                case LineEndType.Diamond:
                    target.GetLine().SetHeadType(DashStyle2.Diamond);
                    break;

                case LineEndType.Oval:
                    target.GetLine().SetHeadType(DashStyle2.Oval);
                    break;

                case LineEndType.NoEnd:
                    target.GetLine().SetHeadType(DashStyle2.Arrow);
                    break;

                default:
                    target.GetLine().SetHeadType(DashStyle2.None);
                    break;
            }

            // None and Narrow both become a narrow head. Other unlisted widths leave the current
            // head width.
            switch (border.LineBeginWidth)
            {
                case LineEndWidth.None:
                case LineEndWidth.Narrow:
                    target.GetLine().SetHeadWidth(Orientation2.Narrow);
                    break;

                case LineEndWidth.Medium:
                    target.GetLine().SetHeadWidth(Orientation2.Medium);
                    break;

                case LineEndWidth.Wide:
                    target.GetLine().SetHeadWidth(Orientation2.Wide);
                    break;
            }

            // The tail settings repeat the head logic but read the LineEnd properties instead of
            // the LineBegin ones. None and Short both become a short tail.
            switch (border.LineEndLength)
            {
                case LineEndLength.None:
                case LineEndLength.Short:
                    target.GetLine().SetTailLength(TextAnchor.Short);
                    break;

                case LineEndLength.Medium:
                    target.GetLine().SetTailLength(TextAnchor.Medium);
                    break;

                case LineEndLength.Long:
                    target.GetLine().SetTailLength(TextAnchor.Long);
                    break;
            }

            // This uses the same mapping as the head type, with a None default, so the tail type
            // is always set.
            switch (border.LineEndType)
            {
                case LineEndType.TriangleArrowHead:
                    target.GetLine().SetTailType(DashStyle2.Triangle);
                    break;

                case LineEndType.StealthArrow:
                    target.GetLine().SetTailType(DashStyle2.Stealth);
                    break;

                case LineEndType.Diamond:
                    target.GetLine().SetTailType(DashStyle2.Diamond);
                    break;

                case LineEndType.Oval:
                    target.GetLine().SetTailType(DashStyle2.Oval);
                    break;

                case LineEndType.NoEnd:
                    target.GetLine().SetTailType(DashStyle2.Arrow);
                    break;

                default:
                    target.GetLine().SetTailType(DashStyle2.None);
                    break;
            }

            // None and Narrow both become a narrow tail. This is the last setting written for each
            // target before the loop moves to the next element.
            switch (border.LineEndWidth)
            {
                case LineEndWidth.None:
                case LineEndWidth.Narrow:
                    target.GetLine().SetTailWidth(Orientation2.Narrow);
                    break;

                case LineEndWidth.Medium:
                    target.GetLine().SetTailWidth(Orientation2.Medium);
                    break;

                case LineEndWidth.Wide:
                    target.GetLine().SetTailWidth(Orientation2.Wide);
                    break;
            }
        }
    }
}

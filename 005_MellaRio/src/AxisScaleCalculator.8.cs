/*
 * Fits the plot area of a chart holding two cell items by shrinking the caller's rectangle in
 * place through the ref bounds parameter. Pie-group layouts size a main pie, a gap and a second
 * plot from percentages, write those sizes into the series, and then centre the bounds on the
 * combined width. Axis layouts instead inset the bounds by the widest and tallest measured label,
 * or only record label areas when the layout is not automatic. Both the pie fallback and the axis
 * path end by passing the bounds to MathHelper3.Normalize.
 */
using System.Drawing;

internal partial class AxisScaleCalculator {
    private static void ArrangeLegendLayout(RenderContext context, ChartSeries plot, CellItem first,
        CellItem second, ref Rectangle bounds) {
        CellKind4 firstKind = first.GetKind();
        CellKind4 secondKind = second.GetKind();
        if (first.IsPieGroup() || second.IsPieGroup()) {
            int sidePercent = 75;
            int gapPercent = 100;
            LayoutHelper.ReserveGroupSpace(plot, ref bounds, first);
            LayoutHelper.ReserveGroupSpace(plot, ref bounds, second);
            // When both items are PieOfPie, the second item's plot size and gap width are the ones
            // used, because its assignments run last.
            if (firstKind == CellKind4.PieOfPie || secondKind == CellKind4.PieOfPie) {
                if (firstKind == CellKind4.PieOfPie) {
                    sidePercent = first.GetSecondPlotSize();
                    gapPercent = first.GetGapWidth();
                }
                if (secondKind == CellKind4.PieOfPie) {
                    sidePercent = second.GetSecondPlotSize();
                    gapPercent = second.GetGapWidth();
                }
                // Solves total width W = 2r + gap + 2s for the main radius r, with s =
                // sidePercent% of r and gap = gapPercent% of r. For example, W=600 with 75 and 100
                // gives 60000/450 = 133.
                int mainSize = 100 * bounds.Width / (200 + 2 * sidePercent + gapPercent);
                // When the second pie is the larger one, its radius is limited to half the height
                // first, and the main radius is derived back from it so the ratio holds.
                if (sidePercent > 100) {
                    int sideSize = sidePercent * mainSize / 100;
                    if (sideSize > bounds.Height / 2) {
                        plot.SetSideSize(bounds.Height / 2);
                    } else {
                        plot.SetSideSize(sideSize);
                    }
                    // sidePercent is above 100 here, so this integer division is never by zero.
                    plot.SetMainSize(plot.GetSideRadius() * 100 / sidePercent);
                    plot.SetGapSize((int)(plot.GetMainRadius() * gapPercent / 100f));
                    // extraWidth is the horizontal slack left after laying the parts side by side.
                    int extraWidth = bounds.Width -
                        (2 * plot.GetMainRadius() + plot.GetGapLength() + 2 * plot.GetSideRadius());
                    int extraHeight = bounds.Height - 2 * plot.GetSideRadius();
                    // Inflating by minus half the slack on each side leaves a rectangle just wide
                    // and tall enough for the parts, centred in the old one. For example, 60 spare
                    // pixels removes 30 from each side.
                    bounds.Inflate(-extraWidth / 2, -extraHeight / 2);
                } else {
                    // A main pie wider than the height allows is limited to half the height, and
                    // the second pie and gap then scale from that radius.
                    if (mainSize > bounds.Height / 2) {
                        plot.SetMainSize(bounds.Height / 2);
                    } else {
                        plot.SetMainSize(mainSize);
                    }
                    plot.SetSideSize((int)(plot.GetMainRadius() * sidePercent / 100f));
                    plot.SetGapSize((int)(plot.GetMainRadius() * gapPercent / 100f));
                    int extraWidth = bounds.Width -
                        (2 * plot.GetMainRadius() + plot.GetGapLength() + 2 * plot.GetSideRadius());
                    int extraHeight = bounds.Height - 2 * plot.GetMainRadius();
                    bounds.Inflate(-extraWidth / 2, -extraHeight / 2);
                }
                return;
            }
            if (firstKind == CellKind4.BarOfPie || secondKind == CellKind4.BarOfPie) {
                if (firstKind == CellKind4.BarOfPie) {
                    sidePercent = first.GetSecondPlotSize();
                    // The bar-of-pie gap is taken at half its stated width, so it counts for less
                    // in the width equation below.
                    gapPercent = first.GetGapWidth() / 2;
                }
                if (secondKind == CellKind4.BarOfPie) {
                    sidePercent = second.GetSecondPlotSize();
                    gapPercent = second.GetGapWidth() / 2;
                }
                // Only one side-size term appears in this denominator, unlike the two in the
                // pie-of-pie case.
                int mainSize = 100 * bounds.Width / (200 + sidePercent + gapPercent);
                if (sidePercent > 100) {
                    int sideSize = sidePercent * mainSize / 100;
                    if (sideSize > bounds.Height / 2) {
                        plot.SetSideSize(bounds.Height / 2);
                    } else {
                        plot.SetSideSize(sideSize);
                    }
                    plot.SetMainSize(plot.GetSideRadius() * 100 / sidePercent);
                    plot.SetGapSize((int)(plot.GetMainRadius() * gapPercent / 100f));
                    int extraWidth = bounds.Width -
                        (2 * plot.GetMainRadius() + plot.GetGapLength() + 2 * plot.GetSideRadius());
                    int extraHeight = bounds.Height - 2 * plot.GetSideRadius();
                    bounds.Inflate(-extraWidth / 2, -extraHeight / 2);
                } else {
                    if (mainSize > bounds.Height / 2) {
                        plot.SetMainSize(bounds.Height / 2);
                    } else {
                        plot.SetMainSize(mainSize);
                    }
                    plot.SetSideSize((int)(plot.GetMainRadius() * sidePercent / 100f));
                    plot.SetGapSize((int)(plot.GetMainRadius() * gapPercent / 100f));
                    int extraWidth = bounds.Width -
                        (2 * plot.GetMainRadius() + plot.GetGapLength() + plot.GetSideRadius());
                    int extraHeight = bounds.Height - 2 * plot.GetMainRadius();
                    bounds.Inflate(-extraWidth / 2, -extraHeight / 2);
                }
                return;
            }
            // A pie group that is neither PieOfPie nor BarOfPie gets no sizing here.
            MathHelper3.Normalize(ref bounds);
            return;
        }
        // With no axes on either item the bounds are returned unchanged, and Normalize is not
        // called.
        if (!first.HasAxes() && !second.HasAxes()) {
            return;
        }
        // Labels are measured against a box 30% of the side size wide and as tall as the plot.
        SizeF maxLabelSize = new SizeF(plot.GetSideSize() * 0.3f, (float)plot.GetPlotHeight());
        bool firstAxisShown = plot.GetFirstAxis().GetKind() != AxisKind2.Hidden;
        bool secondAxisShown = plot.GetSecondAxis().GetKind() != AxisKind2.Hidden;
        if (plot.GetLayout().IsAutomatic()) {
            // The automatic layout first insets each edge by a fixed 13 pixels, before any room is
            // made for labels.
            bounds.Inflate(-13, -13);
            int labelWidth = 0;
            int labelHeight = 0;
            int firstMargin = 0;
            int secondMargin = 0;
            if (first.HasAxes() && firstAxisShown) {
                // The label margin is half the width of a "W" drawn in the axis label font.
                Size sample = TextMeasure.MeasureString(context, "W",
                    plot.GetFirstAxis().GetLabelStyle().GetFont());
                plot.GetFirstAxis().GetLabelStyle().SetMargin(sample.Width / 2);
                firstMargin = plot.GetFirstAxis().GetLabelStyle().GetMargin();
                for (int index = 0; index < plot.GetFirstAxis().Labels.Count; index++) {
                    string label = plot.GetFirstAxis().Labels[index].ToString();
                    Font font = plot.GetFirstAxis().GetLabelStyle().GetFont();
                    int angle = plot.GetFirstAxis().GetLabelStyle().GetRotation();
                    Size dimension = TextMeasure.MeasureRotated(plot.GetGraphics(), label,
                                             angle, font, maxLabelSize, Alignment4.Center, Alignment4.Center);
                    // labelWidth and labelHeight hold the largest sizes seen across both axes, so
                    // a single long label sets the inset.
                    if (dimension.Width > labelWidth) {
                        labelWidth = dimension.Width;
                    }
                    if (dimension.Height > labelHeight) {
                        labelHeight = dimension.Height;
                    }
                }
                // The recorded label area is the measuring cap, not the measured maximum.
                plot.GetFirstAxis().LabelAreaWidth = maxLabelSize.Width;
                plot.GetFirstAxis().LabelAreaHeight = maxLabelSize.Height;
            }
            if (second.HasAxes() && secondAxisShown) {
                Size sample = TextMeasure.MeasureString(context, "W",
                    plot.GetSecondAxis().GetLabelStyle().GetFont());
                plot.GetSecondAxis().GetLabelStyle().SetMargin(sample.Width / 2);
                secondMargin = plot.GetSecondAxis().GetLabelStyle().GetMargin();
                for (int index = 0; index < plot.GetSecondAxis().Labels.Count; index++) {
                    string label = plot.GetSecondAxis().Labels[index].ToString();
                    Font font = plot.GetSecondAxis().GetLabelStyle().GetFont();
                    int angle = plot.GetSecondAxis().GetLabelStyle().GetRotation();
                    Size dimension = TextMeasure.MeasureRotated(plot.GetGraphics(), label,
                                             angle, font, maxLabelSize, Alignment4.Center, Alignment4.Center);
                    if (dimension.Width > labelWidth) {
                        labelWidth = dimension.Width;
                    }
                    if (dimension.Height > labelHeight) {
                        labelHeight = dimension.Height;
                    }
                }
                plot.GetSecondAxis().LabelAreaWidth = maxLabelSize.Width;
                plot.GetSecondAxis().LabelAreaHeight = maxLabelSize.Height;
            }
            // The larger of the two margins is added only when some label had height.
            if (labelHeight > 0) {
                if (firstMargin < secondMargin) {
                    firstMargin = secondMargin;
                }
                labelHeight += firstMargin;
            }
            // Inflate with negatives removes labelWidth from the left and from the right, so the
            // width shrinks by twice labelWidth.
            bounds.Inflate(-labelWidth, -labelHeight);
        } else {
            // A manual layout keeps its bounds and only records the label areas.
            if (first.HasAxes() && firstAxisShown) {
                plot.GetFirstAxis().LabelAreaWidth = maxLabelSize.Width;
                plot.GetFirstAxis().LabelAreaHeight = maxLabelSize.Height;
            }
            if (second.HasAxes() && secondAxisShown) {
                plot.GetSecondAxis().LabelAreaWidth = maxLabelSize.Width;
                plot.GetSecondAxis().LabelAreaHeight = maxLabelSize.Height;
            }
        }
        MathHelper3.Normalize(ref bounds);
        // After normalizing, each dimension is raised to at least 15 pixels, so a crowded chart
        // still gets a drawable area.
        int minSize = 15;
        if (bounds.Width < minSize) {
            bounds.Width = minSize;
        }
        if (bounds.Height < minSize) {
            bounds.Height = minSize;
        }
    }
}

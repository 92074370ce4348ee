/*
 * Computes anchor points for polar and linear chart shapes, draws queued data labels centered on
 * their anchors, and works out the stack ratios that set how much of a 3D bevel or polar shape a
 * data element fills. The two location helpers measure how far a span's edge or center lies from
 * the plot midline, double that distance, and pass it with a quadrant code to
 * CurvePoints.GetPoint. DrawStackedShape reads the render phase from the element's group format.
 * Bevel and polar phases share the ratio logic and differ only in the final draw call.
 */
#nullable disable

using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLayout
{
    private static PointF polar_location(SeriesSource series, float position, float height, float depth, float start, float extent)
    {
        float end = start + extent;
        float midline = series.GetPlotSettings().GetMidline();
        float factor;
        int quarter;
        // Example: with midline 0.5, start 0.1 and extent 0.2, end is 0.3, so factor is 0.4.
        // Because start is not greater than end, quarter is 3. A negative extent makes start > end
        // and selects quarter 0, or 1 above the midline.
        if (end <= midline)
        {
            factor = (2.0F * (midline - end));
            quarter = start > end ? 0 : 3;
        }
        else
        {
            factor = (2.0F * (end - midline));
            quarter = start > end ? 1 : 2;
        }
        PointF origin = CurvePoints.GetPoint(series, position, factor, depth, quarter);
        // Factor 1.0 and quadrant 0 supply only a reference Y. The returned X comes from origin.
        PointF baseline = CurvePoints.GetPoint(series, position, 1.0F, depth, 0);
        // Rotation is in degrees. Depth 10 at 30° gives difY 5, so Y becomes baseline.Y − (height
        // + 5) / 2.
        float difY = depth * (float)Math.Sin(series.GetRotation() * Math.PI / 180);
        return new PointF(origin.X, (baseline.Y - (height + difY) / 2.0F));
    }

    private static PointF linear_location(SeriesSource series, float position, float width, float depth, float start, float extent)
    {
        // Moves start to the span's center. For example, start 0.2 with extent 0.4 becomes 0.4,
        // which against a midline of 0.5 gives value 0.2 and quadrant 0.
        start += (extent / 2.0F);
        float value;
        float midline = series.GetPlotSettings().GetMidline();
        if (start <= midline)
        {
            value = (2.0F * (midline - start));
            return CurvePoints.GetPoint(series, position - width / 2.0F, value, depth, 0);
        }
        value = (2.0F * (start - midline));
        return CurvePoints.GetPoint(series, position - width / 2.0F, value, depth, 1);
    }

    private static void EntityValueLable(RenderContext2 gp, SeriesSource series, ArrayList lables)
    {
        LabelsCollection labels = series.GetLabelCollection();
        for (int i = 0; i < lables.Count; i++)
        {
            // Each queued entry must be an object array holding the element index, the series
            // index and the PointF center. Any other shape fails at these casts.
            object[] values = (object[])lables[i];
            int index = (int)values[0];
            int seriesIndex = (int)values[1];
            PointF label_origin = (PointF)values[2];
            labels.GetItem(index).ResetLayout();
            SizeF original_size = NumberFormatter3.MeasureLabel(gp, series.GetWorkbook(), labels, index, seriesIndex, (int)series.GetPlotSettings().GetOrientation());
            // The label rectangle is centered on the stored point using its measured size.
            RectangleF label_rect = new RectangleF(label_origin.X - (original_size.Width / 2.0F), label_origin.Y - (original_size.Height / 2.0F), original_size.Width, original_size.Height);
            NumberFormatter3.DrawLabel(gp, series.GetWorkbook(), labels, index, seriesIndex, label_rect);
        }
    }

    private static void DrawStackedShape(RenderContext2 gp, ChartElement2 element, SeriesSource series, float x, float y, float width, float height, float depth, double stackBase)
    {
        PlotFormat format = element.GetGroup().GetFormat();
        // The plain phases leave both ratios at 1.0.
        double bottomRatio = 1.0;
        double topRatio = 1.0;
        double positive, negative, total;
        RenderPhase phase = format.GetPhase();
        switch (phase)
        {
            case RenderPhase.BevelPlain:
            case RenderPhase.PolarPlain:
                break;
            case RenderPhase.BevelStacked:
            case RenderPhase.PolarStacked:
                if (format.IsStacked() || format.IsPercentStacked())
                {
                    CurvePoints.GetStackRange(format.GetIndex(), element.IndexInGroup(), out positive, out negative);
                    total = element.GetValue() > 0.0 ? positive : negative;
                    // Example: total 10, stackBase 6 and value 4 give bottom (10−6)/10 = 0.4 and
                    // top (10−2)/10 = 0.8. A zero total falls back to 1.0 instead of dividing.
                    bottomRatio = total == 0.0 ? 1.0 : (total - stackBase) / total;
                    topRatio = total == 0.0 ? 1.0 : (total - (stackBase - element.GetValue())) / total;
                }
                else
                {
                    // When the group is not stacked, the bottom ratio is 0 and the top ratio stays
                    // 1.
                    bottomRatio = 0.0;
                }
                break;
            case RenderPhase.BevelScaled:
            case RenderPhase.PolarScaled:
                if (format.IsStacked())
                {
                    CurvePoints.GetStackTotals(format.GetIndex(), element.IndexInGroup(), out positive, out negative);
                }
                else if (format.IsPercentStacked())
                {
                    CurvePoints.GetStackRange(format.GetIndex(), element.IndexInGroup(), out positive, out negative);
                }
                else
                {
                    // Here the break skips the shared ratio formulas below.
                    bottomRatio = (float)CurvePoints.GetBaseRatio(element);
                    topRatio = 1.0;
                    break;
                }
                total = element.GetValue() > 0.0 ? positive : negative;
                bottomRatio = total == 0.0 ? 1.0 : (total - stackBase) / total;
                topRatio = total == 0.0 ? 1.0 : (total - (stackBase - element.GetValue())) / total;
                break;
            default:
                // An unrecognized phase draws nothing.
                return;
        }
        // The three polar phases go to DrawPolarPlot, and every other handled phase goes to
        // DrawBevelFace.
        if (phase == RenderPhase.PolarPlain || phase == RenderPhase.PolarStacked || phase == RenderPhase.PolarScaled)
        {
            DrawPolarPlot(gp, element, series, x, y, width, height, depth, (float)bottomRatio, (float)topRatio);
            return;
        }
        DrawBevelFace(gp, element, series, x, y, width, height, depth, (float)bottomRatio, (float)topRatio);
    }
}

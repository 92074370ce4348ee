/*
 * Lays out chart data labels by choosing scale factors and corner points from the data series and
 * chart settings. ComputeExtent takes its scale factors from signed or cumulative totals, or from
 * the point's coverage, depending on the series' SegmentKind. It writes the horizontal factor back
 * through scale, then passes both factors to DrawCalloutOutline or DrawDialSegments.
 * GetCornerPoint builds a four-corner box around a centre, oriented by the chart's angle.
 * CreateAnchorPoints calls it twice with spans that differ by twice the gap, which gives two
 * points per label. DrawLayout sends each kind to the left or right label layout with a flag of 1
 * or 0.
 */
using System;
using System.Drawing;

/// <summary>
/// Positions chart data labels and their callouts.
/// </summary>
internal partial class LabelLayout
{
    /// <summary>
    /// Computes the label scale from the series totals and draws the outline for the point.
    /// </summary>
    private static void ComputeExtent(RenderContext5 context, DataPoint2 point, ChartData chart, float left, float top, float width, float height, float depth, double value, ref double scale)
    {
        DataSeries series = point.vrx().ᜁ();
        // Both factors start at 1; the ᜀ and ᜃ kinds draw with these values unchanged.
        double scaleX = 1d;
        double scaleY = 1d;
        SegmentKind kind = series.ᝅ();
        double firstTotal = 0d;
        double secondTotal = 0d;
        bool hasTotals = true;
        switch (kind)
        {
            // ᜀ draws at once and leaves the caller's scale untouched, while ᜃ resets scale to 1
            // before drawing.
            case SegmentKind.ᜀ:
                DrawCalloutOutline(context, point, chart, left, top, width, height, depth, (float)scaleX, (float)scaleY);
                return;
            case SegmentKind.ᜃ:
                scale = scaleX;
                DrawDialSegments(context, point, chart, left, top, width, height, depth, (float)scaleX, (float)scaleY);
                return;
            case SegmentKind.ᜁ:
            case SegmentKind.ᜄ:
                // For ᜁ and ᜄ, either flag selects the signed sums; with neither flag, scaleX
                // drops to 0 and scaleY stays 1.
                if (series.ablw() || series.ably())
                {
                    AccumulateSignedSums(series.ablt(), point.vsa(), out firstTotal, out secondTotal);
                }
                else
                {
                    hasTotals = false;
                    scaleX = 0d;
                }
                break;
            case SegmentKind.ᜂ:
            case SegmentKind.ᜅ:
                // For ᜂ and ᜅ, ablw takes precedence and selects cumulative sums, ably falls back
                // to signed sums, and otherwise the point's coverage becomes scaleX.
                if (series.ablw())
                {
                    ComputeCumulativeSums(series.ablt(), point.vsa(), out firstTotal, out secondTotal);
                }
                else if (series.ably())
                {
                    AccumulateSignedSums(series.ablt(), point.vsa(), out firstTotal, out secondTotal);
                }
                else
                {
                    hasTotals = false;
                    // The coverage is narrowed to float before it is stored in the double.
                    scaleX = (float)ComputeCoverage(point);
                    scaleY = 1d;
                }
                break;
            default:
                // Any other kind returns without drawing and without changing scale.
                return;
        }
        if (hasTotals)
        {
            double baseline = point.__ne22aa5195d3e052c35b9387e();
            if (baseline == 0d)
            {
                scaleX = scale;
                scaleY = scale;
            }
            else
            {
                // A positive baseline uses the first total, otherwise the second. For example,
                // total 10, value 4 and baseline 1 give scaleX 0.6 and scaleY (10 - 3) / 10 = 0.7.
                // A zero total yields 1 rather than dividing by zero.
                double total = baseline > 0d ? firstTotal : secondTotal;
                scaleX = total == 0d ? 1d : (total - value) / total;
                scaleY = total == 0d ? 1d : (total - (value - baseline)) / total;
            }
        }
        // In the branches without totals, scale becomes 0 or the coverage value.
        scale = scaleX;
        // ᜁ and ᜂ draw the outline, while ᜄ and ᜅ draw dial segments.
        if (kind == SegmentKind.ᜁ || kind == SegmentKind.ᜂ)
        {
            DrawCalloutOutline(context, point, chart, left, top, width, height, depth, (float)scaleX, (float)scaleY);
        }
        else
        {
            DrawDialSegments(context, point, chart, left, top, width, height, depth, (float)scaleX, (float)scaleY);
        }
    }
    /// <summary>
    /// Gets one corner of the rotated label box centred on the chart.
    /// </summary>
    internal static PointF GetCornerPoint(ChartData chart, float centerY, float width, float height, int index)
    {
        float length;
        float thickness;

        // The X centre is the midpoint of the range given by ᜂ() and ᜋ() of chart.ᜬ(); the Y
        // centre comes from the caller.
        PointF center = new PointF(chart.ᜬ().ᜂ() + chart.ᜬ().ᜋ() / 2f, centerY);
        // The angle is folded into 0..45: 60 becomes 30, and 100 becomes 10 then stays 10.
        int angle = chart.__n8e460346e8391531988bbcb9() % 90;
        if (angle >= 45)
        {
            angle = 90 - angle;
        }
        // Angles 0..359 give octants 0..7, and 360 gives 8, which is handled like 0.
        int octant = chart.__n8e460346e8391531988bbcb9() / 45;
        // In octants 0, 3, 4 and 7 the width runs along the box; the other octants swap width and
        // height.
        switch (octant)
        {
            case 0:
            case 3:
            case 4:
            case 7:
            case 8:
                length = width;
                thickness = height;
                break;
            default:
                length = height;
                thickness = width;
                break;
        }
        // shift is the sideways lean of the far edge, and rise is its vertical offset from the
        // second chart angle.
        float shift = thickness * (float)Math.Sin(angle * Math.PI / 180d);
        float rise = thickness * (float)Math.Sin(chart.__nf49f21b85715087a7275ff65() * Math.PI / 180d);
        PointF[] corners = new PointF[4];
        switch (octant)
        {
            case 0:
            case 8:
                // The box spans length + shift, so starting half of that left of centre keeps it
                // centred. For example, centre X 200, length 100 and shift 20 give X values 140,
                // 240, 260 and 160.
                corners[0].X = center.X - (length + shift) / 2f;
                corners[1].X = corners[0].X + length;
                corners[2].X = corners[1].X + shift;
                corners[3].X = corners[0].X + shift;
                corners[0].Y = center.Y + rise / 2f;
                corners[1].Y = corners[0].Y;
                corners[2].Y = corners[1].Y - rise;
                corners[3].Y = corners[2].Y;
                break;
            // Octants 1 to 3 reorder which corner sits where; octants 4 to 7 mirror them by
            // starting right of centre and subtracting.
            case 1:
                corners[0].X = center.X - (length + shift) / 2f;
                corners[1].X = corners[0].X + shift;
                corners[2].X = corners[1].X + length;
                corners[3].X = corners[0].X + length;
                corners[0].Y = center.Y - rise / 2f;
                corners[1].Y = corners[0].Y + rise;
                corners[2].Y = corners[1].Y;
                corners[3].Y = corners[0].Y;
                break;
            case 2:
                corners[1].X = center.X - (length + shift) / 2f;
                corners[0].X = corners[1].X + shift;
                corners[2].X = corners[1].X + length;
                corners[3].X = corners[0].X + length;
                corners[0].Y = center.Y - rise / 2f;
                corners[1].Y = corners[0].Y + rise;
                corners[2].Y = corners[1].Y;
                corners[3].Y = corners[0].Y;
                break;
            case 3:
                corners[1].X = center.X - (length + shift) / 2f;
                corners[0].X = corners[1].X + length;
                corners[2].X = corners[1].X + shift;
                corners[3].X = corners[2].X + length;
                corners[0].Y = center.Y - rise / 2f;
                corners[1].Y = corners[0].Y;
                corners[2].Y = corners[1].Y + rise;
                corners[3].Y = corners[2].Y;
                break;
            case 4:
                corners[0].X = center.X + (length + shift) / 2f;
                corners[1].X = corners[0].X - length;
                corners[2].X = corners[1].X - shift;
                corners[3].X = corners[2].X + length;
                corners[0].Y = center.Y - rise / 2f;
                corners[1].Y = corners[0].Y;
                corners[2].Y = corners[1].Y + rise;
                corners[3].Y = corners[2].Y;
                break;
            case 5:
                corners[0].X = center.X + (length + shift) / 2f;
                corners[1].X = corners[0].X - shift;
                corners[2].X = corners[1].X - length;
                corners[3].X = corners[0].X - length;
                corners[0].Y = center.Y + rise / 2f;
                corners[1].Y = corners[0].Y - rise;
                corners[2].Y = corners[1].Y;
                corners[3].Y = corners[0].Y;
                break;
            case 6:
                corners[1].X = center.X + (length + shift) / 2f;
                corners[0].X = corners[1].X - shift;
                corners[2].X = corners[1].X - length;
                corners[3].X = corners[0].X - length;
                corners[0].Y = center.Y + rise / 2f;
                corners[1].Y = corners[0].Y - rise;
                corners[2].Y = corners[1].Y;
                corners[3].Y = corners[0].Y;
                break;
            case 7:
                corners[1].X = center.X + (length + shift) / 2f;
                corners[0].X = corners[1].X - length;
                corners[2].X = corners[1].X - shift;
                corners[3].X = corners[2].X - length;
                corners[0].Y = center.Y + rise / 2f;
                corners[1].Y = corners[0].Y;
                corners[2].Y = corners[1].Y - rise;
                corners[3].Y = corners[2].Y;
                break;
            // Any other octant leaves every corner at (0,0).
            default:
                break;
        }
        // The index must be 0..3, otherwise the array access throws.
        return corners[index];
    }
    /// <summary>
    /// Gets the two anchor points of the label at the given index.
    /// </summary>
    internal static PointF[] CreateAnchorPoints(RenderContext5 context, ChartData chart, float top, float offset, float position, float gap, int index, int count)
    {
        float span;
        // The chart value acts as a percentage of gap.
        float labelSize = gap * chart.__nb90eea43b1018d208bd0d121() / 100f;
        PointF[] points = new PointF[2];
        float center = chart.ᜬ().ᜇ();
        AxisRange axis = chart.ᜑ();
        // step is the per-label share of the range ᜄ().
        float step = chart.ᜬ().ᜄ() / count;

        float half = count / 2f;
        if (axis.ᜎ())
        {
            // A reversed axis mirrors the index, so with count 4, index 1 becomes 4; the test
            // below then always takes the upper branch.
            index = (count + 1) - index;
        }
        if (index > half || axis.ᜎ())
        {
            // Upper-half labels measure from the middle outward, minus half the label and the gap.
            // For example, count 4, index 3, step 10, gap 2 and a chart value of 50 give ((3 - 2)
            // * 10 - 0.5 - 2) * 2 = 15, and the second point uses 19.
            span = ((index - half) * step - labelSize / 2f - gap) * 2f;
            // The extent is twice the distance from centre, so the box edge reaches position; the
            // left side uses corner 3 and the right side uses corner 2.
            if (position <= center)
            {
                var extent = 2f * (center - position);
                points[0] = GetCornerPoint(chart, top + offset, extent, span, 3);
                span += gap * 2f;
                points[1] = GetCornerPoint(chart, top + offset, extent, span, 3);
            }
            else
            {
                var extent = 2f * (position - center);
                points[0] = GetCornerPoint(chart, top + offset, extent, span, 2);
                span += gap * 2f;
                points[1] = GetCornerPoint(chart, top + offset, extent, span, 2);
            }
        }
        else
        {
            // Lower-half labels add half the label and the gap instead, and the second span
            // shrinks by 2 * gap; they use corners 0 and 1.
            span = ((half - index) * step + labelSize / 2f + gap) * 2f;
            if (position <= center)
            {
                var extent = 2f * (center - position);
                points[0] = GetCornerPoint(chart, top + offset, extent, span, 0);
                span -= gap * 2f;
                points[1] = GetCornerPoint(chart, top + offset, extent, span, 0);
            }
            else
            {
                var extent = 2f * (position - center);
                points[0] = GetCornerPoint(chart, top + offset, extent, span, 1);
                span -= gap * 2f;
                points[1] = GetCornerPoint(chart, top + offset, extent, span, 1);
            }
        }
        return points;
    }
    /// <summary>
    /// Lays out the labels on the left or right side depending on the series kind.
    /// </summary>
    private static void DrawLayout(RenderContext5 context, DataPoint2 point, ChartData chart, float left, float top, float width, float height, float depth, int index, int count)
    {
        DataSeries series = point.vrx().ᜁ();
        // ᜀ and ᜃ pass flag 1, while ᜁ and ᜄ pass 0; every other kind, including ᜂ and ᜅ, draws
        // nothing here.
        switch (series.ᝅ())
        {
            case SegmentKind.ᜀ:
                LayoutLeftLabels(context, point, chart, left, top, width, height, depth, index, count, 1f);
                return;
            case SegmentKind.ᜁ:
                LayoutLeftLabels(context, point, chart, left, top, width, height, depth, index, count, 0f);
                return;
            case SegmentKind.ᜃ:
                LayoutRightLabels(context, point, chart, left, top, width, height, depth, index, count, 1f);
                return;
            case SegmentKind.ᜄ:
                LayoutRightLabels(context, point, chart, left, top, width, height, depth, index, count, 0f);
                return;
            default:
                return;
        }
    }
}

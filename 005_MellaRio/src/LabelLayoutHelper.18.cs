/*
 * Builds the 3D outlines for chart elements. RenderElement picks a bar or round outline by series
 * kind; for the pyramid and cone kinds it first turns stacked totals into top and bottom ratios,
 * and it passes the top ratio on through previousRatio. GetCornerPoint projects a rotated, tilted
 * rectangle around a chart-derived center and returns one of its corners. ComputeEndpoints calls
 * it twice to get a pair of points offset from that center by an element's index within its group.
 * RenderBranch sends each series kind to a segment builder with a final factor of 1 or 0.
 */
using System;
using System.Drawing;

internal partial struct LabelLayoutHelper
{
    /// <summary>
    /// A ratio of 1.0 means full size. Box draws at full size and leaves previousRatio unchanged,
    /// Cylinder resets previousRatio to 1, and kinds outside the switch draw nothing.
    /// </summary>
    private static void RenderElement(
        RenderContext context,
        DataPoint3 point,
        ChartModel chart,
        float x,
        float y,
        float width,
        float height,
        float depth,
        double cumulative,
        ref double previousRatio)
    {
        DataSeries series = point.xia().ong();
        double topRatio = 1.0;
        double bottomRatio = 1.0;
        ElementKind kind = series.__ne629fa6598d732768f7c726b();
        switch (kind)
        {
            case ElementKind.Box:
                BuildBarOutline(context, point, chart, x, y, width, height, depth, (float)topRatio, (float)bottomRatio);
                return;
            case ElementKind.Cylinder:
                previousRatio = topRatio;
                BuildRoundOutline(context, point, chart, x, y, width, height, depth, (float)topRatio, (float)bottomRatio);
                return;
            case ElementKind.PyramidToPoint:
            case ElementKind.PyramidToMax:
            case ElementKind.ConeToPoint:
            case ElementKind.ConeToMax:
                break;
            default:
                return;
        }

        // The ToPoint kinds use AccumulateStackTotals under mnu() and a zero top ratio when there
        // are no totals. The ToMax kinds use GetStackExtents or ComputeFillRatio instead.
        bool toPoint = kind == ElementKind.PyramidToPoint || kind == ElementKind.ConeToPoint;
        bool hasTotals = true;
        double positiveTotal = 0.0;
        double negativeTotal = 0.0;
        if (series.mnu())
        {
            if (toPoint)
                AccumulateStackTotals(series.mno(), point.xih(), out positiveTotal, out negativeTotal);
            else
                GetStackExtents(series.mno(), point.xih(), out positiveTotal, out negativeTotal);
        }
        else if (series.mnw())
        {
            AccumulateStackTotals(series.mno(), point.xih(), out positiveTotal, out negativeTotal);
        }
        else
        {
            // Without totals only the top ratio changes and the bottom stays at 1, so the shape
            // tapers upward from full size.
            hasTotals = false;
            if (toPoint)
                topRatio = 0.0;
            else
                topRatio = (float)ComputeFillRatio(point);
        }

        if (hasTotals)
        {
            double value = point.__n8527a891e224136950ff32ca();
            // A zero value draws a flat element at the previous element's top ratio, so the
            // stacked outline carries on without a step.
            if (value == 0.0)
            {
                topRatio = previousRatio;
                bottomRatio = previousRatio;
            }
            else
            {
                // The sign of the value picks which total scales it. For example, with total 10,
                // cumulative 6 and value 4, the top is (10-6)/10 = 0.4 and the bottom is (10-2)/10
                // = 0.8. An element whose cumulative equals the total narrows to 0.
                double total = value > 0.0 ? positiveTotal : negativeTotal;
                // A zero total leaves both ratios at 1 and avoids dividing by zero.
                if (total != 0.0)
                {
                    topRatio = (total - cumulative) / total;
                    bottomRatio = (total - (cumulative - value)) / total;
                }
            }
        }

        // The top ratio is stored so that a following zero-valued element can reuse it.
        previousRatio = topRatio;
        if (kind == ElementKind.PyramidToPoint || kind == ElementKind.PyramidToMax)
            BuildBarOutline(context, point, chart, x, y, width, height, depth, (float)topRatio, (float)bottomRatio);
        else
            BuildRoundOutline(context, point, chart, x, y, width, height, depth, (float)topRatio, (float)bottomRatio);
    }

    /// <summary>
    /// Returns corner 0 to 3 of a width-by-height rectangle projected with the chart's two angles
    /// and centered at (hjt + hjv/2, centerY). The order of the corners depends on the 45-degree
    /// octant.
    /// </summary>
    internal static PointF GetCornerPoint(
        ChartModel chart,
        float centerY,
        float width,
        float height,
        int corner)
    {
        PointF center = new PointF(chart.agbh().hjt() + chart.agbh().hjv() / 2f, centerY);
        // The angle is folded into the range 0 to 45: 60 becomes 30, and 120 becomes 30 % 90 = 30.
        int angle = chart.__nc2356069e9d1e79ca9243781() % 90;
        if (angle >= 45)
            angle = 90 - angle;
        // Integer division selects the octant. An octant outside 0 to 8 matches no case below, and
        // all corners then stay at (0,0).
        int octant = chart.__nc2356069e9d1e79ca9243781() / 45;

        float side;
        float other;
        // In octants 0, 3, 4, 7 and 8 the width lies along the first edge. In the other octants
        // width and height swap roles.
        switch (octant)
        {
            case 0:
            case 3:
            case 4:
            case 7:
            case 8:
                side = width;
                other = height;
                break;
            default:
                side = height;
                other = width;
                break;
        }

        // shift is the horizontal offset of the far edge and rise is its vertical offset. For
        // example, with other = 4 at 30 degrees, shift = 2.
        float shift = other * (float)Math.Sin(angle * Math.PI / 180d);
        float rise = other * (float)Math.Sin(chart.__n59e19706d51d39f66711c265() * Math.PI / 180d);
        PointF[] corners = new PointF[4];
        switch (octant)
        {
            case 0:
            case 8:
                // The side and shift are spread evenly around center.X. With side 10 and shift 2,
                // the corners' X values are cx-6, cx+4, cx+6 and cx-4.
                corners[0].X = center.X - (side + shift) / 2f;
                corners[1].X = corners[0].X + side;
                corners[2].X = corners[1].X + shift;
                corners[3].X = corners[0].X + shift;
                corners[0].Y = center.Y + rise / 2f;
                corners[1].Y = corners[0].Y;
                corners[2].Y = corners[1].Y - rise;
                corners[3].Y = corners[2].Y;
                break;
            case 1:
                corners[0].X = center.X - (side + shift) / 2f;
                corners[1].X = corners[0].X + shift;
                corners[2].X = corners[1].X + side;
                corners[3].X = corners[0].X + side;
                corners[0].Y = center.Y - rise / 2f;
                corners[1].Y = corners[0].Y + rise;
                corners[2].Y = corners[1].Y;
                corners[3].Y = corners[0].Y;
                break;
            case 2:
                corners[1].X = center.X - (side + shift) / 2f;
                corners[0].X = corners[1].X + shift;
                corners[2].X = corners[1].X + side;
                corners[3].X = corners[0].X + side;
                corners[0].Y = center.Y - rise / 2f;
                corners[1].Y = corners[0].Y + rise;
                corners[2].Y = corners[1].Y;
                corners[3].Y = corners[0].Y;
                break;
            case 3:
                corners[1].X = center.X - (side + shift) / 2f;
                corners[0].X = corners[1].X + side;
                corners[2].X = corners[1].X + shift;
                corners[3].X = corners[2].X + side;
                corners[0].Y = center.Y - rise / 2f;
                corners[1].Y = corners[0].Y;
                corners[2].Y = corners[1].Y + rise;
                corners[3].Y = corners[2].Y;
                break;
            case 4:
                corners[0].X = center.X + (side + shift) / 2f;
                corners[1].X = corners[0].X - side;
                corners[2].X = corners[1].X - shift;
                corners[3].X = corners[2].X + side;
                corners[0].Y = center.Y - rise / 2f;
                corners[1].Y = corners[0].Y;
                corners[2].Y = corners[1].Y + rise;
                corners[3].Y = corners[2].Y;
                break;
            case 5:
                corners[0].X = center.X + (side + shift) / 2f;
                corners[1].X = corners[0].X - shift;
                corners[2].X = corners[1].X - side;
                corners[3].X = corners[0].X - side;
                corners[0].Y = center.Y + rise / 2f;
                corners[1].Y = corners[0].Y - rise;
                corners[2].Y = corners[1].Y;
                corners[3].Y = corners[0].Y;
                break;
            case 6:
                corners[1].X = center.X + (side + shift) / 2f;
                corners[0].X = corners[1].X - shift;
                corners[2].X = corners[1].X - side;
                corners[3].X = corners[0].X - side;
                corners[0].Y = center.Y + rise / 2f;
                corners[1].Y = corners[0].Y - rise;
                corners[2].Y = corners[1].Y;
                corners[3].Y = corners[0].Y;
                break;
            case 7:
                corners[1].X = center.X + (side + shift) / 2f;
                corners[0].X = corners[1].X - side;
                corners[2].X = corners[1].X - shift;
                corners[3].X = corners[2].X - side;
                corners[0].Y = center.Y + rise / 2f;
                corners[1].Y = corners[0].Y;
                corners[2].Y = corners[1].Y - rise;
                corners[3].Y = corners[2].Y;
                break;
        }
        // Any corner outside 0 to 3 throws IndexOutOfRangeException.
        return corners[corner];
    }

    /// <summary>
    /// Returns two projected corners, one gap apart, that lie beside an element at index among
    /// count along the depth direction. position is compared with the baseline hjz to choose an
    /// upper or lower corner.
    /// </summary>
    internal static PointF[] ComputeEndpoints(
        RenderContext context,
        ChartModel chart,
        float top,
        float offset,
        float position,
        float gap,
        int index,
        int count)
    {
        // band is the share of gap given by the chart's percentage. For example, gap 5 at 20 gives
        // a band of 1.
        float band = gap * chart.__n5f9c4ab08cac7457e9111a30() / 100f;
        PointF[] points = new PointF[2];
        float baseline = chart.agbh().hjz();
        ValueAxis axis = chart.agbf();
        float step = chart.agbh().hjw() / count;
        float middle = count / 2f;
        bool reversed = axis.__n2c624232cdd221771294dfbb();
        // When the axis is reversed the index is mirrored: with count 4, index 1 becomes 4.
        // Reversal also forces the right-hand branch below.
        if (reversed)
            index = count + 1 - index;

        float distance;
        float extent;
        // Sizes are doubled because GetCornerPoint spreads each side around the center, so a
        // corner lands about half the passed size away. For example, with hjw 200, count 4 (step
        // 50, middle 2), index 3, band 1 and gap 5, the distance is (50-0.5-5)*2 = 89.
        if (index > middle || reversed)
        {
            distance = ((index - middle) * step - band / 2f - gap) * 2f;
            if (position > baseline)
            {
                extent = 2f * (position - baseline);
                points[0] = GetCornerPoint(chart, top + offset, extent, distance, 2);
                // The second point moves a further gap outward, from 89 to 99 in the example
                // above.
                distance += gap * 2f;
                points[1] = GetCornerPoint(chart, top + offset, extent, distance, 2);
            }
            else
            {
                extent = 2f * (baseline - position);
                points[0] = GetCornerPoint(chart, top + offset, extent, distance, 3);
                distance += gap * 2f;
                points[1] = GetCornerPoint(chart, top + offset, extent, distance, 3);
            }
        }
        else
        {
            // Left of the middle the offset grows with middle - index. Here the second point is
            // taken a gap closer to the center.
            distance = ((middle - index) * step + band / 2f + gap) * 2f;
            if (position > baseline)
            {
                extent = 2f * (position - baseline);
                points[0] = GetCornerPoint(chart, top + offset, extent, distance, 1);
                distance -= gap * 2f;
                points[1] = GetCornerPoint(chart, top + offset, extent, distance, 1);
            }
            else
            {
                extent = 2f * (baseline - position);
                points[0] = GetCornerPoint(chart, top + offset, extent, distance, 0);
                distance -= gap * 2f;
                points[1] = GetCornerPoint(chart, top + offset, extent, distance, 0);
            }
        }
        return points;
    }

    /// <summary>
    /// Only Box, PyramidToPoint, Cylinder and ConeToPoint draw anything. The ToPoint kinds pass 0
    /// as the final factor and the others pass 1. PyramidToMax and ConeToMax fall through the
    /// switch unhandled.
    /// </summary>
    private static void RenderBranch(
        RenderContext context,
        DataPoint3 point,
        ChartModel chart,
        float x,
        float y,
        float width,
        float height,
        float depth,
        int index,
        int count)
    {
        DataSeries series = point.xia().ong();
        ElementKind kind = series.__ne629fa6598d732768f7c726b();
        switch (kind)
        {
            case ElementKind.Box:
                BuildSegmentPoints(context, point, chart, x, y, width, height, depth, index, count, 1f);
                break;
            case ElementKind.PyramidToPoint:
                BuildSegmentPoints(context, point, chart, x, y, width, height, depth, index, count, 0f);
                break;
            case ElementKind.Cylinder:
                DrawArcSegments(context, point, chart, x, y, width, height, depth, index, count, 1f);
                break;
            case ElementKind.ConeToPoint:
                DrawArcSegments(context, point, chart, x, y, width, height, depth, index, count, 0f);
                break;
        }
    }
}

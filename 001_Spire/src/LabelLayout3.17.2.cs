/*
 * Computes per-point ratios and screen positions for layered arc-style chart elements, then hands
 * them to drawing and label routines chosen by the series' layout phase. BuildArcSegments turns a
 * point's value and explosion into top and bottom ratios against base totals for its index. It
 * passes the previous top ratio in and out through a ref argument, so consecutive calls chain.
 * ComputeArcAnchors maps a 1-based slot index among count slots to two lengths and asks
 * ComputeArcVertex for one corner of a four-point outline, which is skewed by the model's X
 * rotation and raised by its Y rotation. RenderArcSegments dispatches label placement by phase.
 */
using System;
using System.Drawing;

internal partial struct LabelLayout3
{
    /// <summary>
    /// Computes one point's top and bottom ratios and draws it. lastRatio brings in the previous
    /// call's top ratio and returns this point's, so reusing one variable across points chains
    /// them.
    /// </summary>
    private static void BuildArcSegments(RenderContext context, DataPoint point, ChartModel2 data, float baseY, float offsetY, float x, float thickness, float extent, double value, ref double lastRatio)
    {
        ChartSeries2 series = point.Owner().Series();
        // Both ratios start at 1, which the unstacked phases pass on unchanged.
        double top = 1d;
        double bottom = 1d;
        LayoutPhase phase = series.GetLayoutPhase();
        switch (phase)
        {
            case LayoutPhase.Basic:
                DrawSeriesLabels(context, point, data, baseY, offsetY, x, thickness, extent, (float)top, (float)bottom);
                return;
            case LayoutPhase.Basic3D:
                // The 3D unstacked phase resets the carried ratio to 1, while the flat unstacked
                // phase above leaves it untouched.
                lastRatio = top;
                DrawArcBand(context, point, data, baseY, offsetY, x, thickness, extent, (float)top, (float)bottom);
                return;
            case LayoutPhase.Stacked:
            case LayoutPhase.Ranged:
            case LayoutPhase.Stacked3D:
            case LayoutPhase.Ranged3D:
                break;
            // Any other phase draws nothing and leaves lastRatio as it was.
            default:
                return;
        }

        bool ranged = phase == LayoutPhase.Ranged || phase == LayoutPhase.Ranged3D;
        double positiveBase = 0d;
        double negativeBase = 0d;
        bool scaled = true;
        // Ranged shape series take their bases from GetValueRange, and other shape or group series
        // from SumSeriesValues. In both cases the bases for this point's index across the parent
        // become the denominators below.
        if (ranged && series.IsShapeKind())
        {
            GetValueRange(series.Parent(), point.Index(), out positiveBase, out negativeBase);
        }
        else if (series.IsShapeKind() || series.IsGroupKind())
        {
            SumSeriesValues(series.Parent(), point.Index(), out positiveBase, out negativeBase);
        }
        else
        {
            // Neither kind: no base is computed, so top is ComputeOverlap (narrowed to float) for
            // ranged phases or 0 otherwise, and bottom stays 1.
            scaled = false;
            if (ranged)
            {
                top = (float)ComputeOverlap(point);
            }
            else
            {
                top = 0d;
            }
        }

        if (scaled)
        {
            double explosion = point.Explosion();
            // With no explosion, both ratios repeat the previous point's top ratio, giving a
            // zero-height step.
            if (explosion == 0d)
            {
                top = lastRatio;
                bottom = lastRatio;
            }
            else
            {
                // The explosion's sign picks the base, and a zero base yields 1 instead of
                // dividing by zero. Example: base 100, value 60 and explosion 20 give top
                // (100-60)/100 = 0.4 and bottom (100-40)/100 = 0.6.
                double basis = explosion > 0d ? positiveBase : negativeBase;
                top = basis == 0d ? 1d : (basis - value) / basis;
                bottom = basis == 0d ? 1d : (basis - (value - explosion)) / basis;
            }
        }

        // Set in both the scaled and unscaled paths so the next call starts from this point's top
        // ratio.
        lastRatio = top;
        // Flat stacked and ranged phases draw through DrawSeriesLabels, and their 3D counterparts
        // through DrawArcBand.
        if (phase == LayoutPhase.Stacked || phase == LayoutPhase.Ranged)
        {
            DrawSeriesLabels(context, point, data, baseY, offsetY, x, thickness, extent, (float)top, (float)bottom);
        }
        else
        {
            DrawArcBand(context, point, data, baseY, offsetY, x, thickness, extent, (float)top, (float)bottom);
        }
    }

    /// <summary>
    /// Returns corner 0 to 3 of a four-point outline centred horizontally on the plot at height y;
    /// any other corner throws IndexOutOfRangeException.
    /// </summary>
    internal static PointF ComputeArcVertex(ChartModel2 data, float y, float width, float depth, int corner)
    {
        PointF center = new PointF(data.PlotBounds().Left() + data.PlotBounds().Width() / 2f, y);
        // Folds the X rotation into 0..45 degrees by mirroring above 45, so 60 becomes 30 and 30
        // stays 30.
        int angle = data.RotationX() % 90;
        if (angle >= 45)
        {
            angle = 90 - angle;
        }

        // Each 45-degree octant decides which dimension runs across: octants 0, 3, 4, 7 and 8 keep
        // width across, and the others swap width and depth.
        int octant = data.RotationX() / 45;
        float span;
        float length;
        switch (octant)
        {
            case 0:
            case 3:
            case 4:
            case 7:
            case 8:
                span = width;
                length = depth;
                break;
            default:
                span = depth;
                length = width;
                break;
        }

        // skew shifts the far edge sideways and lift moves it vertically. Example: length 40 at a
        // folded angle of 30 degrees gives skew 20.
        float skew = length * (float)Math.Sin(angle * 3.141592653589793 / 180d);
        float lift = length * (float)Math.Sin(data.RotationY() * 3.141592653589793 / 180d);
        PointF[] points = new PointF[4];
        // In every case the outline spans span+skew horizontally around the centre and lift
        // vertically. Octants 0 to 3 and 8 measure from the left edge and 4 to 7 from the right,
        // and the corner order differs per octant.
        switch (octant)
        {
            case 0:
            case 8:
                points[0].X = center.X - (span + skew) / 2f;
                points[1].X = points[0].X + span;
                points[2].X = points[1].X + skew;
                points[3].X = points[0].X + skew;
                points[0].Y = center.Y + lift / 2f;
                points[1].Y = points[0].Y;
                points[2].Y = points[1].Y - lift;
                points[3].Y = points[2].Y;
                break;
            case 1:
                points[0].X = center.X - (span + skew) / 2f;
                points[1].X = points[0].X + skew;
                points[2].X = points[1].X + span;
                points[3].X = points[0].X + span;
                points[0].Y = center.Y - lift / 2f;
                points[1].Y = points[0].Y + lift;
                points[2].Y = points[1].Y;
                points[3].Y = points[0].Y;
                break;
            case 2:
                points[1].X = center.X - (span + skew) / 2f;
                points[0].X = points[1].X + skew;
                points[2].X = points[1].X + span;
                points[3].X = points[0].X + span;
                points[0].Y = center.Y - lift / 2f;
                points[1].Y = points[0].Y + lift;
                points[2].Y = points[1].Y;
                points[3].Y = points[0].Y;
                break;
            case 3:
                points[1].X = center.X - (span + skew) / 2f;
                points[0].X = points[1].X + span;
                points[2].X = points[1].X + skew;
                points[3].X = points[2].X + span;
                points[0].Y = center.Y - lift / 2f;
                points[1].Y = points[0].Y;
                points[2].Y = points[1].Y + lift;
                points[3].Y = points[2].Y;
                break;
            case 4:
                points[0].X = center.X + (span + skew) / 2f;
                points[1].X = points[0].X - span;
                points[2].X = points[1].X - skew;
                points[3].X = points[2].X + span;
                points[0].Y = center.Y - lift / 2f;
                points[1].Y = points[0].Y;
                points[2].Y = points[1].Y + lift;
                points[3].Y = points[2].Y;
                break;
            case 5:
                points[0].X = center.X + (span + skew) / 2f;
                points[1].X = points[0].X - skew;
                points[2].X = points[1].X - span;
                points[3].X = points[0].X - span;
                points[0].Y = center.Y + lift / 2f;
                points[1].Y = points[0].Y - lift;
                points[2].Y = points[1].Y;
                points[3].Y = points[0].Y;
                break;
            case 6:
                points[1].X = center.X + (span + skew) / 2f;
                points[0].X = points[1].X - skew;
                points[2].X = points[1].X - span;
                points[3].X = points[0].X - span;
                points[0].Y = center.Y + lift / 2f;
                points[1].Y = points[0].Y - lift;
                points[2].Y = points[1].Y;
                points[3].Y = points[0].Y;
                break;
            case 7:
                points[1].X = center.X + (span + skew) / 2f;
                points[0].X = points[1].X - span;
                points[2].X = points[1].X - skew;
                points[3].X = points[2].X - span;
                points[0].Y = center.Y + lift / 2f;
                points[1].Y = points[0].Y;
                points[2].Y = points[1].Y - lift;
                points[3].Y = points[2].Y;
                break;
        }

        return points[corner];
    }

    /// <summary>
    /// Returns two points for slot index of count, both from ComputeArcVertex at height
    /// baseY+offsetY: the first at the computed length, and the second with the length changed by
    /// twice the thickness.
    /// </summary>
    internal static PointF[] ComputeArcAnchors(RenderContext context, ChartModel2 data, float baseY, float offsetY, float x, float thickness, int index, int count)
    {
        // GapWidth is a percentage of thickness: thickness 10 and GapWidth 40 give a gap of 4.
        float gap = thickness * data.GapWidth() / 100f;
        PointF[] anchors = new PointF[2];
        float center = data.PlotBounds().Center();
        AxisRange axis = data.Axis();
        float step = data.PlotBounds().Height() / count;
        float half = count / 2f;
        // A reversed axis mirrors the 1-based slot, so with count 4, index 1 becomes 4.
        if (axis.IsReversed())
        {
            index = count + 1 - index;
        }

        float length;
        float width;
        // Slots past the middle, and every slot on a reversed axis, use corners 2 and 3 with the
        // length growing. Example: count 4, step 50, index 3, gap 4 and thickness 10 give
        // (50-2-10)*2 = 76, then 96.
        if (!(index <= half) || axis.IsReversed())
        {
            length = ((index - half) * step - gap / 2f - thickness) * 2f;
            // Width is twice x's horizontal distance from the plot centre. At or left of centre
            // picks corner 3, and right of it corner 2.
            if (x <= center)
            {
                width = 2f * (center - x);
                anchors[0] = ComputeArcVertex(data, baseY + offsetY, width, length, 3);
                length += thickness * 2f;
                anchors[1] = ComputeArcVertex(data, baseY + offsetY, width, length, 3);
            }
            else
            {
                width = 2f * (x - center);
                anchors[0] = ComputeArcVertex(data, baseY + offsetY, width, length, 2);
                length += thickness * 2f;
                anchors[1] = ComputeArcVertex(data, baseY + offsetY, width, length, 2);
            }
        }
        else
        {
            // Slots up to the middle include half the gap and the thickness, then shrink by twice
            // the thickness for the second anchor, using corner 0 on the left and 1 on the right.
            length = ((half - index) * step + gap / 2f + thickness) * 2f;
            if (x <= center)
            {
                width = 2f * (center - x);
                anchors[0] = ComputeArcVertex(data, baseY + offsetY, width, length, 0);
                length -= thickness * 2f;
                anchors[1] = ComputeArcVertex(data, baseY + offsetY, width, length, 0);
            }
            else
            {
                width = 2f * (x - center);
                anchors[0] = ComputeArcVertex(data, baseY + offsetY, width, length, 1);
                length -= thickness * 2f;
                anchors[1] = ComputeArcVertex(data, baseY + offsetY, width, length, 1);
            }
        }

        return anchors;
    }

    /// <summary>
    /// Flat phases use PlaceOuterLabels and 3D phases PlaceLabelsByAngle, passing 1 for unstacked
    /// and 0 for stacked. Ranged and other phases place nothing.
    /// </summary>
    private static void RenderArcSegments(RenderContext context, DataPoint point, ChartModel2 data, float baseY, float offsetY, float x, float thickness, float extent, int index, int count)
    {
        ChartSeries2 series = point.Owner().Series();
        switch (series.GetLayoutPhase())
        {
            case LayoutPhase.Basic:
                PlaceOuterLabels(context, point, data, baseY, offsetY, x, thickness, extent, index, count, 1f);
                return;
            case LayoutPhase.Stacked:
                PlaceOuterLabels(context, point, data, baseY, offsetY, x, thickness, extent, index, count, 0f);
                return;
            case LayoutPhase.Basic3D:
                PlaceLabelsByAngle(context, point, data, baseY, offsetY, x, thickness, extent, index, count, 1f);
                return;
            case LayoutPhase.Stacked3D:
                PlaceLabelsByAngle(context, point, data, baseY, offsetY, x, thickness, extent, index, count, 0f);
                return;
        }
    }
}

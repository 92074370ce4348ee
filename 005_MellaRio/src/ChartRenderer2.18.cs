/*
 * Works out the geometry of 3D chart shapes (box, pyramid, cylinder, cone): the start and end
 * scale factors each data point is drawn with, and projected base corners used to place label
 * points. ArrangeSliceLabels chooses the factors by the series' shape kind, often through
 * ScaleFromTotals on stacked totals, and passes them to DrawOutline or DrawRadialSlices. It also
 * reads and updates a caller-owned lastScale, so consecutive points can continue from the previous
 * point's start. CalculateLabelPoints turns a bar's slot index and level into two points by
 * calling GetLabelCorner, which projects a rectangle using the chart's rotation and elevation
 * angles. PlaceSliceLabels switches on the same shape kind to pick a segment builder.
 */
using System;
using System.Drawing;

internal partial struct ChartRenderer2
{
    /// <summary>
    /// Picks start and end factors for one point from its series' shape kind, draws the shape with
    /// them, and for every drawn kind except Box stores start into lastScale for the caller's next
    /// point.
    /// </summary>
    private static void ArrangeSliceLabels(RenderContext context, DataPoint3 point, ChartModel2 model, float x, float y, float width, float height, float depth, double value, ref double lastScale)
    {
        DataSeries series = point.ydr().owp();
        // Both factors default to 1, so Box and Cylinder are drawn with 1 and 1 unchanged.
        double start = 1d;
        double end = 1d;
        double first;
        double second;
        // Shape kinds not matched by a case fall out of the switch, so nothing is drawn and
        // lastScale is untouched.
        switch (series.__ne629fa6598d732768f7c726b())
        {
            // Box is the only drawn case that leaves lastScale as it was.
            case LabelPosition3.Box:
                DrawOutline(context, point, model, x, y, width, height, depth, (float)start, (float)end);
                return;
            case LabelPosition3.PyramidToPoint:
                // With either series flag set, factors come from the summed segment totals; with
                // neither, start is 0 and end stays 1.
                if (series.mvt() || series.mvv())
                {
                    SumSegments(series.mvn(), point.__n4b227777d4dd1fc61c6f884f(), out first, out second);
                    ScaleFromTotals(point, first, second, value, lastScale, out start, out end);
                }
                else
                {
                    start = 0d;
                }
                // Saved so a later point whose offset is zero reuses this start in
                // ScaleFromTotals.
                lastScale = start;
                DrawOutline(context, point, model, x, y, width, height, depth, (float)start, (float)end);
                return;
            case LabelPosition3.PyramidToMax:
                // Unlike PyramidToPoint, mvt takes the totals from GetExtents and only mvv uses
                // SumSegments.
                if (series.mvt())
                {
                    GetExtents(series.mvn(), point.__n4b227777d4dd1fc61c6f884f(), out first, out second);
                    ScaleFromTotals(point, first, second, value, lastScale, out start, out end);
                }
                else if (series.mvv())
                {
                    SumSegments(series.mvn(), point.__n4b227777d4dd1fc61c6f884f(), out first, out second);
                    ScaleFromTotals(point, first, second, value, lastScale, out start, out end);
                }
                else
                {
                    // Start is narrowed to float before being stored back as double, the same
                    // precision the drawing call receives.
                    start = (float)ComputeRatio(point);
                    end = 1d;
                }
                lastScale = start;
                DrawOutline(context, point, model, x, y, width, height, depth, (float)start, (float)end);
                return;
            case LabelPosition3.Cylinder:
                // Resets lastScale to 1, since start was never changed in this case.
                lastScale = start;
                DrawRadialSlices(context, point, model, x, y, width, height, depth, (float)start, (float)end);
                return;
            // Same factor choice as PyramidToPoint, but drawn through DrawRadialSlices.
            case LabelPosition3.ConeToPoint:
                if (series.mvt() || series.mvv())
                {
                    SumSegments(series.mvn(), point.__n4b227777d4dd1fc61c6f884f(), out first, out second);
                    ScaleFromTotals(point, first, second, value, lastScale, out start, out end);
                }
                else
                {
                    start = 0d;
                }
                lastScale = start;
                DrawRadialSlices(context, point, model, x, y, width, height, depth, (float)start, (float)end);
                return;
            // Same factor choice as PyramidToMax, but drawn through DrawRadialSlices.
            case LabelPosition3.ConeToMax:
                if (series.mvt())
                {
                    GetExtents(series.mvn(), point.__n4b227777d4dd1fc61c6f884f(), out first, out second);
                    ScaleFromTotals(point, first, second, value, lastScale, out start, out end);
                }
                else if (series.mvv())
                {
                    SumSegments(series.mvn(), point.__n4b227777d4dd1fc61c6f884f(), out first, out second);
                    ScaleFromTotals(point, first, second, value, lastScale, out start, out end);
                }
                else
                {
                    start = (float)ComputeRatio(point);
                    end = 1d;
                }
                lastScale = start;
                DrawRadialSlices(context, point, model, x, y, width, height, depth, (float)start, (float)end);
                return;
        }
    }

    /// <summary>
    /// Maps a point's stacked position to fractions of the total on its side of zero. For total 10,
    /// value 6 and offset 4, start = (10 - 6) / 10 = 0.4 and end = (10 - 2) / 10 = 0.8.
    /// </summary>
    private static void ScaleFromTotals(DataPoint3 point, double positiveTotal, double negativeTotal, double value, double previous, out double start, out double end)
    {
        double offset = point.__n8527a891e224136950ff32ca();
        // A zero offset gives a flat segment that starts and ends at the previous point's start.
        if (offset == 0d)
        {
            start = previous;
            end = previous;
            return;
        }
        // A positive offset measures against the positive total, a negative one against the
        // negative total.
        double total = offset > 0d ? positiveTotal : negativeTotal;
        // A zero total gives 1 instead of dividing by zero.
        start = total == 0d ? 1d : (total - value) / total;
        end = total == 0d ? 1d : (total - (value - offset)) / total;
    }

    /// <summary>
    /// Projects a rectangle of the given length and breadth, centred horizontally in the model's
    /// area at centerY, into a parallelogram and returns corner index 0 to 3.
    /// </summary>
    internal static PointF GetLabelCorner(ChartModel2 model, float centerY, float length, float breadth, int index)
    {
        PointF center = new PointF(model.ahcd().hlu() + model.ahcd().hlw() / 2f, centerY);
        // Folds the rotation into 0 to 45 degrees: 30 stays 30, 60 becomes 30, and 45 becomes 45.
        int angle = model.__nd029fa3a95e174a19934857f() % 90;
        if (!(angle < 45))
        {
            angle = 90 - angle;
        }
        // Rotation 0 to 44 gives octant 0; 360 gives octant 8, which is treated like 0.
        int octant = model.__nd029fa3a95e174a19934857f() / 45;
        float side;
        float depth;
        // In octants 0, 3, 4, 7 and 8 the length runs along the screen edge; in the rest the two
        // sides swap.
        switch (octant)
        {
            case 0:
            case 3:
            case 4:
            case 7:
            case 8:
                side = length;
                depth = breadth;
                break;
            default:
                side = breadth;
                depth = length;
                break;
        }
        // The depth side is drawn slanted: shift is its horizontal share from the folded rotation,
        // rise its vertical share from the elevation angle.
        float shift = depth * (float)Math.Sin(angle * Math.PI / 180d);
        float rise = depth * (float)Math.Sin(model.__n59e19706d51d39f66711c265() * Math.PI / 180d);
        PointF[] corners = new PointF[4];
        // Each octant orders the four corners differently, but all keep the parallelogram centred,
        // spanning side + shift across and rise down. In octant 0 with side 10, shift 4, rise 6
        // and centre (50, 50): (43, 53), (53, 53), (57, 47), (47, 47).
        switch (octant)
        {
            case 0:
            case 8:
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
        return corners[index];
    }

    /// <summary>
    /// Returns two points marking a bar's two edges, placed by the bar's slot index among count
    /// slots and its level relative to the area's middle.
    /// </summary>
    internal static PointF[] CalculateLabelPoints(RenderContext context, ChartModel2 model, float baseY, float shift, float level, float barWidth, int index, int count)
    {
        // The model value is a percentage of the bar width, so 20 with width 5 gives a gap of 1.
        float gap = barWidth * model.__n5f9c4ab08cac7457e9111a30() / 100f;
        PointF[] points = new PointF[2];
        float middle = model.ahcd().hlz();
        ValueRange range = model.ahcb();
        float step = model.ahcd().hlx() / count;
        float half = count / 2f;
        float size;
        float offset;
        bool reversed = range.__n44cb730c420480a0477b505a();
        // Mirrors the index, so with count 4 slot 1 becomes 4 and slot 4 becomes 1.
        if (reversed)
        {
            index = count + 1 - index;
        }
        // Slots past the middle, and every slot when the range is reversed, go on the right using
        // corners 2 and 3; the rest go on the left using corners 0 and 1.
        if (!(index <= half) || reversed)
        {
            // Distances are doubled because GetLabelCorner places corners half of length and
            // breadth from the centre. With count 4, width 100, index 3, gap 0 and barWidth 5,
            // offset is (25 - 5) * 2 = 40, and the second point uses 50.
            offset = ((index - half) * step - gap / 2f - barWidth) * 2f;
            // Levels at or above the middle pick one corner and levels below pick the other; size
            // is doubled for the same halving reason.
            if (level <= middle)
            {
                size = 2f * (middle - level);
                points[0] = GetLabelCorner(model, baseY + shift, size, offset, 3);
                // The second point is one bar width further out, giving the bar's other edge.
                offset += barWidth * 2f;
                points[1] = GetLabelCorner(model, baseY + shift, size, offset, 3);
            }
            else
            {
                size = 2f * (level - middle);
                points[0] = GetLabelCorner(model, baseY + shift, size, offset, 2);
                offset += barWidth * 2f;
                points[1] = GetLabelCorner(model, baseY + shift, size, offset, 2);
            }
        }
        else
        {
            // Mirrors the right-hand formula, measuring from the middle leftwards and stepping
            // back inwards by one bar width for the second point.
            offset = ((half - index) * step + gap / 2f + barWidth) * 2f;
            if (level <= middle)
            {
                size = 2f * (middle - level);
                points[0] = GetLabelCorner(model, baseY + shift, size, offset, 0);
                offset -= barWidth * 2f;
                points[1] = GetLabelCorner(model, baseY + shift, size, offset, 0);
            }
            else
            {
                size = 2f * (level - middle);
                points[0] = GetLabelCorner(model, baseY + shift, size, offset, 1);
                offset -= barWidth * 2f;
                points[1] = GetLabelCorner(model, baseY + shift, size, offset, 1);
            }
        }
        return points;
    }

    /// <summary>
    /// Passes the point to a segment builder by shape kind: FillSegmentPoints for Box (1) and
    /// PyramidToPoint (0), BuildRadialSegments for Cylinder (1) and ConeToPoint (0).
    /// </summary>
    private static void PlaceSliceLabels(RenderContext context, DataPoint3 point, ChartModel2 model, float x, float y, float width, float height, float depth, int index, int count)
    {
        DataSeries series = point.ydr().owp();
        switch (series.__ne629fa6598d732768f7c726b())
        {
            case LabelPosition3.Box:
                FillSegmentPoints(context, point, model, x, y, width, height, depth, index, count, 1f);
                return;
            case LabelPosition3.PyramidToPoint:
                FillSegmentPoints(context, point, model, x, y, width, height, depth, index, count, 0f);
                return;
            // PyramidToMax, and through the default case ConeToMax and any other kind, return
            // without building segments.
            case LabelPosition3.PyramidToMax:
                return;
            case LabelPosition3.Cylinder:
                BuildRadialSegments(context, point, model, x, y, width, height, depth, index, count, 1f);
                return;
            case LabelPosition3.ConeToPoint:
                BuildRadialSegments(context, point, model, x, y, width, height, depth, index, count, 0f);
                return;
            default:
                return;
        }
    }
}

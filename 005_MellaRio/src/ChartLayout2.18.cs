/*
 * Computes screen points for a rotated, tilted 3D chart band and sends each data point to a
 * drawing routine chosen by its series' zoom mode. ComputeCornerPoint builds a four-corner shape
 * centred horizontally on the plot area at a given vertical centre and returns one chosen corner.
 * ComputeEdgePoints calls it twice with depths that differ by twice the inset, giving two points
 * along one edge. DrawBand and LayoutScaledBranch read the owning series' zoom mode and dispatch
 * to band, angle, child or branch builders. LayoutScaledBranch also derives width and height scale
 * factors from the stacked extents and hands the width factor back through ratio.
 */
using System;

internal partial struct ChartLayout2
{
    internal static System.Drawing.PointF ComputeCornerPoint(ChartModel4 model, float centerY, float firstLength, float secondLength, int corner)
    {
        System.Drawing.PointF cpt = new System.Drawing.PointF(model.GetPlotArea().GetLeft() + model.GetPlotArea().GetWidth() / 2.0f, centerY);
        // Folds the rotation into 0..45 degrees, so 130 becomes 40 and 60 becomes 30; the result
        // drives the horizontal skew of the depth side.
        int angle = model.GetRotation() % 90;
        if (angle >= 45)
        {
            angle = 90 - angle;
        }

        float width = 0.0f;
        float height = 0.0f;
        float length = 0.0f;
        float depth = 0.0f;
        // Splits the rotation into 45-degree octants, so 130 gives 2 and 360 gives 8. Octants 1,
        // 2, 5 and 6 swap which input becomes the front length and which becomes the depth. Values
        // outside 0..8 also take the swapped branch through default.
        int content = model.GetRotation() / 45;
        switch (content)
        {
            case 0:
                length = firstLength;
                depth = secondLength;
                break;
            case 1:
            case 2:
            case 5:
            case 6:
            default:
                length = secondLength;
                depth = firstLength;
                break;
            case 3:
            case 4:
            case 7:
            case 8:
                length = firstLength;
                depth = secondLength;
                break;
        }

        // Projects the depth side onto the screen. With depth 100, angle 30 and elevation 30,
        // width and height both come to 50.
        width = depth * (float)System.Math.Sin(angle * System.Math.PI / 180.0f);
        height = depth * (float)System.Math.Sin(model.GetElevation() * System.Math.PI / 180.0f);
        System.Drawing.PointF[] points = new System.Drawing.PointF[4];

        // Each case places the corners so the shape spans length+width horizontally around cpt.X
        // and height vertically around cpt.Y. Only the corner order and the direction of the skew
        // change per octant. An octant outside 0..8 matches no case here, so all four points stay
        // at (0,0).
        switch (content)
        {
            case 0:
            case 8:
                // Example for octants 0 and 8 with cpt (200,100), length 100, width 50 and height
                // 40. X values are 125, 225, 275 and 175. Y values are 120, 120, 80 and 80.
                points[0].X = cpt.X - (length + width) / 2f;
                points[1].X = points[0].X + length;
                points[2].X = points[1].X + width;
                points[3].X = points[0].X + width;
                points[0].Y = cpt.Y + height / 2f;
                points[1].Y = points[0].Y;
                points[2].Y = points[1].Y - height;
                points[3].Y = points[2].Y;
                break;
            case 2:
                points[1].X = cpt.X - (length + width) / 2f;
                points[0].X = points[1].X + width;
                points[2].X = points[1].X + length;
                points[3].X = points[0].X + length;
                points[0].Y = cpt.Y - height / 2f;
                points[1].Y = points[0].Y + height;
                points[2].Y = points[1].Y;
                points[3].Y = points[0].Y;
                break;
            case 3:
                points[1].X = cpt.X - (length + width) / 2f;
                points[0].X = points[1].X + length;
                points[2].X = points[1].X + width;
                points[3].X = points[2].X + length;
                points[0].Y = cpt.Y - height / 2f;
                points[1].Y = points[0].Y;
                points[2].Y = points[1].Y + height;
                points[3].Y = points[2].Y;
                break;
            case 1:
                points[0].X = cpt.X - (length + width) / 2f;
                points[1].X = points[0].X + width;
                points[2].X = points[1].X + length;
                points[3].X = points[0].X + length;
                points[0].Y = cpt.Y - height / 2f;
                points[1].Y = points[0].Y + height;
                points[2].Y = points[1].Y;
                points[3].Y = points[0].Y;
                break;
            case 4:
                points[0].X = cpt.X + (length + width) / 2f;
                points[1].X = points[0].X - length;
                points[2].X = points[1].X - width;
                points[3].X = points[2].X + length;
                points[0].Y = cpt.Y - height / 2f;
                points[1].Y = points[0].Y;
                points[2].Y = points[1].Y + height;
                points[3].Y = points[2].Y;
                break;
            case 7:
                points[1].X = cpt.X + (length + width) / 2f;
                points[0].X = points[1].X - length;
                points[2].X = points[1].X - width;
                points[3].X = points[2].X - length;
                points[0].Y = cpt.Y + height / 2f;
                points[1].Y = points[0].Y;
                points[2].Y = points[1].Y - height;
                points[3].Y = points[2].Y;
                break;
            case 5:
                points[0].X = cpt.X + (length + width) / 2f;
                points[1].X = points[0].X - width;
                points[2].X = points[1].X - length;
                points[3].X = points[0].X - length;
                points[0].Y = cpt.Y + height / 2f;
                points[1].Y = points[0].Y - height;
                points[2].Y = points[1].Y;
                points[3].Y = points[0].Y;
                break;
            case 6:
                points[1].X = cpt.X + (length + width) / 2f;
                points[0].X = points[1].X - width;
                points[2].X = points[1].X - length;
                points[3].X = points[0].X - length;
                points[0].Y = cpt.Y + height / 2f;
                points[1].Y = points[0].Y - height;
                points[2].Y = points[1].Y;
                points[3].Y = points[0].Y;
                break;
        }
        // corner must be 0..3, otherwise indexing the four-element array throws.
        return points[corner];
    }

    internal static System.Drawing.PointF[] ComputeEdgePoints(RenderContext2 context, ChartModel4 model, float top, float offset, float y, float inset, int index, int count)
    {
        float distance, span;
        float leftValue, height;
        ChartSeries2 series;
        float rightValue, eachHeight;

        // Scales the inset by the gap width taken as a percent, so inset 4 with gap 50 gives 2.
        leftValue = inset * model.GetGapWidth() / 100.0f;
        System.Drawing.PointF[] points = new System.Drawing.PointF[2];
        height = model.GetPlotArea().GetMiddle();
        series = model.GetSeries();
        // rightValue is the plot height shared equally among count items, and eachHeight marks the
        // midpoint index.
        rightValue = model.GetPlotArea().GetHeight() / count;
        eachHeight = count / 2f;
        if (series.IsReversed())
        {
            // A reversed series mirrors the index, so index 2 of 5 becomes 4.
            index = count + 1 - index;
        }

        // Because of the IsReversed test, a reversed series always takes the second branch
        // whatever its mirrored index. An index exactly at the midpoint goes to this first branch.
        if (index <= eachHeight && !series.IsReversed())
        {
            // Example with count 4, plot height 200, index 1, inset 4 and leftValue 2. rightValue
            // is 50, so distance = (1*50 + 1 + 4)*2 = 110. The second point then uses 102.
            distance = ((eachHeight - index) * rightValue + leftValue / 2.0f + inset) * 2.0f;
            if (y <= height)
            {
                // The band's front length is twice y's distance from the plot middle. Points above
                // the middle use corner 0 and points below use corner 1.
                span = 2.0f * (height - y);
                points[0] = ComputeCornerPoint(model, top + offset, span, distance, 0);
                distance -= inset * 2.0f;
                points[1] = ComputeCornerPoint(model, top + offset, span, distance, 0);
            }
            else
            {
                span = 2.0f * (y - height);
                points[0] = ComputeCornerPoint(model, top + offset, span, distance, 1);
                distance -= inset * 2.0f;
                points[1] = ComputeCornerPoint(model, top + offset, span, distance, 1);
            }
        }
        else
        {
            // In the upper index half the distance grows outward instead. With index 3 and the
            // numbers above, distance = (1*50 - 1 - 4)*2 = 90 and the second point uses 98.
            // Corners 3 and 2 are used here.
            distance = ((index - eachHeight) * rightValue - leftValue / 2.0f - inset) * 2.0f;
            if (y <= height)
            {
                span = 2.0f * (height - y);
                points[0] = ComputeCornerPoint(model, top + offset, span, distance, 3);
                distance += inset * 2.0f;
                points[1] = ComputeCornerPoint(model, top + offset, span, distance, 3);
            }
            else
            {
                span = 2.0f * (y - height);
                points[0] = ComputeCornerPoint(model, top + offset, span, distance, 2);
                distance += inset * 2.0f;
                points[1] = ComputeCornerPoint(model, top + offset, span, distance, 2);
            }
        }


        return points;
    }

    private static void DrawBand(RenderContext2 context, DataPoint3 point, ChartModel4 model, float x, float y, float width, float height, float depth, int index, int count)
    {
        ChartModel3 series;
        ZoomMode2 mode;
        series = point.GetOwner().GetModel();
        mode = series.GetZoomMode();

        // The plain modes use BuildBandPoints and the 3D modes use BuildAnglePoints. The last
        // argument is 1 for Standard and 0 for Stacked. Any other zoom mode draws nothing.
        switch (mode)
        {
            case ZoomMode2.Standard:
                BuildBandPoints(context, point, model, x, y, width, height, depth, index, count, 1f);
                break;
            case ZoomMode2.Stacked:
                BuildBandPoints(context, point, model, x, y, width, height, depth, index, count, 0f);
                break;
            case ZoomMode2.Standard3D:
                BuildAnglePoints(context, point, model, x, y, width, height, depth, index, count, 1f);
                break;
            case ZoomMode2.Stacked3D:
                BuildAnglePoints(context, point, model, x, y, width, height, depth, index, count, 0f);
                break;
        }

    }

    private static void LayoutScaledBranch(RenderContext2 context, DataPoint3 point, ChartModel4 model, float x, float y, float width, float height, float depth, double shift, ref double ratio)
    {
        // Both scale factors start at 1. Standard and Standard3D pass them through unchanged.
        double rMaxWidth = 1d;
        double rMaxHeight = 1d;
        double positiveExtent = 0d;
        double negativeExtent = 0d;
        bool hasExtents = false;

        ChartModel3 series = point.GetOwner().GetModel();
        ZoomMode2 tPosition = series.GetZoomMode();
        switch (tPosition)
        {
            // Standard places children at full scale and leaves ratio untouched.
            case ZoomMode2.Standard:
                PlaceChildren(context, point, model, x, y, width, height, depth, (float)rMaxWidth, (float)rMaxHeight);
                return;
            case ZoomMode2.Standard3D:
                // Standard3D resets the caller's ratio to 1 before drawing.
                ratio = rMaxWidth;
                DrawBranch(context, point, model, x, y, width, height, depth, (float)rMaxWidth, (float)rMaxHeight);
                return;
            case ZoomMode2.Stacked:
            case ZoomMode2.Stacked3D:
                // A stacked or combined series sums the extents at this point's index. Otherwise
                // the width factor becomes 0 and the height factor stays 1.
                if (series.IsStacked() || series.IsCombined())
                {
                    SumExtents(series.GetValues(), point.GetIndex(), out positiveExtent, out negativeExtent);
                    hasExtents = true;
                }
                else
                {
                    rMaxWidth = 0d;
                }
                break;
            case ZoomMode2.PercentStacked:
            case ZoomMode2.PercentStacked3D:
                // Percent modes read extents directly for stacked series and sum them for combined
                // ones. Other series take the width factor from ComputeRatio with full height.
                if (series.IsStacked())
                {
                    GetExtents(series.GetValues(), point.GetIndex(), out positiveExtent, out negativeExtent);
                    hasExtents = true;
                }
                else if (series.IsCombined())
                {
                    SumExtents(series.GetValues(), point.GetIndex(), out positiveExtent, out negativeExtent);
                    hasExtents = true;
                }
                else
                {
                    rMaxWidth = (float)ComputeRatio(point);

                    rMaxHeight = 1d;
                }
                break;
            default:
                // Unlisted zoom modes return without drawing and without changing ratio.
                return;
        }

        if (hasExtents)
        {
            if (point.GetOffset() != 0d)
            {
                // The sign of the offset picks the positive or negative extent. With extent 10,
                // shift 4 and offset 3, width is (10-4)/10 = 0.6 and height is (10-(4-3))/10 =
                // 0.9. A zero extent yields 1 for both.
                double extent = point.GetOffset() > 0d ? positiveExtent : negativeExtent;
                rMaxWidth = extent == 0d ? 1d : (extent - shift) / extent;
                rMaxHeight = extent == 0d ? 1d : (extent - (shift - point.GetOffset())) / extent;
            }
            else
            {
                // With no offset, both factors reuse the ratio passed in by the caller.
                rMaxWidth = ratio;
                rMaxHeight = ratio;
            }
        }

        // Writes the width factor back so the caller can pass it into the next call for a point
        // with zero offset.
        ratio = rMaxWidth;
        // The non-3D stacked modes place children, while the 3D variants draw a branch with the
        // same factors.
        if (tPosition == ZoomMode2.Stacked || tPosition == ZoomMode2.PercentStacked)
        {
            PlaceChildren(context, point, model, x, y, width, height, depth, (float)rMaxWidth, (float)rMaxHeight);
        }
        else
        {
            DrawBranch(context, point, model, x, y, width, height, depth, (float)rMaxWidth, (float)rMaxHeight);
        }
    }
}

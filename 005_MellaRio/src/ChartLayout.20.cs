/*
 * Works out the two scale factors that size one data point's 3D segment and hands them to the
 * drawing routine for the series' layout mode, and also finds a corner of the rotated chart floor.
 * DrawScaledSegment picks how the scales are made: fixed at 1, from stacked totals via
 * AccumulateOffsets or FindExtremes, or from ComputeOverlapRatio. The stacked paths lead to
 * ComputeScales and GetSegmentScale, which turn a running total into ratios. GetFloorCorner is
 * separate: it projects a width-by-depth rectangle into a parallelogram using the chart's X and Y
 * rotation angles.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLayout
{
    /// <summary>
    /// Both scales start at 1, so any branch that sets only startScale leaves endScale at 1. Loop
    /// modes end in DrawLoopShape and ring modes in AddRingSegment, and each case returns right
    /// after drawing. A layout mode with no matching case draws nothing. The defaultScale parameter
    /// is only read here, and is used for zero-valued points.
    /// </summary>
    private static void DrawScaledSegment(RenderContext2 context, DataPoint2 point, ChartModel chart, float left, float top, float width, float height, float depth, double baseValue, ref double defaultScale)
    {
        DataSeries series = point.GetParent().GetSeries();
        double startScale = 1d;
        double endScale = 1d;
        double upper;
        double lower;
        // Standard and RingStandard draw with scales of 1 and 1, without looking at any stacking
        // data.
        switch (series.GetLayoutMode())
        {
            case ZoomMode2.Standard:
                DrawLoopShape(context, point, chart, left, top, width, height, depth, (float)startScale, (float)endScale);
                return;

            case ZoomMode2.Stacked:
                if (series.IsStacked())
                {
                    SeriesCollection2 collection = chart.GetSeriesCollection();
                    ArrayList seriesList = collection.GetSeriesList();
                    DataSeries firstSeries = (DataSeries)seriesList[0];
                    // The column kind picks the base that stacking is measured from. Kind 1 uses
                    // the value axis minimum, kind 2 uses its maximum, and any other kind keeps 0.
                    int columnKind = AxisLabelLayout.ClassifyColumn(seriesList);
                    double axisBase = 0d;
                    if (columnKind == 1)
                    {
                        axisBase = chart.GetValueAxis().GetMinimum();
                    }
                    else if (columnKind == 2)
                    {
                        axisBase = chart.GetValueAxis().GetMaximum();
                    }
                    // upper and lower are the stack totals at this point's index, one for positive
                    // values and one for negative values.
                    AccumulateOffsets(series.GetCollection(), point.GetIndex(), out upper, out lower);
                    double value = point.GetValue();
                    // A zero value has no extent, so both ends take the caller's default scale.
                    if (value == 0d)
                    {
                        startScale = defaultScale;
                        endScale = defaultScale;
                    }
                    else
                    {
                        double offset = value;
                        // Only the first series' own value is shifted by the axis base; the series
                        // stacked on top of it keep their raw values.
                        if (ReferenceEquals(series, firstSeries))
                        {
                            offset -= axisBase;
                        }
                        // Worked example with total 10, baseValue 4, axisBase 0 and value 3: start
                        // = (10-4)/10 = 0.6 and end = (10-4+3)/10 = 0.9.
                        double total = value > 0d ? upper : lower;
                        startScale = GetSegmentScale(total, baseValue, 0d, axisBase);
                        endScale = GetSegmentScale(total, baseValue, offset, axisBase);
                    }
                }
                else if (series.IsFullStacked())
                {
                    AccumulateOffsets(series.GetCollection(), point.GetIndex(), out upper, out lower);
                    ComputeScales(point.GetValue(), upper, lower, baseValue, defaultScale, out startScale, out endScale);
                }
                else
                {
                    // A series that is neither stacked nor full stacked starts at 0 and keeps its
                    // end scale of 1.
                    startScale = 0d;
                }
                DrawLoopShape(context, point, chart, left, top, width, height, depth, (float)startScale, (float)endScale);
                return;

            // In the expanded modes a stacked series uses FindExtremes, while a full stacked
            // series uses the same AccumulateOffsets totals as the stacked modes.
            case ZoomMode2.Expanded:
                if (series.IsStacked())
                {
                    FindExtremes(series.GetCollection(), point.GetIndex(), out upper, out lower);
                    ComputeScales(point.GetValue(), upper, lower, baseValue, defaultScale, out startScale, out endScale);
                }
                else if (series.IsFullStacked())
                {
                    AccumulateOffsets(series.GetCollection(), point.GetIndex(), out upper, out lower);
                    ComputeScales(point.GetValue(), upper, lower, baseValue, defaultScale, out startScale, out endScale);
                }
                else
                {
                    // The overlap ratio is cast to float and then stored back as a double, so it
                    // keeps only float precision.
                    startScale = (float)ComputeOverlapRatio(point);
                    endScale = 1d;
                }
                DrawLoopShape(context, point, chart, left, top, width, height, depth, (float)startScale, (float)endScale);
                return;

            case ZoomMode2.RingStandard:
                AddRingSegment(context, point, chart, left, top, width, height, depth, (float)startScale, (float)endScale);
                return;

            case ZoomMode2.RingStacked:
                // In ring stacked mode, stacked and full stacked series are treated the same way.
                if (series.IsStacked() || series.IsFullStacked())
                {
                    AccumulateOffsets(series.GetCollection(), point.GetIndex(), out upper, out lower);
                    ComputeScales(point.GetValue(), upper, lower, baseValue, defaultScale, out startScale, out endScale);
                }
                else
                {
                    startScale = 0d;
                }
                AddRingSegment(context, point, chart, left, top, width, height, depth, (float)startScale, (float)endScale);
                return;

            case ZoomMode2.RingExpanded:
                if (series.IsStacked())
                {
                    FindExtremes(series.GetCollection(), point.GetIndex(), out upper, out lower);
                    ComputeScales(point.GetValue(), upper, lower, baseValue, defaultScale, out startScale, out endScale);
                }
                else if (series.IsFullStacked())
                {
                    AccumulateOffsets(series.GetCollection(), point.GetIndex(), out upper, out lower);
                    ComputeScales(point.GetValue(), upper, lower, baseValue, defaultScale, out startScale, out endScale);
                }
                else
                {
                    startScale = (float)ComputeOverlapRatio(point);
                    endScale = 1d;
                }
                AddRingSegment(context, point, chart, left, top, width, height, depth, (float)startScale, (float)endScale);
                return;
        }
    }

    /// <summary>
    /// Same rule as the stacked branch of DrawScaledSegment, but with an axis base of 0 and the raw
    /// value as the offset. A positive value is scaled against upper and a negative one against
    /// lower.
    /// </summary>
    private static void ComputeScales(double value, double upper, double lower, double baseValue, double defaultScale, out double startScale, out double endScale)
    {
        if (value == 0d)
        {
            startScale = defaultScale;
            endScale = defaultScale;
            return;
        }
        double total = value > 0d ? upper : lower;
        startScale = GetSegmentScale(total, baseValue, 0d, 0d);
        endScale = GetSegmentScale(total, baseValue, value, 0d);
    }

    /// <summary>
    /// Returns (total - baseValue + offset) / (total - floor), the distance from baseValue (moved
    /// by offset) to the total, as a share of the distance from floor to the total. With floor 0
    /// and offset 0 this is 1 - baseValue/total.
    /// </summary>
    private static double GetSegmentScale(double total, double baseValue, double offset, double floor)
    {
        // A zero total would divide by zero when floor is 0, so it gives a neutral scale of 1
        // instead.
        if (total == 0d)
        {
            return 1d;
        }
        return (total - (baseValue - offset)) / (total - floor);
    }

    /// <summary>
    /// Returns one of four screen corners of the floor parallelogram. It is centred horizontally in
    /// the plot area and vertically on centerY, and spans front+skew across and rise down. An index
    /// outside 0 to 3 throws IndexOutOfRangeException.
    /// </summary>
    internal static PointF GetFloorCorner(ChartModel chart, float centerY, float width, float depth, int index)
    {
        PointF center = new PointF(chart.GetPlotArea().GetLeft() + chart.GetPlotArea().GetWidth() / 2f, centerY);
        // The X rotation is folded into the range 0 to 45 degrees. For example, 30 stays 30 and 60
        // becomes 90-60 = 30, so the skew is the same at equal distances from a quarter turn.
        int angle = chart.GetRotationX() % 90;
        if (angle >= 45)
        {
            angle = 90 - angle;
        }
        // The 45-degree sector decides which edge faces the viewer and the order of the corners.
        // Rotations of 0 to 360 give sectors 0 to 8, and 8 occurs only at exactly 360.
        int octant = chart.GetRotationX() / 45;

        float front;
        float side;
        // In sectors 0, 3, 4, 7 and 8 the width edge faces front and depth recedes. In the other
        // sectors the two are swapped.
        switch (octant)
        {
            case 0:
            case 3:
            case 4:
            case 7:
            case 8:
                front = width;
                side = depth;
                break;
            default:
                front = depth;
                side = width;
                break;
        }

        // skew is the sideways shift of the receding edge. For example, a depth of 40 at rotation
        // 30 gives 40·sin 30° = 20.
        float skew = side * (float)Math.Sin(angle * Math.PI / 180d);
        // rise is the screen height of the receding edge, and it grows with the Y rotation.
        float rise = side * (float)Math.Sin(chart.GetRotationY() * Math.PI / 180d);
        PointF[] corners = new PointF[4];

        switch (octant)
        {
            // Corners 0 and 1 form the front edge at centerY + rise/2. Corners 2 and 3 form the
            // back edge, raised by rise and shifted right by skew. The other sectors mirror or
            // reorder this same shape.
            case 0:
            case 8:
                corners[0].X = center.X - (front + skew) / 2f;
                corners[1].X = corners[0].X + front;
                corners[2].X = corners[1].X + skew;
                corners[3].X = corners[0].X + skew;
                corners[0].Y = center.Y + rise / 2f;
                corners[1].Y = corners[0].Y;
                corners[2].Y = corners[1].Y - rise;
                corners[3].Y = corners[2].Y;
                break;
            case 1:
                corners[0].X = center.X - (front + skew) / 2f;
                corners[1].X = corners[0].X + skew;
                corners[2].X = corners[1].X + front;
                corners[3].X = corners[0].X + front;
                corners[0].Y = center.Y - rise / 2f;
                corners[1].Y = corners[0].Y + rise;
                corners[2].Y = corners[1].Y;
                corners[3].Y = corners[0].Y;
                break;
            case 2:
                corners[1].X = center.X - (front + skew) / 2f;
                corners[0].X = corners[1].X + skew;
                corners[2].X = corners[1].X + front;
                corners[3].X = corners[0].X + front;
                corners[0].Y = center.Y - rise / 2f;
                corners[1].Y = corners[0].Y + rise;
                corners[2].Y = corners[1].Y;
                corners[3].Y = corners[0].Y;
                break;
            case 3:
                corners[1].X = center.X - (front + skew) / 2f;
                corners[0].X = corners[1].X + front;
                corners[2].X = corners[1].X + skew;
                corners[3].X = corners[2].X + front;
                corners[0].Y = center.Y - rise / 2f;
                corners[1].Y = corners[0].Y;
                corners[2].Y = corners[1].Y + rise;
                corners[3].Y = corners[2].Y;
                break;
            case 4:
                corners[0].X = center.X + (front + skew) / 2f;
                corners[1].X = corners[0].X - front;
                corners[2].X = corners[1].X - skew;
                corners[3].X = corners[2].X + front;
                corners[0].Y = center.Y - rise / 2f;
                corners[1].Y = corners[0].Y;
                corners[2].Y = corners[1].Y + rise;
                corners[3].Y = corners[2].Y;
                break;
            case 5:
                corners[0].X = center.X + (front + skew) / 2f;
                corners[1].X = corners[0].X - skew;
                corners[2].X = corners[1].X - front;
                corners[3].X = corners[0].X - front;
                corners[0].Y = center.Y + rise / 2f;
                corners[1].Y = corners[0].Y - rise;
                corners[2].Y = corners[1].Y;
                corners[3].Y = corners[0].Y;
                break;
            case 6:
                corners[1].X = center.X + (front + skew) / 2f;
                corners[0].X = corners[1].X - skew;
                corners[2].X = corners[1].X - front;
                corners[3].X = corners[0].X - front;
                corners[0].Y = center.Y + rise / 2f;
                corners[1].Y = corners[0].Y - rise;
                corners[2].Y = corners[1].Y;
                corners[3].Y = corners[0].Y;
                break;
            case 7:
                corners[1].X = center.X + (front + skew) / 2f;
                corners[0].X = corners[1].X - front;
                corners[2].X = corners[1].X - skew;
                corners[3].X = corners[2].X - front;
                corners[0].Y = center.Y + rise / 2f;
                corners[1].Y = corners[0].Y;
                corners[2].Y = corners[1].Y - rise;
                corners[3].Y = corners[2].Y;
                break;
        }

        return corners[index];
    }
}

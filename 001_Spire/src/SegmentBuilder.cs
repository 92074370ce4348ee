/*
 * Turns a series' data points into pixel positions inside a plot rectangle and draws the two
 * optional value-bar sets for each point. Primary or secondary axes are chosen from the series
 * mode. For each of the first count points, X is scaled linearly across bounds and Y is an offset
 * from baseline measured relative to origin. The collected points then go to LabelLayout3 for path
 * and marker drawing. Only rows for points with visible labels are returned.
 */
using System;
using System.Collections;
using System.Drawing;

internal struct SegmentBuilder
{
    internal static ArrayList BuildPlotRows(RenderContext context, ChartSeries2 series, Rectangle bounds, float baseline, double origin, int count)
    {
        ChartModel2 chartData = series.Presentation();
        AxisRange horizontalAxis;
        AxisRange verticalAxis;
        if (series.Mode() != ArrowType2.Secondary)
        {
            horizontalAxis = chartData.GetPrimaryXAxis();
            verticalAxis = chartData.GetPrimaryYAxis();
        }
        else
        {
            horizontalAxis = chartData.GetSecondaryXAxis();
            verticalAxis = chartData.GetSecondaryYAxis();
        }
        // Logarithmic axes are handled in log10 space: the limits and origin are converted so that
        // the same linear scaling applies. For example, an axis from 1 to 1000 becomes 0 to 3, so
        // a 300 px width gives 100 px per decade.
        double verticalMin = verticalAxis.IsLogarithmic() ? GeometryHelper.ComputeLog10(verticalAxis.Minimum()) : verticalAxis.Minimum();
        double verticalMax = verticalAxis.IsLogarithmic() ? GeometryHelper.ComputeLog10(verticalAxis.Maximum()) : verticalAxis.Maximum();
        origin = verticalAxis.IsLogarithmic() ? GeometryHelper.ComputeLog10(origin) : origin;
        double horizontalMin = horizontalAxis.IsLogarithmic() ? GeometryHelper.ComputeLog10(horizontalAxis.Minimum()) : horizontalAxis.Minimum();
        double horizontalMax = horizontalAxis.IsLogarithmic() ? GeometryHelper.ComputeLog10(horizontalAxis.Maximum()) : horizontalAxis.Maximum();
        series.Loop();
        series.Start();
        series.End2();
        series.Fill();
        series.Background();
        ArrayList rows = new ArrayList();
        double scaleX = bounds.Width / (horizontalMax - horizontalMin);
        ArrayList paths = new ArrayList();
        // This pen is replaced at each drawn point, so the pen passed to RenderPathSegments
        // carries the last non-empty point's line format, or the series format if every point was
        // skipped.
        Pen pen = StrokeDrawing.CreatePen(series.Trigger());
        ArrayList points = new ArrayList();
        DataSeries dataPoints = series.Values2();
        for (int index = 0; index < count; index++)
        {
            DataPoint point = dataPoints.GetPoint(index);
            // A null placeholder keeps points aligned with data indexes, so the renderers can see
            // gaps where points are missing or hidden.
            if (point == null || point.IsEmpty() || point.IsHidden() || point.IsBlank())
            {
                points.Add(null);
                continue;
            }

            pen = StrokeDrawing.CreatePen(point.GetLineFormat());
            // Example: with bounds X 50, width 400 and an axis of 0 to 10, scaleX is 40, so an
            // XValue of 2.5 gives 100. That lands at 150, or at 350 on a reversed axis.
            double x = (float)scaleX * (point.XValue() - horizontalMin);
            if (!horizontalAxis.IsReversed())
            {
                x = bounds.X + x;
            }
            else
            {
                x = bounds.X + bounds.Width - x;
            }

            double y = baseline;
            // This is the value's distance from origin, as a share of the vertical range, times
            // the height. A point below origin gives a negative offset.
            double offset = (point.YValue() - origin) / (verticalMax - verticalMin) * bounds.Height;
            ValueSeries horizontalBars = series.ExitPath();
            // location stays on the baseline unless the horizontal bars exist, because only that
            // branch moves its Y to the point's height.
            PointF location = new PointF((float)x, baseline);
            double plus = 0.0;
            double minus = 0.0;
            float plusLength = 0f;
            float minusLength = 0f;
            if (horizontalBars != null)
            {
                switch (horizontalBars.ValueType())
                {
                    case LabelMode.Custom:
                    {
                        // A missing entry yields 0. If a conversion throws, custom keeps its
                        // earlier value: 0 for plus, and the plus value for minus.
                        double custom = 0.0;
                        try
                        {
                            custom = horizontalBars.PlusValues().Count > index ? Convert.ToDouble(horizontalBars.PlusValues()[index]) : 0.0;
                        }
                        catch (Exception exception)
                        {
                            GraphicsUtils.LogException(exception);
                        }
                        plus = custom;
                        try
                        {
                            custom = horizontalBars.MinusValues().Count > index ? Convert.ToDouble(horizontalBars.MinusValues()[index]) : 0.0;
                        }
                        catch (Exception exception)
                        {
                            GraphicsUtils.LogException(exception);
                        }
                        minus = custom;
                        break;
                    }
                    case LabelMode.FixedValue:
                        plus = horizontalBars.Value();
                        minus = plus;
                        break;
                    case LabelMode.Percentage:
                        // Percentage is taken of the absolute X value. For example, a value of 10
                        // with an X of -50 gives 5 units on each side.
                        plus = horizontalBars.Value() * Math.Abs(point.XValue()) / 100.0;
                        minus = plus;
                        break;
                }
                // Bar lengths use the same units-to-pixels ratio as X positions.
                plusLength = (float)(plus / (horizontalMax - horizontalMin) * bounds.Width);
                minusLength = (float)(minus / (horizontalMax - horizontalMin) * bounds.Width);
                if (verticalAxis.IsReversed())
                {
                    location.Y += (float)offset;
                }
                else
                {
                    // Screen Y grows downward, so on a normal axis a positive offset moves the
                    // point up.
                    location.Y -= (float)offset;
                }
            }
            if (horizontalBars != null) horizontalBars.Draw(location, plusLength, minusLength);

            ValueSeries verticalBars = series.Path();
            plus = 0.0;
            minus = 0.0;
            plusLength = 0f;
            minusLength = 0f;
            if (verticalBars != null)
            {
                switch (verticalBars.ValueType())
                {
                    case LabelMode.Custom:
                    {
                        double custom = 0.0;
                        try
                        {
                            custom = verticalBars.PlusValues().Count > index ? Convert.ToDouble(verticalBars.PlusValues()[index]) : 0.0;
                        }
                        catch (Exception exception)
                        {
                            GraphicsUtils.LogException(exception);
                        }
                        plus = custom;
                        try
                        {
                            custom = verticalBars.MinusValues().Count > index ? Convert.ToDouble(verticalBars.MinusValues()[index]) : 0.0;
                        }
                        catch (Exception exception)
                        {
                            GraphicsUtils.LogException(exception);
                        }
                        minus = custom;
                        break;
                    }
                    case LabelMode.FixedValue:
                        plus = verticalBars.Value();
                        minus = plus;
                        break;
                    case LabelMode.Percentage:
                        plus = verticalBars.Value() * Math.Abs(point.YValue()) / 100.0;
                        minus = plus;
                        break;
                }
                // Vertical bar lengths are scaled by the plot height over the vertical range.
                plusLength = (float)plus / (float)(verticalMax - verticalMin) * bounds.Height;
                minusLength = (float)minus / (float)(verticalMax - verticalMin) * bounds.Height;
            }
            if (verticalBars != null) verticalBars.Draw(location, plusLength, minusLength);

            // This uses the same direction rule as the bar location: subtract the offset on a
            // normal axis and add it on a reversed one.
            if (verticalAxis.IsReversed())
            {
                y += offset;
            }
            else
            {
                y -= offset;
            }

            PointF plotted = new PointF((float)x, (float)y);
            points.Add(plotted);
            SliceLabel label = point.GetLabel();
            if (label.IsVisible())
            {
                // Each row holds the series index in its parent, the data index, the pixel point
                // and the horizontal axis used.
                object[] row = new object[4];
                row[0] = series.IndexInParent();
                row[1] = index;
                row[2] = plotted;
                row[3] = horizontalAxis;
                rows.Add(row);
            }
        }
        LabelLayout3.RenderPathSegments(context, series, points, pen, bounds);
        LabelLayout3.DrawVisiblePoints(context, series, points, bounds);
        paths.Add(points);
        // Only label rows are returned; all drawing happens as side effects of the calls above.
        return rows;
    }
}

using System;
using System.Collections;
using System.Drawing;

/// <summary>
/// Stateless holder for a static routine that lays out one series' points inside a plot rectangle,
/// draws their error bars and collects label entries.
/// </summary>
internal struct ChartLayoutBuilder2
{
    /// <summary>
    /// Returns an ArrayList of object[4] entries (series value from mnr, point index, pixel
    /// location, x axis), one for each drawn point whose label flag is set. The points list passed
    /// to ChartRenderer keeps a null for each skipped point, so list positions match data indexes.
    /// </summary>
    internal static ArrayList BuildPlotEntries(RenderContext context, CellItem series, Rectangle plotArea, float originY, double crossValue, int pointCount)
    {
        ChartSeries chart = series.mmv();
        Orientation2 orientation = series.mno();
        LayoutNode xAxis;
        LayoutNode yAxis;
        // Orientation decides which pair of chart axes plays the role of x and y; a horizontal
        // series swaps to the agaz/agbg pair.
        if (orientation != Orientation2.Horizontal)
        {
            xAxis = chart.agba();
            yAxis = chart.agbh();
        }
        else
        {
            xAxis = chart.agaz();
            yAxis = chart.agbg();
        }

        double yMin = yAxis.__n3fdba35f04dc8c462986c992()
            ? MathHelper3.axad(yAxis.__nf5ca38f748a1d6eaf726b8a4())
            : yAxis.__nf5ca38f748a1d6eaf726b8a4();
        double yMax = yAxis.__n3fdba35f04dc8c462986c992()
            ? MathHelper3.axad(yAxis.__nb17ef6d19c7a5b1ee83b907c())
            : yAxis.__nb17ef6d19c7a5b1ee83b907c();
        // The cross value must go through the same MathHelper3.axad transform as yMin and yMax, or
        // the offset computed below would mix transformed and raw units.
        if (yAxis.__n3fdba35f04dc8c462986c992())
        {
            crossValue = MathHelper3.axad(crossValue);
        }
        double xMin = xAxis.__n3fdba35f04dc8c462986c992()
            ? MathHelper3.axad(xAxis.__nf5ca38f748a1d6eaf726b8a4())
            : xAxis.__nf5ca38f748a1d6eaf726b8a4();
        double xMax = xAxis.__n3fdba35f04dc8c462986c992()
            ? MathHelper3.axad(xAxis.__nb17ef6d19c7a5b1ee83b907c())
            : xAxis.__nb17ef6d19c7a5b1ee83b907c();

        series.__n9400f1b21cb527d7fa3d3eab();
        series.mng();
        series.mnh();
        series.mnj();
        series.mnk();

        ArrayList entries = new ArrayList();
        // Pixels per x unit, e.g. width 400 with xMin 0 and xMax 10 gives 40.
        double step = plotArea.Width / (xMax - xMin);
        int count = pointCount;
        // With opl set, the loop bound comes from the axis maximum instead of pointCount. When the
        // axis flag below is also set, the range is widened by one slot and each point is shifted
        // half a step to its slot centre: xMin 1, xMax 4, width 400 gives step 100, so x value 2
        // lands at 100 + 50 = 150.
        if (xAxis.opl)
        {
            count = (int)xAxis.__nb17ef6d19c7a5b1ee83b907c();
            if (xAxis.__n5feceb66ffc86f38d952786c())
            {
                step = plotArea.Width / (xMax - xMin + 1d);
            }
        }

        Pen pen = null;
        ArrayList points = new ArrayList();
        ColumnInfo2 dataPoints = series.mnd();
        for (int index = 0; index < count; index++)
        {
            DataPoint2 point = dataPoints.oni(index);
            if (point == null
                || point.__n5feceb66ffc86f38d952786c()
                || point.__n6b86b273ff34fce19d6b804e()
                || point.xil())
            {
                points.Add(null);
                continue;
            }

            // Only one pen is kept; each drawn point replaces and disposes the previous one, so
            // the pen used for drawing comes from the last drawn point.
            if (pen != null)
            {
                pen.Dispose();
            }
            pen = LineRenderer.xgo(point.xig());

            double x = (float)step * (point.__n19581e27de7ced00ff1ce50b() - xMin);
            if (xAxis.__n5feceb66ffc86f38d952786c())
            {
                x += (float)step / 2f;
            }
            // This flag mirrors x from the right edge: X 50, width 400, x 150 gives 300.
            if (xAxis.__n2c624232cdd221771294dfbb())
            {
                x = plotArea.X + plotArea.Width - x;
            }
            else
            {
                x = plotArea.X + x;
            }

            double y = originY;
            double value = point.__n8527a891e224136950ff32ca();
            // Pixel distance from the cross value, e.g. yMin 0, yMax 100, height 200, value 75,
            // cross 25 gives 100. Screen y grows downward, so the offset is subtracted unless the
            // y axis flag flips the sign.
            double offset = (value - crossValue) / (yMax - yMin) * plotArea.Height;

            DataSeries xErrorBars = series.mmy();
            PointF origin = new PointF((float)x, originY);
            if (yAxis.__n2c624232cdd221771294dfbb())
            {
                // Both error bars are anchored at the point's height, using the same sign rule
                // applied to y below.
                origin.Y += (float)offset;
            }
            else
            {
                origin.Y -= (float)offset;
            }
            double minus = 0d;
            double plus = 0d;
            float minusLength = 0f;
            float plusLength = 0f;
            // Custom reads per-index minus and plus lists and uses 0 where a list is too short;
            // FixedValue is symmetric; Percentage scales by the point's absolute x value. Any
            // other mode leaves both at 0. E.g. 10 percent of x −30 is 3 units, which with range
            // 10 and width 400 becomes 120 pixels each side.
            if (xErrorBars != null)
            {
                switch (xErrorBars.__ne7f6c011776e8db7cd330b54())
                {
                    case LabelAlignment.Custom:
                        minus = xErrorBars.__n4b227777d4dd1fc61c6f884f().Count > index
                            ? xErrorBars.axbu(xErrorBars.__n4b227777d4dd1fc61c6f884f()[index])
                            : 0d;
                        plus = xErrorBars.__nef2d127de37b942baad06145().Count > index
                            ? xErrorBars.axbu(xErrorBars.__nef2d127de37b942baad06145()[index])
                            : 0d;
                        break;
                    case LabelAlignment.FixedValue:
                        minus = xErrorBars.__nd4735e3a265e16eee03f5971();
                        plus = minus;
                        break;
                    case LabelAlignment.Percentage:
                        minus = xErrorBars.__nd4735e3a265e16eee03f5971() * Math.Abs(point.__n19581e27de7ced00ff1ce50b()) / 100d;
                        plus = minus;
                        break;
                }
                minusLength = (float)(minus / (xMax - xMin) * plotArea.Width);
                plusLength = (float)(plus / (xMax - xMin) * plotArea.Width);
                xErrorBars.axbu(origin, minusLength, plusLength);
            }

            // Reset so the y bars never reuse the x bar amounts.
            DataSeries yErrorBars = series.mmx();
            minus = 0d;
            plus = 0d;
            minusLength = 0f;
            plusLength = 0f;
            if (yErrorBars != null)
            {
                switch (yErrorBars.__ne7f6c011776e8db7cd330b54())
                {
                    case LabelAlignment.Custom:
                        minus = yErrorBars.__n4b227777d4dd1fc61c6f884f().Count > index
                            ? yErrorBars.axbu(yErrorBars.__n4b227777d4dd1fc61c6f884f()[index])
                            : 0d;
                        plus = yErrorBars.__nef2d127de37b942baad06145().Count > index
                            ? yErrorBars.axbu(yErrorBars.__nef2d127de37b942baad06145()[index])
                            : 0d;
                        break;
                    case LabelAlignment.FixedValue:
                        minus = yErrorBars.__nd4735e3a265e16eee03f5971();
                        plus = minus;
                        break;
                    case LabelAlignment.Percentage:
                        minus = yErrorBars.__nd4735e3a265e16eee03f5971() * Math.Abs(point.__n8527a891e224136950ff32ca()) / 100d;
                        plus = minus;
                        break;
                }
                // Same modes as the x bars, but the amounts are scaled by the y range and plot
                // height, in float arithmetic.
                minusLength = (float)minus / (float)(yMax - yMin) * plotArea.Height;
                plusLength = (float)plus / (float)(yMax - yMin) * plotArea.Height;
                yErrorBars.axbu(origin, minusLength, plusLength);
            }

            if (yAxis.__n2c624232cdd221771294dfbb())
            {
                y += offset;
            }
            else
            {
                y -= offset;
            }

            PointF location = new PointF((float)x, (float)y);
            points.Add(location);
            AxisItem label = point.xih();
            // Only points whose label flag is true produce an entry, so the result can be shorter
            // than the points list.
            if (label.__nd4735e3a265e16eee03f5971())
            {
                object[] entry = new object[4];
                entry[0] = series.mnr();
                entry[1] = index;
                entry[2] = location;
                entry[3] = xAxis;
                entries.Add(entry);
            }
        }

        // If no point was drawn, the pen falls back to one built from the series itself.
        if (pen == null)
        {
            pen = LineRenderer.xgo(series.mmz());
        }
        // Both renderer overloads get the same points list and plot area, and only the first takes
        // the pen. The pen is disposed only after both calls.
        ChartRenderer.azyo(context, series, (IList)points, pen, plotArea);
        ChartRenderer.azyo(context, series, (IList)points, plotArea);
        if (pen != null)
        {
            pen.Dispose();
        }
        return entries;
    }
}

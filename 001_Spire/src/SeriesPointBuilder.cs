internal partial struct SeriesPointBuilder
{
    /// <summary>
    /// Maps the first pointCount points of the series into bounds, places the series' two error
    /// bars for each drawn point, hands the screen points to Painter.pam and returns one object[]
    /// of {series.axvk(), index, screen point, xAxis} for each drawn point whose label flag
    /// __ne7f6c011776e8db7cd330b54 is set. minValue is passed by value, so the conversion applied
    /// to it below stays local.
    /// </summary>
    internal static System.Collections.ArrayList CollectSeriesPoints(RenderContext2 context, ChartSeries2 series, System.Drawing.Rectangle bounds, float baseY, double minValue, int pointCount)
    {
        ChartModel2 dataSource = series.axus();
        ChartGrouping grouping = series.axvi();
        ValueAxis xAxis, yAxis;
        // Standard grouping takes its axes from cxj and cxr; every other grouping uses cxk and
        // cxs.
        if (grouping == ChartGrouping.Standard)
        {
            xAxis = dataSource.cxj();
            yAxis = dataSource.cxr();
        }
        else
        {
            xAxis = dataSource.cxk();
            yAxis = dataSource.cxs();
        }

        // When an axis has its __ne7f6c011776e8db7cd330b54 flag set, its min and max go through
        // MathUtil.avmy, and minValue gets the y axis treatment, so stepY below compares values
        // that went through the same conversion.
        double yMin = yAxis.__ne7f6c011776e8db7cd330b54() ? MathUtil.avmy(yAxis.__nf5ca38f748a1d6eaf726b8a4()) : yAxis.__nf5ca38f748a1d6eaf726b8a4();
        double yMax = yAxis.__ne7f6c011776e8db7cd330b54() ? MathUtil.avmy(yAxis.__nb17ef6d19c7a5b1ee83b907c()) : yAxis.__nb17ef6d19c7a5b1ee83b907c();
        minValue = yAxis.__ne7f6c011776e8db7cd330b54() ? MathUtil.avmy(minValue) : minValue;
        double xMin = xAxis.__ne7f6c011776e8db7cd330b54() ? MathUtil.avmy(xAxis.__nf5ca38f748a1d6eaf726b8a4()) : xAxis.__nf5ca38f748a1d6eaf726b8a4();
        double xMax = xAxis.__ne7f6c011776e8db7cd330b54() ? MathUtil.avmy(xAxis.__nb17ef6d19c7a5b1ee83b907c()) : xAxis.__nb17ef6d19c7a5b1ee83b907c();

        series.__n9400f1b21cb527d7fa3d3eab();
        series.axvd();
        series.axve();
        series.__n4e07408562bedb8b60ce05c1();
        series.axvg();

        System.Collections.ArrayList result = new System.Collections.ArrayList();
        // xScale is pixels per x unit: with a width of 400, xMin 0 and xMax 8 it is 50, so a point
        // at x 3 lands 150 px from the left edge, or from the right edge when the x axis flag
        // __n2c624232cdd221771294dfbb is set.
        double xScale = bounds.Width / (xMax - xMin);
        System.Collections.ArrayList segments = new System.Collections.ArrayList();
        // Each drawn point replaces this pen with its own ajuk() pen, so Painter.pam receives the
        // pen of the last drawn point, or the series pen when no point is drawn.
        System.Drawing.Pen pen = LineDrawer.amim(series.axuw());
        System.Collections.ArrayList points = new System.Collections.ArrayList();
        DataPointList dataPoints = series.axva();

        // The sums skip null and flagged points, and the division below counts only the summed points.
        int summedCount = 0;
        double meanX = 0d;
        double meanY = 0d;
        for (int index = 0; index < pointCount; index++)
        {
            DataPoint2 point = dataPoints.ahyq(index);
            if (point != null && !point.__n5feceb66ffc86f38d952786c())
            {
                meanX += point.__n19581e27de7ced00ff1ce50b();
                meanY += point.__n3fdba35f04dc8c462986c992();
                summedCount++;
            }
        }
        meanX /= summedCount;
        meanY /= summedCount;

        for (int pointIndex = 0; pointIndex < pointCount; pointIndex++)
        {
            DataPoint2 current = dataPoints.ahyq(pointIndex);
            // Skipped points still add null, so an entry in points keeps the same index as its
            // data point. The mean loop above excludes only null and __n5feceb66ffc86f38d952786c
            // points, so points skipped by the other two tests still count toward the means.
            if (current == null || current.__n5feceb66ffc86f38d952786c() || current.__n6b86b273ff34fce19d6b804e() || current.ajuo())
            {
                points.Add(null);
                continue;
            }

            pen = LineDrawer.amim(current.ajuk());
            double pointX = (float)xScale * (current.__n19581e27de7ced00ff1ce50b() - xMin);
            if (!xAxis.__n2c624232cdd221771294dfbb())
                pointX = bounds.X + pointX;
            else
                pointX = bounds.X + bounds.Width - pointX;

            double pointY = baseY;
            double value = current.__n3fdba35f04dc8c462986c992();
            // stepY is the pixel offset from baseY: a value of 30 with minValue 10, yMin 10, yMax
            // 50 and a height of 200 gives 20 / 40 * 200 = 100.
            double stepY = (value - minValue) / (yMax - yMin) * bounds.Height;
            DataLabel3 xErrorBar = series.axuv();
            // The y of position is moved by stepY only inside the x error bar branch. The y error
            // bar below reuses position as it stands.
            System.Drawing.PointF position = new System.Drawing.PointF((float)pointX, baseY);
            float barWidth = 0f;
            float barHeight = 0f;

            if (xErrorBar != null)
            {
                // Every x extent starts from bounds.Width / (pcl.Count - 1). Both operands are
                // ints, so this is integer division: a width of 410 and 4 entries give 136, not
                // 136.67.
                switch (xErrorBar.__n7902699be42c8a8e46fbbb45())
                {
                    case LabelPosition2.Custom:
                        {
                            double xErrorValue = 0d;
                            try
                            {
                                // A missing index reads as 0. A failed conversion is logged and
                                // leaves xErrorValue unchanged, so a failure on the second read
                                // reuses the first value.
                                xErrorValue = xErrorBar.__nef2d127de37b942baad06145().Count <= pointIndex ? 0d : System.Convert.ToDouble(xErrorBar.__nef2d127de37b942baad06145()[pointIndex]);
                            }
                            catch (System.Exception ex)
                            {
                                ErrorLogger.aeqe(ex);
                            }
                            double extent = bounds.Width / (xAxis.pcl.Count - 1) * (xErrorValue / xAxis.__n8527a891e224136950ff32ca());
                            // Passing through the string keeps the float conversion inside
                            // TryParse; when parsing fails, barWidth becomes 0.
                            float.TryParse(extent.ToString(), out barWidth);
                            try
                            {
                                xErrorValue = xErrorBar.__ne7f6c011776e8db7cd330b54().Count > pointIndex ? System.Convert.ToDouble(xErrorBar.__ne7f6c011776e8db7cd330b54()[pointIndex]) : 0d;
                            }
                            catch (System.Exception ex)
                            {
                                ErrorLogger.aeqe(ex);
                            }
                            extent = bounds.Width / (xAxis.pcl.Count - 1) * (xErrorValue / xAxis.__n8527a891e224136950ff32ca());
                            float.TryParse(extent.ToString(), out barHeight);
                            break;
                        }
                    case LabelPosition2.FixedValue:
                        {
                            // FixedValue uses the bar's own __n4e07408562bedb8b60ce05c1 value for
                            // both sizes, independent of the point.
                            double extent = bounds.Width / (xAxis.pcl.Count - 1) * (xErrorBar.__n4e07408562bedb8b60ce05c1() / xAxis.__n8527a891e224136950ff32ca());
                            float.TryParse(extent.ToString(), out barWidth);
                            barHeight = barWidth;
                            break;
                        }
                    case LabelPosition2.Percentage:
                        {
                            // Percentage scales with the point's own x value: an interval of 100,
                            // x 4, a unit divisor of 2 and 10 percent give 100 * 2 * 0.1 = 20.
                            double extent = bounds.Width / (xAxis.pcl.Count - 1) * (current.__n19581e27de7ced00ff1ce50b() / xAxis.__n8527a891e224136950ff32ca()) * (xErrorBar.__n4e07408562bedb8b60ce05c1() / 100d);
                            float.TryParse(extent.ToString(), out barWidth);
                            barHeight = barWidth;
                            break;
                        }
                    case LabelPosition2.StandardDeviation:
                        {
                            // StandardDeviation sizes the bar from meanX and draws it at once at
                            // the mean's screen x. It applies the y shift itself because the
                            // shared shift and the draw after the switch both skip this case.
                            double extent = bounds.Width / (xAxis.pcl.Count - 1) * meanX * xErrorBar.__n4e07408562bedb8b60ce05c1();
                            float.TryParse(extent.ToString(), out barWidth);
                            barHeight = barWidth;
                            if (yAxis.__n2c624232cdd221771294dfbb())
                                position.Y += (float)stepY;
                            else
                                position.Y -= (float)stepY;
                            double meanScreenX = (float)xScale * (meanX - xMin);
                            if (xAxis.__n5feceb66ffc86f38d952786c() || dataSource.__n624b60c58c9d8bfb6ff1886c())
                                meanScreenX -= (float)(xScale / 2d);
                            if (!xAxis.__n2c624232cdd221771294dfbb())
                                meanScreenX = bounds.X + meanScreenX;
                            else
                                meanScreenX = bounds.X + bounds.Width - meanScreenX;
                            System.Drawing.PointF meanPoint = new System.Drawing.PointF((float)meanScreenX, position.Y);
                            xErrorBar.aepb(meanPoint, barWidth, barHeight);
                            break;
                        }
                    case LabelPosition2.StandardError:
                        {
                            // StandardError ignores the data. It uses 0.8 of an interval when the
                            // plot is wider than tall and 1.2 otherwise.
                            if (bounds.Width > bounds.Height)
                                barWidth = (float)(bounds.Width / (xAxis.pcl.Count - 1) * 0.8);
                            else
                                barWidth = (float)(bounds.Width / (xAxis.pcl.Count - 1) * 1.2);
                            barHeight = barWidth;
                            break;
                        }
                }
                if (xErrorBar.__n7902699be42c8a8e46fbbb45() != LabelPosition2.StandardDeviation)
                {
                    if (yAxis.__n2c624232cdd221771294dfbb())
                        position.Y += (float)stepY;
                    else
                        position.Y -= (float)stepY;
                }
            }
            if (xErrorBar != null && xErrorBar.__n7902699be42c8a8e46fbbb45() != LabelPosition2.StandardDeviation)
                xErrorBar.aepb(position, barWidth, barHeight);

            DataLabel3 yErrorBar = series.axuu();
            barWidth = 0f;
            barHeight = 0f;
            if (yErrorBar != null)
            {
                // The y interval uses double division and falls back to 0 with fewer than two
                // entries, which makes the data-driven y extents 0. For example, a height of 300
                // with 4 entries gives 100.
                double tickInterval = yAxis.pcl.Count > 1 ? (double)bounds.Height / (yAxis.pcl.Count - 1) : 0d;
                switch (yErrorBar.__n7902699be42c8a8e46fbbb45())
                {
                    case LabelPosition2.Custom:
                        {
                            double yErrorValue = 0d;
                            try
                            {
                                yErrorValue = yErrorBar.__nef2d127de37b942baad06145().Count <= pointIndex ? 0d : System.Convert.ToDouble(yErrorBar.__nef2d127de37b942baad06145()[pointIndex]);
                            }
                            catch (System.Exception ex)
                            {
                                ErrorLogger.aeqe(ex);
                            }
                            double extent = tickInterval * (yErrorValue / yAxis.__n8527a891e224136950ff32ca());
                            float.TryParse(extent.ToString(), out barWidth);
                            try
                            {
                                // The same missing-index and failed-conversion handling as the
                                // first read applies here, so a failure reuses the width value.
                                yErrorValue = yErrorBar.__ne7f6c011776e8db7cd330b54().Count <= pointIndex ? 0d : System.Convert.ToDouble(yErrorBar.__ne7f6c011776e8db7cd330b54()[pointIndex]);
                            }
                            catch (System.Exception ex)
                            {
                                ErrorLogger.aeqe(ex);
                            }
                            extent = tickInterval * (yErrorValue / yAxis.__n8527a891e224136950ff32ca());
                            float.TryParse(extent.ToString(), out barHeight);
                            break;
                        }
                    case LabelPosition2.FixedValue:
                        {
                            double extent = tickInterval * (yErrorBar.__n4e07408562bedb8b60ce05c1() / yAxis.__n8527a891e224136950ff32ca());
                            float.TryParse(extent.ToString(), out barWidth);
                            barHeight = barWidth;
                            break;
                        }
                    case LabelPosition2.Percentage:
                        {
                            // Percentage scales with the point's own y value and the bar's
                            // percentage, mirroring the x case.
                            double extent = tickInterval * (current.__n3fdba35f04dc8c462986c992() / yAxis.__n8527a891e224136950ff32ca() * (yErrorBar.__n4e07408562bedb8b60ce05c1() / 100d));
                            float.TryParse(extent.ToString(), out barWidth);
                            barHeight = barWidth;
                            break;
                        }
                    case LabelPosition2.StandardDeviation:
                        {
                            // As on the x axis, the deviation size comes from meanY times the
                            // bar's value, and the bar is drawn here at the mean rather than at
                            // the point.
                            double extent = tickInterval * meanY * yErrorBar.__n4e07408562bedb8b60ce05c1();
                            float.TryParse(extent.ToString(), out barWidth);
                            barHeight = barWidth;
                            // The mean is converted to screen y the same way as stepY, measured
                            // from baseY in the direction of the y axis.
                            float meanStep = (float)((meanY - minValue) / (yMax - yMin) * bounds.Height);
                            float meanScreenY = yAxis.__n2c624232cdd221771294dfbb() ? baseY + meanStep : baseY - meanStep;
                            System.Drawing.PointF meanPoint = new System.Drawing.PointF(position.X, meanScreenY);
                            yErrorBar.aepb(meanPoint, barWidth, barHeight);
                            break;
                        }
                    case LabelPosition2.StandardError:
                        {
                            // The orientation test is the reverse of the x case: 0.8 of the
                            // interval when the plot is taller than wide.
                            if (bounds.Height > bounds.Width)
                                barWidth = (float)(tickInterval * 0.8);
                            else
                                barWidth = (float)(tickInterval * 1.2);
                            barHeight = barWidth;
                            break;
                        }
                }
            }
            // Every y mode except StandardDeviation is drawn at position, the same anchor the x
            // bar used.
            if (yErrorBar != null && yErrorBar.__n7902699be42c8a8e46fbbb45() != LabelPosition2.StandardDeviation)
                yErrorBar.aepb(position, barWidth, barHeight);

            // The line point gets the same stepY direction rule as the error bars, so bars and
            // point line up when xErrorBar is set.
            if (yAxis.__n2c624232cdd221771294dfbb())
                pointY += stepY;
            else
                pointY -= stepY;

            System.Drawing.PointF linePoint = new System.Drawing.PointF((float)pointX, (float)pointY);
            points.Add(linePoint);
            DataLabel label = current.ajul();
            // Only points whose label flag is set produce a result entry; drawn points without it
            // still appear in the line.
            if (label.__ne7f6c011776e8db7cd330b54())
            {
                result.Add(new object[] { series.axvk(), pointIndex, linePoint, xAxis });
            }
        }

        // Both Painter.pam overloads receive the same list, nulls included; only the first also
        // takes the pen.
        Painter.pam(context, series, (System.Collections.IList)points, pen, bounds);
        Painter.pam(context, series, (System.Collections.IList)points, bounds);
        segments.Add(points);
        return result;
    }
}

internal partial struct LabelLayout3
{
    /// <summary>
    /// Lays out one series of a stock-style chart and returns one object[4] entry for each of its
    /// visible points: series position, point index, pixel location and category axis. Every series
    /// in the same axis group whose kind is in chartTypes is also walked, because the high-low
    /// lines and open/close bars drawn at the end need the points of all of them. Drop lines,
    /// markers, error bars and path segments are drawn only for the series passed in.
    /// </summary>
    private static System.Collections.ArrayList LayoutStockSeries(RenderContext context,
                                                                  ChartSeries2 series,
                                                                  System.Drawing.Rectangle plotArea,
                                                                  float baseline,
                                                                  double baseValue)
    {
        var result = new System.Collections.ArrayList();
        var chartData = series.Presentation();
        // These two kinds are the filter for GetNodesByKindAndTemplates below, which picks the
        // sibling series that share the high-low and bar pass.
        var chartTypes = new[] { SymbolSet.Series1, SymbolSet.Series2 };
        var group = series.Mode();
        var nodeList = chartData.GetNodeList();
        var seriesCount = nodeList.Count;
        // Duration is read as a percentage, so 150 becomes a ratio of 1.5 that shrinks the bar
        // width at the end.
        var gapRatio = series.Duration() / 100f;
        AxisRange categoryAxis;
        AxisRange valueAxis;
        System.Collections.ArrayList categories;
        // The primary group reads its categories from GetNodes and the secondary group from
        // GetLinks. Each category must later parse as an integer at int.Parse.
        if (group == ArrowType2.Primary)
        {
            categoryAxis = chartData.GetPrimaryCategoryAxis();
            valueAxis = chartData.GetPrimaryValueAxis();
            categories = ListHelper.CollectCategories(
                (System.Collections.IList) chartData.GetNodeList().GetNodes(),
                series.Presentation().Uses1904DateSystem());
        }
        else
        {
            categoryAxis = chartData.GetSecondaryCategoryAxis();
            valueAxis = chartData.GetSecondaryValueAxis();
            categories = ListHelper.CollectCategories(
                (System.Collections.IList) chartData.GetNodeList().GetLinks(),
                series.Presentation().Uses1904DateSystem());
        }

        // On a logarithmic axis the bounds and baseValue are moved to log10 space, so the height
        // ratio below is taken over the log range.
        double maxValue;
        if (valueAxis.IsLogarithmic())
        {
            maxValue = GeometryHelper.ComputeLog10(valueAxis.GetMaximum());
        }
        else
        {
            maxValue = valueAxis.GetMaximum();
        }

        double minValue;
        if (valueAxis.IsLogarithmic())
        {
            minValue = GeometryHelper.ComputeLog10(valueAxis.GetMinimum());
        }
        else
        {
            minValue = valueAxis.GetMinimum();
        }

        if (valueAxis.IsLogarithmic())
        {
            baseValue = GeometryHelper.ComputeLog10(baseValue);
        }

        var showDropLines = series.Loop();
        var dropLineFormat = series.Start();
        var highLowFormat = series.End2();
        var upBarFill = series.Fill();
        var downBarFill = series.Background();
        var categoryCount = categories.Count;
        var baseUnit = categoryAxis.GetBaseUnit();
        var axisMin = (int) categoryAxis.GetMinimum();
        var axisMax = (int) categoryAxis.GetMaximum();
        int slotCount;
        // Between-category or centered layouts reserve one extra slot so the points can sit in
        // slot centres. For example, if GetDateDifference returns 4, there are 5 slots, and a
        // 500-pixel-wide plot gets a slotWidth of 100.
        if (categoryAxis.IsBetweenCategories() || chartData.HasCenteredCategories())
        {
            slotCount = LayoutEngine.GetDateDifference(baseUnit, axisMax, axisMin,
                                                       series.Presentation().Uses1904DateSystem()) + 1;
        }
        else
        {
            slotCount = LayoutEngine.GetDateDifference(baseUnit, axisMax, axisMin,
                                                       series.Presentation().Uses1904DateSystem());
            // A zero difference is raised to one slot so the division into slotWidth never divides
            // by zero.
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }

        var slotWidth = (double) plotArea.Width / (double) slotCount;
        var barWidth = 0f;
        var seriesPoints = new System.Collections.ArrayList();
        var stockSeries = nodeList.GetNodesByKindAndTemplates(group, chartTypes);
        for (var seriesIndex = 0; seriesIndex < stockSeries.Count; seriesIndex++)
        {
            var current = (ChartSeries2) stockSeries[seriesIndex];
            var seriesPosition = current.IndexInParent();
            // This pen is replaced by the line format of each drawn point, so RenderPathSegments
            // gets the last drawn point's pen, or the series pen if every point was skipped.
            System.Drawing.Pen pen = StrokeDrawing.CreatePen(current.Trigger());
            var row = new System.Collections.ArrayList();
            var categoryRow = new System.Collections.ArrayList();
            for (var pointIndex = 0; pointIndex < categoryCount; pointIndex++)
            {
                var point = current.Values2().GetAt(pointIndex);
                // Hidden, empty or missing points still take a null entry in both lists, so index
                // i of categoryRow always stays category i for the second pass.
                if (point == null || point.IsHidden() || point.IsEmpty())
                {
                    row.Add(null);
                    categoryRow.Add(null);
                    continue;
                }

                pen = StrokeDrawing.CreatePen(point.GetLineFormat());
                var category = int.Parse(categories[pointIndex].ToString());
                // The category is snapped to the start of its base-unit period before its offset
                // from axisMin is measured. The offset in slots times slotWidth gives the pixel
                // position.
                category = LayoutEngine.GetPeriodStart(baseUnit, category,
                                                       series.Presentation().Uses1904DateSystem());
                var offset = LayoutEngine.GetDateDifference(baseUnit, category, axisMin,
                                                            series.Presentation().Uses1904DateSystem());
                var position = (float) (slotWidth * offset);
                // barWidth is the pixel width of one major-unit step from this category. Only the
                // value from the last drawn point survives to the bar pass.
                barWidth = (float) (slotWidth * LayoutEngine.GetDateDifference(
                    baseUnit,
                    LayoutEngine.AddDateInterval(categoryAxis.GetBaseUnit(),
                                                 categoryAxis.GetMajorUnitScale(),
                                                 (int) categoryAxis.GetMajorUnit(),
                                                 category,
                                                 series.Presentation().Uses1904DateSystem()),
                    category,
                    series.Presentation().Uses1904DateSystem()));
                if (categoryAxis.IsBetweenCategories() || chartData.HasCenteredCategories())
                {
                    position += (float) (slotWidth / 2d);
                }

                float x;
                // A reversed category axis measures the position back from the right edge of the
                // plot area.
                if (categoryAxis.IsReversed())
                {
                    x = plotArea.X + plotArea.Width - position;
                }
                else
                {
                    x = plotArea.X + position;
                }

                var y = baseline;
                var value = (float) point.GetValue();
                // The height is a fraction of the value range scaled to the plot height and
                // measured from baseline. For example, value 30, base 0 and a range of 0 to 100 on
                // a 200-pixel plot give 60 pixels.
                var height = (float) ((value - baseValue) / (maxValue - minValue) * plotArea.Height);
                var errorBars = series.Path();
                var errorOrigin = new System.Drawing.PointF(x, baseline);
                double plusError = 0d;
                double minusError = 0d;
                float plusLength = 0f;
                float minusLength = 0f;
                // Error lengths use the same value-range-to-pixel scale as height, and the origin
                // moves from baseline to the point's y.
                if (errorBars != null)
                {
                    switch (errorBars.GetValueType())
                    {
                        // Custom lists may be shorter than the categories, so a missing index
                        // counts as zero. A failed conversion is logged rather than stopping the
                        // layout.
                        case LabelMode.Custom:
                            var error = 0d;
                            try
                            {
                                if (errorBars.GetPlusValues().Count <= pointIndex)
                                {
                                    error = 0d;
                                }
                                else
                                {
                                    error = System.Convert.ToDouble(errorBars.GetPlusValues()[pointIndex]);
                                }
                            }
                            catch (System.Exception exception)
                            {
                                GraphicsUtils.LogException(exception);
                            }

                            plusError = error;
                            try
                            {
                                if (errorBars.GetMinusValues().Count <= pointIndex)
                                {
                                    error = 0d;
                                }
                                else
                                {
                                    error = System.Convert.ToDouble(errorBars.GetMinusValues()[pointIndex]);
                                }
                            }
                            catch (System.Exception exception)
                            {
                                GraphicsUtils.LogException(exception);
                            }

                            minusError = error;
                            break;
                        case LabelMode.Fixed:
                            plusError = errorBars.GetValue();
                            minusError = plusError;
                            break;
                        // A percent error is a share of the point's absolute value. For example,
                        // 10 percent of -40 gives 4 both up and down.
                        case LabelMode.Percent:
                            plusError = errorBars.GetValue() * System.Math.Abs(value) / 100d;
                            minusError = plusError;
                            break;
                    }

                    plusLength = (float) plusError / (float) (maxValue - minValue) * plotArea.Height;
                    minusLength = (float) minusError / (float) (maxValue - minValue) * plotArea.Height;
                    if (valueAxis.IsReversed())
                    {
                        errorOrigin.Y += height;
                    }
                    else
                    {
                        errorOrigin.Y -= height;
                    }
                }

                if (current.Equals(series) && errorBars != null)
                {
                    errorBars.Draw(errorOrigin, plusLength, minusLength);
                }

                // Screen Y grows downward, so a normal axis subtracts the height from the baseline
                // and a reversed axis adds it.
                if (valueAxis.IsReversed())
                {
                    y += height;
                }
                else
                {
                    y -= height;
                }

                var location = new System.Drawing.PointF(x, y);
                categoryRow.Add(location);
                // Each point is inserted before the first non-null point with a greater X, so the
                // row ends up sorted by X when the category axis is reversed. The high-low pass
                // reads categoryRow instead, which keeps the category order.
                if (row.Count == 0)
                {
                    row.Add(location);
                }
                else
                {
                    var slot = 0;
                    for (; slot < row.Count; slot++)
                    {
                        if (row[slot] != null && location.X < ((System.Drawing.PointF) row[slot]).X)
                        {
                            row.Insert(slot, location);
                            break;
                        }
                    }

                    if (slot == row.Count)
                    {
                        row.Add(location);
                    }
                }

                // Sibling series only feed categoryRow. Drop lines, markers and result entries
                // belong to the requested series alone.
                if (current.Equals(series))
                {
                    if (showDropLines)
                    {
                        StrokeDrawing.DrawSegment(context, x, y, x, baseline, dropLineFormat);
                    }

                    ParagraphLayout.DrawBulletGlyph(context, x, y, point.GetMarker(),
                                                    (float) point.GetMarker().GetSize());
                    var entry = new object[4];
                    entry[0] = seriesPosition;
                    entry[1] = pointIndex;
                    entry[2] = location;
                    entry[3] = categoryAxis;
                    result.Add(entry);
                }
            }

            if (current.Equals(series))
            {
                RenderPathSegments(context, series, row, pen, plotArea);
            }

            // seriesPoints keeps one category-ordered row for each stock series, in the order they
            // were found. The bar pass reads open from the first row and close from the last.
            seriesPoints.Add(categoryRow);
        }

        // For each category, a second pass gathers the Y values of every series at that category
        // and finds their largest and smallest screen Y.
        for (var categoryIndex = 0; categoryIndex < categoryCount; categoryIndex++)
        {
            var hasFirst = false;
            var hasSpread = false;
            var maxY = 0f;
            var minY = 0f;
            var pointX = 0f;
            var hasOpen = false;
            var hasClose = false;
            var openY = 0f;
            var closeY = 0f;
            for (var rowIndex = 0; rowIndex < seriesPoints.Count; rowIndex++)
            {
                var points = (System.Collections.ArrayList) seriesPoints[rowIndex];
                if (points.Count <= categoryIndex || points[categoryIndex] == null)
                {
                    continue;
                }

                var point = (System.Drawing.PointF) points[categoryIndex];
                pointX = point.X;
                // The first point only seeds maxY. The second point orders the pair into maxY and
                // minY, and every later point widens that span, so a high-low line needs at least
                // two visible points.
                if (!hasFirst)
                {
                    maxY = point.Y;
                    hasFirst = true;
                }
                else if (!hasSpread)
                {
                    if (maxY < point.Y)
                    {
                        minY = maxY;
                        maxY = point.Y;
                    }
                    else
                    {
                        minY = point.Y;
                    }

                    hasSpread = true;
                }
                else
                {
                    if (maxY < point.Y)
                    {
                        maxY = point.Y;
                    }

                    if (minY > point.Y)
                    {
                        minY = point.Y;
                    }
                }

                // Open comes from the first row and close from the last stock row.
                if (rowIndex == 0)
                {
                    openY = point.Y;
                    hasOpen = true;
                }
                else if (rowIndex == seriesPoints.Count - 1)
                {
                    closeY = point.Y;
                    hasClose = true;
                }
            }

            // The high-low segment is drawn only when series.Reversed() holds and FitWithin
            // returns true. FitWithin receives the coordinates by reference.
            if (series.Reversed() && hasFirst && hasSpread &&
                FitWithin(plotArea, ref pointX, ref maxY, ref pointX, ref minY))
            {
                StrokeDrawing.DrawSegment(context, pointX, maxY, pointX, minY, highLowFormat);
            }

            if (series.MinDelay() && hasOpen && hasClose)
            {
                // The bar width comes from barWidth divided by one plus the gap ratio. For
                // example, 100 pixels with a ratio of 1.5 gives a 40-pixel bar centred on pointX.
                var width = (int) (barWidth / (1f + gapRatio));
                var bar = new System.Drawing.RectangleF();
                // When open's screen Y is at or above close's, close lies lower on screen and the
                // down fill is used. Otherwise the up fill spans from close down to open.
                if (openY <= closeY)
                {
                    bar.Width = width;
                    bar.Height = closeY - openY;
                    bar.X = pointX - bar.Width / 2f;
                    bar.Y = openY;
                    DrawCellBackground(context, downBarFill, bar);
                }
                else
                {
                    bar.Width = width;
                    bar.Height = openY - closeY;
                    bar.X = pointX - bar.Width / 2f;
                    bar.Y = closeY;
                    DrawCellBackground(context, upBarFill, bar);
                }
            }
        }

        return result;
    }
}

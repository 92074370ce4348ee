/*
 * Plots one series of a 100%-stacked line chart and draws what goes with it: its line, drop lines,
 * error bars, high-low lines and up-down bars. RenderNodes takes the chart's ranges and categories
 * from the target's axis and collects every series on that axis with the same two stacked-100 line
 * types. It then turns each point into a share of its category total and places it inside bounds.
 * The point lists of all used series are combined afterwards, per category, into high-low lines
 * and up-down bars. The target's visible points go to DrawVisiblePoints, and label entries for its
 * shown points are returned to the caller.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartRenderer2
{
    /// <summary>
    /// Returns one object[4] per shown target point: series index, category index, plotted PointF
    /// and category range; dropLineEnd is the y where each drop line stops.
    /// </summary>
    private static ArrayList RenderNodes(RenderContext context, DataSeries target, Rectangle bounds, float dropLineEnd)
    {
        ChartModel2 chart = target.GetChart();
        TokenKind[] lineTypes = new TokenKind[2];
        lineTypes[0] = TokenKind.LineStacked100;
        lineTypes[1] = TokenKind.LineMarkersStacked100;
        AxisKind axisKind = target.GetAxisKind();
        SeriesCollection seriesCollection = chart.GetSeries();
        int seriesCount = seriesCollection.Count;
        // Gap width arrives as a percentage, so a setting of 150 becomes 1.5 here and is used
        // later to narrow the up-down bars.
        float gapWidth = target.GetGapWidth() / 100f;

        ValueRange categoryRange;
        ValueRange valueRange;
        ArrayList categories;
        if (axisKind == AxisKind.Secondary)
        {
            categoryRange = chart.GetSecondaryCategoryRange();
            valueRange = chart.GetSecondaryValueRange();
            categories = ChartLayoutHelper.CollectChildLists((IList)chart.GetSeries().GetSecondaryCategories(), target.GetChart().Uses1904Dates());
        }
        else
        {
            categoryRange = chart.GetCategoryRange();
            valueRange = chart.GetValueRange();
            categories = ChartLayoutHelper.CollectChildLists((IList)chart.GetSeries().GetCategories(), target.GetChart().Uses1904Dates());
        }

        // zeroY is the pixel y of value zero. Example: max 100, min 0, bounds.Y 10, height 200
        // gives 10 + 100/100*200 = 210, the bottom edge; a reversed axis measures the same
        // distance up from Bottom.
        float zeroY;
        if (valueRange.IsReversed())
        {
            zeroY = bounds.Bottom - (float)valueRange.GetMaximum() / (float)(valueRange.GetMaximum() - valueRange.GetMinimum()) * bounds.Height;
        }
        else
        {
            zeroY = bounds.Y + (float)valueRange.GetMaximum() / (float)(valueRange.GetMaximum() - valueRange.GetMinimum()) * bounds.Height;
        }

        bool hasDropLines = target.HasDropLines();
        LabelStyle2 dropLineStyle = target.GetDropLineStyle();
        LabelStyle2 highLowLineStyle = target.GetHighLowLineStyle();
        Extent upBars = target.GetUpBars();
        Extent downBars = target.GetDownBars();
        int categoryCount = categories.Count;
        ScaleInfo baseUnit = categoryRange.GetBaseUnit();
        int minCategory = (int)categoryRange.GetMinimum();
        int maxCategory = (int)categoryRange.GetMaximum();

        // Between tick marks, points sit in the middle of slots, so one more slot is needed than
        // there are base units from min to max. On the tick marks the count is kept at least 1,
        // which keeps slotWidth finite when min and max fall in the same unit.
        int slotCount;
        if (categoryRange.IsBetweenTickMarks() || chart.IsCrossBetween())
        {
            slotCount = LabelLayout2.CountYearsBetween(baseUnit, maxCategory, minCategory, target.GetChart().Uses1904Dates()) + 1;
        }
        else
        {
            slotCount = LabelLayout2.CountYearsBetween(baseUnit, maxCategory, minCategory, target.GetChart().Uses1904Dates());
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }

        // Example: width 400 with 8 slots gives slotWidth 50; each category is placed at a whole
        // number of slots from the left edge, or from the right on a reversed axis.
        double slotWidth = (double)bounds.Width / (double)slotCount;
        // Holds the width computed for the last plotted point, and that one value sizes every
        // up-down bar below.
        float barWidth = 0f;
        ArrayList labelEntries = new ArrayList();
        ArrayList seriesPoints = new ArrayList();
        ArrayList visiblePoints = new ArrayList();
        // Only series on the same axis with these two line types share a stack, so only they add
        // to a point's cumulative value and to a category's total.
        IList matchingSeries = seriesCollection.GetSeriesOfTypes(axisKind, lineTypes);

        for (int seriesIndex = 0; seriesIndex < matchingSeries.Count; seriesIndex++)
        {
            DataSeries series = (DataSeries)matchingSeries[seriesIndex];
            // Other series are kept only to build high-low lines and up-down bars; without either,
            // or when the chart has a single series, only the target is worked through.
            if (chart.HasSingleSeries() && !series.Equals(target))
            {
                continue;
            }
            if (!target.HasUpDownBars() && !target.HasHighLowLines() && !series.Equals(target))
            {
                continue;
            }

            int seriesPosition = seriesCollection.IndexOfSeries(series, axisKind, lineTypes);
            int seriesNumber = series.GetIndex();
            // Recreated from each point's border, with the previous pen disposed first, so the
            // route is drawn with the pen of the last non-null point, or the series border if
            // every point is null.
            Pen pen = null;
            ArrayList points = new ArrayList();

            for (int categoryIndex = 0; categoryIndex < categoryCount; categoryIndex++)
            {
                DataPoint3 point = series.GetPoints().GetPoint(categoryIndex);
                // Missing points add a null so that list positions keep matching category indexes.
                if (point == null)
                {
                    points.Add(null);
                    if (series.Equals(target))
                    {
                        visiblePoints.Add(null);
                    }
                    continue;
                }

                if (pen != null)
                {
                    pen.Dispose();
                }
                pen = PenFactory.CreatePen(point.GetBorder());

                // Each category must print as an integer, or int.Parse throws; the value is cut to
                // the start of its base-unit period before its slot offset is counted.
                int categoryValue = int.Parse(categories[categoryIndex].ToString());
                categoryValue = LabelLayout2.TruncateToPeriod(baseUnit, categoryValue, target.GetChart().Uses1904Dates());
                int offsetUnits = LabelLayout2.CountYearsBetween(baseUnit, categoryValue, minCategory, target.GetChart().Uses1904Dates());
                float offsetX = (float)(slotWidth * offsetUnits);
                // The bar width is the number of slots between this category and the category
                // advanced by one major unit.
                barWidth = (float)(slotWidth * LabelLayout2.CountYearsBetween(baseUnit, LabelLayout2.AddDateUnits(categoryRange.GetBaseUnit(), categoryRange.GetMajorUnitScale(), (int)categoryRange.GetMajorUnit(), categoryValue, target.GetChart().Uses1904Dates()), categoryValue, target.GetChart().Uses1904Dates()));
                // Adding half a slot centres the point in its slot when the axis crosses between
                // categories.
                if (categoryRange.IsBetweenTickMarks() || chart.IsCrossBetween())
                {
                    offsetX += (float)(slotWidth / 2d);
                }

                float x;
                if (categoryRange.IsReversed())
                {
                    x = bounds.X + bounds.Width - offsetX;
                }
                else
                {
                    x = bounds.X + offsetX;
                }

                double value = point.GetValue();
                // Non-negative values stack on the positive values of the first seriesPosition
                // matching series, negative values on their zero and negative ones, so each sign
                // builds its own stack.
                double cumulative = value;
                double total = 0d;
                if (value >= 0d)
                {
                    for (int j = 0; j < seriesPosition; j++)
                    {
                        DataPoint3 other = ((DataSeries)matchingSeries[j]).GetPoints().GetPoint(categoryIndex);
                        if (other != null)
                        {
                            double otherValue = other.GetValue();
                            if (otherValue > 0d)
                            {
                                cumulative += otherValue;
                            }
                        }
                    }
                }
                else
                {
                    for (int j = 0; j < seriesPosition; j++)
                    {
                        DataPoint3 other = ((DataSeries)matchingSeries[j]).GetPoints().GetPoint(categoryIndex);
                        if (other != null)
                        {
                            double otherValue = other.GetValue();
                            if (otherValue <= 0d)
                            {
                                cumulative += otherValue;
                            }
                        }
                    }
                }

                // The total adds absolute values of every matching series, earlier or later, so
                // each point's height is its stack's share of the whole category.
                for (int k = 0; k < matchingSeries.Count; k++)
                {
                    DataPoint3 other = ((DataSeries)matchingSeries[k]).GetPoints().GetPoint(categoryIndex);
                    if (other != null)
                    {
                        double otherValue = other.GetValue();
                        total += Math.Abs(otherValue);
                    }
                }

                // A category whose points are all zero or missing has no share to plot; it is
                // skipped with a null placeholder, so later points in this list keep their
                // indexes.
                if (total == 0d)
                {
                    points.Add(null);
                    if (series.Equals(target))
                    {
                        visiblePoints.Add(null);
                    }
                    continue;
                }

                // Example: cumulative 50, total 100, range 0 to 100, height 200 gives
                // 50*100/100/100*200 = 100 pixels away from zeroY.
                float y = (float)Math.Abs(cumulative) * 100f / (float)total / (float)(valueRange.GetMaximum() - valueRange.GetMinimum()) * bounds.Height;
                Axis errorBars = target.GetErrorBars();
                // Error bars are registered only for the target series, and only when their scale
                // kind is not None.
                if (errorBars != null && errorBars.GetScaleKind() != ScaleKind.None && series.Equals(target))
                {
                    PointF barOrigin = new PointF((float)x, zeroY);
                    double plusAmount = 0d;
                    double minusAmount = 0d;
                    float plusLength = 0f;
                    float minusLength = 0f;
                    // A hidden point leaves both lengths at zero and is never passed to AddBar.
                    if (errorBars != null && !point.IsHidden())
                    {
                        switch (errorBars.GetLabelPosition())
                        {
                            // Custom amounts are read per category, and a list shorter than the
                            // category count gives zero for the missing entries.
                            case LabelPosition.Custom:
                                if (errorBars.GetPlusValues().Count > categoryIndex)
                                {
                                    plusAmount = errorBars.ToDouble(errorBars.GetPlusValues()[categoryIndex]);
                                }
                                else
                                {
                                    plusAmount = 0d;
                                }
                                if (errorBars.GetMinusValues().Count > categoryIndex)
                                {
                                    minusAmount = errorBars.ToDouble(errorBars.GetMinusValues()[categoryIndex]);
                                }
                                else
                                {
                                    minusAmount = 0d;
                                }
                                break;
                            case LabelPosition.FixedValue:
                                plusAmount = errorBars.GetAmount();
                                minusAmount = plusAmount;
                                break;
                            case LabelPosition.Percentage:
                                // The percentage is taken of this point's own absolute value, not
                                // of its cumulative stack.
                                plusAmount = errorBars.GetAmount() * Math.Abs(value) / 100d;
                                minusAmount = plusAmount;
                                break;
                        }

                        // Amounts are turned into percent of the category total, the same scale as
                        // y, before being converted to pixels through the value range span.
                        minusAmount = total != 0d ? minusAmount * 100d / total : 0d;
                        plusAmount = total != 0d ? plusAmount * 100d / total : 0d;
                        plusLength = (float)plusAmount / (float)(valueRange.GetMaximum() - valueRange.GetMinimum()) * bounds.Height;
                        minusLength = (float)minusAmount / (float)(valueRange.GetMaximum() - valueRange.GetMinimum()) * bounds.Height;

                        // The bar origin is moved from zeroY to the plotted point, using the same
                        // direction rules as the point's own y below.
                        if (valueRange.IsReversed())
                        {
                            if (value < 0d)
                            {
                                barOrigin.Y -= y;
                            }
                            else
                            {
                                barOrigin.Y += y;
                            }
                        }
                        else
                        {
                            if (value < 0d)
                            {
                                barOrigin.Y += y;
                            }
                            else
                            {
                                barOrigin.Y -= y;
                            }
                        }
                    }

                    if (series.Equals(target) && !point.IsHidden())
                    {
                        errorBars.AddBar(barOrigin, plusLength, minusLength);
                    }
                }

                // Negative values are drawn on the other side of zeroY from positive ones, and a
                // reversed value axis swaps both directions.
                if (valueRange.IsReversed())
                {
                    if (value < 0d)
                    {
                        y = zeroY - y;
                    }
                    else
                    {
                        y = zeroY + y;
                    }
                }
                else
                {
                    if (value < 0d)
                    {
                        y = zeroY + y;
                    }
                    else
                    {
                        y = zeroY - y;
                    }
                }

                PointF location = new PointF(x, y);
                // Every point after the first goes through InsertSortedPoint, with the category
                // direction passed along.
                if (points.Count != 0)
                {
                    InsertSortedPoint(location, points, categoryRange.IsReversed());
                }
                else
                {
                    points.Add(location);
                }

                // Series other than the target only give points; drop lines, visible points and
                // labels belong to the target alone.
                if (!series.Equals(target))
                {
                    continue;
                }

                // Drop lines are drawn for hidden target points as well, since only the label
                // entry checks IsHidden.
                if (hasDropLines)
                {
                    PenFactory.DrawLine(context, x, y, x, dropLineEnd, dropLineStyle);
                }

                // Hidden points still enter visiblePoints; only their label entries are left out.
                visiblePoints.Add(location);
                if (!point.IsHidden())
                {
                    object[] entry = new object[4];
                    entry[0] = seriesNumber;
                    entry[1] = categoryIndex;
                    entry[2] = location;
                    entry[3] = categoryRange;
                    labelEntries.Add(entry);
                }
            }

            if (series.Equals(target))
            {
                if (pen == null)
                {
                    pen = PenFactory.CreatePen(series.GetBorder());
                }
                // Only the target series gets its line traced.
                TraceRoute(context, series, (IList)points, pen, bounds);
            }

            if (pen != null)
            {
                pen.Dispose();
            }
            // Every processed series adds its list, the target included, so the list order sets
            // which series gives the open and close values below.
            seriesPoints.Add(points);
        }

        for (int index = 0; index < categoryCount; index++)
        {
            bool hasMax = false;
            bool hasMin = false;
            float maxY = 0f;
            float minY = 0f;
            float lineX = 0f;
            bool hasOpen = false;
            bool hasClose = false;
            float openY = 0f;
            float closeY = 0f;

            // Per category, collect the highest and lowest y across series for the high-low line,
            // the first list's y as open and the last list's y as close.
            for (int listIndex = 0; listIndex < seriesPoints.Count; listIndex++)
            {
                ArrayList seriesList = (ArrayList)seriesPoints[listIndex];
                // A list too short for this category, or holding null there, does not add to this
                // category's lines or bars.
                if (seriesList.Count <= index || seriesList[index] == null)
                {
                    continue;
                }

                PointF current = (PointF)seriesList[index];
                lineX = current.X;
                // maxY and minY are pixel y values: the first point fills maxY, the second puts
                // the two values in order, and later points widen either end.
                if (!hasMax)
                {
                    maxY = current.Y;
                    hasMax = true;
                }
                else if (hasMin)
                {
                    if (maxY < current.Y)
                    {
                        maxY = current.Y;
                    }
                    if (minY > current.Y)
                    {
                        minY = current.Y;
                    }
                }
                else if (maxY < current.Y)
                {
                    minY = maxY;
                    maxY = current.Y;
                    hasMin = true;
                }
                else
                {
                    minY = current.Y;
                    hasMin = true;
                }

                // With a single list, index 0 is also the last index but only the open branch
                // runs, so close is never set and no up-down bar is drawn.
                if (listIndex == 0)
                {
                    openY = current.Y;
                    hasOpen = true;
                }
                else if (listIndex == seriesPoints.Count - 1)
                {
                    closeY = current.Y;
                    hasClose = true;
                }
            }

            // The high-low line needs two points in the category; FitLabelInBounds may adjust the
            // coordinates by reference, and the line is drawn only when it returns true.
            if (target.HasHighLowLines() && hasMax && hasMin && FitLabelInBounds(valueRange.GetOrientation(), bounds, ref lineX, ref maxY, ref lineX, ref minY))
            {
                PenFactory.DrawLine(context, lineX, maxY, lineX, minY, highLowLineStyle);
            }

            if (target.HasUpDownBars() && hasOpen && hasClose)
            {
                // Example: barWidth 50 and gapWidth 1.5 give (int)(50 / 2.5) = 20 pixels.
                int barPixelWidth = (int)(barWidth / (1f + gapWidth));
                RectangleF barRect = default(RectangleF);
                // In pixel terms, open at or above close selects the down-bar style, and the
                // rectangle always starts at the smaller y so its height is never negative.
                if (openY <= closeY)
                {
                    barRect.Width = (float)barPixelWidth;
                    barRect.Height = closeY - openY;
                    barRect.X = lineX - barRect.Width / 2f;
                    barRect.Y = openY;
                    DrawHeaderCell(context, downBars, barRect);
                }
                else
                {
                    barRect.Width = (float)barPixelWidth;
                    barRect.Height = openY - closeY;
                    barRect.X = lineX - barRect.Width / 2f;
                    barRect.Y = closeY;
                    DrawHeaderCell(context, upBars, barRect);
                }
            }
        }

        // visiblePoints holds one entry per category for the target, with nulls for missing points
        // and zero-total categories.
        DrawVisiblePoints(context, target, (IList)visiblePoints, bounds);
        return labelEntries;
    }
}

/*
 * Computes and draws 100%-stacked area geometry. BuildStackedSeriesPoints turns the requested
 * series, and the series just below it in the stack, into pixel point lists. It also places the
 * requested series' error marker and passes the lists, drop-line settings and an output list to
 * AppendOutline. DrawSeriesAreas fills each point list as a polygon closed down to a baseline,
 * clipped to the plot area, records a label anchor per point and draws drop lines.
 * GetBoundingRectangle returns the whole-pixel box around a point array.
 */
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct ChartLayoutBuilder
{
    /// <summary>
    /// Returns an empty list when the group has no 100%-stacked area series; otherwise
    /// AppendOutline fills the result. At most two series are traced: the previous one in stacking
    /// order, then the requested one, so the lower edge is known before the upper.
    /// </summary>
    private static ArrayList BuildStackedSeriesPoints(RenderContext2 context, ChartModel2 model, ChartSeries3 series, Rectangle bounds, float baseline, ChartGrouping grouping)
    {
        ArrayList points = new ArrayList();
        ChartType_Chart area100PercentStacked = ChartType_Chart.Area100PercentStacked;
        ChartBuilder chart = model.GetChartBuilder();
        // The first 100%-stacked area series of the group supplies the drop-line settings used for
        // the whole group.
        ChartSeries3 firstSeries = model.GetChartBuilder().FindSeries(grouping, area100PercentStacked);
        if (firstSeries == null)
        {
            return points;
        }

        AxisScale categoryAxis;
        AxisScale valueAxis;
        ArrayList categories;
        // Secondary grouping reads the secondary axes and categories; every other grouping uses
        // the primary ones.
        if (grouping == ChartGrouping.Secondary)
        {
            categoryAxis = model.GetSecondaryCategoryAxis();
            valueAxis = model.GetSecondaryValueAxis();
            categories = ChartLayoutHelper2.CollectDescendants(model.GetChartBuilder().GetSecondaryCategories(), model.IsMultiLevel());
        }
        else
        {
            categoryAxis = model.GetCategoryAxis();
            valueAxis = model.GetValueAxis();
            categories = ChartLayoutHelper2.CollectDescendants(model.GetChartBuilder().GetCategories(), model.IsMultiLevel());
        }

        float axisOrigin;
        // axisOrigin is the pixel Y of value zero. Example: min -50, max 50, bounds.Y 0, height
        // 200, not reversed gives 0 + 50/100*200 = 100, the middle; a reversed axis measures from
        // the bottom instead.
        if (valueAxis.IsReversed())
        {
            axisOrigin = bounds.Bottom - (float)valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;
        }
        else
        {
            axisOrigin = bounds.Y + (float)valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;
        }

        double minimum = valueAxis.GetMinimum();
        double maximum = valueAxis.GetMaximum();
        bool hasDropLines = firstSeries.HasDropLines();
        OutlineFormat dropLines = firstSeries.GetDropLines();
        int categoryCount = categories.Count;
        SeriesRange categoryRange = categoryAxis.GetRange();
        // Axis minimum and maximum are truncated to whole category indices.
        int startCol = (int)categoryAxis.GetMinimum();
        int endCol = (int)categoryAxis.GetMaximum();

        int slotCount;
        // When points sit mid-slot, one extra slot is needed, so a distance of 4 gives 5 slots.
        // Otherwise the distance is the slot count, forced to at least 1 so the width is never
        // divided by zero.
        if (categoryAxis.IsCrossBetween() || model.IsBetweenCategories())
        {
            slotCount = AxisLabelLayout.CategoryDistance(categoryRange, endCol, startCol, model.IsMultiLevel()) + 1;
        }
        else
        {
            slotCount = AxisLabelLayout.CategoryDistance(categoryRange, endCol, startCol, model.IsMultiLevel());
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }

        // Example: width 400 over 5 slots gives 80 px per slot.
        double slotWidth = (double)bounds.Width / (double)slotCount;
        ArrayList pointLists = new ArrayList();
        // groupSeries is in stacking order and is used both for cumulative totals and for each
        // category's sum of absolute values.
        IList groupSeries = chart.GetSeriesList(grouping, new ChartType_Chart[] { area100PercentStacked });
        ArrayList seriesList = new ArrayList();
        int seriesIndex = chart.IndexOfSeries(series, grouping, new ChartType_Chart[] { area100PercentStacked });
        ChartSeries3 previous = null;
        if (seriesIndex > 0)
        {
            previous = chart.GetSeriesAt(seriesIndex - 1, grouping, new ChartType_Chart[] { area100PercentStacked });
        }
        if (previous != null)
        {
            seriesList.Add(previous);
        }
        seriesList.Add(series);

        for (int listIndex = 0; listIndex < seriesList.Count; listIndex++)
        {
            ChartSeries3 current = (ChartSeries3)seriesList[listIndex];
            // stackDepth counts the series beneath current whose values are added to its own at
            // each category.
            int stackDepth = chart.IndexOfSeries(current, grouping, new ChartType_Chart[] { area100PercentStacked });
            int currentIndex = current.GetIndex();
            ArrayList line = new ArrayList();
            double average = 0d;
            int averagedCount = 0;
            for (int k = 0; k < categoryCount; k++)
            {
                DataPoint3 valuePoint = chart.GetSeries(currentIndex).GetPoints().GetPoint(k);
                if (valuePoint != null && !valuePoint.IsBlank())
                {
                    average += valuePoint.GetValue();
                    averagedCount++;
                }
            }
            // This mean feeds only the standard-deviation error marker. Blank or missing points are
            // left out of the sum and the divisor.
            if (averagedCount > 0)
            {
                average /= averagedCount;
            }

            for (int k = 0; k < categoryCount; k++)
            {
                DataPoint3 dataPoint = chart.GetSeries(currentIndex).GetPoints().GetPoint(k);
                // Each category entry is parsed as an integer index, so int.Parse throws on
                // anything non-numeric.
                int row = int.Parse(categories[k].ToString());
                row = AxisLabelLayout.ResolveCategory(categoryRange, row, model.IsMultiLevel());
                int offset = AxisLabelLayout.CategoryDistance(categoryRange, row, startCol, model.IsMultiLevel());
                // Example: offset 2 and slot width 80 give 160, moved to 200 when points sit
                // mid-slot.
                float position = (float)(slotWidth * offset);
                AxisLabelLayout.CategoryDistance(categoryRange, AxisLabelLayout.AlignCategory(categoryAxis.GetRange(), categoryAxis.GetBaseUnit(), (int)categoryAxis.GetMajorUnit(), row, model.IsMultiLevel()), row, model.IsMultiLevel());
                if (categoryAxis.IsCrossBetween() || model.IsBetweenCategories())
                {
                    position += (float)(slotWidth / 2d);
                }

                float pointX;
                // A reversed category axis mirrors positions from the right edge.
                if (categoryAxis.IsReversed())
                {
                    pointX = bounds.X + bounds.Width - position;
                }
                else
                {
                    pointX = bounds.X + position;
                }

                // A missing point is pinned to the baseline, so the area drops to it.
                if (dataPoint == null)
                {
                    line.Add(new PointF(pointX, baseline));
                    continue;
                }

                // total is the cumulative top of the stack at this category; sum is the absolute
                // total of every series in the group. Example: values 10, 30, 60 with current
                // second gives total 40 and sum 100.
                double total = dataPoint.GetValue();
                double sum = 0d;
                for (int s = 0; s < stackDepth; s++)
                {
                    DataPoint3 lower = ((ChartSeries3)groupSeries[s]).GetPoints().GetPoint(k);
                    if (lower != null)
                    {
                        total += lower.GetValue();
                    }
                }
                for (int s = 0; s < groupSeries.Count; s++)
                {
                    DataPoint3 stacked = ((ChartSeries3)groupSeries[s]).GetPoints().GetPoint(k);
                    if (stacked != null)
                    {
                        sum += Math.Abs(stacked.GetValue());
                    }
                }

                // Continuing the example with an axis from 0 to 100 and height 200:
                // 40*100/100/100*200 = 80 px from the origin.
                float pointY = (float)Math.Abs(total) * 100f / (float)sum / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;
                if (valueAxis.IsReversed())
                {
                    // Non-positive totals go below the origin on a normal axis; a reversed axis
                    // swaps the direction.
                    pointY = total <= 0d ? axisOrigin - pointY : axisOrigin + pointY;
                }
                else
                {
                    pointY = total <= 0d ? axisOrigin + pointY : axisOrigin - pointY;
                }

                PointF location = new PointF(pointX, pointY);
                // Each point is inserted before the first one with a larger X, keeping the line
                // sorted by X ascending; equal X lands after existing ones, and points arriving
                // right to left on a reversed axis go to the front.
                if (line.Count == 0)
                {
                    line.Add(location);
                }
                else
                {
                    int insertAt;
                    for (insertAt = 0; insertAt < line.Count; insertAt++)
                    {
                        if (line[insertAt] != null && location.X < ((PointF)line[insertAt]).X)
                        {
                            line.Insert(insertAt, location);
                            break;
                        }
                    }
                    if (insertAt == line.Count)
                    {
                        line.Add(location);
                    }
                }

                // Error markers are placed only for the requested series, not for the previous
                // series traced with it.
                if (current.Equals(series))
                {
                    DataLabel4 label = series.GetLabel();
                    float plus = 0f;
                    float minus = 0f;
                    if (label != null)
                    {
                        double scaled;
                        // tickInterval is the pixel gap between ticks, for example 5 ticks over
                        // 200 px gives 50 px; with fewer than two ticks it is zero, so every
                        // offset becomes zero.
                        double tickInterval = valueAxis.TickValues.Count > 1 ? (double)bounds.Height / (valueAxis.TickValues.Count - 1) : 0d;
                        switch (label.GetPosition())
                        {
                            // Custom amounts come per category from the plus and minus lists; an
                            // index past a list's end gives 0, and a failed conversion is logged
                            // and leaves amount at its previous value.
                            case LabelPosition2.Custom:
                                double amount = 0d;
                                try
                                {
                                    amount = label.GetPlusValues().Count <= k ? 0d : Convert.ToDouble(label.GetPlusValues()[k]);
                                }
                                catch (Exception ex)
                                {
                                    ErrorLogger.Log(ex);
                                }
                                // Value units become pixels via ticks: amount 20, major unit 10
                                // and tick interval 50 give 100 px. If TryParse fails, plus is set
                                // to 0.
                                scaled = tickInterval * (amount / valueAxis.GetMajorUnit());
                                float.TryParse(scaled.ToString(), out plus);
                                try
                                {
                                    amount = label.GetMinusValues().Count <= k ? 0d : Convert.ToDouble(label.GetMinusValues()[k]);
                                }
                                catch (Exception ex)
                                {
                                    ErrorLogger.Log(ex);
                                }
                                scaled = tickInterval * (amount / valueAxis.GetMajorUnit());
                                float.TryParse(scaled.ToString(), out minus);
                                break;
                            case LabelPosition2.FixedValue:
                                scaled = tickInterval * (label.GetValue() / valueAxis.GetMajorUnit());
                                float.TryParse(scaled.ToString(), out plus);
                                minus = plus;
                                break;
                            case LabelPosition2.Percentage:
                                // The offset is a percentage of the point's own value, so value 40
                                // with label value 10 gives 4 units before scaling.
                                scaled = tickInterval * (dataPoint.GetValue() / valueAxis.GetMajorUnit() * (label.GetValue() / 100d));
                                float.TryParse(scaled.ToString(), out plus);
                                minus = plus;
                                break;
                            case LabelPosition2.StandardDeviation:
                                // Scales the series mean by the label value and places the marker
                                // at a computed top rather than at the point itself.
                                scaled = tickInterval * average * label.GetValue();
                                float.TryParse(scaled.ToString(), out plus);
                                minus = plus;
                                float top = (float)(average / (maximum - minimum) * bounds.Height) - bounds.Y / categoryCount;
                                label.Place(new PointF(location.X, top), plus, minus);
                                break;
                            case LabelPosition2.StandardError:
                                // The offset is a fixed share of a tick interval: 1.2 ticks when
                                // the plot is at least as wide as it is tall, 0.8 otherwise.
                                if (bounds.Height <= bounds.Width)
                                {
                                    plus = (float)(tickInterval * 1.2);
                                }
                                else
                                {
                                    plus = (float)(tickInterval * 0.8);
                                }
                                minus = plus;
                                break;
                        }

                        // Every other position is placed at the point; StandardDeviation was
                        // already placed in its case.
                        if (label.GetPosition() != LabelPosition2.StandardDeviation)
                        {
                            label.Place(location, plus, minus);
                        }
                    }
                }
            }

            pointLists.Add(line);
        }

        // seriesList and pointLists are passed in matching order, so each line pairs with the
        // series that produced it.
        AppendOutline(context, (IList)seriesList, (IList)pointLists, baseline, hasDropLines, dropLines, points, categoryAxis);
        return points;
    }

    /// <summary>
    /// An empty array gives a 1x1 box at the origin. Left and top are truncated toward zero, and
    /// the size is rounded up from them. Example: (2.7,3.2) and (10.1,3.2) give left 2, top 3,
    /// width ceil(8.1) = 9 and height ceil(0.2) = 1.
    /// </summary>
    internal static RectangleF GetBoundingRectangle(PointF[] points)
    {
        float minX = 0f;
        float maxX = 0f;
        float minY = 0f;
        float maxY = 0f;
        if (points.Length > 0)
        {
            minX = points[0].X;
            maxX = points[0].X;
            minY = points[0].Y;
            maxY = points[0].Y;
        }

        for (int index = 1; index < points.Length; index++)
        {
            PointF point = points[index];
            if (point.X < minX)
            {
                minX = point.X;
            }
            if (point.X > maxX)
            {
                maxX = point.X;
            }
            if (point.Y < minY)
            {
                minY = point.Y;
            }
            if (point.Y > maxY)
            {
                maxY = point.Y;
            }
        }

        float left = (int)minX;
        float top = (int)minY;
        float width = (int)Math.Ceiling((double)(maxX - left));
        // A zero size is forced to 1 so a degenerate point set still yields a box with area.
        if (width == 0f)
        {
            width = 1f;
        }
        float height = (int)Math.Ceiling((double)(maxY - top));
        if (height == 0f)
        {
            height = 1f;
        }
        return new RectangleF(left, top, width, height);
    }

    private static void DrawSeriesAreas(RenderContext2 context, ChartSeries3 series, IList pointLists, float baseline, bool hasDropLines, OutlineFormat dropLines, ArrayList labels, AxisScale axis, Rectangle plotArea)
    {
        // The clip is the plot area moved down one pixel and made one pixel taller.
        Rectangle clip = new Rectangle(plotArea.X, plotArea.Y + 1, plotArea.Width, plotArea.Height + 1);
        // The saved state is restored at the end, so this clip does not affect later drawing.
        GraphicsState state = context.Save();
        context.ResetClip();
        context.SetClip(clip);
        for (int listIndex = 0; listIndex < pointLists.Count; listIndex++)
        {
            ArrayList line = (ArrayList)pointLists[listIndex];
            // A line with fewer than two points encloses no area and is skipped.
            if (line.Count < 2)
            {
                continue;
            }

            PointF first = (PointF)line[0];
            // The left edge from the first point down to the baseline is drawn on its own.
            series.GetBorder().Draw(first.X, first.Y, first.X, baseline);
            // The polygon runs along the points, then back along their baseline projections. Three
            // points give six vertices: p0, p1, p2, (x2,b), (x1,b), (x0,b).
            PointF[] polygon = new PointF[2 * line.Count];
            for (int k = 0; k < line.Count; k++)
            {
                PointF point = (PointF)line[k];
                polygon[k] = point;
                polygon[polygon.Length - 1 - k] = new PointF(point.X, baseline);
                // Each label entry holds the series index, the point index, the midpoint between
                // the point and the baseline, and the axis.
                object[] entry = new object[4];
                entry[0] = series.GetIndex();
                entry[1] = k;
                entry[2] = new PointF(point.X, (point.Y + polygon[polygon.Length - 1 - k].Y) / 2f);
                entry[3] = axis;
                labels.Add(entry);
            }

            GraphicsPath path = new GraphicsPath();
            path.AddPolygon(polygon);
            series.GetFill().Fill(path);
            series.GetBorder().Draw(path);
        }

        if (hasDropLines)
        {
            for (int listIndex = 0; listIndex < pointLists.Count; listIndex++)
            {
                ArrayList line = (ArrayList)pointLists[listIndex];
                // Drop lines skip the first and last point of each line.
                for (int k = 1; k < line.Count - 1; k++)
                {
                    PointF point = (PointF)line[k];
                    dropLines.Draw(point.X, point.Y, point.X, baseline);
                }
            }
        }

        context.Restore(state);
    }
}

/*
 * Lays out and draws horizontal bars for a chart worksheet. BuildRowLayouts turns one series'
 * points into bar rectangles whose lengths are shares of each category's absolute total, stacked
 * on the earlier series of the same axis group. Along the way it places error bars and passes each
 * bar to TraceConnector for series lines, and it returns label entries. BuildBarRows renders every
 * series row by row with depth, collecting label points and drawing them only after all bars are
 * drawn. DrawLeaderLines joins a point's label to a rectangle with a straight or elbowed line.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLayout3
{
    /// <summary>
    /// Returns a list of object[4] entries {series index, point index, clipped RectangleF,
    /// label-on-right flag}, one per visible non-zero-width bar. A_3 is the plot rectangle and A_4
    /// is the x of the value baseline. Returns an empty list at once if the series is not found
    /// among the bar series of its axis group.
    /// </summary>
    private static ArrayList BuildRowLayouts(RenderContext A_0, Worksheet3 A_1, DataSeries A_2, Rectangle A_3, float A_4)
    {
        ScaleMode axisGroup = A_2.GetAxisGroup();
        TokenKind chartKind = TokenKind.Bar;
        SeriesList seriesList = A_1.GetSeries();

        AxisScale categoryAxis;
        AxisScale valueAxis;
        int groupCount;
        ArrayList categories;

        // The primary or secondary axis group decides which axes, series count and category list
        // the whole layout uses.
        if (axisGroup == ScaleMode.Primary)
        {
            categoryAxis = A_1.GetCategoryAxis();
            valueAxis = A_1.GetValueAxis();
            groupCount = seriesList.CountSeries(ScaleMode.Primary, chartKind);
            categories = AxisLayout.CollectChildLists(A_1.GetSeries().GetPrimaryCategories(), A_1.IsPlotVisibleOnly());
        }
        else
        {
            categoryAxis = A_1.GetSecondaryCategoryAxis();
            valueAxis = A_1.GetSecondaryValueAxis();
            groupCount = seriesList.CountSeries(ScaleMode.Secondary, chartKind);
            categories = AxisLayout.CollectChildLists(A_1.GetSeries().GetSecondaryCategories(), A_1.IsPlotVisibleOnly());
        }

        // Overlap and gap width are stored as percentages; for example 100 and 150 become 1.0 and
        // 1.5.
        float overlap = A_2.GetOverlap() / 100f;
        float gapWidth = A_2.GetGapWidth() / 100f;
        ArrayList result = new ArrayList();
        int categoryCount = categories.Count;
        ScaleInfo scaleInfo = categoryAxis.GetScaleInfo();
        int minimum = (int)categoryAxis.GetMinimum();
        int maximum = (int)categoryAxis.GetMaximum();
        int slotCount;

        // With between-category placement or a category offset, one extra slot is reserved so
        // categories sit inside slots rather than on slot edges. Otherwise the count is forced to
        // at least 1, so the slot height below is never a division by zero.
        if (categoryAxis.IsBetweenCategories() || A_1.IsCategoryOffset())
        {
            slotCount = ChartRenderer.CountCategories(scaleInfo, maximum, minimum, A_1.IsPlotVisibleOnly()) + 1;
        }
        else
        {
            slotCount = ChartRenderer.CountCategories(scaleInfo, maximum, minimum, A_1.IsPlotVisibleOnly());
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }

        double slotHeight = (double)A_3.Height / (double)slotCount;
        // Carried by reference through every TraceConnector call so that series lines can link one
        // category's bar to the next.
        ArrayList connectorState = new ArrayList();

        for (int index = 0; index < categoryCount; index++)
        {
            DataPoint point = A_2.GetPoints().GetPoint(index);
            // Each slot holds the group's bars minus their overlaps plus one gap. Example:
            // slotHeight 100, groupCount 2, overlap 1.0, gap 1.5 gives 100 / (2 - 1 + 1.5) = 40,
            // and a gap height of 60.
            float barHeight = (float)(slotHeight / (groupCount - overlap * (groupCount - 1) + gapWidth));
            float overlapHeight = barHeight * overlap;
            float gapHeight = barHeight * gapWidth;
            // Categories are stored as objects whose text is an integer; they are mapped to the
            // axis index and then counted from the axis minimum to find the slot.
            int category = int.Parse(categories[index].ToString());
            category = ChartRenderer.MapCategoryIndex(scaleInfo, category, A_1.IsPlotVisibleOnly());
            int slot = ChartRenderer.CountCategories(scaleInfo, category, minimum, A_1.IsPlotVisibleOnly());
            float slotOffset = (float)(slotHeight * slot);

            if (!categoryAxis.IsBetweenCategories() && !A_1.IsCategoryOffset())
            {
                // Without between-category placement, the bar is centred on the category position,
                // so the offset moves back half a slot.
                slotOffset -= (float)(slotHeight / 2d);
            }

            float top;
            // A reversed category axis lays slots out from the top down; otherwise they grow
            // upward from the bottom. In both cases half the gap is left before the bar.
            if (categoryAxis.IsReversed())
            {
                top = (float)(A_3.Y + slotOffset + gapHeight / 2f);
            }
            else
            {
                top = A_3.Y + A_3.Height - barHeight - slotOffset - gapHeight / 2f;
            }

            IList groupSeries = seriesList.GetGroupSeries(axisGroup, new TokenKind[] { chartKind });
            int seriesPosition = seriesList.IndexOfSeries(A_2, axisGroup, new TokenKind[] { chartKind });
            if (seriesPosition == -1)
            {
                return new ArrayList();
            }

            int seriesIndex = A_2.GetIndex();
            if (categoryAxis.IsReversed())
            {
                // Shifts the bar by its position in the group, less any overlap; with overlap 1.0
                // every series shares the same row.
                top += seriesPosition * (barHeight - overlapHeight);
            }
            else
            {
                top -= seriesPosition * (barHeight - overlapHeight);
            }

            ArrayList connectorBounds = new ArrayList();

            if (point != null)
            {
                double value = point.GetValue();
                double offset = value;
                double total = 0d;

                // The stack offset adds only earlier series of the same sign, so positive values
                // stack rightward and non-positive values stack leftward from the baseline. The
                // offset therefore marks the far end of this bar.
                if (value >= 0d)
                {
                    for (int i = 0; i < seriesPosition; i++)
                    {
                        DataPoint other = ((DataSeries)groupSeries[i]).GetPoints().GetPoint(index);
                        if (other != null)
                        {
                            double otherValue = other.GetValue();
                            if (otherValue > 0d)
                            {
                                offset += otherValue;
                            }
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < seriesPosition; i++)
                    {
                        DataPoint other = ((DataSeries)groupSeries[i]).GetPoints().GetPoint(index);
                        if (other != null)
                        {
                            double otherValue = other.GetValue();
                            if (otherValue <= 0d)
                            {
                                offset += otherValue;
                            }
                        }
                    }
                }

                // The total is the sum of absolute values across the whole group, so each bar's
                // length is its share of the category.
                for (int i = 0; i < groupSeries.Count; i++)
                {
                    DataPoint other = ((DataSeries)groupSeries[i]).GetPoints().GetPoint(index);
                    if (other != null)
                    {
                        double otherValue = other.GetValue();
                        total += Math.Abs(otherValue);
                    }
                }

                if (total == 0d)
                {
                    // A category whose values are all zero or missing gets no bar and also skips
                    // TraceConnector.
                    continue;
                }

                float valueSpan = (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum());
                // Example: value 30 and total 120 on a 0–100 axis and a plot 400 wide give width
                // 30*100/120/100*400 = 100. If an earlier series holds 90, the offset is 120, so
                // left = 400.
                float width = (float)Math.Abs(value) * 100f / (float)total / valueSpan * A_3.Width;
                float left = (float)Math.Abs(offset) * 100f / (float)total / valueSpan * A_3.Width;
                bool zeroWidth = false;
                if (width == 0f)
                {
                    zeroWidth = true;
                }

                AxisModel errorBars = A_2.GetErrorBars();
                PointF anchor = new PointF(A_4, top + barHeight / 2f);
                double plusValue = 0d;
                double minusValue = 0d;
                float plusLength = 0f;
                float minusLength = 0f;

                // Error amounts are scaled by the same share-of-total rule as the bar. Custom
                // lists missing an entry for this index give 0, and Percentage is taken of the
                // point's absolute value. The anchor starts at the baseline, level with the bar's
                // middle, and is moved to the stack end before left is turned into an absolute x
                // below.
                if (errorBars != null)
                {
                    switch (errorBars.GetValueType())
                    {
                        case LabelAlignment.Custom:
                            if (errorBars.GetPlusValues().Count > index)
                            {
                                plusValue = errorBars.ToDouble(errorBars.GetPlusValues()[index]);
                            }
                            else
                            {
                                plusValue = 0d;
                            }
                            if (errorBars.GetMinusValues().Count > index)
                            {
                                minusValue = errorBars.ToDouble(errorBars.GetMinusValues()[index]);
                            }
                            else
                            {
                                minusValue = 0d;
                            }
                            break;
                        case LabelAlignment.FixedValue:
                            plusValue = errorBars.GetAmount();
                            minusValue = plusValue;
                            break;
                        case LabelAlignment.Percentage:
                            plusValue = errorBars.GetAmount() * Math.Abs(value) / 100d;
                            minusValue = plusValue;
                            break;
                    }

                    minusValue = total != 0d ? minusValue * 100d / total : 0d;
                    plusValue = total != 0d ? plusValue * 100d / total : 0d;
                    plusLength = (float)plusValue / valueSpan * A_3.Width;
                    minusLength = (float)minusValue / valueSpan * A_3.Width;

                    if (valueAxis.IsReversed())
                    {
                        if (value > 0d)
                        {
                            anchor.X -= left;
                        }
                        else
                        {
                            anchor.X += left;
                        }
                    }
                    else
                    {
                        if (value > 0d)
                        {
                            anchor.X += left;
                        }
                        else
                        {
                            anchor.X -= left;
                        }
                    }

                    errorBars.SetBar(anchor, plusLength, minusLength);
                }

                // Turns the stack-end distance into the bar's left edge. A positive bar ends at
                // baseline + left and starts one width earlier, and a reversed value axis mirrors
                // this.
                if (valueAxis.IsReversed())
                {
                    if (value >= 0d)
                    {
                        left = A_4 - left;
                    }
                    else
                    {
                        left = A_4 + left - width;
                    }
                }
                else
                {
                    if (value >= 0d)
                    {
                        left = A_4 + left - width;
                    }
                    else
                    {
                        left = A_4 - left;
                    }
                }

                RectangleF bounds = new RectangleF(left, top, width, barHeight);
                // Clips the bar to the plot: a 1-pixel overshoot at the bottom is tolerated, and
                // horizontal clipping only applies when the bar overlaps the plot at all.
                if (bounds.Y < A_3.Y)
                {
                    bounds.Height -= A_3.Y - bounds.Y;
                    bounds.Y = A_3.Y;
                }
                if (bounds.Bottom > A_3.Bottom + 1)
                {
                    bounds.Height -= bounds.Bottom - A_3.Bottom;
                }

                if (bounds.Right >= A_3.X && bounds.Left <= A_3.Right)
                {
                    if (bounds.X < A_3.X)
                    {
                        bounds.Width -= A_3.X - bounds.X;
                        bounds.X = A_3.X;
                    }
                    else if (bounds.Right > A_3.Right)
                    {
                        bounds.Width -= bounds.Right - A_3.Right;
                    }

                    // Bars clipped to less than about a third of their height are dropped.
                    // Example: barHeight 40 needs a clipped height of at least 12.
                    if (bounds.Height + 1f >= (barHeight - 1f) / 3f)
                    {
                        if (!zeroWidth)
                        {
                            FitCellContent(A_0, point, bounds, A_4, valueAxis);
                        }

                        // The label goes left when the bar's centre is left of the baseline. A
                        // zero value goes right unless the value axis is reversed.
                        bool labelRight;
                        if (bounds.X + bounds.Width / 2f < A_4)
                        {
                            labelRight = false;
                        }
                        else if (value != 0d)
                        {
                            labelRight = true;
                        }
                        else
                        {
                            labelRight = !valueAxis.IsReversed();
                        }

                        object[] entry = new object[4];
                        entry[0] = seriesIndex;
                        entry[1] = index;
                        entry[2] = bounds;
                        entry[3] = labelRight;
                        // Zero-width bars produce no label entry but still feed the series-line
                        // bounds below.
                        if (!zeroWidth)
                        {
                            result.Add(entry);
                        }

                        if (A_2.HasSeriesLines())
                        {
                            connectorBounds.Add(bounds);
                            connectorBounds.Add(labelRight);
                        }
                    }
                }
            }

            TraceConnector(A_0, A_2, ref connectorState, connectorBounds);
        }

        return result;
    }

    /// <summary>
    /// Draws in black only when the label rectangle has some size and lies left of or beyond the
    /// rectangle edges tested below. The first matching case returns, so at most one line set is
    /// drawn.
    /// </summary>
    internal static void DrawLeaderLines(DataPoint A_0, Rectangle A_1, RenderContext A_2)
    {
        RectangleF labelBounds = A_0.GetLabelBounds();

        if (labelBounds.X + labelBounds.Width < A_1.X || labelBounds.Y - labelBounds.Height > A_1.Y)
        {
            if (labelBounds.Width > 0f || labelBounds.Height > 0f)
            {
                Pen pen = new Pen(Color.Black);
                // Starts from the label's top centre and aims at the left-middle of A_1.
                PointF start = new PointF(labelBounds.X + labelBounds.Width / 2f, labelBounds.Y);
                PointF end = new PointF((float)A_1.X, (float)(A_1.Y + A_1.Height / 2));
                // When the label is not at least 3 pixels left of the target, a single straight
                // line runs to A_1's bottom centre. Otherwise an elbow draws a 3-pixel horizontal
                // stub into the left edge plus a line from the label to the stub's start.
                if (end.X - 3f < start.X)
                {
                    end = new PointF((float)(A_1.X + A_1.Width / 2), (float)(A_1.Y + A_1.Height));
                    A_2.DrawLine(pen, start, end);
                }
                else
                {
                    PointF bend = new PointF(end.X - 3f, end.Y);
                    A_2.DrawLine(pen, bend, end);
                    A_2.DrawLine(pen, start, bend);
                }
                return;
            }
        }

        // Reached for labels lying above A_1. The line starts at the label's bottom centre and the
        // straight fallback ends at A_1's top centre.
        if (labelBounds.X + labelBounds.Width < A_1.X || labelBounds.Y + labelBounds.Height < A_1.Y)
        {
            if (labelBounds.Width > 0f || labelBounds.Height > 0f)
            {
                Pen pen2 = new Pen(Color.Black);
                PointF start = new PointF(labelBounds.X + labelBounds.Width / 2f, labelBounds.Y + labelBounds.Height);
                PointF end = new PointF((float)A_1.X, (float)(A_1.Y + A_1.Height / 2));
                if (end.X - 3f < start.X)
                {
                    end = new PointF((float)(A_1.X + A_1.Width / 2), (float)A_1.Y);
                    A_2.DrawLine(pen2, start, end);
                }
                else
                {
                    PointF bend = new PointF(end.X - 3f, end.Y);
                    A_2.DrawLine(pen2, bend, end);
                    A_2.DrawLine(pen2, start, bend);
                }
            }
        }
    }

    /// <summary>
    /// A_2 is the baseline position passed on to drawing, A_3 the value the bar lengths are
    /// measured from, and A_4 the number of category rows. If A_4 is 0 no rows are drawn, though
    /// labels are still drawn from the empty list.
    /// </summary>
    internal static void BuildBarRows(RenderContext A_0, Worksheet3 A_1, float A_2, double A_3, int A_4)
    {
        SeriesList seriesList = A_1.GetSeries();
        int seriesCount = seriesList.Count;
        AxisScale valueAxis = A_1.GetValueAxis();
        AxisScale categoryAxis = A_1.GetCategoryAxis();

        // With no category-axis alignment, label placement is left entirely to PlaceLabels and no
        // bars are built here.
        if (categoryAxis.GetAlignment() == Alignment3.None)
        {
            PlaceLabels(A_0, A_1, A_2, A_3);
            return;
        }

        ArrayList labelPoints = new ArrayList();
        float rowHeight = A_1.GetPlotArea().GetHeight() / A_4;
        float barThickness = A_1.GetPlotArea().GetBarThickness(true, A_4, seriesCount);
        float depth = A_1.GetPlotArea().GetDepth();
        // Gap width is a percentage of one bar's thickness, and half of it is placed before the
        // first bar in each row.
        float gap = barThickness * A_1.GetGapWidth() / 100f;

        for (int row = 0; row < A_4; row++)
        {
            ArrayList series = seriesList.GetAllSeries();
            // A reversed category axis reverses both the series order within a row and the point
            // index (row r uses point A_4-1-r), so the top and bottom swap.
            if (categoryAxis.IsReversed())
            {
                series.Reverse();
            }

            for (int i = 0; i < series.Count; i++)
            {
                DataSeries dataSeries = (DataSeries)series[i];
                int seriesIndex = dataSeries.GetIndex();
                float offset = i * barThickness;
                float position = rowHeight * row + gap / 2f + offset;
                // Positions are measured upward from the plot bottom. Example: rowHeight 100, row
                // 1, gap 20, second bar of thickness 30 gives bottom - (100 + 10 + 30).
                position = A_1.GetPlotArea().GetBottom() - position;
                CellList2 points = dataSeries.GetPoints();
                int pointIndex = row;
                if (categoryAxis.IsReversed())
                {
                    pointIndex = A_4 - 1 - pointIndex;
                }

                DataPoint point = points.GetPoint(pointIndex);
                // Missing or empty points leave their slot blank but keep the offsets of the other
                // series unchanged.
                if (point == null || point.IsEmpty())
                {
                    continue;
                }

                double scaled = valueAxis.ScaleValue(point.GetValue());
                // Length is the scaled value's distance from A_3 as a fraction of the axis span
                // times the plot width. Example: 50 from 0 on a span of 100 with width 400 gives
                // 200; a reversed value axis negates it.
                float length = (float)(scaled - A_3) / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * A_1.GetPlotArea().GetWidth();
                if (valueAxis.IsReversed())
                {
                    length = -length;
                }

                RenderStates(A_0, point, A_1, position, barThickness, depth, A_2, length, double.NaN);
                PointF labelPoint = ComputeLabelPoint(A_1, position, barThickness, depth, A_2, length);
                labelPoints.Add(new object[3]
                {
                    seriesIndex,
                    pointIndex,
                    labelPoint
                });
            }
        }

        // Labels are drawn only after every bar, so no later bar is painted over them.
        DrawLabels(A_0, A_1, labelPoints);
    }
}

/*
 * Computes the rectangles for horizontal bars on a category axis, in two separate ways.
 * BuildRowSlots splits the bounds height into category slots and gives each series a row inside a
 * slot. It stacks each value on the earlier matching series of the same sign and sizes bars as a
 * share of the absolute total for that category. It also places error bars, clips each bar to the
 * bounds, returns slot records, and passes connector points to DrawConnector once per category.
 * LayoutSeries sends date category axes to PlaceFirstPass. Otherwise it sizes one bar per series
 * per category, calls ProcessSegment and ComputeLabelPosition for each, and hands the collected
 * label blocks to DrawBlocks at the end.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct BarLayout
{
    private static ArrayList BuildRowSlots(LayoutContext context, DataSource source, ChartSeries2 series, Rectangle bounds, float origin)
    {
        // The orientation decides whether the primary or the secondary axes, group count and
        // category list are used for the rest of the method.
        Orientation orientation = series.GetOrientation();
        Cell2 kind = Cell2.Bar;
        ChartBuilder collection = source.GetSeries();

        Axis2 categoryAxis;
        Axis2 valueAxis;
        int groupCount;
        ArrayList categories;

        if (orientation == Orientation.Primary)
        {
            categoryAxis = source.GetCategoryAxis();
            valueAxis = source.GetValueAxis();
            groupCount = collection.CountGroups(Orientation.Primary, kind);
            categories = ColumnCollector.Collect(source.GetSeries().GetPrimaryCategories(), source.GetUnitMode());
        }
        else
        {
            categoryAxis = source.GetSecondaryCategoryAxis();
            valueAxis = source.GetSecondaryValueAxis();
            groupCount = collection.CountGroups(Orientation.Secondary, kind);
            categories = ColumnCollector.Collect(source.GetSeries().GetSecondaryCategories(), source.GetUnitMode());
        }

        // Overlap and gap width are percentages turned into fractions, so an overlap of 100
        // becomes 1 and a gap of 150 becomes 1.5.
        float overlap = series.GetOverlap() / 100f;
        float gap = series.GetGapWidth() / 100f;
        ArrayList slots = new ArrayList();
        int categoryCount = categories.Count;
        Cursor cursor = categoryAxis.GetCursor();
        int minimum = (int)categoryAxis.GetMinimum();
        int maximum = (int)categoryAxis.GetMaximum();

        int slotCount;
        // Between-tick placement, or a shifted source, needs one more slot than the axis span.
        // On-tick placement uses the span itself, raised from 0 to 1 so the slot height below
        // never divides by zero.
        if (categoryAxis.CrossesBetween() || source.IsShifted())
        {
            slotCount = LayoutMath.Span(cursor, maximum, minimum, source.GetUnitMode()) + 1;
        }
        else
        {
            slotCount = LayoutMath.Span(cursor, maximum, minimum, source.GetUnitMode());
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }

        // For example, a height of 300 with 3 slots gives each slot 100.
        double slotHeight = (double)bounds.Height / (double)slotCount;
        ArrayList connectors = new ArrayList();

        for (int pointIndex = 0; pointIndex < categoryCount; pointIndex++)
        {
            DataPoint point = series.GetPoints().GetPoint(pointIndex);
            // With a slot of 100, two groups, no overlap and a gap of 1.5, the bar height is 100 /
            // (2 - 0 + 1.5) ≈ 28.6. A full overlap reduces this to 100 / (1 + gap) whatever the
            // group count.
            float barHeight = (float)(slotHeight / (groupCount - overlap * (groupCount - 1) + gap));
            float overlapHeight = barHeight * overlap;
            float gapHeight = barHeight * gap;
            // The category is parsed as an integer and aligned to the axis cursor. Its span from
            // the axis minimum is then the index of its slot.
            int category = int.Parse(categories[pointIndex].ToString());
            category = LayoutMath.Align(cursor, category, source.GetUnitMode());
            int categoryOffset = LayoutMath.Span(cursor, category, minimum, source.GetUnitMode());
            float slotOffset = (float)(slotHeight * categoryOffset);

            // When bars sit on the ticks, the slot is moved back half a slot so the bar centers on
            // its tick.
            if (!categoryAxis.CrossesBetween() && !source.IsShifted())
            {
                slotOffset -= (float)(slotHeight / 2d);
            }

            float top;
            // A reversed axis counts down from the top of the bounds. Otherwise the bar height is
            // also subtracted, so that top still holds the upper edge of a row counted up from the
            // bottom.
            if (categoryAxis.IsReversed())
            {
                top = (float)(bounds.Y + slotOffset + gapHeight / 2f);
            }
            else
            {
                top = bounds.Y + bounds.Height - barHeight - slotOffset - gapHeight / 2f;
            }

            // The position is this series' rank among series of the same orientation and kind. If
            // it is not found, the whole method returns an empty list and drops any slots already
            // built.
            IList matching = collection.GetMatching(orientation, new Cell2[] { kind });
            int position = collection.IndexOf(series, orientation, new Cell2[] { kind });
            if (position == -1)
            {
                return new ArrayList();
            }

            int seriesIndex = series.GetIndex();
            // Each earlier series moves this bar by the bar height minus the overlap, so with a
            // full overlap every series shares one row.
            if (categoryAxis.IsReversed())
            {
                top += position * (barHeight - overlapHeight);
            }
            else
            {
                top -= position * (barHeight - overlapHeight);
            }

            ArrayList connectorPoints = new ArrayList();
            if (point != null)
            {
                double value = point.GetValue();
                double stacked = value;
                double total = 0d;

                // Stacked adds this value to the earlier series' values of the same sign. For
                // example, earlier values 10 and 20 with a current value of 30 give 60.
                if (value >= 0d)
                {
                    for (int previousIndex = 0; previousIndex < position; previousIndex++)
                    {
                        DataPoint previous = ((ChartSeries2)matching[previousIndex]).GetPoints().GetPoint(pointIndex);
                        if (previous != null)
                        {
                            double previousValue = previous.GetValue();
                            if (previousValue > 0d)
                            {
                                stacked += previousValue;
                            }
                        }
                    }
                }
                else
                {
                    for (int previousIndex = 0; previousIndex < position; previousIndex++)
                    {
                        DataPoint previous = ((ChartSeries2)matching[previousIndex]).GetPoints().GetPoint(pointIndex);
                        if (previous != null)
                        {
                            double previousValue = previous.GetValue();
                            if (previousValue <= 0d)
                            {
                                stacked += previousValue;
                            }
                        }
                    }
                }

                // The total is the sum of absolute values over all matching series at this point,
                // the current one included.
                for (int otherIndex = 0; otherIndex < matching.Count; otherIndex++)
                {
                    DataPoint other = ((ChartSeries2)matching[otherIndex]).GetPoints().GetPoint(pointIndex);
                    if (other != null)
                    {
                        double otherValue = other.GetValue();
                        total += Math.Abs(otherValue);
                    }
                }

                // A zero total skips the rest of this category, including the DrawConnector call
                // at the end of the loop.
                if (total == 0d)
                {
                    continue;
                }

                // Both lengths are percentages of the total, mapped through the axis range to
                // pixels. With value 30, stacked 60, total 60, an axis from 0 to 100 and a width
                // of 400, this gives a width of 200 and a left of 400, the far end of the stack.
                float width = (float)Math.Abs(value) * 100f / (float)total / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Width;
                float left = (float)Math.Abs(stacked) * 100f / (float)total / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Width;
                bool isEmpty = false;
                if (width == 0f)
                {
                    isEmpty = true;
                }

                ErrorBars errorBars = series.GetErrorBars();
                // The error-bar anchor starts at the origin, at the bar's vertical center.
                PointF anchor = new PointF(origin, top + barHeight / 2f);
                double plus = 0d;
                double minus = 0d;
                float plusLength = 0f;
                float minusLength = 0f;

                if (errorBars != null)
                {
                    switch (errorBars.GetValueType())
                    {
                        // Custom values are read per point, and a missing index counts as 0. If a
                        // conversion fails, errorValue keeps its earlier content, so a failed
                        // minus read repeats the plus amount.
                        case FillMode.Custom:
                            double errorValue = 0d;
                            try
                            {
                                errorValue = errorBars.GetPlusValues().Count <= pointIndex ? 0d : Convert.ToDouble(errorBars.GetPlusValues()[pointIndex]);
                            }
                            catch (Exception ex)
                            {
                                ErrorLog.Write(ex);
                            }
                            plus = errorValue;
                            try
                            {
                                errorValue = errorBars.GetMinusValues().Count <= pointIndex ? 0d : Convert.ToDouble(errorBars.GetMinusValues()[pointIndex]);
                            }
                            catch (Exception ex)
                            {
                                ErrorLog.Write(ex);
                            }
                            minus = errorValue;
                            break;
                        case FillMode.Fixed:
                            plus = errorBars.GetValue();
                            minus = plus;
                            break;
                        case FillMode.Percentage:
                            // The percentage type takes its percent of the bar's absolute value,
                            // the same amount in both directions.
                            plus = errorBars.GetValue() * Math.Abs(value) / 100d;
                            minus = plus;
                            break;
                    }

                    // The error amounts go through the same percent-of-total and axis-range
                    // scaling as the bar, so their pixel lengths match its scale.
                    minus = total != 0d ? minus * 100d / total : 0d;
                    plus = total != 0d ? plus * 100d / total : 0d;
                    plusLength = (float)plus / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Width;
                    minusLength = (float)minus / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Width;

                    // The anchor moves to the far end of the stack. The direction depends on the
                    // sign of the value and on axis reversal.
                    if (valueAxis.IsReversed())
                    {
                        if (value < 0d)
                        {
                            anchor.X += left;
                        }
                        else
                        {
                            anchor.X -= left;
                        }
                    }
                    else
                    {
                        if (value < 0d)
                        {
                            anchor.X -= left;
                        }
                        else
                        {
                            anchor.X += left;
                        }
                    }

                    errorBars.Place(anchor, plusLength, minusLength);
                }

                // Left turns from the stack's end offset into the rectangle's left edge. For a
                // positive value on a normal axis, the bar ends at origin + left, so it starts one
                // width earlier.
                if (valueAxis.IsReversed())
                {
                    left = value >= 0d ? origin - left : origin + left - width;
                }
                else
                {
                    left = value >= 0d ? origin + left - width : origin - left;
                }

                RectangleF rect = new RectangleF(left, top, width, barHeight);
                // The bar is clipped vertically to the bounds, with a 1-pixel allowance at the
                // bottom.
                if (rect.Y < bounds.Y)
                {
                    rect.Height -= bounds.Y - rect.Y;
                    rect.Y = bounds.Y;
                }
                if (rect.Bottom > bounds.Bottom + 1)
                {
                    rect.Height -= rect.Bottom - bounds.Bottom;
                }

                // Only bars that overlap the bounds horizontally are clipped further and kept.
                if (rect.Right >= bounds.X && rect.Left <= bounds.Right)
                {
                    if (rect.X < bounds.X)
                    {
                        rect.Width -= bounds.X - rect.X;
                        rect.X = bounds.X;
                    }
                    else if (rect.Right > bounds.Right)
                    {
                        rect.Width -= rect.Right - bounds.Right;
                    }

                    // Bars clipped below about a third of their height are dropped. For example,
                    // with a bar height of 28, the clipped height must be at least 8.
                    if (rect.Height + 1f >= (barHeight - 1f) / 3f)
                    {
                        if (!isEmpty)
                        {
                            ApplyBorderInset(context, point, rect, origin, valueAxis);
                        }

                        object[] slot = new object[4];
                        bool towardEnd;
                        // TowardEnd is false when the bar's center lies left of the origin. A zero
                        // value takes its direction from the value axis reversal instead.
                        if (rect.X + rect.Width / 2f < origin)
                        {
                            towardEnd = false;
                        }
                        else if (value != 0d)
                        {
                            towardEnd = true;
                        }
                        else
                        {
                            towardEnd = !valueAxis.IsReversed();
                        }

                        // A slot record is series index, point index, rectangle and direction
                        // flag, in that order.
                        slot[0] = seriesIndex;
                        slot[1] = pointIndex;
                        slot[2] = rect;
                        slot[3] = towardEnd;

                        // Zero-width bars add no slot but still give connector points when series
                        // lines are on.
                        if (!isEmpty)
                        {
                            slots.Add(slot);
                        }

                        if (series.HasSeriesLines())
                        {
                            connectorPoints.Add(rect);
                            connectorPoints.Add(towardEnd);
                        }
                    }
                }
            }

            // Connectors is passed by ref, so it builds up across categories while connectorPoints
            // is new for each category.
            DrawConnector(context, series, ref connectors, connectorPoints);
        }

        return slots;
    }

    internal static void LayoutSeries(LayoutContext context, DataSource source, float origin, double baseValue, int categoryCount)
    {
        ChartBuilder collection = source.GetSeries();
        int seriesCount = collection.Count;
        Axis2 valueAxis = source.GetValueAxis();
        Axis2 categoryAxis = source.GetCategoryAxis();

        // Date category axes skip this layout entirely.
        if (categoryAxis.GetAxisType() == AxisType.Date)
        {
            PlaceFirstPass(context, source, origin, baseValue);
            return;
        }

        ArrayList blocks = new ArrayList();
        float categoryHeight = source.GetPlotArea().GetHeight() / categoryCount;
        float barThickness = source.GetPlotArea().GetBarThickness(true, categoryCount, seriesCount);
        float depth = source.GetPlotArea().GetDepth();
        // The gap is the gap scale taken as a percentage of the bar thickness.
        float gap = barThickness * source.GetGapScale() / 100f;

        for (int category = 0; category < categoryCount; category++)
        {
            ArrayList seriesList = collection.GetAll();
            // On a reversed category axis, the series order within each category is flipped.
            if (categoryAxis.IsReversed())
            {
                seriesList.Reverse();
            }

            for (int seriesPosition = 0; seriesPosition < seriesList.Count; seriesPosition++)
            {
                ChartSeries2 current = (ChartSeries2)seriesList[seriesPosition];
                int seriesIndex = current.GetIndex();
                float offset = seriesPosition * barThickness;
                // The offset is measured up from the plot bottom. For example, a category height
                // of 50, category 2, a gap of 10, series 1 and a thickness of 20 give 100 + 5 + 20
                // = 125, which is then subtracted from the bottom.
                float top = categoryHeight * category + gap / 2f + offset;
                top = source.GetPlotArea().GetBottom() - top;
                CellRow points = current.GetPoints();
                int pointIndex = category;
                if (categoryAxis.IsReversed())
                {
                    // A reversed axis maps category 0 to the last point.
                    pointIndex = categoryCount - 1 - pointIndex;
                }

                DataPoint point = points.GetPoint(pointIndex);
                // Null or empty points produce neither a segment nor a label block.
                if (point == null || point.IsEmpty())
                {
                    continue;
                }

                double scaled = valueAxis.Scale(point.GetValue());
                // The length is the scaled value's distance from the base, as a share of the axis
                // range times the plot width. It is negated on a reversed value axis so the bar
                // grows the other way.
                float length = (float)(scaled - baseValue) / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * source.GetPlotArea().GetWidth();
                if (valueAxis.IsReversed())
                {
                    length = -length;
                }

                ProcessSegment(context, point, source, top, barThickness, depth, origin, length, double.NaN);
                PointF labelPosition = ComputeLabelPosition(source, top, barThickness, depth, origin, length);
                // A block is series index, point index and label position. All blocks are drawn
                // together after every category is laid out.
                object[] block = new object[3];
                block[0] = seriesIndex;
                block[1] = pointIndex;
                block[2] = labelPosition;
                blocks.Add(block);
            }
        }

        DrawBlocks(context, source, blocks);
    }
}

/*
 * Lays out horizontal bars for one series against a date-style category axis and returns one entry
 * per drawn point. The series' axis kind selects the primary or secondary category and value axes,
 * the bar-series count and the category list. The plot height is cut into one slot per period, and
 * each bar is placed in its slot by the series' position, overlap and gap width. Bar width comes
 * from the point value relative to the base value, error-bar vertices are added along the way, and
 * rectangles are clipped to the bounds. Each entry holds the series index, point index, rectangle
 * and label side.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial class LabelLayout2
{
    private static ArrayList LayoutSeriesRows(RenderContext context, PrintLayout layout, ChartSeries2 series,
        Rectangle bounds, float origin, double baseValue)
    {
        ArrowType2 axisKind = series.GetAxisKind();
        EntryCollection2 entries = layout.GetPageList();

        AnimationEffect6 categoryAxis;
        AnimationEffect6 valueAxis;
        int barCount;
        ArrayList categories;
        if (axisKind == ArrowType2.Primary)
        {
            categoryAxis = layout.GetPageOneView();
            valueAxis = layout.GetPageThreeView();
            barCount = entries.CountOfKindAndTag(ArrowType2.Primary, SymbolSet.Bar);
            categories = LabelFormatter.ConvertCategories(layout.GetPageList().PrimaryItems(), layout.IsModifiedFlag());
        }
        else
        {
            categoryAxis = layout.GetPageTwoView();
            valueAxis = layout.GetPageFourView();
            barCount = entries.CountOfKindAndTag(ArrowType2.Secondary, SymbolSet.Bar);
            categories = LabelFormatter.ConvertCategories(layout.GetPageList().SecondaryItems(), layout.IsModifiedFlag());
        }

        // When the value axis reports IsRunning, the axis ends and the base value all go through
        // ComputeLog, so the width arithmetic below works in one consistent scale.
        double maxValue = valueAxis.IsRunning()
            ? valueAxis.ComputeLog(valueAxis.StartOffset())
            : valueAxis.StartOffset();
        double minValue = valueAxis.IsRunning()
            ? valueAxis.ComputeLog(valueAxis.MoveDistance())
            : valueAxis.MoveDistance();
        if (valueAxis.IsRunning())
        {
            baseValue = valueAxis.ComputeLog(baseValue);
        }

        // Overlap and gap width are stored as percentages, so 50 becomes 0.5.
        float overlap = series.GetOverlap() / 100f;
        float gapWidth = series.GetGapWidth() / 100f;
        ArrayList result = new ArrayList();
        int count = categories.Count;
        CropMode unit = categoryAxis.Easing();
        int minDate = (int)categoryAxis.MoveDistance();
        int maxDate = (int)categoryAxis.StartOffset();

        int slotCount;
        // Between-tick or modified layouts give each period its own slot, so min 0 and max 4 in
        // period units yield 5 slots; otherwise there are 4 slots and bars sit on the boundaries.
        // A zero span is forced to 1 so the division below stays finite.
        if (categoryAxis.IsBetweenTicks() || layout.IsModified())
        {
            slotCount = AutoFitLayout.DiffInPeriodUnits(unit, maxDate, minDate, layout.IsModifiedFlag()) + 1;
        }
        else
        {
            slotCount = AutoFitLayout.DiffInPeriodUnits(unit, maxDate, minDate, layout.IsModifiedFlag());
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }

        double slotHeight = (double)bounds.Height / (double)slotCount;
        for (int index = 0; index < count; index++)
        {
            AnimationSequence2 point = series.GetDataPoints().GetItem(index);
            // The slot holds barCount bars minus their overlaps plus one gap: with slotHeight 100,
            // two bars, overlap 0 and gap 1.5, the divisor is 3.5 and each bar is about 28.57
            // high.
            float barHeight = (float)(slotHeight / (barCount - overlap * (barCount - 1) + gapWidth));
            float overlapHeight = barHeight * overlap;
            float gapHeight = barHeight * gapWidth;
            // Category values are parsed as integers and snapped to the start of their period
            // before their slot number is counted from minDate.
            int date = int.Parse(categories[index].ToString());
            date = AutoFitLayout.NormalizeToPeriodStart(unit, date, layout.IsModifiedFlag());
            int slot = AutoFitLayout.DiffInPeriodUnits(unit, date, minDate, layout.IsModifiedFlag());
            float slotOffset = (float)(slotHeight * slot);
            if (!categoryAxis.IsBetweenTicks() && !layout.IsModified())
            {
                // Without between-tick placement, slots are centered on tick marks, so the offset
                // moves back by half a slot.
                slotOffset -= (float)(slotHeight / 2d);
            }

            float top;
            // A looping category axis stacks slots downward from the top edge; otherwise they are
            // stacked upward from the bottom.
            if (categoryAxis.IsLooping())
            {
                top = bounds.Y + slotOffset + gapHeight / 2f;
            }
            else
            {
                top = bounds.Y + bounds.Height - barHeight - slotOffset - gapHeight / 2f;
            }

            // A series not found among this axis' bar series gives an empty list, and any entries
            // already built are dropped.
            int seriesPosition = entries.IndexOfSelected(series, axisKind, new SymbolSet[] { SymbolSet.Bar });
            if (seriesPosition == -1)
            {
                return new ArrayList();
            }

            int seriesIndex = series.GetSeriesIndex();
            if (categoryAxis.IsLooping())
            {
                top += seriesPosition * (barHeight - overlapHeight);
            }
            else
            {
                top -= seriesPosition * (barHeight - overlapHeight);
            }

            // Empty points still advance the index but produce no entry.
            if (point == null || point.IsEmpty())
            {
                continue;
            }

            double value = point.Offset();
            // Width is negative when the value exceeds the base: base 0, value 50, range 0..100
            // and width 400 give -200.
            float width = (float)(baseValue - value) / (float)(maxValue - minValue) * bounds.Width;
            bool isZero = false;
            if (width == 0f)
            {
                isZero = true;
            }

            float left = origin;
            ShapeNode errorBars = series.GetErrorBars();
            PointF anchor = new PointF(origin, top + barHeight / 2f);
            double plus = 0d;
            double minus = 0d;
            float plusLength = 0f;
            float minusLength = 0f;
            if (errorBars != null)
            {
                switch (errorBars.GetStyleMode())
                {
                    case LabelMode.Custom:
                        double amount = 0d;
                        try
                        {
                            // A missing custom amount counts as 0. If a conversion throws, amount
                            // keeps its earlier value, so a failed minus reuses the plus amount.
                            amount = errorBars.GetPrimaryItems().Count <= index
                                ? 0d
                                : Convert.ToDouble(errorBars.GetPrimaryItems()[index]);
                        }
                        catch (Exception ex)
                        {
                            GraphicsUtils.LogException(ex);
                        }

                        plus = amount;
                        try
                        {
                            amount = errorBars.GetSecondaryItems().Count <= index
                                ? 0d
                                : Convert.ToDouble(errorBars.GetSecondaryItems()[index]);
                        }
                        catch (Exception ex)
                        {
                            GraphicsUtils.LogException(ex);
                        }

                        minus = amount;
                        break;
                    case LabelMode.FixedValue:
                        plus = errorBars.GetScale();
                        minus = plus;
                        break;
                    case LabelMode.Percentage:
                        // Percentage error uses the value's magnitude: scale 10 and value -50 give
                        // 5 each way.
                        plus = errorBars.GetScale() * Math.Abs(value) / 100d;
                        minus = plus;
                        break;
                }

                // Error amounts are scaled to pixels exactly as the bar width is.
                plusLength = (float)plus / (float)(maxValue - minValue) * bounds.Width;
                minusLength = (float)minus / (float)(maxValue - minValue) * bounds.Width;
                if (valueAxis.IsLooping())
                {
                    // The anchor moves to the bar's far end. With width -200 on a non-looping
                    // axis, it sits 200 pixels right of the origin.
                    anchor.X += width;
                }
                else
                {
                    anchor.X -= width;
                }

                errorBars.AddVertex(anchor, plusLength, minusLength);
            }

            // Negative width is made positive. On a looping axis the bar then grows left of the
            // origin; otherwise it starts at the origin, while positive widths grow leftward.
            if (valueAxis.IsLooping())
            {
                if (width < 0f)
                {
                    width = -width;
                    left -= width;
                }
            }
            else
            {
                if (width < 0f)
                {
                    width = -width;
                }
                else
                {
                    left -= width;
                }
            }

            // One extra pixel is added to the width, so zero-value bars remain one pixel wide.
            RectangleF rect = new RectangleF(left, top, width + 1f, barHeight);
            if (rect.Y < bounds.Y)
            {
                rect.Height -= bounds.Y - rect.Y;
                rect.Y = bounds.Y;
            }

            // A one-pixel overshoot below the bottom is tolerated before trimming.
            if (rect.Bottom > bounds.Bottom + 1)
            {
                rect.Height -= rect.Bottom - bounds.Bottom;
            }

            // Bars lying wholly outside the horizontal bounds are skipped; bars that only partly
            // cross are clipped.
            if (rect.Right < bounds.X || rect.Left > bounds.Right)
            {
                continue;
            }

            if (rect.X < bounds.X)
            {
                rect.Width -= bounds.X - rect.X;
                rect.X = bounds.X;
            }
            else if (rect.Right > bounds.Right)
            {
                rect.Width -= rect.Right - bounds.Right;
            }

            // Bars clipped vertically to under about a third of their height are dropped: for
            // barHeight 28.57 the limit is 9.19, so heights below 8.19 go.
            if (rect.Height + 1f < (barHeight - 1f) / 3f)
            {
                continue;
            }

            if (!isZero)
            {
                ApplyInsetBounds(context, point, rect, origin, valueAxis);
            }

            object[] entry = new object[4];
            bool labelOnRight;
            // Bars starting left of the origin put labels on the left; nonzero values otherwise
            // put them on the right. Zero values follow the value axis direction.
            if (rect.X < origin)
            {
                labelOnRight = false;
            }
            else if (value != 0d)
            {
                labelOnRight = true;
            }
            else
            {
                labelOnRight = !valueAxis.IsLooping();
            }

            entry[0] = seriesIndex;
            entry[1] = index;
            entry[2] = rect;
            entry[3] = labelOnRight;
            result.Add(entry);
        }

        return result;
    }
}

/*
 * Computes the rectangles for the column points of one chart series inside a plot area and fits a
 * data label's text frame and border to a rectangle. LayoutBars chooses the primary or secondary
 * axes from the series' axis group and hands date category axes to ComputeColumnBounds. Otherwise
 * it splits the plot width into category slots, places this series' column inside each slot using
 * the group's overlap and gap width, and turns values into pixel heights from the axis range.
 * Along the way it records error bars on the series, clips each rectangle to the plot area and
 * returns one entry per drawn point.
 */
using System;
using System.Collections;
using System.Drawing;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

internal partial struct ChartLayout2
{
    internal static ArrayList LayoutBars(RenderContext3 context, ChartSeries2 series, Rectangle plotArea, float baseline, double origin, int pointCount)
    {
        ChartModel model = series.GetModel();
        ChartBuilder builder = model.GetBuilder();
        AxisGroup axisGroup = series.GetAxisGroup();

        AxisScale2 categoryAxis;
        AxisScale2 valueAxis;
        int columnCount;
        if (axisGroup == AxisGroup.Primary)
        {
            categoryAxis = model.GetCategoryAxis();
            valueAxis = model.GetValueAxis();
            columnCount = builder.GetColumnCount(AxisGroup.Primary);
        }
        else
        {
            categoryAxis = model.GetSecondaryCategoryAxis();
            valueAxis = model.GetSecondaryValueAxis();
            columnCount = builder.GetColumnCount(AxisGroup.Secondary);
        }

        // A date category axis is laid out by ComputeColumnBounds, and its result is returned
        // without any of the steps below.
        if (categoryAxis.GetLabelPosition() == LabelPosition.Date)
        {
            return ComputeColumnBounds(context, series, plotArea, baseline, origin);
        }

        // On a logarithmic axis the range and the origin are all converted with ToLogScale, so
        // heights below are measured in log units.
        double maximum = valueAxis.IsLogarithmic() ? valueAxis.ToLogScale(valueAxis.GetMaximum()) : valueAxis.GetMaximum();
        double minimum = valueAxis.IsLogarithmic() ? valueAxis.ToLogScale(valueAxis.GetMinimum()) : valueAxis.GetMinimum();
        origin = valueAxis.IsLogarithmic() ? valueAxis.ToLogScale(origin) : origin;

        // Without a group format, columns have no overlap and a gap of 1.5 column widths; the
        // stored values are percentages, so 100 becomes 1.
        float overlap = 0f;
        float gapWidth = 1.5f;
        ChartSeries2 groupFormat = model.GetBuilder().GetGroupFormat(axisGroup);
        if (groupFormat != null)
        {
            overlap = groupFormat.GetOverlap() / 100f;
            gapWidth = groupFormat.GetGapWidth() / 100f;
        }

        ArrayList result = new ArrayList();
        int slotCount;
        // When points sit on tick marks rather than between them, n points span n - 1 slots, with
        // at least one slot; the half-slot shift further down centres each column on its tick.
        if (categoryAxis.IsBetweenCategories() || model.IsColumnLayout())
        {
            slotCount = pointCount;
        }
        else
        {
            slotCount = pointCount - 1;
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }

        // For example, a plot 400 pixels wide with 4 slots gives slots 100 pixels wide.
        double slotWidth = (double)plotArea.Width / (double)slotCount;
        int columnIndex = builder.GetColumnIndex(series, axisGroup, new ChartType_Chart[] { ChartType_Chart.Column });
        // A series that is not found among the column series gets an empty list.
        if (columnIndex == -1)
        {
            return result;
        }

        int seriesIndex = series.GetIndex();
        DataPointCollection2 points = series.GetPoints();
        double mean = 0d;
        int averagedCount = 0;
        // Empty and hidden points are left out of the sum and the divisor.
        for (int i = 0; i < pointCount; i++)
        {
            DataPoint current = points.GetPoint(i);
            if (current != null && !current.IsEmpty() && !current.IsHidden())
            {
                mean += current.GetValue();
                averagedCount++;
            }
        }
        if (averagedCount > 0)
        {
            mean /= averagedCount;
        }

        for (int index = 0; index < points.Count; index++)
        {
            DataPoint point = points.GetPoint(index);
            // Each slot holds columnCount columns plus one gap, with overlapping parts counted
            // once. With a 100-pixel slot, 2 columns, no overlap and gap 1.5, a column is 100 /
            // 3.5 ≈ 28.6 pixels wide, the gap ≈ 42.9, and column index 1 starts at 21.4 + 28.6 =
            // 50 pixels into the slot.
            float columnWidth = (float)slotWidth / (columnCount - overlap * (columnCount - 1) + gapWidth);
            float overlapWidth = columnWidth * overlap;
            float gap = columnWidth * gapWidth;
            float shift = columnIndex * (columnWidth - overlapWidth);
            float left = (float)slotWidth * index + gap / 2f + shift;
            if (!categoryAxis.IsBetweenCategories() && !model.IsColumnLayout())
            {
                left -= (float)(slotWidth / 2d);
            }
            if (categoryAxis.IsReversed())
            {
                // On a reversed category axis the offset is measured back from the right edge of
                // the plot area.
                left = plotArea.X + plotArea.Width - left - columnWidth;
            }
            else
            {
                left = plotArea.X + left;
            }

            // The position is worked out before this check, and empty or missing points add no
            // entry.
            if (point == null || point.IsEmpty())
            {
                continue;
            }

            double value = point.GetValue();
            // Height is signed: with origin 0, value 50, range 0 to 100 and a plot 200 pixels
            // high, height is (0 - 50) / 100 * 200 = -100, meaning the column rises 100 pixels
            // above the baseline.
            float height = (float)(origin - value) / (float)(maximum - minimum) * plotArea.Height;
            bool isZero = false;
            if (height == 0f)
            {
                isZero = true;
            }

            SeriesFormat errorBars = series.GetErrorBars();
            PointF anchor = new PointF(left + columnWidth / 2f, baseline);
            float plus = 0f;
            float minus = 0f;
            if (errorBars != null)
            {
                // Pixels per tick step. With a plot 200 pixels high and 5 ticks this is 50, so a
                // custom amount of 10 on a major unit of 20 gives 50 * 10 / 20 = 25 pixels.
                double tickInterval = valueAxis.TickValues.Count > 1 ? (double)plotArea.Height / (valueAxis.TickValues.Count - 1) : 0d;
                switch (errorBars.GetErrorBarType())
                {
                    case TabStop.Custom:
                        double amount = 0d;
                        try
                        {
                            amount = errorBars.GetPlusValues().Count > index ? Convert.ToDouble(errorBars.GetPlusValues()[index]) : 0d;
                        }
                        catch (Exception ex)
                        {
                            ErrorLogger.Log(ex);
                        }
                        double plusOffset = tickInterval * (amount / valueAxis.GetMajorUnit());
                        // float.TryParse leaves zero in its out value when the text does not
                        // parse.
                        float.TryParse(plusOffset.ToString(), out plus);
                        try
                        {
                            amount = errorBars.GetMinusValues().Count <= index ? 0d : Convert.ToDouble(errorBars.GetMinusValues()[index]);
                        }
                        catch (Exception ex)
                        {
                            ErrorLogger.Log(ex);
                        }
                        double minusOffset = tickInterval * (amount / valueAxis.GetMajorUnit());
                        float.TryParse(minusOffset.ToString(), out minus);
                        break;
                    case TabStop.FixedValue:
                        double fixedOffset = tickInterval * (errorBars.GetValue() / valueAxis.GetMajorUnit());
                        float.TryParse(fixedOffset.ToString(), out plus);
                        minus = plus;
                        break;
                    case TabStop.Percentage:
                        double percentOffset = tickInterval * (value / valueAxis.GetMajorUnit() * (errorBars.GetValue() / 100d));
                        float.TryParse(percentOffset.ToString(), out plus);
                        minus = plus;
                        break;
                    case TabStop.StandardDeviation:
                        double deviationOffset = tickInterval * errorBars.GetValue();
                        float.TryParse(deviationOffset.ToString(), out plus);
                        minus = plus;
                        // For this type the bar is added at the series mean rather than at the
                        // point's top, and the general add below is skipped.
                        float meanY = baseline - (float)((mean - origin) * tickInterval);
                        PointF meanPoint = new PointF(anchor.X, meanY);
                        errorBars.AddErrorBar(meanPoint, plus, minus);
                        break;
                    case TabStop.StandardError:
                        // Plots that are no taller than they are wide get 1.2 tick steps; taller
                        // plots get 0.8.
                        if (plotArea.Height <= plotArea.Width)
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

                if (errorBars.GetErrorBarType() != TabStop.StandardDeviation)
                {
                    if (valueAxis.IsReversed())
                    {
                        anchor.Y -= height;
                    }
                    else
                    {
                        // Adding the signed height moves the anchor from the baseline to the
                        // column's end; for the -100 example the anchor rises 100 pixels.
                        anchor.Y += height;
                    }
                    errorBars.AddErrorBar(anchor, plus, minus);
                }
            }

            // Rectangles need a top edge and a positive height. On a normal axis a negative height
            // grows upward from the baseline; on a reversed axis the sign flips, so negative
            // values hang below the baseline.
            float top = baseline;
            if (valueAxis.IsReversed())
            {
                if (height < 0f)
                {
                    height = -height;
                }
                else
                {
                    top -= height;
                }
            }
            else if (height < 0f)
            {
                height = -height;
                top -= height;
            }

            RectangleF bounds = new RectangleF(left, top, columnWidth, (float)height);
            if (bounds.Y < plotArea.Y)
            {
                bounds.Height -= plotArea.Y - bounds.Y;
                bounds.Y = (float)plotArea.Y;
            }
            // Overhang at the bottom is trimmed only when it is more than one pixel.
            if (bounds.Bottom > plotArea.Bottom + 1)
            {
                bounds.Height -= bounds.Bottom - plotArea.Bottom;
            }
            // Columns that lie wholly left or right of the plot area are dropped.
            if (!(bounds.Right >= plotArea.X) || !(bounds.Left <= plotArea.Right))
            {
                continue;
            }
            if (bounds.X < plotArea.X)
            {
                bounds.Width -= plotArea.X - bounds.X;
                bounds.X = (float)plotArea.X;
            }
            else if (bounds.Right > plotArea.Right)
            {
                bounds.Width -= bounds.Right - plotArea.Right;
            }
            // A column clipped to less than about a third of its width is dropped: for a 28-pixel
            // column the limit is (28 - 1) / 3 = 9, so widths under 8 are skipped.
            if (!(bounds.Width + 1f >= (columnWidth - 1f) / 3f))
            {
                continue;
            }
            // Zero-height columns skip ClipToBounds.
            if (!isZero)
            {
                ClipToBounds(context, point, bounds, baseline, valueAxis, plotArea);
            }

            object[] entry = new object[5];
            bool above;
            // A column whose top is above the baseline counts as above. A zero value follows the
            // axis direction instead, so it counts as above unless the value axis is reversed.
            if (bounds.Y < baseline)
            {
                above = true;
            }
            else if (value != 0d)
            {
                above = false;
            }
            else
            {
                above = !valueAxis.IsReversed();
            }
            // Each entry holds series index, point index, clipped bounds, category axis and the
            // above flag, in that order.
            entry[0] = seriesIndex;
            entry[1] = index;
            entry[2] = bounds;
            entry[3] = categoryAxis;
            entry[4] = above;
            result.Add((object)entry);
        }

        return result;
    }

    private static void FitLabelRect(RenderContext3 context, LabelBounds label, RectangleF rect)
    {
        // The text frame always gets the whole rectangle; the border is sized only when it is
        // visible.
        label.GetTextFrame().SetBounds(rect);
        if (!label.GetBorder().IsVisible())
        {
            return;
        }
        // Half the border width is trimmed only when the rectangle is wider than that. RectangleF
        // is a struct, so these changes affect only the rectangle passed to the border.
        if (rect.Width > label.GetBorder().GetWidth() / 2f)
        {
            rect.Width -= label.GetBorder().GetWidth() / 2f;
        }
        if (rect.Height < 1f)
        {
            rect.Height = 1f;
        }
        label.GetBorder().SetBounds(rect);
    }
}

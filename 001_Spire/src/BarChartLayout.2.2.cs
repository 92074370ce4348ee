/*
 * Lays out the horizontal bars of one bar series and places its data labels, returning one entry
 * per drawn bar. The method chooses the primary or secondary axes and categories from the series'
 * axis group. It divides the plot height into equal category slots and sizes each bar from the
 * overlap, gap width and bar-series count. Each point's value is mapped to a length measured from
 * the crossing value at axisX. The bar rectangle is clipped to bounds, and each kept bar is added
 * as { series index, point index, rectangle, isPositive }.
 */
using System;
using System.Collections;
using System.Drawing;

using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

internal partial struct BarChartLayout
{
    private static ArrayList LayoutBarLabels(RenderContext2 context, ChartModel2 model, ChartSeries3 series, Rectangle bounds, float axisX, double crossValue)
    {
        ChartGrouping axisType = series.GetAxisGroup();
        ChartType_Chart chartType = ChartType_Chart.Bar;
        ChartBuilder chartConvert = model.GetChartBuilder();
        AxisScale categoryAxis;
        AxisScale valAxis;
        int seriesCount;
        ArrayList categorys;
        if (axisType == ChartGrouping.Primary)
        {
            categoryAxis = model.GetPrimaryCategoryAxis();
            valAxis = model.GetPrimaryValueAxis();
            seriesCount = chartConvert.CountSeries(ChartGrouping.Primary, ChartType_Chart.Bar);
            categorys = ChartLayoutHelper2.CollectDescendants(model.GetChartBuilder().GetPrimaryCategories(), model.HasCategoryLevels());
        }
        else
        {
            categoryAxis = model.GetSecondaryCategoryAxis();
            valAxis = model.GetSecondaryValueAxis();
            seriesCount = chartConvert.CountSeries(ChartGrouping.Secondary, ChartType_Chart.Bar);
            categorys = ChartLayoutHelper2.CollectDescendants(model.GetChartBuilder().GetSecondaryCategories(), model.HasCategoryLevels());
        }

        // On a logarithmic value axis, the min, max and crossing value are moved into log space
        // before any length is computed.
        double maxValue = valAxis.IsLogarithmic() ? valAxis.ToLogValue(valAxis.GetMaximum()) : valAxis.GetMaximum();
        double minValue = valAxis.IsLogarithmic() ? valAxis.ToLogValue(valAxis.GetMinimum()) : valAxis.GetMinimum();
        crossValue = valAxis.IsLogarithmic() ? valAxis.ToLogValue(crossValue) : crossValue;
        // Overlap and gap width are percentages, so 100 becomes 1.0.
        float overlap = series.GetOverlap() / 100f;
        float gapWidth = series.GetGapWidth() / 100f;
        ArrayList Lables = new ArrayList();
        int numcate = categorys.Count;
        SeriesRange categoryRange = categoryAxis.GetCategoryRange();
        int minIndex = (int)categoryAxis.GetMinimum();
        int maxIndex = (int)categoryAxis.GetMaximum();

        int slotCount = 0;
        // When categories sit between tick marks, one extra slot is reserved. Otherwise at least
        // one slot is kept, so slotHeight never divides by zero.
        if (categoryAxis.HasOffsetCategories() || model.CrossesBetweenCategories())
        {
            slotCount = AxisLabelLayout.CountCategories(categoryRange, maxIndex, minIndex, model.HasCategoryLevels()) + 1;
        }
        else
        {
            slotCount = AxisLabelLayout.CountCategories(categoryRange, maxIndex, minIndex, model.HasCategoryLevels());
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }

        double slotHeight = (double)bounds.Height / (double)slotCount;
        double average = 0d;
        int averagedCount = 0;
        // This first pass only builds the mean used by LabelPosition2.Averaged labels.
        for (int index = 0; index < numcate; index++)
        {
            DataPoint3 point = series.GetPoints().GetPoint(index);
            if (point != null && !point.IsEmpty())
            {
                average += point.GetValue();
                averagedCount++;
            }
        }
        // Empty and null points are left out of both the sum and the divisor.
        if (averagedCount > 0)
        {
            average /= averagedCount;
        }

        for (int index = 0; index < numcate; index++)
        {
            DataPoint3 point = series.GetPoints().GetPoint(index);
            // Worked example: slotHeight 60, two series, overlap 0 and gap 1.0 give 60 / (2 - 0 +
            // 1) = 20 per bar. The bars share the slot with one bar-width of gap.
            float barHeight = (float)(slotHeight / (seriesCount - overlap * (seriesCount - 1) + gapWidth));
            float overlapHeight = barHeight * overlap;
            float gapHeight = barHeight * gapWidth;
            int categoryIndex = int.Parse(categorys[index].ToString());
            categoryIndex = AxisLabelLayout.MapCategoryIndex(categoryRange, categoryIndex, model.HasCategoryLevels());
            // offsetCount is the number of slots between the axis minimum and this category. The
            // offset is the slot edge, or the slot centre after subtracting half a slot when bars
            // straddle tick marks.
            int offsetCount = AxisLabelLayout.CountCategories(categoryRange, categoryIndex, minIndex, model.HasCategoryLevels());
            float offset = (float)(slotHeight * offsetCount);
            if (!categoryAxis.HasOffsetCategories() && !model.CrossesBetweenCategories())
            {
                offset -= (float)(slotHeight / 2d);
            }

            float top;
            // A reversed category axis counts slots down from the top. Otherwise they count up
            // from the bottom, and barHeight is subtracted so top is the bar's upper edge. Half
            // the gap is added on either side.
            if (categoryAxis.IsReversed())
            {
                top = (float)(bounds.Y + offset + gapHeight / 2f);
            }
            else
            {
                top = bounds.Y + bounds.Height - barHeight - offset - gapHeight / 2f;
            }

            // A series not found among this group's bar series yields an empty list for the whole
            // call, not just for this point.
            int seriesIndex = chartConvert.IndexOfSeries(series, axisType, new ChartType_Chart[] { chartType });
            if (seriesIndex == -1)
            {
                return new ArrayList();
            }
            int seriesOrder = series.GetIndex();
            // Each later series is shifted by one bar less its overlap. The shift goes down when
            // the axis is reversed and up otherwise.
            if (categoryAxis.IsReversed())
            {
                top += seriesIndex * (barHeight - overlapHeight);
            }
            else
            {
                top -= seriesIndex * (barHeight - overlapHeight);
            }

            // Empty or null points are skipped only after their position is computed, so they
            // still hold their slot.
            if (point == null || point.IsEmpty())
            {
                continue;
            }

            double pointValue = point.GetValue();
            // The sign carries the direction. With cross 0, value 50, range 0–100 and width 400,
            // barLength is -200, meaning 200 pixels toward larger values.
            float barLength = (float)(crossValue - pointValue) / (float)(maxValue - minValue) * bounds.Width;
            bool isZeroLength = false;
            if (barLength == 0f)
            {
                isZeroLength = true;
            }

            float left = axisX;
            DataLabel4 label = series.GetDataLabel();
            // The label anchor starts at the axis, vertically centred on the bar, and is moved to
            // the bar's far end below.
            PointF labelPoint = new PointF(axisX, top + barHeight / 2f);
            float labelWidth = 0f;
            float labelHeight = 0f;
            if (label != null)
            {
                // tickInterval is the pixel distance between value-axis ticks. Label sizes below
                // are expressed in major units and converted with it.
                double tickInterval = valAxis.TickValues.Count > 1 ? (double)bounds.Height / (valAxis.TickValues.Count - 1) : 0d;
                switch (label.GetPosition())
                {
                    case LabelPosition2.Custom:
                        double size = 0d;
                        // Missing or unreadable custom width and height entries are logged and do
                        // not stop the layout.
                        try
                        {
                            size = label.GetWidthValues().Count <= index ? 0d : Convert.ToDouble(label.GetWidthValues()[index]);
                        }
                        catch (Exception ex)
                        {
                            ErrorLogger.Log(ex);
                        }
                        double customWidth = tickInterval * (size / valAxis.GetMajorUnit());
                        // If TryParse fails, labelWidth is set to 0, so the label gets no size.
                        float.TryParse(customWidth.ToString(), out labelWidth);
                        try
                        {
                            size = label.GetHeightValues().Count <= index ? 0d : Convert.ToDouble(label.GetHeightValues()[index]);
                        }
                        catch (Exception ex)
                        {
                            ErrorLogger.Log(ex);
                        }
                        double customHeight = tickInterval * (size / valAxis.GetMajorUnit());
                        float.TryParse(customHeight.ToString(), out labelHeight);
                        break;
                    case LabelPosition2.Fixed:
                        double fixedSize = tickInterval * (label.GetScale() / valAxis.GetMajorUnit());
                        float.TryParse(fixedSize.ToString(), out labelWidth);
                        labelHeight = labelWidth;
                        break;
                    case LabelPosition2.Proportional:
                        double proportionalSize = tickInterval * (point.GetValue() / valAxis.GetMajorUnit() * (label.GetScale() / 100d));
                        float.TryParse(proportionalSize.ToString(), out labelWidth);
                        labelHeight = labelWidth;
                        break;
                    case LabelPosition2.Averaged:
                        double averageSize = tickInterval * (average * label.GetScale() / valAxis.GetMajorUnit());
                        float.TryParse(averageSize.ToString(), out labelWidth);
                        labelHeight = labelWidth;
                        // Averaged labels are placed here at a y derived from the series mean.
                        // They are excluded from the generic move and Place call that follow.
                        float averageY = (float)(average / (maxValue - minValue) * bounds.Height) - bounds.Y / numcate;
                        if (valAxis.IsReversed())
                        {
                            labelPoint.X += barLength;
                        }
                        else
                        {
                            labelPoint.X -= barLength;
                        }
                        label.Place(new PointF(labelPoint.X, averageY), labelWidth, labelHeight);
                        break;
                    case LabelPosition2.Auto:
                        // Auto labels are 1.2 tick intervals wide when the plot is wider than
                        // tall, and 0.8 otherwise.
                        if (bounds.Height <= bounds.Width)
                        {
                            labelWidth = (float)(tickInterval * 1.2);
                        }
                        else
                        {
                            labelWidth = (float)(tickInterval * 0.8);
                        }
                        labelHeight = labelWidth;
                        break;
                }

                if (label.GetPosition() != LabelPosition2.Averaged)
                {
                    // Moving by -barLength, before its sign is dropped, puts the anchor at the
                    // bar's value end. In the example above it moves 200 to the right.
                    if (valAxis.IsReversed())
                    {
                        labelPoint.X += barLength;
                    }
                    else
                    {
                        labelPoint.X -= barLength;
                    }
                }
            }

            if (label != null && label.GetPosition() != LabelPosition2.Averaged)
            {
                label.Place(labelPoint, labelWidth, labelHeight);
            }

            // The signed length becomes a positive width. On an unreversed axis, a negative length
            // means the bar grows right from axisX, and a positive one means it starts barLength
            // to the left. A reversed axis mirrors this.
            if (valAxis.IsReversed())
            {
                if (barLength < 0f)
                {
                    barLength = -barLength;
                    left -= barLength;
                }
            }
            else if (barLength < 0f)
            {
                barLength = -barLength;
            }
            else
            {
                left -= barLength;
            }

            // One pixel is added to the width, so even a zero-length bar yields a one-pixel
            // rectangle.
            RectangleF barRect = new RectangleF(left, top, barLength + 1f, barHeight);
            // The top edge is clamped into bounds. The bottom is trimmed only when it passes the
            // bottom by more than one pixel.
            if (barRect.Y < bounds.Y)
            {
                barRect.Height -= bounds.Y - barRect.Y;
                barRect.Y = (float)bounds.Y;
            }
            if (barRect.Bottom > bounds.Bottom + 1)
            {
                barRect.Height -= barRect.Bottom - bounds.Bottom;
            }
            // Bars lying wholly left or right of the plot are dropped. A partly visible bar is
            // clipped on one side only.
            if (!(barRect.Right >= bounds.X) || !(barRect.Left <= bounds.Right))
            {
                continue;
            }
            if (barRect.X < bounds.X)
            {
                barRect.Width -= bounds.X - barRect.X;
                barRect.X = (float)bounds.X;
            }
            else if (barRect.Right > bounds.Right)
            {
                barRect.Width -= barRect.Right - bounds.Right;
            }
            // A bar whose visible height is too small is dropped. With barHeight 20, the clipped
            // height must be at least about 5.33, that is 19/3 - 1.
            if (!(barRect.Height + 1f >= (barHeight - 1f) / 3f))
            {
                continue;
            }

            // Zero-length bars are not passed to ShrinkLabelBounds.
            if (!isZeroLength)
            {
                ShrinkLabelBounds(context, point, barRect, axisX, valAxis);
            }

            object[] entry = new object[4];
            bool isPositive;
            // A bar starting left of the axis counts as negative. A zero value counts as positive
            // only on an unreversed value axis.
            if (barRect.X < axisX)
            {
                isPositive = false;
            }
            else if (pointValue != 0d)
            {
                isPositive = true;
            }
            else
            {
                isPositive = !valAxis.IsReversed();
            }
            // Entry layout: the series' own index, the point index, the clipped RectangleF, and
            // the direction flag.
            entry[0] = seriesOrder;
            entry[1] = index;
            entry[2] = barRect;
            entry[3] = isPositive;
            Lables.Add(entry);
        }

        return Lables;
    }
}

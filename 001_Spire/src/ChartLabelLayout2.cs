/*
 * Lays out the bars of one column series inside a plot rectangle and positions each bar's data
 * label. ComputeChartLayout chooses the primary or secondary axes from the series grouping. It
 * derives slot and bar widths from the point count and the overlap and gap settings, turns each
 * value into a signed height, places the label by its mode, clips the bar to the bounds and
 * records it. Each entry is an object array holding series id, point index, clipped rectangle,
 * category axis and an above-baseline flag. ClampLabelBounds hands an area to the two parts of an
 * axis label, narrowing the second one.
 */
using System;
using System.Collections;
using System.Drawing;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

    internal partial struct ChartLabelLayout2
    {
        /// <summary>
        /// Returns an ArrayList of object[5] entries, empty when the series has no Column position
        /// in its group. baseline is the Y the bars grow from, and count sets the slot spacing and
        /// the points averaged.
        /// </summary>
        internal static ArrayList ComputeChartLayout(RenderContext2 context, ChartSeries3 series, Rectangle bounds, float baseline, double minValue, int count)
        {
            ChartModel2 model = series.avkg();
            ChartBuilder builder = model.aghe();
            _ = builder.Count;
            ChartGrouping grouping = series.avkw();
            AxisScale categoryAxis;
            AxisScale valueAxis;
            int groupSeriesCount;
            // Any grouping other than Primary reads the secondary axis pair and counts series in
            // the Secondary group; that count is the number of bars sharing one slot.
            if (grouping != ChartGrouping.Primary)
            {
                categoryAxis = model.aggz();
                valueAxis = model.aghh();
                groupSeriesCount = builder.avlw(ChartGrouping.Secondary);
            }
            else
            {
                categoryAxis = model.__n6b51d431df5d7f141cbececc();
                valueAxis = model.aghg();
                groupSeriesCount = builder.avlw(ChartGrouping.Primary);
            }
            // When the category axis sits on the left, the whole layout goes to
            // CalculateColumnBounds and its list is returned as is.
            if (categoryAxis.__n4e07408562bedb8b60ce05c1() == AxisPosition.Left)
            {
                return CalculateColumnBounds(context, series, bounds, baseline, minValue);
            }
            // When the value axis flag is set, the axis maximum, the minimum and minValue all pass
            // through ahxv, so every later height uses the same transformed scale.
            double maxAxisValue = valueAxis.__ne7f6c011776e8db7cd330b54()
                ? valueAxis.ahxv(valueAxis.__nb17ef6d19c7a5b1ee83b907c())
                : valueAxis.__nb17ef6d19c7a5b1ee83b907c();
            double minAxisValue = valueAxis.__ne7f6c011776e8db7cd330b54()
                ? valueAxis.ahxv(valueAxis.__nf5ca38f748a1d6eaf726b8a4())
                : valueAxis.__nf5ca38f748a1d6eaf726b8a4();
            minValue = valueAxis.__ne7f6c011776e8db7cd330b54() ? valueAxis.ahxv(minValue) : minValue;
            // Without a group entry the defaults are no overlap and a gap of 1.5 bar widths; group
            // settings arrive as percentages, hence the division by 100.
            float overlap = 0f;
            float gapWidth = 1.5f;
            ChartSeries3 group = model.aghe().avly(grouping);
            if (group != null)
            {
                overlap = group.__n4ec9599fc203d176a301536c() / 100f;
                gapWidth = group.__n4523540f1504cd17100c4835() / 100f;
            }
            ArrayList result = new ArrayList();
            int slotCount;
            // With either flag set each category gets its own slot; otherwise points sit on slot
            // edges, giving count - 1 slots, e.g. 5 points over width 400 give 4 slots of 100, and
            // a single point keeps one slot so the division never has a zero divisor.
            if (categoryAxis.__n5feceb66ffc86f38d952786c() || model.__n624b60c58c9d8bfb6ff1886c())
            {
                slotCount = count;
            }
            else
            {
                slotCount = count - 1;
                if (slotCount == 0)
                {
                    slotCount = 1;
                }
            }
            double slotWidth = (double)bounds.Width / (double)slotCount;
            int seriesIndex = builder.avlw(series, grouping, new ChartType_Chart[]
            {
                ChartType_Chart.Column
            });
            // -1 means the series has no Column position in its group, so nothing is laid out.
            if (seriesIndex == -1)
            {
                return result;
            }
            int seriesId = series.avky();
            PointCollection points = series.avko();
            double average = 0d;
            int averagedCount = 0;
            // The average only counts points that are present and not flagged, in the sum and in
            // the divisor. It is used only for the Total label position.
            for (int i = 0; i < count; i++)
            {
                DataPoint3 current = points.aeog(i);
                if (current != null && !current.__n5feceb66ffc86f38d952786c() && !current.__n6b86b273ff34fce19d6b804e())
                {
                    average += current.__n3fdba35f04dc8c462986c992();
                    averagedCount++;
                }
            }
            if (averagedCount > 0)
            {
                average /= averagedCount;
            }
            // This loop walks every point in the collection, while the average above used only the
            // first count points.
            for (int index = 0; index < points.Count; index++)
            {
                DataPoint3 point = points.aeog(index);
                // A slot holds groupSeriesCount bars, less the overlapped parts, plus one gap.
                // With slotWidth 100, two series, overlap 0 and gap 1.5, barWidth is 100 / 3.5 ≈
                // 28.57, gapSpace ≈ 42.86, and series 1 starts at 100 * index + 21.43 + 28.57.
                float barWidth = (float)slotWidth / (groupSeriesCount - overlap * (groupSeriesCount - 1) + gapWidth);
                float overlapWidth = barWidth * overlap;
                float gapSpace = barWidth * gapWidth;
                float seriesOffset = seriesIndex * (barWidth - overlapWidth);
                float left = (float)slotWidth * index + gapSpace / 2f + seriesOffset;
                // In edge mode bars shift back half a slot to centre on the point; the first bar
                // then starts left of bounds and is trimmed by the horizontal clipping below.
                if (!categoryAxis.__n5feceb66ffc86f38d952786c() && !model.__n624b60c58c9d8bfb6ff1886c())
                {
                    left -= (float)(slotWidth / 2d);
                }
                // A reversed category axis mirrors the bar inside bounds: with X 10, Width 400,
                // left 50 and barWidth 28 it lands at 332.
                if (categoryAxis.__n2c624232cdd221771294dfbb())
                {
                    left = bounds.X + bounds.Width - left - barWidth;
                }
                else
                {
                    left = bounds.X + left;
                }
                // Missing or flagged points are skipped only after their position is computed, so
                // later points keep their own slots.
                if (point == null || point.__n5feceb66ffc86f38d952786c())
                {
                    continue;
                }
                double value = point.__n3fdba35f04dc8c462986c992();
                // The result is negative for values above minValue: minValue 0, value 50, axis 0
                // to 100 and Height 200 give -100. Label placement uses this signed value; the bar
                // code later makes it positive.
                float height = (float)(minValue - value) / (float)(maxAxisValue - minAxisValue) * bounds.Height;
                // Taken before any sign change; it later decides whether ClipToPlotArea runs.
                bool isZero = height == 0f;
                DataLabel4 label = series.avki();
                PointF labelPoint = new PointF(left + barWidth / 2f, baseline);
                float labelWidth = 0f;
                float labelHeight = 0f;
                if (label != null)
                {
                    // One tick interval is the distance between adjacent value-axis labels, e.g.
                    // Height 200 with 5 labels gives 50; with fewer than two labels it is 0, and
                    // every mode except Auto then yields a zero size.
                    double tickInterval = valueAxis.ahxh.Count > 1 ? (double)bounds.Height / (valueAxis.ahxh.Count - 1) : 0d;
                    switch (label.__n7902699be42c8a8e46fbbb45())
                    {
                        case LabelPosition2.Custom:
                            double customSize = 0d;
                            // A missing index gives 0; a conversion error is logged and customSize
                            // keeps its previous value, which for the height read below is the
                            // width value.
                            try
                            {
                                customSize = label.__nef2d127de37b942baad06145().Count <= index
                                    ? 0d
                                    : Convert.ToDouble(label.__nef2d127de37b942baad06145()[index]);
                            }
                            catch (Exception ex)
                            {
                                ErrorLogger.aeqe(ex);
                            }
                            // One value-axis interval equals bounds.Height divided by the number
                            // of gaps between labels. The custom size, expressed in axis units, is
                            // scaled by that. An axis with one label gives zero.
                            double customWidth = tickInterval * (customSize / valueAxis.__n8527a891e224136950ff32ca());
                            // Sizes go through text into floats; text that float.TryParse rejects
                            // leaves the size at 0.
                            float.TryParse(customWidth.ToString(), out labelWidth);
                            try
                            {
                                customSize = label.__ne7f6c011776e8db7cd330b54().Count <= index
                                    ? 0d
                                    : Convert.ToDouble(label.__ne7f6c011776e8db7cd330b54()[index]);
                            }
                            catch (Exception ex)
                            {
                                ErrorLogger.aeqe(ex);
                            }
                            double customHeight = tickInterval * (customSize / valueAxis.__n8527a891e224136950ff32ca());
                            float.TryParse(customHeight.ToString(), out labelHeight);
                            break;
                        case LabelPosition2.Fixed:
                            double fixedSize = tickInterval * (label.__n4e07408562bedb8b60ce05c1() / valueAxis.__n8527a891e224136950ff32ca());
                            float.TryParse(fixedSize.ToString(), out labelWidth);
                            labelHeight = labelWidth;
                            break;
                        case LabelPosition2.Percent:
                            // The size grows with the point's own value in axis units, scaled by
                            // the label's percent setting.
                            double percentSize = tickInterval * (point.__n3fdba35f04dc8c462986c992() / valueAxis.__n8527a891e224136950ff32ca() * (label.__n4e07408562bedb8b60ce05c1() / 100d));
                            float.TryParse(percentSize.ToString(), out labelWidth);
                            labelHeight = labelWidth;
                            break;
                        case LabelPosition2.Total:
                            double totalSize = tickInterval * label.__n4e07408562bedb8b60ce05c1();
                            float.TryParse(totalSize.ToString(), out labelWidth);
                            labelHeight = labelWidth;
                            // Total labels sit at the series average rather than at the point, so
                            // every point's label gets the same Y; the per-point placement below
                            // is skipped for this mode.
                            float totalTop = baseline - (float)((average - minValue) / (maxAxisValue - minAxisValue) * bounds.Height);
                            label.rcy(new PointF(labelPoint.X, totalTop), labelWidth, labelHeight);
                            break;
                        case LabelPosition2.Auto:
                            // Auto ignores label settings: one tick interval times 1.2 when the
                            // plot is no taller than wide, 0.8 otherwise, so Height 200 with 5
                            // labels gives 60 or 40; Math.Max keeps the divisor at least 1.
                            if (bounds.Height <= bounds.Width)
                            {
                                labelWidth = (float)((double)bounds.Height / Math.Max(valueAxis.ahxh.Count - 1, 1) * 1.2);
                            }
                            else
                            {
                                labelWidth = (float)((double)bounds.Height / Math.Max(valueAxis.ahxh.Count - 1, 1) * 0.8);
                            }
                            labelHeight = labelWidth;
                            break;
                    }
                    if (label.__n7902699be42c8a8e46fbbb45() != LabelPosition2.Total)
                    {
                        // The label moves from the baseline by the signed height to the bar's far
                        // end: with height -100 a reversed axis puts it at baseline + 100, a
                        // normal one at baseline - 100.
                        if (valueAxis.__n2c624232cdd221771294dfbb())
                        {
                            labelPoint.Y -= height;
                        }
                        else
                        {
                            labelPoint.Y += height;
                        }
                        label.rcy(labelPoint, labelWidth, labelHeight);
                    }
                }
                // After this block height is positive and top is the upper edge; on a normal axis
                // a negative height rises above the baseline, while on a reversed axis a positive
                // one does.
                float top = baseline;
                if (valueAxis.__n2c624232cdd221771294dfbb())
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
                RectangleF rectangleF = new RectangleF(left, top, barWidth, height);
                // The top is trimmed to bounds.Y; the bottom is trimmed to bounds.Bottom only once
                // it overshoots by more than one unit.
                if (rectangleF.Y < (float)bounds.Y)
                {
                    rectangleF.Height -= (float)bounds.Y - rectangleF.Y;
                    rectangleF.Y = (float)bounds.Y;
                }
                if (rectangleF.Bottom > (float)(bounds.Bottom + 1))
                {
                    rectangleF.Height -= rectangleF.Bottom - (float)bounds.Bottom;
                }
                // Bars wholly outside bounds horizontally are dropped; otherwise only one side is
                // trimmed, the left taking precedence.
                if (rectangleF.Right >= (float)bounds.X && rectangleF.Left <= (float)bounds.Right)
                {
                    if (rectangleF.X < (float)bounds.X)
                    {
                        rectangleF.Width -= (float)bounds.X - rectangleF.X;
                        rectangleF.X = (float)bounds.X;
                    }
                    else if (rectangleF.Right > (float)bounds.Right)
                    {
                        rectangleF.Width -= rectangleF.Right - (float)bounds.Right;
                    }
                    // Slivers are dropped: with barWidth 28.57 the threshold is 27.57 / 3 ≈ 9.19,
                    // so a clipped width below about 8.19 yields no entry.
                    if (rectangleF.Width + 1f >= (barWidth - 1f) / 3f)
                    {
                        if (!isZero)
                        {
                            ClipToPlotArea(context, point, rectangleF, baseline, valueAxis, bounds);
                        }
                        object[] entry = new object[5];
                        bool isAbove;
                        // A bar whose top is above the baseline counts as above; one starting at
                        // or below counts as below unless its value is exactly 0, where the value
                        // axis flag decides.
                        if (rectangleF.Y < baseline)
                        {
                            isAbove = true;
                        }
                        else if (value != 0d)
                        {
                            isAbove = false;
                        }
                        else
                        {
                            isAbove = !valueAxis.__n2c624232cdd221771294dfbb();
                        }
                        entry[0] = seriesId;
                        entry[1] = index;
                        entry[2] = rectangleF;
                        entry[3] = categoryAxis;
                        entry[4] = isAbove;
                        result.Add(entry);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Gives area unchanged to atic, then, when atid().tde() is true, gives atid a copy
        /// narrowed by half of tdf() and at least 1 tall; RectangleF is a struct, so the narrowing
        /// never reaches what atic received.
        /// </summary>
        private static void ClampLabelBounds(RenderContext2 context, AxisLabel label, RectangleF area)
        {
            label.atic().__n5feceb66ffc86f38d952786c(area);
            if (label.atid().tde())
            {
                // Narrowing happens only when the width exceeds half of tdf(), keeping it
                // positive: Width 10 with tdf() 8 becomes 6, while Width 3 is left alone.
                if (area.Width > label.atid().tdf() / 2f)
                {
                    area.Width -= label.atid().tdf() / 2f;
                }
                if (area.Height < 1f)
                {
                    area.Height = 1f;
                }
                label.atid().__n5feceb66ffc86f38d952786c(area);
            }
        }
    }

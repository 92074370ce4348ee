/*
 * Lays out one bar series on a date category axis as horizontal bars, and draws each bar that
 * survives clipping. Each category date is snapped to its base-unit period and placed in a
 * vertical slot of the plot area. Its value sets a width measured from the origin line. Error bars
 * are registered on the series' error-bar object as each bar is processed. The method returns one
 * four-item object array per kept bar: the series position, the category index, the clipped bounds
 * and a flag for which side of the origin the bar lies on.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct BarLayout
{
    private static ArrayList LayoutBars(RenderContext context, ChartModel2 chart, ChartSeries2 series, Rectangle plotArea, float origin, double crossValue)
    {
        // The series kind selects the primary or secondary axes, the count of bar series sharing
        // them, and the node list that category dates are read from.
        ArrowType2 kind = series.Mode();
        SymbolSet template = SymbolSet.Bar;
        NodeList nodes = chart.GetSeriesNodes();

        AxisRange categoryAxis;
        AxisRange valueAxis;
        int seriesCount;
        ArrayList categories;
        if (kind == ArrowType2.Primary)
        {
            categoryAxis = chart.PrimaryCategoryAxis();
            valueAxis = chart.PrimaryValueAxis();
            seriesCount = nodes.CountByKindAndTemplate(ArrowType2.Primary, SymbolSet.Bar);
            categories = ListHelper.GetDateValues(chart.GetSeriesNodes().GetNodes(), chart.Is1904DateSystem());
        }
        else
        {
            categoryAxis = chart.SecondaryCategoryAxis();
            valueAxis = chart.SecondaryValueAxis();
            seriesCount = nodes.CountByKindAndTemplate(ArrowType2.Secondary, SymbolSet.Bar);
            categories = ListHelper.GetDateValues(chart.GetSeriesNodes().GetLinks(), chart.Is1904DateSystem());
        }

        // On a logarithmic value axis the axis bounds and the cross value are moved into log10
        // space before widths are scaled.
        double maximum = valueAxis.IsLogarithmic() ? GeometryHelper.ComputeLog10(valueAxis.Maximum()) : valueAxis.Maximum();
        double minimum = valueAxis.IsLogarithmic() ? GeometryHelper.ComputeLog10(valueAxis.Minimum()) : valueAxis.Minimum();
        crossValue = valueAxis.IsLogarithmic() ? GeometryHelper.ComputeLog10(crossValue) : crossValue;

        float overlap = series.Rotation() / 100f;
        float gapWidth = series.Duration() / 100f;
        ArrayList result = new ArrayList();
        int categoryCount = categories.Count;
        CropMode baseUnit = categoryAxis.BaseTimeUnit();
        int minDate = (int)categoryAxis.Minimum();
        int maxDate = (int)categoryAxis.Maximum();

        int slotCount;
        // When bars sit between tick marks, the slot count includes both end dates. Otherwise it
        // is the plain date difference, raised to 1 so the division below never uses zero.
        if (categoryAxis.IsCrossBetween() || chart.IsBetweenCategories())
        {
            slotCount = LayoutEngine.GetDateDifference(baseUnit, maxDate, minDate, chart.Is1904DateSystem()) + 1;
        }
        else
        {
            slotCount = LayoutEngine.GetDateDifference(baseUnit, maxDate, minDate, chart.Is1904DateSystem());
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }

        double slotHeight = (double)plotArea.Height / (double)slotCount;
        for (int index = 0; index < categoryCount; index++)
        {
            DataPoint point = series.Values2().GetItem(index);
            // The slot holds seriesCount bars, minus the overlapped parts, plus one gap. For
            // example, slotHeight 100 with 2 series, overlap 0 and gapWidth 1.5 gives 100 / 3.5 ≈
            // 28.57, so gapHeight ≈ 42.86.
            float barHeight = (float)(slotHeight / (seriesCount - overlap * (seriesCount - 1) + gapWidth));
            float overlapHeight = barHeight * overlap;
            float gapHeight = barHeight * gapWidth;

            int date = int.Parse(categories[index].ToString());
            // The category date is snapped to the start of its base-unit period, so dates within
            // one period share a slot.
            date = LayoutEngine.GetPeriodStart(baseUnit, date, chart.Is1904DateSystem());
            int slotIndex = LayoutEngine.GetDateDifference(baseUnit, date, minDate, chart.Is1904DateSystem());
            float slotOffset = (float)(slotHeight * slotIndex);
            if (!categoryAxis.IsCrossBetween() && !chart.IsBetweenCategories())
            {
                // Without between-category placement, slots are centred on the date ticks, so the
                // offset is pulled back half a slot.
                slotOffset -= (float)(slotHeight / 2d);
            }

            float top;
            if (!categoryAxis.IsReversed())
            {
                // On a normal axis, slots stack upward from the bottom edge; on a reversed axis
                // they go downward from the top.
                top = plotArea.Y + plotArea.Height - barHeight - slotOffset - gapHeight / 2f;
            }
            else
            {
                top = (float)(plotArea.Y + slotOffset + gapHeight / 2f);
            }

            int seriesIndex = nodes.IndexOfNodeByKindAndTemplates(series, kind, new SymbolSet[] { template });
            int pointIndex = series.IndexInParent();
            if (!categoryAxis.IsReversed())
            {
                // Each later bar series of the same kind moves one bar height, less its overlap,
                // away from the first.
                top -= seriesIndex * (barHeight - overlapHeight);
            }
            else
            {
                top += seriesIndex * (barHeight - overlapHeight);
            }

            // Empty points are skipped after the slot position is worked out, so they leave no
            // entry in the result.
            if (point == null || point.IsEmpty())
            {
                continue;
            }

            double value = point.Value();
            // The width is signed, measured from the cross value. With cross 0, value 5, range 0
            // to 10 and a 200-pixel plot, width is -100; a negative width means the bar extends
            // right on a non-reversed axis.
            float width = (float)(crossValue - value) / (float)(maximum - minimum) * plotArea.Width;
            bool isZeroWidth = width == 0f;

            float left = origin;
            ValueSeries errorBars = series.Path();
            PointF center = new PointF(origin, top + barHeight / 2f);
            double plus = 0d;
            double minus = 0d;
            float plusLength = 0f;
            float minusLength = 0f;
            if (errorBars != null)
            {
                switch (errorBars.ValueType())
                {
                    // For custom error values, an index past the end of a list gives 0, and
                    // conversion errors are logged instead of thrown.
                    case LabelMode.Custom:
                        double parsed = 0d;
                        try
                        {
                            parsed = errorBars.PlusValues().Count <= index ? 0d : Convert.ToDouble(errorBars.PlusValues()[index]);
                        }
                        catch (Exception ex)
                        {
                            GraphicsUtils.LogException(ex);
                        }
                        plus = parsed;
                        try
                        {
                            parsed = errorBars.MinusValues().Count > index ? Convert.ToDouble(errorBars.MinusValues()[index]) : 0d;
                        }
                        catch (Exception ex)
                        {
                            GraphicsUtils.LogException(ex);
                        }
                        minus = parsed;
                        break;
                    case LabelMode.FixedValue:
                        plus = errorBars.Value();
                        minus = plus;
                        break;
                    case LabelMode.Percentage:
                        // A percentage is taken of the absolute value, so 10 percent of -40 gives
                        // 4 on each side.
                        plus = errorBars.Value() * Math.Abs(value) / 100d;
                        minus = plus;
                        break;
                }

                plusLength = (float)plus / (float)(maximum - minimum) * plotArea.Width;
                minusLength = (float)minus / (float)(maximum - minimum) * plotArea.Width;
                if (valueAxis.IsReversed())
                {
                    // The centre moves from the origin to the bar's far end, using the signed
                    // width with the axis direction.
                    center.X += width;
                }
                else
                {
                    center.X -= width;
                }
                errorBars.AddErrorBar(center, plusLength, minusLength);
            }

            // The width is made positive here, and left is shifted so the rectangle covers the
            // span between the origin and the value end.
            if (valueAxis.IsReversed())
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

            // One pixel is added to the width, so a zero-width bar still gets a thin rectangle and
            // a result entry.
            RectangleF bounds = new RectangleF(left, top, width + 1f, barHeight);
            if (bounds.Y < plotArea.Y)
            {
                bounds.Height -= plotArea.Y - bounds.Y;
                bounds.Y = plotArea.Y;
            }
            if (bounds.Bottom > plotArea.Bottom + 1)
            {
                bounds.Height -= bounds.Bottom - plotArea.Bottom;
            }
            // A bar lying wholly left or right of the plot area is dropped. Otherwise the bar is
            // trimmed to the plot area on the overlapping side.
            if (!(bounds.Right >= plotArea.X) || !(bounds.Left <= plotArea.Right))
            {
                continue;
            }
            if (bounds.X < plotArea.X)
            {
                bounds.Width -= plotArea.X - bounds.X;
                bounds.X = plotArea.X;
            }
            else if (bounds.Right > plotArea.Right)
            {
                bounds.Width -= bounds.Right - plotArea.Right;
            }
            // A bar is dropped when vertical clipping leaves it much under a third of its full
            // height.
            if (!(bounds.Height + 1f >= (barHeight - 1f) / 3f))
            {
                continue;
            }

            // Zero-width bars are not drawn, but they still produce an entry below.
            if (!isZeroWidth)
            {
                DrawCellBorder(context, point, bounds, chart.GetColorSet(series.Marked()).GetColor(pointIndex), origin, valueAxis);
            }

            // Bars starting left of the origin are marked as extending left. A zero value falls
            // back to the value axis direction.
            bool extendsRight;
            if (bounds.X < origin)
            {
                extendsRight = false;
            }
            else if (value != 0d)
            {
                extendsRight = true;
            }
            else
            {
                extendsRight = !valueAxis.IsReversed();
            }

            object[] entry = new object[4];
            entry[0] = pointIndex;
            entry[1] = index;
            entry[2] = bounds;
            entry[3] = extendsRight;
            result.Add(entry);
        }

        return result;
    }
}

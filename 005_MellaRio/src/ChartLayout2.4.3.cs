/*
 * Computes screen positions for one series of a percent-stacked chart, where each point sits at
 * its running stack total as a share of the summed absolute values of all stacked series at that
 * category. The method picks the primary or secondary ranges from the series' axis and hands date
 * category scales to another overload. It then builds point lists for the series below in the
 * stack and for the requested series. Error bars go only on the requested series. Finally both
 * lists go to DrawConnectors, which fills the returned list.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLayout2
{
    /// <summary>
    /// Returns an empty list when pointCount is below 2. Otherwise the contents of the list come
    /// entirely from DrawConnectors.
    /// </summary>
    internal static ArrayList BuildSeriesPoints(RenderContext context, ChartModel2 model, DataSeries series, System.Drawing.Rectangle bounds, float baseY, int pointCount)
    {
        ArrayList result = new ArrayList();
        if (pointCount < 2)
        {
            return result;
        }

        AxisKind axisKind = series.GetAxisKind();
        // Only series of this token kind are stacked, indexed and summed below.
        TokenKind kind = TokenKind.PercentStacked;
        ValueRange categoryRange;
        ValueRange valueRange;
        if (axisKind == AxisKind.Secondary)
        {
            categoryRange = model.GetSecondaryCategoryRange();
            valueRange = model.GetSecondaryValueRange();
        }
        else
        {
            categoryRange = model.GetCategoryRange();
            valueRange = model.GetValueRange();
        }

        if (categoryRange.GetScaleKind() == ScaleKind2.Date)
        {
            // Date category scales are laid out by the overload taking an AxisKind, which bypasses
            // all of the percent logic here.
            return BuildSeriesPoints(context, model, series, bounds, baseY, axisKind);
        }

        // The zero line is max/(max-min) of the height down from the top, or up from the bottom
        // when reversed. For example, with min -100, max 100 and height 200, it lies 100 pixels
        // below bounds.Y.
        float zeroLine = 0f;
        if (valueRange.IsReversed())
        {
            zeroLine = bounds.Bottom - (float)valueRange.GetMaximum() / (float)(valueRange.GetMaximum() - valueRange.GetMinimum()) * bounds.Height;
        }
        else
        {
            zeroLine = bounds.Y + (float)valueRange.GetMaximum() / (float)(valueRange.GetMaximum() - valueRange.GetMinimum()) * bounds.Height;
        }

        SeriesCollection allSeries = model.GetSeries();
        bool showLines = series.ShowLines();
        LabelStyle2 labelStyle = series.GetLabelStyle();
        int divisions = 0;
        int categoryCount = pointCount;
        // A fixed category maximum overrides the actual point count when spacing categories.
        if (categoryRange.MaxFixed)
        {
            categoryCount = (int)categoryRange.GetMaximum();
        }

        // Between-tick or column layouts give each category a full slot, so points sit mid-slot.
        // Otherwise points sit on the ticks, so n categories span n-1 gaps, with at least one gap
        // to avoid a zero divisor.
        if (categoryRange.IsBetweenTicks() || model.HasColumns())
        {
            divisions = categoryCount;
        }
        else
        {
            divisions = categoryCount - 1;
            if (divisions == 0)
            {
                divisions = 1;
            }
        }

        double step = (double)bounds.Width / (double)divisions;
        ArrayList columns = new ArrayList();
        IList stackSeries = allSeries.GetSeries(axisKind, new TokenKind[] { kind });
        // Holds the previous series in the stack (if any) followed by this series. The earlier
        // entry supplies fallback points and the lower edge for connectors.
        ArrayList drawnSeries = new ArrayList();
        int seriesIndex = allSeries.IndexOf(series, axisKind, new TokenKind[] { kind });
        DataSeries previousSeries = null;
        if (seriesIndex > 0)
        {
            previousSeries = allSeries.GetSeries(seriesIndex - 1, axisKind, new TokenKind[] { kind });
        }

        if (previousSeries != null)
        {
            drawnSeries.Add(previousSeries);
        }

        drawnSeries.Add(series);

        for (int seriesNo = 0; seriesNo < drawnSeries.Count; seriesNo++)
        {
            DataSeries current = (DataSeries)drawnSeries[seriesNo];
            int stackIndex = allSeries.IndexOf(current, axisKind, new TokenKind[] { kind });
            int seriesNumber = current.GetIndex();
            ArrayList points = new ArrayList();
            SampleCollection samples = allSeries.GetSeries(seriesNumber).GetSamples();

            for (int pointIndex = 0; pointIndex < pointCount; pointIndex++)
            {
                DataPoint3 sample = samples.GetSample(pointIndex);
                // Example: with width 300 and 3 divisions, step is 100, so point 1 sits at 101
                // plus 50 for a mid-slot layout.
                double posX = (float)step * pointIndex + 1f;
                if (categoryRange.IsBetweenTicks() || model.HasColumns())
                {
                    posX += (float)(step / 2d);
                }

                if (categoryRange.IsReversed())
                {
                    posX = bounds.X + bounds.Width - posX;
                }
                else
                {
                    posX = bounds.X + posX;
                }

                // An empty sample reuses the point at the same index from the nearest earlier
                // drawn series. With none available, it drops to baseY, so the shape closes onto
                // the layer below.
                if (sample == null || sample.IsEmpty())
                {
                    PointF basePoint = new PointF((float)posX, baseY);
                    int back = seriesNo;
                    while (back > 0)
                    {
                        if (((ArrayList)columns[back - 1])[pointIndex] != null)
                        {
                            basePoint = (PointF)((ArrayList)columns[back - 1])[pointIndex];
                            break;
                        }

                        back--;
                    }

                    AddPoint(basePoint, points);
                    continue;
                }

                double value = sample.GetValue();
                // The running total adds this value to every earlier series in the stack at this
                // index. Samples that are missing (null) are skipped.
                double stackedValue = value;
                double total = 0d;
                for (int prior = 0; prior < stackIndex; prior++)
                {
                    DataPoint3 priorSample = ((DataSeries)stackSeries[prior]).GetSamples().GetSample(pointIndex);
                    if (priorSample != null)
                    {
                        stackedValue += priorSample.GetValue();
                    }
                }

                // The denominator counts every stacked series, including later ones, by absolute
                // value.
                for (int k = 0; k < stackSeries.Count; k++)
                {
                    DataPoint3 other = ((DataSeries)stackSeries[k]).GetSamples().GetSample(pointIndex);
                    if (other != null)
                    {
                        total += Math.Abs(other.GetValue());
                    }
                }

                float posY = 0f;
                if (total != 0d)
                {
                    // Example: with stacked values 30 and 70, the total is 100 and this point is
                    // at 100 percent. With a value range of 0 to 100 and a height of 200, it sits
                    // 200 pixels from the zero line. A zero total leaves the point on the zero
                    // line.
                    posY = (float)Math.Abs(stackedValue) * 100f / (float)total / (float)(valueRange.GetMaximum() - valueRange.GetMinimum()) * bounds.Height;
                }

                // Positive totals go up from the zero line and non-positive ones go down, with
                // both directions swapped when the value axis is reversed.
                if (valueRange.IsReversed())
                {
                    if (stackedValue <= 0d)
                    {
                        posY = zeroLine - posY;
                    }
                    else
                    {
                        posY = zeroLine + posY;
                    }
                }
                else
                {
                    if (stackedValue <= 0d)
                    {
                        posY = zeroLine + posY;
                    }
                    else
                    {
                        posY = zeroLine - posY;
                    }
                }

                PointF point = new PointF((float)posX, (float)posY);
                AddPoint(point, points);

                // Error bars are attached only for the requested series, not for the lower series
                // that is drawn for context.
                if (current.Equals(series))
                {
                    Axis errorAxis = series.GetAxis();
                    if (errorAxis != null)
                    {
                        double minusAmount = 0d;
                        double plusAmount = 0d;
                        switch (errorAxis.GetValueType())
                        {
                            case LabelPosition.custom:
                                {
                                    // Per-point amounts come from the parsed lists, falling back
                                    // to 0 when a list is shorter than the point index.
                                    minusAmount = errorAxis.GetMinusValues().Count > pointIndex ? errorAxis.ParseValue(errorAxis.GetMinusValues()[pointIndex]) : 0d;
                                    plusAmount = errorAxis.GetPlusValues().Count > pointIndex ? errorAxis.ParseValue(errorAxis.GetPlusValues()[pointIndex]) : 0d;
                                    break;
                                }

                            case LabelPosition.low:
                                {
                                    minusAmount = errorAxis.GetAmount();
                                    plusAmount = minusAmount;
                                    break;
                                }

                            case LabelPosition.simeTicksCross:
                                {
                                    // The amount is read as a percentage of the raw (unstacked)
                                    // value. For example, 10 on a value of 50 gives 5.
                                    minusAmount = errorAxis.GetAmount() * Math.Abs(value) / 100d;
                                    plusAmount = minusAmount;
                                    break;
                                }
                        }

                        // The bar amounts are rescaled into percent of the column total, matching
                        // how posY was scaled, and are then converted to pixels.
                        plusAmount = total != 0d ? plusAmount * 100d / total : 0d;
                        minusAmount = total != 0d ? minusAmount * 100d / total : 0d;
                        float minusHeight = (float)minusAmount / (float)(valueRange.GetMaximum() - valueRange.GetMinimum()) * bounds.Height;
                        float plusHeight = (float)plusAmount / (float)(valueRange.GetMaximum() - valueRange.GetMinimum()) * bounds.Height;
                        errorAxis.AddBar(point, minusHeight, plusHeight);
                    }
                }
            }

            // The column index matches the drawnSeries index, which the empty-sample fallback
            // relies on.
            columns.Add(points);
        }

        DrawConnectors(context, (IList)drawnSeries, (IList)columns, baseY, showLines, labelStyle, result, categoryRange, bounds);
        return result;
    }
}

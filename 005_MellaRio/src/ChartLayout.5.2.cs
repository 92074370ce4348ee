internal partial struct ChartLayout
{
    /// <summary>
    /// Lays out one series of a percent-stacked horizontal bar chart inside the plot rectangle A_3,
    /// with A_4 setting the number of category rows. It returns an ArrayList of object[4] entries
    /// holding the series index, the sample index, the clipped RectangleF and a bool telling which
    /// side of the zero line the bar sits on.
    /// </summary>
    internal static System.Collections.ArrayList LayoutRows(RenderContext A_0, ChartModel2 A_1, DataSeries A_2, System.Drawing.Rectangle A_3, int A_4)
    {
        AxisKind axisKind = A_2.GetAxisKind();
        // The chart kind is fixed, so series counts, stacking and totals only take in
        // percent-stacked bar series on the same axis as A_2.
        TokenKind chartKind = TokenKind.PercentStackedBar;
        SeriesCollection seriesList = A_1.GetSeries();
        ValueRange categoryRange;
        ValueRange valueRange;
        int seriesCount;
        // Only the secondary axis uses the secondary ranges and count; any other axis kind falls
        // through to the primary ones.
        if (axisKind == AxisKind.Secondary)
        {
            categoryRange = A_1.GetSecondaryCategoryRange();
            valueRange = A_1.GetSecondaryValueRange();
            seriesCount = seriesList.CountSeries(AxisKind.Secondary, chartKind);
        }
        else
        {
            categoryRange = A_1.GetCategoryRange();
            valueRange = A_1.GetValueRange();
            seriesCount = seriesList.CountSeries(AxisKind.Primary, chartKind);
        }

        float baseX;
        if (valueRange.IsReversed())
        {
            // baseX is the pixel x of value zero. For a range of -100..100 over a width of 200 it
            // is Right - 100/200*200, the centre; the reversed branch gives X + 100, the same
            // centre. For 0..100 the unreversed result is Right - Width, the left edge.
            baseX = A_3.X + (float)valueRange.GetMaximum() / (float)(valueRange.GetMaximum() - valueRange.GetMinimum()) * A_3.Width;
        }
        else
        {
            baseX = A_3.Right - (float)valueRange.GetMaximum() / (float)(valueRange.GetMaximum() - valueRange.GetMinimum()) * A_3.Width;
        }

        // A date category scale hands the whole layout to CollectCellBoxes with the computed zero
        // line, and none of the row logic below runs.
        if (categoryRange.GetScaleKind() == ScaleKind2.Date)
        {
            return CollectCellBoxes(A_0, A_1, A_2, A_3, baseX);
        }

        // Overlap and gap width arrive as percentages and become fractions here, so 150 becomes
        // 1.5.
        float overlap = A_2.GetOverlap() / 100f;
        float gapWidth = A_2.GetGapWidth() / 100f;
        System.Collections.ArrayList result = new System.Collections.ArrayList();
        int intervalCount;
        // When categories fill whole rows there is one row per category. Otherwise bars sit on
        // tick marks, so there is one interval fewer, raised back to 1 when A_4 is 1 so the
        // division below never divides by zero.
        if (categoryRange.IsCategoryBased() || A_1.IsBetweenCategories())
        {
            intervalCount = A_4;
        }
        else
        {
            intervalCount = A_4 - 1;
            if (intervalCount == 0)
            {
                intervalCount = 1;
            }
        }

        double rowHeight = (double)A_3.Height / (double)intervalCount;
        System.Collections.IList axisSeries = seriesList.GetSeriesOnAxis(axisKind, new TokenKind[] { chartKind });
        // A series that is not one of the percent-stacked series on its axis has no slot in the
        // stack, so an empty list is returned.
        int seriesPosition = seriesList.IndexOfSeries(A_2, axisKind, new TokenKind[] { chartKind });
        if (seriesPosition == -1)
        {
            return result;
        }

        int seriesIndex = A_2.GetIndex();
        System.Collections.ArrayList corners = new System.Collections.ArrayList();
        SampleCollection samples = A_2.GetSamples();
        for (int index = 0; index < samples.Count; index++)
        {
            DataPoint3 sample = samples.GetSample(index);
            // Each row splits into seriesCount bars, minus the shared overlap, plus one gap. With
            // a row of 60, 3 series, overlap 0 and gap 1.5, barHeight is 60/4.5 = 13.33 and
            // gapHeight is 20. Position 1 of row 0 then starts at 10 + 13.33 = 23.33.
            float barHeight = (float)rowHeight / (seriesCount - overlap * (seriesCount - 1) + gapWidth);
            float overlapHeight = barHeight * overlap;
            float gapHeight = barHeight * gapWidth;
            float offset = seriesPosition * (barHeight - overlapHeight);
            float top = (float)rowHeight * index + gapHeight / 2f + offset;
            // With on-tick layout, moving back half a row centres the group of bars on its tick
            // instead of starting it there.
            if (!categoryRange.IsCategoryBased() && !A_1.IsBetweenCategories())
            {
                top -= (float)(rowHeight / 2d);
            }
            // A reversed category axis counts rows down from the top. Otherwise rows count up from
            // the bottom, and barHeight is subtracted so top is the rectangle's upper edge.
            if (categoryRange.IsReversed())
            {
                top = A_3.Y + top;
            }
            else
            {
                top = A_3.Y + A_3.Height - top - barHeight;
            }

            System.Collections.ArrayList boxes = new System.Collections.ArrayList();
            // A null sample yields no boxes, but AppendRectangleCorners below still runs for that
            // index with the empty list.
            if (sample != null)
            {
                double value = sample.GetValue();
                double cumulative = value;
                double total = 0d;
                // cumulative is the far end of this bar within its stack: its own value plus
                // earlier series on the same side. Positive bars add earlier values above zero;
                // negative bars add earlier values at or below zero. With values 20, 30, -10,
                // position 1 ends at 50.
                if (value >= 0d)
                {
                    for (int i = 0; i < seriesPosition; i++)
                    {
                        DataPoint3 previous = ((DataSeries)axisSeries[i]).GetSamples().GetSample(index);
                        if (previous != null)
                        {
                            double previousValue = previous.GetValue();
                            if (previousValue > 0d)
                            {
                                cumulative += previousValue;
                            }
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < seriesPosition; i++)
                    {
                        DataPoint3 previous = ((DataSeries)axisSeries[i]).GetSamples().GetSample(index);
                        if (previous != null)
                        {
                            double previousValue = previous.GetValue();
                            if (previousValue <= 0d)
                            {
                                cumulative += previousValue;
                            }
                        }
                    }
                }

                // total sums absolute values across every stacked series at this index, this one
                // included, so the example gives 20 + 30 + 10 = 60.
                for (int i = 0; i < axisSeries.Count; i++)
                {
                    DataPoint3 other = ((DataSeries)axisSeries[i]).GetSamples().GetSample(index);
                    if (other != null)
                    {
                        double otherValue = other.GetValue();
                        total += System.Math.Abs(otherValue);
                    }
                }

                float width = 0f;
                float left = 0f;
                if (total != 0d)
                {
                    // Values become percent of total, then pixels over the value span. With a span
                    // of 0..100 and a width of 300, the value 30 gives 30*100/60 = 50%, which is
                    // 150 px, and cumulative 50 gives 83.33%, which is 250 px. A zero total leaves
                    // both at 0, marking the bar empty.
                    width = (float)System.Math.Abs(value) * 100f / (float)total / (float)(valueRange.GetMaximum() - valueRange.GetMinimum()) * A_3.Width;
                    left = (float)System.Math.Abs(cumulative) * 100f / (float)total / (float)(valueRange.GetMaximum() - valueRange.GetMinimum()) * A_3.Width;
                }
                bool empty = width == 0f;

                Axis axis = A_2.GetAxis();
                System.Drawing.PointF anchor = new System.Drawing.PointF(baseX, top + barHeight / 2f);
                double minus = 0d;
                double plus = 0d;
                float minusLength = 0f;
                float plusLength = 0f;
                // When the series has an axis object, its minus and plus extents are worked out in
                // value units and scaled exactly like bar widths. They are then placed at the
                // outer end of this stacked bar through SetBounds.
                if (axis != null)
                {
                    switch (axis.GetValueType())
                    {
                        // Custom takes per-index entries and uses 0 when the list is too short;
                        // FixedValue uses one value for both sides. Percentage takes that value as
                        // a percent of the absolute sample value.
                        case LabelPosition.Custom:
                            if (axis.GetMinusValues().Count > index)
                            {
                                minus = axis.ToDouble(axis.GetMinusValues()[index]);
                            }
                            else
                            {
                                minus = 0d;
                            }
                            if (axis.GetPlusValues().Count > index)
                            {
                                plus = axis.ToDouble(axis.GetPlusValues()[index]);
                            }
                            else
                            {
                                plus = 0d;
                            }
                            break;
                        case LabelPosition.FixedValue:
                            minus = axis.GetFixedValue();
                            plus = minus;
                            break;
                        case LabelPosition.Percentage:
                            minus = axis.GetFixedValue() * System.Math.Abs(value) / 100d;
                            plus = minus;
                            break;
                    }
                    // The extents become percent of total, matching the bar scaling, and become 0
                    // when the total is zero.
                    plus = total != 0d ? plus * 100d / total : 0d;
                    minus = total != 0d ? minus * 100d / total : 0d;
                    minusLength = (float)minus / (float)(valueRange.GetMaximum() - valueRange.GetMinimum()) * A_3.Width;
                    plusLength = (float)plus / (float)(valueRange.GetMaximum() - valueRange.GetMinimum()) * A_3.Width;
                    // The anchor moves from the zero line by the stacked length, towards the side
                    // of the value's sign, and flips when the value axis is reversed.
                    if (valueRange.IsReversed())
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
                    axis.SetBounds(anchor, minusLength, plusLength);
                }

                // left changes from a length into a screen x. Unreversed and positive, the bar
                // ends at baseX + left and starts width earlier, so baseX = X, left = 250 and
                // width = 150 start it at X + 100.
                if (valueRange.IsReversed())
                {
                    if (value >= 0d)
                    {
                        left = baseX - left;
                    }
                    else
                    {
                        left = baseX + left - width;
                    }
                }
                else
                {
                    if (value >= 0d)
                    {
                        left = baseX + left - width;
                    }
                    else
                    {
                        left = baseX - left;
                    }
                }

                System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(left, top, width, barHeight);
                // Horizontal clipping trims the bar to the plot, allowing one pixel past the right
                // edge.
                if (bounds.X < A_3.X)
                {
                    bounds.Width -= A_3.X - bounds.X;
                    bounds.X = (float)A_3.X;
                }
                if (bounds.Right > A_3.Right + 1)
                {
                    bounds.Width -= bounds.Right - A_3.Right;
                }
                // Bars lying fully above or below the plot are dropped; partly visible ones are
                // clipped to it vertically.
                if (bounds.Bottom >= A_3.Y && bounds.Y <= A_3.Bottom)
                {
                    if (bounds.Y < A_3.Y)
                    {
                        bounds.Height -= A_3.Y - bounds.Y;
                        bounds.Y = (float)A_3.Y;
                    }
                    else if (bounds.Bottom > A_3.Bottom)
                    {
                        bounds.Height -= bounds.Bottom - A_3.Bottom;
                    }

                    // A bar clipped below about a third of its height is dropped. For barHeight
                    // 13.33 that threshold is (12.33)/3 = 4.11, compared against height + 1.
                    if (bounds.Height + 1f >= (barHeight - 1f) / 3f)
                    {
                        // Zero-width bars are not drawn but are still reported and can still add
                        // to boxes.
                        if (!empty)
                        {
                            DrawBarFrame(A_0, sample, bounds, A_1.GetPalette(A_2.GetPaletteKey()).GetColor(seriesIndex), baseX, valueRange);
                        }

                        object[] entry = new object[4];
                        bool positive;
                        // A bar centred left of the zero line counts as negative. Otherwise any
                        // non-zero value counts as positive, and a zero value takes its side from
                        // the value axis direction.
                        if (bounds.X + bounds.Width / 2f < baseX)
                        {
                            positive = false;
                        }
                        else if (value != 0d)
                        {
                            positive = true;
                        }
                        else
                        {
                            positive = !valueRange.IsReversed();
                        }
                        entry[0] = seriesIndex;
                        entry[1] = index;
                        entry[2] = bounds;
                        entry[3] = positive;
                        // Blank samples are left out of the result but can still add their
                        // rectangle to boxes.
                        if (!sample.IsBlank())
                        {
                            result.Add(entry);
                        }
                        // boxes holds pairs of rectangle and side flag, in that order.
                        if (A_2.CollectsCorners())
                        {
                            boxes.Add(bounds);
                            boxes.Add(positive);
                        }
                    }
                }
            }
            // This runs once per sample index, and corners is passed by reference so each call
            // works on the list left by the previous one.
            AppendRectangleCorners(A_0, A_2, ref corners, boxes);
        }
        return result;
    }
}

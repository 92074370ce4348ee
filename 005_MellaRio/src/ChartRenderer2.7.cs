internal partial struct ChartRenderer2
{
    /// <summary>
    /// Inserts point into points ordered by X and skips null entries while comparing. The first
    /// branch scans from the front and inserts before the first entry whose X is at least point.X,
    /// so a point lands before existing entries with equal X; the other branch scans from the back
    /// and inserts after the last entry whose X is at most point.X, so it lands after them.
    /// Example: X values [1,3,5] with point.X 3 go to index 1 in the first branch and index 2 in
    /// the other.
    /// </summary>
    private static void InsertSortedPoint(System.Drawing.PointF point, System.Collections.ArrayList points, bool ascending)
    {
        int index;
        System.Drawing.PointF current;
        bool inserted = false;

        if (ascending)
        {
            for (index = 0; index <= points.Count - 1; index++)
            {
                if (points[index] == null) continue;
                current = (System.Drawing.PointF)points[index];
                if (point.X <= current.X)
                {
                    points.Insert(index, point);
                    inserted = true;
                    break;
                }
            }

            // No entry had X at least point.X (or the list is empty), so the point belongs at the
            // end.
            if (!inserted)
            {
                points.Add(point);
            }
        }
        else
        {
            // Walks backward past entries with a larger X; a null entry also stops the walk, and
            // the point goes right after it.
            for (index = points.Count - 1; index >= 0; index--)
            {
                if (points[index] != null)
                {
                    current = (System.Drawing.PointF)points[index];
                    if (!(point.X >= current.X))
                    {
                        continue;
                    }
                }

                if (index == points.Count - 1)
                {
                    points.Add(point);
                }
                else
                {
                    points.Insert(index + 1, point);
                }
                inserted = true;
                break;
            }

            // Every entry had a larger X (or the list is empty), so the point goes to the front.
            if (!inserted)
            {
                points.Insert(0, point);
            }
        }
    }

    /// <summary>
    /// Lays out one bar per sample of series in bounds and returns one object[5] per drawn,
    /// non-empty bar: series index, point index, clipped rectangle, category range and whether the
    /// bar counts as above the zero line. Bars of earlier bar series on the same axis stack under
    /// this one. Labels, error bars and series lines are drawn or registered along the way.
    /// </summary>
    internal static System.Collections.ArrayList BuildBarLayout(RenderContext context, DataSeries series, System.Drawing.Rectangle bounds, int categoryCount)
    {
        ChartModel2 chart = series.GetChart();
        TokenKind barKind = TokenKind.Bar;
        SeriesCollection collection = chart.GetSeriesCollection();
        AxisKind axisKind = series.GetAxisKind();
        ValueRange categoryRange;
        ValueRange valueRange;
        int barSeriesCount;

        // Primary and secondary axes each have their own category and value ranges and their own
        // count of bar series, which sets how many bars share a slot.
        if (axisKind == AxisKind.Primary)
        {
            categoryRange = chart.GetCategoryRange();
            valueRange = chart.GetValueRange();
            barSeriesCount = collection.CountSeries(AxisKind.Primary, barKind);
        }
        else
        {
            categoryRange = chart.GetSecondaryCategoryRange();
            valueRange = chart.GetSecondaryValueRange();
            barSeriesCount = collection.CountSeries(AxisKind.Secondary, barKind);
        }

        // Date category scales are laid out by LayoutSeries instead, and none of the slot logic
        // below applies.
        if (categoryRange.GetScaleKind() == ScaleKind2.Date)
        {
            return LayoutSeries(context, series, bounds);
        }

        double maximum;
        if (valueRange.IsLogarithmic())
        {
            maximum = MathHelper2.Log10(valueRange.GetMaximum());
        }
        else
        {
            maximum = valueRange.GetMaximum();
        }

        double minimum;
        if (valueRange.IsLogarithmic())
        {
            minimum = MathHelper2.Log10(valueRange.GetMinimum());
        }
        else
        {
            minimum = valueRange.GetMinimum();
        }

        // Pixel Y of the zero value: the share of the span above zero, scaled to the height.
        // Example: max 100, min -50, bounds.Y 0, height 300 gives 100/150*300 = 200. A reversed
        // range measures the same distance up from the bottom.
        float zeroLine;
        if (valueRange.IsReversed())
        {
            zeroLine = bounds.Bottom - (float)maximum / (float)(maximum - minimum) * bounds.Height;
        }
        else
        {
            zeroLine = bounds.Y + (float)maximum / (float)(maximum - minimum) * bounds.Height;
        }

        // Overlap and gap width arrive as percentages and become fractions of a bar width.
        float overlap = series.GetOverlap() / 100f;
        float gapWidth = series.GetGapWidth() / 100f;
        System.Collections.ArrayList result = new System.Collections.ArrayList();
        int slotCount;
        int categories = categoryCount;

        // A fixed category maximum replaces the passed category count.
        if (categoryRange.IsMaximumFixed)
        {
            categories = (int)categoryRange.GetMaximum();
        }

        // Between-categories or full-width layout gives one slot per category; otherwise bars sit
        // on tick marks, giving one slot fewer, but never fewer than 1 so the division below stays
        // defined.
        if (categoryRange.IsBetweenCategories() || chart.HasFullWidthCategories())
        {
            slotCount = categories;
        }
        else
        {
            slotCount = categories - 1;
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }

        double slotWidth = (double)bounds.Width / (double)slotCount;
        float seriesOffset = 0f;
        System.Collections.IList barSeries = collection.GetSeries(axisKind, new TokenKind[] { barKind });
        int seriesIndex = collection.IndexOfSeries(series, axisKind, new TokenKind[] { barKind });

        // The series is not among this axis's bar series, so nothing is laid out.
        if (seriesIndex == -1)
        {
            return new System.Collections.ArrayList();
        }

        int seriesNumber = series.GetIndex();
        SampleCollection samples = series.GetSamples();
        System.Collections.ArrayList previousSegment = new System.Collections.ArrayList();

        for (int pointIndex = 0; pointIndex < samples.Count; pointIndex++)
        {
            DataPoint3 point = samples.GetSample(pointIndex);
            // Splits the slot into barSeriesCount bars, less the shared overlaps, plus one gap.
            // Example: slot 100, two series, overlap 0, gap 150% gives bar width 100/3.5 ≈ 28.6
            // and gap ≈ 42.9; series 1 starts at 21.4 + 28.6 = 50, and the two bars and gap halves
            // fill the slot exactly.
            float barWidth = (float)slotWidth / (barSeriesCount - overlap * (barSeriesCount - 1) + gapWidth);
            float overlapWidth = barWidth * overlap;
            float gapSize = barWidth * gapWidth;
            seriesOffset = seriesIndex * (barWidth - overlapWidth);
            float left = (float)slotWidth * pointIndex + gapSize / 2f + seriesOffset;

            // On-tick layout shifts the bars back half a slot so they are centred on the tick.
            if (!categoryRange.IsBetweenCategories() && !chart.HasFullWidthCategories())
            {
                left -= (float)(slotWidth / 2d);
            }

            if (!categoryRange.IsReversed())
            {
                left = bounds.X + left;
            }
            else
            {
                // Reversed categories mirror the position from the right edge, so the bar's right
                // side lands where its left side would have been.
                left = bounds.X + bounds.Width - left - barWidth;
            }

            System.Collections.ArrayList currentSegment = new System.Collections.ArrayList();
            double value = point.GetValue();
            double stackedValue = value;

            // Stacks only like-signed values from earlier bar series at the same point: positives
            // onto a non-negative value, zero or negatives onto a negative one. stackedValue ends
            // up as the distance from zero to the bar's outer end.
            if (value >= 0d)
            {
                for (int previousIndex = 0; previousIndex < seriesIndex; previousIndex++)
                {
                    DataPoint3 previousPoint = ((DataSeries)barSeries[previousIndex]).GetSamples().GetSample(pointIndex);
                    if (previousPoint != null)
                    {
                        double previousValue = previousPoint.GetValue();
                        if (previousValue > 0d)
                        {
                            stackedValue += previousValue;
                        }
                    }
                }
            }
            else
            {
                for (int previousIndex = 0; previousIndex < seriesIndex; previousIndex++)
                {
                    DataPoint3 previousPoint = ((DataSeries)barSeries[previousIndex]).GetSamples().GetSample(pointIndex);
                    if (previousPoint != null)
                    {
                        double previousValue = previousPoint.GetValue();
                        if (previousValue <= 0d)
                        {
                            stackedValue += previousValue;
                        }
                    }
                }
            }

            // barHeight is this bar's own length and barTop the length out to its outer end, both
            // in pixels.
            float barHeight = (float)System.Math.Abs(value) / (float)(maximum - minimum) * bounds.Height;
            float barTop = (float)System.Math.Abs(stackedValue) / (float)(maximum - minimum) * bounds.Height;
            // A zero-length bar still yields a layout entry but gets no label cell.
            bool isHidden = barHeight == 0f;

            Axis errorBars = series.GetErrorBars();
            // Error bars are anchored at the bar's horizontal centre and at its outer end, found
            // by stepping barTop away from the zero line in the direction set by the sign and
            // reversal.
            if (errorBars != null && errorBars.GetScaleKind() != ScaleKind.None)
            {
                System.Drawing.PointF anchor = new System.Drawing.PointF(left + barWidth / 2f, zeroLine);
                double minusValue = 0d;
                double plusValue = 0d;

                switch (errorBars.GetValueType())
                {
                    // Custom values are per point; a point past the end of either list gets 0 on
                    // that side.
                    case LabelPosition.Custom:
                        if (errorBars.GetMinusValues().Count > pointIndex)
                        {
                            minusValue = errorBars.ToDouble(errorBars.GetMinusValues()[pointIndex]);
                        }
                        else
                        {
                            minusValue = 0d;
                        }

                        if (errorBars.GetPlusValues().Count > pointIndex)
                        {
                            plusValue = errorBars.ToDouble(errorBars.GetPlusValues()[pointIndex]);
                        }
                        else
                        {
                            plusValue = 0d;
                        }
                        break;
                    case LabelPosition.Fixed:
                        minusValue = errorBars.GetFixedValue();
                        plusValue = minusValue;
                        break;
                    // Percentage error is that percent of the point's absolute value, used for
                    // both sides; value types not handled leave both at 0.
                    case LabelPosition.Percentage:
                        minusValue = errorBars.GetFixedValue() * System.Math.Abs(value) / 100d;
                        plusValue = minusValue;
                        break;
                }

                float minusLength = (float)minusValue / (float)(maximum - minimum) * bounds.Height;
                float plusLength = (float)plusValue / (float)(maximum - minimum) * bounds.Height;

                if (valueRange.IsReversed())
                {
                    if (value < 0d)
                    {
                        anchor.Y -= barTop;
                    }
                    else
                    {
                        anchor.Y += barTop;
                    }
                }
                else
                {
                    if (value < 0d)
                    {
                        anchor.Y += barTop;
                    }
                    else
                    {
                        anchor.Y -= barTop;
                    }
                }

                errorBars.AddErrorBar(anchor, minusLength, plusLength);
            }

            // Turns the outer-end distance into the rectangle's top Y. Example, not reversed: a
            // positive bar stacked 60 px high with its own height 20 px gets top zeroLine-60 and
            // ends at zeroLine-40, where the earlier stack stops; a negative one gets top
            // zeroLine+60-20, starting where the earlier negative stack ends.
            if (valueRange.IsReversed())
            {
                if (value < 0d)
                {
                    barTop = zeroLine - barTop;
                }
                else
                {
                    barTop = zeroLine + barTop - barHeight;
                }
            }
            else
            {
                if (value < 0d)
                {
                    barTop = zeroLine + barTop - barHeight;
                }
                else
                {
                    barTop = zeroLine - barTop;
                }
            }

            // The rectangle adds 1 pixel of height, which a visible border takes back.
            if (point.GetBorder().IsVisible())
            {
                barHeight--;
            }

            System.Drawing.RectangleF barRect = new System.Drawing.RectangleF(left, barTop, barWidth, barHeight + 1f);

            // Clips the top to bounds; the bottom is clipped to bounds.Bottom only when it
            // overshoots by more than one pixel.
            if (barRect.Y < bounds.Y)
            {
                barRect.Height -= bounds.Y - barRect.Y;
                barRect.Y = bounds.Y;
            }

            if (barRect.Bottom > bounds.Bottom + 1)
            {
                barRect.Height -= barRect.Bottom - bounds.Bottom;
            }

            // Bars wholly outside bounds horizontally are skipped; otherwise one side is clipped,
            // the left side checked first.
            if (barRect.Right >= bounds.X && barRect.Left <= bounds.Right)
            {
                if (barRect.X < bounds.X)
                {
                    barRect.Width -= bounds.X - barRect.X;
                    barRect.X = bounds.X;
                }
                else if (barRect.Right > bounds.Right)
                {
                    barRect.Width -= barRect.Right - bounds.Right;
                }

                // Drops bars clipped to less than about a third of their width. Example: bar width
                // 28 leaves (28-1)/3 = 9, so the clipped width must be at least 8.
                if (barRect.Width + 1f >= (barWidth - 1f) / 3f)
                {
                    if (!isHidden)
                    {
                        DrawLabelCell(context, point, barRect, chart.GetPalette(series.GetPaletteKey()).GetColor(seriesNumber), zeroLine, valueRange);
                    }

                    object[] entry = new object[5];
                    bool isAbove;
                    // A bar centred above the zero line counts as above; a zero-value bar has no
                    // direction, so it counts as above unless the value range is reversed.
                    if (barRect.Y + barRect.Height / 2f < zeroLine)
                    {
                        isAbove = true;
                    }
                    else if (value != 0d)
                    {
                        isAbove = false;
                    }
                    else
                    {
                        isAbove = !valueRange.IsReversed();
                    }

                    entry[0] = seriesNumber;
                    entry[1] = pointIndex;
                    entry[2] = barRect;
                    entry[3] = categoryRange;
                    entry[4] = isAbove;

                    // Empty points get no result entry, but their rectangle can still feed series
                    // lines.
                    if (!point.IsEmpty())
                    {
                        result.Add(entry);
                    }

                    if (series.HasSeriesLines())
                    {
                        currentSegment.Add(barRect);
                        currentSegment.Add(isAbove);
                    }
                }
            }

            // Runs for every point; an empty currentSegment leaves the previous bar in place for
            // the next line.
            MergeSegments(context, series, ref previousSegment, currentSegment);
        }

        return result;
    }

    /// <summary>
    /// Draws one series line from the bar in previousSegment to the bar in currentSegment, each
    /// segment being [rectangle, isAbove]. It ends at the top edge of a bar that counts as above
    /// and the bottom edge otherwise. previousSegment is passed by ref because the current segment
    /// replaces it after drawing.
    /// </summary>
    private static void MergeSegments(RenderContext context, DataSeries series, ref System.Collections.ArrayList previousSegment, System.Collections.ArrayList currentSegment)
    {
        System.Drawing.RectangleF previousRect;
        bool previousAbove;
        System.Drawing.RectangleF currentRect;
        bool currentAbove;
        System.Drawing.PointF start;
        System.Drawing.PointF end;

        if (previousSegment.Count > 0 && currentSegment.Count > 0 && series.HasSeriesLines())
        {
            previousRect = (System.Drawing.RectangleF)previousSegment[0];
            previousAbove = (bool)previousSegment[1];
            currentRect = (System.Drawing.RectangleF)currentSegment[0];
            currentAbove = (bool)currentSegment[1];

            // The facing sides are joined: previous right to current left when the previous bar
            // lies left of the current one, previous left to current right otherwise, as with
            // reversed categories.
            if (previousRect.X < currentRect.X)
            {
                if (previousAbove)
                {
                    start = new System.Drawing.PointF(previousRect.Right, previousRect.Top);
                }
                else
                {
                    start = new System.Drawing.PointF(previousRect.Right, previousRect.Bottom);
                }

                if (currentAbove)
                {
                    end = new System.Drawing.PointF(currentRect.Left, currentRect.Top);
                }
                else
                {
                    end = new System.Drawing.PointF(currentRect.Left, currentRect.Bottom);
                }
            }
            else
            {
                if (previousAbove)
                {
                    start = new System.Drawing.PointF(previousRect.Left, previousRect.Top);
                }
                else
                {
                    start = new System.Drawing.PointF(previousRect.Left, previousRect.Bottom);
                }

                if (currentAbove)
                {
                    end = new System.Drawing.PointF(currentRect.Right, currentRect.Top);
                }
                else
                {
                    end = new System.Drawing.PointF(currentRect.Right, currentRect.Bottom);
                }
            }

            PenFactory.DrawLine(context, start, end, series.GetSeriesLineFormat());
        }

        // Only a non-empty segment replaces the previous one, so a bar skipped by clipping is
        // bridged by a line from the last drawn bar to the next.
        if (currentSegment.Count > 0)
        {
            previousSegment = currentSegment;
        }
    }
}

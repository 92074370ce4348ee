/*
 * Lays out the horizontal bars of one data series on a chart whose category axis runs vertically
 * and holds integer values counted in date intervals. ComputeBarLayout splits the plot rectangle's
 * height into equal slots, one per interval, and sizes each bar from the bar count and the overlap
 * and gap percentages. It shifts each bar by the series' position among the bar series of its axis
 * group and runs it horizontally from the baseline x A_4, stacking on earlier series' values of
 * the same sign. Each bar is clipped to the rectangle, passed to ArrangeCell, recorded as a label
 * entry, optionally fed to ConnectSegments, and reports an error-bar point to the series'
 * PlotSeries.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct SeriesLayout
{
    /// <summary>
    /// Returns one object[4] entry per drawn bar, holding {series index, category index, clipped
    /// RectangleF, labelOutside flag}; A_3 is the plot rectangle and A_4 the x pixel where the
    /// value baseline sits.
    /// </summary>
    private static ArrayList ComputeBarLayout(RenderContext A_0, ChartArea A_1,
                                  DataSeries2 A_2,
                                  Rectangle A_3,
                                  float A_4)
    {
        AxisKind axisGroup = A_2.afwd();
        ElementKind2 barKind = ElementKind2.Bar;
        LayoutEngine layout = A_1.akaz();
        AxisRange categoryAxis;
        AxisRange valueAxis;
        int barCount;
        ArrayList categories;
        // The series' axis group picks the axis pair, the count of bar series and the category
        // list, so primary and secondary bars are laid out independently.
        if (axisGroup == AxisKind.Primary)
        {
            categoryAxis = A_1.akau();
            valueAxis = A_1.akbb();
            barCount = layout.oml(AxisKind.Primary, barKind);
            categories = ListBuilder.awya(
            A_1.akaz().omi(), A_1.__n7a61b53701befdae0eeeffae());
        }
        else
        {
            categoryAxis = A_1.akav();
            valueAxis = A_1.akbc();
            barCount = layout.oml(AxisKind.Secondary, barKind);
            categories = ListBuilder.awya(
            A_1.akaz().omk(), A_1.__n7a61b53701befdae0eeeffae());
        }

        // Both settings are stored as percentages, so 50 becomes 0.5 here.
        float overlap = A_2.__n4ec9599fc203d176a301536c() / 100f;
        float gapWidth = A_2.__n4523540f1504cd17100c4835() / 100f;
        ArrayList entries = new ArrayList();
        int categoryCount = categories.Count;
        AxisScale scale = categoryAxis.__nd4735e3a265e16eee03f5971();
        int minDay = (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4();
        int maxDay = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();

        int intervals;
        // With either flag set, both end dates get their own slot (difference + 1); otherwise the
        // difference alone is used and kept at least 1 to avoid dividing by zero below.
        if (categoryAxis.__n5feceb66ffc86f38d952786c() || A_1.__ne29c9c180c6279b0b02abd6a())
        {
            intervals = GridRenderer.DateDifference(scale, maxDay, minDay, A_1.__n7a61b53701befdae0eeeffae()) + 1;
        }
        else
        {
            intervals = GridRenderer.DateDifference(scale, maxDay, minDay, A_1.__n7a61b53701befdae0eeeffae());
            if (intervals == 0)
            {
                intervals = 1;
            }
        }

        // Example: a height of 300 over 3 intervals gives slots 100 pixels tall.
        double slotHeight = (double)A_3.Height / (double)intervals;
        ArrayList segments = new ArrayList();
        for (int index = 0; index < categoryCount; index++)
        {
            DataPoint2 point = A_2.afvs().hgz(index);
            // The slot holds barCount bars minus the overlapped parts plus one gap; with a 100 px
            // slot, 2 bars, no overlap and a gap of 1.5, barHeight is 100 / 3.5 ≈ 28.57 and
            // gapHeight ≈ 42.86, which together fill the slot.
            float barHeight = (float)(slotHeight / (barCount - overlap * (barCount - 1) + gapWidth));
            float overlapHeight = barHeight * overlap;
            float gapHeight = barHeight * gapWidth;
            // Categories must parse as integers, or int.Parse throws; the value is then snapped to
            // the start of its interval so the offset counts whole intervals from minDay.
            int day = int.Parse(categories[index].ToString());
            day = GridRenderer.StartOfInterval(scale, day, A_1.__n7a61b53701befdae0eeeffae());
            int offset = GridRenderer.DateDifference(scale, day, minDay, A_1.__n7a61b53701befdae0eeeffae());
            float slotTop = (float)(slotHeight * offset);
            // Without either flag the dates sit on slot boundaries, so bars are moved back half a
            // slot to centre them there.
            if (!categoryAxis.__n5feceb66ffc86f38d952786c() && !A_1.__ne29c9c180c6279b0b02abd6a())
            {
                slotTop -= (float)(slotHeight / 2d);
            }

            float top;
            // When the flag is false, slots are counted upward from the bottom edge; otherwise
            // downward from the top edge, with half the gap on each side of the bar group.
            if (!categoryAxis.__n2c624232cdd221771294dfbb())
            {
                top = A_3.Y + A_3.Height - barHeight - slotTop - gapHeight / 2f;
            }
            else
            {
                top = (float)(A_3.Y + slotTop + gapHeight / 2f);
            }

            IList stackedSeries = layout.omj(axisGroup, new ElementKind2[] { barKind });
            // A series not found among the bar series of its group ends the layout with an empty
            // list, dropping any entries already built.
            int position = layout.omj(A_2, axisGroup, new ElementKind2[] { barKind });
            if (position == -1)
            {
                return new ArrayList();
            }

            int seriesIndex = A_2.afwg();
            if (!categoryAxis.__n2c624232cdd221771294dfbb())
            {
                // Each earlier position moves the bar one bar height, less the overlapped part,
                // further along the slot.
                top -= position * (barHeight - overlapHeight);
            }
            else
            {
                top += position * (barHeight - overlapHeight);
            }

            ArrayList connectors = new ArrayList();
            if (point != null)
            {
                double pointValue = point.__n8527a891e224136950ff32ca();
                double stackedValue = pointValue;
                // Positive and negative values stack separately: a positive bar adds only earlier
                // positive values, a negative bar only earlier zero or negative ones. Example:
                // earlier values 3 and -2 with a current 5 give stackedValue 8.
                if (pointValue >= 0d)
                {
                    for (int k = 0; k < position; k++)
                    {
                        DataPoint2 previous = ((DataSeries2)stackedSeries[k]).afvs().hgz(index);
                        if (previous != null)
                        {
                            double previousValue = previous.__n8527a891e224136950ff32ca();
                            if (previousValue > 0d)
                            {
                                stackedValue += previousValue;
                            }
                        }
                    }
                }
                else
                {
                    for (int k = 0; k < position; k++)
                    {
                        DataPoint2 previous = ((DataSeries2)stackedSeries[k]).afvs().hgz(index);
                        if (previous != null)
                        {
                            double previousValue = previous.__n8527a891e224136950ff32ca();
                            if (previousValue <= 0d)
                            {
                                stackedValue += previousValue;
                            }
                        }
                    }
                }

                // Both lengths scale by the value axis span; with a span of 20 and a width of 400,
                // a value of 5 is 100 px wide and a stack of 8 reaches 160 px from the baseline.
                float barWidth = (float)Math.Abs(pointValue) / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * A_3.Width;
                float barLeft = (float)Math.Abs(stackedValue) / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * A_3.Width;
                bool isEmpty = barWidth == 0f;

                // The error-bar point is set at the far end of the stacked bar, before barLeft is
                // turned into a left edge further down, so this block must stay ahead of that
                // conversion.
                PlotSeries errorBars = A_2.afvm();
                PointF errorPoint = new PointF(A_4, top + barHeight / 2f);
                if (errorBars != null)
                {
                    double plus = 0d;
                    double minus = 0d;
                    switch (errorBars.Kind())
                    {
                        case LabelPosition2.Custom:
                            // Custom amounts come from per-category lists, and a category past the
                            // end of either list gets 0 on that side.
                            if (errorBars.Labels().Count > index)
                            {
                                plus = errorBars.ConvertToDouble(errorBars.Labels()[index]);
                            }
                            else
                            {
                                plus = 0d;
                            }
                            if (errorBars.__nef2d127de37b942baad06145().Count > index)
                            {
                                minus = errorBars.ConvertToDouble(errorBars.__nef2d127de37b942baad06145()[index]);
                            }
                            else
                            {
                                minus = 0d;
                            }
                            break;
                        case LabelPosition2.Fixed:
                            plus = errorBars.Opacity();
                            minus = plus;
                            break;
                        case LabelPosition2.Percentage:
                            // Percentage amounts scale with the point's size: a setting of 10 on a
                            // value of 5 gives 0.5 on both sides.
                            plus = errorBars.Opacity() * Math.Abs(pointValue) / 100d;
                            minus = plus;
                            break;
                    }

                    float plusLength = (float)plus / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * A_3.Width;
                    float minusLength = (float)minus / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * A_3.Width;
                    if (valueAxis.__n2c624232cdd221771294dfbb())
                    {
                        if (pointValue < 0d)
                        {
                            errorPoint.X += barLeft;
                        }
                        else
                        {
                            errorPoint.X -= barLeft;
                        }
                    }
                    else
                    {
                        if (pointValue < 0d)
                        {
                            errorPoint.X -= barLeft;
                        }
                        else
                        {
                            errorPoint.X += barLeft;
                        }
                    }
                    errorBars.AddPoint(errorPoint, plusLength, minusLength);
                }

                // barLeft changes from a distance to the bar's left pixel; in the non-flagged
                // positive case above the bar spans A_4+60 to A_4+160.
                if (valueAxis.__n2c624232cdd221771294dfbb())
                {
                    if (pointValue >= 0d)
                    {
                        barLeft = A_4 - barLeft;
                    }
                    else
                    {
                        barLeft = A_4 + barLeft - barWidth;
                    }
                }
                else
                {
                    if (pointValue >= 0d)
                    {
                        barLeft = A_4 + barLeft - barWidth;
                    }
                    else
                    {
                        barLeft = A_4 - barLeft;
                    }
                }

                RectangleF bounds = new RectangleF(barLeft, top, barWidth, barHeight);
                // The top is clipped to the rectangle, while the bottom is only trimmed once it
                // passes the edge by more than one pixel.
                if (bounds.Y < A_3.Y)
                {
                    bounds.Height -= A_3.Y - bounds.Y;
                    bounds.Y = (float)A_3.Y;
                }
                if (bounds.Bottom > A_3.Bottom + 1)
                {
                    bounds.Height -= bounds.Bottom - A_3.Bottom;
                }

                // Bars lying wholly left or right of the rectangle are skipped; the rest are
                // trimmed to its horizontal extent.
                if (bounds.Right >= A_3.X && bounds.Left <= A_3.Right)
                {
                    if (bounds.X < A_3.X)
                    {
                        bounds.Width -= A_3.X - bounds.X;
                        bounds.X = (float)A_3.X;
                    }
                    if (bounds.Right > A_3.Right)
                    {
                        bounds.Width -= bounds.Right - A_3.Right;
                    }

                    // A bar is kept only while about a third of its height remains after clipping;
                    // for a 28.57 px bar, the clipped height must be at least about 8.19 px.
                    if (bounds.Height + 1f >= (barHeight - 1f) / 3f)
                    {
                        if (!isEmpty)
                        {
                            ArrangeCell(A_0, point, bounds, A_4, valueAxis);
                        }

                        object[] entry = new object[4];
                        bool labelOutside;
                        // Labels go outside when the bar's centre is right of the baseline, or
                        // when a zero value lies on an axis whose flag is false.
                        if (bounds.X + bounds.Width / 2f < A_4)
                        {
                            labelOutside = false;
                        }
                        else if (pointValue != 0d)
                        {
                            labelOutside = true;
                        }
                        else if (!valueAxis.__n2c624232cdd221771294dfbb())
                        {
                            labelOutside = true;
                        }
                        else
                        {
                            labelOutside = false;
                        }

                        entry[0] = seriesIndex;
                        entry[1] = index;
                        entry[2] = bounds;
                        entry[3] = labelOutside;
                        // Zero-width bars get no entry and no ArrangeCell call, but still add
                        // connector data below.
                        if (!isEmpty)
                        {
                            entries.Add(entry);
                        }

                        if (A_2.__nc6f3ac57944a531490cd3990())
                        {
                            connectors.Add(bounds);
                            connectors.Add(labelOutside);
                        }
                    }
                }
            }

            // Runs once per category, with an empty connectors list when the point is null or the
            // bar was dropped; segments carries state from one category to the next.
            ConnectSegments(A_0, A_2, ref segments, connectors);
        }
        return entries;
    }
}

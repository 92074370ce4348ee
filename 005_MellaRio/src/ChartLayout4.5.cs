/*
 * Computes horizontal bar geometry for a chart. One routine gives each category of a series a
 * rectangle whose width is that point's share of the category total, stacks it after earlier
 * series, clips it to the plot bounds and returns it as an entry for label work. A second routine
 * draws connector lines from a displaced label back to its bar. A third either hands off to
 * PlotBars or lays out side-by-side bars for each category and series, paints them and collects
 * label anchors for PlaceLabels. The routines share no fields and read everything from the
 * arguments they are given.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLayout4
{
    /// <summary>
    /// Returns object[4] entries of {series number, point index, clipped RectangleF, outside flag},
    /// one per visible non-empty bar. DrawOutline is called once per category, except categories
    /// whose total is zero.
    /// </summary>
    private static ArrayList CollectRowLayout(RenderContext2 context, ChartModel chart, DataSeries series, Rectangle bounds, float origin)
    {
        LegendPosition direction = series.agxv();
        TokenKind kind = TokenKind.Value;
        SeriesCollection2 collection = chart.alfb();
        AxisScale categoryAxis;
        AxisScale valueAxis;
        int groupCount;
        ArrayList categories;
        // The direction picks which pair of axes, which group count and which category list are
        // used; any value other than Column takes the second set.
        if (direction == LegendPosition.Column)
        {
            categoryAxis = chart.__n3fdba35f04dc8c462986c992();
            valueAxis = chart.alfd();
            groupCount = collection.owp(LegendPosition.Column, kind);
            categories = AxisLabelLayout.CollectDescendants(chart.alfb().owm(), chart.__n7a61b53701befdae0eeeffae());
        }
        else
        {
            categoryAxis = chart.alex();
            valueAxis = chart.alfe();
            groupCount = collection.owp(LegendPosition.Row, kind);
            categories = AxisLabelLayout.CollectDescendants(chart.alfb().owo(), chart.__n7a61b53701befdae0eeeffae());
        }

        // Both settings are read as percentages, so 50 becomes 0.5.
        float overlap = series.__n4ec9599fc203d176a301536c() / 100f;
        float gapWidth = series.__n4523540f1504cd17100c4835() / 100f;
        ArrayList result = new ArrayList();
        int categoryCount = categories.Count;
        AxisScale2 dateScale = categoryAxis.__nd4735e3a265e16eee03f5971();
        int minimum = (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4();
        int maximum = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();

        int slotCount;
        if (categoryAxis.__n5feceb66ffc86f38d952786c() || chart.__ne29c9c180c6279b0b02abd6a())
        {
            slotCount = LabelLayout2.DateDifference(dateScale, maximum, minimum, chart.__n7a61b53701befdae0eeeffae()) + 1;
        }
        else
        {
            slotCount = LabelLayout2.DateDifference(dateScale, maximum, minimum, chart.__n7a61b53701befdae0eeeffae());
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }

        double slotHeight = (double)bounds.Height / (double)slotCount;
        ArrayList outline = new ArrayList();
        for (int index = 0; index < categoryCount; index++)
        {
            DataPoint2 point = series.agxm().GetPoint(index);
            // One slot holds groupCount bars that overlap by the overlap fraction, plus one gap.
            // For example, slotHeight 60, 3 groups, overlap 0.5 and gap 1.5 give 60 / (3 - 1 +
            // 1.5) = 17.14.
            float barHeight = (float)(slotHeight / (groupCount - overlap * (groupCount - 1) + gapWidth));
            float overlapHeight = barHeight * overlap;
            float gapHeight = barHeight * gapWidth;
            // Category labels must be integer text; int.Parse throws a FormatException otherwise.
            int category = int.Parse(categories[index].ToString());
            category = LabelLayout2.ResolveDatePeriodStart(dateScale, category, chart.__n7a61b53701befdae0eeeffae());
            // The category is snapped to its period start and then measured in whole slots from
            // the axis minimum.
            int offsetSlots = LabelLayout2.DateDifference(dateScale, category, minimum, chart.__n7a61b53701befdae0eeeffae());
            float offset = (float)(slotHeight * offsetSlots);
            // In the non-inclusive slot mode, the bar is pulled back half a slot: slotHeight 60
            // with 2 slots gives 120 - 30 = 90.
            if (!categoryAxis.__n5feceb66ffc86f38d952786c() && !chart.__ne29c9c180c6279b0b02abd6a())
            {
                offset -= (float)(slotHeight / 2d);
            }

            float top;
            // With this flag, rows run downward from bounds.Y. Otherwise they run upward from the
            // bottom edge, so barHeight is subtracted to get the rectangle's top. Half the gap is
            // applied in both cases.
            if (categoryAxis.__n73475cb40a568e8da8a045ce())
            {
                top = (float)(bounds.Y + offset + gapHeight / 2f);
            }
            else
            {
                top = bounds.Y + bounds.Height - barHeight - offset - gapHeight / 2f;
            }

            IList seriesList = collection.own(direction, new TokenKind[] { kind });
            int seriesIndex = collection.own(series, direction, new TokenKind[] { kind });
            // A series missing from the filtered list ends the whole call with an empty list,
            // discarding entries already gathered.
            if (seriesIndex == -1)
            {
                return new ArrayList();
            }
            int seriesNumber = series.agxx();
            // Each earlier series moves the bar by one bar height less the overlap, in the same
            // direction the rows run.
            if (categoryAxis.__n73475cb40a568e8da8a045ce())
            {
                top += seriesIndex * (barHeight - overlapHeight);
            }
            else
            {
                top -= seriesIndex * (barHeight - overlapHeight);
            }

            ArrayList outlineRects = new ArrayList();
            if (point != null)
            {
                double value = point.__n8527a891e224136950ff32ca();
                double stacked = value;
                double total = 0d;
                // Positive and negative values stack separately. A value of 0 or more adds only
                // earlier positive values, and a negative value adds only earlier values of 0 or
                // less. For example, earlier values 10 and -5 with a current value of 20 give
                // stacked = 30.
                if (value >= 0d)
                {
                    for (int i = 0; i < seriesIndex; i++)
                    {
                        DataPoint2 other = ((DataSeries)seriesList[i]).agxm().GetPoint(index);
                        if (other != null)
                        {
                            double otherValue = other.__n8527a891e224136950ff32ca();
                            if (otherValue > 0d)
                            {
                                stacked += otherValue;
                            }
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < seriesIndex; i++)
                    {
                        DataPoint2 other = ((DataSeries)seriesList[i]).agxm().GetPoint(index);
                        if (other != null)
                        {
                            double otherValue = other.__n8527a891e224136950ff32ca();
                            if (otherValue <= 0d)
                            {
                                stacked += otherValue;
                            }
                        }
                    }
                }

                // The total is the sum of absolute values over every series in this category,
                // including later ones, so widths are shares of the whole category.
                for (int i = 0; i < seriesList.Count; i++)
                {
                    DataPoint2 other = ((DataSeries)seriesList[i]).agxm().GetPoint(index);
                    if (other != null)
                    {
                        total += Math.Abs(other.__n8527a891e224136950ff32ca());
                    }
                }

                // Skipping here also skips the DrawOutline call at the end of the loop body for
                // this category.
                if (total == 0d)
                {
                    continue;
                }

                // Width is the point's percentage of the total mapped across the value axis range.
                // For example, value 20, total 50, axis 0–100 and width 400 give 40 / 100 * 400 =
                // 160. With stacked = 30, left comes to 240, which is the far end of the bar
                // measured from the origin.
                float width = (float)Math.Abs(value) * 100f / (float)total / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Width;
                float left = (float)Math.Abs(stacked) * 100f / (float)total / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Width;
                bool empty = width == 0f;

                SeriesErrorBars errorBars = series.agxg();
                PointF anchor = new PointF(origin, top + barHeight / 2f);
                double firstValue = 0d;
                double secondValue = 0d;
                float firstWidth = 0f;
                float secondWidth = 0f;
                // Only the three listed modes set error amounts; any other mode leaves both at
                // zero. The amounts are converted to the same percentage-of-total scale, then to
                // pixels, like the bar width.
                if (errorBars != null)
                {
                    switch (errorBars.__ne7f6c011776e8db7cd330b54())
                    {
                        case LabelMode.Custom:
                            firstValue = errorBars.__n4b227777d4dd1fc61c6f884f().Count > index
                                ? errorBars.yct(errorBars.__n4b227777d4dd1fc61c6f884f()[index])
                                : 0d;
                            secondValue = errorBars.__nef2d127de37b942baad06145().Count > index
                                ? errorBars.yct(errorBars.__nef2d127de37b942baad06145()[index])
                                : 0d;
                            break;
                        case LabelMode.Fixed:
                            firstValue = errorBars.__nd4735e3a265e16eee03f5971();
                            secondValue = firstValue;
                            break;
                        case LabelMode.Percentage:
                            firstValue = errorBars.__nd4735e3a265e16eee03f5971() * Math.Abs(value) / 100d;
                            secondValue = firstValue;
                            break;
                    }

                    secondValue = secondValue * 100d / total;
                    firstValue = firstValue * 100d / total;
                    firstWidth = (float)firstValue / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Width;
                    secondWidth = (float)secondValue / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Width;
                    // The anchor starts at the origin, level with the middle of the bar, and moves
                    // to the bar's far end. Which way it moves depends on the axis flag and the
                    // sign of the value.
                    if (valueAxis.__n73475cb40a568e8da8a045ce())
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
                    errorBars.yct(anchor, firstWidth, secondWidth);
                }

                float barLeft;
                // The rectangle starts at the bar's far end or its near end, depending on axis
                // direction and sign. For example, origin 50, left 240 and width 160 on an
                // unflagged axis with a positive value give a bar from 130 to 290.
                if (valueAxis.__n73475cb40a568e8da8a045ce())
                {
                    barLeft = value >= 0d ? origin - left : origin + left - width;
                }
                else
                {
                    barLeft = value >= 0d ? origin + left - width : origin - left;
                }

                RectangleF barRect = new RectangleF(barLeft, top, width, barHeight);
                // The top is clipped exactly. The bottom is trimmed only when it overflows by more
                // than one pixel, and then it is cut back to bounds.Bottom.
                if (barRect.Y < bounds.Y)
                {
                    barRect.Height -= bounds.Y - barRect.Y;
                    barRect.Y = (float)bounds.Y;
                }
                if (barRect.Bottom > bounds.Bottom + 1)
                {
                    barRect.Height -= barRect.Bottom - bounds.Bottom;
                }

                // Bars lying wholly outside the horizontal bounds are dropped. The left edge is
                // tested first, and when it is trimmed the right edge is not checked.
                if (barRect.Right >= bounds.X && barRect.Left <= bounds.Right)
                {
                    if (barRect.X < bounds.X)
                    {
                        barRect.Width -= bounds.X - barRect.X;
                        barRect.X = (float)bounds.X;
                    }
                    else if (barRect.Right > bounds.Right)
                    {
                        barRect.Width -= barRect.Right - bounds.Right;
                    }

                    // A bar survives vertical clipping only if it keeps roughly a third of its
                    // height. For barHeight 16 the test is height + 1 >= 5.
                    if (barRect.Height + 1f >= (barHeight - 1f) / 3f)
                    {
                        if (!empty)
                        {
                            ClampLabelRect(context, point, barRect, origin, valueAxis);
                        }

                        object[] entry = new object[4];
                        bool outside;
                        // A bar centred left of the origin is not outside. A zero value follows
                        // the axis flag, and anything else counts as outside.
                        if (barRect.X + barRect.Width / 2f < origin)
                        {
                            outside = false;
                        }
                        else if (value == 0d)
                        {
                            outside = !valueAxis.__n73475cb40a568e8da8a045ce();
                        }
                        else
                        {
                            outside = true;
                        }
                        entry[0] = seriesNumber;
                        entry[1] = index;
                        entry[2] = barRect;
                        entry[3] = outside;
                        // Zero-width bars get no label clamping and no result entry, but can still
                        // be outlined.
                        if (!empty)
                        {
                            result.Add(entry);
                        }
                        if (series.__nc6f3ac57944a531490cd3990())
                        {
                            // The outline list holds rectangle and flag pairs, alternating.
                            outlineRects.Add(barRect);
                            outlineRects.Add(outside);
                        }
                    }
                }
            }
            // The outline list is passed by ref and lives across categories, so DrawOutline can
            // carry or replace it from one category to the next.
            DrawOutline(context, series, ref outline, outlineRects);
        }
        return result;
    }

    /// <summary>
    /// Only one branch runs, the first that matches, and only for a label with nonzero size. The
    /// line starts at the label's top centre in the first case and its bottom centre in the second.
    /// </summary>
    internal static void DrawConnector(DataPoint2 point, Rectangle bounds, RenderContext2 context)
    {
        RectangleF label = point.arsn();
        bool hasSize = label.Width > 0f || label.Height > 0f;
        if ((label.X + label.Width < bounds.X || label.Y - label.Height > bounds.Y) && hasSize)
        {
            Pen pen = new Pen(Color.Black);
            PointF start = new PointF(label.X + label.Width / 2f, label.Y);
            PointF end = new PointF((float)bounds.X, (float)(bounds.Y + bounds.Height / 2));
            // If the label lies within 3 pixels of the bar's left-middle, or to its right, one
            // straight line goes to the bar's bottom centre. Otherwise a 3-pixel horizontal stub
            // enters the left-middle and a line joins it to the label. For example, bounds X=100,
            // Y=50, H=20 and start X=60 give an elbow at (97, 60).
            if (end.X - 3f < start.X)
            {
                end = new PointF((float)(bounds.X + bounds.Width / 2), (float)(bounds.Y + bounds.Height));
                context.__n5feceb66ffc86f38d952786c(pen, start, end);
            }
            else
            {
                PointF elbow = new PointF(end.X - 3f, end.Y);
                context.__n5feceb66ffc86f38d952786c(pen, elbow, end);
                context.__n5feceb66ffc86f38d952786c(pen, start, elbow);
            }
            return;
        }

        if ((label.X + label.Width < bounds.X || label.Y + label.Height < bounds.Y) && hasSize)
        {
            Pen pen = new Pen(Color.Black);
            PointF start = new PointF(label.X + label.Width / 2f, label.Y + label.Height);
            PointF end = new PointF((float)bounds.X, (float)(bounds.Y + bounds.Height / 2));
            // Same routing as above, but a straight line ends at the bar's top centre.
            if (end.X - 3f < start.X)
            {
                end = new PointF((float)(bounds.X + bounds.Width / 2), (float)bounds.Y);
                context.__n5feceb66ffc86f38d952786c(pen, start, end);
            }
            else
            {
                PointF elbow = new PointF(end.X - 3f, end.Y);
                context.__n5feceb66ffc86f38d952786c(pen, elbow, end);
                context.__n5feceb66ffc86f38d952786c(pen, start, elbow);
            }
        }
    }

    /// <summary>
    /// Builds {series number, point index, label anchor} elements for every drawable point and
    /// passes them all to PlaceLabels once both loops finish.
    /// </summary>
    internal static void LayoutSeries(RenderContext2 context, ChartModel chart, float origin, double baseValue, int categoryCount)
    {
        SeriesCollection2 collection = chart.alfb();
        int seriesCount = collection.Count;
        AxisScale valueAxis = chart.alfd();
        AxisScale categoryAxis = chart.__n3fdba35f04dc8c462986c992();
        // With this label position the whole layout is delegated to PlotBars, and nothing below
        // runs.
        if (categoryAxis.__n4e07408562bedb8b60ce05c1() == LabelPosition2.Category)
        {
            PlotBars(context, chart, origin, baseValue);
            return;
        }

        ArrayList elements = new ArrayList();
        float categoryHeight = chart.alfh().agva() / categoryCount;
        float barHeight = chart.alfh().agut(true, categoryCount, seriesCount);
        float depth = chart.alfh().agvc();
        // The gap is a percentage of one bar height.
        float gapHeight = barHeight * chart.__n670671cd97404156226e5079() / 100f;
        for (int category = 0; category < categoryCount; category++)
        {
            // The series list is fetched again for each category and, under the axis flag,
            // reversed. Point indices are mirrored to match, so with 5 categories category 0 reads
            // point 4.
            ArrayList seriesList = collection.owv();
            if (categoryAxis.__n73475cb40a568e8da8a045ce())
            {
                seriesList.Reverse();
            }
            for (int i = 0; i < seriesList.Count; i++)
            {
                DataSeries series = (DataSeries)seriesList[i];
                int seriesNumber = series.agxx();
                float offset = i * barHeight;
                // The offset from the category start is converted to a top measured back from the
                // layout reference. For example, categoryHeight 40, category 2, gap 4, i 1 and
                // barHeight 12 give 94, and a reference of 300 gives 206.
                float top = categoryHeight * category + gapHeight / 2f + offset;
                top = chart.alfh().agux() - top;
                DataPointCollection points = series.agxm();
                int pointIndex = category;
                if (categoryAxis.__n73475cb40a568e8da8a045ce())
                {
                    pointIndex = categoryCount - 1 - pointIndex;
                }
                DataPoint2 point = points.GetPoint(pointIndex);
                // Missing points and points with this flag set produce no bar and no label
                // element.
                if (point == null || point.__n5feceb66ffc86f38d952786c())
                {
                    continue;
                }

                double scaled = valueAxis.__n2c624232cdd221771294dfbb(point.__n8527a891e224136950ff32ca());
                // The length is the axis-transformed value minus baseValue, as a fraction of the
                // axis range, times the layout extent. For example, 30 on a 0–60 axis over 400
                // gives 200. It is negated under the value axis flag.
                float length = (float)(scaled - baseValue) / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * chart.alfh().aguy();
                if (valueAxis.__n73475cb40a568e8da8a045ce())
                {
                    length = -length;
                }

                // Painting comes before the anchor is computed. Both use the same geometry, so the
                // label anchor matches the drawn bar.
                PaintBevelStates(context, point, chart, top, barHeight, depth, origin, length, double.NaN);
                PointF anchor = ComputeLabelOffset(chart, top, barHeight, depth, origin, length);
                object[] element = new object[3];
                element[0] = seriesNumber;
                element[1] = pointIndex;
                element[2] = anchor;
                elements.Add(element);
            }
        }
        PlaceLabels(context, chart, elements);
    }
}

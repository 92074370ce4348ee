/*
 * Lays out one series of a percent-stacked line chart. It picks the primary or secondary axis
 * pair, sends date category axes to LayoutRows, and otherwise places each point of every
 * percent-stacked series at its running share of that category's total. The first pass draws error
 * bars, drop lines, markers and the connecting path for the requested series only, but keeps the
 * pixel positions of all stacked series. A second pass over categories uses those positions to
 * draw high-low lines and up/down bars. It returns label entries for the requested series'
 * non-empty points.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelLayout3
{
    /// <summary>
    /// Returns object[4] entries of {series index, point index, PointF location, category axis}.
    /// pointCount sets how many categories are read from each stacked series, and dropLineBottom is
    /// the y where drop lines end.
    /// </summary>
    internal static ArrayList LayoutPercentStackedLines(RenderContext context, ChartSeries2 series, Rectangle bounds, float dropLineBottom, int pointCount)
    {
        ChartModel2 chart = series.Presentation();
        // Only sibling series built from one of these two templates, on the same axis mode, count
        // as part of the stack.
        SymbolSet[] templates = new SymbolSet[2];
        templates[0] = SymbolSet.PercentStackedLine;
        templates[1] = SymbolSet.PercentStackedLineWithMarkers;
        ArrowType2 mode = series.Mode();

        AxisRange categoryAxis;
        AxisRange valueAxis;
        if (mode == ArrowType2.Secondary)
        {
            categoryAxis = chart.SecondaryCategoryAxis();
            valueAxis = chart.SecondaryValueAxis();
        }
        else
        {
            categoryAxis = chart.PrimaryCategoryAxis();
            valueAxis = chart.PrimaryValueAxis();
        }

        // With a date category axis the whole layout, labels included, comes from LayoutRows.
        if (categoryAxis.Kind() == AxisKind.Date)
        {
            return LayoutRows(context, series, bounds, dropLineBottom);
        }

        // zeroY is the pixel row of value zero. With min 0, max 100, Y 10 and height 200 on a
        // normal axis it is 10 + 100/100 * 200 = 210, the bottom edge; with min -100 it is 110,
        // the middle.
        float zeroY = 0f;
        if (valueAxis.IsReversed())
        {
            zeroY = bounds.Bottom - (float)valueAxis.Maximum() / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * bounds.Height;
        }
        else
        {
            zeroY = bounds.Y + (float)valueAxis.Maximum() / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * bounds.Height;
        }

        NodeList allSeries = chart.Series();
        int seriesCount = allSeries.Count;
        // Duration is a percentage, so 150 gives a gap of 1.5 bar widths, used for the up/down bar
        // width at the end.
        float gapWidth = series.Duration() / 100f;
        bool showDropLines = series.Loop();
        ShapeFormat2 dropLineFormat = series.Start();
        ShapeFormat2 highLowFormat = series.End2();
        BorderStyle3 upBarStyle = series.Fill();
        BorderStyle3 downBarStyle = series.Background();
        ArrayList labels = new ArrayList();

        // Between categories each point owns a full slot; otherwise points sit on slot edges, so n
        // points span n-1 slots, kept at least 1 so a single point does not divide by zero.
        int slotCount = 0;
        if (categoryAxis.IsBetweenCategories() || chart.IsBetweenCategories())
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

        double slotWidth = (double)bounds.Width / (double)slotCount;
        ArrayList seriesPoints = new ArrayList();
        IList stacked = allSeries.GetNodesByKindAndTemplates(mode, templates);

        for (int s = 0; s < stacked.Count; s++)
        {
            ChartSeries2 current = (ChartSeries2)stacked[s];
            // stackIndex is the series' position in the stack, and the loops below sum the series
            // stored before that position.
            int stackIndex = allSeries.IndexOfNodeByKindAndTemplates(current, mode, templates);
            int seriesIndex = current.IndexInParent();
            Pen pen = StrokeDrawing.CreatePen(current.Trigger());
            ArrayList points = new ArrayList();
            DataSeries values = current.Values2();

            for (int p = 0; p < pointCount; p++)
            {
                DataPoint point = values.PointAt(p);
                if (point == null)
                {
                    // A null placeholder keeps list positions equal to category indices, which the
                    // second pass relies on when it reads points[p].
                    points.Add(null);
                    continue;
                }

                // The pen is replaced at every non-null point, so the path is stroked with the
                // last point's line format, or with the series' own format when every point is
                // null.
                pen = StrokeDrawing.CreatePen(point.LineFormat());
                // With slotWidth 50, point 2 gets x = 101, or 126 between categories. A reversed
                // category axis mirrors it from the right edge.
                double x = (float)slotWidth * p + 1f;
                if (categoryAxis.IsBetweenCategories() || chart.IsBetweenCategories())
                {
                    x += (float)(slotWidth / 2d);
                }
                if (categoryAxis.IsReversed())
                {
                    x = bounds.X + bounds.Width - x;
                }
                else
                {
                    x = bounds.X + x;
                }

                double value = point.Value();
                double stackedValue = value;
                double total = 0d;
                // Positive and negative values stack separately. A positive point adds only the
                // positive values below it, and a negative point adds only the non-positive ones.
                if (value >= 0d)
                {
                    for (int k = 0; k < stackIndex; k++)
                    {
                        DataPoint below = ((ChartSeries2)stacked[k]).Values2().PointAt(p);
                        if (below == null)
                        {
                            continue;
                        }
                        double belowValue = below.Value();
                        if (belowValue > 0d)
                        {
                            stackedValue += belowValue;
                        }
                    }
                }
                else
                {
                    for (int k = 0; k < stackIndex; k++)
                    {
                        DataPoint below = ((ChartSeries2)stacked[k]).Values2().PointAt(p);
                        if (below == null)
                        {
                            continue;
                        }
                        double belowValue = below.Value();
                        if (belowValue <= 0d)
                        {
                            stackedValue += belowValue;
                        }
                    }
                }

                // The total is the sum of absolute values of all stacked series in this category,
                // so each column adds up to 100 percent.
                for (int k = 0; k < stacked.Count; k++)
                {
                    DataPoint other = ((ChartSeries2)stacked[k]).Values2().PointAt(p);
                    if (other != null)
                    {
                        total += Math.Abs(other.Value());
                    }
                }

                float offset = 0f;
                if (total != 0d)
                {
                    // For values 20, 30 and 50 the third series stacks to 100 of a total of 100.
                    // On a 0 to 100 axis its offset is the full height, and the second series at
                    // 50 gets half.
                    offset = (float)Math.Abs(stackedValue) * 100f / (float)total / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * bounds.Height;
                }

                //error bars
                ValueSeries errorBars = series.Path();
                PointF errorPoint = new PointF((float)x, zeroY);
                double plus = 0d;
                double minus = 0d;
                float plusLength = 0f;
                float minusLength = 0f;
                // Error amounts use the requested series' error bar settings, but they are
                // measured around each stacked point.
                if (errorBars != null && !point.IsEmpty())
                {
                    switch (errorBars.Type())
                    {
                        case LabelMode.Custom:
                            double custom = 0d;
                            // A missing entry counts as zero. A failed conversion is logged rather
                            // than thrown, and custom keeps the value it held before the failed
                            // call.
                            try
                            {
                                custom = errorBars.PlusValues().Count <= p ? 0d : Convert.ToDouble(errorBars.PlusValues()[p]);
                            }
                            catch (Exception ex)
                            {
                                GraphicsUtils.LogException(ex);
                            }
                            plus = custom;
                            try
                            {
                                custom = errorBars.MinusValues().Count <= p ? 0d : Convert.ToDouble(errorBars.MinusValues()[p]);
                            }
                            catch (Exception ex)
                            {
                                GraphicsUtils.LogException(ex);
                            }
                            minus = custom;
                            break;
                        case LabelMode.FixedValue:
                            plus = errorBars.Value();
                            minus = plus;
                            break;
                        case LabelMode.Percentage:
                            // Percentage error is a share of the point's own absolute value, e.g.
                            // 10 percent of -40 gives 4 each way.
                            plus = errorBars.Value() * Math.Abs(value) / 100d;
                            minus = plus;
                            break;
                    }

                    // Error amounts are turned into percentages of the same category total as the
                    // point, so the bar lengths match the plotted scale. A zero total gives
                    // zero lengths here.
                    minus = total != 0d ? minus * 100d / total : 0d;
                    plus = total != 0d ? plus * 100d / total : 0d;
                    plusLength = (float)plus / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * bounds.Height;
                    minusLength = (float)minus / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * bounds.Height;

                    // The error bar anchor moves from zeroY by the same offset and direction as
                    // the plotted point below.
                    if (valueAxis.IsReversed())
                    {
                        if (value < 0d)
                        {
                            errorPoint.Y -= offset;
                        }
                        else
                        {
                            errorPoint.Y += offset;
                        }
                    }
                    else
                    {
                        if (value < 0d)
                        {
                            errorPoint.Y += offset;
                        }
                        else
                        {
                            errorPoint.Y -= offset;
                        }
                    }
                }

                // Even so, error bars are drawn only for the requested series.
                if (current.Equals(series) && !point.IsEmpty() && errorBars != null)
                {
                    errorBars.Draw(errorPoint, plusLength, minusLength);
                }

                float pointY;
                // On a normal value axis a positive share moves up from zeroY and a negative one
                // moves down. A reversed axis swaps both directions.
                if (valueAxis.IsReversed())
                {
                    if (value < 0d)
                    {
                        pointY = zeroY - offset;
                    }
                    else
                    {
                        pointY = zeroY + offset;
                    }
                }
                else
                {
                    if (value < 0d)
                    {
                        pointY = zeroY + offset;
                    }
                    else
                    {
                        pointY = zeroY - offset;
                    }
                }

                PointF location = new PointF((float)x, pointY);
                points.Add(location);

                // Other stacked series only give positions for the second pass. Drawing and labels
                // belong to the requested series.
                if (current.Equals(series))
                {
                    if (showDropLines)
                    {
                        StrokeDrawing.DrawSegment(context, (float)x, pointY, (float)x, dropLineBottom, dropLineFormat);
                    }
                    // The marker is drawn for empty points too, but only non-empty points get a
                    // label entry.
                    ParagraphLayout.DrawBulletGlyph(context, (float)x, pointY, point.Marker(), (float)point.Marker().Size());
                    if (!point.IsEmpty())
                    {
                        object[] label = new object[4];
                        label[0] = seriesIndex;
                        label[1] = p;
                        label[2] = location;
                        label[3] = categoryAxis;
                        labels.Add(label);
                    }
                }
            }

            if (current.Equals(series))
            {
                RenderPathSegments(context, current, points, pen, bounds);
            }
            // Positions of every stacked series are kept, in stack order, for the high-low and
            // up/down pass.
            seriesPoints.Add(points);
        }

        //high-low lines and up/down bars
        for (int p = 0; p < pointCount; p++)
        {
            // For each category these track the extreme y values and the y of the first and last
            // stacked series, skipping series with no point there.
            bool hasMax = false;
            bool hasMin = false;
            float maxY = 0f;
            float minY = 0f;
            float lineX = 0f;
            bool hasFirst = false;
            bool hasLast = false;
            float firstY = 0f;
            float lastY = 0f;

            for (int s = 0; s < seriesPoints.Count; s++)
            {
                ArrayList points = (ArrayList)seriesPoints[s];
                if (points.Count <= p || points[p] == null)
                {
                    continue;
                }

                PointF location = (PointF)points[p];
                lineX = location.X;
                // The first point sets maxY. The second sorts the pair so that maxY is the larger
                // pixel y, which is lower on screen. Later points only widen the range.
                if (!hasMax)
                {
                    maxY = location.Y;
                    hasMax = true;
                }
                else if (!hasMin)
                {
                    if (maxY < location.Y)
                    {
                        minY = maxY;
                        maxY = location.Y;
                    }
                    else
                    {
                        minY = location.Y;
                    }
                    hasMin = true;
                }
                else
                {
                    if (maxY < location.Y)
                    {
                        maxY = location.Y;
                    }
                    if (minY > location.Y)
                    {
                        minY = location.Y;
                    }
                }

                // The bars compare series 0 with the last stacked series. seriesPoints holds
                // only the stacked series, so the last bar edge comes from its last entry.
                if (s == 0)
                {
                    firstY = location.Y;
                    hasFirst = true;
                }
                else if (s == seriesPoints.Count - 1)
                {
                    lastY = location.Y;
                    hasLast = true;
                }
            }

            // A high-low line needs at least two points in the category and is drawn only when
            // FitWithin, which can change the coordinates by reference, returns true. lineX comes
            // from the last series that had a point.
            if (series.Reversed() && hasMax && hasMin && FitWithin(bounds, ref lineX, ref maxY, ref lineX, ref minY))
            {
                StrokeDrawing.DrawSegment(context, lineX, maxY, lineX, minY, highLowFormat);
            }

            if (series.MinDelay() && hasFirst && hasLast)
            {
                // With slotWidth 100 and a gap of 1.5, each bar is (int)(100 / 2.5) = 40 pixels
                // wide, centred on lineX.
                int barWidth = (int)(slotWidth / (1f + gapWidth));
                RectangleF bar = default(RectangleF);
                // In pixel terms, a first series at or above the last one on screen gets the
                // down-bar style, and equal values give a zero-height down bar. Otherwise the bar
                // spans lastY to firstY with the up-bar style.
                if (firstY <= lastY)
                {
                    bar.Width = (float)barWidth;
                    bar.Height = lastY - firstY;
                    bar.X = lineX - bar.Width / 2f;
                    bar.Y = firstY;
                    DrawCellBackground(context, downBarStyle, bar);
                }
                else
                {
                    bar.Width = (float)barWidth;
                    bar.Height = firstY - lastY;
                    bar.X = lineX - bar.Width / 2f;
                    bar.Y = lastY;
                    DrawCellBackground(context, upBarStyle, bar);
                }
            }
        }

        // Only the requested series' points are listed, in category order, for later label
        // placement.
        return labels;
    }
}

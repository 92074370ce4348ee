/*
 * Lays out one series of a 100%-stacked horizontal bar chart and returns a list of label rows for
 * its bars. The value-axis origin is found first, and each point's bar is then placed in its
 * category row. Its offset along the value axis comes from the same-sign values of earlier series
 * in its group. The bar is scaled as a percent of the summed magnitudes at that point, clipped to
 * the plot area, and painted. Error bars and clip edges are handed off for each point along the
 * way.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLayout
{
    /// <summary>
    /// Returns rows of {series number, point index, bar rectangle, right-align flag}, or the result
    /// of BuildLabelRows when the category axis storage mode is Hidden; an empty list means the
    /// series was not found in its group.
    /// </summary>
    internal static ArrayList ArrangeBars(RenderContext2 context, SeriesSource source, sprᾪ series, Rectangle plotArea, int categoryCount)
    {
        AxisKind2 axisKind = series.ᝃ();
        TokenKind token = TokenKind.ᜈ;
        sprᰯ seriesList = source.ᜧ();

        sprᩩ categoryAxis;
        sprᩩ valueAxis;
        int groupCount;
        // The kind returned by series.ᝃ() picks both the axis pair and which group of series is
        // counted, so secondary-axis series stack only with each other.
        if (axisKind == AxisKind2.None2)
        {
            categoryAxis = source.ᜑ();
            valueAxis = source.ᜰ();
            groupCount = seriesList.ᜁ(AxisKind2.None2, token);
        }
        else
        {
            categoryAxis = source.ᜱ();
            valueAxis = source.ᜣ();
            groupCount = seriesList.ᜁ(AxisKind2.ᜁ, token);
        }

        // The origin sits at fraction A/(A−B) of the width, where A is __n7d47d6f177ecfcc035affa0d
        // and B is __n9ba8e90e2376b82eff7294a5. With A=100, B=0 and width 200, it lands at the
        // right edge when valueAxis.ᜐ() is true and at the left edge otherwise.
        float origin;
        if (valueAxis.ᜐ())
        {
            origin = plotArea.X + (float)valueAxis.__n7d47d6f177ecfcc035affa0d() / (float)(valueAxis.__n7d47d6f177ecfcc035affa0d() - valueAxis.__n9ba8e90e2376b82eff7294a5()) * plotArea.Width;
        }
        else
        {
            origin = plotArea.Right - (float)valueAxis.__n7d47d6f177ecfcc035affa0d() / (float)(valueAxis.__n7d47d6f177ecfcc035affa0d() - valueAxis.__n9ba8e90e2376b82eff7294a5()) * plotArea.Width;
        }

        if (categoryAxis.ᜉ() == StorageMode.Hidden)
        {
            return BuildLabelRows(context, source, series, plotArea, origin);
        }

        valueAxis.__n9ba8e90e2376b82eff7294a5();
        valueAxis.__n7d47d6f177ecfcc035affa0d();
        // Overlap and gap width are stored as whole percents, so 50 becomes 0.5.
        float overlap = series.__n01485efd6a05ab365aec7ee8() / 100f;
        float gapWidth = series.ᜁ() / 100f;
        ArrayList result = new ArrayList();

        // When neither flag is set, points sit on row boundaries rather than in row centers, so n
        // categories need n−1 rows. The count is kept at one or more, so the height division below
        // never divides by zero.
        int rowCount;
        if (categoryAxis.ᜎ() || source.__n956e6de7a9f35b6174829277())
        {
            rowCount = categoryCount;
        }
        else
        {
            rowCount = categoryCount - 1;
            if (rowCount == 0)
            {
                rowCount = 1;
            }
        }

        double rowHeight = (double)plotArea.Height / (double)rowCount;
        // seriesIndex is this series' position within groupSeries, which sets both its slot in the
        // row and which earlier series it stacks on.
        IList groupSeries = seriesList.ᜀ(axisKind, new TokenKind[] { token });
        int seriesIndex = seriesList.ᜀ(series, axisKind, new TokenKind[] { token });
        if (seriesIndex == -1)
        {
            return result;
        }

        int seriesNumber = series.his();
        // Shared across all points and passed by ref to TraceClipEdges, so edges accumulate over
        // the whole series.
        ArrayList clipEdges = new ArrayList();
        sprẲ points = series.ᜐ();
        for (int pointIndex = 0; pointIndex < points.Count; pointIndex++)
        {
            ChartElement2 point = points.ᜁ(pointIndex);
            // The row holds groupCount bars minus the overlapped parts, plus one gap. For
            // rowHeight 100, two series, overlap 0 and gap 1.5, that gives 100/3.5 ≈ 28.6 per bar.
            float barHeight = (float)rowHeight / (groupCount - overlap * (groupCount - 1) + gapWidth);
            float overlapHeight = barHeight * overlap;
            float gapHeight = barHeight * gapWidth;
            float offset = seriesIndex * (barHeight - overlapHeight);
            float top = (float)rowHeight * pointIndex + gapHeight / 2f + offset;
            // Boundary-placed categories are centered on the row line, so the bar block moves up
            // by half a row.
            if (!categoryAxis.ᜎ() && !source.__n956e6de7a9f35b6174829277())
            {
                top -= (float)(rowHeight / 2d);
            }
            // When categoryAxis.ᜐ() is false, rows count up from the bottom, so top is mirrored
            // and the bar's own height is subtracted.
            if (categoryAxis.ᜐ())
            {
                top = plotArea.Y + top;
            }
            else
            {
                top = plotArea.Y + plotArea.Height - top - barHeight;
            }

            ArrayList edgePoints = new ArrayList();
            if (point != null)
            {
                double value = point.__n31947bfb9e0da96472aaac41();
                // stackEnd starts at this point's own value, so after adding earlier series it is
                // the far end of the bar, not its start.
                double stackEnd = value;
                double total = 0d;

                // Positive values stack only on earlier positive values and negative ones only on
                // earlier non-positive ones, so the two signs build outward from the origin
                // separately.
                if (value >= 0d)
                {
                    for (int k = 0; k < seriesIndex; k++)
                    {
                        ChartElement2 other = ((sprᾪ)groupSeries[k]).ᜐ().ᜁ(pointIndex);
                        if (other != null)
                        {
                            double otherValue = other.__n31947bfb9e0da96472aaac41();
                            if (otherValue > 0d)
                            {
                                stackEnd += otherValue;
                            }
                        }
                    }
                }
                else
                {
                    for (int k = 0; k < seriesIndex; k++)
                    {
                        ChartElement2 other = ((sprᾪ)groupSeries[k]).ᜐ().ᜁ(pointIndex);
                        if (other != null)
                        {
                            double otherValue = other.__n31947bfb9e0da96472aaac41();
                            if (otherValue <= 0d)
                            {
                                stackEnd += otherValue;
                            }
                        }
                    }
                }

                // The total sums magnitudes across the whole group, so each bar is a share of 100.
                // Values 30 and 20 give a total of 50 and shares of 60 and 40.
                for (int k = 0; k < groupSeries.Count; k++)
                {
                    ChartElement2 other = ((sprᾪ)groupSeries[k]).ᜐ().ᜁ(pointIndex);
                    if (other != null)
                    {
                        total += Math.Abs(other.__n31947bfb9e0da96472aaac41());
                    }
                }

                float barWidth = 0f;
                float barStart = 0f;
                // A zero total leaves width and offset at zero, which marks the bar empty below.
                // The bar is not painted, but it can still produce a row.
                if (total != 0d)
                {
                    // Taking the second series from the example above, with value 20, stackEnd 50,
                    // total 50, A−B=100 and width 200: barWidth is 40% of 200 = 80 and the far end
                    // is 100% = 200.
                    barWidth = (float)Math.Abs(value) * 100f / (float)total / (float)(valueAxis.__n7d47d6f177ecfcc035affa0d() - valueAxis.__n9ba8e90e2376b82eff7294a5()) * plotArea.Width;
                    barStart = (float)Math.Abs(stackEnd) * 100f / (float)total / (float)(valueAxis.__n7d47d6f177ecfcc035affa0d() - valueAxis.__n9ba8e90e2376b82eff7294a5()) * plotArea.Width;
                }
                bool isEmpty = barWidth == 0f;

                spr᳠ errorBars = series.ᝀ();
                PointF anchor = new PointF(origin, top + barHeight / 2f);
                double minusAmount = 0d;
                double plusAmount = 0d;
                float minusLength = 0f;
                float plusLength = 0f;
                if (errorBars != null)
                {
                    // Mode ᜀ reads per-point minus and plus amounts and uses zero past the end of
                    // either list, mode ᜁ uses one fixed amount, and mode ᜂ takes that amount as a
                    // percent of |value|.
                    switch (errorBars.ᜇ())
                    {
                        case spr᪺.ᜀ:
                            if (errorBars.ᜅ().Count > pointIndex)
                            {
                                minusAmount = errorBars.ᜀ(errorBars.ᜅ()[pointIndex]);
                            }
                            else
                            {
                                minusAmount = 0d;
                            }
                            if (errorBars.ᜊ().Count > pointIndex)
                            {
                                plusAmount = errorBars.ᜀ(errorBars.ᜊ()[pointIndex]);
                            }
                            else
                            {
                                plusAmount = 0d;
                            }
                            break;
                        case spr᪺.ᜁ:
                            minusAmount = errorBars.ᜁ();
                            plusAmount = minusAmount;
                            break;
                        case spr᪺.ᜂ:
                            minusAmount = errorBars.ᜁ() * Math.Abs(value) / 100d;
                            plusAmount = minusAmount;
                            break;
                    }

                    // Error amounts are rescaled to percent of the total, matching the bar units.
                    // A zero total gives no error amount.
                    plusAmount = total != 0d ? plusAmount * 100d / total : 0d;
                    minusAmount = total != 0d ? minusAmount * 100d / total : 0d;
                    // Lengths use the same percent-to-pixel scale as the bars, so an error bar
                    // lines up with the bar's far end.
                    minusLength = (float)minusAmount / (float)(valueAxis.__n7d47d6f177ecfcc035affa0d() - valueAxis.__n9ba8e90e2376b82eff7294a5()) * plotArea.Width;
                    plusLength = (float)plusAmount / (float)(valueAxis.__n7d47d6f177ecfcc035affa0d() - valueAxis.__n9ba8e90e2376b82eff7294a5()) * plotArea.Width;

                    // The anchor starts at the origin, at the bar's vertical middle, and is moved
                    // by the far-end distance in the direction this bar grows.
                    if (valueAxis.ᜐ())
                    {
                        if (value < 0d)
                        {
                            anchor.X += barStart;
                        }
                        else
                        {
                            anchor.X -= barStart;
                        }
                    }
                    else
                    {
                        if (value < 0d)
                        {
                            anchor.X -= barStart;
                        }
                        else
                        {
                            anchor.X += barStart;
                        }
                    }

                    errorBars.ᜀ(anchor, minusLength, plusLength);
                }

                // barStart is turned from a distance into a left X. When ᜐ() is true, positive
                // bars grow leftward from the origin; otherwise they grow rightward. Each branch
                // subtracts the width where the far end is on the right.
                if (valueAxis.ᜐ())
                {
                    if (value >= 0d)
                    {
                        barStart = origin - barStart;
                    }
                    else
                    {
                        barStart = origin + barStart - barWidth;
                    }
                }
                else
                {
                    if (value >= 0d)
                    {
                        barStart = origin + barStart - barWidth;
                    }
                    else
                    {
                        barStart = origin - barStart;
                    }
                }

                RectangleF bar = new RectangleF(barStart, top, barWidth, barHeight);
                if (bar.X < plotArea.X)
                {
                    bar.Width -= plotArea.X - bar.X;
                    bar.X = plotArea.X;
                }
                // One pixel of overshoot on the right is tolerated before the width is trimmed.
                if (bar.Right > plotArea.Right + 1)
                {
                    bar.Width -= bar.Right - plotArea.Right;
                }

                // Bars entirely above or below the plot area produce nothing, and the vertical
                // clip handles only one side.
                if (bar.Bottom >= plotArea.Y && bar.Y <= plotArea.Bottom)
                {
                    if (bar.Y < plotArea.Y)
                    {
                        bar.Height -= plotArea.Y - bar.Y;
                        bar.Y = plotArea.Y;
                    }
                    else if (bar.Bottom > plotArea.Bottom)
                    {
                        bar.Height -= bar.Bottom - plotArea.Bottom;
                    }

                    // A clipped bar is kept only if roughly a third of its height remains. For
                    // barHeight 31, the threshold is 10, so a height of 9 or more passes.
                    if (bar.Height + 1f >= (barHeight - 1f) / 3f)
                    {
                        if (!isEmpty)
                        {
                            PaintItem(context, point, bar, source.ᜆ(series.__n01485efd6a05ab365aec7ee8()).ᜁ(seriesNumber), origin, valueAxis);
                        }

                        object[] row = new object[4];
                        bool alignRight;
                        // Labels for bars centered left of the origin align left. A zero value has
                        // no direction, so the axis orientation decides.
                        if (bar.X + bar.Width / 2f < origin)
                        {
                            alignRight = false;
                        }
                        else if (value == 0d)
                        {
                            alignRight = !valueAxis.ᜐ();
                        }
                        else
                        {
                            alignRight = true;
                        }

                        row[0] = seriesNumber;
                        row[1] = pointIndex;
                        row[2] = bar;
                        row[3] = alignRight;
                        // Points flagged by __n956e6de7a9f35b6174829277 are still painted but get
                        // no label row.
                        if (!point.__n956e6de7a9f35b6174829277())
                        {
                            result.Add(row);
                        }

                        // Edge data is collected as rectangle and flag pairs only when series.ᜈ()
                        // is set.
                        if (series.ᜈ())
                        {
                            edgePoints.Add(bar);
                            edgePoints.Add(alignRight);
                        }
                    }
                }
            }

            // Runs for every point, including null or fully clipped ones, which pass an empty
            // edgePoints list.
            TraceClipEdges(context, series, ref clipEdges, edgePoints);
        }

        return result;
    }
}

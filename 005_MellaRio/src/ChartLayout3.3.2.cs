/*
 * Lays out the horizontal bars of one bar series as pixel rectangles. Each point is stacked on the
 * same-sign values of the bar series before it in the same axis group. For each point the method
 * sizes and places the bar in its category band, clips it to the plot area and positions any error
 * bars. Visible bars that have a value become object[4] entries of series number, point index,
 * bounds and side. A list of the previous visible bar is carried from one point to the next
 * through TraceConnector's ref parameter, so series lines join consecutive visible bars.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLayout3
{
    internal static ArrayList LayoutBars(RenderContext context, Worksheet3 sheet, DataSeries series, Rectangle plotArea, int categoryCount)
    {
        ScaleMode scaleMode = series.GetScaleMode();
        TokenKind barKind = TokenKind.Bar;
        SeriesList seriesList = sheet.GetSeriesList();

        AxisScale categoryAxis;
        AxisScale valueAxis;
        int seriesCount;
        // Any scale mode other than Secondary reads the primary axes and counts only primary bar
        // series.
        if (scaleMode != ScaleMode.Secondary)
        {
            categoryAxis = sheet.GetCategoryAxis();
            valueAxis = sheet.GetValueAxis();
            seriesCount = seriesList.CountSeries(ScaleMode.Primary, barKind);
        }
        else
        {
            categoryAxis = sheet.GetSecondaryCategoryAxis();
            valueAxis = sheet.GetSecondaryValueAxis();
            seriesCount = seriesList.CountSeries(ScaleMode.Secondary, barKind);
        }

        // Horizontal position of the zero value on the value axis
        float zeroX = 0f;
        // zeroX is where value 0 falls between the axis limits. Example: minimum -50, maximum 150,
        // plot X 0 and width 200 give 200 - 150/200*200 = 50 when not reversed, and the mirrored
        // 150 when reversed.
        if (valueAxis.IsReversed())
        {
            zeroX = plotArea.X + (float)valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * plotArea.Width;
        }
        else
        {
            zeroX = plotArea.Right - (float)valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * plotArea.Width;
        }

        if (categoryAxis.GetAlignment() == Alignment3.Distributed)
        {
            return ComputeBarPositions(context, sheet, series, plotArea, zeroX);
        }

        float range = (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum());
        float overlap = series.GetOverlap() / 100f;
        float gapWidth = series.GetGapWidth() / 100f;
        ArrayList result = new ArrayList();

        int bandCount = 0;
        // Between categories or padded, every category gets a full band. Otherwise the categories
        // sit on band edges, so there is one band fewer, and a single category still gets one
        // band.
        if (categoryAxis.IsBetweenCategories() || sheet.IsCategoryPadded())
        {
            bandCount = categoryCount;
        }
        else
        {
            bandCount = categoryCount - 1;
            if (bandCount == 0)
            {
                bandCount = 1;
            }
        }

        double bandHeight = (double)plotArea.Height / (double)bandCount;
        IList sameKindSeries = seriesList.GetSeries(scaleMode, new TokenKind[] { barKind });
        // A series not found among the bar series of its scale mode gets no bars at all.
        int seriesIndex = seriesList.GetSeriesIndex(series, scaleMode, new TokenKind[] { barKind });
        if (seriesIndex == -1)
        {
            return new ArrayList();
        }

        int seriesNumber = series.GetIndex();
        CellList2 points = series.GetPoints();
        ArrayList previousLink = new ArrayList();

        for (int index = 0; index < points.Count; index++)
        {
            DataPoint point = points.GetPoint(index);
            // Each band holds seriesCount bars less the overlapping parts, plus one gap. Example:
            // overlap 100%, gap 150% and bandHeight 50 give 50/(1 + 1.5) = 20, with gapHeight 30
            // and offset 0, so barTop is 50*index + 15.
            float barHeight = (float)bandHeight / (seriesCount - overlap * (seriesCount - 1) + gapWidth);
            float overlapHeight = barHeight * overlap;
            float gapHeight = barHeight * gapWidth;
            float offset = seriesIndex * (barHeight - overlapHeight);
            float barTop = (float)bandHeight * index + gapHeight / 2f + offset;

            // When categories sit on the tick marks, the bar is shifted back half a band so that
            // it centres on its tick.
            if (!categoryAxis.IsBetweenCategories() && !sheet.IsCategoryPadded())
            {
                barTop -= (float)(bandHeight / 2d);
            }

            // barTop is measured from the first band. A reversed category axis counts down from
            // the top, otherwise the bar is mirrored up from the bottom.
            if (categoryAxis.IsReversed())
            {
                barTop = plotArea.Y + barTop;
            }
            else
            {
                barTop = plotArea.Y + plotArea.Height - barTop - barHeight;
            }

            ArrayList currentLink = new ArrayList();
            if (point != null)
            {
                double value = point.GetValue();
                // barEnd becomes the running total at this category. A value of zero or above adds
                // only earlier positive values, a negative value adds earlier zero or negative
                // values, and missing earlier points add nothing.
                double barEnd = value;

                // Stack on top of the earlier series of the same sign
                if (value >= 0d)
                {
                    for (int k = 0; k < seriesIndex; k++)
                    {
                        DataPoint other = ((DataSeries)sameKindSeries[k]).GetPoints().GetPoint(index);
                        if (other != null)
                        {
                            double otherValue = other.GetValue();
                            if (otherValue > 0d)
                            {
                                barEnd += otherValue;
                            }
                        }
                    }
                }
                else
                {
                    for (int k = 0; k < seriesIndex; k++)
                    {
                        DataPoint other = ((DataSeries)sameKindSeries[k]).GetPoints().GetPoint(index);
                        if (other != null)
                        {
                            double otherValue = other.GetValue();
                            if (otherValue <= 0d)
                            {
                                barEnd += otherValue;
                            }
                        }
                    }
                }

                // barWidth is the bar's own length and barReach the stack's total length from
                // zero. Example: an earlier value of 20 and this value of 30, with range 200 and
                // width 200, give width 30 and reach 50.
                float barWidth = (float)Math.Abs(value) / range * plotArea.Width;
                float barReach = (float)Math.Abs(barEnd) / range * plotArea.Width;
                bool isEmpty = barWidth == 0f;

                AxisModel errorBars = series.GetErrorBars();
                PointF anchor = new PointF(zeroX, barTop + barHeight / 2f);
                if (errorBars != null)
                {
                    double plusAmount = 0d;
                    double minusAmount = 0d;
                    // Custom takes per-point plus and minus values when lists are long enough for
                    // this index. Fixed uses one amount both ways. Percentage scales the amount by
                    // this point's own value. Any other type leaves both amounts at zero.
                    switch (errorBars.GetErrorType())
                    {
                        case LabelAlignment.Custom:
                            if (errorBars.GetPlusValues().Count > index)
                            {
                                plusAmount = errorBars.ToDouble(errorBars.GetPlusValues()[index]);
                            }
                            if (errorBars.GetMinusValues().Count > index)
                            {
                                minusAmount = errorBars.ToDouble(errorBars.GetMinusValues()[index]);
                            }
                            break;
                        case LabelAlignment.Fixed:
                            plusAmount = errorBars.GetAmount();
                            minusAmount = plusAmount;
                            break;
                        case LabelAlignment.Percentage:
                            plusAmount = errorBars.GetAmount() * Math.Abs(value) / 100d;
                            minusAmount = plusAmount;
                            break;
                    }

                    float plusLength = (float)plusAmount / range * plotArea.Width;
                    float minusLength = (float)minusAmount / range * plotArea.Width;

                    // The anchor starts at zeroX on the bar's vertical centre. It moves by
                    // barReach to the outer end of the stack, on the side where the value lies on
                    // screen.
                    if (valueAxis.IsReversed())
                    {
                        if (value < 0d)
                        {
                            anchor.X += barReach;
                        }
                        else
                        {
                            anchor.X -= barReach;
                        }
                    }
                    else
                    {
                        if (value < 0d)
                        {
                            anchor.X -= barReach;
                        }
                        else
                        {
                            anchor.X += barReach;
                        }
                    }

                    errorBars.SetPosition(anchor, plusLength, minusLength);
                }

                float barLeft;
                // The bar occupies the outer barWidth of the stack's reach. In the example above,
                // on a non-reversed axis it spans from zeroX + 20 to zeroX + 50.
                if (valueAxis.IsReversed())
                {
                    barLeft = value >= 0d ? zeroX - barReach : zeroX + barReach - barWidth;
                }
                else
                {
                    barLeft = value >= 0d ? zeroX + barReach - barWidth : zeroX - barReach;
                }

                // Clip the bar to the plot area
                RectangleF bounds = new RectangleF(barLeft, barTop, barWidth, barHeight);
                if (bounds.X < plotArea.X)
                {
                    bounds.Width -= plotArea.X - bounds.X;
                    bounds.X = (float)plotArea.X;
                }
                // Unlike the left edge, the right edge is trimmed only when it overshoots by more
                // than one pixel.
                if (bounds.Right > plotArea.Right + 1)
                {
                    bounds.Width -= bounds.Right - plotArea.Right;
                }

                // Bars lying wholly above or below the plot area are dropped. Otherwise only one
                // vertical side is clipped, the top taking precedence.
                if (bounds.Bottom >= plotArea.Y && bounds.Y <= plotArea.Bottom)
                {
                    if (bounds.Y < plotArea.Y)
                    {
                        bounds.Height -= plotArea.Y - bounds.Y;
                        bounds.Y = (float)plotArea.Y;
                    }
                    else if (bounds.Bottom > plotArea.Bottom)
                    {
                        bounds.Height -= bounds.Bottom - plotArea.Bottom;
                    }

                    // A bar is kept only if roughly a third of its height is still visible.
                    // Example: barHeight 19 needs clipped height + 1 of at least 6.
                    if (bounds.Height + 1f >= (barHeight - 1f) / 3f)
                    {
                        if (!isEmpty)
                        {
                            FitCellContent(context, point, bounds, zeroX, valueAxis);
                        }

                        object[] entry = new object[4];
                        bool extendsRight;
                        // The side is judged from the clipped bar's centre against zeroX. A
                        // zero-length bar to the right of zero points away from zero on the axis's
                        // normal direction.
                        if (bounds.X + bounds.Width / 2f < zeroX)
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

                        entry[0] = seriesNumber;
                        entry[1] = index;
                        entry[2] = bounds;
                        entry[3] = extendsRight;
                        // Zero-length bars produce no entry but can still anchor a series line.
                        if (!isEmpty)
                        {
                            result.Add(entry);
                        }

                        if (series.HasSeriesLines())
                        {
                            currentLink.Add(bounds);
                            currentLink.Add(extendsRight);
                        }
                    }
                }
            }

            // Runs for every point, including missing or clipped ones, which pass an empty list.
            TraceConnector(context, series, ref previousLink, currentLink);
        }

        return result;
    }

    /// <summary>
    /// Adds a series-line segment between the previous and current visible bars when both exist and
    /// the series has series lines. Each list holds bounds and then side. The caller's previous
    /// list is replaced only by a non-empty current list, so missing or clipped points are bridged
    /// to the next visible bar.
    /// </summary>
    private static void TraceConnector(RenderContext context, DataSeries series, ref ArrayList previous, ArrayList current)
    {
        if (previous.Count > 0 && current.Count > 0 && series.HasSeriesLines())
        {
            RectangleF previousBounds = (RectangleF)previous[0];
            bool previousRight = (bool)previous[1];
            RectangleF currentBounds = (RectangleF)current[0];
            bool currentRight = (bool)current[1];
            PointF start;
            PointF end;

            // If the previous bar lies higher on screen, the line runs from its bottom to the
            // current bar's top, otherwise from its top to the current bottom. Each end sits on
            // the bar's outer side.
            if (previousBounds.Y < currentBounds.Y)
            {
                start = new PointF(previousRight ? previousBounds.Right : previousBounds.Left, previousBounds.Bottom);
                end = new PointF(currentRight ? currentBounds.Right : currentBounds.Left, currentBounds.Top);
            }
            else
            {
                start = new PointF(previousRight ? previousBounds.Right : previousBounds.Left, previousBounds.Top);
                end = new PointF(currentRight ? currentBounds.Right : currentBounds.Left, currentBounds.Bottom);
            }

            series.GetSeriesLines().AddLine(start, end);
        }

        // An empty current list leaves the previous bar as the start for the next segment.
        if (current.Count > 0)
        {
            previous = current;
        }
    }
}

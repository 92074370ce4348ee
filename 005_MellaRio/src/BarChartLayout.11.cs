/*
 * Computes screen positions for a percent-stacked line series on a date-based category axis, then
 * draws its path, drop lines, error bars, markers, high-low lines and up-down bars. The method
 * first picks the primary or secondary axes. Each category date becomes an x offset counted in
 * base-unit intervals, and each value becomes its share of the category's absolute total. Only the
 * series passed in gets a path, markers, error bars, drop lines and result entries. Other series
 * on the same axis group are laid out only when a 2D area needs their points for high-low lines or
 * up-down bars.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct BarChartLayout
{
    /// <summary>
    /// Returns one object array per plotted point of the given series: series index, category
    /// index, location and category axis. The baseline argument is used only as the far end of each
    /// drop line.
    /// </summary>
    private static ArrayList DrawStackedBars(RenderContext context, DataSeries2 series, Rectangle bounds, float baseline)
    {
        ChartArea area = series.Area();
        // Only series of these two percent-stacked line kinds are fetched and stacked, so other
        // chart types on the same axis group never add to the sums or totals.
        ElementKind2[] kinds = new ElementKind2[2];
        kinds[0] = ElementKind2.PercentStackedLine;
        kinds[1] = ElementKind2.PercentStackedLineWithMarkers;
        AxisKind axisKind = series.AxisGroup();
        LayoutEngine layout = area.Layout();
        // Gap width arrives as a percentage, so 150 becomes 1.5 and an up-down bar later takes
        // unitWidth / 2.5 pixels.
        float gapWidth = series.GapWidth() / 100f;

        AxisRange categoryAxis;
        AxisRange valueAxis;
        ArrayList categories;
        if (axisKind == AxisKind.Primary)
        {
            categoryAxis = area.PrimaryCategoryAxis();
            valueAxis = area.PrimaryValueAxis();
            // Each entry is later parsed with int.Parse, so it must print as a whole serial date
            // number.
            categories = ListBuilder.Build(area.Layout().PrimaryCategories(), area.Is1904DateSystem());
        }
        else
        {
            categoryAxis = area.SecondaryCategoryAxis();
            valueAxis = area.SecondaryValueAxis();
            categories = ListBuilder.Build(area.Layout().SecondaryCategories(), area.Is1904DateSystem());
        }

        float origin;
        // The origin is the pixel y of value zero. For example, with min 0, max 100, Y 10 and
        // height 200, an unreversed axis gives 10 + 1 * 200 = 210, which is the bottom edge.
        if (valueAxis.IsReversed())
        {
            origin = bounds.Bottom - (float)valueAxis.Maximum() / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * bounds.Height;
        }
        else
        {
            origin = bounds.Y + (float)valueAxis.Maximum() / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * bounds.Height;
        }

        bool hasDropLines = series.HasDropLines();
        PlotArea dropLines = series.DropLines();
        PlotArea highLowLines = series.HighLowLines();
        BarShape upBars = series.UpBars();
        BarShape downBars = series.DownBars();
        int categoryCount = categories.Count;
        AxisScale baseUnit = categoryAxis.BaseUnit();
        int axisMin = (int)categoryAxis.Minimum();
        int axisMax = (int)categoryAxis.Maximum();

        int intervals;
        // When points sit between categories, one extra interval is reserved so a half-interval
        // shift still fits inside the bounds.
        if (categoryAxis.IsBetweenCategories() || area.AlignBetweenCategories())
        {
            intervals = GridRenderer.DateDifference(baseUnit, axisMax, axisMin, area.Is1904DateSystem()) + 1;
        }
        else
        {
            intervals = GridRenderer.DateDifference(baseUnit, axisMax, axisMin, area.Is1904DateSystem());
            // Guards the division below when the axis minimum and maximum fall in the same base
            // unit.
            if (intervals == 0)
            {
                intervals = 1;
            }
        }

        // For example, a width of 300 pixels and 6 intervals gives 50 pixels per base unit.
        double intervalWidth = (double)bounds.Width / (double)intervals;
        float unitWidth = 0f;
        ArrayList result = new ArrayList();
        ArrayList seriesPoints = new ArrayList();
        ArrayList markerPoints = new ArrayList();
        IList allSeries = layout.GetSeries(axisKind, kinds);

        for (int s = 0; s < allSeries.Count; s++)
        {
            DataSeries2 current = (DataSeries2)allSeries[s];
            bool include;
            // In a 2D area with up-down bars or high-low lines, every series is laid out so the
            // per-category extremes can be found; otherwise only the given series is processed.
            if (!area.IsThreeD() && (series.HasUpDownBars() || series.HasHighLowLines()))
            {
                include = true;
            }
            else
            {
                include = current.Equals(series);
            }
            if (!include)
            {
                continue;
            }

            // The stack position is the series' place in allSeries. The sums below read series 0
            // up to this index.
            int stackIndex = layout.GetSeriesIndex(current, axisKind, kinds);
            int seriesIndex = current.Index();
            ArrayList points = new ArrayList();

            for (int p = 0; p < categoryCount; p++)
            {
                DataPoint2 point = current.Points().PointAt(p);
                // A missing or empty point keeps a null slot in both lists, so later indexes still
                // match the category.
                if (point == null || point.IsEmpty())
                {
                    points.Add(null);
                    if (current.Equals(series))
                    {
                        markerPoints.Add(null);
                    }
                    continue;
                }

                int category = int.Parse(categories[p].ToString());
                category = GridRenderer.StartOfInterval(baseUnit, category, area.Is1904DateSystem());
                // The offset counts whole base units from the axis minimum to the start of this
                // point's interval, so dates inside one interval share one x.
                int offset = GridRenderer.DateDifference(baseUnit, category, axisMin, area.Is1904DateSystem());
                float position = (float)(intervalWidth * offset);
                // The pixel width of one major unit starting at this category. It is overwritten
                // by each plotted point and later sizes the up-down bars.
                unitWidth = (float)(intervalWidth * GridRenderer.DateDifference(baseUnit, GridRenderer.AddDateInterval(categoryAxis.BaseUnit(), categoryAxis.MajorUnitScale(), (int)categoryAxis.MajorUnit(), category, area.Is1904DateSystem()), category, area.Is1904DateSystem()));
                if (categoryAxis.IsBetweenCategories() || area.AlignBetweenCategories())
                {
                    // Centres the point within its interval when the axis is set between
                    // categories.
                    position += (float)(intervalWidth / 2d);
                }

                float x;
                if (categoryAxis.IsReversed())
                {
                    x = bounds.X + bounds.Width - position;
                }
                else
                {
                    x = bounds.X + position;
                }

                double value = point.Value();
                double stacked = value;
                double total = 0d;
                // Positive values stack only on the positive values below them and negative values
                // only on the non-positive ones, so the two directions grow apart from zero.
                if (value >= 0d)
                {
                    for (int k = 0; k < stackIndex; k++)
                    {
                        DataPoint2 below = ((DataSeries2)allSeries[k]).Points().PointAt(p);
                        if (below != null)
                        {
                            double belowValue = below.Value();
                            if (belowValue > 0d)
                            {
                                stacked += belowValue;
                            }
                        }
                    }
                }
                else
                {
                    for (int k = 0; k < stackIndex; k++)
                    {
                        DataPoint2 below = ((DataSeries2)allSeries[k]).Points().PointAt(p);
                        if (below != null)
                        {
                            double belowValue = below.Value();
                            if (belowValue <= 0d)
                            {
                                stacked += belowValue;
                            }
                        }
                    }
                }

                // The total sums absolute values across every fetched series, including those not
                // being processed, so the shares stay the same whatever the include rule chose.
                for (int k = 0; k < allSeries.Count; k++)
                {
                    DataPoint2 other = ((DataSeries2)allSeries[k]).Points().PointAt(p);
                    if (other != null)
                    {
                        double otherValue = other.Value();
                        total += Math.Abs(otherValue);
                    }
                }
                // A zero total would divide by zero. The point is skipped with a null placeholder,
                // so later indexes in this series' list stay aligned with the category
                // index.
                if (total == 0d)
                {
                    points.Add(null);
                    if (current.Equals(series))
                    {
                        markerPoints.Add(null);
                    }
                    continue;
                }

                // Y is the stacked share in percent converted to pixels. For example, values 20,
                // 30 and 50 give the second series a stacked value of 50 and a total of 100. That
                // is 50%, which on a 0–100 axis 200 pixels tall is 100 pixels.
                float y = (float)Math.Abs(stacked) * 100f / (float)total / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * bounds.Height;
                PlotSeries errorBars = series.ErrorBars();
                // Error bars are recorded only for the given series, and only when they have a
                // visible marker shape.
                if (errorBars != null && errorBars.MarkerShape() != ValueKind4.None && current.Equals(series))
                {
                    PointF anchor = new PointF(x, origin);
                    double minus = 0d;
                    double plus = 0d;
                    float minusHeight = 0f;
                    float plusHeight = 0f;
                    switch (errorBars.Kind())
                    {
                        // Custom amounts read the minus side from Labels and the plus side from
                        // Values by category index, with zero when the list is too short.
                        case LabelPosition2.Custom:
                            if (errorBars.Labels().Count > p)
                            {
                                minus = errorBars.ConvertToDouble(errorBars.Labels()[p]);
                            }
                            else
                            {
                                minus = 0d;
                            }
                            if (errorBars.Values().Count > p)
                            {
                                plus = errorBars.ConvertToDouble(errorBars.Values()[p]);
                            }
                            else
                            {
                                plus = 0d;
                            }
                            break;
                        case LabelPosition2.FixedValue:
                            minus = errorBars.Opacity();
                            plus = minus;
                            break;
                        case LabelPosition2.Percentage:
                            // A percentage is taken of the raw value, for example 10 on a value of
                            // 40 gives 4 on each side.
                            minus = errorBars.Opacity() * Math.Abs(value) / 100d;
                            plus = minus;
                            break;
                    }

                    // Amounts are converted into the same percent-of-total units as y before
                    // scaling them to pixels.
                    plus = total != 0d ? plus * 100d / total : 0d;
                    minus = total != 0d ? minus * 100d / total : 0d;
                    minusHeight = (float)minus / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * bounds.Height;
                    plusHeight = (float)plus / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * bounds.Height;

                    // The anchor is moved from the origin in the same direction that the point
                    // itself moves below.
                    if (valueAxis.IsReversed())
                    {
                        if (value < 0d)
                        {
                            anchor.Y -= y;
                        }
                        else
                        {
                            anchor.Y += y;
                        }
                    }
                    else
                    {
                        if (value < 0d)
                        {
                            anchor.Y += y;
                        }
                        else
                        {
                            anchor.Y -= y;
                        }
                    }
                    errorBars.AddPoint(anchor, minusHeight, plusHeight);
                }

                // Negative values go downward on a normal axis and upward on a reversed one.
                // Positive values go the other way.
                if (valueAxis.IsReversed())
                {
                    if (value < 0d)
                    {
                        y = origin - y;
                    }
                    else
                    {
                        y = origin + y;
                    }
                }
                else
                {
                    if (value < 0d)
                    {
                        y = origin + y;
                    }
                    else
                    {
                        y = origin - y;
                    }
                }

                PointF location = new PointF(x, y);
                // On a reversed category axis, each point after the first goes through
                // InsertPointSorted instead of being appended.
                if (points.Count != 0 && categoryAxis.IsReversed())
                {
                    InsertPointSorted(location, points, categoryAxis.IsReversed());
                }
                else
                {
                    points.Add(location);
                }

                // Other series only supply positions for the high-low and up-down pass, so they
                // skip drop lines, markers and result entries.
                if (!current.Equals(series))
                {
                    continue;
                }
                if (hasDropLines)
                {
                    dropLines.DrawLine(x, y, x, baseline);
                }
                markerPoints.Add(location);
                result.Add(new object[] { seriesIndex, p, location, categoryAxis });
            }

            // The path is drawn once the whole series is collected, with null slots left in the
            // list.
            if (current.Equals(series))
            {
                DrawSmoothedPath(context, current, points, bounds);
            }
            seriesPoints.Add(points);
        }

        // High-low lines, up-down bars and markers are drawn only for 2D areas.
        if (!area.IsThreeD())
        {
            for (int p = 0; p < categoryCount; p++)
            {
                bool hasMax = false;
                bool hasMin = false;
                float maxY = 0f;
                float minY = 0f;
                float x = 0f;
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
                    x = location.X;
                    // The first point sets maxY. The second point splits the two values into maxY
                    // and minY, and later points widen the range, so hasMin needs at least two
                    // series with a point here.
                    if (!hasMax)
                    {
                        maxY = location.Y;
                        hasMax = true;
                    }
                    else if (hasMin)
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
                    else if (maxY < location.Y)
                    {
                        minY = maxY;
                        maxY = location.Y;
                        hasMin = true;
                    }
                    else
                    {
                        minY = location.Y;
                        hasMin = true;
                    }

                    // firstY comes only from list 0 and lastY only from the final list. With a
                    // single list, index 0 takes the first branch, so hasLast stays false and no
                    // bar is drawn.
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

                // maxY is the larger pixel y, which is lower on screen, so the line runs between
                // the two extreme points.
                if (series.HasHighLowLines() && hasMax && hasMin)
                {
                    highLowLines.DrawLine(x, maxY, x, minY);
                }

                if (series.HasUpDownBars() && hasFirst && hasLast)
                {
                    // For example, a unit width of 100 and a gap of 1.5 gives a bar width of
                    // (int)(100 / 2.5) = 40 pixels.
                    int barWidth = (int)(unitWidth / (1f + gapWidth));
                    RectangleF barBounds = default(RectangleF);
                    // If the first series' point is at or above the last one on screen, the
                    // down-bar style fills the span. Otherwise the up-bar style fills it.
                    if (firstY <= lastY)
                    {
                        barBounds.Width = (float)barWidth;
                        barBounds.Height = lastY - firstY;
                        barBounds.X = x - barBounds.Width / 2f;
                        barBounds.Y = firstY;
                        LayoutLabel(context, downBars, barBounds);
                    }
                    else
                    {
                        barBounds.Width = (float)barWidth;
                        barBounds.Height = firstY - lastY;
                        barBounds.X = x - barBounds.Width / 2f;
                        barBounds.Y = lastY;
                        LayoutLabel(context, upBars, barBounds);
                    }
                }
            }

            // markerPoints holds only the given series, with nulls in its skipped slots.
            ChartRenderer2.DrawMarkers(context, series, (IList)markerPoints, bounds);
        }

        return result;
    }
}

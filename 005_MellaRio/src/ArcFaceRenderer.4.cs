/*
 * Computes screen positions for a percent-stacked area series on a date-based category axis, then
 * turns them into filled areas, outlines, drop lines and label anchors. BuildDataPoints takes the
 * requested series plus the series stacked directly before it. It maps each category date to an x
 * slot and each cumulative value to a y given as a share of that category's absolute total. It
 * keeps each series' points sorted by x, records error bar extents for the requested series, and
 * hands the lists to CollectConnectorShapes. RenderCurveSegments takes one such list with break
 * indices, gathers label anchors and builds closed polygons down to the baseline for each unbroken
 * run, using ContainsValue for index lookups. GetPointsBounds gives an integer-aligned box around
 * a point array.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct ArcFaceRenderer
{
    /// <summary>
    /// Returns the list filled by CollectConnectorShapes, or an empty list when the layout engine
    /// has no area series on this axis; baseline is the y given to categories where a series has no
    /// point.
    /// </summary>
    private static ArrayList BuildDataPoints(RenderContext context, ChartArea area, DataSeries2 series, Rectangle bounds, float baseline, AxisKind axisKind)
    {
        ArrayList list = new ArrayList();
        ElementKind2 elementKind = ElementKind2.Area;
        LayoutEngine engine = area.GetLayoutEngine();
        // The first series of the group supplies the drop-line settings used for every drawn
        // series.
        DataSeries2 firstSeries = area.GetLayoutEngine().SelectSeries(axisKind, elementKind);
        if (firstSeries == null)
        {
            return list;
        }

        AxisRange categoryAxis;
        AxisRange valueAxis;
        ArrayList categories;
        if (axisKind == AxisKind.Primary)
        {
            categoryAxis = area.PrimaryCategoryAxis();
            valueAxis = area.PrimaryValueAxis();
            categories = ListBuilder.BuildDateList(area.GetLayoutEngine().PrimaryCategoryValues(), area.Uses1904Dates());
        }
        else
        {
            categoryAxis = area.SecondaryCategoryAxis();
            valueAxis = area.SecondaryValueAxis();
            categories = ListBuilder.BuildDateList(area.GetLayoutEngine().SecondaryCategoryValues(), area.Uses1904Dates());
        }

        // Value positions below are scaled by this span, so a value equal to the span covers the
        // full bounds height.
        float valueSpan = (float)(valueAxis.Maximum() - valueAxis.Minimum());
        float zeroLine;
        if (valueAxis.IsReversed())
        {
            zeroLine = bounds.Bottom - (float)valueAxis.Maximum() / valueSpan * bounds.Height;
        }
        else
        {
            // With an axis of 0 to 100 and a height of 200, zeroLine is bounds.Y + 100 / 100 *
            // 200, the bottom edge; the reversed branch mirrors this from the bottom, giving the
            // top edge.
            zeroLine = bounds.Y + (float)valueAxis.Maximum() / valueSpan * bounds.Height;
        }

        bool hasDropLines = firstSeries.HasDropLines();
        PlotArea dropLines = firstSeries.DropLines();
        int categoryCount = categories.Count;
        AxisScale scale = categoryAxis.Scale();
        int minimum = (int)categoryAxis.Minimum();
        int maximum = (int)categoryAxis.Maximum();

        int slotCount;
        // Between-tick placement needs one slot per category including both ends, while on-tick
        // placement counts intervals and is kept at least 1 to avoid dividing by zero.
        if (categoryAxis.IsBetweenTicks() || area.IsBetweenCategories())
        {
            slotCount = GridRenderer.DateDifference(scale, maximum, minimum, area.Uses1904Dates()) + 1;
        }
        else
        {
            slotCount = GridRenderer.DateDifference(scale, maximum, minimum, area.Uses1904Dates());
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }

        // For a width of 300 and 3 slots each slot is 100 pixels wide.
        double slotWidth = (double)bounds.Width / (double)slotCount;
        ArrayList pointLists = new ArrayList();
        IList allSeries = engine.SelectSeries(axisKind, new ElementKind2[] { elementKind });
        ArrayList drawnSeries = new ArrayList();
        // This is the series' position in the stack, which decides how many lower series add into
        // its cumulative value.
        int seriesIndex = engine.SelectSeries(series, axisKind, new ElementKind2[] { elementKind });
        DataSeries2 previousSeries = null;
        // The series stacked just below is processed too, so the point lists hold both the lower
        // and the upper series.
        if (seriesIndex > 0)
        {
            previousSeries = engine.SelectSeries(seriesIndex - 1, axisKind, new ElementKind2[] { elementKind });
        }
        if (previousSeries != null)
        {
            drawnSeries.Add(previousSeries);
        }
        drawnSeries.Add(series);

        for (int i = 0; i < drawnSeries.Count; i++)
        {
            DataSeries2 current = (DataSeries2)drawnSeries[i];
            int stackIndex = engine.SelectSeries(current, axisKind, new ElementKind2[] { elementKind });
            int currentIndex = current.Index();
            ArrayList points = new ArrayList();
            for (int pointIndex = 0; pointIndex < categoryCount; pointIndex++)
            {
                DataPoint2 dataPoint = engine.SeriesAt(currentIndex).Points().GetPoint(pointIndex);
                // Category values are stored as strings of whole date numbers; a non-numeric entry
                // makes int.Parse throw FormatException.
                int category = int.Parse(categories[pointIndex].ToString());
                category = GridRenderer.StartOfInterval(scale, category, area.Uses1904Dates());
                int offset = GridRenderer.DateDifference(scale, category, minimum, area.Uses1904Dates());
                // With slotWidth 100 and an offset of 1 slot, position is 100, or 150 once the
                // between-ticks half slot is added.
                float position = (float)(slotWidth * offset);
                if (categoryAxis.IsBetweenTicks() || area.IsBetweenCategories())
                {
                    position += (float)(slotWidth / 2d);
                }

                float x;
                if (!categoryAxis.IsReversed())
                {
                    x = bounds.X + position;
                }
                else
                {
                    // A reversed category axis measures the same distance leftward from the right
                    // edge.
                    x = bounds.X + bounds.Width - position;
                }

                if (dataPoint == null)
                {
                    // A missing value is placed on the baseline, after every existing point with
                    // the same or smaller x, so the list stays ordered by x.
                    int missingAt = 0;
                    while (missingAt < points.Count && ((PointF)points[missingAt]).X <= x)
                    {
                        missingAt++;
                    }
                    points.Insert(missingAt, new PointF(x, baseline));
                    continue;
                }

                double value = dataPoint.Value();
                double stacked = value;
                double total = 0d;
                // The cumulative value adds the same category's values from every series earlier
                // in the stack; missing points contribute nothing.
                for (int k = 0; k < stackIndex; k++)
                {
                    DataPoint2 below = ((DataSeries2)allSeries[k]).Points().GetPoint(pointIndex);
                    if (below != null)
                    {
                        stacked += below.Value();
                    }
                }
                // The total uses absolute values of all series in the group, so negative values
                // still count toward the 100 percent.
                for (int k = 0; k < allSeries.Count; k++)
                {
                    DataPoint2 member = ((DataSeries2)allSeries[k]).Points().GetPoint(pointIndex);
                    if (member != null)
                    {
                        total += Math.Abs(member.Value());
                    }
                }

                float height = 0f;
                if (total != 0d)
                {
                    // If series A has 30 and series B has 10, B stacks to 40 of a total of 40,
                    // giving 40 * 100 / 40 / 100 * 200 = 200 pixels on a 0 to 100 axis with a
                    // height of 200.
                    height = (float)Math.Abs(stacked) * 100f / (float)total / valueSpan * bounds.Height;
                }

                float y;
                if (valueAxis.IsReversed())
                {
                    // On a reversed value axis positive values grow downward from the zero line
                    // and negative ones upward.
                    y = stacked <= 0d ? zeroLine - height : zeroLine + height;
                }
                else
                {
                    y = stacked <= 0d ? zeroLine + height : zeroLine - height;
                }

                PointF plotPoint = new PointF(x, y);
                if (points.Count == 0)
                {
                    points.Add(plotPoint);
                }
                else
                {
                    // The new point goes before the first point with a strictly greater x, so
                    // points sharing an x keep their arrival order.
                    int insertAt = 0;
                    while (insertAt < points.Count)
                    {
                        if (points[insertAt] != null && plotPoint.X < ((PointF)points[insertAt]).X)
                        {
                            points.Insert(insertAt, plotPoint);
                            break;
                        }
                        insertAt++;
                    }
                    if (insertAt == points.Count)
                    {
                        points.Add(plotPoint);
                    }
                }

                // Error bars are computed only for the requested series, not for the lower one
                // drawn beside it.
                if (current.Equals(series))
                {
                    PlotSeries errorBars = series.ErrorBars();
                    double plus = 0d;
                    double minus = 0d;
                    float plusHeight = 0f;
                    float minusHeight = 0f;
                    if (errorBars != null)
                    {
                        switch (errorBars.Kind())
                        {
                            case LabelPosition2.Custom:
                                // Custom bars read this point's plus and minus amounts by index
                                // and use 0 when a list is too short.
                                plus = errorBars.Labels().Count > pointIndex ? errorBars.ConvertToDouble(errorBars.Labels()[pointIndex]) : 0d;
                                minus = errorBars.MinusValues().Count > pointIndex ? errorBars.ConvertToDouble(errorBars.MinusValues()[pointIndex]) : 0d;
                                break;
                            case LabelPosition2.Fixed:
                                plus = errorBars.Opacity();
                                minus = plus;
                                break;
                            case LabelPosition2.Percentage:
                                plus = errorBars.Opacity() * Math.Abs(value) / 100d;
                                minus = plus;
                                break;
                        }
                        // Both amounts are turned into percentages of the category total, matching
                        // the scale used for the point's height, and then into pixels.
                        minus = total != 0d ? minus * 100d / total : 0d;
                        plus = total != 0d ? plus * 100d / total : 0d;
                        plusHeight = (float)plus / valueSpan * bounds.Height;
                        minusHeight = (float)minus / valueSpan * bounds.Height;
                        errorBars.AddPoint(plotPoint, plusHeight, minusHeight);
                    }
                }
            }
            pointLists.Add(points);
        }

        // Both point lists, in the same order as drawnSeries, are turned into shapes that are
        // added to the returned list.
        CollectConnectorShapes(context, drawnSeries, pointLists, baseline, hasDropLines, dropLines, list, categoryAxis, bounds);
        return list;
    }

    /// <summary>
    /// An empty array yields the box (0, 0, 1, 1); width and height are never below 1.
    /// </summary>
    internal static RectangleF GetPointsBounds(PointF[] points)
    {
        float left = 0f;
        float right = 0f;
        float top = 0f;
        float bottom = 0f;
        if (points.Length > 0)
        {
            left = points[0].X;
            right = points[0].X;
            top = points[0].Y;
            bottom = points[0].Y;
        }

        for (int i = 1; i < points.Length; i++)
        {
            PointF point = points[i];
            if (point.X < left)
            {
                left = point.X;
            }
            if (point.X > right)
            {
                right = point.X;
            }
            if (point.Y < top)
            {
                top = point.Y;
            }
            if (point.Y > bottom)
            {
                bottom = point.Y;
            }
        }

        float x = (int)left;
        float y = (int)top;
        // For x values from 2.7 to 10.2 the left edge truncates to 2 and the width is ceil(8.2) =
        // 9, so the box covers the rightmost point.
        float width = (int)Math.Ceiling((double)(right - x));
        if (width == 0f)
        {
            width = 1f;
        }
        float height = (int)Math.Ceiling((double)(bottom - y));
        if (height == 0f)
        {
            height = 1f;
        }
        return new RectangleF(x, y, width, height);
    }

    /// <summary>
    /// Fewer than two points produce no area, labels or drop lines. The graphics state is saved
    /// before clipping and restored at the end.
    /// </summary>
    private static void RenderCurveSegments(RenderContext context, DataSeries2 series, IList points, ArrayList breakIndices, float baseline, bool drawDropLines, PlotArea dropLines, ArrayList labels, AxisRange categoryAxis, Rectangle bounds)
    {
        if (points.Count < 2)
        {
            return;
        }

        // The clip starts one pixel below the top and extends one pixel past the bottom of the
        // plot bounds.
        Rectangle clip = new Rectangle(bounds.X, bounds.Y + 1, bounds.Width, bounds.Height + 1);
        GraphicsState state = context.Save();
        context.ResetClip();
        context.SetClip(clip);

        if (series.HasSingleLabel())
        {
            PointF labelPoint = PointF.Empty;
            // A single label sits halfway between the baseline and the middle point; with an even
            // count, such as 4 points, indices 1 and 2 are averaged instead.
            if (points.Count % 2 != 0)
            {
                PointF middle = (PointF)points[points.Count / 2];
                labelPoint = new PointF(middle.X, (middle.Y + baseline) / 2f);
            }
            else
            {
                PointF right = (PointF)points[points.Count / 2];
                PointF left = (PointF)points[points.Count / 2 - 1];
                labelPoint.X = (right.X + left.X) / 2f;
                labelPoint.Y = ((right.Y + baseline) / 2f + (left.Y + baseline) / 2f) / 2f;
            }
            if (series.DataLabels().LabelAt(0) != null)
            {
                // Each label entry holds the series index, point index, anchor position and
                // category axis, in that order.
                labels.Add(new object[] { series.Index(), 0, labelPoint, categoryAxis });
            }
        }
        else
        {
            for (int i = 0; i < points.Count; i++)
            {
                PointF point = (PointF)points[i];
                // Points at break indices get no label, and neither do points without a label
                // definition.
                if (ContainsValue(i, breakIndices) || series.DataLabels().LabelAt(i) == null)
                {
                    continue;
                }
                labels.Add(new object[] { series.Index(), i, new PointF(point.X, (point.Y + baseline) / 2f), categoryAxis });
            }
        }

        ArrayList segment = new ArrayList();
        for (int i = 0; i < points.Count; i++)
        {
            PointF point = (PointF)points[i];
            // A break index is left out of the polygon and ends the current run, and the last
            // point ends the final run.
            if (!ContainsValue(i, breakIndices))
            {
                segment.Add(point);
                if (i != points.Count - 1)
                {
                    continue;
                }
            }

            if (segment.Count > 1)
            {
                // The top edge runs forward and the baseline copies run backward, so the polygon
                // closes down to the baseline; runs of one point are dropped.
                PointF[] polygon = new PointF[2 * segment.Count];
                for (int j = 0; j < segment.Count; j++)
                {
                    PointF top = (PointF)segment[j];
                    polygon[j] = top;
                    polygon[polygon.Length - 1 - j] = new PointF(top.X, baseline);
                }
                GraphicsPath path = new GraphicsPath();
                path.AddPolygon(polygon);
                series.Fill().AddPath(path);
                series.Outline().AddPath(path);
                PointF first = polygon[0];
                // The outline also gets the left vertical edge from the run's first point down to
                // the baseline.
                series.Outline().AddLine(first.X, first.Y, first.X, baseline);
            }
            segment = new ArrayList();
        }

        if (drawDropLines)
        {
            // Drop lines skip the first and last points and any break index.
            for (int i = 1; i < points.Count - 1; i++)
            {
                PointF point = (PointF)points[i];
                if (!ContainsValue(i, breakIndices))
                {
                    dropLines.AddLine(point.X, point.Y, point.X, baseline);
                }
            }
        }

        context.Restore(state);
    }

    /// <summary>
    /// Linear search over boxed ints; every element must be an int, or the cast throws
    /// InvalidCastException.
    /// </summary>
    private static bool ContainsValue(int value, ArrayList values)
    {
        for (int i = 0; i < values.Count; i++)
        {
            if ((int)values[i] == value)
            {
                return true;
            }
        }
        return false;
    }
}

/*
 * Traces the outline of each series in a bar-style chart as a chain of bottom and top edge
 * polygons, one pair per category. It then hands each series' outlines to PaintSegments and its
 * label anchors to Painter.DrawLabels. Slot and bar widths come from the category axis span and
 * the plot area width, while heights scale each value against the value axis range measured from a
 * base value. The rotation angle picks which of two near-identical loops runs and the order in
 * which series and categories are visited. The outline and label lists are shared across series
 * and cleared after each series is painted.
 */
using System.Collections;
using System.Drawing;

internal partial struct BarChartLayout
{
    /// <summary>
    /// depth is passed unchanged to every GetBarPoints call, and baseValue is the value at which a
    /// segment has zero height. A rotation below 0 or at or above 360 matches neither branch, so
    /// nothing is drawn.
    /// </summary>
    private static void TraceSegments(RenderContext context, LayoutContext layout, float depth, double baseValue)
    {
        SeriesCollection series = layout.GetSeries();
        AxisRange valueAxis = layout.GetValueAxis();
        AxisRange categoryAxis = layout.GetCategoryAxis();
        float widthRatio = layout.GetBarWidthPercent() / 100f;
        float gapRatio = layout.GetGapWidth() / 100f;
        ArrayList labels = new ArrayList();
        ScaleInfo scale = categoryAxis.GetScaleInfo();
        int minimum = (int)categoryAxis.GetMinimum();
        int maximum = (int)categoryAxis.GetMaximum();
        int slotCount;
        // Either the axis setting or the layout setting turns on between-tick placement, which
        // adds a slot here and shifts every bar right by half a slot further down.
        bool crossBetween = categoryAxis.IsBetweenTickMarks() || layout.IsCrossBetween();
        if (crossBetween)
        {
            // Between tick marks, one extra slot is reserved so the category at the maximum still
            // gets a full slot of its own.
            slotCount = Arithmetic.CountUnits(scale, maximum, minimum, layout.IsDateAxis()) + 1;
        }
        else
        {
            slotCount = Arithmetic.CountUnits(scale, maximum, minimum, layout.IsDateAxis());
            // A zero count is raised to one so the slot width below never divides by zero.
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }

        // For example, a plot 400 wide with 5 slots gives slotWidth 80.
        float slotWidth = layout.GetPlotArea().GetWidth() / slotCount;
        // The width percent shrinks the bar and the gap percent is shared out against it:
        // slotWidth 80 with width 100 and gap 150 gives 80 * 1 / 2.5 = 32.
        float barWidth = slotWidth * widthRatio / (1f + gapRatio);
        ArrayList outlines = new ArrayList();
        IList items = series.GetItems();
        // Each flattened category must print as integer text, because it is parsed with int.Parse
        // in the loops and any other text throws FormatException.
        ArrayList categories = ArrangeLayoutHelper.FlattenNodes((IList)layout.GetSeries().GetCategories(), layout.IsDateAxis());
        int categoryCount = categories.Count;
        var rotation = layout.GetRotation();

        // Rotations in [0, 90) and [180, 270) share this loop, and the 180 to 270 range reverses
        // both the series order and the category order inside it.
        if ((rotation >= 0 && rotation < 90) || (rotation >= 180 && rotation < 270))
        {
            for (int seriesIndex = 0; seriesIndex < items.Count; seriesIndex++)
            {
                // By default series run from last to first: with 3 items, seriesIndex 0 gives
                // itemIndex 2. The 180 to 270 range flips this back to forward order, and a
                // reversed series axis flips it once more, so both together give the default
                // reverse order again.
                int itemIndex = items.Count - 1 - seriesIndex;
                if (rotation >= 180 && rotation < 270)
                {
                    itemIndex = items.Count - 1 - itemIndex;
                }
                if (layout.GetSeriesAxis().IsReversed())
                {
                    itemIndex = items.Count - 1 - itemIndex;
                }

                ChartData data = (ChartData)items[itemIndex];
                int order = data.GetIndex();
                SliceCollection points = data.GetPoints();
                DataPoint2 lastPoint = null;
                for (int i = 0; i < categoryCount; i++)
                {
                    int categoryIndex = i;
                    if (rotation >= 180 && rotation < 270)
                    {
                        categoryIndex = categoryCount - 1 - categoryIndex;
                    }

                    // The category is converted to axis units before its distance from the axis
                    // minimum is counted, so the bar lands in the slot of its own value and not at
                    // its list position.
                    int unit = int.Parse(categories[categoryIndex].ToString());
                    unit = Arithmetic.ToUnit(scale, unit, layout.IsDateAxis());
                    int offsetUnits = Arithmetic.CountUnits(scale, unit, (int)categoryAxis.GetMinimum(), layout.IsDateAxis());
                    float offsetX = slotWidth * offsetUnits;
                    float left = layout.GetPlotArea().GetLeft() + offsetX;
                    if (crossBetween)
                    {
                        left += slotWidth / 2f;
                    }

                    // On a reversed category axis the data point is read from the mirrored index,
                    // while the bar still sits at the slot of the unreversed category.
                    int pointIndex = categoryIndex;
                    if (categoryAxis.IsReversed())
                    {
                        pointIndex = categoryCount - 1 - categoryIndex;
                    }

                    DataPoint2 point = points.GetPoint(pointIndex);
                    double pointValue = 0d;
                    // A missing or blank point keeps value 0, and lastPoint only ever holds the
                    // last non-blank point in visiting order, or null if every point is blank.
                    if (point != null && !point.IsBlank())
                    {
                        pointValue = point.GetValue();
                        lastPoint = point;
                    }

                    // Height is the signed share of the axis span, scaled to plot height: base 0,
                    // value 30, axis 0 to 100 and plot height 200 give (0 - 30) / 100 * 200 = -60,
                    // so values above the base come out negative. A reversed value axis flips the
                    // sign.
                    float height = (float)(baseValue - pointValue) / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * layout.GetPlotArea().GetHeight();
                    if (valueAxis.IsReversed())
                    {
                        height = -height;
                    }

                    // Every category adds a bottom and a top outline, whether or not its point is
                    // blank, so PaintSegments gets one pair per category.
                    PointF[] bottomEdge = Painter.GetBarPoints(context, layout, depth, 0f, left, barWidth, order + 1, items.Count);
                    outlines.Add(bottomEdge);
                    PointF[] topEdge = Painter.GetBarPoints(context, layout, depth, height, left, barWidth, order + 1, items.Count);
                    outlines.Add(topEdge);

                    // Blank or missing points still add their outline pair above but get no label.
                    if (point == null || point.IsBlank())
                    {
                        continue;
                    }

                    // With centred labels a series gets one label at most, placed in the middle of
                    // the plot on the first point's pass, and it is dropped if that first point is
                    // blank.
                    if (data.IsLabelCentered())
                    {
                        if (pointIndex != 0)
                        {
                            continue;
                        }

                        float centerX = layout.GetPlotArea().GetWidth() / 2f;
                        centerX = layout.GetPlotArea().GetLeft() + centerX;
                        double middleValue = 0d;
                        // The middle value is the value of the centre category for an odd count (5
                        // categories read index 2) or the average of the two centre ones for an
                        // even count (4 categories average indices 1 and 2). A missing centre
                        // point counts as 0.
                        if (categoryCount % 2 != 0)
                        {
                            DataPoint2 middle = points.GetPoint(categoryCount / 2);
                            middleValue = middle != null ? middle.GetValue() : 0d;
                        }
                        else
                        {
                            DataPoint2 upper = points.GetPoint(categoryCount / 2);
                            DataPoint2 lower = points.GetPoint(categoryCount / 2 - 1);
                            middleValue = ((upper != null ? upper.GetValue() : 0d) + (lower != null ? lower.GetValue() : 0d)) / 2d;
                        }

                        float middleHeight = (float)(baseValue - middleValue) / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * layout.GetPlotArea().GetHeight();
                        if (valueAxis.IsReversed())
                        {
                            middleHeight = -middleHeight;
                        }

                        PointF[] centerBottom = Painter.GetBarPoints(context, layout, depth, 0f, centerX, barWidth, order + 1, items.Count);
                        PointF[] centerTop = Painter.GetBarPoints(context, layout, depth, middleHeight, centerX, barWidth, order + 1, items.Count);
                        PointF centerLabel = new PointF(0f, 0f);
                        // Rotations below 90 or from 270 up anchor the label between outline
                        // vertex 0 of the bottom and top edges, and the others use vertex 1. In
                        // this loop only [0, 90) takes the first case.
                        if (rotation < 90 || rotation >= 270)
                        {
                            centerLabel.X = (centerBottom[0].X + centerTop[0].X) / 2f;
                            centerLabel.Y = (centerBottom[0].Y + centerTop[0].Y) / 2f;
                        }
                        else
                        {
                            centerLabel.X = (centerBottom[1].X + centerTop[1].X) / 2f;
                            centerLabel.Y = (centerBottom[1].Y + centerTop[1].Y) / 2f;
                        }
                        // Each label entry is an object array of series index, point index and
                        // anchor, the form passed to Painter.DrawLabels.
                        labels.Add(new object[] { order, pointIndex, centerLabel });
                    }
                    else
                    {
                        PointF labelPoint = new PointF(0f, 0f);
                        if (rotation < 90 || rotation >= 270)
                        {
                            labelPoint.X = (bottomEdge[0].X + topEdge[0].X) / 2f;
                            labelPoint.Y = (bottomEdge[0].Y + topEdge[0].Y) / 2f;
                        }
                        else
                        {
                            labelPoint.X = (bottomEdge[1].X + topEdge[1].X) / 2f;
                            labelPoint.Y = (bottomEdge[1].Y + topEdge[1].Y) / 2f;
                        }
                        labels.Add(new object[] { order, pointIndex, labelPoint });
                    }
                }

                // Each series is painted as soon as its categories are traced, then the shared
                // lists are emptied so the next series starts fresh.
                PaintSegments(context, layout, lastPoint, (IList)outlines);
                outlines.Clear();
                Painter.DrawLabels(context, layout, labels);
                labels.Clear();
            }
        }
        else if ((rotation >= 90 && rotation < 180) || (rotation >= 270 && rotation < 360))
        {
            // Rotations in [90, 180) and [270, 360) walk the series forward by default. The 270 to
            // 360 range reverses the series order and the category order, and a reversed series
            // axis flips the series order again.
            for (int seriesIndex = 0; seriesIndex < items.Count; seriesIndex++)
            {
                int itemIndex = seriesIndex;
                if (rotation >= 270 && rotation < 360)
                {
                    itemIndex = items.Count - 1 - itemIndex;
                }
                if (layout.GetSeriesAxis().IsReversed())
                {
                    itemIndex = items.Count - 1 - itemIndex;
                }

                ChartData data = (ChartData)items[itemIndex];
                int order = data.GetIndex();
                SliceCollection points = data.GetPoints();
                DataPoint2 lastPoint = null;
                for (int i = 0; i < categoryCount; i++)
                {
                    int categoryIndex = i;
                    if (rotation >= 270 && rotation < 360)
                    {
                        categoryIndex = categoryCount - 1 - categoryIndex;
                    }

                    int unit = int.Parse(categories[categoryIndex].ToString());
                    unit = Arithmetic.ToUnit(scale, unit, layout.IsDateAxis());
                    int offsetUnits = Arithmetic.CountUnits(scale, unit, (int)categoryAxis.GetMinimum(), layout.IsDateAxis());
                    float offsetX = slotWidth * offsetUnits;
                    float left = layout.GetPlotArea().GetLeft() + offsetX;
                    if (crossBetween)
                    {
                        left += slotWidth / 2f;
                    }

                    int pointIndex = categoryIndex;
                    if (categoryAxis.IsReversed())
                    {
                        pointIndex = categoryCount - 1 - categoryIndex;
                    }

                    DataPoint2 point = points.GetPoint(pointIndex);
                    // Here a present but blank point keeps its stored value for the height, while
                    // lastPoint still skips blanks.
                    double pointValue = point != null ? point.GetValue() : 0d;
                    if (point != null && !point.IsBlank())
                    {
                        pointValue = point.GetValue();
                        lastPoint = point;
                    }

                    float height = (float)(baseValue - pointValue) / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * layout.GetPlotArea().GetHeight();
                    if (valueAxis.IsReversed())
                    {
                        height = -height;
                    }

                    PointF[] bottomEdge = Painter.GetBarPoints(context, layout, depth, 0f, left, barWidth, order + 1, items.Count);
                    outlines.Add(bottomEdge);
                    PointF[] topEdge = Painter.GetBarPoints(context, layout, depth, height, left, barWidth, order + 1, items.Count);
                    outlines.Add(topEdge);

                    if (point == null || point.IsBlank())
                    {
                        continue;
                    }

                    // As in the first loop, a centred label is added only on the pass for point
                    // index 0 and uses the middle category's value at the plot's horizontal
                    // centre.
                    if (data.IsLabelCentered())
                    {
                        if (pointIndex != 0)
                        {
                            continue;
                        }

                        float centerX = layout.GetPlotArea().GetWidth() / 2f;
                        centerX = layout.GetPlotArea().GetLeft() + centerX;
                        double middleValue = 0d;
                        if (categoryCount % 2 != 0)
                        {
                            DataPoint2 middle = points.GetPoint(categoryCount / 2);
                            middleValue = middle != null ? middle.GetValue() : 0d;
                        }
                        else
                        {
                            DataPoint2 upper = points.GetPoint(categoryCount / 2);
                            DataPoint2 lower = points.GetPoint(categoryCount / 2 - 1);
                            middleValue = ((upper != null ? upper.GetValue() : 0d) + (lower != null ? lower.GetValue() : 0d)) / 2d;
                        }

                        float middleHeight = (float)(baseValue - middleValue) / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * layout.GetPlotArea().GetHeight();
                        if (valueAxis.IsReversed())
                        {
                            middleHeight = -middleHeight;
                        }

                        PointF[] centerBottom = Painter.GetBarPoints(context, layout, depth, 0f, centerX, barWidth, order + 1, items.Count);
                        PointF[] centerTop = Painter.GetBarPoints(context, layout, depth, middleHeight, centerX, barWidth, order + 1, items.Count);
                        PointF centerLabel = new PointF(0f, 0f);
                        // In this loop [270, 360) anchors on vertex 0 and [90, 180) anchors on
                        // vertex 1.
                        if (rotation < 90 || rotation >= 270)
                        {
                            centerLabel.X = (centerBottom[0].X + centerTop[0].X) / 2f;
                            centerLabel.Y = (centerBottom[0].Y + centerTop[0].Y) / 2f;
                        }
                        else
                        {
                            centerLabel.X = (centerBottom[1].X + centerTop[1].X) / 2f;
                            centerLabel.Y = (centerBottom[1].Y + centerTop[1].Y) / 2f;
                        }
                        labels.Add(new object[] { order, pointIndex, centerLabel });
                    }
                    else
                    {
                        PointF labelPoint = new PointF(0f, 0f);
                        if (rotation < 90 || rotation >= 270)
                        {
                            labelPoint.X = (bottomEdge[0].X + topEdge[0].X) / 2f;
                            labelPoint.Y = (bottomEdge[0].Y + topEdge[0].Y) / 2f;
                        }
                        else
                        {
                            labelPoint.X = (bottomEdge[1].X + topEdge[1].X) / 2f;
                            labelPoint.Y = (bottomEdge[1].Y + topEdge[1].Y) / 2f;
                        }
                        labels.Add(new object[] { order, pointIndex, labelPoint });
                    }
                }

                // Painting, clearing and label drawing follow the same per-series order as in the
                // first loop.
                PaintSegments(context, layout, lastPoint, (IList)outlines);
                outlines.Clear();
                Painter.DrawLabels(context, layout, labels);
                labels.Clear();
            }
        }
    }
}

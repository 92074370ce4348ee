/*
 * Lays out horizontal bars in which each point is drawn as its share of the sum of absolute values
 * across the series of its axis group at the same index, so bars stack to a fixed percentage of
 * the plot width. BuildSeriesRows turns one series into clipped rectangles, hands error-bar
 * geometry and label data on per point, and returns records of row, index, rectangle and label
 * side for later use. LayoutLabels walks every category and series to compute label anchors,
 * unless the category scale's alignment is Right, in which case PlaceCells does the work.
 * DrawConnectors links a point's label rectangle to a given area with one straight or two elbowed
 * segments.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;

internal partial struct ChartRenderer
{

    /// <summary>
    /// Builds one record per drawable point of the series, each an object[4] of row, point index,
    /// clipped RectangleF and a bool for label side; origin is the x coordinate bars start from.
    /// Points whose group total is zero, whose width is zero or whose clipped height is too small
    /// get no record.
    /// </summary>
    private static ArrayList BuildSeriesRows(ShapeContext context, ChartModel model, ChartElement series, Rectangle bounds, float origin)
    {
        AxisKind axisKind = series.aeke();
        CellType cellType = CellType.Bar;
        AxisCollection axes = model.aioo();
        AxisScale categoryScale;
        AxisScale valueScale;
        int categoryCount;
        ArrayList categoryLabels;
        // The series' axis kind picks which pair of scales, which count and which label list are
        // used; everything below is the same for both kinds.
        if (axisKind == AxisKind.Primary)
        {
            categoryScale = model.aioj();
            valueScale = model.aioq();
            categoryCount = axes.nbz(AxisKind.Primary, cellType);
            categoryLabels = ArrayHelper2.avkx(model.aioo().nbw(), model.__n9f14025af0065b30e47e23eb());
        }
        else
        {
            categoryScale = model.aiok();
            valueScale = model.aior();
            categoryCount = axes.nbz(AxisKind.Secondary, cellType);
            categoryLabels = ArrayHelper2.avkx(model.aioo().nby(), model.__n9f14025af0065b30e47e23eb());
        }
        valueScale.__nf5ca38f748a1d6eaf726b8a4();
        valueScale.__nb17ef6d19c7a5b1ee83b907c();
        // Overlap and gap width arrive as percentages and are turned into fractions of one bar
        // height, so 50 becomes 0.5.
        float overlap = (series.__n4ec9599fc203d176a301536c()) / 100f;
        float gapWidth = (series.__n4523540f1504cd17100c4835()) / 100f;
        var rows = new ArrayList();
        int pointCount = categoryLabels.Count;
        AxisInfo axisInfo = categoryScale.__nd4735e3a265e16eee03f5971();
        var minimum = (int) categoryScale.__nf5ca38f748a1d6eaf726b8a4();
        var maximum = (int) categoryScale.__nb17ef6d19c7a5b1ee83b907c();
        int slotCount;
        // When either flag holds, one extra slot is added to the count. Otherwise the count is not
        // incremented, a zero count is raised to 1 so the division below never divides by zero,
        // and each bar is later moved back half a slot.
        if (categoryScale.__n5feceb66ffc86f38d952786c() || model.__n624b60c58c9d8bfb6ff1886c())
        {
            slotCount = LayoutMath.srb(axisInfo, maximum, minimum, model.__n9f14025af0065b30e47e23eb()) + 1;
        }
        else
        {
            slotCount = LayoutMath.srb(axisInfo, maximum, minimum, model.__n9f14025af0065b30e47e23eb());
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }
        double slotHeight = (double)bounds.Height / (double)slotCount;
        ArrayList connectors = new ArrayList();
        for (int index = 0; index < pointCount; index++)
        {
            DataPoint point = series.aejt().fzi(index);
            // A slot holds categoryCount bars that overlap one another plus one gap. With
            // slotHeight 100, two bars, overlap 0.5 and gap 1, the bar is 100 / (2 - 0.5 + 1) =
            // 40, overlap 20 and gap 40.
            float barHeight = (float)(slotHeight / (categoryCount - overlap * (categoryCount - 1) + gapWidth));
            float overlapHeight = barHeight * overlap;
            float gapHeight = barHeight * gapWidth;
            // The label text must parse as an integer; int.Parse throws otherwise.
            int position = int.Parse(categoryLabels[index].ToString());
            position = LayoutMath.sqz(axisInfo, position, model.__n9f14025af0065b30e47e23eb());
            int slot = LayoutMath.srb(axisInfo, position, minimum, model.__n9f14025af0065b30e47e23eb());
            float slotOffset = (float)(slotHeight * slot);
            // Pulls the bar back half a slot, the same case in which no extra slot was added
            // above.
            if (!categoryScale.__n5feceb66ffc86f38d952786c() && !model.__n624b60c58c9d8bfb6ff1886c())
            {
                slotOffset -= (float)(slotHeight / 2d);
            }
            float top;
            // Without the value scale's flag, rows are placed from the bottom edge upward; with
            // it, from the top edge downward. The half gap centres the bars inside their slot
            // either way.
            if (!valueScale.__n2c624232cdd221771294dfbb())
            {
                top = bounds.Y + bounds.Height - barHeight - slotOffset - gapHeight / 2f;
            }
            else
            {
                top = bounds.Y + slotOffset + gapHeight / 2f;
            }
            IList seriesInGroup = axes.nbx(axisKind, new CellType[] { cellType });
            int seriesIndex = axes.nbx(series, axisKind, new CellType[] { cellType });
            // A series not found in its group ends the method with an empty list, which drops any
            // rows already gathered for earlier points.
            if (seriesIndex == -1)
            {
                return new ArrayList();
            }
            int row = series.aekh();
            // Each later series in the group moves by one bar height less the overlap; with the
            // numbers above that is 20 per series index.
            if (!categoryScale.__n2c624232cdd221771294dfbb())
            {
                top -= seriesIndex * (barHeight - overlapHeight);
            }
            else
            {
                top += seriesIndex * (barHeight - overlapHeight);
            }
            ArrayList labelInfo = new ArrayList();
            if (point != null)
            {
                double value = point.__n8527a891e224136950ff32ca();
                double stacked = value;
                double total = 0d;
                // Positive values stack only on positive values of earlier series, and negative
                // values stack only on non-positive ones, so both sides grow away from the origin
                // on their own.
                if (value >= 0d)
                {
                    for (int other = 0; other < seriesIndex; other++)
                    {
                        DataPoint previous = ((ChartElement)seriesInGroup[other]).aejt().fzi(index);
                        if (previous != null)
                        {
                            double previousValue = previous.__n8527a891e224136950ff32ca();
                            if (previousValue > 0d)
                            {
                                stacked += previousValue;
                            }
                        }
                    }
                }
                else
                {
                    for (int other = 0; other < seriesIndex; other++)
                    {
                        DataPoint previous = ((ChartElement)seriesInGroup[other]).aejt().fzi(index);
                        if (previous != null)
                        {
                            double previousValue = previous.__n8527a891e224136950ff32ca();
                            if (previousValue <= 0d)
                            {
                                stacked += previousValue;
                            }
                        }
                    }
                }
                // The total covers every series in the group, not only earlier ones, and uses
                // absolute values so that mixed signs still add up to 100 percent.
                for (int other = 0; other < seriesInGroup.Count; other++)
                {
                    DataPoint sibling = ((ChartElement)seriesInGroup[other]).aejt().fzi(index);
                    if (sibling != null)
                    {
                        double siblingValue = sibling.__n8527a891e224136950ff32ca();
                        total += Math.Abs(siblingValue);
                    }
                }
                // A zero total would divide by zero, so the point is skipped. This also skips the
                // connector call at the end of the loop body.
                if (total == 0d)
                {
                    continue;
                }
                // Both lengths are percentages of the total mapped onto the value range. With
                // values 30 and 10, total 40, range 0 to 100 and width 200, the second series gets
                // 25 percent, or 50 px, and a stacked length of 100 percent, or 200 px.
                float barWidth = (float)Math.Abs(value) * 100f / (float)total / (float)(valueScale.__nb17ef6d19c7a5b1ee83b907c() - valueScale.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Width;
                float stackedLength = (float)Math.Abs(stacked) * 100f / (float)total / (float)(valueScale.__nb17ef6d19c7a5b1ee83b907c() - valueScale.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Width;
                bool isEmpty = false;
                // A zero-width bar is still measured and may still feed label data, but it is
                // neither padded nor added to the returned rows.
                if (barWidth == 0f)
                {
                    isEmpty = true;
                }
                SeriesRenderer errorBar = series.aejn();
                var errorBarPosition = new PointF(origin, top + barHeight / 2f);
                double plus = 0d;
                double minus = 0d;
                float plusLength = 0f;
                float minusLength = 0f;
                if (errorBar != null)
                {
                    BarStyle style = errorBar.__ne7f6c011776e8db7cd330b54();
                    // Custom takes the index-th entry from each list, or 0 when the list is too
                    // short. Fixed uses one amount for both directions. Percentage takes that
                    // amount as a percent of |value|. Any other style leaves both amounts at 0.
                    switch (style)
                    {
                        case BarStyle.Custom:
                            {
                                plus = errorBar.__n4b227777d4dd1fc61c6f884f().Count > index
                                    ? errorBar.vva(errorBar.__n4b227777d4dd1fc61c6f884f()[index])
                                    : 0d;
                                minus = errorBar.__nef2d127de37b942baad06145().Count > index
                                    ? errorBar.vva(errorBar.__nef2d127de37b942baad06145()[index])
                                    : 0d;
                                break;
                            }
                        case BarStyle.Fixed:
                            {
                                plus = errorBar.__nd4735e3a265e16eee03f5971();
                                minus = plus;
                                break;
                            }
                        case BarStyle.Percentage:
                            {
                                plus = errorBar.__nd4735e3a265e16eee03f5971() * Math.Abs(value) / 100d;
                                minus = plus;
                                break;
                            }
                    }
                    // The error amounts are rescaled to percent of the total and then to pixels in
                    // the same way as the bar, so they match the bar's units.
                    minus = total != 0d ? minus * 100d / total : 0d;
                    plus = total != 0d ? plus * 100d / total : 0d;
                    plusLength = (float)plus / (float)(valueScale.__nb17ef6d19c7a5b1ee83b907c() - valueScale.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Width;
                    minusLength = (float)minus / (float)(valueScale.__nb17ef6d19c7a5b1ee83b907c() - valueScale.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Width;
                    // The error bar sits at the outer end of the stacked bar: to the left of the
                    // origin for positive values when the flag is set, and mirrored otherwise.
                    if (valueScale.__n2c624232cdd221771294dfbb())
                    {
                        if (value > 0d)
                        {
                            errorBarPosition.X -= stackedLength;
                        }
                        else
                        {
                            errorBarPosition.X += stackedLength;
                        }
                    }
                    else
                    {
                        if (value > 0d)
                        {
                            errorBarPosition.X += stackedLength;
                        }
                        else
                        {
                            errorBarPosition.X -= stackedLength;
                        }
                    }
                    errorBar.vva(errorBarPosition, plusLength, minusLength);
                }
                // The bar ends at its stacked length, so it starts barWidth short of that end. In
                // the example it spans origin + 150 to origin + 200 without the flag.
                float barLeft;
                if (valueScale.__n2c624232cdd221771294dfbb())
                {
                    barLeft = value >= 0d ? origin - stackedLength : origin + stackedLength - barWidth;
                }
                else
                {
                    barLeft = value >= 0d ? origin + stackedLength - barWidth : origin - stackedLength;
                }
                var barRect = new RectangleF(barLeft, top, barWidth, barHeight);
                // Trims the rectangle to the vertical bounds, allowing one pixel of slack at the
                // bottom.
                if (barRect.Y < bounds.Y)
                {
                    barRect.Height -= bounds.Y - barRect.Y;
                    barRect.Y = bounds.Y;
                }
                if (barRect.Bottom > bounds.Bottom + 1)
                {
                    barRect.Height -= barRect.Bottom - bounds.Bottom;
                }
                // Horizontal trimming applies only when the bar overlaps the bounds at all; a bar
                // wholly outside them is dropped.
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
                    // Keeps bars whose clipped height still reaches about a third of the full
                    // height. With barHeight 40 the threshold is 39 / 3 = 13, so a height of 12 or
                    // more passes.
                    if (barRect.Height + 1f >= (barHeight - 1f) / 3f)
                    {
                        if (!isEmpty)
                        {
                            ApplyCellPadding(context, point, barRect, origin, valueScale);
                        }
                        object[] state = new object[4];
                        bool labelOnRight;
                        // A bar whose centre lies left of the origin takes its label on the left.
                        // A zero value falls back on the value scale's flag.
                        if (barRect.X + barRect.Width / 2f < origin)
                        {
                            labelOnRight = false;
                        }
                        else if (value != 0d)
                        {
                            labelOnRight = true;
                        }
                        else
                        {
                            labelOnRight = !valueScale.__n2c624232cdd221771294dfbb();
                        }
                        state[0] = row;
                        state[1] = index;
                        state[2] = barRect;
                        state[3] = labelOnRight;
                        // The record is built before this check, so a zero-width bar can still
                        // supply label data below.
                        if (!isEmpty)
                        {
                            rows.Add(state);
                        }
                        // Label data goes into the list as rectangle then side, in that order, for
                        // the connector call.
                        if (series.__nc6f3ac57944a531490cd3990())
                        {
                            labelInfo.Add(barRect);
                            labelInfo.Add(labelOnRight);
                        }
                    }
                }
            }
            // Runs once per point, even when labelInfo is empty. The shared connectors list is
            // passed by ref across all points.
            DrawConnector(context, series, ref connectors, labelInfo);
        }
        // Records come out in point order. Points skipped on the way leave no entry, so a list
        // index does not match a point index.
        return rows;
    }

    /// <summary>
    /// Computes a label anchor for every non-empty point, category by category, and then passes all
    /// anchors to RenderLabels as object[3] of row, point index and anchor.
    /// </summary>
    internal static void LayoutLabels(ShapeContext context, ChartModel model, float offset, double origin, int categoryCount)
    {
        AxisCollection axes = model.aioo();
        int seriesCount = axes.Count;
        AxisScale valueScale = model.aioq();
        AxisScale categoryScale = model.aioj();
        // A Right-aligned category scale hands the whole job to PlaceCells, and none of the work
        // below runs.
        if ((categoryScale.__n4e07408562bedb8b60ce05c1()) == Alignment3.Right)
        {
            PlaceCells(context, model, offset, origin);
            return;
        }
        var labels = new ArrayList();
        // The series list is fetched again for each category, so reversing it below does not build
        // up across categories.
        float categoryHeight = model.aiou().aehg() / categoryCount;
        float barThickness = model.aiou().aehe(true, categoryCount, seriesCount);
        float plotExtent = model.aiou().aehj();
        float gapOffset = (barThickness * model.__nb7a56873cd771f2c446d369b()) / 100f;
        for (int category = 0; category < categoryCount; category++)
        {
            ArrayList seriesList = axes.ncf();
            if (categoryScale.__n2c624232cdd221771294dfbb())
            {
                seriesList.Reverse();
            }
            for (int index = 0; index < seriesList.Count; index++)
            {
                ChartElement element = (ChartElement)seriesList[index];
                int row = element.aekh();
                float shift = index * barThickness;
                float y = categoryHeight * category + gapOffset / 2f + shift;
                // The y computed upward from the start of the plot is converted to a coordinate
                // measured down from the value returned by aehd.
                y = model.aiou().aehd() - y;
                BarGroup points = element.aejt();
                int pointIndex = category;
                // With the category flag set, categories are read back to front, so category 0
                // shows the last point.
                if (categoryScale.__n2c624232cdd221771294dfbb())
                {
                    pointIndex = categoryCount - 1 - pointIndex;
                }
                DataPoint point = points.fzi(pointIndex);
                // Missing points and points whose flag is set are skipped, and no label record is
                // made for them.
                if (point == null || point.__n5feceb66ffc86f38d952786c())
                {
                    continue;
                }
                double scaled = valueScale.__n4e07408562bedb8b60ce05c1(point.__n8527a891e224136950ff32ca());
                // The length is the scaled value's distance from the origin as a fraction of the
                // value range, times aehe(); the value scale's flag mirrors its sign.
                float length = (float)(scaled - origin) / (float)(valueScale.__nb17ef6d19c7a5b1ee83b907c() - valueScale.__nf5ca38f748a1d6eaf726b8a4()) * model.aiou().aehe();
                if (valueScale.__n2c624232cdd221771294dfbb())
                {
                    length = -length;
                }
                // Both calls share the same geometry: LayoutPoint gets NaN for its last argument,
                // and the anchor is worked out from the same y, thickness and length.
                LayoutPoint(context, point, model, y, barThickness, plotExtent, offset, length, double.NaN);
                PointF anchor = ComputeCalloutPoint(model, y, barThickness, plotExtent, offset, length);
                object[] state = new object[3];
                state[0] = row;
                state[1] = pointIndex;
                state[2] = anchor;
                labels.Add(state);
            }
        }
        RenderLabels(context, model, labels);
    }

    /// <summary>
    /// Links the point's label rectangle to the area. Labels above or left of the area start from
    /// their top centre; other qualifying labels start from their bottom centre. Empty label
    /// rectangles get no segments.
    /// </summary>
    internal static void DrawConnectors(DataPoint point, Rectangle area, ShapeContext context)
    {
        RectangleF labelRect = point.__n2c624232cdd221771294dfbb();
        bool fromTop = false;
        // The top-centre path is chosen only if the label lies wholly left of the area, or its Y
        // minus its height is greater than the area's top, and the label has some width or height.
        if (labelRect.X + labelRect.Width < area.X || labelRect.Y - labelRect.Height > area.Y)
        {
            fromTop = labelRect.Width > 0f || labelRect.Height > 0f;
        }

        if (fromTop)
        {
            var penTop = new Pen(Color.Black);
            var startTop = new PointF(labelRect.X + labelRect.Width / 2f, labelRect.Y);
            var endTop = new PointF(area.X, area.Y + area.Height / 2);
            // If the point 3 px left of the area's left-middle is not to the right of the label's
            // centre, a single straight segment runs to the area's bottom centre instead of an
            // elbow.
            if (endTop.X - 3f < startTop.X)
            {
                endTop = new PointF(area.X + area.Width / 2, area.Y + area.Height);
                context.__n5feceb66ffc86f38d952786c(penTop, startTop, endTop);
                return;
            }

            // Otherwise two segments are passed to the context: a 3 px stub into the area's
            // left-middle, then a segment from the label to the start of that stub.
            var elbowTop = new PointF(endTop.X - 3f, endTop.Y);
            context.__n5feceb66ffc86f38d952786c(penTop, elbowTop, endTop);
            context.__n5feceb66ffc86f38d952786c(penTop, startTop, elbowTop);
            return;
        }

        // The bottom-centre path needs the label to lie wholly left of the area or to end above
        // the area's top; otherwise nothing is passed on.
        if (!(labelRect.X + labelRect.Width < area.X || labelRect.Y + labelRect.Height < area.Y))
        {
            return;
        }

        // A label with zero width and zero height gets no segments.
        if (!(labelRect.Width > 0f || labelRect.Height > 0f))
        {
            return;
        }

        var penBottom = new Pen(Color.Black);
        var startBottom = new PointF(labelRect.X + labelRect.Width / 2f, labelRect.Y + labelRect.Height);
        var endBottom = new PointF(area.X, area.Y + area.Height / 2);
        if (endBottom.X - 3f < startBottom.X)
        {
            endBottom = new PointF(area.X + area.Width / 2, area.Y);
            context.__n5feceb66ffc86f38d952786c(penBottom, startBottom, endBottom);
            return;
        }

        var elbowBottom = new PointF(endBottom.X - 3f, endBottom.Y);
        context.__n5feceb66ffc86f38d952786c(penBottom, elbowBottom, endBottom);
        context.__n5feceb66ffc86f38d952786c(penBottom, startBottom, elbowBottom);
    }
}

/*
 * Measures how much room an axis's tick labels need and stores the label metrics on the layout
 * node, returning the overall width and height. It returns a zero size for hidden or empty axes.
 * Otherwise it reads the axis direction from its two end points, works out how many label slots
 * the axis has, and divides the axis length into per-slot steps. For unrotated, ±90° or
 * auto-rotated text it widens label spacing until labels fit, measures every label, and repeats
 * with a narrower cross-axis cell while cells stay more than twice the label size. Other angles
 * size each label by its distance to the plot edge, and any multi-level label bands are then added
 * before the offsets are written.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelRenderer
{
    /// <summary>
    /// Besides returning a size, this sets LabelSpacing, MaxLabelWidth/Height, LabelsWidth/Height,
    /// TextStyle.CharWidth and possibly StartOffset/EndOffset on the node, and for time scales
    /// clears IsAutoLabelSpacing.
    /// </summary>
    internal static Size MeasureLayout(RenderContext context, LayoutNode node, Rectangle bounds, int pointCount, bool isVertical, CellItem cell)
    {
        // The loops below index this shallow copy from ArrayList.Clone rather than the node's own
        // list.
        ArrayList categoryValues = (ArrayList)node.CategoryValues.Clone();
        TextStyle style = node.TextStyle;
        // Callers get no label space when the axis is invisible, has the hidden kind, has no
        // values or has empty bounds.
        if (!node.IsVisible || node.AxisKind == AxisKind2.Hidden || categoryValues.Count == 0 || MathHelper3.IsEmpty(bounds))
            return new Size(0, 0);

        ChartSeries series = node.Series;
        LayoutNode crossAxis = series.CrossAxis;
        bool isFlatRange = crossAxis.MinValue == crossAxis.MaxValue;
        // A negative series index keeps labels only on a secondary axis whose cross axis spans a
        // range; for example, index -1 with a cross axis from 0 to 0 gives a zero size.
        if (series.Index < 0 && (isFlatRange || node.AxisKind != AxisKind2.Secondary))
            return new Size(0, 0);

        bool isCategoryAxis = true;
        PointF[] axisPoints;
        // A nonzero AxisType takes value-axis points; zero takes category-axis points.
        if (node.AxisType != 0)
        {
            axisPoints = GeometryHelper.GetValueAxisPoints(series);
            isCategoryAxis = false;
        }
        else
        {
            axisPoints = GeometryHelper.GetCategoryAxisPoints(series);
        }

        bool isTimeScale = false;
        if (isCategoryAxis && node.CategoryType == Orientation3.TimeScale)
        {
            isTimeScale = true;
            node.IsAutoLabelSpacing = false;
            node.LabelSpacing = 1;
        }

        // The axis counts as horizontal when both end points share the same Y.
        bool isHorizontal = axisPoints[0].Y == axisPoints[1].Y;
        int labelCount;
        if (isCategoryAxis)
        {
            bool crossBetween = node.IsCrossBetween || series.IsCrossBetween;
            if (isTimeScale)
            {
                int minDate = (int)series.DateRange.Minimum;
                int maxDate = (int)series.DateRange.Maximum;
                DateUnit baseUnit = node.BaseUnit;
                if (crossBetween)
                {
                    // With cross-between a difference of 4 base units gives 5 slots; without it 4,
                    // and 0 becomes 1 so the steps below never divide by zero.
                    labelCount = GetDateDifference(baseUnit, minDate, maxDate, node.Series.Use1904DateSystem) + 1;
                }
                else
                {
                    labelCount = GetDateDifference(baseUnit, minDate, maxDate, node.Series.Use1904DateSystem);
                    if (labelCount == 0)
                        labelCount = 1;
                }
            }
            else if (crossBetween)
            {
                // For example, 5 points give 5 slots between ticks, or 4 intervals on ticks; a
                // single point without cross-between still gets 1 slot.
                labelCount = pointCount;
            }
            else
            {
                labelCount = pointCount - 1;
                if (labelCount == 0)
                    labelCount = 1;
            }
        }
        else
        {
            labelCount = categoryValues.Count;
        }

        // For an axis from (10,200) to (410,200) with 4 slots, stepX is 100 and stepY is 0.
        float stepX = Math.Abs((axisPoints[1].X - axisPoints[0].X) / labelCount);
        float stepY = Math.Abs((axisPoints[1].Y - axisPoints[0].Y) / labelCount);
        if (isCategoryAxis && isVertical)
        {
            stepX = 0f;
            // Vertical category axes take the step from the plot area height rather than from the
            // axis end points.
            stepY = (float)(series.PlotArea.Height / labelCount);
        }

        double slope;
        // The slope is the absolute angle from horizontal; a vertical axis gets π/2, which is
        // converted to whole degrees and compared with the shallow-angle limit.
        if (axisPoints[1].X == axisPoints[0].X)
            slope = Math.PI / 2;
        else
            slope = Math.Atan(Math.Abs((axisPoints[0].Y - axisPoints[1].Y) / (axisPoints[1].X - axisPoints[0].X)));
        int angle = MathHelper3.RoundAngle(slope * 180d / Math.PI);
        bool isShallowAngle = angle <= MathHelper3.MaxHorizontalAngle;

        // Auto rotation is turned off and rotation reset for horizontal category axes and for
        // steep axes.
        if (style.AutoRotate && ((isCategoryAxis && isHorizontal) || !isShallowAngle))
        {
            style.AutoRotate = false;
            style.Rotation = 0;
        }

        int autoFitCount = MeasureAutoFitWidth(node);
        ArrayList levelValues = series.MultiLevelLabels.GetValues();
        ArrayList[] levels = series.MultiLevelLabels.GetLevels();
        bool isKeyed = series.MultiLevelLabels.IsKeyed;
        // hasLevels needs real level lists; useLevelText is also true when the style asks for
        // multi-level text and level values exist, even without levels.
        bool hasLevels = isCategoryAxis && levels != null && levels.Length > 0 && levelValues.Count > 0;
        float scale = MathHelper3.GetAxisScale(series, isVertical);
        bool useLevelText = isCategoryAxis
            && ((style.IsMultiLevel && levelValues.Count > 0)
                || (levels != null && levels.Length > 0 && levelValues.Count > 0));

        SizeF cellSize = new SizeF(0f, 0f);
        int width = 0;
        int height = 0;
        int startOffset = 0;
        int endOffset = 0;
        bool autoRotate = style.AutoRotate;

        if (autoRotate || style.Rotation == 0 || Math.Abs(style.Rotation) == 90)
        {
            // The ratio is the share of bounds across the axis given to a label cell; it shrinks
            // by 4/5 per pass, 0.55, 0.44, 0.352, 0.2816, 0.225, 0.18, and stops once it is no
            // longer above 0.2.
            float ratio = 0.55f;
            Size sampleSize = TextMeasure.MeasureString(context, "", style.Font);
            float extent = MeasureExtent(context, node, cell);
            while (true)
            {
                while (true)
                {
                    width = 0;
                    height = 0;
                    startOffset = 0;
                    endOffset = 0;
                    if (isVertical)
                    {
                        cellSize.Height = stepY * node.LabelSpacing;
                        cellSize.Width = bounds.Width * ratio;
                    }
                    else
                    {
                        // Each label cell spans at least autoFitCount steps.
                        int count = autoFitCount > node.LabelSpacing ? autoFitCount : node.LabelSpacing;
                        if (isHorizontal || isShallowAngle)
                        {
                            cellSize.Width = stepX * count;
                            cellSize.Height = bounds.Height * ratio;
                        }
                        else
                        {
                            cellSize.Width = bounds.Width * 0.5f;
                            cellSize.Height = stepY * count;
                        }
                    }

                    if (!node.IsAutoLabelSpacing)
                        break;

                    // Each extra spacing step widens the cell by one step; with stepX 20 and
                    // extent 50, spacing 1 gives 20, 2 gives 40, 3 gives 60 and the loop stops.
                    int rotation = Math.Abs(style.Rotation);
                    if (rotation == 0)
                    {
                        if (isVertical)
                        {
                            if (!(cellSize.Height < sampleSize.Height))
                                break;
                        }
                        else if (isHorizontal || isShallowAngle)
                        {
                            if (!(cellSize.Width < extent))
                                break;
                            // When auto rotation is on, a too-narrow cell first switches to 90°,
                            // and if it is at least as wide as the sample height the loop restarts
                            // under the 90° rules without adding spacing.
                            if (autoRotate && !(isHorizontal && isCategoryAxis))
                            {
                                style.Rotation = 90;
                                if (!(cellSize.Width < sampleSize.Height))
                                    continue;
                            }
                        }
                        else if (!(cellSize.Height < sampleSize.Height))
                        {
                            break;
                        }
                    }
                    else if (rotation == 90)
                    {
                        if (isVertical)
                        {
                            if (!(cellSize.Height < extent))
                                break;
                        }
                        else if (!(cellSize.Width < sampleSize.Height))
                        {
                            break;
                        }
                    }
                    else
                    {
                        // Angles other than 0 and ±90 leave the spacing as it is.
                        break;
                    }
                    node.LabelSpacing = node.LabelSpacing + 1;
                }

                // Each label is measured in the current cell, keeping the largest width and height
                // and half the size of the first and last labels for the end offsets.
                for (int index = 0; index < categoryValues.Count; index++)
                {
                    if (index == 0)
                        node.TextStyle.CharWidth = MathHelper3.RoundToInt(sampleSize.Width * node.TextStyle.FontSize / scale);

                    string label = FormatCellText(node, categoryValues[index]);
                    if (useLevelText)
                    {
                        // Keyed time-scale labels use the first level value whose date integer
                        // equals the category value; with no match the plain formatted text stays.
                        if (isTimeScale && isKeyed)
                        {
                            foreach (CellValue3 item in levelValues)
                            {
                                if (AxisScaleCalculator.ToIntValue(item.Value, series.Use1904DateSystem) == Convert.ToInt32(categoryValues[index]))
                                {
                                    label = TextFormatter2.FormatValue(node.Series.NumberFormat, categoryValues[index], item.Text, item.IsText);
                                    break;
                                }
                            }
                        }
                        else
                        {
                            // With no level entry at this index, an empty text and a non-text flag
                            // are passed to the formatter.
                            string text = index < levelValues.Count ? ((CellValue3)levelValues[index]).Text : "";
                            bool isText = index < levelValues.Count && ((CellValue3)levelValues[index]).IsText;
                            label = TextFormatter2.FormatValue(node.Series.NumberFormat, categoryValues[index], text, isText);
                        }
                    }

                    // The cell width grows by one for every label measured here, so later labels
                    // get a slightly wider cell.
                    if (hasLevels && style.Rotation == 0 && !isVertical)
                        cellSize.Width += 1f;
                    Size labelSize = TextMeasure.MeasureRotatedString(context, label, style.Rotation, style.Font, cellSize, Alignment4.Center, Alignment4.Center);
                    if (labelSize.Width > width)
                        width = labelSize.Width;
                    if (labelSize.Height > height)
                        height = labelSize.Height;
                    if (index == 0)
                        startOffset = isVertical ? labelSize.Height / 2 : labelSize.Width / 2;
                    if (index == categoryValues.Count - 1)
                        endOffset = isVertical ? labelSize.Height / 2 : labelSize.Width / 2;

                    // In this case only the first label is measured.
                    if (autoRotate && hasLevels && index == 0 && style.Rotation == 0 && !isVertical)
                        break;
                }

                node.MaxLabelHeight = height;
                node.MaxLabelWidth = width;

                bool shrink;
                // For a vertical axis with cell height 60 and label height 20 the ratio is 3, so
                // the cell shrinks if ratio is above 0.2 and four fifths of the width still
                // exceeds the extent; horizontal axes never shrink.
                if (isVertical)
                    shrink = cellSize.Height / height > 2f && ratio > 0.2 && cellSize.Width * 4f / 5f > extent;
                else if (isHorizontal)
                    shrink = false;
                else if (isShallowAngle)
                    shrink = cellSize.Width / width > 2f && ratio > 0.2;
                else
                    shrink = cellSize.Height / height > 2f && ratio > 0.2;
                if (!shrink)
                    break;
                ratio = ratio * 4f / 5f;
            }

            // A reversed axis swaps which end gets the first and last label's half-size.
            if (node.IsReversed)
            {
                int swap = startOffset;
                startOffset = endOffset;
                endOffset = swap;
            }
        }
        else
        {
            // Here each label cell reaches from its slot to the far edge of the plot area, but
            // never less than half of the bounds.
            float minRatio = 0.5f;
            float step = isVertical ? stepY : stepX;
            for (int index = 0; index < categoryValues.Count; index++)
            {
                int reverseIndex = categoryValues.Count - 1 - index;
                // Position counts from the start when IsReversed equals (rotation > 0); with 5
                // labels, index 1, not reversed and rotation 30 it is 3, and with rotation -30 it
                // is 1.
                int position = node.IsReversed == style.Rotation > 0 ? index : reverseIndex;
                if (isVertical)
                {
                    cellSize.Width = bounds.Width * minRatio;
                    // For a plot height of 300, step 60 and position 1, the cell height is 300 -
                    // 60 - 30 = 210.
                    cellSize.Height = series.PlotArea.Height - position * step - step / 2f;
                }
                else
                {
                    cellSize.Width = series.PlotArea.Width - position * step - step / 2f;
                    cellSize.Height = bounds.Height * minRatio;
                }
                if (cellSize.Width < bounds.Width * minRatio)
                    cellSize.Width = bounds.Width * minRatio;
                if (cellSize.Height < bounds.Height * minRatio)
                    cellSize.Height = bounds.Height * minRatio;

                if (index == 0)
                {
                    Size sampleSize = TextMeasure.MeasureString(context, "", style.Font);
                    node.TextStyle.CharWidth = MathHelper3.RoundToInt(sampleSize.Width * node.TextStyle.FontSize / scale);
                }

                string label = FormatCellText(node, categoryValues[index]);
                if (useLevelText)
                {
                    if (isTimeScale && isKeyed)
                    {
                        foreach (CellValue3 item in levelValues)
                        {
                            if (AxisScaleCalculator.ToIntValue(item.Value, series.Use1904DateSystem) == Convert.ToInt32(categoryValues[index]))
                            {
                                label = TextFormatter2.FormatValue(node.Series.NumberFormat, categoryValues[index], item.Text, item.IsText);
                                break;
                            }
                        }
                    }
                    else
                    {
                        string text = index < levelValues.Count ? ((CellValue3)levelValues[index]).Text : "";
                        bool isText = index < levelValues.Count && ((CellValue3)levelValues[index]).IsText;
                        label = TextFormatter2.FormatValue(node.Series.NumberFormat, categoryValues[index], text, isText);
                    }
                }

                Size labelSize = TextMeasure.MeasureRotatedString(context, label, style.Rotation, style.Font, cellSize, Alignment4.Center, Alignment4.Center);
                if (labelSize.Width > width)
                    width = labelSize.Width;
                if (labelSize.Height > height)
                    height = labelSize.Height;

                // The running maximum, not this label's own size, is compared with the slot
                // offset.
                int extentSize = isVertical ? height : width;
                bool towardStart;
                // For any label position other than these four, the label still counts towards
                // width and height but leaves the offsets unchanged.
                switch (node.LabelPosition)
                {
                    case BlockKind.Bottom:
                    case BlockKind.Left:
                        towardStart = style.Rotation > 0;
                        break;
                    case BlockKind.Top:
                    case BlockKind.Right:
                        towardStart = style.Rotation < 0;
                        break;
                    default:
                        continue;
                }

                // The offset is the distance from the label's slot centre to the axis end it leans
                // toward; with step 60 and slot 0 it is 30, so an extent of 80 overflows by 50.
                float offset = (node.IsReversed == towardStart ? reverseIndex : index) * step + step / 2f;
                if (extentSize > offset)
                {
                    float overflow = extentSize - offset;
                    if (towardStart)
                    {
                        if (overflow > startOffset)
                            startOffset = (int)overflow;
                    }
                    else if (overflow > endOffset)
                    {
                        endOffset = (int)overflow;
                    }
                }
            }

            node.MaxLabelWidth = width;
            node.MaxLabelHeight = height;
        }

        // Multi-level bands reset spacing to one; each level shares the bounds equally among its
        // items, is measured at 0° or 90°, and adds its size across the axis.
        if (hasLevels)
        {
            node.LabelSpacing = 1;
            int levelRotation = isVertical ? 90 : 0;
            for (int levelIndex = 0; levelIndex < levels.Length; levelIndex++)
            {
                IList levelItems = levels[levelIndex];
                if (isVertical)
                {
                    // The integer bounds are divided by the item count before conversion, so 100
                    // split over 3 items gives 33.
                    cellSize.Height = bounds.Height / levelItems.Count;
                    cellSize.Width = bounds.Width * 0.5f;
                }
                else
                {
                    cellSize.Width = bounds.Width / levelItems.Count;
                    cellSize.Height = bounds.Height * 0.5f;
                }
                Size levelSize = MeasureItemsSize(context, levelItems, levelRotation, style, cellSize);
                if (isVertical)
                    width += levelSize.Width;
                else
                    height += levelSize.Height;
            }
        }

        node.LabelsWidth = width;
        node.LabelsHeight = height;
        // Auto-fit centres the offsets at half the label size; otherwise, if text wrapping is
        // needed, the measured overflow offsets are used, and in any other case the node's offsets
        // are left as they were.
        if (CanAutoFit(node, cell))
        {
            node.StartOffset = isVertical ? height / 2f : width / 2f;
            node.EndOffset = node.StartOffset;
        }
        else if (NeedsTextWrap(node, cell))
        {
            node.StartOffset = startOffset;
            node.EndOffset = endOffset;
        }
        return new Size(width, height);
    }
}

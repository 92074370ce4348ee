/*
 * Draws a horizontal category axis: the axis line, one text label per item, major and minor tick
 * marks at item boundaries, and multi-level category rows, which it passes to LayoutColumns.
 * PaintCells does the layout in one pass. It splits the plot width into equal steps and works out
 * each item's label cell and tick positions from its index; on a reversed axis these positions are
 * mirrored from the right edge. Date-scaled axes go straight to DrawSeries. PaintTopBorder draws
 * single major tick marks and PaintBottomBorder single minor ones. Each chooses up, down or both
 * from the tick-mark setting, the opposite flag and whether the crossing axis is reversed.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelLayout2
{
    /// <summary>
    /// Lays out the axis at the vertical coordinate position across plotArea. Here count is the
    /// item count, unless the axis supplies an explicit category count. LabelPlacement 0 draws no
    /// labels. Value 1 puts them under the plot, 2 above it, and 3 beside the axis line, with
    /// opposite moving them above the line.
    /// </summary>
    internal static void PaintCells(RenderContext context, ValueRange axis, bool opposite, float position, Rectangle plotArea, int count, bool firstPage)
    {
        // An empty plot area has nothing to draw, so the method returns before drawing even the
        // axis line.
        if (MathHelper2.IsEmpty(plotArea))
        {
            return;
        }
        if (axis.GetScaleKind() == ScaleKind2.Date)
        {
            DrawSeries(context, axis, opposite, position, plotArea);
            return;
        }

        // The axis line spans the full plot width at y = position. The tick marks later use the
        // same pen.
        PenFactory.DrawLine(context, plotArea.X, position, plotArea.Right, position, axis.AxisLine());
        float textTop = 0f;
        TextAlignment alignment = TextAlignment.Far;
        // Whenever labels are shown, they sit one text line plus both tick lengths away from the
        // axis, so they clear the ticks whichever way those point.
        float lineHeight = axis.LabelStyle().LineHeight();
        if (axis.LabelPlacement != 0)
        {
            lineHeight += axis.MajorTickLength() + axis.MinorTickLength();
        }

        // anchorY is the pivot point for angled text, while textTop is the top of the label box.
        // Placements above the axis subtract LabelHeight from textTop so the box ends at the gap,
        // and they switch the alignment to Near.
        float anchorY = 0f;
        if (axis.LabelPlacement == 1)
        {
            textTop = plotArea.Bottom + lineHeight;
            anchorY = plotArea.Bottom + lineHeight;
        }
        else if (axis.LabelPlacement == 2)
        {
            alignment = TextAlignment.Near;
            textTop = plotArea.Y - lineHeight - axis.LabelHeight;
            anchorY = plotArea.Y - lineHeight;
        }
        else if (axis.LabelPlacement == 3)
        {
            if (opposite)
            {
                textTop = position - lineHeight - axis.LabelHeight;
                anchorY = position - lineHeight;
                alignment = TextAlignment.Near;
            }
            else
            {
                textTop = position + lineHeight;
                anchorY = position + lineHeight;
            }
        }

        ChartModel2 chart = axis.Chart();
        chart.CategoryData();
        TextStyle style = axis.LabelStyle();
        ArrayList categories;
        ArrayList[] levels;
        if (axis.GetOrientation() == SeriesOrientation.Columns)
        {
            categories = chart.CategoryData().ColumnLabels();
            levels = chart.CategoryData().ColumnLabelLevels();
        }
        else
        {
            categories = chart.CategoryData().RowLabels();
            levels = chart.CategoryData().RowLabelLevels();
        }

        // Labels use category text, with each category's own format code, when the style is linked
        // to source data or when multi-level labels exist. Either way there must be at least one
        // category; otherwise labels go through FormatCellText.
        bool useCategoryText = false;
        if (style.IsSourceLinked() && categories.Count > 0)
        {
            useCategoryText = true;
        }
        if (levels != null && levels.Length > 0 && categories.Count > 0)
        {
            useCategoryText = true;
        }

        int divisions = 0;
        int itemCount = count;
        if (axis.UseExplicitCount)
        {
            itemCount = (int)axis.CategoryCount();
        }
        // In between-categories layout each item gets its own interval of width step. In on-tick
        // layout items sit on the boundaries, so there is one interval fewer, with a floor of one
        // for a single item. Example: width 400 with 4 items gives step 100 between categories and
        // about 133.3 on tick.
        if (axis.IsBetweenCategories() || chart.IsBetweenCategories())
        {
            divisions = itemCount;
        }
        else
        {
            divisions = itemCount - 1;
            if (divisions == 0)
            {
                divisions = 1;
            }
        }

        double step = (double)plotArea.Width / (double)divisions;
        SizeF labelSize = new SizeF(axis.LabelWidth, axis.LabelHeight);
        float lastMajorX = -1f;
        float lastMinorX = -1f;
        for (int index = 0; index < itemCount; index++)
        {
            // offset is the far edge of the item's interval, pulled back half a step in on-tick
            // layout. With step 100 between categories, index 0 gives majorX = X + 100, cellLeft =
            // X and centerX = X + 50. On tick, with step 133.3, the centre lands on X itself.
            double offset = (index + 1) * step;
            if (!axis.IsBetweenCategories() && !axis.Chart().IsBetweenCategories())
            {
                offset -= step / 2d;
            }

            float majorX;
            float cellLeft;
            float centerX;
            // A reversed axis mirrors every position from the right edge, so index 0 sits at the
            // right and each later item moves left by step.
            if (axis.IsReversed())
            {
                majorX = (float)(plotArea.X + plotArea.Width - (index + 1) * step);
                cellLeft = (float)(plotArea.X + plotArea.Width - offset);
                centerX = (float)(plotArea.X + plotArea.Width - offset + step / 2d);
            }
            else
            {
                majorX = (float)(plotArea.X + (index + 1) * step);
                cellLeft = (float)(plotArea.X + offset - step);
                centerX = (float)(plotArea.X + offset - step / 2d);
            }

            // A label is drawn only for every TickLabelSpacing-th item, and only where the axis
            // has a label value for that index.
            if (axis.LabelPlacement != 0 && index % axis.TickLabelSpacing() == 0 && index < axis.Labels.Count)
            {
                string text = "";
                Color color = style.FontColor();
                if (useCategoryText)
                {
                    // Items beyond the category list fall back to an empty format code and the
                    // unformatted flag.
                    string formatCode = index < categories.Count ? ((SeriesItem)categories[index]).FormatCode() : "";
                    bool formatted = index < categories.Count ? ((SeriesItem)categories[index]).IsFormatted() : false;
                    text = TextFormatter.FormatValue(axis.Chart().FormatSettings(), axis.Labels[index], formatCode, formatted);
                    color = TextFormatter.GetFormatColor(axis.Labels[index], formatCode, color);
                }
                else
                {
                    text = FormatCellText(axis, axis.Labels[index]);
                    color = TextFormatter.GetFormatColor(axis.Labels[index], style.NumberFormat(), color);
                }

                // The label box keeps the axis label height unless the measured text is shorter,
                // in which case it shrinks to fit.
                float height = axis.LabelHeight;
                Size measured = TextMeasurer.MeasureRotated(context, text, style.Rotation(), style.Font(), labelSize, TextAlignment.Center, TextAlignment.Center);
                if (measured.Height < axis.LabelHeight)
                {
                    height = measured.Height;
                }

                // The cell is LabelWidth wide and centred on the middle of the item's interval,
                // cellLeft + step / 2.
                RectangleF cell = new RectangleF((float)(cellLeft + step / 2d - axis.LabelWidth / 2f), textTop, axis.LabelWidth, height);
                if (style.Rotation() == 0 || style.Rotation() == 90 || style.Rotation() == -90)
                {
                    TextAlignment horizontal = TextAlignment.Center;
                    TextAlignment vertical = TextAlignment.Center;
                    // For quarter turns the text is measured twice: rotated, and flat with the
                    // box's sides swapped. The drawing box is centred on the interval and moved up
                    // by half the difference between the rotated height and the flat text width.
                    if (style.Rotation() == 90 || style.Rotation() == -90)
                    {
                        Size rotatedSize = TextMeasurer.MeasureRotated(context, text, style.Rotation(), style.Font(), cell.Size, horizontal, vertical);
                        SizeF textSize = TextMeasurer.MeasureText(context, text, style.Font(), new SizeF(cell.Height, cell.Width));
                        RectangleF bounds = new RectangleF((float)(cellLeft + step / 2d - rotatedSize.Width / 2), textTop, (float)rotatedSize.Width, (float)rotatedSize.Height);
                        bounds.Y -= (rotatedSize.Height - textSize.Width) / 2f;
                        DrawRotatedString(context, Rectangle.Round(bounds), text, style.Rotation(), style.Font(), color, horizontal, vertical);
                    }
                    else
                    {
                        DrawRotatedString(context, Rectangle.Round(cell), text, style.Rotation(), style.Font(), color, horizontal, vertical);
                    }
                }
                else if (style.Rotation() != 255)
                {
                    // Any other angle except 255 is drawn rotated around the point (centerX,
                    // anchorY).
                    DrawAngledText(context, text, new PointF(centerX, anchorY), new SizeF(axis.LabelWidth, height), style.Rotation(), style.Font(), color, axis.LabelFormat());
                }
                else
                {
                    // The rotation value 255 draws the text stacked inside the label column,
                    // starting at textTop.
                    TextMeasurer.DrawStackedText(context, text, style.Font(), color, centerX, textTop, axis.LabelWidth, axis.LabelHeight);
                }
            }

            // On the first item a major tick is also drawn at the axis start edge, which is the
            // right edge when the axis is reversed. A minor tick half a tick interval beyond that
            // edge is tried too, but it is drawn only if it falls strictly inside the plot.
            if (index == 0)
            {
                float edgeX;
                if (axis.IsReversed())
                {
                    edgeX = plotArea.Right;
                }
                else
                {
                    edgeX = plotArea.X;
                }
                if (edgeX >= plotArea.X && edgeX <= plotArea.X + plotArea.Width)
                {
                    PaintTopBorder(context, axis, opposite, edgeX, position, plotArea);
                }

                float edgeMinorX = edgeX;
                if (axis.IsReversed())
                {
                    edgeMinorX += (float)(step * axis.TickMarkSpacing() / 2d);
                }
                else
                {
                    edgeMinorX -= (float)(step * axis.TickMarkSpacing() / 2d);
                }
                if (edgeMinorX > plotArea.X && edgeMinorX < plotArea.X + plotArea.Width)
                {
                    PaintBottomBorder(context, axis, opposite, edgeMinorX, position, plotArea);
                }
            }

            // Only every TickMarkSpacing-th boundary gets ticks; every other item skips the rest
            // of the loop body.
            if ((index + 1) % axis.TickMarkSpacing() != 0)
            {
                continue;
            }

            // A major tick is drawn only inside the plot, and only if it lies more than half the
            // axis stroke width from the last one drawn. This keeps near-identical positions from
            // being drawn twice.
            if (majorX >= plotArea.X && majorX <= plotArea.X + plotArea.Width
                && Math.Abs(lastMajorX - majorX) > (float)axis.AxisLine().Stroke().Width() / 2f)
            {
                PaintTopBorder(context, axis, opposite, majorX, position, plotArea);
                lastMajorX = majorX;
            }

            // The minor tick goes halfway back along the tick interval, toward the axis start.
            // Example: TickMarkSpacing 2 and step 100 put the major tick for index 1 at X + 200
            // and its minor tick at X + 100.
            float minorX = majorX;
            if (axis.IsReversed())
            {
                minorX += (float)(step * axis.TickMarkSpacing() / 2d);
            }
            else
            {
                minorX -= (float)(step * axis.TickMarkSpacing() / 2d);
            }
            if (minorX > plotArea.X && minorX < plotArea.X + plotArea.Width
                && Math.Abs(lastMinorX - minorX) > (float)axis.AxisLine().Stroke().Width() / 2f)
            {
                PaintBottomBorder(context, axis, opposite, minorX, position, plotArea);
                lastMinorX = minorX;
            }
        }

        // Multi-level rows are laid out only when levels and categories exist and labels are shown
        // at all.
        if (levels == null || levels.Length <= 0 || categories.Count <= 0 || axis.LabelPlacement == 0)
        {
            return;
        }

        // The level rows reserve one line height per level, plus one more for the single-level
        // labels already drawn.
        float levelsHeight = (levels.Length + 1) * lineHeight;
        IList firstLevel = levels[0];
        // The first item of the first level is formatted and measured flat. When the rows hang
        // beside the axis line, its height shifts where they start.
        SeriesItem firstItem = (SeriesItem)firstLevel[0];
        string firstText = TextFormatter.FormatValue(axis.Chart().FormatSettings(), firstItem.Value(), firstItem.FormatCode(), firstItem.IsFormatted());
        Size firstSize = TextMeasurer.MeasureRotated(axis.Chart().GetRenderContext(), firstText, 0, style.Font(), new SizeF(plotArea.Size.Width, (float)plotArea.Size.Height), TextAlignment.Center, TextAlignment.Center);
        float baseLine = 0f;
        bool upward = true;
        // upward tells LayoutColumns which way to stack the rows from baseLine: down below the
        // plot or axis line, up above it. LabelOffset adds extra gap.
        if (axis.LabelPlacement == 1)
        {
            textTop = plotArea.Bottom + levelsHeight + axis.LabelOffset;
            baseLine = plotArea.Bottom;
            upward = false;
        }
        else if (axis.LabelPlacement == 2)
        {
            textTop = plotArea.Y - levelsHeight - axis.LabelOffset;
            baseLine = plotArea.Y;
            upward = true;
        }
        else if (axis.LabelPlacement == 3)
        {
            if (opposite)
            {
                textTop = position - levelsHeight - axis.LabelOffset + firstSize.Height;
                upward = true;
            }
            else
            {
                textTop = position + levelsHeight + axis.LabelOffset - firstSize.Height;
                upward = false;
            }
            baseLine = position;
        }

        // The level columns start from the same edge as the items, which is the right edge on a
        // reversed axis.
        float startX;
        if (axis.IsReversed())
        {
            startX = plotArea.Right;
        }
        else
        {
            startX = plotArea.X;
        }
        LayoutColumns(context, levels, startX, textTop, lineHeight, upward, axis, step, style, alignment, baseLine, plotArea, firstPage);
    }

    /// <summary>
    /// Draws one major tick at x on the axis line at y, sized by MajorTickLength. Cross draws both
    /// halves. On a normal axis Inside points up and Outside points down; opposite flips this, and
    /// a reversed orientation on the axis from ResolveChildItem flips the result again. Any other
    /// tick-mark value draws nothing.
    /// </summary>
    private static void PaintTopBorder(RenderContext context, ValueRange axis, bool opposite, float x, float y, Rectangle plotArea)
    {
        ValueRange crossAxis = ResolveChildItem(axis);
        bool tickUp = false;
        bool tickDown = false;
        switch (axis.MajorTickMark())
        {
            case LabelPosition4.Cross:
                tickUp = true;
                tickDown = true;
                break;
            case LabelPosition4.Inside:
                tickUp = true;
                if (opposite)
                {
                    tickUp = false;
                    tickDown = true;
                }
                if (crossAxis.OrientationReversed)
                {
                    if (opposite)
                    {
                        tickUp = true;
                        tickDown = false;
                    }
                    else
                    {
                        tickUp = false;
                        tickDown = true;
                    }
                }
                break;
            case LabelPosition4.Outside:
                tickDown = true;
                if (opposite)
                {
                    tickDown = false;
                    tickUp = true;
                }
                if (crossAxis.OrientationReversed)
                {
                    if (opposite)
                    {
                        tickUp = false;
                        tickDown = true;
                    }
                    else
                    {
                        tickUp = true;
                        tickDown = false;
                    }
                }
                break;
        }
        // An upward tick runs from y minus the tick length to y, a downward one from y to y plus
        // it. Both use the axis line pen.
        if (tickUp)
        {
            PenFactory.DrawLine(context, x, y - axis.MajorTickLength(), x, y, axis.AxisLine());
        }
        if (tickDown)
        {
            PenFactory.DrawLine(context, x, y, x, y + axis.MajorTickLength(), axis.AxisLine());
        }
    }

    /// <summary>
    /// Uses the same direction rules as PaintTopBorder, but is driven by MinorTickMark and sized by
    /// MinorTickLength, for the ticks placed between major ones.
    /// </summary>
    private static void PaintBottomBorder(RenderContext context, ValueRange axis, bool opposite, float x, float y, Rectangle plotArea)
    {
        ValueRange crossAxis = ResolveChildItem(axis);
        bool tickUp = false;
        bool tickDown = false;
        switch (axis.MinorTickMark())
        {
            case LabelPosition4.Cross:
                tickUp = true;
                tickDown = true;
                break;
            case LabelPosition4.Inside:
                tickUp = true;
                if (opposite)
                {
                    tickUp = false;
                    tickDown = true;
                }
                if (crossAxis.OrientationReversed)
                {
                    if (opposite)
                    {
                        tickUp = true;
                        tickDown = false;
                    }
                    else
                    {
                        tickUp = false;
                        tickDown = true;
                    }
                }
                break;
            case LabelPosition4.Outside:
                tickDown = true;
                if (opposite)
                {
                    tickDown = false;
                    tickUp = true;
                }
                if (crossAxis.OrientationReversed)
                {
                    if (opposite)
                    {
                        tickUp = false;
                        tickDown = true;
                    }
                    else
                    {
                        tickUp = true;
                        tickDown = false;
                    }
                }
                break;
        }
        if (tickUp)
        {
            PenFactory.DrawLine(context, x, y - axis.MinorTickLength(), x, y, axis.AxisLine());
        }
        if (tickDown)
        {
            PenFactory.DrawLine(context, x, y, x, y + axis.MinorTickLength(), axis.AxisLine());
        }
    }
}

/*
 * Draws the category labels of a straight axis and the axis line they sit on, and sends circular
 * axes to DrawLabelsAlongPath instead. The axis segment comes from PathBuilder2.pyq as two points.
 * It is split into equal steps, and each label rectangle is placed from its step index, the
 * segment's slope and a sign test on chartData. Each label is then drawn with DrawRotatedText.
 * DrawDashedPath runs afterwards with the same crossing offset. When level lists and entries exist
 * on a horizontal segment, LayoutNodes lays out the extra label rows below the axis.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LayoutEngine
{
    /// <summary>
    /// count is the number of label slots along the axis, bounds feeds the early size check and the
    /// measuring area, and layoutFlag is only passed on to LayoutNodes.
    /// </summary>
    internal static void DrawSegmentLabels(RenderContext context, AxisRange axis, int count, Rectangle bounds, bool layoutFlag)
    {
        // Nothing is drawn when GeometryHelper.CheckRectangleSize reports true for the bounds.
        if (GeometryHelper.CheckRectangleSize(bounds))
        {
            return;
        }
        if (axis.__n4e07408562bedb8b60ce05c1() == AxisKind.Circular)
        {
            DrawLabelsAlongPath(context, axis);
            return;
        }

        ChartModel2 chartData = axis.txb();
        chartData.msh();
        PointF[] points = PathBuilder2.pyq(chartData);
        AxisRange range = chartData.mse();
        double maxValue = range.txg();
        double minValue = range.txh();
        double crossValue = range.__nd4735e3a265e16eee03f5971();
        bool limitsEqual = false;
        if (range.__nf5ca38f748a1d6eaf726b8a4() == range.__n785f3ec7eb32f30b90cd0fcf())
        {
            limitsEqual = true;
        }
        // When this range flag is set, the crossing is measured down from the maximum instead of
        // up from the minimum. Example: min 0, max 100 and crossing 25 give 75 rather than 25. The
        // same flag reverses item order in the loop and picks the start point for level rows.
        if (range.__n2c624232cdd221771294dfbb())
        {
            crossValue = maxValue - crossValue;
        }
        else
        {
            crossValue -= minValue;
        }

        // Converts the crossing value into pixels along the plot height. Example: with min 0, max
        // 100, crossing 25 and a height of 200, the line is shifted 50 pixels up. Equal limits
        // leave the line unshifted.
        int crossOffset = maxValue == minValue ? 0 : (int)(crossValue / (maxValue - minValue) * chartData.msh().flv());
        // The shifted copy of the segment is only drawn when the offset moves it at all;
        // subtracting from Y moves it up on screen.
        if (crossOffset != 0)
        {
            StrokeDrawing.DrawSegment(context, points[0].X, points[0].Y - crossOffset, points[1].X, points[1].Y - crossOffset, axis.txd());
        }
        if (chartData.__n5f9c4ab08cac7457e9111a30() >= 0)
        {
            StrokeDrawing.DrawSegment(context, points[0].X, points[0].Y, points[1].X, points[1].Y, axis.txd());
        }
        // For NextTo axes the labels follow the shifted line, so both end points are moved here
        // before any label position or baseY is taken from them.
        if (axis.__n6f4b6612125fb3a0daecd279() == QuadKind.NextTo)
        {
            points[0].Y -= crossOffset;
            points[1].Y -= crossOffset;
        }

        chartData.msc();
        TextFormat format = axis.__ne7f6c011776e8db7cd330b54();
        ArrayList entries = chartData.msc().rdr();
        ArrayList[] levels = chartData.msc().rdv();
        float spacing = axis.__ne7f6c011776e8db7cd330b54().GetAlphaLevel();
        // With betweenTicks, each label is centred inside one of count intervals; otherwise labels
        // sit on count - 1 interval boundaries. Example: count 5 on a 400-pixel horizontal segment
        // gives a step of 80 and centres at 40, 120 … 360 between ticks, or a step of 100 and
        // centres at 0, 100 … 400 on ticks.
        bool betweenTicks = axis.__n5feceb66ffc86f38d952786c() || chartData.__n624b60c58c9d8bfb6ff1886c();

        int divisions;
        if (betweenTicks)
        {
            divisions = count;
        }
        else
        {
            divisions = count - 1;
            // A single label on ticks would give zero divisions, and the step division below would
            // then produce an infinite step.
            if (divisions == 0)
            {
                divisions = 1;
            }
        }

        double angle;
        // A vertical segment has no finite slope, so it is given 90 degrees directly. Otherwise
        // Atan of the absolute slope keeps the angle between 0 and 90 degrees.
        if (points[1].X == points[0].X)
        {
            angle = Math.PI / 2;
        }
        else
        {
            angle = Math.Atan(Math.Abs((points[0].Y - points[1].Y) / (points[1].X - points[0].X)));
        }
        int degrees = GeometryHelper.RoundToInt(angle * 180d / Math.PI);
        bool isFlat = false;
        // Segments whose angle in degrees does not exceed GeometryHelper.PixelMargin are treated
        // as flat, and their labels are placed above or below the line rather than beside it.
        if (!(degrees > GeometryHelper.PixelMargin))
        {
            isFlat = true;
        }

        // The steps keep their sign, so they are negative when the segment runs leftwards or
        // upwards; the placement branches below choose a side from these signs.
        float stepX = (points[1].X - points[0].X) / divisions;
        float stepY = (points[1].Y - points[0].Y) / divisions;

        for (int index = 0; index < count; index++)
        {
            // index drives the position and itemIndex picks the data, so a reversed axis draws the
            // last item at the start of the segment.
            int itemIndex = index;
            if (axis.__n2c624232cdd221771294dfbb())
            {
                itemIndex = count - 1 - index;
            }

            string text = "";
            Color color = format.ForeColor();
            // Slots beyond the twm list keep an empty text and the format's fore colour, and they
            // still go through placement.
            if (itemIndex < axis.twm.Count)
            {
                text = FormatCellValue(axis, axis.twm[itemIndex]);
                color = TextLayoutHelper.ParseColorOrDefault(axis.twm[itemIndex], format.Caption(), color);
                // When the format flag is set and entries exist, the entry's caption and linked
                // flag replace the plain formatting of the value.
                if (format.__n4e07408562bedb8b60ce05c1() && entries.Count > 0)
                {
                    string caption = itemIndex < entries.Count
                        ? ((LabelEntry)entries[itemIndex]).__nd4735e3a265e16eee03f5971()
                        : "";
                    bool linked = itemIndex < entries.Count && ((LabelEntry)entries[itemIndex]).__n6b86b273ff34fce19d6b804e();
                    text = TextLayoutHelper.FormatValue(axis.twm[itemIndex], caption, linked);
                    color = TextLayoutHelper.ParseColorOrDefault(axis.twm[itemIndex], caption, color);
                }
            }

            if (axis.__n6f4b6612125fb3a0daecd279() == QuadKind.None)
            {
                continue;
            }
            // The skip test uses itemIndex, so reversing the axis keeps the same data items
            // visible.
            if (itemIndex % axis.__n535fa30d7e25dd8a49f15367() != 0)
            {
                continue;
            }

            RectangleF rect = RectangleF.Empty;
            TextAlignment horizontalAlign = TextAlignment.Center;
            TextAlignment verticalAlign = TextAlignment.Center;

            // Here the labels go on the lower or outer side of the line, offset by spacing from
            // it.
            if (chartData.__n5f9c4ab08cac7457e9111a30() >= 0)
            {
                if (points[0].Y == points[1].Y)
                {
                    rect.X = points[0].X + index * stepX + stepX / 2f - axis.twj / 2f;
                    rect.Y = points[0].Y + spacing;
                    verticalAlign = TextAlignment.Top;
                    if (!betweenTicks)
                    {
                        rect.X -= stepX / 2f;
                    }
                    rect.Width = axis.twj;
                    rect.Height = axis.twi;
                }
                else
                {
                    if (isFlat)
                    {
                        rect.X = points[0].X + index * stepX + stepX / 2f - axis.twj / 2f;
                        rect.Y = points[0].Y + index * stepY + stepY / 2f;
                        rect.Y += spacing;
                        verticalAlign = TextAlignment.Top;
                        rect.Width = axis.twj;
                        rect.Height = axis.twi;
                    }
                    else
                    {
                        // This is the horizontal distance from the line to the near edge of a
                        // label centred on the step point, so the label clears the slanted line.
                        // The first term is the line's horizontal drift over half the label
                        // height; the second converts the perpendicular gap into a horizontal one.
                        // Example: at 45 degrees with twi 20 and spacing 4, the result is 10 + 4 /
                        // 0.707, about 15.7.
                        float offset = (float)(axis.twi / 2f / Math.Tan(angle) + spacing / Math.Sin(angle));
                        if (stepX > 0f && stepY > 0f)
                        {
                            rect.X = points[0].X + index * stepX + stepX / 2f - offset - axis.twj;
                            horizontalAlign = TextAlignment.Right;
                        }
                        else if (stepX < 0f && stepY > 0f)
                        {
                            rect.X = points[0].X + index * stepX + stepX / 2f + offset;
                            horizontalAlign = TextAlignment.Left;
                        }
                        else if (stepX < 0f && stepY < 0f)
                        {
                            rect.X = points[0].X + index * stepX + stepX / 2f - offset - axis.twj;
                            horizontalAlign = TextAlignment.Right;
                        }
                        else
                        {
                            rect.X = points[0].X + index * stepX + stepX / 2f + offset;
                            horizontalAlign = TextAlignment.Left;
                        }
                        rect.Y = points[0].Y + index * stepY + stepY / 2f - axis.twi / 2f;
                        rect.Width = axis.twj;
                        rect.Height = axis.twi;
                    }
                    // On-tick labels move back half a step in both directions so they centre on
                    // the division point.
                    if (!betweenTicks)
                    {
                        rect.X -= stepX / 2f;
                        rect.Y -= stepY / 2f;
                    }
                }
            }
            else if (chartData.__n5f9c4ab08cac7457e9111a30() < 0 && !limitsEqual && axis.__n6f4b6612125fb3a0daecd279() == QuadKind.NextTo)
            {
                if (points[0].Y == points[1].Y)
                {
                    rect.X = points[0].X + index * stepX + stepX / 2f - axis.twj / 2f;
                    rect.Y = points[0].Y - axis.twi - spacing;
                    if (!betweenTicks)
                    {
                        rect.X -= stepX / 2f;
                    }
                    rect.Width = axis.twj;
                    rect.Height = axis.twi;
                }
                else
                {
                    if (isFlat)
                    {
                        rect.X = points[0].X + index * stepX + stepX / 2f - axis.twj / 2f;
                        rect.Y = points[0].Y + index * stepY + stepY / 2f;
                        rect.Y -= spacing;
                        rect.Y -= axis.twi;
                        verticalAlign = TextAlignment.Bottom;
                        rect.Width = axis.twj;
                        rect.Height = axis.twi;
                    }
                    else
                    {
                        float offsetAbove = (float)(axis.twi / 2f / Math.Tan(angle) + spacing / Math.Sin(angle));
                        // The sign cases mirror the lower-side branch, so each label stays on the
                        // opposite side of the line.
                        if (stepX > 0f && stepY < 0f)
                        {
                            rect.X = points[0].X + index * stepX + stepX / 2f - offsetAbove - axis.twj;
                            horizontalAlign = TextAlignment.Right;
                        }
                        else if (stepX < 0f && stepY < 0f)
                        {
                            rect.X = points[0].X + index * stepX + stepX / 2f + offsetAbove;
                            horizontalAlign = TextAlignment.Left;
                        }
                        else if (stepX < 0f && stepY > 0f)
                        {
                            rect.X = points[0].X + index * stepX + stepX / 2f - offsetAbove - axis.twj;
                            horizontalAlign = TextAlignment.Right;
                        }
                        else
                        {
                            rect.X = points[0].X + index * stepX + stepX / 2f + offsetAbove;
                            horizontalAlign = TextAlignment.Left;
                        }
                        rect.Y = points[0].Y + index * stepY + stepY / 2f - axis.twi / 2f;
                        rect.Width = axis.twj;
                        rect.Height = axis.twi;
                    }
                    if (!betweenTicks)
                    {
                        rect.X -= stepX / 2f;
                        rect.Y -= stepY / 2f;
                    }
                }
            }

            // This skips the slots for which neither placement branch assigned a rectangle.
            if (!rect.IsEmpty && rect.Width > 0f && rect.Height > 0f)
            {
                DrawRotatedText(context, Rectangle.Round(rect), text, format.__nef2d127de37b942baad06145(), format.GetDefaultSpacing(), color, horizontalAlign, verticalAlign);
            }
        }

        DrawDashedPath(context, axis, crossOffset, count);
        chartData.mse().__n2c624232cdd221771294dfbb();
        float baseY = points[0].Y;
        TextAlignment levelAlign = TextAlignment.Top;

        // Level rows need both level lists and entries, and an axis whose QuadKind is not None.
        if (levels == null || levels.Length <= 0 || entries.Count <= 0)
        {
            return;
        }
        if (axis.__n6f4b6612125fb3a0daecd279() == QuadKind.None)
        {
            return;
        }

        IList firstLevel = levels[0];
        LabelEntry entry = (LabelEntry)firstLevel[0];
        string sampleText = TextLayoutHelper.FormatValue(entry.__n5feceb66ffc86f38d952786c(), entry.__nd4735e3a265e16eee03f5971(), entry.__n6b86b273ff34fce19d6b804e());
        TextMeasurer.MeasureRotatedText(axis.txb().__n0b918943df0962bc7a1824c0(), sampleText, 0, format.GetDefaultSpacing(), new SizeF(bounds.Width, bounds.Height), TextAlignment.Center, TextAlignment.Center);

        // Level rows start from the end where the first item sits, so they match the order of the
        // labels.
        float startX;
        if (axis.__n2c624232cdd221771294dfbb())
        {
            startX = points[1].X;
        }
        else
        {
            startX = points[0].X;
        }
        // The rows begin below the baseline by one spacing per level plus one, plus twh. Example:
        // baseY 300, spacing 4, two levels and twh 20 give 332.
        float levelY = baseY + spacing * (levels.Length + 1) + axis.twh;
        float levelTop = baseY;

        // Level rows are only laid out for a horizontal segment; sloped segments get none.
        if (points[0].Y == points[1].Y)
        {
            LayoutNodes(context, levels, startX, levelY, spacing, false, axis, stepX, format, levelAlign, levelTop, bounds, layoutFlag);
        }
    }
}

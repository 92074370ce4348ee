/*
 * Lays out and draws one series' category labels along an axis line, then draws segments and, for
 * multi-level categories on a horizontal line, hands off to column layout. The two axis end points
 * come from GeometryHelper2.avic and are shifted by a pixel offset taken from the other axis's
 * crossing value. The line is then split into equal steps, with one label rectangle per drawn
 * category. Text and color come from TextLayoutHelper, and each label is drawn straight with
 * DrawText or rotated about an anchor with DrawRotatedText. For bars the end-point array is moved
 * in place, so every later step uses the shifted line.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;

internal partial struct ChartLabelLayout
{
    /// <summary>
    /// Places labels for count categories between the two end points. rect is used only to size the
    /// measurement of the first multi-level label, and it is passed on with trans to LayoutColumns.
    /// The first check returns without drawing, and the Low position runs only DrawLabels.
    /// </summary>
    internal static void LayoutBars(RenderContext3 g, AxisScale2 ser, int count, Rectangle rect, bool trans)
    {
        if (ser.ahxq().aggz().atii())
        {
            return;
        }
        if (ser.__n4e07408562bedb8b60ce05c1() == LabelPosition.Low)
        {
            DrawLabels(g, ser);
            return;
        }

        ChartModel ch = ser.ahxq();
        ch.aghe();
        PointF[] indices = GeometryHelper2.avic(ch);
        AxisScale2 crossAxis = ch.agha();
        double maxValue = crossAxis.__n4a44dc15364204a80fe80e90();
        double minValue = crossAxis.ahxy();
        double crossValue = crossAxis.__nd4735e3a265e16eee03f5971();
        bool vertical = false;
        // vertical is set when the two compared values are equal. It later blocks the bar-side
        // placement branches.
        if (crossAxis.__nf5ca38f748a1d6eaf726b8a4() == crossAxis.__n4b227777d4dd1fc61c6f884f())
        {
            vertical = true;
        }
        // The flag picks which end the crossing distance is measured from, so crossValue becomes a
        // distance into the range rather than an absolute value.
        if (crossAxis.__n2c624232cdd221771294dfbb())
        {
            crossValue = maxValue - crossValue;
        }
        else
        {
            crossValue -= minValue;
        }

        // Scales the crossing distance to pixels. Example: 25 of a 0..100 range on a 200 px length
        // gives 50. Equal max and min leave the line unshifted.
        int offset = maxValue == minValue ? 0 : (int)(crossValue / (maxValue - minValue) * ch.aghe().agen());
        // A nonzero offset draws the line with both end points moved up by offset pixels. The next
        // check can add the unshifted line as well.
        if (offset != 0)
        {
            ser.ahxs().__n5feceb66ffc86f38d952786c(indices[0].X, indices[0].Y - offset, indices[1].X, indices[1].Y - offset);
        }
        if (ch.__n5f9c4ab08cac7457e9111a30() >= 0)
        {
            ser.ahxs().__n5feceb66ffc86f38d952786c(indices[0].X, indices[0].Y, indices[1].X, indices[1].Y);
        }
        // Only bar charts move the end points themselves, so their labels follow the shifted line
        // while other kinds keep the original one.
        if (ser.__n6f4b6612125fb3a0daecd279() == ChartKind.Bar)
        {
            indices[0].Y -= offset;
            indices[1].Y -= offset;
        }

        ch.aggy();
        TextStyle3 labelStyle = ser.ahxw();
        ArrayList categories = ch.aggy().avlq();
        // For non-scatter series the gap grows by two font-derived amounts from pac and pad.
        float tickSpace = ser.ahxw().tcl();
        if (ser.__n6f4b6612125fb3a0daecd279() != ChartKind.Scatter)
        {
            float fontSize = ser.ahxw().__n5feceb66ffc86f38d952786c().Size;
            tickSpace += pac(fontSize) + pad(fontSize);
        }
        bool betweenTicks;
        if (ser.__n5feceb66ffc86f38d952786c())
        {
            betweenTicks = true;
        }
        else
        {
            betweenTicks = ch.__n624b60c58c9d8bfb6ff1886c();
        }
        int divisions;
        // Between ticks, each category owns one step, so there are count steps. On ticks, count
        // categories span count - 1 steps. Example: 5 categories on ticks give 4 steps. One
        // category would give 0, which is forced to 1 so the steps below stay finite.
        if (betweenTicks)
        {
            divisions = count;
        }
        else
        {
            divisions = count - 1;
            if (divisions == 0)
            {
                divisions = 1;
            }
        }
        // angle is the slope from horizontal in 0..pi/2, and a vertical line gets pi/2 without
        // dividing by zero. Example: end points (0,100) and (100,0) give atan(1) = pi/4, which
        // still takes the shallow-slope branches.
        double angle;
        if (indices[1].X == indices[0].X)
        {
            angle = Math.PI / 2;
        }
        else
        {
            angle = Math.Atan(Math.Abs((indices[0].Y - indices[1].Y) / (indices[1].X - indices[0].X)));
        }
        // Steps are signed, so a line running right-to-left or upward gives negative steps, and
        // the branches below test these signs. Example: X from 0 to 300 with 3 divisions gives
        // stepX 100.
        float stepX = (indices[1].X - indices[0].X) / divisions;
        float stepY = (indices[1].Y - indices[0].Y) / divisions;
        PointF anchor = PointF.Empty;
        for (int j = 0; j < count; j++)
        {
            // With the flag, categories are read in reverse while j still picks the slot, so the
            // last category lands in the first slot.
            int index = j;
            if (ser.__n2c624232cdd221771294dfbb())
            {
                index = count - 1 - j;
            }
            string text = "";
            Color color = labelStyle.__n6b86b273ff34fce19d6b804e();
            // Indices past the data list keep empty text and the style's default color.
            if (index < ser.ahxb.Count)
            {
                text = pad(ser, ser.ahxb[index]);
                color = TextLayoutHelper.ResolveColor(ser.ahxb[index], labelStyle.__nd4735e3a265e16eee03f5971(), color);
                // When the style flag holds, each category entry's format code and linked flag
                // reformat and recolor the text. An index past the entries uses an empty code and
                // false.
                if (labelStyle.__n4e07408562bedb8b60ce05c1() && categories.Count > 0)
                {
                    string formatCode = index < categories.Count ? ((ListItem)categories[index]).__nd4735e3a265e16eee03f5971() : "";
                    bool linked = index < categories.Count && ((ListItem)categories[index]).__n6b86b273ff34fce19d6b804e();
                    text = TextLayoutHelper.FormatValue(ser.ahxb[index], formatCode, linked);
                    color = TextLayoutHelper.ResolveColor(ser.ahxb[index], formatCode, color);
                }
            }
            // Scatter series and indices that are not multiples of the interval get text computed
            // but nothing drawn. Example: with an interval of 2, indices 0, 2 and 4 are drawn.
            if (ser.__n6f4b6612125fb3a0daecd279() == ChartKind.Scatter)
            {
                continue;
            }
            if (index % ser.__n535fa30d7e25dd8a49f15367() != 0)
            {
                continue;
            }

            // When the first condition fails and the line is vertical or the series is not a bar,
            // no branch sets bounds, and the label goes into a zero-size rectangle at the origin.
            RectangleF bounds = new RectangleF(0, 0, 0, 0);
            bool hasAnchor = false;
            // Between-tick layout fills the slot from edge j to edge j+1. The first group puts
            // labels past the line by tickSpace, and the bar group puts them before it.
            if (betweenTicks)
            {
                if (ch.__n5f9c4ab08cac7457e9111a30() >= 0)
                {
                    if (indices[0].Y == indices[1].Y)
                    {
                        // A negative stepX makes the far edge (j+1) the left side, so the width
                        // stays positive. Example: start 300, stepX -100 and j 0 give X 200 and
                        // width 100. Only this case sets a rotation anchor, at the slot center.
                        bounds.X = stepX < 0 ? indices[0].X + (j + 1) * stepX : indices[0].X + j * stepX;
                        bounds.Y = indices[0].Y + tickSpace;
                        bounds.Width = Math.Abs(stepX);
                        bounds.Height = ser.ahwx;
                        hasAnchor = true;
                        anchor.X = stepX < 0 ? bounds.X - stepX / 2 : bounds.X + stepX / 2;
                        anchor.Y = bounds.Y;
                    }
                    else if (angle <= Math.PI / 4)
                    {
                        // Slopes up to 45 degrees are laid out as on a horizontal line, and Y
                        // takes the lower slot edge.
                        bounds.X = stepX < 0 ? indices[0].X + (j + 1) * stepX : indices[0].X + j * stepX;
                        bounds.Y = stepY > 0 ? indices[0].Y + (j + 1) * stepY : indices[0].Y + j * stepY;
                        bounds.Width = Math.Abs(stepX);
                        bounds.Height = ser.ahwx;
                    }
                    else
                    {
                        // On steeper lines the label moves sideways by tickSpace times sin(angle).
                        // It goes right when the steps have opposite signs or one is zero;
                        // otherwise it goes left by the label width as well. Y adds half the spare
                        // slot height, scaled by sin(angle).
                        bounds.X = stepY > 0 ? indices[0].X + j * stepX : indices[0].X + (j + 1) * stepX;
                        bounds.X = stepX * stepY <= 0 ? bounds.X + tickSpace * (float)Math.Sin(angle) : bounds.X - tickSpace * (float)Math.Sin(angle) - ser.ahwy;
                        bounds.Y = stepY > 0 ? indices[0].Y + j * stepY : indices[0].Y + (j + 1) * stepY;
                        bounds.Y += (Math.Abs(stepY) - ser.ahwx) * (float)Math.Sin(angle) / 2;
                        bounds.Width = ser.ahwy;
                        bounds.Height = ser.ahwx;
                    }
                }
                else if (!vertical && ser.__n6f4b6612125fb3a0daecd279() == ChartKind.Bar)
                {
                    if (indices[0].Y == indices[1].Y)
                    {
                        // Mirrors the horizontal case on the other side: Y subtracts the label
                        // height and tickSpace.
                        bounds.X = stepX > 0 ? indices[0].X + j * stepX : indices[0].X + (j + 1) * stepX;
                        bounds.Y = indices[0].Y - ser.ahwx - tickSpace;
                        bounds.Width = Math.Abs(stepX);
                        bounds.Height = ser.ahwx;
                    }
                    else if (angle <= Math.PI / 4)
                    {
                        bounds.X = stepX < 0 ? indices[0].X + (j + 1) * stepX : indices[0].X + j * stepX;
                        bounds.Y = stepY < 0 ? indices[0].Y + (j + 1) * stepY : indices[0].Y + j * stepY;
                        bounds.Y -= ser.ahwx;
                        bounds.Width = Math.Abs(stepX);
                        bounds.Height = ser.ahwx;
                    }
                    else
                    {
                        // The sign tests are flipped from the first group, so the label moves to
                        // the other side of the line and is raised by its height.
                        bounds.X = stepY < 0 ? indices[0].X + j * stepX : indices[0].X + (j + 1) * stepX;
                        bounds.X = stepX * stepY >= 0 ? bounds.X + tickSpace * (float)Math.Sin(angle) : bounds.X - tickSpace * (float)Math.Sin(angle) - ser.ahwy;
                        bounds.Y = stepY < 0 ? indices[0].Y + j * stepY : indices[0].Y + (j + 1) * stepY;
                        bounds.Y -= (Math.Abs(stepY) - ser.ahwx) * (float)Math.Sin(angle) / 2;
                        bounds.Y -= ser.ahwx;
                        bounds.Width = ser.ahwy;
                        bounds.Height = ser.ahwx;
                    }
                }
            }
            else
            {
                // On-tick layout centers each label on tick j instead of filling a slot, so X is
                // offset by half a step.
                if (ch.__n5f9c4ab08cac7457e9111a30() >= 0)
                {
                    if (indices[0].Y == indices[1].Y)
                    {
                        // Example: start 0, stepX 100 and j 2 give X 150, so a 100-wide rectangle
                        // is centered on the tick at 200.
                        bounds.X = stepX < 0 ? indices[0].X + j * stepX + stepX / 2 : indices[0].X + j * stepX - stepX / 2;
                        bounds.Y = indices[0].Y + tickSpace;
                        bounds.Width = Math.Abs(stepX);
                        bounds.Height = ser.ahwx;
                    }
                    else if (angle <= Math.PI / 4)
                    {
                        bounds.X = indices[0].X + j * stepX - Math.Abs(stepX) / 2;
                        bounds.Y = indices[0].Y + j * stepY + tickSpace;
                        bounds.Width = Math.Abs(stepX);
                        bounds.Height = ser.ahwx;
                    }
                    else
                    {
                        // Steep on-tick labels start at the tick's X and move sideways as in the
                        // between-tick case. Half the label height is subtracted from Y to center
                        // the label on the tick.
                        bounds.X = indices[0].X + j * stepX;
                        bounds.X = stepX * stepY <= 0 ? bounds.X + tickSpace * (float)Math.Sin(angle) : bounds.X - tickSpace * (float)Math.Sin(angle) - ser.ahwy;
                        bounds.Y = indices[0].Y + j * stepY - ser.ahwx / 2;
                        bounds.Width = ser.ahwy;
                        bounds.Height = ser.ahwx;
                    }
                }
                else if (!vertical && ser.__n6f4b6612125fb3a0daecd279() == ChartKind.Bar)
                {
                    if (indices[0].Y == indices[1].Y)
                    {
                        // Same centering as the first group, with the rectangle above the line.
                        bounds.X = stepX > 0 ? indices[0].X + j * stepX - stepX / 2 : indices[0].X + j * stepX + stepX / 2;
                        bounds.Y = indices[0].Y - ser.ahwx - tickSpace;
                        bounds.Width = Math.Abs(stepX);
                        bounds.Height = ser.ahwx;
                    }
                    else if (angle <= Math.PI / 4)
                    {
                        bounds.X = indices[0].X + j * stepX - Math.Abs(stepX) / 2;
                        bounds.Y = indices[0].Y + j * stepY;
                        bounds.Y -= ser.ahwx + tickSpace;
                        bounds.Width = Math.Abs(stepX);
                        bounds.Height = ser.ahwx;
                    }
                    else
                    {
                        bounds.X = indices[0].X + j * stepX;
                        bounds.X = stepX * stepY >= 0 ? bounds.X + tickSpace * (float)Math.Sin(angle) : bounds.X - tickSpace * (float)Math.Sin(angle) - ser.ahwy;
                        bounds.Y = indices[0].Y + j * stepY - ser.ahwx / 2;
                        bounds.Width = ser.ahwy;
                        bounds.Height = ser.ahwx;
                    }
                }
            }

            // Angles of 0, 90 and -90, and any label without an anchor, are drawn centered in the
            // rounded rectangle. Other angles rotate about the anchor.
            if (labelStyle.__nef2d127de37b942baad06145() == 0 || labelStyle.__nef2d127de37b942baad06145() == 90 || labelStyle.__nef2d127de37b942baad06145() == -90 || !hasAnchor)
            {
                DrawText(g, Rectangle.Round(bounds), text, labelStyle.__nef2d127de37b942baad06145(), labelStyle.__n5feceb66ffc86f38d952786c(), color, TextAlignment.Center, TextAlignment.Center);
            }
            else
            {
                DrawRotatedText(g, text, anchor, new SizeF(ser.ahwy, ser.ahwx), labelStyle.__nef2d127de37b942baad06145(), labelStyle.__n5feceb66ffc86f38d952786c(), color, ser.ahxk());
            }
        }

        // Segments are drawn after every label, with the same offset and count.
        DrawSegments(g, ser, offset, count);
        ArrayList[] levels = ch.aggy().avlu();
        ch.agha().__n2c624232cdd221771294dfbb();
        float baseY = indices[0].Y;
        TextAlignment alignment = TextAlignment.Left;
        // Multi-level rows need at least one level, at least one category and a non-scatter
        // series. firstLevel[0] is read without a count check, so the first level must hold an
        // entry.
        if (levels != null && levels.Length > 0 && categories.Count > 0 && ser.__n6f4b6612125fb3a0daecd279() != ChartKind.Scatter)
        {
            IList firstLevel = levels[0];
            ListItem firstItem = (ListItem)firstLevel[0];
            string firstLabel = TextLayoutHelper.FormatValue(firstItem.__n5feceb66ffc86f38d952786c(), firstItem.__nd4735e3a265e16eee03f5971(), firstItem.__n6b86b273ff34fce19d6b804e());
            TextMeasurer2.aemq(ser.ahxq().__n0b918943df0962bc7a1824c0(), firstLabel, 0, labelStyle.__n5feceb66ffc86f38d952786c(), new SizeF(rect.Width, rect.Height), TextAlignment.Center, TextAlignment.Center);
            float startX;
            // With the reversal flag, columns start from the second end point to match the
            // reversed category order.
            if (ser.__n2c624232cdd221771294dfbb())
            {
                startX = indices[1].X;
            }
            else
            {
                startX = indices[0].X;
            }
            // rowTop clears one tickSpace per level plus one more, then the ahww margin. Example:
            // baseY 200, tickSpace 10, 2 levels and a margin of 5 give 235.
            float rowTop = baseY + tickSpace * (levels.Length + 1) + ser.ahww;
            float lineY = baseY;
            bool nested = false;
            // Level columns are laid out only when the axis line is horizontal.
            if (indices[0].Y == indices[1].Y)
            {
                LayoutColumns(g, levels, startX, rowTop, tickSpace, nested, ser, stepX, labelStyle, alignment, lineY, rect, trans);
            }
        }
    }
}

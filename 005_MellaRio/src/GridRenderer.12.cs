/*
 * Lays out and draws chart axis labels: rows of stacked category labels with tick lines between
 * groups, and helpers that draw text at zero, ninety or any other rotation. LayoutStackedItems
 * walks each row of LabelItem objects, centres every label over a span of nested count times
 * scale, and hands child items to LayoutItemList for their inner ticks. Every rotating draw helper
 * moves the origin with TranslateTransform and RotateTransform and ends with ResetTransform. The
 * remaining members pick an axis by kind, clear label positions on a chart area, and measure the
 * largest column label and store it on the axis.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct GridRenderer
{
    private static void LayoutStackedItems(RenderContext graphic, ArrayList[] data, float left, float down, float spacing, bool downward, AxisRange x, double scale, TextStyle2 style, TextAlignment valign, float padding, Rectangle rect, bool vertical)
    {
        ChartArea area = style.GetOwner().GetChartArea();
        int rotation = 0;
        // top is the edge of the current row. After each row it moves by spacing plus that row's
        // block height, down or up depending on downward.
        float top = down;

        for (int i = 0; i < data.Length; i++)
        {
            IList list = data[i];
            SizeF cell = new SizeF(0, 0);

            if (!vertical)
            {
                // Rectangle sizes are ints, so this is integer division before the cast: a width
                // of 100 over 3 items gives 33, not 33.33.
                cell.Width = (float)(rect.Width / list.Count);
                cell.Height = rect.Height * 0.5f;
            }
            else
            {
                cell.Height = (float)(rect.Height / list.Count);
                cell.Width = rect.Width * 0.5f;
            }

            // One block size is measured for the whole row, so every label in the row gets the
            // same box.
            Size block = MeasureTextBlock(graphic, list, rotation, style, cell);
            float position = left;

            for (int j = 0; j < list.Count; j++)
            {
                LabelItem item = (LabelItem)list[j];
                string text = TextFormatter2.FormatLabel(area.GetWorkbook(), item.GetValue(), item.GetNumberFormat(), item.GetCulture());
                int count = SumNestedCounts((DepthCounter)item);
                // Each item spans its nested count times scale, e.g. count 3 with scale 20 gives
                // 60 units along the axis.
                float interval = (float)(count * scale);

                float textLeft;

                if (x.IsReversed())
                {
                    // Centres the label on its span. With position 100, interval 60 and block
                    // width 40, this gives 100 - 30 - 20 = 50, and the non-reversed branch gives
                    // 100 + 30 - 20 = 110.
                    textLeft = position - interval / 2f - block.Width / 2;
                }
                else
                {
                    textLeft = position + interval / 2f - block.Width / 2;
                }

                // Downward rows hang below top; upward rows sit above it.
                float textTop = downward ? top : top - block.Height;

                RectangleF bounds = new RectangleF(textLeft, textTop, block.Width, block.Height);

                DrawRotatedEllipsisText(graphic, Rectangle.Round(bounds), text, rotation, style.GetFont(), style.GetColor(), TextAlignment.Center, valign);

                // Tick at the leading edge of each item, from padding to the row edge.
                x.GetTickRenderer().DrawLine(position, padding, position, top);

                if (x.GetLabelAlignment() != Alignment3.Center && item.GetChildren() != null)
                {
                    // Child ticks reach one row further out, by spacing plus this row's block
                    // height.
                    float childTop = downward ? top + (spacing + block.Height) : top - (spacing + block.Height);

                    LayoutItemList(graphic, item.GetChildren(), position, padding, childTop, downward, x, scale);
                }

                if (x.IsReversed())
                {
                    position -= interval;
                }
                else
                {
                    position += interval;
                }
            }

            // After the loop, position is the trailing edge of the last item, so this closes the
            // row with a final tick.
            x.GetTickRenderer().DrawLine(position, padding, position, top);

            if (!downward)
            {
                top -= spacing + block.Height;
            }
            else
            {
                top += spacing + block.Height;
            }
        }
    }

    /// <summary>
    /// Advances l by each child's span before drawing, so every tick marks a child's trailing edge,
    /// running from up to down. The caller's leading-edge tick covers the start.
    /// </summary>
    private static void LayoutItemList(RenderContext graphic, NodeList2 milestones, float l, float up, float down, bool flag_reverse, AxisRange x, double scale)
    {
        float interval = 0;

        for (int i = 0; i < milestones.Count; i++)
        {
            LabelItem milestone = (LabelItem)(object)milestones.GetItem(i);
            interval = (float)(SumNestedCounts((DepthCounter)milestone) * scale);

            if (x.IsReversed())
            {
                l -= interval;
            }
            else
            {
                l += interval;
            }

            x.GetTickRenderer().DrawLine(l, up, l, down);
        }
    }

    /// <summary>
    /// Maps the axis kind to the chart area's axis of the same kind. Any other kind leaves the
    /// result null.
    /// </summary>
    internal static AxisRange SelectChildSource(AxisRange x)
    {
        AxisRange sheet = null;

        switch (x.GetAxisKind())
        {
            case CellKind4.Value:
                sheet = x.GetChartArea().GetValueAxis();

                break;
            case CellKind4.Category:
                sheet = x.GetChartArea().GetCategoryAxis();

                break;
            case CellKind4.SecondaryValue:
                sheet = x.GetChartArea().GetSecondaryValueAxis();

                break;
            case CellKind4.SecondaryCategory:
                sheet = x.GetChartArea().GetSecondaryCategoryAxis();

                break;
        }

        return sheet;
    }

    /// <summary>
    /// Three cases: no rotation draws straight into rect, ±90 draws into a rect with width and
    /// height swapped, and any other angle measures unwrapped text and centres it on rect's centre.
    /// </summary>
    public static void DrawRotatedText(RenderContext graphic, Rectangle rect, string text, int rotational, Font font, Color color, TextAlignment halign, TextAlignment valign)
    {
        StringFormat format = new StringFormat();

        format.Alignment = TextMeasurer2.ToStringAlignment(halign);
        format.LineAlignment = TextMeasurer2.ToStringAlignment(valign);

        int abs = Math.Abs(rotational);

        if (abs == 0)
        {
            graphic.DrawString(text, font, new System.Drawing.SolidBrush(color), rect, format);

            return;
        }

        if (abs == 90)
        {
            graphic.TranslateTransform(rect.Left + rect.Width / 2, rect.Top + rect.Height / 2);
            // In GDI+ a positive angle turns clockwise with y pointing down, so the negation makes
            // positive rotational turn the text counter-clockwise.
            graphic.RotateTransform(-rotational);

            // Swaps width and height around the new origin so the turned box covers the original
            // rect: a 40x100 rect becomes (-50, -20, 100, 40).
            rect = new Rectangle(-rect.Height / 2, -rect.Width / 2, rect.Height, rect.Width);

            graphic.DrawString(text, font, new System.Drawing.SolidBrush(color), rect, format);

            graphic.ResetTransform();

            return;
        }

        // The diagonal is the widest a turned line can be and still fit the rect; a 30x40 rect
        // gives 50.
        double range = Math.Sqrt(Math.Pow(rect.Width, 2) + Math.Pow(rect.Height, 2));

        format.FormatFlags = StringFormatFlags.NoWrap;

        var size = graphic.MeasureString(text, font, (int)range, format);

        graphic.TranslateTransform(rect.Left + rect.Width / 2, rect.Top + rect.Height / 2);
        graphic.RotateTransform(-rotational);

        RectangleF totalRect = new RectangleF(-size.Width / 2, -size.Height / 2, size.Width, size.Height);

        graphic.DrawString(text, font, new System.Drawing.SolidBrush(color), totalRect, format);
        graphic.ResetTransform();
    }

    /// <summary>
    /// Same three cases as DrawRotatedText, but with the typographic format. Ellipsis trimming is
    /// set only for the ±90 case.
    /// </summary>
    public static void DrawRotatedEllipsisText(RenderContext graphic, Rectangle rect, string text, int rotational, Font font, Color color, TextAlignment halign, TextAlignment valign)
    {
        StringFormat format = new StringFormat(StringFormat.GenericTypographic);

        format.Alignment = TextMeasurer2.ToStringAlignment(halign);
        format.LineAlignment = TextMeasurer2.ToStringAlignment(valign);

        int absoluteValue = Math.Abs(rotational);

        if (absoluteValue == 0)
        {
            graphic.DrawString(text, font, new System.Drawing.SolidBrush(color), rect, format);

            return;
        }

        if (absoluteValue == 90)
        {
            graphic.TranslateTransform((float)(rect.Left + rect.Width / 2), (float)(rect.Top + rect.Height / 2));

            graphic.RotateTransform((float)(-rotational));

            rect = new Rectangle(-rect.Height / 2, -rect.Width / 2, rect.Height, rect.Width);

            format.Trimming = StringTrimming.EllipsisCharacter;

            graphic.DrawString(text, font, new System.Drawing.SolidBrush(color), rect, format);

            graphic.ResetTransform();

            return;
        }

        double arc = Math.Sqrt(Math.Pow(rect.Width, 2) + Math.Pow(rect.Height, 2));

        format.FormatFlags = StringFormatFlags.NoWrap;

        var size = graphic.MeasureString(text, font, (int)arc, format);

        graphic.TranslateTransform(rect.Left + rect.Width / 2, rect.Top + rect.Height / 2);

        graphic.RotateTransform(-rotational);

        RectangleF totalRect = new RectangleF(-size.Width / 2, -size.Height / 2, size.Width, size.Height);

        graphic.DrawString(text, font, new System.Drawing.SolidBrush(color), totalRect, format);

        graphic.ResetTransform();
    }

    /// <summary>
    /// Anchors the text at location and tilts it by rotation. It accepts only non-zero angles from
    /// -90 to 90 and throws on any other value.
    /// </summary>
    internal static void DrawAngledLabel(RenderContext graphic, string text, PointF location, SizeF area, int rotation, Font font, Color color, BorderStyle align)
    {
        if (rotation > 90 || rotation < -90 || rotation == 0)
        {
            throw new Exception("");
        }

        Brush brush = new SolidBrush(color);
        StringFormat format = new StringFormat(StringFormat.GenericTypographic);

        format.Trimming = StringTrimming.EllipsisCharacter;

        SizeF size = graphic.MeasureString(text, font, location, new StringFormat(StringFormat.GenericTypographic));
        double angle = Math.Abs(rotation) / 180d * Math.PI;
        // The horizontal room the tilted text needs, w·cos + h·sin. For w = 100, h = 20 at 30°:
        // 86.6 + 10 = 96.6.
        float extent = (float)(size.Width * Math.Cos(angle) + size.Height * Math.Sin(angle));
        float width;

        if (extent <= area.Width)
        {
            width = size.Width;
        }
        else
        {
            // Narrows the layout width so the tilted extent equals area.Width, and ellipsis trims
            // what is left. With area 80 in the example above: (80 - 10) / 0.866 ≈ 80.8.
            width = (float)((area.Width - size.Height * Math.Sin(angle)) / Math.Cos(angle));
        }

        // Half the horizontal share of the text height. The label is pushed by this amount away
        // from the anchor along the rotated baseline.
        float distance = (float)(size.Height * Math.Sin(angle)) / 2f;

        graphic.TranslateTransform(location.X, location.Y);
        graphic.RotateTransform(-rotation);

        bool alignFar;

        // Far alignment makes the text end at the anchor. This applies to Bottom with positive
        // angles, Top with negative angles, and always to Left.
        switch (align)
        {
            case BorderStyle.Bottom:
                alignFar = rotation > 0;
                break;
            case BorderStyle.Top:
                alignFar = rotation < 0;
                break;
            case BorderStyle.Left:
                alignFar = true;
                break;
            default:
                alignFar = false;
                break;
        }

        RectangleF rectangle;

        if (alignFar)
        {
            rectangle = new RectangleF(-width, -size.Height / 2f, width, size.Height);

            format.Alignment = StringAlignment.Far;
            graphic.TranslateTransform(-distance, 0);
        }
        else
        {
            rectangle = new RectangleF(0, -size.Height / 2f, width, size.Height);

            format.Alignment = StringAlignment.Near;
            graphic.TranslateTransform(distance, 0);
        }

        // Adds 3 to the measured height so the one-line layout box has room beyond what
        // MeasureString returned.
        rectangle.Height += 3f;

        graphic.DrawString(text, font, brush, rectangle, format);
        graphic.ResetTransform();
    }

    /// <summary>
    /// Like the other rotated helpers, but in the unrotated and ±90 cases the text may wrap over
    /// several lines, with LineLimit and an ellipsis on the last visible line.
    /// </summary>
    public static void DrawWrappedText(RenderContext graphic, Rectangle rect, string text, int rotational, Font font, Color color, TextAlignment halign, TextAlignment valign)
    {
        StringFormat format = new StringFormat(StringFormat.GenericTypographic);

        format.Alignment = TextMeasurer2.ToStringAlignment(halign);
        format.LineAlignment = TextMeasurer2.ToStringAlignment(valign);
        format.FormatFlags |= StringFormatFlags.LineLimit;
        format.Trimming = StringTrimming.EllipsisCharacter;

        int total = System.Math.Abs(rotational);

        if (total == 0)
        {
            graphic.DrawString(text, font, new System.Drawing.SolidBrush(color), rect, format);

            return;
        }

        if (total == 90)
        {
            graphic.TranslateTransform(rect.Left + rect.Width / 2, rect.Top + rect.Height / 2);
            graphic.RotateTransform(-rotational);

            rect = new Rectangle(-rect.Height / 2, -rect.Width / 2, rect.Height, rect.Width);

            graphic.DrawString(text, font, new System.Drawing.SolidBrush(color), rect, format);

            graphic.ResetTransform();

            return;
        }

        double range = System.Math.Sqrt(System.Math.Pow(rect.Width, 2) + System.Math.Pow(rect.Height, 2));

        // This assignment replaces the flags rather than OR-ing them, so for other angles
        // LineLimit is dropped and the text stays on one line.
        format.FormatFlags = StringFormatFlags.NoWrap;

        var size = graphic.MeasureString(text, font, (int)range, format);

        graphic.TranslateTransform(rect.Left + rect.Width / 2, rect.Top + rect.Height / 2);

        graphic.RotateTransform(-rotational);

        RectangleF totalRect = new RectangleF(-size.Width / 2, -size.Height / 2, size.Width, size.Height);

        graphic.DrawString(text, font, new System.Drawing.SolidBrush(color), totalRect, format);
        graphic.ResetTransform();
    }

    /// <summary>
    /// Does nothing when the data source is empty or a series index is set.
    /// </summary>
    internal static void ResetSheetFlags(ChartArea x)
    {
        if (x.GetDataSource().IsEmpty())
        {
            return;
        }

        bool flatRange = x.GetValueAxis().GetMinimum() == x.GetValueAxis().GetMaximum();

        if (x.GetSeriesIndex() >= 0)
        {
            return;
        }

        // When the value axis minimum equals its maximum, both category and depth axes are hidden
        // along with their labels.
        if (flatRange)
        {
            x.GetCategoryAxis().SetLabelPosition(ItemKind.None);
            x.GetDepthAxis().SetLabelPosition(ItemKind.None);
            x.GetCategoryAxis().SetVisible(false);
            x.GetDepthAxis().SetVisible(false);

            return;
        }

        // Labels are kept only when the category label position is not Low and the value axis is
        // reversed. Every other case clears the category and depth label positions.
        if (x.GetCategoryAxis().GetLabelPosition() != ItemKind.Low && x.GetValueAxis().IsReversed())
        {
            return;
        }

        x.GetCategoryAxis().SetLabelPosition(ItemKind.None);
        x.GetDepthAxis().SetLabelPosition(ItemKind.None);
    }

    /// <summary>
    /// Returns the largest label width and height over the axis labels and stores them on the axis.
    /// It returns zero when labels are hidden or there is no data, and reads LabelValues for each
    /// index below data.Count.
    /// </summary>
    internal static Size MeasureColumnLayout(RenderContext graphic, AxisRange axis_sheet, ArrayList data, Rectangle bound)
    {
        if (axis_sheet.GetLabelPosition() == ItemKind.None)
        {
            return new Size(0, 0);
        }

        if (data.Count == 0)
        {
            return new Size(0, 0);
        }

        TextStyle2 text = axis_sheet.GetTextStyle();

        int scale = 250;
        SizeF area = new SizeF(0, 0);

        axis_sheet.GetChartArea();

        // Each label's cell is an even share of the bound width, scaled by the axis width factor:
        // 300 wide with 4 items gives 75, times the factor.
        area.Width = (float)(bound.Width / data.Count * axis_sheet.GetWidthFactor());
        area.Height = (bound.Height * 0.5f);

        int width = 0, height = 0;

        for (int i = 0; i < data.Count; i++)
        {
            string knot = FormatCellValue(axis_sheet, axis_sheet.LabelValues[i]);

            Size size = TextMeasurer2.MeasureText(graphic, knot, text.GetRotation(), text.GetFont(), area, TextAlignment.Center, TextAlignment.Center);

            if (width < size.Width)
            {
                width = size.Width;
            }

            if (height < size.Height)
            {
                height = size.Height;
            }

            // Only on the first pass, an empty string is measured against the full bound and its
            // width is scaled by the style scale over 250. For example, a sample of 10 with style
            // scale 500 gives 20.
            if (i == 0)
            {
                Size sample = TextMeasurer2.MeasureText(axis_sheet.GetChartArea().GetRenderContext(), "", text.GetRotation(), text.GetFont(), bound.Size, TextAlignment.Center, TextAlignment.Center);

                axis_sheet.GetTextStyle().SetScaledWidth(sample.Width * axis_sheet.GetTextStyle().GetScale() / scale);
            }
        }

        axis_sheet.MaxLabelWidth = width;
        axis_sheet.MaxLabelHeight = height;

        return new Size(width, height);
    }
}

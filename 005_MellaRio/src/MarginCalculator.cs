/// <summary>
/// Draws a chart data table, a grid of category headers, series names with legend keys, and one
/// formatted value per category, and measures the space that table needs. MeasureLegendSize must
/// run before DrawDataTable: it stores each series row's size in CellItem.mmo, and the drawing code
/// reads those widths and heights to place row lines, names and values. MeasureTableHeight sizes
/// the header band from the widest category text, capped at two sample lines, plus one band per
/// category level. DrawDataTable places the header columns, and DrawCategoryLevels and
/// DrawLevelSeparators lay multi-level category labels over spans of columns. DrawLegendKey paints
/// a bar swatch, an area strip, or a line with a marker.
/// </summary>
internal struct MarginCalculator
{
    internal static void DrawDataTable(RenderContext context, ViewContext view, bool reverse)
    {
        // Nothing is drawn unless the chart flag is set and the second flag is clear.
        if (!view.axcl().__ne29c9c180c6279b0b02abd6a())
        {
            return;
        }
        if (view.axcl().agbf().afyx())
        {
            return;
        }
        ChartSeries chart = view.axcl();
        // The current hint is kept so the same condition at the end can restore it after the table
        // is drawn with AntiAlias.
        System.Drawing.Text.TextRenderingHint savedHint = chart.__n5feceb66ffc86f38d952786c().__n9400f1b21cb527d7fa3d3eab();
        if (chart.agbb().afym().__nd4735e3a265e16eee03f5971())
        {
            chart.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(System.Drawing.Text.TextRenderingHint.AntiAlias);
        }
        chart.__n6b51d431df5d7f141cbececc();
        bool reversed = chart.agaz().__n2c624232cdd221771294dfbb();
        int left = view.axcf.X;
        int top = view.axcf.Y;
        int width = view.axcf.Width;
        System.Drawing.Size size = view.axct();
        // The table height is the measured series block plus the header band from view.axcu(),
        // which also offsets rowsRect below.
        int height = size.Height + view.axcu();
        BorderPainter.mkq(context, view.axcl().agbd());
        System.Collections.ArrayList rows = view.axcs().GroupSegments(true, reverse);
        System.Drawing.Rectangle tableRect = new System.Drawing.Rectangle(left, top, width, height);
        // The row block extends left of the value columns by the measured name width, so names and
        // keys sit outside the category grid but share its row lines.
        System.Drawing.Rectangle rowsRect = new System.Drawing.Rectangle(left - size.Width, top + view.axcu(), width + size.Width, size.Height);
        if (view.__ne7f6c011776e8db7cd330b54())
        {
            LineRenderer.xgo(context, tableRect, view.axcm());
            LineRenderer.xgo(context, rowsRect, view.axcm());
        }
        if (view.__nef2d127de37b942baad06145())
        {
            float lineY = rowsRect.Top;
            // The loop stops one row short, so no line is drawn under the last row; the row
            // outline already closes that edge. Each line's Y is the running sum of the heights
            // MeasureLegendSize stored in mmo.
            for (int i = 0; i < rows.Count - 1; i++)
            {
                LayoutBox box = (LayoutBox)rows[i];
                CellItem item = box.__n5feceb66ffc86f38d952786c();
                float x = rowsRect.Left;
                lineY += item.mmo.Height;
                float x2 = rowsRect.Right;
                LineRenderer.xgn(context, x, lineY, x2, lineY, view.axcm());
            }
        }
        int columnCount = chart.agbe().aqqt();
        System.Drawing.Font font = view.__n5feceb66ffc86f38d952786c();
        System.Drawing.Brush brush = new System.Drawing.SolidBrush(view.__n6b86b273ff34fce19d6b804e());
        try
        {
            // The columns share the table width evenly, for example 300 pixels over 4 categories
            // gives 75 each.
            float columnWidth = (float)width / (float)columnCount;
            for (int column = 0; column < columnCount; column++)
            {
                // These separators cover only the header band, from the table top down view.axcv()
                // pixels; the value rows draw their own separators below.
                if (view.__n4b227777d4dd1fc61c6f884f())
                {
                    float lineX = left + columnWidth * column;
                    float lineTop = tableRect.Top;
                    LineRenderer.xgn(context, lineX, lineTop, lineX, lineTop + view.axcv(), view.axcm());
                }
                int categoryIndex = column;
                if (reversed)
                {
                    // When the axis is reversed, the columns are mirrored: with 4 columns, column
                    // 0 shows category 3.
                    categoryIndex = columnCount - column - 1;
                }
                string text;
                // If there are more columns than categories, the extra columns get an empty header
                // rather than an out-of-range index.
                if (categoryIndex > chart.agbe().aqqn().Count - 1)
                {
                    text = "";
                }
                else
                {
                    text = ((CellValue3)chart.agbe().aqqn()[categoryIndex]).__n5feceb66ffc86f38d952786c().ToString();
                }
                System.Drawing.RectangleF layoutRectangle = new System.Drawing.RectangleF(left + column * columnWidth, (float)(top + view.axcn()), columnWidth, (float)(view.axcv() - view.axcn()));
                System.Drawing.StringFormat format = new System.Drawing.StringFormat(System.Drawing.StringFormat.GenericTypographic);
                format.LineAlignment = System.Drawing.StringAlignment.Near;
                format.Alignment = System.Drawing.StringAlignment.Center;
                context.__n5feceb66ffc86f38d952786c(text, font, brush, layoutRectangle, format);
            }
            System.Collections.ArrayList[] levels = chart.agbe().aqqr();
            // Multi-level labels are drawn only when level lists exist and at least one category
            // is present.
            if (levels != null && levels.Length > 0 && chart.agbe().aqqn().Count > 0)
            {
                LayoutNode axis = chart.agaz();
                float spacing = view.axcn();
                System.Collections.IList firstLevel = levels[0];
                CellValue3 firstItem = (CellValue3)firstLevel[0];
                string firstLabel = TextFormatter2.azyl(chart.__n02d20bbd7e394ad5999a4ceb(), firstItem.__n5feceb66ffc86f38d952786c(), firstItem.__nd4735e3a265e16eee03f5971(), firstItem.__n6b86b273ff34fce19d6b804e());
                TextMeasure.mkd(axis.opz().__n5feceb66ffc86f38d952786c(), firstLabel, 0, font, new System.Drawing.Size(width, view.axcu()), Alignment4.Center, Alignment4.Center);
                float lineTop = top;
                float startY = rowsRect.Top;
                float startX;
                // DrawCategoryLevels walks leftward when the same axis flag is set, so a reversed
                // table starts from the right edge.
                if (reversed)
                {
                    startX = tableRect.Right;
                }
                else
                {
                    startX = tableRect.Left;
                }
                // The levels are passed downward = false, so each level is stacked upward from the
                // top of the row block.
                DrawCategoryLevels(context, levels, startX, startY, spacing, false, axis, (double)columnWidth, view, Alignment4.Center, lineTop, tableRect, false);
            }
            float rowTop = rowsRect.Top;
            for (int row = 0; row < rows.Count; row++)
            {
                LayoutBox box = (LayoutBox)rows[row];
                CellItem item = box.__n5feceb66ffc86f38d952786c();
                System.Drawing.PointF textOrigin = new System.Drawing.PointF((float)(rowsRect.Left + view.axco()), rowTop + view.axcn());
                float textWidth = item.mmo.Width;
                float textHeight = item.mmo.Height;
                // When keys are shown, the key sits view.axcp() in from the row's left edge. The
                // name is shifted right and narrowed by the same offset plus the key width, so it
                // stays within the measured row width.
                if (view.__ne629fa6598d732768f7c726b())
                {
                    System.Drawing.RectangleF keyRect = new System.Drawing.RectangleF((float)(rowsRect.Left + view.axcp()), rowTop + view.axcn(), (float)view.axcq(), view.__n4e07408562bedb8b60ce05c1());
                    DrawLegendKey(context, view, keyRect, item);
                    textOrigin.X += view.axcp() + view.axcq();
                    textWidth -= view.axcp() + view.axcq();
                }
                string name = item.__n19581e27de7ced00ff1ce50b();
                System.Drawing.RectangleF nameRect = new System.Drawing.RectangleF(textOrigin.X, textOrigin.Y, textWidth, textHeight);
                System.Drawing.StringFormat nameFormat = new System.Drawing.StringFormat(System.Drawing.StringFormat.GenericTypographic);
                context.__n5feceb66ffc86f38d952786c(name, font, brush, nameRect, nameFormat);
                for (int column = 0; column < item.mnd().Count; column++)
                {
                    // A separator is drawn after each value except the last, at the column's right
                    // boundary, spanning this row's stored height.
                    if (view.__n4b227777d4dd1fc61c6f884f() && column < item.mnd().Count - 1)
                    {
                        float lineX = left + (column + 1) * columnWidth;
                        LineRenderer.xgn(context, lineX, rowTop, lineX, rowTop + item.mmo.Height, view.axcm());
                    }
                    int pointIndex = column;
                    if (reversed)
                    {
                        // Data points are read in mirrored order under reversal, matching the
                        // header columns drawn above.
                        pointIndex = item.mnd().Count - column - 1;
                    }
                    DataPoint2 point = item.mnd().oni(pointIndex);
                    // Points for which this flag is true leave their cell blank, while the cell's
                    // separator is still drawn.
                    if (!point.__n5feceb66ffc86f38d952786c())
                    {
                        string numberFormat = point.__n4523540f1504cd17100c4835();
                        bool sourceLinked = point.__n4ec9599fc203d176a301536c();
                        string value = TextFormatter2.azyl(chart.__n02d20bbd7e394ad5999a4ceb(), (object)point.__n8527a891e224136950ff32ca(), numberFormat, sourceLinked);
                        // The value box starts one padding below the row top, and its height loses
                        // that padding on both sides.
                        System.Drawing.RectangleF valueRect = new System.Drawing.RectangleF(left + column * columnWidth, rowTop + view.axcn(), columnWidth, (float)(item.mmo.Height - 2 * view.axcn()));
                        System.Drawing.StringFormat valueFormat = new System.Drawing.StringFormat(System.Drawing.StringFormat.GenericTypographic);
                        valueFormat.Alignment = System.Drawing.StringAlignment.Center;
                        valueFormat.LineAlignment = System.Drawing.StringAlignment.Near;
                        context.__n5feceb66ffc86f38d952786c(value, font, brush, valueRect, valueFormat);
                    }
                }
                // Rows advance by their own stored heights, so rows of different heights stay
                // aligned with the horizontal lines drawn earlier.
                rowTop += item.mmo.Height;
            }
        }
        finally
        {
            // The brush is created here and disposed in finally, so a failure while drawing text
            // does not leak it.
            if (brush != null)
            {
                brush.Dispose();
            }
        }
        if (chart.agbb().afym().__nd4735e3a265e16eee03f5971())
        {
            chart.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(savedHint);
        }
    }

    internal static void DrawLegendKey(RenderContext context, ViewContext view, System.Drawing.RectangleF bounds, CellItem item)
    {
        // Column and bar series get a square swatch of side view.axcr(), centred vertically in the
        // key bounds, filled and then outlined. Each GDI object is disposed in its own finally.
        if (item.__n8527a891e224136950ff32ca() == CellKind4.Column || item.__n8527a891e224136950ff32ca() == CellKind4.Bar)
        {
            float keySize = view.axcr();
            System.Drawing.RectangleF keyRect = new System.Drawing.RectangleF(bounds.X, bounds.Y + (bounds.Height - keySize) / 2f, keySize, keySize);
            System.Drawing.Brush brush = BrushFactory.ucw(item.mna(), keyRect);
            try
            {
                context.__n5feceb66ffc86f38d952786c(brush, keyRect);
            }
            finally
            {
                if (brush != null)
                {
                    brush.Dispose();
                }
            }
            System.Drawing.Pen pen = LineRenderer.xgo(item.mmz());
            try
            {
                context.__n5feceb66ffc86f38d952786c(pen, keyRect);
            }
            finally
            {
                if (pen != null)
                {
                    pen.Dispose();
                }
            }
            return;
        }
        // For this case the key is a strip of full key width and view.axcr() height, centred
        // vertically, then filled and outlined.
        if (!item.mnt())
        {
            float areaWidth = bounds.Width;
            float areaHeight = view.axcr();
            System.Drawing.RectangleF areaRect = new System.Drawing.RectangleF(bounds.X, bounds.Y + bounds.Height / 2f - areaHeight / 2f, areaWidth, areaHeight);
            BrushFactory.ucw(context, areaRect, item.mna());
            LineRenderer.xgo(context, areaRect, item.mmz());
            return;
        }
        // Otherwise the key is a horizontal line through the middle of the bounds, drawn only when
        // the line style allows, with an optional marker centred on it.
        if (item.mmz().axbj())
        {
            LineRenderer.xgn(context, bounds.X, bounds.Y + bounds.Height / 2f, bounds.X + bounds.Width, bounds.Y + bounds.Height / 2f, item.mmz());
        }
        // A marker whose color role is None is not drawn, leaving just the line.
        if (item.mnb().__n4e07408562bedb8b60ce05c1() == ColorRole.None)
        {
            return;
        }
        float x = bounds.X + bounds.Width / 2f;
        float y = bounds.Y + bounds.Height / 2f;
        float markerSize;
        // A zero marker value uses a size derived only from the key height through
        // BorderPainter.mkm, with no rescaling.
        if (item.mnb().__nd4735e3a265e16eee03f5971() == 0)
        {
            markerSize = bounds.Height * BorderPainter.mkm;
        }
        else
        {
            // The value is scaled by 72 over the context value and truncated to an int, so the
            // result can be compared with the key-height threshold.
            int markerPoints = (int)(item.__n2c624232cdd221771294dfbb().__nd4735e3a265e16eee03f5971() * 72 / context.__n19581e27de7ced00ff1ce50b());
            if (markerPoints <= bounds.Height * BorderPainter.mkm)
            {
                // A marker that fits under the threshold keeps its own size.
                markerSize = item.mnb().__nd4735e3a265e16eee03f5971();
            }
            else
            {
                // A larger marker grows the threshold by a ratio clamped to 1, so the drawn size
                // is at most twice the threshold. For example, a ratio of 0.5 gives 1.5 times it.
                // The result is then scaled back by the context value over 72 and rounded half up
                // through the +0.5 and int cast.
                float ratio = markerPoints / item.mmv().agbb().__n535fa30d7e25dd8a49f15367();
                if (ratio > 1f)
                {
                    ratio = 1f;
                }
                markerSize = bounds.Height * BorderPainter.mkm * (1f + ratio);
                markerSize = (int)(markerSize * context.__n19581e27de7ced00ff1ce50b() / 72f + 0.5);
            }
        }
        BorderPainter.mkp(context, x, y, item.mnb(), markerSize, true);
    }

    /// <summary>
    /// Lays out each level of category labels across spans of columns, starting at startX and
    /// moving one level per pass. A label's width is its nested item count times unitWidth.
    /// Rotation is fixed at 0.
    /// </summary>
    private static void DrawCategoryLevels(RenderContext context, System.Collections.ArrayList[] levels, float startX, float startY, float spacing, bool downward, LayoutNode axis, double unitWidth, ViewContext view, Alignment4 alignment, float lineTop, System.Drawing.Rectangle bounds, bool unused)
    {
        ChartSeries chart = view.axcl();
        int rotation = 0;
        float levelY = startY;
        System.Drawing.SizeF maxSize = new System.Drawing.SizeF((float)unitWidth, bounds.Height / 2f);
        for (int level = 0; level < levels.Length; level++)
        {
            System.Collections.IList items = levels[level];
            // All labels in a level share the largest measured width and height, so every box in
            // one level has the same size.
            System.Drawing.Size labelSize = MeasureLabels(context, items, rotation, view, maxSize);
            float position = startX;
            for (int index = 0; index < items.Count; index++)
            {
                CellValue3 item = (CellValue3)items[index];
                string label = TextFormatter2.azyl(chart.__n02d20bbd7e394ad5999a4ceb(), item.__n5feceb66ffc86f38d952786c(), item.__nd4735e3a265e16eee03f5971(), item.__n6b86b273ff34fce19d6b804e());
                int span = LabelRenderer.CountNestedItems(item);
                float spanWidth = (float)(span * unitWidth);
                float labelX;
                // Each label is centred over its span. Going forward with position 0, a span of 2
                // at 75 per unit (150) and a label width of 40, labelX = 0 + 75 - 20 = 55.
                // Reversed, the centre lies spanWidth / 2 to the left of position instead.
                if (axis.__n2c624232cdd221771294dfbb())
                {
                    labelX = position - spanWidth / 2f - labelSize.Width / 2;
                }
                else
                {
                    labelX = position + spanWidth / 2f - labelSize.Width / 2;
                }
                float labelY;
                if (downward)
                {
                    labelY = levelY;
                }
                else
                {
                    // Drawing upward places the label box just above the current level line,
                    // instead of hanging it below.
                    labelY = levelY - labelSize.Height;
                }
                System.Drawing.RectangleF labelRect = new System.Drawing.RectangleF(labelX, labelY, (float)labelSize.Width, (float)labelSize.Height);
                LabelRenderer.DrawAlignedText(context, System.Drawing.Rectangle.Round(labelRect), label, rotation, view.__n5feceb66ffc86f38d952786c(), view.__n6b86b273ff34fce19d6b804e(), Alignment4.Center, alignment);
                // When the axis line flag is set and the item has child items, a boundary is drawn
                // at the span's start, reaching from lineTop to this level. Its children then get
                // their own dividers, extending one level further.
                if (axis.opz().__ne629fa6598d732768f7c726b().__n4b227777d4dd1fc61c6f884f() && item.__nef2d127de37b942baad06145() != null)
                {
                    LineRenderer.xgn(context, position, lineTop, position, levelY, view.axcm());
                    float bottom;
                    if (downward)
                    {
                        bottom = levelY + (spacing + labelSize.Height);
                    }
                    else
                    {
                        bottom = levelY - (spacing + labelSize.Height);
                    }
                    DrawLevelSeparators(context, item.__nef2d127de37b942baad06145(), position, lineTop, bottom, downward, axis, unitWidth);
                }
                // Moving position by the full span keeps the next sibling flush with this one.
                // Reversed axes walk leftward.
                if (axis.__n2c624232cdd221771294dfbb())
                {
                    position -= spanWidth;
                }
                else
                {
                    position += spanWidth;
                }
            }
            // After the last item, the closing boundary is drawn at the final position.
            if (axis.opz().__ne629fa6598d732768f7c726b().__n4b227777d4dd1fc61c6f884f())
            {
                LineRenderer.xgn(context, position, lineTop, position, levelY, view.axcm());
            }
            // Each level moves by the spacing plus that level's label height, upward when downward
            // is false.
            if (downward)
            {
                levelY += spacing + labelSize.Height;
            }
            else
            {
                levelY -= spacing + labelSize.Height;
            }
        }
    }

    /// <summary>
    /// Returns the largest width and the largest height among the formatted labels, taken on their
    /// own. Both may come from different labels. An empty list gives 0 by 0.
    /// </summary>
    internal static System.Drawing.Size MeasureLabels(RenderContext context, System.Collections.IList items, int rotation, ViewContext view, System.Drawing.SizeF maxSize)
    {
        int maxWidth = 0;
        int maxHeight = 0;
        for (int i = 0; i < items.Count; i++)
        {
            CellValue3 item = (CellValue3)items[i];
            string text = TextFormatter2.azyl(view.axcl().__n02d20bbd7e394ad5999a4ceb(), item.__n5feceb66ffc86f38d952786c(), item.__nd4735e3a265e16eee03f5971(), item.__n6b86b273ff34fce19d6b804e());
            System.Drawing.Size size = TextMeasure.mkd(context, text, rotation, view.__n5feceb66ffc86f38d952786c(), maxSize, Alignment4.Center, Alignment4.Center);
            if (size.Width > maxWidth)
            {
                maxWidth = size.Width;
            }
            if (size.Height > maxHeight)
            {
                maxHeight = size.Height;
            }
        }
        return new System.Drawing.Size(maxWidth, maxHeight);
    }

    /// <summary>
    /// Draws a vertical divider at the far end of each child's span, walking from startX in the
    /// same direction as the labels. This makes the dividers line up with the child label
    /// boundaries.
    /// </summary>
    private static void DrawLevelSeparators(RenderContext context, ItemList2 items, float startX, float top, float bottom, bool downward, LayoutNode axis, double unitWidth)
    {
        float position = startX;
        for (int i = 0; i < items.Count; i++)
        {
            CellValue3 item = (CellValue3)(object)items.__n5feceb66ffc86f38d952786c(i);
            int span = LabelRenderer.CountNestedItems(item);
            float spanWidth = (float)(span * unitWidth);
            if (axis.__n2c624232cdd221771294dfbb())
            {
                position -= spanWidth;
            }
            else
            {
                position += spanWidth;
            }
            LineRenderer.xgn(context, position, top, position, bottom, axis.opz().__ne7f6c011776e8db7cd330b54().axcm());
        }
    }

    /// <summary>
    /// Measures every series row and stores its rounded size in mmo for DrawDataTable. It returns
    /// the widest row and the sum of the row heights, or 0 by 0 when the chart flag is off.
    /// </summary>
    internal static System.Drawing.Size MeasureLegendSize(RenderContext context, ViewContext view, System.Drawing.Rectangle bounds)
    {
        if (!view.axcl().__ne29c9c180c6279b0b02abd6a())
        {
            return new System.Drawing.Size(0, 0);
        }
        view.axcl();
        // A name may use at most a third of the bounds in each direction. The integer division
        // happens before the cast, so a width of 100 allows 33.
        System.Drawing.SizeF maxSize = new System.Drawing.SizeF((float)(bounds.Width / 3), (float)(bounds.Height / 3));
        int keyWidth = view.axcq();
        if (view.__ne629fa6598d732768f7c726b())
        {
            // The key area is taken from the text limit here and added back after measuring. This
            // keeps the whole row, key included, within the limit.
            maxSize.Width -= view.axcp() + keyWidth;
        }
        System.Drawing.SizeF total = new System.Drawing.SizeF(0f, 0f);
        SegmentList segments = view.axcs();
        for (int i = 0; i < segments.Count; i++)
        {
            LayoutBox box = segments.FindFirstOfSide(i);
            CellItem item = box.__n5feceb66ffc86f38d952786c();
            string name = item.__n19581e27de7ced00ff1ce50b();
            System.Drawing.SizeF size = TextMeasure.mke(context, name, view.__n5feceb66ffc86f38d952786c(), maxSize);
            size.Width += 2 * view.axco();
            size.Height += 2 * view.axcn();
            if (view.__ne629fa6598d732768f7c726b())
            {
                size.Width += view.axcp() + keyWidth;
            }
            // This stored size is what DrawDataTable reads for row heights, line positions and
            // name text width.
            item.mmo = new System.Drawing.Size(MathHelper3.axaa(size.Width), MathHelper3.axaa(size.Height));
            if (total.Width < size.Width)
            {
                total.Width = size.Width;
            }
            total.Height += size.Height;
        }
        return new System.Drawing.Size(MathHelper3.axaa(total.Width), MathHelper3.axaa(total.Height));
    }

    internal static int MeasureTableHeight(RenderContext context, ViewContext view, System.Drawing.Rectangle bounds)
    {
        // A sample text for this length gives one line's height, which later caps the header at
        // two lines.
        int sampleLength = 15;
        System.Drawing.Size lineSize = TextMeasure.mkf(context, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", sampleLength), view.__n5feceb66ffc86f38d952786c());
        int height = 0;
        System.Drawing.Font font = view.__n5feceb66ffc86f38d952786c();
        ChartSeries chart = view.axcl();
        System.Collections.ArrayList categories = chart.agbe().aqqn();
        System.Collections.ArrayList[] levels = chart.agbe().aqqr();
        float columnWidth = (float)bounds.Width / (float)categories.Count;
        System.Drawing.SizeF maxSize = new System.Drawing.SizeF(columnWidth, bounds.Height / 2f);
        System.Drawing.Size headerSize = new System.Drawing.Size(0, 0);
        if (categories.Count > 0)
        {
            for (int i = 0; i < categories.Count; i++)
            {
                CellValue3 category = (CellValue3)categories[i];
                string text = TextFormatter2.azyl(view.axcl().__n02d20bbd7e394ad5999a4ceb(), category.__n5feceb66ffc86f38d952786c(), category.__nd4735e3a265e16eee03f5971(), category.__n6b86b273ff34fce19d6b804e());
                System.Drawing.Size textSize = TextMeasure.mkd(context, text, 0, font, maxSize, Alignment4.Center, Alignment4.Center);
                if (textSize.Width > headerSize.Width)
                {
                    headerSize.Width = textSize.Width;
                }
                if (textSize.Height > headerSize.Height)
                {
                    headerSize.Height = textSize.Height;
                }
            }
        }
        else
        {
            headerSize = TextMeasure.mkd(context, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", sampleLength), 0, font, maxSize, Alignment4.Center, Alignment4.Center);
        }
        // Header text taller than two sample lines is clipped to two: with a line height of 14, a
        // 40-pixel header becomes 28.
        if (headerSize.Height > lineSize.Height * 2)
        {
            headerSize.Height = lineSize.Height * 2;
        }
        // The header band is stored as the text height plus padding above and below. The height
        // then adds view.axcv(), the same value DrawDataTable uses for the header band.
        view.axcm(headerSize.Height + view.axcn() * 2);
        height += view.axcv();
        int levelsHeight = 0;
        // Each category level adds one padding plus its tallest label. When there are no levels or
        // no categories, the total is the header band alone.
        if (levels != null && levels.Length > 0 && categories.Count > 0)
        {
            height += view.axcn() * levels.Length;
            for (int k = 0; k < levels.Length; k++)
            {
                System.Collections.IList level = levels[k];
                System.Drawing.Size levelSize = MeasureLabels(context, level, 0, view, maxSize);
                levelsHeight += levelSize.Height;
            }
        }
        height += levelsHeight;
        return height;
    }
}

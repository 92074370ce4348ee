/// <summary>
/// Draws a data table for a plot area: a band of category labels across the value columns, optional
/// nested category levels, and one row per series with an optional key, the series name and one
/// value per column. PaintRecordRow does all the drawing and calls DrawCategoryLevels, which uses
/// MeasureItems for label boxes and DrawChildSeparators for the lines inside a level entry.
/// MeasureHeader sizes the left name column from the widest series name, and RenderTableHeight
/// computes the label band height, storing part of it on cellContext. Column order is flipped when
/// the canvas flag read into reversed is set, so labels, levels and point values are all laid out
/// in the same direction.
/// </summary>
internal struct GridPainter
{
    /// <summary>
    /// The left, top and width arguments describe the value columns only, and the series name
    /// column is drawn to the left of left, using the width from cellContext.ayii(). If either
    /// guard at the top returns early, the rendering hint has not been changed yet, so nothing
    /// needs restoring.
    /// </summary>
    internal static void PaintRecordRow(RenderContext context, CellRenderContext cellContext, int left, int top, int width, bool includeAll)
    {
        if (!cellContext.ayhz().__ne29c9c180c6279b0b02abd6a())
        {
            return;
        }
        if (cellContext.ayhz().aleh().hkn())
        {
            return;
        }
        // categoryGap is the measured text width times a canvas value, divided by 300 in integer
        // arithmetic. The multiply comes first, so only the final result is truncated: a width of
        // 12 and a value of 100 give 1200 / 300 = 4, while 10 and 50 give 500 / 300 = 1.
        System.Drawing.Size gapSize = TextLayoutHelper.MeasureTextExtent(context, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6), cellContext.__n5feceb66ffc86f38d952786c());
        int categoryGap = gapSize.Width * cellContext.ayhz().__n3fdba35f04dc8c462986c992().__n785f3ec7eb32f30b90cd0fcf().__n4b227777d4dd1fc61c6f884f() / 300;
        PlotArea2 plotArea = cellContext.ayhz();
        // The previous hint is kept so that the AntiAlias override below can be undone at the end.
        // Both places test the same condition, so the hint is restored only when it was changed.
        System.Drawing.Text.TextRenderingHint oldHint = plotArea.__n5feceb66ffc86f38d952786c().__ne629fa6598d732768f7c726b();
        if (plotArea.aled().hkb().albw())
        {
            plotArea.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(System.Drawing.Text.TextRenderingHint.AntiAlias);
        }
        plotArea.__n6b51d431df5d7f141cbececc();
        bool reversed = plotArea.__n3fdba35f04dc8c462986c992().__n73475cb40a568e8da8a045ce();
        System.Drawing.Size legendSize = cellContext.ayii();
        // tableHeight is the legend body height plus the band height from ayij(), so headerRect
        // covers the value columns from the label band down through every series row.
        int tableHeight = legendSize.Height + cellContext.ayij();
        System.Drawing.SizeF keySize = LayoutHelper.MeasureContent(context, cellContext.ayhz().alef());
        System.Collections.ArrayList rows = cellContext.ayig().__n5feceb66ffc86f38d952786c(true, includeAll);
        System.Drawing.Rectangle headerRect = new System.Drawing.Rectangle(left, top, width, tableHeight);
        // bodyRect starts legendSize.Width to the left so it includes the name column, and it
        // begins below the band. For example, left 100, top 50, width 300, legend size 80 by 60
        // and ayij 20 give headerRect (100, 50, 300, 80) and bodyRect (20, 70, 380, 60).
        System.Drawing.Rectangle bodyRect = new System.Drawing.Rectangle(left - legendSize.Width, top + cellContext.ayij(), width + legendSize.Width, legendSize.Height);
        if (cellContext.__ne7f6c011776e8db7cd330b54())
        {
            cellContext.ayia().__n5feceb66ffc86f38d952786c(headerRect);
            cellContext.ayia().__n5feceb66ffc86f38d952786c(bodyRect);
        }
        // The rows share the body height evenly, so 60 over 3 rows gives 20 each. Float division
        // keeps fractional row heights from drifting as row tops are computed by multiplication.
        float rowHeight = (float)legendSize.Height / (float)rows.Count;
        if (cellContext.__nef2d127de37b942baad06145())
        {
            // The loop starts at 1, so only interior horizontal separators are drawn here. The
            // outer edges come from the two rectangles drawn above.
            for (int row = 1; row < rows.Count; row++)
            {
                float lineY = bodyRect.Top + row * rowHeight;
                cellContext.ayia().__n5feceb66ffc86f38d952786c((float)bodyRect.Left, lineY, (float)bodyRect.Right, lineY);
            }
        }
        int columnCount = plotArea.aleg().ovx();
        System.Drawing.Font font = cellContext.__n5feceb66ffc86f38d952786c();
        System.Drawing.Brush brush = new System.Drawing.SolidBrush(cellContext.__n6b86b273ff34fce19d6b804e());
        // The column count comes from the series collection's ovx(), not from the category list.
        // The index check inside the loop therefore allows for having fewer categories than
        // columns.
        float columnWidth = (float)width / (float)columnCount;
        bool formatCategories = false;
        Canvas2 canvas = plotArea.__n3fdba35f04dc8c462986c992();
        System.Collections.ArrayList categories = plotArea.aleg().ovr();
        System.Collections.ArrayList[] categoryLevels = plotArea.aleg().ovv();
        LabelStyle labelStyle = canvas.arun();
        // Category text goes through TextFormatter2.ybm, with each category's own number format
        // and date flag, if the label style flag is set or if category levels exist. Either way at
        // least one category is required. Otherwise LabelLayout.FormatCellValue is used.
        if (labelStyle.__n4e07408562bedb8b60ce05c1() && categories.Count > 0)
        {
            formatCategories = true;
        }
        if (categoryLevels != null && categoryLevels.Length > 0 && categories.Count > 0)
        {
            formatCategories = true;
        }
        for (int column = 0; column < columnCount; column++)
        {
            // Each column gets a vertical line at its left edge that spans the label band height
            // ayik(). The right border comes from headerRect.
            if (cellContext.__n4b227777d4dd1fc61c6f884f())
            {
                float lineX = left + columnWidth * column;
                float lineTop = headerRect.Top;
                cellContext.ayia().__n5feceb66ffc86f38d952786c(lineX, lineTop, lineX, lineTop + cellContext.ayik());
            }
            int index = column;
            if (reversed)
            {
                // With the order reversed, column 0 shows the last category. For example, with 5
                // columns, column 1 shows index 3.
                index = columnCount - column - 1;
            }
            string text = "";
            // Columns beyond the end of the category list keep an empty label, but their grid
            // lines are still drawn.
            if (index <= plotArea.aleg().ovr().Count - 1)
            {
                CellValue4 category = (CellValue4)categories[index];
                if (formatCategories)
                {
                    string numberFormat = index < categories.Count ? category.__nd4735e3a265e16eee03f5971() : "";
                    bool isDate = index < categories.Count && category.__n6b86b273ff34fce19d6b804e();
                    text = TextFormatter2.ybm(plotArea.__n3d914f9348c9cc0ff8a79716(), category.__n5feceb66ffc86f38d952786c(), numberFormat, isDate);
                }
                else
                {
                    text = LabelLayout.FormatCellValue(canvas, category.__n5feceb66ffc86f38d952786c());
                }
            }
            // The label box starts categoryGap below top and is shortened by the same amount.
            // Inside it, text is aligned to the top and centered horizontally.
            System.Drawing.RectangleF textRect = new System.Drawing.RectangleF(left + column * columnWidth, (float)(top + categoryGap), columnWidth, (float)(cellContext.ayik() - categoryGap));
            System.Drawing.StringFormat format = new System.Drawing.StringFormat(System.Drawing.StringFormat.GenericTypographic);
            format.LineAlignment = System.Drawing.StringAlignment.Near;
            format.Alignment = System.Drawing.StringAlignment.Center;
            context.__n5feceb66ffc86f38d952786c(text, font, brush, textRect, format);
        }
        // Levels are drawn under the same condition that turned on formatCategories above: at
        // least one level and at least one category.
        if (categoryLevels != null && categoryLevels.Length > 0 && plotArea.aleg().ovr().Count > 0)
        {
            Canvas2 levelCanvas = plotArea.__n3fdba35f04dc8c462986c992();
            float levelSpacing = categoryGap;
            System.Collections.IList firstLevel = categoryLevels[0];
            CellValue4 firstValue = (CellValue4)firstLevel[0];
            string firstText = TextFormatter2.ybm(plotArea.__n3d914f9348c9cc0ff8a79716(), firstValue.__n5feceb66ffc86f38d952786c(), firstValue.__nd4735e3a265e16eee03f5971(), firstValue.__n6b86b273ff34fce19d6b804e());
            TextLayoutHelper.MeasureTextSize2(levelCanvas.arui().__n5feceb66ffc86f38d952786c(), firstText, 0, font, new System.Drawing.Size(width, cellContext.ayij()), TextAlignment.Center, TextAlignment.Center);
            float lineTop = top;
            bool downward = false;
            float levelTop = bodyRect.Top;
            float startX = 0f;
            // Drawing starts at the right edge when reversed, because DrawCategoryLevels steps x
            // leftward when the same canvas flag is set.
            if (reversed)
            {
                startX = headerRect.Right;
            }
            else
            {
                startX = headerRect.Left;
            }
            // With downward false, each level's labels sit above levelY and later levels stack
            // further up from bodyRect.Top. Vertical separators run from lineTop, the table's top
            // edge.
            DrawCategoryLevels(context, categoryLevels, startX, levelTop, levelSpacing, downward, levelCanvas, (double)columnWidth, cellContext, TextAlignment.Center, lineTop, headerRect, false);
        }
        for (int rowIndex = 0; rowIndex < rows.Count; rowIndex++)
        {
            Cell5 rowCell = (Cell5)rows[rowIndex];
            Series2 series = rowCell.aplt();
            float rowTop = bodyRect.Top + rowIndex * rowHeight;
            float keyOffset = 0f;
            // When the key is shown, its box is inset by LayoutHelper.aygl from the body's left
            // edge. The name is then pushed right by the key width plus the same inset.
            if (cellContext.__n4e07408562bedb8b60ce05c1())
            {
                System.Drawing.RectangleF keyRect = new System.Drawing.RectangleF((float)(bodyRect.Left + LayoutHelper.aygl), rowTop, keySize.Width, rowHeight);
                LayoutHelper.DrawSeriesLabel(context, plotArea.alef(), keyRect, rowCell);
                keyOffset = keySize.Width + LayoutHelper.aygl;
            }
            string seriesName = series.__n19581e27de7ced00ff1ce50b();
            System.Drawing.SizeF nameSize = TextLayoutHelper.MeasureUnwrappedTextSize(context, seriesName, font);
            // The name starts at bodyRect.Left plus keyOffset and is centered vertically in its
            // row using its measured height.
            System.Drawing.PointF namePoint = new System.Drawing.PointF(left - legendSize.Width + keyOffset, rowTop + rowHeight / 2f - nameSize.Height / 2f);
            context.__n5feceb66ffc86f38d952786c(seriesName, font, brush, namePoint);
            for (int column = 0; column < columnCount; column++)
            {
                // Only the separators between columns are drawn here. The last column's right edge
                // is already drawn by the body rectangle.
                if (cellContext.__n4b227777d4dd1fc61c6f884f() && column < columnCount - 1)
                {
                    float lineX = left + (column + 1) * columnWidth;
                    cellContext.ayia().__n5feceb66ffc86f38d952786c(lineX, rowTop, lineX, rowTop + rowHeight);
                }
                // A series with fewer points than columns leaves its trailing cells empty.
                if (column > series.agwr().Count - 1)
                {
                    continue;
                }
                int pointIndex = column;
                if (reversed)
                {
                    // The reversed index counts back from the series' own point count. With 4
                    // points and 6 columns, columns 0 to 3 show points 3 to 0 and columns 4 and 5
                    // stay empty.
                    pointIndex = series.agwr().Count - column - 1;
                }
                DataPoint2 point = series.agwr().hiz(pointIndex);
                if (point.__n5feceb66ffc86f38d952786c())
                {
                    continue;
                }
                // A point is skipped when its value object is non-null and its ToString() is
                // empty, so empty cells draw no text.
                if (point.__ne7f6c011776e8db7cd330b54() != null && point.__ne7f6c011776e8db7cd330b54().ToString().Equals(""))
                {
                    continue;
                }
                string pointFormat = point.__n4523540f1504cd17100c4835();
                bool pointIsDate = point.__n4ec9599fc203d176a301536c();
                string valueText = TextFormatter2.ybm(plotArea.__n3d914f9348c9cc0ff8a79716(), (object)point.__n8527a891e224136950ff32ca(), pointFormat, pointIsDate);
                System.Drawing.SizeF valueSize = TextLayoutHelper.MeasureUnwrappedTextSize(context, valueText, font);
                // The value text is centered both horizontally and vertically in its cell, based
                // on its unwrapped measured size.
                System.Drawing.PointF valuePoint = new System.Drawing.PointF(left + column * columnWidth + columnWidth / 2f - valueSize.Width / 2f, rowTop + rowHeight / 2f - valueSize.Height / 2f);
                context.__n5feceb66ffc86f38d952786c(valueText, font, brush, valuePoint, new System.Drawing.StringFormat(System.Drawing.StringFormat.GenericTypographic));
            }
        }
        // The brush was created by this method, so it is disposed here before the hint is restored
        // under the same condition that set it.
        if (brush != null)
        {
            brush.Dispose();
        }
        if (plotArea.aled().hkb().albw())
        {
            plotArea.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(oldHint);
        }
    }
    /// <summary>
    /// Walks the levels in order, starting each one at startX. Every item covers span times
    /// unitWidth, where span is LabelLayout.SumNestedCounts of that item. Between levels, levelY
    /// moves by spacing plus that level's label height, downward or upward. Rotation is fixed at 0.
    /// </summary>
    private static void DrawCategoryLevels(RenderContext context, System.Collections.ArrayList[] levels, float startX, float startY, float spacing, bool downward, Canvas2 canvas, double unitWidth, CellRenderContext cellContext, TextAlignment alignment, float lineTop, System.Drawing.Rectangle bounds, bool flag)
    {
        PlotArea2 plotArea = cellContext.ayhz();
        int rotation = 0;
        float levelY = startY;
        // Each label is measured within one unit's width and half the height of bounds.
        System.Drawing.SizeF maxSize = new System.Drawing.SizeF((float)unitWidth, bounds.Height / 2f);
        for (int level = 0; level < levels.Length; level++)
        {
            System.Collections.IList items = levels[level];
            // All labels in a level share one box, made of the largest width and largest height
            // that MeasureItems found in that level.
            System.Drawing.Size levelSize = MeasureItems(context, items, rotation, cellContext, maxSize);
            float x = startX;
            for (int i = 0; i < items.Count; i++)
            {
                CellValue4 item = (CellValue4)items[i];
                string text = TextFormatter2.ybm(plotArea.__n3d914f9348c9cc0ff8a79716(), item.__n5feceb66ffc86f38d952786c(), item.__nd4735e3a265e16eee03f5971(), item.__n6b86b273ff34fce19d6b804e());
                int span = LabelLayout.SumNestedCounts((ArgumentList)item);
                float itemWidth = (float)(span * unitWidth);
                float textX;
                if (canvas.__n73475cb40a568e8da8a045ce())
                {
                    textX = x - itemWidth / 2f - levelSize.Width / 2;
                }
                else
                {
                    // The label is centered over its span. For example, x 100, span 3, unit 40 and
                    // label width 50 give itemWidth 120 and textX 100 + 60 - 25 = 135. With the
                    // order reversed, the same values give 100 - 60 - 25 = 15.
                    textX = x + itemWidth / 2f - levelSize.Width / 2;
                }
                float textY;
                if (downward)
                {
                    textY = levelY;
                }
                else
                {
                    // Going upward, the label box ends exactly at levelY.
                    textY = levelY - levelSize.Height;
                }
                System.Drawing.RectangleF textRect = new System.Drawing.RectangleF(textX, textY, (float)levelSize.Width, (float)levelSize.Height);
                LabelLayout.DrawTrimmedRotatedText(context, System.Drawing.Rectangle.Round(textRect), text, rotation, cellContext.__n5feceb66ffc86f38d952786c(), cellContext.__n6b86b273ff34fce19d6b804e(), TextAlignment.Center, alignment);
                // When the canvas line flag is set, a separator is drawn at each item's starting
                // boundary, from lineTop down to the current level line.
                if (canvas.arui().__ne629fa6598d732768f7c726b().__n4b227777d4dd1fc61c6f884f())
                {
                    cellContext.ayia().__n5feceb66ffc86f38d952786c(x, lineTop, x, levelY);
                }
                if (canvas.arui().__ne629fa6598d732768f7c726b().__n4b227777d4dd1fc61c6f884f() && item.__nef2d127de37b942baad06145() != null)
                {
                    float childBottom;
                    if (downward)
                    {
                        childBottom = levelY + (spacing + levelSize.Height);
                    }
                    else
                    {
                        // The child separators reach one level step further than the current
                        // level, in the same direction the levels stack.
                        childBottom = levelY - (spacing + levelSize.Height);
                    }
                    DrawChildSeparators(context, item.__nef2d127de37b942baad06145(), x, lineTop, childBottom, downward, canvas, unitWidth);
                }
                if (canvas.__n73475cb40a568e8da8a045ce())
                {
                    x -= itemWidth;
                }
                else
                {
                    x += itemWidth;
                }
            }
            // After the last item, x is at the far boundary of the level, and the closing
            // separator is drawn there.
            if (canvas.arui().__ne629fa6598d732768f7c726b().__n4b227777d4dd1fc61c6f884f())
            {
                cellContext.ayia().__n5feceb66ffc86f38d952786c(x, lineTop, x, levelY);
            }
            if (downward)
            {
                levelY += spacing + levelSize.Height;
            }
            else
            {
                levelY -= spacing + levelSize.Height;
            }
        }
    }
    /// <summary>
    /// Returns the largest width and the largest height found, which may come from different items.
    /// An empty list returns 0 by 0.
    /// </summary>
    internal static System.Drawing.Size MeasureItems(RenderContext context, System.Collections.IList items, int rotation, CellRenderContext cellContext, System.Drawing.SizeF maxSize)
    {
        PlotArea2 plotArea = cellContext.ayhz();
        int maxWidth = 0;
        int maxHeight = 0;
        for (int i = 0; i < items.Count; i++)
        {
            CellValue4 item = (CellValue4)items[i];
            string text = TextFormatter2.ybm(plotArea.__n3d914f9348c9cc0ff8a79716(), item.__n5feceb66ffc86f38d952786c(), item.__nd4735e3a265e16eee03f5971(), item.__n6b86b273ff34fce19d6b804e());
            System.Drawing.Size size = TextLayoutHelper.MeasureTextSize2(context, text, rotation, cellContext.__n5feceb66ffc86f38d952786c(), maxSize, TextAlignment.Center, TextAlignment.Center);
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
    /// Steps x by each child's span width before drawing, so lines mark the end of every child,
    /// including the last one. The line at startX is left to the caller. The lines go through
    /// canvas.arui().alee().ayia() rather than cellContext.
    /// </summary>
    private static void DrawChildSeparators(RenderContext context, NodeList2 children, float startX, float top, float bottom, bool downward, Canvas2 canvas, double unitWidth)
    {
        float x = startX;
        for (int i = 0; i < children.Count; i++)
        {
            CellValue4 child = (CellValue4)(object)children.__n5feceb66ffc86f38d952786c(i);
            int span = LabelLayout.SumNestedCounts((ArgumentList)child);
            float childWidth = (float)(span * unitWidth);
            if (canvas.__n73475cb40a568e8da8a045ce())
            {
                x -= childWidth;
            }
            else
            {
                x += childWidth;
            }
            canvas.arui().alee().ayia().__n5feceb66ffc86f38d952786c(x, top, x, bottom);
        }
    }
    /// <summary>
    /// Width is the key width plus the widest name plus LayoutHelper.aygl plus 1 when the key is
    /// shown, otherwise the name width plus 1. The height is one row height times the count of the
    /// plot area collection. For example, a key of 16, a name of 60.4 and aygl 4 give (int)76.4 + 4
    /// + 1 = 81.
    /// </summary>
    internal static System.Drawing.Size MeasureHeader(RenderContext context, CellRenderContext cellContext)
    {
        int width;
        int rowHeight;
        System.Drawing.SizeF nameSize = MeasureSeriesNames(context, cellContext);
        if (cellContext.__n4e07408562bedb8b60ce05c1())
        {
            System.Drawing.SizeF keySize = LayoutHelper.MeasureContent(context, cellContext.ayhz().alef());
            width = (int)(keySize.Width + nameSize.Width) + LayoutHelper.aygl + 1;
        }
        else
        {
            // When the widest name measures 0, for example with no series at all, the inset is
            // added so the column keeps a minimal width.
            width = (int)nameSize.Width + 1;
            if (nameSize.Width == 0f)
            {
                width += LayoutHelper.aygl;
            }
        }
        if (nameSize.Height != 0f)
        {
            // Adding 0.5 before truncating rounds a positive height to the nearest integer, so
            // 14.6 becomes 15, before the 1 and the inset are added.
            rowHeight = (int)(nameSize.Height + 0.5) + 1 + LayoutHelper.aygl;
        }
        else
        {
            // When no series name produced a height, a sample character in the cell font supplies
            // the row height instead.
            System.Drawing.SizeF sampleSize = context.__n5feceb66ffc86f38d952786c("Ç", cellContext.__n5feceb66ffc86f38d952786c());
            rowHeight = (int)(sampleSize.Height + 0.5) + 1 + LayoutHelper.aygl;
        }
        // Width is clamped first to one plot area limit and then to a second limit minus twice
        // LayoutEngine.DefaultWidth. Whichever limit is smaller wins.
        if (width > cellContext.ayhz().__nd4735e3a265e16eee03f5971())
        {
            width = cellContext.ayhz().__nd4735e3a265e16eee03f5971();
        }
        if (width > cellContext.ayhz().aled().__n4b227777d4dd1fc61c6f884f() - 2 * LayoutEngine.DefaultWidth)
        {
            width = cellContext.ayhz().aled().__n4b227777d4dd1fc61c6f884f() - 2 * LayoutEngine.DefaultWidth;
        }
        return new System.Drawing.Size(width, rowHeight * cellContext.ayhz().__n4523540f1504cd17100c4835().Count);
    }
    /// <summary>
    /// Width and height are maximized separately over all series, so they can come from different
    /// names. With no series the result stays 0 by 0.
    /// </summary>
    private static System.Drawing.SizeF MeasureSeriesNames(RenderContext context, CellRenderContext cellContext)
    {
        SeriesCollection2 seriesList = cellContext.ayhz().aleg();
        System.Drawing.SizeF maxSize = new System.Drawing.SizeF(0f, 0f);
        for (int i = 0; i < seriesList.Count; i++)
        {
            Series2 series = seriesList.ovs(i);
            System.Drawing.SizeF size = context.__n5feceb66ffc86f38d952786c(series.__n19581e27de7ced00ff1ce50b(), cellContext.__n5feceb66ffc86f38d952786c());
            if (maxSize.Width < size.Width)
            {
                maxSize.Width = size.Width;
            }
            if (maxSize.Height < size.Height)
            {
                maxSize.Height = size.Height;
            }
        }
        return maxSize;
    }
    /// <summary>
    /// The total is categoryGap plus the tallest category label and, if levels exist, categoryGap
    /// plus the tallest item for each level. For example, a gap of 4, a label of 14 and levels of
    /// 12 and 13 store 18 on cellContext and return 18 + 8 + 25 = 51.
    /// </summary>
    internal static int RenderTableHeight(RenderContext context, CellRenderContext cellContext, System.Drawing.Rectangle bounds)
    {
        PlotArea2 plotArea = cellContext.ayhz();
        System.Drawing.Size gapSize = TextLayoutHelper.MeasureTextExtent(context, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), cellContext.__n5feceb66ffc86f38d952786c());
        int categoryGap = gapSize.Width * cellContext.ayhz().__n3fdba35f04dc8c462986c992().__n785f3ec7eb32f30b90cd0fcf().__n4b227777d4dd1fc61c6f884f() / 300;
        int height = 0;
        height += categoryGap;
        System.Drawing.Font font = cellContext.__n5feceb66ffc86f38d952786c();
        PlotArea2 chartArea = cellContext.ayhz();
        System.Collections.ArrayList categories = chartArea.aleg().ovr();
        System.Collections.ArrayList[] categoryLevels = chartArea.aleg().ovv();
        // Here the column width is based on the category count, and it also bounds the width each
        // label and level item is measured in.
        float columnWidth = (float)bounds.Width / (float)categories.Count;
        System.Drawing.SizeF maxSize = new System.Drawing.SizeF(columnWidth, bounds.Height / 2f);
        System.Drawing.Size labelSize = new System.Drawing.Size(0, 0);
        if (categories.Count > 0)
        {
            for (int i = 0; i < categories.Count; i++)
            {
                CellValue4 category = (CellValue4)categories[i];
                string text = TextFormatter2.ybm(plotArea.__n3d914f9348c9cc0ff8a79716(), category.__n5feceb66ffc86f38d952786c(), category.__nd4735e3a265e16eee03f5971(), category.__n6b86b273ff34fce19d6b804e());
                System.Drawing.Size size = TextLayoutHelper.MeasureTextSize2(context, text, 0, font, maxSize, TextAlignment.Center, TextAlignment.Center);
                if (size.Width > labelSize.Width)
                {
                    labelSize.Width = size.Width;
                }
                if (size.Height > labelSize.Height)
                {
                    labelSize.Height = size.Height;
                }
            }
        }
        else
        {
            // With no categories, the string from RecordTableEnumerator.b is measured instead, so
            // the band still gets a height.
            labelSize = TextLayoutHelper.MeasureTextSize2(context, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), 0, font, maxSize, TextAlignment.Center, TextAlignment.Center);
        }
        height += labelSize.Height;
        // Only the gap and label height are stored on cellContext, before any level heights are
        // added.
        cellContext.ayhz(height);
        int levelsHeight = 0;
        if (categoryLevels != null && categoryLevels.Length > 0 && categories.Count > 0)
        {
            height += categoryGap * categoryLevels.Length;
            for (int level = 0; level < categoryLevels.Length; level++)
            {
                System.Collections.IList items = categoryLevels[level];
                System.Drawing.Size levelSize = MeasureItems(context, items, 0, cellContext, maxSize);
                levelsHeight += levelSize.Height;
            }
        }
        height += levelsHeight;
        return height;
    }
}

/*
 * Draws a chart data table and measures its parts. DrawRow paints a top band of category labels,
 * optional stacked multi-level category labels, and then one row per series holding an optional
 * legend key, the series name and each point's value centred in its category column.
 * DrawLevelLabels, MeasureRowCells and DrawLevelSeparators lay out the level labels. MeasureTable
 * returns the name-column width and the total row height. ComputeTableHeight returns the category
 * band height, including level rows, and passes that height to table.bauu when it exceeds
 * table.bavf().
 */
using System.Collections;
using System.Drawing;
using System.Drawing.Text;

internal partial struct TableRenderer
{
    /// <summary>
    /// Returns early when table.bauu()'s first check is false or its aggz().atii() is true.
    /// headerBounds spans the data columns from top, over the height of the whole table. bodyBounds
    /// starts bave() lower and extends headerSize.Width further left, so the series names sit left
    /// of the columns.
    /// </summary>
    internal static void DrawRow(RenderContext3 context, RenderContext5 table, int left, int top, int width, bool seriesOption)
    {
        if (!table.bauu().__n624b60c58c9d8bfb6ff1886c())
            return;
        if (table.bauu().aggz().atii())
            return;

        Size sampleSize = TextMeasurer2.aemr(context, Spire.Presentation.Collections.TextLineFormatCollection.b("", 2), table.__n5feceb66ffc86f38d952786c());
        // The offset uses integer arithmetic: a sample width of 8 and an axis value of 150 give 8
        // * 150 / 300 = 4. The remainder is truncated. The offset is used to push category text
        // down and, in level drawing, as the gap between levels.
        int offset = sampleSize.Width * table.bauu().__n6b51d431df5d7f141cbececc().__n785f3ec7eb32f30b90cd0fcf().__n4b227777d4dd1fc61c6f884f() / 300;
        ChartModel chart = table.bauu();
        // The current hint is captured here so it can be restored at the end. Both the switch to
        // AntiAlias and the restore depend on the same aggu().athx().vcs() test.
        TextRenderingHint savedHint = chart.__n0b918943df0962bc7a1824c0().__ne629fa6598d732768f7c726b();
        if (chart.aggu().athx().vcs())
            chart.__n0b918943df0962bc7a1824c0().__n5feceb66ffc86f38d952786c(TextRenderingHint.AntiAlias);

        chart.__n4a44dc15364204a80fe80e90();
        // When this axis flag is set, columns are filled from the last category and point
        // backwards. DrawLevelLabels also walks leftwards under the same flag.
        bool reversed = chart.__n6b51d431df5d7f141cbececc().__n2c624232cdd221771294dfbb();
        Size headerSize = table.bavd();
        int tableHeight = headerSize.Height + table.bave();
        SizeF legendKeySize = ChartLayout.fdr(context, table.bauu().__n19581e27de7ced00ff1ce50b());
        ArrayList seriesList = table.bavb().__n5feceb66ffc86f38d952786c(true, seriesOption);
        Rectangle headerBounds = new Rectangle(left, top, width, tableHeight);
        Rectangle bodyBounds = new Rectangle(left - headerSize.Width, top + table.bave(), width + headerSize.Width, headerSize.Height);
        if (table.__ne7f6c011776e8db7cd330b54())
        {
            table.bauv().__n5feceb66ffc86f38d952786c(headerBounds);
            table.bauv().__n5feceb66ffc86f38d952786c(bodyBounds);
        }

        // All series rows share the body height equally: a body height of 60 with 3 series gives
        // 20 per row.
        float rowHeight = (float)headerSize.Height / (float)seriesList.Count;
        if (table.__nef2d127de37b942baad06145())
        {
            // Starting at 1 and stopping before Count draws only the interior row separators. With
            // 3 rows they fall at Top + 20 and Top + 40.
            for (int rowIndex = 1; rowIndex < seriesList.Count; rowIndex++)
            {
                float lineLeft = bodyBounds.Left;
                float lineY = bodyBounds.Top + rowIndex * rowHeight;
                float lineRight = bodyBounds.Right;
                table.bauv().__n5feceb66ffc86f38d952786c(lineLeft, lineY, lineRight, lineY);
            }
        }

        int categoryCount = chart.aggy().avlw();
        Font font = table.__n5feceb66ffc86f38d952786c();
        Brush brush = new SolidBrush(table.__n6b86b273ff34fce19d6b804e());
        // Each category gets an equal column: a width of 400 over 8 categories gives 50.
        float columnWidth = (float)width / (float)categoryCount;
        bool useFormattedValues = false;
        AxisScale2 axis = chart.__n6b51d431df5d7f141cbececc();
        ArrayList categories = chart.aggy().avlq();
        ArrayList[] levels = chart.aggy().avlu();
        TextStyle3 style = axis.ahxw();
        // Categories are run through number formatting when the axis text style flag is set or
        // when level data exists, but only if there are categories. Otherwise the axis's own pad
        // routine produces the label.
        if (style.__n4e07408562bedb8b60ce05c1() && categories.Count > 0)
            useFormattedValues = true;
        if (levels != null && levels.Length > 0 && categories.Count > 0)
            useFormattedValues = true;

        for (int column = 0; column < categoryCount; column++)
        {
            if (table.__n4b227777d4dd1fc61c6f884f())
            {
                // A vertical divider is drawn at each column's left edge, reaching bavf() below
                // the table top.
                float lineX = left + columnWidth * column;
                float lineTop = headerBounds.Top;
                float lineBottom = lineTop + table.bavf();
                table.bauv().__n5feceb66ffc86f38d952786c(lineX, lineTop, lineX, lineBottom);
            }

            int index = column;
            // For example, with 8 columns and the flag set, column 0 shows category 7 and column 7
            // shows category 0.
            if (reversed)
                index = categoryCount - column - 1;

            string text = "";
            // When avlw() reports more columns than the category list holds, the extra columns
            // keep empty text but still get drawn.
            if (index <= chart.aggy().avlq().Count - 1)
            {
                ListItem category = (ListItem)categories[index];
                if (useFormattedValues)
                {
                    string numberFormat = index < categories.Count ? category.__nd4735e3a265e16eee03f5971() : "";
                    bool formatFlag = index < categories.Count ? category.__n6b86b273ff34fce19d6b804e() : false;
                    text = TextLayoutHelper.FormatValue(category.__n5feceb66ffc86f38d952786c(), numberFormat, formatFlag);
                }
                else
                {
                    text = ChartLabelLayout.pad(axis, category.__n5feceb66ffc86f38d952786c());
                }
            }

            int textWidth = TextMeasurer2.aemr(context, text, table.__n5feceb66ffc86f38d952786c()).Width;
            RectangleF cell;
            // The measured width picks the cell height. Text narrower than the column gets bavf()
            // - offset, and wider text gets bave() - offset. Both cells start offset below top.
            if (textWidth < columnWidth)
                cell = new RectangleF(left + column * columnWidth, top + offset, columnWidth, table.bavf() - offset);
            else
                cell = new RectangleF(left + column * columnWidth, top + offset, columnWidth, table.bave() - offset);

            // A copy of the typographic format is made, so the shared GenericTypographic instance
            // is not altered. The text is top-aligned and horizontally centred.
            StringFormat stringFormat = new StringFormat(StringFormat.GenericTypographic);
            stringFormat.LineAlignment = StringAlignment.Near;
            stringFormat.Alignment = StringAlignment.Center;
            context.__n5feceb66ffc86f38d952786c(text, font, brush, cell, stringFormat);
        }

        if (levels != null && levels.Length > 0 && chart.aggy().avlq().Count > 0)
        {
            AxisScale2 levelAxis = chart.__n6b51d431df5d7f141cbececc();
            IList firstLevel = levels[0];
            ListItem firstItem = (ListItem)firstLevel[0];
            string firstText = TextLayoutHelper.FormatValue(firstItem.__n5feceb66ffc86f38d952786c(), firstItem.__nd4735e3a265e16eee03f5971(), firstItem.__n6b86b273ff34fce19d6b804e());
            // The first item of the first level is formatted and measured through the axis's aemp
            // call at the full table width.
            TextMeasurer2.aemp(levelAxis.ahxq().__n0b918943df0962bc7a1824c0(), firstText, 0, font, new Size(width, table.bave()), TextAlignment.Center, TextAlignment.Center);
            float startX;
            // Labels start from the right edge when the axis flag reverses direction, because
            // DrawLevelLabels then steps leftwards by each item's span.
            if (reversed)
                startX = headerBounds.Right;
            else
                startX = headerBounds.Left;
            // The downward parameter is false here, so the levels stack upward from the body top,
            // and offset separates them.
            DrawLevelLabels(context, levels, startX, bodyBounds.Top, offset, false, levelAxis, columnWidth, table, TextAlignment.Center, top, headerBounds, false);
        }

        for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
        {
            ChartDataSeries dataSeries = (ChartDataSeries)seriesList[seriesIndex];
            ChartSeries2 series = dataSeries.baue();
            float rowTop = bodyBounds.Top + seriesIndex * rowHeight;
            float nameOffset = 0f;
            if (table.__n4e07408562bedb8b60ce05c1())
            {
                // The legend key sits Padding in from the body's left edge. The series name is
                // then shifted right by the key width plus Padding.
                RectangleF keyBounds = new RectangleF(bodyBounds.Left + ChartLayout.Padding, rowTop, legendKeySize.Width, rowHeight);
                ChartLayout.fdq(context, chart.__n19581e27de7ced00ff1ce50b(), keyBounds, dataSeries);
                nameOffset = legendKeySize.Width + ChartLayout.Padding;
            }

            string seriesName = series.__n19581e27de7ced00ff1ce50b();
            SizeF nameSize = TextMeasurer2.aemq(context, seriesName, font);
            // The name is centred vertically in its row: rowTop 100, rowHeight 20 and a name
            // height of 12 give y = 104.
            PointF nameLocation = new PointF(left - headerSize.Width + nameOffset, rowTop + rowHeight / 2f - nameSize.Height / 2f);
            context.__n5feceb66ffc86f38d952786c(seriesName, font, brush, nameLocation);

            for (int pointIndex = 0; pointIndex < series.avkj().Count; pointIndex++)
            {
                // Dividers go after every point but the last, at left + (pointIndex + 1) *
                // columnWidth, so the table's outer edge is not redrawn here.
                if (table.__n4b227777d4dd1fc61c6f884f() && pointIndex < series.avkj().Count - 1)
                {
                    float lineX = left + (pointIndex + 1) * columnWidth;
                    float lineTop = rowTop;
                    float lineBottom = rowTop + rowHeight;
                    table.bauv().__n5feceb66ffc86f38d952786c(lineX, lineTop, lineX, lineBottom);
                }

                int dataIndex = pointIndex;
                // Only the value that is read is reversed. The drawing position still uses
                // pointIndex, so the last point appears in the first column.
                if (reversed)
                    dataIndex = series.avkj().Count - pointIndex - 1;

                DataPoint point = series.avkj().aeoa(dataIndex);
                // A point is skipped when its own flag is set, or when its value's text equals the
                // sample string from TextLineFormatCollection.b.
                if (point.__n5feceb66ffc86f38d952786c())
                    continue;
                if (point.__n8527a891e224136950ff32ca() != null && point.__n8527a891e224136950ff32ca().ToString().Equals(Spire.Presentation.Collections.TextLineFormatCollection.b("", 2)))
                    continue;

                string valueFormat = point.__ne629fa6598d732768f7c726b();
                bool valueFlag = point.__nb17ef6d19c7a5b1ee83b907c();
                string valueText = TextLayoutHelper.FormatValue(point.__n3fdba35f04dc8c462986c992(), valueFormat, valueFlag);
                SizeF valueSize = TextMeasurer2.aemq(context, valueText, font);
                // The value is centred in its cell. With left 0, column 2, width 50 and text width
                // 20, x = 100 + 25 - 10 = 115.
                PointF valueLocation = new PointF(left + pointIndex * columnWidth + columnWidth / 2f - valueSize.Width / 2f, rowTop + rowHeight / 2f - valueSize.Height / 2f);
                context.__n5feceb66ffc86f38d952786c(valueText, font, brush, valueLocation, new StringFormat(StringFormat.GenericTypographic));
            }
        }

        if (chart.aggu().athx().vcs())
            chart.__n0b918943df0962bc7a1824c0().__n5feceb66ffc86f38d952786c(savedHint);
    }

    /// <summary>
    /// Each level is laid out separately. The level is measured once for a common cell size, and
    /// then each item is placed across span * unitWidth pixels, stepping left or right according to
    /// the axis flag. After all items, the level moves up or down by spacing plus the cell height.
    /// Rotation is fixed at 0.
    /// </summary>
    private static void DrawLevelLabels(RenderContext3 context, ArrayList[] levels, float startX, float startY, float spacing, bool downward, AxisScale2 axis, double unitWidth, RenderContext5 table, TextAlignment alignment, float lineTop, Rectangle bounds, bool flag)
    {
        int rotation = 0;
        float levelTop = startY;
        // Measurement for each cell is bounded to one unit wide and half the bounds height.
        SizeF maxCellSize = new SizeF((float)unitWidth, bounds.Height / 2f);
        for (int levelIndex = 0; levelIndex < levels.Length; levelIndex++)
        {
            IList items = levels[levelIndex];
            Size cellSize = MeasureRowCells(context, items, rotation, table, maxCellSize);
            float position = startX;
            for (int itemIndex = 0; itemIndex < items.Count; itemIndex++)
            {
                ListItem item = (ListItem)items[itemIndex];
                string text = TextLayoutHelper.FormatValue(item.__n5feceb66ffc86f38d952786c(), item.__nd4735e3a265e16eee03f5971(), item.__n6b86b273ff34fce19d6b804e());
                int span = ChartLabelLayout.pad((IValueHolder)item);
                float itemWidth = (float)(span * unitWidth);

                float textLeft;
                // The label is centred on its span. For a leftward walk from 300 with span 2, unit
                // 50 and cell width 40, textLeft = 300 - 50 - 20 = 230. cellSize.Width / 2 is
                // integer division.
                if (axis.__n2c624232cdd221771294dfbb())
                    textLeft = position - itemWidth / 2f - cellSize.Width / 2;
                else
                    textLeft = position + itemWidth / 2f - cellSize.Width / 2;

                float textTop;
                if (downward)
                    textTop = levelTop;
                else
                    textTop = levelTop - cellSize.Height;

                RectangleF textBounds = new RectangleF(textLeft, textTop, cellSize.Width, cellSize.Height);
                ChartLabelLayout.DrawTextRotated(context, Rectangle.Round(textBounds), text, rotation, table.__n5feceb66ffc86f38d952786c(), table.__n6b86b273ff34fce19d6b804e(), TextAlignment.Center, alignment);

                // When the axis flag is set, a line marks the item's starting edge, from lineTop
                // down to the current level.
                if (axis.ahxq().__n3ada92f28b4ceda38562ebf0().__n4b227777d4dd1fc61c6f884f())
                    table.bauv().__n5feceb66ffc86f38d952786c(position, lineTop, position, levelTop);

                // Items with a child list get further separators. These extend one more level plus
                // its spacing beyond the current level.
                if (axis.ahxq().__n3ada92f28b4ceda38562ebf0().__n4b227777d4dd1fc61c6f884f() && item.__nef2d127de37b942baad06145() != null)
                {
                    float separatorBottom;
                    if (downward)
                        separatorBottom = levelTop + (spacing + cellSize.Height);
                    else
                        separatorBottom = levelTop - (spacing + cellSize.Height);
                    DrawLevelSeparators(context, item.__nef2d127de37b942baad06145(), position, lineTop, separatorBottom, downward, axis, unitWidth);
                }

                if (axis.__n2c624232cdd221771294dfbb())
                    position -= itemWidth;
                else
                    position += itemWidth;
            }

            // After the last item, one more line closes the level at its far edge.
            if (axis.ahxq().__n3ada92f28b4ceda38562ebf0().__n4b227777d4dd1fc61c6f884f())
                table.bauv().__n5feceb66ffc86f38d952786c(position, lineTop, position, levelTop);

            if (downward)
                levelTop += spacing + cellSize.Height;
            else
                levelTop -= spacing + cellSize.Height;
        }
    }

    /// <summary>
    /// Width and height are maxima taken independently, so they may come from different items. An
    /// empty list returns 0 x 0.
    /// </summary>
    internal static Size MeasureRowCells(RenderContext3 context, IList items, int rotation, RenderContext5 table, SizeF maxSize)
    {
        int maxWidth = 0;
        int maxHeight = 0;
        for (int index = 0; index < items.Count; index++)
        {
            ListItem item = (ListItem)items[index];
            string text = TextLayoutHelper.FormatValue(item.__n5feceb66ffc86f38d952786c(), item.__nd4735e3a265e16eee03f5971(), item.__n6b86b273ff34fce19d6b804e());
            Size size = TextMeasurer2.aemq(context, text, rotation, table.__n5feceb66ffc86f38d952786c(), maxSize, TextAlignment.Center, TextAlignment.Center);
            if (size.Width > maxWidth)
                maxWidth = size.Width;
            if (size.Height > maxHeight)
                maxHeight = size.Height;
        }
        return new Size(maxWidth, maxHeight);
    }

    /// <summary>
    /// The position moves before each line is drawn, so each separator marks the far edge of a
    /// child's span. The lines go through the axis's own aggv().bauv() rather than the table's.
    /// </summary>
    private static void DrawLevelSeparators(RenderContext3 context, IItemList items, float startX, float top, float bottom, bool downward, AxisScale2 axis, double unitWidth)
    {
        float position = startX;
        for (int index = 0; index < items.Count; index++)
        {
            ListItem item = (ListItem)(object)items.__n5feceb66ffc86f38d952786c(index);
            int span = ChartLabelLayout.pad((IValueHolder)item);
            float itemWidth = (float)(span * unitWidth);
            if (axis.__n2c624232cdd221771294dfbb())
                position -= itemWidth;
            else
                position += itemWidth;
            axis.ahxq().aggv().bauv().__n5feceb66ffc86f38d952786c(position, top, position, bottom);
        }
    }

    /// <summary>
    /// The width covers the key (when keys are shown), the widest series name, Padding and 1. The
    /// result is clamped to two chart limits. The height is one row height times the count from
    /// bauu().__nda4ea2a5506f2693eae190d9().
    /// </summary>
    internal static Size MeasureTable(RenderContext3 context, RenderContext5 table)
    {
        int width;
        int rowHeight;
        SizeF nameSize = MeasureSeriesNames(context, table);
        if (table.__n4e07408562bedb8b60ce05c1())
        {
            SizeF keySize = ChartLayout.fdr(context, table.bauu().__n19581e27de7ced00ff1ce50b());
            width = (int)(keySize.Width + nameSize.Width) + ChartLayout.Padding + 1;
        }
        else
        {
            width = (int)nameSize.Width + 1;
            // With no measurable names and no key, Padding is added so the column is not just 1
            // pixel wide.
            if (nameSize.Width == 0f)
                width += ChartLayout.Padding;
        }

        if (nameSize.Height != 0f)
        {
            // Rounding is done by adding 0.5 and truncating: a name height of 13.6 gives 14, then
            // + 1 + Padding.
            rowHeight = (int)(nameSize.Height + 0.5) + 1 + ChartLayout.Padding;
        }
        else
        {
            // The sample string's height is used when no series name has any height, for example
            // when there are no series.
            SizeF sampleSize = context.__n5feceb66ffc86f38d952786c(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), table.__n5feceb66ffc86f38d952786c());
            rowHeight = (int)(sampleSize.Height + 0.5) + 1 + ChartLayout.Padding;
        }

        if (width > table.bauu().__n5feceb66ffc86f38d952786c())
            width = table.bauu().__n5feceb66ffc86f38d952786c();
        // The width is also capped at the chart's aggu() extent minus a DefaultMargin on each
        // side.
        if (width > table.bauu().aggu().__n4b227777d4dd1fc61c6f884f() - 2 * AxisLabelLayout.DefaultMargin)
            width = table.bauu().aggu().__n4b227777d4dd1fc61c6f884f() - 2 * AxisLabelLayout.DefaultMargin;

        return new Size(width, rowHeight * table.bauu().__nda4ea2a5506f2693eae190d9().Count);
    }

    private static SizeF MeasureSeriesNames(RenderContext3 context, RenderContext5 table)
    {
        ChartBuilder seriesCollection = table.bauu().aggy();
        // Starts at zero, so an empty series collection yields 0 x 0, which MeasureTable handles
        // separately.
        SizeF maxSize = new SizeF(0f, 0f);
        for (int index = 0; index < seriesCollection.Count; index++)
        {
            ChartSeries2 series = seriesCollection.avlr(index);
            SizeF size = context.__n5feceb66ffc86f38d952786c(series.__n19581e27de7ced00ff1ce50b(), table.__n5feceb66ffc86f38d952786c());
            if (maxSize.Width < size.Width)
                maxSize.Width = size.Width;
            if (maxSize.Height < size.Height)
                maxSize.Height = size.Height;
        }
        return maxSize;
    }

    /// <summary>
    /// The height is built as the offset (computed as in DrawRow, but from a different sample
    /// string), plus the tallest category label, plus offset and the tallest cell for each level.
    /// For example, offset 4, labels 14 and two levels of 12 give 4 + 14 + 8 + 24 = 50.
    /// </summary>
    internal static int ComputeTableHeight(RenderContext3 context, RenderContext5 table, Rectangle bounds)
    {
        Size sampleSize = TextMeasurer2.aemr(context, Spire.Presentation.Collections.TextLineFormatCollection.b("", 13), table.__n5feceb66ffc86f38d952786c());
        int offset = sampleSize.Width * table.bauu().__n6b51d431df5d7f141cbececc().__n785f3ec7eb32f30b90cd0fcf().__n4b227777d4dd1fc61c6f884f() / 300;
        int height = offset;
        Font font = table.__n5feceb66ffc86f38d952786c();
        ChartModel chart = table.bauu();
        ArrayList categories = chart.aggy().avlq();
        ArrayList[] levels = chart.aggy().avlu();
        float columnWidth = (float)bounds.Width / (float)categories.Count;
        SizeF maxCellSize = new SizeF(columnWidth, bounds.Height / 2f);
        Size headerSize = new Size(0, 0);

        if (categories.Count > 0)
        {
            for (int index = 0; index < categories.Count; index++)
            {
                ListItem category = (ListItem)categories[index];
                string text = TextLayoutHelper.FormatValue(category.__n5feceb66ffc86f38d952786c(), category.__nd4735e3a265e16eee03f5971(), category.__n6b86b273ff34fce19d6b804e());
                Size size = TextMeasurer2.aemq(context, text, 0, font, maxCellSize, TextAlignment.Center, TextAlignment.Center);
                if (size.Width > headerSize.Width)
                    headerSize.Width = size.Width;
                if (size.Height > headerSize.Height)
                    headerSize.Height = size.Height;
            }
        }
        else
        {
            // Without categories, the sample string's size stands in for the label size.
            headerSize = TextMeasurer2.aemq(context, Spire.Presentation.Collections.TextLineFormatCollection.b("", 13), 0, font, maxCellSize, TextAlignment.Center, TextAlignment.Center);
        }

        height += headerSize.Height;
        // Only the offset plus category height is compared and passed to bauu. Level heights are
        // added afterwards.
        if (height > table.bavf())
            table.bauu(height);

        int levelsHeight = 0;
        if (levels != null && levels.Length > 0 && categories.Count > 0)
        {
            // Each level adds its own offset gap, matching the spacing DrawRow passes to
            // DrawLevelLabels.
            height += offset * levels.Length;
            for (int levelIndex = 0; levelIndex < levels.Length; levelIndex++)
            {
                IList level = levels[levelIndex];
                Size levelSize = MeasureRowCells(context, level, 0, table, maxCellSize);
                levelsHeight += levelSize.Height;
            }
        }

        height += levelsHeight;
        return height;
    }
}

/*
 * Lays out and draws a chart's data table: a header row of category labels, optional nested
 * category levels, then one row per series with an optional legend key, the series name and each
 * point's formatted value in its category column. MeasureCell gives the row-header width and body
 * height. CalculateTotalHeight gives the header height and stores it on the CellContext through
 * SetHeaderHeight. DrawCellRow reads that stored value through GetHeaderHeight to place the body
 * below the header. DrawCellRow calls DrawCategoryLevels for multi-level categories, which uses
 * MeasureItems for sizes and DrawChildSeparators for inner grid lines.
 */
using System.Collections;
using System.Drawing;
using System.Drawing.Text;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Has only static members and keeps no state between calls.
/// </summary>
internal struct CellRenderer2
{
    /// <summary>
    /// (x, y) is the top-left of the category columns. The series-name header sits to the left of
    /// x, so bodyRect starts bodySize.Width before x while tableRect covers only the columns.
    /// </summary>
    internal static void DrawCellRow(RenderContext2 context, CellContext cell, int x, int y, int width, bool includeHidden)
    {
        // Returns before touching the text rendering hint, so nothing needs restoring on these
        // early exits.
        if (!cell.GetChart().IsDataTableEnabled())
            return;
        if (cell.GetChart().GetDataTableArea().IsHidden())
            return;

        Size sampleSize = TextMeasurer3.MeasureTextSize(context, RecordTableEnumerator.b("", 0), cell.GetFont());
        // The integer offset scales a sample string's width by the tick-label offset over 300. For
        // example, width 12 and offset 100 give 12*100/300 = 4 pixels.
        int labelOffset = sampleSize.Width * cell.GetChart().GetCategoryAxis().GetTickLabels().GetLabelOffset() / 300;
        ChartModel chart = cell.GetChart();
        // The saved hint is put back at the end only when the same anti-aliasing option is on,
        // which matches the only case where it was changed.
        TextRenderingHint oldHint = chart.GetGraphics().GetTextRenderingHint();
        if (chart.GetChartArea().GetRenderOptions().UseTextAntiAliasing())
        {
            chart.GetGraphics().SetTextRenderingHint(TextRenderingHint.AntiAlias);
        }

        chart.UpdateLayout();
        bool reversed = chart.GetCategoryAxis().IsReversed();
        Size bodySize = cell.GetBodySize();
        int totalHeight = bodySize.Height + cell.GetHeaderHeight();
        SizeF keySize = BorderDrawer.MeasureLegendKey(context, chart.GetLegend());
        // Each entry is cast to ColumnKey below, and each one becomes one body row.
        ArrayList rows = cell.GetRowSource().GetRows(true, includeHidden);
        Rectangle tableRect = new Rectangle(x, y, width, totalHeight);
        // With bodySize 80x60, header 20, x=100, y=10 and width 400, the body spans x 20..500 and
        // y 30..90, covering both the name column and the value columns.
        Rectangle bodyRect = new Rectangle(x - bodySize.Width, y + cell.GetHeaderHeight(), width + bodySize.Width, bodySize.Height);
        if (cell.ShowOutline())
        {
            cell.GetLinePainter().DrawRectangle(tableRect);
            cell.GetLinePainter().DrawRectangle(bodyRect);
        }

        // Row height is kept as a float so separators do not drift. For example, a 60-pixel body
        // with 3 rows gives 20 per row.
        float rowHeight = (float)bodySize.Height / (float)rows.Count;
        if (cell.ShowHorizontalLines())
        {
            // Starts at 1 so it draws only the count-1 inner separators, leaving the body's top
            // and bottom edges to the outline.
            for (int row = 1; row < rows.Count; row++)
            {
                float lineY = bodyRect.Top + row * rowHeight;
                cell.GetLinePainter().DrawLine(bodyRect.Left, lineY, bodyRect.Right, lineY);
            }
        }

        int columnCount = chart.GetSeriesCollection().GetCategoryCount();
        Font font = cell.GetFont();
        Brush brush = new SolidBrush(cell.GetTextColor());
        float columnWidth = (float)width / (float)columnCount;
        // Per-label number formats are used when the axis labels are source-linked or multi-level
        // categories exist. Both cases require at least one label. Otherwise the axis itself
        // formats the value.
        bool useItemFormat = false;
        AxisScale axis = chart.GetCategoryAxis();
        ArrayList labels = chart.GetSeriesCollection().GetCategoryLabels();
        ArrayList[] levels = chart.GetSeriesCollection().GetCategoryLevels();
        LabelStyle labelStyle = axis.GetLabelStyle();
        if (labelStyle.IsSourceLinked() && labels.Count > 0)
        {
            useItemFormat = true;
        }
        if (levels != null && levels.Length > 0 && labels.Count > 0)
        {
            useItemFormat = true;
        }

        for (int column = 0; column < columnCount; column++)
        {
            if (cell.ShowVerticalLines())
            {
                // Header vertical lines span only the category row height. Body separators are
                // drawn separately per series row further down.
                float lineX = x + columnWidth * column;
                float lineTop = tableRect.Top;
                cell.GetLinePainter().DrawLine(lineX, lineTop, lineX, lineTop + cell.GetCategoryRowHeight());
            }

            int labelIndex = column;
            // With a reversed axis, labels are read from the end. For example, 5 columns and
            // column 0 give labelIndex 4.
            if (reversed)
            {
                labelIndex = columnCount - column - 1;
            }

            string text = "";
            // Columns beyond the label list still get a text rectangle, but the text is empty.
            if (labelIndex <= labels.Count - 1)
            {
                LabelItem label = (LabelItem)labels[labelIndex];
                if (useItemFormat)
                {
                    string formatCode = labelIndex < labels.Count ? label.GetFormatCode() : "";
                    bool formatLinked = labelIndex < labels.Count ? label.IsFormatLinked() : false;
                    text = CellRenderer3.FormatValue(chart.GetNumberFormatter(), label.GetValue(), formatCode, formatLinked);
                }
                else
                {
                    text = LabelLayout2.FormatCellValue(axis, label.GetValue());
                }
            }

            // The label box is pushed down by labelOffset and its height shrinks by the same
            // amount, so it stays inside the category row.
            RectangleF textRect = new RectangleF(x + column * columnWidth, (float)(y + labelOffset), columnWidth, (float)(cell.GetCategoryRowHeight() - labelOffset));
            StringFormat format = new StringFormat(StringFormat.GenericTypographic);
            format.LineAlignment = StringAlignment.Near;
            format.Alignment = StringAlignment.Center;
            context.DrawString(text, font, brush, textRect, format);
        }

        if (levels != null && levels.Length > 0 && chart.GetSeriesCollection().GetCategoryLabels().Count > 0)
        {
            AxisScale levelAxis = chart.GetCategoryAxis();
            float spacing = labelOffset;
            IList firstLevel = levels[0];
            LabelItem firstItem = (LabelItem)firstLevel[0];
            string firstText = CellRenderer3.FormatValue(chart.GetNumberFormatter(), firstItem.GetValue(), firstItem.GetFormatCode(), firstItem.IsFormatLinked());
            TextMeasurer3.MeasureText(levelAxis.GetRenderer().GetRenderContext(), firstText, 0, font, new Size(width, cell.GetHeaderHeight()), TextAlignment.Center, TextAlignment.Center);
            float lineTop = y;
            bool downward = false;
            // Levels are stacked upward from the body's top edge because downward is false.
            float levelTop = bodyRect.Top;
            float startX;
            // A reversed axis makes DrawCategoryLevels step leftward, so it starts from the right
            // edge.
            if (reversed)
            {
                startX = tableRect.Right;
            }
            else
            {
                startX = tableRect.Left;
            }
            DrawCategoryLevels(context, levels, startX, levelTop, spacing, downward, levelAxis, (double)columnWidth, cell, TextAlignment.Center, lineTop, tableRect, false);
        }

        for (int rowIndex = 0; rowIndex < rows.Count; rowIndex++)
        {
            ColumnKey key = (ColumnKey)rows[rowIndex];
            DataSeries series = key.GetSeries();
            float rowTop = bodyRect.Top + rowIndex * rowHeight;
            float nameOffset = 0f;
            if (cell.ShowLegendKeys())
            {
                // The key sits one Spacing in from the body's left edge. The series name is then
                // shifted right by the key width plus Spacing.
                RectangleF keyRect = new RectangleF((float)(bodyRect.Left + BorderDrawer.Spacing), rowTop, keySize.Width, rowHeight);
                BorderDrawer.DrawLegendKey(context, chart.GetLegend(), keyRect, key);
                nameOffset = keySize.Width + BorderDrawer.Spacing;
            }

            string name = series.GetName();
            SizeF nameSize = TextMeasurer3.MeasureText(context, name, font);
            // The name is centred vertically within its row.
            PointF namePosition = new PointF(x - bodySize.Width + nameOffset, rowTop + rowHeight / 2f - nameSize.Height / 2f);
            context.DrawString(name, font, brush, namePosition);

            for (int column = 0; column < columnCount; column++)
            {
                // Only inner separators are drawn here. The column after the last one is bounded
                // by the outline.
                if (cell.ShowVerticalLines() && column < columnCount - 1)
                {
                    float lineX = x + (column + 1) * columnWidth;
                    cell.GetLinePainter().DrawLine(lineX, rowTop, lineX, rowTop + rowHeight);
                }

                // A series with fewer points than categories leaves its trailing cells empty.
                if (column > series.GetPoints().Count - 1)
                    continue;

                int pointIndex = column;
                // The reversed index counts back from the series' own point count. For example, 4
                // points and column 0 give point 3.
                if (reversed)
                {
                    pointIndex = series.GetPoints().Count - column - 1;
                }

                DataPoint2 point = series.GetPoints().GetPoint(pointIndex);
                // Blank points are skipped. So are points whose display text equals the string
                // from RecordTableEnumerator.b.
                if (point.IsBlank())
                    continue;
                if (point.GetDisplayValue() != null && point.GetDisplayValue().ToString().Equals(RecordTableEnumerator.b("", 0)))
                    continue;

                string formatCode = point.GetFormatCode();
                bool formatLinked = point.IsFormatLinked();
                string valueText = CellRenderer3.FormatValue(chart.GetNumberFormatter(), (object)point.GetValue(), formatCode, formatLinked);
                SizeF valueSize = TextMeasurer3.MeasureText(context, valueText, font);
                // Each value is centred horizontally in its column and vertically in its row.
                PointF valuePosition = new PointF(x + column * columnWidth + columnWidth / 2f - valueSize.Width / 2f, rowTop + rowHeight / 2f - valueSize.Height / 2f);
                context.DrawString(valueText, font, brush, valuePosition, new StringFormat(StringFormat.GenericTypographic));
            }
        }

        if (brush != null)
        {
            brush.Dispose();
        }
        if (chart.GetChartArea().GetRenderOptions().UseTextAntiAliasing())
        {
            chart.GetGraphics().SetTextRenderingHint(oldHint);
        }
    }

    /// <summary>
    /// Draws each category level as labels spread across their leaf columns. It moves itemX by each
    /// item's span and moves levelY up (or down) by the level height plus spacing after each level.
    /// </summary>
    private static void DrawCategoryLevels(RenderContext2 context, ArrayList[] levels, float startX, float startY, float spacing, bool downward, AxisScale axis, double unitWidth, CellContext cell, TextAlignment alignment, float lineTop, Rectangle bounds, bool unused)
    {
        ChartModel chart = cell.GetChart();
        int rotation = 0;
        float levelY = startY;
        // Labels are measured within one column's width and half the bounds height.
        SizeF maxSize = new SizeF((float)unitWidth, bounds.Height / 2f);
        for (int level = 0; level < levels.Length; level++)
        {
            IList items = levels[level];
            // Every item in a level shares the level's widest width and tallest height, so the
            // labels line up.
            Size itemSize = MeasureItems(context, items, rotation, cell, maxSize);
            float itemX = startX;
            for (int index = 0; index < items.Count; index++)
            {
                LabelItem item = (LabelItem)items[index];
                string text = CellRenderer3.FormatValue(chart.GetNumberFormatter(), item.GetValue(), item.GetFormatCode(), item.IsFormatLinked());
                int span = LabelLayout2.CountNestedItems((ChildNode)item);
                // An item covering 3 nested categories with unitWidth 100 spans 300 pixels. Its
                // label is centred at itemX+150 minus half the shared width.
                float spanWidth = (float)(span * unitWidth);
                float textX;
                if (axis.IsReversed())
                {
                    textX = itemX - spanWidth / 2f - itemSize.Width / 2;
                }
                else
                {
                    textX = itemX + spanWidth / 2f - itemSize.Width / 2;
                }

                // Going upward, the label box ends at levelY, so its top is levelY minus the level
                // height.
                float textY = downward ? levelY : levelY - itemSize.Height;
                RectangleF textRect = new RectangleF(textX, textY, (float)itemSize.Width, (float)itemSize.Height);
                LabelLayout2.DrawRotatedTextWithEllipsis(context, Rectangle.Round(textRect), text, rotation, cell.GetFont(), cell.GetTextColor(), TextAlignment.Center, alignment);

                if (axis.GetRenderer().GetDataTableOptions().ShowVerticalLines())
                {
                    // Draws a separator from lineTop to the current level at each item's leading
                    // edge.
                    cell.GetLinePainter().DrawLine(itemX, lineTop, itemX, levelY);
                }
                if (axis.GetRenderer().GetDataTableOptions().ShowVerticalLines() && item.GetChildren() != null)
                {
                    // Child separators reach one level further than this level's own lines, by
                    // spacing plus the level height.
                    float childBottom = downward ? levelY + (spacing + itemSize.Height) : levelY - (spacing + itemSize.Height);
                    DrawChildSeparators(context, item.GetChildren(), itemX, lineTop, childBottom, downward, axis, unitWidth);
                }

                if (axis.IsReversed())
                {
                    itemX -= spanWidth;
                }
                else
                {
                    itemX += spanWidth;
                }
            }

            if (axis.GetRenderer().GetDataTableOptions().ShowVerticalLines())
            {
                // Closes the level with a line at the trailing edge of its last item.
                cell.GetLinePainter().DrawLine(itemX, lineTop, itemX, levelY);
            }

            if (downward)
            {
                levelY += spacing + itemSize.Height;
            }
            else
            {
                levelY -= spacing + itemSize.Height;
            }
        }
    }

    /// <summary>
    /// Returns the widest width and the tallest height found among the formatted items, taken
    /// independently and possibly from different items. An empty list returns 0x0.
    /// </summary>
    internal static Size MeasureItems(RenderContext2 context, IList items, int rotation, CellContext cell, SizeF maxSize)
    {
        ChartModel chart = cell.GetChart();
        int maxWidth = 0;
        int maxHeight = 0;
        for (int index = 0; index < items.Count; index++)
        {
            LabelItem item = (LabelItem)items[index];
            string text = CellRenderer3.FormatValue(chart.GetNumberFormatter(), item.GetValue(), item.GetFormatCode(), item.IsFormatLinked());
            Size size = TextMeasurer3.MeasureText(context, text, rotation, cell.GetFont(), maxSize, TextAlignment.Center, TextAlignment.Center);
            if (size.Width > maxWidth)
            {
                maxWidth = size.Width;
            }
            if (size.Height > maxHeight)
            {
                maxHeight = size.Height;
            }
        }
        return new Size(maxWidth, maxHeight);
    }

    /// <summary>
    /// Draws one line at the far end of each child's span, stepping by nested count times
    /// unitWidth. The lines are drawn with the line painter of the axis renderer's cell context,
    /// not the caller's context.
    /// </summary>
    private static void DrawChildSeparators(RenderContext2 context, ItemList4 children, float startX, float top, float bottom, bool downward, AxisScale axis, double unitWidth)
    {
        float lineX = startX;
        for (int index = 0; index < children.Count; index++)
        {
            LabelItem child = (LabelItem)(object)children.GetItem(index);
            int span = LabelLayout2.CountNestedItems((ChildNode)child);
            float spanWidth = (float)(span * unitWidth);
            if (axis.IsReversed())
            {
                lineX -= spanWidth;
            }
            else
            {
                lineX += spanWidth;
            }
            axis.GetRenderer().GetCellContext().GetLinePainter().DrawLine(lineX, top, lineX, bottom);
        }
    }

    /// <summary>
    /// Returns the row-header width and the total body height. The height is one uniform row height
    /// multiplied by the number of row series.
    /// </summary>
    internal static Size MeasureCell(RenderContext2 context, CellContext cell)
    {
        SizeF nameSize = MeasureSeriesNames(context, cell);
        int width;
        int height;
        if (cell.ShowLegendKeys())
        {
            SizeF keySize = BorderDrawer.MeasureLegendKey(context, cell.GetChart().GetLegend());
            width = (int)(keySize.Width + nameSize.Width) + BorderDrawer.Spacing + 1;
        }
        else
        {
            width = (int)nameSize.Width + 1;
            if (nameSize.Width == 0f)
            {
                // When no series name has width, Spacing is added so the header column is not just
                // 1 pixel wide.
                width += BorderDrawer.Spacing;
            }
        }

        if (nameSize.Height != 0f)
        {
            // A row is the rounded name height plus 1 plus Spacing. For example, 13.4 becomes
            // (int)13.9 = 13, then 14 + Spacing.
            height = (int)(nameSize.Height + 0.5) + 1 + BorderDrawer.Spacing;
        }
        else
        {
            // Without any name height, a sample string's height sets the row height instead.
            SizeF sampleSize = context.MeasureString(RecordTableEnumerator.b("", 6), cell.GetFont());
            height = (int)(sampleSize.Height + 0.5) + 1 + BorderDrawer.Spacing;
        }

        // Width is capped first by the chart's maximum row-header width, then by the chart-area
        // width minus an edge margin on each side.
        if (width > cell.GetChart().GetMaxRowHeaderWidth())
        {
            width = cell.GetChart().GetMaxRowHeaderWidth();
        }
        if (width > cell.GetChart().GetChartArea().GetWidth() - 2 * AxisLabelLayout.EdgeMargin)
        {
            width = cell.GetChart().GetChartArea().GetWidth() - 2 * AxisLabelLayout.EdgeMargin;
        }
        return new Size(width, height * cell.GetChart().GetRowSeries().Count);
    }

    /// <summary>
    /// Measures every series in the collection and keeps the largest width and the largest height
    /// independently.
    /// </summary>
    private static SizeF MeasureSeriesNames(RenderContext2 context, CellContext cell)
    {
        SeriesCollection2 seriesList = cell.GetChart().GetSeriesCollection();
        SizeF maxSize = new SizeF(0f, 0f);
        for (int index = 0; index < seriesList.Count; index++)
        {
            DataSeries series = seriesList.GetSeries(index);
            SizeF size = context.MeasureString(series.GetName(), cell.GetFont());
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
    /// Computes the header height as labelOffset plus the tallest category label, and stores it on
    /// the cell. It then returns that height plus, for multi-level categories, labelOffset and the
    /// tallest item for each level.
    /// </summary>
    internal static int CalculateTotalHeight(RenderContext2 context, CellContext cell, Rectangle bounds)
    {
        ChartModel chart = cell.GetChart();
        Size sampleSize = TextMeasurer3.MeasureTextSize(context, RecordTableEnumerator.b("", 18), cell.GetFont());
        // Uses the same width-times-offset-over-300 rule as DrawCellRow, here with a different
        // sample string.
        int labelOffset = sampleSize.Width * chart.GetCategoryAxis().GetTickLabels().GetLabelOffset() / 300;
        int height = 0;
        height += labelOffset;
        Font font = cell.GetFont();
        ArrayList labels = chart.GetSeriesCollection().GetCategoryLabels();
        ArrayList[] levels = chart.GetSeriesCollection().GetCategoryLevels();
        float columnWidth = (float)bounds.Width / (float)labels.Count;
        SizeF maxSize = new SizeF(columnWidth, bounds.Height / 2f);
        Size labelSize = new Size(0, 0);
        if (labels.Count > 0)
        {
            for (int index = 0; index < labels.Count; index++)
            {
                LabelItem label = (LabelItem)labels[index];
                string text = CellRenderer3.FormatValue(chart.GetNumberFormatter(), label.GetValue(), label.GetFormatCode(), label.IsFormatLinked());
                Size size = TextMeasurer3.MeasureText(context, text, 0, font, maxSize, TextAlignment.Center, TextAlignment.Center);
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
            // With no labels, a sample string's size keeps the header at least one text line tall.
            labelSize = TextMeasurer3.MeasureText(context, RecordTableEnumerator.b("", 18), 0, font, maxSize, TextAlignment.Center, TextAlignment.Center);
        }

        height += labelSize.Height;
        // The stored header height excludes the category levels. DrawCellRow places the body
        // directly below this height.
        cell.SetHeaderHeight(height);
        int levelsHeight = 0;
        if (levels != null && levels.Length > 0 && labels.Count > 0)
        {
            // Each level adds one labelOffset of spacing plus the height of its tallest item.
            height += labelOffset * levels.Length;
            for (int level = 0; level < levels.Length; level++)
            {
                IList items = levels[level];
                Size levelSize = MeasureItems(context, items, 0, cell, maxSize);
                levelsHeight += levelSize.Height;
            }
        }
        height += levelsHeight;
        return height;
    }
}

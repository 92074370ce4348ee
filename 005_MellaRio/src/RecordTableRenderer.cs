/*
 * Draws a chart's data table and measures the space it needs. DrawRecordRow paints a header row of
 * category labels, optional nested category levels, and one row per series with an optional legend
 * key, the series name and each point's formatted value. ComputeTableHeight measures the header
 * and level heights and stores the header part on the table through SetHeaderHeight.
 * MeasureRecordGrid sizes the series-name column and the total row height. DrawRecordRow reads the
 * table's header height and row-header size for its layout, so these should be set before drawing.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal struct RecordTableRenderer
{
    /// <summary>
    /// Draws nothing when the chart area has no data table or its layout is collapsed. The header
    /// rectangle starts at left/top, and the rows rectangle extends left by the row-header width so
    /// series names sit left of the value columns.
    /// </summary>
    internal static void DrawRecordRow(RenderContext context, ChartDataTable table, int left, int top, int width, bool includeHidden)
    {
        if (!table.GetChartArea().HasDataTable())
        {
            return;
        }
        if (table.GetChartArea().GetLayoutOptions().IsCollapsed())
        {
            return;
        }

        Size sampleSize = TextMeasurer2.MeasureTextBounds(context, RecordTableEnumerator.ResolveString("", 9), table.GetFont());
        // Integer arithmetic truncates: a sample width of 30 with factor 100 gives 30*100/300 =
        // 10, while a width of 20 gives 6 rather than 6.67.
        int labelOffset = sampleSize.Width * table.GetChartArea().GetCategoryAxis().GetTextFormat().GetOffsetFactor() / 300;
        ChartArea chart = table.GetChartArea();
        // The hint is saved before any change so the end of the method can restore it under the
        // same anti-alias condition.
        TextRenderingHint previousHint = chart.GetGraphics().GetTextRenderingHint();
        if (chart.GetWorkbookView().GetRenderSettings().UseAntiAlias())
        {
            chart.GetGraphics().SetTextRenderingHint(TextRenderingHint.AntiAlias);
        }

        // Runs before the axis, layout and label queries below.
        chart.PrepareLayout();
        bool reversed = chart.GetCategoryAxis().IsReversed();
        Size rowHeaderSize = table.GetRowHeaderSize();
        // Covers the header plus every series row and is used only for the outer outline
        // rectangle.
        int tableHeight = rowHeaderSize.Height + table.GetHeaderHeight();
        SizeF keySize = CanvasHelper.MeasureLegendKey(context, table.GetChartArea().GetLegendKeyStyle());
        ArrayList rows = table.GetSeriesProvider().GetEntries(true, includeHidden);
        Rectangle headerBounds = new Rectangle(left, top, width, tableHeight);
        // Shifted left and widened by the row-header width: with left 100 and a row-header width
        // of 40, the rows rectangle starts at 60 and is width+40 wide.
        Rectangle rowsBounds = new Rectangle(left - rowHeaderSize.Width, top + table.GetHeaderHeight(), width + rowHeaderSize.Width, rowHeaderSize.Height);
        if (table.HasOutline())
        {
            table.GetBorder().Draw(headerBounds);
            table.GetBorder().Draw(rowsBounds);
        }

        // Rows share the row-header height evenly: a height of 60 over 3 series gives 20 per row.
        float rowHeight = (float)rowHeaderSize.Height / (float)rows.Count;
        if (table.HasHorizontalBorders())
        {
            // Starts at 1 so lines fall only between rows; with 3 rows of 20, lines are drawn at
            // offsets 20 and 40, and the outer edges come from the outline.
            for (int row = 1; row < rows.Count; row++)
            {
                float lineY = rowsBounds.Top + row * rowHeight;
                table.GetBorder().Draw(rowsBounds.Left, lineY, rowsBounds.Right, lineY);
            }
        }

        int columnCount = chart.GetLayout().GetColumnCount();
        Font font = table.GetFont();
        Brush brush = new SolidBrush(table.GetFontColor());
        float columnWidth = (float)width / (float)columnCount;
        bool useNumberFormat = false;
        AxisRange axis = chart.GetCategoryAxis();
        ArrayList labels = chart.GetLayout().GetCategoryLabels();
        ArrayList[] levels = chart.GetLayout().GetCategoryLevels();
        TextStyle2 style = axis.GetTextStyle();
        // Per-label number formats are used when the axis text is linked to source or multi-level
        // categories exist, in both cases only if there are labels; otherwise GridRenderer formats
        // values through the axis.
        if (style.IsLinkedToSource() && labels.Count > 0)
        {
            useNumberFormat = true;
        }
        if (levels != null && levels.Length > 0 && labels.Count > 0)
        {
            useNumberFormat = true;
        }

        for (int column = 0; column < columnCount; column++)
        {
            // Draws each column's left edge down to the category cell height only; the header's
            // right edge comes from the outline.
            if (table.HasVerticalBorders())
            {
                float lineX = left + columnWidth * column;
                float lineTop = headerBounds.Top;
                table.GetBorder().Draw(lineX, lineTop, lineX, lineTop + table.GetCategoryCellHeight());
            }

            // When the axis is reversed, columns read labels from the end: with 4 columns, column
            // 0 shows label 3.
            int labelIndex = reversed ? columnCount - column - 1 : column;
            string text = "";
            // Columns beyond the available labels keep empty text, but their cell is still drawn.
            if (labelIndex <= chart.GetLayout().GetCategoryLabels().Count - 1)
            {
                LabelItem label = (LabelItem)labels[labelIndex];
                if (useNumberFormat)
                {
                    string numberFormat = labelIndex < labels.Count ? label.GetNumberFormat() : "";
                    bool linked = labelIndex < labels.Count ? label.IsSourceLinked() : false;
                    text = TextFormatter2.Format(chart.GetCulture(), label.GetValue(), numberFormat, linked);
                }
                else
                {
                    text = GridRenderer.FormatCellValue(axis, label.GetValue());
                }
            }

            // The cell top is pushed down by labelOffset and its height reduced by the same
            // amount, so the bottom stays at top plus the category cell height.
            RectangleF cell = new RectangleF(left + column * columnWidth, (float)(top + labelOffset), columnWidth, (float)(table.GetCategoryCellHeight() - labelOffset));
            StringFormat cellFormat = new StringFormat(StringFormat.GenericTypographic);
            cellFormat.LineAlignment = StringAlignment.Near;
            cellFormat.Alignment = StringAlignment.Center;
            context.DrawString(text, font, brush, cell, cellFormat);
        }

        // Nested levels are drawn only when both levels and labels exist.
        if (levels != null && levels.Length > 0 && chart.GetLayout().GetCategoryLabels().Count > 0)
        {
            AxisRange levelAxis = chart.GetCategoryAxis();
            float spacing = labelOffset;
            IList firstLevel = levels[0];
            LabelItem firstLabel = (LabelItem)firstLevel[0];
            string firstText = TextFormatter2.Format(chart.GetCulture(), firstLabel.GetValue(), firstLabel.GetNumberFormat(), firstLabel.IsSourceLinked());
            TextMeasurer2.MeasureText(levelAxis.GetChart().GetRenderContext(), firstText, 0, font, new Size(width, table.GetHeaderHeight()), TextAlignment.Center, TextAlignment.Center);
            float lineTop = top;
            float levelTop = rowsBounds.Top;
            // A reversed axis starts at the right edge because DrawCategoryLevels then steps
            // leftward.
            float startX = reversed ? headerBounds.Right : headerBounds.Left;
            // Passing false for downward stacks the levels upward from the top of the rows area.
            DrawCategoryLevels(context, levels, startX, levelTop, spacing, false, levelAxis, (double)columnWidth, table, TextAlignment.Center, lineTop, headerBounds, false);
        }

        for (int rowIndex = 0; rowIndex < rows.Count; rowIndex++)
        {
            SeriesEntry entry = (SeriesEntry)rows[rowIndex];
            DataSeries2 series = entry.GetSeries();
            float rowTop = rowsBounds.Top + rowIndex * rowHeight;
            float keyWidth = 0f;
            if (table.ShowLegendKeys())
            {
                // The key sits KeyPadding in from the row header's left edge; the name is then
                // shifted right by the key width plus that padding.
                RectangleF keyBounds = new RectangleF((float)(rowsBounds.Left + CanvasHelper.KeyPadding), rowTop, keySize.Width, rowHeight);
                CanvasHelper.DrawLegendKey(context, chart.GetLegendKeyStyle(), keyBounds, entry);
                keyWidth = keySize.Width + CanvasHelper.KeyPadding;
            }

            string name = series.GetName();
            SizeF nameSize = TextMeasurer2.MeasureText(context, name, font);
            // Centres the name vertically within its row.
            PointF namePosition = new PointF(left - rowHeaderSize.Width + keyWidth, rowTop + rowHeight / 2f - nameSize.Height / 2f);
            context.DrawString(name, font, brush, namePosition);

            for (int column = 0; column < columnCount; column++)
            {
                // Draws each column's right edge except the last column's, which the outline
                // provides.
                if (table.HasVerticalBorders() && column < columnCount - 1)
                {
                    float lineX = left + (column + 1) * columnWidth;
                    table.GetBorder().Draw(lineX, rowTop, lineX, rowTop + rowHeight);
                }

                // A series with fewer points than columns leaves its trailing cells blank.
                if (column > series.GetPoints().Count - 1)
                {
                    continue;
                }

                // Reversal counts from the series' own point count rather than the column count:
                // with 5 points, column 0 shows point 4.
                int pointIndex = reversed ? series.GetPoints().Count - column - 1 : column;
                DataPoint2 point = series.GetPoints().GetPoint(pointIndex);
                if (point.IsEmpty())
                {
                    continue;
                }
                // Points whose raw value prints as the resolved sample string are skipped like
                // empty points.
                if (point.GetRawValue() != null && point.GetRawValue().ToString().Equals(RecordTableEnumerator.ResolveString("", 9)))
                {
                    continue;
                }

                string numberFormat = point.GetNumberFormat();
                bool linked = point.IsSourceLinked();
                string valueText = TextFormatter2.Format(chart.GetCulture(), (object)point.GetValue(), numberFormat, linked);
                SizeF valueSize = TextMeasurer2.MeasureText(context, valueText, font);
                // Centres the value in its cell: with left 100 and column width 50, column 2
                // centres on 225, minus half the text width.
                PointF valuePosition = new PointF(left + column * columnWidth + columnWidth / 2f - valueSize.Width / 2f, rowTop + rowHeight / 2f - valueSize.Height / 2f);
                context.DrawString(valueText, font, brush, valuePosition, new StringFormat(StringFormat.GenericTypographic));
            }
        }

        // The brush is created by this method, so it is disposed here before the text hint is
        // restored.
        if (brush != null)
        {
            brush.Dispose();
        }
        if (chart.GetWorkbookView().GetRenderSettings().UseAntiAlias())
        {
            chart.GetGraphics().SetTextRenderingHint(previousHint);
        }
    }

    /// <summary>
    /// For each level, the label size is measured once as the largest in that level, then labels
    /// are laid out along x. Each label covers span columns taken from SumNestedCounts and is
    /// centred over that span. After each level, y moves up or down by spacing plus the level's
    /// label height.
    /// </summary>
    private static void DrawCategoryLevels(RenderContext context, ArrayList[] levels, float startX, float startY, float spacing, bool downward, AxisRange axis, double columnWidth, ChartDataTable table, TextAlignment alignment, float lineTop, Rectangle bounds, bool extra)
    {
        ChartArea chart = table.GetChartArea();
        int rotation = 0;
        float y = startY;
        // Limits label measurement to one column wide and half the bounds height.
        SizeF maxSize = new SizeF((float)columnWidth, bounds.Height / 2f);
        for (int level = 0; level < levels.Length; level++)
        {
            IList labels = levels[level];
            Size labelSize = MeasureColumnGroup(context, labels, rotation, table, maxSize);
            float x = startX;
            for (int index = 0; index < labels.Count; index++)
            {
                LabelItem label = (LabelItem)labels[index];
                string text = TextFormatter2.Format(chart.GetCulture(), label.GetValue(), label.GetNumberFormat(), label.IsSourceLinked());
                int span = GridRenderer.SumNestedCounts((DepthCounter)label);
                // A span of 3 at column width 40 covers 120; on a forward axis the text left is
                // x+60 minus half the label width.
                float spanWidth = (float)(span * columnWidth);
                float textLeft = axis.IsReversed()
                    ? x - spanWidth / 2f - labelSize.Width / 2
                    : x + spanWidth / 2f - labelSize.Width / 2;
                // When stacking upward, the text sits above y.
                float textTop = downward ? y : y - labelSize.Height;
                RectangleF textBounds = new RectangleF(textLeft, textTop, (float)labelSize.Width, (float)labelSize.Height);
                GridRenderer.DrawRotatedEllipsisText(context, Rectangle.Round(textBounds), text, rotation, table.GetFont(), table.GetFontColor(), TextAlignment.Center, alignment);

                // A boundary line is drawn at the start of each label's span; the line after the
                // loop closes the last span.
                if (axis.GetChart().GetDataTableFormat().HasVerticalBorders())
                {
                    table.GetBorder().Draw(x, lineTop, x, y);
                }
                // Dividers for a label's children reach one level further than y, by spacing plus
                // label height.
                if (axis.GetChart().GetDataTableFormat().HasVerticalBorders() && label.GetChildren() != null)
                {
                    float lineBottom = downward ? y + (spacing + labelSize.Height) : y - (spacing + labelSize.Height);
                    DrawCategoryDividers(context, label.GetChildren(), x, lineTop, lineBottom, downward, axis, columnWidth);
                }

                // Steps by the span width in the axis direction, so the next label starts where
                // this one ends.
                if (axis.IsReversed())
                {
                    x -= spanWidth;
                }
                else
                {
                    x += spanWidth;
                }
            }

            if (axis.GetChart().GetDataTableFormat().HasVerticalBorders())
            {
                table.GetBorder().Draw(x, lineTop, x, y);
            }

            if (downward)
            {
                y += spacing + labelSize.Height;
            }
            else
            {
                y -= spacing + labelSize.Height;
            }
        }
    }

    /// <summary>
    /// Width and height are maximised separately, so they may come from different labels; an empty
    /// list yields 0 by 0.
    /// </summary>
    internal static Size MeasureColumnGroup(RenderContext context, IList labels, int rotation, ChartDataTable table, SizeF maxSize)
    {
        ChartArea chart = table.GetChartArea();
        int maxWidth = 0;
        int maxHeight = 0;
        for (int index = 0; index < labels.Count; index++)
        {
            LabelItem label = (LabelItem)labels[index];
            string text = TextFormatter2.Format(chart.GetCulture(), label.GetValue(), label.GetNumberFormat(), label.IsSourceLinked());
            Size size = TextMeasurer2.MeasureText(context, text, rotation, table.GetFont(), maxSize, TextAlignment.Center, TextAlignment.Center);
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
    /// x advances before each line, so dividers mark the end of each child's span rather than its
    /// start. The border comes from the chart's own data table.
    /// </summary>
    private static void DrawCategoryDividers(RenderContext context, NodeList2 items, float startX, float top, float bottom, bool downward, AxisRange axis, double columnWidth)
    {
        float x = startX;
        for (int index = 0; index < items.Count; index++)
        {
            LabelItem item = (LabelItem)items.GetItem(index);
            int span = GridRenderer.SumNestedCounts((DepthCounter)item);
            float spanWidth = (float)(span * columnWidth);
            if (axis.IsReversed())
            {
                x -= spanWidth;
            }
            else
            {
                x += spanWidth;
            }
            axis.GetChart().GetDataTable().GetBorder().Draw(x, top, x, bottom);
        }
    }

    /// <summary>
    /// Width is the widest series name plus 1, and with legend keys it also includes the key width
    /// and KeyPadding. With no keys and zero-width names, the padding is added so the column is
    /// never only 1 pixel wide.
    /// </summary>
    internal static Size MeasureRecordGrid(RenderContext context, ChartDataTable table)
    {
        SizeF nameSize = MeasureSeriesNames(context, table);
        int gridWidth;
        int rowHeight;
        if (table.ShowLegendKeys())
        {
            SizeF keySize = CanvasHelper.MeasureLegendKey(context, table.GetChartArea().GetLegendKeyStyle());
            gridWidth = (int)(keySize.Width + nameSize.Width) + CanvasHelper.KeyPadding + 1;
        }
        else
        {
            gridWidth = (int)nameSize.Width + 1;
            if (nameSize.Width == 0f)
            {
                gridWidth += CanvasHelper.KeyPadding;
            }
        }

        if (nameSize.Height != 0f)
        {
            // Rounds the name height to the nearest integer and adds 1 plus KeyPadding: 13.6
            // becomes 14 + 1 + padding.
            rowHeight = (int)(nameSize.Height + 0.5) + 1 + CanvasHelper.KeyPadding;
        }
        else
        {
            // With no measured series names, the row height falls back to a resolved sample
            // string's height.
            SizeF sampleSize = context.MeasureString(RecordTableEnumerator.ResolveString("", 6), table.GetFont());
            rowHeight = (int)(sampleSize.Height + 0.5) + 1 + CanvasHelper.KeyPadding;
        }

        // Clamped first to the chart area's maximum table width, then to the view width minus two
        // margins; whichever limit is smaller wins.
        if (gridWidth > table.GetChartArea().GetMaxTableWidth())
        {
            gridWidth = table.GetChartArea().GetMaxTableWidth();
        }
        if (gridWidth > table.GetChartArea().GetWorkbookView().GetWidth() - 2 * ListBuilder.Margin)
        {
            gridWidth = table.GetChartArea().GetWorkbookView().GetWidth() - 2 * ListBuilder.Margin;
        }
        // Total height is the per-row height times the chart area's series count.
        return new Size(gridWidth, rowHeight * table.GetChartArea().GetSeries().Count);
    }

    /// <summary>
    /// Width and height are maximised separately over the layout's series names; with no series,
    /// the result is 0 by 0, which triggers the height fallback in MeasureRecordGrid.
    /// </summary>
    private static SizeF MeasureSeriesNames(RenderContext context, ChartDataTable table)
    {
        LayoutEngine layout = table.GetChartArea().GetLayout();
        SizeF maxSize = new SizeF(0f, 0f);
        for (int index = 0; index < layout.Count; index++)
        {
            DataSeries2 series = layout.GetSeries(index);
            SizeF size = context.MeasureString(series.GetName(), table.GetFont());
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
    /// Height is labelOffset plus the tallest header label, and that value is stored as the header
    /// height before level heights are added. Each level then adds labelOffset plus its tallest
    /// label: offset 6, header 14 and levels of 12 and 10 store 20 and return 20+12+22 = 54.
    /// </summary>
    internal static int ComputeTableHeight(RenderContext context, ChartDataTable table, Rectangle bounds)
    {
        ChartArea chart = table.GetChartArea();
        Size sampleSize = TextMeasurer2.MeasureTextBounds(context, RecordTableEnumerator.ResolveString("", 18), table.GetFont());
        int labelOffset = sampleSize.Width * table.GetChartArea().GetCategoryAxis().GetTextFormat().GetOffsetFactor() / 300;
        int height = 0;
        height += labelOffset;
        Font font = table.GetFont();
        ChartArea area = table.GetChartArea();
        ArrayList labels = area.GetLayout().GetCategoryLabels();
        ArrayList[] levels = area.GetLayout().GetCategoryLevels();
        // Each label is measured within one column of the bounds and half its height.
        float columnWidth = (float)bounds.Width / (float)labels.Count;
        SizeF maxSize = new SizeF(columnWidth, bounds.Height / 2f);
        Size headerSize = new Size(0, 0);

        if (labels.Count > 0)
        {
            for (int index = 0; index < labels.Count; index++)
            {
                LabelItem label = (LabelItem)labels[index];
                string text = TextFormatter2.Format(chart.GetCulture(), label.GetValue(), label.GetNumberFormat(), label.IsSourceLinked());
                Size size = TextMeasurer2.MeasureText(context, text, 0, font, maxSize, TextAlignment.Center, TextAlignment.Center);
                if (size.Width > headerSize.Width)
                {
                    headerSize.Width = size.Width;
                }
                if (size.Height > headerSize.Height)
                {
                    headerSize.Height = size.Height;
                }
            }
        }
        else
        {
            // With no category labels, the header height comes from measuring a resolved sample
            // string.
            headerSize = TextMeasurer2.MeasureText(context, RecordTableEnumerator.ResolveString("", 18), 0, font, maxSize, TextAlignment.Center, TextAlignment.Center);
        }

        height += headerSize.Height;
        table.SetHeaderHeight(height);
        int levelsHeight = 0;
        if (levels != null && levels.Length > 0 && labels.Count > 0)
        {
            // Adds one labelOffset gap per level, matching the spacing DrawCategoryLevels puts
            // between levels.
            height += labelOffset * levels.Length;
            for (int level = 0; level < levels.Length; level++)
            {
                IList levelLabels = levels[level];
                Size levelSize = MeasureColumnGroup(context, levelLabels, 0, table, maxSize);
                levelsHeight += levelSize.Height;
            }
        }

        height += levelsHeight;
        return height;
    }
}

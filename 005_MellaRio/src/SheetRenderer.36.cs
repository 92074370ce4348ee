/*
 * Draws a chart's data table: a header row of category names, and one row per legend entry holding
 * an optional key symbol, the entry name and one formatted value per point. Drawing depends on
 * measurements stored earlier on shared objects. MeasureTable stores each entry's row size in
 * entry.Extent, and GetTableHeight stores the header height through table.Angle, so both should
 * run before RenderTable. RenderTable does all the drawing; RenderItem draws the key symbols and
 * DrawSeriesRows and DrawGridLines draw the value rows. MeasureItems supplies the tallest and
 * widest text of a row to both layout and drawing.
 */
using System.Collections;
using System.Drawing;
using System.Drawing.Text;

internal struct SheetRenderer {
    internal static void RenderTable(RenderContext2 g, TextLabel2 table, bool expand) {
        // Nothing is drawn when the context is not marked or its owner is hidden; these exits come
        // before the text hint is touched, so nothing needs restoring.
        if (!table.Context().IsMarked()) {
            return;
        }
        if (table.Context().GetOwner().IsHidden()) {
            return;
        }
        SeriesSource source = table.Context();
        // The current hint is kept so that the anti-alias switch below can be undone at the end of
        // the method.
        TextRenderingHint prevHint = source.GetCanvas().GetTextRenderingHint();
        if (source.GetPlotArea().GetFormat().UseAntiAlias()) {
            source.GetCanvas().SetTextRenderingHint(TextRenderingHint.AntiAlias);
        }
        // Data is prepared before the axis direction, category count and series values are read
        // below.
        source.PrepareData();
        bool isReverse = source.GetAxis().IsReversed();
        int x = table.bounds.X;
        int y = table.bounds.Y;
        int width = table.bounds.Width;
        Size legendSpace = table.Size();
        // The outer table box is the legend rows' height plus the header margin above them.
        int height = legendSpace.Height + table.Margin();
        AxisLabelLayout.MeasureRowSize(g, table.Context().GetLayout());
        ArrayList keys = table.Layout().GetLabels(true, expand);
        Rectangle plotTableRectangle = new Rectangle(x, y, width, height);
        // The legend area reaches legendSpace.Width to the left of the plot so the key and name
        // column sits beside the value columns, and it starts below the header margin.
        Rectangle r = new Rectangle(x - legendSpace.Width, y + table.Margin(), width + legendSpace.Width, legendSpace.Height);
        if (table.Selectable()) {
            LineDrawer.DrawRectangle(g, plotTableRectangle, table.Stroke());
            LineDrawer.DrawRectangle(g, r, table.Stroke());
        }
        if (table.GetLabel()) {
            float offsetY = r.Top;
            // Separators go only between rows, so the last row gets none; each one moves down by
            // that row's stored Extent height.
            for (int idx = 0; idx < keys.Count - 1; idx++) {
                SeriesEntry entry = ((DataLabel)keys[idx]).GetEntry();
                offsetY += entry.Extent.Height;
                LineDrawer.DrawLine(g, r.Left, offsetY, r.Right, offsetY, table.Stroke());
            }
        }
        int categories = source.GetData().CategoryCount();
        Font font = table.Font();
        Brush brush = new SolidBrush(table.Color());
        try {
            // Each category gets an equal column; a width of 300 with 4 categories gives a step of
            // 75.
            float step = (float)width / (float)categories;
            for (int col = 0; col < categories; col++) {
                if (table.Wrap()) {
                    float lineX = x + step * col;
                    float lineTop = plotTableRectangle.Top;
                    // When Wrap is set, a vertical divider is drawn at each column's left edge,
                    // down through the header height that GetTableHeight stored in Angle.
                    LineDrawer.DrawLine(g, lineX, lineTop, lineX, lineTop + table.Angle(), table.Stroke());
                }
                // On a reversed axis the columns are filled from the last category; with 4
                // categories, column 0 shows index 3.
                int index = isReverse ? categories - col - 1 : col;
                string text;
                // If the category count reports more columns than the category list holds, the
                // extra columns get empty text.
                if (index > source.GetData().Categories().Count - 1) {
                    text = "";
                } else {
                    text = ((CellValue4)source.GetData().Categories()[index]).GetValue().ToString();
                }
                // Header text is inset from the top by MeasureWidth, and its height is the stored
                // header height minus that inset.
                RectangleF rect = new RectangleF(x + col * step, (float)(y + table.MeasureWidth()), step, (float)(table.Angle() - table.MeasureWidth()));
                StringFormat format = new StringFormat(StringFormat.GenericTypographic);
                format.LineAlignment = StringAlignment.Near;
                format.Alignment = StringAlignment.Center;
                g.DrawString(text, font, brush, rect, format);
            }

            ArrayList[] series = source.GetData().SeriesValues();
            // Value rows are drawn only when there is at least one series and at least one
            // category.
            if (series != null && series.Length > 0 && source.GetData().Categories().Count > 0) {
                ChartAxis axis = source.GetAxis();
                float labelWidth = table.MeasureWidth();
                CellValue4 first = (CellValue4)series[0][0];
                string firstText = NumberFormatter3.Format(source.GetWorkbook(), first.GetValue(), first.GetFormat(), first.GetOption());
                TextMeasurer2.MeasureText(axis.GetFormat().GetRenderContext(), firstText, 0, font, new Size(width, table.Margin()), LabelAlignment.Center, LabelAlignment.Center);
                // A reversed axis starts at the right edge because DrawSeriesRows then moves
                // leftward cell by cell.
                float start = isReverse ? plotTableRectangle.Right : plotTableRectangle.Left;
                DrawSeriesRows(g, series, start, r.Top, labelWidth, false, axis, (double)step, table, LabelAlignment.Center, y, plotTableRectangle, false);
            }

            float rowTop = r.Top;
            for (int row = 0; row < keys.Count; row++) {
                SeriesEntry entry = ((DataLabel)keys[row]).GetEntry();
                // The name origin is inset from the row's corner by MeasureHeight horizontally and
                // by MeasureWidth vertically, matching the padding MeasureTable added.
                PointF point = new PointF((float)(r.Left + table.MeasureHeight()), rowTop + table.MeasureWidth());
                float keyWidth = entry.Extent.Width;
                float keyHeight = entry.Extent.Height;
                if (table.Visible()) {
                    // The key box sits MeasureSpacing in from the left, is Padding wide and Scale
                    // tall; the name is then shifted right and narrowed by the same amount so that
                    // it keeps within the row's Extent.
                    RectangleF keyRect = new RectangleF((float)(r.Left + table.MeasureSpacing()), rowTop + table.MeasureWidth(), (float)table.Padding(), table.Scale());
                    RenderItem(g, table, keyRect, entry);
                    point.X += table.MeasureSpacing() + table.Padding();
                    keyWidth -= table.MeasureSpacing() + table.Padding();
                }
                RectangleF nameRect = new RectangleF(point.X, point.Y, keyWidth, keyHeight);
                StringFormat nameFormat = new StringFormat(StringFormat.GenericTypographic);
                g.DrawString(entry.GetName(), font, brush, nameRect, nameFormat);

                for (int pt = 0; pt < entry.GetPoints().Count; pt++) {
                    // Dividers go between value cells only, so none is drawn after the last point.
                    if (table.Wrap() && pt < entry.GetPoints().Count - 1) {
                        float lineX = x + (pt + 1) * step;
                        LineDrawer.DrawLine(g, lineX, rowTop, lineX, rowTop + entry.Extent.Height, table.Stroke());
                    }
                    // The drawing position stays at column pt while the data index is mirrored, so
                    // a reversed axis shows the points right to left.
                    int pointIndex = isReverse ? entry.GetPoints().Count - pt - 1 : pt;
                    ChartElement2 element = entry.GetPoints().GetAt(pointIndex);
                    // Points that are marked keep their cell but get no value text.
                    if (!element.IsMarked()) {
                        string numberFormat = element.GetAxisInfoExplicit();
                        bool locked = element.GetLocked();
                        string value = NumberFormatter3.Format(source.GetWorkbook(), element.GetRawValue(), numberFormat, locked);
                        RectangleF valueRect = new RectangleF(x + pt * step, rowTop + table.MeasureWidth(), step, (float)(entry.Extent.Height - 2 * table.MeasureWidth()));
                        StringFormat valueFormat = new StringFormat(StringFormat.GenericTypographic);
                        valueFormat.Alignment = StringAlignment.Center;
                        valueFormat.LineAlignment = StringAlignment.Near;
                        g.DrawString(value, font, brush, valueRect, valueFormat);
                    }
                }
                // Rows stack by the Extent heights that MeasureTable stored, the same heights the
                // separators above used.
                rowTop += entry.Extent.Height;
            }
        } finally {
            // The brush is disposed even if drawing throws; the text hint is restored only on
            // normal exit.
            if (brush != null) {
                brush.Dispose();
            }
        }
        if (source.GetPlotArea().GetFormat().UseAntiAlias()) {
            source.GetCanvas().SetTextRenderingHint(prevHint);
        }
    }

    /// <summary>
    /// Draws one legend key into rect in one of three styles. A square is used for Text2 and Fill
    /// entries, a full-width box for any other entry that is not a line, and a line with an
    /// optional marker for line entries.
    /// </summary>
    internal static void RenderItem(RenderContext2 g, TextLabel2 table, RectangleF rect, SeriesEntry entry) {
        if (entry.GetKind() == TokenKind.Text2 || entry.GetKind() == TokenKind.Fill) {
            float side = table.ComputeHeight();
            // The square's side is ComputeHeight, and it is centered vertically at the left of
            // rect.
            RectangleF keyRect = new RectangleF(rect.X, rect.Y + (rect.Height - side) / 2f, side, side);
            Brush brush = BrushFactory.CreateBrush(entry.GetFill(), keyRect);
            try {
                g.FillRectangle(brush, keyRect);
            } finally {
                if (brush != null) {
                    brush.Dispose();
                }
            }
            Pen pen = LineDrawer.CreatePen(entry.GetBorder());
            try {
                g.DrawRectangle(pen, keyRect);
            } finally {
                if (pen != null) {
                    pen.Dispose();
                }
            }
            return;
        }
        if (!entry.IsLine()) {
            float boxWidth = rect.Width;
            float boxHeight = table.ComputeHeight();
            // The box spans rect's full width and is ComputeHeight tall, centered on rect's
            // vertical middle.
            RectangleF box = new RectangleF(rect.X, rect.Y + rect.Height / 2f - boxHeight / 2f, boxWidth, boxHeight);
            BrushFactory.FillRectangle(g, box, entry.GetFill());
            LineDrawer.DrawRectangle(g, box, entry.GetBorder());
            return;
        }
        // The line runs horizontally through the middle of rect and is drawn only when the border
        // is visible, but the marker is still considered.
        if (entry.GetBorder().IsVisible()) {
            LineDrawer.DrawLine(g, rect.X, rect.Y + rect.Height / 2f, rect.X + rect.Width, rect.Y + rect.Height / 2f, entry.GetBorder());
        }
        if (entry.GetMarker().GetStyle() == Alignment5.None) {
            return;
        }
        float centerX = rect.X + rect.Width / 2f;
        float centerY = rect.Y + rect.Height / 2f;
        float markerSize;
        if (entry.GetMarker().GetSize() == 0) {
            // A marker size of 0 means the marker is sized from the row height alone.
            markerSize = rect.Height * AxisLabelLayout.ScaleFactor;
        } else {
            // The font size is scaled by 72 over the context DPI and truncated to an integer
            // before it is compared.
            int fontSize = (int)(entry.GetFont().GetSize() * 72 / g.GetDpi());
            // When that scaled size fits within the scaled row height, the marker keeps its own
            // configured size.
            if (fontSize <= rect.Height * AxisLabelLayout.ScaleFactor) {
                markerSize = entry.GetMarker().GetSize();
            } else {
                // Otherwise the base size grows by the ratio of the font size to the style's
                // default size, capped at 1; for example, a font size of 15 against a default of
                // 10 reaches the cap and doubles the base. The result is then converted back by
                // DPI over 72 and rounded to the nearest whole number.
                float ratio = fontSize / entry.GetParent().GetStyle().GetDefaultSize();
                if (ratio > 1f) {
                    ratio = 1f;
                }
                markerSize = rect.Height * AxisLabelLayout.ScaleFactor * (1f + ratio);
                markerSize = (int)(markerSize * g.GetDpi() / 72f + 0.5);
            }
        }
        AxisLabelLayout.DrawMarker(g, centerX, centerY, entry.GetMarker(), markerSize, true);
    }

    /// <summary>
    /// Draws the series value rows, starting at top and moving up, or down when downward is set, by
    /// spacing plus the row's tallest text. Within a row, each cell covers span times step
    /// horizontally and its text is centered in that span.
    /// </summary>
    private static void DrawSeriesRows(RenderContext2 g, ArrayList[] series, float start, float top, float spacing, bool downward, ChartAxis axis, double step, TextLabel2 table, LabelAlignment alignment, float lineTop, Rectangle clip, bool reserved) {
        SeriesSource source = table.Context();
        int rotation = 0;
        float offsetY = top;
        SizeF maxSize = new SizeF((float)step, clip.Height / 2f);
        for (int idx = 0; idx < series.Length; idx++) {
            IList row = series[idx];
            // The widest and tallest texts in the row set one shared text box, so every cell in
            // the row is aligned alike.
            Size textSize = MeasureItems(g, row, rotation, table, maxSize);
            float pos = start;
            for (int n = 0; n < row.Count; n++) {
                CellValue4 cell = (CellValue4)row[n];
                string text = NumberFormatter3.Format(source.GetWorkbook(), cell.GetValue(), cell.GetFormat(), cell.GetOption());
                int span = ValueFormatter.GetSpan(cell);
                float cellWidth = (float)(span * step);
                float textX;
                if (axis.IsReversed()) {
                    textX = pos - cellWidth / 2f - textSize.Width / 2;
                } else {
                    // For example, pos 10, span 2 and step 50 give a cell width of 100 and a
                    // centre of 60; a text width of 30 then starts at 45. On a reversed axis the
                    // centre is measured leftward from pos instead.
                    textX = pos + cellWidth / 2f - textSize.Width / 2;
                }
                // When the rows go upward, text sits above offsetY; when they go downward, it sits
                // below it.
                float textY = downward ? offsetY : offsetY - textSize.Height;
                RectangleF rect = new RectangleF(textX, textY, (float)textSize.Width, (float)textSize.Height);
                ValueFormatter.DrawText(g, Rectangle.Round(rect), text, rotation, table.Font(), table.Color(), LabelAlignment.Center, alignment);
                if (axis.GetFormat().GetGridLines().IsVisible()) {
                    // With grid lines visible, each cell's starting edge gets a vertical line from
                    // lineTop down to the current row.
                    LineDrawer.DrawLine(g, pos, lineTop, pos, offsetY, table.Stroke());
                }
                if (axis.GetFormat().GetGridLines().IsVisible() && cell.GetChildren() != null) {
                    // Child divisions reach past this row by the row spacing plus the text height,
                    // in the row's direction.
                    float bottom = downward ? offsetY + (spacing + textSize.Height) : offsetY - (spacing + textSize.Height);
                    DrawGridLines(g, cell.GetChildren(), pos, lineTop, bottom, downward, axis, step);
                }
                if (axis.IsReversed()) {
                    pos -= cellWidth;
                } else {
                    pos += cellWidth;
                }
            }
            // After the loop, pos lies at the far edge of the last cell, and that closing edge
            // gets its own grid line.
            if (axis.GetFormat().GetGridLines().IsVisible()) {
                LineDrawer.DrawLine(g, pos, lineTop, pos, offsetY, table.Stroke());
            }
            if (downward) {
                offsetY += spacing + textSize.Height;
            } else {
                offsetY -= spacing + textSize.Height;
            }
        }
    }

    /// <summary>
    /// Returns the largest width and the largest height over all formatted items, taken
    /// independently, so the two may come from different items; an empty list gives 0 by 0.
    /// </summary>
    internal static Size MeasureItems(RenderContext2 g, IList items, int rotation, TextLabel2 table, SizeF maxSize) {
        int maxWidth = 0;
        int maxHeight = 0;
        for (int idx = 0; idx < items.Count; idx++) {
            CellValue4 cell = (CellValue4)items[idx];
            string text = NumberFormatter3.Format(table.Context().GetWorkbook(), cell.GetValue(), cell.GetFormat(), cell.GetOption());
            Size size = TextMeasurer2.MeasureText(g, text, rotation, table.Font(), maxSize, LabelAlignment.Center, LabelAlignment.Center);
            if (size.Width > maxWidth) {
                maxWidth = size.Width;
            }
            if (size.Height > maxHeight) {
                maxHeight = size.Height;
            }
        }
        return new Size(maxWidth, maxHeight);
    }

    /// <summary>
    /// Draws a divider at the far edge of each child cell. The position advances before each line
    /// is drawn, so start itself gets no line; spans of 1 and 1 with a step of 40 from 0 give lines
    /// at 40 and 80.
    /// </summary>
    private static void DrawGridLines(RenderContext2 g, IShapeCollection children, float start, float top, float bottom, bool downward, ChartAxis axis, double step) {
        float pos = start;
        for (int idx = 0; idx < children.Count; idx++) {
            CellValue4 cell = (CellValue4)(object)children.GetItem(idx);
            int span = ValueFormatter.GetSpan(cell);
            float cellWidth = (float)(span * step);
            if (axis.IsReversed()) {
                pos -= cellWidth;
            } else {
                pos += cellWidth;
            }
            LineDrawer.DrawLine(g, pos, top, pos, bottom, axis.GetFormat().GetLine().GetStroke());
        }
    }

    /// <summary>
    /// Sizes the legend column and stores each entry's rounded row size in entry.Extent for
    /// RenderTable. The result is the widest row by the sum of the row heights, or zero when the
    /// context is not marked.
    /// </summary>
    internal static Size MeasureTable(RenderContext2 g, TextLabel2 table, Rectangle bounds) {
        if (!table.Context().IsMarked()) {
            return new Size(0, 0);
        }
        // Names may take a third of the bounds in each direction; the division is done on
        // integers, so a width of 100 allows 33.
        SizeF maxSize = new SizeF((float)(bounds.Width / 3), (float)(bounds.Height / 3));
        int padding = table.Padding();
        if (table.Visible()) {
            // The key box's spacing and padding are taken out of the text width here and added
            // back to the row width below.
            maxSize.Width -= table.MeasureSpacing() + padding;
        }
        SizeF total = new SizeF(0f, 0f);
        ColumnCollection2 labels = table.Layout();
        for (int idx = 0; idx < labels.Count; idx++) {
            DataLabel label = labels.GetAt(idx);
            SeriesEntry entry = label.GetEntry();
            string name = entry.GetName();
            SizeF size = TextMeasurer2.MeasureString(g, name, table.Font(), maxSize);
            // Padding is added on both sides: twice MeasureHeight horizontally and twice
            // MeasureWidth vertically.
            size.Width += 2 * table.MeasureHeight();
            size.Height += 2 * table.MeasureWidth();
            if (table.Visible()) {
                size.Width += table.MeasureSpacing() + padding;
            }
            entry.Extent = new Size(ChartRenderer.RoundUp(size.Width), ChartRenderer.RoundUp(size.Height));
            if (total.Width < size.Width) {
                total.Width = size.Width;
            }
            // The total adds unrounded heights and is rounded once at the end, so it can differ
            // from the sum of the stored extents.
            total.Height += size.Height;
        }
        return new Size(ChartRenderer.RoundUp(total.Width), ChartRenderer.RoundUp(total.Height));
    }

    /// <summary>
    /// Computes the height of the header plus the value rows and stores the header height through
    /// table.Angle, which RenderTable uses for the header dividers and text box.
    /// </summary>
    internal static int GetTableHeight(RenderContext2 g, TextLabel2 table, Rectangle bounds) {
        Size lineSize = TextMeasurer2.MeasureSingleLine(g, "", table.Font());
        int height = 0;
        Font font = table.Font();
        SeriesSource source = table.Context();
        ArrayList categories = source.GetData().Categories();
        ArrayList[] series = source.GetData().SeriesValues();
        // Category text may be one column wide and up to half the bounds' height.
        float columnWidth = (float)bounds.Width / (float)categories.Count;
        SizeF maxSize = new SizeF(columnWidth, bounds.Height / 2f);
        Size header = new Size(0, 0);
        if (categories.Count > 0) {
            for (int idx = 0; idx < categories.Count; idx++) {
                CellValue4 cell = (CellValue4)categories[idx];
                string text = NumberFormatter3.Format(table.Context().GetWorkbook(), cell.GetValue(), cell.GetFormat(), cell.GetOption());
                Size size = TextMeasurer2.MeasureText(g, text, 0, font, maxSize, LabelAlignment.Center, LabelAlignment.Center);
                if (size.Width > header.Width) {
                    header.Width = size.Width;
                }
                if (size.Height > header.Height) {
                    header.Height = size.Height;
                }
            }
        } else {
            // Without categories, the header is sized from empty text.
            header = TextMeasurer2.MeasureText(g, "", 0, font, maxSize, LabelAlignment.Center, LabelAlignment.Center);
        }
        // The header is capped at two text lines; for example, a 30-pixel header with 12-pixel
        // lines becomes 24.
        if (header.Height > lineSize.Height * 2) {
            header.Height = lineSize.Height * 2;
        }
        // The stored header height includes MeasureWidth above and below, so 24 with a
        // MeasureWidth of 3 stores 30.
        table.Angle(header.Height + table.MeasureWidth() * 2);
        height += table.Angle();
        int rowsHeight = 0;
        if (series != null && series.Length > 0 && categories.Count > 0) {
            // Each series row adds MeasureWidth plus its tallest text; two rows of 12 and 14 after
            // a header of 30, with a MeasureWidth of 3, give 30 + 6 + 26 = 62.
            height += table.MeasureWidth() * series.Length;
            for (int idx = 0; idx < series.Length; idx++) {
                IList row = series[idx];
                Size rowSize = MeasureItems(g, row, 0, table, maxSize);
                rowsHeight += rowSize.Height;
            }
        }
        height += rowsHeight;
        return height;
    }
}

/*
 * Sets the width of each column in a block of rows and columns to fit the text of its cells, then
 * marks those columns as custom width. The public RenderSheetRegion raises the render state's
 * IsAutoFitting flag, runs the private overload and lowers the flag again. The overload walks the
 * rows and cells in range and fills two tables keyed by column index: columnWidths, for measured
 * widths, and columnLines, for text grouped by font. Filter headers and rotated cells go through
 * MeasureCellText at once, while other text is grouped by AddTextLine and measured later by
 * MeasureLineWidth. Each column's largest nonzero width is written back to the sheet.
 */
using System;
using System.Collections;
using System.Drawing;

internal class SheetRenderer
{
    public SheetRenderer()
    {
    }

    /// <summary>
    /// Builds a Graphics object over a 100 by 2000 pixel bitmap, used as the drawing surface passed
    /// down to the measuring methods.
    /// </summary>
    private static Graphics CreateGraphics()
    {
        Bitmap bitmap = new Bitmap(100, 2000);
        try
        {
            return Graphics.FromImage(bitmap);
        }
        finally
        {
            bitmap.Dispose();
        }
    }

    internal static void RenderSheetRegion(Workbook2 sheet, int firstRow, int lastRow, int firstColumn, int lastColumn, CellFormat4 options)
    {
        Graphics graphics = CreateGraphics();
        try
        {
            // The flag stays raised for the whole measuring pass and is cleared after the private
            // overload returns.
            sheet.ParentWorkbook().GetFontSettings().GetRenderState().IsAutoFitting = true;
            RenderSheetRegion(graphics, sheet, firstRow, lastRow, firstColumn, lastColumn, options);
            sheet.ParentWorkbook().GetFontSettings().GetRenderState().IsAutoFitting = false;
        }
        finally
        {
            graphics.Dispose();
        }
    }

    /// <summary>
    /// Returns a pixel width for one cell's text in the cell's font. Without a font it uses size
    /// 10, regular style and a fallback name. Horizontal text sums the per-character widths and
    /// adds a margin of four average-digit widths plus one. Rotation 90 or -90 returns only the
    /// height of a measured sample string. Other angles project the width and height onto the
    /// horizontal.
    /// </summary>
    private static int MeasureCellText(Graphics graphics, CellFormat7 format, string text, int padding, RectangleF bounds)
    {
        FontStyle fontStyle = FontStyle.Regular;  // font_style
        int fontSize = 10;
        string fontName = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8);
        if (format.GetFont() != null)
        {
            FontInfo2 font = format.GetFont();
            if (font.IsBold())
            {
                fontStyle |= FontStyle.Bold;
            }
            if (font.IsItalic())
            {
                fontStyle |= FontStyle.Italic;
            }
            if (font.IsStrikeout())
            {
                fontStyle |= FontStyle.Strikeout;
            }
            if (font.GetUnderline() != 0)
            {
                fontStyle |= FontStyle.Underline;
            }
            // The font name is mapped through the workbook's font settings before lookup, unlike
            // in AddTextLine.
            fontName = format.GetWorkbook().GetFontSettings().MapFontName(font.GetName());
            fontSize = font.GetSize();
        }
        FontFamilyInfo family = FontFactory.GetFontFamily(fontName, fontStyle, false);
        int charWidth = MeasureTextLength(fontName, fontSize, fontStyle);
        int width = 0;
        // Rotation 0 and 255 are both handled as unrotated text.
        if (format.GetRotation() == 0 || format.GetRotation() == 255)
        {
            for (int i = 0; i < text.Length; i++)
            {
                width += (int)family.GetCharWidth(text[i], (float)fontSize);
            }
            // Example: character widths summing to 50 with charWidth 2 give 50 + 8 + 1 = 59.
            return width + charWidth * 4 + 1;
        }
        // Math.Abs makes -90 take the same branch as 90, and gives the same result for a negative
        // angle as for a positive one.
        int rotation = Math.Abs(format.GetRotation());  // txo_rotation
        if (rotation == 90)
        {
            Size size = FontFamilyInfo.MeasureString(fontName, fontSize, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), fontStyle);
            width = size.Height;
            return width;
        }
        int originalWidth = width;
        Size stringSize = FontFamilyInfo.MeasureString(fontName, fontSize, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), fontStyle);
        int stringHeight = stringSize.Height;  // str_height
        double radAngle = Math.PI * Math.Abs(format.GetRotation()) / 180d;  // radangle
        // originalWidth is still 0 on this path, so the result comes from the height term. Adding
        // 6.5 before the int cast rounds it. Example: height 15 at 45 degrees gives 15 × 0.7071 +
        // 6.5 ≈ 17.1, which becomes 17.
        width = (int)(originalWidth * Math.Cos(radAngle) + stringHeight * Math.Sin(radAngle) + 6.5);
        return width + charWidth * 4 + 1;
    }

    /// <summary>
    /// Returns about a quarter of the average width of the digits 0 to 9, rounded up, in the given
    /// font. The callers multiply it by four to get a margin.
    /// </summary>
    public static int MeasureTextLength(string fontName, int fontSize, FontStyle fontStyle)
    {
        int verticalResolution = 96;  // vert_res
        // Converts points to a pixel size at 96 dpi with rounding. Example: size 10 gives (19200 +
        // 720) / 1440 = 13.
        int pixelSize = (fontSize * 20 * verticalResolution + 720) / 1440;
        // Two's complement negation turns the size negative. Only its absolute value is used
        // afterwards.
        pixelSize = ~pixelSize + 1;
        int[] digitWidths = new int[10];  // cw
        FontFamilyInfo family = FontFactory.GetFontFamily(fontName, fontStyle, false);
        for (int ch = '0'; ch <= '9'; ch++)
        {
            GlyphInfo glyph = family.GetGlyph(Math.Abs(pixelSize), (char)ch, fontSize);
            digitWidths[ch - '0'] = glyph.Width;
        }
        int totalWidth = 0;
        for (int i = 0; i < digitWidths.Length; i++)
        {
            totalWidth += digitWidths[i];
        }
        // Both divisions round up. Example: digit widths summing to 70 give an average of (79) /
        // 10 = 7, then (7 + 3) / 4 = 2.
        int averageWidth = (totalWidth + 9) / 10;
        return (averageWidth + 3) / 4;
    }

    /// <summary>
    /// Returns the widest entry in one font group. Each entry is measured as four average-digit
    /// widths plus one, plus the sum of its character widths. An empty group returns 0.
    /// </summary>
    private static int MeasureLineWidth(TextLine line, int padding, RectangleF bounds)
    {
        int maxWidth = 0;  // maxwidth
        for (int i = 0; i < line.Texts.Count; i++)
        {
            string textValue = (string)line.Texts[i];  // text_value
            FontFamilyInfo family = FontFactory.GetFontFamily(line.FontName, line.Style, false);
            int charWidth = MeasureTextLength(line.FontName, line.FontSize, line.Style);
            int width = charWidth * 4 + 1;
            for (int j = 0; j < textValue.Length; j++)
            {
                width += (int)family.GetCharWidth(textValue[j], (float)line.FontSize);
            }
            if (width > maxWidth)
            {
                maxWidth = width;
            }
        }
        return maxWidth;
    }

    /// <summary>
    /// A cell counts as a header if it lies in the top row of the first auto filter's range and
    /// within that range's columns. A cell that misses that range is still checked against the
    /// filter tables.
    /// </summary>
    private static bool IsFilterHeader(Workbook2 sheet, int row, int column)
    {
        CellRange4 filterRange;
        if (sheet.AutoFilters().GetFilterCount() > 0)
        {
            filterRange = sheet.AutoFilters().GetFilter().GetRange();
            if (row == filterRange.FirstRow && column >= filterRange.FirstColumn && column <= filterRange.LastColumn)
            {
                return true;
            }
        }
        if (sheet.AutoFilters().Tables().Count > 0)
        {
            return sheet.AutoFilters().Tables().IsHeaderCell(row, column);
        }
        return false;
    }

    private static void RenderSheetRegion(Graphics graphics, Workbook2 sheet, int firstRow, int lastRow, int firstColumn, int lastColumn, CellFormat4 options)
    {
        // The padding value is passed to the measuring methods, but the widths they return do not
        // depend on it.
        int padding = sheet.ParentWorkbook().GetLeftPadding() + sheet.ParentWorkbook().GetRightPadding() + 2;
        CellFormat7 defaultFormat = sheet.ParentWorkbook().GetDefaultFormat();
        // A column enters skippedColumns only when options is given, SkipHidden is on and the
        // column is hidden.
        Hashtable skippedColumns = new Hashtable();
        if (options != null)
        {
            for (int i = 0; i < sheet.Columns().Count; i++)
            {
                LayoutItem column = sheet.Columns().GetByPosition(i);
                if (column.GetIndex() < firstColumn || column.GetIndex() > lastColumn)
                {
                    continue;
                }
                if (!options.SkipHidden() || !column.IsHidden())
                {
                    continue;
                }
                skippedColumns[column.GetIndex()] = true;
            }
        }
        Hashtable columnWidths = new Hashtable();
        Hashtable columnLines = new Hashtable();
        // Default bounding box
        RectangleF bounds = new RectangleF(0f, 0f, 1800f, 100f);
        CellBlock2 rows = sheet.Rows();
        // The break at lastRow assumes the rows come in ascending RowIndex order. The column break
        // below likewise assumes cells are sorted by column.
        for (int rowIndex = 0; rowIndex < rows.Count; rowIndex++)
        {
            CellCursor row = rows.GetAt(rowIndex);
            if (row.RowIndex < firstRow)
            {
                continue;
            }
            if (row.RowIndex > lastRow)
            {
                break;
            }
            ArrayList cells = row.GetCells();
            for (int cellIndex = 0; cellIndex < cells.Count; cellIndex++)
            {
                Cell3 cell = (Cell3)cells[cellIndex];
                if (cell.Column2() < firstColumn)
                {
                    continue;
                }
                if (cell.Column2() > lastColumn)
                {
                    break;
                }
                if (skippedColumns[cell.Column2()] != null)
                {
                    continue;
                }
                // Cells inside a merge that spans several columns are left out, so they never
                // widen a single column.
                if (IsInMergedRange(sheet, cell.Row2(), cell.Column2()))
                {
                    continue;
                }
                // The zero entry is created before the empty-text check. Every column that later
                // appears in columnLines therefore has a width entry to compare against, and
                // columns with no text stay at 0 and are skipped at the end.
                if (columnWidths[cell.Column2()] == null)
                {
                    columnWidths[cell.Column2()] = 0;
                }
                string text = cell.FormatInteger(1, false);
                if (text == null || text == "")
                {
                    continue;
                }
                CellFormat7 format = cell.ResolveCell(defaultFormat);
                if (IsFilterHeader(sheet, cell.Row2(), cell.Column2()))
                {
                    int headerWidth = MeasureCellText(graphics, format, text, padding, bounds);
                    // Filter header cells get 20 extra pixels on top of their text width.
                    headerWidth += 20;
                    if ((int)columnWidths[cell.Column2()] < headerWidth)
                    {
                        columnWidths[cell.Column2()] = headerWidth;
                    }
                    continue;
                }
                if (format.GetRotation() != 0 && format.GetRotation() != 255)
                {
                    int rotatedWidth = MeasureCellText(graphics, format, text, padding, bounds);
                    if ((int)columnWidths[cell.Column2()] < rotatedWidth)
                    {
                        columnWidths[cell.Column2()] = rotatedWidth;
                    }
                    continue;
                }
                ArrayList lines = (ArrayList)columnLines[cell.Column2()];
                if (lines == null)
                {
                    lines = new ArrayList();
                    columnLines[cell.Column2()] = lines;
                }
                // Centered text can spill into a centered neighbour. The format of the next cell
                // is found first: an adjacent blank cell uses its own format. When there is a gap,
                // the row style is used, then the next column's style when the row style is
                // negative or 15, then the default format. If that format is also centered, the
                // cell's text is not counted for this column.
                if (format.GetKind() == ValueKind3.Center && cellIndex != row.GetCellCount() - 1)
                {
                    Cell3 nextCell = row.GetCellAt(cellIndex + 1);
                    CellFormat7 nextFormat = null;
                    if (nextCell.Column2() == cell.Column2() + 1)
                    {
                        if (nextCell.IsBlank())
                        {
                            nextFormat = nextCell.ResolveCell(defaultFormat);
                        }
                    }
                    else
                    {
                        int styleIndex = row.GetStyleIndex();
                        if (styleIndex < 0 || styleIndex == 15)
                        {
                            LayoutItem nextColumn = sheet.Columns().GetByIndex(cell.Column2() + 1);
                            if (nextColumn != null)
                            {
                                styleIndex = nextColumn.GetStyleIndex();
                            }
                        }
                        if (styleIndex < 0 || styleIndex == 15)
                        {
                            nextFormat = defaultFormat;
                        }
                        else
                        {
                            nextFormat = sheet.ParentWorkbook().GetFormats().GetFormat(styleIndex);
                        }
                    }
                    // A nonblank adjacent neighbour leaves nextFormat null, so the text is
                    // counted.
                    if (nextFormat != null && nextFormat.GetKind() == ValueKind3.Center)
                    {
                        continue;
                    }
                }
                AddTextLine(lines, format, text);
            }
        }
        IDictionaryEnumerator lineEnumerator = columnLines.GetEnumerator();
        while (lineEnumerator.MoveNext())
        {
            ArrayList lines = (ArrayList)lineEnumerator.Value;
            int column = (int)lineEnumerator.Key;
            int maxWidth = 0;
            for (int i = 0; i < lines.Count; i++)
            {
                TextLine line = (TextLine)lines[i];
                int lineWidth = MeasureLineWidth(line, padding, bounds);
                if (maxWidth < lineWidth)
                {
                    maxWidth = lineWidth;
                }
            }
            // The widest group decides the column's width unless a header or rotated cell already
            // gave a larger value.
            if (maxWidth > (int)columnWidths[column])
            {
                columnWidths[column] = maxWidth;
            }
        }
        IDictionaryEnumerator widthEnumerator = columnWidths.GetEnumerator();
        while (widthEnumerator.MoveNext())
        {
            int width = (int)widthEnumerator.Value;
            if (width == 0)
            {
                continue;
            }
            // Widths of 0 are skipped so that columns without measurable text keep their current
            // width.
            sheet.SetColumnWidth((int)widthEnumerator.Key, width);
            sheet.Columns().GetOrCreateColumn((int)widthEnumerator.Key).SetCustomWidth(true);
        }
    }

    /// <summary>
    /// Adds text to the font group matching its name, size and style, or starts a new group.
    /// Wrapped text contributes only its longest line; on a tie the earlier line wins. Each group
    /// keeps at most 10 distinct texts, sorted longest first. Example: lengths [8, 5] plus a new
    /// length-6 text give [8, 6, 5].
    /// </summary>
    private static void AddTextLine(ArrayList lines, CellFormat7 format, string text)
    {
        FontStyle fontStyle = FontStyle.Regular;
        // The default size is 10, as in MeasureCellText.
        int fontSize = 13 - 3;
        string fontName = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13);
        if (format.GetFont() != null)
        {
            FontInfo2 font = format.GetFont();
            if (font.IsBold())
            {
                fontStyle |= FontStyle.Bold;
            }
            if (font.IsItalic())
            {
                fontStyle |= FontStyle.Italic;
            }
            if (font.IsStrikeout())
            {
                fontStyle |= FontStyle.Strikeout;
            }
            if (font.GetUnderline() != 0)
            {
                fontStyle |= FontStyle.Underline;
            }
            fontName = font.GetName();
            fontSize = font.GetSize();
        }
        if (format.IsWrapText())
        {
            string[] parts = text.Split(new char[] { '\n' });
            if (parts.Length > 1)
            {
                text = parts[0] == null ? "" : parts[0];
                for (int i = 1; i < parts.Length; i++)
                {
                    if (parts[i] != null && parts[i].Length > text.Length)
                    {
                        text = parts[i];
                    }
                }
            }
        }
        for (int i = 0; i < lines.Count; i++)
        {
            TextLine line = (TextLine)lines[i];
            if (line.FontName != fontName || line.FontSize != fontSize || line.Style != fontStyle)
            {
                continue;
            }
            for (int n = 0; n < line.Texts.Count; n++)
            {
                string existing = (string)line.Texts[n];
                if (existing == text)
                {
                    return;
                }
                if (existing.Length < text.Length)
                {
                    // Inserting before the first shorter entry keeps the order. When the list
                    // passes 10, the shortest entry at index 10 is dropped.
                    line.Texts.Insert(n, text);
                    if (line.Texts.Count > 10)
                    {
                        line.Texts.RemoveAt(10);
                    }
                    return;
                }
            }
            // A text no longer than any existing entry is appended only while there is room,
            // otherwise it is discarded.
            if (line.Texts.Count < 10)
            {
                line.Texts.Add(text);
            }
            return;
        }
        TextLine newLine = new TextLine();
        newLine.FontName = fontName;
        newLine.FontSize = fontSize;
        newLine.Style = fontStyle;
        newLine.Texts.Add(text);
        lines.Add(newLine);
    }

    /// <summary>
    /// Only the first merged range that contains the cell is checked. It returns true when that
    /// range covers more than one column. A merge within a single column returns false, so the cell
    /// is still measured.
    /// </summary>
    private static bool IsInMergedRange(Workbook2 sheet, int row, int column)
    {
        CellRange4 mergedRange;
        for (int i = 0; i < sheet.MergedRanges().Count; i++)
        {
            mergedRange = sheet.MergedRanges().GetAt(i);
            if (mergedRange.FirstRow > row || mergedRange.LastRow < row)
            {
                continue;
            }
            if (mergedRange.FirstColumn > column || mergedRange.LastColumn < column)
            {
                continue;
            }
            return mergedRange.FirstColumn != mergedRange.LastColumn;
        }
        return false;
    }
}

/*
 * Computes best-fit widths for a block of sheet columns, using only the cells inside a row and
 * column range. RenderSection sets the workbook's IsMeasuring flag and calls AutoFitColumns, which
 * walks the rows and cells in range and skips preserved columns and cells merged across columns.
 * Filter-header cells and rotated cells are measured at once with MeasureCellWidth. Other cells
 * are grouped per column into TextRun lists by AddTextRun and measured later by MeasureTextRun.
 * The largest width per column wins, and each nonzero result is written through
 * SetColumnWidthBounded and the column is marked best fit.
 */
using System;
using System.Collections;
using System.Drawing;
using MellaRio.Core.Spreadsheet.Collections;

internal class SheetRenderer
{
    public SheetRenderer()
    {
    }

    private static Graphics CreateGraphics()
    {
        using (var bitmap = new Bitmap(100, 2000))
            return Graphics.FromImage(bitmap);
    }

    /// <summary>
    /// Fits columns firstColumn..lastColumn, taking only rows firstRow..lastRow into account. A
    /// null options value preserves no column widths.
    /// </summary>
    internal static void RenderSection(BlockTable table, int firstRow, int lastRow, int firstColumn, int lastColumn, AutoFitOptions options)
    {
        using (Graphics graphics = CreateGraphics())
        {
            table.Settings().Workbook().Options().IsMeasuring = true;
            AutoFitColumns(graphics, table, firstRow, lastRow, firstColumn, lastColumn, options);
            table.Settings().Workbook().Options().IsMeasuring = false;
        }
    }

    /// <summary>
    /// Returns a pixel width for one cell's text in its format's font. Unrotated text is the sum of
    /// per-character widths plus a margin of four digit units plus one. A rotation of exactly 90 or
    /// -90 returns only the height of a measured sample string. Other nonzero rotations use a sine
    /// and cosine projection and then add the same margin.
    /// </summary>
    private static int MeasureCellWidth(Graphics graphics, CellComment format, string text, int padding, RectangleF bounds)
    {
        // These defaults, regular style at size 10, apply when the format carries no font.
        FontStyle style = FontStyle.Regular;
        int fontSize = 10;
        string fontName = RecordTableEnumerator.DecodeText("", 15);
        if (format.Font() != null)
        {
            CellContent font = format.Font();
            if (font.IsBold())
            {
                style |= FontStyle.Bold;
            }
            if (font.IsItalic())
            {
                style |= FontStyle.Italic;
            }
            if (font.IsStrikeout())
            {
                style |= FontStyle.Strikeout;
            }
            if (font.Underline() != UnderlineStyle.None)
            {
                style |= FontStyle.Underline;
            }
            // The name is resolved through the workbook's GetFontName, whereas AddTextRun stores
            // font.FontName() as it is.
            fontName = format.Owner().Workbook().GetFontName(font.FontName());
            fontSize = font.FontSize();
        }
        MeasureProvider provider = MeasureProvider.GetProvider(fontName, style, false);
        int digitWidth = MeasureTextWidth(fontName, fontSize, style);
        int width = 0;
        int rotation = format.Rotation();
        // Both 0 and 255 take the unrotated path here, and AutoFitColumns applies the same test.
        if (rotation != 0 && rotation != 255)
        {
            if (Math.Abs(rotation) == 90)
            {
                Size size = FontHandle.MeasureText(fontName, fontSize, RecordTableEnumerator.DecodeText("", 15), style);
                width = size.Height;
                return width;
            }
            int textWidth = width;
            Size rotatedSize = FontHandle.MeasureText(fontName, fontSize, RecordTableEnumerator.DecodeText("", 15), style);
            int textHeight = rotatedSize.Height;
            // Converts degrees to radians. For example, rotation 45 and a height of 20 give
            // (int)(20 * 0.707 + 6.5) = 20 from the height term.
            double angle = Math.PI * Math.Abs(rotation) / 180d;
            width = (int)(textWidth * Math.Cos(angle) + textHeight * Math.Sin(angle) + 6.5);
            return width + digitWidth * 4 + 1;
        }
        for (int i = 0; i < text.Length; i++)
        {
            width += (int)provider.GetCharWidth(text[i], (float)fontSize);
        }
        return width + digitWidth * 4 + 1;
    }

    /// <summary>
    /// Returns a margin unit: the average width of the digits 0 to 9, rounded up, then divided by
    /// four and rounded up. Callers multiply it by four and add one.
    /// </summary>
    public static int MeasureTextWidth(string fontName, int fontSize, FontStyle style)
    {
        int dpi = 96;
        // Points are converted to twips (times 20) and then to pixels at 96 dpi, rounding to
        // nearest. Size 10 gives (19200 + 720) / 1440 = 13.
        int pixelHeight = (fontSize * 20 * dpi + 720) / 1440;
        pixelHeight = -pixelHeight;
        int[] digitWidths = new int[10];
        MeasureProvider provider = MeasureProvider.GetProvider(fontName, style, false);
        for (int digit = '0'; digit <= '9'; digit++)
        {
            GlyphMetrics metrics = provider.MeasureGlyph(Math.Abs(pixelHeight), (char)digit, fontSize);
            digitWidths[digit - '0'] = metrics.Width;
        }
        int total = 0;
        for (int i = 0; i < 10; i++)
        {
            total += digitWidths[i];
        }
        // For example, digit widths summing to 71 give (71 + 9) / 10 = 8, then (8 + 3) / 4 = 2, so
        // callers add 2 * 4 + 1 = 9 pixels.
        int average = (total + 9) / 10;
        return (average + 3) / 4;
    }

    /// <summary>
    /// Returns the widest line of a run, where each line is its per-character widths plus the
    /// digit-unit margin. A run with no lines gives 0. The provider and digit width depend only on
    /// the run's font, so every line uses the same values.
    /// </summary>
    private static int MeasureTextRun(TextRun run, int padding, RectangleF bounds)
    {
        int maxWidth = 0;
        for (int line = 0; line < run.Lines.Count; line++)
        {
            string text = (string)run.Lines[line];
            MeasureProvider provider = MeasureProvider.GetProvider(run.FontName, run.Style, false);
            int digitWidth = MeasureTextWidth(run.FontName, run.FontSize, run.Style);
            int width = digitWidth * 4 + 1;
            for (int i = 0; i < text.Length; i++)
            {
                width += (int)provider.GetCharWidth(text[i], (float)run.FontSize);
            }
            if (maxWidth < width)
            {
                maxWidth = width;
            }
        }
        return maxWidth;
    }

    /// <summary>
    /// True when the cell is on the first row of the range from Filter() and within its columns, or
    /// when a table in AutoFilters().Tables() reports it as a header cell.
    /// </summary>
    private static bool HasFilterButton(BlockTable table, int row, int column)
    {
        if (table.AutoFilters().FilterCount() > 0)
        {
            Bounds2 range = table.AutoFilters().Filter().Range();
            if (row == range.FirstRow && column >= range.FirstColumn && column <= range.LastColumn)
            {
                return true;
            }
        }
        if (table.AutoFilters().Tables().Count <= 0)
        {
            return false;
        }
        return table.AutoFilters().Tables().ContainsHeader(row, column);
    }

    /// <summary>
    /// Works in three passes. The first collects widths per column, the second merges in the widths
    /// of deferred text runs, and the third writes every nonzero width back to the sheet.
    /// </summary>
    private static void AutoFitColumns(Graphics graphics, BlockTable table, int firstRow, int lastRow, int firstColumn, int lastColumn, AutoFitOptions options)
    {
        int padding = table.Settings().LeftMargin() + table.Settings().RightMargin() + 2;
        CellComment defaultFormat = table.Settings().DefaultFormat();
        // Keys are column indexes that receive no width. The map is filled only when options is
        // given, PreserveCustomWidths is true and the column has a custom width.
        Hashtable skippedColumns = new Hashtable();
        if (options != null)
        {
            for (int i = 0; i < table.Cells().Count; i++)
            {
                Cursor columnInfo = table.Cells().ColumnAt(i);
                if (columnInfo.Index() < firstColumn || columnInfo.Index() > lastColumn)
                {
                    continue;
                }
                if (options.PreserveCustomWidths() && columnInfo.HasCustomWidth())
                {
                    skippedColumns[columnInfo.Index()] = true;
                }
            }
        }

        // The widths map holds column index to the widest pixel width so far. The wrappedRuns map
        // holds column index to an ArrayList of TextRun whose measurement is deferred.
        Hashtable widths = new Hashtable();
        Hashtable wrappedRuns = new Hashtable();
        RectangleF bounds = new RectangleF(0f, 0f, 1800f, 100f);
        RowList2 rows = table.Rows();
        for (int rowIndex = 0; rowIndex < rows.Count; rowIndex++)
        {
            Row2 row = rows.RowAt(rowIndex);
            if (row.Index < firstRow)
            {
                continue;
            }
            // The break assumes rows come in ascending Index order. The column break below assumes
            // the same order for cells.
            if (row.Index > lastRow)
            {
                break;
            }
            ArrayList cells = row.CellList();
            for (int cellIndex = 0; cellIndex < cells.Count; cellIndex++)
            {
                Cell2 cell = (Cell2)cells[cellIndex];
                if (cell.Column() < firstColumn)
                {
                    continue;
                }
                if (cell.Column() > lastColumn)
                {
                    break;
                }
                if (skippedColumns[cell.Column()] != null)
                {
                    continue;
                }
                if (IsMergedAcrossColumns(table, cell.Row(), cell.Column()))
                {
                    continue;
                }
                // Every in-range, non-skipped, unmerged column gets an entry of 0 before any text
                // check. That keeps the (int) casts on widths valid in the run pass. Columns that
                // stay at 0 are never written.
                if (widths[cell.Column()] == null)
                {
                    widths[cell.Column()] = 0;
                }
                string text = cell.GetText(1, false);
                if (text == null || text == "")
                {
                    continue;
                }
                CellComment format = cell.GetFormat(defaultFormat);
                if (HasFilterButton(table, cell.Row(), cell.Column()))
                {
                    int filterWidth = MeasureCellWidth(graphics, format, text, padding, bounds);
                    // Adds 20 pixels of room for the filter dropdown on header cells.
                    filterWidth += 20;
                    if ((int)widths[cell.Column()] < filterWidth)
                    {
                        widths[cell.Column()] = filterWidth;
                    }
                    continue;
                }
                if (format.Rotation() != 0 && format.Rotation() != 255)
                {
                    int rotatedWidth = MeasureCellWidth(graphics, format, text, padding, bounds);
                    if ((int)widths[cell.Column()] < rotatedWidth)
                    {
                        widths[cell.Column()] = rotatedWidth;
                    }
                    continue;
                }
                ArrayList runs = (ArrayList)wrappedRuns[cell.Column()];
                if (runs == null)
                {
                    runs = new ArrayList();
                    wrappedRuns[cell.Column()] = runs;
                }
                // A centered cell is not measured when its right neighbour is also centered. The
                // neighbour's format comes from the next cell if that cell is adjacent and has a
                // format. If the next cell is adjacent but has no format, nextFormat stays null
                // and the cell is measured.
                if (format.HorizontalAlignment() == CellAlignment.Center && cellIndex != row.CellCount() - 1)
                {
                    Cell2 nextCell = row.CellAt(cellIndex + 1);
                    CellComment nextFormat = null;
                    if (nextCell.Column() == cell.Column() + 1)
                    {
                        if (nextCell.HasFormat())
                        {
                            nextFormat = nextCell.GetFormat(defaultFormat);
                        }
                    }
                    else
                    {
                        // When there is a gap, the row's format index is used, then the next
                        // column's format index. Negative values and 15 are treated as no format,
                        // which falls back to defaultFormat.
                        int formatIndex = row.FormatIndex();
                        if (formatIndex < 0 || formatIndex == 15)
                        {
                            Cursor nextColumn = table.Cells().FindColumn(cell.Column() + 1);
                            if (nextColumn != null)
                            {
                                formatIndex = nextColumn.FormatIndex();
                            }
                        }
                        if (formatIndex < 0 || formatIndex == 15)
                        {
                            nextFormat = defaultFormat;
                        }
                        else
                        {
                            nextFormat = table.Settings().Formats().GetFormat(formatIndex);
                        }
                    }
                    if (nextFormat != null && nextFormat.HorizontalAlignment() == CellAlignment.Center)
                    {
                        continue;
                    }
                }
                AddTextRun(runs, format, text);
            }
        }

        // Each column's runs are measured here, and the result only raises the width found in the
        // first pass, never lowers it.
        IDictionaryEnumerator runEnumerator = wrappedRuns.GetEnumerator();
        while (runEnumerator.MoveNext())
        {
            ArrayList columnRuns = (ArrayList)runEnumerator.Value;
            int column = (int)runEnumerator.Key;
            int maxWidth = 0;
            for (int i = 0; i < columnRuns.Count; i++)
            {
                int runWidth = MeasureTextRun((TextRun)columnRuns[i], padding, bounds);
                if (maxWidth < runWidth)
                {
                    maxWidth = runWidth;
                }
            }
            if (maxWidth > (int)widths[column])
            {
                widths[column] = maxWidth;
            }
        }

        IDictionaryEnumerator widthEnumerator = widths.GetEnumerator();
        while (widthEnumerator.MoveNext())
        {
            int columnWidth = (int)widthEnumerator.Value;
            if (columnWidth == 0)
            {
                continue;
            }
            // The method name indicates the width is clamped by the table. After that the column
            // is flagged as best fit.
            table.SetColumnWidthBounded((int)widthEnumerator.Key, columnWidth);
            table.Cells().GetColumn((int)widthEnumerator.Key).SetBestFit(true);
        }
    }

    /// <summary>
    /// Files one cell's text under the run that matches its font name, size and style, creating a
    /// new run if none matches. Each run keeps at most 10 distinct strings, longest first by
    /// character count, so MeasureTextRun only measures those candidates.
    /// </summary>
    private static void AddTextRun(ArrayList runs, CellComment format, string text)
    {
        FontStyle style = FontStyle.Regular;
        int fontSize = 10;
        string fontName = RecordTableEnumerator.DecodeText("", 19);
        if (format.Font() != null)
        {
            CellContent font = format.Font();
            if (font.IsBold())
            {
                style |= FontStyle.Bold;
            }
            if (font.IsItalic())
            {
                style |= FontStyle.Italic;
            }
            if (font.IsStrikeout())
            {
                style |= FontStyle.Strikeout;
            }
            if (font.Underline() != UnderlineStyle.None)
            {
                style |= FontStyle.Underline;
            }
            fontName = font.FontName();
            fontSize = font.FontSize();
        }
        if (format.WrapText())
        {
            // Only the line with the most characters represents wrapped text. For example,
            // "ab\ncdef\ng" keeps "cdef".
            string[] lines = text.Split(new char[] { '\n' });
            if (lines.Length > 1)
            {
                text = lines[0] ?? "";
                for (int i = 1; i < lines.Length; i++)
                {
                    if (lines[i] != null && lines[i].Length > text.Length)
                    {
                        text = lines[i];
                    }
                }
            }
        }
        for (int i = 0; i < runs.Count; i++)
        {
            TextRun run = (TextRun)runs[i];
            // C# string != compares values, so runs match by exact font name, size and style.
            if (run.FontName != fontName || run.FontSize != fontSize || run.Style != style)
            {
                continue;
            }
            for (int n = 0; n < run.Lines.Count; n++)
            {
                string existing = (string)run.Lines[n];
                // Duplicate text leaves the run unchanged.
                if (existing == text)
                {
                    return;
                }
                // Inserts before the first shorter entry to keep descending length. For example,
                // lengths [12, 8] plus a 10-character text give [12, 10, 8].
                if (existing.Length < text.Length)
                {
                    run.Lines.Insert(n, text);
                    if (run.Lines.Count > 10)
                    {
                        // Once the run exceeds 10 entries, the shortest entry is dropped.
                        run.Lines.RemoveAt(10);
                    }
                    return;
                }
            }
            // A text no longer than every kept line is appended only while fewer than 10 lines are
            // held.
            if (run.Lines.Count < 10)
            {
                run.Lines.Add(text);
            }
            return;
        }
        TextRun newRun = new TextRun();
        newRun.FontName = fontName;
        newRun.FontSize = fontSize;
        newRun.Style = style;
        newRun.Lines.Add(text);
        runs.Add(newRun);
    }

    /// <summary>
    /// The first recorded region containing the cell decides the result. Only regions wider than
    /// one column exclude the cell, so merges that span rows in a single column are still measured.
    /// </summary>
    private static bool IsMergedAcrossColumns(BlockTable table, int row, int column)
    {
        for (int i = 0; i < table.Recorder().Count; i++)
        {
            Bounds2 region = table.Recorder().RegionAt(i);
            if (region.FirstRow > row || region.LastRow < row || region.FirstColumn > column || region.LastColumn < column)
            {
                continue;
            }
            return region.FirstColumn != region.LastColumn;
        }
        return false;
    }
}

/*
 * Computes pixel column widths that fit the displayed text of a worksheet range and writes them
 * back to the sheet's columns. AutoFitRows raises a workbook flag and then runs AutoFitCore, which
 * walks the rows and cells in the range. Filter-header and rotated cells are measured at once. The
 * remaining cells are grouped per column into MeasureEntry lists keyed by font through
 * AddMeasureEntry. A second pass sizes those lists with MeasureEntryWidth and AddIndent, keeps the
 * largest width per column and applies every non-zero result, while MeasureDigitWidth supplies the
 * padding of four digit widths plus one pixel that most measurements add.
 */
using System;
using System.Collections;
using System.Drawing;
using MellaRio.Core.Spreadsheet;

internal class AutoFitHelper
{
    /// <summary>
    /// Pixels added per indent level in AddIndent, so a format with indent level 2 gains 24 pixels.
    /// </summary>
    private const int IndentWidth = 12;

    /// <summary>
    /// Builds a Graphics from the bitmap made by smethod_20; the caller owns and disposes the
    /// returned object.
    /// </summary>
    private static Graphics CreateGraphics()
    {
        using (Bitmap bitmap = UtilityMethods.smethod_20(100, 2000))
        {
            return Graphics.FromImage(bitmap);
        }
    }

    /// <summary>
    /// One Graphics serves the whole pass, and the flag bool_3 on the workbook object is set to
    /// true just before AutoFitCore runs and back to false right after it returns.
    /// </summary>
    internal static void AutoFitRows(Worksheet3 sheet, int firstRow, int lastRow, int firstColumn, int lastColumn, AutoFitOptions options)
    {
        using (Graphics graphics = AutoFitHelper.CreateGraphics())
        {
            sheet.Workbook().method_34().method_2().bool_3 = true;
            AutoFitHelper.AutoFitCore(graphics, sheet, firstRow, lastRow, firstColumn, lastColumn, options);
            sheet.Workbook().method_34().method_2().bool_3 = false;
        }
    }

    /// <summary>
    /// Returns the pixel width of one cell's text in its format's font, used directly for
    /// filter-header and rotated cells. It falls back to regular 10-point Arial when the format has
    /// no font record. The font name is resolved through method_14().method_34().method_0, whereas
    /// AddMeasureEntry takes the record's name as is.
    /// </summary>
    private static int MeasureTextWidth(Graphics graphics, CellFormat5 format, string text, int defaultWidth, RectangleF bounds)
    {
        FontStyle fontStyle = FontStyle.Regular;
        int fontSize = 10;
        string fontName = "Arial";
        if (format.method_62() != null)
        {
            FontRecord font = format.method_62();
            if (font.method_10())
            {
                fontStyle |= FontStyle.Bold;
            }
            if (font.method_8())
            {
                fontStyle |= FontStyle.Italic;
            }
            if (font.method_17())
            {
                fontStyle |= FontStyle.Strikeout;
            }
            if (font.method_30() != 0)
            {
                fontStyle |= FontStyle.Underline;
            }
            fontName = format.method_14().method_34().method_0(font.method_34());
            fontSize = font.method_42();
        }
        FontFace face = FontFactory.smethod_6(fontName, fontStyle, false);
        int digitWidth = AutoFitHelper.MeasureDigitWidth(fontName, fontSize, fontStyle);
        int result = 0;
        // A non-zero rotation other than 255 skips per-character measuring, so the result depends
        // on the height of one line and not on the text length.
        if (format.method_66() != 0 && format.method_66() != 255)
        {
            // Rotation of 90 or -90 needs only the height of a single line, measured with the
            // glyph '|', and no padding is added.
            if (Math.Abs(format.method_66()) == 90)
            {
                Size lineSize = FontFace.MeasureTextWithCache(fontName, fontSize, "|", fontStyle, face);
                result = lineSize.Height;
                return result;
            }
            int width = result;
            Size size = FontFace.MeasureTextWithCache(fontName, fontSize, "|", fontStyle, face);
            int height = size.Height;
            double angle = 3.1415926535897931 * (double)Math.Abs(format.method_66()) / 180.0;
            result = (int)((double)width * Math.Cos(angle) + (double)height * Math.Sin(angle) + 6.5);
            return result + digitWidth * 4 + 1;
        }
        // Unrotated text is the sum of each character's advance at the font size plus padding; ten
        // characters of 7 pixels with a digit width of 2 give 70 + 9 = 79.
        for (int i = 0; i < text.Length; i++)
        {
            result += (int)face.GetCharAdvancePixels(text[i], (float)fontSize);
        }
        return result + digitWidth * 4 + 1;
    }

    /// <summary>
    /// Returns a quarter of the average advance of the digits 0 to 9, with both divisions rounded
    /// up; callers multiply it by four and add one to get the padding.
    /// </summary>
    public static int MeasureDigitWidth(string fontName, int fontSize, FontStyle fontStyle)
    {
        // Converts points to pixels at 96 DPI by way of twips, rounding to nearest: size 10 gives
        // (19200 + 720) / 1440 = 13.
        int pixelSize = (fontSize * 20 * 96 + 720) / 1440;
        // Two's-complement negation; Math.Abs removes the sign again before the glyph lookup,
        // which therefore receives 13 for size 10.
        pixelSize = ~pixelSize + 1;
        int[] digitWidths = new int[10];
        FontFace face = FontFactory.smethod_6(fontName, fontStyle, false);
        for (int i = 48; i < 58; i++)
        {
            SheetLayout metrics = face.GetGlyphMetrics(Math.Abs(pixelSize), (char)i, fontSize);
            digitWidths[i - 48] = metrics.Extent;
        }
        int sum = 0;
        for (int j = 0; j < 10; j++)
        {
            sum += digitWidths[j];
        }
        // Ceiling divisions: digit extents summing to 72 give an average of 8 and a result of (8 +
        // 3) / 4 = 2.
        int average = (sum + 9) / 10;
        return (average + 3) / 4;
    }

    /// <summary>
    /// Width of the widest string in the entry, each measured as its advance sum plus the digit
    /// padding, all in the entry's font name, size and style; an entry with no strings gives 0.
    /// </summary>
    private static int MeasureEntryWidth(MeasureEntry entry, int defaultWidth, RectangleF bounds)
    {
        int maxWidth = 0;
        for (int i = 0; i < entry.arrayList_0.Count; i++)
        {
            string text = (string)entry.arrayList_0[i];
            FontFace face = FontFactory.smethod_6(entry.string_0, entry.fontStyle_0, false);
            int width = AutoFitHelper.MeasureDigitWidth(entry.string_0, entry.int_0, entry.fontStyle_0) * 4 + 1;
            for (int j = 0; j < text.Length; j++)
            {
                width += (int)face.GetCharAdvancePixels(text[j], (float)entry.int_0);
            }
            if (maxWidth < width)
            {
                maxWidth = width;
            }
        }
        return maxWidth;
    }

    /// <summary>
    /// True when method_94 is positive and the cell lies in the first row of the area from
    /// method_93().method_36(), within its column span. It is also true when the method_50
    /// collection is non-empty and its method_15 reports the cell.
    /// </summary>
    private static bool IsFilterHeaderCell(Worksheet3 sheet, int row, int column)
    {
        if (sheet.GetEntry().method_94() > 0)
        {
            CellArea2 area = sheet.GetEntry().method_93().method_36();
            if (row == area.StartRow && column >= area.StartColumn && column <= area.EndColumn)
            {
                return true;
            }
        }
        return sheet.GetEntry().method_50().Count > 0 && sheet.GetEntry().method_50().method_15(row, column);
    }

    /// <summary>
    /// Works in two passes. The first collects direct widths and font-grouped entries per column,
    /// and the second turns the entries into widths. Both Hashtables are keyed by the value
    /// GetColumn returns.
    /// </summary>
    private static void AutoFitCore(Graphics graphics, Worksheet3 sheet, int firstRow, int lastRow, int firstColumn, int lastColumn, AutoFitOptions options)
    {
        int defaultWidth = sheet.Workbook().method_140() + sheet.Workbook().method_138() + 2;
        CellFormat5 defaultFormat = sheet.Workbook().method_127();
        // Columns gathered here are excluded from measuring, but only when options is non-null and
        // its method_4 is true, and only for columns in range whose method_11 is true.
        Hashtable skippedColumns = new Hashtable();
        if (options != null)
        {
            for (int i = 0; i < sheet.ColumnCollection().Count; i++)
            {
                ColumnInfo column = sheet.ColumnCollection().method_8(i);
                if ((int)column.method_0() >= firstColumn && (int)column.method_0() <= lastColumn && options.method_4() && column.method_11())
                {
                    skippedColumns[column.method_0()] = true;
                }
            }
        }
        Hashtable widths = new Hashtable();
        Hashtable entries = new Hashtable();
        RectangleF bounds = new RectangleF(0f, 0f, 1800f, 100f);
        RowCollection rows = sheet.Rows();
        for (int i = 0; i < rows.Count; i++)
        {
            Row2 row = rows.GetRow(i);
            // Rows are read in collection order, so the break below is correct only if rows are
            // stored in ascending index order; the first row past lastRow ends the scan.
            if (row.int_1 < firstRow)
            {
                continue;
            }
            if (row.int_1 > lastRow)
            {
                break;
            }
            ArrayList cells = row.method_1();
            for (int j = 0; j < cells.Count; j++)
            {
                Cell cell = (Cell)cells[j];
                // Cells are read in stored order with the same ascending-column requirement for
                // the break.
                if ((int)cell.GetColumn() < firstColumn)
                {
                    continue;
                }
                if ((int)cell.GetColumn() > lastColumn)
                {
                    break;
                }

                // Cells in excluded columns and cells inside a merge spanning more than one column
                // never affect widths; merges covering a single column still count.
                if (skippedColumns[cell.GetColumn()] != null || AutoFitHelper.IsInMultiColumnMerge(sheet, (int)cell.GetRow(), (int)cell.GetColumn()))
                {
                    continue;
                }
                // The column gets a zero entry before the empty-text check, so the second pass can
                // always read widths[key] for any column that has entries; zero widths are never
                // applied.
                if (widths[cell.GetColumn()] == null)
                {
                    widths[cell.GetColumn()] = 0;
                }
                string text = cell.FormatValue(1, false);
                if (text == null || text == "")
                {
                    continue;
                }
                CellFormat5 format = cell.ResolveStyleContext(defaultFormat);
                bool hasRichText = cell.HasRichText();
                CellFormat5[] runFormats = null;
                string[] runTexts = null;
                // For rich text, each run gets a new CellFormat5 given the cell format through
                // method_22 and the run's class2356_0 through method_63; runFormats and runTexts
                // share the run index.
                if (hasRichText)
                {
                    ArrayList runs = cell.GetTextRuns();
                    runFormats = new CellFormat5[runs.Count];
                    runTexts = new string[runs.Count];
                    for (int k = 0; k < runs.Count; k++)
                    {
                        CellFragment fragment = (CellFragment)runs[k];
                        runFormats[k] = new CellFormat5();
                        runFormats[k].method_22(format);
                        runFormats[k].method_63(fragment.class2356_0);
                        runTexts[k] = fragment.string_0;
                    }
                }
                // Filter-header cells are measured whole with 20 extra pixels and written straight
                // into widths, bypassing both the font grouping and the neighbour check below.
                if (AutoFitHelper.IsFilterHeaderCell(sheet, (int)cell.GetRow(), (int)cell.GetColumn()))
                {
                    int width = AutoFitHelper.MeasureTextWidth(graphics, format, text, defaultWidth, bounds);
                    width += 20;
                    if ((int)widths[cell.GetColumn()] < width)
                    {
                        widths[cell.GetColumn()] = width;
                    }
                    continue;
                }
                // Rotated text is also measured directly and can only raise the column's width.
                if (format.method_66() != 0 && format.method_66() != 255)
                {
                    int width = AutoFitHelper.MeasureTextWidth(graphics, format, text, defaultWidth, bounds);
                    if ((int)widths[cell.GetColumn()] >= width)
                    {
                        continue;
                    }
                    widths[cell.GetColumn()] = width;
                    continue;
                }
                ArrayList columnEntries = (ArrayList)entries[cell.GetColumn()];
                if (columnEntries == null)
                {
                    columnEntries = new ArrayList();
                    entries[cell.GetColumn()] = columnEntries;
                }
                // A cell with alignment const_2 that is not the row's last stored cell is skipped
                // when the next column's format also has const_2. An adjacent stored cell supplies
                // that format only if it is empty. When there is a gap, the row's format index is
                // used, or the next column's index when the row's is negative or 15, and the
                // default format is used when both are negative or 15.
                if (format.method_72() == CellAlignment.const_2 && j != row.method_0() - 1)
                {
                    Cell nextCell = row.method_8(j + 1);
                    CellFormat5 nextFormat = null;
                    if ((int)nextCell.GetColumn() == (int)cell.GetColumn() + 1)
                    {
                        if (nextCell.IsEmpty())
                        {
                            nextFormat = nextCell.ResolveStyleContext(defaultFormat);
                        }
                    }
                    else
                    {
                        int formatIndex = row.method_25();
                        if (formatIndex < 0 || formatIndex == 15)
                        {
                            ColumnInfo nextColumn = sheet.ColumnCollection().method_9((int)cell.GetColumn() + 1);
                            if (nextColumn != null)
                            {
                                formatIndex = nextColumn.method_9();
                            }
                        }
                        if (formatIndex >= 0 && formatIndex != 15)
                        {
                            nextFormat = sheet.Workbook().method_110().method_0(formatIndex);
                        }
                        else
                        {
                            nextFormat = defaultFormat;
                        }
                    }
                    if (nextFormat != null && nextFormat.method_72() == CellAlignment.const_2)
                    {
                        continue;
                    }
                }
                // Each run goes into a fresh one-element list, so runs are never merged with or
                // deduplicated against other texts; the run entries are stored together as one
                // nested list.
                if (cell.HasRichText())
                {
                    ArrayList runEntries = new ArrayList(cell.GetTextRuns().Count);
                    for (int l = 0; l < cell.GetTextRuns().Count; l++)
                    {
                        ArrayList runList = new ArrayList(1);
                        AutoFitHelper.AddMeasureEntry(runList, runFormats[l], runTexts[l]);
                        runEntries.Add(runList[0]);
                    }
                    columnEntries.Add(runEntries);
                }
                else
                {
                    AutoFitHelper.AddMeasureEntry(columnEntries, format, text);
                }
            }
        }
        // Second pass: for each column, the widest of its entries replaces the width from direct
        // measurement only if it is larger.
        IDictionaryEnumerator enumerator = entries.GetEnumerator();
        while (enumerator.MoveNext())
        {
            ArrayList list = (ArrayList)enumerator.Value;
            int key = (int)enumerator.Key;
            int maxWidth = 0;
            for (int i = 0; i < list.Count; i++)
            {
                int width = 0;
                if (list[i] is ArrayList)
                {
                    ArrayList runEntries = (ArrayList)list[i];
                    for (int m = 0; m < runEntries.Count; m++)
                    {
                        MeasureEntry runEntry = (MeasureEntry)runEntries[m];
                        width += AutoFitHelper.MeasureEntryWidth(runEntry, defaultWidth, bounds);
                        // Every run width includes the padding, so it is subtracted for runs after
                        // the first to count it once: runs of 30 and 20 pixels with padding 9 give
                        // 39 + 29 - 9 = 59.
                        if (m > 0)
                        {
                            width -= AutoFitHelper.MeasureDigitWidth(runEntry.string_0, runEntry.int_0, runEntry.fontStyle_0) * 4 + 1;
                        }
                    }
                    MeasureEntry firstEntry = (MeasureEntry)runEntries[0];
                    // The indent of the whole rich-text cell follows the first run's format.
                    width = AutoFitHelper.AddIndent(width, firstEntry.class2363_0);
                }
                else
                {
                    MeasureEntry entry = (MeasureEntry)list[i];
                    width = AutoFitHelper.MeasureEntryWidth(entry, defaultWidth, bounds);
                    width = AutoFitHelper.AddIndent(width, entry.class2363_0);
                }
                if (maxWidth < width)
                {
                    maxWidth = width;
                }
            }
            int currentWidth = (int)widths[key];
            if (maxWidth > currentWidth)
            {
                widths[key] = maxWidth;
            }
        }
        // Only non-zero widths are written: method_117 sets the width, and then the column's
        // method_32 is called with true.
        IDictionaryEnumerator widthEnumerator = widths.GetEnumerator();
        while (widthEnumerator.MoveNext())
        {
            int width = (int)widthEnumerator.Value;
            if (width != 0)
            {
                sheet.method_117((int)widthEnumerator.Key, width);
                sheet.ColumnCollection().method_11((int)widthEnumerator.Key).method_32(true);
            }
        }
    }

    /// <summary>
    /// Adds text to the entry in list that has the same font name, size and style, or creates such
    /// an entry. An entry holds at most 100 distinct strings ordered longest first. The format
    /// stored is the one that created the entry, and AddIndent later applies it to every string in
    /// that entry.
    /// </summary>
    private static void AddMeasureEntry(ArrayList list, CellFormat5 format, string text)
    {
        FontStyle fontStyle = FontStyle.Regular;
        int fontSize = 10;
        string fontName = "Arial";
        if (format.method_62() != null)
        {
            FontRecord font = format.method_62();
            if (font.method_10())
            {
                fontStyle |= FontStyle.Bold;
            }
            if (font.method_8())
            {
                fontStyle |= FontStyle.Italic;
            }
            if (font.method_17())
            {
                fontStyle |= FontStyle.Strikeout;
            }
            if (font.method_30() != 0)
            {
                fontStyle |= FontStyle.Underline;
            }
            fontName = font.method_34();
            fontSize = font.method_42();
        }
        // When method_74 is set, multi-line text is reduced to its longest line, with the first
        // line winning ties; otherwise the newlines stay in the measured string.
        if (format.method_74())
        {
            string[] lines = text.Split('\n', StringSplitOptions.None);
            if (lines.Length > 1)
            {
                text = ((lines[0] == null) ? "" : lines[0]);
                for (int i = 1; i < lines.Length; i++)
                {
                    if (lines[i] != null && lines[i].Length > text.Length)
                    {
                        text = lines[i];
                    }
                }
            }
        }
        for (int i = 0; i < list.Count; i++)
        {
            // Nested lists hold rich-text runs and are never matched here.
            if (!(list[i] is ArrayList))
            {
                MeasureEntry entry = (MeasureEntry)list[i];
                if (entry.string_0 == fontName && entry.int_0 == fontSize && entry.fontStyle_0 == fontStyle)
                {
                    for (int j = 0; j < entry.arrayList_0.Count; j++)
                    {
                        string existing = (string)entry.arrayList_0[j];
                        if (existing == text)
                        {
                            return;
                        }
                        // Inserting before the first shorter string keeps the descending-length
                        // order: ["abcd", "ab"] plus "abc" becomes ["abcd", "abc", "ab"], and an
                        // equal-length new string goes after its equals.
                        if (existing.Length < text.Length)
                        {
                            entry.arrayList_0.Insert(j, text);
                            // Past 100 strings, the first string shorter than the new text is
                            // removed, which is the one the insert pushed to the next index, so
                            // the count returns to 100.
                            if (entry.arrayList_0.Count > 100)
                            {
                                for (int k = 0; k < entry.arrayList_0.Count; k++)
                                {
                                    if (entry.arrayList_0[k].ToString().Length < text.Length)
                                    {
                                        entry.arrayList_0.RemoveAt(k);
                                        return;
                                    }
                                }
                            }
                            return;
                        }
                    }
                    // A text no longer than any stored one is appended only while fewer than 100
                    // strings are held.
                    if (entry.arrayList_0.Count < 100)
                    {
                        entry.arrayList_0.Add(text);
                    }
                    return;
                }
            }
        }
        MeasureEntry newEntry = new MeasureEntry();
        newEntry.string_0 = fontName;
        newEntry.int_0 = fontSize;
        newEntry.fontStyle_0 = fontStyle;
        newEntry.class2363_0 = format;
        newEntry.arrayList_0.Add(text);
        list.Add(newEntry);
    }

    /// <summary>
    /// Adds method_59 indent levels of 12 pixels each. The early return happens only when method_59
    /// is 0, where the addition would change nothing, so the result is always width + 12 ×
    /// method_59. A null format throws ArgumentNullException.
    /// </summary>
    private static int AddIndent(int width, CellFormat5 format)
    {
        if (format == null)
        {
            throw new ArgumentNullException("style is null");
        }
        if (format.method_72() != CellAlignment.const_7 && format.method_72() != CellAlignment.const_8 && format.method_68() != 0 && format.method_59() == 0)
        {
            return width;
        }
        width += format.method_59() * IndentWidth;
        return width;
    }

    /// <summary>
    /// The first merged area in collection order that contains the cell decides the result, which
    /// is true only if that area spans more than one column.
    /// </summary>
    private static bool IsInMultiColumnMerge(Worksheet3 sheet, int row, int column)
    {
        for (int i = 0; i < sheet.MergeCollection().Count; i++)
        {
            CellArea2 area = sheet.MergeCollection().method_0(i);
            if (area.StartRow <= row && area.EndRow >= row && area.StartColumn <= column && area.EndColumn >= column)
            {
                return area.StartColumn != area.EndColumn;
            }
        }
        return false;
    }
}

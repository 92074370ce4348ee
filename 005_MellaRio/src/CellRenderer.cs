/*
 * Computes auto-fit column widths for a rectangular block of worksheet cells and writes them back
 * to the sheet. DrawSheetRegion sets a flag on the sheet's aems() object, runs AutoFitColumns and
 * then clears it. AutoFitColumns walks the rows and cells in range. It measures header and rotated
 * cells at once through MeasureCellWidth. It groups all other text by font into TextRun lists via
 * AddTextRun, and MeasureTextRunWidth measures those afterwards. Both measuring paths add a
 * padding taken from MeasureStringWidth, and the largest width found for each column wins.
 */
using System;
using System.Collections;
using System.Drawing;

internal class CellRenderer
{
    #region 方法

    #region 私有静态方法
    /// <summary>
    /// 创建 Graphics 实例。
    /// </summary>
    private static System.Drawing.Graphics CreateGraphics()
    {
        using (var bitmap = new System.Drawing.Bitmap(100, 2000))
        {
            return System.Drawing.Graphics.FromImage(bitmap);
        }
    }
    #endregion

    #region 内部静态方法

    /// <summary>
    /// 自动调整给定区域内的列宽，使其适应单元格文本。
    /// </summary>
    internal static void DrawSheetRegion(
        Worksheet2 worksheet,
        int firstRow,
        int lastRow,
        int firstColumn,
        int lastColumn,
        RenderOptions3 raCalculator
        )
    {
        using (System.Drawing.Graphics graphics = CreateGraphics())
        {
            // The flag is set only for the duration of the column fitting and cleared right after
            // it returns.
            worksheet.afpy().srs().aems().ysk = true;

            AutoFitColumns(
                graphics,
                worksheet,
                firstRow,
                lastRow,
                firstColumn,
                lastColumn,
                raCalculator
                );

            worksheet.afpy().srs().aems().ysk = false;
        }
    }

    #endregion

    #region 私有静态方法

    /// <summary>
    /// Calculate width of the cell text.
    /// </summary>
    private static int MeasureCellWidth(System.Drawing.Graphics g, CellStyle3 cell, string s, int fontHeightInTwips, RectangleF r)
    {
        // The defaults of regular style, size 10 and an empty font name apply when the style has
        // no font object.
        FontStyle fontStyle = FontStyle.Regular;
        int fontSize = 10;
        string fontName = "";
        Canvas raBeh = cell.anwn();
        if (raBeh != null)
        {
            if (raBeh.wuj())
            {
                fontStyle |= FontStyle.Bold;
            }
            if (raBeh.wuh())
            {
                fontStyle |= FontStyle.Italic;
            }
            if (raBeh.wun())
            {
                fontStyle |= FontStyle.Strikeout;
            }
            if (raBeh.wut() != 0)
            {
                fontStyle |= FontStyle.Underline;
            }
            // The font name goes through the aemr() lookup here, whereas AddTextRun takes wui()
            // directly.
            fontName = cell.anvu().srs().aemr(raBeh.wui());
            fontSize = raBeh.wux();
        }

        FontEntry f = FontResolver.aprw(fontName, fontStyle, false);
        int num2 = MeasureStringWidth(fontName, fontSize, fontStyle);
        int width = 0;
        int rotation = cell.anwp();
        // Values 0 and 255 both count as unrotated; any other value, including a negative angle,
        // is treated as rotation.
        bool rotated = rotation != 0 && rotation != 255;

        // Text at +90 or -90 degrees stands vertically, so the column only needs the line height,
        // and no padding is added.
        if (rotated && Math.Abs(rotation) == 90)
        {
            return FontEntry.zps(fontName, fontSize, "", fontStyle).Height;
        }

        for (int i = 0; i < s.Length; i++)
        {
            width += (int)f.zps(s[i], (float)fontSize);
        }

        // For other angles the text box is projected onto the row: at 45 degrees, a 100-pixel
        // string with height 16 gives 100*0.707 + 16*0.707 + 6.5 = 88.5, truncated to 88.
        if (rotated)
        {
            int textHeight = FontEntry.zps(fontName, fontSize, "", fontStyle).Height;
            double angle = Math.PI * Math.Abs(rotation) / 180d;
            width = (int)(width * Math.Cos(angle) + textHeight * Math.Sin(angle) + 6.5);
        }

        // num2 is a quarter of the average digit width, so num2*4+1 adds roughly one digit plus
        // one pixel of margin.
        return width + num2 * 4 + 1;
    }

    /// <summary>
    /// Calculate a quarter of the average width of the digits 0-9 in the given font; this is an approximation to fit the behavior of Excel.
    /// </summary>
    public static int MeasureStringWidth(string fontName, int fontSize, System.Drawing.FontStyle fs)
    {
        // Converts the point size to pixels at 96 DPI by way of twips, with rounding: size 10
        // gives (19200+720)/1440 = 13.
        int pixelSize = (fontSize * 20 * 96 + 720) / 1440;
        int[] digitWidths = new int[10];
        FontEntry f = FontResolver.aprw(fontName, fs, false);

        for (char ch = '0'; ch <= '9'; ++ch)
        {
            GlyphMetrics metrics = f.zps(Math.Abs(pixelSize), ch, fontSize);
            digitWidths[ch - '0'] = metrics.avsz;
        }

        int total = 0;
        for (int i = 0; i < digitWidths.Length; ++i)
        {
            total += digitWidths[i];
        }

        // Both divisions round up: digit widths that sum to 70 give an average of 7 and a result
        // of (7+3)/4 = 2.
        int average = (total + 9) / 10;
        return (average + 3) / 4;
    }

    /// <summary>
    /// Calculate the width of the widest line of a text run.
    /// </summary>
    private static int MeasureTextRunWidth(TextRun mlf, int fontHeightInTwips, RectangleF r)
    {
        // A run with no strings yields 0.
        int num = 0;
        for (int i = 0; i < mlf.addi.Count; i++)
        {
            string s = (string) mlf.addi[i];
            FontEntry f = FontResolver.aprw(mlf.addf, mlf.addh, false);
            // Each line starts from the same padding as in MeasureCellWidth, four digit quarters
            // plus one, before its character widths are added.
            int num3 = MeasureStringWidth(mlf.addf, mlf.addg, mlf.addh) * 4 + 1;
            for (int j = 0; j < s.Length; j++)
            {
                num3 += (int)f.zps(s[j], (float)mlf.addg);
            }
            if (num < num3)
            {
                num = num3;
            }
        }
        return num;
    }

    /// <summary>
    /// 检查给定的单元格是否位于需要额外宽度的标题行中。
    /// </summary>
    private static bool IsHeaderCell(
        Worksheet2 worksheet,
        int topCellRowIdx,
        int leftCellColIdx
        )
    {
        // A positive lhh() count turns on the bounds check: a cell counts as a header when it is
        // in the top row addb and between columns addd and adde inclusive.
        if (worksheet.afor().lhh() > 0)
        {
            CellBounds boundingRectangle = worksheet.afor().lhg().afrf();

            if (boundingRectangle.addb == topCellRowIdx
                && boundingRectangle.addd <= leftCellColIdx
                && boundingRectangle.adde >= leftCellColIdx
                )
            {
                return true;
            }
        }

        // Otherwise the lgn() collection decides, but only when it is not empty.
        if (worksheet.afor().lgn().Count > 0)
        {
            return worksheet.afor().lgn().tas(topCellRowIdx, leftCellColIdx);
        }

        return false;
    }

    /// <summary>
    /// 检查给定的单元格是否位于跨越多列的区域之内。
    /// </summary>
    private static bool IsInMultiColumnRange(
        Worksheet2 worksheet,
        int topCellRowIdx,
        int leftCellColIdx
        )
    {
        // Scans the afpx() ranges in order, with rows addb..addc and columns addd..adde both
        // inclusive.
        for (int i = 0; i < worksheet.afpx().Count; ++i)
        {
            CellBounds range = worksheet.afpx().loe(i);

            if (!(range.addb > topCellRowIdx
                    || range.addc < topCellRowIdx
                    || range.addd > leftCellColIdx
                    || range.adde < leftCellColIdx)
                )
            {
                // The first range that contains the cell decides the answer. A single-column range
                // found here returns false even when a later range spans several columns.
                return range.addd != range.adde;
            }
        }
        return false;
    }

    #endregion

    #region 私有静态方法

    /// <summary>
    /// 调整列宽以便适应单元格文本的宽度。此方法只操作 sheet 数据结构。
    /// </summary>
    static void AutoFitColumns(
        System.Drawing.Graphics graphics,
        Worksheet2 worksheet,
        int firstRow,
        int lastRow,
        int firstColumn,
        int lastColumn,
        RenderOptions3 raCalculator
        )
    {
        // baseWidth is passed to the measuring methods as their fontHeightInTwips argument.
        int baseWidth = worksheet.afpy().sts() + worksheet.afpy().stq() + 2;
        CellStyle3 defaultStyle = worksheet.afpy().sti();
        System.Collections.Hashtable fixedColumns = new System.Collections.Hashtable();

        // Without options, no column is excluded. With options, a column in range is excluded when
        // aqbz() is set and the column reports IsSkipped().
        if (raCalculator != null)
        {
            for (int d = 0; d < worksheet.afqd().Count; d++)
            {
                MemoryChannel column = worksheet.afqd().apvv(d);
                if (column.ChannelIndex() < firstColumn || column.ChannelIndex() > lastColumn)
                {
                    continue;
                }
                if (raCalculator.aqbz() && column.IsSkipped())
                {
                    fixedColumns[column.ChannelIndex()] = true;
                }
            }
        }

        System.Collections.Hashtable colIdx2Width = new System.Collections.Hashtable();
        System.Collections.Hashtable colIdx2TextRuns = new System.Collections.Hashtable();

        RectangleF r = new RectangleF(0, 0, 30 * 60, 100);

        var rangeItems = worksheet.afoq();
        // Rows must come in ascending order and cells in ascending column order, because both
        // loops break as soon as an index passes its upper bound.
        for (int k = 0; k < rangeItems.Count; ++k)
        {
            var rangeItem = rangeItems.vgu(k);
            if (rangeItem.aiza < firstRow)
            {
                continue;
            }
            if (rangeItem.aiza > lastRow)
            {
                break;
            }

            ArrayList cells = rangeItem.aizh();
            for (int i = 0; i < cells.Count; i++)
            {
                CellRecord3 cell = (CellRecord3)cells[i];

                if (cell.ColumnIndex() < firstColumn)
                {
                    continue;
                }

                if (cell.ColumnIndex() > lastColumn)
                {
                    break;
                }

                // Excluded columns and cells inside multi-column ranges never reach the width
                // table.
                if (fixedColumns[cell.ColumnIndex()] != null)
                {
                    continue;
                }

                if (IsInMultiColumnRange(worksheet, cell.RowIndex(), cell.ColumnIndex()))
                {
                    continue;
                }

                // A zero width is registered here, before the empty-text check. So each column
                // that later gets a run list already has an entry, and the int cast when merging
                // run widths finds a number.
                if (colIdx2Width[cell.ColumnIndex()] == null)
                {
                    colIdx2Width[cell.ColumnIndex()] = 0;
                }

                string text = cell.ToColumnName(1, false);
                if (text == null || text == "")
                {
                    continue;
                }

                CellStyle3 style = cell.SetObjectValue(defaultStyle);

                // Header cells get a fixed 20 extra pixels and skip the text runs, so their width
                // is recorded at once.
                if (IsHeaderCell(worksheet, cell.RowIndex(), cell.ColumnIndex()))
                {
                    int width = MeasureCellWidth(graphics, style, text, baseWidth, r) + 20;
                    if ((int)colIdx2Width[cell.ColumnIndex()] < width)
                    {
                        colIdx2Width[cell.ColumnIndex()] = width;
                    }
                    continue;
                }

                // Rotated cells are also measured directly, because their width depends on the
                // angle and not only on the longest line.
                int rotation = style.anwp();
                if (rotation != 0 && rotation != 255)
                {
                    int width = MeasureCellWidth(graphics, style, text, baseWidth, r);
                    if ((int)colIdx2Width[cell.ColumnIndex()] < width)
                    {
                        colIdx2Width[cell.ColumnIndex()] = width;
                    }
                    continue;
                }

                ArrayList runs = (ArrayList)colIdx2TextRuns[cell.ColumnIndex()];
                if (runs == null)
                {
                    runs = new ArrayList();
                    colIdx2TextRuns[cell.ColumnIndex()] = runs;
                }

                // A centered cell is skipped when the cell to its right is also centered. That is
                // either an adjacent blank cell with a centered style or, across a gap, the style
                // from the row's aizv() index, the next column's ListIndex() or the default. A
                // non-blank adjacent cell leaves nextStyle null, so the text is kept.
                if (style.anws() == CellAlignment.Center && i != rangeItem.aizg() - 1)
                {
                    CellRecord3 next = rangeItem.aizn(i + 1);
                    CellStyle3 nextStyle = null;

                    if (next.ColumnIndex() == cell.ColumnIndex() + 1)
                    {
                        if (next.IsBlank())
                        {
                            nextStyle = next.SetObjectValue(defaultStyle);
                        }
                    }
                    else
                    {
                        int styleIndex = rangeItem.aizv();
                        // A negative index and the value 15 are both handled as no style index, so
                        // the next column's index is tried and then the default style.
                        if (styleIndex < 0 || styleIndex == 15)
                        {
                            MemoryChannel nextColumn = worksheet.afqd().apvw(cell.ColumnIndex() + 1);
                            if (nextColumn != null)
                            {
                                styleIndex = nextColumn.ListIndex();
                            }
                        }

                        if (styleIndex < 0 || styleIndex == 15)
                        {
                            nextStyle = defaultStyle;
                        }
                        else
                        {
                            nextStyle = worksheet.afpy().stg().aacp(styleIndex);
                        }
                    }

                    if (nextStyle != null && nextStyle.anws() == CellAlignment.Center)
                    {
                        continue;
                    }
                }

                AddTextRun(runs, style, text);
            }
        }

        // Each column's runs are measured only now, once all its strings are collected. The result
        // replaces the directly measured width only when it is larger.
        foreach (System.Collections.DictionaryEntry item in colIdx2TextRuns)
        {
            ArrayList runs = (ArrayList)item.Value;
            int columnIdx = (int)item.Key;
            int maxWidth = 0;
            for (int i = 0; i < runs.Count; i++)
            {
                int width = MeasureTextRunWidth((TextRun)runs[i], baseWidth, r);
                if (maxWidth < width)
                {
                    maxWidth = width;
                }
            }

            if (maxWidth > (int)colIdx2Width[columnIdx])
            {
                colIdx2Width[columnIdx] = maxWidth;
            }
        }

        foreach (System.Collections.DictionaryEntry item in colIdx2Width)
        {
            int width = (int)item.Value;
            // Columns still at zero, such as those with only empty text, keep their current width.
            if (width == 0)
            {
                continue;
            }

            // After the width is set, the column object is fetched with apvy() and marked with
            // HasTone(true).
            worksheet.afpt((int)item.Key, width);
            worksheet.afqd().apvy((int)item.Key).HasTone(true);
        }
    }

    /// <summary>
    /// Groups strings by font name, size and style. Each TextRun keeps at most 10 distinct strings
    /// in descending order of length, so only the longest candidates are measured later.
    /// </summary>
    static void AddTextRun(System.Collections.ArrayList runs, CellStyle3 cell, string s)
    {
        FontStyle fontStyle = FontStyle.Regular;
        int num = 10;
        string fontName = "";
        Canvas raBeh = cell.anwn();
        if (raBeh != null)
        {
            if (raBeh.wun())
            {
                fontStyle |= FontStyle.Strikeout;
            }
            if (raBeh.wuh())
            {
                fontStyle |= FontStyle.Italic;
            }
            if (raBeh.wut() != 0)
            {
                fontStyle |= FontStyle.Underline;
            }
            if (raBeh.wuj())
            {
                fontStyle |= FontStyle.Bold;
            }
            fontName = raBeh.wui();
            num = raBeh.wux();
        }

        // When anwt() is set, only the longest line of a multi-line text is kept; when lengths are
        // equal, the earlier line wins.
        if (cell.anwt())
        {
            string[] array = s.Split(new char[]
            {
                '\n'
            });
            if (array.Length > 1)
            {
                s = array[0] ?? "";
                for (int i = 1; i < array.Length; i++)
                {
                    string text3 = array[i];
                    if (text3 != null && text3.Length > s.Length)
                    {
                        s = text3;
                    }
                }
            }
        }

        for (int i = 0; i < runs.Count; i++)
        {
            TextRun run = (TextRun)runs[i];
            // Only a run with exactly the same name, size and style receives the string.
            if (!(run.addf == fontName) || run.addg != num || run.addh != fontStyle)
            {
                continue;
            }

            int num2 = 0;
            // Walks the list until it finds the same string or a shorter one. With lengths 9, 5
            // and 3, a 6-character string is inserted at position 1, and an eleventh entry would
            // be dropped from the end.
            while (num2 < run.addi.Count)
            {
                string text2 = (string)run.addi[num2];
                if (text2 == s)
                {
                    return;
                }
                if (text2.Length < s.Length)
                {
                    run.addi.Insert(num2, s);
                    if (run.addi.Count > 10)
                    {
                        run.addi.RemoveAt(10);
                    }
                    return;
                }
                num2++;
            }

            // A string shorter than every entry is appended only while fewer than 10 are held.
            if (run.addi.Count < 10)
            {
                run.addi.Add(s);
            }
            return;
        }

        // No run matched, so a new run starts with this string.
        TextRun newRun = new TextRun();
        newRun.addf = fontName;
        newRun.addg = num;
        newRun.addh = fontStyle;
        newRun.addi.Add(s);
        runs.Add(newRun);
    }
    #endregion

    #endregion

}

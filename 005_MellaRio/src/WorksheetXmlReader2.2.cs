/*
 * Reads one worksheet element from an XML stream into a SheetData object, which it registers with
 * the workbook context. ReadWorksheet picks the target sheet and applies its table and page
 * styles. It then sends each child element to the column, row, header and group readers. These
 * readers call one another recursively and share the columnIndex and rowIndex cursors. While
 * reading, they tally how often each column, row and cell style is used, and FinishSheet turns
 * those tallies into a sheet-wide width and height and writes the repeating header ranges.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetXmlReader2
{
    /// <summary>
    /// Shared by every Read method; each method consumes its own element so the caller's child loop
    /// can continue with the next sibling.
    /// </summary>
    private XmlTextReader reader;
    private WorkbookContext context;
    /// <summary>
    /// Assigned only when the worksheet element carries attributes; Reset does not clear it, so
    /// otherwise it keeps the value from an earlier call.
    /// </summary>
    private Workbook4 worksheet;
    private SheetData sheetData;
    /// <summary>
    /// Header bounds stay -1 until a header element is read. First is taken when the outermost
    /// header element is entered; last is rewritten each time a header element closes.
    /// </summary>
    private int headerRowFirst;
    private int headerRowLast;
    private int headerColumnFirst;
    private int headerColumnLast;
    /// <summary>
    /// Zero-based index of the last row or column consumed, -1 before any; the next item starts at
    /// index + 1.
    /// </summary>
    private int rowIndex;
    private int columnIndex;
    /// <summary>
    /// Maps a style name to the number of rows or columns using it, counting repeats. Only styles
    /// whose size differs from the fallback size are stored here.
    /// </summary>
    private Hashtable rowStyleCounts;
    private Hashtable columnStyleCounts;
    /// <summary>
    /// Counts columns or rows that have no style, an unknown style, or a style equal to the
    /// fallback size; FinishSheet uses these as the baseline a style must beat.
    /// </summary>
    private int defaultWidthColumnCount;
    private int defaultHeightRowCount;
    /// <summary>
    /// Snapshot of columnIndex taken before the first row resets it, so it holds the index of the
    /// last column defined before any row.
    /// </summary>
    private int lastDefinedColumn;
    /// <summary>
    /// Upper column bound for a row's implicit trailing cells; it is raised to 1023 once any row's
    /// cells pass 255 and stays raised for later rows.
    /// </summary>
    private int maxColumnIndex = 255;

    internal WorksheetXmlReader2(WorkbookContext context)
    {
        this.context = context;
    }

    /// <summary>
    /// Clears only the cursors, header bounds and style tallies; the default counters,
    /// lastDefinedColumn and maxColumnIndex keep their values between calls.
    /// </summary>
    private void Reset()
    {
        this.rowIndex = this.columnIndex = -1;
        this.headerRowFirst = this.headerRowLast = -1;
        this.headerColumnFirst = this.headerColumnLast = -1;
        this.columnStyleCounts = new Hashtable();
        this.rowStyleCounts = new Hashtable();
    }

    /// <summary>
    /// Runs once all children of a non-empty worksheet are read. With no worksheet it writes
    /// nothing.
    /// </summary>
    private void FinishSheet()
    {
        if (this.worksheet == null)
        {
            return;
        }
        // Row indices are written one-based, e.g. headerRowFirst 0 and headerRowLast 2 produce 1
        // and 3, each preceded by a separator string.
        if (this.headerRowLast != -1)
        {
            CellFormat2 pageSetup = this.worksheet.lhf();
            pageSetup.vkv(RecordTableEnumerator.b("", 15) + (this.headerRowFirst + 1) + RecordTableEnumerator.b("", 15) + (this.headerRowLast + 1));
        }
        if (this.headerColumnLast != -1)
        {
            // Column bounds are passed through DateConverter.atxz instead of the +1 used for rows.
            this.worksheet.lhf().vkt(RecordTableEnumerator.b("", 15) + DateConverter.atxz(this.headerColumnFirst) + RecordTableEnumerator.b("", 15) + DateConverter.atxz(this.headerColumnLast));
        }

        // Undefined columns up to index 255 count as default width. For example, 3 default columns
        // and lastDefinedColumn 9 give 3 + 246 = 249, so a style must cover more than 249 columns
        // to replace 64.8.
        int maxCount = this.defaultWidthColumnCount + 255 - this.lastDefinedColumn;
        double columnWidth = 64.8;
        IEnumerator columnStyles = this.columnStyleCounts.Keys.GetEnumerator();
        while (columnStyles.MoveNext())
        {
            string styleName = (string)columnStyles.Current;
            int count = (int)this.columnStyleCounts[styleName];
            // Comparison is strict, so a tie keeps the earlier winner. Here maxCount advances even
            // when the style name does not resolve, which leaves the width unchanged.
            if (count > maxCount)
            {
                maxCount = count;
                ColumnStyle style = (ColumnStyle)this.context.axjr[styleName];
                if (style != null)
                {
                    columnWidth = style.aebm();
                }
            }
        }
        this.sheetData.baec = columnWidth;
        // The chosen width is also passed to afpi after being divided by 72.
        this.sheetData.badx.lfo().afpi(columnWidth / 72d);
        // Receives the final rowIndex, the zero-based index of the last row read.
        this.sheetData.baed(this.rowIndex);

        double rowHeight = 13.68;
        // Unlike the column pass, the baseline is only the default-height row count, and maxCount
        // advances only when the style resolves.
        maxCount = this.defaultHeightRowCount;
        IEnumerator rowStyles = this.rowStyleCounts.Keys.GetEnumerator();
        while (rowStyles.MoveNext())
        {
            string styleName = (string)rowStyles.Current;
            int count = (int)this.rowStyleCounts[styleName];
            if (count > maxCount)
            {
                RowStyle style = (RowStyle)this.context.axjp[styleName];
                if (style != null)
                {
                    rowHeight = style.aqzn();
                    maxCount = count;
                }
            }
        }
        // Height is multiplied by 20 and rounded half up before the cast to ushort, e.g. 13.68 *
        // 20 = 273.6, plus 0.5 gives 274.1, stored as 274.
        this.sheetData.badx.lfo().afns = (ushort)(rowHeight * 20d + 0.5);
    }

    /// <summary>
    /// Strips the sheet name and its separator from each reference. Spaces are turned into commas,
    /// so several space-separated ranges become one comma-separated list before vlg receives it.
    /// </summary>
    private void SetPrintArea(string printArea)
    {
        printArea = printArea.Replace(this.worksheet.lfv() + RecordTableEnumerator.b("", 18), "");
        printArea = printArea.Replace(' ', ',');
        printArea = printArea.Replace(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18));
        this.worksheet.lhf().vlg(printArea);
    }

    internal void ReadWorksheet(XmlTextReader reader)
    {
        this.reader = reader;
        this.Reset();
        string styleName = null;
        string printRanges = null;
        // Attributes are read before any child element because the sheet, table style and print
        // ranges must be known before the SheetData is built.
        if (reader.HasAttributes)
        {
            string sheetName = null;
            while (reader.MoveToNextAttribute())
            {
                string attributeName = reader.LocalName.ToLower();
                if (attributeName == RecordTableEnumerator.b("", 0))
                {
                    sheetName = reader.Value;
                }
                else if (attributeName == RecordTableEnumerator.b("", 0))
                {
                    styleName = reader.Value;
                }
                else if (attributeName == RecordTableEnumerator.b("", 0))
                {
                    printRanges = reader.Value;
                }
            }
            // Without a name attribute the sheet index comes from ssg(); otherwise the index is
            // looked up by name, and the sheet is then fetched by that index.
            if (sheetName == null)
            {
                int sheetIndex = this.context.axjn.aenb().ssg();
                this.worksheet = this.context.axjn.aenb().srt(sheetIndex);
            }
            else
            {
                int sheetIndex = this.context.axjn.aenb().srt(sheetName);
                this.worksheet = this.context.axjn.aenb().srt(sheetIndex);
            }
            // Moves back from the last attribute to the element so IsEmptyElement and Read act on
            // the worksheet element itself.
            reader.MoveToElement();
        }

        this.sheetData = new SheetData(this.context, this.worksheet);
        // Registered in axjz before any children are read; rows and columns are then added to this
        // instance.
        this.context.axjz.Add(this.sheetData);
        // A table style name is required. A null key makes the Hashtable indexer throw
        // ArgumentNullException, and an unregistered name yields null, so the aopv() call then
        // fails.
        SheetElementInfo tableStyle = (SheetElementInfo)this.context.axjy[styleName];
        if (!tableStyle.aopv())
        {
            this.worksheet.lfj(false, false);
        }
        // The page style named by the table style is applied to the sheet's lhf() object, but only
        // when that name resolves in axjx.
        if (tableStyle.aopu() != null)
        {
            CellStyleRecord pageStyle = (CellStyleRecord)this.context.axjx[tableStyle.aopu()];
            if (pageStyle != null)
            {
                pageStyle.uij(this.worksheet.lhf(), this.context);
            }
        }
        if (printRanges != null)
        {
            this.SetPrintArea(printRanges);
        }

        // An empty worksheet returns here without calling FinishSheet, so no defaults or header
        // ranges are written.
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (XmlTextHelper.TryReadHeader(reader))
        {
            string elementName = reader.LocalName.ToLower();
            // The element-name table is built lazily on first use and cached in the static
            // LookupTables.bbij, so every reader instance shares it.
            if (LookupTables.bbij == null)
            {
                Dictionary<string, int> elementKinds = new Dictionary<string, int>(6);
                elementKinds.Add(RecordTableEnumerator.b("", 0), 0);
                elementKinds.Add(RecordTableEnumerator.b("", 0), 1);
                elementKinds.Add(RecordTableEnumerator.b("", 0), 2);
                elementKinds.Add(RecordTableEnumerator.b("", 0), 3);
                elementKinds.Add(RecordTableEnumerator.b("", 0), 4);
                elementKinds.Add(RecordTableEnumerator.b("", 0), 5);
                LookupTables.bbij = elementKinds;
            }
            int elementKind;
            // Unrecognised elements are skipped with their whole subtree so the loop resumes at
            // the next sibling.
            if (!LookupTables.bbij.TryGetValue(elementName, out elementKind))
            {
                reader.Skip();
                continue;
            }
            switch (elementKind)
            {
                case 0:
                    this.ReadColumn();
                    break;
                case 1:
                    this.ReadRow();
                    break;
                case 2:
                    this.ReadHeaderRows();
                    break;
                case 3:
                    this.ReadHeaderColumns();
                    break;
                case 4:
                    this.ReadColumnGroup();
                    break;
                case 5:
                    this.ReadRowGroup();
                    break;
                default:
                    reader.Skip();
                    break;
            }
        }
        this.FinishSheet();
    }

    /// <summary>
    /// A header-columns element can hold columns, groups or further header elements.
    /// </summary>
    private void ReadHeaderColumns()
    {
        if (this.reader.IsEmptyElement)
        {
            this.reader.Skip();
            return;
        }
        // Only the outermost header element sets the first column, because nested ones find it
        // already set. For example, with columnIndex 1 and a nested column repeated 3 times, first
        // becomes 2 and last becomes 4.
        if (this.headerColumnFirst == -1)
        {
            this.headerColumnFirst = this.columnIndex + 1;
        }
        this.reader.Read();
        while (XmlTextHelper.TryReadHeader(this.reader))
        {
            string elementName = this.reader.LocalName.ToLower();
            if (elementName == RecordTableEnumerator.b("", 12))
            {
                this.ReadColumn();
            }
            else if (elementName == RecordTableEnumerator.b("", 12))
            {
                this.ReadHeaderColumns();
            }
            else if (elementName == RecordTableEnumerator.b("", 12))
            {
                this.ReadColumnGroup();
            }
            else
            {
                this.reader.Skip();
            }
        }
        // Set after the children are read, so the outermost element's final columnIndex wins over
        // any nested value.
        this.headerColumnLast = this.columnIndex;
    }

    /// <summary>
    /// A column group adds no state of its own; it only passes its children to the same readers as
    /// the worksheet loop.
    /// </summary>
    private void ReadColumnGroup()
    {
        if (this.reader.IsEmptyElement)
        {
            this.reader.Skip();
            return;
        }
        this.reader.Read();
        while (XmlTextHelper.TryReadHeader(this.reader))
        {
            string elementName = this.reader.LocalName.ToLower();
            if (elementName == RecordTableEnumerator.b("", 3))
            {
                this.ReadColumn();
            }
            else if (elementName == RecordTableEnumerator.b("", 3))
            {
                this.ReadHeaderColumns();
            }
            else if (elementName == RecordTableEnumerator.b("", 3))
            {
                this.ReadColumnGroup();
            }
            else
            {
                this.reader.Skip();
            }
        }
    }

    /// <summary>
    /// int.Parse throws on non-numeric or overflowing text. The range check rejects repeats below 1
    /// and any repeat that would carry index + repeat past int.MaxValue - 1, so advancing a cursor
    /// cannot overflow.
    /// </summary>
    private static int ParseRepeat(string value, int index)
    {
        int repeat = int.Parse(value);
        if (repeat < 1 || index < -1 || repeat > int.MaxValue - 1 - index)
        {
            throw new FormatException();
        }
        return repeat;
    }

    /// <summary>
    /// Converts points to pixels using axjm / 72. When the pixels reach character width plus
    /// padding, the width is (pixels - 5) / characterWidth rounded to two decimals; for example, 75
    /// pixels with width 7 gives 10.0. Below that, the result is a fraction of one character.
    /// </summary>
    private double PointsToColumnWidth(double points)
    {
        int pixels = (int)(points * this.context.axjm / 72d);
        Workbook2 workbook = this.context.axjn.aenb();
        int characterWidth = workbook.stq();
        workbook.stp();
        int padding = workbook.sts();
        double width = 0d;
        if (pixels >= characterWidth + padding)
        {
            width = (int)((pixels - 5) * 100d / characterWidth + 0.5) / 100d;
        }
        else
        {
            width = 1d * pixels / (characterWidth + padding);
        }
        return width;
    }

    private void ReadColumn()
    {
        string styleName = null;
        int repeat = 1;
        string cellStyleName = null;
        if (this.reader.HasAttributes)
        {
            while (this.reader.MoveToNextAttribute())
            {
                string attributeName = this.reader.LocalName.ToLower();
                if (attributeName == RecordTableEnumerator.b("", 17))
                {
                    styleName = this.reader.Value;
                }
                else if (attributeName == RecordTableEnumerator.b("", 17))
                {
                    repeat = ParseRepeat(this.reader.Value, this.columnIndex);
                }
                else if (attributeName == RecordTableEnumerator.b("", 17))
                {
                    cellStyleName = this.reader.Value;
                }
            }
        }
        // Consumes the column element, and any content it has is not read.
        this.reader.Skip();

        // A column counts toward a style only if the style resolves and its width differs from
        // 64.8 by at least 0.0001; every other case adds to the default-width count.
        if (styleName != null)
        {
            ColumnStyle style = (ColumnStyle)this.context.axjr[styleName];
            if (style != null && !(Math.Abs(style.aebm() - 64.8) < 0.0001))
            {
                if (this.columnStyleCounts[styleName] != null)
                {
                    int count = (int)this.columnStyleCounts[styleName];
                    this.columnStyleCounts[styleName] = count + repeat;
                }
                else
                {
                    this.columnStyleCounts.Add(styleName, repeat);
                }
            }
            else
            {
                this.defaultWidthColumnCount += repeat;
            }
        }
        else
        {
            this.defaultWidthColumnCount += repeat;
        }

        RowEntry column = new RowEntry();
        // A named default cell style sets pag and the index from axjo. When the style's anvq() is
        // non-empty, aacp derives a new index from it. An unknown name leaves pah at its initial
        // value.
        if (cellStyleName != null)
        {
            column.pag = cellStyleName;
            object styleIndex = this.context.axjo[cellStyleName];
            if (styleIndex != null)
            {
                CellStyle3 cellStyle = this.context.axjn.aenb().stg().aacp((int)styleIndex);
                if (cellStyle.anvq() != null && cellStyle.anvq() != "")
                {
                    column.pah = this.context.axjn.aenb().stg().aacp(cellStyle, (int)styleIndex);
                }
                else
                {
                    column.pah = (int)styleIndex;
                }
            }
        }
        else
        {
            // Columns without a cell style use the context's axkb name and index 15.
            column.pag = this.context.axkb;
            column.pah = 15;
        }
        // Each entry records a one-based-cursor range. For example, columnIndex 2 with repeat 3
        // creates an entry starting at 3 that covers 3 to 5, and the cursor moves to 5.
        column.pad = this.columnIndex + 1;
        column.pac = repeat;
        this.columnIndex += repeat;
        this.sheetData.badz.Add(column);
    }

    private void ReadHeaderRows()
    {
        if (this.reader.IsEmptyElement)
        {
            this.reader.Skip();
            return;
        }
        // Same nesting rule as header columns: only the outermost element sets the first row, and
        // each closing element sets the last.
        if (this.headerRowFirst == -1)
        {
            this.headerRowFirst = this.rowIndex + 1;
        }
        this.reader.Read();
        while (XmlTextHelper.TryReadHeader(this.reader))
        {
            string elementName = this.reader.LocalName.ToLower();
            if (elementName == RecordTableEnumerator.b("", 11))
            {
                this.ReadRow();
            }
            else if (elementName == RecordTableEnumerator.b("", 11))
            {
                this.ReadHeaderRows();
            }
            else if (elementName == RecordTableEnumerator.b("", 11))
            {
                this.ReadRowGroup();
            }
            else
            {
                this.reader.Skip();
            }
        }
        this.headerRowLast = this.rowIndex;
    }

    /// <summary>
    /// A row group adds no state of its own and only passes its children on.
    /// </summary>
    private void ReadRowGroup()
    {
        if (this.reader.IsEmptyElement)
        {
            this.reader.Skip();
            return;
        }
        this.reader.Read();
        while (XmlTextHelper.TryReadHeader(this.reader))
        {
            string elementName = this.reader.LocalName.ToLower();
            if (elementName == RecordTableEnumerator.b("", 8))
            {
                this.ReadRow();
            }
            else if (elementName == RecordTableEnumerator.b("", 8))
            {
                this.ReadHeaderRows();
            }
            else if (elementName == RecordTableEnumerator.b("", 8))
            {
                this.ReadRowGroup();
            }
            else
            {
                this.reader.Skip();
            }
        }
    }

    private void ReadRow()
    {
        // Attributes are read first; this also updates the height tallies and returns the row
        // repeat.
        int rowRepeat = this.ReadRowAttributes();
        // An empty row counts as rowRepeat rows of the axkb style in every column entry defined so
        // far, and columnIndex is left unchanged.
        if (this.reader.IsEmptyElement)
        {
            this.reader.Skip();
            string defaultStyle = this.context.axkb;
            for (int i = 0; i < this.sheetData.badz.Count; i++)
            {
                RowEntry column = (RowEntry)this.sheetData.badz[i];
                Hashtable counts = column.pai;
                if (counts[defaultStyle] == null)
                {
                    counts.Add(defaultStyle, rowRepeat);
                }
                else
                {
                    int count = (int)counts[defaultStyle];
                    counts[defaultStyle] = count + rowRepeat;
                }
            }
            this.rowIndex += rowRepeat;
            return;
        }

        // Cells restart at column 0 for each row. This reset is why ReadRowAttributes captures
        // lastDefinedColumn before the first row.
        this.columnIndex = -1;
        // Holds this row's cell counts per style; cells with no style or the default name share
        // one key.
        Hashtable cellStyleCounts = new Hashtable();
        this.reader.Read();
        while (XmlTextHelper.TryReadHeader(this.reader))
        {
            string elementName = this.reader.LocalName.ToLower();
            if (elementName == RecordTableEnumerator.b("", 17) || elementName == RecordTableEnumerator.b("", 17))
            {
                this.ReadCell(cellStyleCounts, rowRepeat);
            }
            else
            {
                this.reader.Skip();
            }
        }
        if (this.columnIndex > this.maxColumnIndex)
        {
            this.maxColumnIndex = 1023;
        }

        if (cellStyleCounts.Count != 0)
        {
            string dominantStyle = null;
            int dominantCount = 0;
            bool hasDefaultStyle = false;
            // Columns after the last cell, up to maxColumnIndex, are counted as default cells. For
            // example, cells ending at index 9 with a limit of 255 add 246.
            if (this.columnIndex < this.maxColumnIndex)
            {
                if (cellStyleCounts[RecordTableEnumerator.b("", 17)] == null)
                {
                    cellStyleCounts.Add(RecordTableEnumerator.b("", 17), this.maxColumnIndex - this.columnIndex);
                }
                else
                {
                    int count = (int)cellStyleCounts[RecordTableEnumerator.b("", 17)];
                    count += this.maxColumnIndex - this.columnIndex;
                    cellStyleCounts[RecordTableEnumerator.b("", 17)] = count;
                }
            }
            IEnumerator styles = cellStyleCounts.Keys.GetEnumerator();
            while (styles.MoveNext())
            {
                string style = (string)styles.Current;
                int count = (int)cellStyleCounts[style];
                if (style.ToLower() == RecordTableEnumerator.b("", 17))
                {
                    // When the row is shorter than the defined columns, the default key gains
                    // lastDefinedColumn - columnIndex + 1 more.
                    if (this.columnIndex < this.lastDefinedColumn)
                    {
                        count += this.lastDefinedColumn - this.columnIndex + 1;
                    }
                    hasDefaultStyle = true;
                }
                // Strict comparison picks the highest count, and the first style seen wins a tie.
                if (count > dominantCount)
                {
                    dominantCount = count;
                    dominantStyle = style;
                }
            }
            // With no default key present, the winner is dropped unless its count exceeds the
            // columns left from columnIndex to maxColumnIndex.
            if (!hasDefaultStyle && this.columnIndex <= this.maxColumnIndex && dominantCount <= this.maxColumnIndex - this.columnIndex + 1)
            {
                dominantStyle = null;
            }
            // Only a non-default winner is recorded, as a one-based start row, the number of rows
            // and the style name.
            if (dominantStyle != null && dominantStyle.ToLower() != RecordTableEnumerator.b("", 17))
            {
                DefinedNameEntry entry = new DefinedNameEntry();
                entry.amiq = this.rowIndex + 1;
                entry.amir = rowRepeat;
                entry.amis = dominantStyle;
                this.sheetData.baea.Add(entry);
            }
        }
        this.rowIndex += rowRepeat;
    }

    private int ReadRowAttributes()
    {
        // This runs only before the first row, while columnIndex still holds the last index
        // reached by the column definitions.
        if (this.rowIndex == -1)
        {
            this.lastDefinedColumn = this.columnIndex;
        }
        string styleName = null;
        int repeat = 1;
        if (this.reader.HasAttributes)
        {
            while (this.reader.MoveToNextAttribute())
            {
                string attributeName = this.reader.LocalName.ToLower();
                if (attributeName == RecordTableEnumerator.b("", 12))
                {
                    styleName = this.reader.Value;
                }
                else if (attributeName == RecordTableEnumerator.b("", 12))
                {
                    repeat = ParseRepeat(this.reader.Value, this.rowIndex);
                }
            }
            this.reader.MoveToElement();
        }

        // The height tally mirrors the column rule: a resolved style whose height differs from
        // 13.68 by at least 0.0001 is counted by name, and anything else counts as default height.
        if (styleName != null)
        {
            RowStyle style = (RowStyle)this.context.axjp[styleName];
            if (style != null && !(Math.Abs(style.aqzn() - 13.68) < 0.0001))
            {
                if (this.rowStyleCounts[styleName] != null)
                {
                    int count = (int)this.rowStyleCounts[styleName];
                    this.rowStyleCounts[styleName] = count + repeat;
                }
                else
                {
                    this.rowStyleCounts.Add(styleName, repeat);
                }
            }
            else
            {
                this.defaultHeightRowCount += repeat;
            }
        }
        else
        {
            this.defaultHeightRowCount += repeat;
        }
        return repeat;
    }

    private void ReadCell(Hashtable cellStyleCounts, int rowRepeat)
    {
        int repeat = 1;
        string styleName = null;
        if (this.reader.HasAttributes)
        {
            while (this.reader.MoveToNextAttribute())
            {
                string attributeName = this.reader.LocalName.ToLower();
                if (attributeName == RecordTableEnumerator.b("", 3))
                {
                    repeat = ParseRepeat(this.reader.Value, this.columnIndex);
                }
                else if (attributeName == RecordTableEnumerator.b("", 3))
                {
                    styleName = this.reader.Value;
                }
            }
            this.reader.MoveToElement();
        }
        this.reader.Skip();

        // A null style and a case-insensitive match of the default name are merged under one key
        // for the row's tally.
        string countKey = styleName;
        if (styleName == null || string.Compare(styleName, RecordTableEnumerator.b("", 3), true) == 0)
        {
            countKey = RecordTableEnumerator.b("", 3);
        }
        if (cellStyleCounts[countKey] == null)
        {
            cellStyleCounts.Add(countKey, repeat);
        }
        else
        {
            int count = (int)cellStyleCounts[countKey];
            cellStyleCounts[countKey] = count + repeat;
        }

        int offset = 0;
        while (offset < repeat)
        {
            int column = this.columnIndex + offset + 1;
            string columnStyleName = styleName;
            // An unstyled cell inherits the style name of the column entry at its index; with no
            // entry, or an entry without a name, it uses axkb.
            if (styleName == null)
            {
                RowEntry existing = this.sheetData.baeg(column);
                if (existing == null || existing.pag == null)
                {
                    columnStyleName = this.context.axkb;
                }
                else
                {
                    columnStyleName = existing.pag;
                }
            }
            // The loop advances by the returned entry's pac, so each pass covers one whole entry,
            // and pac must be at least 1 for the loop to end. For example, a repeat-4 cell at
            // column 3 that gets back an entry covering 3 to 4 continues at column 5 with 2
            // columns left.
            RowEntry entry = this.sheetData.baeg(column, repeat - offset);
            // Each column entry tallies styles in rows, so rowRepeat is added rather than the cell
            // repeat.
            Hashtable counts = entry.pai;
            if (counts[columnStyleName] == null)
            {
                counts.Add(columnStyleName, rowRepeat);
            }
            else
            {
                int count = (int)counts[columnStyleName];
                counts[columnStyleName] = count + rowRepeat;
            }
            offset += entry.pac;
        }
        this.columnIndex += repeat;
    }
}

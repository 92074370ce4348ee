/*
 * Reads one worksheet element from an XML reader into a worksheet record and a new SheetSection
 * added to the load context. ImportWorksheet picks the target sheet from the element's attributes,
 * applies its style entry and optional range text, then sends each child element to a column, row,
 * title or group reader. Those readers recurse through nested groups and all move the shared
 * currentRow and currentColumn cursors forward. Columns and rows tally how often each non-default
 * format appears, and cells tally styles into per-column records. FinishSheet then turns the
 * tallies into the section's default width and height and writes the title ranges.
 */
using System;
using System.Collections;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Holds parsing state for one sheet at a time; ImportWorksheet calls Reset first, so the cursors
/// and format tallies start over for each sheet.
/// </summary>
internal class WorksheetImporter
{
    private XmlTextReader reader;
    private LoadContext context;
    private WorksheetRecord worksheet;
    private SheetSection section;
    /// <summary>
    /// Title bounds are zero-based indexes; -1 means no title element has been seen yet.
    /// </summary>
    private int titleRowStart;
    private int titleRowEnd;
    private int titleColumnStart;
    private int titleColumnEnd;
    /// <summary>
    /// Both cursors hold the last index already consumed, so the next item starts at cursor + 1 and
    /// -1 means nothing has been read.
    /// </summary>
    private int currentRow;
    private int currentColumn;
    /// <summary>
    /// Maps a format key to the number of rows using it; only formats whose height differs from
    /// 13.68 are tallied here.
    /// </summary>
    private Hashtable rowFormatCounts;
    private Hashtable columnFormatCounts;
    /// <summary>
    /// Columns and rows with no format, an unknown format or the default size are counted here
    /// instead of in the tables.
    /// </summary>
    private int defaultColumnCount;
    private int defaultRowCount;
    /// <summary>
    /// The column cursor as it stood when the first row began, which is the last column declared
    /// before any rows.
    /// </summary>
    private int lastColumn;
    /// <summary>
    /// Starts at 255 and becomes 1023 after any row goes past it; Reset does not change it.
    /// </summary>
    private int maxColumn = 255;

    internal WorksheetImporter(LoadContext context)
    {
        this.context = context;
    }

    private void Reset()
    {
        this.currentRow = this.currentColumn = -1;
        this.titleRowStart = this.titleRowEnd = -1;
        this.titleColumnStart = this.titleColumnEnd = -1;
        this.columnFormatCounts = new Hashtable();
        this.rowFormatCounts = new Hashtable();
    }

    private void FinishSheet()
    {
        // A sheet that was never resolved has nothing to finish.
        if (this.worksheet == null)
            return;
        if (this.titleRowEnd != -1)
        {
            CapabilitySource source = this.worksheet.GetRenderPlanSource();
            // Title rows are passed as 1-based numbers, so a start of 0 and an end of 1 appear as
            // 1 and 2.
            source.vks(string.Concat(new object[]
            {
                RecordTableEnumerator.b("", 9),
                this.titleRowStart + 1,
                RecordTableEnumerator.b("", 9),
                this.titleRowEnd + 1
            }));
        }
        if (this.titleColumnEnd != -1)
            this.worksheet.GetRenderPlanSource().vkq(RecordTableEnumerator.b("", 9) + DateConverter3.atxu(this.titleColumnStart) + RecordTableEnumerator.b("", 9) + DateConverter3.atxu(this.titleColumnEnd));

        // A format must cover more columns than the default ones plus those after lastColumn up to
        // 255. For example, 3 default columns and lastColumn 9 give 3 + 255 - 9 = 249.
        int maxCount = this.defaultColumnCount + 255 - this.lastColumn;
        // Stays at 64.8 when no format tally beats the default count.
        double width = 64.8;
        foreach (string formatKey in this.columnFormatCounts.Keys)
        {
            int count = (int)this.columnFormatCounts[formatKey];
            if (count <= maxCount)
                continue;
            maxCount = count;
            // The threshold rises even when the key has no RowFormat, so a missing format can
            // still block a smaller tally that comes after it.
            RowFormat format = (RowFormat)this.context.axjj[(object)formatKey];
            if (format != null)
                width = format.aebj();
        }
        this.section.badt = width;
        // The width goes to the cell table divided by 72; the section keeps the undivided value.
        this.section.bado.GetCellTable().afpf(width / 72d);
        this.section.badu(this.currentRow);

        double height = 13.68;
        // Unlike the column loop, a row tally only raises the threshold when its format is found.
        maxCount = this.defaultRowCount;
        foreach (string formatKey in this.rowFormatCounts.Keys)
        {
            int count = (int)this.rowFormatCounts[formatKey];
            if (count <= maxCount)
                continue;
            CellFormat6 format = (CellFormat6)this.context.axjh[(object)formatKey];
            if (format == null)
                continue;
            height = format.aqzi();
            maxCount = count;
        }
        // Scaled by 20 and rounded to the nearest integer, so 13.68 gives 273.6 + 0.5, which
        // truncates to 274.
        this.section.bado.GetCellTable().afnp = (ushort)(height * 20d + 0.5);
    }

    /// <summary>
    /// Rewrites a range list into the form the render plan source takes. With a sheet named S,
    /// "S.A1 S.B2" first becomes "A1 B2" and then "A1,B2"; the last step turns ".," back into "."
    /// so spaces after a dot leave no comma.
    /// </summary>
    private void ApplyRangeText(string param)
    {
        param = param.Replace(this.worksheet.GetSheetName() + ".", "");
        param = param.Replace(' ', ',');
        param = param.Replace(".,", ".");
        this.worksheet.GetRenderPlanSource().vld(param);
    }

    /// <summary>
    /// Attribute names are lower-cased before comparison, so their case does not matter.
    /// </summary>
    internal void ImportWorksheet(XmlTextReader xmlReader)
    {
        this.reader = xmlReader;
        this.Reset();
        string entryKey = null;
        string rangeText = null;
        if (this.reader.HasAttributes)
        {
            string sheetKey = null;
            while (this.reader.MoveToNextAttribute())
            {
                string name = this.reader.LocalName.ToLower();
                if (name == "sheetid")
                    sheetKey = this.reader.Value;
                else if (name == "name")
                    entryKey = this.reader.Value;
                else if (name == RecordTableEnumerator.b("", 0))
                    rangeText = this.reader.Value;
            }
            // With no sheetid attribute, the index comes from ssd(); otherwise the key is first
            // turned into an index by sru.
            if (sheetKey == null)
            {
                int index = this.context.axjf.aemy().ssd();
                this.worksheet = this.context.axjf.aemy().sru(index);
            }
            else
            {
                int index = this.context.axjf.aemy().sru(sheetKey);
                this.worksheet = this.context.axjf.aemy().sru(index);
            }
            // Returns from the last attribute to the element, which IsEmptyElement and Read below
            // depend on.
            this.reader.MoveToElement();
        }

        // The section is created and registered before any child is read, because every reader
        // below adds records to it.
        this.section = new SheetSection(this.context, this.worksheet);
        this.context.axjr.Add((object)this.section);
        // The entry found under the name attribute is used without a null check, so the name must
        // match an entry in axjq.
        StyleEntry entry = (StyleEntry)this.context.axjq[(object)entryKey];
        if (!entry.aopq())
            this.worksheet.SetLocking(false, false);
        if (entry.aopp() != null)
        {
            ObjectBinder binder = (ObjectBinder)this.context.axjp[(object)entry.aopp()];
            if (binder != null)
                binder.uig(this.worksheet.GetRenderPlanSource(), this.context);
        }
        // The range text is applied only after the style entry and binder have run.
        if (rangeText != null)
            this.ApplyRangeText(rangeText);

        // An empty sheet element returns here without calling FinishSheet, so no widths, heights
        // or titles are written for it.
        if (this.reader.IsEmptyElement)
        {
            this.reader.Skip();
            return;
        }
        this.reader.Read();
        // Children are matched by lower-cased local name, and unknown elements are skipped whole
        // so the reader stays at sibling level.
        while (XmlReaderFactory2.mra(this.reader))
        {
            string name = this.reader.LocalName.ToLower();
            if (name == RecordTableEnumerator.b("", 0))
                this.ReadColumn();
            else if (name == RecordTableEnumerator.b("", 0))
                this.ReadRow();
            else if (name == RecordTableEnumerator.b("", 0))
                this.ReadTitleRows();
            else if (name == RecordTableEnumerator.b("", 0))
                this.ReadTitleColumns();
            else if (name == RecordTableEnumerator.b("", 0))
                this.ReadColumnGroup();
            else if (name == RecordTableEnumerator.b("", 0))
                this.ReadRowGroup();
            else
                this.reader.Skip();
        }
        // Runs only after every child has been read, so the tallies and cursors are complete.
        this.FinishSheet();
    }

    /// <summary>
    /// A title block covers the columns read inside it, possibly through nested groups.
    /// </summary>
    private void ReadTitleColumns()
    {
        if (this.reader.IsEmptyElement)
        {
            this.reader.Skip();
            return;
        }
        // Only the first title block sets the start, so a later or nested block widens the range
        // instead of moving it. For example, with currentColumn at 2 and two one-column children,
        // start is 3 and end is 4.
        if (this.titleColumnStart == -1)
            this.titleColumnStart = this.currentColumn + 1;
        this.reader.Read();
        while (XmlReaderFactory2.mra(this.reader))
        {
            string name = this.reader.LocalName.ToLower();
            if (name == RecordTableEnumerator.b("", 10))
                this.ReadColumn();
            else if (name == RecordTableEnumerator.b("", 10))
                this.ReadTitleColumns();
            else if (name == RecordTableEnumerator.b("", 10))
                this.ReadColumnGroup();
            else
                this.reader.Skip();
        }
        // The end is the last column consumed, so an empty-bodied block leaves end = start - 1.
        this.titleColumnEnd = this.currentColumn;
    }

    /// <summary>
    /// Groups keep no state of their own; they only recurse, so their children advance the same
    /// cursors as top-level ones.
    /// </summary>
    private void ReadColumnGroup()
    {
        if (this.reader.IsEmptyElement)
        {
            this.reader.Skip();
            return;
        }
        this.reader.Read();
        while (XmlReaderFactory2.mra(this.reader))
        {
            string name = this.reader.LocalName.ToLower();
            if (name == RecordTableEnumerator.b("", 8))
                this.ReadColumn();
            else if (name == RecordTableEnumerator.b("", 8))
                this.ReadTitleColumns();
            else if (name == RecordTableEnumerator.b("", 8))
                this.ReadColumnGroup();
            else
                this.reader.Skip();
        }
    }

    private double PointsToColumnWidth(double points)
    {
        int pixels = (int)(points * this.context.axje / 72d);
        RowCollection sheets = this.context.axjf.aemy();
        int charWidth = sheets.stn();
        sheets.stm();
        int padding = sheets.sto();
        double width;
        if (pixels >= charWidth + padding)
            width = (int)((pixels - 5) * 100d / charWidth + 0.5) / 100d;
        else
            width = 1d * pixels / (charWidth + padding);
        return width;
    }

    /// <summary>
    /// The attributes read here are "index" (a format key), "cnt" (a repeat count, default 1) and
    /// "attr" (a style name).
    /// </summary>
    private void ReadColumn()
    {
        string formatKey = null;
        int count = 1;
        string style = null;
        if (this.reader.HasAttributes)
        {
            while (this.reader.MoveToNextAttribute())
            {
                string name = this.reader.LocalName.ToLower();
                if (name == "index")
                    formatKey = this.reader.Value;
                else if (name == "cnt")
                    count = this.ParseCount(this.reader.Value);
                else if (name == "attr")
                    style = this.reader.Value;
            }
        }
        this.reader.Skip();

        // Tallies by format. For example, two columns with cnt 3 and the same non-default key add
        // 6 to that key's count.
        if (formatKey == null)
        {
            this.defaultColumnCount += count;
        }
        else
        {
            RowFormat format = (RowFormat)this.context.axjj[(object)formatKey];
            if (format == null || Math.Abs(format.aebj() - 64.8) < 0.0001)
                this.defaultColumnCount += count;
            else if (this.columnFormatCounts[(object)formatKey] != null)
                this.columnFormatCounts[(object)formatKey] = (object)((int)this.columnFormatCounts[(object)formatKey] + count);
            else
                this.columnFormatCounts.Add((object)formatKey, (object)count);
        }

        // Each column element becomes one record covering count columns, which ReadRow and
        // ReadCell later fill with style tallies.
        CellRecord5 record = new CellRecord5();
        if (style != null)
        {
            record.pae = style;
            object styleIndex = this.context.axjg[(object)style];
            if (styleIndex != null)
            {
                CellFormat7 cellFormat = this.context.axjf.aemy().std().aacm((int)styleIndex);
                // When the format's anvl() is non-empty, the index comes from a second aacm call;
                // otherwise the style index is stored as it is.
                if (!string.IsNullOrEmpty(cellFormat.anvl()))
                    record.paf = this.context.axjf.aemy().std().aacm(cellFormat, (int)styleIndex);
                else
                    record.paf = (int)styleIndex;
            }
        }
        else
        {
            // Columns without a style get the context's axjt style and index 15.
            record.pae = this.context.axjt;
            record.paf = 15;
        }
        // The record starts after the cursor. For example, a cursor of 4 and cnt 3 give pab 5 and
        // paa 3, and the cursor moves to 7; checked arithmetic throws OverflowException on
        // overflow.
        record.pab = this.currentColumn + 1;
        record.paa = count;
        this.currentColumn = checked(this.currentColumn + count);
        this.section.badq.Add((object)record);
    }

    /// <summary>
    /// int.Parse throws on non-numeric or out-of-range text, and values below 1 throw
    /// FormatException, so every count moves the cursors forward.
    /// </summary>
    private int ParseCount(string value)
    {
        int count = int.Parse(value);
        if (count < 1)
            throw new FormatException();
        return count;
    }

    private void ReadTitleRows()
    {
        if (this.reader.IsEmptyElement)
        {
            this.reader.Skip();
            return;
        }
        // Same rule as for title columns: the first block fixes the start and the end follows the
        // row cursor.
        if (this.titleRowStart == -1)
            this.titleRowStart = this.currentRow + 1;
        this.reader.Read();
        while (XmlReaderFactory2.mra(this.reader))
        {
            string name = this.reader.LocalName.ToLower();
            if (name == RecordTableEnumerator.b("", 12))
                this.ReadRow();
            else if (name == RecordTableEnumerator.b("", 12))
                this.ReadTitleRows();
            else if (name == RecordTableEnumerator.b("", 12))
                this.ReadRowGroup();
            else
                this.reader.Skip();
        }
        this.titleRowEnd = this.currentRow;
    }

    /// <summary>
    /// Only recurses into rows, title rows and nested groups.
    /// </summary>
    private void ReadRowGroup()
    {
        if (this.reader.IsEmptyElement)
        {
            this.reader.Skip();
            return;
        }
        this.reader.Read();
        while (XmlReaderFactory2.mra(this.reader))
        {
            string name = this.reader.LocalName.ToLower();
            if (name == RecordTableEnumerator.b("", 11))
                this.ReadRow();
            else if (name == RecordTableEnumerator.b("", 11))
                this.ReadTitleRows();
            else if (name == RecordTableEnumerator.b("", 11))
                this.ReadRowGroup();
            else
                this.reader.Skip();
        }
    }

    private void ReadRow()
    {
        // Reads the attributes first, because ReadRowAttributes records lastColumn at the first
        // row and tallies the row format.
        int count = this.ReadRowAttributes();
        if (this.reader.IsEmptyElement)
        {
            this.reader.Skip();
            // An empty row adds its count to the default style of every column record, so 5 empty
            // rows add 5 to each column.
            string style = this.context.axjt;
            for (int index = 0; index < this.section.badq.Count; ++index)
            {
                CellRecord5 columnRecord = (CellRecord5)this.section.badq[index];
                Hashtable styleCounts = columnRecord.pag;
                if (styleCounts[(object)style] == null)
                    styleCounts.Add((object)style, (object)count);
                else
                    styleCounts[(object)style] = (object)((int)styleCounts[(object)style] + count);
            }
            this.currentRow = checked(this.currentRow + count);
            return;
        }

        // The column cursor restarts for each non-empty row, and cellStyles counts cells per style
        // for this row alone.
        this.currentColumn = -1;
        Hashtable cellStyles = new Hashtable();
        this.reader.Read();
        while (XmlReaderFactory2.mra(this.reader))
        {
            string name = this.reader.LocalName.ToLower();
            if (name == RecordTableEnumerator.b("", 7) || name == RecordTableEnumerator.b("", 7))
                this.ReadCell(cellStyles, count);
            else
                this.reader.Skip();
        }

        if (this.currentColumn > this.maxColumn)
            this.maxColumn = 1023;

        if (cellStyles.Count != 0)
        {
            string rowStyle = null;
            int rowStyleCount = 0;
            bool reachesEnd = false;
            // Columns left between the row's end and maxColumn are added to the special key's
            // tally. For example, cursor 9 with maxColumn 255 adds 246.
            if (this.currentColumn < this.maxColumn)
            {
                if (cellStyles[(object)RecordTableEnumerator.b("", 7)] == null)
                    cellStyles.Add((object)RecordTableEnumerator.b("", 7), (object)(this.maxColumn - this.currentColumn));
                else
                    cellStyles[(object)RecordTableEnumerator.b("", 7)] = (object)((int)cellStyles[(object)RecordTableEnumerator.b("", 7)] + (this.maxColumn - this.currentColumn));
            }
            // Picks the style with the most cells. The test is strict, so a tie keeps whichever
            // key comes first, and Hashtable enumeration order is unspecified.
            foreach (string key in cellStyles.Keys)
            {
                int styleCount = (int)cellStyles[(object)key];
                if (key.ToLower() == RecordTableEnumerator.b("", 7))
                {
                    // The special key is also credited with the declared columns past the row's
                    // end, and seeing it marks the row as reaching the end.
                    if (this.currentColumn < this.lastColumn)
                        styleCount += this.lastColumn - this.currentColumn + 1;
                    reachesEnd = true;
                }
                if (styleCount > rowStyleCount)
                {
                    rowStyleCount = styleCount;
                    rowStyle = key;
                }
            }
            // Without the special key, the winner is dropped when its count does not exceed the
            // span from the cursor to maxColumn inclusive.
            if (!reachesEnd && this.currentColumn <= this.maxColumn && rowStyleCount <= this.maxColumn - this.currentColumn + 1)
                rowStyle = null;
            // A row-level style record is written only when the winner is a real style. For
            // example, currentRow 4 and count 2 give amil 5 and amim 2.
            if (rowStyle != null && rowStyle.ToLower() != RecordTableEnumerator.b("", 7))
            {
                ValueRecord record = new ValueRecord();
                record.amil = this.currentRow + 1;
                record.amim = count;
                record.amin = rowStyle;
                this.section.badr.Add((object)record);
            }
        }
        // Runs on both the empty and non-empty paths, so row indexes stay aligned with the repeat
        // counts.
        this.currentRow = checked(this.currentRow + count);
    }

    private int ReadRowAttributes()
    {
        // Only true before the first row has been counted, which fixes lastColumn at the columns
        // declared ahead of the rows.
        if (this.currentRow == -1)
            this.lastColumn = this.currentColumn;
        string formatKey = null;
        int count = 1;
        if (this.reader.HasAttributes)
        {
            while (this.reader.MoveToNextAttribute())
            {
                string name = this.reader.LocalName.ToLower();
                if (name == RecordTableEnumerator.b("", 5))
                    formatKey = this.reader.Value;
                else if (name == RecordTableEnumerator.b("", 5))
                    count = this.ParseCount(this.reader.Value);
            }
            this.reader.MoveToElement();
        }

        if (formatKey == null)
        {
            this.defaultRowCount += count;
            return count;
        }
        CellFormat6 format = (CellFormat6)this.context.axjh[(object)formatKey];
        // Heights within 0.0001 of 13.68, and unknown keys, count as default.
        if (format == null || Math.Abs(format.aqzi() - 13.68) < 0.0001)
            this.defaultRowCount += count;
        else if (this.rowFormatCounts[(object)formatKey] != null)
            this.rowFormatCounts[(object)formatKey] = (object)((int)this.rowFormatCounts[(object)formatKey] + count);
        else
            this.rowFormatCounts.Add((object)formatKey, (object)count);
        return count;
    }

    /// <summary>
    /// rowStyles counts cells per style for this row, while rowCount is how many rows each tally in
    /// the column records stands for.
    /// </summary>
    private void ReadCell(Hashtable rowStyles, int rowCount)
    {
        int count = 1;
        string style = null;
        if (this.reader.HasAttributes)
        {
            while (this.reader.MoveToNextAttribute())
            {
                string name = this.reader.LocalName.ToLower();
                if (name == "cnt")
                    count = this.ParseCount(this.reader.Value);
                else if (name == "index")
                    style = this.reader.Value;
            }
            this.reader.MoveToElement();
        }
        this.reader.Skip();

        // A missing style and the special name, compared without regard to case, share one key in
        // the row tally.
        string key = style;
        if (style == null || string.Compare(style, RecordTableEnumerator.b("", 0), true) == 0)
            key = RecordTableEnumerator.b("", 0);
        if (rowStyles[(object)key] == null)
            rowStyles.Add((object)key, (object)count);
        else
            rowStyles[(object)key] = (object)((int)rowStyles[(object)key] + count);

        int offset = 0;
        while (offset < count)
        {
            int column = checked(this.currentColumn + offset + 1);
            string cellStyle = style;
            if (style == null)
            {
                // A cell without a style takes its column's style, or axjt; the choice is made at
                // the first column of each span and used for that whole span.
                CellRecord5 columnRecord = this.section.badx(column);
                if (columnRecord != null && columnRecord.pae != null)
                    cellStyle = columnRecord.pae;
                else
                    cellStyle = this.context.axjt;
            }
            // Each pass tallies one record returned by badx and moves on by its paa, so the loop
            // needs paa to be at least 1 to finish.
            CellRecord5 span = this.section.badx(column, count - offset);
            Hashtable styleCounts = span.pag;
            if (styleCounts[(object)cellStyle] == null)
                styleCounts.Add((object)cellStyle, (object)rowCount);
            else
                styleCounts[(object)cellStyle] = (object)((int)styleCounts[(object)cellStyle] + rowCount);
            offset += span.paa;
        }
        // The cursor moves by the full repeat count, whatever spans the loop went through.
        this.currentColumn = checked(this.currentColumn + count);
    }
}

/*
 * Reads one sheet element from an XmlTextReader and builds a CellStyle3 layout for it, which is
 * added to the shared context. ReadDocument picks the target sheet, applies the format, shape and
 * print-area attributes, then hands child elements to the column, row, group and container
 * readers, which call each other recursively. These readers share cursor state (currentRow,
 * currentColumn), the repeat ranges, and tallies of how many columns and rows use each width or
 * height key. Once the element has been read, ApplyLayout turns the tallies into default width and
 * height and writes the repeat ranges to the sheet's page setup. ResetState must run before the
 * cursors are used, and ReadDocument does this first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

using MellaRio.Core.Spreadsheet.Collections;

internal class SheetXmlImporter
{
    private XmlTextReader reader;
    private WorkbookContext3 context;
    private WorkbookContext sheet;
    private CellStyle3 layout;
    /// <summary>
    /// Repeat ranges hold zero-based row and column indices; -1 means no group of that kind has
    /// been seen.
    /// </summary>
    private int repeatRowStart;
    private int repeatRowEnd;
    private int repeatColumnStart;
    private int repeatColumnEnd;
    /// <summary>
    /// Index of the last row or column consumed so far, or -1 before any; each reader advances it
    /// by the element's count or span.
    /// </summary>
    private int currentRow;
    private int currentColumn;
    /// <summary>
    /// Counts keyed by height or width key, holding only keys whose size differs from the built-in
    /// default (13.68 or 64.8).
    /// </summary>
    private Hashtable rowHeightCounts;
    private Hashtable columnWidthCounts;
    private int defaultWidthColumnCount;
    private int defaultHeightRowCount;
    /// <summary>
    /// Value of currentColumn when the first row is read, i.e. the last column index covered by
    /// column elements.
    /// </summary>
    private int definedColumnCount;
    /// <summary>
    /// Starts at 255 and becomes 1023 once any row runs past it; ResetState does not restore it,
    /// nor the default counts or definedColumnCount.
    /// </summary>
    private int maxColumn = 255;

    internal SheetXmlImporter(WorkbookContext3 context)
    {
        this.context = context;
    }

    private void ResetState()
    {
        // Setting the cursors to -1 makes the first element land on index 0, because each reader
        // uses cursor + 1 as its start.
        currentRow = currentColumn = -1;
        repeatRowStart = repeatRowEnd = -1;
        repeatColumnStart = repeatColumnEnd = -1;
        columnWidthCounts = new Hashtable();
        rowHeightCounts = new Hashtable();
    }

    private void ApplyLayout()
    {
        if (sheet == null)
            return;

        // Indices are written one-based; for example, rows 0..1 produce 1 and 2 in the
        // concatenated string passed to wgj.
        if (repeatRowEnd != -1)
        {
            CellFormat11 pageSetup = sheet.lpe();
            object[] parts = new object[4];
            parts[0] = RecordTableEnumerator.b("", 1);
            parts[1] = repeatRowStart + 1;
            parts[2] = RecordTableEnumerator.b("", 1);
            parts[3] = repeatRowEnd + 1;
            pageSetup.wgj(string.Concat(parts));
        }

        if (repeatColumnEnd != -1)
            sheet.lpe().wgh(RecordTableEnumerator.b("", 1) + DateConverter.avfu(repeatColumnStart) + RecordTableEnumerator.b("", 1) + DateConverter.avfu(repeatColumnEnd));

        // A width key replaces 64.8 only if more columns use it than use the default width or lie
        // beyond the defined columns. For example, 3 default columns and 10 defined columns give 3
        // + 255 - 10 = 248. Each winner raises the threshold, so the largest count wins, and on a
        // tie the key seen first in Hashtable order stays.
        int threshold = defaultWidthColumnCount + 255 - definedColumnCount;
        double defaultWidth = 64.8;
        IEnumerator widthKeys = columnWidthCounts.Keys.GetEnumerator();
        while (widthKeys.MoveNext())
        {
            string key = (string)widthKeys.Current;
            int count = (int)columnWidthCounts[key];
            if (count <= threshold)
                continue;

            threshold = count;
            // A key with no metrics still raises the threshold but leaves the width unchanged,
            // whereas the height loop skips such keys before raising it.
            FontMetrics metrics = (FontMetrics)context.aysl[key];
            if (metrics != null)
                defaultWidth = metrics.afcg();
        }

        layout.bbnw = defaultWidth;
        // The same width is stored on the layout and also passed, divided by 72, to the page
        // object.
        layout.bbnr.lnm().agph(defaultWidth / 72d);
        layout.bbnx(currentRow);

        double defaultHeight = 13.68;
        // A height key must be used by more rows than use the default height before it becomes the
        // default.
        threshold = defaultHeightRowCount;
        IEnumerator heightKeys = rowHeightCounts.Keys.GetEnumerator();
        while (heightKeys.MoveNext())
        {
            string key = (string)heightKeys.Current;
            int count = (int)rowHeightCounts[key];
            if (count <= threshold)
                continue;

            CellFormat9 format = (CellFormat9)context.borderTable[key];
            if (format == null)
                continue;

            defaultHeight = format.asgq();
            threshold = count;
        }

        // Height is stored in twentieths, rounded to the nearest unit: 13.68 * 20 + 0.5 = 274.1,
        // which truncates to 274.
        layout.bbnr.lnm().agoq = (ushort)(defaultHeight * 20d + 0.5);
    }

    private void ApplyPrintArea(string area)
    {
        // Removes the sheet name followed by a separator, then turns space-separated ranges into a
        // comma-separated list before storing it as the print area.
        area = area.Replace(sheet.lns() + RecordTableEnumerator.b("", 13), "");
        area = area.Replace(' ', ',');
        area = area.Replace(RecordTableEnumerator.b("", 13), RecordTableEnumerator.b("", 13));
        sheet.lpe().wgc(area);
    }

    internal void ReadDocument(XmlTextReader xmlReader)
    {
        reader = xmlReader;
        ResetState();
        string formatKey = null;
        string printArea = null;

        // Without attributes, sheet keeps whatever it held before and formatKey stays null.
        if (xmlReader.HasAttributes)
        {
            string sheetName = null;
            while (xmlReader.MoveToNextAttribute())
            {
                string name = xmlReader.LocalName.ToLower();
                if (name == RecordTableEnumerator.b("", 10))
                    sheetName = xmlReader.Value;
                else if (name == RecordTableEnumerator.b("", 10))
                    formatKey = xmlReader.Value;
                else if (name == RecordTableEnumerator.b("", 10))
                    printArea = xmlReader.Value;
            }

            // With no name attribute, the sheet at the index returned by tdd() is used; otherwise
            // the sheet is looked up by name.
            if (sheetName == null)
            {
                int index = context.aysh.afnx().tdd();
                sheet = context.aysh.afnx().tco(index);
            }
            else
            {
                int index = context.aysh.afnx().tci(sheetName);
                sheet = context.aysh.afnx().tco(index);
            }

            // Returns the reader from the last attribute to the element, so that IsEmptyElement
            // and Read act on the element itself.
            xmlReader.MoveToElement();
        }

        // The layout is registered before the children are read, so it is in the context even if
        // reading stops early.
        layout = new CellStyle3(context, sheet);
        context.ayst.Add(layout);
        FormatReference format = (FormatReference)context.ayss[formatKey];
        if (!format.apvq())
            sheet.lni(false, false);

        if (format.apvr() != null)
        {
            ShapeBuilder builder = (ShapeBuilder)context.aysr[format.apvr()];
            if (builder != null)
                builder.usz(sheet.lpe(), context);
        }

        if (printArea != null)
            ApplyPrintArea(printArea);

        // An empty sheet element returns without ApplyLayout, so the layout keeps its constructed
        // defaults.
        if (xmlReader.IsEmptyElement)
        {
            xmlReader.Skip();
            return;
        }

        // Read moves to the first child; each branch below consumes its whole element, so the loop
        // advances until ReaderHelper.mzb returns false.
        xmlReader.Read();
        while (ReaderHelper.mzb(xmlReader))
        {
            string name = xmlReader.LocalName.ToLower();

            // The name-to-case map is built lazily once and kept in a static field, so every
            // instance shares it.
            if (LookupTables2.AttributeIndexMap == null)
            {
                Dictionary<string, int> dictionary = new Dictionary<string, int>(6);
                dictionary.Add("tableline", 0);
                dictionary.Add("padding", 1);
                dictionary.Add("cursor", 2);
                dictionary.Add("cell", 3);
                dictionary.Add("parser", 4);
                dictionary.Add("shareditem", 5);
                LookupTables2.AttributeIndexMap = dictionary;
            }

            int index;
            // Elements not in the map are skipped together with their subtree.
            if (!LookupTables2.AttributeIndexMap.TryGetValue(name, out index))
            {
                xmlReader.Skip();
                continue;
            }

            switch (index)
            {
                case 0:
                    ReadColumn();
                    break;
                case 1:
                    ReadRow();
                    break;
                case 2:
                    ReadRowGroup();
                    break;
                case 3:
                    ReadColumnGroup();
                    break;
                case 4:
                    ReadColumns();
                    break;
                case 5:
                    ReadRows();
                    break;
                default:
                    xmlReader.Skip();
                    break;
            }
        }

        ApplyLayout();
    }

    private void ReadColumnGroup()
    {
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }

        // Only the first column group sets the start, while every group that finishes moves the
        // end. For example, after columns 0..2, a group of two columns gives start 3 and end 4.
        if (repeatColumnStart == -1)
            repeatColumnStart = currentColumn + 1;

        reader.Read();
        while (ReaderHelper.mzb(reader))
        {
            string name = reader.LocalName.ToLower();
            if (name == RecordTableEnumerator.b("", 13))
                ReadColumn();
            else if (name == RecordTableEnumerator.b("", 13))
                ReadColumnGroup();
            else if (name == RecordTableEnumerator.b("", 13))
                ReadColumns();
            else
                reader.Skip();
        }

        repeatColumnEnd = currentColumn;
    }

    private void ReadColumns()
    {
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }

        reader.Read();
        while (ReaderHelper.mzb(reader))
        {
            string name = reader.LocalName.ToLower();
            if (name == RecordTableEnumerator.b("", 8))
                ReadColumn();
            else if (name == RecordTableEnumerator.b("", 8))
                ReadColumnGroup();
            else if (name == RecordTableEnumerator.b("", 8))
                ReadColumns();
            else
                reader.Skip();
        }
    }

    private double ToColumnWidth(double points)
    {
        // Converts points to pixels using context.aysg per 72 points, then to a character-based
        // width.
        int pixels = (int)(points * context.aysg / 72d);
        SheetContext3 sheetContext = context.aysh.afnx();
        int charWidth = sheetContext.tbq();
        sheetContext.tco();
        int padding = sheetContext.tej();
        double width = 0d;

        // For wide columns the result is (pixels - 5) / charWidth rounded to two decimals; for
        // example, 64 pixels with charWidth 7 gives 8.43. Narrow columns use a plain fraction of
        // charWidth + padding, so with padding 5, 6 pixels gives 0.5.
        if (pixels >= charWidth + padding)
            width = (int)((pixels - 5) * 100d / charWidth + 0.5) / 100d;
        else
            width = 1d * pixels / (charWidth + padding);

        return width;
    }

    private void ReadColumn()
    {
        string widthKey = null;
        int count = 1;
        string styleKey = null;

        if (reader.HasAttributes)
        {
            // int.Parse throws a FormatException if the count attribute is not numeric.
            while (reader.MoveToNextAttribute())
            {
                string name = reader.LocalName.ToLower();
                if (name == RecordTableEnumerator.b("", 7))
                    widthKey = reader.Value;
                else if (name == RecordTableEnumerator.b("", 7))
                    count = int.Parse(reader.Value);
                else if (name == RecordTableEnumerator.b("", 7))
                    styleKey = reader.Value;
            }
        }
        // The column element is consumed here, so all later work uses only the values collected
        // from its attributes.
        reader.Skip();

        if (widthKey != null)
        {
            FontMetrics metrics = (FontMetrics)context.aysl[widthKey];
            // A width counts toward the tally only if its key resolves to metrics that differ from
            // 64.8 by at least 0.0001; unknown keys and the default width count as default
            // columns.
            if (metrics != null && !(Math.Abs(metrics.afcg() - 64.8) < 0.0001))
            {
                if (columnWidthCounts[widthKey] != null)
                {
                    int total = (int)columnWidthCounts[widthKey];
                    columnWidthCounts[widthKey] = total + count;
                }
                else
                    columnWidthCounts.Add(widthKey, count);
            }
            else
                defaultWidthColumnCount += count;
        }
        else
            defaultWidthColumnCount += count;

        ColumnBlock2 block = new ColumnBlock2();
        if (styleKey != null)
        {
            block.pjr = styleKey;
            object styleIndex = context.aysi[styleKey];
            if (styleIndex != null)
            {
                CellStyle5 style = context.aysh.afnx().tea().aayo((int)styleIndex);
                // If the style's apbl() is empty, the raw index is used; otherwise aayo(style,
                // index) supplies the index.
                if (style.apbl() == null || style.apbl() == "")
                    block.pjs = (int)styleIndex;
                else
                    block.pjs = context.aysh.afnx().tea().aayo(style, (int)styleIndex);
            }
        }
        else
        {
            // An unstyled column block gets the root prefix key and style index 15.
            block.pjr = context.rootPrefix;
            block.pjs = 15;
        }

        // The block covers count columns starting after the cursor; for example, with
        // currentColumn 4 and count 3, the block starts at 5 and the cursor moves to 7.
        block.pjo = currentColumn + 1;
        block.pjn = count;
        currentColumn += count;
        layout.bbnt.Add(block);
    }

    private void ReadRowGroup()
    {
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }

        // As with column groups, the first group fixes the start row and each group that finishes
        // sets the end row.
        if (repeatRowStart == -1)
            repeatRowStart = currentRow + 1;

        reader.Read();
        while (ReaderHelper.mzb(reader))
        {
            string name = reader.LocalName.ToLower();
            if (name == RecordTableEnumerator.b("", 7))
                ReadRow();
            else if (name == RecordTableEnumerator.b("", 7))
                ReadRowGroup();
            else if (name == RecordTableEnumerator.b("", 7))
                ReadRows();
            else
                reader.Skip();
        }

        repeatRowEnd = currentRow;
    }

    private void ReadRows()
    {
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }

        reader.Read();
        while (ReaderHelper.mzb(reader))
        {
            string name = reader.LocalName.ToLower();
            if (name == RecordTableEnumerator.b("", 18))
                ReadRow();
            else if (name == RecordTableEnumerator.b("", 18))
                ReadRowGroup();
            else if (name == RecordTableEnumerator.b("", 18))
                ReadRows();
            else
                reader.Skip();
        }
    }

    private void ReadRow()
    {
        // Attributes are read first, while the reader is still on the row element;
        // ReadRowAttributes returns the reader to the element afterwards.
        int rowCount = ReadRowAttributes();

        // An empty row adds its row count to the root prefix tally of every column block, then
        // advances the row cursor.
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            string key = context.rootPrefix;
            for (int index = 0; index < layout.bbnt.Count; index++)
            {
                ColumnBlock2 block = (ColumnBlock2)layout.bbnt[index];
                Hashtable counts = block.pjt;
                if (counts[key] == null)
                    counts.Add(key, rowCount);
                else
                {
                    int total = (int)counts[key];
                    counts[key] = total + rowCount;
                }
            }
            currentRow += rowCount;
            return;
        }

        // Cells in this row are placed starting at column 0, and cellCounts collects how many
        // columns each style key covers.
        currentColumn = -1;
        Hashtable cellCounts = new Hashtable();
        reader.Read();
        while (ReaderHelper.mzb(reader))
        {
            string name = reader.LocalName.ToLower();
            if (name == RecordTableEnumerator.b("", 15) || name == RecordTableEnumerator.b("", 15))
                ReadCell(cellCounts, rowCount);
            else
                reader.Skip();
        }

        if (currentColumn > maxColumn)
            maxColumn = 1023;

        if (cellCounts.Count != 0)
        {
            string bestKey = null;
            int bestCount = 0;
            bool matched = false;

            // The row is padded out to maxColumn under the padding key. For example, with
            // currentColumn 9 and maxColumn 255, 246 columns are added.
            if (currentColumn < maxColumn)
            {
                if (cellCounts[RecordTableEnumerator.b("", 15)] == null)
                    cellCounts.Add(RecordTableEnumerator.b("", 15), maxColumn - currentColumn);
                else
                {
                    int total = (int)cellCounts[RecordTableEnumerator.b("", 15)];
                    total += maxColumn - currentColumn;
                    cellCounts[RecordTableEnumerator.b("", 15)] = total;
                }
            }

            IEnumerator keys = cellCounts.Keys.GetEnumerator();
            while (keys.MoveNext())
            {
                string key = (string)keys.Current;
                int count = (int)cellCounts[key];
                // The padding key also gets credit for defined columns the row did not reach, and
                // it marks the row as matched.
                if (key.ToLower() == RecordTableEnumerator.b("", 15))
                {
                    if (currentColumn < definedColumnCount)
                        count += definedColumnCount - currentColumn + 1;
                    matched = true;
                }

                if (count > bestCount)
                {
                    bestCount = count;
                    bestKey = key;
                }
            }

            // If nothing matched and the winning count does not cover more than the columns from
            // the cursor to maxColumn, no row style is chosen.
            if (!matched && currentColumn <= maxColumn && bestCount <= maxColumn - currentColumn + 1)
                bestKey = null;

            // A row style entry is recorded only when the winner is a real style rather than the
            // padding key; it starts at the next row and spans rowCount rows.
            if (bestKey != null && bestKey.ToLower() != RecordTableEnumerator.b("", 15))
            {
                EntryInfo entry = new EntryInfo();
                entry.StartIndex = currentRow + 1;
                entry.anmg = rowCount;
                entry.Tag = bestKey;
                layout.bbnu.Add(entry);
            }
        }

        currentRow += rowCount;
    }

    private int ReadRowAttributes()
    {
        // The first row records the last column index reached by the column elements; for example,
        // column counts 3 and 2 leave currentColumn at 4.
        if (currentRow == -1)
            definedColumnCount = currentColumn;

        string heightKey = null;
        int count = 1;

        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                string name = reader.LocalName.ToLower();
                if (name == RecordTableEnumerator.b("", 19))
                    heightKey = reader.Value;
                else if (name == RecordTableEnumerator.b("", 19))
                    count = int.Parse(reader.Value);
            }
            reader.MoveToElement();
        }

        if (heightKey != null)
        {
            CellFormat9 format = (CellFormat9)context.borderTable[heightKey];
            // As with widths, a height is tallied only if its key resolves to a format that
            // differs from 13.68; otherwise the rows count as default.
            if (format != null && !(Math.Abs(format.asgq() - 13.68) < 0.0001))
            {
                if (rowHeightCounts[heightKey] != null)
                {
                    int total = (int)rowHeightCounts[heightKey];
                    rowHeightCounts[heightKey] = total + count;
                }
                else
                    rowHeightCounts.Add(heightKey, count);
            }
            else
                defaultHeightRowCount += count;
        }
        else
            defaultHeightRowCount += count;

        return count;
    }

    private void ReadCell(Hashtable rowCounts, int rowCount)
    {
        int span = 1;
        string styleKey = null;

        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                string name = reader.LocalName.ToLower();
                if (name == RecordTableEnumerator.b("", 2))
                    span = int.Parse(reader.Value);
                else if (name == RecordTableEnumerator.b("", 2))
                    styleKey = reader.Value;
            }
            reader.MoveToElement();
        }
        // The cell's content is skipped; only its span and style feed the tallies.
        reader.Skip();

        string rowKey = styleKey;
        // A missing style and a case-insensitive match to the special key are merged under one
        // key, so both add to the same row count.
        if (styleKey == null || string.Compare(styleKey, RecordTableEnumerator.b("", 2), true) == 0)
            rowKey = RecordTableEnumerator.b("", 2);

        if (rowCounts[rowKey] == null)
            rowCounts.Add(rowKey, span);
        else
        {
            int total = (int)rowCounts[rowKey];
            rowCounts[rowKey] = total + span;
        }

        for (int offset = 0; offset < span; offset++)
        {
            int column = currentColumn + offset + 1;
            string cellKey = styleKey;
            // An unstyled cell takes the key of the column block under it, or the root prefix if
            // there is none.
            if (styleKey == null)
            {
                ColumnBlock2 block = layout.bboa(column);
                if (block == null || block.pjr == null)
                    cellKey = context.rootPrefix;
                else
                    cellKey = block.pjr;
            }

            // bbob returns the block at this column for the remaining span, and its tally for the
            // key is raised by rowCount.
            ColumnBlock2 target = layout.bbob(column, span - offset);
            Hashtable counts = target.pjt;
            if (counts[cellKey] == null)
                counts.Add(cellKey, rowCount);
            else
            {
                int total = (int)counts[cellKey];
                counts[cellKey] = total + rowCount;
            }

            // Skips the rest of the returned block's columns; for example, with span 4 and a block
            // of 2, the next pass starts at offset 2.
            offset += target.pjn - 1;
        }

        currentColumn += span;
    }
}

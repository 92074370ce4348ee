/*
 * Converts structured table references between text and a 14-byte binary record.
 * EncodeExternalReference parses a reference string into the record; FormatRecordTokens turns a
 * record back into reference text; ReadRecordHeader turns it into an absolute cell range. All
 * three share one layout: an external-sheet index at bytes 2–3, a 16-bit options word at 4–5 whose
 * bits 0–1 are a mode and bits 2–6 an item kind, a 32-bit table id at 6–9, and first and last
 * column positions within the table at 10–11 and 12–13. Book and sheet come from the index through
 * rows.srz(), and the table is looked up by id in that sheet's lgl() list. When the encoder cannot
 * resolve a table or column it sets 0x30 in byte 5, which both decoders reject.
 */
using System;
using System.Collections.Generic;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal class FormulaRecordCodec
{
    /// <summary>
    /// Decodes the record at offset into reference text. row and column are the position of the
    /// formula being rendered, and cell supplies its sheet; together they decide whether the table
    /// name is written. Every failed check returns the same fixed string from
    /// RecordTableEnumerator.b instead of null.
    /// </summary>
    internal static string FormatRecordTokens(RowCollection rows, Cell3 cell, byte[] data, int offset, int row, int column)
    {
        int hdc = 15;
        int index = BitConverter.ToUInt16(data, offset + 2);
        ushort flags = BitConverter.ToUInt16(data, offset + 4);
        int tableId = BitConverter.ToInt32(data, offset + 6);
        int book = rows.srz().lwg(index);
        int sheet = rows.srz().lwf(index);
        // Only references into the current book, rows.ssc(), are rendered; any other book gets the
        // fallback string.
        if (book != rows.ssc())
        {
            return RecordTableEnumerator.b("", hdc);
        }
        if (sheet < 0 || sheet > rows.Count)
        {
            return RecordTableEnumerator.b("", hdc);
        }
        BlockGroup table = rows.sru(sheet).lgl().FindById(tableId);
        if (table == null)
        {
            return RecordTableEnumerator.b("", hdc);
        }
        // Bits 0x30 of byte 5 are the marker EncodeExternalReference writes when it could not
        // resolve the table or its columns.
        if ((data[offset + 5] & 0x30) != 0)
        {
            return RecordTableEnumerator.b("", hdc);
        }
        int first = BitConverter.ToUInt16(data, offset + 10);
        int last = BitConverter.ToUInt16(data, offset + 12);
        // An out-of-range first column rejects the record, but an out-of-range last column is
        // clamped to the first, so the reference degrades to a single column.
        if (first >= table.qhq().Count)
        {
            return RecordTableEnumerator.b("", hdc);
        }
        if (last >= table.qhq().Count)
        {
            last = first;
        }
        // Options 1089 (1024 | 64 | 1), for example, gives mode 1 and kind 16.
        int mode = flags & 3;
        StringBuilder builder = new StringBuilder();
        int kind = flags >> 2 & 31;
        // Kinds 8 and 16 always write the table name, a doubled bracket and fixed markers around
        // the first column name; the last column is added only when it differs from the first.
        if (kind == 8 || kind == 16)
        {
            builder.Append(table.qiy());
            builder.Append('[');
            builder.Append('[');
            builder.Append(RecordTableEnumerator.b("", hdc));
            builder.Append(RecordTableEnumerator.b("", hdc));
            builder.Append(CellValueHelper.NormalizeQuoteEscapes(table.qhq().aslu(first).znd()));
            builder.Append(RecordTableEnumerator.b("", hdc));
            if (last != first)
            {
                builder.Append(RecordTableEnumerator.b("", hdc));
                builder.Append(CellValueHelper.NormalizeQuoteEscapes(table.qhq().aslu(last).znd()));
                builder.Append(RecordTableEnumerator.b("", hdc));
            }
            builder.Append(RecordTableEnumerator.b("", hdc));
            return builder.ToString();
        }
        // The encoder leaves mode 0 only for an empty bracket pair, which stands for the whole
        // table, so only the name and a fixed suffix are emitted.
        if (mode == 0)
        {
            builder.Append(table.qiy());
            builder.Append(RecordTableEnumerator.b("", hdc));
            return builder.ToString();
        }
        // The table name can be dropped only when the cell is on the table's sheet and (row,
        // column) lies inside rows qhk()..qhn() and columns qhl()..qhp(). A null cell always keeps
        // the name.
        bool sameSheet = cell != null && cell.tpj().afoo().lhu() == sheet;
        if (!sameSheet || row < table.qhk() || row > table.qhn() || column < table.qhl() || column > table.qhp())
        {
            builder.Append(table.qiy());
        }
        builder.Append('[');
        // A column range gets an extra bracket with both names joined by a fixed separator; a
        // single column is its escaped name inside the outer bracket.
        if (first != last)
        {
            builder.Append('[');
            builder.Append(CellValueHelper.NormalizeQuoteEscapes(table.qhq().aslu(first).znd()));
            builder.Append(RecordTableEnumerator.b("", hdc));
            builder.Append(CellValueHelper.NormalizeQuoteEscapes(table.qhq().aslu(last).znd()));
            builder.Append(']');
        }
        else
        {
            builder.Append(CellValueHelper.NormalizeQuoteEscapes(table.qhq().aslu(first).znd()));
        }
        builder.Append(']');
        return builder.ToString();
    }

    /// <summary>
    /// Resolves the same record to absolute sheet coordinates as {index, firstRow, firstColumn,
    /// lastRow, lastColumn}. It returns null on each check that FormatRecordTokens answers with its
    /// fallback string. row is used only for kind 16.
    /// </summary>
    internal static int[] ReadRecordHeader(RowCollection rows, byte[] data, int offset, int row, int column)
    {
        int index = BitConverter.ToUInt16(data, offset + 2);
        int flags = BitConverter.ToUInt16(data, offset + 4);
        int tableId = BitConverter.ToInt32(data, offset + 6);
        int book = rows.srz().lwg(index);
        int sheet = rows.srz().lwf(index);
        if (book != rows.ssc())
        {
            return null;
        }
        if (sheet < 0 || sheet > rows.Count)
        {
            return null;
        }
        BlockGroup table = rows.sru(sheet).lgl().FindById(tableId);
        if (table == null)
        {
            return null;
        }
        if ((data[offset + 5] & 0x30) != 0)
        {
            return null;
        }
        int firstColumn = BitConverter.ToUInt16(data, offset + 10);
        int lastColumn = BitConverter.ToUInt16(data, offset + 12);
        if (firstColumn >= table.qhq().Count)
        {
            return null;
        }
        // Stored columns are relative to the table's first column; with qhl() = 3 and stored
        // columns 1 and 2, the result covers sheet columns 4 to 5.
        firstColumn = table.qhl() + firstColumn;
        lastColumn = table.qhl() + lastColumn;
        // Rows start as the table's full extent and are narrowed by kind below.
        int firstRow = table.qhk();
        int lastRow = table.qhn();
        int mode = flags & 3;
        int kind = flags >> 2 & 31;
        // Kind 8 selects only the table's last row and is rejected when qih() is false.
        if (kind == 8)
        {
            if (!table.qih())
            {
                return null;
            }
            firstRow = lastRow = table.qhn();
        }
        else if (kind == 16)
        {
            // Kind 16 selects only the caller's row.
            firstRow = lastRow = row;
        }
        else
        {
            // For the remaining kinds, qhr() trims the top row and qho() the bottom row; a table
            // on rows 2..10 with both set yields 3..9.
            if (table.qhr())
            {
                firstRow++;
            }
            if (table.qho())
            {
                lastRow--;
            }
            // Mode 0 (whole table) ignores the stored columns and spans qhl()..qhp().
            if (mode == 0)
            {
                firstColumn = table.qhl();
                lastColumn = table.qhp();
            }
        }
        return new int[5] { index, firstRow, firstColumn, lastRow, lastColumn };
    }

    /// <summary>
    /// Parses a reference, optionally prefixed by a sheet and '!', into the 14-byte record. The
    /// table is resolved by name, or without a name by the table containing (row, column) on
    /// sheetIndex. tableMissing reports only a failed table lookup; unmatched columns still return
    /// a marked record with tableMissing false.
    /// </summary>
    internal static byte[] EncodeExternalReference(RowCollection rows, int sheetIndex, int row, int column, string reference, CellFormat8 format, out bool tableMissing)
    {
        int hdc = 4;
        // Bytes 0 and 1 are constant header values; the decoders read only from byte 2 onward.
        byte[] record = new byte[14];
        record[0] = 0x18;
        record[1] = 25;
        // LastIndexOf splits at the final '!', so a sheet part that itself contains '!' stays
        // whole.
        int separator = reference.LastIndexOf('!');
        int externIndex = 0;
        bool hasSheetName = false;
        if (separator == -1)
        {
            externIndex = rows.srz().lwd(rows.ssc(), sheetIndex);
        }
        else
        {
            hasSheetName = true;
            string sheetName = reference.Substring(0, separator);
            reference = reference.Substring(separator + 1).Trim();
            sheetName = CellValueHelper.UnwrapQuotes(sheetName);
            // ResolveReference yields the extern index at [0] and the sheet index at [2]; that
            // sheet replaces sheetIndex for the unnamed-table search.
            int[] resolved = CellValueHelper.ResolveReference(rows, sheetName);
            externIndex = resolved[0];
            sheetIndex = resolved[2];
        }
        // Written now, and rewritten below if a named table turns up on another sheet.
        Array.Copy(BitConverter.GetBytes((ushort)externIndex), 0, record, 2, 2);

        string tableName = null;
        // Text before the first '[' is the table name; a reference starting with '[' has none.
        if (reference[0] != '[')
        {
            separator = reference.IndexOf('[');
            tableName = reference.Substring(0, separator);
            reference = reference.Substring(separator).Trim();
            reference = reference.Replace(RecordTableEnumerator.b("", hdc), RecordTableEnumerator.b("", hdc));
        }

        BlockGroup table = null;
        int tableId = -1;
        if (tableName != null)
        {
            bool found = false;
            // Names are compared case-insensitively across every sheet in order, and the first
            // match wins.
            for (int sheet = 0; sheet < rows.Count; sheet++)
            {
                EntryList tables = rows.sru(sheet).lgl();
                for (int index = 0; index < tables.Count; index++)
                {
                    BlockGroup candidate = tables.tal(index);
                    if (string.Compare(candidate.qiy(), tableName, true) != 0)
                    {
                        continue;
                    }
                    table = candidate;
                    tableId = table.qhi();
                    // Without an explicit sheet, a table found on a different sheet redirects the
                    // extern index to that sheet.
                    if (!hasSheetName && sheetIndex != sheet)
                    {
                        externIndex = rows.srz().lwd(rows.ssc(), sheet);
                        Array.Copy(BitConverter.GetBytes((ushort)externIndex), 0, record, 2, 2);
                    }
                    found = true;
                    break;
                }
                if (found)
                {
                    break;
                }
            }
        }
        else
        {
            // Without a name, the first table on sheetIndex whose bounds contain (row, column) is
            // used.
            EntryList tables = rows.sru(sheetIndex).lgl();
            for (int index = 0; index < tables.Count; index++)
            {
                BlockGroup candidate = tables.tal(index);
                if (candidate.qhk() > row || candidate.qhl() > column || candidate.qhn() < row || candidate.qhp() < column)
                {
                    continue;
                }
                table = candidate;
                tableId = table.qhi();
                break;
            }
        }

        ushort options = 0;
        // Bit 1024 or 2048 depends only on whether format is JSON; mode and item flag are ORed in
        // below.
        if (format != CellFormat8.JSON)
        {
            options |= 1024;
        }
        else
        {
            options |= 2048;
        }
        tableMissing = false;
        // The missing marker is 0x30 in byte 5 plus all-ones in the table id. The options word is
        // not written in this case.
        if (table == null)
        {
            record[5] = 0x30;
            record[6] = 255;
            record[7] = 255;
            record[8] = 255;
            record[9] = 255;
            tableMissing = true;
            return record;
        }
        Array.Copy(BitConverter.GetBytes((uint)tableId), 0, record, 6, 4);

        // References containing this fixed substring carry an item specifier, taken from position
        // 3 up to the separator. The column part starts two characters past the separator and
        // drops the last character. Both parts are upper-cased.
        if (reference.IndexOf(RecordTableEnumerator.b("&#", hdc)) != -1)
        {
            separator = reference.IndexOf(RecordTableEnumerator.b("", hdc));
            string specifier = reference.Substring(3, separator - 3).ToUpper();
            string columns = reference.Substring(separator + 2, reference.Length - (separator + 3)).ToUpper();
            int firstColumn = -1;
            int lastColumn = -1;
            // Specifier references always use mode 1.
            options |= 1;
            int itemFlag = 0;
            if (specifier != null)
            {
                // The specifier-to-index dictionary is built on first use and kept in the static
                // field LookupTables.bbrm for later calls.
                if (LookupTables.bbrm == null)
                {
                    Dictionary<string, int> lookup = new Dictionary<string, int>(9);
                    lookup.Add(RecordTableEnumerator.b("&'(", hdc), 0);
                    lookup.Add(RecordTableEnumerator.b("&'&", hdc), 1);
                    lookup.Add(RecordTableEnumerator.b("&'!", hdc), 2);
                    lookup.Add(RecordTableEnumerator.b("&''", hdc), 3);
                    lookup.Add(RecordTableEnumerator.b("&)*", hdc), 4);
                    lookup.Add(RecordTableEnumerator.b("&('", hdc), 5);
                    lookup.Add(RecordTableEnumerator.b("&(#", hdc), 6);
                    lookup.Add(RecordTableEnumerator.b("&()", hdc), 7);
                    lookup.Add(RecordTableEnumerator.b("&)!", hdc), 8);
                    LookupTables.bbrm = lookup;
                }
                int item;
                if (LookupTables.bbrm.TryGetValue(specifier, out item))
                {
                    // The nine indices map to item flags 0, 1, 2, 4, 6, 8, 12, 16 and 16; a
                    // specifier not in the dictionary leaves flag 0.
                    switch (item)
                    {
                        case 0:
                            itemFlag = 0;
                            break;
                        case 1:
                            itemFlag = 1;
                            break;
                        case 2:
                            itemFlag = 2;
                            break;
                        case 3:
                            itemFlag = 4;
                            break;
                        case 4:
                            itemFlag = 6;
                            break;
                        case 5:
                            itemFlag = 8;
                            break;
                        case 6:
                            itemFlag = 12;
                            break;
                        case 7:
                        case 8:
                            itemFlag = 16;
                            break;
                    }
                }
            }
            separator = columns.IndexOf(RecordTableEnumerator.b("", hdc));
            // With no separator, the column part is one name whose first and last characters are
            // stripped before it is compared with upper-cased column names.
            if (separator == -1)
            {
                columns = columns.Substring(1, columns.Length - 2);
                columns = columns.Replace(RecordTableEnumerator.b("", hdc), RecordTableEnumerator.b("", hdc));
                for (int index = 0; index < table.qhq().Count; index++)
                {
                    DocumentEntry entry = table.qhq().aslu(index);
                    if (entry.znd().ToUpper() == columns)
                    {
                        firstColumn = lastColumn = index;
                        break;
                    }
                }
            }
            else
            {
                // Both names are searched in one pass with no early exit. A later column with the
                // same name overwrites an earlier match, and a column matching the first name is
                // never tested against the last.
                string firstName = columns.Substring(1, separator - 1);
                string lastName = columns.Substring(separator + 3, columns.Length - (separator + 4));
                for (int index = 0; index < table.qhq().Count; index++)
                {
                    DocumentEntry entry = table.qhq().aslu(index);
                    if (entry.znd().ToUpper() == firstName)
                    {
                        firstColumn = index;
                    }
                    else if (entry.znd().ToUpper() == lastName)
                    {
                        lastColumn = index;
                    }
                }
            }
            // An unmatched column writes the same missing marker, but tableMissing stays false.
            if (firstColumn == -1 || lastColumn == -1)
            {
                record[5] = 0x30;
                record[6] = 255;
                record[7] = 255;
                record[8] = 255;
                record[9] = 255;
                return record;
            }
            // The item flag lands in bits 2–6, where the decoders read it back as kind; flag 16
            // adds 64 to the options word.
            options |= (ushort)(itemFlag << 2);
            Array.Copy(BitConverter.GetBytes(options), 0, record, 4, 2);
            Array.Copy(BitConverter.GetBytes((ushort)firstColumn), 0, record, 10, 2);
            Array.Copy(BitConverter.GetBytes((ushort)lastColumn), 0, record, 12, 2);
            return record;
        }

        // Plain references drop the outer bracket pair. An empty remainder means the whole table
        // and keeps mode 0 with columns 0 and 0.
        reference = reference.Substring(1, reference.Length - 2).Trim().ToUpper();
        int startColumn = -1;
        int endColumn = -1;
        if (string.IsNullOrEmpty(reference))
        {
            startColumn = endColumn = 0;
        }
        else
        {
            separator = reference.IndexOf(RecordTableEnumerator.b("", hdc));
            if (separator == -1)
            {
                // A single name sets mode 1 and takes the first column whose upper-cased name
                // matches.
                options |= 1;
                for (int index = 0; index < table.qhq().Count; index++)
                {
                    DocumentEntry entry = table.qhq().aslu(index);
                    if (entry.znd().ToUpper() == reference)
                    {
                        startColumn = endColumn = index;
                        break;
                    }
                }
            }
            else
            {
                // A range sets mode 2, splits on ':' and strips a bracket pair from each part
                // starting with '['. Only parts 0 and 1 are used, each matched to its first equal
                // column.
                options |= 2;
                string[] parts = reference.Split(new char[] { ':' });
                for (int part = 0; part < parts.Length; part++)
                {
                    if (parts[part][0] == '[')
                    {
                        parts[part] = parts[part].Substring(1, parts[part].Length - 2);
                    }
                }
                for (int index = 0; index < table.qhq().Count; index++)
                {
                    DocumentEntry entry = table.qhq().aslu(index);
                    if (entry.znd().ToUpper() == parts[0])
                    {
                        startColumn = index;
                        break;
                    }
                }
                for (int index = 0; index < table.qhq().Count; index++)
                {
                    DocumentEntry entry = table.qhq().aslu(index);
                    if (entry.znd().ToUpper() == parts[1])
                    {
                        endColumn = index;
                        break;
                    }
                }
            }
        }
        // An unmatched end writes the missing marker, and the options word and columns are not
        // written.
        if (startColumn == -1 || endColumn == -1)
        {
            record[5] = 0x30;
            record[6] = 255;
            record[7] = 255;
            record[8] = 255;
            record[9] = 255;
            return record;
        }
        Array.Copy(BitConverter.GetBytes(options), 0, record, 4, 2);
        Array.Copy(BitConverter.GetBytes((ushort)startColumn), 0, record, 10, 2);
        Array.Copy(BitConverter.GetBytes((ushort)endColumn), 0, record, 12, 2);
        return record;
    }
}

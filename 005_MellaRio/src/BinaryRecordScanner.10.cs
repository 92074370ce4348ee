/*
 * Walks a length-prefixed byte buffer of records, each tagged by its first byte, and skips each
 * record by a size that depends on its tag. Every single-cell or range reference it meets is
 * reported to an EntrySink as a RecordEntry3. Records that point at another buffer (a cell's
 * payload, a name's definition, or a name in another book) are scanned recursively through
 * ReadNested. ReadNested keys each expansion in a per-thread set so that a chain of references
 * that loops back on itself stops instead of recursing without end. The isExternal, scopeName and
 * bookName arguments travel down the recursion and decide how each reported reference is labelled,
 * and rowOffset and colOffset shift relative references.
 */
using System;
using System.Collections.Generic;

internal partial class BinaryRecordScanner
{
    /// <summary>
    /// Each thread gets its own set, so scans on different threads never block each other's keys. A
    /// ThreadStatic initializer would run on only one thread, which is why the field is created
    /// lazily in ReadNested.
    /// </summary>
    [ThreadStatic]
    private static HashSet<string> expanding;

    /// <summary>
    /// Runs one nested scan of a whole buffer under a key such as "c:row:col", "n:index" or
    /// "x:book:index". If that key is already being expanded further up this thread's call chain,
    /// it returns false at once and reads nothing.
    /// </summary>
    private static bool ReadNested(string key, byte[] tokens, int rowOffset, int colOffset, WorkbookContext2 workbook, BlockTable table, EntrySink sink, bool isExternal, string scopeName, string bookName)
    {
        if (expanding == null)
        {
            expanding = new HashSet<string>();
        }

        // HashSet.Add returns false for a key that is already present, which is how a reference
        // that leads back to itself is detected.
        if (!expanding.Add(key))
        {
            return false;
        }

        try
        {
            // A start of -1 makes ReadRecords take the scan range from the nested buffer's own
            // two-byte length prefix.
            return ReadRecords(tokens, -1, -1, rowOffset, colOffset, workbook, table, sink, isExternal, scopeName, bookName);
        }
        finally
        {
            // The key is removed even if the scan throws. A key therefore blocks only while it is
            // on the active chain, and a later, separate occurrence of the same reference is
            // expanded again.
            expanding.Remove(key);
        }
    }
    /// <summary>
    /// Scans records from start up to, but not including, end. Each case must advance position or
    /// return, or the loop never ends. Reads past the buffer's end are not checked and throw.
    /// </summary>
    internal static bool ReadRecords(byte[] tokens, int start, int end, int rowOffset, int colOffset, WorkbookContext2 workbook, BlockTable table, EntrySink sink, bool isExternal, string scopeName, string bookName)
    {
        int position = start;
        // For example, a length prefix of 10 makes the scan cover offsets 2 through 11.
        if (position == -1)
        {
            position = 2;
            end = BitConverter.ToUInt16(tokens, 0) + 2;
        }

        while (position < end)
        {
            byte token = tokens[position];
            switch (token)
            {
                case 1:
                    {
                        int row = BitConverter.ToUInt16(tokens, position + 1);
                        int col = tokens[position + 3];
                        // The record holds a two-byte row at +1 and a one-byte column at +3, and
                        // the table is searched for a cell there. If none is found, the 5-byte
                        // record is simply skipped.
                        Cell2 cell = table.afqo(row, col);
                        if (cell != null)
                        {
                            Payload payload = cell.tto();
                            // Once a cell is found, the scan switches to that cell's payload and
                            // returns, so any records after this one in the current buffer are not
                            // scanned.
                            tokens = payload.adft();
                            return ReadNested("c:" + row + ":" + col, tokens, rowOffset, colOffset, workbook, table, sink, isExternal, scopeName, bookName);
                        }

                        position += 5;
                        break;
                    }

                // These tags carry no data and take one byte.
                case 3:
                case 4:
                case 5:
                case 6:
                case 7:
                case 8:
                case 9:
                case 10:
                case 11:
                case 12:
                case 13:
                case 14:
                case 15:
                case 16:
                case 17:
                case 18:
                case 19:
                case 20:
                case 21:
                case 22:
                    position++;
                    break;
                case 23:
                    {
                        // The byte at +2 selects one or two bytes per character. A length of 4
                        // spans 4*2+3 = 11 bytes when the flag is set and 4+3 = 7 bytes when it is
                        // clear.
                        byte length = tokens[position + 1];
                        if (tokens[position + 2] != 0)
                        {
                            position += length * 2 + 3;
                        }
                        else
                        {
                            position += length + 3;
                        }

                        break;
                    }

                case 24:
                    // The second byte picks the size: 14 bytes, 6 bytes, or just the tag byte.
                    if (tokens[position + 1] == 25)
                    {
                        position += 14;
                    }
                    else if (tokens[position + 1] == 29)
                    {
                        position += 6;
                    }
                    else
                    {
                        position++;
                    }

                    break;
                case 25:
                    {
                        byte kind = tokens[position + 1];
                        // Kind 4 stores a two-byte count at +2. A count of 3 spans 2*(3+1)+4 = 12
                        // bytes. Every other kind spans 4 bytes.
                        if (kind == 4)
                        {
                            int length = BitConverter.ToUInt16(tokens, position + 2);
                            position += 2 * (length + 1) + 4;
                        }
                        else
                        {
                            position += 4;
                        }

                        break;
                    }

                case 28:
                case 29:
                    position += 2;
                    break;
                // Each fixed size here and below includes the tag byte itself.
                case 30:
                case 33:
                case 41:
                case 65:
                case 73:
                case 97:
                case 105:
                    position += 3;
                    break;
                case 31:
                case 43:
                case 75:
                case 107:
                    position += 9;
                    break;
                case 32:
                case 64:
                case 96:
                    position += 8;
                    break;
                case 34:
                case 66:
                case 98:
                    position += 4;
                    break;
                case 35:
                case 67:
                case 99:
                    // Names are followed only within the local workbook. Inside an external
                    // expansion the record is skipped.
                    if (!isExternal)
                    {
                        // The stored index is one-based, so stored 1 selects entry 0.
                        int nameIndex = BitConverter.ToUInt16(tokens, position + 1) - 1;
                        CellRecord2 name = workbook.sth().qhr(nameIndex);
                        byte[] definition = name.zkf();
                        if (definition != null)
                        {
                            // Unlike the cell case, the outcome of the nested read is ignored and
                            // scanning continues after this 5-byte record.
                            ReadNested("n:" + nameIndex, definition, rowOffset, colOffset, workbook, table, sink, isExternal, scopeName, bookName);
                        }
                    }

                    position += 5;
                    break;
                case 36:
                case 68:
                case 100:
                    {
                        int row = BitConverter.ToUInt16(tokens, position + 1);
                        int col = tokens[position + 3];
                        sink.tbr(new RecordEntry3(isExternal, scopeName, bookName, row, col));
                        position += 5;
                        break;
                    }

                case 37:
                case 69:
                case 101:
                    {
                        // A range stores its first and last rows at +1 and +3 and its first and
                        // last columns at +5 and +7.
                        int row = BitConverter.ToUInt16(tokens, position + 1);
                        int lastRow = BitConverter.ToUInt16(tokens, position + 3);
                        int col = tokens[position + 5];
                        int lastCol = tokens[position + 7];
                        sink.tbr(new RecordEntry3(isExternal, scopeName, bookName, row, col, lastRow, lastCol));
                        position += 9;
                        break;
                    }

                case 38:
                case 39:
                case 70:
                case 71:
                case 102:
                case 103:
                case 40:
                case 60:
                case 72:
                case 92:
                case 104:
                case 124:
                    position += 7;
                    break;
                case 42:
                case 74:
                case 106:
                    position += 5;
                    break;
                case 44:
                case 76:
                case 108:
                    {
                        // In this record the byte at +4 holds flags rather than data: bit 128
                        // marks the row as relative and bit 64 marks the column as relative.
                        ushort rawRow = BitConverter.ToUInt16(tokens, position + 1);
                        byte rawCol = tokens[position + 3];
                        int row;
                        int col;
                        if ((tokens[position + 4] & 128) != 0)
                        {
                            // A relative row is shifted and wrapped to 16 bits. With rowOffset 5
                            // and a raw row of 65534, the result is 65539, which wraps to 3.
                            row = (ushort)(rowOffset + rawRow);
                        }
                        else
                        {
                            row = rawRow;
                        }

                        if ((tokens[position + 4] & 64) != 0)
                        {
                            // A relative column wraps to 8 bits. With colOffset 10 and a raw
                            // column of 250, the result is 260, which wraps to 4.
                            col = (byte)(colOffset + rawCol);
                        }
                        else
                        {
                            col = rawCol;
                        }

                        sink.tbr(new RecordEntry3(isExternal, scopeName, bookName, row, col));
                        position += 5;
                        break;
                    }

                case 45:
                case 77:
                case 109:
                    {
                        ushort rawRow = BitConverter.ToUInt16(tokens, position + 1);
                        ushort rawLastRow = BitConverter.ToUInt16(tokens, position + 3);
                        byte rawCol = tokens[position + 5];
                        byte rawLastCol = tokens[position + 7];
                        int row;
                        int col;
                        int lastRow;
                        int lastCol;
                        // The first corner's flags are in the byte at +6 and the last corner's
                        // flags are in the byte at +8. Each of the four values is shifted
                        // independently.
                        if ((tokens[position + 6] & 128) != 0)
                        {
                            row = (ushort)(rowOffset + rawRow);
                        }
                        else
                        {
                            row = rawRow;
                        }

                        if ((tokens[position + 6] & 64) != 0)
                        {
                            col = (byte)(colOffset + rawCol);
                        }
                        else
                        {
                            col = rawCol;
                        }

                        if ((tokens[position + 8] & 128) != 0)
                        {
                            lastRow = (ushort)(rowOffset + rawLastRow);
                        }
                        else
                        {
                            lastRow = rawLastRow;
                        }

                        if ((tokens[position + 8] & 64) != 0)
                        {
                            lastCol = (byte)(colOffset + rawLastCol);
                        }
                        else
                        {
                            lastCol = rawLastCol;
                        }

                        sink.tbr(new RecordEntry3(isExternal, scopeName, bookName, row, col, lastRow, lastCol));
                        position += 9;
                        break;
                    }

                case 57:
                case 89:
                case 121:
                    if (!isExternal)
                    {
                        // The two-byte reference is mapped to a book index, and the one-based name
                        // index at +3 is converted to zero-based.
                        int reference = BitConverter.ToUInt16(tokens, position + 1);
                        int bookIndex = workbook.suf().lyl(reference);
                        int nameIndex = BitConverter.ToUInt16(tokens, position + 3) - 1;
                        FormulaContext context = workbook.sty().aiwy(bookIndex);
                        CellRecord definition = (CellRecord)context.anfg()[nameIndex];
                        // The recursion runs with isExternal true and the other book's scope name.
                        // References found inside it are labelled external, and local-name records
                        // within it are not followed.
                        ReadNested("x:" + bookIndex + ":" + nameIndex, definition.Payload(), rowOffset, colOffset, workbook, table, sink, true, context.anfk(), bookName);
                    }

                    position += 7;
                    break;
                case 58:
                case 90:
                case 122:
                    {
                        int reference = BitConverter.ToUInt16(tokens, position + 1);
                        int bookIndex = workbook.suf().lyl(reference);
                        int sheetIndex = workbook.suf().lyk(reference);
                        int row = BitConverter.ToUInt16(tokens, position + 3);
                        int col = tokens[position + 5];
                        // A reference is treated as local only when scanning local content and the
                        // mapped book is this workbook itself. Inside an external expansion, even
                        // a reference to this workbook goes to the other branch.
                        if (!isExternal && bookIndex == workbook.suj())
                        {
                            // A sheet index outside the workbook's range records nothing, but the
                            // 7-byte record is still skipped.
                            if (sheetIndex >= 0 && sheetIndex < workbook.Count)
                            {
                                string sheet = workbook.stx(sheetIndex).lhy();
                                sink.tbr(new RecordEntry3(false, scopeName, sheet, row, col));
                            }
                        }
                        else
                        {
                            FormulaContext context = workbook.sty().aiwy(bookIndex);
                            string[] sheets = context.anfi();
                            // For another book, the sheet name comes from that book's own sheet
                            // list. A missing list or an index out of range reports nothing.
                            if (sheets != null && sheetIndex >= 0 && sheetIndex < sheets.Length)
                            {
                                sink.tbr(new RecordEntry3(true, context.anfk(), sheets[sheetIndex], row, col));
                            }
                        }

                        position += 7;
                        break;
                    }

                case 59:
                case 91:
                case 123:
                    {
                        int reference = BitConverter.ToUInt16(tokens, position + 1);
                        int bookIndex = workbook.suf().lyl(reference);
                        int sheetIndex = workbook.suf().lyk(reference);
                        int row = BitConverter.ToUInt16(tokens, position + 3);
                        int lastRow = BitConverter.ToUInt16(tokens, position + 5);
                        int col = tokens[position + 7];
                        int lastCol = tokens[position + 9];
                        // The rule for choosing local or external is the same as for the
                        // single-cell form. Here the layout holds two rows at +3 and +5 and two
                        // columns at +7 and +9, for 11 bytes in all.
                        if (!isExternal && bookIndex == workbook.suj())
                        {
                            if (sheetIndex >= 0 && sheetIndex < workbook.Count)
                            {
                                string sheet = workbook.stx(sheetIndex).lhy();
                                sink.tbr(new RecordEntry3(false, scopeName, sheet, row, col, lastRow, lastCol));
                            }
                        }
                        else
                        {
                            FormulaContext context = workbook.sty().aiwy(bookIndex);
                            string[] sheets = context.anfi();
                            if (sheets != null && sheetIndex >= 0 && sheetIndex < sheets.Length)
                            {
                                sink.tbr(new RecordEntry3(true, context.anfk(), sheets[sheetIndex], row, col, lastRow, lastCol));
                            }
                        }

                        position += 11;
                        break;
                    }

                case 61:
                case 93:
                case 125:
                    // These 11-byte records are skipped without reporting any entry.
                    position += 11;
                    break;
                default:
                    // An unknown tag has no known size, so the scan stops here and the rest of the
                    // buffer is left unread.
                    return false;
            }
        }

        // Reaching end means every record in the range was stepped over.
        return false;
    }
}

/*
 * Builds an 11-byte token for a rectangular area that spans a run of sheets. EncodeRecord matches
 * both sheet names to indices in Context and gets a 16-bit sheet reference from Context.ᜋ(). It
 * then writes the two corners of the area with their relative and absolute flags. When IsArray()
 * is true, relative rows and columns are stored as offsets from FirstRowIndex and ColumnIndex,
 * wrapped to 16 and 8 bits. Any failure surfaces as a FormulaException carrying ErrorMessage.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class CellEncoder
{
    /// <summary>
    /// Layout of the returned array: byte 0 is 59 and bytes 1-2 hold the sheet reference. Bytes 3-4
    /// and 5-6 hold the first and last row, and bytes 7 and 9 the first and last column. Bytes 8
    /// and 10 are the flag bytes for each corner, where 128 marks a relative row and 64 a relative
    /// column.
    /// </summary>
    private byte[] EncodeRecord(
        FormulaNode node,
        string firstSheetName,
        string lastSheetName,
        string firstCell,
        string lastCell,
        TokenKind6 tokenKind)
    {
        // Stays 0 when Context.ᜆ() is null, is empty or has no entry whose IsLocal() is true.
        // Otherwise it becomes the index of the first such entry.
        int referenceIndex = 0;
        int messageKey = 16;
        byte[] bytes;
        byte[] result = null;
        bool rowAbsolute = false;
        bool columnAbsolute = false;
        bool wholeRow = false;
        bool wholeColumn = false;

        if (Context.ᜆ() != null && Context.ᜆ().Count != 0)
        {
            for (int index = 0; index < Context.ᜆ().Count; index++)
            {
                var record = Context.ᜆ().ᜀ(index);
                if (record.IsLocal())
                {
                    referenceIndex = index;
                    break;
                }
            }
        }

        try
        {
            // Matching ignores case because both sides are upper-cased, and the given name first
            // goes through UnquoteName. The first matching index wins.
            string name = UnquoteName(firstSheetName).ToUpper();
            bool found = false;
            int firstSheet = 0;
            int lastSheet = 0;

            for (int sheet = 0; sheet < Context.Count; sheet++)
            {
                if (Context.ᜊ(sheet).ᜮ().ToUpper() == name)
                {
                    found = true;
                    firstSheet = sheet;
                    break;
                }
            }

            // If no sheet matches the first name, encoding stops here; the message is built from
            // key 16 plus node.ᜀ().
            if (!found)
            {
                throw new FormulaException(ErrorCode2.ᜅ,
                    RecordTableEnumerator.b("", messageKey) + node.ᜀ());
            }

            name = UnquoteName(lastSheetName).ToUpper();
            found = false;

            for (int sheet = 0; sheet < Context.Count; sheet++)
            {
                if (Context.ᜊ(sheet).ᜮ().ToUpper() == name)
                {
                    lastSheet = sheet;
                    found = true;
                    break;
                }
            }

            // The last sheet must exist and must not come before the first, so a range written
            // later-to-earlier is rejected rather than swapped. For example, a first sheet at
            // index 3 and a last sheet at index 1 throws.
            if (!found || lastSheet < firstSheet)
            {
                throw new FormulaException(ErrorCode2.ᜅ,
                    string.Concat(RecordTableEnumerator.b("", messageKey), Book));
            }

            // A -1 result leads to a call to ᜁ with the same three values cast to ushort.
            // Whichever value results is stored as a ushort in bytes 1-2, so values above 65535
            // are truncated.
            int sheetReference = Context.ᜋ().ᜀ(referenceIndex, firstSheet, lastSheet);
            if (sheetReference == -1)
            {
                sheetReference = Context.ᜋ().ᜁ((ushort)referenceIndex,
                    (ushort)firstSheet, (ushort)lastSheet);
            }

            // All eleven bytes start at zero. Fields a branch never writes stay 0, such as the
            // first column of a whole-row area or the first row of a whole-column area.
            bytes = new byte[11];
            Array.Copy((Array)BitConverter.GetBytes((ushort)sheetReference),
                0, (Array) bytes, 1, 2);

            try
            {
                // Row and column come back through out parameters. The four flags are passed by
                // ref and are reset to false before each corner's call.
                int row;
                int column;

                // First corner of the area.
                ᜀ(firstCell, out row, out column, true,
                    ref rowAbsolute, ref columnAbsolute, ref wholeRow, ref wholeColumn);

                // A whole-row corner writes only its row and can set only the row flag. Byte 9,
                // the last column, is set to 255 so the area covers every column.
                if (wholeRow)
                {
                    // Outside an array, or for an absolute row, the row is stored as is, using the
                    // first two bytes BitConverter returns for the int.
                    if (!IsArray() || rowAbsolute)
                    {
                        Array.Copy((Array)BitConverter.GetBytes(row), 0, (Array) bytes, 3, 2);
                    }
                    else if (row < FirstRowIndex)
                    {
                        // A relative row above the anchor wraps to 65536 plus the difference:
                        // FirstRowIndex 10 and row 7 give 65533, the 16-bit form of -3. The else
                        // branch gives the plain difference, so row 12 gives 2.
                        Array.Copy((Array)BitConverter.GetBytes((ushort)(65535 - FirstRowIndex + row + 1)),
                            0, (Array) bytes, 3, 2);
                    }
                    else
                    {
                        Array.Copy((Array)BitConverter.GetBytes((ushort)(row - FirstRowIndex)),
                            0, (Array) bytes, 3, 2);
                    }

                    bytes[9] = 255;

                    if (!rowAbsolute)
                    {
                        bytes[8] |= 128;
                    }
                }
                else if (wholeColumn)
                {
                    // A whole-column corner sets bytes 5-6, the last row, to 65535 and leaves the
                    // first row at 0. Only the column flag can be set.
                    bytes[5] = 255;
                    bytes[6] = 255;

                    if (!IsArray() || columnAbsolute)
                    {
                        bytes[7] = (byte)column;
                    }
                    else if (column < ColumnIndex)
                    {
                        // The same wrap works on 8 bits: ColumnIndex 5 and column 2 give 253, the
                        // byte form of -2, while column 7 gives 2. The byte cast keeps only the
                        // low 8 bits of the column.
                        bytes[7] = (byte)(255 - ColumnIndex + column + 1);
                    }
                    else
                    {
                        bytes[7] = (byte)(column - ColumnIndex);
                    }

                    if (!columnAbsolute)
                    {
                        bytes[8] |= 64;
                    }
                }
                else
                {
                    // A single-cell corner encodes both row and column by the same rules, and may
                    // set both flags in byte 8.
                    if (!IsArray() || rowAbsolute)
                    {
                        Array.Copy((Array)BitConverter.GetBytes(row), 0, (Array) bytes, 3, 2);
                    }
                    else if (row < FirstRowIndex)
                    {
                        Array.Copy((Array)BitConverter.GetBytes((ushort)(65535 - FirstRowIndex + row + 1)),
                            0, (Array) bytes, 3, 2);
                    }
                    else
                    {
                        Array.Copy((Array)BitConverter.GetBytes((ushort)(row - FirstRowIndex)),
                            0, (Array) bytes, 3, 2);
                    }

                    if (!IsArray() || columnAbsolute)
                    {
                        bytes[7] = (byte)column;
                    }
                    else if (column < ColumnIndex)
                    {
                        bytes[7] = (byte)(255 - ColumnIndex + column + 1);
                    }
                    else
                    {
                        bytes[7] = (byte)(column - ColumnIndex);
                    }

                    if (!rowAbsolute)
                    {
                        bytes[8] |= 128;
                    }
                    if (!columnAbsolute)
                    {
                        bytes[8] |= 64;
                    }
                }

                // Second corner of the area; it must be of the same kind.
                bool firstWholeRow = wholeRow;
                // The first corner's kind is saved before the variables are reset, because the
                // second call reuses them.
                bool firstWholeColumn = wholeColumn;
                rowAbsolute = false;
                columnAbsolute = false;
                wholeRow = false;
                wholeColumn = false;
                ᜀ(lastCell, out row, out column, true,
                    ref rowAbsolute, ref columnAbsolute, ref wholeRow, ref wholeColumn);

                // Corners of different kinds are rejected, such as a whole row paired with a
                // single cell.
                if (firstWholeRow != wholeRow || firstWholeColumn != wholeColumn)
                {
                    throw new FormulaException(ErrorCode2.ᜅ,
                        RecordTableEnumerator.b("", messageKey));
                }

                // For a whole-row second corner only bytes 5-6 and flag byte 10 are written. Byte
                // 9 keeps the 255 set by the first corner.
                if (wholeRow)
                {
                    if (!IsArray() || rowAbsolute)
                    {
                        Array.Copy((Array)BitConverter.GetBytes(row), 0, (Array) bytes, 5, 2);
                    }
                    else if (row < FirstRowIndex)
                    {
                        Array.Copy((Array)BitConverter.GetBytes((ushort)(65535 - FirstRowIndex + row + 1)),
                            0, (Array) bytes, 5, 2);
                    }
                    else
                    {
                        Array.Copy((Array)BitConverter.GetBytes((ushort)(row - FirstRowIndex)),
                            0, (Array) bytes, 5, 2);
                    }

                    if (!rowAbsolute)
                    {
                        bytes[10] |= 128;
                    }
                }
                else if (wholeColumn)
                {
                    // Only byte 9 and flag byte 10 are written here. Bytes 5-6 keep the 65535 set
                    // by the first corner.
                    if (!IsArray() || columnAbsolute)
                    {
                        bytes[9] = (byte)column;
                    }
                    else if (column < ColumnIndex)
                    {
                        bytes[9] = (byte)(255 - ColumnIndex + column + 1);
                    }
                    else
                    {
                        bytes[9] = (byte)(column - ColumnIndex);
                    }

                    if (!columnAbsolute)
                    {
                        bytes[10] |= 64;
                    }
                }
                else
                {
                    // A single-cell second corner puts its row into bytes 5-6, its column into
                    // byte 9 and its flags into byte 10. The same array offset rules apply as for
                    // the first corner.
                    if (!IsArray() || rowAbsolute)
                    {
                        Array.Copy((Array)BitConverter.GetBytes(row), 0, (Array) bytes, 5, 2);
                    }
                    else if (row < FirstRowIndex)
                    {
                        Array.Copy((Array)BitConverter.GetBytes((ushort)(65535 - FirstRowIndex + row + 1)),
                            0, (Array) bytes, 5, 2);
                    }
                    else
                    {
                        Array.Copy((Array)BitConverter.GetBytes((ushort)(row - FirstRowIndex)),
                            0, (Array) bytes, 5, 2);
                    }

                    if (!IsArray() || columnAbsolute)
                    {
                        bytes[9] = (byte)column;
                    }
                    else if (column < ColumnIndex)
                    {
                        bytes[9] = (byte)(255 - ColumnIndex + column + 1);
                    }
                    else
                    {
                        bytes[9] = (byte)(column - ColumnIndex);
                    }

                    if (!rowAbsolute)
                    {
                        bytes[10] |= 128;
                    }
                    if (!columnAbsolute)
                    {
                        bytes[10] |= 64;
                    }
                }

                // The leading 59 is written last, and result is assigned only after every earlier
                // step has succeeded.
                bytes[0] = 59;
                result = bytes;
            }
            catch (Exception)
            {
                // Any exception from corner encoding, including the kind-mismatch FormulaException
                // above, is replaced by one carrying ErrorMessage.
                throw new FormulaException(ErrorCode2.ᜅ, ErrorMessage);
            }
        }
        catch (Exception)
        {
            // The outer catch does the same for sheet lookup and sheet reference errors. As a
            // result, callers see ErrorMessage rather than the messages built from key 16.
            throw new FormulaException(ErrorCode2.ᜅ, ErrorMessage);
        }

        return result;
    }
}

/*
 * Encodes a reference that spans a range of sheets and a cell area into an 11-byte formula record.
 * BuildCellRecord takes the first group in cellTable.sqx() whose anci() is true. It resolves both
 * sheet names to indices by case-insensitive match and gets or adds a sheet-reference entry
 * through cellTable.sri(). It then parses each end of the area with ParseReferenceBounds and
 * writes that end's coordinates and relative flags; when ltg() is true, relative parts become
 * offsets from baseColumn and baseRow. Any failure leaves as a FormulaException with
 * InvalidReference.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaTokenWriter
{
    /// <summary>
    /// Layout as written here: byte 0 is 59 and bytes 1-2 hold the sheet-reference index. Bytes 3-4
    /// and 5-6 hold the first and last x, and bytes 7 and 9 the first and last y. Bytes 8 and 10
    /// are flag bytes for the first and last end, where 128 marks a relative x and 64 a relative y.
    /// </summary>
    private byte[] BuildCellRecord(FormulaBuffer buffer, string firstSheet, string lastSheet, string firstCell, string lastCell, ReferenceKind kind)
    {
        // key is passed to RecordTableEnumerator.b to get the message text for the reference
        // errors below.
        int key = 2;
        // Stays 0 when sqx() is null, empty, or has no group with anci() true.
        int activeGroup = 0;
        if (cellTable.sqx() != null && cellTable.sqx().Count != 0)
        {
            for (int index = 0; index < cellTable.sqx().Count; index++)
            {
                RecordGroup group = cellTable.sqx().aitv(index);
                if (group.anci())
                {
                    activeGroup = index;
                    break;
                }
            }
        }

        try
        {
            // Names are upper-cased after UnquoteSheetName, so the match ignores case; with
            // duplicate names the lowest index wins.
            string sheetName = UnquoteSheetName(firstSheet).ToUpper();
            bool found = false;
            int firstIndex = 0;
            int lastIndex = 0;
            for (int index = 0; index < cellTable.Count; index++)
            {
                if (cellTable.srd(index).lfe().ToUpper() == sheetName)
                {
                    found = true;
                    firstIndex = index;
                    break;
                }
            }

            if (!found)
            {
                throw new FormulaException(ErrorCode.InvalidReference, RecordTableEnumerator.b("", key) + buffer.qpy());
            }

            sheetName = UnquoteSheetName(lastSheet).ToUpper();
            found = false;
            for (int index = 0; index < cellTable.Count; index++)
            {
                if (cellTable.srd(index).lfe().ToUpper() == sheetName)
                {
                    lastIndex = index;
                    found = true;
                    break;
                }
            }

            // The last sheet must exist and must not come before the first; equal indices give a
            // single-sheet span.
            if (!found || lastIndex < firstIndex)
            {
                throw new FormulaException(ErrorCode.InvalidReference, string.Concat(RecordTableEnumerator.b("", key), worksheet));
            }

            // When lvp returns -1, lvo adds an entry for this group and sheet span and its result
            // is used instead. Only the low 16 bits reach bytes 1-2 because of the ushort cast.
            int sheetReference = cellTable.sri().lvp(activeGroup, firstIndex, lastIndex);
            if (sheetReference == -1)
            {
                sheetReference = cellTable.sri().lvo((ushort)activeGroup, (ushort)firstIndex, (ushort)lastIndex);
            }

            // Bytes that are never written stay zero, which leaves flags clear and puts the lower
            // bound of a whole-row or whole-column span at 0.
            byte[] record = new byte[11];
            Array.Copy(BitConverter.GetBytes((ushort)sheetReference), 0, record, 1, 2);
            bool rowAbsolute = false;
            bool columnAbsolute = false;
            bool entireRow = false;
            bool entireColumn = false;

            try
            {
                int x;
                int y;
                ParseReferenceBounds(firstCell, out x, out y, true, ref rowAbsolute, ref columnAbsolute, ref entireRow, ref entireColumn);

                // Whole-row end: x is written, and the y span becomes 0 (byte 7 is left untouched)
                // to 255 (byte 9).
                if (entireRow)
                {
                    if (!ltg() || rowAbsolute)
                    {
                        Array.Copy(BitConverter.GetBytes(x), 0, record, 3, 2);
                    }
                    else if (x < baseColumn)
                    {
                        // A relative x below baseColumn wraps to a 16-bit two's complement offset:
                        // baseColumn 10 and x 3 give 65535-10+3+1 = 65529, which is -7. Otherwise
                        // the offset is x - baseColumn, so x 15 gives 5.
                        Array.Copy(BitConverter.GetBytes((ushort)(65535 - baseColumn + x + 1)), 0, record, 3, 2);
                    }
                    else
                    {
                        Array.Copy(BitConverter.GetBytes((ushort)(x - baseColumn)), 0, record, 3, 2);
                    }

                    record[9] = 255;
                    if (!rowAbsolute)
                    {
                        record[8] |= 128;
                    }
                }
                else if (entireColumn)
                {
                    // Whole-column end: the x span becomes 0 (bytes 3-4 are left untouched) to
                    // 65535 (bytes 5-6), and only y is written.
                    record[5] = 255;
                    record[6] = 255;
                    if (!ltg() || columnAbsolute)
                    {
                        record[7] = (byte)y;
                    }
                    else if (y < baseRow)
                    {
                        // Same wrap in 8 bits: baseRow 10 and y 3 give 255-10+3+1 = 249, which is
                        // -7 as a signed byte.
                        record[7] = (byte)(255 - baseRow + y + 1);
                    }
                    else
                    {
                        record[7] = (byte)(y - baseRow);
                    }

                    if (!columnAbsolute)
                    {
                        record[8] |= 64;
                    }
                }
                else
                {
                    if (!ltg() || rowAbsolute)
                    {
                        Array.Copy(BitConverter.GetBytes(x), 0, record, 3, 2);
                    }
                    else if (x < baseColumn)
                    {
                        Array.Copy(BitConverter.GetBytes((ushort)(65535 - baseColumn + x + 1)), 0, record, 3, 2);
                    }
                    else
                    {
                        Array.Copy(BitConverter.GetBytes((ushort)(x - baseColumn)), 0, record, 3, 2);
                    }

                    if (!ltg() || columnAbsolute)
                    {
                        record[7] = (byte)y;
                    }
                    else if (y < baseRow)
                    {
                        record[7] = (byte)(255 - baseRow + y + 1);
                    }
                    else
                    {
                        record[7] = (byte)(y - baseRow);
                    }

                    if (!rowAbsolute)
                    {
                        record[8] |= 128;
                    }

                    if (!columnAbsolute)
                    {
                        record[8] |= 64;
                    }
                }

                bool firstEntireRow = entireRow;
                bool firstEntireColumn = entireColumn;
                // These are reset because ParseReferenceBounds takes them by ref, so values from
                // the first end would otherwise carry into the second parse.
                rowAbsolute = false;
                columnAbsolute = false;
                entireRow = false;
                entireColumn = false;
                ParseReferenceBounds(lastCell, out x, out y, true, ref rowAbsolute, ref columnAbsolute, ref entireRow, ref entireColumn);

                // Both ends must be the same kind: both whole rows, both whole columns, or both
                // cells.
                if (firstEntireRow != entireRow || firstEntireColumn != entireColumn)
                {
                    throw new FormulaException(ErrorCode.InvalidReference, RecordTableEnumerator.b("", key));
                }

                // The second end mirrors the first into bytes 5-6, 9 and 10. For whole rows, byte
                // 9 keeps the 255 written above; for whole columns, bytes 5-6 keep 65535.
                if (entireRow)
                {
                    if (!ltg() || rowAbsolute)
                    {
                        Array.Copy(BitConverter.GetBytes(x), 0, record, 5, 2);
                    }
                    else if (x < baseColumn)
                    {
                        Array.Copy(BitConverter.GetBytes((ushort)(65535 - baseColumn + x + 1)), 0, record, 5, 2);
                    }
                    else
                    {
                        Array.Copy(BitConverter.GetBytes((ushort)(x - baseColumn)), 0, record, 5, 2);
                    }

                    if (!rowAbsolute)
                    {
                        record[10] |= 128;
                    }
                }
                else if (entireColumn)
                {
                    if (!ltg() || columnAbsolute)
                    {
                        record[9] = (byte)y;
                    }
                    else if (y < baseRow)
                    {
                        record[9] = (byte)(255 - baseRow + y + 1);
                    }
                    else
                    {
                        record[9] = (byte)(y - baseRow);
                    }

                    if (!columnAbsolute)
                    {
                        record[10] |= 64;
                    }
                }
                else
                {
                    if (!ltg() || rowAbsolute)
                    {
                        Array.Copy(BitConverter.GetBytes(x), 0, record, 5, 2);
                    }
                    else if (x < baseColumn)
                    {
                        Array.Copy(BitConverter.GetBytes((ushort)(65535 - baseColumn + x + 1)), 0, record, 5, 2);
                    }
                    else
                    {
                        Array.Copy(BitConverter.GetBytes((ushort)(x - baseColumn)), 0, record, 5, 2);
                    }

                    if (!ltg() || columnAbsolute)
                    {
                        record[9] = (byte)y;
                    }
                    else if (y < baseRow)
                    {
                        record[9] = (byte)(255 - baseRow + y + 1);
                    }
                    else
                    {
                        record[9] = (byte)(y - baseRow);
                    }

                    if (!rowAbsolute)
                    {
                        record[10] |= 128;
                    }

                    if (!columnAbsolute)
                    {
                        record[10] |= 64;
                    }
                }
            }
            catch (Exception)
            {
                // Any parse or encoding failure, including the mismatch exception above, is
                // rethrown with lastError as its message.
                throw new FormulaException(ErrorCode.InvalidReference, lastError);
            }

            // The type byte is set only after every field has been written without error.
            record[0] = 59;
            return record;
        }
        catch (Exception)
        {
            // This catch also wraps the sheet lookups and the sheet-reference step, so every
            // exception, including those thrown above with their own messages, leaves with
            // lastError as its message.
            throw new FormulaException(ErrorCode.InvalidReference, lastError);
        }
    }
}

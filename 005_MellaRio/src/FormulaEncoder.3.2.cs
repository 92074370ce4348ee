/*
 * Encodes a sheet-qualified range reference into an 11-byte formula token, given as first and last
 * sheet names plus first and last cell texts. It first picks a workbook slot from Sheet's cursor
 * list and resolves both sheet names to indices. It then obtains an extern index from Sheet.ssb()
 * for that book and sheet span. Next it parses each cell with TryParseCellReference and writes its
 * row, column and relative flags. ltx() decides whether relative parts are stored as offsets from
 * BaseRow and BaseColumn.
 */
using System;

internal partial class FormulaEncoder {
    /// <summary>
    /// Result layout: byte 0 holds 59, bytes 1–2 the extern index, 3–4 the first row, 5–6 the last
    /// row, 7 the first column, 8 the first-cell flags, 9 the last column and 10 the last-cell
    /// flags. Flag bit 128 marks a relative row and 64 a relative column. Multi-byte values come
    /// from BitConverter, so they follow the machine's byte order.
    /// </summary>
    private byte[] EncodeReference(FormulaNode2 node, string firstSheet, string lastSheet, string firstCell, string lastCell, BindingOptions options) {
        // Stays at slot 0 when the cursor list is null or empty, or when no cursor answers andi()
        // true; otherwise the first such index wins.
        int bookIndex = 0;
        if (Sheet.sru() != null && Sheet.sru().Count != 0) {
            for (int index = 0; index < Sheet.sru().Count; index++) {
                CellCursor cursor = Sheet.sru().aiuv(index);
                if (cursor.andi()) {
                    bookIndex = index;
                    break;
                }
            }
        }

        try {
            // Both sides are unquoted and upper-cased, so the match ignores case, and the first
            // sheet with that name is taken.
            string name = UnquoteSheetName(firstSheet).ToUpper();
            bool found = false;
            int firstIndex = 0;
            int lastIndex = 0;
            for (int index = 0; index < Sheet.Count; index++) {
                if (Sheet.srt(index).lfv().ToUpper() == name) {
                    found = true;
                    firstIndex = index;
                    break;
                }
            }
            if (!found) {
                throw new FormulaException(ErrorCode2.InvalidReference, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0) + node.qqr());
            }

            name = UnquoteSheetName(lastSheet).ToUpper();
            found = false;
            for (int index = 0; index < Sheet.Count; index++) {
                if (Sheet.srt(index).lfv().ToUpper() == name) {
                    lastIndex = index;
                    found = true;
                    break;
                }
            }
            // The last sheet must exist and must not come before the first, so a span running from
            // the third sheet back to the first is rejected.
            if (!found || lastIndex < firstIndex) {
                throw new FormulaException(ErrorCode2.InvalidReference, string.Concat((object)MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), (object)Context));
            }

            // lwg returns -1 when it has no entry for this book and sheet span; lwf is then called
            // with the same values narrowed to ushort to get an index.
            int externIndex = Sheet.ssb().lwg(bookIndex, firstIndex, lastIndex);
            if (externIndex == -1) {
                externIndex = Sheet.ssb().lwf((ushort)bookIndex, (ushort)firstIndex, (ushort)lastIndex);
            }

            byte[] result = new byte[11];
            // Only the low two bytes of the index are stored.
            Array.Copy(BitConverter.GetBytes((ushort)externIndex), 0, result, 1, 2);
            bool rowAbsolute = false;
            bool columnAbsolute = false;
            bool wholeRow = false;
            bool wholeColumn = false;

            try {
                int row;
                int column;
                TryParseCellReference(firstCell, out row, out column, true, ref rowAbsolute, ref columnAbsolute, ref wholeRow, ref wholeColumn);
                if (wholeRow) {
                    // With ltx() true, a relative row is stored as an offset from BaseRow, wrapped
                    // into 16 bits when negative. With BaseRow 10, row 7 gives 65535 - 10 + 7 + 1
                    // = 65533, while row 12 gives 2.
                    if (ltx() && !rowAbsolute) {
                        if (row < BaseRow) {
                            Array.Copy(BitConverter.GetBytes((ushort)(65535 - BaseRow + row + 1)), 0, result, 3, 2);
                        } else {
                            Array.Copy(BitConverter.GetBytes((ushort)(row - BaseRow)), 0, result, 3, 2);
                        }
                    } else {
                        // Copies only the first two of the four bytes of the int row.
                        Array.Copy(BitConverter.GetBytes(row), 0, result, 3, 2);
                    }
                    // A whole-row reference leaves byte 7 at zero and sets byte 9 to 255; the
                    // second pass never writes byte 9 in this case.
                    result[9] = 255;
                    if (!rowAbsolute) {
                        result[8] |= 128;
                    }
                } else if (wholeColumn) {
                    // A whole-column reference sets bytes 5–6 to 255 and leaves bytes 3–4 at zero;
                    // the second pass writes only byte 9 and byte 10.
                    result[5] = 255;
                    result[6] = 255;
                    if (ltx() && !columnAbsolute) {
                        if (column < BaseColumn) {
                            // Column offsets wrap into one byte the same way. With BaseColumn 5,
                            // column 3 gives 255 - 5 + 3 + 1 = 254.
                            result[7] = (byte)(255 - BaseColumn + column + 1);
                        } else {
                            result[7] = (byte)(column - BaseColumn);
                        }
                    } else {
                        result[7] = (byte)column;
                    }
                    if (!columnAbsolute) {
                        result[8] |= 64;
                    }
                } else {
                    if (ltx() && !rowAbsolute) {
                        if (row < BaseRow) {
                            Array.Copy(BitConverter.GetBytes((ushort)(65535 - BaseRow + row + 1)), 0, result, 3, 2);
                        } else {
                            Array.Copy(BitConverter.GetBytes((ushort)(row - BaseRow)), 0, result, 3, 2);
                        }
                    } else {
                        Array.Copy(BitConverter.GetBytes(row), 0, result, 3, 2);
                    }
                    if (ltx() && !columnAbsolute) {
                        if (column < BaseColumn) {
                            result[7] = (byte)(255 - BaseColumn + column + 1);
                        } else {
                            result[7] = (byte)(column - BaseColumn);
                        }
                    } else {
                        result[7] = (byte)column;
                    }
                    if (!rowAbsolute) {
                        result[8] |= 128;
                    }
                    if (!columnAbsolute) {
                        result[8] |= 64;
                    }
                }

                // The first cell's kind is saved here because the shared flags are reset before
                // the last cell is parsed.
                bool firstWholeRow = wholeRow;
                bool firstWholeColumn = wholeColumn;
                rowAbsolute = false;
                columnAbsolute = false;
                wholeRow = false;
                wholeColumn = false;
                TryParseCellReference(lastCell, out row, out column, true, ref rowAbsolute, ref columnAbsolute, ref wholeRow, ref wholeColumn);
                // Both ends must be whole rows, both whole columns, or both plain cells; any mix
                // throws.
                if (firstWholeRow != wholeRow || firstWholeColumn != wholeColumn) {
                    throw new FormulaException(ErrorCode2.InvalidReference, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
                }

                // The last cell mirrors the first: rows go to bytes 5–6, the column to byte 9 and
                // the flags to byte 10.
                if (wholeRow) {
                    if (ltx() && !rowAbsolute) {
                        if (row < BaseRow) {
                            Array.Copy(BitConverter.GetBytes((ushort)(65535 - BaseRow + row + 1)), 0, result, 5, 2);
                        } else {
                            Array.Copy(BitConverter.GetBytes((ushort)(row - BaseRow)), 0, result, 5, 2);
                        }
                    } else {
                        Array.Copy(BitConverter.GetBytes(row), 0, result, 5, 2);
                    }
                    if (!rowAbsolute) {
                        result[10] |= 128;
                    }
                } else if (wholeColumn) {
                    if (ltx() && !columnAbsolute) {
                        if (column < BaseColumn) {
                            result[9] = (byte)(255 - BaseColumn + column + 1);
                        } else {
                            result[9] = (byte)(column - BaseColumn);
                        }
                    } else {
                        result[9] = (byte)column;
                    }
                    if (!columnAbsolute) {
                        result[10] |= 64;
                    }
                } else {
                    if (ltx() && !rowAbsolute) {
                        if (row < BaseRow) {
                            Array.Copy(BitConverter.GetBytes((ushort)(65535 - BaseRow + row + 1)), 0, result, 5, 2);
                        } else {
                            Array.Copy(BitConverter.GetBytes((ushort)(row - BaseRow)), 0, result, 5, 2);
                        }
                    } else {
                        Array.Copy(BitConverter.GetBytes(row), 0, result, 5, 2);
                    }
                    if (ltx() && !columnAbsolute) {
                        if (column < BaseColumn) {
                            result[9] = (byte)(255 - BaseColumn + column + 1);
                        } else {
                            result[9] = (byte)(column - BaseColumn);
                        }
                    } else {
                        result[9] = (byte)column;
                    }
                    if (!rowAbsolute) {
                        result[10] |= 128;
                    }
                    if (!columnAbsolute) {
                        result[10] |= 64;
                    }
                }
            } catch (Exception) {
                // Any failure while parsing or encoding either cell, including the mismatch thrown
                // above, reaches the outer handler as InvalidReference with ErrorMessage.
                throw new FormulaException(ErrorCode2.InvalidReference, ErrorMessage);
            }

            // The leading byte is written only after both cells have encoded without error.
            result[0] = 59;
            return result;
        } catch (Exception) {
            throw new FormulaException(ErrorCode2.InvalidReference, ErrorMessage);
        }
    }
}

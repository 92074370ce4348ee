/*
 * Walks a byte stream of one-byte token codes, stepping over each token by a width that is either
 * fixed by its code or read from the token's own bytes. DecodeRecords reports whether the stream
 * refers to a given row and column, to a listed name, or to a matching sheet-qualified position.
 * It also follows redirect tokens into the data of other cells' bound records. ValidateRecords
 * walks the same layout and reports whether any sheet-qualified token points to a sheet other than
 * the book's active one. Both methods treat a start of -1 as a stream with a four-byte length
 * prefix, and both stop with false on a code they do not handle.
 */
using System;
using System.Collections;

internal partial class RecordPatcher {
    /// <summary>
    /// Returns true at the first matching token, and false when the end is reached, a code is
    /// unhandled, or a redirect returns to a cell already entered. baseRow and baseColumn anchor
    /// the relative tokens, while sheetIndex is compared unchanged with the sheet field of
    /// sheet-qualified tokens.
    /// </summary>
    internal static bool DecodeRecords(int baseRow, int baseColumn, byte[] data, int start, int end, int row, int column, int sheetIndex, RecordTable3 table, bool checkReferences, Hashtable names) {
        table.Book();
        // Holds each cell whose record has been entered through token 1, so a chain such as A to B
        // and back to A returns false instead of scanning forever.
        Hashtable followed = new Hashtable();
        int pos = start;
        // A start of -1 means data begins with a four-byte length: a stored length of 20 gives
        // tokens from offset 4 up to 24.
        if (pos == -1) {
            pos = 4;
            end = BitConverter.ToInt32(data, 0) + pos;
        }
        while (pos < end) {
            byte token = data[pos];
            switch (token) {
                case 1: {
                    // Token 1 carries a four-byte row and a two-byte column, seven bytes with its
                    // code; when no cell is found there it is skipped like an ordinary seven-byte
                    // token.
                    int firstRow = BitConverter.ToInt32(data, pos + 1);
                    int firstColumn = ValueCodec.ReadShortRef(data, pos + 5);
                    Cell4 cell = table.FindCell(firstRow, firstColumn);
                    if (cell == null) {
                        pos += 7;
                        break;
                    }
                    if (followed.ContainsKey(cell)) {
                        return false;
                    }
                    followed[cell] = true;
                    ShapeRecord record = cell.Binding();
                    // Scanning moves to the bound record's bytes and restarts at the same start
                    // after Book runs again. end is recomputed only in the -1 form, so with an
                    // explicit start the earlier end still bounds the new array.
                    data = record.Data();
                    table.Book();
                    pos = start;
                    if (pos == -1) {
                        pos = 4;
                        end = BitConverter.ToInt32(data, 0) + pos;
                    }
                    break;
                }
                case 2:
                    pos += 7;
                    break;
                case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10:
                case 11: case 12: case 13: case 14: case 15: case 16: case 17: case 18:
                case 19: case 20: case 21: case 22:
                    // Codes 3 through 22 carry no operands, so only the code byte is consumed.
                    pos++;
                    break;
                case 23: {
                    // A two-byte count is followed by count two-byte entries: a count of 4 spans 3
                    // + 8 = 11 bytes.
                    int count = BitConverter.ToUInt16(data, pos + 1);
                    pos += count * 2 + 3;
                    break;
                }
                case 24: {
                    // The width depends on the next byte: 14 bytes for 25, 6 for 29, otherwise
                    // only the code byte, so the following byte is read as the next token.
                    byte kind = data[pos + 1];
                    if (kind == 25) {
                        pos += 14;
                    } else if (kind == 29) {
                        pos += 6;
                    } else {
                        pos++;
                    }
                    break;
                }
                case 25: {
                    byte attr = data[pos + 1];
                    // Attribute 4 carries a two-byte count and count + 1 two-byte offsets, so with
                    // a count of 10 the token spans 2 * 10 + 6 = 26 bytes; every other attribute
                    // is four bytes.
                    if (attr == 4) {
                        ushort length = BitConverter.ToUInt16(data, pos + 2);
                        pos += length * 2 + 6;
                    } else {
                        pos += 4;
                    }
                    break;
                }
                case 28: case 29:
                    pos += 2;
                    break;
                case 30: case 33: case 65: case 97:
                    pos += 3;
                    break;
                case 31:
                    pos += 9;
                    break;
                case 32: case 64: case 96:
                    pos += 15;
                    break;
                case 34: case 66: case 98:
                    pos += 4;
                    break;
                case 35: case 67: case 99: {
                    // The stored number is one-based while names is keyed by the zero-based int,
                    // so a stored 3 looks up key 2; any non-null entry counts as a hit, whatever
                    // its value.
                    int nameIndex = BitConverter.ToUInt16(data, pos + 1) - 1;
                    if (names[(object)nameIndex] != null) {
                        return true;
                    }
                    pos += 5;
                    break;
                }
                case 36: case 68: case 100: {
                    // When checkReferences is false, plain and relative cell and range references
                    // are skipped, but name and sheet-qualified references are still tested.
                    if (checkReferences) {
                        int refRow = BitConverter.ToInt32(data, pos + 1);
                        int refColumn = ValueCodec.ReadShortRef(data, pos + 5);
                        // Only an exact match of both row and column counts here.
                        if (refRow == row && refColumn == column) {
                            return true;
                        }
                    }
                    pos += 7;
                    break;
                }
                case 37: case 69: case 101: {
                    if (checkReferences) {
                        int firstRow = BitConverter.ToInt32(data, pos + 1);
                        int lastRow = BitConverter.ToInt32(data, pos + 5);
                        int firstColumn = ValueCodec.ReadShortRef(data, pos + 9);
                        int lastColumn = ValueCodec.ReadShortRef(data, pos + 11);
                        // Bounds are inclusive on every side: rows 2 to 5 and columns 0 to 3 match
                        // row 5, column 3.
                        if (row >= firstRow && row <= lastRow && column >= firstColumn && column <= lastColumn) {
                            return true;
                        }
                    }
                    pos += 13;
                    break;
                }
                case 38: case 70: case 102:
                case 39: case 71: case 103:
                case 40: case 72: case 104:
                    pos += 7;
                    break;
                case 41: case 73: case 105:
                    pos += 3;
                    break;
                case 42: case 74: case 106:
                    pos += 7;
                    break;
                case 43: case 75: case 107:
                    pos += 13;
                    break;
                case 44: case 76: case 108: {
                    // These relative forms are resolved against baseRow and baseColumn using the
                    // flag byte at offset 6. Resolution happens even when checkReferences is
                    // false, and only the comparison is skipped.
                    int refRow = ValueCodec.ResolveSharedRow(data, pos + 1, baseRow, data[pos + 6]);
                    int refColumn = ValueCodec.ResolveSharedColumn(data, pos + 5, baseColumn, data[pos + 6]);
                    if (checkReferences && refRow == row && refColumn == column) {
                        return true;
                    }
                    pos += 7;
                    break;
                }
                case 45: case 77: case 109: {
                    // The flag byte at offset 10 governs the first corner and the one at offset 12
                    // the last corner, each flag applying to both the row and column of its
                    // corner.
                    int firstRow = ValueCodec.ResolveSharedRow(data, pos + 1, baseRow, data[pos + 10]);
                    int lastRow = ValueCodec.ResolveSharedRow(data, pos + 5, baseRow, data[pos + 12]);
                    int firstColumn = ValueCodec.ResolveSharedColumn(data, pos + 9, baseColumn, data[pos + 10]);
                    int lastColumn = ValueCodec.ResolveSharedColumn(data, pos + 11, baseColumn, data[pos + 12]);
                    if (checkReferences && row >= firstRow && row <= lastRow && column >= firstColumn && column <= lastColumn) {
                        return true;
                    }
                    pos += 13;
                    break;
                }
                case 57: case 89: case 121:
                    pos += 7;
                    break;
                case 58: case 90: case 122: {
                    int sheet = BitConverter.ToUInt16(data, pos + 1);
                    // The stored sheet field is compared with sheetIndex directly, with no
                    // mapping. Tokens for other sheets only advance past their nine bytes.
                    if (sheet == sheetIndex) {
                        int refRow = BitConverter.ToInt32(data, pos + 3);
                        int refColumn = ValueCodec.ReadShortRef(data, pos + 7);
                        if (refRow == row && refColumn == column) {
                            return true;
                        }
                    }
                    pos += 9;
                    break;
                }
                case 59: case 91: case 123: {
                    int sheet = BitConverter.ToUInt16(data, pos + 1);
                    // As for the single-cell form, other sheets are stepped over; this range form
                    // is fifteen bytes long.
                    if (sheet == sheetIndex) {
                        int firstRow = BitConverter.ToInt32(data, pos + 3);
                        int lastRow = BitConverter.ToInt32(data, pos + 7);
                        int firstColumn = ValueCodec.ReadShortRef(data, pos + 11);
                        int lastColumn = ValueCodec.ReadShortRef(data, pos + 13);
                        if (row >= firstRow && row <= lastRow && column >= firstColumn && column <= lastColumn) {
                            return true;
                        }
                    }
                    pos += 15;
                    break;
                }
                case 60: case 92: case 124:
                    pos += 9;
                    break;
                case 61: case 93: case 125:
                    pos += 15;
                    break;
                // Codes with no case, such as 26, 27 or 46 through 56, end the scan with false.
                default:
                    return false;
            }
        }
        // The whole stream, and any records followed from it, held no matching reference.
        return false;
    }

    /// <summary>
    /// Returns true as soon as a sheet-qualified token, once mapped through the book's extern sheet
    /// table, names a sheet other than the active one. It returns false otherwise, including on an
    /// unhandled code.
    /// </summary>
    internal static bool ValidateRecords(byte[] data, int start, int end, Workbook2 book) {
        int pos = start;
        if (pos == -1) {
            pos = 4;
            end = BitConverter.ToInt32(data, 0) + pos;
        }
        while (pos < end) {
            byte token = data[pos];
            switch (token) {
                // Token 1 is only skipped here, because no redirects are followed and only this
                // one stream is checked.
                case 1: case 2:
                    pos += 7;
                    break;
                case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10:
                case 11: case 12: case 13: case 14: case 15: case 16: case 17: case 18:
                case 19: case 20: case 21: case 22:
                    pos++;
                    break;
                case 23: {
                    // This uses the same widths as in DecodeRecords: a count of 4 spans 11 bytes.
                    int count = BitConverter.ToUInt16(data, pos + 1);
                    pos += count * 2 + 3;
                    break;
                }
                case 24: {
                    byte kind = data[pos + 1];
                    if (kind == 25) {
                        pos += 14;
                    } else if (kind == 29) {
                        pos += 6;
                    } else {
                        pos++;
                    }
                    break;
                }
                case 25: {
                    byte attr = data[pos + 1];
                    if (attr == 4) {
                        ushort length = BitConverter.ToUInt16(data, pos + 2);
                        pos += length * 2 + 6;
                    } else {
                        pos += 4;
                    }
                    break;
                }
                case 28: case 29:
                    pos += 2;
                    break;
                case 30: case 33: case 65: case 97:
                    pos += 3;
                    break;
                case 31:
                    pos += 9;
                    break;
                case 32: case 64: case 96:
                    pos += 15;
                    break;
                case 34: case 66: case 98:
                    pos += 4;
                    break;
                case 35: case 67: case 99:
                    pos += 5;
                    break;
                case 36: case 68: case 100:
                    // Plain and relative cell and range references are not inspected here; only
                    // their widths matter.
                    pos += 7;
                    break;
                case 37: case 69: case 101:
                    pos += 13;
                    break;
                case 38: case 70: case 102:
                case 39: case 71: case 103:
                case 40: case 72: case 104:
                    pos += 7;
                    break;
                case 41: case 73: case 105:
                    pos += 3;
                    break;
                case 42: case 74: case 106:
                    pos += 7;
                    break;
                case 43: case 75: case 107:
                    pos += 13;
                    break;
                case 44: case 76: case 108:
                    pos += 7;
                    break;
                case 45: case 77: case 109:
                    pos += 13;
                    break;
                case 57: case 89: case 121: {
                    // Unlike DecodeRecords, which steps over these seven-byte tokens, this method
                    // tests their sheet as well.
                    int sheet = BitConverter.ToUInt16(data, pos + 1);
                    // The stored number is mapped to a sheet index before comparison, so two
                    // different stored numbers can both map to the active sheet.
                    if (book.ExternSheets().GetSheetIndex(sheet) != book.ActiveSheetIndex()) {
                        return true;
                    }
                    pos += 7;
                    break;
                }
                case 58: case 90: case 122: {
                    int sheet = BitConverter.ToUInt16(data, pos + 1);
                    if (book.ExternSheets().GetSheetIndex(sheet) != book.ActiveSheetIndex()) {
                        return true;
                    }
                    pos += 9;
                    break;
                }
                case 59: case 91: case 123: {
                    int sheet = BitConverter.ToUInt16(data, pos + 1);
                    if (book.ExternSheets().GetSheetIndex(sheet) != book.ActiveSheetIndex()) {
                        return true;
                    }
                    pos += 15;
                    break;
                }
                case 60: case 92: case 124: {
                    int sheet = BitConverter.ToUInt16(data, pos + 1);
                    if (book.ExternSheets().GetSheetIndex(sheet) != book.ActiveSheetIndex()) {
                        return true;
                    }
                    pos += 9;
                    break;
                }
                case 61: case 93: case 125: {
                    int sheet = BitConverter.ToUInt16(data, pos + 1);
                    if (book.ExternSheets().GetSheetIndex(sheet) != book.ActiveSheetIndex()) {
                        return true;
                    }
                    pos += 15;
                    break;
                }
                default:
                    return false;
            }
        }
        // Only reached when every sheet-qualified token mapped to the active sheet.
        return false;
    }
}

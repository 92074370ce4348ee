/*
 * Walks a byte stream of one-byte codes, each followed by a payload whose size is either fixed by
 * the code or taken from a length field, and rewrites row references in place for a row shift.
 * RewriteStream moves offset from code to code. Single-cell and rectangular references on the
 * affected sheet are handled in one of three ways: moved up by shift when they lie below the
 * range, retagged when they fall inside it, or passed to ClipRectangle. A retag adds a fixed
 * amount to the code, and the new code has the same payload size, so the walk stays aligned.
 */
using System;

internal partial class BinaryRecordParser {
    /// <summary>
    /// Edits data in place between offset and end and returns nothing. The same-sheet cases need
    /// isSameSheet. The sheet-qualified cases instead compare their stored sheet index against
    /// context.
    /// </summary>
    internal static void RewriteStream(CellRange4 range, int shift, WorkbookContext context, bool isSameSheet, byte[] data, int offset, int end) {
        // A zero shift would move no reference, so the stream is left as it is.
        if (shift == 0) {
            return;
        }
        // An offset of -1 means the stream starts with its own 4-byte length. For example, a
        // stored length of 20 gives offset 4 and end 24.
        if (offset == -1) {
            offset = 4;
            end = BitConverter.ToInt32(data, 0) + offset;
        }

        int row;
        int column;
        int lastRow;
        int lastColumn;
        int sheetIndex;
        int length;
        byte attribute;
        bool changed;
        bool removed;
        CellRange4 clipped;

        // Each case must advance offset past the whole payload of its code. A wrong size would
        // make every later byte be read as a code.
        while (offset < end) {
            byte code = data[offset];
            switch (code) {
                case 1:
                case 2:
                    offset += 7;
                    break;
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
                    offset++;
                    break;
                case 23:
                    // The 2-byte count is in 2-byte units. A count of 5 skips 13 bytes: the code,
                    // the count itself and 10 payload bytes.
                    length = BitConverter.ToUInt16(data, offset + 1);
                    offset += length * 2 + 3;
                    break;
                case 25:
                    attribute = data[offset + 1];
                    // Only attribute 4 carries a count and a variable payload. For example, a
                    // count of 3 skips 12 bytes, while every other attribute is a fixed 4 bytes.
                    if (attribute == 4) {
                        length = BitConverter.ToUInt16(data, offset + 2);
                        offset += length * 2 + 6;
                    } else {
                        offset += 4;
                    }
                    break;
                case 28:
                case 29:
                    offset += 2;
                    break;
                case 30:
                case 33:
                case 65:
                case 97:
                    offset += 3;
                    break;
                case 31:
                    offset += 9;
                    break;
                case 32:
                case 64:
                case 96:
                    offset += 15;
                    break;
                case 34:
                case 66:
                case 98:
                    offset += 4;
                    break;
                case 35:
                case 67:
                case 99:
                    offset += 5;
                    break;
                case 36:
                case 68:
                case 100:
                    // Unqualified single-cell references are touched only when the caller says the
                    // stream belongs to the shifted sheet.
                    if (isSameSheet) {
                        row = BitConverter.ToInt32(data, offset + 1);
                        column = ExternalReferenceFormatter.ReadUInt14(data, offset + 5);
                        // Only references whose column lies within range.aedx to range.aedy are
                        // affected. A row past range.aedw moves up by shift, so row 10 with aedw 5
                        // and shift 3 becomes 7.
                        if (column >= range.aedx && column <= range.aedy) {
                            if (row > range.aedw) {
                                row -= shift;
                                ExternalReferenceFormatter.WriteInt32Biased(data, offset + 1, row, 0, false, false);
                            } else if (row >= range.aedv) {
                                // A row inside range.aedv to range.aedw is not rewritten. Its code
                                // is retagged instead, for example 36 becomes 42, which the loop
                                // also advances by 7 bytes.
                                data[offset] = (byte)(data[offset] + 6);
                            }
                        }
                    }
                    offset += 7;
                    break;
                case 37:
                case 69:
                case 101:
                    if (isSameSheet) {
                        row = BitConverter.ToInt32(data, offset + 1);
                        column = ExternalReferenceFormatter.ReadUInt14(data, offset + 9);
                        lastRow = BitConverter.ToInt32(data, offset + 5);
                        lastColumn = ExternalReferenceFormatter.ReadUInt14(data, offset + 11);
                        // For a rectangle, ClipRectangle decides the outcome through its two
                        // flags. Removed retags the code from 37 to 43, which keeps the 13-byte
                        // payload. Changed writes the new bounds back.
                        clipped = ClipRectangle(range, shift, row, column, lastRow, lastColumn, out changed, out removed);
                        if (removed) {
                            data[offset] = (byte)(data[offset] + 6);
                        } else if (changed) {
                            // Rows are rewritten only when they differ from what was read, while
                            // both columns are always written back when changed is set.
                            if (clipped.aedv != row) {
                                ExternalReferenceFormatter.WriteInt32Biased(data, offset + 1, clipped.aedv, 0, false, false);
                            }
                            if (clipped.aedw != lastRow) {
                                ExternalReferenceFormatter.WriteInt32Biased(data, offset + 5, clipped.aedw, 0, false, false);
                            }
                            ExternalReferenceFormatter.WriteInt16(data, offset + 9, clipped.aedx, 0, false, false);
                            ExternalReferenceFormatter.WriteInt16(data, offset + 11, clipped.aedy, 0, false, false);
                        }
                    }
                    offset += 13;
                    break;
                case 38:
                case 39:
                case 70:
                case 71:
                case 102:
                case 103:
                case 40:
                case 72:
                case 104:
                    offset += 7;
                    break;
                case 41:
                case 73:
                case 105:
                    offset += 3;
                    break;
                case 42:
                case 44:
                case 74:
                case 76:
                case 106:
                case 108:
                    offset += 7;
                    break;
                case 43:
                case 75:
                case 107:
                    offset += 13;
                    break;
                case 45:
                case 77:
                case 109:
                    offset += 13;
                    break;
                case 57:
                case 89:
                case 121:
                    offset += 7;
                    break;
                case 58:
                case 90:
                case 122:
                    // Sheet-qualified references carry a 2-byte sheet index first, so row and
                    // column sit 2 bytes later than in the unqualified cases.
                    sheetIndex = BitConverter.ToUInt16(data, offset + 1);
                    // The index is resolved through context and compared with context.lpx(). Only
                    // a match allows the reference to be rewritten, whatever isSameSheet says.
                    if (context.lnj().tcx().meh(sheetIndex) == context.lpx()) {
                        row = BitConverter.ToInt32(data, offset + 3);
                        column = ExternalReferenceFormatter.ReadUInt14(data, offset + 7);
                        if (column >= range.aedx && column <= range.aedy) {
                            if (row > range.aedw) {
                                row -= shift;
                                ExternalReferenceFormatter.WriteInt32Biased(data, offset + 3, row, 0, false, false);
                            } else if (row >= range.aedv) {
                                // Here the retag adds 2, so 58 becomes 60, which the loop also
                                // skips as 9 bytes.
                                data[offset] = (byte)(data[offset] + 2);
                            }
                        }
                    }
                    offset += 9;
                    break;
                case 59:
                case 91:
                case 123:
                    sheetIndex = BitConverter.ToUInt16(data, offset + 1);
                    if (context.lnj().tcx().meh(sheetIndex) == context.lpx()) {
                        row = BitConverter.ToInt32(data, offset + 3);
                        column = ExternalReferenceFormatter.ReadUInt14(data, offset + 11);
                        lastRow = BitConverter.ToInt32(data, offset + 7);
                        lastColumn = ExternalReferenceFormatter.ReadUInt14(data, offset + 13);
                        clipped = ClipRectangle(range, shift, row, column, lastRow, lastColumn, out changed, out removed);
                        if (removed) {
                            // Adding 2 turns 59 into 61, which has the same 15-byte size.
                            // Unchanged rows stay as they are, as in the unqualified rectangle
                            // case.
                            data[offset] = (byte)(data[offset] + 2);
                        } else if (changed) {
                            if (clipped.aedv != row) {
                                ExternalReferenceFormatter.WriteInt32Biased(data, offset + 3, clipped.aedv, 0, false, false);
                            }
                            if (clipped.aedw != lastRow) {
                                ExternalReferenceFormatter.WriteInt32Biased(data, offset + 7, clipped.aedw, 0, false, false);
                            }
                            ExternalReferenceFormatter.WriteInt16(data, offset + 11, clipped.aedx, 0, false, false);
                            ExternalReferenceFormatter.WriteInt16(data, offset + 13, clipped.aedy, 0, false, false);
                        }
                    }
                    offset += 15;
                    break;
                case 60:
                case 92:
                case 124:
                    offset += 9;
                    break;
                case 61:
                case 93:
                case 125:
                    offset += 15;
                    break;
                // An unknown code ends the walk at once, and every byte from there to end is left
                // untouched.
                default:
                    return;
            }
        }
    }
}

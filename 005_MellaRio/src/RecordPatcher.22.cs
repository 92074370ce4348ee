/*
 * Converts values to and from a small set of tagged primitive encodings, and walks formula token
 * streams. Serialize writes a 2-byte little-endian length header, then a type byte and a payload.
 * Deserialize and ValidateRecord read the same layout and take the length from that header when
 * the offset is -1. ScanRecords steps through a token stream by each token's size. For cross-sheet
 * cell and area references, it copies the referenced cells' values from the sheet collection into
 * the target. None of the methods keeps state between calls.
 */
using System;
using System.Text;

internal partial class RecordPatcher {
    // Encodes a CLR value into Excel (BIFF-like) primitive encodings.
    internal static byte[] Serialize(object value) {
        // bytes stays null for any type not matched below, so an unsupported value gives null
        // rather than an exception.
        byte[] bytes = null;
        TypeCode typeCode = Type.GetTypeCode(value.GetType());

        switch (typeCode) {
            case TypeCode.Double: {
                // Number encoding: [3 bytes header + 8 bytes double]
                bytes = new byte[11];
                // Bytes 0-1 are the little-endian length header. The value 9 is one type byte plus
                // eight payload bytes, which is exactly the length Deserialize and ValidateRecord
                // require for type 31.
                bytes[0] = 9;
                bytes[2] = 31;
                Array.Copy(BitConverter.GetBytes((double)value), 0, bytes, 3, 8);
                break;
            }
            case TypeCode.Int32: {
                bytes = new byte[11];
                bytes[0] = 9;
                bytes[2] = 31;
                // Integers are widened to double and written as type 31, so Deserialize returns
                // them as double, not int; for example, 5 comes back as 5.0.
                Array.Copy(BitConverter.GetBytes((double)(int)value), 0, bytes, 3, 8);
                break;
            }
            case TypeCode.String: {
                string s = (string)value;
                // The layout is a 2-byte header, a type byte, a character count, a flag byte, then
                // two bytes per UTF-16 char. For "ab" the array is 9 bytes and the header holds 7,
                // matching the 3 + count*2 check in Deserialize.
                bytes = new byte[5 + s.Length * 2];
                Array.Copy(BitConverter.GetBytes((ushort)(bytes.Length - 2)), 0, bytes, 0, 2);
                bytes[2] = 23;
                bytes[3] = (byte)s.Length;
                // A nonzero flag marks the two-byte form; Deserialize treats only 0 as compressed.
                bytes[4] = 1;
                Array.Copy(Encoding.Unicode.GetBytes(s), 0, bytes, 5, s.Length * 2);
                break;
            }
            case TypeCode.DateTime: {
                bytes = new byte[11];
                bytes[0] = 9;
                bytes[2] = 31;
                // The DateTime goes through DateConverter.avft, and its double result is stored
                // with the same header and type byte as a number, so it decodes as a plain double.
                Array.Copy(BitConverter.GetBytes(DateConverter.avft((DateTime)value, false)), 0, bytes, 3, 8);
                break;
            }
            case TypeCode.Int16: {
                bytes = new byte[11];
                bytes[0] = 9;
                bytes[2] = 31;
                Array.Copy(BitConverter.GetBytes((double)(short)value), 0, bytes, 3, 8);
                break;
            }
            default: {
                // Unhandled types => null
                break;
            }
        }
        return bytes;
    }

    // Decodes an encoded primitive from buffer at offset. Returns null when token not recognized.
    // An offset of -1 means the buffer starts with a 2-byte length header.
    internal static object Deserialize(byte[] buffer, int offset) {
        int totalLength = buffer.Length;
        if (offset == -1) {
            // With offset -1 the length comes from the header rather than the array size, and
            // decoding starts just after it at index 2.
            totalLength = BitConverter.ToUInt16(buffer, 0);
            offset = 2;
        }
        // A zero header means an empty record, so this returns before any type byte is read.
        if (totalLength == 0) {
            return null;
        }

        byte typeId = buffer[offset];
        switch (typeId) {
            case 23: { // String
                int charCount = buffer[offset + 1];
                // Flag byte 0 selects one byte per character; any other value selects two bytes
                // per character.
                bool isCompressed = buffer[offset + 2] == 0;
                if (isCompressed) {
                    // Compressed form: [len][0x00][8-bit chars...]
                    if (charCount + 3 == totalLength) {
                        return Encoding.GetEncoding(28591).GetString(buffer, offset + 3, charCount);
                    }
                } else {
                    // Uncompressed form: [len][flags][utf16 chars...]
                    if (charCount * 2 + 3 == totalLength) {
                        return Encoding.Unicode.GetString(buffer, offset + 3, charCount * 2);
                    }
                }
                break;
            }
            case 30: { // Int (2 bytes)
                if (totalLength == 3) {
                    // The 2-byte value is read unsigned, so results range from 0 to 65535.
                    return (int)BitConverter.ToUInt16(buffer, offset + 1);
                }
                break;
            }
            case 31: { // Double (8 bytes)
                if (totalLength == 9) {
                    return BitConverter.ToDouble(buffer, offset + 1);
                }
                break;
            }
            default: {
                // Unknown/other primitive types are not handled by this decoder
                break;
            }
        }
        return null;
    }

    // Checks that the encoded primitive at the position has a consistent length.
    // Strings are rejected when numericOnly is set.
    internal static bool ValidateRecord(byte[] buffer, int pos, bool numericOnly) {
        // Applies the same length rules as Deserialize without decoding, so a record can be
        // checked before it is read.
        int total = buffer.Length;
        if (pos == -1) {
            total = BitConverter.ToUInt16(buffer, 0);
            pos = 2;
        }

        byte type = buffer[pos];
        if (type == 23) {
            if (numericOnly) return false;
            int charCount = buffer[pos + 1];
            // Compressed strings need 3 + count bytes and the others need 3 + count*2; for
            // example, 5 wide chars need 13.
            if (buffer[pos + 2] == 0) return total == 3 + charCount;
            return total == 3 + charCount * 2;
        }
        if (type == 30) { // short int
            return total == 3;
        }
        if (type == 31) { // double
            return total == 9;
        }
        // Any type byte other than 23, 30 or 31 is reported invalid.
        return false;
    }

    // Main walker: scans the formula token list and copies the values of referenced cells
    // on other sheets into the target.
    internal static void ScanRecords(byte[] data, int start, int end, SheetContext3 context, SheetContext3 sheets,
        int sheetIndex, PathValue target, bool extendedRefs) {
        int pos = start;
        if (pos == -1) {
            pos = 2;
            // With start -1, end is the header length counted from index 2, so a header of 20
            // scans indexes 2 through 21.
            end = pos + BitConverter.ToUInt16(data, 0);
        }

        // Each case advances pos by its token's full size; a wrong size would misalign every token
        // after it.
        while (pos < end) {
            byte token = data[pos];
            switch (token) {
                case 1:
                case 2:
                    pos += 5;
                    break;
                case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11:
                case 12: case 13: case 14: case 15: case 16: case 17: case 18: case 19:
                case 20: case 21: case 22:
                    pos++;
                    break;
                case 23: {
                    byte length = data[pos + 1];
                    if (data[pos + 2] != 0) {
                        // Wide strings take two bytes per char plus the token, length and flag
                        // bytes. For example, 3 wide chars skip 9 bytes and 3 narrow chars skip 6.
                        pos += (ushort)(length * 2 + 3);
                    } else {
                        pos += (ushort)(length + 3);
                    }
                    break;
                }
                case 24: {
                    byte subType = data[pos + 1];
                    if (subType == 25) {
                        pos += 14;
                    } else if (subType == 29) {
                        pos += 6;
                    } else {
                        pos++;
                    }
                    break;
                }
                case 25: {
                    byte attrType = data[pos + 1];
                    if (attrType == 4) {
                        ushort count = BitConverter.ToUInt16(data, pos + 2);
                        // Subtype 4 carries a 2-byte count followed by count 2-byte entries, so a
                        // count of 3 skips 12 bytes; other subtypes are a fixed 4 bytes.
                        pos += 2 * count + 6;
                    } else {
                        pos += 4;
                    }
                    break;
                }
                case 28:
                case 29:
                    pos += 2;
                    break;
                case 30: case 33: case 65: case 97:
                    pos += 3;
                    break;
                case 31:
                    pos += 9;
                    break;
                case 32: case 64: case 96:
                    pos += 8;
                    break;
                case 34: case 66: case 98:
                    pos += 4;
                    break;
                case 35: case 67: case 99:
                    pos += 5;
                    break;
                case 36: case 68: case 100:
                    pos += 5;
                    break;
                case 37: case 69: case 101:
                    pos += 9;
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
                    pos += 5;
                    break;
                case 43: case 75: case 107:
                    pos += 9;
                    break;
                case 44: case 76: case 108:
                    pos += 5;
                    break;
                case 45: case 77: case 109:
                    pos += 9;
                    break;
                case 57: case 89: case 121:
                    pos += 7;
                    break;
                case 58: case 90: case 122: {
                    // 3D cell reference
                    int sheet = -1;
                    int row = 0;
                    int column = 0;
                    // In extended mode the 2-byte field is itself the sheet position and is only
                    // bounds-checked against sheets.Count. Row is then read at +5 and column at
                    // +7.
                    if (extendedRefs) {
                        int candidate = BitConverter.ToUInt16(data, pos + 1);
                        if (candidate < sheets.Count) {
                            sheet = candidate;
                            row = BitConverter.ToUInt16(data, pos + 5);
                            column = data[pos + 7];
                        }
                    } else {
                        int refIndex = BitConverter.ToUInt16(data, pos + 1);
                        // Otherwise the field is an index resolved through context.tcx(). The
                        // reference is used only when mef gives sheetIndex; meh then gives the
                        // sheet, which must fall within sheets.Count.
                        if (context.tcx().mef(refIndex) == sheetIndex) {
                            int candidate = context.tcx().meh(refIndex);
                            if (candidate >= 0 && candidate < sheets.Count) {
                                sheet = candidate;
                                row = BitConverter.ToUInt16(data, pos + 3);
                                column = data[pos + 5];
                            }
                        }
                    }
                    // References that did not resolve leave sheet at -1 and are skipped, but pos
                    // still advances past them below.
                    if (sheet != -1) {
                        CellGrid grid = sheets.tco(sheet).lnm();
                        CellValue8 cell = grid.agpy(row, column);
                        if (cell != null) {
                            // EnsureNode is called only once a cell exists, so no node is added
                            // for a sheet whose referenced cells are all empty.
                            EntryCollection2 entries = target.EnsureNode(sheet);
                            entries.SetValue(row, column, cell.ReadValue());
                        }
                    }
                    // Extended references are two bytes longer because of the extra field between
                    // the sheet and row fields.
                    pos += extendedRefs ? 9 : 7;
                    break;
                }
                case 59: case 91: case 123: {
                    // 3D area reference
                    int sheet = -1;
                    int firstRow = 0;
                    int lastRow = 0;
                    int firstColumn = 0;
                    int lastColumn = 0;
                    if (extendedRefs) {
                        int candidate = BitConverter.ToUInt16(data, pos + 1);
                        if (candidate < sheets.Count) {
                            sheet = candidate;
                            firstRow = BitConverter.ToUInt16(data, pos + 5);
                            lastRow = BitConverter.ToUInt16(data, pos + 7);
                            firstColumn = data[pos + 9];
                            lastColumn = data[pos + 11];
                        }
                    } else {
                        int refIndex = BitConverter.ToUInt16(data, pos + 1);
                        if (context.tcx().mef(refIndex) == sheetIndex) {
                            int candidate = context.tcx().meh(refIndex);
                            if (candidate >= 0 && candidate < sheets.Count) {
                                sheet = candidate;
                                firstRow = BitConverter.ToUInt16(data, pos + 3);
                                lastRow = BitConverter.ToUInt16(data, pos + 5);
                                firstColumn = data[pos + 7];
                                lastColumn = data[pos + 9];
                            }
                        }
                    }
                    if (sheet != -1) {
                        CellGrid grid = sheets.tco(sheet).lnm();
                        // Bounds are inclusive, so rows 2..4 with columns 1..3 visit up to nine
                        // cells.
                        for (int row = firstRow; row <= lastRow; row++) {
                            CellInfo4 rowInfo = grid.agpz(row);
                            // Rows without data are skipped whole rather than probed cell by cell.
                            if (rowInfo == null) {
                                continue;
                            }
                            for (int column = firstColumn; column <= lastColumn; column++) {
                                CellValue8 cell = rowInfo.akct(column);
                                if (cell != null) {
                                    EntryCollection2 entries = target.EnsureNode(sheet);
                                    entries.SetValue(row, column, cell.ReadValue());
                                }
                            }
                        }
                    }
                    pos += extendedRefs ? 13 : 11;
                    break;
                }
                case 60: case 92: case 124:
                    // These reference tokens are stepped over with the same sizes as the cell and
                    // area forms, but no values are copied.
                    pos += extendedRefs ? 9 : 7;
                    break;
                case 61: case 93: case 125:
                    pos += extendedRefs ? 13 : 11;
                    break;
                default:
                    // An unknown token ends the walk, since its size cannot be known and the bytes
                    // after it could not be aligned.
                    return;
            }
        }
    }
}

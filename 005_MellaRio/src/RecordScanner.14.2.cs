/*
 * Shifts row numbers inside a byte stream of tokens, editing data in place. RelocateRecords walks
 * the tokens from offset to end, reads each token's one-byte code, and advances by a size that is
 * either fixed per code or read from the token itself. Cell and area tokens whose rows are at or
 * past range.acpk and whose columns lie within range.acpm to range.acpn have those rows moved by
 * shift. Some kinds are changed only when adjustLocalReferences is set, and others that carry a
 * 16-bit index only when context maps that index to context.kws(); a code the switch does not list
 * ends the walk.
 */
using System;

internal partial class RecordScanner
{
    /// <summary>
    /// The offset and end arguments bound the tokens, with end exclusive, unless offset is -1, in
    /// which case end is ignored and read from data.
    /// </summary>
    internal static void RelocateRecords(CellRange4 range, int shift, RecordContext context, bool adjustLocalReferences, byte[] data, int offset, int end)
    {
        // A zero shift would write every matching row back unchanged, so the walk is skipped
        // entirely.
        if (shift == 0)
            return;

        // An offset of -1 means data begins with its own 16-bit token length: a stored 20 puts the
        // tokens in bytes 2 through 21, so end becomes 22.
        if (offset == -1)
        {
            offset = 2;
            end = BitConverter.ToUInt16(data, 0) + offset;
        }

        // Each case must add the full size of its token, code byte included, or the next code is
        // read from the middle of a token.
        while (offset < end)
        {
            byte token = data[offset];
            switch (token)
            {
                case 1:
                    {
                        // The row is a 16-bit value right after the code and the column is the
                        // byte after it. Only rows at or past acpk inside the column span move,
                        // with no upper row limit.
                        int row = BitConverter.ToUInt16(data, offset + 1);
                        byte column = data[offset + 3];
                        if (row >= range.acpk && column >= range.acpm && column <= range.acpn)
                        {
                            row += shift;
                            // Only the low two bytes of the int are copied back, in the same byte
                            // order that ToUInt16 read them.
                            Array.Copy(BitConverter.GetBytes(row), 0, data, offset + 1, 2);
                        }
                        offset += 5;
                        break;
                    }
                case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10:
                case 11: case 12: case 13: case 14: case 15: case 16: case 17:
                case 18: case 19: case 20: case 21: case 22:
                    // These codes are a single byte with no operand.
                    offset++;
                    break;
                case 23:
                    {
                        // Byte one is a length and byte two a flag. A nonzero flag means two bytes
                        // per unit, so length 5 gives 5 * 2 + 3 = 13 bytes; otherwise it gives 5 +
                        // 3 = 8.
                        byte length = data[offset + 1];
                        if (data[offset + 2] != 0)
                            offset += (ushort)(length * 2 + 3);
                        else
                            offset += (ushort)(length + 3);
                        break;
                    }
                case 25:
                    {
                        byte attributeType = data[offset + 1];
                        // Attribute 4 carries a 16-bit count and count + 1 two-byte offsets, 2 * count
                        // + 6 bytes in all; every other attribute is a fixed 4 bytes.
                        if (attributeType == 4)
                        {
                            ushort choiceSize = BitConverter.ToUInt16(data, offset + 2);
                            offset += choiceSize * 2 + 6;
                        }
                        else
                        {
                            offset += 4;
                        }
                        break;
                    }
                // From here on the fixed sizes count the code byte too, so codes 28 and 29 take
                // two bytes in all.
                case 28: case 29:
                    offset += 2;
                    break;
                case 30: case 33: case 41: case 65: case 73: case 97: case 105:
                    offset += 3;
                    break;
                case 34: case 66: case 98:
                    offset += 4;
                    break;
                case 35: case 42: case 44: case 67: case 74: case 76: case 99: case 106: case 108:
                    offset += 5;
                    break;
                case 38: case 39: case 70: case 71: case 102: case 103:
                case 40: case 57: case 60: case 72: case 89: case 92: case 104: case 121: case 124:
                    offset += 7;
                    break;
                case 32: case 64: case 96:
                    offset += 8;
                    break;
                case 31: case 45: case 77: case 109:
                    offset += 9;
                    break;
                case 61: case 93: case 125:
                    offset += 11;
                    break;
                case 36: case 68: case 100:
                    {
                        // Same layout and row test as code 1, applied only when
                        // adjustLocalReferences is true; otherwise the five bytes are skipped
                        // unchanged.
                        if (adjustLocalReferences)
                        {
                            int row = BitConverter.ToUInt16(data, offset + 1);
                            byte column = data[offset + 3];
                            if (row >= range.acpk && column >= range.acpm && column <= range.acpn)
                            {
                                row += shift;
                                Array.Copy(BitConverter.GetBytes(row), 0, data, offset + 1, 2);
                            }
                        }
                        offset += 5;
                        break;
                    }
                case 37: case 43: case 69: case 75: case 101: case 107:
                    {
                        // Area token with first and last row at offsets 1 and 3 and first and last
                        // column at 5 and 7. It moves only if both columns fall within acpm to
                        // acpn, and each row end then shifts on its own.
                        if (adjustLocalReferences)
                        {
                            byte firstColumn = data[offset + 5];
                            byte lastColumn = data[offset + 7];
                            if (firstColumn >= range.acpm && lastColumn <= range.acpn)
                            {
                                int row = BitConverter.ToUInt16(data, offset + 1);
                                if (row >= range.acpk)
                                {
                                    row += shift;
                                    Array.Copy(BitConverter.GetBytes(row), 0, data, offset + 1, 2);
                                }
                                // With acpk 10 and shift 3, rows 5 to 20 become 5 to 23: the first
                                // row is below acpk and stays, while the last one moves.
                                row = BitConverter.ToUInt16(data, offset + 3);
                                if (row >= range.acpk)
                                {
                                    row += shift;
                                    // Only the last row is capped at 65535, so that it still fits
                                    // in two bytes.
                                    if (row > 65535)
                                        row = 65535;
                                    Array.Copy(BitConverter.GetBytes(row), 0, data, offset + 3, 2);
                                }
                            }
                        }
                        offset += 9;
                        break;
                    }
                case 58: case 90: case 122:
                    {
                        int externSheetIndex = BitConverter.ToUInt16(data, offset + 1);
                        // Bytes 1 and 2 hold an index, and the row changes only when
                        // context.kuf().sft().llb returns for it the same value as context.kws().
                        if (context.kuf().sft().llb(externSheetIndex) == context.kws())
                        {
                            // Past the index, the row and column sit two bytes later than in code
                            // 1, which makes the token 7 bytes long.
                            int row = BitConverter.ToUInt16(data, offset + 3);
                            byte column = data[offset + 5];
                            if (row >= range.acpk && column >= range.acpm && column <= range.acpn)
                            {
                                row += shift;
                                Array.Copy(BitConverter.GetBytes(row), 0, data, offset + 3, 2);
                            }
                        }
                        offset += 7;
                        break;
                    }
                case 59: case 91: case 123:
                    {
                        int externSheetIndex = BitConverter.ToUInt16(data, offset + 1);
                        // Same index check as codes 58, 90 and 122, followed by the area rules of
                        // code 37 with every field two bytes further on.
                        if (context.kuf().sft().llb(externSheetIndex) == context.kws())
                        {
                            byte firstColumn = data[offset + 7];
                            byte lastColumn = data[offset + 9];
                            if (firstColumn >= range.acpm && lastColumn <= range.acpn)
                            {
                                int row = BitConverter.ToUInt16(data, offset + 3);
                                if (row >= range.acpk)
                                {
                                    row += shift;
                                    Array.Copy(BitConverter.GetBytes(row), 0, data, offset + 3, 2);
                                }
                                row = BitConverter.ToUInt16(data, offset + 5);
                                if (row >= range.acpk)
                                {
                                    row += shift;
                                    if (row > 65535)
                                        row = 65535;
                                    Array.Copy(BitConverter.GetBytes(row), 0, data, offset + 5, 2);
                                }
                            }
                        }
                        offset += 11;
                        break;
                    }
                default:
                    // An unlisted code has no known size, so the walk stops here and any later
                    // tokens keep their rows.
                    return;
            }
        }
    }
}

/*
 * Walks a byte buffer of variable-length tokens and shifts the row numbers stored in some of them,
 * in place, by a given delta. Each token's first byte sets its width, so the loop steps forward by
 * a fixed or computed size per token and rewrites only a few token kinds. A reference moves only
 * when its row is at or past bounds.adff and its column or column span lies inside
 * bounds.adfh..bounds.adfi. Tokens carrying an index move only when that index resolves to the
 * sheet's own value, and plain references and areas move only when shiftLocalRefs is set.
 */
using System;
using System.Text;

using MellaRio.Core;

internal partial class BinaryRecordScanner
{
    /// <summary>
    /// Rows are read and written as two-byte values with BitConverter, so data is changed in place
    /// and the caller sees the result only through the buffer.
    /// </summary>
    internal static void RewriteRecords(Bounds2 bounds, int rowDelta, SheetModel sheet, bool shiftLocalRefs,
            byte[] data, int offset, int end)
    {
        int row;
        byte firstColumn;
        byte lastColumn;
        int refIndex;
        byte length;
        byte token;
        byte attrType;
        ushort skip;

        // A zero delta can change no row, so the scan is skipped outright.
        if (rowDelta == 0)
        {
            return;
        }
        // An offset of -1 means the buffer carries its own length prefix: the first two bytes give
        // the token byte count and tokens start at 2, so a prefix of 20 gives end 22 and the
        // passed end is ignored.
        if (offset == -1)
        {
            offset = 2;
            end = BitConverter.ToUInt16(data, 0) + offset;
        }
        // Each case must advance offset by its token's exact width; a wrong width would misread
        // every token that follows.
        while (offset < end)
        {
            token = data[offset];
            switch (token)
            {
                // Token 0x01 holds a row at +1 and a column at +3 and is five bytes wide; its row
                // moves under the same test as the plain references below, whatever shiftLocalRefs
                // says.
                case 0x01:

                    row = BitConverter.ToUInt16(data, offset + 1);
                    firstColumn = data[offset + 3];

                    if (row >= bounds.adff && firstColumn >= bounds.adfh
                        && firstColumn <= bounds.adfi)
                    {
                        // Example: row 10, bounds.adff 5, a column inside the span and rowDelta 3
                        // give 13, and only the first two bytes of the int's BitConverter form are
                        // copied back over the old row.
                        row += rowDelta;

                        Array.Copy(BitConverter.GetBytes(row), 0, data,
                            offset + 1, 2);
                    }
                    offset += 5;
                    break;

                // These single-byte tokens carry no operand.
                case 0x03:
                case 0x04:
                case 0x05:
                case 0x06:
                case 0x07:
                case 0x08:
                case 0x09:
                case 0x0A:
                case 0x0B:
                case 0x0C:
                case 0x0D:
                case 0x0E:
                case 0x0F:
                case 0x10:
                case 0x11:
                case 0x12:
                case 0x13:
                case 0x14:
                case 0x15:
                case 0x16:

                    offset += 1;
                    break;

                // Width depends on a count at +1 and a flag at +2: a nonzero flag means two bytes
                // per unit, so a count of 5 spans 13 bytes with the flag and 8 without.
                case 0x17:

                    length = data[offset + 1];
                    if (data[offset + 2] != 0)
                    {
                        offset += (ushort)(length * 2 + 3);
                    }
                    else
                    {
                        offset += (ushort)(length + 3);
                    }
                    break;

                case 0x19:

                    attrType = data[offset + 1];
                    // Subtype 0x04 holds a count at +2 followed by two-byte entries, so a count of
                    // 3 skips 3*2+6 = 12 bytes; every other subtype is four bytes.
                    if (attrType == 0x04)
                    {
                        skip = BitConverter.ToUInt16(data, offset + 2);
                        offset += skip * 2 + 6;
                        break;
                    }
                    offset += 4;
                    break;

                // This case and the fixed-width cases down to 0x24 only step over their operands.
                case 0x1C:
                case 0x1D:

                    offset += 2;
                    break;

                case 0x1E:
                case 0x21:
                case 0x29:
                case 0x41:
                case 0x49:
                case 0x61:
                case 0x69:

                    offset += 3;
                    break;

                case 0x1F:
                case 0x2D:
                case 0x4D:
                case 0x6D:

                    offset += 9;
                    break;

                case 0x20:
                case 0x40:
                case 0x60:

                    offset += 8;
                    break;

                case 0x22:
                case 0x42:
                case 0x62:

                    offset += 4;
                    break;

                case 0x23:
                case 0x43:
                case 0x63:
                case 0x2A:
                case 0x2C:
                case 0x4A:
                case 0x4C:
                case 0x6A:
                case 0x6C:

                    offset += 5;
                    break;

                case 0x24:
                case 0x44:
                case 0x64:

                    // Same layout as token 0x01, but the row is shifted only when shiftLocalRefs
                    // is true; either way offset advances five bytes.
                    if (shiftLocalRefs)
                    {
                        row = BitConverter.ToUInt16(data, offset + 1);
                        firstColumn = data[offset + 3];

                        if (row >= bounds.adff && firstColumn >= bounds.adfh
                            && firstColumn <= bounds.adfi)
                        {
                            row += rowDelta;
                            Array.Copy(BitConverter.GetBytes(row), 0, data,
                                offset + 1, 2);
                        }
                    }
                    offset += 5;
                    break;

                // Area tokens hold a first row at +1, a last row at +3, a first column at +5 and a
                // last column at +7, nine bytes in all.
                case 0x25:
                case 0x2B:
                case 0x45:
                case 0x4B:
                case 0x65:
                case 0x6B:

                    if (shiftLocalRefs)
                    {
                        firstColumn = data[offset + 5];
                        lastColumn = data[offset + 7];

                        // The whole column span must sit inside the bounds; an area that only
                        // partly overlaps keeps both rows.
                        if (bounds.adfh <= firstColumn && bounds.adfi >= lastColumn)
                        {
                            row = BitConverter.ToUInt16(data, offset + 1);

                            if (row >= bounds.adff)
                            {
                                row += rowDelta;
                                Array.Copy(BitConverter.GetBytes(row), 0,
                                    data, offset + 1, 2);
                            }

                            // Each row is tested on its own, so an area starting above bounds.adff
                            // keeps its first row and moves only its last row.
                            row = BitConverter.ToUInt16(data, offset + 3);

                            if (row >= bounds.adff)
                            {
                                row += rowDelta;
                                // The last row is capped at 65535: with rowDelta 5, a last row of
                                // 65534 becomes 65535 instead of 65539.
                                if (row > 65535)
                                {
                                    row = 65535;
                                }
                                Array.Copy(BitConverter.GetBytes(row), 0,
                                    data, offset + 3, 2);
                            }
                        }
                    }
                    offset += 9;
                    break;

                // Seven-byte tokens that are stepped over without any row rewriting.
                case 0x26:
                case 0x46:
                case 0x66:
                case 0x27:
                case 0x47:
                case 0x67:
                case 0x28:
                case 0x48:
                case 0x68:
                case 0x39:
                case 0x59:
                case 0x79:
                case 0x3C:
                case 0x5C:
                case 0x7C:

                    offset += 7;
                    break;

                // The operand starts with a two-byte index at +1, so row and column sit two bytes
                // later than in the plain reference, at +3 and +5.
                case 0x3A:
                case 0x5A:
                case 0x7A:

                    refIndex = BitConverter.ToUInt16(data, offset + 1);
                    // The index is resolved through sheet.lho().suf().lyk, and the row is shifted
                    // only when the result equals sheet.ljz(); any other result leaves the token
                    // untouched.
                    if (sheet.lho().suf().lyk(refIndex) == sheet.ljz())
                    {
                        row = BitConverter.ToUInt16(data, offset + 3);
                        firstColumn = data[offset + 5];

                        if (row >= bounds.adff && firstColumn >= bounds.adfh
                            && firstColumn <= bounds.adfi)
                        {
                            row += rowDelta;
                            Array.Copy(BitConverter.GetBytes(row), 0, data,
                                offset + 3, 2);
                        }
                    }
                    offset += 7;
                    break;

                // Same index check as above with the area fields two bytes later: rows at +3 and
                // +5, columns at +7 and +9, eleven bytes in all, and the last row again capped at
                // 65535.
                case 0x3B:
                case 0x5B:
                case 0x7B:

                    refIndex = BitConverter.ToUInt16(data, offset + 1);
                    if (sheet.lho().suf().lyk(refIndex) == sheet.ljz())
                    {
                        firstColumn = data[offset + 7];
                        lastColumn = data[offset + 9];

                        if (bounds.adfh <= firstColumn && bounds.adfi >= lastColumn)
                        {
                            row = BitConverter.ToUInt16(data, offset + 3);

                            if (row >= bounds.adff)
                            {
                                row += rowDelta;
                                Array.Copy(BitConverter.GetBytes(row), 0,
                                    data, offset + 3, 2);
                            }

                            row = BitConverter.ToUInt16(data, offset + 5);

                            if (row >= bounds.adff)
                            {
                                row += rowDelta;
                                if (row > 65535)
                                {
                                    row = 65535;
                                }
                                Array.Copy(BitConverter.GetBytes(row), 0,
                                    data, offset + 5, 2);
                            }
                        }
                    }
                    offset += 11;
                    break;

                // Eleven-byte tokens that are skipped without checking any index.
                case 0x3D:
                case 0x5D:
                case 0x7D:

                    offset += 11;
                    break;

                // An unrecognised token ends the scan because its width is unknown, leaving it and
                // everything after it unchanged.
                default:

                    return;
            }
        }
    }
}

/*
 * Re-encodes a token stream into a shorter byte layout. BuildPayload splits the input into token
 * bytes and an optional trailing block of array constants, then hands the tokens to PackTokens and
 * the constants to PackArrayConstants, each filling its own BitWriter. PackTokens walks one token
 * at a time, copying, trimming or replacing fields, and recurses into tokens that carry a nested
 * length. Trimming moves later bytes, so jump distances are collected in a shared list, corrected
 * by ShiftJumps as shrinking tokens pass, and patched into the writer once their span is passed or
 * the walk ends. StripSegment separately cuts two bytes out of a stream's buffer.
 */
using System;
using System.Collections;

/// <summary>
/// Holds only static members, so the jumps list and both writers live for a single BuildPayload
/// call and nothing is shared between calls.
/// </summary>
internal class RecordPacker {
    /// <summary>
    /// Takes the buffer from awlk and writes a shortened copy back through awlg; the first two
    /// bytes are kept and bytes 2 and 3 are dropped.
    /// </summary>
    internal static void StripSegment(BufferStream stream) {
        byte[] data = stream.awlk();
        // Null or fewer than four bytes leaves the stream untouched, since there would be no bytes
        // 2 and 3 to remove.
        if (data == null || data.Length < 4) {
            return;
        }
        // With exactly four bytes nothing follows the removed pair, and the stream gets two zero
        // bytes instead of the original first two.
        if (data.Length == 4) {
            stream.awlg(new byte[2]);
            return;
        }
        // For example, 10 input bytes give an 8-byte result: bytes 0 and 1, then bytes 4 through
        // 9.
        byte[] result = new byte[data.Length - 2];
        Array.Copy(data, 0, result, 0, 2);
        Array.Copy(data, 4, result, 2, data.Length - 4);
        stream.awlg(result);
    }

    /// <summary>
    /// An offset of -1 means data starts with a four-byte token length, optionally followed by a
    /// four-byte length and array constants. Any other offset means tokens run from that offset to
    /// the end and there are no constants.
    /// </summary>
    public static byte[] BuildPayload(byte[] data, int offset) {
        int length = data.Length;
        int end = length;
        int extraStart = end;
        bool hasExtra = false;
        BitWriter writer;
        int extraLength = 0;
        if (offset == -1) {
            offset = 4;
            length = BitConverter.ToInt32(data, 0);
            // The declared length must fit in the bytes after the four-byte prefix, or the token
            // walk would run past the array.
            if (length < 0 || length > data.Length - offset) {
                throw new ArgumentException("Formula length is out of range.", "data");
            }
            // Example: 20 bytes with a declared length of 8 give tokens at 4..11. The constant
            // length is read at 12, and the constants start at 16 and may use at most 4 bytes.
            end = offset + length;
            if (end < data.Length) {
                extraLength = BitConverter.ToInt32(data, end);
                extraStart = end + 4;
            }
            hasExtra = true;
            writer = new BitWriter(length + 4);
        } else {
            writer = new BitWriter(data.Length);
        }
        // Without a trailing block, extraStart stays at data.Length, which forces the constant
        // length to zero.
        if (extraStart >= data.Length) {
            extraLength = 0;
        }
        if (extraLength < 0 || extraLength > data.Length - extraStart) {
            throw new ArgumentException("Array constant length is out of range.", "data");
        }
        BitWriter extraWriter = null;
        if (extraLength != 0) {
            // Constants are packed before the tokens into their own writer, so they can be placed
            // after the token bytes at the end.
            extraWriter = new BitWriter(extraLength);
            PackArrayConstants(data, extraStart, extraLength, extraWriter);
        }
        ArrayList jumps = new ArrayList();
        // The jumps list collects one int[4] per relative distance: source start, source end,
        // writer position of its two-byte field, and how many bytes tokens inside the span have
        // shrunk.
        PackTokens(data, offset, end, writer, jumps);
        // Jumps still open after the walk are patched here. The new distance is the source
        // distance minus the accumulated shrink.
        for (int index = 0; index < jumps.Count; index++) {
            int[] jump = (int[])jumps[index];
            writer.aswk(jump[2], BitConverter.GetBytes(jump[1] - jump[0] - jump[3]), 0, 2);
        }
        int size = writer.aswk();
        // Output that does not fit a two-byte size is replaced by a fixed four-byte array rather
        // than being truncated.
        if (size > 65535) {
            return new byte[] { 2, 0, 28, 42 };
        }
        if (!hasExtra) {
            byte[] plain = new byte[size];
            writer.aswk(plain, 0);
            return plain;
        }
        // The length prefix written next counts only the token bytes, while the array holds tokens
        // and constants together.
        int total = size + (extraLength == 0 ? 0 : extraWriter.aswk());
        byte[] result = new byte[total + 2];
        Array.Copy(BitConverter.GetBytes((ushort)writer.aswk()), 0, result, 0, 2);
        writer.aswk(result, 2);
        if (extraLength != 0) {
            extraWriter.aswk(result, writer.aswk() + 2);
        }
        return result;
    }

    /// <summary>
    /// From PackTokens this is only reached when neither full-span test held. Only the final
    /// comparison then decides: both rows must be at most 65535 and both columns at most 255.
    /// </summary>
    private static bool FitsLegacyLimits(int firstRow, int firstColumn, int lastRow, int lastColumn) {
        if (firstRow == 0 && lastRow == 1048575) {
            if (firstColumn > 255) {
                return true;
            }
            return lastColumn > 255;
        }
        if (firstColumn == 0 && lastColumn == 16383) {
            if (firstRow > 65535) {
                return true;
            }
            return lastRow > 65535;
        }
        return firstRow <= 65535 && lastRow <= 65535 && firstColumn <= 255 && lastColumn <= 255;
    }

    /// <summary>
    /// Called before a token that will shrink by the given number of bytes. A span containing that
    /// token grows its shrink count; a span already passed is patched if it shrank and then dropped
    /// from the list.
    /// </summary>
    private static void ShiftJumps(ArrayList jumps, int position, int shrink, BitWriter writer) {
        for (int index = 0; index < jumps.Count; index++) {
            int[] jump = (int[])jumps[index];
            if (position < jump[0]) {
                continue;
            }
            if (position < jump[1]) {
                jump[3] += shrink;
                continue;
            }
            if (jump[3] != 0) {
                writer.aswk(jump[2], BitConverter.GetBytes(jump[1] - jump[0] - jump[3]), 0, 2);
            }
            // The index is stepped back after removal so the next entry, which slid into this
            // slot, is not skipped.
            jumps.RemoveAt(index--);
        }
    }

    /// <summary>
    /// Walks tokens from offset up to end, writes their packed form and returns the source offset
    /// reached. Nested tokens use that return value to continue after their contents.
    /// </summary>
    private static int PackTokens(byte[] data, int offset, int end, BitWriter writer, ArrayList jumps) {
        while (offset < end) {
            switch (data[offset]) {
                case 1:
                case 2: {
                    // Row is four bytes and column goes through ReadUInt14. When both fit, the tag
                    // and low two row bytes plus the two column bytes are written, turning 7 bytes
                    // into 5.
                    int row = BitConverter.ToInt32(data, offset + 1);
                    int column = ExcelBinaryCodec.ReadUInt14(data, offset + 5);
                    if (row <= 65535 && column <= 255) {
                        writer.aswk(data, offset, 3);
                        writer.aswk(data, offset + 5, 2);
                    } else {
                        // A value too large to keep becomes tag 42 followed by four reserved
                        // bytes, which is still 5 bytes.
                        writer.aswk((byte)42);
                        writer.aswl(4);
                    }
                    offset += 7;
                    break;
                }
                case 23: {
                    // The length counts two-byte units. The tag and low length byte are copied, an
                    // extra 1 byte is inserted, and then length*2 bytes of text follow.
                    int length = BitConverter.ToUInt16(data, offset + 1);
                    writer.aswk(data[offset]);
                    writer.aswk(data[offset + 1]);
                    writer.aswk((byte)1);
                    writer.aswk(data, offset + 3, length * 2);
                    offset += (ushort)(length * 2 + 3);
                    break;
                }
                case 24:
                    // The subtype at +1 decides the size: 25 copies 14 bytes, 29 copies 6, and any
                    // other subtype copies only the tag byte.
                    if (data[offset + 1] == 25) {
                        writer.aswk(data, offset, 14);
                        offset += 14;
                    } else if (data[offset + 1] == 29) {
                        writer.aswk(data, offset, 6);
                        offset += 6;
                    } else {
                        writer.aswk(data[offset]);
                        offset++;
                    }
                    break;
                case 25: {
                    int size = 4;
                    byte kind = data[offset + 1];
                    // Kinds 2 and 8 carry a two-byte distance at +2, counted from the end of this
                    // four-byte token. The jump's patch position is the last two bytes just
                    // written.
                    if (kind == 2 || kind == 8) {
                        writer.aswk(data, offset, size);
                        int length = BitConverter.ToUInt16(data, offset + 2);
                        offset += 4;
                        jumps.Add(new int[] { offset, offset + length, writer.aswk() - 2, 0 });
                    } else if (kind == 4) {
                        // Kind 4 carries a choice count at +2, a size at +4 and one two-byte
                        // distance per choice from +6. Each distance is measured from the end of
                        // its own entry.
                        size = BitConverter.ToUInt16(data, offset + 4) + 4;
                        writer.aswk(data, offset, size);
                        int choices = BitConverter.ToUInt16(data, offset + 2);
                        for (int choice = 0; choice < choices; choice++) {
                            int entry = offset + 6 + choice * 2;
                            int length = BitConverter.ToUInt16(data, entry);
                            // Patch positions count back from the end of the written block, two
                            // bytes per remaining choice. With 3 choices, choice 0 patches at
                            // end-6 and choice 2 at end-2.
                            jumps.Add(new int[] { entry + 2, entry + 2 + length, writer.aswk() - (choices - choice) * 2, 0 });
                        }
                        offset += size;
                    } else {
                        writer.aswk(data, offset, size);
                        offset += size;
                    }
                    break;
                }
                case 28:
                case 29:
                    writer.aswk(data, offset, 2);
                    offset += 2;
                    break;
                case 30:
                case 33:
                case 65:
                case 97:
                    writer.aswk(data, offset, 3);
                    offset += 3;
                    break;
                case 31:
                    writer.aswk(data, offset, 9);
                    offset += 9;
                    break;
                case 32:
                case 64:
                case 96:
                    // Eight of the fifteen source bytes are kept, so enclosing jump spans lose 7.
                    ShiftJumps(jumps, offset, 7, writer);
                    writer.aswk(data, offset, 8);
                    offset += 15;
                    break;
                case 34:
                case 66:
                case 98:
                    writer.aswk(data, offset, 4);
                    offset += 4;
                    break;
                case 35:
                case 67:
                case 99:
                    writer.aswk(data, offset, 5);
                    offset += 5;
                    break;
                case 36:
                case 68:
                case 100: {
                    ShiftJumps(jumps, offset, 2, writer);
                    int row = BitConverter.ToInt32(data, offset + 1);
                    int column = ExcelBinaryCodec.ReadUInt14(data, offset + 5);
                    if (row <= 65535 && column <= 255) {
                        writer.aswk(data, offset, 3);
                        writer.aswk(data, offset + 5, 2);
                    } else {
                        // The replacement tag is the original plus 6, followed by four reserved
                        // bytes, keeping the 5-byte size that ShiftJumps assumed.
                        writer.aswk((byte)(data[offset] + 6));
                        writer.aswl(4);
                    }
                    offset += 7;
                    break;
                }
                case 37:
                case 69:
                case 101: {
                    ShiftJumps(jumps, offset, 4, writer);
                    // The 13-byte area becomes 9 bytes: tag and low two bytes of the first row,
                    // low two bytes of the last row, and the four column bytes.
                    int firstRow = BitConverter.ToInt32(data, offset + 1);
                    int lastRow = BitConverter.ToInt32(data, offset + 5);
                    int firstColumn = ExcelBinaryCodec.ReadUInt14(data, offset + 9);
                    int lastColumn = ExcelBinaryCodec.ReadUInt14(data, offset + 11);
                    bool wholeColumns = firstRow == 0 && lastRow == 1048575;
                    bool wholeRows = firstColumn == 0 && lastColumn == 16383;
                    bool keep;
                    bool clipFlags = false;
                    if (wholeRows) {
                        // A range covering columns 0..16383 is kept when it also covers rows
                        // 0..1048575, or when its first row fits and its last row fits or is
                        // 1048575. In that case the top column byte is masked below.
                        keep = wholeColumns || (firstRow <= 65535 && (lastRow <= 65535 || lastRow == 1048575));
                        clipFlags = true;
                    } else if (wholeColumns) {
                        keep = firstColumn <= 255 && lastColumn <= 255;
                    } else {
                        keep = FitsLegacyLimits(firstRow, firstColumn, lastRow, lastColumn);
                    }
                    if (!keep) {
                        // The fallback writes tag+6 and eight reserved bytes, which is again 9
                        // bytes.
                        writer.aswk((byte)(data[offset] + 6));
                        writer.aswl(8);
                    } else if (clipFlags) {
                        writer.aswk(data, offset, 3);
                        writer.aswk(data, offset + 5, 2);
                        writer.aswk(data, offset + 9, 3);
                        // Masking with 192 keeps only the top two bits of the last column's high
                        // byte.
                        writer.aswk((byte)(data[offset + 12] & 192));
                    } else {
                        writer.aswk(data, offset, 3);
                        writer.aswk(data, offset + 5, 2);
                        writer.aswk(data, offset + 9, 4);
                    }
                    offset += 13;
                    break;
                }
                case 38:
                case 39:
                case 40:
                case 70:
                case 71:
                case 72:
                case 102:
                case 103:
                case 104: {
                    // Five header bytes are copied and a two-byte length is reserved. The nested
                    // tokens are packed recursively, and the reserved field is overwritten with
                    // the bytes actually written, since the contents may have shrunk.
                    writer.aswk(data, offset, 5);
                    int length = BitConverter.ToUInt16(data, offset + 5);
                    int lengthPosition = writer.aswk();
                    writer.aswl(2);
                    offset += 7;
                    offset = PackTokens(data, offset, offset + length, writer, jumps);
                    writer.aswk(lengthPosition, BitConverter.GetBytes((ushort)(writer.aswk() - lengthPosition - 2)), 0, 2);
                    break;
                }
                case 41:
                case 73:
                case 105: {
                    // Same scheme as the previous group but with a one-byte header, so 3 source
                    // bytes map to 3 output bytes before the nested contents.
                    writer.aswk(data[offset]);
                    int length = BitConverter.ToUInt16(data, offset + 1);
                    int lengthPosition = writer.aswk();
                    writer.aswl(2);
                    offset += 3;
                    offset = PackTokens(data, offset, offset + length, writer, jumps);
                    writer.aswk(lengthPosition, BitConverter.GetBytes((ushort)(writer.aswk() - lengthPosition - 2)), 0, 2);
                    break;
                }
                case 42:
                case 74:
                case 106:
                    ShiftJumps(jumps, offset, 2, writer);
                    // Both of these groups drop the upper two bytes of each four-byte row field: 7
                    // bytes become 5, and 13 become 9.
                    writer.aswk(data, offset, 3);
                    writer.aswk(data, offset + 5, 2);
                    offset += 7;
                    break;
                case 43:
                case 75:
                case 107:
                    ShiftJumps(jumps, offset, 4, writer);
                    writer.aswk(data, offset, 3);
                    writer.aswk(data, offset + 5, 2);
                    writer.aswk(data, offset + 9, 4);
                    offset += 13;
                    break;
                case 44:
                case 76:
                case 108:
                    ShiftJumps(jumps, offset, 2, writer);
                    writer.aswk(data, offset, 3);
                    // Here each column is cut to its low byte plus only the top two bits of the
                    // next byte.
                    writer.aswk(data[offset + 5]);
                    writer.aswk((byte)(data[offset + 6] & 192));
                    offset += 7;
                    break;
                case 45:
                case 77:
                case 109:
                    ShiftJumps(jumps, offset, 4, writer);
                    writer.aswk(data, offset, 3);
                    writer.aswk(data, offset + 5, 2);
                    // The area form applies the same byte-and-two-bits cut to both column fields,
                    // turning 13 bytes into 9.
                    writer.aswk(data[offset + 9]);
                    writer.aswk((byte)(data[offset + 10] & 192));
                    writer.aswk(data[offset + 11]);
                    writer.aswk((byte)(data[offset + 12] & 192));
                    offset += 13;
                    break;
                case 57:
                case 89:
                case 121:
                    writer.aswk(data, offset, 7);
                    offset += 7;
                    break;
                case 58:
                case 90:
                case 122: {
                    ShiftJumps(jumps, offset, 2, writer);
                    // Same as the single-cell case above but with a two-byte field at +1 before
                    // the row. It turns 9 bytes into 7, and the fallback tag+2, the two bytes and
                    // four reserved bytes also total 7.
                    int row = BitConverter.ToInt32(data, offset + 3);
                    int column = ExcelBinaryCodec.ReadUInt14(data, offset + 7);
                    if (row <= 65535 && column <= 255) {
                        writer.aswk(data, offset, 5);
                        writer.aswk(data, offset + 7, 2);
                    } else {
                        writer.aswk((byte)(data[offset] + 2));
                        writer.aswk(data, offset + 1, 2);
                        writer.aswl(4);
                    }
                    offset += 9;
                    break;
                }
                case 59:
                case 91:
                case 123: {
                    ShiftJumps(jumps, offset, 4, writer);
                    int firstRow = BitConverter.ToInt32(data, offset + 3);
                    int lastRow = BitConverter.ToInt32(data, offset + 7);
                    int firstColumn = ExcelBinaryCodec.ReadUInt14(data, offset + 11);
                    int lastColumn = ExcelBinaryCodec.ReadUInt14(data, offset + 13);
                    bool wholeColumns = firstRow == 0 && lastRow == 1048575;
                    bool wholeRows = firstColumn == 0 && lastColumn == 16383;
                    bool keep;
                    bool clipFlags = false;
                    if (wholeRows) {
                        // Unlike the unprefixed area case, only the first row is checked when the
                        // range covers all columns.
                        keep = wholeColumns || firstRow <= 65535;
                        clipFlags = true;
                    } else if (wholeColumns) {
                        keep = firstColumn <= 255 && lastColumn <= 255;
                    } else {
                        keep = FitsLegacyLimits(firstRow, firstColumn, lastRow, lastColumn);
                    }
                    if (!keep) {
                        // The fallback tag+2, the two prefix bytes and eight reserved bytes make
                        // 11, matching the 15-to-11 shrink given to ShiftJumps.
                        writer.aswk((byte)(data[offset] + 2));
                        writer.aswk(data, offset + 1, 2);
                        writer.aswl(8);
                    } else if (clipFlags) {
                        writer.aswk(data, offset, 5);
                        writer.aswk(data, offset + 7, 2);
                        writer.aswk(data, offset + 11, 3);
                        writer.aswk((byte)(data[offset + 14] & 192));
                    } else {
                        writer.aswk(data, offset, 5);
                        writer.aswk(data, offset + 7, 2);
                        writer.aswk(data, offset + 11, 4);
                    }
                    offset += 15;
                    break;
                }
                case 60:
                case 92:
                case 124:
                    ShiftJumps(jumps, offset, 2, writer);
                    // These groups copy the prefix and low row bytes and keep the column fields
                    // whole: 9 become 7, and 15 become 11.
                    writer.aswk(data, offset, 5);
                    writer.aswk(data, offset + 7, 2);
                    offset += 9;
                    break;
                case 61:
                case 93:
                case 125:
                    ShiftJumps(jumps, offset, 4, writer);
                    writer.aswk(data, offset, 5);
                    writer.aswk(data, offset + 7, 2);
                    writer.aswk(data, offset + 11, 4);
                    offset += 15;
                    break;
                default:
                    // Tokens not listed are copied one byte at a time, which assumes they carry no
                    // trailing data.
                    writer.aswk(data[offset++]);
                    break;
            }
        }
        return offset;
    }

    /// <summary>
    /// Reads blocks of four-byte column and row counts followed by columns*rows cells, and writes
    /// each count minus one: one byte for columns, two for rows.
    /// </summary>
    private static void PackArrayConstants(byte[] data, int offset, int length, BitWriter writer) {
        int end = offset + length;
        while (offset < end) {
            int columns = BitConverter.ToInt32(data, offset);
            int rows = BitConverter.ToInt32(data, offset + 4);
            offset += 8;
            // The product is taken as long so large counts cannot overflow. The check only bounds
            // the cell count by the bytes left, allowing one byte per cell.
            if (columns < 0 || rows < 0 || (long)columns * rows > end - offset) {
                throw new ArgumentException("Array constant dimensions are out of range.", "data");
            }
            writer.aswk((byte)(columns - 1));
            // Example: 3 columns and 2 rows write 2 as one byte, then 1 as two bytes.
            writer.aswk(BitConverter.GetBytes((ushort)(rows - 1)), 0, 2);
            for (int row = 0; row < rows; row++) {
                for (int column = 0; column < columns; column++) {
                    switch (data[offset]) {
                        case 0:
                            // Tag 0 becomes 1 with its 8 data bytes, 9 source bytes in and 9 out.
                            writer.aswk((byte)1);
                            writer.aswk(data, offset + 1, 8);
                            offset += 9;
                            break;
                        case 1: {
                            int textLength = BitConverter.ToUInt16(data, offset + 1);
                            writer.aswk((byte)2);
                            // Non-empty text copies the two-byte length, adds a 1 byte and copies
                            // length*2 bytes. Empty text writes two reserved bytes in place of the
                            // length.
                            if (textLength != 0) {
                                writer.aswk(data, offset + 1, 2);
                                writer.aswk((byte)1);
                                writer.aswk(data, offset + 3, textLength * 2);
                            } else {
                                writer.aswl(2);
                            }
                            offset += 3 + textLength * 2;
                            break;
                        }
                        case 2:
                            // Tags 2 and 4 each become a new tag, the byte at +1 and seven
                            // reserved bytes, a fixed 9 bytes. Tag 2 consumes 2 source bytes and
                            // tag 4 consumes 5.
                            writer.aswk((byte)4);
                            writer.aswk(data[offset + 1]);
                            writer.aswl(7);
                            offset += 2;
                            break;
                        case 4:
                            writer.aswk((byte)16);
                            writer.aswk(data[offset + 1]);
                            writer.aswl(7);
                            offset += 5;
                            break;
                        default:
                            break;
                    }
                }
            }
        }
    }
}

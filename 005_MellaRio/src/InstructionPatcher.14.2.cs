/*
 * Walks a byte array of variable-length tokens in place, using each token's first byte to decide
 * how many bytes it spans, and overwrites selected fields as it goes. RewriteWithTables replaces
 * two-byte indices in some token kinds through two lookup tables, while RewriteWithOffsets shifts
 * row and column fields of other kinds and clears a bit in their first byte. Both share the same
 * skip lengths and the same start rule, where a position of -1 means the stream opens with a
 * two-byte size. Scanning stops at the end bound or at the first token byte the switch does not
 * list.
 */
using System;
using System.Collections;

internal partial class InstructionPatcher
{
    /// <summary>
    /// Rewrites data in place and returns nothing; lookups pass int keys and cast hits to int, so
    /// both tables must hold int keys and int values for a match to be found.
    /// </summary>
    internal static void RewriteWithTables(byte[] data, int position, int end, Hashtable sheetIndexMap, Hashtable nameIndexMap)
    {
        // A position of -1 means the stream starts with its own two-byte size; for a stored size
        // of 10, the scan runs from index 2 up to 12, skipping the size field itself.
        if (position == -1)
        {
            position = 2;
            end = BitConverter.ToUInt16(data, 0) + position;    // size
        }

        while (position < end)
        {
            // Tokens 3 through 22 are a single byte with no operands, so only the position moves.
            byte token = data[position];
            if (token >= 3 && token <= 22)
            {
                position++;
                continue;
            }

            switch (token)
            {
                // Tokens 1 and 2 span five bytes and carry nothing rewritten here.
                case 1:
                case 2:
                    position += 5;
                    break;

                case 23:
                    {
                        // The byte after the token is a count and the next byte a flag; a nonzero
                        // flag doubles the counted bytes, so count 5 skips 13 bytes with the flag
                        // set and 8 without.
                        byte length = data[position + 1];
                        if (data[position + 2] != 0)
                        {
                            position += (ushort)(length * 2 + 3);
                        }
                        else
                        {
                            position += (ushort)(length + 3);
                        }
                        break;
                    }

                case 25:
                    // When the byte after token 25 is 4, a two-byte count follows at offset 2 and
                    // the token spans count*2+6 bytes, so count 3 skips 12; any other second byte
                    // gives a fixed four bytes.
                    if (data[position + 1] == 4)
                    {
                        ushort count = BitConverter.ToUInt16(data, position + 2);
                        position += count * 2 + 6;
                    }
                    else
                    {
                        position += 4;
                    }
                    break;

                case 28:
                case 29:
                    position += 2;
                    break;

                case 30:
                case 33:
                case 41:
                case 65:
                case 73:
                case 97:
                case 105:
                    position += 3;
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
                    {
                        // The stored field is one-based while the table is keyed zero-based, so a
                        // stored 5 is looked up as 4 and, if that maps to 2, is written back as 3.
                        int nameIndex = BitConverter.ToUInt16(data, position + 1) - 1;
                        if (nameIndexMap[nameIndex] != null)
                        {
                            int mappedIndex = (int)nameIndexMap[nameIndex];
                            // An index mapped to itself or to a negative value is left as stored,
                            // and a missing key (the Hashtable gives null) also leaves the bytes
                            // unchanged.
                            if (mappedIndex != nameIndex && mappedIndex >= 0)
                            {
                                Array.Copy(BitConverter.GetBytes((ushort)(mappedIndex + 1)), 0, data, position + 1, 2);
                            }
                        }
                        position += 5;
                        break;
                    }

                case 36:
                case 42:
                case 44:
                case 68:
                case 74:
                case 76:
                case 100:
                case 106:
                case 108:
                    position += 5;
                    break;

                case 31:
                case 37:
                case 43:
                case 45:
                case 69:
                case 75:
                case 77:
                case 101:
                case 107:
                case 109:
                    position += 9;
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
                    position += 7;
                    break;

                case 57:
                case 89:
                case 121:
                    {
                        // Same name-index rewrite as above, but the one-based field sits at offset
                        // 3 and the token spans seven bytes.
                        int nameIndex = BitConverter.ToUInt16(data, position + 3) - 1;
                        if (nameIndexMap[nameIndex] != null)
                        {
                            int mappedIndex = (int)nameIndexMap[nameIndex];
                            if (mappedIndex != nameIndex && mappedIndex >= 0)
                            {
                                Array.Copy(BitConverter.GetBytes((ushort)(mappedIndex + 1)), 0, data, position + 3, 2);
                            }
                        }
                        position += 7;
                        break;
                    }

                case 58:
                case 60:
                case 90:
                case 92:
                case 122:
                case 124:
                    {
                        // The sheet field at offset 1 is used as a key directly, without the
                        // one-based shift of the name tokens.
                        int sheetIndex = BitConverter.ToUInt16(data, position + 1);
                        // An index absent from the table is written back as 0 rather than kept, so
                        // stored 7 with no entry becomes 0, while 3 mapped to 1 becomes 1.
                        if (sheetIndexMap[sheetIndex] == null)
                        {
                            sheetIndex = 0;
                        }
                        else
                        {
                            sheetIndex = (int)sheetIndexMap[sheetIndex];
                        }
                        Array.Copy(BitConverter.GetBytes((ushort)sheetIndex), 0, data, position + 1, 2);
                        position += 7;
                        break;
                    }

                // Same sheet rewrite as the group above, for tokens that span eleven bytes instead
                // of seven.
                case 59:
                case 61:
                case 91:
                case 93:
                case 123:
                case 125:
                    {
                        int sheetIndex = BitConverter.ToUInt16(data, position + 1);
                        if (sheetIndexMap[sheetIndex] == null)
                        {
                            sheetIndex = 0;
                        }
                        else
                        {
                            sheetIndex = (int)sheetIndexMap[sheetIndex];
                        }
                        Array.Copy(BitConverter.GetBytes((ushort)sheetIndex), 0, data, position + 1, 2);
                        position += 11;
                        break;
                    }

                // An unlisted token byte ends the scan at once, leaving it and every later byte
                // unchanged even if the end bound is not reached.
                default:
                    return;
            }
        }
    }

    /// <summary>
    /// Uses the same start rule and skip lengths as RewriteWithTables for the shared tokens, but
    /// only tokens 44, 76, 108, 45, 77 and 109 are changed, each by the given row and column
    /// offsets.
    /// </summary>
    internal static void RewriteWithOffsets(byte[] data, int position, int end, int rowOffset, int columnOffset)
    {
        if (position == -1)
        {
            position = 2;
            end = BitConverter.ToUInt16(data, 0) + position;    // size
        }

        while (position < end)
        {
            byte token = data[position];
            if (token >= 3 && token <= 22)
            {
                position++;
                continue;
            }

            switch (token)
            {
                case 23:
                    {
                        byte length = data[position + 1];
                        if (data[position + 2] != 0)
                        {
                            position += (ushort)(length * 2 + 3);
                        }
                        else
                        {
                            position += (ushort)(length + 3);
                        }
                        break;
                    }

                case 25:
                    if (data[position + 1] == 4)
                    {
                        ushort count = BitConverter.ToUInt16(data, position + 2);
                        position += count * 2 + 6;
                    }
                    else
                    {
                        position += 4;
                    }
                    break;

                case 28:
                case 29:
                    position += 2;
                    break;

                case 30:
                case 33:
                case 41:
                case 65:
                case 73:
                case 97:
                case 105:
                    position += 3;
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

                // In this pass the name and sheet tokens that RewriteWithTables edits are only
                // skipped, with no table lookup.
                case 35:
                case 36:
                case 42:
                case 67:
                case 68:
                case 74:
                case 99:
                case 100:
                case 106:
                    position += 5;
                    break;

                case 31:
                case 37:
                case 43:
                case 69:
                case 75:
                case 101:
                case 107:
                    position += 9;
                    break;

                // Tokens spanning seven bytes, including the name and sheet kinds that the other
                // method rewrites.
                case 38:
                case 39:
                case 70:
                case 71:
                case 102:
                case 103:
                case 40:
                case 57:
                case 58:
                case 60:
                case 72:
                case 89:
                case 90:
                case 92:
                case 104:
                case 121:
                case 122:
                case 124:
                    position += 7;
                    break;

                case 59:
                case 61:
                case 91:
                case 93:
                case 123:
                case 125:
                    position += 11;
                    break;

                // Masking with 247 clears the 8 bit, turning 44 into 36, 76 into 68 and 108 into
                // 100, which this switch also sizes at five bytes, so the token length is
                // unchanged.
                case 44:
                case 76:
                case 108:
                    {
                        // relative reference becomes an ordinary reference
                        data[position] &= 247;
                        // The byte at offset 4 holds flags: bit 128 marks the two-byte row at
                        // offset 1 for shifting and bit 64 the one-byte column at offset 3; a
                        // field whose flag is clear is left as stored.
                        if ((data[position + 4] & 128) != 0)
                        {
                            int row = BitConverter.ToUInt16(data, position + 1);
                            row += rowOffset;
                            // Rows wrap past 65535, so row 65530 with offset 10 gives 65540, which
                            // becomes 4.
                            if (row > 65535)
                            {
                                row -= 65536;
                            }
                            Array.Copy(BitConverter.GetBytes((ushort)row), 0, data, position + 1, 2);
                        }
                        if ((data[position + 4] & 64) != 0)
                        {
                            int column = data[position + 3];
                            column += columnOffset;
                            // Columns wrap past 255, so column 250 with offset 10 gives 260, which
                            // is written as 4.
                            if (column > 255)
                            {
                                column -= 256;
                            }
                            data[position + 3] = (byte)column;
                        }
                        position += 5;
                        break;
                    }

                // The mask maps 45, 77 and 109 to 37, 69 and 101, which are nine-byte tokens in
                // this switch as well.
                case 45:
                case 77:
                case 109:
                    {
                        // relative area becomes an ordinary area
                        data[position] &= 247;
                        // The byte at offset 6 flags the first row (offset 1, bit 128) and first
                        // column (offset 5, bit 64); the byte at offset 8 does the same for the
                        // last row at offset 3 and last column at offset 7.
                        if ((data[position + 6] & 128) != 0)
                        {
                            int firstRow = BitConverter.ToUInt16(data, position + 1);
                            firstRow += rowOffset;
                            if (firstRow > 65535)
                            {
                                firstRow -= 65536;
                            }
                            Array.Copy(BitConverter.GetBytes((ushort)firstRow), 0, data, position + 1, 2);
                        }
                        if ((data[position + 6] & 64) != 0)
                        {
                            int firstColumn = data[position + 5];
                            firstColumn += columnOffset;
                            if (firstColumn > 255)
                            {
                                firstColumn -= 256;
                            }
                            data[position + 5] = (byte)firstColumn;
                        }
                        // Each corner is shifted and wrapped on its own, so one corner may wrap
                        // while the other does not.
                        if ((data[position + 8] & 128) != 0)
                        {
                            int lastRow = BitConverter.ToUInt16(data, position + 3);
                            lastRow += rowOffset;
                            if (lastRow > 65535)
                            {
                                lastRow -= 65536;
                            }
                            Array.Copy(BitConverter.GetBytes((ushort)lastRow), 0, data, position + 3, 2);
                        }
                        if ((data[position + 8] & 64) != 0)
                        {
                            int lastColumn = data[position + 7];
                            lastColumn += columnOffset;
                            if (lastColumn > 255)
                            {
                                lastColumn -= 256;
                            }
                            data[position + 7] = (byte)lastColumn;
                        }
                        position += 9;
                        break;
                    }

                // An unlisted token byte stops the scan, leaving every later byte as it was.
                default:
                    return;
            }
        }
    }
}

/*
 * Walks a length-bounded stream of variable-width tokens and relocates the cell references it
 * holds, in place. A reference that lies wholly inside the source rectangle given by self's
 * adff..adfg rows and adfh..adfi columns is moved so that its top-left corner lands at row ax_ofs
 * and column ax_opsize. A reference that already lies in the destination rectangle has its token
 * byte raised, turning it into another code of the same width. The other tokens are only stepped
 * over.
 */
using System;

internal partial class BinaryRecordScanner
{
    internal static void RelocateStream(Bounds2 self, int ax_ofs, int ax_opsize, SheetModel bl, bool opflag, byte[] data, int pos, int endpos)
    {
        // A pos of -1 means the stream starts with its own 16-bit length, so scanning runs from
        // byte 2 to 2 plus that length.
        if (pos == -1)
        {
            pos = 2;
            endpos = BitConverter.ToUInt16(data, 0) + pos;
        }

        // The destination has the same size as the source. For example, rows adff=10 to adfg=20
        // with ax_ofs=100 give lastRow 110.
        int lastRow = ax_ofs + self.adfg - self.adff;
        int lastColumn = ax_opsize + self.adfi - self.adfh;

        // Each token's first byte decides how many bytes it spans, so a wrong width would throw
        // off every token after it.
        while (pos < endpos)
        {
            byte token = data[pos];
            switch (token)
            {
                case 1:
                case 2:
                    pos += 5;
                    break;

                // These codes are single bytes with no operand.
                case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11:
                case 12: case 13: case 14: case 15: case 16: case 17: case 18: case 19:
                case 20: case 21: case 22:
                    pos++;
                    break;

                // The flag byte at pos+2 chooses two bytes per character when it is nonzero. For
                // example, length 5 with the flag set skips 5*2+3=13 bytes, and with it clear
                // skips 8.
                case 23:
                {
                    byte length = data[pos + 1];
                    if (data[pos + 2] != 0)
                        pos += (ushort)(length * 2 + 3);
                    else
                        pos += (ushort)(length + 3);
                    break;
                }

                case 25:
                {
                    byte attribute = data[pos + 1];
                    // Only attribute 4 is followed by a 16-bit count and count+1 2-byte offsets.
                    // Every other attribute is a fixed 4 bytes long.
                    if (attribute == 4)
                        pos += 2 * (BitConverter.ToUInt16(data, pos + 2) + 1) + 4;
                    else
                        pos += 4;
                    break;
                }

                case 28:
                case 29:
                    pos += 2;
                    break;

                case 30: case 33: case 65: case 97:
                case 41: case 73: case 105:
                    pos += 3;
                    break;

                case 34: case 66: case 98:
                    pos += 4;
                    break;

                case 35: case 67: case 99:
                case 42: case 44: case 74: case 76: case 106: case 108:
                    pos += 5;
                    break;

                case 38: case 70: case 102:
                case 39: case 71: case 103:
                case 40: case 72: case 104:
                case 57: case 89: case 121:
                case 60: case 92: case 124:
                    pos += 7;
                    break;

                case 32: case 64: case 96:
                    pos += 8;
                    break;

                case 31:
                case 43: case 75: case 107:
                case 45: case 77: case 109:
                    pos += 9;
                    break;

                case 61: case 93: case 125:
                    pos += 11;
                    break;

                // A single-cell reference holds a 16-bit row at pos+1 and a byte column at pos+3.
                // It is changed only when opflag is set.
                case 36: case 68: case 100:
                    if (opflag)
                    {
                        int row = BitConverter.ToUInt16(data, pos + 1);
                        byte column = data[pos + 3];
                        // The source test runs first, so a reference inside both rectangles is
                        // moved, not marked.
                        if (row >= self.adff && row <= self.adfg && column >= self.adfh && column <= self.adfi)
                        {
                            // With adff=10 and ax_ofs=100, row 12 becomes 102. The byte cast keeps
                            // only the low 8 bits of the new column.
                            row = ax_ofs + row - self.adff;
                            column = (byte)(ax_opsize + column - self.adfh);
                            Array.Copy(BitConverter.GetBytes((ushort)row), 0, data, pos + 1, 2);
                            data[pos + 3] = column;
                        }
                        else if (row >= ax_ofs && row <= lastRow && column >= ax_opsize && column <= lastColumn)
                        {
                            // Adding 6 turns 36 into 42, 68 into 74 and 100 into 106. Each of
                            // these is skipped as 5 bytes, the same width as before.
                            data[pos] = (byte)(data[pos] + 6);
                        }
                    }
                    pos += 5;
                    break;

                // A range reference holds its first and end rows at pos+1 and pos+3, and its first
                // and end columns at pos+5 and pos+7.
                case 37: case 69: case 101:
                    if (opflag)
                    {
                        int firstRow = BitConverter.ToUInt16(data, pos + 1);
                        byte firstColumn = data[pos + 5];
                        int endRow = BitConverter.ToUInt16(data, pos + 3);
                        byte endColumn = data[pos + 7];
                        // Only the outer edges are tested, the first row and column against the
                        // low bounds and the end row and column against the high bounds.
                        if (firstRow >= self.adff && endRow <= self.adfg && firstColumn >= self.adfh && endColumn <= self.adfi)
                        {
                            firstRow = ax_ofs + firstRow - self.adff;
                            firstColumn = (byte)(ax_opsize + firstColumn - self.adfh);
                            Array.Copy(BitConverter.GetBytes((ushort)firstRow), 0, data, pos + 1, 2);
                            data[pos + 5] = firstColumn;
                            endRow = ax_ofs + endRow - self.adff;
                            endColumn = (byte)(ax_opsize + endColumn - self.adfh);
                            Array.Copy(BitConverter.GetBytes((ushort)endRow), 0, data, pos + 3, 2);
                            data[pos + 7] = endColumn;
                        }
                        else if (firstRow >= ax_ofs && endRow <= lastRow && firstColumn >= ax_opsize && endColumn <= lastColumn)
                        {
                            // Adding 6 turns 37 into 43, 69 into 75 and 101 into 107, all 9-byte
                            // codes like the originals.
                            data[pos] = (byte)(data[pos] + 6);
                        }
                    }
                    pos += 9;
                    break;

                // These tokens carry a 16-bit sheet index before the cell. The cell is changed
                // only when bl.lho().suf().lyk of that index equals bl.ljz(), whatever opflag is.
                case 58: case 90: case 122:
                {
                    int sheetIndex = BitConverter.ToUInt16(data, pos + 1);
                    if (bl.lho().suf().lyk(sheetIndex) == bl.ljz())
                    {
                        int row = BitConverter.ToUInt16(data, pos + 3);
                        byte column = data[pos + 5];
                        if (row >= self.adff && row <= self.adfg && column >= self.adfh && column <= self.adfi)
                        {
                            row = ax_ofs + row - self.adff;
                            column = (byte)(ax_opsize + column - self.adfh);
                            Array.Copy(BitConverter.GetBytes((ushort)row), 0, data, pos + 3, 2);
                            data[pos + 5] = column;
                        }
                        else if (row >= ax_ofs && row <= lastRow && column >= ax_opsize && column <= lastColumn)
                        {
                            // Adding 2 turns 58 into 60, 90 into 92 and 122 into 124, each still 7
                            // bytes wide.
                            data[pos] = (byte)(data[pos] + 2);
                        }
                    }
                    pos += 7;
                    break;
                }

                // This layout puts the sheet index at pos+1, the rows at pos+3 and pos+5, and the
                // columns at pos+7 and pos+9.
                case 59: case 91: case 123:
                {
                    int sheetIndex = BitConverter.ToUInt16(data, pos + 1);
                    if (bl.lho().suf().lyk(sheetIndex) == bl.ljz())
                    {
                        int firstRow = BitConverter.ToUInt16(data, pos + 3);
                        byte firstColumn = data[pos + 7];
                        int endRow = BitConverter.ToUInt16(data, pos + 5);
                        byte endColumn = data[pos + 9];
                        if (firstRow >= self.adff && endRow <= self.adfg && firstColumn >= self.adfh && endColumn <= self.adfi)
                        {
                            firstRow = ax_ofs + firstRow - self.adff;
                            firstColumn = (byte)(ax_opsize + firstColumn - self.adfh);
                            Array.Copy(BitConverter.GetBytes((ushort)firstRow), 0, data, pos + 3, 2);
                            data[pos + 7] = firstColumn;
                            endRow = ax_ofs + endRow - self.adff;
                            endColumn = (byte)(ax_opsize + endColumn - self.adfh);
                            Array.Copy(BitConverter.GetBytes((ushort)endRow), 0, data, pos + 5, 2);
                            data[pos + 9] = endColumn;
                        }
                        else if (firstRow >= ax_ofs && endRow <= lastRow && firstColumn >= ax_opsize && endColumn <= lastColumn)
                        {
                            // Adding 2 turns 59 into 61, 91 into 93 and 123 into 125, each still
                            // 11 bytes wide.
                            data[pos] = (byte)(data[pos] + 2);
                        }
                    }
                    pos += 11;
                    break;
                }

                // An unlisted code stops the scan at once, and any bytes after it are left
                // unchanged.
                default:
                    return;
            }
        }
    }
}

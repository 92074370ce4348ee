/*
 * Scans a byte-encoded formula token stream and gathers every cell it references into
 * referencedCells, calling ᜀ(0) on each cell it adds. DecodeRecords reads one token byte at a time
 * and advances by that token's width. It recurses into the token data of shared formulas and
 * defined names. All calls share referencedCells and visitedNames, so each cell is added once and
 * each name is followed once. Relative tokens are resolved against rowOffset and columnOffset, and
 * cross-sheet tokens are resolved through context. An unrecognised token ends the scan.
 */
using System;
using System.Collections;

    internal partial class RecordParser
    {
        /**
         * Walks the tokens of a formula and marks every cell it references.
         * Shared formulas and defined names are followed recursively.
         */
        internal static void DecodeRecords(byte[] data, bool hasLength, int start, int end, int rowOffset, int columnOffset, WorkbookContext4 context, Workbook3 workbook, System.Collections.ArrayList referencedCells, System.Collections.ArrayList visitedNames)
        {
            // pos is an absolute index into data, so each case reads its operands at fixed offsets
            // from pos.
            int pos = start;
            if (hasLength)
            {
                // With a length prefix, the first two bytes give the token byte count, and end
                // becomes that count plus the prefix, measured from index 0. For example, a prefix
                // of 7 gives end 9 and tokens at 2..8. The recursive calls always pass start 0 and
                // end -1, so the -1 is always replaced here.
                end = System.BitConverter.ToUInt16(data, pos) + 2;
                pos += 2;
            }

            // These locals are declared outside the loop and reused by every token case, so none
            // of them carries meaning between iterations.
            int refIndex = 0;
            int sheetIndex = -1;
            int bookIndex = -1;
            int firstRow = 0;
            int firstColumn = 0;
            int lastRow = 0;
            int lastColumn = 0;
            EvaluationContext cell = null;

            byte stringLength;
            byte attrType;
            int nameIndex;
            Cell name;
            byte[] nameData;
            ushort relativeRow;
            byte relativeColumn;
            ushort relativeLastRow;
            byte relativeLastColumn;
            sprᴠ rowCells;
            Workbook3 sheet;
            CellStyleBlock block;

            // Each case must advance pos by exactly its token's width, or the next byte read is
            // not a token.
            while (pos < end)
            {
                // The reference token families repeat at 0x20 intervals (for example
                // 0x24/0x44/0x64), and every member of a family is handled the same way.
                byte token = data[pos];
                switch (token)
                {
                    case 0x01:
                        //shared formula
                        firstRow = System.BitConverter.ToUInt16(data, pos + 1);
                        firstColumn = data[pos + 3];
                        // The shared-formula token holds the row and column of a cell in workbook.
                        // The scan follows that cell only when it exists.
                        cell = workbook.ᜄ(firstRow, firstColumn);
                        if (cell != null)
                        {
                            block = cell.ᜠ();
                            // data is replaced with the block's bytes, which carry their own
                            // length prefix, hence hasLength true below.
                            data = block.ᜁ();
                            DecodeRecords(data, true, 0, -1, rowOffset, columnOffset, context, workbook, referencedCells, visitedNames);
                            // After following the shared formula the method returns, so any tokens
                            // after this one in the current stream are not scanned.
                            return;
                        }
                        // When no cell exists at that position, the five-byte token is skipped and
                        // scanning continues.
                        pos += 5;
                        break;

                    // These single-byte tokens carry no operands.
                    case 0x03: case 0x04: case 0x05: case 0x06: case 0x07:
                    case 0x08: case 0x09: case 0x0A: case 0x0B: case 0x0C:
                    case 0x0D: case 0x0E: case 0x0F: case 0x10: case 0x11:
                    case 0x12: case 0x13: case 0x14: case 0x15: case 0x16:
                        pos++;
                        break;

                    case 0x17:
                        stringLength = data[pos + 1];
                        // The flag byte after the length picks the character width: nonzero means
                        // two bytes per character. Length 4 with the flag set skips 4*2+3 = 11
                        // bytes, and without it skips 4+3 = 7.
                        if (data[pos + 2] != 0)
                        {
                            pos += (ushort)(stringLength * 2 + 3);
                        }
                        else
                        {
                            pos += (ushort)(stringLength + 3);
                        }
                        break;

                    case 0x18:
                        // The width depends on the second byte: 14 bytes when it is 0x19, 6 when
                        // it is 0x1D, otherwise only the token byte.
                        if (data[pos + 1] == 0x19)
                        {
                            pos += 14;
                        }
                        else if (data[pos + 1] == 0x1D)
                        {
                            pos += 6;
                        }
                        else
                        {
                            pos++;
                        }
                        break;

                    case 0x19:
                        attrType = data[pos + 1];
                        if (attrType == 0x04)
                        {
                            // For subtype 0x04 a 16-bit count at pos+2 sets the width. A count of
                            // 3 skips 3*2+6 = 12 bytes, while every other subtype skips 4.
                            pos += System.BitConverter.ToUInt16(data, pos + 2) * 2 + 6;
                        }
                        else
                        {
                            pos += 4;
                        }
                        break;

                    case 0x1C:
                    case 0x1D:
                        pos += 2;
                        break;

                    case 0x1E:
                    case 0x21: case 0x41: case 0x61:
                    case 0x29: case 0x49: case 0x69:
                        pos += 3;
                        break;

                    case 0x1F:
                    case 0x2B: case 0x4B: case 0x6B:
                        pos += 9;
                        break;

                    case 0x20: case 0x40: case 0x60:
                        pos += 8;
                        break;

                    case 0x22: case 0x42: case 0x62:
                        pos += 4;
                        break;

                    case 0x23: case 0x43: case 0x63:
                        //defined name
                        nameIndex = System.BitConverter.ToUInt16(data, pos + 1) - 1;
                        // visitedNames stops a name that refers to itself, directly or through
                        // other names, from recursing without end. It also means a name reused
                        // within one formula is decoded only once.
                        if (!visitedNames.Contains(nameIndex))
                        {
                            visitedNames.Add(nameIndex);
                            // The stored index is 1-based, hence the -1 above. A name whose ᜆ()
                            // returns null is marked visited but contributes no cells.
                            name = context.ᝐ().ᜁ(nameIndex);
                            nameData = name.ᜆ();
                            if (nameData != null)
                            {
                                DecodeRecords(nameData, true, 0, -1, rowOffset, columnOffset, context, workbook, referencedCells, visitedNames);
                            }
                        }
                        // The name token is always 5 bytes, whether or not it was followed.
                        pos += 5;
                        break;

                    case 0x24: case 0x44: case 0x64:
                        firstRow = System.BitConverter.ToUInt16(data, pos + 1);
                        firstColumn = data[pos + 3];
                        cell = workbook.ᜄ(firstRow, firstColumn);
                        // A cell is collected only if it exists, kcq() is true, ᜋ() is not 2 and
                        // it is not already in the list. The same test guards every reference case
                        // below.
                        if (cell != null && cell.kcq() && cell.ᜋ() != 2 && !referencedCells.Contains(cell))
                        {
                            cell.ᜀ((byte)0);
                            referencedCells.Add(cell);
                        }
                        pos += 5;
                        break;

                    case 0x25: case 0x45: case 0x65:
                        firstRow = System.BitConverter.ToUInt16(data, pos + 1);
                        lastRow = System.BitConverter.ToUInt16(data, pos + 3);
                        firstColumn = data[pos + 5];
                        lastColumn = data[pos + 7];
                        // Rows and columns are inclusive. A missing row from ovd is skipped whole,
                        // and missing cells within a row are skipped one by one.
                        for (int row = firstRow; row <= lastRow; row++)
                        {
                            rowCells = workbook.ovd(row);
                            if (rowCells == null)
                            {
                                continue;
                            }
                            for (int column = firstColumn; column <= lastColumn; column++)
                            {
                                cell = rowCells.ᜄ(column);
                                if (cell != null && cell.kcq() && cell.ᜋ() != 2 && !referencedCells.Contains(cell))
                                {
                                    cell.ᜀ((byte)0);
                                    referencedCells.Add(cell);
                                }
                            }
                        }
                        // Area tokens here are 9 bytes: a token byte, two 16-bit rows and two
                        // 16-bit column fields.
                        pos += 9;
                        break;

                    // These tokens are skipped by width only, and no cells are collected from
                    // them.
                    case 0x26: case 0x46: case 0x66:
                    case 0x27: case 0x47: case 0x67:
                    case 0x28: case 0x48: case 0x68:
                    case 0x39: case 0x59: case 0x79:
                    case 0x3C: case 0x5C: case 0x7C:
                        pos += 7;
                        break;

                    case 0x2A: case 0x4A: case 0x6A:
                        pos += 5;
                        break;

                    case 0x2C: case 0x4C: case 0x6C:
                        //relative reference
                        relativeRow = System.BitConverter.ToUInt16(data, pos + 1);
                        relativeColumn = data[pos + 3];
                        // Bit 0x80 of the column field's high byte makes the row relative and bit
                        // 0x40 makes the column relative. For example, with rowOffset 10, stored
                        // row 3 and bit 0x80 set, firstRow is 13; with the bit clear it stays 3.
                        firstRow = (data[pos + 4] & 0x80) != 0 ? (ushort)(rowOffset + relativeRow) : relativeRow;
                        firstColumn = (data[pos + 4] & 0x40) != 0 ? (byte)(columnOffset + relativeColumn) : relativeColumn;
                        cell = workbook.ᜄ(firstRow, firstColumn);
                        if (cell != null && cell.kcq() && cell.ᜋ() != 2 && !referencedCells.Contains(cell))
                        {
                            cell.ᜀ((byte)0);
                            referencedCells.Add(cell);
                        }
                        pos += 5;
                        break;

                    case 0x2D: case 0x4D: case 0x6D:
                        //relative area
                        relativeRow = System.BitConverter.ToUInt16(data, pos + 1);
                        relativeLastRow = System.BitConverter.ToUInt16(data, pos + 3);
                        relativeColumn = data[pos + 5];
                        relativeLastColumn = data[pos + 7];
                        // Each corner carries its own flags, so the first and last row or column
                        // can be resolved differently, one offset and one absolute.
                        firstRow = (data[pos + 6] & 0x80) != 0 ? (ushort)(rowOffset + relativeRow) : relativeRow;
                        firstColumn = (data[pos + 6] & 0x40) != 0 ? (byte)(columnOffset + relativeColumn) : relativeColumn;
                        lastRow = (data[pos + 8] & 0x80) != 0 ? (ushort)(rowOffset + relativeLastRow) : relativeLastRow;
                        lastColumn = (data[pos + 8] & 0x40) != 0 ? (byte)(columnOffset + relativeLastColumn) : relativeLastColumn;
                        // If the resolved lastRow is below firstRow, or lastColumn below
                        // firstColumn, the loops run zero times and nothing is collected.
                        for (int row = firstRow; row <= lastRow; row++)
                        {
                            rowCells = workbook.ovd(row);
                            if (rowCells == null)
                            {
                                continue;
                            }
                            for (int column = firstColumn; column <= lastColumn; column++)
                            {
                                cell = rowCells.ᜄ(column);
                                if (cell != null && cell.kcq() && cell.ᜋ() != 2 && !referencedCells.Contains(cell))
                                {
                                    cell.ᜀ((byte)0);
                                    referencedCells.Add(cell);
                                }
                            }
                        }
                        pos += 9;
                        break;

                    case 0x3A: case 0x5A: case 0x7A:
                        //reference into another sheet
                        refIndex = System.BitConverter.ToUInt16(data, pos + 1);
                        // refIndex is mapped through context.ᜋ() to a book index and a sheet
                        // index, and the cell is looked up on that sheet rather than on workbook.
                        bookIndex = context.ᜋ().ᜃ(refIndex);
                        sheetIndex = context.ᜋ().ᜂ(refIndex);
                        firstRow = System.BitConverter.ToUInt16(data, pos + 3);
                        firstColumn = data[pos + 5];
                        // Cells are collected only when bookIndex equals context.juu() and
                        // sheetIndex is between 0 and context.Count. Otherwise the token is
                        // skipped with no lookup.
                        if (bookIndex == context.juu() && sheetIndex >= 0 && sheetIndex <= context.Count)
                        {
                            cell = context.ᜊ(sheetIndex).gvx().ᜄ(firstRow, firstColumn);
                            if (cell != null && cell.kcq() && cell.ᜋ() != 2 && !referencedCells.Contains(cell))
                            {
                                cell.ᜀ((byte)0);
                                referencedCells.Add(cell);
                            }
                        }
                        // The cross-sheet cell token is 7 bytes: a token byte, a 16-bit ref index,
                        // a 16-bit row and a 16-bit column field.
                        pos += 7;
                        break;

                    case 0x3B: case 0x5B: case 0x7B:
                        //area in another sheet
                        refIndex = System.BitConverter.ToUInt16(data, pos + 1);
                        bookIndex = context.ᜋ().ᜃ(refIndex);
                        sheetIndex = context.ᜋ().ᜂ(refIndex);
                        firstRow = System.BitConverter.ToUInt16(data, pos + 3);
                        lastRow = System.BitConverter.ToUInt16(data, pos + 5);
                        firstColumn = data[pos + 7];
                        lastColumn = data[pos + 9];
                        if (bookIndex == context.juu() && sheetIndex >= 0 && sheetIndex <= context.Count)
                        {
                            // The target sheet is fetched once and reused for every row of the
                            // area.
                            sheet = context.ᜊ(sheetIndex).gvx();
                            for (int row = firstRow; row <= lastRow; row++)
                            {
                                rowCells = sheet.ovd(row);
                                if (rowCells == null)
                                {
                                    continue;
                                }
                                for (int column = firstColumn; column <= lastColumn; column++)
                                {
                                    cell = rowCells.ᜄ(column);
                                    if (cell != null && cell.kcq() && cell.ᜋ() != 2 && !referencedCells.Contains(cell))
                                    {
                                        cell.ᜀ((byte)0);
                                        referencedCells.Add(cell);
                                    }
                                }
                            }
                        }
                        // The cross-sheet area token is 11 bytes: a token byte, a ref index, two
                        // rows and two column fields.
                        pos += 11;
                        break;

                    // This 11-byte token is skipped without collecting any cells.
                    case 0x3D: case 0x5D: case 0x7D:
                        pos += 11;
                        break;

                    // Any token byte not listed ends the whole scan at once, leaving cells already
                    // collected in referencedCells.
                    default:
                        return;
                }
            }
        }
    }

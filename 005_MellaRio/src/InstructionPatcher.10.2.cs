/*
 * Walks a byte sequence of one-byte token codes, each followed by operand bytes, and adds every
 * cell or range reference it finds to an EntrySink. Each case reads its operands at fixed offsets
 * and advances the cursor by the token's size. A few tokens hand control to another byte sequence:
 * a cell's body, a defined name's bytes or an external name's bytes. The thread-static name set
 * breaks cycles when names refer to each other. Any unknown code stops the scan.
 */
using System;
using System.Collections.Generic;

#region public class InstructionPatcher
/// <summary>
/// This class is reponsible to extract references referenced to a cell.
/// </summary>
internal partial class InstructionPatcher
{
    /// <summary>
    /// Holds the zero-based name indexes whose bytes are being parsed on the current thread. It is
    /// ThreadStatic, so each thread lazily creates its own set before first use; a field
    /// initializer would run on only one thread.
    /// </summary>
    [ThreadStatic]
    private static HashSet<int> activeNameIndexes;

    #region Internal Methods
    /// <summary>
    /// offset -1 means record starts with a 2-byte length prefix, and length is then recomputed
    /// from it. startRow and startCol are the base for relative tokens. bdeleted and formName are
    /// stored in every entry, and bdeleted also turns off name following. Prptydvality is the third
    /// ChunkEntry argument for references that are not 3D.
    /// </summary>
    internal static bool ParseRecords(byte[] record, int offset, int length, int startRow, int startCol, RowCollection rom, Workbook2 fm, EntrySink referenceList, bool bdeleted, string formName, string Prptydvality)
    {
        int fromCol = 0;
        int toCol = 0;
        int fromRow = 0;
        int toRow = 0;
        int ixtiIndex = 0;
        int recordPosition = -1;
        int sheetIndex = -1;
        int j;

        // With a length prefix, scanning starts after the prefix and length becomes an exclusive
        // end index. Example: a prefix of 10 scans indexes 2 through 11.
        if (offset == -1)
        {
            j = 2;
            length = BitConverter.ToUInt16(record, 0) + 2;
        }
        else
            j = offset;

        // Each iteration reads one token code at j, and its case moves j past that token's
        // operands.
        while (j < length)
        {
            switch (record[j])
            {
                // Operands are a 2-byte row at j+1 and a column byte at j+3. If fm has a cell
                // there, that cell's body bytes replace the current record and the rest of this
                // record is not scanned.
                case 0x01:
                    {
                        fromRow = BitConverter.ToUInt16(record, j + 1);
                        fromCol = record[j + 3];
                        Cell3 cell = fm.afoi(fromRow, fromCol);
                        if (cell != null)
                        {
                            BlockBody body = cell.Items();
                            record = body.addm();

                            // The body is parsed with its own length prefix, and its result
                            // becomes this call's result.
                            return ParseRecords(record, -1, -1, startRow, startCol, rom, fm, referenceList, bdeleted, formName, Prptydvality);
                        }
                        else
                        {
                            // No cell there, so the 5-byte token is skipped and the scan goes on.
                            j += 5;
                            break;
                        }
                    }
                // These codes have no operands, so only the code byte is skipped.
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
                    j++;
                    break;
                // A length byte at j+1 and a flag byte at j+2 precede the text. A non-zero flag
                // means two bytes per character. Example: length 4 with flag 1 advances 11 bytes,
                // and with flag 0 advances 7.
                case 0x17:
                    {
                        byte textLength = record[j + 1];
                        if (record[j + 2] != 0)
                        {
                            j += (ushort)(textLength * 2 + 3);
                        }
                        else
                        {
                            j += (ushort)(textLength + 3);
                        }
                        break;
                    }
                // The size depends on the subtype byte at j+1: 25 takes 14 bytes, 29 takes 6, and
                // any other value takes 1.
                case 0x18:
                    if (record[j + 1] == 25)
                    {
                        j += 14;
                    }
                    else if (record[j + 1] == 29)
                    {
                        j += 6;
                    }
                    else
                    {
                        j++;
                    }
                    break;
                // Subtype 4 carries a 16-bit count at j+2 and occupies 2*count+6 bytes. Example: a
                // count of 3 advances 12. Every other subtype is 4 bytes.
                case 0x19:
                    {
                        byte attributeType = record[j + 1];
                        if (attributeType == 4)
                        {
                            ushort skip = BitConverter.ToUInt16(record, j + 2);
                            j += 2 * skip + 6;
                        }
                        else
                        {
                            j += 4;
                        }
                        break;
                    }
                // The codes from here through 0x1F and 0x22 carry no reference and are only
                // skipped by their fixed sizes.
                case 0x1C:
                case 0x1D:
                    j += 2;
                    break;
                case 0x1E:
                case 0x21:
                case 0x41:
                case 0x61:
                case 0x29:
                case 0x49:
                case 0x69:
                    j += 3;
                    break;
                case 0x1F:
                    j += 9;
                    break;
                case 0x20:
                case 0x40:
                case 0x60:
                    j += 8;
                    break;
                case 0x22:
                case 0x42:
                case 0x62:
                    j += 4;
                    break;
                // A name reference whose 1-based index sits at j+1. It is followed only when
                // bdeleted is false, so names reached from an external name are never expanded.
                case 0x23:
                case 0x43:
                case 0x63:
                    {
                        if (!bdeleted)
                        {
                            // The stored index is 1-based, so 1 becomes list position 0.
                            int nameIndex = BitConverter.ToUInt16(record, j + 1) - 1;
                            AreaReference name = rom.src().qfm(nameIndex);
                            byte[] nameRecord = name.zhz();
                            if (activeNameIndexes == null)
                            {
                                activeNameIndexes = new HashSet<int>();
                            }
                            // Add returns false when this name is already being parsed higher up
                            // the stack. This stops infinite recursion when names refer to each
                            // other.
                            if (nameRecord != null && activeNameIndexes.Add(nameIndex))
                            {
                                try
                                {
                                    // The name's bytes are parsed with the same origin, sink and
                                    // flags. The nested result is ignored and the scan of this
                                    // record continues.
                                    ParseRecords(nameRecord, -1, -1, startRow, startCol, rom, fm, referenceList, bdeleted, formName, Prptydvality);
                                }
                                finally
                                {
                                    // Removing the index in finally lets the same name be expanded
                                    // again in a sibling branch, even if the nested parse throws.
                                    activeNameIndexes.Remove(nameIndex);
                                }
                            }
                        }
                        j += 5;
                        break;
                    }
                // An absolute single cell: a 2-byte row at j+1 and a column byte at j+3, added as
                // a one-cell entry.
                case 0x24:
                case 0x44:
                case 0x64:
                    {
                        fromRow = BitConverter.ToUInt16(record, j + 1);
                        fromCol = record[j + 3];

                        var reference = new ChunkEntry(bdeleted, formName, Prptydvality, fromRow, fromCol);
                        referenceList.szk(reference);
                        j += 5;
                        break;
                    }
                // An absolute area: rows at j+1 and j+3, columns read from the low bytes at j+5
                // and j+7. The bytes at j+6 and j+8 are not read here.
                case 0x25:
                case 0x45:
                case 0x65:
                    {
                        fromRow = BitConverter.ToUInt16(record, j + 1);
                        toRow = BitConverter.ToUInt16(record, j + 3);
                        fromCol = record[j + 5];
                        toCol = record[j + 7];

                        var refernce = new ChunkEntry(bdeleted, formName, Prptydvality, fromRow, fromCol, toRow, toCol);
                        referenceList.szk(refernce);
                        j += 9;
                        break;
                    }
                // The codes from here through 0x2B are skipped by their fixed sizes without
                // producing entries.
                case 0x26:
                case 0x46:
                case 0x66:
                case 0x27:
                case 0x47:
                case 0x67:
                case 0x28:
                case 0x48:
                case 0x68:
                    j += 7;
                    break;
                case 0x2A:
                case 0x4A:
                case 0x6A:
                    j += 5;
                    break;
                case 0x2B:
                case 0x4B:
                case 0x6B:
                    j += 9;
                    break;
                // A relative single cell. Bit 0x80 of the byte at j+4 adds the row offset to
                // startRow, and bit 0x40 adds the column offset to startCol. Otherwise the stored
                // values are used as they are. Example: startRow 10, offset 2 and bit 0x80 give
                // row 12.
                case 0x2C:
                case 0x4C:
                case 0x6C:
                    {
                        ushort rowOffset = BitConverter.ToUInt16(record, j + 1);
                        byte colOffset = record[j + 3];

                        if ((record[j + 4] & 0x80) != 0)
                        {
                            // The ushort cast keeps the row within 16 bits.
                            fromRow = (ushort)(startRow + rowOffset);
                        }
                        else
                        {
                            fromRow = rowOffset;
                        }

                        if ((record[j + 4] & 0x40) != 0)
                        {
                            fromCol = (byte)(startCol + colOffset);
                        }
                        else
                        {
                            fromCol = colOffset;
                        }

                        var reference = new ChunkEntry(bdeleted, formName, Prptydvality, fromRow, fromCol);
                        referenceList.szk(reference);
                        j += 5;
                        break;
                    }
                // A relative area. Its first corner uses the flag bits at j+6 and its second
                // corner uses those at j+8, with the same 0x80 row and 0x40 column meaning as the
                // single-cell case.
                case 0x2D:
                case 0x4D:
                case 0x6D:
                    {
                        ushort fromRowOffset = BitConverter.ToUInt16(record, j + 1);
                        ushort toRowOffset = BitConverter.ToUInt16(record, j + 3);
                        byte fromColOffset = record[j + 5];
                        byte toColOffset = record[j + 7];

                        if ((record[j + 6] & 0x80) != 0)
                        {
                            fromRow = (ushort)(startRow + fromRowOffset);
                        }
                        else
                        {
                            fromRow = fromRowOffset;
                        }

                        if ((record[j + 6] & 0x40) != 0)
                        {
                            fromCol = (byte)(startCol + fromColOffset);
                        }
                        else
                        {
                            fromCol = fromColOffset;
                        }

                        if ((record[j + 8] & 0x80) != 0)
                        {
                            toRow = (ushort)(startRow + toRowOffset);
                        }
                        else
                        {
                            toRow = toRowOffset;
                        }

                        if ((record[j + 8] & 0x40) != 0)
                        {
                            toCol = (byte)(startCol + toColOffset);
                        }
                        else
                        {
                            toCol = toColOffset;
                        }

                        var refernce = new ChunkEntry(bdeleted, formName, Prptydvality, fromRow, fromCol, toRow, toCol);
                        referenceList.szk(refernce);
                        j += 9;
                        break;
                    }
                // An external name. The 2-byte index at j+1 is resolved through rom.srz() to a
                // record position and a sheet index. The 1-based name index at j+3 selects a
                // DefinedName from that block's list.
                case 0x39:
                case 0x59:
                case 0x79:
                    {
                        if (!bdeleted)
                        {
                            ixtiIndex = BitConverter.ToUInt16(record, j + 1);
                            recordPosition = rom.srz().lwg(ixtiIndex);
                            sheetIndex = rom.srz().lwf(ixtiIndex);

                            int nameIndex = BitConverter.ToUInt16(record, j + 3) - 1;
                            CellBlock3 block = rom.sro().aiuq(recordPosition);
                            DefinedName definedName = (DefinedName)block.ancy()[nameIndex];

                            // Recursion runs with bdeleted true and block.andc() as formName. Name
                            // tokens inside are therefore not followed, which keeps this to one
                            // level without using activeNameIndexes.
                            ParseRecords(definedName.awlc(), -1, -1, startRow, startCol, rom, fm, referenceList, true, block.andc(), Prptydvality);
                        }
                        j += 7;
                        break;
                    }
                // A 3D single cell. The index at j+1 gives a record position and a sheet index,
                // and the row and column follow at j+3 and j+5.
                case 0x3A:
                case 0x5A:
                case 0x7A:
                    {
                        ixtiIndex = BitConverter.ToUInt16(record, j + 1);
                        recordPosition = rom.srz().lwg(ixtiIndex);
                        sheetIndex = rom.srz().lwf(ixtiIndex);

                        fromRow = BitConverter.ToUInt16(record, j + 3);
                        fromCol = record[j + 5];

                        // The sheet is resolved inside rom only when bdeleted is false and the
                        // position equals rom.ssc(). With bdeleted true, even a matching position
                        // takes the block path.
                        if (!bdeleted && recordPosition == rom.ssc())
                        {
                            if (sheetIndex >= 0 && sheetIndex < rom.Count)
                            {
                                string orReference = rom.sru(sheetIndex).lft();
                                // The entry's third argument is the sheet name rather than
                                // Prptydvality, and its flag is false.
                                var sigleRe = new ChunkEntry(false, formName, orReference, fromRow, fromCol);
                                referenceList.szk(sigleRe);
                            }
                        }
                        else
                        {
                            // Sheet names come from the block at that position, and the entry is
                            // flagged true with block.andc() in place of formName. An index
                            // outside either sheet list adds nothing, but the token is still
                            // skipped.
                            CellBlock3 block = rom.sro().aiuq(recordPosition);
                            string[] sheetNames = block.anda();
                            if (sheetNames != null && sheetIndex >= 0 && sheetIndex < sheetNames.Length)
                            {
                                string externalReference = sheetNames[sheetIndex];
                                var sigleRe = new ChunkEntry(true, block.andc(), externalReference, fromRow, fromCol);
                                referenceList.szk(sigleRe);
                            }
                        }
                        j += 7;
                        break;
                    }
                // A 3D area. Rows are at j+3 and j+5, columns at j+7 and j+9, and sheet resolution
                // works as in the 3D cell case.
                case 0x3B:
                case 0x5B:
                case 0x7B:
                    {
                        ixtiIndex = BitConverter.ToUInt16(record, j + 1);
                        recordPosition = rom.srz().lwg(ixtiIndex);
                        sheetIndex = rom.srz().lwf(ixtiIndex);

                        fromRow = BitConverter.ToUInt16(record, j + 3);
                        toRow = BitConverter.ToUInt16(record, j + 5);
                        fromCol = record[j + 7];
                        toCol = record[j + 9];

                        if (!bdeleted && recordPosition == rom.ssc())
                        {
                            if (sheetIndex >= 0 && sheetIndex < rom.Count)
                            {
                                string orReference = rom.sru(sheetIndex).lft();
                                var fgf = new ChunkEntry(false, formName, orReference, fromRow, fromCol, toRow, toCol);
                                referenceList.szk(fgf);
                            }
                        }
                        else
                        {
                            CellBlock3 block = rom.sro().aiuq(recordPosition);
                            string[] sheetNames = rom.sro().aiuq(recordPosition).anda();
                            if (sheetNames != null && sheetIndex >= 0 && sheetIndex < sheetNames.Length)
                            {
                                string externalReference = sheetNames[sheetIndex];
                                var fgf = new ChunkEntry(true, block.andc(), externalReference, fromRow, fromCol, toRow, toCol);
                                referenceList.szk(fgf);
                            }
                        }
                        j += 11;
                        break;
                    }
                // The 3D tokens here are skipped without entries, 7 and 11 bytes wide.
                case 0x3C:
                case 0x5C:
                case 0x7C:
                    j += 7;
                    break;
                case 0x3D:
                case 0x5D:
                case 0x7D:
                    j += 11;
                    break;
                // An unrecognised code ends parsing at once. Entries added before it stay in
                // referenceList.
                default:
                    return false;
            }
        }
        // Reached when j passes length.
        return false;
    }
    #endregion// end of Internal Methods

}// end of InstructionPatcher
#endregion// end of InstructionPatcher

/*
 * Scans a byte buffer one tag byte at a time, moving past each entry by a length fixed by its tag
 * or read from the entry itself. ReadCellRanges turns the entries that carry row and column
 * numbers into CellRange2 objects. RebaseRecordIndices rewrites 16-bit index fields in place
 * through a mapping table. The two methods share no state, but each repeats the same per-tag
 * lengths. Passing -1 as the start offset makes either method read the end position from a 16-bit
 * prefix at the front of the buffer. Both stop at the first tag they do not list.
 */
using System;
using System.Collections;

internal partial class RecordScanner
{
    /// <summary>
    /// Returns ranges in the order their tags appear; tags without cell data only move the offset.
    /// Plain tags pass may to CellRange2, while sheet-indexed tags pass an object looked up through
    /// cellRange instead.
    /// </summary>
    internal static ArrayList ReadCellRanges(byte[] data, int byteOffset, int size, WorkbookContext cellRange, BlobResolver may)
    {
        if (byteOffset == -1)
        {
            byteOffset = 2;
            // A prefix of 20 gives size 22, so offsets 2 through 21 are scanned.
            size = BitConverter.ToUInt16(data, 0) + byteOffset;
        }

        ArrayList _may = new ArrayList();
        CellRange2 _cel = null;
        int sheetIndex;
        int firstRow, lastRow, firstCol, lastCol;
        byte length;
        byte attrType;
        ushort choiceSize;

        // Every case ends in continue, so the loop ends only when the offset reaches or passes
        // size, or when the default case returns.
        while (byteOffset < size)
        {
            switch (data[byteOffset])
            {
                case 0x03: case 0x04: case 0x05: case 0x06: case 0x07:
                case 0x08: case 0x09: case 0x0A: case 0x0B: case 0x0C:
                case 0x0D: case 0x0E: case 0x0F: case 0x10: case 0x11:
                case 0x12: case 0x13: case 0x14: case 0x15: case 0x16:
                    byteOffset++;
                    continue;
                case 0x17:
                    length = data[byteOffset + 1];
                    // The byte after the length selects the width: a length of 5 moves 13 bytes
                    // when that byte is nonzero, otherwise 8.
                    if (data[byteOffset + 2] != 0)
                    {
                        byteOffset += (ushort)(length * 2 + 3);
                    }
                    else
                    {
                        byteOffset += (ushort)(length + 3);
                    }
                    continue;
                case 0x19:
                    attrType = data[byteOffset + 1];
                    switch (attrType)
                    {
                        // Attribute type 0x04 carries a 16-bit count that sets how many extra
                        // bytes follow. A count of 3 skips 12 bytes in total.
                        case 0x04:
                            choiceSize = BitConverter.ToUInt16(data, byteOffset + 2);
                            byteOffset += 2 * choiceSize + 6;
                            break;
                        default:
                            byteOffset += 4;
                            break;
                    }
                    continue;
                // Each tag from here on has a fixed total length that counts the tag byte; 0x1E
                // entries, for instance, take 3 bytes.
                case 0x1C: case 0x1D:
                    byteOffset += 2;
                    continue;
                case 0x1E: case 0x21: case 0x29: case 0x41: case 0x49: case 0x61: case 0x69:
                    byteOffset += 3;
                    continue;
                case 0x22: case 0x42: case 0x62:
                    byteOffset += 4;
                    continue;
                case 0x23: case 0x2A: case 0x2C: case 0x43: case 0x4A: case 0x4C: case 0x63: case 0x6A: case 0x6C:
                    byteOffset += 5;
                    continue;
                case 0x26: case 0x27: case 0x46: case 0x47: case 0x66: case 0x67:
                case 0x28: case 0x39: case 0x3C: case 0x48: case 0x59: case 0x5C: case 0x68: case 0x79: case 0x7C:
                    byteOffset += 7;
                    continue;
                case 0x20: case 0x40: case 0x60:
                    byteOffset += 8;
                    continue;
                case 0x1F: case 0x2B: case 0x2D: case 0x4B: case 0x4D: case 0x6B: case 0x6D:
                    byteOffset += 9;
                    continue;
                case 0x3D: case 0x5D: case 0x7D:
                    byteOffset += 11;
                    continue;
                case 0x24: case 0x44: case 0x64:
                    firstRow = BitConverter.ToUInt16(data, byteOffset + 1);
                    firstCol = data[byteOffset + 3];
                    // A single cell, so both counts are 1; the column is one byte although the
                    // entry spans 5 bytes.
                    _cel = new CellRange2(firstRow, firstCol, 1, 1, may);
                    _may.Add(_cel);
                    byteOffset += 5;
                    continue;
                case 0x25: case 0x45: case 0x65:
                    firstRow = BitConverter.ToUInt16(data, byteOffset + 1);
                    lastRow = BitConverter.ToUInt16(data, byteOffset + 3);
                    firstCol = data[byteOffset + 5];
                    lastCol = data[byteOffset + 7];
                    // Rows 3 to 7 and columns 1 to 4 give a range of 5 rows by 4 columns. A last
                    // value below the first gives CellRange2 a count of zero or less.
                    _cel = new CellRange2(firstRow, firstCol, lastRow - firstRow + 1, lastCol - firstCol + 1, may);
                    _may.Add(_cel);
                    byteOffset += 9;
                    continue;
                case 0x3A: case 0x5A: case 0x7A:
                    // The 16-bit value after the tag is resolved to a sheet position. Out-of-range
                    // results drop the entry, but the offset still advances by 7.
                    sheetIndex = cellRange.sft().lkz(cellRange, BitConverter.ToUInt16(data, byteOffset + 1));
                    if (sheetIndex >= 0 && sheetIndex < cellRange.Count)
                    {
                        firstRow = BitConverter.ToUInt16(data, byteOffset + 3);
                        firstCol = data[byteOffset + 5];
                        _cel = new CellRange2(firstRow, firstCol, 1, 1, cellRange.sfk(sheetIndex).kui());
                        _may.Add(_cel);
                    }
                    byteOffset += 7;
                    continue;
                case 0x3B: case 0x5B: case 0x7B:
                    // Same sheet lookup and bounds check as the single-cell case, with two rows
                    // and two columns read across an 11-byte entry.
                    sheetIndex = cellRange.sft().lkz(cellRange, BitConverter.ToUInt16(data, byteOffset + 1));
                    if (sheetIndex >= 0 && sheetIndex < cellRange.Count)
                    {
                        firstRow = BitConverter.ToUInt16(data, byteOffset + 3);
                        lastRow = BitConverter.ToUInt16(data, byteOffset + 5);
                        firstCol = data[byteOffset + 7];
                        lastCol = data[byteOffset + 9];
                        _cel = new CellRange2(firstRow, firstCol, lastRow - firstRow + 1, lastCol - firstCol + 1, cellRange.sfk(sheetIndex).kui());
                        _may.Add(_cel);
                    }
                    byteOffset += 11;
                    continue;
                default:
                    // An unlisted tag ends the scan early, and the ranges gathered so far are
                    // returned.
                    return _may;
            }
        }

        return _may;
    }

    /// <summary>
    /// Walks the same tag layout as ReadCellRanges and overwrites index fields in data where cc
    /// maps them to a new value. Tags 0x01 and 0x02 are skipped here, whereas ReadCellRanges
    /// returns on them.
    /// </summary>
    internal static void RebaseRecordIndices(byte[] data, int i, int j, Hashtable cc, WorkbookContext cellRange)
    {
        // With no mapping there is nothing to rewrite, so the buffer is left untouched and is not
        // scanned.
        if (cc == null || cc.Count == 0)
        {
            return;
        }

        if (i == -1)
        {
            i = 2;
            j = BitConverter.ToUInt16(data, 0) + i;
        }

        int _iR, _sR, _rR;
        byte length;
        byte attrType;
        ushort RcSize;

        while (i < j)
        {
            switch (data[i])
            {
                case 0x01: case 0x02:
                case 0x24: case 0x44: case 0x64:
                case 0x2A: case 0x2C: case 0x4A: case 0x4C: case 0x6A: case 0x6C:
                    i += 5;
                    continue;
                case 0x03: case 0x04: case 0x05: case 0x06: case 0x07:
                case 0x08: case 0x09: case 0x0A: case 0x0B: case 0x0C:
                case 0x0D: case 0x0E: case 0x0F: case 0x10: case 0x11:
                case 0x12: case 0x13: case 0x14: case 0x15: case 0x16:
                    i++;
                    continue;
                case 0x17:
                    length = data[i + 1];
                    if (data[i + 2] != 0)
                    {
                        i += (ushort)(length * 2 + 3);
                    }
                    else
                    {
                        i += (ushort)(length + 3);
                    }
                    continue;
                case 0x19:
                    attrType = data[i + 1];
                    switch (attrType)
                    {
                        case 0x04:
                            RcSize = BitConverter.ToUInt16(data, i + 2);
                            i += 2 * RcSize + 6;
                            break;
                        default:
                            i += 4;
                            break;
                    }
                    continue;
                case 0x1C: case 0x1D:
                    i += 2;
                    continue;
                case 0x1E: case 0x21: case 0x41: case 0x61:
                case 0x29: case 0x49: case 0x69:
                    i += 3;
                    continue;
                case 0x22: case 0x42: case 0x62:
                    i += 4;
                    continue;
                case 0x26: case 0x46: case 0x66:
                case 0x27: case 0x47: case 0x67:
                case 0x28: case 0x48: case 0x68:
                case 0x3A: case 0x3C: case 0x5A: case 0x5C: case 0x7A: case 0x7C:
                    i += 7;
                    continue;
                case 0x20: case 0x40: case 0x60:
                    i += 8;
                    continue;
                case 0x1F:
                case 0x25: case 0x2B: case 0x2D: case 0x45: case 0x4B: case 0x4D: case 0x65: case 0x6B: case 0x6D:
                    i += 9;
                    continue;
                case 0x3B: case 0x3D: case 0x5B: case 0x5D: case 0x7B: case 0x7D:
                    i += 11;
                    continue;
                case 0x23: case 0x43: case 0x63:
                    // The stored index is one-based; subtracting 1 gives the zero-based key used
                    // in cc.
                    _iR = BitConverter.ToUInt16(data, i + 1) - 1;
                    if (cc[_iR] != null)
                    {
                        // cc values are unboxed as int, so a value of any other type throws
                        // InvalidCastException.
                        _sR = (int)cc[_iR];
                        // Only a real change to a non-negative target is written. A stored 4
                        // becomes key 3; if cc[3] is 1, the field becomes 2.
                        if (_sR != _iR && _sR >= 0)
                        {
                            // GetBytes and ToUInt16 use the same byte order, so the two bytes are
                            // written back in the form they were read.
                            Array.Copy(BitConverter.GetBytes((ushort)(_sR + 1)), 0, data, i + 1, 2);
                        }
                    }
                    i += 5;
                    continue;
                case 0x39: case 0x59: case 0x79:
                    // Here the index field sits at offset 3, and the value at offset 1 decides
                    // whether the entry is rewritten at all.
                    _iR = BitConverter.ToUInt16(data, i + 3) - 1;
                    _rR = BitConverter.ToUInt16(data, i + 1);
                    // The rewrite happens only when the lookup of _rR matches the value returned
                    // by cellRange.sfx().
                    if (cc[_iR] != null && cellRange.sft().lkz(_rR) == cellRange.sfx())
                    {
                        _sR = (int)cc[_iR];
                        if (_sR != _iR && _sR >= 0)
                        {
                            Array.Copy(BitConverter.GetBytes((ushort)(_sR + 1)), 0, data, i + 3, 2);
                        }
                    }
                    i += 7;
                    continue;
                default:
                    // An unlisted tag stops the rewrite, and any later bytes keep their old
                    // values.
                    return;
            }
        }
    }
}

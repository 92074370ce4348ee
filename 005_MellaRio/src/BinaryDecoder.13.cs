/*
 * Walks a token stream stored in a byte array, where the first byte of each token decides how many
 * bytes to step over, and either gathers cell ranges from it or rewrites index fields in place.
 * ParseRecords turns single-cell and rectangular tokens into CellRange5 objects, tied either to
 * the given workbook or to an object reached through rows. UpdateRecords renumbers 2-byte
 * one-based indices through indexMap. Each method keeps its own copy of the same token-size table,
 * so a size changed in one must change in the other, or that walk falls out of step and misreads
 * every later token. Both stop at the first byte they do not recognise.
 */
using System;
using System.Collections;

internal partial class BinaryDecoder
{
    /// <summary>
    /// Returns ranges in the order their tokens appear, or an empty list if none match or the first
    /// byte is unknown. end is exclusive. Passing offset -1 makes the method read the stream length
    /// from the first four bytes of data, and the end argument is then ignored.
    /// </summary>
    internal static ArrayList ParseRecords(byte[] data, int offset, int end,
                                           RowCollection rows, Workbook2 workbook)
    {
        int row, lastRow, column, lastColumn, sheet, length;
        byte attrType;

        // Example: if the first four bytes hold 20, tokens are read from offset 4 up to but not
        // including 24.
        if (offset == -1)
        {
            offset = 4;
            end = BitConverter.ToInt32(data, 0) + offset;
        }
        ArrayList ranges = new ArrayList();

        while (offset < end)
        {
            byte token = data[offset];
            switch (token)
            {
                case 0x01:
                case 0x02:
                case 0x26:
                case 0x27:
                case 0x46:
                case 0x47:
                case 0x66:
                case 0x67:
                case 0x28:
                case 0x2A:
                case 0x2C:
                case 0x39:
                case 0x48:
                case 0x4A:
                case 0x4C:
                case 0x59:
                case 0x68:
                case 0x6A:
                case 0x6C:
                case 0x79:
                    // These tokens are skipped as a whole: the token byte plus six payload bytes.
                    offset += 7;
                    break;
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
                    // Tokens with no payload occupy only their own byte.
                    offset += 1;
                    break;
                case 0x17:
                    // The 2-byte count gives the number of two-byte units after a 3-byte header,
                    // so a count of 5 moves offset by 13.
                    length = BitConverter.ToUInt16(data, offset + 1);
                    offset += length * 2 + 3;
                    break;
                case 0x19:
                    attrType = data[offset + 1];
                    // With attrType 4, the 2-byte value at offset+2 is followed by that many plus one
                    // two-byte offsets after a 4-byte header. A value of 10 skips 26 bytes.
                    if (attrType == 4)
                    {
                        offset += 2 * BitConverter.ToUInt16(data, offset + 2) + 6;
                    }
                    else
                    {
                        // Every other attrType has a fixed size of 4 bytes.
                        offset += 4;
                    }
                    break;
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
                case 0x3C:
                case 0x5C:
                case 0x7C:
                    offset += 9;
                    break;
                case 0x20:
                case 0x3D:
                case 0x40:
                case 0x5D:
                case 0x60:
                case 0x7D:
                    offset += 15;
                    break;
                case 0x22:
                case 0x42:
                case 0x62:
                    offset += 4;
                    break;
                case 0x23:
                case 0x43:
                case 0x63:
                    offset += 5;
                    break;
                case 0x24:
                case 0x44:
                case 0x64:
                    // A 4-byte row at offset+1 and a column decoded by ValueCodec2.anrw at
                    // offset+5 give a one-by-one range on the passed workbook. The token takes 7
                    // bytes in all.
                    row = BitConverter.ToInt32(data, offset + 1);
                    column = ValueCodec2.anrw(data, offset + 5);
                    ranges.Add(new CellRange5(row, column, 1, 1, workbook));
                    offset += 7;
                    break;
                case 0x25:
                case 0x45:
                case 0x65:
                    row = BitConverter.ToInt32(data, offset + 1);
                    lastRow = BitConverter.ToInt32(data, offset + 5);
                    column = ValueCodec2.anrw(data, offset + 9);
                    lastColumn = ValueCodec2.anrw(data, offset + 11);
                    // Height and width are inclusive counts. Rows 3 to 7 and columns 1 to 2 give a
                    // height of 5 and a width of 2.
                    ranges.Add(new CellRange5(row, column, lastRow - row + 1, lastColumn - column + 1, workbook));
                    offset += 13;
                    break;
                case 0x2B:
                case 0x2D:
                case 0x4B:
                case 0x4D:
                case 0x6B:
                case 0x6D:
                    offset += 13;
                    break;
                case 0x3A:
                case 0x5A:
                case 0x7A:
                    // The 2-byte field at offset+1 goes through rows.srz().lwe. A result of -1
                    // adds no range, but the 9 bytes are still skipped so the walk stays aligned.
                    // Otherwise the range is built on rows.sru(sheet).lfm() rather than on
                    // workbook.
                    sheet = rows.srz().lwe(rows, BitConverter.ToUInt16(data, offset + 1));
                    if (sheet != -1)
                    {
                        row = BitConverter.ToInt32(data, offset + 3);
                        column = ValueCodec2.anrw(data, offset + 7);
                        ranges.Add(new CellRange5(row, column, 1, 1, rows.sru(sheet).lfm()));
                    }
                    offset += 9;
                    break;
                case 0x3B:
                case 0x5B:
                case 0x7B:
                    // Same lookup as the 9-byte form, followed by a row pair and a column pair,
                    // for 15 bytes in all.
                    sheet = rows.srz().lwe(rows, BitConverter.ToUInt16(data, offset + 1));
                    if (sheet != -1)
                    {
                        row = BitConverter.ToInt32(data, offset + 3);
                        lastRow = BitConverter.ToInt32(data, offset + 7);
                        column = ValueCodec2.anrw(data, offset + 11);
                        lastColumn = ValueCodec2.anrw(data, offset + 13);
                        ranges.Add(new CellRange5(row, column, lastRow - row + 1, lastColumn - column + 1, rows.sru(sheet).lfm()));
                    }
                    offset += 15;
                    break;
                default:
                    // An unrecognised byte ends the walk early. The ranges found before it are
                    // returned, and the bytes after it are not read.
                    return ranges;
            }
        }
        return ranges;
    }

    /// <summary>
    /// Rewrites index fields of data in place. Each field stores its zero-based index plus one;
    /// when indexMap maps that index to a different non-negative int, the field is overwritten with
    /// the new value plus one. offset -1 behaves as in ParseRecords.
    /// </summary>
    internal static void UpdateRecords(byte[] data, int offset, int end,
                                       Hashtable indexMap,
                                       RowCollection rows)
    {
        int index, newIndex, sheet, length;
        byte attrType;

        // A null or empty map returns before data is touched, so even a short or malformed buffer
        // is left as is.
        if (indexMap == null || indexMap.Count == 0) return;
        if (offset == -1)
        {
            offset = 4;
            end = BitConverter.ToInt32(data, 0) + offset;
        }

        while (offset < end)
        {
            byte token = data[offset];
            switch (token)
            {
                case 0x01:
                case 0x02:
                case 0x24:
                case 0x26:
                case 0x27:
                case 0x46:
                case 0x47:
                case 0x66:
                case 0x67:
                case 0x28:
                case 0x2A:
                case 0x2C:
                case 0x44:
                case 0x48:
                case 0x4A:
                case 0x4C:
                case 0x64:
                case 0x68:
                case 0x6A:
                case 0x6C:
                    // Sizes in this switch match ParseRecords token for token; only the 5- and
                    // 7-byte index tokens below have their contents changed.
                    offset += 7;
                    break;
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
                case 0x17:
                    length = BitConverter.ToUInt16(data, offset + 1);
                    offset += length * 2 + 3;
                    break;
                case 0x19:
                    attrType = data[offset + 1];
                    if (attrType == 4)
                    {
                        offset += 2 * BitConverter.ToUInt16(data, offset + 2) + 6;
                    }
                    else
                    {
                        offset += 4;
                    }
                    break;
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
                case 0x3A:
                case 0x3C:
                case 0x5A:
                case 0x5C:
                case 0x7A:
                case 0x7C:
                    offset += 9;
                    break;
                case 0x20:
                case 0x3B:
                case 0x3D:
                case 0x40:
                case 0x5B:
                case 0x5D:
                case 0x60:
                case 0x7B:
                case 0x7D:
                    offset += 15;
                    break;
                case 0x22:
                case 0x42:
                case 0x62:
                    offset += 4;
                    break;
                case 0x23:
                case 0x43:
                case 0x63:
                    // Example: a stored value of 5 gives index 4; if indexMap[4] is 7, the field
                    // becomes 8. Keys are looked up as boxed ints, so they match only int keys.
                    // Mapped values must also be boxed ints for the cast below to succeed.
                    index = BitConverter.ToUInt16(data, offset + 1) - 1;
                    if (indexMap[index] != null)
                    {
                        newIndex = (int)indexMap[index];
                        // Self-mappings and negative targets leave the field unchanged. The ushort
                        // cast keeps only the low 16 bits of newIndex + 1.
                        if (newIndex != index && newIndex >= 0)
                        {
                            // GetBytes writes in the host byte order, the same order ToUInt16 used
                            // to read the field.
                            Array.Copy(BitConverter.GetBytes((ushort)(newIndex + 1)), 0, data, offset + 1, 2);
                        }
                    }
                    offset += 5;
                    break;
                case 0x25:
                case 0x2B:
                case 0x2D:
                case 0x45:
                case 0x4B:
                case 0x4D:
                case 0x65:
                case 0x6B:
                case 0x6D:
                    offset += 13;
                    break;
                case 0x39:
                case 0x59:
                case 0x79:
                    // Here the index sits at offset+3 and is rewritten only when rows.srz().lwg of
                    // the 2-byte field at offset+1 equals rows.ssc(). Otherwise the token is
                    // skipped unchanged.
                    index = BitConverter.ToUInt16(data, offset + 3) - 1;
                    sheet = BitConverter.ToUInt16(data, offset + 1);
                    if (indexMap[index] != null && rows.srz().lwg(sheet) == rows.ssc())
                    {
                        newIndex = (int)indexMap[index];
                        if (newIndex != index && newIndex >= 0)
                        {
                            Array.Copy(BitConverter.GetBytes((ushort)(newIndex + 1)), 0, data, offset + 3, 2);
                        }
                    }
                    offset += 7;
                    break;
                default:
                    // An unknown byte stops the walk, and any index fields after it keep their old
                    // values.
                    return;
            }
        }
    }
}

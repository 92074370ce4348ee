/*
 * Parses binary record payloads held in the shared byte buffer `pdf` and copies their fields into
 * objects reached through `archive`. Each reader takes BitConverter values at fixed byte offsets,
 * then moves a running offset past counted lists of 8-byte ranges, strings read by ReadString,
 * lists read by ReadList and optional sections switched on by flag bits. ReadHeader2,
 * ReadChunkHeader and ReadBlock fill `pdf` from the stream first. ReadRecords and ReadSection
 * expect `pdf` to already hold the current record. ReadAll hands every consecutive record with id
 * 2162 to ReadBlock, and ReadEntries walks a nested collection recursively.
 */
using System;
using System.Collections;

internal partial class RecordParser2
{
    /// <summary>
    /// Returns at once on a null or empty collection. For each item whose host reports an emg other
    /// than DirectionKind.Start, it passes that value to ArrangeLayout. An item in state None2
    /// holds its own inner collection, which is walked by recursion, so the depth follows the
    /// nesting in the data.
    /// </summary>
    private void ReadEntries(sprᩰ A_0)
    {
        if (A_0 == null || A_0.Count <= 0)
        {
            return;
        }
        for (int i = 0; i < A_0.Count; i++)
        {
            sprẤ shape = A_0.ᜇ(i);
            if (shape.GetHost().ᜊ().emg != DirectionKind.Start)
            {
                shape.ArrangeLayout(shape.GetHost().ᜊ().emg);
            }
            if (shape.GetState() == RecordKind2.None2)
            {
                // The cast requires every None2 item to be a sprῂ, otherwise it throws
                // InvalidCastException.
                WorkbookContext2 context = ((sprῂ)shape).InnerRecord();
                ReadEntries(context.jep());
            }
        }
    }

    /// <summary>
    /// Always runs ReadEntries over archive.ᜢ() first. Only when A_0 is false and archive.ᜪ() is ᜀ
    /// or ᜁ does it call archive.ᜈ(100); any other value is left as it is.
    /// </summary>
    private void SetFlag(bool A_0)
    {
        ReadEntries(archive.ᜢ());
        if (A_0)
        {
            return;
        }
        switch (archive.ᜪ())
        {
            case sprẮ.ᜀ:
            case sprẮ.ᜁ:
                archive.ᜈ(100);
                break;
        }
    }

    private void ReadHeader2(RecordStream2 A_0)
    {
        ReadPayload(A_0);
        if (archive.ᝀ() != null)
        {
            // Element 2 is updated only when the array exists, so a missing array skips this field
            // without failing.
            archive.ᝀ()[2] = BitConverter.ToUInt16(pdf, 12);
        }
        // Byte 14 holds two flag bits. For example, a value of 3 sets mode ᜂ and also passes true
        // to ᜈ, while 2 passes only true.
        if ((pdf[14] & 1) != 0)
        {
            archive.ᜀ(sprẮ.ᜂ);
        }
        archive.ᜈ((pdf[14] & 2) != 0);
    }

    private void ReadRecords()
    {
        int pageIndex = archive.gww().ᜀ();
        Page2 page = archive.gww().ᜀ(pageIndex);
        // The range count is a UInt16 at byte 19. The 8-byte step skips 6 more bytes, so the first
        // range starts at 27. With a count of 2, ranges sit at 27 and 35 and the trailing Int32 is
        // read at 43.
        int offset = 19;
        int count = BitConverter.ToUInt16(pdf, offset);
        offset += 8;
        for (int i = 0; i < count; i++)
        {
            CellRange item = new CellRange
            {
                nwh = BitConverter.ToUInt16(pdf, offset),
                ᜁ = BitConverter.ToUInt16(pdf, offset + 2),
                ᜂ = BitConverter.ToInt16(pdf, offset + 4),
                ᜃ = BitConverter.ToInt16(pdf, offset + 6)
            };
            page.ᜀ(item);
            offset += 8;
        }
        page.xiv = BitConverter.ToInt32(pdf, offset);
        offset += 4;
    }

    private void ReadSection()
    {
        AttributeSet attributes = new AttributeSet(archive.ᜑ());
        int offset = 19;
        int count = BitConverter.ToUInt16(pdf, offset);
        offset += 8;
        for (int i = 0; i < count; i++)
        {
            CellRange range = new CellRange
            {
                nwh = BitConverter.ToUInt16(pdf, offset),
                ᜁ = BitConverter.ToUInt16(pdf, offset + 2),
                ᜂ = BitConverter.ToUInt16(pdf, offset + 4),
                ᜃ = BitConverter.ToUInt16(pdf, offset + 6)
            };
            attributes.ᜀ(range);
            offset += 8;
        }
        // Bit 0 of the byte after the ranges decides whether a blob follows the string. The 4-byte
        // step passes the rest of that field.
        bool hasData = (pdf[offset] & 1) != 0;
        offset += 4;
        // If the record ends before the next field, the method returns and the attributes are
        // never added to archive.ᜑ().
        if (offset + 4 > payloadLength)
        {
            return;
        }
        attributes.ᜀ(BitConverter.ToUInt16(pdf, offset));
        offset += 4;
        attributes.ᜂ(ReadString(pdf, ref offset));
        if (hasData)
        {
            int length = BitConverter.ToInt32(pdf, offset);
            // Sums are done in long so a huge length cannot overflow int. The blob must fit inside
            // both payloadLength and the buffer, or the attributes are dropped.
            if (length < 0 || (long)offset + 4 + length > payloadLength || (long)offset + 4 + length > pdf.Length)
            {
                return;
            }
            // The copy keeps the 4-byte length prefix: a length of 10 stores 14 bytes.
            attributes.miy = new byte[length + 4];
            Array.Copy(pdf, offset, attributes.miy, 0, length + 4);
        }
        archive.ᜑ().ᜀ(attributes);
    }

    private void ReadChunkHeader(RecordStream2 A_0)
    {
        ReadPayload(A_0);
        // The kind (Int16 at 12) picks the layout and the id (Int32 at 14) picks the entry. An
        // unknown id or an unlisted kind leaves everything unchanged.
        short kind = BitConverter.ToInt16(pdf, 12);
        int id = BitConverter.ToInt32(pdf, 14);
        sprẇ entry = archive.gwd().ᜁ(id);
        if (entry == null)
        {
            return;
        }
        int offset = 18;
        switch (kind)
        {
            case 0:
                {
                    // The three counts sit at 18, 26 and 34. The Int32s between and after them are
                    // read and ignored, and the lists begin at 54. Each list is read only when its
                    // count is non-zero, and each starts where the one before ended.
                    int firstCount = BitConverter.ToInt32(pdf, 18);
                    BitConverter.ToInt32(pdf, 22);
                    int secondCount = BitConverter.ToInt32(pdf, 26);
                    BitConverter.ToInt32(pdf, 30);
                    int thirdCount = BitConverter.ToInt32(pdf, 34);
                    BitConverter.ToInt32(pdf, 38);
                    BitConverter.ToInt32(pdf, 42);
                    BitConverter.ToInt32(pdf, 46);
                    BitConverter.ToInt32(pdf, 50);
                    offset = 54;
                    if (firstCount != 0)
                    {
                        offset = ReadList(offset, entry.ᜂ(), firstCount);
                    }
                    if (secondCount != 0)
                    {
                        offset = ReadList(offset, entry.ᜤ(), secondCount);
                    }
                    if (thirdCount != 0)
                    {
                        offset = ReadList(offset, entry.ᜟ(), thirdCount);
                    }
                    break;
                }
            case 1:
                {
                    // Bits 0 to 3 of byte 18 go to four separate setters. The string starts 2
                    // bytes later, at 20.
                    byte b = pdf[18];
                    entry.ᜎ((b & 1) != 0);
                    entry.ᜋ((b & 2) != 0);
                    entry.ᜃ((b & 4) != 0);
                    entry.ᜊ((b & 8) != 0);
                    offset += 2;
                    entry.ᜀ(ReadString(pdf, ref offset));
                    break;
                }
            case 2:
                // The two strings lie back to back from byte 18, and the second begins where
                // ReadString left the offset.
                entry.ᜁ(ReadString(pdf, ref offset));
                entry.ᜃ(ReadString(pdf, ref offset));
                break;
        }
    }

    private void ReadBlock(RecordStream2 A_0)
    {
        pdf = ReadPayload2(A_0);
        // The table is registered before any parsing, so even the early returns leave it in
        // archive.gwd() with only the raw payload in itb.
        sprẇ table = new sprẇ(archive.gwd());
        archive.gwd().ᜁ(table);
        if (pdf[12] != 5)
        {
            table.itb = pdf;
            return;
        }
        // Ranges start at 27, after the count at 19 and an ignored Int32 at 21. Only the first
        // range's four values are kept on the table.
        int rangeCount = BitConverter.ToUInt16(pdf, 19);
        BitConverter.ToInt32(pdf, 21);
        int offset = 27;
        ArrayList ranges = new ArrayList();
        for (int i = 0; i < rangeCount; i++)
        {
            CellRange range = new CellRange
            {
                nwh = BitConverter.ToUInt16(pdf, offset),
                ᜁ = BitConverter.ToUInt16(pdf, offset + 2),
                ᜂ = BitConverter.ToUInt16(pdf, offset + 4),
                ᜃ = BitConverter.ToUInt16(pdf, offset + 6)
            };
            offset += 8;
            ranges.Add(range);
        }
        if (ranges.Count > 0)
        {
            CellRange first = (CellRange)ranges[0];
            table.ᜀ(first.nwh);
            table.ᜊ(first.ᜁ);
            table.ᜉ(first.ᜂ);
            table.ᜇ(first.ᜃ);
        }
        // The byte after the ranges picks the kind: 2 gives ᜁ, 3 gives ᜂ, and any other value
        // gives ᜀ.
        switch (pdf[offset])
        {
            case 2:
                table.ᜀ(PartKind.ᜁ);
                break;
            case 3:
                table.ᜀ(PartKind.ᜂ);
                break;
            default:
                table.ᜀ(PartKind.ᜀ);
                break;
        }
        // When iuq() is non-zero the rest is left unparsed and the raw payload is kept.
        if ((int)table.iuq() != 0)
        {
            table.itb = pdf;
            return;
        }
        table.ᜂ(BitConverter.ToInt32(pdf, offset + 4));
        table.ᜀ(BitConverter.ToUInt32(pdf, offset + 28));
        // Bit 1 (value 2) of the flags at offset+28 makes ᜠ() take ᜡ().
        if ((table.iur() & 2u) != 0u)
        {
            table.ᜠ().ᜀ(table.ᜡ());
        }
        table.ᜈ(BitConverter.ToInt32(pdf, offset + 32));
        table.ᜆ(BitConverter.ToInt32(pdf, offset + 36));
        table.ᜅ(BitConverter.ToInt32(pdf, offset + 40));
        table.ᜃ(BitConverter.ToInt32(pdf, offset + 44));
        // The 16 bytes at offset+48 are copied out. With the four Int32s from +32 to +44, this
        // fixed part ends at offset+64, where the name string begins.
        table.ᜀ(new byte[16]);
        Array.Copy(pdf, offset + 48, table.ᜁ(), 0, 16);
        offset += 64;
        table.ᜄ(ReadString(pdf, ref offset));
        // The column count comes before the two optional strings, whose presence depends on flags
        // the table already holds.
        int columnCount = BitConverter.ToUInt16(pdf, offset);
        offset += 2;
        if (table.iut())
        {
            table.ᜅ(ReadString(pdf, ref offset));
        }
        if (table.ᜫ())
        {
            table.ᜂ(ReadString(pdf, ref offset));
        }
        for (int index = 0; index < columnCount; index++)
        {
            // Each column is added to the table's collection and given its position before its
            // fields are read.
            Chunk column = new Chunk(table.ᜩ());
            table.ᜩ().ᜀ(column);
            column.ᜀ(index);
            // Each column has a 36-byte fixed header: Int32s at 0, 4 and 8, a type byte at 12, the
            // first count at 16, flags at 24 and the second count at 28.
            column.mmf = BitConverter.ToInt32(pdf, offset);
            column.mme = BitConverter.ToInt32(pdf, offset + 4);
            column.mlu = BitConverter.ToInt32(pdf, offset + 8);
            column.ᜂ((sprᷗ)pdf[offset + 12]);
            int firstCount = BitConverter.ToInt32(pdf, offset + 16);
            BitConverter.ToInt32(pdf, offset + 20);
            uint flags = BitConverter.ToUInt32(pdf, offset + 24);
            column.mmg = flags;
            int secondCount = BitConverter.ToInt32(pdf, offset + 28);
            BitConverter.ToInt32(pdf, offset + 32);
            offset += 36;
            column.ᜀ(ReadString(pdf, ref offset));
            if (!table.ᜏ())
            {
                column.ᜃ(ReadString(pdf, ref offset));
            }
            if (firstCount > 0)
            {
                offset = ReadList(offset, column.ᜋ(), firstCount);
            }
            if (secondCount > 0)
            {
                offset = ReadList(offset, column.ᜆ(), secondCount);
            }
            // Bit 0 skips an Int32 length, 2 more bytes and the data. For example, a length of 10
            // moves the offset by 16.
            if ((flags & 1u) != 0u)
            {
                int length = BitConverter.ToInt32(pdf, offset);
                offset += 6 + length;
            }
            if ((flags & 4u) != 0u)
            {
                int length = BitConverter.ToUInt16(pdf, offset);
                offset += 2 + length;
            }
            // Bits 3 (8) and 7 (128) copy a UInt16-prefixed blob with its 2-byte prefix, while bit
            // 2 (4) skips one. A length of 5 copies 7 bytes.
            if ((flags & 8u) != 0u)
            {
                int length = BitConverter.ToUInt16(pdf, offset);
                column.mls = new byte[length + 2];
                Array.Copy(pdf, offset, column.mls, 0, length + 2);
                offset += length + 2;
            }
            if ((flags & 128u) != 0u)
            {
                int length = BitConverter.ToUInt16(pdf, offset);
                column.mlt = new byte[length + 2];
                Array.Copy(pdf, offset, column.mlt, 0, length + 2);
                offset += length + 2;
            }
            if ((flags & 1024u) != 0u)
            {
                column.ᜂ(ReadString(pdf, ref offset));
            }
            if (pdf[12] == 1)
            {
                BitConverter.ToInt32(pdf, offset);
                offset += 4;
                BitConverter.ToInt32(pdf, offset);
                offset += 4;
                BitConverter.ToUInt32(pdf, offset);
                offset += 4;
                uint options = BitConverter.ToUInt32(pdf, offset);
                offset += 4;
                if ((options & 16u) != 0u)
                {
                    switch (column.mme)
                    {
                        case 1:
                        case 8:
                        case 11:
                            {
                                int textLength = BitConverter.ToUInt16(pdf, offset);
                                offset += 2;
                                int start = offset;
                                int size = pdf[offset + 2] == 0 ? textLength + 3 : textLength * 2 + 3;
                                offset = start + size;
                                break;
                            }
                        case 2:
                        case 6:
                            offset += 8;
                            break;
                        case 3:
                            offset += 4;
                            break;
                        case 4:
                            offset += 8;
                            break;
                    }
                }
                if ((options & 64u) != 0u)
                {
                    int length = BitConverter.ToUInt16(pdf, offset);
                    offset += 2 + length;
                }
                offset += 4;
            }
        }
    }

    private void ReadAll(RecordStream2 A_0)
    {
        // Each call reads the next record header into headerBuffer and returns its id.
        recordId = A_0.ᜀ(headerBuffer);
        while (recordId == 2162)
        {
            ReadBlock(A_0);
            // The header is read again after each block so the loop sees the next record. The loop
            // stops at the first other id, whose header has then been read, and A_0.ᜁ(-2) is
            // called.
            recordId = A_0.ᜀ(headerBuffer);
        }
        A_0.ᜁ(-2);
    }
}

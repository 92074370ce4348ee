/*
 * Parses drawing records held in a block-buffered byte stream. ParseRecords walks one outer
 * container of 8-byte record headers (low nibble version, 12-bit instance, type, length). It turns
 * picture store entries and their picture data into ShapeInfo objects, a drawing group record into
 * bounds and spans, and keeps every other record as raw bytes. ParseSubRecords walks shape records
 * in the loaded block and builds ObjectNodes with their properties and anchors. All methods read
 * the shared agez buffer up to agex: agfm loads a first block and agfi loads the next, after which
 * reading restarts at blockStart.
 */
using System;
using System.IO;

internal partial class RecordStreamReader
{
    /// <summary>
    /// Consumes the outer container record by record until its declared length is used up, loading
    /// further blocks through agfi whenever a header, span or body runs past agex.
    /// </summary>
    private void ParseRecords(RecordReader4 reader, SheetSource source)
    {
        int length = 0;
        int remaining = 0;
        ushort recordType = 0;
        byte[] data = null;
        agfm(reader);
        // In continued mode each block starts with a 14-byte prefix, so data begins at 14;
        // ReadAcrossBlocks infers the mode from blockStart != 0, so these two must stay in step.
        bool continued = source.apgu() == ParseMode.Continued;
        int blockStart = 0;
        if (continued)
        {
            blockStart = 14;
        }

        //Read the outer container header
        int pos = blockStart;
        // The outer header is read without any block-crossing check and must lie wholly in the
        // first block; only its length field is used.
        remaining = BitConverter.ToInt32(agez, pos + 4);
        pos += 8;
        short instance = 0;
        byte version = 0;

        while (remaining > 0)
        {
            //Read the next record header, which may span two blocks
            if (pos < agex && pos + 8 > agex)
            {
                // A header split by the block end is rebuilt in a scratch array, e.g. agex 100 and
                // pos 97 give 3 bytes from this block and 5 from the next, leaving pos at
                // blockStart + 5.
                data = new byte[8];
                int headPart = agex - pos;
                Array.Copy(agez, pos, data, 0, headPart);
                agfi(reader, continued);
                Array.Copy(agez, blockStart, data, headPart, 8 - headPart);
                instance = (short)(BitConverter.ToUInt16(data, 0) >> 4);
                version = (byte)(data[0] & 15);
                recordType = BitConverter.ToUInt16(data, 2);
                length = BitConverter.ToInt32(data, 4);
                pos = blockStart + 8 - headPart;
            }
            else
            {
                // When pos sits exactly on the block end, the whole header is in the next block.
                if (pos == agex)
                {
                    agfi(reader, continued);
                    pos = blockStart;
                }
                instance = (short)(BitConverter.ToUInt16(agez, pos) >> 4);
                version = (byte)(agez[pos] & 15);
                recordType = BitConverter.ToUInt16(agez, pos + 2);
                length = BitConverter.ToInt32(agez, pos + 4);
                pos += 8;
            }

            // The body must fit in what the container has left after this header; e.g. remaining
            // 50 allows at most 42 bytes, and remaining below 8 rejects even a zero length.
            CheckLength(length, remaining - 8);
            remaining -= length + 8;

            if (recordType == 0xF001)
            {
                //Picture store container
                int storeLeft = length;
                // The store's instance field gives the number of entries expected; the code counts
                // them down as they are read.
                int blipsLeft = instance;
                bool readHeader = true;
                while (storeLeft != 0)
                {
                    // readHeader is false only when a lookahead further down has already read the
                    // next entry's header into recordType, instance and length.
                    if (readHeader)
                    {
                        if (pos < agex && pos + 8 > agex)
                        {
                            data = new byte[8];
                            int storePart = agex - pos;
                            Array.Copy(agez, pos, data, 0, storePart);
                            agfi(reader, continued);
                            pos = blockStart;
                            Array.Copy(agez, pos, data, storePart, 8 - storePart);
                            instance = (short)(BitConverter.ToUInt16(data, 0) >> 4);
                            recordType = BitConverter.ToUInt16(data, 2);
                            length = BitConverter.ToInt32(data, 4);
                            pos += 8 - storePart;
                        }
                        else
                        {
                            if (pos == agex)
                            {
                                agfi(reader, continued);
                                pos = blockStart;
                            }
                            instance = (short)(BitConverter.ToUInt16(agez, pos) >> 4);
                            recordType = BitConverter.ToUInt16(agez, pos + 2);
                            length = BitConverter.ToInt32(agez, pos + 4);
                            pos += 8;
                        }
                        CheckLength(length, storeLeft - 8);
                    }

                    // A foreign record is an error while entries are still expected; once they are
                    // all read, such records are skipped body and all.
                    if (recordType != 0xF007)
                    {
                        if (blipsLeft > 0)
                        {
                            throw new IOException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
                        }
                        storeLeft -= 8 + length;
                        if (length != 0)
                        {
                            byte[] skipped = new byte[length];
                            pos = ReadAcrossBlocks(reader, blockStart, pos, skipped, 0, length);
                        }
                        continue;
                    }

                    //Picture store entry
                    blipsLeft--;
                    int offset = 0;
                    // Entries of at most 38 bytes are read as a 36-byte fixed part followed by a
                    // separate data record; a longer entry carries its picture data record inline
                    // after the name.
                    if (length <= 38)
                    {
                        length = 36;
                    }
                    storeLeft -= length + 8;
                    ShapeInfo info = new ShapeInfo();
                    source.apgv().anit(info);
                    info.aphl((byte)instance);
                    byte[] record = new byte[length];
                    pos = ReadAcrossBlocks(reader, blockStart, pos, record, 0, length);
                    CellStyle style = info.aphp();
                    // Fixed part layout as read: bytes 0 and 1, a 16-byte id at 2, an int16 at 18,
                    // the picture size at 20, an int32 at 24, four single bytes at 32 to 35 (the
                    // second being a name length), then the name.
                    style.acju = record[offset];
                    style.acjv = record[offset + 1];
                    bool emptyId = true;
                    for (int idIndex = 0; idIndex < 16; idIndex++)
                    {
                        if (record[offset + 2 + idIndex] != 0)
                        {
                            emptyId = false;
                            break;
                        }
                    }
                    offset += 18;
                    style.acjx = BitConverter.ToInt16(record, offset);
                    uint blipSize = BitConverter.ToUInt32(record, offset + 2);
                    offset += 6;
                    // Advancing by 8 skips the four bytes after this int32, which are not read.
                    style.acjy = BitConverter.ToInt32(record, offset);
                    offset += 8;
                    style.acjz = record[offset];
                    byte nameLength = record[offset + 1];
                    style.acka = record[offset + 2];
                    style.ackb = record[offset + 3];
                    offset += 4;
                    offset += nameLength;

                    if (length == 36)
                    {
                        // An all-zero id or a picture size of 8 or less means no data record
                        // follows; the entry gets a 16-byte zero value.
                        if (emptyId || blipSize <= 8)
                        {
                            info.aphp().acjw = new byte[16];
                            continue;
                        }
                        // Peeks the next 8-byte header to decide whether it belongs to this entry.
                        record = new byte[8];
                        pos = ReadAcrossBlocks(reader, blockStart, pos, record, 0, 8);
                        ushort nextType = BitConverter.ToUInt16(record, 2);
                        // Another entry header means this entry has no data; that header is kept
                        // for the next pass by clearing readHeader.
                        if (nextType == 0xF007)
                        {
                            instance = (short)(BitConverter.ToUInt16(record, 0) >> 4);
                            recordType = nextType;
                            length = BitConverter.ToInt32(record, 4);
                            CheckLength(length, storeLeft - 8);
                            readHeader = false;
                            info.aphp().acjw = new byte[16];
                            continue;
                        }
                        offset = 0;
                        length = BitConverter.ToInt32(record, offset + 4);
                        CheckLength(length, storeLeft - 8);
                        storeLeft -= length + 8;
                    }

                    //Picture data record
                    readHeader = true;
                    // Here record holds either just the separate 8-byte data header or the whole
                    // inline entry with the data header at offset.
                    ValueRecord blip = info.aphq();
                    blip.ackm((short)(BitConverter.ToUInt16(record, offset) >> 4));
                    blip.ackn(BitConverter.ToUInt16(record, offset + 2));
                    length = BitConverter.ToInt32(record, offset + 4);
                    offset += 8;
                    // For a separate data record the full body is read now, so missing below comes
                    // out as 0.
                    if (record.Length == 8)
                    {
                        record = new byte[length];
                        pos = ReadAcrossBlocks(reader, blockStart, pos, record, 0, length);
                        offset = 0;
                    }
                    else
                    {
                        // An inline picture may extend past the entry, but no further than the
                        // store has left.
                        CheckLength(length, record.Length - offset + storeLeft);
                    }
                    // Counts picture bytes not yet in record; e.g. a 100-byte entry with the data
                    // header at 36 has 56 bytes after it, so a 60-byte picture leaves 4 to read
                    // from the stream.
                    int missing = length - (record.Length - offset);
                    storeLeft -= missing;
                    bool hasSecondId = false;
                    // A second 16-byte id is present only when the picture instance equals the
                    // listed constant with its lowest bit flipped, e.g. 1347 for kind 4.
                    switch (info.aphv())
                    {
                        case 4:
                            hasSecondId = (blip.ackn() ^ 1346) == 1;
                            break;
                        case 6:
                            hasSecondId = (blip.ackn() ^ 1760) == 1;
                            break;
                        case 7:
                            hasSecondId = (blip.ackn() ^ 1960) == 1;
                            break;
                    }

                    // In this layout the first 16-byte id, the optional second id, an int32 and a
                    // 16-byte rectangle come before two size values and two flag bytes.
                    if (blip.acks())
                    {
                        offset += 16;
                        if (hasSecondId)
                        {
                            blip.ackn(new byte[16]);
                            Array.Copy(record, offset, blip.ackm(), 0, 16);
                            offset += 16;
                        }
                        blip.ackf = BitConverter.ToInt32(record, offset);
                        offset += 4;
                        // Width is the third rectangle int minus the first.
                        int width = BitConverter.ToInt32(record, offset + 8) - BitConverter.ToInt32(record, offset);
                        offset += 16;
                        // Each size is scaled by the agep factor, divided by 914400 and rounded
                        // half up; e.g. 914400 with a factor of 96 gives 96.5, stored as 96.
                        info.aphm((int)(BitConverter.ToInt32(record, offset) * agep.svy() / 914400 + 0.5));
                        info.aphl((int)(BitConverter.ToInt32(record, offset + 4) * agep.stx() / 914400 + 0.5));
                        if (info.aphv() == 3 && info.aphl() != 0)
                        {
                            // The zero check guards this division by the height just computed.
                            info.aphk(width * 96 / info.aphl());
                        }
                        offset += 8;
                        offset += 4;
                        blip.ackg = record[offset];
                        blip.ackh = record[offset + 1];
                        offset += 2;
                    }
                    else
                    {
                        // In this layout the optional second id comes first, then 16 more bytes
                        // and one flag byte before the picture bytes.
                        if (hasSecondId)
                        {
                            blip.ackn(new byte[16]);
                            Array.Copy(record, offset, blip.ackm(), 0, 16);
                            offset += 16;
                        }
                        blip.ackl = record[offset + 16];
                        offset += 17;
                    }

                    // The payload is the rest of record plus any missing bytes still in the
                    // stream, joined into one array.
                    int copied = record.Length - offset;
                    blip.ackm(new byte[copied + missing]);
                    Array.Copy(record, offset, blip.ackq(), 0, copied);
                    if (missing != 0)
                    {
                        pos = ReadAcrossBlocks(reader, blockStart, pos, blip.ackq(), copied, missing);
                    }
                    // The style value is derived from the complete payload, so it must come after
                    // the missing bytes are read.
                    info.aphp().acjw = ByteCodec.actq(blip.ackq());

                    // Other layouts take their size from the payload: kind 7 from ints at bytes 4
                    // and 8, others through PathConverter.
                    if (!info.aphq().acks())
                    {
                        if (info.aphv() == 7)
                        {
                            info.aphm(BitConverter.ToInt32(blip.ackq(), 4));
                            info.aphl(BitConverter.ToInt32(blip.ackq(), 8));
                        }
                        else
                        {
                            // A payload PathConverter cannot handle leaves the size values set
                            // earlier.
                            try
                            {
                                int[] size = PathConverter.actr(info.aphv() == 254, blip.ackq(), agep.svy());
                                info.aphm(size[0]);
                                info.aphl(size[1]);
                            }
                            catch
                            {
                            }
                        }
                    }
                }
            }
            else if (recordType == 0xF006)
            {
                //Drawing group record
                CellBlock2 block = source.apgx();
                // These four ints are read directly from agez and must lie in the current block.
                Bounds bounds = block.arvr();
                bounds.aeqj = BitConverter.ToInt32(agez, pos);
                // The stored count is one more than the number of spans that follow.
                int spanCount = BitConverter.ToInt32(agez, pos + 4) - 1;
                bounds.aeqk = BitConverter.ToInt32(agez, pos + 8);
                bounds.aeql = BitConverter.ToInt32(agez, pos + 12);
                pos += 16;
                if (spanCount > 0)
                {
                    // Each span takes 8 bytes, so the count is capped by the body left after the
                    // 16-byte fixed part.
                    CheckLength(spanCount, (length - 16) / 8);
                }
                for (int spanIndex = 0; spanIndex < spanCount; spanIndex++)
                {
                    CellSpan span = new CellSpan();
                    block.arvs().Add(span);
                    if (pos < agex && pos + 8 > agex)
                    {
                        data = new byte[8];
                        int spanPart = agex - pos;
                        Array.Copy(agez, pos, data, 0, spanPart);
                        agfi(reader, continued);
                        pos = blockStart;
                        Array.Copy(agez, pos, data, spanPart, 8 - spanPart);
                        span.lnu = BitConverter.ToInt32(data, 0);
                        span.lnv = BitConverter.ToInt32(data, 4);
                        pos += 8 - spanPart;
                    }
                    else
                    {
                        if (pos == agex)
                        {
                            agfi(reader, continued);
                            pos = blockStart;
                        }
                        span.lnu = BitConverter.ToInt32(agez, pos);
                        span.lnv = BitConverter.ToInt32(agez, pos + 4);
                        pos += 8;
                    }
                    // The block keeps the largest first span value seen, narrowed to ushort.
                    if (span.lnu > block.arvt())
                    {
                        block.arvq((ushort)span.lnu);
                    }
                }
            }
            else
            {
                //Keep any other record as raw bytes
                data = new byte[8 + length];
                // Rebuilds the 8-byte header from the parsed fields so the stored bytes form a
                // complete record.
                Array.Copy(BitConverter.GetBytes((short)(instance << 4 | version)), 0, data, 0, 2);
                Array.Copy(BitConverter.GetBytes(recordType), 0, data, 2, 2);
                Array.Copy(BitConverter.GetBytes(length), 0, data, 4, 4);
                pos = ReadAcrossBlocks(reader, blockStart, pos, data, 8, length);
                source.apgt().Add(data);
            }
        }
    }

    /// <summary>
    /// Reads shape records from the single block loaded by agfm; unlike ParseRecords it never loads
    /// a further block.
    /// </summary>
    internal void ParseSubRecords(RecordReader4 reader, EntryHash entries)
    {
        agfm(reader);
        int pos = 14;
        ChildCollection children = null;
        // Bytes 0x02 and 0xF0 at pos+2 form type 0xF002 in little-endian order.
        if (agez[pos + 2] == 2 && agez[pos + 3] == 240)
        {
            // The drawing id is the instance field of the header that follows the container
            // header.
            int drawingId = BitConverter.ToInt16(agez, pos + 8) >> 4;
            children = new ChildCollection(agep, ager, agep.swi(), entries, drawingId);
            entries.vmr(children);
            pos += 16;
            children.vet().nut().vie(BitConverter.ToInt32(agez, pos));
            children.vet().nut().vig(BitConverter.ToInt32(agez, pos + 4));
            pos += 16;
            // After skipping 16 more bytes, the record starting here is skipped whole using its
            // length field.
            int skip = BitConverter.ToInt32(agez, pos + 4);
            pos += 8 + skip;
        }
        // Without a leading drawing container, shapes are added to the collection entries already
        // holds.
        if (children == null)
        {
            children = entries.vot();
        }

        ObjectNode node = null;
        // Shape containers get consecutive ids from 1 in the order they appear.
        ushort nextId = 1;
        while (pos < agex)
        {
            ushort recordType = BitConverter.ToUInt16(agez, pos + 2);
            if (recordType == 0xF004)
            {
                //Shape container
                node = new ObjectNode(children);
                ((IShapeNode)node).fss((NodeOwner)null);
                node.fss(nextId++);
                children.vex(node);
                // Only the container header is skipped, so its child records are read by the
                // following passes of this loop.
                pos += 8;
            }
            else if (recordType == 0xF00A)
            {
                //Shape record
                node.fuc().avqw().anii(BitConverter.ToUInt16(agez, pos) >> 4);
                // These records act on node, which the preceding shape container record set.
                pos += 8;
                node.fuc().avqw().anik(BitConverter.ToInt32(agez, pos));
                node.fuc().avqw().anil(BitConverter.ToInt32(agez, pos + 4));
                pos += 8;
            }
            else if (recordType == 0xF00B)
            {
                //Shape properties
                node.fuc().avqq().azfy();
                // The instance field holds the property count; each property entry is 6 bytes.
                int count = BitConverter.ToInt16(agez, pos) >> 4;
                pos += 8;
                // Complex property data follows the table in table order, e.g. 3 properties put it
                // 18 bytes after the header.
                int dataPos = pos + count * 6;
                for (int index = 0; index < count; index++)
                {
                    ushort propertyId = BitConverter.ToUInt16(agez, pos);
                    int value = BitConverter.ToInt32(agez, pos + 2);
                    // Bit 0x8000 marks a complex property whose value is the byte count of its
                    // data; a complex property of length 0 is not stored.
                    if ((propertyId & 0x8000) == 0)
                    {
                        node.fuc().avqq().azga(propertyId, StorageKind.Value, value);
                    }
                    else if (value != 0)
                    {
                        CheckLength(value, agex - dataPos);
                        byte[] complex = new byte[value];
                        Array.Copy(agez, dataPos, complex, 0, value);
                        node.fuc().avqq().azga(propertyId, StorageKind.Complex, complex);
                        dataPos += value;
                    }
                    pos += 6;
                }
                // pos moves past the table and all complex data rather than using the record's
                // length field.
                pos = dataPos;
            }
            else if (recordType == 0xF010)
            {
                //Anchor record
                pos += 8;
                // The anchor is reset to fixed defaults before the two ints from the body are
                // stored.
                node.fuc().avqv().frb(FlagKind.None);
                node.fuc().avqv().frk(0);
                node.fuc().avqv().frd(0);
                node.fuc().avqv().frj(BitConverter.ToInt32(agez, pos));
                node.fuc().avqv().frm(BitConverter.ToInt32(agez, pos + 4));
                pos += 8;
            }
            else
            {
                // Any other record is skipped using its header length.
                pos += 8 + BitConverter.ToInt32(agez, pos + 4);
            }
        }
    }

    private static void CheckLength(int length, int available)
    {
        // A negative available value rejects every length, including 0.
        if (length < 0 || length > available)
        {
            throw new IOException("Record length exceeds its container.");
        }
    }

    /// <summary>
    /// Copies count bytes into target starting at offset and returns the new read position, loading
    /// blocks as needed; e.g. agex 100, offset 90, count 25, blockStart 14 copies 10 bytes,
    /// reloads, copies 15 and returns 29.
    /// </summary>
    private int ReadAcrossBlocks(RecordReader4 reader, int blockStart, int offset, byte[] target, int targetIndex, int count)
    {
        if (offset + count <= agex)
        {
            Array.Copy(agez, offset, target, targetIndex, count);
            offset += count;
            return offset;
        }

        // end is the target index just past the last byte to fill.
        int end = count + targetIndex;
        while (end - targetIndex > agex - offset)
        {
            int chunk = agex - offset;
            Array.Copy(agez, offset, target, targetIndex, chunk);
            targetIndex += chunk;
            // Continued mode is inferred from a nonzero blockStart.
            agfi(reader, blockStart != 0);
            offset = blockStart;
        }

        int rest = end - targetIndex;
        Array.Copy(agez, offset, target, targetIndex, rest);
        offset += rest;
        return offset;
    }

    /// <summary>
    /// Decodes a colour entry: a kind byte at offset, a signed tint at offset+2 and a value from
    /// offset+4; an unknown kind yields a colour with only its tint set.
    /// </summary>
    private ColorValue ReadNumericValue(byte[] data, int offset)
    {
        ColorValue color = new ColorValue(false);
        // The tint is scaled to about -1 to 1; e.g. 16384 gives about 0.5.
        double tint = BitConverter.ToInt16(data, offset + 2) * 1d / 32767d;
        color.gzu(tint);
        switch (data[offset])
        {
            case 0:
                color.gzv(true);
                break;
            case 1:
                int index = BitConverter.ToInt32(data, offset + 4);
                // Values below 64 are treated as indexed colours, larger ones as system colours.
                if (index < 64)
                {
                    color.gzt(ValueKind4.Indexed, index);
                }
                else
                {
                    color.gzt(ValueKind4.System, index);
                }
                break;
            case 2:
                // Byte 4 becomes the highest of the three bytes, e.g. 0x12, 0x34, 0x56 give
                // 0x123456.
                int rgb = (data[offset + 4] << 16) + (data[offset + 5] << 8) + data[offset + 6];
                color.gzt(ValueKind4.Rgb, rgb);
                break;
            case 3:
                color.gzt(ValueKind4.Theme, BitConverter.ToInt32(data, offset + 4));
                break;
        }
        return color;
    }

    /// <summary>
    /// Loads one keyed entry from the block that agfm reads and adds it to entriesByKey.
    /// </summary>
    private void LoadEntry(RecordReader4 reader)
    {
        agfm(reader);
        // Only entries whose 16-bit field at byte 12 is zero are loaded.
        int flags = BitConverter.ToUInt16(agez, 12);
        if (flags != 0)
        {
            return;
        }
        int key = BitConverter.ToUInt16(agez, 14);
        int count = BitConverter.ToUInt16(agez, 18);
        int offset = 20;
        // This agfi overload parses count items from byte 20, advancing offset as it reads.
        FlagHandler handler = agfi(agez, ref offset, count);
        entriesByKey.Add(key, handler);
    }
}

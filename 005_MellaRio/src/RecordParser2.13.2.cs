/*
 * Turns record data held in the shared pdf buffer into builder, reader and handler objects.
 * ParseBlock, ParseCells and LoadEntries each start by calling ReadPayload and then read pdf up to
 * payloadLength. ParseBlock walks a stream of records that each start with an 8-byte header (a
 * 16-bit word of 4-bit version and 12-bit instance, a 16-bit type and a 32-bit length). When a
 * record runs past payloadLength it calls ᜀ and resumes at a fixed start offset, and CopyChunk
 * applies the same rule to longer byte runs. ParseCells reads one shape list from a single
 * payload, and LoadEntries stores one parsed container in cellHandlers under a 16-bit key.
 */
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.IO;

internal partial class RecordParser2
{
    private void ParseBlock(RecordStream2 stream, BlockBuilder builder)
    {
        int length = 0;
        int remaining = 0;
        ushort type = 0;
        byte[] header = null;
        ReadPayload(stream);
        int start = 0;
        // When the builder reports BlockKind.ᜁ, records begin at offset 14 of the buffer instead
        // of 0, and after every ᜀ call reading resumes at that same offset.
        bool continued = builder.ᜇ() == BlockKind.ᜁ;
        if (continued)
        {
            start = 14;
        }
        int index = start;
        // The outer container's length, read from its header at start + 4, bounds the loop below;
        // each child record subtracts its 8-byte header plus its body.
        remaining = BitConverter.ToInt32(pdf, index + 4);
        index += 8;
        short instance = 0;
        byte version = 0;
        while (remaining > 0)
        {
            // A header split across the end of the buffer is rebuilt in a temporary 8-byte array.
            // For example, with payloadLength 100 and index 97, 3 bytes come from the old buffer
            // and 5 from offset start after ᜀ, so index becomes start + 5.
            if (index < payloadLength && index + 8 > payloadLength)
            {
                header = new byte[8];
                int head = payloadLength - index;
                Array.Copy(pdf, index, header, 0, head);
                ᜀ(stream, continued);
                Array.Copy(pdf, start, header, head, 8 - head);
                // The first header word holds two values: its low 4 bits are the version and the
                // remaining 12 bits are the instance, so 0x0023 gives instance 2 and version 3.
                instance = (short)(BitConverter.ToUInt16(header, 0) >> 4);
                version = (byte)(header[0] & 15);
                type = BitConverter.ToUInt16(header, 2);
                length = BitConverter.ToInt32(header, 4);
                index = start + 8 - head;
            }
            else
            {
                // When the previous record ended exactly at the buffer end, ᜀ is called before
                // reading so the header is taken from offset start.
                if (index == payloadLength)
                {
                    ᜀ(stream, continued);
                    index = start;
                }
                instance = (short)(BitConverter.ToUInt16(pdf, index) >> 4);
                version = (byte)(pdf[index] & 15);
                type = BitConverter.ToUInt16(pdf, index + 2);
                length = BitConverter.ToInt32(pdf, index + 4);
                index += 8;
            }
            remaining -= length + 8;
            // In this branch the header's instance is used as the number of children of type 61447
            // that must be read. The sub-loop runs until the store's byte count, decreased by each
            // child's header and body, reaches zero.
            if (type == 61441)
            {
                int storeRemaining = length;
                int pictureCount = instance;
                bool readHeader = true;
                while (storeRemaining != 0)
                {
                    // readHeader is false only when the previous entry already read the next
                    // entry's 8-byte header, so that header is not read again from the stream.
                    if (readHeader)
                    {
                        if (index < payloadLength && index + 8 > payloadLength)
                        {
                            header = new byte[8];
                            int head = payloadLength - index;
                            Array.Copy(pdf, index, header, 0, head);
                            ᜀ(stream, continued);
                            index = start;
                            Array.Copy(pdf, index, header, head, 8 - head);
                            instance = (short)(BitConverter.ToUInt16(header, 0) >> 4);
                            type = BitConverter.ToUInt16(header, 2);
                            length = BitConverter.ToInt32(header, 4);
                            index += 8 - head;
                        }
                        else
                        {
                            if (index == payloadLength)
                            {
                                ᜀ(stream, continued);
                                index = start;
                            }
                            instance = (short)(BitConverter.ToUInt16(pdf, index) >> 4);
                            type = BitConverter.ToUInt16(pdf, index + 2);
                            length = BitConverter.ToInt32(pdf, index + 4);
                            index += 8;
                        }
                    }
                    // Any other child type throws while entries of type 61447 are still expected.
                    // After they have all been read, the record's body is read through CopyChunk
                    // into a throwaway array so that index and buffer changes stay in step.
                    if (type != 61447)
                    {
                        if (pictureCount > 0)
                        {
                            throw new IOException(RecordTableEnumerator.b("ᨯ嬱祳勵獵敷潀佦祴囵", 9));
                        }
                        storeRemaining -= 8 + length;
                        if (length != 0)
                        {
                            byte[] skipped = new byte[length];
                            index = CopyChunk(stream, start, index, skipped, 0, length);
                        }
                        continue;
                    }
                    pictureCount--;
                    int position = 0;
                    // Any length up to 38 is treated as 36, so only the 36-byte fixed part is read
                    // and storeRemaining drops by 44.
                    if (length <= 38)
                    {
                        length = 36;
                    }
                    storeRemaining -= length + 8;
                    PictureState picture = new PictureState();
                    builder.ᜂ().ᜀ(picture);
                    picture.ᜀ((byte)instance);
                    byte[] data = new byte[length];
                    index = CopyChunk(stream, start, index, data, 0, length);
                    var info = picture.ᜃ();
                    info.nph = data[position];
                    info.ᜁ = data[position + 1];
                    // Bytes 2 to 17 of the entry are checked for being all zero, and that result
                    // decides below whether a following record is looked for.
                    bool emptyId = true;
                    for (int k = 0; k < 16; k++)
                    {
                        if (data[position + 2 + k] != 0)
                        {
                            emptyId = false;
                            break;
                        }
                    }
                    // The fixed part has this layout: bytes 0 and 1, a 16-byte id, a 16-bit value
                    // at 18, a 32-bit size at 20, a 32-bit value at 24, four bytes starting at 32
                    // (the second is a name length), and then the name itself from offset 36.
                    position += 18;
                    info.ᜃ = BitConverter.ToInt16(data, position);
                    uint blipSize = BitConverter.ToUInt32(data, position + 2);
                    position += 6;
                    info.ᜄ = BitConverter.ToInt32(data, position);
                    position += 8;
                    info.ᜅ = data[position];
                    byte nameLength = data[position + 1];
                    info.ᜆ = data[position + 2];
                    info.ᜇ = data[position + 3];
                    position += 4;
                    position += nameLength;
                    // An entry of exactly 36 bytes carries no data of its own. If it has an id and
                    // a size above 8, the next 8 bytes are read as a header; for any other entry a
                    // 16-byte zero array is stored and the loop moves on.
                    if (length == 36)
                    {
                        if (emptyId || blipSize <= 8u)
                        {
                            picture.ᜃ().ᜂ = new byte[16];
                            continue;
                        }
                        data = new byte[8];
                        index = CopyChunk(stream, start, index, data, 0, 8);
                        ushort nextType = BitConverter.ToUInt16(data, 2);
                        // Another entry of type 61447 follows directly, so its header is kept in
                        // instance, type and length, and readHeader is cleared for the next pass.
                        if (nextType == 61447)
                        {
                            instance = (short)(BitConverter.ToUInt16(data, 0) >> 4);
                            type = nextType;
                            length = BitConverter.ToInt32(data, 4);
                            readHeader = false;
                            picture.ᜃ().ᜂ = new byte[16];
                            continue;
                        }
                        // Otherwise those 8 bytes head the entry's data record, and its header
                        // plus body are counted against storeRemaining here because the entry's
                        // own length did not include them.
                        position = 0;
                        length = BitConverter.ToInt32(data, position + 4);
                        storeRemaining -= length + 8;
                    }
                    readHeader = true;
                    DataFragment blip = picture.ᜊ();
                    blip.ᜀ((short)(BitConverter.ToUInt16(data, position) >> 4));
                    blip.ᜁ(BitConverter.ToUInt16(data, position + 2));
                    length = BitConverter.ToInt32(data, position + 4);
                    position += 8;
                    // An 8-byte data array means only the header has been read so far, so the body
                    // is read in full and parsing restarts at position 0.
                    if (data.Length == 8)
                    {
                        data = new byte[length];
                        index = CopyChunk(stream, start, index, data, 0, length);
                        position = 0;
                    }
                    // missing is the part of the data record's declared length that lies beyond
                    // the bytes already in data. It is read later straight into the final buffer.
                    int missing = length - (data.Length - position);
                    storeRemaining -= missing;
                    bool hasSecondId = false;
                    // The XOR test is true only for one value per case: 1347 for case 4, 1761 for
                    // case 6 and 1961 for case 7. In those cases a second 16-byte id follows the
                    // first.
                    switch (picture.ᜄ())
                    {
                        case 4:
                            hasSecondId = (blip.ᜁ() ^ 1346) == 1;
                            break;
                        case 6:
                            hasSecondId = (blip.ᜁ() ^ 1760) == 1;
                            break;
                        case 7:
                            hasSecondId = (blip.ᜁ() ^ 1960) == 1;
                            break;
                    }
                    if (blip.ᜂ())
                    {
                        position += 16;
                        if (hasSecondId)
                        {
                            blip.ᜁ(new byte[16]);
                            Array.Copy(data, position, blip.ᜀ(), 0, 16);
                            position += 16;
                        }
                        blip.npk = BitConverter.ToInt32(data, position);
                        position += 4;
                        // width is the third 32-bit value minus the first. The two values after
                        // the rectangle are scaled by workbook factors and divided by 914400; for
                        // example, 1828800 with a factor of 96 gives 192.
                        int width = BitConverter.ToInt32(data, position + 8) - BitConverter.ToInt32(data, position);
                        position += 16;
                        picture.ᜁ((int)(BitConverter.ToInt32(data, position) * workbook.ᜏ() / 914400 + 0.5));
                        picture.ᜀ((int)(BitConverter.ToInt32(data, position + 4) * workbook.ᜊ() / 914400 + 0.5));
                        // The check for a non-zero value guards the division that computes width *
                        // 96 / picture.ᜀ().
                        if (picture.ᜄ() == 3 && picture.ᜀ() != 0)
                        {
                            picture.ᜂ(width * 96 / picture.ᜀ());
                        }
                        position += 8;
                        position += 4;
                        blip.npl = data[position];
                        blip.npm = data[position + 1];
                        position += 2;
                    }
                    else
                    {
                        if (hasSecondId)
                        {
                            blip.ᜁ(new byte[16]);
                            Array.Copy(data, position, blip.ᜀ(), 0, 16);
                            position += 16;
                        }
                        blip.ᜈ = data[position + 16];
                        position += 17;
                    }
                    // The payload buffer holds the bytes left in data plus missing, and the
                    // missing part is filled by CopyChunk, which may cross several buffers.
                    int available = data.Length - position;
                    blip.ᜀ(new byte[available + missing]);
                    Array.Copy(data, position, blip.ᜄ(), 0, available);
                    if (missing != 0)
                    {
                        index = CopyChunk(stream, start, index, blip.ᜄ(), available, missing);
                    }
                    picture.ᜃ().ᜂ = ColorDecoder.ᜀ(blip.ᜄ());
                    // When this size is read, the type value 7 takes width and height from bytes 4
                    // and 8 of the payload. Other types use sprự, and any exception it throws is
                    // caught, so the sizes set earlier stay as they were.
                    if (!picture.ᜊ().ᜂ())
                    {
                        if (picture.ᜄ() == 7)
                        {
                            picture.ᜁ(BitConverter.ToInt32(blip.ᜄ(), 4));
                            picture.ᜀ(BitConverter.ToInt32(blip.ᜄ(), 8));
                        }
                        else
                        {
                            try
                            {
                                int[] size = sprự.ᜀ(picture.ᜄ() == 254, blip.ᜄ(), workbook.ᜏ());
                                picture.ᜁ(size[0]);
                                picture.ᜀ(size[1]);
                            }
                            catch
                            {
                            }
                        }
                    }
                }
            }
            else if (type == 61446)
            {
                // The 16-byte header of this record is read from the current buffer. Its second
                // value minus one gives the number of 8-byte pairs that follow, so a value of 3
                // reads 2 pairs.
                RowData group = builder.ᜄ();
                ColumnRange range = group.ᜃ();
                range.oln = BitConverter.ToInt32(pdf, index);
                int count = BitConverter.ToInt32(pdf, index + 4) - 1;
                range.ᜁ = BitConverter.ToInt32(pdf, index + 8);
                range.ᜂ = BitConverter.ToInt32(pdf, index + 12);
                index += 16;
                for (int k = 0; k < count; k++)
                {
                    CellRecord7 cluster = new CellRecord7();
                    group.ᜂ().Add(cluster);
                    if (index < payloadLength && index + 8 > payloadLength)
                    {
                        header = new byte[8];
                        int head = payloadLength - index;
                        Array.Copy(pdf, index, header, 0, head);
                        ᜀ(stream, continued);
                        index = start;
                        Array.Copy(pdf, index, header, head, 8 - head);
                        cluster.gyi = BitConverter.ToInt32(header, 0);
                        cluster.ᜁ = BitConverter.ToInt32(header, 4);
                        index += 8 - head;
                    }
                    else
                    {
                        if (index == payloadLength)
                        {
                            ᜀ(stream, continued);
                            index = start;
                        }
                        cluster.gyi = BitConverter.ToInt32(pdf, index);
                        cluster.ᜁ = BitConverter.ToInt32(pdf, index + 4);
                        index += 8;
                    }
                    // The group keeps the largest first value seen among the pairs, cut to 16 bits
                    // when stored.
                    if (cluster.gyi > group.ᜁ())
                    {
                        group.ᜀ((ushort)cluster.gyi);
                    }
                }
            }
            else
            {
                // Records of any other type are kept whole. The header is rebuilt from the parsed
                // fields (instance 2 and version 15 give the word 0x002F), and the body is copied
                // after it into one array.
                header = new byte[8 + length];
                Array.Copy(BitConverter.GetBytes((short)(instance << 4 | version)), 0, header, 0, 2);
                Array.Copy(BitConverter.GetBytes(type), 0, header, 2, 2);
                Array.Copy(BitConverter.GetBytes(length), 0, header, 4, 4);
                index = CopyChunk(stream, start, index, header, 8, length);
                builder.ᜀ().Add(header);
            }
        }
    }

    internal void ParseCells(RecordStream2 stream, CellReader reader)
    {
        ReadPayload(stream);
        int offset = 14;
        sprᩰ group = null;
        // Bytes 16 and 17 hold the type of the first record in little-endian order, so values 2
        // and 240 mean type 61442 (0xF002). In that case a new group is created using the instance
        // of the next header at 22 as its id.
        if (pdf[offset + 2] == 2 && pdf[offset + 3] == 240)
        {
            int drawingId = BitConverter.ToInt16(pdf, offset + 8) >> 4;
            group = new sprᩰ(workbook, archive, workbook.jvp(), reader, drawingId);
            reader.ᜀ(group);
            // Offset 30 holds two 32-bit values for the group. The code then moves to 46 and skips
            // the next record, its header and body, by the length stored at 50.
            offset += 16;
            group.ᜃ().ᜀ().ᜀ(BitConverter.ToInt32(pdf, offset));
            group.ᜃ().ᜀ().ᜁ(BitConverter.ToInt32(pdf, offset + 4));
            offset += 16;
            int skip = BitConverter.ToInt32(pdf, offset + 4);
            offset += 8 + skip;
        }
        if (group == null)
        {
            group = reader.kvi();
        }
        CellEntry5 entry = null;
        ushort nextId = 1;
        // All records are read from this one payload, and nothing here calls ᜀ for a further
        // buffer. Records of type 61450, 61451 and 61456 use the entry created by the latest 61444
        // record, so one of those must come first.
        while (offset < payloadLength)
        {
            ushort recordType = BitConverter.ToUInt16(pdf, offset + 2);
            // Only this record's 8-byte header is skipped, so the records inside it are read next
            // by this loop. Entries get ids 1, 2, 3 and so on in order.
            if (recordType == 61444)
            {
                entry = new CellEntry5(group);
                entry.SetTarget(null);
                entry.SetFlags(nextId++);
                group.ᜄ(entry);
                offset += 8;
            }
            else if (recordType == 61450)
            {
                entry.GetHost().ᜂ().ᜀ(BitConverter.ToUInt16(pdf, offset) >> 4);
                offset += 8;
                entry.GetHost().ᜂ().ᜁ(BitConverter.ToInt32(pdf, offset));
                entry.GetHost().ᜂ().ᜂ(BitConverter.ToInt32(pdf, offset + 4));
                offset += 8;
            }
            else if (recordType == 61451)
            {
                entry.GetHost().ᜋ().ᜃ();
                // The instance gives the property count. Fixed entries are 6 bytes each (a 16-bit
                // id and a 32-bit value), and variable data begins right after them; with a count
                // of 3, that is 18 bytes past the header.
                int count = BitConverter.ToInt16(pdf, offset) >> 4;
                offset += 8;
                int complexOffset = offset + count * 6;
                for (int k = 0; k < count; k++)
                {
                    ushort propertyId = BitConverter.ToUInt16(pdf, offset);
                    int value = BitConverter.ToInt32(pdf, offset + 2);
                    // Bit 15 of the id marks a property whose value is the byte length of a data
                    // block taken in turn from the variable area. A zero length stores nothing for
                    // that property.
                    if ((propertyId & 32768) == 0)
                    {
                        entry.GetHost().ᜋ().ᜀ(propertyId, LevelCode.ᜀ, (object)value);
                    }
                    else if (value != 0)
                    {
                        byte[] complex = new byte[value];
                        Array.Copy(pdf, complexOffset, complex, 0, value);
                        entry.GetHost().ᜋ().ᜀ(propertyId, LevelCode.ᜄ, (object)complex);
                        complexOffset += value;
                    }
                    offset += 6;
                }
                // The loop continues after the last variable block, or after the fixed entries
                // when there are none.
                offset = complexOffset;
            }
            else if (recordType == 61456)
            {
                offset += 8;
                entry.GetHost().ᜊ().ᜀ(DirectionKind.ᜀ);
                entry.GetHost().ᜊ().ᜇ(0);
                entry.GetHost().ᜊ().ᜂ(0);
                entry.GetHost().ᜊ().ᜁ(BitConverter.ToInt32(pdf, offset));
                entry.GetHost().ᜊ().ᜄ(BitConverter.ToInt32(pdf, offset + 4));
                offset += 8;
            }
            else
            {
                offset += 8 + BitConverter.ToInt32(pdf, offset + 4);
            }
        }
    }

    private int CopyChunk(RecordStream2 stream, int start, int offset, byte[] buffer, int bufferOffset, int count)
    {
        // Fast path: the whole run is in the current buffer, so the offset just moves past it.
        if (offset + count <= payloadLength)
        {
            Array.Copy(pdf, offset, buffer, bufferOffset, count);
            offset += count;
            return offset;
        }
        int end = count + bufferOffset;
        // Each pass copies what is left of the current buffer, calls ᜀ, and goes on from start.
        // For example, with payloadLength 100, offset 90, count 30 and start 14, it copies 10
        // bytes, then 20 from offset 14, and returns 34.
        while (end - bufferOffset > payloadLength - offset)
        {
            int part = payloadLength - offset;
            Array.Copy(pdf, offset, buffer, bufferOffset, part);
            bufferOffset += part;
            // start != 0 gives the same flag that ParseBlock passes as continued, because start is
            // 14 only in that case.
            ᜀ(stream, start != 0);
            offset = start;
        }
        int rest = end - bufferOffset;
        Array.Copy(pdf, offset, buffer, bufferOffset, rest);
        offset += rest;
        return offset;
    }

    private ColorRecord DecodeValue(byte[] data, int offset)
    {
        ColorRecord result = new ColorRecord(false);
        // The 16-bit value is divided by 32767, so 32767 gives 1.0 and 16384 gives about 0.5.
        double alpha = BitConverter.ToInt16(data, offset + 2) * 1d / 32767d;
        result.ᜁ(alpha);
        // The first byte selects how the 32-bit value at offset 4 is read. For any other selector
        // only the alpha is set.
        switch (data[offset])
        {
            case 0:
                result.ᜁ(true);
                break;
            case 1:
            {
                int index = BitConverter.ToInt32(data, offset + 4);
                // Index values below 64 go to channel ᜃ and higher values to channel ᜁ.
                if (index < 64)
                {
                    result.ᜀ(ColorChannel.ᜃ, index);
                }
                else
                {
                    result.ᜀ(ColorChannel.ᜁ, index);
                }
                break;
            }
            case 2:
            {
                // Bytes 4, 5 and 6 are combined high byte first, so 0x12, 0x34 and 0x56 give
                // 0x123456.
                int rgb = (data[offset + 4] << 16) + (data[offset + 5] << 8) + data[offset + 6];
                result.ᜀ(ColorChannel.ᜂ, rgb);
                break;
            }
            case 3:
                result.ᜀ(ColorChannel.ᜄ, BitConverter.ToInt32(data, offset + 4));
                break;
        }
        return result;
    }

    private void LoadEntries(RecordStream2 stream)
    {
        ReadPayload(stream);
        // A non-zero 16-bit value at offset 12 makes the method return without adding anything to
        // cellHandlers.
        int flag = BitConverter.ToUInt16(pdf, 12);
        if (flag != 0)
        {
            return;
        }
        int key = BitConverter.ToUInt16(pdf, 14);
        // The entry count at offset 18 is passed on, and ParseContainer moves position forward
        // from 20 as it reads.
        int count = BitConverter.ToUInt16(pdf, 18);
        int position = 20;
        EntryCollection entries = ParseContainer(pdf, ref position, count);
        cellHandlers.Add(key, entries);
    }
}

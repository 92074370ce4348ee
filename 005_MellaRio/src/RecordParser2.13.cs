/*
 * Parses records that each start with an 8-byte header from the byte buffer ahen, refilling it
 * through ahew whenever reading reaches the end mark ahel. ReadRecords walks the top-level records
 * and handles three cases. One record type is a container whose children become ObjectStream
 * entries with properties and a compressed payload. Another fills the factory's BlockTable, and
 * every other record is rebuilt with its header and kept as raw bytes. ReadEightBytes and
 * CopyAcrossBlocks are the only code that carries position across a refill, and after each refill
 * reading resumes at blockStart. ReadRecordBody and LoadEntry read only the buffer loaded by ahfa,
 * and ReadCellValue turns a small byte layout into a ColorValue.
 */
using System;
using System.IO;
using MellaRio.Core.Spreadsheet.Collections;

#region RecordParser2

internal partial class RecordParser2
{
    private void ReadRecords(RecordStream stream, ShapeAnchorFactory factory)
    {
        ahfa(stream);
        bool paged = factory.aqmm() == ReadMode.Paged;
        // In paged mode every buffer's first 14 bytes are passed over, both here and after each
        // refill inside ReadEightBytes and CopyAcrossBlocks.
        int blockStart = paged ? 14 : 0;
        int position = blockStart;
        // The running total comes from bytes 4..7 of the first header; each record then costs its
        // length plus 8, so a total of 100 is used up exactly by records of length 20 and 64.
        int remaining = BitConverter.ToInt32(ahen, position + 4);
        position += 8;

        short instance = 0;
        byte version = 0;
        ushort recordType = 0;
        int length = 0;
        int containerRemaining = 0;
        int shapesLeft = 0;
        bool readHeader = false;

        while (remaining > 0)
        {
            byte[] header = ReadEightBytes(stream, blockStart, paged, ref position);
            // The first ushort packs the version into its low 4 bits and the instance into the
            // upper 12; 0x0123 gives version 3 and instance 18.
            instance = (short)(BitConverter.ToUInt16(header, 0) >> 4);
            version = (byte)(header[0] & 15);
            recordType = BitConverter.ToUInt16(header, 2);
            length = BitConverter.ToInt32(header, 4);
            // The subtraction comes before the check so that a record longer than what is left is
            // rejected as well as a negative length.
            remaining -= length + 8;
            if (length < 0 || remaining < 0)
            {
                throw new IOException(RecordTableEnumerator.b("", 14));
            }

            // For this container, its length bounds the children and its instance is the number of
            // shape children that must come before any other child.
            if (recordType == 61441)
            {
                containerRemaining = length;
                shapesLeft = instance;
                readHeader = true;
                while (containerRemaining != 0)
                {
                    // readHeader is false only when the previous shape already read the next
                    // child's header, so reading it again would skip 8 bytes.
                    if (readHeader)
                    {
                        header = ReadEightBytes(stream, blockStart, paged, ref position);
                        instance = (short)(BitConverter.ToUInt16(header, 0) >> 4);
                        recordType = BitConverter.ToUInt16(header, 2);
                        length = BitConverter.ToInt32(header, 4);
                    }
                    // A child's body plus its own 8-byte header must fit in what remains of the
                    // container.
                    if (length < 0 || length > containerRemaining - 8)
                    {
                        throw new IOException(RecordTableEnumerator.b("", 14));
                    }

                    // Non-shape children are allowed only after all expected shapes; their bytes
                    // are read and dropped so position stays in step with the stream.
                    if (recordType != 61447)
                    {
                        if (shapesLeft > 0)
                        {
                            throw new IOException(RecordTableEnumerator.b("", 14));
                        }
                        containerRemaining -= 8 + length;
                        if (length != 0)
                        {
                            byte[] skipped = new byte[length];
                            position = CopyAcrossBlocks(stream, blockStart, position, skipped, 0, length);
                        }
                        continue;
                    }

                    shapesLeft--;
                    int offset = 0;
                    // Any length up to 38 is read as just the fixed 36-byte part; the length == 36
                    // branch below then reads what follows on its own.
                    if (length <= 38)
                    {
                        length = 36;
                    }
                    containerRemaining -= length + 8;
                    ObjectStream objectStream = new ObjectStream();
                    factory.aqmn().aong(objectStream);
                    objectStream.aqnd((byte)instance);
                    // Fixed layout: two bytes, a 16-byte block, a short at 18, a uint size at 20,
                    // an int at 24, then four bytes at 32..35, where byte 33 counts extra bytes to
                    // skip.
                    byte[] data = new byte[length];
                    position = CopyAcrossBlocks(stream, blockStart, position, data, 0, length);
                    ObjectProperties properties = objectStream.aqnf();
                    properties.adje = data[offset];
                    properties.adjf = data[offset + 1];

                    bool empty = true;
                    for (int index = 0; index < 16; index++)
                    {
                        if (data[offset + 2 + index] != 0)
                        {
                            empty = false;
                            break;
                        }
                    }

                    offset += 18;
                    properties.adjh = BitConverter.ToInt16(data, offset);
                    uint size = BitConverter.ToUInt32(data, offset + 2);
                    offset += 6;
                    properties.adji = BitConverter.ToInt32(data, offset);
                    offset += 8;
                    properties.adjj = data[offset];
                    byte extra = data[offset + 1];
                    properties.adjk = data[offset + 2];
                    properties.adjl = data[offset + 3];
                    offset += 4;
                    // offset now points at 36 plus the extra count, where a longer entry's
                    // embedded header starts.
                    offset += extra;

                    if (length == 36)
                    {
                        // With an all-zero 16-byte block or a size of 8 or less, nothing follows;
                        // the entry gets a zeroed 16-byte payload.
                        if (empty || size <= 8u)
                        {
                            objectStream.aqnf().adjg = new byte[16];
                            continue;
                        }
                        data = new byte[8];
                        position = CopyAcrossBlocks(stream, blockStart, position, data, 0, 8);
                        ushort nextType = BitConverter.ToUInt16(data, 2);
                        // If the next header is another shape child, it is kept for the next pass
                        // through readHeader = false, and that pass charges its length to
                        // containerRemaining.
                        if (nextType == 61447)
                        {
                            instance = (short)(BitConverter.ToUInt16(data, 0) >> 4);
                            recordType = nextType;
                            length = BitConverter.ToInt32(data, 4);
                            readHeader = false;
                            objectStream.aqnf().adjg = new byte[16];
                            continue;
                        }
                        // Otherwise data now holds only the embedded record's 8-byte header, which
                        // is parsed from offset 0 below.
                        offset = 0;
                        length = BitConverter.ToInt32(data, offset + 4);
                        containerRemaining -= length + 8;
                        if (length < 0 || containerRemaining < 0)
                        {
                            throw new IOException(RecordTableEnumerator.b("", 14));
                        }
                    }

                    readHeader = true;
                    FormatRecord2 format = objectStream.aqnh();
                    format.adjx((short)(BitConverter.ToUInt16(data, offset) >> 4));
                    format.adjw(BitConverter.ToUInt16(data, offset + 2));
                    length = BitConverter.ToInt32(data, offset + 4);
                    offset += 8;
                    // An 8-byte data holds just the header, so the body is fetched whole, and
                    // pending below comes out as 0.
                    if (data.Length == 8)
                    {
                        data = new byte[length];
                        position = CopyAcrossBlocks(stream, blockStart, position, data, 0, length);
                        offset = 0;
                    }

                    // pending is how much of the embedded body is still in the stream. An entry of
                    // length 60 with no extra bytes puts the header at 36..43, leaving 16 bytes;
                    // an embedded length of 100 then gives pending 84.
                    int pending = length - (data.Length - offset);
                    containerRemaining -= pending;
                    if (length < 0 || containerRemaining < 0)
                    {
                        throw new IOException(RecordTableEnumerator.b("", 14));
                    }
                    bool hasExtra = false;
                    // hasExtra holds only for kind 4 with adka() equal to 1347, kind 6 with 1761,
                    // or kind 7 with 1961, since each constant XOR 1 must be the value.
                    switch (objectStream.aqnn())
                    {
                        case 4:
                            hasExtra = (format.adka() ^ 1346) == 1;
                            break;
                        case 6:
                            hasExtra = (format.adka() ^ 1760) == 1;
                            break;
                        case 7:
                            hasExtra = (format.adka() ^ 1960) == 1;
                            break;
                    }

                    // With adkc() true, the layout is 16 skipped bytes, an optional 16, an int, a
                    // 16-byte group of four ints, two scaled ints, 12 skipped bytes and two flag
                    // bytes.
                    if (format.adkc())
                    {
                        offset += 16;
                        if (hasExtra)
                        {
                            format.adjw(new byte[16]);
                            Array.Copy(data, offset, format.adjw(), 0, 16);
                            offset += 16;
                        }
                        format.adjp = BitConverter.ToInt32(data, offset);
                        offset += 4;
                        // width is the int at offset+8 minus the int at offset; 100 and 1060 give
                        // 960.
                        int width = BitConverter.ToInt32(data, offset + 8) - BitConverter.ToInt32(data, offset);
                        offset += 16;
                        // Raw values are scaled by ahed.tfg() or tfh() over 914400, so a raw
                        // 914400 maps to that factor; the added 0.5 rounds before truncation.
                        objectStream.aqnb((int)(BitConverter.ToInt32(data, offset) * ahed.tfg() / 914400 + 0.5));
                        objectStream.aqnf((int)(BitConverter.ToInt32(data, offset + 4) * ahed.tfh() / 914400 + 0.5));
                        // The nonzero test keeps the division from failing; with aqnl() of 96, a
                        // width of 960 passes 960.
                        if (objectStream.aqnn() == 3 && objectStream.aqnl() != 0)
                        {
                            objectStream.aqnd(width * 96 / objectStream.aqnl());
                        }
                        offset += 12;
                        format.adjq = data[offset];
                        format.adjr = data[offset + 1];
                        offset += 2;
                    }
                    else
                    {
                        if (hasExtra)
                        {
                            format.adjw(new byte[16]);
                            Array.Copy(data, offset, format.adjw(), 0, 16);
                            offset += 16;
                        }
                        // The other layout is an optional 16 bytes, then 17 bytes of which only
                        // the last is kept.
                        format.adjv = data[offset + 16];
                        offset += 17;
                    }

                    // The payload is the rest of data followed by the pending stream bytes, which
                    // are read straight into the same array after the copied part.
                    int copied = data.Length - offset;
                    format.adjx(new byte[copied + pending]);
                    Array.Copy(data, offset, format.adjx(), 0, copied);
                    if (pending != 0)
                    {
                        position = CopyAcrossBlocks(stream, blockStart, position, format.adjx(), copied, pending);
                    }
                    objectStream.aqnf().adjg = Compressor.Compress(format.adjx());

                    // When adkc() is false, the size comes from the payload: kind 7 reads ints at
                    // 4 and 8, and other kinds use PathConverter. A failure there leaves the size
                    // as it was.
                    if (!objectStream.aqnh().adkc())
                    {
                        if (objectStream.aqnn() == 7)
                        {
                            objectStream.aqnb(BitConverter.ToInt32(format.adjx(), 4));
                            objectStream.aqnf(BitConverter.ToInt32(format.adjx(), 8));
                        }
                        else
                        {
                            try
                            {
                                int[] bounds = PathConverter.adtb(objectStream.aqnn() == 254, format.adjx(), ahed.tfg());
                                objectStream.aqnb(bounds[0]);
                                objectStream.aqnf(bounds[1]);
                            }
                            catch
                            {
                            }
                        }
                    }
                }
            }
            else if (recordType == 61446)
            {
                BlockTable table = factory.aqmp();
                BlockHeader blockHeader = table.Header;
                // These four header ints are read straight from ahen at position; the second,
                // minus one, is the entry count, so a stored 5 yields 4 entries.
                blockHeader.afpy = BitConverter.ToInt32(ahen, position);
                int entryCount = BitConverter.ToInt32(ahen, position + 4) - 1;
                blockHeader.afpz = BitConverter.ToInt32(ahen, position + 8);
                blockHeader.afqa = BitConverter.ToInt32(ahen, position + 12);
                position += 16;
                for (int entryIndex = 0; entryIndex < entryCount; entryIndex++)
                {
                    BlockEntry2 entry = new BlockEntry2();
                    table.Blocks.Add(entry);
                    byte[] entryBytes = ReadEightBytes(stream, blockStart, paged, ref position);
                    entry.luk = BitConverter.ToInt32(entryBytes, 0);
                    entry.lul = BitConverter.ToInt32(entryBytes, 4);
                    // BlockCounter ends as the largest luk seen, stored as a ushort.
                    if (entry.luk > table.BlockCounter)
                    {
                        table.BlockCounter = (ushort)entry.luk;
                    }
                }
            }
            else
            {
                // The header is rebuilt from the parsed fields in the input's layout, so instance
                // 18 with version 3 writes 0x0123 again ahead of the copied body.
                byte[] record = new byte[8 + length];
                Array.Copy(BitConverter.GetBytes((short)(instance << 4 | version)), 0, record, 0, 2);
                Array.Copy(BitConverter.GetBytes(recordType), 0, record, 2, 2);
                Array.Copy(BitConverter.GetBytes(length), 0, record, 4, 4);
                position = CopyAcrossBlocks(stream, blockStart, position, record, 8, length);
                factory.aqml().Add(record);
            }
        }
    }

    /// <summary>
    /// Handles three cases. A header that straddles ahel takes its head from the current buffer and
    /// its tail after a refill, so with ahel 4096 and position 4093 it takes 3 bytes, then 5 from
    /// blockStart. A position exactly at ahel refills first. Anything else is a direct copy.
    /// </summary>
    private byte[] ReadEightBytes(RecordStream stream, int blockStart, bool paged, ref int position)
    {
        byte[] result = new byte[8];
        if (position < ahel && position + 8 > ahel)
        {
            int available = ahel - position;
            Array.Copy(ahen, position, result, 0, available);
            ahew(stream, paged);
            Array.Copy(ahen, blockStart, result, available, 8 - available);
            position = blockStart + 8 - available;
            return result;
        }
        if (position == ahel)
        {
            ahew(stream, paged);
            position = blockStart;
        }
        Array.Copy(ahen, position, result, 0, 8);
        position += 8;
        return result;
    }

    internal void ReadRecordBody(RecordStream stream, CellFormat11 format)
    {
        ahfa(stream);
        // Reading starts past the first 14 bytes and never refills, so every record here must lie
        // inside the current buffer.
        int position = 14;
        ItemList2 items = null;
        // The optional leading record is recognised by type bytes 2 and 240; the count comes from
        // the instance field of the header 8 bytes further on.
        if (ahen[position + 2] == 2 && ahen[position + 3] == 240)
        {
            int count = BitConverter.ToInt16(ahen, position + 8) >> 4;
            items = new ItemList2(ahed, ahef, ahed.tfq(), format, count);
            format.wgx(items);
            position += 16;
            items.vza().ocs().wcm(BitConverter.ToInt32(ahen, position));
            items.vza().ocs().wck(BitConverter.ToInt32(ahen, position + 4));
            position += 16;
            int skip = BitConverter.ToInt32(ahen, position + 4);
            // The next record is skipped whole by its length field, so parsing resumes at the
            // following header.
            position += 8 + skip;
        }
        if (items == null)
        {
            items = format.wjb();
        }

        PictureShape shape = null;
        // Shape codes start at 1 and rise by one per shape record; the other record types update
        // the most recent shape, so a shape record must come first.
        ushort nextCode = 1;
        while (position < ahel)
        {
            ushort recordType = BitConverter.ToUInt16(ahen, position + 2);
            switch (recordType)
            {
                case 61444:
                    shape = new PictureShape(items);
                    ((DrawingShape)shape).Handler = null;
                    shape.Code = nextCode++;
                    items.vzb(shape);
                    position += 8;
                    break;
                case 61450:
                    shape.Commands.awyf().aomx((short)(BitConverter.ToUInt16(ahen, position) >> 4));
                    position += 8;
                    shape.Commands.awyf().aomv(BitConverter.ToInt32(ahen, position));
                    shape.Commands.awyf().aomz(BitConverter.ToInt32(ahen, position + 4));
                    position += 8;
                    break;
                case 61451:
                    shape.Commands.awxz().baoj();
                    int propertyCount = BitConverter.ToInt16(ahen, position) >> 4;
                    position += 8;
                    // The property table has propertyCount entries of 6 bytes each, an id and an
                    // int. Complex data follows the table in entry order, so 3 properties put the
                    // data 18 bytes after the table start.
                    int dataOffset = position + propertyCount * 6;
                    for (int index = 0; index < propertyCount; index++)
                    {
                        ushort propertyId = BitConverter.ToUInt16(ahen, position);
                        int value = BitConverter.ToInt32(ahen, position + 2);
                        // A clear top bit stores the int as a simple value; a set top bit makes
                        // the int the byte length of that property's complex data.
                        if ((propertyId & 32768) == 0)
                        {
                            shape.Commands.awxz().baok(propertyId, PropertyKind.Simple, value);
                        }
                        else if (value != 0)
                        {
                            // The length must fit between dataOffset and ahel, or the copy would
                            // run past the loaded data.
                            if (value < 0 || value > ahel - dataOffset)
                            {
                                throw new IOException(RecordTableEnumerator.b("", 14));
                            }
                            byte[] complexData = new byte[value];
                            Array.Copy(ahen, dataOffset, complexData, 0, value);
                            shape.Commands.awxz().baok(propertyId, PropertyKind.Complex, complexData);
                            dataOffset += value;
                        }
                        position += 6;
                    }
                    // Resuming at dataOffset passes over the table and all the complex data
                    // together.
                    position = dataOffset;
                    break;
                case 61456:
                    position += 8;
                    shape.Commands.awye().frn(CellKind7.None);
                    shape.Commands.awye().fry(0);
                    shape.Commands.awye().frn(0);
                    shape.Commands.awye().frp(BitConverter.ToInt32(ahen, position));
                    shape.Commands.awye().frz(BitConverter.ToInt32(ahen, position + 4));
                    position += 8;
                    break;
                default:
                    // Unrecognised records are skipped by their length; a negative length is
                    // rejected because it would move position backwards.
                    int recordLength = BitConverter.ToInt32(ahen, position + 4);
                    if (recordLength < 0)
                    {
                        throw new IOException(RecordTableEnumerator.b("", 14));
                    }
                    position += 8 + recordLength;
                    break;
            }
        }
    }

    /// <summary>
    /// Copies count bytes and returns the new position. When the copy crosses ahel, each pass takes
    /// what is left, refills, and restarts at blockStart, with paged mode taken as blockStart != 0.
    /// With ahel 4096, blockStart 14, position 4000 and count 300, it copies 96, refills, copies
    /// 204 and returns 218.
    /// </summary>
    private int CopyAcrossBlocks(RecordStream stream, int blockStart, int position, byte[] target, int targetOffset, int count)
    {
        if (position + count <= ahel)
        {
            Array.Copy(ahen, position, target, targetOffset, count);
            return position + count;
        }
        int end = count + targetOffset;
        while (end - targetOffset > ahel - position)
        {
            int available = ahel - position;
            Array.Copy(ahen, position, target, targetOffset, available);
            targetOffset += available;
            ahew(stream, blockStart != 0);
            position = blockStart;
        }
        int rest = end - targetOffset;
        Array.Copy(ahen, position, target, targetOffset, rest);
        return position + rest;
    }

    private ColorValue ReadCellValue(byte[] data, int offset)
    {
        ColorValue color = new ColorValue(false);
        // The signed short at offset+2 is divided by 32767, so 16384 gives about 0.5.
        double amount = BitConverter.ToInt16(data, offset + 2) * 1d / 32767d;
        color.Amount = amount;
        // The first byte picks the kind: 0 is transparent, 1 is an index, 2 is RGB and 3 is a
        // theme value. Any other byte leaves a ColorValue that carries only the amount.
        switch (data[offset])
        {
            case 0:
                color.Transparent = true;
                break;
            case 1:
                int index = BitConverter.ToInt32(data, offset + 4);
                // Indexes below 64 are palette entries; 64 and above are system colours.
                if (index < 64)
                {
                    color.SetKind(BorderLineStyle.Palette, index);
                }
                else
                {
                    color.SetKind(BorderLineStyle.SystemColor, index);
                }
                break;
            case 2:
                // Byte 4 is the high byte, so 0x12, 0x34, 0x56 give 0x123456.
                int rgb = (data[offset + 4] << 16) + (data[offset + 5] << 8) + data[offset + 6];
                color.SetKind(BorderLineStyle.Rgb, rgb);
                break;
            case 3:
                color.SetKind(BorderLineStyle.Theme, BitConverter.ToInt32(data, offset + 4));
                break;
        }
        return color;
    }

    private void LoadEntry(RecordStream stream)
    {
        ahfa(stream);
        int flags = BitConverter.ToUInt16(ahen, 12);
        // A nonzero ushort at 12 skips the record without touching entryTable.
        if (flags != 0)
        {
            return;
        }
        int key = BitConverter.ToUInt16(ahen, 14);
        int count = BitConverter.ToUInt16(ahen, 18);
        int offset = 20;
        // ReadChartData starts at byte 20 and reads count entries, which are then stored under the
        // key from bytes 14..15.
        EntryCollection entries = ReadChartData(ahen, ref offset, count);
        entryTable.Add(key, entries);
    }
}

#endregion

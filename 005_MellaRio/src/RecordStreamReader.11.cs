/*
 * Turns binary records into row ranges, cell cursors, viewport settings and bounds entries. Most
 * readers call agfm(reader) first and then read fields at fixed offsets from the byte buffer agez,
 * using agex as its length limit. ReadRows stores each new range's row index in ageu, and
 * ReadTable later looks ranges up through that same table. After a peek with reader.badb,
 * reader.bada(-2) is called whenever the peeked record type is not handled by that method.
 */
using System;
using Color = System.Drawing.Color;

/// <summary>
/// This class reads all xls file records
/// </summary>
internal partial class RecordStreamReader
{
    /// <summary>
    /// The byte at offset picks the kind. Kinds 1 and 3 store an Int32 from offset+4. Kind 2 builds
    /// an ARGB colour from agez at offset+4 to offset+7, with offset+7 as the alpha. Kind 4 returns
    /// without reading anything more.
    /// </summary>
    private ColorValue DecodeValue(byte[] data, int offset)
    {
        ColorValue item = new ColorValue(false);

        ValueKind4 contentType = ValueKind4.Empty;

        byte type = data[offset];

        switch (type)
        {
            case 0:
                contentType = ValueKind4.Empty;
                break;
            case 1:
                contentType = ValueKind4.Formula;
                item.gzt(contentType, BitConverter.ToInt32(data, offset + 4));
                break;
            case 2:
                contentType = ValueKind4.Color;
                item.gzt(ValueKind4.Color, Color.FromArgb((int)agez[offset + 7], (int)agez[offset + 4], (int)agez[offset + 5], (int)agez[offset + 6]).ToArgb());
                break;
            case 3:
                contentType = ValueKind4.TextFormula;
                item.gzt(contentType, BitConverter.ToInt32(data, offset + 4));
                break;
            case 4:
                return item;
        }
        // Every kind except 4, including 0 and unknown kinds, ends by storing a Double from
        // offset+8, so these values span 16 bytes.
        item.gzu(BitConverter.ToDouble(data, offset + 8));
        return item;
    }

    /// <summary>
    /// Returns the offset just past what was consumed. Kinds 2 and 3 take a tag plus two bytes,
    /// kinds 1, 4, 5 and 7 go on to a payload, and an unknown kind returns offset unchanged.
    /// </summary>
    private int EmitRecord(int offset, CellData output)
    {
        switch (agez[offset])
        {
            case 1:
                output.jzh(ReaderToken.Space);
                return EmitPayload(offset + 1, output);
            case 2:
                output.jzh(ReaderToken.Enter);
                return offset + 3;
            case 3:
                output.jzh(ReaderToken.RightMargin);
                return offset + 3;
            case 4:
                output.jzh(ReaderToken.GeneralSpec);
                return EmitPayload(offset + 1, output);
            case 5:
                output.jzh(ReaderToken.FontItalic);
                return EmitPayload(offset + 1, output);
            case 7:
                output.jzh(ReaderToken.Bold);
                return EmitPayload(offset + 1, output);
        }
        return offset;
    }

    /// <summary>
    /// A nonzero UInt16 length emits length+2 bytes, prefix included. For example, length 5 copies
    /// 7 bytes and returns offset+7, but returns agex if that would run past it. A zero length
    /// means a Double follows the prefix, and the result is offset+10.
    /// </summary>
    private int EmitPayload(int offset, CellData output)
    {
        int length = BitConverter.ToUInt16(agez, offset);
        if (length != 0)
        {
            if (length + 2 > (int)agex - offset)
                return (int)agex;
            byte[] specValue = new byte[length + 2];
            System.Array.Copy(agez, offset, specValue, 0, specValue.Length);
            output.jzh(specValue);
            return offset + specValue.Length;
        }
        else
        {
            output.jzh(BitConverter.ToDouble(agez, offset + 2));
            return offset + 10;
        }
    }

    private void ReadTable(RecordReader4 reader)
    {
        // Offset 16 holds the same key that ReadRows stored in ageu; a key not seen there drops
        // the record.
        agfm(reader);
        int key = BitConverter.ToUInt16(agez, 16);
        if (ageu[key] == null)
            return;
        key = (int)ageu[key];
        CellRange2 range = ager.lkt().aodb(key);

        // When byte 12 is set, only a following record of type 2170 supplies cell data for a new
        // cursor.
        if (agez[12] != 0)
        {
            agew = reader.badb(agey);
            if (agew == 2170)
            {
                CellCursor cursor = new CellCursor(range);
                ReadCellRecord(reader, cursor);
                range.azvu(cursor);
            }
            else
            {
                reader.bada(-2);
            }
            return;
        }

        int position = 18;
        int index = BitConverter.ToUInt16(agez, position);
        // The index must be below range.azwa(), or the record is ignored.
        if (index < 0 || index >= range.azwa())
            return;

        position += 2;
        CellCursor entry = range.azvv(index);
        entry.wzt = ByteText.xoh(agez[position]);
        position++;
        int field = agez[position];
        position++;
        entry.xap((int)BitConverter.ToUInt16(agez, position));
        // Keeps the sheet's lhu count above every xau seen. For example, xau 9 with lhu 5 raises
        // it to 10.
        if (entry.xau() > range.azvs.lhu())
        {
            range.azvs.lhv(entry.xau() + 1);
        }

        position += 2;
        // If bit 0 of the flag byte at 24 is clear, nothing more is read; bit 1 becomes the
        // entry's boolean.
        if ((agez[position] & 1) == 0)
            return;
        entry.xap((agez[position] & 2) != 0);
        // A zero byte at 25 means no payload. Otherwise the payload at 26 goes into entry.xax().
        if (agez[position + 1] == 0)
        {
            position += 2;
        }
        else
        {
            position += 2;
            position = EmitPayload(position, entry.xax());
        }
        ReadRecordField(entry, field, position, false, 0);
    }

    /// <summary>
    /// Consumes consecutive records: type 432 starts a new range, 433 appends a cursor to the
    /// current one, and any other type ends the loop.
    /// </summary>
    private void ReadRows(RecordReader4 reader)
    {
        agfm(reader);
        RowList rows = ager.lkt();
        CellRange2 range = null;
        int index = rows.aodc();
        range = rows.aodb(index);
        range.azvu(agez, (int)agex);
        // The key is the UInt16 at offset 2 shifted right once, so 0x0A maps to 5.
        ageu[BitConverter.ToUInt16(agez, 2) >> 1] = index;

        while (true)
        {
            agew = reader.badb(agey);
            ushort recordType = agew;
            if (recordType == 432)
            {
                agfm(reader);
                index = rows.aodc();
                range = rows.aodb(index);
                range.azvu(agez, (int)agex);
                ageu[BitConverter.ToUInt16(agez, 2) >> 1] = index;
            }
            else if (recordType == 433)
            {
                agfm(reader);
                if (range == null)
                {
                    range = rows.aodb(rows.Count - 1);
                }
                CellCursor cursor = new CellCursor(range);
                cursor.xap(agez, (int)agex);
                // The cursor takes the sheet's current lhu count, then the count is incremented,
                // so each appended cursor gets the next number.
                cursor.xap(range.azvs.lhu());
                SheetModel sheet = range.azvs;
                sheet.lhv(sheet.lhu() + 1);
                cursor.xap(true);
                range.azvu(cursor);
            }
            else
            {
                break;
            }
        }
        reader.bada(-2);
    }

    private void ReadViewport(RecordReader4 reader)
    {
        // UInt16 fields are read from offsets 2, 0, 4 and 6 in that order, then a byte from offset
        // 8.
        agfm(reader);
        ViewportSettings viewport = ager.lhm();
        viewport.lqb((int)BitConverter.ToUInt16(agez, 2));
        viewport.lqc((int)BitConverter.ToUInt16(agez, 0));
        viewport.lpz((int)BitConverter.ToUInt16(agez, 4));
        viewport.lqa((int)BitConverter.ToUInt16(agez, 6));
        viewport.lpv(agez[8]);
    }

    private void ReadEntries(RecordReader4 reader)
    {
        agfm(reader);
        ushort count = BitConverter.ToUInt16(agez, 0);
        ChangeNotifier notifier = ageq.Recorder();
        // Entries are 8 bytes starting at offset 2. The agex check stops short records: with agex
        // 20, i=0 and 1 run and i=2 stops, since 24 is not below 20.
        for (int i = 0; i < count && 8 * i + 8 < (int)agex; i++)
        {
            Bounds2 item = default(Bounds2);
            item.adff = BitConverter.ToUInt16(agez, 8 * i + 2);
            item.adfg = BitConverter.ToUInt16(agez, 8 * i + 4);
            item.adfh = agez[8 * i + 6];
            item.adfi = agez[8 * i + 8];
            notifier.lqi(item);
        }
    }

    private void ReadDocument(RecordReader4 reader)
    {
        // ager, ageq and aget are set before reading because the other readers use them. The index
        // comes from pendingByHandle via reader.bade(), falling back to i.
        for (int i = 0; i < agep.Count; i++)
        {
            agep.stw().aeqe();
            object sheetIndex = pendingByHandle[(int)reader.bade()];
            if (sheetIndex == null)
            {
                ager = agep.stx(i);
            }
            else
            {
                ager = agep.stx((int)sheetIndex);
            }

            ageq = ager.lhr();
            aget = ageq.afqt();

            if (ager.lhx() != ContextState.Embedded)
            {
                ReadRecords(reader);
            }
            else
            {
                // For an embedded context, a Workbook4 is attached and record 2057 is handled
                // through agfi. After bada(-2), a ChangeApplier is run on the book.
                Workbook4 book = new Workbook4(ager);
                ager.lix().allq(book);
                this.agfi((ushort)2057, reader);
                reader.bada(-2);
                ChangeApplier applier = new ChangeApplier(this, reader, agep, ager);
                applier.afoq(book);
            }
        }
    }
}

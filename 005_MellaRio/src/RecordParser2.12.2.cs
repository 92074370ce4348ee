/*
 * Decodes binary record payloads from a record stream into workbook structures: colors, row and
 * cell entries with numeric or formula arguments, sheet bounds, cell ranges and a per-sheet
 * dispatch. Most methods read the shared pdf buffer that ReadPayload fills, with payloadLength as
 * its limit. ProcessEntries fills indexMap, and LoadTable later uses it to find rows.
 * ResolveRecords sets archive, container and cursor before any sheet is parsed.
 */
using System;
using System.Drawing;

internal partial class RecordParser2
{
    private ColorRecord ParseValue(byte[] data, int offset)
    {
        ColorRecord record = new ColorRecord(false);
        ColorChannel channel;
        // The type byte at offset picks the channel. Type 4 returns without reading a tint. Any
        // other unlisted type sets no value but still reads the tint double at offset+8.
        switch (data[offset])
        {
            case 1:
                channel = ColorChannel.Indexed;
                record.SetValue(channel, BitConverter.ToInt32(data, offset + 4));
                break;
            case 2:
            {
                channel = ColorChannel.Rgb;
                // FromArgb takes alpha from byte offset+7 and red, green and blue from offset+4 to
                // offset+6. ToArgb packs them into one int.
                Color color = Color.FromArgb(pdf[offset + 7], pdf[offset + 4], pdf[offset + 5], pdf[offset + 6]);
                record.SetValue(channel, color.ToArgb());
                break;
            }
            case 3:
                channel = ColorChannel.Theme;
                record.SetValue(channel, BitConverter.ToInt32(data, offset + 4));
                break;
            case 4:
                return record;
        }

        record.SetTint(BitConverter.ToDouble(data, offset + 8));
        return record;
    }

    private int ReadInstruction(int offset, CellItem item)
    {
        // Returns the offset after the instruction. Kinds 2 and 3 carry no argument and take 3
        // bytes. Code 6 and unknown codes return offset unchanged and leave the item's kind as it
        // was.
        switch (pdf[offset])
        {
            case 1:
                item.SetKind(ElementKind.Number);
                return ReadArgument(offset + 1, item);
            case 2:
                item.SetKind(ElementKind.Lowest);
                return offset + 3;
            case 3:
                item.SetKind(ElementKind.Highest);
                return offset + 3;
            case 4:
                item.SetKind(ElementKind.Percent);
                return ReadArgument(offset + 1, item);
            case 5:
                item.SetKind(ElementKind.Percentile);
                return ReadArgument(offset + 1, item);
            case 6:
                return offset;
            case 7:
                item.SetKind(ElementKind.Formula);
                return ReadArgument(offset + 1, item);
            default:
                return offset;
        }
    }

    private int ReadArgument(int offset, CellItem item)
    {
        // A nonzero leading ushort is a formula length. The copy keeps the 2-byte prefix and is
        // clipped to the bytes left in the payload. For example, length 5 at offset 20 with
        // payloadLength 100 copies 7 bytes and returns 27.
        if (BitConverter.ToUInt16(pdf, offset) != 0)
        {
            int length = Math.Min(BitConverter.ToUInt16(pdf, offset) + 2, Math.Max(0, payloadLength - offset));
            byte[] array = new byte[length];
            Array.Copy(pdf, offset, array, 0, array.Length);
            item.SetFormula(array);
            return offset + array.Length;
        }

        // A zero length means an 8-byte double follows the prefix, so the argument spans 10 bytes.
        item.SetNumber(BitConverter.ToDouble(pdf, offset + 2));
        return offset + 10;
    }

    private void LoadTable(RecordStream2 stream)
    {
        ReadPayload(stream);
        int num = BitConverter.ToUInt16(pdf, 16);
        // The row key at byte 16 must have been mapped by ProcessEntries; otherwise the record is
        // ignored.
        if (indexMap[num] == null)
        {
            return;
        }

        num = (int)indexMap[num];
        Row2 row = archive.GetRows().GetRow(num);
        if (pdf[12] != 0)
        {
            recordId = stream.ReadRecordId(headerBuffer);
            if (recordId == 2170)
            {
                CellEntry newEntry = new CellEntry(row);
                ReadCellEntry(stream, newEntry);
                row.AddCell(newEntry);
            }
            else
            {
                // Steps back over the record id just read, so the caller reads that record itself.
                stream.Skip(-2);
            }

            return;
        }

        int position = 18;
        int column = BitConverter.ToUInt16(pdf, position);
        if (column >= row.GetCellCount())
        {
            return;
        }

        position += 2;
        CellEntry entry = row.GetCell(column);
        entry.Error = ErrorConverter.FromCode(pdf[position]);
        position++;
        int count = pdf[position];
        position++;
        entry.SetIndex(BitConverter.ToUInt16(pdf, position));
        // When the stored index is greater than the owner's next index, the next index moves to
        // one past it.
        if (entry.GetIndex() > row.Owner.GetNextIndex())
        {
            row.Owner.SetNextIndex(entry.GetIndex() + 1);
        }

        position += 2;
        // Flag bit 1 must be set for anything further to be read. Bit 2 is the enabled flag, and a
        // nonzero byte after the flags means an argument follows.
        if ((pdf[position] & 1) == 0)
        {
            return;
        }

        entry.SetEnabled((pdf[position] & 2) != 0);
        if (pdf[position + 1] == 0)
        {
            position += 2;
        }
        else
        {
            position += 2;
            position = ReadArgument(position, entry.GetItem());
        }

        ReadEntryItems(entry, count, position, false, 0);
    }

    private void ProcessEntries(RecordStream2 stream)
    {
        RowList rows = archive.GetRows();
        Row2 row = null;
        // Starting at 432 makes the first payload read as a row record.
        ushort num = 432;
        while (true)
        {
            if (num == 432)
            {
                ReadPayload(stream);
                int index = rows.AddRow();
                row = rows.GetRow(index);
                row.Load(pdf, payloadLength);
                // The ushort at byte 2, shifted right by one, becomes the key that LoadTable looks
                // up.
                indexMap[BitConverter.ToUInt16(pdf, 2) >> 1] = index;
            }
            else if (num == 433)
            {
                ReadPayload(stream);
                if (row == null)
                {
                    // A cell record that arrives before any row record in this call attaches to
                    // the last existing row.
                    row = rows.GetRow(rows.Count - 1);
                }

                CellEntry entry = new CellEntry(row);
                entry.Load(pdf, payloadLength);
                // Each cell takes the owner's next sequential index, and the counter then
                // advances.
                entry.SetIndex(row.Owner.GetNextIndex());
                SheetContext3 owner = row.Owner;
                owner.SetNextIndex(owner.GetNextIndex() + 1);
                entry.SetEnabled(true);
                row.AddCell(entry);
            }
            else
            {
                break;
            }

            recordId = stream.ReadRecordId(headerBuffer);
            num = recordId;
        }

        // The loop stops at the first id other than 432 or 433. Seeking back 2 bytes lets the
        // caller read that record.
        stream.Seek(-2);
    }

    private void ReadHeader3(RecordStream2 stream)
    {
        ReadPayload(stream);
        HeaderInfo headerInfo = archive.GetHeaderInfo();
        headerInfo.SetLastRow(BitConverter.ToUInt16(pdf, 2));
        headerInfo.SetFirstRow(BitConverter.ToUInt16(pdf, 0));
        headerInfo.SetFirstColumn(BitConverter.ToUInt16(pdf, 4));
        headerInfo.SetLastColumn(BitConverter.ToUInt16(pdf, 6));
        headerInfo.SetFlags(pdf[8]);
    }

    private void ReadItems(RecordStream2 stream)
    {
        ReadPayload(stream);
        ushort num = BitConverter.ToUInt16(pdf, 0);
        RangeList ranges = container.GetRanges();
        int num2 = 0;
        // Each range takes 8 bytes starting at byte 2. The bound stops at the count or before a
        // truncated range. For example, payloadLength 26 allows i = 0, 1, 2 (ends 10, 18, 26),
        // giving three ranges.
        while (num2 < num && 8 * num2 + 10 <= payloadLength)
        {
            CellRange item = default(CellRange);
            item.FirstRow = BitConverter.ToUInt16(pdf, 8 * num2 + 2);
            item.LastRow = BitConverter.ToUInt16(pdf, 8 * num2 + 4);
            item.FirstColumn = pdf[8 * num2 + 6];
            item.LastColumn = pdf[8 * num2 + 8];
            ranges.Add(item);
            num2++;
        }
    }

    private void ResolveRecords(RecordStream2 stream)
    {
        for (int num = 0; num < workbook.Count; num++)
        {
            workbook.GetProgress().Advance();
            // A sheet mapped to the current stream position wins; otherwise the loop index chooses
            // the sheet.
            object mapped = idMap[(int)stream.GetPosition()];
            if (mapped == null)
            {
                archive = workbook.GetSheet(num);
            }
            else
            {
                archive = workbook.GetSheet((int)mapped);
            }

            container = archive.GetContainer();
            cursor = container.GetRowBlocks();
            if (archive.GetSheetType() != SheetType.Chart)
            {
                ParseRecords(stream);
            }
            else
            {
                WorkbookContext2 context = new WorkbookContext2(archive);
                archive.GetContexts().Register(context);
                ReadUntilRecord(2057, stream);
                // Rewinds over the 2057 id so that SheetRecordReader2 starts at that record.
                stream.Seek(-2);
                new SheetRecordReader2(this, stream, workbook, archive).ParseSheet(context);
            }
        }
    }
}

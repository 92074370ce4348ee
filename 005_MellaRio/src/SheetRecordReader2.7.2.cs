/*
 * Reads binary chart records from a stream into series, text, anchor, margin and legend-entry
 * objects. Most readers first call ReadRecord to fill the shared recordData and recordLength
 * fields, then read little-endian fields at fixed byte offsets. ParseRecords drives a series: it
 * reads the series body, then loops over record type codes and dispatches to the other readers. A
 * level counter tracks nesting, and the closing record that brings it back to zero ends the loop.
 * ApplyEntryFormat runs a similar loop for one legend entry, and ReadEntryList either links a
 * series to an earlier block in the shared columnList or stores its record as a pending block
 * there.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetRecordReader2
{
    /// <summary>
    /// Replaces the runs with a new list and adds one CellRange2 per 4-byte entry, each run
    /// starting where the previous one ended; for example, end values 5 then 12 give runs (0, 5)
    /// and (5, 7).
    /// </summary>
    private void ReadRangeList(ChartTextRecord text)
    {
        ReadRecord();
        text.SetRuns(new ArrayList());
        int start = 0;
        int end = 0;
        int offset = 2;
        // With recordLength 14, offsets 2 and 6 pass and 10 fails, so two runs are read; the font
        // index comes from offset+2 and the run end from offset+4.
        while (offset < recordLength - 4)
        {
            start = end;
            end = BitConverter.ToUInt16(recordData, offset + 4);
            CellRange2 range = new CellRange2(start, end - start, formatTable, true);
            range.GetFormat().SetFont(formatTable.GetFont(BitConverter.ToUInt16(recordData, offset + 2)));
            text.GetRuns().Add(range);
            offset += 4;
        }
    }

    /// <summary>
    /// ReadRecord runs before the null check, so the record is still consumed when there is no row
    /// to fill.
    /// </summary>
    private void ReadTextBody(RowRecord row)
    {
        ReadRecord();
        if (row == null)
        {
            return;
        }
        // HasText is set before the length check, so a zero-length string still marks text as
        // present but leaves Text unchanged.
        row.HasText = true;
        row.TextOptions = recordData[12];
        int length = BitConverter.ToUInt16(recordData, 14);
        if (length == 0)
        {
            return;
        }
        // A nonzero byte 16 means the string is UTF-16, so length characters take 2*length bytes
        // from byte 17; otherwise length single bytes are decoded as ASCII.
        if (recordData[16] != 0)
        {
            row.Text = Encoding.Unicode.GetString(recordData, 17, 2 * length);
        }
        else
        {
            row.Text = Encoding.ASCII.GetString(recordData, 17, length);
        }
    }

    /// <summary>
    /// Copies the kind byte and the two 16-bit indices at bytes 2 and 4; unlike ReadTextBody, it
    /// has no null check on row.
    /// </summary>
    private void ReadFontHeader(RowRecord row)
    {
        ReadRecord();
        row.Kind = recordData[0];
        row.FirstIndex = BitConverter.ToUInt16(recordData, 2);
        row.SecondIndex = BitConverter.ToUInt16(recordData, 4);
    }

    private void ReadRecordBody(ChartTextRecord text)
    {
        ReadRecord();
        // A clear bit 0 in byte 2 means enabled; only when that bit is set is the 16-bit index at
        // byte 4 read.
        text.IsEnabled = (recordData[2] & 1) == 0;
        if (!text.IsEnabled)
        {
            int formatIndex = BitConverter.ToUInt16(recordData, 4);
            string format = ReadStringAt(formatIndex);
            // The looked-up string is applied only when non-empty, while the index itself is
            // always stored.
            if (!string.IsNullOrEmpty(format))
            {
                text.Text(format);
            }
            text.Index(formatIndex);
        }
        // Data also takes the two length bytes at offset 6, so Data[0..1] hold the length;
        // formulaLength 10 copies 12 bytes starting at offset 6.
        int formulaLength = BitConverter.ToUInt16(recordData, 6);
        if (formulaLength == 0)
        {
            return;
        }
        text.Data = new byte[formulaLength + 2];
        Array.Copy(recordData, 6, text.Data, 0, text.Data.Length);
    }

    private void ReadAnchorPosition(AnchorRecord anchor)
    {
        ReadRecord();
        // Byte 2 equal to 2 marks the anchor automatic, and then no position is computed.
        anchor.SetAutomatic(recordData[2] == 2);
        if (anchor.IsAutomatic())
        {
            return;
        }
        // The stored coordinate is a fraction of 4000, scaled by ChartLeft or ChartTop and
        // converted to points by 72 over DPI, minus the 32-bit value at byte 12 or 16; for
        // example, X 2000, ChartLeft 800, DPI 96 and offset 10 give 2000/4000*800*72/96 - 10 =
        // 290.
        if (!Context.GetSettings().IsCompatibilityMode())
        {
            anchor.SetLeft((int)(anchor.GetX() / 4000f * ChartLeft * 72f / formatTable.GetDpiX() - BitConverter.ToInt32(recordData, 12)));
            anchor.SetTop((int)(anchor.GetY() / 4000f * ChartTop * 72f / formatTable.GetDpiY() - BitConverter.ToInt32(recordData, 16)));
        }
        else
        {
            anchor.SetLeft((int)(anchor.GetOffsetX() * ChartLeft * 72f / (formatTable.GetDpiX() * 4000) - BitConverter.ToInt32(recordData, 12)));
            anchor.SetTop((int)(anchor.GetOffsetY() * ChartTop * 72f / (formatTable.GetDpiX() * 4000) - BitConverter.ToInt32(recordData, 16)));
        }
    }

    private void ReadMargins(BaseRecord3 record, bool read)
    {
        // When read is false, ReadRecord is not called and 22 bytes are skipped, so recordData
        // keeps the previous record; the four margins are signed 16-bit values at bytes 4, 8, 12
        // and 16.
        if (read)
        {
            ReadRecord();
            record.SetLeftMargin(BitConverter.ToInt16(recordData, 4));
            record.SetTopMargin(BitConverter.ToInt16(recordData, 8));
            record.SetRightMargin(BitConverter.ToInt16(recordData, 12));
            record.SetBottomMargin(BitConverter.ToInt16(recordData, 16));
            return;
        }
        reader.Skip(22);
    }

    private void ReadCellAttributes(ChartTextRecord text)
    {
        ReadRecord();
        // Bounds are four 32-bit values at bytes 8 to 20; byte 24 is the low byte of the flags
        // word and also carries the 0x80, 0x01 and 0x02 bits tested below.
        BoundsRecord bounds = text.Node();
        bounds.X = BitConverter.ToInt32(recordData, 8);
        bounds.Y = BitConverter.ToInt32(recordData, 12);
        bounds.Width = BitConverter.ToInt32(recordData, 16);
        bounds.Height = BitConverter.ToInt32(recordData, 20);
        text.flags = BitConverter.ToUInt16(recordData, 24);

        bool autoBackground = (recordData[24] & 0x80) != 0;
        if (autoBackground)
        {
            text.SetBackgroundMode(MarkerShape.Automatic);
        }
        else
        {
            // Values of byte 2 other than 1 or 2 leave the background mode unchanged.
            switch (recordData[2])
            {
                case 1:
                    text.SetBackgroundMode(MarkerShape.Transparent);
                    break;
                case 2:
                    text.SetBackgroundMode(MarkerShape.Opaque);
                    break;
            }
        }

        // The 16-bit value at byte 30: 255 is passed through, 254 marks a header with no rotation,
        // 0 to 90 are used as is, and above 90 maps to 90 - rotation, so 135 becomes -45.
        ushort rotation = BitConverter.ToUInt16(recordData, 30);
        if (rotation == 255)
        {
            text.ApplyRotation(255);
        }
        else if (rotation == 254)
        {
            text.IsHeader = true;
        }
        else if (rotation <= 90)
        {
            text.ApplyRotation(rotation);
        }
        else
        {
            text.ApplyRotation(90 - rotation);
        }

        // Codes not listed, for example 5 or 6, leave the alignment unchanged; the same holds for
        // the vertical switch.
        switch (recordData[0])
        {
            case 1:
                text.SetHorizontalAlignment(FillStyle.Left);
                break;
            case 2:
                text.SetHorizontalAlignment(FillStyle.Center);
                break;
            case 3:
                text.SetHorizontalAlignment(FillStyle.Right);
                break;
            case 4:
                text.SetHorizontalAlignment(FillStyle.Justify);
                break;
            case 7:
                text.SetHorizontalAlignment(FillStyle.Distributed);
                break;
        }

        switch (recordData[1])
        {
            case 1:
                text.SetVerticalAlignment(FillStyle.Top);
                break;
            case 2:
                text.SetVerticalAlignment(FillStyle.Center);
                break;
            case 3:
                text.SetVerticalAlignment(FillStyle.Bottom);
                break;
            case 4:
                text.SetVerticalAlignment(FillStyle.Justify);
                break;
            case 7:
                text.SetVerticalAlignment(FillStyle.Distributed);
                break;
        }

        // Bit 0x40 is tested first, so if both bits are set the reading order is LeftToRight.
        if ((recordData[29] & 0x40) != 0)
        {
            text.SetFormat(ReadingOrder.LeftToRight);
        }
        else if ((recordData[29] & 0x80) != 0)
        {
            text.SetFormat(ReadingOrder.RightToLeft);
        }

        // Only the low nibble of byte 28 selects the placement; code 10 also marks the text
        // hidden, and codes 0 or 11 to 15 change nothing.
        switch (recordData[28] & 0x0F)
        {
            case 1:
                text.Mode(BorderKind2.OutsideEnd);
                break;
            case 2:
                text.Mode(BorderKind2.InsideEnd);
                break;
            case 3:
                text.Mode(BorderKind2.Center);
                break;
            case 4:
                text.Mode(BorderKind2.InsideBase);
                break;
            case 5:
                text.Mode(BorderKind2.Above);
                break;
            case 6:
                text.Mode(BorderKind2.Below);
                break;
            case 7:
                text.Mode(BorderKind2.Left);
                break;
            case 8:
                text.Mode(BorderKind2.Right);
                break;
            case 9:
                text.Mode(BorderKind2.BestFit);
                break;
            case 10:
                text.IsHidden = true;
                text.Mode(BorderKind2.Moved);
                break;
        }

        // Bit 0x01 of byte 24 gives an empty color; otherwise the color comes from the index at
        // byte 26.
        if ((recordData[24] & 0x01) != 0)
        {
            text.Color(Color.Empty);
        }
        else
        {
            text.Color(ReadColorIndexed(recordData, 26));
        }
        text.IsRoot = (recordData[24] & 0x02) != 0;
    }

    private void ParseRecords(CellRecord4 series)
    {
        // level starts at 0, so the loop returns only on a closing record that brings level back
        // to 0; the stream must hold an opening record first.
        ReadRecordBody(series);
        int level = 0;
        while (true)
        {
            recordType = reader.ReadUInt16(buffer);
            ushort type = recordType;
            switch (type)
            {
                // Types 10 and 574 abort the series with an IOException instead of being skipped.
                case 10:
                case 574:
                    throw new IOException(RecordTableEnumerator.GetString("", 14));
                case 4102:
                    ReadDataFormat(series);
                    break;
                case 4109:
                    // The text goes to TitleText when the series already has a title, otherwise
                    // into its value.
                    string seriesText = ReadSeriesText();
                    if (series.GetTitle() != null)
                    {
                        series.TitleText = seriesText;
                    }
                    else
                    {
                        series.SetValue(seriesText);
                    }
                    break;
                case 4147:
                    level++;
                    WriteTwoBytes();
                    break;
                case 4148:
                    EndBlock();
                    level--;
                    if (level == 0)
                    {
                        return;
                    }
                    break;
                case 4163:
                    // Uses the last index of columnList, which is the block most recently added,
                    // for example by the 4165 case.
                    ApplyEntryFormat(columnList.Count - 1);
                    break;
                case 4165:
                    // The block appended here has flag 0, the only kind ReadEntryList accepts as a
                    // parent.
                    ReadRangeList(series);
                    Context.GetSeriesCollection().Register(series);
                    columnList.Add(new PayloadBlock(series, 0));
                    break;
                case 4170:
                    ReadEntryList(series);
                    break;
                case 4177:
                    ReadCellAttributes(series);
                    break;
                default:
                    // Unknown types are skipped by reading their 16-bit length and advancing past
                    // the body.
                    recordLength = reader.ReadUInt16(buffer);
                    reader.Skip(recordLength);
                    break;
            }
        }
    }

    private void ApplyEntryFormat(int index)
    {
        ReadRecord();
        // The entry index 65535 is replaced by the block index passed in, so the entry and the
        // block share that position.
        int entryIndex = BitConverter.ToUInt16(recordData, 0);
        if (entryIndex == 65535)
        {
            entryIndex = index;
        }
        BlockOwner owner = Context.GetChart().GetLegend().GetEntry(entryIndex);
        PayloadBlock block = (PayloadBlock)columnList[index];
        block.Owner = owner;
        // With the deleted bit set, the method returns without reading the nested records, so they
        // fall back to the caller's loop.
        if ((recordData[2] & 1) != 0)
        {
            owner.SetDeleted(true);
            return;
        }

        // A new text object collects attributes from the nested records and is written to the
        // owner only when nesting returns to zero.
        ChartTextRecord text = new ChartTextRecord(formatTable, Context);
        int level = 0;
        while (true)
        {
            recordType = reader.ReadUInt16(buffer);
            ushort type = recordType;
            switch (type)
            {
                case 10:
                case 574:
                    throw new IOException(RecordTableEnumerator.GetString("", 8));
                case 4133:
                    ReadCellAttributes(text, false);
                    break;
                case 4147:
                    level++;
                    WriteTwoBytes();
                    break;
                case 4148:
                    EndBlock();
                    level--;
                    if (level == 0)
                    {
                        text.WriteState(owner);
                        return;
                    }
                    break;
                default:
                    recordLength = reader.ReadUInt16(buffer);
                    reader.Skip(recordLength);
                    break;
            }
        }
    }

    private void ReadEntryList(CellRecord4 series)
    {
        ReadRecord();
        // The stored index is one-based, so 3 refers to columnList[2].
        int parentIndex = BitConverter.ToUInt16(recordData, 0) - 1;
        PayloadBlock block = null;
        if (parentIndex < columnList.Count)
        {
            block = (PayloadBlock)columnList[parentIndex];
            // Only blocks with flag 0 may be parents; pending blocks with flag 1 or 2 raise
            // FormulaException.
            if (block.Flags != 0)
            {
                throw new FormulaException(ErrorCode2.InvalidData, RecordTableEnumerator.GetString("", 18));
            }
            CellRecord4 parent = (CellRecord4)block.Value;
            // Reads the next type code ahead: 4171 reads a trendline and increments depth, 4187
            // reads an error bar.
            recordType = reader.ReadUInt16(buffer);
            ushort nextType = recordType;
            if (nextType == 4171)
            {
                ReadTrendline(parent, series, null);
                depth++;
                return;
            }
            if (nextType == 4187)
            {
                ReadErrorBar(parent, series, null);
                return;
            }
            // Skip(-2) steps back over the type code just read, so the caller's loop reads that
            // record again.
            reader.Skip(-2);
            return;
        }

        recordType = reader.ReadUInt16(buffer);
        ushort pendingType = recordType;
        // The raw record is kept in a block with flag 1 for 4171 or 2 for 4187, with Offset
        // holding parentIndex, and appended to columnList.
        if (pendingType == 4171)
        {
            block = new PayloadBlock(series, 1);
            ReadRecord();
            block.Buffer = recordData;
            block.Offset = parentIndex;
            columnList.Add(block);
            return;
        }
        if (pendingType == 4187)
        {
            block = new PayloadBlock(series, 2);
            ReadRecord();
            block.Buffer = recordData;
            block.Offset = parentIndex;
            columnList.Add(block);
            return;
        }
        reader.Skip(-2);
    }
}

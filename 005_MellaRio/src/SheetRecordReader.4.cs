/*
 * Decodes a stream of typed binary records into cell, format and drawing objects. Each reader
 * reads a two-byte record type into the shared field agms, then either handles it, skips its body
 * by a length prefix, or seeks back two bytes so the caller sees the same type again.
 * ParseCellNode and ReadCellRecord track begin (4147) and end (4148) records with a depth counter
 * and stop when it returns to zero, calling the smaller readers on the way. ParseRecord works the
 * same way but handles its records inside 2129 wrapper records and ends on 4164. Most leaf readers
 * call LoadChunk first and then read fixed byte offsets of recordData.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;

internal partial class SheetRecordReader
{
    /// <summary>
    /// Builds a BinaryRecord from a run of records and returns when that run ends, either at a type
    /// it does not handle or at the end record that closes the outermost begin record. When called
    /// with agms set to 2154, as ParseCellNode does, the skip branch runs, so a null cell never
    /// reaches ApplyFlags.
    /// </summary>
    private BinaryRecord ParseRecord(CellData cell, bool isExtension)
    {
        // The type just read decides whether the current record is decoded as flags for the cell
        // or only skipped by its length prefix.
        if (agms == 2135)
        {
            ApplyFlags(cell);
        }
        else
        {
            recordLength = recordStream.bbkt(recordBuffer);
            recordStream.bbkr(recordLength);
        }

        int wrapperLength = 0;
        BinaryRecord record = new BinaryRecord(styleTable, agmo);
        record.adyn(isExtension);
        // Nesting level of 4147 begin and 4164 end records seen inside the wrappers.
        int depth = 0;

        while (true)
        {
            agms = recordStream.bbkt(recordBuffer);
            ushort recordType = agms;
            switch (recordType)
            {
                // Leaves the switch so the body is read as a wrapper that holds an inner record
                // type.
                case 2129:
                    break;
                case 2130:
                case 2131:
                case 2132:
                case 2133:
                    recordLength = recordStream.bbkt(recordBuffer);
                    recordStream.bbkr(recordLength);
                    continue;
                case 2155:
                    ReadFlagBits(record.adyn());
                    continue;
                default:
                    // Seeks back over the type just read, leaving the stream at that record for
                    // the caller.
                    recordStream.bbkr(-2);
                    return record;
            }

            // Reads the wrapper length and skips the next 4 bytes, so 6 bytes of the wrapper body
            // are used up once the inner type is read, which is why the skips below use
            // wrapperLength - 6.
            wrapperLength = recordStream.bbkt(recordBuffer);
            recordStream.bbkr(4);
            agms = recordStream.bbkt(recordBuffer);
            ushort innerType = agms;
            switch (innerType)
            {
                // These inner types abort parsing with an IOException instead of being skipped.
                case 10:
                case 574:
                    throw new IOException("");
                case 4103:
                    ParseBorderRecord(record.rkd());
                    break;
                case 4106:
                    ApplyFormat(record.rkf());
                    break;
                case 4109:
                    record.adxk(ReadString());
                    break;
                case 4133:
                    WriteCellFormat(record);
                    break;
                case 4134:
                    record.rkj(ReadRecordCount());
                    record.adyg = FindNameById(record.rki());
                    // Skips whatever part of the wrapper body lies beyond recordLength + 8 bytes,
                    // so the next loop pass starts at a record type.
                    if (recordLength + 8 < wrapperLength)
                    {
                        recordStream.bbkr(wrapperLength - 8 - recordLength);
                    }
                    break;
                case 4135:
                    WritePageOffsets(record.adyq());
                    // Entries whose hcu is 4 and whose adym() is false are also kept in agnc,
                    // which is created on first use.
                    if (record.adyq().hcu == 4 && !record.adym())
                    {
                        if (agnc == null)
                        {
                            agnc = new ArrayList();
                        }
                        agnc.Add(record.adyq());
                    }
                    break;
                case 4146:
                    ParseSheetOptions(record);
                    break;
                case 4147:
                    recordStream.bbkr(wrapperLength - 6);
                    depth++;
                    break;
                case 4164:
                    recordStream.bbkr(wrapperLength - 6);
                    depth--;
                    // A depth of zero means the end record matches the first begin record, which
                    // finishes the BinaryRecord.
                    if (depth == 0)
                    {
                        return record;
                    }
                    break;
                case 4175:
                    WriteWindowState(record, true);
                    break;
                case 4177:
                    WriteCellLock(record);
                    break;
                case 4198:
                    ReadNameList(record.rkf());
                    break;
                default:
                    // Unknown inner types are skipped by the wrapper length, less the 6 bytes
                    // already read.
                    recordStream.bbkr(wrapperLength - 6);
                    break;
            }
        }
    }

    /// <summary>
    /// Loads the current record as one chunk, peeks at the next type, and hands the chunk list to
    /// the format's oqz() object.
    /// </summary>
    private void ReadNameList(CellFormat7 format)
    {
        ArrayList chunks = new ArrayList();
        LoadChunk();
        chunks.Add(recordData);
        agms = recordStream.bbkt(recordBuffer);
        // For a 2129 wrapper, skips 6 bytes and reads the inner type into agms, then seeks back
        // the 10 bytes read in total (2 + 6 + 2), so the stream is back where it was before the
        // peek.
        if (agms == 2129)
        {
            recordStream.bbkr(6);
            agms = recordStream.bbkt(recordBuffer);
            recordStream.bbkr(-10);
        }
        format.oqz().bbeg(format.oqz().bbeg(chunks), false);
    }

    /// <summary>
    /// Adds one entry to the list from oqz().bbel(); if that list is null the chunk is still loaded
    /// but nothing is added.
    /// </summary>
    private void ReadCellValue(CellFormat7 format)
    {
        LoadChunk();
        FormulaInfo stops = format.oqz().bbel();
        if (stops == null)
        {
            return;
        }

        FlagsRecord3 stop = new FlagsRecord3();
        // Byte 0 picks the fill type: 2 is Rgb, 3 is Theme, and any other value is Indexed.
        switch (recordData[0])
        {
            case 2:
                stop.hcl(FillType3.Rgb);
                break;
            case 3:
                stop.hcl(FillType3.Theme);
                break;
            default:
                stop.hcl(FillType3.Indexed);
                break;
        }

        // Bytes 2–3 go into hcj and bytes 4–5 into hcl; only the Theme type also reads an 8-byte
        // double starting at byte 6.
        stop.hcj = BitConverter.ToUInt16(recordData, 2);
        stop.hcl(BitConverter.ToUInt16(recordData, 4));
        if (stop.hcm() == FillType3.Theme)
        {
            stop.hcl(BitConverter.ToDouble(recordData, 6));
        }
        stops.aghj(stop);
    }

    /// <summary>
    /// Collects the current record and each directly following record of type 4198 or 60 as chunks,
    /// then hands them to oqz() in one call.
    /// </summary>
    private void ReadStringArray(CellFormat7 format)
    {
        ArrayList chunks = new ArrayList();
        do
        {
            LoadChunk();
            chunks.Add(recordData);
            agms = recordStream.bbkt(recordBuffer);
        }
        while (agms == 4198 || agms == 60);

        // The loop stops only after reading a type that does not match, so this seek back leaves
        // that record unread.
        recordStream.bbkr(-2);
        format.oqz().bbeg(format.oqz().bbeg(chunks), false);
    }

    /// <summary>
    /// Reads the cell flags from the current record: bit 1 of byte 14 sets tyh, and byte 4 chooses
    /// the pane kind.
    /// </summary>
    private void ApplyFlags(CellData cell)
    {
        LoadChunk();
        cell.tyh((recordData[14] & 2) != 0);
        // Byte 4 values other than 1, 2, 5, 8 and 9 leave the cell's pane kind unchanged.
        switch (recordData[4])
        {
            case 1:
                cell.txi(PaneKind.OutsideEnd);
                break;
            case 2:
                cell.txi(PaneKind.InsideEnd);
                break;
            case 5:
                cell.txi(PaneKind.Above);
                break;
            case 8:
                cell.txi(PaneKind.Right);
                break;
            case 9:
                cell.txi(PaneKind.BestFit);
                break;
        }
    }

    /// <summary>
    /// The chunk is always consumed, but when txh() is nonzero the cell is not changed.
    /// </summary>
    private void ReadFlagsBlock(CellData cell)
    {
        LoadChunk();
        if (cell.txh() != 0)
        {
            return;
        }

        cell.tyo().akrv(BitConverter.ToUInt16(recordData, 4));
        // Bit 0 of byte 8 is applied only when txo() is 1.
        if (cell.txo() == 1)
        {
            cell.tyr((recordData[8] & 1) != 0);
        }
    }

    /// <summary>
    /// Sets alignment, line style, attribute kind, rotation and value kind from fixed offsets, then
    /// returns the color stored at byte 4. When bit 0 of byte 24 is set, isAutomatic is true and
    /// Color.Empty is returned instead.
    /// </summary>
    private Color ReadColor(CellData cell, out bool isAutomatic)
    {
        LoadChunk();
        switch (recordData[0])
        {
            case 0:
                cell.txi(Alignment.Near);
                break;
            case 1:
                cell.txi(Alignment.Center);
                break;
            case 2:
                cell.txi(Alignment.Far);
                break;
            // For bytes 0, 1 and 2, values above 3 leave the matching cell property unchanged.
            case 3:
                cell.txi(Alignment.Justify);
                break;
        }

        switch (recordData[1])
        {
            case 0:
                cell.txr(Alignment.Near);
                break;
            case 1:
                cell.txr(Alignment.Center);
                break;
            case 2:
                cell.txr(Alignment.Far);
                break;
            case 3:
                cell.txr(Alignment.Justify);
                break;
        }

        switch (recordData[2])
        {
            case 0:
                cell.txi(LineStyle4.None);
                break;
            case 1:
                cell.txi(LineStyle4.Dash);
                break;
            case 2:
                cell.txi(LineStyle4.Solid);
                break;
            case 3:
                cell.txi(LineStyle4.Dot);
                break;
        }

        // Bit 1 of byte 24 sets the kind to Auto; otherwise byte 3 selects Custom (1) or Manual
        // (2), and any other value leaves the kind unchanged.
        if ((recordData[24] & 2) == 0)
        {
            switch (recordData[3])
            {
                case 1:
                    cell.tyo().akrq(AttributeKind.Custom);
                    break;
                case 2:
                    cell.tyo().akrq(AttributeKind.Manual);
                    break;
            }
        }
        else
        {
            cell.tyo().akrq(AttributeKind.Auto);
        }

        // Rotation at byte 28 is read only when bit 5 of byte 24 is clear.
        if ((recordData[24] & 32) == 0)
        {
            byte rotation = recordData[28];
            // Values from 0 to 90, and 255, are stored as they are; any other value is stored as
            // 90 - rotation, so 135 becomes -45.
            if (rotation <= 90 || rotation == 255)
            {
                cell.tyo().akrn(rotation);
            }
            else
            {
                cell.tyo().akrn(90 - rotation);
            }
        }

        // Bit 6 of byte 25 wins over bit 7 when both are set.
        if ((recordData[25] & 64) != 0)
        {
            cell.tyo().akrq(ValueKind2.Primary);
        }
        else if ((recordData[25] & 128) != 0)
        {
            cell.tyo().akrq(ValueKind2.Secondary);
        }

        isAutomatic = (recordData[24] & 1) != 0;
        if (isAutomatic)
        {
            return Color.Empty;
        }
        return ReadColor(recordData, 4);
    }

    /// <summary>
    /// The style index in bytes 0–1 is stored as a name when FindStyleName finds one; when the name
    /// is null or empty the number itself is stored.
    /// </summary>
    private void ReadTextValue(CellData cell)
    {
        LoadChunk();
        AttributeBag attributes = cell.tyo();
        attributes.akrq(false);
        int styleIndex = BitConverter.ToUInt16(recordData, 0);
        string styleName = FindStyleName(styleIndex);
        if (string.IsNullOrEmpty(styleName))
        {
            attributes.akrq(styleIndex);
            return;
        }
        attributes.akrq(styleName);
    }

    /// <summary>
    /// Finds the drawing by the index at bytes 18–19, sets its flags, and then handles the records
    /// nested under it until the outer end record comes, where Parse(drawing) finishes it.
    /// </summary>
    private void ParseCellNode(bool readOnly)
    {
        LoadChunk();
        int index = BitConverter.ToUInt16(recordData, 18);
        DrawingObject drawing = agmo.rpd().mju(index);
        drawing.IsReadOnly(readOnly);
        drawing.IsDirty((recordData[16] & 1) != 0);
        int depth = 0;

        while (true)
        {
            agms = recordStream.bbkt(recordBuffer);
            ushort recordType = agms;
            switch (recordType)
            {
                case 10:
                case 574:
                    throw new IOException("");
                // The nested record is built with no cell and kept in currentDrawing.
                case 2154:
                    currentDrawing = ParseRecord(null, true);
                    break;
                case 4102:
                    ParseRecordBody(drawing);
                    break;
                case 4117:
                    WriteCellValue();
                    break;
                case 4119:
                    WriteRangeRecord(drawing);
                    break;
                case 4120:
                    WriteAlignmentRecord(drawing);
                    break;
                case 4121:
                    WriteDimensionRecord(drawing);
                    break;
                case 4122:
                    WriteBoolState(drawing);
                    break;
                case 4123:
                    WriteIntegerRecord(drawing);
                    break;
                case 4124:
                    ReadFormulaRecord(drawing);
                    break;
                case 4130:
                    SkipPadding(drawing);
                    break;
                case 4132:
                    agoh();
                    break;
                case 4147:
                    depth++;
                    WriteRecordTrailer();
                    break;
                case 4148:
                    WriteRecordFooter();
                    depth--;
                    // When depth returns to zero the nested records are complete, so the drawing
                    // is finalized and control goes back to the caller after that end record.
                    if (depth == 0)
                    {
                        Parse(drawing);
                        return;
                    }
                    break;
                case 4154:
                    WriteCellRecord(drawing);
                    break;
                case 4157:
                    ReadCellRecord(drawing);
                    break;
                case 4158:
                    WriteExtendedFlags(drawing);
                    break;
                case 4159:
                    WriteStyleFlags(drawing);
                    break;
                case 4160:
                    WriteCompactFlags(drawing);
                    break;
                case 4193:
                    WriteDoubleRecord(drawing);
                    break;
                // The raw bytes of this record are kept on the drawing, and auto scale is turned
                // off.
                case 4199:
                    LoadChunk();
                    drawing.aksl = recordData;
                    drawing.IsAutoScale(false);
                    break;
                // Unhandled types are skipped by their length prefix.
                default:
                    recordLength = recordStream.bbkt(recordBuffer);
                    recordStream.bbkr(recordLength);
                    break;
            }
        }
    }

    /// <summary>
    /// Makes the drawing visible and fills its border and format from the nested records. A 4157
    /// record directly after a closed block starts another block, which writes to the same border
    /// object.
    /// </summary>
    private void ReadCellRecord(DrawingObject drawing)
    {
        LoadChunk();
        drawing.SetVisibleSilently(true);
        CellBorderInfo border = drawing.FormatStyle();
        int depth = 0;

        while (true)
        {
            agms = recordStream.bbkt(recordBuffer);
            ushort recordType = agms;
            switch (recordType)
            {
                case 10:
                case 574:
                    throw new IOException("");
                case 4103:
                    ParseBorderRecord(border.abch());
                    break;
                case 4106:
                    ApplyFormat(border.abck());
                    break;
                case 4147:
                    depth++;
                    WriteRecordTrailer();
                    break;
                case 4148:
                    WriteRecordFooter();
                    depth--;
                    // After the outer block closes, the next type is peeked; anything other than
                    // 4157 is put back and ends the method.
                    if (depth == 0)
                    {
                        agms = recordStream.bbkt(recordBuffer);
                        if (agms != 4157)
                        {
                            recordStream.bbkr(-2);
                            return;
                        }
                        // Reads the repeated 4157 record; depth stays zero until the next begin
                        // record.
                        LoadChunk();
                    }
                    break;
                case 4198:
                    ReadStringArray(border.abck());
                    break;
                default:
                    recordLength = recordStream.bbkt(recordBuffer);
                    recordStream.bbkr(recordLength);
                    break;
            }
        }
    }
}

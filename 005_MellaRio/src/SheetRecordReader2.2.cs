/*
 * Reads cell, text-object, extension and chart-series data from a record stream (agnm) into sheet
 * and chart objects. Single-record readers call ReadNextRecord and then decode fields from fixed
 * byte offsets of the buffer agno. The looping readers peek a record type with agnm.bblo and
 * handle the types they know. Other types are skipped by reading a length into agnp and moving
 * agnm forward by it with bblm. ReadExtensionRecords and ReadFontBasisRecords finish with bblm(-2)
 * after peeking a type they do not handle. FillSeriesValues turns sparse, indexed points into
 * dense value lists and attaches them to the series or record held at the same slot of agny.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;

internal partial class SheetRecordReader2
{
    /// <summary>
    /// For each non-empty slot, the points are sorted and the gaps in their osv indexes are padded.
    /// Example: points at osv 1 and 4 with values a and b give [a, f, f, b], where f is 0d, or ""
    /// when the gap mode is Blank. For CellRecord3 targets, target values 1, 2 and 3 pick one of
    /// three reference slots; any other value leaves the record untouched.
    /// </summary>
    private void FillSeriesValues(ArrayList[] seriesPoints, byte target)
    {
        for (int index = 0; index < seriesPoints.Length; index++)
        {
            // Null or empty slots are skipped before agny is read, so their agny entries are never
            // cast.
            if (seriesPoints[index] == null || seriesPoints[index].Count == 0)
            {
                continue;
            }

            CellFormat4 format = (CellFormat4)agny[index];
            CellRange6 range = CellRangeParser.apju(agnr, agns);
            PrintOrientation gapMode = PrintOrientation.Zero;
            int lastIndex = 0;
            // The gap loop below only pads forward from lastIndex, so it depends on the order this
            // sort produces.
            seriesPoints[index].Sort(new RecordComparer());
            ArrayList values = new ArrayList();

            // One point with both osy and osx false switches the whole series to blank ("")
            // padding; otherwise gaps are padded with zeros.
            for (int i = 0; i < seriesPoints[index].Count; i++)
            {
                CellRecord12 candidate = (CellRecord12)seriesPoints[index][i];
                if (!candidate.osy && !candidate.osx)
                {
                    gapMode = PrintOrientation.Blank;
                    break;
                }
            }

            for (int n = 0; n < seriesPoints[index].Count; n++)
            {
                CellRecord12 point = (CellRecord12)seriesPoints[index][n];
                // lastIndex starts at 0, so a first point at osv 1 adds no padding and a first
                // point at osv 3 adds two fillers. A repeated or lower osv adds none.
                if (point.osv - lastIndex != 1)
                {
                    while (lastIndex < point.osv - 1)
                    {
                        if (gapMode != PrintOrientation.Blank)
                        {
                            values.Add(0d);
                        }
                        else
                        {
                            values.Add("");
                        }
                        lastIndex++;
                    }
                }
                values.Add(point.osw);
                lastIndex = point.osv;
            }

            // The range receives the same list and gap mode. It is only installed on a target that
            // has no reference yet.
            range.__n5feceb66ffc86f38d952786c(values);
            range.__n5feceb66ffc86f38d952786c(gapMode);

            // arfa picks the cast of arez: 0 casts it to CellRecord3 and 2 to ChartSeries3. Any
            // other value leaves the filled range unattached.
            if (format.arfa == 0)
            {
                CellRecord3 record = (CellRecord3)format.arez;
                switch (target)
                {
                    case 1:
                        // An existing reference receives the new values; otherwise the prepared
                        // range is installed as the reference.
                        if (record.aukh() != null)
                        {
                            record.aukh().__n5feceb66ffc86f38d952786c(values);
                        }
                        else
                        {
                            record.aukg(range);
                        }
                        break;
                    case 2:
                        if (record.aukj() != null)
                        {
                            record.aukj().__n5feceb66ffc86f38d952786c(values);
                        }
                        else
                        {
                            record.aujk(range);
                        }
                        break;
                    case 3:
                        if (record.aukm() != null)
                        {
                            record.aukm().__n5feceb66ffc86f38d952786c(values);
                        }
                        else
                        {
                            record.auju(range);
                        }
                        break;
                }
            }
            else if (format.arfa == 2)
            {
                ChartSeries3 series = (ChartSeries3)format.arez;
                // arfb chooses between the category reference (true) and the value reference
                // (false).
                if (!format.arfb)
                {
                    if (series.ValueReference() != null)
                    {
                        series.ValueReference().__n5feceb66ffc86f38d952786c(values);
                    }
                    else
                    {
                        series.ValueReference(range);
                    }
                }
                else
                {
                    if (series.CategoryReference() != null)
                    {
                        series.CategoryReference().__n5feceb66ffc86f38d952786c(values);
                    }
                    else
                    {
                        series.CategoryReference(range);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Row is at offset 0, column at 2, and an 8-byte double at 6; bytes 4 and 5 are not read.
    /// </summary>
    private double ReadNumberCell(out ushort row, out ushort column)
    {
        ReadNextRecord();
        row = BitConverter.ToUInt16(agno, 0);
        column = BitConverter.ToUInt16(agno, 2);
        return BitConverter.ToDouble(agno, 6);
    }

    /// <summary>
    /// Row and column use the same offsets as number cells; the byte at offset 6 selects the
    /// returned string.
    /// </summary>
    private string ReadErrorCell(out ushort row, out ushort column)
    {
        ReadNextRecord();
        row = BitConverter.ToUInt16(agno, 0);
        column = BitConverter.ToUInt16(agno, 2);
        byte errorCode = agno[6];
        switch (errorCode)
        {
            case 0:
                return "";
            case 7:
                return "";
            case 15:
                return "";
            case 23:
                return "";
            case 29:
                return "";
            case 36:
                return "";
            case 42:
                return "";
            default:
                return "";
        }
    }

    /// <summary>
    /// The 16-bit character count is at offset 6, a flag byte at 8, and the text starts at 9. With
    /// count 3 and a nonzero flag, bytes 9 to 14 are read as UTF-16; with a zero flag, bytes 9 to
    /// 11 are read as ASCII.
    /// </summary>
    private string ReadLabelCell(out ushort row, out ushort column)
    {
        ReadNextRecord();
        row = BitConverter.ToUInt16(agno, 0);
        column = BitConverter.ToUInt16(agno, 2);
        int length = BitConverter.ToUInt16(agno, 6);
        if (length == 0)
        {
            return "";
        }
        if (agno[8] != 0)
        {
            return Encoding.Unicode.GetString(agno, 9, 2 * length);
        }
        return Encoding.ASCII.GetString(agno, 9, length);
    }

    /// <summary>
    /// After the flags are read, records are consumed until the nesting opened by type 4147 returns
    /// to zero at a 4148, and then the style is applied to the block. Types 4133 and 4146 feed the
    /// block, other types are skipped by their length, and types 10 and 574 raise an IOException.
    /// </summary>
    private void ReadTextObject()
    {
        activeSheet.rqr(true);
        ReadTextFlags();
        int depth = 0;
        // The style is captured before the loop, so the one present at the start is the one
        // applied when the object closes.
        BorderStyle4 style = activeSheet.rql();
        CellBlock block = new CellBlock(agnr, activeSheet);
        while (true)
        {
            agnn = agnm.bblo(agnl);
            ushort recordType = agnn;
            if (recordType > 574)
            {
                if (recordType == 4133)
                {
                    WriteCellRecord(block, false);
                    continue;
                }
                switch (recordType)
                {
                    case 4146:
                        ReadCellRecord(block);
                        continue;
                    case 4147:
                        depth++;
                        ResetModeTwo();
                        continue;
                    case 4148:
                        ClearModeTwo();
                        depth--;
                        if (depth == 0)
                        {
                            if (block != null)
                            {
                                block.adzi(style);
                            }
                            return;
                        }
                        continue;
                }
            }
            else if (recordType == 10 || recordType == 574)
            {
                throw new IOException("eFileCorrupted");
            }
            // This reads the length of an unhandled record and advances past its payload.
            agnp = agnm.bblo(agnl);
            agnm.bblm(agnp);
        }
    }

    /// <summary>
    /// Bits 0 to 3 of the first payload byte set four separate flags on the sheet's rql object.
    /// </summary>
    private void ReadTextFlags()
    {
        ReadNextRecord();
        activeSheet.rql().xxi((agno[0] & 1) != 0);
        activeSheet.rql().xxg((agno[0] & 2) != 0);
        activeSheet.rql().xxj((agno[0] & 4) != 0);
        activeSheet.rql().xxh((agno[0] & 8) != 0);
    }

    /// <summary>
    /// Collects the current record and each directly following record of type 2129, 2132 or 2133,
    /// adding the agno buffer of each to a new list stored in rms. bblm(-2) then moves back two
    /// bytes after the first type that does not match.
    /// </summary>
    private void ReadExtensionRecords()
    {
        ReadRecordFrom(agnn);
        ArrayList records = new ArrayList();
        activeSheet.rms = records;
        records.Add(agno);
        while (true)
        {
            agnn = agnm.bblo(agnl);
            ushort recordType = agnn;
            if (recordType != 2129 && recordType != 2132 && recordType != 2133)
            {
                break;
            }
            ReadRecordFrom(agnn);
            records.Add(agno);
        }
        agnm.bblm(-2);
    }

    /// <summary>
    /// Before the loop, bblm(-2) moves back two bytes. For type 2129 the reader takes the length,
    /// skips 4 bytes and peeks an inner type. Type 4192 then adds an entry to agnv; any other inner
    /// type skips length - 6 bytes, where 6 covers the 4 skipped bytes plus the 2-byte inner type.
    /// Types 2130 to 2133 are skipped whole, and any other type moves back two bytes and ends the
    /// loop.
    /// </summary>
    private void ReadFontBasisRecords()
    {
        agnm.bblm(-2);
        int length = 0;
        while (true)
        {
            agnn = agnm.bblo(agnl);
            ushort recordType = agnn;
            switch (recordType)
            {
                case 2129:
                    length = agnm.bblo(agnl);
                    agnm.bblm(4);
                    agnn = agnm.bblo(agnl);
                    ushort innerType = agnn;
                    if (innerType == 10 || innerType == 574)
                    {
                        throw new IOException("Workbook Global table[AddGlobalEndRecords] not found.");
                    }
                    if (innerType == 4192)
                    {
                        ReadFontBasis(agnv);
                    }
                    else
                    {
                        agnm.bblm(length - 6);
                    }
                    break;
                case 2130:
                case 2131:
                case 2132:
                case 2133:
                    agnp = agnm.bblo(agnl);
                    agnm.bblm(agnp);
                    break;
                default:
                    agnm.bblm(-2);
                    return;
            }
        }
    }

    /// <summary>
    /// Five 16-bit fields at offsets 0, 2, 4, 6 and 8 fill a new CellEntry tied to activeSheet,
    /// which is appended to entries.
    /// </summary>
    private void ReadFontBasis(ArrayList entries)
    {
        ReadNextRecord();
        CellEntry entry = new CellEntry(activeSheet, 0, false);
        entry.aeeb = BitConverter.ToUInt16(agno, 0);
        entry.aeec = BitConverter.ToUInt16(agno, 2);
        entry.aeef = BitConverter.ToUInt16(agno, 4);
        entry.aeed = BitConverter.ToUInt16(agno, 6);
        entry.aeee = BitConverter.ToUInt16(agno, 8);
        entries.Add(entry);
    }

    private int ReadOptionalIndex()
    {
        ReadNextRecord();
        int result = BitConverter.ToUInt16(agno, 0);
        // 65535 is mapped to 0, so callers cannot tell a stored 0 from this value.
        if (result == 65535)
        {
            result = 0;
        }
        return result;
    }
}

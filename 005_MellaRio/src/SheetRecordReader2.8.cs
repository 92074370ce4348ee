/*
 * Reads one nested block of binary records and turns it into the formatting state of a chart
 * series, a single data point or a CellData object. ReadRecord picks the target from the first
 * record, then loops over record ids and hands each one to a helper. Each helper calls
 * ReadNextRecord and decodes fixed offsets of agno into a NodeState, AttributeRecord,
 * BorderOptions or CellRecord3. The block ends when the counter kept by ids 4147 and 4148 returns
 * to zero. The other helpers decode records of the same kind (line, sheet flags, format and string
 * records) with the same agno offset reads.
 */
using System;
using System.IO;
using System.Text;

internal partial class SheetRecordReader2
{
    private void ReadRecord(object A_0)
    {
        ReadNextRecord();
        bool isPoint = false;
        NodeState state = new NodeState(A_0);
        // Bit 0 of byte 6 of the first record marks the new state as dirty, whatever the target
        // type is.
        if ((agno[6] & 1) != 0)
        {
            state.Dirty = true;
        }

        if (A_0 is CellRecord3)
        {
            CellRecord3 series = (CellRecord3)A_0;
            // The first ushort picks the target: 65534 reads counts and ends the method before the
            // loop, 65535 applies the state to the whole series, and any other value is a point
            // index into the series, so 3 selects point 3.
            ushort pointIndex = BitConverter.ToUInt16(agno, 0);
            if (pointIndex == 65534)
            {
                ReadCounts();
                return;
            }
            if (pointIndex == 65535)
            {
                series.auju(state);
                // The series-level case also stores the ushort at offset 4 through auji.
                series.auji((int)BitConverter.ToUInt16(agno, 4));
            }
            else
            {
                CellRecord7 point = series.aujm().khh((int)pointIndex);
                point.abdz(state);
                // From here on A_0 is the point, so the 4108 case below takes the CellRecord7
                // branch.
                A_0 = point;
                isPoint = true;
            }
        }
        else if (A_0 is CellData)
        {
            CellData data = (CellData)A_0;
            data.akur(state);
        }

        // depth counts 4147 opens against 4148 closes; the method returns only when a close brings
        // it back to zero. hasLine and hasArea record whether the point got its own line or area
        // record.
        int depth = 0;
        bool hasLine = false;
        bool hasArea = false;
        while (true)
        {
            // The record id is read through agnm.bblo into agnn before it is dispatched.
            agnn = agnm.bblo(agnl);
            ushort recordId = agnn;
            switch (recordId)
            {
                case 10:
                case 574:
                    throw new IOException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
                case 2212:
                    ReadSizedBytes(state);
                    break;
                case 4103:
                    ReadBorderProperties(state.NodeSetProperty());
                    hasLine = true;
                    break;
                case 4105:
                    WriteCellColors(state.ValueBindingProperty());
                    break;
                case 4106:
                    ReadCellFormat(state.NodeList());
                    hasArea = true;
                    break;
                case 4107:
                    ReadIndex(state.Handler());
                    break;
                case 4108:
                    if (A_0 is CellRecord3)
                    {
                        // Label flags go to the object's own BorderOptions. A CellData target
                        // instead keeps byte 0 in agoa, and any other target passes null, which
                        // advances agnm by 4 without reading a record.
                        ReadCellFlags(((CellRecord3)A_0).aukv());
                    }
                    else if (A_0 is CellRecord7)
                    {
                        ReadCellFlags(((CellRecord7)A_0).abes());
                    }
                    else if (A_0 is CellData)
                    {
                        ReadNextRecord();
                        agoa = agno[0];
                    }
                    else
                    {
                        ReadCellFlags((BorderOptions)null);
                    }
                    break;
                case 4147:
                    depth++;
                    ResetModeTwo();
                    break;
                case 4148:
                    // A point that closes without a 4103 or 4106 record gets the automatic line
                    // flag and automatic area alignment, so it does not stay without line and area
                    // settings.
                    if (isPoint && !hasArea && !hasLine)
                    {
                        state.NodeSetProperty().argx(true);
                        state.NodeList().orp(CellAlignment2.Automatic);
                    }
                    ClearModeTwo();
                    depth--;
                    if (depth == 0)
                    {
                        return;
                    }
                    break;
                case 4156:
                    ReadRichTextRuns(state.NodeList());
                    break;
                case 4189:
                    ReadFlags(state);
                    break;
                case 4191:
                    ReadFillPattern(state);
                    break;
                case 4198:
                    ReadCellString(state.NodeList());
                    break;
                default:
                    // Records with no case here have a value read into agnp, the field
                    // ReadSizedBytes treats as the record length, and that value is passed to
                    // agnm.bblm.
                    agnp = agnm.bblo(agnl);
                    agnm.bblm((int)agnp);
                    break;
            }
        }
    }

    private void ReadSizedBytes(NodeState A_0)
    {
        ReadNextRecord();
        // The length at offset 20 plus 8 is copied from offset 16. If it is negative or larger
        // than agnp minus 16, the whole remainder is taken: with agnp 100 the limit is 84, so a
        // field of 50 copies 58 bytes and a field of 200 copies 84.
        int size = BitConverter.ToInt32(agno, 20) + 8;
        int available = agnp - 16;
        if (size < 0 || size > available)
        {
            A_0.Payload = new byte[available];
            Array.Copy(agno, 16, A_0.Payload, 0, available);
            return;
        }
        A_0.Payload = new byte[size];
        Array.Copy(agno, 16, A_0.Payload, 0, size);
    }

    private void ReadFlags(NodeState A_0)
    {
        ReadNextRecord();
        // Bits 0, 1 and 2 of byte 0 set three separate booleans, so 0x05 sets retained and marked
        // but not flagged.
        A_0.SetRetained((agno[0] & 1) != 0);
        A_0.SetFlagged((agno[0] & 2) != 0);
        A_0.SetMarked((agno[0] & 4) != 0);
    }

    private void ReadFillPattern(NodeState A_0)
    {
        ReadNextRecord();
        byte riser = agno[0];
        // Byte 0 selects the family and byte 1 the shape within it. Any other pair, such as 2/0 or
        // 0/3, leaves the state unchanged.
        if (riser == 0)
        {
            switch (agno[1])
            {
                case 0:
                    A_0.ApplyStatus(AttributeKind2.Box);
                    break;
                case 1:
                    A_0.ApplyStatus(AttributeKind2.Pyramid);
                    break;
                case 2:
                    A_0.ApplyStatus(AttributeKind2.PyramidToMax);
                    break;
            }
        }
        else if (riser == 1)
        {
            switch (agno[1])
            {
                case 0:
                    A_0.ApplyStatus(AttributeKind2.Cylinder);
                    break;
                case 1:
                    A_0.ApplyStatus(AttributeKind2.Cone);
                    break;
                case 2:
                    A_0.ApplyStatus(AttributeKind2.ConeToMax);
                    break;
            }
        }
    }

    private void ReadCellFlags(BorderOptions A_0)
    {
        // A null target still advances agnm by 4 through bblm, without calling ReadNextRecord.
        if (A_0 == null)
        {
            agnm.bblm(4);
            return;
        }

        ReadNextRecord();
        // Only set bits are applied and none is cleared. For example, 0x13 turns on value,
        // percentage and category name and leaves bubble size as it was.
        bool flag = (agno[0] & 1) != 0;
        if (flag)
        {
            A_0.aebi(PaperSize2.ShowValue, flag);
        }
        flag = (agno[0] & 2) != 0;
        if (flag)
        {
            A_0.aebi(PaperSize2.ShowPercentage, flag);
        }
        flag = (agno[0] & 16) != 0;
        if (flag)
        {
            A_0.aebi(PaperSize2.ShowCategoryName, flag);
        }
        flag = (agno[0] & 32) != 0;
        if (flag)
        {
            A_0.aebi(PaperSize2.ShowBubbleSize, flag);
        }
    }

    private void ReadFormatIndex(CellRecord3 A_0)
    {
        ReadNextRecord();
        // Only the ushort at offset 6 is kept, in formatIndex.
        formatIndex = BitConverter.ToUInt16(agno, 6);
    }

    private string ReadShortString()
    {
        ReadNextRecord();
        // Byte 2 holds the character count and a nonzero byte 3 means two bytes per character. A
        // count of 5 therefore decodes 10 bytes from offset 4 as UTF-16, or 5 bytes as ASCII.
        byte length = agno[2];
        if (length == 0)
        {
            return "";
        }
        if (agno[3] != 0)
        {
            return Encoding.Unicode.GetString(agno, 4, 2 * length);
        }
        return Encoding.ASCII.GetString(agno, 4, (int)length);
    }

    private void ReadFormatRecord(CellRecord3 A_0)
    {
        ReadNextRecord();
        int formulaLength = BitConverter.ToUInt16(agno, 6);
        int numberFormat = BitConverter.ToUInt16(agno, 4);
        if (formulaLength == 0)
        {
            return;
        }

        // The copy starts at the 2-byte length itself, so formula holds the length followed by its
        // bytes, and formula[2] is the first token.
        byte[] formula = new byte[formulaLength + 2];
        Array.Copy(agno, 6, formula, 0, formulaLength + 2);
        CellRange6 range = CellRangeParser.apju(agnr, agns);
        // The token values are matched in groups of three: a single reference is typed Reference,
        // and also Formula unless the length is exactly 7. An area is typed Area, and also Formula
        // unless the length is 11.
        byte token = formula[2];
        switch (token)
        {
            case 57:
            case 89:
            case 121:
                range.__n5feceb66ffc86f38d952786c(PrintOrientation.Name);
                break;
            case 58:
            case 60:
            case 90:
            case 92:
            case 122:
            case 124:
                range.__n5feceb66ffc86f38d952786c(PrintOrientation.Reference);
                if (formulaLength != 7)
                {
                    range.__n5feceb66ffc86f38d952786c(PrintOrientation.Formula);
                }
                break;
            case 59:
            case 61:
            case 91:
            case 93:
            case 123:
            case 125:
                range.__n5feceb66ffc86f38d952786c(PrintOrientation.Area);
                if (formulaLength != 11)
                {
                    range.__n5feceb66ffc86f38d952786c(PrintOrientation.Formula);
                }
                break;
            default:
                range.__n5feceb66ffc86f38d952786c(PrintOrientation.Formula);
                break;
        }

        range.__n5feceb66ffc86f38d952786c(formula);
        // Byte 0 decides where the result goes. 0 stores the raw bytes, 1 stores the range plus
        // the number format from offset 4, and 2 and 3 use aujk and auju. Any other value leaves
        // the built range unattached.
        switch (agno[0])
        {
            case 0:
                A_0.auju((object)formula);
                break;
            case 1:
                A_0.aukg(range);
                A_0.auis = numberFormat;
                break;
            case 2:
                A_0.aujk(range);
                break;
            case 3:
                A_0.auju(range);
                break;
        }
    }

    private void ReadSheetFlags(BlockContext A_0)
    {
        ReadNextRecord();
        // Bit 2 of byte 0 and bit 0 of byte 2 are read as two independent flags.
        A_0.rlz((agno[0] & 4) != 0);
        A_0.rln((agno[2] & 1) != 0);
    }

    private void ReadXfProperties(CellFormatSource A_0)
    {
        ReadNextRecord();
        // Pattern 5 with bit 3 of byte 8 set and bit 2 clear disables the line through tyr(false)
        // before tzw is checked.
        if ((agno[8] & 8) != 0 && (agno[8] & 4) == 0 && agno[4] == 5)
        {
            A_0.tyr(false);
        }
        if (!A_0.tzw())
        {
            return;
        }

        AttributeRecord line = A_0.tyw();
        bool isAuto = (agno[8] & 1) != 0;
        // When the auto bit is set, the line keeps its existing settings.
        if (isAuto)
        {
            return;
        }

        // Solid is set first so that a pattern value outside 0 to 8 still ends up solid. Case 5
        // only clears argg and leaves that default in place.
        line.arfx(ArgumentKind.Solid);
        switch (agno[4])
        {
            case 0:
                line.arfx(ArgumentKind.Solid);
                break;
            case 1:
                line.arfx(ArgumentKind.Dash);
                break;
            case 2:
                line.arfx(ArgumentKind.Dot);
                break;
            case 3:
                line.arfx(ArgumentKind.DashDot);
                break;
            case 4:
                line.arfx(ArgumentKind.DashDotDot);
                break;
            case 5:
                line.argg(false);
                break;
            case 6:
                line.arfx(ArgumentKind.DarkGray);
                break;
            case 7:
                line.arfx(ArgumentKind.MediumGray);
                break;
            case 8:
                line.arfx(ArgumentKind.LightGray);
                break;
        }

        byte weight = agno[6];
        switch (weight)
        {
            case 0:
                line.arfo(ColorMode2.Narrow);
                break;
            case 1:
                line.arfo(ColorMode2.Medium);
                break;
            case 2:
                line.arfo(ColorMode2.Wide);
                break;
            default:
                // Weight values other than 0, 1, 2 and 255 leave the width unchanged.
                if (weight == 255)
                {
                    line.arfo(ColorMode2.Hairline);
                }
                break;
        }

        // When byte 10 is below 64, the colour is built by ReadRgbColor from the record's first
        // bytes.
        if (agno[10] < 64)
        {
            line.arfx(ReadRgbColor(agno, 0));
        }
    }

    private void ReadBorderProperties(AttributeRecord A_0)
    {
        ReadNextRecord();
        bool isAuto = (agno[8] & 1) != 0;
        if (isAuto)
        {
            // An automatic border only sets the flag; pattern, weight and colour are left as they
            // were.
            A_0.argx(isAuto);
            return;
        }

        A_0.arfx(ArgumentKind.Solid);
        byte weight = agno[6];
        switch (weight)
        {
            case 0:
                A_0.arfo(ColorMode2.Narrow);
                break;
            case 1:
                A_0.arfo(ColorMode2.Medium);
                break;
            case 2:
                A_0.arfo(ColorMode2.Wide);
                break;
            default:
                if (weight == 255)
                {
                    A_0.arfo(ColorMode2.Hairline);
                }
                break;
        }

        int colorIndex = agno[10];
        if (colorIndex < 64)
        {
            // Unlike ReadXfProperties, the colour comes from the palette reached through
            // agnr.tdh(), indexed by byte 10, so index 12 selects palette entry 12.
            A_0.arfo(agnr.tdh().rcy(colorIndex));
        }

        // The pattern is applied after the weight and colour, so a pattern outside 0 to 8 keeps
        // the Solid set above.
        switch (agno[4])
        {
            case 0:
                A_0.arfx(ArgumentKind.Solid);
                break;
            case 1:
                A_0.arfx(ArgumentKind.Dash);
                break;
            case 2:
                A_0.arfx(ArgumentKind.Dot);
                break;
            case 3:
                A_0.arfx(ArgumentKind.DashDot);
                break;
            case 4:
                A_0.arfx(ArgumentKind.DashDotDot);
                break;
            case 5:
                A_0.argg(false);
                break;
            case 6:
                A_0.arfx(ArgumentKind.DarkGray);
                break;
            case 7:
                A_0.arfx(ArgumentKind.MediumGray);
                break;
            case 8:
                A_0.arfx(ArgumentKind.LightGray);
                break;
        }
    }

    private void ReadIndex(NodeHandler A_0)
    {
        ReadNextRecord();
        // The ushort at offset 0 is passed on unchanged as an int.
        A_0.oul((int)BitConverter.ToUInt16(agno, 0));
    }
}

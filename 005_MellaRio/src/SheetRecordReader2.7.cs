/*
 * Decodes chart records into object settings, including a text block's layout, a series' name and
 * legend entry, error bars and trendlines. ReadSheetRecords walks a run of records by numeric id
 * and hands each id to a helper, and ApplySharedString walks its own nested run the same way. Most
 * helpers call ReadNextRecord and then read fields from agno at fixed byte offsets. The list agny
 * is shared: series, error-bar and trendline entries are appended to it, and later records find
 * their parent by its position in agny. Entries whose parent position is not yet in agny are
 * stored and finished later by ResolvePendingEntries.
 */
using System;
using System.IO;
using System.Drawing;

internal partial class SheetRecordReader2
{
    #region Private methods

    private void WriteXfRecord(BlockContext context, bool readRecord)
    {
        // With readRecord set, four 16-bit fields at offsets 4, 8, 12 and 16 go to context;
        // without it, nothing is read and bblm is given 22 instead.
        if (readRecord)
        {
            ReadNextRecord();
            context.rlq(BitConverter.ToInt16(agno, 4));
            context.rls(BitConverter.ToInt16(agno, 8));
            context.rlw(BitConverter.ToInt16(agno, 12));
            context.rlv((int)BitConverter.ToInt16(agno, 16));
            return;
        }

        agnm.bblm(22);
    }

    private void ReadCellFormat(CellBlock textBlock)
    {
        ReadNextRecord();

        // The four margins are 32-bit values at offsets 8 to 20, in the order Left, Top, aumy,
        // Bottom.
        Margins margins = textBlock.adzj();
        margins.Left = BitConverter.ToInt32(agno, 8);
        margins.Top = BitConverter.ToInt32(agno, 12);
        margins.aumy = BitConverter.ToInt32(agno, 16);
        margins.Bottom = BitConverter.ToInt32(agno, 20);
        textBlock.adza = BitConverter.ToUInt16(agno, 24);

        // Bit 128 of byte 24 overrides the kind code in byte 2; codes other than 1 or 2 leave the
        // kind unchanged.
        bool autoBackground = (agno[24] & 128) != 0;
        if (autoBackground)
        {
            textBlock.rkg(BorderKind.Automatic);
        }
        else
        {
            switch (agno[2])
            {
                case 1:
                    textBlock.rkg(BorderKind.Transparent);
                    break;
                case 2:
                    textBlock.rkg(BorderKind.Opaque);
                    break;
            }
        }

        // Angles up to 90 are passed as they are, and larger values map below zero: 135 gives 90 -
        // 135 = -45. 255 is passed on as a marker, and 254 only sets adyz without setting any
        // angle.
        ushort rotation = BitConverter.ToUInt16(agno, 30);
        if (rotation == 255)
        {
            textBlock.adxz(255);
        }
        else if (rotation == 254)
        {
            textBlock.adyz = true;
        }
        else if (rotation <= 90)
        {
            textBlock.adxz((int)rotation);
        }
        else
        {
            textBlock.adxz(90 - rotation);
        }

        // horizontal alignment
        switch (agno[0])
        {
            case 1:
                textBlock.adxv(LineStyle3.Left);
                break;
            case 2:
                textBlock.adxv(LineStyle3.Center);
                break;
            case 3:
                textBlock.adxv(LineStyle3.Right);
                break;
            case 4:
                textBlock.adxv(LineStyle3.Justify);
                break;
            case 7:
                textBlock.adxv(LineStyle3.Distributed);
                break;
        }

        // vertical alignment
        switch (agno[1])
        {
            case 1:
                textBlock.adxx(LineStyle3.Top);
                break;
            case 2:
                textBlock.adxx(LineStyle3.Center);
                break;
            case 3:
                textBlock.adxx(LineStyle3.Bottom);
                break;
            case 4:
                textBlock.adxx(LineStyle3.Justify);
                break;
            case 7:
                textBlock.adxx(LineStyle3.Distributed);
                break;
        }

        // reading order
        if ((agno[29] & 64) != 0)
        {
            // Bit 64 is tested first, so if both bits are set the order is left-to-right; with
            // neither set, nothing is changed.
            textBlock.adxx(ProtectionKind.LeftToRight);
        }
        else if ((agno[29] & 128) != 0)
        {
            textBlock.adxx(ProtectionKind.RightToLeft);
        }

        // label position
        switch (agno[28] & 15)
        {
            case 1:
                textBlock.adzi(AlignmentKind4.OutsideEnd);
                break;
            case 2:
                textBlock.adzi(AlignmentKind4.InsideEnd);
                break;
            case 3:
                textBlock.adzi(AlignmentKind4.Center);
                break;
            case 4:
                textBlock.adzi(AlignmentKind4.InsideBase);
                break;
            case 5:
                textBlock.adzi(AlignmentKind4.Above);
                break;
            case 6:
                textBlock.adzi(AlignmentKind4.Below);
                break;
            case 7:
                textBlock.adzi(AlignmentKind4.Left);
                break;
            case 8:
                textBlock.adzi(AlignmentKind4.Right);
                break;
            case 9:
                textBlock.adzi(AlignmentKind4.BestFit);
                break;
            case 10:
                textBlock.adzc = true;
                textBlock.adzi(AlignmentKind4.Custom);
                break;
        }

        // Bit 1 of byte 24 means no stored color, so the palette index at offset 26 is read only
        // when that bit is clear.
        if ((agno[24] & 1) != 0)
        {
            textBlock.adzi(Color.Empty);
        }
        else
        {
            textBlock.adzi(ReadPaletteColor(agno, 26));
        }

        textBlock.adyx = (agno[24] & 2) != 0;
    }

    private void ReadSheetRecords(CellRecord3 series)
    {
        // The loop ends only when a 4148 brings depth back to zero, so the run must open with a
        // 4147; ids 10 and 574 end it with an IOException instead.
        ReadFormatIndex(series);
        int depth = 0;

        while (true)
        {
            // Any id without its own case is handled by reading one more value through bblo and
            // handing it to bblm, without interpreting any field.
            agnn = agnm.bblo(agnl);
            ushort recordId = agnn;

            switch (recordId)
            {
                case 10:
                case 574:
                    throw new IOException("Unexpected record in chart stream.");

                case 4102:
                    ReadRecord((object)series);
                    break;

                case 4109:
                    string name = ReadShortString();
                    // The name goes to auim when aukb already returns something, and otherwise
                    // becomes the value given to auju.
                    if (series.aukb() != null)
                    {
                        series.auim = name;
                    }
                    else
                    {
                        series.auju((object)name);
                    }
                    break;

                case 4147:
                    depth++;
                    ResetModeTwo();
                    break;

                case 4148:
                    ClearModeTwo();
                    depth--;
                    if (depth == 0)
                    {
                        return;
                    }
                    break;

                case 4163:
                    // The legend entry is tied to the last entry in agny, so a series entry must
                    // already have been added, as case 4165 does.
                    ApplySharedString(agny.Count - 1);
                    break;

                case 4165:
                    // Each series is registered with the sheet and given an agny entry with kind
                    // 0, which later records look up by its position.
                    ReadStringCell(series);
                    activeSheet.rpz().aksw(series);
                    agny.Add(new CellFormat4(series, 0));
                    break;

                case 4170:
                    ReadCellEntry(series);
                    break;

                case 4177:
                    ReadFormatRecord(series);
                    break;

                default:
                    agnp = agnm.bblo(agnl);
                    agnm.bblm((int)agnp);
                    break;
            }
        }
    }

    private void ApplySharedString(int seriesIndex)
    {
        ReadNextRecord();

        // 65535 in the first field selects the entry at the series' own position in place of a
        // stored index.
        int entryIndex = BitConverter.ToUInt16(agno, 0);
        if (entryIndex == 65535)
        {
            entryIndex = seriesIndex;
        }

        FieldRecord legendEntry = activeSheet.rpe().abcs().rhn(entryIndex);
        CellFormat4 format = (CellFormat4)agny[seriesIndex];
        format.arff = legendEntry;

        // When bit 1 of byte 2 is set, tul(true) is called and the nested run that follows is not
        // read here.
        if ((agno[2] & 1) != 0)
        {
            legendEntry.tul(true);
            return;
        }

        CellBlock textBlock = new CellBlock(agnr, activeSheet);
        // Records up to the 4148 that brings depth back to zero fill textBlock through
        // WriteCellRecord, and only then is it attached to the legend entry.
        int depth = 0;

        while (true)
        {
            agnn = agnm.bblo(agnl);
            ushort recordId = agnn;

            switch (recordId)
            {
                case 10:
                case 574:
                    throw new IOException("Unexpected record in chart stream.");

                case 4133:
                    WriteCellRecord(textBlock, false);
                    break;

                case 4147:
                    depth++;
                    ResetModeTwo();
                    break;

                case 4148:
                    ClearModeTwo();
                    depth--;
                    if (depth == 0)
                    {
                        textBlock.adzi(legendEntry);
                        return;
                    }
                    break;

                default:
                    agnp = agnm.bblo(agnl);
                    agnm.bblm((int)agnp);
                    break;
            }
        }
    }

    private void ReadCellEntry(CellRecord3 record)
    {
        ReadNextRecord();

        // The stored parent number counts from one, so a stored 3 refers to agny[2].
        int parentIndex = BitConverter.ToUInt16(agno, 0) - 1;
        CellFormat4 format = null;

        // A parent already in agny must be a kind-0 entry. The next id is then read to choose the
        // handler: 4171 gives a trendline and counts it in agob, 4187 gives error bars, and any
        // other id makes bblm receive -2.
        if (parentIndex < agny.Count)
        {
            format = (CellFormat4)agny[parentIndex];
            if (format.arfa != 0)
            {
                throw new FormulaException(ErrorCode3.InvalidData, "Unexpected parent series record.");
            }

            CellRecord3 parent = (CellRecord3)format.arez;
            agnn = agnm.bblo(agnl);
            ushort recordId = agnn;

            if (recordId == 4171)
            {
                ApplyCellValue(parent, record, null);
                agob++;
            }
            else if (recordId == 4187)
            {
                ReadCellValue(parent, record, null);
            }
            else
            {
                agnm.bblm(-2);
            }
            return;
        }

        // When the parent is not yet in agny, the following record is read now and saved in arfc
        // along with the parent position in arfd. The entry gets kind 1 for 4171 or kind 2 for
        // 4187, ready for ResolvePendingEntries.
        agnn = agnm.bblo(agnl);
        ushort nextId = agnn;

        if (nextId == 4171)
        {
            format = new CellFormat4(record, 1);
            ReadNextRecord();
            format.arfc = agno;
            format.arfd = parentIndex;
            agny.Add(format);
        }
        else if (nextId == 4187)
        {
            format = new CellFormat4(record, 2);
            ReadNextRecord();
            format.arfc = agno;
            format.arfd = parentIndex;
            agny.Add(format);
        }
        else
        {
            agnm.bblm(-2);
        }
    }

    private void ReadCellValue(CellRecord3 parent, CellRecord3 record, CellFormat4 entry)
    {
        ReadNextRecord();

        bool isY = true;
        LevelKind direction = LevelKind.None;

        // Codes 1 and 2 select the X bars and codes 3 and 4 the Y bars, each as plus or minus; any
        // other code returns before anything is changed.
        switch (agno[0])
        {
            case 1:
                isY = false;
                direction = LevelKind.Plus;
                break;
            case 2:
                isY = false;
                direction = LevelKind.Minus;
                break;
            case 3:
                direction = LevelKind.Plus;
                break;
            case 4:
                direction = LevelKind.Minus;
                break;
            default:
                return;
        }

        ChartSeries3 errorBars = isY ? parent.auln() : parent.aull();

        // A pending entry is pointed at the bars in place, while a direct call appends a new
        // kind-2 entry to agny.
        if (entry != null)
        {
            entry.arez = errorBars;
        }
        else
        {
            entry = new CellFormat4(errorBars, 2);
            agny.Add(entry);
        }

        entry.arfb = direction == LevelKind.Plus;

        // A second record for the other direction on bars that already have one makes them Both,
        // and only the custom source reference is then added. For example, a minus record followed
        // by a plus record gives Both, with CategoryReference taken from the plus record.
        if (errorBars.Alignment != LevelKind.None &&
            errorBars.Alignment != direction &&
            errorBars.Visible == isY)
        {
            errorBars.SetAlignment(LevelKind.Both);
            if (errorBars.Position != CellDataType3.Custom)
            {
                return;
            }

            if (direction == LevelKind.Minus)
            {
                errorBars.ValueReference = record.aukh();
            }
            else if (direction == LevelKind.Plus)
            {
                errorBars.CategoryReference = record.aukh();
            }
            return;
        }

        errorBars.SetAlignment(direction);

        // Codes outside 1 to 5 keep the bars' current position type.
        switch (agno[1])
        {
            case 1:
                errorBars.Position = CellDataType3.Percentage;
                break;
            case 2:
                errorBars.Position = CellDataType3.FixedValue;
                break;
            case 3:
                errorBars.Position = CellDataType3.StandardDeviation;
                break;
            case 4:
                errorBars.Position = CellDataType3.Custom;
                break;
            case 5:
                errorBars.Position = CellDataType3.StandardError;
                break;
        }

        errorBars.Enabled = agno[2] == 1;
        // The double at offset 4 becomes the gap width, and record.aujq() is passed to arfo.
        errorBars.SetGapWidth(BitConverter.ToDouble(agno, 4));
        errorBars.arfo(record.aujq());

        // Source references are set only for Custom bars: minus sets ValueReference and plus sets
        // CategoryReference, both from record.aukh().
        if (errorBars.Position != CellDataType3.Custom)
        {
            return;
        }

        switch (direction)
        {
            case LevelKind.Minus:
                errorBars.ValueReference = record.aukh();
                break;
            case LevelKind.Plus:
                errorBars.CategoryReference = record.aukh();
                break;
        }
    }

    private void ResolvePendingEntries()
    {
        // Only entries of kind 1 or 2 with saved data are resolved, and each is skipped unless the
        // entry at arfd is kind 0. Kind 1 goes to ApplyCellValue and kind 2 to ReadCellValue, the
        // same pair ReadCellEntry uses.
        for (int i = 0; i < agny.Count; i++)
        {
            CellFormat4 entry = (CellFormat4)agny[i];
            if (entry.arfa == 0 || entry.arfc == null)
            {
                continue;
            }

            CellFormat4 parentEntry = (CellFormat4)agny[entry.arfd];
            if (parentEntry.arfa != 0)
            {
                continue;
            }

            switch (entry.arfa)
            {
                case 1:
                    ApplyCellValue((CellRecord3)parentEntry.arez, (CellRecord3)entry.arez, entry);
                    break;
                case 2:
                    ReadCellValue((CellRecord3)parentEntry.arez, (CellRecord3)entry.arez, entry);
                    break;
            }
        }
    }

    private void ApplyCellValue(CellRecord3 parent, CellRecord3 record, CellFormat4 entry)
    {
        // With a pending entry, the next record is not read here, and the fields come from agno as
        // it currently is.
        if (entry == null)
        {
            ReadNextRecord();
        }

        CellInfo2 trendType = CellInfo2.Linear;
        // Type code 0 means polynomial unless byte 1 is 1, which means linear; codes above 4 keep
        // the linear default.
        switch (agno[0])
        {
            case 0:
                trendType = agno[1] != 1 ? CellInfo2.Polynomial : CellInfo2.Linear;
                break;
            case 1:
                trendType = CellInfo2.Exponential;
                break;
            case 2:
                trendType = CellInfo2.Logarithmic;
                break;
            case 3:
                trendType = CellInfo2.Power;
                break;
            case 4:
                trendType = CellInfo2.MovingAverage;
                break;
        }

        // hcw gives the index for the chosen type, and hcv returns the trendline at that index.
        int index = parent.aukn().hcw(trendType);
        Trendline2 trendline = parent.aukn().hcv(index);

        if (entry != null)
        {
            entry.arez = trendline;
        }
        else
        {
            agny.Add(new CellFormat4(trendline, 1));
        }

        // Byte 1 is the moving-average period or the polynomial order, depending on the type; it
        // is not used for the other types.
        switch (trendType)
        {
            case CellInfo2.MovingAverage:
                trendline.auhj((int)agno[1]);
                break;
            case CellInfo2.Polynomial:
                trendline.augn = agno[1];
                break;
        }

        // A NaN at offset 2 means no intercept is set.
        double intercept = BitConverter.ToDouble(agno, 2);
        if (!double.IsNaN(intercept))
        {
            trendline.auhe(intercept);
        }

        trendline.auhj(agno[10] == 1);
        trendline.auhc(agno[11] == 1);
        trendline.auhc(BitConverter.ToDouble(agno, 12));
        trendline.auhb(BitConverter.ToDouble(agno, 20));

        // A non-empty string from aujz runs after the flags and doubles, so the false passed to
        // auhb and the string passed to auhc come last.
        if (record.aujz() != null && record.aujz() != "")
        {
            trendline.auhb(false);
            trendline.auhc(record.aujz());
        }

        trendline.arfo(record.aujq());
    }

    private void ReadStringCell(CellRecord3 series)
    {
        ReadNextRecord();
        // The 16-bit value at offset 0 is handed to GetOrCreateCursor, and the result becomes the
        // value given to auju.
        series.auju(GetOrCreateCursor((int)BitConverter.ToUInt16(agno, 0)));
    }

    #endregion
}

/*
 * Decodes chart records from a binary spreadsheet stream into series objects: error bars,
 * trendlines, series and data-point formatting, data-label flags, linked formulas for titles,
 * values, categories and bubble sizes, and sheet options. Each reader first calls ReadRecord to
 * fill recordData and then takes fields from fixed byte offsets in it. Trendlines and error bars
 * are kept as PayloadBlock entries in columnList, created with 1 or 2, the same numbers
 * ResolvePendingBlocks dispatches on through Flags when it later re-runs the matching reader
 * against a parent entry. ReadFormatBlock reads nested records in a loop, counting begin and end
 * markers, and returns when the end marker brings its depth back to zero.
 */
using System;
using System.IO;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetRecordReader2
{
    /// <summary>
    /// Configures owner's vertical or horizontal error bar, copying format and custom values from
    /// source; a non-null block is updated in place, while null appends a new entry created with 2.
    /// </summary>
    private void ReadErrorBar(CellRecord4 owner, CellRecord4 source, PayloadBlock block)
    {
        ReadRecord();
        bool isVertical = true;
        PositionKind direction = PositionKind.None;
        // The first byte gives axis and side: 1 and 2 are horizontal plus and minus, 3 and 4 are
        // vertical plus and minus, and any other value returns before anything is attached.
        switch (recordData[0])
        {
            case 1:
                isVertical = false;
                direction = PositionKind.Plus;
                break;
            case 2:
                isVertical = false;
                direction = PositionKind.Minus;
                break;
            case 3:
                direction = PositionKind.Plus;
                break;
            case 4:
                direction = PositionKind.Minus;
                break;
            default:
                return;
        }

        DataValidationRule errorBar = isVertical ? owner.GetVerticalErrorBar() : owner.GetHorizontalErrorBar();
        if (block != null)
        {
            block.Value = errorBar;
        }
        else
        {
            block = new PayloadBlock(errorBar, 2);
            columnList.Add(block);
        }
        // IsCompressed is set only for the plus side.
        block.IsCompressed = direction == PositionKind.Plus;

        // The bar is configured from this record when it has no direction yet, already has this
        // direction, or its axis differs; otherwise this is the opposite side of the same axis and
        // the bar becomes Both, keeping its earlier type, cap and amount. Example: byte 3 sets a
        // vertical bar to Plus, then a record with byte 4 arrives, so Minus differs on the same
        // axis and the result is Both.
        if (errorBar.GetDirection() == PositionKind.None
            || errorBar.GetDirection() == direction
            || errorBar.IsVertical() != isVertical)
        {
            errorBar.SetDirection(direction);
            // Second byte gives the error type; values outside 1 to 5 leave the current type
            // unchanged.
            switch (recordData[1])
            {
                case 1:
                    errorBar.SetErrorType(ErrorBarKind.Percentage);
                    break;
                case 2:
                    errorBar.SetErrorType(ErrorBarKind.Fixed);
                    break;
                case 3:
                    errorBar.SetErrorType(ErrorBarKind.StandardDeviation);
                    break;
                case 4:
                    errorBar.SetErrorType(ErrorBarKind.Custom);
                    break;
                case 5:
                    errorBar.SetErrorType(ErrorBarKind.StandardError);
                    break;
            }
            errorBar.SetShowCap(recordData[2] == 1);
            // The amount is a double stored in bytes 4 to 11.
            errorBar.SetAmount(BitConverter.ToDouble(recordData, 4));
            ((CellFormat6)errorBar).CopyFrom(source.GetFormat());
        }
        else
        {
            errorBar.SetDirection(PositionKind.Both);
        }

        // Only Custom bars take value ranges from source, and the record's own direction decides
        // which side gets them, including after the switch to Both.
        if (errorBar.GetErrorType() != ErrorBarKind.Custom)
        {
            return;
        }
        switch (direction)
        {
            case PositionKind.Minus:
                errorBar.SetMinusValues(source.GetValues());
                break;
            case PositionKind.Plus:
                errorBar.SetPlusValues(source.GetValues());
                break;
        }
    }

    /// <summary>
    /// Second pass over columnList that fills in entries whose Flags is nonzero and whose Buffer is
    /// set, using the entry at index Offset as parent. A parent whose own Flags is nonzero is
    /// skipped, so only one level of nesting is resolved. Flags 1 runs ReadTrendline and 2 runs
    /// ReadErrorBar; other values are ignored.
    /// </summary>
    private void ResolvePendingBlocks()
    {
        for (int index = 0; index < columnList.Count; index++)
        {
            PayloadBlock block = (PayloadBlock)columnList[index];
            // Entries with Flags zero act as parents, and entries without a Buffer have nothing to
            // resolve.
            if (block.Flags == 0 || block.Buffer == null)
            {
                continue;
            }
            PayloadBlock parent = (PayloadBlock)columnList[block.Offset];
            if (parent.Flags != 0)
            {
                continue;
            }
            switch (block.Flags)
            {
                case 1:
                    // Passing the block makes the reader replace block.Value instead of appending
                    // a new entry.
                    ReadTrendline((CellRecord4)parent.Value, (CellRecord4)block.Value, block);
                    break;
                case 2:
                    ReadErrorBar((CellRecord4)parent.Value, (CellRecord4)block.Value, block);
                    break;
            }
        }
    }

    /// <summary>
    /// Adds a trendline to owner's collection; with block null it reads a new record and appends an
    /// entry created with 1, while with a block it decodes the recordData already loaded, without
    /// reading, and stores the trendline in block.Value.
    /// </summary>
    private void ReadTrendline(CellRecord4 owner, CellRecord4 source, PayloadBlock block)
    {
        if (block == null)
        {
            ReadRecord();
        }

        ScaleType type = ScaleType.Linear;
        switch (recordData[0])
        {
            case 0:
                // Type 0 is linear only when byte 1 equals 1; any other value makes it polynomial,
                // and that same byte becomes the order. Example: bytes 0 and 3 give Polynomial
                // with order 3. Unknown type bytes keep Linear.
                type = recordData[1] != 1 ? ScaleType.Polynomial : ScaleType.Linear;
                break;
            case 1:
                type = ScaleType.Exponential;
                break;
            case 2:
                type = ScaleType.Logarithmic;
                break;
            case 3:
                type = ScaleType.Power;
                break;
            case 4:
                type = ScaleType.MovingAverage;
                break;
        }

        int trendlineIndex = owner.Trendlines().Add(type);
        CellRowBuffer trendline = owner.Trendlines().GetAt(trendlineIndex);
        if (block != null)
        {
            block.Value = trendline;
        }
        else
        {
            columnList.Add(new PayloadBlock(trendline, 1));
        }

        switch (type)
        {
            case ScaleType.MovingAverage:
                trendline.SetPeriod(recordData[1]);
                break;
            case ScaleType.Polynomial:
                trendline.Order = recordData[1];
                break;
        }

        // The intercept is a double in bytes 2 to 9; NaN means no intercept is set.
        double intercept = BitConverter.ToDouble(recordData, 2);
        if (!double.IsNaN(intercept))
        {
            trendline.SetIntercept(intercept);
        }
        trendline.SetDisplayEquation(recordData[10] == 1);
        trendline.SetDisplayRSquared(recordData[11] == 1);
        // Forward projection is read from bytes 12 to 19 and backward from bytes 20 to 27.
        trendline.SetForward(BitConverter.ToDouble(recordData, 12));
        trendline.SetBackward(BitConverter.ToDouble(recordData, 20));

        // Only a non-empty name from source turns off automatic naming.
        if (source.GetName() != null && source.GetName() != "")
        {
            trendline.SetAutoName(false);
            trendline.SetName(source.GetName());
        }
        ((CellFormat6)trendline).CopyFrom(source.GetFormat());
    }

    private void ReadChartGroupLink(CellRecord4 series)
    {
        ReadRecord();
        // Bytes 0 and 1 hold the chart group index passed to GetOrCreateSheet.
        series.SetChartGroup(GetOrCreateSheet(BitConverter.ToUInt16(recordData, 0)));
    }

    /// <summary>
    /// Wraps target in a new ItemWrapper, attaches it to the series, point or element, then reads
    /// the nested records that follow until the block closes.
    /// </summary>
    private void ReadFormatBlock(object target)
    {
        ReadRecord();
        bool isPointFormat = false;
        ItemWrapper format = new ItemWrapper(target);
        if ((recordData[6] & 1) != 0)
        {
            format.HasUnknownFlag = true;
        }

        if (target is CellRecord4)
        {
            CellRecord4 series = (CellRecord4)target;
            // The point index in bytes 0 and 1 selects the case: 65534 reads the next header and
            // returns without reading nested records, 65535 formats the whole series and reads its
            // order from bytes 4 and 5, and any other value formats that data point.
            ushort pointIndex = BitConverter.ToUInt16(recordData, 0);
            if (pointIndex == 65534)
            {
                ReadRecordHeader();
                return;
            }
            if (pointIndex == 65535)
            {
                series.SetFormat(format);
                series.SetOrder(BitConverter.ToUInt16(recordData, 4));
            }
            else
            {
                ChartDataPoint point = series.DataPoints().GetPoint(pointIndex);
                point.Builder(format);
                // Switching target to the point makes later label records apply to it.
                target = point;
                isPointFormat = true;
            }
        }
        else if (target is ChartElement)
        {
            ChartElement element = (ChartElement)target;
            element.SetFormat(format);
        }

        int depth = 0;
        bool hasLineFormat = false;
        bool hasAreaFormat = false;
        // The loop exits only through the depth check on record 4148 or an exception; unlisted
        // record types are skipped by their stored length.
        while (true)
        {
            recordType = reader.ReadUInt16(buffer);
            switch (recordType)
            {
                case 10:
                case 574:
                    // Record types 10 and 574 stop reading with an IOException.
                    throw new IOException(RecordTableEnumerator.b("", 12));
                case 2212:
                    ReadShapeProperties(format);
                    break;
                case 4103:
                    ApplyBorderFormat(format.LineFormat());
                    hasLineFormat = true;
                    break;
                case 4105:
                    ApplyFillFormat(format.MarkerFormat());
                    break;
                case 4106:
                    ApplyFontFormat(format.AreaFormat());
                    hasAreaFormat = true;
                    break;
                case 4107:
                    ApplyRowHeight(format.PieFormat());
                    break;
                case 4108:
                    if (target is CellRecord4)
                    {
                        ReadDataLabelFlags(((CellRecord4)target).LabelOptions());
                    }
                    else if (target is ChartDataPoint)
                    {
                        ReadDataLabelFlags(((ChartDataPoint)target).Brush());
                    }
                    else if (target is ChartElement)
                    {
                        ReadRecord();
                        currentFlags = recordData[0];
                    }
                    else
                    {
                        // For any other target, ReadDataLabelFlags skips four bytes without
                        // reading a record.
                        ReadDataLabelFlags(null);
                    }
                    break;
                case 4147:
                    depth++;
                    WriteTwoBytes();
                    break;
                case 4148:
                    // A data point block that closes with no line or area record of its own gets
                    // alternate line mode and automatic fill.
                    if (isPointFormat && !hasAreaFormat && !hasLineFormat)
                    {
                        format.LineFormat().SetAlternateMode(true);
                        format.AreaFormat().FillPattern(FillPatternKind.Automatic);
                    }
                    EndBlock();
                    depth--;
                    // Only the end marker that balances the first begin marker returns; an end
                    // before any begin takes depth to -1 and reading goes on.
                    if (depth == 0)
                    {
                        return;
                    }
                    break;
                case 4156:
                    ReadCellFormat(format.AreaFormat());
                    break;
                case 4189:
                    ReadSeriesFormat(format);
                    break;
                case 4191:
                    ReadBarShape(format);
                    break;
                case 4198:
                    ReadRichString(format.AreaFormat());
                    break;
                default:
                    recordLength = reader.ReadUInt16(buffer);
                    reader.Skip(recordLength);
                    break;
            }
        }
    }

    private void ReadShapeProperties(ItemWrapper format)
    {
        ReadRecord();
        // The length is the int32 at byte 20 plus 8, clamped to the bytes after offset 16.
        // Example: recordLength 40 allows 24, so a stored 100 gives 108 and is cut to 24, and a
        // stored -20 gives -12 and is replaced by 24.
        int length = BitConverter.ToInt32(recordData, 20) + 8;
        int available = Math.Max(0, recordLength - 16);
        if (length < 0 || length > available)
        {
            length = available;
        }
        format.ShapeData = new byte[length];
        Array.Copy(recordData, 16, format.ShapeData, 0, length);
    }

    private void ReadSeriesFormat(ItemWrapper format)
    {
        ReadRecord();
        // Bits 0, 1 and 2 of the first byte give smoothing, 3D bubbles and shadow.
        format.SetSmoothed((recordData[0] & 1) != 0);
        format.SetBubbles3D((recordData[0] & 2) != 0);
        format.SetShadow((recordData[0] & 4) != 0);
    }

    private void ReadBarShape(ItemWrapper format)
    {
        ReadRecord();
        // Riser 0 selects the box family and 1 the cylinder family; byte 1 then selects flat, to
        // point or to max, and any other pair leaves the shape unchanged.
        byte riser = recordData[0];
        if (riser == 0)
        {
            switch (recordData[1])
            {
                case 0:
                    format.SetBarShape(BorderStyle4.Box);
                    break;
                case 1:
                    format.SetBarShape(BorderStyle4.PyramidToPoint);
                    break;
                case 2:
                    format.SetBarShape(BorderStyle4.PyramidToMax);
                    break;
            }
        }
        else if (riser == 1)
        {
            switch (recordData[1])
            {
                case 0:
                    format.SetBarShape(BorderStyle4.Cylinder);
                    break;
                case 1:
                    format.SetBarShape(BorderStyle4.ConeToPoint);
                    break;
                case 2:
                    format.SetBarShape(BorderStyle4.ConeToMax);
                    break;
            }
        }
    }

    private void ReadDataLabelFlags(BrushStyle options)
    {
        // A null target skips four bytes without calling ReadRecord.
        if (options == null)
        {
            reader.Skip(4);
            return;
        }

        ReadRecord();
        bool flag = (recordData[0] & 1) != 0;
        // Only set bits are applied, so a clear bit never turns off a flag that is already on.
        if (flag)
        {
            options.SetLabelFlag(BorderSide.Value, flag);
        }
        flag = (recordData[0] & 2) != 0;
        if (flag)
        {
            options.SetLabelFlag(BorderSide.Percentage, flag);
        }
        flag = (recordData[0] & 16) != 0;
        if (flag)
        {
            options.SetLabelFlag(BorderSide.CategoryName, flag);
        }
        flag = (recordData[0] & 32) != 0;
        if (flag)
        {
            options.SetLabelFlag(BorderSide.BubbleSize, flag);
        }
    }

    private void ReadSeriesCounts(CellRecord4 series)
    {
        ReadRecord();
        // Only bytes 6 and 7 are read, and their value goes into pendingCount.
        pendingCount = BitConverter.ToUInt16(recordData, 6);
    }

    private string ReadSeriesText()
    {
        ReadRecord();
        // Byte 2 is the character count and a nonzero byte 3 marks UTF-16, so five characters take
        // 10 bytes from offset 4 instead of 5 ASCII bytes.
        byte length = recordData[2];
        if (length == 0)
        {
            return "";
        }
        if (recordData[3] != 0)
        {
            return Encoding.Unicode.GetString(recordData, 4, 2 * length);
        }
        return Encoding.ASCII.GetString(recordData, 4, length);
    }

    private void ReadLinkedData(CellRecord4 series)
    {
        ReadRecord();
        // Bytes 6 and 7 hold the formula length and bytes 4 and 5 the number format index; a zero
        // length attaches nothing.
        int formulaLength = BitConverter.ToUInt16(recordData, 6);
        int formatIndex = BitConverter.ToUInt16(recordData, 4);
        if (formulaLength == 0)
        {
            return;
        }

        // The copy starts at the two length bytes, so formula[2] is the first token byte; a length
        // of 7 copies 9 bytes.
        byte[] formula = new byte[formulaLength + 2];
        Array.Copy(recordData, 6, formula, 0, formulaLength + 2);
        IRecordList tokens = ByteSink2.Create(formatTable, Context2);
        switch (formula[2])
        {
            case 57:
            case 89:
            case 121:
                tokens.ResultKind(ResultKind.Text2);
                break;
            case 58:
            case 60:
            case 90:
            case 92:
            case 122:
            case 124:
                tokens.ResultKind(ResultKind.CellRef);
                // A reference token stays CellRef only when the formula is exactly 7 bytes long,
                // and the area form needs exactly 11; any other length falls back to Raw.
                if (formulaLength != 7)
                {
                    tokens.ResultKind(ResultKind.Raw);
                }
                break;
            case 59:
            case 61:
            case 91:
            case 93:
            case 123:
            case 125:
                tokens.ResultKind(ResultKind.AreaRef);
                if (formulaLength != 11)
                {
                    tokens.ResultKind(ResultKind.Raw);
                }
                break;
            default:
                tokens.ResultKind(ResultKind.Raw);
                break;
        }

        tokens.FormulaBytes(formula);
        // Byte 0 picks the destination: 0 title, which gets the raw formula bytes, 1 values with
        // the format index, 2 categories, 3 bubble sizes; other values attach nothing.
        switch (recordData[0])
        {
            case 0:
                series.SetTitle(formula);
                break;
            case 1:
                series.SetValues(tokens);
                series.NumberFormatIndex = formatIndex;
                break;
            case 2:
                series.SetCategories(tokens);
                break;
            case 3:
                series.SetBubbleSizes(tokens);
                break;
        }
    }

    private void ReadSheetProperties(BaseRecord3 sheet)
    {
        ReadRecord();
        // Bit 2 of byte 0 and bit 0 of byte 2 give the two sheet options.
        sheet.SetNotSizeWithWindow((recordData[0] & 4) != 0);
        sheet.SetBlanksAsZero((recordData[2] & 1) != 0);
    }
}

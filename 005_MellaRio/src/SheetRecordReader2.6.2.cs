/*
 * Reads a run of chart records from the binary stream and hands their values to a record sink, to
 * `Context` or to text and frame objects. Every parser first calls `ReadRecord` to fill the shared
 * `recordData`, then decodes fixed offsets and flag bits. Some methods peek at the next two-byte
 * type with `reader.ReadUInt16(buffer)` and call `reader.Skip(-2)` to rewind when it is not
 * theirs. Nested blocks open with type 4147 and close with 4148, tracked by a depth counter. Types
 * 10 and 574 inside a block raise `IOException`, and unknown types are skipped by their length.
 */
using System;
using System.Collections;
using System.IO;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetRecordReader2
{
    private void ParseNumericValues(IRecordSink sink)
    {
        ReadRecord();
        // Byte 40 holds the flags. Bits 0 to 4 each suppress one of five doubles, at offsets 0, 8,
        // 16, 24 and 32. Bit 5 marks log scale, where each stored double is a base-10 exponent, so
        // a stored 2 gives 100. Bit 6 reverses the axis and bit 7 sets crossing at the maximum.
        byte flags = recordData[40];
        bool isLogScale = (flags & 32) != 0;
        sink.SetLogScale(isLogScale);

        if ((flags & 1) == 0)
        {
            if (isLogScale)
            {
                sink.SetMinimum(Math.Pow(10d, BitConverter.ToDouble(recordData, 0)));
            }
            else
            {
                sink.SetMinimum(BitConverter.ToDouble(recordData, 0));
            }
        }

        if ((flags & 2) == 0)
        {
            if (isLogScale)
            {
                sink.SetMaximum(Math.Pow(10d, BitConverter.ToDouble(recordData, 8)));
            }
            else
            {
                sink.SetMaximum(BitConverter.ToDouble(recordData, 8));
            }
        }

        if ((flags & 4) == 0)
        {
            if (isLogScale)
            {
                sink.SetMajorUnit(Math.Pow(10d, BitConverter.ToDouble(recordData, 16)));
            }
            else
            {
                sink.SetMajorUnit(BitConverter.ToDouble(recordData, 16));
            }
        }

        if ((flags & 8) == 0)
        {
            if (isLogScale)
            {
                sink.SetMinorUnit(Math.Pow(10d, BitConverter.ToDouble(recordData, 24)));
            }
            else
            {
                sink.SetMinorUnit(BitConverter.ToDouble(recordData, 24));
            }
        }

        if ((flags & 16) == 0)
        {
            if (isLogScale)
            {
                sink.SetCrossValue(Math.Pow(10d, BitConverter.ToDouble(recordData, 32)));
            }
            else
            {
                sink.SetCrossValue(BitConverter.ToDouble(recordData, 32));
            }
        }

        sink.SetReversed((flags & 64) != 0);
        // When bit 7 is clear, no crossing is set, so whatever the sink already holds stays in
        // place.
        if ((flags & 128) != 0)
        {
            sink.SetCrosses(AxisCrosses.Maximum);
        }
    }

    private void ParseRecordBody(IRecordSink sink)
    {
        ReadRecord();
        // The frame kind comes from this record, but the type read next must be 4103 or the stream
        // is rejected.
        byte frameKind = recordData[0];
        ushort type = reader.ReadUInt16(buffer);
        if (type != 4103)
        {
            throw new IOException(RecordTableEnumerator.GetString("", 18));
        }

        // Kinds 0 to 2 return right after their format is applied. Only kind 3 goes on to require
        // a 4106 record and then an optional 4198.
        switch (frameKind)
        {
            case 0:
                ApplyCellFormat(sink);
                return;
            case 1:
                CellFormat6 primaryLine = new CellFormat6(Context, sink);
                ApplyBorderFormat(primaryLine);
                sink.SetPrimaryLine(primaryLine);
                return;
            case 2:
                CellFormat6 secondaryLine = new CellFormat6(Context, sink);
                ApplyBorderFormat(secondaryLine);
                sink.SetSecondaryLine(secondaryLine);
                return;
            case 3:
                if (sink.GetBorderKind() == BorderKind.Secondary)
                {
                    ApplyBorderFormat(Context.GetSecondaryArea().GetLine());
                }
                else
                {
                    // Only the primary path sets `HasPendingCells`; the secondary path leaves it
                    // unchanged.
                    HasPendingCells = true;
                    ApplyBorderFormat(Context.GetPrimaryArea().GetLine());
                }
                break;
            default:
                throw new IOException(RecordTableEnumerator.GetString("", 18));
        }

        type = reader.ReadUInt16(buffer);
        if (type != 4106)
        {
            throw new IOException(RecordTableEnumerator.GetString("", 18));
        }

        // The sink's border kind picks the area. Any value other than `Secondary` falls back to
        // the primary area.
        BaseSettings area;
        switch (sink.GetBorderKind())
        {
            case BorderKind.Secondary:
                area = Context.GetSecondaryArea();
                break;
            default:
                area = Context.GetPrimaryArea();
                break;
        }
        ApplyFontFormat(area);

        type = reader.ReadUInt16(buffer);
        if (type == 4198)
        {
            ReadRichString(area);
            return;
        }
        // The next type was not 4198, so the two type bytes are rewound and the next reader sees
        // them again.
        reader.Skip(-2);
    }

    private void ParseFlagValues(IRecordSink sink)
    {
        ReadRecord();
        // Byte 6 holds the flags: bit 2 reversed, bit 0 between categories, and bit 1 crossing at
        // the maximum. When bit 1 is clear, the crossing comes from offset 0.
        sink.SetReversed((recordData[6] & 4) != 0);
        sink.SetBetweenCategories((recordData[6] & 1) != 0);
        if ((recordData[6] & 2) != 0)
        {
            sink.SetCrosses(AxisCrosses.Maximum);
        }
        else
        {
            sink.SetCrossesAt(BitConverter.ToUInt16(recordData, 0));
        }

        ushort labelFrequency = BitConverter.ToUInt16(recordData, 2);
        // A label frequency of 1 is not forwarded, so the sink keeps its own value. For example, a
        // value of 3 is passed on.
        if (labelFrequency != 1)
        {
            sink.SetLabelFrequency(labelFrequency);
        }
        sink.SetMarkFrequency(BitConverter.ToUInt16(recordData, 4));
    }

    private DateTime ConvertDate(int value, Alignment unit)
    {
        // Day counts depend on the workbook's date system, so they go through `DateConverter`.
        // Months and years count from 1 January 1900, so 3 months gives 1 April 1900. Any other
        // unit returns 1 January 1900 unchanged.
        if (unit == Alignment.Days)
        {
            return DateConverter.ToDateTime((double)value, formatTable.GetWorkbook().GetSettings().GetDateSystem());
        }

        DateTime date = new DateTime(1900, 1, 1);
        switch (unit)
        {
            case Alignment.Months:
                date = date.AddMonths(value);
                break;
            case Alignment.Years:
                date = date.AddYears(value);
                break;
        }
        return date;
    }

    private void ParseStyleValues(IRecordSink sink)
    {
        ReadRecord();
        // Byte 16 holds the flags. Bit 4 marks a date axis and bit 7 automatic; when both are set,
        // the date axis wins. Bits 0 to 3 suppress minimum, maximum, major and minor.
        bool isDateAxis = (recordData[16] & 16) != 0;
        bool isAutoDate = (recordData[16] & 128) != 0;

        if (isDateAxis)
        {
            sink.SetAxisType(Alignment3.Time);
        }
        else if (isAutoDate)
        {
            sink.SetAxisType(Alignment3.Automatic);
        }
        else
        {
            sink.SetAxisType(Alignment3.Category);
        }

        // The base unit must be set before the minimum and maximum, because date conversion below
        // reads it back from the sink.
        sink.SetBaseUnit(GetStyleAt(recordData[12]));
        sink.SetBaseUnitAuto((recordData[16] & 32) != 0);

        if ((recordData[16] & 1) != 1)
        {
            // Offsets 0 and 2 are unsigned 16-bit, so bounds range from 0 to 65535. On a date axis
            // with non-numeric values, they are converted to dates in the sink's base unit.
            int minimum = BitConverter.ToUInt16(recordData, 0);
            if (!isDateAxis || sink.UsesNumericValues())
            {
                sink.SetMinimum(minimum);
            }
            else
            {
                sink.SetMinimum(ConvertDate(minimum, sink.GetBaseUnit()));
            }
        }

        if ((recordData[16] & 2) != 2)
        {
            int maximum = BitConverter.ToUInt16(recordData, 2);
            if (!isDateAxis || sink.UsesNumericValues())
            {
                sink.SetMaximum(maximum);
            }
            else
            {
                sink.SetMaximum(ConvertDate(maximum, sink.GetBaseUnit()));
            }
        }

        if ((recordData[16] & 4) != 4)
        {
            // Major step sits at offset 4 with its time unit at byte 6. Minor step sits at offset
            // 8 with its unit at byte 10. Writing an explicit step also clears its auto flag.
            sink.SetMajorStep(BitConverter.ToUInt16(recordData, 4));
            sink.SetMajorStepAuto(false);
            sink.SetMajorTimeUnit(GetStyleAt(recordData[6]));
        }

        if ((recordData[16] & 8) != 8)
        {
            sink.SetMinorStep(BitConverter.ToUInt16(recordData, 8));
            sink.SetMinorStepAuto(false);
            sink.SetMinorTimeUnit(GetStyleAt(recordData[10]));
        }

        // Bit 6 requests automatic crossing; otherwise the crossing value is read from offset 14.
        if ((recordData[16] & 64) == 64)
        {
            sink.AutoCrosses = true;
        }
        else
        {
            sink.SetCrossesAt(BitConverter.ToUInt16(recordData, 14));
        }
    }

    private void ReadHeaderFlag()
    {
        ReadRecord();
        // `IsSimple` is true only when the first byte equals exactly 2.
        IsSimple = recordData[0] == 2;
    }

    private void ReadProtectionState()
    {
        ReadRecord();
        Context.SetChartFlags(recordData[0]);
        // The left, top and size settings become manual only when bits 3 and 4 are both set, that
        // is, when the masked value equals 24.
        if ((recordData[0] & 24) == 24)
        {
            Context.GetPlotOptions().SetAutoLeft(false);
            Context.GetPlotOptions().SetAutoTop(false);
            Context.GetPlotOptions().SetAutoSize(false);
        }

        // Byte 2 values 0, 1 and 2 map to gap, zero and interpolated. Any other value leaves the
        // blank mode as it was.
        switch (recordData[2])
        {
            case 0:
                Context.SetBlankMode(FillKind2.Gap);
                break;
            case 1:
                Context.SetBlankMode(FillKind2.Zero);
                break;
            case 2:
                Context.SetBlankMode(FillKind2.Interpolated);
                break;
        }
    }

    private int ToPixels(byte[] data, int offset)
    {
        // Reads 16.16 fixed point: the integer part is at offset+2 and the fraction over 65536 is
        // at offset. It converts points to pixels, rounding half up. For example, integer 72 with
        // fraction 32768 is 72.5 points; at 96 dpi that gives 72.5·96/72 + 0.5 = 97.17, which
        // becomes 97.
        double points = BitConverter.ToUInt16(data, offset + 2) + BitConverter.ToUInt16(data, offset) / 65536f;
        return (int)(points * formatTable.GetDpi() / 72d + 0.5);
    }

    internal void ReadChartBounds()
    {
        // Only the first chart on a chart sheet gets a manual plot layout from all four fields.
        // Any other chart keeps just the fields at offsets 8 and 12 as `ChartLeft` and `ChartTop`.
        if (Context2.GetSheetKind() == SheetKind.Chart && ReferenceEquals(Context, Context2.GetCharts().GetItem(0)))
        {
            ReadRecord();
            var layout = Context.GetChart().GetPlotArea().GetLayout();
            layout.SetMode(DirectionKind.Manual);
            layout.SetLeft(ToPixels(recordData, 0));
            layout.SetTop(ToPixels(recordData, 4));
            layout.SetWidth(ToPixels(recordData, 8));
            layout.SetHeight(ToPixels(recordData, 12));
            return;
        }

        ReadRecord();
        ChartLeft = ToPixels(recordData, 8);
        ChartTop = ToPixels(recordData, 12);
    }

    private void ReadWindowState()
    {
        ReadRecord();
        // These offsets use the same 16.16 layout as `ToPixels` but are stored without pixel
        // conversion.
        Context.SetOffsetX(BitConverter.ToUInt16(recordData, 2) + BitConverter.ToUInt16(recordData, 0) / 65536f);
        Context.SetOffsetY(BitConverter.ToUInt16(recordData, 6) + BitConverter.ToUInt16(recordData, 4) / 65536f);
        recordType = reader.ReadUInt16(buffer);
        // With no 4146 frame after this record, the chart area gets a non-automatic line and no
        // fill pattern. The peeked type is then rewound.
        if (recordType != 4146)
        {
            Context.GetChartArea().GetLine().SetAutoMode(false);
            Context.GetChartArea().GetArea().SetPattern(FillPattern.None);
            reader.Skip(-2);
            return;
        }

        ReadCellRecords((BaseRecord3)Context.GetChartArea());
        // The filled flag is derived from the frame just read, so it must follow
        // `ReadCellRecords`.
        Context.SetFilled(!Context.GetChartArea().GetArea().HasNoFill());
    }

    private void ReadCellRecords(BaseRecord3 record)
    {
        ReadFrame(record);
        // Depth reaches 1 at the first 4147 and the loop returns when a 4148 brings it back to 0.
        // A 4148 seen before any 4147 drops depth to -1, so the loop does not return there.
        int depth = 0;
        while (true)
        {
            recordType = reader.ReadUInt16(buffer);
            switch (recordType)
            {
                case 10:
                case 574:
                    throw new IOException(RecordTableEnumerator.GetString("", 9));
                case 4103:
                    ApplyBorderFormat(record.GetLine());
                    break;
                case 4106:
                    ApplyFontFormat(record.GetArea());
                    break;
                case 4147:
                    depth++;
                    WriteTwoBytes();
                    break;
                case 4148:
                    ReadEndRecord();
                    depth--;
                    if (depth == 0)
                    {
                        return;
                    }
                    break;
                case 4198:
                    ReadRichString(record.GetArea());
                    break;
                default:
                    // An unknown type is followed by its two-byte length, and the body is skipped
                    // by that length.
                    recordLength = reader.ReadUInt16(buffer);
                    reader.Skip(recordLength);
                    break;
            }
        }
    }

    private void ReadFormatRecords()
    {
        ReadRecord();
        byte kind = recordData[0];
        // The next type is read into `recordType` before attributes are parsed into the new text
        // record. That record starts out visible.
        recordType = reader.ReadUInt16(buffer);
        ChartTextRecord text = new ChartTextRecord(formatTable, Context);
        text.IsVisible(true);
        ReadCellAttributes(text, false);

        switch (kind)
        {
            case 0:
            case 1:
                // Kinds 0 and 1 are kept in `FormatTable` under their kind only when the style is
                // defined. The table is created on first use, and `Hashtable.Add` throws if a kind
                // repeats. Any kind above 3 discards the text.
                if (text.Style() != null && text.Style().IsDefined)
                {
                    if (FormatTable == null)
                    {
                        FormatTable = new Hashtable();
                    }
                    FormatTable.Add((int)kind, text);
                }
                break;
            case 2:
                text.WriteBody((BaseRecord3)Context.GetChartArea(), false, false);
                break;
            case 3:
                // A font index of -1 means none was read, so the chart area keeps its font.
                if (text.GetFontIndex() != -1)
                {
                    Context.GetChartArea().SetFontIndex(text.GetFontIndex());
                }
                break;
        }
    }

    private void ReadCellAttributes(ChartTextRecord text, bool isNested)
    {
        ReadCellAttributes(text);
        int depth = 0;
        while (true)
        {
            recordType = reader.ReadUInt16(buffer);
            switch (recordType)
            {
                case 10:
                case 574:
                    throw new IOException(RecordTableEnumerator.GetString("", 0));
                case 2155:
                    ReadTextBody(text.CurrentStyle());
                    break;
                case 2205:
                    ReadRecord();
                    // Copies only the first `recordLength` bytes, so each array matches the
                    // current record's size rather than the buffer's.
                    text.PayloadBytes = new byte[recordLength];
                    Array.Copy(recordData, 0, text.PayloadBytes, 0, recordLength);
                    break;
                case 2213:
                    ReadRecord();
                    text.NameBytes = new byte[recordLength];
                    Array.Copy(recordData, 0, text.NameBytes, 0, recordLength);
                    break;
                case 4109:
                    text.SetSeriesText(ReadSeriesText());
                    break;
                case 4134:
                    text.SetFontIndex(ReadRecordIndex());
                    text.Value = GetFontAt(text.GetFontIndex());
                    break;
                case 4135:
                    ReadAnchorPosition(text.Style());
                    // Styles with link kind 4 on invisible text are collected in `ChildRecords`,
                    // which is created on first use.
                    if (text.Style().LinkKind == 4 && !text.IsVisible())
                    {
                        if (ChildRecords == null)
                        {
                            ChildRecords = new ArrayList();
                        }
                        ChildRecords.Add(text.Style());
                    }
                    break;
                case 4146:
                    // `IsFinal` is set before the nested frame is read, so it holds while that
                    // frame is parsed.
                    text.IsFinal = true;
                    ReadCellRecords((BaseRecord3)text);
                    break;
                case 4147:
                    WriteTwoBytes();
                    depth++;
                    break;
                case 4148:
                    ReadEndRecord();
                    depth--;
                    if (depth == 0)
                    {
                        return;
                    }
                    break;
                case 4175:
                    ReadMargins((BaseRecord3)text, isNested);
                    break;
                case 4176:
                    ReadRangeList(text);
                    break;
                case 4177:
                    ReadRecordBody(text);
                    break;
                default:
                    recordLength = reader.ReadUInt16(buffer);
                    reader.Skip(recordLength);
                    break;
            }
        }
    }
}

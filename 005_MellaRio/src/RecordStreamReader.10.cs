/*
 * Reads binary records from a RecordReader4 and turns them into sheet settings, raw record lists
 * and rule objects attached to cell ranges. Every reader first calls ReadRecordBody, which fills
 * agez with the current record body; agex is treated as that body's length, and agew holds the
 * last record id read. ReadSheetBlock registers a range with its bounds and then pulls the
 * following records whose id is 2170. Each of those goes through ReadCellRecord, which uses
 * SkipRecordChildren for the format block and ends in ReadRecordField to set the rule kind and its
 * parameters.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class RecordStreamReader
{
    /// <summary>
    /// Fills ager from a header body: flags, calculation mode, default width and height, outline
    /// level and, for bodies longer than 10 bytes, two limits.
    /// </summary>
    private void ReadHeader(RecordReader4 reader)
    {
        this.ReadRecordBody(reader);
        // Only the low ten bits of the first two bytes are stored as flags; bit 3 of byte 1 (bit
        // 11 of the same value) is handled separately just below.
        this.ager.SetFlags((ushort)(BitConverter.ToUInt16(this.agez, 0) & 0x3ff));
        if ((this.agez[1] & 8) != 0)
        {
            this.ager.SetCalcMode(CalcMode.Manual);
        }
        this.ager.SetDefaultWidth(BitConverter.ToUInt16(this.agez, 2));
        this.ager.SetDefaultHeight(this.agez[4] & 0xff);
        this.ager.SetOutlineLevel(this.agez[6]);
        // The limit fields at offsets 10 to 13 are read only when the body goes past offset 10,
        // which keeps short header bodies from being read out of range.
        if (this.agex <= 10)
        {
            return;
        }
        // A zero limit means absent, so the existing value is kept; for example bytes 10–11
        // holding 0 and bytes 12–13 holding 300 change only GetLimits()[0], setting it to 300.
        int value = BitConverter.ToUInt16(this.agez, 10);
        if (value != 0)
        {
            this.ager.GetLimits()[1] = value;
        }
        value = BitConverter.ToUInt16(this.agez, 12);
        if (value != 0)
        {
            this.ager.GetLimits()[0] = value;
        }
    }

    /// <summary>
    /// Copies a run of records into ager's record list as id- and length-prefixed byte arrays. The
    /// record with id 0x1aa is expected to be the current one, with its id already consumed by the
    /// caller. The loop ends after adding the record with id 0x1ab, so that closing record is also
    /// part of the list.
    /// </summary>
    private void WriteRecordList(RecordReader4 reader)
    {
        this.AppendRecord(reader, 0x1aa);
        this.ager.GetRecords().Add(this.agez);
        do
        {
            this.agew = reader.ReadRecordId(this.agey);
            this.AppendRecord(reader, this.agew);
            this.ager.GetRecords().Add(this.agez);
        }
        while (this.agew != 0x1ab);
    }

    /// <summary>
    /// Reads the next record id and leaves that record in agez as a prefixed copy; unlike
    /// WriteRecordList it adds nothing to a list.
    /// </summary>
    internal void WriteRecordId(RecordReader4 reader)
    {
        this.agew = reader.ReadRecordId(this.agey);
        this.AppendRecord(reader, this.agew);
    }

    /// <summary>
    /// Replaces agez with a new array: a two-byte recordId, a two-byte body length, then the body,
    /// with the numbers in BitConverter's machine byte order. For example, a 3-byte body gives a
    /// 7-byte array whose bytes 2–3 hold 3.
    /// </summary>
    internal void AppendRecord(RecordReader4 reader, int recordId)
    {
        this.ReadRecordBody(reader);
        if (this.agez != null && this.agez.Length > 0)
        {
            byte[] buffer = new byte[this.agez.Length + 4];
            Array.Copy(BitConverter.GetBytes((ushort)recordId), 0, buffer, 0, 2);
            Array.Copy(BitConverter.GetBytes((ushort)this.agez.Length), 0, buffer, 2, 2);
            Array.Copy(this.agez, 0, buffer, 4, this.agez.Length);
            this.agez = buffer;
            return;
        }
        // A null or empty body becomes a 4-byte array with the id and a length of zero, since a
        // new array starts zeroed.
        this.agez = new byte[4];
        Array.Copy(BitConverter.GetBytes((ushort)recordId), 0, this.agez, 0, 2);
    }

    /// <summary>
    /// Registers the next range of the sheet's RowList, maps a key from the body to that range's
    /// index in ageu, reads its bounds and then reads up to cellCount following cell records.
    /// </summary>
    private void ReadSheetBlock(RecordReader4 reader)
    {
        this.ReadRecordBody(reader);
        RowList rows = this.ager.GetRowList();
        int rangeIndex = rows.NextIndex();
        CellRange2 range = rows.GetRange(rangeIndex);
        int index = 12;
        // The cell count comes from bytes 12–13; bytes 14–15 carry the enabled bit in bit 0 and
        // the ageu key in the remaining bits.
        int cellCount = BitConverter.ToUInt16(this.agez, index);
        range.IsEnabled = (this.agez[14] & 1) != 0;
        int key = BitConverter.ToUInt16(this.agez, index + 2) >> 1;
        this.ageu[key] = rangeIndex;
        index += 12;
        // The declared bounds count is capped by how many 8-byte entries fit after the count
        // field. For example, with agex 42 and a declared count of 5, only (42 − 24 − 2) / 8 = 2
        // bounds are read.
        int boundsCount = Math.Min((int)BitConverter.ToUInt16(this.agez, index), (this.agex - index - 2) / 8);
        index += 2;
        for (int i = 0; i < boundsCount; i++)
        {
            Bounds2 bounds = default(Bounds2);
            bounds.Left = BitConverter.ToUInt16(this.agez, index);
            bounds.Top = BitConverter.ToUInt16(this.agez, index + 2);
            bounds.Right = BitConverter.ToUInt16(this.agez, index + 4);
            bounds.Bottom = BitConverter.ToUInt16(this.agez, index + 6);
            range.BoundsList.Add(bounds);
            index += 8;
        }
        for (int i = 0; i < cellCount; i++)
        {
            this.agew = reader.ReadRecordId(this.agey);
            // Reading stops at the first record whose id is not 2170. Seeking back two bytes
            // un-reads that id so the caller can dispatch the record, even if fewer than cellCount
            // cells were read.
            if (this.agew != 2170)
            {
                reader.Seek(-2);
                return;
            }
            CellCursor cursor = new CellCursor(range);
            range.AddCursor(cursor);
            this.ReadCellRecord(reader, cursor);
        }
    }

    /// <summary>
    /// Parses a record chain into comment starting at offset. If the chain used exactly
    /// expectedLength bytes, the offset after it is returned. Otherwise it skips 6 bytes, reads a
    /// two-byte length, and applies a FlagHandler read over that many bytes, returning the offset
    /// after it.
    /// </summary>
    private int ProcessNestedRecord(int offset, CellComment comment, int expectedLength)
    {
        int start = offset;
        offset = this.ParseRecordChain(this.agez, offset, comment);
        int length = offset - start;
        if (expectedLength == length)
        {
            return offset;
        }
        offset += 6;
        length = BitConverter.ToUInt16(this.agez, offset);
        offset += 2;
        FlagHandler handler = this.ReadFlagHandler(this.agez, ref offset, length);
        handler.ApplyTo(comment);
        return offset;
    }

    /// <summary>
    /// Reads a block whose two-byte length sits at offset, with 4 bytes of header before its
    /// content, parses that content into comment and returns the offset after the block.
    /// </summary>
    private int SkipRecordChildren(int offset, CellComment comment)
    {
        int remaining = BitConverter.ToUInt16(this.agez, offset);
        int length = remaining;
        int start = offset;
        offset += 4;
        // An empty block still takes 6 bytes in total, the 4 header bytes plus 2 more.
        if (remaining == 0)
        {
            offset += 2;
            return offset;
        }
        int before = offset;
        offset = this.ParseRecordChain(this.agez, offset, comment);
        // remaining now holds the bytes left after the chain; zero means the chain filled the
        // block exactly.
        remaining -= offset - before;
        if (remaining == 0)
        {
            return offset;
        }
        offset += 6;
        remaining = BitConverter.ToUInt16(this.agez, offset);
        offset += 2;
        FlagHandler handler = this.ReadFlagHandler(this.agez, ref offset, remaining);
        handler.ApplyTo(comment);
        // If the flag data ends exactly at the declared end, that offset is kept; otherwise the
        // offset moves to two bytes past it. For example, with a start of 18 and a length of 20
        // the result is 42 or else 44.
        if (start + 4 + length != offset)
        {
            offset = start + 6 + length;
        }
        return offset;
    }

    /// <summary>
    /// Parses one rule record into cursor. Fixed fields come first: byte 12 holds the rule type,
    /// byte 13 the operator, and bytes 14–15 and 16–17 the two formula lengths. A format block
    /// starting at offset 18 follows, then the formulas and further data, each found by advancing
    /// index in the order written here.
    /// </summary>
    private void ReadCellRecord(RecordReader4 reader, CellCursor cursor)
    {
        this.ReadRecordBody(reader);
        cursor.Operator = ByteText.ToOperator(this.agez[13]);
        int index = 18;
        // The format block has to be passed before the formulas can be read, because they begin
        // right after it.
        index = this.SkipRecordChildren(index, cursor.GetFormat());
        int length = BitConverter.ToUInt16(this.agez, 14);
        if (length != 0)
        {
            // Each stored formula keeps a two-byte length prefix ahead of its bytes; only the low
            // two bytes of the int length are copied. A zero length stores nothing but still
            // leaves index in place for the next field.
            byte[] first = new byte[length + 2];
            Array.Copy(BitConverter.GetBytes(length), 0, first, 0, 2);
            Array.Copy(this.agez, index, first, 2, length);
            cursor.SetFirstFormula(first);
        }
        index += length;
        length = BitConverter.ToUInt16(this.agez, 16);
        if (length != 0)
        {
            byte[] second = new byte[length + 2];
            Array.Copy(BitConverter.GetBytes(length), 0, second, 0, 2);
            Array.Copy(this.agez, index, second, 2, length);
            cursor.SetSecondFormula(second);
        }
        index += length;
        // A length-prefixed field that is skipped without being read; the stop-if-true flag is bit
        // 1 of the byte right after it.
        length = BitConverter.ToUInt16(this.agez, index);
        index += 2 + length;
        cursor.SetStopIfTrue((this.agez[index] & 2) != 0);
        index++;
        cursor.SetPriority((int)BitConverter.ToUInt16(this.agez, index));
        index += 2;
        // A priority above the sheet's maximum raises that maximum to priority + 1. For example, a
        // priority of 7 against a maximum of 5 sets the maximum to 8.
        if (cursor.GetPriority() > cursor.Owner.Sheet.GetMaxPriority())
        {
            cursor.Owner.Sheet.SetMaxPriority(cursor.GetPriority() + 1);
        }
        // Only rule types 1 and 2 set a kind here; ReadRecordField may then change it, and it uses
        // the same byte to choose which parameter block to read.
        byte ruleType = this.agez[12];
        if (ruleType == 1)
        {
            cursor.Kind = RecordKind.CellValue;
        }
        else if (ruleType == 2)
        {
            cursor.Kind = RecordKind.Formula;
        }
        int template = BitConverter.ToUInt16(this.agez, index);
        index += 2;
        this.ReadRecordField(cursor, template, index, true, (int)this.agez[12]);
    }

    /// <summary>
    /// Sets cursor.Kind from template and reads template-specific data from the byte after offset.
    /// It then skips that 16-byte area and, when readParameters is true, reads the parameter block
    /// chosen by parameterKind. A template with no case here leaves Kind unchanged.
    /// </summary>
    private void ReadRecordField(CellCursor cursor, int template, int offset, bool readParameters, int parameterKind)
    {
        int key = 2;
        offset++;
        switch (template)
        {
            case 0:
                // Template 0 keeps a Formula kind set earlier by ReadCellRecord and otherwise
                // becomes CellValue.
                if (cursor.Kind != RecordKind.Formula)
                {
                    cursor.Kind = RecordKind.CellValue;
                }
                break;

            case 1:
                cursor.Kind = RecordKind.Formula;
                break;

            case 2:
                {
                    cursor.Kind = RecordKind.ColorScale;
                    FormulaRecord4 colorScale = new FormulaRecord4(this.agep.GetWorkbook(), cursor);
                    cursor.SetColorScale(colorScale);
                    break;
                }
            case 3:
                {
                    cursor.Kind = RecordKind.DataBar;
                    CellModel dataBar = new CellModel(this.agep.GetWorkbook(), cursor);
                    cursor.SetDataBar(dataBar);
                    break;
                }
            case 4:
                {
                    cursor.Kind = RecordKind.IconSet;
                    RowData iconSet = new RowData(cursor);
                    cursor.SetIconSet(iconSet);
                    break;
                }
            case 5:
                {
                    cursor.Kind = RecordKind.TopBottom;
                    ElementInfo topBottom = new ElementInfo();
                    cursor.SetTopBottom(topBottom);
                    // Bit 0 clear means top, bit 1 set means percent, and the rank is the two
                    // bytes after the flag byte.
                    topBottom.SetTop((this.agez[offset] & 1) == 0);
                    topBottom.SetPercent((this.agez[offset] & 2) != 0);
                    topBottom.SetRank((int)BitConverter.ToUInt16(this.agez, offset + 1));
                    break;
                }
            case 7:
                cursor.Kind = RecordKind.UniqueValues;
                break;

            case 8:
                {
                    byte textKind = this.agez[offset];
                    switch (textKind)
                    {
                        case 0:
                        case 1:
                            {
                                // The text comes from the current formula text, not from the
                                // record. The upper-cased formula is searched for the string
                                // DecodeString returns, and the original-case characters from
                                // seven past that match up to the next comma are kept, prefixed
                                // with the same decoded string.
                                string text = null;
                                if (cursor.GetFirstFormula() != null)
                                {
                                    string formula = cursor.GetFormulaText();
                                    if (formula != null)
                                    {
                                        string upper = formula.ToUpper();
                                        int start = upper.IndexOf(RecordTableEnumerator.DecodeString("", key));
                                        if (start != -1)
                                        {
                                            int end = upper.IndexOf(',', start);
                                            if (end != -1)
                                            {
                                                text = RecordTableEnumerator.DecodeString("", key) + formula.Substring(start + 7, end - (start + 7));
                                            }
                                        }
                                    }
                                }
                                // If no text was found, for example when there is no first formula
                                // or no comma, the kind stays as it was.
                                if (text != null)
                                {
                                    cursor.SetText(text);
                                    byte op = this.agez[offset];
                                    if (op == 0)
                                    {
                                        cursor.Kind = RecordKind.ContainsText;
                                    }
                                    else if (op == 1)
                                    {
                                        cursor.Kind = RecordKind.NotContainsText;
                                    }
                                }
                                break;
                            }
                        case 2:
                        case 3:
                            {
                                string text = null;
                                if (cursor.GetFirstFormula() != null)
                                {
                                    string formula = cursor.GetFormulaText();
                                    if (formula != null)
                                    {
                                        // Here the last match in the original-case formula is used
                                        // and must be past position 1; the text runs from the
                                        // match to the end of the formula.
                                        int position = formula.LastIndexOf(RecordTableEnumerator.DecodeString("", key));
                                        if (position > 1)
                                        {
                                            text = formula.Substring(position);
                                        }
                                    }
                                }
                                if (text != null)
                                {
                                    cursor.SetText(text);
                                    byte op = this.agez[offset];
                                    if (op == 2)
                                    {
                                        cursor.Kind = RecordKind.BeginsWith;
                                    }
                                    else if (op == 3)
                                    {
                                        cursor.Kind = RecordKind.EndsWith;
                                    }
                                }
                                break;
                            }
                    }
                    break;
                }
            case 9:
                cursor.Kind = RecordKind.ContainsBlanks;
                break;

            case 10:
                cursor.Kind = RecordKind.NotContainsBlanks;
                break;

            case 11:
                cursor.Kind = RecordKind.ContainsErrors;
                break;

            case 12:
                cursor.Kind = RecordKind.NotContainsErrors;
                break;

            case 15:
                cursor.Kind = RecordKind.TimePeriod;
                cursor.SetTimePeriod(RecordOption.Today);
                break;

            case 16:
                cursor.Kind = RecordKind.TimePeriod;
                cursor.SetTimePeriod(RecordOption.Tomorrow);
                break;

            case 17:
                cursor.Kind = RecordKind.TimePeriod;
                cursor.SetTimePeriod(RecordOption.Yesterday);
                break;

            case 18:
                cursor.Kind = RecordKind.TimePeriod;
                cursor.SetTimePeriod(RecordOption.Last7Days);
                break;

            case 19:
                cursor.Kind = RecordKind.TimePeriod;
                cursor.SetTimePeriod(RecordOption.LastMonth);
                break;

            case 20:
                cursor.Kind = RecordKind.TimePeriod;
                cursor.SetTimePeriod(RecordOption.NextMonth);
                break;

            case 21:
                cursor.Kind = RecordKind.TimePeriod;
                cursor.SetTimePeriod(RecordOption.ThisWeek);
                break;

            case 22:
                cursor.Kind = RecordKind.TimePeriod;
                cursor.SetTimePeriod(RecordOption.NextWeek);
                break;

            case 23:
                cursor.Kind = RecordKind.TimePeriod;
                cursor.SetTimePeriod(RecordOption.LastWeek);
                break;

            case 24:
                cursor.Kind = RecordKind.TimePeriod;
                cursor.SetTimePeriod(RecordOption.ThisMonth);
                break;

            case 25:
                cursor.Kind = RecordKind.AboveBelowAverage;
                cursor.GetAverage().SetAbove(true);
                cursor.GetAverage().SetEqual(false);
                // The two bytes at offset give the standard deviation for all four average
                // templates (25, 26, 29, 30), which differ only in the above and equal flags.
                cursor.GetAverage().SetStdDev((int)BitConverter.ToUInt16(this.agez, offset));
                break;

            case 26:
                cursor.Kind = RecordKind.AboveBelowAverage;
                cursor.GetAverage().SetAbove(false);
                cursor.GetAverage().SetEqual(false);
                cursor.GetAverage().SetStdDev((int)BitConverter.ToUInt16(this.agez, offset));
                break;

            case 27:
                cursor.Kind = RecordKind.DuplicateValues;
                break;

            case 29:
                cursor.Kind = RecordKind.AboveBelowAverage;
                cursor.GetAverage().SetAbove(true);
                cursor.GetAverage().SetEqual(true);
                cursor.GetAverage().SetStdDev((int)BitConverter.ToUInt16(this.agez, offset));
                break;

            case 30:
                cursor.Kind = RecordKind.AboveBelowAverage;
                cursor.GetAverage().SetAbove(false);
                cursor.GetAverage().SetEqual(true);
                cursor.GetAverage().SetStdDev((int)BitConverter.ToUInt16(this.agez, offset));
                break;
        }
        // The 16-byte template area is passed whether or not parameters follow, so the parameter
        // block starts right after it.
        offset += 16;
        if (!readParameters)
        {
            return;
        }
        switch (parameterKind)
        {
            case 3:
                {
                    // An object built for template 2 is reused; otherwise the kind is switched to
                    // ColorScale and a new one is attached.
                    FormulaRecord4 colorScale = null;
                    if (cursor.GetKind() == RecordKind.ColorScale)
                    {
                        colorScale = cursor.GetColorScale();
                    }
                    else
                    {
                        cursor.Kind = RecordKind.ColorScale;
                        colorScale = new FormulaRecord4(this.agep.GetWorkbook(), cursor);
                        cursor.SetColorScale(colorScale);
                    }
                    // The point count is the fourth byte of the block. Points are then read one
                    // after another, with EmitRecord returning the offset past each point and 8
                    // further bytes skipped after it.
                    int count = this.agez[offset + 3];
                    offset += 6;
                    for (int i = 0; i < count; i++)
                    {
                        CellData point = new CellData(cursor);
                        offset = this.EmitRecord(offset, point);
                        // Index 0 is the start, index 2 the end, and with exactly two points index
                        // 1 is also the end. For example, with count 3 the indexes map to start,
                        // middle and end; with count 2 they map to start and end.
                        if (i == 0)
                        {
                            colorScale.Start = point;
                        }
                        else if (i == 2 || count == 2)
                        {
                            colorScale.End = point;
                        }
                        else
                        {
                            colorScale.Middle = point;
                        }
                        offset += 8;
                    }
                    // Colors follow all the points in the same order and use the same start,
                    // middle and end mapping; each takes 8 skipped bytes and then 16 bytes passed
                    // to DecodeValue.
                    for (int i = 0; i < count; i++)
                    {
                        offset += 8;
                        ColorValue color = this.DecodeValue(this.agez, offset);
                        offset += 16;
                        if (i == 0)
                        {
                            colorScale.StartColor = color;
                        }
                        else if (i == 2 || count == 2)
                        {
                            colorScale.EndColor = color;
                        }
                        else
                        {
                            colorScale.MiddleColor = color;
                        }
                    }
                    return;
                }
            case 4:
                {
                    CellModel dataBar = null;
                    if (cursor.GetKind() == RecordKind.DataBar)
                    {
                        dataBar = cursor.GetDataBar();
                    }
                    else
                    {
                        cursor.Kind = RecordKind.DataBar;
                        dataBar = new CellModel(this.agep.GetWorkbook(), cursor);
                        cursor.SetDataBar(dataBar);
                    }
                    // The value is shown when bit 1 of the flag byte is clear. The minimum and
                    // maximum lengths are the next two bytes, then a 16-byte bar color, then the
                    // minimum point and the maximum point.
                    offset += 3;
                    dataBar.SetShowValue((this.agez[offset] & 2) == 0);
                    offset++;
                    dataBar.SetMinLength((int)this.agez[offset]);
                    dataBar.SetMaxLength((int)this.agez[offset + 1]);
                    offset += 2;
                    dataBar.SetBarColor(this.DecodeValue(this.agez, offset));
                    offset += 16;
                    CellData minPoint = new CellData(cursor);
                    offset = this.EmitRecord(offset, minPoint);
                    CellData maxPoint = new CellData(cursor);
                    offset = this.EmitRecord(offset, maxPoint);
                    dataBar.SetMaxPoint(maxPoint);
                    dataBar.SetMinPoint(minPoint);
                    return;
                }
            case 5:
                {
                    // A top/bottom object from template 5 is kept, and its flags and rank are
                    // overwritten from this block using the same bit meanings as the template
                    // data.
                    if (cursor.GetKind() != RecordKind.TopBottom)
                    {
                        cursor.Kind = RecordKind.TopBottom;
                        ElementInfo topBottom = new ElementInfo();
                        cursor.SetTopBottom(topBottom);
                    }
                    offset += 3;
                    cursor.GetTopBottom().SetTop((this.agez[offset] & 1) == 0);
                    cursor.GetTopBottom().SetPercent((this.agez[offset] & 2) != 0);
                    offset++;
                    cursor.GetTopBottom().SetRank((int)BitConverter.ToUInt16(this.agez, offset));
                    offset += 2;
                    return;
                }
            case 6:
                {
                    if (cursor.GetKind() != RecordKind.IconSet)
                    {
                        cursor.Kind = RecordKind.IconSet;
                        RowData iconSet = new RowData(cursor);
                        cursor.SetIconSet(iconSet);
                    }
                    // The block holds a criterion count, an icon set type byte and a flag byte
                    // (bit 0 clear shows the value, bit 2 reverses). Each criterion is followed by
                    // a byte that equals 1 for greater-or-equal and 4 more bytes that are skipped.
                    offset += 3;
                    int count = this.agez[offset];
                    offset++;
                    cursor.GetIconSet().SetIconSetType(ByteText.ToIconSetType((int)this.agez[offset]));
                    offset++;
                    cursor.GetIconSet().SetShowValue((this.agez[offset] & 1) == 0);
                    cursor.GetIconSet().SetReverse((this.agez[offset] & 4) != 0);
                    offset++;
                    for (int i = 0; i < count; i++)
                    {
                        CellData criterion = new CellData(cursor);
                        // The criterion is added to the icon set before EmitRecord fills it, so
                        // the criteria list keeps the order in which they appear in the record.
                        cursor.GetIconSet().GetCriteria().AddCriterion(criterion);
                        offset = this.EmitRecord(offset, criterion);
                        criterion.SetGreaterOrEqual(this.agez[offset] == 1);
                        offset += 5;
                    }
                    return;
                }
        }
    }
}

/*
 * Reads window settings, custom views and conditional formatting from a binary record stream into
 * the archive, rule and worksheet objects. Each reader first calls ReadPayload, which fills the
 * shared pdf buffer. It then decodes fields at fixed little-endian byte offsets, and payloadLength
 * bounds some of those reads. Because pdf is replaced by every read, a record must be fully
 * decoded before the next one is read. ReadConditionalFormats adds a format entry and reads its
 * cell ranges, then pulls the rule records that follow and passes each to ReadRule. ReadRule
 * parses the rule's formatting through ReadFormat and its kind-specific data through
 * ReadRuleDetails.
 */
using MellaRio.Core;
using MellaRio.Core.ConditionalFormatting;
using MellaRio.Core.Spreadsheet.Collections;
using System;

internal partial class RecordParser2
{
    /// <summary>
    /// Decodes one window record. The options word, the page-break flag, the top row, the left
    /// column and the grid colour come from the first seven bytes. The two zoom values are read
    /// only when the payload is longer than ten bytes.
    /// </summary>
    private void ReadWindowSettings(RecordStream2 stream)
    {
        this.ReadPayload(stream);
        // Only the low ten bits of the first word are kept as options. The page-break flag in bit
        // 3 of byte 1 (bit 11 of the word) is handled separately below.
        this.archive.SetOptions((ushort)(BitConverter.ToUInt16(this.pdf, 0) & 1023));
        if ((this.pdf[1] & 8) != 0)
        {
            this.archive.SetViewMode(SheetViewMode.PageBreakPreview);
        }
        this.archive.SetTopRow((int)BitConverter.ToUInt16(this.pdf, 2));
        // The left column is a single byte, so its value is always in the range 0 to 255.
        this.archive.SetLeftColumn(this.pdf[4] & 255);
        this.archive.SetGridColorIndex((int)this.pdf[6]);
        // Shorter payloads carry no zoom fields, so reading offsets 10 to 13 would run past the
        // data.
        if (this.payloadLength <= 10)
        {
            return;
        }
        int zoom = BitConverter.ToUInt16(this.pdf, 10);
        // A zero zoom leaves the archive's existing value in place. The word at offset 10 goes to
        // slot 1 and the word at offset 12 to slot 0.
        if (zoom != 0)
        {
            this.archive.Zoom()[1] = zoom;
        }
        zoom = BitConverter.ToUInt16(this.pdf, 12);
        if (zoom != 0)
        {
            this.archive.Zoom()[0] = zoom;
        }
    }

    /// <summary>
    /// Stores a run of custom-view records as raw bytes, each with its 4-byte header rebuilt. The
    /// run starts with id 426 and ends with the first record whose id is 427, and that closing
    /// record is included. Because the loop is a do-while, at least one record after the opening
    /// one is always read.
    /// </summary>
    private void ReadCustomViews(RecordStream2 stream)
    {
        this.ReadRecordWithHeader(stream, 426);
        this.archive.CustomViewRecords().Add(this.pdf);
        do
        {
            this.recordId = stream.ReadRecordId(this.headerBuffer);
            this.ReadRecordWithHeader(stream, (int)this.recordId);
            this.archive.CustomViewRecords().Add(this.pdf);
        }
        while (this.recordId != 427);
    }

    /// <summary>
    /// Reads the next record's id into recordId and leaves the record in pdf with its id and length
    /// prepended.
    /// </summary>
    internal void ReadNextRecord(RecordStream2 stream)
    {
        this.recordId = stream.ReadRecordId(this.headerBuffer);
        this.ReadRecordWithHeader(stream, (int)this.recordId);
    }

    /// <summary>
    /// Turns the payload in pdf into a header-plus-payload block: id (2 bytes), length (2 bytes),
    /// then the payload. For example, id 426 with a 10-byte payload gives 14 bytes: 426, 10, then
    /// the data. An empty or null payload gives 4 bytes holding the id and a zero length, because a
    /// new array starts zeroed.
    /// </summary>
    internal void ReadRecordWithHeader(RecordStream2 stream, int id)
    {
        this.ReadPayload(stream);
        if (this.pdf == null || this.pdf.Length == 0)
        {
            this.pdf = new byte[4];
            Array.Copy(BitConverter.GetBytes((ushort)id), 0, this.pdf, 0, 2);
            return;
        }
        byte[] array = new byte[this.pdf.Length + 4];
        Array.Copy(BitConverter.GetBytes((ushort)id), 0, array, 0, 2);
        Array.Copy(BitConverter.GetBytes((ushort)this.pdf.Length), 0, array, 2, 2);
        Array.Copy(this.pdf, 0, array, 4, this.pdf.Length);
        this.pdf = array;
    }

    /// <summary>
    /// Adds one conditional-format entry. The rule count is the word at offset 12 and the range
    /// count is the word at offset 24. The cell ranges follow as 8-byte groups of first row, last
    /// row, first column and last column. The rule records that follow in the stream are then read
    /// into the entry.
    /// </summary>
    private void ReadConditionalFormats(RecordStream2 stream)
    {
        this.ReadPayload(stream);
        ConditionalFormatCollection formats = this.archive.ConditionalFormats();
        int index = formats.Add();
        Row2 row = formats.Get(index);
        int offset = 12;
        int ruleCount = BitConverter.ToUInt16(this.pdf, offset);
        // Bit 0 of byte 14 sets ToughRecalc. The key below uses the same word shifted right by
        // one, so that bit is not part of the key.
        row.ToughRecalc = ((this.pdf[14] & 1) != 0);
        int key = (int)(BitConverter.ToUInt16(this.pdf, offset + 2) >> 1);
        // Maps the key from the record to the entry's index in the collection, so the entry can be
        // found by key later.
        this.indexMap[key] = index;
        offset += 12;
        // The range count is capped by how many 8-byte ranges fit in the payload after offset 26.
        // For example, payloadLength 42 allows (42 - 24 - 2) / 8 = 2 ranges, even if the stored
        // count is larger.
        int rangeCount = Math.Min((int)BitConverter.ToUInt16(this.pdf, offset), (this.payloadLength - offset - 2) / 8);
        offset += 2;
        for (int i = 0; i < rangeCount; i++)
        {
            CellRange item = default(CellRange);
            item.FirstRow = BitConverter.ToUInt16(this.pdf, offset);
            item.LastRow = BitConverter.ToUInt16(this.pdf, offset + 2);
            item.FirstColumn = BitConverter.ToUInt16(this.pdf, offset + 4);
            item.LastColumn = BitConverter.ToUInt16(this.pdf, offset + 6);
            row.Ranges.Add(item);
            offset += 8;
        }
        for (int j = 0; j < ruleCount; j++)
        {
            // Each rule should be a following record with id 2170. If another id is found,
            // Seek(-2) rewinds the id just read so the next reader sees it, and the remaining
            // rules are skipped.
            this.recordId = stream.ReadRecordId(this.headerBuffer);
            if (this.recordId != 2170)
            {
                stream.Seek(-2);
                return;
            }
            ConditionalRule rule = new ConditionalRule(row);
            row.AddRule(rule);
            this.ReadRule(stream, rule);
        }
    }

    /// <summary>
    /// Decodes formatting instructions starting at offset. If exactly expectedLength bytes were
    /// used, it returns there. Otherwise it skips 6 bytes, reads a 16-bit length, and parses a
    /// container of that many bytes whose entries are applied to format through TryBuild.
    /// </summary>
    private int ReadFormat(int offset, ChartSeries format, int expectedLength)
    {
        int start = offset;
        offset = DecodeInstructions(this.pdf, offset, format);
        int length = offset - start;
        if (expectedLength == length)
        {
            return offset;
        }
        offset += 6;
        length = (int)BitConverter.ToUInt16(this.pdf, offset);
        offset += 2;
        EntryCollection entries = this.ParseContainer(this.pdf, ref offset, length);
        entries.TryBuild(format);
        return offset;
    }

    /// <summary>
    /// Reads a formatting block whose 16-bit length is at offset, with the data starting 4 bytes
    /// later. A zero length returns start + 6. Otherwise it decodes instructions, and if bytes
    /// remain, it reads the length-prefixed container as in the other overload.
    /// </summary>
    private int ReadFormat(int offset, ChartSeries format)
    {
        int remaining = (int)BitConverter.ToUInt16(this.pdf, offset);
        int formatLength = remaining;
        int start = offset;
        offset += 4;
        if (remaining == 0)
        {
            offset += 2;
            return offset;
        }
        int position = offset;
        offset = DecodeInstructions(this.pdf, offset, format);
        remaining -= offset - position;
        if (remaining == 0)
        {
            return offset;
        }
        offset += 6;
        remaining = (int)BitConverter.ToUInt16(this.pdf, offset);
        offset += 2;
        EntryCollection entries = this.ParseContainer(this.pdf, ref offset, remaining);
        entries.TryBuild(format);
        // If decoding did not end exactly at start + 4 + formatLength, the offset is reset to
        // start + 6 + formatLength. For example, with start 18 and formatLength 20, an exact
        // finish returns 42 and a mismatch returns 44.
        if (start + 4 + formatLength != offset)
        {
            offset = start + 6 + formatLength;
        }
        return offset;
    }

    /// <summary>
    /// Decodes a rule record. Byte 12 is the condition type, byte 13 the operator, and the words at
    /// 14 and 16 are the two formula lengths. The formatting block starts at offset 18, and the
    /// formulas, flags, priority and template follow it in that order.
    /// </summary>
    private void ReadRule(RecordStream2 stream, ConditionalRule rule)
    {
        this.ReadPayload(stream);
        rule.Operator = ErrorConverter.ToOperator(this.pdf[13]);
        int offset = 18;
        offset = this.ReadFormat(offset, rule.Format());
        // The formula length is capped by the bytes left in the payload, and is zero when offset
        // is already past the end, so Array.Copy never reads beyond payloadLength.
        int length = Math.Min((int)BitConverter.ToUInt16(this.pdf, 14), Math.Max(0, this.payloadLength - offset));
        if (length != 0)
        {
            byte[] array = new byte[length + 2];
            // Each stored formula is prefixed with its length as two bytes. Only the first two
            // bytes of the 4-byte integer encoding are copied.
            Array.Copy(BitConverter.GetBytes(length), 0, array, 0, 2);
            Array.Copy(this.pdf, offset, array, 2, length);
            rule.SetFirstFormula(array);
        }
        offset += length;
        length = Math.Min((int)BitConverter.ToUInt16(this.pdf, 16), Math.Max(0, this.payloadLength - offset));
        if (length != 0)
        {
            byte[] array2 = new byte[length + 2];
            Array.Copy(BitConverter.GetBytes(length), 0, array2, 0, 2);
            Array.Copy(this.pdf, offset, array2, 2, length);
            rule.SetSecondFormula(array2);
        }
        offset += length;
        // Skips a length-prefixed block that this reader does not use. The byte after it holds the
        // stop-if-true flag in bit 1.
        length = BitConverter.ToUInt16(this.pdf, offset);
        offset += 2 + length;
        rule.SetStopIfTrue((this.pdf[offset] & 2) != 0);
        offset++;
        rule.SetPriority((int)BitConverter.ToUInt16(this.pdf, offset));
        offset += 2;
        // Keeps the worksheet's maximum priority above every rule read so far. A rule with
        // priority 5 against a maximum of 3 raises the maximum to 6.
        if (rule.Priority() > rule.Owner.Worksheet.MaxPriority())
        {
            rule.Owner.Worksheet.SetMaxPriority(rule.Priority() + 1);
        }
        // Types 1 and 2 set the kind here. Any other type leaves the kind to be decided from the
        // template and extension data in ReadRuleDetails.
        switch (this.pdf[12])
        {
            case 1:
                rule.Kind = CellKind3.CellValue;
                break;
            case 2:
                rule.Kind = CellKind3.Expression;
                break;
        }
        int template = BitConverter.ToUInt16(this.pdf, offset);
        offset += 2;
        // Condition type is passed as the raw byte. Here hasExtension is always true, so the
        // extension block after the template parameters is always decoded.
        this.ReadRuleDetails(rule, template, offset, true, (int)this.pdf[12]);
    }

    /// <summary>
    /// Sets the rule kind and its parameters from the template number. It then skips the 16-byte
    /// template parameter block and, when hasExtension is set, decodes the extension for condition
    /// types 3 to 6. Templates not listed keep the kind set earlier.
    /// </summary>
    private void ReadRuleDetails(ConditionalRule rule, int template, int offset, bool hasExtension, int conditionType)
    {
        int stringKey = 9;
        // Skips one byte before the template parameters. The cases below read their flags and
        // values from this shifted offset.
        offset++;
        switch (template)
        {
            case 0:
                // Template 0 keeps an Expression kind already set from the condition type and
                // otherwise marks the rule as a cell-value rule.
                if (rule.Kind != CellKind3.Expression)
                {
                    rule.Kind = CellKind3.CellValue;
                }
                break;
            case 1:
                rule.Kind = CellKind3.Expression;
                break;
            case 2:
                {
                    rule.Kind = CellKind3.ColorScale;
                    FormulaRecord2 colorScale = new FormulaRecord2(this.workbook.Application(), rule);
                    rule.SetColorScale(colorScale);
                    break;
                }
            case 3:
                {
                    rule.Kind = CellKind3.DataBar;
                    CellInfo3 dataBar = new CellInfo3(this.workbook.Application(), rule);
                    rule.SetDataBar(dataBar);
                    break;
                }
            case 4:
                {
                    rule.Kind = CellKind3.IconSet;
                    StepSettings iconSet = new StepSettings(rule);
                    rule.SetIconSet(iconSet);
                    break;
                }
            case 5:
                {
                    rule.Kind = CellKind3.TopBottom;
                    RenderState2 state = new RenderState2();
                    rule.SetTopBottom(state);
                    // Bit 0 clear means visible and bit 1 set means active. The threshold is the
                    // word right after the flag byte.
                    state.SetVisible((this.pdf[offset] & 1) == 0);
                    state.SetActive((this.pdf[offset] & 2) != 0);
                    state.SetThreshold((int)BitConverter.ToUInt16(this.pdf, offset + 1));
                    break;
                }
            case 7:
                rule.Kind = CellKind3.UniqueValues;
                break;
            case 8:
                // The sub-type byte picks contains or not-contains (0 or 1) or begins-with or
                // ends-with (2 or 3). The text is taken from the rule's formula text, and the kind
                // changes only when that text is found.
                switch (this.pdf[offset])
                {
                    case 0:
                    case 1:
                        {
                            string text = null;
                            if (rule.Formula() != null)
                            {
                                string formula = rule.FormulaText();
                                if (formula != null)
                                {
                                    // The match is made on an upper-cased copy, but the text is
                                    // cut from the original formula. It takes the characters from
                                    // 7 past the match up to the next comma and prefixes them with
                                    // the search string.
                                    string upper = formula.ToUpper();
                                    int start = upper.IndexOf(RecordTableEnumerator.b("", stringKey));
                                    if (start != -1)
                                    {
                                        int end = upper.IndexOf(',', start);
                                        if (end != -1)
                                        {
                                            text = RecordTableEnumerator.b("", stringKey) + formula.Substring(start + 7, end - (start + 7));
                                        }
                                    }
                                }
                            }
                            if (text != null)
                            {
                                rule.SetText(text);
                                switch (this.pdf[offset])
                                {
                                    case 0:
                                        rule.Kind = CellKind3.ContainsText;
                                        break;
                                    case 1:
                                        rule.Kind = CellKind3.NotContainsText;
                                        break;
                                }
                            }
                            break;
                        }
                    case 2:
                    case 3:
                        {
                            string text = null;
                            if (rule.Formula() != null)
                            {
                                string formula = rule.FormulaText();
                                if (formula != null)
                                {
                                    // Uses the last occurrence in the formula, compared with the
                                    // original case. A match at position 0 or 1 is ignored, and
                                    // the text runs from the match to the end.
                                    int position = formula.LastIndexOf(RecordTableEnumerator.b("", stringKey));
                                    if (position > 1)
                                    {
                                        text = formula.Substring(position);
                                    }
                                }
                            }
                            if (text != null)
                            {
                                rule.SetText(text);
                                switch (this.pdf[offset])
                                {
                                    case 2:
                                        rule.Kind = CellKind3.BeginsWith;
                                        break;
                                    case 3:
                                        rule.Kind = CellKind3.EndsWith;
                                        break;
                                }
                            }
                            break;
                        }
                }
                break;
            case 9:
                rule.Kind = CellKind3.ContainsBlanks;
                break;
            case 10:
                rule.Kind = CellKind3.NotContainsBlanks;
                break;
            case 11:
                rule.Kind = CellKind3.ContainsErrors;
                break;
            case 12:
                rule.Kind = CellKind3.NotContainsErrors;
                break;
            case 15:
                rule.Kind = CellKind3.TimePeriod;
                rule.SetTimePeriod(FormatKind2.Today);
                break;
            case 16:
                rule.Kind = CellKind3.TimePeriod;
                rule.SetTimePeriod(FormatKind2.Tomorrow);
                break;
            case 17:
                rule.Kind = CellKind3.TimePeriod;
                rule.SetTimePeriod(FormatKind2.Yesterday);
                break;
            case 18:
                rule.Kind = CellKind3.TimePeriod;
                rule.SetTimePeriod(FormatKind2.Last7Days);
                break;
            case 19:
                rule.Kind = CellKind3.TimePeriod;
                rule.SetTimePeriod(FormatKind2.LastMonth);
                break;
            case 20:
                rule.Kind = CellKind3.TimePeriod;
                rule.SetTimePeriod(FormatKind2.NextMonth);
                break;
            case 21:
                rule.Kind = CellKind3.TimePeriod;
                rule.SetTimePeriod(FormatKind2.ThisWeek);
                break;
            case 22:
                rule.Kind = CellKind3.TimePeriod;
                rule.SetTimePeriod(FormatKind2.NextWeek);
                break;
            case 23:
                rule.Kind = CellKind3.TimePeriod;
                rule.SetTimePeriod(FormatKind2.LastWeek);
                break;
            case 24:
                rule.Kind = CellKind3.TimePeriod;
                rule.SetTimePeriod(FormatKind2.ThisMonth);
                break;
            case 25:
                rule.Kind = CellKind3.AboveAverage;
                // Templates 25, 26, 29 and 30 are all above-average rules. They differ only in the
                // Above and IncludeEqual flags, and each reads its standard-deviation count from
                // the word at offset.
                rule.AverageSettings().SetAbove(true);
                rule.AverageSettings().SetIncludeEqual(false);
                rule.AverageSettings().SetStdDev((int)BitConverter.ToUInt16(this.pdf, offset));
                break;
            case 26:
                rule.Kind = CellKind3.AboveAverage;
                rule.AverageSettings().SetAbove(false);
                rule.AverageSettings().SetIncludeEqual(false);
                rule.AverageSettings().SetStdDev((int)BitConverter.ToUInt16(this.pdf, offset));
                break;
            case 27:
                rule.Kind = CellKind3.DuplicateValues;
                break;
            case 29:
                rule.Kind = CellKind3.AboveAverage;
                rule.AverageSettings().SetAbove(true);
                rule.AverageSettings().SetIncludeEqual(true);
                rule.AverageSettings().SetStdDev((int)BitConverter.ToUInt16(this.pdf, offset));
                break;
            case 30:
                rule.Kind = CellKind3.AboveAverage;
                rule.AverageSettings().SetAbove(false);
                rule.AverageSettings().SetIncludeEqual(true);
                rule.AverageSettings().SetStdDev((int)BitConverter.ToUInt16(this.pdf, offset));
                break;
        }
        // Moves past the fixed 16-byte template parameter block so that offset points at the
        // extension data.
        offset += 16;
        if (!hasExtension)
        {
            return;
        }
        switch (conditionType)
        {
            // Colour scale: reuses the rule's existing scale or creates one. The point count is at
            // offset + 3. Each point is read by ReadInstruction and followed by 8 skipped bytes.
            // Each colour is 8 skipped bytes and then a 16-byte colour value.
            case 3:
                {
                    FormulaRecord2 colorScale = null;
                    if (rule.GetKind() == CellKind3.ColorScale)
                    {
                        colorScale = rule.ColorScale();
                    }
                    else
                    {
                        rule.Kind = CellKind3.ColorScale;
                        colorScale = new FormulaRecord2(this.workbook.Application(), rule);
                        rule.SetColorScale(colorScale);
                    }
                    int count = this.pdf[offset + 3];
                    offset += 6;
                    for (int i = 0; i < count; i++)
                    {
                        CellItem point = new CellItem(rule);
                        offset = ReadInstruction(offset, point);
                        // Slot assignment depends on the count. With count 2, point 0 is the
                        // minimum and point 1 the maximum. With count 3, points 0, 1 and 2 are the
                        // minimum, middle and maximum.
                        if (i == 0)
                        {
                            colorScale.MinValue = point;
                        }
                        else if (i == 2 || count == 2)
                        {
                            colorScale.MaxValue = point;
                        }
                        else
                        {
                            colorScale.MidValue = point;
                        }
                        offset += 8;
                    }
                    for (int j = 0; j < count; j++)
                    {
                        offset += 8;
                        ColorRecord color = ParseValue(this.pdf, offset);
                        offset += 16;
                        if (j == 0)
                        {
                            colorScale.MinColor = color;
                        }
                        else if (j == 2 || count == 2)
                        {
                            colorScale.MaxColor = color;
                        }
                        else
                        {
                            colorScale.MidColor = color;
                        }
                    }
                    return;
                }
            case 4:
                {
                    CellInfo3 dataBar = null;
                    // Data bar: reuses or creates the bar. Bit 1 clear in the flag byte means the
                    // value is shown. The minimum and maximum lengths are single bytes, followed
                    // by a 16-byte bar colour. The minimum point is read from the stream before
                    // the maximum point.
                    if (rule.GetKind() == CellKind3.DataBar)
                    {
                        dataBar = rule.DataBar();
                    }
                    else
                    {
                        rule.Kind = CellKind3.DataBar;
                        dataBar = new CellInfo3(this.workbook.Application(), rule);
                        rule.SetDataBar(dataBar);
                    }
                    offset += 3;
                    dataBar.SetShowValue((this.pdf[offset] & 2) == 0);
                    offset++;
                    dataBar.SetMinLength((int)this.pdf[offset]);
                    dataBar.SetMaxLength((int)this.pdf[offset + 1]);
                    offset += 2;
                    dataBar.SetBarColor(ParseValue(this.pdf, offset));
                    offset += 16;
                    CellItem minPoint = new CellItem(rule);
                    offset = ReadInstruction(offset, minPoint);
                    CellItem maxPoint = new CellItem(rule);
                    offset = ReadInstruction(offset, maxPoint);
                    dataBar.SetMaxPoint(maxPoint);
                    dataBar.SetMinPoint(minPoint);
                    return;
                }
            case 5:
                {
                    // Top/bottom: creates the state only if template 5 did not already create it.
                    // The flags and threshold read here then replace any values set from the
                    // template block.
                    if (rule.GetKind() != CellKind3.TopBottom)
                    {
                        rule.Kind = CellKind3.TopBottom;
                        RenderState2 state = new RenderState2();
                        rule.SetTopBottom(state);
                    }
                    offset += 2;
                    offset++;
                    rule.TopBottom().SetVisible((this.pdf[offset] & 1) == 0);
                    rule.TopBottom().SetActive((this.pdf[offset] & 2) != 0);
                    offset++;
                    rule.TopBottom().SetThreshold((int)BitConverter.ToUInt16(this.pdf, offset));
                    offset += 2;
                    return;
                }
            case 6:
                {
                    // Icon set: reads the icon count, the icon type, and a flag byte whose bit 0
                    // clear means visible and bit 2 set means reversed. Each threshold is read by
                    // ReadInstruction, followed by an equal flag byte and four more skipped bytes.
                    if (rule.GetKind() != CellKind3.IconSet)
                    {
                        rule.Kind = CellKind3.IconSet;
                        StepSettings iconSet = new StepSettings(rule);
                        rule.SetIconSet(iconSet);
                    }
                    offset += 3;
                    int iconCount = this.pdf[offset];
                    offset++;
                    rule.IconSet().SetIconType(ErrorConverter.ToIconSetType((int)this.pdf[offset]));
                    offset++;
                    rule.IconSet().IsVisible((this.pdf[offset] & 1) == 0);
                    rule.IconSet().IsReversed((this.pdf[offset] & 4) != 0);
                    offset++;
                    for (int k = 0; k < iconCount; k++)
                    {
                        CellItem threshold = new CellItem(rule);
                        rule.IconSet().Entries().Add(threshold);
                        offset = ReadInstruction(offset, threshold);
                        threshold.SetEqual(this.pdf[offset] == 1);
                        offset += 5;
                    }
                    return;
                }
        }
    }
}

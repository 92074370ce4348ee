/*
 * Reads worksheet records from a binary record stream and turns them into numbers, strings, flags,
 * header entries and grouped value lists on a shared context. The methods share the recordType,
 * recordLength and recordData fields, so each reader sees the type word its caller consumed and
 * leaves its payload in recordData. ReadSheetRecords drives a loop that dispatches on each record
 * type and tracks nesting between opening and closing records. ReadDataRecords and ReadRowRecords
 * consume runs of consecutive records and step the reader back two bytes when a run ends, so the
 * next caller rereads the unclaimed type word.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;

internal partial class SheetRecordReader2
{
    /// <summary>
    /// Pairs each non-empty group c with columnList[c], so the two must line up by index. Each
    /// group becomes a dense value array that is attached to a cell record slot chosen by listType
    /// (1, 2 or 3) or to a validation rule formula.
    /// </summary>
    private void GroupAndSortRecords(ArrayList[] recordGroups, byte listType)
    {
        const int fillerKey = 5;
        for (int c = 0; c < recordGroups.Length; c++)
        {
            if (recordGroups[c] == null || recordGroups[c].Count == 0)
            {
                continue;
            }
            PayloadBlock block = (PayloadBlock)columnList[c];
            IRecordList resultList = ByteSink2.Create(formatTable, Context2);
            ResultKind kind = ResultKind.Array2;
            int last = 0;
            // The padding loop below only inserts fillers when Code rises past last, so the order
            // this sort gives decides where each value lands.
            recordGroups[c].Sort(new RecordComparer());
            ArrayList values = new ArrayList();

            for (int l = 0; l < recordGroups[c].Count; l++)
            {
                TaggedValue item = (TaggedValue)recordGroups[c][l];
                // A single item that is neither visible nor locked switches the whole group to
                // Empty2, which changes every filler below from 0d to the string built by b.
                if (!item.IsVisible && !item.IsLocked)
                {
                    kind = ResultKind.Empty2;
                    break;
                }
            }

            for (int n = 0; n < recordGroups[c].Count; n++)
            {
                TaggedValue item = (TaggedValue)recordGroups[c][n];
                // Pads gaps so that index i holds the item with Code i+1. For codes 1 and 4, the
                // first item adds no filler and sets last to 1. The second adds two fillers (last
                // goes to 3) and then its data, giving four values. Repeated codes are appended
                // side by side with no filler.
                while (last < item.Code - 1)
                {
                    if (kind != ResultKind.Empty2)
                        values.Add(0d);
                    else
                        values.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", fillerKey));
                    last++;
                }
                values.Add(item.Data);
                last = item.Code;
            }

            // When the target slot already holds a list, only values are pushed into that list,
            // and this new list and its kind are discarded.
            resultList.ResultArray(values);
            resultList.ResultKind(kind);

            // Flags 0 means the block holds a CellRecord4 and Flags 2 a DataValidationRule. Blocks
            // with any other Flags value get nothing attached.
            if (block.Flags == 0)
            {
                CellRecord4 record = (CellRecord4)block.Value;
                switch (listType)
                {
                    case 1:
                        if (record.FirstList() != null)
                            record.FirstList().ResultArray(values);
                        else
                            record.SetFirstList(resultList);
                        break;
                    case 2:
                        if (record.SecondList() != null)
                            record.SecondList().ResultArray(values);
                        else
                            record.SetSecondList(resultList);
                        break;
                    case 3:
                        if (record.ThirdList() != null)
                            record.ThirdList().ResultArray(values);
                        else
                            record.SetThirdList(resultList);
                        break;
                }
            }
            else if (block.Flags == 2)
            {
                DataValidationRule rule = (DataValidationRule)block.Value;
                // IsCompressed picks which of the rule's two formulas receives the values.
                if (!block.IsCompressed)
                {
                    if (rule.Formula1() != null)
                        rule.Formula1().ResultArray(values);
                    else
                        rule.SetFormula1(resultList);
                }
                else
                {
                    if (rule.Formula2() != null)
                        rule.Formula2().ResultArray(values);
                    else
                        rule.SetFormula2(resultList);
                }
            }
        }
    }
    /// <summary>
    /// Payload layout: row at offset 0, column at 2 and an 8-byte double at 6. Bytes 4–5 are not
    /// read. A payload shorter than 14 bytes makes BitConverter throw.
    /// </summary>
    private double ReadDoubleValue(out ushort row, out ushort column)
    {
        ReadRecord();
        row = System.BitConverter.ToUInt16(recordData, 0);
        column = System.BitConverter.ToUInt16(recordData, 2);
        return System.BitConverter.ToDouble(recordData, 6);
    }
    /// <summary>
    /// Reads row and column like the other cell readers, then selects the returned text by the flag
    /// byte at offset 6.
    /// </summary>
    private string ReadErrorText(out ushort row, out ushort column)
    {
        const int stringKey = 6;
        ReadRecord();
        row = System.BitConverter.ToUInt16(recordData, 0);
        column = System.BitConverter.ToUInt16(recordData, 2);
        byte flag = recordData[6];

        switch (flag)
        {
            case 0:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
            case 7:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
            case 15:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
            case 23:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
            case 29:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
            case 36:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
            case 42:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
            default:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
        }
    }

    /// <summary>
    /// The word at offset 6 is a character count and byte 8 selects UTF-16 or single-byte text,
    /// which starts at offset 9. For example, length 3 with the flag set needs 6 bytes, so the
    /// payload must be at least 15 bytes. A zero length returns before the flag byte is checked.
    /// </summary>
    private string ReadUnicodeString(out ushort row, out ushort column)
    {
        ReadRecord();
        row = System.BitConverter.ToUInt16(recordData, 0);
        column = System.BitConverter.ToUInt16(recordData, 2);
        int length = System.BitConverter.ToUInt16(recordData, 6);

        if (length == 0)
            return "";
        if (recordData.Length < 9)
            throw new IOException("Excel file format is incorrect");
        bool isUnicode = recordData[8] != 0;
        int byteCount = isUnicode ? 2 * length : length;
        if (byteCount > recordData.Length - 9)
            throw new IOException("Excel file format is incorrect");
        if (isUnicode)
            return System.Text.Encoding.Unicode.GetString(recordData, 9, byteCount);
        return System.Text.Encoding.ASCII.GetString(recordData, 9, byteCount);
    }

    private void ReadSheetRecords()
    {
        Context.SetLoading(true);
        ReadFlags();
        // Counts 4147 records minus 4148 records. The loop returns only when a close brings the
        // count back to zero. A close before any open drives it negative, and the loop keeps
        // reading. Otherwise the loop ends only by an exception.
        int depth = 0;
        CellCursor cursor = Context.GetCursor();
        StyledTextRecord textRecord = new StyledTextRecord(formatTable, Context);
        while (true)
        {
            // Stored in the shared field because the readers called below depend on recordType.
            recordType = reader.ReadUInt16(buffer);
            ushort type = recordType;
            // These two types are rejected anywhere inside the sheet loop.
            if (type == 10 || type == 574)
                throw new IOException("Excel file format is incorrect");
            switch (type)
            {
                case 4133:
                    ReadCellAttributes(textRecord, false);
                    break;
                case 4146:
                    ReadCellRecords(textRecord);
                    break;
                case 4147:
                    depth++;
                    WriteTwoBytes();
                    break;
                case 4148:
                    ReadBlockEnd();
                    depth--;
                    if (depth == 0)
                    {
                        if (textRecord != null)
                            textRecord.Serialize(cursor);
                        return;
                    }
                    break;
                default:
                    // Unhandled types are passed over by reading their length word and skipping
                    // that many payload bytes.
                    recordLength = reader.ReadUInt16(buffer);
                    reader.Skip(recordLength);
                    break;
            }
        }
    }

    private void ReadFlags()
    {
        ReadRecord();
        // Bits 0 to 3 of the first payload byte each set one cursor option. Higher bits are
        // ignored.
        Context.GetCursor().SetFirstOption((recordData[0] & 1) != 0);
        Context.GetCursor().SetSecondOption((recordData[0] & 2) != 0);
        Context.GetCursor().SetThirdOption((recordData[0] & 4) != 0);
        Context.GetCursor().SetFourthOption((recordData[0] & 8) != 0);
    }

    /// <summary>
    /// Stores the list on the context before filling it, then appends the payload of the record at
    /// hand and of each following 2129, 2132 or 2133 record.
    /// </summary>
    private void ReadDataRecords()
    {
        ReadRecordAt(recordType);
        ArrayList records = new ArrayList();
        Context.DataRecords = records;
        records.Add(recordData);
        while (true)
        {
            recordType = reader.ReadUInt16(buffer);
            switch (recordType)
            {
                case 2129:
                case 2132:
                case 2133:
                    ReadRecordAt(recordType);
                    records.Add(recordData);
                    break;
                default:
                    // Rewinds over the type word just read, so the caller sees the record that
                    // ended the run.
                    reader.Skip(-2);
                    return;
            }
        }
    }

    private void ReadRowRecords()
    {
        // Steps back over the type word the caller already read, so the loop starts by rereading
        // it.
        reader.Skip(-2);
        int length = 0;
        while (true)
        {
            recordType = reader.ReadUInt16(buffer);
            switch (recordType)
            {
                case 2129:
                    // After the length come 4 skipped bytes and a nested type word. The 6 in
                    // length - 6 covers those 4 bytes plus the 2-byte nested type, which leaves
                    // the rest of the payload to skip. A nested type of 4192 instead adds an entry
                    // to entries.
                    length = reader.ReadUInt16(buffer);
                    reader.Skip(4);
                    recordType = reader.ReadUInt16(buffer);
                    if (recordType == 10 || recordType == 574)
                        throw new IOException("Excel file format is incorrect");
                    if (recordType == 4192)
                        AddHeaderRecord(entries);
                    else
                        reader.Skip(length - 6);
                    break;
                case 2130:
                case 2131:
                case 2132:
                case 2133:
                    recordLength = reader.ReadUInt16(buffer);
                    reader.Skip(recordLength);
                    break;
                default:
                    reader.Skip(-2);
                    return;
            }
        }
    }

    /// <summary>
    /// Reads five consecutive ushorts at offsets 0 to 8 (two rows, two columns, options), so the
    /// payload needs at least 10 bytes.
    /// </summary>
    private void AddHeaderRecord(ArrayList values)
    {
        ReadRecord();
        IndexedEntry entry = new IndexedEntry(Context, 0, false);

        entry.Row1 = System.BitConverter.ToUInt16(recordData, 0);
        entry.Row2 = System.BitConverter.ToUInt16(recordData, 2);
        entry.Column1 = System.BitConverter.ToUInt16(recordData, 4);
        entry.Column2 = System.BitConverter.ToUInt16(recordData, 6);
        entry.Options = System.BitConverter.ToUInt16(recordData, 8);
        values.Add(entry);
    }

    private int ReadRecordIndex()
    {
        ReadRecord();
        int index = System.BitConverter.ToUInt16(recordData, 0);
        // 0xFFFF is folded to 0, so callers cannot tell it apart from a stored index of 0.
        if (index == 0xFFFF)
            index = 0;
        return index;
    }
}

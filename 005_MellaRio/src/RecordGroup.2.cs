/*
 * Groups the raw child records of a client textbox and rebuilds text and formatting data from
 * them. The first child is a header item that supplies the text length and the size of the
 * formatting runs. ContinueRecords follow it, and their first data byte selects one or two bytes
 * per character. The formatting bytes are the trailing records of the list. Children come from a
 * callback when the group is constructed or reloaded, or are added one at a time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;

[MsoRecordAttribute(MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoRecords.msofbtClientTextbox)]
[CLSCompliant(false)]
internal partial class RecordGroup : BiffRecord
{

    /// <summary>
    /// Initial capacity of the child list, not a limit on how many records it can hold.
    /// </summary>
    private const int DEF_DG_CONTAINER_RECS = 3;

    #region Constructors

    public RecordGroup(BiffRecord parent) : base(parent)
    {
        records = new List<BiffRecordRaw>(DEF_DG_CONTAINER_RECS);
    }

    public RecordGroup(BiffRecord parent, byte[] data, int p)
        : base(parent, data, p)
    {
        records = new List<BiffRecordRaw>(DEF_DG_CONTAINER_RECS);
    }

    public RecordGroup(BiffRecord parent, byte[] data, int p, MsoRecordContext handler)
        : base(parent, data, p, handler)
    {
        records = new List<BiffRecordRaw>(DEF_DG_CONTAINER_RECS);
        // The callback supplies the children; a null result is rejected and any other result
        // replaces the list's contents.
        BiffRecordRaw[] rawrecords = handler();
        if (rawrecords == null)
            throw new ArgumentException(Res.GetString("ErrorInSourceArray", "rawrecords"));

        records.Clear();
        records.AddRange(rawrecords);
    }

    #endregion Constructors

    public override void RegisterOffsets(Stream stream, int parentCode, List<int> arrStreamPos, List<List<BiffRecordRaw>> arrRecords)
    {
        // The group contributes no length of its own, so the registered position is just
        // parentCode. The child list itself, not a copy, is added to arrRecords.
        this.m_iLength = 0;
        if (arrStreamPos != null && arrRecords != null)
        {
            arrStreamPos.Add(this.m_iLength + parentCode);
            arrRecords.Add(records);
        }
    }

    public override void WriteBody(Stream stream)
    {
    }

    protected override object DeepClone()
    {
        RecordGroup result = (RecordGroup)base.DeepClone();
        // The list is cloned so the copy does not share its child list with the original.
        result.records = ArrayCloner.CloneList(this.records);
        return result;
    }

    public override void ReloadRecords()
    {
        // Refills the children from the callback in the same way as the callback constructor, so a
        // null result again throws.
        BiffRecordRaw[] rawRecords = GetRecordsCallback().Invoke();
        if (rawRecords == null)
            throw new ArgumentException(Res.GetString("ErrorInSourceArray", "this.m_arrRecords"));
        this.records.Clear();
        this.records.AddRange(rawRecords);
    }

    public void AddRecord(BiffRecordRaw rec)
    {
        records.Add(rec);
    }

    private List<BiffRecordRaw> records;

    public BiffRecordItem GetFirstRecord()
    {
        if (records.Count > 0)
        {
            return records[0] as BiffRecordItem;
        }
        else
        {
            return null;
        }
    }

    public void InsertFirstRecord(BiffRecordItem value)
    {
        records.Insert(0, value);
    }

    public string ReadText()
    {
        BiffRecordItem firstRecord = GetFirstRecord();
        // Records from index 1 on must be ContinueRecords that together cover at least textLength
        // characters.
        int textLength = firstRecord != null ? firstRecord.GetTextLength() : 0;
        int recordCount = records.Count;

        if (textLength == 0)
            return null;

        if (recordCount <= 1)
            return null;

        int charCount = 0;
        int index = 1;
        // Each record's first byte is a flag, so one is subtracted from its length. For example,
        // with a text length of 5 and a first ContinueRecord of length 11 whose flag is nonzero,
        // (11 − 1) / 2 = 5 characters are counted. The loop stops at index 2, and only record 1 is
        // concatenated.
        while (charCount < textLength)
        {
            ContinueRecord continueRecord = records[index] as ContinueRecord;
            byte[] data = continueRecord.Data;
            bool isUnicodeString = data[0] != 0;
            int reCordLength = continueRecord.Length - 1;
            if (isUnicodeString)
            {
                charCount += reCordLength / 2;
            }
            else
            {
                charCount += reCordLength;
            }
            index++;
        }
        return ConcatenateText(1, index);
    }

    /// <summary>
    /// Covers the half-open range from startIndex up to but not including endIndex, using the same
    /// character count per record as ReadText.
    /// </summary>
    private string ConcatenateText(int startIndex, int endIndex)
    {
        String tempString = String.Empty;
        for (int index = startIndex; index < endIndex; index++)
        {
            ContinueRecord continueRecord = (ContinueRecord)records[index];
            byte[] data = continueRecord.Data;
            int reCordLength = continueRecord.Length;
            bool isUnicodeString = data[0] != 0;
            int charLength = isUnicodeString ? (reCordLength - 1) / 2 : reCordLength - 1;
            tempString += continueRecord.GetString(0, charLength);
        }
        return tempString;
    }

    public byte[] GetCombinedData()
    {
        BiffRecordItem firstRecord = GetFirstRecord();
        byte[] data = null;
        if (firstRecord == null)
        {
            return data;
        }

        int dataLen = GetFirstRecord().GetFormattingRunsSize();
        int collectedLen = 0;
        int len = records.Count;
        int offset = len - 1;
        // Walks backward from the last record, summing lengths until they reach the
        // formatting-runs size. For example, a size of 16 with two trailing records of 8 bytes
        // each leaves offset at len − 3. Those two records are then copied in their original
        // order.
        while (collectedLen < dataLen)
        {
            BiffRecordRaw record = records[offset];
            collectedLen += record.Length;
            offset--;
        }

        // A formatting-runs size of zero yields null instead of an empty array.
        data = dataLen > 0 ? new byte[dataLen] : null;

        int position = 0;
        for (int index = offset + 1; index < len; index++)
        {
            BiffRecordRaw record = records[index];
            int rcLen = record.Length;
            System.Buffer.BlockCopy(record.Data, 0, data, position, rcLen);
            position += rcLen;
        }

        return data;
    }

    public BiffRecordRaw[] GetRecords()
    {
        if (records == null)
            return null;
        // ToArray returns a new array, so changing it does not alter the group's list.
        return records.ToArray();
    }
}

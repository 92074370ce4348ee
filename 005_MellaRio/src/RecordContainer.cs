/*
 * Holds the sequence of BIFF records that belongs to a drawing client textbox record. Index 0 is a
 * RawRecord header whose zfk and zfl values give the text and payload sizes. Text records follow
 * the header, and payload records sit at the end of the list. The list is filled from a record
 * enumerator delegate in the constructor or in ReloadRecords, or by AddRecord and PrependRecord.
 * WriteToStream writes nothing, and GetRecordOffsets hands the list to the caller instead.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.IO;

using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;


[CLSCompliant(false)]
[MsoRecordAttribute(MsoRecords.msofbtClientTextbox)]
internal class RecordContainer : MsoRecord
{
    /// <summary>
    /// The order of records decides how RecordText and GetCombinedData read them.
    /// </summary>
    private List<BiffRecordRaw> records;

    [SpecialName]
    public RawRecord FirstRecord()
    {
        // Returns null for an empty list, and also when element 0 is not a RawRecord.
        if (records.Count <= 0)
            return null;
        return records[0] as RawRecord;
    }

    [SpecialName]
    public void PrependRecord(RawRecord value)
    {
        // Inserting at the front makes the record the header that FirstRecord returns.
        records.Insert(0, (BiffRecordRaw)value);
    }

    [SpecialName]
    public string RecordText()
    {
        RawRecord firstRecord = FirstRecord();
        int iTextLen = firstRecord != null ? firstRecord.zfk() : 0;
        int iCurrLen = records.Count;
        // Returns null when there is no header, the text length is zero, or only the header is
        // present.
        if (iTextLen == 0 || iCurrLen <= 1)
            return null;

        // Starts after the header, and iLength counts characters rather than bytes.
        int iRecID = 1;
        int iLength = 0;
        bool isCompressed = false;
        int iRecLen = 0;

        while (true)
        {
            if (iLength >= iTextLen)
            {
                // Reads records 1 up to, but not including, iRecID once the counted characters
                // reach the header's length.
                return GetString(1, iRecID);
            }
            DataRecord textRecord = records[iRecID] as DataRecord;
            byte[] arrData = textRecord.Data;
            // A first data byte of 0 means one byte per character; otherwise each character takes
            // two bytes. The flag byte is excluded, so an 11-byte two-byte record adds 5
            // characters.
            isCompressed = arrData[0] == 0;
            iRecLen = textRecord.Length -1;
            if (isCompressed)
            {
                iLength += iRecLen;
            }
            else
            {
                iLength += iRecLen / 2;
            }
            iRecID++;
        }
    }

    /// <summary>
    /// The range is half-open. Each record adds textChar.fdc(0, iLen), where iLen is its character
    /// count worked out as in RecordText.
    /// </summary>
    private string GetString(int firstRecID, int lastRecID)
    {
        DataRecord textChar = null;
        string sText = string.Empty;
        for (int recId = firstRecID; recId < lastRecID; recId++)
        {
            textChar = (DataRecord)records[recId];
            byte[] arrData = textChar.Data;
            bool isOneByte = arrData[0] == 0;
            int iRecLen = textChar.Length;
            int iLen = isOneByte ? iRecLen - 1 : (iRecLen - 1) / 2 ;

            sText += textChar.fdc(0, iLen);
        }

        return sText;
    }

    [SpecialName]
    public byte[] GetCombinedData()
    {
        RawRecord firstRecord = FirstRecord();
        byte[] Payload = null;
        if (firstRecord == null)
            return Payload;

        int PayloadLength = firstRecord.zfl();
        int iCollected = 0;
        int iCount = records.Count;
        int iFirstID = iCount - 1;
        // Walks back from the last record, adding up lengths until they cover zfl. With a payload
        // of 10 and trailing lengths 4 and 6, iCollected goes 4 then 10, and copying starts two
        // records from the end.
        while (iCollected < PayloadLength)
        {
            iCollected += records[iFirstID].Length;
            iFirstID--;
        }

        // A zero payload skips both loops and returns null.
        Payload = PayloadLength > 0 ? new byte[PayloadLength] : null;
        int j = 0;
        for (int i = iFirstID + 1; i < iCount; i++)
        {
            BiffRecordRaw rec = records[i];
            int recLength = rec.Length;
            // Copies each record's full data in order, one after another.
            Buffer.BlockCopy(rec.Data, 0, Payload, j, recLength);
            j += recLength;
        }
        return Payload;
    }

    [SpecialName]
    public BiffRecordRaw[] GetRecords()
    {
        if (records == null)
            return null;
        return records.ToArray();
    }

    #region Constructors
    /// <summary>
    /// .ctor
    /// </summary>
    public RecordContainer(MsoRecord parent)
        : base(parent)
    {
        records = new List<BiffRecordRaw>(3);
    }

    /// <summary>
    /// .ctor
    /// </summary>
    public RecordContainer(MsoRecord parent, byte[] data, int index)
        : base(parent, data, index)
    {
        records = new List<BiffRecordRaw>(3);
    }

    /// <summary>
    /// .ctor
    /// </summary>
    public RecordContainer(MsoRecord parent, byte[] data, int index,
        RecordContext parentEnumerator)
        : base(parent, data, index, parentEnumerator)
    {
        records = new List<BiffRecordRaw>(3);
        // Records come from the parent enumerator, and a null result throws.
        BiffRecordRaw[] recs = parentEnumerator.Invoke();
        if (recs == null)
            throw new ArgumentException("enumerator didn't return any recods");

        records.Clear();
        records.AddRange(recs);
    }
    #endregion

    #region Methods
    public override void GetRecordOffsets(Stream stream, int iOffset,
                                List<int> arrMsoRecordIndex,
                                List<List<BiffRecordRaw>> arrMsoRecords)
    {
        // The length is reset to 0, so the recorded offset equals iOffset. The list object itself,
        // not a copy, is added, and only when both output lists are given.
        m_iLength = 0;

        if (arrMsoRecordIndex != null && arrMsoRecords != null)
        {
            arrMsoRecordIndex.Add(m_iLength + iOffset);
            arrMsoRecords.Add(records);
        }
    }

    public override void WriteToStream(Stream stream)
    {
    }

    protected override object CloneImpl()
    {
        RecordContainer clone = (RecordContainer)base.CloneImpl();

        // The clone's list is replaced with the result of ListCopier.svq(records).
        clone.records = ListCopier.svq(records);

        return clone;
    }

    public override void ReloadRecords()
    {
        // The enumerator from fdz() replaces the whole list. A null result throws and leaves the
        // current records in place.
        BiffRecordRaw[] recs = fdz().Invoke();
        if (recs == null)
            throw new ArgumentException("records enumerator didn't return any records");
        records.Clear();
        records.AddRange(recs);
    }

    #endregion

    #region Internals

    public void AddRecord(BiffRecordRaw record)
    {
        // Appended records become trailing entries, which GetCombinedData counts toward the
        // payload.
        records.Add(record);
    }

    #endregion
}

/*
 * Groups a leading record with the records that follow it in ChildRecords. Children come from a
 * RecordContext2 delegate in the constructor or in ReadRecords, or are added with AddRecord and
 * PrependRecord. ReadString joins text from the continuation records after index 0.
 * GetCombinedData joins the raw bytes of the trailing children that cover the first record's data
 * length. The group writes no bytes itself; WriteRecords hands its child list and an offset to the
 * caller.
 */
using System;
using System.Collections.Generic;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;

[CLSCompliant(false)]
[MsoRecord(MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoRecords.msofbtClientTextbox)]
internal partial class RecordGroup : BiffRecord
{
    #region Fields
    /// <summary>
    /// Index 0 is the RecordItem whose lengths drive ReadString and GetCombinedData; the string
    /// methods cast later entries to ContinueRecord.
    /// </summary>
    private List<BiffRecordRaw> ChildRecords;
    #endregion

    #region Properties
    public RecordItem FirstRecord
    {
        get
        {
            // Also null when the first child is not a RecordItem.
            if (ChildRecords.Count > 0)
                return ChildRecords[0] as RecordItem;

            return null;
        }
    }

    #endregion

    #region Methods

    public void PrependRecord(RecordItem record)
    {
        ChildRecords.Insert(0, (BiffRecordRaw)record);
    }

    public string ReadString()
    {
        int iMaxLen = 0;
        int iLength = 0;
        if (this.FirstRecord != null)
            iLength = this.FirstRecord.GetValueLength();

        if (iLength == 0)
            return null;

        if (ChildRecords.Count <= 1)
            return null;

        int iRec = 1;
        // Each continuation's first byte is a flag, and non-zero means two bytes per character:
        // with iLength 5 and a record of Length 11 flagged Unicode, (11-1)/2 = 5, so the loop
        // stops with iRec 2 and only child 1 is read.
        while (iMaxLen < iLength)
        {
            ContinueRecord oBuffer = ChildRecords[iRec] as ContinueRecord;
            byte[] arrTemp = oBuffer.Data;
            bool bUnicode = arrTemp[0] != 0;
            int iLen = oBuffer.Length - 1;
            int iEnd = iLen;
            if (bUnicode)
                iEnd = iLen / 2;

            iMaxLen += iEnd;
            iRec++;
        }

        return GetStringFromChain(1, iRec);
    }

    /// <summary>
    /// iValueLen is an exclusive end index into ChildRecords, not a length.
    /// </summary>
    private string GetStringFromChain(int iStartIndex, int iValueLen)
    {
        string strReturn = string.Empty;
        for (int i = iStartIndex; i < iValueLen; i++)
        {
            ContinueRecord oBuffer = (ContinueRecord)ChildRecords[i];
            byte[] arrTemp = oBuffer.Data;
            int iLen = oBuffer.Length;

            bool bUnicode = arrTemp[0] != 0;
            int iHalfLen = (iLen - 1);
            if (bUnicode)
                iHalfLen = (iLen - 1) / 2;

            // Passes the character count worked out from the flag byte, skipping the flag itself.
            strReturn += oBuffer.GetValue(0, iHalfLen);
        }

        return strReturn;
    }

    /// <summary>
    /// Get MsoDrawing Raw Data
    /// </summary>
    public byte[] GetCombinedData()
    {
        if (this.FirstRecord == null)
            return null;

        int iValueLen = this.FirstRecord.GetDataLength();

        byte[] arrBytes;
        BiffRecordRaw oTemp;
        int iArrIndex;

        // A zero data length returns null, and neither loop copies anything.
        arrBytes = iValueLen > 0 ? new byte[iValueLen] : null;
        int iRemain = 0;
        int iCurCount = 0;
        int iCount = ChildRecords.Count;
        int iBreakIndex = iCount - 1;

        // Walks back from the last child, summing lengths until they reach iValueLen: for 100
        // bytes and trailing children of 40 and 60, it stops with iBreakIndex two before the last,
        // so copying starts at the 40-byte record.
        while (iRemain < iValueLen)
        {
            oTemp = ChildRecords[iBreakIndex];
            iRemain += oTemp.Length;
            iBreakIndex--;
        }

        iArrIndex = iBreakIndex + 1;
        iCurCount = 0;

        while (iArrIndex < iCount)
        {
            oTemp = ChildRecords[iArrIndex];
            int iCopyLen = oTemp.Length;
            Buffer.BlockCopy(oTemp.Data, 0, arrBytes, iCurCount, iCopyLen);
            iCurCount += iCopyLen;
            iArrIndex++;
        }

        return arrBytes;
    }
    /// <summary>
    /// Get MsoDrawing Raw Data
    /// </summary>
    public BiffRecordRaw[] GetRecords()
    {
        if (ChildRecords == null)
            return null;

        return ChildRecords.ToArray();
    }
    #endregion

    #region Constructors

    public RecordGroup(BiffRecord owner)
        :  base(owner)
    {
        ChildRecords = new List<BiffRecordRaw>(3);
    }

    public RecordGroup(BiffRecord owner, byte[] arrRawData, int iOffset)
        : base(owner, arrRawData, iOffset)
    {
        ChildRecords = new List<BiffRecordRaw>(3);
    }

    public RecordGroup(BiffRecord owner, byte[] arrRawData, int iOffset, RecordContext2 funcGetArray)
        : base(owner, arrRawData, iOffset, funcGetArray)
    {
        ChildRecords = new List<BiffRecordRaw>(3);

        RecordContext2 funcRet;
        funcRet = funcGetArray;
        BiffRecordRaw[] arrChild;
        arrChild = funcRet();
        if (arrChild == null)
            throw new ArgumentException(RecordTableEnumerator.GetResourceString("Error_CannotGetCSVAddtionalRecords"));

        ChildRecords.Clear();
        ChildRecords.AddRange(arrChild);
    }
    #endregion

    #region Override
    public override void WriteRecords(System.IO.Stream iStream, int iStreamPos, List<int> iOffsetArray, List<List<BiffRecordRaw>> lstContinue)
    {
        //store the length before add child data
        //because continue data will be added
        m_iLength = 0;

        if (iOffsetArray == null)
            return;

        if (lstContinue == null)
            return;

        // m_iLength is 0 here, so the stored offset is the stream position; the caller writes the
        // added child list later.
        iOffsetArray.Add(m_iLength + iStreamPos);
        lstContinue.Add(ChildRecords);
    }

    /// <summary>
    /// The group writes nothing itself; its children are emitted through the lists filled by
    /// WriteRecords.
    /// </summary>
    public override void WriteTo(System.IO.Stream iStream)
    {
    }

    protected override object OnClone()
    {
        RecordGroup oNew = (RecordGroup)base.OnClone();
        // The clone gets its own deep-copied children rather than sharing this list.
        oNew.ChildRecords = ArrayCopier.DeepClone(ChildRecords);

        return oNew;
    }

    public override void ReadRecords()
    {
        BiffRecordRaw[] childArray;
        // Fetches the delegate and invokes it at once; a null array throws, otherwise it replaces
        // the current children.
        childArray = GetRecordArrayHandler()();

        if (childArray == null)
            throw new ArgumentException(RecordTableEnumerator.GetResourceString("Error_CannotGetCSVAddtionalRecords"));

        ChildRecords.Clear();
        ChildRecords.AddRange(childArray);
    }

    public void AddRecord(BiffRecordRaw rec)
    {
        ChildRecords.Add(rec);
    }
    #endregion
}

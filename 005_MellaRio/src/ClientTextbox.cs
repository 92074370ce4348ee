using System;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;
using System.IO;
using System.Collections.Generic;

/// <summary>
/// Represents the msofbtClientTextbox
/// </summary>
[CLSCompliant(false)]
[RecordType(MsoRecords.msofbtClientTextbox)]
internal class ClientTextbox : MsoRecord
{
    private List<BiffRecordRaw> m_arrTxORecord;

    /// <summary>
    /// Gets or sets the text header record.
    /// </summary>
    public TextHeaderRecord TextHeader
    {
        get
        {
            if (m_arrTxORecord.Count > 0)
                return m_arrTxORecord[0] as TextHeaderRecord;

            return null;
        }
        set
        {
            m_arrTxORecord.Insert(0, value);
        }
    }

    /// <summary>
    /// Gets the concatenated string from all <see cref="TextContinueRecord"/>s.
    /// </summary>
    public string GetText
    {
        get
        {
            TextHeaderRecord txoRecord = TextHeader;
            int iCharactersCount = txoRecord == null ? 0 : txoRecord.TextLength;

            int iContinueCount = m_arrTxORecord.Count;
            if (iCharactersCount == 0 || iContinueCount <= 1)
                return null;

            int iReadCharacters = 0;
            int iEndIndex = 1;
            while (iReadCharacters < iCharactersCount)
            {
                TextContinueRecord continueRecord = m_arrTxORecord[iEndIndex] as TextContinueRecord;
                byte[] arrData = continueRecord.Data;

                bool isDoubleByte = (arrData[0] == 0) ? false : true;
                int iLengthCharacters = continueRecord.Length - 1;
                if (isDoubleByte)
                    iReadCharacters += iLengthCharacters / 2;
                else
                    iReadCharacters += iLengthCharacters;

                iEndIndex++;
            }

            return ConcatenateContinues(1, iEndIndex);
        }
    }

    private string ConcatenateContinues(int iStartContinueRecord, int iEndContinueRecord)
    {
        string strResult = string.Empty;
        for (int iCurrentContinueRecord = iStartContinueRecord; iCurrentContinueRecord < iEndContinueRecord;
            ++iCurrentContinueRecord)
        {
            TextContinueRecord continueRecord = (TextContinueRecord)m_arrTxORecord[iCurrentContinueRecord];
            byte[] arrData = continueRecord.Data;
            int iLength = continueRecord.Length;

            bool isDoubleByte = (arrData[0] == 0) ? false : true;
            int iLengthCharacters;
            if (!isDoubleByte)
                iLengthCharacters = iLength - 1;
            else
                iLengthCharacters = (iLength - 1) / 2;

            strResult += continueRecord.ReadString(0, iLengthCharacters);
        }

        return strResult;
    }

    /// <summary>
    /// Gets the formatting data collected from the trailing records.
    /// </summary>
    public byte[] Payload
    {
        get
        {
            TextHeaderRecord txoRecord = TextHeader;
            byte[] arrResult = null;
            if (txoRecord == null)
                return arrResult;

            int iRunsLength = txoRecord.FormattingRunsLength;
            int iCollectedLength = 0;
            int iCount = m_arrTxORecord.Count;
            int iIndex = iCount - 1;
            while (iCollectedLength < iRunsLength)
            {
                BiffRecordRaw record = m_arrTxORecord[iIndex];
                iCollectedLength += record.Length;
                iIndex--;
            }

            arrResult = iRunsLength > 0 ? new byte[iRunsLength] : null;
            int iOffset = 0;
            for (int i = iIndex + 1; i < iCount; i++)
            {
                BiffRecordRaw record = m_arrTxORecord[i];
                int iLength = record.Length;
                Buffer.BlockCopy(record.Data, 0, arrResult, iOffset, iLength);
                iOffset += iLength;
            }

            return arrResult;
        }
    }

    /// <summary>
    /// Gets the records.
    /// </summary>
    public BiffRecordRaw[] Records
    {
        get
        {
            if (m_arrTxORecord == null)
                return null;

            return m_arrTxORecord.ToArray();
        }
    }

    /// <summary>
	/// Initializes a new instance of the <see cref="ClientTextbox"/> class.
	/// </summary>
	/// <param name="parent">The parent record.</param>
    public ClientTextbox(MsoRecord parent)
        : base(parent)
    {
        m_arrTxORecord = new List<BiffRecordRaw>(3);
    }

	/// <summary>
	/// Initializes a new instance of the <see cref="ClientTextbox"/> class.
	/// </summary>
	/// <param name="parent">The parent record.</param>
	/// <param name="src">The buffer.</param>
	/// <param name="offset">The offset.</param>
    public ClientTextbox(MsoRecord parent, byte[] src, int offset)
        : base(parent, src, offset)
    {
        m_arrTxORecord = new List<BiffRecordRaw>(3);
    }

	/// <summary>
	/// Initializes a new instance of the <see cref="ClientTextbox"/> class.
	/// </summary>
	/// <param name="parent">The parent record.</param>
	/// <param name="src">The buffer.</param>
	/// <param name="offset">The offset.</param>
	/// <param name="processRecord">The delegate to read records.</param>
    public ClientTextbox(MsoRecord parent, byte[] src, int offset, RecordFactory processRecord)
        : base(parent, src, offset, processRecord)
    {
        m_arrTxORecord = new List<BiffRecordRaw>(3);

        BiffRecordRaw[] arrRecords = processRecord();
        if (arrRecords == null)
            throw new ArgumentException("ProcessRecord");

        m_arrTxORecord.Clear();
        m_arrTxORecord.AddRange(arrRecords);
    }

    #region MsoRecord Members

    /// <summary>
    /// Registers the records of the text box as a block to be written.
    /// </summary>
    /// <param name="stream">Stream to write to.</param>
    /// <param name="startPos">Offset of the start of the current container.</param>
    /// <param name="iBlockAddresses">List of block addresses.</param>
    /// <param name="iBlockData">The blocks data.</param>
    public override void WriteRecords(Stream stream, int startPos, List<int> iBlockAddresses, List<List<BiffRecordRaw>> iBlockData)
    {
        m_iLength = 0;

        if (iBlockAddresses != null && iBlockData != null)
        {
            iBlockAddresses.Add(m_iLength + startPos);
            iBlockData.Add(m_arrTxORecord);
        }
    }

    /// <summary>
    /// Reads the object from a stream; the text box has no data of its own.
    /// </summary>
    /// <param name="stream">Stream to read from.</param>
    public override void ReadFromStream(Stream stream)
    {
    }

    #endregion

    #region MsoRecord Overrides

    /// <summary>
    /// Clones this object
    /// </summary>
    /// <returns>the copy of this object</returns>
    protected override object CloneInternal()
	{
		ClientTextbox comparedCopy = (ClientTextbox)base.CloneInternal();

		comparedCopy.m_arrTxORecord = ArrayCopier.Copy(this.m_arrTxORecord);

		return comparedCopy;
	}

    /// <summary>
    /// Loads the records that belong to the text box.
    /// </summary>
    public override void LoadRecords()
    {
        BiffRecordRaw[] arrRecords = GetRecordFactory().Invoke();
        if (arrRecords == null)
        {
            throw new ArgumentException("Bad TxO record GetRecords()");
        }

        m_arrTxORecord.Clear();
        m_arrTxORecord.AddRange(arrRecords);
    }

    /// <summary>
    /// Add a record.
    /// </summary>
    /// <param name="record">Record.</param>
    public void AddRecord(BiffRecordRaw record)
    {
        m_arrTxORecord.Add(record);
    } 

	#endregion
}

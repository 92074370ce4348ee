/*
 * Represents a supporting-link record in one of three forms. A 4-byte record whose second word is
 * 0x0401 is a self reference, and one whose second word is 0x3A01 marks add-in functions. Any
 * other record holds a book name followed by the sheet names. Read parses these forms and checks
 * that the data ends exactly at the record length. Write sizes the buffer with EnsureDataCapacity,
 * then rebuilds the bytes through a RecordWriter and starts continue records when a sheet name no
 * longer fits. SheetCount follows the sheet-name list for every record except a self reference.
 */
using System;
using System.Collections.Generic;

using MellaRio.Core.Parser.Biff_Records;
using MellaRio;

/// <summary>
/// Supporting link information record.
/// </summary>
[BiffRecordAttribute(TBIFFRecord.SupBook)]
[CLSCompliant(false)]
#pragma warning disable
internal class SupBookRecord : BiffRecordBase
{
    #region Const
#pragma warning restore

    #region Private

    private bool m_bIsSelfReference;
    private bool m_bIsAddInFunc;

    private ushort m_iSheetCount;
    private ushort m_iCharCount;

    private string m_strBookName;
    private List<string> m_lstSheetsNames;
    private string m_strSecondaryName;

    #endregion

    #endregion

    #region Properties

    #region Public

    /// <summary>
    /// True when the record refers to the own workbook.
    /// </summary>
    public bool IsSelfReference
    {
        get { return m_bIsSelfReference; }
        set { m_bIsSelfReference = value; }
    }

    public override int MinimumRecordSize
    {
        get { return 4; }
    }

    public override int MaximumRecordSize
    {
        get
        {
            // A self reference consists only of the sheet count and the 0x0401 marker, so its size
            // is capped at 4.
            if (m_bIsSelfReference)
                return 4;
            return base.MaximumRecordSize;
        }
    }

    /// <summary>
    /// Name of the referenced workbook.
    /// </summary>
    public string BookName
    {
        get { return m_strBookName; }
        set
        {
            m_strBookName = value;
            // Keeps the character count in step with the book name, and a null name gives 0; Write
            // may later replace it with the secondary name's length.
            m_iCharCount = (m_strBookName == null) ? (ushort)0 : (ushort)value.Length;
        }
    }

    public string SecondaryName
    {
        get { return m_strSecondaryName; }
        set { m_strSecondaryName = value; }
    }

    /// <summary>
    /// Sheet names
    /// </summary>
    public List<string> SheetNames
    {
        get { return m_lstSheetsNames; }
        set { m_lstSheetsNames = value; }
    }

    /// <summary>
    /// Number of sheets in the supporting binary 
    /// </summary>
    public ushort SheetCount
    {
        get
        {
            // Outside self references the stored count is replaced by the list size, so after a
            // set of 5 with three names the getter returns 3.
            if (!IsSelfReference)
                m_iSheetCount = (m_lstSheetsNames != null) ? (ushort)m_lstSheetsNames.Count : (ushort)0;
            return m_iSheetCount;
        }
        set
        {
            m_iSheetCount = value;
            // The assigned value only lasts for a self reference; otherwise the list size wins,
            // and a null list gives 0.
            if (!IsSelfReference)
                m_iSheetCount = (m_lstSheetsNames != null) ? (ushort)m_lstSheetsNames.Count : (ushort)0;
        }
    }

    /// <summary>
    /// True when the record holds add-in functions.
    /// </summary>
    public bool IsAddIn
    {
        get { return m_bIsAddInFunc; }
        set { m_bIsAddInFunc = value; }
    }
    #endregion

    #endregion

    #region private

    /// <summary>
    /// Estimates the bytes Write will need: 4 header bytes, then 3 plus two per character for each
    /// string. For example, a 10-character book name with no sheets gives 4 + 3 + 20 = 27.
    /// </summary>
    private void EnsureDataCapacity()
    {
        int iSize = 4;

        if (!m_bIsSelfReference && !m_bIsAddInFunc)
        {
            iSize += 3 + m_iCharCount * 2;
            int iRecordSize = iSize;

            if (m_lstSheetsNames != null)
            {
                for (int i = 0, count = m_lstSheetsNames.Count; i < count; i++)
                {
                    string strSheetName = m_lstSheetsNames[i];
                    int iNameSize = strSheetName.Length * 2 + 3;

                    // Sheet names are never split across records; if the next name would push the
                    // current record past the maximum, a 4-byte continue header is counted and the
                    // running size restarts.
                    if (iRecordSize + iNameSize > DEF_RECORD_MAX_SIZE)
                    {
                        iSize += 4;
                        iRecordSize = 0;
                    }

                    iSize += iNameSize;
                    iRecordSize += iNameSize;
                }
            }
        }

        DataProvider.EnsureCapacity(iSize);
    }
    #endregion

    #region Methods
    #region Public

    public SupBookRecord()
    {
    }

    /// <summary>
    /// Parses the record: count of sheets, then 0x0401 for internal references,
    /// 0x3A01 for add-in functions, otherwise the encoded book name followed by the sheet names.
    /// </summary>
    public override void Read()
    {
        m_iSheetCount = DataProvider.ReadUInt16(0);
        m_iCharCount = DataProvider.ReadUInt16(2);

        // Markers count only when the record is exactly 4 bytes long.
        m_bIsSelfReference = (m_iLength == 4) && (m_iCharCount == 0x0401);
        if (m_bIsSelfReference)
            return;

        bool bAddInFunc = (m_iLength == 4) && (m_iCharCount == 0x3A01);
        m_bIsAddInFunc = bAddInFunc;

        if (bAddInFunc)
            return;

        // The name string starts at offset 2, so its leading count is the same word already read
        // into m_iCharCount.
        int iPos = 2;
        int shCharCount;
        string strName;
        m_strBookName = strName = DataProvider.ReadString16Bit(iPos, out shCharCount);
        // Copying the book name into the secondary name makes Write reuse this exact name when the
        // record is written back.
        m_strSecondaryName = strName;
        iPos += shCharCount;

        m_lstSheetsNames = new List<string>(m_iSheetCount);
        for (int iIndex = 0; iIndex < m_iSheetCount; iIndex++)
        {
            string strTemp = DataProvider.ReadString16BitUpdateOffset(ref iPos);
            m_lstSheetsNames.Add(strTemp);

            // Stops as soon as a sheet name runs past the record, instead of reading the remaining
            // names from beyond it.
            if (iPos > m_iLength)
                throw new RecordFormatException();
        }

        // Trailing bytes after the last sheet name are also rejected.
        if (iPos != m_iLength)
            throw new RecordFormatException();
    }

    public override void Write(ExcelVersion version)
    {
        EnsureDataCapacity();
        // Continue positions are rebuilt by the writer below, so stale ones from an earlier write
        // are cleared.
        m_arrContinuePos.Clear();

        // For the two marker forms, the marker value takes the place of the character count.
        if (m_bIsSelfReference)
        {
            m_iCharCount = 0x0401;
        }
        else if (m_bIsAddInFunc)
        {
            m_iCharCount = 0x3A01;
        }
        else if (m_strSecondaryName != null)
        {
            m_iCharCount = (ushort)m_strSecondaryName.Length;
        }

        m_iLength = 0;
        RecordWriter writer = new RecordWriter(this, 4);
        writer.WriteUInt16(SheetCount);
        writer.WriteUInt16(m_iCharCount);

        if (!m_bIsSelfReference && !m_bIsAddInFunc)
        {
            byte[] buffer = null;
            int iSize = m_iCharCount * 2 + 3;
            BiffStream.EnsureBufferSize(ref buffer, iSize);
            int iOffset = 0;

            string strName = (m_strSecondaryName != null) ? m_strSecondaryName : m_strBookName;
            BiffRecordRaw.SetString16BitUpdateOffset(buffer, ref iOffset, strName);
            // The first two encoded bytes are the count, which was already written above, so they
            // are skipped.
            writer.WriteBytes(buffer, 2, iSize - 2);

            if (m_lstSheetsNames != null)
            {
                for (int iIndex = 0, count = m_lstSheetsNames.Count; iIndex < count; iIndex++)
                {
                    string strSheetName = m_lstSheetsNames[iIndex];
                    iSize = strSheetName.Length * 2 + 3;
                    BiffStream.EnsureBufferSize(ref buffer, iSize);
                    iOffset = 0;
                    BiffRecordRaw.SetString16BitUpdateOffset(buffer, ref iOffset, strSheetName);

                    // A name that does not fit the space left moves whole into a new continue
                    // record, matching the sizing in EnsureDataCapacity.
                    if (writer.GetFreeSpace() < iSize)
                        writer.StartContinueRecord();

                    writer.WriteBytes(buffer, 0, iSize);
                }
            }
        }

        // Length and bytes come from the writer and include any continue records it started.
        m_iLength = writer.GetLength();
        m_arrData = writer.GetData();
        writer.Dispose();
        writer = null;
    }

    public override int GetRecordSize(ExcelVersion version)
    {
        // The internal data is rebuilt at most once per change, flagged by NeedInfill, before the
        // cached length is returned.
        if (NeedInfill)
        {
            InfillInternalData(version);
            NeedInfill = false;
        }

        return m_iLength;
    }

    #endregion
    #endregion
}

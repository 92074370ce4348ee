/*
 * Reads and writes a BIFF record whose payload is one name string. ReadData parses a 16-bit
 * character count followed by the string and checks the total against the record length.
 * GetStoreSize and Serialize size and fill the output buffer. A null or empty name produces a
 * zero-length record with no data.
 */
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Represents CodeName record.
/// </summary>
[RecordType(TBIFFRecord.CodeName)]
[CLSCompliant(false)]
internal class CodeNameRecord : BiffRecordBase3
{ 
    #region Fields

    private string m_strName;

    #endregion

    #region Properties

    public string Name
    {
        get { return m_strName; }
        set { m_strName = value; }
    }

    #endregion

    #region Constructors

    public CodeNameRecord()
    {
    }

    public CodeNameRecord(System.IO.Stream stream, out int iContinue)
        : base(stream, out iContinue)
    {
    }      

    public CodeNameRecord(int length)
        : base(length)
    {
    }
    #endregion

    #region Methods

    public override void ReadData()
    {
        // An empty record leaves the name unset.
        if (Length <= 0)
        {
            return;
        }
        PrepareData();
        int length = GetUInt16(0);
        int size;
        m_strName = GetString(2, length, out size);
        // The record must hold exactly 3 bytes plus the string's byte size; anything else throws
        // InvalidRecordException.
        if (3 + size != Length)
        {
            throw new InvalidRecordException(RecordTableEnumerator.b("", 10));
        }
    }

    public override int GetStoreSize(ExcelVersion version)
    {
        int nameLength = m_strName != null ? m_strName.Length : 0;
        if (nameLength == 0)
        {
            return 0;
        }
        // Allows two bytes per character after a 3-byte header, for example a 6-character name
        // gives 3 + 12 = 15.
        int length = 3 + 2 * Name.Length;
        return length;
    }

    public override void Serialize(ExcelVersion version)
    {
        // The size is always computed for the 97–2003 format, whatever version is passed in.
        m_iLength = GetStoreSize(ExcelVersion.Version97to2003);
        if (m_iLength > 0)
        {
            m_data = new byte[m_iLength];
            SetArray(0, Name);
        }
    }

    #endregion
}

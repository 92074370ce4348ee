/*
 * Holds one DataItem BIFF record as six 16-bit values followed by an optional name, and converts
 * it to and from the raw record bytes. ReadData fills the fields from fixed offsets 0 through 12
 * and takes the name from offset 14. WriteData writes the same layout back. The name length word
 * doubles as a null marker: 0xFFFF means no name, so the length and the name change together
 * through the Name setter.
 */
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
#pragma warning disable 0618

/// <summary>
/// DataItem record
/// </summary>
[BiffRecord(TBIFFRecord.DataItem)]
[CLSCompliant(false)]
internal class DataItemRecord : RawDataRecord
{
    #region Fields
    ushort iDataRecord1;
    ushort iFld1;
    ushort iFld2;
    ushort iFld3;
    ushort iFld4;
    ushort iFld5;
    ushort cchSart;
    string sNam;
    #endregion

    #region Constructors
    public DataItemRecord()
    {
        // Start with the 0xFFFF marker so that a record that never gets a name serializes as
        // having none.
        cchSart = 0xFFFF;
    }

    public DataItemRecord(int size) : base(size)
    {
        cchSart = 0xFFFF;
    }
    #endregion

    #region Methods
    public ushort SourceIndex
    {
        get { return iDataRecord1; }
        set { iDataRecord1 = value; }
    }

    public ushort FunctionCode
    {
        get { return iFld1; }
        set { iFld1 = value; }
    }

    public ushort BaseField
    {
        get { return iFld2; }
        set { iFld2 = value; }
    }

    public ushort BaseItem
    {
        get { return iFld3; }
        set { iFld3 = value; }
    }

    public ushort NumberFormat
    {
        get { return iFld4; }
        set { iFld4 = value; }
    }

    public ushort Style
    {
        get { return iFld5; }
        set { iFld5 = value; }
    }

    /// <summary>
    /// Read-only; it changes only when Name is set or ReadData runs.
    /// </summary>
    public ushort NameLength
    {
        get { return cchSart; }
    }

    public string Name
    {
        get { return sNam; }
        set { 
            sNam = value;
            // Keep the length word in step with the name: null gives 0xFFFF, otherwise the
            // character count, so "abc" gives 3.
            if (sNam == null)
                cchSart = 0xFFFF;
            else
                cchSart = (ushort)sNam.Length;
        }
    }

    /// <summary>
    /// Parse record's data.
    /// </summary>
    public override void ReadData()
    {
        iDataRecord1 = ReadUInt16(0);
        iFld1 = ReadUInt16(2);
        iFld2 = ReadUInt16(4);
        iFld3 = ReadUInt16(6);
        iFld4 = ReadUInt16(8);
        iFld5 = ReadUInt16(10);

        cchSart = ReadUInt16(12);
        if (cchSart == 0xFFFF)
            sNam = null;
        else
            sNam = ReadChars(14, cchSart);
    }

    /// <summary>
    /// Serialize record's data.
    /// </summary>
    public override void WriteData(ExcelVersion version)
    {
        // The fixed part is always 14 bytes; the name, when present, is appended after it.
        m_iLength = 14;
        Data = new byte[m_iLength];
        
        WriteUInt16(0, iDataRecord1);
        WriteUInt16(2, iFld1);
        WriteUInt16(4, iFld2);
        WriteUInt16(6, iFld3);
        WriteUInt16(8, iFld4);
        WriteUInt16(10, iFld5);

        WriteUInt16(12, cchSart);
        if (sNam != null)
        {
            // The buffer was sized for the fixed part only, so it must be allowed to grow before
            // the name is written at offset 14. The byte count WriteString returns is added to the
            // record length.
            AutoGrowData = true; 
            m_iLength += WriteString(m_iLength, sNam, false, true);
        }
    }
    #endregion
}

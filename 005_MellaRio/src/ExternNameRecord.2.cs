/*
 * Reads and writes a record made of a 16-bit option word, a reserved word, a sheet index, a name
 * string and a trailing byte payload. ReadRecord fills the fields from the record buffer and takes
 * the payload length from the flags. WriteRecord uses the same flags to choose between a full
 * layout and the shorter layout in SaveSizedName. Every flag property goes through Set, so each
 * one changes single bits of the option word that both directions branch on.
 */
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[BiffRecord(TBIFFRecord.ExternName)]
[CLSCompliant(false)]
internal class ExternNameRecord : BiffRecordBase3
{
    #region members
    [Flags]
    public enum OptionFlags : ushort
    {
        BuiltIn=0x0001,
        WantAdvise=0x0002,
        WantPicture=0x0004,
        Ole=0x0010,
        OleLink=0x0020
    }

    private OptionFlags m_options;
    private ushort m_reserved;
    private ushort m_sheetIndex;
    private string m_name;
    private byte[] m_data;
    /// <summary>
    /// Payload byte count; ReadRecord clamps it to the bytes actually present before copying.
    /// </summary>
    private ushort m_dataSize;
    #endregion

    #region Methods
    #region public interface

    #region properties

    [CLSCompliant(false)]
    public ushort Options
    {
        get {return (ushort)(int)m_options;}
        set { m_options = (OptionFlags)value; }
    }
    [CLSCompliant(false)]
    public ushort Reserved
    {
        get { return m_reserved; }
    }

    [CLSCompliant(false)]
    public ushort SheetIndex
    {
        get{ return m_sheetIndex;}
    }
    /// <summary>
    /// Null until ReadRecord runs, and then its length equals the clamped size.
    /// </summary>
    public byte[] Payload
    {
        get { return m_data; }
    }
    public string Name
    {
        get { return m_name; }
        set { m_name = value; }
    }

    public override int GetDataSize()
    {
        return 0;
    }

    /// <summary>
    /// ReadRecord leaves this value alone for names that are OLE-linked but not built-in, so a size
    /// set here beforehand is used in that case, subject to the clamp.
    /// </summary>
    [CLSCompliant(false)]
    public ushort DataLength
    {
        get { return m_dataSize; }
        set { m_dataSize = value; }
    }

    public override bool IsExternal
    {
        // True when any flag is set other than BuiltIn alone: 0x0001 gives false, while 0x0003
        // (BuiltIn with WantAdvise) gives true.
        get { return m_options != 0 && m_options != OptionFlags.BuiltIn; }
    }

    #region Misc

    public bool IsBuiltIn
    {
        get { return (m_options & OptionFlags.BuiltIn) != 0; }
        set { Set(OptionFlags.BuiltIn, value); }
    }

    public bool AdviseEnabled
    {
        get{return (m_options & OptionFlags.WantAdvise)!=0;}
        set { Set(OptionFlags.WantAdvise, value); }
    }

    public bool PictureEnabled
    {
        get{return (m_options & OptionFlags.WantPicture)!=0;}
        set { Set(OptionFlags.WantPicture, value); }
    }

    public bool OleEnabled
    {
        get{return (m_options & OptionFlags.Ole)!=0;}
        set { Set(OptionFlags.Ole, value); }
    }

    public bool OleLinked
    {
        get{ return (m_options & OptionFlags.OleLink)!=0;}
        set { Set(OptionFlags.OleLink, value); }
    }

    #endregion

    #endregion

    #region overriden methods
    #region construction

    public ExternNameRecord()
    {
        // Starts as an empty string rather than null, so writers have a value before any read.
        m_name = string.Empty;
    }
   
    public ExternNameRecord(int arrayLength):base(arrayLength)
    {
        m_name = string.Empty;
    }

    #endregion

    #region Initialization/saving

    public override void ReadRecord()
    {
        int iPos = 0;
        int nStringLength;

        m_options = (OptionFlags)ReadUInt16(iPos);
        iPos += 2;

        m_reserved = ReadUInt16(iPos);
        iPos += 2;

        m_sheetIndex = ReadUInt16(iPos);
        iPos += 2;

        m_name = ReadShortUnicodeString(iPos, out nStringLength);
        // Moves past the reported length plus 2 more bytes; with a reported length of 5, the
        // position goes from 6 to 13.
        iPos += nStringLength + 2;

        // Built-in names carry an explicit 16-bit size, and other non-OLE-linked names take the
        // rest of the declared length; for example, length 30 at position 13 gives 17.
        if (IsBuiltIn)
        {
            m_dataSize = ReadUInt16(iPos);
            iPos += 2;
        }
        else if (!OleLinked)
        {
            m_dataSize = (ushort)Math.Max(0, m_iLength - iPos);
        }

        // Limits the size to the bytes within both the declared length and the buffer so that
        // BlockCopy stays inside it; with a 25-byte buffer at position 13, a size of 17 becomes
        // 12.
        int available = Math.Max(0, Math.Min(m_iLength, m_recordData.Length) - iPos);
        if (m_dataSize > available)
            m_dataSize = (ushort)available;

        m_data = new byte[m_dataSize];
        Buffer.BlockCopy(m_recordData, iPos, m_data, 0, m_dataSize);
        iPos += m_dataSize;
    }

    public override void WriteRecord(ExcelVersion version)
    {
        // Names with neither BuiltIn nor OleLink use the layout in SaveSizedName.
        if (!OleLinked && !IsBuiltIn)
        {
            SaveSizedName();
            return;
        }

        // Past the check above, one of those flags is set, so writing continues only when the
        // options are exactly BuiltIn and the size is 0; in every other case nothing is written.
        if (m_options != 0 && (m_options != OptionFlags.BuiltIn || m_dataSize != 0))
            return;

        // Growth is switched on for these writes, and the caller's setting is restored at the end.
        bool bAutoGrow = AutoGrowData;
        AutoGrowData = true;

        WriteUInt16(0, (ushort)m_options);
        WriteUInt16(2, m_reserved);
        WriteUInt16(4, m_sheetIndex);
        m_iLength = 6;
        WriteString(ref m_iLength, m_name);

        if (m_options == 0 || m_options == OptionFlags.BuiltIn)
        {
            WriteUInt16(m_iLength, m_dataSize);
            m_iLength += 2;
            if (m_dataSize > 0)
            {
                WriteBytes(m_iLength, m_data, 0, m_dataSize);
                m_iLength += m_dataSize;
            }
        }

        AutoGrowData = bAutoGrow;
    }

    private void SaveSizedName()
    {
        bool saveAutoGrow = AutoGrowData;
        AutoGrowData = true;

        // Layout: 2-byte options, then 4 bytes written by DoubleToIEEE with 0, then the name,
        // whose writer returns the bytes it used, then the raw payload.
        m_iLength = 0;
        WriteUInt16(m_iLength, (ushort)m_options);
        m_iLength += 2;
        DoubleToIEEE(m_iLength, 0);
        m_iLength += 4;
        
        m_iLength += WriteShortUnicodeString(m_iLength, m_name);
        if (m_data != null && m_data.Length > 0)
        {
            WriteBytes(m_iLength, m_data);
            m_iLength += m_data.Length;
        }

        AutoGrowData = saveAutoGrow;
    }
    #endregion
    #endregion
    #endregion
    #region private methods
    /// <summary>
    /// Setting ORs the bits in, and clearing ANDs with their complement, which leaves the other
    /// bits alone; for example, 0x0011 with Ole cleared becomes 0x0001.
    /// </summary>
    private void Set(OptionFlags flags, bool value)
    {
        if (value)
            m_options |= flags;
        else
            m_options = (OptionFlags)((int)m_options & ~(int)flags);
    }
    #endregion
    #endregion
}

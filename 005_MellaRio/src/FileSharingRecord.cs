/*
 * Reads and writes two 16-bit values followed by a string at offset 4 that ReadString16Bit and
 * WriteString16Bit handle. The byte count written for the string is added to the four fixed bytes
 * to set the length, and GetStoreSize predicts that total without writing.
 */
using System;
using System.IO;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio;

[RecordType(TBIFFRecord.FileSharing)]
[CLSCompliant(false)]
internal class FileSharingRecord : BiffRecordRaw, IRecordStorage
{
	#region Private Members
	[RecordField(0, 2)]
	private ushort m_usResMode;

	[RecordField(2, 2)]
	private ushort m_usPassword;

    [RecordField(4, 2, TFieldType.String16Bit)]
    private string m_sUserName;

	#endregion

	#region Public Properties

	/// <summary>
	/// This exposes the raw first word as a number, not as a boolean.
	/// </summary>
	public ushort ReadOnly
	{
		get	{ return m_usResMode;}
		set	{ m_usResMode = value;}
	}

	public ushort Password
	{
		get	{ return m_usPassword;}
		set	{ m_usPassword = value;}
	}

	public string UserName
	{
		get	{ return m_sUserName;}
		set	{ m_sUserName = value;}
	}

	public override int MaxRecordSize
	{
		get
		{
			return 6;
		}
	}

	#endregion

	#region Constructors

	public FileSharingRecord()
	{ }

    public FileSharingRecord(Stream arrBuffer, out int iOffset)
		: base(arrBuffer, out iOffset)
	{ 
	}

	public FileSharingRecord(int iRecordCode)
		: base(iRecordCode)
	{ }

	#endregion

	#region Public Methods

	public override void ParseStructure(DataProvider arrBuffer, int iOffset, int iLength, ExcelVersion version)
	{
		m_usResMode = arrBuffer.ReadUInt16(iOffset);
		m_usPassword = arrBuffer.ReadUInt16(iOffset + 2);

        int iReadLength;
        // The number of bytes consumed by the string is discarded.
        m_sUserName = arrBuffer.ReadString16Bit(iOffset + 4, out iReadLength);
	}

	public override void InfillInternalData(DataProvider arrData, int iOffset, ExcelVersion version)
	{
		arrData.WriteUInt16(iOffset,m_usResMode);
		arrData.WriteUInt16(iOffset+2,m_usPassword);
        // The length starts at 4 for the two words and then grows by the byte count that the
        // string write returns.
        m_iLength = 4;
        m_iLength += arrData.WriteString16Bit(iOffset + 4, m_sUserName);
	}
    public override int GetStoreSize(ExcelVersion version)
    {
        if (m_sUserName == null)
            return 4 + 2;
        int len = m_sUserName.Length;
        // For example, a null or empty name gives 4+2=6, and "abc" gives 4+3+3*2=13.
        return 4 + (len > 0 ? 3 + len * 2 : 2);
    }
	#endregion
}

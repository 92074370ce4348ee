/*
 * Holds one pivot view field record made of five 16-bit values at offsets 0, 2, 4, 6 and 8,
 * followed by an optional name. SyncLength fills the fields from the record bytes, and WriteData
 * rebuilds the bytes from the fields. A stored length of 65535 means there is no name, both when
 * reading and when writing.
 */
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using System;
using System.IO;

[RecordType(TBIFFRecord.PivotViewFields)]
[CLSCompliant(false)]
internal class PivotViewFieldRecord : RawDataRecord
{
	private ushort m_usAxisType;

	private ushort m_usFieldIndex;

	private ushort m_usSubtotal;

	private ushort m_usReserved;

	private ushort m_usLen;

	private string m_strName;

	public PivotViewFieldRecord()
	{
	}

	public PivotViewFieldRecord(Stream iStream, out int iSize)
		: base(iStream, out iSize)
	{
	}

	public PivotViewFieldRecord(int iLength)
		: base(iLength)
	{
	}

	public AxisTypes GetAxisType()
	{
		// The cast is unchecked, so a raw value that AxisTypes does not define comes back as an
		// unnamed enum value.
		return (AxisTypes)m_usAxisType;
	}

	public void SetAxisType(AxisTypes value)
	{
		m_usAxisType = (ushort)value;
	}

	public ushort GetFieldIndex()
	{
		return m_usFieldIndex;
	}

	public void SetFieldIndex(ushort value)
	{
		m_usFieldIndex = value;
	}

	public SubtotalTypes GetSubtotalType()
	{
		return (SubtotalTypes)m_usSubtotal;
	}

	public void SetSubtotalType(SubtotalTypes value)
	{
		m_usSubtotal = (ushort)value;
	}

	public ushort GetReserved()
	{
		return m_usReserved;
	}

	public void SetReserved(ushort value)
	{
		m_usReserved = value;
	}

	public ushort GetTextLength()
	{
		return m_usLen;
	}

	public string GetText()
	{
		return m_strName;
	}

	public void SetText(string value)
	{
		m_strName = value;
		if (value == null)
		{
			m_usLen = 65535;
			return;
		}
		if (value.Length > 65535)
		{
			throw new ArgumentOutOfRangeException("value", "value");
		}
		// The stored length counts characters, not encoded bytes.
		m_usLen = (ushort)value.Length;
	}

	public override void SyncLength()
	{
		m_usAxisType = ReadUInt16(0);
		m_usFieldIndex = ReadUInt16(2);
		m_usSubtotal = ReadUInt16(4);
		m_usReserved = ReadUInt16(6);
		m_usLen = ReadUInt16(8);
		// ReadString reads m_usLen characters starting right after the 10-byte header.
		if (m_usLen != 65535)
		{
			m_strName = ReadString(10, m_usLen, out var pbCharCount, false);
		}
		else
		{
			m_strName = null;
		}
	}

	public override void WriteData(ExcelVersion iVersion)
	{
		// Writing starts from the 10-byte header, and the byte count that WriteStringBytes returns
		// is added to m_iLength.
		m_iLength = 10;
		RecordBytes = new byte[m_iLength];
		WriteUInt16(0, m_usAxisType);
		WriteUInt16(2, m_usFieldIndex);
		WriteUInt16(4, m_usSubtotal);
		WriteUInt16(6, m_usReserved);
		WriteUInt16(8, m_usLen);
		if (m_strName != null)
		{
			m_iLength += WriteStringBytes(10, m_strName);
		}
	}
}

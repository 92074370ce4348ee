/*
 * Decodes and re-encodes an external name record: ParseData reads an options word, two sheet
 * indexes, a name and a trailing byte block, and WriteData writes them back. Flag1 and Flag16 in
 * the options decide how the trailing length is found when parsing and which of two layouts is
 * written.
 */
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false), RecordType(TBIFFRecord.ExternName)]
internal class ExternNameRecord : RawDataRecord
{
	internal enum ExternFlags
	{
		Flag1 = 1,
		Flag2 = 2,
		Flag4 = 4,
		Flag8 = 8,
		Flag16 = 16
	}

	private ExternFlags m_Options;

	private ushort m_firstSheet;

	private ushort m_lastSheet;

	private string m_strName;

	private ushort m_extraLength;

	private byte[] m_arrElements;

	public ushort GetOptions()
	{
		return (ushort)m_Options;
	}

	public void SetOptions(ushort value)
	{
		m_Options = (ExternFlags)value;
	}

	public ushort GetFirstSheet()
	{
		return m_firstSheet;
	}

	public ushort GetLastSheet()
	{
		return m_lastSheet;
	}

	public byte[] GetRawData()
	{
		return m_arrElements;
	}

	public string GetName()
	{
		return m_strName;
	}

	public void SetName(string value)
	{
		m_strName = value;
	}

	public override int GetFixedSize()
	{
		return 0;
	}

	public ushort GetExtraLength()
	{
		return m_extraLength;
	}

	public void SetExtraLength(ushort value)
	{
		m_extraLength = value;
	}

	/// <summary>
	/// True only when the options are nonzero and not exactly Flag1: values 0 and 1 give false,
	/// while 3 (Flag1 and Flag2) or 16 give true.
	/// </summary>
	public override bool IsSpecialType()
	{
		if (m_Options != 0)
		{
			return m_Options != ExternFlags.Flag1;
		}
		return false;
	}

	public bool IsFlag1()
	{
		return (m_Options & ExternFlags.Flag1) != 0;
	}

	public void SetFlag1(bool value)
	{
		SetFlag(ExternFlags.Flag1, value);
	}

	public bool IsFlag2()
	{
		return (m_Options & ExternFlags.Flag2) != 0;
	}

	public void SetFlag2(bool value)
	{
		SetFlag(ExternFlags.Flag2, value);
	}

	public bool IsFlag4()
	{
		return (m_Options & ExternFlags.Flag4) != 0;
	}

	public void SetFlag4(bool value)
	{
		SetFlag(ExternFlags.Flag4, value);
	}

	public bool IsFlag8()
	{
		return (m_Options & ExternFlags.Flag8) != 0;
	}

	public void SetFlag8(bool value)
	{
		SetFlag(ExternFlags.Flag8, value);
	}

	public bool IsFlag16()
	{
		return (m_Options & ExternFlags.Flag16) != 0;
	}

	public void SetFlag16(bool value)
	{
		SetFlag(ExternFlags.Flag16, value);
	}

	private void SetFlag(ExternFlags opt, bool state)
	{
		if (state)
		{
			m_Options |= opt;
		}
		else
		{
			m_Options = m_Options & ~opt;
		}
	}

	public ExternNameRecord()
	{
		m_strName = string.Empty;
	}

	public ExternNameRecord(int iCode)
		: base(iCode)
	{
		m_strName = string.Empty;
	}

	public override void ParseData()
	{
		int pos = 0;

		m_Options = (ExternFlags)ReadUInt16(pos); pos += 2;
		m_firstSheet = ReadUInt16(pos); pos += 2;
		m_lastSheet = ReadUInt16(pos); pos += 2;

		int len;
		m_strName = GetString(pos, out len);
		// Moves past the name by the length GetString reports plus two more bytes.
		pos += len + 2;

		// With Flag1 set, the trailing length is stored in the record. With neither Flag1 nor
		// Flag16, it is whatever remains of m_iLength, so a length of 20 with pos 14 gives 6. With
		// only Flag16, the m_extraLength already held is kept.
		if (IsFlag1())
		{
			m_extraLength = ReadUInt16(pos);
			pos += 2;
		}
		else if (!IsFlag16())
		{
			m_extraLength = (ushort)Math.Max(0, m_iLength - pos);
		}

		// Keeps the copy inside RecordBytes, so a stored length of 10 with 4 bytes left becomes 4.
		int available = Math.Max(0, RecordBytes.Length - pos);
		if (m_extraLength > available)
		{
			m_extraLength = (ushort)available;
		}

		m_arrElements = new byte[m_extraLength];
		Buffer.BlockCopy(RecordBytes, pos, m_arrElements, 0, m_extraLength);
	}

	public override void WriteData(ExcelVersion version)
	{
		if (!IsFlag16() && !IsFlag1())
		{
			InitBiffData();
			return;
		}

		// Here the options are already nonzero, so writing goes on only when they are exactly
		// Flag1 and the extra length is zero. Every other case leaves the record bytes as they
		// were.
		if (m_Options != 0 && (m_Options != ExternFlags.Flag1 || m_extraLength != 0))
			return;

		bool oldAGD = AutoGrowData;
		AutoGrowData = true;
		SetUInt16(0, (ushort)m_Options);
		SetUInt16(2, m_firstSheet);
		SetUInt16(4, m_lastSheet);
		m_iLength = 6;
		SetString(ref m_iLength, m_strName);

		if (m_Options == 0 || m_Options == ExternFlags.Flag1)
		{
			SetUInt16(m_iLength, m_extraLength);
			m_iLength += 2;
			if (m_extraLength > 0)
			{
				SetBytes(m_iLength, m_arrElements, 0, m_extraLength);
				m_iLength += m_extraLength;
			}
		}

		AutoGrowData = oldAGD;
	}

	private void InitBiffData()
	{
		bool oldAGD = AutoGrowData;
		AutoGrowData = true;
		m_iLength = 0;
		SetUInt16(m_iLength, (ushort)m_Options);
		m_iLength += 2;
		// Four zero bytes fill the place where ParseData reads the first and last sheet indexes.
		WriteInt32(m_iLength, 0);
		m_iLength += 4;
		m_iLength += SetString(m_iLength, m_strName);
		if (m_arrElements != null && m_arrElements.Length > 0)
		{
			WriteByteArray(m_iLength, m_arrElements);
			m_iLength += m_arrElements.Length;
		}

		AutoGrowData = oldAGD;
	}
}

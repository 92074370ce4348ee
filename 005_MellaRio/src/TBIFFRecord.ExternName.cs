/*
 * Stores an external name record: option flags, two 16-bit values, a name string and trailing
 * extra bytes. ReadFrom decodes these from the raw buffer and uses the BuiltIn and OleLink flags
 * to decide how much extra data to keep. WriteTo picks its layout from the same flags. Each flag
 * setter goes through SetFlag, which sets or clears one bit in m_enumFlags.
 */
using System.Runtime.CompilerServices;
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// Summary description for ExternNameRecord.
/// </summary>
[CLSCompliant(false)]
[BiffRecordType(TBIFFRecord.ExternName)]
internal partial class ExternNameRecord : BiffRecordBase2
{
	[SpecialName]
	public UInt16 GetOptionFlags()
	{
		return (UInt16)m_enumFlags;
	}
	[SpecialName]
	public void SetOptionFlags(UInt16 value)
	{
		m_enumFlags = (OptionFlags)value;
	}
	[SpecialName]
	public UInt16 GetReserved1()
	{
		return m_iShortcutCode;
	}
	[SpecialName]
	public UInt16 GetReserved2()
	{
		return m_iUCINameIndex;
	}
	[SpecialName]
	public byte[] GetExtraData()
	{
		return m_arrData;
	}
	[SpecialName]
	public string GetName()
	{
		return m_strName;
	}
	[SpecialName]
	public void SetName(string value)
	{
		m_strName = value;
	}
	[SpecialName]
	public override int GetFixedSize()
	{
		return 0;
	}
	[SpecialName]
	public UInt16 GetExtraDataLength()
	{
		return m_iNameLength;
	}
	[SpecialName]
	public void SetExtraDataLength(UInt16 value)
	{
		m_iNameLength = value;
	}
	[SpecialName]
	public override bool IsExternal()
	{
		// True when any flag is set, except when the flags are exactly BuiltIn. BuiltIn combined
		// with another flag counts as external.
		return (m_enumFlags != 0) && (m_enumFlags != OptionFlags.BuiltIn);
	}
	[SpecialName]
	public bool IsBuiltIn()
	{
		return (m_enumFlags & OptionFlags.BuiltIn)!=0;
	}
	[SpecialName]
	public void SetBuiltIn(bool value)
	{
		SetFlag(OptionFlags.BuiltIn,value);
	}
	[SpecialName]
	public bool WantsAdvise()
	{
		return (m_enumFlags & OptionFlags.WantAdvise)!=0;
	}
	[SpecialName]
	public void SetWantAdvise(bool value)
	{
		SetFlag(OptionFlags.WantAdvise,value);
	}
	[SpecialName]
	public bool WantsPicture()
	{
		return (m_enumFlags & OptionFlags.WantPicture)!=0;
	}
	[SpecialName]
	public void SetWantPicture(bool value)
	{
		SetFlag(OptionFlags.WantPicture,value);
	}
	[SpecialName]
	public bool IsOle()
	{
		return (m_enumFlags & OptionFlags.Ole)!=0;
	}
	[SpecialName]
	public void SetOle(bool value)
	{
		SetFlag(OptionFlags.Ole,value);
	}
	[SpecialName]
	public bool IsOleLink()
	{
		return (m_enumFlags & OptionFlags.OleLink)!=0;
	}
	[SpecialName]
	public void SetOleLink(bool value)
	{
		SetFlag(OptionFlags.OleLink,value);
	}

	void SetFlag(OptionFlags flag, bool value)
	{
		if(value == true)
			m_enumFlags |= flag;
		else
			m_enumFlags &= ~(flag);
	}

	public ExternNameRecord()
	{
		// The name starts as an empty string, not null.
		m_strName = string.Empty;
	}
	public ExternNameRecord(int dataSize):base(dataSize)
	{
		m_strName = string.Empty;
	}

	public override void ReadFrom()
	{
		m_enumFlags = (OptionFlags)ReadUInt16(0);
		m_iShortcutCode = ReadUInt16(2);
		m_iUCINameIndex = ReadUInt16(4);
		int iSizeLen;
		m_strName = ReadString(6, out iSizeLen);
		// Extra data begins after the six fixed bytes and the name, which is counted as iSizeLen
		// plus two bytes.
		int iOffset = 6 + (iSizeLen + 2);
		// BuiltIn names carry an explicit 16-bit length before the extra bytes. Other non-OleLink
		// names take the rest of the record. OleLink-only names keep whatever m_iNameLength
		// already held.
		if (IsBuiltIn())
		{
			m_iNameLength = ReadUInt16(iOffset);
			iOffset += 2;
		}
		else if (!IsOleLink())
		{
			m_iNameLength = (UInt16)Math.Max(0, m_iLength - iOffset);
		}

		// The length is clamped to the bytes actually present and never goes below zero. With
		// m_iLength 20, a 20-byte buffer and iOffset 14, a declared length of 10 is cut to 6.
		int iAvailable = Math.Max(0, Math.Min(m_iLength, m_arrRawData.Length) - iOffset);
		if (m_iNameLength > iAvailable)
		{
			m_iNameLength = (UInt16)iAvailable;
		}

		m_arrData = new byte[m_iNameLength];
		if (m_iNameLength > 0)
		{
			Buffer.BlockCopy(m_arrRawData,iOffset, m_arrData,0,m_iNameLength);
		}
	}

	public override void WriteTo(ExcelVersion version)
	{
		// Names that are neither OleLink nor BuiltIn are rebuilt entirely by ActivateStruct.
		if (!IsOleLink() && !IsBuiltIn())
		{
			ActivateStruct();
			return;
		}

		// Only flags with OleLink or BuiltIn set reach this point, so the block runs only when the
		// flags are exactly BuiltIn with no extra data. All other combinations leave the raw
		// buffer as it is.
		if (m_enumFlags == 0 || (m_enumFlags == OptionFlags.BuiltIn && m_iNameLength == 0))
		{
			// AutoGrowData is forced on for these writes, and the caller's value is restored
			// afterwards.
			bool autoGrow = AutoGrowData;
			AutoGrowData = true;
			WriteUInt16(0, (UInt16)m_enumFlags);
			WriteUInt16(2, m_iShortcutCode);
			WriteUInt16(4, m_iUCINameIndex);
			m_iLength = 6;
			WriteNameString(ref m_iLength, m_strName);
			if (m_enumFlags == 0 || m_enumFlags == OptionFlags.BuiltIn)
			{
				WriteUInt16(m_iLength, m_iNameLength);
				m_iLength += 2;
				if (m_iNameLength > 0)
				{
					WriteBytes(m_iLength, m_arrData, 0, m_iNameLength);
					m_iLength += m_iNameLength;
				}
			}
			AutoGrowData = autoGrow;
		}
	}

	/// <summary>
	/// Writes the flags, four zero bytes and the name as Unicode, then any extra data. m_iLength
	/// accumulates each part's size, so it ends as the total record length.
	/// </summary>
	private void ActivateStruct()
	{
		bool autoGrow = AutoGrowData;
		AutoGrowData = true;
		m_iLength = 0;
		WriteUInt16(m_iLength, (UInt16) m_enumFlags);
		m_iLength = m_iLength + 2;
		WriteUInt32(m_iLength, 0);
		m_iLength = m_iLength + 4;
		m_iLength = m_iLength + WriteUnicodeString(m_iLength, m_strName);
		if (m_arrData != null&&m_arrData.Length > 0)
		{
			WriteBytes(m_iLength,m_arrData);
			m_iLength = m_iLength + m_arrData.Length;
		}
		AutoGrowData = autoGrow;
	}
}

/*
 * Reads and writes a 24-byte binary record holding a column index, a 16-bit flag word and two
 * 10-byte criteria blocks, followed by optional string payloads for each criterion. ParseStructure
 * reads the index and flags, unpacks six flag bits into bool fields, copies both criteria blocks,
 * then reads their strings after the fixed part. InfillInternalData packs the bools back into the
 * flag word and writes the same layout in the same order. The nested CriteriaValue keeps its raw
 * bytes and its string apart, and Clone gives each copy its own criteria buffers.
 */
using System;
using System.IO;

using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
[RecordType(TBIFFRecord.AutoFilter)]
internal class AutoFilterRecord : BiffRecordRaw, ICloneable, IRecordStorage
{
	/// <summary>
	/// Fixed part: 2 bytes of index, 2 bytes of flags and two 10-byte criteria blocks (2 + 2 + 10 +
	/// 10 = 24); the strings start right after it.
	/// </summary>
	const int DEF_RECORD_SIZE = 24;

	/// <summary>
	/// Covers bits 7 to 15, nine bits; none of the bool fields below uses these bits.
	/// </summary>
	const UInt16 DEF_COND_MASK = 0xff80;
	const int DEF_COND_BIT_OFF = 7;
	/// <summary>
	/// The second criteria block starts at byte 14, which is 4 + 10, right after the first block.
	/// </summary>
	const int DEF_RIGHT_VALUE_OFF = 14;

	#region Cond1-Cond2 flags
	CriteriaValue m_eCond1Type = new CriteriaValue();
	CriteriaValue m_eCond2Type = new CriteriaValue();
	#endregion

	#region Fields
	[RecordField(0, 2)]
	UInt16 m_mnCondIndex;

	/// <summary>
	/// Raw flag word. The six bools mirror bits 0 and 2 to 6 and are copied back into it only in
	/// InfillInternalData, so GetFlags can disagree with the bool setters until the record is
	/// written.
	/// </summary>
	[RecordField(2, 2)]
	UInt16 m_mnFlags;
	[RecordField(2, 0, TFieldType.Bit)]
	bool m_bUseOr;
	[RecordField(2, 2, TFieldType.Bit)]
	bool m_bDateTime;
	[RecordField(2, 3, TFieldType.Bit)]
	bool m_bFilterOn;
	[RecordField(2, 4, TFieldType.Bit)]
	bool m_bLeftFormula;
	[RecordField(2, 5, TFieldType.Bit)]
	bool m_bRightFormula;
	[RecordField(2, 6, TFieldType.Bit)]
	bool m_bCaseInsesitive;
	#endregion

	#region Constructors
	public AutoFilterRecord()
	{
	}

	public AutoFilterRecord(Stream iStream, out int iItemSize)
		: base(iStream, out iItemSize)
	{
	}

	public AutoFilterRecord(int iReserve)
		: base(iReserve)
	{
	}
	#endregion

	#region ICloneable Members
	/// <summary>
	/// Each criterion is replaced with its own clone, so that changing one record's criteria does
	/// not change the other record's.
	/// </summary>
	public object Clone()
	{
		AutoFilterRecord res = (AutoFilterRecord)base.Clone();

		if (this.m_eCond1Type != null)
		{
			res.m_eCond1Type = (CriteriaValue)(m_eCond1Type.Clone());
		}

		if (this.m_eCond2Type != null)
		{
			res.m_eCond2Type = (CriteriaValue)(m_eCond2Type.Clone());
		}
		return res;
	}
	#endregion

	#region BiffRecordRaw Members
	public override Boolean IsValueRecord()
	{
		return true;
	}

	/// <summary>
	/// Counts only the fixed 24 bytes; GetStoreSize5 adds the string payloads.
	/// </summary>
	public override Int32 GetStoreSize()
	{
		return DEF_RECORD_SIZE;
	}
	#endregion

	#region Props
	public UInt16 GetColumnIndex()
	{
		return m_mnCondIndex;
	}

	public void SetColumnIndex(UInt16 value)
	{
		m_mnCondIndex = value;
	}

	public UInt16 GetFlags()
	{
		return m_mnFlags;
	}

	public bool GetIsTopEnabled()
	{
		return m_bDateTime;
	}

	public void SetIsTopEnabled(bool value)
	{
		m_bDateTime = value;
	}

	public bool GetIsPercentEnabled()
	{
		return m_bFilterOn;
	}

	public void SetIsPercentEnabled(bool value)
	{
		m_bFilterOn = value;
	}

	public bool GetIsCustomSort()
	{
		return m_bLeftFormula;
	}

	public void SetIsCustomSort(bool value)
	{
		m_bLeftFormula = value;
	}

	public bool GetIsCustomFilter()
	{
		return m_bRightFormula;
	}

	public void SetIsCustomFilter(bool value)
	{
		m_bRightFormula = value;
	}

	public bool GetIsDisabled()
	{
		return m_bCaseInsesitive;
	}

	public void SetIsDisabled(bool value)
	{
		m_bCaseInsesitive = value;
	}

	public bool GetIsAdvanced()
	{
		return !m_bUseOr;
	}

	public void SetIsAdvanced(bool value)
	{
		m_bUseOr = !value;
	}

	public int GetDisplayIndex()
	{
		// The bits under DEF_COND_MASK are shifted down by 7; for example, 0x0280 gives 5.
		return (int)GetValueFromVar(m_mnFlags, DEF_COND_MASK) >> DEF_COND_BIT_OFF;
	}

	public void SetDisplayIndex(int value)
	{
		// The largest accepted value, 500, shifts to 64000, which fits in the UInt16 cast below.
		if (value < 0 || value > 500)
		{
			throw new ArgumentOutOfRangeException("Condition");
		}
		SetValueInVar(ref m_mnFlags, DEF_COND_MASK, (UInt16)(value << DEF_COND_BIT_OFF));
	}

	public CriteriaValue GetCriteria1()
	{
		return m_eCond1Type;
	}

	public CriteriaValue GetCriteria2()
	{
		return m_eCond2Type;
	}
	#endregion

	/// <summary>
	/// True only when the first criterion kind is AllBlanks and the second is None.
	/// </summary>
	public bool IsEqualityCriteria()
	{
		if (GetCriteria1().GetValueKind() != CriteriaValue.ValueKind.AllBlanks)
		{
			return false;
		}
		return GetCriteria2().GetValueKind() == CriteriaValue.ValueKind.None;
	}

	/// <summary>
	/// True only when the first criterion kind is AllNonBlanks and the second is None.
	/// </summary>
	public bool IsRangeCriteria()
	{
		if (GetCriteria1().GetValueKind() != CriteriaValue.ValueKind.AllNonBlanks)
		{
			return false;
		}
		return GetCriteria2().GetValueKind() == CriteriaValue.ValueKind.None;
	}

	#region BiffRecordRaw Members

	public override void ParseStructure(DataProvider iReader, Int32 iOffset, Int32 iRecordLength, ExcelVersion iVersion)
	{
		// The start is kept because both criteria blocks and the strings are found from the record
		// start, not from the running offset.
		int iInitamlOffset = iOffset;

		m_mnCondIndex = iReader.ReadUInt16(iOffset); 
		iOffset += 2;

		m_mnFlags = iReader.ReadUInt16(iOffset);
		iOffset += 2;

		m_bUseOr = GetBitFromVar(m_mnFlags, 0);
		m_bDateTime = GetBitFromVar(m_mnFlags, 2);
		m_bFilterOn = GetBitFromVar(m_mnFlags, 3);
		m_bLeftFormula = GetBitFromVar(m_mnFlags, 4);
		m_bRightFormula = GetBitFromVar(m_mnFlags, 5);
		m_bCaseInsesitive = GetBitFromVar(m_mnFlags, 6);

		m_eCond1Type.ReadFrom(iReader, iInitamlOffset + 4);
		m_eCond2Type.ReadFrom(iReader, iInitamlOffset + DEF_RIGHT_VALUE_OFF);

		// Strings follow the fixed part. The first string's length moves the offset so the second
		// string is read right after it. A criterion that is not of String kind adds 0.
		iOffset = iInitamlOffset + DEF_RECORD_SIZE;

		iOffset += m_eCond1Type.ReadStringValue(iReader, iOffset);
		m_eCond2Type.ReadStringValue(iReader, iOffset);
	}

	public override void InfillInternalData(DataProvider iWriter, Int32 iOffset, ExcelVersion iVersion)
	{
		m_iLength = GetStoreSize(ExcelVersion.Version97to2003);

		iWriter.WriteUInt16(iOffset, m_mnCondIndex);
		iOffset += 2;

		// The bools are put back into the flag word before it is written, so setter changes reach
		// the output; the display index bits are not touched here.
		SetBitInVar(ref m_mnFlags, m_bUseOr, 0);
		SetBitInVar(ref m_mnFlags, m_bDateTime, 2);
		SetBitInVar(ref m_mnFlags, m_bFilterOn, 3);
		SetBitInVar(ref m_mnFlags, m_bLeftFormula, 4);
		SetBitInVar(ref m_mnFlags, m_bRightFormula, 5);
		SetBitInVar(ref m_mnFlags, m_bCaseInsesitive, 6);

		iWriter.WriteUInt16(iOffset, m_mnFlags);
		iOffset += 2;

		// The write order matches ParseStructure: both blocks first, then both strings.
		iOffset += m_eCond1Type.WriteTo(iWriter, iOffset);
		iOffset += m_eCond2Type.WriteTo(iWriter, iOffset);

		iOffset += m_eCond1Type.WriteStringTo(iWriter, iOffset);
		iOffset += m_eCond2Type.WriteStringTo(iWriter, iOffset);
	}

	public override Int32 GetStoreSize5(ExcelVersion iVersion)
	{
		// With no strings this gives 4 + 10 + 10 = 24, the same as DEF_RECORD_SIZE.
		return 4 + m_eCond1Type.GetSerializedSize() + m_eCond2Type.GetSerializedSize();
	}
	#endregion

	#region CriteriaValue
	/// <summary>
	/// One criterion: byte 0 holds the kind, byte 1 the subtype, and bytes 2 to 9 a value area. The
	/// text is kept apart, and its character count is stored at byte 6.
	/// </summary>
	internal class CriteriaValue : ICloneable
	{
		const int DEF_DATA_SIZE = 10;
		const int DEF_KIND_OFF = 0;
		const int DEF_SUBTYPE_OFF = 1;
		const int DEF_VALUE_OFF = 2;
		const int DEF_LENGTH_OFF = 6;

		/// <summary>
		/// Written as it stands by WriteTo. The typed setters share the value area: the int uses
		/// bytes 2 to 5, the double bytes 2 to 9 (which covers the length byte), and the boolean
		/// bytes 2 and 3.
		/// </summary>
		byte[] m_arrData = new byte[DEF_DATA_SIZE];
		string m_strValue = string.Empty;

		public CriteriaValue()
		{
		}

		#region Props
		public ValueKind GetValueKind()
		{
			return (ValueKind)m_arrData[DEF_KIND_OFF];
		}

		public void SetValueKind(ValueKind value)
		{
			m_arrData[DEF_KIND_OFF] = (byte)value;
		}

		public ValueSubtype GetValueSubtype()
		{
			return (ValueSubtype)m_arrData[DEF_SUBTYPE_OFF];
		}

		public void SetValueSubtype(ValueSubtype value)
		{
			m_arrData[DEF_SUBTYPE_OFF] = (byte)value;
		}

		public int GetInt32Value()
		{
			// Kind is not checked; the bytes are read in the machine's byte order.
			return BitConverter.ToInt32(m_arrData, DEF_VALUE_OFF);
		}

		public void SetInt32Value(int value)
		{
			SetValueKind(ValueKind.Integer);
			BitConverter.GetBytes(value).CopyTo(m_arrData, DEF_VALUE_OFF);
		}

		public double GetDoubleValue()
		{
			return BitConverter.ToDouble(m_arrData, DEF_VALUE_OFF);
		}

		public void SetDoubleValue(double value)
		{
			SetValueKind(ValueKind.Double);
			BitConverter.GetBytes(value).CopyTo(m_arrData, DEF_VALUE_OFF);
		}

		public bool GetBooleanValue()
		{
			if (GetValueKind() == ValueKind.Boolean)
			{
				return m_arrData[2] == 1;
			}
			return false;
		}

		public bool IsFlagSet()
		{
			return m_arrData[3] != 0;
		}

		/// <summary>
		/// Byte 2 is set to 1 and the value goes in byte 3, whereas SetFlagByte sets byte 2 to 0.
		/// </summary>
		public void SetBooleanValue(bool value)
		{
			SetValueKind(ValueKind.Boolean);
			m_arrData[2] = 1;
			m_arrData[3] = (byte)(value ? 1 : 0);
		}

		public byte GetFlagByte()
		{
			return m_arrData[3];
		}

		public void SetFlagByte(byte value)
		{
			SetValueKind(ValueKind.Boolean);
			m_arrData[2] = 0;
			m_arrData[3] = value;
		}

		public bool IsByteValue()
		{
			return GetValueKind() == ValueKind.String;
		}

		public byte GetByteValue()
		{
			return m_arrData[DEF_LENGTH_OFF];
		}

		public void SetByteValue(byte value)
		{
			SetValueKind(ValueKind.String);
			m_arrData[DEF_LENGTH_OFF] = value;
		}

		public string GetStringValue()
		{
			return m_strValue;
		}

		public void SetStringValue(string value)
		{
			// Only the low 8 bits of the length are kept; for example, 300 characters store 44. A
			// null value throws at value.Length after byte 7 and the string field have already
			// changed.
			m_arrData[7] = 1;
			m_strValue = value;
			SetByteValue((byte)value.Length);
		}
		#endregion

		public int GetSerializedSize()
		{
			// Each character takes 2 bytes plus 1 extra byte; for example, length 5 gives 10 + 11
			// = 21.
			int iStringSize = GetByteValue() > 0 ? GetByteValue() * 2 + 1 : 0;
			return DEF_DATA_SIZE + iStringSize;
		}

		public int ReadFrom(DataProvider iReader, int iOffset)
		{
			iReader.ReadArray(iOffset, m_arrData);
			return DEF_DATA_SIZE;
		}

		public int ReadStringValue(DataProvider iReader, int iOffset)
		{
			// A non-String kind or a zero length returns 0, so the caller's offset stays put.
			if (!IsByteValue())
			{
				return 0;
			}
			if (GetValueKind() != ValueKind.String || GetByteValue() <= 0)
			{
				return 0;
			}
			int iLength;
			m_strValue = iReader.ReadString(iOffset, (int)GetByteValue(), out iLength, false);
			// Reports one byte more than the iLength that ReadString gave back.
			return iLength + 1;
		}

		public int WriteTo(DataProvider iWriter, int iOffset)
		{
			if (iWriter == null)
			{
				throw new ArgumentNullException("iWriter");
			}
			iWriter.WriteBytes(iOffset, m_arrData, 0, DEF_DATA_SIZE);
			return DEF_DATA_SIZE;
		}

		public int WriteStringTo(DataProvider iWriter, int iOffset)
		{
			// A null or empty string writes nothing and returns 0, the same as the zero-length
			// case on read.
			if (m_strValue == null || m_strValue.Length == 0)
			{
				return 0;
			}
			if (iWriter == null)
			{
				throw new ArgumentNullException("iWriter");
			}
			if (iOffset < 0)
			{
				throw new ArgumentOutOfRangeException("iWriter");
			}
			int iStart = iOffset;
			iWriter.WriteStringNoLenUpdateOffset(ref iOffset, m_strValue, true);
			// Returns how far the writer moved the offset.
			return iOffset - iStart;
		}

		#region ICloneable Members
		public object Clone()
		{
			// MemberwiseClone would share the byte array, so a fresh copy is made; the string is
			// shared, and strings cannot be changed.
			CriteriaValue res = (CriteriaValue)MemberwiseClone();
			res.m_arrData = new byte[DEF_DATA_SIZE];
			System.Buffer.BlockCopy(m_arrData, 0, res.m_arrData, 0, DEF_DATA_SIZE);
			return res;
		}
		#endregion

		public enum ValueKind
		{
			None = 0,
			Integer = 2,
			Double = 4,
			String = 6,
			Boolean = 8,
			AllBlanks = 12,
			AllNonBlanks = 14,
		}

		public enum ValueSubtype
		{
			Primary = 1,
			Secondary = 2,
			Tertiary = 3,
			Quaternary = 4,
			Quinary = 5,
			Senary = 6,
		}
	}
	#endregion
}

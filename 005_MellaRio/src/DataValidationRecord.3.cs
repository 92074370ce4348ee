/*
 * Reads and writes a binary data-validation record: a 32-bit option word that packs flags, data
 * type, error style and comparison operator, then four counted strings, two length-prefixed
 * formula blocks and a list of 8-byte addresses. ReadRecord walks the buffer in that fixed order
 * and WriteRecord emits it in the same order. GetRecordSize totals the same parts so that the
 * buffer can be sized before writing. The option word is the shared state behind the bitfield
 * getters and setters, and the boolean flag fields are kept next to it and folded in on write.
 * Clone, Equals and GetHashCode3 build on the same fields.
 */
using System;
using System.Collections.Generic;

using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio;

[CLSCompliant(false)]
[RecordType(TBIFFRecord.DV)]
internal partial class DataValidationRecord : BiffDataRecord, ICloneable
{
	#region Properties

	public uint GetOptions()
	{
		return m_options;
	}

	public bool GetIgnoreBlank()
	{
		return this.m_bIgnoreBlank;
	}

	public void SetIgnoreBlank(bool value)
	{
		this.m_bIgnoreBlank = value;
	}

	public bool GetShowDropDown()
	{
		return this.m_bShowDropDown;
	}

	public void SetShowDropDown(bool value)
	{
		this.m_bShowDropDown = value;
	}

	public bool GetShowInputMessage()
	{
		return this.m_bShowInputMessage;
	}

	public void SetShowInputMessage(bool value)
	{
		this.m_bShowInputMessage = value;
	}

	public bool GetShowErrorMessage()
	{
		return this.m_bShowErrorMessage;
	}

	public void SetShowErrorMessage(bool value)
	{
		this.m_bShowErrorMessage = value;
	}

	public bool GetAllowBlank()
	{
		return this.m_bAllowBlank;
	}

	public void SetAllowBlank(bool value)
	{
		this.m_bAllowBlank = value;
	}

	public CellDataType GetDataType()
	{
		// Masks the low four bits of the option word, so a word of 0x00300023 gives data type 3.
		return (CellDataType)BiffRecordRaw.SetIntBits(this.m_options, 0xfu);
	}

	public void SetDataType(CellDataType value)
	{
		BiffRecordRaw.SetIntBits(ref this.m_options, 0xfu, (uint)value);
	}

	public AlertStyleType GetErrorStyle()
	{
		// Bits 4 to 6 hold the error style: 0x00300023 masked with 0x70 is 0x20, and shifted right
		// by 4 that gives 2.
		return (AlertStyleType)(BiffRecordRaw.SetIntBits(this.m_options, 0x70u) >> 4);
	}

	public void SetErrorStyle(AlertStyleType value)
	{
		BiffRecordRaw.SetIntBits(ref this.m_options, 0x70u, (uint)value << 4);
	}

	public ValidationComparisonOperator GetOperator()
	{
		// Bits 20 to 23 hold the operator: 0x00300023 masked with 0xF00000 is 0x300000, and
		// shifted right by 20 that gives 3.
		return (ValidationComparisonOperator)(BiffRecordRaw.SetIntBits(this.m_options, 0xf00000u) >> 20);
	}

	public void SetOperator(ValidationComparisonOperator value)
	{
		BiffRecordRaw.SetIntBits(ref this.m_options, 0xf00000u, (uint)value << 20);
	}

	public string GetPromptTitle()
	{
		return this.m_sPromptTitle;
	}

	public void SetPromptTitle(string value)
	{
		this.m_sPromptTitle = value;
	}

	public string GetErrorTitle()
	{
		return this.m_sErrorTitle;
	}

	public void SetErrorTitle(string value)
	{
		this.m_sErrorTitle = value;
	}

	public string GetPromptText()
	{
		return this.m_sHintText;
	}

	public void SetPromptText(string value)
	{
		this.m_sHintText = value;
	}

	public string GetErrorText()
	{
		return this.m_sErrorText;
	}

	public void SetErrorText(string value)
	{
		this.m_sErrorText = value;
	}

	public Ptg[] GetFirstFormula()
	{
		return this.m_arrFirstFormula;
	}

	public void SetFirstFormula(Ptg[] value)
	{
		this.m_arrFirstFormula = value;
	}

	public Ptg[] GetSecondFormula()
	{
		return this.m_arrSecondFormula;
	}

	public void SetSecondFormula(Ptg[] value)
	{
		this.m_arrSecondFormula = value;
	}

	public ushort GetAddressCount()
	{
		return this.m_iAddressesCount;
	}

	public TAddr[] GetAddresses()
	{
		// List.ToArray returns a new array, so changing the result leaves the stored addresses as
		// they are.
		return this.m_arrAddresses.ToArray();
	}

	public void SetAddresses(TAddr[] value)
	{
		// A null value leaves the list empty with a count of 0, and the count is then recomputed
		// from the list so the two stay in step.
		this.m_arrAddresses.Clear();
		if (null != value)
		{
			this.m_arrAddresses.AddRange(value);
		}
		this.m_iAddressesCount = (ushort)this.m_arrAddresses.Count;
	}

	public override int GetRecordId()
	{
		return 12;
	}

	public DataValidationRecord()
	{
		// Drop-down, error message and allow-blank start on, and the strings start empty rather
		// than null, so a record built in code has these values before anything is set.
		this.m_bShowDropDown = true;
		this.m_bShowErrorMessage = true;
		this.m_bAllowBlank = true;
		this.m_sPromptTitle = string.Empty;
		this.m_sErrorTitle = string.Empty;
		this.m_sHintText = string.Empty;
		this.m_sErrorText = string.Empty;
		this.m_arrAddresses = new List<TAddr>();
	}

	public DataValidationRecord(int bufferSize) : base(bufferSize)
	{
		// Sets the same defaults as the parameterless constructor, and the base class is given the
		// buffer size.
		this.m_bShowDropDown = true;
		this.m_bShowErrorMessage = true;
		this.m_bAllowBlank = true;
		this.m_sPromptTitle = string.Empty;
		this.m_sErrorTitle = string.Empty;
		this.m_sHintText = string.Empty;
		this.m_sErrorText = string.Empty;
		this.m_arrAddresses = new List<TAddr>();
	}
	#endregion

	#region BiffDataRecord Members

	public override void ReadRecord()
	{
		int iPosition = 0;
		byte[] data;
		byte[] data2;
		ByteArrayDataProvider dataProvider;
		int i;
		// The whole option word is kept first, and the boolean flags are then read out of bits
		// inside its first three bytes.
		this.m_options = ReadUInt32(0);
		this.m_bIgnoreBlank = ReadBit(0, 7);
		this.m_bShowDropDown = ReadBit(1, 0);
		this.m_bShowInputMessage = ReadBit(1, 1);
		this.m_bShowErrorMessage = ReadBit(2, 2);
		this.m_bAllowBlank = ReadBit(2, 3);

		// The strings start right after the 4-byte option word, and each read moves iPosition past
		// the string it read. Each string's format is captured so that WriteRecord can write it
		// back the same way.
		iPosition = 4;
		this.SetPromptTitle(this.FromStoredString(this.ReadUnicodeString16_NoFormatting(ref iPosition, out this.m_promptTitleFormat)));
		this.SetErrorTitle(this.FromStoredString(this.ReadUnicodeString16_NoFormatting(ref iPosition, out this.m_errorTitleFormat)));
		this.SetPromptText(this.FromStoredString(this.ReadUnicodeString16_NoFormatting(ref iPosition, out this.m_promptTextFormat)));
		this.SetErrorText(this.FromStoredString(this.ReadUnicodeString16_NoFormatting(ref iPosition, out this.m_errorTextFormat)));

		ushort first_Len = ReadUInt16(iPosition);
		// Skips the 2-byte length and the 2 bytes that follow it. WriteRecord writes zero into
		// those 2 bytes.
		iPosition += 4;

		data = ReadArray(iPosition, first_Len);
		iPosition += first_Len;

		ushort second_Len = ReadUInt16(iPosition);
		iPosition += 4;

		data2 = ReadArray(iPosition, second_Len);
		iPosition += second_Len;

		// One data provider serves both formulas: ResetMemory points it at the second block after
		// the first block is parsed.
		dataProvider = new ByteArrayDataProvider(data);
		this.m_arrFirstFormula = FormulaUtil.ParseExpression(dataProvider, first_Len, ExcelVersion.Version97to2003);
		dataProvider.ResetMemory(data2);
		this.m_arrSecondFormula = FormulaUtil.ParseExpression(dataProvider, second_Len, ExcelVersion.Version97to2003);

		this.m_iAddressesCount = ReadUInt16(iPosition);
		iPosition += 2;

		this.m_arrAddresses.Clear();
		// Each address takes 8 bytes, so n addresses take 8*n bytes after the 2-byte count.
		for (i = 0; i < this.m_iAddressesCount; i++)
		{
			this.m_arrAddresses.Add(ReadTAddr(iPosition));
			iPosition += 8;
		}

		// The cursor has to land exactly on the record length, so a buffer with missing bytes or
		// extra trailing bytes raises RecordException.
		if (iPosition != m_iLength)
		{
			throw new RecordException();
		}
	}

	public override void WriteRecord(ExcelVersion version)
	{
		int iPosition = 0;

		// The buffer is allocated to the full computed size before anything is written at fixed
		// offsets.
		m_iLength = GetStoreSize(version);
		RecordData = new byte[m_iLength];
		WriteUInt32(0, m_options);
		// The flag bits are written after the option word, so the boolean fields decide those bits
		// whatever m_options holds there. Swapping the order would let m_options overwrite them.
		WriteBit(0, this.m_bIgnoreBlank, 7);
		WriteBit(1, this.m_bShowDropDown, 0);
		WriteBit(1, this.m_bShowInputMessage, 1);
		WriteBit(2, this.m_bShowErrorMessage, 2);
		WriteBit(2, this.m_bAllowBlank, 3);

		iPosition = 4;

		WriteString16(ref iPosition, this.ToStoredString(this.m_sPromptTitle), this.m_promptTitleFormat);
		WriteString16(ref iPosition, this.ToStoredString(this.m_sErrorTitle), this.m_errorTitleFormat);
		WriteString16(ref iPosition, this.ToStoredString(this.m_sHintText), this.m_promptTextFormat);
		WriteString16(ref iPosition, this.ToStoredString(this.m_sErrorText), this.m_errorTextFormat);

		//formulas
		byte[] arrFirst = FormulaUtil.GetBytes(this.m_arrFirstFormula, version);
		byte[] arrSecond = FormulaUtil.GetBytes(this.m_arrSecondFormula, version);

		// A null formula is written as a zero length with no bytes after it. The 2 bytes after
		// each length are written as zero.
		ushort len = (ushort)(arrFirst != null ? arrFirst.Length : 0);
		WriteUInt16(iPosition, len);
		iPosition += 2;
		this.WriteUInt16(iPosition, (ushort)0);
		iPosition += 2;
		if (len > 0)
		{
			WriteArray(iPosition, arrFirst, 0, len);
			iPosition += len;
		}

		ushort i;

		len = (ushort)(arrSecond != null ? arrSecond.Length : 0);
		WriteUInt16(iPosition, len);
		iPosition += 2;
		this.WriteUInt16(iPosition, (ushort)0);
		iPosition += 2;
		if (len > 0)
		{
			WriteArray(iPosition, arrSecond, 0, len);
			iPosition += len;
		}

		this.WriteUInt16(iPosition, this.m_iAddressesCount);
		iPosition += 2;

		// Writes m_iAddressesCount entries from the list, so the count and the list need to agree
		// when this runs.
		for (i = 0; i < this.m_iAddressesCount; i++)
		{
			this.WriteTAddr(iPosition, this.m_arrAddresses[i]);
			iPosition += 8;
		}
	}

	public void AddAddress(
		TAddr address)
	{
		m_arrAddresses.Add(address);
		// The count is a ushort, so incrementing it past 65535 wraps to 0.
		++m_iAddressesCount;
	}

	public void AddAddresses(
		TAddr[] address)
	{
		m_arrAddresses.AddRange(address);
		// The cast keeps only the low 16 bits: 70000 addresses would give a count of 4464.
		m_iAddressesCount = (ushort)m_arrAddresses.Count;
	}

	public void AddAddressCollection(
		ICollection<TAddr> collection)
	{
		m_arrAddresses.AddRange(collection);
		m_iAddressesCount = (ushort)m_arrAddresses.Count;
	}

	/// <summary>
	/// Adds up the size of each token for the given version, and when isSaveRefIndices is true it
	/// also adds the extra-data size of tokens that carry extra data. A null or empty array gives
	/// 0.
	/// </summary>
	public static int GetFormulasSize(Ptg[] formulas, ExcelVersion version, bool isSaveRefIndices)
	{
		if (formulas == null)
			return 0;

		int count = formulas.Length;
		if (count == 0)
			return 0;

		int iSizeValue = 0;
		Ptg ptg;
		ExtraDataPtg extraPtg;

		for (int i = 0; i < count; ++i)
		{
			ptg = formulas[i];
			iSizeValue += ptg.GetSize(version);
			if (isSaveRefIndices)
			{
				extraPtg = ptg as ExtraDataPtg;
				if (extraPtg != null)
					iSizeValue += extraPtg.GetExtraDataSize();
			}
		}

		return iSizeValue;
	}

	public override int GetRecordSize(ExcelVersion version)
	{
		// The 14 fixed bytes are 4 for the option word, 2+2 for each formula header and 2 for the
		// address count. The strings, the formula bytes and 8 bytes per address are added to that.
		return 14
				+ Get16BitStringSize(ToStoredString(m_sPromptTitle), m_promptTitleFormat)
				+ Get16BitStringSize(ToStoredString(m_sErrorTitle), m_errorTitleFormat)
				+ Get16BitStringSize(ToStoredString(m_sHintText), m_promptTextFormat)
				+ Get16BitStringSize(ToStoredString(m_sErrorText), m_errorTextFormat)
				+ GetFormulasSize(m_arrFirstFormula, version, true)
				+ GetFormulasSize(m_arrSecondFormula, version, true)
				+ this.m_iAddressesCount * 8;
	}

	private string ToStoredString(string value)
	{
		// A null or empty string is swapped for a stored substitute before it is sized or written.
		if (value == null || value.Length == 0)
		{
			value = RecordTableEnumerator.b("┤", 10);
		}
		return value;
	}

	private string FromStoredString(string value)
	{
		// Reverses ToStoredString on read: a stored string equal to the marker value comes back as
		// an empty string.
		if (value == RecordTableEnumerator.b("⨩", 15))
		{
			value = string.Empty;
		}
		return value;
	}

	#endregion

	#region ICloneable Members

	public object Clone()
	{
		// After the base clone, the formula arrays are replaced with copies from ListCopier, and
		// the clone is given a new address list of its own. This keeps adding or removing
		// addresses on one record from touching the other.
		DataValidationRecord validation = (DataValidationRecord)base.Clone();

		validation.m_arrFirstFormula = ListCopier.ClonePtgArray(m_arrFirstFormula);
		validation.m_arrSecondFormula = ListCopier.ClonePtgArray(m_arrSecondFormula);

		int count = m_arrAddresses.Count;
		validation.m_arrAddresses = new List<TAddr>(count);

		for (int i = 0; i < count; ++i)
			validation.m_arrAddresses.Add(m_arrAddresses[i]);

		return validation;
	}

	#endregion

	#region Equality Members

	public override bool Equals(object other)
	{
		bool bResult;
		DataValidationRecord val = other as DataValidationRecord;

		if (null == val)
		{
			bResult = false;
		}
		else
		{
			// Compares the flags, the three bitfields, the four strings and both formula arrays,
			// each through its getter.
			bResult = val.GetIgnoreBlank() == this.GetIgnoreBlank() &&
				val.GetShowDropDown() == this.GetShowDropDown() &&
				val.GetShowInputMessage() == this.GetShowInputMessage() &&
				val.GetShowErrorMessage() == this.GetShowErrorMessage() &&
				val.GetAllowBlank() == this.GetAllowBlank() &&
				val.GetDataType() == this.GetDataType() &&
				val.GetErrorStyle() == this.GetErrorStyle() &&
				val.GetOperator() == this.GetOperator() &&
				val.GetPromptTitle() == this.GetPromptTitle() &&
				val.GetErrorTitle() == this.GetErrorTitle() &&
				val.GetPromptText() == this.GetPromptText() &&
				val.GetErrorText() == this.GetErrorText() &&
				Ptg.CompareArrays(val.GetFirstFormula(), this.GetFirstFormula()) &&
				Ptg.CompareArrays(val.GetSecondFormula(), this.GetSecondFormula());
		}

		return bResult;
	}

	public override int GetHashCode3()
	{
		int hash, hash2, hash3 = 0;
		// A formula contributes only its token count to the hash, with null counting as 0.
		if (this.m_arrFirstFormula != null)
		{
			hash = this.m_arrFirstFormula.Length;
		}
		else
		{
			hash = 0;
		}
		if (this.m_arrSecondFormula != null)
		{
			hash2 = this.m_arrSecondFormula.Length;
		}
		else
		{
			hash2 = 0;
		}
		// The address hashes are added together, so their order does not change hash3.
		for (int i = 0; i < this.GetAddresses().Length; ++i)
		{
			hash3 += this.GetAddresses().GetValue(i).GetHashCode();
		}
		return
			this.GetIgnoreBlank().GetHashCode() ^
			this.GetShowDropDown().GetHashCode() ^
			this.GetShowInputMessage().GetHashCode() ^
			this.GetShowErrorMessage().GetHashCode() ^
			this.GetAllowBlank().GetHashCode() ^
			this.GetDataType().GetHashCode() ^
			this.GetErrorStyle().GetHashCode() ^
			this.GetOperator().GetHashCode() ^
			this.GetPromptTitle().GetHashCode() ^
			this.GetErrorTitle().GetHashCode() ^
			this.GetPromptText().GetHashCode() ^
			this.GetErrorText().GetHashCode() ^
			hash.GetHashCode() ^
			hash2.GetHashCode() ^
			this.GetAddressCount().GetHashCode() ^
			hash3.GetHashCode();
	}

	#endregion
}

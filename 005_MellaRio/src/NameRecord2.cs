/*
 * Reads and writes a defined-name record: a 14-byte fixed header followed by the name, the formula
 * tokens, and four optional text fields. ParseStructure calls ReadData for the header, then reads
 * the variable part in order, using the header's length bytes as counts. InfillInternalData
 * reverses this: it rebuilds the formula bytes and the total length, calls WriteData, then writes
 * the variable part in the same order. A built-in name is kept in memory as its full text from
 * BuiltInNames, but is stored as a one-byte index into that table.
 */
using System;
using System.IO;
using System.Text;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

[CLSCompliant(false)]
[RecordType(TBIFFRecord.Name)]
internal class NameRecord2 : BiffRecordRaw, IRecordStorage, ICloneable
{
	/// <summary>
	/// Selects bits 6 through 11 of m_options (4032 is binary 111111000000), giving FunctionGroup
	/// six bits and a range of 0 to 63.
	/// </summary>
	public const ushort FunctionGroupMask = 4032;
	/// <summary>
	/// Byte size of the fixed header that ReadData and WriteData handle; the variable part of the
	/// record starts at this offset.
	/// </summary>
	private const int DEF_RECORD_SIZE = 14;

	/// <summary>
	/// Sixteen entries. A built-in name's position in this array is the single byte stored in the
	/// record in place of its text.
	/// </summary>
	public static readonly string[] BuiltInNames;

	#region Private vars

	/// <summary>
	/// The FieldLayout numbers match ReadData: a byte offset within the header, then a width in
	/// bytes or, for Bit fields, a bit position.
	/// </summary>
	[FieldLayout(0, 2)]
	private ushort m_options;
	[FieldLayout(0, 0, TFieldType.Bit)]
	private bool m_isHidden;
	[FieldLayout(0, 1, TFieldType.Bit)]
	private bool m_isFunction;
	[FieldLayout(0, 2, TFieldType.Bit)]
	private bool m_isCommandMacro;
	[FieldLayout(0, 3, TFieldType.Bit)]
	private bool m_isVbProcedure;
	[FieldLayout(0, 4, TFieldType.Bit)]
	private bool m_isCalculatedExpression;
	[FieldLayout(0, 5, TFieldType.Bit)]
	private bool m_isBuiltIn;
	[FieldLayout(1, 4, TFieldType.Bit)]
	private bool m_isWorkbookParameter;
	[FieldLayout(2, 1)]
	private byte m_keyboardShortcut;
	[FieldLayout(3, 1)]
	private byte m_nameLength;
	[FieldLayout(4, 2)]
	private ushort m_formulaLength;
	[FieldLayout(6, 2)]
	private ushort m_sheetIndex;
	[FieldLayout(8, 2)]
	private ushort m_tabIndex;
	[FieldLayout(10, 1)]
	private byte m_customMenuLength;
	[FieldLayout(11, 1)]
	private byte m_descriptionLength;
	[FieldLayout(12, 1)]
	private byte m_helpTopicLength;
	[FieldLayout(13, 1)]
	private byte m_statusTextLength;
	/// <summary>
	/// Encoded form of m_formulaTokens. Its length is kept in m_formulaLength and written by
	/// InfillInternalData.
	/// </summary>
	private byte[] m_formulaData;
	private Ptg[] m_formulaTokens;
	/// <summary>
	/// When true, InfillInternalData writes no formula bytes and a formula length of zero.
	/// </summary>
	private bool m_isFormulaDirty;

	private string m_name = string.Empty;
	private string m_customMenu = string.Empty;
	private string m_description = string.Empty;
	private string m_helpTopic = string.Empty;
	private string m_statusText = string.Empty;

	#endregion

	static NameRecord2()
	{
		BuiltInNames = new string[]
		{
			RecordTableEnumerator.b("", 8),
			RecordTableEnumerator.b("", 8),
			RecordTableEnumerator.b("", 8),
			RecordTableEnumerator.b("", 8),
			RecordTableEnumerator.b("", 8),
			RecordTableEnumerator.b("", 8),
			RecordTableEnumerator.b("", 8),
			RecordTableEnumerator.b("", 8),
			RecordTableEnumerator.b("", 8),
			RecordTableEnumerator.b("", 8),
			RecordTableEnumerator.b("", 8),
			RecordTableEnumerator.b("", 8),
			RecordTableEnumerator.b("", 8),
			RecordTableEnumerator.b("", 8),
			RecordTableEnumerator.b("", 8),
			RecordTableEnumerator.b("", 8)
		};
	}

	#region Properties

	public bool IsHidden
	{
		get { return m_isHidden; }
		set { m_isHidden = value; }
	}

	public bool IsFormulaDirty
	{
		get { return m_isFormulaDirty; }
		set { m_isFormulaDirty = value; }
	}

	public bool IsFunction
	{
		get { return m_isFunction; }
		set { m_isFunction = value; }
	}

	public bool IsCommandMacro
	{
		get { return m_isCommandMacro; }
		set { m_isCommandMacro = value; }
	}

	public bool IsVbProcedure
	{
		get { return m_isVbProcedure; }
		set { m_isVbProcedure = value; }
	}

	public bool IsCalculatedExpression
	{
		get { return m_isCalculatedExpression; }
		set { m_isCalculatedExpression = value; }
	}

	public bool IsBuiltIn
	{
		get { return m_isBuiltIn; }
		set { m_isBuiltIn = value; }
	}

	public bool IsWorkbookParameter
	{
		get { return m_isWorkbookParameter; }
		set { m_isWorkbookParameter = value; }
	}

	public ushort FunctionGroup
	{
		// Example: if the masked bits of m_options equal 320, shifting right by 6 gives a group of
		// 5.
		get { return (ushort)(BiffRecordRaw.ezn(m_options, FunctionGroupMask) >> 6); }
		set
		{
			// Values above 63 would not fit in the six bits of FunctionGroupMask.
			if (value > 63)
				throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 17));

			// The value is shifted left by 6 to line up with the mask, so group 5 becomes 320.
			BiffRecordRaw.ezn(ref m_options, FunctionGroupMask, (ushort)(value << 6));
		}
	}

	public byte KeyboardShortcut
	{
		get { return m_keyboardShortcut; }
		set { m_keyboardShortcut = value; }
	}

	public byte NameLength
	{
		get { return m_nameLength; }
	}

	public ushort FormulaLength
	{
		get { return m_formulaLength; }
	}

	public ushort TabIndex
	{
		get { return m_tabIndex; }
		set { m_tabIndex = value; }
	}

	/// <summary>
	/// Returns the same field as KeyboardShortcut, but without a setter.
	/// </summary>
	public byte ShortcutKey
	{
		get { return m_keyboardShortcut; }
	}

	public byte DescriptionLength
	{
		get { return m_descriptionLength; }
	}

	public byte HelpTopicLength
	{
		get { return m_helpTopicLength; }
	}

	public byte StatusTextLength
	{
		get { return m_statusTextLength; }
	}

	public string Name
	{
		get { return m_name; }
		// Keeps m_nameLength in step with the text. A built-in name counts as 1 because only its
		// index byte is stored.
		set
		{
			m_name = value;
			// A null value is first stored in m_name, then IsBuiltInName throws
			// ArgumentNullException.
			if (IsBuiltInName(m_name))
				m_nameLength = 1;
			else
				m_nameLength = (m_name == null) ? (byte)0 : (byte)m_name.Length;
		}
	}

	public Ptg[] FormulaTokens
	{
		get { return m_formulaTokens; }
		// Setting tokens re-encodes them straight away for Version2007, so m_formulaData and
		// m_formulaLength always match the last value assigned. Setting null clears both.
		set
		{
			m_formulaTokens = value;
			if (value != null)
			{
				int size;
				m_formulaData = FormulaUtil.cnf(value, out size, ExcelVersion.Version2007);
				m_formulaLength = (ushort)size;
				return;
			}

			m_formulaLength = 0;
			m_formulaData = null;
		}
	}

	public string CustomMenu
	{
		get { return m_customMenu; }
		set
		{
			m_customMenu = value;
			m_customMenuLength = (value == null) ? (byte)0 : (byte)value.Length;
		}
	}

	public string Description
	{
		get { return m_description; }
		set
		{
			m_description = value;
			m_descriptionLength = (value == null) ? (byte)0 : (byte)value.Length;
		}
	}

	public string HelpTopic
	{
		get { return m_helpTopic; }
		set
		{
			m_helpTopic = value;
			m_helpTopicLength = (value == null) ? (byte)0 : (byte)value.Length;
		}
	}

	public string StatusText
	{
		get { return m_statusText; }
		set
		{
			m_statusText = value;
			m_statusTextLength = (value == null) ? (byte)0 : (byte)value.Length;
		}
	}

	public ushort SheetIndex
	{
		get { return m_sheetIndex; }
	}

	#endregion

	public override int FixedDataSize
	{
		get { return DEF_RECORD_SIZE; }
	}

	#region Constructors

	public NameRecord2()
	{ }

	public NameRecord2(Stream stream, out int bytesReaded)
		: base(stream, out bytesReaded)
	{ }

	public NameRecord2(int firstRowIndex)
		: base(firstRowIndex)
	{ }

	#endregion

	public override void ParseStructure(DataProvider provider, int offset, int dataSize, ExcelVersion version)
	{
		ReadData(provider, offset);
		int iOffset = offset + DEF_RECORD_SIZE;

		// A zero name length still takes up one byte in the record, so that byte is skipped.
		if (m_nameLength == 0)
			iOffset++;
		else
			m_name = provider.ReadStringUpdateOffset(ref iOffset, m_nameLength);

		// A built-in name is stored as one character whose code indexes BuiltInNames. For example,
		// a character with code 6 is replaced by BuiltInNames[6]. Codes of 16 or more keep the raw
		// text.
		if (IsBuiltIn && m_name.Length == 1 && (int)m_name[0] < BuiltInNames.Length)
			m_name = BuiltInNames[(int)m_name[0]];

		// The token parser advances iOffset past the formula. Assigning through FormulaTokens also
		// rebuilds m_formulaData and m_formulaLength from the parsed tokens.
		FormulaTokens = FormulaUtil.cnf(provider, iOffset, (int)m_formulaLength, out iOffset, version);

		// These four strings must be read in this order, each using its count from the header.
		m_customMenu = provider.ReadStringUpdateOffset(ref iOffset, m_customMenuLength);
		m_description = provider.ReadStringUpdateOffset(ref iOffset, m_descriptionLength);
		m_helpTopic = provider.ReadStringUpdateOffset(ref iOffset, m_helpTopicLength);
		m_statusText = provider.ReadStringUpdateOffset(ref iOffset, m_statusTextLength);

		// The end position after parsing must equal m_iLength, or the record is rejected as
		// malformed.
		if (iOffset != m_iLength)
			throw new InvalidRecordException(RecordTableEnumerator.b("", 8));
	}

	public override void InfillInternalData(DataProvider provider, int offset, ExcelVersion version)
	{
		bool is8BitEncoding = !BiffRecordBase3.__n5feceb66ffc86f38d952786c(m_name);

		// Re-encodes the formula for the target version, so the length written in the header
		// matches the bytes written after the name.
		if (!m_isFormulaDirty && m_formulaTokens != null && m_formulaTokens.Length > 0)
		{
			int size;
			m_formulaData = FormulaUtil.cnf(m_formulaTokens, out size, version);
			m_formulaLength = (ushort)size;
		}
		else
		{
			m_formulaData = null;
			m_formulaLength = 0;
		}

		// The header is written only after m_formulaLength and m_iLength are final, because
		// WriteData copies the current field values.
		m_iLength = GetStoreSize(version);
		WriteData(provider, offset);
		offset += DEF_RECORD_SIZE;

		if (!IsBuiltIn)
		{
			provider.WriteStringNoLenUpdateOffset(ref offset, m_name, is8BitEncoding);
		}
		else
		{
			// For a built-in name, a zero byte goes at offset and the table index at offset + 1.
			// If the name is not in the table, the string written next starts at the same offset
			// and overwrites that zero.
			provider.WriteByte(offset, 0);
			int indexOfInList = FindBuiltInNameIndex(m_name);
			if (indexOfInList == -1)
			{
				provider.WriteStringNoLenUpdateOffset(ref offset, m_name, is8BitEncoding);
			}
			else
			{
				provider.WriteByte(offset + 1, (byte)indexOfInList);
				offset += 2;
			}
		}

		// Mirrors the extra byte that ParseStructure skips when the name length is zero.
		if (m_nameLength == 0)
		{
			provider.WriteByte(offset, 0);
			offset++;
		}

		if (m_formulaData != null)
		{
			provider.WriteBytes(offset, m_formulaData, 0, m_formulaData.Length);
			offset += m_formulaData.Length;
		}

		// Written in the same order ParseStructure reads them, with no length prefix; the lengths
		// are in the header.
		provider.WriteStringNoLenUpdateOffset(ref offset, m_customMenu);
		provider.WriteStringNoLenUpdateOffset(ref offset, m_description);
		provider.WriteStringNoLenUpdateOffset(ref offset, m_helpTopic);
		provider.WriteStringNoLenUpdateOffset(ref offset, m_statusText);
	}

	/// <summary>
	/// Writes the fixed part of the record to provided memory by given offset
	/// </summary>
	/// <param name="provider">provides methods to write data</param>
	/// <param name="offset">zero-based byte offset position in memory</param>
	private void WriteData(DataProvider provider, int offset)
	{
		// The whole option word is written first, then the flag fields overwrite their bits. The
		// flags therefore take precedence, while the function-group bits come from m_options.
		provider.WriteUInt16(offset, m_options);
		provider.WriteBit(offset, m_isHidden, 0);
		provider.WriteBit(offset, m_isFunction, 1);
		provider.WriteBit(offset, m_isCommandMacro, 2);
		provider.WriteBit(offset, m_isVbProcedure, 3);
		provider.WriteBit(offset, m_isCalculatedExpression, 4);
		provider.WriteBit(offset, m_isBuiltIn, 5);
		offset++;
		// Moves to the second option byte: only bit 4 there is a separate flag.
		provider.WriteBit(offset, m_isWorkbookParameter, 4);
		offset++;
		provider.WriteByte(offset, m_keyboardShortcut);
		offset++;
		provider.WriteByte(offset, m_nameLength);
		offset++;
		provider.WriteUInt16(offset, m_formulaLength);
		offset += 2;
		provider.WriteUInt16(offset, m_sheetIndex);
		offset += 2;
		provider.WriteUInt16(offset, m_tabIndex);
		offset += 2;
		provider.WriteByte(offset, m_customMenuLength);
		offset++;
		provider.WriteByte(offset, m_descriptionLength);
		offset++;
		provider.WriteByte(offset, m_helpTopicLength);
		offset++;
		provider.WriteByte(offset, m_statusTextLength);
		offset++;
	}

	/// <summary>
	/// Reads the fixed part of the record from provided memory by given offset
	/// </summary>
	/// <param name="provider">provides methods to read data</param>
	/// <param name="offset">zero-based byte offset position in memory</param>
	private void ReadData(DataProvider provider, int offset)
	{
		// m_options keeps the raw 16 bits, including the flag bits decoded separately below, so
		// FunctionGroup can read its bits from it.
		m_options = provider.ReadUInt16(offset);
		m_isHidden = provider.ReadBit(offset, 0);
		m_isFunction = provider.ReadBit(offset, 1);
		m_isCommandMacro = provider.ReadBit(offset, 2);
		m_isVbProcedure = provider.ReadBit(offset, 3);
		m_isCalculatedExpression = provider.ReadBit(offset, 4);
		m_isBuiltIn = provider.ReadBit(offset, 5);
		// This flag lives in the second option byte, unlike the six flags above, which are in the
		// first.
		m_isWorkbookParameter = provider.ReadBit(offset + 1, 4);
		m_keyboardShortcut = provider.ReadByte(offset + 2);
		m_nameLength = provider.ReadByte(offset + 3);
		m_formulaLength = provider.ReadUInt16(offset + 4);
		m_sheetIndex = provider.ReadUInt16(offset + 6);
		m_tabIndex = provider.ReadUInt16(offset + 8);
		m_customMenuLength = provider.ReadByte(offset + 10);
		m_descriptionLength = provider.ReadByte(offset + 11);
		m_helpTopicLength = provider.ReadByte(offset + 12);
		m_statusTextLength = provider.ReadByte(offset + 13);
	}

	/// <summary>
	/// Adds the header, the name bytes plus one (or 2 for a name found in BuiltInNames), the
	/// formula size, and each text field. For example, a non-built-in two-character name encoded as
	/// UTF-8 gives 14 + 2 + 1 = 17 before the formula and strings.
	/// </summary>
	public override int CalculateSize(ExcelVersion version)
	{
		int iSize = DEF_RECORD_SIZE;
		bool is8BitEncoding = BiffRecordBase3.__n5feceb66ffc86f38d952786c(m_name);
		Encoding encoding = is8BitEncoding ? Encoding.UTF8 : Encoding.Unicode;

		if (!IsBuiltIn)
		{
			iSize += encoding.GetByteCount(m_name) + 1;
		}
		else
		{
			int indexOfBuiltInName = Array.IndexOf<string>(BuiltInNames, m_name);
			if (indexOfBuiltInName == -1)
				iSize += encoding.GetByteCount(m_name) + 1;
			else
				iSize += 2;
		}

		iSize += DataValidationRecord2.GetPtgArraySize(m_formulaTokens, version, true);

		iSize += GetStoreSizeStrings(m_customMenu);
		iSize += GetStoreSizeStrings(m_description);
		iSize += GetStoreSizeStrings(m_helpTopic);
		iSize += GetStoreSizeStrings(m_statusText);

		return iSize;
	}

	private int GetStoreSizeStrings(string stString)
	{
		// A null or empty field adds nothing. Otherwise the UTF-16 byte count plus one is used, so
		// "Hi" adds 4 + 1 = 5.
		if (stString == null || stString.Length <= 0)
			return 0;

		return Encoding.Unicode.GetByteCount(stString) + 1;
	}

	/// <summary>
	/// Matches by prefix through FindBuiltInNameIndex, so a name that merely starts with a table
	/// entry also counts as built-in.
	/// </summary>
	public static bool IsBuiltInName(string name)
	{
		if (name == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 14));

		return FindBuiltInNameIndex(name) >= 0;
	}

	public static int FindBuiltInNameIndex(string string2find)
	{
		if (string2find == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 2));

		int result = -1;
		// An empty string returns -1 without scanning the table.
		if (string2find.Length <= 0)
			return result;

		for (int i = 0; i < BuiltInNames.Length; i++)
		{
			// Uses StartsWith, so the first entry in array order that is a prefix of the input
			// wins, even if a later entry matches more closely.
			if (string2find.StartsWith(BuiltInNames[i]))
			{
				result = i;
				break;
			}
		}

		return result;
	}

	public override object Clone()
	{
		NameRecord2 result = (NameRecord2)base.Clone();
		// Assigning through the FormulaTokens property makes the copy re-encode its own
		// m_formulaData and m_formulaLength for Version2007.
		result.FormulaTokens = ArrayCopier.slv(m_formulaTokens);
		return result;
	}

	/// <summary>
	/// Drops the tokens and encoded bytes but leaves m_formulaLength and the text fields as they
	/// are.
	/// </summary>
	public override void ClearData()
	{
		m_formulaData = null;
		m_formulaTokens = null;
	}
}

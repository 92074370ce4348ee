/*
 * Reads and writes a data-validation record (a spreadsheet record type) as a flat byte buffer, and
 * exposes its fields as properties. ParseRecord walks the buffer in a fixed order: a 32-bit option
 * word, four strings, two length-prefixed formula blocks, then a count and that many 8-byte cell
 * addresses. WriteRecord emits the same layout into a buffer sized from GetRecordSize's
 * arithmetic. Three settings live only as bit fields inside m_options, while five boolean flags
 * keep their own fields and are merged into the option bytes on write. Clone, Equals and
 * GetHashCode3 let records be copied and compared by content.
 */
using System;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Parser.Biff_Records.Formula;

[RecordType(TBIFFRecord.DV)]
[CLSCompliant(false)]
internal class DataValidationRecord : BiffRecordBase3, ICloneable
{
	/// <summary>
	/// Holds the data type, alert style and comparison operator as bit fields; the five boolean
	/// fields below are read from these same bytes on parse and written over them on write.
	/// </summary>
	private uint m_options;
	private bool m_allowBlank;
	private bool m_stringLookup;
	private bool m_showInputMessage;
	private bool m_showErrorMessage;
	private bool m_suppressCombo;
	private string m_promptTitle;
	/// <summary>
	/// Each compressed flag is captured on parse and handed back on write, so a string keeps the
	/// encoding it was read with.
	/// </summary>
	private bool m_promptTitleCompressed;
	private string m_promptText;
	private bool m_promptTextCompressed;
	private string m_errorTitle;
	private bool m_errorTitleCompressed;
	private string m_errorText;
	private bool m_errorTextCompressed;
	/// <summary>
	/// Kept in step with m_ranges by every mutator; it is a ushort, so counts above 65535 wrap when
	/// cast.
	/// </summary>
	private ushort m_rangeCount;
	private List<TAddr> m_ranges;
	private Ptg[] m_firstFormula;
	private Ptg[] m_secondFormula;

	#region Properties
	public uint OptionFlags
	{
		get { return m_options; }
	}

	public bool AllowBlank
	{
		get { return m_allowBlank; }
		set { m_allowBlank = value; }
	}

	public bool StringLookup
	{
		get { return m_stringLookup; }
		set { m_stringLookup = value; }
	}

	public bool ShowInputMessage
	{
		get { return m_showInputMessage; }
		set { m_showInputMessage = value; }
	}

	public bool ShowErrorMessage
	{
		get { return m_showErrorMessage; }
		set { m_showErrorMessage = value; }
	}

	public bool SuppressCombo
	{
		get { return m_suppressCombo; }
		set { m_suppressCombo = value; }
	}

	public CellDataType DataType
	{
		// Bits 0-3 of the option word (mask 15), used without a shift.
		get { return (CellDataType)BiffRecordRaw.ezi(m_options, 15u); }
		set { BiffRecordRaw.ezi(ref m_options, 15u, (uint)value); }
	}

	public AlertStyleType AlertStyle
	{
		// Mask 0x70 spans bits 4-6, so a stored style of 2 appears as 0x20 in m_options.
		get { return (AlertStyleType)(BiffRecordRaw.ezi(m_options, 0x70u) >> 4); }
		set { BiffRecordRaw.ezi(ref m_options, 0x70u, (uint)value << 4); }
	}

	public ValidationComparisonOperator ComparisonOperator
	{
		// Mask 0xF00000 spans bits 20-23; operator 3 is stored as 0x300000.
		get { return (ValidationComparisonOperator)(BiffRecordRaw.ezi(m_options, 0xf00000u) >> 20); }
		set { BiffRecordRaw.ezi(ref m_options, 0xf00000u, (uint)value << 20); }
	}

	public string PromptTitle
	{
		get { return m_promptTitle; }
		set { m_promptTitle = value; }
	}

	public string PromptText
	{
		get { return m_promptText; }
		set { m_promptText = value; }
	}

	public string ErrorTitle
	{
		get { return m_errorTitle; }
		set { m_errorTitle = value; }
	}

	public string ErrorText
	{
		get { return m_errorText; }
		set { m_errorText = value; }
	}

	public Ptg[] FirstFormula
	{
		get { return m_firstFormula; }
		set { m_firstFormula = value; }
	}

	public Ptg[] SecondFormula
	{
		get { return m_secondFormula; }
		set { m_secondFormula = value; }
	}

	public ushort RangeCount
	{
		get { return m_rangeCount; }
	}

	public TAddr[] Ranges
	{
		// Returns a new array, so changing it does not change the record; use the setter or the
		// Add methods.
		get { return m_ranges.ToArray(); }
		set
		{
			m_ranges.Clear();
			// A null value leaves the list empty and the count at zero.
			if (value != null)
			{
				m_ranges.AddRange(value);
			}
			m_rangeCount = (ushort)m_ranges.Count;
		}
	}
	#endregion

	public override int GetFixedDataSize()
	{
		return 12;
	}

	public DataValidationRecord()
	{
		// Non-null empty strings keep GetHashCode3 from failing on the string fields of a fresh
		// record.
		m_stringLookup = true;
		m_showErrorMessage = true;
		m_suppressCombo = true;
		m_promptTitle = string.Empty;
		m_promptText = string.Empty;
		m_errorTitle = string.Empty;
		m_errorText = string.Empty;
		m_ranges = new List<TAddr>();
	}

	public DataValidationRecord(int A_0)
		: base(A_0)
	{
		m_stringLookup = true;
		m_showErrorMessage = true;
		m_suppressCombo = true;
		m_promptTitle = string.Empty;
		m_promptText = string.Empty;
		m_errorTitle = string.Empty;
		m_errorText = string.Empty;
		m_ranges = new List<TAddr>();
	}

	public override void ParseRecord()
	{
		// The whole option word is read first; the flag bits below are then decoded from single
		// bytes of it (byte, bit): allow-blank at (0,7), string lookup (1,0), input message (1,1),
		// error message (2,2), combo suppression (2,3).
		m_options = fbs(0);
		m_allowBlank = __n6b86b273ff34fce19d6b804e(0, 7);
		m_stringLookup = __n6b86b273ff34fce19d6b804e(1, 0);
		m_showInputMessage = __n6b86b273ff34fce19d6b804e(1, 1);
		m_showErrorMessage = __n6b86b273ff34fce19d6b804e(2, 2);
		m_suppressCombo = __n6b86b273ff34fce19d6b804e(2, 3);
		// The strings start right after the 4-byte option word, and each read advances offset past
		// the string it consumed.
		int offset = 4;
		PromptTitle = RestoreEmptyString(__n5feceb66ffc86f38d952786c(ref offset, out m_promptTitleCompressed));
		PromptText = RestoreEmptyString(__n5feceb66ffc86f38d952786c(ref offset, out m_promptTextCompressed));
		ErrorTitle = RestoreEmptyString(__n5feceb66ffc86f38d952786c(ref offset, out m_errorTitleCompressed));
		ErrorText = RestoreEmptyString(__n5feceb66ffc86f38d952786c(ref offset, out m_errorTextCompressed));
		ushort firstSize = __n6b51d431df5d7f141cbececc(offset);
		// Skips the 2-byte size plus 2 more bytes, which WriteRecord fills with zero.
		offset += 4;
		byte[] firstData = fbo(offset, firstSize);
		offset += firstSize;
		ushort secondSize = __n6b51d431df5d7f141cbececc(offset);
		offset += 4;
		byte[] secondData = fbo(offset, secondSize);
		offset += secondSize;
		BiffDataWriter dataProvider = new BiffDataWriter(firstData);
		m_firstFormula = FormulaUtil.cor(dataProvider, firstSize, ExcelVersion.Version97to2003);
		// The same reader is reloaded with the second block, so the two formulas are decoded
		// independently of each other.
		dataProvider.__n5feceb66ffc86f38d952786c(secondData);
		m_secondFormula = FormulaUtil.cor(dataProvider, secondSize, ExcelVersion.Version97to2003);
		m_rangeCount = __n6b51d431df5d7f141cbececc(offset);
		offset += 2;
		m_ranges.Clear();
		for (int i = 0; i < m_rangeCount; i++)
		{
			m_ranges.Add(fbz(offset));
			offset += 8;
		}
		// Any leftover or missing bytes mean the layout did not match, and the record is rejected.
		if (offset != m_iLength)
		{
			throw new InvalidRecordException();
		}
	}

	public override void WriteRecord(ExcelVersion A_0)
	{
		m_iLength = GetStoreSize(A_0);
		fbl = new byte[m_iLength];
		// The full option word goes first so the later single-bit writes can override the flag
		// bits with the current boolean fields.
		this.__n5feceb66ffc86f38d952786c(0, m_options);
		this.__n5feceb66ffc86f38d952786c(0, m_allowBlank, 7);
		this.__n5feceb66ffc86f38d952786c(1, m_stringLookup, 0);
		this.__n5feceb66ffc86f38d952786c(1, m_showInputMessage, 1);
		this.__n5feceb66ffc86f38d952786c(2, m_showErrorMessage, 2);
		this.__n5feceb66ffc86f38d952786c(2, m_suppressCombo, 3);
		int offset = 4;
		// Empty or null strings are swapped for the value EnsureNotEmpty supplies before writing.
		__n6b86b273ff34fce19d6b804e(ref offset, EnsureNotEmpty(m_promptTitle), m_promptTitleCompressed);
		__n6b86b273ff34fce19d6b804e(ref offset, EnsureNotEmpty(m_promptText), m_promptTextCompressed);
		__n6b86b273ff34fce19d6b804e(ref offset, EnsureNotEmpty(m_errorTitle), m_errorTitleCompressed);
		__n6b86b273ff34fce19d6b804e(ref offset, EnsureNotEmpty(m_errorText), m_errorTextCompressed);

		byte[] firstData = FormulaUtil.cor(m_firstFormula, A_0);
		// A null formula is written as a zero size with no body.
		ushort firstSize = (ushort)(firstData != null ? firstData.Length : 0);
		this.__n5feceb66ffc86f38d952786c(offset, firstSize);
		offset += 2;
		this.__n5feceb66ffc86f38d952786c(offset, (ushort)0);
		offset += 2;
		if (firstSize > 0)
		{
			this.__n5feceb66ffc86f38d952786c(offset, firstData, 0, firstSize);
			offset += firstSize;
		}

		byte[] secondData = FormulaUtil.cor(m_secondFormula, A_0);
		ushort secondSize = (ushort)(secondData != null ? secondData.Length : 0);
		this.__n5feceb66ffc86f38d952786c(offset, secondSize);
		offset += 2;
		this.__n5feceb66ffc86f38d952786c(offset, (ushort)0);
		offset += 2;
		if (secondSize > 0)
		{
			this.__n5feceb66ffc86f38d952786c(offset, secondData, 0, secondSize);
			offset += secondSize;
		}

		// Only the first m_rangeCount entries are written, so the count and list must agree or
		// indexing fails.
		this.__n5feceb66ffc86f38d952786c(offset, m_rangeCount);
		offset += 2;
		for (int i = 0; i < m_rangeCount; i++)
		{
			this.__n5feceb66ffc86f38d952786c(offset, m_ranges[i]);
			offset += 8;
		}
	}

	public void AddAddress(TAddr A_0)
	{
		m_ranges.Add(A_0);
		// Incremented rather than recomputed from the list, so it wraps after 65535.
		m_rangeCount++;
	}

	public void AddRange(TAddr[] A_0)
	{
		m_ranges.AddRange(A_0);
		m_rangeCount = (ushort)m_ranges.Count;
	}

	public void AddAddresses(ICollection<TAddr> A_0)
	{
		m_ranges.AddRange(A_0);
		m_rangeCount = (ushort)m_ranges.Count;
	}

	/// <summary>
	/// Sums each token's size for the given version, returning 0 for null or empty arrays. When A_2
	/// is true, sizeable tokens add their extra data on top; for example, tokens of 3 and 5 bytes,
	/// with 4 extra on the second, give 12.
	/// </summary>
	public static int GetFormulasSize(Ptg[] A_0, ExcelVersion A_1, bool A_2)
	{
		if (A_0 == null)
		{
			return 0;
		}
		int length = A_0.Length;
		if (length == 0)
		{
			return 0;
		}
		int size = 0;
		for (int i = 0; i < length; i++)
		{
			Ptg token = A_0[i];
			size += token.GetSize(A_1);
			if (A_2)
			{
				SizeableFormulaToken sizeable = token as SizeableFormulaToken;
				if (sizeable != null)
				{
					size += sizeable.__n5feceb66ffc86f38d952786c();
				}
			}
		}
		return size;
	}

	public override int GetRecordSize(ExcelVersion A_0)
	{
		// The constant 14 counts the 4-byte option word, two 4-byte formula headers and the 2-byte
		// range count (4 + 8 + 2); every range adds 8.
		return 14 + Get16BitStringSize(EnsureNotEmpty(m_promptTitle), m_promptTitleCompressed) + Get16BitStringSize(EnsureNotEmpty(m_promptText), m_promptTextCompressed) + Get16BitStringSize(EnsureNotEmpty(m_errorTitle), m_errorTitleCompressed) + Get16BitStringSize(EnsureNotEmpty(m_errorText), m_errorTextCompressed) + GetFormulasSize(m_firstFormula, A_0, true) + GetFormulasSize(m_secondFormula, A_0, true) + m_rangeCount * 8;
	}

	private string EnsureNotEmpty(string A_0)
	{
		if (string.IsNullOrEmpty(A_0))
		{
			// A null or empty string is replaced by the string returned for argument 12.
			A_0 = RecordTableEnumerator.b("", 12);
		}
		return A_0;
	}

	private string RestoreEmptyString(string A_0)
	{
		// On parse, a string equal to the value returned for argument 17 is turned back into an
		// empty string.
		if (A_0 == RecordTableEnumerator.b("", 17))
		{
			A_0 = string.Empty;
		}
		return A_0;
	}

	public object Clone()
	{
		DataValidationRecord obj = (DataValidationRecord)base.Clone();
		obj.m_firstFormula = ArrayCopyHelper.slt(m_firstFormula);
		obj.m_secondFormula = ArrayCopyHelper.slt(m_secondFormula);
		int count = m_ranges.Count;
		// A new list means that adding addresses to the clone leaves the original's ranges
		// unchanged.
		obj.m_ranges = new List<TAddr>(count);
		for (int i = 0; i < count; i++)
		{
			obj.m_ranges.Add(m_ranges[i]);
		}
		return obj;
	}

	public override bool Equals(object A_0)
	{
		DataValidationRecord obj = A_0 as DataValidationRecord;
		if (obj == null)
		{
			return false;
		}
		// Compares flags, bit-field settings, strings and both formula arrays; ranges and range
		// count are not part of the check.
		if (obj.AllowBlank != AllowBlank
			|| obj.StringLookup != StringLookup
			|| obj.ShowInputMessage != ShowInputMessage
			|| obj.ShowErrorMessage != ShowErrorMessage
			|| obj.SuppressCombo != SuppressCombo
			|| obj.DataType != DataType
			|| obj.AlertStyle != AlertStyle
			|| obj.ComparisonOperator != ComparisonOperator
			|| obj.PromptTitle != PromptTitle
			|| obj.PromptText != PromptText
			|| obj.ErrorTitle != ErrorTitle
			|| obj.ErrorText != ErrorText
			|| !Ptg.CompareArrays(obj.FirstFormula, FirstFormula))
		{
			return false;
		}
		return Ptg.CompareArrays(obj.SecondFormula, SecondFormula);
	}

	public override int GetHashCode3()
	{
		int firstLength = (m_firstFormula != null) ? m_firstFormula.Length : 0;
		int secondLength = (m_secondFormula != null) ? m_secondFormula.Length : 0;
		int rangesHash = 0;
		for (int i = 0; i < Ranges.Length; i++)
		{
			rangesHash += Ranges[i].GetHashCode();
		}
		// Formulas contribute only their lengths, and ranges contribute a sum of their hashes, so
		// the order of ranges does not change the result.
		return AllowBlank.GetHashCode() ^ StringLookup.GetHashCode() ^ ShowInputMessage.GetHashCode() ^ ShowErrorMessage.GetHashCode() ^ SuppressCombo.GetHashCode() ^ DataType.GetHashCode() ^ AlertStyle.GetHashCode() ^ ComparisonOperator.GetHashCode() ^ PromptTitle.GetHashCode() ^ PromptText.GetHashCode() ^ ErrorTitle.GetHashCode() ^ ErrorText.GetHashCode() ^ firstLength.GetHashCode() ^ secondLength.GetHashCode() ^ RangeCount.GetHashCode() ^ rangesHash.GetHashCode();
	}
}

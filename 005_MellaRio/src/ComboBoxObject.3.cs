/*
 * Reads and writes the list box and combo box data sub-record of a drawing object and exposes its
 * fields as properties. ParseRecordData walks the bytes in order: an optional formula block, the
 * item count and stride, then, for a full record, the flag word, the index, a label for combo
 * boxes and per-item selection bytes for multi-select lists. WriteRecordData emits the same
 * sequence from the current field values, and GetRecordSize sums those pieces. The flag word in
 * m_iFlags holds the active, locked, selection-type and combo-type bits, and changing the
 * selection type or item count keeps m_arrSelection in step.
 */
#pragma warning disable
using System;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.ObjRecords;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;

/// <summary>
/// List box and combo box object data.
/// </summary>
[CLSCompliant(false)]
internal partial class ComboBoxObject : ObjSubRecord, ICloneable
{
	#region Fields
	private static readonly byte[] DEF_RECORD_DATA = new byte[] { 0, 0, 8, 0, 4, 0, 1, 3, 0, 0, 2, 0, 20, 0, 162, 0 };
	private byte[] m_arrData;
	private int m_iItemCount;
	private Ptg[] m_arrFormulas;
	private int m_iStride;
	private int m_iFlags;
	private int m_iIndex;
	private RichTextData m_label;
	private bool[] m_arrSelection;
	/// <summary>
	/// Set when the parsed data ends right after the stride; such a record is written back without
	/// the flag word, index, label or selection bytes.
	/// </summary>
	private bool m_bShortRecord;
	/// <summary>
	/// Decides whether a label is read and written: only when this is otComboBox.
	/// </summary>
	private TObjType m_iOfType;
	#endregion

	#region Properties
	[CLSCompliant(false)]
	public byte[] RawData
	{
		get{return m_arrData;}
		set{m_arrData = value;}
	}
	[CLSCompliant(false)]
	public bool IsFlagged
	{
		get { return BiffRecordRaw.GetBit(m_arrData, FMLA1_FMLA_HasCachedResult_OFFSET, FMLA1_FMLA_HasCachedResult_BITMASK); }
		set { BiffRecordRaw.SetBit(m_arrData, FMLA1_FMLA_HasCachedResult_OFFSET, value, FMLA1_FMLA_HasCachedResult_BITMASK); }
	}

	public int ItemCount
	{
		get{return m_iItemCount;}
		set
		{
			if (m_iItemCount == value) return;
			m_iItemCount = value;
			// Keeps the selected states of the items that still exist, and new items start
			// unselected; Buffer.BlockCopy counts in bytes, and a bool is one byte, so the count
			// is also the number of elements.
			if (m_arrSelection != null)
			{
				bool[] arrOld = m_arrSelection;
				m_arrSelection = new bool[value];
				Buffer.BlockCopy(arrOld, 0, m_arrSelection, 0, Math.Min(arrOld.Length, value));
			}
		}
	}
	[CLSCompliant(false)]
	public Ptg[] Formulas
	{
		get{
			return m_arrFormulas;
		}
		set{m_arrFormulas=value;}
	}
	public int Stride
	{
		get{return m_iStride;}
		set{m_iStride=value;}
	}
	public int Flags { get { return m_iFlags; } set { m_iFlags = value; } }
	public int Index
	{
		get{return m_iIndex;}
		set{m_iIndex=value;}
	}
	[CLSCompliant(false)]
	public RichTextData Label
	{
		get{return m_label;}
	}
	public bool IsActive
	{
		get{return (m_iFlags & IS_ACTIVE_MASK)!=0 ;}
		set{m_iFlags = value ? m_iFlags | IS_ACTIVE_MASK : m_iFlags & ~IS_ACTIVE_MASK;}
	}

	public ExcelComboType ComboType
	{
		get
		{
			// When the active bit is clear, the type bits are ignored and Regular is reported.
			if (!IsActive) return ExcelComboType.Regular;
			return (ExcelComboType)((m_iFlags & COMBOTYPE_BITMASK) >> COMBOTYPE_BITOFFSET);
		}
		set
		{
			// The type occupies bits 8 to 15; for example, the value 2 is stored as 0x200, and
			// setting Regular also clears the active bit.
			int type = (int)value << COMBOTYPE_BITOFFSET;
			m_iFlags &= ~COMBOTYPE_BITMASK;
			m_iFlags |= type;
			IsActive = value != ExcelComboType.Regular;
		}
	}

	public bool IsLocked
	{
		get{return (m_iFlags & LOCKED_BITMASK)!=0;}
		set{
			if( value ) m_iFlags |= LOCKED_BITMASK;
			else m_iFlags &= ~LOCKED_BITMASK;
		}
	}

	public ExcelListSelectionType SelectionType
	{
		get{return (ExcelListSelectionType)((m_iFlags & SELECTIONTYPE_BITMASK) >> SELECTIONTYPE_BITOFFSET);}
		set
		{
			// Returning early on an unchanged value keeps the current selection states instead of
			// resetting them.
			if (value == SelectionType) return;
			int type = (int)value << SELECTIONTYPE_BITOFFSET;
			m_iFlags &= ~SELECTIONTYPE_BITMASK;
			m_iFlags |= type;
			// Any switch to a multi-select type starts with all items unselected, and switching to
			// Single drops the selection array entirely.
			if( value != ExcelListSelectionType.Single )
				m_arrSelection = new bool[ItemCount];
			else m_arrSelection = null;
		}
	}

	public bool IsMultiSelection
	{
		get{return SelectionType != ExcelListSelectionType.Single;}
	}
	#endregion

	#region Constructors
	public ComboBoxObject()
		:base( TObjSubRecordType.ftLbsData )
	{
		m_label = new RichTextData();
		m_iOfType = TObjType.otComboBox;
	}

	public ComboBoxObject(TObjSubRecordType iType, ushort iOlby, byte[] arrValue)
		: base(iType, iOlby, arrValue)
	{
		m_label = new RichTextData();
		m_iOfType = TObjType.otComboBox;
	}

	public ComboBoxObject(TObjSubRecordType iType, ushort iOlby, byte[] arrValue, TObjType iOType )
		:base(iType)
	{
		m_label = new RichTextData();
		m_iOfType = TObjType.otComboBox;
		Length = iOlby;
		// Overrides the default set two lines above; it is assigned before Init so that parsing
		// done there sees the caller's object type and an existing label.
		m_iOfType = iOType;
		Init(arrValue);
	}
	#endregion

	#region Methods
	protected override void ParseRecordData(byte[] arrValue) 
	{
		// The whole record is kept in m_arrData, which IsFlagged reads and changes bit by bit.
		m_arrData = (byte[])arrValue.Clone();
		int iPos = 0;
		short iFmlaLen = BitConverter.ToInt16(arrValue, iPos);
		iPos += 2;

		if (iFmlaLen > 0)
		{
			// After the 2-byte formula block length comes a 2-byte token size and 4 bytes that are
			// skipped before the tokens.
			int iFormulaSize = BitConverter.ToInt16(arrValue, iPos);
			iPos += 2;
			iPos += 4;
			if (iFormulaSize < 0 || iPos > m_arrData.Length || iFormulaSize > m_arrData.Length - iPos)
				throw new ArgumentOutOfRangeException("arrValue", "Formula size is outside of the record data.");
			byte[] fmlaBytes = new byte[iFormulaSize];
			Buffer.BlockCopy( m_arrData, iPos, fmlaBytes, 0, iFormulaSize );
			m_arrFormulas = FormulaUtil.ParseFormula( new ByteDataProvider( fmlaBytes ), iFormulaSize, ExcelVersion.Version97to2003 );
			// Jumps past the formula block using its declared length, which also skips any
			// padding; for example, a block length of 12 with 5 token bytes ends at 2 + 2 + 4 + 5
			// = 13, and reading resumes at 14.
			iPos = iFmlaLen + 2;
		}

		m_iItemCount = BitConverter.ToInt16(arrValue, iPos);
		iPos += 2;
		m_iStride = BitConverter.ToInt16(arrValue, iPos);
		iPos += 2;

		// A record that ends after the stride keeps the default flags and index and has no label
		// or selection.
		if (iPos >= arrValue.Length)
		{
			m_bShortRecord = true;
			return;
		}

		m_iFlags = BitConverter.ToInt16(arrValue, iPos);
		iPos += 2;
		m_iIndex = BitConverter.ToInt16(arrValue, iPos);
		iPos += 2;

		if (m_iOfType == TObjType.otComboBox)
		{
			iPos = m_label.Parse(new ByteDataProvider(arrValue), iPos);
		}
		// IsMultiSelection depends on the flag word read just above, so the flags must be parsed
		// before this check.
		if (IsMultiSelection)
		{
			iPos = ParseSelectionData(arrValue, iPos);
		}
	}

	private int ParseSelectionData(byte[] arrValue, int iPos )
	{
		// A negative count gives an empty array, and data that ends early leaves the remaining
		// items unselected.
		m_arrSelection = new bool[Math.Max(m_iItemCount, 0)];

		for(int i = 0; i < m_iItemCount && iPos < arrValue.Length; i++)
		{
			m_arrSelection[i] = arrValue[iPos] != 0;
			iPos++;
		}

		return iPos;
	}

	public override object Clone() 
	{
		// Replaces the array and label references taken over from base.Clone with results of
		// ArrayCopier.Copy and RichTextData.Clone.
		ComboBoxObject ret = (ComboBoxObject)base.Clone();
		ret.m_arrData = ArrayCopier.Copy( m_arrData );
		ret.m_arrFormulas = ArrayCopier.Copy( m_arrFormulas );
		ret.m_label = m_label.Clone();
		ret.m_arrSelection = ArrayCopier.Copy( m_arrSelection );
		return ret;
	}

	public override int GetRecordSize(ExcelVersion version)
	{
		// The formula size is rounded up to even, as WriteRecordData pads it; 8 covers the length,
		// token size and reserved fields, and 6 is added only for full records.
		int iSize = FormulaSizeCalculator.GetFormulaSize(m_arrFormulas, ExcelVersion.Version97to2003, false);
		if (iSize % 2 != 0) iSize++;
		if (iSize > 0) iSize += 8;
		if (!m_bShortRecord) iSize += 6;
		iSize += 8;
		if (m_iOfType == TObjType.otComboBox) iSize += m_label.GetSize();
		if (m_arrSelection != null) iSize += m_arrSelection.Length;
		return iSize;
	}

	protected override void WriteRecordData(DataProvider data, int iPos)
	{
		byte[] arrFmla;
		if (m_arrFormulas != null)
			arrFmla = FormulaUtil.SerializeFormula( m_arrFormulas, ExcelVersion.Version97to2003 );
		else
			arrFmla = new byte[0];
		int arrayLength = arrFmla.Length;
		// The block length counts the token size field, the 4 reserved bytes and the tokens,
		// rounded up to even; for example, 5 token bytes give 11, which becomes 12, with one pad
		// byte.
		int iFmlaLen = arrayLength > 0 ? arrayLength + 2 + 4 : 0;
		bool bIsPresent = ( iFmlaLen % 2 ) != 0;
		if (bIsPresent) iFmlaLen++;
		data.WriteInt16(iPos, (short)iFmlaLen);
		iPos += 2;

		if (arrayLength > 0)
		{
			data.WriteInt16(iPos, (short)arrayLength);
			iPos += 2;
			// The 4 reserved bytes that ParseRecordData skips are written as zero.
			data.WriteInt32(iPos, 0);
			iPos += 4;
			data.WriteBytes(iPos, arrFmla);
			iPos += arrayLength;
			if (bIsPresent)
			{
				data.WriteByte(iPos,240);
				iPos+=1;
			}
		}

		data.WriteInt16(iPos, (short)m_iItemCount);
		iPos += 2;
		data.WriteInt16(iPos, (short)m_iStride);
		iPos += 2;
		// Short records end after the stride, just as they were parsed.
		if (m_bShortRecord) return;

		data.WriteInt16(iPos, (short)m_iFlags);
		iPos += 2;
		data.WriteInt16(iPos, (short)m_iIndex);
		iPos += 2;

		if(m_iOfType == TObjType.otComboBox)
		{
			// The label is changed here, before it is written: its line count follows the item
			// count, and AutoFilter combos get combo style 2.
			m_label.SetLineCount((short)m_iItemCount);
			if (ComboType == ExcelComboType.AutoFilter)
				m_label.SetComboStyle((short)2);
			m_label.Write(data, iPos);
		}
		if (m_arrSelection != null)
			iPos = WriteSelectionData( data, iPos );
	}

	private int WriteSelectionData( DataProvider data, int iPos )
	{
		for (int i = 0; i < m_arrSelection.Length; i++)
		{
			// One byte per item: 1 for selected, 0 otherwise; ParseSelectionData treats any
			// nonzero byte as selected.
			byte mark = m_arrSelection[i] ? (byte)1 : (byte)0;
			data.WriteByte(iPos, mark);
			iPos++;
		}

		return iPos;
	}
	#endregion
	const int FMLA1_FMLA_HasCachedResult_OFFSET = 10;
	const int FMLA1_FMLA_HasCachedResult_BITMASK = 3;
	/// <summary>
	/// Bits of the flag word: bit 0 active, bit 3 locked, bits 4 and 5 selection type, bits 8 to 15
	/// combo type.
	/// </summary>
	const int IS_ACTIVE_MASK = 1;
	const int LOCKED_BITMASK = 8;
	const int SELECTIONTYPE_BITMASK = 0x30;
	const int SELECTIONTYPE_BITOFFSET = 4;
	const int COMBOTYPE_BITMASK = 0xFF00;
	const int COMBOTYPE_BITOFFSET = 8;
}

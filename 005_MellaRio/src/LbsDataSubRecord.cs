/*
 * Reads and writes the list-box data sub-record of an object record. Its layout is an optional
 * range formula, item count, selected index, flags word and drop-down height, followed by
 * combo-only list settings and, for multi-selection lists, one byte per item. ReadData walks the
 * bytes in that order to fill the fields, and GetSize and WriteBody produce that layout again.
 * Effect, is3dShading, is3dButton, ComboType and ListSelectionType all read and change m_wFlags.
 * ListSelectionType together with InputRange decides whether the per-item selection array exists,
 * and m_objectType decides whether combo settings are read and written.
 */
using System;

using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.ObjRecords;
using MellaRio.Core.Spreadsheet;

[CLSCompliant(false)]
internal class LbsDataSubRecord : ObjSubRecord, ICloneable
{
	#region Consts
	private const int cfrtHeaderLength = 20;

	/// <summary>
	/// flags bit offset
	/// </summary>
	private const int cflags = 10;
	private const int ccflagslen = 3;
	private const int cf3dShading_Mask = 1;
	private const int cf3dButton_Mask = 8;
	/// <summary>
	/// Bits 4 and 5 of m_wFlags hold ListSelectionType, so mask 48 with shift 4 yields 0, 1 or 2.
	/// </summary>
	private const int cfFlatButton_Mask = 48;
	private const int cfFlatButton_Shift = 4;
	/// <summary>
	/// The high byte of m_wFlags holds ComboType; the getter shifts by a literal 8, equal to
	/// cComboType_Shift.
	/// </summary>
	private const int cComboType_Mask = 65280;
	private const int cComboType_Shift = 8;

	static private readonly byte[] m_defaultData1;

	#endregion

	#region Внутренние данные
	private byte[] m_binData;
	private int m_iInputRange;
	private MellaRio.Core.Parser.Biff_Records.Formula.Ptg[] m_iRangeLink;
	private int m_iSelected;
	private int m_wFlags;
	private int m_wDropDownHeight;
	/// <summary>
	/// Holds one entry per item in InputRange when the list allows multiple selection and is null
	/// otherwise. Whether it exists decides if GetSize and WriteBody add per-item bytes.
	/// </summary>
	private bool[] m_bArray;
	/// <summary>
	/// ReadData sets this when the data ends after the selected index. WriteBody then stops there,
	/// and GetSize leaves out the six flag bytes.
	/// </summary>
	private bool m_bWithoutFlags;
	private ExcelCommentLbsData m_lbsData = new ExcelCommentLbsData();
	private TObjType m_objectType = TObjType.otComboBox;

	#endregion

	#region Свойства

	/// <summary>
	/// Двоичное представление внутренних данных.
	/// </summary>
	public byte[] Data
	{
		get
		{
			return m_binData;
		}
		set
		{
			m_binData = value;
		}
	}


	public bool fUseUiFmla
	{
		get
		{
			return BiffRecordRaw.GetBit(m_binData, 10, 3);
		}
		set
		{
			BiffRecordRaw.SetBit(m_binData, 10, value, 3);
		}
	}

	public int InputRange
	{
		get
		{
			return m_iInputRange;
		}
		set
		{
			if (m_iInputRange != value)
			{
				m_iInputRange = value;

				// Resizing keeps the selection array aligned with the item count: the first
				// min(old, new) entries survive and added entries start false. For example, going
				// from 5 to 3 keeps entries 0–2.
				if (m_bArray != null)
				{
					bool[] bits = m_bArray;

					m_bArray = new bool[value];
					Buffer.BlockCopy(bits, 0, m_bArray, 0, Math.Min(bits.Length, value));
				}
			}
		}
	}

	public MellaRio.Core.Parser.Biff_Records.Formula.Ptg[] RangeLink
	{
		get
		{
			return m_iRangeLink;
		}
		set
		{
			m_iRangeLink = value;
		}
	}

	public int Selected
	{
		get
		{
			return m_iSelected;
		}
		set
		{
			m_iSelected = value;
		}
	}

	public int DropDownHeight
	{
		get
		{
			return m_wDropDownHeight;
		}
		set
		{
			m_wDropDownHeight = value;
		}
	}

	/// <summary>
	/// Gets listbox settings in a combo.
	/// </summary>
	public ExcelCommentLbsData LbsData => m_lbsData;

	public int Effect
	{
		get
		{
			return m_wFlags;
		}
		set
		{
			m_wFlags = value;
		}
	}


	public bool is3dShading
	{
		get
		{
			return (m_wFlags & 0x0001) != 0;
		}
		set
		{
			if (value)
			{
				m_wFlags |= 0x0001;
			}
			else
			{
				m_wFlags &= ~0x0001;
			}
		}
	}


	public ExcelComboType ComboType
	{
		get
		{
			// While the shading bit is clear, the stored high byte is ignored and Regular is
			// reported.
			if (!is3dShading)
			{
				return ExcelComboType.Regular;
			}

			return (ExcelComboType)((m_wFlags & cComboType_Mask) >> 8);
		}
		set
		{
			int iVal = (int)value << cComboType_Shift;
			m_wFlags &= ~(cComboType_Mask);
			m_wFlags |= iVal;
			// Setting the type also sets the shading bit: any type other than Regular turns it on,
			// and Regular turns it off.
			is3dShading = value != ExcelComboType.Regular;
		}
	}

	public bool is3dButton
	{
		get
		{
			return (m_wFlags & 0x0008) != 0;
		}
		set
		{
			if (value)
			{
				m_wFlags |= 0x0008;
			}
			else
			{
				m_wFlags &= ~0x0008;
			}
		}
	}

	public ExcelListSelectionType ListSelectionType
	{
		get
		{
			return (ExcelListSelectionType)((m_wFlags & cfFlatButton_Mask) >> cfFlatButton_Shift);
		}
		set
		{
			if (value != ListSelectionType)
			{

				int iVal = (int)value << cfFlatButton_Shift;
				m_wFlags &= ~(cfFlatButton_Mask);
				m_wFlags |= iVal;

				// Changing the mode resets selections: a multi mode gets a new all-false array
				// sized to InputRange, and Single drops the array. Setting the same mode leaves
				// the array untouched.
				if (value != ExcelListSelectionType.Single)
				{
					m_bArray = new bool[InputRange];
				}
				else
				{
					m_bArray = null;
				}
			}
		}
	}

	public bool is3dButtonPressed
	{
		get
		{
			// Returns true for either multi mode; ReadData uses it to decide whether per-item
			// bytes follow.
			return ListSelectionType != ExcelListSelectionType.Single;
		}
	}

	#endregion

	#region Конструкторы
	static LbsDataSubRecord()
	{
		m_defaultData1 = new byte[] { 0, 0, 8, 0, 4, 0, 1, 3, 0, 0, 2, 0, 20, 0, 162, 0 };
	}

	/// <summary>
	/// Конструктор по умолчанию.
	/// </summary>
	public LbsDataSubRecord()
		: base(TObjSubRecordType.ftLbsData)
	{

	}

	/// <summary>
	/// Конструктор.
	/// </summary>
	public LbsDataSubRecord(TObjSubRecordType type, ushort size, byte[] array)
		: base(type, size, array)
	{
	}

	/// <summary>
	/// Конструктор.
	/// </summary>
	public LbsDataSubRecord(TObjSubRecordType type, ushort size, byte[] array, TObjType objectType)
		: base(type)
	{
		SetFlags(size);
		// m_objectType is assigned before ReadData because ReadData checks it when deciding
		// whether to parse combo settings.
		m_objectType = objectType;
		ReadData(array);
	}
	#endregion

	#region Методы
	protected override void ReadData(byte[] bytes)
	{
		// Keeps a copy of the raw bytes, which Data and fUseUiFmla work on.
		m_binData = (byte[])bytes.Clone();

		int iOffset = 0;

		int size = BitConverter.ToInt16(bytes, iOffset);
		iOffset += 2;

		// The leading word is the formula block length, and zero means there is no range formula.
		// After the formula, reading resumes at size + 2, which skips any pad byte; for example,
		// size 14 resumes at offset 16.
		if (size > 0)
		{
			if (size > bytes.Length - iOffset)
			{
				throw new ArgumentOutOfRangeException("bytes", "Formula size exceeds sub-record data.");
			}

			//Read fmla
			int cbUsed = BitConverter.ToInt16(bytes, iOffset);
			iOffset += 2;
			// The four-byte field after the used length is read and discarded.
			BitConverter.ToInt32(bytes, iOffset);
			iOffset += 4;

			if (cbUsed < 0 || cbUsed > bytes.Length - iOffset)
			{
				throw new ArgumentOutOfRangeException("bytes", "Formula length exceeds sub-record data.");
			}

			byte[] tempdata = new byte[cbUsed];
			Buffer.BlockCopy(m_binData, iOffset, tempdata, 0, cbUsed);
			m_iRangeLink = FormulaUtil.ParseExpression(new ArrayDataProvider(tempdata), cbUsed, ExcelVersion.Version97to2003);

			iOffset = size + 2;
		}

		m_iInputRange = BitConverter.ToInt16(bytes, iOffset);
		iOffset += 2;

		m_iSelected = BitConverter.ToInt16(bytes, iOffset);
		iOffset += 2;

		// When the data stops after the selected index there are no flags, height or item bytes.
		// m_bWithoutFlags records this so that writing reproduces the short form.
		if (iOffset >= bytes.Length)
		{
			m_bWithoutFlags = true;
			return;
		}

		m_wFlags = BitConverter.ToInt16(bytes, iOffset);
		iOffset += 2;

		m_wDropDownHeight = BitConverter.ToInt16(bytes, iOffset);
		iOffset += 2;

		if (m_objectType == TObjType.otComboBox)
		{
			// The combo settings parser returns the offset just past what it consumed.
			iOffset = m_lbsData.Parse(new ArrayDataProvider(bytes), iOffset);
		}

		if (is3dButtonPressed)
		{
			iOffset = ParseBits(bytes, iOffset);
		}
	}

	private int ParseBits(byte[] bytes, int iOffset)
	{
		// A negative item count gives an empty array, and if the bytes end early the loop stops
		// with the remaining entries left false.
		m_bArray = new bool[Math.Max(m_iInputRange, 0)];
		for (int i = 0; i < m_bArray.Length && iOffset < bytes.Length; i++)
		{
			m_bArray[i] = bytes[iOffset] != 0;
			iOffset++;
		}

		return iOffset;
	}

	public override object Clone2()
	{
		LbsDataSubRecord retValue = (LbsDataSubRecord)base.Clone();

		// The array and list-settings fields that base.Clone carried over are reassigned here from
		// ArrayCopier.CloneOrNull and m_lbsData.Clone.
		retValue.m_binData = ArrayCopier.CloneOrNull(m_binData);
		retValue.m_iRangeLink = ArrayCopier.CloneOrNull(m_iRangeLink);
		retValue.m_lbsData = m_lbsData.Clone();
		retValue.m_bArray = ArrayCopier.CloneOrNull(m_bArray);

		return retValue;
	}

	public override int GetSize(ExcelVersion version)
	{
		// Formula bytes are rounded up to even and get 8 added when present, the flag part adds 6,
		// then 8 more, then the combo settings and one byte per item. For example, a 5-byte
		// formula on a list box with flags and no selection array gives 6 + 8 + 6 + 8 = 28.
		int iLen = FormulaSizeHelper.ComputeExpresionArraySize(m_iRangeLink, ExcelVersion.Version97to2003, false);

		if (iLen % 2 != 0)
		{
			iLen++;
		}

		if (iLen > 0)
		{
			iLen += 8;
		}

		if (!m_bWithoutFlags)
		{
			iLen += 6;
		}

		iLen += 8;

		if (m_objectType == TObjType.otComboBox)
		{
			iLen += m_lbsData.StoreSize;
		}

		if (m_bArray != null)
		{
			iLen += m_bArray.Length;
		}

		return iLen;
	}

	protected override void WriteBody(DataProvider provider, int offset)
	{
		byte[] arrayData;

		if (m_iRangeLink != null)
		{
			arrayData = FormulaUtil.ComputeExpressionArray(m_iRangeLink, ExcelVersion.Version97to2003);
		}
		else
		{
			arrayData = new byte[0];
		}

		int cbUsed = arrayData.Length;
		// cbFmla counts the used-length word, the four zero bytes and the tokens, rounded up to
		// even. For example, 7 token bytes give 13, padded to 14, and a 0xF0 fill byte is written
		// after the tokens.
		int cbFmla = cbUsed > 0 ? cbUsed + 2 + 4 : 0;
		bool bPadding = cbFmla % 2 != 0;

		if (bPadding)
		{
			cbFmla++;
		}

		provider.WriteInt16(offset, (short)cbFmla);
		offset += 2;

		if (cbUsed > 0)
		{
			provider.WriteInt16(offset, (short)cbUsed);
			offset += 2;

			provider.WriteInt32(offset, 0);
			offset += 4;

			provider.WriteBytes(offset, arrayData);
			offset += cbUsed;

			if (bPadding)
			{
				provider.WriteByte(offset++, 0xF0);
			}
		}

		provider.WriteInt16(offset, (short)m_iInputRange);
		offset += 2;
		provider.WriteInt16(offset, (short)m_iSelected);
		offset += 2;

		if (m_bWithoutFlags)
		{
			return;
		}

		provider.WriteInt16(offset, (short)m_wFlags);
		offset += 2;

		provider.WriteInt16(offset, (short)m_wDropDownHeight);
		offset += 2;

		if (m_objectType == TObjType.otComboBox)
		{
			// Before serialization, the combo settings take the current item count as their line
			// count, and AutoFilter combos also get style 2.
			m_lbsData.SetLineCount((short)m_iInputRange);

			if (ComboType == ExcelComboType.AutoFilter)
			{
				m_lbsData.SetStyle((short)2);
			}

			m_lbsData.Serialize(provider, offset);
		}

		if (m_bArray != null)
		{
			offset = WriteBits(provider, offset);
		}
	}

	private int WriteBits(DataProvider provider, int offset)
	{
		// Each selection is stored as one byte, 1 for selected and 0 otherwise, which is what
		// ParseBits reads back as nonzero or zero.
		for (int i = 0; i < m_bArray.Length; i++)
		{
			byte value;

			if (!m_bArray[i])
			{
				value = 0;
			}
			else
			{
				value = 1;
			}

			provider.WriteByte(offset, value);
			offset += 1;
		}

		return offset;
	}


	public enum ExcelListSelectionType : int
	{
		Single = 0,

		MultiClick = 0x0001,

		MultiCtrl = 0x0002
	}
	#endregion
}

/*
 * Reads and writes the sub-record for a combo box or list control. ParseFields keeps a copy of the
 * raw bytes and loads the parsed fields: an optional formula block, item count, top, two flag
 * words, the combo extension for combo boxes, and one selection byte per item when multiple
 * selection is on. GetDataSize and WriteFields rebuild that layout from the fields rather than
 * from the raw copy. The ItemCount and SelectionType setters keep the selection array in step with
 * the item count and the selection mode.
 */
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Parser.Biff_Records.ObjRecords;
using MellaRio.Core.Spreadsheet;

[CLSCompliant(false)]
internal partial class ComboBoxRecord : ComboBoxItem, ICloneable
{
	private static byte[] defaultData;

	/// <summary>
	/// Copy of the bytes given to ParseFields. IsVisible reads and writes bits in it directly,
	/// while WriteFields never uses it.
	/// </summary>
	private byte[] rawData;

	private int itemCount;

	private Ptg[] formula;

	private int top;

	private int optionFlags;

	private int extraFlags;

	private ComboFormulaData extension;

	/// <summary>
	/// Null in single-selection mode. Otherwise it holds one flag per item; ItemCount resizes it
	/// and a change of SelectionType replaces it.
	/// </summary>
	private bool[] listSelections;

	/// <summary>
	/// True only when the data ended right after the top field, so no flags, extension or
	/// selections were read. WriteFields then also stops after top.
	/// </summary>
	private bool isParsed;

	private TObjType objectType;

	public byte[] RawData
	{
		get
		{
			return this.rawData;
		}
		set
		{
			this.rawData = value;
		}
	}

	public bool IsVisible
	{
		get
		{
			return BiffRecordRaw.GetBit(this.rawData, 10, 3);
		}
		set
		{
			BiffRecordRaw.SetBit(this.rawData, 10, value, 3);
		}
	}

	public int ItemCount
	{
		get
		{
			return this.itemCount;
		}
		set
		{
			if (this.itemCount == value)
			{
				return;
			}
			this.itemCount = value;
			// Resizes the selection flags and keeps the leading ones: going from 5 items to 3
			// keeps the first three flags, and going to 7 adds two cleared ones. BlockCopy counts
			// bytes, and each bool element takes one byte.
			if (this.listSelections != null)
			{
				bool[] oldSelections = this.listSelections;
				this.listSelections = new bool[value];
				Buffer.BlockCopy(oldSelections, 0, this.listSelections, 0, Math.Min(oldSelections.Length, value));
			}
		}
	}

	public Ptg[] Formula
	{
		get
		{
			return this.formula;
		}
		set
		{
			this.formula = value;
		}
	}

	public int Top
	{
		get
		{
			return this.top;
		}
		set
		{
			this.top = value;
		}
	}

	public int OptionFlags
	{
		get
		{
			return this.optionFlags;
		}
		set
		{
			this.optionFlags = value;
		}
	}

	public int ExtraFlags
	{
		get
		{
			return this.extraFlags;
		}
		set
		{
			this.extraFlags = value;
		}
	}

	public ComboFormulaData Extension
	{
		get
		{
			return this.extension;
		}
	}

	public bool HasComboStyle
	{
		get
		{
			return (this.optionFlags & 1) != 0;
		}
		set
		{
			if (value)
			{
				this.optionFlags |= 1;
				return;
			}
			this.optionFlags &= -2;
		}
	}

	public ExcelComboType ComboType
	{
		get
		{
			// Bit 0 decides whether the type applies: when it is clear the result is Regular,
			// whatever bits 8 to 15 hold.
			if (!this.HasComboStyle)
			{
				return ExcelComboType.Regular;
			}
			return (ExcelComboType)((this.optionFlags & 65280) >> 8);
		}
		set
		{
			// The type goes into bits 8 to 15, so a value of 2 becomes 0x0200. Bit 0 is then set
			// for any type except Regular.
			int num = (int)value << 8;
			this.optionFlags &= -65281;
			this.optionFlags |= num;
			this.HasComboStyle = (value != ExcelComboType.Regular);
		}
	}

	public bool IsSimpleList
	{
		get
		{
			return (this.optionFlags & 8) != 0;
		}
		set
		{
			if (value)
			{
				this.optionFlags |= 8;
				return;
			}
			this.optionFlags &= -9;
		}
	}

	public ExcelListSelectionType SelectionType
	{
		get
		{
			// The selection type is held in bits 4 and 5 of the option flags.
			return (ExcelListSelectionType)((this.optionFlags & 48) >> 4);
		}
		set
		{
			// Returning early on the same value keeps the existing selections. A real change
			// allocates a fresh cleared array for multi-selection types, or drops the array for
			// Single.
			if (value == this.SelectionType)
			{
				return;
			}
			int num = (int)value << 4;
			this.optionFlags &= -49;
			this.optionFlags |= num;
			if (value != ExcelListSelectionType.Single)
			{
				this.listSelections = new bool[this.ItemCount];
				return;
			}
			this.listSelections = null;
		}
	}

	public bool AllowsMultipleSelection
	{
		get
		{
			return this.SelectionType != ExcelListSelectionType.Single;
		}
	}

	public ComboBoxRecord() : base(TObjSubRecordType.ftLbsData)
	{
		this.extension = new ComboFormulaData();
		this.objectType = TObjType.otComboBox;
	}

	public ComboBoxRecord(TObjSubRecordType RecordType, ushort iLength, byte[] arrData) : base(RecordType, iLength, arrData)
	{
		this.extension = new ComboFormulaData();
		this.objectType = TObjType.otComboBox;
	}

	public ComboBoxRecord(TObjSubRecordType RecordType, ushort iLength, byte[] arrData, TObjType OLEType) : base(RecordType)
	{
		this.extension = new ComboFormulaData();
		this.objectType = TObjType.otComboBox;
		this.fbo(iLength);
		this.objectType = OLEType;
		this.__n5feceb66ffc86f38d952786c(arrData);
	}

	protected override void ParseFields(byte[] arrData)
	{
		this.rawData = (byte[])arrData.Clone();
		int num = 0;
		// The record starts with an int16 size for the formula block. When that size is non-zero,
		// it is followed by an int16 formula length, four skipped bytes and the formula tokens.
		int formulaBlockSize = BitConverter.ToInt16(arrData, num);
		num += 2;
		if (formulaBlockSize > 0)
		{
			int formulaSize = BitConverter.ToInt16(arrData, num);
			num += 2;
			BitConverter.ToInt32(arrData, num);
			num += 4;
			if (formulaSize < 0 || formulaSize > arrData.Length - num)
			{
				throw new ArgumentOutOfRangeException("arrData", "Formula size exceeds record data.");
			}
			byte[] array = new byte[formulaSize];
			Buffer.BlockCopy(this.rawData, num, array, 0, formulaSize);
			this.formula = FormulaUtil.cnf(new ByteArrayDataProvider(array), formulaSize, ExcelVersion.Version97to2003);
			// Jumps past the whole block, padding included, using its declared size plus the
			// two-byte size field. With no formula, itemCount sits at offset 2 and top at offset
			// 4.
			num = formulaBlockSize + 2;
		}
		this.itemCount = BitConverter.ToInt16(arrData, num);
		num += 2;
		this.top = BitConverter.ToInt16(arrData, num);
		num += 2;
		// Short records end after top, and isParsed marks that form.
		if (num >= arrData.Length)
		{
			this.isParsed = true;
			return;
		}
		this.optionFlags = BitConverter.ToInt16(arrData, num);
		num += 2;
		this.extraFlags = BitConverter.ToInt16(arrData, num);
		num += 2;
		// The extension is read only for combo boxes; the call returns the offset just after it.
		if (this.objectType == TObjType.otComboBox)
		{
			num = this.extension.aegb(new ByteArrayDataProvider(arrData), num);
		}
		if (this.AllowsMultipleSelection)
		{
			num = this.ReadSelections(arrData, num);
		}
	}

	private int ReadSelections(byte[] m_arrData, int iPos)
	{
		// One byte per item, where non-zero means selected. A negative count gives an empty array,
		// and running out of data leaves the remaining flags cleared.
		this.listSelections = new bool[Math.Max(this.itemCount, 0)];
		for (int i = 0; i < this.listSelections.Length; i++)
		{
			if (iPos >= m_arrData.Length)
			{
				break;
			}
			this.listSelections[i] = (m_arrData[iPos] != 0);
			iPos++;
		}
		return iPos;
	}

	public override object Clone()
	{
		// The arrays and the extension are copied so that edits to the clone do not reach this
		// record.
		ComboBoxRecord clone = (ComboBoxRecord)base.Clone();
		clone.rawData = ArrayCopier.slv(this.rawData);
		clone.formula = ArrayCopier.slv(this.formula);
		clone.extension = this.extension.aefz();
		clone.listSelections = ArrayCopier.slv(this.listSelections);
		return clone;
	}

	public override int GetDataSize(ExcelVersion version)
	{
		// Adds the formula bytes rounded up to even, plus 8 when a formula exists and 6 more
		// unless isParsed. It then adds a fixed 8, the extension size for combo boxes, and one
		// byte per selection flag.
		int num = DataValidationRecord2.GetPtgArraySize(this.formula, ExcelVersion.Version97to2003, false);
		if (num % 2 != 0)
		{
			num++;
		}
		if (num > 0)
		{
			num += 8;
		}
		if (!this.isParsed)
		{
			num += 6;
		}
		num += 8;
		if (this.objectType == TObjType.otComboBox)
		{
			num += this.extension.aegd();
		}
		if (this.listSelections != null)
		{
			num += this.listSelections.Length;
		}
		return num;
	}

	protected override void WriteFields(DataProvider pProvider, int iOffset)
	{
		byte[] array = (this.formula != null) ? FormulaUtil.cnf(this.formula, ExcelVersion.Version97to2003) : new byte[0];
		int num = array.Length;
		// The block size counts the length field, four reserved bytes and the tokens, rounded up
		// to even. For example, a 5-byte formula gives 11, which is padded to 12 by one filler
		// byte written after the tokens.
		int blockSize = (num > 0) ? (num + 2 + 4) : 0;
		bool flag = blockSize % 2 != 0;
		if (flag)
		{
			blockSize++;
		}
		pProvider.WriteInt16(iOffset, (short)blockSize);
		iOffset += 2;
		if (num > 0)
		{
			pProvider.WriteInt16(iOffset, (short)num);
			iOffset += 2;
			pProvider.WriteInt32(iOffset, 0);
			iOffset += 4;
			pProvider.WriteBytes(iOffset, array);
			iOffset += num;
			if (flag)
			{
				pProvider.WriteByte(iOffset, 240);
				iOffset++;
			}
		}
		pProvider.WriteInt16(iOffset, (short)this.itemCount);
		iOffset += 2;
		pProvider.WriteInt16(iOffset, (short)this.top);
		iOffset += 2;
		// A short-form record stops after top when written back, matching what was parsed.
		if (this.isParsed)
		{
			return;
		}
		pProvider.WriteInt16(iOffset, (short)this.optionFlags);
		iOffset += 2;
		pProvider.WriteInt16(iOffset, (short)this.extraFlags);
		iOffset += 2;
		if (this.objectType == TObjType.otComboBox)
		{
			// The extension receives the current item count before it is written, and AutoFilter
			// combos also pass it 2.
			this.extension.aega((short)this.itemCount);
			if (this.ComboType == ExcelComboType.AutoFilter)
			{
				this.extension.aefz((short)2);
			}
			this.extension.aefz(pProvider, iOffset);
		}
		if (this.listSelections != null)
		{
			iOffset = this.WriteSelections(pProvider, iOffset);
		}
	}

	private int WriteSelections(DataProvider pProvider, int iOffset)
	{
		// Mirrors ReadSelections: one byte per item, 1 for selected and 0 otherwise.
		for (int i = 0; i < this.listSelections.Length; i++)
		{
			byte value = this.listSelections[i] ? (byte)1 : (byte)0;
			pProvider.WriteByte(iOffset, value);
			iOffset++;
		}
		return iOffset;
	}

	static ComboBoxRecord()
	{
		ComboBoxRecord.defaultData = new byte[]
		{
			0,
			0,
			8,
			0,
			4,
			0,
			1,
			3,
			0,
			0,
			2,
			0,
			20,
			0,
			162,
			0
		};
	}
}

/*
 * Holds a list or combo box object subrecord: the raw bytes, parsed formula tokens, item count,
 * first visible item, an options bit field, a style value, a list data block and optional per-item
 * selection flags. ReadFields parses the byte layout into these fields, and WriteFields writes the
 * same layout back, with GetSize giving its length. The options field packs the lock flag in bit
 * 0, shadow in bit 3, selection type in bits 4–5 and combo type in bits 8–15. Clone copies every
 * array and the list data so copies do not share state.
 */
using System;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.ObjRecords;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;
using MellaRio;

[CLSCompliant(false)]
internal partial class ComboBoxObject : ObjectRecordBase, ICloneable
{
	public byte[] RawData()
	{
		return alkp;
	}

	public void RawData(byte[] value)
	{
		alkp = value;
	}

	/// <summary>
	/// Reads one flag straight from the raw byte copy, not from the parsed fields, so it reflects
	/// whatever alkp currently holds.
	/// </summary>
	public bool Filtered()
	{
		return BiffRecordRaw.GetBit(alkp, 10, 3);
	}

	public void Filtered(bool value)
	{
		BiffRecordRaw.SetBit(alkp, 10, value, 3);
	}

	public int ItemCount()
	{
		return alkq;
	}

	/// <summary>
	/// Resizing keeps the leading selection flags; for example, going from 5 items to 3 keeps flags
	/// 0–2, and growing pads with false.
	/// </summary>
	public void ItemCount(int value)
	{
		bool[] array;
		if (alkq != value)
		{
			if (alkw != null)
			{
				array = alkw;
				alkw = new bool[value];
				Buffer.BlockCopy(array, 0, alkw, 0, Math.Min(array.Length, value));
			}
			alkq = value;
		}
	}

	public Ptg[] Formula()
	{
		return alkr;
	}

	public void Formula(Ptg[] value)
	{
		alkr = value;
	}

	public int FirstVisible()
	{
		return alks;
	}

	public void FirstVisible(int value)
	{
		alks = value;
	}

	public int Options()
	{
		return alkt;
	}

	public void Options(int value)
	{
		alkt = value;
	}

	public int Style()
	{
		return alku;
	}

	public void Style(int value)
	{
		alku = value;
	}

	public ListDataBlock ListData()
	{
		return alkv;
	}

	public bool IsLocked()
	{
		return (alkt & 1) != 0;
	}

	public void IsLocked(bool value)
	{
		// -2 masks off bit 0 and leaves every other option bit unchanged.
		alkt = ((!value) ? (alkt & -2) : (alkt | 1));
	}

	/// <summary>
	/// Any unlocked object reports Regular, whatever bits 8–15 hold.
	/// </summary>
	public ExcelComboType ComboType()
	{
		if (!IsLocked())
		{
			return ExcelComboType.Regular;
		}
		return (ExcelComboType)((alkt & 0xFF00) >> 8);
	}

	public void ComboType(ExcelComboType value)
	{
		int shifted = (int)value << 8;
		// -65281 clears bits 8–15 before the new type is merged in; for example, a value of 2
		// becomes 0x200. The lock bit then follows whether the type is Regular.
		alkt &= -65281;
		alkt |= shifted;
		IsLocked(value != ExcelComboType.Regular);
	}

	public bool HasShadow()
	{
		return (alkt & 8) != 0;
	}

	public void HasShadow(bool value)
	{
		if (value)
		{
			alkt |= 8;
		}
		else
		{
			// -9 clears only the shadow bit.
			alkt &= -9;
		}
	}

	public ExcelListSelectionType SelectionType()
	{
		return (ExcelListSelectionType)((alkt & 0x30) >> 4);
	}

	public void SelectionType(ExcelListSelectionType value)
	{
		if (value != SelectionType())
		{
			int shifted = (int)value << 4;
			// -49 clears bits 4–5. A change of selection type always discards the old flags: a
			// non-zero type gets a fresh all-false array sized to ItemCount, zero drops it.
			alkt &= -49;
			alkt |= shifted;
			if ((int)value != 0)
			{
				alkw = new bool[ItemCount()];
			}
			else
			{
				alkw = null;
			}
		}
	}

	public bool IsMultiSelect()
	{
		return SelectionType() != ExcelListSelectionType.Single;
	}

	public ComboBoxObject()
		: base(TObjSubRecordType.ftLbsData)
	{
		alkv = new ListDataBlock();
		alky = TObjType.otComboBox;
	}

	public ComboBoxObject(TObjSubRecordType recordType, ushort length, byte[] data)
		: base(recordType, length, data)
	{
		alkv = new ListDataBlock();
		alky = TObjType.otComboBox;
	}

	/// <summary>
	/// The type is set twice; objectType wins. The data is only stored as raw bytes, and ReadFields
	/// is not run on it here.
	/// </summary>
	public ComboBoxObject(TObjSubRecordType recordType, ushort length, byte[] data, TObjType objectType)
		: base(recordType)
	{
		alkv = new ListDataBlock();
		alky = TObjType.otComboBox;
		dsu(length);
		alky = objectType;
		RawData(data);
	}

	/// <summary>
	/// Keeps its own copy of the input in alkp before parsing, so later edits to the caller's array
	/// do not reach it.
	/// </summary>
	protected override void ReadFields(byte[] data)
	{
		alkp = (byte[])data.Clone();
		int offset = 0;
		int formulaSize = BitConverter.ToInt16(data, offset);
		offset += 2;
		if (formulaSize > 0)
		{
			int tokenSize = BitConverter.ToUInt16(data, offset);
			offset += 2;
			// This 4-byte value is read past and not kept; WriteFields writes 0 there.
			BitConverter.ToInt32(data, offset);
			offset += 4;
			if (tokenSize > data.Length - offset)
			{
				throw new ArgumentOutOfRangeException("data");
			}
			byte[] tokens = new byte[tokenSize];
			Buffer.BlockCopy(alkp, offset, tokens, 0, tokenSize);
			alkr = FormulaUtil.baxx(new ByteDataProvider(tokens), tokenSize, ExcelVersion.Version97to2003);
			// Jumping to formulaSize + 2 skips any pad byte; for example, 5 token bytes give a
			// block size of 12, so parsing resumes at offset 14.
			offset = formulaSize + 2;
		}
		alkq = BitConverter.ToUInt16(data, offset);
		offset += 2;
		alks = BitConverter.ToInt16(data, offset);
		offset += 2;
		// Data that ends after the first-visible field marks the short form, in which options,
		// style, list data and selection are absent.
		if (offset < data.Length)
		{
			alkt = BitConverter.ToInt16(data, offset);
			offset += 2;
			alku = BitConverter.ToInt16(data, offset);
			offset += 2;
			if (alky == TObjType.otComboBox)
			{
				offset = alkv.acrz(new ByteDataProvider(data), offset);
			}
			if (IsMultiSelect())
			{
				offset = ReadSelection(data, offset);
			}
		}
		else
		{
			alkx = true;
		}
	}

	private int ReadSelection(byte[] data, int offset)
	{
		alkw = new bool[alkq];
		int index = 0;
		// Stops at the end of the data, so missing trailing flags stay false.
		while (index < alkq && offset < data.Length)
		{
			alkw[index] = data[offset] != 0;
			index++;
			offset++;
		}
		return offset;
	}

	public override object Clone()
	{
		ComboBoxObject obj = (ComboBoxObject)base.Clone();
		obj.alkp = ArrayCloner.qyo(alkp);
		obj.alkr = ArrayCloner.qyo(alkr);
		obj.alkv = alkv.acrx();
		obj.alkw = ArrayCloner.qyo(alkw);
		return obj;
	}

	public override int GetSize(ExcelVersion version)
	{
		int size = FormulaHelper.axbk(alkr, ExcelVersion.Version97to2003, false);
		// Rounding up to even matches the pad byte WriteFields adds when the formula block is odd.
		if (size % 2 != 0)
		{
			size++;
		}
		if (size > 0)
		{
			size += 8;
		}
		// The short form leaves out the options and style fields, as in WriteFields.
		if (!alkx)
		{
			size += 6;
		}
		size += 8;
		if (alky == TObjType.otComboBox)
		{
			size += alkv.acsb();
		}
		if (alkw != null)
		{
			size += alkw.Length;
		}
		return size;
	}

	protected override void WriteFields(DataProvider provider, int offset)
	{
		byte[] tokens = (alkr != null) ? FormulaUtil.baxx(alkr, ExcelVersion.Version97to2003) : new byte[0];
		int tokenSize = tokens.Length;
		int formulaSize = 0;
		if (tokenSize > 0)
		{
			formulaSize = tokenSize + 2 + 4;
		}
		// Odd blocks get one pad byte, value 240, so the fields after the formula stay at even
		// offsets.
		bool padded = formulaSize % 2 != 0;
		if (padded)
		{
			formulaSize++;
		}
		provider.WriteInt16(offset, (short)formulaSize);
		offset += 2;
		if (tokenSize > 0)
		{
			provider.WriteInt16(offset, (short)tokenSize);
			offset += 2;
			provider.WriteInt32(offset, 0);
			offset += 4;
			provider.WriteBytes(offset, tokens);
			offset += tokenSize;
		}
		if (padded)
		{
			provider.WriteByte(offset, 240);
			offset++;
		}
		provider.WriteInt16(offset, (short)alkq);
		offset += 2;
		provider.WriteInt16(offset, (short)alks);
		offset += 2;
		// The short form ends here, matching what ReadFields found.
		if (alkx)
		{
			return;
		}
		provider.WriteInt16(offset, (short)alkt);
		offset += 2;
		provider.WriteInt16(offset, (short)alku);
		offset += 2;
		if (alky == TObjType.otComboBox)
		{
			// The current item count is handed to the list data before it is written, and
			// AutoFilter combos also pass 2 to it.
			alkv.acry((short)alkq);
			if (ComboType() == ExcelComboType.AutoFilter)
			{
				alkv.acrx((short)2);
			}
			alkv.acrx(provider, offset);
		}
		if (alkw != null)
		{
			offset = WriteSelection(provider, offset);
		}
	}

	private int WriteSelection(DataProvider provider, int offset)
	{
		for (int i = 0; i < alkw.Length; i++)
		{
			byte value = (alkw[i] ? ((byte)1) : ((byte)0));
			provider.WriteByte(offset, value);
			offset++;
		}
		return offset;
	}

	/// <summary>
	/// Fills the shared static byte table alko once for the type.
	/// </summary>
	static ComboBoxObject()
	{
		alko = new byte[16]
		{
			0, 0, 8, 0, 4, 0, 1, 3, 0, 0,
			2, 0, 20, 0, 162, 0
		};
	}
}

/*
 * Reads and writes a list-data sub-record of an obj record for a combo box or other control type,
 * keeping both the raw bytes and parsed fields. ReadFields copies the bytes, then reads an
 * optional formula block, the item count and drop-down width, and, if data remains, the option
 * flags, selected index, a data block for combo boxes only, and one selection byte per item when
 * multiple selection is set. The properties read and change bit fields of optionFlags.
 * GetRecordSize and WriteFields follow the same field order, and the isLoaded flag set by
 * ReadFields changes what each of them includes.
 */
using System;

using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Parser.Biff_Records.ObjRecords;
using MellaRio.Core.Spreadsheet;

#region ComboBoxRecord
/// <summary>
/// Part of the obj record that
/// records usage of a drop-down combo box
/// </summary>
[CLSCompliant(false)]
internal class ComboBoxRecord
	:
	ObjSubRecord,
	System.ICloneable
{
	#region fields

	private static readonly byte[] DefaultBytes = new byte[] { 0, 0, 8, 0, 4, 0, 1, 3, 0, 0, 2, 0, 20, 0, 162, 0 };

	/// <summary>
	/// the record data
	/// </summary>
	byte[] recordData;

	int itemCount;

	Ptg[] formula;

	private int dropDownWidth;

	int optionFlags;
	int selectedIndex;

	ComboBoxDataBlock dataBlock = new ComboBoxDataBlock();

	/// <summary>selection flags</summary>
	bool[] itemStates;

	bool isLoaded;

	private TObjType objectType = TObjType.otComboBox;

	#endregion

	#region CTOR

	/// <summary>
	/// Initializes a new instance of the ComboBoxRecord class.
	/// </summary>
	public ComboBoxRecord()
		: base(TObjSubRecordType.ftLbsData)
	{ }

	/// <summary>
	/// Initializes a new instance of the ComboBoxRecord class.
	/// </summary>
	public ComboBoxRecord(TObjSubRecordType ftLbsData, ushort size, byte[] values)
		: base(ftLbsData, size, values)
	{ }

	/// <summary>
	/// Only this constructor keeps values from the base call; objectType is set before values are
	/// passed on because ReadFields uses it to decide whether a data block follows.
	/// </summary>
	public ComboBoxRecord(TObjSubRecordType ftLbsData, ushort size, byte[] values, TObjType objType)
		: base(ftLbsData)
	{
		fdq(size);
		objectType = objType;
		__n5feceb66ffc86f38d952786c(values);
	}

	#endregion


	public byte[] RecordData
	{
		get
		{
			return recordData;
		}

		set
		{
			recordData = value;
		}
	}

	public bool Visible
	{
		get
		{
			// Reads bit 3 of byte 10 of the raw copy, so recordData must already be set;
			// WriteFields writes from the parsed fields and never reads recordData.
			return BiffRecordRaw.GetBit(this.recordData, 10, 3);
		}

		set
		{
			BiffRecordRaw.SetBit(this.recordData, 10, value, 3);
		}
	}

	public int ItemCount
	{
		get
		{
			return itemCount;
		}

		set
		{
			// Resizing keeps the leading selection states and adds false entries, for example 5
			// states resized to 3 keeps the first 3; BlockCopy counts bytes, which matches
			// elements because each bool is one byte.
			if(value != itemCount)
			{
				itemCount = value;

				if(itemStates != null)
				{
					bool[] backUp = itemStates;
					itemStates = new bool[value];
					System.Buffer.BlockCopy(backUp, 0, itemStates, 0, Math.Min(backUp.Length, value));
				}
			}
		}
	}

	public Ptg[] Formula
	{
		get
		{
			return formula;
		}

		set
		{
			formula = value;
		}
	}

	public int DropDownWidth
	{
		get
		{
			return dropDownWidth;
		}

		set
		{
			dropDownWidth = value;
		}
	}

	public int OptionFlags
	{
		get
		{
			return optionFlags;
		}

		set
		{
			optionFlags = value;
		}
	}

	public int SelectedIndex
	{
		get
		{
			return selectedIndex;
		}

		set
		{
			selectedIndex = value;
		}
	}

	public ComboBoxDataBlock DataBlock
	{
		get
		{
			return dataBlock;
		}
	}

	public bool IsFormulaLinked
	{
		get
		{
			return ((optionFlags & 0x01) == 0) ? false : true;
		}

		set
		{
			optionFlags = value ? (optionFlags | 0x01) : (optionFlags & ~0x01);
		}
	}

	public ExcelComboType ComboType
	{
		get
		{
			// The type lives in bits 8 to 15 but only counts when bit 0 is set; otherwise Regular
			// is reported whatever those bits hold.
			return IsFormulaLinked ? (ExcelComboType)
				((optionFlags & 0xFF00) >> 8) : ExcelComboType.Regular;
		}

		set
		{
			int type = (int) value;

			type <<= 8;
			optionFlags &= ~0xFF00;
			optionFlags |= type;
			// Setting AutoFilter, for example, with value 2 stores 0x0200 and then sets bit 0;
			// Regular clears bit 0.
			IsFormulaLinked = (value != ExcelComboType.Regular);
		}
	}

	public bool ShowDropDown
	{
		get
		{
			return ((optionFlags & 0x08) == 0) ? false : true;
		}

		set
		{
			if (value)
				optionFlags |= 0x08;
			else
				optionFlags &= ~0x08;
		}
	}

	/// <summary>
	/// Gets or sets how many items can be selected in the combo box
	/// </summary>
	public ExcelListSelectionType SelectionType
	{
		get
		{
			return (ExcelListSelectionType)
				((optionFlags & 0x30) >> 4);
		}

		set
		{
			// The early return keeps existing selection states when the type does not change,
			// since the lines below replace them with a new all-false array or null.
			if (value == SelectionType)
				return;

			int sel = (int) value;

			// Bits 4 and 5 hold the type, so Multiple (1) becomes 0x10.
			sel <<= 4;
			optionFlags &= ~0x30;
			optionFlags |= sel;

			// Prepare for selections
			if (value != ExcelListSelectionType.Single)
				itemStates = new bool[ItemCount];
			else
				itemStates = null; // clear
		}
	}

	public bool AllowsMultipleSelection
	{
		get
		{
			return (SelectionType != ExcelListSelectionType.Single);
		}
	}

	#region Parse Methods

	protected override void ReadFields( byte[] values )
	{
		// copy complete record/value data
		this.recordData = (byte[]) values.Clone();

		// How much data read
		int pos = 0;

		int curLen = BitConverter.ToInt16( values, pos );
		pos += 2;

		#region Read Formula

		// The block holds a 2-byte formula length, a 4-byte value that is read and ignored, then
		// the formula bytes.
		if( curLen > 0 )
		{
			int _len = BitConverter.ToInt16( values, pos );
			pos += 2;

			BitConverter.ToInt32( values, pos );
			pos += 4;

			if( _len < 0 || _len > values.Length - pos )
			{
				throw new ArgumentOutOfRangeException( "values", "Formula length exceeds record data." );
			}

			byte[] _sf = new byte[ _len ];
			System.Buffer.BlockCopy( recordData, pos, _sf, 0, _len );

			formula = FormulaUtil.cps(
				new ByteArrayDataProvider( _sf ), _len
				, ExcelVersion.Version97to2003
				);

			// curLen counts everything after the leading 2-byte field, so jumping to curLen + 2
			// also skips any padding, for example curLen 14 moves pos to 16.
			pos = curLen + 2;
		}

		#endregion

		itemCount = BitConverter.ToInt16( values, pos );
		pos += 2;

		dropDownWidth = BitConverter.ToInt16( values, pos );
		pos += 2;

		// When the record stops after the width, isLoaded is set; WriteFields then writes only up
		// to the width.
		if( pos >= values.Length )
		{
			isLoaded = true;
			return;
		}

		optionFlags = BitConverter.ToInt16( values, pos );
		pos += 2;
		selectedIndex = BitConverter.ToInt16( values, pos );
		pos += 2;

		if( objectType == TObjType.otComboBox )
			pos = dataBlock.aeie( new ByteArrayDataProvider( values ), pos );

		if( AllowsMultipleSelection )
			pos = ReadSelection( values, pos );
	}

	#endregion

	private int ReadSelection( byte[] values, int nAvailable )
	{
		// A negative item count gives an empty array. If the data ends early, the remaining items
		// stay unselected.
		itemStates = new bool[ Math.Max( itemCount, 0 ) ];

		int count = 0;
		while( count < itemCount && nAvailable < values.Length )
		{
			itemStates[ count++ ] = (values[ nAvailable++ ] != 0);
		}

		return nAvailable;
	}

	#region ICloneable Members

	public override object Clone()
	{
		ComboBoxRecord obj = (ComboBoxRecord) base.Clone();

		// After base.Clone, the array and data-block fields are replaced with the results of snz
		// and aeic, so the clone does not keep these references.
		obj.recordData = ArrayCopier.snz( recordData );

		obj.formula = ArrayCopier.snz( formula );

		obj.dataBlock = dataBlock.aeic();

		obj.itemStates = ArrayCopier.snz( itemStates );

		return obj;
	}
	#endregion

	#region GetRecordSize

	public override int GetRecordSize( ExcelVersion version )
	{
		int retValue = FormulaLengthUtil.ayth( formula, ExcelVersion.Version97to2003, false );

		// The formula length is rounded up to even before the 8 header bytes are added, for
		// example 7 becomes 8 and then 16.
		if( retValue % 2 != 0 )
		{
			retValue++;
		}

		if( retValue > 0 )
		{
			retValue += 8;
		}

		if( !isLoaded )
		{
			retValue += 6;
		}

		retValue += 8;

		if( this.objectType == TObjType.otComboBox )
		{
			retValue += dataBlock.aeig();
		}

		if( itemStates != null )
		{
			retValue += itemStates.Length;
		}

		return retValue;
	}

	#endregion

	#region Serialize

	protected override void WriteFields( DataProvider storage, int nOffset )
	{
		byte[] _rv = ( null == formula )
			? new byte[0]
			: FormulaUtil.cps( formula, ExcelVersion.Version97to2003 );
		int lenbuf = _rv.Length;

		// Padding keeps the formula block even. For example, a 7-byte formula gives 7 + 6 = 13,
		// which is padded to 14, and one 0xF0 byte is written after the formula.
		int totalLen = ( lenbuf > 0 ) ? lenbuf + 2 + 4 : 0;
		bool padded = ( totalLen % 2 != 0 );
		if( padded )
		{
			totalLen++;
		}

		storage.WriteInt16( nOffset, (short) totalLen );
		nOffset += 2;

		if( lenbuf > 0 )
		{
			storage.WriteInt16( nOffset, (short) lenbuf );
			nOffset += 2;
			storage.WriteInt32( nOffset, 0 );
			nOffset += 4;
			storage.WriteBytes( nOffset, _rv );
			nOffset += lenbuf;

			if( padded )
			{
				storage.WriteByte( nOffset, 0xF0 );
				nOffset++;
			}
		}

		storage.WriteInt16( nOffset, (short) itemCount );
		nOffset += 2;
		storage.WriteInt16( nOffset, (short) dropDownWidth );
		nOffset += 2;

		if( isLoaded )
		{
			return;
		}

		storage.WriteInt16( nOffset, (short) optionFlags );
		nOffset += 2;
		storage.WriteInt16( nOffset, (short) selectedIndex );
		nOffset += 2;

		if( objectType == TObjType.otComboBox )
		{
			// The data block gets the item count, and for AutoFilter combos also the value 2,
			// before it writes itself at nOffset.
			dataBlock.aeid( (short) itemCount );

			if( ComboType == ExcelComboType.AutoFilter )
			{
				dataBlock.aeic( (short) 2 );
			}

			dataBlock.aeic( storage, nOffset );
		}

		if( itemStates != null )
		{
			nOffset = WriteSelection( storage, nOffset );
		}
	}

	private int WriteSelection( DataProvider storage, int nOffset )
	{
		byte rb;

		// Writes a flag whether the item at the index
		// is selected
		for (int lnI = 0, lnLen = itemStates.Length; lnI < lnLen; lnI++)
		{
			// Each item becomes one byte, 1 for selected and 0 for not, in item order, matching
			// what ReadSelection reads.
			rb = (byte) (itemStates[ lnI ] ? 1 : 0);

			storage.WriteByte( nOffset, rb );

			nOffset += 1;
		}

		return nOffset;
	}

	#endregion

	[CLSCompliant(false)]
	public enum ExcelListSelectionType
	{
		/// <summary>
		/// These values fill the two bits 4 and 5 of optionFlags; every value except Single counts
		/// as multiple selection, so selection bytes are read and kept for it.
		/// </summary>
		Single			= 0,
		Multiple		= 1,
		Extended		= 2,
		None            = 3
	}
}
#endregion

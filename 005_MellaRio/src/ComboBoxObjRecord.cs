/*
 * Models the list-box data part of a combo box drawing object in the binary spreadsheet format,
 * keeping both the parsed fields and the raw bytes they came from. ReadFromBytes walks the data in
 * order: an optional linked-cell formula, then the item count and drop-down line count, then
 * (unless the data ends there) the flag word, the selected index, the combo items and the per-item
 * selection bytes. WriteData emits the same layout from the fields, and GetRecordSize sums the
 * same parts. The flag word is shared by several accessors, each owning its own bit range: bit 0
 * is the lock bit, bit 3 the filter flag, bits 4–5 the selection type and bits 8–15 the combo
 * type.
 */
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Parser.Biff_Records.ObjRecords;
using MellaRio.Core.Spreadsheet;


[CLSCompliant(false)]
internal partial class ComboBoxObjRecord : ObjSubRecord,ICloneable
{
	#region [Public]

	public byte[] GetRawData()
	{
		return frameData;
	}

	public void SetRawData( byte[] value )
	{
		frameData = value;
	}
	
	/// <summary>
	/// frameData is only set by ReadFromBytes or SetRawData, so a record built with the
	/// parameterless constructor has no raw bytes to read or change here.
	/// </summary>
	public bool GetRawFlag()
	{
		return BiffRecordRaw.GetBit( frameData, 10, 3 );
	}

	public void SetRawFlag( bool value )
	{
		BiffRecordRaw.SetBit( frameData, 10, value, 3 );
	}

	public int GetItemCount()
	{
		return itemCount;
	}

	public void SetItemCount( int value )
	{
		// When lbsLines exists it is resized to the new count. For example, five entries and a new
		// count of 3 keep the first three, while a new count of 8 keeps all five and leaves the
		// other three false.
		if ( value != itemCount )
		{
			itemCount = value;

			if ( lbsLines != null )
			{
				bool[] vVals = lbsLines;
				lbsLines = new bool[ value ];
				Buffer.BlockCopy( vVals, 0, lbsLines, 0, Math.Min( vVals.Length, value ) );
			}
		}
	}

	public Ptg[] GetFormulaTokens()
	{
		return linkFormula;
	}

	public void SetFormulaTokens( Ptg[] value )
	{
		linkFormula = value;
	}

	public int GetDropDownLineCount()
	{
		return dropDownLineCount;
	}

	public void SetDropDownLineCount( int value )
	{
		dropDownLineCount = value;
	}
	
	public int GetFlags()
	{
		return listBoxFlags;
	}

	public void SetFlags( int value )
	{
		listBoxFlags = value;
	}

	public int GetSelectedIndex()
	{
		return selectedIndex;
	}

	public void SetSelectedIndex( int value )
	{
		selectedIndex = value;
	}

	public ComboItemList GetItems()
	{
		return items;
	}

	public bool IsLocked()
	{
		return (listBoxFlags & 0x01) != 0;
	}

	public void SetLocked( bool value )
	{
		if (value)
		{
			listBoxFlags |= 0x01;
		}
		else
		{
			listBoxFlags &= ~0x01;
		}
	}

	public ExcelComboType GetComboType()
	{
		// With the lock bit clear the result is always Regular, whatever the high byte holds.
		if ( !IsLocked() )
		{
			return ExcelComboType.Regular;
		}
		return (ExcelComboType)((listBoxFlags & 0xFF00) >> 8);
	}

	public void SetComboType( ExcelComboType value )
	{
		// An enum value of 2 becomes 0x0200, which replaces bits 8–15. The lock bit is then set
		// for any type other than Regular.
		int vVal = (int)value << 8;

		listBoxFlags &= ~0xFF00;
		listBoxFlags |= vVal;
		SetLocked( value != ExcelComboType.Regular );
	}

	public bool HasFilterFlag()
	{
		return (listBoxFlags & 0x08) != 0;
	}

	public void SetFilterFlag( bool value )
	{
		if (value)
		{
			listBoxFlags |= 0x08;
		}
		else
		{
			listBoxFlags &= ~0x08;
		}
	}

	#region Selection Type
	
	/// <summary>
	/// Get the type of selection for the list box.
	/// </summary>
	public ExcelListSelectionType GetSelectionType()
	{
		// Bits 4–5 give the type; for example, flags of 0x20 give (0x20 & 0x30) >> 4 = 2.
		return (ExcelListSelectionType)((listBoxFlags & 0x30) >> 4);
	}
	/// <summary>
	/// Set the type of selection for the list box.
	/// </summary>
	/// <param name="value"></param>
	public void SetSelectionType( ExcelListSelectionType value )
	{
		// The selection array is rebuilt only when the type changes, and the rebuild clears any
		// earlier selections. Single selection keeps no array, which is also what stops WriteData
		// from writing selection bytes.
		if (value != this.GetSelectionType())
		{
			int vVal = (int)value << 4;

			listBoxFlags &= ~0x30;
			listBoxFlags |= vVal;

			if ( value != ExcelListSelectionType.Single )
			{
				lbsLines = new bool[ GetItemCount() ];
			}
			else
			{
				lbsLines = null;
			}
		}
	}

	public bool IsMultiSelect()
	{
		return !(GetSelectionType() == ExcelListSelectionType.Single);
	}

	#endregion
	
	#endregion

	#region [Constructors]
	public ComboBoxObjRecord() : base( TObjSubRecordType.ftLbsData )
	{
		items = new ComboItemList();
		_OBJType = TObjType.otComboBox;
	}
	
	public ComboBoxObjRecord( TObjSubRecordType subObjRecType, ushort len, byte[] data) : base( subObjRecType, len, data )
	{
		items = new ComboItemList();
		_OBJType = TObjType.otComboBox;
	}

	/// <summary>
	/// The type passed in overrides the combo-box default set just before, and it decides below
	/// whether combo items are parsed.
	/// </summary>
	public ComboBoxObjRecord( TObjSubRecordType subObjRecType, ushort len, byte[] data, TObjType ob) :base(subObjRecType)
	{			
		items = new ComboItemList();
		_OBJType = TObjType.otComboBox;
		this.Length = len;
		this._OBJType = ob;
		this.ReadFromBytes(data);
	}
	
	#endregion

	#region [Protected]
	/// <summary>
	/// Reads the record from its raw bytes.
	/// </summary>
	/// <param name="baseData"></param>
	protected override void ReadFromBytes( byte[] baseData )
	{
		// The full raw data is kept so GetRawData and the raw-flag accessors work on the bytes as
		// they were read.
		frameData = (byte[])baseData.Clone();

		int offset = 0;
		int streamlen = BitConverter.ToInt16( baseData, offset );
		offset += sizeof( ushort );

		#region listLinkage data
		// A zero first field means there is no linkage formula.
		if ( streamlen > 0 )
		{
			int formulaLength = BitConverter.ToUInt16( baseData, offset ); 
			offset += sizeof( ushort );
			int unusedUInt = BitConverter.ToInt32( baseData, offset );
			offset += sizeof( int );

			// Rejects a formula length that would run past the end of the data.
			if ( formulaLength > this.frameData.Length - offset )
			{
				throw new ArgumentOutOfRangeException( "baseData" );
			}

			byte[] formulaBytes = new byte[formulaLength];
			Buffer.BlockCopy( this.frameData, offset, formulaBytes, 0, formulaLength );
			this.linkFormula = FormulaUtil.ParseFormula( new ByteArrayDataProvider( formulaBytes ), formulaLength, ExcelVersion.Version97to2003 );
			// Jumps past the whole linkage block, including any trailing pad byte. For example, a
			// first field of 12 puts the offset at 14.
			offset = streamlen + 2;
		}
		#endregion

		itemCount = BitConverter.ToUInt16( baseData, offset );
		offset += 2;
		dropDownLineCount = BitConverter.ToInt16( baseData, offset );
		offset += 2;

		// The data may end after the two counts. This is remembered, so WriteData writes the same
		// short layout back.
		if ( offset >= baseData.Length )
		{
			isShortFormat = true;
			return;
		}

		listBoxFlags = BitConverter.ToInt16( baseData, offset );
		offset += 2;
		selectedIndex = BitConverter.ToInt16( baseData, offset );
		offset += 2;

		if ( this._OBJType == TObjType.otComboBox )
		{
			// The item list reports where it stopped reading, and the selection bytes start from
			// that offset.
			offset = items.Parse( new ByteArrayDataProvider( baseData ), offset );
		}

		#region listSelectionData data
		if ( IsMultiSelect() )
		{
			offset = ParseListSelectionData( baseData, offset );
		}
		#endregion
	}
	
	private int ParseListSelectionData( byte[] baseData, int recordOffset)
	{
		lbsLines = new bool[ itemCount ];

		int index = 0;
		// One byte per item, where any nonzero byte means selected. Reading stops early if the
		// data ends, and the remaining entries stay false.
		while( index < itemCount && recordOffset < baseData.Length )
		{
			lbsLines[index] = baseData[recordOffset] != 0;
			index++;
			recordOffset++;
		}

		return recordOffset;
	}
	#endregion

	#region [For Writing]
	/// <summary>
	/// 
	/// </summary>
	/// <returns></returns>
	public override object Clone()
	{
		ComboBoxObjRecord retListBox = (ComboBoxObjRecord)base.Clone();

		retListBox.frameData = ArrayCopyHelper.Clone( frameData );
		retListBox.linkFormula = ArrayCopyHelper.Clone( linkFormula );
		retListBox.items = items.Clone();
		retListBox.lbsLines = ArrayCopyHelper.Clone( lbsLines );

		return retListBox;
	}
	
	public override int GetRecordSize( ExcelVersion iVersion )
	{
		// The formula size is rounded up to an even number and, when nonzero, gets 8 more for the
		// linkage header. For example, a 5-byte formula counts as 6 and then 14. The full layout
		// adds 6 bytes, every record adds 8, and combo items and one byte per selection entry
		// follow.
		int recordSize = FormulaSizeHelper.GetFormulaSize( linkFormula, ExcelVersion.Version97to2003, false );

		if ( recordSize % 2 != 0 )
		{
			recordSize++;
		}
		if ( recordSize > 0 )
		{
			recordSize += 8;
		}
		if ( !isShortFormat )
		{
			recordSize += 6;
		}

		recordSize += 8;

		if ( this._OBJType == TObjType.otComboBox )
		{
			recordSize += items.StoreSize;
		}
		
		if (lbsLines != null)
		{
			recordSize += lbsLines.Length;
		}
		return recordSize;
	}

	private int SaveListSelectionData( DataProvider dp, int offset )
	{
		int length = lbsLines.Length;
		bool bitFlage;
		for (int labelsOffset = 0; labelsOffset < length; labelsOffset ++)
		{
			// Each entry becomes a single byte, 1 for selected and 0 otherwise, matching what
			// ParseListSelectionData reads.
			bitFlage =  (lbsLines[labelsOffset] == true);
			byte bitFlage2 = (bitFlage == true) ? (byte)1 : (byte)0;
			dp.WriteByte(offset, bitFlage2);
			offset++;
		}
		return offset;
	}

	/// <summary>
	/// Writes the record to the data provider.
	/// </summary>
	/// <param name="dataProvider"></param>
	/// <param name="offset"></param>
	protected override void WriteData( DataProvider dataProvider, int offset )
	{
		byte[] formulaBytes;
		if (linkFormula == null)
		{
			formulaBytes = new byte[0];
		}
		else
		{
			formulaBytes = FormulaUtil.SaveFormulaData( linkFormula, ExcelVersion.Version97to2003 );
		}
		int len = formulaBytes.Length;

		// The linkage block holds the formula plus its 2-byte length and 4 reserved bytes, padded
		// to an even size. For example, a 7-byte formula gives 13, padded to 14, and a pad byte
		// follows the formula. An empty formula writes only a zero size.
		int formulaSize = len > 0 ? len + 2 + 4 : 0;
		bool needPadding = formulaSize % 2 != 0;
		if ( needPadding )
		{
			formulaSize++;
		}

		dataProvider.WriteInt16( offset, (short)formulaSize );
		offset += 2;

		if ( len > 0 )
		{
			dataProvider.WriteInt16( offset, (short)len );
			offset += 2;
			dataProvider.WriteInt32( offset, 0 );
			offset += 4;
			dataProvider.WriteBytes( offset, formulaBytes );
			offset += len;

			if ( needPadding )
			{
				dataProvider.WriteByte( offset, 0xF0 );
				offset += 1;
			}
		}

		dataProvider.WriteInt16( offset, (short)itemCount );
		offset += 2;
		dataProvider.WriteInt16( offset, (short)dropDownLineCount );
		offset += 2;

		// Mirrors the short layout found on reading, so flags, index, items and selection bytes
		// are skipped.
		if ( isShortFormat )
		{
			return;
		}

		dataProvider.WriteInt16( offset, (short)listBoxFlags );
		offset += 2;
		dataProvider.WriteInt16( offset, (short)selectedIndex );
		offset += 2;

		if (this._OBJType == TObjType.otComboBox)
		{
			// The item list's count is set from itemCount before saving, so the two written counts
			// agree. AutoFilter combos also get a data value of 2.
			items.SetCount( (short)itemCount );
			if ( GetComboType() == ExcelComboType.AutoFilter )
			{
				items.SetData( (short)2 );
			}
			items.Save( dataProvider, offset );
		}
		
		if( lbsLines != null )
		{
			offset = SaveListSelectionData( dataProvider, offset );
		}
	}

	#endregion

	#region [Fields&Propertys]
	private static readonly byte[] _baseHead = new byte[]
		{0x00,0x00,0x08,0x00,0x04,0x00,0x01,0x03,0x00,0x00,0x02,0x00,0x14,0x00,0xA2,0x00};

	byte[] frameData;

	private int itemCount;
	private Ptg[] linkFormula;
	private int dropDownLineCount;
	private int listBoxFlags;
	private int selectedIndex;

	/// <summary>
	/// Items of the combo box
	/// </summary>
	private ComboItemList items;

	/// <summary>
	/// Selection state of each item
	/// </summary>
	private bool[] lbsLines;

	/// <summary>
	/// True when the record holds no flags and selection data
	/// </summary>
	private bool isShortFormat;

	private TObjType _OBJType;
	#endregion
}

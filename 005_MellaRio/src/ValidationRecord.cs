/*
 * Holds one data-validation record: a 32-bit options word, four prompt and error strings, two
 * parsed formulas and a list of cell ranges. Parse reads these from the record bytes in a fixed
 * order, Serialize writes them back in the same order, and ComputeSize must agree with Serialize
 * because Serialize sizes its buffer from GetStoreSize before writing. The count field len is kept
 * equal to the range list's count by every method that changes the list, since Serialize loops on
 * len, not on the list.
 */
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;
using System.Collections.Generic;

[RecordType(TBIFFRecord.DV)]
[CLSCompliant(false)]
internal partial class ValidationRecord : BiffRecord3, ICloneable
{

	/// <summary>
	/// Returns the options word as last parsed or changed through DataType, ErrorStyle or Operator;
	/// the five boolean properties live in their own fields, so setting them leaves this value
	/// unchanged until Serialize merges them into the written bytes.
	/// </summary>
	public uint Flags
	{
		get
		{
			return opt; 
			
		}
	}

	public bool StringLookup
	{
		get
		{
			return stringLookup; 
			
		}
		set
		{
			stringLookup = value;
			
		}
	}

	public bool AllowBlank
	{
		get
		{
			return allowBlank; 
			
		}
		set
		{
			allowBlank = value;
			
		}
	}

	public bool ShowDropDown
	{
		get
		{
			return showDropDown; 
			
		}
		set
		{
			showDropDown = value;
			
		}
	}

	public bool ShowInputMessage
	{
		get
		{
			return showInputMessage; 
			
		}
		set
		{
			showInputMessage = value;
			
		}
	}

	public bool ShowErrorMessage
	{
		get
		{
			return showErrorMessage; 
			
		}
		set
		{
			showErrorMessage = value;
			
		}
	}

	/// <summary>
	/// Bits 0 to 3 of the options word; for example opt 0x00300021 gives DataType 1.
	/// </summary>
	public CellDataType DataType
	{
		get
		{
			return (CellDataType)BiffRecordRaw.GetBits(opt, 0x0000000F); 
			
		}
		set
		{
			BiffRecordRaw.SetBits( ref opt, 0x0000000F, (uint)value );
			
		}
	}

	/// <summary>
	/// Bits 4 to 6, shifted down; opt 0x00300021 gives (0x20 &gt;&gt; 4) = 2.
	/// </summary>
	public AlertStyleType ErrorStyle
	{
		get
		{
			return (AlertStyleType)(BiffRecordRaw.GetBits(opt, 0x00000070) >> 4); 
			
		}
		set
		{
			BiffRecordRaw.SetBits( ref opt, 0x00000070, (uint)value << 4 );
			
		}
	}

	/// <summary>
	/// Bits 20 to 23, shifted down; opt 0x00300021 gives 3.
	/// </summary>
	public ValidationComparisonOperator Operator
	{
		get
		{
			return (ValidationComparisonOperator)(BiffRecordRaw.GetBits(opt, 0x00F00000) >> 20); 
			
		}
		set
		{
			BiffRecordRaw.SetBits(ref opt, 0x00F00000, (uint)value << 20);
			
		}
	}

	public string PromptTitle
	{
		get
		{
			return promptTitle; 
			
		}
		set
		{
			promptTitle = value;
			
		}
	}

	public string ErrorTitle
	{
		get
		{
			return errorTitle; 
			
		}
		set
		{
			errorTitle = value;
			
		}
	}

	public string PromptText
	{
		get
		{
			return promptText; 
			
		}
		set
		{
			promptText = value;
			
		}
	}

	public string ErrorText
	{
		get
		{
			return errorText; 
			
		}
		set
		{
			errorText = value;
			
		}
	}

	public Ptg[] Formula1
	{
		get
		{
			return f1; 
			
		}
		set
		{
			f1 = value;
			
		}
	}

	public Ptg[] Formula2
	{
		get
		{
			return f2; 
			
		}
		set
		{
			f2 = value;
		}
	}

	public ushort AddressCount
	{
		get
		{
			return len; 
			
		}
	}

	/// <summary>
	/// Returns a new array each call, so changing it does not change the record; use SetAddresses
	/// or AddAddress instead.
	/// </summary>
	public TAddr[] Addresses
	{
		get
		{
			return sqref.ToArray(); 
			
		}
	}

	/// <summary>
	/// A null argument just empties the list; len is then reset from the list count.
	/// </summary>
	public void SetAddresses( TAddr[] value )
	{
		sqref.Clear();
		
		if ( value != null )
		{
			sqref.AddRange( value );
		}
				
		len = (ushort)sqref.Count;
	}

	public override int GetFixedSize
	{
		get
		{
			return 12;
		}
	}

	public ValidationRecord()
	{
		allowBlank = true; 
		showInputMessage = true; 
		showErrorMessage = true;
		promptTitle = String.Empty;
		errorTitle = String.Empty;
		promptText = String.Empty;
		errorText = String.Empty;
		sqref = new List<TAddr>();
		
	}

	/// <summary>
	/// Same defaults as the parameterless constructor, with the version handed to the base record.
	/// </summary>
	public ValidationRecord( int version ) : base( version )
	{
		allowBlank = true; 
		showInputMessage = true; 
		showErrorMessage = true;
		promptTitle = String.Empty;
		errorTitle = String.Empty;
		promptText = String.Empty;
		errorText = String.Empty;
		sqref = new List<TAddr>();
		
	}
	
	public override void Parse()
	{
		int pos = 0;

		// The boolean fields are read from single bits of the options word: byte 0 bit 7, byte 1
		// bits 0 and 1, byte 2 bits 2 and 3.
		opt = ReadUInt32( pos );
		stringLookup = ReadBit( 0 + pos, 7 );
		allowBlank = ReadBit( 1 + pos, 0 );
		showDropDown = ReadBit( 1 + pos, 1 );
		showInputMessage = ReadBit( 2 + pos, 2 );
		showErrorMessage = ReadBit( 2 + pos, 3 );
		pos = 4;

		// Each string read advances pos and keeps its stored length, which Serialize and
		// ComputeSize reuse.
		PromptTitle = SaveString( ReadStringVariable( ref pos, out promptTitleLen ) );
		ErrorTitle = SaveString( ReadStringVariable( ref pos, out errorTitleLen ) );
		PromptText = SaveString( ReadStringVariable( ref pos, out promptTextLen ) );
		ErrorText = SaveString( ReadStringVariable( ref pos, out errorTextLen ) );

		// Each formula has a 2-byte length followed by 2 bytes that are skipped, hence pos
		// advances by 4.
		ushort f1len = ReadUInt16( pos );
		pos += 4;

		byte[] f1d = GetBytesSegment( pos, f1len );
		pos += f1len;

		ushort f2len = ReadUInt16( pos );
		pos += 4;

		byte[] f2d = GetBytesSegment( pos, f2len );
		pos += f2len;

		// One provider is reused for both formulas by swapping its buffer.
		ByteArrayDataProvider provider = new ByteArrayDataProvider( f1d );
		f1 = FormulaUtil.ParseExpression( provider, f1len, ExcelVersion.Version97to2003 );
		provider.SetBuffer( f2d );
		f2 = FormulaUtil.ParseExpression( provider, f2len, ExcelVersion.Version97to2003 );

		len = ReadUInt16( pos );
		pos += 2;

		sqref.Clear();
		// Each range entry takes 8 bytes; three ranges use 24 bytes.
		for ( int i = 0; i < len; i++ )
		{
			sqref.Add( ReadCellRangeAddressList( pos ) );
			pos += 8;
		}

		// Every byte of the record must be consumed exactly; any leftover or overrun means the
		// layout did not match.
		if ( pos != m_iLength )
		{
			throw new CorruptRecordException();
		}
	}

	public override void Serialize( ExcelVersion version )
	{
		m_iLength = GetStoreSize( version );
		m_data = new byte[m_iLength];

		int pos = 0;

		// Write opt
		WriteUInt32( 0x00, opt );
		// These writes overwrite the matching bits of opt in the buffer, so the boolean fields win
		// over whatever opt holds.
		WriteBit( 0 + pos, stringLookup, 7 );
		WriteBit( 1 + pos, allowBlank, 0 );
		WriteBit( 1 + pos, showDropDown, 1 );
		WriteBit( 2 + pos, showInputMessage, 2 );
		WriteBit( 2 + pos, showErrorMessage, 3 );
		pos = 4;

		// Strings
		WriteString( ref pos, GetClearString( promptTitle ), promptTitleLen );
		WriteString( ref pos, GetClearString( errorTitle ), errorTitleLen );
		WriteString( ref pos, GetClearString( promptText ), promptTextLen );
		WriteString( ref pos, GetClearString( errorText ), errorTextLen );

		// Formula 1
		byte[] buff1 = FormulaUtil.GetFormulaBytes( f1, version );
		// A null formula byte array is written as length 0 with no body.
		int cb1;
		if ( buff1 != null )
		{
			cb1 = buff1.Length;
		}
		else
		{
			cb1 = 0;
		}
		ushort c1 = (ushort)cb1;
		WriteUInt16( pos, c1 ); pos += 2;
		// Two zero bytes fill the slot that Parse skips after each formula length.
		WriteUInt16( pos, (ushort)0 ); pos += 2;
		if ( c1 > 0 )
		{
			WriteBytesSegment( pos, buff1, 0, (int)c1 ); 
			pos += c1;
		}

		// Formula 2
		byte[] buff2 = FormulaUtil.GetFormulaBytes( f2, version );
		int cb2;
		if ( buff2 != null )
		{
			cb2 = buff2.Length;
		}
		else
		{
			cb2 = 0;
		}
		ushort c2 = (ushort)cb2;
		WriteUInt16( pos, c2 ); pos += 2;
		WriteUInt16( pos, (ushort)0 ); pos += 2;
		if ( c2 > 0 )
		{
			WriteBytesSegment( pos, buff2, 0, (int)c2 ); pos += c2;
		}

		// Write cell range addresses
		WriteUInt16( pos, len ); pos += 2;
		// Writes len entries from the list, so len must not exceed the list count.
		for ( int i = 0; i < len; i++ )
		{
			WriteCellRangeAddressList( pos, sqref[i] ); pos += 8;
		}
	}

	public void AddAddress( TAddr range )
	{
		sqref.Add( range );
		// The count is incremented rather than recounted; the other add methods recount from the
		// list.
		len ++;
	}

	public void AddAddresses( TAddr[] ranges )
	{
		sqref.AddRange( ranges );
		len = (ushort)sqref.Count;
	}

	public void AddAddresses( ICollection<TAddr> ranges )
	{
		sqref.AddRange( ranges );
		len = (ushort)sqref.Count;
	}


	/// <summary>
	/// Sums each token's size for the given version; with followRef, PtgStructure tokens also add
	/// their structure size. Null or empty input gives 0.
	/// </summary>
	public static int GetFormulaSize( Ptg[] f, ExcelVersion version, bool followRef )
	{
		int f_size = 0;
		int count;
		int i;

		if ( f == null )
			return 0;

		count = f.Length;
		if ( count == 0 )
			return 0;

		for ( i = 0; i < count; i++ )
		{
			Ptg token = f[i];
			f_size += token.GetSize( version );

			if ( followRef )
			{
				PtgStructure structure = token as PtgStructure;
				if ( structure != null )
				{
					f_size += structure.GetStructureSize();
				}
			}
		}
		return f_size;
	}

	public override int ComputeSize( ExcelVersion version )
	{
		// 14 is the fixed part: 4 bytes of options, 2 length plus 2 skipped bytes for each
		// formula, and the 2-byte range count.
		return
			  14
			+ Get16BitStringSize( GetClearString( promptTitle ), promptTitleLen )
			+ Get16BitStringSize( GetClearString( errorTitle ), errorTitleLen )
			+ Get16BitStringSize( GetClearString( promptText ), promptTextLen )
			+ Get16BitStringSize( GetClearString( errorText ), errorTextLen )
			+ GetFormulaSize( f1, version, true )
			+ GetFormulaSize( f2, version, true )
			+ len * 8; // cell range addresses
	}

	/// <summary>
	/// Null and empty strings are both replaced by the same DecodeString result before writing or
	/// sizing.
	/// </summary>
	private string GetClearString( string str )
	{
		if ( str == null || str.Length == 0 )
		{
			str = FilePassRecord.DecodeString( String.Empty, 0 );
		}

		return str;
	}

	/// <summary>
	/// A parsed string equal to this DecodeString result is stored as empty.
	/// </summary>
	private string SaveString( string str )
	{
		if ( str == FilePassRecord.DecodeString( String.Empty, 16 ) )
		{
			str = String.Empty;
		}

		return str;
	}

	public object Clone()
	{
		// The formula arrays and range list are rebuilt so that changes to the clone's lists do
		// not reach this record.
		ValidationRecord record = (ValidationRecord)base.Clone();

		record.f1 = ArrayCopier.CloneArray( f1 );
		record.f2 = ArrayCopier.CloneArray( f2 );

		int count = sqref.Count;
		record.sqref = new List<TAddr>(count);

		for ( int i = 0; i < count; i++ )
		{
			record.sqref.Add( sqref[i] );
		}

		return record;
	}

	public override bool Equals( object obj )
	{
		ValidationRecord right;
		bool result;

		right = obj as ValidationRecord;

		if ( right == null )
		{
			return false;
		}

		// Compares the flags, the option-derived fields, the four strings and both formulas; the
		// address list is not part of this comparison.
		result
			= ( right.StringLookup == StringLookup )
				&& ( right.AllowBlank == AllowBlank )
				&& ( right.ShowDropDown == ShowDropDown )
				&& ( right.ShowInputMessage == ShowInputMessage )
				&& ( right.ShowErrorMessage == ShowErrorMessage )
				&& ( right.DataType == DataType )
				&& ( right.ErrorStyle == ErrorStyle )
				&& ( right.Operator == Operator )
				&& ( right.PromptTitle == PromptTitle )
				&& ( right.ErrorTitle == ErrorTitle )
				&& ( right.PromptText == PromptText )
				&& ( right.ErrorText == ErrorText )
				&& ( Ptg.CompareArrays( right.Formula1, Formula1 ) )
				&& ( Ptg.CompareArrays( right.Formula2, Formula2 ) );

		return result;
	}

	public override int GetHashCode2()
	{
		int a = 0;
		int b = 0;
		int c = 0;

		if ( f1 != null )
		{
			a = f1.Length;
		}

		if ( f2 != null )
		{
			b = f2.Length;
		}

		// Addresses builds a new array on each access, so this loop copies the list twice per
		// pass.
		for ( int i = 0; i < Addresses.Length; i++ )
		{
			c += Addresses.GetValue( i ).GetHashCode();
		}

		// XORs every field's hash with the formula lengths, the address count and the summed
		// address hashes.
		int result = StringLookup.GetHashCode() ^ AllowBlank.GetHashCode() ^ ShowDropDown.GetHashCode() ^ ShowInputMessage.GetHashCode() ^ ShowErrorMessage.GetHashCode()
			^ DataType.GetHashCode() ^ ErrorStyle.GetHashCode() ^ Operator.GetHashCode() ^ PromptTitle.GetHashCode() ^ ErrorTitle.GetHashCode() ^ PromptText.GetHashCode()
			^ ErrorText.GetHashCode() ^ a.GetHashCode() ^ b.GetHashCode() ^ AddressCount.GetHashCode() ^ c.GetHashCode();

		return result;
	}
}

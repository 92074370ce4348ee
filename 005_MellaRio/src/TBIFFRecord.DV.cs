/*
 * Reads and writes a data-validation record. Deserialize decodes a 32-bit flag word, four prompt
 * and error strings, two formula token arrays and a list of 8-byte cell ranges from the record
 * buffer, and Serialize writes them back in the same order. Data type, alert style and operator
 * are bit fields inside the flag word. The five boolean flags are kept in their own fields and
 * laid over that word when it is written. The members that add or replace ranges also update the
 * stored range count, which Serialize and GetRecordSize rely on.
 */
using System;
using System.Collections.Generic;

using MellaRio;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

[RecordType(TBIFFRecord.DV)]
[CLSCompliant(false)]
internal partial class DataValidationRecord2 : BiffRecordBase3, System.ICloneable
{
	#region Properties
	/// <summary>
	/// Returns the stored flag word as last read or set through the bit-field properties. The
	/// boolean property setters change only their own fields, so their new values reach this word
	/// only when Serialize writes the record.
	/// </summary>
	public uint RawFlags
	{
		get { return options; }
	}

	public bool ShowErrorAlert
	{
		get { return m_bShowErrorAlert; }
		set { m_bShowErrorAlert = value; }
	}

	public bool IgnoreBlanks
	{
		get { return m_bIgnoreBlanks; }
		set { m_bIgnoreBlanks = value; }
	}

	public bool ShowInputMessage
	{
		get { return m_bShowInputMessage; }
		set { m_bShowInputMessage = value; }
	}

	public bool ShowErrorMessage
	{
		get { return m_bShowErrorMessage; }
		set { m_bShowErrorMessage = value; }
	}

	public bool InCellDropdown
	{
		get { return m_bInCellDropdown; }
		set { m_bInCellDropdown = value; }
	}

	/// <summary>
	/// The data type is the low four bits of the flag word, so flags 0x00000023 give type 3.
	/// </summary>
	public CellDataType DataType
	{
		get
		{
			return (CellDataType)BiffRecordRaw.GetIntBits(options,
				0x0000000F);
		}
		set
		{
			BiffRecordRaw.SetIntBits(ref options, 0x0000000F, (uint)value);
		}
	}

	/// <summary>
	/// Bits 4 to 6 are shifted down for reading and up for writing, so flags 0x00000020 give alert
	/// style 2.
	/// </summary>
	public AlertStyleType AlertStyle
	{
		get
		{
			return (AlertStyleType)(BiffRecordRaw.GetIntBits(options,
				0x00000070) >> 4);
		}
		set
		{
			BiffRecordRaw.SetIntBits(ref options, 0x00000070, (uint)value << 4);
		}
	}

	/// <summary>
	/// Bits 20 to 23 hold the operator, so flags 0x00300000 give operator 3.
	/// </summary>
	public ValidationComparisonOperator Operator
	{
		get
		{
			return (ValidationComparisonOperator)(BiffRecordRaw.GetIntBits(
				options, 0x00F00000) >> 20);
		}
		set
		{
			BiffRecordRaw.SetIntBits(ref options, 0x00F00000, (uint)value << 20);
		}
	}

	public string PromptTitle
	{
		get { return m_strPromptTitle; }
		set { m_strPromptTitle = value; }
	}

	public string ErrorTitle
	{
		get { return m_strErrorTitle; }
		set { m_strErrorTitle = value; }
	}

	public string PromptText
	{
		get { return m_strPromptText; }
		set { m_strPromptText = value; }
	}

	public string ErrorText
	{
		get { return m_strErrorText; }
		set { m_strErrorText = value; }
	}

	/// <summary>
	/// first value in formula
	/// </summary>
	public Ptg[] Formula1
	{
		get { return m_arrFirstValueFormula; }
		set { m_arrFirstValueFormula = value; }
	}

	/// <summary>
	/// second value in formula
	/// </summary>
	public Ptg[] Formula2
	{
		get { return m_arrSecondValue; }
		set { m_arrSecondValue = value; }
	}

	public ushort RangeCount
	{
		get { return m_iAddrCount; }
	}

	/// <summary>
	/// Each get returns a new array copied from the list. A null value empties the list, and the
	/// count is reset from the list; a list of more than 65535 entries wraps in the ushort cast.
	/// </summary>
	public TAddr[] Ranges
	{
		get
		{
			return addrs.ToArray();
		}
		set
		{
			if (value != null)
			{
				addrs.Clear();
				addrs.AddRange( value );
			}
			else
				addrs.Clear();
			m_iAddrCount = (ushort)addrs.Count;
		}
	}

	public override int GetFixedSize
	{
		get { return 12; }
	}
	#endregion

	#region Constructors
	/// <summary>
	/// Starts with IgnoreBlanks, ShowErrorMessage and InCellDropdown on, the other two flags off,
	/// and empty rather than null strings.
	/// </summary>
	public DataValidationRecord2()
	{
		m_bIgnoreBlanks = true;
		m_bShowErrorMessage = true;
		m_bInCellDropdown = true;
		m_strPromptTitle = string.Empty;
		m_strErrorTitle = string.Empty;
		m_strPromptText = string.Empty;
		m_strErrorText = string.Empty;
		addrs = new List<TAddr>();
	}

	public DataValidationRecord2( int arraySize ): base( arraySize )
	{
		m_bIgnoreBlanks = true;
		m_bShowErrorMessage = true;
		m_bInCellDropdown = true;
		m_strPromptTitle = string.Empty;
		m_strErrorTitle = string.Empty;
		m_strPromptText = string.Empty;
		m_strErrorText = string.Empty;

		addrs = new List<TAddr>();
	}
	#endregion

	#region Methods
	/// <summary>
	/// Layout: a 4-byte flag word, four strings from offset 4, then each formula as a 2-byte
	/// length, 2 skipped bytes and its tokens, then a 2-byte range count and 8 bytes per range.
	/// </summary>
	public override void Deserialize()
	{
		// The whole word is kept in options, and the five flags are also copied out as single
		// bits: byte 0 bit 7, byte 1 bits 0 and 1, byte 2 bits 2 and 3.
		options = fbx( 0 );
		m_bShowErrorAlert		= fb( 0, 7 );
		m_bIgnoreBlanks			= fb( 1, 0 );
		m_bShowInputMessage		= fb( 1, 1 );
		m_bShowErrorMessage		= fb( 2, 2 );
		m_bInCellDropdown		= fb( 2, 3 );

		int iPos = 4;
		PromptTitle = GetStringFromNullChar( Record16BitString( ref iPos, out m_iPromtTitleLen ) );
		ErrorTitle = GetStringFromNullChar( Record16BitString( ref iPos, out m_iErrorTitleLen ) );
		PromptText = GetStringFromNullChar( Record16BitString( ref iPos, out m_iPromtTextLen ) );
		ErrorText = GetStringFromNullChar( Record16BitString( ref iPos, out m_iErrorTextLen ) );

		// The position moves 4 bytes past each length, skipping the 2 bytes after it.
		ushort frmLength = fu( iPos ); iPos += 4;
		byte[] frmValueFirst = fbt( iPos, frmLength ); iPos += frmLength;
		ushort frmLength2 = fu( iPos ); iPos += 4;
		byte[] frmValueSecond = fbt( iPos, frmLength2 ); iPos += frmLength2;

		// One provider serves both formulas: Parse gives it the second token buffer before the
		// second read.
		ByteArrayDataProvider provider = new ByteArrayDataProvider( frmValueFirst );
		m_arrFirstValueFormula = FormulaUtil.ReadExpression( provider, frmLength, ExcelVersion.Version97to2003 );
		provider.Parse( frmValueSecond );
		m_arrSecondValue = FormulaUtil.ReadExpression( provider, frmLength2, ExcelVersion.Version97to2003 );

		m_iAddrCount = fu( iPos ); iPos += 2;
		addrs.Clear();
		for (int i = 0; i < m_iAddrCount; i++)
		{
			addrs.Add( fce( iPos ) );
			iPos += 8;
		}

		// The parse must end exactly at the record length. Any bytes left over or missing raise
		// InvalidRecordException.
		if (iPos != m_iLength)
			throw new InvalidRecordException();
	}

	/// <summary>
	/// The buffer is sized by GetStoreSize before any field is written, and fields are written in
	/// the order Deserialize reads them.
	/// </summary>
	public override void Serialize( ExcelVersion iVersion )
	{
		ushort iFormulaLen;
		byte[] arrTempPtgFirst;
		ushort iSecondSectLen;
		byte[] arrTempPtgsec;

		m_iLength = GetStoreSize( iVersion );
		m_data = new byte[m_iLength];

		// The whole flag word is written first, and the five boolean fields are then written over
		// their bits. This order lets the fields win over stale bits in options.
		this._SetAB( 0, this.options );
		this._SetAB( 0, m_bShowErrorAlert, 7 );
		this._SetAB( 1, m_bIgnoreBlanks, 0 );
		this._SetAB( 1, m_bShowInputMessage, 1 );
		this._SetAB( 2, m_bShowErrorMessage, 2 );
		this._SetAB( 2, m_bInCellDropdown, 3 );

		int iPos = 4;
		Rec16bitStr( ref iPos, GetNullChar( m_strPromptTitle ), m_iPromtTitleLen );
		Rec16bitStr( ref iPos, GetNullChar( m_strErrorTitle ), m_iErrorTitleLen );
		Rec16bitStr( ref iPos, GetNullChar( m_strPromptText ), m_iPromtTextLen );
		Rec16bitStr( ref iPos, GetNullChar( m_strErrorText ), m_iErrorTextLen );

		arrTempPtgFirst = FormulaUtil.ConvertExpression( m_arrFirstValueFormula, iVersion );

		// A null token array gives length 0, and then only the length and the two zero bytes are
		// written.
		iFormulaLen = (ushort)( arrTempPtgFirst != null ? arrTempPtgFirst.Length : 0 );
		this._SetAB( iPos, iFormulaLen );
		iPos += 2;
		this._SetAB( iPos, (ushort)0 );
		iPos += 2;
		if (iFormulaLen > 0)
		{
			this._SetAB( iPos, arrTempPtgFirst, 0, iFormulaLen );
			iPos += iFormulaLen;
		}

		arrTempPtgsec = FormulaUtil.ConvertExpression(
			m_arrSecondValue, iVersion );

		iSecondSectLen = (ushort)( arrTempPtgsec != null ? arrTempPtgsec.Length : 0 );
		this._SetAB( iPos, iSecondSectLen );
		iPos += 2;
		this._SetAB( iPos, (ushort)0 );
		iPos += 2;
		if (iSecondSectLen > 0)
		{
			this._SetAB( iPos, arrTempPtgsec, 0, iSecondSectLen );
			iPos += iSecondSectLen;
		}

		// Uses m_iAddrCount, not addrs.Count, so the count must match the list or indexing fails.
		this._SetAB( iPos, m_iAddrCount );
		iPos += 2;
		for (int i = 0; i < m_iAddrCount; i++ )
		{
			this._SetAB( iPos, addrs[i] );
			iPos += 8;
		}
	}

	/// <summary>
	/// Adds one range. The count is incremented here instead of being reset from the list as the
	/// other add methods do.
	/// </summary>
	public void AddCellRange( TAddr range )
	{
		addrs.Add( range );
		m_iAddrCount++;
	}

	public void AddCellRanges( TAddr[] range )
	{
		addrs.AddRange( range );
		m_iAddrCount = (ushort)addrs.Count;
	}

	public void AddCellRanges( ICollection<TAddr> range )
	{
		addrs.AddRange( range );
		m_iAddrCount = (ushort)addrs.Count;
	}

	/// <summary>
	/// Sums the byte size of each token for the given version. When bDv is set, tokens that are
	/// FormulaExtraData also add their extra data size. A null or empty array gives 0.
	/// </summary>
	public static int GetPtgArraySize( Ptg[] formula,
		ExcelVersion iVersion, bool bDv )
	{
		int iLength = 0;

		if (formula == null)
			return 0;

		int iLen = formula.Length;

		if (iLen == 0)
			return 0;

		for (int i = 0; i < iLen; i++)
		{
			Ptg ptg = formula[i];
			iLength += ptg.GetSize( iVersion );

			if (bDv)
			{
				FormulaExtraData extraData = (object)ptg as FormulaExtraData;
				if (extraData != null)
					iLength += extraData.GetExtraDataSize();
			}
		}

		return iLength;
	}

	/// <summary>
	/// The 14 fixed bytes are 4 for the flag word, 4 for each formula header and 2 for the range
	/// count. For example, a record with two ranges and no formulas takes 14 bytes plus its strings
	/// plus 16.
	/// </summary>
	public override int GetRecordSize( ExcelVersion iVersion )
	{
		return 14 + Get16BitStringSize( GetNullChar( m_strPromptTitle ), m_iPromtTitleLen ) +
			Get16BitStringSize( GetNullChar( m_strPromptText ), m_iPromtTextLen ) +
			Get16BitStringSize( GetNullChar( m_strErrorTitle ), m_iErrorTitleLen ) +
			Get16BitStringSize( GetNullChar( m_strErrorText ), m_iErrorTextLen ) +
			GetPtgArraySize( m_arrFirstValueFormula, iVersion, true ) +
			GetPtgArraySize( m_arrSecondValue, iVersion, true ) + 8 * m_iAddrCount;
	}

	/// <summary>
	/// Return a valid string, so we cant set null into the string
	/// </summary>
	private string GetNullChar( string strValue )
	{
		// A null or empty string is replaced by the value from RecordTableEnumerator.b before it
		// is sized or written.
		if (strValue == null || strValue.Length == 0)
			strValue = RecordTableEnumerator.b( "", 0 );

		return strValue;
	}

	private string GetStringFromNullChar( string strValue )
	{
		// A string read from the record that equals the value from RecordTableEnumerator.b with
		// argument 4 becomes empty.
		if (strValue == RecordTableEnumerator.b( "", 4 ))
			strValue = string.Empty;

		return strValue;
	}

	/// <summary>
	/// After the base copy, the clone gets its formula arrays from ArrayCopier.ClonePtgs and a list
	/// of ranges of its own. Adding ranges to one record then does not change the other.
	/// </summary>
	public object Clone()
	{
		int cPtgs;
		DataValidationRecord2 dvrec = (DataValidationRecord2)base.Clone();
		dvrec.m_arrFirstValueFormula = ArrayCopier.ClonePtgs( m_arrFirstValueFormula );
		dvrec.m_arrSecondValue = ArrayCopier.ClonePtgs( m_arrSecondValue );
		cPtgs = addrs.Count;
		dvrec.addrs = new List<TAddr>( cPtgs );
		for (int i = 0; i < cPtgs; ++i) 
		{
			dvrec.addrs.Add( addrs[i] );
		}
		return dvrec;
	}

	/// <summary>
	/// Compares the five flags, the three bit fields, the four strings and both formulas through
	/// Ptg.CompareArrays. Ranges are not part of the comparison.
	/// </summary>
	public override bool Equals( object obj )
	{
		DataValidationRecord2 record = obj as DataValidationRecord2;

		bool canCompare =
				record != null &&
				record.ShowErrorAlert == this.ShowErrorAlert &&
				record.IgnoreBlanks == this.IgnoreBlanks &&
				record.ShowInputMessage == this.ShowInputMessage &&
				record.ShowErrorMessage == this.ShowErrorMessage &&
				record.InCellDropdown == this.InCellDropdown &&
				record.DataType == this.DataType &&
				record.AlertStyle == this.AlertStyle &&
				record.Operator == this.Operator &&
				record.PromptTitle == this.PromptTitle &&
				record.ErrorTitle == this.ErrorTitle &&
				record.PromptText == this.PromptText &&
				record.ErrorText == this.ErrorText &&
				Ptg.CompareArrays( record.Formula1, this.Formula1 ) &&
				Ptg.CompareArrays( record.Formula2, this.Formula2 );

		return canCompare;
	}

	/// <summary>
	/// XORs the flag, field and string hashes with the formula lengths, the range count and the
	/// hash of the range sum.
	/// </summary>
	public override int GetHashCode2()
	{
		int iFirstLength = m_arrFirstValueFormula != null ? m_arrFirstValueFormula.Length : 0;
		int iSecondLength = m_arrSecondValue != null ? m_arrSecondValue.Length : 0;
		int iRangesHash = 0;

		// Range hashes are added, so the order of the ranges does not change the result.
		for (int i = 0; i < Ranges.Length; i++)
		{
			iRangesHash += Ranges.GetValue( i ).GetHashCode();
		}

		int hashCode =
				this.ShowErrorAlert.GetHashCode() ^
				this.IgnoreBlanks.GetHashCode() ^
				this.ShowInputMessage.GetHashCode() ^
				this.ShowErrorMessage.GetHashCode() ^
				this.InCellDropdown.GetHashCode() ^
				this.DataType.GetHashCode() ^
				this.AlertStyle.GetHashCode() ^
				this.Operator.GetHashCode() ^
				this.PromptTitle.GetHashCode() ^
				this.ErrorTitle.GetHashCode() ^
				this.PromptText.GetHashCode() ^
				this.ErrorText.GetHashCode() ^
				iFirstLength.GetHashCode() ^
				iSecondLength.GetHashCode() ^
				this.RangeCount.GetHashCode() ^
				iRangesHash.GetHashCode();

		return hashCode;
	}
	#endregion
}

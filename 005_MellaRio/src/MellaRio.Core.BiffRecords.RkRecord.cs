using System;
using System.Text;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant( false )]
[RecordType( TBIFFRecord.RK )]
internal class RkNumberRecord : BiffRecord, IRkValue, IRecordValue
{
	#region Fields

	private int m_rkValue;
	private bool m_bIsInt;
	private bool m_bRoundFP;

	#endregion Fields

	#region Properties

	public int RKValue
	{
		get { return m_rkValue; }
		set
		{
			m_rkValue = value;
			m_bRoundFP = ( ( value & 0x01 ) != 0 );
			m_bIsInt = ( ( value & 0x02 ) != 0 );
		}
	}

	/// <summary>
	/// checks, if value is an integer
	/// </summary>
	public bool Bit1Set
	{
		get { return m_bIsInt;}
		set {  m_bIsInt = value;}
	}

	/// <summary>
	/// checks, if value is multiplied by 100
	/// </summary>
	public bool Bit0Set
	{
		get {return m_bRoundFP;	}
		set {m_bRoundFP = value; }
	}

	public double Value
	{
		get
		{
			long value = m_rkValue >> 2;
			if ( Bit1Set )
			{
				double intValue = value;
				if ( Bit0Set )
					return intValue / 100d;
				return intValue;
			}

			double realValue = DoubleBitConverter.LongBitsToDouble( value << 34 );
			if ( Bit0Set )
				return realValue / 100d;
			return realValue;
		}
		set { SetEncodedValue( value ); }
	}

	public override int StoredSize
	{
		get { return 10; }
	}

	public override int Length
	{
		get { return 10; }
	}

	public override int MaxSize
	{
		get { return 10; }
	}

	public double DoubleValue
	{
		get { return this.Value; }
	}

	/// <summary>
	/// Writes integer or double value
	/// </summary>
	public object BoxedValue
	{
		get { return Value; }
		set { Value = (double)value; }
	}

	#endregion Properties

	#region Constructors

	public RkNumberRecord()
	{
	}

	#endregion Constructors

	#region Methods

	#region VariableStructureRecordBase member overrides

	protected override void ReadData( DataProvider iterator, int offset, ExcelVersion version )
	{
		RKValue = iterator.ReadInt32( offset );
		Bit1Set = iterator.ReadBit( offset, 1 );
		Bit0Set = iterator.ReadBit( offset, 0 );
	}

	protected override void WriteData( DataProvider iterator, int offset, ExcelVersion version )
	{
		iterator.WriteInt32( offset, RKValue );
		iterator.WriteBit( offset, Bit1Set, 1 );
		iterator.WriteBit( offset, Bit0Set, 0 );
	}

	public override int GetSizeForVersion( ExcelVersion version )
	{
		int retValue = 10;
		if ( version != ExcelVersion.Version97to2003 )
		{
			retValue += 4;
		}
		return retValue;
	}

	/// <summary>
	/// Parses the sting with int or double value and sets it to RkValue property
	/// </summary>
	public void SetFromString( string val )
	{
		double intval;

		if ( double.TryParse( val, System.Globalization.NumberStyles.Any, null, out intval ) )
			SetEncodedValue( intval );

	}
	#endregion VariableStructureRecordBase member overrides

	/// <summary>
	/// Writes integer
	/// </summary>
	public void SetEncodedValue( double val )
	{
		this.RKValue = EncodeRk( val );
		this.Bit0Set = ( ( this.RKValue & 0x01 ) != 0 );
		this.Bit1Set = ( ( this.RKValue & 0x02 ) != 0 );
	}

	public void LoadRawValue( int rk )
	{
		RKValue = rk;
	}

	public void ReadFrom( MulRkBlock.RkCell cell )
	{
		m_usExtendedFormat = cell.Xf;
		m_rkValue = cell.Rk;
		m_bIsInt = ( m_rkValue & 0x02 ) == 0x02;
		m_bRoundFP = ( m_rkValue & 0x01 ) == 0x01;
	}

	public MulRkBlock.RkCell ToFlagsState()
	{
		if ( m_bRoundFP )
			m_rkValue |= 0x01;

		if ( m_bIsInt )
			m_rkValue |= 0x02;

		return new MulRkBlock.RkCell( m_usExtendedFormat, m_rkValue );
	}

	/// <summary>
	/// Converts string representation of RK number in number representation RK
	/// </summary>
	public static int ParseRkInt( string val )
	{
		double value;

		if ( val == null )
			throw new ArgumentNullException( "val" );

		if ( double.TryParse( val, System.Globalization.NumberStyles.Any, null,
			out value ) )
		{
			return EncodeRk( value );
		}

		return int.MaxValue;
	}

	/// <summary>
	/// Converts real number to RK
	/// </summary>
	public static int EncodeRk( double val )
	{
		if ( val > 5.36870912E8 || val < -5.36870912E8 )
			return int.MaxValue;

		int rk = 0;
		bool bNotEncoded = true;

		long iRes = DoubleBitConverter.DoubleToLongBits( val );
		if ( ( iRes & 0x3FFFFFFFFL ) == 0 )
		{
			rk = GetFirstBytes( iRes, false );
			bNotEncoded = false;
		}

		if ( bNotEncoded )
		{
			int intVal = (int)Math.Round( val, 0 );
			if ( val - intVal == 0 && intVal > 0 && intVal <= 0x3FFFFFFF )
			{
				rk = ( intVal << 2 ) | 0x02;
				bNotEncoded = false;
			}
		}

		if ( bNotEncoded )
		{
			val *= 100;
			iRes = DoubleBitConverter.DoubleToLongBits( val );
			if ( ( iRes & 0x3FFFFFFFFL ) == 0 )
			{
				rk = GetFirstBytes( iRes, true );
				bNotEncoded = false;
			}
		}

		if ( bNotEncoded )
		{
			int intVal = (int)Math.Round( val, 0 );
			if ( val - intVal == 0 && intVal > 0 && intVal <= 0x3FFFFFFF )
			{
				rk = ( intVal << 2 ) | 0x03;
			}
		}

		if ( bNotEncoded )
			return int.MaxValue;

		return rk;
	}

	public static double DecodeRkValue( int rk )
	{
		bool bIsRound = ( ( rk & 0x01 ) != 0 );
		bool bIsInt = ( ( rk & 0x02 ) != 0 );
		long value = rk >> 2;

		double ret;
		if ( bIsInt )
		{
			ret = value;
		}
		else
		{
			ret = DoubleBitConverter.LongBitsToDouble( value << 34 );
		}

		if ( bIsRound )
		{
			ret /= 100;
		}

		return ret;
	}

	/// <summary>
	/// Get first 4 bytes
	/// </summary>
	private static int GetFirstBytes( long value, bool bIsRound )
	{
		int firstPart = (int)( value >> 32 );
		if ( bIsRound )
			firstPart |= 0x01;
		return firstPart;
	}

	#region Methods

	#region CvtRkToDouble

	/// <summary>
	/// Convert an RK value to an 8-byte floating point value.
	/// </summary>
	/// 
	/// <param name="rk"> RK value to convert. </param>
	/// 
	/// <returns>
	/// Returns a <see langword="double" /> value that represents the
	/// specified RK value.
	/// </returns>
	public static double DecodeRkNumber( int rk )
	{
		double num;

		if ( ( rk & 0x02 ) > 0 )
			// this is an integer
			num = rk >> 2;
		else if ( UnitConverter.CanUseUnsafeCode() )
			num = GetDoubleFromIntUnsafe( rk );
		else
			num = GetDoubleFromInt( rk );

		// divide by 100 if needed
		if ( ( rk & 0x01 ) > 0 )
			num /= 100.0d;

		return num;
	}

	#endregion CvtRkToDouble

	/// <summary>
	/// This method creates a double precision floating point number from an given integer.
	/// </summary>
	private static unsafe double GetDoubleFromIntUnsafe( int intVal )
	{
		double retValue = 0;
		int* ptr = (int*)&retValue;

		*( ptr + 1 ) = (int)( intVal & 0xFFFFFFFC );
		*ptr = 0;

		return retValue;
	}

	/// <summary>
	/// This method creates a double precision floating point number from an given integer.
	/// </summary>
	private static double GetDoubleFromInt( int intVal )
	{
		byte[] doubleData = new byte[8];
		byte[] bytes = BitConverter.GetBytes( intVal & 0xFFFFFFFCU );

		System.Buffer.BlockCopy( bytes, 0, doubleData, 4, 4 );
		return BitConverter.ToDouble( doubleData, 0 );
	}

	public static int ReadRkInt( DataProvider provider, int offset, ExcelVersion version )
	{
		offset += 10;
		if ( version != ExcelVersion.Version97to2003 )
		{
			offset += 4;
		}
		return provider.ReadInt32( offset );
	}

	#endregion Methods
	#endregion Methods
}

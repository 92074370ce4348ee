/*
 * Holds one cell number in RK form, a 32-bit value whose bit 0 means "divide by 100", whose bit 1
 * means "integer", and whose upper 30 bits are either a signed integer or the top 30 bits of a
 * double. The raw int and two cached flag fields are kept in step by SetRawValue, LoadRawValue,
 * EncodeValue, LoadFromEntry and ParseFields. EncodeNumber tries three encodings in turn (exact
 * double, positive integer, hundredfold double) and returns int.MaxValue when none fits.
 */
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// Represents a cell record that holds a number in RK encoding.
/// </summary>
[RecordType(TBIFFRecord.RK)]
[CLSCompliant(false)]
internal partial class RkValueRecord : BiffRecordBase, IValueRecord, INumericValue
{
	#region Constructors

	public RkValueRecord()
		:base()
	{
	}

	#endregion	//Constructors

	#region Properties

	public int GetRawValue()
	{
		return m_iRK_number;
	}

	public void SetRawValue(int value)
	{
		m_iRK_number = value;
		// For example, raw 0x1E sets the integer flag, clears the scale flag and decodes to 0x1E
		// >> 2 = 7.
		m_bMul100 = (value & 0x1) != 0;
		m_bIsInt = (value & 0x2) != 0;
	}

	/// <summary>
	/// Decodes the RK number as a double number
	/// </summary>
	public double DecodeValue()
	{
		// The arithmetic shift keeps the sign for integers; for doubles the 30 bits move to bits
		// 34–63, so raw 0x3FF00000 becomes 0x3FF0000000000000, which is 1.0.
		long lValue = m_iRK_number >> 2;
		double dValue;

		if (HasIntegerFlag())
			dValue = lValue;
		else
			dValue = DoubleBitConverter.BitsToDouble(lValue << 34);

		return HasScaleFlag() ? dValue / 100 : dValue;
	}

	public double GetValue()
	{
		return DecodeValue();
	}

	public void SetValue(double value)
	{
		EncodeValue(value);
	}

	public object GetValueAsObject()
	{
		return DecodeValue();
	}

	public void SetValueAsObject(object value)
	{
		// Unboxing with a cast throws InvalidCastException for any boxed type other than double,
		// such as an int.
		SetValue((double)value);
	}

	public bool HasIntegerFlag()
	{
		return m_bIsInt;
	}

	/// <summary>
	/// Only the cached flag changes, not m_iRK_number, yet DecodeValue reads the cached flag, so
	/// this alters how the stored bits are read.
	/// </summary>
	public void SetIntegerFlag(bool value)
	{
		m_bIsInt = value;
	}

	public bool HasScaleFlag()
	{
		return m_bMul100;
	}

	public void SetScaleFlag(bool value)
	{
		m_bMul100 = value;
	}

	public override int GetRecordSize()
	{
		return 10;
	}

	public override int GetMaximumSize()
	{
		return 10;
	}

	public override int GetMinimumSize()
	{
		return 10;
	}

	#endregion //Properties

	#region Fields

	#region Private Fields
	//<summary>
	//Contains the RK number
	//</summary>
	private int m_iRK_number;
	private bool m_bMul100;
	private bool m_bIsInt;
	#endregion

	#endregion //Fields

	#region Methods

	#region Private Methods

	/// <summary>
	/// The caller has already checked that the low 34 bits are zero, so the top 32 bits have bit 1
	/// clear and are marked as a double.
	/// </summary>
	private static int ConvertIntToVariant(long value, bool bMulBy100)
	{
		int result = (int)(value >> 32);

		if (bMulBy100)
			result |= 0x1;

		return result;
	}

	private static unsafe double DecodeRkUnsafe(int value)
	{
		double result = 0;

		//Copy value as the upper half of the double. Only first 30 bits are used
		int* pValue = (int*)&result;
		*(pValue + 1) = (int)(value & 0xFFFFFFFC);

		*pValue = 0;

		return result;
	}

	private static double DecodeRkSafe(int value)
	{
		byte[] temp = new byte[8];
		// The first four bytes of a little-endian long are its low 32 bits; copying them to offset
		// 4 makes them the double's high half.
		byte[] buffer = BitConverter.GetBytes((long)(value & 0xFFFFFFFC));
		Buffer.BlockCopy(buffer, 0, temp, 4, 4);

		return BitConverter.ToDouble(temp, 0);
	}

	#endregion //Private Methods

	#region Protected Methods

	protected override void ParseFields(DataProvider provider, int iOffset, ExcelVersion version)
	{
		m_iRK_number = provider.ReadInt32(iOffset);
		m_bIsInt = provider.ReadBit(iOffset, 1);
		m_bMul100 = provider.ReadBit(iOffset, 0);
	}

	protected override void WriteFields(DataProvider provider, int iOffset, ExcelVersion version)
	{
		// Rewriting the flag bits after the int carries any SetIntegerFlag or SetScaleFlag change
		// into the output.
		provider.WriteInt32(iOffset, m_iRK_number);

		provider.WriteBit(iOffset, m_bIsInt, 1);
		provider.WriteBit(iOffset, m_bMul100, 0);
	}
	#endregion //Protected Methods

	#region Public Methods

	public override int GetStoreSize(ExcelVersion version)
	{
		int dataLength = 10;
		// Versions other than 97–2003 take 4 more bytes, 14 in all, matching the offset in
		// ReadRkInt.
		if (version != ExcelVersion.Version97to2003)
			dataLength += 4;
		return dataLength;
	}

	public void ParseValue(string value)
	{
		double result = 0;

		// Text that does not parse leaves the record unchanged; a null provider means the current
		// culture is used.
		if (!double.TryParse(value, 
			System.Globalization.NumberStyles.Any, 
			null, 
			out result))
			return;

		EncodeValue(result);
	}

	public void EncodeValue(double value)
	{
		m_iRK_number = EncodeNumber(value);

		// An unencodable value stores int.MaxValue, whose low bits 11 set both flags.
		m_bMul100 = (m_iRK_number & 0x1) != 0;
		m_bIsInt = (m_iRK_number & 0x2) != 0;
	}

	public void LoadRawValue(int value)
	{
		m_iRK_number = value;
		m_bMul100 = (m_iRK_number & 0x1) != 0;
		m_bIsInt = (m_iRK_number & 0x2) != 0;
	}

	public void LoadFromEntry(MulRkRecord.MulRkEntry entry)
	{
		jch = entry.ColumnIndex;
		m_iRK_number = entry.RkValue;
		m_bIsInt = (m_iRK_number & 0x2) == 0x2;
		m_bMul100 = (m_iRK_number & 0x1) == 0x1;
	}

	public MulRkRecord.MulRkEntry ToPayload()
	{
		// The OR operations can set flags in m_iRK_number but never clear them, and the field
		// itself is modified.
		if (m_bMul100)
			m_iRK_number |= 0x1;

		if (m_bIsInt)
			m_iRK_number |= 0x2;

		return new MulRkRecord.MulRkEntry(jch, m_iRK_number);
	}

	public static int EncodeNumber(string value)
	{
		double result = 0;
		if ( value == null )
			throw new ArgumentNullException("value");

		if ( !double.TryParse(value,
			System.Globalization.NumberStyles.Any,
			null,
			out result) )
				return int.MaxValue;

		return EncodeNumber(result);
	}

	public static int EncodeNumber(double value)
	{
		// The limits are ±2^29 = 536870912.
		if (value > 5.36870912e+08)
			return int.MaxValue;

		if (value < -5.36870912e+08)
			return int.MaxValue;

		int result = 0;
		bool notEncoded = true;

		long bits = DoubleBitConverter.DoubleToBits(value);
		// The low 34 bits are zero when the double fits in its top 30 bits, as for 1.0 (bits
		// 0x3FF0000000000000, giving RK 0x3FF00000).
		if ((bits & 0x3FFFFFFFFL) == 0)
		{
			result = ConvertIntToVariant(bits, false);
			notEncoded = false;
		}

		if (notEncoded)
		{
			int intVal = (int)Math.Round(value, 0);
			// This catches integers a 30-bit double cannot hold: 123456789 gives (123456789 << 2)
			// | 2 = 493827158. Zero and negatives are skipped here.
			if (value - intVal == 0 && intVal > 0 && intVal <= 0x3FFFFFFF)
			{
				result = intVal << 2;
				result |= 0x2;
				notEncoded = false;
			}
		}

		if (notEncoded)
		{
			// A hundredfold result is stored as a double with only bit 0 set, never as a scaled
			// integer.
			value *= 100.0;
			bits = DoubleBitConverter.DoubleToBits(value);
			if ((bits & 0x3FFFFFFFFL) == 0)
			{
				result = ConvertIntToVariant(bits, true);
				notEncoded = false;
			}
		}

		if (notEncoded)
			return int.MaxValue;

		return result;
	}

	//<summary>
	//Decodes RK to double
	//</summary>
	//<param name="iValue">RK number to decode</param>
	//<returns>Decoded numeric value</returns>
	public static double DecodeRkValue(int iValue)
	{
		bool bMul100 = (iValue & 0x1) != 0;
		bool bIsInt = (iValue & 0x2) != 0;
		long lValue = iValue >> 2;
		double dResult;

		if (bIsInt)
			dResult = lValue;
		else
			dResult = DoubleBitConverter.BitsToDouble(lValue << 34);

		return bMul100 ? dResult / 100 : dResult;
	}

	//<summary>
	//Decodes RK to double
	//</summary>
	//<param name="value">RK number to decode</param>
	//<returns>Decoded numeric value</returns>
	public static double DecodeFromRk(int value)
	{
		double result;

		// This gives the same result as DecodeRkValue, but the double case goes through
		// DecodeRkUnsafe or DecodeRkSafe as UnitConverter.vbm() chooses.
		if ((value & 0x2) > 0)
		{
			// The arithmetic shift keeps the sign: raw -2 (0xFFFFFFFE) decodes to -1.
			result = value >> 2;
		}
		else
		{
			double decoded;
			if (UnitConverter.vbm())
				decoded = DecodeRkUnsafe(value);
			else
				decoded = DecodeRkSafe(value);
			result = decoded;
		}

		if ((value & 0x1) > 0)
			result /= 100.0;

		return result;
	}

	public static int ReadRkInt(DataProvider provider, int iOffset, ExcelVersion version)
	{
		if (version != ExcelVersion.Version97to2003)
		{
			iOffset += 4;
		}

		// The value is read 10 bytes in, plus 4 for non-97–2003 versions, matching GetStoreSize.
		return provider.ReadInt32(iOffset + 10);
	}

	#endregion //Public Methods

	#endregion //Methods
}

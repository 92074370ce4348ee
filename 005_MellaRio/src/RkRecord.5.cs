/*
 * Holds one cell number as a packed 32-bit RK integer and converts it to and from a double. Bit 0
 * (IsInt) divides the decoded value by 100 and bit 1 (IsScaled) marks the upper 30 bits as a plain
 * signed integer; without bit 1, those bits are placed as the top bits of a 64-bit pattern. Data,
 * SetRkNumber and SetXfValues derive both flags from the packed integer, while the IsInt and
 * IsScaled setters change only the flag. Value and the static decoders read the flags, so either
 * setter changes how the stored bits decode.
 */
using System;
using System.Globalization;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
[BiffRecord(TBIFFRecord.RK)]
internal partial class RkRecord : BiffValueRecord, INumericValue, IRecordValue
{
	private const int RkIntMask = 1;
	private const int RkScaledMask = 2;
	private const int RkRecordSize = 10;
	/// <summary>
	/// Low 34 bits: when these are zero, the top 32 bits of the pattern hold the whole value and
	/// bits 32 and 33, which become the flags, are clear.
	/// </summary>
	private const long RkMantissaMask = 0x3FFFFFFFFL;

	#region Properties

	public int Data
	{
		get 
		{
			return m_iData;
		}
		set
		{
			m_iData = value;
			m_bIsInt = ((m_iData & RkIntMask) != 0);
			m_bIsScaled = ((m_iData & RkScaledMask) != 0);
		}
	}

	public double Value
	{
		get
		{
			double dValue;
			long iValue;

			// The int shift keeps the sign before widening, so a negative scaled integer decodes
			// as negative.
			iValue = this.m_iData >> 2;
			if (!IsScaled)
			{
				// Shifting left by 34 puts the 30 payload bits back at bits 34 to 63 with the low
				// bits zero.
				dValue = (double)NumericConverter.ConvertBits(iValue << 34);
			}
			else
			{
				dValue = iValue;
			}

			if (IsInt)
			{
				return dValue / 100;
			}

			return dValue;
		}
		set
		{
			ParseDouble(value);
		}
	}

	public override int MinimumRecordSize
	{
		get
		{
			return RkRecordSize;
		}
	}

	public override int DataLength
	{
		get
		{
			return RkRecordSize;
		}
	}

	public override int MaximumRecordSize
	{
		get
		{
			return RkRecordSize;
		}
	}

	public bool IsScaled
	{
		get
		{
			return m_bIsScaled;
		}
		set
		{
			m_bIsScaled = value;
		}
	}

	public bool IsInt
	{
		get
		{
			return m_bIsInt;
		}
		set
		{
			m_bIsInt = value;
		}
	}

	public double NumericValue
	{
		get
		{
			return Value;
		}
	}

	public object ObjectValue
	{
		get
		{
			return Value;
		}
		set
		{
			Value = (double)value;
		}
	}

	#endregion

	#region Constructor

	public RkRecord()
	{
	}

	#endregion

	#region Protected Methods

	protected override void ReadRecord(DataProvider data, int iOffset, ExcelVersion iVersion)
	{
		m_iData = data.ReadInt32(iOffset);
		// The flags are read from bits 1 and 0 at the same offset as the packed integer, so they
		// match its low bits.
		m_bIsScaled = data.ReadBit(iOffset, 1);
		m_bIsInt = data.ReadBit(iOffset, 0);
	}

	protected override void ReWriteRecord(DataProvider data, int iOffset, ExcelVersion iVersion)
	{
		data.WriteInt32(iOffset, m_iData);
		// Writing the flag bits after the integer lets the boolean setters take effect in the
		// output even if m_iData still holds older bits.
		data.WriteBit(iOffset, m_bIsScaled, 1);
		data.WriteBit(iOffset, m_bIsInt, 0);
	}

	#endregion

	#region Methods

	public override int GetStoreSize(ExcelVersion version)
	{
		int baseSize = RkRecordSize;
		// Every other version stores 4 more bytes, and ReadRkNumber skips the same 4 bytes.
		if (version != ExcelVersion.Version97to2003)
		{
			baseSize += 4;
		}
		return baseSize;
	}

	public void SetValue(string value)
	{
		double result;
		// A string that does not parse leaves the record unchanged; a null provider parses with
		// the current culture.
		if(double.TryParse(value, NumberStyles.Any, null, out result))
		{
			ParseDouble(result);
		}
	}

	public void ParseDouble(double dValue)
	{
		int iValue = 0;
		iValue = ConvertDoubleToInt(dValue);
		// When no encoding fits, int.MaxValue is stored, and its set low bits turn on both flags.
		m_iData = iValue;
		m_bIsInt = (m_iData & RkIntMask) != 0;
		m_bIsScaled = !((m_iData & RkScaledMask) == 0);
	}

	public void SetRkNumber(int iRkNumber)
	{
		m_iData = iRkNumber;
		m_bIsInt = (m_iData & RkIntMask) != 0;
		m_bIsScaled = (m_iData & RkScaledMask) != 0;
	}

	public void SetXfValues(XfRecordData.XfValues values)
	{
		m_iXFIndex = values.XfIndex;
		m_iData = values.RkNumber;
		m_bIsScaled = (m_iData & RkScaledMask) == RkScaledMask;
		m_bIsInt = (m_iData & RkIntMask) == RkIntMask;
	}

	public XfRecordData.XfValues GetXfValues()
	{
		// This only sets bits in m_iData, and it changes the field itself before the packed value
		// is returned.
		if (m_bIsInt)
		{
			m_iData |= RkIntMask;
		}
		if (m_bIsScaled)
		{
			m_iData |= RkScaledMask;
		}
		return new XfRecordData.XfValues(m_iXFIndex, m_iData);
	}

	public static int ConvertStringToInt(string value)
	{
		if (value == null)
		{
			throw new ArgumentNullException("");
		}

		double dValue;
		if (double.TryParse(value, NumberStyles.Any, null, out dValue))
		{
			return ConvertDoubleToInt(dValue);
		}
		// int.MaxValue is the result both for text that does not parse and for a number that
		// cannot be encoded.
		return int.MaxValue;
	}

	public static int ConvertDoubleToInt(double dValue)
	{
		// The limit is 2^29, the size a signed 30-bit integer payload can reach.
		if (dValue > 536870912 || dValue < -536870912)
		{
			return int.MaxValue;
		}

		long lBits = NumericConverter.ConvertBits(dValue);
		if ((lBits & RkMantissaMask) == 0)
		{
			return GetRkNumber(lBits, false);
		}

		int iRounded = (int)Math.Round(dValue, 0);
		// For example, a whole number 7 reaching this step gives (7 << 2) | 2 = 30, and decoding
		// 30 shifts back to 7 with no division.
		if (dValue - iRounded == 0 && iRounded > 0 && iRounded <= 0x3FFFFFFF)
		{
			return (iRounded << 2) | RkScaledMask;
		}

		// Multiplying by 100 tries the encoding with bit 0 set, which the decoder undoes by
		// dividing by 100.
		dValue *= 100;
		lBits = NumericConverter.ConvertBits(dValue);
		if ((lBits & RkMantissaMask) == 0)
		{
			return GetRkNumber(lBits, true);
		}

		return int.MaxValue;
	}

	public static double DecodeRkNumber(int iRkNumber)
	{
		bool bIsInt = (iRkNumber & RkIntMask) != 0;
		bool bIsScaled = (iRkNumber & RkScaledMask) != 0;
		long iValue = iRkNumber >> 2;
		double dValue;

		if (!bIsScaled)
		{
			dValue = (double)NumericConverter.ConvertBits(iValue << 34);
		}
		else
		{
			dValue = iValue;
		}

		if (bIsInt)
		{
			return dValue / 100;
		}
		return dValue;
	}

	private static int GetRkNumber(long lBits, bool bIsInt)
	{
		int iResult = (int)(lBits >> 32);
		if (bIsInt)
		{
			iResult |= RkIntMask;
		}
		return iResult;
	}

	public static double GetDoubleValue(int iRkNumber)
	{
		double dValue;
		// With bit 1 set, the shift alone gives the value; otherwise the bits go into the high 32
		// bits of a double whose low word is zero.
		if ((iRkNumber & RkScaledMask) > 0)
		{
			dValue = iRkNumber >> 2;
		}
		else if (FeatureFlags.IsUnsafeCodeEnabled())
		{
			dValue = GetDoubleUnsafe(iRkNumber);
		}
		else
		{
			dValue = GetDoubleSafe(iRkNumber);
		}

		if ((iRkNumber & RkIntMask) > 0)
		{
			dValue /= 100;
		}
		return dValue;
	}

	private static unsafe double GetDoubleUnsafe(int iRkNumber)
	{
		double dResult = 0;
		int* pValue = (int*)(&dResult);
		// Masking with 0xFFFFFFFC clears both flag bits before they become part of the double.
		pValue[1] = (int)(iRkNumber & 0xFFFFFFFCL);
		pValue[0] = 0;
		return dResult;
	}

	private static double GetDoubleSafe(int iRkNumber)
	{
		byte[] arrDouble = new byte[8];
		byte[] arrBits = BitConverter.GetBytes(iRkNumber & 0xFFFFFFFCL);
		// On a little-endian machine bytes 4 to 7 form the high word, which matches the pointer
		// version's pValue[1].
		Buffer.BlockCopy(arrBits, 0, arrDouble, 4, 4);
		return BitConverter.ToDouble(arrDouble, 0);
	}

	public static int ReadRkNumber(DataProvider data, int iOffset, ExcelVersion version)
	{
		// This skips a fixed 10 bytes, plus 4 for every version other than Version97to2003,
		// matching GetStoreSize.
		iOffset += 10;
		if (version != ExcelVersion.Version97to2003)
		{
			iOffset += 4;
		}
		return data.ReadInt32(iOffset);
	}

	#endregion
}

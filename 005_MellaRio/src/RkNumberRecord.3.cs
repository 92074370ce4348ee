/*
 * Packs and unpacks the RK cell value, a 32-bit integer with three parts: bit 0 means divide by
 * 100, bit 1 means the upper 30 bits are a signed integer, and otherwise the upper 30 bits are the
 * top 30 bits of an IEEE double. The record keeps the raw int and, in two separate fields, its two
 * flag bits. RawValue, EncodeValue, LoadRawValue and LoadFromBiff refresh the raw int and both
 * flags together. Value and the static DecodeRk and DecodeRkValue rebuild the double. EncodeRk and
 * ParseRk build the int and return int.MaxValue when a number cannot be packed.
 */
using System;
using System.Globalization;

using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliantAttribute(false)]
[TBIFFRecordAttribute(TBIFFRecord.RK)]
internal class RkNumberRecord : BiffValueRecord, IRkValue, IBiffSerializable
{
	/// <summary>
	/// Raw RK int including its flag bits; the two bool fields mirror bits 0 and 1 of it.
	/// </summary>
	private int m_iRkValue;
	private bool m_bIsFloat100;
	private bool m_bIsInt;

	#region Properties

	public int RawValue
	{
		get { return m_iRkValue; }
		set
		{
			m_iRkValue = value;
			m_bIsFloat100 = (value & 0x1) != 0;
			m_bIsInt = (value & 0x2) != 0;
		}
	}

	public double Value
	{
		get
		{
			// The arithmetic shift keeps the sign, and shifting back by 34 moves RK bits 2..31
			// into double bits 34..63 with the flags dropped, e.g. raw 0x3FF80000 reads as 1.5.
			long val = m_iRkValue >> 2;
			double value;

			// The flags come from the fields, so setting IsInteger or IsScaled changes how the
			// same raw int is read without touching it.
			if (!IsInteger)
				value = DoubleBits.Reinterpret(val << 34);
			else
				value = val;

			if (IsScaled)
				return value / 100d;
			else
				return value;
		}
		set
		{
			EncodeValue(value);
		}
	}

	public override int GetDataSize
	{
		get { return 10; }
	}

	public override int GetPayloadSize
	{
		get { return 10; }
	}

	public override int GetRecordSize
	{
		get { return 10; }
	}

	public bool IsInteger
	{
		get { return m_bIsInt; }
		set { m_bIsInt = value; }
	}

	public bool IsScaled
	{
		get { return m_bIsFloat100; }
		set { m_bIsFloat100 = value; }
	}

	public double DoubleValue
	{
		get { return this.Value; }
	}

	public object ObjectValue
	{
		get { return this.Value; }
		set { this.Value = (double)value; }
	}
	#endregion

	public RkNumberRecord()
	{
	}

	#region Methods

	protected override void ReadData(DataProvider provider, int iOffset, ExcelVersion version)
	{
		m_iRkValue = provider.ReadInt32(iOffset);
		m_bIsInt = provider.ReadBit(iOffset, 1);
		m_bIsFloat100 = provider.ReadBit(iOffset, 0);
	}

	protected override void WriteData(DataProvider provider, int iOffset, ExcelVersion version)
	{
		provider.WriteInt32(iOffset, m_iRkValue);
		provider.WriteBit(iOffset, m_bIsInt, 1);
		provider.WriteBit(iOffset, m_bIsFloat100, 0);
	}

	public override int GetSize(ExcelVersion version)
	{
		// Ten bytes, plus four more for any version other than 97-2003; ReadRkInt skips the same
		// amount before reading the RK int.
		int iSize = 10;

		if (version != ExcelVersion.Version97to2003)
			iSize += 4;

		return iSize;
	}

	public void ParseText(string value)
	{
		double numValue;

		if (double.TryParse(value, NumberStyles.Any, null, out numValue))
			EncodeValue(numValue);
	}

	public void EncodeValue(double value)
	{
		m_iRkValue = EncodeRk(value);
		m_bIsFloat100 = (m_iRkValue & 0x1) != 0;
		m_bIsInt = (m_iRkValue & 0x2) != 0;
	}

	public void LoadRawValue(int value)
	{
		m_iRkValue = value;
		m_bIsFloat100 = (m_iRkValue & 0x1) != 0;
		m_bIsInt = (m_iRkValue & 0x2) != 0;
	}

	public void LoadFromBiff(RkFormatter.RkData data)
	{
		m_usExtendedFormat = data.ExtendedFormat;
		m_iRkValue = data.RkValue;
		m_bIsInt = (m_iRkValue & 2) == 2;
		m_bIsFloat100 = (m_iRkValue & 1) == 1;
	}

	public RkFormatter.RkData ToBiff()
	{
		if (m_bIsFloat100)
			m_iRkValue |= 1;

		if (m_bIsInt)
			m_iRkValue |= 2;

		return new RkFormatter.RkData(m_usExtendedFormat, m_iRkValue);
	}

	public static int ParseRk(string value)
	{
		double numberValue;

		if (value == null)
			throw new ArgumentNullException("value");

		if (double.TryParse(value, NumberStyles.Any, null, out numberValue))
		{
			return EncodeRk(numberValue);
		}
		else
		{
			return int.MaxValue;
		}
	}

	public static int EncodeRk(double value)
	{
		int rkValue;
		long longValue;
		int roundedValue;

		// Values beyond plus or minus 536870912 get the int.MaxValue marker before any encoding is
		// tried.
		if (value > 536870912d || value < -536870912d)
			return int.MaxValue;

		longValue = DoubleBits.Reinterpret(value);

		// If the double's low 34 bits are zero, its top 32 bits hold everything, e.g. 1.5 is
		// 0x3FF8000000000000 and encodes as 0x3FF80000 with both flags clear; whole numbers like
		// 5.0 also take this path.
		if ((longValue & 0x3FFFFFFFFL) == 0)
			return ConvertToInt(longValue, false);

		roundedValue = (int)Math.Round(value, 0);

		// Only positive whole numbers whose double needs more mantissa bits reach this branch;
		// they are shifted left 2 and tagged with bit 1, while zero and negatives skip it.
		if (value - roundedValue == 0 && roundedValue > 0 && roundedValue <= 0x3FFFFFFF)
		{
			rkValue = roundedValue << 2;
			rkValue |= 2;

			return rkValue;
		}

		// As a last attempt, a value whose hundredfold double has its low 34 bits zero is stored
		// that way with bit 0 set, so decoding divides by 100.
		value = value * 100;
		longValue = DoubleBits.Reinterpret(value);

		if ((longValue & 0x3FFFFFFFFL) == 0)
			return ConvertToInt(longValue, true);

		return int.MaxValue;
	}

	public static double DecodeRk(int rkValue)
	{
		double value;

		bool isFloat100 = (rkValue & 0x1) != 0;
		bool isIntValue = (rkValue & 0x2) != 0;
		long val = rkValue >> 2;

		if (!isIntValue)
			value = DoubleBits.Reinterpret(val << 34);
		else
			value = val;

		if (isFloat100)
			return value / 100d;
		else
			return value;
	}

	/// <summary>
	/// Returns Int value for excel
	/// </summary>
	private static int ConvertToInt(long longValue, bool isFloat100)
	{
		int iReturn;
		// Keeps the high 32 bits; the caller checked that bits 32 and 33 are zero, so both flag
		// bits start clear.
		iReturn = (int)(longValue >> 32);

		if (isFloat100)
		{
			iReturn |= ((int)0x1);
		}

		return iReturn;
	}

	/// <summary>
	/// converts rk to double;
	/// </summary>
	public static double DecodeRkValue(int iRk)
	{
		double dValue;
		bool isInt = (iRk & 0x2) > 0;

		// The integer form uses an arithmetic shift so negatives keep their sign; the float forms
		// put the flag-cleared RK in the high half of a double whose low half is zero.
		if (isInt)
			dValue = iRk >> 2;
		else if (PlatformInfo.IsUnsafeCodeAllowed())
			dValue = ConvertFloatToDoubleUnsafe(iRk);
		else
			dValue = ConvertFloatToDouble(iRk);

		bool isFloat100 = (iRk & 0x1) > 0;

		if (isFloat100)
			dValue /= 100d;

		return dValue;
	}

	private static unsafe double ConvertFloatToDoubleUnsafe(int iRk)
	{
		double dValue = 0d;
		int* values = (int*)&dValue;
		// Index 1 is the upper 32 bits on a little-endian layout.
		values[0 + 1] = iRk & ~3;
		values[0] = 0;

		return dValue;
	}

	private static double ConvertFloatToDouble(int iRk)
	{
		byte[] fRk = new byte[8];
		// The mask promotes to long, so GetBytes returns eight bytes; the first four, which are
		// the low-order bytes on a little-endian layout, become bytes 4..7 of the double.
		var tmprk = BitConverter.GetBytes(iRk & 0xFFFFFFFCL);
		Buffer.BlockCopy(tmprk, 0, fRk, 4, 4);
		return BitConverter.ToDouble(fRk, 0);
	}

	public static int ReadRkInt(DataProvider provider, int iOffset, ExcelVersion version)
	{
		iOffset += 10;

		if (version != ExcelVersion.Version97to2003)
			iOffset += 4;

		return provider.ReadInt32(iOffset);
	}
	#endregion
}

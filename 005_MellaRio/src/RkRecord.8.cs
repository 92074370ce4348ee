/*
 * Holds one RK number: a 32-bit value whose low two bits are flags, bit 0 meaning divide by 100
 * and bit 1 meaning the upper 30 bits are a signed integer rather than the top 30 bits of an IEEE
 * double. m_Value is the stored form, and m_bInt and m_bMultiply mirror its two low bits.
 * RawValue, SetNumber, SetRawValue and LoadFrom set the value and both flags together, while
 * ReadValue and WriteValue move them to and from the data provider. The static EncodeRk and
 * DecodeRk convert between doubles and this form, and ConvertToDouble decodes the double form
 * either through a pointer or through a byte array.
 */
using System;
using System.Globalization;

using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// <para>Represents a number in compressed format.</para>
/// </summary>
[BiffRecordAttribute(TBIFFRecord.RK)]
[CLSCompliant(false)]
internal class RkRecord : BiffValueRecord, IRkNumber, IBiffRecordPart
{
	#region Private Variables

	/// <summary>
	/// RK value including its two flag bits; int.MaxValue is what the encoders return when a number
	/// has no RK form.
	/// </summary>
	private int m_Value;
	private bool m_bInt = false;
	private bool m_bMultiply = false;

	#endregion
	#region Properties

	public int RawValue
	{
		get
		{
			return m_Value;
		}
		set
		{
			m_Value = value;
			// The flags are taken from the low bits, so IsScaled and IsInteger stay in step with
			// the raw value.
			m_bMultiply = (value & 1) != 0;
			m_bInt = (value & 2) != 0;
		}
	}

	/// <summary>
	/// Value
	/// </summary>
	public double Value
	{
		get
		{
			// The arithmetic shift drops the flag bits and keeps the sign of the 30-bit payload,
			// so 0xFFFFFFFE (integer, not scaled) decodes as -1.
			long lValue = m_Value >> 2;

			if (!IsInteger)
			{
				// Shifting left by 34 puts the 30 payload bits at the top of a 64-bit pattern and
				// drops the sign-extension bits, leaving the low 34 bits of the double zero.
				double dValue = (double)DoubleBits.Convert(lValue << 34);
				return IsScaled ? dValue / 100d : dValue;
			}

			double dIntValue = lValue;
			return IsScaled ? dIntValue / 100d : dIntValue;
		}
		set
		{
			SetNumber(value);
		}
	}

	public override int RecordSize
	{
		get
		{
			return 10;
		}
	}

	public override int MinRecordSize
	{
		get
		{
			return 10;
		}
	}

	public override int DataLength
	{
		get
		{
			return 10;
		}
	}

	public bool IsInteger
	{
		get
		{
			return m_bInt;
		}
		set
		{
			m_bInt = value;
		}
	}

	public bool IsScaled
	{
		get
		{
			return m_bMultiply;
		}
		set
		{
			m_bMultiply = value;
		}
	}

	/// <summary>
	/// Value
	/// </summary>
	public double DoubleValue
	{
		get
		{
			return Value;
		}
	}

	public object BoxedValue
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

	public RkRecord()
	{
	}

	#region Methods

	/// <summary>
	/// The flags are read from bits 1 and 0 of the same 32-bit value, so they match m_Value's low
	/// bits.
	/// </summary>
	protected override void ReadValue(DataProvider provider, int iOffset, ExcelVersion version)
	{
		m_Value = provider.ReadInt32(iOffset);
		m_bInt = provider.ReadBit(iOffset, 1);
		m_bMultiply = provider.ReadBit(iOffset, 0);
	}

	protected override void WriteValue(DataProvider provider, int iOffset, ExcelVersion version)
	{
		provider.WriteInt32(iOffset, m_Value);
		provider.WriteBit(iOffset, m_bInt, 1);
		provider.WriteBit(iOffset, m_bMultiply, 0);
	}

	public override int GetStorageSize(ExcelVersion version)
	{
		int iSize = 10;

		if (version != ExcelVersion.Version97to2003)
			iSize += 4;

		return iSize;
	}

	public void SetFromString(string value)
	{
		double d;

		if (double.TryParse(value, NumberStyles.Any, null, out d))
			SetNumber(d);
	}

	public void SetNumber(double value)
	{
		// The flags come from the encoded result, so they always match m_Value.
		m_Value = EncodeRk(value);
		m_bMultiply = (m_Value & 1) != 0;
		m_bInt = (m_Value & 2) != 0;
	}

	public void SetRawValue(int value)
	{
		m_Value = value;
		m_bMultiply = (m_Value & 1) != 0;
		m_bInt = (m_Value & 2) != 0;
	}

	public void LoadFrom(RkHelpers.RkPayload payload)
	{
		// m_usExtendedFormat is an inherited field, and the payload carries it together with the
		// RK value.
		m_usExtendedFormat = payload.GetExtendedFormat();
		m_Value = payload.GetRkValue();
		m_bInt = (m_Value & 2) == 2;
		m_bMultiply = (m_Value & 1) == 1;
	}

	public RkHelpers.RkPayload ToBlock()
	{
		// The flags are ORed into m_Value before packing, so a set flag always reaches the
		// payload.
		if (m_bMultiply)
			m_Value |= 1;

		if (m_bInt)
			m_Value |= 2;

		return new RkHelpers.RkPayload(m_usExtendedFormat, m_Value);
	}

	#region Int Check

	/// <summary>
	/// Convert number to RK value
	/// </summary>
	/// <param name="value">Text of the number to convert into RK</param>
	/// <returns>RK value</returns>
	public static int EncodeFromText(string value)
	{
		if (value == null)
			throw new ArgumentNullException("Value");

		double d;

		if (double.TryParse(value, NumberStyles.Any, null, out d))
		{
			return EncodeRk(d);
		}

		// Text that fails to parse gets int.MaxValue, the same marker EncodeRk uses for numbers
		// with no RK form.
		return int.MaxValue;
	}

	/// <summary>
	/// Convert number to RK value
	/// </summary>
	/// <param name="value">Double value to convert into RK</param>
	/// <returns>RK value</returns>
	public static int EncodeRk(double value)
	{
		// Values beyond plus or minus 2^29 are rejected outright with the int.MaxValue marker.
		if (value > 536870912 || value < -536870912)
			return int.MaxValue;

		long lng = DoubleBits.Convert(value);
		int iResult = 0;
		bool bNotEncoded = true;

		//	Upper 30 bits of the double hold the whole number
		if ((lng & 0x3FFFFFFFFL) == 0)
		{
			// With the low 34 bits zero, the high 32 bits hold the whole double with bits 32 and
			// 33 clear, so both flags come out unset; e.g. 1.5 (0x3FF8000000000000) encodes as
			// 0x3FF80000.
			iResult = EncodeRk(lng, false);
			bNotEncoded = false;
		}

		if (bNotEncoded)
		{
			int m_iValue = (int)Math.Round(value, 0);

			// Only positive whole numbers take this path, and zero has already passed the bit test
			// above because its pattern is all zero bits; a whole number n becomes 4n + 2, e.g. 10
			// gives 42.
			if (value - m_iValue == 0 && m_iValue > 0 && m_iValue <= 0x3FFFFFFF)
			{
				iResult = (m_iValue << 2) | 2;
				bNotEncoded = false;
			}
		}

		if (bNotEncoded)
		{
			// As a last try, the hundredfold value is tested the same way and, if it fits, is
			// stored with bit 0 set so that decoding divides by 100.
			value *= 100;
			lng = DoubleBits.Convert(value);

			if ((lng & 0x3FFFFFFFFL) == 0)
			{
				iResult = EncodeRk(lng, true);
				bNotEncoded = false;
			}
		}

		return bNotEncoded ? int.MaxValue : iResult;
	}

	private static int EncodeRk(long l, bool bUseFirstBits)
	{
		// Taking the high 32 bits works because callers have checked that the low 34 bits are
		// zero; bit 0 then marks the scaled form.
		int iResult = (int)(l >> 32);

		if (bUseFirstBits)
			iResult |= 1;

		return iResult;
	}

	/// <summary>
	/// Conversion from RK to double
	/// </summary>
	/// <param name="value"></param>
	/// <returns></returns>
	public static double DecodeRk(int value)
	{
		// Decodes like the Value getter, but from a passed-in RK value instead of the stored one.
		bool bScaled = (value & 1) != 0;
		bool bInteger = (value & 2) != 0;
		long lValue = value >> 2;

		if (!bInteger)
		{
			double dValue = (double)DoubleBits.Convert(lValue << 34);
			return bScaled ? dValue / 100d : dValue;
		}

		double dIntValue = lValue;
		return bScaled ? dIntValue / 100d : dIntValue;
	}

	public static double ConvertToDouble(int value)
	{
		double val;

		// In the integer form, the arithmetic shift yields the signed 30-bit number.
		if ((value & 2) > 0)
		{
			val = value >> 2;
		}
		else if (RuntimeFlags.IsUnsafeCodeAllowed())
		{
			val = ToDoubleUnsafe(value);
		}
		else
		{
			val = ToDoubleSafe(value);
		}

		//	Detect supposed to divided value
		if ((value & 1) > 0)
			val /= 100d;

		return val;
	}

	private static unsafe double ToDoubleUnsafe(int value)
	{
		double val = 0d;
		int* valPtr = (int*)&val;
		// Index 1 is the high 32-bit word on a little-endian machine; masking with ~3 clears the
		// flag bits, and the low word stays zero.
		valPtr[1] = value & ~3;
		valPtr[0] = 0;
		return val;
	}

	private static double ToDoubleSafe(int value)
	{
		byte[] arrResult = new byte[8];
		// The mask turns the int into a non-negative long holding its 32 bits with the flag bits
		// cleared; on a little-endian machine the first four bytes are those bits, and they are
		// copied into the high half of the double.
		byte[] arrHigh = BitConverter.GetBytes(value & 4294967292L);
		Buffer.BlockCopy(arrHigh, 0, arrResult, 4, 4);
		return BitConverter.ToDouble(arrResult, 0);
	}

	public static int ReadRkValue(DataProvider provider, int iOffset, ExcelVersion version)
	{
		// Skips the same 10 or 14 bytes that GetStorageSize reports for the version, then reads
		// the 32-bit value that follows.
		iOffset += 10;

		if (version != ExcelVersion.Version97to2003)
			iOffset += 4;

		return provider.ReadInt32(iOffset);
	}

	#endregion
	#endregion
}

/*
 * Holds one RK cell value as a 32-bit word whose low two bits are flags: bit 0 means divide by
 * 100, and bit 1 means the upper 30 bits are an integer rather than the top bits of a double.
 * RawValue, EncodeValue, SetRawValue and LoadFromPayload keep the IsScaled and IsInteger booleans
 * matched to those bits. ReadData, WriteData and ToPayload move the word and its flags to and from
 * a DataProvider or payload. Static helpers encode a double or a string into this form, return
 * int.MaxValue when no RK form fits, and decode it back.
 */
using System;
using System.Globalization;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// Represents a cell value stored in the RK format.
/// </summary>
[RecordType(TBIFFRecord.RK)]
[CLSCompliant(false)]
internal partial class RkValueRecord : BiffRecordBase, IRkValue, INumericValue
{
	private int m_iRKValue;
	private bool bNum100;
	private bool bInteger;

	#region Properties

	public int RawValue
	{
		get { return m_iRKValue; }
		set
		{
			m_iRKValue = value;
			bNum100 = (m_iRKValue & 0x01) != 0;
			bInteger = (m_iRKValue & 0x02) != 0;
		}
	}

	public double DecodedValue
	{
		get
		{
			double dblOut;
			// The arithmetic shift keeps the sign. For example, raw 10 (binary 1010) has bit 1 set
			// and bit 0 clear, so it decodes to 10 >> 2 = 2, unscaled.
			long iValue = m_iRKValue >> 2;
			if (IsInteger)
				dblOut = iValue;
			else
				dblOut = DoubleBits.anep(iValue << 34);

			if (IsScaled)
				dblOut /= 100;

			return dblOut;
		}
		set { EncodeValue(value); }
	}

	public override int DataSize
	{
		// All three sizes are fixed at 10, whatever the version, unlike SizeForVersion.
		get { return 10; }
	}

	public override int RecordLength
	{
		get { return 10; }
	}

	public override int Size
	{
		get { return 10; }
	}

	public bool IsInteger
	{
		get { return bInteger; }
		set { bInteger = value; }
	}

	public bool IsScaled
	{
		get { return bNum100; }
		set { bNum100 = value; }
	}

	public double Value
	{
		get { return DecodedValue; }
	}

	public object BoxedValue
	{
		get { return DecodedValue; }
		set { DecodedValue = (double)value; }
	}

	#endregion

	public RkValueRecord()
	{
	}

	#region Read and write

	protected override void ReadData(DataProvider iProvider, int iOffset, ExcelVersion version)
	{
		m_iRKValue = iProvider.ReadInt32(iOffset);
		// The flags come from the same bytes as the word, so right after a read they match its low
		// bits.
		bInteger = iProvider.ReadBit(iOffset, 1);
		bNum100 = iProvider.ReadBit(iOffset, 0);
	}

	protected override void WriteData(DataProvider iProvider, int iOffset, ExcelVersion version)
	{
		iProvider.WriteInt32(iOffset, m_iRKValue);
		// The flag bits are written over bits 1 and 0 of the word, so a change made through
		// IsInteger or IsScaled ends up in the output.
		iProvider.WriteBit(iOffset, bInteger, 1);
		iProvider.WriteBit(iOffset, bNum100, 0);
	}

	public override int SizeForVersion(ExcelVersion version)
	{
		int iOffset = 10;
		// Versions other than Version97to2003 take 14 bytes.
		if (version != ExcelVersion.Version97to2003)
			iOffset += 4;

		return iOffset;
	}

	#endregion

	public void SetValueFromString(string value)
	{
		double val;

		// A string that does not parse leaves the stored value unchanged.
		if (double.TryParse(value, NumberStyles.Any, null, out val))
			EncodeValue(val);
	}

	public void EncodeValue(double value)
	{
		//The bit Int is set to 1 if the number is an integer. In this case an integer format is used. Otherwise a floating-point format is used.
		RawValue = EncodeRk(value);
		bNum100 = (RawValue & 0x01) != 0;
		bInteger = (RawValue & 0x02) != 0;
	}

	public void SetRawValue(int value)
	{
		RawValue = value;
		bNum100 = (RawValue & 0x01) != 0;
		bInteger = (RawValue & 0x02) != 0;
	}

	public void LoadFromPayload(RkCodec.RkPayload payload)
	{
		hhz = payload.wzk();
		m_iRKValue = payload.wzl();
		bInteger = (m_iRKValue & 0x02) == 0x02;
		bNum100 = (m_iRKValue & 0x01) == 0x01;
	}

	public RkCodec.RkPayload ToPayload()
	{
		// These lines only set bits and never clear them, so a flag already present in the word
		// stays set.
		if (bNum100)
			m_iRKValue |= 0x01;
		if (bInteger)
			m_iRKValue |= 0x02;

		return new RkCodec.RkPayload(hhz, m_iRKValue);
	}

	public static int ParseToRk(string value)
	{
		double dblVal;
		int iRKValue;


		if (value == null)
			throw new ArgumentNullException();
		else if (double.TryParse(value, NumberStyles.Any, null, out dblVal))
			iRKValue = EncodeRk(dblVal);
		else
			return int.MaxValue; //"If string is wrong format method return int.MaxValue."

		return iRKValue;

	}

	public static int EncodeRk(double value)
	{
		int iRKValue;
		long iLongValue;
		int iIntValue;
		int i;

		// This bound is 2^29, the range of the signed 30-bit payload.
		if (value > 536870912 ||
			value < -536870912)
			return int.MaxValue; //"Value too large or too small."

		// The first pass tries the value as given. The second tries it times 100 and marks the
		// result as scaled.
		for (i = 0; i < 2; i++)
		{
			bool bDivBy100 = (i == 1);
			if (bDivBy100)
				value *= 100;

			iLongValue = DoubleBits.anep(value);
			if ((iLongValue & 0x3FFFFFFFF) == 0)
				return HighWordToRk(iLongValue, bDivBy100);

			iIntValue = (int)Math.Round(value, 0);
			// If the float test fails, an exact integer from 1 to 0x1FFFFFFF is packed directly.
			// For example, 7 gives 7 << 2 | 2 = 30, and 1.5 on the second pass gives 150 << 2 | 3
			// = 603.
			if (value - iIntValue == 0 && iIntValue > 0 && iIntValue <= 0x1FFFFFFF)
			{
				iRKValue = iIntValue << 2;
				iRKValue |= bDivBy100 ? 3 : 2;
				return iRKValue;
			}
		}

		return int.MaxValue;
	}

	//Convert from rk Int to double
	public static double DecodeRk(int iRKValue)
	{
		double dblResult = 0;
		long iValue;

		bool bInteger = (iRKValue & 0x02) != 0x00;
		bool bDivBy100 = (iRKValue & 0x01) != 0x00;
		iValue = iRKValue >> 2;
		if (!bInteger)
		{//Float
			dblResult = DoubleBits.anep(iValue << 34);
		}
		else
		{//Integer
			dblResult = iValue;
		}
		if (bDivBy100)
		{
			//Div by 100
			dblResult /= 100;
		}        
		return dblResult;
	}

	private static int HighWordToRk(long lBits, bool bDivBy100)
	{
		const int cDivFlag = 0x01;

		// The low 34 bits are known to be zero, so bit 1 of the high word is clear, which marks
		// the float form.
		int result = (int)(lBits >> 32);
		if (bDivBy100)
		{
			result |= cDivFlag;	// 1 for flag of division by 100 on reading
		}
		return result;
	}

	#region Public Static methods
	public static double DecodeValue(int iRKValue)
	{
		double dblResult;

		// If bit 1 is set, the value is the shifted integer. Otherwise the masked word becomes the
		// high half of a double.
		if ((iRKValue & 0x02) > 0)
			dblResult = iRKValue >> 2;
		else if (PlatformInfo.tca())
			dblResult = GetRkDoubleValueNeedShift(iRKValue);
		else
			dblResult = GetRkDoubleValue(iRKValue);

		if ((iRKValue & 0x01) > 0)
			dblResult /= 100;

		return dblResult;
	}
	#endregion

	/// <summary>
	/// The masked word goes into the second int of the double and the first int is zeroed.
	/// </summary>
	private static unsafe double GetRkDoubleValueNeedShift(int iRKValue)
	{
		double dblResult = 0;
		int* pBuf = (int*)&dblResult;
		*(pBuf + 1) = (int)(iRKValue & 0xFFFFFFFC);
		*pBuf = 0;
		return dblResult;
	}

	private static double GetRkDoubleValue(int iRKValue)
	{
		byte[] pValues;
		byte[] pValues2;
		pValues = new byte[8];
		// The first four bytes of the masked value fill bytes 4 to 7 of the double. Bytes 0 to 3
		// stay zero.
		pValues2 = BitConverter.GetBytes(iRKValue & 0xFFFFFFFC);
		Array.Copy(pValues2, 0, pValues, 4, 4);
		return BitConverter.ToDouble(pValues, 0);
	}

	public static int ReadOffset(DataProvider iProvider, int iOffset, ExcelVersion version)
	{
		// The Int32 is read 10 bytes past the offset, or 14 for other versions, matching
		// SizeForVersion.
		iOffset += 10;
		if (version != ExcelVersion.Version97to2003)
			iOffset += 4;

		return iProvider.ReadInt32(iOffset);
	}
}

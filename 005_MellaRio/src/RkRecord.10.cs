/*
 * Stores one spreadsheet cell number in the RK encoding, a 32-bit word whose bit 0 asks for
 * division by 100, whose bit 1 marks a 30-bit integer, and whose upper 30 bits hold either that
 * integer or the top bits of a double. EncodeRk and the decode helpers turn doubles into this word
 * and back. The rawValue field and the two flag fields are kept in step by the setters,
 * ApplyRawValue and ReadFrom. ReadData and WriteData move the word through a DataProvider.
 */
using System;
using System.Globalization;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// Represents a record that holds a cell number in the compact RK form.
/// </summary>
[BiffRkRecord(TBIFFRecord.RK)]
[CLSCompliant(false)]
internal class RkRecord : BiffRecordBase, IRkNumber, IBiffRecord
{
	#region Fields

	/// <summary>
	/// The RK word including its flag bits; int.MaxValue here means an encode failed.
	/// </summary>
	private int rawValue;
	private bool divideBy100;
	private bool isInteger;
	private ushort formatIndex;

	#endregion

	#region Properties

	public int RawValue
	{
		get
		{
			return rawValue;
		}
		set
		{
			rawValue = value;
			// Flags are taken from the low two bits so that RkValue reads the new word correctly.
			divideBy100 = (value & 1) != 0;
			isInteger = (value & 2) != 0;
		}
	}

	public double RkValue
	{
		get
		{
			// The arithmetic shift drops the two flag bits and keeps the sign of a negative
			// integer.
			long shifted = rawValue >> 2;
			double result;

			if (!IsInteger)
				result = (double)RkBitMath.amtb(shifted << 34);
			else
				result = shifted;

			return DivideBy100 ? result / 100d : result;
		}
		set
		{
			SetValue(value);
		}
	}

	public override int FixedDataSize
	{
		get
		{
			return 10;
		}
	}

	public override int DataSize
	{
		get
		{
			return 10;
		}
	}

	public override int RecordSize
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
			return isInteger;
		}
		// Sets only the flag, not bit 1 of rawValue, so RkValue reads the same upper bits the
		// other way.
		set
		{
			isInteger = value;
		}
	}

	public bool DivideBy100
	{
		get
		{
			return divideBy100;
		}
		set
		{
			divideBy100 = value;
		}
	}

	public double DoubleValue
	{
		get
		{
			return RkValue;
		}
	}

	public object BoxedValue
	{
		get
		{
			return RkValue;
		}
		set
		{
			RkValue = (double)value;
		}
	}

	#endregion

	#region Constructors

	public RkRecord()
	{
	}

	#endregion Constructors

	#region Methods

	#region Public

	public override int GetDataSize(ExcelVersion version)
	{
		int size = 10;

		// Formats other than 97–2003 add 4 bytes, giving 14 instead of 10.
		if (version != ExcelVersion.Version97to2003)
			size += 4;

		return size;
	}

	/// <summary>
	/// Sets the value.
	/// </summary>
	/// <param name="strValue">The string value.</param>
	public void SetValueFromString(string strValue)
	{
		double dValue;

		// Uses the current culture. Text that does not parse leaves the record unchanged.
		if (double.TryParse(strValue, NumberStyles.Any, null, out dValue))
			SetValue(dValue);
	}

	public void SetValue(double value)
	{
		rawValue = EncodeRk(value);
		divideBy100 = (rawValue & 1) != 0;
		isInteger = (rawValue & 2) != 0;
	}

	public void ApplyRawValue(int value)
	{
		rawValue = value;
		divideBy100 = (rawValue & 1) != 0;
		isInteger = (rawValue & 2) != 0;
	}

	public void ReadFrom(BiffStructs.RkPayload payload)
	{
		formatIndex = payload.wpm();
		rawValue = payload.wpn();
		isInteger = (rawValue & 2) == 2;
		divideBy100 = (rawValue & 1) == 1;
	}

	public BiffStructs.RkPayload ToPayload()
	{
		// Bits are only set here, never cleared, and the change is written back into rawValue.
		if (divideBy100)
			rawValue |= 1;

		if (isInteger)
			rawValue |= 2;

		return new BiffStructs.RkPayload(formatIndex, rawValue);
	}

	public static int ParseRkString(string strValue)
	{
		if (strValue == null)
			throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));

		double dValue;

		if (double.TryParse(strValue, NumberStyles.Any, null, out dValue))
			return EncodeRk(dValue);

		// int.MaxValue marks text that does not parse, the same result EncodeRk gives for an
		// unencodable value.
		return int.MaxValue;
	}

	public static int EncodeRk(double value)
	{
		// The limit is 2^29, so a later shift by two cannot overflow an int.
		if (value > 5.36870912e+08 || value < -5.36870912e+08)
			return int.MaxValue;

		long bits = RkBitMath.amtb(value);
		int result = 0;
		bool pending = true;

		// Zero low 34 bits mean the double fits in the upper 30 bits unchanged.
		if ((bits & 0x3FFFFFFFFL) == 0L)
		{
			result = PackHighBits(bits, false);
			pending = false;
		}

		if (pending)
		{
			int rounded = (int)Math.Round(value, 0);

			// Only exact positive whole numbers take the integer form, for example 5 becomes 5 <<
			// 2 | 2 = 22.
			if (value - rounded == 0d && rounded > 0 && rounded <= 0x3FFFFFFF)
			{
				result = rounded << 2 | 2;
				pending = false;
			}
		}

		if (pending)
		{
			// The last two tries encode value times 100 and set bit 0, so a decode divides by 100
			// again.
			value *= 100d;
			bits = RkBitMath.amtb(value);

			if ((bits & 0x3FFFFFFFFL) == 0L)
			{
				result = PackHighBits(bits, true);
				pending = false;
			}
		}

		if (pending)
		{
			int rounded = (int)Math.Round(value, 0);

			if (value - rounded == 0d && rounded > 0 && rounded <= 0x3FFFFFFF)
			{
				// For example, 123 becomes 123 << 2 | 3 = 495. DecodeRk(495) gives 123 / 100 =
				// 1.23.
				result = rounded << 2 | 3;
				pending = false;
			}
		}

		return pending ? int.MaxValue : result;
	}

	public static double DecodeRk(int value)
	{
		bool bDivide = (value & 1) != 0;
		bool bInteger = (value & 2) != 0;
		long shifted = value >> 2;
		double result;

		if (!bInteger)
			result = (double)RkBitMath.amtb(shifted << 34);
		else
			result = shifted;

		return bDivide ? result / 100d : result;
	}

	public static double DecodeRkValue(int value)
	{
		double result;

		// A set bit 1 means the upper 30 bits are an integer, shifted down with their sign kept.
		if ((value & 2) > 0)
			result = value >> 2;
		else if (FeatureCheck.sth())
			result = ToDoubleUnsafe(value);
		else
			result = ToDoubleSafe(value);

		if ((value & 1) > 0)
			result /= 100d;

		return result;
	}

	public static int ReadRawValue(DataProvider provider, int offset, ExcelVersion version)
	{
		// Skips the 10-byte part, or 14 bytes outside 97–2003, to reach the RK word.
		offset += 10;

		if (version != ExcelVersion.Version97to2003)
			offset += 4;

		return provider.ReadInt32(offset);
	}

	#endregion

	#region Protected

	protected override void ReadData(DataProvider provider, int offset, ExcelVersion version)
	{
		rawValue = provider.ReadInt32(offset);
		isInteger = provider.ReadBit(offset, 1);
		divideBy100 = provider.ReadBit(offset, 0);
	}

	protected override void WriteData(DataProvider provider, int offset, ExcelVersion version)
	{
		provider.WriteInt32(offset, rawValue);
		// The flag fields are written over bits 1 and 0 after the word, so they win over the
		// stored raw bits.
		provider.WriteBit(offset, isInteger, 1);
		provider.WriteBit(offset, divideBy100, 0);
	}

	#endregion

	#region Private

	private static int PackHighBits(long bits, bool bDivide)
	{
		// The high 32 bits become the RK word. Their two lowest bits are already zero, which
		// leaves room for the flags.
		int result = (int)(bits >> 32);

		if (bDivide)
			result |= 1;

		return result;
	}

	private static unsafe double ToDoubleUnsafe(int value)
	{
		double result = 0d;
		int* parts = (int*)(&result);

		// The flags are masked off and the word goes into the high half of the double, with the
		// low half zero.
		parts[1] = (int)(value & 0xFFFFFFFCL);
		parts[0] = 0;

		return result;
	}

	private static double ToDoubleSafe(int value)
	{
		byte[] netBlock = new byte[8];
		byte[] fBlock = BitConverter.GetBytes(value & 0xFFFFFFFCL);

		// The word's low four bytes are copied into bytes 4 to 7 of the double, with bytes 0 to 3
		// left zero.
		Buffer.BlockCopy(fBlock, 0, netBlock, 4, 4);

		return BitConverter.ToDouble(netBlock, 0);
	}

	#endregion

	#endregion
}

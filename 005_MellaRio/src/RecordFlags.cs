/*
 * Packs a number into a 32-bit int: bit 0 divides the value by 100, bit 1 marks the upper 30 bits
 * as a signed integer, and otherwise those bits are the top of a double's 64-bit pattern whose low
 * 34 bits are zero. ToFlags encodes; GetValue, DecodeDouble and IntToDouble decode. niv holds the
 * packed int and niw and nix cache bits 0 and 1, re-derived whenever niv is replaced.
 */
using System;
using System.Globalization;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;

[CLSCompliant(false)]
[BiffRecordAttribute(TBIFFRecord.RK)]
internal partial class RecordFlags : BaseRecord, IRecordValue, IRecordFlags
{
	public int GetFlags()
	{
		return niv;
	}

	public void SetFlags(int flags)
	{
		niv = flags;
		niw = (flags & 1) != 0;
		nix = (flags & 2) != 0;
	}

	public object ObjectValue()
	{
		return GetValue();
	}

	public void SetObjectValue(object value)
	{
		SetValue((double)value);
	}

	public double GetDoubleValue()
	{
		return GetValue();
	}

	public double GetValue()
	{
		// The arithmetic shift keeps the sign (niv = -6 gives -2); otherwise num << 34 puts the 30
		// stored bits back at the top of a 64-bit pattern for NumberHelper.aoux.
		long num = niv >> 2;
		if (GetPercent())
		{
			double value = num;
			return GetScaled() ? value / 100.0 : value;
		}
		double result = NumberHelper.aoux(num << 34);
		return GetScaled() ? result / 100.0 : result;
	}

	public void SetValue(double value)
	{
		SetFromDouble(value);
	}

	public override int GetRecordSize()
	{
		return 10;
	}

	public override int GetDataSize()
	{
		return 10;
	}

	public override int GetLength()
	{
		return 10;
	}

	public bool GetPercent()
	{
		return nix;
	}

	public void SetPercent(bool value)
	{
		nix = value;
	}

	public bool GetScaled()
	{
		return niw;
	}

	public void SetScaled(bool value)
	{
		niw = value;
	}

	public RecordFlags()
		: base()
	{
	}

	protected override void ReadRecord(DataProvider provider, int offset, ExcelVersion version)
	{
		niv = provider.ReadInt32(offset);
		nix = provider.ReadBit(offset, 1);
		niw = provider.ReadBit(offset, 0);
	}

	protected override void WriteRecord(DataProvider provider, int offset, ExcelVersion version)
	{
		provider.WriteInt32(offset, niv);
		// Written after the int so flags changed by SetPercent or SetScaled override bits 1 and 0
		// of niv.
		provider.WriteBit(offset, nix, 1);
		provider.WriteBit(offset, niw, 0);
	}

	public override int GetSizeForVersion(ExcelVersion version)
	{
		int result = 10;
		if (version != ExcelVersion.Version97to2003)
		{
			result += 4;
		}
		return result;
	}

	public void SetFromText(string text)
	{
		double result;
		// Unparsable text leaves the value unchanged; parsing uses the current culture.
		if (double.TryParse(text, NumberStyles.Any, null, out result))
		{
			SetFromDouble(result);
		}
	}

	public void SetFromDouble(double value)
	{
		niv = ToFlags(value);
		niw = (niv & 1) != 0;
		nix = (niv & 2) != 0;
	}

	public void LoadFlags(int flags)
	{
		niv = flags;
		niw = (niv & 1) != 0;
		nix = (niv & 2) != 0;
	}

	public void LoadState(StateContainer.FlagState state)
	{
		ivc = state.yoj();
		niv = state.yok();
		nix = (niv & 2) == 2;
		niw = (niv & 1) == 1;
	}

	public StateContainer.FlagState SaveState()
	{
		if (niw)
		{
			niv |= 1;
		}
		if (nix)
		{
			niv |= 2;
		}
		return new StateContainer.FlagState(ivc, niv);
	}

	public static int ParseValue(string text)
	{
		if (text == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("5?I;", 0));
		}
		double result;
		if (!double.TryParse(text, NumberStyles.Any, null, out result))
		{
			return int.MaxValue;
		}
		return ToFlags(result);
	}

	public static int ToFlags(double value)
	{
		// Magnitudes above 2^29 are rejected with int.MaxValue, the same result as a value that no
		// form fits.
		if (value > 5.36870912E+08 || value < -5.36870912E+08)
		{
			return int.MaxValue;
		}
		long bits = NumberHelper.aoux(value);
		int result = 0;
		bool notEncoded = true;
		// 1.0 (bits 0x3FF0000000000000) passes and becomes 0x3FF00000 with both flags clear.
		if ((bits & 0x3FFFFFFFFL) == 0L)
		{
			result = GetHighWord(bits, false);
			notEncoded = false;
		}
		if (notEncoded)
		{
			int rounded = (int)Math.Round(value, 0);
			// Only positive whole numbers qualify: 1000001 needs 20 significant bits, fails the
			// test above, and encodes as 1000001 << 2 | 2 = 4000006.
			if (value - rounded == 0.0 && rounded > 0 && rounded <= 1073741823)
			{
				result = rounded << 2;
				result |= 2;
				notEncoded = false;
			}
		}
		if (notEncoded)
		{
			// Retries both forms on value × 100 with bit 0 set, so 0.01 becomes 1.0 and encodes as
			// 0x3FF00001.
			value *= 100.0;
			bits = NumberHelper.aoux(value);
			if ((bits & 0x3FFFFFFFFL) == 0L)
			{
				result = GetHighWord(bits, true);
				notEncoded = false;
			}
		}
		if (notEncoded)
		{
			int rounded = (int)Math.Round(value, 0);
			if (value - rounded == 0.0 && rounded > 0 && rounded <= 1073741823)
			{
				result = rounded << 2;
				result |= 3;
				notEncoded = false;
			}
		}
		if (notEncoded)
		{
			return int.MaxValue;
		}
		return result;
	}

	public static double DecodeDouble(int flags)
	{
		bool scaled = (flags & 1) != 0;
		bool isInteger = (flags & 2) != 0;
		long num = flags >> 2;
		if (isInteger)
		{
			double value = num;
			return scaled ? value / 100.0 : value;
		}
		double result = NumberHelper.aoux(num << 34);
		return scaled ? result / 100.0 : result;
	}

	private static int GetHighWord(long bits, bool scaled)
	{
		int result = (int)(bits >> 32);
		if (scaled)
		{
			result |= 1;
		}
		return result;
	}

	public static double IntToDouble(int flags)
	{
		double result;
		// Unlike DecodeDouble, this uses the int, minus its flag bits, as the double's high word
		// with a zero low word; FeatureFlags.uqn picks the pointer or byte-copy route.
		if ((flags & 2) > 0)
		{
			result = flags >> 2;
		}
		else if (FeatureFlags.uqn())
		{
			result = ToDoubleUnsafe(flags);
		}
		else
		{
			result = ToDoubleSafe(flags);
		}
		if ((flags & 1) > 0)
		{
			result /= 100.0;
		}
		return result;
	}

	private unsafe static double ToDoubleUnsafe(int flags)
	{
		double result = 0.0;
		// On a little-endian machine a double's high 32 bits sit in bytes 4–7.
		int* ptr = (int*)(&result);
		*(int*)((byte*)ptr + 4) = (int)((long)flags & 0xFFFFFFFCu);
		*ptr = 0;
		return result;
	}

	private static double ToDoubleSafe(int flags)
	{
		byte[] array = new byte[8];
		byte[] array2 = BitConverter.GetBytes((long)flags & 0xFFFFFFFCu);
		Buffer.BlockCopy(array2, 0, array, 4, 4);
		return BitConverter.ToDouble(array, 0);
	}

	public static int ReadVersionedInt(DataProvider provider, int offset, ExcelVersion version)
	{
		// Skips the 10 bytes, or 14 outside 97–2003, that GetSizeForVersion counts.
		offset += 10;
		if (version != ExcelVersion.Version97to2003)
		{
			offset += 4;
		}
		return provider.ReadInt32(offset);
	}
}

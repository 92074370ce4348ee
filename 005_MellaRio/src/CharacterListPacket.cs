/*
 * Serializes the formula into byte_0 in two passes: it first sums the payload size from a 14-byte
 * header plus each variable part, then allocates byte_0 at that size and writes the parts in the
 * same order. Both passes must stay in step, because byte_0 is sized only from the first. Null
 * optional strings are skipped, and each present string is written as a flag byte followed by its
 * encoded bytes.
 */
using System;

internal class CharacterListPacket : RecordBase
{
	internal CharacterListPacket(CellFormula2 formula)
	{
		base.method_5(24);
		string value = formula.method_19();
		// The fixed header is 14 bytes, and every later step adds to this running size.
		base.method_1(14);
		if (formula.method_2() != null)
		{
			// The first two bytes of method_2 go into the header at offsets 4-5, so only the
			// remainder is counted here.
			base.method_1((short)(base.method_0() + (short)(formula.method_2().Length - 2)));
		}
		if (formula.method_43() == RowStorageMode.IsDirect)
		{
			// Direct mode takes two bytes, offsets 14 and 15, in place of a string.
			base.method_1((short)(base.method_0() + 2));
		}
		else
		{
			// This counts one flag byte plus one or two bytes per char, depending on smethod_37,
			// so a three-char string costs 4 or 7 bytes.
			base.method_1((short)(base.method_0() + (short)(StringHelper.smethod_37(formula.method_19()) ? (1 + formula.method_19().Length) : (1 + formula.method_19().Length * 2))));
		}
		if (formula.method_4() != null)
		{
			base.method_1((short)(base.method_0() + (short)(StringHelper.smethod_37(formula.method_4()) ? (1 + formula.method_4().Length) : (1 + formula.method_4().Length * 2))));
		}
		if (formula.method_6() != null)
		{
			base.method_1((short)(base.method_0() + (short)(StringHelper.smethod_37(formula.method_6()) ? (1 + formula.method_6().Length) : (1 + formula.method_6().Length * 2))));
		}
		if (formula.method_8() != null)
		{
			base.method_1((short)(base.method_0() + (short)(StringHelper.smethod_37(formula.method_8()) ? (1 + formula.method_8().Length) : (1 + formula.method_8().Length * 2))));
		}
		if (formula.method_10() != null)
		{
			base.method_1((short)(base.method_0() + (short)(StringHelper.smethod_37(formula.method_10()) ? (1 + formula.method_10().Length) : (1 + formula.method_10().Length * 2))));
		}
		this.byte_0 = new byte[(int)base.method_0()];
		// Header layout: bytes 0-1 hold method_0, byte 2 holds method_14, byte 3 a length or 1,
		// bytes 4-5 the start of method_2, bytes 8-9 method_45, and bytes 10-13 the four optional
		// string lengths. Bytes 6-7 stay zero.
		Array.Copy(BitConverter.GetBytes(formula.method_0()), this.byte_0, 2);
		this.byte_0[2] = formula.method_14();
		if (formula.method_43() == RowStorageMode.IsDirect)
		{
			this.byte_0[3] = 1;
		}
		else
		{
			this.byte_0[3] = (byte)formula.method_19().Length;
		}
		if (formula.method_2() != null)
		{
			Array.Copy(formula.method_2(), 0, this.byte_0, 4, 2);
		}
		Array.Copy(BitConverter.GetBytes(formula.method_45()), 0, this.byte_0, 8, 2);
		// Each length is a char count cast to a byte, and a null string records 0.
		this.byte_0[10] = ((formula.method_4() != null) ? ((byte)formula.method_4().Length) : (byte)0);
		this.byte_0[11] = ((formula.method_6() != null) ? ((byte)formula.method_6().Length) : (byte)0);
		this.byte_0[12] = ((formula.method_8() != null) ? ((byte)formula.method_8().Length) : (byte)0);
		this.byte_0[13] = ((formula.method_10() != null) ? ((byte)formula.method_10().Length) : (byte)0);
		int num = 14;
		if (formula.method_43() == RowStorageMode.IsDirect)
		{
			// In direct mode byte 14 stays zero and only byte 15 carries method_48.
			this.byte_0[15] = formula.method_48();
			num = 16;
		}
		else
		{
			value = formula.method_19();
			if (value != "")
			{
				byte[] array = StringHelper.smethod_19(value);
				// The flag is 0 when encoding gave one byte per char and 1 otherwise. An empty
				// string writes only a 0 flag, which matches the single byte counted above.
				this.byte_0[num++] = (byte)((array.Length == value.Length) ? 0 : 1);
				Array.Copy(array, 0, this.byte_0, num, array.Length);
				num += array.Length;
			}
			else
			{
				int num2 = num;
				num = num2 + 1;
				this.byte_0[num2] = 0;
			}
		}
		if (formula.method_2() != null)
		{
			Array.Copy(formula.method_2(), 2, this.byte_0, num, formula.method_2().Length - 2);
			num += formula.method_2().Length - 2;
		}
		if (formula.method_4() != null)
		{
			value = formula.method_4();
			byte[] array2 = StringHelper.smethod_19(value);
			this.byte_0[num++] = (byte)((array2.Length == value.Length) ? 0 : 1);
			Array.Copy(array2, 0, this.byte_0, num, array2.Length);
			num += array2.Length;
		}
		if (formula.method_6() != null)
		{
			value = formula.method_6();
			byte[] array3 = StringHelper.smethod_19(value);
			this.byte_0[num++] = (byte)((array3.Length == value.Length) ? 0 : 1);
			Array.Copy(array3, 0, this.byte_0, num, array3.Length);
			num += array3.Length;
		}
		if (formula.method_8() != null)
		{
			value = formula.method_8();
			byte[] array4 = StringHelper.smethod_19(value);
			this.byte_0[num++] = (byte)((array4.Length == value.Length) ? 0 : 1);
			Array.Copy(array4, 0, this.byte_0, num, array4.Length);
			num += array4.Length;
		}
		if (formula.method_10() != null)
		{
			value = formula.method_10();
			byte[] array5 = StringHelper.smethod_19(value);
			this.byte_0[num++] = (byte)((array5.Length == value.Length) ? 0 : 1);
			Array.Copy(array5, 0, this.byte_0, num, array5.Length);
			num += array5.Length;
		}
	}
}

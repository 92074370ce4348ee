/*
 * Fills a record's byte_0 payload from a Class538. Fixed-offset numbers and a GUID come first,
 * then two flag words built from Class538's boolean and enum getters, then string_0's converted
 * bytes at offset 50. The constructor only passes 425 to the base method_5.
 */
using System;

internal class ComClassEntry : RecordBase
{
	internal ComClassEntry()
	{
		method_5(425);
	}

	internal void SetClassData(Class538 classData)
	{
		// The payload size is 53 plus the converted string's length. Bytes the code never writes
		// (0–3, 6–7 and 44–45) stay zero in the new array.
		byte[] array = BlobReader.smethod_7(classData.string_0);
		method_2((short)(53 + array.Length));
		byte_0 = new byte[method_0()];
		int offset = 4;
		// Only the first two bytes of BitConverter's output are kept here, and likewise for int_6,
		// int_7 and both flag words. On a little-endian machine that keeps the low 16 bits.
		Array.Copy(BitConverter.GetBytes(classData.int_0), 0, byte_0, offset, 2);
		offset = 8;
		Array.Copy(classData.guid_0.ToByteArray(), 0, byte_0, offset, 16);
		offset = 24;
		Array.Copy(BitConverter.GetBytes(classData.int_1), 0, byte_0, offset, 4);
		Array.Copy(BitConverter.GetBytes(classData.int_2), 0, byte_0, offset + 4, 4);
		Array.Copy(BitConverter.GetBytes(classData.int_3), 0, byte_0, offset + 8, 4);
		Array.Copy(BitConverter.GetBytes(classData.int_4), 0, byte_0, offset + 12, 4);
		offset = 40;
		Array.Copy(BitConverter.GetBytes(classData.int_6), 0, byte_0, offset, 2);
		offset = 42;
		// Example: method_2 and method_14 true, method_6 returning AlignEdge.Item0 and all else
		// false gives 1 | 8 | 0x400 = 0x409. Other AlignEdge or SnapMode values add no bit.
		int value = 0;
		if (classData.method_2())
		{
			value |= 1;
		}
		if (classData.method_4())
		{
			value |= 2;
		}
		switch (classData.method_6())
		{
		case AlignEdge.Item1:
			value |= 4;
			break;
		case AlignEdge.Item0:
			value |= 8;
			break;
		}
		if (classData.method_30())
		{
			value |= 0x10;
		}
		if (classData.method_8())
		{
			value |= 0x20;
		}
		if (classData.method_10())
		{
			value |= 0x40;
		}
		if (classData.method_28())
		{
			value |= 0x80;
		}
		switch (classData.method_12())
		{
		case SnapMode.Item2:
			value |= 256;
			break;
		case SnapMode.Item1:
			value |= 512;
			break;
		}
		if (classData.method_14())
		{
			value |= 0x400;
		}
		if (classData.method_16())
		{
			value |= 0x800;
		}
		if (classData.method_18())
		{
			value |= 0x1000;
		}
		if (classData.method_20())
		{
			value |= 0x2000;
		}
		if (classData.method_22())
		{
			value |= 0x4000;
		}
		if (classData.method_24())
		{
			value |= 0x8000;
		}
		Array.Copy(BitConverter.GetBytes(value), 0, byte_0, offset, 2);
		// The step is 4 after a 2-byte write, so the second flag word lands at 46, int_7 at 48 and
		// the string at 50.
		offset += 4;
		value = 0;
		if (classData.method_26())
		{
			value |= 1;
		}
		if (classData.method_0())
		{
			value |= 2;
		}
		Array.Copy(BitConverter.GetBytes(value), 0, byte_0, offset, 2);
		offset += 2;
		Array.Copy(BitConverter.GetBytes(classData.int_7), 0, byte_0, offset, 2);
		offset += 2;
		BlobReader.smethod_8(byte_0, offset, array, classData.string_0);
	}
}

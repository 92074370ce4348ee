/*
 * Builds a 4-byte record of type 549 whose tag byte and 16-bit value are filled in by
 * WriteTaggedValue.
 */
using System;

internal class FixedHeaderWriter : PacketBase
{
	internal FixedHeaderWriter()
	{
		base.SetRecordType(549);
		base.SetLength(4);
		Data = new byte[4]
		{
			0,
			0,
			byte.MaxValue,
			0
		};
	}

	internal void WriteTaggedValue(byte tag, ushort value)
	{
		Data[0] = tag;
		byte[] array = BitConverter.GetBytes(value);
		Array.Copy(array, 0, Data, 2, 2);
	}
}

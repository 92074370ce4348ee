/*
 * Builds a 4-byte payload with A_1 as a ushort at offset 0, and byte 2 set to 1 if A_0 is true,
 * else 2.
 */
using System;

internal  class TypedHeaderWriter : PacketBase
{
	internal  TypedHeaderWriter(bool A_0, int A_1)
	{
		fyz((short)4163);
		fyv(4);
		fyr = new byte[4];
		if (A_0)
		{
			fyr[2] |= 1;
		}
		else
		{
			fyr[2] = 2;
		}
		Array.Copy(BitConverter.GetBytes((ushort)A_1), 0, fyr, 0, 2);
	}
}

/*
 * Builds type-159 packets whose 8-byte payload holds first at offset 0 and second at offset 4.
 */
using System;

internal class PairPacket : TaggedPayload
{
	internal PairPacket()
	{
		typeCode = 159;
	}

	internal void WritePair(uint first, int second)
	{
		payload = new byte[8];
		System.Array.Copy(System.BitConverter.GetBytes(first), 0, payload, 0, 4);
		System.Array.Copy(System.BitConverter.GetBytes(second), 0, payload, 4, 4);
	}
}

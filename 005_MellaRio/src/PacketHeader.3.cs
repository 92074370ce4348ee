/*
 * Builds a type-2192 record whose payload repeats the type in its first two bytes and stores three
 * source values at offsets 12, 16 and 20.
 */
using System;

internal class PacketHeader : BiffRecord
{
	internal PacketHeader(IHeaderSource source)
	{
		ᜁ((short)2192);
		ᜂ(24);
		epn = new byte[(int)ᜋ()];
		epn[0] = 144;
		epn[1] = 8;
		Array.Copy(BitConverter.GetBytes(PacketCodec.ᜀ(source.ᜄ())), 0, epn, 12, 4);
		Array.Copy(BitConverter.GetBytes(source.ᜁ()), 0, epn, 16, 4);
		Array.Copy(BitConverter.GetBytes(source.mky), 0, epn, 20, 4);
	}
}

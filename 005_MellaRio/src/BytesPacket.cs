/*
 * Packs aail as a type-351 payload: the length at byte 1, the data from byte 5, then four zero
 * bytes; a null aail gives nine zero bytes.
 */
using System;

internal class BytesPacket : TaggedPayload
{
	internal BytesPacket(BlobSource source)
	{
		typeCode = 351;
		int length = 0;
		if (source.aail != null)
		{
			length = source.aail.Length;
		}
		payload = new byte[5 + length + 4];
		if (source.aail != null)
		{
			System.Array.Copy(System.BitConverter.GetBytes(length), 0, payload, 1, 4);
			System.Array.Copy(source.aail, 0, payload, 5, length);
		}
	}
}

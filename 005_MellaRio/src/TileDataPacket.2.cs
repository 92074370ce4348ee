/*
 * SetTileData sizes the buffer as the payload plus an 8-byte prefix holding the Bounds2 values and
 * a span product, then copies the payload in after that prefix.
 */
using System;

internal class TileDataPacket : BaseRecord
{
	internal TileDataPacket()
	{
		fyn(1212);
	}

	internal void SetTileData(Payload payload)
	{
		byte[] array = payload.adft();
		fyj((short)(array.Length + 8));
		fyf = new byte[(int)fyi()];
		Bounds2 bounds = payload.adfr();
		Array.Copy(BitConverter.GetBytes((ushort)bounds.adff), 0, fyf, 0, 2);
		Array.Copy(BitConverter.GetBytes((ushort)bounds.adfg), 0, fyf, 2, 2);
		fyf[4] = (byte)bounds.adfh;
		fyf[5] = (byte)bounds.adfi;
		// Stores the span product truncated to one byte. For example, adff 0 to adfg 3 and adfh 1
		// to adfi 2 give 4 * 2 = 8.
		fyf[7] = (byte)((bounds.adfg - bounds.adff + 1) * (bounds.adfi - bounds.adfh + 1));
		Array.Copy(array, 0, fyf, 8, array.Length);
	}
}

/*
 * Builds an eight-byte key in the inherited flv field from a 32-bit low part and a 32-bit high
 * part.
 */
using System;

// ReSharper disable InconsistentNaming

internal class ByteKeyBuilder : BaseRecord
{
	internal ByteKeyBuilder()
	{
		ᜁ = 159;
	}

	internal void SetKeyBytes(uint lowPart, int highPart)
	{
		flv = new byte[8];
		// Low part fills bytes 0–3 and high part bytes 4–7, each in BitConverter's machine byte
		// order.
		Array.Copy(BitConverter.GetBytes(lowPart), 0, flv, 0, 4);
		Array.Copy(BitConverter.GetBytes(highPart), 0, flv, 4, 4);
	}
}

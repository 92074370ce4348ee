/*
 * Builds a payload of row, column and format index. For non-empty text it adds the character
 * count, a flag byte and the bytes from NameValidator.ᜌ.
 */
using System;

internal class TextPacket : PacketBase
{
	internal TextPacket()
	{
		base.ᜁ(516);
	}

	internal void WriteHeaderWithText(ushort row, ushort column, ushort formatIndex, string text)
	{
		if (text != "")
		{
			byte[] array = NameValidator.ᜌ(text);
			base.ᜂ((short)(9 + array.Length));
			epv = new byte[ᜋ()];
			Array.Copy(BitConverter.GetBytes(row), 0, epv, 0, 2);
			Array.Copy(BitConverter.GetBytes(column), 0, epv, 2, 2);
			Array.Copy(BitConverter.GetBytes(formatIndex), 0, epv, 4, 2);
			Array.Copy(BitConverter.GetBytes((ushort)text.Length), 0, epv, 6, 2);
			// Flag 1 marks a byte count that differs from the character count: 3 characters
			// encoded as 6 bytes give a 15-byte payload with flag 1.
			if (text.Length != array.Length)
			{
				epv[8] = 1;
			}
			Array.Copy(array, 0, epv, 9, array.Length);
		}
		else
		{
			// Empty text still takes 9 bytes, with the length and flag left at zero.
			base.ᜂ(9);
			epv = new byte[ᜋ()];
			Array.Copy(BitConverter.GetBytes(row), 0, epv, 0, 2);
			Array.Copy(BitConverter.GetBytes(column), 0, epv, 2, 2);
			Array.Copy(BitConverter.GetBytes(formatIndex), 0, epv, 4, 2);
		}
	}

	internal void SetWordAt2(ushort value)
	{
		Array.Copy(BitConverter.GetBytes(value), 0, epv, 2, 2);
	}
}

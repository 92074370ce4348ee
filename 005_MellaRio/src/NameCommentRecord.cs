/*
 * Serializes a cell's two strings into epv. After bytes 0–1 (148, 8), offset 12 holds both
 * character counts as ushorts, and each string then follows as a flag byte plus its encoded bytes.
 */
using System;

internal class NameCommentRecord : PacketBase
{
	internal NameCommentRecord()
	{
		ᜁ(2196);
	}

	internal void Write(Cell cell)
	{
		string text = cell.ᜊ();
		string value = cell.mjr();
		ᜂ(16);
		byte[] array = NameValidator.ᜌ(text);
		byte[] array2 = NameValidator.ᜌ(value);
		ᜂ((short)(ᜋ() + (2 + array.Length + array2.Length)));
		epv = new byte[ᜋ()];
		epv[0] = 148;
		epv[1] = 8;
		int num = 12;
		Array.Copy(BitConverter.GetBytes((ushort)text.Length), 0, epv, num, 2);
		Array.Copy(BitConverter.GetBytes((ushort)value.Length), 0, epv, num + 2, 2);
		num += 4;
		// The flag is 1 when the encoded byte count differs from the character count, for example
		// 2 characters giving 4 bytes.
		if (array.Length != text.Length)
		{
			epv[num++] = 1;
		}
		else
		{
			epv[num++] = 0;
		}
		Array.Copy(array, 0, epv, num, array.Length);
		num += array.Length;
		if (array2.Length != value.Length)
		{
			epv[num++] = 1;
		}
		else
		{
			epv[num++] = 0;
		}
		Array.Copy(array2, 0, epv, num, array2.Length);
		num += array2.Length;
	}
}

/*
 * Packs a string as two bytes of character count in BitConverter byte order, a flag byte of 1,
 * then its UTF-16 little-endian bytes; "AB" yields 7 bytes.
 */
using System;
using System.Text;

internal class StringPacket
{
	private short length;

	private byte[] data;

	private byte flag;

	[System.Runtime.CompilerServices.SpecialName]
	internal byte[] Payload()
	{
		return data;
	}

	internal StringPacket(string text)
	{
		length = (short)text.Length;
		Build(text);
	}

	private void Build(string text)
	{
		byte[] bytes = Encoding.Unicode.GetBytes(text);
		flag = 1;
		data = new byte[bytes.Length + 3];
		Array.Copy(BitConverter.GetBytes((ushort)text.Length), 0, data, 0, 2);
		data[2] = flag;
		Array.Copy(bytes, 0, data, 3, bytes.Length);
	}
}

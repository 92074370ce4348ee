/*
 * Writes an 11-byte header followed by the author's UTF-16 bytes and one trailing zero byte.
 */
using System;
using System.Text;

internal class TextMessagePacket : RecordBase
{
	internal TextMessagePacket()
	{
		base.method_5(28);
	}

	internal void BuildTextPacket(ushort row, byte column, ushort objectId, bool isVisible, string author)
	{
		byte[] bytes = Encoding.Unicode.GetBytes(author);
		// For example, author "Ann" gives 6 bytes and a size of 18.
		base.method_1((short)(12 + bytes.Length));
		this.byte_0 = new byte[(int)base.method_0()];
		Array.Copy(BitConverter.GetBytes(row), 0, this.byte_0, 0, 2);
		this.byte_0[2] = column;
		if (isVisible)
		{
			this.byte_0[4] = 2;
		}
		Array.Copy(BitConverter.GetBytes(objectId), 0, this.byte_0, 6, 2);
		// This stores the char count rather than the byte count, and byte 10 is set to 1.
		Array.Copy(BitConverter.GetBytes((ushort)author.Length), 0, this.byte_0, 8, 2);
		this.byte_0[10] = 1;
		Array.Copy(bytes, 0, this.byte_0, 11, bytes.Length);
	}
}

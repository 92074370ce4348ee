/*
 * Builds a text payload with row, flags, index and character count in a header, followed by
 * UTF-16LE text starting at byte 11.
 */
using System;

internal class TextPacket : PacketBase
{
	internal TextPacket()
	{
		this.eos((short)28);
	}

	internal void WriteText(ushort row, byte flags, ushort index, bool isVisible, string text)
	{
		byte[] bytes;
		if (isVisible)
		{
			bytes = System.Text.Encoding.Unicode.GetBytes(text);
			this.eoo((short)(12 + bytes.Length));
			this.eok = new byte[this.eon()];
			Array.Copy(BitConverter.GetBytes(row), 0, this.eok, 0, 2);
			this.eok[2] = flags;
			// Only visible text sets byte 4 to 2; this is the only difference between the two
			// branches.
			this.eok[4] = 2;
		}
		else
		{
			bytes = System.Text.Encoding.Unicode.GetBytes(text);
			this.eoo((short)(12 + bytes.Length));
			this.eok = new byte[this.eon()];
			Array.Copy(BitConverter.GetBytes(row), 0, this.eok, 0, 2);
			this.eok[2] = flags;
		}
		Array.Copy(BitConverter.GetBytes(index), 0, this.eok, 6, 2);
		// This stores the character count, not the byte count, so "abc" gives 3 here but 6 encoded
		// bytes.
		Array.Copy(BitConverter.GetBytes((ushort)text.Length), 0, this.eok, 8, 2);
		this.eok[10] = 1;
		Array.Copy(bytes, 0, this.eok, 11, bytes.Length);
	}
}

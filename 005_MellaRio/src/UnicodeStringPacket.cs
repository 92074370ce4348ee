/*
 * Builds a packet buffer holding an eight-byte header, then the string's UTF-16 bytes copied in
 * from offset 8.
 */
using System;
using System.Text;

internal class UnicodeStringPacket : PacketBase
{
	internal UnicodeStringPacket()
	{
		base.foq((short)2136);
	}

	internal void WriteString(string value)
	{
		// Size is eight header bytes plus two per UTF-16 code unit, so "ab" gives 12.
		base.fom((short)(8 + value.Length * 2));
		base.foi = new byte[base.fol()];
		base.foi[0] = 88;
		base.foi[1] = 8;
		base.foi[2] = 0x12;
		base.foi[6] = (byte)value.Length;
		base.foi[7] = 1;
		byte[] bytes = Encoding.Unicode.GetBytes(value);
		Array.Copy(bytes, 0, base.foi, 8, bytes.Length);
	}
}

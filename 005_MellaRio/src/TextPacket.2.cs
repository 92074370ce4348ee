/*
 * Encodes the text once and writes it as a 7-byte header followed by the bytes. When header plus
 * data would reach 8224 bytes, the data is split into a first piece and continuation pieces, each
 * with a 5-byte header starting with 60.
 */
using System;

internal class TextPacket : BaseRecord
{
	private int charCount;

	private bool isSingleByte = true;

	internal TextPacket(string text)
	{
		fyn(519);
		fyf = RangeHelper.babp(text);
		charCount = text.Length;
		if (fyf != null)
		{
			// When the byte count equals the character count, each character took one byte; a null
			// encoding leaves the flag true.
			isSingleByte = fyf.Length == text.Length;
		}
	}

	internal override void __n5feceb66ffc86f38d952786c(PacketWriter writer)
	{
		if (fyf == null)
		{
			// With no encoded bytes, only the header is written, declaring 3 bytes and zero
			// characters.
			fyf = new byte[7];
			fyf[0] = 7;
			fyf[1] = 2;
			fyf[2] = 3;
			writer.aawh(fyf);
		}
		else
		{
			int num = 3 + fyf.Length;
			byte[] array = new byte[7];
			array[0] = 7;
			array[1] = 2;
			Array.Copy(BitConverter.GetBytes(charCount), 0, array, 4, 2);
			if (!isSingleByte)
			{
				array[6] = 1;
			}
			if (num < 8224)
			{
				Array.Copy(BitConverter.GetBytes(3 + fyf.Length), 0, array, 2, 2);
				writer.aawh(array);
				writer.aawh(fyf);
				return;
			}
			// Keeps every declared length at or below 8224. For example, 20000 single-byte bytes
			// are written as pieces of 8221, 8223 and then 3556 bytes.
			int num2 = isSingleByte ? 8221 : 8220;
			Array.Copy(BitConverter.GetBytes(3 + num2), 0, array, 2, 2);
			writer.aawh(array);
			writer.aawh(fyf, 0, num2);
			int chunkSize = isSingleByte ? 8223 : 8222;
			byte[] array2 = new byte[5];
			array2[0] = 60;
			if (!isSingleByte)
			{
				array2[4] = 1;
			}
			int i;
			for (i = num2; i < fyf.Length; i += chunkSize)
			{
				int num3 = fyf.Length - i;
				if (num3 > chunkSize)
				{
					num3 = chunkSize;
				}
				Array.Copy(BitConverter.GetBytes(1 + num3), 0, array2, 2, 2);
				writer.aawh(array2);
				writer.aawh(fyf, i, num3);
			}
		}
	}
}

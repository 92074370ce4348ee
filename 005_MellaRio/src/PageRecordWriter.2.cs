/// <summary>
/// Builds a record's byte buffer epn from a raw byte slice, a flagged string, one cell range or a
/// list of cell ranges. Long strings are split: each full chunk is handed to ᜀ(continueWriter), and
/// the last part stays in epn.
/// </summary>
internal class PageRecordWriter : BiffRecord
{
	internal PageRecordWriter()
	{
		ᜁ(60);
	}
	internal void WriteBytes(byte[] array, int offset, int length)
	{
		ᜂ((short)length);
		epn = new byte[length];
		System.Array.Copy(array, offset, epn, 0, length);
	}
	internal void WriteUnicodeString(string text, ContinueRecordWriter continueWriter)
	{
		bool compressed = true;
		byte[] bytes = System.Text.Encoding.Unicode.GetBytes(text);
		for (int index = 0; index < bytes.Length / 2; index++)
		{
			// Encoding.Unicode is little-endian, so the odd byte of each pair is the high byte;
			// "Aé" gives 41 00 E9 00 and shrinks to 41 E9, while "Ω" gives A9 03 and stays two
			// bytes per character.
			if (bytes[2 * index + 1] != 0)
			{
				compressed = false;
				break;
			}
		}
		if (compressed)
		{
			byte[] singleBytes = new byte[text.Length];
			for (int index = 0; index < text.Length; index++)
			{
				singleBytes[index] = bytes[2 * index];
			}
			bytes = singleBytes;
		}
		int offset = 0;
		int remaining = bytes.Length - offset;
		// Each chunk begins with a flag byte, 0 for single-byte text and 1 for UTF-16, which is
		// why one is added to the remaining count.
		while (remaining + 1 > 8224)
		{
			if (compressed)
			{
				ᜂ(8224);
				epn = new byte[(int)ᜋ()];
				epn[0] = 0;
			}
			else
			{
				ᜂ(8223);
				epn = new byte[(int)ᜋ()];
				epn[0] = 1;
			}
			System.Array.Copy(bytes, offset, epn, 1, (int)ᜋ() - 1);
			offset += (int)ᜋ() - 1;
			ᜀ(continueWriter);
			remaining = bytes.Length - offset;
		}
		ᜂ((short)(remaining + 1));
		epn = new byte[(int)ᜋ()];
		epn[0] = (byte)(compressed ? 0 : 1);
		System.Array.Copy(bytes, offset, epn, 1, (int)ᜋ() - 1);
	}
	internal void WriteCellRange(ushort first, ushort second)
	{
		ᜂ(16);
		epn = new byte[16];
		// Offsets 2 and 10 both get first and offset 8 gets second; every other byte of the 16
		// stays zero.
		System.Array.Copy(System.BitConverter.GetBytes(first), 0, epn, 2, 2);
		System.Array.Copy(System.BitConverter.GetBytes(second), 0, epn, 8, 2);
		System.Array.Copy(System.BitConverter.GetBytes(first), 0, epn, 10, 2);
	}
	internal void WriteCellRanges(System.Collections.ArrayList ranges)
	{
		ᜂ((short)(ranges.Count * 8));
		epn = new byte[(int)ᜋ()];
		int offset = 0;
		foreach (CellRange2 range in ranges)
		{
			// Each range takes an 8-byte slot, and only its first four bytes are set.
			System.Array.Copy(System.BitConverter.GetBytes((ushort)range.ᜀ), 0, epn, offset, 2);
			System.Array.Copy(System.BitConverter.GetBytes((ushort)range.ᜁ), 0, epn, offset + 2, 2);
			offset += 8;
		}
	}
}

/*
 * Writes a raw payload as record type 77, continuing any overflow past 8224 bytes in type-60
 * records.
 */
using System;

internal class PrinterSettingsRecord : BiffRecord
{
	internal PrinterSettingsRecord()
	{
		ᜁ((short)77);
	}

	internal void SetPayload(byte[] payload)
	{
		epn = payload;
	}

	internal override void WriteTo(ContinueRecordWriter writer)
	{
		byte[] header = new byte[6];
		header[0] = 77;
		// The length counts the two zero bytes after the header, so a 100-byte payload writes 102.
		if (epn.Length + 2 <= 8224)
		{
			Array.Copy(BitConverter.GetBytes(epn.Length + 2), 0, header, 2, 2);
			writer.ᜀ(header);
			writer.ᜀ(epn);
			return;
		}
		Array.Copy(BitConverter.GetBytes((short)8224), 0, header, 2, 2);
		writer.ᜀ(header);
		writer.ᜀ(epn, 8222);
		// The first record held two zero bytes plus 8222 payload bytes, and each later chunk
		// carries up to 8224.
		int offset = 8222;
		header = new byte[4];
		header[0] = 60;
		while (offset < epn.Length)
		{
			int length = epn.Length - offset;
			if (length <= 8224)
			{
				Array.Copy(BitConverter.GetBytes(length), 0, header, 2, 2);
				writer.ᜀ(header);
				writer.ᜀ(epn, offset, length);
				offset += length;
				return;
			}
			Array.Copy(BitConverter.GetBytes((short)8224), 0, header, 2, 2);
			writer.ᜀ(header);
			writer.ᜀ(epn, offset, 8224);
			offset += 8224;
		}
	}
}

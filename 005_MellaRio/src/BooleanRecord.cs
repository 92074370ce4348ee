/*
 * Encodes a sheet as a ten-byte payload, with the hidden flag in byte 0 and the sheet index at
 * bytes 2 to 5.
 */
using System;

internal class BooleanRecord : SerializableRecord
{
	internal BooleanRecord()
	{
		Kind = 141;
	}

	internal void EncodeFlags(Worksheet2 sheet)
	{
		Payload = new byte[10];
		byte flags = 0;
		if (sheet.IsHidden())
		{
			flags |= 1;
		}
		Payload[0] = flags;
		Array.Copy(BitConverter.GetBytes(sheet.GetIndex()), 0, Payload, 2, 4);
	}
}

/*
 * Builds record payloads in the epv buffer. Each setter reallocates epv, stamps bytes 0–1 with 158
 * and 8, and fills fields from offset 12. The two static WriteProperty overloads each encode one
 * tagged property and return its byte size.
 */
using System;

internal class ChartFrtRecord : PacketBase
{
	internal ChartFrtRecord()
	{
		ᜁ(2206);
	}

	internal void SetData(byte[] data)
	{
		ᜂ((short)(20 + data.Length));
		epv = new byte[ᜋ()];
		epv[0] = 158;
		epv[1] = 8;
		// The payload length goes at offset 12 as a 4-byte integer, and the payload bytes follow
		// from offset 16.
		Array.Copy(BitConverter.GetBytes(data.Length), 0, epv, 12, 4);
		Array.Copy(data, 0, epv, 16, data.Length);
	}

	internal void SetFlagProperty(IRecordSink sink)
	{
		ᜂ(30);
		epv = new byte[ᜋ()];
		epv[0] = 158;
		epv[1] = 8;
		int num = 12;
		epv[num] = 10;
		// Trace: byte 12 gets 10, then num jumps to 18, which gets 4, so the property starts at 20
		// (6 bytes for a bool, 8 for an int).
		num += 2 + 4;
		epv[num] = 4;
		num += 2;
		WriteProperty(!sink.ᜬ(), 82, epv, num);
	}

	internal void SetValueProperty(IRecordSink sink)
	{
		ᜂ(32);
		epv = new byte[ᜋ()];
		epv[0] = 158;
		epv[1] = 8;
		int num = 12;
		epv[num] = 12;
		num += 2 + 4;
		epv[num] = 4;
		num += 2;
		WriteProperty(sink.kbz(), 81, epv, num);
	}

	internal static int WriteProperty(int value, byte propertyId, byte[] buffer, int offset)
	{
		buffer[offset] = 4;
		buffer[offset + 2] = propertyId;
		Array.Copy(BitConverter.GetBytes(value), 0, buffer, offset + 4, 4);
		return 8;
	}

	internal static int WriteProperty(bool value, byte propertyId, byte[] buffer, int offset)
	{
		buffer[offset] = 2;
		buffer[offset + 2] = propertyId;
		if (value)
		{
			buffer[offset + 4] = 0;
		}
		return 6;
	}
}

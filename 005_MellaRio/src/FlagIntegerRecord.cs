/*
 * Five-byte type-363 record: a four-byte format index, then a percent flag byte of 0 or 1.
 */
using System;

internal class FlagIntegerRecord : TaggedPayload
{
	internal FlagIntegerRecord(int formatIndex, bool hasPercent)
	{
		typeCode = 363;
		payload = new byte[5];
		Array.Copy(BitConverter.GetBytes(formatIndex), 0, payload, 0, 4);
		if (hasPercent)
			this.payload[4] = 1;
		else
			this.payload[4] = 0;
	}
}

/*
 * Builds a six-byte type-534 record that holds a brush type and two picture flags.
 */
using System;

internal class FormatFlagsRecord : TaggedPayload
{
	internal FormatFlagsRecord(SheetContext3 data)
	{
		this.typeCode = 534;

		this.payload = new byte[6];
		Array.Copy(BitConverter.GetBytes(data.GetShapeSBrushType()), 0, this.payload, 0, 2);
		// Bytes 2, 3 and 5 stay zero.
		if (data.GetShapeSPictAuto())
		{
			this.payload[4] |= 0x02;
		}
		if (data.GetShapeSPicture())
		{
			this.payload[4] |= 0x01;
		}
	}
}

/*
 * Fills a 29-byte gja payload from the sheet's position data: two doubles, two 4-byte values and
 * one byte.
 */
using System;

internal partial class PositionPacket : RecordBase
{
	internal PositionPacket():base()
	{
		this.gjb = 151;
	}

	internal void WritePosition(Worksheet2 sheet)
	{
		PositionData position = sheet.juy();
		this.gja = new byte[29];
		Array.Copy(BitConverter.GetBytes((double)position.kdl()), 0, this.gja, 0, 8);
		Array.Copy(BitConverter.GetBytes((double)position.kdk()), 0, this.gja, 8, 8);
		Array.Copy(BitConverter.GetBytes(position.kde()), 0, this.gja, 16, 4);
		Array.Copy(BitConverter.GetBytes(position.kdj()), 0, this.gja, 20, 4);
		this.gja[24] = position.kdh();
		if (sheet.jvr())
		{
			// Bit 0 of byte 28 is set only when jvr returns true, and bytes 25 to 27 stay zero.
			this.gja[28] |= 1;
		}
	}
}

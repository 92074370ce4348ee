using System;

internal class MeasurementPacket : PacketBase
{
	internal MeasurementPacket()
	{
		packetId = 151;
	}

	/// <summary>
	/// Left and top are widened to 8-byte doubles. Bytes 25 to 27 stay zero, and byte 28 is zero
	/// unless the sheet is protected.
	/// </summary>
	internal void FillPayload(WorksheetRecord worksheet)
	{
		RangeCursor cursor = worksheet.PeekActiveRange();
		payload = new byte[29];
		Array.Copy(BitConverter.GetBytes((double)cursor.GetLeft()), 0, payload, 0, 8);
		Array.Copy(BitConverter.GetBytes((double)cursor.GetTop()), 0, payload, 8, 8);
		Array.Copy(BitConverter.GetBytes(cursor.GetWidth()), 0, payload, 16, 4);
		Array.Copy(BitConverter.GetBytes(cursor.GetHeight()), 0, payload, 20, 4);
		payload[24] = cursor.GetFlags();
		if (worksheet.IsProtected())
		{
			payload[28] |= 1;
		}
	}
}

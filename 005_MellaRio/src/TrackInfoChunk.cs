/*
 * Builds 12-byte packet 485 from the sheet's cell table: one scaled value in two forms, a second
 * value at 6, and flag bytes.
 */
using System;

internal class TrackInfoChunk : PacketBase
{
	internal TrackInfoChunk(WorksheetRecord sheet, WorkbookContext context)
	{
		hqq = 485;
		hqp = new byte[12];
		// With apvo 10 and stn 7, this gives (70+5)*256/7, truncated to 2742. The next value gives
		// 75/7 = 10.
		int val = (int)((sheet.GetCellTable().afqa().apvo() * context.aemy().stn() + 5.0) * 256.0 / context.aemy().stn());
		Array.Copy(BitConverter.GetBytes(val), 0, hqp, 0, 4);
		int val2 = (int)(sheet.GetCellTable().afqa().apvo() * context.aemy().stn() + 5.0) / context.aemy().stn();
		Array.Copy(BitConverter.GetBytes(val2), 0, hqp, 4, 2);
		Array.Copy(BitConverter.GetBytes((int)sheet.GetCellTable().afoi()), 0, hqp, 6, 2);
		byte b = 0;
		if (sheet.GetCellTable().afoi() == 0.0)
		{
			b |= 2;
		}
		hqp[8] = b;
		hqp[10] = sheet.GetCellTable().afpf();
		hqp[11] = sheet.GetCellTable().afpr();
	}
}

/*
 * Builds a fixed 16-byte record with code 2057. InitRecord fills the shared byte layout, and bytes
 * 4–5 depend on whether the format is Excel2010. Each constructor then sets bytes 2–3, either from
 * the sheet type or to fixed values.
 */
using System;

internal class StyleRecord : PacketBase
{
	internal StyleRecord(LineStyle3 sheetType, CellFormat5 format)
	{
		InitRecord(format);
		SetSheetType(sheetType);
		// This overwrites the byte 13 set by InitRecord, which is where this constructor's payload
		// differs from the format-only one.
		RecordData[13] = 3;
	}

	private void InitRecord(CellFormat5 format)
	{
		SetRecordCode(2057);
		SetDataLength((short)16);
		RecordData = new byte[16];
		RecordData[1] = 6;
		if (format == CellFormat5.Excel2010)
		{
			RecordData[4] = 124;
			RecordData[5] = 32;
		}
		else
		{
			RecordData[4] = 23;
			RecordData[5] = 25;
		}
		RecordData[6] = 205;
		RecordData[7] = 7;
		RecordData[8] = 201;
		RecordData[9] = 192;
		RecordData[12] = 6;
		RecordData[13] = 4;
	}

	internal StyleRecord(CellFormat5 format)
	{
		InitRecord(format);
		RecordData[2] = 5;
		RecordData[3] = 0;
	}

	private void SetSheetType(LineStyle3 sheetType)
	{
		switch (sheetType)
		{
		case LineStyle3.Worksheet:
			RecordData[2] = 16;
			RecordData[3] = 0;
			break;
		case LineStyle3.Chart:
			RecordData[2] = 32;
			RecordData[3] = 0;
			break;
		case LineStyle3.MacroSheet:
			RecordData[2] = 64;
			RecordData[3] = 0;
			break;
		// Any other sheet type is written the same way as Worksheet.
		default:
			RecordData[2] = 16;
			RecordData[3] = 0;
			break;
		}
	}

	internal void WriteIntValue(int value)
	{
		// This overwrites bytes 12–15, including the values InitRecord put at 12 and 13, in
		// platform byte order.
		Array.Copy(BitConverter.GetBytes(value), 0, RecordData, 12, 4);
	}
}

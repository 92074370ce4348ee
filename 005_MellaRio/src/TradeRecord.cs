/*
 * Fills an 18-byte type-574 record from a worksheet's window settings: options, top row, left
 * column, gridline color and two zoom values.
 */
#region Using Directives

using System;

#endregion

internal class TradeRecord : RecordBase
{
	#region Constructors

	internal TradeRecord(AccessMode2 mode)
	{
		SetRecordType(574);
		accessMode = mode;
		SetLength(18);
		data = new byte[18];
	}

	#endregion

	#region Methods

	private void SetTopRow(int row)
	{
		// Rows above 65535 are clamped so the 16-bit field holds its maximum.
		if (row > 65535)
		{
			row = 65535;
		}
		Array.Copy(BitConverter.GetBytes((ushort)row), 0, data, 2, 2);
	}

	private void SetLeftColumn(int column)
	{
		data[4] = (byte)column;
	}

	internal void FillFromTrade(Worksheet4 sheet)
	{
		Array.Copy(BitConverter.GetBytes(sheet.WindowOptions()), 0, data, 0, 2);
		if (sheet.IsPageBreakPreview())
		{
			data[1] |= 8;
		}
		SetTopRow(sheet.TopRow());
		SetLeftColumn(sheet.LeftColumn());
		int colorIndex = sheet.GridlineColorIndex();
		// An index of -1 stores 64 in the gridline byte.
		if (colorIndex == -1)
		{
			data[6] = 64;
		}
		else
		{
			data[6] = (byte)colorIndex;
		}
		Array.Copy(BitConverter.GetBytes(sheet.ZoomValues()[1]), 0, data, 10, 2);
		Array.Copy(BitConverter.GetBytes(sheet.ZoomValues()[0]), 0, data, 12, 2);
	}

	#endregion
}

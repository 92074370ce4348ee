/*
 * Builds an 18-byte type-61 record from the workbook's active view. It writes four view
 * measurements, an option byte built from flags, the active sheet index, the first visible tab and
 * the view's padding. The setters adjust single option bits afterwards or overwrite the sheet
 * index and tab slots.
 */
#region Using Directives

using System;

#endregion

internal class StatusRecord : RecordBase
{
	#region Constructors

	internal StatusRecord(Workbook3 workbook)
	{
		SetRecordType(61);
		SetLength(18);
		data = new byte[18];
		CellFormat2 mstrtSheetView = workbook.GetBookViews().GetActiveView();
		Array.Copy(BitConverter.GetBytes((ushort)mstrtSheetView.HeightTwips()), 0, data, 0, 2);
		Array.Copy(BitConverter.GetBytes((ushort)mstrtSheetView.TopMarginTwips()), 0, data, 2, 2);
		Array.Copy(BitConverter.GetBytes((ushort)mstrtSheetView.LeftMarginTwips()), 0, data, 4, 2);
		Array.Copy(BitConverter.GetBytes((ushort)mstrtSheetView.BottomMarginTwips()), 0, data, 6, 2);
		data[14] = 1;
		data[16] = 88;
		data[17] = 2;
		Array.Copy(BitConverter.GetBytes((ushort)workbook.ActiveSheetIndex()), 0, data, 10, 2);
		Array.Copy(BitConverter.GetBytes((ushort)workbook.FirstVisibleTab()), 0, data, 12, 2);
		// Writes over the 88 and 2 placed in bytes 16 and 17 just above.
		Array.Copy(BitConverter.GetBytes((ushort)mstrtSheetView.Padding()), 0, data, 16, 2);
		if (mstrtSheetView.Underlined())
		{
			data[8] |= 1;
		}
		if (mstrtSheetView.FontEmbedded())
		{
			data[8] |= 2;
		}
		if (mstrtSheetView.Bold())
		{
			data[8] |= 8;
		}
		if (mstrtSheetView.Italic())
		{
			data[8] |= 16;
		}
		if (mstrtSheetView.AutoSize())
		{
			data[8] |= 32;
		}
	}

	#endregion

	#region Methods

	internal void SetDeviceId(ushort value)
	{
		Array.Copy(BitConverter.GetBytes(value), 0, data, 10, 2);
	}

	/// <summary>
	/// Uses bit 3 of byte 8, the same bit the constructor sets from Bold.
	/// </summary>
	internal void SetReduceOnly(bool enabled)
	{
		if (enabled)
		{
			data[8] |= 8;
		}
		else
		{
			data[8] &= 247;
		}
	}

	internal void SetHidden(bool enabled)
	{
		if (enabled)
		{
			data[8] |= 16;
		}
		else
		{
			data[8] &= 239;
		}
	}

	internal void SetTrigger(bool enabled, int value)
	{
		if (enabled)
		{
			data[8] |= 32;
		}
		else
		{
			data[8] &= 223;
		}
		// Only the first two bytes of value's encoding are copied, and they overwrite the first
		// visible tab.
		Array.Copy(BitConverter.GetBytes(value), 0, data, 12, 2);
	}

	#endregion
}

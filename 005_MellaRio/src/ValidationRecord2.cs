using System;

internal class ValidationRecord2 : PacketBase
{
internal ValidationRecord2()
{
	SetRecordType(2187);
}
/// <summary>
/// Fills a 16-byte record with the third zoom value, or 100 without zoom values, and a view flag
/// byte.
/// </summary>
internal void WriteHeader(Worksheet2 sheet)
{
	SetDataLength(16);
	Data = new byte[(int)GetDataLength()];
	Data[0] = 139;
	Data[1] = 8;
	if (sheet.GetZoomValues() != null)
	{
		Array.Copy(BitConverter.GetBytes((ushort)sheet.GetZoomValues()[2]), 0, Data, 12, 2);
	}
	else
	{
		Data[12] = 100;
	}
	// Base value 64; bit 0 marks page-layout view, bit 1 a visible ruler.
	Data[14] = 64;
	if (sheet.GetViewMode() == BookState.PageLayout)
	{
		Data[14] |= 1;
	}
	if (sheet.IsRulerVisible())
	{
		Data[14] |= 2;
	}
}
}

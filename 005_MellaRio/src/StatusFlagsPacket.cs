/*
 * Builds a six-byte record from CellData: start angle and donut hole size as ushorts, then a flag
 * byte.
 */
using System;

internal partial class StatusFlagsPacket : PacketBase
{
internal StatusFlagsPacket(CellData cellData)
{
	SetRecordType(4121);
	SetDataLength(6);
	Data = new byte[6];
	Array.Copy(BitConverter.GetBytes((ushort)cellData.GetStartAngle()), 0, Data, 0, 2);
	Array.Copy(BitConverter.GetBytes((ushort)cellData.GetDonutHoleSize()), 0, Data, 2, 2);
	// Bit 1 is set by default; bit 0 marks shadow.
	Data[4] = 2;
	if (cellData.HasShadow())
	{
		Data[4] |= 1;
	}
	if (!cellData.ShowLeaderLines())
	{
		// Clears bit 1 (value 2) when leader lines are hidden.
		Data[4] &= 253;
	}
}
}

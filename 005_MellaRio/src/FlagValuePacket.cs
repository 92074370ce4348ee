/*
 * Packs a cell value into five bytes: the four bytes BitConverter gives in machine byte order,
 * then one flag byte (1 for true, 0 for false).
 */
using System;

internal class FlagValuePacket : MessageBase
{
	internal FlagValuePacket()
	{
		Code = 369;
	}

	internal void SerializeValue(CellValue4 cellValue)
	{
		Data = new byte[5];
		Array.Copy(BitConverter.GetBytes(cellValue.Value), 0, Data, 0, 4);
		Data[4] = (((bool)cellValue.Flag) ? ((byte)1) : ((byte)0));
	}
}

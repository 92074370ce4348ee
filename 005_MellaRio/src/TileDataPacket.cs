/*
 * Builds a packet of type 0x4bc: an 8-byte header describing a cell range, followed by the cell
 * format's own data.
 */
using System;

internal class TileDataPacket : PacketBase
{
	internal TileDataPacket()
	{
		this.SetType(0x4bc);
	}

	internal void BuildTile(CellFormat4 format)
	{
		byte[] val = format.GetData();
		this.SetLength((short)(val.Length + 8));
		this.Data = new byte[this.GetLength()];
		CellBounds val2 = format.GetBounds();
		Array.Copy(BitConverter.GetBytes((ushort)val2.FirstRow), 0, this.Data, 0, 2);
		Array.Copy(BitConverter.GetBytes((ushort)val2.LastRow), 0, this.Data, 2, 2);
		this.Data[4] = (byte)val2.FirstColumn;
		this.Data[5] = (byte)val2.LastColumn;
		// Byte 7 holds the cell count, cut to one byte: rows 0 to 1 and columns 0 to 2 give 2 × 3
		// = 6. Byte 6 stays zero.
		this.Data[7] = (byte)((val2.LastRow - val2.FirstRow + 1) * (val2.LastColumn - val2.FirstColumn + 1));
		Array.Copy(val, 0, this.Data, 8, val.Length);
	}
}

/*
 * Builds a record of type 1212 whose payload is an 8-byte bounds header followed by the tile's
 * data bytes.
 */
using System;

internal class TileBlockPacket : RecordBase2
{
	internal TileBlockPacket()
	{
		RecordType((short)1212);
	}

	internal void WriteTile(TileData tile)
	{
		byte[] spansheetDVRefData = tile.GetData();

		// The size counts the tile data plus the 8-byte header.
		DataSize((short)(spansheetDVRefData.Length + 8));
		this.RecordData = new byte[DataSize()];

		ArrowTheme b = tile.GetBounds();

		Array.Copy(BitConverter.GetBytes((ushort)b.Left), 0, this.RecordData, 0, 2);
		Array.Copy(BitConverter.GetBytes((ushort)b.Right), 0, this.RecordData, 2, 2);
		this.RecordData[4] = (byte)b.Top;
		this.RecordData[5] = (byte)b.Bottom;
		// Byte 6 stays zero. Byte 7 holds the cell count, cut to one byte; for example, columns
		// 0–3 and rows 0–1 give 4*2=8.
		this.RecordData[7] = (byte)((b.Right - b.Left + 1) * (b.Bottom - b.Top + 1));
		Array.Copy(spansheetDVRefData, 0, this.RecordData, 8, spansheetDVRefData.Length);
	}
}

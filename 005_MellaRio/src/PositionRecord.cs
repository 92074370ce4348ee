/*
 * Encodes an id and a one-cell range into a 36-byte payload, with the cell's row and column used
 * for both corners.
 */
using System;

internal class PositionRecord : SerializableRecord
{
	internal PositionRecord(int id, CellValue4 cell)
	{
		Kind = 635;
		Payload = new byte[36];
		CellBounds bounds = default(CellBounds);
		bounds.Top = cell.GetRow();
		bounds.Bottom = cell.GetRow();
		bounds.Left = cell.GetColumn();
		bounds.Right = cell.GetColumn();
		Array.Copy(BitConverter.GetBytes(id), 0, Payload, 0, 4);
		BinarySerializer.WriteBounds(bounds, Payload, 4);
	}
}

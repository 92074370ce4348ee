/*
 * Builds a payload of 12 bytes plus 16 per cell item, with the range hash at offset 0 and the
 * items written from offset 8.
 */
using System;

internal class TableRecordWriter : BiffRecordBase
{
	internal TableRecordWriter()
	{
		base.Id = 461;
	}

	internal void WriteTable(CellRangeContext cells)
	{
		this._data = new byte[12 + cells.Items.Count * 16];
		Array.Copy(BitConverter.GetBytes(cells.GetHash()), 0, this._data, 0, 4);
		BinaryHelper2.CopyValuesFrom(cells.Items, this._data, 8);
	}
}

/*
 * Builds an 18-byte payload holding the format's count in bytes 14 to 17.
 */
using System;

internal class CountRecordWriter : BiffRecordBase
{
	internal CountRecordWriter()
	{
		base.Id = 573;
	}

	internal void WriteCount(CellFormat7 format)
	{
		this._data = new byte[18];
		Array.Copy(BitConverter.GetBytes(format.Count), 0, this._data, 14, 4);
	}
}

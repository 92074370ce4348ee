/*
 * Builds a record with code 39 from one cell: a 9-byte header holding the cell id, a flags byte
 * and the count minus one, followed by the caption, a binary block, a second text and, for
 * extended long-form cells, four more texts. WriteRecord first sums the byte size, then allocates
 * _data and writes the fields in the same order, so both passes must stay in step.
 */
using System;

internal class RecordWriter2 : BaseRecord
{
	/// <summary>
	/// Written as the 4-byte header of a null text, taking the same room GetTextSize counts for
	/// null.
	/// </summary>
	private static readonly byte[] EmptyTextMarker = new byte[4] { 255, 255, 255, 255 };

	internal RecordWriter2()
	{
		RecordCode = 39;
	}

	internal void WriteRecord(Cell cell)
	{
		int size = 9;
		string caption = cell.GetCaption();
		size += GetTextSize(caption);
		byte[] binaryData = cell.GetBinaryData();
		byte[] dataCopy = null;
		if (binaryData == null)
		{
			// Without binary data, 8 bytes are reserved and left zero.
			size += 8;
		}
		else
		{
			dataCopy = new byte[binaryData.Length];
			Array.Copy(binaryData, 0, dataCopy, 0, binaryData.Length);
			size += dataCopy.Length;
		}
		size += GetTextSize(cell.GetSecondText());
		if (cell.HasExtendedData() && !cell.IsShortForm())
		{
			size += GetTextSize(cell.GetPrefix());
			size += GetTextSize(cell.GetSuffix());
			size += GetTextSize(cell.GetLabel());
			size += GetTextSize(cell.GetComment());
		}

		this._data = new byte[size];
		Array.Copy(BitConverter.GetBytes((int)cell.GetId()), 0, this._data, 0, 4);
		this._data[4] = cell.GetFlags();
		// The count is stored minus one, so a count of 1 is written as 0.
		Array.Copy(BitConverter.GetBytes(cell.GetCount() - 1), 0, this._data, 5, 4);
		int offset = 9;

		WriteText(caption, ref offset);
		if (dataCopy == null)
		{
			offset += 8;
		}
		else
		{
			Array.Copy(dataCopy, 0, this._data, offset, dataCopy.Length);
			offset += dataCopy.Length;
		}
		WriteText(cell.GetSecondText(), ref offset);
		// This test repeats the one in the sizing pass, so the buffer fits exactly what is
		// written.
		if (cell.HasExtendedData() && !cell.IsShortForm())
		{
			WriteText(cell.GetPrefix(), ref offset);
			WriteText(cell.GetSuffix(), ref offset);
			WriteText(cell.GetLabel(), ref offset);
			WriteText(cell.GetComment(), ref offset);
		}
	}

	private static int GetTextSize(string text)
	{
		if (text == null)
		{
			return 4;
		}
		// Four header bytes plus two per character, so "abc" takes 10 bytes.
		return text.Length * 2 + 4;
	}

	private void WriteText(string text, ref int offset)
	{
		if (text == null)
		{
			Array.Copy(EmptyTextMarker, 0, this._data, offset, 4);
			offset += 4;
		}
		else
		{
			BiffTextReader.WriteString(this._data, ref offset, text);
		}
	}
}

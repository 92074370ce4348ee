/*
 * Lays out a validation entry as one byte payload. The id, row index, three values and sheet index
 * sit in fixed slots. The name, title and message strings follow them, then three filler slots.
 * Any absent string is written as four 0xFF bytes.
 */
using System;

internal class DataValidationRecord : SerializableRecord
{
	internal DataValidationRecord(ValidationEntry data)
	{
		Kind = 347;
		// Starts at 48, which is the 24 fixed bytes plus six four-byte slots. The title and
		// message each add two bytes per character, so a title "Hi" gives 52.
		int size = 48;
		byte[] empty = new byte[4] { 255, 255, 255, 255 };
		string text = data.GetTitle();
		if (text != null)
		{
			size += text.Length * 2;
		}
		text = data.GetMessage();
		if (text != null)
		{
			size += text.Length * 2;
		}
		Payload = new byte[size];
		Array.Copy(BitConverter.GetBytes(data.Id), 0, Payload, 0, 4);
		int index = NumericHelper.ToInt32(data.GetRowIndex());
		Array.Copy(BitConverter.GetBytes(index), 0, Payload, 4, 4);
		Array.Copy(BitConverter.GetBytes(data.Values[0]), 0, Payload, 8, 4);
		Array.Copy(BitConverter.GetBytes(data.Values[1]), 0, Payload, 12, 4);
		Array.Copy(BitConverter.GetBytes(data.Values[2]), 0, Payload, 16, 4);
		// A sheet index of -1 leaves bytes 20 to 23 as zero.
		if (data.GetSheetIndex() != -1)
		{
			Array.Copy(BitConverter.GetBytes(data.GetSheetIndex()), 0, Payload, 20, 4);
		}
		int offset = 24;
		text = data.GetName();
		if (text != null)
		{
			BinarySerializer.WriteString(Payload, ref offset, text);
		}
		else
		{
			Array.Copy(empty, 0, Payload, offset, 4);
			offset += 4;
		}
		text = data.GetTitle();
		if (text != null)
		{
			BinarySerializer.WriteString(Payload, ref offset, text);
		}
		else
		{
			Array.Copy(empty, 0, Payload, offset, 4);
			offset += 4;
		}
		text = data.GetMessage();
		if (text != null)
		{
			BinarySerializer.WriteString(Payload, ref offset, text);
		}
		else
		{
			Array.Copy(empty, 0, Payload, offset, 4);
			offset += 4;
		}
		// The three trailing slots are 0xFF in every case.
		Array.Copy(empty, 0, Payload, offset, 4);
		offset += 4;
		Array.Copy(empty, 0, Payload, offset, 4);
		offset += 4;
		Array.Copy(empty, 0, Payload, offset, 4);
		offset += 4;
	}
}

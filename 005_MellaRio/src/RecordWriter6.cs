/*
 * Fills a record body from a cell's input description, using one of several layouts chosen by the
 * description's mode, and can also encode a workbook path. Bytes go into the inherited fyr array,
 * sized after fyv is called, and WriteRecords sends fyy(), fyu() and fyr to a ByteSink. When a
 * parameter list is too long for one record, WriteRichText splits the overflow into RecordWriter3
 * records held in extraRecords. WriteRecords writes those after the main record, so it must run
 * after the Write call that fills the body.
 */
using System;
using System.Text;

/// <summary>
/// Represents RecordWriter6 class.
/// </summary>
internal class RecordWriter6 : PacketBase
{
	/// <summary>
	/// Stays null unless WriteRichText needs more than one record. WriteRecords skips it when null
	/// or empty.
	/// </summary>
	System.Collections.ArrayList extraRecords;
	/// <summary>
	/// Constructor.
	/// </summary>
	internal RecordWriter6()
	{
		fyz((short)430);
	}

	/// <summary>
	/// Writes the parameter described by the given path.
	/// </summary>
	/// <param name="twovars"></param>
	/// <param name="_row"></param>
	internal void WriteCell(FilePath twovars, int _row)
	{
		// Modes not listed here leave fyr untouched, so the body stays whatever it was before.
		switch (twovars.Mode())
		{
			case ValueKind6.RowInput:
				// The cast wraps in the default unchecked context, so row 65536 is written as 0.
				WriteIndex((UInt16)_row);
				break;
			case ValueKind6.ColumnInput:
				WriteEmpty();
				break;
			case ValueKind6.ColumnRelative:
			case ValueKind6.RowRelative:
				WriteText(twovars.Path());
				break;
			case ValueKind6.Absolute:
				WriteRichText(twovars.Path(), twovars.Segments());
				break;
			default:
				break;
		}

	}
	/// <summary>
	/// Writes a row index.
	/// </summary>
	/// <param name="_row"></param>
	internal void WriteIndex(UInt16 _row)
	{
		fyv(4);
		fyr = new byte[4];
		
		// Little-endian low byte then high byte of the row. Bytes 2 and 3 are fixed constants.
		fyr[0] = BitConverter.GetBytes(_row)[0];
		fyr[1] = BitConverter.GetBytes(_row)[1];
		fyr[2] = 0x01;
		fyr[3] = 0x04;
	}
	/// <summary>
	/// Writes the fixed column marker.
	/// </summary>
	internal void WriteEmpty()
	{
		fyv(4);
		fyr = new byte[4];

		fyr[0] = 0x01;
		fyr[1] = 0x00;
		fyr[2] = 0x01;
		fyr[3] = 0x3A;
	}
	/// <summary>
	/// string to bytes
	/// </summary>
	/// <param name="text"></param>
	internal void WriteText(string text)
	{
		// The byte-3 flag is 0 when the encoded form has one byte per character, else 1. Bytes 0–1
		// stay zero here. For example, if bbkb returns 2 bytes for "AB", the length is 7, bytes
		// 2–3 hold 2, byte 4 is 0 and bytes 5–6 hold the data.
		byte[] res = NameValidator.bbkb(text);
		fyv((Int16)(5 + res.Length));
		fyr = new byte[fyu()];
		// GetBytes on an int gives four bytes; only the low two are copied.
		Array.Copy(BitConverter.GetBytes(text.Length), 0, fyr, 2, 2);
		fyr[4] = (byte)((text.Length == res.Length) ? 0 : 1); 
		Array.Copy(res, 0, fyr, 5, res.Length);
	}
	internal void WriteRichText(string text, string[] parameters)
	{
		// Sizing pass: the header takes 5 + res.Length bytes, and each parameter adds 3 + its
		// encoded length while the total stays within 8224. For example, with an 8200-byte header
		// and 10-byte parameters, the first parameter brings it to 8213. The second would reach
		// 8226, so first_index becomes 1.
		byte[] res = NameValidator.bbkb(text);
		fyv((Int16)(5 + res.Length));
		byte[][] r2 = new byte[parameters.Length][];
		int first_index = -1; //if all the parameters fit in this record, first_index will be -1.
		for (int i = 0; i < parameters.Length; i++)
		{
			// Parameters after the split point are still encoded here, because the continuation
			// pass reuses r2.
			r2[i] = NameValidator.bbkb(parameters[i]);
			if (first_index != -1)
			{
				continue;
			}
			int res2_len = 3 + ((r2[i] == null) ? 0 : r2[i].Length);
			if ((fyu() + res2_len) > 8224)
			{
				first_index = i;
			}
			else
			{
				fyv((Int16)(fyu() + (Int16)res2_len));
			}
		}
		int num = (first_index == -1) ? parameters.Length : first_index;
		fyr = new byte[fyu()];
		// Bytes 0–1 carry the full parameter count, including any parameters moved to continuation
		// records.
		Array.Copy(BitConverter.GetBytes((UInt16)parameters.Length), 0, fyr, 0, 2);
		Array.Copy(BitConverter.GetBytes((UInt16)text.Length), 0, fyr, 2, 2);
		fyr[4] = (byte)((text.Length == res.Length) ? 0 : 1);
		Array.Copy(res, 0, fyr, 5, res.Length);
		int curOffset = 5 + res.Length;
		for (int i = 0; i < num; i++)
		{
			Array.Copy(BitConverter.GetBytes((UInt16)parameters[i].Length), 0, fyr, curOffset, 2);
			if (r2[i] == null)
			{
				fyr[curOffset + 2] = (byte)0x00;
				curOffset += 3;
				continue;
			}
			else
			{
				fyr[curOffset + 2] = (byte)((parameters[i].Length == r2[i].Length) ? 0 : 1);
				Array.Copy(r2[i], 0, fyr, curOffset + 3, r2[i].Length);
				curOffset = curOffset + 3 + r2[i].Length;
			}
		}
		// Groups the remaining parameters into chunks of at most 8224 bytes, each laid out as a
		// 2-byte length, a flag byte, then the bytes. A chunk is flushed when the next item would
		// overflow it, and the last partial chunk is flushed after the loop.
		if (first_index != -1)
		{
			//need to split here
			extraRecords = new System.Collections.ArrayList();
			int beginIndex = first_index;
			int paramCount = 0;
			int itemByteCount = 0;
			while (first_index < parameters.Length)
			{
				itemByteCount = (3 + ((r2[first_index] == null) ? 0 : r2[first_index].Length));
				if ((paramCount + itemByteCount) > 8224)
				{
					byte[] newByteArray = new byte[paramCount];
					curOffset = 0;
					for (; beginIndex < first_index; beginIndex++)
					{
						Array.Copy(BitConverter.GetBytes((UInt16)parameters[beginIndex].Length), 0, newByteArray, curOffset, 2);
						if (r2[beginIndex] == null)
						{
							newByteArray[curOffset + 2] = (byte)0x00;
							curOffset += 3;
							continue;
						}
						else
						{
							newByteArray[curOffset + 2] = (byte)((parameters[beginIndex].Length == r2[beginIndex].Length) ? 0 : 1);
							Array.Copy(r2[beginIndex], 0, newByteArray, curOffset + 3, r2[beginIndex].Length);
							curOffset = curOffset + 3 + r2[beginIndex].Length;
						}
					}
					RecordWriter3 _product = new RecordWriter3();
					_product.fyz(newByteArray);
					extraRecords.Add(_product);
					paramCount = 0;
				}
				paramCount += itemByteCount;
				first_index++;
			}
			if (paramCount > 0)
			{
				curOffset = 0;
				byte[] lastByteArray = new byte[paramCount];
				for (int j = beginIndex; j < parameters.Length; j++)
				{
					Array.Copy(BitConverter.GetBytes((UInt16)parameters[j].Length), 0, lastByteArray, curOffset, 2);
					if (parameters[j] == null)
					{
						lastByteArray[curOffset + 2] = (byte)0x00;
						curOffset += 3;
						continue;
					}
					else
					{
						lastByteArray[curOffset + 2] = (byte)((parameters[j].Length == r2[j].Length) ? 0 : 1);
						Array.Copy(r2[j], 0, lastByteArray, curOffset + 3, r2[j].Length);
						curOffset = curOffset + 3 + r2[j].Length;
					}
				}
				RecordWriter3 _product = new RecordWriter3();
				_product.fyz(lastByteArray);
				extraRecords.Add(_product);
			}
		}
	}
	/// <summary>
	/// Writes the workbook path.
	/// </summary>
	/// <param name="path"></param>
	internal void WriteWorkbookPath(string path)
	{
		// The path is upper-cased before its bytes are copied with Encoding.ASCII. Each branch
		// ends with byte 6 after the name, then six bytes from RecordTableEnumerator.getString.
		path = path.ToUpper();
		string[] splitStrings = path.Split('\\');
		int curOffset = 12;

		if (splitStrings.Length == 1)
		{
			fyv((Int16)(7 + splitStrings[0].Length + 9));
			fyr = new byte[fyu()];
			Array.Copy(BitConverter.GetBytes((UInt16)(2 + splitStrings[0].Length)), 0, fyr, 2, 2);
			Array.Copy(Encoding.ASCII.GetBytes(splitStrings[0]), 0, fyr, 7, splitStrings[0].Length);
			fyr[7 + path.Length] = 6;
			string tep = MellaRio.Core.Spreadsheet.Collections.
				RecordTableEnumerator.getString("", curOffset);
			Array.Copy(Encoding.ASCII.GetBytes(tep), 0, fyr, splitStrings[0].Length + 10, 6);
			fyr[6] = 8;
		}
		else
		{
			// For a drive path, the colon and first separator are dropped and the other separators
			// become byte 3. For example, "C:\A\B.XLS" becomes "CA", byte 3, "B.XLS" (9 chars),
			// giving a 25-byte record with the 6 at index 16.
			if (path[1] == ':')
			{
				path = path.Replace('\\', (char)3);
				path = path[0] + path.Substring(3);
				fyv((Int16)(path.Length + 16));
				fyr = new byte[fyu()];
				fyr[6] = 1;
				Array.Copy(BitConverter.GetBytes((UInt16)(path.Length + 2)), 0, fyr, 2, 2);
				Array.Copy(Encoding.ASCII.GetBytes(path), 0, fyr, 7, path.Length);
				int _j = fyr.Length - 9;
				fyr[_j] = 6;
				string tep = MellaRio.Core.Spreadsheet.Collections.
					RecordTableEnumerator.getString("", curOffset);
				Array.Copy(Encoding.ASCII.GetBytes(tep), 0,
					fyr, _j + 3, 6);
			}
			else
			{
				// Relative path with separators: segments are joined by byte 3 and the name field
				// starts at offset 7.
				fyv((Int16)(path.Length + 16));
				fyr = new byte[fyu()];
				Array.Copy(BitConverter.GetBytes((UInt16)path.Length +
					2), 0, fyr, 2, 2);
				int i = 7;
				for (int j = 0; j < splitStrings.Length; ++j)
				{
					Array.Copy(Encoding.ASCII.GetBytes(splitStrings[j]), 0, fyr, i,
						splitStrings[j].Length);
					i += splitStrings[j].Length;
					if (j < splitStrings.Length - 1)
					{
						fyr[i] = 3;
						i++;
					}
				}
				fyr[6] = 8;
				fyr[i] = 6;
				string tep = MellaRio.Core.Spreadsheet.Collections.
					RecordTableEnumerator.getString("", curOffset);
				Array.Copy(Encoding.ASCII.GetBytes(tep), 0, fyr, i + 3, 6);
			}
		}
		// These two bytes are set the same way for every branch.
		fyr[0] = 1;
		fyr[5] = 1;
	}
	/// <summary>
	/// Writes this record and its continuation records.
	/// </summary>
	/// <param name="sink"></param>
	internal void WriteRecords(ByteSink sink)
	{
		// The 4-byte header is the two-byte value of fyy() followed by fyu(), then the body.
		byte[] res;
		res = new byte[fyr.Length + 4];
		Array.Copy(BitConverter.GetBytes(fyy()), 0, res, 0, 2);
		Array.Copy(BitConverter.GetBytes(fyu()), 0, res, 2, 2);
		Array.Copy(fyr, 0, res, 4, fyr.Length);
		sink.abrc(res);
		if (extraRecords != null)
		{
			if (extraRecords.Count!=0)
			{
				// Continuation records go to the same sink, in the order they were built.
				for (int i = 0; i < extraRecords.Count; i++)
				{
					RecordWriter3 _curFull = (RecordWriter3)(extraRecords[i]);
					_curFull.__n5feceb66ffc86f38d952786c(sink);
				}

			}
		}

	}
}

using System;
using System.Collections;
using System.Text;

/// <summary>
/// Builds the body of a link record, either from the kind of a source cell or from a file path.
/// Dispatch picks one writer per cell kind. WriteStrings lays out a file name and a list of sheet
/// names, and moves any names that do not fit into 8224 bytes into StringChunk records held in
/// chunks. WriteRecords then emits a 4-byte code and length header, the body, and each chunk in
/// order, so one of the writer methods must run before it.
/// </summary>
internal class FileLinkRecord : RecordBase
{
	/// <summary>
	/// Holds overflow records for sheet names that do not fit in the main body; it stays null
	/// unless WriteStrings splits the list.
	/// </summary>
	private ArrayList chunks;

	internal FileLinkRecord()
	{
		SetCode(430);
	}

	/// <summary>
	/// Kinds not listed leave data unset, so WriteRecords then emits only the header.
	/// </summary>
	internal void Dispatch(Cell3 cell, int sheetCount)
	{
		switch (cell.Kind())
		{
		case CellKind2.External:
			WriteStrings(cell.FileName(), cell.SheetNames());
			break;
		case CellKind2.Self:
			WriteIndex((ushort)sheetCount);
			break;
		case CellKind2.AddIn:
			WriteEmpty();
			break;
		case CellKind2.Dde:
		case CellKind2.Ole:
			WriteString(cell.FileName());
			break;
		}
	}

	internal void WriteIndex(ushort count)
	{
		SetLength(4);
		data = new byte[4];
		data[0] = BitConverter.GetBytes(count)[0];
		data[1] = BitConverter.GetBytes(count)[1];
		data[2] = 1;
		data[3] = 4;
	}

	internal void WriteEmpty()
	{
		SetLength(4);
		data = new byte[4];
		data[0] = 1;
		data[2] = 1;
		data[3] = 58;
	}

	/// <summary>
	/// Layout: two zero bytes, the 16-bit char count at offset 2, a flag at offset 4, then the
	/// encoded bytes. The flag is 0 when a 3-char value encodes to 3 bytes and 1 when it encodes to
	/// 6. A null or empty value leaves data unchanged.
	/// </summary>
	internal void WriteString(string value)
	{
		if (!string.IsNullOrEmpty(value))
		{
			byte[] valueBytes = StringHelper.GetStringBytes(value);
			SetLength((short)(5 + valueBytes.Length));
			data = new byte[GetLength()];
			Array.Copy(BitConverter.GetBytes(value.Length), 0, data, 2, 2);
			data[4] = (byte)((value.Length != valueBytes.Length) ? 1 : 0);
			Array.Copy(valueBytes, 0, data, 5, valueBytes.Length);
		}
	}

	internal void WriteStrings(string fileName, string[] sheetNames)
	{
		// A null or empty file name or a null list writes nothing, and data keeps its previous
		// value.
		if (string.IsNullOrEmpty(fileName) || sheetNames == null)
		{
			return;
		}
		byte[] nameBytes = StringHelper.GetStringBytes(fileName);
		// The length starts as the 5-byte name header plus the name bytes; sheet entries are added
		// to it below.
		SetLength((short)(5 + nameBytes.Length));
		byte[][] sheetBytes = new byte[sheetNames.Length][];
		// Stays -1 when all names fit. Otherwise it is the index of the first name that would push
		// the length past 8224, and that name and every later one go to chunks, even short ones.
		int splitIndex = -1;
		for (int i = 0; i < sheetNames.Length; i++)
		{
			sheetBytes[i] = StringHelper.GetStringBytes(sheetNames[i]);
			if (splitIndex == -1)
			{
				// Each entry costs 3 bytes (16-bit char count plus flag) plus its encoded bytes,
				// so a name encoded to 6 bytes adds 9.
				int itemLength = 3 + ((sheetBytes[i] == null) ? 0 : sheetBytes[i].Length);
				if (GetLength() + itemLength > 8224)
				{
					splitIndex = i;
				}
				else
				{
					SetLength((short)(GetLength() + (short)itemLength));
				}
			}
		}
		data = new byte[GetLength()];
		// The count stored is the full list length, including names that end up in chunks.
		Array.Copy(BitConverter.GetBytes((ushort)sheetNames.Length), 0, data, 0, 2);
		Array.Copy(BitConverter.GetBytes((ushort)fileName.Length), 0, data, 2, 2);
		data[4] = (byte)((fileName.Length != nameBytes.Length) ? 1 : 0);
		Array.Copy(nameBytes, 0, data, 5, nameBytes.Length);
		int offset = 5 + nameBytes.Length;
		int count = ((splitIndex == -1) ? sheetNames.Length : splitIndex);
		for (int j = 0; j < count; j++)
		{
			Array.Copy(BitConverter.GetBytes((ushort)sheetNames[j].Length), 0, data, offset, 2);
			// When a name encodes to no bytes, its entry keeps the char count with a zero flag and
			// carries no data.
			if (sheetBytes[j] == null)
			{
				data[offset + 2] = 0;
				offset += 3;
				continue;
			}
			data[offset + 2] = (byte)((sheetNames[j].Length != sheetBytes[j].Length) ? 1 : 0);
			Array.Copy(sheetBytes[j], 0, data, offset + 3, sheetBytes[j].Length);
			offset += 3 + sheetBytes[j].Length;
		}
		if (splitIndex == -1)
		{
			return;
		}
		// The remaining names are packed into chunks of at most 8224 bytes. chunkLength sums the
		// entries since the last flush, and splitIndex moves forward to mark the start of the next
		// chunk.
		int chunkLength = 0;
		chunks = new ArrayList();
		for (int k = splitIndex; k < sheetNames.Length; k++)
		{
			int itemLength = 3 + ((sheetBytes[k] == null) ? 0 : sheetBytes[k].Length);
			// If adding entry k would overflow, entries from splitIndex to k-1 are copied into a
			// chunk and counting restarts with entry k.
			if (chunkLength + itemLength > 8224)
			{
				byte[] chunk = new byte[chunkLength];
				offset = 0;
				for (; splitIndex < k; splitIndex++)
				{
					Array.Copy(BitConverter.GetBytes((ushort)sheetNames[splitIndex].Length), 0, chunk, offset, 2);
					if (sheetBytes[splitIndex] == null)
					{
						chunk[offset + 2] = 0;
						offset += 3;
						continue;
					}
					chunk[offset + 2] = (byte)((sheetNames[splitIndex].Length != sheetBytes[splitIndex].Length) ? 1 : 0);
					Array.Copy(sheetBytes[splitIndex], 0, chunk, offset + 3, sheetBytes[splitIndex].Length);
					offset += 3 + sheetBytes[splitIndex].Length;
				}
				StringChunk chunkRecord = new StringChunk();
				chunkRecord.SetData(chunk);
				chunks.Add(chunkRecord);
				chunkLength = 0;
			}
			chunkLength += itemLength;
		}
		if (chunkLength == 0)
		{
			return;
		}
		// The tail entries that never overflowed form the last chunk.
		offset = 0;
		byte[] lastChunk = new byte[chunkLength];
		for (; splitIndex < sheetNames.Length; splitIndex++)
		{
			Array.Copy(BitConverter.GetBytes((ushort)sheetNames[splitIndex].Length), 0, lastChunk, offset, 2);
			if (sheetNames[splitIndex] == null)
			{
				lastChunk[offset + 2] = 0;
				offset += 3;
				continue;
			}
			lastChunk[offset + 2] = (byte)((sheetNames[splitIndex].Length != sheetBytes[splitIndex].Length) ? 1 : 0);
			Array.Copy(sheetBytes[splitIndex], 0, lastChunk, offset + 3, sheetBytes[splitIndex].Length);
			offset += 3 + sheetBytes[splitIndex].Length;
		}
		StringChunk lastChunkRecord = new StringChunk();
		lastChunkRecord.SetData(lastChunk);
		chunks.Add(lastChunkRecord);
	}

	/// <summary>
	/// Upper-cases the path and splits it on backslashes. A single part, a path whose second char
	/// is a colon, and any other multi-part path each get their own layout. Every layout stores (2
	/// + text length) at offset 2, the text from offset 7, and a byte 6 followed by a fixed
	/// six-character ASCII string after the text. Bytes 0 and 5 are set to 1 at the end.
	/// </summary>
	internal void SetFilePath(string path)
	{
		string text = path.ToUpper();
		string[] parts = text.Split('\\');
		if (parts.Length == 1)
		{
			SetLength((short)(7 + parts[0].Length + 9));
			data = new byte[GetLength()];
			Array.Copy(BitConverter.GetBytes((ushort)(2 + parts[0].Length)), 0, data, 2, 2);
			Array.Copy(Encoding.ASCII.GetBytes(parts[0]), 0, data, 7, parts[0].Length);
			data[7 + text.Length] = 6;
			string s = "abcdef";
			Array.Copy(Encoding.ASCII.GetBytes(s), 0, data, parts[0].Length + 10, 6);
			data[6] = 8;
		}
		else if (text[1] == ':')
		{
			// Separators become byte 3, and the colon and first separator are dropped, so
			// "C:\A\B.XLS" becomes "CA", byte 3, "B.XLS".
			text = text.Replace('\\', '\u0003');
			char c = text[0];
			text = c + text.Substring(3);
			// 7 header bytes, the text, then 9 trailer bytes.
			SetLength((short)(text.Length + 16));
			data = new byte[GetLength()];
			data[6] = 1;
			Array.Copy(BitConverter.GetBytes((ushort)(text.Length + 2)), 0, data, 2, 2);
			Array.Copy(Encoding.ASCII.GetBytes(text), 0, data, 7, text.Length);
			int sheetOffset = data.Length - 9;
			data[sheetOffset] = 6;
			string s2 = "Sheet1";
			Array.Copy(Encoding.ASCII.GetBytes(s2), 0, data, sheetOffset + 3, 6);
		}
		else
		{
			SetLength((short)(text.Length + 16));
			data = new byte[GetLength()];
			Array.Copy(BitConverter.GetBytes((ushort)(2 + text.Length)), 0, data, 2, 2);
			int offset = 7;
			// The parts are joined with a byte 3 between them, so the stored text is as long as
			// the original path.
			for (int i = 0; i < parts.Length; i++)
			{
				Array.Copy(Encoding.ASCII.GetBytes(parts[i]), 0, data, offset, parts[i].Length);
				offset += parts[i].Length;
				if (i < parts.Length - 1)
				{
					data[offset] = 3;
					offset++;
				}
			}
			data[6] = 8;
			data[offset] = 6;
			string s3 = "abcdef";
			Array.Copy(Encoding.ASCII.GetBytes(s3), 0, data, offset + 3, 6);
		}
		data[0] = 1;
		data[5] = 1;
	}

	/// <summary>
	/// The header's length field comes from GetLength, even when no body bytes follow.
	/// </summary>
	internal void WriteRecords(RecordWriter writer)
	{
		byte[] buffer;
		if (data != null && data.Length != 0)
		{
			buffer = new byte[data.Length + 4];
			Array.Copy(BitConverter.GetBytes(GetCode()), 0, buffer, 0, 2);
			Array.Copy(BitConverter.GetBytes(GetLength()), 0, buffer, 2, 2);
			Array.Copy(data, 0, buffer, 4, data.Length);
		}
		else
		{
			buffer = new byte[4];
			Array.Copy(BitConverter.GetBytes(GetCode()), 0, buffer, 0, 2);
			Array.Copy(BitConverter.GetBytes(GetLength()), 0, buffer, 2, 2);
		}
		writer.Write(buffer);
		// Overflow chunks are written directly after the main record, in the order they were
		// created.
		if (chunks != null && chunks.Count != 0)
		{
			for (int i = 0; i < chunks.Count; i++)
			{
				((StringChunk)chunks[i]).WriteTo(writer);
			}
		}
	}
}

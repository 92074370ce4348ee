/*
 * Parses several kinds of binary workbook records from a RecordReader4 into the objects reached
 * through agep and ager. Most methods call ReadRecordBody and then decode little-endian fields
 * from agez with BitConverter. A record of type 60 that follows is read as more data for the same
 * list. Before deciding whether to continue, the methods read the next record type, and they call
 * reader.Seek(-2) so the record that stopped them is read again by the caller. ReadStringRecord
 * builds one book entry, fills in its file name, sheet names and names, appends it to the sup-book
 * list, and passes the type-89 records that follow to ReadCellRecords.
 */
using System;
using System.Collections;
using System.Text;

internal partial class RecordStreamReader
{
	/// <summary>
	/// Groups records into pivot-cache tokens until type 352 or 133 appears. Each record goes to
	/// AppendRecord, and agez is added to the Records of the token opened most recently.
	/// </summary>
	private void ReadRowBlock(RecordReader4 reader)
	{
		ArrayToken token = null;
		while (this.agew != 352 && this.agew != 133)
		{
			this.AppendRecord(reader, this.agew);
			ushort type = this.agew;
			if (type == 213)
			{
				// The new token is added to the collection and Count is raised by hand. Its
				// StreamId is read from bytes 4–5, and MaxStreamId keeps the largest id seen: ids
				// 3 then 1 leave it at 3.
				token = new ArrayToken(this.agep.GetPivotCaches());
				this.agep.GetPivotCaches().Add(token);
				this.agep.GetPivotCaches().Count++;
				token.Records = new ArrayList();
				token.StreamId = BitConverter.ToUInt16(this.agez, 4);
				if (token.StreamId > this.agep.GetPivotCaches().MaxStreamId)
				{
					this.agep.GetPivotCaches().MaxStreamId = token.StreamId;
				}
			}
			else if (type == 227)
			{
				// Bytes 4–5 set the source type on the token opened most recently.
				int sourceCode = BitConverter.ToUInt16(this.agez, 4);
				token.SourceType = ByteText.FromCode(sourceCode);
			}
			token.Records.Add(this.agez);
			this.agew = reader.ReadRecordType(this.agey);
		}
		// Steps back over the type that ended the loop so the caller reads it again.
		reader.Seek(-2);
	}

	private void ReadRangeTable(RecordReader4 reader)
	{
		EntryList3 books = this.agep.GetSupBooks();
		bool found = false;
		for (int index = 0; index < books.Count; index++)
		{
			if (books.GetEntry(index).IsInternal())
			{
				found = true;
				break;
			}
		}
		// The index is set to Count before the append, so it matches the new entry's position:
		// with 2 existing books it is 2.
		if (!found)
		{
			FormulaContext internalBook = new FormulaContext(ArgKind.Internal);
			this.agep.SetInternalBookIndex(books.Count);
			books.AppendEntry(internalBook);
		}

		this.ReadRecordBody(reader);
		ushort count = BitConverter.ToUInt16(this.agez, 0);
		// The list is cleared so that it holds only the triples from this record and its
		// continuations.
		this.agep.GetExternSheets().Clear();
		// Each triple takes 6 bytes after a 2-byte count. A count of 1370 gives 8222, so the
		// triples are read from this record alone. A count of 1371 gives 8228 and takes the path
		// that also reads continuation records. The inner loop also stops where the body ends.
		if (count * 6 + 2 <= 8224)
		{
			for (int i = 0; i < count && 6 * i + 8 <= this.agez.Length; i++)
			{
				ushort book = BitConverter.ToUInt16(this.agez, 6 * i + 2);
				ushort first = BitConverter.ToUInt16(this.agez, 6 * i + 4);
				ushort last = BitConverter.ToUInt16(this.agez, 6 * i + 6);
				this.agep.GetExternSheets().AddReference(book, first, last);
			}
			return;
		}

		// On this path the count is ignored and the body length decides: an 8224-byte body holds
		// 8222/6 = 1370 whole triples.
		int pairs = (this.agez.Length - 2) / 6;
		for (int j = 0; j < pairs; j++)
		{
			ushort book = BitConverter.ToUInt16(this.agez, 6 * j + 2);
			ushort first = BitConverter.ToUInt16(this.agez, 6 * j + 4);
			ushort last = BitConverter.ToUInt16(this.agez, 6 * j + 6);
			this.agep.GetExternSheets().AddReference(book, first, last);
		}
		// Continuation triples start at offset 0 with no count in front. The loop ends at the
		// first record that is not type 60.
		while (true)
		{
			this.agew = reader.ReadRecordType(this.agey);
			if (this.agew != 60)
			{
				reader.Seek(-2);
				return;
			}
			this.ReadRecordBody(reader);
			int entries = this.agez.Length / 6;
			for (int k = 0; k < entries; k++)
			{
				ushort book = BitConverter.ToUInt16(this.agez, 6 * k);
				ushort first = BitConverter.ToUInt16(this.agez, 6 * k + 2);
				ushort last = BitConverter.ToUInt16(this.agez, 6 * k + 4);
				this.agep.GetExternSheets().AddReference(book, first, last);
			}
		}
	}

	private void ReadStringRecord(RecordReader4 reader)
	{
		this.ReadRecordBody(reader);
		if (this.agep.GetSupBooks() == null)
		{
			this.agep.SetSupBooks(new EntryList3());
		}
		FormulaContext book = new FormulaContext();
		// In a 4-byte body, bytes 2–3 equal to 1,4 mark the internal book, and its index is the
		// position it will get when appended. Bytes 0, 2 and 3 equal to 1, 1, 58 mark an add-in.
		// Any other 4-byte body keeps the kind set by the constructor.
		if (this.agez.Length == 4)
		{
			if (this.agez[2] == 1 && this.agez[3] == 4)
			{
				book.SetKind(ArgKind.Internal);
				this.agep.SetInternalBookIndex(this.agep.GetSupBooks().Count);
			}
			else if (this.agez[0] == 1 && this.agez[2] == 1 && this.agez[3] == 58)
			{
				book.SetKind(ArgKind.AddIn);
			}
		}
		else
		{
			int sheetCount = BitConverter.ToUInt16(this.agez, 0);
			// The first ushort is the sheet count, and a count of zero makes the book Dde.
			book.SetKind(sheetCount == 0 ? ArgKind.Dde : ArgKind.External);
			int offset = 2;
			int length = BitConverter.ToUInt16(this.agez, offset);
			// Each string is a ushort character count, then a flag byte, then the characters; flag
			// 1 means two bytes per character. The length is clamped to the bytes that remain.
			if (this.agez[offset + 2] == 1)
			{
				length = Math.Min(length, (this.agez.Length - offset - 3) / 2);
				book.SetFileName(Encoding.Unicode.GetString(this.agez, offset + 3, length * 2));
				offset += 3 + length * 2;
			}
			else
			{
				length = Math.Min(length, this.agez.Length - offset - 3);
				// One-byte characters are widened into the low byte of each UTF-16 unit, so bytes
				// 61 62 become "ab".
				byte[] chars = new byte[2 * length];
				for (int i = 0; i < length; i++)
				{
					chars[2 * i] = this.agez[offset + 3 + i];
				}
				book.SetFileName(Encoding.Unicode.GetString(chars, 0, chars.Length));
				offset += 3 + length;
			}

			if (sheetCount != 0)
			{
				string[] sheetNames = new string[sheetCount];
				for (int index = 0; index < sheetCount; index++)
				{
					length = BitConverter.ToUInt16(this.agez, offset);
					if (this.agez[offset + 2] == 1)
					{
						length = Math.Min(length, (this.agez.Length - offset - 3) / 2);
						sheetNames[index] = Encoding.Unicode.GetString(this.agez, offset + 3, length * 2);
						offset += 3 + length * 2;
					}
					else
					{
						length = Math.Min(length, this.agez.Length - offset - 3);
						byte[] chars = new byte[2 * length];
						for (int i = 0; i < length; i++)
						{
							chars[2 * i] = this.agez[offset + 3 + i];
						}
						sheetNames[index] = Encoding.Unicode.GetString(chars, 0, chars.Length);
						offset += 3 + length;
					}
					// When offset reaches agex and names remain, reading continues in a type-60
					// record at offset 0. Any other record stops the loop, and the names not yet
					// read stay null.
					if (offset >= this.agex && index != sheetCount - 1)
					{
						this.agew = reader.ReadRecordType(this.agey);
						if (this.agew != 60)
						{
							reader.Seek(-2);
							break;
						}
						this.ReadRecordBody(reader);
						offset = 0;
					}
				}
				book.SetSheetNames(sheetNames);
			}
		}

		this.agew = reader.ReadRecordType(this.agey);
		while (this.agew == 35)
		{
			this.ReadRecordBody(reader);
			CellRecord name = new CellRecord(book);
			// Flags are read from byte 0 and position from bytes 2–5. Name data starts at byte 8.
			name.Flags(BitConverter.ToUInt16(this.agez, 0));
			name.Position(BitConverter.ToInt32(this.agez, 2));
			int position = 8;
			if (name.IsFlagOne())
			{
				name.BuiltInCode = this.agez[position];
				// Codes 0 through 13 each pass a RecordTableEnumerator.b result to Reference. Any
				// other code leaves Reference unset, and position still moves past the code byte.
				switch (this.agez[position])
				{
					case 0:
						name.Reference(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
						break;
					case 1:
						name.Reference(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
						break;
					case 2:
						name.Reference(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
						break;
					case 3:
						name.Reference(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
						break;
					case 4:
						name.Reference(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
						break;
					case 5:
						name.Reference(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
						break;
					case 6:
						name.Reference(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
						break;
					case 7:
						name.Reference(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
						break;
					case 8:
						name.Reference(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
						break;
					case 9:
						name.Reference(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
						break;
					case 10:
						name.Reference(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
						break;
					case 11:
						name.Reference(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
						break;
					case 12:
						name.Reference(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
						break;
					case 13:
						name.Reference(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
						break;
				}
				position++;
			}
			else if (this.agez[7] != 0)
			{
				// The character count comes from byte 6, and a nonzero byte 7 means two-byte
				// characters. Math.Max keeps the count from going below zero when the body is
				// shorter than 8 bytes.
				int length = Math.Min((int)this.agez[6], Math.Max(0, (this.agez.Length - 8) / 2));
				name.Reference(Encoding.Unicode.GetString(this.agez, 8, length * 2));
				position += length * 2;
			}
			else
			{
				int length = Math.Min((int)this.agez[6], Math.Max(0, this.agez.Length - 8));
				byte[] chars = new byte[2 * length];
				for (int i = 0; i < length; i++)
				{
					chars[2 * i] = this.agez[8 + i];
				}
				name.Reference(Encoding.Unicode.GetString(chars, 0, chars.Length));
				position += length;
			}

			// Any bytes after the name are kept as the raw payload.
			if (this.agez.Length - position > 0)
			{
				byte[] payload = new byte[this.agez.Length - position];
				Array.Copy(this.agez, position, payload, 0, payload.Length);
				name.RawPayload(payload);
			}
			// A Dde book whose first name has a 9-byte body is changed to Ole.
			if (book.GetKind() == ArgKind.Dde && book.GetNames().Count == 0 && this.agez.Length == 9)
			{
				book.SetKind(ArgKind.Ole);
			}
			book.GetNames().Add(name);
			this.agew = reader.ReadRecordType(this.agey);
		}
		reader.Seek(-2);
		// The book is appended before its type-89 records are read, and ReadCellRecords fills that
		// same object.
		this.agep.GetSupBooks().AppendEntry(book);

		this.agew = reader.ReadRecordType(this.agey);
		while (this.agew == 89)
		{
			this.ReadCellRecords(reader, book);
			this.agew = reader.ReadRecordType(this.agey);
		}
		reader.Seek(-2);
	}

	/// <summary>
	/// The header gives a row count and a sheet index, and a count of 0 returns at once. Each row
	/// is a type 90 or 60 record: byte 0 holds the last column, byte 1 the first column, bytes 2–3
	/// the row, and one typed value per column follows from offset 4.
	/// </summary>
	private void ReadCellRecords(RecordReader4 reader, FormulaContext book)
	{
		this.ReadRecordBody(reader);
		int count = BitConverter.ToUInt16(this.agez, 0);
		int sheetIndex = BitConverter.ToUInt16(this.agez, 2);
		if (count == 0)
		{
			return;
		}
		CellWriter2 sheet = book.GetSheet(sheetIndex);
		for (int index = 0; index < count; index++)
		{
			this.agew = reader.ReadRecordType(this.agey);
			if (this.agew != 90 && this.agew != 60)
			{
				reader.Seek(-2);
				return;
			}
			this.ReadRecordBody(reader);
			int firstColumn = this.agez[1];
			int lastColumn = this.agez[0];
			int row = BitConverter.ToUInt16(this.agez, 2);
			RecordBlock block = sheet.GetBlock(row);
			int offset = 4;
			int previous = -1;
			for (int column = firstColumn; column <= lastColumn; column++)
			{
				// When the body is used up, the row continues in a type-60 record.
				if (offset >= this.agez.Length)
				{
					this.agew = reader.ReadRecordType(this.agey);
					if (this.agew != 60)
					{
						reader.Seek(-2);
						break;
					}
					this.ReadRecordBody(reader);
					offset = 0;
				}
				// A non-text value needs 9 bytes. If fewer remain, the leftover bytes are joined
				// to the next body: with 5 bytes left at offset 10 of 15 and a 20-byte next body,
				// the result is 25 bytes and the value starts at 0.
				if (this.agez[offset] != 2 && offset + 9 > this.agez.Length)
				{
					byte[] rest = this.agez;
					this.agew = reader.ReadRecordType(this.agey);
					if (this.agew != 60)
					{
						reader.Seek(-2);
						break;
					}
					this.ReadRecordBody(reader);
					byte[] next = this.agez;
					this.agez = new byte[this.agez.Length + rest.Length - offset];
					Array.Copy(rest, offset, this.agez, 0, rest.Length - offset);
					Array.Copy(next, 0, this.agez, rest.Length - offset, next.Length);
					offset = 0;
				}

				// Type 0 skips 9 bytes. Types 1, 4 and 16 store a number, boolean or error in 9
				// bytes, and type 2 stores text. Any other byte ends the whole method. previous
				// holds the last column handled and starts at -1.
				switch (this.agez[offset])
				{
					case 0:
						offset += 9;
						break;
					case 1:
						block.SetValue(previous, column, RecordOp.Number, this.agez, offset + 1);
						offset += 9;
						break;
					case 2:
					{
						block.SetValue(previous, column, RecordOp.Text, this.agez, offset + 1);
						int length = BitConverter.ToUInt16(this.agez, offset + 1);
						// A text value of length 5 moves the offset by 9 with flag 0 and by 14
						// with a nonzero flag.
						if (this.agez[offset + 3] != 0)
						{
							offset += 4 + length * 2;
						}
						else
						{
							offset += 4 + length;
						}
						break;
					}
					case 4:
						block.SetValue(previous, column, RecordOp.Boolean, this.agez, offset + 1);
						offset += 9;
						break;
					case 16:
						block.SetValue(previous, column, RecordOp.Error, this.agez, offset + 1);
						offset += 9;
						break;
					default:
						return;
				}
				previous = column;
			}
		}
	}

	/// <summary>
	/// The revision is taken from bytes 16–19 only when it is at most 65. Key is decoded from
	/// offset 24 only when agex equals 40.
	/// </summary>
	private void ReadHeaderInfo(RecordReader4 reader)
	{
		this.ReadRecordBody(reader);
		int value = BitConverter.ToInt32(this.agez, 16);
		if (value <= 65)
		{
			this.ager.SetRevision(BitConverter.ToInt32(this.agez, 16));
		}
		if (this.agex == 40)
		{
			this.ager.Key = this.DecodeValue(this.agez, 24);
		}
	}

	/// <summary>
	/// A ushort count is followed by 4-byte values, and value i is stored at palette index i+8. A
	/// 10-byte body holds two values whatever the count says.
	/// </summary>
	private void ReadIntegerPairs(RecordReader4 reader)
	{
		this.ReadRecordBody(reader);
		ushort count = BitConverter.ToUInt16(this.agez, 0);
		for (int index = 0; index < count && 4 * index + 6 <= this.agez.Length; index++)
		{
			int value = BitConverter.ToInt32(this.agez, 4 * index + 2);
			this.agep.GetPalette().SetColor(value, index + 8);
		}
	}
}

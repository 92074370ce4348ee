/*
 * Reads workbook-level records from a RecordStream2 into the workbook and archive objects. Each
 * method calls ReadPayload to fill the shared pdf buffer and payloadLength, and uses the shared
 * recordId and headerBuffer fields to peek at what follows. When a peeked id does not belong to
 * the current group, Seek(-2) steps back over the two-byte id so the caller's loop reads it again.
 * ReadSharedStrings hands the records that follow each book to ReadFormattingRecords, and HasBytes
 * bounds-checks reads from pdf.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class RecordParser2 {
	/// <summary>
	/// Joins the data of this record (after a 16-byte header) with each following 2175 record
	/// (after a 12-byte header) into one stream, then opens it as a zip package and loads one named
	/// XML entry into the book.
	/// </summary>
	private void ReadEmbeddedPackage(RecordStream2 A_0) {
		ReadPayload(A_0);
		MemoryStream memoryStream = new MemoryStream();
		// Records too short to hold data past the header, or whose stated length exceeds the
		// buffer, add nothing; a payloadLength of 100 appends 84 bytes from offset 16.
		if (payloadLength > 16 && payloadLength <= pdf.Length) {
			memoryStream.Write(pdf, 16, payloadLength - 16);
		}
		while (true) {
			recordId = A_0.ReadRecordId(headerBuffer);
			if (recordId != 2175) {
				A_0.Seek(-2);
				break;
			}
			ReadPayload(A_0);
			if (payloadLength > 12 && payloadLength <= pdf.Length) {
				memoryStream.Write(pdf, 12, payloadLength - 12);
			}
		}
		if (memoryStream.Length == 0) {
			return;
		}
		// Any exception from opening the package or parsing the XML ends the method quietly,
		// keeping whatever the reader had already loaded.
		try {
			// Writing left the position at the end, so it is rewound before the package is read.
			memoryStream.Position = 0;
			ZipPackage package = ZipPackage.Open(memoryStream);
			string entryName = RecordTableEnumerator.Decode("", 11);
			if (package.IndexOf(entryName, true) != -1) {
				ZipEntry entry = package.GetEntry(entryName);
				Stream entryStream = package.OpenEntry(entry);
				XmlDocument document = XmlLoader.Load(entryStream);
				entryStream.Close();
				PackageXmlReader reader = new PackageXmlReader(workbook.GetBook(), entryName);
				reader.Load(document);
			}
			package.Close();
		}
		catch {
			return;
		}
	}

	/// <summary>
	/// Entered with recordId already holding the current record, and runs until a 352 or 133 id. A
	/// 213 record starts a new constant, and every record, the 213 one included, is appended to the
	/// Records of the most recent constant.
	/// </summary>
	private void ReadRowRecords(RecordStream2 A_0) {
		ArrayConstant constant = null;
		while (recordId != 352 && recordId != 133) {
			ReadRecordData(A_0, recordId);
			ushort extType = recordId;
			if (extType == 213) {
				constant = new ArrayConstant(workbook.GetArrayConstants());
				workbook.GetArrayConstants().Add(constant);
				workbook.GetArrayConstants().LoadedCount++;
				constant.Records = new ArrayList();
				// The stream id is the ushort at offset 4, and MaxStreamId keeps the largest one
				// seen.
				constant.StreamId = BitConverter.ToUInt16(pdf, 4);
				if (constant.StreamId > workbook.GetArrayConstants().MaxStreamId) {
					workbook.GetArrayConstants().MaxStreamId = constant.StreamId;
				}
			}
			else if (extType == 227) {
				ushort pid = BitConverter.ToUInt16(pdf, 4);
				constant.SourceType = ErrorConverter.FromCode(pid);
			}
			constant.Records.Add(pdf);
			recordId = A_0.ReadRecordId(headerBuffer);
		}
		// The stop id stays unread for the caller.
		A_0.Seek(-2);
	}

	/// <summary>
	/// Makes sure an internal book exists, then reads sheet references as 6-byte triples (link,
	/// first, last) that follow a 2-byte count.
	/// </summary>
	private void ReadCellRanges(RecordStream2 A_0) {
		ArgumentParser books = workbook.GetExternalBooks();
		bool hasLocal = false;
		for (int i = 0; i < books.Count; i++) {
			if (books.GetItem(i).IsLocal) {
				hasLocal = true;
				break;
			}
		}
		if (!hasLocal) {
			ExternalBook localBook = new ExternalBook(TokenKind2.Internal);
			// The index is set before Add, so it equals the position the new book takes.
			workbook.SetInternalBookIndex(books.Count);
			books.Add(localBook);
		}
		ReadPayload(A_0);
		if (pdf.Length < 2) {
			return;
		}
		ushort expCount = BitConverter.ToUInt16(pdf, 0);
		// Earlier references are cleared, so each call replaces the list.
		workbook.GetSheetReferences().Clear();
		// When the count fits in one record the loop reads from this payload alone: a count of 3
		// needs 20 bytes and reads triples at offsets 2, 8 and 14. A count of 1400 needs 8402
		// bytes, so the code below reads every triple here and then continues with 60 records.
		if (expCount * 6 + 2 <= 8224) {
			// Caps the count at the triples actually present, so an overstated count cannot read
			// past the payload.
			int availableCount = Math.Min((int)expCount, (pdf.Length - 2) / 6);
			for (int i = 0; i < availableCount; i++) {
				ushort expRefsLink = BitConverter.ToUInt16(pdf, 6 * i + 2);
				ushort expRefFirst = BitConverter.ToUInt16(pdf, 6 * i + 4);
				ushort expRefLast = BitConverter.ToUInt16(pdf, 6 * i + 6);
				workbook.GetSheetReferences().Add(expRefsLink, expRefFirst, expRefLast);
			}
			return;
		}
		int entryCount = (pdf.Length - 2) / 6;
		for (int i = 0; i < entryCount; i++) {
			ushort expRefsLink = BitConverter.ToUInt16(pdf, 6 * i + 2);
			ushort expRefFirst = BitConverter.ToUInt16(pdf, 6 * i + 4);
			ushort expRefLast = BitConverter.ToUInt16(pdf, 6 * i + 6);
			workbook.GetSheetReferences().Add(expRefsLink, expRefFirst, expRefLast);
		}
		recordId = A_0.ReadRecordId(headerBuffer);
		while (recordId == 60) {
			ReadPayload(A_0);
			// Continuation payloads have no count prefix, so their triples start at offset 0.
			entryCount = pdf.Length / 6;
			for (int i = 0; i < entryCount; i++) {
				ushort expRefsLink = BitConverter.ToUInt16(pdf, 6 * i);
				ushort expRefFirst = BitConverter.ToUInt16(pdf, 6 * i + 2);
				ushort expRefLast = BitConverter.ToUInt16(pdf, 6 * i + 4);
				workbook.GetSheetReferences().Add(expRefsLink, expRefFirst, expRefLast);
			}
			recordId = A_0.ReadRecordId(headerBuffer);
		}
		A_0.Seek(-2);
	}

	/// <summary>
	/// Builds one ExternalBook from a payload, adds the 35 records after it as named children,
	/// appends the book, and then passes each 89 record to ReadFormattingRecords.
	/// </summary>
	private void ReadSharedStrings(RecordStream2 A_0) {
		ReadPayload(A_0);
		if (workbook.GetExternalBooks() == null) {
			workbook.SetExternalBooks(new ArgumentParser());
		}
		ExternalBook book = new ExternalBook();
		if (pdf.Length == 4) {
			if (pdf[2] == 1 && pdf[3] == 4) {
				book.Kind = TokenKind2.Internal;
				// Count is taken now because the book is appended at the end of this method, where
				// it takes exactly this index.
				workbook.SetInternalBookIndex(workbook.GetExternalBooks().Count);
			}
			else if (pdf[0] == 1 && pdf[2] == 1 && pdf[3] == 58) {
				book.Kind = TokenKind2.AddIn;
			}
		}
		else if (pdf.Length >= 5) {
			int sheetCount = BitConverter.ToUInt16(pdf, 0);
			// A sheet count of 0 marks the DdeOle kind; any other count means External.
			book.Kind = sheetCount == 0 ? TokenKind2.DdeOle : TokenKind2.External;
			int pos = 2;
			int length = BitConverter.ToUInt16(pdf, pos);
			// Strings have a 2-byte length and then a flag byte. A flag of 1 means two bytes per
			// character; any other flag means one byte each.
			if (pdf[pos + 2] == 1) {
				// Caps the length at the characters left; with 20 bytes and pos 2, at most
				// (20-2-3)/2 = 7 are read.
				length = Math.Min(length, (pdf.Length - pos - 3) / 2);
				book.Definition = Encoding.Unicode.GetString(pdf, pos + 3, length * 2);
				pos += 3 + length * 2;
			}
			else {
				length = Math.Min(length, pdf.Length - pos - 3);
				// Each single byte goes into the low byte of a UTF-16 unit, so byte b decodes as
				// code point b.
				byte[] definition = new byte[2 * length];
				for (int i = 0; i < length; i++) {
					definition[2 * i] = pdf[pos + 3 + i];
				}
				book.Definition = Encoding.Unicode.GetString(definition, 0, definition.Length);
				pos += 3 + length;
			}
			if (sheetCount != 0) {
				string[] sheetNames = new string[sheetCount];
				for (int i = 0; i < sheetCount; i++) {
					if (!HasBytes(pos, 3)) {
						break;
					}
					length = BitConverter.ToUInt16(pdf, pos);
					if (pdf[pos + 2] == 1) {
						length = Math.Min(length, (pdf.Length - pos - 3) / 2);
						sheetNames[i] = Encoding.Unicode.GetString(pdf, pos + 3, length * 2);
						pos += 3 + length * 2;
					}
					else {
						length = Math.Min(length, pdf.Length - pos - 3);
						byte[] sheetName = new byte[2 * length];
						for (int j = 0; j < length; j++) {
							sheetName[2 * j] = pdf[pos + 3 + j];
						}
						sheetNames[i] = Encoding.Unicode.GetString(sheetName, 0, sheetName.Length);
						pos += 3 + length;
					}
					// A name that ends the payload while more are due continues in a 60 record. If
					// none follows, the loop stops and the remaining names stay null.
					if (pos >= payloadLength && i != sheetCount - 1) {
						recordId = A_0.ReadRecordId(headerBuffer);
						if (recordId != 60) {
							A_0.Seek(-2);
							break;
						}
						ReadPayload(A_0);
						pos = 0;
					}
				}
				book.Parts = sheetNames;
			}
		}
		recordId = A_0.ReadRecordId(headerBuffer);
		// Each 35 record holds options at 0, a storage id at 2, a name length at 6 and a flag at
		// 7, with the name from offset 8. Records under 8 bytes or with a cut-off name are
		// skipped.
		while (recordId == 35) {
			ReadPayload(A_0);
			if (pdf.Length < 8) {
				recordId = A_0.ReadRecordId(headerBuffer);
				continue;
			}
			SheetReference reference = new SheetReference(book);
			reference.SetOptions(BitConverter.ToUInt16(pdf, 0));
			reference.SetStorageId(BitConverter.ToInt32(pdf, 2));
			int offset = 8;
			// A built-in name is one index byte. Otherwise, with length 5 and flag 1 the name
			// takes 10 bytes, and with flag 0 it takes 5.
			int nameSize = reference.IsBuiltIn() ? 1 : (pdf[7] != 0 ? pdf[6] * 2 : pdf[6]);
			if (!HasBytes(offset, nameSize)) {
				recordId = A_0.ReadRecordId(headerBuffer);
				continue;
			}
			if (reference.IsBuiltIn()) {
				reference.BuiltInIndex = pdf[offset];
				// Only indexes 0 to 13 set a name; any other value leaves the name unset but still
				// records BuiltInIndex.
				switch (pdf[offset]) {
				case 0:
					reference.SetName(RecordTableEnumerator.Decode("", 0));
					break;
				case 1:
					reference.SetName(RecordTableEnumerator.Decode("", 0));
					break;
				case 2:
					reference.SetName(RecordTableEnumerator.Decode("", 0));
					break;
				case 3:
					reference.SetName(RecordTableEnumerator.Decode("", 0));
					break;
				case 4:
					reference.SetName(RecordTableEnumerator.Decode("", 0));
					break;
				case 5:
					reference.SetName(RecordTableEnumerator.Decode("", 0));
					break;
				case 6:
					reference.SetName(RecordTableEnumerator.Decode("", 0));
					break;
				case 7:
					reference.SetName(RecordTableEnumerator.Decode("", 0));
					break;
				case 8:
					reference.SetName(RecordTableEnumerator.Decode("", 0));
					break;
				case 9:
					reference.SetName(RecordTableEnumerator.Decode("", 0));
					break;
				case 10:
					reference.SetName(RecordTableEnumerator.Decode("", 0));
					break;
				case 11:
					reference.SetName(RecordTableEnumerator.Decode("", 0));
					break;
				case 12:
					reference.SetName(RecordTableEnumerator.Decode("", 0));
					break;
				case 13:
					reference.SetName(RecordTableEnumerator.Decode("", 0));
					break;
				}
				offset++;
			}
			else if (pdf[7] != 0) {
				reference.SetName(Encoding.Unicode.GetString(pdf, 8, pdf[6] * 2));
				offset += pdf[6] * 2;
			}
			else {
				int nameLength = pdf[6];
				byte[] name = new byte[2 * nameLength];
				for (int i = 0; i < nameLength; i++) {
					name[2 * i] = pdf[8 + i];
				}
				reference.SetName(Encoding.Unicode.GetString(name, 0, name.Length));
				offset += pdf[6];
			}
			// Any bytes after the name are kept as the reference's formula data.
			if (pdf.Length - offset > 0) {
				byte[] formulaData = new byte[pdf.Length - offset];
				Array.Copy(pdf, offset, formulaData, 0, formulaData.Length);
				reference.SetFormulaData(formulaData);
			}
			// A 9-byte payload is the 8-byte header plus a one-byte name. On the first child of a
			// DdeOle book, it reclassifies the book as Special.
			if (book.Kind == TokenKind2.DdeOle && book.Children.Count == 0 && pdf.Length == 9) {
				book.Kind = TokenKind2.Special;
			}
			book.Children.Add(reference);
			recordId = A_0.ReadRecordId(headerBuffer);
		}
		A_0.Seek(-2);
		workbook.GetExternalBooks().Add(book);
		recordId = A_0.ReadRecordId(headerBuffer);
		while (recordId == 89) {
			ReadFormattingRecords(A_0, book);
			recordId = A_0.ReadRecordId(headerBuffer);
		}
		A_0.Seek(-2);
	}

	/// <summary>
	/// The check is written as offset &lt;= pdf.Length - count, so offset + count never overflows.
	/// With a 10-byte pdf, HasBytes(7, 3) is true and HasBytes(8, 3) is false.
	/// </summary>
	private bool HasBytes(int offset, int count) {
		return offset >= 0 && count >= 0 && offset <= pdf.Length - count;
	}

	/// <summary>
	/// The header gives a row count and a sheet index. Each row then comes from a 90 or 60 record,
	/// where byte 1 is the first column, byte 0 is the last column and bytes 2–3 are the row,
	/// followed by typed values in column order.
	/// </summary>
	private void ReadFormattingRecords(RecordStream2 A_0, ExternalBook A_1) {
		ReadPayload(A_0);
		if (pdf.Length < 4) {
			return;
		}
		int rowCount = BitConverter.ToUInt16(pdf, 0);
		int sheetIndex = BitConverter.ToUInt16(pdf, 2);
		// With zero rows it returns before GetOrCreateCell, so no cache is created.
		if (rowCount == 0) {
			return;
		}
		BlockCache cache = A_1.GetOrCreateCell(sheetIndex);
		for (int i = 0; i < rowCount; i++) {
			recordId = A_0.ReadRecordId(headerBuffer);
			if (recordId != 90 && recordId != 60) {
				A_0.Seek(-2);
				return;
			}
			ReadPayload(A_0);
			if (pdf.Length < 4) {
				return;
			}
			int firstColumn = pdf[1];
			int lastColumn = pdf[0];
			int row = BitConverter.ToUInt16(pdf, 2);
			PageCell cell = cache.GetRow(row);
			int pos = 4;
			int previousColumn = -1;
			int column = firstColumn;
			while (column <= lastColumn) {
				if (pos >= pdf.Length) {
					recordId = A_0.ReadRecordId(headerBuffer);
					if (recordId != 60) {
						A_0.Seek(-2);
						break;
					}
					ReadPayload(A_0);
					pos = 0;
				}
				// Values other than strings take 9 bytes. If one is split across records, the tail
				// from pos is joined with the next payload; with a 20-byte payload and pos 15, 5
				// leftover bytes come first.
				if (pdf[pos] != 2 && pos + 9 > pdf.Length) {
					byte[] previous = pdf;
					recordId = A_0.ReadRecordId(headerBuffer);
					if (recordId != 60) {
						A_0.Seek(-2);
						break;
					}
					ReadPayload(A_0);
					byte[] next = pdf;
					pdf = new byte[next.Length + previous.Length - pos];
					Array.Copy(previous, pos, pdf, 0, previous.Length - pos);
					Array.Copy(next, 0, pdf, previous.Length - pos, next.Length);
					pos = 0;
				}
				// If the data is still incomplete after joining, the rest of the block is dropped.
				if (pos >= pdf.Length || (pdf[pos] != 2 && pos + 9 > pdf.Length)) {
					return;
				}
				byte valueType = pdf[pos];
				switch (valueType) {
				case 0:
					// Type 0 writes nothing, but it still moves the column on and counts as the
					// previous column.
					pos += 9;
					break;
				case 1:
					cell.WriteField(previousColumn, column, CellValueKind.Number, pdf, pos + 1);
					pos += 9;
					break;
				case 2:
					if (!HasBytes(pos + 1, 3)) {
						return;
					}
					// A string has a 2-byte length and a flag byte, then its characters. Length 4
					// with a nonzero flag takes 8 bytes, so pos moves by 12.
					int length = BitConverter.ToUInt16(pdf, pos + 1);
					if (!HasBytes(pos + 4, pdf[pos + 3] != 0 ? length * 2 : length)) {
						return;
					}
					cell.WriteField(previousColumn, column, CellValueKind.String, pdf, pos + 1);
					if (pdf[pos + 3] != 0) {
						pos += 4 + length * 2;
					}
					else {
						pos += 4 + length;
					}
					break;
				case 4:
					cell.WriteField(previousColumn, column, CellValueKind.Boolean, pdf, pos + 1);
					pos += 9;
					break;
				case 16:
					cell.WriteField(previousColumn, column, CellValueKind.Error, pdf, pos + 1);
					pos += 9;
					break;
				// An unknown type byte leaves the offset of the next value unknown, so reading
				// stops.
				default:
					return;
				}
				previousColumn = column;
				column++;
			}
		}
	}

	/// <summary>
	/// Needs at least 20 bytes. The int at offset 16 becomes the format version only when it is 65
	/// or less, and feature flags are parsed from offset 24 only when the payload is exactly 40
	/// bytes.
	/// </summary>
	private void ReadDocumentProperties(RecordStream2 A_0) {
		ReadPayload(A_0);
		if (pdf.Length < 20) {
			return;
		}
		int ivers = BitConverter.ToInt32(pdf, 16);
		if (ivers <= 65) {
			archive.SetFormatVersion(BitConverter.ToInt32(pdf, 16));
		}
		if (payloadLength == 40) {
			archive.FeatureFlags = ParseValue(pdf, 24);
		}
	}
}

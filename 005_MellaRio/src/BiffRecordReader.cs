/*
 * Loads a binary workbook record stream from a compound storage into the workbook model.
 * DecompressStreams finds the stream and ReadWorkbook reads the globals substream first: fonts,
 * extended formats, styles, formats, shared strings, names, external books and encryption info. It
 * then reads each chosen sheet substream cell by cell and skips the rest. Every record starts with
 * a two-byte id and a two-byte length, both read through m_buffer. A handler that peeks at the
 * next id steps back two bytes with Skip(-2) so the dispatch loop reads that id again. The current
 * record lives in m_data and m_recordLength, and once a FilePass record sets m_crypto, every later
 * ReadRecordData call decrypts what it reads.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;

/// <summary>
/// Reads the records of a binary workbook stream into the workbook model.
/// </summary>
internal partial class BiffRecordReader
{
	private const ushort FormulaRecord = 6;
	private const ushort EofRecord = 10;
	private const ushort ExternSheetRecord = 23;
	private const ushort NameRecord = 24;
	private const ushort ExternNameRecord = 35;
	private const ushort FilePassRecord = 47;
	private const ushort FontRecord = 49;
	private const ushort ContinueRecord = 60;
	private const ushort Window1Record = 61;
	private const ushort DefColWidthRecord = 85;
	private const ushort XctRecord = 89;
	private const ushort CrnRecord = 90;
	private const ushort ObjRecord = 93;
	private const ushort ColInfoRecord = 125;
	private const ushort GutsRecord = 128;
	private const ushort BoundSheetRecord = 133;
	private const ushort PaletteRecord = 146;
	private const ushort MulRkRecord = 189;
	private const ushort MulBlankRecord = 190;
	private const ushort XfRecord = 224;
	private const ushort MsoDrawingRecord = 236;
	private const ushort SstRecord = 252;
	private const ushort LabelSstRecord = 253;
	private const ushort SupBookRecord = 430;
	private const ushort DimensionsRecord = 512;
	private const ushort BlankRecord = 513;
	private const ushort NumberRecord = 515;
	private const ushort BoolErrRecord = 517;
	private const ushort StringRecord = 519;
	private const ushort RowRecord = 520;
	private const ushort ArrayRecord = 545;
	private const ushort DefaultRowHeightRecord = 549;
	private const ushort Window2Record = 574;
	private const ushort RkRecord = 638;
	private const ushort StyleRecord = 659;
	private const ushort Formula4Record = 1030;
	private const ushort FormatRecord = 1054;
	private const ushort SharedFormulaRecord = 1212;
	private const ushort BofRecord = 2057;

	/// <summary>
	/// Source of the workbook; its Settings supply the password and the scroll bar and tab flags.
	/// </summary>
	private WorkbookContext3 m_context;
	private Workbook2 m_workbook;
	private RecordTable3 m_table;
	/// <summary>
	/// Sheet whose substream is being read; set by ReadWorksheets before ReadSheetRecords so that
	/// Window2 data reaches the right sheet.
	/// </summary>
	private Worksheet2 m_sheet;
	private ushort m_recordId;
	private ushort m_recordLength;
	/// <summary>
	/// Two-byte scratch buffer passed to every ReadUInt16 call for record ids and lengths.
	/// </summary>
	private byte[] m_buffer;
	/// <summary>
	/// Payload of the current record, replaced by each ReadRecordData call and null after a
	/// zero-length record.
	/// </summary>
	private byte[] m_data;
	private ParseOptions m_options;
	/// <summary>
	/// Raw XF payloads held until the first BoundSheet record, when ReadSheets turns them into cell
	/// styles in file order.
	/// </summary>
	private ArrayList m_xfRecords;
	/// <summary>
	/// Raw style payloads; created lazily and appended to, so every run of Style records in the
	/// globals is kept.
	/// </summary>
	private ArrayList m_styleRecords;
	private ArrayList m_fontRecords;
	/// <summary>
	/// Decryption state; stays null until a FilePass record is read, so records read earlier are
	/// never decrypted.
	/// </summary>
	private CryptoInfo m_crypto;
	private BlockKind3 m_version = BlockKind3.Biff8;

	#region Properties
	internal BlockKind3 Version
	{
		get
		{
			return m_version;
		}
	}
	#endregion

	#region Constructors
	internal BiffRecordReader(WorkbookContext3 context, ParseOptions options)
	{
		// BeginLoad runs at construction, so building a reader already starts a load on the
		// context's workbook.
		m_context = context;
		m_workbook = m_context.GetWorkbook();
		m_workbook.BeginLoad();
		m_buffer = new byte[2];
		m_options = options;
	}
	#endregion

	/// <summary>
	/// Reads the BOF record of the workbook globals.
	/// </summary>
	private void ReadBof(RecordStream stream)
	{
		// The BOF id and payload are read directly rather than through ReadRecordData, so they are
		// never decrypted.
		m_recordId = stream.ReadUInt16(m_buffer);
		if (m_recordId != BofRecord)
			throw new Exception("");
		m_recordLength = stream.ReadUInt16(m_buffer);
		m_data = new byte[m_recordLength];
		stream.ReadBytes(m_data);
		// Rejects the stream with an exception when the version byte at payload offset 1 is not 6.
		if (m_data[1] != 6)
			throw new Exception("");
		m_version = BlockKind3.Biff8;
	}

	/// <summary>
	/// Entered after the dispatch loop has consumed the first Format id, hence the do-while, which
	/// reads a payload before checking any id.
	/// </summary>
	private void ReadFormats(RecordStream stream)
	{
		do
		{
			ReadRecordData(stream);
			StringRecord2 format = new StringRecord2();
			format.Parse(m_data);
			m_workbook.Formats().Add(format);
			// The first two payload bytes are the format index; the workbook keeps the largest one
			// seen, so index 164 followed by 170 leaves 170.
			ushort index = BitConverter.ToUInt16(m_data, 0);
			if (index > m_workbook.GetMaxFormatIndex())
				m_workbook.SetMaxFormatIndex(index);
			m_recordId = stream.ReadUInt16(m_buffer);
		}
		while (m_recordId == FormatRecord);
		// The loop ends after reading an id that is not a Format record, so stepping back two
		// bytes lets the caller dispatch it.
		stream.Skip(-2);
	}

	/// <summary>
	/// Reads the length and data of the current record and decrypts the data.
	/// </summary>
	private int ReadRecordData(RecordStream stream)
	{
		// Expects the stream to sit just after the record id; on return it sits at the start of
		// the next record.
		m_recordLength = stream.ReadUInt16(m_buffer);
		if (m_recordLength == 0)
		{
			// A zero-length record gets neither a buffer nor decryption; any caller that indexes
			// m_data afterwards must allow for null.
			m_data = null;
			return m_recordLength;
		}
		m_data = new byte[m_recordLength];
		stream.ReadBytes(m_data);
		DecryptRecord(stream);
		return m_recordLength;
	}

	private void ReadExtendedFormatRecords(RecordStream stream)
	{
		// A new list is made on each run of XF records, so only the latest run reaches ReadSheets.
		m_xfRecords = new ArrayList();
		ReadRecordData(stream);
		m_xfRecords.Add(m_data);
		m_recordId = stream.ReadUInt16(m_buffer);
		while (m_recordId == XfRecord)
		{
			ReadRecordData(stream);
			m_xfRecords.Add(m_data);
			m_recordId = stream.ReadUInt16(m_buffer);
		}
		stream.Skip(-2);
	}

	private void ReadExtendedFormat(byte[] data)
	{
		CellStyle2 style = new CellStyle2(m_workbook);
		style.Parse(data);
		m_workbook.CellStyles().Add(style);
	}

	/// <summary>
	/// Payload layout as read here: byte 4 visibility, byte 5 sheet type, byte 7 character flag,
	/// name from offset 8 to the end. The caller has already loaded and decrypted m_data.
	/// </summary>
	private void ReadSheet(RecordStream stream)
	{
		try
		{
			string name;
			int index;
			// Flag 0 means one byte per character; each byte goes into the low byte of a UTF-16
			// pair and the high byte stays zero. A 12-byte payload gives 4 name bytes and an
			// 8-byte buffer.
			if (m_data[7] == 0)
			{
				byte[] chars = new byte[2 * m_data.Length - 16];
				for (int i = 0; i < m_data.Length - 8; i++)
					chars[2 * i] = m_data[8 + i];
				name = Encoding.Unicode.GetString(chars);
				index = m_workbook.AddSheet(name);
				// Type 6 is mapped to Module only in this branch; in the two-byte branch it falls
				// through to Other.
				if (m_data[5] == 0)
					m_workbook.GetSheet(index).SetKind(SheetKind2.Worksheet);
				else if (m_data[5] == 2)
					m_workbook.GetSheet(index).SetKind(SheetKind2.Chart);
				else if (m_data[5] == 6)
					m_workbook.GetSheet(index).SetKind(SheetKind2.Module);
				else
					m_workbook.GetSheet(index).SetKind(SheetKind2.Other);
			}
			else
			{
				name = Encoding.Unicode.GetString(m_data, 8, m_data.Length - 8);
				index = m_workbook.AddSheet(name);
				if (m_data[5] == 0)
					m_workbook.GetSheet(index).SetKind(SheetKind2.Worksheet);
				else if (m_data[5] == 2)
					m_workbook.GetSheet(index).SetKind(SheetKind2.Chart);
				else
					m_workbook.GetSheet(index).SetKind(SheetKind2.Other);
			}
			m_workbook.GetSheet(index).SetVisibility(m_data[4]);
		}
		catch
		{
			// Any failure while parsing the name or type, such as an index past the payload, is
			// reported as an invalid sheet.
			throw new FormulaException(ErrorCode3.InvalidSheet, "");
		}
	}

	/// <summary>
	/// Collects the SST payload and every Continue payload after it, because a string may be split
	/// across records; SharedStringReader then parses them all as one unit.
	/// </summary>
	private void ReadSharedStrings(RecordStream stream)
	{
		ArrayList parts = new ArrayList();
		ReadRecordData(stream);
		parts.Add(m_data);
		m_recordId = stream.ReadUInt16(m_buffer);
		while (m_recordId == ContinueRecord)
		{
			ReadRecordData(stream);
			parts.Add(m_data);
			m_recordId = stream.ReadUInt16(m_buffer);
		}
		stream.Skip(-2);
		SharedStringReader.Load(parts, m_workbook);
	}

	/// <summary>
	/// Reads the records of the workbook globals substream.
	/// </summary>
	private void ReadGlobals(RecordStream stream)
	{
		// The dispatch loop reads an id and hands control to a handler, which must consume the
		// length field and payload of that record.
		ReadBof(stream);
		while (true)
		{
			m_recordId = stream.ReadUInt16(m_buffer);
			ushort id = m_recordId;
			switch (id)
			{
				case EofRecord:
				{
					// The EOF length field is skipped. Column widths are then derived from the
					// default font: char width 7 and padding 5 give ((56+5)/8+1)*8 = 64 pixels and
					// (64-5)/7 ≈ 8.43 characters, applied to every sheet.
					stream.Skip(2);
					int width = ((m_workbook.GetCharWidth() * 8 + m_workbook.GetCharPadding()) / 8 + 1) * 8;
					double columnWidth = (double)(width - m_workbook.GetCharPadding()) / (double)m_workbook.GetCharWidth();
					for (int i = 0; i < m_workbook.Count; i++)
					{
						RecordTable3 table = m_workbook.GetSheet(i).GetTable();
						table.SetRawWidth(columnWidth);
					}
					return;
				}
				case ExternSheetRecord:
					ReadExternSheet(stream);
					break;
				case NameRecord:
					ReadNames(stream);
					break;
				case FilePassRecord:
				{
					// FilePass is read raw because m_crypto is not set yet; every record after it
					// is decrypted by ReadRecordData.
					m_recordLength = stream.ReadUInt16(m_buffer);
					m_data = new byte[m_recordLength];
					stream.ReadBytes(m_data);
					// Rejects the record when both leading type bytes are zero or when byte 4 is
					// not 1, which are the only two checks on the encryption kind.
					if (m_data[0] == 0 && m_data[1] == 0)
						throw new FormulaException(ErrorCode3.UnsupportedEncryption, "");
					if (m_data[4] != 1)
						throw new FormulaException(ErrorCode3.UnsupportedEncryption, "");
					// Salt, verifier and verifier hash are 16 bytes each, at offsets 6, 22 and 38.
					byte[] salt = new byte[16];
					byte[] verifier = new byte[16];
					byte[] verifierHash = new byte[16];
					Array.Copy(m_data, 6, salt, 0, 16);
					Array.Copy(m_data, 22, verifier, 0, 16);
					Array.Copy(m_data, 38, verifierHash, 0, 16);
					try
					{
						// A null or empty password is passed as an empty string, so the
						// constructor can still check the verifier against it.
						if (m_context.Settings().Password() != null && m_context.Settings().Password() != "")
							m_crypto = new CryptoInfo(m_context.Settings().Password(), salt, verifier, verifierHash);
						else
							m_crypto = new CryptoInfo("", salt, verifier, verifierHash);
						m_workbook.SetCryptoInfo(m_crypto);
					}
					catch
					{
						if (m_context.Settings().Password() == null || m_context.Settings().Password() == "")
							throw new FormulaException(ErrorCode3.WrongPassword, "");
						throw new FormulaException(ErrorCode3.WrongPassword, "");
					}
					break;
				}
				case FontRecord:
					ReadFontRecords(stream);
					break;
				case Window1Record:
					ReadWindow1(stream);
					break;
				case BoundSheetRecord:
					ReadSheets(stream);
					break;
				case PaletteRecord:
					ReadPalette(stream);
					break;
				case XfRecord:
					ReadExtendedFormatRecords(stream);
					break;
				case SstRecord:
					ReadSharedStrings(stream);
					break;
				case SupBookRecord:
					ReadSupBook(stream);
					break;
				case StyleRecord:
					ReadStyleRecords(stream);
					break;
				case FormatRecord:
					ReadFormats(stream);
					break;
				default:
					// Unhandled global records are skipped by their length without being
					// decrypted.
					m_recordLength = stream.ReadUInt16(m_buffer);
					stream.Skip(m_recordLength);
					break;
			}
		}
	}

	private void ReadExternSheet(RecordStream stream)
	{
		ReadRecordData(stream);
		// The first two bytes give the entry count; each entry is three ushorts (book, first
		// sheet, last sheet) and any earlier list is cleared.
		ushort count = BitConverter.ToUInt16(m_data, 0);
		m_workbook.ExternSheets().Clear();
		// When count*6+2 fits in 8224 bytes, all entries are taken from this one record. A count
		// of 1500 needs 9002 bytes, so it takes the path below.
		if (count * 6 + 2 <= 8224)
		{
			for (int i = 0; i < count; i++)
			{
				ushort book = BitConverter.ToUInt16(m_data, 6 * i + 2);
				ushort firstSheet = BitConverter.ToUInt16(m_data, 6 * i + 4);
				ushort lastSheet = BitConverter.ToUInt16(m_data, 6 * i + 6);
				m_workbook.ExternSheets().Add(book, firstSheet, lastSheet);
			}
			return;
		}
		// Otherwise only the whole entries in this record are read, for example (8224-2)/6 = 1370,
		// and the rest come from Continue records.
		int entries = (m_data.Length - 2) / 6;
		for (int i = 0; i < entries; i++)
		{
			ushort book = BitConverter.ToUInt16(m_data, 6 * i + 2);
			ushort firstSheet = BitConverter.ToUInt16(m_data, 6 * i + 4);
			ushort lastSheet = BitConverter.ToUInt16(m_data, 6 * i + 6);
			m_workbook.ExternSheets().Add(book, firstSheet, lastSheet);
		}
		while (true)
		{
			m_recordId = stream.ReadUInt16(m_buffer);
			if (m_recordId != ContinueRecord)
			{
				stream.Skip(-2);
				return;
			}
			ReadRecordData(stream);
			// Continue payloads have no count prefix, so entries start at offset 0 and leftover
			// bytes beyond a multiple of 6 are ignored.
			entries = m_data.Length / 6;
			for (int i = 0; i < entries; i++)
			{
				ushort book = BitConverter.ToUInt16(m_data, 6 * i);
				ushort firstSheet = BitConverter.ToUInt16(m_data, 6 * i + 2);
				ushort lastSheet = BitConverter.ToUInt16(m_data, 6 * i + 4);
				m_workbook.ExternSheets().Add(book, firstSheet, lastSheet);
			}
		}
	}

	/// <summary>
	/// Reads a supporting workbook with its external names and cached cells.
	/// </summary>
	private void ReadSupBook(RecordStream stream)
	{
		ReadRecordData(stream);
		// The external book collection is created on the first SupBook, and the internal book
		// index refers to its position in that collection.
		if (m_workbook.ExternalBooks() == null)
			m_workbook.SetExternalBooks(new EntryCollection3());
		FilePath book = new FilePath();
		// A 4-byte payload carries no path. Bytes 2 and 3 equal to 1 and 4 mark the internal book
		// and record its index; bytes 0, 2 and 3 equal to 1, 1 and 58 mark an add-in.
		if (m_data.Length == 4)
		{
			if (m_data[2] == 1 && m_data[3] == 4)
			{
				book.Mode(ValueKind6.Internal);
				m_workbook.SetInternalBookIndex(m_workbook.ExternalBooks().Count);
			}
			else if (m_data[0] == 1 && m_data[2] == 1 && m_data[3] == 58)
			{
				book.Mode(ValueKind6.AddIn);
			}
		}
		else
		{
			// Longer payloads start with a sheet count; zero marks a DDE book, any other count an
			// external one.
			int sheetCount = BitConverter.ToUInt16(m_data, 0);
			if (sheetCount == 0)
				book.Mode(ValueKind6.Dde);
			else
				book.Mode(ValueKind6.External);
			int offset = 2;
			// Each string is a ushort character count, then a flag byte where 1 means UTF-16; the
			// offset moves past 3 header bytes plus the character bytes.
			int length = BitConverter.ToUInt16(m_data, offset);
			if (m_data[offset + 2] == 1)
			{
				book.Path(Encoding.Unicode.GetString(m_data, offset + 3, length * 2));
				offset += 3 + length * 2;
			}
			else
			{
				book.Path(Encoding.ASCII.GetString(m_data, offset + 3, length));
				offset += 3 + length;
			}
			if (sheetCount != 0)
			{
				string[] sheetNames = new string[sheetCount];
				for (int i = 0; i < sheetCount; i++)
				{
					length = BitConverter.ToUInt16(m_data, offset);
					if (m_data[offset + 2] == 1)
					{
						sheetNames[i] = Encoding.Unicode.GetString(m_data, offset + 3, length * 2);
						offset += 3 + length * 2;
					}
					else
					{
						sheetNames[i] = Encoding.ASCII.GetString(m_data, offset + 3, length);
						offset += 3 + length;
					}
					// When the offset reaches the record length before the last name, the next
					// Continue payload replaces m_data and reading restarts at offset 0. If no
					// Continue follows, the names not yet read stay null.
					if (offset >= m_recordLength && i != sheetCount - 1)
					{
						m_recordId = stream.ReadUInt16(m_buffer);
						if (m_recordId != ContinueRecord)
						{
							stream.Skip(-2);
							break;
						}
						ReadRecordData(stream);
						offset = 0;
					}
				}
				book.Segments(sheetNames);
			}
		}

		// ExternName records follow the SupBook and belong to this book. Layout: flags at 0, a
		// 4-byte sheet index at 2, name length at byte 6, character flag at byte 7, name from
		// offset 8.
		m_recordId = stream.ReadUInt16(m_buffer);
		while (m_recordId == ExternNameRecord)
		{
			ReadRecordData(stream);
			ExternalName name = new ExternalName(book);
			name.SetFlags(BitConverter.ToUInt16(m_data, 0));
			name.SetSheetIndex(BitConverter.ToInt32(m_data, 2));
			int position = 8;
			if (m_data[7] != 0)
			{
				name.SetName(Encoding.Unicode.GetString(m_data, 8, m_data[6] * 2));
				position += m_data[6] * 2;
			}
			else
			{
				name.SetName(Encoding.ASCII.GetString(m_data, 8, (int)m_data[6]));
				position += m_data[6];
			}
			// Bytes left after the name are kept as the name's definition.
			if (m_data.Length - position > 0)
			{
				byte[] definition = new byte[m_data.Length - position];
				Array.Copy(m_data, position, definition, 0, definition.Length);
				name.SetDefinition(definition);
			}
			// A DDE book whose first external name record is exactly 9 bytes is switched to OLE
			// mode.
			if (book.Mode() == ValueKind6.Dde && book.Entries().Count == 0 && m_data.Length == 9)
				book.Mode(ValueKind6.Ole);
			book.Entries().Add(name);
			m_recordId = stream.ReadUInt16(m_buffer);
		}
		stream.Skip(-2);
		// The book is appended only after its names are read, and then its XCT groups fill its
		// cached cells.
		m_workbook.ExternalBooks().AppendEntry(book);

		m_recordId = stream.ReadUInt16(m_buffer);
		while (m_recordId == XctRecord)
		{
			ReadCrnRecords(stream, book);
			m_recordId = stream.ReadUInt16(m_buffer);
		}
		stream.Skip(-2);
	}

	/// <summary>
	/// Reads the cached cell values of an external sheet.
	/// </summary>
	private void ReadCrnRecords(RecordStream stream, FilePath book)
	{
		// XCT payload: ushort count of CRN records, then ushort sheet index; a zero count stores
		// nothing and reads nothing more.
		ReadRecordData(stream);
		int count = BitConverter.ToUInt16(m_data, 0);
		int sheetIndex = BitConverter.ToUInt16(m_data, 2);
		if (count == 0)
			return;
		OrderedEntryList rows = book.GetOrCreateNode(sheetIndex);
		for (int i = 0; i < count; i++)
		{
			m_recordId = stream.ReadUInt16(m_buffer);
			// Reading stops at the first record that is neither CRN nor Continue, so a shorter run
			// than count is accepted.
			if (m_recordId != CrnRecord && m_recordId != ContinueRecord)
			{
				stream.Skip(-2);
				return;
			}
			ReadRecordData(stream);
			// Byte 0 is used as the last column and byte 1 as the first; values start at offset 4,
			// one per column in that range.
			int firstColumn = m_data[1];
			int lastColumn = m_data[0];
			int rowIndex = BitConverter.ToUInt16(m_data, 2);
			CellRange4 cells = rows.GetOrAddNode(rowIndex);
			int offset = 4;
			for (int column = firstColumn; column <= lastColumn; column++)
			{
				// A value that starts exactly at the record end is read from the next Continue
				// payload, starting at offset 0.
				if (offset >= m_data.Length)
				{
					m_recordId = stream.ReadUInt16(m_buffer);
					if (m_recordId != ContinueRecord)
					{
						stream.Skip(-2);
						break;
					}
					ReadRecordData(stream);
					offset = 0;
				}
				// A non-string value needs 9 bytes. If fewer remain, the tail of this record is
				// joined to the next Continue payload: offset 20 in a 24-byte record keeps 4 bytes
				// and prepends them.
				if (m_data[offset] != 2 && offset + 9 > m_data.Length)
				{
					byte[] previous = m_data;
					m_recordId = stream.ReadUInt16(m_buffer);
					if (m_recordId != ContinueRecord)
					{
						stream.Skip(-2);
						break;
					}
					ReadRecordData(stream);
					byte[] continued = m_data;
					m_data = new byte[continued.Length + previous.Length - offset];
					Array.Copy(previous, offset, m_data, 0, previous.Length - offset);
					Array.Copy(continued, 0, m_data, previous.Length - offset, continued.Length);
					offset = 0;
				}
				// Type byte: 0 empty, 1 double, 2 string, 4 boolean, 16 error code; each fixed
				// type takes 9 bytes. Type 3 or any other type ends the whole method.
				switch (m_data[offset])
				{
					case 0:
						offset += 9;
						break;
					case 1:
						cells.SetValue(column, BitConverter.ToDouble(m_data, offset + 1));
						offset += 9;
						break;
					case 2:
					{
						// String values use a ushort length and a flag byte, so they take 4 header
						// bytes plus 1 or 2 bytes per character.
						int length = BitConverter.ToUInt16(m_data, offset + 1);
						if (m_data[offset + 3] != 0)
						{
							cells.SetValue(column, Encoding.Unicode.GetString(m_data, offset + 4, length * 2));
							offset += 4 + length * 2;
						}
						else
						{
							cells.SetValue(column, Encoding.ASCII.GetString(m_data, offset + 4, length));
							offset += 4 + length;
						}
						break;
					}
					case 3:
						return;
					case 4:
						cells.SetValue(column, m_data[offset + 1] == 1);
						offset += 9;
						break;
					case 16:
						cells.SetValue(column, CodeConverter.ByteToKind(m_data[offset + 1]));
						offset += 9;
						break;
					default:
						return;
				}
			}
		}
	}

	private void ReadStyleRecords(RecordStream stream)
	{
		ReadRecordData(stream);
		if (m_styleRecords == null)
			m_styleRecords = new ArrayList();
		m_styleRecords.Add(m_data);
		m_recordId = stream.ReadUInt16(m_buffer);
		while (m_recordId == StyleRecord)
		{
			ReadRecordData(stream);
			m_styleRecords.Add(m_data);
			m_recordId = stream.ReadUInt16(m_buffer);
		}
		stream.Skip(-2);
	}

	/// <summary>
	/// Applies the collected fonts, formats and styles, then reads the sheet list.
	/// </summary>
	private void ReadSheets(RecordStream stream)
	{
		// Requires Font and XF records to have come earlier, as both lists are indexed without a
		// null check. Fonts go first, then XFs, then styles, because ReadStyle looks up cell
		// styles by XF index.
		for (int i = 0; i < m_fontRecords.Count; i++)
			ReadFont((byte[])m_fontRecords[i]);
		m_fontRecords = null;
		for (int i = 0; i < m_xfRecords.Count; i++)
			ReadExtendedFormat((byte[])m_xfRecords[i]);
		if (m_styleRecords != null)
		{
			for (int i = 0; i < m_styleRecords.Count; i++)
				ReadStyle((byte[])m_styleRecords[i]);
		}
		// Style completion runs once, after all buffered records are applied; the lists are then
		// cleared so later BoundSheets only add sheets.
		m_workbook.CompleteStyles();
		m_xfRecords = null;
		do
		{
			m_recordLength = stream.ReadUInt16(m_buffer);
			m_data = new byte[m_recordLength];
			stream.ReadBytes(m_data);
			// The first 4 bytes of a BoundSheet payload are not decrypted, so decryption starts at
			// payload byte 4. A 30-byte record ending at stream position 200 decrypts 26 bytes
			// from offset 174.
			if (m_crypto != null)
			{
				uint position = (uint)(stream.GetPosition() - m_data.Length + 4L);
				byte[] decrypted = m_crypto.Decrypt(m_data, 4, (ushort)(m_data.Length - 4), position);
				Array.Copy(decrypted, 0, m_data, 4, decrypted.Length);
			}
			ReadSheet(stream);
			m_recordId = stream.ReadUInt16(m_buffer);
		}
		while (m_recordId == BoundSheetRecord);
		stream.Skip(-2);
	}

	private void ReadStyle(byte[] data)
	{
		// Bit 15 marks a built-in style and the low 12 bits give the XF index; bytes 0x10, 0x80
		// give 0x8010, a built-in style on XF 16.
		int index = BitConverter.ToUInt16(data, 0);
		int builtIn = index & 32768;
		index &= 4095;
		string name = "";
		if (builtIn != 0)
		{
			switch (data[2])
			{
				case 0:
					name = "";
					break;
				case 1:
					name = "" + data[3].ToString();
					break;
				case 2:
					name = "" + data[3].ToString();
					break;
				case 3:
					name = "";
					break;
				case 4:
					name = "";
					break;
				case 5:
					name = "";
					break;
				case 6:
					name = "";
					break;
				case 7:
					name = "";
					break;
				case 8:
					name = "";
					break;
				case 9:
					name = "";
					break;
			}
		}
		else
		{
			// For a user-defined style, a zero byte 2 ends the method. Otherwise byte 4 picks
			// UTF-16 or one byte per character and the name runs from offset 5 to the end.
			if (data[2] == 0)
				return;
			if (data[4] != 0)
			{
				name = Encoding.Unicode.GetString(data, 5, data.Length - 5);
			}
			else
			{
				byte[] chars = new byte[2 * data.Length - 10];
				for (int i = 0; i < data.Length - 5; i++)
					chars[2 * i] = data[i + 5];
				name = Encoding.Unicode.GetString(chars);
			}
		}
		// A style ends up with an empty name is not registered. A named one is looked up by XF
		// index, added to the named styles and then given its name.
		if (name == null || name == "")
			return;
		CellStyle2 style = m_workbook.CellStyles().GetItem(index);
		m_workbook.NamedStyles().Add(style);
		style.SetName(name);
	}

	private void DecryptRecord(RecordStream stream)
	{
		if (m_crypto == null)
			return;
		// The stream has just read the payload, so its position minus the payload length is the
		// stream offset where the payload starts, which the decryptor needs. Reading 20 bytes that
		// end at 120 gives 100.
		uint position = (uint)(stream.GetPosition() - m_data.Length);
		m_data = m_crypto.Decrypt(m_data, 0, (ushort)m_data.Length, position);
	}

	private void ReadFontRecords(RecordStream stream)
	{
		m_fontRecords = new ArrayList();
		ReadRecordData(stream);
		m_fontRecords.Add(m_data);
		m_recordId = stream.ReadUInt16(m_buffer);
		while (m_recordId == FontRecord)
		{
			ReadRecordData(stream);
			m_fontRecords.Add(m_data);
			m_recordId = stream.ReadUInt16(m_buffer);
		}
		stream.Skip(-2);
	}

	private void ReadFont(byte[] data)
	{
		FontInfo4 font = new FontInfo4(m_workbook, null, false);
		font.Parse(data);
		// Font indices skip 4: the first four fonts get 0 to 3, and the fifth gets 5 because the
		// count is then 4.
		if (m_workbook.Fonts().Count <= 3)
			font.SetIndex(m_workbook.Fonts().Count);
		else
			font.SetIndex(m_workbook.Fonts().Count + 1);
		m_workbook.Fonts().Add(font);
	}

	private void ReadWindow1(RecordStream stream)
	{
		ReadRecordData(stream);
		// Byte 8 holds the flags: bit 3 horizontal scroll bar, bit 4 vertical scroll bar, bit 5
		// sheet tabs. The ushorts at 10 and 12 are the active sheet and the first visible tab.
		byte flags = m_data[8];
		m_workbook.Context().Settings().SetHorizontalScrollBar((flags & 8) != 0);
		m_workbook.Context().Settings().SetVerticalScrollBar((flags & 16) != 0);
		m_workbook.Context().Settings().SetShowTabs((flags & 32) != 0);
		m_workbook.SetActiveSheetIndex((int)BitConverter.ToUInt16(m_data, 10));
		m_workbook.SetFirstVisibleTab((int)BitConverter.ToUInt16(m_data, 12));
	}

	private void ReadNames(RecordStream stream)
	{
		ReadRecordData(stream);
		ReadName();
		m_recordId = stream.ReadUInt16(m_buffer);
		while (m_recordId == NameRecord)
		{
			ReadRecordData(stream);
			ReadName();
			m_recordId = stream.ReadUInt16(m_buffer);
		}
		stream.Skip(-2);
	}

	private void ReadName()
	{
		CellReference4 name = new CellReference4(m_workbook);
		name.Parse(m_data);
		// Every name is added before its text is checked, including those that also change page
		// setup below.
		m_workbook.Names().Add(name, false);
		string text = name.GetName();
		if (text == null)
			return;
		string rows;
		string columns;
		if (text == "")
		{
			// Only sheet-local names apply, because the sheet index is one-based and 0 means
			// workbook scope. Function names are left alone, and the sheet at index-1 gets its
			// print area.
			if (name.GetSheetIndex() <= 0 || name.IsFunction())
				return;
			ChannelRouter.RouteDocument(name, true, out rows, out columns);
			m_workbook.GetSheet(name.GetSheetIndex() - 1).PageSetup().SetPrintArea(rows);
			m_workbook.GetSheet(name.GetSheetIndex() - 1).PageSetup().SetPrintAreaDefault(false);
			return;
		}
		if (text == "")
		{
			if (name.GetSheetIndex() <= 0 || name.IsFunction())
				return;
			// For this name, the routed rows and columns become the print titles of the sheet at
			// index-1 and the default flag is cleared.
			ChannelRouter.RouteDocument(name, false, out rows, out columns);
			m_workbook.GetSheet(name.GetSheetIndex() - 1).PageSetup().SetPrintTitleRows(rows);
			m_workbook.GetSheet(name.GetSheetIndex() - 1).PageSetup().SetPrintTitleColumns(columns);
			m_workbook.GetSheet(name.GetSheetIndex() - 1).PageSetup().SetPrintTitlesDefault(false);
		}
	}

	/// <summary>
	/// Reads a formula record keeping only its cached result.
	/// </summary>
	private void ReadFormula(RecordStream stream)
	{
		ReadRecordData(stream);
		// Sets bit 1 of option byte 14 in the decrypted copy held in m_data.
		m_data[14] |= 2;
		ushort row = BitConverter.ToUInt16(m_data, 0);
		ushort column = BitConverter.ToUInt16(m_data, 2);
		ushort xfIndex = BitConverter.ToUInt16(m_data, 4);
		Cell4 cell = m_table.Cells().GetOrCreateCell((int)row, (int)column, false, false, false);
		cell.SetPosition((int)xfIndex);
		object value = null;
		// When bytes 12 and 13 are both 0xFF, byte 6 tells the result kind: 0 leaves the value
		// null for a following String record, 1 boolean at byte 8, 2 error code at byte 8, 3
		// empty. Otherwise bytes 6 to 13 are a double.
		if (m_data[12] == 255 && m_data[13] == 255)
		{
			switch (m_data[6])
			{
				case 0:
					break;
				case 1:
					if (m_data[8] == 0)
						value = AngleUnits.BoxedFalse;
					else
						value = AngleUnits.BoxedTrue;
					break;
				case 2:
					value = CodeConverter.FormatByteKind(m_data[8]);
					break;
				case 3:
					value = null;
					break;
				default:
					double special = BitConverter.ToDouble(m_data, 6);
					// A zero result is stored as the shared boxed zero rather than as a new boxed
					// double.
					if (special == 0d)
						value = AngleUnits.BoxedZero;
					else
						value = special;
					break;
			}
		}
		else
		{
			double number = BitConverter.ToDouble(m_data, 6);
			if (number == 0d)
				value = AngleUnits.BoxedZero;
			else
				value = number;
		}
		cell.StoreValue(value);

		m_recordId = stream.ReadUInt16(m_buffer);
		ushort next = m_recordId;
		string text;
		// A String record right after the formula carries its text result. Flag byte 2 selects
		// UTF-16, or one byte per character widened to UTF-16, read from offset 3.
		if (next == StringRecord)
		{
			ReadRecordData(stream);
			if (m_data[2] != 0)
			{
				text = Encoding.Unicode.GetString(m_data, 3, m_data.Length - 3);
			}
			else
			{
				byte[] chars = new byte[2 * m_data.Length - 6];
				for (int i = 0; i < m_data.Length - 3; i++)
					chars[2 * i] = m_data[i + 3];
				text = Encoding.Unicode.GetString(chars);
			}
			cell.SetCachedString(text);
			return;
		}
		// Array and shared formula records are skipped whole, then a String record after them
		// still supplies the cached text.
		if (next == ArrayRecord || next == SharedFormulaRecord)
		{
			m_recordLength = stream.ReadUInt16(m_buffer);
			stream.Skip(m_recordLength);
			m_recordId = stream.ReadUInt16(m_buffer);
			if (m_recordId != StringRecord)
			{
				stream.Skip(-2);
				return;
			}
			ReadRecordData(stream);
			if (m_data[2] != 0)
				text = Encoding.Unicode.GetString(m_data, 3, m_data.Length - 3);
			else
				text = Encoding.ASCII.GetString(m_data, 3, m_data.Length - 3);
			cell.SetCachedString(text);
			return;
		}
		stream.Skip(-2);
	}

	/// <summary>
	/// Reads a formula record with its parsed data and following array, shared formula and string records.
	/// </summary>
	private void ReadFormulaWithData(RecordStream stream)
	{
		ReadRecordData(stream);
		ushort row = BitConverter.ToUInt16(m_data, 0);
		ushort column = BitConverter.ToUInt16(m_data, 2);
		ushort xfIndex = BitConverter.ToUInt16(m_data, 4);
		Cell4 cell = m_table.Cells().GetOrCreateCell((int)row, (int)column, false, false, false);
		cell.SetPosition((int)xfIndex);
		// The whole formula payload and the format version are handed to the cell to parse; the
		// cell's value comes only from a following String record here.
		cell.SetFormulaData(m_data, m_version);
		m_recordId = stream.ReadUInt16(m_buffer);
		ushort next = m_recordId;
		string text;
		if (next == StringRecord)
		{
			ReadRecordData(stream);
			if (m_data[2] != 0)
			{
				text = Encoding.Unicode.GetString(m_data, 3, m_data.Length - 3);
			}
			else
			{
				byte[] chars = new byte[2 * m_data.Length - 6];
				for (int i = 0; i < m_data.Length - 3; i++)
					chars[2 * i] = m_data[i + 3];
				text = Encoding.Unicode.GetString(chars);
			}
			cell.StoreValue(text);
			return;
		}
		if (next == ArrayRecord)
		{
			ReadArrayFormula(cell, stream);
			m_recordId = stream.ReadUInt16(m_buffer);
			if (m_recordId != StringRecord)
			{
				stream.Skip(-2);
				return;
			}
			ReadRecordData(stream);
			if (m_data[2] != 0)
				text = Encoding.Unicode.GetString(m_data, 3, m_data.Length - 3);
			else
				text = Encoding.ASCII.GetString(m_data, 3, m_data.Length - 3);
			cell.StoreValue(text);
			return;
		}
		if (next == SharedFormulaRecord)
		{
			// After a shared formula, a String record gives the text, and an Array record may
			// follow instead and is read as well.
			ReadSharedFormula(cell, stream);
			m_recordId = stream.ReadUInt16(m_buffer);
			next = m_recordId;
			if (next == StringRecord)
			{
				ReadRecordData(stream);
				if (m_data[2] != 0)
					text = Encoding.Unicode.GetString(m_data, 3, m_data.Length - 3);
				else
					text = StringDecoder.DecodeCompressed(m_data, 3, m_data.Length - 3);
				cell.StoreValue(text);
				return;
			}
			if (next == ArrayRecord)
			{
				ReadArrayFormula(cell, stream);
				return;
			}
			stream.Skip(-2);
			return;
		}
		stream.Skip(-2);
	}

	private void ReadArrayFormula(Cell4 cell, RecordStream stream)
	{
		ReadRecordData(stream);
		CellBounds bounds = default(CellBounds);
		// Bytes 0-1 go to Left, 2-3 to Right, byte 4 to Top and byte 5 to Bottom. The formula
		// tokens start at offset 12 and run to the record length.
		bounds.Left = BitConverter.ToUInt16(m_data, 0);
		bounds.Right = BitConverter.ToUInt16(m_data, 2);
		bounds.Top = m_data[4];
		bounds.Bottom = m_data[5];
		byte[] formula = new byte[m_recordLength - 12];
		Array.Copy(m_data, 12, formula, 0, formula.Length);
		cell.Binding(new ShapeRecord(bounds, true, formula));
		// Marks the owning cell collection as holding array formulas, which the shared formula
		// path does not do.
		cell.GetCell().SetHasArrays(true);
	}

	private void ReadSharedFormula(Cell4 cell, RecordStream stream)
	{
		ReadRecordData(stream);
		CellBounds bounds = default(CellBounds);
		bounds.Left = BitConverter.ToUInt16(m_data, 0);
		bounds.Right = BitConverter.ToUInt16(m_data, 2);
		bounds.Top = m_data[4];
		bounds.Bottom = m_data[5];
		// Shared formula tokens start at offset 8, four bytes earlier than in array records.
		byte[] formula = new byte[m_recordLength - 8];
		Array.Copy(m_data, 8, formula, 0, formula.Length);
		cell.Binding(new ShapeRecord(bounds, false, formula));
	}

	private void ReadBoolErr(RecordStream stream)
	{
		ReadRecordData(stream);
		ushort row = BitConverter.ToUInt16(m_data, 0);
		// The column is read as the single byte at offset 2, so only columns 0 to 255 can be
		// addressed; this also holds for Blank, Number, RK and LabelSST.
		byte column = m_data[2];
		ushort xfIndex = BitConverter.ToUInt16(m_data, 4);
		byte value = m_data[6];
		byte isError = m_data[7];
		// A non-zero byte 7 means byte 6 is an error code; otherwise byte 6 is a boolean, non-zero
		// meaning true.
		if (isError != 0)
		{
			Cell4 errorCell = m_table.Cells().GetOrCreateCell((int)row, (int)column, false, false, false);
			errorCell.SetPosition((int)xfIndex);
			errorCell.StoreValue(CodeConverter.FormatByteKind(value));
			return;
		}
		Cell4 cell = m_table.Cells().GetOrCreateCell((int)row, (int)column, false, false, false);
		cell.SetPosition((int)xfIndex);
		bool flag = value != 0;
		cell.StoreValue(flag);
	}

	private void ReadBlank(RecordStream stream)
	{
		ReadRecordData(stream);
		ushort row = BitConverter.ToUInt16(m_data, 0);
		byte column = m_data[2];
		ushort xfIndex = BitConverter.ToUInt16(m_data, 4);
		Cell4 cell = m_table.Cells().GetOrCreateCell((int)row, (int)column, false, false, false);
		cell.SetPosition((int)xfIndex);
	}

	private void ReadMulBlank(RecordStream stream)
	{
		ReadRecordData(stream);
		ushort row = BitConverter.ToUInt16(m_data, 0);
		byte firstColumn = m_data[2];
		// Payload: row, first column, one ushort XF per cell, then a 2-byte last column, so
		// len/2-3 cells. A 12-byte payload gives 3 cells.
		for (int i = 0; i < m_data.Length / 2 - 3; i++)
		{
			ushort xfIndex = BitConverter.ToUInt16(m_data, 4 + 2 * i);
			Cell4 cell = m_table.Cells().GetOrCreateCell((int)row, firstColumn + i, false, false, false);
			cell.SetPosition((int)xfIndex);
		}
	}

	private void ReadNumber(RecordStream stream)
	{
		ReadRecordData(stream);
		ushort row = BitConverter.ToUInt16(m_data, 0);
		byte column = m_data[2];
		ushort xfIndex = BitConverter.ToUInt16(m_data, 4);
		double value = BitConverter.ToDouble(m_data, 6);
		Cell4 cell = m_table.Cells().GetOrCreateCell((int)row, (int)column, false, false, false);
		cell.SetPosition((int)xfIndex);
		cell.StoreValue(value);
	}

	private void ReadRk(RecordStream stream)
	{
		ReadRecordData(stream);
		ushort row = BitConverter.ToUInt16(m_data, 0);
		byte column = m_data[2];
		ushort xfIndex = BitConverter.ToUInt16(m_data, 4);
		int rk = BitConverter.ToInt32(m_data, 6);
		double value;
		// RK bit 1 means the upper 30 bits are a signed integer, taken by an arithmetic shift: 502
		// gives 125.
		if ((rk & 2) != 0)
		{
			value = rk >> 2;
		}
		else
		{
			// Otherwise the upper 30 bits, with the two flag bits cleared, become the high 32 bits
			// of a double whose low 32 bits are zero; 0x3FF00000 gives 1.0.
			int bits = rk - (rk & 3);
			byte[] buffer = new byte[8];
			Array.Copy(BitConverter.GetBytes(bits), 0, buffer, 4, 4);
			value = BitConverter.ToDouble(buffer, 0);
		}
		// Bit 0 divides the decoded value by 100, so an integer 125 with bit 0 set becomes 1.25.
		if ((rk & 1) != 0)
			value /= 100d;
		Cell4 cell = m_table.Cells().GetOrCreateCell((int)row, (int)column, false, false, false);
		cell.SetPosition((int)xfIndex);
		cell.StoreValue(value);
	}

	private void ReadMulRk(RecordStream stream)
	{
		ReadRecordData(stream);
		ushort row = BitConverter.ToUInt16(m_data, 0);
		ushort firstColumn = BitConverter.ToUInt16(m_data, 2);
		// After a 4-byte row and column header, each cell takes 6 bytes: an XF ushort and an RK
		// int. A 2-byte last column closes the payload, so an 18-byte payload gives 2 cells.
		int count = (m_recordLength - 6) / 6;
		for (int i = 0; i < count; i++)
		{
			ushort xfIndex = BitConverter.ToUInt16(m_data, 4 + 6 * i);
			int rk = BitConverter.ToInt32(m_data, 6 + 6 * i);
			double value;
			if ((rk & 2) != 0)
			{
				value = rk >> 2;
			}
			else
			{
				int bits = rk - (rk & 3);
				byte[] buffer = new byte[8];
				Array.Copy(BitConverter.GetBytes(bits), 0, buffer, 4, 4);
				value = BitConverter.ToDouble(buffer, 0);
			}
			if ((rk & 1) != 0)
				value /= 100d;
			Cell4 cell = m_table.Cells().GetOrCreateCell((int)row, firstColumn + i, false, false, false);
			cell.SetPosition((int)xfIndex);
			// Values from MulRk go through SetNumber, while single RK and Number records use
			// StoreValue.
			cell.SetNumber(value);
		}
	}

	private void ReadLabelSst(RecordStream stream)
	{
		ReadRecordData(stream);
		ushort row = BitConverter.ToUInt16(m_data, 0);
		byte column = m_data[2];
		ushort xfIndex = BitConverter.ToUInt16(m_data, 4);
		// The 4-byte index into the shared string table is resolved by the table's shared strings,
		// not stored as text.
		int stringIndex = BitConverter.ToInt32(m_data, 6);
		Cell4 cell = m_table.Cells().GetOrCreateCell((int)row, (int)column, false, false, false);
		cell.SetPosition((int)xfIndex);
		m_table.GetSharedStrings().Assign(cell, stringIndex);
	}

	/// <summary>
	/// Skips a drawing record and an embedded chart substream that follows it.
	/// </summary>
	private void ReadDrawing(RecordStream stream)
	{
		m_recordLength = stream.ReadUInt16(m_buffer);
		stream.Skip((int)m_recordLength);
		m_recordId = stream.ReadUInt16(m_buffer);
		if (m_recordId != ObjRecord)
		{
			stream.Skip(-2);
			return;
		}
		ReadRecordData(stream);
		// Byte 4 of the Obj payload must be 5 for a chart substream to be expected. Any other
		// value leaves the Obj consumed and returns.
		if (m_data[4] != 5)
			return;
		m_recordId = stream.ReadUInt16(m_buffer);
		if (m_recordId != BofRecord)
		{
			// When no BOF follows the chart Obj, the next record is skipped whole instead of being
			// handed back to the loop.
			m_recordLength = stream.ReadUInt16(m_buffer);
			stream.Skip((int)m_recordLength);
			return;
		}
		// Skips the BOF length field and its payload, then skips records up to the nested EOF and
		// its length field.
		stream.Skip(18);
		m_recordId = stream.ReadUInt16(m_buffer);
		ushort id = m_recordId;
		while (id != EofRecord)
		{
			m_recordLength = stream.ReadUInt16(m_buffer);
			stream.Skip((int)m_recordLength);
			m_recordId = stream.ReadUInt16(m_buffer);
			id = m_recordId;
		}
		stream.Skip(2);
	}

	/// <summary>
	/// Skips a whole sheet substream including nested substreams.
	/// </summary>
	private void SkipSheet(RecordStream stream)
	{
		// The sheet's own BOF is read by this loop and brings the depth to 1. Nested BOFs raise it
		// and each EOF lowers it, so the method returns after the EOF that matches the first BOF.
		int depth = 0;
		while (true)
		{
			m_recordId = stream.ReadUInt16(m_buffer);
			ushort id = m_recordId;
			if (id == EofRecord)
			{
				stream.Skip(2);
				depth--;
				if (depth == 0)
					return;
				continue;
			}
			m_recordLength = stream.ReadUInt16(m_buffer);
			stream.Skip((int)m_recordLength);
			if (id == BofRecord)
				depth++;
		}
	}

	/// <summary>
	/// Reads the records of a worksheet substream.
	/// </summary>
	private void ReadSheetRecords(RecordStream stream)
	{
		// The sheet's BOF record is not handled separately; the default case skips it like any
		// unknown record.
		while (true)
		{
			m_recordId = stream.ReadUInt16(m_buffer);
			ushort id = m_recordId;
			switch (id)
			{
				case EofRecord:
					stream.Skip(2);
					return;
				case FormulaRecord:
				case Formula4Record:
					// Full formula data is parsed when no options are given or formula parsing is
					// on; otherwise only the cached result is kept.
					if (m_options == null || m_options.ParseFormulas())
						ReadFormulaWithData(stream);
					else
						ReadFormula(stream);
					break;
				case DefColWidthRecord:
					ReadDefaultColumnWidth(stream);
					break;
				case ColInfoRecord:
					ReadColumnInfo(stream);
					break;
				case MulRkRecord:
					ReadMulRk(stream);
					break;
				case MulBlankRecord:
					ReadMulBlank(stream);
					break;
				case MsoDrawingRecord:
					ReadDrawing(stream);
					break;
				case LabelSstRecord:
					ReadLabelSst(stream);
					break;
				case BlankRecord:
					ReadBlank(stream);
					break;
				case NumberRecord:
					ReadNumber(stream);
					break;
				case BoolErrRecord:
					ReadBoolErr(stream);
					break;
				case RowRecord:
					ReadRow(stream);
					break;
				case DefaultRowHeightRecord:
					ReadDefaultRowHeight(stream);
					break;
				case Window2Record:
					ReadWindow2(stream);
					break;
				case RkRecord:
					ReadRk(stream);
					break;
				default:
					m_recordLength = stream.ReadUInt16(m_buffer);
					stream.Skip((int)m_recordLength);
					break;
			}
		}
	}

	private void ReadRow(RecordStream stream)
	{
		ReadRecordData(stream);
		ushort rowIndex = BitConverter.ToUInt16(m_data, 0);
		// The height at offset 6 is used unless bit 7 of byte 7, the top bit of that word, is set;
		// then the table's default height applies.
		ushort height = (ushort)m_table.GetDefaultRowHeight();
		if ((m_data[7] & 128) == 0)
			height = BitConverter.ToUInt16(m_data, 6);
		CellRow row = m_table.Cells().GetOrCreateRow((int)rowIndex, false, false);
		row.SetHeight(height);
		uint options = BitConverter.ToUInt32(m_data, 12);
		// Option bits 28 to 31 move down to bits 12 to 15 and the low 28 bits are kept, so
		// 0x10000100 becomes 0x00001100.
		if ((options & 0xF0000000u) != 0u)
			options = (options & 0xF0000000u) >> 16 | options & 0x0FFFFFFFu;
		// When bit 8 is clear, the low four bits are cleared and bit 8 is set. When bits 16 to 27
		// are all zero, they get 0xF0000, and a zero height sets bit 5.
		if ((options & 256u) == 0u)
		{
			options &= 0xFFFFFFF0u;
			options |= 256u;
		}
		if ((options & 0x0FFF0000u) == 0u)
			options |= 0xF0000u;
		if (height == 0)
			options |= 32u;
		row.SetOptions((int)options);
		// The table tracks the largest row outline level seen, through ThemeIndex.
		if (row.GetOutlineLevel() > m_table.ThemeIndex())
			m_table.ThemeIndex(row.GetOutlineLevel());
	}

	private void ReadDefaultRowHeight(RecordStream stream)
	{
		ReadRecordData(stream);
		byte flags = m_data[0];
		ushort height = BitConverter.ToUInt16(m_data, 2);
		// Peeks at the next id: the flags and height apply only when a Guts record does not
		// follow. The two bytes are handed back in both cases.
		ushort next = stream.ReadUInt16(m_buffer);
		if (next != GutsRecord)
		{
			m_table.Flags(flags);
			m_table.DefaultRowHeight = height;
		}
		stream.Skip(-2);
	}

	private void ReadDefaultColumnWidth(RecordStream stream)
	{
		ReadRecordData(stream);
		ushort width = BitConverter.ToUInt16(m_data, 0);
		// The width is in characters and 8 leaves the current width. Otherwise pixels = width*8,
		// divided by 12 below 12 pixels, or (pixels-5)/7 from there up; width 10 gives 80 pixels
		// and 75/7 ≈ 10.71.
		if (width != 8)
		{
			int pixels = width * 8;
			double columnWidth;
			if (pixels < 12)
				columnWidth = pixels / 12d;
			else
				columnWidth = (pixels - 5) / 7d;
			m_table.SetRawWidth(columnWidth);
		}
		// A Dimensions record right after is read and dropped; any other id is handed back to the
		// loop.
		m_recordId = stream.ReadUInt16(m_buffer);
		if (m_recordId != DimensionsRecord)
		{
			stream.Skip(-2);
			return;
		}
		ReadRecordData(stream);
	}

	private void ReadColumnInfo(RecordStream stream)
	{
		ReadRecordData(stream);
		ushort firstColumn = BitConverter.ToUInt16(m_data, 0);
		ushort lastColumn = BitConverter.ToUInt16(m_data, 2);
		// Every column in the range gets its own entry parsed from the same payload. Columns
		// beyond 255 end the loop, and the largest column outline level is tracked.
		for (int column = firstColumn; column <= lastColumn; column++)
		{
			if (column > 255)
				return;
			CellRecord5 info = m_table.Styles().GetOrCreateColumn(column);
			info.Parse(m_data);
			if (info.GetOutlineLevel() > m_table.OutlineLevel())
				m_table.OutlineLevel(info.GetOutlineLevel());
		}
	}

	private void ReadWindow2(RecordStream stream)
	{
		ReadRecordData(stream);
		// The low 10 bits of the first word are the window options, and bit 3 of byte 1 marks the
		// sheet as selected.
		m_sheet.SetWindowOptions((ushort)(BitConverter.ToUInt16(m_data, 0) & 1023));
		if ((m_data[1] & 8) != 0)
			m_sheet.SetState(BookState.Selected);
		m_sheet.SetTopRow((int)BitConverter.ToUInt16(m_data, 2));
		m_sheet.SetLeftColumn(m_data[4] & 255);
		m_sheet.SetGridColorIndex((int)m_data[6]);
		// Payloads of 10 bytes or fewer carry no zoom. Otherwise the ushort at 10 goes to zoom
		// slot 1 and the one at 12 to slot 0, and a zero keeps the current value.
		if (m_recordLength <= 10)
			return;
		int zoom = BitConverter.ToUInt16(m_data, 10);
		if (zoom != 0)
			m_sheet.ZoomLevels()[1] = zoom;
		zoom = BitConverter.ToUInt16(m_data, 12);
		if (zoom != 0)
			m_sheet.ZoomLevels()[0] = zoom;
	}

	/// <summary>
	/// Reads the selected sheets and skips the others.
	/// </summary>
	private void ReadWorksheets(RecordStream stream)
	{
		// Sheet substreams are taken in BoundSheet order, so the i-th substream in the stream is
		// treated as sheet i.
		for (int i = 0; i < m_workbook.Count; i++)
		{
			bool selected;
			if (m_options == null)
			{
				selected = true;
			}
			else
			{
				selected = false;
				// Sheet names are compared case-insensitively through ToUpper and take precedence
				// over indexes. With neither list set, every sheet is read.
				if (m_options.SheetNames != null)
				{
					for (int j = 0; j < m_options.SheetNames.Length; j++)
					{
						if (m_workbook.GetSheet(i).GetName().ToUpper() == m_options.SheetNames[j].ToUpper())
						{
							selected = true;
							break;
						}
					}
				}
				else if (m_options.SheetIndexes == null)
				{
					selected = true;
				}
				else
				{
					for (int j = 0; j < m_options.SheetIndexes.Length; j++)
					{
						if (i == m_options.SheetIndexes[j])
						{
							selected = true;
							break;
						}
					}
				}
			}
			// Unselected sheets are skipped with nested substreams counted, so the next iteration
			// starts at the next sheet's BOF.
			if (!selected)
			{
				SkipSheet(stream);
				continue;
			}
			m_sheet = m_workbook.GetSheet(i);
			m_table = m_sheet.GetTable();
			if (m_sheet.GetKind() != SheetKind2.Chart)
			{
				ReadSheetRecords(stream);
				continue;
			}
			// A chart sheet is turned into a worksheet with no content: its records are skipped up
			// to the first EOF id, without counting nested substreams.
			m_sheet.SetKind(SheetKind2.Worksheet);
			m_recordId = stream.ReadUInt16(m_buffer);
			while (m_recordId != EofRecord)
			{
				m_recordLength = stream.ReadUInt16(m_buffer);
				stream.Skip((int)m_recordLength);
				m_recordId = stream.ReadUInt16(m_buffer);
			}
			stream.Skip(2);
		}
	}

	/// <summary>
	/// Finds the workbook stream in the storage and reads it.
	/// </summary>
	internal void DecompressStreams(CompoundStorage storage)
	{
		// Two stream names are tried in turn; when neither exists the load fails with
		// StreamNotFound.
		MemoryStream data = storage.Storage().GetStream("");
		if (data == null)
			data = storage.Storage().GetStream("");
		if (data == null)
			throw new FormulaException(ErrorCode3.StreamNotFound, "");
		ReadWorkbook(data);
	}

	private void ReadWorkbook(MemoryStream data)
	{
		RecordStream stream = new RecordStream(data);
		m_workbook.PrepareSheets();
		ReadGlobals(stream);
		// With the globals-only option, reading ends after the globals: no sheet references,
		// external links or cells are loaded and shared strings are not flushed.
		if (m_options != null && m_options.IsGlobalsOnly())
			return;
		// The first relative external book becomes the book for local references, or 0 when none
		// is found. Each sheet i then gets a reference entry from i to i in that book.
		int internalIndex = 0;
		if (m_workbook.ExternalBooks() != null && m_workbook.ExternalBooks().Count != 0)
		{
			for (int i = 0; i < m_workbook.ExternalBooks().Count; i++)
			{
				FilePath book = m_workbook.ExternalBooks().GetEntry(i);
				if (book.IsRelative())
				{
					internalIndex = i;
					break;
				}
			}
		}
		for (int i = 0; i < m_workbook.Count; i++)
			m_workbook.ExternSheets().AddReference((ushort)internalIndex, (ushort)i, (ushort)i);
		m_workbook.ExternalLinks().Load(m_workbook.ExternalBooks());
		ReadWorksheets(stream);
		m_workbook.SharedStrings.Flush();
	}

	private void ReadPalette(RecordStream stream)
	{
		ReadRecordData(stream);
		// The count comes first, then one 4-byte color per entry. Palette slots start at 8, so
		// entry 0 sets color 8 and entry 2 sets color 10.
		ushort count = BitConverter.ToUInt16(m_data, 0);
		for (int i = 0; i < count; i++)
		{
			int color = BitConverter.ToInt32(m_data, 4 * i + 2);
			m_workbook.Palette().SetColor(color, i + 8);
		}
	}
}

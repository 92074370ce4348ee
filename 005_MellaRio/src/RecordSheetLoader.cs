/// <summary>
/// Reads record streams out of a compound document's root storage into a ColumnTable, using the
/// stream whose name is built from the table's Position. LoadSheet collects raw records through the
/// ByteOffsetCalculator into table.amdr. LoadSheetData first turns the byte arrays in table.Pending
/// into segments, label arrays and index maps, then walks the stream, handing nested runs to
/// ReadPivotRecords, ReadCellBlocks and ReadCellReferences. Every reader shares the fields
/// recordType, recordLength, data and reader, so a helper that meets a type it does not handle
/// steps back two bytes and leaves that type for its caller to read again. The stream entry is
/// removed from storage as soon as it is found, so each table's stream is consumed by one load
/// only.
/// </summary>
internal class RecordSheetLoader {
	private ushort recordType;
	private ushort recordLength;
	/// <summary>
	/// Two-byte scratch buffer handed to every ReadUInt16 call.
	/// </summary>
	private byte[] header;
	/// <summary>
	/// Body of the current record. ReadRecordData replaces it only for a non-zero length, so after
	/// a zero-length record it still holds the previous record's bytes.
	/// </summary>
	private byte[] data;
	private ColumnTable table;
	private BinaryRecordReader reader;
	private Workbook2 workbook;
	private ByteOffsetCalculator calculator;

	internal RecordSheetLoader() {
		header = new byte[2];
	}

	/// <summary>
	/// If the child storage or the numbered stream is missing, the method returns and only
	/// calculator has been changed.
	/// </summary>
	internal void LoadSheet(ColumnTable columnTable, Workbook2 book, ByteOffsetCalculator offsetCalculator) {
		calculator = offsetCalculator;
		CompoundDocument document = offsetCalculator.ahdh;
		PackageWriter storage = document.RootStorage().wiw(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",7));
		if(storage != null) {
			string s = NumberFormatter.auaq(columnTable.Position);
			System.IO.MemoryStream steam = storage.wix(s);
			if(steam != null) {
				table = columnTable;
				// The entry is removed before parsing, so a second call for the same Position
				// finds no stream and does nothing.
				storage.Remove((object)s);
				workbook = book;
				LoadRawRecords(steam);
			}
		}
	}

	/// <summary>
	/// The list is put on table.amdr before any record is read, so the table holds every record
	/// appended so far even if reading stops part way.
	/// </summary>
	private void LoadRawRecords(System.IO.MemoryStream stream) {
		System.Collections.ArrayList records = new System.Collections.ArrayList();
		table.amdr = records;
		reader = new BinaryRecordReader(stream);
		// The loop's only exit is record type 10, so the stream must contain one.
		while(true) {
			recordType = reader.ReadUInt16(header);
			if(recordType == 10) {
				// Steps back over the type just read, leaving the reader at the start of the
				// type-10 record.
				reader.SeekRelative(-2);
				return;
			}
			ReadCalculatedRecord();
			records.Add(data);
		}
	}

	/// <summary>
	/// The calculator reads the body for the given type from the shared reader, and the array
	/// returned by ahft becomes data, which LoadRawRecords appends.
	/// </summary>
	private void ReadCalculatedRecord() {
		calculator.ahdl(reader, (int)recordType);
		data = calculator.ahft();
	}

	/// <summary>
	/// Uses a different child storage from LoadSheet but looks up and removes the stream the same
	/// way.
	/// </summary>
	internal void LoadSheetData(ColumnTable columnTable, Workbook2 book, ByteOffsetCalculator offsetCalculator) {
		calculator = offsetCalculator;
		CompoundDocument document = offsetCalculator.ahdh;
		PackageWriter storage = document.RootStorage().wiw(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",3));
		if(storage != null) {
			string s = NumberFormatter.auaq(columnTable.Position);
			System.IO.MemoryStream steam = storage.wix(s);
			if(steam != null) {
				table = columnTable;
				storage.Remove((object)s);
				workbook = book;
				// ReadSegments works only on table.Pending and clears it, and it runs before
				// ReadSheetStream, which may overwrite table.Position and other header fields.
				ReadSegments();
				ReadSheetStream(steam);
			}
		}
	}

	internal string ResolvePath(Workbook3 source, string path) {
		if(path == null || path == "") {
			return null;
		}
		string s = path;
		System.Text.StringBuilder builder = new System.Text.StringBuilder();
		char[] chars = s.ToCharArray();
		int firstchar = (int)chars[0];
		switch(firstchar) {
		case 0:
		case 2:
			return path.Substring(1);
		case 1:
			break;
		default:
			return path;
		}
		// Each later character is either a control code from 1 to 8, which appends a piece from
		// source.afnz() or AddressParser, or a literal character that is copied as it is.
		for(int index = 1; index < chars.Length; index++) {
			switch((int)chars[index]) {
			// Code 1 always consumes the next character too. An '@' there is dropped, and any
			// other character is copied before the fixed separator string.
			case 1: {
					if(chars[index + 1] == '@') {
						index++;
						builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",6));
					} else {
						builder.Append(chars[index + 1]);
						index++;
						builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",6));
					}
					break;
				}
			case 2: {
					if(source.afnz() == null) {
						builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",6));
					} else {
						builder.Append(System.IO.Path.GetPathRoot(source.afnz()));
					}
					break;
				}
			// The afnz() value is used only while nothing has been built yet. Later occurrences of
			// code 3 append the separator instead.
			case 3: {
					if(source.afnz() == null || builder.Length != 0) {
						builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",6));
					} else {
						builder.Append(source.afnz());
					}
					break;
				}
			// Appends the part of afnz() up to and including its last backslash. For example,
			// "C:\a\b.xls" gives "C:\a\". With no backslash, or one at the very end, the whole
			// value is appended.
			case 4: {
					if(source.afnz() == null) {
						builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",6));
						break;
					}
					int num = source.afnz().LastIndexOf('\\');
					if(num == -1 || num == source.afnz().Length - 1) {
						builder.Append(source.afnz());
					} else {
						builder.Append(source.afnz().Substring(0, num + 1));
					}
					break;
				}
			case 5:
				break;
			case 6: {
					if(AddressParser.avfb() != null) {
						builder.Append(AddressParser.avfb());
					}
					break;
				}
			case 7: {
					if(AddressParser.avfc() != null) {
						builder.Append(AddressParser.avfc());
					}
					break;
				}
			case 8: {
					if(AddressParser.avfd() != null) {
						builder.Append(AddressParser.avfd());
					}
					break;
				}
			default: {
					// A literal character right after the leading code is preceded by the whole
					// afnz() value, so the decoded text is treated as relative to it.
					if(index == 1 && source.afnz() != null) {
						builder.Append(source.afnz());
					}
					builder.Append(chars[index]);
					break;
				}
			}
		}
		return builder.ToString();
	}

	/// <summary>
	/// Layout is a 16-bit character count, a flag byte, then the text. Flag 0 reads count bytes as
	/// ASCII, and any other value reads count*2 bytes as UTF-16LE, both from offset+3. A zero count
	/// gives null, and a leading character 2 is stripped. It reads the data field; both callers
	/// pass that same array.
	/// </summary>
	private string ReadCountedString(byte[] source, int offset) {
		ushort num = System.BitConverter.ToUInt16(data, offset);
		string s = null;
		if(num == 0) {
			return null;
		}
		if(data[offset + 2] == 0) {
			s = System.Text.Encoding.ASCII.GetString(data, offset + 3, (int)num);
		} else {
			s = System.Text.Encoding.Unicode.GetString(data, offset + 3, (int)num * 2);
		}
		if(s[0] == 2) {
			return s.Substring(1);
		}
		return s;
	}

	/// <summary>
	/// Walks table.Pending, reading each entry's type from its first two bytes. A sheet or name
	/// that cannot be resolved returns at once, which drops the segments collected so far and
	/// leaves table.Pending set.
	/// </summary>
	private void ReadSegments() {
		if(table.Pending == null) {
			return;
		}
		System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
		int mapIndex = 0;
		int labelIndex = 0;
		int num3 = 0;
		while(num3 < table.Pending.Count) {
			data = (byte[])table.Pending[num3];
			recordType = System.BitConverter.ToUInt16(data, 0);
			ushort num4 = recordType;
			switch(num4) {
			// Row bounds are 16-bit values at 4 and 6, column bounds are single bytes at 8 and 9,
			// and the sheet name is at 10. The size is last minus first plus one, so rows 2 to 5
			// give a height of 4. An empty sheet name means the workbook itself.
			case 81: {
					string sheetName = ReadCountedString(data, 10);
					Workbook2 sheet;
					if(sheetName == null || sheetName == "") {
						sheet = workbook;
					} else {
						sheet = workbook.lmu().tbj(sheetName);
					}
					if(sheet == null) {
						return;
					}
					int firstRow = System.BitConverter.ToUInt16(data, 4);
					int lastRow = System.BitConverter.ToUInt16(data, 6);
					int firstColumn = (int)data[8];
					int lastColumn = (int)data[9];
					CellRange2 range = new CellRange2(firstRow, firstColumn, lastRow - firstRow + 1, lastColumn - firstColumn + 1, workbook.lmx());
					string address;
					// TextHelper2.bbiu decides whether the sheet name is wrapped in the separator
					// string on both sides before the range address is added.
					if(TextHelper2.bbiu(sheet.lnd())) {
						address = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",7) + sheet.lnd() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",7) + range.ToAddress();
					} else {
						address = sheet.lnd() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",7) + range.ToAddress();
					}
					ColumnSegment item = new ColumnSegment(table, sheet, address);
					item.akhe = range;
					item.akhf = range;
					arrayList.Add(item);
					break;
				}
			case 82: {
					// The name's character count is the byte at 4, and its flag byte is at 6.
					// ReadString moves offset past the name, so the counted sheet name is read
					// from where the name ends.
					int offset = 6;
					string name = ReadString(ref offset, (int)data[4]);
					if(name.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",7))) {
						name = name.Substring(1);
					}
					string sheetName = ReadCountedString(data, offset);
					bool noSheet = sheetName == null ? true : sheetName == "";
					bool byName = false;
					Workbook2 sheet;
					if(noSheet) {
						sheet = workbook;
					} else {
						sheet = workbook.lmu().tbj(sheetName);
					}
					if(sheet == null) {
						return;
					}
					// The first lookup is scoped to the sheet's lpi() index, or -1 when no sheet
					// is named. If that fails, a lookup by name alone follows, and its area's own
					// workbook then replaces the sheet.
					int sheetIndex = noSheet ? -1 : sheet.lpi();
					AreaReference area = workbook.lmu().tbi().qoz(name, sheetIndex);
					CellRange2 range = null;
					if(area == null) {
						byName = true;
						area = workbook.lmu().tbi().qpa(name);
					}
					if(area == null) {
						// The unresolved name is kept in table.amdo before parsing stops.
						table.amdo = name;
						return;
					}
					if(byName && area.aaee() != null) {
						sheet = area.aaee().Workbook();
					}
					range = area.aaeo();
					if(range == null) {
						table.amdo = name;
						return;
					}
					// With no sheet named, the address is the bare name and not a sheet-qualified
					// range.
					string address = name;
					if(!noSheet) {
						if(TextHelper2.bbiu(sheet.lnd())) {
							address = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",7) + sheet.lnd() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",7) + range.ToAddress();
						} else {
							address = sheet.lnd() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",7) + range.ToAddress();
						}
					}
					ColumnSegment item2 = new ColumnSegment(table, sheet, address);
					item2.akhe = range;
					item2.akhf = range;
					arrayList.Add(item2);
					break;
				}
			case 208: {
					// Allocates one slot per index map from the count at 4. When bit 0x80 of byte
					// 9 is set, only one label array is allocated; otherwise the count comes from
					// offset 8.
					table.amcr = new int[(int)System.BitConverter.ToInt16(data, 4)][];
					table.amcs = (data[9] & 128) != 0;
					if(table.amcs) {
						table.Labels = new string[1][];
					} else {
						table.Labels = new string[(int)System.BitConverter.ToInt16(data, 8)][];
					}
					break;
				}
			case 209: {
					// The count at 4 says how many following Pending entries belong to this
					// record. The record is skipped when label slots are missing or full, or when
					// too few entries remain.
					string[] labels = new string[(int)System.BitConverter.ToUInt16(data, 4)];
					if(table.Labels == null || labelIndex >= table.Labels.Length || num3 + labels.Length >= table.Pending.Count) {
						break;
					}
					table.Labels[labelIndex] = labels;
					// The sub-entries are consumed here. With a count of 3 at position 5, entries
					// 6 to 8 are read, num3 moves to 6 and then to 8, and the outer increment
					// leaves it at 9.
					num3++;
					for(int index = 0; index < labels.Length; index++) {
						data = (byte[])table.Pending[num3 + index];
						recordType = System.BitConverter.ToUInt16(data, 0);
						// Offsets here differ from the stream records: the double is at 4, the
						// text flag at 6 with text from 7, and the date at 4. Unlisted types leave
						// the label null.
						switch(recordType) {
						case 201: {
								double number = System.BitConverter.ToDouble(data, 4);
								labels[index] = number.ToString();
								break;
							}
						case 202: {
								if(data[4] != 0) {
									labels[index] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",7);
								} else {
									labels[index] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",7);
								}
								break;
							}
						case 205: {
								string text;
								if(data[6] != 0) {
									text = System.Text.Encoding.Unicode.GetString(data, 7, data.Length - 7);
								} else {
									text = System.Text.Encoding.ASCII.GetString(data, 7, data.Length - 7);
								}
								labels[index] = text;
								break;
							}
						case 206: {
								System.DateTime dateTime = ReadDateTime(data, 4);
								labels[index] = dateTime.ToString();
								break;
							}
						case 207: {
								labels[index] = null;
								break;
							}
						}
					}
					labelIndex++;
					num3 += labels.Length - 1;
					break;
				}
			case 210: {
					if(table.amcr == null || mapIndex >= table.amcr.Length || data.Length < 4) {
						break;
					}
					// Reads 16-bit entries after a four-byte prefix. A 10-byte record gives
					// (10-4)/2 = 3 entries, and an odd trailing byte is ignored.
					int[] map = new int[(data.Length - 4) / 2];
					table.amcr[mapIndex] = map;
					for(int i = 0; i < map.Length; i++) {
						map[i] = System.BitConverter.ToUInt16(data, i * 2 + 4);
					}
					mapIndex++;
					break;
				}
			case 2148: {
					// The first eight bytes are dropped, and the rest is passed to
					// table.Writer.geb.
					byte[] body = new byte[data.Length - 8];
					System.Array.Copy(data, 8, body, 0, body.Length);
					table.Writer.geb(body);
					break;
				}
			}
			num3++;
		}
		// Reached only when the whole list is walked. Segments is assigned only when at least one
		// segment was built.
		table.Pending = null;
		if(arrayList.Count != 0) {
			table.Segments = new ColumnSegment[arrayList.Count];
			for(int k = 0; k < arrayList.Count; k++) {
				table.Segments[k] = (ColumnSegment)arrayList[k];
			}
		}
	}

	/// <summary>
	/// A flag byte at offset selects ASCII (length bytes) or UTF-16LE (length*2 bytes), and offset
	/// is moved past the flag and the text. For example, 4 ASCII characters at offset 6 leave
	/// offset at 11.
	/// </summary>
	private string ReadString(ref int offset, int length) {
		string text = null;
		if(data[offset] == 0) {
			text = System.Text.Encoding.ASCII.GetString(data, offset + 1, length);
			offset += length + 1;
		} else {
			text = System.Text.Encoding.Unicode.GetString(data, offset + 1, length * 2);
			offset += length * 2 + 1;
		}
		return text;
	}

	/// <summary>
	/// There is no default branch, so after an unlisted type the next two bytes are read as another
	/// type with no body skipped.
	/// </summary>
	private void ReadSheetStream(System.IO.MemoryStream stream) {
		reader = new BinaryRecordReader(stream);
		while(!reader.IsStarted()) {
			recordType = reader.ReadUInt16(header);
			ushort num = recordType;
			if(num == 10) {
				reader.SeekRelative(2);
				return;
			}
			switch(num) {
			case 198: {
					ReadRecordData();
					// Header layout: a 32-bit value at 0, 16-bit values at 4 to 12, a mode byte at
					// 16, and a text flag at 20 with the key from 21 to the end. This overwrites
					// table.Position, which named the stream being read.
					table.LastIndex = System.BitConverter.ToInt32(data, 0);
					table.Position = System.BitConverter.ToUInt16(data, 4);
					table.Flags = System.BitConverter.ToUInt16(data, 6);
					table.Capacity = System.BitConverter.ToUInt16(data, 8);
					table.amct = System.BitConverter.ToUInt16(data, 10);
					table.TotalCount = System.BitConverter.ToUInt16(data, 12);
					table.amco = (ColumnMode)data[16];
					if(data[20] != 0) {
						table.Key = System.Text.Encoding.Unicode.GetString(data, 21, data.Length - 21);
					} else {
						table.Key = System.Text.Encoding.ASCII.GetString(data, 21, data.Length - 21);
					}
					break;
				}
			case 199: {
					// Steps back so ReadPivotRecords reads this type itself and builds the item
					// from it.
					reader.SeekRelative(-2);
					ReadPivotRecords();
					break;
				}
			case 200: {
					reader.SeekRelative(-2);
					ReadCellBlocks();
					// Cell blocks end the stream parse, so this exit, like type 10, skips the
					// SetFlag step below.
					return;
				}
			case 290: {
					ReadRecordData();
					// The double at 0 is converted with a workbook value. The 16-bit count at 8
					// decides whether nested reference records follow.
					table.amdd = AddressParser.avfc(System.BitConverter.ToDouble(data, 0), workbook.lmv().afmz().zpp());
					int count = System.BitConverter.ToUInt16(data, 8);
					if(count != 0) {
						ReadCellReferences(count);
					}
					break;
				}
			}
		}
		// Reached only when IsStarted ends the loop.
		if(table.amcy == null) {
			table.SetFlag(false, 1);
		}
	}

	/// <summary>
	/// Builds a tree from nested records, each attached to the latest parent. Record 249 starts a
	/// token, 246 adds a ColumnInfo to it and 248 adds an entry to that info. Record 240 gives the
	/// token a format, 242 adds a CellArray to the format and 245 adds a value to that array. A
	/// child record that comes before its parent has no object to attach to.
	/// </summary>
	private void ReadCellReferences(int count) {
		CellReferenceToken token = null;
		ColumnInfo info = null;
		ExtendedFormat format = null;
		CellArray cells = null;
		while(true) {
			recordType = reader.ReadUInt16(header);
			ushort num = recordType;
			switch(num) {
			case 10:
			case 199:
			case 200: {
					// These types belong to the caller, so the reader steps back over the type and
					// returns.
					reader.SeekRelative(-2);
					return;
				}
			case 240: {
					ReadRecordData();
					format = new ExtendedFormat();
					token.akgy = format;
					format.aonc = data[0];
					format.aond = data[1];
					format.aone = System.BitConverter.ToUInt16(data, 2);
					break;
				}
			case 242: {
					ReadRecordData();
					cells = new CellArray();
					format.aong.Add(cells);
					cells.jtl = System.BitConverter.ToUInt16(data, 0);
					cells.jtm = System.BitConverter.ToUInt16(data, 2);
					cells.juc(System.BitConverter.ToUInt16(data, 4));
					break;
				}
			case 245: {
					ReadRecordData();
					if(cells.jtn == null) {
						cells.jtn = new System.Collections.ArrayList();
					}
					cells.jtn.Add((int)System.BitConverter.ToUInt16(data, 0));
					break;
				}
			case 246: {
					ReadRecordData();
					info = new ColumnInfo();
					if(token.akgw == null) {
						token.akgw = new CellBlock();
					}
					token.akgw.qkk(info);
					info.aqmk = System.BitConverter.ToUInt16(data, 0);
					info.aqml = System.BitConverter.ToUInt16(data, 2);
					info.aqmm = System.BitConverter.ToUInt16(data, 4);
					break;
				}
			case 248: {
					ReadRecordData();
					CollectionItem entry = new CollectionItem();
					info.aqmp().awxf(entry);
					entry.afpe = System.BitConverter.ToUInt16(data, 0);
					entry.afpf = System.BitConverter.ToUInt16(data, 2);
					entry.afpg = System.BitConverter.ToUInt16(data, 6);
					break;
				}
			case 249: {
					ReadRecordData();
					token = new CellReferenceToken(table);
					if(table.ChildRecords == null) {
						table.ChildRecords = new ChildRecordSet();
					}
					table.ChildRecords.atsc(token);
					int length = System.BitConverter.ToUInt16(data, 0);
					// The declared length is clamped to the bytes after the four-byte prefix. A
					// 20-byte record claiming 50 copies 16 bytes from offset 4.
					if(length > data.Length - 4) {
						length = System.Math.Max(data.Length - 4, 0);
					}
					token.akgv = new byte[length];
					if(length > 0) {
						System.Array.Copy(data, 4, token.akgv, 0, length);
					}
					break;
				}
			case 259: {
					ReadRecordData();
					token.akgx = System.BitConverter.ToInt16(data, 2);
					break;
				}
			default: {
					// Unknown types are skipped by reading their length and seeking past the body.
					recordLength = reader.ReadUInt16(header);
					reader.SeekRelative((int)recordLength);
					break;
				}
			}
		}
	}

	/// <summary>
	/// Items where aqny() is true collect values in their SxRng's drz list, and the others use
	/// aqmt. A value is dropped when the target list is null.
	/// </summary>
	private void AddPivotValue(ColumnInfo4 item, StateHolder value) {
		if(item.aqny()) {
			if(item.aqna != null && item.aqna.drz != null) {
				item.aqna.drz.Add(value);
			}
		} else if(item.aqmt != null) {
			item.aqmt.Add(value);
		}
	}

	/// <summary>
	/// Each 199 record starts a new ColumnInfo4 on table.amda. The value records that follow go to
	/// the latest item, so a value before any 199 has no item to go to.
	/// </summary>
	internal void ReadPivotRecords() {
		ColumnInfo4 item = null;
		while(!reader.IsStarted()) {
			recordType = reader.ReadUInt16(header);
			ushort num = recordType;
			StateHolder obj;
			switch(num) {
			case 10: {
					reader.SeekRelative(2);
					return;
				}
			case 199: {
					ReadRecordData();
					item = new ColumnInfo4(table);
					if(table.amda == null) {
						table.amda = new System.Collections.ArrayList();
					}
					table.amda.Add(item);
					item.aqms = System.BitConverter.ToUInt16(data, 0);
					item.aqmy = System.BitConverter.ToUInt16(data, 2);
					item.aqnx((int)System.BitConverter.ToUInt16(data, 4));
					item.aqnb = System.BitConverter.ToUInt16(data, 12);
					if(data[16] != 0) {
						item.aqmr = System.Text.Encoding.Unicode.GetString(data, 17, data.Length - 17);
					} else {
						item.aqmr = System.Text.Encoding.ASCII.GetString(data, 17, data.Length - 17);
					}
					// Only items where aqni() is true get a value list. aqns starts false, and a
					// range object with its own list is added when aqny() is true.
					if(item.aqni()) {
						item.aqmt = new System.Collections.ArrayList();
						item.aqns(false);
						if(item.aqny()) {
							item.aqna = new MellaRio.Core.Converter.Spreadsheet.PivotTable.SxRng(item);
							item.aqna.drz = new System.Collections.ArrayList();
							item.aqna.dsh = item.aqmy;
							if(item.aqns()) {
								item.aqna.dsi = item.aqmy;
							}
						}
					}
					break;
				}
			case 200: {
					reader.SeekRelative(-2);
					ReadCellBlocks();
					break;
				}
			case 201: {
					ReadRecordData();
					obj = new StateHolder();
					obj.Payload = System.BitConverter.ToDouble(data, 0);
					AddPivotValue(item, obj);
					break;
				}
			case 202: {
					ReadRecordData();
					obj = new StateHolder();
					obj.Payload = data[0] != 0;
					AddPivotValue(item, obj);
					break;
				}
			case 203: {
					ReadRecordData();
					obj = new StateHolder();
					byte code = data[0];
					// The error code picks one of several fixed strings. A code not listed leaves
					// Payload unset.
					switch(code) {
					case 0:
						obj.Payload = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",10);
						break;
					case 7:
						obj.Payload = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",10);
						break;
					case 15:
						obj.Payload = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",10);
						break;
					case 23:
						obj.Payload = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",10);
						break;
					case 29:
						obj.Payload = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",10);
						break;
					case 36:
						obj.Payload = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",10);
						break;
					case 42:
						obj.Payload = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",10);
						break;
					}
					AddPivotValue(item, obj);
					break;
				}
			case 204: {
					ReadRecordData();
					obj = new StateHolder();
					obj.Payload = System.BitConverter.ToInt16(data, 0);
					AddPivotValue(item, obj);
					break;
				}
			case 205: {
					ReadRecordData();
					string text = null;
					// For the one-byte form, each byte becomes the low byte of a UTF-16 unit,
					// mapping bytes 0 to 255 straight to code points. ASCII.GetString would turn
					// bytes above 127 into '?'.
					if(data[2] != 0) {
						text = System.Text.Encoding.Unicode.GetString(data, 3, data.Length - 3);
					} else {
						int length = data.Length - 3;
						byte[] wide = new byte[length * 2];
						for(int i = 0; i < length; i++) {
							wide[i * 2] = data[3 + i];
						}
						text = System.Text.Encoding.Unicode.GetString(wide, 0, length * 2);
					}
					obj = new StateHolder();
					obj.Payload = text;
					AddPivotValue(item, obj);
					// A text value on an item without a range turns aqns on.
					if(!item.aqny()) {
						item.aqns(true);
					}
					break;
				}
			case 206: {
					ReadRecordData();
					obj = new StateHolder();
					obj.Payload = ReadDateTime(data, 0);
					AddPivotValue(item, obj);
					break;
				}
			case 207: {
					// Only the two-byte length is skipped, so this record is read as having no
					// body.
					reader.SeekRelative(2);
					obj = new StateHolder();
					obj.Payload = null;
					AddPivotValue(item, obj);
					break;
				}
			case 216: {
					if(item.aqna != null) {
						ReadRecordData();
						// Bits 0 and 1 are flags, bits 2 to 4 go through BorderStyleConverter.fxz,
						// and the first two bytes are copied into dsa. The values that follow go
						// to ReadRangeValues.
						item.aqna.drw = (data[0] & 1) != 0;
						item.aqna.drx = (data[0] & 2) != 0;
						item.aqna.dry = BorderStyleConverter.fxz((data[0] & 31) >> 2);
						System.Array.Copy(data, item.aqna.dsa, 2);
						ReadRangeValues(item);
					} else {
						recordLength = reader.ReadUInt16(header);
						reader.SeekRelative((int)recordLength);
					}
					break;
				}
			case 246: {
					ReadRecordData();
					ColumnInfo info = new ColumnInfo();
					// aqmw is created only by a 249 record, so a 246 record must follow one for
					// the same item.
					item.aqmw.Add(info);
					info.aqmk = System.BitConverter.ToUInt16(data, 0);
					info.aqml = System.BitConverter.ToUInt16(data, 2);
					info.aqmm = System.BitConverter.ToUInt16(data, 4);
					break;
				}
			case 249: {
					ReadRecordData();
					int length = System.BitConverter.ToUInt16(data, 0);
					if(length > data.Length - 4) {
						length = System.Math.Max(data.Length - 4, 0);
					}
					item.aqmv = new byte[length];
					if(length > 0) {
						System.Array.Copy(data, 4, item.aqmv, 0, length);
					}
					item.aqmw = new System.Collections.ArrayList();
					break;
				}
			case 443: {
					ReadRecordData();
					item.aqmx = System.BitConverter.ToUInt16(data, 0);
					break;
				}
			default: {
					recordLength = reader.ReadUInt16(header);
					reader.SeekRelative((int)recordLength);
					break;
				}
			}
		}
	}

	/// <summary>
	/// Values are placed by position, counting numbers, integers and dates together. For example, a
	/// date then a number puts the date in dsb at index 0 and the number in dse at index 1. Extra
	/// values go to aqmt, and any other type steps back and ends the run.
	/// </summary>
	private void ReadRangeValues(ColumnInfo4 item) {
		int index = 0;
		while(!reader.IsStarted()) {
			recordType = reader.ReadUInt16(header);
			ushort num = recordType;
			StateHolder value;
			switch(num) {
			case 201: {
					ReadRecordData();
					value = new StateHolder();
					value.Payload = System.BitConverter.ToDouble(data, 0);
					if(index == 0) {
						item.aqna.dsd = (double)value.Payload;
					} else if(index == 1) {
						item.aqna.dse = (double)value.Payload;
					} else if(index == 2) {
						item.aqna.dsg = (double)value.Payload;
					} else if(item.aqmt != null) {
						item.aqmt.Add(value);
					}
					index++;
					break;
				}
			case 204: {
					ReadRecordData();
					int group = System.BitConverter.ToInt16(data, 0);
					// Only at index 2 is the integer kept, in dsg. At other positions it is
					// counted and dropped.
					if(index == 2) {
						item.aqna.dsg = group;
					}
					index++;
					break;
				}
			case 206: {
					ReadRecordData();
					value = new StateHolder();
					value.Payload = ReadDateTime(data, 0);
					if(index == 0) {
						item.aqna.dsb = (System.DateTime)value.Payload;
					} else if(index == 1) {
						item.aqna.dsc = (System.DateTime)value.Payload;
					} else if(item.aqmt != null) {
						item.aqmt.Add(value);
					}
					index++;
					break;
				}
			default: {
					reader.SeekRelative(-2);
					return;
				}
			}
		}
	}

	/// <summary>
	/// Creates the table's CellBlockBuffer. Each 200 record fills the columns whose FilledFlags
	/// entry is true with packed indexes, and each following value record fills the next column
	/// whose flag is false.
	/// </summary>
	private void ReadCellBlocks() {
		CellBlockBuffer cellBuffer = new CellBlockBuffer(table, table.LastIndex, table.amct);
		table.amcy = cellBuffer;
		cellBuffer.LoadFlags();
		int num = cellBuffer.CountTrueFlags();
		int columnCount = table.amct;
		bool[] filled = cellBuffer.FilledFlags;
		bool[] hidden = cellBuffer.HiddenFlags;
		// Starts at -1 so the first 200 record fills row 0. Rows beyond cellBuffer.Rows are read
		// and dropped.
		int rowIndex = -1;
		int column = 0;

		while(!reader.IsStarted()) {
			recordType = reader.ReadUInt16(header);
			ushort type = recordType;
			if(type == 10) {
				reader.SeekRelative(2);
				return;
			}
			switch(type) {
			case 200: {
					column = 0;
					rowIndex++;
					ReadRecordData();
					if(rowIndex >= cellBuffer.Rows.Count) {
						break;
					}
					object[] row = (object[])cellBuffer.Rows[rowIndex];
					// When the length differs from the CountTrueFlags result, columns with a true
					// HiddenFlags entry take two bytes and the others one. With 3 columns, filled
					// {true,false,true}, hidden true only for column 2, and bytes [5,7,0], row[0]
					// becomes 5 and row[2] becomes 7.
					if(recordLength != num) {
						int target = 0;
						int offset = 0;
						while(offset < recordLength) {
							while(target < columnCount && !filled[target]) {
								target++;
							}
							if(target >= hidden.Length || target >= row.Length) {
								break;
							}
							if(!hidden[target]) {
								row[target++] = (int)data[offset];
								offset++;
							} else {
								if(offset + 1 >= recordLength) {
									break;
								}
								row[target++] = (int)System.BitConverter.ToUInt16(data, offset);
								offset += 2;
							}
						}
					} else {
						int target = 0;
						int offset = 0;
						while(offset < recordLength) {
							while(target < columnCount && !filled[target]) {
								target++;
							}
							if(target >= row.Length) {
								break;
							}
							row[target++] = (int)data[offset];
							offset++;
						}
					}
					break;
				}
			case 201:
			case 202:
			case 205:
			case 206:
			case 207: {
					// Moves past columns already filled from the 200 record. In the example above,
					// the next value record goes to row[1].
					while(column < columnCount && filled[column]) {
						column++;
					}
					ReadRecordData();
					if(rowIndex >= cellBuffer.Rows.Count) {
						break;
					}
					object[] values = (object[])cellBuffer.Rows[rowIndex];
					if(column >= values.Length) {
						break;
					}
					switch(type) {
					case 201:
						values[column++] = System.BitConverter.ToDouble(data, 0);
						break;
					case 202:
						values[column++] = data[0] != 0;
						break;
					case 205: {
							string text;
							if(data[2] != 0) {
								text = System.Text.Encoding.Unicode.GetString(data, 3, data.Length - 3);
							} else {
								text = System.Text.Encoding.ASCII.GetString(data, 3, data.Length - 3);
							}
							values[column++] = text;
							break;
						}
					case 206:
						values[column++] = ReadDateTime(data, 0);
						break;
					case 207:
						values[column++] = null;
						break;
					}
					break;
				}
			default: {
					recordLength = reader.ReadUInt16(header);
					reader.SeekRelative((int)recordLength);
					break;
				}
			}
		}
	}

	/// <summary>
	/// Reads the 16-bit length and then exactly that many bytes into a new array.
	/// </summary>
	private void ReadRecordData() {
		recordLength = reader.ReadUInt16(header);
		if(recordLength > 0) {
			data = new byte[(int)recordLength];
			reader.ReadInto(data);
		}
	}

	/// <summary>
	/// Layout is a 16-bit year, a 16-bit month, then day, hour, minute and second bytes. Day 0
	/// gives midnight on the first of the month and ignores the time bytes. It reads the data
	/// field; every caller passes that same array.
	/// </summary>
	private System.DateTime ReadDateTime(byte[] source, int offset) {
		int year = (int)System.BitConverter.ToUInt16(data, offset);
		int month = (int)System.BitConverter.ToUInt16(data, 2 + offset);
		byte day = data[4 + offset];
		System.DateTime result;
		if(day != 0) {
			result = new System.DateTime(year, month, (int)data[4 + offset], (int)data[5 + offset], (int)data[6 + offset], (int)data[7 + offset]);
		} else {
			result = new System.DateTime(year, month, 1);
		}
		return result;
	}
}

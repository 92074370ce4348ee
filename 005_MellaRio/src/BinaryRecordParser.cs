/*
 * Reads a binary workbook record stream and applies each recognised record to the workbook held by
 * the parse context. ReadRecords reads a compressed record type and dispatches to a handler. It
 * skips the payload of any other type by its variable-length size, and stops at type 132. Most
 * handlers fetch the payload through provider.hrn(ms) into the shared nextdata buffer and decode
 * integers with BitConverter at fixed offsets. The externals, sheet-property and style-table
 * handlers read nested records from the same stream until their own closing type, which leaves ms
 * positioned for the outer loop.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;

internal partial class BinaryRecordParser
{
	private WorkbookContext3 workbookContext;
	/// <summary>
	/// Cached from the context once in the constructor; other handlers call workbookContext.afos()
	/// again instead.
	/// </summary>
	private Workbook2 workbook;
	private int recordType;
	private int length;
	/// <summary>
	/// Scratch buffer for the current record's payload, overwritten by every handler that calls
	/// provider.hrn.
	/// </summary>
	private byte[] nextdata;
	private ParseContext3 provider;
	/// <summary>
	/// Set by ReadRecords; every handler reads from it, so none of them can run before ReadRecords
	/// has been called.
	/// </summary>
	private ByteStreamReader ms;
	private RecordCollection4 records;

	internal BinaryRecordParser(ParseContext3 _provider)
	{
		provider = _provider;
		workbookContext = provider.hrk;
		workbook = workbookContext.afos();
	}

	internal void ReadRecords(ByteStreamReader ms, RecordCollection4 records)
	{
		this.records = records;
		this.ms = ms;
		while (true)
		{
			recordType = ms.ReadCompressedInt();
			switch (recordType)
			{
				case 39:
					{
						ReadDefinedName();
						break;
					}
				case 132:
					{
						ms.Skip(1L);
						return;
					}
				case 135:
					{
						ReadSheetProperties();
						break;
					}
				case 143:
					{
						ReadStyleTable();
						break;
					}
				case 153:
					{
						ReadNumberFormat();
						break;
					}
				case 353:
					{
						ReadExternals();
						break;
					}
				case 386:
					{
						ReadCellLink();
						break;
					}
				case 534:
					{
						ReadWorkbookProtection();
						break;
					}
				case 549:
					{
						ReadBoundsRecord();
						break;
					}
				default:
					{
						// Unknown record: its length is read and that many bytes are skipped, so
						// the loop lands on the next record type; a zero length skips nothing.
						length = ms.ReadVarLong();
						if (length != 0)
						{
							ms.Skip(length);
						}
						break;
					}
			}
		}
	}

	private void ReadWorkbookProtection()
	{
		nextdata = provider.hrn(ms);
		Workbook2 book = workbookContext.afos();
		// The first two payload bytes become a ushort; byte 4 carries two flags, e.g. a value of 3
		// sets both the structure and the window lock.
		book.tcn(BitConverter.ToUInt16(nextdata, 0));
		bool lockStructure = (nextdata[4] & 1) != 0;
		bool lockWindows = (nextdata[4] & 2) != 0;
		book.tcn(lockStructure);
		book.tcu(lockWindows);
	}

	private void ReadCellLink()
	{
		nextdata = provider.hrn(ms);
		CellLink link = new CellLink();
		// The first four bytes hold an integer code, and the string after it starts at offset 4.
		int kind = BitConverter.ToInt32(nextdata, 0);
		link.asdd = CodeTranslator.GetAltLabel((spr4426)kind);
		int offset = 4;
		string name = BinarySerializer.ReadString(nextdata, ref offset);
		Hashtable nameTable = provider.hrl.GetNameTable();
		// The linked name must already be in the name table, so the record that defines it has to
		// come earlier in the stream; otherwise parsing fails with InvalidData.
		if (!nameTable.ContainsKey(name))
		{
			throw new FormulaException(ErrorCode3.InvalidData, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9) + name + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
		}
		link.asdf = name;
		provider.hrl.Items.Add(link);
	}

	private void ReadBoundsRecord()
	{
		nextdata = provider.hrn(ms);
		workbook.tdc(BinarySerializer.ReadBounds(nextdata, 0));
	}

	private void ReadDefinedName()
	{
		nextdata = provider.hrn(ms);
		CellReference4 reference = new CellReference4(workbook);
		// Fixed header: bytes 0-3 are cut to a ushort, byte 4 is a single byte, and bytes 5-8 are
		// stored plus one, so the first string starts at offset 9.
		reference.aaev((ushort)BitConverter.ToInt32(nextdata, 0));
		reference.aaev(nextdata[4]);
		reference.aaev(BitConverter.ToInt32(nextdata, 5) + 1);
		int offset = 9;
		// The value read back through aaev() decides which setter receives the first string.
		if (reference.aaev() != 0)
		{
			reference.aafm(BinarySerializer.ReadString(nextdata, ref offset));
		}
		else
		{
			reference.aafj(BinarySerializer.ReadString(nextdata, ref offset));
		}
		int formulaLength = BitConverter.ToInt32(nextdata, offset);
		// The formula length must leave room for itself and a second 4-byte length. For example,
		// with a 100-byte payload and offset 20, formulaLength can be at most 72.
		if (formulaLength < 0 || formulaLength > nextdata.Length - offset - 8)
		{
			throw new FormulaException(ErrorCode3.InvalidData, "Invalid defined name record.");
		}
		// The extra length sits right after the formula bytes and must fit in what remains after
		// both length fields and the formula.
		int extraLength = BitConverter.ToInt32(nextdata, offset + 4 + formulaLength);
		if (extraLength < 0 || extraLength > nextdata.Length - offset - 8 - formulaLength)
		{
			throw new FormulaException(ErrorCode3.InvalidData, "Invalid defined name record.");
		}
		reference.aaex(new byte[formulaLength + 8 + extraLength]);
		// The copied block keeps both length prefixes. With formulaLength 10 and extraLength 2, it
		// holds 20 bytes, and offset then advances by 20.
		Array.Copy(nextdata, offset, reference.aaew(), 0, formulaLength + 8 + extraLength);
		offset += formulaLength + 8 + extraLength;
		reference.aafg(BinarySerializer.ReadString(nextdata, ref offset));
		// Four further strings are present only when aafs() is true and aafd() is false; otherwise
		// the record ends after the previous string.
		if (reference.aafs() && !reference.aafd())
		{
			reference.aaez(BinarySerializer.ReadString(nextdata, ref offset));
			reference.aafb(BinarySerializer.ReadString(nextdata, ref offset));
			reference.aafd(BinarySerializer.ReadString(nextdata, ref offset));
			reference.aafc(BinarySerializer.ReadString(nextdata, ref offset));
		}
		// The name is registered with the workbook before the checks below, so early returns still
		// keep it.
		workbook.tcs().qqi(reference, false);
		if (reference.aaev() != 0)
		{
			return;
		}
		string name = reference.aafj();
		if (name == null)
		{
			return;
		}
		string first;
		string second;
		if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9))
		{
			// aaft() is used as a one-based sheet position, since tdj receives aaft() - 1; zero or
			// negative values skip the format update.
			if (reference.aaft() <= 0 || reference.aafr())
			{
				return;
			}
			CellFormat11 format = workbook.tdj(reference.aaft() - 1).lpz();
			ChannelRouter.RouteDocument(reference, true, out first, out second);
			format.wgx(first);
			format.why(false);
			return;
		}
		if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9))
		{
			if (reference.aaft() <= 0 || reference.aafr())
			{
				return;
			}
			CellFormat11 format = workbook.tdj(reference.aaft() - 1).lpz();
			// This branch passes false to RouteDocument and uses both of its outputs.
			ChannelRouter.RouteDocument(reference, false, out first, out second);
			format.whe(first);
			format.whc(second);
			format.whg(false);
		}
	}

	private void ReadExternals()
	{
		ms.Skip(1L);
		EntryCollection3 entries = new EntryCollection3();
		// The collection is attached to the workbook before any entries arrive, so entries
		// appended later are visible through it.
		workbookContext.afos().tcn(entries);
		// Tracks the most recently appended entry, which names of type 361 attach to.
		FilePath path = null;
		bool hasSelf = false;
		while (true)
		{
			recordType = ms.ReadCompressedInt();
			switch (recordType)
			{
				case 354:
					{
						ms.Skip(1L);
						// If no 357 record appeared, a Self entry is still appended at the end,
						// and its index is stored through tdx.
						if (!hasSelf)
						{
							path = new FilePath(ValueKind6.Self);
							entries.AppendEntry(path);
							workbook.tdx(entries.Count - 1);
						}
						return;
					}
				case 355:
					{
						nextdata = provider.hrn(ms);
						string id = BinarySerializer.ReadSizedString(nextdata, 0);
						PartInfo part = (PartInfo)provider.hrl.NameTable[id];
						Hashtable entryTable = null;
						string fileName = Path.GetFileName(part.absv);
						string relationsName = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1) + fileName + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1);
						// The companion XML table is read only when records contains that name
						// (goa returns -1 otherwise); without it, entryTable stays null.
						if (records.goa(relationsName, false) != -1)
						{
							XmlTextReader reader = ParseContext3.hrn(records, relationsName);
							entryTable = XmlEntryReader.ReadEntryTable(reader);
							reader.Close();
						}
						string partName = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1) + part.absv;
						path = new FilePath(ValueKind6.External);
						SpreadsheetRecordReader recordReader = new SpreadsheetRecordReader(provider, path);
						// The external part is parsed fully before its entry is appended, so the
						// entry is complete when added.
						recordReader.ReadRecords(ParseContext3.hro(records, partName), entryTable);
						entries.AppendEntry(path);
						break;
					}
				case 357:
					{
						ms.Skip(1L);
						hasSelf = true;
						path = new FilePath(ValueKind6.Self);
						entries.AppendEntry(path);
						workbook.tdx(entries.Count - 1);
						break;
					}
				case 358:
					{
						ms.Skip(1L);
						path = new FilePath(ValueKind6.Same);
						entries.AppendEntry(path);
						break;
					}
				case 361:
					{
						nextdata = provider.hrn(ms);
						string externalName = BinarySerializer.ReadSizedString(nextdata, 0);
						ExternalName item = new ExternalName(path);
						item.axut(externalName);
						path.Entries().Add(item);
						break;
					}
				case 362:
					{
						GetExternSheet();
						break;
					}
				case 667:
					{
						ms.Skip(1L);
						path = new FilePath(ValueKind6.AddIn);
						entries.AppendEntry(path);
						break;
					}
				default:
					{
						length = ms.ReadVarLong();
						ms.Skip(length);
						break;
					}
			}
		}
	}

	private void GetExternSheet()
	{
		// The list is cleared first, so only the most recent extern-sheet record's entries remain.
		workbook.tds().Clear();
		nextdata = provider.hrn(ms);
		int count = BitConverter.ToInt32(nextdata, 0);
		// Each entry takes 12 bytes after the 4-byte count. For example, a 40-byte payload allows
		// at most 3 entries.
		if (count < 0 || count > (nextdata.Length - 4) / 12)
		{
			throw new FormulaException(ErrorCode3.InvalidData, "Invalid extern sheet record.");
		}
		for (int i = 0; i < count; i++)
		{
			int supportIndex = BitConverter.ToInt32(nextdata, 4 + i * 12);
			int firstSheet = BitConverter.ToInt32(nextdata, 8 + i * 12);
			int lastSheet = BitConverter.ToInt32(nextdata, 12 + i * 12);
			// The three 32-bit values are truncated to ushort.
			workbook.tds().mfa((ushort)supportIndex, (ushort)firstSheet, (ushort)lastSheet);
		}
	}

	internal void ReadNumberFormat()
	{
		HeaderFooter properties = workbookContext.afnv.hvy;
		nextdata = provider.hrn(ms);
		if ((nextdata[0] & 1) != 0)
		{
			workbookContext.afok().zra(true);
		}
		// Single bits are stored as "0" or "1" strings.
		properties.pgn = ((nextdata[0] & 8) >> 3).ToString();
		// pgp uses bits 7 and 8 of the first 16-bit value, so it ranges from 0 to 3; for example,
		// a masked value of 384 gives "3".
		properties.pgp = ((BitConverter.ToInt16(nextdata, 0) & 384) >> 7).ToString();
		properties.pgo = ((nextdata[1] & 4) >> 2).ToString();
		properties.pgq = ((nextdata[1] & 8) >> 3).ToString();
		properties.pgm = BitConverter.ToInt32(nextdata, 4).ToString();
		int offset = 8;
		string codeName = BinarySerializer.ReadString(nextdata, ref offset);
		// An empty string leaves the workbook's current value unchanged.
		if (codeName.Length > 0)
		{
			workbookContext.afos().tcu(codeName);
		}
	}

	internal void ReadSheetProperties()
	{
		ms.Skip(1L);
		while (true)
		{
			recordType = ms.ReadCompressedInt();
			if (recordType == 136)
			{
				ms.Skip(1L);
				return;
			}
			// Only type 158 records may appear before the closing type 136; anything else aborts
			// parsing.
			if (recordType != 158)
			{
				throw new FormulaException(ErrorCode3.InvalidData, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
			}
			nextdata = provider.hrn(ms);
			int offset = 0;
			// Seven 32-bit values occupy offsets 0-27, and a flag byte follows at offset 28 with
			// bits 0, 2, 3, 4 and 5 used.
			workbook.tdi().afok().zrj(BitConverter.ToInt32(nextdata, offset));
			offset += 4;
			workbook.tdi().afok().zrz(BitConverter.ToInt32(nextdata, offset));
			offset += 4;
			workbook.tdi().afok().zra(BitConverter.ToInt32(nextdata, offset));
			offset += 4;
			workbook.tdi().afok().zrs(BitConverter.ToInt32(nextdata, offset));
			offset += 4;
			workbook.tdi().afok().zrb(BitConverter.ToInt32(nextdata, offset));
			offset += 4;
			workbook.tct(BitConverter.ToInt32(nextdata, offset));
			offset += 4;
			workbook.tcj(BitConverter.ToInt32(nextdata, offset));
			offset += 4;
			workbook.tdi().afok().zrs((nextdata[offset] & 1) != 0);
			workbook.tdi().afok().zsa((nextdata[offset] & 4) != 0);
			workbook.tdi().afok().zrl((nextdata[offset] & 8) != 0);
			workbook.tdi().afok().zsb((nextdata[offset] & 16) != 0);
			workbook.tdi().afok().zrz((nextdata[offset] & 32) != 0);
		}
	}

	internal void ReadStyleTable()
	{
		ms.Skip(1L);
		// teq() runs before any sheet is created.
		workbookContext.afos().teq();
		int index = 0;
		while (true)
		{
			recordType = ms.ReadCompressedInt();
			if (recordType == 144)
			{
				ms.Skip(1L);
				return;
			}
			if (recordType != 156)
			{
				throw new FormulaException(ErrorCode3.InvalidData, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
			}
			nextdata = provider.hrn(ms);
			int offset = 4;
			int sheetId = BitConverter.ToInt32(nextdata, offset);
			offset += 4;
			string relationId = BinarySerializer.ReadString(nextdata, ref offset);
			string sheetName = BinarySerializer.ReadString(nextdata, ref offset);
			Worksheet2 sheet = workbookContext.afos().tcj(sheetName);
			sheet.lnd = new ShapeContext(sheet);
			// Byte 0 selects the lod arguments; values other than 1 or 2 leave the sheet's state
			// as created.
			if (nextdata[0] == 1)
			{
				sheet.lod(false, false);
			}
			else if (nextdata[0] == 2)
			{
				sheet.lod(false, true);
			}
			FileIndex fileIndex = new FileIndex(null, sheet);
			fileIndex.RootNode = sheet;
			// index counts matching records from zero in stream order, so the third sheet record
			// gets index 2 and is keyed by it in EntryTable.
			fileIndex.Index = index;
			fileIndex.FirstPart = sheetId.ToString();
			fileIndex.SecondPart = relationId;
			provider.hrl.EntryTable.Add(index, fileIndex);
			index++;
		}
	}
}

/*
 * Loads a workbook package from the archive held by the context into a RecordTable6 model and
 * attaches the results to that context. The constructor picks up the context, builds the model and
 * takes the archive. LoadAllParts then sets the order. It checks that the main workbook part
 * exists, reads the name table, parses binary and XML workbook parts, and reads the optional parts
 * only when they are present. After that it reads folders, per-sheet parts and worksheets, and
 * resolves name references last. Parts are read in one of two ways: as XML through OpenPartReader,
 * or whole into memory through ReadPartData.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;

internal class ParseContext3
{
	internal WorkbookContext3 Context;
	internal RecordTable6 Model;
	internal RecordCollection4 Archive;

	/// <summary>
	/// Every XML part in this class is opened through this one helper; A_1 is the part path inside
	/// archive A_0.
	/// </summary>
	internal static XmlTextReader OpenPartReader(RecordCollection4 A_0, string A_1)
	{
		return XmlSerializationHelper.OpenXmlReader(A_0, A_1);
	}

	/// <summary>
	/// Reads one archive entry whole into a byte buffer sized from gtd(). Returns null when gok
	/// finds no entry, which is why LoadShapeParts and LoadCharts test the result before using it.
	/// </summary>
	internal static ByteStreamReader ReadPartData(RecordCollection4 A_0, string A_1)
	{
		ArchiveEntry entry = A_0.gok(A_1);
		if (entry == null)
			return null;
		Stream stream = A_0.goa(entry);
		byte[] data = new byte[(int)entry.gtd()];
		stream.Read(data, 0, data.Length);
		// Close failures are swallowed, so the buffer that was already read is still returned.
		try
		{
			stream.Close();
		}
		catch
		{
		}
		return new ByteStreamReader(data);
	}

	/// <summary>
	/// The archive comes from the context chain A_0.afnv.hvp. LoadAllParts calls nab() on that same
	/// holder in its finally block.
	/// </summary>
	internal ParseContext3(WorkbookContext3 A_0)
	{
		Context = A_0;
		Model = new RecordTable6(A_0);
		Archive = A_0.afnv.hvp.mzz;
	}

	/// <summary>
	/// Payloads are length-prefixed: a var-long count followed by that many bytes. For example, a
	/// count of 6 returns the next 6 bytes. DecodeBinaryRecords reads each record body this way.
	/// </summary>
	internal byte[] ReadPayloadBytes(ByteStreamReader A_0)
	{
		int a = A_0.ReadVarLong();
		return A_0.ReadBytes(a);
	}

	/// <summary>
	/// Parts are read from the Archive chosen in the constructor. The opened file stream is closed
	/// after loading, and any close error is ignored.
	/// </summary>
	internal void LoadFromFile(string A_0)
	{
		FileStream a = File.OpenRead(A_0);
		LoadAllParts();
		try
		{
			if (a != null)
				a.Close();
		}
		catch
		{
		}
	}

	internal void LoadAllParts()
	{
		int c = 4;
		XmlTextReader b = null;
		try
		{
			string workbookPath = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("╰قলๅႥ➤㍥㉱∯㱩沲͵璶笷㸺ꢽ孿玾ힿ凄띇苊鞴", c);
			// A missing main part makes goa return -1. Any exception from the lookup is also
			// turned into InvalidFile, so callers see one error code for an unreadable package.
			try
			{
				if (Archive.goa(workbookPath, true) == -1)
					throw new FormulaException(ErrorCode3.InvalidFile, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", c));
			}
			catch
			{
				throw new FormulaException(ErrorCode3.InvalidFile, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", c));
			}

			string path = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ퟎ吿鷊オ邳疴﮳嬴疷컸ꪹ鮺넻ꎽ姾땿队唞", c);
			// The name table is loaded first because ReadDocumentPart, ReadWorksheets and
			// LoadSheetParts all look parts up in it.
			b = OpenPartReader(Archive, path);
			Model.NameTable = XmlEntryReader.ReadEntryTable(b);
			b.Close();
			// LoadSheetParts later iterates the values of this table, one FileIndex per sheet.
			Model.EntryTable = Context.afnv.hvy.pgr;

			// The parser receives this object so it can reach Model and Context while it reads the
			// workbook part's bytes.
			BinaryRecordParser wapp = new BinaryRecordParser(this);
			wapp.ReadRecords(ReadPartData(Archive, workbookPath), Archive);
			ReadRecordTable(Archive);
			ReadDocumentPart(Archive);

			path = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("⣈䫗鱪飭靬ꢲ䶳㳴뒶뒷ꪹ蒻犼識ꪾ吿ꊿ똾눽쌼﮻뎺姹㹸⻷此㹵㵶嵥棳梲渱涵ꬶ뜹鲺됻顼愽召汼", c);
			XmlRecordReader wcore = new XmlRecordReader(Model);
			b = OpenPartReader(Archive, path);
			wcore.ReadElements(b);
			b.Close();

			path = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("쮎둪val逶vㅷ꒸졹ꦺ᷼国踾붿대将", c);
			// Optional parts are probed with goa, and the step is skipped when goa returns -1.
			if (Archive.goa(path, false) != -1)
			{
				WorkbookReader wstyle = new WorkbookReader(Model);
				b = OpenPartReader(Archive, path);
				wstyle.abwe(b);
				b.Close();
			}

			path = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("룍룟executionIndex", c);
			if (Archive.goa(path, false) != -1)
			{
				WorksheetReader6 wwork = new WorksheetReader6(Model);
				b = OpenPartReader(Archive, path);
				wwork.ReadSheetData(b);
				b.Close();
			}

			// Unlike the optional parts around it, this part is read without a goa probe.
			path = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", c);
			BitCodec wShared = new BitCodec(this);
			wShared.abrs(ReadPartData(Archive, path));

			path = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", c);
			if (Archive.goa(path, false) != -1)
				DecodeBinaryRecords(ReadPartData(Archive, path));

			// ResolveNameReferences runs last so that it sees the sheets and names added by all
			// the preceding steps.
			ReadFolders(Archive);
			LoadSheetParts(Archive);
			Context.afnv.hwd();
			ReadWorksheets();
			ResolveNameReferences();
		}
		finally
		{
			// b holds the most recently opened reader, so an exception thrown mid-read still
			// closes it. nab() runs on both success and failure.
			if (b != null)
				b.Close();
			Context.afnv.hvp.nab();
		}
	}

	/// <summary>
	/// For each sheet whose lmn list is non-empty, each record's Link is looked up by Position. The
	/// i-th element of Link.amel is cast to ChartFormat2 and stored on the i-th entry.
	/// UpdateNameRanges then fixes the matching defined names.
	/// </summary>
	private void ResolveNameReferences()
	{
		for (int a = 0; a < Context.afos().Count; a++)
		{
			Worksheet2 wns = Context.afos().tdj(a);
			if (wns.lmn == null || wns.lmn.Count <= 0)
				continue;
			for (int b = 0; b < wns.lmn.Count; b++)
			{
				CellRecord14 wsheet = wns.lmn.tlb(b);
				wsheet.Link = Model.Parent.afos().tfs().admd(wsheet.Position);
				// A null Link or amel skips both the copying and UpdateNameRanges for that record.
				if (wsheet.Link == null || wsheet.Link.amel == null)
					continue;
				for (int i = 0; i < wsheet.Link.amel.Count; i++)
					wsheet.Entries().aqtp(i).qmx = (ChartFormat2)wsheet.Link.amel[i];
				UpdateNameRanges(wsheet);
			}
		}
	}

	/// <summary>
	/// Only entries whose qov() is true take part. A defined name in Link.amer matches an entry
	/// when its first Band's jvo() equals the entry's qnj. The matched Band's juv is then set from
	/// the entry kind: PrintArea gives 2, PrintTitles gives 4 and FilterDatabase gives 8. Any other
	/// kind leaves juv as it was.
	/// </summary>
	private void UpdateNameRanges(CellRecord14 A_0)
	{
		for (int i = 0; i < A_0.Entries().aqtq(); ++i)
		{
			CellEntry3 wlocal = A_0.Entries().aqtp(i);
			if (!wlocal.qov())
				continue;
			if (A_0.Link.amer == null)
				continue;
			ItemCollection3 wrefers = A_0.Link.amer;
			for (int j = 0; j < wrefers.Count; j++)
			{
				DefinedName waddress = wrefers.atto(j);
				Band wRange = (Band)waddress.Record.aoor[0];
				if (wRange.jvo() != wlocal.qnj)
					continue;
				if (wlocal.qnc == ContentKind2.PrintArea)
					wRange.juv = 2;
				else if (wlocal.qnc == ContentKind2.PrintTitles)
					wRange.juv = 4;
				else if (wlocal.qnc == ContentKind2.FilterDatabase)
					wRange.juv = 8;
				// The formula is rebuilt from its own text for every match, even when juv was not
				// changed.
				waddress.SetFormula(waddress.SheetIndex, waddress.GetFormulaText());
			}
		}
	}

	/// <summary>
	/// Each CellLink in Model.Items must have its Tertiary key in the name table; otherwise a
	/// MissingPart exception quoting that key is thrown. A WorksheetPart is built from the part's
	/// path and file name, given its bytes and relations table, and finished by afae().
	/// </summary>
	private void ReadWorksheets()
	{
		int r = 5;
		Hashtable sheetNames = Model.GetNameTable();
		ArrayList v = Model.Items;
		for (int c = 0; c < v.Count; c++)
		{
			CellLink name = (CellLink)v[c];
			if (!sheetNames.ContainsKey(name.Tertiary))
				throw new FormulaException(ErrorCode3.MissingPart, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ᨶᨍẎਜ਼", r) + name.Tertiary + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ẰЅᄕ", r));
			PartInfo workSheet = (PartInfo)sheetNames[name.Tertiary];
			string wName = Path.GetFileName(workSheet.RelativePath);
			WorksheetPart wProper = new WorksheetPart(this, Model, workSheet.RelativePath, name.asdd, Archive, wName);
			Hashtable wCoreProperties = ReadSheetRelations(wName);
			string sName = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("╶加", r) + wName;
			wProper.aezw(ReadPartData(Archive, sName));
			wProper.aezv().amey = wCoreProperties;
			wProper.afae();
		}
	}

	/// <summary>
	/// Builds the relations path around the file name and, when that part exists, parses it into
	/// Model.SecondaryTable. The method always returns Model.SecondaryTable, so when the part is
	/// absent, whatever table an earlier call left there is returned.
	/// </summary>
	private Hashtable ReadSheetRelations(string A_0)
	{
		string wname = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("╰", 2) + A_0 + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("╰", 2);
		if (Archive.goa(wname, true) != -1)
		{
			XmlTextReader reader = PackageStreams.OpenXmlReader(Archive, wname);
			Hashtable sheetCoreProperties = XmlEntryReader.ReadEntryTable(reader);
			Model.SecondaryTable = sheetCoreProperties;
			reader.Close();
		}
		return Model.SecondaryTable;
	}

	/// <summary>
	/// No matching name table entry sets hvt to false. Otherwise the path is stored in hvv before
	/// the existence check, so hvv is set even when the part is missing and hvt stays unchanged. An
	/// existing part is loaded as an XmlDocument and passed to SpreadsheetPartReader.
	/// </summary>
	private void ReadDocumentPart(RecordCollection4 A_0)
	{
		int c = 5;
		PartInfo wsheet = XmlEntryReader.FindEntry(Model.GetNameTable(), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", c));
		if (wsheet == null)
		{
			Context.afnv.hvt = false;
			return;
		}
		string a = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ᨶ", c) + Path.GetFileName(wsheet.RelativePath);
		Context.afnv.hvv = a;
		if (A_0.goa(a, true) == -1)
			return;
		Context.afnv.hvt = true;
		ArchiveEntry entry = A_0.gok(a);
		Stream b = A_0.goa(entry);
		XmlDocument wcode = XmlHelper2.bayy(b);
		b.Close();
		SpreadsheetPartReader wapp = new SpreadsheetPartReader(Model, a);
		wapp.Load(wcode);
	}

	/// <summary>
	/// Walks every archive entry and skips those where gug() is true or whose name ends with either
	/// of two suffixes. Only entries whose parent folder, taken from StripLastSegment, equals one
	/// of four names are kept. Each kept entry becomes a Folder in hwa, with its relation list
	/// attached when that part exists.
	/// </summary>
	private void ReadFolders(RecordCollection4 A_0)
	{
		int n = 4;
		IEnumerator Entry = A_0.GetEnumerator();
		while (Entry.MoveNext())
		{
			ArchiveEntry CEntry = (ArchiveEntry)Entry.Current;
			if (CEntry.gug())
				continue;
			string name = CEntry.gtp();
			string folderName = CodeTranslator.StripLastSegment(name);
			if (name.EndsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ᩕᩝᩘᩙᩒᩕᩉ᩸", n)))
				continue;
			if (name.EndsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ᩕᩝᩘᩙᩒᩕᩉ᩸Ἡᩝᩃᩗᩤᩒᩙᩥᩓᩐᩓᩌᩳᩒᩛ", n)))
				continue;
			if (!folderName.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ᩕᩝᩘᩙᩒᩕᩉ᩸Ḭᩒᩓᩔᩜᩘᩖᩚ", n))
				&& !folderName.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ᩕᩝᩘᩙᩒᩕᩉ᩸Ḯᩒᩓᩔᩜᩘᩖᩚᩒᩕᩥᩙᩒᩓᩉᩳᩒᩛ", n))
				&& !folderName.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ᩕᩝᩘᩙᩒᩕᩉ᩸Ḯᩒᩓᩔᩜᩘᩖᩚᩒᩕᩥᩙᩒᩓᩉᩳᩒᩛᩃᩏᩛᩒᩕᩥᩙᩒᩓᩉᩳᩒᩛ", n))
				&& !folderName.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ᩕᩝᩘᩙᩒᩕᩉ᩸Ḙᩝᩄᩖᩄᩓᩔᩜᩌᩚ", n)))
				continue;
			Folder folder = new Folder();
			folder.apre = name;
			folder.aprd = folderName;
			string relationsPath = CodeTranslator.QuoteLastSegment(name);
			if (A_0.goa(relationsPath, true) != -1)
			{
				XmlTextReader reader = OpenPartReader(A_0, relationsPath);
				folder.aprg = XmlEntryReader.ReadEntryList(reader);
				reader.Close();
			}
			Context.afnv.hwa.Add(folder);
		}
	}

	/// <summary>
	/// Reads one XML part through RecordTableParser, which fills Model.
	/// </summary>
	private void ReadRecordTable(RecordCollection4 A_0)
	{
		string name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ᨡ", 11);
		RecordTableParser parser = new RecordTableParser(Model);
		XmlTextReader reader = OpenPartReader(A_0, name);
		parser.ParseRecord(reader);
		reader.Close();
	}

	/// <summary>
	/// Each FileIndex is owned by Model and is dispatched on its part path prefix. The first prefix
	/// loads a worksheet. The chart sheet path is taken only when CodeTranslator.angq is also true.
	/// Anything else is handed to tdr as RootNode.loo().
	/// </summary>
	internal void LoadSheetParts(RecordCollection4 A_0)
	{
		int l = 8;
		IEnumerator a = Model.EntryTable.Values.GetEnumerator();
		while (a.MoveNext())
		{
			FileIndex b = (FileIndex)a.Current;
			b.Owner = Model;
			PartInfo wsheet = (PartInfo)Model.NameTable[b.SecondPart];
			string sh = Path.GetFileName(wsheet.RelativePath);
			if (wsheet.RelativePath.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("໹໖ໟ໹໢໻໯ໞ໠໭໲ມ໻໩໴໼໷໢໤໲ຳ໰໱໼໹໾໽໻໳໹໾", l)))
			{
				LoadWorksheet(b, sh, A_0);
				string e = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", l) + sh + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", l);
				// When this part exists, it replaces the ItemsByPath table that LoadWorksheet left
				// on the FileIndex.
				if (A_0.goa(e, false) != -1)
				{
					XmlTextReader g = OpenPartReader(A_0, e);
					b.ItemsByPath = XmlEntryReader.ReadEntryTable(g);
					g.Close();
				}
			}
			else if (wsheet.RelativePath.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", l)) && CodeTranslator.angq)
			{
				LoadChartSheet(b, sh, A_0);
			}
			else
			{
				Model.Parent.afos().tdr(b.RootNode.loo());
			}
		}
	}

	/// <summary>
	/// Order for a chart sheet: relationships, properties from its binary part, sheet XML and
	/// shapes. The binary part identified by SixthPart is read only when that key is set.
	/// </summary>
	private void LoadChartSheet(FileIndex A_0, string A_1, RecordCollection4 A_2)
	{
		LoadRelationships(A_0, SheetKind2.ChartSheet, A_1, A_2);
		string a = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1) + A_1;
		PropertyReader b = new PropertyReader(this);
		b.ReadProperties(A_0, ReadPartData(A_2, a));
		LoadSheetXml(A_0, A_2);
		LoadShapes(A_0, A_2);
		if (A_0.SixthPart != null)
			ReadBinaryPart(A_0, A_2);
	}

	/// <summary>
	/// LoadRelationships runs first because LoadCharts, LoadPages and LoadShapeParts select their
	/// parts from the ItemsByPath table it fills. The string list is read only when
	/// GetDefaultRelativePath returns a path. Cell records, sheet XML, shapes, pictures and the
	/// optional SixthPart binary part follow.
	/// </summary>
	private void LoadWorksheet(FileIndex A_0, string A_1, RecordCollection4 A_2)
	{
		int g = 3;
		LoadRelationships(A_0, SheetKind2.Worksheet, A_1, A_2);
		LoadCharts(A_0, A_2);
		LoadPages(A_0, A_2);
		LoadShapeParts(A_0, A_2);
		string a = A_0.GetDefaultRelativePath();
		if (a != null)
		{
			StringListReader b = new StringListReader(this);
			b.ReadStrings(A_0, ReadPartData(A_2, a));
		}
		string c = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", g) + A_1;
		BiffCellReader d = new BiffCellReader(this);
		d.ReadCellRecord(A_0, ReadPartData(A_2, c));
		LoadSheetXml(A_0, A_2);
		LoadShapes(A_0, A_2);
		LoadPictures(A_0, A_2);
		if (A_0.SixthPart != null)
			ReadBinaryPart(A_0, A_2);
	}

	/// <summary>
	/// Reads the whole part keyed by SixthPart into bytes, passes them to RootNode.loa, and records
	/// the part's file name in hvx.
	/// </summary>
	private void ReadBinaryPart(FileIndex A_0, RecordCollection4 A_1)
	{
		string a = CodeTranslator.NormalizeReference(A_0.GetPathByKey(A_0.SixthPart));
		ArchiveEntry b = A_1.gok(a);
		Stream c = A_1.goa(b);
		byte[] d = new byte[(int)b.gtd()];
		c.Read(d, 0, (int)b.gtd());
		A_0.RootNode.loa(d);
		Context.afnv.hvx.Add(Path.GetFileName(a));
	}

	/// <summary>
	/// Entries from ItemsByPath are collected in sorted order. Each entry's file name is joined to
	/// a folder prefix and read, with a new loader per part. Parts that ReadPartData cannot find
	/// are skipped.
	/// </summary>
	private void LoadShapeParts(FileIndex A_0, RecordCollection4 A_1)
	{
		int l = 19;
		ArrayList a = XmlEntryReader.CollectSortedEntries(A_0.ItemsByPath, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", l));
		for (int b = 0; b < a.Count; b++)
		{
			PartInfo c = (PartInfo)a[b];
			string d = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", l) + Path.GetFileName(c.RelativePath);
			ShapePartLoader e = new ShapePartLoader(this);
			ByteStreamReader g = ReadPartData(A_1, d);
			if (g != null)
				e.hsg(A_0, g);
		}
	}

	/// <summary>
	/// Same pattern as LoadShapeParts, but the parts go to ChartLoader.
	/// </summary>
	private void LoadCharts(FileIndex A_0, RecordCollection4 A_1)
	{
		int l = 8;
		ArrayList a = XmlEntryReader.CollectSortedEntries(A_0.ItemsByPath, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", l));
		for (int b = 0; b < a.Count; b++)
		{
			PartInfo c = (PartInfo)a[b];
			string d = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", l) + Path.GetFileName(c.RelativePath);
			ChartLoader e = new ChartLoader(this);
			ByteStreamReader g = ReadPartData(A_1, d);
			if (g != null)
				e.avhh(A_0, g);
		}
	}

	/// <summary>
	/// Unlike LoadCharts, the part bytes go to PageLoader.Load without a null check. Each page's
	/// relations part is parsed when it exists.
	/// </summary>
	private void LoadPages(FileIndex A_0, RecordCollection4 A_1)
	{
		int n = 2;
		ArrayList a = XmlEntryReader.CollectSortedEntries(A_0.ItemsByPath, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", n));
		for (int b = 0; b < a.Count; b++)
		{
			PartInfo c = (PartInfo)a[b];
			string d = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", n) + Path.GetFileName(c.RelativePath);
			PageLoader e = new PageLoader(this);
			e.Load(A_0, ReadPartData(A_1, d));
			string i = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", n) + Path.GetFileName(c.RelativePath) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", n);
			if (A_1.goa(i, false) != -1)
			{
				XmlTextReader g = OpenPartReader(A_1, i);
				XmlEntryReader.ReadEntryTable(g);
				g.Close();
			}
		}
	}

	/// <summary>
	/// ThirdPart gives the sheet XML path, and nothing happens when it is null. The relations table
	/// may stay null and is passed as is. The loader's collected values land in lnd.aypp, and the
	/// path is registered through hwf.
	/// </summary>
	private void LoadSheetXml(FileIndex A_0, RecordCollection4 A_1)
	{
		int i = 12;
		string a = A_0.GetPathByKey(A_0.ThirdPart);
		if (a == null)
			return;
		// The relations path is built from the raw path's file name before NormalizeReference
		// rewrites a.
		string c = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", i) + Path.GetFileName(a) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", i);
		a = CodeTranslator.NormalizeReference(a);
		Hashtable d = null;
		if (A_1.goa(c, true) != -1)
		{
			XmlTextReader b = OpenPartReader(A_1, c);
			d = XmlEntryReader.ReadEntryTable(b);
			b.Close();
		}
		SheetXmlLoader e = new SheetXmlLoader(A_0, d, A_1, a);
		e.ProcessElements();
		A_0.RootNode.lnd.aypp = e.GetCollectedValues();
		Context.afnv.hwf(a);
	}

	/// <summary>
	/// FourthPart gives a list of PageSetup2 items. The method returns when the list is null or its
	/// relations part is missing. An empty relations table throws MissingPart. Each item with
	/// printTitles must find that key in the table, or MissingPart names the key. The target's
	/// bytes become a PictureShape through wgx, and ApplyTo then configures it.
	/// </summary>
	private void LoadPictures(FileIndex A_0, RecordCollection4 A_1)
	{
		int y = 3;
		string a = A_0.GetPathByKey(A_0.FourthPart);
		if (a == null)
			return;
		a = CodeTranslator.NormalizeReference(a);
		XmlTextReader b = OpenPartReader(A_1, a);
		StyleParser c = new StyleParser();
		ArrayList d = c.ReadList(b);
		b.Close();
		string e = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", y) + Path.GetFileName(a) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", y);
		if (d == null)
			return;
		if (A_1.goa(e, true) == -1)
			return;
		b = OpenPartReader(A_1, e);
		Hashtable g = XmlEntryReader.ReadEntryTable(b);
		b.Close();
		if (g == null || g.Count == 0)
			throw new FormulaException(ErrorCode3.MissingPart, e + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", y));
		for (int i = 0; i < d.Count; i++)
		{
			PageSetup2 l = (PageSetup2)d[i];
			if (l.printTitles == null)
				continue;
			if (!g.ContainsKey(l.printTitles))
				throw new FormulaException(ErrorCode3.MissingPart, e + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", y) + l.printTitles);
			PartInfo n = (PartInfo)g[l.printTitles];
			string o = CodeTranslator.NormalizeReference(n.RelativePath);
			ArchiveEntry r = A_1.gok(o);
			Stream s = A_1.goa(r);
			byte[] t = new byte[(int)r.gtd()];
			s.Read(t, 0, (int)r.gtd());
			PictureShape w = A_0.RootNode.lpz().wgx(l.SourceText(), t);
			l.ApplyTo(w, Context.afos().tfg());
		}
	}

	/// <summary>
	/// FifthPart gives the path, and nothing happens when it is null. The relations table is
	/// optional and may be passed as null. The main part is parsed as an XmlDocument. Pending items
	/// are forwarded only when there is at least one, and the path is registered through hwf as in
	/// LoadSheetXml.
	/// </summary>
	private void LoadShapes(FileIndex A_0, RecordCollection4 A_1)
	{
		int o = 14;
		string a = A_0.GetPathByKey(A_0.FifthPart);
		if (a == null)
			return;
		string c = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", o) + Path.GetFileName(a) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", o);
		a = CodeTranslator.NormalizeReference(a);
		Hashtable d = null;
		if (A_1.goa(c, false) != -1)
		{
			XmlTextReader b = OpenPartReader(A_1, c);
			d = XmlEntryReader.ReadEntryTable(b);
			b.Close();
		}
		ArchiveEntry e = A_1.gok(a);
		Stream g = A_1.goa(e);
		XmlDocument i = XmlHelper2.bayy(g);
		g.Close();
		ShapeLoader l = new ShapeLoader(A_0, i, d, A_1);
		l.ProcessDocumentElements();
		if (l.GetPendingItems().Count > 0)
			A_0.RootNode.lqq().vyy(l.GetPendingItems());
		Context.afnv.hwf(a);
	}

	private void LoadImage(FileIndex A_0, ShapeContext2 A_1, PartInfo A_2, RecordCollection4 A_3)
	{
		int i = 1;
		// Substring(3) drops the first three characters of the relative path before prefixing. For
		// example, "../media/image1.png" becomes "media/image1.png".
		string wPath = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("℅姢", i) + A_2.RelativePath.Substring(3);
		ArchiveEntry b = A_3.gok(wPath);
		Stream wStream = A_3.goa(b);
		CellKind7 wpage = CellKind7.Default;
		// The shading mode stays Default unless ahlu is set.
		if (A_1.ahlu != null)
			wpage = CodeTranslator.ParseShadingMode(A_1.ahlu);
		byte[] data = new byte[(int)b.gtd()];
		wStream.Read(data, 0, (int)b.gtd());
		A_0.RootNode.lqp().vyy(NodeKind.Picture, wpage, A_1.ahlx, A_1.ahly, A_1.ahlv, A_1.ahlw, A_1.ahmb, A_1.ahmc, A_1.ahlz, A_1.ahma, data);
		A_1.ahna();
	}

	/// <summary>
	/// The relations path depends on the sheet kind, and any kind other than Worksheet or
	/// ChartSheet throws UnsupportedSheet. An absent part leaves ItemsByPath unchanged. Otherwise
	/// the table is replaced and written into lnd.aypj.
	/// </summary>
	private void LoadRelationships(FileIndex A_0, SheetKind2 A_1, string A_2, RecordCollection4 A_3)
	{
		int d = 13;
		string a = null;
		if (A_1 == SheetKind2.Worksheet)
			a = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", d) + A_2 + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", d);
		else if (A_1 == SheetKind2.ChartSheet)
			a = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", d) + A_2 + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", d);
		else
			throw new FormulaException(ErrorCode3.UnsupportedSheet, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", d));
		if (A_3.goa(a, false) == -1)
			return;
		XmlTextReader b = OpenPartReader(A_3, a);
		A_0.ItemsByPath = XmlEntryReader.ReadEntryTable(b);
		b.Close();
		A_0.WriteEntries(A_0.RootNode.lnd.aypj);
	}

	/// <summary>
	/// The first record must have type 159, or the method returns having changed nothing. The first
	/// 4 bytes of its payload give the item count d. Each item must be a record of type 19;
	/// otherwise decoding stops, and the items already stored remain.
	/// </summary>
	internal void DecodeBinaryRecords(ByteStreamReader A_0)
	{
		int a = A_0.ReadCompressedInt();
		if (a != 159)
			return;
		FormulaCache b = Context.afos().tas;
		byte[] c = ReadPayloadBytes(A_0);
		int d = BitConverter.ToInt32(c, 0);
		for (int l = 0; l < d; l++)
		{
			a = A_0.ReadCompressedInt();
			if (a != 19)
				return;
			c = ReadPayloadBytes(A_0);
			// Bit 0 of byte 0 marks an item that carries entries. The string starts at offset 1,
			// and n advances past it.
			bool e = (c[0] & 1) != 0;
			int n = 1;
			string g = BinarySerializer.ReadString(c, ref n);
			if (!e)
			{
				CellReference3 w = new CellReference3(g, 0);
				b.aszh(w, l);
				continue;
			}
			int i = BitConverter.ToInt32(c, n);
			// Rejects counts that would overrun the payload. For example, a 30-byte payload with n
			// at 10 allows (30-10-4)/4 = 4 entries.
			if (i < 0 || i > (c.Length - n - 4) / 4)
				return;
			byte[] o = new byte[i * 4];
			n += 4;
			for (int r = 0; r < i; r++)
			{
				Array.Copy(c, n, o, r * 4, 4);
				// Bytes 2 and 3 of each 4-byte entry are an index into CacheTable. An index in
				// range is replaced by the mapped value truncated to ushort; an out-of-range index
				// is copied unchanged.
				int s = BitConverter.ToUInt16(c, n + 2);
				if (s < Model.CacheTable.Count)
				{
					int t = (int)Model.CacheTable[s];
					Array.Copy(BitConverter.GetBytes((ushort)t), 0, o, r * 4 + 2, 2);
				}
				n += 4;
			}
			b.aszh(g, l, o);
		}
	}
}

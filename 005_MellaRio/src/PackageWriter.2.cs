/*
 * Prepares, at construction, the bookkeeping that writing Book as a package needs. Initialize runs
 * a fixed sequence: it numbers names, images, cells and sheet parts, appends link records to
 * Hyperlinks through AddLink, and then fills Relationships with extension entries (kij true) and
 * part-name entries (kij false). The counters and nextRelationId are shared state, so every id
 * depends on the order of calls in Initialize. Ids from AllocateRelationId skip numbers already
 * used by parts in Book.aemd.htj, which is why CollectUsedRelationIds runs before the name tables
 * are built. Source, when present, is read for existing part numbers and for XML roots.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class PackageWriter
{
	internal Workbook3 Book;
	internal SourceReader Writer;
	/// <summary>
	/// One SheetPart per worksheet and per kept chartsheet, in book order, filled by
	/// CreateSheetParts and read by both entry writers.
	/// </summary>
	internal ArrayList SheetParts;
	internal ContentRegistry Registry;
	/// <summary>
	/// LinkInfo records appended by AddLink. Each id comes from the list's length at the time of
	/// the call, so entries must not be removed or reordered once ids have been handed out.
	/// </summary>
	internal ArrayList Hyperlinks;
	/// <summary>
	/// Keyed by the 1-based position of a workbook-level name, or by nrf() for sheet-level items.
	/// RegisterPartTypes feeds its values to RegisterContentType.
	/// </summary>
	internal Hashtable NameTable = new Hashtable();
	/// <summary>
	/// Stays null when fky yields no names, and RegisterPartTypes checks for that.
	/// </summary>
	internal Hashtable AlternateNameTable;
	/// <summary>
	/// Maps each DrawingKey to its ImagePart, and is null when the book has no drawings.
	/// </summary>
	internal Hashtable ImageMap;
	/// <summary>
	/// Maps each worksheet CellRef to a sequential number that starts after the highest number
	/// found in Source.
	/// </summary>
	internal Hashtable CellIndexMap;
	/// <summary>
	/// Offset added by NextDrawingId and upper bound of the 1..BaseIndex loops in the entry
	/// writers. At zero those loops add nothing.
	/// </summary>
	internal int BaseIndex;
	internal bool IncludeAll = true;
	/// <summary>
	/// Next candidate for AllocateRelationId, and only moves forward.
	/// </summary>
	private int nextRelationId = 1;
	/// <summary>
	/// Numbers parsed from existing part paths that AllocateRelationId must not hand out again.
	/// </summary>
	private ArrayList usedRelationIds = new ArrayList();
	internal RecordCollection Source;
	/// <summary>
	/// Paths registered for content types ahead of the name tables.
	/// </summary>
	internal ArrayList PendingParts = new ArrayList();
	/// <summary>
	/// Entries with kij true are keyed by extension kik, and HasDefaultContentType dedupes on that
	/// key. Entries with kij false carry part name kil and are never deduped.
	/// </summary>
	internal ArrayList Relationships = new ArrayList();
	internal string Suffix;
	internal bool IsExtended = true;
	/// <summary>
	/// These counters start at 1 and are post-incremented, so the first id each one returns is 1.
	/// </summary>
	private int sheetCounter = 1;
	private int styleCounter = 1;
	private int chartCounter = 1;
	private int drawingCounter = 1;
	private int tableCounter = 1;
	internal int PartCount;
	private ExportMode exportMode;
	internal Hashtable ChartRefs = new Hashtable();
	internal int StartIndex = 1;
	internal bool HasMainPart;

	/// <summary>
	/// Initialize runs inside the constructor, so every id and entry exists before the constructor
	/// returns. exportMode keeps its default value here.
	/// </summary>
	internal PackageWriter(Workbook3 book, RecordCollection source, bool includeAll, bool isExtended)
	{
		Book = book;
		Source = source;
		IncludeAll = includeAll;
		Suffix = isExtended ? RecordTableEnumerator.b("", 8) : RecordTableEnumerator.b("", 8);
		IsExtended = isExtended;
		Initialize();
	}

	/// <summary>
	/// IsExtended keeps its initializer value true, so the extended entry path runs. Suffix is set
	/// before Initialize because link targets append it.
	/// </summary>
	internal PackageWriter(Workbook3 book, RecordCollection source, bool includeAll, ExportMode mode)
	{
		Suffix = RecordTableEnumerator.b("", 5);
		Book = book;
		Source = source;
		IncludeAll = includeAll;
		exportMode = mode;
		Initialize();
	}

	/// <summary>
	/// Numbers the cells of worksheets with a non-empty ldu collection across the whole book. For
	/// example, if FindNextImageIndex returns 4, and two worksheets hold 2 and 1 cells, the cells
	/// get 4, 5 and 6.
	/// </summary>
	private void BuildCellIndexMap()
	{
		CellIndexMap = new Hashtable();
		int index = FindNextImageIndex();
		for (int i = 0; i < Book.aenb().Count; i++)
		{
			Workbook4 sheet = Book.aenb().srt(i);
			CellCollection2 cells = sheet.ldu;
			if (sheet.lfu() != CellKind3.Worksheet || cells == null || cells.Count <= 0)
			{
				continue;
			}
			for (int j = 0; j < cells.Count; j++)
			{
				CellRef cell = cells.szp(j);
				CellIndexMap[cell] = index;
				index++;
			}
		}
	}

	/// <summary>
	/// Returns one past the highest number found in matching Source file names, or 1 when Source is
	/// null or nothing matches. For example, numbers 2 and 7 give 8.
	/// </summary>
	private int FindNextImageIndex()
	{
		if (Source == null)
		{
			return 1;
		}
		int next = 1;
		IEnumerator enumerator = Source.GetEnumerator();
		while (enumerator.MoveNext())
		{
			PartInfo part = (PartInfo)enumerator.Current;
			// Parts for which grq() is true are ignored.
			if (part.grq())
			{
				continue;
			}
			string name = Path.GetFileName(part.gra());
			if (!name.StartsWith(RecordTableEnumerator.b("", 3)) || !name.EndsWith(RecordTableEnumerator.b("", 3)))
			{
				continue;
			}
			// Drops the extension at the last dot before parsing the remaining text with amfe.
			int dot = name.LastIndexOf('.');
			name = name.Substring(0, dot);
			int number = NumberFormatter3.amfe(name);
			if (number >= next)
			{
				next = number + 1;
			}
		}
		return next;
	}

	internal int NextSheetId()
	{
		return sheetCounter++;
	}

	internal int NextStyleId()
	{
		return styleCounter++;
	}

	/// <summary>
	/// Returns BaseIndex plus the counter, so with BaseIndex 2 the first call returns 3.
	/// </summary>
	internal int NextDrawingId()
	{
		return BaseIndex + drawingCounter++;
	}

	/// <summary>
	/// Walks forward past reserved numbers. With usedRelationIds {1, 2, 4} and nextRelationId 1,
	/// the first call returns 3 and leaves 4, and the second call skips 4 and returns 5.
	/// </summary>
	internal int AllocateRelationId()
	{
		int id = nextRelationId;
		while (usedRelationIds.Contains(id))
		{
			nextRelationId = nextRelationId + 1;
			id = nextRelationId;
		}
		nextRelationId++;
		return id;
	}

	internal int NextTableId()
	{
		return tableCounter++;
	}

	internal int NextChartId()
	{
		return chartCounter++;
	}

	/// <summary>
	/// partIndex counts every kept part, while worksheets and chartsheets each keep their own
	/// 1-based index. For example, a chartsheet that comes third in the book, after two worksheets,
	/// gets partIndex 3 and chartsheetIndex 1.
	/// </summary>
	private void CreateSheetParts()
	{
		int partIndex = 1;
		int worksheetIndex = 1;
		int chartsheetIndex = 1;
		for (int i = 0; i < Book.aenb().Count; i++)
		{
			Workbook4 sheet = Book.aenb().srt(i);
			if (sheet.lfu() == CellKind3.Worksheet)
			{
				SheetPart part = new SheetPart(this, sheet, partIndex, worksheetIndex);
				SheetParts.Add(part);
				string target = RecordTableEnumerator.b("", 10) + NumberFormatter3.ameb(worksheetIndex) + Suffix;
				part.aglw = AddLink(RecordTableEnumerator.b("", 10), target);
				partIndex++;
				worksheetIndex++;
			}
			else if (sheet.lfu() == CellKind3.Chartsheet)
			{
				// A chartsheet is dropped when amcm rejects its first lgu() entry and lek is null.
				// A dropped sheet consumes no index.
				if (!NumberFormatter3.amcm(sheet.lgu().aljo(0)) && sheet.lek == null)
				{
					continue;
				}
				SheetPart part = new SheetPart(this, sheet, partIndex, chartsheetIndex);
				SheetParts.Add(part);
				string target = string.Concat(RecordTableEnumerator.b("", 10), chartsheetIndex, Suffix);
				part.aglw = AddLink(RecordTableEnumerator.b("", 10), target);
				partIndex++;
				chartsheetIndex++;
			}
		}
	}

	/// <summary>
	/// Only charts of the three listed kinds are counted. AddChartRelations applies the same filter
	/// in the same order, so the nth link here and the nth chart entry there share the number n.
	/// </summary>
	private void CollectChartRefs()
	{
		ChartRefs = new Hashtable();
		ChartList charts = Book.aenb().sru();
		int count = 0;
		for (int i = 0; i < charts.Count; i++)
		{
			CellCursor chart = charts.aiuv(i);
			if (chart.andb() == ItemKind.Embedded || chart.andb() == ItemKind.Normal || chart.andb() == ItemKind.Standalone)
			{
				count++;
				string id = AddLink(RecordTableEnumerator.b("", 19), string.Concat(RecordTableEnumerator.b("", 19), count, Suffix));
				ChartRefs.Add(chart, id);
			}
		}
	}

	/// <summary>
	/// Stores a new link id in aqvh for each image in Book.aemd.hth.owm, targeting aqvg. Initialize
	/// calls this only on the extended path.
	/// </summary>
	private void LinkImages()
	{
		if (Book.aemd == null)
		{
			return;
		}
		ArrayList images = Book.aemd.hth.owm;
		for (int i = 0; i < images.Count; i++)
		{
			ImagePart image = (ImagePart)images[i];
			image.aqvh = AddLink(RecordTableEnumerator.b("", 10), image.aqvg);
		}
	}

	/// <summary>
	/// The order matters. Used ids are collected before the name tables allocate ids. The image map
	/// is built before LinkDrawings and AddImageOverrides. Sheet parts exist before the entry
	/// writers iterate them. Renumbering appends its entries after the writers.
	/// </summary>
	private void Initialize()
	{
		Writer = new SourceReader(Book);
		Registry = ContentRegistry.xwn(this);
		Book.aenb().srw();
		SheetParts = new ArrayList();
		Hyperlinks = new ArrayList();
		HasMainPart = HasMainDocumentType();
		CollectUsedRelationIds();
		BuildNames();
		BuildAlternateNames();
		BuildImageMap();
		BuildCellIndexMap();
		CreateSheetParts();
		if (IsExtended)
		{
			LinkImages();
		}
		LinkDrawings();
		if (IncludeAll && Book.aenj())
		{
			AddLink(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17));
		}
		AddLink(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17) + Suffix);
		AddLink(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17) + Suffix);
		AddLink(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17));
		AddCustomXmlLinks();
		CollectChartRefs();
		if (Book.aemp != null)
		{
			AddLink(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17));
		}
		if (Book.aenb().stj() != null && Book.aenb().stj().Count > 0)
		{
			AddLink(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17));
		}
		// Existing links are re-registered here, so their new ids follow every link added above.
		UpdateHyperlinkTargets();
		if (IsExtended)
		{
			WriteExtendedEntries();
		}
		else
		{
			WriteEntries();
		}
		RenumberPendingRelations();
		// Runs agmj on each part only after all tables and entries are complete.
		PrepareSheetParts();
	}

	private void PrepareSheetParts()
	{
		for (int i = 0; i < SheetParts.Count; i++)
		{
			SheetPart part = (SheetPart)SheetParts[i];
			part.agmj();
		}
	}

	/// <summary>
	/// Loads the part named aokn from Source and compares the root element's local name. The stream
	/// is closed once the document has been loaded.
	/// </summary>
	private bool IsKnownRoot(PartItem item)
	{
		PartInfo info = Source.gmx(item.aokn);
		Stream stream = Source.gme(info);
		XmlDocument document = XmlLoader.azoj(stream);
		stream.Close();
		return document.DocumentElement.LocalName == RecordTableEnumerator.b("", 9);
	}

	/// <summary>
	/// Reserves the numbers embedded in existing part paths of one type. For a path ending in
	/// "/abcde7.ext", slash + 6 lands on "7", and the text up to the dot parses to 7.
	/// </summary>
	private void CollectUsedRelationIds()
	{
		if (Book.aemd == null || Book.aemd.htj.Count == 0)
		{
			return;
		}
		ArrayList parts = Book.aemd.htj;
		for (int i = 0; i < parts.Count; i++)
		{
			PartItem item = (PartItem)parts[i];
			if (!item.aokm.Equals(RecordTableEnumerator.b("", 12)))
			{
				continue;
			}
			string path = item.aokn;
			int slash = path.LastIndexOf('/');
			int dot = path.LastIndexOf('.');
			string number;
			// When no dot follows the last slash, everything after the fixed offset is taken.
			if (slash >= dot)
			{
				number = path.Substring(slash + 6);
			}
			else
			{
				number = path.Substring(slash + 6, dot - slash - 6);
			}
			try
			{
				// Text that does not parse is skipped silently, so that part reserves no id.
				usedRelationIds.Add(int.Parse(number));
			}
			catch
			{
			}
		}
	}

	/// <summary>
	/// Gives matching parts in Book.aemd.htj a new name in aoko from the style or drawing counter
	/// and adds a part-name entry for each renamed part. Other parts keep their original name.
	/// </summary>
	private void RenumberPendingRelations()
	{
		if (Book.aemd == null || Book.aemd.htj.Count == 0)
		{
			return;
		}
		ArrayList parts = Book.aemd.htj;
		for (int i = 0; i < parts.Count; i++)
		{
			PartItem item = (PartItem)parts[i];
			if (item.aokm.Equals(RecordTableEnumerator.b("", 9)))
			{
				int id = NextStyleId();
				item.aoko = string.Concat(RecordTableEnumerator.b("", 9), id, RecordTableEnumerator.b("", 9));
				// The root element read back from Source decides which content type the entry
				// gets.
				if (IsKnownRoot(item))
				{
					AddExternalRelation(RecordTableEnumerator.b("", 9) + item.aoko, RecordTableEnumerator.b("", 9));
				}
				else
				{
					AddExternalRelation(RecordTableEnumerator.b("", 9) + item.aoko, RecordTableEnumerator.b("", 9));
				}
			}
			else if (item.aokm.Equals(RecordTableEnumerator.b("", 9)))
			{
				int id = NextDrawingId();
				item.aoko = string.Concat(RecordTableEnumerator.b("", 9), id, RecordTableEnumerator.b("", 9));
				AddExternalRelation(RecordTableEnumerator.b("", 9) + item.aoko, RecordTableEnumerator.b("", 9));
			}
			else
			{
				item.aoko = item.aokn;
			}
		}
	}

	/// <summary>
	/// Skips keys whose alaq is true. A key without a name builds its target from the image number
	/// aqvj. A named key uses the text before the constant found in alar.
	/// </summary>
	private void LinkDrawings()
	{
		if (ImageMap == null || ImageMap.Count == 0)
		{
			return;
		}
		IDictionaryEnumerator enumerator = ImageMap.GetEnumerator();
		while (enumerator.MoveNext())
		{
			ImagePart image = (ImagePart)enumerator.Value;
			DrawingKey key = (DrawingKey)enumerator.Key;
			if (key.alaq)
			{
				continue;
			}
			string target = null;
			if (key.alar == null)
			{
				target = string.Concat(RecordTableEnumerator.b("", 14), image.aqvj, Suffix);
			}
			else
			{
				int position = key.alar.IndexOf(RecordTableEnumerator.b("", 14));
				// If the constant is absent, target stays null and AddLink still records a link
				// for it.
				if (position != -1)
				{
					string name = key.alar.Substring(0, position) + Suffix;
					target = RecordTableEnumerator.b("", 14) + name;
				}
			}
			image.aqvh = AddLink(RecordTableEnumerator.b("", 14), target);
		}
	}

	/// <summary>
	/// An image is numbered by its 1-based position unless its key has a name. In that case the
	/// number is what amfe returns for the name text before its last dot, so a named image can get
	/// a number unrelated to its position.
	/// </summary>
	private void BuildImageMap()
	{
		int first = 1;
		DrawingList drawings = Book.aenb().sug();
		int count = drawings.Count;
		if (count == 0)
		{
			return;
		}
		ImageMap = new Hashtable(count);
		for (int i = 0; i < count; i++)
		{
			DrawingKey key = drawings.ackq(i);
			ImagePart image = new ImagePart();
			image.aqvi = key.alar;
			image.aqvj = first + i;
			if (image.aqvi != null)
			{
				int dot = image.aqvi.LastIndexOf('.');
				string name = image.aqvi.Substring(0, dot);
				image.aqvj = NumberFormatter3.amfe(name);
			}
			image.aqvf = NumberFormatter3.ameb(key.alad);
			ImageMap[key] = image;
		}
	}

	/// <summary>
	/// Adds at most one extension entry per extension, and the first content type registered for it
	/// wins.
	/// </summary>
	private void AddDefaultContentType(string extension, string contentType)
	{
		if (HasDefaultContentType(extension))
		{
			return;
		}
		FormulaRecord2 record = new FormulaRecord2();
		record.kij = true;
		record.kik = extension;
		record.kim = contentType;
		Relationships.Add(record);
	}

	private bool HasDefaultContentType(string extension)
	{
		for (int i = 0; i < Relationships.Count; i++)
		{
			FormulaRecord2 record = (FormulaRecord2)Relationships[i];
			if (record.kik == extension)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Appends without any duplicate check, so two calls with the same name yield two entries.
	/// </summary>
	internal void AddExternalRelation(string partName, string contentType)
	{
		FormulaRecord2 record = new FormulaRecord2();
		record.kij = false;
		record.kil = partName;
		record.kim = contentType;
		Relationships.Add(record);
	}

	/// <summary>
	/// Returns early when every source is empty. Otherwise pending parts are registered first, then
	/// names, then alternate names.
	/// </summary>
	private void RegisterPartTypes()
	{
		bool hasNames = NameTable != null && NameTable.Count != 0;
		bool hasAlternateNames = AlternateNameTable != null && AlternateNameTable.Count != 0;
		if (!hasNames && !hasAlternateNames && PendingParts.Count == 0)
		{
			return;
		}
		ArrayList files = new ArrayList();
		files.AddRange(PendingParts);
		if (NameTable != null)
		{
			files.AddRange(NameTable.Values);
		}
		if (AlternateNameTable != null)
		{
			files.AddRange(AlternateNameTable.Values);
		}
		for (int i = 0; i < files.Count; i++)
		{
			string file = (string)files[i];
			RegisterContentType(file);
		}
	}

	/// <summary>
	/// Adds an extension entry only for extensions that map to a known content type. Unknown
	/// extensions and paths whose extension is shorter than two characters, that is none or a bare
	/// dot, add nothing.
	/// </summary>
	internal void RegisterContentType(string path)
	{
		string contentType = null;
		string extension = null;
		try
		{
			extension = Path.GetExtension(path);
			if (extension.Length < 2)
			{
				return;
			}
			// Drops the leading dot before comparing.
			extension = extension.Substring(1);
			if (extension == RecordTableEnumerator.b("", 5))
			{
				contentType = RecordTableEnumerator.b("", 5) + extension;
			}
			else if (extension == RecordTableEnumerator.b("", 5))
			{
				contentType = RecordTableEnumerator.b("", 5) + extension;
			}
			else if (extension == RecordTableEnumerator.b("", 5))
			{
				contentType = RecordTableEnumerator.b("", 5);
			}
			else if (extension == RecordTableEnumerator.b("", 5))
			{
				contentType = RecordTableEnumerator.b("", 5);
			}
			else if (extension == RecordTableEnumerator.b("", 5))
			{
				contentType = RecordTableEnumerator.b("", 5) + extension;
			}
		}
		catch
		{
			// If the path cannot be parsed, a substring test on the whole path picks the extension
			// instead.
			if (path.IndexOf(RecordTableEnumerator.b("", 5)) != -1)
			{
				extension = RecordTableEnumerator.b("", 5);
				contentType = RecordTableEnumerator.b("", 5) + extension;
			}
		}
		if (contentType != null)
		{
			AddDefaultContentType(extension, contentType);
		}
	}

	/// <summary>
	/// Builds the extended entry set in a fixed order. Existing records are copied near the end, so
	/// extension entries already created here take precedence over copied ones with the same
	/// extension.
	/// </summary>
	private void WriteExtendedEntries()
	{
		AddDefaultContentType(RecordTableEnumerator.b("", 4), RecordTableEnumerator.b("", 4));
		AddDefaultContentType(RecordTableEnumerator.b("", 4), RecordTableEnumerator.b("", 4));
		RegisterPartTypes();
		AddExternalRelation(RecordTableEnumerator.b("", 4), RecordTableEnumerator.b("", 4));
		AddExternalRelation(RecordTableEnumerator.b("", 4), RecordTableEnumerator.b("", 4));
		if (IncludeAll)
		{
			// The export mode picks one of two entries in each branch.
			if (exportMode != ExportMode.MacroEnabled)
			{
				AddExternalRelation(RecordTableEnumerator.b("", 4), RecordTableEnumerator.b("", 4));
			}
			else
			{
				AddExternalRelation(RecordTableEnumerator.b("", 4), RecordTableEnumerator.b("", 4));
			}
			if (Book.aenj())
			{
				AddExternalRelation(RecordTableEnumerator.b("", 4), RecordTableEnumerator.b("", 4));
			}
		}
		else if (exportMode != ExportMode.Template)
		{
			AddExternalRelation(RecordTableEnumerator.b("", 4), RecordTableEnumerator.b("", 4));
		}
		else
		{
			AddExternalRelation(RecordTableEnumerator.b("", 4), RecordTableEnumerator.b("", 4));
		}
		AddExternalRelation(RecordTableEnumerator.b("", 4), RecordTableEnumerator.b("", 4));
		bool drawingTypeAdded = false;
		for (int i = 0; i < SheetParts.Count; i++)
		{
			SheetPart part = (SheetPart)SheetParts[i];
			if (part.agll.lfu() == CellKind3.Worksheet)
			{
				string name = RecordTableEnumerator.b("", 4) + NumberFormatter3.ameb(part.aglo) + RecordTableEnumerator.b("", 4);
				AddExternalRelation(name, RecordTableEnumerator.b("", 4));
			}
			else if (part.agll.lfu() == CellKind3.Chartsheet)
			{
				string name = RecordTableEnumerator.b("", 4) + NumberFormatter3.ameb(part.aglo) + RecordTableEnumerator.b("", 4);
				AddExternalRelation(name, RecordTableEnumerator.b("", 4));
			}
			if (part.aglr != null && part.aglr.Length > 0)
			{
				AddExternalRelation(RecordTableEnumerator.b("", 4) + part.aglr, RecordTableEnumerator.b("", 4));
			}
			// The drawing extension entry is added at most once, for the first part that has
			// either khz set.
			if (!drawingTypeAdded && (part.aglz.khz != null || part.aglx.khz != null))
			{
				AddDefaultContentType(RecordTableEnumerator.b("", 4), RecordTableEnumerator.b("", 4));
				drawingTypeAdded = true;
			}
			if (part.agly.agnj != null)
			{
				string name = RecordTableEnumerator.b("", 4) + part.agly.agnk;
				AddExternalRelation(name, RecordTableEnumerator.b("", 4));
			}
		}
		// Adds one entry per drawing number from 1 to BaseIndex. With BaseIndex 0 it adds none.
		for (int i = 1; i <= BaseIndex; i++)
		{
			string name = RecordTableEnumerator.b("", 4) + NumberFormatter3.ameb(i) + RecordTableEnumerator.b("", 4);
			AddExternalRelation(name, RecordTableEnumerator.b("", 4));
		}
		AddExternalRelation(RecordTableEnumerator.b("", 4), RecordTableEnumerator.b("", 4));
		AddExternalRelation(RecordTableEnumerator.b("", 4), RecordTableEnumerator.b("", 4));
		if (HasNoSharedStrings())
		{
			AddExternalRelation(RecordTableEnumerator.b("", 4), RecordTableEnumerator.b("", 4));
		}
		if (Book.aemp != null)
		{
			AddExternalRelation(RecordTableEnumerator.b("", 4), RecordTableEnumerator.b("", 4));
		}
		AddCustomXmlOverrides();
		AddImageOverrides();
		AddChartRelations();
		CopyExistingEntries();
		AddShapeContentTypes();
	}

	/// <summary>
	/// Repeats the filter and counting of CollectChartRefs, so entry numbers match the chart link
	/// numbers.
	/// </summary>
	private void AddChartRelations()
	{
		ChartList charts = Book.aenb().sru();
		int count = 0;
		for (int i = 0; i < charts.Count; i++)
		{
			CellCursor chart = charts.aiuv(i);
			if (chart.andb() != ItemKind.Embedded && chart.andb() != ItemKind.Normal && chart.andb() != ItemKind.Standalone)
			{
				continue;
			}
			count++;
			string name = string.Concat(RecordTableEnumerator.b("", 5), count, Suffix);
			if (IsExtended)
			{
				AddExternalRelation(name, RecordTableEnumerator.b("", 5));
			}
			else
			{
				AddExternalRelation(name, RecordTableEnumerator.b("", 5));
			}
		}
	}

	/// <summary>
	/// A shape with a recognised file extension adds an extension entry once per extension. A shape
	/// without one adds a part-name entry for its own file unless agnd.aiww() is true.
	/// </summary>
	private void AddShapeContentTypes()
	{
		int partCount = SheetParts.Count;
		for (int i = 0; i < partCount; i++)
		{
			SheetPart part = (SheetPart)SheetParts[i];
			int shapeCount = part.agma.Count;
			for (int j = 0; j < shapeCount; j++)
			{
				ShapeInfo shape = (ShapeInfo)part.agma[j];
				string extension = null;
				string contentType = null;
				if (shape.agng != null && shape.agng != "")
				{
					extension = Path.GetExtension(shape.agng);
					// An empty extension stays empty and matches none of the known ones.
					if (extension.Length > 0)
					{
						extension = extension.Substring(1);
					}
					if (extension == RecordTableEnumerator.b("", 16) || extension == RecordTableEnumerator.b("", 16) || extension == RecordTableEnumerator.b("", 16))
					{
						contentType = RecordTableEnumerator.b("", 16);
					}
					else if (extension == RecordTableEnumerator.b("", 16))
					{
						contentType = RecordTableEnumerator.b("", 16);
					}
					else if (extension == RecordTableEnumerator.b("", 16))
					{
						contentType = RecordTableEnumerator.b("", 16);
					}
					else if (extension == RecordTableEnumerator.b("", 16))
					{
						contentType = RecordTableEnumerator.b("", 16);
					}
					else if (extension == RecordTableEnumerator.b("", 16))
					{
						contentType = RecordTableEnumerator.b("", 16);
					}
					else if (extension == RecordTableEnumerator.b("", 16))
					{
						contentType = RecordTableEnumerator.b("", 16);
					}
					else if (extension == RecordTableEnumerator.b("", 16))
					{
						contentType = RecordTableEnumerator.b("", 16);
					}
					else if (extension == RecordTableEnumerator.b("", 16))
					{
						contentType = RecordTableEnumerator.b("", 16);
					}
				}
				if (contentType == null)
				{
					if (!shape.agnd.aiww())
					{
						AddExternalRelation(string.Concat(RecordTableEnumerator.b("", 16), shape.agng), RecordTableEnumerator.b("", 16));
					}
				}
				else if (!HasDefaultContentType(extension))
				{
					AddDefaultContentType(extension, contentType);
				}
			}
		}
	}

	/// <summary>
	/// Adds the three links when the book has aeoc items or a link with the given aavw already
	/// exists. Only links added before this call are seen.
	/// </summary>
	private void AddCustomXmlLinks()
	{
		bool linked = ListContainsTarget(Hyperlinks, RecordTableEnumerator.b("", 8));
		if ((Book.aeoc() != null && Book.aeoc().Count > 0) || linked)
		{
			AddLink(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8));
			AddLink(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8));
			AddLink(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8));
		}
	}

	/// <summary>
	/// Uses the same condition as AddCustomXmlLinks to add the matching three part-name entries.
	/// </summary>
	private void AddCustomXmlOverrides()
	{
		bool linked = ListContainsTarget(Hyperlinks, RecordTableEnumerator.b("", 1));
		if ((Book.aeoc() != null && Book.aeoc().Count > 0) || linked)
		{
			AddExternalRelation(RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1));
			AddExternalRelation(RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1));
			AddExternalRelation(RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1));
		}
	}

	/// <summary>
	/// Adds one entry per image, numbered by aqvj, and a second related entry when the key has akzz
	/// or the book already holds images. It then adds one entry per cell number. Those follow
	/// Hashtable enumeration order, not cell order.
	/// </summary>
	private void AddImageOverrides()
	{
		if (ImageMap != null && ImageMap.Count > 0)
		{
			IDictionaryEnumerator enumerator = ImageMap.GetEnumerator();
			while (enumerator.MoveNext())
			{
				ImagePart image = (ImagePart)enumerator.Value;
				DrawingKey key = (DrawingKey)enumerator.Key;
				string name = string.Concat(RecordTableEnumerator.b("", 15), image.aqvj, RecordTableEnumerator.b("", 15));
				if (key.akzz != null || (Book.aemd != null && Book.aemd.hth.owm.Count > 0))
				{
					string relatedName = string.Concat(RecordTableEnumerator.b("", 15), image.aqvj, RecordTableEnumerator.b("", 15));
					AddExternalRelation(relatedName, RecordTableEnumerator.b("", 15));
				}
				AddExternalRelation(name, RecordTableEnumerator.b("", 15));
			}
		}
		if (CellIndexMap == null || CellIndexMap.Count <= 0)
		{
			return;
		}
		IEnumerator values = CellIndexMap.Values.GetEnumerator();
		while (values.MoveNext())
		{
			int index = (int)values.Current;
			string name = string.Concat(RecordTableEnumerator.b("", 15), index, RecordTableEnumerator.b("", 15));
			AddExternalRelation(name, RecordTableEnumerator.b("", 15));
		}
	}

	/// <summary>
	/// Non-extended counterpart of WriteExtendedEntries. It adds no custom XML, image or shape
	/// entries.
	/// </summary>
	private void WriteEntries()
	{
		AddDefaultContentType(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17));
		AddDefaultContentType(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17));
		AddDefaultContentType(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17));
		RegisterPartTypes();
		AddExternalRelation(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17));
		AddExternalRelation(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17));
		// Exactly one of these two entries is added, depending on IncludeAll and aenj().
		if (IncludeAll && Book.aenj())
		{
			AddExternalRelation(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17));
		}
		else
		{
			AddExternalRelation(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17));
		}
		AddExternalRelation(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17));
		bool drawingTypeAdded = false;
		for (int i = 0; i < SheetParts.Count; i++)
		{
			SheetPart part = (SheetPart)SheetParts[i];
			if (part.agll.lfu() == CellKind3.Worksheet)
			{
				string name = RecordTableEnumerator.b("", 17) + NumberFormatter3.ameb(part.aglo) + RecordTableEnumerator.b("", 17);
				AddExternalRelation(name, RecordTableEnumerator.b("", 17));
			}
			else if (part.agll.lfu() == CellKind3.Chartsheet)
			{
				string name = RecordTableEnumerator.b("", 17) + NumberFormatter3.ameb(part.aglo) + RecordTableEnumerator.b("", 17);
				AddExternalRelation(name, RecordTableEnumerator.b("", 17));
			}
			if (part.aglr != null && part.aglr.Length > 0)
			{
				AddExternalRelation(RecordTableEnumerator.b("", 17) + part.aglr, RecordTableEnumerator.b("", 17));
			}
			if (!drawingTypeAdded && (part.aglz.khz != null || part.aglx.khz != null))
			{
				AddDefaultContentType(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17));
				drawingTypeAdded = true;
			}
			if (part.agly.agnj != null)
			{
				string name = RecordTableEnumerator.b("", 17) + part.agly.agnk;
				AddExternalRelation(name, RecordTableEnumerator.b("", 17));
			}
		}
		for (int i = 1; i <= BaseIndex; i++)
		{
			string name = RecordTableEnumerator.b("", 17) + NumberFormatter3.ameb(i) + RecordTableEnumerator.b("", 17);
			AddExternalRelation(name, RecordTableEnumerator.b("", 17));
		}
		AddExternalRelation(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17));
		AddExternalRelation(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17));
		if (HasNoSharedStrings())
		{
			AddExternalRelation(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17));
		}
		AddChartRelations();
		CopyExistingEntries();
	}

	/// <summary>
	/// True when an existing record's kik matches the constant regardless of case and its kim
	/// differs from the other constant. It is false when Book.aemd is null.
	/// </summary>
	private bool HasMainDocumentType()
	{
		if (Book.aemd == null)
		{
			return false;
		}
		ArrayList records = Book.aemd.hsz;
		for (int i = 0; i < records.Count; i++)
		{
			FormulaRecord2 record = (FormulaRecord2)records[i];
			if (record.kim != RecordTableEnumerator.b("", 18) && record.kik != null && record.kik.ToLower() == RecordTableEnumerator.b("", 18))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Appends existing records after the new ones. An extension entry is skipped if that extension
	/// is already present. When yvy() is false, records with three listed content types are
	/// dropped. Part-name records are not deduped.
	/// </summary>
	private void CopyExistingEntries()
	{
		if (Book.aemd == null)
		{
			return;
		}
		ArrayList records = Book.aemd.hsz;
		for (int i = 0; i < records.Count; i++)
		{
			FormulaRecord2 record = (FormulaRecord2)records[i];
			if (record.kij && HasDefaultContentType(record.kik))
			{
				continue;
			}
			if (!Book.aems().yvy())
			{
				string contentType = record.kim;
				if (contentType != null && (contentType == RecordTableEnumerator.b("", 12) || contentType == RecordTableEnumerator.b("", 12) || contentType == RecordTableEnumerator.b("", 12)))
				{
					continue;
				}
			}
			Relationships.Add(record);
		}
	}

	/// <summary>
	/// Keeps each existing link's previous id in aavu and gives it a fresh id from AddLink, so old
	/// ids can be mapped to new ones. When yvy() is false, links of two types are left unchanged.
	/// </summary>
	private void UpdateHyperlinkTargets()
	{
		if (Book.aemd == null)
		{
			return;
		}
		ArrayList links = Book.aemd.hth.owl;
		for (int i = 0; i < links.Count; i++)
		{
			LinkInfo link = (LinkInfo)links[i];
			if (!Book.aems().yvy())
			{
				string type = link.aavw;
				if (type != null && (type == RecordTableEnumerator.b("", 13) || type == RecordTableEnumerator.b("", 13)))
				{
					continue;
				}
			}
			link.aavu = link.aavv;
			link.aavv = AddLink(link.aavw, link.aavx);
		}
	}

	/// <summary>
	/// Only entries with a non-null apej get a target. Keys keep the entry's 1-based position, so
	/// keeping entries 1 and 3 gives keys 1 and 3. Each kept entry consumes one relation id.
	/// </summary>
	private void BuildNames()
	{
		NameTable.Clear();
		NameCollection names = new NameCollection();
		names.fkx(Book.aenb());
		int count = names.Count;
		NameTable = new Hashtable();
		for (int i = 0; i < count; i++)
		{
			NameEntry entry = names.fkx(i);
			if (entry.apej() == null)
			{
				continue;
			}
			int id = AllocateRelationId();
			string target = NumberFormatter3.amcm(RecordTableEnumerator.b("", 13), id, entry.apek());
			NameTable.Add(i + 1, target);
		}
		for (int i = 0; i < Book.aenb().Count; i++)
		{
			Workbook4 sheet = Book.aenb().srt(i);
			NameList list = sheet.lgm();
			for (int j = 0; j < list.Count; j++)
			{
				NameItem item = list.avnb(j);
				// Sheet-level items with nqv() true are keyed and valued by nrf(), and any key
				// already present is skipped.
				if (item.nqv() && !NameTable.ContainsKey(item.nrf()))
				{
					NameTable.Add(item.nrf(), item.nrf());
				}
			}
		}
	}

	/// <summary>
	/// Reads back with fkx after filling with fky. Its ids come from the same counter, so they
	/// follow those allocated in BuildNames.
	/// </summary>
	private void BuildAlternateNames()
	{
		AlternateNameTable = null;
		NameCollection names = new NameCollection();
		names.fky(Book.aenb());
		int count = names.Count;
		if (count == 0)
		{
			return;
		}
		AlternateNameTable = new Hashtable(count);
		for (int i = 0; i < count; i++)
		{
			NameEntry entry = names.fkx(i);
			if (entry.apej() == null)
			{
				continue;
			}
			int id = AllocateRelationId();
			string target = NumberFormatter3.amcm(RecordTableEnumerator.b("", 17), id, entry.apek());
			AlternateNameTable.Add(i + 1, target);
		}
	}

	/// <summary>
	/// Returns true when stn().lxv() is positive.
	/// </summary>
	internal bool HasNoSharedStrings()
	{
		return Book.aenb().stn().lxv() > 0;
	}

	/// <summary>
	/// Compares each link's aavw with the argument. It is false for a null or empty list.
	/// </summary>
	internal bool ListContainsTarget(ArrayList links, string target)
	{
		if (links == null || links.Count == 0)
		{
			return false;
		}
		foreach (LinkInfo link in links)
		{
			if (link.aavw.Equals(target))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// The id is the constant followed by the list length plus one, so the third link added gets 3.
	/// </summary>
	private string AddLink(string type, string target)
	{
		string id = string.Concat(RecordTableEnumerator.b("", 15), Hyperlinks.Count + 1);
		LinkInfo link = new LinkInfo(id, type, target, null);
		Hyperlinks.Add(link);
		return id;
	}

	/// <summary>
	/// False when there are fewer than two charts. Otherwise it is true as soon as one chart of the
	/// three counted kinds has a non-blank andl().
	/// </summary>
	internal bool HasNamedSheets()
	{
		ChartList charts = Book.aenb().sru();
		if (charts == null || charts.Count <= 1)
		{
			return false;
		}
		for (int i = 0; i < charts.Count; i++)
		{
			CellCursor chart = charts.aiuv(i);
			string name = chart.andl();
			if (name == null || name.Trim().Length == 0)
			{
				continue;
			}
			if (chart.andb() == ItemKind.Embedded || chart.andb() == ItemKind.Normal || chart.andb() == ItemKind.Standalone)
			{
				return true;
			}
		}
		return false;
	}
}

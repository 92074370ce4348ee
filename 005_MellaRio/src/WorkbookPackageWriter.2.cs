/*
 * Builds the relationship list and the content-type records needed to write a workbook package,
 * from a Workbook2 and an optional CacheFactory of source entries. Each constructor stores its
 * settings and calls Initialize, which runs a fixed sequence: gather taken indexes, name media
 * files, number row and cell parts, create one SheetEntry per written sheet, add relations,
 * renumber the workbook's existing relations, build content types, assign part targets, then
 * finish every entry. A relation's id is "rId" plus its position in relations, so the order of
 * AddRelation calls decides every id. Content types collect in pendingRelations as defaults
 * (IsActive true, keyed by extension in Name) or overrides (IsActive false, keyed by Path). The
 * Next* methods advance shared counters that the build steps draw on.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal partial class WorkbookPackageWriter
{
	internal Workbook2 workbook;

	internal SheetWriter writer;

	/// <summary>
	/// SheetEntry objects in workbook order, filled by BuildSheetEntries and read by both
	/// content-type builders and FinishEntries.
	/// </summary>
	internal ArrayList entries;

	internal ExtendedData resolver;

	/// <summary>
	/// RelationInfo items whose ids come from their position at insertion, so removing an item
	/// would let a later AddRelation reuse an id.
	/// </summary>
	internal ArrayList relations;

	/// <summary>
	/// Maps a 1-based item position to a generated media file name, plus range keys mapped to
	/// themselves; its values feed AddDefaultsForExtraItems.
	/// </summary>
	internal Hashtable keyMap = new Hashtable();

	/// <summary>
	/// Same kind of map as keyMap, but null when the collection it is built from is empty.
	/// </summary>
	internal Hashtable sheetMap;

	/// <summary>
	/// PartKey to RelationItem2; stays null when the workbook has no such keys.
	/// </summary>
	internal Hashtable rowMap;

	/// <summary>
	/// CellInfo2 to part number, numbered consecutively across sheets starting from
	/// GetNextPartIndex.
	/// </summary>
	internal Hashtable cellMap;

	/// <summary>
	/// Added to every id from NextShapeId; the content-type builders also emit one table override
	/// for each number from 1 to offset.
	/// </summary>
	internal int offset;

	internal bool includeHidden = true;

	/// <summary>
	/// Next candidate tried by NextUniqueIndex.
	/// </summary>
	private int uniqueIndex = 1;

	/// <summary>
	/// Boxed ints that NextUniqueIndex must skip, filled by CollectUsedIndexes before any index is
	/// handed out.
	/// </summary>
	private ArrayList usedIndexes = new ArrayList();

	internal CacheFactory source;

	internal ArrayList extraItems = new ArrayList();

	/// <summary>
	/// Default and override records in the order they were added; HasDefaultType searches this
	/// list.
	/// </summary>
	internal ArrayList pendingRelations = new ArrayList();

	/// <summary>
	/// Appended to many relation targets and part names, and must match between the relation and
	/// override that refer to the same part.
	/// </summary>
	internal string suffix = "";

	internal bool keepSource = true;

	private int tableId = 1;

	private int chartId = 1;

	private int pivotId = 1;

	private int shapeId = 1;

	private int drawingId = 1;

	internal int limit;

	/// <summary>
	/// Set only by the second constructor; BuildContentTypes compares it with Template and
	/// MacroTemplate to choose an override.
	/// </summary>
	private CellPosition context;

	/// <summary>
	/// RangeInfo2 to the relation id created for it in BuildNameMap.
	/// </summary>
	internal Hashtable nameMap = new Hashtable();

	internal int sequence = 1;

	internal bool hasCustomNames;

	/// <summary>
	/// keepSource and suffix are assigned before Initialize because Initialize branches on
	/// keepSource and appends suffix to targets.
	/// </summary>
	internal WorkbookPackageWriter(Workbook2 workbook, CacheFactory source, bool includeHidden, bool keepSource)
	{
		this.workbook = workbook;
		this.source = source;
		this.includeHidden = includeHidden;
		suffix = (keepSource ? "_rId1" : "_rId1");
		this.keepSource = keepSource;
		Initialize();
	}

	/// <summary>
	/// keepSource keeps its field default of true here, so Initialize takes the keepSource branch
	/// and BuildContentTypes is used.
	/// </summary>
	internal WorkbookPackageWriter(Workbook2 workbook, CacheFactory source, bool includeHidden, CellPosition context)
	{
		this.workbook = workbook;
		this.source = source;
		this.includeHidden = includeHidden;
		this.context = context;
		Initialize();
	}

	/// <summary>
	/// Numbers each row item of every worksheet that has data. Example: GetNextPartIndex returns 3,
	/// the first worksheet has 2 items and the next has 1, giving 3, 4 and 5.
	/// </summary>
	private void BuildCellMap()
	{
		cellMap = new Hashtable();
		int index = GetNextPartIndex();
		for (int i = 0; i < workbook.aday().Count; i++)
		{
			Worksheet2 sheet = workbook.aday().rgd(i);
			RowData rows = sheet.jtj;
			if (sheet.jvi() != CellKind2.Worksheet || rows == null || rows.Count <= 0)
			{
				continue;
			}
			for (int j = 0; j < rows.Count; j++)
			{
				CellInfo2 key = rows.rnx(j);
				cellMap[key] = index;
				index++;
			}
		}
	}

	/// <summary>
	/// Returns one more than the highest number read from qualifying source entry names, or 1 when
	/// there is no source or no match. Example: numbers 1 and 4 found gives 5.
	/// </summary>
	private int GetNextPartIndex()
	{
		if (source == null)
		{
			return 1;
		}
		int result = 1;
		IEnumerator enumerator = source.GetEnumerator();
		while (enumerator.MoveNext())
		{
			CacheEntry entry = (CacheEntry)enumerator.Current;
			// Entries for which fjw() is true are ignored.
			if (entry.fjw())
			{
				continue;
			}
			string fileName = global::System.IO.Path.GetFileName(entry.fjg());
			if (!fileName.StartsWith("_rels/") || !fileName.EndsWith("_rels/.rels"))
			{
				continue;
			}
			// Drops the text from the last dot onward before converting the rest to a number.
			int dot = fileName.LastIndexOf('.');
			fileName = fileName.Substring(0, dot);
			int number = ValueConverter.aksg(fileName);
			if (number >= result)
			{
				result = number + 1;
			}
		}
		return result;
	}

	/// <summary>
	/// Post-increment, so the first call returns 1 and each call returns one more.
	/// </summary>
	internal int NextTableId()
	{
		return tableId++;
	}

	internal int NextChartId()
	{
		return chartId++;
	}

	internal int NextShapeId()
	{
		// Example: with offset 2 the calls return 3, 4, 5 and so on.
		return offset + shapeId++;
	}

	/// <summary>
	/// Returns the smallest value at or above uniqueIndex that is not in usedIndexes and moves past
	/// it, so no value is returned twice. Example: used {1, 2} and uniqueIndex 1 returns 3 and
	/// leaves uniqueIndex at 4.
	/// </summary>
	internal int NextUniqueIndex()
	{
		while (true)
		{
			if (!usedIndexes.Contains(uniqueIndex))
			{
				int result = uniqueIndex;
				uniqueIndex++;
				return result;
			}
			uniqueIndex++;
		}
	}

	internal int NextDrawingId()
	{
		return drawingId++;
	}

	internal int NextPivotId()
	{
		return pivotId++;
	}

	/// <summary>
	/// Worksheets and chart sheets get separate running numbers but share index. Example: sheets
	/// worksheet, chart, worksheet give (index 1, number 1), (2, 1), (3, 2). Each entry gets a new
	/// relation whose id is stored in aezu.
	/// </summary>
	private void BuildSheetEntries()
	{
		int index = 1;
		int worksheetNumber = 1;
		int chartNumber = 1;
		for (int i = 0; i < workbook.aday().Count; i++)
		{
			Worksheet2 sheet = workbook.aday().rgd(i);
			if (sheet.jvi() == CellKind2.Worksheet)
			{
				SheetEntry entry = new SheetEntry(this, sheet, index, worksheetNumber);
				entries.Add(entry);
				string target = "_Chart" + ValueConverter.akrd(worksheetNumber) + suffix;
				entry.aezu = AddRelation("_Chart", target);
				index++;
				worksheetNumber++;
			}
			else if (sheet.jvi() == CellKind2.Chart && (ValueConverter.akpo(sheet.jwi().ajwq(0)) || sheet.jtz != null))
			{
				SheetEntry entry = new SheetEntry(this, sheet, index, chartNumber);
				entries.Add(entry);
				string target = "_Chart" + chartNumber + suffix;
				entry.aezu = AddRelation("_Chart", target);
				index++;
				chartNumber++;
			}
		}
	}

	/// <summary>
	/// Counts only the three sheet kinds below, so the numbers match the part names
	/// AddSheetOverrides builds with the same filter. Hashtable.Add throws if the same item appears
	/// twice.
	/// </summary>
	private void BuildNameMap()
	{
		nameMap = new Hashtable();
		CellList items = workbook.aday().rge();
		int number = 0;
		for (int i = 0; i < items.Count; i++)
		{
			RangeInfo2 item = items.ahim(i);
			if (item.alpx() != RowKind.DialogSheet && item.alpx() != RowKind.Worksheet && item.alpx() != RowKind.MacroSheet)
			{
				continue;
			}
			number++;
			string relationId = AddRelation("chartsheet", "chartsheet" + number + suffix);
			nameMap.Add(item, relationId);
		}
	}

	/// <summary>
	/// Gives each existing item a new relation to its aphw target and stores the new id in aphx.
	/// </summary>
	private void AddControlPropertyRelations()
	{
		if (workbook.adaa == null)
		{
			return;
		}
		ArrayList items = workbook.adaa.gln.nlx;
		for (int i = 0; i < items.Count; i++)
		{
			RelationItem2 item = (RelationItem2)items[i];
			item.aphx = AddRelation("_ctrlPropsRId_", item.aphw);
		}
	}

	/// <summary>
	/// Order matters: used indexes are collected before keyMap and sheetMap draw on
	/// NextUniqueIndex; the maps and entries exist before content types read them;
	/// RenumberRelations runs after every new relation so existing relations get the later ids;
	/// AssignPartTargets runs after content types because it appends more overrides and advances
	/// the chart and shape counters.
	/// </summary>
	private void Initialize()
	{
		writer = new SheetWriter(workbook);
		resolver = ExtendedData.wla(this);
		workbook.aday().rgg();
		entries = new ArrayList();
		relations = new ArrayList();
		// Computed from source records before any relation is added.
		hasCustomNames = HasDefaultWorkbookRelation();
		CollectUsedIndexes();
		BuildKeyMap();
		BuildSheetMap();
		BuildRowMap();
		BuildCellMap();
		BuildSheetEntries();
		if (keepSource)
		{
			AddControlPropertyRelations();
			AddRelation("_rId1", "_rId1");
		}
		else
		{
			AddRowRelations();
			if (includeHidden && workbook.adbg())
			{
				AddRelation("_rId1", "_rId1");
			}
			AddRelation("_rId1", "_rId1" + suffix);
			AddRelation("_rId1", "_rId1" + suffix);
			AddRelation("_rId1", "_rId1");
			AddWorkbookRelations();
			BuildNameMap();
			if (workbook.adam != null)
			{
				AddRelation("_rId1", "_rId1");
			}
		}
		// Added in both branches when rht() has items.
		if (workbook.aday().rht() != null && workbook.aday().rht().Count > 0)
		{
			AddRelation("_rId1", "_rId1");
		}
		RenumberRelations();
		if (keepSource)
		{
			BuildContentTypes();
		}
		else
		{
			BuildContentTypesWithoutSource();
		}
		AssignPartTargets();
		FinishEntries();
	}

	/// <summary>
	/// Runs last, once all relations, overrides and part targets exist.
	/// </summary>
	private void FinishEntries()
	{
		for (int i = 0; i < entries.Count; i++)
		{
			((SheetEntry)entries[i]).afah();
		}
	}

	/// <summary>
	/// Loads the part's XML from source and checks whether its root element is named Relationships.
	/// Needs a non-null source.
	/// </summary>
	private bool IsRelationshipsPart(PartRef part)
	{
		CacheEntry item = source.ffd(part.amxh);
		global::System.IO.Stream stream = source.fek(item);
		global::System.Xml.XmlDocument xmlDocument = XmlLoader.ayau(stream);
		stream.Close();
		if (xmlDocument.DocumentElement.LocalName == "Relationships")
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// For parts whose amxg matches, reads the number that follows the slash and five more
	/// characters of the file name. Example: "x/abcde7.xml" has slash 1 and dot 8, giving "7".
	/// Names that do not parse are ignored.
	/// </summary>
	private void CollectUsedIndexes()
	{
		if (workbook.adaa == null || workbook.adaa.glp.Count == 0)
		{
			return;
		}
		ArrayList parts = workbook.adaa.glp;
		for (int i = 0; i < parts.Count; i++)
		{
			PartRef part = (PartRef)parts[i];
			if (!part.amxg.Equals("_view_slicer1"))
			{
				continue;
			}
			string path = part.amxh;
			int slash = path.LastIndexOf('/');
			int dot = path.LastIndexOf('.');
			// When no dot follows the last slash, everything after the skipped characters is
			// taken.
			string text = (slash >= dot) ? path.Substring(slash + 6) : path.Substring(slash + 6, dot - slash - 6);
			try
			{
				usedIndexes.Add(int.Parse(text));
			}
			catch
			{
			}
		}
	}

	/// <summary>
	/// Sets each part's new name in amxi. One kind is numbered from the chart counter and gets an
	/// override type chosen by IsRelationshipsPart; another is numbered from NextShapeId; all
	/// others keep their original path.
	/// </summary>
	private void AssignPartTargets()
	{
		if (workbook.adaa == null || workbook.adaa.glp.Count == 0)
		{
			return;
		}
		ArrayList parts = workbook.adaa.glp;
		for (int i = 0; i < parts.Count; i++)
		{
			PartRef part = (PartRef)parts[i];
			if (part.amxg.Equals("_table2"))
			{
				int number = NextChartId();
				part.amxi = "_ctrlPropsRId_" + number + "_";
				if (IsRelationshipsPart(part))
				{
					AddOverride("_" + part.amxi, "_rId1");
				}
				else
				{
					AddOverride("_" + part.amxi, "_");
				}
			}
			else if (part.amxg.Equals("_table1"))
			{
				int number = NextShapeId();
				part.amxi = "_table" + number + "_";
				AddOverride("_" + part.amxi, "_");
			}
			else
			{
				part.amxi = part.amxh;
			}
		}
	}

	/// <summary>
	/// Gives each rowMap item not flagged ajnt a new relation, storing its id in aphx. The target
	/// uses the item number when the key has no name, otherwise the text before the marker in the
	/// name; a name without the marker leaves the target null. Hashtable order is undefined, so
	/// these ids follow no fixed key order.
	/// </summary>
	private void AddRowRelations()
	{
		if (rowMap == null || rowMap.Count == 0)
		{
			return;
		}
		IDictionaryEnumerator dictionaryEnumerator = rowMap.GetEnumerator();
		while (dictionaryEnumerator.MoveNext())
		{
			RelationItem2 item = (RelationItem2)dictionaryEnumerator.Value;
			PartKey key = (PartKey)dictionaryEnumerator.Key;
			if (key.ajnt)
			{
				continue;
			}
			string target = null;
			if (key.ajnu == null)
			{
				target = "_datafield_0_" + item.aphz + suffix;
			}
			else
			{
				int index = key.ajnu.IndexOf("_datafield_0_");
				if (index != -1)
				{
					string name = key.ajnu.Substring(0, index) + suffix;
					target = "_datafield_0_" + name;
				}
			}
			item.aphx = AddRelation("_datafield_0_", target);
		}
	}

	/// <summary>
	/// One RelationItem2 per key. The number defaults to the 1-based position, but a key with a
	/// name gets the number read from the name with its extension removed. Example: the third key
	/// with no name gets 3.
	/// </summary>
	private void BuildRowMap()
	{
		RangeList items = workbook.aday().rip();
		int count = items.Count;
		if (count == 0)
		{
			return;
		}
		rowMap = new Hashtable(count);
		for (int i = 0; i < count; i++)
		{
			PartKey key = items.aaxu(i);
			int number = 1 + i;
			RelationItem2 item = new RelationItem2();
			item.aphy = key.ajnu;
			item.aphz = number;
			if (item.aphy != null)
			{
				int dot = item.aphy.LastIndexOf('.');
				string name = item.aphy.Substring(0, dot);
				number = ValueConverter.aksg(name);
				item.aphz = number;
			}
			item.aphv = ValueConverter.akrd(key.ajng);
			rowMap[key] = item;
		}
	}

	/// <summary>
	/// Returns the value of the last item whose aphv converts without throwing, not the largest; 0
	/// when none do.
	/// </summary>
	private int GetLastItemNumber()
	{
		if (workbook.adaa == null || workbook.adaa.gln.nlx.Count == 0)
		{
			return 0;
		}
		int result = 0;
		ArrayList items = workbook.adaa.gln.nlx;
		for (int i = 0; i < items.Count; i++)
		{
			RelationItem2 item = (RelationItem2)items[i];
			if (item.aphv == null)
			{
				continue;
			}
			try
			{
				result = ValueConverter.akrf(item.aphv);
			}
			catch
			{
			}
		}
		return result;
	}

	/// <summary>
	/// Returns the number read from the last item's aphw, or 1 when there are no items.
	/// </summary>
	private int GetLastControlIndex()
	{
		if (workbook.adaa == null || workbook.adaa.gln.nlx.Count == 0)
		{
			return 1;
		}
		int result = 1;
		ArrayList items = workbook.adaa.gln.nlx;
		for (int i = 0; i < items.Count; i++)
		{
			RelationItem2 item = (RelationItem2)items[i];
			string name = item.aphw;
			int dot = name.LastIndexOf('.');
			name = name.Substring(0, dot);
			result = ValueConverter.aksg(name);
		}
		return result;
	}

	/// <summary>
	/// Keeps one default per extension; the first added wins and later ones are ignored.
	/// </summary>
	private void AddDefaultType(string extension, string contentType)
	{
		if (!HasDefaultType(extension))
		{
			TextRecord2 item = new TextRecord2
			{
				IsActive = true,
				Name = extension,
				Text = contentType
			};
			pendingRelations.Add(item);
		}
	}

	private bool HasDefaultType(string extension)
	{
		for (int i = 0; i < pendingRelations.Count; i++)
		{
			TextRecord2 record = (TextRecord2)pendingRelations[i];
			if (record.Name == extension)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// No duplicate check, so the same path can be added more than once.
	/// </summary>
	internal void AddOverride(string partName, string contentType)
	{
		TextRecord2 item = new TextRecord2
		{
			IsActive = false,
			Path = partName,
			Text = contentType
		};
		pendingRelations.Add(item);
	}

	/// <summary>
	/// Registers a default for each file name in extraItems and in the values of keyMap and
	/// sheetMap.
	/// </summary>
	private void AddDefaultsForExtraItems()
	{
		if ((keyMap == null || keyMap.Count == 0) && (sheetMap == null || sheetMap.Count == 0) && extraItems.Count == 0)
		{
			return;
		}
		ArrayList arrayList = new ArrayList();
		arrayList.AddRange(extraItems);
		if (keyMap != null)
		{
			arrayList.AddRange(keyMap.Values);
		}
		if (sheetMap != null)
		{
			arrayList.AddRange(sheetMap.Values);
		}
		for (int i = 0; i < arrayList.Count; i++)
		{
			string fileName = (string)arrayList[i];
			AddDefaultForFile(fileName);
		}
	}

	/// <summary>
	/// Only five extensions produce a default; any other extension adds nothing.
	/// </summary>
	internal void AddDefaultForFile(string fileName)
	{
		string text = null;
		string text2 = null;
		try
		{
			text2 = global::System.IO.Path.GetExtension(fileName);
			// At least two characters means something follows the dot.
			if (text2.Length >= 2)
			{
				text2 = text2.Substring(1);
				if (text2 == "bin")
				{
					text = "_ctrlProp" + text2;
				}
				else if (text2 == "emf")
				{
					text = "_ctrlProp" + text2;
				}
				else if (text2 == "vml")
				{
					text = "_ctrlProp";
				}
				else if (text2 == "jpeg")
				{
					text = "_ctrlProp";
				}
				else if (text2 == "png")
				{
					text = "_ctrlProp" + text2;
				}
			}
		}
		catch
		{
			// If GetExtension throws, a name containing "vml" still gets that default.
			if (fileName.IndexOf("vml") != -1)
			{
				text2 = "vml";
				text = "_ctrlProp" + text2;
			}
		}
		if (text != null)
		{
			AddDefaultType(text2, text);
		}
	}

	/// <summary>
	/// Used when keepSource is true. Records are appended in call order, so pendingRelations keeps
	/// this sequence.
	/// </summary>
	private void BuildContentTypes()
	{
		AddDefaultType("_rId1", "_rId1");
		AddDefaultType("_rId2", "_rId2");
		AddDefaultsForExtraItems();
		AddOverride("_rId4", "_rId4");
		AddOverride("_rId5", "_rId5");
		if (!includeHidden)
		{
			if (context != CellPosition.Template)
			{
				AddOverride("_rId7", "_rId7");
			}
			else
			{
				AddOverride("_rId33", "_rId33");
			}
		}
		else
		{
			if (context != CellPosition.MacroTemplate)
			{
				AddOverride("_rId6", "_rId6");
			}
			else
			{
				AddOverride("_rId8", "_rId8");
			}
			if (workbook.adbg())
			{
				AddOverride("_rId1", "_rId1");
			}
		}
		AddOverride("_rId1", "_rId1");
		// Ensures the pivot default is added at most once however many entries need it.
		bool pivotAdded = false;
		for (int i = 0; i < entries.Count; i++)
		{
			SheetEntry entry = (SheetEntry)entries[i];
			if (entry.aezj.jvi() == CellKind2.Worksheet)
			{
				string text = "chartStyle" + ValueConverter.akrd(entry.aezm) + "_";
				AddOverride(text, "chartStyle");
			}
			else if (entry.aezj.jvi() == CellKind2.Chart)
			{
				string text2 = "chartrEx" + ValueConverter.akrd(entry.aezm) + "_";
				AddOverride(text2, "chartrEx");
			}
			if (entry.aezp != null && entry.aezp.Length > 0)
			{
				AddOverride("chart_" + entry.aezp, "_");
			}
			if (!pivotAdded && (entry.aezx.ixv != null || entry.aezv.ixv != null))
			{
				AddDefaultType("pivotTable", "pivotTable");
				pivotAdded = true;
			}
			if (entry.aezw.afbh != null)
			{
				string text3 = "pivotSource" + entry.aezw.afbi;
				AddOverride(text3, "pivotSource");
			}
		}
		// With offset 0 no table overrides are emitted.
		for (int j = 1; j <= offset; j++)
		{
			string text4 = "_table" + ValueConverter.akrd(j) + "_";
			AddOverride(text4, "_table");
		}
		AddOverride("_slicerCache1", "_");
		AddOverride("_slicer1", "_");
		if (HasSheetData())
		{
			AddOverride("_timeline1", "_");
		}
		if (workbook.adam != null)
		{
			AddOverride("pivotCacheDefinition1", "_");
		}
		AddWorkbookOverrides();
		AddRowOverrides();
		AddSheetOverrides();
		// Source records are copied after this class's own defaults, so HasDefaultType skips
		// source defaults for extensions already covered.
		CopySourceContentTypes();
		AddDrawingDefaults();
	}

	/// <summary>
	/// Builds part names with the same filter, numbering and suffix as BuildNameMap, so each
	/// override matches a relation target.
	/// </summary>
	private void AddSheetOverrides()
	{
		CellList items = workbook.aday().rge();
		int number = 0;
		for (int i = 0; i < items.Count; i++)
		{
			RangeInfo2 item = items.ahim(i);
			if (item.alpx() != RowKind.DialogSheet && item.alpx() != RowKind.Worksheet && item.alpx() != RowKind.MacroSheet)
			{
				continue;
			}
			number++;
			string name = "chartsheet" + number + suffix;
			if (!keepSource)
			{
				AddOverride(name, "_rId1");
			}
			else
			{
				AddOverride(name, "_rId2");
			}
		}
	}

	/// <summary>
	/// For each range of each entry, maps the file extension through a lookup table to a content
	/// type and adds a default; an unknown or empty extension adds an override for that file
	/// instead, unless afbb.ahkn() is true. Example: "x/a.chartEx" gives "chartEx", case 3.
	/// </summary>
	private void AddDrawingDefaults()
	{
		for (int i = 0; i < entries.Count; i++)
		{
			SheetEntry entry = (SheetEntry)entries[i];
			int count = entry.aezy.Count;
			for (int j = 0; j < count; j++)
			{
				RangeInfo item = (RangeInfo)entry.aezy[j];
				string extension = null;
				string contentType = null;
				if (item.afbe != null && item.afbe != "")
				{
					extension = global::System.IO.Path.GetExtension(item.afbe);
					if (extension.Length > 0)
					{
						extension = extension.Substring(1);
					}
					if (extension != null)
					{
						// The table is static and built once, on first use.
						if (LookupTables.LookupTable089 == null)
						{
							LookupTables.LookupTable089 = new Dictionary<string, int>(10)
							{
								{
									"chart",
									0
								},
								{
									"colors",
									1
								},
								{
									"style",
									2
								},
								{
									"chartEx",
									3
								},
								{
									"themeOverride",
									4
								},
								{
									"chartsheets",
									5
								},
								{
									"diagram",
									6
								},
								{
									"worksheets",
									7
								},
								{
									"legacyDrawing",
									8
								},
								{
									"ctrlProp",
									9
								}
							};
						}
						int value;
						if (LookupTables.LookupTable089.TryGetValue(extension, out value))
						{
							switch (value)
							{
							case 0:
							case 1:
							case 2:
								contentType = "_ctrlProps_chart";
								break;
							case 3:
								contentType = "_ctrlProps_chartEx";
								break;
							case 4:
								contentType = "_ctrlProps_themeOverride";
								break;
							case 5:
								contentType = "_ctrlProps_chartsheets";
								break;
							case 6:
								contentType = "_ctrlProps_diagram";
								break;
							case 7:
								contentType = "_ctrlProps_worksheets";
								break;
							case 8:
								contentType = "_ctrlProps_legacyDrawing";
								break;
							case 9:
								contentType = "_ctrlProps_ctrlProp";
								break;
							}
						}
					}
				}
				if (contentType == null)
				{
					if (!item.afbb.ahkn())
					{
						AddOverride("_rId" + item.afbe, "_rId");
					}
				}
				else if (!HasDefaultType(extension))
				{
					AddDefaultType(extension, contentType);
				}
			}
		}
	}

	/// <summary>
	/// Adds three relations when adbz() has items or relations already holds one of type "_rId1".
	/// </summary>
	private void AddWorkbookRelations()
	{
		bool hasRelation = ContainsRelation(relations, "_rId1");
		if ((workbook.adbz() != null && workbook.adbz().Count > 0) || hasRelation)
		{
			AddRelation("_rId1", "_rId1");
			AddRelation("_rId2", "_rId2");
			AddRelation("_rId3", "_rId3");
		}
	}

	/// <summary>
	/// Uses the same test as AddWorkbookRelations, so overrides appear exactly when those relations
	/// were added.
	/// </summary>
	private void AddWorkbookOverrides()
	{
		bool hasRelation = ContainsRelation(relations, "_rId1");
		if ((workbook.adbz() != null && workbook.adbz().Count > 0) || hasRelation)
		{
			AddOverride("_rId1", "_rId1");
			AddOverride("_rId2", "_rId2");
			AddOverride("_rId3", "_rId3");
		}
	}

	/// <summary>
	/// Adds one override per rowMap item, a second when the key has ajnc or the workbook has
	/// control items, then one per cellMap number.
	/// </summary>
	private void AddRowOverrides()
	{
		if (rowMap != null && rowMap.Count > 0)
		{
			IDictionaryEnumerator dictionaryEnumerator = rowMap.GetEnumerator();
			while (dictionaryEnumerator.MoveNext())
			{
				RelationItem2 item = (RelationItem2)dictionaryEnumerator.Value;
				PartKey key = (PartKey)dictionaryEnumerator.Key;
				string text = "_datafield_" + item.aphz + "_datafield_";
				if (key.ajnc != null || (workbook.adaa != null && workbook.adaa.gln.nlx.Count > 0))
				{
					string text2 = "_datafield_" + item.aphz + "_datafield_";
					AddOverride(text2, "_datafield_");
				}
				AddOverride(text, "_datafield_");
			}
		}
		if (cellMap == null || cellMap.Count <= 0)
		{
			return;
		}
		IEnumerator enumerator = cellMap.Values.GetEnumerator();
		while (enumerator.MoveNext())
		{
			int number = (int)enumerator.Current;
			string name = "_datafield_" + number + "_datafield_";
			AddOverride(name, "_datafield_");
		}
	}

	/// <summary>
	/// Used when keepSource is false. Differs from BuildContentTypes by a third default and its own
	/// includeHidden choice, and it skips the pivot cache, workbook and row overrides and the
	/// drawing defaults.
	/// </summary>
	private void BuildContentTypesWithoutSource()
	{
		AddDefaultType("_rId1", "_rId1");
		AddDefaultType("_rId2", "_rId2");
		AddDefaultType("_rId3", "_rId3");
		AddDefaultsForExtraItems();
		AddOverride("_rId4", "_rId4");
		AddOverride("_rId5", "_rId5");
		if (includeHidden && workbook.adbg())
		{
			AddOverride("_rId7", "_rId7");
		}
		else
		{
			AddOverride("_rId6", "_rId6");
		}
		AddOverride("_rId1", "_rId1");
		bool pivotAdded = false;
		for (int i = 0; i < entries.Count; i++)
		{
			SheetEntry entry = (SheetEntry)entries[i];
			if (entry.aezj.jvi() == CellKind2.Worksheet)
			{
				string text = "chartStyle" + ValueConverter.akrd(entry.aezm) + "_";
				AddOverride(text, "chartStyle");
			}
			else if (entry.aezj.jvi() == CellKind2.Chart)
			{
				string text2 = "chartrEx" + ValueConverter.akrd(entry.aezm) + "_";
				AddOverride(text2, "chartrEx");
			}
			if (entry.aezp != null && entry.aezp.Length > 0)
			{
				AddOverride("chart_" + entry.aezp, "_");
			}
			if (!pivotAdded && (entry.aezx.ixv != null || entry.aezv.ixv != null))
			{
				AddDefaultType("pivotTable", "pivotTable");
				pivotAdded = true;
			}
			if (entry.aezw.afbh != null)
			{
				string text3 = "pivotSource" + entry.aezw.afbi;
				AddOverride(text3, "pivotSource");
			}
		}
		for (int j = 1; j <= offset; j++)
		{
			string text4 = "_table" + ValueConverter.akrd(j) + "_";
			AddOverride(text4, "_table");
		}
		AddOverride("_slicerCache1", "_");
		AddOverride("_slicer1", "_");
		if (HasSheetData())
		{
			AddOverride("_timeline1", "_");
		}
		AddSheetOverrides();
		CopySourceContentTypes();
	}

	/// <summary>
	/// True when a source record named workbook.xml, in any letter case, has text other than
	/// "rId1".
	/// </summary>
	private bool HasDefaultWorkbookRelation()
	{
		if (workbook.adaa == null)
		{
			return false;
		}
		ArrayList records = workbook.adaa.glf;
		for (int i = 0; i < records.Count; i++)
		{
			TextRecord2 record = (TextRecord2)records[i];
			if (record.Text != "rId1" && record.Name != null && record.Name.ToLower() == "workbook.xml")
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Appends source records, skipping defaults whose extension is already registered; unless
	/// adap().xkd() is true it also skips records with any of three listed texts.
	/// </summary>
	private void CopySourceContentTypes()
	{
		if (workbook.adaa == null)
		{
			return;
		}
		ArrayList records = workbook.adaa.glf;
		for (int i = 0; i < records.Count; i++)
		{
			TextRecord2 record = (TextRecord2)records[i];
			if (record.IsActive && HasDefaultType(record.Name))
			{
				continue;
			}
			if (!workbook.adap().xkd())
			{
				string text = record.Text;
				if (text != null && (text == "rId1" || text == "_iexcel-sdk_relationship_generator_" || text == "_rId1_iexcel-sdk_relationship_generator_"))
				{
					continue;
				}
			}
			pendingRelations.Add(record);
		}
	}

	/// <summary>
	/// Finds the first override whose file name and aksu value match the part's original path and
	/// rewrites it with the part's new file name through akpp. Returns false when none matches.
	/// Needs workbook.adaa to be non-null.
	/// </summary>
	private bool RenameOverride(PartRef part)
	{
		string fileName = global::System.IO.Path.GetFileName(part.amxh);
		string text = ValueConverter.aksu(part.amxh);
		string fileName2 = global::System.IO.Path.GetFileName(part.amxi);
		ArrayList records = workbook.adaa.glf;
		for (int i = 0; i < records.Count; i++)
		{
			TextRecord2 record = (TextRecord2)records[i];
			if (record.IsActive)
			{
				continue;
			}
			string fileName3 = global::System.IO.Path.GetFileName(record.Path);
			string text2 = ValueConverter.aksu(record.Path);
			if (fileName != fileName3 || text != text2)
			{
				continue;
			}
			record.Path = ValueConverter.akpp(record.Path, fileName2);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Keeps each existing relation's old id in zjv and gives it a new id after every relation
	/// added so far, with the same type and target. Unless adap().xkd() is true, two types are
	/// skipped and keep their ids.
	/// </summary>
	private void RenumberRelations()
	{
		if (workbook.adaa == null)
		{
			return;
		}
		ArrayList items = workbook.adaa.gln.nlw;
		for (int i = 0; i < items.Count; i++)
		{
			RelationInfo item = (RelationInfo)items[i];
			if (!workbook.adap().xkd())
			{
				string type = item.zjx;
				if (type != null && (type == "rId3" || type == "rId4"))
				{
					continue;
				}
			}
			item.zjv = item.zjw;
			item.zjw = AddRelation(item.zjx, item.zjy);
		}
	}

	/// <summary>
	/// Items with anrd() set get generated names keyed by their 1-based position. Example: items 1
	/// and 3 qualify and 1 is already used, so key 1 gets index 2 and key 3 gets index 3. Range
	/// keys whose mge() is true are then added mapped to themselves unless already present.
	/// </summary>
	private void BuildKeyMap()
	{
		keyMap.Clear();
		SheetCollection collection = new SheetCollection();
		collection.edf(workbook.aday());
		int count = collection.Count;
		keyMap = new Hashtable();
		for (int i = 0; i < count; i++)
		{
			ValueKey key = collection.edf(i);
			if (key.anrd() == null)
			{
				continue;
			}
			int index = NextUniqueIndex();
			string name = ValueConverter.akpo("_media_", index, key.anre());
			keyMap.Add(i + 1, name);
		}
		for (int j = 0; j < workbook.aday().Count; j++)
		{
			Worksheet2 sheet = workbook.aday().rgd(j);
			RangeCollection ranges = sheet.jwa();
			for (int k = 0; k < ranges.Count; k++)
			{
				RangeRef range = ranges.atzt(k);
				if (!range.mge() || keyMap.ContainsKey(range.mgo()))
				{
					continue;
				}
				keyMap.Add(range.mgo(), range.mgo());
			}
		}
	}

	/// <summary>
	/// Shares the uniqueIndex counter with BuildKeyMap, so names from the two maps never share an
	/// index.
	/// </summary>
	private void BuildSheetMap()
	{
		sheetMap = null;
		SheetCollection collection = new SheetCollection();
		collection.edg(workbook.aday());
		int count = collection.Count;
		if (count == 0)
		{
			return;
		}
		sheetMap = new Hashtable(count);
		for (int i = 0; i < count; i++)
		{
			ValueKey key = collection.edf(i);
			if (key.anrd() == null)
			{
				continue;
			}
			int index = NextUniqueIndex();
			string name = ValueConverter.akpo("_media_", index, key.anre());
			sheetMap.Add(i + 1, name);
		}
	}

	internal bool HasSheetData()
	{
		return workbook.aday().rhx().kni() > 0;
	}

	/// <summary>
	/// Compares zjx with ordinal Equals; a null or empty list gives false.
	/// </summary>
	internal bool ContainsRelation(ArrayList list, string type)
	{
		if (list == null)
		{
			return false;
		}
		if (list.Count == 0)
		{
			return false;
		}
		IEnumerator enumerator = list.GetEnumerator();
		while (enumerator.MoveNext())
		{
			RelationInfo relation = (RelationInfo)enumerator.Current;
			if (relation.zjx.Equals(type))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// The id comes from the list size before adding. Example: with two relations already present,
	/// this returns "rId3".
	/// </summary>
	private string AddRelation(string type, string target)
	{
		string text = "rId" + (relations.Count + 1);
		RelationInfo item = new RelationInfo(text, type, target, null);
		relations.Add(item);
		return text;
	}

	private global::System.Xml.XmlTextReader CreateReader(CacheFactory factory, string name)
	{
		return ReaderHelper.lgo(factory, name);
	}

	/// <summary>
	/// False with fewer than two items; otherwise true at the first item of the three sheet kinds
	/// whose alqh() is not blank.
	/// </summary>
	internal bool HasNonEmptyEntries()
	{
		CellList items = workbook.aday().rge();
		if (items == null || items.Count <= 1)
		{
			return false;
		}
		for (int i = 0; i < items.Count; i++)
		{
			RangeInfo2 item = items.ahim(i);
			string text = item.alqh();
			if (text == null || text.Trim().Length == 0)
			{
				continue;
			}
			if (item.alpx() == RowKind.DialogSheet)
			{
				return true;
			}
			if (item.alpx() == RowKind.Worksheet)
			{
				return true;
			}
			if (item.alpx() == RowKind.MacroSheet)
			{
				return true;
			}
		}
		return false;
	}
}

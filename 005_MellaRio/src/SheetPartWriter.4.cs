/*
 * Builds, for one sheet, the list of package relationships that its part will need, before
 * anything is written. The constructor runs a fixed chain of collectors, and each one records the
 * ids it gets in shared fields such as Relationships, NameMap, Targets, Parts and Mappings. Ids
 * come from NextFreeId, which skips numbers already claimed by preserved entries, so
 * CopyPreservedRelations has to run before every other collector. Several collectors also draw
 * counters from the PackageWriter and push content-type entries onto Package.Relations.
 * WriteRelations later merges name lists into the workbook context and rewrites preserved markup
 * so its relationship ids match the new ones.
 */
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetPartWriter
{
	internal SheetContext3 Workbook;

	internal Workbook2 Context;

	internal int Index;

	internal int Revision;

	internal PackageWriter Package;

	internal ArrayList Items;

	internal string PartPath;

	internal ArrayList Relationships;

	/// <summary>
	/// Last id number handed out by NextFreeId; it starts at 0, so the first generated number is 1
	/// unless 1 is already reserved.
	/// </summary>
	internal int NextId;

	/// <summary>
	/// Numbers parsed from preserved ids by AddEntry; NextFreeId never hands these out.
	/// </summary>
	private ArrayList usedIds;

	internal string Label;

	internal RecordWriter5 Header;

	internal PartRelations Registry;

	internal ArrayList Tables;

	internal string ImagePath;

	internal string ImageName;

	internal string Id;

	/// <summary>
	/// Maps preserved image keys to their new relation ids; RemapRelationIds looks here before
	/// falling back to FindTarget.
	/// </summary>
	internal Hashtable NameMap = new Hashtable();

	internal PartRelations Relations = new PartRelations();

	internal ArrayList Files = new ArrayList();

	/// <summary>
	/// Maps each generated image part name to the bytes that belong in it.
	/// </summary>
	internal Hashtable Targets = new Hashtable();

	internal ArrayList Parts = new ArrayList();

	/// <summary>
	/// Maps each record that has no data to the relation id created for it.
	/// </summary>
	internal Hashtable Mappings = new Hashtable();

	internal SheetPartWriter(PackageWriter package, SheetContext3 workbook, int index, int revision)
	{
		Package = package;
		Context = package.Workbook;
		Workbook = workbook;
		Index = index;
		Revision = revision;
		Relationships = new ArrayList();
		usedIds = new ArrayList();
		// Preserved ids must be reserved in usedIds before any id is generated, otherwise a new id
		// could take the same number as a preserved one.
		CopyPreservedRelations();
		CollectHyperlinks();
		AddItemsPart();
		CollectFiles();
		CollectTables();
		CreateRegistry();
		MapRecordNames();
		CreateHeaderWriter();
		CollectRelations();
		AddBackgroundImage();
		CollectImages();
		// Embedded parts are collected only when the sheet's part kind is Embedded.
		if (Workbook.GetPartKind() == PartKind.Embedded)
		{
			CollectEmbeddedParts();
		}
		CollectCharts();
	}

	internal void MapRecordNames()
	{
		int key = 18;
		RecordList records = Workbook.GetRecords();
		if (records == null || records.Count == 0)
		{
			return;
		}
		// Only records with null or empty Data get an entry, and each one takes one
		// Package.NextChartId value; records that carry data are skipped.
		for (int i = 0; i < records.Count; i++)
		{
			RecordItem record = records.GetAt(i);
			if (record.Data == null || record.Data.Length <= 0)
			{
				string target = string.Concat(RecordTableEnumerator.b("", key), Package.NextChartId(), Package.Separator);
				string relationId = AddNamedEntry(RecordTableEnumerator.b("", key), target);
				Mappings[record] = relationId;
			}
		}
	}

	internal void WriteRelations()
	{
		// Nothing is merged when the context has no name list to receive it.
		if (Context.Names == null)
		{
			return;
		}
		if (Workbook.GetNames() != null)
		{
			Context.Names.AddRange((ICollection)Workbook.GetNames().GetItems());
		}
		for (int i = 0; i < Workbook.GetContexts().Count; i++)
		{
			WorkbookContext2 context = Workbook.GetContexts().GetAt(i);
			if (context.GetNames() != null)
			{
				Context.Names.AddRange((ICollection)context.GetNames().GetItems());
			}
		}
		// Name lists from the sheet and from every context are merged even without preserved data;
		// preserved names and id remapping need Preserved.
		if (Workbook.Preserved == null)
		{
			return;
		}
		Context.Names.AddRange((ICollection)Workbook.Preserved.NameList);
		if (Workbook.Preserved.Markup != null)
		{
			RemapRelationIds();
		}
	}

	private void RemapRelationIds()
	{
		int key = 17;
		string markup = Workbook.Preserved.Markup;
		int length = markup.Length;
		StringBuilder builder = new StringBuilder(length);
		for (int i = 0; i < length; i++)
		{
			char current = markup[i];
			// Matches a space followed by r:id=; the id text starts at i + 7, skipping the opening
			// quote at i + 6, and runs up to the closing quote.
			if (current == ' ' && markup[i + 1] == 'r' && markup[i + 2] == ':' && markup[i + 3] == 'i' && markup[i + 4] == 'd' && markup[i + 5] == '=')
			{
				StringBuilder oldId = new StringBuilder(3);
				int end = i + 7;
				while (end < length && markup[end] != '"')
				{
					oldId.Append(markup[end]);
					end++;
				}
				// Lookup order is NameMap (preserved images) first, then the preserved relation
				// list; if both miss, the old id is written back unchanged.
				string newId = (string)NameMap[oldId.ToString()];
				if (newId == null)
				{
					newId = FindTarget(oldId.ToString());
				}
				if (newId == null)
				{
					builder.Append(RecordTableEnumerator.b("", key)).Append(oldId.ToString()).Append(RecordTableEnumerator.b("", key));
				}
				else
				{
					builder.Append(RecordTableEnumerator.b("", key)).Append(newId).Append(RecordTableEnumerator.b("", key));
				}
				// Setting i to the closing quote lets the loop's i++ step past it, so the removed
				// text from the space to the quote is replaced only by the wrapped id.
				i = end;
			}
			else
			{
				builder.Append(current);
			}
		}
		Workbook.Preserved.Markup = builder.ToString();
	}

	/// <summary>
	/// SourceId was set in CopyPreservedRelations to the entry's id at that time; returns the
	/// current Id of the first match, or null.
	/// </summary>
	private string FindTarget(string sourceId)
	{
		ArrayList entries = Workbook.Preserved.Relations;
		for (int i = 0; i < entries.Count; i++)
		{
			PartEntry entry = (PartEntry)entries[i];
			if (entry.SourceId == sourceId)
			{
				return entry.Id;
			}
		}
		return null;
	}

	private void CollectEmbeddedParts()
	{
		int key = 10;
		if (Workbook.GetEmbeddedList() == null)
		{
			return;
		}
		int count = Workbook.GetEmbeddedList().Count;
		for (int i = 0; i < count; i++)
		{
			SheetItem2 item = Workbook.GetEmbeddedItems().GetAt(i);
			BinaryPart part = new BinaryPart();
			part.Key = item.GetId();
			part.Path = string.Concat(RecordTableEnumerator.b("", key), Package.NextTableId(), RecordTableEnumerator.b("", key));
			part.RelationId = AddNamedEntry(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key) + part.Path);
			// The item's text is stored as UTF-16 bytes; every item also takes one table id from
			// the package and adds one content-type entry.
			part.Data = Encoding.Unicode.GetBytes(item.GetContent());
			Parts.Add(part);
			RelationEntry entry = new RelationEntry();
			entry.ContentType = RecordTableEnumerator.b("", key);
			entry.PartName = RecordTableEnumerator.b("", key) + part.Path;
			Package.Relations.Add(entry);
		}
	}

	private void AddBackgroundImage()
	{
		int key = 5;
		object background = Workbook.GetBackground();
		// Only a byte array is treated as an image; an ArrayList background is left alone.
		if (background == null || background is ArrayList)
		{
			return;
		}
		Image image = Image.FromStream(new MemoryStream((byte[])background));
		int imageId = Package.AllocateUniqueId();
		// BMP images get a path built straight from the allocated id; other formats are named
		// through GetImageName using the detected format.
		if (image.RawFormat.Equals(ImageFormat.Bmp))
		{
			ImagePath = string.Concat(RecordTableEnumerator.b("", key), imageId, RecordTableEnumerator.b("", key));
		}
		else
		{
			ImagePath = ValueConverter2.GetImageName(RecordTableEnumerator.b("", key), imageId, image.RawFormat);
		}
		ImageName = AddNamedEntry(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key) + ImagePath);
	}

	private void CollectImages()
	{
		int key = 8;
		// Image collection is skipped entirely when the package separator equals this key's
		// string.
		if (Package.Separator == RecordTableEnumerator.b("", key))
		{
			return;
		}
		byte[] data = Workbook.GetDrawing().GetBackgroundData();
		bool hasImages = false;
		if (data != null && data.Length > 0)
		{
			string prefix = RecordTableEnumerator.b("", key);
			// StyleCount is read and then advanced, so images in one package are numbered in the
			// order they are collected.
			string name = string.Concat(prefix, Package.StyleCount++, RecordTableEnumerator.b("", key));
			string relationId = AddNamedEntry(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key) + name);
			Id = relationId;
			hasImages = true;
			Targets.Add(RecordTableEnumerator.b("", key) + name, data);
			// With a default style, every image gets its own per-part entry; otherwise one shared
			// extension-based entry is added after the loops.
			if (Package.HasDefaultStyle)
			{
				RelationEntry entry = new RelationEntry();
				entry.PartName = RecordTableEnumerator.b("", key) + name;
				entry.ContentType = RecordTableEnumerator.b("", key);
				entry.IsDefault = false;
				Package.Relations.Add(entry);
			}
		}
		if (Workbook.Preserved != null && Workbook.Preserved.Images != null && Workbook.Preserved.Images.Count > 0)
		{
			// Each preserved image gets a fresh name and relation id, and its original key is
			// recorded in NameMap so RemapRelationIds can rewrite references to it.
			foreach (string imageKey in Workbook.Preserved.Images.Keys)
			{
				string prefix = RecordTableEnumerator.b("", key);
				string name = string.Concat(prefix, Package.StyleCount++, RecordTableEnumerator.b("", key));
				string relationId = AddNamedEntry(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key) + name);
				NameMap.Add(imageKey, relationId);
				Targets.Add(RecordTableEnumerator.b("", key) + name, Workbook.Preserved.Images[imageKey]);
				if (Package.HasDefaultStyle)
				{
					RelationEntry entry = new RelationEntry();
					entry.PartName = RecordTableEnumerator.b("", key) + name;
					entry.ContentType = RecordTableEnumerator.b("", key);
					entry.IsDefault = false;
					Package.Relations.Add(entry);
				}
			}
			hasImages = true;
		}
		// The shared entry is needed only when images exist and no per-part entries were written.
		if (!hasImages || Package.HasDefaultStyle)
		{
			return;
		}
		// An equivalent default entry already in the package stops a duplicate from being added.
		for (int i = 0; i < Package.Relations.Count; i++)
		{
			RelationEntry existing = (RelationEntry)Package.Relations[i];
			if (existing.IsDefault && existing.ContentType == RecordTableEnumerator.b("", key) && existing.Extension != null && existing.Extension.ToLower() == RecordTableEnumerator.b("", key))
			{
				return;
			}
		}
		RelationEntry defaultEntry = new RelationEntry();
		defaultEntry.Extension = RecordTableEnumerator.b("", key);
		defaultEntry.ContentType = RecordTableEnumerator.b("", key);
		defaultEntry.IsDefault = true;
		Package.Relations.Add(defaultEntry);
	}

	private void AddItemsPart()
	{
		int key = 6;
		// No items part or relationship is made for a sheet without items; the returned id is not
		// kept.
		if (!HasItems())
		{
			return;
		}
		PartPath = RecordTableEnumerator.b("", key) + ValueConverter2.ToIndexText(Index) + Package.Separator;
		AddNamedEntry(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key) + PartPath);
	}

	private void CollectTables()
	{
		// Tables stays null when no cell has text, which matches HasTables returning false.
		for (int i = 0; i < Workbook.GetCells().Count; i++)
		{
			CellEntry5 cell = Workbook.GetCells().GetAt(i);
			if (cell.GetText() == null)
			{
				continue;
			}
			if (Tables == null)
			{
				Tables = new ArrayList();
			}
			SourceInfo info = new SourceInfo();
			info.Header = cell;
			// A link index of 0 means no lookup; a missing key in BookmarkMap leaves Kind null.
			if (cell.GetLinkIndex() != 0)
			{
				info.Kind = (string)Package.BookmarkMap[cell.GetLinkIndex()];
			}
			Tables.Add(info);
		}
	}

	private void CollectFiles()
	{
		int key = 18;
		int count = Workbook.GetFiles().Count;
		for (int i = 0; i < count; i++)
		{
			FileSource source = Workbook.GetFiles().GetAt(i);
			FileLink link = new FileLink();
			link.Options = source;
			// Linked sources get no relationship. External ones use only the file name, and
			// embedded or pathless ones get a name built from the code name and the loop index.
			// Every source still adds one FileLink.
			if (!source.IsLinked())
			{
				if (source.IsExternal())
				{
					link.Header = Path.GetFileName(source.GetPath());
					link.Footer = AddNamedEntry(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key) + link.Header);
				}
				else
				{
					if (source.IsEmbedded() || source.GetPath() == null || source.GetPath() == "")
					{
						link.Header = string.Concat(RecordTableEnumerator.b("", key), Workbook.GetCodeName(), RecordTableEnumerator.b("", key), i, RecordTableEnumerator.b("", key));
					}
					else
					{
						link.Header = source.GetPath();
					}
					link.Footer = AddNamedEntry(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key) + link.Header);
				}
			}
			// A bookmark index of -1 means none.
			if (source.GetBookmarkIndex() != -1)
			{
				link.Suffix = (string)Package.BookmarkMap[source.GetBookmarkIndex()];
			}
			Files.Add(link);
		}
	}

	private void CreateRegistry()
	{
		Registry = new PartRelations(this);
	}

	internal bool HasFiles()
	{
		return Workbook.GetFiles().Count > 0;
	}

	internal bool HasTables()
	{
		for (int i = 0; i < Workbook.GetCells().Count; i++)
		{
			if (Workbook.GetCells().GetAt(i).GetText() != null)
			{
				return true;
			}
		}
		return false;
	}

	private void CollectCharts()
	{
		int key = 1;
		if (Workbook.Charts == null || Workbook.Charts.Count == 0)
		{
			return;
		}
		for (int i = 0; i < Workbook.Charts.Count; i++)
		{
			ChartShape chart = Workbook.Charts.GetAt(i);
			// Every chart must already be present in Package.ShapeIndex; a missing one unboxes
			// null and throws.
			int chartIndex = (int)Package.ShapeIndex[chart];
			string target = string.Concat(RecordTableEnumerator.b("", key), chartIndex, RecordTableEnumerator.b("", key));
			AddNamedEntry(RecordTableEnumerator.b("", key), target);
		}
	}

	private void CopyPreservedRelations()
	{
		int key = 15;
		if (Workbook.Preserved == null)
		{
			return;
		}
		ArrayList list = Workbook.Preserved.Relations;
		for (int i = 0; i < list.Count; i++)
		{
			PartEntry entry = (PartEntry)list[i];
			// Preserved relations keep their own ids through AddEntry, which also reserves their
			// numbers; merges get newly generated ids.
			entry.SourceId = entry.Id;
			AddEntry(entry.Id, entry.Type, entry.Target);
		}
		list = Workbook.Preserved.Merges;
		for (int i = 0; i < list.Count; i++)
		{
			MergeRecord record = (MergeRecord)list[i];
			record.RelationId = AddNamedEntry(RecordTableEnumerator.b("", key), record.Target);
		}
	}

	private void CreateHeaderWriter()
	{
		int key = 3;
		Header = new RecordWriter5(this);
		// A relationship is added only when the header writer produced body markup, and its id is
		// stored in HeadMarkup.
		if (Header.BodyMarkup == null)
		{
			return;
		}
		Header.HeadMarkup = AddNamedEntry(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key) + Header.BodyMarkup);
	}

	private void CollectRelations()
	{
		int key = 12;
		// Without defined names, Relations stays the instance created by its field initializer.
		if (Package.DefinedNameMap == null || Package.DefinedNameMap.Count == 0)
		{
			return;
		}
		Relations = new PartRelations();
		ShapeCollection shapes = Workbook.GetDrawing().GetShapes();
		if (shapes == null || shapes.Count == 0)
		{
			return;
		}
		foreach (object item in shapes)
		{
			DrawingShape shape = (DrawingShape)item;
			CellEntry5 entry = (CellEntry5)item;
			if (!Package.DefinedNameMap.ContainsKey(entry.GetLinkIndex()))
			{
				continue;
			}
			// Each link index gets at most one relationship, tracked in IdMap.
			if (Relations.IdMap.ContainsKey(entry.GetLinkIndex()))
			{
				continue;
			}
			string target = RecordTableEnumerator.b("", key) + (string)Package.DefinedNameMap[entry.GetLinkIndex()];
			string relationId = Relations.AddEntry(RecordTableEnumerator.b("", key), target);
			Relations.IdMap.Add(entry.GetLinkIndex(), relationId);
		}
		// If no shape matched, a fresh empty PartRelations replaces the one that was built;
		// otherwise the part takes the next relation id from the package and the sheet links to
		// it.
		if (Relations.Entries.Count == 0)
		{
			Relations = new PartRelations();
			return;
		}
		Relations.PartPath = RecordTableEnumerator.b("", key) + ValueConverter2.ToIndexText(Package.NextRelationId()) + RecordTableEnumerator.b("", key);
		string partName = RecordTableEnumerator.b("", key) + Relations.PartPath;
		Relations.RelationId = AddNamedEntry(RecordTableEnumerator.b("", key), partName);
	}

	internal bool HasItems()
	{
		if (Workbook.GetItems() != null)
		{
			return Workbook.GetItems().Count > 0;
		}
		return false;
	}

	internal bool HasPending()
	{
		// Registry is set in the constructor, so this is only valid after CreateRegistry has run.
		return Registry.Pending.Count > 0;
	}

	internal bool HasSharedStrings()
	{
		if (Workbook.Preserved != null)
		{
			return Workbook.Preserved.SharedStrings != null;
		}
		return false;
	}

	private void CollectHyperlinks()
	{
		int key = 7;
		if (Workbook.GetHyperlinks() == null || Workbook.GetHyperlinks().Count < 1)
		{
			return;
		}
		int count = Workbook.GetHyperlinks().Count;
		Items = new ArrayList(count);
		for (int i = 0; i < count; i++)
		{
			CellFormatting link = Workbook.GetHyperlinks().GetAt(i);
			CellEntry entry = new CellEntry();
			entry.Formatting = link;
			entry.LinkType = link.GetLinkType(Context.GetOptions());
			// Only link types 0 and 1 get an external relationship; other links are still added to
			// Items, with no RelationId.
			if (entry.LinkType == 0 || entry.LinkType == 1)
			{
				string address = link.GetAddress().Replace(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
				if (entry.LinkType == 1 && address.IndexOf(RecordTableEnumerator.b("", key)) != -1)
				{
					address = RecordTableEnumerator.b("", key) + address;
				}
				entry.RelationId = AddExternalEntry(RecordTableEnumerator.b("", key), address, RecordTableEnumerator.b("", key));
			}
			Items.Add(entry);
		}
	}

	internal void AddEntry(string id, string type, string target)
	{
		// The first three characters are dropped and the rest is parsed as a number; for example
		// an id ending in 7 reserves 7. A non-numeric remainder makes int.Parse throw.
		int number = int.Parse(id.Substring(3, id.Length - 3));
		usedIds.Add(number);
		PartEntry entry = new PartEntry(id, type, target, null);
		Relationships.Add(entry);
	}

	/// <summary>
	/// Adds a relationship with a generated id and returns the id; CreateEntry returns the entry
	/// itself, and AddExternalEntry also carries a target mode.
	/// </summary>
	internal string AddNamedEntry(string type, string target)
	{
		int key = 1;
		string id = string.Concat(RecordTableEnumerator.b("", key), NextFreeId());
		PartEntry entry = new PartEntry(id, type, target, null);
		Relationships.Add(entry);
		return id;
	}

	internal PartEntry CreateEntry(string type, string target)
	{
		int key = 11;
		string id = string.Concat(RecordTableEnumerator.b("", key), NextFreeId());
		PartEntry entry = new PartEntry(id, type, target, null);
		Relationships.Add(entry);
		return entry;
	}

	private string AddExternalEntry(string type, string target, string targetMode)
	{
		int key = 0;
		string id = string.Concat(RecordTableEnumerator.b("", key), NextFreeId());
		PartEntry entry = new PartEntry(id, type, target, targetMode);
		Relationships.Add(entry);
		return id;
	}

	private int NextFreeId()
	{
		// Example: with usedIds holding 1 and 2 and NextId at 0, the loop tries 1 and then 2,
		// returns 3, and leaves NextId at 3, so the next call returns 4.
		int id = ++NextId;
		while (usedIds.Contains(id))
		{
			id = ++NextId;
		}
		return id;
	}
}

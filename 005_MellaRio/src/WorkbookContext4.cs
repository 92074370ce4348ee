/*
 * Builds the package relationship list for one sheet during export and gathers the parts that hang
 * off it, such as images, attachments, embedded binaries, custom parts, chart links and format
 * parts. The constructor runs the setup steps in a fixed order. Imported relationships are copied
 * first so their numeric ids are reserved before any new "rId" is generated. Later steps allocate
 * ids through NextId and draw shared part and media counters from ExportContext2.
 * WriteSheetEntries is called afterwards to push records into the package holder, and it rewrites
 * r:id attributes in imported sheet XML using the key-to-id map built by InitializeEmbeddedParts.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;

internal class WorkbookContext4
{
	#region fields

	internal WorkbookContext Workbook;
	internal EvaluationContext Package;
	internal int StartRow;
	internal int StartColumn;
	internal ExportContext2 Export;
	internal ArrayList Columns;
	internal string SheetName;
	internal ArrayList Relationships;
	internal int IdCounter;
	/// <summary>
	/// Holds the numbers parsed from imported ids (the part after "rId"), so that NextId never
	/// hands them out again.
	/// </summary>
	private ArrayList usedIds;
	internal string PendingTag;
	internal RecordTextBuilder Theme;
	internal WorkbookWriter NameTable;
	internal ArrayList Hyperlinks;
	internal string ImageName;
	internal string ImageRelId;
	internal string BackgroundRelId;
	/// <summary>
	/// Maps each imported embedded-part key to the new relationship id it was given;
	/// RemapRelationshipIds reads it first.
	/// </summary>
	internal Hashtable StringLookup = new Hashtable();
	internal WorkbookWriter LinkTable = new WorkbookWriter();
	internal ArrayList Attachments = new ArrayList();
	internal Hashtable PartContents = new Hashtable();
	internal ArrayList Images = new ArrayList();
	/// <summary>
	/// Keyed by the cell object itself, and only for cells that had no LinkId when the context was
	/// built.
	/// </summary>
	internal Hashtable FormulaRelIds = new Hashtable();

	#endregion

	#region constructor

	internal WorkbookContext4(ExportContext2 export, WorkbookContext workbook, int startRow, int startColumn)
	{
		Export = export;
		Package = export.Package;
		Workbook = workbook;
		StartRow = startRow;
		StartColumn = startColumn;
		Relationships = new ArrayList();
		usedIds = new ArrayList();
		// Must run before any AddRelationship call; otherwise generated ids could collide with
		// imported ones.
		CopyExistingRelationships();
		InitializeColumns();
		InitializeNamedRangePart();
		InitializeAttachments();
		CollectHyperlinks();
		InitializeNameTable();
		MapCellFormulas();
		InitializeTheme();
		InitializeLinkTable();
		InitializeImage();
		InitializeEmbeddedParts();
		if (Workbook.GetSheetKind() == SheetKind.Worksheet)
		{
			// Custom parts are collected only for worksheets; other sheet kinds skip this step.
			CollectExportEntries();
		}
		RegisterFormatRelationships();
	}

	#endregion

	#region methods

	internal void MapCellFormulas()
	{
		CellSpanList spans = Workbook.GetCellSpans();
		if (spans == null)
		{
			return;
		}
		if (spans.Count == 0)
		{
			return;
		}
		for (int i = 0; i < spans.Count; i++)
		{
			CellIterator cell = spans.GetItem(i);
			if (cell.LinkId == null || cell.LinkId.Length == 0)
			{
				// Each cell without a LinkId takes a fresh drawing index from the shared export
				// context, so indexes keep rising across sheets.
				string target = string.Concat("", Export.NextDrawingIndex(), Export.PartExtension);
				string id = AddRelationship("", target);
				FormulaRelIds[cell] = id;
			}
		}
	}

	internal void WriteSheetEntries()
	{
		if (Package.documentHolder == null)
		{
			return;
		}
		// Records go in this order: workbook main records, then each worksheet's records, then the
		// imported package entries.
		if (Workbook.GetMainRecords() != null)
		{
			Package.documentHolder.AddRange(Workbook.GetMainRecords().GetEntries());
		}
		for (int i = 0; i < Workbook.GetWorksheets().Count; i++)
		{
			WorkbookContext2 sheet = Workbook.GetWorksheets().GetItem(i);
			if (sheet.GetRecords() != null)
			{
				Package.documentHolder.AddRange(sheet.GetRecords().GetEntries());
			}
		}
		if (Workbook.ImportedPackage != null)
		{
			Package.documentHolder.AddRange(Workbook.ImportedPackage.Entries);
			// The r:id remapping depends on StringLookup, which the constructor has already
			// filled.
			if (Workbook.ImportedPackage.SheetXml != null)
			{
				RemapRelationshipIds();
			}
		}
	}

	/// <summary>
	/// Scans the imported sheet XML one character at a time and replaces each id that follows "
	/// r:id=" with its mapped id. StringLookup is tried first, then the imported relationship list.
	/// If neither has a match, the old id is written back unchanged.
	/// </summary>
	private void RemapRelationshipIds()
	{
		string xml = Workbook.ImportedPackage.SheetXml;
		int length = xml.Length;
		StringBuilder result = new StringBuilder(length);
		int position = 0;
		while (position < length)
		{
			char current = xml[position];
			if (current == ' ' && xml[position + 1] == 'r' && xml[position + 2] == ':' && xml[position + 3] == 'i' && xml[position + 4] == 'd' && xml[position + 5] == '=')
			{
				StringBuilder oldId = new StringBuilder(3);
				// Skips the seven characters of ` r:id="`, so index starts on the first character
				// of the id value.
				int index = position + 7;
				while (index < length && xml[index] != '"')
				{
					oldId.Append(xml[index]);
					index++;
				}
				string newId = (string)StringLookup[oldId.ToString()];
				if (newId == null)
				{
					newId = FindMappedId(oldId.ToString());
				}
				if (newId == null)
				{
					result.Append("").Append(oldId.ToString()).Append("");
				}
				else
				{
					result.Append("").Append(newId).Append("");
				}
				// Leaves position on the closing quote, which the else branch then copies through
				// on the next pass.
				position = index;
			}
			else
			{
				result.Append(current);
				position++;
			}
		}
		Workbook.ImportedPackage.SheetXml = result.ToString();
	}

	/// <summary>
	/// Linear search; returns null when no imported relationship has that OriginalId.
	/// </summary>
	private string FindMappedId(string oldId)
	{
		ArrayList relations = Workbook.ImportedPackage.Relationships;
		for (int i = 0; i < relations.Count; i++)
		{
			CellInfo3 info = (CellInfo3)relations[i];
			if (info.OriginalId == oldId)
			{
				return info.Id;
			}
		}
		return null;
	}

	private void CollectExportEntries()
	{
		if (Workbook.GetCustomParts() == null)
		{
			return;
		}
		int count = Workbook.GetCustomParts().Count;
		for (int i = 0; i < count; i++)
		{
			CellRange7 range = Workbook.GetCustomPartList().GetItem(i);
			ExportEntry entry = new ExportEntry();
			entry.key = range.GetKey();
			entry.suffix = string.Concat("", Export.NextObjectIndex(), "");
			entry.prefix = AddRelationship("", "" + entry.suffix);
			// The content is stored as UTF-16 little-endian bytes.
			entry.payload = Encoding.Unicode.GetBytes(range.GetContent());
			Images.Add(entry);
			NamedItem2 contentType = new NamedItem2();
			contentType.ContentType = "";
			contentType.PartName = "" + entry.suffix;
			Export.ContentTypes.Add(contentType);
		}
	}

	private void InitializeImage()
	{
		object data = Workbook.GetBackgroundData();
		if (data == null)
		{
			return;
		}
		// Background data held as a list is not treated as an image and gets no relationship.
		if (data is ArrayList)
		{
			return;
		}
		Image image = Image.FromStream(new MemoryStream((byte[])data));
		int index = Export.NextImageIndex();
		// Bitmaps get a name built inline; other formats get their file name from ValueFormatter
		// based on the detected RawFormat.
		if (image.RawFormat.Equals(ImageFormat.Bmp))
		{
			ImageName = string.Concat("", index, "");
		}
		else
		{
			ImageName = ValueFormatter.GetImageFileName("", index, image.RawFormat);
		}
		ImageRelId = AddRelationship("", "" + ImageName);
	}

	private void InitializeEmbeddedParts()
	{
		if (Export.PartExtension == "")
		{
			return;
		}
		byte[] background = Workbook.GetDrawingLayer().GetBackgroundImage();
		bool hasParts = false;
		if (background != null && background.Length > 0)
		{
			// The media counter lives on the shared export context and is post-incremented, so
			// numbering continues across sheets.
			string fileName = string.Concat("", Export.MediaCounter++, "");
			BackgroundRelId = AddRelationship("", "" + fileName);
			hasParts = true;
			PartContents.Add("" + fileName, background);
			if (Export.IncludeBinaryParts)
			{
				NamedItem2 contentType = new NamedItem2();
				contentType.PartName = "" + fileName;
				contentType.ContentType = "";
				contentType.IsDefault = false;
				Export.ContentTypes.Add(contentType);
			}
		}
		if (Workbook.ImportedPackage != null && Workbook.ImportedPackage.EmbeddedParts != null && Workbook.ImportedPackage.EmbeddedParts.Count > 0)
		{
			foreach (string key in Workbook.ImportedPackage.EmbeddedParts.Keys)
			{
				string fileName = string.Concat("", Export.MediaCounter++, "");
				string id = AddRelationship("", "" + fileName);
				StringLookup.Add(key, id);
				PartContents.Add("" + fileName, Workbook.ImportedPackage.EmbeddedParts[key]);
				if (Export.IncludeBinaryParts)
				{
					NamedItem2 contentType = new NamedItem2();
					contentType.PartName = "" + fileName;
					contentType.ContentType = "";
					contentType.IsDefault = false;
					Export.ContentTypes.Add(contentType);
				}
			}
			hasParts = true;
		}
		// When IncludeBinaryParts is set, every part already got its own override above. Otherwise
		// a single default entry is added, but only if an equal default is not already in the
		// list.
		if (!hasParts || Export.IncludeBinaryParts)
		{
			return;
		}
		for (int i = 0; i < Export.ContentTypes.Count; i++)
		{
			NamedItem2 existing = (NamedItem2)Export.ContentTypes[i];
			if (existing.IsDefault && existing.ContentType == "" && existing.Extension != null && existing.Extension.ToLower() == "")
			{
				return;
			}
		}
		NamedItem2 defaultType = new NamedItem2();
		defaultType.Extension = "";
		defaultType.ContentType = "";
		defaultType.IsDefault = true;
		Export.ContentTypes.Add(defaultType);
	}

	private void InitializeNamedRangePart()
	{
		if (!HasNamedRanges())
		{
			return;
		}
		// The part name comes from StartRow, not from a counter.
		SheetName = "" + ValueFormatter.FormatPartNumber(StartRow) + Export.PartExtension;
		AddRelationship("", "" + SheetName);
	}

	private void CollectHyperlinks()
	{
		for (int i = 0; i < Workbook.GetPictures().Count; i++)
		{
			PictureShape shape = Workbook.GetPictures().GetPicture(i);
			if (shape.GetPageName() == null)
			{
				continue;
			}
			// Hyperlinks stays null unless at least one picture has a page name; HasFormulaLinks
			// uses the same test.
			if (Hyperlinks == null)
			{
				Hyperlinks = new ArrayList();
			}
			ColumnItem item = new ColumnItem();
			item.Shape = shape;
			// An ItemIndex of 0 means no name lookup is done.
			if (shape.ItemIndex() != 0)
			{
				item.Name = (string)Export.PictureNames[shape.ItemIndex()];
			}
			Hyperlinks.Add(item);
		}
	}

	private void InitializeAttachments()
	{
		int count = Workbook.GetAttachments().Count;
		for (int i = 0; i < count; i++)
		{
			BinaryImageHolder holder = Workbook.GetAttachments().GetItem(i);
			AttachmentPart part = new AttachmentPart();
			part.Holder = holder;
			// Hidden attachments are still added to Attachments, but they get no file name and no
			// relationship.
			if (!holder.GetIsHidden())
			{
				if (holder.IsSupportedExtension())
				{
					part.FileName = Path.GetFileName(holder.GetFileName());
					part.RelationshipId = AddRelationship("", "" + part.FileName);
				}
				else
				{
					// Embedded or unnamed files get a generated name from the attachment prefix
					// and the loop index. For example, the third attachment uses i = 2.
					if (holder.GetIsEmbedded() || holder.GetFileName() == null || holder.GetFileName() == "")
					{
						part.FileName = string.Concat(new object[] { "", Workbook.GetAttachmentPrefix(), "", i, "" });
					}
					else
					{
						part.FileName = holder.GetFileName();
					}
					part.RelationshipId = AddRelationship("", "" + part.FileName);
				}
			}
			if (holder.GetRecordIndex() != -1)
			{
				part.Name = (string)Export.PictureNames[holder.GetRecordIndex()];
			}
			Attachments.Add(part);
		}
	}

	private void InitializeNameTable()
	{
		NameTable = new WorkbookWriter(this);
	}

	internal bool HasRecords()
	{
		int count = Workbook.GetAttachments().Count;
		if (count > 0)
		{
			return true;
		}
		return false;
	}

	internal bool HasFormulaLinks()
	{
		// Returns true as soon as any picture has a non-null page name.
		for (int i = 0; i < Workbook.GetPictures().Count; i++)
		{
			if (Workbook.GetPictures().GetPicture(i).GetPageName() != null)
			{
				return true;
			}
		}
		return false;
	}

	private void RegisterFormatRelationships()
	{
		if (Workbook.Formats == null)
		{
			return;
		}
		if (Workbook.Formats.Count == 0)
		{
			return;
		}
		for (int i = 0; i < Workbook.Formats.Count; i++)
		{
			FormatOptions options = Workbook.Formats.GetItem(i);
			// Expects every format to have an entry in Export.FormatIndexes; a missing key unboxes
			// null and throws.
			int index = (int)Export.FormatIndexes[options];
			string target = string.Concat("", index, "");
			AddRelationship("", target);
		}
	}

	private void CopyExistingRelationships()
	{
		if (Workbook.ImportedPackage == null)
		{
			return;
		}
		ArrayList relations = Workbook.ImportedPackage.Relationships;
		for (int i = 0; i < relations.Count; i++)
		{
			CellInfo3 info = (CellInfo3)relations[i];
			// Records the id as loaded, so FindMappedId can later look it up by that value.
			info.OriginalId = info.Id;
			RegisterPart(info.Id, info.Type, info.Target);
		}
		ArrayList nodes = Workbook.ImportedPackage.Nodes;
		for (int i = 0; i < nodes.Count; i++)
		{
			NodeEntry2 node = (NodeEntry2)nodes[i];
			// Run after all imported relationships are copied, so each node resolves against the
			// complete list.
			node.NewId = FindMappedId(node.OldId);
		}
	}

	private void InitializeTheme()
	{
		Theme = new RecordTextBuilder(this);
		if (Theme.PartName != null)
		{
			Theme.RelationshipId = AddRelationship("", "" + Theme.PartName);
		}
	}

	private void InitializeLinkTable()
	{
		if (Export.ChartNames == null)
		{
			return;
		}
		if (Export.ChartNames.Count == 0)
		{
			return;
		}
		// The early returns below leave this fresh, empty writer in place.
		LinkTable = new WorkbookWriter();
		ShapeCollection shapes = Workbook.GetDrawingLayer().GetCharts();
		if (shapes == null)
		{
			return;
		}
		if (shapes.Count == 0)
		{
			return;
		}
		foreach (PictureShape picture in shapes)
		{
			if (!Export.ChartNames.ContainsKey(picture.ItemIndex()))
			{
				continue;
			}
			// Skips pictures whose ItemIndex is already registered, so each chart is linked once.
			if (LinkTable.ResourceIds.ContainsKey(picture.ItemIndex()))
			{
				continue;
			}
			string target = "" + (string)Export.ChartNames[picture.ItemIndex()];
			string id = LinkTable.AddName("", target);
			LinkTable.ResourceIds.Add(picture.ItemIndex(), id);
		}
		// If no chart matched, the writer is reset and no relationship is added.
		if (LinkTable.DefinedNames.Count == 0)
		{
			LinkTable = new WorkbookWriter();
			return;
		}
		LinkTable.BaseName = "" + ValueFormatter.FormatPartNumber(Export.NextLinkIndex()) + "";
		string linkTarget = "" + LinkTable.BaseName;
		LinkTable.FullName = AddRelationship("", linkTarget);
	}

	internal bool HasNamedRanges()
	{
		if (Workbook.GetNamedRanges() != null)
		{
			return Workbook.GetNamedRanges().Count > 0;
		}
		return false;
	}

	internal bool HasSharedStrings()
	{
		if (NameTable.Drawings.Count > 0)
		{
			return true;
		}
		return false;
	}

	internal bool HasExternalLinks()
	{
		if (Workbook.ImportedPackage != null)
		{
			return Workbook.ImportedPackage.ExternalLinks != null;
		}
		return false;
	}

	private void InitializeColumns()
	{
		if (Workbook.GetLinks() == null)
		{
			return;
		}
		if (Workbook.GetLinks().Count < 1)
		{
			return;
		}
		int count = Workbook.GetLinks().Count;
		Columns = new ArrayList(count);
		for (int i = 0; i < count; i++)
		{
			CellBlock block = Workbook.GetLinks().GetItem(i);
			NameSource source = new NameSource();
			source.Block = block;
			// Only kinds 0 and 1 get a relationship, and those are added with a target mode. Other
			// kinds are kept in Columns without an id.
			source.Kind = block.GetKind(Package.Sheets());
			if (source.Kind == 0 || source.Kind == 1)
			{
				string target = block.GetTarget().Replace("", "");
				if (source.Kind == 1 && target.IndexOf("") != -1)
				{
					target = "" + target;
				}
				source.RelationshipId = AddRelationship("", target, "");
			}
			Columns.Add(source);
		}
	}

	internal void RegisterPart(string id, string type, string target)
	{
		// Parses the digits after the three-character "rId" prefix. For example, "rId12" reserves
		// 12; an id without that shape throws.
		int number = int.Parse(id.Substring(3, id.Length - 3));
		usedIds.Add(number);
		CellInfo3 info = new CellInfo3(id, type, target, null);
		Relationships.Add(info);
	}

	internal string AddRelationship(string type, string target)
	{
		string id = string.Concat("rId", NextId());
		CellInfo3 info = new CellInfo3(id, type, target, null);
		Relationships.Add(info);
		return id;
	}

	/// <summary>
	/// Same as AddRelationship, but returns the whole entry so the caller can adjust it after it is
	/// added.
	/// </summary>
	internal CellInfo3 AddPartRelationship(string type, string target)
	{
		string id = string.Concat("rId", NextId());
		CellInfo3 info = new CellInfo3(id, type, target, null);
		Relationships.Add(info);
		return info;
	}

	private string AddRelationship(string type, string target, string targetMode)
	{
		string id = string.Concat("rId", NextId());
		CellInfo3 info = new CellInfo3(id, type, target, targetMode);
		Relationships.Add(info);
		return id;
	}

	/// <summary>
	/// Increments IdCounter and skips any reserved number. For example, with 1, 2 and 4 reserved
	/// and the counter at 0, successive calls return 3 and then 5.
	/// </summary>
	private int NextId()
	{
		int id = ++IdCounter;
		while (usedIds.Contains(id))
		{
			id = ++IdCounter;
		}
		return id;
	}

	#endregion
}

/*
 * Gives package part names, relationship ids and content-type entries to a workbook's pieces
 * before they are saved. The constructor fixes the suffix and the mode, then calls Initialize.
 * Initialize fills the name tables, creates one NameTable2 per qualifying sheet, and appends
 * relationships through AddRelationship. It then fills Entries through either the binary or the
 * XML entry builder, chosen by IsEnabled. Several post-increment counters hand out ids, and
 * NextUniqueId skips ids reserved from existing file specs. Because steps read tables that earlier
 * steps filled, the order of calls in Initialize must be kept.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections;

/// <summary>
/// One instance is built per save. All of its state is filled during construction and is then read
/// by the rest of the save code.
/// </summary>
internal class PackagePartNamer
{
		/// <summary>
		/// Every build step reads its sheets through Workbook.omn(), so it must be set before
		/// Initialize runs.
		/// </summary>
		internal ash Workbook;
		
		internal WorkbookSerializer Serializer;
		
		/// <summary>
		/// Holds one NameTable2 per worksheet and per qualifying chartsheet, in sheet order. The
		/// entry builders and FinalizeParts walk it.
		/// </summary>
		internal ArrayList Parts;
		
		internal SharedStringTable3 Context;
		
		/// <summary>
		/// Holds PartEntry objects. Its length decides the next relId, so entries must only be
		/// appended.
		/// </summary>
		internal ArrayList Relationships;
		
		/// <summary>
		/// Maps a 1-based factory index to a generated name, and maps each qualifying layout name
		/// to itself.
		/// </summary>
		internal Hashtable PartNames;
		
		/// <summary>
		/// Stays null when the factory reports no items, so readers must check for null.
		/// </summary>
		internal Hashtable ImageNames;
		
		/// <summary>
		/// Maps each CacheField to its ExternalReference. It stays null when there are no fields.
		/// </summary>
		internal Hashtable DrawingRefs;
		
		/// <summary>
		/// Maps each cell key to a number that keeps counting across sheets.
		/// </summary>
		internal Hashtable PartIndices;
		
		/// <summary>
		/// Offsets the ids from NextPartId. It is also the upper bound of the numbered loop in both
		/// entry builders.
		/// </summary>
		internal int BaseIndex;
		
		internal bool WriteProperties;
		
		private int nextUniqueId;
		
		/// <summary>
		/// Holds ids parsed from existing file-spec names, so that NextUniqueId never hands them
		/// out again.
		/// </summary>
		private ArrayList reservedIds;
		
		internal spr᷇ Archive;
		
		internal ArrayList PendingNames;
		
		/// <summary>
		/// Mixes target entries (glv true), which are de-duplicated by extension, with source
		/// entries keyed by part name, which are not de-duplicated.
		/// </summary>
		internal ArrayList Entries;
		
		internal string Suffix;
		
		/// <summary>
		/// When true, the binary entry path runs and external link relations are assigned; when
		/// false, the XML path runs.
		/// </summary>
		internal bool IsEnabled;
		
		private int drawingCounter;
		
		private int chartCounter;
		
		private int shapeCounter;
		
		private int partCounter;
		
		private int imageCounter;
		
		internal int SheetCount;
		
		/// <summary>
		/// Only the second constructor sets this field; with the first, it keeps the enum's default
		/// value.
		/// </summary>
		private sprἉ saveFormat;
		
		internal Hashtable ShapeNames;
		
		internal int Revision;
		
		internal bool HasChartParts;
		
		/// <summary>
		/// The field defaults come first and are then overwritten by the arguments, because
		/// Initialize reads Suffix, IsEnabled and WriteProperties. For example, binary true gives
		/// Suffix ".bin" and IsEnabled true, while false gives ".xml" and the XML entry path.
		/// </summary>
		internal PackagePartNamer(ash workbook, spr᷇ archive, bool writeProperties, bool binary)
		{
			PartNames = new Hashtable();
			WriteProperties = true;
			nextUniqueId = 1;
			reservedIds = new ArrayList();
			PendingNames = new ArrayList();
			Entries = new ArrayList();
			Suffix = ".xml";
			IsEnabled = true;
			drawingCounter = 1;
			chartCounter = 1;
			shapeCounter = 1;
			partCounter = 1;
			imageCounter = 1;
			ShapeNames = new Hashtable();
			Revision = 1;
			Workbook = workbook;
			Archive = archive;
			WriteProperties = writeProperties;
			Suffix = ((!binary) ? ".xml" : ".bin");
			IsEnabled = binary;
			Initialize();
		}
		
		/// <summary>
		/// This constructor keeps Suffix ".bin" and IsEnabled true, so it always takes the binary
		/// entry path. The format passed in only changes which property entries BuildBinaryEntries
		/// adds.
		/// </summary>
		internal PackagePartNamer(ash workbook, spr᷇ archive, bool writeProperties, sprἉ format)
		{
			PartNames = new Hashtable();
			WriteProperties = true;
			nextUniqueId = 1;
			reservedIds = new ArrayList();
			PendingNames = new ArrayList();
			Entries = new ArrayList();
			Suffix = ".bin";
			IsEnabled = true;
			drawingCounter = 1;
			chartCounter = 1;
			shapeCounter = 1;
			partCounter = 1;
			imageCounter = 1;
			ShapeNames = new Hashtable();
			Revision = 1;
			Workbook = workbook;
			Archive = archive;
			WriteProperties = writeProperties;
			saveFormat = format;
			Initialize();
		}
		
		/// <summary>
		/// Numbers the cells of sheets whose kind is sprẟ.ᜁ and that have cells, without restarting
		/// per sheet. For example, if the first number is 3 and two sheets have 2 and 1 cells, they
		/// get 3, 4 and 5. A repeated key is overwritten, but the counter still advances.
		/// </summary>
		private void BuildPartIndices()
		{
			PartIndices = new Hashtable();
			int index = GetFirstSheetNumber();
			for (int sheetIndex = 0; sheetIndex < Workbook.omn().Count; sheetIndex++)
			{
				Workbook4 sheet = Workbook.omn().ᜊ(sheetIndex);
				CellList cells = sheet.gvs;
				if (sheet.ᝏ() != sprẟ.ᜁ || cells == null || cells.Count <= 0)
				{
					continue;
				}
				for (int i = 0; i < cells.Count; i++)
				{
					spr᪱ key = cells.ᜀ(i);
					PartIndices[key] = index;
					index++;
				}
			}
		}
		
		/// <summary>
		/// Returns one more than the highest number taken from archive entries whose file name
		/// starts with "sheet" and ends with ".xml". If ValueConverter2.ᜱ yields 4 for "sheet4",
		/// the result is 5. With no archive, or with no matching entries, it returns 1.
		/// </summary>
		private int GetFirstSheetNumber()
		{
			if (Archive == null)
			{
				return 1;
			}
			int result = 1;
			IEnumerator enumerator = Archive.GetEnumerator();
			while (enumerator.MoveNext())
			{
				sprᢅ entry = (sprᢅ)enumerator.Current;
				if (entry.ᝂ())
				{
					continue;
				}
				string text = Path.GetFileName(entry.fdi());
				if (!text.StartsWith("sheet") || !text.EndsWith(".xml"))
				{
					continue;
				}
				// The extension is cut off first, so only the base name reaches the converter.
				text = text.Substring(0, text.LastIndexOf('.'));
				int number = ValueConverter2.ᜱ(text);
				if (number >= result)
				{
					result = number + 1;
				}
			}
			return result;
		}
		
		/// <summary>
		/// This and the following counters return their current value and then advance it, so the
		/// first call returns 1.
		/// </summary>
		internal int NextDrawingId()
		{
			int result;
			drawingCounter = (result = drawingCounter) + 1;
			return result;
		}
		
		internal int NextChartId()
		{
			int result;
			chartCounter = (result = chartCounter) + 1;
			return result;
		}
		
		/// <summary>
		/// The value is shifted by BaseIndex. With BaseIndex 2, the first three calls return 3, 4
		/// and 5.
		/// </summary>
		internal int NextPartId()
		{
			int baseIndex = BaseIndex;
			int result;
			partCounter = (result = partCounter) + 1;
			return baseIndex + result;
		}
		
		/// <summary>
		/// Skips any reserved id. If 1 and 2 are reserved, the first call moves past both, returns
		/// 3 and leaves the next candidate at 4. BuildPartNames and BuildImageNames share this
		/// counter, so image ids follow part ids.
		/// </summary>
		internal int NextUniqueId()
		{
			int result = nextUniqueId;
			while (reservedIds.Contains(result))
			{
				nextUniqueId = nextUniqueId + 1;
				result = nextUniqueId;
			}
			nextUniqueId++;
			return result;
		}
		
		internal int NextImageId()
		{
			int result;
			imageCounter = (result = imageCounter) + 1;
			return result;
		}
		
		internal int NextShapeId()
		{
			int result;
			shapeCounter = (result = shapeCounter) + 1;
			return result;
		}
		
		/// <summary>
		/// partIndex counts every part created, while worksheets and chartsheets keep separate
		/// numbers. For worksheet, chartsheet, worksheet, the part indexes are 1, 2, 3, the
		/// worksheet numbers are 1 and 2, and the chartsheet number is 1. Chartsheets that fail the
		/// condition get no part and use no number.
		/// </summary>
		private void CreateSheetParts()
		{
			int partIndex = 1;
			int worksheetNumber = 1;
			int chartsheetNumber = 1;
			for (int i = 0; i < Workbook.omn().Count; i++)
			{
				Workbook4 sheet = Workbook.omn().ᜊ(i);
				if (sheet.ᝏ() == sprẟ.ᜁ)
				{
					NameTable2 part = new NameTable2(this, sheet, partIndex, worksheetNumber);
					Parts.Add(part);
					string text = "xl/worksheets/sheet" + ValueConverter2.ᜅ(worksheetNumber) + Suffix;
					// The returned relId is kept on the part, so the part can be tied to its
					// relationship later.
					part.pip = AddRelationship("Relationship", text);
					partIndex++;
					worksheetNumber++;
				}
				else if (sheet.ᝏ() == sprẟ.ᜂ && (ValueConverter2.ᜀ(sheet.gxo().ᜂ(0)) || sheet.gwi != null))
				{
					NameTable2 part = new NameTable2(this, sheet, partIndex, chartsheetNumber);
					Parts.Add(part);
					string text2 = string.Concat("xl/chartsheets/sheet", chartsheetNumber, Suffix);
					part.pip = AddRelationship("Relationship", text2);
					partIndex++;
					chartsheetNumber++;
				}
			}
		}
		
		/// <summary>
		/// Only items of the three listed kinds are counted, and each gets a relationship whose
		/// target is built from the running count. AddShapeEntries repeats the same filter and
		/// count, so the two must stay in step. Adding the same item twice makes Hashtable.Add
		/// throw.
		/// </summary>
		private void BuildShapeNames()
		{
			ShapeNames = new Hashtable();
			CellRow items = Workbook.omn().ᜆ();
			int count = 0;
			for (int i = 0; i < items.Count; i++)
			{
				sprᴚ item = items.ᜀ(i);
				if (item.Kind() == ValueKind2.ᜃ || item.Kind() == ValueKind2.ᜀ || item.Kind() == ValueKind2.ᜄ)
				{
					count++;
					string text = AddRelationship("", string.Concat("", count, Suffix));
					ShapeNames.Add(item, text);
				}
			}
		}
		
		/// <summary>
		/// Gives each external link a new relId, stored in its ᜂ field, in list order.
		/// </summary>
		private void AssignExternalLinkRelations()
		{
			if (Workbook.oly == null)
			{
				return;
			}
			ArrayList links = Workbook.oly.ᜊ.ᜇ;
			for (int i = 0; i < links.Count; i++)
			{
				ExternalReference item = (ExternalReference)links[i];
				item.ᜂ = AddRelationship("", item.ᜁ);
			}
		}

		/// <summary>
		/// The order matters. Ids are reserved before the name tables draw unique ids. Drawing refs
		/// exist before drawing relations are made. Macro relationships are added before
		/// AddMacroEntries reads Relationships. Parts and PartIndices are filled before any entry
		/// builder walks them. FinalizeParts runs last.
		/// </summary>
		private void Initialize()
		{
			Serializer = new WorkbookSerializer(Workbook);
			Context = SharedStringTable3.ᜀ(this);
			Workbook.omn().jwa();
			Parts = new ArrayList();
			Relationships = new ArrayList();
			HasChartParts = DetectChartParts();
			ReserveExistingIds();
			BuildPartNames();
			BuildImageNames();
			BuildDrawingRefs();
			BuildPartIndices();
			CreateSheetParts();
			if (IsEnabled)
			{
				AssignExternalLinkRelations();
			}
			AssignDrawingRelations();
			if (WriteProperties && Workbook.omq())
			{
				AddRelationship("", "");
			}
			AddRelationship("", "" + Suffix);
			AddRelationship("", "" + Suffix);
			AddRelationship("", "");
			AddMacroRelationships();
			BuildShapeNames();
			if (Workbook.omk != null)
			{
				AddRelationship("", "");
			}
			if (Workbook.omn().ᝇ() != null && Workbook.omn().ᝇ().Count > 0)
			{
				AddRelationship("", "");
			}
			UpdateSourceRelationships();
			if (IsEnabled)
			{
				BuildBinaryEntries();
			}
			else
			{
				BuildXmlEntries();
			}
			ResolveFileSpecs();
			FinalizeParts();
		}
		
		/// <summary>
		/// Calls pjb on each part in order, once all relationships and entries exist.
		/// </summary>
		private void FinalizeParts()
		{
			for (int i = 0; i < Parts.Count; i++)
			{
				NameTable2 part = (NameTable2)Parts[i];
				part.pjb();
			}
		}
		
		/// <summary>
		/// Reads the archive entry named by spec.ᜁ and reports whether its XML root element is
		/// named Relationships. It needs a non-null Archive.
		/// </summary>
		private bool IsRelationshipsPart(FileSpec spec)
		{
			sprᢅ entry = Archive.faj(spec.ᜁ);
			Stream stream = Archive.ᜄ(entry);
			XmlDocument xmlDocument = sprṐ.ᜁ(stream);
			stream.Close();
			if (xmlDocument.DocumentElement.LocalName == "Relationships")
			{
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Looks only at specs whose ᜀ equals ".xlsm". The number is cut out of the text that
		/// starts six characters after the last slash, ending at the last dot. For "x/abcde12.bin",
		/// that text is "12", so 12 is reserved. Text that does not parse is silently skipped.
		/// </summary>
		private void ReserveExistingIds()
		{
			if (Workbook.oly == null || Workbook.oly.ᜌ.Count == 0)
			{
				return;
			}
			ArrayList specs = Workbook.oly.ᜌ;
			for (int i = 0; i < specs.Count; i++)
			{
				FileSpec spec = (FileSpec)specs[i];
				if (!spec.ᜀ.Equals(".xlsm"))
				{
					continue;
				}
				string value = spec.ᜁ;
				int slash = value.LastIndexOf('/');
				int dot = value.LastIndexOf('.');
				string s;
				if (slash >= dot)
				{
					s = value.Substring(slash + 6);
				}
				else
				{
					s = value.Substring(slash + 6, dot - slash - 6);
				}
				try
				{
					reservedIds.Add(int.Parse(s));
				}
				catch
				{
				}
			}
		}
		
		/// <summary>
		/// ".xlsm" specs get names from NextChartId, and ".xlsx" specs get names from NextPartId,
		/// which is offset by BaseIndex. Both also get a source entry. Any other spec keeps its
		/// existing ᜁ as its new ᜂ.
		/// </summary>
		private void ResolveFileSpecs()
		{
			if (Workbook.oly == null || Workbook.oly.ᜌ.Count == 0)
			{
				return;
			}
			ArrayList specs = Workbook.oly.ᜌ;
			for (int i = 0; i < specs.Count; i++)
			{
				FileSpec spec = (FileSpec)specs[i];
				if (spec.ᜀ.Equals(".xlsm"))
				{
					int chartId = NextChartId();
					spec.ᜂ = string.Concat("", chartId, "");
					if (!IsRelationshipsPart(spec))
					{
						AddSourceEntry("" + spec.ᜂ, "");
					}
					else
					{
						AddSourceEntry("" + spec.ᜂ, "");
					}
				}
				else if (spec.ᜀ.Equals(".xlsx"))
				{
					int partId = NextPartId();
					spec.ᜂ = string.Concat("", partId, "");
					AddSourceEntry("" + spec.ᜂ, "");
				}
				else
				{
					spec.ᜂ = spec.ᜁ;
				}
			}
		}
		
		/// <summary>
		/// Skips fields whose rpo is set. Without rpp, the target comes from the reference number.
		/// With rpp, the target is built from the text before "/drawings/". If rpp lacks that text,
		/// the relationship is still added, with a null target. Hashtable order decides which
		/// relIds the fields get.
		/// </summary>
		private void AssignDrawingRelations()
		{
			if (DrawingRefs == null || DrawingRefs.Count == 0)
			{
				return;
			}
			IDictionaryEnumerator dictionaryEnumerator = DrawingRefs.GetEnumerator();
			while (dictionaryEnumerator.MoveNext())
			{
				ExternalReference reference = (ExternalReference)dictionaryEnumerator.Value;
				CacheField field = (CacheField)dictionaryEnumerator.Key;
				if (field.rpo)
				{
					continue;
				}
				string text = null;
				if (field.rpp == null)
				{
					text = string.Concat("../drawings/vmlDrawing", reference.ᜄ, Suffix);
				}
				else
				{
					int index = field.rpp.IndexOf("/drawings/");
					if (index != -1)
					{
						string text2 = field.rpp.Substring(0, index) + Suffix;
						text = "../drawings" + text2;
					}
				}
				reference.ᜂ = AddRelationship("Relationship", text);
			}
		}
		
		/// <summary>
		/// Numbers start at 1 in field order. When rpp is present, the number comes from the name
		/// before its last dot. For example, the third field would get 3, but gets 7 if its name
		/// converts to 7.
		/// </summary>
		private void BuildDrawingRefs()
		{
			int start = 1;
			FormatTable fields = Workbook.omn().ᜪ();
			int count = fields.Count;
			if (count == 0)
			{
				return;
			}
			DrawingRefs = new Hashtable(count);
			for (int i = 0; i < count; i++)
			{
				CacheField field = fields.ᜀ(i);
				int number = start + i;
				ExternalReference reference = new ExternalReference();
				reference.ᜃ = field.rpp;
				reference.ᜄ = number;
				if (reference.ᜃ != null)
				{
					int dot = reference.ᜃ.LastIndexOf('.');
					string text = reference.ᜃ.Substring(0, dot);
					int existing = ValueConverter2.ᜱ(text);
					if (existing != number)
					{
						number = existing;
					}
					reference.ᜄ = number;
				}
				reference.ᜀ = ValueConverter2.ᜅ(field.ᜏ);
				DrawingRefs[field] = reference;
			}
		}
		
		/// <summary>
		/// Does nothing when an entry with this extension is already in Entries, so each extension
		/// is listed at most once.
		/// </summary>
		private void AddTargetEntry(string extension, string contentType)
		{
			if (ContainsEntry(extension))
			{
				return;
			}
			ContentEntry entry = new ContentEntry();
			entry.glv = true;
			entry.ᜁ = extension;
			entry.ᜃ = contentType;
			Entries.Add(entry);
		}
		
		/// <summary>
		/// Compares ᜁ across all entries, source entries included.
		/// </summary>
		private bool ContainsEntry(string extension)
		{
			for (int i = 0; i < Entries.Count; i++)
			{
				ContentEntry entry = (ContentEntry)Entries[i];
				if (entry.ᜁ == extension)
				{
					return true;
				}
			}
			return false;
		}
		
		/// <summary>
		/// Appends without checking, so the same part name can be listed twice.
		/// </summary>
		internal void AddSourceEntry(string partName, string contentType)
		{
			ContentEntry entry = new ContentEntry();
			entry.glv = false;
			entry.ᜂ = partName;
			entry.ᜃ = contentType;
			Entries.Add(entry);
		}
		
		/// <summary>
		/// Merges pending names, part names and image names, and registers each one by its
		/// extension. It returns early only when all three sources are empty or missing.
		/// </summary>
		private void RegisterPendingNames()
		{
			if ((PartNames == null || PartNames.Count == 0) && (ImageNames == null || ImageNames.Count == 0) && PendingNames.Count == 0)
			{
				return;
			}
			ArrayList arrayList = new ArrayList();
			arrayList.AddRange(PendingNames);
			if (PartNames != null)
			{
				arrayList.AddRange(PartNames.Values);
			}
			if (ImageNames != null)
			{
				arrayList.AddRange(ImageNames.Values);
			}
			for (int i = 0; i < arrayList.Count; i++)
			{
				string name = (string)arrayList[i];
				RegisterFileName(name);
			}
		}
		
		/// <summary>
		/// Ignores names whose extension is shorter than two characters, such as "" or ".". Only
		/// the extensions it knows give a content type. Any other extension leaves contentType
		/// null, and nothing is added. If Path.GetExtension throws, a name that still contains a
		/// dot gets the fallback entry.
		/// </summary>
		internal void RegisterFileName(string fileName)
		{
			string contentType = null;
			string extension = null;
			try
			{
				extension = Path.GetExtension(fileName);
				if (extension.Length < 2)
				{
					return;
				}
				extension = extension.Substring(1);
				if (extension == "")
				{
					contentType = "" + extension;
				}
				else if (extension == "")
				{
					contentType = "" + extension;
				}
				else if (extension == "")
				{
					contentType = "";
				}
				else if (extension == "")
				{
					contentType = "";
				}
				else if (extension == "")
				{
					contentType = "" + extension;
				}
			}
			catch
			{
				if (fileName.IndexOf(".") != -1)
				{
					extension = "";
					contentType = "" + extension;
				}
			}
			if (contentType != null)
			{
				AddTargetEntry(extension, contentType);
			}
		}
		
		/// <summary>
		/// Adds entries in a fixed order: defaults, registered names, fixed parts, property parts
		/// chosen by WriteProperties and saveFormat, then per-part entries, numbered entries, and
		/// finally the macro, drawing, shape, external and image entries.
		/// </summary>
		private void BuildBinaryEntries()
		{
			AddTargetEntry("", "");
			AddTargetEntry("", "");
			RegisterPendingNames();
			AddSourceEntry("", "");
			AddSourceEntry("", "");
			if (WriteProperties)
			{
				if (saveFormat != sprἉ.ᜌ)
				{
					AddSourceEntry("", "");
				}
				else
				{
					AddSourceEntry("", "");
				}
				if (Workbook.omq())
				{
					AddSourceEntry("", "");
				}
			}
			else if (saveFormat != sprἉ.ᜊ)
			{
				AddSourceEntry("", "");
			}
			else
			{
				AddSourceEntry("", "");
			}
			AddSourceEntry("", "");
			// Keeps the per-part loop from adding this target entry more than once, even though
			// AddTargetEntry de-duplicates as well.
			bool hasCommentEntry = false;
			for (int i = 0; i < Parts.Count; i++)
			{
				NameTable2 part = (NameTable2)Parts[i];
				if (part.pie.ᝏ() == sprẟ.ᜁ)
				{
					// Uses the worksheet or chartsheet number stored on the part, not its overall
					// part index.
					string value = "" + ValueConverter2.ᜅ(part.pih) + "";
					AddSourceEntry(value, "");
				}
				else if (part.pie.ᝏ() == sprẟ.ᜂ)
				{
					string value2 = "" + ValueConverter2.ᜅ(part.pih) + "";
					AddSourceEntry(value2, "");
				}
				if (part.pik != null && part.pik.Length > 0)
				{
					AddSourceEntry("" + part.pik, "");
				}
				if (!hasCommentEntry && (part.pis.glt != null || part.piq.glt != null))
				{
					AddTargetEntry("", "");
					hasCommentEntry = true;
				}
				if (part.pir.pje != null)
				{
					string text = "" + part.pir.pjf;
					AddSourceEntry(text, "");
				}
			}
			// Adds one entry for each number from 1 to BaseIndex, and none when BaseIndex is zero
			// or less.
			for (int j = 1; j <= BaseIndex; j++)
			{
				string value3 = "" + ValueConverter2.ᜅ(j) + "";
				AddSourceEntry(value3, "");
			}
			AddSourceEntry("", "");
			AddSourceEntry("", "");
			if (HasNamedRanges())
			{
				AddSourceEntry("", "");
			}
			if (Workbook.omk != null)
			{
				AddSourceEntry("", "");
			}
			AddMacroEntries();
			AddDrawingEntries();
			AddShapeEntries();
			AddExternalEntries();
			AddImageEntries();
		}
		
		/// <summary>
		/// Must use the same kind filter and count as BuildShapeNames, so that the entry names
		/// match the relationship targets made there.
		/// </summary>
		private void AddShapeEntries()
		{
			CellRow items = Workbook.omn().ᜆ();
			int count = 0;
			for (int i = 0; i < items.Count; i++)
			{
				sprᴚ item = items.ᜀ(i);
				if (item.Kind() == ValueKind2.ᜃ || item.Kind() == ValueKind2.ᜀ || item.Kind() == ValueKind2.ᜄ)
				{
					count++;
					string text = string.Concat("", count, Suffix);
					if (!IsEnabled)
					{
						AddSourceEntry(text, "");
					}
					else
					{
						AddSourceEntry(text, "");
					}
				}
			}
		}
		
		/// <summary>
		/// A picture whose extension is in the switch gets one target entry for that extension. Any
		/// other picture gets a source entry for its own name, unless picture.ᜀ.qqh() is true.
		/// </summary>
		private void AddImageEntries()
		{
			int partCount = Parts.Count;
			for (int i = 0; i < partCount; i++)
			{
				NameTable2 part = (NameTable2)Parts[i];
				int pictureCount = part.pit.Count;
				for (int j = 0; j < pictureCount; j++)
				{
					sprᵦ picture = (sprᵦ)part.pit[j];
					string extension = null;
					string contentType = null;
					if (picture.ᜃ != null && picture.ᜃ != "")
					{
						extension = Path.GetExtension(picture.ᜃ);
						if (extension.Length > 0)
						{
							extension = extension.Substring(1);
						}
						switch (extension)
						{
						case "Relationship":
						case "Workbook":
						case "CalcChain":
							contentType = "";
							break;
						case "Worksheet":
							contentType = "";
							break;
						case "PivotTable":
							contentType = "";
							break;
						case "PivotCache":
							contentType = "";
							break;
						case "SharedStrings":
							contentType = "";
							break;
						case "Chartsheet":
							contentType = "";
							break;
						case "Styles":
							contentType = "";
							break;
						case "Theme":
							contentType = "";
							break;
						}
					}
					if (contentType == null)
					{
						if (!picture.ᜀ.qqh())
						{
							AddSourceEntry(string.Concat("", picture.ᜃ), "");
						}
					}
					else if (!ContainsEntry(extension))
					{
						AddTargetEntry(extension, contentType);
					}
				}
			}
		}
		
		/// <summary>
		/// Adds three relationships when Workbook.ᜑ() is non-empty or a relationship of the checked
		/// type already exists. AddMacroEntries uses the same test, so the two must change
		/// together.
		/// </summary>
		private void AddMacroRelationships()
		{
			bool hasRelationship = ContainsRelationship(Relationships, "");
			if ((Workbook.ᜑ() != null && Workbook.ᜑ().Count > 0) || hasRelationship)
			{
				AddRelationship("", "");
				AddRelationship("", "");
				AddRelationship("", "");
			}
		}
		
		private void AddMacroEntries()
		{
			bool hasRelationship = ContainsRelationship(Relationships, "");
			if ((Workbook.ᜑ() != null && Workbook.ᜑ().Count > 0) || hasRelationship)
			{
				AddSourceEntry("", "");
				AddSourceEntry("", "");
				AddSourceEntry("", "");
			}
		}
		
		/// <summary>
		/// Each drawing reference always gets one entry. It gets a second when its field has ᜋ set
		/// or the workbook has external links. After that, each PartIndices number gets its own
		/// entry.
		/// </summary>
		private void AddDrawingEntries()
		{
			if (DrawingRefs != null && DrawingRefs.Count > 0)
			{
				IDictionaryEnumerator dictionaryEnumerator = DrawingRefs.GetEnumerator();
				while (dictionaryEnumerator.MoveNext())
				{
					ExternalReference reference = (ExternalReference)dictionaryEnumerator.Value;
					CacheField field = (CacheField)dictionaryEnumerator.Key;
					string text = string.Concat("", reference.ᜄ, "");
					if (field.ᜋ != null || (Workbook.oly != null && Workbook.oly.ᜊ.ᜇ.Count > 0))
					{
						string text2 = string.Concat("", reference.ᜄ, "");
						AddSourceEntry(text2, "");
					}
					AddSourceEntry(text, "");
				}
			}
			if (PartIndices == null || PartIndices.Count <= 0)
			{
				return;
			}
			IEnumerator enumerator = PartIndices.Values.GetEnumerator();
			while (enumerator.MoveNext())
			{
				int index = (int)enumerator.Current;
				string text3 = string.Concat("", index, "");
				AddSourceEntry(text3, "");
			}
		}
		
		/// <summary>
		/// Follows the binary order, but adds three defaults and a single property choice, and
		/// leaves out the macro, drawing and image entries.
		/// </summary>
		private void BuildXmlEntries()
		{
			AddTargetEntry("", "");
			AddTargetEntry("", "");
			AddTargetEntry("", "");
			RegisterPendingNames();
			AddSourceEntry("", "");
			AddSourceEntry("", "");
			if (WriteProperties && Workbook.omq())
			{
				AddSourceEntry("", "");
			}
			else
			{
				AddSourceEntry("", "");
			}
			AddSourceEntry("", "");
			bool hasCommentEntry = false;
			for (int i = 0; i < Parts.Count; i++)
			{
				NameTable2 part = (NameTable2)Parts[i];
				if (part.pie.ᝏ() == sprẟ.ᜁ)
				{
					string value = "" + ValueConverter2.ᜅ(part.pih) + "";
					AddSourceEntry(value, "");
				}
				else if (part.pie.ᝏ() == sprẟ.ᜂ)
				{
					string value2 = "" + ValueConverter2.ᜅ(part.pih) + "";
					AddSourceEntry(value2, "");
				}
				if (part.pik != null && part.pik.Length > 0)
				{
					AddSourceEntry("" + part.pik, "");
				}
				if (!hasCommentEntry && (part.pis.glt != null || part.piq.glt != null))
				{
					AddTargetEntry("", "");
					hasCommentEntry = true;
				}
				if (part.pir.pje != null)
				{
					string text = "" + part.pir.pjf;
					AddSourceEntry(text, "");
				}
			}
			for (int j = 1; j <= BaseIndex; j++)
			{
				string value3 = "" + ValueConverter2.ᜅ(j) + "";
				AddSourceEntry(value3, "");
			}
			AddSourceEntry("", "");
			AddSourceEntry("", "");
			if (HasNamedRanges())
			{
				AddSourceEntry("", "");
			}
			AddShapeEntries();
			AddExternalEntries();
		}
		
		/// <summary>
		/// Returns true at the first existing content entry that matches, and false when there is
		/// no source package.
		/// </summary>
		private bool DetectChartParts()
		{
			if (Workbook.oly == null)
			{
				return false;
			}
			ArrayList entries = Workbook.oly.fnr;
			for (int i = 0; i < entries.Count; i++)
			{
				ContentEntry entry = (ContentEntry)entries[i];
				if (entry.ᜃ != "" && entry.ᜁ != null && entry.ᜁ.ToLower() == "")
				{
					return true;
				}
			}
			return false;
		}
		
		/// <summary>
		/// Copies the existing content entries into Entries, skipping target entries whose
		/// extension is already listed. When Workbook.ᜧ().ᜎ() is false, some content types are
		/// dropped as well.
		/// </summary>
		private void AddExternalEntries()
		{
			if (Workbook.oly == null)
			{
				return;
			}
			ArrayList entries = Workbook.oly.fnr;
			for (int i = 0; i < entries.Count; i++)
			{
				ContentEntry entry = (ContentEntry)entries[i];
				if (entry.glv && ContainsEntry(entry.ᜁ))
				{
					continue;
				}
				if (!Workbook.ᜧ().ᜎ())
				{
					string contentType = entry.ᜃ;
					if (contentType != null && (contentType == "" || contentType == "" || contentType == ""))
					{
						continue;
					}
				}
				Entries.Add(entry);
			}
		}
		
		/// <summary>
		/// For each existing relationship that passes the filter, the old id is kept in ᜀ and ᜁ is
		/// replaced by a freshly numbered relId.
		/// </summary>
		private void UpdateSourceRelationships()
		{
			if (Workbook.oly == null)
			{
				return;
			}
			ArrayList arrayList = Workbook.oly.ᜊ.ᜆ;
			for (int i = 0; i < arrayList.Count; i++)
			{
				PartEntry entry = (PartEntry)arrayList[i];
				if (!Workbook.ᜧ().ᜎ())
				{
					string value = entry.ᜂ;
					if (value != null && (value == "" || value == ""))
					{
						continue;
					}
				}
				entry.ᜀ = entry.ᜁ;
				entry.ᜁ = AddRelationship(entry.ᜂ, entry.ᜃ);
			}
		}
		
		/// <summary>
		/// Keys run from 1 in factory order, and items without ᜀ() are skipped, which leaves gaps
		/// in the keys. Unique ids are drawn only for kept items. Layout names are then added,
		/// keyed by themselves, and a name already present is skipped.
		/// </summary>
		private void BuildPartNames()
		{
			PartNames.Clear();
			ImageFactory factory = new ImageFactory();
			factory.ᜀ(Workbook.omn());
			int count = factory.Count;
			PartNames = new Hashtable();
			for (int i = 0; i < count; i++)
			{
				CellStyle5 style = factory.ᜀ(i);
				if (style.ᜀ() != null)
				{
					int id = NextUniqueId();
					string text = ValueConverter2.ᜀ("sheetId", id, style.ᜁ());
					PartNames.Add(i + 1, text);
				}
			}
			for (int i = 0; i < Workbook.omn().Count; i++)
			{
				Workbook4 sheet = Workbook.omn().ᜊ(i);
				spr᳜ layouts = sheet.gxk();
				for (int j = 0; j < layouts.Count; j++)
				{
					PageLayoutHost layout = layouts.ᜀ(j);
					if (layout.ᜀ() && !PartNames.ContainsKey(layout.ᜋ()))
					{
						PartNames.Add(layout.ᜋ(), layout.ᜋ());
					}
				}
			}
		}
		
		/// <summary>
		/// ImageNames is left null when the factory finds nothing. Its ids continue from those
		/// drawn in BuildPartNames.
		/// </summary>
		private void BuildImageNames()
		{
			ImageNames = null;
			ImageFactory factory = new ImageFactory();
			factory.ᜁ(Workbook.omn());
			int count = factory.Count;
			if (count == 0)
			{
				return;
			}
			ImageNames = new Hashtable(count);
			for (int i = 0; i < count; i++)
			{
				CellStyle5 style = factory.ᜀ(i);
				if (style.ᜀ() != null)
				{
					int id = NextUniqueId();
					string value = ValueConverter2.ᜀ("", id, style.ᜁ());
					ImageNames.Add(i + 1, value);
				}
			}
		}
		
		/// <summary>
		/// Returns true only when hdq() is positive.
		/// </summary>
		internal bool HasNamedRanges()
		{
			if (Workbook.omn().ᜟ().hdq() <= 0)
			{
				return false;
			}
			return true;
		}
		
		/// <summary>
		/// Returns false for a null or empty list, and true at the first entry whose ᜂ equals type.
		/// </summary>
		internal bool ContainsRelationship(ArrayList relationships, string type)
		{
			if (relationships == null)
			{
				return false;
			}
			if (relationships.Count == 0)
			{
				return false;
			}
			IEnumerator enumerator = relationships.GetEnumerator();
			while (enumerator.MoveNext())
			{
				PartEntry entry = (PartEntry)enumerator.Current;
				if (entry.ᜂ.Equals(type))
				{
					return true;
				}
			}
			return false;
		}
		
		/// <summary>
		/// The id comes from the list length, so the first call returns "relId1". Removing an entry
		/// would let a later call hand out an id that is already in use.
		/// </summary>
		private string AddRelationship(string type, string target)
		{
			string relId = "relId" + (Relationships.Count + 1);
			PartEntry value = new PartEntry(relId, type, target, null);
			Relationships.Add(value);
			return relId;
		}
		
		/// <summary>
		/// Needs at least two items, so a single item gives false. It is true when any item with a
		/// non-blank name is of one of the three shape kinds.
		/// </summary>
		internal bool HasPrintableContent()
		{
			CellRow items = Workbook.omn().ᜆ();
			if (items == null || items.Count <= 1)
			{
				return false;
			}
			for (int i = 0; i < items.Count; i++)
			{
				sprᴚ item = items.ᜀ(i);
				string value = item.WorkbookName();
				if (value == null || value.Trim().Length == 0)
				{
					continue;
				}
				if (item.Kind() == ValueKind2.ᜃ || item.Kind() == ValueKind2.ᜀ || item.Kind() == ValueKind2.ᜄ)
				{
					return true;
				}
			}
			return false;
		}
	}

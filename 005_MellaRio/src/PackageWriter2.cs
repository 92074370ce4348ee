/*
 * Builds, for one sheet, the list of package parts and relationship ids the sheet needs before it
 * is written. The constructor runs a fixed sequence of collection steps, and each step that needs
 * a relationship calls CreatePartNamed, AddPartEntry or CreateExternalPart. Those append a
 * PartInfo to Parts and take a number from NextPartId, which skips numbers already held by the
 * sheet's existing parts. Several steps also draw counters from the shared WorkbookWriter2 or add
 * CustomProperty entries to its abug list, so the order in which sheets are processed affects the
 * names produced. WriteRelationships runs later and rewrites r:id attributes in Workbook.lnd.aypc
 * using the ids gathered here.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using MellaRio.Core.Spreadsheet.Collections;

internal class PackageWriter2
{
	internal Worksheet2 Workbook;
	internal WorkbookContext3 Context;
	internal int SheetIndex;
	internal int RowCount;
	internal WorkbookWriter2 Writer;
	/// <summary>
	/// Maps each key of Workbook.lnd.ayps to the part id CollectImages created for it;
	/// ReplaceRelationIds looks old ids up here first.
	/// </summary>
	internal System.Collections.Hashtable StringIndex = new System.Collections.Hashtable();
	internal ArrayList Links;
	internal String FormulaText;
	/// <summary>
	/// Every PartInfo this writer registers or creates, in creation order.
	/// </summary>
	internal ArrayList Parts;
	/// <summary>
	/// Last number handed out by NextPartId; it starts at zero, so the first new id gets 1 unless 1
	/// is already in UsedIds.
	/// </summary>
	internal int PartCounter;
	/// <summary>
	/// Numbers parsed from the ids of existing parts, which NextPartId must never reuse.
	/// </summary>
	private ArrayList UsedIds;
	internal string DefaultName;
	internal PictureTableWriter CustomXml;
	internal WorkbookPackager2 ExternalRelationships;
	/// <summary>
	/// Starts as an empty packager so it is never null, even when CreateLocalRelationships returns
	/// early.
	/// </summary>
	internal WorkbookPackager2 LocalRelationships = new WorkbookPackager2();
	internal ArrayList FileEntries = new ArrayList();
	internal ArrayList Shapes;
	internal string HeaderImageName;
	internal String ImagePath;
	internal String LastPartName;
	/// <summary>
	/// Maps a part path to its content; Hashtable.Add throws if the same path is added twice.
	/// </summary>
	internal System.Collections.Hashtable PartNames = new System.Collections.Hashtable();
	internal ArrayList ImageEntries = new ArrayList();
	/// <summary>
	/// Maps each AttributeRecord2 without a qqz value to the part id AssignRowNames created for it.
	/// </summary>
	internal System.Collections.Hashtable CellNames = new System.Collections.Hashtable();

	internal PackageWriter2(WorkbookWriter2 writer, Worksheet2 sheet, int sheetIndex, int rowCount)
	{
		this.Writer = writer;
		this.Context = writer.abtr;
		this.Workbook = sheet;

		this.SheetIndex = sheetIndex;
		this.RowCount = rowCount;
		this.Parts = new ArrayList();
		this.UsedIds = new ArrayList();
		// RegisterExistingParts must run before any step that creates parts, because NextPartId
		// only avoids numbers already recorded in UsedIds when it allocates.
		RegisterExistingParts();
		CollectLinks();
		RegisterFormulaPart();
		CollectFiles();
		CollectShapes();
		CreateExternalRelationships();
		AssignRowNames();
		CreateCustomXml();
		CreateLocalRelationships();
		CollectHeaderImage();
		CollectImages();
		// Label parts are collected only for chart sheets.
		if (Workbook.lon() == SheetKind2.Chart)
		{
			CollectLabels();
		}
		RegisterCells();
	}

	/// <summary>
	/// Records that already carry a non-empty qqz keep it; every other record gets a new part whose
	/// target ends in the writer's next chart id and suffix, and CellNames remembers the id for
	/// that record.
	/// </summary>
	internal void AssignRowNames()
	{
		RecordList records = Workbook.lpk();
		if (records == null)
		{
			return;
		}
		for (int i = 0; i < records.Count; i++)
		{
			AttributeRecord2 record = records.tmb(i);

			if (record.qqz != null && record.qqz.Length > 0)
			{
				continue;
			}
			else
			{
				String target = RecordTableEnumerator.b("", 8) + Writer.NextChartId()
					+ Writer.suffix;
				String id = CreatePartNamed(RecordTableEnumerator.b("", 8), target);
				CellNames[record] = id;
			}
		}
	}

	/// <summary>
	/// Sends the vyw() results of lqq and of each lpe entry that has an rpv to Context.afnv, then
	/// lnd.aypp. It stops at the first missing piece, so a null lnd also skips the id rewrite,
	/// which runs only when aypc is set.
	/// </summary>
	internal void WriteRelationships()
	{
		if (Context.afnv == null)
		{
			return;
		}
		if (Workbook.lqq() != null)
		{
			Context.afnv.hwd(Workbook.lqq().vyw());
		}
		for (int i = 0; i < Workbook.lpe().Count; i++)
		{
			WorkbookContext2 context = Workbook.lpe().amnw(i);
			if (context.rpv() == null)
			{
				continue;
			}
			Context.afnv.hwd(context.rpv().vyw());
		}

		if (Workbook.lnd == null)
		{
			return;
		}
		Context.afnv.hwd(Workbook.lnd.aypp);

		if (Workbook.lnd.aypc == null)
		{
			return;
		}
		ReplaceRelationIds();
	}

	/// <summary>
	/// Copies aypc character by character, replacing the value of each " r:id=" attribute. Reading
	/// starts at i + 7, just past the opening quote, and collects up to the closing quote, so for a
	/// value of 5 characters position ends on that quote and i++ moves past it. The matched prefix
	/// and both quotes are not copied; the fixed string written on each side of the id takes their
	/// place.
	/// </summary>
	private void ReplaceRelationIds()
	{
		string text = Workbook.lnd.aypc;
		int length = text.Length;
		System.Text.StringBuilder result = new System.Text.StringBuilder(length);

		for (int i = 0; i < length; )
		{
			if ((text[i] == ' ') && (text[i + 1] == 'r') && (text[i + 2] == ':')
				&& (text[i + 3] == 'i') && (text[i + 4] == 'd') && (text[i + 5] == '='))
			{
				int position = i + 7;
				StringBuilder oldId = new StringBuilder(3);
				for (; position < length; position++)
				{
					if (text[position] == '"')
					{
						break;
					}
					else
					{
						oldId.Append(text[position]);
					}
				}

				// A mapping from StringIndex wins; otherwise an id held by an existing part is
				// kept through FindTarget, and an unknown id is written back unchanged.
				string newId = (string)StringIndex[oldId.ToString()];
				if (newId == null)
				{
					newId = FindTarget(oldId.ToString());
				}
				if (newId != null)
				{
					result.Append(RecordTableEnumerator.b("", 10)).Append(newId).Append(RecordTableEnumerator.b("", 10));
				}
				else
				{
					result.Append(RecordTableEnumerator.b("", 10)).Append(oldId.ToString()).Append(RecordTableEnumerator.b("", 10));
				}
				i = position;
			}
			else
			{
				result.Append(text[i]);
			}
			i++;
		}
		Workbook.lnd.aypc = result.ToString();
	}

	/// <summary>
	/// Because RegisterExistingParts copies abst into abss, a match returns the string searched
	/// for; null means no existing part uses that id.
	/// </summary>
	private string FindTarget(string id)
	{
		ArrayList parts = Workbook.lnd.aypj;
		for (int i = 0; i < parts.Count; i++)
		{
			PartInfo part = (PartInfo)parts[i];
			if (part.abss == id)
			{
				return part.abst;
			}
		}
		return null;
	}

	/// <summary>
	/// The loop bound comes from lpb() while each value comes from lrn(). Each value becomes an
	/// ImageInfo whose url uses the writer's next table id and whose mimeType field receives the
	/// new part id. Its description is stored as UTF-16 bytes through Encoding.Unicode, and a
	/// matching CustomProperty is queued on the writer.
	/// </summary>
	private void CollectLabels()
	{
		if (Workbook.lpb() == null)
		{
			return;
		}

		int count = Workbook.lpb().Count;
		for (int i = 0; i < count; i++)
		{
			NamedValue value = Workbook.lrn().abav(i);
			ImageInfo info = new ImageInfo();
			info.name = value.Label();
			info.url = RecordTableEnumerator.b("", 18) + Writer.NextTableId() + RecordTableEnumerator.b("", 18);
			info.mimeType = CreatePartNamed(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18) + info.url);
			info.data = System.Text.Encoding.Unicode.GetBytes(value.Description());
			ImageEntries.Add(info);

			CustomProperty property = new CustomProperty();
			property.krh = RecordTableEnumerator.b("", 18);
			property.krg = RecordTableEnumerator.b("", 18) + info.url;
			Writer.abug.Add(property);
		}
	}

	private void CollectHeaderImage()
	{
		object header = Workbook.lrk();
		if (header == null)
		{
			return;
		}
		// Only a byte array is decoded; an ArrayList value produces no header image part.
		if (header is ArrayList)
		{
			return;
		}

		// The image is decoded only to read RawFormat. Bitmaps get a plain id-based name, while
		// other formats go through CodeTranslator.BuildImageFileName.
		Image image = Image.FromStream(new MemoryStream((byte[])header));
		int id = Writer.NextSheetId();
		if (image.RawFormat.Equals(ImageFormat.Bmp))
		{
			HeaderImageName = RecordTableEnumerator.b("", 2) + id + RecordTableEnumerator.b("", 2);
		}
		else
		{
			HeaderImageName = CodeTranslator.BuildImageFileName(RecordTableEnumerator.b("", 2), id, image.RawFormat);
		}
		ImagePath = CreatePartNamed(RecordTableEnumerator.b("", 2), RecordTableEnumerator.b("", 2) + HeaderImageName);
	}

	/// <summary>
	/// Nothing is collected when the writer's suffix equals the fixed string. The sheet's own image
	/// data and each entry of lnd.ayps become parts named from the writer's abur counter, and each
	/// part's content is stored in PartNames under its path.
	/// </summary>
	private void CollectImages()
	{
		if (Writer.suffix == RecordTableEnumerator.b("", 12))
		{
			return;
		}

		byte[] data = Workbook.lpz().whv();
		bool added = false;
		if (data != null && data.Length > 0)
		{
			string name = RecordTableEnumerator.b("", 12) + (Writer.abur++) + RecordTableEnumerator.b("", 12);
			string id = CreatePartNamed(RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12) + name);
			LastPartName = id;
			added = true;
			PartNames.Add(RecordTableEnumerator.b("", 12) + name, data);
			// When abus is set, every image part gets its own CustomProperty with kre false;
			// otherwise one shared default entry is added below.
			if (Writer.abus)
			{
				CustomProperty property = new CustomProperty();
				property.krg = RecordTableEnumerator.b("", 12) + name;
				property.krh = RecordTableEnumerator.b("", 12);
				property.kre = false;
				Writer.abug.Add(property);
			}
		}

		if (Workbook.lnd != null && Workbook.lnd.ayps != null && Workbook.lnd.ayps.Count > 0)
		{
			// Hashtable keys come in no defined order, so which counter value each key receives is
			// not stable between runs.
			IEnumerator keys = Workbook.lnd.ayps.Keys.GetEnumerator();
			while (keys.MoveNext())
			{
				string key = (string)keys.Current;
				string name = RecordTableEnumerator.b("", 12) + (Writer.abur++) + RecordTableEnumerator.b("", 12);
				string id = CreatePartNamed(RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12) + name);
				StringIndex.Add(key, id);
				PartNames.Add(RecordTableEnumerator.b("", 12) + name, Workbook.lnd.ayps[key]);
				if (Writer.abus)
				{
					CustomProperty property = new CustomProperty();
					property.krg = RecordTableEnumerator.b("", 12) + name;
					property.krh = RecordTableEnumerator.b("", 12);
					property.kre = false;
					Writer.abug.Add(property);
				}
			}
			added = true;
		}

		// The default entry with kre true is added only if images were added, abus is off, and no
		// such entry exists yet; krf is compared after ToLower, so an entry differing only in case
		// counts as a match.
		if (!added || Writer.abus)
		{
			return;
		}
		for (int i = 0; i < Writer.abug.Count; i++)
		{
			CustomProperty existing = (CustomProperty)Writer.abug[i];
			if (existing.kre && existing.krh == RecordTableEnumerator.b("", 12)
				&& existing.krf != null && existing.krf.ToLower() == RecordTableEnumerator.b("", 12))
			{
				return;
			}
		}
		CustomProperty defaultProperty = new CustomProperty();
		defaultProperty.krf = RecordTableEnumerator.b("", 12);
		defaultProperty.krh = RecordTableEnumerator.b("", 12);
		defaultProperty.kre = true;
		Writer.abug.Add(defaultProperty);
	}

	/// <summary>
	/// Runs only when loh() has items; the returned id is discarded, and the part is found later
	/// through Parts.
	/// </summary>
	private void RegisterFormulaPart()
	{
		if (!HasPendingItems())
		{
			return;
		}
		FormulaText = RecordTableEnumerator.b("", 18) + CodeTranslator.anil(SheetIndex) + Writer.suffix;
		CreatePartNamed(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18) + FormulaText);
	}

	/// <summary>
	/// Only pictures whose fyh() is non-null are kept, and Shapes stays null when none qualify, so
	/// readers must check for null. HasNamedTables applies the same test.
	/// </summary>
	private void CollectShapes()
	{
		PictureShape picture;
		for (int i = 0; i < Workbook.lpi().Count; i++)
		{
			picture = Workbook.lpi().awwo(i);
			if (picture.fyh() == null)
			{
				continue;
			}

			if (Shapes == null)
			{
				Shapes = new ArrayList();
			}
			ShapeInfo info = new ShapeInfo();
			info.phb = picture;
			if (picture.ItemCount() != 0)
			{
				// A nonzero ItemCount is looked up in the writer's stringIndex; a missing key
				// leaves phe null.
				info.phe = (String)Writer.stringIndex[picture.ItemCount()];
			}
			Shapes.Add(info);
		}
	}

	/// <summary>
	/// Every item gets an entry in FileEntries, but only items that are not visible get a part.
	/// Supported extensions use the bare file name. Linked or unnamed items get a name built from
	/// lqs() and the loop index, so the item at index 2 uses 2. Other items keep their full
	/// FileName.
	/// </summary>
	private void CollectFiles()
	{
		CacheItem item;
		DocumentProperties2 properties;
		int count = Workbook.lpo().Count;
		for (int i = 0; i < count; i++)
		{
			item = Workbook.lpo().aokl(i);
			properties = new DocumentProperties2();
			properties.ahou = item;

			if (!item.IsVisible)
			{
				if (item.IsSupportedExtension())
				{
					properties.Subject = Path.GetFileName(item.FileName);
					properties.ahow = CreatePartNamed(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17) + properties.Subject);
				}
				else
				{
					if (item.IsLinked || item.FileName == null || item.FileName == RecordTableEnumerator.b("", 17))
					{
						properties.Subject = RecordTableEnumerator.b("", 17) + Workbook.lqs() + RecordTableEnumerator.b("", 17) + i +
							RecordTableEnumerator.b("", 17);
					}
					else
					{
						properties.Subject = item.FileName;
					}
					properties.ahow = CreatePartNamed(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17) + properties.Subject);
				}
			}
			// Here -1 marks "no entry", unlike CollectShapes, which treats 0 that way.
			if (item.GetItemCount() != -1)
			{
				properties.Comments = (String)Writer.stringIndex[item.GetItemCount()];
			}
			FileEntries.Add(properties);
		}
	}

	private void CreateExternalRelationships()
	{
		ExternalRelationships = new WorkbookPackager2(this);
	}

	/// <summary>
	/// True when lpo() holds any item, visible or not.
	/// </summary>
	internal bool HasFileLinks()
	{
		int count = Workbook.lpo().Count;
		if (count > 0)
		{
			return true;
		}
		return false;
	}

	internal bool HasNamedTables()
	{
		for (int i = 0; i < Workbook.lpi().Count; i++)
		{
			if (Workbook.lpi().awwo(i).fyh() == null)
			{
				continue;
			}
			else
				return true;
		}
		return false;
	}

	/// <summary>
	/// Every record in lmn must be a key of the writer's partIndices; a missing key unboxes null
	/// and throws NullReferenceException.
	/// </summary>
	private void RegisterCells()
	{
		if (Workbook.lmn == null)
		{
			return;
		}
		for (int j = 0; j < Workbook.lmn.Count; j++)
		{
			CellRecord14 record = Workbook.lmn.tlb(j);
			int index = (int)Writer.partIndices[record];
			string target = "" + (string)RecordTableEnumerator.b("", 5) + index + (string)RecordTableEnumerator.b("", 5);
			CreatePartNamed("" + (string)RecordTableEnumerator.b("", 5), target);
		}
	}

	private void RegisterExistingParts()
	{
		if (Workbook.lnd == null)
		{
			return;
		}

		ArrayList list = Workbook.lnd.aypj;
		for (int i = 0; i < list.Count; i++)
		{
			PartInfo part = (PartInfo)list[i];
			// abss gets a copy of abst so that FindTarget can match ids from aypc against existing
			// parts.
			part.abss = part.abst;
			RegisterPart(part.abst, part.absu, part.absv);
		}

		list = Workbook.lnd.ayph;
		for (int i = 0; i < list.Count; i++)
		{
			TextHolder holder = (TextHolder)list[i];
			// TextHolder entries are added after all existing ids are reserved, so their new ids
			// cannot clash with them.
			holder.aypy = CreatePartNamed(RecordTableEnumerator.b("", 1), holder.TextThree);
		}
	}

	private void CreateCustomXml()
	{
		CustomXml = new PictureTableWriter(this);
		if (CustomXml.Header == null)
		{
			return;
		}
		CustomXml.Prefix = CreatePartNamed(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8) + CustomXml.Header);
	}

	/// <summary>
	/// Adds one relationship for each distinct ItemCount of the drawing shapes that appears in the
	/// writer's indexedKeys; shapes sharing an ItemCount reuse the first id. When at least one is
	/// added, a part in this sheet points to the packager's RootTarget, named from the writer's
	/// next relation id.
	/// </summary>
	private void CreateLocalRelationships()
	{
		if (Writer.indexedKeys == null || Writer.indexedKeys.Count == 0)
		{
			return;
		}

		this.LocalRelationships = new WorkbookPackager2();
		ItemList2 items = Workbook.lpz().wix();
		if (items == null || items.Count == 0)
		{
			return;
		}

		foreach (DrawingShape shape in items)
		{
			// The cast throws InvalidCastException for any item that is not a PictureShape.
			PictureShape picture = (PictureShape)(object)shape;
			if (!Writer.indexedKeys.ContainsKey(picture.ItemCount()))
			{
				continue;
			}
			if (LocalRelationships.StringRelationIds.ContainsKey(picture.ItemCount()))
			{
				continue;
			}
			string target = RecordTableEnumerator.b("", 2) + (string)Writer.indexedKeys[picture.ItemCount()];
			string id = LocalRelationships.AddRelationship(RecordTableEnumerator.b("", 2), target);
			LocalRelationships.StringRelationIds.Add(picture.ItemCount(), id);
		}

		// If no shape qualified, the packager is replaced with a fresh empty one and no root part
		// is created.
		if (LocalRelationships.Relationships.Count == 0)
		{
			LocalRelationships = new WorkbookPackager2();
		}
		else
		{
			LocalRelationships.RootTarget = RecordTableEnumerator.b("", 2) + CodeTranslator.anil(Writer.NextRelationId()) + RecordTableEnumerator.b("", 2);
			string rootPath = RecordTableEnumerator.b("", 2) + LocalRelationships.RootTarget;
			LocalRelationships.RootRelationshipId = CreatePartNamed(RecordTableEnumerator.b("", 2), rootPath);
		}
	}

	internal bool HasPendingItems()
	{
		return Workbook.loh() != null && Workbook.loh().Count > 0;
	}

	internal bool HasQueuedRelations()
	{
		// Depends on ExternalRelationships, which the constructor always sets.
		return ExternalRelationships.Pictures.Count > 0;
	}

	internal bool HasCustomData()
	{
		if (Workbook.lnd != null)
		{
			return Workbook.lnd.aypa != null;
		}
		return false;
	}

	/// <summary>
	/// Links stays null when lpu() is null or empty. Only link kinds 0 and 1 from axbu get an
	/// external part; kind 1 targets that contain the fixed string get it prepended.
	/// </summary>
	private void CollectLinks()
	{
		if (Workbook.lpu() == null || Workbook.lpu().Count < 1)
		{
			return;
		}

		int count = Workbook.lpu().Count;
		Links = new ArrayList(count);
		for (int i = 0; i < count; i++)
		{
			CellAddress2 address = Workbook.lpu().atup(i);
			Hyperlink link = new Hyperlink();
			link.uro = address;
			link.urp = address.axbu(Context.afos());

			if (link.urp == 0 || link.urp == 1)
			{
				string target = address.axbw().Replace(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17));
				if (link.urp == 1 && target.IndexOf(RecordTableEnumerator.b("", 17)) != -1)
				{
					target = RecordTableEnumerator.b("", 17) + target;
				}
				link.urn = CreateExternalPart(RecordTableEnumerator.b("", 17), target, RecordTableEnumerator.b("", 17));
			}
			Links.Add(link);
		}
	}

	/// <summary>
	/// Keeps the existing id and reserves its number: the first three characters are skipped and
	/// the rest is parsed, so "xyz7" reserves 7, and a non-numeric remainder throws
	/// FormatException.
	/// </summary>
	internal void RegisterPart(string id, string type, string target)
	{
		int number = int.Parse(id.Substring(3, id.Length - 3));
		UsedIds.Add(number);

		PartInfo part = new PartInfo(id, type, target, null);
		Parts.Add(part);
	}

	internal string CreatePartNamed(string type, string target)
	{
		// The three creation methods use different prefixes but one counter, so their numbers
		// never repeat within this writer.
		string id = "" + (string)RecordTableEnumerator.b("", 10) + NextPartId();
		PartInfo part = new PartInfo(id, type, target, null);
		Parts.Add(part);
		return id;
	}

	/// <summary>
	/// Same as CreatePartNamed but returns the PartInfo itself, so the caller can read or change
	/// it.
	/// </summary>
	internal PartInfo AddPartEntry(String type, String target)
	{
		string id = "" + (string)RecordTableEnumerator.b("", 9) + NextPartId();
		PartInfo part = new PartInfo(id, type, target, null);
		Parts.Add(part);
		return part;
	}

	/// <summary>
	/// The only creation path that sets a mode on the part, used for hyperlink targets.
	/// </summary>
	private string CreateExternalPart(string type, string target, string mode)
	{
		string id = "" + (string)RecordTableEnumerator.b("", 13) + NextPartId();
		PartInfo part = new PartInfo(id, type, target, mode);
		Parts.Add(part);
		return id;
	}

	/// <summary>
	/// Increments before testing, then skips reserved numbers. With UsedIds holding 1 and 2 and the
	/// counter at 0, it returns 3, and the next call returns 4.
	/// </summary>
	private int NextPartId()
	{
		PartCounter++;
		while (true)
		{
			int candidate = PartCounter;
			if (!UsedIds.Contains(candidate))
				return candidate;
			PartCounter++;
		}
	}
}

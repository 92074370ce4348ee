/*
 * Builds the relationship records and the list of drawable shapes for one drawing part, from
 * either a chart context or a worksheet writer. Each constructor first copies the source's
 * existing records into Records, then walks its shapes: images, charts and hyperlinks each get a
 * PartInfo record through AddRecord, and the ids are kept in ImageIds, Parts and CellValues.
 * Record numbers are computed from the numeric suffixes already in Records, so existing items must
 * be loaded before new ones are added. nextId tracks shape ids and is raised past any anchor id
 * met while collecting.
 */
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Collections;
using System.Drawing;
using System.IO;

internal class PictureTableWriter
{
	internal string Prefix;
	internal string Header;
	/// <summary>
	/// Every element must be a PartInfo, because NextRecordNumber casts each one outside its try
	/// block.
	/// </summary>
	internal ArrayList Records = new ArrayList();
	/// <summary>
	/// Keyed by a picture's Description() string or by its ItemCount() int, so each image gets one
	/// record however many shapes reuse it.
	/// </summary>
	internal Hashtable ImageIds = new Hashtable();
	/// <summary>
	/// Maps each hyperlink address to the id of its record; a repeated address overwrites the
	/// earlier id.
	/// </summary>
	internal Hashtable CellValues = new Hashtable();
	internal ArrayList Parts = new ArrayList();
	internal WorkbookWriter2 Book;
	internal PackageWriter2 Sheet;
	internal WorkbookContext2 Collection;
	internal Hashtable Lookup;
	internal DrawingShape[] Entries;
	internal int nextId = 1;
	internal ArrayList Pictures = new ArrayList();

	/// <summary>
	/// An anchor id other than -1 is returned as is; otherwise the counter is used and advanced,
	/// e.g. nextId 5 returns 5 and leaves 6.
	/// </summary>
	internal int NextId(DrawingShape shape)
	{
		if (shape.Anchor != null && shape.Anchor.anlk != -1)
		{
			return shape.Anchor.anlk;
		}
		return nextId++;
	}

	internal PictureTableWriter(ContentTypes parts)
	{
		Book = parts.ahpw;
		Collection = parts.ahpq;
		AddItems(Collection.rpv());
		Entries = CollectShapes();
		if (Entries != null && Entries.Length > 0)
		{
			// Header is set only when at least one shape was collected.
			Header = RecordTableEnumerator.b("", 6) + CodeTranslator.anil(Book.NextDrawingId()) + RecordTableEnumerator.b("", 6);
		}
	}

	internal PictureTableWriter(PackageWriter2 writer)
	{
		Sheet = writer;
		Book = writer.ahng;
		Worksheet2 sheet = writer.Workbook;
		// A chart sheet gets a single chart part and always a Header; other sheets follow the same
		// path as the chart-context constructor.
		if (sheet.lon() == SheetKind2.Chart)
		{
			WorkbookContext2 chart = sheet.lpe().amnw(0);
			AddPart(chart);
			Header = RecordTableEnumerator.b("", 16) + CodeTranslator.anil(Book.NextDrawingId()) + RecordTableEnumerator.b("", 16);
		}
		else
		{
			AddItems(sheet.lqq());
			Entries = CollectShapes();
			if (Entries != null && Entries.Length > 0)
			{
				Header = RecordTableEnumerator.b("", 16) + CodeTranslator.anil(Book.NextDrawingId()) + RecordTableEnumerator.b("", 16);
			}
		}
		// Callers must allow for ImageIds being null when the sheet produced no records at all.
		if (Records.Count == 0)
		{
			ImageIds = null;
		}
	}

	private void AddItems(ItemList2 items)
	{
		if (items == null)
		{
			return;
		}
		ArrayList list = items.vyw();
		if (list == null || list.Count <= 0)
		{
			return;
		}
		Records.AddRange(list);
	}

	/// <summary>
	/// Returns null for null or empty data; Image.FromStream throws if the bytes are not a
	/// decodable image. The file name combines the next sheet id with the decoded format.
	/// </summary>
	internal string RegisterImage(byte[] data)
	{
		int num = 0;
		if (data == null || data.Length == 0)
		{
			return null;
		}
		EmbeddedPart part = new EmbeddedPart();
		part.ahpy = data;
		Image image = Image.FromStream(new MemoryStream(data));
		part.ahpz = CodeTranslator.BuildImageFileName(RecordTableEnumerator.b("", num), Book.NextSheetId(), image.RawFormat);
		Pictures.Add(part);
		part.ahqa = AddRecord(RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num) + part.ahpz, null);
		return part.ahqa;
	}

	private ItemList2 GetItems()
	{
		if (Collection != null)
		{
			return Collection.rpv();
		}
		return Sheet.Workbook.lqq();
	}

	/// <summary>
	/// Shapes whose anchor has anle set are skipped entirely; so are pictures with non-empty fyh(),
	/// and pictures whose nonzero ItemCount() is missing from Book.stringIndex, which then get no
	/// hyperlink record either. Records for images, charts and hyperlinks are added before the
	/// IsTagDefault check, so a skipped tag-default shape still leaves its records.
	/// </summary>
	private DrawingShape[] CollectShapes()
	{
		int num = 18;
		ItemList2 items = GetItems();
		if (items == null || items.Count == 0)
		{
			return null;
		}
		int count = items.Count;
		DrawingShape[] shapes = new DrawingShape[count];
		int found = 0;
		IEnumerator enumerator = items.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				DrawingShape shape = (DrawingShape)enumerator.Current;
				if (shape.Anchor != null && shape.Anchor.anle != null)
				{
					continue;
				}
				if (shape.GetAlignment() == NodeKind.Picture)
				{
					PictureShape picture = (PictureShape)shape;
					if (picture.fyh() != null && picture.fyh().Length > 0)
					{
						continue;
					}
					if (shape.Anchor == null || shape.Anchor.anlj == null)
					{
						if (picture.HasBorder())
						{
							if (!ImageIds.ContainsKey(picture.Description()))
							{
								string id = AddRecord(RecordTableEnumerator.b("", num), picture.Description(), RecordTableEnumerator.b("", num));
								ImageIds.Add(picture.Description(), id);
							}
						}
						else if (picture.ItemCount() == 0)
						{
							if (!ImageIds.ContainsKey(picture.ItemCount()))
							{
								string target = RecordTableEnumerator.b("", num);
								string id = AddRecord(RecordTableEnumerator.b("", num), target, null);
								ImageIds.Add(picture.ItemCount(), id);
							}
						}
						else
						{
							if (!Book.stringIndex.ContainsKey(picture.ItemCount()))
							{
								continue;
							}
							if (!ImageIds.ContainsKey(picture.ItemCount()))
							{
								string target = RecordTableEnumerator.b("", num) + (string)Book.stringIndex[picture.ItemCount()];
								string id = AddRecord(RecordTableEnumerator.b("", num), target, null);
								ImageIds.Add(picture.ItemCount(), id);
							}
						}
					}
					AddHyperlink(picture.Hyperlink());
				}
				else if (shape.GetAlignment() == NodeKind.Chart)
				{
					WorkbookContext2 chart = ((BaseRecord)shape).TargetAccessor();
					AddPart(chart);
				}
				if (shape.Hyperlink() != null)
				{
					AddHyperlink(shape.Hyperlink());
				}
				if (shape.IsTagDefault())
				{
					continue;
				}
				// Only these shape kinds, or shapes accepted by angw, reach the returned array.
				if (CodeTranslator.angw(shape)
					|| shape.GetAlignment() == NodeKind.Picture
					|| shape.GetAlignment() == NodeKind.Chart
					|| shape.GetAlignment() == NodeKind.Text
					|| shape.GetAlignment() == NodeKind.Group
					|| shape.GetAlignment() == NodeKind.Control
					|| shape.GetAlignment() == NodeKind.OfficeArt
					|| shape.GetAlignment() == NodeKind.Polygon)
				{
					shapes[found++] = shape;
					UpdateNextId(shape);
				}
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		// The working array is sized for every item and trimmed here, e.g. 4 items with 2 kept
		// gives a length-2 result.
		DrawingShape[] result = new DrawingShape[found];
		Array.Copy(shapes, result, found);
		return result;
	}

	/// <summary>
	/// Keeps nextId above every anchor id seen: anlk 7 with nextId 3 makes it 8, while anlk 2 or -1
	/// leaves it unchanged.
	/// </summary>
	private void UpdateNextId(DrawingShape shape)
	{
		if (shape.Anchor == null)
		{
			return;
		}
		if (shape.Anchor.anlk < nextId)
		{
			return;
		}
		nextId = shape.Anchor.anlk + 1;
	}

	/// <summary>
	/// Increments the book-wide counter abua first, so each part's number in its target is unique
	/// across the workbook.
	/// </summary>
	private void AddPart(WorkbookContext2 context)
	{
		int num = 19;
		ContentTypes part = new ContentTypes(Book, context);
		Book.abua++;
		part.ahpr = Book.abua;
		string target = RecordTableEnumerator.b("", num) + CodeTranslator.anil(part.ahpr) + RecordTableEnumerator.b("", num);
		part.ahpu = AddRecord(RecordTableEnumerator.b("", num), target, null);
		Parts.Add(part);
	}

	/// <summary>
	/// True only when the sheet has lnd.ayoz and at least one Control shape whose anchor has anlj
	/// set.
	/// </summary>
	internal bool HasMatchingEntry(Worksheet2 sheet)
	{
		if (sheet.lnd == null || sheet.lnd.ayoz == null)
		{
			return false;
		}
		ItemList2 items = sheet.lqq();
		int count = items.Count;
		if (count == 0)
		{
			return false;
		}
		for (int i = 0; i < count; i++)
		{
			DrawingShape shape = items.vza(i);
			if (shape == null)
			{
				continue;
			}
			if (shape.GetAlignment() != NodeKind.Control)
			{
				continue;
			}
			if (shape.Anchor == null || shape.Anchor.anlj == null)
			{
				continue;
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Kinds 0 and 1 get a record with a mode argument, and kind 1 targets may get an extra prefix;
	/// any other kind gets a prefixed target and a null mode.
	/// </summary>
	private void AddHyperlink(CellAddress2 address)
	{
		int num = 13;
		if (address == null)
		{
			return;
		}
		string id = null;
		int kind = address.axbu(Book.abtr.afos());
		if (kind == 0 || kind == 1)
		{
			string target = address.axbw().Replace(RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num));
			if (kind == 1 && target.IndexOf(RecordTableEnumerator.b("", num)) != -1)
			{
				target = RecordTableEnumerator.b("", num) + target;
			}
			id = AddRecord(RecordTableEnumerator.b("", num), target, RecordTableEnumerator.b("", num));
		}
		else
		{
			id = AddRecord(RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num) + address.axbw(), null);
		}
		CellValues[address] = id;
	}

	internal string AddRecord(string type, string target, string mode)
	{
		int num = 12;
		string id = RecordTableEnumerator.b("", num) + NextRecordNumber();
		PartInfo record = new PartInfo(id, type, target, mode);
		Records.Add(record);
		return id;
	}

	/// <summary>
	/// Starts from Records.Count and takes the largest numeric suffix after the first three
	/// characters of each id; ids that fail to parse are ignored. An empty list gives 1; ids ending
	/// 5 and 1 in a two-item list give 6.
	/// </summary>
	private int NextRecordNumber()
	{
		int max = Records.Count;
		int count = Records.Count;
		for (int i = 0; i < count; i++)
		{
			PartInfo record = (PartInfo)Records[i];
			try
			{
				int value = CodeTranslator.anin(record.abst.Substring(3));
				if (value > max)
				{
					max = value;
				}
			}
			catch
			{
			}
		}
		return max + 1;
	}
}

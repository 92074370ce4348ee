/*
 * Holds the title, header, footer, prefix, suffix and FileSource options for one export.
 */
#pragma warning disable 1591

using MellaRio.Core.Spreadsheet.Collections;

namespace MellaRio.Core
{
	internal class RecordWriter5
	{
		internal string HeadMarkup;

		internal string BodyMarkup;

		internal PackageWriter Workbook;

		internal SheetPartWriter SheetSource;

		internal WorkbookContext2 Sheet;

		internal System.Collections.Hashtable ImageCache;

		internal ShapeRecord[] Records;

		/// <summary>
		/// Returns the shape's own Fill.Index when it is set (not -1); otherwise it hands out
		/// IndexCounter and advances it. After CollectRecords has run, every value handed out this
		/// way is above the indexes of the kept records.
		/// </summary>
		internal int NextIndex(ShapeRecord A_0)
		{
			int a;
			if (A_0.Fill == null || A_0.Fill.Index == -1)
			{
				a = IndexCounter;
				IndexCounter = a + 1;
				return a;
			}
			return A_0.Fill.Index;
		}

		internal System.Collections.ArrayList PendingEntries = new System.Collections.ArrayList();

		internal System.Collections.Hashtable LabelMap = new System.Collections.Hashtable();

		internal System.Collections.Hashtable ValueMap = new System.Collections.Hashtable();

		internal System.Collections.ArrayList Pages = new System.Collections.ArrayList();

		/// <summary>
		/// Starts at 1, and UpdateIndexCounter raises it; for example, kept indexes 3 and 7 leave
		/// it at 8.
		/// </summary>
		internal int IndexCounter = 1;

		internal System.Collections.ArrayList Images = new System.Collections.ArrayList();

		internal RecordWriter5(PageEntry A_0)
		{
			Workbook = A_0.Package;
			Sheet = A_0.Sheet;
			// Entries already pending on the shape collection are copied in first, so
			// NextEntryNumber counts them when it numbers later entries.
			AddPendingEntries(Sheet.GetShapes());
			Records = CollectRecords();
			// BodyMarkup is set only when at least one record survives filtering; otherwise it
			// stays null.
			if (Records != null && Records.Length > 0)
			{
				BodyMarkup = RecordTableEnumerator.b("", 9) + ValueConverter2.FormatInt(Workbook.NextDrawingId()) + RecordTableEnumerator.b("", 9);
			}
		}

		internal RecordWriter5(SheetPartWriter A_0)
		{
			SheetSource = A_0;
			Workbook = A_0.Package;
			SheetContext3 sheet = A_0.Workbook;
			// A chart sheet is written as its first page, through AddPage, instead of through its
			// shapes.
			if (sheet.GetSheetType() == SheetType.ChartSheet)
			{
				WorkbookContext2 page = sheet.GetPages().GetItem(0);
				AddPage(page);
				BodyMarkup = RecordTableEnumerator.b("", 6) + ValueConverter2.FormatInt(Workbook.NextDrawingId()) + RecordTableEnumerator.b("", 6);
			}
			else
			{
				AddPendingEntries(sheet.GetShapes());
				ShapeRecord[] array = (Records = CollectRecords());
				if (array != null && array.Length > 0)
				{
					BodyMarkup = RecordTableEnumerator.b("", 6) + ValueConverter2.FormatInt(Workbook.NextDrawingId()) + RecordTableEnumerator.b("", 6);
				}
			}
			// Only this constructor clears LabelMap, so it can be null here but never after the
			// PageEntry constructor.
			if (PendingEntries.Count == 0)
			{
				LabelMap = null;
			}
		}

		private void AddPendingEntries(ShapeCollection A_0)
		{
			if (A_0 == null)
			{
				return;
			}
			System.Collections.ArrayList arrayList = A_0.GetPendingEntries();
			if (arrayList != null && arrayList.Count > 0)
			{
				PendingEntries.AddRange(arrayList);
			}
		}

		internal string SaveImage(byte[] A_0)
		{
			// Null or empty data returns null and queues nothing.
			if (A_0 == null || A_0.Length == 0)
			{
				return null;
			}
			BinaryItem item = new BinaryItem();
			item.Data = A_0;
			// The bytes are decoded only to read RawFormat for the generated file name.
			System.Drawing.Image image = System.Drawing.Image.FromStream(new System.IO.MemoryStream(A_0));
			item.FileName = ValueConverter2.BuildImageName(RecordTableEnumerator.b("", 15), Workbook.AllocateUniqueId(), image.RawFormat);
			Images.Add(item);
			item.RelationId = AddEntry(RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15) + item.FileName, null);
			return item.RelationId;
		}

		private ShapeCollection GetShapeCollection()
		{
			// Sheet is set only by the PageEntry constructor; the SheetSource path serves the
			// SheetPartWriter constructor.
			if (Sheet != null)
			{
				return Sheet.GetShapes();
			}
			return SheetSource.Workbook.GetShapes();
		}

		/// <summary>
		/// Returns null rather than an empty array for a null or empty collection; otherwise it
		/// returns a trimmed array of the kept shapes.
		/// </summary>
		private ShapeRecord[] CollectRecords()
		{
			ShapeCollection shapes = GetShapeCollection();
			if (shapes == null)
			{
				return null;
			}
			if (shapes.Count == 0)
			{
				return null;
			}
			int count = shapes.Count;
			ShapeRecord[] array = new ShapeRecord[count];
			int num = 0;
			foreach (ShapeRecord item in shapes)
			{
				if (item.Fill != null && item.Fill.Source != null)
				{
					continue;
				}
				if (item.GetState() == RecordKind2.Link)
				{
					CellEntry5 entry = (CellEntry5)item;
					// A link shape with non-empty text is skipped entirely: it queues nothing and
					// is not kept.
					if (entry.GetText() != null && entry.GetText().Length > 0)
					{
						continue;
					}
					if (item.Fill == null || item.Fill.Link == null)
					{
						// LabelMap is keyed by label or target id, so each distinct key queues
						// exactly one entry.
						if (entry.HasLabel())
						{
							if (!LabelMap.ContainsKey(entry.GetLabel()))
							{
								string value = AddEntry(RecordTableEnumerator.b("", 14), entry.GetLabel(), RecordTableEnumerator.b("", 14));
								LabelMap.Add(entry.GetLabel(), value);
							}
						}
						else if (entry.GetTargetId() != 0)
						{
							// A target id that is missing from Workbook.BookmarkMap drops the
							// shape altogether.
							if (!Workbook.BookmarkMap.ContainsKey(entry.GetTargetId()))
							{
								continue;
							}
							if (!LabelMap.ContainsKey(entry.GetTargetId()))
							{
								string value2 = RecordTableEnumerator.b("", 14) + (string)Workbook.BookmarkMap[entry.GetTargetId()];
								string value3 = AddEntry(RecordTableEnumerator.b("", 14), value2, null);
								LabelMap.Add(entry.GetTargetId(), value3);
							}
						}
						else if (!LabelMap.ContainsKey(entry.GetTargetId()))
						{
							string text = RecordTableEnumerator.b("", 14);
							string value4 = AddEntry(RecordTableEnumerator.b("", 14), text, null);
							LabelMap.Add(entry.GetTargetId(), value4);
						}
					}
					AddFormatting(entry.GetTextBody());
				}
				else if (item.GetState() == RecordKind2.None2)
				{
					EmbeddedRecord record = (EmbeddedRecord)item;
					AddPage(record.PublicRecord());
				}
				if (item.GetTextBody() != null)
				{
					AddFormatting(item.GetTextBody());
				}
				// Shapes whose parent is active still register their entries above but are left
				// out of Records.
				if (item.ParentIsActive())
				{
					continue;
				}
				if (ValueConverter2.IsSupported(item) || item.GetState() == RecordKind2.Link || item.GetState() == RecordKind2.None2 || item.GetState() == RecordKind2.Picture || item.GetState() == RecordKind2.Empty || item.GetState() == RecordKind2.Label || item.GetState() == RecordKind2.Comment || item.GetState() == RecordKind2.Shape)
				{
					array[num++] = item;
					UpdateIndexCounter(item);
				}
			}
			// Copying into an array of length num trims the unused slots left by skipped shapes.
			ShapeRecord[] array2 = new ShapeRecord[num];
			System.Array.Copy(array, array2, num);
			return array2;
		}

		private void UpdateIndexCounter(ShapeRecord A_0)
		{
			if (A_0.Fill == null)
			{
				return;
			}
			// Example: an index of 5 with a counter of 3 raises the counter to 6; an index of 2
			// leaves it unchanged.
			if (A_0.Fill.Index >= IndexCounter)
			{
				IndexCounter = A_0.Fill.Index + 1;
			}
		}

		private void AddPage(WorkbookContext2 A_0)
		{
			PageEntry page = new PageEntry(Workbook, A_0);
			// RowOffset lives on the shared package and is incremented before use, so each page
			// gets the next number.
			Workbook.RowOffset++;
			page.Index = Workbook.RowOffset;
			string text = RecordTableEnumerator.b("", 5) + ValueConverter2.FormatInt(page.Index) + RecordTableEnumerator.b("", 5);
			page.RelationId = AddEntry(RecordTableEnumerator.b("", 5), text, null);
			Pages.Add(page);
		}

		/// <summary>
		/// Returns true only when the drawing and its root exist and some Label shape has a
		/// Fill.Link; null items are skipped.
		/// </summary>
		internal bool CanWriteNode(SheetContext3 A_0)
		{
			if (A_0.Drawing == null)
			{
				return false;
			}
			if (A_0.Drawing.Root == null)
			{
				return false;
			}
			ShapeCollection shapes = A_0.GetShapes();
			int count = shapes.Count;
			if (count == 0)
			{
				return false;
			}
			for (int i = 0; i < count; i++)
			{
				ShapeRecord shape = shapes.GetItem(i);
				if (shape == null)
				{
					continue;
				}
				if (shape.GetState() != RecordKind2.Label)
				{
					continue;
				}
				if (shape.Fill == null)
				{
					continue;
				}
				if (shape.Fill.Link != null)
				{
					return true;
				}
			}
			return false;
		}

		private void AddFormatting(CellFormatting A_0)
		{
			if (A_0 == null)
			{
				return;
			}
			string value;
			// The mode comes from the workbook settings; modes 0 and 1 share the first branch, and
			// every other mode takes the prefixed form.
			int num = A_0.GetMode(Workbook.Workbook.GetSettings());
			if (num == 0 || num == 1)
			{
				string text = A_0.GetText().Replace(RecordTableEnumerator.b("", 10), RecordTableEnumerator.b("", 10));
				if (num == 1 && text.IndexOf(RecordTableEnumerator.b("", 10)) != -1)
				{
					text = RecordTableEnumerator.b("", 10) + text;
				}
				value = AddEntry(RecordTableEnumerator.b("", 10), text, RecordTableEnumerator.b("", 10));
			}
			else
			{
				value = AddEntry(RecordTableEnumerator.b("", 10), RecordTableEnumerator.b("", 10) + A_0.GetText(), null);
			}
			// Keyed by the CellFormatting instance, so a later call for the same instance
			// overwrites the stored id.
			ValueMap[A_0] = value;
		}

		internal string AddEntry(string A_0, string A_1, string A_2)
		{
			// The returned id is the string from RecordTableEnumerator.b followed by the next
			// entry number.
			string text = RecordTableEnumerator.b("", 16) + NextEntryNumber();
			PartEntry value = new PartEntry(text, A_0, A_1, A_2);
			PendingEntries.Add(value);
			return text;
		}

		private int NextEntryNumber()
		{
			// Starts from the entry count and raises it to the largest number parsed from each id
			// after its first three characters; ids that fail to parse are ignored. Example: three
			// entries ending in 1, 2 and 7 yield 8, while three unparseable ids yield 4.
			int num = PendingEntries.Count;
			int i = PendingEntries.Count;
			for (int j = 0; j < i; j++)
			{
				PartEntry entry = (PartEntry)PendingEntries[j];
				try
				{
					int num2 = ValueConverter2.ParseInt(entry.Id.Substring(3));
					if (num2 > num)
					{
						num = num2;
					}
				}
				catch
				{
				}
			}
			return num + 1;
		}
	}
}

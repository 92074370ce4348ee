/*
 * Gathers what one sheet's drawing export needs: the exportable shapes, the chart sub-parts, the
 * images and a list of PartEntry records whose ids are a fixed prefix plus a number. Each
 * constructor first copies the sheet's existing entries through ImportEntries and then runs
 * CollectCells. CollectCells adds new entries through AddEntry, AddPart and ResolveRange, so every
 * generated id is numbered after the ids already in Entries. MaxIndex is raised while shapes are
 * collected, which lets AssignIndex later hand out numbers above any shape's existing Fill.Id.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using MellaRio.Core.Spreadsheet.Collections;

internal class ExportContext2
{
	internal string Label;
	internal string OutputText;
	internal PackageWriter Book;
	internal NameTable2 Source;
	internal Workbook5 Sheet;
	internal Hashtable Aliases;
	internal WorksheetShapeBase[] Cells;

	/// <summary>
	/// Keeps a shape's own Fill.Id when it has one; otherwise returns MaxIndex and then increments
	/// it. For example, with shape ids 3 and 5, UpdateMaxIndex leaves MaxIndex at 6, so the next
	/// two shapes without ids get 6 and then 7.
	/// </summary>
	internal int AssignIndex(WorksheetShapeBase shape)
	{
		if (shape.Fill == null || shape.Fill.Id == -1)
		{
			return MaxIndex++;
		}
		return shape.Fill.Id;
	}

	internal ArrayList Entries = new ArrayList();
	/// <summary>
	/// Keys are picture source paths or image indexes, so repeated pictures reuse a single entry.
	/// </summary>
	internal Hashtable ReferenceIds = new Hashtable();
	/// <summary>
	/// Maps each resolved CellRange2 to its entry id. A later resolve of the same range overwrites
	/// the id.
	/// </summary>
	internal Hashtable ResolvedValues = new Hashtable();
	internal ArrayList Pages = new ArrayList();
	internal int MaxIndex = 1;
	internal ArrayList Images = new ArrayList();

	internal ExportContext2(SharedStringTable A_0)
	{
		Book = A_0.Package;
		Sheet = A_0.Sheet;
		ImportEntries(Sheet.GetShapes());
		Cells = CollectCells();
		if (Cells != null && Cells.Length > 0)
		{
			OutputText = RecordTableEnumerator.b("", 5) + ValueConverter2.ToText(Book.NextChartId()) + RecordTableEnumerator.b("", 5);
		}
	}

	internal ExportContext2(NameTable2 A_0)
	{
		Source = A_0;
		Book = A_0.Package;
		Workbook4 sheet = A_0.Sheet;
		if (sheet.GetSheetKind() == SheetKind.Chart)
		{
			Workbook5 outputRecord = sheet.GetCharts().GetChart(0);
			AddPart(outputRecord);
			OutputText = RecordTableEnumerator.b("", 19) + ValueConverter2.ToText(Book.NextChartId()) + RecordTableEnumerator.b("", 19);
		}
		else
		{
			ImportEntries(sheet.GetShapes());
			Cells = CollectCells();
			if (Cells != null && Cells.Length > 0)
			{
				OutputText = RecordTableEnumerator.b("", 19) + ValueConverter2.ToText(Book.NextChartId()) + RecordTableEnumerator.b("", 19);
			}
		}
		// Runs after CollectCells, so a sheet that produced no entries ends with a null
		// ReferenceIds.
		if (Entries.Count == 0)
		{
			ReferenceIds = null;
		}
	}

	private void ImportEntries(ShapeCollectionBase A_0)
	{
		if (A_0 == null)
		{
			return;
		}
		ArrayList list = A_0.GetEntries();
		if (list != null && list.Count > 0)
		{
			Entries.AddRange(list);
		}
	}

	/// <summary>
	/// Returns null for empty input. Image.FromStream decodes the bytes only to read RawFormat,
	/// which chooses the file name, and it throws if the bytes are not an image.
	/// </summary>
	internal string RegisterImage(byte[] A_0)
	{
		if (A_0 == null || A_0.Length == 0)
		{
			return null;
		}
		ImageEntry emu = new ImageEntry();
		emu.Data = A_0;
		Image image = Image.FromStream(new MemoryStream(A_0));
		emu.FileName = ValueConverter2.GetImageName(RecordTableEnumerator.b("", 19), Book.NextUniqueId(), image.RawFormat);
		Images.Add(emu);
		emu.Id = AddEntry(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19) + emu.FileName, null);
		return emu.Id;
	}

	private ShapeCollectionBase GetShapes()
	{
		if (Sheet != null)
		{
			return Sheet.GetShapes();
		}
		return Source.Sheet.GetShapes();
	}

	private WorksheetShapeBase[] CollectCells()
	{
		ShapeCollectionBase shapes = GetShapes();
		if (shapes == null || shapes.Count == 0)
		{
			return null;
		}
		WorksheetShapeBase[] found = new WorksheetShapeBase[shapes.Count];
		int count = 0;
		// Shapes with their own Fill.Data are skipped. Pictures with embedded image data are
		// skipped too. Other pictures without a Fill.Link get an entry keyed by source path if
		// they are external, or by image index, where a nonzero index counts only when
		// Book.PartNames has it.
		foreach (WorksheetShapeBase shape in shapes)
		{
			if (shape.Fill != null && shape.Fill.Data != null)
			{
				continue;
			}
			if (shape.GetKind() == FormatKind2.Picture)
			{
				PageLayoutHost picture = (PageLayoutHost)shape;
				if (picture.GetImageData() != null && picture.GetImageData().Length > 0)
				{
					continue;
				}
				if (shape.Fill == null || shape.Fill.Link == null)
				{
					if (picture.IsExternal())
					{
						if (!ReferenceIds.ContainsKey(picture.GetSourcePath()))
						{
							string text2 = AddEntry(RecordTableEnumerator.b("", 14), picture.GetSourcePath(), RecordTableEnumerator.b("", 14));
							ReferenceIds.Add(picture.GetSourcePath(), text2);
						}
					}
					else if (picture.GetImageIndex() == 0)
					{
						if (!ReferenceIds.ContainsKey(picture.GetImageIndex()))
						{
							string target = RecordTableEnumerator.b("", 14);
							string text4 = AddEntry(RecordTableEnumerator.b("", 14), target, null);
							ReferenceIds.Add(picture.GetImageIndex(), text4);
						}
					}
					else
					{
						if (!Book.PartNames.ContainsKey(picture.GetImageIndex()))
						{
							continue;
						}
						if (!ReferenceIds.ContainsKey(picture.GetImageIndex()))
						{
							string value = RecordTableEnumerator.b("", 14) + (string)Book.PartNames[picture.GetImageIndex()];
							string text4 = AddEntry(RecordTableEnumerator.b("", 14), value, null);
							ReferenceIds.Add(picture.GetImageIndex(), text4);
						}
					}
				}
				ResolveRange(picture.GetRange());
			}
			else if (shape.GetKind() == FormatKind2.Chart)
			{
				AddPart(((ChartShape)shape).GetChart());
			}
			if (shape.GetRange() != null)
			{
				ResolveRange(shape.GetRange());
			}
			// Hidden shapes still add their entries above but are left out of the returned array.
			if (shape.IsHidden())
			{
				continue;
			}
			if (ValueConverter2.IsExportable(shape)
				|| shape.GetKind() == FormatKind2.Picture
				|| shape.GetKind() == FormatKind2.Chart
				|| shape.GetKind() == FormatKind2.TextBox
				|| shape.GetKind() == FormatKind2.Rectangle
				|| shape.GetKind() == FormatKind2.Control
				|| shape.GetKind() == FormatKind2.Oval
				|| shape.GetKind() == FormatKind2.Comment)
			{
				found[count++] = shape;
				UpdateMaxIndex(shape);
			}
		}
		// Trims the array, which was sized for every shape, down to the shapes actually kept.
		WorksheetShapeBase[] result = new WorksheetShapeBase[count];
		Array.Copy(found, result, count);
		return result;
	}

	private void UpdateMaxIndex(WorksheetShapeBase A_0)
	{
		// Only ids at or above the current MaxIndex raise it, so MaxIndex ends one past the
		// largest Fill.Id seen.
		if (A_0.Fill == null || A_0.Fill.Id < MaxIndex)
		{
			return;
		}
		MaxIndex = A_0.Fill.Id + 1;
	}

	private void AddPart(Workbook5 A_0)
	{
		SharedStringTable dirS = new SharedStringTable(Book, A_0);
		// Book.BaseIndex is shared by the whole package, so each chart part gets a number that no
		// other part has, even across sheets.
		Book.BaseIndex++;
		dirS.Index = Book.BaseIndex;
		string insertStr = RecordTableEnumerator.b("", 10) + ValueConverter2.ToText(dirS.Index) + RecordTableEnumerator.b("", 10);
		dirS.PartName = AddEntry(RecordTableEnumerator.b("", 10), insertStr, null);
		Pages.Add(dirS);
	}

	/// <summary>
	/// True only when the drawing has a root and some Control shape carries a Fill.Link.
	/// </summary>
	internal bool HasContent(Workbook4 A_0)
	{
		if (A_0.Drawing == null || A_0.Drawing.Root == null)
		{
			return false;
		}
		ShapeCollectionBase valueList = A_0.GetShapes();
		int num = valueList.Count;
		for (int i = 0; i < num; i++)
		{
			WorksheetShapeBase obtainParameters = valueList.GetItem(i);
			if (obtainParameters != null && obtainParameters.GetKind() == FormatKind2.Control && obtainParameters.Fill != null && obtainParameters.Fill.Link != null)
			{
				return true;
			}
		}
		return false;
	}

	private void ResolveRange(CellRange2 A_0)
	{
		if (A_0 == null)
		{
			return;
		}
		string id;
		int kind = A_0.GetReferenceKind(Book.Workbook.GetFullName());
		// Reference kinds 0 and 1 give an entry with a third value. Any other kind stores the
		// prefixed address with a null third value.
		if (kind == 0 || kind == 1)
		{
			string address = A_0.GetAddress().Replace(RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5));
			if (kind == 1 && address.IndexOf(RecordTableEnumerator.b("", 5)) != -1)
			{
				address = RecordTableEnumerator.b("", 5) + address;
			}
			id = AddEntry(RecordTableEnumerator.b("", 5), address, RecordTableEnumerator.b("", 5));
		}
		else
		{
			id = AddEntry(RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5) + A_0.GetAddress(), null);
		}
		ResolvedValues[A_0] = id;
	}

	internal string AddEntry(string A_0, string A_1, string A_2)
	{
		string id = RecordTableEnumerator.b("", 8) + NextEntryIndex();
		PartEntry entry = new PartEntry(id, A_0, A_1, A_2);
		Entries.Add(entry);
		return id;
	}

	/// <summary>
	/// Starts from the entry count and raises it to the largest number parsed from an id after its
	/// first three characters. Ids that fail to parse are ignored. With ids numbered 1, 2 and 7,
	/// the count 3 becomes 7 and the method returns 8.
	/// </summary>
	private int NextEntryIndex()
	{
		int max = Entries.Count;
		int count = Entries.Count;
		for (int i = 0; i < count; i++)
		{
			PartEntry entry = (PartEntry)Entries[i];
			try
			{
				int number = ValueConverter2.ParseNumber(entry.Id.Substring(3));
				if (number > max)
				{
					max = number;
				}
			}
			catch
			{
			}
		}
		return max + 1;
	}
}

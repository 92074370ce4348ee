/*
 * Collects the per-sheet formatting and layout data that a workbook writer needs for one sheet.
 * The constructor adds a main format and a main metrics entry to the shared workbook lists, and
 * WriteParts then runs the remaining steps in a fixed order. Those steps match each cell and block
 * against existing workbook entries and record names by id, then build merged-range spans with
 * resolved styles, parse the six header and footer texts and merge their fonts into the workbook's
 * DataItems list, collect non-comment shape anchors, and add secondary entries for row and column
 * breaks. A caller then reads the results through lookups keyed by row and column; several of
 * these remove entries as they go, so queries must move forward row by row.
 */
using System;

internal class CellData5
{
	#region Fields
	/// <summary>
	/// Default format for this sheet; cells that match it get no entry in FormatNames, so
	/// GetCachedName falls back to its name.
	/// </summary>
	internal CellFormat9 MainFormat;
	internal FontMetrics MainDrawing;
	internal CellFormat9 SecondarySheet;
	internal FontMetrics SecondaryDrawing;
	internal System.Collections.ArrayList TextValues;
	internal System.Collections.ArrayList NumberValues;
	/// <summary>
	/// Block id to metrics name, for blocks that did not match MainDrawing.
	/// </summary>
	internal System.Collections.Hashtable DrawingNames;
	/// <summary>
	/// Cell id to format name, for cells that did not match MainFormat.
	/// </summary>
	internal System.Collections.Hashtable FormatNames;
	internal WorkbookContext Model;
	internal CellGrid Namer;
	internal ChartModel Workbook;
	internal string ModelName;
	internal string ReferenceName;
	/// <summary>
	/// ColumnSpan per merged range, shrunk by the lookup methods as rows pass.
	/// </summary>
	internal System.Collections.ArrayList Spans;
	internal bool HasHeader;
	internal bool HasLinks;
	/// <summary>
	/// Each of these arrays has three slots, one per text index 0 to 2, and stays null until some
	/// text at that index parses to values.
	/// </summary>
	internal System.Collections.ArrayList[] RowRanges;
	internal System.Collections.ArrayList[] ColumnRanges;
	internal System.Collections.ArrayList[] LeftRanges;
	internal System.Collections.ArrayList[] RightRanges;
	internal System.Collections.ArrayList Anchors;

	#endregion
	#region Constructors
	/// <summary>
	/// The number passed to each new entry is Count + 1 taken before the Add, which equals its
	/// one-based position in the shared list. The same position is appended to its name after the
	/// Add.
	/// </summary>
	internal CellData5(ChartModel workbook, WorkbookContext model)
	{
		this.Workbook = workbook;
		this.Model = model;
		this.ModelName = CorrectName(model.GetName());
		this.Namer = model.GetGrid();
		this.DrawingNames = new System.Collections.Hashtable();
		this.FormatNames = new System.Collections.Hashtable();
		this.MainFormat = new CellFormat9(this.Namer, workbook.Formats.Count + 1);
		workbook.Formats.Add(this.MainFormat);

		this.MainFormat.SetName(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("NAdLB0vviDeEcz.aXyIzIet83bcj[c[cd.xhj4", 11) + this.Workbook.Formats.Count);

		this.MainDrawing = new FontMetrics(this.Namer, workbook.Metrics.Count + 1);
		workbook.Metrics.Add(this.MainDrawing);
		this.MainDrawing.SetName(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("NAdLB0vviDeEcz.aXyIzIet83bcj[c[cd.xhj4", 11) + workbook.Metrics.Count);

		this.ReferenceName = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
		// Writes the corrected name back, so the model and ModelName agree from here on.
		model.SetName(this.ModelName);
	}
	#endregion

	/// <summary>
	/// Replaces each ASCII punctuation character except '_' with '_'; letters, digits, space, '_'
	/// and non-ASCII characters are kept. For example, "Q1/Sales (EU)" becomes "Q1_Sales _EU_".
	/// </summary>
	private string CorrectName(string name)
	{
		char[] newName = name.ToCharArray();
		for (int nameIndex = 0; nameIndex < newName.Length; nameIndex++)
		{
			char c = newName[nameIndex];
			if ((c >= '!' && c <= '/') || (c >= ':' && c <= '@')
				|| (c >= '[' && c <= '^') || c == '`'
				|| (c >= '{' && c <= '~'))
			{
				newName[nameIndex] = '_';
			}
		}
		return new string(newName);
	}

	/// <summary>
	/// Returns the format name recorded by RegisterShapes, or the main format's name for ids with
	/// no entry.
	/// </summary>
	internal string GetCachedName(int index)
	{
		object name = this.FormatNames[index];
		if (name != null)
			return (string)name;
		return this.MainFormat.GetName();
	}

	internal string GetDrawingName(int index)
	{
		object name = this.DrawingNames[index];
		if (name != null)
			return (string)name;
		return this.MainDrawing.GetName();
	}

	/// <summary>
	/// The order matters: the name maps must exist before the writer asks for names. LinkCells runs
	/// last, so the secondary format and metrics are added to the workbook lists after any entries
	/// created for individual cells.
	/// </summary>
	internal void WriteParts(ChartModel workbook)
	{
		RegisterShapes(this.Namer.CellStore());
		RegisterCharts(this.Namer.Cells());
		BuildSpans();
		WriteRanges();
		BuildAnchors();
		LinkCells(workbook);
	}

	internal void LinkCells(ChartModel workbook)
	{
		// When row breaks exist, one secondary format is added and the capacity of each non-null
		// break is gathered into TextValues. The column-break branch below does the same with
		// positions gathered into NumberValues.
		if (this.Model.GetRowBreaks() != null && this.Model.GetRowBreaks().Count > 0)
		{
			this.SecondarySheet = new CellFormat9(this.Namer, workbook.Formats.Count + 1);
			this.SecondarySheet.SetFlag(Flag.Secondary);
			workbook.Formats.Add(this.SecondarySheet);
			int count = this.Model.GetRowBreaks().Count;
			this.TextValues = new System.Collections.ArrayList();
			for (int i = 0; i < count; i++)
			{
				BreakRow row = this.Model.GetRowBreaks().GetItem(i);
				if (row != null)
					this.TextValues.Add(row.GetCapacity());
			}
		}

		if (this.Model.GetColumnBreaks() != null && this.Model.GetColumnBreaks().Count > 0)
		{
			this.SecondaryDrawing = new FontMetrics(this.Namer, workbook.Metrics.Count + 1);
			this.SecondaryDrawing.SetFlag(Flag.Secondary);
			workbook.Metrics.Add(this.SecondaryDrawing);
			int count = this.Model.GetColumnBreaks().Count;
			this.NumberValues = new System.Collections.ArrayList();
			for (int i = 0; i < count; i++)
			{
				ColumnBreak column = this.Model.GetColumnBreaks().GetItem(i);
				if (column != null)
					this.NumberValues.Add(column.GetPosition());
			}
		}
	}

	/// <summary>
	/// Search order is MainFormat, then every workbook format, then a new one. Hashtable.Add throws
	/// ArgumentException if a cell id is already present, so ids must be distinct.
	/// </summary>
	internal void RegisterShapes(CellBlockCollection cells)
	{
		foreach (CellInfo4 cell in cells)
		{
			// Size is divided by 72 before matching, so 144 is compared as 2.0.
			double size = cell.GetSize() / 72d;
			if (this.MainFormat.Matches(cell, size))
				continue;

			bool found = false;
			for (int i = 0; i < this.Workbook.Formats.Count; i++)
			{
				CellFormat9 format = (CellFormat9)this.Workbook.Formats[i];
				if (format.Matches(cell, size))
				{
					this.FormatNames.Add(cell.Id, format.GetName());
					found = true;
					break;
				}
			}

			if (!found)
			{
				// The new format's name ends with Formats.Count taken after the Add, so the third
				// format in the list ends in 3.
				CellFormat9 format = new CellFormat9(cell, size);
				this.Workbook.Formats.Add(format);
				format.SetName(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17) + this.Workbook.Formats.Count);
				this.FormatNames.Add(cell.Id, format.GetName());
			}
		}
	}

	/// <summary>
	/// Follows the same match-or-create pattern as RegisterShapes, keyed by block id and using the
	/// block's style slot from Namer.
	/// </summary>
	internal void RegisterCharts(CellCollection5 blocks)
	{
		foreach (BlockInfo block in blocks)
		{
			// Tested before the match check, so every block is considered for HasHeader, including
			// those that match MainDrawing.
			if (!this.HasHeader && block.IsHeader())
				this.HasHeader = true;

			if (this.MainDrawing.Matches(block, this.Namer.FindSlot(block.GetId())))
				continue;

			bool found = false;
			for (int i = 0; i < this.Workbook.Metrics.Count; i++)
			{
				FontMetrics metrics = (FontMetrics)this.Workbook.Metrics[i];
				if (metrics.Matches(block, this.Namer.FindSlot(block.GetId())))
				{
					this.DrawingNames.Add(block.GetId(), metrics.GetName());
					found = true;
					break;
				}
			}

			if (!found)
			{
				FontMetrics metrics = new FontMetrics(block, this.Namer.FindSlot(block.GetId()));
				this.Workbook.Metrics.Add(metrics);
				metrics.SetName(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5) + this.Workbook.Metrics.Count);
				this.DrawingNames.Add(block.GetId(), metrics.GetName());
			}
		}
	}

	/// <summary>
	/// Chooses one style index per merged range from the styles of its top-left and bottom-right
	/// cells.
	/// </summary>
	private void BuildSpans()
	{
		System.Collections.ArrayList ranges = this.Namer.GetCellList();
		this.Spans = new System.Collections.ArrayList(ranges.Count);
		SheetContext3 context = this.Workbook.Context.GetSheetContext();
		for (int index = 0; index < ranges.Count; index++)
		{
			CellRange4 range = (CellRange4)ranges[index];
			ColumnSpan span = new ColumnSpan(range);
			this.Spans.Add(span);

			int firstStyle = this.Namer.FindSlot(range.FirstRow, range.FirstColumn);
			// A slot of -1 means no style was found, and 15 is used in its place.
			if (firstStyle == -1)
				firstStyle = 15;

			int lastStyle = firstStyle;
			// For a single-cell range the lookup is skipped, and the span keeps the first cell's
			// style.
			if (range.FirstRow != range.LastRow || range.FirstColumn != range.LastColumn)
			{
				lastStyle = this.Namer.FindSlot(range.LastRow, range.LastColumn);
				if (lastStyle == -1)
					lastStyle = 15;
			}

			if (firstStyle == lastStyle)
			{
				span.StyleIndex = lastStyle;
			}
			else
			{
				CellStyle5 firstCellStyle = this.Workbook.Context.GetSheetContext().GetStyle(firstStyle);
				CellStyle5 lastCellStyle = this.Workbook.Context.GetSheetContext().GetStyle(lastStyle);
				// When only one corner has borders its style wins; for example, first style 3 with
				// borders and last style 7 without gives 3. When neither corner has borders,
				// StyleIndex is not assigned here.
				if (!firstCellStyle.HasBorders())
				{
					if (lastCellStyle.HasBorders())
						span.StyleIndex = lastStyle;
				}
				else if (!lastCellStyle.HasBorders())
				{
					span.StyleIndex = firstStyle;
				}
				else
				{
					// When both corners have borders, a new style is built from the first cell's
					// style with the last cell's right and bottom borders. It is registered in the
					// sheet context, and the returned index is used.
					CellStyle5 style = new CellStyle5(context);
					style.CopyFrom(firstCellStyle);
					style.Borders().GetBorder(BorderSide2.Right).CopyFrom(lastCellStyle.Borders().GetBorder(BorderSide2.Right));
					style.Borders().GetBorder(BorderSide2.Bottom).CopyFrom(lastCellStyle.Borders().GetBorder(BorderSide2.Bottom));
					span.StyleIndex = context.AddStyle(style);
				}
			}
		}
	}

	/// <summary>
	/// Shapes whose Dock is Comment are left out; CollectAnchors later removes entries as it
	/// returns them.
	/// </summary>
	private void BuildAnchors()
	{
		if (this.Model.GetDrawing() == null || this.Model.GetShapes().Count == 0)
			return;

		this.Anchors = new System.Collections.ArrayList();
		for (int i = 0; i < this.Model.GetShapes().Count; i++)
		{
			ChartShape shape = this.Model.GetShapes().GetItem(i);
			ElementKind4 kind = shape.Dock();
			if (kind != ElementKind4.Comment)
				this.Anchors.Add(new CellEntry3(shape));
		}
	}

	/// <summary>
	/// Parses the left and right texts at indices 0 to 2, then the row and column texts only when
	/// the page setup is linked. Fonts from every parsed set are merged into the workbook's
	/// DataItems.
	/// </summary>
	internal void WriteRanges()
	{
		CellFormat11 pageSetup = this.Model.GetPageSetup();
		string text = pageSetup.GetLeftText(0);
		ParseLeftRange(text, 0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
		text = pageSetup.GetLeftText(1);
		ParseLeftRange(text, 1, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
		text = pageSetup.GetLeftText(2);
		ParseLeftRange(text, 2, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
		text = pageSetup.GetRightText(0);
		ParseRightRange(text, 0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
		text = pageSetup.GetRightText(1);
		ParseRightRange(text, 1, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
		text = pageSetup.GetRightText(2);
		ParseRightRange(text, 2, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));

		if (this.LeftRanges != null || this.RightRanges != null)
		{
			System.Collections.ArrayList items = this.Workbook.DataItems;
			// Before any merge, a copy of the default font is placed at index 1 if the list is
			// empty, so parsed fonts are numbered from 2.
			if (items.Count == 0)
			{
				CellData3 item = new CellData3(this.Model.GetFonts(), null, false);
				item.CopyFrom(this.Model.GetFonts().GetDefaultFont());
				item.SetIndex(1);
				items.Add(item);
			}
			if (this.LeftRanges != null)
				MergeValues(items, this.LeftRanges);
			if (this.RightRanges != null)
				MergeValues(items, this.RightRanges);
		}

		// HasLinks is stored before the early return, so callers can see false even though no row
		// or column text was parsed.
		this.HasLinks = pageSetup.IsLinked();
		if (!this.HasLinks)
			return;

		text = pageSetup.GetRowText(0);
		ParseRowRange(text, 0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
		text = pageSetup.GetRowText(1);
		ParseRowRange(text, 1, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
		text = pageSetup.GetRowText(2);
		ParseRowRange(text, 2, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
		text = pageSetup.GetColumnText(0);
		ParseColumnRange(text, 0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
		text = pageSetup.GetColumnText(1);
		ParseColumnRange(text, 1, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
		text = pageSetup.GetColumnText(2);
		ParseColumnRange(text, 2, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));

		if (this.RowRanges != null || this.ColumnRanges != null)
		{
			System.Collections.ArrayList items = this.Workbook.DataItems;
			if (items.Count == 0)
			{
				CellData3 item = new CellData3(this.Model.GetFonts(), null, false);
				item.CopyFrom(this.Model.GetFonts().GetDefaultFont());
				item.SetIndex(1);
				items.Add(item);
			}
			if (this.RowRanges != null)
				MergeValues(items, this.RowRanges);
			if (this.ColumnRanges != null)
				MergeValues(items, this.ColumnRanges);
		}
	}

	/// <summary>
	/// Gives each parsed value's data a one-based index into items, reusing the first item that
	/// MatchesStyle and appending otherwise. For example, with two items and no match, the data is
	/// appended and gets index 3. Null slots and values with null data are skipped.
	/// </summary>
	private void MergeValues(System.Collections.ArrayList items, System.Collections.ArrayList[] ranges)
	{
		for (int i = 0; i < ranges.Length; i++)
		{
			System.Collections.ArrayList values = ranges[i];
			if (values == null)
				continue;

			for (int j = 0; j < values.Count; j++)
			{
				CellValue5 value = (CellValue5)values[j];
				if (value.GetData() == null)
					continue;

				bool found = false;
				for (int k = 0; k < items.Count; k++)
				{
					CellData3 item = (CellData3)items[k];
					if (item.MatchesStyle(value.GetData()))
					{
						value.GetData().SetIndex(k + 1);
						found = true;
						break;
					}
				}

				if (!found)
				{
					items.Add(value.GetData());
					value.GetData().SetIndex(items.Count);
				}
			}
		}
	}

	/// <summary>
	/// Empty or null text leaves the slot untouched. When the text starts with the prefix, its
	/// first two characters are dropped before parsing. The array is created on the first non-empty
	/// result only. The three methods below follow the same steps for their own arrays.
	/// </summary>
	private void ParseLeftRange(string text, int index, string prefix)
	{
		if (text == null || text == "")
			return;
		if (text.StartsWith(prefix))
			text = text.Substring(2);
		System.Collections.ArrayList values = CellValue5.Parse(this.Model.GetParser(), text);
		if (values == null || values.Count == 0)
			return;
		if (this.LeftRanges == null)
			this.LeftRanges = new System.Collections.ArrayList[3];
		this.LeftRanges[index] = values;
	}

	private void ParseRightRange(string text, int index, string prefix)
	{
		if (text == null || text == "")
			return;
		if (text.StartsWith(prefix))
			text = text.Substring(2);
		System.Collections.ArrayList values = CellValue5.Parse(this.Model.GetParser(), text);
		if (values == null || values.Count == 0)
			return;
		if (this.RightRanges == null)
			this.RightRanges = new System.Collections.ArrayList[3];
		this.RightRanges[index] = values;
	}

	private void ParseRowRange(string text, int index, string prefix)
	{
		if (text == null || text == "")
			return;
		if (text.StartsWith(prefix))
			text = text.Substring(2);
		System.Collections.ArrayList values = CellValue5.Parse(this.Model.GetParser(), text);
		if (values == null || values.Count == 0)
			return;
		if (this.RowRanges == null)
			this.RowRanges = new System.Collections.ArrayList[3];
		this.RowRanges[index] = values;
	}

	private void ParseColumnRange(string text, int index, string prefix)
	{
		if (text == null || text == "")
			return;
		if (text.StartsWith(prefix))
			text = text.Substring(2);
		System.Collections.ArrayList values = CellValue5.Parse(this.Model.GetParser(), text);
		if (values == null || values.Count == 0)
			return;
		if (this.ColumnRanges == null)
			this.ColumnRanges = new System.Collections.ArrayList[3];
		this.ColumnRanges[index] = values;
	}

	/// <summary>
	/// Returns the first range whose row and column both match, or null; nothing is searched when
	/// the model has no drawing or no shapes.
	/// </summary>
	internal CellRange9 FindRecord(int row, int column)
	{
		if (this.Model.GetDrawing() == null || this.Model.GetShapes().Count == 0)
			return null;

		for (int i = 0; i < this.Model.GetRanges().Count; i++)
		{
			CellRange9 range = this.Model.GetRanges().GetItem(i);
			if (range.GetRow() == row && range.GetColumn() == column)
				return range;
		}
		return null;
	}

	/// <summary>
	/// Matching entries are removed, so each anchor is returned at most once. The i-- keeps the
	/// loop on the element that slid into the freed slot. Returns null rather than an empty list
	/// when nothing matches.
	/// </summary>
	internal System.Collections.ArrayList CollectAnchors(int row, int column)
	{
		if (this.Anchors == null || this.Anchors.Count == 0)
			return null;

		System.Collections.ArrayList result = new System.Collections.ArrayList();
		for (int i = 0; i < this.Anchors.Count; i++)
		{
			CellEntry3 entry = (CellEntry3)this.Anchors[i];
			if (entry.Row == row && entry.Column == column)
			{
				result.Add(entry);
				this.Anchors.RemoveAt(i--);
			}
		}

		if (result.Count != 0)
			return result;
		return null;
	}

	/// <summary>
	/// Spans ending above row are removed for good, so calls must come in non-decreasing row order.
	/// A later call for an earlier row cannot find them. Returns the first span whose rows and
	/// columns both contain the cell.
	/// </summary>
	internal ColumnSpan FindCellBlock(int row, int column)
	{
		for (int i = 0; i < this.Spans.Count; i++)
		{
			ColumnSpan span = (ColumnSpan)this.Spans[i];
			if (span.LastRow < row)
			{
				this.Spans.RemoveAt(i--);
				continue;
			}
			if (row < span.FirstRow || row > span.LastRow)
				continue;
			if (column < span.FirstColumn || column > span.LastColumn)
				continue;
			return span;
		}
		return null;
	}

	/// <summary>
	/// Returns only spans that start exactly at row and share at least one column with the
	/// inclusive range. For example, a span over columns 2 to 4 is returned for columns 4 to 6.
	/// </summary>
	internal System.Collections.ArrayList CollectCellBlocks(int row, int firstColumn, int lastColumn)
	{
		System.Collections.ArrayList result = new System.Collections.ArrayList();
		for (int i = 0; i < this.Spans.Count; i++)
		{
			ColumnSpan span = (ColumnSpan)this.Spans[i];
			if (span.LastRow < row)
			{
				this.Spans.RemoveAt(i--);
				continue;
			}
			if (span.FirstRow < row)
				continue;
			// The loop stops at the first span starting below row, so it finds every match only if
			// Spans is ordered by FirstRow.
			if (span.FirstRow > row)
				break;
			if (row < span.FirstRow || row > span.LastRow)
				continue;
			if (lastColumn < span.FirstColumn || span.LastColumn < firstColumn)
				continue;
			result.Add(span);
		}
		return result;
	}

	/// <summary>
	/// Prunes spans that end above firstRow, then reports whether any remaining span starts within
	/// firstRow to lastRow inclusive.
	/// </summary>
	internal bool HasCellBlock(int firstRow, int lastRow)
	{
		for (int i = 0; i < this.Spans.Count; i++)
		{
			ColumnSpan span = (ColumnSpan)this.Spans[i];
			if (span.LastRow < firstRow)
			{
				this.Spans.RemoveAt(i--);
				continue;
			}
			if (span.FirstRow < firstRow)
				continue;
			if (lastRow < span.FirstRow)
				continue;
			if (span.LastRow < firstRow)
				continue;
			return true;
		}
		return false;
	}
}

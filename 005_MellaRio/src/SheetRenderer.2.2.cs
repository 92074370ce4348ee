/*
 * Turns the layout held in asie into chart series and runs the passes that write rows and cell
 * styles for it. Export, ExportAll, ExportFiltered and Refresh each return early when
 * asie.Block.Table is null, then rebuild cellMap and call the shared passes in a fixed order.
 * WriteRows makes one series per qualifying primary column, or at most one series when the primary
 * or secondary collection is empty. It builds each series' ranges with FormatRangeReference and
 * its category labels from secondary entries. BuildRowStyles and ApplyCellStyles reset or apply
 * styles over the rows asie.Left..Right and columns asie.Top..Bottom, plus a two-column band of
 * rows above whose height is the tertiary count.
 */
using System;
using System.Collections;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetRenderer
{
	/// <summary>
	/// Counts secondary items that pass the visibility test and returns the index at which the
	/// count first exceeds visibleCount. Example: visibleCount 2 with five visible items gives
	/// counted 3 at index 2, so it returns 2. The loop never examines the last item, and the last
	/// index is returned when the limit is not reached, which is -1 when there are no items.
	/// </summary>
	private int FindLastVisibleIndex(int visibleCount)
	{
		int counted = 0;
		int index = 0;
		while (index < asie.Secondary().GetCount() - 1)
		{
			if (!asie.Secondary().GetItem(index).IsHidden() || !asie.Secondary().GetItem(index).IsFiltered())
			{
				counted++;
				if (counted > visibleCount)
				{
					return index;
				}
			}
			index++;
		}
		return asie.Secondary().GetCount() - 1;
	}

	/// <summary>
	/// Maps each listed kind to its own power-of-two flag, and unlisted kinds keep 1. The values do
	/// not rise in case order: StdDev gets 256 while Max gets 16.
	/// </summary>
	private ushort BorderEdgeFlag(RecordKind kind)
	{
		ushort flag = 1;
		switch (kind)
		{
			case RecordKind.Sum:
				flag = 2;
				break;
			case RecordKind.Count:
				flag = 4;
				break;
			case RecordKind.Average:
				flag = 8;
				break;
			case RecordKind.StdDev:
				flag = 256;
				break;
			case RecordKind.Max:
				flag = 16;
				break;
			case RecordKind.Min:
				flag = 32;
				break;
			case RecordKind.Product:
				flag = 64;
				break;
			case RecordKind.CountNumbers:
				flag = 128;
				break;
			case RecordKind.StdDevP:
				flag = 512;
				break;
			case RecordKind.Var:
				flag = 1024;
				break;
			case RecordKind.VarP:
				flag = 2048;
				break;
			case RecordKind.Custom:
				flag = 4096;
				break;
		}
		return flag;
	}

	/// <summary>
	/// WriteRows runs last, so it reads whatever state the earlier passes leave behind.
	/// </summary>
	internal void Export(WorkbookContext context, string sheetName)
	{
		if (asie.Block.Table == null)
		{
			return;
		}
		// Export uses BuildIndexTable(-1) here, while ExportFiltered uses BuildCellTable and
		// Refresh uses BuildColumnIndex.
		cellMap = BuildIndexTable(-1);
		CollectSharedFormulas();
		BuildRootNodes();
		InitializeTables();
		ComputeSpans();
		WriteRows(context, sheetName);
	}

	internal void WriteRows(WorkbookContext context, string sheetName)
	{
		// This key goes to RecordTableEnumerator.Resolve to get the text placed between label and
		// caption levels.
		int separatorKey = 10;
		CellFormulaData series;
		if (asie.Primary().GetCount() == 0 || asie.Secondary().GetCount() == 0)
		{
			// With no fallback items either, every existing series is removed and nothing is
			// plotted.
			if (asie.Fallback().GetCount() == 0)
			{
				context.GetSeries().Clear();
				return;
			}
			if (asie.Primary().GetCount() == 0)
			{
				// This path yields a single series, so every series after the first is dropped.
				if (context.GetSeries().Count > 1)
				{
					context.GetSeries().RemoveRange(1, context.GetSeries().Count - 1);
				}
				// Both axes are empty here, so the value and name ranges point at the row just
				// above the block: a FirstRow of 5 gives row 4.
				if (asie.Secondary().GetCount() == 0)
				{
					CellBounds bounds = asie.ExpandedBounds();
					string range = FormatRangeReference(true, sheetName, bounds.FirstRow, bounds.FirstColumn, bounds.LastRow, bounds.LastColumn);
					// The first series is reused when one exists, and otherwise added, so repeated
					// exports do not pile up series.
					if (context.GetSeries().Count >= 1)
					{
						series = context.GetSeries().GetItem(0);
						series.SetSourceRange(range);
					}
					else
					{
						context.GetSeries().Add(range, true);
						series = context.GetSeries().GetItem(0);
					}
					series.SetValueRange(FormatRangeReference(true, sheetName, bounds.FirstRow - 1, bounds.FirstColumn, bounds.FirstRow - 1, bounds.LastColumn));
					series.SetNameRange(FormatRangeReference(false, sheetName, bounds.FirstRow - 1, bounds.FirstColumn, bounds.FirstRow - 1, bounds.LastColumn));
					return;
				}

				// Only the secondary axis has items, so the value range keeps the expanded rows
				// but narrows to the clip columns.
				CellBounds expanded = asie.ExpandedBounds();
				CellBounds clip = asie.ClipBounds();
				string source = FormatRangeReference(true, sheetName, expanded.FirstRow, expanded.FirstColumn, expanded.LastRow, expanded.LastColumn);
				if (context.GetSeries().Count >= 1)
				{
					series = context.GetSeries().GetItem(0);
					series.SetSourceRange(source);
				}
				else
				{
					context.GetSeries().Add(source, true);
					series = context.GetSeries().GetItem(0);
				}
				series.SetValueRange(FormatRangeReference(true, sheetName, expanded.FirstRow, clip.FirstColumn, expanded.LastRow, clip.LastColumn));
				series.SetNameRange(FormatRangeReference(false, sheetName, expanded.FirstRow - 1, expanded.FirstColumn, expanded.FirstRow - 1, expanded.LastColumn));
				ArrayList labelParts = new ArrayList();
				ArrayList labels = new ArrayList();
				ArrayList values = new ArrayList();
				// labelParts carries over between rows, and a label is only finished by a row
				// whose Start is the last secondary level. Example: a row at Start 0 adds "A" and
				// the separator, then a row at the last level adds "x", and JoinItems reverses
				// these to "x", separator, "A".
				for (int rowIndex = 0; rowIndex < asie.Rows.Count; rowIndex++)
				{
					CellRecord2 row = new CellRecord2((int[])asie.Rows[rowIndex]);
					if (row.IsBlank() || row.IsSkipped() || row.Kind == RecordKind.Total)
					{
						continue;
					}
					for (int level = row.Start; level < row.End; level++)
					{
						int entryIndex = row.Indices[level];
						CellEntry2 entry = asie.Secondary().GetItem(level).GetEntries().GetEntry(entryIndex);
						if (entry.GetValue() == null)
						{
							continue;
						}
						if (row.Start + 1 != asie.Secondary().GetCount())
						{
							labelParts.Add(entry.GetValue().ToString());
							labelParts.Add(RecordTableEnumerator.Resolve("", separatorKey));
						}
						else
						{
							labelParts.Add(entry.GetValue().ToString());
							labels.Add(JoinItems(labelParts));
							labelParts = new ArrayList();
						}
					}
				}
				series.GetCategories().AddRange(labels);
				// Only leaf rows, whose End equals the secondary count, produce values, and Blank
				// and Total rows are skipped, as they are for labels.
				for (int entryIndex = 0; entryIndex < RowEntries.Count; entryIndex++)
				{
					CellRecord2 rowEntry = (CellRecord2)RowEntries[entryIndex];
					if (rowEntry.Kind == RecordKind.Blank || rowEntry.End != asie.Secondary().GetCount() || rowEntry.Kind == RecordKind.Total)
					{
						continue;
					}
					Record2 record = ResolveStyle(rowEntry, null);
					ArrayList matches = FilterEntries(rowEntry.Items, rowEntry, asil == LayoutMode.Rows, asie.Secondary());
					if (record == null)
					{
						continue;
					}
					// There is no column cell in this path, so column index 0 and a null cell are
					// passed.
					object value = ResolveNode(null, null, matches, true, record, 0, null);
					value = NormalizeEmpty(value);
					values.Add(value);
				}
				series.GetValues().AddRange(values);
				return;
			}
		}

		// Main path: each kept primary column becomes one series, and seriesIndex counts only kept
		// columns so the series stay contiguous.
		CellBounds clipBounds = asie.ClipBounds();
		CellBounds expandedBounds = asie.ExpandedBounds();
		CellBounds mainBounds = asie.Bounds();
		ArrayList columns = asie.Columns;
		int seriesIndex = 0;
		for (int columnIndex = 0; columnIndex < columns.Count; columnIndex++)
		{
			int[] columnData = (int[])columns[columnIndex];
			CellRecord2 column = new CellRecord2(columnData);
			// Columns whose third field is not positive or whose second field is nonzero produce
			// no series.
			if (columnData[2] <= 0 || columnData[1] != 0)
			{
				continue;
			}
			// The source range is the single sheet column at FirstColumn + columnIndex across the
			// expanded rows.
			string source = FormatRangeReference(true, sheetName, expandedBounds.FirstRow, expandedBounds.FirstColumn + columnIndex, expandedBounds.LastRow, expandedBounds.FirstColumn + columnIndex);
			if (seriesIndex < context.GetSeries().Count)
			{
				series = context.GetSeries().GetItem(seriesIndex);
				series.SetSourceRange(source);
			}
			else
			{
				context.GetSeries().Add(source, true);
				series = context.GetSeries().GetItem(seriesIndex);
			}
			// The clip's first row is included only when there are no secondary items or the
			// primary axis is a lone item with Index -2, and otherwise the range starts one row
			// lower.
			if (asie.Secondary().GetCount() == 0 || (asie.Primary().GetCount() == 1 && asie.Primary().GetItem(0).Index == -2))
			{
				series.SetValueRange(FormatRangeReference(true, sheetName, clipBounds.FirstRow, clipBounds.FirstColumn, clipBounds.LastRow, clipBounds.LastColumn));
			}
			else
			{
				series.SetValueRange(FormatRangeReference(true, sheetName, clipBounds.FirstRow + 1, clipBounds.FirstColumn, clipBounds.LastRow, clipBounds.LastColumn));
			}
			series.SetNameRange(FormatRangeReference(true, sheetName, mainBounds.FirstRow, mainBounds.FirstColumn + columnIndex, mainBounds.LastRow, mainBounds.FirstColumn + columnIndex));

			StringBuilder caption = new StringBuilder();
			// Levels with values are joined with the separator, with none after the final level. A
			// null value with an in-range Link uses the fallback item's text, and no separator
			// follows it.
			for (int level = 0; level < column.End; level++)
			{
				int entryIndex = column.Indices[level];
				CellEntry2 entry = asie.Primary().GetItem(level).GetEntries().GetEntry(entryIndex);
				if (entry.GetValue() != null)
				{
					caption.Append(entry.GetValue().ToString());
					if (level != column.End - 1)
					{
						caption.Append(RecordTableEnumerator.Resolve("", separatorKey));
					}
				}
				else if (entry.Link != null && entry.Link.Index < asie.Fallback().GetCount())
				{
					caption.Append(asie.Fallback().GetItem(entry.Link.Index).GetText());
				}
			}
			series.Caption = caption.ToString();

			ArrayList labelParts = new ArrayList();
			ArrayList labels = new ArrayList();
			for (int rowIndex = 0; rowIndex < asie.Rows.Count; rowIndex++)
			{
				CellRecord2 row = new CellRecord2((int[])asie.Rows[rowIndex]);
				if (row.IsBlank() || row.IsSkipped() || row.Kind == RecordKind.Total)
				{
					continue;
				}
				for (int level = row.Start; level < row.End; level++)
				{
					int entryIndex = row.Indices[level];
					CellEntry2 entry = asie.Secondary().GetItem(level).GetEntries().GetEntry(entryIndex);
					if (entry.GetValue() == null)
					{
						continue;
					}
					if (row.Start + 1 != asie.Secondary().GetCount())
					{
						labelParts.Add(entry.GetValue().ToString());
						labelParts.Add(RecordTableEnumerator.Resolve("", separatorKey));
					}
					else
					{
						labelParts.Add(entry.GetValue().ToString());
						labels.Add(JoinItems(labelParts));
						labelParts = new ArrayList();
					}
				}
			}
			series.GetCategories().AddRange(labels);

			ArrayList values = new ArrayList();
			for (int entryIndex = 0; entryIndex < RowEntries.Count; entryIndex++)
			{
				CellRecord2 rowEntry = (CellRecord2)RowEntries[entryIndex];
				if (rowEntry.Kind == RecordKind.Blank || rowEntry.End != asie.Secondary().GetCount() || rowEntry.Kind == RecordKind.Total)
				{
					continue;
				}
				// Cells is indexed by the same position as columns, so the two lists must line up.
				CellRecord2 cell = (CellRecord2)Cells[columnIndex];
				Record2 record = ResolveStyle(rowEntry, cell);
				// Here asil is tested against LayoutMode.Columns and primary items are filtered,
				// the mirror of the fallback path.
				ArrayList matches = FilterEntries(rowEntry.Items, cell, asil == LayoutMode.Columns, asie.Primary());
				if (record == null)
				{
					continue;
				}
				object value = ResolveNode(null, null, matches, true, record, columnIndex, cell);
				value = NormalizeEmpty(value);
				values.Add(value);
			}
			series.GetValues().AddRange(values);
			seriesIndex++;
		}
	}

	/// <summary>
	/// Concatenates the items from last to first, so ["A", "/", "x"] gives "x/A". Every item must
	/// be a string, or the cast throws.
	/// </summary>
	private string JoinItems(ArrayList items)
	{
		StringBuilder builder = new StringBuilder();
		for (int i = items.Count - 1; i >= 0; i--)
		{
			string item = (string)items[i];
			builder.Append(item);
		}
		return builder.ToString();
	}

	/// <summary>
	/// Produces "=" + sheetName + "!" + first address, plus ":" and the last address when isRange
	/// is true. The sheet name is inserted as given.
	/// </summary>
	private string FormatRangeReference(bool isRange, string sheetName, int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		StringBuilder builder = new StringBuilder();
		builder.Append('=');
		builder.Append(sheetName);
		builder.Append('!');
		builder.Append(AddressFormatter.ToAddress(firstRow, firstColumn));
		if (isRange)
		{
			builder.Append(':');
			builder.Append(AddressFormatter.ToAddress(lastRow, lastColumn));
		}
		return builder.ToString();
	}

	/// <summary>
	/// Full pass: clears styles, rebuilds the tables, writes sheet rows, runs the state machine,
	/// applies styles and writes the records. Only then does it mark asie changed.
	/// </summary>
	internal void ExportAll()
	{
		if (asie.Block.Table == null)
		{
			return;
		}
		BuildColumnCells();
		BuildRowStyles();
		cellMap = BuildIndexTable(-1);
		CollectSharedFormulas();
		BuildRootNodes();
		InitializeTables();
		ComputeSpans();
		WriteSheetRows();
		Initialize();
		RunStateMachine();
		ApplyCellStyles();
		WriteAllRecords();
		asie.IsChanged = true;
	}

	/// <summary>
	/// Stops after ComputeSpans, so it writes nothing and leaves IsChanged untouched.
	/// </summary>
	internal void ExportFiltered()
	{
		if (asie.Block.Table == null)
		{
			return;
		}
		cellMap = BuildCellTable();
		CollectSharedFormulas();
		BuildRootNodes();
		InitializeTables();
		ComputeSpans();
	}

	/// <summary>
	/// Nulls both grids and gives every existing cell in the block a fresh CellRange style. GetCell
	/// is called with false, so absent cells are skipped.
	/// </summary>
	private void BuildRowStyles()
	{
		asie.Grid = null;
		asie.ShadowGrid = null;
		for (int row = asie.Left; row <= asie.Right; row++)
		{
			for (int column = asie.Top; column <= asie.Bottom; column++)
			{
				Cell cell = asie.Host.Worksheet.GetCells().GetCell(row, column, false);
				if (cell != null)
				{
					cell.ApplyStyle(new CellRange(asie.Host.Worksheet.GetWorkbook()));
				}
			}
		}
		if (asie.Tertiary().GetCount() > 0)
		{
			// With N tertiary items the band is rows Left-N-1 through Left-2 in columns Top and
			// Top+1. Example: Left 10 and N 3 give rows 6 to 8.
			int firstRow = asie.Left - asie.Tertiary().GetCount() - 1;
			int lastRow = asie.Left - 2;
			int firstColumn = asie.Top;
			int lastColumn = asie.Top + 1;
			for (int row = firstRow; row <= lastRow; row++)
			{
				for (int column = firstColumn; column <= lastColumn; column++)
				{
					Cell cell = asie.Host.Worksheet.GetCells().GetCell(row, column, false);
					if (cell != null)
					{
						cell.ApplyStyle(new CellRange(asie.Host.Worksheet.GetWorkbook()));
					}
				}
			}
		}
	}

	/// <summary>
	/// Unlike ExportAll, styles are applied before InitializeTables here.
	/// </summary>
	internal void Refresh()
	{
		if (asie.Block == null)
		{
			return;
		}
		if (asie.Block.Table == null)
		{
			return;
		}
		// Any exception is swallowed, both grids are cleared and IsChanged stays unset, so a later
		// ApplyCellStyles skips both grids.
		try
		{
			cellMap = BuildColumnIndex();
			CollectSharedFormulas();
			BuildRootNodes();
			Initialize();
			RunStateMachine();
			ApplyCellStyles();
			InitializeTables();
			WriteAllRecords();
			asie.IsChanged = true;
		}
		catch (Exception)
		{
			asie.ShadowGrid = null;
			asie.Grid = null;
		}
	}

	/// <summary>
	/// Grid is indexed by offset from Left and Top, so it must span (Right-Left+1) by
	/// (Bottom-Top+1). This method fetches cells with false and does not check them for null.
	/// </summary>
	private void ApplyCellStyles()
	{
		if (asie.Grid != null)
		{
			for (int row = asie.Left; row <= asie.Right; row++)
			{
				for (int column = asie.Top; column <= asie.Bottom; column++)
				{
					Cell cell = asie.Host.Worksheet.GetCells().GetCell(row, column, false);
					cell.ApplyStyle(asie.Grid[row - asie.Left, column - asie.Top]);
				}
			}
		}
		if (asie.ShadowGrid == null || asie.Tertiary().GetCount() <= 0)
		{
			return;
		}
		// Row Left-1-N+level for levels 0..N-1 covers the same band that BuildRowStyles resets.
		for (int level = 0; level < asie.Tertiary().GetCount(); level++)
		{
			for (int offset = 0; offset < 2; offset++)
			{
				Cell cell = asie.Host.Worksheet.GetCells().GetCell(asie.Left - 1 - asie.Tertiary().GetCount() + level, asie.Top + offset, false);
				cell.ApplyStyle(asie.ShadowGrid[level, offset]);
			}
		}
	}
}

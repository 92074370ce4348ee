/*
 * Part of a sheet-like grid class that reports row and column extents, keeps visibility and
 * expansion in a packed flag byte, stores outline levels, and restyles, copies or moves cells. Row
 * blocks live in agow and column entries in agpd, and the copy and move methods carry further
 * per-sheet collections (agou, agoz, agox and others) along with them. Each copy, move or clone
 * method starts by clearing the workbook's parsed formula cache before changing positions.
 * Restyling builds new style indices through the workbook and uses a lookup table so each distinct
 * old index is merged only once.
 */
using System;
using System.Collections;

internal partial class CellGrid : IEnumerable
{
	/// <summary>
	/// Scans the row blocks from last to first and returns the Index of the bottom-most row whose
	/// cell in this column exists and is not Blank. Returns 0 when no row qualifies.
	/// </summary>
	public int FindCellValue(int column)
	{
		for (int i = GetBlocks().Count - 1; i >= 0; i--)
		{
			CellInfo4 currentRow = GetBlocks().GetBlock(i);
			CellValue8 cell = currentRow.GetCell(column);
			if (cell == null || cell.GetValueKind2() == CellKind4.Blank)
			{
				continue;
			}
			return currentRow.Index;
		}
		return 0;
	}

	public int RowCount => agow.LastBlockStart();

	public int LastRowIndex => GetRow(-1);

	internal int GetRow(int rowIndex)
	{
		return agow.FindLastAtOrBefore(rowIndex);
	}

	public int ColumnCount => agow.MaxColumn();

	public int SheetIndex => agpb;

	internal void SetSheetIndex(short value)
	{
		agpb = value;
	}

	/// <summary>
	/// Uses the stored index when it is zero or more and falls back to the caller's value
	/// otherwise. For example, agpb = -1 and value = 3 gives 3.
	/// </summary>
	internal int ResolveSheetIndex(short value)
	{
		if (agpb >= 0)
		{
			return agpb;
		}
		return value;
	}

	internal byte OptionFlags => agpc;

	internal void SetOptionFlags(byte value)
	{
		agpc = value;
	}

	/// <summary>
	/// Bit 0 of agpc set means hidden, so agpc = 3 reads as not visible.
	/// </summary>
	public bool IsVisible
	{
		get
		{
			bool result = true;
			if ((agpc & 1) != 0)
			{
				result = false;
			}
			return result;
		}
	}

	public void SetVisible(bool value)
	{
		if (!value)
		{
			agpc |= 1;
			return;
		}
		// 0xFE clears only bit 0 and leaves the expanded bit and any other flags unchanged.
		agpc &= 0xFE;
	}

	internal bool IsExpanded
	{
		get
		{
			if ((agpc & 2) != 0)
			{
				return true;
			}
			return false;
		}
	}

	internal void SetExpanded(bool value)
	{
		if (value)
		{
			agpc |= 2;
		}
		else
		{
			// 0xFD clears only bit 1 and keeps the visibility bit.
			agpc &= 0xFD;
		}
	}

	public CellCollection5 Cells => agpd;

	internal byte RowOutlineLevel => agpe;

	internal void SetRowOutlineLevel(byte value)
	{
		agpe = value;
	}

	internal byte ColumnOutlineLevel => agpf;

	internal void SetColumnOutlineLevel(byte value)
	{
		agpf = value;
	}

	public void WriteCell(int column, CellStyle5 style, CellFormat4 format)
	{
		Cells.EnsureColumn(column).ApplyStyle(style, format);
	}

	public void WriteRowCells(int row, CellStyle5 style, CellFormat4 format)
	{
		NameValidator2.CheckRow(row);
		GetBlocks().FindOrInsertBlock(row, false, true).ApplyStyle(style, format);
	}

	/// <summary>
	/// Applies style across the whole sheet. A default column entry is created from the default
	/// width if there is none. Then either style is merged into every column, row and cell style,
	/// or, when format.UseSingleStyle() is true, all of them get one new index.
	/// </summary>
	public void RemapSharedStrings(CellStyle5 style, CellFormat4 format)
	{
		BlockInfo defaultColumn;
		if (agpd.DefaultColumn != null)
		{
			defaultColumn = agpd.DefaultColumn;
			int lastColumn = agpd.DefaultColumn.GetIndex();
			// When columns exist, an entry is created for every index up to the default column's,
			// so the loop below restyles each one.
			if (agpd.Count != 0)
			{
				for (int i = 0; i <= lastColumn; i++)
				{
					agpd.EnsureColumn(i);
				}
			}
		}
		else
		{
			defaultColumn = new BlockInfo(0, agox, agpd.GetDefaultWidth());
			agpd.DefaultColumn = defaultColumn;
		}
		if (!format.UseSingleStyle())
		{
			// Maps each old style index to the new index built from it, so a style shared by many
			// cells is merged and added once. For example, two cells with index 20 cause one
			// AddStyle call, and the second cell reuses the mapped result.
			Hashtable indexMap = new Hashtable();
			CellStyle5 defaultStyle = defaultColumn.GetStyle();
			NameValidator2.MergeStyle(style, defaultStyle, format);
			int oldIndex = defaultColumn.GetStyleIndex();
			defaultColumn.SetStyleIndex(GetWorkbook().AddStyle(defaultStyle));
			indexMap.Add(oldIndex, defaultColumn.GetStyleIndex());
			for (int i = 0; i < agpd.Count; i++)
			{
				BlockInfo column = agpd.GetAt(i);
				if (indexMap[column.GetStyleIndex()] == null)
				{
					CellStyle5 columnStyle = column.GetStyle();
					NameValidator2.MergeStyle(style, columnStyle, format);
					oldIndex = column.GetStyleIndex();
					column.SetStyleIndex(GetWorkbook().AddStyle(columnStyle));
					indexMap.Add(oldIndex, column.GetStyleIndex());
				}
				else
				{
					column.SetStyleIndex((int)indexMap[column.GetStyleIndex()]);
				}
			}
			for (int i = 0; i < agow.Count; i++)
			{
				CellInfo4 row = agow.GetBlock(i);
				if (!row.HasStyle())
				{
					// A row without its own style is keyed under index 15 when its merged style is
					// first created.
					if (indexMap[15] == null)
					{
						CellStyle5 rowStyle = row.GetStyle();
						NameValidator2.MergeStyle(style, rowStyle, format);
						oldIndex = 15;
						row.SetStyleIndex(GetWorkbook().AddStyle(rowStyle));
						indexMap.Add(oldIndex, row.GetStyleIndex());
					}
					else
					{
						row.SetStyleIndex((int)indexMap[row.GetStyleIndex()]);
					}
				}
				else if (indexMap[row.GetStyleIndex()] == null)
				{
					CellStyle5 rowStyle = row.GetStyle();
					NameValidator2.MergeStyle(style, rowStyle, format);
					oldIndex = row.GetStyleIndex();
					row.SetStyleIndex(GetWorkbook().AddStyle(rowStyle));
					indexMap.Add(oldIndex, row.GetStyleIndex());
				}
				else
				{
					row.SetStyleIndex((int)indexMap[row.GetStyleIndex()]);
				}
				for (int j = 0; j < row.GetCellCount(); j++)
				{
					CellValue8 cell = row.GetCellAt(j);
					if (cell.HasFormula2())
					{
						// Formula cells have their formula context remap its styles before the
						// cell's own index is remapped.
						cell.GetFormulaContext().RemapStyles(cell, style, format);
					}
					// For cells, GetStatus and SetStatus carry the style index that the map is
					// keyed on.
					if (indexMap[cell.GetStatus()] == null)
					{
						CellStyle5 cellStyle = cell.GetStyle();
						NameValidator2.MergeStyle(style, cellStyle, format);
						oldIndex = cell.GetStatus();
						cell.SetStatus(GetWorkbook().AddStyle(cellStyle));
						indexMap.Add(oldIndex, cell.GetStatus());
					}
					else
					{
						cell.SetStatus((int)indexMap[cell.GetStatus()]);
					}
				}
			}
			return;
		}
		// Single-style path: one AddStyle call, and its index goes to the default column, each
		// column, row and cell. Formula cells then get their formatted text applied again.
		int styleIndex = GetWorkbook().AddStyle(style);
		defaultColumn.SetStyleIndex(styleIndex);
		for (int i = 0; i < agpd.Count; i++)
		{
			agpd.GetAt(i).SetStyleIndex(styleIndex);
		}
		for (int i = 0; i < agow.Count; i++)
		{
			CellInfo4 row = agow.GetBlock(i);
			row.SetStyleIndex(styleIndex);
			ArrayList rowCells = row.GetCells();
			for (int j = 0; j < rowCells.Count; j++)
			{
				CellValue8 cell = (CellValue8)rowCells[j];
				cell.SetStatus(styleIndex);
				if (cell.HasFormula2())
				{
					cell.ApplyValue(cell.FormatText());
				}
			}
		}
	}

	public void CopyRange(CellGrid wsSource, int sourceFirstColumn, int destinationColumn)
	{
		CopyRange(wsSource, sourceFirstColumn, destinationColumn, 1);
	}

	/// <summary>
	/// Copies columns sourceFirstColumn through sourceFirstColumn + count - 1 to the same offsets
	/// from destinationColumn. With source 2, destination 5 and count 3, column 3 lands on 6. The
	/// break below relies on agpd being in ascending column order.
	/// </summary>
	public void CopyRange(CellGrid wsSource, int sourceFirstColumn, int destinationColumn, int count)
	{
		GetWorkbook().GetFormulaUtil().ClearParsedFormulaCache();
		NameValidator2.CheckColumn(sourceFirstColumn);
		NameValidator2.CheckColumn(destinationColumn);
		// Copying a column onto itself in the same grid does nothing.
		if (wsSource == this && sourceFirstColumn == destinationColumn)
		{
			return;
		}
		for (int i = 0; i < wsSource.agpd.Count; i++)
		{
			BlockInfo sourceColumn = wsSource.agpd.GetAt(i);
			if (sourceColumn.GetIndex() < sourceFirstColumn)
			{
				continue;
			}
			if (sourceColumn.GetIndex() >= sourceFirstColumn + count)
			{
				break;
			}
			BlockInfo destinationInfo = agpd.EnsureColumn(destinationColumn + sourceColumn.GetIndex() - sourceFirstColumn);
			destinationInfo.CopyFrom(sourceColumn);
		}
		agow.CopyShiftedBlocks(wsSource.agow, sourceFirstColumn, destinationColumn, count);
		agou.CopyFrom(wsSource.agou, sourceFirstColumn, destinationColumn, count);
		agoz.CopyColumns(wsSource.agoz, sourceFirstColumn, destinationColumn, count);
		// Drawings and links are copied only when the source has any.
		if (wsSource.agox.GetDrawings().Count != 0)
		{
			agox.GetDrawings().CopyColumns(wsSource.agox.GetDrawings(), sourceFirstColumn, destinationColumn, count, null);
		}
		if (wsSource.agox.GetLinks().Count != 0)
		{
			agox.GetLinks().CopyColumns(wsSource.agox.GetLinks(), sourceFirstColumn, destinationColumn, count);
		}
	}

	public void MoveRange(CellGrid wsSource, int sourceFirstRow, int destinationRow)
	{
		MoveRange(wsSource, sourceFirstRow, destinationRow, 1);
	}

	/// <summary>
	/// Both rows must lie in 0 to 1048575, or ArgumentException is thrown. Blocks, merged areas,
	/// breaks, drawings and links in the source rows are then copied to the destination.
	/// </summary>
	public void MoveRange(CellGrid wsSource, int sourceFirstRow, int destinationRow, int count)
	{
		GetWorkbook().GetFormulaUtil().ClearParsedFormulaCache();
		if (sourceFirstRow < 0 || sourceFirstRow > 1048575 || destinationRow < 0 || destinationRow > 1048575)
		{
			throw new ArgumentException();
		}
		if (wsSource == this && sourceFirstRow == destinationRow)
		{
			return;
		}
		agow.MoveBlocks(wsSource.GetBlocks(), sourceFirstRow, destinationRow, count);
		agou.ExcludeArea(wsSource.agou, sourceFirstRow, destinationRow, count);
		int blockCount = wsSource.agoz.Count;
		for (int i = 0; i < blockCount; i++)
		{
			CellBlock sourceBlock = wsSource.agoz.GetAt(i);
			CellRange4 sourceRange = sourceBlock.GetRange();
			// Only blocks lying wholly inside the source rows are copied. A block that straddles
			// either edge is skipped.
			if (sourceRange.FirstRow < sourceFirstRow || sourceRange.LastRow >= sourceFirstRow + count)
			{
				continue;
			}
			CellRange4 destinationRange = default(CellRange4);
			// Example: a block on rows 10 to 12 with sourceFirstRow 8 and destinationRow 20 has
			// offset 2 and span 2, so it lands on rows 22 to 24. Its columns stay unchanged.
			int rowOffset = sourceRange.FirstRow - sourceFirstRow;
			int rowSpan = sourceRange.LastRow - sourceRange.FirstRow;
			destinationRange.FirstRow = destinationRow + rowOffset;
			destinationRange.LastRow = destinationRange.FirstRow + rowSpan;
			destinationRange.FirstColumn = sourceRange.FirstColumn;
			destinationRange.LastColumn = sourceRange.LastColumn;
			CellBlock destinationBlock = new CellBlock(agoz, destinationRange);
			destinationBlock.CopyFrom(sourceBlock);
			agoz.Add(destinationBlock);
		}
		if (wsSource.agox.GetBreaks().Count != 0)
		{
			agox.GetBreaks().CopyRows(wsSource.agox.GetBreaks(), sourceFirstRow, destinationRow, count);
		}
		if (wsSource.agox.GetDrawings().Count != 0)
		{
			agox.GetDrawings().CopyRows(wsSource.agox.GetDrawings(), sourceFirstRow, destinationRow, count, null);
		}
		// FindLinks can return null, so it is checked before Count.
		if (wsSource.agox.FindLinks() != null && wsSource.agox.FindLinks().Count != 0)
		{
			agox.GetLinks().CopyRows(wsSource.agox.FindLinks(), sourceFirstRow, destinationRow, count);
		}
	}

	/// <summary>
	/// Rebuilds this grid from source, replacing the row store with a new collection that has
	/// capacity of at least 32. StylesShared is settled before rows and columns are copied so those
	/// copies can read it.
	/// </summary>
	internal void CopyFrom(CellGrid source, CopyOptions options)
	{
		GetWorkbook().GetFormulaUtil().ClearParsedFormulaCache();
		agpe = source.agpe;
		agpf = source.agpf;
		DefaultRowHeight = source.DefaultRowHeight;
		agpc = source.agpc;
		int capacity = source.GetBlocks().Count > 32 ? source.GetBlocks().Count : 32;
		agow = new CellBlockCollection(this, DefaultRowHeight, capacity);
		if (options != null)
		{
			bool sharedStyles = false;
			// Styles count as shared when KeepStyles is set, when both grids belong to the same
			// workbook, or when the two style tables match.
			if (options.KeepStyles)
			{
				sharedStyles = true;
			}
			else if (ReferenceEquals(GetWorkbook(), source.GetWorkbook()))
			{
				sharedStyles = true;
			}
			else if (GetWorkbook().GetStyleTable().Matches(source.GetWorkbook().GetStyleTable()))
			{
				sharedStyles = true;
			}
			options.StylesShared = sharedStyles;
		}
		agow.CopyBlocksFrom(source.agow, options);
		agpd.CopyFrom(source.agpd, options);
		if (source.agoz.Count > 0)
		{
			agoz.CopyFrom(source.agoz);
		}
		if (source.agos.Count > 0)
		{
			agos.CopyFrom(source.agos);
		}
		agpa = source.agpa;
		agor = source.agor;
		if (source.agou.Count > 0)
		{
			agou.AppendAll(source.agou);
		}
		agoy.CopyFrom(source.agoy, options);
		if (source.agpg.Count > 0)
		{
			for (int i = 0; i < source.agpg.Count; i++)
			{
				CellRange3 sourceRange = source.agpg.GetAt(i);
				// Each range is rebuilt with the same position and size but tied to this grid, and
				// then its contents are copied.
				CellRange3 copiedRange = new CellRange3(sourceRange.Left, sourceRange.Top, sourceRange.Width, sourceRange.Height, this);
				copiedRange.CopyFrom(sourceRange);
			}
		}
		if (source.agot.Count > 0)
		{
			agot.CopyFrom(source.agot);
		}
	}

	public int GetRowHeight(int row)
	{
		// A row with no block gives height 0.
		CellInfo4 rowInfo = agow.FindOrInsertBlock(row, true, false);
		if (rowInfo == null)
		{
			return 0;
		}
		return rowInfo.GetHeight();
	}

	public int GetColumnWidth(int column)
	{
		// A column without an entry reports width 0 rather than a default width.
		int index = agpd.IndexOf(column);
		if (index == -1)
		{
			return 0;
		}
		BlockInfo columnInfo = agpd.GetAt(index);
		return columnInfo.GetWidth();
	}

	public int GetRowOutlineLevel()
	{
		return agpe;
	}

	public int GetColumnOutlineLevel()
	{
		return agpf;
	}
}

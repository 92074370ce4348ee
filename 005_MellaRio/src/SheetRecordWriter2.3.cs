/*
 * Builds a grid of styles for a rectangular cell range on a sheet and writes it back into the
 * sheet's cells. Build runs a fixed sequence of steps. InitializeGrid allocates one style and one
 * side table per cell in rows fyl..fym and columns fyn..fyo. When gbf().aqsf() is positive, it
 * also allocates a two-column block of header rows above the range. ApplyCellValues and
 * ApplyCellStyles walk the same coordinates to push those styles into sheet cells, sharing state
 * through atos.fzy and atos.fzz.
 */
using System;
using System.Collections;

internal partial class SheetRecordWriter2
{
	internal void Build()
	{
		// Nothing is built when the source data is missing.
		if (atos.fyf == null || atos.fyf.amcy == null)
		{
			return;
		}
		try
		{
			IndexCellPositions();
			atox = ScanRowRanges();
			BuildSheetIndex();
			atqk();
			Reset();
			RunStateMachine2();
			ApplyCellValues();
			InitializeBuffers();
			WriteAllRows();
			// gac is set only after every step has completed.
			atos.gac = true;
		}
		catch (Exception)
		{
			// On any exception both grids are dropped, so later readers see null rather than
			// half-filled styles.
			atos.fzz = null;
			atos.fzy = null;
		}
	}

	private void ApplyCellValues()
	{
		if (atos.fzy != null)
		{
			for (int row = atos.fyl; row <= atos.fym; row++)
			{
				for (int column = atos.fyn; column <= atos.fyo; column++)
				{
					Cell5 cell = atos.fyc.tjp.lmx().agpo(row, column, false);
					// Grid indices are offsets from the range origin; with fyl=5 and fyn=2, sheet
					// cell (7,3) reads fzy[2,1].
					cell.Resolve(atos.fzy[row - atos.fyl, column - atos.fyn]);
				}
			}
		}
		if (atos.fzz == null || atos.gbf().aqsf() <= 0)
		{
			return;
		}
		for (int headerRow = 0; headerRow < atos.gbf().aqsf(); headerRow++)
		{
			for (int headerColumn = 0; headerColumn < 2; headerColumn++)
			{
				// Header rows end one row above the range; with fyl=10 and aqsf()=2 they land on
				// rows 7 and 8, leaving row 9 untouched.
				Cell5 headerCell = atos.fyc.tjp.lmx().agpo(atos.fyl - 1 - atos.gbf().aqsf() + headerRow, atos.fyn + headerColumn, false);
				headerCell.Resolve(atos.fzz[headerRow, headerColumn]);
			}
		}
	}

	private void ApplyCellStyles()
	{
		if (atos.fzy != null)
		{
			for (int row = atos.fyl; row <= atos.fym; row++)
			{
				for (int column = atos.fyn; column <= atos.fyo; column++)
				{
					Cell5 cell = atos.fyc.tjp.lmx().agpo(row, column, false);
					// Unlike ApplyCellValues, each cell gets a fresh style filled from the grid
					// entry and passed through CellWriter3.hbi with the cell's current value
					// before being applied.
					CellStyle4 style = new CellStyle4(atos.fyc.tjp.lmu());
					style.apaw(atos.fzy[row - atos.fyl, column - atos.fyn]);
					CellWriter3.hbi(style, cell.__nc75cb66ae28d8ebc6eded002());
					cell.Resolve(style);
				}
			}
		}
		if (atos.fzz == null || atos.gbf().aqsf() <= 0)
		{
			return;
		}
		for (int headerRow = 0; headerRow < atos.gbf().aqsf(); headerRow++)
		{
			for (int headerColumn = 0; headerColumn < 2; headerColumn++)
			{
				Cell5 headerCell = atos.fyc.tjp.lmx().agpo(atos.fyl - 1 - atos.gbf().aqsf() + headerRow, atos.fyn + headerColumn, false);
				CellStyle4 headerStyle = new CellStyle4(atos.fyc.tjp.lmu());
				headerStyle.apaw(atos.fzz[headerRow, headerColumn]);
				CellWriter3.hbi(headerStyle, headerCell.__nc75cb66ae28d8ebc6eded002());
				headerCell.Resolve(headerStyle);
			}
		}
	}

	private void InitializeGrid()
	{
		SheetContext3 sheetContext = atos.fyc.tjp.lmv().afnh();
		atpu = atos.gbf().aqsf() > 0;
		if (atpu)
		{
			// atpt holds the first header row, the same row the apply methods compute.
			atpt = atos.fyl - atos.gbf().aqsf() - 1;
			atos.fzz = new CellStyle4[atos.gbf().aqsf(), 2];
			atpy = new Hashtable[atos.gbf().aqsf(), 2];
			for (int headerRow = 0; headerRow < atos.gbf().aqsf(); headerRow++)
			{
				for (int headerColumn = 0; headerColumn < 2; headerColumn++)
				{
					atos.fzz[headerRow, headerColumn] = new CellStyle4(sheetContext);
					atpy[headerRow, headerColumn] = new Hashtable();
					atpy[headerRow, headerColumn].Add(PropertyKind3.Left, -1);
					atpy[headerRow, headerColumn].Add(PropertyKind3.Right, -1);
					atpy[headerRow, headerColumn].Add(PropertyKind3.Top, -1);
					atpy[headerRow, headerColumn].Add(PropertyKind3.Bottom, -1);
				}
			}
		}
		// Bounds are inclusive, so fyl=5 and fym=9 give five rows.
		rowCount = atos.fym - atos.fyl + 1;
		columnCount = atos.fyo - atos.fyn + 1;
		atos.fzy = new CellStyle4[rowCount, columnCount];
		cellTables = new Hashtable[rowCount, columnCount];
		CellStyle4 style = null;
		CellStyle4 sourceStyle = null;
		for (int row = 0; row < rowCount; row++)
		{
			for (int column = 0; column < columnCount; column++)
			{
				style = new CellStyle4(sheetContext);
				// Rows before fyq keep a blank style; from fyq on, the style is looked up in
				// cellIndex by data row and column.
				if (row >= atos.fyq - atos.fyl)
				{
					int dataRow = row - (atos.fyq - atos.fyl);
					string key = string.Concat(dataRow, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), column);
					if (cellIndex.ContainsKey(key))
					{
						int styleIndex = (int)cellIndex[key];
						if (styleIndex >= 0 && styleIndex < sheetContext.tdl().Count)
						{
							sourceStyle = sheetContext.tdl().aaxz(styleIndex);
						}
						// A non-empty apce selects apcf as the source; otherwise apcb is copied.
						if (sourceStyle.apce() != null && sourceStyle.apce() != "")
						{
							style.apbc(sourceStyle.apcf());
						}
						else
						{
							style.apbl(sourceStyle.apcb());
						}
					}
				}
				atos.fzy[row, column] = style;
				cellTables[row, column] = new Hashtable();
				cellTables[row, column].Add(PropertyKind3.Left, -1);
				cellTables[row, column].Add(PropertyKind3.Right, -1);
				cellTables[row, column].Add(PropertyKind3.Top, -1);
				cellTables[row, column].Add(PropertyKind3.Bottom, -1);
			}
		}
	}
}

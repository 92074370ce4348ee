/*
 * Builds per-cell style grids for a rectangular block of the sheet and attaches them to the
 * workbook's cells. Initialize returns early when the link or its amej is null, otherwise runs a
 * fixed sequence of setup steps. BuildCellMaps sizes CellGrid from BaseRow..BottomRow by
 * EndRow..StartColumn and, when summaries exist, builds a two-column backup grid for the rows
 * above BaseRow. WriteBodyCells attaches those styles as they are, while WriteStyledCells copies
 * each one into a fresh style merged with the cell's formula state.
 */
using System;
using System.Collections;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Defines;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Fonts;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Interface;
using MellaRio.Core.Spreadsheet.Charts;

internal partial class SheetRenderer
{
	internal void Initialize()
	{
		if (context.Link == null)
		{
			return;
		}
		if (context.Link.amej == null)
		{
			return;
		}
		// An exception in any step discards both grids, so no partly built grid is left on the
		// context; IsBusy is set only when every step completes.
		try
		{
			BuildItemIndex();
			Ranges = attk();
			attn();
			BuildRoots();
			Initialize2();
			RunLoadSequence();
			WriteBodyCells();
			InitializeStorage();
			RenderRanges();
			context.IsBusy = true;
		}
		catch (Exception)
		{
			context.CellGridBackup = null;
			context.CellGrid = null;
		}
	}

	private void WriteBodyCells()
	{
		if (context.CellGrid != null)
		{
			// Sheet coordinates are shifted so that (BaseRow, EndRow) maps to grid [0,0]; with
			// BaseRow 5 and EndRow 2, cell (7,3) uses grid [2,1].
			for (int i = context.BaseRow; i <= context.BottomRow; i++)
			{
				for (int j = context.EndRow; j <= context.StartColumn; j++)
				{
					Cell4 cell = context.Book.tkz.loi().agqz(i, j, false);
					cell.Attach(context.CellGrid[i - context.BaseRow, j - context.EndRow]);
				}
			}
		}
		if (context.CellGridBackup == null)
		{
			return;
		}
		if (context.Summaries().aqtq() <= 0)
		{
			return;
		}
		for (int i = 0; i < context.Summaries().aqtq(); i++)
		{
			for (int j = 0; j < 2; j++)
			{
				// Summary rows end one row above BaseRow: with BaseRow 10 and 3 summaries, rows 6,
				// 7 and 8 map to backup rows 0 to 2, and row 9 is not written.
				Cell4 cell = context.Book.tkz.loi().agqz(context.BaseRow - 1 - context.Summaries().aqtq() + i, context.EndRow + j, false);
				cell.Attach(context.CellGridBackup[i, j]);
			}
		}
	}

	private void WriteStyledCells()
	{
		if (context.CellGrid != null)
		{
			for (int i = context.BaseRow; i <= context.BottomRow; i++)
			{
				for (int j = context.EndRow; j <= context.StartColumn; j++)
				{
					Cell4 cell = context.Book.tkz.loi().agqz(i, j, false);
					CellStyle2 style = new CellStyle2(context.Book.tkz.loe());
					style.apch(context.CellGrid[i - context.BaseRow, j - context.EndRow]);
					// The cell's existing formula state is merged into the new style before it
					// replaces the cell's style.
					FormulaMerger.MergeFormulaState(style, cell.__nc75cb66ae28d8ebc6eded002());
					cell.Attach(style);
				}
			}
		}
		if (context.CellGridBackup == null)
		{
			return;
		}
		if (context.Summaries().aqtq() <= 0)
		{
			return;
		}
		for (int i = 0; i < context.Summaries().aqtq(); i++)
		{
			for (int j = 0; j < 2; j++)
			{
				Cell4 cell = context.Book.tkz.loi().agqz(context.BaseRow - 1 - context.Summaries().aqtq() + i, context.EndRow + j, false);
				CellStyle2 style = new CellStyle2(context.Book.tkz.loe());
				style.apch(context.CellGridBackup[i, j]);
				FormulaMerger.MergeFormulaState(style, cell.__nc75cb66ae28d8ebc6eded002());
				cell.Attach(style);
			}
		}
	}

	private void BuildCellMaps()
	{
		Workbook2 workbook = context.Book.tkz.lof().afos();
		atrg = (context.Summaries().aqtq() > 0);
		if (atrg)
		{
			// This is the first summary row, matching the row WriteBodyCells starts from, for
			// example 6 in the case above.
			atrf = context.BaseRow - context.Summaries().aqtq() - 1;
			context.CellGridBackup = new CellStyle2[context.Summaries().aqtq(), 2];
			atrk = new Hashtable[context.Summaries().aqtq(), 2];
			for (int i = 0; i < context.Summaries().aqtq(); i++)
			{
				for (int j = 0; j < 2; j++)
				{
					context.CellGridBackup[i, j] = new CellStyle2(workbook);
					atrk[i, j] = new Hashtable();
					// Every border side starts at -1.
					atrk[i, j].Add(BorderSide.Top, -1);
					atrk[i, j].Add(BorderSide.Bottom, -1);
					atrk[i, j].Add(BorderSide.Left, -1);
					atrk[i, j].Add(BorderSide.Right, -1);
				}
			}
		}
		atrh = context.BottomRow - context.BaseRow + 1;
		atri = context.StartColumn - context.EndRow + 1;
		context.CellGrid = new CellStyle2[atrh, atri];
		cellTags = new Hashtable[atrh, atri];
		CellStyle2 style = null;
		CellStyle2 format = null;
		for (int i = 0; i < atrh; i++)
		{
			for (int j = 0; j < atri; j++)
			{
				style = new CellStyle2(workbook);
				// Only rows at or below BaseIndex get a format lookup, with the row counted from
				// BaseIndex.
				if (i >= context.BaseIndex - context.BaseRow)
				{
					int row = i - (context.BaseIndex - context.BaseRow);
					// The lookup key is the row and column joined as text.
					string key = row + "" + j;
					if (atrc.ContainsKey(key))
					{
						int index = (int)atrc[key];
						if (index >= 0 && index < workbook.tev().Count)
						{
							format = workbook.tev().aazj(index);
						}
						// A non-empty apdp selects apcn with apdq; otherwise apcw is applied with
						// apdm.
						if (format.apdp() != null && format.apdp() != "")
						{
							style.apcn(format.apdq());
						}
						else
						{
							style.apcw(format.apdm());
						}
					}
				}
				context.CellGrid[i, j] = style;
				cellTags[i, j] = new Hashtable();
				cellTags[i, j].Add(BorderSide.Top, -1);
				cellTags[i, j].Add(BorderSide.Bottom, -1);
				cellTags[i, j].Add(BorderSide.Left, -1);
				cellTags[i, j].Add(BorderSide.Right, -1);
			}
		}
	}
}

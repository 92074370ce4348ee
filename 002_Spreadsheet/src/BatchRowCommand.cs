/*
 * Holds one undo step for a row on a single worksheet. The constructor snapshots each given cell's
 * value, style copy and format, plus the row's style and font. Undo removes the row at the stored
 * index, and Redo inserts it again and writes the snapshot back. Create returns null for a null
 * worksheet or a negative row.
 */
using System.Collections;
using System.Data;

using Spire.Spreadsheet.Forms;
using Spire.Spreadsheet.Forms.Utility;

internal sealed class BatchRowCommand : SheetActionBase
{
	private Worksheet2 sheet;
	private int rowIndex;
	/// <summary>
	/// The values, styles and formats lists are filled in the same order as this one, so index i in
	/// all four describes the same cell.
	/// </summary>
	private ArrayList cells;
	private ArrayList values;
	private ArrayList styles;
	private ArrayList formats;
	private WorksheetRow sheetRow;
	private object rowStyle;
	private object rowFont;
	/// <summary>The merged areas the delete removed, handed over by the worksheet.</summary>
	internal ArrayList RemovedItems;

	private BatchRowCommand(Worksheet2 worksheet, int row, ArrayList rowCells, WorksheetRow worksheetRow)
	{
		sheet = worksheet;
		rowIndex = row;
		cells = rowCells;
		values = new ArrayList();
		styles = new ArrayList();
		formats = new ArrayList();
		// A null cell list leaves the three snapshot lists empty, so Redo restores no cells.
		if (cells != null)
		{
			foreach (SheetCell item in cells)
			{
				values.Add(item.GetValue());
				styles.Add(item.GetStyleCopy());
				formats.Add(item.GetFormat());
			}
		}
		sheetRow = worksheetRow;
		if (worksheetRow != null)
		{
			rowStyle = worksheetRow.CloneCurrentStyle();
			rowFont = worksheetRow.GetFontFormat();
		}
		Attach(worksheet.GetSpreadsheet(), worksheet);
	}
	internal static BatchRowCommand Create(Worksheet2 worksheet, int row, ArrayList rowCells, WorksheetRow worksheetRow)
	{
		if (worksheet != null && row >= 0)
		{
			return new BatchRowCommand(worksheet, row, rowCells, worksheetRow);
		}
		return null;
	}

	internal override void Undo()
	{
		SyncActiveSheet();
		sheet.RemoveRowCore(rowIndex, false);
		RefreshSheet();
	}

	/// <summary>
	/// Puts the deleted row back: inserts it again, then restores each cell's value, style and
	/// format and the row's own style and font from the snapshot.
	/// </summary>
	internal override void Redo()
	{
		SyncActiveSheet();
		sheet.InsertRowCore(rowIndex, false);
		for (int i = 0; i < values.Count; i++)
		{
			// The stored cell only supplies the column; the target cell is looked up again in the
			// reinserted row at rowIndex.
			SheetCell cell = sheet.GetCells()[rowIndex, ((SheetCell)cells[i]).GetColumn()];
			cell.ApplyValue(values[i], false);
			cell.ReplaceStyle((CellStyle)styles[i]);
			cell.ReplaceFormat((TextStyle)formats[i]);
		}
		if (sheetRow != null)
		{
			WorksheetRow row = sheet.RowAt(rowIndex);
			row.ApplyStyle((CellStyle)rowStyle);
			row.SetFontFormat((TextStyle)rowFont);
		}
		RefreshSheet();
	}

	internal override bool AffectsCell(Worksheet2 worksheet, int row, int column)
	{
		// Only a whole-sheet query, with row and column both -1, on this command's worksheet
		// returns true.
		if (row != -1 || column != -1)
		{
			return false;
		}
		if (sheet != worksheet)
		{
			return false;
		}
		return true;
	}
}

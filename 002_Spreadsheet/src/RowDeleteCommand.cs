/*
 * Holds what is needed to replay a deletion at one index of a worksheet. The constructor snapshots
 * each given cell's name, style copy and format, plus the given column's style and format. Redo
 * inserts a column at that index, writes each cell's value into the row it came from, and
 * reapplies the saved style and format.
 */
using System.Collections;

#pragma warning disable
internal class RowDeleteCommand : SheetActionBase
{
	#region Fields

	private Worksheet2 worksheet;
	private int rowIndex;
	private ArrayList cells;
	private ArrayList names;
	/// <summary>
	/// Despite its name, this holds each cell's style copy, at the same index as the cell in cells.
	/// </summary>
	private ArrayList values;
	/// <summary>
	/// Holds each cell's format, index-aligned with cells.
	/// </summary>
	private ArrayList formulas;
	private SpreadColumn selection;
	private object selectionRow;
	private object selectionColumn;
	/// <summary>The merged areas the delete removed, handed over by the worksheet.</summary>
	internal ArrayList RemovedItems;

	#endregion Fields

	#region Constructors

	private RowDeleteCommand(Worksheet2 sheet, int rowIndex, ArrayList cells, SpreadColumn selection)
	{
		this.worksheet = sheet;
		this.rowIndex = rowIndex;
		this.cells = cells;
		this.names = new ArrayList();
		this.values = new ArrayList();
		this.formulas = new ArrayList();
		// A null cell list leaves the three snapshot lists empty.
		if (this.cells != null)
		{
			foreach (SheetCell cell in this.cells)
			{
				this.names.Add(cell.GetName());
				this.values.Add(cell.GetStyleCopy());
				this.formulas.Add(cell.GetFormat());
			}
		}
		this.selection = selection;
		if (selection != null)
		{
			// The column's style and format are read here, when the command is built, not when
			// Redo runs.
			this.selectionRow = selection.CloneStyle();
			this.selectionColumn = selection.GetFormat();
		}
		Attach(sheet.GetSpreadsheet(), sheet);
	}

	internal static RowDeleteCommand Create(Worksheet2 sheet, int rowIndex, ArrayList cells, SpreadColumn selection)
	{
		if (sheet == null || rowIndex < 0)
		{
			return null;
		}
		return new RowDeleteCommand(sheet, rowIndex, cells, selection);
	}

	#endregion Constructors

	#region Undo Members

	internal override void Undo()
	{
		SyncActiveSheet();
		worksheet.RemoveColumnCore(rowIndex, false);
		RefreshSheet();
	}

	/// <summary>
	/// Puts the deleted column back: inserts it again, then restores each cell's style and format
	/// by its name and the column's own style and format.
	/// </summary>
	internal override void Redo()
	{
		SyncActiveSheet();
		worksheet.InsertColumnCore(rowIndex, false);
		for (int i = 0; i < cells.Count; i++)
		{
			SheetCell source = (SheetCell)cells[i];
			// The target keeps the source cell's row but takes the column at rowIndex; for a
			// source at row 4 and a rowIndex of 2, cell (4, 2) is filled.
			SheetCell cell = worksheet.GetCells()[source.GetRow(), rowIndex];
			cell.ApplyValue(source.GetValue(), false);
			cell.ReplaceStyle((Spire.Spreadsheet.Forms.Utility.CellStyle)values[i]);
			cell.ReplaceFormat((TextStyle)formulas[i]);
		}
		if (selection != null)
		{
			SpreadColumn column = worksheet.ColumnAt(rowIndex);
			column.ApplyStyle((Spire.Spreadsheet.Forms.Utility.CellStyle)selectionRow);
			column.SetFormat((TextStyle)selectionColumn);
		}
		RefreshSheet();
	}

	internal override bool AffectsCell(Worksheet2 sheet, int row, int column)
	{
		if (!object.ReferenceEquals(worksheet, sheet))
		{
			return false;
		}
		return row == -1 && column == -1;
	}

	#endregion Undo Members
}

/*
 * Builds an undoable command bound to one worksheet, an index, a cell list and a style source. The
 * constructor fills three parallel lists with one entry per cell and keeps the source's style and
 * font before calling ᜀ with the sheet. Undo runs ᜂ, then worksheet.ᜂ(index, false), then ᜃ.
 */
using System.Collections;
using Spire.Spreadsheet.Forms.Utility;

internal class RangeStyleCommand : sprÅ
{
	private Worksheet2 worksheet;

	private int index;

	private ArrayList cells;

	private ArrayList savedItems;

	private ArrayList savedRows;

	private ArrayList savedColumns;

	private StyleSource styleSource;

	private CellStyle style;

	private CellFont font;

	internal ArrayList Ranges;

	private RangeStyleCommand(Worksheet2 sheet, int index, ArrayList cells, StyleSource source)
	{
		worksheet = sheet;
		this.index = index;
		this.cells = cells;
		savedItems = new ArrayList();
		savedRows = new ArrayList();
		savedColumns = new ArrayList();
		// A null cell list leaves all three saved lists empty.
		if (this.cells != null)
		{
			foreach (CellLocation cell in this.cells)
			{
				savedItems.Add(cell.ᜑ());
				savedRows.Add(cell.ᜈ());
				savedColumns.Add(cell.ᜍ());
			}
		}
		styleSource = source;
		if (source != null)
		{
			style = source.ᜄ();
			font = source.ᜈ();
		}
		this.ᜀ(sheet.__nf1d07b80994e46a0992108fb(), sheet);
	}

	internal static RangeStyleCommand Create(Worksheet2 sheet, int index, ArrayList cells, StyleSource source)
	{
		// A null sheet or a negative index returns null instead of a command.
		if (sheet == null || index < 0)
		{
			return null;
		}
		return new RangeStyleCommand(sheet, index, cells, source);
	}

	internal override void Undo()
	{
		ᜂ();
		worksheet.ᜂ(index, false);
		ᜃ();
	}

	internal override bool Matches(Worksheet2 sheet, int row, int column)
	{
		if (!object.ReferenceEquals(worksheet, sheet))
		{
			return false;
		}
		return row == -1 && column == -1;
	}
}

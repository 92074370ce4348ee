/*
 * Undo step for a style change over a cell range, keeping the range, a cell style, a text style
 * and a list of StyleApplier objects. Undo has every applier apply the kept style pair, and Redo
 * has every applier reapply its own stored styles. Both then make the range's top-left cell
 * active, select the range and refresh.
 */
using System.Collections;

using Spire.Spreadsheet.Forms;
using Spire.Spreadsheet.Forms.Utility;

internal sealed class RangeStyleCommand : SheetActionBase
{
	private CellRangeInfo range;
	private CellStyle style;
	private TextStyle textStyle;
	private ArrayList appliers;

	private RangeStyleCommand(CellRangeInfo cellRange, CellStyle cellStyle, TextStyle cellTextStyle, ArrayList styleAppliers)
	{
		range = cellRange;
		style = cellStyle;
		textStyle = cellTextStyle;
		appliers = styleAppliers;
		Attach(cellRange.Worksheet.Spreadsheet, cellRange.Worksheet as Worksheet2);
	}

	internal static RangeStyleCommand Create(CellRangeInfo cellRange, CellStyle cellStyle, TextStyle cellTextStyle, ArrayList styleAppliers)
	{
		// A null range, worksheet or applier list, or an empty list, gives null, so no step is
		// recorded when nothing would be restyled.
		if (cellRange == null || cellRange.Worksheet == null || styleAppliers == null)
		{
			return null;
		}
		if (styleAppliers.Count == 0)
		{
			return null;
		}
		return new RangeStyleCommand(cellRange, cellStyle, cellTextStyle, styleAppliers);
	}

	internal override void Undo()
	{
		SyncActiveSheet();
		foreach (StyleApplier item in appliers)
		{
			item.ApplyStyle(style, textStyle);
		}
		range.Worksheet.SetActiveCell(range.Top, range.Left);
		((Worksheet2)range.Worksheet).SelectRange(range);
		RefreshSheet();
	}

	internal override void Redo()
	{
		SyncActiveSheet();
		foreach (StyleApplier item in appliers)
		{
			item.ApplyStoredStyles();
		}
		range.Worksheet.SetActiveCell(range.Top, range.Left);
		((Worksheet2)range.Worksheet).SelectRange(range);
		RefreshSheet();
	}

	internal override bool AffectsCell(Worksheet2 worksheet, int row, int column)
	{
		// Compares by reference, so only the worksheet object the range belongs to matches.
		if (!object.ReferenceEquals(range.Worksheet, worksheet))
		{
			return false;
		}
		if (row != -1 && column != -1)
		{
			return false;
		}
		if (row != -1)
		{
			return range.ContainsRow(row);
		}
		if (column != -1)
		{
			return range.ContainsColumn(column);
		}
		return true;
	}
}

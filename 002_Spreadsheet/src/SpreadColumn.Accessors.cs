using Spire.Spreadsheet.Forms;

/// <summary>
/// The names under which the other files read a column's place, sheet, caption and visibility.
/// </summary>
internal partial class SpreadColumn
{
	internal int GetIndex() { return index; }
	internal int GetColumnIndex() { return index; }
	internal int GetColumn() { return index; }
	internal Worksheet2 GetSheet() { return worksheet; }
	internal Worksheet2 GetWorksheet() { return worksheet; }
	internal string GetCaption() { return text; }
	internal int GetWidth() { return width; }
	internal bool IsHidden() { return hidden; }
	internal void SetHidden(bool value) { hidden = value; }
	internal FilterOptions GetFilterOptions() { return filterOptions; }
}

using Spire.Spreadsheet.Forms;

/// <summary>
/// The names under which the other files read a cell: its place, its sheet, its value and its
/// formula text.
/// </summary>
internal partial class SheetCell
{
    internal int GetRow() { return row; }
    internal int GetColumn() { return column; }
    internal int GetRowIndex() { return row; }
    internal int GetColumnIndex() { return column; }
    internal int RowNumber { get { return row; } }
    internal int ColumnNumber { get { return column; } }
    internal int Row { get { return row; } }
    internal int Column { get { return column; } }
    internal CellAdressInfo GetAddress() { return new CellAdressInfo(row, column); }
    internal Worksheet2 GetWorksheet() { return worksheet; }
    internal string GetName() { return ((ISpreadCell)this).Name; }

    /// <summary>
    /// The value the cell shows: its text or number, or a formula's last result.
    /// </summary>
    internal object GetValue() { return ((ISpreadCell)this).Value; }

    /// <summary>
    /// The formula text, or null when the cell holds no formula.
    /// </summary>
    internal string GetFormulaText() { return ((ISpreadCell)this).FormulaValue; }
    internal string GetFormula() { return GetFormulaText(); }

    /// <summary>
    /// The value as a string; an empty cell gives an empty string.
    /// </summary>
    internal string GetText()
    {
        object value = GetValue();
        return value == null ? string.Empty : System.Convert.ToString(value);
    }

    internal void PopulateValue(object value) { SetCellValue(value); }
}

using System.Data;

/// <summary>
/// Filling the exported table: one column per sheet column of the range, named from the range's
/// first row when asked, then one table row per remaining sheet row.
/// </summary>
internal partial class HeaderTableBuilder
{
	// The constructor's fields hold, in order: first row, first column, last row, last column.

	private void RetreiveColumnsInto(DataTable dt, bool columnNames, bool computedValues)
	{
		for (int column = rFirstData; column <= rgLast; column++)
		{
			string name = null;
			if (columnNames)
			{
				SheetCell cell = source.CellAt(rColumnNames, column);
				name = cell == null ? null : cell.GetText();
			}
			if (name == null || name.Length == 0 || dt.Columns.Contains(name))
			{
				name = "Column" + (column - rFirstData + 1);
			}
			dt.Columns.Add(name, typeof(object));
		}
	}

	/// <summary>
	/// A formula cell gives its last result when computed values are asked for, else its formula.
	/// </summary>
	private void ValuesInto(DataTable dt, bool columnNames, bool computedValues)
	{
		int firstRow = columnNames ? rColumnNames + 1 : rColumnNames;
		for (int row = firstRow; row <= rgFirst; row++)
		{
			DataRow dataRow = dt.NewRow();
			for (int column = rFirstData; column <= rgLast && column - rFirstData < dt.Columns.Count; column++)
			{
				SheetCell cell = source.CellAt(row, column);
				object value = null;
				if (cell != null)
				{
					value = cell.IsFormula() && !computedValues ? cell.GetFormulaText() : cell.GetValue();
				}
				dataRow[column - rFirstData] = value ?? System.DBNull.Value;
			}
			dt.Rows.Add(dataRow);
		}
	}
}

/*
 * Fills a DataTable from a Worksheet2, given a column-name row, a first data row and a first and
 * last index. The constructor rejects any negative index. BuildTable starts a new table, calling
 * RetreiveColumnsInto before ValuesInto. EnsureTable reuses the caller's table when it has enough
 * columns and otherwise builds a new one.
 */
using System;
using System.Data;

using Spire.Spreadsheet.Forms;

internal partial class HeaderTableBuilder
{
	Worksheet2 source;
	int rColumnNames;
	int rFirstData;
	int rgFirst;
	int rgLast;

	internal HeaderTableBuilder( Worksheet2 source, int rColumnNames, int rFirstData, int rgFirst, int rgLast)
	{
		this.source = source;
		this.rColumnNames = rColumnNames;
		this.rFirstData = rFirstData;
		this.rgFirst = rgFirst;
		this.rgLast = rgLast;

		// For example, rFirstData = -1 makes CheckParameters false and the constructor throws.
		if (!CheckParameters())
			throw new ArgumentException();
	}

	internal DataTable BuildTable(bool ColumnNames, bool RowNames)
	{
		DataTable dt = new DataTable();
		RetreiveColumnsInto(dt, ColumnNames, RowNames);
		ValuesInto(dt, ColumnNames, RowNames);
		return dt;
	}

	internal DataTable EnsureTable(DataTable dt, bool RowNames)
	{
		if (!CanRetreiveDataTables(dt, RowNames))
			return BuildTable(false, RowNames);

		ValuesInto(dt, false, RowNames);
		return dt;
	}


	private bool CheckParameters()
	{
		if (rColumnNames < 0)
			return false;
		if (rFirstData < 0)
			return false;
		if (rgFirst < 0)
			return false;
		if (rgLast < 0)
			return false;
		return true;
	}
	private bool CanRetreiveDataTables(DataTable dt, bool RowNames)
	{
		if (dt == null)
			return false;

		if (RowNames)
			return dt.Columns.Count >= rgLast;

		return dt.Columns.Count >= rgFirst;
	}
}

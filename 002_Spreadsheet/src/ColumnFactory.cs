/*
 * Defines a constructor that takes a worksheet but stores nothing.
 */
using Spire.Spreadsheet;

internal class ColumnFactory
{
	public ColumnFactory(Worksheet2 worksheet)
	{
	}
}

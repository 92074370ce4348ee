/*
 * CellArea2 holds a rectangular block as four integer coordinates. It can be built directly, from
 * two cell addresses, or from one address string split on a colon. Conversion between coordinates
 * and text goes through DateConverter helpers. Format chooses among single-cell, whole-column,
 * whole-row and general range notation. ParseOrDefault validates a range, fills a wholly omitted
 * row or column part with a full span, and reorders the corners so start never exceeds end.
 */
using System;
using System.Text;

internal struct CellArea2 : IComparable
{
	public int StartRow;

	public int EndRow;

	public int StartColumn;

	public int EndColumn;

	/// <summary>
	/// Orders by StartRow, then StartColumn. End coordinates are ignored, so areas sharing a
	/// top-left corner compare equal. Unboxing a null or non-CellArea2 argument throws.
	/// </summary>
	int IComparable.CompareTo(object obj)
	{
		CellArea2 other = (CellArea2)obj;
		if (StartRow > other.StartRow)
		{
			return 1;
		}
		if (StartRow < other.StartRow)
		{
			return -1;
		}
		if (StartColumn > other.StartColumn)
		{
			return 1;
		}
		if (StartColumn < other.StartColumn)
		{
			return -1;
		}
		return 0;
	}

	/// <summary>
	/// Both corners are rendered through DateConverter.smethod_6, followed by the raw start-row,
	/// start-column, end-row and end-column values.
	/// </summary>
	public override string ToString()
	{
		StringBuilder stringBuilder = new StringBuilder();
		stringBuilder.Append("MellaRio.Core.Converter.CellArea(");
		stringBuilder.Append(DateConverter.smethod_6(StartRow, StartColumn));
		stringBuilder.Append(":");
		stringBuilder.Append(DateConverter.smethod_6(EndRow, EndColumn));
		stringBuilder.Append(")");
		stringBuilder.Append("[");
		stringBuilder.Append(StartRow);
		stringBuilder.Append(",");
		stringBuilder.Append(StartColumn);
		stringBuilder.Append(",");
		stringBuilder.Append(EndRow);
		stringBuilder.Append(",");
		stringBuilder.Append(EndColumn);
		stringBuilder.Append("]");
		return stringBuilder.ToString();
	}

	internal static CellArea2 Copy(CellArea2 source)
	{
		return new CellArea2
		{
			StartRow = source.StartRow,
			StartColumn = source.StartColumn,
			EndRow = source.EndRow,
			EndColumn = source.EndColumn
		};
	}

	public static CellArea2 Create(int startRow, int startColumn, int endRow, int endColumn)
	{
		return new CellArea2
		{
			StartRow = startRow,
			StartColumn = startColumn,
			EndRow = endRow,
			EndColumn = endColumn
		};
	}

	public static CellArea2 FromAddresses(string startAddress, string endAddress)
	{
		CellArea2 result = default(CellArea2);
		DateConverter.smethod_3(startAddress, out var row, out var column);
		result.StartRow = row;
		result.StartColumn = column;
		DateConverter.smethod_3(endAddress, out row, out column);
		result.EndRow = row;
		result.EndColumn = column;
		return result;
	}

	/// <summary>
	/// Rows are stored zero-based, so each printed row number adds one: a row-only area with
	/// StartRow 2 and EndRow 4 prints "3:5". An area counts as whole columns when it starts at row
	/// 0 and EndRow reaches maxRows, and as whole rows under the same test on columns. The
	/// single-cell test runs first.
	/// </summary>
	internal string Format(int maxRows, int maxColumns, bool absolute)
	{
		if (absolute)
		{
			StringBuilder stringBuilder = new StringBuilder();
			if (StartRow == EndRow && StartColumn == EndColumn)
			{
				stringBuilder.Append("$");
				stringBuilder.Append(DateConverter.smethod_7(StartColumn));
				stringBuilder.Append("$");
				stringBuilder.Append(StartRow + 1);
			}
			else if (StartRow == 0 && EndRow >= maxRows)
			{
				stringBuilder.Append("$");
				stringBuilder.Append(DateConverter.smethod_7(StartColumn));
				stringBuilder.Append(":$");
				stringBuilder.Append(DateConverter.smethod_7(EndColumn));
			}
			else if (StartColumn == 0 && EndColumn >= maxColumns)
			{
				stringBuilder.Append("$");
				stringBuilder.Append(StartRow + 1);
				stringBuilder.Append(":$");
				stringBuilder.Append(EndRow + 1);
			}
			else
			{
				stringBuilder.Append("$");
				stringBuilder.Append(DateConverter.smethod_7(StartColumn));
				stringBuilder.Append("$");
				stringBuilder.Append(StartRow + 1);
				stringBuilder.Append(":");
				stringBuilder.Append("$");
				stringBuilder.Append(DateConverter.smethod_7(EndColumn));
				stringBuilder.Append("$");
				stringBuilder.Append(EndRow + 1);
			}
			return stringBuilder.ToString();
		}
		// The same four cases as above, written without dollar signs.
		if (StartRow == EndRow && StartColumn == EndColumn)
		{
			return DateConverter.smethod_6(StartRow, StartColumn);
		}
		if (StartRow == 0 && EndRow >= maxRows)
		{
			return DateConverter.smethod_7(StartColumn) + ":" + DateConverter.smethod_7(EndColumn);
		}
		if (StartColumn == 0 && EndColumn >= maxColumns)
		{
			return (StartRow + 1) + ":" + (EndRow + 1);
		}
		return DateConverter.smethod_6(StartRow, StartColumn) + ":" + DateConverter.smethod_6(EndRow, EndColumn);
	}

	internal static CellArea2 Parse(string address)
	{
		// Text after a second colon is ignored, and a lone address is passed with a null end
		// address.
		string[] array = address.Split(':');
		if (array.Length > 1)
		{
			return FromAddresses(array[0], array[1]);
		}
		return FromAddresses(array[0], null);
	}

	/// <summary>
	/// Null or empty input returns null. On a parse failure the result is null, or a boxed all-zero
	/// area when returnDefaultOnFailure is set.
	/// </summary>
	internal static object ParseOrDefault(string address, bool returnDefaultOnFailure)
	{
		if (address != null && !(address == ""))
		{
			char[] chars = address.ToCharArray();
			CellArea2 area = default(CellArea2);
			object result = null;
			if (returnDefaultOnFailure)
			{
				// Boxing copies the struct here, so later edits to area never reach this default
				// result.
				result = area;
			}
			int colonIndex = address.IndexOf(':');
			if (colonIndex == -1)
			{
				int[] cell = DateConverter.smethod_5(chars, 0, chars.Length - 1, false, 1048575, 16383);
				if (cell == null)
				{
					return result;
				}
				area.StartColumn = (area.EndColumn = cell[1]);
				area.StartRow = (area.EndRow = cell[0]);
			}
			else
			{
				int[] cell = DateConverter.smethod_5(chars, 0, colonIndex - 1, true, 1048575, 16383);
				if (cell == null)
				{
					return result;
				}
				area.StartColumn = cell[1];
				area.StartRow = cell[0];
				cell = DateConverter.smethod_5(chars, colonIndex + 1, chars.Length - 1, true, 1048575, 16383);
				if (cell == null)
				{
					return result;
				}
				area.EndColumn = cell[1];
				area.EndRow = cell[0];
				// A -1 column is accepted only when both ends have it, and the area then spans
				// columns 0 to 16383. A -1 on one side alone fails. Rows follow the same rule
				// below.
				if (area.StartColumn == -1)
				{
					if (area.EndColumn != -1)
					{
						return result;
					}
					area.StartColumn = 0;
					area.EndColumn = 16383;
				}
				else if (area.EndColumn == -1)
				{
					return result;
				}
				if (area.StartRow == -1)
				{
					if (area.EndRow != -1)
					{
						return result;
					}
					area.StartRow = 0;
					area.EndRow = 1048575;
				}
				else if (area.EndRow == -1)
				{
					return result;
				}
				// Reorders the corners: start (row 4, column 2) and end (row 0, column 0) become
				// start (0, 0) and end (4, 2).
				if (area.StartColumn > area.EndColumn)
				{
					int swapColumn = area.StartColumn;
					area.StartColumn = area.EndColumn;
					area.EndColumn = swapColumn;
				}
				if (area.StartRow > area.EndRow)
				{
					int swapRow = area.StartRow;
					area.StartRow = area.EndRow;
					area.EndRow = swapRow;
				}
			}
			return area;
		}
		return null;
	}
}

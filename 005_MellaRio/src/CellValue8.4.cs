/*
 * Reads a cell's stored value as a double, float or bool, and builds style objects for the cell.
 * Double and Boolean first unwrap a CellBinding to its Value, then check the type, and throw
 * RecordException on null or unsupported data. The range form of GetStyle creates a fresh style
 * from ComputeIndex and passes it to MergeNeighborBorders. That method fills each empty side of
 * the style from the facing side of the cell above, below, left or right. A side is skipped when
 * the cell sits on that edge of the given range or at the fixed row and column limits.
 */
using System;

/// <summary>
/// Represents single data in a cell
/// </summary>
internal partial class CellValue8
{
	#region Properties
	/// <summary>
	/// Int32, Double and DateTime values become doubles, and any other type throws.
	/// </summary>
	public double Double
	{
		get
		{
			if (DataSource == null)
				throw new RecordException(ErrorCode.InvalidValue, "" + ToAddress());
			object value = DataSource;
			if (value is CellBinding)
			{
				value = ((CellBinding)value).Value;
				// A binding whose Value is null is rejected the same way as a missing DataSource.
				if (value == null)
					throw new RecordException(ErrorCode.InvalidValue, "" + ToAddress());
			}
			switch (System.Type.GetTypeCode(value.GetType()))
			{
				case TypeCode.Int32:
					return (int)value;
				case TypeCode.Double:
					return (double)value;
				case TypeCode.DateTime:
					// DateTime values become serial numbers whose base depends on the workbook's
					// Date1904 setting.
					return DateConverter.ToOADate((DateTime)value, Workbook.Book.Document.Settings.Date1904);
			}
			throw new RecordException(ErrorCode.InvalidValue, "" + ToAddress());
		}
	}

	public float Float
	{
		get 
		{
			double value = Double;
			// The bounds are exclusive, so exactly float.MaxValue or float.MinValue throws, and
			// NaN fails both tests and throws too.
			if (value < float.MaxValue && value > float.MinValue)
				return (float)value;
			throw new RecordException(ErrorCode.InvalidValue, "");
		}
	}

	public bool Boolean
	{
		get
		{
			if (DataSource == null)
				throw new RecordException(ErrorCode.InvalidValue, "" + ToAddress());
			object value = DataSource;
			if (value is CellBinding)
				value = ((CellBinding)DataSource).Value;
			// Only a bool, held directly or inside a binding, passes, with no conversion from
			// numbers or text.
			if (value != null && value is bool)
				return (bool)value;
			throw new RecordException(ErrorCode.InvalidValue, "" + ToAddress());
		}
	}
	#endregion

	#region Methods
	internal void RefreshValue()
	{
		// Formula cells are left as they are, and other cells have their formatted text applied
		// again.
		if (GetValueKind2() != CellKind4.Formula)
			ApplyValue(FormatText());
	}

	internal CellStyle5 CreateStyle()
	{
		CellStyle5 style = new CellStyle5(Workbook.Book);
		style.Initialize(Workbook.Book, ComputeIndex());
		return style;
	}

	internal CellStyle5 GetStyle(int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		CellStyle5 style = new CellStyle5(Workbook.Book);
		style.Initialize(Workbook.Book, ComputeIndex());
		// With copyOnWrite false, neighbor borders are written straight into the style just
		// created here.
		style = MergeNeighborBorders(style, firstRow, firstColumn, lastRow, lastColumn, false);
		return style;
	}

	/// <summary>
	/// A side is filled only when this style has no record or that side's line style is 0, and the
	/// neighbor's style has a record and a non-zero facing line style. When copyOnWrite is true,
	/// the first write goes into a new CellStyle5 for the same book rather than the passed style,
	/// and the flag is cleared so later sides use that same object.
	/// </summary>
	private CellStyle5 MergeNeighborBorders(CellStyle5 style, int firstRow, int firstColumn, int lastRow, int lastColumn, bool copyOnWrite)
	{
		CellInfo4 currentRow = null;
		int index = -1;

		if (row != firstRow && row != 0
			&& (style.Record == null || (int)style.Borders.GetBorder(BorderSide2.Top).LineStyle == 0))
		{
			CellInfo4 above = Workbook.Rows.GetRow(row - 1, true, false);
			if (above != null && !above.IsEmpty())
			{
				CellValue8 cell = above.GetCell((int)column);
				if (cell != null)
				{
					CellStyle5 neighbor = cell.LoadFirstCell();
					if (neighbor.Record != null && (int)neighbor.Borders.GetBorder(BorderSide2.Bottom).LineStyle != 0)
					{
						if (copyOnWrite)
						{
							style = new CellStyle5(style.Book);
							copyOnWrite = false;
						}
						style.Borders.GetBorder(BorderSide2.Top).LineStyle = neighbor.Borders.GetBorder(BorderSide2.Bottom).LineStyle;
						style.Borders.GetBorder(BorderSide2.Top).Color.CopyFrom(neighbor.Borders.GetBorder(BorderSide2.Bottom).Color);
					}
				}
			}
		}

		if (row != lastRow && row != 1048575
			&& (style.Record == null || (int)style.Borders.GetBorder(BorderSide2.Bottom).LineStyle == 0))
		{
			CellInfo4 below = Workbook.Rows.GetRow(row + 1, true, false);
			if (below != null && !below.IsEmpty())
			{
				CellValue8 cell = below.GetCell((int)column);
				if (cell != null)
				{
					CellStyle5 neighbor = cell.LoadFirstCell();
					if (neighbor.Record != null && (int)neighbor.Borders.GetBorder(BorderSide2.Top).LineStyle != 0)
					{
						if (copyOnWrite)
						{
							style = new CellStyle5(style.Book);
							copyOnWrite = false;
						}
						style.Borders.GetBorder(BorderSide2.Bottom).LineStyle = neighbor.Borders.GetBorder(BorderSide2.Top).LineStyle;
						style.Borders.GetBorder(BorderSide2.Bottom).Color.CopyFrom(neighbor.Borders.GetBorder(BorderSide2.Top).Color);
					}
				}
			}
		}

		if (column != firstColumn && column != 0
			&& (style.Record == null || (int)style.Borders.GetBorder(BorderSide2.Left).LineStyle == 0))
		{
			// The row lookup and index found here are kept for the right-side step, which then
			// avoids a second search.
			currentRow = Workbook.Rows.GetRow(row, true, false);
			if (currentRow == null)
			{
				index = 0;
			}
			else
			{
				index = currentRow.BinarySearch((int)column, 0, currentRow.Count - 1);
				// The entry just before this cell in the row is used only if its column is exactly
				// one less.
				if (index > 0)
				{
					CellValue8 cell = currentRow.GetAt(index - 1);
					if (cell.column == column - 1)
					{
						CellStyle5 neighbor = cell.LoadFirstCell();
						if (neighbor.Record != null && (int)neighbor.Borders.GetBorder(BorderSide2.Right).LineStyle != 0)
						{
							if (copyOnWrite)
							{
								style = new CellStyle5(style.Book);
								copyOnWrite = false;
							}
							// A neighbor in a hidden column gives its border only if this style
							// already has a border on any side.
							if (!cell.Workbook2.Sheet.Cells.GetColumn(cell.Column).IsHidden()
								|| (style.Record != null
									&& ((int)style.Borders.GetBorder(BorderSide2.Right).LineStyle != 0
										|| (int)style.Borders.GetBorder(BorderSide2.Left).LineStyle != 0
										|| (int)style.Borders.GetBorder(BorderSide2.Top).LineStyle != 0
										|| (int)style.Borders.GetBorder(BorderSide2.Bottom).LineStyle != 0)))
							{
								style.Borders.GetBorder(BorderSide2.Left).LineStyle = neighbor.Borders.GetBorder(BorderSide2.Right).LineStyle;
								style.Borders.GetBorder(BorderSide2.Left).Color.CopyFrom(neighbor.Borders.GetBorder(BorderSide2.Right).Color);
							}
						}
					}
				}
			}
		}

		if (column != lastColumn && column != 16383
			&& (style.Record == null || (int)style.Borders.GetBorder(BorderSide2.Right).LineStyle == 0))
		{
			CellValue8 next = null;
			// When the left step found this cell at an index, the next entry is used only if it is
			// exactly column + 1. For example, column 5 at index 3 uses entry 4 only if that entry
			// is column 6.
			if (currentRow != null)
			{
				if (index >= 0)
				{
					index++;
					if (index < currentRow.Count)
					{
						next = currentRow.GetAt(index);
						if (next.column != column + 1)
							next = null;
					}
				}
				else
				{
					index = currentRow.BinarySearch(column + 1, 0, currentRow.Count - 1);
					if (index >= 0)
						next = currentRow.GetAt(index);
				}
			}
			else if (index < 0)
			{
				currentRow = Workbook.Rows.GetRow(row, true, false);
				if (currentRow != null)
				{
					index = currentRow.BinarySearch(column + 1, 0, currentRow.Count - 1);
					if (index >= 0)
						next = currentRow.GetAt(index);
				}
			}

			if (next != null)
			{
				CellStyle5 neighbor = next.LoadFirstCell();
				if (neighbor.Record != null && (int)neighbor.Borders.GetBorder(BorderSide2.Left).LineStyle != 0)
				{
					if (copyOnWrite)
					{
						style = new CellStyle5(style.Book);
						copyOnWrite = false;
					}
					// The same hidden-column rule as the left side applies here.
					if (!next.Workbook2.Sheet.Cells.GetColumn(next.Column).IsHidden()
						|| (style.Record != null
							&& ((int)style.Borders.GetBorder(BorderSide2.Right).LineStyle != 0
								|| (int)style.Borders.GetBorder(BorderSide2.Left).LineStyle != 0
								|| (int)style.Borders.GetBorder(BorderSide2.Top).LineStyle != 0
								|| (int)style.Borders.GetBorder(BorderSide2.Bottom).LineStyle != 0)))
					{
						style.Borders.GetBorder(BorderSide2.Right).LineStyle = neighbor.Borders.GetBorder(BorderSide2.Left).LineStyle;
						style.Borders.GetBorder(BorderSide2.Right).Color.CopyFrom(neighbor.Borders.GetBorder(BorderSide2.Left).Color);
					}
				}
			}
		}

		return style;
	}

	public virtual CellStyle5 GetCellStyle()
	{
		CellStyle5 style = new CellStyle5(Workbook.Book);
		style.Initialize(Workbook.Book, ComputeIndex());
		// Unlike GetStyle, the style is always passed through FindCell before it is returned.
		style = FindCell(style, false);
		return style;
	}

	public CellStyle5 GetStyle(bool resolve)
	{
		CellStyle5 style = new CellStyle5(Workbook.Book);
		style.Initialize(Workbook.Book, ComputeIndex());
		// With resolve false, the style built from ComputeIndex is returned unchanged.
		if (resolve)
			style = FindCell(style, false);
		return style;
	}
	#endregion
}

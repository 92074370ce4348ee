/*
 * Paints the subtotal cells of a pivot-style grid from the row and column name markers.
 * PaintColumnTotals and PaintRowTotals each do two passes: first they draw horizontal bands, then
 * they draw vertical runs that are broken wherever a marker at or above the current level
 * interrupts them. PickTotalStyle maps a one-based level to one of three styles and a style id.
 * Both paint methods share the fields asie, asil, rowNames, asiy, cellFormats, rowCount and
 * columnCount, so those must be filled before either method is called.
 */
using System;

/// <summary>
/// Renders the cells of a sheet grid.
/// </summary>
internal partial class SheetRenderer
{
	#region Fields

	/// <summary>
	/// Row names of the form "RowLevel:N" mark total rows, where N is the one-based level that gets
	/// parsed by int.Parse.
	/// </summary>
	private const string RowLevelPrefix = "RowLevel:";
	private const string ColumnLevelPrefix = "ColumnLevel:";
	private const string ColumnMarkerPrefix = "ColumnMarker";
	/// <summary>
	/// Column names with this prefix carry several levels joined by '+', for example
	/// "ColumnList:1+3".
	/// </summary>
	private const string ColumnListPrefix = "ColumnList:";

	#endregion

	#region Methods

	#region PaintColumnTotals
	/// <summary>
	/// Paints the total cells that belong to the row names.
	/// </summary>
	/// <param name="level1Style">Style used for the first level.</param>
	/// <param name="level2Style">Style used for the second and further even levels.</param>
	/// <param name="level3Style">Style used for the third and further odd levels.</param>
	private void PaintColumnTotals(CellRange level1Style, CellRange level2Style, CellRange level3Style)
	{
		// Nothing is painted unless column totals are on and the primary axis has at least one
		// field.
		if (!asie.ShowColumnTotals())
			return;
		if (asie.Primary().GetCount() <= 0)
			return;

		// Maps the first data row to index zero of rowNames.
		int first = asie.Center - asie.Top;
		CellRange style = null;
		int styleId = 0;
		int from, to;

		for (int row = first; row < rowCount; row++)
		{
			styleId = 0;
			string name = (string)rowNames[row - first];
			if (name == null || !name.StartsWith(RowLevelPrefix))
				continue;

			// The total row for level N gets a horizontal band running from column N to the last
			// header column.
			int level = int.Parse(name.Substring(RowLevelPrefix.Length));
			// The returned array is never null, so style and styleId are reassigned on every row.
			object[] picked = PickTotalStyle(level, new CellRange[] { level1Style, level2Style, level3Style });
			if (picked != null)
			{
				style = (CellRange)picked[0];
				styleId = (int)picked[1];
			}
			if (style == null)
				continue;

			from = level;
			to = asie.BaseRow - 1 - asie.Left;
			for (int col = from; col <= to; col++)
			{
				CellStyle2 border = new CellStyle2();
				SetBorderEdges(border, col, from, to);
				border.IsTopSet = true;
				border.IsBottomSet = true;
				CellPainter.Paint(asie.Grid[col, row], style, border, styleId, cellFormats[col, row]);
			}
		}

		// Second pass: each header column gets vertical runs that are cut at total rows of its own
		// level or a lower one.
		from = 1;
		to = asie.BaseRow - 1 - asie.Left;
		style = null;
		styleId = 0;
		int last = rowCount - 1;
		// When IsHidden3 holds, the final rows are left out: one row outside the tabular layout,
		// or the Fallback field count in the tabular layout when there are several primary fields.
		if (asie.IsHidden3())
		{
			if (asil != LayoutMode.Tabular)
				last--;
			else if (asie.Primary().GetCount() > 1)
				last -= asie.Fallback().GetCount();
		}

		for (int col = from; col <= to; col++)
		{
			object[] picked = PickTotalStyle(col, new CellRange[] { level1Style, level2Style, level3Style });
			if (picked != null)
			{
				style = (CellRange)picked[0];
				styleId = (int)picked[1];
			}
			if (style == null)
				continue;

			int next = -1;
			int start = first;
			int end = last;
			bool skip = false;
			for (int row = first; row <= last; row++)
			{
				if (skip)
				{
					skip = false;
					continue;
				}
				if (next != -1)
				{
					start = next;
					end = last;
					next = -1;
				}

				string name = (string)rowNames[row - first];
				// A total row whose level is at most col ends the current run, and the next run
				// starts on the row below it.
				if (name != null && name.StartsWith(RowLevelPrefix) &&
					int.Parse(name.Substring(RowLevelPrefix.Length)) <= col)
				{
					next = row + 1;
					continue;
				}

				// Looking one row ahead lets the current row close the run and set its bottom
				// edge. For example, with col 2, if the next row is "RowLevel:1", then end equals
				// row, that total row is skipped, and painting resumes at row plus 2.
				if (row < last)
				{
					name = (string)rowNames[row + 1 - first];
					if (name != null && name.StartsWith(RowLevelPrefix) &&
						int.Parse(name.Substring(RowLevelPrefix.Length)) <= col)
					{
						skip = true;
						next = row + 2;
						end = row;
					}
				}

				CellStyle2 border = new CellStyle2();
				// SetBorderSides receives the bounds of the current run so that it can tell where
				// the run starts and ends.
				SetBorderSides(border, row, start, end);
				border.IsLeftSet = true;
				border.IsRightSet = true;
				CellPainter.Paint(asie.Grid[col, row], style, border, styleId, cellFormats[col, row]);
			}
		}
	}
	#endregion

	#region PickTotalStyle
	/// <summary>
	/// Picks the total style and its identifier for a level.
	/// </summary>
	/// <param name="level">One-based level.</param>
	/// <param name="styles">Styles of the first, second and third level.</param>
	/// <returns>The style and its identifier.</returns>
	private object[] PickTotalStyle(int level, CellRange[] styles)
	{
		CellRange style = null;
		int styleId = 0;
		// Levels 1 to 3 pick their own style. Deeper levels alternate between the second and third
		// style: level 4 gives the second style with id 23, and level 5 gives the third style with
		// id 24. Levels of zero or below give a null style with id 0, which callers skip.
		if (level == 1)
		{
			style = styles[0];
			styleId = 22;
		}
		else if (level == 2)
		{
			style = styles[1];
			styleId = 23;
		}
		else if (level == 3)
		{
			style = styles[2];
			styleId = 24;
		}
		else if (level > 0)
		{
			if (level % 2 != 0)
			{
				style = styles[2];
				styleId = 24;
			}
			else
			{
				style = styles[1];
				styleId = 23;
			}
		}

		object[] result = new object[2];
		result[0] = style;
		result[1] = styleId;
		return result;
	}
	#endregion

	#region PaintRowTotals
	/// <summary>
	/// Paints the total cells that belong to the column names.
	/// </summary>
	/// <param name="level1Style">Style used for the first level.</param>
	/// <param name="level2Style">Style used for the second level.</param>
	/// <param name="level3Style">Style used for the third level.</param>
	private void PaintRowTotals(CellRange level1Style, CellRange level2Style, CellRange level3Style)
	{
		if (!asie.ShowRowTotals())
			return;
		// Row totals need at least two secondary fields, because the last secondary field is never
		// given a band.
		if (asie.Secondary().GetCount() <= 1)
			return;

		int first = asie.BaseRow - asie.Left;
		int last = columnCount - 1;
		// When IsFixed holds, the trailing columns are dropped: one column outside the outline
		// layout, or the Fallback field count in the outline layout.
		if (asie.IsFixed())
		{
			if (asil != LayoutMode.Outline)
				last--;
			else if (asie.Secondary().GetCount() > 1)
				last -= asie.Fallback().GetCount();
		}

		int row = 0;
		int start = first;
		for (int level = 0; level < asie.Secondary().GetCount() - 1; level++)
		{
			Record2 field = asie.Secondary().GetItem(level);
			// A skipped field gets no band and moves the start column right by one. Its header row
			// is counted only when the field is not hidden.
			if (field.IsSkipped())
			{
				start++;
				if (!field.IsHidden())
					row++;
				continue;
			}

			CellRange style = null;
			int styleId = 0;
			object[] picked = PickCellValues(level, new CellRange[] { level1Style, level2Style, level3Style });
			if (picked != null)
			{
				style = (CellRange)picked[0];
				styleId = (int)picked[1];
			}
			if (style == null)
				continue;

			int next = -1;
			bool skip = false;
			int from = start;
			int to = last;
			for (int col = start; col <= last; col++)
			{
				if (skip)
				{
					skip = false;
					continue;
				}
				if (next != -1)
				{
					from = next;
					to = last;
					next = -1;
				}

				// Columns marked with a level at or above level plus one, or with a ColumnMarker
				// name, break the band. The band resumes at the next column.
				string name = (string)asiy[col - first];
				if (name != null)
				{
					if (name.StartsWith(ColumnLevelPrefix))
					{
						if (int.Parse(name.Substring(ColumnLevelPrefix.Length)) <= level + 1)
						{
							next = col + 1;
							continue;
						}
					}
					else if (name.StartsWith(ColumnMarkerPrefix))
					{
						next = col + 1;
						continue;
					}
				}

				if (col < last)
				{
					name = (string)asiy[col + 1 - first];
					if (name != null)
					{
						if (name.StartsWith(ColumnLevelPrefix))
						{
							if (int.Parse(name.Substring(ColumnLevelPrefix.Length)) <= level + 1)
							{
								skip = true;
								next = col + 2;
								to = col;
							}
						}
						else if (name.StartsWith(ColumnMarkerPrefix))
						{
							skip = true;
							next = col + 2;
							to = col;
						}
						else if (name.StartsWith(ColumnListPrefix))
						{
							int[] levels = ParseIntArray(name.Substring(ColumnListPrefix.Length).Split(new char[] { '+' }));
							if (levels != null)
							{
								for (int k = 0; k < levels.Length; k++)
								{
									if (levels[k] <= level + 1)
									{
										next = col + 1;
										to = col;
										break;
									}
								}
							}
						}
					}
				}

				CellStyle2 border = new CellStyle2();
				SetBorderEdges(border, col, from, to);
				border.IsTopSet = true;
				border.IsBottomSet = true;
				CellPainter.Paint(asie.Grid[col, row], style, border, styleId, cellFormats[col, row]);
			}
			// The header row moves on only after a band is drawn. A level with a null style
			// continues before it reaches this line.
			row++;
		}

		// Second pass: in each list column, the skipped fields that the list names get their own
		// cells.
		for (int col = first; col <= last; col++)
		{
			string name = (string)asiy[col - first];
			if (name == null || !name.StartsWith(ColumnListPrefix))
				continue;

			int[] levels = ParseIntArray(name.Substring(ColumnListPrefix.Length).Split(new char[] { '+' }));
			if (levels == null)
				continue;
			// A list that holds only the last secondary level has nothing to paint.
			if (levels.Length == 1 && levels[levels.Length - 1] == asie.Secondary().GetCount())
				continue;

			for (int k = 0; k < levels.Length; k++)
			{
				Record2 field = asie.Secondary().GetItem(levels[k] - 1);
				if (!field.IsSkipped())
					continue;

				CellRange style = null;
				int styleId = 0;
				object[] picked = PickCellValues(levels[k] - 1, new CellRange[] { level1Style, level2Style, level3Style });
				if (picked != null)
				{
					style = (CellRange)picked[0];
					styleId = (int)picked[1];
				}
				if (style == null)
					continue;

				int startRow = FindCellCount(levels[k] - 1);
				// Every entry except the last gets a single boxed cell on the row returned by
				// FindCellCount.
				if (k != levels.Length - 1)
				{
					CellStyle2 border = new CellStyle2();
					border.IsLeftSet = true;
					border.IsRightSet = true;
					border.IsTopSet = true;
					border.IsBottomSet = true;
					CellPainter.Paint(asie.Grid[col, startRow], style, border, styleId, cellFormats[col, startRow]);
				}
				else if (levels[k] != asie.Secondary().GetCount())
				{
					int end = rowCount - 1;
					// The last entry runs down to the final row, or stops above the data area when
					// HasCellsFrom is true for that field.
					if (HasCellsFrom(levels[k] - 1))
						end = asie.Center - 1 - asie.Top;

					for (int rowIndex = startRow; rowIndex <= end; rowIndex++)
					{
						CellStyle2 border = new CellStyle2();
						SetBorderSides(border, rowIndex, startRow, end);
						border.IsLeftSet = true;
						border.IsRightSet = true;
						CellPainter.Paint(asie.Grid[col, rowIndex], style, border, styleId, cellFormats[col, rowIndex]);
					}
				}
			}
		}
	}
	#endregion

	#endregion
}

/*
 * Computes a conditional sum, average or count over arrays or sheet areas. EvaluateAggregate and
 * EvaluateToGrid first turn area arguments into values and choose how many rows and columns to
 * scan. For each position, ApplyToCells reads every criteria range through GetCellValue and tests
 * it with ValueCoercer.MatchCriteria. At matched positions the value range is counted, or parsed
 * with FormulaHelper.ParseNumericText and summed. An error token met along the way is returned as
 * the result, and a scalar behaves as a 1x1 array that yields the same value at every position.
 */
#pragma warning disable 1591
#pragma warning disable 0108
#pragma warning disable 0168
#pragma warning disable 0219
#pragma warning disable 0414

/// <summary>
/// 按条件计算区域中的求和、平均值和计数。
/// </summary>
internal partial class FormulaEvaluator
{
	/// <summary>
	/// 从矩阵或区域中取得指定位置的数值。
	/// 如果数值是单元格，返回其计算结果。
	/// </summary>
	/// <param name="context">计算公式的上下文。</param>
	/// <param name="sheetContext">分析公式的工作表。</param>
	/// <param name="cell">当前单元格。</param>
	/// <param name="value">矩阵或区域。</param>
	/// <param name="row">行坐标。</param>
	/// <param name="column">列坐标。</param>
	/// <returns>指定位置的数值。</returns>
	internal static object GetCellValue(EvalContext4 context, SheetContext3 sheetContext, Cell5 cell, object value, int row, int column)
	{
		// Row and column are offsets from the array's top-left entry. For a scalar the offsets are
		// ignored and the scalar itself is returned.
		if (value is object[][])
		{
			object[][] rows = (object[][])value;
			object result = null;
			// A missing row yields null instead of throwing.
			if (rows[row] != null)
			{
				result = rows[row][column];
			}
			if (result != null && result is Cell5)
			{
				result = context.Evaluate((Cell5)result);
				// The evaluated result is written back into the array, so a later read at the same
				// position gets the stored value without evaluating the cell again.
				rows[row][column] = result;
			}
			return result;
		}
		if (value is AreaReference2)
		{
			AreaReference2 area = (AreaReference2)value;
			// Offsets are added to the area's first row and column; for example, offset (2,1) in
			// an area starting at (5,3) reads cell (7,4).
			int rowIndex = area.Location.FirstRow + row;
			int columnIndex = area.Location.FirstColumn + column;
			Worksheet2 worksheet = sheetContext.GetSheet(area.SheetIndex).GetWorksheet();
			Cell5 target = worksheet.GetCell(rowIndex, columnIndex);
			if (target != null)
			{
				return context.Evaluate(target);
			}
			// An empty cell with no cell object reads as null.
			return null;
		}
		return value;
	}

	/// <summary>
	/// 检查指定位置的数值是否满足所有条件。
	/// </summary>
	/// <returns>满足条件返回 true，不满足返回 false，出错时返回错误值。</returns>
	internal static object ApplyToCells(EvalContext4 context, SheetContext3 sheetContext, Cell5 cell, int row, int column, object[] ranges, string[] criteria, object[] criteriaValues)
	{
		// Every criteria range is tested at the same offset, so the criteria are combined with
		// AND; ranges, criteria and criteriaValues are indexed together.
		for (int i = 0; i < ranges.Length; i++)
		{
			object value = GetCellValue(context, sheetContext, cell, ranges[i], row, column);
			object result = ValueCoercer.MatchCriteria(value, criteriaValues[i], criteria[i], sheetContext.GetWorkbook().GetSettings().Uses1904DateSystem());
			// The first error token ends the loop and is passed back to the caller.
			if (result is FormulaToken2)
			{
				return result;
			}
			// Only a bool false rejects the position; any other non-error result counts as a
			// match.
			if (result is bool && !(bool)result)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// 取得矩阵或区域的行列数。
	/// </summary>
	/// <param name="value">矩阵或区域。</param>
	/// <returns>行列数。</returns>
	internal static int[] GetArraySize(object value)
	{
		int[] size = new int[2];
		// Anything that is neither an array nor an area is sized 1x1.
		size[0] = 1;
		size[1] = 1;
		if (value is object[][])
		{
			object[][] rows = (object[][])value;
			size[0] = rows.Length;
			// The column count is taken from the first row only.
			size[1] = rows[0].Length;
		}
		else if (value is AreaReference2)
		{
			AreaReference2 area = (AreaReference2)value;
			size[0] = area.Location.LastRow - area.Location.FirstRow + 1;
			size[1] = area.Location.LastColumn - area.Location.FirstColumn + 1;
		}
		return size;
	}

	/// <summary>
	/// 检查所有参数的行列数是否相同。
	/// </summary>
	/// <returns>相同时返回行列数，否则返回 null。</returns>
	internal static int[] GetCommonSize(object value, object[] others)
	{
		// Used when all arguments must match exactly; a single difference in rows or columns
		// returns null.
		int[] size = GetArraySize(value);
		for (int i = 0; i < others.Length; i++)
		{
			int[] otherSize = GetArraySize(others[i]);
			if (size[0] != otherSize[0])
			{
				return null;
			}
			if (size[1] != otherSize[1])
			{
				return null;
			}
		}
		return size;
	}

	/// <summary>
	/// 取得所有参数中最小的行数和列数。
	/// </summary>
	internal static int[] GetMaxSize(object value, object[] others)
	{
		// Despite the name, this keeps the smallest row count and the smallest column count, so
		// the scan never reads past the shortest argument.
		int[] size = GetArraySize(value);
		for (int i = 0; i < others.Length; i++)
		{
			int[] otherSize = GetArraySize(others[i]);
			if (size[0] > otherSize[0])
			{
				size[0] = otherSize[0];
			}
			if (size[1] > otherSize[1])
			{
				size[1] = otherSize[1];
			}
		}
		return size;
	}

	/// <summary>
	/// 如果区域只有一个单元格，按照其他参数的大小扩展区域的行数。
	/// </summary>
	internal static AreaReference2 ExpandRange(AreaReference2 area, object[] others)
	{
		int[] size = GetArraySize((object)area);
		// Only a single-cell area is extended; larger areas are returned unchanged.
		if (size[0] == 1 && size[1] == 1)
		{
			for (int i = 0; i < others.Length; i++)
			{
				int[] otherSize = GetArraySize(others[i]);
				if (i == 0)
				{
					// The first other argument sets the size, and later ones can only shrink it.
					size = otherSize;
				}
				else
				{
					if (size[0] > otherSize[0])
					{
						size[0] = otherSize[0];
					}
					if (size[1] > otherSize[1])
					{
						size[1] = otherSize[1];
					}
				}
			}
			if (size[0] != 1 || size[1] != 1)
			{
				// Only the row count grows. For example, A1 with a criteria range B1:B5 becomes
				// A1:A5, while a 5x2 criteria range still leaves one column.
				area.Location.LastRow = area.Location.LastRow + size[0] - 1;
			}
		}
		return area;
	}

	/// <summary>
	/// 根据指定的条件，计算区域中的求和、平均值或计数。
	/// </summary>
	/// <param name="mode">1 为平均值，2 为计数，其他为求和。</param>
	/// <param name="requireSameSize">是否要求所有参数的行列数相同。</param>
	/// <returns>计算结果。</returns>
	internal static object EvaluateAggregate(EvalContext4 context, SheetContext3 sheetContext, Cell5 cell, object range, object[] criteriaRanges, string[] criteria, object[] criteriaValues, int mode, bool requireSameSize)
	{
		if (range != null && range is AreaReference2)
		{
			AreaReference2 area = (AreaReference2)range;
			area = ExpandRange(area, criteriaRanges);
			// The value range is expanded before it is evaluated, so a single-cell range still
			// covers as many rows as the criteria ranges.
			range = context.Evaluate(area, true, true, true, false).Value;
		}
		for (int i = 0; i < criteriaRanges.Length; i++)
		{
			object item = criteriaRanges[i];
			if (item != null && item is AreaReference2)
			{
				AreaReference2 criteriaArea = (AreaReference2)item;
				// The caller's criteriaRanges array is overwritten in place with the evaluated
				// values.
				criteriaRanges[i] = context.Evaluate(criteriaArea, true, true, true, false).Value;
			}
		}

		int count = 0;
		double sum = 0d;
		object matched = null;
		object value = null;
		int[] size = null;
		if (requireSameSize)
		{
			size = GetCommonSize(range, criteriaRanges);
			if (size == null)
			{
				// A size mismatch returns integer 0 rather than a double or an error.
				return 0;
			}
		}
		else
		{
			size = GetMaxSize(range, criteriaRanges);
		}

		for (int row = 0; row < size[0]; row++)
		{
			for (int column = 0; column < size[1]; column++)
			{
				matched = ApplyToCells(context, sheetContext, cell, row, column, criteriaRanges, criteria, criteriaValues);
				// Both false and error results from the criteria test skip the position here.
				if (!(matched is bool) || !(bool)matched)
				{
					continue;
				}
				// Counting never reads the value range, so the range's contents do not affect a
				// count.
				if (mode == 2)
				{
					count++;
					continue;
				}
				value = GetCellValue(context, sheetContext, cell, range, row, column);
				if (value != null && value is FormulaToken2)
				{
					return value;
				}
				if (value != null)
				{
					value = FormulaHelper.ParseNumericText(value, sheetContext.GetWorkbook().GetSettings().Uses1904DateSystem());
					// Only values that parse to a double are added; text that does not parse is
					// skipped and does not raise the average's divisor.
					if (value is double)
					{
						count++;
						sum += (double)value;
					}
				}
			}
		}

		switch (mode)
		{
			case 1:
				if (count != 0)
				{
					// For example, matched values 2 and 4 give sum 6 and count 2, so the average
					// is 3.
					return (double)(sum / count);
				}
				// An average with no numeric matches returns the division-by-zero error.
				return FormulaToken2.DivisionByZero;
			case 2:
				return (double)count;
			default:
				return sum;
		}
	}

	/// <summary>
	/// 对每一个条件分别计算区域中的求和、平均值或计数，返回结果矩阵。
	/// </summary>
	/// <param name="mode">1 为平均值，2 为计数，其他为求和。</param>
	/// <returns>结果矩阵，出错时返回错误值。</returns>
	internal static object EvaluateToGrid(EvalContext4 context, SheetContext3 sheetContext, Cell5 cell, object range, object[] criteriaRanges, string[][] criteria, object[][] criteriaValues, int mode)
	{
		// The smallest common size is shared by every criterion cell in the grid.
		int[] size = GetMaxSize(range, criteriaRanges);
		object[][] results = new object[criteria.Length][];
		for (int i = 0; i < criteria.Length; i++)
		{
			results[i] = new object[criteria[i].Length];
			for (int j = 0; j < criteria[i].Length; j++)
			{
				int count = 0;
				double sum = 0d;
				object matched = null;
				object value = null;
				// Each cell of the criteria grid is evaluated on its own, as a single-criterion
				// pass over the same ranges.
				string[] currentCriteria = new string[1];
				currentCriteria[0] = criteria[i][j];
				object[] currentValues = new object[1];
				currentValues[0] = criteriaValues[i][j];

				for (int row = 0; row < size[0]; row++)
				{
					for (int column = 0; column < size[1]; column++)
					{
						matched = ApplyToCells(context, sheetContext, cell, row, column, criteriaRanges, currentCriteria, currentValues);
						if (!(matched is bool) || !(bool)matched)
						{
							continue;
						}
						if (mode == 2)
						{
							count++;
							continue;
						}
						value = GetCellValue(context, sheetContext, cell, range, row, column);
						if (value != null && value is FormulaToken2)
						{
							// An error in the value range stops the whole grid and is returned in
							// place of the results.
							return value;
						}
						value = FormulaHelper.ParseNumericText(value, sheetContext.GetWorkbook().GetSettings().Uses1904DateSystem());
						if (value is double)
						{
							count++;
							sum += (double)value;
						}
					}
				}

				switch (mode)
				{
					case 1:
						if (count != 0)
						{
							results[i][j] = (double)(sum / count);
						}
						else
						{
							// Only this grid cell receives the error, and the other cells are
							// still computed.
							results[i][j] = FormulaToken2.DivisionByZero;
						}
						break;
					case 2:
						results[i][j] = (double)count;
						break;
					default:
						results[i][j] = sum;
						break;
				}
			}
		}
		return results;
	}
}

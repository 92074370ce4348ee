/// <summary>
/// Computes conditional sums, counts and averages over one value range and several criteria ranges.
/// A range may be a nested row array or a sheet area reference. ComputeConditionalAggregate handles
/// one set of criteria, and ComputeConditionalAggregates handles a grid of operator and criterion
/// pairs. Both walk the overlap of all ranges from GetCommonDimensions, test each position with
/// MatchesAllCriteria, and read values through ResolveCellAt. The mode argument selects the result:
/// 1 gives the average, 2 gives the count, and any other value gives the sum. SplitCriteriaArrays
/// picks out the operator and criterion for one position.
/// </summary>
internal class ConditionalFunctions
{
	/// <summary>
	/// Returns the value at a position inside a range. For a nested array it reads
	/// rows[rowOffset][columnOffset]. For an area reference it offsets from the area's top-left
	/// corner and evaluates the cell it finds there. Any other object is returned as is, so a
	/// scalar acts as the same value at every position. If the outer element is not itself an
	/// array, that element is returned and columnOffset is ignored.
	/// </summary>
	internal static object ResolveCellAt(FormulaEvaluator evaluator, Workbook3 workbook, Cell cell, object range, int rowOffset, int columnOffset)
	{
		if (range is System.Array)
		{
			object value = ((System.Array)range).GetValue(rowOffset);
			if (value != null && value is System.Array)
			{
				System.Array row = (System.Array)value;
				value = row.GetValue(columnOffset);
				if (value != null && value is Cell)
				{
					value = evaluator.GetCellValue((Cell)value);
					// Writes the evaluated value back into the caller's array, so later reads of
					// this position get the value without evaluating the cell again.
					row.SetValue(value, columnOffset);
				}
				return value;
			}
			return value;
		}
		if (range is ViewState2)
		{
			ViewState2 reference = (ViewState2)range;
			// Offsets are relative to the area, so an area starting at row 3 with rowOffset 2
			// reads sheet row 5. A missing cell yields null rather than an error.
			int rowIndex = reference.Area.StartRow + rowOffset;
			int columnIndex = reference.Area.StartColumn + columnOffset;
			Cell target = workbook.GetSheet(reference.Y).GetCells().GetCell(rowIndex, columnIndex);
			if (target == null)
			{
				return null;
			}
			return evaluator.GetCellValue(target);
		}
		return range;
	}

	/// <summary>
	/// Tests one position against every criteria range, stopping at the first failure. A
	/// FormulaError from the comparison is returned at once. A false result returns false, and true
	/// is returned only if no range fails. An empty ranges array matches everything.
	/// </summary>
	internal static object MatchesAllCriteria(FormulaEvaluator evaluator, Workbook3 workbook, Cell cell, int row, int column, object[] ranges, string[] operators, object[] criteria)
	{
		for (int i = 0; i < ranges.Length; i++)
		{
			object result = CriteriaComparer.EvaluateCriterionStrict(ResolveCellAt(evaluator, workbook, cell, ranges[i], row, column), criteria[i], operators[i], workbook.GetWorkbook().GetOptions().UseDate1904());
			if (result is FormulaError)
			{
				return result;
			}
			if (result is bool && !(bool)result)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Returns {rows, columns}. A scalar counts as 1x1. An area from rows 2 to 5 and columns 1 to 3
	/// gives {4, 3}. For an array, the column count is taken from the first row only, and it
	/// becomes 0 when that row is not an array.
	/// </summary>
	internal static int[] GetDimensions(object range)
	{
		int[] dimensions = new int[2] { 1, 1 };
		if (range is System.Array)
		{
			System.Array rows = (System.Array)range;
			dimensions[0] = rows.Length;
			object value = rows.GetValue(0);
			if (value is System.Array)
			{
				dimensions[1] = ((System.Array)value).Length;
			}
			else
			{
				dimensions[1] = 0;
			}
		}
		else if (range is ViewState2)
		{
			ViewState2 reference = (ViewState2)range;
			dimensions[0] = reference.Area.EndRow - reference.Area.StartRow + 1;
			dimensions[1] = reference.Area.EndColumn - reference.Area.StartColumn + 1;
		}
		return dimensions;
	}

	/// <summary>
	/// Takes the smallest row and column counts across all ranges, so iteration stays inside every
	/// range. For example, 4x3 with 2x5 gives {2, 3}.
	/// </summary>
	internal static int[] GetCommonDimensions(object range, object[] otherRanges)
	{
		int[] dimensions = GetDimensions(range);
		for (int i = 0; i < otherRanges.Length; i++)
		{
			int[] other = GetDimensions(otherRanges[i]);
			if (dimensions[0] > other[0])
			{
				dimensions[0] = other[0];
			}
			if (dimensions[1] > other[1])
			{
				dimensions[1] = other[1];
			}
		}
		return dimensions;
	}

	/// <summary>
	/// For each criteria slot, picks the operator and criterion at (row, column) when the source is
	/// a nested array, or uses the source directly when it is not. The operator defaults to "="
	/// when the position is out of range. Results come back as a two-element array of {string[]
	/// operators, object[] criteria}.
	/// </summary>
	internal static object[] SplitCriteriaArrays(object[] operatorSource, object[] criteriaSource, int row, int column)
	{
		string[] operators = new string[operatorSource.Length];
		object[] criteria = new object[criteriaSource.Length];
		for (int i = 0; i < operatorSource.Length; i++)
		{
			operators[i] = "=";
			if (operatorSource[i] != null && operatorSource[i] is System.Array)
			{
				System.Array operatorRows = (System.Array)operatorSource[i];
				if (row < operatorRows.Length)
				{
					object value = operatorRows.GetValue(row);
					if (value == null)
					{
						// A null operator row skips the criterion step for this slot too, so its
						// criterion stays null.
						continue;
					}
					if (value is System.Array)
					{
						System.Array operatorRow = (System.Array)value;
						if (column < operatorRow.Length)
						{
							operators[i] = (string)operatorRow.GetValue(column);
						}
					}
					else
					{
						operators[i] = value.ToString();
					}
				}
			}
			else
			{
				operators[i] = (string)operatorSource[i];
			}
			if (criteriaSource[i] == null || !(criteriaSource[i] is System.Array))
			{
				criteria[i] = criteriaSource[i];
				continue;
			}
			System.Array criteriaRows = (System.Array)criteriaSource[i];
			if (row >= criteriaRows.Length)
			{
				continue;
			}
			object criteriaValue = criteriaRows.GetValue(row);
			if (criteriaValue != null)
			{
				if (criteriaValue is System.Array)
				{
					System.Array criteriaRow = (System.Array)criteriaValue;
					if (column < criteriaRow.Length)
					{
						criteria[i] = criteriaRow.GetValue(column);
					}
				}
				else
				{
					criteria[i] = criteriaValue;
				}
			}
		}
		return new object[2] { operators, criteria };
	}

	/// <summary>
	/// Builds a jagged result with one aggregate per operators[i][j]. Each pair is applied to every
	/// criteria range. Ranges are not resolved first, so area references are evaluated cell by cell
	/// through ResolveCellAt.
	/// </summary>
	internal static object ComputeConditionalAggregates(FormulaEvaluator evaluator, Workbook3 workbook, Cell cell, object valueRange, object[] criteriaRanges, string[][] operators, object[][] criteria, int mode)
	{
		int[] dimensions = GetCommonDimensions(valueRange, criteriaRanges);
		object[][] results = new object[operators.Length][];
		for (int i = 0; i < operators.Length; i++)
		{
			results[i] = new object[operators[i].Length];
			for (int j = 0; j < operators[i].Length; j++)
			{
				int count = 0;
				double sum = 0.0;
				object match = null;
				object value = null;
				string[] singleOperator = new string[criteriaRanges.Length];
				object[] singleCriterion = new object[criteriaRanges.Length];
				for (int m = 0; m < criteriaRanges.Length; m++)
				{
					singleOperator[m] = operators[i][j];
					singleCriterion[m] = criteria[i][j];
				}
				for (int k = 0; k < dimensions[0]; k++)
				{
					for (int l = 0; l < dimensions[1]; l++)
					{
						match = MatchesAllCriteria(evaluator, workbook, cell, k, l, criteriaRanges, singleOperator, singleCriterion);
						// A criteria comparison that returns an error is treated as a non-match
						// here, not as a result.
						if (!(match is bool) || !(bool)match)
						{
							continue;
						}
						// Counting only needs matches, so mode 2 never reads or converts the value
						// range. In mode 2, value stays null and sum stays 0.
						if (mode != 2)
						{
							value = ResolveCellAt(evaluator, workbook, cell, valueRange, k, l);
							if (value != null && value is FormulaError)
							{
								return value;
							}
							value = ValueConverter.ToNumber(value, workbook.GetWorkbook().GetOptions().UseDate1904());
							if (!(value is double))
							{
								continue;
							}
						}
						count++;
						if (value != null)
						{
							sum += (double)value;
						}
					}
				}
				// If positions matching values are 4 and 8, mode 1 gives 6, mode 2 gives 2 and the
				// default gives 12. An average over no numeric matches gives a division-by-zero
				// error.
				switch (mode)
				{
				case 1:
					if (count == 0)
					{
						results[i][j] = FormulaError.DivisionByZero;
					}
					else
					{
						results[i][j] = sum / (double)count;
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

	/// <summary>
	/// Aggregates a single operator and criterion set in the same way as
	/// ComputeConditionalAggregates. Null values are skipped before conversion, so blanks count
	/// toward neither the sum nor the average in modes other than 2.
	/// </summary>
	internal static object ComputeConditionalAggregate(FormulaNode node, FormulaEvaluator evaluator, Workbook3 workbook, Cell cell, object valueRange, object[] criteriaRanges, string[] operators, object[] criteria, int mode)
	{
		if (valueRange != null && valueRange is ViewState2)
		{
			ViewState2 reference = (ViewState2)valueRange;
			// Area references are resolved into values up front, and criteriaRanges is overwritten
			// in the caller's array. The dimensions below are then taken from the resolved values.
			valueRange = evaluator.ResolveRange(reference, true, true, true).Value;
		}
		for (int i = 0; i < criteriaRanges.Length; i++)
		{
			object criteriaRange = criteriaRanges[i];
			if (criteriaRange != null && criteriaRange is ViewState2)
			{
				ViewState2 criteriaReference = (ViewState2)criteriaRange;
				criteriaRanges[i] = evaluator.ResolveRange(criteriaReference, true, true, true).Value;
			}
		}
		int count = 0;
		double sum = 0.0;
		object match = null;
		object value = null;
		int[] dimensions = GetCommonDimensions(valueRange, criteriaRanges);
		for (int j = 0; j < dimensions[0]; j++)
		{
			for (int k = 0; k < dimensions[1]; k++)
			{
				match = MatchesAllCriteria(evaluator, workbook, cell, j, k, criteriaRanges, operators, criteria);
				if (!(match is bool) || !(bool)match)
				{
					continue;
				}
				if (mode != 2)
				{
					value = ResolveCellAt(evaluator, workbook, cell, valueRange, j, k);
					if (value != null && value is FormulaError)
					{
						return value;
					}
					if (value == null)
					{
						continue;
					}
					value = ValueConverter.ToNumber(value, workbook.GetWorkbook().GetOptions().UseDate1904());
					if (!(value is double))
					{
						continue;
					}
				}
				count++;
				if (value != null)
				{
					sum += (double)value;
				}
			}
		}
		switch (mode)
		{
		case 1:
			if (count == 0)
			{
				return FormulaError.DivisionByZero;
			}
			return sum / (double)count;
		case 2:
			return (double)count;
		default:
			return sum;
		}
	}
}

internal partial class FormulaArrayEvaluator
{
	/// <summary>
	/// Reads one element of an operand at a zero-based row and column offset. For a jagged array, a
	/// null row gives null, and a Cell2 element is resolved through the resolver. For an
	/// AreaReference, the offset is added to the area's start (azft.acpk for rows, azft.acpm for
	/// columns) and the cell is looked up through the BlobResolver that context.sfk(...).kui()
	/// returns, and an absent cell gives null. Any other operand is returned unchanged, so a scalar
	/// gives the same value at every position.
	/// </summary>
	internal static object EvaluateArrayElement(CellValueResolver resolver, WorkbookContext context, Cell2 cell, object operand, int row, int column)
	{
		object[][] rows = null;
		object value;
		if (operand is object[][])
		{
			rows = (object[][])operand;
			value = null;
			if (rows[row] != null)
			{
				value = rows[row][column];
			}
		}
		else
		{
			if (!(operand is AreaReference))
			{
				return operand;
			}
			AreaReference areaReference = (AreaReference)operand;
			int cellRow = areaReference.azft.acpk + row;
			int cellColumn = areaReference.azft.acpm + column;
			BlobResolver blobResolver = context.sfk(areaReference.azfr).kui();
			Cell2 sourceCell = blobResolver.afbi(cellRow, cellColumn);
			if (sourceCell != null)
			{
				return resolver.vxu(sourceCell);
			}
			return null;
		}
		// A Cell2 can only reach this point from the array branch, so rows is set whenever this
		// branch runs.
		if (value is Cell2)
		{
			value = resolver.vxu((Cell2)value);
			// Writes the resolved value back into the array, so a later read of the same slot gets
			// the value without resolving the cell again.
			rows[row][column] = value;
		}
		return value;
	}

	/// <summary>
	/// Tests one grid position against every criterion. criteriaRanges, criteriaTexts and
	/// criteriaValues are parallel and indexed by i. Returns the first ErrorCode, returns false at
	/// the first mismatch, and otherwise returns true. It also returns true when there are no
	/// criteria ranges. A comparison result that is neither bool nor ErrorCode counts as a match.
	/// </summary>
	internal static object CheckArgumentsValid(CellValueResolver resolver, WorkbookContext context, Cell2 cell, int row, int column, object[] criteriaRanges, string[] criteriaTexts, object[] criteriaValues)
	{
		int i = 0;
		while (i < criteriaRanges.Length)
		{
			object value = EvaluateArrayElement(resolver, context, cell, criteriaRanges[i], row, column);
			object matched = ValueConverter3.asgs(value, criteriaValues[i], criteriaTexts[i], context.sfj().adyz().yhg());
			if (matched is ErrorCode)
			{
				return matched;
			}
			if (matched is bool && !(bool)matched)
			{
				return false;
			}
			i++;
		}
		return true;
	}

	/// <summary>
	/// Returns {rows, columns}, and any operand that is neither an array nor an area counts as 1x1.
	/// An array's width is taken from its first row. Area bounds are inclusive, so acpk=2 and
	/// acpl=5 give 5-2+1 = 4 rows.
	/// </summary>
	internal static int[] GetOperandDimensions(object operand)
	{
		int[] dimensions = new int[2]
		{
			1,
			1
		};
		if (operand is object[][])
		{
			object[][] rows = (object[][])operand;
			dimensions[0] = rows.Length;
			dimensions[1] = rows[0].Length;
		}
		else if (operand is AreaReference)
		{
			AreaReference areaReference = (AreaReference)operand;
			dimensions[0] = areaReference.azft.acpl - areaReference.azft.acpk + 1;
			dimensions[1] = areaReference.azft.acpn - areaReference.azft.acpm + 1;
		}
		return dimensions;
	}

	/// <summary>
	/// Returns the value range's shape only when every criteria range has exactly that shape, and
	/// null otherwise. With no criteria ranges, the value range's own shape is returned.
	/// </summary>
	internal static int[] GetCommonDimensions(object valueRange, object[] criteriaRanges)
	{
		int[] dimensions = GetOperandDimensions(valueRange);
		int i = 0;
		while (i < criteriaRanges.Length)
		{
			int[] other = GetOperandDimensions(criteriaRanges[i]);
			if (dimensions[0] == other[0] && dimensions[1] == other[1])
			{
				i++;
				continue;
			}
			return null;
		}
		return dimensions;
	}

	/// <summary>
	/// Takes the element-wise minimum of the shapes. For example, a 10x1 value range with 5x3
	/// criteria gives 5x1, so the scan never steps past the smallest operand.
	/// </summary>
	internal static int[] GetMaxDimensions(object valueRange, object[] criteriaRanges)
	{
		int[] dimensions = GetOperandDimensions(valueRange);
		int i = 0;
		while (i < criteriaRanges.Length)
		{
			int[] other = GetOperandDimensions(criteriaRanges[i]);
			if (dimensions[0] > other[0])
			{
				dimensions[0] = other[0];
			}
			if (dimensions[1] > other[1])
			{
				dimensions[1] = other[1];
			}
			i++;
		}
		return dimensions;
	}

	/// <summary>
	/// Widens a single-cell range to the shape of the criteria ranges and keeps its top-left
	/// corner. That shape starts as the first criteria range's shape and then shrinks to the
	/// element-wise minimum. For example, a 1x1 range with criteria of 4x2 and 3x5 gives 3x2, so
	/// acpl grows by 2 and acpn by 1. A multi-cell range, a 1x1 result or an empty criteria list
	/// leaves the bounds as they are. The new bounds are written into range.azft.
	/// </summary>
	internal static AreaReference ExpandRangeToDimensions(AreaReference range, object[] criteriaRanges)
	{
		int[] dimensions = GetOperandDimensions(range);
		if (dimensions[0] != 1 || dimensions[1] != 1)
		{
			return range;
		}
		int i = 0;
		while (i < criteriaRanges.Length)
		{
			int[] other = GetOperandDimensions(criteriaRanges[i]);
			if (i == 0)
			{
				dimensions = other;
			}
			else
			{
				if (dimensions[0] > other[0])
				{
					dimensions[0] = other[0];
				}
				if (dimensions[1] > other[1])
				{
					dimensions[1] = other[1];
				}
			}
			i++;
		}
		if (dimensions[0] != 1 || dimensions[1] != 1)
		{
			range.azft.acpl = range.azft.acpl + dimensions[0] - 1;
			range.azft.acpn = range.azft.acpn + dimensions[1] - 1;
		}
		return range;
	}

	/// <summary>
	/// Aggregates the value range over the positions where all criteria match: aggregateKind 1
	/// gives the mean, 2 the count of matching positions, and any other value the sum. Area
	/// operands are first resolved into value arrays through vxu(...).zpd. The value range is
	/// widened by ExpandRangeToDimensions before it is resolved. The caller's criteriaRanges array
	/// is overwritten in place with the resolved values.
	/// </summary>
	internal static object EvaluateFormulaValue(CellValueResolver resolver, WorkbookContext context, Cell2 cell, object valueRange, object[] criteriaRanges, string[] criteriaTexts, object[] criteriaValues, int aggregateKind, bool requireSameSize)
	{
		if (valueRange != null && valueRange is AreaReference)
		{
			AreaReference expanded = ExpandRangeToDimensions((AreaReference)valueRange, criteriaRanges);
			valueRange = resolver.vxu(expanded, true, true, true, false).zpd;
		}
		int i = 0;
		while (i < criteriaRanges.Length)
		{
			object criteriaRange = criteriaRanges[i];
			if (criteriaRange != null && criteriaRange is AreaReference)
			{
				criteriaRanges[i] = resolver.vxu((AreaReference)criteriaRange, true, true, true, false).zpd;
			}
			i++;
		}
		int count = 0;
		double sum = 0.0;
		object matched = null;
		object value = null;
		int[] dimensions = null;
		if (requireSameSize)
		{
			dimensions = GetCommonDimensions(valueRange, criteriaRanges);
			if (dimensions == null)
			{
				// When the shapes must agree and they do not, the result is 0, not an error value.
				return 0;
			}
		}
		else
		{
			dimensions = GetMaxDimensions(valueRange, criteriaRanges);
		}
		for (int row = 0; row < dimensions[0]; row++)
		{
			for (int column = 0; column < dimensions[1]; column++)
			{
				matched = CheckArgumentsValid(resolver, context, cell, row, column, criteriaRanges, criteriaTexts, criteriaValues);
				// A criterion that yields an ErrorCode is not returned here, so that position is
				// skipped like a mismatch.
				if (!(matched is bool) || !(bool)matched)
				{
					continue;
				}
				// Counting needs only the criteria, so the value range is never read for kind 2.
				if (aggregateKind == 2)
				{
					count++;
					continue;
				}
				value = EvaluateArrayElement(resolver, context, cell, valueRange, row, column);
				// An error in a matching value cell ends the whole aggregate, and that error is
				// returned as the result.
				if (value is ErrorCode)
				{
					return value;
				}
				if (value != null)
				{
					// Only values that ParseFormattedValue turns into a double are added to the
					// sum and the count. A matching text cell therefore does not lower the mean.
					value = SpreadsheetFormulaHelpers.ParseFormattedValue(value, context.sfj().adyz().yhg());
					if (value is double)
					{
						count++;
						sum += (double)value;
					}
				}
			}
		}
		switch (aggregateKind)
		{
		case 1:
			if (count != 0)
			{
				return sum / count;
			}
			// Reached when no matching position held a numeric value, for example when every
			// matching cell is empty.
			return ErrorCode.DivisionByZero;
		case 2:
			return (double)count;
		default:
			return sum;
		}
	}

	/// <summary>
	/// Array form of EvaluateFormulaValue that builds a result grid shaped like criteriaTexts. For
	/// each criterion cell [i][j], the one text and one value are wrapped in one-element arrays and
	/// the whole scan is run with them. The scan covers the minimum shape of all operands. Area
	/// operands are not pre-resolved, so each element is fetched cell by cell through
	/// EvaluateArrayElement. The first ErrorCode from a matching value cell is returned in place of
	/// the whole grid.
	/// </summary>
	internal static object FillResultArray(CellValueResolver resolver, WorkbookContext context, Cell2 cell, object valueRange, object[] criteriaRanges, string[][] criteriaTexts, object[][] criteriaValues, int aggregateKind)
	{
		int[] dimensions = GetMaxDimensions(valueRange, criteriaRanges);
		object[][] results = new object[criteriaTexts.Length][];
		for (int i = 0; i < criteriaTexts.Length; i++)
		{
			results[i] = new object[criteriaTexts[i].Length];
			for (int j = 0; j < criteriaTexts[i].Length; j++)
			{
				int count = 0;
				double sum = 0.0;
				object matched = null;
				object value = null;
				string[] texts = new string[1]
				{
					criteriaTexts[i][j]
				};
				object[] values = new object[1]
				{
					criteriaValues[i][j]
				};
				for (int row = 0; row < dimensions[0]; row++)
				{
					for (int column = 0; column < dimensions[1]; column++)
					{
						matched = CheckArgumentsValid(resolver, context, cell, row, column, criteriaRanges, texts, values);
						if (!(matched is bool) || !(bool)matched)
						{
							continue;
						}
						if (aggregateKind == 2)
						{
							count++;
							continue;
						}
						value = EvaluateArrayElement(resolver, context, cell, valueRange, row, column);
						if (value is ErrorCode)
						{
							return value;
						}
						value = SpreadsheetFormulaHelpers.ParseFormattedValue(value, context.sfj().adyz().yhg());
						if (value is double)
						{
							count++;
							sum += (double)value;
						}
					}
				}
				switch (aggregateKind)
				{
				case 1:
					if (count != 0)
					{
						results[i][j] = sum / count;
					}
					else
					{
						results[i][j] = ErrorCode.DivisionByZero;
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

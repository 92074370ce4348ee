internal partial class FormulaEvaluator2
{
	/// <summary>
	/// Evaluates every argument and converts each to a number array, then picks a calculation by
	/// the node's name through a name-to-index table. The first argument whose conversion yields an
	/// ErrorValue is returned at once, before the name is looked at. A null name, or a name the
	/// table lacks, yields null.
	/// </summary>
	private object EvaluateArrayFunction(FormulaNode node, CellValue8 cell, int argumentCount)
	{
		object[] array = new object[argumentCount];
		for (int i = 0; i < argumentCount; ++i)
		{
			FormulaNode argument = (FormulaNode)node.GetArguments()[i];
			object value = Evaluate(argument, cell);
			value = ValueConverter.ToNumberArray(value, cell, Context.GetWorkbook().GetFormatProvider(), true);
			if (value is ErrorValue)
			{
				return value;
			}
			// The slot holds the converted value as object, and the cases below cast it to
			// double[].
			array[i] = value;
		}
		string text = node.GetName();
		if (text == null)
		{
			return null;
		}
		// The table is built on the first call and stored in LookupTables2.FunctionIndexes, so
		// later calls reuse the same dictionary.
		if (LookupTables2.FunctionIndexes == null)
		{
			LookupTables2.FunctionIndexes = new System.Collections.Generic.Dictionary<string, int>(11)
			{
				{
					"Round",
					0
				},
				{
					"Mround",
					1
				},
				{
					"Floor.Math",
					2
				},
				{
					"Floor.Precise",
					3
				},
				{
					"Ceiling.Math",
					4
				},
				{
					"Ceiling.Precise",
					5
				},
				{
					"Trunc",
					6
				},
				{
					"Countifs",
					7
				},
				{
					"Sumifs",
					8
				},
				{
					"Averageifs",
					9
				},
				{
					"Minifs",
					10
				}
			};
		}
		int index;
		// The dictionary uses the default string comparer, so the match is exact and
		// case-sensitive: "Trunc" is found but "TRUNC" falls through to the final null.
		if (LookupTables2.FunctionIndexes.TryGetValue(text, out index))
		{
			switch (index)
			{
			case 0:
				return ArrayFunctions.CombineSeries((double[])array[0], (double[])array[1]);
			case 1:
				return ArrayFunctions.SampleSeries((double[])array[0], (double[])array[1]);
			case 2:
			{
				// Only argument 0 is used from the converted array here; arguments 1 and 2 are
				// evaluated again as scalars through EvaluateOptionalArgument. This case reads
				// argument index 2 without checking the count, so the node needs at least three
				// arguments.
				object first = EvaluateOptionalArgument((FormulaNode)node.GetArguments()[1], cell);
				if (first is ErrorValue)
				{
					return first;
				}
				object second = EvaluateOptionalArgument((FormulaNode)node.GetArguments()[2], cell);
				if (second is ErrorValue)
				{
					return second;
				}
				return StatisticsFunctions.Calculate((double[])array[0], (double)first, (double)second);
			}
			case 3:
			{
				object first = EvaluateOptionalArgument((FormulaNode)node.GetArguments()[1], cell);
				if (first is ErrorValue)
				{
					return first;
				}
				// With two arguments, the two-parameter overload is used. For example,
				// "Floor.Precise" with a range and 2 calls SampleSeries(range values, 2.0) and
				// never evaluates a third argument.
				if (node.GetArguments().Count < 3)
				{
					return ArrayFunctions.SampleSeries((double[])array[0], (double)first);
				}
				object second = EvaluateOptionalArgument((FormulaNode)node.GetArguments()[2], cell);
				if (second is ErrorValue)
				{
					return second;
				}
				return ArrayFunctions.SampleSeries((double[])array[0], (double)first, (double)second);
			}
			case 4:
				return ArrayFunctions.PairSeries((double[])array[0], (double[])array[1]);
			case 5:
				return ArrayFunctions.FitSeries((double[])array[0], (double[])array[1]);
			case 6:
				// Both arrays must be the same length. For example, arrays of 3 and 4 elements
				// return NotAvailable without calling ArrayCompare.
				if (((double[])array[0]).Length == ((double[])array[1]).Length)
				{
					return ArrayCompare.SumOfSquaredDifference((double[])array[0], (double[])array[1]);
				}
				return ErrorValue.NotAvailable;
			case 7:
				if (((double[])array[0]).Length == ((double[])array[1]).Length)
				{
					return ArrayCompare.SumOfSquaredMagnitudes((double[])array[0], (double[])array[1]);
				}
				return ErrorValue.NotAvailable;
			case 8:
				if (((double[])array[0]).Length == ((double[])array[1]).Length)
				{
					return ArrayCompare.SumOfSquaredDeltas((double[])array[0], (double[])array[1]);
				}
				return ErrorValue.NotAvailable;
			case 9:
			{
				// Like case 2, argument 1 is taken as a scalar, and only the first converted array
				// is passed on.
				object first = EvaluateOptionalArgument((FormulaNode)node.GetArguments()[1], cell);
				if (first is ErrorValue)
				{
					return first;
				}
				return ArrayFunctions.FitSeries((double[])array[0], (double)first);
			}
			case 10:
			{
				object first = EvaluateOptionalArgument((FormulaNode)node.GetArguments()[1], cell);
				if (first is ErrorValue)
				{
					return first;
				}
				if (node.GetArguments().Count < 3)
				{
					return ArrayFunctions.CombineSeries((double[])array[0], (double)first);
				}
				object second = EvaluateOptionalArgument((FormulaNode)node.GetArguments()[2], cell);
				if (second is ErrorValue)
				{
					return second;
				}
				return ArrayFunctions.CombineSeries((double[])array[0], (double)first, (double)second);
			}
			}
		}
		// Every index in the table has a case that returns, so this is reached only when the name
		// is not in the table.
		return null;
	}

	/// <summary>
	/// Evaluates four required arguments and an optional fifth, turns each into a double, and
	/// passes all five to StatisticsFunctions.Calculate. A null first, second or fourth value
	/// becomes 0. A null third value, or one that converts to 0, gives ErrorValue.Num.
	/// </summary>
	private object EvaluateStatistic(FormulaNode node, CellValue8 cell)
	{
		FormulaNode firstNode = (FormulaNode)node.GetArguments()[0];
		FormulaNode secondNode = (FormulaNode)node.GetArguments()[1];
		FormulaNode thirdNode = (FormulaNode)node.GetArguments()[2];
		FormulaNode fourthNode = (FormulaNode)node.GetArguments()[3];
		// All four arguments are evaluated before any check. Because the null checks run before
		// conversion, a null third value returns Num even when an earlier argument would have
		// failed to convert.
		object first = Evaluate(firstNode, cell);
		object second = Evaluate(secondNode, cell);
		object third = Evaluate(thirdNode, cell);
		object fourth = Evaluate(fourthNode, cell);
		if (first == null)
		{
			first = 0d;
		}
		if (second == null)
		{
			second = 0d;
		}
		if (third == null)
		{
			return ErrorValue.Num;
		}
		if (fourth == null)
		{
			fourth = 0d;
		}
		first = ValueConverter.ToNumber(first, Context.GetWorkbook().GetFormatProvider());
		if (first is ErrorValue)
		{
			return first;
		}
		second = ValueConverter.ToNumber(second, Context.GetWorkbook().GetFormatProvider());
		if (second is ErrorValue)
		{
			return second;
		}
		third = ValueConverter.ToNumber(third, Context.GetWorkbook().GetFormatProvider());
		if (third is ErrorValue)
		{
			return third;
		}
		fourth = ValueConverter.ToNumber(fourth, Context.GetWorkbook().GetFormatProvider());
		if (fourth is ErrorValue)
		{
			return fourth;
		}
		double firstNumber = (double)first;
		double secondNumber = (double)second;
		double thirdNumber = (double)third;
		// For example, a third argument of "0" converts to 0 and returns Num here, before the
		// fourth value is cast.
		if (thirdNumber == 0d)
		{
			return ErrorValue.Num;
		}
		double fourthNumber = (double)fourth;
		// Without a fifth argument, 2 is passed to Calculate.
		double fifthNumber = 2d;
		if (node.GetArguments().Count > 4)
		{
			FormulaNode fifthNode = (FormulaNode)node.GetArguments()[4];
			object fifth = Evaluate(fifthNode, cell);
			fifth = ValueConverter.ToNumber(fifth, Context.GetWorkbook().GetFormatProvider());
			// Unlike the first four arguments, null is tested after conversion here, and a null
			// result gives 0 rather than the default 2.
			if (fifth == null)
			{
				fifthNumber = 0d;
			}
			else
			{
				if (fifth is ErrorValue)
				{
					return fifth;
				}
				fifthNumber = (double)fifth;
			}
		}
		return StatisticsFunctions.Calculate(firstNumber, secondNumber, thirdNumber, fourthNumber, fifthNumber);
	}

	/// <summary>
	/// When flag 0 is not 3, a single operand is read. Only a cell reference is converted to a
	/// number; area and name values are returned as read, and any other node kind gives null. With
	/// flag 3, two operands are read and combined through ScalarOperators.AddValues.
	/// </summary>
	private object EvaluateCondition(FormulaNode node, CellValue8 cell)
	{
		if (node.GetFlags()[0] != 3)
		{
			FormulaNode operand = (FormulaNode)node.GetArguments()[0];
			switch (operand.GetKind())
			{
			case NodeKind.CellReference:
			{
				object value = ReadCellValue(operand, cell);
				value = ValueConverter.ToNumber(value, Context.GetWorkbook().GetFormatProvider());
				return value;
			}
			case NodeKind.AreaReference:
				return ReadAreaValue(operand, cell);
			case NodeKind.NameReference:
				return ReadNameValue(operand, cell);
			default:
				return null;
			}
		}
		// Here, unlike the single-operand branch, a cell value is not converted to a number before
		// it is combined.
		FormulaNode left = (FormulaNode)node.GetArguments()[0];
		FormulaNode right = (FormulaNode)node.GetArguments()[1];
		object leftValue;
		switch (left.GetKind())
		{
		case NodeKind.CellReference:
			leftValue = ReadCellValue(left, cell);
			break;
		case NodeKind.AreaReference:
			leftValue = ReadAreaValue(left, cell);
			break;
		case NodeKind.NameReference:
			leftValue = ReadNameValue(left, cell);
			break;
		default:
			leftValue = null;
			break;
		}
		object rightValue;
		switch (right.GetKind())
		{
		case NodeKind.CellReference:
			rightValue = ReadCellValue(right, cell);
			break;
		case NodeKind.AreaReference:
			rightValue = ReadAreaValue(right, cell);
			break;
		case NodeKind.NameReference:
			rightValue = ReadNameValue(right, cell);
			break;
		default:
			rightValue = null;
			break;
		}
		// When the sheet setting applies, string operands become 0 before they are added; for
		// example, "abc" and 5 are passed as 0 and 5. With a null cell this replacement is
		// skipped.
		if (cell != null && cell.Sheet().GetSettings().TreatTextAsZero())
		{
			if (leftValue is string)
			{
				leftValue = 0d;
			}
			if (rightValue is string)
			{
				rightValue = 0d;
			}
		}
		return ScalarOperators.AddValues(Context, leftValue, rightValue, true);
	}
}

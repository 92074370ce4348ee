internal partial class FormulaEvaluator4 {

	/// <summary>
	/// Takes two to five arguments and hands five doubles to
	/// FinancialFunctions.ComputeAnnuityFactor. The fourth and fifth are optional and stay 0.0 when
	/// absent. Any argument that does not come back as a double is returned unchanged as the
	/// result, so the remaining arguments are never evaluated.
	/// </summary>
	private object EvaluateFiveNumbers(RecordNode node, Cell4 cell)
	{
		int count = node.Children.Count;
		if (node.Children == null || count < 2 || count > 5)
		{
			// The message is built from two prefix strings, the value of cell.uay().agqk().loo(),
			// and the cell's formatted position, so the caller can see which cell holds the bad
			// call.
			throw new FormulaException(ErrorCode3.WrongArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13) + cell.uay().agqk().loo() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13) + cell.FormatPosition());
		}

		// Each argument node is evaluated through xgw and then passed to ValueConverter.amjs. Any
		// result that is not a double is returned as is, which makes the first non-numeric
		// argument the result.
		object firstValue = ValueConverter.amjs(xgw((RecordNode)node.Children[0], cell), Context.afok().zqz());
		if (!(firstValue is double))
		{
			return firstValue;
		}
		double first = (double)firstValue;

		object secondValue = ValueConverter.amjs(xgw((RecordNode)node.Children[1], cell), Context.afok().zqz());
		if (!(secondValue is double))
		{
			return secondValue;
		}
		double second = (double)secondValue;

		double third = 0.0;
		object thirdValue = ValueConverter.amjs(xgw((RecordNode)node.Children[2], cell), Context.afok().zqz());
		if (!(thirdValue is double))
		{
			return thirdValue;
		}
		third = (double)thirdValue;

		double fourth = 0.0;
		// The fourth argument is read only when at least four were given; otherwise the 0.0 set
		// above is passed on.
		if (count > 3)
		{
			object fourthValue = ValueConverter.amjs(xgw((RecordNode)node.Children[3], cell), Context.afok().zqz());
			if (!(fourthValue is double))
			{
				return fourthValue;
			}
			fourth = (double)fourthValue;
		}

		double fifth = 0.0;
		if (count > 4)
		{
			object fifthValue = ValueConverter.amjs(xgw((RecordNode)node.Children[4], cell), Context.afok().zqz());
			if (!(fifthValue is double))
			{
				return fifthValue;
			}
			fifth = (double)fifthValue;
			// The fifth argument is reduced to 0.0 or 1.0, so the callee only ever sees those two
			// values there. For example, 2.5 or -1 becomes 1.0, and 0 stays 0.0.
			if (fifth != 0.0)
			{
				fifth = 1.0;
			}
		}

		return FinancialFunctions.ComputeAnnuityFactor(first, second, third, fourth, fifth);
	}

	/// <summary>
	/// Takes three or four arguments. The optional fourth is turned into a bool that is false when
	/// omitted, and the values go to StatisticalFunctions.EvaluateUntilNaN. Arguments are converted
	/// left to right with the same early return of the first non-double value.
	/// </summary>
	private object EvaluateFourNumbersToBool(RecordNode node, Cell4 cell)
	{
		int count = node.Children.Count;
		if (node.Children == null || count < 3 || count > 4)
		{
			throw new FormulaException(ErrorCode3.WrongArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4) + cell.uay().agqk().loo() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4) + cell.FormatPosition());
		}

		object firstValue = ValueConverter.amjs(xgw((RecordNode)node.Children[0], cell), Context.afok().zqz());
		if (!(firstValue is double))
		{
			return firstValue;
		}
		double first = (double)firstValue;

		object secondValue = ValueConverter.amjs(xgw((RecordNode)node.Children[1], cell), Context.afok().zqz());
		if (!(secondValue is double))
		{
			return secondValue;
		}
		double second = (double)secondValue;

		double third = 0.0;
		object thirdValue = ValueConverter.amjs(xgw((RecordNode)node.Children[2], cell), Context.afok().zqz());
		if (!(thirdValue is double))
		{
			return thirdValue;
		}
		third = (double)thirdValue;

		bool flag = false;
		// Any nonzero fourth value gives true. For example, 0.5 or -3 gives true and 0 gives
		// false. A missing argument keeps flag false.
		if (count > 3)
		{
			object fourthValue = ValueConverter.amjs(xgw((RecordNode)node.Children[3], cell), Context.afok().zqz());
			if (!(fourthValue is double))
			{
				return fourthValue;
			}
			flag = (double)fourthValue != 0.0;
		}

		return StatisticalFunctions.EvaluateUntilNaN(first, second, third, flag);
	}

	/// <summary>
	/// Requires exactly three arguments, all of which must convert to doubles, before calling
	/// StatisticalFunctions.EvaluateTripleArguments. This method checks for null before reading
	/// Count.
	/// </summary>
	private object EvaluateThreeNumbers(RecordNode node, Cell4 cell)
	{
		if (node.Children == null || node.Children.Count != 3)
		{
			throw new FormulaException(ErrorCode3.WrongArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7) + cell.uay().agqk().loo() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7) + cell.FormatPosition());
		}

		object firstValue = ValueConverter.amjs(xgw((RecordNode)node.Children[0], cell), Context.afok().zqz());
		if (!(firstValue is double))
		{
			return firstValue;
		}
		double first = (double)firstValue;

		object secondValue = ValueConverter.amjs(xgw((RecordNode)node.Children[1], cell), Context.afok().zqz());
		if (!(secondValue is double))
		{
			return secondValue;
		}
		double second = (double)secondValue;

		double third = 0.0;
		object thirdValue = ValueConverter.amjs(xgw((RecordNode)node.Children[2], cell), Context.afok().zqz());
		if (!(thirdValue is double))
		{
			return thirdValue;
		}
		third = (double)thirdValue;

		return StatisticalFunctions.EvaluateTripleArguments(first, second, third);
	}

	/// <summary>
	/// Requires exactly four arguments. The null check and the count check are separate but raise
	/// the same error.
	/// </summary>
	private object EvaluateArrayWithFlag(RecordNode node, Cell4 cell)
	{
		if (node.Children == null)
		{
			throw new FormulaException(ErrorCode3.WrongArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12) + cell.uay().agqk().loo() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12) + cell.FormatPosition());
		}
		int count = node.Children.Count;
		if (count != 4)
		{
			throw new FormulaException(ErrorCode3.WrongArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12) + cell.uay().agqk().loo() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12) + cell.FormatPosition());
		}

		// The loop fills values in argument order and stops at the first non-double result,
		// returning it. Later arguments are then neither evaluated nor stored.
		double[] values = new double[count];
		for (int index = 0; index < count; index++)
		{
			object value = ValueConverter.amjs(xgw((RecordNode)node.Children[index], cell), Context.afok().zqz());
			if (!(value is double))
			{
				return value;
			}
			values[index] = (double)value;
		}

		// The first two values are truncated toward zero by the int cast, so 3.9 becomes 3 and
		// -2.7 becomes -2. The third is passed unchanged, and the fourth becomes true when
		// nonzero.
		return StatisticalFunctions.EvaluateIntWithFlag((int)values[0], (int)values[1], values[2], values[3] != 0.0);
	}

	/// <summary>
	/// Requires exactly three numeric arguments. The first two go to
	/// StatisticalFunctions.EvaluatePairWithFlag as doubles, and the third becomes a flag.
	/// </summary>
	private object EvaluateArrayWithBool(RecordNode node, Cell4 cell)
	{
		if (node.Children == null)
		{
			throw new FormulaException(ErrorCode3.WrongArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6) + cell.uay().agqk().loo() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6) + cell.FormatPosition());
		}
		int count = node.Children.Count;
		if (count != 3)
		{
			throw new FormulaException(ErrorCode3.WrongArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6) + cell.uay().agqk().loo() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6) + cell.FormatPosition());
		}

		double[] values = new double[count];
		for (int index = 0; index < count; index++)
		{
			object value = ValueConverter.amjs(xgw((RecordNode)node.Children[index], cell), Context.afok().zqz());
			if (!(value is double))
			{
				return value;
			}
			values[index] = (double)value;
		}

		// Only the third value is turned into a bool. For example, 1 or 0.01 gives true, and 0
		// gives false.
		return StatisticalFunctions.EvaluatePairWithFlag(values[0], values[1], values[2] != 0.0);
	}

	/// <summary>
	/// Takes three to five arguments for StatisticalFunctions.ValidateRangeAndEvaluate. Unlike
	/// EvaluateFiveNumbers, an omitted fifth argument defaults to 1.0, and a given one is passed
	/// through without being reduced to 0 or 1.
	/// </summary>
	private object EvaluateFiveValues(RecordNode node, Cell4 cell)
	{
		int count = node.Children.Count;
		if (node.Children == null || count < 3 || count > 5)
		{
			throw new FormulaException(ErrorCode3.WrongArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6) + cell.uay().agqk().loo() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6) + cell.FormatPosition());
		}

		object firstValue = ValueConverter.amjs(xgw((RecordNode)node.Children[0], cell), Context.afok().zqz());
		if (!(firstValue is double))
		{
			return firstValue;
		}
		double first = (double)firstValue;

		object secondValue = ValueConverter.amjs(xgw((RecordNode)node.Children[1], cell), Context.afok().zqz());
		if (!(secondValue is double))
		{
			return secondValue;
		}
		double second = (double)secondValue;

		double third = 0.0;
		object thirdValue = ValueConverter.amjs(xgw((RecordNode)node.Children[2], cell), Context.afok().zqz());
		if (!(thirdValue is double))
		{
			return thirdValue;
		}
		third = (double)thirdValue;

		// With exactly three arguments, the fourth value passed on is 0.0.
		double fourth = 0.0;
		if (count > 3)
		{
			object fourthValue = ValueConverter.amjs(xgw((RecordNode)node.Children[3], cell), Context.afok().zqz());
			if (!(fourthValue is double))
			{
				return fourthValue;
			}
			fourth = (double)fourthValue;
		}

		// The default of 1.0 applies only when the call has three or four arguments. With five,
		// the converted value is used as it stands, so 2.5 stays 2.5.
		double fifth = 1.0;
		if (count > 4)
		{
			object fifthValue = ValueConverter.amjs(xgw((RecordNode)node.Children[4], cell), Context.afok().zqz());
			if (!(fifthValue is double))
			{
				return fifthValue;
			}
			fifth = (double)fifthValue;
		}

		return StatisticalFunctions.ValidateRangeAndEvaluate(first, second, third, fourth, fifth);
	}

	/// <summary>
	/// Has the same argument shape and defaults as EvaluateFiveValues (three to five arguments,
	/// fourth defaulting to 0.0, fifth to 1.0), but sends the values to
	/// StatisticalFunctions.EvaluateFiveArguments.
	/// </summary>
	private object EvaluateFiveOperands(RecordNode node, Cell4 cell)
	{
		int count = node.Children.Count;
		if (node.Children == null || count < 3 || count > 5)
		{
			throw new FormulaException(ErrorCode3.WrongArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6) + cell.uay().agqk().loo() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6) + cell.FormatPosition());
		}

		object firstValue = ValueConverter.amjs(xgw((RecordNode)node.Children[0], cell), Context.afok().zqz());
		if (!(firstValue is double))
		{
			return firstValue;
		}
		double first = (double)firstValue;

		object secondValue = ValueConverter.amjs(xgw((RecordNode)node.Children[1], cell), Context.afok().zqz());
		if (!(secondValue is double))
		{
			return secondValue;
		}
		double second = (double)secondValue;

		double third = 0.0;
		object thirdValue = ValueConverter.amjs(xgw((RecordNode)node.Children[2], cell), Context.afok().zqz());
		if (!(thirdValue is double))
		{
			return thirdValue;
		}
		third = (double)thirdValue;

		double fourth = 0.0;
		if (count > 3)
		{
			object fourthValue = ValueConverter.amjs(xgw((RecordNode)node.Children[3], cell), Context.afok().zqz());
			if (!(fourthValue is double))
			{
				return fourthValue;
			}
			fourth = (double)fourthValue;
		}

		// With five arguments the fifth is passed unchanged. Otherwise the callee receives 1.0.
		double fifth = 1.0;
		if (count > 4)
		{
			object fifthValue = ValueConverter.amjs(xgw((RecordNode)node.Children[4], cell), Context.afok().zqz());
			if (!(fifthValue is double))
			{
				return fifthValue;
			}
			fifth = (double)fifthValue;
		}

		return StatisticalFunctions.EvaluateFiveArguments(first, second, third, fourth, fifth);
	}

	/// <summary>
	/// Requires exactly three numeric arguments. The third is used as a count, so it is truncated
	/// to an int before the call to StatisticalFunctions.EvaluateWithCount.
	/// </summary>
	private object EvaluateNumbersWithCount(RecordNode node, Cell4 cell)
	{
		int count = node.Children.Count;
		if (node.Children == null || count != 3)
		{
			throw new FormulaException(ErrorCode3.WrongArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16) + cell.uay().agqk().loo() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16) + cell.FormatPosition());
		}

		object firstValue = ValueConverter.amjs(xgw((RecordNode)node.Children[0], cell), Context.afok().zqz());
		if (!(firstValue is double))
		{
			return firstValue;
		}
		double first = (double)firstValue;

		double second = 0.0;
		object secondValue = ValueConverter.amjs(xgw((RecordNode)node.Children[1], cell), Context.afok().zqz());
		if (!(secondValue is double))
		{
			return secondValue;
		}
		second = (double)secondValue;

		double third = 0.0;
		object thirdValue = ValueConverter.amjs(xgw((RecordNode)node.Children[2], cell), Context.afok().zqz());
		if (!(thirdValue is double))
		{
			return thirdValue;
		}
		third = (double)thirdValue;

		// The cast drops the fractional part toward zero. For example, a third argument of 4.7 is
		// passed as 4, and -1.2 as -1.
		return StatisticalFunctions.EvaluateWithCount(first, second, (int)third);
	}

	/// <summary>
	/// Requires exactly two numeric arguments. If the first is not a double it is returned before
	/// the second is evaluated; otherwise both go to StatisticalFunctions.EvaluateSecondPair.
	/// </summary>
	private object EvaluateTwoNumbers(RecordNode node, Cell4 cell)
	{
		int count = node.Children.Count;
		if (node.Children == null || count != 2)
		{
			throw new FormulaException(ErrorCode3.WrongArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5) + cell.uay().agqk().loo() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5) + cell.FormatPosition());
		}

		object firstValue = ValueConverter.amjs(xgw((RecordNode)node.Children[0], cell), Context.afok().zqz());
		if (!(firstValue is double))
		{
			return firstValue;
		}
		double first = (double)firstValue;

		double second = 0.0;
		object secondValue = ValueConverter.amjs(xgw((RecordNode)node.Children[1], cell), Context.afok().zqz());
		if (!(secondValue is double))
		{
			return secondValue;
		}
		second = (double)secondValue;

		return StatisticalFunctions.EvaluateSecondPair(first, second);
	}

	/// <summary>
	/// Has the same two-argument shape as EvaluateTwoNumbers but calls
	/// StatisticalFunctions.ValidateAndEvaluate. Here the null check is made before Count is read.
	/// </summary>
	private object EvaluateTwoValues(RecordNode node, Cell4 cell)
	{
		if (node.Children == null || node.Children.Count != 2)
		{
			throw new FormulaException(ErrorCode3.WrongArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2) + cell.uay().agqk().loo() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2) + cell.FormatPosition());
		}

		object firstValue = ValueConverter.amjs(xgw((RecordNode)node.Children[0], cell), Context.afok().zqz());
		if (!(firstValue is double))
		{
			return firstValue;
		}
		double first = (double)firstValue;

		double second = 0.0;
		object secondValue = ValueConverter.amjs(xgw((RecordNode)node.Children[1], cell), Context.afok().zqz());
		if (!(secondValue is double))
		{
			return secondValue;
		}
		second = (double)secondValue;

		// Both arguments have already been converted to doubles at this point. Any non-numeric
		// result would have been returned earlier.
		return StatisticalFunctions.ValidateAndEvaluate(first, second);
	}
}

internal partial class FormulaEvaluator
{
	/// <summary>
	/// Evaluates a node with up to five numeric operands and passes them to
	/// FinancialFunctions.CalculateCostOfCarry. Each operand goes through EvaluateOperand2 and then
	/// ValueConverter.ToNumber under the engine's date mode. The first operand that does not
	/// convert to a double is returned unchanged as the cell result, so later operands are never
	/// evaluated.
	/// </summary>
	private object EvaluateFiveArguments(FormulaNode node, EvaluationContext context)
	{
		var arguments = node.GetArguments();
		int count = arguments.Count;
		// Rejects counts below two or above five with a FormulaException. Its message joins the
		// failure text, the name of the worksheet's parent and the cell address.
		if (arguments == null || count < 2 || count > 5)
		{
			throw new FormulaException(ErrorCode2.InvalidValue, ErrorStrings.InvalidPtg_FormulaFailure + context.GetWorksheet().GetParent().GetName() + ErrorStrings.InvalidPtg_FormulaFailure + context.GetCellAddress());
		}

		object firstValue = ValueConverter.ToNumber(EvaluateOperand2((FormulaNode)arguments[0], context), Engine.GetSettings().GetDateMode());
		if (!(firstValue is double))
			return firstValue;
		double first = (double)firstValue;

		// The second operand is evaluated only if the first one produced a double.
		object secondValue = ValueConverter.ToNumber(EvaluateOperand2((FormulaNode)arguments[1], context), Engine.GetSettings().GetDateMode());
		if (!(secondValue is double))
			return secondValue;
		double second = (double)secondValue;

		double third = 0d;
		object thirdValue = ValueConverter.ToNumber(EvaluateOperand2((FormulaNode)arguments[2], context), Engine.GetSettings().GetDateMode());
		if (!(thirdValue is double))
			return thirdValue;
		third = (double)thirdValue;

		// The fourth operand defaults to zero when it is not given.
		double fourth = 0d;
		if (count > 3)
		{
			object fourthValue = ValueConverter.ToNumber(EvaluateOperand2((FormulaNode)arguments[3], context), Engine.GetSettings().GetDateMode());
			if (!(fourthValue is double))
				return fourthValue;
			fourth = (double)fourthValue;
		}

		// The fifth operand also defaults to zero when it is omitted.
		double fifth = 0d;
		if (count > 4)
		{
			object fifthValue = ValueConverter.ToNumber(EvaluateOperand2((FormulaNode)arguments[4], context), Engine.GetSettings().GetDateMode());
			if (!(fifthValue is double))
				return fifthValue;
			fifth = (double)fifthValue;
			// Any nonzero fifth operand becomes exactly 1, so 2.5 and -3 both become 1 and only 0
			// stays 0. The callee therefore only ever sees 0 or 1 in this position.
			if (fifth != 0d)
				fifth = 1d;
		}

		return FinancialFunctions.CalculateCostOfCarry(first, second, third, fourth, fifth);
	}

	/// <summary>
	/// Evaluates three numeric operands plus an optional fourth that becomes a boolean, then calls
	/// the four-parameter StatisticalFunctions.Calculate overload. As elsewhere, a conversion
	/// result that is not a double stops evaluation and is returned as is.
	/// </summary>
	private object EvaluateFourArgumentsWithFlag(FormulaNode node, EvaluationContext context)
	{
		var arguments = node.GetArguments();
		int count = arguments.Count;
		// Only three or four arguments get past this guard; any other count throws.
		if (arguments == null || count < 3 || count > 4)
		{
			throw new FormulaException(ErrorCode2.InvalidValue, ErrorStrings.InvalidPtg_FormulaFailure + context.GetWorksheet().GetParent().GetName() + ErrorStrings.InvalidPtg_FormulaFailure + context.GetCellAddress());
		}

		object firstValue = ValueConverter.ToNumber(EvaluateOperand2((FormulaNode)arguments[0], context), Engine.GetSettings().GetDateMode());
		if (!(firstValue is double))
			return firstValue;
		double first = (double)firstValue;

		object secondValue = ValueConverter.ToNumber(EvaluateOperand2((FormulaNode)arguments[1], context), Engine.GetSettings().GetDateMode());
		if (!(secondValue is double))
			return secondValue;
		double second = (double)secondValue;

		double third = 0d;
		object thirdValue = ValueConverter.ToNumber(EvaluateOperand2((FormulaNode)arguments[2], context), Engine.GetSettings().GetDateMode());
		if (!(thirdValue is double))
			return thirdValue;
		third = (double)thirdValue;

		// The flag stays false when the fourth operand is absent.
		bool flag = false;
		if (count > 3)
		{
			object flagValue = ValueConverter.ToNumber(EvaluateOperand2((FormulaNode)arguments[3], context), Engine.GetSettings().GetDateMode());
			if (!(flagValue is double))
				return flagValue;
			// Any nonzero number, such as 1 or -0.5, sets the flag; only 0 clears it.
			flag = !((double)flagValue == 0d);
		}

		return StatisticalFunctions.Calculate(first, second, third, flag);
	}

	/// <summary>
	/// Requires exactly three operands, converts each to a double in order, and passes them
	/// unchanged to StatisticalFunctions.CalculateDerived. The first operand that fails conversion
	/// is returned instead of a computed value.
	/// </summary>
	private object EvaluateThreeArguments2(FormulaNode node, EvaluationContext context)
	{
		var arguments = node.GetArguments();
		if (arguments == null || arguments.Count != 3)
		{
			throw new FormulaException(ErrorCode2.InvalidValue, ErrorStrings.InvalidPtg_FormulaFailure + context.GetWorksheet().GetParent().GetName() + ErrorStrings.InvalidPtg_FormulaFailure + context.GetCellAddress());
		}

		object firstValue = ValueConverter.ToNumber(EvaluateOperand2((FormulaNode)arguments[0], context), Engine.GetSettings().GetDateMode());
		if (!(firstValue is double))
			return firstValue;
		double first = (double)firstValue;

		object secondValue = ValueConverter.ToNumber(EvaluateOperand2((FormulaNode)arguments[1], context), Engine.GetSettings().GetDateMode());
		if (!(secondValue is double))
			return secondValue;
		double second = (double)secondValue;

		double third = 0d;
		object thirdValue = ValueConverter.ToNumber(EvaluateOperand2((FormulaNode)arguments[2], context), Engine.GetSettings().GetDateMode());
		if (!(thirdValue is double))
			return thirdValue;
		third = (double)thirdValue;

		return StatisticalFunctions.CalculateDerived(first, second, third);
	}

	/// <summary>
	/// Requires exactly four operands and collects their numbers in an array. It then narrows the
	/// first two to int and turns the last into a flag for the int, int, double, bool overload of
	/// StatisticalFunctions.Calculate.
	/// </summary>
	private object EvaluateArgumentArrayWithFlag(FormulaNode node, EvaluationContext context)
	{
		var arguments = node.GetArguments();
		// The null check and the count check are separate here, but both throw the same exception
		// with the same message.
		if (arguments == null)
		{
			throw new FormulaException(ErrorCode2.InvalidValue, ErrorStrings.InvalidPtg_FormulaFailure + context.GetWorksheet().GetParent().GetName() + ErrorStrings.InvalidPtg_FormulaFailure + context.GetCellAddress());
		}

		int count = arguments.Count;
		if (count != 4)
		{
			throw new FormulaException(ErrorCode2.InvalidValue, ErrorStrings.InvalidPtg_FormulaFailure + context.GetWorksheet().GetParent().GetName() + ErrorStrings.InvalidPtg_FormulaFailure + context.GetCellAddress());
		}

		double[] values = new double[count];
		// Operands are evaluated strictly left to right. The loop returns on the first non-double,
		// so the remaining slots of the array are never filled or read.
		for (int index = 0; index < count; index++)
		{
			object value = ValueConverter.ToNumber(EvaluateOperand2((FormulaNode)arguments[index], context), Engine.GetSettings().GetDateMode());
			if (!(value is double))
				return value;
			values[index] = (double)value;
		}

		// The int casts truncate toward zero, so 3.9 becomes 3 and -2.7 becomes -2. A fourth
		// operand of 0 gives false and any other value gives true.
		return StatisticalFunctions.Calculate((int)values[0], (int)values[1], values[2], !(values[3] == 0d));
	}

	/// <summary>
	/// Follows the same array-based flow as EvaluateArgumentArrayWithFlag, but for exactly three
	/// operands. The first two stay doubles and the third becomes a flag for the three-parameter
	/// StatisticalFunctions.Calculate overload.
	/// </summary>
	private object EvaluatePairArgumentArray(FormulaNode node, EvaluationContext context)
	{
		var arguments = node.GetArguments();
		if (arguments == null)
		{
			throw new FormulaException(ErrorCode2.InvalidValue, ErrorStrings.InvalidPtg_FormulaFailure + context.GetWorksheet().GetParent().GetName() + ErrorStrings.InvalidPtg_FormulaFailure + context.GetCellAddress());
		}

		int count = arguments.Count;
		if (count != 3)
		{
			throw new FormulaException(ErrorCode2.InvalidValue, ErrorStrings.InvalidPtg_FormulaFailure + context.GetWorksheet().GetParent().GetName() + ErrorStrings.InvalidPtg_FormulaFailure + context.GetCellAddress());
		}

		double[] values = new double[count];
		for (int index = 0; index < count; index++)
		{
			object value = ValueConverter.ToNumber(EvaluateOperand2((FormulaNode)arguments[index], context), Engine.GetSettings().GetDateMode());
			if (!(value is double))
				return value;
			values[index] = (double)value;
		}

		// For example, operands 4, 0.5 and 0 lead to Calculate(4, 0.5, false), while 4, 0.5 and 7
		// lead to Calculate(4, 0.5, true).
		return StatisticalFunctions.Calculate(values[0], values[1], !(values[2] == 0d));
	}

	/// <summary>
	/// Accepts three to five operands for StatisticalFunctions.CalculateAlternate. Each operand is
	/// converted in order, and the first conversion result that is not a double is returned as is.
	/// </summary>
	private object EvaluateFiveArgumentsAlternate(FormulaNode node, EvaluationContext context)
	{
		var arguments = node.GetArguments();
		int count = arguments.Count;
		// Counts of three, four or five pass this guard; anything else throws.
		if (arguments == null || count < 3 || count > 5)
		{
			throw new FormulaException(ErrorCode2.InvalidValue, ErrorStrings.InvalidPtg_FormulaFailure + context.GetWorksheet().GetParent().GetName() + ErrorStrings.InvalidPtg_FormulaFailure + context.GetCellAddress());
		}

		object firstValue = ValueConverter.ToNumber(EvaluateOperand2((FormulaNode)arguments[0], context), Engine.GetSettings().GetDateMode());
		if (!(firstValue is double))
			return firstValue;
		double first = (double)firstValue;

		object secondValue = ValueConverter.ToNumber(EvaluateOperand2((FormulaNode)arguments[1], context), Engine.GetSettings().GetDateMode());
		if (!(secondValue is double))
			return secondValue;
		double second = (double)secondValue;

		double third = 0d;
		object thirdValue = ValueConverter.ToNumber(EvaluateOperand2((FormulaNode)arguments[2], context), Engine.GetSettings().GetDateMode());
		if (!(thirdValue is double))
			return thirdValue;
		third = (double)thirdValue;

		double fourth = 0d;
		if (count > 3)
		{
			object fourthValue = ValueConverter.ToNumber(EvaluateOperand2((FormulaNode)arguments[3], context), Engine.GetSettings().GetDateMode());
			if (!(fourthValue is double))
				return fourthValue;
			fourth = (double)fourthValue;
		}

		// Here the fifth operand defaults to 1 rather than 0. When it is supplied, it is passed
		// through without being reduced to 0 or 1, unlike in EvaluateFiveArguments.
		double fifth = 1d;
		if (count > 4)
		{
			object fifthValue = ValueConverter.ToNumber(EvaluateOperand2((FormulaNode)arguments[4], context), Engine.GetSettings().GetDateMode());
			if (!(fifthValue is double))
				return fifthValue;
			fifth = (double)fifthValue;
		}

		return StatisticalFunctions.CalculateAlternate(first, second, third, fourth, fifth);
	}

	/// <summary>
	/// Mirrors EvaluateFiveArgumentsAlternate, with the same defaults of 0 for the fourth operand
	/// and 1 for the fifth. The difference is that the five doubles go to the five-parameter
	/// StatisticalFunctions.Calculate overload.
	/// </summary>
	private object EvaluateFiveArgumentsOrdered(FormulaNode node, EvaluationContext context)
	{
		var arguments = node.GetArguments();
		int count = arguments.Count;
		if (arguments == null || count < 3 || count > 5)
		{
			throw new FormulaException(ErrorCode2.InvalidValue, ErrorStrings.InvalidPtg_FormulaFailure + context.GetWorksheet().GetParent().GetName() + ErrorStrings.InvalidPtg_FormulaFailure + context.GetCellAddress());
		}

		object firstValue = ValueConverter.ToNumber(EvaluateOperand2((FormulaNode)arguments[0], context), Engine.GetSettings().GetDateMode());
		if (!(firstValue is double))
			return firstValue;
		double first = (double)firstValue;

		object secondValue = ValueConverter.ToNumber(EvaluateOperand2((FormulaNode)arguments[1], context), Engine.GetSettings().GetDateMode());
		if (!(secondValue is double))
			return secondValue;
		double second = (double)secondValue;

		double third = 0d;
		object thirdValue = ValueConverter.ToNumber(EvaluateOperand2((FormulaNode)arguments[2], context), Engine.GetSettings().GetDateMode());
		if (!(thirdValue is double))
			return thirdValue;
		third = (double)thirdValue;

		double fourth = 0d;
		if (count > 3)
		{
			object fourthValue = ValueConverter.ToNumber(EvaluateOperand2((FormulaNode)arguments[3], context), Engine.GetSettings().GetDateMode());
			if (!(fourthValue is double))
				return fourthValue;
			fourth = (double)fourthValue;
		}

		// With three operands such as 10, 2 and 0.3, the call made is Calculate(10, 2, 0.3, 0, 1);
		// with four operands, only the fifth keeps its default.
		double fifth = 1d;
		if (count > 4)
		{
			object fifthValue = ValueConverter.ToNumber(EvaluateOperand2((FormulaNode)arguments[4], context), Engine.GetSettings().GetDateMode());
			if (!(fifthValue is double))
				return fifthValue;
			fifth = (double)fifthValue;
		}

		return StatisticalFunctions.Calculate(first, second, third, fourth, fifth);
	}

	/// <summary>
	/// Requires exactly three operands. The first two are passed as doubles, and the third is
	/// truncated to int before calling the Calculate overload whose last parameter is an int.
	/// </summary>
	private object EvaluateThreeArgumentsWithInteger(FormulaNode node, EvaluationContext context)
	{
		var arguments = node.GetArguments();
		int count = arguments.Count;
		if (arguments == null || count != 3)
		{
			throw new FormulaException(ErrorCode2.InvalidValue, ErrorStrings.InvalidPtg_FormulaFailure + context.GetWorksheet().GetParent().GetName() + ErrorStrings.InvalidPtg_FormulaFailure + context.GetCellAddress());
		}

		object firstValue = ValueConverter.ToNumber(EvaluateOperand2((FormulaNode)arguments[0], context), Engine.GetSettings().GetDateMode());
		if (!(firstValue is double))
			return firstValue;
		double first = (double)firstValue;

		double second = 0d;
		object secondValue = ValueConverter.ToNumber(EvaluateOperand2((FormulaNode)arguments[1], context), Engine.GetSettings().GetDateMode());
		if (!(secondValue is double))
			return secondValue;
		second = (double)secondValue;

		double third = 0d;
		object thirdValue = ValueConverter.ToNumber(EvaluateOperand2((FormulaNode)arguments[2], context), Engine.GetSettings().GetDateMode());
		if (!(thirdValue is double))
			return thirdValue;
		third = (double)thirdValue;

		// A third operand of 2.9 arrives as 2, and -1.5 arrives as -1, because the cast drops the
		// fraction toward zero.
		return StatisticalFunctions.Calculate(first, second, (int)third);
	}

	/// <summary>
	/// Requires exactly two operands, converts each to a double in order, and passes them to the
	/// two-parameter StatisticalFunctions.CalculateDerived. If either conversion does not yield a
	/// double, that value is returned instead.
	/// </summary>
	private object EvaluatePairArguments(FormulaNode node, EvaluationContext context)
	{
		var arguments = node.GetArguments();
		int count = arguments.Count;
		if (arguments == null || count != 2)
		{
			throw new FormulaException(ErrorCode2.InvalidValue, ErrorStrings.InvalidPtg_FormulaFailure + context.GetWorksheet().GetParent().GetName() + ErrorStrings.InvalidPtg_FormulaFailure + context.GetCellAddress());
		}

		object firstValue = ValueConverter.ToNumber(EvaluateOperand2((FormulaNode)arguments[0], context), Engine.GetSettings().GetDateMode());
		if (!(firstValue is double))
			return firstValue;
		double first = (double)firstValue;

		double second = 0d;
		object secondValue = ValueConverter.ToNumber(EvaluateOperand2((FormulaNode)arguments[1], context), Engine.GetSettings().GetDateMode());
		if (!(secondValue is double))
			return secondValue;
		second = (double)secondValue;

		return StatisticalFunctions.CalculateDerived(first, second);
	}

	/// <summary>
	/// Uses the same two-operand flow as EvaluatePairArguments, with the same guard, conversion
	/// order and early return. The two doubles go to the two-parameter
	/// StatisticalFunctions.CalculateAlternate.
	/// </summary>
	private object EvaluatePairWithDouble(FormulaNode node, EvaluationContext context)
	{
		var arguments = node.GetArguments();
		if (arguments == null || arguments.Count != 2)
		{
			throw new FormulaException(ErrorCode2.InvalidValue, ErrorStrings.InvalidPtg_FormulaFailure + context.GetWorksheet().GetParent().GetName() + ErrorStrings.InvalidPtg_FormulaFailure + context.GetCellAddress());
		}

		object firstValue = ValueConverter.ToNumber(EvaluateOperand2((FormulaNode)arguments[0], context), Engine.GetSettings().GetDateMode());
		if (!(firstValue is double))
			return firstValue;
		double first = (double)firstValue;

		double second = 0d;
		object secondValue = ValueConverter.ToNumber(EvaluateOperand2((FormulaNode)arguments[1], context), Engine.GetSettings().GetDateMode());
		if (!(secondValue is double))
			return secondValue;
		second = (double)secondValue;

		return StatisticalFunctions.CalculateAlternate(first, second);
	}
}

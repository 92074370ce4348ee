/*
 * Evaluates several spreadsheet function nodes, each by evaluating the child nodes of a
 * FormulaNode3 through zuf and then checking or converting the results. Each method returns an
 * ErrorValue as soon as an argument yields one, so later arguments are not evaluated. The numeric
 * methods convert each argument with ValueConverter.alen and pass any non-double result back
 * unchanged. The checked values then go to ArrayFunctions, ArithmeticFunctions, Calculator or
 * FunctionInvoker.qpg.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;


internal partial class FormulaEvaluator {


	/// <summary>
	/// Children are read as (value, criterion) pairs starting at child 0, so four children make two
	/// pairs; an odd trailing child is never evaluated. Each criterion is converted by
	/// ValueConverter.alep and split by LookupHelper.asvc into an operator string and a criterion
	/// value. The first pair's value is also passed as the leading value, with mode 2.
	/// </summary>
	private object EvaluateLookupPairs(FormulaNode3 node, EvalContext context) {
		int offset = 0;
		int pairCount = node.qqd().Count / 2;
		object[] values = new object[pairCount];
		string[] operators = new string[pairCount];
		object[] criteria = new object[pairCount];
		for (int index = 0; index < pairCount; index++)
		{
			values[index] = this.zuf((FormulaNode3)node.qqd()[index * 2 + offset], context);
			object criterion = this.zuf((FormulaNode3)node.qqd()[index * 2 + offset + 1], context);
			criterion = ValueConverter.alep(criterion);
			if (criterion is ErrorValue)
			{
				return criterion;
			}
			object[] parsed = LookupHelper.asvc((string)criterion);
			operators[index] = (string)parsed[0];
			criteria[index] = parsed[1];
		}
		return FunctionInvoker.qpg(node, this, this.Context.aemh(), context, values[0], values, operators, criteria, 2);
	}


	/// <summary>
	/// Unlike EvaluateLookupPairs, child 0 is a separate lookup value and pairs start at child 1.
	/// For example, five children give (5 - 1) / 2 = 2 pairs: children 1 and 2, then 3 and 4. The
	/// call uses mode 1.
	/// </summary>
	private object EvaluateIndexedLookup(FormulaNode3 node, EvalContext context) {
		object lookupValue = this.zuf((FormulaNode3)node.qqd()[0], context);
		if (lookupValue is ErrorValue)
		{
			return lookupValue;
		}
		int offset = 1;
		int pairCount = (node.qqd().Count - 1) / 2;
		object[] values = new object[pairCount];
		string[] operators = new string[pairCount];
		object[] criteria = new object[pairCount];
		for (int index = 0; index < pairCount; index++)
		{
			values[index] = this.zuf((FormulaNode3)node.qqd()[index * 2 + offset], context);
			object criterion = this.zuf((FormulaNode3)node.qqd()[index * 2 + offset + 1], context);
			criterion = ValueConverter.alep(criterion);
			if (criterion is ErrorValue)
			{
				return criterion;
			}
			object[] parsed = LookupHelper.asvc((string)criterion);
			operators[index] = (string)parsed[0];
			criteria[index] = parsed[1];
		}
		return FunctionInvoker.qpg(node, this, this.Context.aemh(), context, lookupValue, values, operators, criteria, 1);
	}


	private object EvaluateLogicalTest(FormulaNode3 node, EvalContext context) {
		// Exactly one argument is required; a missing or longer argument list throws rather than
		// returning an error value.
		if (node.qqd() == null || node.qqd().Count != 1)
		{
			int key = 17;
			throw new FormulaException(ErrorCode.WrongArgumentCount, RecordTableEnumerator.b("", key) + context.tov().afnx().lfg() + RecordTableEnumerator.b("", key) + context.tpl());
		}
		object value = this.zuf((FormulaNode3)node.qqd()[0], context);
		// An empty argument counts as false, so its negation is true.
		if (value == null)
		{
			return true;
		}
		if (value is ErrorValue)
		{
			return value;
		}
		// Booleans are negated, and numbers and dates are true only when zero. A date is first
		// converted to a number with DateConverter2.atwy under the context's ytl setting. Any
		// other type, such as a string, gives ErrorValue.Value.
		switch (Type.GetTypeCode(value.GetType()))
		{
			case TypeCode.Boolean:
				return !(bool)value;
			case TypeCode.Double:
				return (double)value == 0.0;
			case TypeCode.DateTime:
				return DateConverter2.atwy((DateTime)value, this.Context.aely().ytl()) == 0.0;
			default:
				return ErrorValue.Value;
		}
	}


	private object EvaluateTripleNumeric(FormulaNode3 node, EvalContext context) {
		object value = ValueConverter.alen(this.zuf((FormulaNode3)node.qqd()[0], context), this.Context.aely().ytl());
		if (!(value is double))
		{
			return value;
		}
		double first = (double)value;
		// The first argument must lie in the closed range 0 to 1, for example 0.5 passes and 1.2
		// gives ErrorValue.Number.
		if (first < 0.0 || first > 1.0)
		{
			return ErrorValue.Number;
		}
		value = ValueConverter.alen(this.zuf((FormulaNode3)node.qqd()[1], context), this.Context.aely().ytl());
		if (!(value is double))
		{
			return value;
		}
		double second = (double)value;
		value = ValueConverter.alen(this.zuf((FormulaNode3)node.qqd()[2], context), this.Context.aely().ytl());
		if (!(value is double))
		{
			return value;
		}
		double third = (double)value;
		// The second argument has no range check; only the third must be non-negative.
		if (third < 0.0)
		{
			return ErrorValue.Number;
		}
		return ArrayFunctions.tgf(first, second, third);
	}


	private object EvaluateRoundingWithFlag(FormulaNode3 node, EvalContext context) {
		object value = ValueConverter.alen(this.zuf((FormulaNode3)node.qqd()[0], context), this.Context.aely().ytl());
		if (!(value is double))
		{
			return value;
		}
		double first = (double)value;
		// The first argument must be non-negative and is later truncated by the int cast, so 2.9
		// becomes 2.
		if (first < 0.0)
		{
			return ErrorValue.Number;
		}
		value = ValueConverter.alen(this.zuf((FormulaNode3)node.qqd()[1], context), this.Context.aely().ytl());
		if (!(value is double))
		{
			return value;
		}
		double second = (double)value;
		// Zero is rejected here as well as negatives, so the second argument must be strictly
		// positive.
		if (second <= 0.0)
		{
			return ErrorValue.Number;
		}
		value = ValueConverter.alen(this.zuf((FormulaNode3)node.qqd()[2], context), this.Context.aely().ytl());
		if (!(value is double))
		{
			return value;
		}
		// Any non-zero third argument sets the flag.
		bool flag = (double)value != 0.0;
		return ArithmeticFunctions.qqj((int)first, second, flag);
	}


	private object EvaluateQuadNumeric(FormulaNode3 node, EvalContext context) {
		object value = ValueConverter.alen(this.zuf((FormulaNode3)node.qqd()[0], context), this.Context.aely().ytl());
		if (!(value is double))
		{
			return value;
		}
		double first = (double)value;
		value = ValueConverter.alen(this.zuf((FormulaNode3)node.qqd()[1], context), this.Context.aely().ytl());
		if (!(value is double))
		{
			return value;
		}
		double second = (double)value;
		value = ValueConverter.alen(this.zuf((FormulaNode3)node.qqd()[2], context), this.Context.aely().ytl());
		if (!(value is double))
		{
			return value;
		}
		double third = (double)value;
		// Only the third of the four arguments is range-checked; the fourth becomes a flag that is
		// true when non-zero.
		if (third < 0.0)
		{
			return ErrorValue.Number;
		}
		value = ValueConverter.alen(this.zuf((FormulaNode3)node.qqd()[3], context), this.Context.aely().ytl());
		if (!(value is double))
		{
			return value;
		}
		bool flag = (double)value != 0.0;
		return ArrayFunctions.tgg(first, second, third, flag);
	}


	private object EvaluateSingleNumeric(FormulaNode3 node, EvalContext context) {
		// The single argument is converted and passed straight on; only conversion errors are
		// caught here.
		object value = ValueConverter.alen(this.zuf((FormulaNode3)node.qqd()[0], context), this.Context.aely().ytl());
		if (!(value is double))
		{
			return value;
		}
		double number = (double)value;
		return ArrayFunctions.tgh(number);
	}


	private object EvaluateUnaryNumeric(FormulaNode3 node, EvalContext context) {
		object value = ValueConverter.alen(this.zuf((FormulaNode3)node.qqd()[0], context), this.Context.aely().ytl());
		if (!(value is double))
		{
			return value;
		}
		double number = (double)value;
		return ArrayFunctions.tge(number);
	}


	/// <summary>
	/// Discounts every argument after the rate, using a period counter that starts at 1 and grows
	/// only when a value is actually used. For example, rate 0.1 with flows 110 and 121 gives 110 /
	/// 1.1 + 121 / 1.21 = 100 + 100 = 200.
	/// </summary>
	private object EvaluateNetPresentValue(FormulaNode3 node, EvalContext context) {
		double result = 0.0;
		object value = this.zuf((FormulaNode3)node.qqd()[0], context);
		value = ValueConverter.alen(value, this.Context.aely().ytl());
		if (value is ErrorValue)
		{
			return value;
		}
		double rate = (double)value;
		// This catches a rate of exactly -1, where 1 + rate would divide by zero. It also catches
		// any rate below -1.
		if (rate + 1.0 < double.Epsilon)
		{
			return ErrorValue.DivisionByZero;
		}
		int period = 1;
		for (int index = 1; index < node.qqd().Count; index++)
		{
			FormulaNode3 argument = (FormulaNode3)node.qqd()[index];
			value = this.zuf(argument, context);
			// Empty arguments are skipped without advancing the period.
			if (value == null)
			{
				continue;
			}
			if (value is ErrorValue)
			{
				return value;
			}
			double cashFlow;
			switch (Type.GetTypeCode(value.GetType()))
			{
				case TypeCode.Object:
					// An array is read as rows of cells, and each used cell takes the next period.
					// Only numeric and date cells count, so booleans and strings inside an array
					// are skipped, unlike the same values given directly.
					if (value is Array)
					{
						Array rows = (Array)value;
						for (int row = 0; row < rows.Length; row++)
						{
							Array cells = (Array)rows.GetValue(row);
							for (int column = 0; column < cells.Length; column++)
							{
								object cell = cells.GetValue(column);
								if (cell == null)
								{
									continue;
								}
								if (cell is ErrorValue)
								{
									return cell;
								}
								switch (Type.GetTypeCode(cell.GetType()))
								{
									case TypeCode.Double:
										result += (double)cell / Math.Pow(1.0 + rate, period);
										period++;
										break;
									case TypeCode.DateTime:
										result += DateConverter2.atwy((DateTime)cell, this.Context.aely().ytl()) / Math.Pow(1.0 + rate, period);
										period++;
										break;
								}
							}
						}
					}
					continue;
				case TypeCode.Boolean:
					cashFlow = (bool)value ? 1.0 : 0.0;
					break;
				case TypeCode.Double:
					cashFlow = (double)value;
					break;
				case TypeCode.DateTime:
					cashFlow = DateConverter2.atwy((DateTime)value, this.Context.aely().ytl());
					break;
				case TypeCode.String:
					// A string argument is parsed only if NameValidator.azym accepts it. Both a
					// rejection and a parse failure give ErrorValue.Value.
					if (!NameValidator.azym((string)value))
					{
						return ErrorValue.Value;
					}
					try
					{
						cashFlow = double.Parse((string)value);
					}
					catch
					{
						return ErrorValue.Value;
					}
					break;
				// Argument types not handled above are skipped without advancing the period.
				default:
					continue;
			}
			result += cashFlow / Math.Pow(1.0 + rate, period);
			period++;
		}
		return result;
	}


	private object EvaluateFiveNumericA(FormulaNode3 node, EvalContext context) {
		// Arguments that are absent, empty, or neither number nor string leave their slot at 0.0.
		// For example, a boolean argument is ignored rather than converted.
		double[] numbers = new double[5];
		for (int index = 0; index < node.qqd().Count; index++)
		{
			FormulaNode3 argument = (FormulaNode3)node.qqd()[index];
			object value = this.zuf(argument, context);
			if (value == null)
			{
				continue;
			}
			if (value is ErrorValue)
			{
				return value;
			}
			TypeCode typeCode = Type.GetTypeCode(value.GetType());
			if (typeCode == TypeCode.Double)
			{
				numbers[index] = (double)value;
			}
			else if (typeCode == TypeCode.String)
			{
				return ErrorValue.Value;
			}
		}
		return Calculator.jty(numbers[0], numbers[1], numbers[2], numbers[3], numbers[4]);
	}


	private object EvaluateFiveNumericB(FormulaNode3 node, EvalContext context) {
		// The arguments fill five slots exactly as in EvaluateFiveNumericA.
		double[] numbers = new double[5];
		for (int index = 0; index < node.qqd().Count; index++)
		{
			FormulaNode3 argument = (FormulaNode3)node.qqd()[index];
			object value = this.zuf(argument, context);
			if (value == null)
			{
				continue;
			}
			if (value is ErrorValue)
			{
				return value;
			}
			TypeCode typeCode = Type.GetTypeCode(value.GetType());
			if (typeCode == TypeCode.Double)
			{
				numbers[index] = (double)value;
			}
			else if (typeCode == TypeCode.String)
			{
				return ErrorValue.Value;
			}
		}
		// The call is rejected only when both of the first two values are zero. One zero alone
		// still reaches Calculator.jua.
		if (numbers[0] == 0.0 && numbers[1] == 0.0)
		{
			return ErrorValue.DivisionByZero;
		}
		return Calculator.jua(numbers[0], numbers[1], numbers[2], numbers[3], numbers[4]);
	}


	private object EvaluateFiveNumericC(FormulaNode3 node, EvalContext context) {
		// The five-slot collection is the same as in EvaluateFiveNumericA, with no extra check
		// before Calculator.jtt.
		double[] numbers = new double[5];
		for (int index = 0; index < node.qqd().Count; index++)
		{
			FormulaNode3 argument = (FormulaNode3)node.qqd()[index];
			object value = this.zuf(argument, context);
			if (value == null)
			{
				continue;
			}
			if (value is ErrorValue)
			{
				return value;
			}
			TypeCode typeCode = Type.GetTypeCode(value.GetType());
			if (typeCode == TypeCode.Double)
			{
				numbers[index] = (double)value;
			}
			else if (typeCode == TypeCode.String)
			{
				return ErrorValue.Value;
			}
		}
		return Calculator.jtt(numbers[0], numbers[1], numbers[2], numbers[3], numbers[4]);
	}
}

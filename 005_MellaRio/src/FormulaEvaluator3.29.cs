/*
 * Evaluates a set of spreadsheet functions for one formula node against the cell being computed.
 * Each method evaluates the node's children through EvaluateOperand in argument order and coerces
 * them to numbers, booleans or parsed criteria. It then hands them to a statistical, financial or
 * range helper, or computes the result itself. An ErrorValue met in an argument is returned as the
 * result, so the first failing argument decides the outcome; only the argument-count check in
 * EvaluateTruthiness throws.
 */
using System;
using System.Data;
using MellaRio.Core;
using MellaRio.Core.Collections;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.QueryTables;
using MellaRio.Core.Winforms;
using MellaRio.Security;
using MellaRio.Utilities;

internal partial class FormulaEvaluator3
{
	/// <summary>
	/// Children are read as consecutive (range, criterion) pairs starting at index 0, so 4 children
	/// give pairs (0,1) and (2,3), and an odd trailing child is ignored. The first range doubles as
	/// the target passed to EvaluateRange, with mode 2; EvaluatePositionalArguments differs only in
	/// taking a separate target and passing 1.
	/// </summary>
	private object EvaluateNamedArguments(RecordNode node, Cell4 cell)
	{
		int offset = 0;
		int count = node.Children.Count / 2;
		object[] ranges = new object[count];
		string[] operators = new string[count];
		object[] criteria = new object[count];
		for (int i = 0; i < count; i++)
		{
			ranges[i] = EvaluateOperand((RecordNode)node.Children[i * 2 + offset], cell);
			object criterion = EvaluateOperand((RecordNode)node.Children[i * 2 + offset + 1], cell);
			// The criterion is normalised first so that an error can be returned before the cast;
			// any non-error result must be a string, or the cast below throws.
			criterion = ValueConverter.amju(criterion);
			if (criterion is ErrorValue)
			{
				return criterion;
			}
			string item = (string)criterion;
			// ParseCriteria's result holds the comparison operator at index 0 and the operand to
			// compare against at index 1; both arrays stay index-aligned with ranges.
			object[] parsed = CellValueComparer.ParseCriteria(item);
			operators[i] = (string)parsed[0];
			criteria[i] = parsed[1];
		}
		return FormulaArrayEvaluator.EvaluateRange(node, this, ApplicationContext.afos(), cell, ranges[0], ranges, operators, criteria, 2);
	}

	/// <summary>
	/// Child 0 is the target and pairs follow from index 1, so 5 children give pairs (1,2) and
	/// (3,4); an error in the target is returned before any criterion is evaluated.
	/// </summary>
	private object EvaluatePositionalArguments(RecordNode node, Cell4 cell)
	{
		object target = EvaluateOperand((RecordNode)node.Children[0], cell);
		if (!(target is ErrorValue))
		{
			int offset = 1;
			int count = (node.Children.Count - 1) / 2;
			object[] ranges = new object[count];
			string[] operators = new string[count];
			object[] criteria = new object[count];
			for (int i = 0; i < count; i++)
			{
				ranges[i] = EvaluateOperand((RecordNode)node.Children[i * 2 + offset], cell);
				object criterion = EvaluateOperand((RecordNode)node.Children[i * 2 + offset + 1], cell);
				criterion = ValueConverter.amju(criterion);
				if (criterion is ErrorValue)
				{
					return criterion;
				}
				string item = (string)criterion;
				object[] parsed = CellValueComparer.ParseCriteria(item);
				operators[i] = (string)parsed[0];
				criteria[i] = parsed[1];
			}
			return FormulaArrayEvaluator.EvaluateRange(node, this, ApplicationContext.afos(), cell, target, ranges, operators, criteria, 1);
		}
		return target;
	}

	/// <summary>
	/// Returns the logical negation of its single argument: an empty value counts as false and so
	/// yields true. Booleans are flipped, numbers and dates yield true only when zero, for example
	/// 0 gives true and 5 gives false, and any other type gives a value error.
	/// </summary>
	private object EvaluateTruthiness(RecordNode node, Cell4 cell)
	{
		// A missing child list or any count other than one is reported by throwing, not by
		// returning an ErrorValue, with a message built from the cell's details.
		if (node.Children == null || node.Children.Count != 1)
		{
			throw new FormulaException(ErrorCode3.InvalidArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18) + cell.uay().agqk().loo() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18) + cell.FormatPosition());
		}
		object value = EvaluateOperand((RecordNode)node.Children[0], cell);
		if (value == null)
		{
			return true;
		}
		if (value is ErrorValue)
		{
			return value;
		}
		System.TypeCode typeCode = Type.GetTypeCode(value.GetType());
		if (typeCode == System.TypeCode.Boolean)
		{
			return !(bool)value;
		}
		double number;
		switch (typeCode)
		{
		case System.TypeCode.Double:
			number = (double)value;
			break;
		case System.TypeCode.DateTime:
			// Dates are converted to their serial number using a setting from the application
			// context, so only a date whose serial is zero counts as false.
			number = DateConverter.avgo((DateTime)value, ApplicationContext.afok().zqz());
			break;
		default:
			return ErrorValue.Value;
		}
		return number == 0.0;
	}

	/// <summary>
	/// Takes three numeric arguments: the first must lie in the closed range 0 to 1 and the third
	/// must not be negative, otherwise a number error is returned. A non-double result of the
	/// coercion, such as an error, is returned unchanged.
	/// </summary>
	private object EvaluateTripleNumericFunction(RecordNode node, Cell4 cell)
	{
		object value = ValueConverter.amjs(EvaluateOperand((RecordNode)node.Children[0], cell), ApplicationContext.afok().zqz());
		if (!(value is double))
		{
			return value;
		}
		double probability = (double)value;
		if (probability < 0.0 || probability > 1.0)
		{
			return ErrorValue.Number;
		}
		value = ValueConverter.amjs(EvaluateOperand((RecordNode)node.Children[1], cell), ApplicationContext.afok().zqz());
		if (!(value is double))
		{
			return value;
		}
		double mean = (double)value;
		value = ValueConverter.amjs(EvaluateOperand((RecordNode)node.Children[2], cell), ApplicationContext.afok().zqz());
		if (!(value is double))
		{
			return value;
		}
		double deviation = (double)value;
		if (deviation < 0.0)
		{
			return ErrorValue.Number;
		}
		return StatisticalFunctions2.ScaledInverseNormal(probability, mean, deviation);
	}

	/// <summary>
	/// The first argument must be at least 0 and the second greater than 0. The third is a flag
	/// that is true for any nonzero value, and the first is truncated toward zero when cast, so 2.9
	/// is passed as 2.
	/// </summary>
	private object EvaluateQuadNumericFunction(RecordNode node, Cell4 cell)
	{
		object value = ValueConverter.amjs(EvaluateOperand((RecordNode)node.Children[0], cell), ApplicationContext.afok().zqz());
		if (!(value is double))
		{
			return value;
		}
		double count = (double)value;
		if (count < 0.0)
		{
			return ErrorValue.Number;
		}
		value = ValueConverter.amjs(EvaluateOperand((RecordNode)node.Children[1], cell), ApplicationContext.afok().zqz());
		if (!(value is double))
		{
			return value;
		}
		double mean = (double)value;
		if (mean <= 0.0)
		{
			return ErrorValue.Number;
		}
		value = ValueConverter.amjs(EvaluateOperand((RecordNode)node.Children[2], cell), ApplicationContext.afok().zqz());
		if (!(value is double))
		{
			return value;
		}
		bool cumulative = (double)value != 0.0;
		return StatisticalFunctions.ExpSeriesSum((int)count, mean, cumulative);
	}

	/// <summary>
	/// Four arguments, with the third required to be non-negative and the fourth read as a flag
	/// that is true when nonzero.
	/// </summary>
	private object EvaluateFlaggedNumericFunction(RecordNode node, Cell4 cell)
	{
		object value = ValueConverter.amjs(EvaluateOperand((RecordNode)node.Children[0], cell), ApplicationContext.afok().zqz());
		if (!(value is double))
		{
			return value;
		}
		double x = (double)value;
		value = ValueConverter.amjs(EvaluateOperand((RecordNode)node.Children[1], cell), ApplicationContext.afok().zqz());
		if (!(value is double))
		{
			return value;
		}
		double mean = (double)value;
		value = ValueConverter.amjs(EvaluateOperand((RecordNode)node.Children[2], cell), ApplicationContext.afok().zqz());
		if (!(value is double))
		{
			return value;
		}
		double deviation = (double)value;
		if (deviation < 0.0)
		{
			return ErrorValue.Number;
		}
		value = ValueConverter.amjs(EvaluateOperand((RecordNode)node.Children[3], cell), ApplicationContext.afok().zqz());
		if (!(value is double))
		{
			return value;
		}
		bool cumulative = (double)value != 0.0;
		return StatisticalFunctions2.NormalDensityOrCdf(x, mean, deviation, cumulative);
	}

	private object EvaluateSingleNumericFunction(RecordNode node, Cell4 cell)
	{
		object value = ValueConverter.amjs(EvaluateOperand((RecordNode)node.Children[0], cell), ApplicationContext.afok().zqz());
		if (!(value is double))
		{
			return value;
		}
		double number = (double)value;
		return StatisticalFunctions2.StandardNormalCdf(number);
	}

	private object EvaluateSingleNumericFunctionAlt(RecordNode node, Cell4 cell)
	{
		object value = ValueConverter.amjs(EvaluateOperand((RecordNode)node.Children[0], cell), ApplicationContext.afok().zqz());
		if (!(value is double))
		{
			return value;
		}
		double number = (double)value;
		return StatisticalFunctions2.InverseNormalCdf(number);
	}

	/// <summary>
	/// Discounts each contributing value by (1 + rate) raised to its position, starting at 1. With
	/// rate 0.1 and values 100 and 200 the result is 100/1.1 + 200/1.21, about 90.91 + 165.29 =
	/// 256.20. Empty values are skipped without advancing the period.
	/// </summary>
	private object EvaluateNetPresentValue(RecordNode node, Cell4 cell)
	{
		double result = 0.0;
		object value = EvaluateOperand((RecordNode)node.Children[0], cell);
		value = ValueConverter.amjs(value, ApplicationContext.afok().zqz());
		if (value is ErrorValue)
		{
			return value;
		}
		double rate = (double)value;
		// Rejects a rate of -1 or less, where 1 + rate is zero or negative, as a division by zero.
		if (rate + 1.0 < double.Epsilon)
		{
			return ErrorValue.DivisionByZero;
		}
		int period = 1;
		for (int i = 1; i < node.Children.Count; i++)
		{
			RecordNode child = (RecordNode)node.Children[i];
			value = EvaluateOperand(child, cell);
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
			// Array arguments are walked as rows of rows; inside them only numbers and dates
			// contribute, while booleans and strings are skipped without using up a period. A
			// non-array object contributes nothing.
			case System.TypeCode.Object:
			{
				Array rows = value as Array;
				if (rows == null)
				{
					break;
				}
				for (int j = 0; j < rows.Length; j++)
				{
					Array row = (Array)rows.GetValue(j);
					for (int k = 0; k < row.Length; k++)
					{
						object item = row.GetValue(k);
						if (item == null)
						{
							continue;
						}
						if (item is ErrorValue)
						{
							return item;
						}
						switch (Type.GetTypeCode(item.GetType()))
						{
						case System.TypeCode.Double:
							cashFlow = (double)item;
							result += cashFlow / Math.Pow(1.0 + rate, (double)period);
							period++;
							break;
						case System.TypeCode.DateTime:
							cashFlow = DateConverter.avgo((DateTime)item, ApplicationContext.afok().zqz());
							result += cashFlow / Math.Pow(1.0 + rate, (double)period);
							period++;
							break;
						}
					}
				}
				break;
			}
			case System.TypeCode.Boolean:
				cashFlow = (bool)value ? 1.0 : 0.0;
				result += cashFlow / Math.Pow(1.0 + rate, (double)period);
				period++;
				break;
			case System.TypeCode.Double:
				cashFlow = (double)value;
				result += cashFlow / Math.Pow(1.0 + rate, (double)period);
				period++;
				break;
			case System.TypeCode.DateTime:
				cashFlow = DateConverter.avgo((DateTime)value, ApplicationContext.afok().zqz());
				result += cashFlow / Math.Pow(1.0 + rate, (double)period);
				period++;
				break;
			case System.TypeCode.String:
				// Text is accepted only if it passes the NameValidator check and then parses with
				// double.Parse under the current culture; either failure gives a value error.
				if (!NameValidator.bbkg((string)value))
				{
					return ErrorValue.Value;
				}
				try
				{
					cashFlow = double.Parse((string)value);
					result += cashFlow / Math.Pow(1.0 + rate, (double)period);
					period++;
				}
				catch
				{
					return ErrorValue.Value;
				}
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Collects up to five numbers by child position; an empty child, a missing trailing argument,
	/// or a value that is neither number nor string leaves its slot at 0, while any string gives a
	/// value error.
	/// </summary>
	private object EvaluateFiveNumericFunction(RecordNode node, Cell4 cell)
	{
		double[] arguments = new double[5];
		for (int i = 0; i < node.Children.Count; i++)
		{
			RecordNode child = (RecordNode)node.Children[i];
			object value = EvaluateOperand(child, cell);
			if (value == null)
			{
				continue;
			}
			if (value is ErrorValue)
			{
				return value;
			}
			System.TypeCode typeCode = Type.GetTypeCode(value.GetType());
			if (typeCode == System.TypeCode.Double)
			{
				arguments[i] = (double)value;
			}
			else if (typeCode == System.TypeCode.String)
			{
				return ErrorValue.Value;
			}
		}
		return FinancialFunctions.ComputeAnnuityPayment(arguments[0], arguments[1], arguments[2], arguments[3], arguments[4]);
	}

	private object EvaluateFiveNumericFunctionAlt(RecordNode node, Cell4 cell)
	{
		double[] arguments = new double[5];
		for (int i = 0; i < node.Children.Count; i++)
		{
			RecordNode child = (RecordNode)node.Children[i];
			object value = EvaluateOperand(child, cell);
			if (value == null)
			{
				continue;
			}
			if (value is ErrorValue)
			{
				return value;
			}
			System.TypeCode typeCode = Type.GetTypeCode(value.GetType());
			if (typeCode == System.TypeCode.Double)
			{
				arguments[i] = (double)value;
			}
			else if (typeCode == System.TypeCode.String)
			{
				return ErrorValue.Value;
			}
		}
		// The computation is attempted only when the first or the second argument is nonzero; when
		// both are zero a division-by-zero error is returned instead.
		if (arguments[0] != 0.0 || arguments[1] != 0.0)
		{
			return FinancialFunctions.ComputeSinkingFundRate(arguments[0], arguments[1], arguments[2], arguments[3], arguments[4]);
		}
		return ErrorValue.DivisionByZero;
	}

	/// <summary>
	/// Uses the same five-slot collection rules as EvaluateFiveNumericFunction, with defaults of 0
	/// for missing or empty arguments, before calling SolveLogRate.
	/// </summary>
	private object EvaluateFiveNumericFunctionThird(RecordNode node, Cell4 cell)
	{
		double[] arguments = new double[5];
		for (int i = 0; i < node.Children.Count; i++)
		{
			RecordNode child = (RecordNode)node.Children[i];
			object value = EvaluateOperand(child, cell);
			if (value == null)
			{
				continue;
			}
			if (value is ErrorValue)
			{
				return value;
			}
			System.TypeCode typeCode = Type.GetTypeCode(value.GetType());
			if (typeCode == System.TypeCode.Double)
			{
				arguments[i] = (double)value;
			}
			else if (typeCode == System.TypeCode.String)
			{
				return ErrorValue.Value;
			}
		}
		return FinancialFunctions.SolveLogRate(arguments[0], arguments[1], arguments[2], arguments[3], arguments[4]);
	}
}

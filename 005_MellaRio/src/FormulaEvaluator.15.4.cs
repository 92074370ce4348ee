/*
 * Four reducers that walk the list node.ᜃ() returns, evaluate each entry through EvaluateOperand2,
 * and fold the numeric results into a single double. EvaluateMax and EvaluateFirstMatch keep the
 * largest value, while EvaluateMin and EvaluateLastMatch keep the smallest. In every method, an
 * isFirst flag lets the first counted number seed the result, and an ErrorValue met anywhere ends
 * the loop and is returned as is. The Max/Min pair skips anything that is not a double, with
 * special rules for Boolean, DateTime and String values. The FirstMatch/LastMatch pair instead
 * passes every value through ValueConverter.ᜀ and stops on the first ErrorValue it yields.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator
{
	/// <summary>
	/// Only its ᜧ().mdd() result is read here, as the second argument to the date and value
	/// converters, so it must be set before any of these methods runs.
	/// </summary>
	internal Workbook2 Engine;

	/// <summary>
	/// Returns the largest counted value, or 0 when nothing was counted. Example: entries 3, an
	/// array {{2,"x",7}} and a qualifying TRUE give 7: 3 seeds the result, 2 loses, "x" is skipped,
	/// 7 wins, and TRUE does not lower 7.
	/// </summary>
	private object EvaluateMax(FormulaNode node, EvaluationContext context)
	{
		// A null or empty list, or one with more than 255 entries, throws a FormulaException
		// instead of returning a value.
		if (node.ᜃ() == null || node.ᜃ().Count == 0 || node.ᜃ().Count > 255)
		{
			throw new FormulaException(ErrorCode2.ᜅ, RecordTableEnumerator.b("", 5) + context.kco().ouz().ᜮ() + RecordTableEnumerator.b("", 5) + context.ᝀ());
		}
		double result = 0d;
		// result only has meaning once isFirst is false, because the initial 0 must not beat a
		// list made only of negative numbers.
		bool isFirst = true;
		for (int index = 0; index < node.ᜃ().Count; index++)
		{
			FormulaNode argument = (FormulaNode)node.ᜃ()[index];
			object value = EvaluateOperand2(argument, context);
			// Null results are skipped and do not touch isFirst.
			if (value == null)
			{
				continue;
			}
			if (value is ErrorValue)
			{
				return value;
			}
			// Each element of the outer array is cast to Array and read as a row. Only double
			// cells count, so strings, Booleans and dates inside a range are ignored.
			if (value is Array)
			{
				Array rows = (Array)value;
				for (int rowIndex = 0; rowIndex < rows.Length; rowIndex++)
				{
					Array row = (Array)rows.GetValue(rowIndex);
					if (row == null)
					{
						continue;
					}
					for (int columnIndex = 0; columnIndex < row.Length; columnIndex++)
					{
						object item = row.GetValue(columnIndex);
						if (!(item is double))
						{
							continue;
						}
						double itemNumber = (double)item;
						if (isFirst)
						{
							result = itemNumber;
							isFirst = false;
						}
						else if (itemNumber > result)
						{
							result = itemNumber;
						}
					}
				}
				continue;
			}
			TypeCode typeCode = Type.GetTypeCode(value.GetType());
			if (typeCode == TypeCode.Boolean)
			{
				// A Boolean counts only when the entry's ᜁ() array exists and its first code is
				// one of the values listed below. Otherwise it is skipped as if absent.
				if (argument.ᜁ() == null)
				{
					continue;
				}
				switch (argument.ᜁ()[0])
				{
					case 9:
					case 10:
					case 11:
					case 12:
					case 13:
					case 14:
					case 29:
					case 33:
					case 34:
						break;
					default:
						continue;
				}
				// TRUE acts as 1 and FALSE as 0. For example, a first FALSE leaves the initial 0
				// in place but still clears isFirst, so the result can then be 0.
				if ((bool)value)
				{
					if (result < 1d || isFirst)
					{
						result = 1d;
					}
				}
				else if (result < 0d)
				{
					result = 0d;
				}
				isFirst = false;
				continue;
			}
			double number;
			switch (typeCode)
			{
				case TypeCode.Double:
					number = (double)value;
					break;
				case TypeCode.DateTime:
					// Dates are turned into numbers with the engine setting and then compete like
					// any other number.
					number = (double)DateConverter.ᜀ((DateTime)value, Engine.ᜧ().mdd());
					break;
				case TypeCode.String:
					// A String returns ErrorValue.ᜈ only when the entry's first ᜁ() code is 23.
					// Any other string, or any other type, is skipped.
					if (argument.ᜁ() != null && argument.ᜁ()[0] == 23)
					{
						return ErrorValue.ᜈ;
					}
					continue;
				default:
					continue;
			}
			if (isFirst)
			{
				result = number;
				isFirst = false;
			}
			else if (number > result)
			{
				result = number;
			}
		}
		// If no entry was counted, for example because every entry was null or text, the result is
		// 0.
		if (isFirst)
		{
			return 0d;
		}
		return result;
	}

	/// <summary>
	/// Mirror of EvaluateMax that keeps the smallest value. Example: 5 then a qualifying FALSE
	/// gives 0, because 5 &gt; 0 makes the FALSE replace it.
	/// </summary>
	private object EvaluateMin(FormulaNode node, EvaluationContext context)
	{
		if (node.ᜃ() == null || node.ᜃ().Count == 0 || node.ᜃ().Count > 255)
		{
			throw new FormulaException(ErrorCode2.ᜅ, RecordTableEnumerator.b("", 7) + context.kco().ouz().ᜮ() + RecordTableEnumerator.b("", 7) + context.ᝀ());
		}
		double result = 0d;
		bool isFirst = true;
		for (int index = 0; index < node.ᜃ().Count; index++)
		{
			FormulaNode argument = (FormulaNode)node.ᜃ()[index];
			object value = EvaluateOperand2(argument, context);
			if (value == null)
			{
				continue;
			}
			if (value is ErrorValue)
			{
				return value;
			}
			if (value is Array)
			{
				Array rows = (Array)value;
				for (int rowIndex = 0; rowIndex < rows.Length; rowIndex++)
				{
					Array row = (Array)rows.GetValue(rowIndex);
					if (row == null)
					{
						continue;
					}
					for (int columnIndex = 0; columnIndex < row.Length; columnIndex++)
					{
						object item = row.GetValue(columnIndex);
						if (!(item is double))
						{
							continue;
						}
						double itemNumber = (double)item;
						if (isFirst)
						{
							result = itemNumber;
							isFirst = false;
						}
						else if (itemNumber < result)
						{
							result = itemNumber;
						}
					}
				}
				continue;
			}
			TypeCode typeCode = Type.GetTypeCode(value.GetType());
			if (typeCode == TypeCode.Boolean)
			{
				if (argument.ᜁ() == null)
				{
					continue;
				}
				switch (argument.ᜁ()[0])
				{
					case 9:
					case 10:
					case 11:
					case 12:
					case 13:
					case 14:
					case 29:
					case 33:
					case 34:
						break;
					default:
						continue;
				}
				if ((bool)value)
				{
					// A qualifying TRUE lowers any result above 1 to 1, or seeds 1 when it is the
					// first counted entry.
					if (result > 1d || isFirst)
					{
						result = 1d;
					}
				}
				else if (result > 0d)
				{
					// Because result starts at 0, a FALSE seen first also leaves 0.
					result = 0d;
				}
				isFirst = false;
				continue;
			}
			double number;
			switch (typeCode)
			{
				case TypeCode.Double:
					number = (double)value;
					break;
				case TypeCode.DateTime:
					number = (double)DateConverter.ᜀ((DateTime)value, Engine.ᜧ().mdd());
					break;
				case TypeCode.String:
					if (argument.ᜁ() != null && argument.ᜁ()[0] == 23)
					{
						return ErrorValue.ᜈ;
					}
					continue;
				default:
					continue;
			}
			if (isFirst)
			{
				result = number;
				isFirst = false;
			}
			else if (number < result)
			{
				result = number;
			}
		}
		// Returns 0 rather than a seed value when nothing was counted.
		if (isFirst)
		{
			return 0d;
		}
		return result;
	}

	/// <summary>
	/// Despite its name, this keeps the largest value. Unlike EvaluateMax, every entry and every
	/// cell is converted rather than skipped.
	/// </summary>
	private object EvaluateFirstMatch(FormulaNode node, EvaluationContext context)
	{
		if (node.ᜃ() == null || node.ᜃ().Count == 0 || node.ᜃ().Count > 255)
		{
			throw new FormulaException(ErrorCode2.ᜅ, RecordTableEnumerator.b("", 3) + context.kco().ouz().ᜮ() + RecordTableEnumerator.b("", 3) + context.ᝀ());
		}
		double result = 0d;
		bool isFirst = true;
		for (int index = 0; index < node.ᜃ().Count; index++)
		{
			object value = EvaluateOperand2((FormulaNode)node.ᜃ()[index], context);
			if (value == null)
			{
				continue;
			}
			if (value is ErrorValue)
			{
				return value;
			}
			if (value is Array)
			{
				Array rows = (Array)value;
				for (int rowIndex = 0; rowIndex < rows.Length; rowIndex++)
				{
					Array row = (Array)rows.GetValue(rowIndex);
					if (row == null)
					{
						continue;
					}
					for (int columnIndex = 0; columnIndex < row.Length; columnIndex++)
					{
						// Each cell goes through ValueConverter.ᜀ with the engine setting. An
						// ErrorValue from the conversion ends the whole evaluation.
						object item = ValueConverter.ᜀ(row.GetValue(columnIndex), Engine.ᜧ().mdd());
						if (item is ErrorValue)
						{
							return item;
						}
						// Any non-error conversion result is cast straight to double.
						double itemNumber = (double)item;
						if (isFirst)
						{
							result = itemNumber;
							isFirst = false;
						}
						else if (itemNumber > result)
						{
							result = itemNumber;
						}
					}
				}
				continue;
			}
			// Scalars get the same conversion, so text or Booleans are handled by the converter,
			// not by type checks.
			value = ValueConverter.ᜀ(value, Engine.ᜧ().mdd());
			if (value is ErrorValue)
			{
				return value;
			}
			double number = (double)value;
			if (isFirst)
			{
				result = number;
				isFirst = false;
			}
			else if (number > result)
			{
				result = number;
			}
		}
		if (isFirst)
		{
			return 0d;
		}
		return result;
	}

	/// <summary>
	/// Despite its name, this keeps the smallest value, using the same conversion rules as
	/// EvaluateFirstMatch.
	/// </summary>
	private object EvaluateLastMatch(FormulaNode node, EvaluationContext context)
	{
		if (node.ᜃ() == null || node.ᜃ().Count == 0 || node.ᜃ().Count > 255)
		{
			throw new FormulaException(ErrorCode2.ᜅ, RecordTableEnumerator.b("", 15) + context.kco().ouz().ᜮ() + RecordTableEnumerator.b("", 15) + context.ᝀ());
		}
		double result = 0d;
		bool isFirst = true;
		for (int index = 0; index < node.ᜃ().Count; index++)
		{
			object value = EvaluateOperand2((FormulaNode)node.ᜃ()[index], context);
			if (value == null)
			{
				continue;
			}
			if (value is ErrorValue)
			{
				return value;
			}
			if (value is Array)
			{
				Array rows = (Array)value;
				for (int rowIndex = 0; rowIndex < rows.Length; rowIndex++)
				{
					Array row = (Array)rows.GetValue(rowIndex);
					if (row == null)
					{
						continue;
					}
					for (int columnIndex = 0; columnIndex < row.Length; columnIndex++)
					{
						// As in EvaluateFirstMatch, a cell that converts to an ErrorValue is
						// returned at once, even after other values were counted.
						object item = ValueConverter.ᜀ(row.GetValue(columnIndex), Engine.ᜧ().mdd());
						if (item is ErrorValue)
						{
							return item;
						}
						double itemNumber = (double)item;
						if (isFirst)
						{
							result = itemNumber;
							isFirst = false;
						}
						else if (itemNumber < result)
						{
							result = itemNumber;
						}
					}
				}
				continue;
			}
			value = ValueConverter.ᜀ(value, Engine.ᜧ().mdd());
			if (value is ErrorValue)
			{
				return value;
			}
			double number = (double)value;
			if (isFirst)
			{
				result = number;
				isFirst = false;
			}
			else if (number < result)
			{
				result = number;
			}
		}
		// Only an input whose every entry was null, or made of arrays with no rows or only null
		// rows, reaches this default of 0.
		if (isFirst)
		{
			return 0d;
		}
		return result;
	}
}

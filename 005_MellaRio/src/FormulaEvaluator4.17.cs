/*
 * Implements spreadsheet MOD, rounding to a multiple, text length, and left, right and mid text
 * slicing for FormulaEvaluator4. Each method checks its child count, throwing a FormulaException
 * that carries the cell position if the count is wrong. It evaluates each child RecordNode through
 * xgw and normalises the values with ValueConverter. Problems with values come back as an
 * ErrorValue instead of an exception. The text methods share a countBytes flag that sends the work
 * to TextByteHelper instead of counting characters.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator4
{
	/// <summary>
	/// The result takes the sign of the divisor, because a nonzero C# remainder is shifted by v2
	/// when the operands' signs differ.
	/// </summary>
	private object EvaluateMod(RecordNode node, Cell4 cell)
	{
		if (node.Children == null || node.Children.Count != 2)
		{
			throw new FormulaException(ErrorCode3.WrongArgumentCount, RecordTableEnumerator.b("", 19) + cell.uay().agqk().loo() + RecordTableEnumerator.b("", 19) + cell.FormatPosition());
		}

		RecordNode op1 = (RecordNode)node.Children[0];
		object val1 = xgw(op1, cell);
		RecordNode op2 = (RecordNode)node.Children[1];
		object val2 = xgw(op2, cell);

		// The divisor is tested first, so two null arguments give Div0, not 0.
		if (val2 == null)
		{
			return ErrorValue.Div0;
		}
		if (val1 == null)
		{
			return 0d;
		}

		val1 = ValueConverter.amjs(val1, Context.afok().zqz());
		val2 = ValueConverter.amjs(val2, Context.afok().zqz());
		if (!(val1 is double))
		{
			return val1;
		}
		if (!(val2 is double))
		{
			return val2;
		}

		double v1 = (double)val1;
		double v2 = (double)val2;
		// No positive double is smaller than double.Epsilon, so this test and the next catch only
		// exact zero.
		if (Math.Abs(v2) < double.Epsilon)
		{
			return ErrorValue.Div0;
		}
		if (Math.Abs(v1) < double.Epsilon)
		{
			return 0d;
		}

		double division = v1 % v2;
		// Example: v1 = -7 and v2 = 3 give -7 % 3 = -1, which becomes -1 + 3 = 2. v1 = 7 and v2 =
		// -3 give 1 + (-3) = -2.
		if (division != 0d && Math.Sign(v1) != Math.Sign(v2))
		{
			division = division + v2;
		}
		return division;
	}

	/// <summary>
	/// Rounds number to the nearest multiple of multiple, rounding halves up in magnitude.
	/// </summary>
	private object EvaluateMultipleRound(RecordNode node, Cell4 cell)
	{
		if (node.Children == null || node.Children.Count != 2)
		{
			throw new FormulaException(ErrorCode3.WrongArgumentCount, RecordTableEnumerator.b("", 2) + cell.uay().agqk().loo() + RecordTableEnumerator.b("", 2) + cell.FormatPosition());
		}

		RecordNode op1 = (RecordNode)node.Children[0];
		object val1 = xgw(op1, cell);
		val1 = ValueConverter.amjs(val1, Context.afok().zqz());
		if (val1 is ErrorValue)
		{
			return val1;
		}

		RecordNode op2 = (RecordNode)node.Children[1];
		object val2 = ValueConverter.amjs(xgw(op2, cell), Context.afok().zqz());
		if (val2 is ErrorValue)
		{
			return val2;
		}

		double number = (double)val1;
		double multiple = (double)val2;
		if (number == 0d || multiple == 0d)
		{
			return 0d;
		}
		// Zeros have already returned, so this product is negative only when the signs differ.
		if (number * multiple < 0d)
		{
			return ErrorValue.Num;
		}

		// The signs match here, so the ratio is positive and adding 0.5 before truncation rounds.
		// For example, 7 and 3 give 2.83, which truncates to 2 and returns 6. 7.5 and 3 give 3.0,
		// which returns 9.
		int count = (int)(number / multiple + 0.5);
		return multiple * count;
	}

	/// <summary>
	/// Builds a new FormulaEvaluator from this instance and Context on every call and returns
	/// whatever it produces.
	/// </summary>
	private object EvaluateWithArguments(RecordNode node, Cell4 cell)
	{
		FormulaEvaluator evaluator = new FormulaEvaluator(this, Context);
		return evaluator.Evaluate(node, cell);
	}

	/// <summary>
	/// Gives the length of the argument's text, in bytes or characters. An array argument is mapped
	/// cell by cell into a jagged object[][] of doubles, and null cells count as 0.
	/// </summary>
	private object EvaluateArrayOperation(RecordNode node, Cell4 cell, bool countBytes)
	{
		if (node.Children == null || node.Children.Count != 1)
		{
			throw new FormulaException(ErrorCode3.WrongArgumentCount, RecordTableEnumerator.b("", 9) + cell.uay().agqk().loo() + RecordTableEnumerator.b("", 9) + cell.FormatPosition());
		}

		object value = xgw((RecordNode)node.Children[0], cell);
		if (value == null)
		{
			return 0d;
		}
		if (value is ErrorValue)
		{
			return value;
		}

		if (value is Array)
		{
			Array rows = (Array)value;
			object[][] result = new object[rows.Length][];
			for (int row = 0; row < rows.Length; row++)
			{
				Array items = (Array)rows.GetValue(row);
				// A null row stays as a null entry in result, so the output keeps the input's row
				// count.
				if (items == null)
				{
					continue;
				}

				result[row] = new object[items.Length];
				for (int column = 0; column < items.Length; column++)
				{
					object item = items.GetValue(column);
					if (item == null)
					{
						result[row][column] = 0d;
					}
					else if (countBytes)
					{
						result[row][column] = (double)TextByteHelper.GetByteCount(item.ToString());
					}
					else
					{
						result[row][column] = (double)item.ToString().Length;
					}
				}
			}
			return result;
		}

		// A DateTime is measured by the length of DateConverter.avgo's result, not by
		// DateTime.ToString.
		if (value is DateTime)
		{
			value = DateConverter.avgo((DateTime)value, Context.afok().zqz());
		}

		string text = value.ToString();
		if (countBytes)
		{
			return (double)TextByteHelper.GetByteCount(text);
		}
		return (double)text.Length;
	}

	/// <summary>
	/// With one argument this returns the first character, or "" for empty text. With two, it
	/// returns the first num characters, and a num at or past the length returns the whole text.
	/// For example, "abcdef" with 3 gives "abc".
	/// </summary>
	private object EvaluateTextSlice(RecordNode node, Cell4 cell, bool countBytes)
	{
		if (node.Children == null || (node.Children.Count != 1 && node.Children.Count != 2))
		{
			throw new FormulaException(ErrorCode3.WrongArgumentCount, RecordTableEnumerator.b("", 11) + cell.uay().agqk().loo() + RecordTableEnumerator.b("", 11) + cell.FormatPosition());
		}

		int argumentCount = node.Children.Count;
		if (argumentCount == 1)
		{
			object obj = xgw((RecordNode)node.Children[0], cell);
			obj = ValueConverter.amju(obj);
			if (obj is ErrorValue)
			{
				return obj;
			}

			string text = obj.ToString();
			if (countBytes)
			{
				return TextByteHelper.LeftOneByte(text);
			}
			if (text.Length <= 0)
			{
				return "";
			}
			return text.Substring(0, 1);
		}

		object obj1 = xgw((RecordNode)node.Children[0], cell);
		obj1 = ValueConverter.amju(obj1);
		if (obj1 is ErrorValue)
		{
			return obj1;
		}

		object obj2 = xgw((RecordNode)node.Children[1], cell);
		obj2 = ValueConverter.amjs(obj2, Context.afok().zqz());
		if (obj2 is ErrorValue)
		{
			return obj2;
		}

		string source = obj1.ToString();
		// The cast truncates toward zero, so 2.9 becomes 2 and -0.5 becomes 0, which passes the
		// negative check.
		int num = (int)ValueConverter3.ToDouble(obj2);
		if (countBytes)
		{
			// Byte mode hands num to TextByteHelper before the negative check below.
			return TextByteHelper.LeftBytes(source, num);
		}
		if (num < 0)
		{
			return ErrorValue.Value;
		}
		if (num >= source.Length)
		{
			return source;
		}
		return source.Substring(0, num);
	}

	/// <summary>
	/// Mirrors EvaluateTextSlice from the end of the text. For example, "abcdef" with 2 takes
	/// Substring(4, 2), which is "ef".
	/// </summary>
	private object EvaluateRightText(RecordNode node, Cell4 cell, bool countBytes)
	{
		if (node.Children == null || (node.Children.Count != 1 && node.Children.Count != 2))
		{
			throw new FormulaException(ErrorCode3.WrongArgumentCount, RecordTableEnumerator.b("", 18) + cell.uay().agqk().loo() + RecordTableEnumerator.b("", 18) + cell.FormatPosition());
		}

		int argumentCount = node.Children.Count;
		if (argumentCount == 1)
		{
			object obj = xgw((RecordNode)node.Children[0], cell);
			obj = ValueConverter.amju(obj);
			if (obj is ErrorValue)
			{
				return obj;
			}

			string text = obj.ToString();
			if (countBytes)
			{
				return TextByteHelper.RightOneByte(text);
			}
			if (text.Length <= 0)
			{
				return "";
			}
			return text.Substring(text.Length - 1, 1);
		}

		object obj1 = xgw((RecordNode)node.Children[0], cell);
		obj1 = ValueConverter.amju(obj1);
		if (obj1 is ErrorValue)
		{
			return obj1;
		}

		string source = (string)obj1;
		object obj2 = xgw((RecordNode)node.Children[1], cell);
		obj2 = ValueConverter.amjs(obj2, Context.afok().zqz());
		if (obj2 is ErrorValue)
		{
			return obj2;
		}

		int num = (int)ValueConverter3.ToDouble(obj2);
		if (countBytes)
		{
			return TextByteHelper.RightBytes(source, num);
		}
		if (num < 0)
		{
			return ErrorValue.Value;
		}
		if (num >= source.Length)
		{
			return source;
		}
		return source.Substring(source.Length - num, num);
	}

	/// <summary>
	/// Takes count characters starting at a 1-based position. A null start or length gives Value
	/// even when the text is null.
	/// </summary>
	private object EvaluateMidText(RecordNode node, Cell4 cell, bool countBytes)
	{
		if (node.Children == null || node.Children.Count != 3)
		{
			throw new FormulaException(ErrorCode3.WrongArgumentCount, RecordTableEnumerator.b("", 15) + cell.uay().agqk().loo() + RecordTableEnumerator.b("", 15) + cell.FormatPosition());
		}

		object value = xgw((RecordNode)node.Children[0], cell);
		object start = xgw((RecordNode)node.Children[1], cell);
		object length = xgw((RecordNode)node.Children[2], cell);
		if (start == null || length == null)
		{
			return ErrorValue.Value;
		}
		if (value == null)
		{
			return "";
		}
		if (value is ErrorValue)
		{
			return value;
		}

		// Only a single-cell array is accepted, and its lone element becomes the text source.
		if (value is Array)
		{
			Array items = (Array)value;
			if (items.Length > 1)
			{
				return ErrorValue.Value;
			}
			items = (Array)items.GetValue(0);
			if (items.Length > 1)
			{
				return ErrorValue.Value;
			}
			value = items.GetValue(0);
			if (value == null)
			{
				return "";
			}
		}

		string text;
		if (value is bool)
		{
			if ((bool)value)
			{
				text = RecordTableEnumerator.b("", 15);
			}
			else
			{
				text = RecordTableEnumerator.b("", 15);
			}
		}
		else
		{
			text = value.ToString();
		}

		int startIndex = 0;
		start = ValueConverter.amjs(start, Context.afok().zqz());
		if (!(start is double))
		{
			return start;
		}
		// Converts the 1-based position to an index, so a start of 1 maps to 0, and a start of 0
		// or less gives Value.
		startIndex = (int)ValueConverter3.ToDouble(start) - 1;
		if (startIndex < 0)
		{
			return ErrorValue.Value;
		}

		int count = 0;
		length = ValueConverter.amjs(length, Context.afok().zqz());
		if (!(length is double))
		{
			return length;
		}
		count = (int)ValueConverter3.ToDouble(length);
		if (count < 0)
		{
			return ErrorValue.Value;
		}

		if (countBytes)
		{
			// TextByteHelper gets the position back in 1-based form.
			return TextByteHelper.SubstringByBytes(text, startIndex + 1, count);
		}
		// A start past the end gives "" and not an error.
		if (startIndex >= text.Length)
		{
			return "";
		}
		// The count is clamped to the text. For example, "abcdef" with start 5 and count 10 gives
		// "ef".
		if (count + startIndex > text.Length)
		{
			return text.Substring(startIndex);
		}
		return text.Substring(startIndex, count);
	}
}

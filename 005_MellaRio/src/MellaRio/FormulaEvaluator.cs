/*
 * Evaluates the binary and one-argument spreadsheet operations in this partial evaluator: a
 * product, a difference, a time-of-day fraction, digit truncation, case change, trimming and a
 * text-to-number step. Each method evaluates its argument nodes, dispatching on node type to
 * ReadValue, EvaluateBinary, Evaluate2 or EvaluateOperand2. It then coerces the results through
 * ValueConverter with the workbook's formula utility. An ErrorValue met along the way is returned
 * in place of a result.
 */
using System;
using System.Globalization;
using MellaRio.Core.Spreadsheet.Collections;

namespace MellaRio
{
	internal partial class FormulaEvaluator
	{
		private object EvaluateArithmetic(FormulaNode A_0, EvaluationContext A_1)
		{
			FormulaNode node = (FormulaNode)A_0.GetArguments()[0];
			FormulaNode node2 = (FormulaNode)A_0.GetArguments()[1];
			FormulaNodeType nodeType = node.GetNodeType();
			object obj;
			// Both operands are evaluated before any error check, so a failing right side is still
			// computed even when the left side is already an error.
			switch (nodeType)
			{
			case FormulaNodeType.Operand:
				obj = this.ReadValue(node, A_1);
				break;
			case FormulaNodeType.Operation:
				obj = this.EvaluateBinary(node, A_1);
				break;
			case FormulaNodeType.Function:
				obj = this.Evaluate2(node, A_1);
				break;
			default:
				obj = null;
				break;
			}
			FormulaNodeType nodeType2 = node2.GetNodeType();
			object obj2;
			switch (nodeType2)
			{
			case FormulaNodeType.Operand:
				obj2 = this.ReadValue(node2, A_1);
				break;
			case FormulaNodeType.Operation:
				obj2 = this.EvaluateBinary(node2, A_1);
				break;
			case FormulaNodeType.Function:
				obj2 = this.Evaluate2(node2, A_1);
				break;
			default:
				obj2 = null;
				break;
			}
			// An empty left operand counts as 0.0. An array on the left goes straight to
			// element-wise multiplication with no scalar conversion.
			if (obj == null)
			{
				obj = 0.0;
			}
			else if (!(obj is Array))
			{
				obj = ValueConverter.ToValue(obj, this.Engine.GetWorkbook().GetFormulaUtil());
			}
			else
			{
				return ArrayArithmetic.Multiply(this.Engine, obj, obj2);
			}
			if (obj is ErrorValue)
			{
				return obj;
			}
			// An empty right operand makes the whole product 0.0 whatever the left value was, so 5
			// times an empty cell gives 0.
			if (obj2 == null)
			{
				return 0.0;
			}
			if (obj2 is Array)
			{
				return ArrayArithmetic.Multiply(this.Engine, obj, obj2);
			}
			obj2 = ValueConverter.ToValue(obj2, this.Engine.GetWorkbook().GetFormulaUtil());
			if (obj2 is ErrorValue)
			{
				return obj2;
			}
			// The casts expect ToValue to have produced boxed doubles once errors are ruled out.
			double num = (double)obj;
			double num2 = (double)obj2;
			double num3 = num * num2;
			// Products at or beyond decimal's range are returned unchanged because
			// Convert.ToDecimal would overflow on them. Smaller products pass through decimal,
			// which keeps 15 significant digits, so 0.1*3 = 0.30000000000000004 comes back as 0.3.
			if (!(Math.Abs(num3) < 7.922816251426434E+28))
			{
				return num3;
			}
			return (double)Convert.ToDecimal(num3);
		}

		private object EvaluateCondition(FormulaNode A_0, EvaluationContext A_1)
		{
			FormulaNode node = (FormulaNode)A_0.GetArguments()[0];
			FormulaNode node2 = (FormulaNode)A_0.GetArguments()[1];
			FormulaNodeType nodeType = node.GetNodeType();
			object obj;
			switch (nodeType)
			{
			case FormulaNodeType.Operand:
				obj = this.ReadValue(node, A_1);
				break;
			case FormulaNodeType.Operation:
				obj = this.EvaluateBinary(node, A_1);
				break;
			case FormulaNodeType.Function:
				obj = this.Evaluate2(node, A_1);
				break;
			default:
				obj = null;
				break;
			}
			// The left side is checked before the right is evaluated. An empty left counts as 0.0,
			// but an empty right yields NullError instead.
			if (obj == null)
			{
				obj = 0.0;
			}
			else if (obj is ErrorValue)
			{
				return obj;
			}
			FormulaNodeType nodeType2 = node2.GetNodeType();
			object obj2;
			switch (nodeType2)
			{
			case FormulaNodeType.Operand:
				obj2 = this.ReadValue(node2, A_1);
				break;
			case FormulaNodeType.Operation:
				obj2 = this.EvaluateBinary(node2, A_1);
				break;
			case FormulaNodeType.Function:
				obj2 = this.Evaluate2(node2, A_1);
				break;
			default:
				obj2 = null;
				break;
			}
			if (obj2 == null)
			{
				return ErrorValue.NullError;
			}
			if (obj2 is ErrorValue)
			{
				return obj2;
			}
			// An array on either side switches to element-wise subtraction. Otherwise
			// NumberComparer does the scalar subtraction.
			if (obj is Array || obj2 is Array)
			{
				return ArrayArithmetic.Subtract(this.Engine, obj, obj2);
			}
			return NumberComparer.Subtract(this.Engine, obj, obj2);
		}

		private object EvaluateTimeFraction(FormulaNode A_0, EvaluationContext A_1)
		{
			object[] array = new object[3];
			for (int i = 0; i < 3; i++)
			{
				FormulaNode node = (FormulaNode)A_0.GetArguments()[i];
				array[i] = this.EvaluateOperand2(node, A_1);
				array[i] = ValueConverter.ToValue(array[i], this.Engine.GetWorkbook().GetFormulaUtil());
				if (array[i] is ErrorValue)
				{
					return array[i];
				}
				// Doubles are truncated to int. For DateTime values only the part matching the
				// argument position is kept: hour for the first, minute for the second and second
				// for the third. Any other type is a value error.
				TypeCode typeCode = Type.GetTypeCode(array[i].GetType());
				if (typeCode == TypeCode.Double)
				{
					array[i] = (int)NumberConverter2.ToLong(array[i]);
				}
				else
				{
					if (typeCode == TypeCode.Decimal)
					{
						return ErrorValue.ValueError;
					}
					if (typeCode == TypeCode.DateTime)
					{
						switch (i)
						{
						case 0:
							array[0] = ((DateTime)array[0]).Hour;
							break;
						case 1:
							array[1] = ((DateTime)array[1]).Minute;
							break;
						case 2:
							array[2] = ((DateTime)array[2]).Second;
							break;
						}
					}
					else
					{
						return ErrorValue.ValueError;
					}
				}
			}
			int num = (int)array[0];
			int num2 = (int)array[1];
			int num3 = (int)array[2];
			// Overflow is carried upward and hours wrap at 24. For 1, 90, 30: minutes become 90
			// and seconds 30, then hours become 2 and minutes 30. The fraction is
			// (7200+1800+30)/86400, about 0.1045.
			num2 += num3 / 60;
			num3 %= 60;
			num += num2 / 60;
			num2 %= 60;
			num %= 24;
			double num4 = (num * 3600 + num2 * 60 + num3) / 86400.0;
			// C# remainder keeps the sign, so negative inputs can leave a negative total, which is
			// reported as NumError.
			if (num4 < 0.0)
			{
				return ErrorValue.NumError;
			}
			return num4;
		}

		private object EvaluateRound(FormulaNode A_0, EvaluationContext A_1)
		{
			int num = 0;
			FormulaNode node = (FormulaNode)A_0.GetArguments()[0];
			object obj = this.EvaluateOperand2(node, A_1);
			obj = ValueConverter.ToValue(obj, this.Engine.GetWorkbook().GetFormulaUtil());
			if (obj is ErrorValue)
			{
				return obj;
			}
			object obj2 = null;
			if (A_0.GetArguments().Count == 2)
			{
				obj2 = this.EvaluateOperand2((FormulaNode)A_0.GetArguments()[1], A_1);
				obj2 = ValueConverter.ToValue(obj2, this.Engine.GetWorkbook().GetFormulaUtil());
				if (obj2 is ErrorValue)
				{
					return obj2;
				}
			}
			double num2 = (double)obj;
			if (num2 == 0.0)
			{
				return num2;
			}
			if (obj2 != null)
			{
				num = (int)NumberConverter2.ToLong(obj2);
			}
			// With zero digits the value is truncated toward zero: 2.7 gives 2 and -2.7 gives -2.
			if (num == 0)
			{
				if (num2 > 0.0)
				{
					return Math.Floor(num2);
				}
				return Math.Ceiling(num2);
			}
			// For positive digit counts the decimal digits are read from the invariant-culture
			// text. Values with no '.' or too few fractional digits come back unchanged. For 2.789
			// with 2 digits, the dot is at index 1, giving 2 + 7/10 + 8/100 = 2.78. Text in
			// exponent form falls through to the power-based path below.
			if (num > 0)
			{
				double num3 = Math.Abs(num2);
				string text = num3.ToString(CultureInfo.InvariantCulture);
				if (text.IndexOf('E') == -1)
				{
					int num4 = text.IndexOf('.');
					if (num4 == -1 || num4 + num >= text.Length)
					{
						return num2;
					}
					double num5 = Math.Floor(num3);
					double num6 = 10.0;
					for (int i = 1; i <= num; i++)
					{
						num5 += (text[i + num4] - 48) / num6;
						num6 *= 10.0;
					}
					if (num2 > 0.0)
					{
						return num5;
					}
					return -num5;
				}
			}
			// For negative digit counts the scale is below 1: with -1 the scale is 0.1, so 1234
			// becomes floor(123.4)/0.1 = 1230. The digit count is then clamped to 0 for
			// Math.Round.
			double num7 = Math.Pow(10.0, (double)num);
			if (num < 0)
			{
				num = 0;
			}
			if (num2 > 0.0)
			{
				return Math.Round(Math.Floor(num2 * num7) / num7, num);
			}
			return Math.Round(Math.Ceiling(num2 * num7) / num7, num);
		}

		private object EvaluateCase(FormulaNode A_0, EvaluationContext A_1, bool A_2)
		{
			FormulaNode node = (FormulaNode)A_0.GetArguments()[0];
			object obj = this.EvaluateOperand2(node, A_1);
			if (obj is ErrorValue)
			{
				return obj;
			}
			if (obj == null)
			{
				return "";
			}
			// ToUpper and ToLower follow the current culture. An empty operand gives an empty
			// string.
			if (A_2)
			{
				return obj.ToString().ToUpper();
			}
			return obj.ToString().ToLower();
		}

		private object EvaluateArrayTrim(FormulaNode A_0, EvaluationContext A_1)
		{
			FormulaNode node = (FormulaNode)A_0.GetArguments()[0];
			object obj = this.EvaluateOperand2(node, A_1);
			if (obj == null)
			{
				return "";
			}
			if (obj is ErrorValue)
			{
				return obj;
			}
			// A non-array value is converted to text and trimmed by StringFunctions.Trim. A jagged
			// array is flattened, then each non-null cell is replaced in place by its string form
			// with String.Trim applied. Null rows are skipped.
			if (!(obj is object[][]))
			{
				obj = ValueConverter.ToText(obj);
				if (obj is ErrorValue)
				{
					return obj;
				}
				return StringFunctions.Trim((string)obj);
			}
			object[][] array = ArrayFlattener.Flatten((object[][])obj);
			for (int i = 0; i < array.Length; i++)
			{
				object[] array2 = array[i];
				if (array2 == null)
				{
					continue;
				}
				for (int j = 0; j < array2.Length; j++)
				{
					object obj2 = array2[j];
					if (obj2 != null)
					{
						array2[j] = obj2.ToString().Trim();
					}
				}
			}
			return array;
		}

		private object EvaluateCleanText(FormulaNode A_0, EvaluationContext A_1)
		{
			FormulaNode node = (FormulaNode)A_0.GetArguments()[0];
			object obj = this.EvaluateOperand2(node, A_1);
			// An empty operand gives 0.0, a boolean is a value error and any other non-string is
			// returned as is.
			if (obj == null)
			{
				return 0.0;
			}
			TypeCode typeCode = Type.GetTypeCode(obj.GetType());
			if (typeCode == TypeCode.Boolean)
			{
				return ErrorValue.ValueError;
			}
			if (typeCode != TypeCode.String)
			{
				return obj;
			}
			// Replace with a null new value deletes every occurrence of the decoded text. An empty
			// remainder, or text that ParseNumber still returns as a string, is a value error.
			string text = obj.ToString().Replace(RecordTableEnumerator.DecodeText("", 10), null);
			if (text == null || text == "")
			{
				return ErrorValue.ValueError;
			}
			obj = NameValidator.ParseNumber(text, true);
			if (obj is string)
			{
				return ErrorValue.ValueError;
			}
			return obj;
		}
	}
}

/*
 * Computes aggregate results over formula operands: sample and population standard deviation from
 * running sums, a plain sum with per-operand conversion rules, and criteria-driven evaluation that
 * splits criteria text into an operator and an operand before calling FunctionEvaluator.ᜀ. The
 * standard deviation and summing methods evaluate each element of node.ᜃ() through
 * EvaluateOperand2 and stop at the first ErrorValue. The criteria method evaluates the first two
 * elements and an optional third. LayoutEntry results in the summing method are read through
 * EvaluateReference, which forwards to ReadRangeValue.
 */
using System;
using System.Text.RegularExpressions;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator
{
    /// <summary>
    /// Single pass: num holds the sum and num2 the sum of squares of doubles found directly or
    /// inside two-level arrays, and anything else is skipped. The result is sqrt((n·Σx² −
    /// (Σx)²)/(n(n−1))); for 1, 2, 3 that is (3·14 − 36)/6 = 1, so 1.0.
    /// </summary>
    private object SampleStandardDeviation(FormulaNode node, EvaluationContext context)
	{
		double num2 = 0.0;
		double num = 0.0;
		int i = 0;
		for (int j = 0; j < node.ᜃ().Count; j++)
		{
			object obj = EvaluateOperand2((FormulaNode)node.ᜃ()[j], context);
			if (obj is ErrorValue)
			{
				return obj;
			}
			if (obj is double)
			{
				double num4 = (double)obj;
				num += num4;
				num2 += num4 * num4;
				i++;
				continue;
			}
			Array array = obj as Array;
			if (array == null)
			{
				continue;
			}
			// Only arrays whose elements are themselves arrays contribute here; a one-level array
			// of doubles adds nothing.
			foreach (object row in array)
			{
				Array rowArray = row as Array;
				if (rowArray == null)
				{
					continue;
				}
				foreach (object item in rowArray)
				{
					if (item is double)
					{
						double num5 = (double)item;
						num += num5;
						num2 += num5 * num5;
						i++;
					}
				}
			}
		}
		// With fewer than two numbers the n−1 factor makes the denominator zero, so ErrorValue.ᜀ
		// is returned instead.
		if (i < 2)
		{
			return ErrorValue.ᜀ;
		}
		return Math.Sqrt(((double)i * num2 - num * num) / ((double)i * (double)(i - 1)));
	}

    /// <summary>
    /// Same accumulation as SampleStandardDeviation, but it divides by n², giving sqrt(Σx²/n −
    /// mean²); for 1, 2, 3 that is sqrt(6/9), about 0.816.
    /// </summary>
    private object PopulationStandardDeviation(FormulaNode node, EvaluationContext context)
	{
		double num2 = 0.0;
		double num3 = 0.0;
		int i = 0;
		for (int j = 0; j < node.ᜃ().Count; j++)
		{
			object obj = EvaluateOperand2((FormulaNode)node.ᜃ()[j], context);
			if (obj is ErrorValue)
			{
				return obj;
			}
			if (obj is double)
			{
				double num5 = (double)obj;
				num3 += num5;
				num2 += num5 * num5;
				i++;
				continue;
			}
			Array array = obj as Array;
			if (array == null)
			{
				continue;
			}
			foreach (object row in array)
			{
				Array rowArray = row as Array;
				if (rowArray == null)
				{
					continue;
				}
				foreach (object item in rowArray)
				{
					if (item is double)
					{
						double num6 = (double)item;
						num3 += num6;
						num2 += num6 * num6;
						i++;
					}
				}
			}
		}
		// Zero numbers would divide by zero, while a single number yields 0.
		if (i < 1)
		{
			return ErrorValue.ᜀ;
		}
		return Math.Sqrt(((double)i * num2 - num3 * num3) / ((double)i * (double)i));
	}

    /// <summary>
    /// Passes node, entry.ᜁ mapped through Engine.ola().ᜊ, and the four fields of entry.ᜃ on to
    /// ReadRangeValue.
    /// </summary>
    private object EvaluateReference(FormulaNode node, LayoutEntry entry, EvaluationContext context)
	{
		return ReadRangeValue(node, Engine.ola().ᜊ(entry.ᜁ), context, entry.ᜃ.nwh, entry.ᜃ.ᜁ, entry.ᜃ.ᜂ, entry.ᜃ.ᜃ);
	}

    /// <summary>
    /// Sums every operand as a double. Null results and null cells are skipped, and any ErrorValue
    /// ends the sum, whether it comes directly or from ValueConverter.ᜁ. Jagged object[][] results
    /// are summed cell by cell with the same conversion flag.
    /// </summary>
    private object ResolveOperandValue(FormulaNode node, EvaluationContext context)
	{
		double a = 0.0;
		for (int i = 0; i < node.ᜃ().Count; i++)
		{
			FormulaNode operand = (FormulaNode)node.ᜃ()[i];
			object obj = EvaluateOperand2(operand, context);
			if (obj == null)
			{
				continue;
			}
			if (obj is ErrorValue)
			{
				return obj;
			}
			// flag is handed to ValueConverter.ᜁ; it stays true for LayoutEntry results and for
			// operands whose ᜁ() is null.
			bool flag = true;
			if (obj is LayoutEntry)
			{
				obj = EvaluateReference(node, (LayoutEntry)obj, context);
			}
			else if (operand.ᜁ() != null)
			{
				spr᫁ spr = operand.ᜄ();
				byte b = operand.ᜁ()[0];
				// When ᜄ() is not spr᫁.ᜂ, the five listed leading bytes clear the flag; when it
				// is, every byte except 16 and 17 clears it.
				if (spr != spr᫁.ᜂ)
				{
					if (b == 11 || b == 23 || b == 29 || b == 33 || b == 34)
					{
						flag = false;
					}
				}
				else if (b != 16 && b != 17)
				{
					flag = false;
				}
			}
			object[][] array = obj as object[][];
			if (array == null)
			{
				obj = ValueConverter.ᜁ(Engine, obj, flag);
				if (obj is ErrorValue)
				{
					return obj;
				}
				a += (double)obj;
				continue;
			}
			for (int j = 0; j < array.Length; j++)
			{
				object[] array2 = array[j];
				if (array2 == null)
				{
					continue;
				}
				for (int k = 0; k < array2.Length; k++)
				{
					object obj2 = array2[k];
					if (obj2 == null)
					{
						continue;
					}
					if (obj2 is ErrorValue)
					{
						return obj2;
					}
					object obj3 = ValueConverter.ᜁ(Engine, obj2, flag);
					if (obj3 is ErrorValue)
					{
						return obj3;
					}
					a += (double)obj3;
				}
			}
		}
		return a;
	}

    /// <summary>
    /// Picks mode 0, 1 or 2 from node.ᜀ(). The first element is evaluated as the range and the
    /// second as the criteria. An optional third element serves as the value source, which
    /// otherwise defaults to the first.
    /// </summary>
    private object EvaluateFunctionArguments(FormulaNode node, EvaluationContext context)
	{
		int num = 7;
		int mode = 0;
		string text = node.ᜀ();
		if (text != null)
		{
			if (text == RecordTableEnumerator.b("", num))
			{
				mode = 0;
			}
			else if (text == RecordTableEnumerator.b("", num))
			{
				mode = 1;
			}
			else if (text == RecordTableEnumerator.b("", num))
			{
				mode = 2;
			}
		}
		object obj = EvaluateOperand2((FormulaNode)node.ᜃ()[0], context);
		if (obj is ErrorValue)
		{
			return obj;
		}
		bool flag = context != null && context.kdi();
		object[] array3 = new object[1] { obj };
		string[] array = new string[1];
		object[] array2 = new object[1];
		object obj3 = EvaluateOperand2((FormulaNode)node.ᜃ()[1], context);
		object obj4 = obj;
		if (node.ᜃ().Count == 3)
		{
			obj4 = EvaluateOperand2((FormulaNode)node.ᜃ()[2], context);
			if (obj4 is ErrorValue)
			{
				return obj4;
			}
		}
		// A null criteria short-circuits to 0.0, but only after the optional third operand has
		// been evaluated, so its error still takes precedence.
		if (obj3 == null)
		{
			return 0.0;
		}
		if (obj3 is ErrorValue)
		{
			obj3 = ErrorConverter.ᜀ((ErrorValue)obj3);
		}
		else if (flag && obj3 is Array)
		{
			Array items = (Array)obj3;
			string[][] itemOperators = new string[items.Length][];
			object[][] itemOperands = new object[items.Length][];
			for (int s = 0; s < items.Length; s++)
			{
				object item = items.GetValue(s);
				if (item == null)
				{
					continue;
				}
				Array inner = item as Array;
				if (inner != null)
				{
					itemOperators[s] = new string[inner.Length];
					itemOperands[s] = new object[inner.Length];
					for (int y = 0; y < inner.Length; y++)
					{
						object element = ValueConverter.ᜀ(inner.GetValue(y));
						if (element is ErrorValue)
						{
							return element;
						}
						object[] parts = CriteriaComparer.SplitOperatorCriteria((string)element);
						itemOperators[s][y] = (string)parts[0];
						itemOperands[s][y] = parts[1];
					}
				}
				else
				{
					itemOperators[s] = new string[1];
					itemOperands[s] = new object[1];
					object itemText = ValueConverter.ᜀ(item);
					if (itemText is ErrorValue)
					{
						return itemText;
					}
					object[] parts = CriteriaComparer.SplitOperatorCriteria((string)itemText);
					itemOperators[s][0] = (string)parts[0];
					itemOperands[s][0] = parts[1];
				}
			}
			return FunctionEvaluator.ᜀ(this, Engine.ola(), context, obj4, array3, itemOperators, itemOperands, mode);
		}
		else if (mode == 0 && obj3 is Array)
		{
			string pattern = RecordTableEnumerator.b("\0\0먌맨⤹剻暽县뵁쉃尅", num);
			Match match = Regex.Match(context.kdc(), pattern);
			string text2 = match.Groups[1].Value;
			string text3 = text2.Replace(RecordTableEnumerator.b("\0\0", num), "");
			char[] separator = new char[1] { ':' };
			string[] array4 = text3.Split(separator);
			if (array4.Length == 2)
			{
				string pattern2 = RecordTableEnumerator.b("\0\0먌맨⤹", num);
				string pattern3 = RecordTableEnumerator.b("\0\0먌맨⤼剻", num);
				string value = Regex.Match(array4[0], pattern2).Value;
				string value2 = Regex.Match(array4[1], pattern2).Value;
				string value3 = Regex.Match(array4[0], pattern3).Value;
				string value4 = Regex.Match(array4[1], pattern3).Value;
				string text4 = "";
				// If both ends share the pattern2 match, that match is joined with the pattern3
				// match from context.ᝀ(). If they share the pattern3 match, the pattern2 match
				// from context.ᝀ() is prefixed instead, and this second case wins when both hold.
				if (value == value2)
				{
					text4 = value + Regex.Match(context.ᝀ(), pattern3).Value;
				}
				if (value3 == value4)
				{
					text4 = Regex.Match(context.ᝀ(), pattern2).Value + value3;
				}
				// The text reached through context.ᜤ().gvx().ᜁ(text4).kdl() becomes the single
				// criteria pair.
				object[] array5 = CriteriaComparer.SplitOperatorCriteria(context.ᜤ().gvx().ᜁ(text4).kdl().ToString());
				array[0] = (string)array5[0];
				array2[0] = array5[1];
			}
		}
		else
		{
			// Any other criteria is converted by ValueConverter.ᜀ and, unless that yields an
			// error, split into one operator/operand pair.
			object obj2 = ValueConverter.ᜀ(obj3);
			if (obj2 is ErrorValue)
			{
				return obj2;
			}
			object[] array6 = CriteriaComparer.SplitOperatorCriteria((string)obj2);
			array[0] = (string)array6[0];
			array2[0] = array6[1];
		}
		// The name is read again to select the final call, which passes 0, 1 or 2 along with
		// false; a null or unmatched name returns null.
		string name = node.ᜀ();
		if (name == null)
		{
			return null;
		}
		if (name == RecordTableEnumerator.b("", num))
		{
			return FunctionEvaluator.ᜀ(this, Engine.ola(), context, obj4, array3, array, array2, 0, false);
		}
		if (name == RecordTableEnumerator.b("\0\0백崨쐪䴬Ⰶ숸ힺ", num))
		{
			return FunctionEvaluator.ᜀ(this, Engine.ola(), context, obj4, array3, array, array2, 1, false);
		}
		if (name == RecordTableEnumerator.b("", num))
		{
			return FunctionEvaluator.ᜀ(this, Engine.ola(), context, obj4, array3, array, array2, 2, false);
		}
		return null;
	}
}

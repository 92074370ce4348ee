/*
 * Evaluates three kinds of formula nodes: calls to a fixed set of array functions, a five-argument
 * numeric function, and a binary operation on cell, range or name operands. Each method evaluates
 * child nodes through zuf, EvaluateNumber, ReadCellValue, zug or zvk, converts them with
 * ValueConverter, and returns the first ErrorValue it meets as the result. EvaluateCall fills a
 * shared static name-to-index table on first use and switches on that index. EvaluateCall and the
 * single-operand path of EvaluateLookup return null for an unknown name or operand kind.
 */
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator
{
	/// <summary>
	/// Evaluates the first count arguments, converting each with alep, and stops at the first
	/// ErrorValue before the function name is looked up. The cases below cast these values to
	/// double[], so a cast throws if alep yields anything else, and count must not exceed the
	/// number of child nodes.
	/// </summary>
	private object EvaluateCall(FormulaNode3 node, EvalContext evalContext, int count)
	{
		object[] array = new object[count];
		for (int i = 0; i < count; i++)
		{
			FormulaNode3 argument = (FormulaNode3)node.qqd()[i];
			object obj = this.zuf(argument, evalContext);
			obj = ValueConverter.alep(obj, evalContext, this.Context.aely().ytl(), true);
			if (obj is ErrorValue)
			{
				return obj;
			}
			array[i] = obj;
		}
		string key = node.qqa();
		if (key == null)
		{
			return null;
		}
		// The table is built once and kept in a static field; it maps each function name to the
		// case index used by the switch below, so the values 0 to 10 here must stay in step with
		// those cases.
		if (FunctionTable.baxe == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(11);
			dictionary.Add(RecordTableEnumerator.b("¥éhK÷þ~F\u001cVP\u009b&HzN:", 62667 - 62513 ^ 27656 - 27734), 0);
			dictionary.Add(RecordTableEnumerator.b("J\b\u0014YþING]\u001dþú", 950753560 - 950753461 ^ 145791388 - 145791354), 1);
			dictionary.Add(RecordTableEnumerator.b("\u001aÐÐZbê4cø\u0001ªK¶Æü", 20835954 - 20835927 ^ 262184993 - 262185011), 2);
			dictionary.Add(RecordTableEnumerator.b("k\u001e{~ÁºAnqóN]%\u007f2«.ç", 1010228251 - 1010228207 ^ 4226164747 - 4226164729), 3);
			dictionary.Add(RecordTableEnumerator.b("±\u001cÊôïE*\u0017¹}\reÚi%zîù", 678466214 - 678466160 ^ 3816247355 - 3816247295), 4);
			dictionary.Add(RecordTableEnumerator.b("\u0016û:²\rTø.`>", 236081587 - 236081507 ^ 152016774 - 152016869), 5);
			dictionary.Add(RecordTableEnumerator.b("$>0S_öËÌv$`r", 1401688816 - 1401688732 ^ 14052627 - 14052560), 6);
			dictionary.Add(RecordTableEnumerator.b("Ó$ÍÜU\u001f¢\u0019¨\u000bö6V@", 30792250 - 30792315 ^ 1932890818 - 1932890934), 7);
			dictionary.Add(RecordTableEnumerator.b("\u001cp0\"Ò7¢ývaxÚÁ¥f", unchecked((int)3610779176 - (int)3610779267) ^ 318710649 - 318710692), 8);
			dictionary.Add(RecordTableEnumerator.b("¤øS&°\u0016o@%\u001aJ\\", 4240255550 - 4240255493 ^ 276811869 - 276811907), 9);
			dictionary.Add(RecordTableEnumerator.b("è_åú+´-mZåøGbÈy", 613305371 - 613305459 ^ 590859497 - 590859436), 10);
			FunctionTable.baxe = dictionary;
		}
		int num;
		// A name missing from the table returns null rather than an error value.
		if (!FunctionTable.baxe.TryGetValue(key, out num))
		{
			return null;
		}
		switch (num)
		{
		case 0:
			return ArrayConverter2.antc((double[])array[0], (double[])array[1]);
		case 1:
			return ArrayConverter2.ante((double[])array[0], (double[])array[1]);
		// Arguments 1 and 2 are evaluated again as plain numbers through EvaluateNumber, so only
		// argument 0 is taken from the converted array list.
		case 2:
		{
			object obj2 = this.EvaluateNumber((FormulaNode3)node.qqd()[1], evalContext);
			if (obj2 is ErrorValue)
			{
				return obj2;
			}
			object obj3 = this.EvaluateNumber((FormulaNode3)node.qqd()[2], evalContext);
			if (obj3 is ErrorValue)
			{
				return obj3;
			}
			return Calculator.jtx((double[])array[0], (double)obj2, (double)obj3);
		}
		case 3:
		{
			object obj4 = this.EvaluateNumber((FormulaNode3)node.qqd()[1], evalContext);
			if (obj4 is ErrorValue)
			{
				return obj4;
			}
			// The third argument is optional: with only two child nodes, the two-parameter
			// overload of ante is used.
			if (node.qqd().Count < 3)
			{
				return ArrayConverter2.ante((double[])array[0], (double)obj4);
			}
			object obj5 = this.EvaluateNumber((FormulaNode3)node.qqd()[2], evalContext);
			if (obj5 is ErrorValue)
			{
				return obj5;
			}
			return ArrayConverter2.ante((double[])array[0], (double)obj4, (double)obj5);
		}
		case 4:
			return ArrayConverter2.antd((double[])array[0], (double[])array[1]);
		case 5:
			return ArrayConverter2.antf((double[])array[0], (double[])array[1]);
		case 6:
			// Cases 6 to 8 need arrays of equal length; for example, lengths 3 and 4 give
			// NotAvailable without calling MathFunctions.
			if (((double[])array[0]).Length == ((double[])array[1]).Length)
			{
				return MathFunctions.asvg((double[])array[0], (double[])array[1]);
			}
			return ErrorValue.NotAvailable;
		case 7:
			if (((double[])array[0]).Length == ((double[])array[1]).Length)
			{
				return MathFunctions.asvh((double[])array[0], (double[])array[1]);
			}
			return ErrorValue.NotAvailable;
		case 8:
			if (((double[])array[0]).Length == ((double[])array[1]).Length)
			{
				return MathFunctions.asvf((double[])array[0], (double[])array[1]);
			}
			return ErrorValue.NotAvailable;
		case 9:
		{
			object obj6 = this.EvaluateNumber((FormulaNode3)node.qqd()[1], evalContext);
			if (obj6 is ErrorValue)
			{
				return obj6;
			}
			return ArrayConverter2.antf((double[])array[0], (double)obj6);
		}
		case 10:
		{
			object obj7 = this.EvaluateNumber((FormulaNode3)node.qqd()[1], evalContext);
			if (obj7 is ErrorValue)
			{
				return obj7;
			}
			// As in case 3, a missing third argument selects the two-parameter overload.
			if (node.qqd().Count < 3)
			{
				return ArrayConverter2.antc((double[])array[0], (double)obj7);
			}
			object obj8 = this.EvaluateNumber((FormulaNode3)node.qqd()[2], evalContext);
			if (obj8 is ErrorValue)
			{
				return obj8;
			}
			return ArrayConverter2.antc((double[])array[0], (double)obj7, (double)obj8);
		}
		default:
			return null;
		}
	}

	/// <summary>
	/// Reads four required arguments and an optional fifth, and passes all five to Calculator.jtx
	/// as doubles. A null first, second or fourth argument becomes 0, while a null third argument
	/// gives Num. The fifth defaults to 2 when absent, but becomes 0 when it is present and null
	/// after conversion.
	/// </summary>
	private object EvaluateAggregate(FormulaNode3 node, EvalContext evalContext)
	{
		FormulaNode3 first = (FormulaNode3)node.qqd()[0];
		FormulaNode3 second = (FormulaNode3)node.qqd()[1];
		FormulaNode3 third = (FormulaNode3)node.qqd()[2];
		FormulaNode3 fourth = (FormulaNode3)node.qqd()[3];
		object obj = this.zuf(first, evalContext);
		object obj2 = this.zuf(second, evalContext);
		object obj3 = this.zuf(third, evalContext);
		object obj4 = this.zuf(fourth, evalContext);
		// The null checks run before alen, so a null third argument yields Num rather than
		// whatever alen would make of null.
		if (obj == null)
		{
			obj = 0d;
		}
		if (obj2 == null)
		{
			obj2 = 0d;
		}
		if (obj3 == null)
		{
			return ErrorValue.Num;
		}
		if (obj4 == null)
		{
			obj4 = 0d;
		}
		obj = ValueConverter.alen(obj, this.Context.aely().ytl());
		if (obj is ErrorValue)
		{
			return obj;
		}
		obj2 = ValueConverter.alen(obj2, this.Context.aely().ytl());
		if (obj2 is ErrorValue)
		{
			return obj2;
		}
		obj3 = ValueConverter.alen(obj3, this.Context.aely().ytl());
		if (obj3 is ErrorValue)
		{
			return obj3;
		}
		obj4 = ValueConverter.alen(obj4, this.Context.aely().ytl());
		if (obj4 is ErrorValue)
		{
			return obj4;
		}
		double value1 = (double)obj;
		double value2 = (double)obj2;
		double value3 = (double)obj3;
		// This check runs after conversion, so any third value that alen turns into 0 also yields
		// Num.
		if (value3 == 0d)
		{
			return ErrorValue.Num;
		}
		double value4 = (double)obj4;
		double value5 = 2d;
		if (node.qqd().Count > 4)
		{
			FormulaNode3 fifth = (FormulaNode3)node.qqd()[4];
			object obj5 = this.zuf(fifth, evalContext);
			// Unlike the first four arguments, the fifth is converted before its null test.
			obj5 = ValueConverter.alen(obj5, this.Context.aely().ytl());
			if (obj5 == null)
			{
				value5 = 0d;
			}
			else
			{
				if (obj5 is ErrorValue)
				{
					return obj5;
				}
				value5 = (double)obj5;
			}
		}
		return Calculator.jtx(value1, value2, value3, value4, value5);
	}

	/// <summary>
	/// When the first qqb entry is not 3, only the first child is resolved and returned: a cell
	/// value goes through alen, a range through zug, and a name through zvk. Otherwise both
	/// children are resolved the same way, with cell values left unconverted, and are combined
	/// through ComparisonOperators.tfp.
	/// </summary>
	private object EvaluateLookup(FormulaNode3 node, EvalContext evalContext)
	{
		if (node.qqb()[0] != 3)
		{
			FormulaNode3 operand = (FormulaNode3)node.qqd()[0];
			switch (operand.qqe())
			{
			case NodeKind.Cell:
			{
				object value = this.ReadCellValue(operand, evalContext);
				return ValueConverter.alen(value, this.Context.aely().ytl());
			}
			case NodeKind.Range:
				return this.zug(operand, evalContext);
			case NodeKind.Name:
				return this.zvk(operand, evalContext);
			default:
				return null;
			}
		}
		FormulaNode3 left = (FormulaNode3)node.qqd()[0];
		FormulaNode3 right = (FormulaNode3)node.qqd()[1];
		object obj;
		switch (left.qqe())
		{
		case NodeKind.Cell:
			obj = this.ReadCellValue(left, evalContext);
			break;
		case NodeKind.Range:
			obj = this.zug(left, evalContext);
			break;
		case NodeKind.Name:
			obj = this.zvk(left, evalContext);
			break;
		default:
			obj = null;
			break;
		}
		object result;
		switch (right.qqe())
		{
		case NodeKind.Cell:
			result = this.ReadCellValue(right, evalContext);
			break;
		case NodeKind.Range:
			result = this.zug(right, evalContext);
			break;
		case NodeKind.Name:
			result = this.zvk(right, evalContext);
			break;
		default:
			result = null;
			break;
		}
		// When the context's lfm flag is set, string operands become 0 before the comparison; for
		// example, "abc" against 5 is compared as 0 against 5.
		if (evalContext != null && evalContext.tov().afnx().lfm())
		{
			if (obj != null && obj is string)
			{
				obj = 0d;
			}
			if (result != null && result is string)
			{
				result = 0d;
			}
		}
		// Operands of an unknown kind reach this call as null.
		return ComparisonOperators.tfp(this.Context, obj, result, true);
	}
}

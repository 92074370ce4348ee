/*
 * Evaluates a group of built-in worksheet functions over a formula tree. Each method takes a
 * function node and a row context, evaluates child nodes from rat() through aaqy, and returns a
 * double, bool, array, count or ErrorValue. Numeric arguments are coerced through
 * ValueConverter.amix with the setting from Context.afnp().zqe(), and any non-double result is
 * returned unchanged, so an argument's error ends the function early. Several methods only
 * classify a value, or an operand's token bytes from rav(), instead of computing.
 * EvaluateNamedFunction dispatches on the node's name through a dictionary that is built once and
 * kept in LookupTables2.bciq.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal partial class FormulaEvaluator2
{
	private object EvaluateUnaryOperand(FormulaNode pxg1RefEval, CellValue8 rowInd)
	{
		// Only the first child is read and any further children are ignored.
		FormulaNode pxg1RefEval2 = (FormulaNode)pxg1RefEval.rat()[0];
		object obj = aaqy(pxg1RefEval2, rowInd);
		// Whatever amiw returns is passed back as is, with no type check here.
		return ValueConverter.amiw(obj, Context.afnp().zqe());
	}

	private object EvaluateSixArguments(FormulaNode pxg1RefEval, CellValue8 rowInd)
	{
		// The count decides which optional arguments exist: children 0 to 3 are required, since
		// indexing a shorter list throws, while 4 and 5 default to 0.0 when absent.
		int length = pxg1RefEval.rat().Count;
		object value = ValueConverter.amix(aaqy((FormulaNode)pxg1RefEval.rat()[0], rowInd), Context.afnp().zqe());
		if (!(value is double))
		{
			return value;
		}
		double interest = (double)value;
		value = ValueConverter.amix(aaqy((FormulaNode)pxg1RefEval.rat()[1], rowInd), Context.afnp().zqe());
		if (!(value is double))
		{
			return value;
		}
		double num = (double)value;
		value = ValueConverter.amix(aaqy((FormulaNode)pxg1RefEval.rat()[2], rowInd), Context.afnp().zqe());
		if (!(value is double))
		{
			return value;
		}
		double investment = (double)value;
		// The second value must be at least 1 and no greater than the third, so 2 with 5 passes
		// while 0 or 6 with 5 gives #NUM; these checks run before the fourth argument is
		// evaluated, so its error is not reported when they fail.
		if (num < 1.0)
		{
			return ErrorValue.Num;
		}
		if (num > investment)
		{
			return ErrorValue.Num;
		}
		value = ValueConverter.amix(aaqy((FormulaNode)pxg1RefEval.rat()[3], rowInd), Context.afnp().zqe());
		if (!(value is double))
		{
			return value;
		}
		double financeRate = (double)value;
		double y = 0.0;
		double z = 0.0;
		if (length > 4)
		{
			value = ValueConverter.amix(aaqy((FormulaNode)pxg1RefEval.rat()[4], rowInd), Context.afnp().zqe());
			if (!(value is double))
			{
				return value;
			}
			y = (double)value;
			if (length > 5)
			{
				value = ValueConverter.amix(aaqy((FormulaNode)pxg1RefEval.rat()[5], rowInd), Context.afnp().zqe());
				if (!(value is double))
				{
					return value;
				}
				z = (double)value;
			}
		}
		// Only the sixth value is sign-checked; the fifth may be negative.
		if (z < 0.0)
		{
			return ErrorValue.Num;
		}
		return StatisticsFunctions.kcq(interest, num, investment, financeRate, y, z);
	}

	private object EvaluateArrayStatistic(FormulaNode pxgFuncEval, CellValue8 rowInd)
	{
		FormulaNode pxg1RefEval = (FormulaNode)pxgFuncEval.rat()[0];
		// A scalar first argument never yields a result: it ends in an error chosen by the types
		// of the first and, if present, the second argument.
		object value = aaqy(pxg1RefEval, rowInd);
		if (!(value is Array))
		{
			if (value is ErrorValue)
			{
				return value;
			}
			if (!(value is double))
			{
				return ErrorValue.Val;
			}
			if (pxgFuncEval.rat().Count <= 1)
			{
				return ErrorValue.Num;
			}
			pxg1RefEval = (FormulaNode)pxgFuncEval.rat()[1];
			value = aaqy(pxg1RefEval, rowInd);
			if (value is double)
			{
				// A numeric second argument gives #VALUE only when it is about -1 or less,
				// otherwise #NUM; for example -2 gives -1 <= epsilon and so #VALUE, while 0.5
				// gives 1.5 and so #NUM.
				if ((double)value + 1.0 <= double.Epsilon)
				{
					return ErrorValue.Val;
				}
				return ErrorValue.Num;
			}
			if (value is ErrorValue)
			{
				return value;
			}
			return ErrorValue.Val;
		}
		// The array is read as rows of arrays, and the first element of the first row becomes the
		// leading value, which must be numeric after coercion.
		Array values = (Array)value;
		object value2 = values.GetValue(0);
		double resultValue = 0.0;
		if (!(value2 is Array))
		{
			return ErrorValue.Num;
		}
		object value3 = ValueConverter.amix(((Array)value2).GetValue(0), Context.afnp().zqe());
		if (!(value3 is double))
		{
			return value3;
		}
		resultValue = (double)value3;
		ArrayList arrayList = new ArrayList();
		// A single row is read across its columns from index 1, skipping nulls and returning the
		// first non-numeric coerced value; several rows are read down the first column from row 1.
		if (values.Length <= 1)
		{
			Array values2 = (Array)values.GetValue(0);
			for (int i = 1; i < values2.Length; i++)
			{
				value2 = values2.GetValue(i);
				if (value2 == null)
				{
					continue;
				}
				value2 = ValueConverter.amix(value2, Context.afnp().zqe());
				if (!(value2 is double))
				{
					return value2;
				}
				arrayList.Add(value2);
			}
		}
		else
		{
			for (int i = 1; i < values.Length; i++)
			{
				value2 = values.GetValue(i);
				if (!(value2 is Array))
				{
					continue;
				}
				object value4 = ((Array)value2).GetValue(0);
				if (value4 == null)
				{
					continue;
				}
				if (value4 is ErrorValue)
				{
					return value4;
				}
				// In the multi-row case only doubles and DateTime values are kept, with dates
				// converted through DateConverter.avft; other types are skipped rather than
				// returned.
				switch (Type.GetTypeCode(value4.GetType()))
				{
				case TypeCode.Double:
					arrayList.Add(value4);
					break;
				case TypeCode.DateTime:
					arrayList.Add(DateConverter.avft((DateTime)value4, Context.afnp().zqe()));
					break;
				}
			}
		}
		// At least one value after the leading one is needed, so a 1x1 array gives #NUM.
		if (arrayList.Count < 1)
		{
			return ErrorValue.Num;
		}
		double[] values3 = (double[])arrayList.ToArray(typeof(double));
		// The default guess of 0.1 is replaced only by a numeric second argument; an error or text
		// there is ignored at this point.
		double guess = 0.1;
		if (pxgFuncEval.rat().Count > 1)
		{
			pxg1RefEval = (FormulaNode)pxgFuncEval.rat()[1];
			value = aaqy(pxg1RefEval, rowInd);
			if (value is double)
			{
				guess = (double)value;
			}
		}
		CashFlowValuation valuation = new CashFlowValuation();
		return valuation.__n5feceb66ffc86f38d952786c(resultValue, values3, guess);
	}

	private object ConvertArrayResult(FormulaNode pxg1RefEval, CellValue8 rowInd)
	{
		// An error operand goes to IsLiteralToken and a jagged object grid to ConvertTokenGrid;
		// anything else, including a two-dimensional array, gives false.
		object value = aaqy((FormulaNode)pxg1RefEval.rat()[0], rowInd);
		if (value is ErrorValue)
		{
			return FormulaConverter.IsLiteralToken((ErrorValue)value);
		}
		if (!(value is object[][]))
		{
			return false;
		}
		return FormulaConverter.ConvertTokenGrid((object[][])value);
	}

	private object EvaluateSecondArgument(FormulaNode pxgFuncEval, CellValue8 rowInd)
	{
		FormulaNode pxg1RefEval = (FormulaNode)pxgFuncEval.rat()[0];
		object obj = aaqy(pxg1RefEval, rowInd);
		// The seven listed error codes cause the second argument to be evaluated and returned
		// instead; other error values and all non-errors come back unchanged, and the second
		// argument is evaluated only on this fallback path.
		if (obj is ErrorValue)
		{
			switch ((ErrorValue)obj)
			{
			case ErrorValue.Null:
			case ErrorValue.Na:
			case ErrorValue.Ref:
			case ErrorValue.NotA:
			case ErrorValue.Num:
			case ErrorValue.DivOS:
			case ErrorValue.Val:
				pxg1RefEval = (FormulaNode)pxgFuncEval.rat()[1];
				return aaqy(pxg1RefEval, rowInd);
			}
		}
		return obj;
	}

	private object IsArrayOrNumber(FormulaNode pxg1RefEval, CellValue8 rowInd)
	{
		FormulaNode pxg1RefEval2 = (FormulaNode)pxg1RefEval.rat()[0];
		object obj = aaqy(pxg1RefEval2, rowInd);
		// Any array gives true without its contents being inspected; among errors the listed codes
		// give true, while Na, any unlisted code and all non-error scalars give false.
		if (obj is Array)
		{
			return true;
		}
		if (!(obj is ErrorValue))
		{
			return false;
		}
		switch ((ErrorValue)obj)
		{
		case ErrorValue.Null:
		case ErrorValue.Ref:
		case ErrorValue.NotA:
		case ErrorValue.Num:
		case ErrorValue.DivOS:
		case ErrorValue.Val:
			return true;
		default:
			return false;
		}
	}

	private object IsErrorCodeTwo(FormulaNode pxgFuncEval, CellValue8 rowInd)
	{
		FormulaNode pxg1RefEval = (FormulaNode)pxgFuncEval.rat()[0];
		object obj = aaqy(pxg1RefEval, rowInd);
		// True only for the Na error; every other value, including other errors, gives false.
		if (obj is ErrorValue)
		{
			return (ErrorValue)obj == ErrorValue.Na;
		}
		return false;
	}

	private object IsNonEmptyValue(FormulaNode pxg1RefEval, CellValue8 rowInd)
	{
		object obj = aaqy((FormulaNode)pxg1RefEval.rat()[0], rowInd);
		// Null gives false and an array is handed to BuildTypeMask; among scalars only doubles and
		// DateTime values count, so text and bools give false.
		if (obj == null)
		{
			return false;
		}
		if (obj is Array)
		{
			return ArrayOperations.BuildTypeMask(obj);
		}
		switch (Type.GetTypeCode(obj.GetType()))
		{
		case TypeCode.Double:
		case TypeCode.DateTime:
			return true;
		default:
			return false;
		}
	}

	private object EvaluateCountOrOne(FormulaNode pxgFuncEval, CellValue8 rowInd)
	{
		FormulaNode pxg1RefEval = (FormulaNode)pxgFuncEval.rat()[0];
		// Dispatch is on the argument's first token byte: 17 returns its evaluated value, 21
		// returns its child count as an int rather than a double, and any other byte returns 1.0
		// without evaluating it.
		byte b = pxg1RefEval.rav()[0];
		switch (b)
		{
		case 17:
			return aaqy(pxg1RefEval, rowInd);
		case 21:
			return pxg1RefEval.rat().Count;
		default:
			return 1.0;
		}
	}

	private object EvaluateNamedFunction(FormulaNode pxg1RefEval, CellValue8 rowInd)
	{
		// This key goes with every name lookup string; the table is built on the first call and
		// then shared through LookupTables2.bciq.
		int nameKey = 6;
		object value = null;
		FormulaNode pxg1RefEval2 = (FormulaNode)pxg1RefEval.rat()[0];
		// The operand is evaluated before the name is checked, so it runs even when the method
		// then returns null.
		value = aaqy(pxg1RefEval2, rowInd);
		string name;
		if ((name = pxg1RefEval.rau()) == null)
		{
			return null;
		}
		if (LookupTables2.bciq == null)
		{
			Dictionary<string, int> names = new Dictionary<string, int>(8);
			names.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", nameKey), 0);
			names.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", nameKey), 1);
			names.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", nameKey), 2);
			names.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", nameKey), 3);
			names.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", nameKey), 4);
			names.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", nameKey), 5);
			names.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", nameKey), 6);
			names.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", nameKey), 7);
			LookupTables2.bciq = names;
		}
		// A null or unknown name returns null; a known name maps to an index 0 to 7 that selects
		// the conversion below.
		if (!LookupTables2.bciq.TryGetValue(name, out var value2))
		{
			return null;
		}
		switch (value2)
		{
		case 0:
			// Case 0 passes errors through, treats null as false and otherwise tests whether the
			// value is a bool.
			if (value is ErrorValue)
			{
				return value;
			}
			if (value == null)
			{
				return false;
			}
			return value is bool;
		case 1:
			return ValueConverter3.ToInvertedBoolArray(value);
		case 2:
			return ValueConverter3.ToBoolArray(value);
		case 3:
			return ValueConverter3.IsEvenValue(value, Context.afnp().zqe());
		case 4:
			return ValueConverter3.IsOddValue(value, Context.afnp().zqe());
		case 5:
			return ValueConverter3.GetValueKind(value);
		case 6:
			return ValueConverter3.ConvertToDouble(value, Context.afnp().zqe());
		case 7:
			return ValueConverter3.GetTypeWeight(value);
		default:
			return null;
		}
	}

	private object IsEmptyOperand(FormulaNode pxg1RefEval, CellValue8 rowInd)
	{
		int nameKey = 10;
		object obj = null;
		Formula3 formula = null;
		byte b = 0;
		FormulaNode operand = (FormulaNode)pxg1RefEval.rat()[0];
		// Without token bytes the operand is evaluated: null gives false, a CellRange4 gives true,
		// and strings or other values compare the operand's name with a fixed lookup string.
		if (operand.rav() == null || operand.rav().Length == 0)
		{
			obj = aaqy(operand, rowInd);
			if (obj == null)
			{
				return false;
			}
			if (obj is string)
			{
				return operand.rau() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", nameKey);
			}
			if (obj is CellRange4)
			{
				return true;
			}
			return operand.rau() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", nameKey);
		}
		// With token bytes the first byte decides, and the listed codes answer without any
		// evaluation.
		b = operand.rav()[0];
		switch (b)
		{
		case 22:
		case 23:
		case 28:
		case 29:
		case 30:
		case 31:
		case 32:
		case 64:
		case 96:
			return false;
		case 36:
		case 37:
		case 44:
		case 45:
		case 58:
		case 59:
		case 68:
		case 69:
		case 76:
		case 77:
		case 90:
		case 91:
		case 100:
		case 101:
		case 108:
		case 109:
		case 122:
		case 123:
			return true;
		case 35:
		case 67:
		case 99:
			// For these bytes, the two bytes after the first are read as an unsigned index that is
			// used one-based into the collection from Context.afnx().tbx(); an empty collection
			// gives false, and otherwise the answer is whether the fetched formula's aaea(0, 0,
			// false) is non-null.
			if (Context.afnx().tbx().Count == 0)
			{
				return false;
			}
			ushort index = BitConverter.ToUInt16(operand.rav(), 1);
			formula = Context.afnx().tbx().qpo(index - 1);
			return formula.aaea(0, 0, false) != null;
		default:
			// Unlisted bytes fall back to evaluating the operand and test for a CellRange4.
			object obj2 = aaqy(operand, rowInd);
			return obj2 is CellRange4;
		}
	}

	private object IsNullOperand(FormulaNode pxgFuncEval, CellValue8 rowInd)
	{
		FormulaNode pxg1RefEval = (FormulaNode)pxgFuncEval.rat()[0];
		object obj = aaqy(pxg1RefEval, rowInd);
		// Only a null result counts; errors, empty strings and zeros give false.
		if (obj == null)
		{
			return true;
		}
		return false;
	}
}

/*
 * Evaluates three kinds of formula node for a cell: a call chosen by name whose leading children
 * are evaluated first, a call with four or five numeric arguments passed to
 * FinancialFunctions.SolveNominalRate, and a reference operand that is either read directly or,
 * for a two-child node, combined with WorksheetMath.Add. Each path converts values through
 * ValueConverter using Context.afok().zqz() and returns the first ErrorValue it meets instead of a
 * result. An unknown name or operand kind gives null.
 */
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator4 {
	/// <summary>
	/// Evaluates and converts the first A_2 children into array before the name lookup, so an error
	/// in any of them is returned even when the name is unknown. The cases below cast array slots
	/// straight to double[], so A_2 must cover every slot the chosen case reads.
	/// </summary>
	private object EvaluateFunctionCall(RecordNode A_0, Cell4 A_1, int A_2) {
		object[] array = new object[A_2];
		for (int num = 0; num < A_2; num++) {
			RecordNode child = (RecordNode)A_0.Children[num];
			object value = xgw(child, A_1);
			value = ValueConverter.amju(value, A_1, Context.afok().zqz(), false);
			if (value is ErrorValue) {
				return value;
			}
			array[num] = value;
		}
		string name = A_0.Name;
		if (name == null) {
			return null;
		}
		// The table is built only on first use and then cached in LookupTables.bchg; its values 0
		// to 8 pick the switch cases below.
		if (LookupTables.bchg == null) {
			int key = 9;
			Dictionary<string, int> table = new Dictionary<string, int>(9);
			table.Add(RecordTableEnumerator.b("", key), 0);
			table.Add(RecordTableEnumerator.b("", key), 1);
			table.Add(RecordTableEnumerator.b("", key), 2);
			table.Add(RecordTableEnumerator.b("", key), 3);
			table.Add(RecordTableEnumerator.b("", key), 4);
			table.Add(RecordTableEnumerator.b("", key), 5);
			table.Add(RecordTableEnumerator.b("", key), 6);
			table.Add(RecordTableEnumerator.b("", key), 7);
			table.Add(RecordTableEnumerator.b("", key), 8);
			LookupTables.bchg = table;
		}
		int index;
		if (!LookupTables.bchg.TryGetValue(name, out index)) {
			return null;
		}
		switch (index) {
		case 0:
			return ArrayFunctions.apan((double[])array[0], (double[])array[1]);
		case 1: {
				// Scalar arguments are evaluated again from their child nodes rather than taken
				// from array, and an error in either one is returned before the computation runs.
				object rate = EvaluateOptionalNumber((RecordNode)A_0.Children[1], A_1);
				if (rate is ErrorValue) {
					return rate;
				}
				object reinvestRate = EvaluateOptionalNumber((RecordNode)A_0.Children[2], A_1);
				if (reinvestRate is ErrorValue) {
					return reinvestRate;
				}
				return FinancialFunctions.ComputeModifiedRate((double[])array[0], (double)rate, (double)reinvestRate);
			}
		case 2: {
				object first = EvaluateOptionalNumber((RecordNode)A_0.Children[1], A_1);
				if (first is ErrorValue) {
					return first;
				}
				// With only two children the second scalar is left out and the shorter overload is
				// called; three or more children pass both scalars.
				if (A_0.Children.Count < 3) {
					return ArrayFunctions.apap((double[])array[0], (double)first);
				}
				object second = EvaluateOptionalNumber((RecordNode)A_0.Children[2], A_1);
				if (second is ErrorValue) {
					return second;
				}
				return ArrayFunctions.apap((double[])array[0], (double)first, (double)second);
			}
		case 3:
			return ArrayFunctions.apaq((double[])array[0], (double[])array[1]);
		case 4:
			// Cases 4 to 6 need two arrays of equal length; lengths 3 and 4, for example, give
			// (ErrorValue)2 without calling the helper.
			if (((double[])array[0]).Length != ((double[])array[1]).Length) {
				return (ErrorValue)2;
			}
			return NumericFunctions.SumOfSquareDifferences((double[])array[0], (double[])array[1]);
		case 5:
			if (((double[])array[0]).Length != ((double[])array[1]).Length) {
				return (ErrorValue)2;
			}
			return NumericFunctions.SumOfSquaredMagnitudes((double[])array[0], (double[])array[1]);
		case 6:
			if (((double[])array[0]).Length != ((double[])array[1]).Length) {
				return (ErrorValue)2;
			}
			return NumericFunctions.SquaredEuclideanDistance((double[])array[0], (double[])array[1]);
		case 7: {
				object operand = EvaluateOptionalNumber((RecordNode)A_0.Children[1], A_1);
				if (operand is ErrorValue) {
					return operand;
				}
				return ArrayFunctions.apaq((double[])array[0], (double)operand);
			}
		case 8: {
				object first = EvaluateOptionalNumber((RecordNode)A_0.Children[1], A_1);
				if (first is ErrorValue) {
					return first;
				}
				// Same choice as case 2: two children use the one-scalar overload, more use both
				// scalars.
				if (A_0.Children.Count < 3) {
					return ArrayFunctions.apan((double[])array[0], (double)first);
				}
				object second = EvaluateOptionalNumber((RecordNode)A_0.Children[2], A_1);
				if (second is ErrorValue) {
					return second;
				}
				return ArrayFunctions.apan((double[])array[0], (double)first, (double)second);
			}
		default:
			return null;
		}
	}

	/// <summary>
	/// Reads four required children and an optional fifth. A missing first, second or fourth value
	/// becomes 0.0 before conversion, while a missing or zero third value gives (ErrorValue)0.
	/// </summary>
	private object EvaluateStatisticalArguments(RecordNode A_0, Cell4 A_1) {
		RecordNode spr = (RecordNode)A_0.Children[0];
		RecordNode spr2 = (RecordNode)A_0.Children[1];
		RecordNode spr3 = (RecordNode)A_0.Children[2];
		RecordNode spr4 = (RecordNode)A_0.Children[3];
		object obj = xgw(spr, A_1);
		object obj2 = xgw(spr2, A_1);
		object obj3 = xgw(spr3, A_1);
		object obj4 = xgw(spr4, A_1);
		if (obj == null) {
			obj = 0.0;
		}
		if (obj2 == null) {
			obj2 = 0.0;
		}
		if (obj3 == null) {
			return (ErrorValue)0;
		}
		if (obj4 == null) {
			obj4 = 0.0;
		}
		// Arguments are converted in order, so the error from the earliest failing argument is the
		// one returned.
		obj = ValueConverter.amjs(obj, Context.afok().zqz());
		if (obj is ErrorValue) {
			return obj;
		}
		obj2 = ValueConverter.amjs(obj2, Context.afok().zqz());
		if (obj2 is ErrorValue) {
			return obj2;
		}
		obj3 = ValueConverter.amjs(obj3, Context.afok().zqz());
		if (obj3 is ErrorValue) {
			return obj3;
		}
		obj4 = ValueConverter.amjs(obj4, Context.afok().zqz());
		if (obj4 is ErrorValue) {
			return obj4;
		}
		double num = (double)obj;
		double num2 = (double)obj2;
		double num3 = (double)obj3;
		if (num3 == 0.0) {
			return (ErrorValue)0;
		}
		double num4 = (double)obj4;
		// The fifth argument is 2.0 when absent; if present but converting to null it becomes 0.0,
		// not 2.0.
		double num5 = 2.0;
		if (A_0.Children.Count > 4) {
			RecordNode spr5 = (RecordNode)A_0.Children[4];
			object obj5 = xgw(spr5, A_1);
			obj5 = ValueConverter.amjs(obj5, Context.afok().zqz());
			if (obj5 == null) {
				num5 = 0.0;
			}
			else {
				if (obj5 is ErrorValue) {
					return obj5;
				}
				num5 = (double)obj5;
			}
		}
		return FinancialFunctions.SolveNominalRate(num, num2, num3, num4, num5);
	}

	/// <summary>
	/// Data[0] equal to 3 marks a node whose two children are added together; any other value reads
	/// only the first child.
	/// </summary>
	private object EvaluateReferenceOperand(RecordNode A_0, Cell4 A_1) {
		if (A_0.Data[0] == 3) {
			RecordNode spr = (RecordNode)A_0.Children[0];
			RecordNode spr2 = (RecordNode)A_0.Children[1];
			object obj = null;
			object obj2 = null;
			switch (spr.Kind)
			{
			case (OperandKind2)1:
				obj = ReadFormulaValue(spr, A_1);
				break;
			case (OperandKind2)2:
				obj = xgx(spr, A_1);
				break;
			case (OperandKind2)3:
				obj = xih(spr, A_1);
				break;
			default:
				obj = null;
				break;
			}
			switch (spr2.Kind)
			{
			case (OperandKind2)1:
				obj2 = ReadFormulaValue(spr2, A_1);
				break;
			case (OperandKind2)2:
				obj2 = xgx(spr2, A_1);
				break;
			case (OperandKind2)3:
				obj2 = xih(spr2, A_1);
				break;
			default:
				obj2 = null;
				break;
			}
			// When a cell is given and uay().agqk().lqd() is true, string operands count as 0.0 in
			// the sum; with a null cell, strings reach WorksheetMath.Add unchanged.
			if (A_1 != null && A_1.uay().agqk().lqd())
			{
				if (obj is string)
				{
					obj = 0.0;
				}
				if (obj2 is string)
				{
					obj2 = 0.0;
				}
			}
			return WorksheetMath.Add(Context, obj, obj2, true);
		}
		RecordNode spr3 = (RecordNode)A_0.Children[0];
		// Only kind 1 values are converted through amjs; kinds 2 and 3 return what their reader
		// gives, and any other kind returns null.
		switch (spr3.Kind)
		{
		case (OperandKind2)1:
			{
				object obj3 = ReadFormulaValue(spr3, A_1);
				return ValueConverter.amjs(obj3, Context.afok().zqz());
			}
		case (OperandKind2)2:
			return xgx(spr3, A_1);
		case (OperandKind2)3:
			return xih(spr3, A_1);
		default:
			return null;
		}
	}
}

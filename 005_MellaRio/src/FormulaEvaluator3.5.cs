/*
 * Evaluates three kinds of formula nodes against a cell and returns either a result or the first
 * ErrorValue met. EvaluateFunction turns every argument child into a numeric array. It then maps
 * the node name through a shared, lazily built table to an index that selects an array, financial
 * or numeric helper, re-evaluating some children as scalars. EvaluateNumericArguments converts
 * four or five operands to numbers, fills some gaps with zero and hands them to a nominal rate
 * solver. EvaluateOperand3 evaluates one or two operands by kind and either adds them or returns
 * the single value.
 */
using System.Collections.Generic;

internal partial class FormulaEvaluator3
{
	private object EvaluateFunction(RecordNode node, Cell4 cell, int argumentCount)
	{
		// Every child up to argumentCount is evaluated and converted to a numeric array before the
		// name is examined. So even a null or unknown name still pays for argument evaluation, and
		// an argument error is returned before the name check.
		object[] arguments = new object[argumentCount];
		for (int index = 0; index < argumentCount; index++)
		{
			RecordNode tableRecord = (RecordNode)node.Children[index];
			object value = this.EvaluateOperand(tableRecord, cell);
			value = ValueConverter.ToNumberArray(value, cell, this.ApplicationContext.GetWorkbook().GetCulture(), true);
			if (value is ErrorValue)
			{
				return value;
			}
			arguments[index] = value;
		}
		string functionName = node.Name;
		if (functionName == null)
		{
			return null;
		}
		// The name table is built on the first call and stored in the static LookupTables field,
		// so later calls reuse it.
		if (LookupTables.ArrayFunctionIndex == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(11)
			{
				{ "AVERAGE",  0},
				{ "COUNT",  1},
				{ "COUNTA",  2},
				{ "MAX",  3},
				{ "MIN",  4},
				{ "PRODUCT",  5},
				{ "STDEV",  6},
				{ "STDEVP",  7},
				{ "SUM",  8},
				{ "VAR",  9},
				{ "VARP",  10}
			};
			LookupTables.ArrayFunctionIndex = dictionary;
		}
		int num;
		// A name missing from the table yields null rather than an error. The lookup uses the
		// default string comparer, so it is case-sensitive: "sum" does not match "SUM".
		if (!LookupTables.ArrayFunctionIndex.TryGetValue(functionName, out num))
		{
			return null;
		}
		switch (num)
		{
		case 0:
			return ArrayFunctions.ComputeStatistic((double[])arguments[0], (double[])arguments[1]);
		case 1:
			return ArrayFunctions.ComputeDistributionStatistic((double[])arguments[0], (double[])arguments[1]);
		case 2:
		{
			// Children 1 and 2 are evaluated again as scalars, and only arguments[0] is used as an
			// array here. Each scalar is checked for an error before the cast to double.
			object financeRate = this.EvaluateScalarOperand((RecordNode)node.Children[1], cell);
			if (financeRate is ErrorValue)
			{
				return financeRate;
			}
			object reinvestRate = this.EvaluateScalarOperand((RecordNode)node.Children[2], cell);
			if (reinvestRate is ErrorValue)
			{
				return reinvestRate;
			}
			return FinancialFunctions.ComputeModifiedRate((double[])arguments[0], (double)financeRate, (double)reinvestRate);
		}
		case 3:
		{
			object parameter = this.EvaluateScalarOperand((RecordNode)node.Children[1], cell);
			if (parameter is ErrorValue)
			{
				return parameter;
			}
			// With exactly two children the two-argument overload is used; a third child adds the
			// option value, which is also checked for an error.
			if (node.Children.Count < 3)
			{
				return ArrayFunctions.ComputeDistributionStatistic((double[])arguments[0], (double)parameter);
			}
			object option = this.EvaluateScalarOperand((RecordNode)node.Children[2], cell);
			if (option is ErrorValue)
			{
				return option;
			}
			return ArrayFunctions.ComputeDistributionStatistic((double[])arguments[0], (double)parameter, (double)option);
		}
		case 4:
			return ArrayFunctions.ComputePairedStatistic((double[])arguments[0], (double[])arguments[1]);
		case 5:
			return ArrayFunctions.ComputeSampleStatistic((double[])arguments[0], (double[])arguments[1]);
		case 6:
			// Cases 6 to 8 need both arrays to have the same length; arrays of 3 and 4 elements
			// give ErrorValue.Value before the helper is called.
			if (((double[])arguments[0]).Length != ((double[])arguments[1]).Length)
			{
				return ErrorValue.Value;
			}
			return NumericFunctions.SumOfSquareDifferences((double[])arguments[0], (double[])arguments[1]);
		case 7:
			if (((double[])arguments[0]).Length != ((double[])arguments[1]).Length)
			{
				return ErrorValue.Value;
			}
			return NumericFunctions.SumOfSquaredMagnitudes((double[])arguments[0], (double[])arguments[1]);
		case 8:
			if (((double[])arguments[0]).Length != ((double[])arguments[1]).Length)
			{
				return ErrorValue.Value;
			}
			return NumericFunctions.SquaredEuclideanDistance((double[])arguments[0], (double[])arguments[1]);
		case 9:
		{
			object parameter = this.EvaluateScalarOperand((RecordNode)node.Children[1], cell);
			if (parameter is ErrorValue)
			{
				return parameter;
			}
			return ArrayFunctions.ComputeSampleStatistic((double[])arguments[0], (double)parameter);
		}
		case 10:
		{
			object parameter = this.EvaluateScalarOperand((RecordNode)node.Children[1], cell);
			if (parameter is ErrorValue)
			{
				return parameter;
			}
			if (node.Children.Count < 3)
			{
				return ArrayFunctions.ComputeStatistic((double[])arguments[0], (double)parameter);
			}
			object option = this.EvaluateScalarOperand((RecordNode)node.Children[2], cell);
			if (option is ErrorValue)
			{
				return option;
			}
			return ArrayFunctions.ComputeStatistic((double[])arguments[0], (double)parameter, (double)option);
		}
		}
		return null;
	}

	/// <summary>
	/// Assumes at least four children, and reads a fifth only if present.
	/// </summary>
	private object EvaluateNumericArguments(RecordNode node, Cell4 cell)
	{
		RecordNode tableRecord = (RecordNode)node.Children[0];
		RecordNode tableRecord2 = (RecordNode)node.Children[1];
		RecordNode tableRecord3 = (RecordNode)node.Children[2];
		RecordNode tableRecord4 = (RecordNode)node.Children[3];
		object first = this.EvaluateOperand(tableRecord, cell);
		object second = this.EvaluateOperand(tableRecord2, cell);
		object third = this.EvaluateOperand(tableRecord3, cell);
		object fourth = this.EvaluateOperand(tableRecord4, cell);
		// A missing first, second or fourth operand counts as 0, but a missing third operand
		// yields ErrorValue.Null.
		if (first == null)
		{
			first = 0d;
		}
		if (second == null)
		{
			second = 0d;
		}
		if (third == null)
		{
			return ErrorValue.Null;
		}
		if (fourth == null)
		{
			fourth = 0d;
		}
		// Conversions run in order, and the first error returned stops the rest.
		first = ValueConverter.ToNumber(first, this.ApplicationContext.GetWorkbook().GetCulture());
		if (first is ErrorValue)
		{
			return first;
		}
		second = ValueConverter.ToNumber(second, this.ApplicationContext.GetWorkbook().GetCulture());
		if (second is ErrorValue)
		{
			return second;
		}
		third = ValueConverter.ToNumber(third, this.ApplicationContext.GetWorkbook().GetCulture());
		if (third is ErrorValue)
		{
			return third;
		}
		fourth = ValueConverter.ToNumber(fourth, this.ApplicationContext.GetWorkbook().GetCulture());
		if (fourth is ErrorValue)
		{
			return fourth;
		}
		double offsets = (double)first;
		double from = (double)second;
		double length = (double)third;
		// A third operand that converts to 0 is also rejected with ErrorValue.Null.
		if (length == 0.0)
		{
			return ErrorValue.Null;
		}
		double num = (double)fourth;
		// With four children the mode is 2.0. A fifth child is converted before the null test, so
		// a conversion that yields null sets mode to 0.0.
		double mode = 2.0;
		if (node.Children.Count > 4)
		{
			RecordNode tableRecord5 = (RecordNode)node.Children[4];
			object fifth = this.EvaluateOperand(tableRecord5, cell);
			fifth = ValueConverter.ToNumber(fifth, this.ApplicationContext.GetWorkbook().GetCulture());
			if (fifth == null)
			{
				mode = 0.0;
			}
			else
			{
				if (fifth is ErrorValue)
				{
					return fifth;
				}
				mode = (double)fifth;
			}
		}
		return FinancialFunctions.SolveNominalRate(offsets, from, length, num, mode);
	}

	private object EvaluateOperand3(RecordNode node, Cell4 cell)
	{
		// A first data byte of 3 marks a two-operand node; any other value reads only child 0.
		bool isBinary = node.Data[0] == 3;
		object left = null;
		object right = null;
		RecordNode tableRecord;
		RecordNode tableRecord2;

		if (isBinary)
		{
			tableRecord = (RecordNode)node.Children[0];
			tableRecord2 = (RecordNode)node.Children[1];
			// Operand kinds other than the three handled leave the value null, and it is passed on
			// as null.
			switch (tableRecord.Kind)
			{
			case OperandKind2.CellReference:
				left = this.ReadCellValue(tableRecord, cell);
				break;
			case OperandKind2.Function:
				left = this.EvaluateFunction(tableRecord, cell);
				break;
			case OperandKind2.Subexpression:
				left = this.EvaluateSubexpression(tableRecord, cell);
				break;
			}
			switch (tableRecord2.Kind)
			{
			case OperandKind2.CellReference:
				right = this.ReadCellValue(tableRecord2, cell);
				break;
			case OperandKind2.Function:
				right = this.EvaluateFunction(tableRecord2, cell);
				break;
			case OperandKind2.Subexpression:
				right = this.EvaluateSubexpression(tableRecord2, cell);
				break;
			}
			// When the cell's workbook treats text as zero, string operands become 0 before the
			// addition; without a cell this step is skipped.
			if (cell != null && cell.GetWorksheet().GetWorkbook().TreatTextAsZero())
			{
				if (left is string)
				{
					left = 0d;
				}
				if (right is string)
				{
					right = 0d;
				}
			}
			return WorksheetMath.Add(this.ApplicationContext, left, right, true);
		}

		tableRecord = (RecordNode)node.Children[0];
		switch (tableRecord.Kind)
		{
		// Only a cell reference value is converted to a number here; function and subexpression
		// results are returned as produced, and other kinds give null.
		case OperandKind2.CellReference:
		{
			object value = this.ReadCellValue(tableRecord, cell);
			value = ValueConverter.ToNumber(value, this.ApplicationContext.GetWorkbook().GetCulture());
			return value;
		}
		case OperandKind2.Function:
			return this.EvaluateFunction(tableRecord, cell);
		case OperandKind2.Subexpression:
			return this.EvaluateSubexpression(tableRecord, cell);
		}
		return null;
	}
}

/*
 * Evaluates binary formula nodes: two comparison-style paths that resolve each operand from a cell
 * reference, nested formula or area, plus a date calculation. EvaluateExpression resolves both
 * operands, spreads the comparison over any array operand cell by cell, and passes each scalar
 * pair to CompareValues with the node's first token code as the operator. CompareValues passes
 * errors through, hands two non-null values to LookupHelper.Compare, and otherwise weighs the
 * present side against zero. EvaluateCondition resolves operands the same way but settles null
 * cases itself before choosing between AddressHelper.Combine and ComparisonOperators.Evaluate.
 * EvaluateDateValue turns a serial number and a count into a DayCount result.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator
{
	#region Methods

	private object EvaluateExpression(FormulaNode3 node, EvalContext context)
	{
		FormulaNode3 leftNode = (FormulaNode3)node.GetArguments()[0];
		FormulaNode3 rightNode = (FormulaNode3)node.GetArguments()[1];

		// Operands of any other node kind become null, which CompareValues then treats as a blank
		// side.
		object left;
		switch (leftNode.GetKind())
		{
			case NodeKind.Reference:
				left = ReadCellValue(leftNode, context);
				break;
			case NodeKind.Formula:
				left = EvaluateFormulaNode(leftNode, context);
				break;
			case NodeKind.Area:
				left = EvaluateAreaNode(leftNode, context);
				break;
			default:
				left = null;
				break;
		}

		object right;
		switch (rightNode.GetKind())
		{
			case NodeKind.Reference:
				right = ReadCellValue(rightNode, context);
				break;
			case NodeKind.Formula:
				right = EvaluateFormulaNode(rightNode, context);
				break;
			case NodeKind.Area:
				right = EvaluateAreaNode(rightNode, context);
				break;
			default:
				right = null;
				break;
		}

		// A left array takes precedence, so if both sides are arrays the right one is compared
		// whole against each left cell.
		if (left is Array)
		{
			object[][] leftRows = (object[][])left;
			object[][] result = new object[leftRows.Length][];
			// Every result row gets the width of the first row, so a null row is filled out to
			// that width.
			int columnCount = leftRows[0].Length;

			for (int row = 0; row < leftRows.Length; row++)
			{
				object[] cells = leftRows[row];
				result[row] = new object[columnCount];

				if (cells != null)
				{
					for (int col = 0; col < cells.Length; col++)
						result[row][col] = CompareValues(cells[col], right, node.GetTokenCodes()[0]);
				}
				else
				{
					// A missing row is compared as blank once, and that one result is copied into
					// each column.
					object blankResult = CompareValues(null, right, node.GetTokenCodes()[0]);
					for (int col = 0; col < columnCount; col++)
						result[row][col] = blankResult;
				}
			}

			return result;
		}

		// Each right row is sized by its own length, so ragged rows keep their shape.
		if (right is Array)
		{
			Array rightRows = (Array)right;
			object[][] result = new object[rightRows.Length][];

			for (int row = 0; row < rightRows.Length; row++)
			{
				Array cells = (Array)rightRows.GetValue(row);
				result[row] = new object[cells.Length];

				for (int col = 0; col < cells.Length; col++)
					result[row][col] = CompareValues(left, cells.GetValue(col), node.GetTokenCodes()[0]);
			}

			return result;
		}

		// Only scalar pairs reach this step; with the workbook setting on, whitespace-only text
		// such as "  " becomes 0 before comparing.
		if (context != null && context.GetSheet().GetBook().TreatsBlankTextAsZero())
		{
			if (left is string && ((string)left).Trim() == "")
				left = 0d;

			if (right is string && ((string)right).Trim() == "")
				right = 0d;
		}

		return CompareValues(left, right, node.GetTokenCodes()[0]);
	}

	/// <summary>
	/// Operator codes outside 9 to 14 give null on every path, and the left error wins when both
	/// sides are errors.
	/// </summary>
	private object CompareValues(object left, object right, byte operatorCode)
	{
		if (left is ErrorValue)
			return left;

		if (right is ErrorValue)
			return right;

		if (left != null && right != null)
		{
			switch (operatorCode)
			{
				case 9:
				case 10:
				case 11:
				case 12:
				case 13:
				case 14:
					// Both values present, so the comparison is handed off whole, with the
					// workbook settings and a decoded value as its extra arguments.
					return LookupHelper.Compare(left, right, RecordTableEnumerator.Decode("", 9), Context.GetWorkbook().GetSettings());
				default:
					return null;
			}
		}

		// Only the left value exists, so it is tested against zero; dates go through their serial
		// number first. For example, code 9 with left 5.0 gives 5 < 0, which is false.
		if (left != null)
		{
			TypeCode leftType;

			switch (operatorCode)
			{
				// Code 9 has no Boolean case, so a Boolean left gives false here, while codes 10
				// and 11 turn false into true.
				case 9:
					leftType = Type.GetTypeCode(left.GetType());
					switch (leftType)
					{
						case TypeCode.Double:
							return (double)left < 0d;
						case TypeCode.DateTime:
							return DateConverter2.ConvertDate((DateTime)left, Context.GetWorkbook().GetSettings()) < 0d;
						default:
							return false;
					}

				case 10:
					leftType = Type.GetTypeCode(left.GetType());
					switch (leftType)
					{
						case TypeCode.Boolean:
							return !(bool)left;
						case TypeCode.Double:
							return (double)left <= 0d;
						case TypeCode.DateTime:
							return DateConverter2.ConvertDate((DateTime)left, Context.GetWorkbook().GetSettings()) <= 0d;
						default:
							return false;
					}

				case 11:
					leftType = Type.GetTypeCode(left.GetType());
					switch (leftType)
					{
						case TypeCode.Boolean:
							return !(bool)left;
						case TypeCode.Double:
							return (double)left == 0d;
						case TypeCode.DateTime:
							return DateConverter2.ConvertDate((DateTime)left, Context.GetWorkbook().GetSettings()) == 0d;
						default:
							return false;
					}

				case 12:
					leftType = Type.GetTypeCode(left.GetType());
					switch (leftType)
					{
						case TypeCode.Double:
							return (double)left >= 0d;
						case TypeCode.DateTime:
							return DateConverter2.ConvertDate((DateTime)left, Context.GetWorkbook().GetSettings()) >= 0d;
						default:
							// Types without their own case, such as text, give true for codes 12,
							// 13 and 14 and false for 9, 10 and 11.
							return true;
					}

				case 13:
					leftType = Type.GetTypeCode(left.GetType());
					switch (leftType)
					{
						case TypeCode.Boolean:
							return (bool)left;
						case TypeCode.Double:
							return (double)left > 0d;
						case TypeCode.DateTime:
							return DateConverter2.ConvertDate((DateTime)left, Context.GetWorkbook().GetSettings()) > 0d;
						default:
							return true;
					}

				case 14:
					leftType = Type.GetTypeCode(left.GetType());
					switch (leftType)
					{
						case TypeCode.Boolean:
							return (bool)left;
						case TypeCode.Double:
							return !((double)left == 0d);
						case TypeCode.DateTime:
							return !(DateConverter2.ConvertDate((DateTime)left, Context.GetWorkbook().GetSettings()) == 0d);
						default:
							return true;
					}

				default:
					return null;
			}
		}

		// Only the right value exists, and the tests mirror the left-side ones with zero on the
		// left; for example, code 13 with right -2.0 gives -2 < 0, which is true.
		if (right != null)
		{
			TypeCode rightType;

			switch (operatorCode)
			{
				case 9:
					rightType = Type.GetTypeCode(right.GetType());
					switch (rightType)
					{
						case TypeCode.Boolean:
							return (bool)right;
						case TypeCode.Double:
							return !((double)right <= 0d);
						case TypeCode.DateTime:
							return !(DateConverter2.ConvertDate((DateTime)right, Context.GetWorkbook().GetSettings()) <= 0d);
						default:
							return true;
					}

				case 10:
					rightType = Type.GetTypeCode(right.GetType());
					switch (rightType)
					{
						case TypeCode.Double:
							return (double)right >= 0d;
						case TypeCode.DateTime:
							return DateConverter2.ConvertDate((DateTime)right, Context.GetWorkbook().GetSettings()) >= 0d;
						default:
							return true;
					}

				case 11:
					rightType = Type.GetTypeCode(right.GetType());
					switch (rightType)
					{
						case TypeCode.Boolean:
							return !(bool)right;
						case TypeCode.Double:
							return (double)right == 0d;
						case TypeCode.DateTime:
							return DateConverter2.ConvertDate((DateTime)right, Context.GetWorkbook().GetSettings()) == 0d;
						// Codes 11 and 14 are the only ones that look at text here, treating only
						// the empty string as matching the blank side.
						case TypeCode.String:
							return (string)right == "";
						default:
							return false;
					}

				case 12:
					rightType = Type.GetTypeCode(right.GetType());
					switch (rightType)
					{
						case TypeCode.Boolean:
							return !(bool)right;
						case TypeCode.Double:
							return (double)right <= 0d;
						case TypeCode.DateTime:
							return DateConverter2.ConvertDate((DateTime)right, Context.GetWorkbook().GetSettings()) <= 0d;
						default:
							return false;
					}

				case 13:
					rightType = Type.GetTypeCode(right.GetType());
					switch (rightType)
					{
						case TypeCode.Double:
							return (double)right < 0d;
						case TypeCode.DateTime:
							return DateConverter2.ConvertDate((DateTime)right, Context.GetWorkbook().GetSettings()) < 0d;
						default:
							return false;
					}

				case 14:
					rightType = Type.GetTypeCode(right.GetType());
					switch (rightType)
					{
						case TypeCode.Boolean:
							return (bool)right;
						case TypeCode.Double:
							return (double)right != 0d;
						case TypeCode.DateTime:
							return DateConverter2.ConvertDate((DateTime)right, Context.GetWorkbook().GetSettings()) != 0d;
						case TypeCode.String:
							return (string)right != "";
						default:
							return true;
					}

				default:
					return null;
			}
		}

		// Both sides blank: codes 10, 11 and 12 hold and codes 9, 13 and 14 do not.
		switch (operatorCode)
		{
			case 9:
			case 13:
			case 14:
				return false;
			case 10:
			case 11:
			case 12:
				return true;
			default:
				return null;
		}
	}

	private object EvaluateDateValue(FormulaNode3 node, EvalContext context)
	{
		// Non-double results, errors among them, are returned as they are, so the second argument
		// is only evaluated once the first has become a number.
		object startValue = ValueConverter.ToValue(EvaluateArgument((FormulaNode3)node.GetArguments()[0], context), Context.GetWorkbook().GetSettings());
		if (!(startValue is double))
			return startValue;

		// The serial number becomes a DateTime under the workbook's date settings before the count
		// is read.
		DateTime startDate = DateConverter2.ConvertDate((double)startValue, Context.GetWorkbook().GetSettings());

		object countValue = ValueConverter.ToValue(EvaluateArgument((FormulaNode3)node.GetArguments()[1], context), Context.GetWorkbook().GetSettings());
		if (!(countValue is double))
			return countValue;

		// The count is passed through NumberConverter.ToNumber and then cast to int before
		// DayCount uses it.
		int count = (int)NumberConverter.ToNumber(countValue);

		return DayCount.Calculate(startDate, count);
	}

	private object EvaluateCondition(FormulaNode3 node, EvalContext context)
	{
		FormulaNode3 leftNode = (FormulaNode3)node.GetArguments()[0];
		FormulaNode3 rightNode = (FormulaNode3)node.GetArguments()[1];

		object left;
		switch (leftNode.GetKind())
		{
			case NodeKind.Reference:
				left = ReadCellValue(leftNode, context);
				break;
			case NodeKind.Formula:
				left = EvaluateFormulaNode(leftNode, context);
				break;
			case NodeKind.Area:
				left = EvaluateAreaNode(leftNode, context);
				break;
			default:
				left = null;
				break;
		}

		object right;
		switch (rightNode.GetKind())
		{
			case NodeKind.Reference:
				right = ReadCellValue(rightNode, context);
				break;
			case NodeKind.Formula:
				right = EvaluateFormulaNode(rightNode, context);
				break;
			case NodeKind.Area:
				right = EvaluateAreaNode(rightNode, context);
				break;
			default:
				right = null;
				break;
		}

		// Null sides are settled before either delegate is called: two nulls give true, a lone
		// error on the other side is returned, and anything else gives false.
		if (left == null)
		{
			if (right == null)
				return true;

			if (right is ErrorValue)
				return right;

			return false;
		}

		if (right == null)
		{
			if (left is ErrorValue)
				return left;

			return false;
		}

		// The address path runs when the context is in reference mode or the first token code is
		// 97; otherwise the values go to ComparisonOperators.
		if (context.IsReferenceMode() || node.GetTokenCodes()[0] == 97)
			return AddressHelper.Combine(Context, left, right);

		return ComparisonOperators.Evaluate(Context, left, right);
	}

	#endregion
}

/*
 * Evaluates two-operand formula nodes: reference intersection, combining two references into one
 * rectangle, and comparison over scalars or row arrays. The first two methods evaluate the left
 * operand, then the right, and stop at the first ErrorValue, so the right side is skipped when the
 * left fails. They return null when the operand types don't fit. Cell values are read through
 * ReadObjectMatrix, and every comparison goes through Compare.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator
{
	/// <summary>
	/// Two references on different sheets give ErrorValue.Reference, and references that don't
	/// overlap give ErrorValue.Null.
	/// </summary>
	private object ResolveOperand(FormulaNode node, EvaluationContext context)
	{
		FormulaNode left = (FormulaNode)node.Children()[0];
		FormulaNode right = (FormulaNode)node.Children()[1];
		object leftValue = EvaluateOperand2(left, context);
		if (leftValue is ErrorValue)
		{
			return leftValue;
		}
		object rightValue = EvaluateOperand2(right, context);
		if (rightValue is ErrorValue)
		{
			return rightValue;
		}
		if (!(leftValue is LayoutEntry) || !(rightValue is LayoutEntry))
		{
			return null;
		}
		LayoutEntry first = (LayoutEntry)leftValue;
		LayoutEntry second = (LayoutEntry)rightValue;
		if (first.SheetIndex != second.SheetIndex)
		{
			return ErrorValue.Reference;
		}
		object intersection = RangeHelper.IntersectOrNull(first.Range, second.Range);
		if (intersection == null)
		{
			return ErrorValue.Null;
		}
		// A node that has a parent and whose text matches the table string at index 4 yields 1
		// instead of the cell values.
		if (node.Parent() != null && node.Text() == RecordTableEnumerator.GetString("", 4))
		{
			return 1d;
		}
		CellRange range = (CellRange)intersection;
		// The intersection is read from the first operand's sheet with the strict flag off.
		return ReadObjectMatrix(node, Engine.Worksheets().GetSheet(first.SheetIndex), context, range.FirstRow, range.LastRow, range.FirstColumn, range.LastColumn, false);
	}

	private object ResolveRangeOperation(FormulaNode node, EvaluationContext context)
	{
		FormulaNode left = (FormulaNode)node.Children()[0];
		FormulaNode right = (FormulaNode)node.Children()[1];
		object leftValue = EvaluateOperand2(left, context);
		if (leftValue is ErrorValue)
		{
			return leftValue;
		}
		object rightValue = EvaluateOperand2(right, context);
		if (rightValue is ErrorValue)
		{
			return rightValue;
		}
		// With no context, strict comparison is the default.
		bool strict = context == null ? true : context.GetCompareFlag();
		if (leftValue is string)
		{
			if (!(rightValue is string))
			{
				return null;
			}
			// Both strings must be valid references; a string paired with a non-string also gives
			// null.
			if (!ReferenceEncoder.IsValidReference((string)leftValue) || !ReferenceEncoder.IsValidReference((string)rightValue))
			{
				return null;
			}
			int firstRow;
			int firstColumn;
			int lastRow;
			int lastColumn;
			DateConverter.ParseCellReference((string)leftValue, out firstRow, out firstColumn);
			DateConverter.ParseCellReference((string)rightValue, out lastRow, out lastColumn);
			// The corners are reordered so the range runs from low to high: a left reference at
			// row 5, column 3 with a right one at row 2, column 1 becomes rows 2–5 and columns
			// 1–3.
			if (firstRow > lastRow)
			{
				int swap = lastRow;
				lastRow = firstRow;
				firstRow = swap;
			}
			if (firstColumn > lastColumn)
			{
				int swap = lastColumn;
				lastColumn = firstColumn;
				firstColumn = swap;
			}
			return ReadObjectMatrix(node, context.GetSource().GetWorksheet(), context, firstRow, lastRow, firstColumn, lastColumn, strict);
		}
		if (!(leftValue is LayoutEntry) || !(rightValue is LayoutEntry))
		{
			return null;
		}
		LayoutEntry first = (LayoutEntry)leftValue;
		LayoutEntry second = (LayoutEntry)rightValue;
		if (first.SheetIndex != second.SheetIndex)
		{
			return ErrorValue.Reference;
		}
		// This takes the bounding box of both ranges, so rows 1–3 × columns 1–2 with rows 5–6 ×
		// column 4 give rows 1–6 × columns 1–4, including cells that are in neither range.
		int minRow = Math.Min(first.Range.FirstRow, second.Range.FirstRow);
		int minColumn = Math.Min(first.Range.FirstColumn, second.Range.FirstColumn);
		int maxRow = Math.Max(first.Range.LastRow, second.Range.LastRow);
		int maxColumn = Math.Max(first.Range.LastColumn, second.Range.LastColumn);
		// The emptiness check can only fail if an input range was already inverted.
		if (node.Parent() != null && node.Text() == RecordTableEnumerator.GetString("", 0))
		{
			if (maxColumn < minColumn || maxRow < minRow)
			{
				return ErrorValue.Null;
			}
			return 1d;
		}
		// With a context the cells are read; without one, the combined rectangle is returned as a
		// LayoutEntry reference.
		if (context != null)
		{
			return ReadObjectMatrix(node, Engine.Worksheets().GetSheet(first.SheetIndex), context, minRow, maxRow, minColumn, maxColumn, strict);
		}
		LayoutEntry result = default(LayoutEntry);
		result.SheetIndex = first.SheetIndex;
		result.Range.FirstRow = minRow;
		result.Range.FirstColumn = minColumn;
		result.Range.LastRow = maxRow;
		result.Range.LastColumn = maxColumn;
		return result;
	}

	/// <summary>
	/// Operands are evaluated by node kind, and other kinds become null; ErrorValue results are not
	/// short-circuited here.
	/// </summary>
	private object EvaluateArrayFormula2(FormulaNode node, EvaluationContext context)
	{
		FormulaNode left = (FormulaNode)node.Children()[0];
		FormulaNode right = (FormulaNode)node.Children()[1];
		object leftValue;
		switch (left.Kind())
		{
		case NodeKind.Value:
			leftValue = ReadValue(left, context);
			break;
		case NodeKind.Binary:
			leftValue = EvaluateBinary(left, context);
			break;
		case NodeKind.Expression:
			leftValue = Evaluate2(left, context);
			break;
		default:
			leftValue = null;
			break;
		}
		object rightValue;
		switch (right.Kind())
		{
		case NodeKind.Value:
			rightValue = ReadValue(right, context);
			break;
		case NodeKind.Binary:
			rightValue = EvaluateBinary(right, context);
			break;
		case NodeKind.Expression:
			rightValue = Evaluate2(right, context);
			break;
		default:
			rightValue = null;
			break;
		}
		// A left matrix takes priority. The width comes from its first row; a null row is filled
		// with the operator applied to null, and a shorter row leaves its trailing entries null.
		if (leftValue is object[][])
		{
			object[][] rows = (object[][])leftValue;
			object[][] result = new object[rows.Length][];
			int width = rows[0].Length;
			for (int row = 0; row < rows.Length; row++)
			{
				object[] items = rows[row];
				result[row] = new object[width];
				if (items != null)
				{
					for (int column = 0; column < items.Length; column++)
					{
						result[row][column] = ApplyOperator(items[column], rightValue, node.OperatorCodes()[0]);
					}
				}
				else
				{
					object value = ApplyOperator((object)null, rightValue, node.OperatorCodes()[0]);
					for (int column = 0; column < width; column++)
					{
						result[row][column] = value;
					}
				}
			}
			return result;
		}
		// Each result row keeps the length of its source row.
		if (rightValue is object[][])
		{
			object[][] rows = (object[][])rightValue;
			object[][] result = new object[rows.Length][];
			for (int row = 0; row < rows.Length; row++)
			{
				object[] items = rows[row];
				result[row] = new object[items.Length];
				for (int column = 0; column < items.Length; column++)
				{
					result[row][column] = ApplyOperator(leftValue, items[column], node.OperatorCodes()[0]);
				}
			}
			return result;
		}
		// Only the scalar path gets here; on worksheets with this flag, blank or whitespace-only
		// text such as "  " compares as 0.
		if (context != null && context.GetSource().GetWorksheet().TreatsEmptyTextAsZero())
		{
			if (leftValue is string && ((string)leftValue).Trim() == "")
			{
				leftValue = 0d;
			}
			if (rightValue is string && ((string)rightValue).Trim() == "")
			{
				rightValue = 0d;
			}
		}
		bool strict = true;
		// Comparison is non-strict only when the parent's text matches the table string at index
		// 19.
		if (node.Parent() != null && node.Parent().Text() == RecordTableEnumerator.GetString("", 19))
		{
			strict = false;
		}
		return Compare(leftValue, rightValue, node.OperatorCodes()[0], strict);
	}

	/// <summary>
	/// Element-wise comparisons always use strict mode, whatever the parent node is.
	/// </summary>
	private object ApplyOperator(object left, object right, byte operatorCode)
	{
		return Compare(left, right, operatorCode, true);
	}
}

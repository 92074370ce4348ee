internal partial class FormulaEvaluator4
{
	/// <summary>
	/// Evaluates both children left then right and returns the first ErrorValue met. Both results
	/// must be RangeReference values, otherwise null comes back. Ranges whose bbga values differ
	/// give ErrorValue.Value, and disjoint ranges give ErrorValue.Null.
	/// </summary>
	private object EvaluateBinary(RecordNode node, Cell4 cell)
	{
		RecordNode leftNode = (RecordNode)node.Children[0];
		RecordNode rightNode = (RecordNode)node.Children[1];
		object leftValue = xgw(leftNode, cell);
		if (leftValue is ErrorValue)
		{
			return leftValue;
		}
		object rightValue = xgw(rightNode, cell);
		if (rightValue is ErrorValue)
		{
			return rightValue;
		}
		if (!(leftValue is RangeReference) || !(rightValue is RangeReference))
		{
			return null;
		}
		RangeReference leftRange = (RangeReference)leftValue;
		RangeReference rightRange = (RangeReference)rightValue;
		if (leftRange.bbga != rightRange.bbga)
		{
			return ErrorValue.Value;
		}
		object intersection = CellRangeZalnenor.IntersectRangesOrNull(leftRange.bbgc, rightRange.bbgc);
		if (intersection == null)
		{
			return ErrorValue.Null;
		}
		// For a node that has a parent and this particular name, a non-empty intersection counts
		// as 1 and no cells are read.
		if (node.Parent != null && node.Name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7))
		{
			return 1d;
		}
		CellBounds bounds = (CellBounds)intersection;
		// The corner arguments go in the order Left, aeer, aees, Bottom, the same order that
		// EvaluateRangeComparison uses for left, right, top and bottom.
		return EvaluateArrayOrDefault(node, Context.afos().tdj(leftRange.bbga), cell, bounds.Left, bounds.aeer, bounds.aees, bounds.Bottom, false);
	}

	private object EvaluateRangeComparison(RecordNode node, Cell4 cell)
	{
		RecordNode leftNode = (RecordNode)node.Children[0];
		RecordNode rightNode = (RecordNode)node.Children[1];
		object leftValue = xgw(leftNode, cell);
		if (leftValue is ErrorValue)
		{
			return leftValue;
		}
		object rightValue = xgw(rightNode, cell);
		if (rightValue is ErrorValue)
		{
			return rightValue;
		}
		// The flag is true when there is no cell. It is only forwarded to EvaluateArrayOrDefault.
		bool styleFlag = cell == null || cell.HasStyleFlag();
		// Two strings are accepted only when both pass IsValidCellReference. Anything else that is
		// not a pair of RangeReference values yields null.
		if (leftValue is string)
		{
			if (!(rightValue is string))
			{
				return null;
			}
			if (!SpreadsheetRecordCodec.IsValidCellReference((string)leftValue))
			{
				return null;
			}
			if (!SpreadsheetRecordCodec.IsValidCellReference((string)rightValue))
			{
				return null;
			}
			int firstStart;
			int secondStart;
			int firstEnd;
			int secondEnd;
			DateConverter.avgo((string)leftValue, out firstStart, out secondStart);
			DateConverter.avgo((string)rightValue, out firstEnd, out secondEnd);
			// Each pair is ordered so that start is at most end. For example, parsed pairs (5,2)
			// and (3,7) become first 3..5 and second 2..7.
			if (firstStart > firstEnd)
			{
				int temp = firstEnd;
				firstEnd = firstStart;
				firstStart = temp;
			}
			if (secondStart > secondEnd)
			{
				int temp2 = secondEnd;
				secondEnd = secondStart;
				secondStart = temp2;
			}
			return EvaluateArrayOrDefault(node, cell.uay().agqk(), cell, firstStart, firstEnd, secondStart, secondEnd, styleFlag);
		}
		if (!(leftValue is RangeReference) || !(rightValue is RangeReference))
		{
			return null;
		}
		RangeReference leftRange = (RangeReference)leftValue;
		RangeReference rightRange = (RangeReference)rightValue;
		if (leftRange.bbga != rightRange.bbga)
		{
			return ErrorValue.Value;
		}
		// The result is the bounding box of both ranges: the smaller Left and aees, and the larger
		// aeer and Bottom. For example, (2,1,4,3) and (3,0,6,2) in Left/aees/aeer/Bottom order
		// give left 2, top 0, right 6, bottom 3.
		int left;
		if (leftRange.bbgc.Left >= rightRange.bbgc.Left)
		{
			left = rightRange.bbgc.Left;
		}
		else
		{
			left = leftRange.bbgc.Left;
		}
		int top;
		if (leftRange.bbgc.aees >= rightRange.bbgc.aees)
		{
			top = rightRange.bbgc.aees;
		}
		else
		{
			top = leftRange.bbgc.aees;
		}
		int right;
		if (leftRange.bbgc.aeer >= rightRange.bbgc.aeer)
		{
			right = leftRange.bbgc.aeer;
		}
		else
		{
			right = rightRange.bbgc.aeer;
		}
		int bottom;
		if (leftRange.bbgc.Bottom >= rightRange.bbgc.Bottom)
		{
			bottom = leftRange.bbgc.Bottom;
		}
		else
		{
			bottom = rightRange.bbgc.Bottom;
		}
		// For this named node with a parent, the method returns 1 for a non-inverted box and
		// ErrorValue.Null otherwise, without reading cells.
		if (node.Parent != null && node.Name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17))
		{
			if (bottom < top)
			{
				return ErrorValue.Null;
			}
			if (right >= left)
			{
				return 1d;
			}
			return ErrorValue.Null;
		}
		if (cell != null)
		{
			return EvaluateArrayOrDefault(node, Context.afos().tdj(leftRange.bbga), cell, left, right, top, bottom, styleFlag);
		}
		// With no cell to evaluate against, the combined box is returned as a new RangeReference
		// on the same bbga.
		RangeReference result = default(RangeReference);
		result.bbga = leftRange.bbga;
		result.bbgc.Left = left;
		result.bbgc.aees = top;
		result.bbgc.aeer = right;
		result.bbgc.Bottom = bottom;
		return result;
	}

	private object EvaluateArray(RecordNode node, Cell4 cell)
	{
		// Each operand is read according to its Kind. Any other kind becomes null.
		RecordNode leftNode = (RecordNode)node.Children[0];
		RecordNode rightNode = (RecordNode)node.Children[1];
		object leftValue;
		switch (leftNode.Kind)
		{
		case OperandKind2.Formula:
			leftValue = ReadFormulaValue(leftNode, cell);
			break;
		case OperandKind2.Function:
			leftValue = xgx(leftNode, cell);
			break;
		case OperandKind2.Operation:
			leftValue = xih(leftNode, cell);
			break;
		default:
			leftValue = null;
			break;
		}
		object rightValue;
		switch (rightNode.Kind)
		{
		case OperandKind2.Formula:
			rightValue = ReadFormulaValue(rightNode, cell);
			break;
		case OperandKind2.Function:
			rightValue = xgx(rightNode, cell);
			break;
		case OperandKind2.Operation:
			rightValue = xih(rightNode, cell);
			break;
		default:
			rightValue = null;
			break;
		}
		// A left array takes precedence, so if both sides are arrays the whole right array is the
		// other operand for each left element. The result width comes from the first row.
		if (leftValue is object[][])
		{
			object[][] rows = (object[][])leftValue;
			object[][] results = new object[rows.Length][];
			int width = rows[0].Length;
			for (int i = 0; i < rows.Length; i++)
			{
				object[] row = rows[i];
				results[i] = new object[width];
				if (row != null)
				{
					for (int j = 0; j < row.Length; j++)
					{
						object item = row[j];
						results[i][j] = EvaluateDefault(item, rightValue, node.Data[0]);
					}
				}
				else
				{
					// A null row is filled with the single result of comparing null against the
					// right operand.
					object value = EvaluateDefault((object)null, rightValue, node.Data[0]);
					for (int j = 0; j < width; j++)
					{
						results[i][j] = value;
					}
				}
			}
			return results;
		}
		// A right array is combined element-wise with the scalar left operand, and each result row
		// keeps that row's own length.
		if (rightValue is object[][])
		{
			object[][] rows2 = (object[][])rightValue;
			object[][] results2 = new object[rows2.Length][];
			for (int i = 0; i < rows2.Length; i++)
			{
				object[] row2 = rows2[i];
				results2[i] = new object[row2.Length];
				for (int j = 0; j < row2.Length; j++)
				{
					object item2 = row2[j];
					results2[i][j] = EvaluateDefault(leftValue, item2, node.Data[0]);
				}
			}
			return results2;
		}
		// When this context check is true, blank or whitespace-only strings are treated as 0
		// before comparison.
		if (cell != null && cell.uay().agqk().lqd())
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
		bool use = true;
		// The last argument to EvaluateCriteria is false only when the parent node has this
		// particular name.
		if (node.Parent != null && node.Parent.Name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13))
		{
			use = false;
		}
		return EvaluateCriteria(leftValue, rightValue, node.Data[0], use);
	}

	/// <summary>
	/// Applies EvaluateCriteria to one pair of operands with the final flag fixed to true. It is
	/// used for the per-element work in EvaluateArray.
	/// </summary>
	private object EvaluateDefault(object A_0, object A_1, byte A_2)
	{
		return EvaluateCriteria(A_0, A_1, A_2, true);
	}
}

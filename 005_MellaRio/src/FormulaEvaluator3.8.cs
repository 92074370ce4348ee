internal partial class FormulaEvaluator3
{
	/// <summary>
	/// Returns one cell's value or a jagged array over the range. If the parent node's name equals
	/// the RecordTableEnumerator.b string, cell lacks the style flag and the range spans several
	/// rows, it returns the value at cell.uax() in firstColumn, or ErrorValue.Value if there are
	/// several columns or that row is outside the range.
	/// </summary>
	internal object ReadRangeValues(RecordNode node, Worksheet2 sheet, Cell4 cell, int firstRow, int lastRow, int firstColumn, int lastColumn)
	{
		if (node.Parent != null && cell != null && !cell.HasStyleFlag())
		{
			string text = node.Parent.Name;
			if (text != null && text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16) && firstRow != lastRow)
			{
				if (firstColumn != lastColumn)
				{
					return ErrorValue.Value;
				}
				if (cell.uax() < firstRow)
				{
					return ErrorValue.Value;
				}
				if (cell.uax() > lastRow)
				{
					return ErrorValue.Value;
				}
				return ReadCellValue(node, sheet, cell, cell.uax(), firstColumn);
			}
		}
		// Slots with no stored cell stay null; rows 3..5 by columns 2..3 give a 3 by 2 array.
		object[][] array = new object[lastRow - firstRow + 1][];
		for (int rowOffset = 0; rowOffset <= lastRow - firstRow; rowOffset++)
		{
			array[rowOffset] = new object[lastColumn - firstColumn + 1];
		}
		RecordList3 rows = sheet.loi().agqj();
		// When wdi gives -1 the all-null array is returned.
		int index = rows.wdi(firstRow, lastRow);
		if (index == -1)
		{
			return array;
		}
		for (; index < rows.Count; index++)
		{
			CellRow row = rows.wdg(index);
			int rowNumber = row.akcz;
			// Rows come in order, so the scan stops at the first row past lastRow.
			if (rowNumber > lastRow)
			{
				return array;
			}
			for (int column = firstColumn; column <= lastColumn; column++)
			{
				Cell4 rowCell = row.akdo(column);
				if (rowCell != null)
				{
					object result = ReadCell(rowCell);
					array[rowNumber - firstRow][column - firstColumn] = result;
				}
			}
		}
		return array;
	}

	private object ReadRangeRows(RecordNode node, Worksheet2 sheet, Cell4 cell, int firstRow, int lastRow, int firstColumn, int lastColumn)
	{
		// lastRow is clipped to agrl but never below firstRow: rows 5..100 with agrl 20 become
		// 5..20, 30..100 become 30..30. When agrl is -1 only lastRow is read.
		int maxRow = sheet.loi().agrl();
		if (maxRow != -1)
		{
			if (lastRow > maxRow)
			{
				lastRow = maxRow;
				if (firstRow > lastRow)
				{
					lastRow = firstRow;
				}
			}
		}
		else
		{
			firstRow = lastRow;
		}
		object[][] array = new object[lastRow - firstRow + 1][];
		for (int rowOffset = 0; rowOffset <= lastRow - firstRow; rowOffset++)
		{
			array[rowOffset] = new object[lastColumn - firstColumn + 1];
		}
		for (int rowNumber = firstRow; rowNumber <= lastRow; rowNumber++)
		{
			CellRow row = sheet.loi().agqj().wdf(rowNumber);
			if (row == null)
			{
				continue;
			}
			for (int column = firstColumn; column <= lastColumn; column++)
			{
				Cell4 rowCell = row.akdo(column);
				if (rowCell != null)
				{
					object result = ReadCell(rowCell);
					array[rowNumber - firstRow][column - firstColumn] = result;
				}
			}
		}
		return array;
	}

	/// <summary>
	/// The first operand is passed on as text, the second must be a RangeReference and the rest
	/// form the argument array; a null gives ErrorValue.Value, an ErrorValue argument is returned
	/// as is.
	/// </summary>
	private object EvaluateFunctionArguments(RecordNode node, Cell4 cell)
	{
		object obj = EvaluateOperand((RecordNode)node.Children[0], cell);
		if (obj == null)
		{
			return ErrorValue.Value;
		}
		object obj2 = EvaluateOperand((RecordNode)node.Children[1], cell);
		if (!(obj2 is RangeReference))
		{
			return ErrorValue.Value;
		}
		object[] array = new object[node.Children.Count - 2];
		for (int num = 2; num < node.Children.Count; num++)
		{
			object obj3 = EvaluateOperand((RecordNode)node.Children[num], cell);
			if (obj3 == null)
			{
				return ErrorValue.Value;
			}
			if (obj3 is ErrorValue)
			{
				return obj3;
			}
			array[num - 2] = obj3;
		}
		RangeReference rangeReference = (RangeReference)obj2;
		return rangeReference.bbgb.lok().tla(rangeReference.bbgc.aeeq, rangeReference.bbgc.aees, obj.ToString(), array);
	}

	/// <summary>
	/// Forwards with false as the extra last argument.
	/// </summary>
	private object ReadRangeRows(RecordNode node, Worksheet2 sheet, Cell4 cell, int firstRow, int lastRow, int firstColumn, int lastColumn, bool flag)
	{
		return ReadRangeRows(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn, flag, false);
	}
}

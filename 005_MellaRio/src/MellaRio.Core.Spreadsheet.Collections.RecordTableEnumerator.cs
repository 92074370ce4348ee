using System;
using System.Text.RegularExpressions;

internal partial class FormulaEvaluator4 {
	/// <summary>
	/// Second argument to every RecordTableEnumerator.Decode call below, which supplies the
	/// function names and regex patterns this class compares against.
	/// </summary>
	private const int TextKey = 3;

	/// <summary>
	/// Non-double scalars and non-array rows are skipped, so text and booleans neither add to the
	/// sums nor raise the count.
	/// </summary>
	private object EvaluateStDev(RecordNode node, Cell4 cell) {
		double sum = 0d;
		double sumOfSquares = 0d;
		int count = 0;
		for (int index = 0; index < node.Children.Count; index++) {
			RecordNode child = (RecordNode)node.Children[index];
			object value = EvaluateOperand(child, cell);
			if (value is ErrorValue) {
				return value;
			}
			if (value is double) {
				double number = (double)value;
				sum += number;
				sumOfSquares += number * number;
				count++;
			} else if (value is Array) {
				foreach (object row in (Array)value) {
					Array items = row as Array;
					if (items == null) {
						continue;
					}
					foreach (object item in items) {
						if (item is double) {
							double number = (double)item;
							sum += number;
							sumOfSquares += number * number;
							count++;
						}
					}
				}
			}
		}
		// The sample formula divides by count times count minus one, so fewer than two numbers
		// would divide by zero.
		if (count < 2) {
			return ErrorValue.DivideByZero;
		}
		// Single-pass form (n·Σx² − (Σx)²) / (n(n−1)): for 2 and 4, n=2, Σx=6, Σx²=20, giving
		// (40−36)/2 = 2 and a result of about 1.414.
		return Math.Sqrt((count * sumOfSquares - sum * sum) / ((double)count * (count - 1)));
	}

	/// <summary>
	/// Same accumulation as EvaluateStDev, but divides by count squared, so a single number is
	/// enough and yields 0.
	/// </summary>
	private object EvaluateStDevP(RecordNode node, Cell4 cell) {
		double sum = 0d;
		double sumOfSquares = 0d;
		int count = 0;
		for (int index = 0; index < node.Children.Count; index++) {
			RecordNode child = (RecordNode)node.Children[index];
			object value = EvaluateOperand(child, cell);
			if (value is ErrorValue) {
				return value;
			}
			if (value is double) {
				double number = (double)value;
				sum += number;
				sumOfSquares += number * number;
				count++;
			} else if (value is Array) {
				foreach (object row in (Array)value) {
					Array items = row as Array;
					if (items == null) {
						continue;
					}
					foreach (object item in items) {
						if (item is double) {
							double number = (double)item;
							sum += number;
							sumOfSquares += number * number;
							count++;
						}
					}
				}
			}
		}
		if (count < 1) {
			return ErrorValue.DivideByZero;
		}
		// For 2 and 4: (40−36)/(2·2) = 1, so the result is 1.
		return Math.Sqrt((count * sumOfSquares - sum * sum) / ((double)count * count));
	}

	/// <summary>
	/// Resolves the reference's sheet and its first and last row and column, then evaluates that
	/// block through EvaluateRangeOperand.
	/// </summary>
	private object EvaluateReference(RecordNode node, RangeReference range, Cell4 cell) {
		return EvaluateRangeOperand(node, Context.GetWorkbook().GetSheet(range.SheetIndex), cell, range.Area.FirstRow, range.Area.FirstColumn, range.Area.LastRow, range.Area.LastColumn);
	}

	/// <summary>
	/// Null arguments are skipped. A RangeReference is expanded into its values first. Both a
	/// scalar and each non-null item of an object[][] are converted, and any conversion error ends
	/// the sum.
	/// </summary>
	private object EvaluateSum(RecordNode node, Cell4 cell) {
		double sum = 0d;
		for (int index = 0; index < node.Children.Count; index++) {
			RecordNode child = (RecordNode)node.Children[index];
			object value = EvaluateOperand(child, cell);
			if (value == null) {
				continue;
			}
			if (value is ErrorValue) {
				return value;
			}
			bool fromReference = true;
			if (value is RangeReference) {
				value = EvaluateReference(node, (RangeReference)value, cell);
			} else if (child.Data != null) {
				byte token = child.Data[0];
				// For operator nodes, only tokens 16 and 17 keep the flag set. For other nodes,
				// the listed tokens clear it.
				if (child.Kind == OperandKind2.Operator) {
					fromReference = token == 16 || token == 17;
				} else {
					fromReference = !(token == 11 || token == 23 || token == 29 || token == 33 || token == 34);
				}
			}
			object[][] rows = value as object[][];
			if (rows == null) {
				value = ValueConverter.ToDouble(Context, value, fromReference);
				if (value is ErrorValue) {
					return value;
				}
				sum += (double)value;
				continue;
			}
			foreach (object[] row in rows) {
				if (row == null) {
					continue;
				}
				foreach (object item in row) {
					if (item == null) {
						continue;
					}
					if (item is ErrorValue) {
						return item;
					}
					object number = ValueConverter.ToDouble(Context, item, fromReference);
					if (number is ErrorValue) {
						return number;
					}
					sum += (double)number;
				}
			}
		}
		return sum;
	}

	/// <summary>
	/// Picks a mode of 0, 1 or 2 from the node's name. The first child is the tested range, the
	/// second is the criteria, and an optional third is the range whose values are used. Without a
	/// third child, the tested range serves for both.
	/// </summary>
	private object EvaluateRangeArgument(RecordNode node, Cell4 cell) {
		int mode = 0;
		string functionName = node.Name;
		if (functionName != null) {
			if (functionName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", TextKey)) {
				mode = 0;
			} else if (functionName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", TextKey)) {
				mode = 1;
			} else if (functionName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", TextKey)) {
				mode = 2;
			}
		}
		object range = EvaluateOperand((RecordNode)node.Children[0], cell);
		if (range is ErrorValue) {
			return range;
		}
		// Per-element criteria matching is used only when the cell reports its style flag.
		bool arrayCriteria = cell != null ? cell.HasStyleFlag() : false;
		object[] ranges = new object[] { range };
		string[] operators = new string[1];
		object[] operands = new object[1];
		object criteria = EvaluateOperand((RecordNode)node.Children[1], cell);
		object valueRange = range;
		if (node.Children.Count == 3) {
			valueRange = EvaluateOperand((RecordNode)node.Children[2], cell);
			if (valueRange is ErrorValue) {
				return valueRange;
			}
		}
		// A null criteria value gives 0 without consulting GridHelper.
		if (criteria == null) {
			return 0d;
		}
		// An error criteria value is turned into its formatted form and then matched like any
		// other criteria text.
		if (criteria is ErrorValue) {
			criteria = CodeConverter.FormatKind((ErrorValue)criteria);
		} else if (arrayCriteria && criteria is Array) {
			Array items = (Array)criteria;
			string[][] operatorGrid = new string[items.Length][];
			object[][] operandGrid = new object[items.Length][];
			for (int index = 0; index < items.Length; index++) {
				object item = items.GetValue(index);
				if (item == null) {
					continue;
				}
				if (item is Array) {
					Array row = (Array)item;
					operatorGrid[index] = new string[row.Length];
					operandGrid[index] = new object[row.Length];
					for (int column = 0; column < row.Length; column++) {
						object text = ValueConverter.ToText(row.GetValue(column));
						if (text is ErrorValue) {
							return text;
						}
						object[] parsed = CellValueComparer.ParseCriteria((string)text);
						operatorGrid[index][column] = (string)parsed[0];
						operandGrid[index][column] = parsed[1];
					}
				} else {
					operatorGrid[index] = new string[1];
					operandGrid[index] = new object[1];
					object text = ValueConverter.ToText(item);
					if (text is ErrorValue) {
						return text;
					}
					object[] parsed = CellValueComparer.ParseCriteria((string)text);
					operatorGrid[index][0] = (string)parsed[0];
					operandGrid[index][0] = parsed[1];
				}
			}
			return GridHelper.BuildValueGrid(this, Context.GetWorkbook(), cell, valueRange, ranges, operatorGrid, operandGrid, mode);
		} else if (mode == 0 && criteria is Array) {
			string referencePattern = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", TextKey);
			Match match = Regex.Match(cell.DisplayText2(), referencePattern);
			string address = match.Groups[1].Value.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", TextKey), "");
			string[] bounds = address.Split(new char[] { ':' });
			if (bounds.Length == 2) {
				string columnPattern = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", TextKey);
				string rowPattern = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", TextKey);
				string firstColumn = Regex.Match(bounds[0], columnPattern).Value;
				string lastColumn = Regex.Match(bounds[1], columnPattern).Value;
				string firstRow = Regex.Match(bounds[0], rowPattern).Value;
				string lastRow = Regex.Match(bounds[1], rowPattern).Value;
				string criteriaAddress = "";
				// A single-column range takes the criteria from the same column in the formula
				// cell's row. A single-row range takes it from the same row in the formula cell's
				// column. When both hold, the row rule runs last and wins.
				if (firstColumn == lastColumn) {
					criteriaAddress = firstColumn + Regex.Match(cell.FormatPosition(), rowPattern).Value;
				}
				if (firstRow == lastRow) {
					criteriaAddress = Regex.Match(cell.FormatPosition(), columnPattern).Value + firstRow;
				}
				object[] parsed = CellValueComparer.ParseCriteria(cell.GetWorksheet().GetCells().GetCell(criteriaAddress).GetDisplayValue().ToString());
				operators[0] = (string)parsed[0];
				operands[0] = parsed[1];
			}
		} else {
			object text = ValueConverter.ToText(criteria);
			if (text is ErrorValue) {
				return text;
			}
			object[] parsed = CellValueComparer.ParseCriteria((string)text);
			operators[0] = (string)parsed[0];
			operands[0] = parsed[1];
		}
		// The name is read again to choose which GridHelper mode applies. A name matching none of
		// the three returns null.
		functionName = node.Name;
		if (functionName == null) {
			return null;
		}
		if (functionName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", TextKey)) {
			return GridHelper.EvaluateFormula(this, Context.GetWorkbook(), cell, valueRange, ranges, operators, operands, 0, false);
		}
		if (functionName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", TextKey)) {
			return GridHelper.EvaluateFormula(this, Context.GetWorkbook(), cell, valueRange, ranges, operators, operands, 1, false);
		}
		if (functionName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", TextKey)) {
			return GridHelper.EvaluateFormula(this, Context.GetWorkbook(), cell, valueRange, ranges, operators, operands, 2, false);
		}
		return null;
	}
}

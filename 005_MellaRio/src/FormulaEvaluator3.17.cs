/*
 * Evaluates two formula functions over parsed record nodes, getting each argument's value through
 * EvaluateOperand. EvaluateOperand4 takes a range reference, row and column offsets and an
 * optional height and width. It shifts and resizes the reference's bounds, checks them, and then
 * returns either the adjusted range or the values read from it, depending on the parent node.
 * ContainsTrueValue evaluates up to 30 arguments and returns true as soon as one is a true boolean
 * or a nonzero number, scanning arrays for booleans. Both hand ErrorValue results from their
 * arguments back to the caller.
 */
using System;
using System.Linq;

internal partial class FormulaEvaluator3 {
	private object EvaluateOperand4(RecordNode node, Cell4 cell) {
		// Requires three to five children: reference, row offset, column offset, then an optional
		// height and width. Any other count throws a FormulaException carrying the owner name and
		// the cell position.
		if (node.Children == null || node.Children.Count < 3 || node.Children.Count > 5) {
			throw new FormulaException(ErrorCode3.Unknown, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14) + cell.GetSheet().GetOwner().GetName() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14) + cell.FormatPosition());
		}

		object reference = EvaluateOperand((RecordNode)node.Children[0], cell);
		if (reference is ErrorValue) {
			return reference;
		}

		node.Name = "";
		object rows = EvaluateOperand((RecordNode)node.Children[1], cell);
		if (rows is ErrorValue) {
			return rows;
		}

		object columns = EvaluateOperand((RecordNode)node.Children[2], cell);

		if (!(reference is RangeReference)) {
			node.Name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14);
			return null;
		}

		RangeReference range = (RangeReference)reference;
		CellBounds bounds = range.Bounds;

		// A row offset may be a number, a date (converted to a serial number under the workbook's
		// 1904 setting) or a numeric string. The cast truncates toward zero, so 2.9 shifts by 2
		// and -1.5 by -1. A null offset leaves the bounds unshifted.
		int rowOffset = 0;
		if (rows != null) {
			switch (Type.GetTypeCode(rows.GetType())) {
			case TypeCode.Double:
				rowOffset = (int)ValueConverter3.ToDouble(rows);
				break;
			case TypeCode.DateTime:
				rowOffset = (int)DateConverter.ToSerialDate((DateTime)rows, aarm.GetWorkbook().IsDate1904());
				break;
			case TypeCode.String:
				if (!NameValidator.IsNumber((string)rows)) {
					node.Name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14);
					return ErrorValue.Value;
				}
				try {
					rowOffset = (int)double.Parse((string)rows);
				} catch {
					node.Name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14);
					return ErrorValue.Value;
				}
				break;
			default:
				node.Name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14);
				return ErrorValue.Value;
			}
		}

		int columnOffset = 0;
		if (columns != null) {
			// An error in the column offset is returned here, so it only surfaces once the
			// reference is known to be a RangeReference.
			if (columns is ErrorValue) {
				node.Name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14);
				return columns;
			}

			switch (Type.GetTypeCode(columns.GetType())) {
			case TypeCode.Double:
				columnOffset = (int)ValueConverter3.ToDouble(columns);
				break;
			case TypeCode.DateTime:
				columnOffset = (int)DateConverter.ToSerialDate((DateTime)columns, aarm.GetWorkbook().IsDate1904());
				break;
			case TypeCode.String:
				if (!NameValidator.IsNumeric((string)columns)) {
					node.Name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14);
					return ErrorValue.Value;
				}
				try {
					columnOffset = (int)double.Parse((string)columns);
				} catch {
					node.Name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14);
					return ErrorValue.Value;
				}
				break;
			default:
				node.Name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14);
				return ErrorValue.Value;
			}
		}

		// Left and Right hold row indexes and Top and Bottom hold column indexes, as the limits
		// checked below (0 to 65535 and 0 to 255) show. Both edges move together, so the size is
		// kept.
		bounds.Left += rowOffset;
		bounds.Right += rowOffset;
		bounds.Bottom += columnOffset;
		bounds.Top += columnOffset;

		if (node.Children.Count > 3) {
			object height = ValueConverter.ToNumber(EvaluateOperand((RecordNode)node.Children[3], cell), aarm.GetWorkbook().IsDate1904());
			if (!(height is double)) {
				node.Name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14);
				return height;
			}

			// A positive height keeps Left and sets Right so the block spans that many rows. A
			// negative height keeps Right and moves Left up: a single cell at row 4 with height -3
			// gives rows 2 to 4. A height of zero is a reference error.
			int rowCount = (int)ValueConverter3.ToDouble(height);
			if (rowCount == 0) {
				node.Name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14);
				return ErrorValue.Reference;
			}
			if (rowCount > 0) {
				bounds.Right = bounds.Left + rowCount - 1;
			} else {
				bounds.Left = bounds.Left + (rowCount + 1);
			}
		}

		if (node.Children.Count > 4) {
			object width = ValueConverter.ToNumber(EvaluateOperand((RecordNode)node.Children[4], cell), aarm.GetWorkbook().IsDate1904());
			if (!(width is double)) {
				node.Name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14);
				return width;
			}

			// Width works the same way on Top and Bottom for columns.
			int columnCount = (int)ValueConverter3.ToDouble(width);
			if (columnCount == 0) {
				node.Name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14);
				return ErrorValue.Reference;
			}
			if (columnCount > 0) {
				bounds.Bottom = bounds.Top + columnCount - 1;
			} else {
				bounds.Top = bounds.Top + (columnCount + 1);
			}
		}

		// Bounds that leave the sheet after shifting or resizing yield a reference error rather
		// than being clamped.
		if (bounds.Top < 0 || bounds.Top > 255 || bounds.Bottom < 0 || bounds.Bottom > 255
			|| bounds.Left < 0 || bounds.Left > 65535 || bounds.Right < 0 || bounds.Right > 65535) {
			node.Name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14);
			return ErrorValue.Reference;
		}

		// Normalizes the bounds so that later reads always see Left <= Right and Top <= Bottom.
		if (bounds.Left > bounds.Right) {
			int swap = bounds.Left;
			bounds.Left = bounds.Right;
			bounds.Right = swap;
		}

		if (bounds.Top > bounds.Bottom) {
			int swap = bounds.Top;
			bounds.Top = bounds.Bottom;
			bounds.Bottom = swap;
		}

		// The adjusted range itself is returned, not its values, in three cases. These are when
		// there is no parent and no cell, when the parent is a function with one of the listed
		// names, and when the parent's first data byte is 17.
		RecordNode parent = node.Parent;
		if (parent == null) {
			if (cell == null) {
				range.Bounds = bounds;
				return range;
			}
		} else if (parent.Kind == OperandKind2.Function) {
			string parentName = parent.Name;
			if (parentName != null
				&& (parentName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14)
				|| parentName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14)
				|| parentName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14)
				|| parentName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14))) {
				range.Bounds = bounds;
				return range;
			}
		} else if (parent.Data != null && parent.Data[0] == 17) {
			range.Bounds = bounds;
			return range;
		}

		// Otherwise the range is dereferenced: a single cell is read with ReadCellValue and a
		// larger block with ReadRangeValues, both from the sheet at the range's SheetIndex.
		if (bounds.Left == bounds.Right && bounds.Top == bounds.Bottom) {
			if (node.Parent != null && node.Parent.Data != null && node.Data.Length > 0 && node.Parent.Data[0] == 17) {
				node.Name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14);
				range.Bounds = bounds;
				return range;
			}

			object value = ReadCellValue(node, aarm.GetSheets().GetSheet(range.SheetIndex), cell, bounds.Left, bounds.Top);
			node.Name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14);
			return value;
		}

		object values = ReadRangeValues(node, aarm.GetSheets().GetSheet(range.SheetIndex), cell, bounds.Left, bounds.Right, bounds.Top, bounds.Bottom);
		node.Name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14);
		return values;
	}

	private object ContainsTrueValue(RecordNode node, Cell4 cell) {
		if (node.Children == null || node.Children.Count == 0 || node.Children.Count > 30) {
			throw new FormulaException(ErrorCode3.Unknown, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4) + cell.GetSheet().GetOwner().GetName() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4) + cell.FormatPosition());
		}

		// Stays true until some boolean or number is seen. If it is still set after the loop, no
		// argument supplied a logical value and the result is ErrorValue.Value.
		bool noLogicalValue = true;

		for (int index = 0; index < node.Children.Count; index++) {
			object value = EvaluateOperand((RecordNode)node.Children[index], cell);

			if (value == null) {
				continue;
			}

			// Errors are returned as they are met, so an error after a true argument is never
			// reached, while an error before it wins.
			if (value is ErrorValue) {
				return value;
			}

			switch (Type.GetTypeCode(value.GetType())) {
			case TypeCode.Boolean:
				if ((bool)value) {
					return true;
				}
				noLogicalValue = false;
				break;
			case TypeCode.Double:
				// Any nonzero number counts as true, since double.Epsilon is the smallest positive
				// double.
				if (Math.Abs((double)value) >= double.Epsilon) {
					return true;
				}
				noLogicalValue = false;
				break;
			case TypeCode.String:
				// A string argument yields ErrorValue.Value at once, even if a later argument is
				// true.
				return ErrorValue.Value;
			default:
				// Arrays are scanned one or two levels deep, and only boolean items inside them
				// count, so numbers and strings within them are ignored. Values of other types
				// that are not arrays are skipped.
				Array items = value as Array;
				if (items == null) {
					break;
				}

				for (int itemIndex = 0; itemIndex < items.Length; itemIndex++) {
					object item = items.GetValue(itemIndex);
					if (item == null) {
						continue;
					}

					Array innerItems = item as Array;
					if (innerItems != null) {
						for (int innerIndex = 0; innerIndex < innerItems.Length; innerIndex++) {
							object innerItem = innerItems.GetValue(innerIndex);
							if (innerItem is bool) {
								if ((bool)innerItem) {
									return true;
								}
								noLogicalValue = false;
							}
						}
					} else if (item is bool) {
						if ((bool)item) {
							return true;
						}
						noLogicalValue = false;
					}
				}
				break;
			}
		}

		if (noLogicalValue) {
			return ErrorValue.Value;
		}

		return false;
	}
}

/*
 * Evaluates one- and two-argument spreadsheet math functions (tangent, hyperbolic and inverse
 * hyperbolic functions, arctangents, square root, exponent, logarithms, sign, absolute value) and
 * builds a cell reference string from row and column numbers. Each method takes a function-call
 * node and the cell being computed, evaluates the child nodes through EvaluateNode, and usually
 * converts the results with ValueConverter.ToNumber using the workbook's 1904 date-system flag.
 * Results that do not convert to a number are returned as they are, so errors pass up the formula
 * tree. Inputs outside a function's domain return ErrorValue.Num instead of throwing. Where a
 * method checks the argument count, a wrong count throws RecordException with the sheet name and
 * cell address.
 */
using System;

using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator2 {
	// Methods

	private object Tan(FormulaNode node, CellValue8 cell) {
		object value;
		FormulaNode argument;
		// Any other argument count means the formula itself is malformed, so it throws instead of
		// returning an error value.
		if (node.GetChildren().Count != 1) {
			throw new RecordException(ErrorCode.FormulaExecution, RecordTableEnumerator.b("", 8) + cell.Sheet().GetWorksheet().GetName() + RecordTableEnumerator.b("", 8) + cell.ToAddress());
		}
		argument = (FormulaNode) node.GetChildren()[0];
		value = ValueConverter.ToNumber(this.EvaluateNode(argument, cell), this.Context.GetWorkbook().UsesDate1904());
		// ToNumber returns something other than a double when the argument cannot be used as a
		// number; that value is returned unchanged in place of a tangent.
		if (!(value is double)) {
			return value;
		}
		return Math.Tan((double) value);
	}

	private object Tanh(FormulaNode node, CellValue8 cell) {
		object value;
		FormulaNode argument;
		if (node.GetChildren().Count != 1) {
			throw new RecordException(ErrorCode.FormulaExecution, RecordTableEnumerator.b("", 0) + cell.Sheet().GetWorksheet().GetName() + RecordTableEnumerator.b("", 0) + cell.ToAddress());
		}
		argument = (FormulaNode) node.GetChildren()[0];
		value = ValueConverter.ToNumber(this.EvaluateNode(argument, cell), this.Context.GetWorkbook().UsesDate1904());
		if (!(value is double)) {
			return value;
		}
		return Math.Tanh((double) value);
	}

	private object Asinh(FormulaNode node, CellValue8 cell) {
		object value;
		FormulaNode argument;
		double number;
		if (node.GetChildren().Count != 1) {
			throw new RecordException(ErrorCode.FormulaExecution, RecordTableEnumerator.b("", 18) + cell.Sheet().GetWorksheet().GetName() + RecordTableEnumerator.b("", 18) + cell.ToAddress());
		}
		argument = (FormulaNode) node.GetChildren()[0];
		value = ValueConverter.ToNumber(this.EvaluateNode(argument, cell), this.Context.GetWorkbook().UsesDate1904());
		if (!(value is double)) {
			return value;
		}
		number = (double) value;
		// Computes asinh as ln(x + sqrt(x² + 1)), which is defined for every real x, so no domain
		// check is needed; x = 0 gives ln(1) = 0.
		return Math.Log(number + Math.Sqrt((number * number) + 1.0));
	}

	private object Acosh(FormulaNode node, CellValue8 cell) {
		object value;
		double number;
		FormulaNode argument;
		if (node.GetChildren().Count != 1) {
			throw new RecordException(ErrorCode.FormulaExecution, RecordTableEnumerator.b("", 7) + cell.Sheet().GetWorksheet().GetName() + RecordTableEnumerator.b("", 7) + cell.ToAddress());
		}
		argument = (FormulaNode) node.GetChildren()[0];
		value = ValueConverter.ToNumber(this.EvaluateNode(argument, cell), this.Context.GetWorkbook().UsesDate1904());
		if (!(value is double)) {
			return value;
		}
		number = (double) value;
		// acosh is real only for x ≥ 1: x = 0.5 returns ErrorValue.Num, while x = 1 gives ln(1 +
		// 0) = 0.
		if (number < 1.0) {
			return ErrorValue.Num;
		}
		return Math.Log(number + Math.Sqrt((number * number) - 1.0));
	}

	private object Atanh(FormulaNode node, CellValue8 cell) {
		object value;
		double number;
		FormulaNode argument;
		if (node.GetChildren().Count != 1) {
			throw new RecordException(ErrorCode.FormulaExecution, RecordTableEnumerator.b("", 6) + cell.Sheet().GetWorksheet().GetName() + RecordTableEnumerator.b("", 6) + cell.ToAddress());
		}
		argument = (FormulaNode) node.GetChildren()[0];
		value = ValueConverter.ToNumber(this.EvaluateNode(argument, cell), this.Context.GetWorkbook().UsesDate1904());
		if (!(value is double)) {
			return value;
		}
		number = (double) value;
		// Both endpoints are excluded because (1 + x) / (1 − x) is zero or infinite at ±1 and
		// negative beyond them.
		if (number <= -1.0) {
			return ErrorValue.Num;
		}
		if (number >= 1.0) {
			return ErrorValue.Num;
		}
		// For x = 0.5 this is ln(1.5 / 0.5) / 2 = ln(3) / 2 ≈ 0.549.
		return Math.Log((1.0 + number) / (1.0 - number)) / 2.0;
	}

	private object Atan(FormulaNode node, CellValue8 cell) {
		object value;
		FormulaNode argument;
		if (node.GetChildren().Count != 1) {
			throw new RecordException(ErrorCode.FormulaExecution, RecordTableEnumerator.b("", 12) + cell.Sheet().GetWorksheet().GetName() + RecordTableEnumerator.b("", 12) + cell.ToAddress());
		}
		argument = (FormulaNode) node.GetChildren()[0];
		value = ValueConverter.ToNumber(this.EvaluateNode(argument, cell), this.Context.GetWorkbook().UsesDate1904());
		if (!(value is double)) {
			return value;
		}
		return Math.Atan((double) value);
	}

	private object Atan2(FormulaNode node, CellValue8 cell) {
		object xValue;
		object yValue;
		FormulaNode argument;
		if (node.GetChildren() == null || node.GetChildren().Count != 2) {
			throw new RecordException(ErrorCode.FormulaExecution, RecordTableEnumerator.b("", 4) + cell.Sheet().GetWorksheet().GetName() + RecordTableEnumerator.b("", 4) + cell.ToAddress());
		}
		// The first argument is used as x and the second as y, while Math.Atan2 takes y first;
		// ATAN2(1, 1) gives π/4.
		argument = (FormulaNode) node.GetChildren()[0];
		xValue = this.EvaluateNode(argument, cell);
		xValue = ValueConverter.ToNumber(xValue, this.Context.GetWorkbook().UsesDate1904());
		if (xValue is ErrorValue) {
			return xValue;
		}
		argument = (FormulaNode) node.GetChildren()[1];
		yValue = this.EvaluateNode(argument, cell);
		yValue = ValueConverter.ToNumber(yValue, this.Context.GetWorkbook().UsesDate1904());
		if (yValue is ErrorValue) {
			return yValue;
		}
		// The angle is undefined only when both coordinates are zero. If either one is nonzero,
		// Math.Atan2 is called, and only (0, 0) reaches the division-by-zero error.
		if (((double) yValue) != 0.0) {
			return Math.Atan2((double) yValue, (double) xValue);
		}
		if (((double) xValue) != 0.0) {
			return Math.Atan2((double) yValue, (double) xValue);
		}
		return ErrorValue.DivisionByZero;
	}

	private object Sqrt(FormulaNode node, CellValue8 cell) {
		object value;
		FormulaNode argument;
		if (node.GetChildren().Count != 1) {
			throw new RecordException(ErrorCode.FormulaExecution, RecordTableEnumerator.b("", 16) + cell.Sheet().GetWorksheet().GetName() + RecordTableEnumerator.b("", 16) + cell.ToAddress());
		}
		argument = (FormulaNode) node.GetChildren()[0];
		value = ValueConverter.ToNumber(this.EvaluateNode(argument, cell), this.Context.GetWorkbook().UsesDate1904());
		if (!(value is double)) {
			return value;
		}
		// Negative inputs have no real root and yield ErrorValue.Num instead of the NaN that
		// Math.Sqrt would return.
		if (((double) value) < 0.0) {
			return ErrorValue.Num;
		}
		return Math.Sqrt((double) value);
	}

	private object Exp(FormulaNode node, CellValue8 cell) {
		object value;
		double result;
		FormulaNode argument;
		if (node.GetChildren().Count != 1) {
			throw new RecordException(ErrorCode.FormulaExecution, RecordTableEnumerator.b("", 3) + cell.Sheet().GetWorksheet().GetName() + RecordTableEnumerator.b("", 3) + cell.ToAddress());
		}
		argument = (FormulaNode) node.GetChildren()[0];
		value = this.EvaluateNode(argument, cell);
		value = ValueConverter.ToNumber(value, this.Context.GetWorkbook().UsesDate1904());
		if (value is ErrorValue) {
			return value;
		}
		result = Math.Exp((double) value);
		// Math.Exp overflows to positive infinity above about 709.78, which is reported as
		// ErrorValue.Num; large negative inputs underflow to 0 and are returned.
		if (double.IsInfinity(result)) {
			return ErrorValue.Num;
		}
		return result;
	}

	private object Log(FormulaNode node, CellValue8 cell) {
		object value;
		double number;
		FormulaNode argument;
		if (node.GetChildren().Count != 1) {
			throw new RecordException(ErrorCode.FormulaExecution, RecordTableEnumerator.b("", 17) + cell.Sheet().GetWorksheet().GetName() + RecordTableEnumerator.b("", 17) + cell.ToAddress());
		}
		argument = (FormulaNode) node.GetChildren()[0];
		value = this.EvaluateNode(argument, cell);
		value = ValueConverter.ToNumber(value, this.Context.GetWorkbook().UsesDate1904());
		if (value is ErrorValue) {
			return value;
		}
		number = (double) value;
		// Math.Log would give negative infinity for zero and NaN for negatives, so both become
		// ErrorValue.Num.
		if (number <= 0.0) {
			return ErrorValue.Num;
		}
		return Math.Log(number);
	}

	private object Log10(FormulaNode node, CellValue8 cell) {
		object value;
		FormulaNode argument;
		if (node.GetChildren().Count != 1) {
			throw new RecordException(ErrorCode.FormulaExecution, RecordTableEnumerator.b("", 2) + cell.Sheet().GetWorksheet().GetName() + RecordTableEnumerator.b("", 2) + cell.ToAddress());
		}
		argument = (FormulaNode) node.GetChildren()[0];
		value = this.EvaluateNode(argument, cell);
		value = ValueConverter.ToNumber(value, this.Context.GetWorkbook().UsesDate1904());
		if (value is ErrorValue) {
			return value;
		}
		// Uses the same domain rule as Log: LOG10(100) returns 2 and LOG10(0) returns
		// ErrorValue.Num.
		if (((double) value) <= 0.0) {
			return ErrorValue.Num;
		}
		return Math.Log10((double) value);
	}

	private object Sign(FormulaNode node, CellValue8 cell) {
		object value;
		double number;
		FormulaNode argument;
		if (node.GetChildren().Count != 1) {
			throw new RecordException(ErrorCode.FormulaExecution, RecordTableEnumerator.b("", 8) + cell.Sheet().GetWorksheet().GetName() + RecordTableEnumerator.b("", 8) + cell.ToAddress());
		}
		argument = (FormulaNode) node.GetChildren()[0];
		value = this.EvaluateNode(argument, cell);
		value = ValueConverter.ToNumber(value, this.Context.GetWorkbook().UsesDate1904());
		if (value is ErrorValue) {
			return value;
		}
		number = (double) value;
		// Negative zero also falls through to 0.0, because -0.0 < 0.0 is false.
		if (number < 0.0) {
			return -1.0;
		}
		if (number > 0.0) {
			return 1.0;
		}
		return 0.0;
	}

	private object Abs(FormulaNode node, CellValue8 cell) {
		FormulaNode argument;
		object value;
		TypeCode typeCode;
		argument = (FormulaNode) node.GetChildren()[0];
		// Unlike the other functions here, the raw evaluated value is checked by type instead of
		// going through ToNumber.
		value = this.EvaluateNode(argument, cell);
		// An empty argument counts as zero.
		if (value == null) {
			return 0.0;
		}
		if (value is ErrorValue) {
			return value;
		}
		// Array arguments go whole to ArrayOperations.AbsoluteJaggedValues with the context
		// instead of being reduced to one number.
		if (value is Array) {
			return ArrayOperations.AbsoluteJaggedValues(this.Context, value);
		}
		typeCode = Type.GetTypeCode(value.GetType());
		// Booleans become 1.0 or 0.0, which are already non-negative.
		if (typeCode == TypeCode.Boolean) {
			return ((bool) value) ? 1.0 : 0.0;
		}
		switch (typeCode) {
			case TypeCode.Double:
				return Math.Abs((double) value);

			// Dates become serial numbers in the workbook's date system before the absolute value
			// is taken.
			case TypeCode.DateTime:
				return Math.Abs(DateConverter.ToSerialNumber((DateTime) value, this.Context.GetWorkbook().UsesDate1904()));

			// Any other type, including text, yields ErrorValue.Value.
			default:
				return ErrorValue.Value;
		}
	}

	private object Address(FormulaNode node, CellValue8 cell) {
		int row = 0;
		int column = 0;
		bool absoluteRow;
		bool absoluteColumn;
		string sheetName;
		string text;
		object rowValue;
		object columnValue;
		object referenceType;
		object sheetValue;
		FormulaNode referenceTypeNode;

		rowValue = this.EvaluateNode((FormulaNode) node.GetChildren()[0], cell);
		rowValue = ValueConverter.ToNumber(rowValue, this.Context.GetWorkbook().UsesDate1904());
		if (rowValue is ErrorValue) {
			return rowValue;
		}
		// The int cast truncates toward zero, so 2.9 becomes row 2 and 0.5 becomes 0, which then
		// fails the check below.
		row = (int) ValueConverter4.ToDouble(rowValue);
		if (row < 1) {
			return ErrorValue.Value;
		}

		columnValue = this.EvaluateNode((FormulaNode) node.GetChildren()[1], cell);
		columnValue = ValueConverter.ToNumber(columnValue, this.Context.GetWorkbook().UsesDate1904());
		if (columnValue is ErrorValue) {
			return columnValue;
		}
		column = (int) ValueConverter4.ToDouble(columnValue);
		if (column < 1) {
			return ErrorValue.Value;
		}

		// Row and column arrive 1-based and are shifted down by one before they go to
		// DateConverter.ToCellAddress; ADDRESS(3, 2) passes (2, 1).
		row--;
		column--;
		// Both parts stay absolute when no reference-type argument is given.
		absoluteRow = true;
		absoluteColumn = true;

		if (node.GetChildren().Count > 2) {
			referenceTypeNode = (FormulaNode) node.GetChildren()[2];
			referenceType = this.EvaluateNode(referenceTypeNode, cell);
			// When the third argument evaluates to null and its first token byte is 22, it is
			// treated as reference type 1 instead of being converted.
			if (referenceType == null && referenceTypeNode.GetTokenBytes()[0] == 22) {
				referenceType = 1.0;
			} else {
				referenceType = ValueConverter.ToNumber(referenceType, this.Context.GetWorkbook().UsesDate1904());
			}
			if (referenceType is ErrorValue) {
				return referenceType;
			}
			if (referenceType != null) {
				// Types 5–8 act the same as 1–4. Type 1 keeps both parts absolute, 2 makes the
				// column relative, 3 makes the row relative and 4 makes both relative; any other
				// truncated value gives ErrorValue.Value.
				switch ((int) ValueConverter4.ToDouble(referenceType)) {
					case 1:
					case 5:
						break;

					case 2:
					case 6:
						absoluteColumn = false;
						break;

					case 3:
					case 7:
						absoluteRow = false;
						break;

					case 4:
					case 8:
						absoluteRow = absoluteColumn = false;
						break;

					default:
						return ErrorValue.Value;
				}
			}
		}

		if (node.GetChildren().Count > 3) {
			this.EvaluateNode((FormulaNode) node.GetChildren()[3], cell);
		}

		sheetName = null;
		if (node.GetChildren().Count > 4) {
			sheetValue = this.EvaluateNode((FormulaNode) node.GetChildren()[4], cell);
			// A null sheet value leaves sheetName null, so the reference gets no sheet prefix.
			if (sheetValue != null) {
				sheetValue = ValueConverter.ToText(sheetValue);
				if (sheetValue is ErrorValue) {
					return sheetValue;
				}
				sheetName = (string) sheetValue;
				// A name that NeedsQuoting is wrapped on both sides with the same delimiter string
				// before the separator is added.
				if (sheetName != null && NameValidator2.NeedsQuoting(sheetName)) {
					sheetName = RecordTableEnumerator.b("", 11) + sheetName + RecordTableEnumerator.b("", 11);
				}
			}
		}

		text = DateConverter.ToCellAddress(row, column);
		if (absoluteRow) {
			// Inserts the row marker once, before the first digit in the generated address; the
			// break stops the scan after that insertion.
			for (int index = 0; index < text.Length; index++) {
				if (text[index] >= '0' && text[index] <= '9') {
					text = text.Insert(index, RecordTableEnumerator.b("", 11));
					break;
				}
			}
		}
		// The column marker goes at the very start of the address text.
		if (absoluteColumn) {
			text = text.Insert(0, RecordTableEnumerator.b("", 11));
		}
		// The sheet prefix is added last, so the digit scan above never sees it; a sheet name with
		// digits would otherwise get the row marker inside it.
		if (sheetName != null) {
			text = sheetName + RecordTableEnumerator.b("", 11) + text;
		}
		return text;
	}
}

/*
 * Evaluates one group of spreadsheet functions over parsed formula nodes: row and column numbers,
 * cell-information queries, character codes, index selection, ceiling rounding, logical AND,
 * averaging, trigonometry, and k-th largest or smallest value. Each method evaluates its argument
 * nodes through the shared Evaluate, converts the results with ValueConverter, NumberConverter or
 * DateConverter, and returns a double, int, string, bool, array or FormulaError. An argument count
 * the function cannot take throws FormulaException, naming the sheet and address. ResolveReference
 * decodes a reference token into a {row, column, book, sheet} array for the info query. The
 * methods share Context (sheets, names, 1904 date option), its calcQueue, and the cursor field.
 */
using System;
using System.Collections;
using System.Text;

internal partial class FormulaEvaluator
{
	/// <summary>
	/// With no argument this returns the calling cell's 1-based row or column, and 1.0 when there
	/// is no cell. With one argument it returns that argument's numeric or array result, and
	/// #VALUE! for any other type. Example: for a cell at zero-based row 4, ROW() gives 5.0.
	/// </summary>
	private object EvaluateRowOrColumn(FormulaNode node, Cell cell)
	{
		if (node.GetArguments() != null && node.GetArguments().Count != 0)
		{
			// Only zero or one argument is accepted; two or more throw.
			if (node.GetArguments().Count > 1)
			{
				throw new FormulaException(ErrorCode2.InvalidFormula, "Invalid formula in " + cell.GetWorksheet().GetSheet().GetName() + ":" + cell.GetAddress());
			}
			FormulaNode argument = (FormulaNode)node.GetArguments()[0];
			if (argument.GetToken() != null)
			{
				byte tokenType = argument.GetToken()[0];
				// Arguments whose token starts with byte 23 or 29 to 31 are rejected before
				// evaluation. The unsigned subtraction makes a single comparison cover all three
				// values 29, 30 and 31.
				if (tokenType == 23 || (uint)(tokenType - 29) <= 2u)
				{
					throw new FormulaException(ErrorCode2.InvalidFormula, "Invalid formula in " + cell.GetWorksheet().GetSheet().GetName() + ":" + cell.GetAddress());
				}
			}
			object result = Evaluate(argument, cell);
			// Errors pass through unchanged. Doubles and arrays are returned as they are, and
			// anything else becomes #VALUE!.
			if (result is FormulaError)
			{
				return result;
			}
			if (Type.GetTypeCode(result.GetType()) != TypeCode.Double)
			{
				if (!(result is Array))
				{
					return FormulaError.Value;
				}
				return result;
			}
			return result;
		}
		if (cell == null)
		{
			return 1.0;
		}
		// Only the exact name "ROW" selects the row, so every other name yields the column.
		if (node.GetFunctionName() == "ROW")
		{
			return (double)(cell.GetRow() + 1);
		}
		return (double)(cell.GetColumn() + 1);
	}

	/// <summary>
	/// Turns a reference token into {row, column, book index, sheet index}, with zero-based row and
	/// column. It returns null when a name has no range or when the first token byte matches none
	/// of the cases. Row, column and sheet default to 0 when cell is null. The book index defaults
	/// to the current book.
	/// </summary>
	private int[] ResolveReference(FormulaNode node, Cell cell)
	{
		int[] reference = null;
		int sheetIndex = 0;
		if (cell != null)
		{
			sheetIndex = cell.GetWorksheet().GetSheet().GetIndex();
		}
		int externIndex = 0;
		int bookIndex = Context.Sheets().GetBookIndex();
		int row = 0;
		int column = 0;
		if (cell != null)
		{
			row = cell.GetRow();
			column = cell.GetColumn();
		}
		switch (node.GetToken()[0])
		{
		case 35:
		case 67:
		case 99:
		{
			// The name index is stored 1-based in bytes 1 and 2, so 1 is subtracted before the
			// lookup.
			int index = BitConverter.ToUInt16(node.GetToken(), 1) - 1;
			CellRange2 range = Context.Sheets().GetNames().GetItem(index)
				.GetRange();
			if (range == null)
			{
				return null;
			}
			reference = new int[4]
			{
				range.FirstRow(),
				range.FirstColumn(),
				bookIndex,
				range.Workbook().GetIndex()
			};
			break;
		}
		case 36:
		case 68:
		case 100:
			reference = new int[4]
			{
				BitConverter.ToUInt16(node.GetToken(), 1),
				node.GetToken()[3],
				bookIndex,
				sheetIndex
			};
			break;
		case 37:
		case 69:
		case 101:
			reference = new int[4]
			{
				BitConverter.ToUInt16(node.GetToken(), 1),
				node.GetToken()[5],
				bookIndex,
				sheetIndex
			};
			break;
		case 45:
		case 77:
		case 109:
			reference = new int[4]
			{
				ReferenceFormatter.DecodeIndex(node.GetToken(), 1, row, node.GetToken()[6]),
				ReferenceFormatter.DecodeByteIndex(node.GetToken(), 5, column, node.GetToken()[6]),
				bookIndex,
				sheetIndex
			};
			break;
		case 44:
		case 76:
		case 108:
			reference = new int[4]
			{
				ReferenceFormatter.DecodeIndex(node.GetToken(), 1, row, node.GetToken()[4]),
				ReferenceFormatter.DecodeByteIndex(node.GetToken(), 3, column, node.GetToken()[4]),
				bookIndex,
				sheetIndex
			};
			break;
		case 59:
		case 91:
		case 123:
		{
			reference = new int[4];
			// The extern index in bytes 1 and 2 is looked up in the extern-sheet table, which
			// supplies the book and sheet. The row follows in bytes 3 and 4.
			externIndex = BitConverter.ToUInt16(node.GetToken(), 1);
			bookIndex = Context.Sheets().GetExternSheets()
				.GetBookIndex(externIndex);
			sheetIndex = Context.Sheets().GetExternSheets()
				.GetSheetIndex(externIndex);
			reference[0] = BitConverter.ToUInt16(node.GetToken(), 3);
			reference[1] = node.GetToken()[7];
			reference[2] = bookIndex;
			reference[3] = sheetIndex;
			break;
		}
		case 58:
		case 90:
		case 122:
		{
			reference = new int[4];
			externIndex = BitConverter.ToUInt16(node.GetToken(), 1);
			bookIndex = Context.Sheets().GetExternSheets()
				.GetBookIndex(externIndex);
			sheetIndex = Context.Sheets().GetExternSheets()
				.GetSheetIndex(externIndex);
			reference[0] = BitConverter.ToUInt16(node.GetToken(), 3);
			reference[1] = node.GetToken()[5];
			reference[2] = bookIndex;
			reference[3] = sheetIndex;
			break;
		}
		}
		return reference;
	}

	/// <summary>
	/// Answers an info query named by the first argument, case-insensitively. The optional second
	/// argument is a reference that picks the cell to inspect. A null cell gives #VALUE!, and an
	/// unknown info name gives "".
	/// </summary>
	private object EvaluateCellInfo(FormulaNode node, Cell cell)
	{
		Worksheet4 sheet = null;
		if (cell == null)
		{
			return FormulaError.Value;
		}
		// The calling cell is registered with the calculation queue before any argument is
		// evaluated.
		Context.calcQueue.Register(cell);
		sheet = cell.GetWorkbookSheet();
		int argumentCount = node.GetArguments().Count;
		if (argumentCount != 1 && argumentCount != 2)
		{
			throw new FormulaException(ErrorCode2.InvalidFormula, "Invalid formula in " + ((sheet != null) ? (sheet.GetName() + ":" + cell.GetAddress()) : ""));
		}
		FormulaNode expression = (FormulaNode)node.GetArguments()[0];
		object value = Evaluate(expression, cell);
		// The info type must evaluate to a string, so numbers and errors both yield #VALUE!.
		if (!(value is string))
		{
			return FormulaError.Value;
		}
		string infoType = (string)value;
		string upperInfoType = infoType.ToUpper();
		switch (upperInfoType)
		{
		case "COL":
		{
			if (argumentCount == 1)
			{
				// COL and ROW return 1-based ints, not doubles. With a reference, the zero-based
				// reference value gets 1 added, and a reference that cannot be resolved gives "".
				return cell.GetColumn() + 1;
			}
			int[] columnReference = ResolveReference((FormulaNode)node.GetArguments()[1], cell);
			if (columnReference != null)
			{
				return columnReference[1] + 1;
			}
			return "";
		}
		case "ROW":
		{
			if (argumentCount == 1)
			{
				return cell.GetRow() + 1;
			}
			int[] rowReference = ResolveReference((FormulaNode)node.GetArguments()[1], cell);
			if (rowReference != null)
			{
				return rowReference[0] + 1;
			}
			return "";
		}
		case "ADDRESS":
		{
			if (argumentCount == 1)
			{
				int rowNumber = cell.GetRow() + 1;
				// Builds an absolute address. Example: zero-based column 2 and row 9 give "$" +
				// name of column 2 + "$10".
				return "$" + DateConverter.GetColumnName(cell.GetColumn()) + "$" + rowNumber;
			}
			int[] addressReference;
			if ((addressReference = ResolveReference((FormulaNode)node.GetArguments()[1], cell)) != null)
			{
				int referenceRow = addressReference[0];
				int referenceColumn = addressReference[1];
				int rowNumber = referenceRow + 1;
				return "$" + DateConverter.GetColumnName(referenceColumn) + "$" + rowNumber;
			}
			return "";
		}
		case "FILENAME":
		{
			string filePath = Context.FilePath();
			if (filePath != null && !(filePath == ""))
			{
				// The file name after the last backslash is wrapped in brackets, then the sheet
				// name is appended. Example: "dir\book.xls" with sheet "S1" gives
				// "dir\[book.xls]S1". With no backslash, LastIndexOf returns -1, so the whole path
				// is bracketed.
				int separatorIndex = filePath.LastIndexOf('\\');
				StringBuilder stringBuilder = new StringBuilder();
				stringBuilder.Append(filePath.Substring(0, separatorIndex + 1));
				stringBuilder.Append('[');
				stringBuilder.Append(filePath.Substring(separatorIndex + 1));
				stringBuilder.Append(']');
				if (node.GetArguments().Count == 1 && sheet != null)
				{
					stringBuilder.Append(sheet.GetName());
				}
				else
				{
					// A second argument that evaluates to a ViewState2 names its sheet by Y.
					// Otherwise the calling cell's own sheet name is used.
					object sheetReference = (node.GetArguments().Count > 1) ? Evaluate((FormulaNode)node.GetArguments()[1], cell) : null;
					if (sheetReference != null && sheetReference is ViewState2)
					{
						stringBuilder.Append(Context.Sheets().GetSheet(((ViewState2)sheetReference).Y).GetName());
					}
					else
					{
						stringBuilder.Append(cell.GetWorksheet().GetSheet().GetName());
					}
				}
				return stringBuilder.ToString();
			}
			return "";
		}
		case "CONTENTS":
		case "TYPE":
		case "PROTECT":
		case "WIDTH":
		case "FORMAT":
		case "PREFIX":
		case "COLOR":
		case "PARENTHESES":
		{
			Cell targetCell = null;
			// Without a reference the calling cell is inspected. With a reference, targetCell is
			// set only when the reference is in the current book and the sheet index is within
			// range. Otherwise it stays null and is still passed to the CellInfo helper.
			if (node.GetArguments().Count == 1)
			{
				targetCell = cell;
			}
			else
			{
				int[] targetReference;
				if ((targetReference = ResolveReference((FormulaNode)node.GetArguments()[1], cell)) != null)
				{
					int bookIndex = targetReference[2];
					int sheetIndex = targetReference[3];
					if (bookIndex == Context.Sheets().GetBookIndex() && sheetIndex >= 0 && sheetIndex < Context.Sheets().Count)
					{
						// WIDTH with a reference is answered here from the column width, rounded
						// half up. Example: 8.43 becomes 8.0. One-argument WIDTH goes to
						// CellInfo.GetWidth instead.
						if (infoType.ToUpper() == "WIDTH")
						{
							return (double)(int)(Context.Sheets().GetSheet(sheetIndex).GetCells()
								.GetColumnWidth(targetReference[1]) + 0.5);
						}
						targetCell = Context.Sheets().GetSheet(sheetIndex).GetCells()
							.GetCell(targetReference[0], targetReference[1]);
					}
				}
			}
			switch (infoType.ToUpper())
			{
			case "CONTENTS":
				return CellInfo.GetContents(targetCell);
			case "TYPE":
				return CellInfo.GetCellType(targetCell);
			case "PROTECT":
				return CellInfo.GetProtect(targetCell);
			case "WIDTH":
				return CellInfo.GetWidth(targetCell);
			case "FORMAT":
				return CellInfo.GetFormat(targetCell);
			case "PREFIX":
				return CellInfo.GetPrefix(targetCell);
			case "COLOR":
				return CellInfo.GetColor(targetCell);
			case "PARENTHESES":
				return CellInfo.GetParentheses(targetCell);
			default:
				return FormulaError.Value;
			}
		}
		default:
			return "";
		}
	}

	/// <summary>
	/// Returns the character whose code is the argument truncated to an int. The code must lie from
	/// 1 to 255, otherwise the result is #VALUE!. Example: 65.9 becomes 65 and returns "A".
	/// </summary>
	private object EvaluateChar(FormulaNode node, Cell cell)
	{
		FormulaNode argument = (FormulaNode)node.GetArguments()[0];
		object value = Evaluate(argument, cell);
		if (value == null)
		{
			return FormulaError.Value;
		}
		if (value is FormulaError)
		{
			return value;
		}
		int code = 0;
		switch (Type.GetTypeCode(value.GetType()))
		{
		case TypeCode.String:
		{
			string text = (string)value;
			// Text must look numeric before it is parsed. A parse failure is caught and reported
			// as #VALUE!.
			if (!StringHelper.IsNumeric(text))
			{
				return FormulaError.Value;
			}
			try
			{
				code = (int)double.Parse(text);
				if (code <= 0 || code > byte.MaxValue)
				{
					return FormulaError.Value;
				}
			}
			catch
			{
				return FormulaError.Value;
			}
			break;
		}
		case TypeCode.Boolean:
			// TRUE counts as code 1, and FALSE is rejected like code 0.
			if (!(bool)value)
			{
				return FormulaError.Value;
			}
			code = 1;
			break;
		case TypeCode.Double:
			code = (int)NumberConverter.ToDouble(value);
			if (code <= 0 || code > byte.MaxValue)
			{
				return FormulaError.Value;
			}
			break;
		case TypeCode.DateTime:
			// Dates are converted to their serial number under the workbook's date system before
			// the range check.
			code = (int)DateConverter.ToSerialDate((DateTime)value, Context.Options().IsDate1904());
			if (code <= 0 || code > byte.MaxValue)
			{
				return FormulaError.Value;
			}
			break;
		default:
			return FormulaError.Value;
		}
		return ((char)code).ToString();
	}

	/// <summary>
	/// Argument 0 is the 1-based index into the remaining arguments, and only the chosen one is
	/// evaluated. Example: with arguments (2, "a", "b") the count is 3, index 2 returns "b", and
	/// index 3 fails the bound check with #VALUE!.
	/// </summary>
	private object EvaluateChoose(FormulaNode node, Cell cell)
	{
		int index;
		// From 2 to 30 arguments are accepted; any other count throws.
		if (node.GetArguments() != null && node.GetArguments().Count >= 2 && node.GetArguments().Count <= 30)
		{
			object value = Evaluate((FormulaNode)node.GetArguments()[0], cell);
			if (value == null)
			{
				return FormulaError.Value;
			}
			value = ValueConverter.ToNumber(value, Context.Options().IsDate1904());
			if (value is FormulaError)
			{
				return value;
			}
			if (value is string)
			{
				return FormulaError.Value;
			}
			index = (int)NumberConverter.ToDouble(value);
			if (index <= 0)
			{
				return FormulaError.Value;
			}
			if (index >= node.GetArguments().Count)
			{
				return FormulaError.Value;
			}
		}
		else
		{
			throw new FormulaException(ErrorCode2.InvalidFormula, "Invalid formula in " + cell.GetWorksheet().GetSheet().GetName() + ":" + cell.GetAddress());
		}
		return Evaluate((FormulaNode)node.GetArguments()[index], cell);
	}

	/// <summary>
	/// Rounds the first number up to a multiple of the second. A null operand, or a zero number or
	/// significance, returns 0.0. Example: 2.5 with significance 1 gives ceil(2.5)=3, so 3. For
	/// -2.5 with significance 2, -1.25 rounds up to -1, which is negative, so #NUM!. For -2.5 with
	/// -2, 1.25 rounds up to 2, giving -4.
	/// </summary>
	private object EvaluateCeiling(FormulaNode node, Cell cell)
	{
		if (node.GetArguments().Count != 2)
		{
			throw new FormulaException(ErrorCode2.InvalidFormula, "Invalid formula in " + cell.GetWorksheet().GetSheet().GetName() + ":" + cell.GetAddress());
		}
		object numberValue = Evaluate((FormulaNode)node.GetArguments()[0], cell);
		if (numberValue == null)
		{
			return 0.0;
		}
		numberValue = ValueConverter.ToNumber(numberValue, Context.Options().IsDate1904());
		if (numberValue is FormulaError)
		{
			return numberValue;
		}
		double number = (double)numberValue;
		object significanceValue = Evaluate((FormulaNode)node.GetArguments()[1], cell);
		if (significanceValue == null)
		{
			return 0.0;
		}
		significanceValue = ValueConverter.ToNumber(significanceValue, Context.Options().IsDate1904());
		if (significanceValue is FormulaError)
		{
			return significanceValue;
		}
		double significance = (double)significanceValue;
		if (number != 0.0 && significance != 0.0)
		{
			double multiple = Math.Ceiling(number / significance);
			if (multiple < 0.0)
			{
				return FormulaError.Num;
			}
			return multiple * significance;
		}
		return 0.0;
	}

	/// <summary>
	/// count tracks how many arguments contributed a logical value. If none did, the result is
	/// #VALUE!. From 1 to 30 arguments are accepted; any other count throws.
	/// </summary>
	private object EvaluateAnd(FormulaNode node, Cell cell)
	{
		if (node.GetArguments().Count != 0 && node.GetArguments().Count <= 30)
		{
			int count = 0;
			object value = null;
			bool result = true;
			for (int i = 0; i < node.GetArguments().Count; i++)
			{
				FormulaNode argument = (FormulaNode)node.GetArguments()[i];
				value = Evaluate(argument, cell);
				if (value == null)
				{
					// A null result counts as FALSE only when the argument token starts with byte
					// 22. Other nulls are skipped.
					if (argument.GetToken()[0] == 22)
					{
						result = false;
						count++;
					}
					continue;
				}
				// Errors are checked before the result test, so an error in any argument is
				// returned even after the result is already false.
				if (value is FormulaError)
				{
					return value;
				}
				// Once result is false, later non-error values skip the type checks and are simply
				// counted.
				if (result)
				{
					switch (Type.GetTypeCode(value.GetType()))
					{
					case TypeCode.Double:
						if ((double)value == 0.0)
						{
							result = false;
						}
						break;
					case TypeCode.Int32:
						if ((int)value == 0)
						{
							result = false;
						}
						break;
					case TypeCode.Boolean:
						if (!(bool)value)
						{
							result = false;
						}
						break;
					case TypeCode.DateTime:
						break;
					case TypeCode.String:
						// Text from a literal or text token is ignored without being counted. Text
						// from any other source gives #VALUE!.
						if (argument.GetToken()[0] == 34 || ValueConverter.IsTextToken(argument.GetToken()[0]))
						{
							continue;
						}
						return FormulaError.Value;
					default:
						if (!(value is Array))
						{
							continue;
						}
						// Arrays are read as rows of inner arrays. Numbers and booleans inside
						// them can turn the result false, and the whole array is counted once if
						// it held any of these.
						Array rows = (Array)value;
						bool hasLogicalValue = false;
						for (int j = 0; j < rows.Length; j++)
						{
							Array row = (Array)rows.GetValue(j);
							if (row == null)
							{
								continue;
							}
							for (int k = 0; k < row.Length; k++)
							{
								object item = row.GetValue(k);
								if (item == null)
								{
									continue;
								}
								if (item is FormulaError)
								{
									return item;
								}
								if (result)
								{
									switch (Type.GetTypeCode(item.GetType()))
									{
									case TypeCode.Double:
										if ((double)item == 0.0)
										{
											result = false;
										}
										hasLogicalValue = true;
										break;
									case TypeCode.Int32:
										if ((int)item == 0)
										{
											result = false;
										}
										hasLogicalValue = true;
										break;
									case TypeCode.Boolean:
										if (!(bool)item)
										{
											result = false;
										}
										hasLogicalValue = true;
										break;
									}
								}
							}
						}
						if (hasLogicalValue)
						{
							count++;
						}
						continue;
					}
				}
				count++;
			}
			if (count == 0)
			{
				return FormulaError.Value;
			}
			return result;
		}
		throw new FormulaException(ErrorCode2.InvalidFormula, "Invalid formula in " + cell.GetWorksheet().GetSheet().GetName() + ":" + cell.GetAddress());
	}

	/// <summary>
	/// Sums the numeric arguments and divides by how many were counted. Example: AVERAGE(2, 4)
	/// gives 6 / 2 = 3. With nothing counted the result is #DIV/0!.
	/// </summary>
	private object EvaluateAverage(FormulaNode node, Cell cell)
	{
		if (node.GetArguments().Count == 0)
		{
			throw new FormulaException(ErrorCode2.InvalidFormula, "Invalid formula in " + cell.GetWorksheet().GetSheet().GetName() + ":" + cell.GetAddress());
		}
		double sum = 0.0;
		int count = 0;
		for (int i = 0; i < node.GetArguments().Count; i++)
		{
			FormulaNode argument = (FormulaNode)node.GetArguments()[i];
			object value = Evaluate(argument, cell);
			if (value == null)
			{
				continue;
			}
			// Inside arrays only doubles and dates are averaged, and dates are counted as serial
			// numbers. Other types are skipped, and errors are returned at once.
			if (value is Array)
			{
				Array rows = (Array)value;
				for (int j = 0; j < rows.Length; j++)
				{
					Array row = (Array)rows.GetValue(j);
					for (int k = 0; k < row.Length; k++)
					{
						object item = row.GetValue(k);
						if (item == null)
						{
							continue;
						}
						if (item is FormulaError)
						{
							return item;
						}
						switch (Type.GetTypeCode(item.GetType()))
						{
						case TypeCode.Double:
							sum += (double)item;
							count++;
							break;
						case TypeCode.DateTime:
							sum += DateConverter.ToSerialDate((DateTime)item, Context.Options().IsDate1904());
							count++;
							break;
						}
					}
				}
			}
			else
			{
				if (value is FormulaError)
				{
					return value;
				}
				// convertText is false for argument tokens starting with bytes 11, 23, 29, 33 or
				// 34, and ToAverageNumber receives this flag.
				bool convertText = true;
				if (argument.GetToken() != null)
				{
					switch (argument.GetToken()[0])
					{
					case 11:
					case 23:
					case 29:
					case 33:
					case 34:
						convertText = false;
						break;
					}
				}
				value = ValueConverter.ToAverageNumber(Context, value, convertText);
				if (value is FormulaError)
				{
					return value;
				}
				sum += (double)value;
				count += cursor + 1;
			}
			// The shared cursor is reset after each argument and again before returning, so the
			// next argument and the next call start from zero.
			cursor = 0;
		}
		if (count == 0)
		{
			return FormulaError.Div0;
		}
		sum /= (double)count;
		cursor = 0;
		return sum;
	}

	private object EvaluateCos(FormulaNode node, Cell cell)
	{
		if (node.GetArguments().Count != 1)
		{
			throw new FormulaException(ErrorCode2.InvalidFormula, "Invalid formula in " + cell.GetWorksheet().GetSheet().GetName() + ":" + cell.GetAddress());
		}
		FormulaNode expression = (FormulaNode)node.GetArguments()[0];
		// Errors and any other non-double results of the conversion are returned unchanged. The
		// same pattern is used by the other trigonometric functions below.
		object value = ValueConverter.ToNumber(Evaluate(expression, cell), Context.Options().IsDate1904());
		if (!(value is double))
		{
			return value;
		}
		return Math.Cos((double)value);
	}

	private object EvaluateSin(FormulaNode node, Cell cell)
	{
		if (node.GetArguments().Count != 1)
		{
			throw new FormulaException(ErrorCode2.InvalidFormula, "Invalid formula in " + cell.GetWorksheet().GetSheet().GetName() + ":" + cell.GetAddress());
		}
		FormulaNode expression = (FormulaNode)node.GetArguments()[0];
		object value = ValueConverter.ToNumber(Evaluate(expression, cell), Context.Options().IsDate1904());
		if (!(value is double))
		{
			return value;
		}
		return Math.Sin((double)value);
	}

	private object EvaluateAcos(FormulaNode node, Cell cell)
	{
		if (node.GetArguments().Count != 1)
		{
			throw new FormulaException(ErrorCode2.InvalidFormula, "Invalid formula in " + cell.GetWorksheet().GetSheet().GetName() + ":" + cell.GetAddress());
		}
		FormulaNode expression = (FormulaNode)node.GetArguments()[0];
		object value = ValueConverter.ToNumber(Evaluate(expression, cell), Context.Options().IsDate1904());
		if (!(value is double))
		{
			return value;
		}
		double number = (double)value;
		// Inputs outside [-1, 1] are outside the arccosine domain and give #NUM!.
		if (Math.Abs(number) > 1.0)
		{
			return FormulaError.Num;
		}
		return Math.Acos(number);
	}

	private object EvaluateAsin(FormulaNode node, Cell cell)
	{
		if (node.GetArguments().Count != 1)
		{
			throw new FormulaException(ErrorCode2.InvalidFormula, "Invalid formula in " + cell.GetWorksheet().GetSheet().GetName() + ":" + cell.GetAddress());
		}
		FormulaNode expression = (FormulaNode)node.GetArguments()[0];
		object value = ValueConverter.ToNumber(Evaluate(expression, cell), Context.Options().IsDate1904());
		if (!(value is double))
		{
			return value;
		}
		double number = (double)value;
		// Only inputs in [-1, 1] are passed to Math.Asin; others give #NUM!.
		if (number <= 1.0 && number >= -1.0)
		{
			return Math.Asin((double)value);
		}
		return FormulaError.Num;
	}

	private object EvaluateSinh(FormulaNode node, Cell cell)
	{
		if (node.GetArguments().Count != 1)
		{
			throw new FormulaException(ErrorCode2.InvalidFormula, "Invalid formula in " + cell.GetWorksheet().GetSheet().GetName() + ":" + cell.GetAddress());
		}
		FormulaNode expression = (FormulaNode)node.GetArguments()[0];
		object value = ValueConverter.ToNumber(Evaluate(expression, cell), Context.Options().IsDate1904());
		if (!(value is double))
		{
			return value;
		}
		return Math.Sinh((double)value);
	}

	private object EvaluateCosh(FormulaNode node, Cell cell)
	{
		if (node.GetArguments().Count != 1)
		{
			throw new FormulaException(ErrorCode2.InvalidFormula, "Invalid formula in " + cell.GetWorksheet().GetSheet().GetName() + ":" + cell.GetAddress());
		}
		FormulaNode expression = (FormulaNode)node.GetArguments()[0];
		object value = ValueConverter.ToNumber(Evaluate(expression, cell), Context.Options().IsDate1904());
		if (!(value is double))
		{
			return value;
		}
		return Math.Cosh((double)value);
	}

	/// <summary>
	/// Returns the k-th smallest or largest number in the first argument. Exactly two arguments are
	/// accepted, and an error in either one is returned.
	/// </summary>
	private object EvaluateLargeOrSmall(FormulaNode node, Cell cell, bool isSmall)
	{
		if (node.GetArguments() != null && node.GetArguments().Count == 2)
		{
			FormulaNode arrayArgument = (FormulaNode)node.GetArguments()[0];
			object arrayValue = Evaluate(arrayArgument, cell);
			if (arrayValue != null && arrayValue is FormulaError)
			{
				return arrayValue;
			}
			FormulaNode positionArgument = (FormulaNode)node.GetArguments()[1];
			object positionValue = Evaluate(positionArgument, cell);
			if (positionValue != null && positionValue is FormulaError)
			{
				return positionValue;
			}
			if (arrayValue is object[][])
			{
				object[][] rows = (object[][])arrayValue;
				if (positionValue is double)
				{
					int position;
					// SMALL truncates k, while LARGE rounds k up. Example: k=2.3 becomes 2 for
					// SMALL and 3 for LARGE.
					if (isSmall)
					{
						position = (int)NumberConverter.ToDouble(positionValue);
					}
					else
					{
						double value = NumberConverter.ToDouble(positionValue);
						position = (int)Math.Ceiling(value);
					}
					if (position <= 0)
					{
						return FormulaError.Num;
					}
					object[] firstRow = rows[0];
					ArrayList numbers = new ArrayList();
					for (int i = 0; i < rows.Length; i++)
					{
						if (rows[i] == null)
						{
							continue;
						}
						// Each row is scanned to the length of the first row, and only double
						// values are gathered.
						for (int j = 0; j < firstRow.Length; j++)
						{
							object item = rows[i][j];
							if (item is double)
							{
								numbers.Add(item);
							}
						}
					}
					// After the ascending sort, SMALL takes index k-1 and LARGE takes Count-k.
					// Example: {3,1,2} with k=1 sorts to {1,2,3}, giving 1 and 3.
					numbers.Sort();
					if (position > numbers.Count)
					{
						return FormulaError.Num;
					}
					if (isSmall)
					{
						return numbers[position - 1];
					}
					return numbers[numbers.Count - position];
				}
				return FormulaError.Value;
			}
			// A single non-array value must be a double, and only k=1 returns it. Any other k
			// gives #NUM!.
			if (!(arrayValue is double))
			{
				return FormulaError.Num;
			}
			if (positionValue is double)
			{
				int singlePosition;
				if (isSmall)
				{
					singlePosition = (int)NumberConverter.ToDouble(positionValue);
				}
				else
				{
					double value = NumberConverter.ToDouble(positionValue);
					singlePosition = (int)Math.Ceiling(value);
				}
				if (singlePosition == 1)
				{
					return arrayValue;
				}
				return FormulaError.Num;
			}
			return FormulaError.Num;
		}
		throw new FormulaException(ErrorCode2.InvalidFormula, "Invalid formula in " + cell.GetWorksheet().GetSheet().GetName() + ":" + cell.GetAddress());
	}
}

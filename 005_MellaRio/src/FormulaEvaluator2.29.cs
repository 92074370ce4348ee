/*
 * Resolves formula reference tokens to row, column, book and sheet positions, and evaluates three
 * functions over formula node trees. The first reports information about a cell chosen by a
 * keyword. The second turns a numeric code into a one-character string. The third picks one
 * argument by a 1-based index. The info function calls ResolveReference to locate its optional
 * second argument, and all three call Evaluate on child nodes; keyword tables are built lazily
 * into shared static fields on LookupTables2.
 */
using System;
using System.Collections.Generic;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator2
{
	/// <summary>
	/// Returns a four-element array ordered row, column, book index, sheet index, or null when the
	/// first data byte is not a listed kind or a name has no range. Each group of three cases is
	/// decoded identically. Without a cell, the sheet defaults to 0 and relative offsets are taken
	/// from row 0, column 0.
	/// </summary>
	private int[] ResolveReference(FormulaNode node, CellValue8 cell)
	{
		int sheetIndex = 0;
		if (cell != null)
		{
			sheetIndex = cell.Sheet().GetWorksheet().GetIndex();
		}
		int bookIndex = this.Context.GetWorkbook().GetBookIndex();
		int baseRow = 0;
		int baseColumn = 0;
		if (cell != null)
		{
			baseRow = cell.Row();
			baseColumn = cell.Column();
		}
		byte[] data = node.GetData();
		switch (data[0])
		{
		case 35:
		case 67:
		case 99:
		{
			// The stored name index is 1-based, so a stored 1 selects item 0 of the workbook
			// names.
			int nameIndex = BitConverter.ToUInt16(data, 1) - 1;
			Formula3 name = this.Context.GetWorkbook().GetNames().GetItem(nameIndex);
			CellRange3 range = name.GetRange();
			if (range == null)
			{
				return null;
			}
			// Names put the range's Left in the row slot and Top in the column slot, and report
			// their own sheet rather than the calling cell's.
			return new int[4] { range.Left, range.Top, bookIndex, range.Sheet.GetIndex() };
		}
		case 36:
		case 68:
		case 100:
			// Row is a 16-bit value at byte 1 and column a single byte at offset 3; the current
			// workbook and the caller's sheet are assumed.
			return new int[4] { BitConverter.ToUInt16(data, 1), data[3], bookIndex, sheetIndex };
		case 37:
		case 69:
		case 101:
			// Same as the previous group, but the column byte is read at offset 5, so bytes 3 and
			// 4 are not read.
			return new int[4] { BitConverter.ToUInt16(data, 1), data[5], bookIndex, sheetIndex };
		case 44:
		case 76:
		case 108:
			// ReferenceFormatter decodes row and column against the caller's position, and the
			// byte at offset 4 is passed to both reads.
			return new int[4] { ReferenceFormatter.ReadRow(data, 1, baseRow, data[4]), ReferenceFormatter.ReadColumn(data, 3, baseColumn, data[4]), bookIndex, sheetIndex };
		case 45:
		case 77:
		case 109:
			return new int[4] { ReferenceFormatter.ReadRow(data, 1, baseRow, data[6]), ReferenceFormatter.ReadColumn(data, 5, baseColumn, data[6]), bookIndex, sheetIndex };
		case 58:
		case 90:
		case 122:
		{
			// A 16-bit extern-sheet index at byte 1 supplies book and sheet, so the result can
			// point outside the current sheet or workbook.
			int externIndex = BitConverter.ToUInt16(data, 1);
			int externBook = this.Context.GetWorkbook().GetExternSheets().GetBookIndex(externIndex);
			int externSheet = this.Context.GetWorkbook().GetExternSheets().GetSheetIndex(externIndex);
			return new int[4] { BitConverter.ToUInt16(data, 3), data[5], externBook, externSheet };
		}
		case 59:
		case 91:
		case 123:
		{
			int externIndex = BitConverter.ToUInt16(data, 1);
			int externBook = this.Context.GetWorkbook().GetExternSheets().GetBookIndex(externIndex);
			int externSheet = this.Context.GetWorkbook().GetExternSheets().GetSheetIndex(externIndex);
			// Same as the previous group, but the column byte is read at offset 7 instead of 5.
			return new int[4] { BitConverter.ToUInt16(data, 3), data[7], externBook, externSheet };
		}
		default:
			return null;
		}
	}

	private object EvaluateFormula(FormulaNode node, CellValue8 cell)
	{
		int stringKey = 9;
		if (cell != null)
		{
			// Registration happens before any validation, so the cell is recorded even when the
			// call later throws or returns an error.
			this.Context.VolatileTracker.Register(cell);
		}
		int argumentCount = node.GetChildren().Count;
		// Only one or two arguments are accepted: the keyword, then an optional reference.
		if (argumentCount != 1 && argumentCount != 2)
		{
			throw new RecordException(ErrorCode.WrongArgumentCount, string.Concat(RecordTableEnumerator.Decrypt("", stringKey), cell.Sheet().GetWorksheet().GetName(), RecordTableEnumerator.Decrypt("", stringKey), cell.ToAddress()));
		}
		object infoType = this.Evaluate((FormulaNode)node.GetChildren()[0], cell);
		if (!(infoType is string))
		{
			return ErrorValue.Value;
		}
		// Upper-casing before lookup makes keyword matching case-insensitive.
		string infoName = ((string)infoType).ToUpper();
		// The twelve-entry table is built once and shared. Indices 0 to 3 are handled directly,
		// and indices 4 to 11 go to a second table below.
		if (LookupTables2.CellInfoTypes == null)
		{
			Dictionary<string, int> infoTypes = new Dictionary<string, int>(12);
			infoTypes.Add(RecordTableEnumerator.Decrypt("", stringKey), 0);
			infoTypes.Add(RecordTableEnumerator.Decrypt("", stringKey), 1);
			infoTypes.Add(RecordTableEnumerator.Decrypt("", stringKey), 2);
			infoTypes.Add(RecordTableEnumerator.Decrypt("", stringKey), 3);
			infoTypes.Add(RecordTableEnumerator.Decrypt("", stringKey), 4);
			infoTypes.Add(RecordTableEnumerator.Decrypt("", stringKey), 5);
			infoTypes.Add(RecordTableEnumerator.Decrypt("", stringKey), 6);
			infoTypes.Add(RecordTableEnumerator.Decrypt("", stringKey), 7);
			infoTypes.Add(RecordTableEnumerator.Decrypt("", stringKey), 8);
			infoTypes.Add(RecordTableEnumerator.Decrypt("", stringKey), 9);
			infoTypes.Add(RecordTableEnumerator.Decrypt("", stringKey), 10);
			infoTypes.Add(RecordTableEnumerator.Decrypt("", stringKey), 11);
			LookupTables2.CellInfoTypes = infoTypes;
		}
		int infoIndex;
		// An unknown keyword yields an empty string rather than an error.
		if (!LookupTables2.CellInfoTypes.TryGetValue(infoName, out infoIndex))
		{
			return "";
		}
		switch (infoIndex)
		{
		case 0:
		{
			if (argumentCount == 1)
			{
				// Positions are zero-based internally, so column index 2 is reported as 3.
				return cell.Column() + 1;
			}
			// The second argument is decoded as a raw reference token, not evaluated, so an
			// unrecognized token gives an empty string.
			int[] columnReference = this.ResolveReference((FormulaNode)node.GetChildren()[1], cell);
			if (columnReference == null)
			{
				return "";
			}
			return columnReference[1] + 1;
		}
		case 1:
		{
			if (argumentCount == 1)
			{
				return cell.Row() + 1;
			}
			int[] rowReference = this.ResolveReference((FormulaNode)node.GetChildren()[1], cell);
			if (rowReference == null)
			{
				return "";
			}
			return rowReference[0] + 1;
		}
		case 2:
		{
			string fileName = this.Context.GetFileName();
			if (fileName == null || fileName == "")
			{
				return "";
			}
			// For C:\dir\book.xls this builds C:\dir\[book.xls] followed by a sheet name. With no
			// backslash, separator is -1, so the whole name is bracketed.
			int separator = fileName.LastIndexOf('\\');
			StringBuilder builder = new StringBuilder();
			builder.Append(fileName.Substring(0, separator + 1));
			builder.Append('[');
			builder.Append(fileName.Substring(separator + 1));
			builder.Append(']');
			if (node.GetChildren().Count == 1)
			{
				builder.Append(cell.Sheet().GetWorksheet().GetName());
				return builder.ToString();
			}
			// Here the argument is evaluated, and its sheet is used only for a RangeReference; any
			// other result falls back to the caller's sheet.
			object reference = this.Evaluate((FormulaNode)node.GetChildren()[1], cell);
			if (reference is RangeReference)
			{
				builder.Append(this.Context.GetWorkbook().GetSheet(((RangeReference)reference).SheetIndex).GetName());
			}
			else
			{
				builder.Append(cell.Sheet().GetWorksheet().GetName());
			}
			return builder.ToString();
		}
		case 3:
		{
			if (argumentCount == 1)
			{
				int row = cell.Row() + 1;
				// The zero-based column goes to ToColumnLetters unchanged, while the row is
				// shifted to 1-based.
				return string.Concat(RecordTableEnumerator.Decrypt("", stringKey), DateConverter.ToColumnLetters(cell.Column()), RecordTableEnumerator.Decrypt("", stringKey), row.ToString());
			}
			int[] addressReference = this.ResolveReference((FormulaNode)node.GetChildren()[1], cell);
			if (addressReference == null)
			{
				return "";
			}
			int referenceRow = addressReference[0] + 1;
			return string.Concat(RecordTableEnumerator.Decrypt("", stringKey), DateConverter.ToColumnLetters(addressReference[1]), RecordTableEnumerator.Decrypt("", stringKey), referenceRow.ToString());
		}
		case 4:
		case 5:
		case 6:
		case 7:
		case 8:
		case 9:
		case 10:
		case 11:
		{
			// Target stays null when the reference is unresolved, belongs to another workbook, or
			// has a sheet index outside the workbook; the formatter calls then receive null.
			CellValue8 target = null;
			if (node.GetChildren().Count == 1)
			{
				target = cell;
			}
			else
			{
				int[] reference = this.ResolveReference((FormulaNode)node.GetChildren()[1], cell);
				if (reference != null)
				{
					int referenceBook = reference[2];
					int referenceSheet = reference[3];
					if (referenceBook == this.Context.GetWorkbook().GetBookIndex() && referenceSheet >= 0 && referenceSheet < this.Context.GetWorkbook().Count)
					{
						// One keyword returns the referenced column's width rounded half up by
						// adding 0.5 and truncating: 8.43 gives 8 and 8.6 gives 9.
						if (infoName == RecordTableEnumerator.Decrypt("", stringKey))
						{
							return (double)(int)(this.Context.GetWorkbook().GetSheet(referenceSheet).GetCells().GetColumnWidth(reference[1]) + 0.5);
						}
						target = this.Context.GetWorkbook().GetSheet(referenceSheet).GetCells().GetCell(reference[0], reference[1]);
					}
				}
			}
			// This table maps keywords to the formatter calls below. A keyword found in the first
			// table but missing here returns the value error.
			if (LookupTables2.CellInfoValueTypes == null)
			{
				Dictionary<string, int> valueTypes = new Dictionary<string, int>(8);
				valueTypes.Add(RecordTableEnumerator.Decrypt("", stringKey), 0);
				valueTypes.Add(RecordTableEnumerator.Decrypt("", stringKey), 1);
				valueTypes.Add(RecordTableEnumerator.Decrypt("", stringKey), 2);
				valueTypes.Add(RecordTableEnumerator.Decrypt("", stringKey), 3);
				valueTypes.Add(RecordTableEnumerator.Decrypt("", stringKey), 4);
				valueTypes.Add(RecordTableEnumerator.Decrypt("", stringKey), 5);
				valueTypes.Add(RecordTableEnumerator.Decrypt("", stringKey), 6);
				valueTypes.Add(RecordTableEnumerator.Decrypt("", stringKey), 7);
				LookupTables2.CellInfoValueTypes = valueTypes;
			}
			int valueIndex;
			if (!LookupTables2.CellInfoValueTypes.TryGetValue(infoName, out valueIndex))
			{
				return ErrorValue.Value;
			}
			switch (valueIndex)
			{
			case 0:
				return FormulaConverter.RenderExpression(target);
			case 1:
				return FormulaConverter.GetRawValue(target);
			case 2:
				return FormulaConverter.GetFormatName(target);
			case 3:
				return FormulaConverter.GetVolatileFlag(target);
			case 4:
				return FormulaConverter.GetTypeLabel(target);
			case 5:
				return FormulaConverter.GetRoundedValue(target);
			case 6:
				return FormulaConverter.GetBracketedNameValue(target);
			case 7:
				return FormulaConverter.GetNumericValue(target);
			default:
				return ErrorValue.Value;
			}
		}
		default:
			return "";
		}
	}

	/// <summary>
	/// Returns the character with an integer code as a one-character string. A null, an unsupported
	/// type, or a code outside 1 to 255 gives the value error, and an incoming error value is
	/// passed through unchanged.
	/// </summary>
	private object CoerceValue(FormulaNode node, CellValue8 cell)
	{
		FormulaNode argument = (FormulaNode)node.GetChildren()[0];
		object value = this.Evaluate(argument, cell);
		if (value == null)
		{
			return ErrorValue.Value;
		}
		if (value is ErrorValue)
		{
			return value;
		}
		int code = 0;
		TypeCode typeCode = Type.GetTypeCode(value.GetType());
		if (typeCode == TypeCode.Boolean)
		{
			// True maps to code 1, and false maps to the value error.
			if (!(bool)value)
			{
				return ErrorValue.Value;
			}
			code = 1;
			return ((char)code).ToString();
		}
		switch (typeCode)
		{
		case TypeCode.Double:
			// Casting to int truncates toward zero, so 65.9 becomes 65 and yields "A".
			code = (int)ValueConverter4.ToDouble(value);
			break;
		case TypeCode.DateTime:
			// Dates become their serial number under the workbook's date-system setting, then are
			// truncated.
			code = (int)DateConverter.ToSerialNumber((DateTime)value, this.Context.GetSettings().IsDate1904());
			break;
		case TypeCode.String:
		{
			string text = (string)value;
			// Text must pass the numeric check before parsing, and a parse failure is also
			// reported as the value error.
			if (!NameValidator2.IsNumeric(text))
			{
				return ErrorValue.Value;
			}
			try
			{
				code = (int)double.Parse(text);
			}
			catch
			{
				return ErrorValue.Value;
			}
			break;
		}
		default:
			return ErrorValue.Value;
		}
		if (code <= 0 || code > 255)
		{
			return ErrorValue.Value;
		}
		return ((char)code).ToString();
	}

	/// <summary>
	/// Only the chosen argument is evaluated; the others are never computed.
	/// </summary>
	private object EvaluateArguments2(FormulaNode node, CellValue8 cell)
	{
		int stringKey = 10;
		// Two to thirty children are allowed: the selector plus up to twenty-nine choices.
		if (node.GetChildren() == null || node.GetChildren().Count < 2 || node.GetChildren().Count > 30)
		{
			throw new RecordException(ErrorCode.WrongArgumentCount, RecordTableEnumerator.Decrypt("", stringKey) + cell.Sheet().GetWorksheet().GetName() + RecordTableEnumerator.Decrypt("", stringKey) + cell.ToAddress());
		}
		object selector = this.Evaluate((FormulaNode)node.GetChildren()[0], cell);
		if (selector == null)
		{
			return ErrorValue.Value;
		}
		// Normalization runs before the type checks, so its result alone decides whether the
		// selector is an error, text or a number.
		selector = ValueConverter.Normalize(selector, this.Context.GetSettings().IsDate1904());
		if (selector is ErrorValue)
		{
			return selector;
		}
		if (selector is string)
		{
			return ErrorValue.Value;
		}
		// The index is truncated, so 2.7 selects child 2.
		int index = (int)ValueConverter4.ToDouble(selector);
		if (index <= 0)
		{
			return ErrorValue.Value;
		}
		// Child 0 is the selector, so with three children the valid indices are 1 and 2, and 3 is
		// out of range.
		if (index >= node.GetChildren().Count)
		{
			return ErrorValue.Value;
		}
		return this.Evaluate((FormulaNode)node.GetChildren()[index], cell);
	}
}

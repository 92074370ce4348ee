/*
 * Turns the formula texts of a validation segment into token byte arrays and stores them back on
 * the segment. WriteCell first picks an anchor cell from the segment's ranges into rowLimit and
 * columnLimit, which the parser receives through RowLimit and ColumnLimit, so the anchor is set
 * before any parsing. Text starting with '=' goes to the workbook's formula parser. Other text
 * becomes a literal number, date, time or list token built here.
 */
using System;
using System.Globalization;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal class CellWriter2
{
	/// <summary>
	/// Anchor row and column handed to the parser. Each WriteCell resets them to their maximums and
	/// then lowers them from the ranges.
	/// </summary>
	private int rowLimit;

	private int columnLimit;

	private ArrayCursor owner;

	/// <summary>
	/// Argument given to each FormulaException thrown here for a bad date or number.
	/// </summary>
	private string errorArgument;

	internal CellWriter2(ArrayCursor cursor)
	{
		rowLimit = 1048575;
		columnLimit = 16383;
		errorArgument = RecordTableEnumerator.Decode("", 9);
		owner = cursor;
	}

	internal int RowLimit()
	{
		return rowLimit;
	}

	internal int ColumnLimit()
	{
		return columnLimit;
	}

	internal void WriteCell(ValidationSegment cell)
	{
		// Compiled segments are left untouched.
		if (cell.IsCompiled())
		{
			return;
		}
		rowLimit = 1048575;
		columnLimit = 16383;
		int rangeCount = 0;
		for (int n = 0; n < cell.GetRanges().Count; n++)
		{
			object item = cell.GetRanges()[n];
			if (!(item is CellRange))
			{
				continue;
			}
			CellRange range = (CellRange)item;
			// Only a strictly smaller first row replaces the anchor, so among ranges that share
			// the top row the earliest one keeps its column. For example, ranges starting at (5,2)
			// and then (3,7) give anchor row 3, column 7.
			if (range.FirstRow < rowLimit)
			{
				rowLimit = range.FirstRow;
				columnLimit = range.FirstColumn;
			}
			rangeCount++;
		}
		// Without any CellRange there is no anchor, so no tokens are built.
		if (rangeCount == 0)
		{
			return;
		}
		CellKind3 kind = cell.GetKind();
		if (kind != CellKind3.Any && (!string.IsNullOrEmpty(cell.GetFirstFormula()) || cell.GetFirstTokens() != null))
		{
			byte[] first;
			// Tokens that are already present are kept and written back unchanged.
			if (cell.GetFirstTokens() != null)
			{
				first = cell.GetFirstTokens();
			}
			else if (kind == CellKind3.List || cell.GetFirstFormula()[0] != '=')
			{
				first = BuildValueTokens(cell, 1);
			}
			else
			{
				first = owner.GetWorkbook().GetFormulaParser().Parse(cell.GetFirstFormula(), RowLimit(), ColumnLimit(), FormulaScope.Default, PageSource.First, true, false);
			}
			cell.SetFirstTokens(first);
		}
		FormulaOperator formulaOperator = cell.GetOperator();
		// A second value is built only for the two range operators.
		if (formulaOperator != FormulaOperator.Between && formulaOperator != FormulaOperator.NotBetween)
		{
			return;
		}
		if (kind == CellKind3.List || kind == CellKind3.Custom || kind == CellKind3.Any)
		{
			return;
		}
		byte[] second;
		if (cell.GetSecondTokens() != null)
		{
			second = cell.GetSecondTokens();
		}
		else if (cell.GetSecondFormula() == null)
		{
			second = null;
		}
		else if (cell.GetSecondFormula()[0] == '=')
		{
			second = owner.GetWorkbook().GetFormulaParser().Parse(cell.GetSecondFormula(), RowLimit(), ColumnLimit(), FormulaScope.Default, PageSource.Second, true, false);
		}
		else
		{
			second = BuildValueTokens(cell, 2);
		}
		cell.SetSecondTokens(second);
	}

	private byte[] BuildValueTokens(ValidationSegment cell, int index)
	{
		string text = (index == 1) ? cell.GetFirstFormula() : cell.GetSecondFormula();
		// A null text, or one equal to the decoded string, yields a 9-byte token whose first byte
		// is 43 and whose other bytes are zero.
		if (text == null || text == RecordTableEnumerator.Decode("", 16))
		{
			byte[] missing = new byte[9];
			missing[0] = 43;
			return missing;
		}
		if (text == "")
		{
			throw new FormulaException(ErrorCode.InvalidValue, RecordTableEnumerator.Decode("", 16));
		}
		switch (cell.GetKind())
		{
		case CellKind3.WholeNumber:
		case CellKind3.Decimal:
		case CellKind3.TextLength:
			return BuildNumberTokens(text);
		case CellKind3.List:
			return BuildListTokens(text);
		case CellKind3.Date:
			return BuildDateTokens(text, false);
		case CellKind3.Time:
			return BuildDateTokens(text, true);
		default:
			return null;
		}
	}

	private byte[] BuildListTokens(string text)
	{
		if (text[0] == '=')
		{
			return owner.GetWorkbook().GetFormulaParser().Parse(text, RowLimit(), ColumnLimit(), FormulaScope.Default, PageSource.First, true, false);
		}
		// Commas become NUL separators before the UTF-16 encoding. For example, "a,b" is 3 chars
		// and 6 bytes, giving a 9-byte result with count byte 3.
		text = text.Replace(',', '\0');
		byte[] chars = Encoding.Unicode.GetBytes(text);
		byte[] result = new byte[3 + chars.Length];
		result[0] = 23;
		result[1] = (byte)text.Length;
		result[2] = 1;
		Array.Copy(chars, 0, result, 3, chars.Length);
		return result;
	}

	private byte[] BuildDateTokens(string text, bool isTime)
	{
		if (text == null || text.Length == 0)
		{
			return null;
		}
		if (text[0] == '=')
		{
			return owner.GetWorkbook().GetFormulaParser().Parse(text, RowLimit(), ColumnLimit(), FormulaScope.Default, PageSource.First, true, false);
		}
		try
		{
			DateTime dateTime = DateTime.Parse(text);
			double value;
			if (isTime)
			{
				// Only the time of day is kept, as a fraction of a day: 06:00:00 gives 21600/86400
				// = 0.25.
				value = (dateTime.Hour * 3600 + dateTime.Minute * 60 + dateTime.Second) / 86400d;
			}
			else
			{
				value = DateConverter.ToSerialDate(dateTime, owner.GetWorkbook().GetInnerBook().GetSettings().IsDate1904());
			}
			byte[] result;
			// Whole values from 0 to 65535 fit a 3-byte token holding a ushort. Anything else,
			// such as 1.5, -1 or 70000, takes the 9-byte token holding the double.
			if (Math.Abs(value - (int)value) < double.Epsilon)
			{
				int whole = (int)value;
				if (whole <= 65535 && whole >= 0)
				{
					result = new byte[3];
					result[0] = 30;
					BitConverter.GetBytes((ushort)whole).CopyTo(result, 1);
					return result;
				}
			}
			result = new byte[9];
			result[0] = 31;
			BitConverter.GetBytes(value).CopyTo(result, 1);
			return result;
		}
		catch
		{
			// Any failure while parsing or converting is reported as an invalid date.
			throw new FormulaException(ErrorCode.InvalidDate, errorArgument);
		}
	}

	private byte[] BuildNumberTokens(string text)
	{
		if (text[0] == '=')
		{
			return owner.GetWorkbook().GetFormulaParser().Parse(text, RowLimit(), ColumnLimit(), FormulaScope.Default, PageSource.Second, true, false);
		}
		// Non-numeric text is rejected before double.Parse, which reads with the invariant
		// culture. For example, "12" gives bytes 30, 12, 0 on a little-endian machine.
		if (!TextHelper.IsNumeric(text))
		{
			throw new FormulaException(ErrorCode.InvalidValue, errorArgument);
		}
		double value = double.Parse(text, CultureInfo.InvariantCulture);
		byte[] result;
		if (Math.Abs(value - (int)value) < double.Epsilon)
		{
			int whole = (int)value;
			if (whole <= 65535 && whole >= 0)
			{
				result = new byte[3];
				result[0] = 30;
				BitConverter.GetBytes((ushort)whole).CopyTo(result, 1);
				return result;
			}
		}
		result = new byte[9];
		result[0] = 31;
		BitConverter.GetBytes(value).CopyTo(result, 1);
		return result;
	}
}

/*
 * Turns a span of characters into a one-cell, whole-row or whole-column CellRange12, reading
 * either letters and digits with optional '$' markers or row and column letters with bracketed
 * offsets, as book.IsEnabled selects. The parsers return null on malformed or out-of-bounds text
 * and mark a missing axis with a negative start index, which the range wrappers resolve from the
 * anchor. Row absoluteness is stored through Visible and Editable, column absoluteness through
 * Active and Expandable.
 */
using System;

internal partial class CellReferenceParser {
		/// <summary>
		/// Every path can return null for unparsable text, so callers must check the result.
		/// </summary>
		public static CellRange12 ParseReference(CellContext2 book, char[] chars, int position, int end, ReferenceKind anchor)
		{
			if (book.IsEnabled)
			{
				return CellReferenceParser.ParseAbsoluteRange(book, chars, position, end, anchor);
			}
			return CellReferenceParser.ParseRelativeRange(book, chars, position, end, anchor);
		}
		public static CellRange12 ParseAbsoluteRange(CellContext2 book, char[] chars, int position, int end, ReferenceKind anchor)
		{
			CellRange12 cellRange = CellReferenceParser.ParseCellReference(book, chars, position, end);
			if (cellRange == null)
			{
				return null;
			}
			// A negative start row means only column letters were read; with Full this mode has no
			// whole-column form and gives null.
			if (cellRange.StartRow() < 0)
			{
				switch (anchor)
				{
				case ReferenceKind.Full:
					return null;
				case ReferenceKind.First:
					CellReferenceParser.SetFirstRow(cellRange);
					break;
				case ReferenceKind.Last:
					CellReferenceParser.SetLastRow(cellRange, book);
					break;
				}
				return cellRange;
			}
			// A negative start column means only row digits were read, as in "$7".
			if (cellRange.StartColumn2() < 0)
			{
				switch (anchor)
				{
				case ReferenceKind.Full:
					return null;
				case ReferenceKind.First:
					CellReferenceParser.SetFirstColumn(cellRange);
					break;
				case ReferenceKind.Last:
					CellReferenceParser.SetLastColumn(cellRange, book);
					break;
				}
			}
			return cellRange;
		}
		/// <summary>
		/// First and Last collapse the missing axis to one absolute index: 0 here, the book's
		/// maximum index in SetLastRow.
		/// </summary>
		private static void SetFirstRow(CellRange12 cellRange)
		{
			cellRange.StartRow(0);
			cellRange.Visible(true);
			cellRange.EndRow(0);
			cellRange.Editable(true);
		}
		private static void SetFirstColumn(CellRange12 cellRange)
		{
			cellRange.StartColumn2(0);
			cellRange.Active(true);
			cellRange.EndColumn(0);
			cellRange.Expandable(true);
		}
		private static void SetLastRow(CellRange12 cellRange, CellContext2 book)
		{
			cellRange.StartRow(book.GetMaxRowIndex());
			cellRange.Visible(true);
			cellRange.EndRow(cellRange.StartRow());
			cellRange.Editable(true);
		}
		private static void SetLastColumn(CellRange12 cellRange, CellContext2 book)
		{
			cellRange.StartColumn2(book.GetMaxColumnIndex());
			cellRange.Active(true);
			cellRange.EndColumn(cellRange.StartColumn2());
			cellRange.Expandable(true);
		}
		public static CellRange12 ParseCellReference(CellContext2 book, char[] chars, int position, int end)
		{
			// A leading '$' marks the column absolute; for a row-only reference it also becomes
			// the row's flag.
			bool flag = chars[position] == '$';
			if (flag)
			{
				position++;
			}
			if (position >= end)
			{
				return null;
			}
			int num = 0;
			// Column values are 1-based while letters are read, so the limit is the maximum index
			// plus one.
			int num2 = book.GetMaxColumnIndex() + 1;
			char c = char.ToUpper(chars[position]);
			while (c >= 'A' && c <= 'Z')
			{
				// Base 26 with A=1: "AB" gives 1, then 1*26+2=28, stored as zero-based column 27
				// after the decrement below.
				num = num * 26 + (int)(c - 'A') + 1;
				if (num > num2)
				{
					return null;
				}
				position++;
				// Text that ends after the letters yields a whole-column reference with StartRow
				// -1 for the wrappers to resolve.
				if (position >= end)
				{
					CellRange12 columnRange = new CellRange12();
					columnRange.StartRow(-1);
					columnRange.StartColumn2(num - 1);
					columnRange.Active(flag);
					columnRange.EndColumn(columnRange.StartColumn2());
					columnRange.Expandable(flag);
					return columnRange;
				}
				c = char.ToUpper(chars[position]);
			}
			// Without letters num becomes -1, which marks the reference as having no column.
			num--;
			bool flag2;
			if (num >= 0)
			{
				flag2 = chars[position] == '$';
				if (flag2)
				{
					position++;
					if (position >= end)
					{
						return null;
					}
				}
			}
			else
			{
				flag2 = flag;
			}
			int num3 = 0;
			int num4 = book.GetMaxRowIndex() + 1;
			c = char.ToUpper(chars[position]);
			while (true)
			{
				if (c < '0' || c > '9')
				{
					return null;
				}
				num3 = num3 * 10 + (int)(c - '0');
				// The limit is checked after each digit, so a long run of digits is rejected as
				// soon as it passes it.
				if (num3 > num4)
				{
					return null;
				}
				position++;
				if (position >= end)
				{
					break;
				}
				c = char.ToUpper(chars[position]);
			}
			// Row numbers are 1-based in the text, so "A0" is rejected and "A1" becomes row 0.
			if (num3 < 1)
			{
				return null;
			}
			CellRange12 cellRange = new CellRange12();
			cellRange.StartColumn2(num);
			cellRange.Active(flag);
			cellRange.StartRow(num3 - 1);
			cellRange.Visible(flag2);
			cellRange.EndColumn(cellRange.StartColumn2());
			cellRange.Expandable(flag);
			cellRange.EndRow(cellRange.StartRow());
			cellRange.Editable(flag2);
			return cellRange;
		}
		/// <summary>
		/// Unlike ParseAbsoluteRange, the Full anchor here widens a missing axis to span from 0 to
		/// the maximum index.
		/// </summary>
		public static CellRange12 ParseRelativeRange(CellContext2 book, char[] chars, int position, int end, ReferenceKind anchor)
		{
			CellRange12 cellRange = CellReferenceParser.ParseRelativeReference(book, chars, position, end);
			if (cellRange == null)
			{
				return null;
			}
			if (cellRange.StartRow() < 0)
			{
				switch (anchor)
				{
				case ReferenceKind.Full:
					cellRange.StartRow(0);
					cellRange.Visible(true);
					cellRange.EndRow(book.GetMaxRowIndex());
					cellRange.Editable(true);
					break;
				case ReferenceKind.First:
					CellReferenceParser.SetFirstRow(cellRange);
					break;
				case ReferenceKind.Last:
					CellReferenceParser.SetLastRow(cellRange, book);
					break;
				}
				return cellRange;
			}
			if (cellRange.StartColumn2() < 0)
			{
				switch (anchor)
				{
				case ReferenceKind.Full:
					cellRange.StartColumn2(0);
					cellRange.Active(true);
					cellRange.EndColumn(book.GetMaxColumnIndex());
					cellRange.Expandable(true);
					break;
				case ReferenceKind.First:
					CellReferenceParser.SetFirstColumn(cellRange);
					break;
				case ReferenceKind.Last:
					CellReferenceParser.SetLastColumn(cellRange, book);
					break;
				}
			}
			return cellRange;
		}
		/// <summary>
		/// Scans once, gathering digits into number; the column letter resolves any pending row, so
		/// a row letter must come before it. A '[' makes the number an offset from book.RowIndex or
		/// book.ColumnIndex, otherwise it is a 1-based index: with RowIndex 10, "R[-2]C3" gives
		/// relative row 8 and absolute column 2.
		/// </summary>
		public static CellRange12 ParseRelativeReference(CellContext2 book, char[] chars, int position, int end)
		{
			int row = -1;
			int column = -1;
			bool rowAbsolute = false;
			bool columnAbsolute = false;
			bool hasColumn = false;
			bool hasRow = false;
			bool absolute = true;
			bool negative = false;
			int number = 0;
			bool noDigits = true;
			char rowLetter;
			char columnLetter;
			// HasAuxFlag switches the axis letters to Z and S; a letter from the other pair is
			// rejected.
			if (book.HasAuxFlag())
			{
				rowLetter = 'Z';
				columnLetter = 'S';
			}
			else
			{
				rowLetter = 'R';
				columnLetter = 'C';
			}
			for (int index = position; index < end; index++)
			{
				char c = char.ToUpper(chars[index]);
				switch (c)
				{
				case '-':
					negative = true;
					break;
				case '0':
				case '1':
				case '2':
				case '3':
				case '4':
				case '5':
				case '6':
				case '7':
				case '8':
				case '9':
					number = number * 10 + (int)(c - '0');
					noDigits = false;
					break;
				case 'C':
				case 'S':
					if (c != columnLetter)
					{
						return null;
					}
					// The row is resolved from the digits read so far, then the accumulator state
					// is reset for the column part.
					if (hasRow)
					{
						// A bare letter with no digits, as in "RC", means offset 0, that is, the
						// current row.
						if (noDigits)
						{
							absolute = false;
						}
						rowAbsolute = absolute;
						if (absolute)
						{
							row = number - 1;
						}
						else
						{
							row = book.RowIndex + (negative ? -number : number);
						}
						if (row < 0 || row > book.GetMaxRowIndex())
						{
							return null;
						}
						absolute = true;
						number = 0;
						negative = false;
						noDigits = true;
					}
					hasColumn = true;
					break;
				case 'R':
				case 'Z':
					if (c != rowLetter)
					{
						return null;
					}
					if (hasColumn)
					{
						return null;
					}
					hasRow = true;
					break;
				case '[':
					absolute = false;
					break;
				case ']':
					break;
				default:
					return null;
				}
			}
			// The remaining digits belong to the column if one was seen, otherwise to a row-only
			// reference.
			if (noDigits)
			{
				absolute = false;
			}
			if (hasColumn)
			{
				columnAbsolute = absolute;
				if (absolute)
				{
					column = number - 1;
				}
				else
				{
					column = book.ColumnIndex + (negative ? -number : number);
				}
				if (column < 0 || column > book.GetMaxColumnIndex())
				{
					return null;
				}
			}
			else
			{
				// Empty text or digits with no axis letter are rejected.
				if (!hasRow)
				{
					return null;
				}
				rowAbsolute = absolute;
				if (absolute)
				{
					row = number - 1;
				}
				else
				{
					row = book.RowIndex + (negative ? -number : number);
				}
				if (row < 0 || row > book.GetMaxRowIndex())
				{
					return null;
				}
			}
			CellRange12 cellRange = new CellRange12();
			cellRange.StartRow(row);
			// Only a present axis gets its end index and flags; an absent one keeps -1 as its
			// start.
			if (hasRow)
			{
				cellRange.Visible(rowAbsolute);
				cellRange.EndRow(row);
				cellRange.Editable(rowAbsolute);
			}
			cellRange.StartColumn2(column);
			if (hasColumn)
			{
				cellRange.Active(columnAbsolute);
				cellRange.EndColumn(column);
				cellRange.Expandable(columnAbsolute);
			}
			return cellRange;
		}
}

/*
 * Evaluates a named formula node against a rectangular cell range of a sheet and returns a number,
 * a boolean, null, a bfq value, a row-number array or an sprᵘ range reference. It may first hand
 * off to a single-cell overload, then puts the rectangle in ascending order and looks up the
 * lowercase name in a static table that is built once. Each case then either scans cells through
 * ᜀ(cell), derives a size or index from the bounds, or builds an sprᵘ covering the rectangle and
 * tagged with sheet.gyc(). Unknown names and failed structural checks fall back to ᜃ with the
 * normalized bounds. The fields mqw, mqv and mrc, and the cache sprὍ.ᡊ, are state this method
 * shares with the rest of the class.
 */
using System;
using System.Collections.Generic;

internal partial class sprᮤ
{
	private object ᜀ(wu formula, lp sheet, abp arguments, int firstRow, int lastRow, int firstColumn, int lastColumn, bool isArray, bool strictMode)
	{
		bool redirect = false;
		if (!isArray)
		{
			// When the caller did not request array handling, a non-null argument cell whose ker()
			// is true switches array handling on.
			isArray = arguments != null && arguments.ker();
			if (!isArray)
			{
				// Only non-array calls ask sprᦌ.ᜀ whether to redirect to a single cell.
				redirect = sprᦌ.ᜀ(formula, strictMode);
			}
		}
		if (redirect)
		{
			if (mqw)
			{
				// With mqw set, the top-left corner is used directly and sprᦌ is not asked for a
				// cell.
				return ᜀ(formula, sheet, arguments, firstRow, firstColumn);
			}
			// sprᦌ.ᜀ picks one cell of the rectangle for this argument cell, giving the row in
			// bounds[0] and the column in bounds[1]; null means none applies and yields bfq.ᜈ.
			int[] bounds = sprᦌ.ᜀ(arguments, firstRow, firstColumn, lastRow, lastColumn);
			if (bounds == null)
			{
				return bfq.ᜈ;
			}
			return ᜀ(formula, sheet, arguments, bounds[0], bounds[1]);
		}
		// These capture the last corner before any swap or clamping; only case 19 reads them.
		int originalLastRow = lastRow;
		int originalLastColumn = lastColumn;
		if (mqv == 0)
		{
			// This runs with the bounds still unswapped, passed in column-then-row order.
			sheet.ᜧ().olw.ᜀ(arguments, sheet, firstColumn, firstRow, lastColumn, lastRow);
		}
		// Loops below run ascending, so reversed bounds are swapped: rows 7..3 become 3..7.
		if (firstRow > lastRow)
		{
			int swap = firstRow;
			firstRow = lastRow;
			lastRow = swap;
		}
		if (firstColumn > lastColumn)
		{
			int swap = firstColumn;
			firstColumn = lastColumn;
			lastColumn = swap;
		}
		if (formula.ᜅ() == null)
		{
			return ᜃ(formula, sheet, arguments, firstRow, lastRow, firstColumn, lastColumn);
		}
		string name = formula.ᜅ().ᜀ();
		if (name == null)
		{
			return ᜃ(formula, sheet, arguments, firstRow, lastRow, firstColumn, lastColumn);
		}
		// The table is filled lazily into the static field and shared by every instance. The
		// default string comparer is case-sensitive, so only exact lowercase names match.
		if (sprὍ.ᡊ == null)
		{
			Dictionary<string, int> functions = new Dictionary<string, int>(44)
			{
				{ "cell", 0 },
				{ "cells", 1 },
				{ "cols", 2 },
				{ "colstart", 3 },
				{ "colend", 4 },
				{ "coltotal", 5 },
				{ "col", 6 },
				{ "column", 7 },
				{ "list", 8 },
				{ "range", 9 },
				{ "range2d", 10 },
				{ "range2dc", 11 },
				{ "rangex", 12 },
				{ "allrange", 13 },
				{ "heap", 14 },
				{ "rows", 15 },
				{ "row", 16 },
				{ "rowstart", 17 },
				{ "rowend", 18 },
				{ "rowtotal", 19 },
				{ "max", 20 },
				{ "min", 21 },
				{ "sum", 22 },
				{ "sum_abs", 23 },
				{ "sum_sqr", 24 },
				{ "avg", 25 },
				{ "stdev", 26 },
				{ "variance", 27 },
				{ "count", 28 },
				{ "corr", 29 },
				{ "log", 30 },
				{ "string", 31 },
				{ "substring", 32 },
				{ "instr", 33 },
				{ "trunc", 34 },
				{ "num", 35 },
				{ "boolean", 36 },
				{ "place", 37 },
				{ "gap", 38 },
				{ "max_pos", 39 },
				{ "min_pos", 40 },
				{ "scan", 41 },
				{ "concat", 42 },
				{ "threshold", 43 }
			};
			sprὍ.ᡊ = functions;
		}
		int function;
		if (!sprὍ.ᡊ.TryGetValue(name, out function))
		{
			return ᜃ(formula, sheet, arguments, firstRow, lastRow, firstColumn, lastColumn);
		}
		switch (function)
		{
		// The scan starts at the row index that rows.ᜃ returns, where -1 means no stored row in
		// range. It stops at the first row whose qrd exceeds lastRow. Doubles are added as they
		// are, DateTimes are added after bpr.ᜀ converts them, other types are skipped, and the
		// first bfq value is returned at once.
		case 0:
		case 1:
		{
			double sum = 0.0;
			int count = 0;
			bool isEmpty = true;
			sprℓ rows = sheet.gxf().ᜇ();
			int rowIndex = rows.ᜃ(firstRow, lastRow);
			if (rowIndex != -1)
			{
				for (; rowIndex < rows.Count; rowIndex++)
				{
					sprᴟ row = rows.ᜁ(rowIndex);
					if (row.qrd > lastRow)
					{
						break;
					}
					for (int column = firstColumn; column <= lastColumn; column++)
					{
						abp cell = row.ᜄ(column);
						if (cell == null)
						{
							continue;
						}
						object value = ᜀ(cell);
						if (value == null)
						{
							continue;
						}
						if (value is bfq)
						{
							return value;
						}
						switch (Type.GetTypeCode(value.GetType()))
						{
						case TypeCode.Double:
							sum += (double)value;
							// Cells are counted only when the formula name equals this encoded
							// string.
							if (formula.ᜅ().ᜀ() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2))
							{
								count++;
								isEmpty = false;
							}
							break;
						case TypeCode.DateTime:
							sum += bpr.ᜀ((DateTime)value, mrd.ᜧ().mem());
							if (formula.ᜅ().ᜀ() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2))
							{
								count++;
								isEmpty = false;
							}
							break;
						}
					}
				}
			}
			// In the counting mode, a range with no numeric cells gives null, and mrc gets one
			// less than the count: three numeric cells set mrc to 2.
			if (formula.ᜅ().ᜀ() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2))
			{
				if (isEmpty)
				{
					return null;
				}
				mrc = count - 1;
			}
			return sum;
		}
		case 2:
			// Case 2 gives the 1-based first column (0 gives 1), and case 3 gives the width
			// (columns 2..4 give 3).
			return (double)(firstColumn + 1);
		case 3:
			return (double)(lastColumn - firstColumn + 1);
		case 4:
			// Cases 4 and 7 return bfq.ᜈ without reading any cells.
			return bfq.ᜈ;
		case 5:
		case 6:
		{
			double tally = 0.0;
			// lastRow is clamped to sheet.gxf().ᜃ(), then each row number is looked up on its own
			// and rows with no stored record are skipped.
			if (lastRow > sheet.gxf().ᜃ())
			{
				lastRow = (ushort)sheet.gxf().ᜃ();
			}
			for (int rowNumber = firstRow; rowNumber <= lastRow; rowNumber++)
			{
				sprᴟ row = sheet.gxf().ᜇ().ᜂ(rowNumber);
				if (row == null)
				{
					continue;
				}
				for (int column = firstColumn; column <= lastColumn; column++)
				{
					abp cell = row.ᜄ(column);
					if (cell == null)
					{
						continue;
					}
					object value = ᜀ(cell);
					if (value == null)
					{
						continue;
					}
					// Under the encoded name only double values are counted; under any other name
					// every non-null value is counted.
					if (!(formula.ᜅ().ᜀ() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2)))
					{
						tally++;
					}
					else if (Type.GetTypeCode(value.GetType()) == TypeCode.Double)
					{
						tally++;
					}
				}
			}
			return tally;
		}
		case 7:
			return bfq.ᜈ;
		case 8:
		{
			// The first element of formula.ᜅ().ᜁ() decides between ᜃ and bfq.ᜈ before the parent
			// node is examined.
			if (isArray || arguments.ker() || formula.ᜅ().ᜁ()[0] != 66)
			{
				return ᜃ(formula, sheet, arguments, firstRow, lastRow, firstColumn, lastColumn);
			}
			if (formula.ᜅ().ᜁ()[0] != 34)
			{
				return bfq.ᜈ;
			}
			if (formula.ᜅ().ᜅ() == null)
			{
				return bfq.ᜈ;
			}
			wu owner = formula.ᜅ().ᜅ();
			string ownerName = owner.ᜀ();
			if (ownerName == null || !(ownerName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2)))
			{
				return bfq.ᜈ;
			}
			// When the formula is the second child of that parent, evaluation goes to ᜃ instead of
			// producing a reference.
			if (owner.ᜃ()[1] == (object)formula)
			{
				return ᜃ(formula, sheet, arguments, firstRow, lastRow, firstColumn, lastColumn);
			}
			if (sheet.gxf().ᜆ(0) < lastRow)
			{
				lastRow = sheet.gxf().ᜆ(0);
			}
			// Rows go into nxq and ᜁ, and columns into ᜂ and ᜃ, with lastRow already clamped to
			// sheet.gxf().ᜆ(0).
			sprᵘ reference = default(sprᵘ);
			reference.ᜃ.nxq = firstRow;
			reference.ᜃ.ᜁ = lastRow;
			reference.ᜃ.ᜂ = firstColumn;
			reference.ᜃ.ᜃ = lastColumn;
			reference.ᜁ = sheet.gyc();
			return reference;
		}
		case 9:
		case 10:
		{
			bool isEmpty = true;
			double current = 0.0;
			// Rows past sheet.gxf().ᜆ(0) end the scan.
			for (int rowNumber = firstRow; rowNumber <= lastRow; rowNumber++)
			{
				if (rowNumber > sheet.gxf().ᜆ(0))
				{
					break;
				}
				for (int column = firstColumn; column <= lastColumn; column++)
				{
					abp cell = sheet.gxf().ᜄ((ushort)rowNumber, column);
					object value;
					if (cell == null)
					{
						// A missing cell counts as 0.0, so with values 4, a missing cell and 7 the
						// minimum is 0.
						value = 0.0;
					}
					else
					{
						value = ᜀ(cell);
						value = bbj.ᜀ(value, mrd.ᜧ().mem());
						if (value is bfq)
						{
							return value;
						}
					}
					// The first value seeds the result. After that, the encoded name keeps the
					// larger value and any other name keeps the smaller one.
					if (isEmpty)
					{
						current = (double)value;
						isEmpty = false;
					}
					else if (!(formula.ᜅ().ᜀ() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2)))
					{
						if ((double)value < current)
						{
							current = (double)value;
						}
					}
					else if ((double)value > current)
					{
						current = (double)value;
					}
				}
			}
			if (isEmpty)
			{
				return null;
			}
			return current;
		}
		case 11:
		case 12:
		{
			bool isEmpty = true;
			double current = 0.0;
			for (int rowNumber = firstRow; rowNumber <= lastRow; rowNumber++)
			{
				if (rowNumber > sheet.gxf().ᜆ(0))
				{
					break;
				}
				for (int column = firstColumn; column <= lastColumn; column++)
				{
					abp cell = sheet.gxf().ᜄ((ushort)rowNumber, column);
					if (cell == null)
					{
						continue;
					}
					object value = ᜀ(cell);
					if (value == null)
					{
						continue;
					}
					if (value is bfq)
					{
						return value;
					}
					// Unlike cases 9 and 10, missing cells and non-double values are skipped, and
					// DateTimes are converted through bbj.ᜁ first.
					if (value is DateTime)
					{
						value = bbj.ᜁ(value, mrd.ᜧ().mem());
					}
					if (!(value is double))
					{
						continue;
					}
					if (!(formula.ᜅ().ᜀ() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2)))
					{
						if (isEmpty)
						{
							current = (double)value;
							isEmpty = false;
						}
						else if ((double)value < current)
						{
							current = (double)value;
						}
					}
					else if (isEmpty)
					{
						current = (double)value;
						isEmpty = false;
					}
					else if ((double)value > current)
					{
						current = (double)value;
					}
				}
			}
			if (isEmpty)
			{
				return null;
			}
			return current;
		}
		case 13:
		{
			bool isEmpty = true;
			// Any double with a magnitude below double.Epsilon (only zero) or any false boolean
			// returns false at once. If at least one double or boolean was seen, the result is
			// true, otherwise null. This scan has no ᜆ(0) row limit.
			for (int rowNumber = firstRow; rowNumber <= lastRow; rowNumber++)
			{
				for (int column = firstColumn; column <= lastColumn; column++)
				{
					abp cell = sheet.gxf().ᜄ(rowNumber, column);
					if (cell == null)
					{
						continue;
					}
					object value = ᜀ(cell);
					if (value == null)
					{
						continue;
					}
					if (Type.GetTypeCode(value.GetType()) == TypeCode.Double)
					{
						if (Math.Abs((double)value) < double.Epsilon)
						{
							return false;
						}
						isEmpty = false;
					}
					if (Type.GetTypeCode(value.GetType()) == TypeCode.Boolean)
					{
						if (!(bool)value)
						{
							return false;
						}
						isEmpty = false;
					}
				}
			}
			if (isEmpty)
			{
				return null;
			}
			return true;
		}
		case 14:
		{
			bool isEmpty = true;
			// Any nonzero double or true boolean returns true at once. If only zeros and falses
			// were seen, the result is false, and if nothing was seen, null.
			for (int rowNumber = firstRow; rowNumber <= lastRow; rowNumber++)
			{
				for (int column = firstColumn; column <= lastColumn; column++)
				{
					abp cell = sheet.gxf().ᜄ(rowNumber, column);
					if (cell == null)
					{
						continue;
					}
					object value = ᜀ(cell);
					if (value == null)
					{
						continue;
					}
					if (Type.GetTypeCode(value.GetType()) == TypeCode.Double)
					{
						if (!(Math.Abs((double)value) < double.Epsilon))
						{
							return true;
						}
						isEmpty = false;
					}
					if (Type.GetTypeCode(value.GetType()) == TypeCode.Boolean)
					{
						if ((bool)value)
						{
							return true;
						}
						isEmpty = false;
					}
				}
			}
			if (isEmpty)
			{
				return null;
			}
			return false;
		}
		case 15:
		{
			// Casting to object makes this a reference comparison: only the first child of its
			// parent gets a reference, and other positions go to ᜃ.
			if (formula.ᜅ().ᜃ()[0] != (object)formula)
			{
				return ᜃ(formula, sheet, arguments, firstRow, lastRow, firstColumn, lastColumn);
			}
			sprᵘ reference = default(sprᵘ);
			reference.ᜃ.nxq = firstRow;
			reference.ᜃ.ᜁ = lastRow;
			reference.ᜃ.ᜂ = firstColumn;
			reference.ᜃ.ᜃ = lastColumn;
			reference.ᜁ = sheet.gyc();
			return reference;
		}
		case 16:
		case 17:
		case 18:
		{
			// Only the second child of its parent gets a reference.
			if (formula.ᜅ().ᜃ()[1] != (object)formula)
			{
				return ᜃ(formula, sheet, arguments, firstRow, lastRow, firstColumn, lastColumn);
			}
			sprᵘ reference = default(sprᵘ);
			reference.ᜃ.nxq = firstRow;
			reference.ᜃ.ᜁ = lastRow;
			reference.ᜃ.ᜂ = firstColumn;
			reference.ᜃ.ᜃ = lastColumn;
			reference.ᜁ = sheet.gyc();
			return reference;
		}
		case 19:
		{
			// The count check guards the index, so parents with two or fewer children go to ᜃ.
			if (formula.ᜅ().ᜃ().Count <= 2 || formula.ᜅ().ᜃ()[2] != (object)formula)
			{
				return ᜃ(formula, sheet, arguments, firstRow, lastRow, firstColumn, lastColumn);
			}
			sprᵘ reference = default(sprᵘ);
			reference.ᜃ.nxq = firstRow;
			// The end corner uses the pre-swap values captured before normalization.
			reference.ᜃ.ᜁ = originalLastRow;
			reference.ᜃ.ᜂ = firstColumn;
			reference.ᜃ.ᜃ = originalLastColumn;
			reference.ᜁ = sheet.gyc();
			return reference;
		}
		case 20:
		{
			sprᵘ reference = default(sprᵘ);
			reference.ᜃ.nxq = firstRow;
			reference.ᜃ.ᜁ = lastRow;
			reference.ᜃ.ᜂ = firstColumn;
			reference.ᜃ.ᜃ = lastColumn;
			reference.ᜁ = sheet.gyc();
			// Only this reference also carries mrd.omn().jwe() in ᜀ.
			reference.ᜀ = mrd.omn().jwe();
			return reference;
		}
		case 21:
		case 22:
		case 23:
		{
			// This is the inverse of cases 16–18: the second child goes to ᜃ, and any other
			// position gets a reference clamped to ᜆ(0).
			if (formula.ᜅ().ᜃ()[1] == (object)formula)
			{
				return ᜃ(formula, sheet, arguments, firstRow, lastRow, firstColumn, lastColumn);
			}
			if (sheet.gxf().ᜆ(0) < lastRow)
			{
				lastRow = sheet.gxf().ᜆ(0);
			}
			sprᵘ reference = default(sprᵘ);
			reference.ᜃ.nxq = firstRow;
			reference.ᜃ.ᜁ = lastRow;
			reference.ᜃ.ᜂ = firstColumn;
			reference.ᜃ.ᜃ = lastColumn;
			reference.ᜁ = sheet.gyc();
			return reference;
		}
		case 24:
		case 25:
		case 26:
		case 27:
		{
			// These cases always produce a reference, clamped to ᜆ(0).
			if (sheet.gxf().ᜆ(0) < lastRow)
			{
				lastRow = sheet.gxf().ᜆ(0);
			}
			sprᵘ reference = default(sprᵘ);
			reference.ᜃ.nxq = firstRow;
			reference.ᜃ.ᜁ = lastRow;
			reference.ᜃ.ᜂ = firstColumn;
			reference.ᜃ.ᜃ = lastColumn;
			reference.ᜁ = sheet.gyc();
			return reference;
		}
		case 28:
		{
			// Without array arguments the result is the 1-based first row. Otherwise it is a
			// one-column array with one 1-based row number per row, so rows 4..6 give
			// {{5},{6},{7}}.
			if (arguments == null || !arguments.ker())
			{
				return (double)(firstRow + 1);
			}
			object[][] rowNumbers = new object[lastRow - firstRow + 1][];
			for (int index = 0; index < rowNumbers.Length; index++)
			{
				rowNumbers[index] = new object[1] { (double)(firstRow + index + 1) };
			}
			return rowNumbers;
		}
		case 29:
			// The row count of the rectangle: rows 2..5 give 4.
			return (double)(lastRow - firstRow + 1);
		case 30:
		{
			// The first child goes to ᜃ, and every other position gets an unclamped reference.
			if (formula.ᜅ().ᜃ()[0] == (object)formula)
			{
				return ᜃ(formula, sheet, arguments, firstRow, lastRow, firstColumn, lastColumn);
			}
			sprᵘ reference = default(sprᵘ);
			reference.ᜃ.nxq = firstRow;
			reference.ᜃ.ᜂ = firstColumn;
			reference.ᜃ.ᜁ = lastRow;
			reference.ᜃ.ᜃ = lastColumn;
			reference.ᜁ = sheet.gyc();
			return reference;
		}
		case 31:
		case 32:
		case 33:
		case 34:
		case 35:
		case 36:
			return ᜁ(formula, sheet, arguments, firstRow, lastRow, firstColumn, lastColumn);
		case 37:
			return ᜂ(formula, sheet, arguments, firstRow, lastRow, firstColumn, lastColumn);
		case 38:
			// This overload of ᜁ gets two extra flags, both false.
			return ᜁ(formula, sheet, arguments, firstRow, lastRow, firstColumn, lastColumn, false, false);
		case 39:
			// The row clamp here affects only the bounds handed to ᜃ.
			if (lastRow > sheet.gxf().ᜆ(0))
			{
				lastRow = (ushort)sheet.gxf().ᜆ(0);
			}
			return ᜃ(formula, sheet, arguments, firstRow, lastRow, firstColumn, lastColumn);
		case 40:
		case 41:
		case 42:
		{
			// A plain reference with no clamping or child-position check.
			sprᵘ reference = default(sprᵘ);
			reference.ᜃ.nxq = firstRow;
			reference.ᜃ.ᜁ = lastRow;
			reference.ᜃ.ᜂ = firstColumn;
			reference.ᜃ.ᜃ = lastColumn;
			reference.ᜁ = sheet.gyc();
			return reference;
		}
		case 43:
		{
			if (formula.ᜅ().ᜃ()[1] != (object)formula)
			{
				return ᜃ(formula, sheet, arguments, firstRow, lastRow, firstColumn, lastColumn);
			}
			sprᵘ reference = default(sprᵘ);
			reference.ᜃ.nxq = firstRow;
			reference.ᜃ.ᜁ = lastRow;
			reference.ᜃ.ᜂ = firstColumn;
			reference.ᜃ.ᜃ = lastColumn;
			reference.ᜁ = sheet.gyc();
			// Only this reference also stores the sheet object in ᜂ.
			reference.ᜂ = sheet;
			return reference;
		}
		default:
			// Any index without a case above is evaluated by ᜃ.
			return ᜃ(formula, sheet, arguments, firstRow, lastRow, firstColumn, lastColumn);
		}
	}
}

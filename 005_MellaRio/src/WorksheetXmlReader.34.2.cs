/*
 * Maps keyword strings from worksheet XML onto the reader's enumerations for data validation,
 * alert styles, comparison operators, filter conditions and conditional formats, and turns
 * space-separated cell references into TAddr arrays. Each keyword parser tests its input against
 * fixed strings in order and returns the first match. Most throw ArgumentOutOfRangeException when
 * nothing matches, while the conditional-format parser reports the miss through an out flag.
 * ParseAddressList splits its input and passes each piece to ParseAddress, which builds a one-cell
 * or two-corner TAddr with zero-based indexes.
 */
using System;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Parser;
using MellaRio.Core.Parser.Biff_Records;
using System.Text.RegularExpressions;

internal partial class WorksheetXmlReader
	{	
		/// <summary>
		/// Gets the data type by ocassion.
		/// </summary>
		/// <returns>CellDataType.</returns>
		private CellDataType ParseCellDataType(string ocassion)
		{
			// Null and empty input are rejected together before any keyword test, so callers must
			// pass a non-empty value.
			if (ocassion == null || ocassion == string.Empty)
				throw new ArgumentNullException("");

			if (ocassion == "")
				return CellDataType.User;
			if (ocassion == "")
				return CellDataType.Formula;
			if (ocassion == "")
				return CellDataType.Decimal;
			if (ocassion == "")
				return CellDataType.Integer;
			if (ocassion == "")
				return CellDataType.Time;
			if (ocassion == "")
				return CellDataType.Date;
			if (ocassion == "")
				return CellDataType.Any;
			if (ocassion == "")
				return CellDataType.TextLength;
			// Unknown values are reported as out of range rather than mapped to a default.
			throw new ArgumentOutOfRangeException("");
		}

		/// <summary>
		/// Gets the alert style type by type.
		/// </summary>
		/// <returns>AlertStyleType.</returns>
		private AlertStyleType ParseAlertStyle(string type)
		{
			if (type == null || type == string.Empty)
				throw new ArgumentNullException("");

			if (type == "")
				return AlertStyleType.Warning;
			if (type == "")
				return AlertStyleType.Info;
			if (type == "")
				return AlertStyleType.Stop;
			throw new ArgumentOutOfRangeException("");
		}


		/// <summary>
		/// Gets the comparison operator by op.
		/// </summary>
		private ValidationComparisonOperator ParseComparisonOperator(string op)
		{
			if (op == null || op == string.Empty)
				throw new ArgumentNullException("");

			if (op == "")
				return ValidationComparisonOperator.Equal;
			if (op == "")
				return ValidationComparisonOperator.Between;
			if (op == "")
				return ValidationComparisonOperator.GreaterOrEqual;
			if (op == "")
				return ValidationComparisonOperator.LessOrEqual;
			if (op == "")
				return ValidationComparisonOperator.Greater;
			if (op == "")
				return ValidationComparisonOperator.Less;
			if (op == "")
				return ValidationComparisonOperator.NotBetween;
			if (op == "")
				return ValidationComparisonOperator.NotEqual;
			throw new ArgumentOutOfRangeException("");
		}

		/// <summary>
		/// Parses cell ranges separated by spaces.
		/// Cell ranges are defined by adjacent cells e.g. A4 B4 C4:F5 H1:M2 etc.
		/// </summary>
		/// <param name="str">String with additional cell ranges.</param>
		private TAddr[] ParseAddressList(string str)
		{
			List<TAddr> result = new List<TAddr>();
			string[] wordCollection;

			// Checked before splitting so a null input never reaches Split.
			if (str == string.Empty || str == null)
				throw new ArgumentNullException("");

			// Splitting on a single space keeps empty entries, so doubled, leading or trailing
			// spaces yield an empty piece that ParseAddress rejects with ArgumentNullException.
			wordCollection = str.Split(new char[] { ' ' });
			foreach (string exp in wordCollection)
				result.Add(ParseAddress(exp));

			return result.ToArray();
		}


		private TAddr ParseAddress(string input)
		{
			string firstCell;
			string firstRow;
			string lastCell;
			string lastRow;
			// This default value is returned unchanged when the range form does not match.
			TAddr tAddr = new TAddr();

			if (input == string.Empty || input == null)
				throw new ArgumentNullException("");

			char ch;

			// In the single-cell form the same column and row fill both corners, so a one-cell
			// address is a range whose first and last corners are equal.
			if (FormulaUtil.IsCell(input, false, out firstCell, out firstRow))
			{
				// Both indexes are shifted down by one to become zero-based; if the conversions
				// give 3 and 5, the TAddr holds 2 and 4 in each corner.
				int c = Convert.ToInt32(firstCell) - 1;
				int r = CellKeyFactory.iy(firstRow) - 1;
				tAddr = new TAddr(c, r, c, r);
			}
			else
			{
				// A failed range match returns the default address instead of throwing.
				if (!formulaUtil.cnf(input, false, out firstCell, out firstRow, out lastCell, out lastRow))
					return tAddr;

				// Column text that fails the signed-decimal pattern goes through a digit filter
				// before conversion; text that already matches, such as 12, is converted as it is.
				if (!Regex.IsMatch(firstCell, @"^[-+]?[0-9]*\.?[0-9]*$"))
					for (int i = 0; i < firstCell.Length; i++)
						if ((ch = firstCell[i]) < '0' || ch > '9')
							firstCell = firstCell.Remove(i, 1);
				if (!Regex.IsMatch(lastCell, @"^[-+]?[0-9]*\.?[0-9]*$"))
					for (int i = 0; i < lastCell.Length; i++)
						if ((ch = lastCell[i]) < '0' || ch > '9')
							lastCell = lastCell.Remove(i, 1);

				// Conversion throws FormatException for text that is not a plain integer, such as
				// 2.5, which the pattern lets through.
				int fc = Convert.ToInt32(firstCell) - 1;
				int fr = CellKeyFactory.iy(firstRow) - 1;
				int lc = Convert.ToInt32(lastCell) - 1;
				int lr = CellKeyFactory.iy(lastRow) - 1;
				tAddr = new TAddr(fc, fr, lc, lr);
			}

			return tAddr;
		}

		/// <summary>
		/// With no null check, a null type matches none of the keywords and ends in
		/// ArgumentOutOfRangeException rather than ArgumentNullException.
		/// </summary>
		private FilterConditionType ParseFilterCondition(string type)
		{
			if (type == "")
				return FilterConditionType.GreaterOrEqual;
			if (type == "")
				return FilterConditionType.Greater;
			if (type == "")
				return FilterConditionType.Equal;
			if (type == "")
				return FilterConditionType.NotEqual;
			if (type == "")
				return FilterConditionType.LessOrEqual;
			if (type == "")
				return FilterConditionType.Less;
			throw new ArgumentOutOfRangeException("");
		}


		/// <summary>
		/// Gets the condition format type by type.
		/// </summary>
		private ConditionalFormatType ParseConditionalFormatType(string type, out bool supported)
		{
			// Set first so every matched keyword returns with supported true.
			supported = true;
			if (type == "")
				return ConditionalFormatType.CellValue;
			if (type == "")
				return ConditionalFormatType.BeginsWith;
			if (type == "")
				return ConditionalFormatType.EndsWith;
			if (type == "")
				return ConditionalFormatType.UniqueValues;
			if (type == "")
				return ConditionalFormatType.IconSet;
			if (type == "")
				return ConditionalFormatType.ColorScale;
			if (type == "")
				return ConditionalFormatType.ContainsBlanks;
			if (type == "")
				return ConditionalFormatType.ContainsErrors;
			if (type == "")
				return ConditionalFormatType.ContainsText;
			if (type == "")
				return ConditionalFormatType.DataBar;
			if (type == "")
				return ConditionalFormatType.DuplicateValues;
			if (type == "")
				return ConditionalFormatType.Formula;
			if (type == "")
				return ConditionalFormatType.NotContainsBlanks;
			if (type == "")
				return ConditionalFormatType.NotContainsErrors;
			if (type == "")
				return ConditionalFormatType.NotContainsText;
			if (type == "")
				return ConditionalFormatType.TimePeriod;
			if (type == "")
				return ConditionalFormatType.TopBottom;
			if (type == "")
				return ConditionalFormatType.Average;
			// An unknown type is not an error here: the caller gets CellValue and must check
			// supported to tell it from a real CellValue match.
			supported = false;
			return ConditionalFormatType.CellValue;
		}
	}

/*
 * Spreadsheet formula functions that each take their whole argument text as one string and return
 * their result as a string. Most split the text with SplitArguments2, pass each piece through
 * NormalizeToken, and parse numbers with double.TryParse. Arguments containing ':' are expanded
 * into cells with ExpandCellRange, and ParseNumericList turns an argument into a numeric array.
 * Failures return an entry of the aiek table: the DefaultIndex entry when the argument count is
 * wrong, and the aiex entry or other indices for bad values.
 */
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Globalization;

internal partial class FormulaEvaluator5 : IDisposable
	{
		#region Functions.
		public string ComputeThreeArgument(string A_0)
		{
			double A_1 = default(double);
			double A_2 = default(double);
			double A_3 = default(double);
			double b = default(double);
			string[] arguments = this.SplitArguments2(A_0);
			int count = arguments.GetLength(0);
			// Exactly three arguments are required. The first must lie strictly between 0 and 1,
			// and all three must parse before SolveInverseIntegral is called.
			if (count != 3)
			{
				return this.aiek[this.DefaultIndex];
			}
			b = 0.0;
			for (int i = 0; i < count; i++)
			{
				arguments[i] = this.NormalizeToken(arguments[i]);
			}
			if (double.TryParse(arguments[0], NumberStyles.Any, null, out A_1) && A_1 > 0.0 && A_1 < 1.0
				&& double.TryParse(arguments[1], NumberStyles.Any, null, out A_2)
				&& double.TryParse(arguments[2], NumberStyles.Any, null, out A_3))
			{
				b = this.SolveInverseIntegral(A_1, A_2, A_3);
			}
			// b starts at 0, so an unparsable argument lands here as well as a non-positive solver
			// result; both return the aifg entry.
			if (b <= 0.0)
			{
				return this.aiek[this.aifg];
			}
			return b.ToString();
		}

		public string EncodeWithSuffix(string A_0)
		{
			string empty = string.Empty;
			int num = 8;
			empty = A_0 + RecordTableEnumerator.b("", num) + this.TrueText;
			return this.aiir(empty);
		}

		public string FormatComplementValue(string A_0)
		{
			double num = default(double);
			string text = default(string);
			bool flag = false;
			int num2 = 15;
			// When aiie() is true the token goes straight to InverseNormalCdf through
			// double.Parse, which throws rather than returning an error string on bad text.
			A_0 = this.NormalizeToken(A_0);
			if (this.aiie())
			{
				num = this.InverseNormalCdf(double.Parse(A_0));
				return num.ToString();
			}
			if (!char.IsLetter(A_0, 0))
			{
				num = double.Parse(A_0);
				if (num < 0.0 || num > 1.0)
				{
					return RecordTableEnumerator.b("", num2);
				}
				// Probabilities below one half are mirrored, so 0.2 is passed on as "0.8", and
				// flag makes the result get wrapped by the format string below. Exactly 0.5, and
				// values outside [0, 1], return a fixed string instead.
				if (num < 0.5)
				{
					double num4 = 1.0 - num;
					A_0 = num4.ToString();
					flag = true;
				}
				else if (num == 0.5)
				{
					return RecordTableEnumerator.b("", num2);
				}
			}
			text = A_0 + RecordTableEnumerator.b("", num2);
			if (flag)
			{
				return string.Format(RecordTableEnumerator.b("", num2), this.ComputeThreeArgument(text));
			}
			return this.ComputeThreeArgument(text);
		}

		public string ResolveNumericToken(string A_0)
		{
			double test = 0.0;
			int num = 17;
			string text = A_0;
			// A token that starts with a non-letter and contains ':' or the aijc() character is
			// rejected with the aige entry before any normalization.
			if (A_0.Length > 0 && !char.IsLetter(A_0[0]) && A_0.IndexOfAny(new char[]
			{
				this.aijc(),
				':'
			}) > -1)
			{
				return this.aiek[this.aige];
			}
			try
			{
				text = this.NormalizeToken(text);
				// TrueText and aieh are swapped, so either one maps to the other.
				if (text == this.TrueText)
				{
					text = this.aieh;
				}
				else if (text == this.aieh)
				{
					text = this.TrueText;
				}
				else if (double.TryParse(text, NumberStyles.AllowLeadingSign | NumberStyles.AllowTrailingSign | NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands | NumberStyles.AllowExponent, null, out test))
				{
					// Values within 1E-10 of zero take the else branch; both branches assign a
					// string from RecordTableEnumerator.b.
					if (Math.Abs(test) > 1E-10)
					{
						text = RecordTableEnumerator.b("", num);
					}
					else
					{
						text = RecordTableEnumerator.b("", num);
					}
				}
				return text;
			}
			catch (Exception ex)
			{
				// When aigo is set and aijh() yields an exception, that exception is thrown;
				// otherwise the message text becomes the cell result.
				if (this.aigo)
				{
					if (this.aijh() != null)
					{
						throw this.aijh();
					}
				}
				return ex.Message;
			}
		}

        /// <summary>
        /// returns the current date and time
        /// </summary>
        /// <param name="A_0">Input parameter 1. 
        /// DataType is "string".</param>
        /// <returns>DataType is "string".</returns>
		public string GetCurrentOADate(string A_0)
		{
			// The argument is ignored. Local time becomes an OLE Automation date, a day count
			// whose fraction holds the time of day, formatted in the current culture.
			return DateTime.Now.ToOADate().ToString();
		}

		public string ComputeLogarithmicRate(string A_0)
		{
			double num = 0.0;
			double num2 = 0.0;
			double A_ = 0.0;
			double num3 = 0.0;
			double num4 = 0.0;
			double r = 0.0;
			string[] arguments = this.SplitArguments2(A_0);
			int count = arguments.GetLength(0);
			// The arguments are rate, payment and present value, then an optional future value and
			// an optional type. Both optional values default to 0.
			if (count != 5 && count != 4 && count != 3)
			{
				return this.aiek[this.DefaultIndex];
			}
			for (int i = 0; i < count; i++)
			{
				arguments[i] = this.NormalizeToken(arguments[i]);
			}
			if (!double.TryParse(arguments[0], NumberStyles.Any, null, out num2)
				|| !double.TryParse(arguments[1], NumberStyles.Any, null, out num)
				|| !double.TryParse(arguments[2], NumberStyles.Any, null, out A_))
			{
				return this.aiek[this.aiex];
			}
			if (count != 3 && !double.TryParse(arguments[3], NumberStyles.Any, null, out num4))
			{
				return this.aiek[this.aiex];
			}
			if (count > 4 && !double.TryParse(arguments[4], NumberStyles.Any, null, out num3))
			{
				return this.aiek[this.aiex];
			}
			// The type is snapped to 0 or 1: any magnitude above 0.5 counts as 1.
			if (!(Math.Abs(num3) > 0.5))
			{
				num3 = 0.0;
			}
			else
			{
				num3 = 1.0;
			}
			// Worked example: rate 0.1, payment -100, present value 500, future value 0, type 0.
			// This gives (-100)/(-100+50) = 2, and log10(2)/log10(1.1) ≈ 7.27 periods. A ratio at
			// or below zero yields NaN, and a rate of 0 gives 0/0, which is also NaN.
			r = Math.Log10((num * (1.0 + num2 * num3) - num4 * num2) / (num * (1.0 + num2 * num3) + A_ * num2)) / Math.Log10(1.0 + num2);
			return r.ToString();
		}

		public string ComputeNetPresentValue(string A_0)
		{
			double num = default(double);
			double total = default(double);
			double current = default(double);
			double num2 = default(double);
			string secondsubcell = default(string);
			string empty = default(string);
			string[] array = default(string[]);
			string[] arguments = this.SplitArguments2(A_0);
			int count = arguments.GetLength(0);
			if (count < 2)
			{
				return this.aiek[this.DefaultIndex];
			}
			// An unparsable rate leaves num at 0, so the values are summed without discounting.
			double.TryParse(this.NormalizeToken(arguments[0]), NumberStyles.Any, null, out num);
			total = 0.0;
			current = 1.0;
			for (int i = 1; i < count; i++)
			{
				secondsubcell = arguments[i];
				if (secondsubcell.IndexOf(':') > -1)
				{
					array = this.ExpandCellRange(secondsubcell);
					for (int num3 = 0; num3 < array.Length; num3++)
					{
						empty = array[num3];
						if (double.TryParse(this.NormalizeToken(empty), NumberStyles.Any, null, out num2))
						{
							// The discount factor grows only when a value parses, so skipped cells
							// do not use up a period. Example: rate 0.1 with values 110 and 121
							// gives 100 + 100 = 200.
							current *= 1.0 + num;
							total += num2 / current;
						}
					}
				}
				else if (double.TryParse(this.NormalizeToken(secondsubcell), NumberStyles.Any, null, out num2))
				{
					current *= 1.0 + num;
					total += num2 / current;
				}
			}
			return total.ToString();
		}

        /// <summary>
        /// rounds up or down a number to the next odd number.
        /// </summary>
        /// <param name="A_0">Input parameter 1. 
        /// DataType is "string".</param>
        /// <returns>DataType is "string".</returns>
		public string ComputeSignedRounding(string A_0)
		{
			double num = 0.0;
			int i = default(int);
			double p6;
			if (!double.TryParse(this.NormalizeToken(A_0), NumberStyles.Any, null, out p6))
			{
				return this.aiek[this.aiex];
			}
			// The sign is kept apart and the magnitude is rounded up to a whole number. An even
			// result is then raised by one: 4 gives 5, -2.3 gives -3, and 0 stays 0 because its
			// sign is 0.
			i = Math.Sign(p6);
			p6 = Math.Abs(p6);
			if ((int)p6 != p6)
			{
				p6 = (double)((int)(p6 + 1.0));
			}
			bool flag = p6 % 2.0 != 0.0;
			if (flag)
			{
				num = (double)i * p6;
			}
			else
			{
				num = (double)i * (p6 + 1.0);
			}
			return num.ToString();
		}

		public string FormatPeriodDifference(string A_0)
		{
			int num5 = 11;
			double value;
			string[] arguments = this.SplitArguments2(A_0);
			int length = arguments.GetLength(0);
			// Takes a reference, a row offset and a column offset, with optional height and width.
			// Unparsable offsets default to -1.
			if (length != 3 && length != 5)
			{
				return this.aiek[this.DefaultIndex];
			}
			string text = arguments[0];
			int rowOffset = -1;
			if (double.TryParse(this.NormalizeToken(arguments[1]), NumberStyles.Integer, null, out value))
			{
				rowOffset = (int)value;
			}
			int columnOffset = -1;
			if (double.TryParse(this.NormalizeToken(arguments[2]), NumberStyles.Integer, null, out value))
			{
				columnOffset = (int)value;
			}
			int width = -1;
			int height = -1;
			if (length == 5)
			{
				int num = 2;
				if (double.TryParse(this.NormalizeToken(arguments[3]), NumberStyles.Integer, null, out value))
				{
					num = (int)value;
				}
				// A height or width argument h is stored as h-1, so the range spans h rows or
				// columns. Unparsable sizes default to 2 and are stored as 1.
				height = num - 1;
				int num2 = 2;
				if (double.TryParse(this.NormalizeToken(arguments[4]), NumberStyles.Integer, null, out value))
				{
					num2 = (int)value;
				}
				width = num2 - 1;
			}
			int index = text.IndexOf(RecordTableEnumerator.b("", num5));
			// A reference without the separator string is doubled into a range from the cell to
			// itself, so both corners can be parsed the same way.
			bool flag = index == -1;
			if (flag)
			{
				text = text + RecordTableEnumerator.b("", num5) + text;
				index = text.IndexOf(RecordTableEnumerator.b("", num5));
			}
			// A single cell result is kept only when the reference was a single cell and no
			// positive size was given.
			flag = flag && width <= 0 && height <= 0;
			string sheet = this.EscapeBangs(text);
			int row = this.ParseTokenId(text.Substring(0, index)) + rowOffset;
			int column = this.ColumnLetterToNumber(text.Substring(0, index)) + columnOffset;
			int row2 = this.ParseTokenId(text.Substring(index + 1)) + rowOffset;
			int column2 = this.ColumnLetterToNumber(text.Substring(index + 1)) + columnOffset;
			// Sizes that are still below 1 fall back to the distance between the two offset
			// corners.
			if (height < 1)
			{
				height = Math.Abs(row - row2);
			}
			if (width < 1)
			{
				width = Math.Abs(column - column2);
			}
			if (flag)
			{
				// The single cell case is passed through ExpandFormulas. Every other case returns
				// the formatted range text unevaluated.
				return this.ExpandFormulas(string.Format(RecordTableEnumerator.b("", num5), Rectangle2.ToColumnName(column), row, sheet));
			}
			return string.Format(RecordTableEnumerator.b("", num5), new object[]
			{
				Rectangle2.ToColumnName(column),
				row,
				Rectangle2.ToColumnName(column + width),
				row + height,
				sheet
			});
		}

		public string EvaluateAnyNonZero(string A_0)
		{
			bool flag = false;
			string text = default(string);
			double num = default(double);
			// aiiy may rewrite the argument text before it is split.
			this.aiiy(ref A_0);
			string[] array = this.SplitArguments2(A_0);
			for (int i = 0; i < array.Length; i++)
			{
				string argument = array[i];
				if (argument.IndexOf(':') > -1 && this.IsValidRangeAddress(argument))
				{
					string[] cells = this.ExpandCellRange(argument);
					for (int j = 0; j < cells.Length; j++)
					{
						try
						{
							text = this.NormalizeToken(cells[j]);
						}
						catch (Exception ex)
						{
							if (this.aigo)
							{
								if (this.aijh() != null)
								{
									throw this.aijh();
								}
							}
							return ex.Message;
						}
						// An item counts as true when it equals TrueText or parses to a non-zero
						// number. Nothing short-circuits, so every item is normalized, and a later
						// NormalizeToken failure still returns its message even after a true item
						// was found. With no arguments the result is aieh.
						flag |= text == this.TrueText || (double.TryParse(text, NumberStyles.Any, null, out num) && num != 0.0);
					}
				}
				else
				{
					try
					{
						text = this.NormalizeToken(argument);
					}
					catch (Exception ex2)
					{
						if (this.aigo)
						{
							if (this.aijh() != null)
							{
								throw this.aijh();
							}
						}
						return ex2.Message;
					}
					flag |= text == this.TrueText || (double.TryParse(text, NumberStyles.Any, null, out num) && num != 0.0);
				}
			}
			if (flag)
			{
				return this.TrueText;
			}
			return this.aieh;
		}

		public string InterpolateSeriesValue(string A_0)
		{
			string[] arguments = this.SplitArguments2(A_0);
			int count = arguments.GetLength(0);
			if (count != 2)
			{
				return this.aiek[this.DefaultIndex];
			}
			double[] first = this.ParseNumericList(arguments[0]);
			double[] second = this.ParseNumericList(arguments[1]);
			int length = second.GetLength(0);
			// Both lists must have the same length, and that length must be at least 2. The second
			// list is passed to ComputeCorrelation first.
			if (length < 2 || length != first.GetLength(0))
			{
				return this.aiek[this.DefaultIndex];
			}
			double result = this.ComputeCorrelation(second, first, length);
			return result.ToString();
		}

		public string ComputePercentile(string A_0)
		{
			double num = default(double);
			string[] arguments = this.SplitArguments2(A_0);
			int count = arguments.GetLength(0);
			if (count != 2)
			{
				return this.aiek[this.DefaultIndex];
			}
			string text = this.NormalizeToken(arguments[1]);
			// An unparsable fraction is read as 0; only values in [0, 1] are accepted.
			double.TryParse(text, NumberStyles.Any, null, out num);
			if (num < 0.0 || num > 1.0)
			{
				return this.aiek[this.aiex];
			}
			double[] values = this.ParseNumericList(arguments[0]);
			int length = values.GetLength(0);
			// The list is sorted in place, and its n values split [0, 1] into n-1 equal steps.
			Array.Sort<double>(values);
			double step = 1.0 / (double)(length - 1);
			double result = values[length - 1];
			for (int i = 0; i < length - 1; i++)
			{
				// The first step whose upper end exceeds the fraction is interpolated linearly.
				// Example: values 10, 20, 30, 40 with fraction 0.5 give step 1/3, land on i=1 with
				// local position 0.5, and return 25. A fraction of 1, or a single value where the
				// step is infinite, falls through to the largest value.
				if ((double)(i + 1) * step > num)
				{
					num = (num - (double)i * step) / step;
					result = values[i] + num * (values[i + 1] - values[i]);
					break;
				}
			}
			return result.ToString();
		}
		#endregion
	}

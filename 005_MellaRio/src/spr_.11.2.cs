/*
 * Evaluates spreadsheet date, text and element-wise functions: each method reads its arguments
 * through this.ឫ from the wu expression's argument list, converts them through bbj helpers, and
 * hands the converted values to helper routines for the result. Any argument that converts to a
 * bfq value is returned unchanged, so an error value stops evaluation at the first argument that
 * produces it. Methods that check their argument count throw xm when the count is out of range.
 * GetDateValue and GetNumberValue are shared by ShiftDate and NetWorkDays to turn a single
 * argument into a DateTime or a number.
 */
using System;
using System.Globalization;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class sprᮤ
{
	/// <summary>
	/// Takes two serial dates and an optional basis from 0 to 4, and returns the span between them
	/// as a fraction of a year.
	/// </summary>
	private object YearFrac(wu senderExp, abp context)
	{
		if (senderExp.ᜃ() == null || senderExp.ᜃ().Count < 2 || senderExp.ᜃ().Count > 3)
		{
			throw new xm(bsi.ᜅ, RecordTableEnumerator.b("", 17) + context.kdx().owl().ᜮ() + RecordTableEnumerator.b("", 17) + context.ᝀ());
		}
		// Both dates are floored after conversion, so any time-of-day part is dropped; for
		// example, 45000.75 becomes 45000.
		object startValue = bbj.ᜀ(this.ឫ((wu)senderExp.ᜃ()[0], context), this.mrd.ᜧ().mem(), this.mrd.ᜧ().ᜤ());
		if (!(startValue is double))
		{
			return startValue;
		}
		double start = Math.Floor((double)startValue);
		object endValue = bbj.ᜀ(this.ឫ((wu)senderExp.ᜃ()[1], context), this.mrd.ᜧ().mem(), this.mrd.ᜧ().ᜤ());
		if (!(endValue is double))
		{
			return endValue;
		}
		double end = Math.Floor((double)endValue);
		// With only two arguments, the basis stays 0.
		int basis = 0;
		if (senderExp.ᜃ().Count == 3)
		{
			object basisValue = bbj.ᜁ(this.ឫ((wu)senderExp.ᜃ()[2], context), this.mrd.ᜧ().mem());
			if (!(basisValue is double))
			{
				return basisValue;
			}
			basis = (int)hs.ᜃ(basisValue);
		}
		// Bases 0, 1 and 4 always pass the smaller serial first to cy.ᜀ, so swapping start and end
		// gives the same result; equal dates give 0.
		switch (basis)
		{
		case 0:
			if (start < end)
			{
				return cy.ᜀ(start, end, false, this.mrd.ᜧ().mem()) / 360.0;
			}
			if (start > end)
			{
				return cy.ᜀ(end, start, false, this.mrd.ᜧ().mem()) / 360.0;
			}
			return 0.0;
		case 1:
			if (start < end)
			{
				return (end - start) / cy.ᜀ(start, end, this.mrd.ᜧ().mem());
			}
			if (start > end)
			{
				return (start - end) / cy.ᜀ(end, start, this.mrd.ᜧ().mem());
			}
			return 0.0;
		// For example, serials 100 and 820 are 720 apart, giving 2.0 here and about 1.973 under
		// basis 3.
		case 2:
			return Math.Abs(start - end) / 360.0;
		case 3:
			return Math.Abs(start - end) / 365.0;
		case 4:
			if (start < end)
			{
				return cy.ᜀ(start, end, true, this.mrd.ᜧ().mem()) / 360.0;
			}
			if (start > end)
			{
				return cy.ᜀ(end, start, true, this.mrd.ᜧ().mem()) / 360.0;
			}
			return 0.0;
		// A basis outside 0 to 4 returns the bfq.ᜅ value instead of throwing.
		default:
			return bfq.ᜅ;
		}
	}

	/// <summary>
	/// Returns the day-of-week code for a date, or a jagged array of codes when the date argument
	/// yields an array; the return type defaults to 1.
	/// </summary>
	private object WeekDay(wu senderExp, abp context)
	{
		if (senderExp.ᜃ() == null || senderExp.ᜃ().Count < 1 || senderExp.ᜃ().Count > 2)
		{
			throw new xm(bsi.ᜅ, RecordTableEnumerator.b("", 0) + context.kdx().owl().ᜮ() + RecordTableEnumerator.b("", 0) + context.ᝀ());
		}
		int returnType = 1;
		if (senderExp.ᜃ().Count > 1)
		{
			object typeValue = this.ឫ((wu)senderExp.ᜃ()[1], context);
			typeValue = bbj.ᜁ(this.mrd, typeValue, true);
			if (typeValue is bfq)
			{
				return typeValue;
			}
			returnType = (int)hs.ᜃ(typeValue);
		}
		object dateValue = this.ឫ((wu)senderExp.ᜃ()[0], context);
		// The width of every result row comes from the first input row.
		if (dateValue is Array)
		{
			Array rows = (Array)dateValue;
			object[][] result = new object[rows.Length][];
			Array row = (Array)rows.GetValue(0);
			int width = row.Length;
			for (int rowIndex = 0; rowIndex < rows.Length; rowIndex++)
			{
				result[rowIndex] = new object[width];
				row = (Array)rows.GetValue(rowIndex);
				// A null input row leaves its result row allocated but filled with nulls.
				if (row == null)
				{
					continue;
				}
				for (int column = 0; column < row.Length; column++)
				{
					object cell = row.GetValue(column);
					cell = bbj.ᜁ(this.mrd, cell, true);
					// One bad cell abandons the whole array and returns only that cell's bfq
					// value.
					if (cell is bfq)
					{
						return cell;
					}
					DateTime date = bpr.ᜀ((double)cell, this.mrd.ᜧ().mem());
					result[rowIndex][column] = bjm.ᜀ(returnType, date);
				}
			}
			return result;
		}
		dateValue = bbj.ᜁ(this.mrd, dateValue, true);
		if (dateValue is bfq)
		{
			return dateValue;
		}
		double serial = (double)dateValue;
		// Only the single-value path adjusts the serial: a serial below 60 is lowered by one
		// before conversion, so 59 becomes 58, while 60 and above are unchanged.
		if (serial < 60.0)
		{
			serial -= 1.0;
		}
		DateTime day = bpr.ᜀ(serial, this.mrd.ᜧ().mem());
		return bjm.ᜀ(returnType, day);
	}

	/// <summary>
	/// Returns either a DateTime or a bfq value; ShiftDate and NetWorkDays rely on this when they
	/// cast the non-bfq result to DateTime.
	/// </summary>
	private object GetDateValue(wu senderExp, abp context)
	{
		object obj = this.ឫ(senderExp, context);
		if (obj == null)
		{
			// An argument that evaluates to null is treated as serial 0.
			return bpr.ᜀ(0.0, this.mrd.ᜧ().mem());
		}
		if (obj is bfq)
		{
			return obj;
		}
		obj = bbj.ᜁ(this.mrd, obj, false);
		if (obj is bfq)
		{
			return obj;
		}
		return bpr.ᜀ((double)obj, this.mrd.ᜧ().mem());
	}

	/// <summary>
	/// Like GetDateValue, but it returns the converted number itself, with null treated as 0.0.
	/// </summary>
	private object GetNumberValue(wu senderExp, abp context)
	{
		object obj = this.ឫ(senderExp, context);
		if (obj == null)
		{
			return 0.0;
		}
		if (obj is bfq)
		{
			return obj;
		}
		return bbj.ᜁ(this.mrd, obj, false);
	}

	private object ShiftDate(wu senderExp, abp context, string functionName)
	{
		object obj = this.GetDateValue((wu)senderExp.ᜃ()[0], context);
		if (obj is bfq)
		{
			return obj;
		}
		DateTime startDate = (DateTime)obj;
		// The start date is evaluated and checked before the name, so a bad date still returns its
		// bfq value even when no name is given.
		if (functionName == null)
		{
			return null;
		}
		if (functionName == RecordTableEnumerator.b("", 4))
		{
			object months = this.GetNumberValue((wu)senderExp.ᜃ()[1], context);
			if (months is bfq)
			{
				return months;
			}
			// The month count is cast to int, and DateTime.AddMonths keeps the day within the
			// target month, so 31 January plus one month lands on the last day of February.
			return startDate.AddMonths((int)hs.ᜃ(months));
		}
		if (functionName == RecordTableEnumerator.b("", 4))
		{
			object days = this.GetNumberValue((wu)senderExp.ᜃ()[1], context);
			if (days is bfq)
			{
				return days;
			}
			int dayCount = (int)hs.ᜃ(days);
			DateTime[] holidays = null;
			// The holiday list is optional; without a third argument, null is passed on as the
			// holidays.
			if (senderExp.ᜃ().Count >= 3)
			{
				object holidayValue = this.ឫ((wu)senderExp.ᜃ()[2], context);
				holidayValue = bbj.ᜀ(holidayValue, context, this.mrd.ᜧ().mem());
				if (holidayValue is bfq)
				{
					return holidayValue;
				}
				holidays = (DateTime[])holidayValue;
			}
			return bjm.ᜀ(startDate, dayCount, holidays);
		}
		return null;
	}

	/// <summary>
	/// Both dates are resolved before the function name is checked, and any name other than the
	/// expected one returns null.
	/// </summary>
	private object NetWorkDays(wu senderExp, abp context)
	{
		object startValue = this.GetDateValue((wu)senderExp.ᜃ()[0], context);
		if (startValue is bfq)
		{
			return startValue;
		}
		object endValue = this.GetDateValue((wu)senderExp.ᜃ()[1], context);
		if (endValue is bfq)
		{
			return endValue;
		}
		DateTime startDate = (DateTime)startValue;
		DateTime endDate = (DateTime)endValue;
		string functionName = senderExp.ᜀ();
		if (functionName == null || !(functionName == RecordTableEnumerator.b("", 10)))
		{
			return null;
		}
		DateTime[] holidays = null;
		if (senderExp.ᜃ().Count >= 3)
		{
			object holidayValue = this.ឫ((wu)senderExp.ᜃ()[2], context);
			holidayValue = bbj.ᜀ(holidayValue, context, this.mrd.ᜧ().mem());
			if (holidayValue is bfq)
			{
				return holidayValue;
			}
			holidays = (DateTime[])holidayValue;
		}
		return bjm.ᜀ(startDate, endDate, holidays, this.mrd.ᜧ().mem());
	}

	private object WeekNum(wu senderExp, abp context)
	{
		if (senderExp.ᜃ() == null || senderExp.ᜃ().Count < 1 || senderExp.ᜃ().Count > 2)
		{
			throw new xm(bsi.ᜅ, RecordTableEnumerator.b("", 1) + context.kdx().owl().ᜮ() + RecordTableEnumerator.b("", 1) + context.ᝀ());
		}
		object value = this.ឫ((wu)senderExp.ᜃ()[0], context);
		value = bbj.ᜁ(this.mrd, value, true);
		if (value is bfq)
		{
			return value;
		}
		DateTime date = bpr.ᜀ((double)value, this.mrd.ᜧ().mem());
		int returnType = 1;
		if (senderExp.ᜃ().Count > 1)
		{
			value = this.ឫ((wu)senderExp.ᜃ()[1], context);
			value = bbj.ᜁ(this.mrd, value, true);
			if (value is bfq)
			{
				return value;
			}
			returnType = (int)hs.ᜃ(value);
		}
		return bjm.ᜂ(date, returnType);
	}

	/// <summary>
	/// Applies the helper routine chosen by method to one argument, or to each element when the
	/// argument is an array.
	/// </summary>
	private object ApplyToValues(wu senderExp, abp context, int method)
	{
		if (senderExp.ᜃ() == null || senderExp.ᜃ().Count != 1)
		{
			throw new xm(bsi.ᜅ, RecordTableEnumerator.b("", 5) + context.kdx().owl().ᜮ() + RecordTableEnumerator.b("", 5) + context.ᝀ());
		}
		object value = this.ឫ((wu)senderExp.ᜃ()[0], context);
		if (value is Array)
		{
			Array rows = (Array)value;
			object first = rows.GetValue(0);
			object[][] result = new object[rows.Length][];
			// A non-array first element means the input is one column wide.
			int width = 1;
			if (first is Array)
			{
				width = ((Array)first).Length;
			}
			for (int rowIndex = 0; rowIndex < rows.Length; rowIndex++)
			{
				result[rowIndex] = new object[width];
				object row = rows.GetValue(rowIndex);
				if (row == null)
				{
					continue;
				}
				if (row is Array)
				{
					Array cells = (Array)row;
					for (int column = 0; column < cells.Length; column++)
					{
						result[rowIndex][column] = bjm.ᜀ(method, cells.GetValue(column), this.mrd.ᜧ());
					}
				}
				else
				{
					// A row that is not itself an array is treated as a single cell and fills
					// column 0.
					result[rowIndex][0] = bjm.ᜀ(method, row, this.mrd.ᜧ());
				}
			}
			return result;
		}
		return bjm.ᜀ(method, value, this.mrd.ᜧ());
	}

	/// <summary>
	/// Formats a number as text rounded to a number of decimals, which defaults to 2 when omitted
	/// or when the argument evaluates to null.
	/// </summary>
	private object Fixed(wu senderExp, abp context)
	{
		if (senderExp.ᜃ() == null || senderExp.ᜃ().Count < 1 || senderExp.ᜃ().Count > 3)
		{
			throw new xm(bsi.ᜅ, RecordTableEnumerator.b("", 11) + context.kdx().owl().ᜮ() + RecordTableEnumerator.b("", 11) + context.ᝀ());
		}
		object number = this.ឫ((wu)senderExp.ᜃ()[0], context);
		number = bbj.ᜁ(number, this.mrd.ᜧ().mem());
		if (number is bfq)
		{
			return number;
		}
		object decimals;
		if (senderExp.ᜃ().Count > 1)
		{
			decimals = this.ឫ((wu)senderExp.ᜃ()[1], context);
			if (decimals == null)
			{
				decimals = 2.0;
			}
			else
			{
				decimals = bbj.ᜁ(decimals, this.mrd.ᜧ().mem());
				if (decimals is bfq)
				{
					return decimals;
				}
			}
		}
		else
		{
			decimals = 2.0;
		}
		int digits = (int)hs.ᜃ(decimals);
		double factor = Math.Pow(10.0, (double)digits);
		double value = (double)number;
		double rounded;
		// Rounds half away from zero: with 1 digit, 1.25 gives 12.5 + 0.5 = 13, then 1.3, and
		// -1.25 gives -1.3. Negative digits round to the left of the point, so 1234 with -2 gives
		// 12.34 + 0.5 = 12.84, which truncates to 12, then 1200.
		if (value > 0.0)
		{
			rounded = Math.Truncate(value * factor + 0.5) / factor;
		}
		else
		{
			rounded = Math.Truncate(value * factor - 0.5) / factor;
		}
		bool noCommas = false;
		// A third argument that evaluates to null makes the whole result null; a non-bool value
		// leaves noCommas false.
		if (senderExp.ᜃ().Count == 3)
		{
			object commasValue = this.ឫ((wu)senderExp.ᜃ()[2], context);
			if (commasValue == null)
			{
				return null;
			}
			if (commasValue is bool)
			{
				noCommas = (bool)commasValue;
			}
		}
		// When noCommas is false, the pattern joins two copies of the base string with a comma.
		StringBuilder format;
		if (noCommas)
		{
			format = new StringBuilder(RecordTableEnumerator.b("", 11));
		}
		else
		{
			format = new StringBuilder(RecordTableEnumerator.b("", 11) + "," + RecordTableEnumerator.b("", 11));
		}
		// One copy of the base string is appended after the point for each decimal; zero or
		// negative digits add no fractional part to the pattern.
		if (digits > 0)
		{
			format.Append(".");
			for (int i = 0; i < digits; i++)
			{
				format.Append(RecordTableEnumerator.b("", 11));
			}
		}
		// ToString uses the current culture, so the separators in the output follow it.
		return rounded.ToString(format.ToString());
	}
}

/*
 * Computes day counts, coupon schedules, bond and bill prices and yields, depreciation amounts,
 * annuity values and cash-flow rates, all in static methods that share no state. A basis code from
 * 0 to 4 picks the day-count rule: DayCount and YearBasisDays map it to US 30/360, actual days,
 * actual/365 counting with Feb 29 treated as Feb 28, or European 30/360. Coupon dates come from
 * stepping back from maturity by 12/frequency months in ShiftMonths, and PreviousCouponDate,
 * NextCouponDate, CouponPeriodLength and CouponCountBetween feed the bond routines. Many entry
 * points check their inputs and return an ErrorValue, or else a boxed double or DateTime. Where
 * one routine casts another's object result, the caller has already made the checks that guarantee
 * a number.
 */
using System;

internal partial class FinancialFunctions
{
	/// <summary>
	/// Rounds halves away from zero: 2.5 becomes floor(3.0) = 3, and -2.5 becomes ceiling(-3.0) =
	/// -3. Zero takes the ceiling branch, and ceiling(-0.5) is zero.
	/// </summary>
	private static double RoundHalfAwayFromZero(double value)
	{
		if (value > 0.0)
		{
			return Math.Floor(value + 0.5);
		}
		return Math.Ceiling(value - 0.5);
	}

	/// <summary>
	/// Whole days of the TimeSpan, so any time-of-day remainder is dropped. The result is negative
	/// when end is before start.
	/// </summary>
	private static double DaysBetween(DateTime start, DateTime end)
	{
		return end.Subtract(start).Days;
	}

	/// <summary>
	/// Plain 30/360 with no day adjustments. For example, Jan 31 to Mar 1 of the same year gives
	/// 2*30 + (1 - 31) = 30.
	/// </summary>
	private static double Days360Raw(DateTime start, DateTime end)
	{
		double years = end.Year - start.Year;
		double months = end.Month - start.Month;
		double days = end.Day - start.Day;
		return years * 360.0 + months * 30.0 + days;
	}

	/// <summary>
	/// Counts 365 days per whole year, plus the actual days from the start's month and day placed
	/// in the end's year up to the end. Example: 2019-03-10 to 2021-01-05 gives 2*365 + (2021-03-10
	/// to 2021-01-05 = -64) = 666.
	/// </summary>
	private static double ActualDays365(DateTime start, DateTime end)
	{
		DateTime from = start;
		DateTime to = end;
		// Feb 29 is clamped to Feb 28 at both ends. Without this, building the shifted date below
		// would throw when the end's year is not a leap year.
		if (start.Day > 28 && start.Month == 2)
		{
			from = new DateTime(from.Year, from.Month, 28);
		}
		if (end.Day > 28 && end.Month == 2)
		{
			to = new DateTime(to.Year, to.Month, 28);
		}
		DateTime shifted = new DateTime(to.Year, from.Month, from.Day);
		return (to.Year - from.Year) * 365 + DaysBetween(shifted, to);
	}

	/// <summary>
	/// US 30/360. Method 1 also moves an end on the last of February, or an end on the 31st, to day
	/// 30 regardless of the start. Example: from 2021-02-28 to 2021-03-31, method 0 keeps the end
	/// at 31 and moves the start to 30, giving 30 + 1 = 31. Method 1 makes both 30, giving 30.
	/// </summary>
	private static double Days360Us(DateTime start, DateTime end, byte method)
	{
		int endDay = end.Day;
		int startDay = start.Day;
		if (IsLastDayOfFebruary(end) && (IsLastDayOfFebruary(start) || method == 1))
		{
			endDay = 30;
		}
		// This test reads the unadjusted start day, so a start on the 30th or 31st counts even
		// before the start is moved to 30.
		if (endDay == 31 && (start.Day >= 30 || method == 1))
		{
			endDay = 30;
		}
		if (start.Day == 31)
		{
			startDay = 30;
		}
		if (IsLastDayOfFebruary(start))
		{
			startDay = 30;
		}
		return (end.Year - start.Year) * 360.0 + (end.Month - start.Month) * 30.0 + (endDay - startDay);
	}

	/// <summary>
	/// Both ends on the 31st become 30 before plain 30/360 counting. Day 30 exists in every month
	/// that has a 31st, so the new dates are valid. Example: Jan 31 to Mar 31 gives 2*30 + 0 = 60.
	/// </summary>
	private static double Days360European(DateTime start, DateTime end)
	{
		int endDay = end.Day;
		int startDay = start.Day;
		if (startDay == 31)
		{
			startDay = 30;
		}
		if (endDay == 31)
		{
			endDay = 30;
		}
		return Days360Raw(new DateTime(start.Year, start.Month, startDay), new DateTime(end.Year, end.Month, endDay));
	}

	private static bool IsLastDayOfFebruary(DateTime date)
	{
		return date.Month == 2 && IsLastDayOfMonth(date);
	}

	/// <summary>
	/// Compares the day with the month length from DaysInMonth, so Feb 28 is the last day only in a
	/// non-leap year.
	/// </summary>
	private static bool IsLastDayOfMonth(DateTime date)
	{
		return DaysInMonth(date.Year, date.Month) == date.Day;
	}

	/// <summary>
	/// Basis 1 uses the calendar length of the date's own year. Every other code falls to
	/// YearBasisDays with equal dates, which gives 365 for basis 3 and 360 otherwise.
	/// </summary>
	private static double YearLengthForBasis(DateTime date, int basis)
	{
		if (basis == 1)
		{
			return IsLeapYear(date.Year) ? 366.0 : 365.0;
		}
		return YearBasisDays(date, date, basis);
	}

	/// <summary>
	/// Gregorian rule on a double year: 2000 is a leap year through the divide-by-400 case, and
	/// 1900 is not.
	/// </summary>
	private static bool IsLeapYear(double year)
	{
		if (year % 4.0 == 0.0 && year % 100.0 != 0.0)
		{
			return true;
		}
		return year % 400.0 == 0.0;
	}

	/// <summary>
	/// Gives the days in a year for the basis. Basis 1 uses 365 or 366 when the span fits in one
	/// year. Otherwise it averages the calendar years touched. Example: 2019-06-01 to 2021-03-01
	/// covers 2019 through 2021, so 1096 / 3 = 365.33.
	/// </summary>
	private static double YearBasisDays(DateTime start, DateTime end, int basis)
	{
		switch (basis)
		{
		case 0:
			return 360.0;
		case 1:
			if (IsWithinOneYear(start, end))
			{
				return IncludesLeapDay(start, end) ? 366.0 : 365.0;
			}
			double years = end.Year - start.Year + 1;
			double days = DaysBetween(new DateTime(start.Year, 1, 1), new DateTime(end.Year + 1, 1, 1));
			return days / years;
		case 2:
			return 360.0;
		case 3:
			return 365.0;
		case 4:
			return 360.0;
		default:
			return 360.0;
		}
	}

	/// <summary>
	/// The method flag only affects bases 2 and 3, where 1 selects actual days. Each call in this
	/// class passes 1. Basis 0 always uses US 30/360 with method 0, and a code outside 0 to 4
	/// leaves the count at zero.
	/// </summary>
	private static double DayCount(DateTime start, DateTime end, byte method, int basis)
	{
		double days = 0.0;
		switch (basis)
		{
		case 0:
			days = Days360Us(start, end, 0);
			break;
		case 1:
			days = DaysBetween(start, end);
			break;
		case 2:
			days = method != 1 ? Days360Us(start, end, 0) : DaysBetween(start, end);
			break;
		case 3:
			days = method != 1 ? ActualDays365(start, end) : DaysBetween(start, end);
			break;
		case 4:
			days = Days360European(start, end);
			break;
		}
		return days;
	}

	/// <summary>
	/// True when the end is no more than one calendar year after the start. Example: 2020-03-15 to
	/// 2021-03-15 is true, and to 2021-03-16 is false.
	/// </summary>
	private static bool IsWithinOneYear(DateTime start, DateTime end)
	{
		if (start.Year == end.Year)
		{
			return true;
		}
		if (end.Year != start.Year + 1)
		{
			return false;
		}
		if (start.Month > end.Month)
		{
			return true;
		}
		if (start.Month != end.Month)
		{
			return false;
		}
		return start.Day >= end.Day;
	}

	/// <summary>
	/// Within one calendar year, the answer depends only on whether that year is a leap year. An
	/// end on Feb 29 also counts. Other spans go to CrossesLeapDay.
	/// </summary>
	private static bool IncludesLeapDay(DateTime start, DateTime end)
	{
		if (start.Year == end.Year && IsLeapYear(start.Year))
		{
			return true;
		}
		if (end.Month == 2 && end.Day == 29)
		{
			return true;
		}
		return CrossesLeapDay(start, end);
	}

	/// <summary>
	/// Across two adjacent years, the span crosses a leap day when it starts by February of a leap
	/// year or ends after February of a leap year. Example: 2019-11-01 to 2020-03-01 is true
	/// because 2020 is a leap year and the end is in March. Spans of more than two calendar years
	/// give false.
	/// </summary>
	private static bool CrossesLeapDay(DateTime start, DateTime end)
	{
		if (start.Year == end.Year && IsLeapYear(start.Year))
		{
			return start.Month <= 2 && end.Month > 2;
		}
		if (start.Year == end.Year)
		{
			return false;
		}
		if (end.Year != start.Year + 1)
		{
			return false;
		}
		if (IsLeapYear(start.Year))
		{
			return start.Month <= 2;
		}
		if (IsLeapYear(end.Year))
		{
			return end.Month > 2;
		}
		return false;
	}

	/// <summary>
	/// Walks back from maturity one interval at a time and returns the first candidate at or before
	/// settlement. Each candidate is shifted from maturity itself, not chained, so a day clamped in
	/// a short month does not carry into later dates. Example: settlement 2021-05-10, maturity
	/// 2023-03-15, months -6 gives 2022-09-15, 2022-03-15, 2021-09-15, then 2021-03-15.
	/// </summary>
	private static DateTime FindPreviousCouponDate(DateTime settlement, DateTime maturity, int months, int basis, double offset, bool endOfMonth)
	{
		bool reversed;
		if (months <= 0)
		{
			reversed = maturity < settlement;
		}
		else
		{
			reversed = settlement < maturity;
		}
		// A months sign that points the wrong way for the two dates stops the walk, and settlement
		// comes back unchanged.
		if (reversed)
		{
			return settlement;
		}
		DateTime date = maturity;
		int count = 1;
		while (date > settlement)
		{
			date = ShiftMonths(maturity, months * count, basis, endOfMonth);
			// If shifting fails to move before maturity, the loop could not end, so settlement is
			// returned instead.
			if (date >= maturity)
			{
				return settlement;
			}
			count++;
		}
		return date;
	}

	/// <summary>
	/// Same walk as FindPreviousCouponDate, keeping the candidate before the one that reaches
	/// settlement. With the dates from that example, it gives 2021-09-15. When settlement falls on
	/// a coupon date, such as 2021-09-15, the previous date is settlement itself and this returns
	/// 2022-03-15.
	/// </summary>
	private static DateTime FindNextCouponDate(DateTime settlement, DateTime maturity, int months, int basis, double offset, bool endOfMonth)
	{
		bool reversed;
		if (months <= 0)
		{
			reversed = maturity < settlement;
		}
		else
		{
			reversed = settlement < maturity;
		}
		if (reversed)
		{
			return settlement;
		}
		DateTime date = maturity;
		DateTime next = maturity;
		int count = 1;
		while (date > settlement)
		{
			next = date;
			// Each candidate is stepped back from maturity by a multiple of the interval. It
			// returns the last date that is still after settlement.
			date = ShiftMonths(maturity, months * count, basis, endOfMonth);
			count++;
			if (date >= maturity)
			{
				return next;
			}
		}
		return next;
	}

	/// <summary>
	/// The month-end flag comes from settlement, and ShiftMonths only acts on it when maturity is
	/// also a month end. Integer division gives -12, -6 or -3 months for frequencies 1, 2 and 4, so
	/// callers must pass a non-zero frequency.
	/// </summary>
	private static DateTime PreviousCouponDate(DateTime settlement, DateTime maturity, int frequency, int basis)
	{
		bool endOfMonth = false;
		int lastDay = DaysInMonth(settlement.Year, settlement.Month);
		if (lastDay == settlement.Day)
		{
			endOfMonth = true;
		}
		int months = -12 / frequency;
		return FindPreviousCouponDate(settlement, maturity, months, basis, 0.0, endOfMonth);
	}

	/// <summary>
	/// Actual length of the coupon period around settlement. For example, 2021-03-15 to 2021-09-15
	/// is 184 days.
	/// </summary>
	private static double ActualCouponDays(DateTime settlement, DateTime maturity, int frequency)
	{
		DateTime previous = PreviousCouponDate(settlement, maturity, frequency, 1);
		DateTime next = NextCouponDate(settlement, maturity, frequency, 1);
		return DaysBetween(previous, next);
	}

	private static DateTime NextCouponDate(DateTime settlement, DateTime maturity, int frequency, int basis)
	{
		bool endOfMonth = false;
		int lastDay = DaysInMonth(settlement.Year, settlement.Month);
		if (lastDay == settlement.Day)
		{
			endOfMonth = true;
		}
		int months = -12 / frequency;
		return FindNextCouponDate(settlement, maturity, months, basis, 0.0, endOfMonth);
	}

	/// <summary>
	/// December returns 31 directly, because month + 1 would be 13 and the constructor would throw.
	/// Other months step back one day from the first of the next month, so February 2024 gives 29.
	/// </summary>
	private static int DaysInMonth(int year, int month)
	{
		if (month != 12)
		{
			DateTime firstOfNext = new DateTime(year, month + 1, 1);
			return firstOfNext.AddDays(-1.0).Day;
		}
		return 31;
	}

	/// <summary>
	/// AddMonths clamps an invalid day to the end of the target month. With the flag set and a
	/// month-end input, the result snaps to the target month's last day as well, so Apr 30 plus one
	/// month becomes May 31 rather than May 30.
	/// </summary>
	private static DateTime ShiftMonths(DateTime date, int months, int basis, bool endOfMonth)
	{
		DateTime shifted = date.AddMonths(months);
		if (endOfMonth && IsLastDayOfMonth(date))
		{
			return new DateTime(shifted.Year, shifted.Month, DaysInMonth(shifted.Year, shifted.Month));
		}
		return shifted;
	}

	/// <summary>
	/// Accrues interest from the issue date through settlement, in fractions of coupon periods, and
	/// multiplies by the per-period coupon par * rate / frequency. Example with basis 0 and
	/// frequency 2: issue 2021-01-15, first interest 2021-07-01, settlement 2021-05-01. The period
	/// start is 2021-01-01, the accrual runs from Jan 15 over 106 days of 180, and par 1000 at 0.06
	/// gives 30 * 106/180 = 17.67.
	/// </summary>
	internal static object ComputeOddCouponPrice(DateTime issue, DateTime firstInterest, DateTime settlement, double rate, double par, int frequency, int basis)
	{
		if (rate <= 0.0 || par <= 0.0)
		{
			return ErrorValue.Number;
		}
		if (frequency != 1 && frequency != 2 && frequency != 4)
		{
			return ErrorValue.Number;
		}
		if (basis < 0 || basis > 4)
		{
			return ErrorValue.Number;
		}
		if (issue >= settlement)
		{
			return ErrorValue.Number;
		}
		int periodsPerYear = frequency;
		int months = 12 / periodsPerYear;
		DateTime couponStart;
		// After the first interest date, the period start is the coupon date at or before the
		// first interest date, stepped back from settlement. Otherwise it is one interval before
		// the first interest date.
		if (settlement > firstInterest)
		{
			couponStart = PreviousCouponDate(firstInterest, settlement, frequency, basis);
		}
		else
		{
			couponStart = ShiftMonths(firstInterest, -months, basis, false);
		}
		DateTime accrualStart = issue > couponStart ? issue : couponStart;
		double accruedDays = DayCount(accrualStart, settlement, 1, basis);
		object periodLength = CouponPeriodLength(couponStart, firstInterest, periodsPerYear, basis);
		// CouponPeriodLength returns an error when the period start is not before the first
		// interest date, and that error is passed straight to the caller.
		if (periodLength is ErrorValue)
		{
			return periodLength;
		}
		double periodDays = (double)periodLength;
		double fraction = accruedDays / periodDays;
		// When issue precedes the period start, the days from issue to the period start add a
		// second fraction. Here the accrual start equals the period start, so basis 0 always uses
		// method 1 below.
		if (couponStart > issue)
		{
			if (basis != 0)
			{
				accruedDays = DayCount(issue, accrualStart, 1, basis);
			}
			else
			{
				byte method = issue > couponStart ? (byte)0 : (byte)1;
				accruedDays = Days360Us(issue, accrualStart, method) - 1.0;
			}
			if (basis == 0)
			{
				// Uses the same arguments as the call already checked above, so this cast and the
				// one below get a double.
				periodDays = (double)CouponPeriodLength(couponStart, firstInterest, periodsPerYear, basis);
			}
			else if (basis == 3)
			{
				periodDays = 365.0 / periodsPerYear;
			}
			else
			{
				periodDays = (double)CouponPeriodLength(couponStart, firstInterest, periodsPerYear, basis) - 2.0;
			}
			fraction += accruedDays / periodDays;
		}
		return par * rate / periodsPerYear * fraction;
	}

	/// <summary>
	/// Simple interest: par * rate * days / year length. Example with basis 0: 2021-01-01 to
	/// 2021-07-01 is 180 days of 360, giving half a year's interest.
	/// </summary>
	internal static object AccruedInterestAmount(DateTime issue, DateTime settlement, double rate, double par, int basis)
	{
		if (rate <= 0.0 || par <= 0.0)
		{
			return ErrorValue.Number;
		}
		if (issue >= settlement)
		{
			return ErrorValue.Number;
		}
		if (basis < 0 || basis > 4)
		{
			return ErrorValue.Number;
		}
		double days = DayCount(issue, settlement, 1, basis);
		double yearDays = YearBasisDays(issue, settlement, basis);
		return par * rate * days / yearDays;
	}

	/// <summary>
	/// For bases 1 and 3 in a leap year, Feb 29 becomes Feb 28, so leap-year February ends count
	/// like other years.
	/// </summary>
	private static DateTime AdjustFebruaryEnd(DateTime date, int basis)
	{
		if ((basis == 1 || basis == 3) && IsLeapYear(date.Year) && date.Month == 2 && date.Day >= 28)
		{
			return new DateTime(date.Year, date.Month, 28);
		}
		return date;
	}

	/// <summary>
	/// Maps the number of periods to a multiplier: 3 to 4 gives 1.5, 5 to 6 gives 2, above 6 gives
	/// 2.5, and anything else gives 1. Callers pass a ceiling, so values of 1 and 2 get 1.
	/// </summary>
	private static double DepreciationCoefficient(double life)
	{
		if (life >= 3.0 && life <= 4.0)
		{
			return 1.5;
		}
		if (life >= 5.0 && life <= 6.0)
		{
			return 2.0;
		}
		if (life > 6.0)
		{
			return 2.5;
		}
		return 1.0;
	}

	/// <summary>
	/// Declining-balance depreciation. The rate is scaled by DepreciationCoefficient, and the first
	/// period is prorated by days. Example with basis 0: cost 10000, salvage 1000, rate 0.2, and
	/// 2021-01-01 to 2021-12-31. The life is 5, the factor 2, the effective rate 0.4, and the first
	/// period counts 360/360 days. Period 0 returns 4000, and period 1 returns 6000 * 0.4 = 2400.
	/// </summary>
	internal static object OddFirstCouponPrice(double cost, DateTime purchased, DateTime firstPeriod, double salvage, double period, double rate, int basis)
	{
		if (cost < 0.0 || salvage < 0.0 || salvage >= cost || period < 0.0)
		{
			return ErrorValue.Number;
		}
		if (purchased >= firstPeriod || rate < 0.0 || basis == 2)
		{
			return ErrorValue.Number;
		}
		// The life is the reciprocal of the rate, and lives strictly between 0 and 3 or between 4
		// and 5 are rejected.
		double life = 1.0 / rate;
		if (life > 0.0 && life < 3.0)
		{
			return ErrorValue.Number;
		}
		if (life > 4.0 && life < 5.0)
		{
			return ErrorValue.Number;
		}
		double periods = Math.Ceiling(1.0 / rate);
		if (cost == salvage || period > periods)
		{
			return 0;
		}
		double coefficient = DepreciationCoefficient(periods);
		double degressiveRate = rate * coefficient;
		double yearDays = YearLengthForBasis(purchased, basis);
		DateTime start = AdjustFebruaryEnd(purchased, basis);
		DateTime end = AdjustFebruaryEnd(firstPeriod, basis);
		double firstDays = DayCount(start, end, 1, basis);
		double firstDepreciation = firstDays / yearDays * degressiveRate * cost;
		// A zero-day first period, such as leap-year Feb 28 to Feb 29 after adjustment, charges a
		// full year's amount and does not add the extra final period.
		double depreciation = firstDepreciation != 0.0 ? firstDepreciation : cost * degressiveRate;
		double lastPeriod = firstDepreciation != 0.0 ? periods + 1.0 : periods;
		double maximum = cost - salvage;
		double firstAmount = depreciation > maximum ? maximum : depreciation;
		double rounded = RoundHalfAwayFromZero(firstAmount);
		if (period == 0.0)
		{
			return rounded;
		}
		return DegressiveDepreciation(1.0, 0.0, degressiveRate, cost - rounded, lastPeriod, period, salvage);
	}

	private static bool NearlyEqual(double first, double second)
	{
		double tolerance = 0.0001;
		return Math.Abs(first - second) < tolerance;
	}

	/// <summary>
	/// Recurses once per period from the current period to the target period. The amount at the
	/// target comes back rounded. When exactly two periods remain, half the book value is taken and
	/// the rate becomes 1.0, so the following period writes off the rest down to salvage. With a
	/// last period of 6, that switch happens at period 4.
	/// </summary>
	private static double DegressiveDepreciation(double period, double depreciation, double rate, double bookValue, double lastPeriod, double targetPeriod, double salvage)
	{
		if (period > targetPeriod)
		{
			return RoundHalfAwayFromZero(depreciation);
		}
		period++;
		double remaining = lastPeriod - period;
		double amount = NearlyEqual(remaining, 2.0) ? bookValue * 0.5 : bookValue * rate;
		rate = NearlyEqual(remaining, 2.0) ? 1.0 : rate;
		// Once the amount would take the book value below salvage, the amount is book minus
		// salvage, floored at zero.
		if (bookValue - amount < salvage)
		{
			depreciation = bookValue - salvage < 0.0 ? 0.0 : bookValue - salvage;
		}
		else
		{
			depreciation = amount;
		}
		bookValue -= depreciation;
		return DegressiveDepreciation(period, depreciation, rate, bookValue, lastPeriod, targetPeriod, salvage);
	}

	/// <summary>
	/// Straight-line depreciation at the given rate, with a day-prorated first period. Example with
	/// basis 0: cost 10000, salvage 1000, rate 0.2, and one 360-day first period. Period 0 returns
	/// 2000, periods 1 to 3 return 2000 each, and period 4 returns the last 1000 of the 7000 left
	/// after the first period.
	/// </summary>
	internal static object OddLastCouponPrice(double cost, DateTime purchased, DateTime firstPeriod, double salvage, double period, double rate, int basis)
	{
		if (cost < 0.0 || salvage < 0.0 || salvage >= cost || period < 0.0)
		{
			return ErrorValue.Number;
		}
		if (purchased >= firstPeriod || rate < 0.0 || basis == 2)
		{
			return ErrorValue.Number;
		}
		double periods = Math.Ceiling(1.0 / rate);
		double yearDays = YearLengthForBasis(purchased, basis);
		DateTime start = AdjustFebruaryEnd(purchased, basis);
		DateTime end = AdjustFebruaryEnd(firstPeriod, basis);
		double firstDays = DayCount(start, end, 1, basis);
		double firstDepreciation = firstDays / yearDays * rate * cost;
		double depreciation = firstDepreciation != 0.0 ? firstDepreciation : cost * rate;
		double lastPeriod = firstDepreciation != 0.0 ? periods + 1.0 : periods;
		double maximum = cost - salvage;
		double firstAmount = depreciation > maximum ? maximum : depreciation;
		if (cost == salvage || period > lastPeriod)
		{
			return 0.0;
		}
		if (period == 0.0)
		{
			return firstAmount;
		}
		double yearly = rate * cost;
		double remaining = cost - salvage - firstAmount;
		return LinearDepreciation(1.0, yearly, remaining, period);
	}

	/// <summary>
	/// Each step takes the yearly amount capped at what remains, and the result is the amount taken
	/// at the target step. Recursion depth grows with the target period.
	/// </summary>
	private static double LinearDepreciation(double period, double amount, double remaining, double targetPeriod)
	{
		if (period > targetPeriod)
		{
			return amount;
		}
		amount = amount > remaining ? remaining : amount;
		double left = remaining - amount;
		remaining = left < 0.0 ? 0.0 : left;
		return LinearDepreciation(period + 1.0, amount, remaining, targetPeriod);
	}

	/// <summary>
	/// Returns the present-value-weighted mean time of the remaining cash flows in years, from
	/// DurationCore. The checks here make the casts inside it succeed.
	/// </summary>
	internal static object ComputeTreasuryPrice(DateTime settlement, DateTime maturity, double coupon, double yield, int frequency, int basis)
	{
		if (frequency != 1 && frequency != 2 && frequency != 4)
		{
			return ErrorValue.Number;
		}
		if (coupon < 0.0 || yield < 0.0)
		{
			return ErrorValue.Number;
		}
		if (settlement >= maturity)
		{
			return ErrorValue.Number;
		}
		if (basis < 0 || basis > 4)
		{
			return ErrorValue.Number;
		}
		return DurationCore(settlement, maturity, coupon, yield, frequency, basis, false);
	}

	/// <summary>
	/// Same computation as ComputeTreasuryPrice, with the result further divided by 1 + yield /
	/// frequency.
	/// </summary>
	internal static object ComputeTreasuryYield(DateTime settlement, DateTime maturity, double coupon, double yield, int frequency, int basis)
	{
		if (frequency != 1 && frequency != 2 && frequency != 4)
		{
			return ErrorValue.Number;
		}
		if (coupon < 0.0 || yield < 0.0)
		{
			return ErrorValue.Number;
		}
		if (settlement >= maturity)
		{
			return ErrorValue.Number;
		}
		if (basis < 0 || basis > 4)
		{
			return ErrorValue.Number;
		}
		return DurationCore(settlement, maturity, coupon, yield, frequency, basis, true);
	}

	/// <summary>
	/// Days from the coupon date at or before settlement up to settlement. Basis 0 counts US 30/360
	/// with method 0, bases 1 to 3 count actual days, and basis 4 counts European 30/360.
	/// </summary>
	internal static object DaysSinceCouponStart(DateTime settlement, DateTime maturity, int frequency, int basis)
	{
		if (frequency != 1 && frequency != 2 && frequency != 4)
		{
			return ErrorValue.Number;
		}
		if (settlement >= maturity)
		{
			return ErrorValue.Number;
		}
		if (basis < 0 || basis > 4)
		{
			return ErrorValue.Number;
		}
		double days = 0.0;
		switch (basis)
		{
		case 0:
			days = Days360Us(PreviousCouponDate(settlement, maturity, frequency, basis), settlement, 0);
			break;
		case 1:
		case 2:
		case 3:
			days = DaysBetween(PreviousCouponDate(settlement, maturity, frequency, basis), settlement);
			break;
		case 4:
			days = Days360European(PreviousCouponDate(settlement, maturity, frequency, basis), settlement);
			break;
		}
		return days;
	}

	/// <summary>
	/// Nominal period lengths: 360/frequency for bases 0, 2 and 4, and 365/frequency for basis 3
	/// (91.25 for quarterly). Basis 1 uses the actual days of the coupon period around settlement.
	/// </summary>
	internal static object CouponPeriodLength(DateTime settlement, DateTime maturity, int frequency, int basis)
	{
		if (frequency != 1 && frequency != 2 && frequency != 4)
		{
			return ErrorValue.Number;
		}
		if (settlement >= maturity)
		{
			return ErrorValue.Number;
		}
		if (basis < 0 || basis > 4)
		{
			return ErrorValue.Number;
		}
		double days = 0.0;
		switch (basis)
		{
		case 0:
			days = 360.0 / frequency;
			break;
		case 1:
			days = ActualCouponDays(settlement, maturity, frequency);
			break;
		case 2:
			days = 360.0 / frequency;
			break;
		case 3:
			days = 365.0 / frequency;
			break;
		case 4:
			days = 360.0 / frequency;
			break;
		}
		return days;
	}

	/// <summary>
	/// Basis 0 takes the period length with method 1 minus the days accrued with method 0. Example:
	/// previous 2021-02-28, next 2021-08-31, settlement 2021-05-31 gives 180 - 91 = 89.
	/// </summary>
	internal static object DaysUntilNextCoupon(DateTime settlement, DateTime maturity, int frequency, int basis)
	{
		if (frequency != 1 && frequency != 2 && frequency != 4)
		{
			return ErrorValue.Number;
		}
		if (settlement >= maturity)
		{
			return ErrorValue.Number;
		}
		if (basis < 0 || basis > 4)
		{
			return ErrorValue.Number;
		}
		double days = 0.0;
		switch (basis)
		{
		case 0:
			DateTime previous = PreviousCouponDate(settlement, maturity, frequency, basis);
			DateTime next = NextCouponDate(settlement, maturity, frequency, basis);
			double periodDays = Days360Us(previous, next, 1);
			double accruedDays = Days360Us(previous, settlement, 0);
			days = periodDays - accruedDays;
			break;
		case 1:
		case 2:
		case 3:
			days = DaysBetween(settlement, NextCouponDate(settlement, maturity, frequency, basis));
			break;
		case 4:
			days = Days360European(settlement, NextCouponDate(settlement, maturity, frequency, basis));
			break;
		}
		return days;
	}

	/// <summary>
	/// Negative spans count as zero days.
	/// </summary>
	private static double DayCountOrZero(DateTime start, DateTime end, int basis)
	{
		double days = DayCount(start, end, 1, basis);
		if (days > 0.0)
		{
			return days;
		}
		return 0.0;
	}

	private static double Days360OrZero(DateTime start, DateTime end)
	{
		double days = Days360Us(start, end, 1);
		if (days > 0.0)
		{
			return days;
		}
		return 0.0;
	}

	/// <summary>
	/// Basis 0 counts US 30/360 with method 1, and other bases go through DayCount with method 1.
	/// Either way, negative counts come back as zero.
	/// </summary>
	private static double PeriodDays(DateTime start, DateTime end, int basis)
	{
		if (basis != 0)
		{
			return DayCountOrZero(start, end, basis);
		}
		return Days360OrZero(start, end);
	}

	/// <summary>
	/// Counts whole intervals that fit between end and start by stepping forward from end, chaining
	/// each shift. Example with months 6: from 2021-02-10 toward a start of 2021-12-01, the steps
	/// reach 2021-08-10 and then 2022-02-10, giving 2 - 1 = 1.
	/// </summary>
	private static double CountCouponPeriods(DateTime start, DateTime end, int months, int basis, bool endOfMonthRule)
	{
		bool startIsMonthEnd = start.Day == DaysInMonth(start.Year, start.Month);
		bool endOfMonth;
		// The end date's month-end status only decides the flag when the start is on day 29 or 30
		// of a longer month other than February.
		if (startIsMonthEnd || start.Month == 2 || start.Day <= 28 || start.Day >= DaysInMonth(start.Year, start.Month))
		{
			endOfMonth = startIsMonthEnd;
		}
		else
		{
			endOfMonth = end.Day == DaysInMonth(end.Year, end.Month);
		}
		bool outOfOrder;
		if (months <= 0)
		{
			outOfOrder = end < start;
		}
		else
		{
			outOfOrder = start < end;
		}
		double count = 0.0;
		// A start before end, when months are positive, gives zero periods.
		if (outOfOrder)
		{
			return count;
		}
		DateTime date = end;
		while (date < start)
		{
			date = ShiftMonths(date, months, basis, endOfMonth);
			count++;
		}
		return count - 1.0;
	}

	/// <summary>
	/// Forwards all inputs to RateSolver with 0.05 as the starting value. Any ErrorValue it returns
	/// is reported as NoConvergence.
	/// </summary>
	internal static object SolveYieldRate(DateTime settlement, DateTime maturity, DateTime issue, DateTime firstCoupon, double rate, double price, int redemption, int frequency, int basis)
	{
		RateSolver solver = new RateSolver(settlement, maturity, issue, firstCoupon, rate, redemption, frequency, basis, price, 0.05);
		object result = solver.xow(0.05);
		if (result is ErrorValue)
		{
			return ErrorValue.NoConvergence;
		}
		return result;
	}

	/// <summary>
	/// Prices a security with an odd first coupon by discounting, per period, the redemption, the
	/// first coupon, the regular coupons and the interest accrued before settlement. The dates must
	/// run issue, settlement, first coupon, maturity, strictly increasing, and this also makes the
	/// casts below succeed.
	/// </summary>
	internal static object SolvePriceYield(DateTime settlement, DateTime maturity, DateTime issue, DateTime firstCoupon, double rate, double yield, int redemption, int frequency, int basis)
	{
		if (frequency != 1 && frequency != 2 && frequency != 4)
		{
			return ErrorValue.Number;
		}
		if (rate < 0.0 || yield < 0.0 || redemption < 0)
		{
			return ErrorValue.Number;
		}
		if (maturity <= firstCoupon || firstCoupon <= settlement || settlement <= issue)
		{
			return ErrorValue.Number;
		}
		if (basis < 0 || basis > 4)
		{
			return ErrorValue.Number;
		}
		int months = 12 / frequency;
		int backMonths = -months;
		double periodDays = (double)CouponPeriodLength(settlement, maturity, frequency, basis);
		double couponCount = (double)CouponCountBetween(settlement, maturity, frequency, basis);
		double periodsPerYear = frequency;
		double firstDays = DayCountOrZero(issue, firstCoupon, basis);
		// Short first period: one partial coupon, prorated by firstDays / periodDays. Cash flows
		// are discounted from a fraction of a period that equals the days from settlement to the
		// first coupon over the period length.
		if (firstDays < periodDays)
		{
			double settlementToFirst = DayCountOrZero(settlement, firstCoupon, basis);
			double accruedDays = DayCountOrZero(issue, settlement, basis);
			double discount = yield / periodsPerYear + 1.0;
			double fraction = settlementToFirst / periodDays;
			double lastTime = Math.Pow(discount, couponCount - 1.0 + fraction);
			double redemptionValue = redemption / lastTime;
			double firstCouponValue = 100.0 * rate / periodsPerYear * firstDays / periodDays / Math.Pow(discount, fraction);
			double couponsValue = 0.0;
			// Regular coupons start at index 2 because the odd first coupon is valued separately.
			// A fractional coupon count stops the loop at its integer part.
			for (int index = 2; index <= couponCount; index++)
			{
				double couponValue = 100.0 * rate / periodsPerYear / Math.Pow(discount, index - 1 + fraction);
				couponsValue += couponValue;
			}
			double couponRate = rate / periodsPerYear;
			double accruedInterest = accruedDays / periodDays * couponRate * 100.0;
			return redemptionValue + firstCouponValue + couponsValue - accruedInterest;
		}
		// Long first period: quasi-coupon periods are walked back from the first coupon. Example
		// with basis 0 and frequency 2: issue 2020-11-01 and first coupon 2021-07-01 give two
		// periods. The later one counts in full, and the earlier one counts 60/180 from issue, so
		// the accrued fraction is 1.33.
		double quasiCoupons = (double)CouponCountBetween(issue, firstCoupon, frequency, basis);
		DateTime quasiEnd = firstCoupon;
		double accruedFraction = 0.0;
		double settledFraction = 0.0;
		double remaining = quasiCoupons;
		while (remaining >= 1.0)
		{
			DateTime quasiStart = ShiftMonths(quasiEnd, backMonths, basis, false);
			double quasiLength;
			if (basis != 1)
			{
				quasiLength = periodDays;
			}
			else
			{
				quasiLength = DayCountOrZero(quasiStart, quasiEnd, basis);
			}
			double quasiAccrued;
			if (remaining > 1.0)
			{
				quasiAccrued = quasiLength;
			}
			else
			{
				quasiAccrued = DayCountOrZero(issue, quasiEnd, basis);
			}
			// The settled part of each quasi period is its overlap with the span from issue to
			// settlement.
			DateTime from = issue > quasiStart ? issue : quasiStart;
			DateTime to = settlement < quasiEnd ? settlement : quasiEnd;
			double settledDays = DayCountOrZero(from, to, basis);
			quasiEnd = quasiStart;
			accruedFraction += quasiAccrued / quasiLength;
			settledFraction += settledDays / quasiLength;
			remaining--;
		}
		double daysToNext;
		// Bases 2 and 3 count actual days to the next quasi date. The others subtract the days
		// since the previous one from the nominal period length.
		if (basis == 2 || basis == 3)
		{
			DateTime next = (DateTime)CouponDateAfterSettlement(settlement, firstCoupon, frequency, basis);
			daysToNext = DayCountOrZero(settlement, next, basis);
		}
		else
		{
			DateTime previous = (DateTime)CouponDaysBeforeSettlement(settlement, firstCoupon, frequency, basis);
			double sincePrevious = DayCount(previous, settlement, 1, basis);
			daysToNext = periodDays - sincePrevious;
		}
		double periodsBefore = CountCouponPeriods(firstCoupon, settlement, months, basis, true);
		double regularCoupons = (double)CouponCountBetween(firstCoupon, maturity, frequency, basis);
		double growth = yield / periodsPerYear + 1.0;
		double nextFraction = daysToNext / periodDays;
		double finalFactor = Math.Pow(growth, nextFraction + periodsBefore + regularCoupons);
		double finalValue = redemption / finalFactor;
		double oddCouponValue = 100.0 * rate / periodsPerYear * accruedFraction / Math.Pow(growth, periodsBefore + nextFraction);
		double regularValue = 0.0;
		for (int index = 1; index <= regularCoupons; index++)
		{
			double couponValue = 100.0 * rate / periodsPerYear / Math.Pow(growth, index + periodsBefore + nextFraction);
			regularValue += couponValue;
		}
		double settledInterest = 100.0 * rate / periodsPerYear * settledFraction;
		return finalValue + oddCouponValue + regularValue - settledInterest;
	}

	/// <summary>
	/// Turns a yield into a price for an odd last coupon period. The dates must run last interest,
	/// settlement, maturity.
	/// </summary>
	internal static object ComputeOddCouponYield(DateTime settlement, DateTime maturity, DateTime lastInterest, double rate, double yield, int redemption, int frequency, int basis)
	{
		if (frequency != 1 && frequency != 2 && frequency != 4)
		{
			return ErrorValue.Number;
		}
		if (rate < 0.0 || yield < 0.0 || redemption < 0)
		{
			return ErrorValue.Number;
		}
		if (maturity <= settlement || settlement <= lastInterest)
		{
			return ErrorValue.Number;
		}
		if (basis < 0 || basis > 4)
		{
			return ErrorValue.Number;
		}
		return ComputeOddLastCoupon(settlement, maturity, lastInterest, rate, yield, redemption, frequency, basis, true);
	}

	/// <summary>
	/// Turns a price into a yield for the same odd last period, using the same date order and
	/// calculation as ComputeOddCouponYield.
	/// </summary>
	internal static object ComputeOddCouponValue(DateTime settlement, DateTime maturity, DateTime lastInterest, double rate, double price, int redemption, int frequency, int basis)
	{
		if (frequency != 1 && frequency != 2 && frequency != 4)
		{
			return ErrorValue.Number;
		}
		if (price < 0.0 || rate < 0.0 || redemption < 0)
		{
			return ErrorValue.Number;
		}
		if (maturity <= settlement || settlement <= lastInterest)
		{
			return ErrorValue.Number;
		}
		if (basis < 0 || basis > 4)
		{
			return ErrorValue.Number;
		}
		return ComputeOddLastCoupon(settlement, maturity, lastInterest, rate, price, redemption, frequency, basis, false);
	}

	/// <summary>
	/// Walks quasi periods forward from the last interest date. It sums the days accrued, settled
	/// and remaining, each in units of a normal period. The final period is cut at maturity.
	/// </summary>
	private static object ComputeOddLastCoupon(DateTime settlement, DateTime maturity, DateTime lastInterest, double rate, double value, int redemption, int frequency, int basis, bool forPrice)
	{
		double periodsPerYear = frequency;
		int months = 12 / frequency;
		DateTime start = lastInterest;
		double quasiCount = (double)CouponCountBetween(start, maturity, frequency, basis);
		double accruedFraction = 0.0;
		double settledFraction = 0.0;
		double remainingFraction = 0.0;
		for (double index = 1.0; index <= quasiCount; index++)
		{
			DateTime end = ShiftMonths(start, months, basis, false);
			double normalDays = PeriodDays(start, end, basis);
			double periodDays;
			if (index < quasiCount)
			{
				periodDays = normalDays;
			}
			else
			{
				periodDays = PeriodDays(start, maturity, basis);
			}
			double settledDays;
			if (end < settlement)
			{
				settledDays = periodDays;
			}
			else if (start < settlement)
			{
				settledDays = PeriodDays(start, settlement, basis);
			}
			else
			{
				settledDays = 0.0;
			}
			DateTime from = settlement > start ? settlement : start;
			DateTime to = maturity < end ? maturity : end;
			double remainingDays = PeriodDays(from, to, basis);
			start = end;
			accruedFraction += periodDays / normalDays;
			settledFraction += settledDays / normalDays;
			remainingFraction += remainingDays / normalDays;
		}
		// Example with basis 0 and frequency 2: last interest 2021-01-01, settlement 2021-03-01,
		// maturity 2021-05-01. The fractions are 120/180, 60/180 and 60/180. A 0.06 rate, 0.05
		// yield and redemption 100 give 102 / 1.00833 - 1 = 100.16.
		double coupon = 100.0 * rate / periodsPerYear;
		double redemptionValue = accruedFraction * coupon + redemption;
		if (forPrice)
		{
			double divisor = remainingFraction * value / periodsPerYear + 1.0;
			double accrued = settledFraction * coupon;
			return redemptionValue / divisor - accrued;
		}
		double paid = settledFraction * coupon + value;
		double factor = periodsPerYear / remainingFraction;
		return (redemptionValue - paid) / paid * factor;
	}

	/// <summary>
	/// Subtracts the discount over the day fraction from redemption. Example with basis 0:
	/// redemption 100, discount 0.05 and 180 days give 100 - 100 * 0.05 * 0.5 = 97.5.
	/// </summary>
	internal static object ComputeSecurityYield(DateTime settlement, DateTime maturity, double discount, double redemption, int basis)
	{
		if (discount <= 0.0 || redemption <= 0.0)
		{
			return ErrorValue.Number;
		}
		if (basis < 0 || basis > 4)
		{
			return ErrorValue.Number;
		}
		if (settlement >= maturity)
		{
			return ErrorValue.Number;
		}
		double yearDays = YearBasisDays(settlement, maturity, basis);
		double days = DayCount(settlement, maturity, 1, basis);
		double price = redemption - discount * redemption * days / yearDays;
		return price;
	}

	/// <summary>
	/// Turns a discount rate into an annual yield for spans of up to a year. Spans of up to 182
	/// days use 365 * d / (360 - d * days): 0.05 over 90 days gives 18.25 / 355.5 = 0.0513. Longer
	/// spans solve a quadratic over the actual year fraction.
	/// </summary>
	internal static object ComputeBillPrice(DateTime settlement, DateTime maturity, double discount)
	{
		if (discount <= 0.0)
		{
			return ErrorValue.Number;
		}
		if (settlement > maturity)
		{
			return ErrorValue.Number;
		}
		if (settlement.AddYears(1) < maturity)
		{
			return ErrorValue.Number;
		}
		double result;
		double days = DaysBetween(settlement, maturity);
		if (days > 182.0)
		{
			double price = (100.0 - discount * 100.0 * days / 360.0) / 100.0;
			double yearDays = days != 366.0 ? 365.0 : 366.0;
			double term = Math.Pow(days / yearDays, 2.0) - (2.0 * days / yearDays - 1.0) * (1.0 - 1.0 / price);
			double root = Math.Sqrt(term);
			double denominator = 2.0 * days / yearDays - 1.0;
			result = 2.0 * (root - days / yearDays) / denominator;
		}
		else
		{
			result = 365.0 * discount / (360.0 - discount * days);
		}
		return result;
	}

	/// <summary>
	/// Price per 100 from the discount rate on a 360-day year. Example: 0.05 over 90 days gives 100
	/// * (1 - 0.0125) = 98.75.
	/// </summary>
	internal static object ComputeBillYield(DateTime settlement, DateTime maturity, double discount)
	{
		if (discount <= 0.0)
		{
			return ErrorValue.Number;
		}
		if (settlement > maturity)
		{
			return ErrorValue.Number;
		}
		if (settlement.AddYears(1) < maturity)
		{
			return ErrorValue.Number;
		}
		double days = DaysBetween(settlement, maturity);
		double price = 100.0 * (1.0 - discount * days / 360.0);
		return price;
	}

	/// <summary>
	/// Annualised gain on a price per 100 over a 360-day year. Example: 98.75 over 90 days gives
	/// 1.25 / 98.75 * 4 = 0.0506.
	/// </summary>
	internal static object ComputeYieldFromRate(DateTime settlement, DateTime maturity, double price)
	{
		if (price <= 0.0)
		{
			return ErrorValue.Number;
		}
		if (settlement >= maturity)
		{
			return ErrorValue.Number;
		}
		if (settlement.AddYears(1) < maturity)
		{
			return ErrorValue.Number;
		}
		double days = DaysBetween(settlement, maturity);
		double yield = (100.0 - price) / price * 360.0 / days;
		return yield;
	}

	/// <summary>
	/// Simple annualised gain from price to redemption: (redemption - price) / price, scaled by
	/// year length over days.
	/// </summary>
	internal static object ComputeDiscountSecurity(DateTime settlement, DateTime maturity, double price, double redemption, int basis)
	{
		if (price <= 0.0 || redemption <= 0.0)
		{
			return ErrorValue.Number;
		}
		if (basis < 0 || basis > 4)
		{
			return ErrorValue.Number;
		}
		if (settlement >= maturity)
		{
			return ErrorValue.Number;
		}
		double yearDays = YearBasisDays(settlement, maturity, basis);
		double days = DayCount(settlement, maturity, 1, basis);
		double yield = (redemption - price) / price * yearDays / days;
		return yield;
	}

	/// <summary>
	/// With at most one coupon left, the yield comes from a closed form. Example: price 99,
	/// redemption 100, rate 0.06, frequency 2, 60 of 180 days accrued. This gives (1.03 - 1.00) /
	/// 1.00 * 2 * 180 / 120 = 0.09. With more coupons, YieldFunction solves from 0.05.
	/// </summary>
	internal static object ComputeBondValue(DateTime settlement, DateTime maturity, double rate, double price, double redemption, int frequency, int basis)
	{
		if (frequency != 1 && frequency != 2 && frequency != 4)
		{
			return ErrorValue.Number;
		}
		if (rate < 0.0 || price <= 0.0 || redemption <= 0.0)
		{
			return ErrorValue.Number;
		}
		if (settlement >= maturity)
		{
			return ErrorValue.Number;
		}
		if (basis < 0 || basis > 4)
		{
			return ErrorValue.Number;
		}
		double couponCount = (double)CouponCountBetween(settlement, maturity, frequency, basis);
		DateTime previous = (DateTime)CouponDaysBeforeSettlement(settlement, maturity, frequency, basis);
		double accruedDays = DayCount(previous, settlement, 1, basis);
		double periodDays = (double)CouponPeriodLength(settlement, maturity, frequency, basis);
		double remainingDays = periodDays - accruedDays;
		double result = 0.0;
		if (couponCount <= 1.0)
		{
			double dirtyPrice = price;
			double numerator = redemption / 100.0 + rate / frequency - (dirtyPrice / 100.0 + accruedDays / periodDays * rate / frequency);
			double denominator = dirtyPrice / 100.0 + accruedDays / periodDays * rate / frequency;
			result = numerator / denominator * frequency * periodDays / remainingDays;
			return result;
		}
		// Redemption is truncated to an int for the solver.
		YieldFunction function = new YieldFunction(settlement, maturity, rate, (int)redemption, frequency, basis, price, 0.05);
		object solved = function.SolveYield(0.05);
		if (solved is ErrorValue)
		{
			return ErrorValue.NoConvergence;
		}
		return solved;
	}

	/// <summary>
	/// Times are measured in periods from settlement, starting at the fraction of the current
	/// period left. Each flow's discounted value weights its time, and the weighted mean is divided
	/// by frequency to give years. With one coupon half a period away, the mean is 0.5 periods, so
	/// frequency 2 gives 0.25.
	/// </summary>
	private static double DurationCore(DateTime settlement, DateTime maturity, double coupon, double yield, int frequency, int basis, bool modified)
	{
		double accruedDays = (double)DaysSinceCouponStart(settlement, maturity, frequency, basis);
		double periodDays = (double)CouponPeriodLength(settlement, maturity, frequency, basis);
		double couponCount = (double)CouponCountBetween(settlement, maturity, frequency, basis);
		double remainingDays = periodDays - accruedDays;
		double fraction = remainingDays / periodDays;
		double lastTime = fraction + couponCount - 1.0;
		double discount = yield / frequency + 1.0;
		double lastFactor = Math.Pow(discount, lastTime);
		double weightedRedemption = lastTime * 100.0 / lastFactor;
		double redemptionValue = 100.0 / lastFactor;
		double weightedCoupons = 0.0;
		double couponsValue = 0.0;
		for (int index = 1; index <= couponCount; index++)
		{
			double time = index - 1 + fraction;
			double factor = Math.Pow(discount, time);
			double couponValue = 100.0 * coupon / frequency / factor;
			weightedCoupons += couponValue * time;
			couponsValue += couponValue;
		}
		double numerator = weightedRedemption + weightedCoupons;
		double denominator = redemptionValue + couponsValue;
		if (!modified)
		{
			return numerator / denominator / frequency;
		}
		return numerator / denominator / frequency / discount;
	}

	/// <summary>
	/// Checks the inputs, then returns the coupon date at or before settlement as a boxed DateTime.
	/// </summary>
	internal static object CouponDaysBeforeSettlement(DateTime settlement, DateTime maturity, int frequency, int basis)
	{
		if (frequency != 1 && frequency != 2 && frequency != 4)
		{
			return ErrorValue.Number;
		}
		if (settlement >= maturity)
		{
			return ErrorValue.Number;
		}
		if (basis < 0 || basis > 4)
		{
			return ErrorValue.Number;
		}
		return PreviousCouponDate(settlement, maturity, frequency, basis);
	}

	/// <summary>
	/// Checks the inputs, then returns the coupon date after settlement, or settlement itself when
	/// no later one is found.
	/// </summary>
	internal static object CouponDateAfterSettlement(DateTime settlement, DateTime maturity, int frequency, int basis)
	{
		if (frequency != 1 && frequency != 2 && frequency != 4)
		{
			return ErrorValue.Number;
		}
		if (settlement >= maturity)
		{
			return ErrorValue.Number;
		}
		if (basis < 0 || basis > 4)
		{
			return ErrorValue.Number;
		}
		return NextCouponDate(settlement, maturity, frequency, basis);
	}

	/// <summary>
	/// Months from the previous coupon date to maturity, times frequency / 12. Example: settlement
	/// 2021-05-10 and maturity 2023-03-15 at frequency 2 have a previous date of 2021-03-15, which
	/// gives 24 months and 4 coupons.
	/// </summary>
	internal static object CouponCountBetween(DateTime settlement, DateTime maturity, int frequency, int basis)
	{
		if (frequency != 1 && frequency != 2 && frequency != 4)
		{
			return ErrorValue.Number;
		}
		if (settlement >= maturity)
		{
			return ErrorValue.Number;
		}
		if (basis < 0 || basis > 4)
		{
			return ErrorValue.Number;
		}
		DateTime previous = PreviousCouponDate(settlement, maturity, frequency, basis);
		double months = (maturity.Year - previous.Year) * 12 + (maturity.Month - previous.Month);
		return months * frequency / 12.0;
	}

	/// <summary>
	/// Future value of a present amount plus level payments, negated. Type 1 grows each payment by
	/// one more period. Example: rate 0.1, 2 periods, payment -100 and no present value give 100 *
	/// 0.21 / 0.1 = 210.
	/// </summary>
	internal static double ComputeAnnuityFactor(double rate, double periods, double payment, double presentValue, double type)
	{
		double result = 0.0;
		if (rate != 0.0)
		{
			double growth = WorksheetMath.Power(1.0 + rate, periods);
			result = -presentValue * growth;
			result -= payment * (1.0 + type * rate) * (growth - 1.0) / rate;
		}
		else
		{
			result = -presentValue - payment * periods;
		}
		return result;
	}

	/// <summary>
	/// Present value of a future amount and level payments, negated. Example: rate 0.1, 2 periods,
	/// payment -100 give 210 / 1.21 = 173.55. When the growth factor overflows to infinity, only
	/// the perpetuity term -payment * (1 + rate * type) / rate is left.
	/// </summary>
	internal static double ComputeAnnuityPayment(double rate, double periods, double payment, double futureValue, double type)
	{
		double result = 0.0;
		if (rate != 0.0)
		{
			result = -futureValue;
			double growth = Math.Pow(1.0 + rate, periods);
			if (!double.IsInfinity(growth))
			{
				result -= payment * (1.0 + type * rate) * ((growth - 1.0) / rate);
				result /= growth;
			}
			else
			{
				result = -payment * (1.0 + rate * type) / rate;
			}
		}
		else
		{
			result = -futureValue - payment * periods;
		}
		return result;
	}

	/// <summary>
	/// Rolls the balance forward one period at a time and returns the last payment-plus-interest
	/// change, which is the principal part of that period's payment. Example: rate 0.1, 2 periods,
	/// present value 1000 give a payment of -576.19. Period 1 returns -476.19, and period 2 returns
	/// -523.81.
	/// </summary>
	internal static double ComputeAnnuityBalance(double rate, double period, double periods, double presentValue, double futureValue, double type)
	{
		double payment = ComputeSinkingFundRate(rate, periods, presentValue, futureValue, type);
		double result = payment;
		double interest = 0.0;
		// With payments at the start, the first payment is applied at time zero and one fewer
		// period is rolled.
		if (type == 1.0)
		{
			period--;
			presentValue += payment;
		}
		for (int index = 0; index < period; index++)
		{
			interest = presentValue * rate;
			result = payment + interest;
			presentValue += result;
		}
		return result;
	}

	/// <summary>
	/// Same roll as ComputeAnnuityBalance, but returns the negated interest of the last period
	/// rolled. With the numbers there, period 1 gives -100, and a period that rolls nothing gives
	/// zero.
	/// </summary>
	internal static double ComputeAnnuityRemainder(double rate, double period, double periods, double presentValue, double futureValue, double type)
	{
		double payment = ComputeSinkingFundRate(rate, periods, presentValue, futureValue, type);
		double total = 0.0;
		double interest = 0.0;
		if (type == 1.0)
		{
			period--;
			presentValue += payment;
		}
		for (int index = 0; index < period; index++)
		{
			interest = presentValue * rate;
			total = payment + interest;
			presentValue += total;
		}
		return -interest;
	}

	/// <summary>
	/// Level payment that moves the present value to the future value. Example: rate 0.1, 2
	/// periods, present value 1000 give -1210 / 2.1 = -576.19. At a zero rate the sum is split
	/// evenly over the periods, and on overflow the interest-only limit is used.
	/// </summary>
	internal static double ComputeSinkingFundRate(double rate, double periods, double presentValue, double futureValue, double type)
	{
		double result = 0.0;
		if (rate != 0.0)
		{
			double growth = Math.Pow(1.0 + rate, periods);
			if (!double.IsInfinity(growth))
			{
				result = -futureValue;
				result = (result - presentValue * growth) / ((1.0 + type * rate) * ((growth - 1.0) / rate));
			}
			else
			{
				result = -presentValue * rate / (1.0 + rate * type);
			}
		}
		else
		{
			result = -(futureValue + presentValue) / periods;
		}
		return result;
	}

	/// <summary>
	/// When present value plus future value plus all payments sum to zero, a rate of zero already
	/// satisfies the zero-rate annuity form used in ComputeAnnuityFactor, so 0 is returned without
	/// solving.
	/// </summary>
	internal static object ComputeDiscountedCashFlow(double periods, double payment, double presentValue, double futureValue, double type, double guess)
	{
		if (presentValue + futureValue + payment * periods == 0.0)
		{
			return 0.0;
		}
		ValueSolver solver = new ValueSolver();
		object result = solver.__n5feceb66ffc86f38d952786c(periods, payment, presentValue, futureValue, type, guess);
		return result;
	}

	/// <summary>
	/// Number of periods from the annuity equation. Example: rate 0.1, payment -576.19, present
	/// value 1000, future value 0. The ratio is -5761.9 / -4761.9 = 1.21, and its log base 1.1
	/// gives 2.
	/// </summary>
	internal static double SolveLogRate(double rate, double payment, double presentValue, double futureValue, double type)
	{
		if (rate == 0.0)
		{
			// At a zero rate, the periods are just the total to be repaid divided by the payment.
			return -(presentValue + futureValue) / payment;
		}
		double ratio = 0.0;
		// This solves the annuity equation for the number of periods. The ratio must be positive,
		// or Log gives NaN.
		ratio = (payment * (1.0 + rate * type) / rate - futureValue) / (presentValue + payment * (1.0 + rate * type) / rate);
		return Math.Log(ratio, 1.0 + rate);
	}

	/// <summary>
	/// Fixed-declining-balance depreciation with the rate rounded to three decimals. The first
	/// period is prorated by month / 12, and a period after the life covers the remaining months.
	/// Example: cost 10000, salvage 1000, life 5, month 12 gives a rate of 0.369. Period 1 gives
	/// 3690, and period 2 gives 6310 * 0.369 = 2328.39.
	/// </summary>
	internal static object SolveRateForPrice(double cost, double salvage, double life, double period, double month)
	{
		if (period > life + 1.0)
		{
			return ErrorValue.Number;
		}
		if (period > life && month == 12.0)
		{
			return ErrorValue.Number;
		}
		if (cost == 0.0)
		{
			return 0.0;
		}
		double rate = 1.0 - Math.Pow(salvage / cost, 1.0 / life);
		rate = Math.Floor(rate * 1000.0 + 0.5) / 1000.0;
		double total = cost * rate * month / 12.0;
		// A period of 1 or less scales the first-period amount, so period 0 gives zero.
		if (period <= 1.0)
		{
			return total * period;
		}
		for (int index = 2; index < period; index++)
		{
			total += (cost - total) * rate;
		}
		if (period > life)
		{
			return (cost - total) * rate * (12.0 - month) / 12.0;
		}
		return (cost - total) * rate;
	}

	/// <summary>
	/// Declining balance at factor / life, with each period capped so the balance stops at salvage.
	/// The period is rounded to the nearest whole number, and the gap is taken off the last amount.
	/// Example: cost 10000, salvage 1000, life 5, factor 2 gives 4000 then 2400. Period 2.5 rounds
	/// to 3, giving 1440 * 0.5 = 720.
	/// </summary>
	internal static object SolveNominalRate(double cost, double salvage, double life, double period, double factor)
	{
		if (period >= life + 1.0)
		{
			return ErrorValue.Number;
		}
		double rate = factor / life;
		double total = 0.0;
		double depreciation = 0.0;
		int lastPeriod = (int)(period + 0.5);
		for (int index = 1; index <= lastPeriod; index++)
		{
			depreciation = Math.Min((cost - total) * rate, cost - total - salvage);
			total += depreciation;
		}
		return depreciation - depreciation * Math.Abs(period - lastPeriod);
	}

	/// <summary>
	/// Sums the depreciation of periods after startPeriod through the rounded endPeriod. It then
	/// removes the part of the last amount beyond a fractional end. Unless noSwitch is set, each
	/// period takes the larger of the declining amount and the straight-line share of what is left.
	/// The Max keeps that divisor at 1 or more past the life. Example: cost 10000, salvage 1000,
	/// life 5, factor 2, periods 0 to 2 give 4000 + 2400 = 6400.
	/// </summary>
	internal static double AccumulatedDepreciation(double cost, double salvage, double life, double startPeriod, double endPeriod, double factor, bool noSwitch)
	{
		if (endPeriod > life + 1.0)
		{
			return 0.0;
		}
		double rate = factor / life;
		double total = 0.0;
		double sum = 0.0;
		double depreciation = 0.0;
		int lastPeriod = (int)(endPeriod + 0.5);
		for (int index = 1; index <= lastPeriod; index++)
		{
			depreciation = Math.Min((cost - total) * rate, cost - total - salvage);
			if (!noSwitch)
			{
				double straightLine = (cost - total - salvage) / Math.Max(life - index + 1.0, 1.0);
				depreciation = Math.Max(depreciation, straightLine);
			}
			if (startPeriod < index)
			{
				sum += depreciation;
			}
			total += depreciation;
		}
		return sum - depreciation * (lastPeriod - endPeriod);
	}

	/// <summary>
	/// Discount rate from price and redemption over the day fraction. This reverses
	/// ComputeSecurityYield: a price of 97.5 against 100 over 180 of 360 days gives 0.05.
	/// </summary>
	internal static object SecurityDiscountRate(DateTime settlement, DateTime maturity, double price, double redemption, int basis)
	{
		if (price <= 0.0 || redemption <= 0.0)
		{
			return ErrorValue.Number;
		}
		if (basis < 0 || basis > 4)
		{
			return ErrorValue.Number;
		}
		if (settlement >= maturity)
		{
			return ErrorValue.Number;
		}
		double yearDays = YearBasisDays(settlement, maturity, basis);
		double days = DayCount(settlement, maturity, 1, basis);
		double discount = 1.0 - price / redemption;
		double rate = discount * yearDays / days;
		return rate;
	}

	/// <summary>
	/// Treats the fractional digits as a numerator over fraction. Example: 1.02 with fraction 16
	/// gives 1 + 0.02 / 16 * 10^ceil(log10 16) = 1 + 0.00125 * 100 = 1.125. The int cast truncates
	/// toward zero and % keeps the sign, so both parts of a negative value stay negative.
	/// </summary>
	internal static object PowerSeriesValue(double value, double fraction)
	{
		if (fraction < 0.0)
		{
			return ErrorValue.Number;
		}
		if (fraction == 0.0)
		{
			return ErrorValue.DivisionByZero;
		}
		double whole = (int)value;
		double part = value % 1.0;
		double result = whole + part / fraction * Math.Pow(10.0, Math.Ceiling(Math.Log10(fraction)));
		return result;
	}

	/// <summary>
	/// Reverses PowerSeriesValue: 1.125 with fraction 16 gives 1 + 0.125 * 16 / 100 = 1.02.
	/// </summary>
	internal static object ComputeRateFromValue(double value, double fraction)
	{
		if (fraction < 0.0)
		{
			return ErrorValue.Number;
		}
		if (fraction == 0.0)
		{
			return ErrorValue.DivisionByZero;
		}
		double whole = (int)value;
		double part = value % 1.0;
		double result = whole + part * fraction / Math.Pow(10.0, Math.Ceiling(Math.Log10(fraction)));
		return result;
	}

	/// <summary>
	/// Effective annual rate from a nominal rate compounded periodsPerYear times. Example: 0.12
	/// monthly gives 1.01^12 - 1 = 0.1268.
	/// </summary>
	internal static object CompoundedAmount(double nominalRate, int periodsPerYear)
	{
		if (nominalRate <= 0.0 || periodsPerYear < 1)
		{
			return ErrorValue.Number;
		}
		double effective = Math.Pow(1.0 + nominalRate / periodsPerYear, (double)periodsPerYear) - 1.0;
		return effective;
	}

	/// <summary>
	/// Reverses CompoundedAmount: 0.1268 over 12 periods gives back 0.12.
	/// </summary>
	internal static object CompoundedRate(double effectiveRate, int periodsPerYear)
	{
		if (effectiveRate <= 0.0 || periodsPerYear < 1)
		{
			return ErrorValue.Number;
		}
		double growth = Math.Pow(effectiveRate + 1.0, 1.0 / periodsPerYear);
		double nominal = (growth - 1.0) * periodsPerYear;
		return nominal;
	}

	/// <summary>
	/// Simple annualised return on the investment. Example with basis 0: 1000 growing to 1020 over
	/// 180 days gives 0.02 * 2 = 0.04.
	/// </summary>
	internal static object InterestRate(DateTime settlement, DateTime maturity, double investment, double redemption, int basis)
	{
		if (investment <= 0.0 || redemption <= 0.0)
		{
			return ErrorValue.Number;
		}
		if (basis < 0 || basis > 4)
		{
			return ErrorValue.Number;
		}
		if (settlement >= maturity)
		{
			return ErrorValue.Number;
		}
		double yearDays = YearBasisDays(settlement, maturity, basis);
		double days = DayCount(settlement, maturity, 1, basis);
		double rate = (redemption - investment) / investment * yearDays / days;
		return rate;
	}

	/// <summary>
	/// Amount at maturity for an investment bought at a discount. Example with basis 0: 1000 at
	/// 0.04 over 180 days gives 1000 / 0.98 = 1020.41.
	/// </summary>
	internal static object AmountReceived(DateTime settlement, DateTime maturity, double investment, double discount, int basis)
	{
		if (investment <= 0.0 || discount <= 0.0)
		{
			return ErrorValue.Number;
		}
		if (basis < 0 || basis > 4)
		{
			return ErrorValue.Number;
		}
		if (settlement >= maturity)
		{
			return ErrorValue.Number;
		}
		double yearDays = YearBasisDays(settlement, maturity, basis);
		double days = DayCount(settlement, maturity, 1, basis);
		double discounted = discount * days / yearDays;
		double received = investment / (1.0 - discounted);
		return received;
	}

	/// <summary>
	/// Compounds the principal through each rate in order. For example, 1000 with 0.1 then 0.05
	/// gives 1155, and an empty schedule returns the principal unchanged.
	/// </summary>
	internal static double ComputeGrowthFactor(double principal, double[] schedule)
	{
		for (int index = 0; index < schedule.Length; index++)
		{
			double rate = schedule[index];
			principal *= 1.0 + rate;
		}
		return principal;
	}

	/// <summary>
	/// Rolls the loan balance period by period and sums the interest of periods from startPeriod to
	/// endPeriod, returned negated. With payments at the start, the first payment is applied at
	/// time zero and period 1 is skipped. Example: rate 0.1, 2 periods, 1000 gives interest of 100
	/// and 52.38, so the result is -152.38.
	/// </summary>
	internal static double ComputeAmortizedSum(double rate, double periods, double presentValue, double startPeriod, double endPeriod, double type)
	{
		double total = 0.0;
		double payment = ComputeSinkingFundRate(rate, periods, presentValue, 0.0, type);
		int period = 1;
		if (type == 1.0)
		{
			presentValue += payment;
			period++;
		}
		for (; period <= (int)endPeriod; period++)
		{
			double interest = presentValue * rate;
			double change = payment + interest;
			presentValue += change;
			if (startPeriod <= period)
			{
				total += interest;
			}
		}
		return -total;
	}

	/// <summary>
	/// Interest on the balance left after equal principal repayments. Example: rate 0.1, 4 periods,
	/// 1000, period 1 gives -(1000 - 250) * 0.1 = -75.
	/// </summary>
	internal static double ComputeBalancePrincipal(double rate, double period, double periods, double presentValue)
	{
		double principalPerPeriod = presentValue / periods;
		return -(presentValue - principalPerPeriod * period) * rate;
	}

	/// <summary>
	/// Payments over the range minus the interest over the same range gives the principal repaid.
	/// With the numbers from ComputeAmortizedSum, 2 * -576.19 + 152.38 = -1000.
	/// </summary>
	internal static double ComputeInterestPortion(double rate, double periods, double presentValue, double startPeriod, double endPeriod, double type)
	{
		double interest = 0.0;
		interest = ComputeAmortizedSum(rate, periods, presentValue, startPeriod, endPeriod, type);
		return (endPeriod - startPeriod + 1.0) * ComputeSinkingFundRate(rate, periods, presentValue, 0.0, type) - interest;
	}

	/// <summary>
	/// Discounts each value by one more period, starting with one period for the first. Example:
	/// rate 0.1 and values 110, 121 give 100 + 100 = 200. An empty array gives zero.
	/// </summary>
	internal static double ComputeWeightedRate(double rate, double[] values)
	{
		double divisor = rate + 1.0;
		double result = 0.0;
		for (int index = 0; index < values.Length; index++)
		{
			result += values[index] / divisor;
			divisor *= rate + 1.0;
		}
		return result;
	}

	internal static object ComputeModifiedRate(double[] values, double financeRate, double reinvestRate)
	{
		int negativeCount = 0;
		for (int index = 0; index < values.Length; index++)
		{
			if (values[index] < 0.0)
			{
				negativeCount++;
			}
		}
		// Together, these checks require at least one negative and one non-negative value. So the
		// array has at least two entries, and the exponent's divisor below is at least 1.
		if (negativeCount == 0)
		{
			return ErrorValue.DivisionByZero;
		}
		if (negativeCount == values.Length)
		{
			return ErrorValue.DivisionByZero;
		}
		// Both arrays keep the full length, with zeros in the other sign's slots, so each value
		// keeps its time index. Zeros count as positives and add nothing.
		double[] positives = new double[values.Length];
		double[] negatives = new double[values.Length];
		int positiveIndex = 0;
		int negativeIndex = 0;
		for (int index = 0; index < values.Length; index++)
		{
			if (values[index] < 0.0)
			{
				negatives[index] = values[index];
			}
			else
			{
				positives[index] = values[index];
			}
		}
		// Positives are compounded to the end of the series, and negatives are discounted back to
		// time 0.
		double positiveValue = -ComputeWeightedRate(reinvestRate, positives) * Math.Pow(1.0 + reinvestRate, (double)positives.Length);
		// Example: values -1000, 600, 600 at both rates 0.1. The positives grow to 1260 at the end
		// and the negative is worth 1000 at time zero, so sqrt(1.26) - 1 = 0.1225.
		double negativeValue = ComputeWeightedRate(financeRate, negatives) * (1.0 + financeRate);
		return Math.Pow(positiveValue / negativeValue, 1.0 / (values.Length - 1)) - 1.0;
	}
}

/*
 * Static financial routines: day counts under basis codes 0 to 4, coupon schedules, bond and bill
 * prices and yields, depreciation schedules and level-payment cash flows. Coupon dates are found
 * by stepping whole periods back from maturity with AddCouponMonths. The day counts and period
 * lengths that the pricing formulas divide by come from DayCount, YearBasisDays and
 * CouponPeriodDays. Most internal entry points check their arguments and return a FormulaToken2
 * error token instead of throwing, and otherwise return a boxed double or DateTime; the private
 * helpers assume checked input. Several entry points call other checked entry points and cast the
 * returned object, which works because the same conditions were checked first. There are no
 * fields, and the iterative yield searches are handed to the YieldSolver, ArrearsSolver and
 * PriceSolver objects each call creates.
 */
using System;

internal partial class BondCalculator
{
	/// <summary>
	/// Shifts by 0.5 toward the value's sign before flooring or ceiling, so 2.5 gives 3, -2.5 gives
	/// -3 and 2.4 gives 2. Zero goes through the second branch and stays zero.
	/// </summary>
	private static double RoundHalfAwayFromZero(double value)
	{
		if (value > 0.0)
		{
			return Math.Floor(value + 0.5);
		}
		return Math.Ceiling(value - 0.5);
	}

	private static double DaysBetween(DateTime start, DateTime end)
	{
		// TimeSpan.Days keeps only whole days and truncates toward zero, so time-of-day parts are
		// dropped and the result is negative when end precedes start.
		return (end - start).Days;
	}

	private static double Days360Raw(DateTime start, DateTime end)
	{
		// Every month counts as 30 days and every year as 360, with no end-of-month adjustment:
		// Jan 31 to Mar 1 of one year gives 2 * 30 + (1 - 31) = 30.
		double years = end.Year - start.Year;
		double months = end.Month - start.Month;
		double days = end.Day - start.Day;
		return years * 360.0 + months * 30.0 + days;
	}

	private static double DaysActual365(DateTime start, DateTime end)
	{
		// Counts 365 for each year of difference, then corrects with the actual days from the
		// start's month and day in the end year to the end date. Example: 2020-03-10 to 2022-01-05
		// gives 2 * 365 plus -64, which is 666.
		DateTime adjustedStart = start;
		DateTime adjustedEnd = end;
		// Feb 29 is moved to Feb 28 on either side so that the anniversary built below is a valid
		// date in any end year.
		if (start.Day > 28 && start.Month == 2)
		{
			adjustedStart = new DateTime(adjustedStart.Year, adjustedStart.Month, 28);
		}
		if (end.Day > 28 && end.Month == 2)
		{
			adjustedEnd = new DateTime(adjustedEnd.Year, adjustedEnd.Month, 28);
		}
		// The anniversary can fall after adjustedEnd, and then the DaysBetween term is negative
		// and removes the overshoot.
		DateTime anniversary = new DateTime(adjustedEnd.Year, adjustedStart.Month, adjustedStart.Day);
		return (double)((adjustedEnd.Year - adjustedStart.Year) * 365) + DaysBetween(anniversary, adjustedEnd);
	}

	private static double Days360Us(DateTime start, DateTime end, byte method)
	{
		// US-style 30/360. With method 1 the end-day rules apply without needing a matching start
		// day; with method 0 they need one.
		int endDay = end.Day;
		int startDay = start.Day;
		if (IsLastDayOfFebruary(end) && (IsLastDayOfFebruary(start) || method == 1))
		{
			endDay = 30;
		}
		// This test reads the unadjusted start.Day. Example, method 0: Feb 28 2023 (last day of
		// February) to Mar 31 2023 keeps endDay 31 because 28 is below 30, while startDay becomes
		// 30 below, so the result is 30 + 1 = 31. Method 1 gives endDay 30 and a result of 30.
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
		return (double)(end.Year - start.Year) * 360.0 + (double)(end.Month - start.Month) * 30.0 + (double)(endDay - startDay);
	}

	private static double Days360European(DateTime start, DateTime end)
	{
		// Day 31 on either end becomes 30 before the plain 30/360 count, and February ends stay as
		// they are. Jan 31 to Mar 31 gives 60, and Jan 31 to Feb 28 gives 28.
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
		// Rebuilding the dates cannot fail, because day 30 exists in every month that has a day
		// 31.
		return Days360Raw(new DateTime(start.Year, start.Month, startDay), new DateTime(end.Year, end.Month, endDay));
	}

	private static bool IsLastDayOfFebruary(DateTime date)
	{
		// True only for Feb 28 in common years and Feb 29 in leap years. Days360Us uses it to
		// treat February's end like day 30.
		if (date.Month == 2 && IsLastDayOfMonth(date))
		{
			return true;
		}
		return false;
	}

	private static bool IsLastDayOfMonth(DateTime date)
	{
		if (DaysInMonth(date.Year, date.Month) == date.Day)
		{
			return true;
		}
		return false;
	}

	private static double DaysInYear(DateTime date, int basis)
	{
		// Only basis 1 depends on the date, giving 366 in leap years. Other bases go to
		// YearBasisDays with the same date twice, which returns its fixed 360 or 365 for them.
		if (basis == 1)
		{
			if (IsLeapYear((double)date.Year))
			{
				return 366.0;
			}
			return 365.0;
		}
		return YearBasisDays(date, date, basis);
	}

	private static bool IsLeapYear(double year)
	{
		// Gregorian rule on a double year: divisible by 4, except centuries not divisible by 400.
		// So 2024 and 2000 are leap years and 1900 is not.
		if (year % 4.0 == 0.0)
		{
			if (year % 100.0 == 0.0)
			{
				if (year % 400.0 == 0.0)
				{
					return true;
				}
				return false;
			}
			return true;
		}
		return false;
	}

	private static double YearBasisDays(DateTime start, DateTime end, int basis)
	{
		// Year length used as the denominator of year fractions. Bases 0, 2 and 4 use 360 and
		// basis 3 uses 365, and any code outside 0 to 4 also gets 360.
		switch (basis)
		{
		case 0:
			return 360.0;
		case 1:
		{
			// For spans of at most one year the year is 366 when ContainsLeapDay reports a Feb 29
			// in play, else 365.
			if (IsWithinOneYear(start, end))
			{
				if (ContainsLeapDay(start, end))
				{
					return 366.0;
				}
				return 365.0;
			}
			// Longer spans average the calendar years they touch. 2019-06-01 to 2021-03-01 covers
			// 2019 to 2021, so 1096 days over 3 years gives about 365.33.
			double years = (double)(end.Year - start.Year + 1);
			double days = DaysBetween(new DateTime(start.Year, 1, 1), new DateTime(end.Year + 1, 1, 1));
			return days / years;
		}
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

	private static double DayCount(DateTime start, DateTime end, byte method, int basis)
	{
		// result stays 0 for a basis outside 0 to 4. method matters only for bases 2 and 3: 1
		// selects actual days, and other values select US 30/360 with method 0 (basis 2) or
		// DaysActual365 (basis 3). Each DayCount call in the methods that follow passes 1.
		double result = 0.0;
		switch (basis)
		{
		case 0:
			result = Days360Us(start, end, 0);
			break;
		case 1:
			result = DaysBetween(start, end);
			break;
		case 2:
			if (method == 1)
			{
				result = DaysBetween(start, end);
			}
			else
			{
				result = Days360Us(start, end, 0);
			}
			break;
		case 3:
			if (method == 1)
			{
				result = DaysBetween(start, end);
			}
			else
			{
				result = DaysActual365(start, end);
			}
			break;
		case 4:
			result = Days360European(start, end);
			break;
		}
		return result;
	}

	private static bool IsWithinOneYear(DateTime start, DateTime end)
	{
		// True when end is at most one calendar year after start: the same year, or the next year
		// with an earlier month, or the same month with an end day not past the start day.
		// 2020-03-15 to 2021-03-15 is within; 2020-03-15 to 2021-03-16 is not.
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
		if (start.Day < end.Day)
		{
			return false;
		}
		return true;
	}

	private static bool ContainsLeapDay(DateTime start, DateTime end)
	{
		// Any range inside a single leap year counts, even one that ends before February.
		// Otherwise an end on Feb 29, or a range crossing Feb 29, counts.
		if (start.Year == end.Year && IsLeapYear((double)start.Year))
		{
			return true;
		}
		if (end.Month == 2 && end.Day == 29)
		{
			return true;
		}
		if (SpansFebruary29(start, end))
		{
			return true;
		}
		return false;
	}

	private static bool SpansFebruary29(DateTime start, DateTime end)
	{
		// Only ranges within one calendar year or across two consecutive years can return true. In
		// one leap year the range must start by February and end after it. Across two years, a
		// leap start year needs a start in January or February; otherwise a leap end year needs an
		// end after February.
		if (start.Year == end.Year)
		{
			if (!IsLeapYear((double)start.Year))
			{
				return false;
			}
			if (start.Month > 2)
			{
				return false;
			}
			if (end.Month <= 2)
			{
				return false;
			}
			return true;
		}
		if (end.Year != start.Year + 1)
		{
			return false;
		}
		if (IsLeapYear((double)start.Year))
		{
			if (start.Month > 2)
			{
				return false;
			}
			return true;
		}
		if (!IsLeapYear((double)end.Year))
		{
			return false;
		}
		if (end.Month <= 2)
		{
			return false;
		}
		return true;
	}

	private static DateTime FindCouponDateBefore(DateTime settlement, DateTime maturity, int months, int basis, double offset, bool endOfMonth)
	{
		// With the negative step the callers pass, a settlement after maturity is out of range and
		// is returned unchanged.
		bool outOfRange = (months > 0) ? (settlement < maturity) : (maturity < settlement);
		if (outOfRange)
		{
			return settlement;
		}
		// Candidates are maturity plus months * count, going back one period per pass until one is
		// on or before settlement. Example, maturity 2025-11-15, settlement 2024-03-01, step -6:
		// 2025-05-15, 2024-11-15, 2024-05-15, then 2023-11-15 is returned. A settlement that is
		// itself a coupon date is returned as that date.
		DateTime current = maturity;
		int count = 1;
		while (current > settlement)
		{
			current = AddCouponMonths(maturity, months * count, basis, endOfMonth);
			// With a zero step every candidate equals maturity, so this returns settlement instead
			// of looping without end.
			if (current >= maturity)
			{
				return settlement;
			}
			count++;
		}
		return current;
	}

	/// <summary>
	/// Like the search above, this steps from maturity itself, so the day of month does not shrink
	/// after passing a short month.
	/// </summary>
	private static DateTime FindCouponDateAfter(DateTime settlement, DateTime maturity, int months, int basis, double offset, bool endOfMonth)
	{
		bool outOfRange = (months > 0) ? (settlement < maturity) : (maturity < settlement);
		if (outOfRange)
		{
			return settlement;
		}
		DateTime current = maturity;
		// following trails current by one step. When current reaches or passes settlement,
		// following holds the earliest coupon date strictly after settlement: with maturity
		// 2025-11-15 and step -6, settlement 2024-03-01 gives 2024-05-15 and settlement 2024-05-15
		// gives 2024-11-15. Together with FindCouponDateBefore this brackets settlement as
		// previous <= settlement < next.
		DateTime following = maturity;
		int count = 1;
		while (current > settlement)
		{
			following = current;
			current = AddCouponMonths(maturity, months * count, basis, endOfMonth);
			count++;
			// A zero step makes the first candidate equal maturity, so maturity itself is
			// returned.
			if (current >= maturity)
			{
				return following;
			}
		}
		return following;
	}

	private static DateTime PreviousCouponDate(DateTime settlement, DateTime maturity, int frequency, int basis)
	{
		// endOfMonth is computed here and passed to the month adder.
		bool endOfMonth = DaysInMonth(settlement.Year, settlement.Month) == settlement.Day;
		// 12 / frequency is the period length in months, and the sign makes the search step back
		// from maturity: -12, -6 or -3. AddCouponMonths pins a result to month end only when
		// maturity itself is a month end as well. With maturity 2025-06-30, settlement 2024-01-31
		// makes the candidate six months back 2024-12-31, while settlement 2024-01-15 leaves it at
		// 2024-12-30.
		int months = -12 / frequency;
		return FindCouponDateBefore(settlement, maturity, months, basis, 0.0, endOfMonth);
	}

	private static double ActualCouponPeriodDays(DateTime settlement, DateTime maturity, int frequency)
	{
		// Actual length of the coupon period that contains settlement, from the previous to the
		// next coupon date. 2024-05-15 to 2024-11-15 is 184 days.
		DateTime previous = PreviousCouponDate(settlement, maturity, frequency, 1);
		DateTime next = NextCouponDate(settlement, maturity, frequency, 1);
		return DaysBetween(previous, next);
	}

	private static DateTime NextCouponDate(DateTime settlement, DateTime maturity, int frequency, int basis)
	{
		// Uses the same step and month-end flag as PreviousCouponDate, so both searches walk the
		// same schedule back from maturity.
		bool endOfMonth = DaysInMonth(settlement.Year, settlement.Month) == settlement.Day;
		int months = -12 / frequency;
		return FindCouponDateAfter(settlement, maturity, months, basis, 0.0, endOfMonth);
	}

	private static int DaysInMonth(int year, int month)
	{
		// December is answered directly because month + 1 would be 13, which the DateTime
		// constructor rejects.
		if (month == 12)
		{
			return 31;
		}
		// The day before the first of the next month is the last day of this month; February 2024
		// gives 29.
		DateTime firstOfNextMonth = new DateTime(year, month + 1, 1);
		return firstOfNextMonth.AddDays(-1.0).Day;
	}

	/// <summary>
	/// Basis is ignored; the result is DateTime.AddMonths, which clamps to the last valid day (Jan
	/// 31 plus 1 month gives Feb 28 or 29). With endOfMonth, a date at month end stays at month end.
	/// </summary>
	private static DateTime AddCouponMonths(DateTime date, int months, int basis, bool endOfMonth)
	{
		DateTime result = date.AddMonths(months);
		// Example: 2025-06-30 plus -6 months is 2024-12-30 from AddMonths, and the month-end rule
		// moves it to 2024-12-31.
		if (endOfMonth && IsLastDayOfMonth(date))
		{
			return new DateTime(result.Year, result.Month, DaysInMonth(result.Year, result.Month));
		}
		return result;
	}

	internal static object OddFirstCouponPrice(DateTime issue, DateTime firstInterest, DateTime settlement, double rate, double par, int frequency, int basis)
	{
		// Returns par * rate / frequency times a fraction of the coupon period, for the interest
		// accrued up to settlement. Par 1000, rate 0.1, frequency 2 and a fraction of 0.5 give 25.
		// Each check returns the NumError token instead of throwing.
		if (rate <= 0.0)
		{
			return FormulaToken2.NumError;
		}
		if (par <= 0.0)
		{
			return FormulaToken2.NumError;
		}
		if (frequency != 1 && frequency != 2 && frequency != 4)
		{
			return FormulaToken2.NumError;
		}
		if (basis < 0 || basis > 4)
		{
			return FormulaToken2.NumError;
		}
		if (issue >= settlement)
		{
			return FormulaToken2.NumError;
		}
		int monthsPerPeriod = 12 / frequency;
		int backMonths = -monthsPerPeriod;
		DateTime couponDate;
		// When settlement is after firstInterest, the two dates are passed swapped, so the search
		// steps back from settlement in whole periods to the last date on or before firstInterest.
		// Otherwise the coupon date is one period before firstInterest.
		if (settlement > firstInterest)
		{
			couponDate = PreviousCouponDate(firstInterest, settlement, frequency, basis);
		}
		else
		{
			couponDate = AddCouponMonths(firstInterest, backMonths, basis, false);
		}
		DateTime accrualStart = (issue > couponDate) ? issue : couponDate;
		double days = DayCount(accrualStart, settlement, 1, basis);
		// CouponPeriodDays rejects a couponDate that is not before firstInterest, and that token
		// goes back to the caller unchanged.
		object periodDays = CouponPeriodDays(couponDate, firstInterest, frequency, basis);
		if (periodDays is FormulaToken2)
		{
			return periodDays;
		}
		double periodLength = (double)periodDays;
		double fraction = days / periodLength;
		// When the coupon date is after issue, accrualStart equals couponDate, so days above run
		// from couponDate to settlement. This block adds the stretch from issue to couponDate as a
		// second fraction with its own denominator. Inside it issue is never after couponDate, so
		// method is always 1.
		if (couponDate > issue)
		{
			if (basis == 0)
			{
				byte method = (issue > couponDate) ? (byte)0 : (byte)1;
				days = Days360Us(issue, accrualStart, method) - 1.0;
			}
			else
			{
				days = DayCount(issue, accrualStart, 1, basis);
			}
			// The denominator of the second fraction depends on basis: basis 0 uses the full
			// CouponPeriodDays, basis 3 uses a fixed 365 / frequency, and bases 1, 2 and 4 use
			// CouponPeriodDays minus 2.
			if (basis == 0)
			{
				periodLength = (double)CouponPeriodDays(couponDate, firstInterest, frequency, basis);
			}
			else if (basis == 3)
			{
				periodLength = 365.0 / frequency;
			}
			else
			{
				periodLength = (double)CouponPeriodDays(couponDate, firstInterest, frequency, basis) - 2.0;
			}
			fraction += days / periodLength;
		}
		return par * rate / frequency * fraction;
	}

	internal static object SimpleInterestAmount(DateTime issue, DateTime settlement, double rate, double par, int basis)
	{
		// Simple interest: par * rate scaled by the year fraction from issue to settlement. Basis
		// 0, par 1000, rate 0.08, 2024-01-01 to 2024-07-01: 180 / 360 gives 40.
		if (rate <= 0.0)
		{
			return FormulaToken2.NumError;
		}
		if (par <= 0.0)
		{
			return FormulaToken2.NumError;
		}
		if (issue >= settlement)
		{
			return FormulaToken2.NumError;
		}
		if (basis < 0 || basis > 4)
		{
			return FormulaToken2.NumError;
		}
		double days = DayCount(issue, settlement, 1, basis);
		double yearDays = YearBasisDays(issue, settlement, basis);
		return par * rate * days / yearDays;
	}

	private static DateTime AdjustLeapFebruary(DateTime date, int basis)
	{
		// Under bases 1 and 3, Feb 28 and Feb 29 of a leap year both become Feb 28; every other
		// date and basis passes through unchanged.
		if ((basis == 1 || basis == 3) && IsLeapYear((double)date.Year) && date.Month == 2 && date.Day >= 28)
		{
			return new DateTime(date.Year, date.Month, 28);
		}
		return date;
	}

	private static double DepreciationCoefficient(double life)
	{
		// Multiplier by life: 3 to 4 gives 1.5, 5 to 6 gives 2, above 6 gives 2.5, and anything
		// else gives 1. Its caller passes a whole number from Math.Ceiling.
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

	internal static object OddLastCouponYield(double cost, DateTime datePurchased, DateTime firstPeriod, double salvage, double period, double rate, int basis)
	{
		// Computes declining-balance depreciation for one period: a first period prorated by days,
		// then DegressiveDepreciation for the later ones, rounded half away from zero.
		if (cost < 0.0)
		{
			return FormulaToken2.NumError;
		}
		if (salvage < 0.0)
		{
			return FormulaToken2.NumError;
		}
		if (salvage >= cost)
		{
			return FormulaToken2.NumError;
		}
		if (period < 0.0)
		{
			return FormulaToken2.NumError;
		}
		if (datePurchased >= firstPeriod)
		{
			return FormulaToken2.NumError;
		}
		if (rate < 0.0)
		{
			return FormulaToken2.NumError;
		}
		if (basis == 2)
		{
			return FormulaToken2.NumError;
		}
		// life is 1 / rate, and lives strictly between 0 and 3 or between 4 and 5 are rejected. A
		// zero rate gives positive infinity, which passes both checks.
		double life = 1.0 / rate;
		if (life > 0.0 && life < 3.0)
		{
			return FormulaToken2.NumError;
		}
		if (life > 4.0 && life < 5.0)
		{
			return FormulaToken2.NumError;
		}
		double totalPeriods = Math.Ceiling(1.0 / rate);
		if (cost == salvage)
		{
			return 0;
		}
		if (period > totalPeriods)
		{
			return 0;
		}
		// Worked example, basis 1: cost 2400, bought 2008-08-19, first period end 2008-12-31,
		// salvage 300, rate 0.15, period 1. Life 6.67 rounds up to 7, the coefficient is 2.5 and
		// the adjusted rate is 0.375. 134 days over 366 give about 329.51, which rounds to 330.
		// DegressiveDepreciation on 2070 with lifeEnd 8 then yields 776.25, returned as 776.
		double coefficient = DepreciationCoefficient(totalPeriods);
		double adjustedRate = rate * coefficient;
		double yearDays = DaysInYear(datePurchased, basis);
		DateTime start = AdjustLeapFebruary(datePurchased, basis);
		DateTime end = AdjustLeapFebruary(firstPeriod, basis);
		double days = DayCount(start, end, 1, basis);
		double firstDepreciation = days / yearDays * adjustedRate * cost;
		// A zero prorated amount falls back to a full period's depreciation, and then no extra
		// period is added to the life.
		double initial = (firstDepreciation != 0.0) ? firstDepreciation : (cost * adjustedRate);
		double lifeEnd = (firstDepreciation != 0.0) ? (totalPeriods + 1.0) : totalPeriods;
		double depreciable = cost - salvage;
		double capped = (initial > depreciable) ? depreciable : initial;
		double rounded = RoundHalfAwayFromZero(capped);
		double result;
		if (period != 0.0)
		{
			// The rounded first amount is taken off cost before the recursive schedule starts, so
			// period 1 is the first full period.
			result = DegressiveDepreciation(1.0, 0.0, adjustedRate, cost - rounded, lifeEnd, period, salvage);
		}
		else
		{
			result = rounded;
		}
		return result;
	}

	private static bool NearlyEqual(double first, double second)
	{
		// Absolute tolerance of 0.0001, used to find the period two before the end of life on a
		// double counter.
		double tolerance = 0.0001;
		if (Math.Abs(first - second) < tolerance)
		{
			return true;
		}
		return false;
	}

	private static double DegressiveDepreciation(double period, double depreciation, double rate, double value, double life, double targetPeriod, double salvage)
	{
		// Recursive, one call per period, so the depth grows with targetPeriod. Once the counter
		// passes targetPeriod it returns the amount of the last period computed, rounded half away
		// from zero.
		if (period > targetPeriod)
		{
			return RoundHalfAwayFromZero(depreciation);
		}
		period++;
		double remaining = life - period;
		// When two periods of life remain, half the remaining value is taken and rate becomes 1,
		// so the next period takes everything left above salvage.
		double amount = NearlyEqual(remaining, 2.0) ? (value * 0.5) : (value * rate);
		rate = NearlyEqual(remaining, 2.0) ? 1.0 : rate;
		// A step that would go below salvage is cut to value - salvage, and to zero if the value
		// is already below salvage.
		if (value - amount < salvage)
		{
			depreciation = (value - salvage < 0.0) ? 0.0 : (value - salvage);
		}
		else
		{
			depreciation = amount;
		}
		value -= depreciation;
		return DegressiveDepreciation(period, depreciation, rate, value, life, targetPeriod, salvage);
	}

	internal static object OddFirstCouponYield(double cost, DateTime datePurchased, DateTime firstPeriod, double salvage, double period, double rate, int basis)
	{
		// Same checks and prorated first period as OddLastCouponYield, but with the plain rate, no
		// life checks and no rounding; later periods go through LinearDepreciation. With that
		// method's example figures the first period is about 131.80 and period 1 returns 360.
		if (cost < 0.0)
		{
			return FormulaToken2.NumError;
		}
		if (salvage < 0.0)
		{
			return FormulaToken2.NumError;
		}
		if (salvage >= cost)
		{
			return FormulaToken2.NumError;
		}
		if (period < 0.0)
		{
			return FormulaToken2.NumError;
		}
		if (datePurchased >= firstPeriod)
		{
			return FormulaToken2.NumError;
		}
		if (rate < 0.0)
		{
			return FormulaToken2.NumError;
		}
		if (basis == 2)
		{
			return FormulaToken2.NumError;
		}
		double totalPeriods = Math.Ceiling(1.0 / rate);
		double yearDays = DaysInYear(datePurchased, basis);
		DateTime start = AdjustLeapFebruary(datePurchased, basis);
		DateTime end = AdjustLeapFebruary(firstPeriod, basis);
		double days = DayCount(start, end, 1, basis);
		double firstDepreciation = days / yearDays * rate * cost;
		double initial = (firstDepreciation != 0.0) ? firstDepreciation : (cost * rate);
		// lifeEnd counts the prorated first period as an extra period, and periods past it give 0.
		double lifeEnd = (firstDepreciation != 0.0) ? (totalPeriods + 1.0) : totalPeriods;
		double depreciable = cost - salvage;
		double capped = (initial > depreciable) ? depreciable : initial;
		double result = 0.0;
		if (cost == salvage)
		{
			result = 0.0;
		}
		else if (period > lifeEnd)
		{
			result = 0.0;
		}
		else if (period != 0.0)
		{
			double fullAmount = rate * cost;
			double remaining = cost - salvage - capped;
			result = LinearDepreciation(1.0, fullAmount, remaining, period);
		}
		else
		{
			result = capped;
		}
		return result;
	}

	private static double LinearDepreciation(double period, double amount, double remaining, double targetPeriod)
	{
		// Each step takes amount capped at what is left and then reduces remaining, so one step
		// can be partial and the steps after it zero. After the target period the last amount is
		// returned: amount 360 and remaining 1968.20 with target 1 return 360.
		if (period > targetPeriod)
		{
			return amount;
		}
		amount = (amount > remaining) ? remaining : amount;
		double left = remaining - amount;
		remaining = (left < 0.0) ? 0.0 : left;
		return LinearDepreciation(period + 1.0, amount, remaining, targetPeriod);
	}

	internal static object BondPriceBasic(DateTime settlement, DateTime maturity, double coupon, double yieldRate, int frequency, int basis)
	{
		// Returns the DurationCore result with modified false: the time-weighted present values
		// over the total present value, in years.
		if (frequency != 1 && frequency != 2 && frequency != 4)
		{
			return FormulaToken2.NumError;
		}
		if (coupon < 0.0)
		{
			return FormulaToken2.NumError;
		}
		if (yieldRate < 0.0)
		{
			return FormulaToken2.NumError;
		}
		if (settlement >= maturity)
		{
			return FormulaToken2.NumError;
		}
		if (basis < 0 || basis > 4)
		{
			return FormulaToken2.NumError;
		}
		return DurationCore(settlement, maturity, coupon, yieldRate, frequency, basis, false);
	}

	internal static object BondPriceWithAccrual(DateTime settlement, DateTime maturity, double coupon, double yieldRate, int frequency, int basis)
	{
		// Same checks; modified true divides the result once more by 1 + yieldRate / frequency.
		if (frequency != 1 && frequency != 2 && frequency != 4)
		{
			return FormulaToken2.NumError;
		}
		if (coupon < 0.0)
		{
			return FormulaToken2.NumError;
		}
		if (yieldRate < 0.0)
		{
			return FormulaToken2.NumError;
		}
		if (settlement >= maturity)
		{
			return FormulaToken2.NumError;
		}
		if (basis < 0 || basis > 4)
		{
			return FormulaToken2.NumError;
		}
		return DurationCore(settlement, maturity, coupon, yieldRate, frequency, basis, true);
	}

	internal static object DaysFromPreviousCoupon(DateTime settlement, DateTime maturity, int frequency, int basis)
	{
		if (frequency != 1 && frequency != 2 && frequency != 4)
		{
			return FormulaToken2.NumError;
		}
		if (settlement >= maturity)
		{
			return FormulaToken2.NumError;
		}
		if (basis < 0 || basis > 4)
		{
			return FormulaToken2.NumError;
		}
		double result = 0.0;
		switch (basis)
		{
		case 0:
			result = Days360Us(PreviousCouponDate(settlement, maturity, frequency, basis), settlement, 0);
			break;
		case 1:
		case 2:
		case 3:
			result = DaysBetween(PreviousCouponDate(settlement, maturity, frequency, basis), settlement);
			break;
		case 4:
			result = Days360European(PreviousCouponDate(settlement, maturity, frequency, basis), settlement);
			break;
		}
		return result;
	}

	internal static object CouponPeriodDays(DateTime settlement, DateTime maturity, int frequency, int basis)
	{
		// Bases 0, 2 and 4 give 360 / frequency and basis 3 gives 365 / frequency; only basis 1
		// looks at the dates. Frequency 4 under basis 0 gives 90.
		if (frequency != 1 && frequency != 2 && frequency != 4)
		{
			return FormulaToken2.NumError;
		}
		if (settlement >= maturity)
		{
			return FormulaToken2.NumError;
		}
		if (basis < 0 || basis > 4)
		{
			return FormulaToken2.NumError;
		}
		double result = 0.0;
		switch (basis)
		{
		case 0:
			result = 360.0 / frequency;
			break;
		case 1:
			result = ActualCouponPeriodDays(settlement, maturity, frequency);
			break;
		case 2:
			result = 360.0 / frequency;
			break;
		case 3:
			result = 365.0 / frequency;
			break;
		case 4:
			result = 360.0 / frequency;
			break;
		}
		return result;
	}

	internal static object DaysToNextCoupon(DateTime settlement, DateTime maturity, int frequency, int basis)
	{
		if (frequency != 1 && frequency != 2 && frequency != 4)
		{
			return FormulaToken2.NumError;
		}
		if (settlement >= maturity)
		{
			return FormulaToken2.NumError;
		}
		if (basis < 0 || basis > 4)
		{
			return FormulaToken2.NumError;
		}
		double result = 0.0;
		switch (basis)
		{
		case 0:
		{
			// Basis 0 takes the 30/360 period minus the days already elapsed rather than a direct
			// count from settlement. Previous 2024-02-15, next 2024-05-15, settlement 2024-03-31:
			// the period is 90 and the elapsed days are 46 (day 31 is kept because the start day
			// is 15), giving 44. A direct count from Mar 31 would give 45.
			DateTime previous = PreviousCouponDate(settlement, maturity, frequency, basis);
			DateTime next = NextCouponDate(settlement, maturity, frequency, basis);
			double periodDays = Days360Us(previous, next, 1);
			double elapsedDays = Days360Us(previous, settlement, 0);
			result = periodDays - elapsedDays;
			break;
		}
		case 1:
		case 2:
		case 3:
			result = DaysBetween(settlement, NextCouponDate(settlement, maturity, frequency, basis));
			break;
		case 4:
			result = Days360European(settlement, NextCouponDate(settlement, maturity, frequency, basis));
			break;
		}
		return result;
	}

	private static double PositiveDayCount(DateTime start, DateTime end, int basis)
	{
		// Negative spans and unknown bases both give 0.
		double days = DayCount(start, end, 1, basis);
		if (days > 0.0)
		{
			return days;
		}
		return 0.0;
	}

	private static double PositiveDays360(DateTime start, DateTime end)
	{
		// Method 1 moves an end on the 31st or at February's end to 30 whatever the start day is,
		// unlike the method 0 count in DayCount's basis 0.
		double days = Days360Us(start, end, 1);
		if (days > 0.0)
		{
			return days;
		}
		return 0.0;
	}

	private static double PeriodDays(DateTime start, DateTime end, int basis)
	{
		// Basis 0 takes PositiveDays360. Other bases take PositiveDayCount: actual days for 1 to 3
		// and European 30/360 for 4.
		if (basis == 0)
		{
			return PositiveDays360(start, end);
		}
		return PositiveDayCount(start, end, basis);
	}

	private static double CountCouponPeriods(DateTime target, DateTime start, int months, int basis, bool fromFirstCoupon)
	{
		// endOfMonth is true when target is the last day of its month. For a 29th or 30th outside
		// February that is not the month end, it follows whether start is a month end.
		bool targetAtMonthEnd = target.Day == DaysInMonth(target.Year, target.Month);
		bool endOfMonth = targetAtMonthEnd;
		if (!targetAtMonthEnd && target.Month != 2 && target.Day > 28 && target.Day < DaysInMonth(target.Year, target.Month))
		{
			endOfMonth = start.Day == DaysInMonth(start.Year, start.Month);
		}
		// With a positive step, a target before start returns 0.
		bool outOfRange = (months > 0) ? (target < start) : (start < target);
		double count = 0.0;
		if (outOfRange)
		{
			return count;
		}
		// Each step starts from the current date, so a day clipped by a short month stays clipped
		// unless the month-end rule applies. Steps are counted until the date reaches or passes
		// target, and one less is returned. Start 2024-02-01, target 2025-01-15, step 6:
		// 2024-08-01 and 2025-02-01, so 1. A start equal to target returns -1.
		DateTime current = start;
		while (current < target)
		{
			current = AddCouponMonths(current, months, basis, endOfMonth);
			count++;
		}
		return count - 1.0;
	}

	internal static object PriceOddFirstPeriod(DateTime settlement, DateTime maturity, DateTime lastInterest, double rate, double yieldRate, int redemption, int frequency, int basis)
	{
		// Prices a bond whose last period runs from lastInterest to maturity, with lastInterest <
		// settlement < maturity required. The shared core runs with computePrice true.
		if (frequency != 1 && frequency != 2 && frequency != 4)
		{
			return FormulaToken2.NumError;
		}
		if (rate < 0.0)
		{
			return FormulaToken2.NumError;
		}
		if (yieldRate < 0.0)
		{
			return FormulaToken2.NumError;
		}
		if (redemption < 0)
		{
			return FormulaToken2.NumError;
		}
		if (maturity <= settlement)
		{
			return FormulaToken2.NumError;
		}
		if (settlement <= lastInterest)
		{
			return FormulaToken2.NumError;
		}
		if (basis < 0 || basis > 4)
		{
			return FormulaToken2.NumError;
		}
		return OddLastPeriodCore(settlement, maturity, lastInterest, rate, yieldRate, redemption, frequency, basis, true);
	}

	internal static object OddLastPeriodYield(DateTime settlement, DateTime maturity, DateTime lastInterest, double rate, double price, int redemption, int frequency, int basis)
	{
		// Same checks plus a non-negative price; the core solves for the yield in closed form with
		// no iteration.
		if (frequency != 1 && frequency != 2 && frequency != 4)
		{
			return FormulaToken2.NumError;
		}
		if (price < 0.0)
		{
			return FormulaToken2.NumError;
		}
		if (rate < 0.0)
		{
			return FormulaToken2.NumError;
		}
		if (redemption < 0)
		{
			return FormulaToken2.NumError;
		}
		if (maturity <= settlement)
		{
			return FormulaToken2.NumError;
		}
		if (settlement <= lastInterest)
		{
			return FormulaToken2.NumError;
		}
		if (basis < 0 || basis > 4)
		{
			return FormulaToken2.NumError;
		}
		return OddLastPeriodCore(settlement, maturity, lastInterest, rate, price, redemption, frequency, basis, false);
	}

	private static object OddLastPeriodCore(DateTime settlement, DateTime maturity, DateTime lastInterest, double rate, double value, int redemption, int frequency, int basis, bool computePrice)
	{
		// coupons counts regular periods from the coupon date on or before lastInterest to
		// maturity, a whole number because that date is a whole number of periods back from
		// maturity. The loop walks them forward from lastInterest. Each period adds, as fractions
		// of its normal length, its days, its days before settlement and its days from settlement
		// to its end.
		double periodsPerYear = frequency;
		int monthsPerPeriod = 12 / frequency;
		DateTime startDate = lastInterest;
		double coupons = (double)CouponCount(startDate, maturity, frequency, basis);
		DateTime current = startDate;
		double accruedSum = 0.0;
		double elapsedSum = 0.0;
		double remainingSum = 0.0;
		for (double index = 1.0; index <= coupons; index++)
		{
			DateTime next = AddCouponMonths(current, monthsPerPeriod, basis, false);
			double normalDays = PeriodDays(current, next, basis);
			double periodDays;
			// The final period ends at maturity, so its days are counted to maturity rather than
			// to a full period end.
			if (index < coupons)
			{
				periodDays = normalDays;
			}
			else
			{
				periodDays = PeriodDays(current, maturity, basis);
			}
			double elapsedDays;
			// Periods wholly before settlement count fully as elapsed, the period containing
			// settlement counts up to settlement, and later periods count nothing.
			if (next < settlement)
			{
				elapsedDays = periodDays;
			}
			else if (current < settlement)
			{
				elapsedDays = PositiveDayCount(current, settlement, basis);
			}
			else
			{
				elapsedDays = 0.0;
			}
			// Remaining days are the overlap of this period, cut at maturity, with the time after
			// settlement; PositiveDayCount turns an empty overlap into 0.
			DateTime from = (settlement > current) ? settlement : current;
			DateTime to = (maturity < next) ? maturity : next;
			double remainingDays = PositiveDayCount(from, to, basis);
			current = next;
			accruedSum += periodDays / normalDays;
			elapsedSum += elapsedDays / normalDays;
			remainingSum += remainingDays / normalDays;
		}
		// Example: frequency 2, rate 0.06 (coupon 3), redemption 100, sums 0.9 accrued, 0.5
		// elapsed and 0.4 remaining, yield 0.05. The total is 102.7, divided by 1.01 and less
		// accrued 1.5, about 100.18.
		double coupon = 100.0 * rate / periodsPerYear;
		double total = accruedSum * coupon + redemption;
		if (computePrice)
		{
			double denominator = remainingSum * value / periodsPerYear + 1.0;
			double accrued = elapsedSum * coupon;
			return total / denominator - accrued;
		}
		// Inverts the same simple-interest relation: the dirty price is value plus elapsed
		// interest, and the gain over it is annualised by frequency over the remaining fraction.
		double dirtyPrice = elapsedSum * coupon + value;
		double factor = periodsPerYear / remainingSum;
		return (total - dirtyPrice) / dirtyPrice * factor;
	}

	internal static object DiscountedPriceRate(DateTime settlement, DateTime maturity, double discount, double redemption, int basis)
	{
		// Redemption less the discount over the year fraction. Redemption 100, discount 0.05,
		// basis 2, 90 days: 100 - 100 * 0.05 * 90 / 360 = 98.75.
		if (discount <= 0.0)
		{
			return FormulaToken2.NumError;
		}
		if (redemption <= 0.0)
		{
			return FormulaToken2.NumError;
		}
		if (basis < 0 || basis > 4)
		{
			return FormulaToken2.NumError;
		}
		if (settlement >= maturity)
		{
			return FormulaToken2.NumError;
		}
		double yearDays = YearBasisDays(settlement, maturity, basis);
		double days = DayCount(settlement, maturity, 1, basis);
		double result = redemption - discount * redemption * days / yearDays;
		return result;
	}

	internal static object TreasuryBillYield(DateTime settlement, DateTime maturity, double discount)
	{
		// Equal dates pass these checks and take the short formula with 0 days. A maturity more
		// than one calendar year after settlement is rejected.
		if (discount <= 0.0)
		{
			return FormulaToken2.NumError;
		}
		if (settlement > maturity)
		{
			return FormulaToken2.NumError;
		}
		if (settlement.AddYears(1) < maturity)
		{
			return FormulaToken2.NumError;
		}
		double result = 0.0;
		double days = DaysBetween(settlement, maturity);
		// Up to 182 days a simple formula applies: discount 0.05 over 90 days gives 365 * 0.05 /
		// (360 - 4.5), about 0.0513.
		if (days > 182.0)
		{
			// Longer terms solve a quadratic, using the price per 1 of face. Example, 200 days at
			// 0.05: price about 0.97222, t = 200 / 365 about 0.54795, the square root of about
			// 0.30298 is 0.55044, so the result is 2 * 0.00249 / 0.09589, about 0.052. Since days
			// is at least 183, the divisor is at least about 0.0027.
			double price = (100.0 - discount * 100.0 * days / 360.0) / 100.0;
			// A year of 366 is used only for exactly 366 days, which a span of at most one year
			// reaches only across a Feb 29.
			double yearLength = (days == 366.0) ? 366.0 : 365.0;
			double term = Math.Pow(days / yearLength, 2.0) - (2.0 * days / yearLength - 1.0) * (1.0 - 1.0 / price);
			double root = Math.Sqrt(term);
			double divisor = 2.0 * days / yearLength - 1.0;
			result = 2.0 * (root - days / yearLength) / divisor;
		}
		else
		{
			result = 365.0 * discount / (360.0 - discount * days);
		}
		return result;
	}

	internal static object DiscountRateForBill(DateTime settlement, DateTime maturity, double discount)
	{
		// Price per 100 of face: 0.05 over 90 days gives 98.75.
		if (discount <= 0.0)
		{
			return FormulaToken2.NumError;
		}
		if (settlement > maturity)
		{
			return FormulaToken2.NumError;
		}
		if (settlement.AddYears(1) < maturity)
		{
			return FormulaToken2.NumError;
		}
		double days = DaysBetween(settlement, maturity);
		double result = 100.0 * (1.0 - discount * days / 360.0);
		return result;
	}

	internal static object BillYieldFromDiscount(DateTime settlement, DateTime maturity, double price)
	{
		// 360-day yield from a price per 100: 98.75 over 90 days gives 1.25 / 98.75 * 4, about
		// 0.0506.
		if (price <= 0.0)
		{
			return FormulaToken2.NumError;
		}
		if (settlement >= maturity)
		{
			return FormulaToken2.NumError;
		}
		if (settlement.AddYears(1) < maturity)
		{
			return FormulaToken2.NumError;
		}
		double days = DaysBetween(settlement, maturity);
		double result = (100.0 - price) / price * 360.0 / days;
		return result;
	}

	internal static object BillSecurityYield(DateTime settlement, DateTime maturity, double price, double redemption, int basis)
	{
		// Gain over price, scaled by the basis year length over the day count.
		if (price <= 0.0)
		{
			return FormulaToken2.NumError;
		}
		if (redemption <= 0.0)
		{
			return FormulaToken2.NumError;
		}
		if (basis < 0 || basis > 4)
		{
			return FormulaToken2.NumError;
		}
		if (settlement >= maturity)
		{
			return FormulaToken2.NumError;
		}
		double yearDays = YearBasisDays(settlement, maturity, basis);
		double days = DayCount(settlement, maturity, 1, basis);
		double result = (redemption - price) / price * yearDays / days;
		return result;
	}

	internal static object SolveYieldRate(DateTime settlement, DateTime maturity, DateTime issue, DateTime firstCoupon, double rate, double price, int redemption, int frequency, int basis)
	{
		// No argument checks are made before YieldSolver is built; 0.05 is passed both to the
		// constructor and to xnm.
		YieldSolver solver = new YieldSolver(settlement, maturity, issue, firstCoupon, rate, redemption, frequency, basis, price, 0.05);
		object result = solver.xnm(0.05);
		// Any FormulaToken2 from xnm is reported as NotConverged, whichever token it was.
		if (result is FormulaToken2)
		{
			return FormulaToken2.NotConverged;
		}
		return result;
	}

	internal static object SolveYieldRateAlt(DateTime settlement, DateTime maturity, DateTime issue, DateTime firstCoupon, double rate, double yieldRate, int redemption, int frequency, int basis)
	{
		// Prices a bond with an odd first period from yieldRate, and requires issue < settlement <
		// firstCoupon < maturity.
		if (frequency != 1 && frequency != 2 && frequency != 4)
		{
			return FormulaToken2.NumError;
		}
		if (rate < 0.0)
		{
			return FormulaToken2.NumError;
		}
		if (yieldRate < 0.0)
		{
			return FormulaToken2.NumError;
		}
		if (redemption < 0)
		{
			return FormulaToken2.NumError;
		}
		if (maturity <= firstCoupon)
		{
			return FormulaToken2.NumError;
		}
		if (firstCoupon <= settlement)
		{
			return FormulaToken2.NumError;
		}
		if (settlement <= issue)
		{
			return FormulaToken2.NumError;
		}
		if (basis < 0 || basis > 4)
		{
			return FormulaToken2.NumError;
		}
		int monthsPerPeriod = 12 / frequency;
		int backMonths = -monthsPerPeriod;
		// The casts get numbers because the checks above ensure settlement < maturity with a valid
		// frequency and basis.
		double periodDays = (double)CouponPeriodDays(settlement, maturity, frequency, basis);
		double coupons = (double)CouponCount(settlement, maturity, frequency, basis);
		double periodsPerYear = frequency;
		double firstPeriodDays = PositiveDayCount(issue, firstCoupon, basis);
		// A first period shorter than a normal one uses a closed form. It adds redemption
		// discounted over coupons - 1 periods plus the fraction to the first coupon, the first
		// coupon scaled by its actual length, and the regular coupons from the second on, then
		// subtracts the interest accrued since issue.
		if (firstPeriodDays < periodDays)
		{
			double toFirstCoupon = PositiveDayCount(settlement, firstCoupon, basis);
			double accruedDays = PositiveDayCount(issue, settlement, basis);
			double growth = yieldRate / periodsPerYear + 1.0;
			double fraction = toFirstCoupon / periodDays;
			double redemptionFactor = Math.Pow(growth, coupons - 1.0 + fraction);
			double redemptionValue = redemption / redemptionFactor;
			double firstCouponValue = 100.0 * rate / periodsPerYear * firstPeriodDays / periodDays / Math.Pow(growth, fraction);
			double couponsValue = 0.0;
			for (int index = 2; index <= coupons; index++)
			{
				double couponValue = 100.0 * rate / periodsPerYear / Math.Pow(growth, index - 1 + fraction);
				couponsValue += couponValue;
			}
			double couponRate = rate / periodsPerYear;
			double accrued = accruedDays / periodDays * couponRate * 100.0;
			return redemptionValue + firstCouponValue + couponsValue - accrued;
		}
		// A long first period is split into quasi-periods counted back from firstCoupon, with the
		// earliest cut at issue. Each adds its share of the first coupon and of the interest
		// accrued by settlement, measured against its normal length: its actual length under basis
		// 1, the standard period otherwise.
		double quasiCoupons = (double)CouponCount(issue, firstCoupon, frequency, basis);
		DateTime couponDate = firstCoupon;
		double accruedSum = 0.0;
		double elapsedSum = 0.0;
		double remaining = quasiCoupons;
		while (remaining >= 1.0)
		{
			DateTime earlier = AddCouponMonths(couponDate, backMonths, basis, false);
			double normalDays;
			if (basis != 1)
			{
				normalDays = periodDays;
			}
			else
			{
				normalDays = PositiveDayCount(earlier, couponDate, basis);
			}
			double quasiDays;
			if (remaining > 1.0)
			{
				quasiDays = normalDays;
			}
			else
			{
				quasiDays = PositiveDayCount(issue, couponDate, basis);
			}
			DateTime from = (issue > earlier) ? issue : earlier;
			DateTime to = (settlement < couponDate) ? settlement : couponDate;
			double elapsedDays = PositiveDayCount(from, to, basis);
			couponDate = earlier;
			accruedSum += quasiDays / normalDays;
			elapsedSum += elapsedDays / normalDays;
			remaining--;
		}
		double daysToCoupon = 0.0;
		// Days from settlement to the next quasi-coupon date are counted directly for bases 2 and
		// 3 and derived as period length minus days since the previous date for the others. The
		// casts get dates because settlement < firstCoupon has been checked.
		if (basis == 2 || basis == 3)
		{
			DateTime nextCoupon = (DateTime)NextCouponDateChecked(settlement, firstCoupon, frequency, basis);
			daysToCoupon = PositiveDayCount(settlement, nextCoupon, basis);
		}
		else
		{
			DateTime previousCoupon = (DateTime)PreviousCouponDateChecked(settlement, firstCoupon, frequency, basis);
			double sincePrevious = DayCount(previousCoupon, settlement, 1, basis);
			daysToCoupon = periodDays - sincePrevious;
		}
		// Whole quasi-periods between that next date and firstCoupon. Settlement 2024-02-01 and
		// firstCoupon 2025-01-15 with a 6-month step give 1.
		double wholePeriods = CountCouponPeriods(firstCoupon, settlement, monthsPerPeriod, basis, true);
		double laterCoupons = (double)CouponCount(firstCoupon, maturity, frequency, basis);
		double factor = yieldRate / periodsPerYear + 1.0;
		double couponFraction = daysToCoupon / periodDays;
		// Every cash flow is discounted by the fraction to the next quasi date plus wholePeriods;
		// redemption also carries the count of coupons after firstCoupon.
		double finalFactor = Math.Pow(factor, couponFraction + wholePeriods + laterCoupons);
		double finalValue = redemption / finalFactor;
		double firstValue = 100.0 * rate / periodsPerYear * accruedSum / Math.Pow(factor, wholePeriods + couponFraction);
		double laterValue = 0.0;
		for (int index = 1; index <= laterCoupons; index++)
		{
			double couponValue = 100.0 * rate / periodsPerYear / Math.Pow(factor, index + wholePeriods + couponFraction);
			laterValue += couponValue;
		}
		double accruedInterest = 100.0 * rate / periodsPerYear * elapsedSum;
		return finalValue + firstValue + laterValue - accruedInterest;
	}

	internal static object CouponBondPrice(DateTime settlement, DateTime maturity, double rate, double yieldRate, int redemption, int frequency, int basis)
	{
		// Cash flows are discounted at yieldRate / frequency per period, starting at the fraction
		// of the current period still to run, and accrued interest is then subtracted.
		if (frequency != 1 && frequency != 2 && frequency != 4)
		{
			return FormulaToken2.NumError;
		}
		if (rate < 0.0)
		{
			return FormulaToken2.NumError;
		}
		if (yieldRate < 0.0)
		{
			return FormulaToken2.NumError;
		}
		if (redemption <= 0)
		{
			return FormulaToken2.NumError;
		}
		if (settlement >= maturity)
		{
			return FormulaToken2.NumError;
		}
		if (basis < 0 || basis > 4)
		{
			return FormulaToken2.NumError;
		}
		double coupons = (double)CouponCount(settlement, maturity, frequency, basis);
		// The casts get numbers and dates because the same frequency, date order and basis were
		// checked above.
		DateTime previous = (DateTime)PreviousCouponDateChecked(settlement, maturity, frequency, basis);
		double accruedDays = DayCount(previous, settlement, 1, basis);
		double periodDays = (double)CouponPeriodDays(settlement, maturity, frequency, basis);
		double remainingDays = periodDays - accruedDays;
		double coupon = 100.0 * rate / frequency;
		double accrued = coupon * accruedDays / periodDays;
		double redemptionValue = redemption / Math.Pow(1.0 + yieldRate / frequency, coupons - 1.0 + remainingDays / periodDays);
		double couponsValue = 0.0;
		double result = 0.0;
		for (int index = 1; index <= coupons; index++)
		{
			couponsValue += coupon / Math.Pow(1.0 + yieldRate / frequency, index - 1 + remainingDays / periodDays);
		}
		// With one coupon left, a simple-interest discount over the remaining fraction replaces
		// the compound sum. Rate 0.06, yield 0.05, frequency 2, half a period accrued and half to
		// run: 103 / 1.0125 - 1.5, about 100.23.
		if (coupons == 1.0)
		{
			result = (redemption + coupon) / (1.0 + remainingDays / periodDays * yieldRate / frequency) - accrued;
		}
		else
		{
			result = redemptionValue + couponsValue - accrued;
		}
		return result;
	}

	internal static object PriceAtMaturity(DateTime settlement, DateTime maturity, DateTime issue, double rate, double yieldRate, int basis)
	{
		// Prices a security that pays all interest at maturity: principal plus interest from issue
		// to maturity, discounted by simple interest from settlement, less the interest accrued
		// since issue. The year length comes from the issue-to-settlement span, and issue is not
		// checked against settlement.
		if (rate < 0.0)
		{
			return FormulaToken2.NumError;
		}
		if (yieldRate < 0.0)
		{
			return FormulaToken2.NumError;
		}
		if (settlement >= maturity)
		{
			return FormulaToken2.NumError;
		}
		if (basis < 0 || basis > 4)
		{
			return FormulaToken2.NumError;
		}
		double yearDays = YearBasisDays(issue, settlement, basis);
		double issueToMaturity = DayCount(issue, maturity, 1, basis);
		double issueToSettlement = DayCount(issue, settlement, 1, basis);
		// Derived as a difference rather than counted directly. Example, basis 0: issue
		// 2024-01-01, settlement 2024-04-01, maturity 2025-01-01, rate 0.06, yield 0.05 give 360
		// and 90 days, so 106 / 1.0375 - 1.5, about 100.67.
		double settlementToMaturity = issueToMaturity - issueToSettlement;
		double numerator = 100.0 + issueToMaturity / yearDays * rate * 100.0;
		double denominator = 1.0 + settlementToMaturity / yearDays * yieldRate;
		double accrued = issueToSettlement / yearDays * rate * 100.0;
		return numerator / denominator - accrued;
	}

	internal static object YieldAtMaturity(DateTime settlement, DateTime maturity, DateTime issue, double rate, double price, int basis)
	{
		if (rate < 0.0)
		{
			return FormulaToken2.NumError;
		}
		if (price <= 0.0)
		{
			return FormulaToken2.NumError;
		}
		if (settlement >= maturity)
		{
			return FormulaToken2.NumError;
		}
		if (basis < 0 || basis > 4)
		{
			return FormulaToken2.NumError;
		}
		// Solves the same relation for the yield. With the price example's dates and price 100.67,
		// the numerator 0.0383 over 1.0217, times 360 / 270, gives about 0.05.
		double yearDays = YearBasisDays(issue, settlement, basis);
		double issueToMaturity = DayCount(issue, maturity, 1, basis);
		double issueToSettlement = DayCount(issue, settlement, 1, basis);
		double settlementToMaturity = issueToMaturity - issueToSettlement;
		double numerator = issueToMaturity / yearDays * rate + 1.0 - price / 100.0 - issueToSettlement / yearDays * rate;
		double denominator = price / 100.0 + issueToSettlement / yearDays * rate;
		double factor = yearDays / settlementToMaturity;
		return numerator / denominator * factor;
	}

	internal static object CouponBondYield(DateTime settlement, DateTime maturity, double rate, double price, double redemption, int frequency, int basis)
	{
		// Yield from price. One remaining coupon is solved in closed form, and longer schedules go
		// to ArrearsSolver.
		if (frequency != 1 && frequency != 2 && frequency != 4)
		{
			return FormulaToken2.NumError;
		}
		if (rate < 0.0)
		{
			return FormulaToken2.NumError;
		}
		if (price <= 0.0)
		{
			return FormulaToken2.NumError;
		}
		if (redemption <= 0.0)
		{
			return FormulaToken2.NumError;
		}
		if (settlement >= maturity)
		{
			return FormulaToken2.NumError;
		}
		if (basis < 0 || basis > 4)
		{
			return FormulaToken2.NumError;
		}
		double coupons = (double)CouponCount(settlement, maturity, frequency, basis);
		DateTime previous = (DateTime)PreviousCouponDateChecked(settlement, maturity, frequency, basis);
		double accruedDays = DayCount(previous, settlement, 1, basis);
		double periodDays = (double)CouponPeriodDays(settlement, maturity, frequency, basis);
		// remainingDays matches the price calculation; the single-coupon formula below divides by
		// it.
		double remainingDays = periodDays - accruedDays;
		double result = 0.0;
		// At most one coupon left gives a closed form from the dirty price. Price 100.228,
		// redemption 100, rate 0.06, frequency 2, half a period accrued and half to run: 0.01272 /
		// 1.01728 * 2 * 2, about 0.050.
		if (coupons <= 1.0)
		{
			double priceValue = price;
			double numerator = redemption / 100.0 + rate / frequency - (priceValue / 100.0 + accruedDays / periodDays * rate / frequency);
			double denominator = priceValue / 100.0 + accruedDays / periodDays * rate / frequency;
			result = numerator / denominator * frequency * periodDays / remainingDays;
			return result;
		}
		// ArrearsSolver starts from 0.05. The cast truncates redemption toward zero to an int, and
		// any token result is reported as NotConverged.
		ArrearsSolver solver = new ArrearsSolver(settlement, maturity, rate, (int)redemption, frequency, basis, price, 0.05);
		object solved = solver.arat(0.05);
		if (solved is FormulaToken2)
		{
			return FormulaToken2.NotConverged;
		}
		return solved;
	}

	private static double DurationCore(DateTime settlement, DateTime maturity, double coupon, double yieldRate, int frequency, int basis, bool modified)
	{
		// The present values of each coupon and of the 100 redemption are weighted by their time
		// in periods. The weighted sum over the total value gives periods, and dividing by
		// frequency gives years. The casts rely on the caller's checks.
		double daysFromStart = (double)DaysFromPreviousCoupon(settlement, maturity, frequency, basis);
		double periodDays = (double)CouponPeriodDays(settlement, maturity, frequency, basis);
		double coupons = (double)CouponCount(settlement, maturity, frequency, basis);
		double remainingDays = periodDays - daysFromStart;
		double fraction = remainingDays / periodDays;
		double lastTime = fraction + coupons - 1.0;
		double growth = yieldRate / frequency + 1.0;
		double lastDiscount = Math.Pow(growth, lastTime);
		double weightedRedemption = lastTime * 100.0 / lastDiscount;
		double redemptionValue = 100.0 / lastDiscount;
		double weightedSum = 0.0;
		double valueSum = 0.0;
		for (int index = 1; index <= coupons; index++)
		{
			double time = index - 1 + fraction;
			double discount = Math.Pow(growth, time);
			double couponValue = 100.0 * coupon / frequency / discount;
			weightedSum += couponValue * time;
			valueSum += couponValue;
		}
		double numerator = weightedRedemption + weightedSum;
		double denominator = redemptionValue + valueSum;
		if (modified)
		{
			// Example: one coupon left half a period away, frequency 2, yield 0.08. The only time
			// is 0.5, so the plain result is 0.5 / 2 = 0.25 and the modified result is 0.25 /
			// 1.04, about 0.240.
			return numerator / denominator / frequency / growth;
		}
		return numerator / denominator / frequency;
	}

	internal static object PreviousCouponDateChecked(DateTime settlement, DateTime maturity, int frequency, int basis)
	{
		// These wrappers return either the NumError token or a boxed DateTime; the callers above
		// cast the result after checking the same conditions.
		if (frequency != 1 && frequency != 2 && frequency != 4)
		{
			return FormulaToken2.NumError;
		}
		if (settlement >= maturity)
		{
			return FormulaToken2.NumError;
		}
		if (basis < 0 || basis > 4)
		{
			return FormulaToken2.NumError;
		}
		return PreviousCouponDate(settlement, maturity, frequency, basis);
	}

	internal static object NextCouponDateChecked(DateTime settlement, DateTime maturity, int frequency, int basis)
	{
		if (frequency != 1 && frequency != 2 && frequency != 4)
		{
			return FormulaToken2.NumError;
		}
		if (settlement >= maturity)
		{
			return FormulaToken2.NumError;
		}
		if (basis < 0 || basis > 4)
		{
			return FormulaToken2.NumError;
		}
		return NextCouponDate(settlement, maturity, frequency, basis);
	}

	internal static object CouponCount(DateTime settlement, DateTime maturity, int frequency, int basis)
	{
		// Months from the coupon date on or before settlement to maturity, times frequency / 12.
		// Previous 2023-11-15 and maturity 2025-11-15 with frequency 2 give 24 months and 4
		// coupons.
		if (frequency != 1 && frequency != 2 && frequency != 4)
		{
			return FormulaToken2.NumError;
		}
		if (settlement >= maturity)
		{
			return FormulaToken2.NumError;
		}
		if (basis < 0 || basis > 4)
		{
			return FormulaToken2.NumError;
		}
		DateTime previous = PreviousCouponDate(settlement, maturity, frequency, basis);
		double months = (maturity.Year - previous.Year) * 12 + (maturity.Month - previous.Month);
		return months * frequency / 12.0;
	}

	internal static double CashFlowPresentValue(double rate, double periods, double payment, double presentValue, double type)
	{
		// With a nonzero rate, growth is the value DoubleComparer.tqh returns for 1 + rate and
		// periods. The result is -presentValue * growth minus the payments grown by (growth - 1) /
		// rate, with type 1 adding one period of interest to each payment. With a zero rate it is
		// -presentValue - payment * periods: -1000 and -100 over 5 periods give 1500.
		double result = 0.0;
		if (rate != 0.0)
		{
			double growth = DoubleComparer.tqh(1.0 + rate, periods);
			result = -presentValue * growth;
			result -= payment * (1.0 + type * rate) * (growth - 1.0) / rate;
		}
		else
		{
			result = -presentValue - payment * periods;
		}
		return result;
	}

	internal static double CashFlowDerivative(double rate, double periods, double payment, double futureValue, double type)
	{
		// Forms the same end-of-term balance, then divides it by growth to bring it to present
		// value. Rate 0.1, 2 periods, payment -100, futureValue 0, type 0: 210 / 1.21, about
		// 173.55.
		double result = 0.0;
		if (rate != 0.0)
		{
			result = -futureValue;
			double growth = Math.Pow(1.0 + rate, periods);
			// When growth overflows to infinity, the payment limit -payment * (1 + rate * type) /
			// rate is used, and futureValue drops out because dividing it by infinite growth gives
			// zero.
			if (double.IsInfinity(growth))
			{
				result = -payment * (1.0 + rate * type) / rate;
			}
			else
			{
				result -= payment * (1.0 + type * rate) * ((growth - 1.0) / rate);
				result /= growth;
			}
		}
		else
		{
			result = -futureValue - payment * periods;
		}
		return result;
	}

	internal static double CashFlowSum(double rate, double period, double periods, double presentValue, double futureValue, double type)
	{
		// Replays the schedule one period at a time: each pass adds the interest on the balance to
		// the payment and applies the sum to the balance, so the returned value is payment plus
		// that period's interest. With the CashFlowSolve example, period 1 gives -476.19 and
		// period 2 gives -523.81. Type 1 applies the first payment up front and replays one period
		// fewer; with no pass, the payment itself is returned.
		double payment = CashFlowSolve(rate, periods, presentValue, futureValue, type);
		double result = payment;
		double interest = 0.0;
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

	internal static double CashFlowNegated(double rate, double period, double periods, double presentValue, double futureValue, double type)
	{
		// Same replay, returning the negated interest of the last period replayed: -100 for period
		// 1 and about -52.38 for period 2 in that example. With no pass it returns zero.
		double payment = CashFlowSolve(rate, periods, presentValue, futureValue, type);
		double principal = 0.0;
		double interest = 0.0;
		if (type == 1.0)
		{
			period--;
			presentValue += payment;
		}
		for (int index = 0; index < period; index++)
		{
			interest = presentValue * rate;
			principal = payment + interest;
			presentValue += principal;
		}
		return -interest;
	}

	internal static double CashFlowSolve(double rate, double periods, double presentValue, double futureValue, double type)
	{
		// Finds the level payment that brings presentValue to futureValue over periods. Rate 0.1,
		// 2 periods, presentValue 1000, futureValue 0, type 0: -1210 / 2.1, about -576.19. A zero
		// rate splits the total evenly, and infinite growth falls back to the interest-only limit.
		double result = 0.0;
		if (rate != 0.0)
		{
			double growth = Math.Pow(1.0 + rate, periods);
			if (double.IsInfinity(growth))
			{
				result = -presentValue * rate / (1.0 + rate * type);
			}
			else
			{
				result = -futureValue;
				result = (result - presentValue * growth) / ((1.0 + type * rate) * ((growth - 1.0) / rate));
			}
		}
		else
		{
			result = -(futureValue + presentValue) / periods;
		}
		return result;
	}

	internal static object ForwardRateObject(double periods, double payment, double presentValue, double futureValue, double type, double guess)
	{
		// When presentValue + futureValue + payment * periods is zero, the zero-rate cash-flow
		// relation already balances, so 0 is returned without calling PriceSolver.
		if (presentValue + futureValue + payment * periods == 0.0)
		{
			return 0.0;
		}
		PriceSolver solver = new PriceSolver();
		object result = solver.__n5feceb66ffc86f38d952786c(periods, payment, presentValue, futureValue, type, guess);
		return result;
	}

	internal static double LogGrowthRate(double rate, double payment, double presentValue, double futureValue, double type)
	{
		// Number of periods: the logarithm, base 1 + rate, of the payment-adjusted future value
		// over the payment-adjusted present value. Rate 0.1, payment -100, presentValue 500,
		// futureValue 0: ratio -1000 / -500 = 2, about 7.27 periods. A zero rate divides the total
		// by the payment.
		if (rate == 0.0)
		{
			return -(presentValue + futureValue) / payment;
		}
		double ratio = (payment * (1.0 + rate * type) / rate - futureValue) / (presentValue + payment * (1.0 + rate * type) / rate);
		return Math.Log(ratio, 1.0 + rate);
	}

	internal static object CompoundValueObject(double cost, double salvage, double life, double period, double month)
	{
		// Fixed-declining-balance depreciation in which month is the number of months in the first
		// year and period life + 1 is the final partial year. A period past life + 1, or past life
		// when the first year is a full 12 months, returns NumError.
		if (period > life + 1.0)
		{
			return FormulaToken2.NumError;
		}
		if (period > life && month == 12.0)
		{
			return FormulaToken2.NumError;
		}
		// Returning here keeps salvage / cost from dividing by zero.
		if (cost == 0.0)
		{
			return 0.0;
		}
		double rate = 1.0 - Math.Pow(salvage / cost, 1.0 / life);
		// The rate is rounded half up to three decimals: cost 1000000, salvage 100000 and life 6
		// give 0.3187, rounded to 0.319.
		rate = Math.Floor(rate * 1000.0 + 0.5) / 1000.0;
		double total = cost * rate * month / 12.0;
		// The first year is prorated by month / 12: with month 7 that is 186083.33, and period 2
		// gives (1000000 - 186083.33) * 0.319, about 259639.42. A period of 1 or less scales the
		// first year's amount by period.
		if (period <= 1.0)
		{
			return total * period;
		}
		for (int index = 2; index < period; index++)
		{
			total += (cost - total) * rate;
		}
		// The year after life charges only the 12 - month months that the first year left out.
		if (period > life)
		{
			return (cost - total) * rate * (12.0 - month) / 12.0;
		}
		return (cost - total) * rate;
	}

	internal static object ProjectedValueObject(double cost, double salvage, double life, double period, double factor)
	{
		// Declining balance at factor / life per period, never taking the book value below
		// salvage. period is rounded half up to a whole count, and for a fractional period the
		// last amount is reduced by the distance. Cost 2400, salvage 300, life 10, factor 2:
		// period 1 gives 480, period 2 gives 384, and period 1.5 gives 384 - 384 * 0.5 = 192.
		if (period >= life + 1.0)
		{
			return FormulaToken2.NumError;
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
	/// Sums the depreciation for the periods after startPeriod up to the rounded end. Unless
	/// noSwitch is set, a period takes straight-line when that is larger.
	/// </summary>
	internal static double AnnuityValue(double cost, double salvage, double life, double startPeriod, double endPeriod, double factor, bool noSwitch)
	{
		// An endPeriod past life + 1 gives 0. The straight-line amount spreads what is left above
		// salvage over the remaining life, at least one period. With cost 2400, salvage 300, life
		// 10, factor 2 and startPeriod 0, endPeriod 1 gives 480; endPeriod 1.5 rounds to 2
		// periods, sums 864, then subtracts half of 384 for 672.
		if (endPeriod > life + 1.0)
		{
			return 0.0;
		}
		double rate = factor / life;
		double total = 0.0;
		double result = 0.0;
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
				result += depreciation;
			}
			total += depreciation;
		}
		return result - depreciation * (lastPeriod - endPeriod);
	}

	internal static object DiscountRate(DateTime settlement, DateTime maturity, double price, double redemption, int basis)
	{
		// (1 - price / redemption) scaled by year length over days: 98.75 against 100 over 90 days
		// on basis 2 gives 0.05.
		if (price <= 0.0)
		{
			return FormulaToken2.NumError;
		}
		if (redemption <= 0.0)
		{
			return FormulaToken2.NumError;
		}
		if (basis < 0 || basis > 4)
		{
			return FormulaToken2.NumError;
		}
		if (settlement >= maturity)
		{
			return FormulaToken2.NumError;
		}
		double yearDays = YearBasisDays(settlement, maturity, basis);
		double days = DayCount(settlement, maturity, 1, basis);
		double ratio = 1.0 - price / redemption;
		double result = ratio * yearDays / days;
		return result;
	}

	internal static object PowerOfRate(double fractionalDollar, double fraction)
	{
		// The fractional part is read as a count of 1/fraction units. For 1.02 with fraction 16,
		// 10 ^ ceil(log10 16) = 100, so 0.02 / 16 * 100 = 0.125 and the result is 1.125. The int
		// cast truncates toward zero and % keeps the sign of its left operand, so both parts of a
		// negative value carry its sign.
		if (fraction < 0.0)
		{
			return FormulaToken2.NumError;
		}
		if (fraction == 0.0)
		{
			return FormulaToken2.DivisionByZero;
		}
		double whole = (int)fractionalDollar;
		double remainder = fractionalDollar % 1.0;
		double result = whole + remainder / fraction * Math.Pow(10.0, Math.Ceiling(Math.Log10(fraction)));
		return result;
	}

	internal static object LogOfRate(double decimalDollar, double fraction)
	{
		// Reverses PowerOfRate: 1.125 with fraction 16 gives 1 + 0.125 * 16 / 100 = 1.02.
		if (fraction < 0.0)
		{
			return FormulaToken2.NumError;
		}
		if (fraction == 0.0)
		{
			return FormulaToken2.DivisionByZero;
		}
		double whole = (int)decimalDollar;
		double remainder = decimalDollar % 1.0;
		double result = whole + remainder * fraction / Math.Pow(10.0, Math.Ceiling(Math.Log10(fraction)));
		return result;
	}

	internal static object EffectiveRate(double nominalRate, int periods)
	{
		// Compounds the nominal rate over periods: 0.12 over 12 periods gives 1.01 ^ 12 - 1, about
		// 0.1268.
		if (nominalRate <= 0.0)
		{
			return FormulaToken2.NumError;
		}
		if (periods < 1)
		{
			return FormulaToken2.NumError;
		}
		double result = Math.Pow(1.0 + nominalRate / periods, (double)periods) - 1.0;
		return result;
	}

	internal static object NominalRate(double effectiveRate, int periods)
	{
		// Reverses EffectiveRate: 0.126825 over 12 periods gives back 0.12.
		if (effectiveRate <= 0.0)
		{
			return FormulaToken2.NumError;
		}
		if (periods < 1)
		{
			return FormulaToken2.NumError;
		}
		double root = Math.Pow(effectiveRate + 1.0, 1.0 / periods);
		double result = (root - 1.0) * periods;
		return result;
	}

	internal static object InterestRate(DateTime settlement, DateTime maturity, double investment, double redemption, int basis)
	{
		// Simple rate: the gain over the investment, scaled by year length over days.
		if (investment <= 0.0)
		{
			return FormulaToken2.NumError;
		}
		if (redemption <= 0.0)
		{
			return FormulaToken2.NumError;
		}
		if (basis < 0 || basis > 4)
		{
			return FormulaToken2.NumError;
		}
		if (settlement >= maturity)
		{
			return FormulaToken2.NumError;
		}
		double yearDays = YearBasisDays(settlement, maturity, basis);
		double days = DayCount(settlement, maturity, 1, basis);
		double result = (redemption - investment) / investment * yearDays / days;
		return result;
	}

	internal static object AmountReceived(DateTime settlement, DateTime maturity, double investment, double discount, int basis)
	{
		// Amount at maturity for an investment bought at a discount: 1000 at 0.05 over 90 days on
		// basis 2 gives 1000 / 0.9875, about 1012.66.
		if (investment <= 0.0)
		{
			return FormulaToken2.NumError;
		}
		if (discount <= 0.0)
		{
			return FormulaToken2.NumError;
		}
		if (basis < 0 || basis > 4)
		{
			return FormulaToken2.NumError;
		}
		if (settlement >= maturity)
		{
			return FormulaToken2.NumError;
		}
		double yearDays = YearBasisDays(settlement, maturity, basis);
		double days = DayCount(settlement, maturity, 1, basis);
		double discountFactor = discount * days / yearDays;
		double result = investment / (1.0 - discountFactor);
		return result;
	}

	internal static double CompoundGrowthFactor(double principal, double[] schedule)
	{
		// Applies each rate in turn: 1000 with 0.1 then 0.05 gives 1155. An empty schedule returns
		// principal unchanged.
		for (int i = 0; i < schedule.Length; i++)
		{
			double rate = schedule[i];
			principal *= 1.0 + rate;
		}
		return principal;
	}

	internal static double RateSeriesValue(double rate, double periods, double presentValue, double startPeriod, double endPeriod, double type)
	{
		// Replays the level-payment schedule from CashFlowSolve and sums the interest of periods
		// from startPeriod to endPeriod (cut to an int), returning the sum negated. Rate 0.1, 2
		// periods, 1000, type 0, periods 1 to 2: 100 + 52.38, so -152.38. Type 1 applies the first
		// payment before any interest and starts counting at period 2.
		double principal = 0.0;
		double total = 0.0;
		double interest = 0.0;
		double payment = CashFlowSolve(rate, periods, presentValue, 0.0, type);
		int period = 1;
		if (type == 1.0)
		{
			presentValue += payment;
			period++;
		}
		for (; period <= (int)endPeriod; period++)
		{
			interest = presentValue * rate;
			principal = payment + interest;
			presentValue += principal;
			if (startPeriod <= period)
			{
				total += interest;
			}
		}
		return -total;
	}

	internal static double PresentValueOfSeries(double rate, double period, double periods, double presentValue)
	{
		// Interest under equal principal repayments: the balance after period repayments times
		// rate, negated. Rate 0.1, period 1, 4 periods and 1000 give -75; period 0 gives -100.
		double payment = presentValue / periods;
		return -(presentValue - payment * period) * rate;
	}

	internal static double SeriesAdjustedValue(double rate, double periods, double presentValue, double startPeriod, double endPeriod, double type)
	{
		// Payments over the range minus the interest over it leaves the principal repaid. In the
		// RateSeriesValue example, 2 * -576.19 - (-152.38) = -1000, the whole loan.
		double interest = RateSeriesValue(rate, periods, presentValue, startPeriod, endPeriod, type);
		return (endPeriod - startPeriod + 1.0) * CashFlowSolve(rate, periods, presentValue, 0.0, type) - interest;
	}

	internal static double WeightedSeriesSum(double rate, double[] values)
	{
		// Discounts values[i] by i + 1 periods, so the first value is already one period out: 110
		// and 121 at 0.1 give 100 + 100 = 200. An empty array gives 0.
		double discount = rate + 1.0;
		double result = 0.0;
		for (int i = 0; i < values.Length; i++)
		{
			result += values[i] / discount;
			discount *= rate + 1.0;
		}
		return result;
	}

	/// <summary>
	/// Values are split by sign while keeping their period positions in each list. The positive and
	/// negative series are then discounted over the full series length.
	/// </summary>
	internal static object InternalRateOfReturn(double[] values, double financeRate, double reinvestRate)
	{
		// At least one negative and one non-negative value are needed, and zeros count on the
		// positive side; otherwise the DivisionByZero token is returned.
		int negativeCount = 0;
		for (int i = 0; i < values.Length; i++)
		{
			if (values[i] < 0.0)
			{
				negativeCount++;
			}
		}
		if (negativeCount == 0)
		{
			return FormulaToken2.DivisionByZero;
		}
		if (negativeCount == values.Length)
		{
			return FormulaToken2.DivisionByZero;
		}
		double[] positives = new double[values.Length];
		double[] negatives = new double[values.Length];
		int positiveIndex = 0;
		int negativeIndex = 0;
		for (int j = 0; j < values.Length; j++)
		{
			if (values[j] < 0.0)
			{
				negatives[j] = values[j];
			}
			else
			{
				positives[j] = values[j];
			}
		}
		// Positives are grown to the end of the series and negatives are brought to its start. For
		// -1000, 600, 600 at 0.1 for both rates: 946.66 * 1.331 is 1260 and -909.09 * 1.1 is
		// -1000, so (1260 / 1000) ^ (1 / 2) - 1, about 0.1225.
		double numerator = -WeightedSeriesSum(reinvestRate, positives) * Math.Pow(1.0 + reinvestRate, (double)positives.Length);
		double denominator = WeightedSeriesSum(financeRate, negatives) * (1.0 + financeRate);
		return Math.Pow(numerator / denominator, 1.0 / (double)(values.Length - 1)) - 1.0;
	}
}

/*
 * Computes spreadsheet-style financial results from doubles and dates. It covers day counts under
 * five bases, coupon schedules, bond prices, yields and durations, accrued interest,
 * discount-security values, depreciation schedules, and annuity and cash-flow functions. Basis 0
 * counts US 30/360, 1 actual days over the actual year length, 2 actual days over 360, 3 actual
 * days over 365, and 4 European 30/360, as chosen in DayCount and YearBasis. Coupon dates come
 * from stepping back from maturity in steps of 12/frequency months. Most object-returning methods
 * check their inputs first and return an ErrorValue2 on failure, while private helpers assume
 * checked input; the class has no fields, so calls share no state.
 */
using System;

internal class FinancialCalculator
{
    /// <summary>
    /// Rounds to the nearest whole number with halves moved away from zero: 2.5 gives floor(3.0) =
    /// 3 and -2.5 gives ceiling(-3.0) = -3, where Math.Round's default banker's rounding would give
    /// 2 and -2.
    /// </summary>
    private static double RoundHalfAway(double value)
    {
        if (value > 0d)
        {
            return Math.Floor(value + 0.5);
        }
        return Math.Ceiling(value - 0.5);
    }

    /// <summary>
    /// Whole days taken from TimeSpan.Days, so any time-of-day part is truncated, and the result is
    /// negative when end precedes start.
    /// </summary>
    private static double DaysBetween(DateTime start, DateTime end)
    {
        return end.Subtract(start).Days;
    }

    /// <summary>
    /// Plain 30/360 formula with no day adjustment; callers first move days to 30 where their rule
    /// says so. Example: 30 Jan to 30 Mar of one year gives 0 * 360 + 2 * 30 + 0 = 60.
    /// </summary>
    private static double Days360Raw(int startYear, int startMonth, int startDay, int endYear, int endMonth, int endDay)
    {
        double years = endYear - startYear;
        double months = endMonth - startMonth;
        double days = endDay - startDay;
        return years * 360d + months * 30d + days;
    }

    /// <summary>
    /// Counts days as if every year had 365 days. A February end past the 28th is moved to the
    /// 28th, so the start's month and day exist in any year. Whole years count 365 each, and the
    /// rest is actual days from the start's month and day in the end year to the end. Example: 15
    /// Mar 2022 to 10 Feb 2024 gives 2 * 365 + (15 Mar 2024 to 10 Feb 2024 = -34) = 696, one less
    /// than the 697 actual days because 29 Feb 2024 is left out.
    /// </summary>
    private static double Days365(DateTime start, DateTime end)
    {
        DateTime from = start;
        DateTime to = end;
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
    /// US 30/360 day count. With method 0, the end day becomes 30 only in two cases: the end is the
    /// last day of February and the start is too, or the end is the 31st and the start day is 30 or
    /// 31. With method 1, both of those moves happen whatever the start is. Example, method 1: 31
    /// Jan 2023 to 28 Feb 2023 becomes day 30 to day 30, giving 30.
    /// </summary>
    private static double Days360Us(DateTime start, DateTime end, byte method)
    {
        int endDay = end.Day;
        int startDay = start.Day;
        if (IsLastDayOfFebruary(end) && (IsLastDayOfFebruary(start) || method == 1))
        {
            endDay = 30;
        }
        // The test reads start.Day, the unadjusted day, so a start on the 30th or the 31st both
        // qualify.
        if (endDay == 31 && (start.Day >= 30 || method == 1))
        {
            endDay = 30;
        }
        if (start.Day == 31)
        {
            startDay = 30;
        }
        // A start on the last day of February (the 28th, or the 29th in a leap year) counts as day
        // 30. Example, method 0: 28 Feb 2023 to 31 Mar 2023 keeps the end at 31 and gives 30 + (31
        // - 30) = 31.
        if (IsLastDayOfFebruary(start))
        {
            startDay = 30;
        }
        return Days360Raw(start.Year, start.Month, startDay, end.Year, end.Month, endDay);
    }

    /// <summary>
    /// European 30/360: any 31st, at either end, becomes the 30th, with no February rule. Example:
    /// 31 Jan to 31 Mar of one year gives 2 * 30 + (30 - 30) = 60.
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
        return Days360Raw(start.Year, start.Month, startDay, end.Year, end.Month, endDay);
    }

    private static bool IsLastDayOfFebruary(DateTime date)
    {
        if (date.Month != 2)
        {
            return false;
        }
        return IsLastDayOfMonth(date);
    }

    private static bool IsLastDayOfMonth(DateTime date)
    {
        int lastDay = LastDayOfMonth(date.Year, date.Month);
        return lastDay == date.Day;
    }

    /// <summary>
    /// Basis 1 gives 365 or 366 from the date's own calendar year. Other bases go to YearBasis with
    /// a zero-length span, which gives 365 for basis 3 and 360 for the rest.
    /// </summary>
    private static double DaysInYear(DateTime date, int basis)
    {
        if (basis != 1)
        {
            return YearBasis(date, date, basis);
        }
        if (!IsLeapYear((double)date.Year))
        {
            return 365d;
        }
        return 366d;
    }

    /// <summary>
    /// Gregorian rule: a year divisible by 4 is leap unless divisible by 100 and not by 400, so
    /// 2000 is leap and 1900 is not.
    /// </summary>
    private static bool IsLeapYear(double year)
    {
        if (year % 4d != 0d)
        {
            return false;
        }
        if (year % 100d != 0d)
        {
            return true;
        }
        return year % 400d == 0d;
    }

    /// <summary>
    /// Year length used as the divisor of a day count. For basis 1 over a span of at most one year,
    /// it is 366 when IncludesLeapDay says so and 365 otherwise. Over a longer span it averages the
    /// actual days of every calendar year touched. Example: 1 Jun 2020 to 1 Jun 2022 touches 2020
    /// to 2022, 1096 days over 3 years, about 365.33. Bases 0, 2 and 4 and any unknown value give
    /// 360; basis 3 gives 365.
    /// </summary>
    private static double YearBasis(DateTime start, DateTime end, int basis)
    {
        switch (basis)
        {
            case 0:
                return 360d;
            case 1:
                if (IsWithinOneYear(start, end))
                {
                    if (!IncludesLeapDay(start, end))
                    {
                        return 365d;
                    }
                    return 366d;
                }
                double years = end.Year - start.Year + 1;
                double days = DaysBetween(new DateTime(start.Year, 1, 1), new DateTime(end.Year + 1, 1, 1));
                return days / years;
            case 2:
                return 360d;
            case 3:
                return 365d;
            case 4:
                return 360d;
            default:
                return 360d;
        }
    }

    /// <summary>
    /// Day count between two dates by basis. actualFlag 1 makes bases 2 and 3 use actual days; any
    /// other flag sends basis 2 to US 30/360 and basis 3 to Days365. Every call in this class
    /// passes 1. An unknown basis gives 0.
    /// </summary>
    private static double DayCount(DateTime start, DateTime end, byte actualFlag, int basis)
    {
        switch (basis)
        {
            case 0:
                return Days360Us(start, end, (byte)0);
            case 1:
                return DaysBetween(start, end);
            case 2:
                if (actualFlag != 1)
                {
                    return Days360Us(start, end, (byte)0);
                }
                return DaysBetween(start, end);
            case 3:
                if (actualFlag != 1)
                {
                    return Days365(start, end);
                }
                return DaysBetween(start, end);
            case 4:
                return Days360European(start, end);
            default:
                return 0d;
        }
    }

    /// <summary>
    /// True when end is at most one year after start by month and day. That means the same calendar
    /// year, or the next year with end's month and day not later than start's. Example: 15 Mar 2023
    /// to 15 Mar 2024 is true; to 16 Mar 2024 it is false.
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
    /// Decides on a 366-day year for basis 1. A span inside one leap year counts even if it misses
    /// 29 Feb, and so does an end on 29 Feb; every other case is left to SpansLeapDay.
    /// </summary>
    private static bool IncludesLeapDay(DateTime start, DateTime end)
    {
        if (start.Year == end.Year && IsLeapYear((double)start.Year))
        {
            return true;
        }
        if (end.Month == 2 && end.Day == 29)
        {
            return true;
        }
        return SpansLeapDay(start, end);
    }

    /// <summary>
    /// Checks by month only whether a span runs from February or earlier to after February in a
    /// leap year. It handles spans within one year or across two consecutive years; spans over more
    /// calendar years give false. Example: 10 Nov 2023 to 5 Mar 2024 is true, because 2024 is leap
    /// and the end month is past February.
    /// </summary>
    private static bool SpansLeapDay(DateTime start, DateTime end)
    {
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
            return end.Month > 2;
        }
        if (end.Year != start.Year + 1)
        {
            return false;
        }
        if (IsLeapYear((double)start.Year))
        {
            return start.Month <= 2;
        }
        if (!IsLeapYear((double)end.Year))
        {
            return false;
        }
        return end.Month > 2;
    }

    /// <summary>
    /// Steps back from maturity by whole multiples of months (negative from the callers here) until
    /// it reaches a date on or before settlement, and returns that date. Each step is taken from
    /// maturity itself rather than from the last result, so a clamped day does not carry into later
    /// steps. Example, months -6: settlement 10 May 2023 and maturity 15 Jan 2025 pass 15 Jul 2024,
    /// 15 Jan 2024 and 15 Jul 2023, and return 15 Jan 2023.
    /// </summary>
    private static DateTime FindPreviousCouponDate(DateTime settlement, DateTime maturity, int months, int basis, double reserved, bool endOfMonth)
    {
        bool invalid;
        if (months > 0)
        {
            invalid = settlement < maturity;
        }
        else
        {
            invalid = maturity < settlement;
        }
        // With negative months, a maturity before settlement returns settlement unchanged rather
        // than a coupon date; with positive months the test is reversed.
        if (invalid)
        {
            return settlement;
        }
        DateTime date = maturity;
        int count = 1;
        while (date > settlement)
        {
            date = AddMonths(maturity, months * count++, basis, endOfMonth);
            // Only months of zero reach this: the step then returns maturity itself, and
            // settlement is returned instead of looping forever.
            if (date >= maturity)
            {
                return settlement;
            }
        }
        return date;
    }

    /// <summary>
    /// Same walk as FindPreviousCouponDate, but returns the date one step later, the first schedule
    /// date after settlement. When settlement falls exactly on a schedule date, the previous search
    /// returns that date and this one returns the next date toward maturity. Example: settlement 15
    /// Jul 2023 with maturity 15 Jan 2025 gives 15 Jul 2023 and 15 Jan 2024.
    /// </summary>
    private static DateTime FindNextCouponDate(DateTime settlement, DateTime maturity, int months, int basis, double reserved, bool endOfMonth)
    {
        bool invalid;
        if (months > 0)
        {
            invalid = settlement < maturity;
        }
        else
        {
            invalid = maturity < settlement;
        }
        if (invalid)
        {
            return settlement;
        }
        DateTime date = maturity;
        DateTime previous = maturity;
        int count = 1;
        while (date > settlement)
        {
            previous = date;
            date = AddMonths(maturity, months * count++, basis, endOfMonth);
            if (date >= maturity)
            {
                return previous;
            }
        }
        return previous;
    }

    /// <summary>
    /// Turns frequency into a negative step of 12/frequency months: 1 gives -12, 2 gives -6, 4
    /// gives -3. Month-end stepping is requested only when settlement is the last day of its month,
    /// and AddMonths applies it only when maturity is a month end too. Example: settlement 31 Mar
    /// 2024, maturity 30 Jun 2025 and frequency 2 step through 31 Dec 2024 and 30 Jun 2024 to 31
    /// Dec 2023; without month-end stepping the December dates would be the 30th.
    /// </summary>
    private static DateTime GetPreviousCouponDate(DateTime settlement, DateTime maturity, int frequency, int basis)
    {
        bool endOfMonth = LastDayOfMonth(settlement.Year, settlement.Month) == settlement.Day;
        int months = -12 / frequency;
        return FindPreviousCouponDate(settlement, maturity, months, basis, 0d, endOfMonth);
    }

    /// <summary>
    /// Actual days in the coupon period holding settlement, from the previous schedule date to the
    /// next. Used for basis 1, where period length varies. Example: 15 Jan to 15 Jul 2023 gives
    /// 181.
    /// </summary>
    private static double CouponPeriodDays(DateTime settlement, DateTime maturity, int frequency)
    {
        DateTime previous = GetPreviousCouponDate(settlement, maturity, frequency, 1);
        DateTime next = GetNextCouponDate(settlement, maturity, frequency, 1);
        return DaysBetween(previous, next);
    }

    private static DateTime GetNextCouponDate(DateTime settlement, DateTime maturity, int frequency, int basis)
    {
        bool endOfMonth = LastDayOfMonth(settlement.Year, settlement.Month) == settlement.Day;
        int months = -12 / frequency;
        return FindNextCouponDate(settlement, maturity, months, basis, 0d, endOfMonth);
    }

    /// <summary>
    /// December returns 31 directly, since month + 1 would be 13, which the DateTime constructor
    /// rejects.
    /// </summary>
    private static int LastDayOfMonth(int year, int month)
    {
        if (month != 12)
        {
            DateTime firstOfNext = new DateTime(year, month + 1, 1);
            return firstOfNext.AddDays(-1d).Day;
        }
        return 31;
    }

    /// <summary>
    /// DateTime.AddMonths clamps the day to the target month's length. Without endOfMonth, repeated
    /// steps keep the clamped day: 31 Aug minus 6 months is 28 Feb in a common year, and a further
    /// -6 gives 28 Aug. With endOfMonth, a date at month end stays at month end.
    /// </summary>
    private static DateTime AddMonths(DateTime date, int months, int basis, bool endOfMonth)
    {
        DateTime result = date.AddMonths(months);
        if (endOfMonth && IsLastDayOfMonth(date))
        {
            return new DateTime(result.Year, result.Month, DateTime.DaysInMonth(result.Year, result.Month));
        }
        return result;
    }

    /// <summary>
    /// Accrued interest from issue to settlement for a security whose first coupon falls on
    /// firstInterest. It is par * rate / frequency times the number of coupon periods elapsed,
    /// taken as a fraction. Example: par 1000, rate 0.1, frequency 2 and half a period elapsed give
    /// 1000 * 0.1 / 2 * 0.5 = 25.
    /// </summary>
    internal static object CalculateBondYield(DateTime issue, DateTime firstInterest, DateTime settlement, double rate, double par, int frequency, int basis)
    {
        if (rate <= 0d)
        {
            return ErrorValue2.NotAvailable;
        }
        if (par <= 0d)
        {
            return ErrorValue2.NotAvailable;
        }
        if (frequency != 1 && frequency != 2 && frequency != 4)
        {
            return ErrorValue2.NotAvailable;
        }
        if (basis < 0 || basis > 4)
        {
            return ErrorValue2.NotAvailable;
        }
        if (issue >= settlement)
        {
            return ErrorValue2.NotAvailable;
        }
        int months = 12 / frequency;
        DateTime periodStart;
        // periodStart is the schedule date that opens the period in which accrual runs. After
        // firstInterest, the schedule is anchored on settlement and stepped back until it is on or
        // before firstInterest. Otherwise periodStart is one regular period before firstInterest.
        if (settlement > firstInterest)
        {
            periodStart = GetPreviousCouponDate(firstInterest, settlement, frequency, basis);
        }
        else
        {
            periodStart = AddMonths(firstInterest, -months, basis, false);
        }
        // Accrual cannot begin before issue, so the later of issue and periodStart is used.
        DateTime accrualStart = issue > periodStart ? issue : periodStart;
        double days = DayCount(accrualStart, settlement, (byte)1, basis);
        // Regular period length from periodStart to firstInterest under the basis. When
        // periodStart is not before firstInterest, this returns an error, which is handed back to
        // the caller.
        object periodDays = CalculateDiscountValue(periodStart, firstInterest, frequency, basis);
        if (periodDays is ErrorValue2)
        {
            return periodDays;
        }
        double length = (double)periodDays;
        double total = days / length;
        // When issue precedes periodStart, the stretch from issue to periodStart adds its own
        // fraction of a period; in this branch accrualStart equals periodStart. Basis 0 counts
        // that stretch with US 30/360 less one day.
        if (periodStart > issue)
        {
            if (basis != 0)
            {
                days = DayCount(issue, accrualStart, (byte)1, basis);
            }
            else
            {
                byte method = issue > periodStart ? (byte)0 : (byte)1;
                days = Days360Us(issue, accrualStart, method) - 1d;
            }
            // The divisor is the full period length for basis 0, 365/frequency for basis 3, and
            // the period length less 2 for the other bases. The casts cannot fail, because the
            // same call already succeeded above with the same arguments.
            if (basis == 0)
            {
                length = (double)CalculateDiscountValue(periodStart, firstInterest, frequency, basis);
            }
            else if (basis == 3)
            {
                length = 365d / frequency;
            }
            else
            {
                length = (double)CalculateDiscountValue(periodStart, firstInterest, frequency, basis) - 2d;
            }
            total += days / length;
        }
        return par * rate / frequency * total;
    }

    /// <summary>
    /// Simple interest from issue to settlement: par * rate * days / year length. Example, basis 0:
    /// par 1000, rate 0.05, 1 Jan to 1 Jul 2023 gives 1000 * 0.05 * 180 / 360 = 25.
    /// </summary>
    internal static object DiscountedValue(DateTime issue, DateTime settlement, double rate, double par, int basis)
    {
        if (rate <= 0d)
        {
            return ErrorValue2.NotAvailable;
        }
        if (par <= 0d)
        {
            return ErrorValue2.NotAvailable;
        }
        if (issue >= settlement)
        {
            return ErrorValue2.NotAvailable;
        }
        if (basis < 0 || basis > 4)
        {
            return ErrorValue2.NotAvailable;
        }
        double days = DayCount(issue, settlement, (byte)1, basis);
        double yearDays = YearBasis(issue, settlement, basis);
        return par * rate * days / yearDays;
    }

    /// <summary>
    /// For bases 1 and 3 in a leap year, a date on 28 or 29 February becomes 28 February, so 29 Feb
    /// counts like the 28th in the first-period day count. Other dates and bases pass through
    /// unchanged.
    /// </summary>
    private static DateTime NormalizeLeapFebruary(DateTime date, int basis)
    {
        if ((basis == 1 || basis == 3) && IsLeapYear((double)date.Year) && date.Month == 2 && date.Day >= 28)
        {
            return new DateTime(date.Year, date.Month, 28);
        }
        return date;
    }

    /// <summary>
    /// Multiplier for the straight rate, chosen from the whole number of periods: 3 or 4 give 1.5,
    /// 5 or 6 give 2, more than 6 give 2.5, anything else 1.
    /// </summary>
    private static double DepreciationCoefficient(double life)
    {
        if (life >= 3d && life <= 4d)
        {
            return 1.5;
        }
        if (life >= 5d && life <= 6d)
        {
            return 2d;
        }
        if (life > 6d)
        {
            return 2.5;
        }
        return 1d;
    }

    /// <summary>
    /// Declining-balance depreciation for one period. The rate is scaled by
    /// DepreciationCoefficient, the first period is prorated from purchase to firstPeriod, and
    /// results are rounded half away from zero. Period 0 returns the first-period amount; later
    /// periods run DegressivePeriodDepreciation on the cost left after it.
    /// </summary>
    internal static object CalculateDiscountedCashFlow(double cost, DateTime purchased, DateTime firstPeriod, double salvage, double period, double rate, int basis)
    {
        if (cost < 0d)
        {
            return ErrorValue2.NotAvailable;
        }
        if (salvage < 0d)
        {
            return ErrorValue2.NotAvailable;
        }
        if (salvage >= cost)
        {
            return ErrorValue2.NotAvailable;
        }
        if (period < 0d)
        {
            return ErrorValue2.NotAvailable;
        }
        if (purchased >= firstPeriod)
        {
            return ErrorValue2.NotAvailable;
        }
        if (rate < 0d)
        {
            return ErrorValue2.NotAvailable;
        }
        if (basis == 2)
        {
            return ErrorValue2.NotAvailable;
        }
        // life is 1/rate. Lives strictly between 0 and 3, or strictly between 4 and 5, are
        // rejected. A rate of 0 gives an infinite life, which passes both checks.
        double life = 1d / rate;
        if (life > 0d && life < 3d)
        {
            return ErrorValue2.NotAvailable;
        }
        if (life > 4d && life < 5d)
        {
            return ErrorValue2.NotAvailable;
        }
        // Example: rate 0.15 gives life 6.67, periods = 7, coefficient 2.5 and a degressive rate
        // of 0.375.
        double periods = Math.Ceiling(1d / rate);
        if (period > periods)
        {
            return 0;
        }
        double coefficient = DepreciationCoefficient(periods);
        double degressiveRate = rate * coefficient;
        double yearDays = DaysInYear(purchased, basis);
        DateTime start = NormalizeLeapFebruary(purchased, basis);
        DateTime end = NormalizeLeapFebruary(firstPeriod, basis);
        // Example: cost 2400, bought 19 Aug 2008, first period ending 31 Dec 2008, basis 1: 134
        // days over 366, times 0.375 and 2400, is about 329.51, which rounds to 330.
        double days = DayCount(start, end, (byte)1, basis);
        double firstDepreciation = days / yearDays * degressiveRate * cost;
        // A prorated first period adds one period to the schedule. If the first period counts zero
        // days, which 30/360 can give, a full year at the degressive rate is used instead and no
        // period is added.
        double depreciation = firstDepreciation != 0d ? firstDepreciation : cost * degressiveRate;
        double totalPeriods = firstDepreciation != 0d ? periods + 1d : periods;
        double depreciable = cost - salvage;
        double amount = depreciation > depreciable ? depreciable : depreciation;
        double rounded = RoundHalfAway(amount);
        // Example continued, salvage 300, period 1: the cost left is 2400 - 330 = 2070, one step
        // takes 2070 * 0.375 = 776.25, and that rounds to 776.
        if (period != 0d)
        {
            return DegressivePeriodDepreciation(1d, 0d, degressiveRate, cost - rounded, totalPeriods, period, salvage);
        }
        return rounded;
    }

    /// <summary>
    /// Treats two doubles as equal when they differ by less than 0.0001.
    /// </summary>
    private static bool AreClose(double first, double second)
    {
        double tolerance = 0.0001;
        return Math.Abs(first - second) < tolerance;
    }

    /// <summary>
    /// Recursive walk, one call per period. Each call raises currentPeriod by one, takes that
    /// period's amount from remaining, and repeats until currentPeriod passes targetPeriod; it then
    /// returns the last amount, rounded. remaining and rate carry forward between calls. Example:
    /// with life 8, target 1 runs one step, with periodsLeft = 8 - 2 = 6.
    /// </summary>
    private static double DegressivePeriodDepreciation(double currentPeriod, double depreciation, double rate, double remaining, double life, double targetPeriod, double salvage)
    {
        if (currentPeriod > targetPeriod)
        {
            return RoundHalfAway(depreciation);
        }
        currentPeriod++;
        // When two periods are left, half the remaining value is taken and rate becomes 1, so the
        // next step takes everything down to salvage through the clamp below. With life 8 this
        // happens at the fifth step, where periodsLeft = 8 - 6 = 2.
        double periodsLeft = life - currentPeriod;
        double amount = AreClose(periodsLeft, 2d) ? remaining * 0.5 : remaining * rate;
        rate = AreClose(periodsLeft, 2d) ? 1d : rate;
        // Once the amount would take the balance under salvage, it is clamped to the excess.
        if (remaining - amount < salvage)
        {
            // A remaining value already under salvage yields 0 rather than a negative amount.
            depreciation = remaining - salvage < 0d ? 0d : remaining - salvage;
        }
        else
        {
            depreciation = amount;
        }
        remaining -= depreciation;
        return DegressivePeriodDepreciation(currentPeriod, depreciation, rate, remaining, life, targetPeriod, salvage);
    }

    /// <summary>
    /// Straight-line depreciation with a prorated first period. The first amount is days / year
    /// length * rate * cost, capped at cost - salvage; later periods take rate * cost each until
    /// cost - salvage is used up. Nothing is rounded, and life is not range-checked. A period above
    /// totalPeriods gives 0.
    /// </summary>
    internal static object CalculateTreasuryYield(double cost, DateTime purchased, DateTime firstPeriod, double salvage, double period, double rate, int basis)
    {
        if (cost < 0d)
        {
            return ErrorValue2.NotAvailable;
        }
        if (salvage < 0d)
        {
            return ErrorValue2.NotAvailable;
        }
        if (salvage >= cost)
        {
            return ErrorValue2.NotAvailable;
        }
        if (period < 0d)
        {
            return ErrorValue2.NotAvailable;
        }
        if (purchased >= firstPeriod)
        {
            return ErrorValue2.NotAvailable;
        }
        if (rate < 0d)
        {
            return ErrorValue2.NotAvailable;
        }
        if (basis == 2)
        {
            return ErrorValue2.NotAvailable;
        }
        double periods = Math.Ceiling(1d / rate);
        double yearDays = DaysInYear(purchased, basis);
        DateTime start = NormalizeLeapFebruary(purchased, basis);
        DateTime end = NormalizeLeapFebruary(firstPeriod, basis);
        double days = DayCount(start, end, (byte)1, basis);
        // Example: cost 2400, rate 0.15 and 134 of 366 days give about 131.80 for period 0.
        double firstDepreciation = days / yearDays * rate * cost;
        double depreciation = firstDepreciation != 0d ? firstDepreciation : cost * rate;
        double totalPeriods = firstDepreciation != 0d ? periods + 1d : periods;
        double depreciable = cost - salvage;
        double amount = depreciation > depreciable ? depreciable : depreciation;
        if (period > totalPeriods)
        {
            return 0d;
        }
        if (period != 0d)
        {
            // Later periods start from cost - salvage - first amount. Example continued, salvage
            // 300: 1968.20 is left, and period 1 takes the full 360.
            return LinearPeriodDepreciation(1d, rate * cost, cost - salvage - amount, period);
        }
        return amount;
    }

    /// <summary>
    /// Recursive walk. Each call caps the amount at what is left and lowers the balance, and the
    /// capped amount carries into the next call, so once the balance runs out every later period
    /// gives 0. Example: remaining 100 and amount 360 take 100 and leave 0; the next period takes
    /// min(100, 0) = 0.
    /// </summary>
    private static double LinearPeriodDepreciation(double currentPeriod, double depreciation, double remaining, double targetPeriod)
    {
        if (currentPeriod > targetPeriod)
        {
            return depreciation;
        }
        depreciation = depreciation > remaining ? remaining : depreciation;
        double left = remaining - depreciation;
        remaining = left < 0d ? 0d : left;
        return LinearPeriodDepreciation(currentPeriod + 1d, depreciation, remaining, targetPeriod);
    }

    /// <summary>
    /// After the checks, returns CalculateDuration with modified false: the weighted average time
    /// to the bond's cash flows, in years.
    /// </summary>
    internal static object ComputeAccrual(DateTime settlement, DateTime maturity, double coupon, double yield, int frequency, int basis)
    {
        if (frequency != 1 && frequency != 2 && frequency != 4)
        {
            return ErrorValue2.NotAvailable;
        }
        if (coupon < 0d)
        {
            return ErrorValue2.NotAvailable;
        }
        if (yield < 0d)
        {
            return ErrorValue2.NotAvailable;
        }
        if (settlement >= maturity)
        {
            return ErrorValue2.NotAvailable;
        }
        if (basis < 0 || basis > 4)
        {
            return ErrorValue2.NotAvailable;
        }
        return CalculateDuration(settlement, maturity, coupon, yield, frequency, basis, false);
    }

    /// <summary>
    /// Same checks, but passes modified true, so the duration is further divided by 1 + yield /
    /// frequency.
    /// </summary>
    internal static object ComputeYield(DateTime settlement, DateTime maturity, double coupon, double yield, int frequency, int basis)
    {
        if (frequency != 1 && frequency != 2 && frequency != 4)
        {
            return ErrorValue2.NotAvailable;
        }
        if (coupon < 0d)
        {
            return ErrorValue2.NotAvailable;
        }
        if (yield < 0d)
        {
            return ErrorValue2.NotAvailable;
        }
        if (settlement >= maturity)
        {
            return ErrorValue2.NotAvailable;
        }
        if (basis < 0 || basis > 4)
        {
            return ErrorValue2.NotAvailable;
        }
        return CalculateDuration(settlement, maturity, coupon, yield, frequency, basis, true);
    }

    /// <summary>
    /// Days from the previous coupon date to settlement: US 30/360 for basis 0, actual days for 1
    /// to 3, European 30/360 for 4. Example, basis 1: coupons on 15 Jan and 15 Jul with settlement
    /// 15 Mar 2023 give 59.
    /// </summary>
    internal static object CalculateAccruedValue(DateTime settlement, DateTime maturity, int frequency, int basis)
    {
        if (frequency != 1 && frequency != 2 && frequency != 4)
        {
            return ErrorValue2.NotAvailable;
        }
        if (settlement >= maturity)
        {
            return ErrorValue2.NotAvailable;
        }
        if (basis < 0 || basis > 4)
        {
            return ErrorValue2.NotAvailable;
        }
        double days = 0d;
        switch (basis)
        {
            case 0:
                days = Days360Us(GetPreviousCouponDate(settlement, maturity, frequency, basis), settlement, (byte)0);
                break;
            case 1:
            case 2:
            case 3:
                days = DaysBetween(GetPreviousCouponDate(settlement, maturity, frequency, basis), settlement);
                break;
            case 4:
                days = Days360European(GetPreviousCouponDate(settlement, maturity, frequency, basis), settlement);
                break;
        }
        return days;
    }

    /// <summary>
    /// Days in the coupon period holding settlement. Bases 0, 2 and 4 use a fixed 360/frequency,
    /// basis 3 uses 365/frequency, and basis 1 uses the actual length from CouponPeriodDays.
    /// Example: frequency 2 gives 180 under basis 0 and 182.5 under basis 3.
    /// </summary>
    internal static object CalculateDiscountValue(DateTime settlement, DateTime maturity, int frequency, int basis)
    {
        if (frequency != 1 && frequency != 2 && frequency != 4)
        {
            return ErrorValue2.NotAvailable;
        }
        if (settlement >= maturity)
        {
            return ErrorValue2.NotAvailable;
        }
        if (basis < 0 || basis > 4)
        {
            return ErrorValue2.NotAvailable;
        }
        double days = 0d;
        switch (basis)
        {
            case 0:
                days = 360d / frequency;
                break;
            case 1:
                days = CouponPeriodDays(settlement, maturity, frequency);
                break;
            case 2:
                days = 360d / frequency;
                break;
            case 3:
                days = 365d / frequency;
                break;
            case 4:
                days = 360d / frequency;
                break;
        }
        return days;
    }

    /// <summary>
    /// Days from settlement to the next coupon date. For basis 0, this is the period's 30/360
    /// length (method 1) less the 30/360 days already elapsed (method 0), not a direct count from
    /// settlement. Bases 1 to 3 use actual days and basis 4 European 30/360.
    /// </summary>
    internal static object CalculateDurationValue(DateTime settlement, DateTime maturity, int frequency, int basis)
    {
        if (frequency != 1 && frequency != 2 && frequency != 4)
        {
            return ErrorValue2.NotAvailable;
        }
        if (settlement >= maturity)
        {
            return ErrorValue2.NotAvailable;
        }
        if (basis < 0 || basis > 4)
        {
            return ErrorValue2.NotAvailable;
        }
        double days = 0d;
        switch (basis)
        {
            case 0:
                DateTime previous = GetPreviousCouponDate(settlement, maturity, frequency, basis);
                DateTime next = GetNextCouponDate(settlement, maturity, frequency, basis);
                double periodDays = Days360Us(previous, next, (byte)1);
                double elapsedDays = Days360Us(previous, settlement, (byte)0);
                days = periodDays - elapsedDays;
                break;
            case 1:
            case 2:
            case 3:
                days = DaysBetween(settlement, GetNextCouponDate(settlement, maturity, frequency, basis));
                break;
            case 4:
                days = Days360European(settlement, GetNextCouponDate(settlement, maturity, frequency, basis));
                break;
        }
        return days;
    }

    /// <summary>
    /// Day count floored at 0, so spans where end precedes start add nothing to the ratios that use
    /// it.
    /// </summary>
    private static double PositiveDayCount(DateTime start, DateTime end, int basis)
    {
        double days = DayCount(start, end, (byte)1, basis);
        if (days > 0d)
        {
            return days;
        }
        return 0d;
    }

    private static double PositiveDays360(DateTime start, DateTime end)
    {
        double days = Days360Us(start, end, (byte)1);
        if (days > 0d)
        {
            return days;
        }
        return 0d;
    }

    /// <summary>
    /// Basis 0 goes to 30/360 with method 1; every other basis goes through DayCount.
    /// </summary>
    private static double PositiveDaysByBasis(DateTime start, DateTime end, int basis)
    {
        if (basis == 0)
        {
            return PositiveDays360(start, end);
        }
        return PositiveDayCount(start, end, basis);
    }

    /// <summary>
    /// Steps from `from` toward target by months, each step taken from the last result, and returns
    /// the number of steps less one. Example, months 6: from 15 Mar 2023 to target 15 Mar 2024
    /// steps to 15 Sep 2023 and 15 Mar 2024, so 2 - 1 = 1. Equal dates give -1; with positive
    /// months, a target before from gives 0.
    /// </summary>
    private static double CountCouponPeriods(DateTime target, DateTime from, int months, int basis, bool endOfMonth)
    {
        bool targetIsMonthEnd = target.Day == LastDayOfMonth(target.Year, target.Month);
        bool adjust;
        // Month-end stepping follows target when target is a month end, in February, or on day 28
        // or earlier. Only on day 29 or 30 short of a month's end does it follow whether from is a
        // month end. Because steps build on the last result, this flag decides whether a month-end
        // day drifts to a clamped day.
        if (targetIsMonthEnd || target.Month == 2 || target.Day <= 28 || target.Day >= LastDayOfMonth(target.Year, target.Month))
        {
            adjust = targetIsMonthEnd;
        }
        else
        {
            adjust = from.Day == LastDayOfMonth(from.Year, from.Month);
        }
        bool invalid;
        if (months > 0)
        {
            invalid = target < from;
        }
        else
        {
            invalid = from < target;
        }
        double count = 0d;
        if (invalid)
        {
            return count;
        }
        DateTime date = from;
        while (date < target)
        {
            date = AddMonths(date, months, basis, adjust);
            count++;
        }
        return count - 1d;
    }

    /// <summary>
    /// After the checks, which require lastInterest &lt; settlement &lt; maturity, this calls
    /// CalculateOddLastPeriod with priceMode true. That takes the price branch there, with value
    /// used as the yield.
    /// </summary>
    internal static object ComputeStepYield(DateTime settlement, DateTime maturity, DateTime lastInterest, double rate, double value, int redemption, int frequency, int basis)
    {
        if (frequency != 1 && frequency != 2 && frequency != 4)
        {
            return ErrorValue2.NotAvailable;
        }
        if (rate < 0d)
        {
            return ErrorValue2.NotAvailable;
        }
        if (value < 0d)
        {
            return ErrorValue2.NotAvailable;
        }
        if (redemption < 0)
        {
            return ErrorValue2.NotAvailable;
        }
        if (maturity <= settlement)
        {
            return ErrorValue2.NotAvailable;
        }
        if (settlement <= lastInterest)
        {
            return ErrorValue2.NotAvailable;
        }
        if (basis < 0 || basis > 4)
        {
            return ErrorValue2.NotAvailable;
        }
        return CalculateOddLastPeriod(settlement, maturity, lastInterest, rate, value, redemption, frequency, basis, true);
    }

    /// <summary>
    /// Same checks, with priceMode false, so CalculateOddLastPeriod treats value as the clean price
    /// and returns the yield.
    /// </summary>
    internal static object ComputeStepPrice(DateTime settlement, DateTime maturity, DateTime lastInterest, double rate, double value, int redemption, int frequency, int basis)
    {
        if (frequency != 1 && frequency != 2 && frequency != 4)
        {
            return ErrorValue2.NotAvailable;
        }
        if (value < 0d)
        {
            return ErrorValue2.NotAvailable;
        }
        if (rate < 0d)
        {
            return ErrorValue2.NotAvailable;
        }
        if (redemption < 0)
        {
            return ErrorValue2.NotAvailable;
        }
        if (maturity <= settlement)
        {
            return ErrorValue2.NotAvailable;
        }
        if (settlement <= lastInterest)
        {
            return ErrorValue2.NotAvailable;
        }
        if (basis < 0 || basis > 4)
        {
            return ErrorValue2.NotAvailable;
        }
        return CalculateOddLastPeriod(settlement, maturity, lastInterest, rate, value, redemption, frequency, basis, false);
    }

    /// <summary>
    /// Values a bond whose last coupon period, lastInterest to maturity, is odd. That span is cut
    /// into quasi-coupon periods of 12/frequency months starting at lastInterest. For each, three
    /// day counts are taken as fractions of a full period and summed into the three ratios: the
    /// days counted up to maturity, the days accrued before settlement, and the days from
    /// settlement to maturity.
    /// </summary>
    private static object CalculateOddLastPeriod(DateTime settlement, DateTime maturity, DateTime lastInterest, double rate, double value, int redemption, int frequency, int basis, bool priceMode)
    {
        double frequencyValue = frequency;
        int months = 12 / frequency;
        DateTime periodStart = lastInterest;
        // The cast holds because both callers check frequency, basis and lastInterest < maturity.
        // The count is then a whole number of at least 1.
        double periods = (double)CalculateCouponCount(periodStart, maturity, frequency, basis);
        double dayRatio = 0d;
        double accruedRatio = 0d;
        double remainingRatio = 0d;
        for (double index = 1d; index <= periods; index++)
        {
            DateTime periodEnd = AddMonths(periodStart, months, basis, false);
            double normalDays = PositiveDaysByBasis(periodStart, periodEnd, basis);
            // Only the last quasi-period ends at maturity rather than at periodEnd, so only it can
            // count fewer days than normal.
            double countedDays = index < periods ? normalDays : PositiveDaysByBasis(periodStart, maturity, basis);
            double accruedDays;
            // Accrued days are the whole counted period when it ends before settlement, the part
            // from its start to settlement when it straddles settlement, and 0 once it starts at
            // or after settlement.
            if (periodEnd < settlement)
            {
                accruedDays = countedDays;
            }
            else if (periodStart < settlement)
            {
                accruedDays = PositiveDaysByBasis(periodStart, settlement, basis);
            }
            else
            {
                accruedDays = 0d;
            }
            // Remaining days are the overlap of this quasi-period with settlement to maturity,
            // floored at 0 when the two do not meet.
            DateTime from = settlement > periodStart ? settlement : periodStart;
            DateTime to = maturity < periodEnd ? maturity : periodEnd;
            double remainingDays = PositiveDaysByBasis(from, to, basis);
            periodStart = periodEnd;
            dayRatio += countedDays / normalDays;
            accruedRatio += accruedDays / normalDays;
            remainingRatio += remainingDays / normalDays;
        }
        // coupon is per 100 of face. total is everything paid at maturity: the odd final coupon
        // scaled by dayRatio, plus redemption. Example: rate 0.06 and frequency 2 give coupon 3; a
        // dayRatio of 0.5 and redemption 100 then give 101.5.
        double coupon = 100d * rate / frequencyValue;
        double total = dayRatio * coupon + redemption;
        if (priceMode)
        {
            // Price: total discounted by simple interest over the remaining fraction of a period,
            // less accrued interest. Example continued: value 0.08 and remainingRatio 0.25 give
            // 101.5 / 1.01, about 100.50, less accrued.
            double divisor = remainingRatio * value / frequencyValue + 1d;
            double accrued = accruedRatio * coupon;
            return total / divisor - accrued;
        }
        // Yield: price plus accrued interest is what is paid now, and the gain to total is
        // annualised by frequency / remainingRatio.
        double price = accruedRatio * coupon + value;
        double ratio = frequencyValue / remainingRatio;
        return (total - price) / price * ratio;
    }

    /// <summary>
    /// Price of a discounted security: redemption less discount * redemption * days / year length.
    /// Example, basis 0, 90 days: 100 - 0.05 * 100 * 90 / 360 = 98.75.
    /// </summary>
    internal static object CalculateDiscountedPrice(DateTime settlement, DateTime maturity, double discount, double redemption, int basis)
    {
        if (discount <= 0d)
        {
            return ErrorValue2.NotAvailable;
        }
        if (redemption <= 0d)
        {
            return ErrorValue2.NotAvailable;
        }
        if (basis < 0 || basis > 4)
        {
            return ErrorValue2.NotAvailable;
        }
        if (settlement >= maturity)
        {
            return ErrorValue2.NotAvailable;
        }
        double yearDays = YearBasis(settlement, maturity, basis);
        double days = DayCount(settlement, maturity, (byte)1, basis);
        return redemption - discount * redemption * days / yearDays;
    }

    /// <summary>
    /// Bond-equivalent yield from a discount rate on actual/360, for terms of at most one year;
    /// equal dates are allowed. Terms of up to 182 days use 365 * discount / (360 - discount *
    /// days): 0.05 over 90 days gives 18.25 / 355.5, about 0.05134. Longer terms solve a quadratic
    /// built from the price per 1 of face, with a 366-day year only when the term is exactly 366
    /// days.
    /// </summary>
    internal static object ComputeRateRatio(DateTime settlement, DateTime maturity, double discount)
    {
        if (discount <= 0d)
        {
            return ErrorValue2.NotAvailable;
        }
        if (settlement > maturity)
        {
            return ErrorValue2.NotAvailable;
        }
        if (settlement.AddYears(1) < maturity)
        {
            return ErrorValue2.NotAvailable;
        }
        double days = DaysBetween(settlement, maturity);
        if (days > 182d)
        {
            // Example: discount 0.05 over 200 days gives a price of 1 - 0.05 * 200 / 360, about
            // 0.97222.
            double price = (100d - discount * 100d * days / 360d) / 100d;
            double yearDays = days != 366d ? 365d : 366d;
            double square = Math.Pow(days / yearDays, 2d) - (2d * days / yearDays - 1d) * (1d - 1d / price);
            double root = Math.Sqrt(square);
            double divisor = 2d * days / yearDays - 1d;
            return 2d * (root - days / yearDays) / divisor;
        }
        return 365d * discount / (360d - discount * days);
    }

    /// <summary>
    /// Price per 100 from a discount rate on actual/360. Example: 0.05 over 90 days gives 100 * (1
    /// - 0.0125) = 98.75.
    /// </summary>
    internal static object ComputeRatePercent(DateTime settlement, DateTime maturity, double discount)
    {
        if (discount <= 0d)
        {
            return ErrorValue2.NotAvailable;
        }
        if (settlement > maturity)
        {
            return ErrorValue2.NotAvailable;
        }
        if (settlement.AddYears(1) < maturity)
        {
            return ErrorValue2.NotAvailable;
        }
        double days = DaysBetween(settlement, maturity);
        return 100d * (1d - discount * days / 360d);
    }

    /// <summary>
    /// Yield from a price per 100 on actual/360. Example: price 98.75 over 90 days gives 1.25 /
    /// 98.75 * 4, about 0.05063. Equal dates are rejected, which keeps days above zero.
    /// </summary>
    internal static object ComputeDiscountPercent(DateTime settlement, DateTime maturity, double price)
    {
        if (price <= 0d)
        {
            return ErrorValue2.NotAvailable;
        }
        if (settlement >= maturity)
        {
            return ErrorValue2.NotAvailable;
        }
        if (settlement.AddYears(1) < maturity)
        {
            return ErrorValue2.NotAvailable;
        }
        double days = DaysBetween(settlement, maturity);
        return (100d - price) / price * 360d / days;
    }

    /// <summary>
    /// Annualised simple return: gain over investment, scaled by year length over days held.
    /// Example, basis 0, 180 days: investment 1000 and redemption 1030 give 0.03 * 360 / 180 =
    /// 0.06.
    /// </summary>
    internal static object ComputeSpreadRate(DateTime settlement, DateTime maturity, double investment, double redemption, int basis)
    {
        if (investment <= 0d)
        {
            return ErrorValue2.NotAvailable;
        }
        if (redemption <= 0d)
        {
            return ErrorValue2.NotAvailable;
        }
        if (basis < 0 || basis > 4)
        {
            return ErrorValue2.NotAvailable;
        }
        if (settlement >= maturity)
        {
            return ErrorValue2.NotAvailable;
        }
        double yearDays = YearBasis(settlement, maturity, basis);
        double days = DayCount(settlement, maturity, (byte)1, basis);
        return (redemption - investment) / investment * yearDays / days;
    }

    /// <summary>
    /// No checks run here. The inputs and 0.05 go to YieldCalculator, 0.05 is also passed to ᜂ, and
    /// any ErrorValue2 result is replaced by DivideByZero.
    /// </summary>
    internal static object ComputeModelYield(DateTime settlement, DateTime maturity, DateTime issue, DateTime firstCoupon, double rate, double price, int redemption, int frequency, int basis)
    {
        YieldCalculator calculator = new YieldCalculator(settlement, maturity, issue, firstCoupon, rate, redemption, frequency, basis, price, 0.05);
        object result = calculator.ᜂ(0.05);
        if (result is ErrorValue2)
        {
            return ErrorValue2.DivideByZero;
        }
        return result;
    }

    /// <summary>
    /// Price per 100 for a bond whose first coupon period, issue to firstCoupon, is odd; it
    /// requires issue &lt; settlement &lt; firstCoupon &lt; maturity. A first period shorter than a
    /// regular one is priced directly. A longer one is split into quasi-coupon periods counted back
    /// from firstCoupon.
    /// </summary>
    internal static object ComputeModelPrice(DateTime settlement, DateTime maturity, DateTime issue, DateTime firstCoupon, double rate, double yield, int redemption, int frequency, int basis)
    {
        if (frequency != 1 && frequency != 2 && frequency != 4)
        {
            return ErrorValue2.NotAvailable;
        }
        if (rate < 0d)
        {
            return ErrorValue2.NotAvailable;
        }
        if (yield < 0d)
        {
            return ErrorValue2.NotAvailable;
        }
        if (redemption < 0)
        {
            return ErrorValue2.NotAvailable;
        }
        if (maturity <= firstCoupon)
        {
            return ErrorValue2.NotAvailable;
        }
        if (firstCoupon <= settlement)
        {
            return ErrorValue2.NotAvailable;
        }
        if (settlement <= issue)
        {
            return ErrorValue2.NotAvailable;
        }
        if (basis < 0 || basis > 4)
        {
            return ErrorValue2.NotAvailable;
        }
        int months = 12 / frequency;
        // The casts hold because frequency, basis and settlement < maturity were checked above.
        // periodDays is the regular period length at settlement; couponCount is the number of
        // coupons due after settlement up to maturity.
        double periodDays = (double)CalculateDiscountValue(settlement, maturity, frequency, basis);
        double couponCount = (double)CalculateCouponCount(settlement, maturity, frequency, basis);
        double frequencyValue = frequency;
        double firstPeriodDays = PositiveDayCount(issue, firstCoupon, basis);
        // Short first period: every flow is discounted from settlement by (1 + yield / frequency)
        // raised to its whole periods plus fraction, the share of a period left until firstCoupon.
        // The first coupon is scaled by firstPeriodDays / periodDays, and accrued interest runs
        // from issue.
        if (firstPeriodDays < periodDays)
        {
            double settlementToCoupon = PositiveDayCount(settlement, firstCoupon, basis);
            double accruedDays = PositiveDayCount(issue, settlement, basis);
            double factor = yield / frequencyValue + 1d;
            double fraction = settlementToCoupon / periodDays;
            double redemptionValue = redemption / Math.Pow(factor, couponCount - 1d + fraction);
            double firstCouponValue = 100d * rate / frequencyValue * firstPeriodDays / periodDays / Math.Pow(factor, fraction);
            double couponsValue = 0d;
            // Coupons 2 to couponCount are each one period further out; with couponCount 1 this
            // adds nothing.
            for (int index = 2; index <= couponCount; index++)
            {
                couponsValue += 100d * rate / frequencyValue / Math.Pow(factor, index - 1 + fraction);
            }
            double accrued = accruedDays / periodDays * (rate / frequencyValue) * 100d;
            return redemptionValue + firstCouponValue + couponsValue - accrued;
        }
        // Long first period: quasiCount is the number of regular periods that reach back from
        // firstCoupon to cover issue. Walking back from firstCoupon, each quasi-period adds two
        // fractions of its normal length: the days counted from issue, and the days from issue to
        // settlement inside it.
        double quasiCount = (double)CalculateCouponCount(issue, firstCoupon, frequency, basis);
        DateTime quasiEnd = firstCoupon;
        double accruedRatio = 0d;
        double settlementRatio = 0d;
        for (double remaining = quasiCount; remaining >= 1d; remaining--)
        {
            DateTime quasiStart = AddMonths(quasiEnd, -months, basis, false);
            // Only basis 1 measures each quasi-period's own actual length; the other bases use the
            // fixed periodDays.
            double normalDays = basis != 1 ? periodDays : PositiveDayCount(quasiStart, quasiEnd, basis);
            // The earliest quasi-period, reached when remaining is 1, counts from issue instead of
            // using its full length.
            double countedDays = remaining > 1d ? normalDays : PositiveDayCount(issue, quasiEnd, basis);
            DateTime from = issue > quasiStart ? issue : quasiStart;
            DateTime to = settlement < quasiEnd ? settlement : quasiEnd;
            double settledDays = PositiveDayCount(from, to, basis);
            quasiEnd = quasiStart;
            accruedRatio += countedDays / normalDays;
            settlementRatio += settledDays / normalDays;
        }
        double couponDays;
        // couponDays is the part of a period from settlement to the next quasi-coupon date. It is
        // counted directly for bases 2 and 3, and as period length less the days since the
        // previous quasi-coupon for the rest. The casts hold because settlement < firstCoupon was
        // checked.
        if (basis == 2 || basis == 3)
        {
            DateTime next = (DateTime)CalculateNextCouponDate(settlement, firstCoupon, frequency, basis);
            couponDays = PositiveDayCount(settlement, next, basis);
        }
        else
        {
            DateTime previous = (DateTime)CalculatePreviousCouponDate(settlement, firstCoupon, frequency, basis);
            couponDays = periodDays - DayCount(previous, settlement, (byte)1, basis);
        }
        // Whole quasi-periods, counted from settlement, before the step that reaches firstCoupon.
        double periodsToCoupon = CountCouponPeriods(firstCoupon, settlement, months, basis, true);
        double couponsAfter = (double)CalculateCouponCount(firstCoupon, maturity, frequency, basis);
        double growth = yield / frequencyValue + 1d;
        double part = couponDays / periodDays;
        // Redemption is discounted over the fraction to the next quasi-coupon, the whole periods
        // to firstCoupon and every coupon after it. The first coupon is scaled by accruedRatio and
        // accrued interest by settlementRatio.
        double redemptionPresent = redemption / Math.Pow(growth, part + periodsToCoupon + couponsAfter);
        double firstCouponPresent = 100d * rate / frequencyValue * accruedRatio / Math.Pow(growth, periodsToCoupon + part);
        double couponsPresent = 0d;
        for (int index = 1; index <= couponsAfter; index++)
        {
            couponsPresent += 100d * rate / frequencyValue / Math.Pow(growth, index + periodsToCoupon + part);
        }
        double accruedInterest = 100d * rate / frequencyValue * settlementRatio;
        return redemptionPresent + firstCouponPresent + couponsPresent - accruedInterest;
    }

    /// <summary>
    /// Price per 100 of a coupon bond from its yield. Each coupon and the redemption are discounted
    /// at (1 + yield / frequency) over whole periods plus the share of the current period still to
    /// run, and accrued interest is subtracted.
    /// </summary>
    internal static object CalculatePrice(DateTime settlement, DateTime maturity, double rate, double yield, int redemption, int frequency, int basis)
    {
        if (frequency != 1 && frequency != 2 && frequency != 4)
        {
            return ErrorValue2.NotAvailable;
        }
        if (rate < 0d)
        {
            return ErrorValue2.NotAvailable;
        }
        if (yield < 0d)
        {
            return ErrorValue2.NotAvailable;
        }
        if (redemption <= 0)
        {
            return ErrorValue2.NotAvailable;
        }
        if (settlement >= maturity)
        {
            return ErrorValue2.NotAvailable;
        }
        if (basis < 0 || basis > 4)
        {
            return ErrorValue2.NotAvailable;
        }
        double couponCount = (double)CalculateCouponCount(settlement, maturity, frequency, basis);
        DateTime previous = (DateTime)CalculatePreviousCouponDate(settlement, maturity, frequency, basis);
        double accruedDays = DayCount(previous, settlement, (byte)1, basis);
        double periodDays = (double)CalculateDiscountValue(settlement, maturity, frequency, basis);
        double remainingDays = periodDays - accruedDays;
        double coupon = 100d * rate / frequency;
        double accrued = coupon * accruedDays / periodDays;
        double redemptionValue = redemption / Math.Pow(1d + yield / frequency, couponCount - 1d + remainingDays / periodDays);
        double couponsValue = 0d;
        for (int index = 1; index <= couponCount; index++)
        {
            couponsValue += coupon / Math.Pow(1d + yield / frequency, index - 1 + remainingDays / periodDays);
        }
        // With one coupon left, simple-interest discounting is used instead. Example: redemption
        // 100, rate 0.1, frequency 2, half a period to run and yield 0.08 give 105 / 1.02, about
        // 102.94. Less accrued interest of 2.5, that is about 100.44.
        if (couponCount != 1d)
        {
            return redemptionValue + couponsValue - accrued;
        }
        return (redemption + coupon) / (1d + remainingDays / periodDays * yield / frequency) - accrued;
    }

    /// <summary>
    /// Price per 100 of a security that pays all its interest at maturity. Face plus interest from
    /// issue to maturity is discounted by simple interest at yield from settlement to maturity,
    /// then interest accrued from issue to settlement is subtracted; year length comes from the
    /// issue-to-settlement span. Example, basis 0, 360 days issue to maturity, 90 to settlement,
    /// rate 0.06, yield 0.05: 106 / 1.0375, about 102.17, less 1.5, about 100.67.
    /// </summary>
    internal static object CalculatePriceAtMaturity(DateTime settlement, DateTime maturity, DateTime issue, double rate, double yield, int basis)
    {
        if (rate < 0d)
        {
            return ErrorValue2.NotAvailable;
        }
        if (yield < 0d)
        {
            return ErrorValue2.NotAvailable;
        }
        if (settlement >= maturity)
        {
            return ErrorValue2.NotAvailable;
        }
        if (basis < 0 || basis > 4)
        {
            return ErrorValue2.NotAvailable;
        }
        double yearDays = YearBasis(issue, settlement, basis);
        double issueToMaturity = DayCount(issue, maturity, (byte)1, basis);
        double issueToSettlement = DayCount(issue, settlement, (byte)1, basis);
        double settlementToMaturity = issueToMaturity - issueToSettlement;
        double numerator = 100d + issueToMaturity / yearDays * rate * 100d;
        double denominator = 1d + settlementToMaturity / yearDays * yield;
        double accrued = issueToSettlement / yearDays * rate * 100d;
        return numerator / denominator - accrued;
    }

    /// <summary>
    /// Simple annual yield that takes price plus accrued interest, per 1 of face, to face plus all
    /// interest at maturity over the days from settlement. Using the example in
    /// CalculatePriceAtMaturity, a price of 100.67 gives back about 0.05.
    /// </summary>
    internal static object CalculateYieldAtMaturity(DateTime settlement, DateTime maturity, DateTime issue, double rate, double price, int basis)
    {
        if (rate < 0d)
        {
            return ErrorValue2.NotAvailable;
        }
        if (price <= 0d)
        {
            return ErrorValue2.NotAvailable;
        }
        if (settlement >= maturity)
        {
            return ErrorValue2.NotAvailable;
        }
        if (basis < 0 || basis > 4)
        {
            return ErrorValue2.NotAvailable;
        }
        double yearDays = YearBasis(issue, settlement, basis);
        double issueToMaturity = DayCount(issue, maturity, (byte)1, basis);
        double issueToSettlement = DayCount(issue, settlement, (byte)1, basis);
        double settlementToMaturity = issueToMaturity - issueToSettlement;
        double numerator = issueToMaturity / yearDays * rate + 1d - price / 100d - issueToSettlement / yearDays * rate;
        double denominator = price / 100d + issueToSettlement / yearDays * rate;
        double ratio = yearDays / settlementToMaturity;
        return numerator / denominator * ratio;
    }

    /// <summary>
    /// Yield of a coupon bond from its clean price. With at most one coupon left, it is found
    /// directly by simple interest. Otherwise a LoanSchedule is built, its ᜂ result is returned
    /// with 0.05 passed to both, and any ErrorValue2 becomes DivideByZero.
    /// </summary>
    internal static object CalculateYield(DateTime settlement, DateTime maturity, double rate, double price, double redemption, int frequency, int basis)
    {
        if (frequency != 1 && frequency != 2 && frequency != 4)
        {
            return ErrorValue2.NotAvailable;
        }
        if (rate < 0d)
        {
            return ErrorValue2.NotAvailable;
        }
        if (price <= 0d)
        {
            return ErrorValue2.NotAvailable;
        }
        if (redemption <= 0d)
        {
            return ErrorValue2.NotAvailable;
        }
        if (settlement >= maturity)
        {
            return ErrorValue2.NotAvailable;
        }
        if (basis < 0 || basis > 4)
        {
            return ErrorValue2.NotAvailable;
        }
        double couponCount = (double)CalculateCouponCount(settlement, maturity, frequency, basis);
        DateTime previous = (DateTime)CalculatePreviousCouponDate(settlement, maturity, frequency, basis);
        double accruedDays = DayCount(previous, settlement, (byte)1, basis);
        double periodDays = (double)CalculateDiscountValue(settlement, maturity, frequency, basis);
        double remainingDays = periodDays - accruedDays;
        if (couponCount <= 1d)
        {
            double cleanPrice = price;
            // Single coupon: what is received (redemption plus one coupon) less what is paid
            // (price plus accrued interest), all per 1 of face, over what is paid, annualised by
            // frequency * periodDays / remainingDays. Example: price 100, redemption 100, rate
            // 0.1, frequency 2, half a period on each side: (1.05 - 1.025) / 1.025 * 2 * 2, about
            // 0.0976.
            double gain = redemption / 100d + rate / frequency - (cleanPrice / 100d + accruedDays / periodDays * rate / frequency);
            double cost = cleanPrice / 100d + accruedDays / periodDays * rate / frequency;
            return gain / cost * frequency * periodDays / remainingDays;
        }
        // redemption is cast to int here, so a fractional value such as 100.5 is passed as 100.
        LoanSchedule schedule = new LoanSchedule(settlement, maturity, rate, (int)redemption, frequency, basis, price, 0.05);
        object result = schedule.ᜂ(0.05);
        if (result is ErrorValue2)
        {
            return ErrorValue2.DivideByZero;
        }
        return result;
    }

    /// <summary>
    /// Duration in years. Each cash flow per 100 of face is discounted at (1 + yield / frequency)
    /// over its time in periods; the times are averaged with those present values as weights, and
    /// the average is divided by frequency. fraction is the share of the current period left, so
    /// the first coupon is fraction periods away and the redemption fraction + couponCount - 1. The
    /// casts hold because both callers check the inputs first.
    /// </summary>
    private static double CalculateDuration(DateTime settlement, DateTime maturity, double coupon, double yield, int frequency, int basis, bool modified)
    {
        double accruedDays = (double)CalculateAccruedValue(settlement, maturity, frequency, basis);
        double periodDays = (double)CalculateDiscountValue(settlement, maturity, frequency, basis);
        double couponCount = (double)CalculateCouponCount(settlement, maturity, frequency, basis);
        double remainingDays = periodDays - accruedDays;
        double fraction = remainingDays / periodDays;
        double lastExponent = fraction + couponCount - 1d;
        double factor = yield / frequency + 1d;
        double lastDiscount = Math.Pow(factor, lastExponent);
        double weightedRedemption = lastExponent * 100d / lastDiscount;
        double redemption = 100d / lastDiscount;
        double weightedSum = 0d;
        double sum = 0d;
        for (int index = 1; index <= couponCount; index++)
        {
            double exponent = index - 1 + fraction;
            double discount = Math.Pow(factor, exponent);
            double payment = 100d * coupon / frequency / discount;
            weightedSum += payment * exponent;
            sum += payment;
        }
        double numerator = weightedRedemption + weightedSum;
        double denominator = redemption + sum;
        // Example: one coupon left half a period away, coupon 0.08, yield 0.1, frequency 2. Every
        // flow is 0.5 periods out, so the average is 0.5 and the duration 0.5 / 2 = 0.25, or 0.25
        // / 1.05, about 0.238, when modified.
        if (modified)
        {
            return numerator / denominator / frequency / factor;
        }
        return numerator / denominator / frequency;
    }

    internal static object CalculatePreviousCouponDate(DateTime settlement, DateTime maturity, int frequency, int basis)
    {
        if (frequency != 1 && frequency != 2 && frequency != 4)
        {
            return ErrorValue2.NotAvailable;
        }
        if (settlement >= maturity)
        {
            return ErrorValue2.NotAvailable;
        }
        if (basis < 0 || basis > 4)
        {
            return ErrorValue2.NotAvailable;
        }
        return GetPreviousCouponDate(settlement, maturity, frequency, basis);
    }

    internal static object CalculateNextCouponDate(DateTime settlement, DateTime maturity, int frequency, int basis)
    {
        if (frequency != 1 && frequency != 2 && frequency != 4)
        {
            return ErrorValue2.NotAvailable;
        }
        if (settlement >= maturity)
        {
            return ErrorValue2.NotAvailable;
        }
        if (basis < 0 || basis > 4)
        {
            return ErrorValue2.NotAvailable;
        }
        return GetNextCouponDate(settlement, maturity, frequency, basis);
    }

    /// <summary>
    /// Number of coupons due after settlement up to and including maturity: the month gap from the
    /// previous coupon date to maturity, times frequency / 12. The previous date lies a whole
    /// number of steps before maturity, so the result is whole. Example: previous 15 Jan 2023,
    /// maturity 15 Jan 2025, frequency 2 give 24 * 2 / 12 = 4.
    /// </summary>
    internal static object CalculateCouponCount(DateTime settlement, DateTime maturity, int frequency, int basis)
    {
        if (frequency != 1 && frequency != 2 && frequency != 4)
        {
            return ErrorValue2.NotAvailable;
        }
        if (settlement >= maturity)
        {
            return ErrorValue2.NotAvailable;
        }
        if (basis < 0 || basis > 4)
        {
            return ErrorValue2.NotAvailable;
        }
        DateTime previous = GetPreviousCouponDate(settlement, maturity, frequency, basis);
        double months = (maturity.Year - previous.Year) * 12 + (maturity.Month - previous.Month);
        return months * frequency / 12d;
    }

    /// <summary>
    /// Future value of a present value plus level payments, with cash out negative and cash in
    /// positive. type 1 moves each payment one period earlier through the factor 1 + rate. growth
    /// is the result of ErrorResolver.ᜀ on 1 + rate and periods. At rate 0 the formula is
    /// -presentValue - payment * periods, so present value -1000 and payment -100 over 5 periods
    /// give 1500.
    /// </summary>
    internal static double AnnuityPrincipal(double rate, double periods, double payment, double presentValue, double type)
    {
        double result;
        if (rate != 0d)
        {
            double growth = ErrorResolver.ᜀ(1d + rate, periods);
            result = -presentValue * growth;
            result -= payment * (1d + type * rate) * (growth - 1d) / rate;
        }
        else
        {
            result = -presentValue - payment * periods;
        }
        return result;
    }

    /// <summary>
    /// Present value of level payments plus a future value: both are brought back by dividing by (1
    /// + rate)^periods. Example: rate 0.1, one period, payment -110, futureValue 0, type 0 give 110
    /// / 1.1 = 100.
    /// </summary>
    internal static double CalculateInterestRate(double rate, double periods, double payment, double futureValue, double type)
    {
        double result;
        if (rate == 0d)
        {
            result = -futureValue - payment * periods;
            return result;
        }
        result = -futureValue;
        double growth = Math.Pow(1d + rate, periods);
        // When the power overflows to infinity, the future-value term vanishes and the payments
        // reduce to a perpetuity, -payment * (1 + rate * type) / rate.
        if (double.IsInfinity(growth))
        {
            result = -payment * (1d + rate * type) / rate;
            return result;
        }
        result -= payment * (1d + type * rate) * ((growth - 1d) / rate);
        result /= growth;
        return result;
    }

    /// <summary>
    /// Principal part of the payment in one period of a loan. The level payment comes from
    /// CalculateNetPresentValue; the balance is then walked period by period, each step adding
    /// interest at rate plus the payment, and the principal part of the last period walked is
    /// returned. type 1 treats the first payment as paid at once, with no interest. A walk of no
    /// periods returns the whole payment. Example: 1000 at 0.01 over 12 periods has a payment of
    /// about -88.85, so period 1 gives -88.85 + 10 = -78.85.
    /// </summary>
    internal static double CumulativeBalance(double rate, double period, double periods, double presentValue, double futureValue, double type)
    {
        double payment = CalculateNetPresentValue(rate, periods, presentValue, futureValue, type);
        double result = payment;
        double interest = 0d;
        if (type == 1d)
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
    /// Same walk as CumulativeBalance, but returns the last period's interest negated, so it
    /// carries the payment's sign. In that example period 1 gives -10; with type 1, period 1 walks
    /// nothing and gives 0.
    /// </summary>
    internal static double RemainingBalance(double rate, double period, double periods, double presentValue, double futureValue, double type)
    {
        double payment = CalculateNetPresentValue(rate, periods, presentValue, futureValue, type);
        double principal = 0d;
        double interest = 0d;
        if (type == 1d)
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

    /// <summary>
    /// Level payment per period that takes presentValue to futureValue at rate; type 1 moves
    /// payments to the start of each period. Example: rate 0.01, 12 periods, presentValue 1000,
    /// futureValue 0 give -1000 * 1.12683 / 12.6825, about -88.85. At rate 0 the result is
    /// -(futureValue + presentValue) / periods, and 0 periods then give an infinite or NaN double.
    /// </summary>
    internal static double CalculateNetPresentValue(double rate, double periods, double presentValue, double futureValue, double type)
    {
        double result;
        if (rate == 0d)
        {
            result = -(futureValue + presentValue) / periods;
            return result;
        }
        double growth = Math.Pow(1d + rate, periods);
        // If the power overflows, the payment tends to interest on the present value alone,
        // -presentValue * rate / (1 + rate * type).
        if (double.IsInfinity(growth))
        {
            result = -presentValue * rate / (1d + rate * type);
            return result;
        }
        result = -futureValue;
        result = (result - presentValue * growth) / ((1d + type * rate) * ((growth - 1d) / rate));
        return result;
    }

    /// <summary>
    /// When the undiscounted flows sum to zero, rate 0 solves the zero-rate equation, so 0 is
    /// returned without further work. Otherwise a new sprᷖ is given all inputs and the guess, and
    /// its result is returned.
    /// </summary>
    internal static object SolveLoanRate(double periods, double payment, double presentValue, double futureValue, double type, double guess)
    {
        if (presentValue + futureValue + payment * periods == 0d)
        {
            return 0d;
        }
        sprᷖ solver = new sprᷖ();
        object result = solver.ᜀ(periods, payment, presentValue, futureValue, type, guess);
        return result;
    }

    /// <summary>
    /// Number of periods from the closed form: the logarithm, base 1 + rate, of the future-side
    /// terms over the present-side terms, each including the payments' annuity value. Example: rate
    /// 0.1, payment -100, presentValue 500, futureValue 0 give log base 1.1 of 2, about 7.27. At
    /// rate 0, 1000 paid down at -100 gives 10. A ratio of 0 or below gives negative infinity or
    /// NaN from Math.Log.
    /// </summary>
    internal static double CalculatePeriodCount(double rate, double payment, double presentValue, double futureValue, double type)
    {
        if (rate == 0d)
        {
            return -(presentValue + futureValue) / payment;
        }
        double ratio = (payment * (1d + rate * type) / rate - futureValue) / (presentValue + payment * (1d + rate * type) / rate);
        return Math.Log(ratio, 1d + rate);
    }

    /// <summary>
    /// Fixed-declining-balance depreciation for one period. The rate makes cost decline to salvage
    /// over life, rounded to three decimals. The first period covers month of 12 months, and a
    /// period past life covers the 12 - month left over. Example: cost 1,000,000, salvage 100,000,
    /// life 6, month 7 give rate 0.319, period 1 = 186,083.33 and period 2 = (1,000,000 -
    /// 186,083.33) * 0.319, about 259,639.42.
    /// </summary>
    internal static object CalculatePeriodicPayment(double cost, double salvage, double life, double period, double month)
    {
        // Periods up to life + 1 are allowed, but the extra one only when the first year was
        // partial, since month 12 leaves nothing over.
        if (period > life + 1d)
        {
            return ErrorValue2.NotAvailable;
        }
        if (period > life && month == 12d)
        {
            return ErrorValue2.NotAvailable;
        }
        if (cost == 0d)
        {
            return 0d;
        }
        double rate = 1d - Math.Pow(salvage / cost, 1d / life);
        rate = Math.Floor(rate * 1000d + 0.5) / 1000d;
        double depreciation = cost * rate * month / 12d;
        // A period at or below 1 scales the first-period amount, so period 1 returns it unchanged.
        if (period <= 1d)
        {
            return depreciation * period;
        }
        // From here depreciation accumulates: it starts as the first period's amount and adds
        // periods 2 to period - 1, so the rate is then applied to the value left at the start of
        // the requested period.
        for (int index = 2; index < period; index++)
        {
            depreciation += (cost - depreciation) * rate;
        }
        if (period > life)
        {
            return (cost - depreciation) * rate * (12d - month) / 12d;
        }
        return (cost - depreciation) * rate;
    }

    /// <summary>
    /// Declining-balance depreciation with rate factor / life. Each period takes rate times the
    /// value left but never goes below salvage, and the amount for period is returned. periods is
    /// period rounded half up; a fractional period scales the last amount by 1 - |period -
    /// periods|. Example: cost 2400, salvage 300, life 10, factor 2 give 480 for period 1, 384 for
    /// period 2, and 384 * 0.5 = 192 for period 1.5.
    /// </summary>
    internal static object PeriodicPayment(double cost, double salvage, double life, double period, double factor)
    {
        if (period >= life + 1d)
        {
            return ErrorValue2.NotAvailable;
        }
        double rate = factor / life;
        double total = 0d;
        double depreciation = 0d;
        int periods = (int)(period + 0.5);
        for (int index = 1; index <= periods; index++)
        {
            depreciation = Math.Min((cost - total) * rate, cost - total - salvage);
            total += depreciation;
        }
        return depreciation - depreciation * Math.Abs(period - periods);
    }

    /// <summary>
    /// Declining-balance depreciation summed over the periods after startPeriod up to endPeriod.
    /// Each period takes the smaller of rate times the value left and the value above salvage.
    /// Unless noSwitch is set, it takes the larger of that and the straight-line amount over the
    /// remaining life, counted as at least one period. Example: cost 2400, salvage 300, life 10,
    /// factor 2: period 1 takes max(480, 2100 / 10) = 480, so start 0 and end 1 give 480.
    /// </summary>
    internal static double CalculateVariableDepreciation(double cost, double salvage, double life, double startPeriod, double endPeriod, double factor, bool noSwitch)
    {
        if (endPeriod > life + 1d)
        {
            return 0d;
        }
        double rate = factor / life;
        double total = 0d;
        double result = 0d;
        double depreciation = 0d;
        int periods = (int)(endPeriod + 0.5);
        for (int index = 1; index <= periods; index++)
        {
            depreciation = Math.Min((cost - total) * rate, cost - total - salvage);
            if (!noSwitch)
            {
                double straightLine = (cost - total - salvage) / Math.Max(life - index + 1d, 1d);
                depreciation = Math.Max(depreciation, straightLine);
            }
            // A period counts in full once its index exceeds startPeriod, so a start of 0.5
            // includes all of period 1.
            if (startPeriod < index)
            {
                result += depreciation;
            }
            total += depreciation;
        }
        // An endPeriod off its rounded value adjusts by that share of the last period's amount.
        // End 1.5 rounds to 2 and removes half of period 2; end 1.4 rounds to 1 and adds 0.4 of
        // period 1.
        return result - depreciation * (periods - endPeriod);
    }

    /// <summary>
    /// Discount rate from price: the share of redemption given up, annualised by year length over
    /// days. Example, basis 0, 90 days: 1 - 98.75 / 100 = 0.0125, times 360 / 90, gives 0.05.
    /// </summary>
    internal static object CalculateDiscountRate(DateTime settlement, DateTime maturity, double price, double redemption, int basis)
    {
        if (price <= 0d)
        {
            return ErrorValue2.NotAvailable;
        }
        if (redemption <= 0d)
        {
            return ErrorValue2.NotAvailable;
        }
        if (basis < 0 || basis > 4)
        {
            return ErrorValue2.NotAvailable;
        }
        if (settlement >= maturity)
        {
            return ErrorValue2.NotAvailable;
        }
        double yearDays = YearBasis(settlement, maturity, basis);
        double days = DayCount(settlement, maturity, (byte)1, basis);
        double discount = 1d - price / redemption;
        return discount * yearDays / days;
    }

    /// <summary>
    /// Reads the fractional part as a count over fraction. The fractional part is divided by
    /// fraction and multiplied by 10 raised to the ceiling of log10(fraction), which is 100 for 16.
    /// Example: 1.02 with fraction 16 gives 1 + 0.02 / 16 * 100 = 1.125. The whole part is
    /// truncated toward zero and % keeps the sign, so -1.02 gives -1.125.
    /// </summary>
    internal static object ConvertToDecimalDollar(double value, double fraction)
    {
        if (fraction < 0d)
        {
            return ErrorValue2.NotAvailable;
        }
        if (fraction == 0d)
        {
            return ErrorValue2.Empty2;
        }
        double integer = (int)value;
        double remainder = value % 1d;
        return integer + remainder / fraction * Math.Pow(10d, Math.Ceiling(Math.Log10(fraction)));
    }

    /// <summary>
    /// Reverse of ConvertToDecimalDollar: the decimal part times fraction, divided by the same
    /// power of ten. Example: 1.125 with fraction 16 gives 1 + 0.125 * 16 / 100 = 1.02.
    /// </summary>
    internal static object RaiseToPower(double value, double fraction)
    {
        if (fraction < 0d)
        {
            return ErrorValue2.NotAvailable;
        }
        if (fraction == 0d)
        {
            return ErrorValue2.Empty2;
        }
        double integer = (int)value;
        double remainder = value % 1d;
        return integer + remainder * fraction / Math.Pow(10d, Math.Ceiling(Math.Log10(fraction)));
    }

    /// <summary>
    /// Effective annual rate from a nominal rate compounded periods times a year. Example: 0.12
    /// over 12 periods gives 1.01^12 - 1, about 0.1268.
    /// </summary>
    internal static object CompoundAmount(double nominalRate, int periods)
    {
        if (nominalRate <= 0d || periods < 1)
        {
            return ErrorValue2.NotAvailable;
        }
        return Math.Pow(1d + nominalRate / periods, (double)periods) - 1d;
    }

    /// <summary>
    /// Nominal rate from an effective rate, the reverse of CompoundAmount. Example: 0.126825 over
    /// 12 periods gives (1.01 - 1) * 12 = 0.12.
    /// </summary>
    internal static object EffectiveRate(double effectRate, int periods)
    {
        if (effectRate <= 0d || periods < 1)
        {
            return ErrorValue2.NotAvailable;
        }
        double root = Math.Pow(effectRate + 1d, 1d / periods);
        return (root - 1d) * periods;
    }

    /// <summary>
    /// Annual yield of a discounted security: gain over price, scaled by year length over days.
    /// Example, basis 0, 90 days: (100 - 98.75) / 98.75 * 4, about 0.05063.
    /// </summary>
    internal static object CalculateDiscountYield(DateTime settlement, DateTime maturity, double price, double redemption, int basis)
    {
        if (price <= 0d)
        {
            return ErrorValue2.NotAvailable;
        }
        if (redemption <= 0d)
        {
            return ErrorValue2.NotAvailable;
        }
        if (basis < 0 || basis > 4)
        {
            return ErrorValue2.NotAvailable;
        }
        if (settlement >= maturity)
        {
            return ErrorValue2.NotAvailable;
        }
        double yearDays = YearBasis(settlement, maturity, basis);
        double days = DayCount(settlement, maturity, (byte)1, basis);
        return (redemption - price) / price * yearDays / days;
    }

    /// <summary>
    /// Amount received at maturity for an investment bought at a discount rate. Example, basis 0,
    /// 180 days: 1000 / (1 - 0.05 * 0.5) = 1000 / 0.975, about 1025.64. A discounted share of 1 or
    /// more gives an infinite or negative result.
    /// </summary>
    internal static object ComputeRateValue(DateTime settlement, DateTime maturity, double investment, double discount, int basis)
    {
        if (investment <= 0d)
        {
            return ErrorValue2.NotAvailable;
        }
        if (discount <= 0d)
        {
            return ErrorValue2.NotAvailable;
        }
        if (basis < 0 || basis > 4)
        {
            return ErrorValue2.NotAvailable;
        }
        if (settlement >= maturity)
        {
            return ErrorValue2.NotAvailable;
        }
        double yearDays = YearBasis(settlement, maturity, basis);
        double days = DayCount(settlement, maturity, (byte)1, basis);
        double discounted = discount * days / yearDays;
        return investment / (1d - discounted);
    }

    /// <summary>
    /// Compounds principal through each rate in turn: 1000 with rates 0.1 and 0.2 gives 1000 * 1.1
    /// * 1.2 = 1320. An empty array returns principal unchanged.
    /// </summary>
    internal static double ApplyGrowth(double principal, double[] rates)
    {
        foreach (double rate in rates)
        {
            principal *= 1d + rate;
        }
        return principal;
    }

    /// <summary>
    /// Interest paid from startPeriod to endPeriod on a loan with a zero future value. The level
    /// payment is found, the balance is walked period by period adding interest and the payment,
    /// and the interest of periods at or after startPeriod is summed and negated. type 1 pays the
    /// first payment at once and starts at period 2, since period 1 then carries no interest;
    /// endPeriod is truncated to a whole number. Example: 1000 at 0.01 over 12 periods, periods 1
    /// to 1, gives -10.
    /// </summary>
    internal static double CalculateCumulativeInterest(double rate, double periods, double presentValue, double startPeriod, double endPeriod, double type)
    {
        double total = 0d;
        double payment = CalculateNetPresentValue(rate, periods, presentValue, 0d, type);
        int period = 1;
        if (type == 1d)
        {
            presentValue += payment;
            period++;
        }
        for (; period <= (int)endPeriod; period++)
        {
            double interest = presentValue * rate;
            presentValue += payment + interest;
            if (startPeriod <= period)
            {
                total += interest;
            }
        }
        return -total;
    }

    /// <summary>
    /// Interest for one period of a loan repaid in equal principal parts: rate times the balance
    /// left after period repayments of presentValue / periods, negated. Example: 1000 over 4
    /// periods at 0.1 gives -(1000 - 250) * 0.1 = -75 for period 1, and -100 for period 0.
    /// </summary>
    internal static double CalculateSpreadValue(double rate, double period, double periods, double presentValue)
    {
        double principalPart = presentValue / periods;
        return -(presentValue - principalPart * period) * rate;
    }

    /// <summary>
    /// Principal paid from startPeriod to endPeriod: the payments for that many periods less their
    /// interest from CalculateCumulativeInterest. Example: 1000 at 0.01 over 12 periods, periods 1
    /// to 1, gives -88.85 - (-10) = -78.85.
    /// </summary>
    internal static double CalculateEffectiveRate(double rate, double periods, double presentValue, double startPeriod, double endPeriod, double type)
    {
        double interest = CalculateCumulativeInterest(rate, periods, presentValue, startPeriod, endPeriod, type);
        return (endPeriod - startPeriod + 1d) * CalculateNetPresentValue(rate, periods, presentValue, 0d, type) - interest;
    }

    /// <summary>
    /// Discounts each value by one more period than its index, so values[0] is one period out.
    /// Example: rate 0.1 with 110 and 121 gives 110 / 1.1 + 121 / 1.21 = 200.
    /// </summary>
    internal static double SumDiscounted(double rate, double[] values)
    {
        double discount = rate + 1d;
        double total = 0d;
        for (int index = 0; index < values.Length; index++)
        {
            total += values[index] / discount;
            discount *= rate + 1d;
        }
        return total;
    }

    /// <summary>
    /// Modified internal rate of return. Negative flows are discounted to the first index at
    /// financeRate, non-negative ones are compounded to the last index at reinvestRate, and the
    /// rate linking the two over values.Length - 1 periods is returned.
    /// </summary>
    internal static object ComputeIrr(double[] values, double financeRate, double reinvestRate)
    {
        int negativeCount = 0;
        for (int index = 0; index < values.Length; index++)
        {
            if (values[index] < 0d)
            {
                negativeCount++;
            }
        }
        // Flows all of one sign give ErrorValue2.Empty2. That also rejects arrays of fewer than
        // two values, so the root taken below never has a zero exponent denominator.
        if (negativeCount == 0 || negativeCount == values.Length)
        {
            return ErrorValue2.Empty2;
        }
        // Both arrays keep each flow at its own index, with 0 in the other array, so discounting
        // keeps each flow's timing.
        double[] positives = new double[values.Length];
        double[] negatives = new double[values.Length];
        int positiveIndex = 0;
        int negativeIndex = 0;
        for (int index = 0; index < values.Length; index++)
        {
            if (values[index] < 0d)
            {
                negatives[index] = values[index];
            }
            else
            {
                positives[index] = values[index];
            }
        }
        // SumDiscounted places each value one period too far out. Multiplying by (1 + rate)^Length
        // brings the positives to the last index, and multiplying by (1 + rate) brings the
        // negatives to index 0. Example: values -100 and 121 at 0.1 give futureValue -121 and
        // presentValue -100, so the result is 1.21^(1/1) - 1 = 0.21.
        double futureValue = -SumDiscounted(reinvestRate, positives) * Math.Pow(1d + reinvestRate, (double)positives.Length);
        double presentValue = SumDiscounted(financeRate, negatives) * (1d + financeRate);
        return Math.Pow(futureValue / presentValue, 1d / (values.Length - 1)) - 1d;
    }
}

/*
 * Computes financial results from dates, rates and cash-flow series: day counts under five bases,
 * coupon schedules, bond and bill prices and yields, depreciation schedules and
 * time-value-of-money formulas. The object-returning entry points check their arguments and return
 * either a number or a FormulaError value, so callers must test the type before casting. Several
 * of them cast each other's results after repeating the same checks. Day counting flows through
 * DaysBetween and AnnualBasis, which send basis 0 to 4 to the 30/360 or actual-day counters.
 * Coupon work rests on PreviousCouponDate and NextCouponDate, which step back from maturity by 12
 * / frequency months. No state is shared: all methods are static, and the recursive depreciation
 * steps carry their running balances in parameters.
 */
using System;

internal class FinanceFunctions
{
    public FinanceFunctions()
    {
    }

    /// <summary>
    /// Rounds halves away from zero by flooring value + 0.5 for positives and taking the ceiling of
    /// value - 0.5 otherwise: 2.5 gives 3, -2.5 gives -3, and 2.4 gives 2. The depreciation
    /// functions use it to report whole-unit charges.
    /// </summary>
    private static double RoundHalfAwayFromZero(double value)
    {
        return (!(value > 0.0)) ? Math.Ceiling(value - 0.5) : Math.Floor(value + 0.5);
    }

    /// <summary>
    /// Counts whole calendar days through TimeSpan.Days, so any time-of-day part is truncated, and
    /// the result is negative when endDate precedes startDate. Every actual-day convention below
    /// goes through here.
    /// </summary>
    private static double ActualDays(DateTime startDate, DateTime endDate)
    {
        return endDate.Subtract(startDate).Days;
    }

    /// <summary>
    /// Plain 30/360 difference of the date parts with no end-of-month adjustment, so callers adjust
    /// the days first. Example: 15 Jan 2020 to 10 Mar 2020 gives 0 * 360 + 2 * 30 + (10 - 15) = 55;
    /// a negative day difference is offset by the month term.
    /// </summary>
    private static double Days360FromParts(DateTime startDate, DateTime endDate)
    {
        double years = endDate.Year - startDate.Year;
        double months = endDate.Month - startDate.Month;
        double days = endDate.Day - startDate.Day;
        return years * 360.0 + months * 30.0 + days;
    }

    /// <summary>
    /// Actual/365 count that ignores leap days: each whole year counts 365 days and the remainder
    /// is counted in the end year.
    /// </summary>
    private static double Actual365Days(DateTime startDate, DateTime endDate)
    {
        DateTime start = startDate;
        DateTime end = endDate;
        // Only 29 February can be missing from another year, so clamping February days above 28 is
        // what keeps the later DateTime construction in the end year valid for any start date.
        if (startDate.Day > 28 && startDate.Month == 2)
        {
            start = new DateTime(start.Year, start.Month, 28);
        }
        if (endDate.Day > 28 && endDate.Month == 2)
        {
            end = new DateTime(end.Year, end.Month, 28);
        }
        // Moves the start into the end year so that ActualDays measures only the partial-year
        // remainder, which may be negative. Example: 10 Mar 2019 to 5 Jan 2021 gives 2 * 365 + (5
        // Jan 2021 minus 10 Mar 2021, which is -64) = 666, one less than the 667 actual days
        // because 29 Feb 2020 is not counted.
        DateTime shiftedStart = new DateTime(end.Year, start.Month, start.Day);
        return (double)((end.Year - start.Year) * 365) + ActualDays(shiftedStart, end);
    }

    /// <summary>
    /// US 30/360 count. With method 1 the end-date adjustments apply unconditionally; with method 0
    /// they apply only when the start date qualifies. The start-date rules apply either way, and
    /// the tests on startDate.Day read the original day, not startDay.
    /// </summary>
    private static double Days360Us(DateTime startDate, DateTime endDate, byte method)
    {
        int endDay = endDate.Day;
        int startDay = startDate.Day;
        // Example: 28 Feb 2021 to 31 Mar 2021 with method 0 gives startDay 30 and endDay 31,
        // because the original start day 28 is under 30, so the count is 30 + 1 = 31. With method
        // 1, endDay becomes 30 and the result is 30.
        if (IsLastDayOfFebruary(endDate) && (IsLastDayOfFebruary(startDate) || method == 1))
        {
            endDay = 30;
        }
        if (endDay == 31 && (startDate.Day >= 30 || method == 1))
        {
            endDay = 30;
        }
        if (startDate.Day == 31)
        {
            startDay = 30;
        }
        if (IsLastDayOfFebruary(startDate))
        {
            startDay = 30;
        }
        return (endDate.Year - startDate.Year) * 360.0 + (endDate.Month - startDate.Month) * 30.0 + (endDay - startDay);
    }

    /// <summary>
    /// European 30/360: a 31st at either end becomes the 30th, with no February rule. Rebuilding
    /// the dates with day 30 is valid because only 31-day months reach those branches.
    /// </summary>
    private static double Days360European(DateTime startDate, DateTime endDate)
    {
        int endDay = endDate.Day;
        int startDay = startDate.Day;
        if (startDay == 31)
        {
            startDay = 30;
        }
        if (endDay == 31)
        {
            endDay = 30;
        }
        return Days360FromParts(new DateTime(startDate.Year, startDate.Month, startDay), new DateTime(endDate.Year, endDate.Month, endDay));
    }

    /// <summary>
    /// True for 28 Feb in common years and for 29 Feb in leap years.
    /// </summary>
    private static bool IsLastDayOfFebruary(DateTime date)
    {
        return date.Month == 2 && IsLastDayOfMonth(date);
    }

    private static bool IsLastDayOfMonth(DateTime date)
    {
        return DaysInMonth(date.Year, date.Month) == date.Day;
    }

    /// <summary>
    /// Year length used by the depreciation functions. Basis 1 takes 365 or 366 from the calendar
    /// year of date. Other bases go through AnnualBasis with a zero-length range, which gives 360
    /// for bases 0, 2 and 4 and 365 for basis 3.
    /// </summary>
    private static double DaysInYear(DateTime date, int basis)
    {
        if (basis != 1)
        {
            return AnnualBasis(date, date, basis);
        }
        return (!IsLeapYear(date.Year)) ? 365.0 : 366.0;
    }

    /// <summary>
    /// Gregorian rule applied to a double year: years divisible by 4 are leap unless they are
    /// divisible by 100, in which case they must also divide by 400. Example: 1900 falls to the 400
    /// test and fails, 2000 passes it, and 2024 returns true directly.
    /// </summary>
    private static bool IsLeapYear(double year)
    {
        if (year % 4.0 != 0.0 || year % 100.0 == 0.0)
        {
            return year % 400.0 == 0.0;
        }
        return true;
    }

    /// <summary>
    /// Days-per-year denominator. For basis 1, a range longer than a year averages the lengths of
    /// every calendar year it touches. Within a year, it is 366 if IncludesLeapYear says so,
    /// otherwise 365.
    /// </summary>
    private static double AnnualBasis(DateTime startDate, DateTime endDate, int basis)
    {
        switch (basis)
        {
            case 0:
            case 2:
            case 4:
                return 360.0;
            case 1:
                if (!IsWithinOneYear(startDate, endDate))
                {
                    // Example: 1 Jun 2019 to 1 Mar 2021 touches 2019, 2020 and 2021, so years is
                    // 3. The days from 1 Jan 2019 to 1 Jan 2022 are 365 + 366 + 365 = 1096, giving
                    // about 365.33.
                    double years = endDate.Year - startDate.Year + 1;
                    return ActualDays(new DateTime(startDate.Year, 1, 1), new DateTime(endDate.Year + 1, 1, 1)) / years;
                }
                if (IncludesLeapYear(startDate, endDate))
                {
                    return 366.0;
                }
                return 365.0;
            case 3:
                return 365.0;
            default:
                return 360.0;
        }
    }

    /// <summary>
    /// Day count between two dates for the given basis. For bases 2 and 3, method picks between
    /// actual days (1) and the basis's own counter; calls in this file pass 1, so those bases count
    /// actual days here. Bases 0 and 4 use US and European 30/360, basis 1 counts actual days, and
    /// any other basis yields 0.
    /// </summary>
    private static double DaysBetween(DateTime startDate, DateTime endDate, byte method, int basis)
    {
        double result = 0.0;
        switch (basis)
        {
            case 3:
                if (method != 1)
                {
                    result = Actual365Days(startDate, endDate);
                }
                else
                {
                    result = ActualDays(startDate, endDate);
                }
                break;
            case 4:
                result = Days360European(startDate, endDate);
                break;
            case 2:
                if (method != 1)
                {
                    result = Days360Us(startDate, endDate, 0);
                }
                else
                {
                    result = ActualDays(startDate, endDate);
                }
                break;
            case 1:
                result = ActualDays(startDate, endDate);
                break;
            case 0:
                result = Days360Us(startDate, endDate, 0);
                break;
        }
        return result;
    }

    /// <summary>
    /// True when endDate is at most one calendar year after startDate: either the same year, or the
    /// next year with the end month and day not past the start's. Example: 15 Mar 2020 to 15 Mar
    /// 2021 is within a year, while 16 Mar 2021 is not. A pair in the same year returns true
    /// whatever its order.
    /// </summary>
    private static bool IsWithinOneYear(DateTime startDate, DateTime endDate)
    {
        if (startDate.Year != endDate.Year)
        {
            if (endDate.Year != startDate.Year + 1)
            {
                return false;
            }
            if (startDate.Month <= endDate.Month && (startDate.Month != endDate.Month || startDate.Day < endDate.Day))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Decides whether a range within one year counts 366 days. That holds for a leap year
    /// containing both dates, an end on 29 February, or a crossing of 29 February as judged by
    /// SpansLeapDay.
    /// </summary>
    private static bool IncludesLeapYear(DateTime startDate, DateTime endDate)
    {
        if (startDate.Year == endDate.Year && IsLeapYear(startDate.Year))
        {
            return true;
        }
        if ((endDate.Month == 2 && endDate.Day == 29) || SpansLeapDay(startDate, endDate))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// For adjacent years only one of the two can be leap. So it checks for a leap start year with
    /// the start in January or February, or a leap end year with the end after February. Example:
    /// 10 Jan 2020 to 5 Jan 2021 spans 29 Feb 2020, but 10 Mar 2020 to 5 Jan 2021 does not. Ranges
    /// more than one year apart return false here.
    /// </summary>
    private static bool SpansLeapDay(DateTime startDate, DateTime endDate)
    {
        if (startDate.Year == endDate.Year && IsLeapYear(startDate.Year))
        {
            if (startDate.Month <= 2 && endDate.Month > 2)
            {
                return true;
            }
            return false;
        }
        if (startDate.Year == endDate.Year)
        {
            return false;
        }
        if (endDate.Year == startDate.Year + 1)
        {
            if (IsLeapYear(startDate.Year))
            {
                if (startDate.Month <= 2)
                {
                    return true;
                }
                return false;
            }
            if (IsLeapYear(endDate.Year))
            {
                if (endDate.Month > 2)
                {
                    return true;
                }
                return false;
            }
            return false;
        }
        return false;
    }

    /// <summary>
    /// Walks back from maturity in whole steps of monthStep, which is negative for coupon periods.
    /// It returns the first candidate on or before settlement, the coupon date that opens the
    /// period containing settlement. When settlement is already past maturity for a negative step,
    /// settlement itself is returned.
    /// </summary>
    private static DateTime FindCouponDateBefore(DateTime settlement, DateTime maturity, int monthStep, int basis, double reserved, bool endOfMonth)
    {
        bool outOfRange;
        if (monthStep > 0)
        {
            outOfRange = settlement < maturity;
        }
        else
        {
            outOfRange = maturity < settlement;
        }
        if (outOfRange)
        {
            return settlement;
        }
        // Starting at maturity means a settlement equal to maturity skips the loop and returns
        // maturity. For a negative step every candidate is earlier than maturity, so the loop
        // stops only once a candidate reaches settlement or earlier. The break is reached only
        // with a zero or positive step.
        DateTime result = maturity;
        int count = 1;
        // Example: maturity 15 Mar 2022, settlement 10 May 2020 and step -6 visit 15 Sep 2021, 15
        // Mar 2021 and 15 Sep 2020, then return 15 Mar 2020.
        while (result > settlement)
        {
            result = AddMonths(maturity, monthStep * count, basis, endOfMonth);
            if (result < maturity)
            {
                count++;
                continue;
            }
            result = settlement;
            break;
        }
        return result;
    }

    /// <summary>
    /// Same walk as FindCouponDateBefore, but previous keeps the last candidate still after
    /// settlement, so the result is the coupon date strictly after settlement. With the earlier
    /// example it returns 15 Sep 2020. A settlement exactly on 15 Sep 2020 returns 15 Mar 2021.
    /// </summary>
    private static DateTime FindCouponDateAfter(DateTime settlement, DateTime maturity, int monthStep, int basis, double reserved, bool endOfMonth)
    {
        bool outOfRange;
        if (monthStep > 0)
        {
            outOfRange = settlement < maturity;
        }
        else
        {
            outOfRange = maturity < settlement;
        }
        if (outOfRange)
        {
            return settlement;
        }
        DateTime current = maturity;
        DateTime previous = maturity;
        int count = 1;
        while (current > settlement)
        {
            previous = current;
            // As in FindCouponDateBefore, each candidate is computed from maturity with a growing
            // multiple, so a month-end clamp does not carry into later steps.
            current = AddMonths(maturity, monthStep * count, basis, endOfMonth);
            if (current < maturity)
            {
                count++;
                continue;
            }
            current = settlement;
            break;
        }
        return previous;
    }

    /// <summary>
    /// Takes the end-of-month flag from settlement, not from maturity, and steps back 12 /
    /// frequency months per coupon: -6 for frequency 2 and -3 for frequency 4.
    /// </summary>
    private static DateTime PreviousCouponDate(DateTime settlement, DateTime maturity, int frequency, int basis)
    {
        bool endOfMonth = false;
        if (DaysInMonth(settlement.Year, settlement.Month) == settlement.Day)
        {
            endOfMonth = true;
        }
        int monthStep = -12 / frequency;
        return FindCouponDateBefore(settlement, maturity, monthStep, basis, 0.0, endOfMonth);
    }

    /// <summary>
    /// Actual length of the coupon period around settlement, used by DaysInCouponPeriod for basis
    /// 1; basis is fixed at 1 for both date lookups. Example: coupons on 15 Mar and 15 Sep give 184
    /// days.
    /// </summary>
    private static double CouponPeriodActualDays(DateTime settlement, DateTime maturity, int frequency)
    {
        DateTime previousCoupon = PreviousCouponDate(settlement, maturity, frequency, 1);
        DateTime nextCoupon = NextCouponDate(settlement, maturity, frequency, 1);
        return ActualDays(previousCoupon, nextCoupon);
    }

    private static DateTime NextCouponDate(DateTime settlement, DateTime maturity, int frequency, int basis)
    {
        bool endOfMonth = false;
        if (DaysInMonth(settlement.Year, settlement.Month) == settlement.Day)
        {
            endOfMonth = true;
        }
        int monthStep = -12 / frequency;
        return FindCouponDateAfter(settlement, maturity, monthStep, basis, 0.0, endOfMonth);
    }

    /// <summary>
    /// Finds the length of a month by stepping back one day from the first of the next month.
    /// December is answered directly because month + 1 would be 13, which DateTime rejects.
    /// </summary>
    private static int DaysInMonth(int year, int month)
    {
        if (month != 12)
        {
            DateTime firstOfNextMonth = new DateTime(year, month + 1, 1);
            return firstOfNextMonth.AddDays(-1.0).Day;
        }
        return 31;
    }

    private static DateTime AddMonths(DateTime date, int months, int basis, bool endOfMonth)
    {
        // DateTime.AddMonths clamps to the last valid day (31 Jan plus 1 month gives 28 or 29 Feb).
        // With endOfMonth, a date at month end stays at month end; basis does not change it.
        DateTime result = date.AddMonths(months);
        // Example: DateTime.AddMonths turns 30 Apr plus 1 month into 30 May. With endOfMonth it
        // becomes 31 May, because 30 Apr was a month end. A date that is not a month end is never
        // moved.
        if (endOfMonth && IsLastDayOfMonth(date))
        {
            return new DateTime(result.Year, result.Month, DaysInMonth(result.Year, result.Month));
        }
        return result;
    }

    /// <summary>
    /// Accrued interest as par * rate / frequency times the fraction of a coupon period accrued.
    /// The period containing firstInterest is located first. Accrual from its start, or from issue
    /// if later, to settlement gives the main fraction. If that period starts after issue, a second
    /// fraction covers issue up to the period start.
    /// </summary>
    internal static object AccruedInterestPeriodic(DateTime issue, DateTime firstInterest, DateTime settlement, double rate, double par, int frequency, int basis)
    {
        if (!(rate <= 0.0) && par > 0.0)
        {
            if (frequency != 1 && frequency != 2 && frequency != 4)
            {
                return FormulaError.InvalidNumber;
            }
            if (basis >= 0 && basis <= 4)
            {
                if (issue >= settlement)
                {
                    return FormulaError.InvalidNumber;
                }
                int periodsPerYear = frequency;
                int monthsPerPeriod = 12 / periodsPerYear;
                int monthStep = -monthsPerPeriod;
                DateTime periodStart = default(DateTime);
                DaysInMonth(firstInterest.Year, firstInterest.Month);
                // When settlement is after firstInterest, the schedule is taken from settlement.
                // PreviousCouponDate gets firstInterest in its settlement slot, so it steps back
                // from settlement in whole periods to the last date on or before firstInterest.
                // Otherwise the period is simply one coupon length before firstInterest.
                if (settlement > firstInterest)
                {
                    periodStart = PreviousCouponDate(firstInterest, settlement, frequency, basis);
                }
                else
                {
                    periodStart = AddMonths(firstInterest, monthStep, basis, false);
                }
                NextCouponDate(firstInterest, settlement, periodsPerYear, basis);
                // Accrual cannot begin before issue, so the later of issue and the period start is
                // used.
                DateTime accrualStart = (!(issue > periodStart)) ? periodStart : issue;
                double days = DaysBetween(accrualStart, settlement, 1, basis);
                // DaysInCouponPeriod rejects a start that is not before firstInterest, and its
                // error is passed on unchanged.
                object periodDaysValue = DaysInCouponPeriod(periodStart, firstInterest, periodsPerYear, basis);
                if (periodDaysValue is FormulaError)
                {
                    return periodDaysValue;
                }
                double periodDays = (double)periodDaysValue;
                double fraction = days / periodDays;
                // Only when the located period starts after issue is there a stretch from issue to
                // periodStart that the first fraction missed; it is added with its own
                // denominator. The later DaysInCouponPeriod casts repeat the arguments of the
                // checked call, so they never meet an error value.
                if (periodStart > issue)
                {
                    if (basis == 0)
                    {
                        days = Days360Us(issue, accrualStart, 1) - 1.0;
                    }
                    else
                    {
                        days = DaysBetween(issue, accrualStart, 1, basis);
                    }
                    if (basis == 0)
                    {
                        periodDays = (double)DaysInCouponPeriod(periodStart, firstInterest, periodsPerYear, basis);
                    }
                    else if (basis == 3)
                    {
                        periodDays = 365.0 / (double)periodsPerYear;
                    }
                    else
                    {
                        periodDays = (double)DaysInCouponPeriod(periodStart, firstInterest, periodsPerYear, basis) - 2.0;
                    }
                    fraction += days / periodDays;
                }
                // Example: par 1000, rate 0.10, frequency 2 and a total fraction of 0.5 give 1000
                // * 0.10 / 2 * 0.5 = 25.
                return par * rate / (double)periodsPerYear * fraction;
            }
            return FormulaError.InvalidNumber;
        }
        return FormulaError.InvalidNumber;
    }

    /// <summary>
    /// Simple interest from settlement to maturity: par * rate * days / yearDays. Example: par
    /// 1000, rate 0.06 and 180 days on basis 0 give 1000 * 0.06 * 180 / 360 = 30.
    /// </summary>
    internal static object SecurityDiscountRate(DateTime settlement, DateTime maturity, double rate, double par, int basis)
    {
        if (!(rate <= 0.0) && !(par <= 0.0) && !(settlement >= maturity) && basis >= 0 && basis <= 4)
        {
            double days = DaysBetween(settlement, maturity, 1, basis);
            double yearDays = AnnualBasis(settlement, maturity, basis);
            return par * rate * days / yearDays;
        }
        return FormulaError.InvalidNumber;
    }

    /// <summary>
    /// For bases 1 and 3 in a leap year, 28 and 29 February both become 28 February, so the
    /// depreciation day counts treat them alike. Other years and bases pass through unchanged.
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
    /// Multiplier on the straight-line rate, chosen by asset life: 1.5 for 3 to 4 years, 2 for 5 to
    /// 6, 2.5 above 6, and 1 otherwise. DegressiveDepreciation passes a ceiling, so only
    /// whole-number lives reach it.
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
    /// Degressive depreciation for one period. The straight-line rate is scaled by
    /// DepreciationCoefficient, and the first period is prorated by the days from purchase to the
    /// end of the first period. Later periods come from DegressiveDepreciationStep, starting from
    /// the cost left after the rounded first charge.
    /// </summary>
    internal static object DegressiveDepreciation(double cost, DateTime datePurchased, DateTime firstPeriod, double salvage, double period, double rate, int basis)
    {
        if (!(cost < 0.0) && !(salvage < 0.0) && !(salvage >= cost) && !(period < 0.0) && !(datePurchased >= firstPeriod) && !(rate < 0.0) && basis != 2)
        {
            // Lives strictly between 0 and 3 or strictly between 4 and 5 years are rejected.
            // Example: rate 0.15 gives life 6.67, lifeCeiling 7 and coefficient 2.5, so
            // depreciationRate is 0.375.
            double life = 1.0 / rate;
            if ((life > 0.0 && life < 3.0) || (life > 4.0 && life < 5.0))
            {
                return FormulaError.InvalidNumber;
            }
            double lifeCeiling = Math.Ceiling(1.0 / rate);
            if (period > lifeCeiling)
            {
                return 0;
            }
            double coefficient = DepreciationCoefficient(lifeCeiling);
            double depreciationRate = rate * coefficient;
            double yearDays = DaysInYear(datePurchased, basis);
            DateTime purchased = AdjustFebruaryEnd(datePurchased, basis);
            DateTime firstPeriodEnd = AdjustFebruaryEnd(firstPeriod, basis);
            // Example continuing rate 0.15 on basis 1: cost 2400, bought 19 Aug 2008, with the
            // first period ending 31 Dec 2008. That is 134 days over 366, so 134 / 366 * 0.375 *
            // 2400 is about 329.5, later rounded to 330.
            double firstPeriodDepreciation = DaysBetween(purchased, firstPeriodEnd, 1, basis) / yearDays * depreciationRate * cost;
            double firstDepreciation = 0.0;
            // A zero day count falls back to a full year's charge and keeps the schedule at
            // lifeCeiling periods. A partial first period adds one more period to the schedule.
            if (firstPeriodDepreciation == 0.0)
            {
                firstDepreciation = cost * depreciationRate;
            }
            else
            {
                firstDepreciation = firstPeriodDepreciation;
            }
            double periods = 0.0;
            if (firstPeriodDepreciation == 0.0)
            {
                periods = lifeCeiling;
            }
            else
            {
                periods = lifeCeiling + 1.0;
            }
            double depreciableAmount = cost - salvage;
            double cappedDepreciation = 0.0;
            if (firstDepreciation > depreciableAmount)
            {
                cappedDepreciation = depreciableAmount;
            }
            else
            {
                cappedDepreciation = firstDepreciation;
            }
            // The first charge is capped at cost minus salvage and then rounded. Later periods
            // depreciate from the rounded amount, not the exact one.
            double roundedDepreciation = RoundHalfAwayFromZero(cappedDepreciation);
            if (period == 0.0)
            {
                return roundedDepreciation;
            }
            // Periods 1 and later are computed by a recursion that starts with the period counter
            // at 1 and no charge yet.
            return DegressiveDepreciationStep(1.0, 0.0, depreciationRate, cost - roundedDepreciation, periods, period, salvage);
        }
        return FormulaError.InvalidNumber;
    }

    /// <summary>
    /// Compares with an absolute tolerance of 0.0001; the step recursion uses it to detect exactly
    /// two periods left on its double counters.
    /// </summary>
    private static bool NearlyEqual(double first, double second)
    {
        double tolerance = 0.0001;
        if (Math.Abs(first - second) < tolerance)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Applies one period's charge per call until currentPeriod passes targetPeriod, then returns
    /// the last charge rounded. Each call advances the counter first, so the charge for target
    /// period p is computed with currentPeriod p + 1 and periodsLeft = periods - p - 1. The
    /// recursion depth grows with targetPeriod.
    /// </summary>
    private static double DegressiveDepreciationStep(double currentPeriod, double depreciation, double rate, double remaining, double periods, double targetPeriod, double salvage)
    {
        if (currentPeriod > targetPeriod)
        {
            return RoundHalfAwayFromZero(depreciation);
        }
        currentPeriod += 1.0;
        double periodsLeft = periods - currentPeriod;
        // With two periods left, the charge is half of the remaining value, and rate becomes 1 for
        // later calls, so the next period takes all the remaining value down to salvage. Example:
        // with periods 8, target 5 charges half and target 6 charges the rest above salvage.
        double nextDepreciation = (!NearlyEqual(periods - currentPeriod, 2.0)) ? (remaining * rate) : (remaining * 0.5);
        rate = ((!NearlyEqual(periodsLeft, 2.0)) ? rate : 1.0);
        // Once the charge would take the remaining value under salvage, depreciation is at most
        // the excess.
        if (remaining - nextDepreciation < salvage)
        {
            if (remaining - salvage < 0.0)
            {
                depreciation = 0.0;
            }
            else
            {
                depreciation = remaining - salvage;
            }
        }
        else
        {
            depreciation = nextDepreciation;
        }
        remaining -= depreciation;
        return DegressiveDepreciationStep(currentPeriod, depreciation, rate, remaining, periods, targetPeriod, salvage);
    }

    /// <summary>
    /// Linear counterpart of DegressiveDepreciation. It uses the same argument checks and a
    /// prorated first period at the plain rate, then a fixed charge of rate * cost per period until
    /// the cost, less salvage and the first charge, is used up. The first charge is not rounded
    /// here.
    /// </summary>
    internal static object LinearDepreciation(double cost, DateTime datePurchased, DateTime firstPeriod, double salvage, double period, double rate, int basis)
    {
        if (!(cost < 0.0) && !(salvage < 0.0) && !(salvage >= cost) && !(period < 0.0) && !(datePurchased >= firstPeriod) && !(rate < 0.0) && basis != 2)
        {
            double lifeCeiling = Math.Ceiling(1.0 / rate);
            double yearDays = DaysInYear(datePurchased, basis);
            DateTime purchased = AdjustFebruaryEnd(datePurchased, basis);
            DateTime firstPeriodEnd = AdjustFebruaryEnd(firstPeriod, basis);
            double firstPeriodDepreciation = DaysBetween(purchased, firstPeriodEnd, 1, basis) / yearDays * rate * cost;
            double firstDepreciation = 0.0;
            if (firstPeriodDepreciation == 0.0)
            {
                firstDepreciation = cost * rate;
            }
            else
            {
                firstDepreciation = firstPeriodDepreciation;
            }
            double periods = 0.0;
            if (firstPeriodDepreciation == 0.0)
            {
                periods = lifeCeiling;
            }
            else
            {
                periods = lifeCeiling + 1.0;
            }
            double depreciableAmount = cost - salvage;
            double cappedDepreciation = 0.0;
            if (firstDepreciation > depreciableAmount)
            {
                cappedDepreciation = depreciableAmount;
            }
            else
            {
                cappedDepreciation = firstDepreciation;
            }
            // Periods past the schedule, which is lifeCeiling plus one when the first period is
            // partial, depreciate nothing.
            if (period > periods)
            {
                return 0.0;
            }
            if (period == 0.0)
            {
                return cappedDepreciation;
            }
            // Example: cost 2400, salvage 300 and rate 0.15 give a full charge of 360. After a
            // first charge of about 131.80, the unamortized balance is about 1968.20.
            double currentBalance = rate * cost;
            double unamortizedBalance = cost - salvage - cappedDepreciation;
            return LinearDepreciationStep(1.0, currentBalance, unamortizedBalance, period);
        }
        return FormulaError.InvalidNumber;
    }

    /// <summary>
    /// Each call caps the charge at what remains, so once the balance runs short the charge drops
    /// to the leftover and then to 0, and the reduced charge carries into later calls. Example: a
    /// charge of 360 against 100 remaining yields 100 and leaves 0, and every later period yields
    /// 0.
    /// </summary>
    private static double LinearDepreciationStep(double currentPeriod, double depreciation, double remaining, double targetPeriod)
    {
        if (currentPeriod > targetPeriod)
        {
            return depreciation;
        }
        depreciation = ((!(depreciation > remaining)) ? depreciation : remaining);
        double value = remaining - depreciation;
        remaining = ((value < 0.0) ? 0.0 : value);
        return LinearDepreciationStep(currentPeriod + 1.0, depreciation, remaining, targetPeriod);
    }

    /// <summary>
    /// Returns the weighted average time of the bond's discounted cash flows, in years, from
    /// WeightedCashFlowTerm. It first checks the frequency, non-negative rates, settlement before
    /// maturity and a basis of 0 to 4.
    /// </summary>
    internal static object PriceSecurityPeriodic(DateTime settlement, DateTime maturity, double couponRate, double yield, int frequency, int basis)
    {
        if ((frequency == 1 || frequency == 2 || frequency == 4) && !(couponRate < 0.0) && !(yield < 0.0) && !(settlement >= maturity) && basis >= 0 && basis <= 4)
        {
            return WeightedCashFlowTerm(settlement, maturity, couponRate, yield, frequency, basis, false);
        }
        return FormulaError.InvalidNumber;
    }

    /// <summary>
    /// Same checks as the unadjusted form, but WeightedCashFlowTerm also divides the result by 1 +
    /// yield / frequency.
    /// </summary>
    internal static object PriceSecurityPeriodicAdjusted(DateTime settlement, DateTime maturity, double couponRate, double yield, int frequency, int basis)
    {
        if ((frequency == 1 || frequency == 2 || frequency == 4) && !(couponRate < 0.0) && !(yield < 0.0) && !(settlement >= maturity) && basis >= 0 && basis <= 4)
        {
            return WeightedCashFlowTerm(settlement, maturity, couponRate, yield, frequency, basis, true);
        }
        return FormulaError.InvalidNumber;
    }

    /// <summary>
    /// Days from the coupon date on or before settlement to settlement. Basis 0 uses 30/360 US with
    /// method 0, bases 1 to 3 count actual days, and basis 4 uses European 30/360.
    /// </summary>
    internal static object DaysSincePreviousCoupon(DateTime settlement, DateTime maturity, int frequency, int basis)
    {
        if ((frequency == 1 || frequency == 2 || frequency == 4) && !(settlement >= maturity) && basis >= 0 && basis <= 4)
        {
            DateTime previousCoupon = PreviousCouponDate(settlement, maturity, frequency, basis);
            switch (basis)
            {
                case 0:
                    return Days360Us(previousCoupon, settlement, 0);
                case 1:
                case 2:
                case 3:
                    return ActualDays(previousCoupon, settlement);
                case 4:
                    return Days360European(previousCoupon, settlement);
                default:
                    return 0.0;
            }
        }
        return FormulaError.InvalidNumber;
    }

    /// <summary>
    /// Coupon period length: a nominal 360 or 365 days divided by frequency. Basis 1 instead
    /// measures the actual days between the surrounding coupon dates. Example: frequency 4 on basis
    /// 0 gives 90.
    /// </summary>
    internal static object DaysInCouponPeriod(DateTime settlement, DateTime maturity, int frequency, int basis)
    {
        if ((frequency == 1 || frequency == 2 || frequency == 4) && !(settlement >= maturity) && basis >= 0 && basis <= 4)
        {
            switch (basis)
            {
                case 0:
                    return 360.0 / (double)frequency;
                case 1:
                    return CouponPeriodActualDays(settlement, maturity, frequency);
                case 2:
                    return 360.0 / (double)frequency;
                case 3:
                    return 365.0 / (double)frequency;
                case 4:
                    return 360.0 / (double)frequency;
                default:
                    return 0.0;
            }
        }
        return FormulaError.InvalidNumber;
    }

    /// <summary>
    /// Days from settlement to the next coupon. For basis 0 this is the 30/360 period length
    /// counted with method 1, minus the 30/360 days already elapsed counted with method 0. Other
    /// bases count directly from settlement.
    /// </summary>
    internal static object DaysToNextCoupon(DateTime settlement, DateTime maturity, int frequency, int basis)
    {
        if ((frequency == 1 || frequency == 2 || frequency == 4) && !(settlement >= maturity) && basis >= 0 && basis <= 4)
        {
            switch (basis)
            {
                case 0:
                    {
                        DateTime previousCoupon = PreviousCouponDate(settlement, maturity, frequency, basis);
                        DateTime nextCoupon = NextCouponDate(settlement, maturity, frequency, basis);
                        double periodDays = Days360Us(previousCoupon, nextCoupon, 1);
                        double elapsedDays = Days360Us(previousCoupon, settlement, 0);
                        return periodDays - elapsedDays;
                    }
                case 2:
                case 3:
                case 1:
                    return ActualDays(settlement, NextCouponDate(settlement, maturity, frequency, basis));
                case 4:
                    return Days360European(settlement, NextCouponDate(settlement, maturity, frequency, basis));
                default:
                    return 0.0;
            }
        }
        return FormulaError.InvalidNumber;
    }

    /// <summary>
    /// Day count clamped below at zero, so an overlap window whose end precedes its start adds
    /// nothing to the fraction sums.
    /// </summary>
    private static double PositiveDaysBetween(DateTime startDate, DateTime endDate, int basis)
    {
        double days = DaysBetween(startDate, endDate, 1, basis);
        if (!(days > 0.0))
        {
            return 0.0;
        }
        return days;
    }

    /// <summary>
    /// 30/360 US with method 1, clamped at zero like PositiveDaysBetween.
    /// </summary>
    private static double PositiveDays360(DateTime startDate, DateTime endDate)
    {
        double days = Days360Us(startDate, endDate, 1);
        if (!(days > 0.0))
        {
            return 0.0;
        }
        return days;
    }

    /// <summary>
    /// Basis 0 uses the method 1 variant of 30/360 here, not the method 0 variant that DaysBetween
    /// would use.
    /// </summary>
    private static double PositivePeriodDays(DateTime startDate, DateTime endDate, int basis)
    {
        if (basis == 0)
        {
            return PositiveDays360(startDate, endDate);
        }
        return PositiveDaysBetween(startDate, endDate, basis);
    }

    /// <summary>
    /// Steps from startDate by monthStep until the date reaches or passes endDate, and returns the
    /// step count less one. That is the number of step dates strictly between startDate and
    /// endDate. Example: 15 Jan to 15 Jul with step 3 visits 15 Apr and 15 Jul, giving 1.
    /// </summary>
    private static double CountPeriods(DateTime endDate, DateTime startDate, int monthStep, int basis, bool excludeFirst)
    {
        bool isLastDay = endDate.Day == DaysInMonth(endDate.Year, endDate.Month);
        // The end-of-month rule is kept when endDate is a month end. It is also kept when endDate
        // falls late in a non-February month but not on its last day while startDate is a month
        // end, so steps from a month-end start keep landing on month ends.
        bool endOfMonth = isLastDay || (endDate.Month != 2 && endDate.Day > 28 && endDate.Day < DaysInMonth(endDate.Year, endDate.Month) && startDate.Day == DaysInMonth(startDate.Year, startDate.Month));
        DateTime anchor = AddMonths(endDate, 0, basis, endOfMonth);
        AddMonths(anchor, monthStep, basis, endOfMonth);
        bool outOfRange;
        if (monthStep > 0)
        {
            outOfRange = endDate < startDate;
        }
        else
        {
            outOfRange = startDate < endDate;
        }
        // With a positive step, an endDate before startDate returns 0 without looping.
        if (outOfRange)
        {
            return 0.0;
        }
        DateTime current = startDate;
        double count = 0.0;
        while (current < endDate)
        {
            current = AddMonths(current, monthStep, basis, endOfMonth);
            count += 1.0;
        }
        return count - 1.0;
    }

    /// <summary>
    /// Price per 100 of face for a security with an odd last period, computed from yield. The
    /// arguments are checked here, and OddLastPeriodCore does the work with computePrice true.
    /// </summary>
    internal static object ReturnOnInvestment(DateTime settlement, DateTime maturity, DateTime lastInterest, double rate, double yield, int redemption, int frequency, int basis)
    {
        if ((frequency == 1 || frequency == 2 || frequency == 4) && !(rate < 0.0) && !(yield < 0.0) && redemption >= 0 && !(maturity <= settlement) && !(settlement <= lastInterest) && basis >= 0 && basis <= 4)
        {
            return OddLastPeriodCore(settlement, maturity, lastInterest, rate, yield, redemption, frequency, basis, true);
        }
        return FormulaError.InvalidNumber;
    }

    /// <summary>
    /// The inverse: yield from price, through OddLastPeriodCore with computePrice false.
    /// </summary>
    internal static object ReturnOnInvestmentAlternate(DateTime settlement, DateTime maturity, DateTime lastInterest, double rate, double price, int redemption, int frequency, int basis)
    {
        if ((frequency == 1 || frequency == 2 || frequency == 4) && !(price < 0.0) && !(rate < 0.0) && redemption >= 0 && !(maturity <= settlement) && !(settlement <= lastInterest) && basis >= 0 && basis <= 4)
        {
            return OddLastPeriodCore(settlement, maturity, lastInterest, rate, price, redemption, frequency, basis, false);
        }
        return FormulaError.InvalidNumber;
    }

    /// <summary>
    /// Splits the span from lastInterest to maturity into quasi-coupon periods of 12 / frequency
    /// months, starting at lastInterest. Each period's day counts become fractions of its normal
    /// length: totalFraction for coupon days up to maturity, accruedFraction for the part before
    /// settlement, and remainingFraction for settlement to maturity. The sums then enter a one-step
    /// simple-interest discount.
    /// </summary>
    private static object OddLastPeriodCore(DateTime settlement, DateTime maturity, DateTime lastInterest, double rate, double value, int redemption, int frequency, int basis, bool computePrice)
    {
        double periodsPerYear = (double)frequency;
        int monthsPerPeriod = 12 / frequency;
        DateTime start = lastInterest;
        // CouponsRemaining counts from the coupon date on or before lastInterest on maturity's
        // schedule, so a last period shorter than one coupon makes the loop run once.
        double quasiPeriods = (double)CouponsRemaining(start, maturity, frequency, basis);
        DateTime periodStart = start;
        double totalFraction = 0.0;
        double accruedFraction = 0.0;
        double accruedDays = 0.0;
        double remainingFraction = 0.0;
        for (double index = 1.0; index <= quasiPeriods; index += 1.0)
        {
            DateTime periodEnd = AddMonths(periodStart, monthsPerPeriod, basis, false);
            double periodDays = PositivePeriodDays(periodStart, periodEnd, basis);
            // Only the final quasi period is cut at maturity; earlier ones count in full.
            double countedDays = ((!(index < quasiPeriods)) ? PositivePeriodDays(periodStart, maturity, basis) : periodDays);
            // Accrued days are the whole counted period if it ends before settlement, the part up
            // to settlement if settlement falls inside it, and 0 if it starts on or after
            // settlement.
            accruedDays = (periodEnd < settlement) ? countedDays : ((periodStart < settlement) ? PositiveDaysBetween(periodStart, settlement, basis) : 0.0);
            DateTime overlapStart = (settlement > periodStart) ? settlement : periodStart;
            DateTime overlapEnd = (maturity < periodEnd) ? maturity : periodEnd;
            double overlapDays = PositiveDaysBetween(overlapStart, overlapEnd, basis);
            periodStart = periodEnd;
            totalFraction += countedDays / periodDays;
            accruedFraction += accruedDays / periodDays;
            remainingFraction += overlapDays / periodDays;
        }
        // Coupon per 100 of face per period. redemptionValue adds the prorated coupons to the
        // redemption amount.
        double couponAmount = 100.0 * rate / periodsPerYear;
        double redemptionValue = totalFraction * couponAmount + (double)redemption;
        double denominator;
        double factor;
        double result;
        if (computePrice)
        {
            // Price: the maturity amount is discounted by simple interest over the remaining
            // fraction, then accrued interest is subtracted. Example with one quasi period: coupon
            // 3, redemption 100, accruedFraction 1/3, remainingFraction 2/3, yield 0.08 and
            // frequency 2 give 103 / (1 + 2/3 * 0.04) - 1, about 99.32.
            denominator = remainingFraction * value / periodsPerYear + 1.0;
            factor = accruedFraction * couponAmount;
            result = redemptionValue / denominator - factor;
        }
        else
        {
            // Yield: the gain from the dirty price (price plus accrued) to the maturity amount, as
            // a share of the dirty price, annualized over the remaining fraction. With the same
            // numbers and price 99.32, (103 - 100.32) / 100.32 * 2 / (2/3) is about 0.080.
            denominator = accruedFraction * couponAmount + value;
            factor = periodsPerYear / remainingFraction;
            result = (redemptionValue - denominator) / denominator * factor;
        }
        return result;
    }

    /// <summary>
    /// Price from a discount rate: redemption less discount * redemption * days / yearDays.
    /// Example: redemption 100, discount 0.05 and 90 days on basis 0 give 100 - 0.05 * 100 * 90 /
    /// 360 = 98.75.
    /// </summary>
    internal static object SecurityPriceAtDiscount(DateTime settlement, DateTime maturity, double discount, double redemption, int basis)
    {
        if (!(discount <= 0.0) && !(redemption <= 0.0) && basis >= 0 && basis <= 4 && !(settlement >= maturity))
        {
            double yearDays = AnnualBasis(settlement, maturity, basis);
            double days = DaysBetween(settlement, maturity, 1, basis);
            return redemption - discount * redemption * days / yearDays;
        }
        return FormulaError.InvalidNumber;
    }

    /// <summary>
    /// Bond-equivalent yield of a bill held at most one year, counted in actual days. Up to 182
    /// days it is 365 * discount / (360 - discount * days). Example: discount 0.05 over 91 days
    /// gives 18.25 / 355.45, about 0.0513. A settlement equal to maturity passes the check and
    /// takes this branch.
    /// </summary>
    internal static object TreasuryBillEquivalentYield(DateTime settlement, DateTime maturity, double discount)
    {
        if (discount <= 0.0 || settlement > maturity || settlement.AddYears(1) < maturity)
        {
            return FormulaError.InvalidNumber;
        }
        double days = ActualDays(settlement, maturity);
        if (!(days > 182.0))
        {
            return 365.0 * discount / (360.0 - discount * days);
        }
        // Longer bills solve a quadratic in the yield, with price taken per 1 of face. The result
        // is the root using the plus square root, 2 * (sqrt(radicand) - t) / (2t - 1) with t =
        // days / yearDays. yearDays is 366 only when the bill runs exactly 366 days.
        double price = (100.0 - discount * 100.0 * days / 360.0) / 100.0;
        double yearDays = ((days != 366.0) ? 365.0 : 366.0);
        double radicand = Math.Pow(days / yearDays, 2.0) - (2.0 * days / yearDays - 1.0) * (1.0 - 1.0 / price);
        double denominator = 2.0 * days / yearDays - 1.0;
        return 2.0 * (Math.Sqrt(radicand) - days / yearDays) / denominator;
    }

    /// <summary>
    /// Price per 100 of face from a bank discount over actual days on a 360-day year. Example:
    /// discount 0.09 over 91 days gives 100 * (1 - 0.02275) = 97.725.
    /// </summary>
    internal static object TreasuryBillPrice(DateTime settlement, DateTime maturity, double discount)
    {
        if (discount <= 0.0 || settlement > maturity || settlement.AddYears(1) < maturity)
        {
            return FormulaError.InvalidNumber;
        }
        double days = ActualDays(settlement, maturity);
        return 100.0 * (1.0 - discount * days / 360.0);
    }

    /// <summary>
    /// Bank-discount yield from a price per 100: the gain over the price, scaled from days to a
    /// 360-day year. Example: price 98.45 over 91 days gives 1.55 / 98.45 * 360 / 91, about 0.0623.
    /// </summary>
    internal static object TreasuryBillYield(DateTime settlement, DateTime maturity, double price)
    {
        if (price <= 0.0 || settlement >= maturity || settlement.AddYears(1) < maturity)
        {
            return FormulaError.InvalidNumber;
        }
        double days = ActualDays(settlement, maturity);
        return (100.0 - price) / price * 360.0 / days;
    }

    /// <summary>
    /// Simple yield: the gain from price to redemption relative to price, annualized by yearDays /
    /// days. Example: price 99.5, redemption 100 and 90 days on basis 0 give 0.5 / 99.5 * 4, about
    /// 0.0201.
    /// </summary>
    internal static object SecurityYieldFromPrice(DateTime settlement, DateTime maturity, double price, double redemption, int basis)
    {
        if (!(price <= 0.0) && !(redemption <= 0.0) && basis >= 0 && basis <= 4 && !(settlement >= maturity))
        {
            double yearDays = AnnualBasis(settlement, maturity, basis);
            double days = DaysBetween(settlement, maturity, 1, basis);
            return (redemption - price) / price * yearDays / days;
        }
        return FormulaError.InvalidNumber;
    }

    /// <summary>
    /// No arguments are checked here. The solver starts from 0.05, and any error it returns is
    /// reported as no convergence, whatever its cause.
    /// </summary>
    internal static object SolveOddFirstCouponYield(DateTime settlement, DateTime maturity, DateTime issue, DateTime firstCoupon, double rate, double price, int redemption, int frequency, int basis)
    {
        OddFirstCouponSolver solver = new OddFirstCouponSolver(settlement, maturity, issue, firstCoupon, rate, redemption, frequency, basis, price, 0.05);
        object result = solver.Solve(0.05);
        if (result is FormulaError)
        {
            return FormulaError.NoConvergence;
        }
        return result;
    }

    /// <summary>
    /// Price per 100 of face for a security with an odd first coupon; the checks demand issue &lt;
    /// settlement &lt; firstCoupon &lt; maturity. A first period shorter than a normal one uses a
    /// direct discounted cash-flow sum. A long first period is split into quasi-coupon periods
    /// counted back from firstCoupon, whose fractions size the first coupon and the accrued
    /// interest.
    /// </summary>
    internal static object OddFirstCouponPrice(DateTime settlement, DateTime maturity, DateTime issue, DateTime firstCoupon, double rate, double yield, int redemption, int frequency, int basis)
    {
        if ((frequency == 1 || frequency == 2 || frequency == 4) && !(rate < 0.0) && !(yield < 0.0) && redemption >= 0 && !(maturity <= firstCoupon) && !(firstCoupon <= settlement) && !(settlement <= issue) && basis >= 0 && basis <= 4)
        {
            DaysInMonth(maturity.Year, maturity.Month);
            int monthsPerPeriod = 12 / frequency;
            int monthStep = -monthsPerPeriod;
            double periodDays = (double)DaysInCouponPeriod(settlement, maturity, frequency, basis);
            double couponCount = (double)CouponsRemaining(settlement, maturity, frequency, basis);
            double firstPeriodDays = PositiveDaysBetween(issue, firstCoupon, basis);
            // Short first period: the first coupon is prorated by firstPeriodDays / periodDays and
            // discounted by the fraction of a period from settlement to firstCoupon. Each later
            // coupon and the redemption are discounted by one more whole period, and interest
            // accrued from issue to settlement is subtracted.
            if (firstPeriodDays < periodDays)
            {
                double daysToFirstCoupon = PositiveDaysBetween(settlement, firstCoupon, basis);
                double accruedDays = PositiveDaysBetween(issue, settlement, basis);
                double discountBase = yield / (double)frequency + 1.0;
                double fraction = daysToFirstCoupon / periodDays;
                double redemptionDiscount = Math.Pow(discountBase, couponCount - 1.0 + fraction);
                double redemptionValue = (double)redemption / redemptionDiscount;
                double firstCouponValue = 100.0 * rate / (double)frequency * firstPeriodDays / periodDays / Math.Pow(discountBase, fraction);
                double couponSum = 0.0;
                for (int i = 2; (double)i <= couponCount; i++)
                {
                    double couponValue = 100.0 * rate / (double)frequency / Math.Pow(discountBase, (double)i - 1.0 + fraction);
                    couponSum += couponValue;
                }
                double periodRate = rate / (double)frequency;
                double accruedInterest = accruedDays / periodDays * periodRate * 100.0;
                return redemptionValue + firstCouponValue + couponSum - accruedInterest;
            }
            // Long first period: quasi periods are walked backward from firstCoupon. Index
            // quasiCoupons is the latest period, and index 1, reached last, is the earliest and
            // counts only from issue to its end. Each period adds its counted days, and the part
            // of issue-to-settlement inside it, as fractions of its length (actual for basis 1,
            // periodDays otherwise).
            double quasiCoupons = (double)CouponsRemaining(issue, firstCoupon, frequency, basis);
            DateTime periodEnd = firstCoupon;
            double totalFraction = 0.0;
            double accruedFraction = 0.0;
            double countedDays = 0.0;
            double accruedDaysInPeriod = 0.0;
            for (double index = quasiCoupons; index >= 1.0; index -= 1.0)
            {
                DateTime periodStart = AddMonths(periodEnd, monthStep, basis, false);
                double quasiPeriodDays = 0.0;
                quasiPeriodDays = ((basis != 1) ? periodDays : PositiveDaysBetween(periodStart, periodEnd, basis));
                countedDays = ((!(index > 1.0)) ? PositiveDaysBetween(issue, periodEnd, basis) : quasiPeriodDays);
                DateTime overlapStart = (issue > periodStart) ? issue : periodStart;
                DateTime overlapEnd = (settlement < periodEnd) ? settlement : periodEnd;
                accruedDaysInPeriod = PositiveDaysBetween(overlapStart, overlapEnd, basis);
                periodEnd = periodStart;
                totalFraction += countedDays / quasiPeriodDays;
                accruedFraction += accruedDaysInPeriod / quasiPeriodDays;
            }
            // Days from settlement to the next quasi-coupon date. Bases 2 and 3 count directly;
            // the others take the period length minus the days since the previous quasi-coupon
            // date. The wrapped lookups are cast straight to DateTime because settlement is
            // already known to be before firstCoupon.
            double daysToNextCoupon = 0.0;
            if (basis != 2 && basis != 3)
            {
                double daysSincePrevious = DaysBetween((DateTime)PreviousCouponDateWrapped(settlement, firstCoupon, frequency, basis), settlement, 1, basis);
                daysToNextCoupon = periodDays - daysSincePrevious;
            }
            else
            {
                DateTime nextCoupon = (DateTime)NextCouponDateWrapped(settlement, firstCoupon, frequency, basis);
                daysToNextCoupon = PositiveDaysBetween(settlement, nextCoupon, basis);
            }
            // Number of dates, stepping forward from settlement one period at a time, that fall
            // before firstCoupon. Together with nextFraction it forms the first coupon's discount
            // exponent, and each regular coupon after it adds one period.
            double periodsToFirstCoupon = CountPeriods(firstCoupon, settlement, monthsPerPeriod, basis, true);
            double remainingCoupons = (double)CouponsRemaining(firstCoupon, maturity, frequency, basis);
            double discountFactor = yield / (double)frequency + 1.0;
            double nextFraction = daysToNextCoupon / periodDays;
            double totalDiscount = Math.Pow(discountFactor, nextFraction + periodsToFirstCoupon + remainingCoupons);
            double discountedRedemption = (double)redemption / totalDiscount;
            double firstCouponPart = 100.0 * rate / (double)frequency * totalFraction / Math.Pow(discountFactor, periodsToFirstCoupon + nextFraction);
            double laterCoupons = 0.0;
            for (int j = 1; (double)j <= remainingCoupons; j++)
            {
                double couponPart = 100.0 * rate / (double)frequency / Math.Pow(discountFactor, (double)j + periodsToFirstCoupon + nextFraction);
                laterCoupons += couponPart;
            }
            double accrued = 100.0 * rate / (double)frequency * accruedFraction;
            return discountedRedemption + firstCouponPart + laterCoupons - accrued;
        }
        return FormulaError.InvalidNumber;
    }

    /// <summary>
    /// Price per 100 of face of a regular coupon security. The coupons of 100 * rate / frequency
    /// and the redemption are discounted by the fraction of a period to the next coupon plus whole
    /// periods, and accrued interest is subtracted. With a single coupon left, simple interest is
    /// used instead.
    /// </summary>
    internal static object OddPeriodPrice(DateTime settlement, DateTime maturity, double rate, double yield, int redemption, int frequency, int basis)
    {
        if ((frequency == 1 || frequency == 2 || frequency == 4) && !(rate < 0.0) && !(yield < 0.0) && redemption > 0 && !(settlement >= maturity) && basis >= 0 && basis <= 4)
        {
            double couponCount = (double)CouponsRemaining(settlement, maturity, frequency, basis);
            double accruedDays = DaysBetween((DateTime)PreviousCouponDateWrapped(settlement, maturity, frequency, basis), settlement, 1, basis);
            double periodDays = (double)DaysInCouponPeriod(settlement, maturity, frequency, basis);
            double daysToNext = periodDays - accruedDays;
            double coupon = 100.0 * rate / (double)frequency;
            double accruedInterest = coupon * accruedDays / periodDays;
            double discountedRedemption = (double)redemption / Math.Pow(1.0 + yield / (double)frequency, couponCount - 1.0 + daysToNext / periodDays);
            double couponSum = 0.0;
            for (int i = 1; (double)i <= couponCount; i++)
            {
                couponSum += coupon / Math.Pow(1.0 + yield / (double)frequency, (double)i - 1.0 + daysToNext / periodDays);
            }
            // Example: one coupon of 3, redemption 100, a 180-day period with 60 days accrued, and
            // yield 0.08 at frequency 2 give 103 / (1 + 120/180 * 0.04) - 1, about 99.32.
            if (couponCount == 1.0)
            {
                return ((double)redemption + coupon) / (1.0 + daysToNext / periodDays * yield / (double)frequency) - accruedInterest;
            }
            return discountedRedemption + couponSum - accruedInterest;
        }
        return FormulaError.InvalidNumber;
    }

    /// <summary>
    /// Price per 100 of a security paying all its interest at maturity. The maturity value, 100
    /// plus interest from issue to maturity, is discounted by simple interest at yield from
    /// settlement to maturity, then interest accrued from issue to settlement is subtracted.
    /// yearDays is taken over issue to settlement.
    /// </summary>
    internal static object MarginalSecurityYield(DateTime settlement, DateTime maturity, DateTime issue, double rate, double yield, int basis)
    {
        if (!(rate < 0.0) && !(yield < 0.0) && !(settlement >= maturity) && basis >= 0 && basis <= 4)
        {
            double yearDays = AnnualBasis(issue, settlement, basis);
            double issueToMaturity = DaysBetween(issue, maturity, 1, basis);
            double issueToSettlement = DaysBetween(issue, settlement, 1, basis);
            double settlementToMaturity = issueToMaturity - issueToSettlement;
            // Example on basis 0: rate and yield 0.06, 360 days from issue to maturity and 90 to
            // settlement give 106 / (1 + 270/360 * 0.06) - 1.5 = 106 / 1.045 - 1.5, about 99.935.
            double numerator = 100.0 + issueToMaturity / yearDays * rate * 100.0;
            double denominator = 1.0 + settlementToMaturity / yearDays * yield;
            double accruedInterest = issueToSettlement / yearDays * rate * 100.0;
            return numerator / denominator - accruedInterest;
        }
        return FormulaError.InvalidNumber;
    }

    /// <summary>
    /// Inverse of MarginalSecurityYield: yield from price for a security paying interest at
    /// maturity. The maturity value per 1 of face, less the dirty price, over the dirty price, is
    /// annualized by yearDays / settlementToMaturity. With the previous example and price 99.935,
    /// (1.06 - 1.01435) / 1.01435 * 360 / 270 gives about 0.060.
    /// </summary>
    internal static object MarginalSecurityYieldAlternate(DateTime settlement, DateTime maturity, DateTime issue, double rate, double price, int basis)
    {
        if (!(rate < 0.0) && !(price <= 0.0) && !(settlement >= maturity) && basis >= 0 && basis <= 4)
        {
            double yearDays = AnnualBasis(issue, settlement, basis);
            double issueToMaturity = DaysBetween(issue, maturity, 1, basis);
            double issueToSettlement = DaysBetween(issue, settlement, 1, basis);
            double settlementToMaturity = issueToMaturity - issueToSettlement;
            double numerator = issueToMaturity / yearDays * rate + 1.0 - price / 100.0 - issueToSettlement / yearDays * rate;
            double denominator = price / 100.0 + issueToSettlement / yearDays * rate;
            double factor = yearDays / settlementToMaturity;
            return numerator / denominator * factor;
        }
        return FormulaError.InvalidNumber;
    }

    /// <summary>
    /// Yield from price for a regular coupon security. With at most one coupon left the answer is
    /// closed-form simple interest. Otherwise an iterative solver starts from 0.05, and any error
    /// it returns becomes a no-convergence error.
    /// </summary>
    internal static object SolveOddCouponYield(DateTime settlement, DateTime maturity, double rate, double price, double redemption, int frequency, int basis)
    {
        if ((frequency == 1 || frequency == 2 || frequency == 4) && !(rate < 0.0) && !(price <= 0.0) && !(redemption <= 0.0) && !(settlement >= maturity) && basis >= 0 && basis <= 4)
        {
            double couponCount = (double)CouponsRemaining(settlement, maturity, frequency, basis);
            double accruedDays = DaysBetween((DateTime)PreviousCouponDateWrapped(settlement, maturity, frequency, basis), settlement, 1, basis);
            double periodDays = (double)DaysInCouponPeriod(settlement, maturity, frequency, basis);
            double remainingDays = periodDays - accruedDays;
            if (couponCount <= 1.0)
            {
                double currentPrice = price;
                // Example: redemption 100, rate 0.06, frequency 2, a 180-day period with 60 days
                // accrued and price 99.32 give (1.03 - 1.0032) / 1.0032 * 2 * 180 / 120, about
                // 0.080. This matches the price example in OddPeriodPrice.
                double numerator = redemption / 100.0 + rate / (double)frequency - (currentPrice / 100.0 + accruedDays / periodDays * rate / (double)frequency);
                double denominator = currentPrice / 100.0 + accruedDays / periodDays * rate / (double)frequency;
                return numerator / denominator * (double)frequency * periodDays / remainingDays;
            }
            // The int cast truncates redemption toward zero before the solver sees it.
            OddCouponYieldSolver solver = new OddCouponYieldSolver(settlement, maturity, rate, (int)redemption, frequency, basis, price, 0.05);
            object result = solver.Solve(0.05);
            if (result is FormulaError)
            {
                return FormulaError.NoConvergence;
            }
            return result;
        }
        return FormulaError.InvalidNumber;
    }

    /// <summary>
    /// Each coupon and the redemption of 100 are discounted at yield / frequency per period and
    /// weighted by their time in periods. The weighted total over the present value, divided by
    /// frequency, gives the average time in years. modified further divides by 1 + yield /
    /// frequency.
    /// </summary>
    private static double WeightedCashFlowTerm(DateTime settlement, DateTime maturity, double couponRate, double yield, int frequency, int basis, bool modified)
    {
        double daysSincePrevious = (double)DaysSincePreviousCoupon(settlement, maturity, frequency, basis);
        double periodDays = (double)DaysInCouponPeriod(settlement, maturity, frequency, basis);
        double couponCount = (double)CouponsRemaining(settlement, maturity, frequency, basis);
        // firstFraction is the share of the current period left until the next coupon. The
        // redemption sits at the last coupon's time.
        double firstFraction = (periodDays - daysSincePrevious) / periodDays;
        double lastTerm = firstFraction + couponCount - 1.0;
        double discountBase = yield / (double)frequency + 1.0;
        double lastDiscount = Math.Pow(discountBase, lastTerm);
        double weightedRedemption = lastTerm * 100.0 / lastDiscount;
        double discountedRedemption = 100.0 / lastDiscount;
        double weightedCoupons = 0.0;
        double discountedCoupons = 0.0;
        for (int i = 1; (double)i <= couponCount; i++)
        {
            double term = (double)i - 1.0 + firstFraction;
            double discount = Math.Pow(discountBase, term);
            double couponValue = 100.0 * couponRate / (double)frequency / discount;
            weightedCoupons += couponValue * term;
            discountedCoupons += couponValue;
        }
        double weightedTotal = weightedRedemption + weightedCoupons;
        double presentValue = discountedRedemption + discountedCoupons;
        if (modified)
        {
            // Example: two coupons of 4 at 0.5 and 1.5 periods with zero yield give (4 * 0.5 + 4 *
            // 1.5 + 100 * 1.5) / 108 / 2 = 158 / 216, about 0.73 years.
            return weightedTotal / presentValue / (double)frequency / discountBase;
        }
        return weightedTotal / presentValue / (double)frequency;
    }

    /// <summary>
    /// Checked wrapper that returns a boxed DateTime or FormulaError.InvalidNumber. Callers here
    /// cast the result only after their own checks have ruled out the error.
    /// </summary>
    internal static object PreviousCouponDateWrapped(DateTime settlement, DateTime maturity, int frequency, int basis)
    {
        if ((frequency == 1 || frequency == 2 || frequency == 4) && !(settlement >= maturity) && basis >= 0 && basis <= 4)
        {
            return PreviousCouponDate(settlement, maturity, frequency, basis);
        }
        return FormulaError.InvalidNumber;
    }

    internal static object NextCouponDateWrapped(DateTime settlement, DateTime maturity, int frequency, int basis)
    {
        if ((frequency == 1 || frequency == 2 || frequency == 4) && !(settlement >= maturity) && basis >= 0 && basis <= 4)
        {
            return NextCouponDate(settlement, maturity, frequency, basis);
        }
        return FormulaError.InvalidNumber;
    }

    /// <summary>
    /// Number of coupons left, as the months between the coupon date on or before settlement and
    /// maturity, times frequency / 12. Example: settlement 10 May 2020, maturity 15 Mar 2022 and
    /// frequency 2 give a previous coupon of 15 Mar 2020, which is 24 months before maturity, so 4
    /// coupons.
    /// </summary>
    internal static object CouponsRemaining(DateTime settlement, DateTime maturity, int frequency, int basis)
    {
        if ((frequency == 1 || frequency == 2 || frequency == 4) && !(settlement >= maturity) && basis >= 0 && basis <= 4)
        {
            DateTime previousCoupon = PreviousCouponDate(settlement, maturity, frequency, basis);
            return (double)((maturity.Year - previousCoupon.Year) * 12 + (maturity.Month - previousCoupon.Month)) * (double)frequency / 12.0;
        }
        return FormulaError.InvalidNumber;
    }

    /// <summary>
    /// Future value of a present amount plus level payments: -(presentValue * growth) - payment *
    /// (1 + type * rate) * (growth - 1) / rate, where type 1 puts payments at the start of each
    /// period. At rate 0 it is -(presentValue + payment * periods). Example: rate 0.01, 12 periods,
    /// payment -100, presentValue 0 and type 0 give about 1268.25.
    /// </summary>
    internal static double AnnuityPresentValue(double rate, double periods, double payment, double presentValue, double type)
    {
        double result = 0.0;
        if (rate == 0.0)
        {
            result = (0.0 - presentValue - payment * periods);
        }
        else
        {
            double growth = ArithmeticHelper.Power(1.0 + rate, periods);
            result = 0.0 - presentValue * growth;
            result -= payment * (1.0 + type * rate) * (growth - 1.0) / rate;
        }
        return result;
    }

    /// <summary>
    /// Present value from payments and a future value. The future value and the accumulated
    /// payments are taken at the end and divided back by growth = (1 + rate)^periods. Example: rate
    /// 0.01, 12 periods, payment -100 and futureValue 0 give 1268.25 / 1.126825, about 1125.51.
    /// </summary>
    internal static double AnnuityPayment(double rate, double periods, double payment, double futureValue, double type)
    {
        double result = 0.0;
        if (rate == 0.0)
        {
            result = (0.0 - futureValue - payment * periods);
        }
        else
        {
            result = 0.0 - futureValue;
            double growth = Math.Pow(1.0 + rate, periods);
            // When growth overflows, the general formula would give infinity over infinity. The
            // limit for an unending stream, -payment * (1 + rate * type) / rate, is used instead.
            if (double.IsInfinity(growth))
            {
                result = 0.0 - payment * (1.0 + rate * type) / rate;
            }
            else
            {
                result -= payment * (1.0 + type * rate) * ((growth - 1.0) / rate);
                result /= growth;
            }
        }
        return result;
    }

    /// <summary>
    /// Principal part of the payment in one period. The balance is rolled forward a period at a
    /// time: each interest charge (balance * rate) is added to the negative payment to give that
    /// period's principal, which then reduces the balance. Principal therefore comes out negative
    /// for a positive loan.
    /// </summary>
    internal static double CumulativePrincipal(double rate, double period, double periods, double presentValue, double futureValue, double type)
    {
        double payment = PeriodicPayment(rate, periods, presentValue, futureValue, type);
        double principal = payment;
        double interest = 0.0;
        // For start-of-period payments the first payment is all principal. It comes off the
        // balance up front and the period count shrinks by one, so period 1 returns the payment
        // itself.
        if (type == 1.0)
        {
            period -= 1.0;
            presentValue += payment;
        }
        for (int i = 0; (double)i < period; i++)
        {
            interest = presentValue * rate;
            principal = payment + interest;
            presentValue += principal;
        }
        return principal;
    }

    /// <summary>
    /// Interest part of the payment in one period, using the same balance roll, returned with the
    /// opposite sign to the balance. Example: rate 0.01, 12 periods and presentValue 1000 give a
    /// payment of about -88.85 and period 1 interest of -10. With type 1, period 1 returns 0.
    /// </summary>
    internal static double CumulativeInterest(double rate, double period, double periods, double presentValue, double futureValue, double type)
    {
        double payment = PeriodicPayment(rate, periods, presentValue, futureValue, type);
        double principal = 0.0;
        double result = 0.0;
        if (type == 1.0)
        {
            period -= 1.0;
            presentValue += payment;
        }
        for (int i = 0; (double)i < period; i++)
        {
            result = presentValue * rate;
            principal = payment + result;
            presentValue += principal;
        }
        return 0.0 - result;
    }

    /// <summary>
    /// Level payment that takes presentValue to futureValue over periods: -(futureValue +
    /// presentValue * growth) divided by the future value of a unit payment stream. At rate 0 the
    /// total is split evenly. Example: rate 0.01, 12 periods and presentValue 1000 give -1126.83 /
    /// 12.6825, about -88.85.
    /// </summary>
    internal static double PeriodicPayment(double rate, double periods, double presentValue, double futureValue, double type)
    {
        double result = 0.0;
        if (rate == 0.0)
        {
            result = (0.0 - (futureValue + presentValue)) / periods;
        }
        else
        {
            double growth = Math.Pow(1.0 + rate, periods);
            // With overflowing growth the payment tends to interest on the present value alone,
            // divided by 1 + rate for type 1.
            if (double.IsInfinity(growth))
            {
                result = 0.0 - presentValue * rate / (1.0 + rate * type);
            }
            else
            {
                result = 0.0 - futureValue;
                result = (result - presentValue * growth) / ((1.0 + type * rate) * ((growth - 1.0) / rate));
            }
        }
        return result;
    }

    internal static object InterestPortion(double rate, double period, double periods, double presentValue, double futureValue, double type)
    {
        if (periods + presentValue + period * rate == 0.0)
        {
            return 0.0;
        }
        InterestPortionCalculator calculator = new InterestPortionCalculator();
        return calculator.Calculate(rate, period, periods, presentValue, futureValue, type);
    }

    /// <summary>
    /// Number of periods needed to take presentValue to futureValue with level payments; at rate 0
    /// it is -(presentValue + futureValue) / payment. Example: rate 0.01, payment -100,
    /// presentValue 1000 and futureValue 0 give log(-10000 / -9000) / log(1.01), about 10.59.
    /// </summary>
    internal static double PeriodsToReachValue(double rate, double payment, double presentValue, double futureValue, double type)
    {
        if (rate == 0.0)
        {
            return -(presentValue + futureValue) / payment;
        }
        double factor = 1.0 + rate * type;
        // Logarithm base (1 + rate).
        return Math.Log((payment * factor / rate - futureValue) / (presentValue + payment * factor / rate), 1.0 + rate);
    }

    /// <summary>
    /// Fixed-declining-balance depreciation. The yearly rate 1 - (salvage / cost)^(1 / life) is
    /// rounded to three decimals, the first year is prorated by month / 12, and each later year
    /// charges the rate on the value left. A period past life is the partial final year covering
    /// the remaining 12 - month months.
    /// </summary>
    internal static object DecliningBalanceDepreciation(double cost, double salvage, double life, double period, double month)
    {
        if (period > life + 1.0)
        {
            return FormulaError.InvalidNumber;
        }
        if (period > life && month == 12.0)
        {
            return FormulaError.InvalidNumber;
        }
        // A zero cost returns 0 before the rate formula would divide by it.
        if (cost == 0.0)
        {
            return 0.0;
        }
        double rate = 1.0 - Math.Pow(salvage / cost, 1.0 / life);
        rate = Math.Floor(rate * 1000.0 + 0.5) / 1000.0;
        double depreciation = cost * rate * month / 12.0;
        if (period <= 1.0)
        {
            return depreciation * period;
        }
        // After the loop, depreciation holds the total depreciated through period - 1, not a
        // single year's charge. Example: cost 1,000,000, salvage 100,000, life 6 and month 7 give
        // rate 0.319 and a first year of 186,083.33. The second year is (1,000,000 - 186,083.33) *
        // 0.319, about 259,639.42.
        for (int i = 2; (double)i < period; i++)
        {
            depreciation += (cost - depreciation) * rate;
        }
        if (period > life)
        {
            return (cost - depreciation) * rate * (12.0 - month) / 12.0;
        }
        return (cost - depreciation) * rate;
    }

    /// <summary>
    /// Declining charges for whole periods: each period charges rate = factor / life times the
    /// remaining value, but never more than what is left above salvage. period is rounded half up
    /// to whole periods, and the last charge is reduced by the distance between period and that
    /// whole number.
    /// </summary>
    internal static object VariableDecliningBalance(double cost, double salvage, double life, double period, double factor)
    {
        if (period >= life + 1.0)
        {
            return FormulaError.InvalidNumber;
        }
        double rate = factor / life;
        double accumulated = 0.0;
        double depreciation = 0.0;
        int wholePeriods = (int)(period + 0.5);
        // Example: cost 2400, salvage 300, life 10 and factor 2 give rate 0.2 and charges of 480,
        // then 384. Period 1.5 rounds to 2 and returns 384 - 384 * 0.5 = 192.
        for (int i = 1; i <= wholePeriods; i++)
        {
            depreciation = Math.Min((cost - accumulated) * rate, cost - accumulated - salvage);
            accumulated += depreciation;
        }
        return depreciation - depreciation * Math.Abs(period - (double)wholePeriods);
    }

    /// <summary>
    /// Total declining-balance depreciation between startPeriod and endPeriod. Unless noSwitch is
    /// set, each period takes the larger of the declining charge and a straight-line spread of what
    /// is left above salvage over the life remaining, floored at one period. Only periods numbered
    /// above startPeriod are summed, and the total is adjusted by the last charge times the gap
    /// between the whole period count and endPeriod.
    /// </summary>
    internal static double VariableDecliningBalanceWithSwitch(double cost, double salvage, double life, double startPeriod, double endPeriod, double factor, bool noSwitch)
    {
        if (endPeriod > life + 1.0)
        {
            return 0.0;
        }
        double rate = factor / life;
        double accumulated = 0.0;
        double total = 0.0;
        double depreciation = 0.0;
        int wholePeriods = (int)(endPeriod + 0.5);
        for (int i = 1; i <= wholePeriods; i++)
        {
            depreciation = Math.Min((cost - accumulated) * rate, cost - accumulated - salvage);
            if (!noSwitch)
            {
                // Example: with life 10, period 8 spreads the remaining depreciable amount over 3
                // periods, and period 10 or later spreads it over 1.
                double straightLine = (cost - accumulated - salvage) / Math.Max(life - i + 1.0, 1.0);
                depreciation = Math.Max(depreciation, straightLine);
            }
            if ((double)i > startPeriod)
            {
                total += depreciation;
            }
            accumulated += depreciation;
        }
        return total - depreciation * ((double)wholePeriods - endPeriod);
    }

    /// <summary>
    /// Discount rate implied by a price: the shortfall of price from redemption, as a share of
    /// redemption, annualized by yearDays / days. Example: price 97.975, redemption 100 and 90 days
    /// on basis 0 give 0.02025 * 4 = 0.081.
    /// </summary>
    internal static object SecurityDiscountRateOnPrice(DateTime settlement, DateTime maturity, double price, double redemption, int basis)
    {
        if (!(price <= 0.0) && !(redemption <= 0.0) && basis >= 0 && basis <= 4 && !(settlement >= maturity))
        {
            double yearDays = AnnualBasis(settlement, maturity, basis);
            double days = DaysBetween(settlement, maturity, 1, basis);
            return (1.0 - price / redemption) * yearDays / days;
        }
        return FormulaError.InvalidNumber;
    }

    /// <summary>
    /// Converts a price written as whole units plus a fractional numerator into a decimal. The
    /// fractional digits are scaled by the power of ten at or above fraction and read as a
    /// numerator over fraction. Example: value 1.02 with fraction 16 gives 1 + 0.02 / 16 * 100 =
    /// 1.125.
    /// </summary>
    internal static object FractionToDecimalDollar(double value, double fraction)
    {
        if (fraction < 0.0)
        {
            return FormulaError.InvalidNumber;
        }
        if (fraction == 0.0)
        {
            return FormulaError.DivisionByZero;
        }
        // The int cast truncates toward zero and % keeps the sign of value, so for a negative
        // value both parts are negative. -1.02 with fraction 16 gives -1.125.
        double wholePart = (int)value;
        double fractionalPart = value % 1.0;
        return wholePart + fractionalPart / fraction * Math.Pow(10.0, Math.Ceiling(Math.Log10(fraction)));
    }

    /// <summary>
    /// Inverse of FractionToDecimalDollar: the decimal part is turned back into a numerator over
    /// fraction. Example: 1.125 with fraction 16 gives 1 + 0.125 * 16 / 100 = 1.02.
    /// </summary>
    internal static object DecimalToFractionalDollar(double value, double fraction)
    {
        if (fraction < 0.0)
        {
            return FormulaError.InvalidNumber;
        }
        if (fraction == 0.0)
        {
            return FormulaError.DivisionByZero;
        }
        double wholePart = (int)value;
        double fractionalPart = value % 1.0;
        return wholePart + fractionalPart * fraction / Math.Pow(10.0, Math.Ceiling(Math.Log10(fraction)));
    }

    /// <summary>
    /// Effective annual rate from a nominal rate compounded periods times a year. Example: 0.0525
    /// with 4 periods gives 1.013125^4 - 1, about 0.053543.
    /// </summary>
    internal static object EffectiveAnnualRate(double nominalRate, int periods)
    {
        if (!(nominalRate <= 0.0) && periods >= 1)
        {
            return Math.Pow(1.0 + nominalRate / (double)periods, (double)periods) - 1.0;
        }
        return FormulaError.InvalidNumber;
    }

    /// <summary>
    /// Inverse: the nominal rate whose compounding over periods reproduces effectiveRate, so
    /// 0.053543 with 4 periods gives about 0.0525.
    /// </summary>
    internal static object NominalAnnualRate(double effectiveRate, int periods)
    {
        if (!(effectiveRate <= 0.0) && periods >= 1)
        {
            return (Math.Pow(effectiveRate + 1.0, 1.0 / (double)periods) - 1.0) * (double)periods;
        }
        return FormulaError.InvalidNumber;
    }

    /// <summary>
    /// Uses the same simple-yield formula and the same checks as SecurityYieldFromPrice.
    /// </summary>
    internal static object SecurityYieldFromPriceAlternate(DateTime settlement, DateTime maturity, double price, double redemption, int basis)
    {
        if (!(price <= 0.0) && !(redemption <= 0.0) && basis >= 0 && basis <= 4 && !(settlement >= maturity))
        {
            double yearDays = AnnualBasis(settlement, maturity, basis);
            double days = DaysBetween(settlement, maturity, 1, basis);
            return (redemption - price) / price * yearDays / days;
        }
        return FormulaError.InvalidNumber;
    }

    /// <summary>
    /// Amount received at maturity for an investment bought at a discount: investment / (1 -
    /// discount * days / yearDays). Example: 1,000,000 at discount 0.0575 over 90 days on basis 0
    /// gives 1,000,000 / 0.985625, about 1,014,584.65.
    /// </summary>
    internal static object SecurityPriceWithMargin(DateTime settlement, DateTime maturity, double investment, double discount, int basis)
    {
        if (!(investment <= 0.0) && !(discount <= 0.0) && basis >= 0 && basis <= 4 && !(settlement >= maturity))
        {
            double yearDays = AnnualBasis(settlement, maturity, basis);
            double discountPart = discount * DaysBetween(settlement, maturity, 1, basis) / yearDays;
            return investment / (1.0 - discountPart);
        }
        return FormulaError.InvalidNumber;
    }

    /// <summary>
    /// Compounds principal through each rate in order; an empty array returns principal unchanged.
    /// Example: 1 with rates 0.09, 0.11 and 0.1 gives 1.09 * 1.11 * 1.1 = 1.33089.
    /// </summary>
    internal static double ProductOfRates(double principal, double[] rates)
    {
        double[] array = rates;
        for (int i = 0; i < array.Length; i++)
        {
            double rate = array[i];
            principal *= 1.0 + rate;
        }
        return principal;
    }

    /// <summary>
    /// Total interest from startPeriod to endPeriod on a loan paid down to zero, returned with the
    /// sign of the payments. The balance is rolled forward as in CumulativePrincipal, and each
    /// period's interest is added only once the counter reaches startPeriod. Example: rate 0.01, 12
    /// periods, presentValue 1000 and periods 1 to 2 give 10 + 9.21, returned as about -19.21.
    /// </summary>
    internal static double CumulativeInterestSum(double rate, double periods, double presentValue, double startPeriod, double endPeriod, double type)
    {
        double principal = 0.0;
        double total = 0.0;
        double interest = 0.0;
        double payment = PeriodicPayment(rate, periods, presentValue, 0.0, type);
        double period = 1.0;
        // For start-of-period payments the first payment carries no interest: it comes off the
        // balance at once and the counter starts at period 2.
        if (type == 1.0)
        {
            presentValue += payment;
            period += 1.0;
        }
        while (period <= endPeriod)
        {
            interest = presentValue * rate;
            principal = payment + interest;
            presentValue += principal;
            if (startPeriod <= period)
            {
                total += interest;
            }
            period += 1.0;
        }
        return 0.0 - total;
    }

    /// <summary>
    /// Interest for one period on a loan whose principal is repaid in equal parts of presentValue /
    /// periods. Interest is charged on what remains after period such repayments. Example:
    /// presentValue 1000 over 10 periods at rate 0.01 gives -(1000 - 200) * 0.01 = -8 for period 2.
    /// </summary>
    internal static double PaymentDiscountAdjustment(double rate, double period, double periods, double presentValue)
    {
        double principalPerPeriod = presentValue / periods;
        return 0.0 - (presentValue - principalPerPeriod * period) * rate;
    }

    /// <summary>
    /// Principal repaid from startPeriod to endPeriod. Each payment equals its principal minus its
    /// interest, so the payments over those periods, less the negative interest total, leave the
    /// principal. Example: for the loan above, 2 * -88.85 - (-19.21) is about -158.49.
    /// </summary>
    internal static double CumulativeInterestDifference(double rate, double periods, double presentValue, double startPeriod, double endPeriod, double type)
    {
        double interest = 0.0;
        interest = CumulativeInterestSum(rate, periods, presentValue, startPeriod, endPeriod, type);
        return (endPeriod - startPeriod + 1.0) * PeriodicPayment(rate, periods, presentValue, 0.0, type) - interest;
    }

    /// <summary>
    /// Discounts values[i] by i + 1 periods, so the first value is already one period out. Example:
    /// rate 0.1 with values 110 and 121 gives 100 + 100 = 200; an empty array gives 0.
    /// </summary>
    internal static double NetPresentValueOfSeries(double rate, double[] values)
    {
        double discount = rate + 1.0;
        double total = 0.0;
        for (int i = 0; i < values.Length; i++)
        {
            total += values[i] / discount;
            discount *= rate + 1.0;
        }
        return total;
    }

    /// <summary>
    /// Modified internal rate of return. Negative flows are discounted to the start at financeRate,
    /// non-negative flows are compounded to the last period at reinvestRate, and their ratio is
    /// raised to 1 / (n - 1). A series with no negative value, including an empty one, or with only
    /// negative values, returns a division-by-zero error.
    /// </summary>
    internal static object ModifiedInternalRateOfReturn(double[] values, double financeRate, double reinvestRate)
    {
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
            return FormulaError.DivisionByZero;
        }
        if (negativeCount == values.Length)
        {
            return FormulaError.DivisionByZero;
        }
        // The split arrays keep the original length and positions, with zeros elsewhere, so each
        // flow is still discounted by its own period. Zero counts as non-negative.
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
        // Multiplying by (1 + reinvestRate)^n undoes the one-period-shifted discounting and moves
        // each inflow to the last period. The negation makes the result negative like the
        // outflows, so the ratio is positive. Example: values -100, 0, 121 with both rates 0.1
        // give -121 over -100, and 1.21^(1/2) - 1 = 0.1.
        double futureInflows = (0.0 - NetPresentValueOfSeries(reinvestRate, positives)) * Math.Pow(1.0 + reinvestRate, (double)positives.Length);
        double presentOutflows = NetPresentValueOfSeries(financeRate, negatives) * (1.0 + financeRate);
        return Math.Pow(futureInflows / presentOutflows, 1.0 / (double)(values.Length - 1)) - 1.0;
    }
}

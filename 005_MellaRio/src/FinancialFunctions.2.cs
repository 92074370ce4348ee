internal partial class FinancialFunctions
{
    /// <summary>
    /// Rounds to the nearest whole number, with halves going away from zero. Positive values use
    /// floor(value + 0.5), so 2.5 gives 3. Zero and negative values use ceiling(value - 0.5), so
    /// -2.5 gives -3 and 0 gives 0.
    /// </summary>
    private static double RoundHalfAwayFromZero(double value)
    {
        if (value > 0d)
        {
            return System.Math.Floor(value + 0.5);
        }
        return System.Math.Ceiling(value - 0.5);
    }

    /// <summary>
    /// Whole calendar days from start to end, taken from TimeSpan.Days. The result is negative when
    /// end is earlier than start. A leftover part of a day from the time of day is truncated toward
    /// zero. Example: 15 Dec 2024 to 15 Jun 2025 gives 182.
    /// </summary>
    private static double ActualDays(System.DateTime start, System.DateTime end)
    {
        return end.Subtract(start).Days;
    }

    /// <summary>
    /// A 30/360 difference with no day-of-month adjustment: 360 per year, 30 per month, plus the
    /// plain day difference. Example: 15 Jan 2020 to 10 Mar 2021 gives 360 + 2*30 + (10 - 15) =
    /// 415.
    /// </summary>
    private static double Days360Raw(System.DateTime start, System.DateTime end)
    {
        double years = end.Year - start.Year;
        double months = end.Month - start.Month;
        double days = end.Day - start.Day;
        return years * 360d + months * 30d + days;
    }

    /// <summary>
    /// Counts days as if every year had 365 days. The result is 365 for each year between the two
    /// years, plus the actual days from start's month and day, moved into end's year, up to end.
    /// Example: 1 Mar 2019 to 1 Mar 2021 gives 2*365 + 0 = 730, although 2020 has a 29 February.
    /// </summary>
    private static double ActualDaysNoLeap(System.DateTime start, System.DateTime end)
    {
        System.DateTime from = start;
        System.DateTime to = end;
        // The 29 February dates are clamped to the 28th before the start's month and day are moved
        // into end's year. Without this, building that date in a non-leap year would throw.
        if (start.Day > 28 && start.Month == 2)
        {
            from = new System.DateTime(from.Year, from.Month, 28);
        }
        if (end.Day > 28 && end.Month == 2)
        {
            to = new System.DateTime(to.Year, to.Month, 28);
        }
        // This date can fall after 'to' when start's month and day come later in the year than
        // end's. ActualDays is then negative and is offset by the extra 365 in the whole-years
        // term.
        System.DateTime shifted = new System.DateTime(to.Year, from.Month, from.Day);
        return (to.Year - from.Year) * 365 + ActualDays(shifted, to);
    }

    private static double Days360Us(System.DateTime start, System.DateTime end, byte method)
    {
        int endDay = end.Day;
        int startDay = start.Day;
        // Method 1 always treats an end on the last day of February as day 30. Method 0 does so
        // only when start is also the last day of February.
        if (IsLastDayOfFebruary(end) && (IsLastDayOfFebruary(start) || method == 1))
        {
            endDay = 30;
        }
        // The test reads start.Day before any adjustment. A start on the last day of February (28
        // or 29) therefore does not count as day 30 here, and under method 0 an end on the 31st
        // keeps 31. Example: 28 Feb 2021 to 31 Mar 2021 with method 0 gives 30 + (31 - 30) = 31.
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
        // The adjusted days are counted directly, so day 30 need not exist in that month.
        // Example: 31 Jan to 1 Mar gives 0*360 + 2*30 + (1-30) = 31.
        return (end.Year - start.Year) * 360d + (end.Month - start.Month) * 30d + (endDay - startDay);
    }

    /// <summary>
    /// European 30/360: a 31st at either end becomes the 30th, and there is no February rule.
    /// Rebuilding the dates with day 30 is valid because only months with 31 days are changed.
    /// Example: 28 Feb to 31 Mar in the same year gives 30 + (30 - 28) = 32.
    /// </summary>
    private static double Days360European(System.DateTime start, System.DateTime end)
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
        return Days360Raw(new System.DateTime(start.Year, start.Month, startDay), new System.DateTime(end.Year, end.Month, endDay));
    }

    /// <summary>
    /// True only for 28 February in common years and 29 February in leap years, because the month
    /// length comes from DaysInMonth.
    /// </summary>
    private static bool IsLastDayOfFebruary(System.DateTime date)
    {
        return date.Month == 2 && IsLastDayOfMonth(date);
    }

    /// <summary>
    /// Compares the day with the month length from DaysInMonth. AddMonths, IsLastDayOfFebruary and
    /// the coupon helpers all rely on this test.
    /// </summary>
    private static bool IsLastDayOfMonth(System.DateTime date)
    {
        int lastDay = DaysInMonth(date.Year, date.Month);
        return lastDay == date.Day;
    }

    /// <summary>
    /// Year length used to prorate the first depreciation period. Basis 1 uses 366 or 365 from the
    /// date's own calendar year. Every other basis goes through YearBasis with the same date at
    /// both ends, which gives 365 for basis 3 and 360 otherwise.
    /// </summary>
    private static double DaysInYear(System.DateTime date, int basis)
    {
        if (basis != 1)
        {
            return YearBasis(date, date, basis);
        }
        return IsLeapYear((double)date.Year) ? 366d : 365d;
    }

    /// <summary>
    /// Gregorian leap-year rule: the year divides by 4, and either does not divide by 100 or does
    /// divide by 400. So 2024 and 2000 are leap years and 1900 is not. Whole-number years divide
    /// exactly in double arithmetic.
    /// </summary>
    private static bool IsLeapYear(double year)
    {
        return year % 4d == 0d && (year % 100d != 0d || year % 400d == 0d);
    }

    /// <summary>
    /// Days per year used as the denominator of a day count. Bases 0, 2, 4 and any other value give
    /// 360, and basis 3 gives 365. Basis 1 gives 365 or 366 for ranges of at most a year. For
    /// longer ranges it gives the average calendar-year length over every year from start's year
    /// through end's year.
    /// </summary>
    private static double YearBasis(System.DateTime start, System.DateTime end, int basis)
    {
        switch (basis)
        {
            case 1:
                if (IsWithinOneYear(start, end))
                {
                    return HasLeapDay(start, end) ? 366d : 365d;
                }
                // Example: 2019 to 2021 covers 3 years, and the days from 1 Jan 2019 to 1 Jan 2022
                // are 365 + 366 + 365 = 1096, so the basis is about 365.33.
                double years = end.Year - start.Year + 1;
                double days = ActualDays(new System.DateTime(start.Year, 1, 1), new System.DateTime(end.Year + 1, 1, 1));
                return days / years;
            case 3:
                return 365d;
            default:
                return 360d;
        }
    }

    /// <summary>
    /// Picks the day counter for a basis. Basis 0 always uses the US 30/360 rule with method 0,
    /// whatever method is passed, and basis 4 uses the European rule. Basis 1 counts actual days.
    /// Bases 2 and 3 count actual days when method is 1; otherwise basis 2 uses US 30/360 and basis
    /// 3 uses the 365-day count. An unknown basis yields 0.
    /// </summary>
    private static double DayCount(System.DateTime start, System.DateTime end, byte method, int basis)
    {
        switch (basis)
        {
            case 0:
                return Days360Us(start, end, (byte)0);
            case 1:
                return ActualDays(start, end);
            case 2:
                return method == 1 ? ActualDays(start, end) : Days360Us(start, end, (byte)0);
            case 3:
                return method == 1 ? ActualDays(start, end) : ActualDaysNoLeap(start, end);
            case 4:
                return Days360European(start, end);
            default:
                return 0d;
        }
    }

    /// <summary>
    /// True when end falls no more than one year after start, judged by year, month and day.
    /// Examples: 15 Mar 2020 to 15 Mar 2021 is true, while 15 Mar 2020 to 16 Mar 2021 and any pair
    /// two or more years apart are false.
    /// </summary>
    private static bool IsWithinOneYear(System.DateTime start, System.DateTime end)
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
    /// Decides whether basis 1 uses 366. It does when both dates lie in the same leap year, even if
    /// 29 February is outside the range, or when end is exactly 29 February. Otherwise SpansLeapDay
    /// decides.
    /// </summary>
    private static bool HasLeapDay(System.DateTime start, System.DateTime end)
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
    /// True when a 29 February lies between the dates, judged by month only. In one leap year the
    /// start must be in January or February and the end after February. Across consecutive years, a
    /// leap start year needs start in January or February; otherwise a leap end year needs end
    /// after February. Example: 10 Jan 2024 to 5 Jan 2025 gives true.
    /// </summary>
    private static bool SpansLeapDay(System.DateTime start, System.DateTime end)
    {
        if (start.Year == end.Year)
        {
            return IsLeapYear((double)start.Year) && start.Month <= 2 && end.Month > 2;
        }
        if (end.Year != start.Year + 1)
        {
            return false;
        }
        if (IsLeapYear((double)start.Year))
        {
            return start.Month <= 2;
        }
        return IsLeapYear((double)end.Year) && end.Month > 2;
    }

    private static System.DateTime FindCouponDateOnOrBefore(System.DateTime start, System.DateTime end, int months, int basis, double adjustment, bool endOfMonth)
    {
        // Callers here pass a negative month step, so this returns start when end (the maturity)
        // is earlier than start.
        bool pastEnd = months > 0 ? start < end : end < start;
        if (pastEnd)
        {
            return start;
        }
        // The walk begins at end. If end equals start, the loop does not run and end itself is
        // returned.
        System.DateTime date = end;
        int count = 1;
        // The walk starts at the end date (maturity) and steps by a growing multiple of the signed
        // month count until it passes the start date. It returns the first stepped date that is
        // not after start.
        while (date > start)
        {
            // Each candidate is computed from the fixed end date, not from the previous candidate.
            // A day clamped in a short month (31 Aug stepping to 28 Feb) therefore does not carry
            // into later steps. Example: end 15 Dec 2025, start 1 Mar 2025, step -6 gives 15 Jun
            // 2025, then 15 Dec 2024, which is returned.
            date = AddMonths(end, months * count++, basis, endOfMonth);
            // A step that does not move earlier (a zero or positive step) would loop forever. This
            // check stops the walk and returns start instead.
            if (date >= end)
            {
                return start;
            }
        }
        return date;
    }

    /// <summary>
    /// Uses the same backward walk from end, but returns the last candidate that was still after
    /// start. That is the first coupon date strictly later than start. With end 15 Dec 2025, start
    /// 1 Mar 2025 and step -6, it returns 15 Jun 2025. If the first step already reaches start, it
    /// returns end.
    /// </summary>
    private static System.DateTime FindCouponDateAfter(System.DateTime start, System.DateTime end, int months, int basis, double adjustment, bool endOfMonth)
    {
        bool pastEnd = months > 0 ? start < end : end < start;
        if (pastEnd)
        {
            return start;
        }
        System.DateTime date = end;
        System.DateTime previous = end;
        int count = 1;
        while (date > start)
        {
            // Saved before stepping, so that when the loop ends 'previous' holds the last date
            // that was still after start.
            previous = date;
            date = AddMonths(end, months * count++, basis, endOfMonth);
            if (date >= end)
            {
                break;
            }
        }
        return previous;
    }

    /// <summary>
    /// Coupon date on or before settlement, found by stepping back from maturity. Frequency 1, 2 or
    /// 4 gives steps of -12, -6 or -3 months. The month-end flag comes from settlement: when
    /// settlement is the last day of its month, stepped dates snap to month ends.
    /// </summary>
    private static System.DateTime PreviousCouponDate(System.DateTime settlement, System.DateTime maturity, int frequency, int basis)
    {
        bool endOfMonth = DaysInMonth(settlement.Year, settlement.Month) == settlement.Day;
        int months = -12 / frequency;
        return FindCouponDateOnOrBefore(settlement, maturity, months, basis, 0d, endOfMonth);
    }

    /// <summary>
    /// Actual days of the coupon period that contains settlement, from the previous coupon date to
    /// the next. Example: 15 Dec 2024 to 15 Jun 2025 gives 182.
    /// </summary>
    private static double CouponPeriodDays(System.DateTime settlement, System.DateTime maturity, int frequency)
    {
        System.DateTime previous = PreviousCouponDate(settlement, maturity, frequency, 1);
        System.DateTime next = NextCouponDate(settlement, maturity, frequency, 1);
        return ActualDays(previous, next);
    }

    /// <summary>
    /// Mirror of PreviousCouponDate. It uses the same step and month-end flag, but returns the
    /// first coupon date after settlement.
    /// </summary>
    private static System.DateTime NextCouponDate(System.DateTime settlement, System.DateTime maturity, int frequency, int basis)
    {
        bool endOfMonth = DaysInMonth(settlement.Year, settlement.Month) == settlement.Day;
        int months = -12 / frequency;
        return FindCouponDateAfter(settlement, maturity, months, basis, 0d, endOfMonth);
    }

    private static int DaysInMonth(int year, int month)
    {
        // For months 1 to 11 the length is the day number of the day before the first of the next
        // month, which follows leap years: 2024 month 2 gives 1 Mar minus one day, which is 29.
        if (month != 12)
        {
            System.DateTime nextMonth = new System.DateTime(year, month + 1, 1);
            return nextMonth.AddDays(-1d).Day;
        }
        return 30;
    }

    /// <summary>
    /// DateTime.AddMonths clamps the day to the target month's length, so 31 Jan plus one month is
    /// 28 or 29 Feb. When endOfMonth is set and the source date is a month end, the result moves to
    /// the target month's last day. Example: 30 Apr plus 6 months gives 30 Oct, which moves to 31
    /// Oct.
    /// </summary>
    private static System.DateTime AddMonths(System.DateTime date, int months, int basis, bool endOfMonth)
    {
        System.DateTime result = date.AddMonths(months);
        if (endOfMonth && IsLastDayOfMonth(date))
        {
            return new System.DateTime(result.Year, result.Month, DaysInMonth(result.Year, result.Month));
        }
        return result;
    }

    /// <summary>
    /// Accrued interest from issue to settlement for a bond whose first interest date is given.
    /// Rate and par must be positive, frequency 1, 2 or 4, basis 0 to 4, and issue before
    /// settlement, or an error value comes back. The result is par times the per-period rate times
    /// a sum of period fractions.
    /// </summary>
    internal static object CalculateCouponBondValue(System.DateTime issue, System.DateTime firstInterest, System.DateTime settlement, double rate, double par, int frequency, int basis)
    {
        if (rate <= 0d || par <= 0d)
        {
            return ErrorValue.ᜅ;
        }
        if (frequency != 1 && frequency != 2 && frequency != 4)
        {
            return ErrorValue.ᜅ;
        }
        if (basis < 0 || basis > 4)
        {
            return ErrorValue.ᜅ;
        }
        if (issue >= settlement)
        {
            return ErrorValue.ᜅ;
        }
        int periodsPerYear = frequency;
        int monthsPerPeriod = 12 / periodsPerYear;
        System.DateTime couponDate;
        // After the first interest date, the start of the period is found by walking back from
        // settlement toward firstInterest. Before it, the period is taken to start one regular
        // period before firstInterest.
        if (settlement > firstInterest)
        {
            // The helper takes the frequency and divides 12 by it itself.
            couponDate = PreviousCouponDate(firstInterest, settlement, frequency, basis);
        }
        else
        {
            couponDate = AddMonths(firstInterest, -monthsPerPeriod, basis, false);
        }
        // Accrual starts at the later of issue and the period start, so interest from before issue
        // is not counted.
        System.DateTime periodStart = issue > couponDate ? issue : couponDate;
        double days = DayCount(periodStart, settlement, (byte)1, basis);
        object periodDays = CalculateYearFractionPeriod(couponDate, firstInterest, periodsPerYear, basis);
        // An error from the period-length call, for example when couponDate is not before
        // firstInterest, is returned unchanged.
        if (periodDays is ErrorValue)
        {
            return periodDays;
        }
        double length = (double)periodDays;
        double sum = days / length;
        // When the period began after issue, a second fraction for the days from issue to that
        // period start is added to the sum.
        if (couponDate > issue)
        {
            if (basis != 0)
            {
                days = DayCount(issue, periodStart, (byte)1, basis);
            }
            else
            {
                byte method = issue > couponDate ? (byte)0 : (byte)1;
                days = Days360Us(issue, periodStart, method) - 1d;
            }
            if (basis == 0)
            {
                length = (double)CalculateYearFractionPeriod(couponDate, firstInterest, periodsPerYear, basis);
            }
            else if (basis == 3)
            {
                // Basis 3 uses a fixed period length: 365 / 2 = 182.5 days for semiannual coupons.
                length = 365d / periodsPerYear;
            }
            else
            {
                length = (double)CalculateYearFractionPeriod(couponDate, firstInterest, periodsPerYear, basis) - 2d;
            }
            sum += days / length;
        }
        // Example: par 1000, rate 0.1, frequency 2 and a summed fraction of 0.5 give 1000 * 0.1 /
        // 2 * 0.5 = 25.
        return par * rate / periodsPerYear * sum;
    }

    /// <summary>
    /// Simple interest from issue to settlement: par * rate * days / year basis. Example: par 1000,
    /// rate 0.1, basis 0 and 180 days give 1000 * 0.1 * 180 / 360 = 50. Invalid rate, par, dates or
    /// basis return an error value.
    /// </summary>
    internal static object CalculateDiscountRate(System.DateTime issue, System.DateTime settlement, double rate, double par, int basis)
    {
        if (rate <= 0d || par <= 0d)
        {
            return ErrorValue.ᜅ;
        }
        if (issue >= settlement)
        {
            return ErrorValue.ᜅ;
        }
        if (basis < 0 || basis > 4)
        {
            return ErrorValue.ᜅ;
        }
        double days = DayCount(issue, settlement, (byte)1, basis);
        double yearBasis = YearBasis(issue, settlement, basis);
        return par * rate * days / yearBasis;
    }

    /// <summary>
    /// Under bases 1 and 3, a date on 28 or 29 February of a leap year becomes 28 February, so 29
    /// Feb 2024 counts like 28 Feb 2024. All other dates pass through unchanged.
    /// </summary>
    private static System.DateTime AdjustLeapFebruary(System.DateTime date, int basis)
    {
        if ((basis == 1 || basis == 3) && IsLeapYear((double)date.Year) && date.Month == 2 && date.Day >= 28)
        {
            return new System.DateTime(date.Year, date.Month, 28);
        }
        return date;
    }

    /// <summary>
    /// Multiplier on the depreciation rate chosen by asset life: 1.5 for lives 3 to 4, 2 for 5 to
    /// 6, 2.5 above 6, and 1 for anything else. The caller passes a ceiling, which is a whole
    /// number, so values such as 4.5 do not reach this.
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
    /// Prorated declining depreciation for a given period. It returns an error unless cost, salvage
    /// and period are valid, purchase precedes the first period end, the rate is non-negative,
    /// basis is not 2, and the life 1/rate is outside (0,3) and (4,5). Period 0 is the prorated
    /// first charge. Later periods recurse through DegressiveDepreciation from the value left after
    /// that charge.
    /// </summary>
    internal static object CalculateModifiedDuration(double cost, System.DateTime purchased, System.DateTime firstPeriod, double salvage, double period, double rate, int basis)
    {
        if (cost < 0d || salvage < 0d || salvage >= cost || period < 0d)
        {
            return ErrorValue.ᜅ;
        }
        if (purchased >= firstPeriod || rate < 0d)
        {
            return ErrorValue.ᜅ;
        }
        if (basis == 2)
        {
            return ErrorValue.ᜅ;
        }
        double life = 1d / rate;
        if (life > 0d && life < 3d)
        {
            return ErrorValue.ᜅ;
        }
        if (life > 4d && life < 5d)
        {
            return ErrorValue.ᜅ;
        }
        // Life is rounded up: rate 0.15 gives 1/0.15 = 6.67 and 7 periods, so the coefficient is
        // 2.5 and the adjusted rate is 0.375.
        double periods = System.Math.Ceiling(1d / rate);
        if (cost == salvage)
        {
            return 0;
        }
        // A period beyond the rounded life depreciates nothing.
        if (period > periods)
        {
            return 0;
        }
        double coefficient = DepreciationCoefficient(periods);
        double adjustedRate = rate * coefficient;
        double yearDays = DaysInYear(purchased, basis);
        System.DateTime from = AdjustLeapFebruary(purchased, basis);
        System.DateTime to = AdjustLeapFebruary(firstPeriod, basis);
        double days = DayCount(from, to, (byte)1, basis);
        // The first charge is prorated by days from purchase to first period end. Example: cost
        // 2400, purchase 19 Aug 2008, period end 31 Dec 2008, basis 1: 134 / 366 * 0.375 * 2400 =
        // 329.5, which rounds to 330.
        double firstDepreciation = days / yearDays * adjustedRate * cost;
        // A zero-day first period falls back to a full-year charge and does not add the extra stub
        // period to the total.
        double depreciation = firstDepreciation != 0d ? firstDepreciation : cost * adjustedRate;
        double totalPeriods = firstDepreciation != 0d ? periods + 1d : periods;
        double depreciable = cost - salvage;
        // The first charge never exceeds cost minus salvage.
        double firstAmount = depreciation > depreciable ? depreciable : depreciation;
        double rounded = RoundHalfAwayFromZero(firstAmount);
        double result;
        if (period != 0d)
        {
            // The recursion starts at period 1 with the value left after the rounded first charge.
            // With the example above, salvage 300 and total periods 8, period 1 charges 2070 *
            // 0.375 = 776.25, returned as 776.
            result = DegressiveDepreciation(1d, 0d, adjustedRate, cost - rounded, totalPeriods, period, salvage);
        }
        else
        {
            result = rounded;
        }
        return result;
    }

    /// <summary>
    /// Tolerance test for the remaining-period count, so that a computed 2.0000001 still counts as
    /// 2.
    /// </summary>
    private static bool ApproximatelyEqual(double first, double second)
    {
        double tolerance = 0.0001;
        return System.Math.Abs(first - second) < tolerance;
    }

    /// <summary>
    /// Recursive declining-balance step. Each call charges one period, lowers the value and calls
    /// again. Once period passes targetPeriod, it returns the rounded charge of the last period
    /// computed. Recursion depth grows with targetPeriod.
    /// </summary>
    private static double DegressiveDepreciation(double period, double depreciation, double rate, double value, double totalPeriods, double targetPeriod, double salvage)
    {
        if (period > targetPeriod)
        {
            return RoundHalfAwayFromZero(depreciation);
        }
        period++;
        double remainingPeriods = totalPeriods - period;
        // With two periods left, the value is split in half instead of charged at the rate.
        // Setting rate to 1 makes the next period take the remaining value, down to salvage.
        bool lastTwoPeriods = ApproximatelyEqual(remainingPeriods, 2d);
        double amount = lastTwoPeriods ? value * 0.5 : value * rate;
        if (lastTwoPeriods)
        {
            rate = 1d;
        }
        // Once the charge would take the value below salvage, it becomes value minus salvage
        // clamped at 0, so the value never goes below salvage.
        if (value - amount < salvage)
        {
            depreciation = value - salvage < 0d ? 0d : value - salvage;
        }
        else
        {
            depreciation = amount;
        }
        value -= depreciation;
        return DegressiveDepreciation(period, depreciation, rate, value, totalPeriods, targetPeriod, salvage);
    }

    /// <summary>
    /// Prorated straight-line depreciation for a period. It uses the same input checks as the
    /// declining version, but has no life-range checks and no coefficient. Period 0 returns the
    /// prorated first charge. Later periods charge rate * cost each, limited by what remains above
    /// salvage. Example: cost 2400, salvage 300, rate 0.15, 134/366 days: first 131.80, period 1
    /// gives 360.
    /// </summary>
    internal static object CalculateMacaulayDuration(double cost, System.DateTime purchased, System.DateTime firstPeriod, double salvage, double period, double rate, int basis)
    {
        if (cost < 0d || salvage < 0d || salvage >= cost || period < 0d)
        {
            return ErrorValue.ᜅ;
        }
        if (purchased >= firstPeriod || rate < 0d)
        {
            return ErrorValue.ᜅ;
        }
        if (basis == 2)
        {
            return ErrorValue.ᜅ;
        }
        double periods = System.Math.Ceiling(1d / rate);
        double yearDays = DaysInYear(purchased, basis);
        System.DateTime from = AdjustLeapFebruary(purchased, basis);
        System.DateTime to = AdjustLeapFebruary(firstPeriod, basis);
        double days = DayCount(from, to, (byte)1, basis);
        double firstDepreciation = days / yearDays * rate * cost;
        double depreciation = firstDepreciation != 0d ? firstDepreciation : cost * rate;
        double totalPeriods = firstDepreciation != 0d ? periods + 1d : periods;
        double depreciable = cost - salvage;
        double firstAmount = depreciation > depreciable ? depreciable : depreciation;
        double result = 0d;
        // A period past the total, which includes the stub period when there is one, returns 0.
        if (cost == salvage || period > totalPeriods)
        {
            return result;
        }
        if (period != 0d)
        {
            result = LinearDepreciation(1d, rate * cost, cost - salvage - firstAmount, period);
        }
        else
        {
            result = firstAmount;
        }
        return result;
    }

    /// <summary>
    /// Each step charges the smaller of the carried charge and what remains, then reduces the
    /// remainder, never below 0. Because the smaller value is carried forward, the charges only
    /// shrink. Example: remaining 500 and charge 360 give 360, then 140, then 0 for later periods.
    /// </summary>
    private static double LinearDepreciation(double period, double depreciation, double remaining, double targetPeriod)
    {
        if (period > targetPeriod)
        {
            return depreciation;
        }
        depreciation = depreciation > remaining ? remaining : depreciation;
        double left = remaining - depreciation;
        remaining = left < 0d ? 0d : left;
        return LinearDepreciation(period + 1d, depreciation, remaining, targetPeriod);
    }

    /// <summary>
    /// Validates the frequency, the coupon and yield signs, settlement before maturity and basis 0
    /// to 4. It then returns the duration from DurationCore without the yield adjustment.
    /// </summary>
    internal static object CalculateFixedRateBond(System.DateTime settlement, System.DateTime maturity, double coupon, double yield, int frequency, int basis)
    {
        if (frequency != 1 && frequency != 2 && frequency != 4)
        {
            return ErrorValue.ᜅ;
        }
        if (coupon < 0d || yield < 0d)
        {
            return ErrorValue.ᜅ;
        }
        if (settlement >= maturity)
        {
            return ErrorValue.ᜅ;
        }
        if (basis < 0 || basis > 4)
        {
            return ErrorValue.ᜅ;
        }
        return DurationCore(settlement, maturity, coupon, yield, frequency, basis, false);
    }

    /// <summary>
    /// Same checks as the fixed-rate entry, then DurationCore with the adjustment that divides by
    /// (1 + yield / frequency).
    /// </summary>
    internal static object CalculateFloatingRateBond(System.DateTime settlement, System.DateTime maturity, double coupon, double yield, int frequency, int basis)
    {
        if (frequency != 1 && frequency != 2 && frequency != 4)
        {
            return ErrorValue.ᜅ;
        }
        if (coupon < 0d || yield < 0d)
        {
            return ErrorValue.ᜅ;
        }
        if (settlement >= maturity)
        {
            return ErrorValue.ᜅ;
        }
        if (basis < 0 || basis > 4)
        {
            return ErrorValue.ᜅ;
        }
        return DurationCore(settlement, maturity, coupon, yield, frequency, basis, true);
    }

    /// <summary>
    /// Days from the previous coupon date to settlement under the chosen basis. Example: previous
    /// 15 Dec 2024 and settlement 1 Mar 2025 under basis 0 give 360 - 270 - 14 = 76, the same as
    /// the actual count here.
    /// </summary>
    internal static object CalculateDaysBasedAccrual(System.DateTime settlement, System.DateTime maturity, int frequency, int basis)
    {
        if (frequency != 1 && frequency != 2 && frequency != 4)
        {
            return ErrorValue.ᜅ;
        }
        if (settlement >= maturity)
        {
            return ErrorValue.ᜅ;
        }
        if (basis < 0 || basis > 4)
        {
            return ErrorValue.ᜅ;
        }
        switch (basis)
        {
            case 0:
                return Days360Us(PreviousCouponDate(settlement, maturity, frequency, basis), settlement, (byte)0);
            case 1:
            case 2:
            case 3:
                return ActualDays(PreviousCouponDate(settlement, maturity, frequency, basis), settlement);
            case 4:
                return Days360European(PreviousCouponDate(settlement, maturity, frequency, basis), settlement);
            default:
                return 0d;
        }
    }

    /// <summary>
    /// Length in days of the coupon period that contains settlement. It is 360 / frequency for
    /// bases 0, 2 and 4 (180 semiannually), 365 / frequency for basis 3 (91.25 quarterly), and the
    /// actual days between the surrounding coupon dates for basis 1.
    /// </summary>
    internal static object CalculateYearFractionPeriod(System.DateTime settlement, System.DateTime maturity, int frequency, int basis)
    {
        if (frequency != 1 && frequency != 2 && frequency != 4)
        {
            return ErrorValue.ᜅ;
        }
        if (settlement >= maturity)
        {
            return ErrorValue.ᜅ;
        }
        if (basis < 0 || basis > 4)
        {
            return ErrorValue.ᜅ;
        }
        switch (basis)
        {
            case 0:
            case 2:
            case 4:
                return 360d / frequency;
            case 1:
                return CouponPeriodDays(settlement, maturity, frequency);
            case 3:
                return 365d / frequency;
            default:
                return 0d;
        }
    }

    /// <summary>
    /// Days from settlement to the next coupon date. Basis 0 does not count them directly: it takes
    /// the period length under method 1 minus the accrued days under method 0. Example: coupons 15
    /// Dec 2024 and 15 Jun 2025, settlement 1 Mar 2025 give 180 - 76 = 104.
    /// </summary>
    internal static object CalculateDiscountFactor(System.DateTime settlement, System.DateTime maturity, int frequency, int basis)
    {
        if (frequency != 1 && frequency != 2 && frequency != 4)
        {
            return ErrorValue.ᜅ;
        }
        if (settlement >= maturity)
        {
            return ErrorValue.ᜅ;
        }
        if (basis < 0 || basis > 4)
        {
            return ErrorValue.ᜅ;
        }
        switch (basis)
        {
            case 0:
                System.DateTime previous = PreviousCouponDate(settlement, maturity, frequency, basis);
                System.DateTime next = NextCouponDate(settlement, maturity, frequency, basis);
                double periodDays = Days360Us(previous, next, (byte)1);
                double accruedDays = Days360Us(previous, settlement, (byte)0);
                return periodDays - accruedDays;
            case 1:
            case 2:
            case 3:
                return ActualDays(settlement, NextCouponDate(settlement, maturity, frequency, basis));
            case 4:
                return Days360European(settlement, NextCouponDate(settlement, maturity, frequency, basis));
            default:
                return 0d;
        }
    }

    /// <summary>
    /// DayCount with method 1, where zero or negative counts become 0. This keeps the ratios built
    /// from it non-negative when the dates are out of order.
    /// </summary>
    private static double PositiveDayCount(System.DateTime start, System.DateTime end, int basis)
    {
        double days = DayCount(start, end, (byte)1, basis);
        if (days > 0d)
        {
            return days;
        }
        return 0d;
    }

    private static double PositiveDays360(System.DateTime start, System.DateTime end)
    {
        double days = Days360Us(start, end, (byte)1);
        if (days > 0d)
        {
            return days;
        }
        return 0d;
    }

    /// <summary>
    /// Basis 0 goes through the US 30/360 rule with method 1, instead of DayCount, which would use
    /// method 0 for that basis.
    /// </summary>
    private static double NonNegativeDayCount(System.DateTime start, System.DateTime end, int basis)
    {
        if (basis == 0)
        {
            return PositiveDays360(start, end);
        }
        return PositiveDayCount(start, end, basis);
    }

    /// <summary>
    /// Counts whole regular periods between the two dates. Starting from end, it steps forward by
    /// the month count until it reaches start, then subtracts one. Example: end 1 Mar 2024, start
    /// 15 Jun 2025, 6 months gives 1 Sep 2024, 1 Mar 2025, 1 Sep 2025, so 3 - 1 = 2.
    /// </summary>
    private static double CountCouponPeriods(System.DateTime start, System.DateTime end, int months, int basis, bool reserved)
    {
        bool startIsMonthEnd = start.Day == DaysInMonth(start.Year, start.Month);
        bool endOfMonth;
        // Days 1 to 28, February dates and month-end dates take the month-end flag from start.
        // Days 29 or 30 that are not month ends take it from whether end is a month end.
        if (startIsMonthEnd || start.Month == 2 || start.Day <= 28 || start.Day >= DaysInMonth(start.Year, start.Month))
        {
            endOfMonth = startIsMonthEnd;
        }
        else
        {
            endOfMonth = end.Day == DaysInMonth(end.Year, end.Month);
        }
        bool pastStart = months > 0 ? start < end : end < start;
        double count = 0d;
        // With a positive step and start earlier than end, no periods are counted and 0 is
        // returned.
        if (pastStart)
        {
            return count;
        }
        System.DateTime date = end;
        while (date < start)
        {
            // This walk adds months to the running date, not to the fixed end date, so a day
            // clamped in a short month carries into later steps.
            date = AddMonths(date, months, basis, endOfMonth);
            count++;
        }
        return count - 1d;
    }

    /// <summary>
    /// Price of a bond with an odd last period. It requires last interest &lt; settlement &lt;
    /// maturity, a valid frequency, non-negative rate, yield and redemption, and basis 0 to 4. Then
    /// it runs the shared calculation in price mode.
    /// </summary>
    internal static object CalculateYieldWithSchedule(System.DateTime settlement, System.DateTime maturity, System.DateTime lastInterest, double rate, double yieldValue, int redemption, int frequency, int basis)
    {
        if (frequency != 1 && frequency != 2 && frequency != 4)
        {
            return ErrorValue.ᜅ;
        }
        if (rate < 0d || yieldValue < 0d || redemption < 0)
        {
            return ErrorValue.ᜅ;
        }
        if (maturity <= settlement || settlement <= lastInterest)
        {
            return ErrorValue.ᜅ;
        }
        if (basis < 0 || basis > 4)
        {
            return ErrorValue.ᜅ;
        }
        return OddLastCouponCore(settlement, maturity, lastInterest, rate, yieldValue, redemption, frequency, basis, true);
    }

    /// <summary>
    /// Yield of a bond with an odd last period, from its price. It uses the same date, frequency
    /// and basis checks as the price entry, then runs the shared calculation in yield mode.
    /// </summary>
    internal static object CalculateYieldWithScheduleAlt(System.DateTime settlement, System.DateTime maturity, System.DateTime lastInterest, double rate, double price, int redemption, int frequency, int basis)
    {
        if (frequency != 1 && frequency != 2 && frequency != 4)
        {
            return ErrorValue.ᜅ;
        }
        if (price < 0d || rate < 0d || redemption < 0)
        {
            return ErrorValue.ᜅ;
        }
        if (maturity <= settlement || settlement <= lastInterest)
        {
            return ErrorValue.ᜅ;
        }
        if (basis < 0 || basis > 4)
        {
            return ErrorValue.ᜅ;
        }
        return OddLastCouponCore(settlement, maturity, lastInterest, rate, price, redemption, frequency, basis, false);
    }

    /// <summary>
    /// Splits the odd last period into regular quasi-coupon periods, walking forward from the last
    /// interest date. For each one it adds three ratios to a regular period: length (to maturity
    /// for the final one), days accrued before settlement, and days from settlement to the period
    /// end. These ratios then give either a price from a yield or a yield from a price.
    /// </summary>
    private static object OddLastCouponCore(System.DateTime settlement, System.DateTime maturity, System.DateTime lastInterest, double rate, double quote, int redemption, int frequency, int basis, bool computePrice)
    {
        double periodsPerYear = frequency;
        int monthsPerPeriod = 12 / frequency;
        // This casts the result of the coupon-count helper to double. The callers have already
        // checked the dates, frequency and basis that helper would reject.
        double quasiCoupons = (double)CalculateAccruedInterest(lastInterest, maturity, frequency, basis);
        System.DateTime periodStart = lastInterest;
        double fullDaysRatio = 0d;
        double accruedRatio = 0d;
        double remainingRatio = 0d;
        for (double index = 1d; index <= quasiCoupons; index++)
        {
            System.DateTime periodEnd = AddMonths(periodStart, monthsPerPeriod, basis, false);
            double normalDays = NonNegativeDayCount(periodStart, periodEnd, basis);
            double daysInPeriod = index < quasiCoupons ? normalDays : NonNegativeDayCount(periodStart, maturity, basis);
            double accruedDays;
            // A period ending before settlement is fully accrued. One that contains settlement
            // accrues up to settlement. One starting after settlement accrues nothing.
            if (periodEnd < settlement)
            {
                accruedDays = daysInPeriod;
            }
            else if (periodStart < settlement)
            {
                accruedDays = PositiveDayCount(periodStart, settlement, basis);
            }
            else
            {
                accruedDays = 0d;
            }
            System.DateTime from = settlement > periodStart ? settlement : periodStart;
            System.DateTime to = maturity < periodEnd ? maturity : periodEnd;
            double remainingDays = PositiveDayCount(from, to, basis);
            periodStart = periodEnd;
            fullDaysRatio += daysInPeriod / normalDays;
            accruedRatio += accruedDays / normalDays;
            remainingRatio += remainingDays / normalDays;
        }
        // Example: rate 0.06 and frequency 2 give a coupon of 3 per 100, so a full-days ratio of
        // 0.5 and redemption 100 give a total of 101.5.
        double couponAmount = 100d * rate / periodsPerYear;
        double total = fullDaysRatio * couponAmount + redemption;
        if (computePrice)
        {
            // With a remaining ratio of 0.25 and yield 0.04, the divisor is 1.005. An accrued
            // ratio of 0.25 gives 0.75, so the price is 101.5 / 1.005 - 0.75 ≈ 100.245.
            double divisor = remainingRatio * quote / periodsPerYear + 1d;
            double accrued = accruedRatio * couponAmount;
            return total / divisor - accrued;
        }
        // Yield mode inverts the same relation. It takes the gain of the total over the amount
        // paid, as a ratio to that amount, and annualizes it by frequency over the remaining
        // ratio.
        double paid = accruedRatio * couponAmount + quote;
        double scale = periodsPerYear / remainingRatio;
        return (total - paid) / paid * scale;
    }

    /// <summary>
    /// Price from a discount rate: redemption minus the discount earned over the days to maturity.
    /// Example: redemption 100, discount 0.05, 90 days on basis 0 give 100 - 0.05 * 100 * 90 / 360
    /// = 98.75.
    /// </summary>
    internal static object CalculatePriceFromYield(System.DateTime settlement, System.DateTime maturity, double discount, double redemption, int basis)
    {
        if (discount <= 0d || redemption <= 0d)
        {
            return ErrorValue.ᜅ;
        }
        if (basis < 0 || basis > 4)
        {
            return ErrorValue.ᜅ;
        }
        if (settlement >= maturity)
        {
            return ErrorValue.ᜅ;
        }
        double yearBasis = YearBasis(settlement, maturity, basis);
        double days = DayCount(settlement, maturity, (byte)1, basis);
        double price = redemption - discount * redemption * days / yearBasis;
        return price;
    }

    /// <summary>
    /// Bond-equivalent yield of a discount bill. Maturity must fall no later than one year after
    /// settlement. Up to 182 days it uses a simple 365-over-360 conversion. Above that it solves a
    /// quadratic for a yield compounded semiannually.
    /// </summary>
    internal static object CalculateYieldFromPrice(System.DateTime settlement, System.DateTime maturity, double discount)
    {
        if (discount <= 0d)
        {
            return ErrorValue.ᜅ;
        }
        if (settlement > maturity)
        {
            return ErrorValue.ᜅ;
        }
        if (settlement.AddYears(1) < maturity)
        {
            return ErrorValue.ᜅ;
        }
        double result = 0d;
        double days = ActualDays(settlement, maturity);
        if (!(days > 182d))
        {
            // Example: discount 0.05 over 90 days gives 365 * 0.05 / (360 - 4.5) ≈ 0.05134.
            result = 365d * discount / (360d - discount * days);
            return result;
        }
        double price = (100d - discount * 100d * days / 360d) / 100d;
        // A 366-day term is measured against a 366-day year; any other length uses 365.
        double yearDays = days != 366d ? 365d : 366d;
        // The quadratic is built from the term as a fraction of a year, t = days / yearDays, and
        // the price per unit face value. The result takes the positive root of the discriminant.
        double discriminant = System.Math.Pow(days / yearDays, 2d) - (2d * days / yearDays - 1d) * (1d - 1d / price);
        double root = System.Math.Sqrt(discriminant);
        double denominator = 2d * days / yearDays - 1d;
        result = 2d * (root - days / yearDays) / denominator;
        return result;
    }

    /// <summary>
    /// Bill price per 100 face value from its discount on a 360-day year. Example: discount 0.05
    /// over 90 days gives 100 * (1 - 0.0125) = 98.75.
    /// </summary>
    internal static object CalculateCleanPrice(System.DateTime settlement, System.DateTime maturity, double discount)
    {
        if (discount <= 0d)
        {
            return ErrorValue.ᜅ;
        }
        if (settlement > maturity)
        {
            return ErrorValue.ᜅ;
        }
        if (settlement.AddYears(1) < maturity)
        {
            return ErrorValue.ᜅ;
        }
        double days = ActualDays(settlement, maturity);
        double price = 100d * (1d - discount * days / 360d);
        return price;
    }

    /// <summary>
    /// Bill yield from its price per 100: the gain over the price, annualized on 360 days. Example:
    /// price 98.75 over 90 days gives 1.25 / 98.75 * 4 ≈ 0.05063. Settlement must be strictly
    /// before maturity, so days is never zero here.
    /// </summary>
    internal static object CalculateDirtyPrice(System.DateTime settlement, System.DateTime maturity, double price)
    {
        if (price <= 0d)
        {
            return ErrorValue.ᜅ;
        }
        if (settlement >= maturity)
        {
            return ErrorValue.ᜅ;
        }
        if (settlement.AddYears(1) < maturity)
        {
            return ErrorValue.ᜅ;
        }
        double days = ActualDays(settlement, maturity);
        double yield = (100d - price) / price * 360d / days;
        return yield;
    }

    /// <summary>
    /// Simple annual rate earned from investment to redemption: (redemption - investment) /
    /// investment * year basis / days. Example: 1000 growing to 1020 over 180 days on basis 0 gives
    /// 0.02 * 2 = 0.04.
    /// </summary>
    internal static object CalculateDiscountedPrice(System.DateTime settlement, System.DateTime maturity, double investment, double redemption, int basis)
    {
        if (investment <= 0d || redemption <= 0d)
        {
            return ErrorValue.ᜅ;
        }
        if (basis < 0 || basis > 4)
        {
            return ErrorValue.ᜅ;
        }
        if (settlement >= maturity)
        {
            return ErrorValue.ᜅ;
        }
        double yearBasis = YearBasis(settlement, maturity, basis);
        double days = DayCount(settlement, maturity, (byte)1, basis);
        double rate = (redemption - investment) / investment * yearBasis / days;
        return rate;
    }

    /// <summary>
    /// Hands the inputs to YieldCalculator and starts its search at 0.05. Any error result is
    /// replaced by one fixed error value.
    /// </summary>
    internal static object CalculateYieldViaYieldCalculator(System.DateTime settlement, System.DateTime maturity, System.DateTime issue, System.DateTime firstCoupon, double rate, double price, int redemption, int frequency, int basis)
    {
        YieldCalculator calculator = new YieldCalculator(settlement, maturity, issue, firstCoupon, rate, redemption, frequency, basis, price, 0.05);
        object result = calculator.ᜂ(0.05);
        if (result is ErrorValue)
        {
            return ErrorValue.ᜈ;
        }
        return result;
    }

    /// <summary>
    /// Price of a bond with an odd first period from its yield. It requires issue &lt; settlement
    /// &lt; first coupon &lt; maturity. A first period shorter than a regular one is priced
    /// directly. A longer one is split into quasi-coupon periods, walking back from the first
    /// coupon toward issue.
    /// </summary>
    internal static object CalculateYieldWithDateRange(System.DateTime settlement, System.DateTime maturity, System.DateTime issue, System.DateTime firstCoupon, double rate, double yield, int redemption, int frequency, int basis)
    {
        if (frequency != 1 && frequency != 2 && frequency != 4)
        {
            return ErrorValue.ᜅ;
        }
        if (rate < 0d || yield < 0d || redemption < 0)
        {
            return ErrorValue.ᜅ;
        }
        if (maturity <= firstCoupon || firstCoupon <= settlement || settlement <= issue)
        {
            return ErrorValue.ᜅ;
        }
        if (basis < 0 || basis > 4)
        {
            return ErrorValue.ᜅ;
        }
        int monthsPerPeriod = 12 / frequency;
        int monthsBack = -monthsPerPeriod;
        // The regular period length and the coupon count are both measured around settlement. The
        // checks above ensure these casts receive numbers.
        double periodDays = (double)CalculateYearFractionPeriod(settlement, maturity, frequency, basis);
        double couponCount = (double)CalculateAccruedInterest(settlement, maturity, frequency, basis);
        double periodsPerYear = frequency;
        double firstPeriodDays = PositiveDayCount(issue, firstCoupon, basis);
        // Short first period: every cash flow is discounted by the fraction of a period from
        // settlement to the first coupon. The first coupon is prorated by its actual length over a
        // regular length.
        if (firstPeriodDays < periodDays)
        {
            double settlementToFirst = PositiveDayCount(settlement, firstCoupon, basis);
            double issueToSettlement = PositiveDayCount(issue, settlement, basis);
            double growth = yield / periodsPerYear + 1d;
            double fraction = settlementToFirst / periodDays;
            double redemptionValue = redemption / System.Math.Pow(growth, couponCount - 1d + fraction);
            double firstCouponValue = 100d * rate / periodsPerYear * firstPeriodDays / periodDays / System.Math.Pow(growth, fraction);
            double couponsValue = 0d;
            // The loop starts at 2 because the first coupon was valued separately with its
            // prorated amount.
            for (int index = 2; index <= couponCount; index++)
            {
                couponsValue += 100d * rate / periodsPerYear / System.Math.Pow(growth, index - 1 + fraction);
            }
            double coupon = rate / periodsPerYear;
            // Accrued interest runs from issue to settlement and is subtracted to give the price
            // without accrued interest.
            double accrued = issueToSettlement / periodDays * coupon * 100d;
            return redemptionValue + firstCouponValue + couponsValue - accrued;
        }
        double quasiCount = (double)CalculateAccruedInterest(issue, firstCoupon, frequency, basis);
        System.DateTime periodEnd = firstCoupon;
        double accruedRatio = 0d;
        double settlementRatio = 0d;
        double remaining = quasiCount;
        // Each pass handles one quasi-coupon period, from the first coupon back toward issue.
        // Passes while more than one period remains use a full period. The last pass accrues only
        // from issue to its period end.
        while (remaining >= 1d)
        {
            System.DateTime periodStart = AddMonths(periodEnd, monthsBack, basis, false);
            // Basis 1 measures each quasi-coupon period by its own actual length. Other bases use
            // the fixed regular length.
            double normalDays = basis != 1 ? periodDays : PositiveDayCount(periodStart, periodEnd, basis);
            double accrualDays = remaining > 1d ? normalDays : PositiveDayCount(issue, periodEnd, basis);
            System.DateTime from = issue > periodStart ? issue : periodStart;
            System.DateTime to = settlement < periodEnd ? settlement : periodEnd;
            double daysToSettlement = PositiveDayCount(from, to, basis);
            periodEnd = periodStart;
            accruedRatio += accrualDays / normalDays;
            settlementRatio += daysToSettlement / normalDays;
            remaining--;
        }
        double daysToNextCoupon;
        // Bases 2 and 3 count the days from settlement to the next quasi-coupon date directly.
        // Other bases take the regular length minus the days accrued since the previous
        // quasi-coupon date.
        if (basis == 2 || basis == 3)
        {
            System.DateTime nextCoupon = (System.DateTime)CalculateYieldForPeriod(settlement, firstCoupon, frequency, basis);
            daysToNextCoupon = PositiveDayCount(settlement, nextCoupon, basis);
        }
        else
        {
            System.DateTime previousCoupon = (System.DateTime)CalculateDurationPeriod(settlement, firstCoupon, frequency, basis);
            double accruedDays = DayCount(previousCoupon, settlement, (byte)1, basis);
            daysToNextCoupon = periodDays - accruedDays;
        }
        // The discount exponents combine three parts: whole periods between settlement and the
        // first coupon, the fraction to the next quasi-coupon date, and the count of coupons from
        // the first coupon to maturity.
        double wholePeriods = CountCouponPeriods(firstCoupon, settlement, monthsPerPeriod, basis, true);
        double laterCoupons = (double)CalculateAccruedInterest(firstCoupon, maturity, frequency, basis);
        double yieldGrowth = yield / periodsPerYear + 1d;
        double offset = daysToNextCoupon / periodDays;
        double discountedRedemption = redemption / System.Math.Pow(yieldGrowth, offset + wholePeriods + laterCoupons);
        double discountedFirstCoupon = 100d * rate / periodsPerYear * accruedRatio / System.Math.Pow(yieldGrowth, wholePeriods + offset);
        double discountedCoupons = 0d;
        for (int index = 1; index <= laterCoupons; index++)
        {
            discountedCoupons += 100d * rate / periodsPerYear / System.Math.Pow(yieldGrowth, index + wholePeriods + offset);
        }
        double accruedInterest = 100d * rate / periodsPerYear * settlementRatio;
        return discountedRedemption + discountedFirstCoupon + discountedCoupons - accruedInterest;
    }

    /// <summary>
    /// Price per 100 face value of a regular coupon bond from its yield. Coupons and redemption are
    /// discounted from fractional period times, and accrued interest is then subtracted. The coupon
    /// count, previous coupon date and period length come from the helpers below, which take the
    /// same validated inputs.
    /// </summary>
    internal static object CalculateBondPrice(System.DateTime settlement, System.DateTime maturity, double rate, double yield, int redemption, int frequency, int basis)
    {
        if (frequency != 1 && frequency != 2 && frequency != 4)
        {
            return ErrorValue.ᜅ;
        }
        if (rate < 0d || yield < 0d || redemption <= 0)
        {
            return ErrorValue.ᜅ;
        }
        if (settlement >= maturity)
        {
            return ErrorValue.ᜅ;
        }
        if (basis < 0 || basis > 4)
        {
            return ErrorValue.ᜅ;
        }
        double coupons = (double)CalculateAccruedInterest(settlement, maturity, frequency, basis);
        System.DateTime previousCoupon = (System.DateTime)CalculateDurationPeriod(settlement, maturity, frequency, basis);
        double accruedDays = DayCount(previousCoupon, settlement, (byte)1, basis);
        double periodDays = (double)CalculateYearFractionPeriod(settlement, maturity, frequency, basis);
        double daysToNext = periodDays - accruedDays;
        double coupon = 100d * rate / frequency;
        double accrued = coupon * accruedDays / periodDays;
        // The redemption is received with the last coupon. Its exponent is coupons - 1 plus the
        // fraction of a period until the next coupon.
        double redemptionValue = redemption / System.Math.Pow(1d + yield / frequency, coupons - 1d + daysToNext / periodDays);
        double couponsValue = 0d;
        for (int index = 1; index <= coupons; index++)
        {
            couponsValue += coupon / System.Math.Pow(1d + yield / frequency, index - 1 + daysToNext / periodDays);
        }
        // With exactly one coupon left, simple interest replaces compounding. Example: coupon 3,
        // redemption 100, half a period left and yield 0.04 give 103 / 1.01 - 1.5 ≈ 100.48.
        if (coupons != 1d)
        {
            return redemptionValue + couponsValue - accrued;
        }
        return (redemption + coupon) / (1d + daysToNext / periodDays * yield / frequency) - accrued;
    }

    /// <summary>
    /// Price of a security paying all its interest at maturity. The amount paid at maturity, 100
    /// plus interest from issue, is discounted at simple interest from settlement. Interest accrued
    /// from issue to settlement is subtracted. Example: basis 0, 360 and 90 days, rate 0.06, yield
    /// 0.05 give 106 / 1.0375 - 1.5 ≈ 100.669.
    /// </summary>
    internal static object CalculatePriceAtMaturity(System.DateTime settlement, System.DateTime maturity, System.DateTime issue, double rate, double yield, int basis)
    {
        if (rate < 0d || yield < 0d)
        {
            return ErrorValue.ᜅ;
        }
        if (settlement >= maturity)
        {
            return ErrorValue.ᜅ;
        }
        if (basis < 0 || basis > 4)
        {
            return ErrorValue.ᜅ;
        }
        // The year basis is taken over the issue-to-settlement range and is used for all three day
        // counts.
        double yearBasis = YearBasis(issue, settlement, basis);
        double issueToMaturity = DayCount(issue, maturity, (byte)1, basis);
        double issueToSettlement = DayCount(issue, settlement, (byte)1, basis);
        double settlementToMaturity = issueToMaturity - issueToSettlement;
        double numerator = 100d + issueToMaturity / yearBasis * rate * 100d;
        double denominator = 1d + settlementToMaturity / yearBasis * yield;
        double accrued = issueToSettlement / yearBasis * rate * 100d;
        return numerator / denominator - accrued;
    }

    /// <summary>
    /// Yield of a security paying interest at maturity, from its price. It solves the
    /// simple-interest price relation for the yield, using the same day counts and year basis as
    /// the price calculation.
    /// </summary>
    internal static object CalculateYieldAtMaturity(System.DateTime settlement, System.DateTime maturity, System.DateTime issue, double rate, double price, int basis)
    {
        if (rate < 0d || price <= 0d)
        {
            return ErrorValue.ᜅ;
        }
        if (settlement >= maturity)
        {
            return ErrorValue.ᜅ;
        }
        if (basis < 0 || basis > 4)
        {
            return ErrorValue.ᜅ;
        }
        double yearBasis = YearBasis(issue, settlement, basis);
        double issueToMaturity = DayCount(issue, maturity, (byte)1, basis);
        double issueToSettlement = DayCount(issue, settlement, (byte)1, basis);
        double settlementToMaturity = issueToMaturity - issueToSettlement;
        double numerator = issueToMaturity / yearBasis * rate + 1d - price / 100d - issueToSettlement / yearBasis * rate;
        double denominator = price / 100d + issueToSettlement / yearBasis * rate;
        double scale = yearBasis / settlementToMaturity;
        return numerator / denominator * scale;
    }

    /// <summary>
    /// Yield of a regular coupon bond from its price per 100. With at most one coupon left it uses
    /// a closed form. Otherwise BondPricer searches from a starting guess of 0.05, and any error it
    /// returns becomes one fixed error value.
    /// </summary>
    internal static object CalculateBondYield(System.DateTime settlement, System.DateTime maturity, double rate, double price, double redemption, int frequency, int basis)
    {
        if (frequency != 1 && frequency != 2 && frequency != 4)
        {
            return ErrorValue.ᜅ;
        }
        if (rate < 0d || price <= 0d || redemption <= 0d)
        {
            return ErrorValue.ᜅ;
        }
        if (settlement >= maturity)
        {
            return ErrorValue.ᜅ;
        }
        if (basis < 0 || basis > 4)
        {
            return ErrorValue.ᜅ;
        }
        double coupons = (double)CalculateAccruedInterest(settlement, maturity, frequency, basis);
        System.DateTime previousCoupon = (System.DateTime)CalculateDurationPeriod(settlement, maturity, frequency, basis);
        double accruedDays = DayCount(previousCoupon, settlement, (byte)1, basis);
        double periodDays = (double)CalculateYearFractionPeriod(settlement, maturity, frequency, basis);
        double daysToRedemption = periodDays - accruedDays;
        if (coupons <= 1d)
        {
            // Example of the closed form: price 100, half a period accrued, rate 0.06, frequency 2
            // and redemption 100 give a cost of 1.015 and a gain of 0.015. With days to redemption
            // equal to half the period, the yield is 0.015 / 1.015 * 2 * 2 ≈ 0.0591.
            double cost = price / 100d + accruedDays / periodDays * rate / frequency;
            double gain = redemption / 100d + rate / frequency - cost;
            double yield = gain / cost * frequency * periodDays / daysToRedemption;
            return yield;
        }
        BondPricer pricer = new BondPricer(settlement, maturity, rate, (int)redemption, frequency, basis, price, 0.05);
        object result = pricer.ᜂ(0.05);
        if (result is ErrorValue)
        {
            return ErrorValue.ᜈ;
        }
        return result;
    }

    /// <summary>
    /// Duration in years: the average time of each cash flow weighted by its present value. Times
    /// are counted in periods, with the first coupon at the fraction of a period to the next coupon
    /// and each later one a period after. The redemption of 100 sits at the last coupon time. With
    /// 'modified' set, the result is divided again by (1 + yield / frequency).
    /// </summary>
    private static double DurationCore(System.DateTime settlement, System.DateTime maturity, double coupon, double yield, int frequency, int basis, bool modified)
    {
        // The public entries validate the same inputs these helpers check, so the casts here
        // receive numbers.
        double accruedDays = (double)CalculateDaysBasedAccrual(settlement, maturity, frequency, basis);
        double periodDays = (double)CalculateYearFractionPeriod(settlement, maturity, frequency, basis);
        double coupons = (double)CalculateAccruedInterest(settlement, maturity, frequency, basis);
        double daysToNext = periodDays - accruedDays;
        double fraction = daysToNext / periodDays;
        double lastTime = fraction + coupons - 1d;
        double growth = yield / frequency + 1d;
        double discount = System.Math.Pow(growth, lastTime);
        double weightedRedemption = lastTime * 100d / discount;
        double redemptionValue = 100d / discount;
        double weightedSum = 0d;
        double sum = 0d;
        for (int index = 1; index <= coupons; index++)
        {
            double time = index - 1 + fraction;
            double factor = System.Math.Pow(growth, time);
            double value = 100d * coupon / frequency / factor;
            weightedSum += value * time;
            sum += value;
        }
        double numerator = weightedRedemption + weightedSum;
        double denominator = redemptionValue + sum;
        // Example: one coupon left and half a period to go put every flow at time 0.5, so the
        // duration is 0.5 / 2 = 0.25 years for any yield.
        if (!modified)
        {
            return numerator / denominator / frequency;
        }
        return numerator / denominator / frequency / growth;
    }

    /// <summary>
    /// The validated coupon date on or before settlement, returned boxed as a DateTime. Callers
    /// cast it after validating the same inputs.
    /// </summary>
    internal static object CalculateDurationPeriod(System.DateTime settlement, System.DateTime maturity, int frequency, int basis)
    {
        if (frequency != 1 && frequency != 2 && frequency != 4)
        {
            return ErrorValue.ᜅ;
        }
        if (settlement >= maturity)
        {
            return ErrorValue.ᜅ;
        }
        if (basis < 0 || basis > 4)
        {
            return ErrorValue.ᜅ;
        }
        return PreviousCouponDate(settlement, maturity, frequency, basis);
    }

    /// <summary>
    /// The validated first coupon date after settlement, returned boxed as a DateTime.
    /// </summary>
    internal static object CalculateYieldForPeriod(System.DateTime settlement, System.DateTime maturity, int frequency, int basis)
    {
        if (frequency != 1 && frequency != 2 && frequency != 4)
        {
            return ErrorValue.ᜅ;
        }
        if (settlement >= maturity)
        {
            return ErrorValue.ᜅ;
        }
        if (basis < 0 || basis > 4)
        {
            return ErrorValue.ᜅ;
        }
        return NextCouponDate(settlement, maturity, frequency, basis);
    }

    /// <summary>
    /// Number of coupons from settlement to maturity: the months from the previous coupon date to
    /// maturity, times the frequency, over 12. Example: previous 15 Dec 2024, maturity 15 Dec 2025
    /// and frequency 2 give 12 * 2 / 12 = 2.
    /// </summary>
    internal static object CalculateAccruedInterest(System.DateTime settlement, System.DateTime maturity, int frequency, int basis)
    {
        if (frequency != 1 && frequency != 2 && frequency != 4)
        {
            return ErrorValue.ᜅ;
        }
        if (settlement >= maturity)
        {
            return ErrorValue.ᜅ;
        }
        if (basis < 0 || basis > 4)
        {
            return ErrorValue.ᜅ;
        }
        System.DateTime previous = PreviousCouponDate(settlement, maturity, frequency, basis);
        double months = (maturity.Year - previous.Year) * 12 + (maturity.Month - previous.Month);
        return months * frequency / 12d;
    }

    /// <summary>
    /// Future value of a present amount plus level payments. 'type' 1 moves each payment to the
    /// start of its period, which adds one period of growth. A zero rate falls back to the plain
    /// sum, so pv 100, payment 10 and 5 periods give -150.
    /// </summary>
    internal static double CalculateCostOfCarry(double rate, double periods, double payment, double presentValue, double type)
    {
        double result = 0d;
        if (rate != 0d)
        {
            double growth = NumberComparer.ᜀ(1d + rate, periods);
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
    /// Present value of level payments and a final amount, found by discounting their combined
    /// future value by (1 + rate)^periods. Example: rate 0.1, 2 periods, payment -100, type 0 give
    /// 210 / 1.21 ≈ 173.55.
    /// </summary>
    internal static double CalculateLoanBalance(double rate, double periods, double payment, double futureValue, double type)
    {
        double result = 0d;
        if (rate == 0d)
        {
            result = -futureValue - payment * periods;
            return result;
        }
        result = -futureValue;
        double growth = System.Math.Pow(1d + rate, periods);
        // When the growth factor overflows, the discounted final amount vanishes and the annuity
        // factor approaches 1 / rate. The result is then the limit -payment * (1 + rate * type) /
        // rate.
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
    /// Principal part of the payment in the requested period. The balance is run forward one period
    /// at a time, and the result for each period is payment plus that period's interest. Example:
    /// pv 1000, rate 0.1, 2 periods give a payment of -576.19, and period 1 returns -576.19 + 100 =
    /// -476.19.
    /// </summary>
    internal static double CalculateAnnuityBalance(double rate, double period, double periods, double presentValue, double futureValue, double type)
    {
        double payment = CalculateFutureValue(rate, periods, presentValue, futureValue, type);
        double result = payment;
        // With payments at the start of each period, the first payment reduces the balance before
        // any interest accrues, so one less period of interest is simulated.
        if (type == 1d)
        {
            period--;
            presentValue += payment;
        }
        for (int index = 0; index < period; index++)
        {
            double interest = presentValue * rate;
            result = payment + interest;
            presentValue += result;
        }
        return result;
    }

    /// <summary>
    /// Interest part of the payment in the requested period, as a negative number. It runs the same
    /// balance simulation and keeps only the last period's interest. Example: pv 1000, rate 0.1, 2
    /// periods give -100 for period 1 and about -52.38 for period 2. Period 1 with type 1 runs no
    /// loop and gives 0.
    /// </summary>
    internal static double CalculateRepaymentAmount(double rate, double period, double periods, double presentValue, double futureValue, double type)
    {
        double payment = CalculateFutureValue(rate, periods, presentValue, futureValue, type);
        double interest = 0d;
        if (type == 1d)
        {
            period--;
            presentValue += payment;
        }
        for (int index = 0; index < period; index++)
        {
            interest = presentValue * rate;
            presentValue += payment + interest;
        }
        return -interest;
    }

    /// <summary>
    /// Level payment that moves the present value to the future value over the periods. Example: pv
    /// 1000, rate 0.1, 2 periods, fv 0 give -1210 / 2.1 ≈ -576.19. A zero rate spreads the total
    /// evenly. An overflowing growth factor uses the limit -pv * rate / (1 + rate * type).
    /// </summary>
    internal static double CalculateFutureValue(double rate, double periods, double presentValue, double futureValue, double type)
    {
        double result = 0d;
        if (rate == 0d)
        {
            result = -(futureValue + presentValue) / periods;
            return result;
        }
        double growth = System.Math.Pow(1d + rate, periods);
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
    /// When pv + fv + payment * periods is zero, a zero rate already satisfies the balance equation
    /// and 0 is returned. Otherwise the search starts from the guess.
    /// </summary>
    internal static object CalculateIrrSolution(double periods, double payment, double presentValue, double futureValue, double type, double guess)
    {
        if (presentValue + futureValue + payment * periods != 0d)
        {
            sprᷙ solver = new sprᷙ();
            object result = solver.ᜀ(periods, payment, presentValue, futureValue, type, guess);
            return result;
        }
        return 0d;
    }

    /// <summary>
    /// Number of periods, as the log base (1 + rate) of the ratio between the future and present
    /// sides. Example: pv 1000, payment -576.19, rate 0.1, fv 0 give a ratio of 1.21 and a result
    /// of 2. A zero rate divides the total by the payment.
    /// </summary>
    internal static double CalculateLogRate(double rate, double payment, double presentValue, double futureValue, double type)
    {
        if (rate == 0d)
        {
            return -(presentValue + futureValue) / payment;
        }
        double ratio = (payment * (1d + rate * type) / rate - futureValue) / (presentValue + payment * (1d + rate * type) / rate);
        return System.Math.Log(ratio, 1d + rate);
    }

    /// <summary>
    /// Fixed-declining-balance depreciation with a partial first year of 'month' months. The rate
    /// comes from the salvage-to-cost ratio and is rounded to three decimals. Example: cost
    /// 1,000,000, salvage 100,000, life 6, month 7 give a rate of 0.319. The first year is
    /// 186,083.33 and the second 259,639.42.
    /// </summary>
    internal static object CalculatePeriodicPayment(double cost, double salvage, double life, double period, double month)
    {
        // Periods past the life plus the partial final year, or any period past the life when the
        // first year is full, are rejected.
        if (period > life + 1d)
        {
            return ErrorValue.ᜅ;
        }
        if (period > life && month == 12d)
        {
            return ErrorValue.ᜅ;
        }
        if (cost == 0d)
        {
            return 0d;
        }
        double rate = 1d - System.Math.Pow(salvage / cost, 1d / life);
        rate = System.Math.Floor(rate * 1000d + 0.5) / 1000d;
        double total = cost * rate * month / 12d;
        if (period <= 1d)
        {
            return total * period;
        }
        // Only periods 2 to period - 1 are added here, so 'total' holds the depreciation taken
        // before the requested period.
        for (int index = 2; index < period; index++)
        {
            total += (cost - total) * rate;
        }
        // The extra year after the life covers only the months not used in the first year.
        if (period > life)
        {
            return (cost - total) * rate * (12d - month) / 12d;
        }
        return (cost - total) * rate;
    }

    /// <summary>
    /// Double-declining-balance style depreciation with a chosen factor. Each period charges the
    /// smaller of book value times factor / life and book value minus salvage. A fractional period
    /// rounds to the nearest whole period and scales that period's charge by 1 - |period -
    /// rounded|. Example: 2400, 300, 10, factor 2: period 1 gives 480, and period 1.5 gives 384 *
    /// 0.5 = 192.
    /// </summary>
    internal static object CalculateNominalRate(double cost, double salvage, double life, double period, double factor)
    {
        if (period >= life + 1d)
        {
            return ErrorValue.ᜅ;
        }
        double rate = factor / life;
        double total = 0d;
        double depreciation = 0d;
        int lastPeriod = (int)(period + 0.5);
        for (int index = 1; index <= lastPeriod; index++)
        {
            depreciation = System.Math.Min((cost - total) * rate, cost - total - salvage);
            total += depreciation;
        }
        return depreciation - depreciation * Math.Abs(period - lastPeriod);
    }

    /// <summary>
    /// Declining-balance depreciation summed over the periods after startPeriod up to endPeriod.
    /// Unless noSwitch is set, each charge is raised to the straight-line amount over the remaining
    /// life when that is larger. The last charge is reduced by the part of its period beyond a
    /// fractional endPeriod. Example: 2400, 300, 10, factor 2, from 0 to 1 gives 480.
    /// </summary>
    internal static double SolveYieldIteration(double cost, double salvage, double life, double startPeriod, double endPeriod, double factor, bool noSwitch)
    {
        if (endPeriod > life + 1d)
        {
            return 0d;
        }
        double rate = factor / life;
        double total = 0d;
        double sum = 0d;
        double depreciation = 0d;
        int lastPeriod = (int)(endPeriod + 0.5);
        for (int index = 1; index <= lastPeriod; index++)
        {
            depreciation = System.Math.Min((cost - total) * rate, cost - total - salvage);
            if (!noSwitch)
            {
                // Straight line spreads what remains above salvage over the periods left. Dividing
                // by at least 1 keeps periods past the life from dividing by zero or a negative
                // number.
                double straightLine = (cost - total - salvage) / System.Math.Max(life - index + 1d, 1d);
                depreciation = System.Math.Max(depreciation, straightLine);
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
    /// Discount rate from price and redemption: (1 - price / redemption) * year basis / days.
    /// Example: 97.5 against 100 over 180 days on basis 0 gives 0.025 * 2 = 0.05.
    /// </summary>
    internal static object CalculateSubordinatedValue(System.DateTime settlement, System.DateTime maturity, double price, double redemption, int basis)
    {
        if (price <= 0d || redemption <= 0d)
        {
            return ErrorValue.ᜅ;
        }
        if (basis < 0 || basis > 4)
        {
            return ErrorValue.ᜅ;
        }
        if (settlement >= maturity)
        {
            return ErrorValue.ᜅ;
        }
        double yearBasis = YearBasis(settlement, maturity, basis);
        double days = DayCount(settlement, maturity, (byte)1, basis);
        double ratio = 1d - price / redemption;
        double rate = ratio * yearBasis / days;
        return rate;
    }

    /// <summary>
    /// Turns a price quoted as a whole part plus a fraction in units of 1/fraction into a decimal.
    /// The fractional digits are divided by the fraction and scaled by 10 raised to the number of
    /// its digits. Example: 1.02 with fraction 16 gives 1 + 0.02 / 16 * 100 = 1.125. A negative
    /// fraction and a zero fraction return two different error values.
    /// </summary>
    internal static object CalculateLeveragePercent(double value, double fraction)
    {
        if (fraction < 0d)
        {
            return ErrorValue.ᜅ;
        }
        if (fraction == 0d)
        {
            return ErrorValue.ᜀ;
        }
        // The cast keeps the integer part and % 1 keeps the fractional part, both with the sign of
        // the value.
        double whole = (int)value;
        double remainder = value % 1d;
        double result = whole + remainder / fraction * System.Math.Pow(10d, System.Math.Ceiling(System.Math.Log10(fraction)));
        return result;
    }

    /// <summary>
    /// Inverse of the conversion above. Example: 1.125 with fraction 16 gives 1 + 0.125 * 16 / 100
    /// = 1.02.
    /// </summary>
    internal static object CalculateCoveragePercent(double value, double fraction)
    {
        if (fraction < 0d)
        {
            return ErrorValue.ᜅ;
        }
        if (fraction == 0d)
        {
            return ErrorValue.ᜀ;
        }
        double whole = (int)value;
        double remainder = value % 1d;
        double result = whole + remainder * fraction / System.Math.Pow(10d, System.Math.Ceiling(System.Math.Log10(fraction)));
        return result;
    }

    /// <summary>
    /// Effective annual rate from a nominal rate compounded 'periods' times a year. Example: 0.12
    /// monthly gives 1.01^12 - 1 ≈ 0.126825. A rate of 0 or less, or fewer than one period, returns
    /// an error.
    /// </summary>
    internal static object CalculateEffectiveYield(double nominalRate, int periods)
    {
        if (nominalRate <= 0d || periods < 1)
        {
            return ErrorValue.ᜅ;
        }
        double rate = System.Math.Pow(1d + nominalRate / periods, (double)periods) - 1d;
        return rate;
    }

    /// <summary>
    /// Nominal rate from an effective one, the inverse of the conversion above. Example: 0.126825
    /// with 12 periods gives about 0.12.
    /// </summary>
    internal static object CalculateYieldFromSpread(double effectiveRate, int periods)
    {
        if (effectiveRate <= 0d || periods < 1)
        {
            return ErrorValue.ᜅ;
        }
        double growth = System.Math.Pow(effectiveRate + 1d, 1d / periods);
        double rate = (growth - 1d) * periods;
        return rate;
    }

    /// <summary>
    /// Simple annual rate earned from investment to redemption on the chosen basis, by the same
    /// formula as the discounted-price method above.
    /// </summary>
    internal static object CalculateProratedAmount(System.DateTime settlement, System.DateTime maturity, double investment, double redemption, int basis)
    {
        if (investment <= 0d || redemption <= 0d)
        {
            return ErrorValue.ᜅ;
        }
        if (basis < 0 || basis > 4)
        {
            return ErrorValue.ᜅ;
        }
        if (settlement >= maturity)
        {
            return ErrorValue.ᜅ;
        }
        double yearBasis = YearBasis(settlement, maturity, basis);
        double days = DayCount(settlement, maturity, (byte)1, basis);
        double rate = (redemption - investment) / investment * yearBasis / days;
        return rate;
    }

    /// <summary>
    /// Amount received at maturity for an investment bought at a discount: investment / (1 -
    /// discount * days / year basis). Example: 1000 at 0.05 over 180 days on basis 0 gives 1000 /
    /// 0.975 ≈ 1025.64.
    /// </summary>
    internal static object CalculateAccruedPeriodValue(System.DateTime settlement, System.DateTime maturity, double investment, double discount, int basis)
    {
        if (investment <= 0d || discount <= 0d)
        {
            return ErrorValue.ᜅ;
        }
        if (basis < 0 || basis > 4)
        {
            return ErrorValue.ᜅ;
        }
        if (settlement >= maturity)
        {
            return ErrorValue.ᜅ;
        }
        double yearBasis = YearBasis(settlement, maturity, basis);
        double days = DayCount(settlement, maturity, (byte)1, basis);
        double discountPart = discount * days / yearBasis;
        double amount = investment / (1d - discountPart);
        return amount;
    }

    /// <summary>
    /// Compounds the principal through each rate in order. An empty schedule returns the principal
    /// unchanged. Example: 1 with 0.09, 0.11 and 0.1 gives 1.09 * 1.11 * 1.1 ≈ 1.33089.
    /// </summary>
    internal static double CompoundArrayValue(double principal, double[] rates)
    {
        double[] schedule = rates;
        for (int index = 0; index < schedule.Length; index++)
        {
            double rate = schedule[index];
            principal *= 1d + rate;
        }
        return principal;
    }

    /// <summary>
    /// Total interest over periods startPeriod to endPeriod, returned negated. The loan balance is
    /// simulated with the level payment. endPeriod is truncated to a whole number. With type 1 the
    /// first payment is applied at period 1 before any interest, so the loop starts at period 2.
    /// </summary>
    internal static double SumDiscountedFlows(double rate, double periods, double presentValue, double startPeriod, double endPeriod, double type)
    {
        double total = 0d;
        double payment = CalculateFutureValue(rate, periods, presentValue, 0d, type);
        int index = 1;
        if (type == 1d)
        {
            presentValue += payment;
            index++;
        }
        for (; index <= (int)endPeriod; index++)
        {
            double interest = presentValue * rate;
            presentValue += payment + interest;
            if (startPeriod <= index)
            {
                total += interest;
            }
        }
        return -total;
    }

    /// <summary>
    /// Interest for a period of a loan with equal principal repayments. It charges the rate on the
    /// balance left after 'period' repayments. Example: pv 1000, 4 periods, rate 0.1, period 1 give
    /// -(1000 - 250) * 0.1 = -75.
    /// </summary>
    internal static double CalculateMarkupAmount(double rate, double period, double periods, double presentValue)
    {
        double principalPerPeriod = presentValue / periods;
        return -(presentValue - principalPerPeriod * period) * rate;
    }

    /// <summary>
    /// Principal repaid over the period range: the level payment times the number of periods, minus
    /// the total interest, which comes back negated. Example: pv 1000, rate 0.1, 2 periods and
    /// range 1 to 1 give -576.19 - (-100) = -476.19.
    /// </summary>
    internal static double CalculateEffectiveRate(double rate, double periods, double presentValue, double startPeriod, double endPeriod, double type)
    {
        double interest = SumDiscountedFlows(rate, periods, presentValue, startPeriod, endPeriod, type);
        return (endPeriod - startPeriod + 1d) * CalculateFutureValue(rate, periods, presentValue, 0d, type) - interest;
    }

    /// <summary>
    /// Sum of each value discounted by (1 + rate) raised to its position plus one, so the first
    /// value is already discounted one period. Example: rate 0.1 with 110 and 121 gives 100 + 100 =
    /// 200.
    /// </summary>
    internal static double DiscountArrayValue(double rate, double[] values)
    {
        double divisor = rate + 1d;
        double total = 0d;
        for (int index = 0; index < values.Length; index++)
        {
            total += values[index] / divisor;
            divisor *= rate + 1d;
        }
        return total;
    }

    /// <summary>
    /// Rate of return with separate finance and reinvestment rates. At least one negative value and
    /// one non-negative value are required; otherwise an error is returned. Negatives and
    /// non-negatives are split into same-length arrays that keep each value's position, with zeros
    /// elsewhere, so the timing is kept.
    /// </summary>
    internal static object CalculateXirr(double[] values, double financeRate, double reinvestRate)
    {
        int negativeCount = 0;
        for (int index = 0; index < values.Length; index++)
        {
            if (values[index] < 0d)
            {
                negativeCount++;
            }
        }
        if (negativeCount == 0 || negativeCount == values.Length)
        {
            return ErrorValue.ᜀ;
        }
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
        // The non-negative flows are compounded to the last period at the reinvestment rate. The
        // negative flows are discounted to the first period at the finance rate. Both results are
        // negative, so their ratio is positive.
        double futureValue = -DiscountArrayValue(reinvestRate, positives) * System.Math.Pow(1d + reinvestRate, (double)positives.Length);
        double presentValue = DiscountArrayValue(financeRate, negatives) * (1d + financeRate);
        // Example: -100 then 121 with both rates 0 gives (-121 / -100)^(1/1) - 1 = 0.21.
        return System.Math.Pow(futureValue / presentValue, 1d / (values.Length - 1)) - 1d;
    }
}

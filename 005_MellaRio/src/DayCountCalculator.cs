/// <summary>
/// Computes bond, discount-security, depreciation and loan figures from dates and rates. The basis
/// argument (0 to 4) picks how days between dates are counted and how many days a year has. The
/// public entry points check their inputs, return an ErrorValue member when a check fails, and
/// otherwise return a boxed double or DateTime. Day counts go through DayCount, which hands off to
/// ActualDays, Days360Us, Days365 or Days360European. Coupon dates are found by stepping back from
/// maturity in whole periods with AddMonths, and price, yield and duration sums are built on those
/// dates. Apart from an empty constructor every member is static, and no state is kept between
/// calls.
/// </summary>
class DayCountCalculator
{
    /// <summary>
    /// The class has no fields, so an instance carries nothing and the constructor has no work to
    /// do.
    /// </summary>
    public DayCountCalculator()
    {
    }

    /// <summary>
    /// Rounds .5 away from zero. For example 2.5 gives Floor(3.0) = 3, -2.5 gives Ceiling(-3.0) =
    /// -3, and 0 goes through Ceiling(-0.5) and returns 0.
    /// </summary>
    static double RoundHalfAwayFromZero(double d)
    {
        if (d > 0.0)
            return System.Math.Floor(d + 0.5);
        else
            return System.Math.Ceiling(d - 0.5);
    }

    /// <summary>
    /// Gives the signed count of whole days. TimeSpan.Days truncates toward zero, so 1 day 23 hours
    /// counts as 1, and an end date before the start gives a negative count.
    /// </summary>
    static double ActualDays(System.DateTime dt1, System.DateTime dt2)
    {
        System.TimeSpan lifespan = dt2.Subtract(dt1);
        return lifespan.Days;
    }

    /// <summary>
    /// Takes the raw 30/360 difference with no day adjustment. For example Jan 31 to Mar 1 of the
    /// same year gives 0 + 2*30 + (1 - 31) = 30.
    /// </summary>
    static double Days360(System.DateTime dt1, System.DateTime dt2)
    {
        double d1 = (double)(dt2.Year - dt1.Year) * 360;
        double d2 = (double)(dt2.Month - dt1.Month) * 30;
        double d3 = (double)(dt2.Day - dt1.Day);
        return d1 + d2 + d3;
    }

    /// <summary>
    /// Counts each whole year as 365 days and adds the actual days of the remainder, so leap days
    /// are left out. For example 2019-06-01 to 2020-03-01 gives 365 + ActualDays(2020-06-01,
    /// 2020-03-01) = 365 - 92 = 273, while the actual count is 274.
    /// </summary>
    static double Days365(System.DateTime dt1, System.DateTime dt2)
    {
        System.DateTime dtTemp1 = dt1;
        System.DateTime dtTemp2 = dt2;
        // Feb 29 is clamped to Feb 28 before its day is moved into another year. Without the
        // clamp, building the shifted date below would throw in a non-leap year.
        if (dt1.Day > 28 && dt1.Month == 2)
            dtTemp1 = new System.DateTime(dt1.Year, dt1.Month, 28);
        if (dt2.Day > 28 && dt2.Month == 2)
            dtTemp2 = new System.DateTime(dt2.Year, dt2.Month, 28);

        // Places the start's month and day in the end's year. When that falls after the end,
        // ActualDays is negative and cuts the year total back.
        System.DateTime shifted = new System.DateTime(dtTemp2.Year, dtTemp1.Month, dtTemp1.Day);
        return (dtTemp2.Year - dtTemp1.Year) * 365 + ActualDays(shifted, dtTemp2);
    }

    /// <summary>
    /// US 30/360 day count. With method 1 the end of the period is forced to day 30 at month end,
    /// while method 0 only does so when the start also sits at month end. For example 2021-02-28 to
    /// 2021-03-31: method 0 turns the start into 30 and keeps the end at 31, giving 30 + 1 = 31.
    /// Method 1 also turns the end into 30, giving 30.
    /// </summary>
    static double Days360Us(System.DateTime start, System.DateTime end, byte method)
    {
        int endDay = end.Day;
        int startDay = start.Day;
        if (IsLastDayOfFebruary(end) && (IsLastDayOfFebruary(start) || method == 1))
            endDay = 30;
        // This test reads the start's original day, not startDay, so it sees the start before the
        // adjustments below are made.
        if (endDay == 31 && (start.Day >= 30 || method == 1))
            endDay = 30;
        if (start.Day == 31)
            startDay = 30;
        if (IsLastDayOfFebruary(start))
            startDay = 30;
        return (end.Year - start.Year) * 360d + (end.Month - start.Month) * 30d + (endDay - startDay);
    }

    /// <summary>
    /// European 30/360: any 31st becomes the 30th, and February month ends are left as they are.
    /// For example Feb 28 to Mar 31 gives 30 + (30 - 28) = 32.
    /// </summary>
    static double Days360European(System.DateTime start, System.DateTime end)
    {
        int endDay = end.Day;
        int startDay = start.Day;
        if (startDay == 31)
            startDay = 30;
        if (endDay == 31)
            endDay = 30;
        // Rebuilds both dates so Days360 can be reused. Day 30 exists in any month that had a
        // 31st, so the constructor cannot fail here.
        return Days360(new System.DateTime(start.Year, start.Month, startDay), new System.DateTime(end.Year, end.Month, endDay));
    }

    /// <summary>
    /// True for Feb 28 in common years and for Feb 29 in leap years, because the test uses
    /// DaysInMonth.
    /// </summary>
    static bool IsLastDayOfFebruary(System.DateTime date)
    {
        if (date.Month != 2)
            return false;
        return IsLastDayOfMonth(date);
    }

    static bool IsLastDayOfMonth(System.DateTime date)
    {
        return DaysInMonth(date.Year, date.Month) == date.Day;
    }

    /// <summary>
    /// With basis 1 this gives the calendar length of the date's own year. Other bases go through
    /// DaysInYear with the same date at both ends, which gives 365 for basis 3 and 360 for the
    /// rest.
    /// </summary>
    static double YearDays(System.DateTime date, int basis)
    {
        if (basis == 1)
            return IsLeapYear(date.Year) ? 366d : 365d;
        return DaysInYear(date, date, basis);
    }

    /// <summary>
    /// Applies the Gregorian rule to a year passed as a double. For example 2024 and 2000 are leap
    /// years and 1900 is not.
    /// </summary>
    static bool IsLeapYear(double year)
    {
        if (year % 4d == 0d && year % 100d != 0d)
            return true;
        return year % 400d == 0d;
    }

    /// <summary>
    /// Days per year for each basis. Under basis 1, a span of at most one year counts 366 when
    /// HasLeapDay finds a leap day and 365 otherwise. A longer span averages the calendar years it
    /// touches. For example 2019-03-01 to 2021-06-01 covers 3 years of 1096 days in total, giving
    /// 365.333.
    /// </summary>
    static double DaysInYear(System.DateTime start, System.DateTime end, int basis)
    {
        switch (basis)
        {
            case 0:
                return 360d;
            case 1:
                if (IsWithinOneYear(start, end))
                    return HasLeapDay(start, end) ? 366d : 365d;
                // Counts the calendar years touched, first and last included.
                double years = end.Year - start.Year + 1;
                double days = ActualDays(new System.DateTime(start.Year, 1, 1), new System.DateTime(end.Year + 1, 1, 1));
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
    /// Dispatches day counting by basis. Every caller in this class passes method 1, so basis 2 and
    /// basis 3 both count actual days there. Method 0 would send basis 2 to US 30/360 and basis 3
    /// to Days365. An unknown basis gives 0.
    /// </summary>
    static double DayCount(System.DateTime start, System.DateTime end, byte method, int basis)
    {
        switch (basis)
        {
            case 0:
                return Days360Us(start, end, (byte)0);
            case 1:
                return ActualDays(start, end);
            case 2:
                if (method != 1)
                    return Days360Us(start, end, (byte)0);
                return ActualDays(start, end);
            case 3:
                if (method != 1)
                    return Days365(start, end);
                return ActualDays(start, end);
            case 4:
                return Days360European(start, end);
            default:
                return 0d;
        }
    }

    /// <summary>
    /// True when the end is no later than the same month and day one year after the start. For
    /// example 2020-03-15 to 2021-03-15 is true and 2020-03-15 to 2021-03-16 is false.
    /// </summary>
    static bool IsWithinOneYear(System.DateTime start, System.DateTime end)
    {
        if (start.Year == end.Year)
            return true;
        if (end.Year != start.Year + 1)
            return false;
        if (start.Month > end.Month)
            return true;
        if (start.Month != end.Month)
            return false;
        return start.Day >= end.Day;
    }

    /// <summary>
    /// Used by DaysInYear only on spans of at most one year. A span inside one leap year counts as
    /// having a leap day whether or not Feb 29 lies between the dates, and so does an end on Feb
    /// 29.
    /// </summary>
    static bool HasLeapDay(System.DateTime start, System.DateTime end)
    {
        if (start.Year == end.Year && IsLeapYear(start.Year))
            return true;
        if (end.Month == 2 && end.Day == 29)
            return true;
        return SpansFebruary29(start, end);
    }

    /// <summary>
    /// Checks whether Feb 29 lies between dates that are at most one calendar year apart. For spans
    /// two or more years apart this returns false.
    /// </summary>
    static bool SpansFebruary29(System.DateTime start, System.DateTime end)
    {
        if (start.Year == end.Year)
            return IsLeapYear(start.Year) && start.Month <= 2 && end.Month > 2;
        if (end.Year != start.Year + 1)
            return false;
        if (IsLeapYear(start.Year))
            return start.Month <= 2;
        if (IsLeapYear(end.Year))
            return end.Month > 2;
        return false;
    }

    /// <summary>
    /// Returns the schedule date on or before settlement, found by stepping back from maturity in
    /// steps of months (a negative count). For example maturity 2025-06-15, months -6 and
    /// settlement 2024-03-01 try 2024-12-15, then 2024-06-15, then 2023-12-15, and return
    /// 2023-12-15. A settlement that falls on a coupon date is returned as that date.
    /// </summary>
    static System.DateTime LastCouponOnOrBefore(System.DateTime settlement, System.DateTime maturity, int months, int basis, double reserved, bool endOfMonth)
    {
        // With backward steps, a maturity before settlement has no schedule to walk, so settlement
        // itself is returned.
        bool outOfRange = months <= 0 ? maturity < settlement : settlement < maturity;
        if (outOfRange)
            return settlement;

        System.DateTime date = maturity;
        int count = 1;
        // Each date is computed from maturity, not from the previous result, so clamped days do
        // not build up. When settlement equals maturity the loop is skipped and maturity is
        // returned.
        while (date > settlement)
        {
            date = AddMonths(maturity, months * count, basis, endOfMonth);
            // If a step does not move earlier, for example when months is 0, the search stops and
            // returns settlement instead of looping forever.
            if (date >= maturity)
                return settlement;
            count++;
        }
        return date;
    }

    /// <summary>
    /// Returns the earliest schedule date strictly after settlement. It is the partner of
    /// LastCouponOnOrBefore, so the two bracket settlement. In the same example the loop passes
    /// 2025-06-15, 2024-12-15 and 2024-06-15, stops at 2023-12-15 and returns 2024-06-15. For
    /// settlement 2024-06-15 it returns 2024-12-15.
    /// </summary>
    static System.DateTime FirstCouponAfter(System.DateTime settlement, System.DateTime maturity, int months, int basis, double reserved, bool endOfMonth)
    {
        bool outOfRange = months <= 0 ? maturity < settlement : settlement < maturity;
        if (outOfRange)
            return settlement;

        System.DateTime date = maturity;
        System.DateTime next = maturity;
        int count = 1;
        while (date > settlement)
        {
            // next keeps the last date still after settlement before date moves one more period
            // back.
            next = date;
            // As in LastCouponOnOrBefore, each date is stepped from maturity, so a clamped day
            // such as Feb 28 does not carry into later dates.
            date = AddMonths(maturity, months * count, basis, endOfMonth);
            count++;
            if (date >= maturity)
                return next;
        }
        return next;
    }

    /// <summary>
    /// The month-end flag comes from settlement, not from maturity. The step is -12 / frequency
    /// months, so frequencies 1, 2 and 4 step by -12, -6 and -3.
    /// </summary>
    static System.DateTime FindPreviousCouponDate(System.DateTime settlement, System.DateTime maturity, int frequency, int basis)
    {
        bool endOfMonth = DaysInMonth(settlement.Year, settlement.Month) == settlement.Day;
        int months = -12 / frequency;
        return LastCouponOnOrBefore(settlement, maturity, months, basis, 0d, endOfMonth);
    }

    /// <summary>
    /// Actual days from the coupon date on or before settlement to the next one after it. For
    /// example 2024-06-15 to 2024-12-15 gives 183. It passes basis 1, and basis does not change the
    /// dates found.
    /// </summary>
    static double CouponPeriodDays(System.DateTime settlement, System.DateTime maturity, int frequency)
    {
        System.DateTime previous = FindPreviousCouponDate(settlement, maturity, frequency, 1);
        System.DateTime next = FindNextCouponDate(settlement, maturity, frequency, 1);
        return ActualDays(previous, next);
    }

    /// <summary>
    /// Mirrors FindPreviousCouponDate with the same step and month-end flag, so the two results are
    /// one period apart.
    /// </summary>
    static System.DateTime FindNextCouponDate(System.DateTime settlement, System.DateTime maturity, int frequency, int basis)
    {
        bool endOfMonth = DaysInMonth(settlement.Year, settlement.Month) == settlement.Day;
        int months = -12 / frequency;
        return FirstCouponAfter(settlement, maturity, months, basis, 0d, endOfMonth);
    }

    /// <summary>
    /// Takes the day before the first of the next month. For example Feb 2024 gives 2024-03-01
    /// minus one day, which is 29. December is answered directly because month + 1 = 13 would
    /// throw.
    /// </summary>
    static int DaysInMonth(int year, int month)
    {
        if (month != 12)
        {
            System.DateTime firstOfNext = new System.DateTime(year, month + 1, 1);
            return firstOfNext.AddDays(-1d).Day;
        }
        return 31;
    }

    static System.DateTime AddMonths(System.DateTime date, int months, int basis, bool endOfMonth)
    {
        // basis has no effect here. The day is clamped to the target month's length by
        // DateTime.AddMonths; with endOfMonth, a date at month end stays at month end.
        System.DateTime result = date.AddMonths(months);
        // The month end is kept only when the source date is itself a month end. For example
        // 2023-02-28 plus 6 months gives 2023-08-28 from DateTime.AddMonths, and this branch moves
        // it to 2023-08-31.
        if (endOfMonth && IsLastDayOfMonth(date))
        {
            return new System.DateTime(result.Year, result.Month, DaysInMonth(result.Year, result.Month));
        }
        return result;
    }

    /// <summary>
    /// Interest accrued from issue to settlement for a security with a first interest date. It is
    /// par * rate / frequency times the fraction of coupon periods accrued. For example par 1000,
    /// rate 0.1, frequency 2 and fraction 0.5 give 25.
    /// </summary>
    internal static object AccruedInterest(System.DateTime issue, System.DateTime firstInterest, System.DateTime settlement, double rate, double par, int frequency, int basis)
    {
        if (rate <= 0d || par <= 0d)
            return ErrorValue.Number;
        if (frequency != 1 && frequency != 2 && frequency != 4)
            return ErrorValue.Number;
        if (basis < 0 || basis > 4)
            return ErrorValue.Number;
        if (issue >= settlement)
            return ErrorValue.Number;

        // The number of months in one coupon period, used to step back from the first interest
        // date.
        int monthsPerPeriod = 12 / frequency;
        // When settlement is after the first interest date, the arguments are swapped in the call
        // below. The walk then steps back from settlement and stops at the first schedule date on
        // or before firstInterest. Otherwise the period starts one coupon period before
        // firstInterest.
        System.DateTime periodStart;
        if (settlement > firstInterest)
            periodStart = FindPreviousCouponDate(firstInterest, settlement, frequency, basis);
        else
            periodStart = AddMonths(firstInterest, -monthsPerPeriod, basis, false);

        // Accrual starts at the later of issue and the period start.
        System.DateTime accrualStart = issue > periodStart ? issue : periodStart;
        double days = DayCount(accrualStart, settlement, 1, basis);
        // If periodStart lands on firstInterest, CouponDays rejects the pair, and its ErrorValue
        // is passed back to the caller.
        object couponDays = CouponDays(periodStart, firstInterest, frequency, basis);
        if (couponDays is ErrorValue)
            return couponDays;

        // couponDays has passed the ErrorValue check above, so the cast yields a double.
        double periodLength = (double)couponDays;
        double fraction = days / periodLength;
        // When the period starts after issue, the days from issue to the period start are added as
        // a further fraction. That fraction uses a divisor set by basis.
        if (periodStart > issue)
        {
            if (basis == 0)
            {
                // Basis 0 counts this stretch with Days360Us method 1, less one day.
                days = Days360Us(issue, accrualStart, (byte)1) - 1d;
                // These are the same arguments as the call checked above, so the cast yields a
                // double again.
                periodLength = (double)CouponDays(periodStart, firstInterest, frequency, basis);
            }
            else
            {
                days = DayCount(issue, accrualStart, 1, basis);
                // Basis 3 divides by a fixed 365 / frequency, for example 182.5 when frequency is
                // 2. Other bases use the coupon days less 2.
                if (basis == 3)
                    periodLength = 365d / frequency;
                else
                    periodLength = (double)CouponDays(periodStart, firstInterest, frequency, basis) - 2d;
            }
            fraction += days / periodLength;
        }
        return par * rate / frequency * fraction;
    }

    /// <summary>
    /// Interest on a security that pays at maturity is par * rate * days / yearDays. For example
    /// basis 0, 2023-01-01 to 2023-07-01, par 1000 and rate 0.06 give 1000 * 0.06 * 180 / 360 = 30.
    /// </summary>
    internal static object AccruedInterestAtMaturity(System.DateTime issue, System.DateTime settlement, double rate, double par, int basis)
    {
        if (rate <= 0d || par <= 0d)
            return ErrorValue.Number;
        if (issue >= settlement)
            return ErrorValue.Number;
        if (basis < 0 || basis > 4)
            return ErrorValue.Number;

        double days = DayCount(issue, settlement, 1, basis);
        double yearDays = DaysInYear(issue, settlement, basis);
        return par * rate * days / yearDays;
    }

    /// <summary>
    /// Under the actual bases 1 and 3 in a leap year, Feb 28 and Feb 29 both become Feb 28. For
    /// example 2024-02-29 becomes 2024-02-28.
    /// </summary>
    static System.DateTime NormalizeFebruaryEnd(System.DateTime date, int basis)
    {
        if ((basis == 1 || basis == 3) && IsLeapYear(date.Year) && date.Month == 2 && date.Day >= 28)
            return new System.DateTime(date.Year, date.Month, 28);
        return date;
    }

    /// <summary>
    /// Maps a life in years to a rate multiplier. A life of 3 to 4 gives 1.5, 5 to 6 gives 2, above
    /// 6 gives 2.5, and anything else gives 1, including values between 4 and 5.
    /// </summary>
    static double DepreciationCoefficient(double life)
    {
        if (life >= 3d && life <= 4d)
            return 1.5;
        if (life >= 5d && life <= 6d)
            return 2d;
        if (life > 6d)
            return 2.5;
        return 1d;
    }

    /// <summary>
    /// Declining-balance depreciation for one period, with a multiplied rate and a prorated first
    /// period. Period 0 returns the first-period amount rounded to whole units. Later periods are
    /// passed on to DegressiveDepreciation.
    /// </summary>
    internal static object BondPriceFromYield(double cost, System.DateTime datePurchased, System.DateTime firstPeriod, double salvage, double period, double rate, int basis)
    {
        if (cost < 0d || salvage < 0d || salvage >= cost || period < 0d)
            return ErrorValue.Number;
        if (datePurchased >= firstPeriod || rate < 0d || basis == 2)
            return ErrorValue.Number;

        // The life is taken as 1 / rate, so a rate of 0.25 means a life of 4.
        double life = 1d / rate;
        // Lives strictly between 0 and 3, or strictly between 4 and 5, are rejected. For example
        // rate 0.22 gives a life of 4.545 and returns ErrorValue.Number.
        if (life > 0d && life < 3d)
            return ErrorValue.Number;
        if (life > 4d && life < 5d)
            return ErrorValue.Number;

        // The life is rounded up to whole periods. For example rate 0.15 gives 6.67, which becomes
        // 7, and the coefficient is then 2.5.
        double periods = System.Math.Ceiling(1d / rate);
        if (cost == salvage)
            return 0;
        if (period > periods)
            return 0;

        // For example cost 2400, salvage 300 and rate 0.15 give an adjusted rate of 0.375. Basis 1
        // with purchase 2008-08-19 and first period end 2008-12-31 counts 134 days out of 366. The
        // first amount is then 134 / 366 * 0.375 * 2400 = 329.51, which rounds to 330.
        double coefficient = DepreciationCoefficient(periods);
        double adjustedRate = rate * coefficient;
        double yearDays = YearDays(datePurchased, basis);
        System.DateTime purchased = NormalizeFebruaryEnd(datePurchased, basis);
        System.DateTime firstEnd = NormalizeFebruaryEnd(firstPeriod, basis);
        double days = DayCount(purchased, firstEnd, 1, basis);
        double firstDepreciation = days / yearDays * adjustedRate * cost;
        // A zero prorated first amount, when both dates normalize to the same day, falls back to a
        // full year. In that case no extra partial period is added to the count.
        double depreciation = firstDepreciation != 0d ? firstDepreciation : cost * adjustedRate;
        double totalPeriods = firstDepreciation != 0d ? periods + 1d : periods;
        double depreciable = cost - salvage;
        // The first amount never goes past cost minus salvage.
        double limited = depreciation > depreciable ? depreciable : depreciation;
        double rounded = RoundHalfAwayFromZero(limited);
        // Later periods start from the cost less the rounded first amount. Continuing the example,
        // period 1 starts from 2070, takes 2070 * 0.375 = 776.25, and returns 776.
        if (period != 0d)
            return DegressiveDepreciation(1d, 0d, adjustedRate, cost - rounded, totalPeriods, period, salvage);
        return rounded;
    }

    /// <summary>
    /// Absolute tolerance of 0.0001, used to recognise two periods remaining in a double period
    /// count.
    /// </summary>
    static bool IsClose(double value1, double value2)
    {
        double tolerance = 0.0001;
        return System.Math.Abs(value1 - value2) < tolerance;
    }

    /// <summary>
    /// Recursive: each call takes one period and recursion ends once count passes period, so period
    /// p runs p steps and returns the last step rounded. A period below 1 returns 0.
    /// </summary>
    static double DegressiveDepreciation(double count, double depreciation, double rate, double cost, double periods, double period, double salvage)
    {
        if (count > period)
            return RoundHalfAwayFromZero(depreciation);

        count++;
        double remaining = periods - count;
        // When about two periods remain, the step takes half of the remaining value. Setting the
        // rate to 1 then makes the next step take everything down to salvage.
        double amount = IsClose(remaining, 2d) ? cost * 0.5 : cost * rate;
        rate = IsClose(remaining, 2d) ? 1d : rate;
        // Once the amount would take the remaining value below salvage, the amount is the positive
        // excess and otherwise zero.
        if (cost - amount < salvage)
            depreciation = cost - salvage < 0d ? 0d : cost - salvage;
        else
            depreciation = amount;
        // The value left drops by each step, so the salvage check works on the running value.
        cost -= depreciation;
        return DegressiveDepreciation(count, depreciation, rate, cost, periods, period, salvage);
    }

    /// <summary>
    /// Straight-line depreciation with a prorated first period. Period 0 returns the first-period
    /// amount, capped at cost minus salvage. Later periods return the full-year amount rate * cost,
    /// cut back once less than that is left to depreciate.
    /// </summary>
    internal static object StraightLineAmortization(double cost, System.DateTime datePurchased, System.DateTime firstPeriod, double salvage, double period, double rate, int basis)
    {
        if (cost < 0d || salvage < 0d || salvage >= cost || period < 0d)
            return ErrorValue.Number;
        if (datePurchased >= firstPeriod || rate < 0d || basis == 2)
            return ErrorValue.Number;

        double periods = System.Math.Ceiling(1d / rate);
        double yearDays = YearDays(datePurchased, basis);
        System.DateTime purchased = NormalizeFebruaryEnd(datePurchased, basis);
        System.DateTime firstEnd = NormalizeFebruaryEnd(firstPeriod, basis);
        double days = DayCount(purchased, firstEnd, 1, basis);
        // For example cost 2400, rate 0.15 and 134 of 366 days give 131.80 in the first period,
        // against 360 for a full year.
        double firstDepreciation = days / yearDays * rate * cost;
        double depreciation = firstDepreciation != 0d ? firstDepreciation : cost * rate;
        // A prorated first period adds one more period to the count used by the range check below.
        double totalPeriods = firstDepreciation != 0d ? periods + 1d : periods;
        double depreciable = cost - salvage;
        double firstAmount = depreciation > depreciable ? depreciable : depreciation;

        if (cost == salvage)
            return 0d;
        // Periods past the last counted one depreciate nothing.
        if (period > totalPeriods)
            return 0d;
        if (period != 0d)
            return LinearDepreciation(1d, rate * cost, cost - salvage - firstAmount, period);
        return firstAmount;
    }

    /// <summary>
    /// Recursive over count from 1 to period. Each step takes the full amount or whatever is left,
    /// whichever is smaller, and the result is the amount of the last step. Once nothing is left
    /// the amount becomes 0.
    /// </summary>
    static double LinearDepreciation(double count, double depreciation, double remaining, double period)
    {
        if (count > period)
            return depreciation;

        if (depreciation > remaining)
            depreciation = remaining;
        double left = remaining - depreciation;
        remaining = left < 0d ? 0d : left;
        return LinearDepreciation(count + 1d, depreciation, remaining, period);
    }

    /// <summary>
    /// Validates, then returns the duration in years from CalculateDuration.
    /// </summary>
    internal static object Duration(System.DateTime settlement, System.DateTime maturity, double coupon, double yld, int frequency, int basis)
    {
        if (frequency != 1 && frequency != 2 && frequency != 4)
            return ErrorValue.Number;
        if (coupon < 0d || yld < 0d)
            return ErrorValue.Number;
        if (settlement >= maturity)
            return ErrorValue.Number;
        if (basis < 0 || basis > 4)
            return ErrorValue.Number;
        return CalculateDuration(settlement, maturity, coupon, yld, frequency, basis, false);
    }

    /// <summary>
    /// Same checks as Duration. The modified form divides the duration further by 1 + yld /
    /// frequency.
    /// </summary>
    internal static object ModifiedDuration(System.DateTime settlement, System.DateTime maturity, double coupon, double yld, int frequency, int basis)
    {
        if (frequency != 1 && frequency != 2 && frequency != 4)
            return ErrorValue.Number;
        if (coupon < 0d || yld < 0d)
            return ErrorValue.Number;
        if (settlement >= maturity)
            return ErrorValue.Number;
        if (basis < 0 || basis > 4)
            return ErrorValue.Number;
        return CalculateDuration(settlement, maturity, coupon, yld, frequency, basis, true);
    }

    /// <summary>
    /// Days from the coupon date on or before settlement up to settlement. Basis 0 uses US 30/360
    /// method 0, basis 4 European 30/360, and the other bases actual days.
    /// </summary>
    internal static object CouponDaysBeforeSettlement(System.DateTime settlement, System.DateTime maturity, int frequency, int basis)
    {
        if (frequency != 1 && frequency != 2 && frequency != 4)
            return ErrorValue.Number;
        if (settlement >= maturity)
            return ErrorValue.Number;
        if (basis < 0 || basis > 4)
            return ErrorValue.Number;

        double days = 0d;
        switch (basis)
        {
            case 0:
                days = Days360Us(FindPreviousCouponDate(settlement, maturity, frequency, basis), settlement, (byte)0);
                break;
            case 1:
            case 2:
            case 3:
                days = ActualDays(FindPreviousCouponDate(settlement, maturity, frequency, basis), settlement);
                break;
            case 4:
                days = Days360European(FindPreviousCouponDate(settlement, maturity, frequency, basis), settlement);
                break;
        }
        return days;
    }

    /// <summary>
    /// Length of the coupon period containing settlement. Bases 0, 2 and 4 use a fixed 360 /
    /// frequency, for example 90 when frequency is 4. Basis 3 uses 365 / frequency, and basis 1
    /// uses the actual days between the coupon dates around settlement.
    /// </summary>
    internal static object CouponDays(System.DateTime settlement, System.DateTime maturity, int frequency, int basis)
    {
        if (frequency != 1 && frequency != 2 && frequency != 4)
            return ErrorValue.Number;
        if (settlement >= maturity)
            return ErrorValue.Number;
        if (basis < 0 || basis > 4)
            return ErrorValue.Number;

        double days = 0d;
        switch (basis)
        {
            case 0:
            case 2:
            case 4:
                days = 360d / frequency;
                break;
            case 1:
                days = CouponPeriodDays(settlement, maturity, frequency);
                break;
            case 3:
                days = 365d / frequency;
                break;
        }
        return days;
    }

    /// <summary>
    /// Days from settlement to the next coupon date, counted under the basis.
    /// </summary>
    internal static object CouponDaysToNext(System.DateTime settlement, System.DateTime maturity, int frequency, int basis)
    {
        if (frequency != 1 && frequency != 2 && frequency != 4)
            return ErrorValue.Number;
        if (settlement >= maturity)
            return ErrorValue.Number;
        if (basis < 0 || basis > 4)
            return ErrorValue.Number;

        double days = 0d;
        switch (basis)
        {
            case 0:
                System.DateTime previous = FindPreviousCouponDate(settlement, maturity, frequency, basis);
                System.DateTime next = FindNextCouponDate(settlement, maturity, frequency, basis);
                // Basis 0 takes the period length with method 1 and subtracts the elapsed days
                // counted with method 0. For example previous 2024-01-31, next 2024-07-31 and
                // settlement 2024-03-15 give 180 - 45 = 135.
                double periodDays = Days360Us(previous, next, (byte)1);
                double elapsed = Days360Us(previous, settlement, (byte)0);
                days = periodDays - elapsed;
                break;
            case 1:
            case 2:
            case 3:
                days = ActualDays(settlement, FindNextCouponDate(settlement, maturity, frequency, basis));
                break;
            case 4:
                days = Days360European(settlement, FindNextCouponDate(settlement, maturity, frequency, basis));
                break;
        }
        return days;
    }

    /// <summary>
    /// Counts with method 1 and turns zero or negative counts into 0, so reversed ranges add
    /// nothing to the sums that use it.
    /// </summary>
    static double PositiveDayCount(System.DateTime start, System.DateTime end, int basis)
    {
        double days = DayCount(start, end, 1, basis);
        if (days > 0d)
            return days;
        return 0d;
    }

    /// <summary>
    /// Counts with US 30/360 method 1 and turns zero or negative counts into 0.
    /// </summary>
    static double PositiveDays360(System.DateTime start, System.DateTime end)
    {
        double days = Days360Us(start, end, (byte)1);
        if (days > 0d)
            return days;
        return 0d;
    }

    /// <summary>
    /// Basis 0 counts with US 30/360 method 1. Every other basis goes through DayCount, and both
    /// paths give 0 for reversed ranges.
    /// </summary>
    static double PeriodDays(System.DateTime start, System.DateTime end, int basis)
    {
        if (basis == 0)
            return PositiveDays360(start, end);
        return PositiveDayCount(start, end, basis);
    }

    /// <summary>
    /// Steps from end toward start by months and returns the number of steps minus one. It is
    /// called with start as the first coupon and end as settlement. For example settlement
    /// 2024-03-01, first coupon 2024-12-15 and 6 months step to 2024-09-01 and then 2025-03-01, so
    /// it returns 1.
    /// </summary>
    static double CountPeriods(System.DateTime start, System.DateTime end, int months, int basis, bool firstPeriod)
    {
        bool startIsMonthEnd = start.Day == DaysInMonth(start.Year, start.Month);
        bool endOfMonth;
        // The month-end flag follows the start, except for a start on day 29 or 30 outside
        // February that is not the last day of its month. In that case the flag follows whether
        // end is a month end.
        if (startIsMonthEnd || start.Month == 2 || start.Day <= 28 || start.Day >= DaysInMonth(start.Year, start.Month))
            endOfMonth = startIsMonthEnd;
        else
            endOfMonth = end.Day == DaysInMonth(end.Year, end.Month);

        // With forward steps, a start before end leaves nothing to count and gives 0.
        bool outOfRange = months <= 0 ? end < start : start < end;
        if (outOfRange)
            return 0d;

        double count = 0d;
        System.DateTime date = end;
        while (date < start)
        {
            // Each step builds on the previous result, so a day clamped in a short month carries
            // into later dates.
            date = AddMonths(date, months, basis, endOfMonth);
            count++;
        }
        return count - 1d;
    }

    internal static object OddFirstYield(System.DateTime settlement, System.DateTime maturity, System.DateTime issue, System.DateTime firstCoupon, double rate, double price, int redemption, int frequency, int basis)
    {
        // Delegates the search to spr4620, passing 0.05 to both the constructor and wsk. Any
        // ErrorValue from it is reported as NotAvailable.
        spr4620 solver = new spr4620(settlement, maturity, issue, firstCoupon, rate, redemption, frequency, basis, price, 0.05);
        object result = solver.wsk(0.05);
        if (result is ErrorValue)
            return ErrorValue.NotAvailable;
        return result;
    }

    /// <summary>
    /// Price per 100 face value of a bond with an odd first period. The dates must be ordered issue
    /// &lt; settlement &lt; first coupon &lt; maturity.
    /// </summary>
    internal static object OddFirstPrice(System.DateTime settlement, System.DateTime maturity, System.DateTime issue, System.DateTime firstCoupon, double rate, double yld, int redemption, int frequency, int basis)
    {
        if (frequency != 1 && frequency != 2 && frequency != 4)
            return ErrorValue.Number;
        if (rate < 0d || yld < 0d || redemption < 0)
            return ErrorValue.Number;
        if (maturity <= firstCoupon || firstCoupon <= settlement || settlement <= issue)
            return ErrorValue.Number;
        if (basis < 0 || basis > 4)
            return ErrorValue.Number;

        int monthsPerPeriod = 12 / frequency;
        int monthsBack = -monthsPerPeriod;
        // The inputs were validated above and settlement is before maturity, so both calls yield
        // doubles.
        double periodDays = (double)CouponDays(settlement, maturity, frequency, basis);
        double couponCount = (double)CouponCount(settlement, maturity, frequency, basis);
        double periodsPerYear = frequency;
        // Days in the odd first period. It is compared with a normal period to choose between the
        // short and long formulas.
        double firstPeriodDays = PositiveDayCount(issue, firstCoupon, basis);

        // Short first period. The first coupon is scaled by firstPeriodDays / periodDays, so 120
        // of 180 days pays two thirds of a regular coupon. All cash flows are discounted by the
        // fraction of a period to the first coupon, plus whole periods.
        if (firstPeriodDays < periodDays)
        {
            double toFirstCoupon = PositiveDayCount(settlement, firstCoupon, basis);
            double accruedDays = PositiveDayCount(issue, settlement, basis);
            double shortFactor = yld / periodsPerYear + 1d;
            double shortFraction = toFirstCoupon / periodDays;
            double shortRedemption = redemption / System.Math.Pow(shortFactor, couponCount - 1d + shortFraction);
            double shortFirstCoupon = 100d * rate / periodsPerYear * firstPeriodDays / periodDays / System.Math.Pow(shortFactor, shortFraction);
            double shortCoupons = 0d;
            // Coupons after the first are regular, which is why k starts at 2.
            for (int k = 2; k <= couponCount; k++)
                shortCoupons += 100d * rate / periodsPerYear / System.Math.Pow(shortFactor, k - 1 + shortFraction);
            // The interest accrued from issue to settlement is subtracted to give the price
            // without it.
            double shortAccrued = accruedDays / periodDays * (rate / periodsPerYear) * 100d;
            return shortRedemption + shortFirstCoupon + shortCoupons - shortAccrued;
        }

        // Long first period: count the normal periods between issue and the first coupon.
        double quasiCount = (double)CouponCount(issue, firstCoupon, frequency, basis);
        System.DateTime periodEnd = firstCoupon;
        double accrualFraction = 0d;
        double settledFraction = 0d;
        double remaining = quasiCount;
        // Walks back from the first coupon one normal period at a time. While more than one period
        // remains, a period accrues in full. At the last counted one only the days from issue
        // count. Each period also adds the part of it that lies between issue and settlement.
        while (remaining >= 1d)
        {
            System.DateTime periodStart = AddMonths(periodEnd, monthsBack, basis, false);
            // Only basis 1 measures each period by its actual days. Other bases use the normal
            // period length.
            double quasiLength = basis != 1 ? periodDays : PositiveDayCount(periodStart, periodEnd, basis);
            double accrualDays = remaining > 1d ? quasiLength : PositiveDayCount(issue, periodEnd, basis);
            // The settled part is where the period overlaps the span from issue to settlement. It
            // is 0 when they do not overlap.
            System.DateTime from = issue > periodStart ? issue : periodStart;
            System.DateTime to = settlement < periodEnd ? settlement : periodEnd;
            double settledDays = PositiveDayCount(from, to, basis);
            periodEnd = periodStart;
            accrualFraction += accrualDays / quasiLength;
            settledFraction += settledDays / quasiLength;
            remaining--;
        }

        double daysToCoupon;
        // Bases 2 and 3 count the actual days from settlement to the next coupon. Other bases take
        // the period length minus the days already elapsed. Both use the first coupon as the end
        // of the schedule.
        if (basis == 2 || basis == 3)
        {
            System.DateTime next = (System.DateTime)NextCouponDate(settlement, firstCoupon, frequency, basis);
            daysToCoupon = PositiveDayCount(settlement, next, basis);
        }
        else
        {
            System.DateTime previous = (System.DateTime)PreviousCouponDate(settlement, firstCoupon, frequency, basis);
            daysToCoupon = periodDays - DayCount(previous, settlement, 1, basis);
        }

        // Whole periods between settlement and the first coupon beyond the current one.
        double quasiPeriods = CountPeriods(firstCoupon, settlement, monthsPerPeriod, basis, true);
        double remainingCoupons = (double)CouponCount(firstCoupon, maturity, frequency, basis);
        double factor = yld / periodsPerYear + 1d;
        double fraction = daysToCoupon / periodDays;
        // Redemption is discounted over the fraction to the next date, the periods before the
        // first coupon, and the coupons after it.
        double redemptionValue = redemption / System.Math.Pow(factor, fraction + quasiPeriods + remainingCoupons);
        // The first coupon pays the accrued fraction of the long period instead of one regular
        // coupon.
        double firstCouponValue = 100d * rate / periodsPerYear * accrualFraction / System.Math.Pow(factor, quasiPeriods + fraction);
        double coupons = 0d;
        for (int k = 1; k <= remainingCoupons; k++)
            coupons += 100d * rate / periodsPerYear / System.Math.Pow(factor, k + quasiPeriods + fraction);
        // Accrued interest is the settled fraction of a regular coupon.
        double accruedInterest = 100d * rate / periodsPerYear * settledFraction;
        return redemptionValue + firstCouponValue + coupons - accruedInterest;
    }

    /// <summary>
    /// Price per 100 face value. Every coupon and the redemption are discounted at yld / frequency
    /// per period, shifted by the part of a period left to the next coupon, and the accrued coupon
    /// is then subtracted.
    /// </summary>
    internal static object BondPrice(System.DateTime settlement, System.DateTime maturity, double rate, double yld, int redemption, int frequency, int basis)
    {
        if (frequency != 1 && frequency != 2 && frequency != 4)
            return ErrorValue.Number;
        if (rate < 0d || yld < 0d || redemption <= 0)
            return ErrorValue.Number;
        if (settlement >= maturity)
            return ErrorValue.Number;
        if (basis < 0 || basis > 4)
            return ErrorValue.Number;

        double couponCount = (double)CouponCount(settlement, maturity, frequency, basis);
        System.DateTime previous = (System.DateTime)PreviousCouponDate(settlement, maturity, frequency, basis);
        // Days already accrued in the current period, used for both accrued interest and the days
        // to the next coupon.
        double accruedDays = DayCount(previous, settlement, 1, basis);
        double periodDays = (double)CouponDays(settlement, maturity, frequency, basis);
        double toNext = periodDays - accruedDays;
        double coupon = 100d * rate / frequency;
        double accrued = coupon * accruedDays / periodDays;

        // With one coupon left, discounting is simple interest. For example redemption 100, rate
        // 0.08, frequency 2, half a period to go, yld 0.1 and half a period accrued give 104 /
        // 1.025 - 2 = 99.46.
        if (couponCount == 1d)
            return (redemption + coupon) / (1d + toNext / periodDays * yld / frequency) - accrued;

        // The redemption is discounted one period less than the coupon count, plus the part of a
        // period to the next coupon.
        double redemptionValue = redemption / System.Math.Pow(1d + yld / frequency, couponCount - 1d + toNext / periodDays);
        double coupons = 0d;
        // The first coupon is discounted only by the fraction to the next coupon, so its exponent
        // starts at k - 1.
        for (int k = 1; k <= couponCount; k++)
            coupons += coupon / System.Math.Pow(1d + yld / frequency, k - 1 + toNext / periodDays);
        return redemptionValue + coupons - accrued;
    }

    /// <summary>
    /// Shared by the price and yield of a bond with an odd last period. It walks normal periods
    /// forward from the last interest date and adds up, as fractions of a normal period, the full
    /// coupon fraction, the part accrued before settlement, and the part from settlement to
    /// maturity. With price true, value is the yield. Otherwise value is the price and a yield is
    /// returned.
    /// </summary>
    static object OddLastValue(System.DateTime settlement, System.DateTime maturity, System.DateTime lastInterest, double rate, double value, int redemption, int frequency, int basis, bool price)
    {
        double periodsPerYear = frequency;
        int monthsPerPeriod = 12 / frequency;
        double quasiCount = (double)CouponCount(lastInterest, maturity, frequency, basis);
        System.DateTime periodStart = lastInterest;
        double fullFraction = 0d;
        double accruedFraction = 0d;
        double remainingFraction = 0d;
        for (double k = 1d; k <= quasiCount; k++)
        {
            // For example last interest 2024-01-15, maturity 2024-04-15, frequency 2 and basis 1
            // give one period ending 2024-07-15. Its normal length is 182 days, the odd period
            // runs 91 days, and the full fraction is 0.5.
            System.DateTime periodEnd = AddMonths(periodStart, monthsPerPeriod, basis, false);
            double normalDays = PeriodDays(periodStart, periodEnd, basis);
            // Only the last counted period is cut short at maturity.
            double periodLength = k < quasiCount ? normalDays : PeriodDays(periodStart, maturity, basis);
            double accruedDays;
            // The accrued days are the whole period when it ends before settlement, the days up to
            // settlement when settlement falls inside it, and 0 otherwise.
            if (periodEnd < settlement)
                accruedDays = periodLength;
            else if (periodStart < settlement)
                accruedDays = PositiveDayCount(periodStart, settlement, basis);
            else
                accruedDays = 0d;
            // The remaining days are where the period overlaps the span from settlement to
            // maturity.
            System.DateTime from = settlement > periodStart ? settlement : periodStart;
            System.DateTime to = maturity < periodEnd ? maturity : periodEnd;
            double remainingDays = PositiveDayCount(from, to, basis);
            periodStart = periodEnd;
            fullFraction += periodLength / normalDays;
            accruedFraction += accruedDays / normalDays;
            remainingFraction += remainingDays / normalDays;
        }

        double coupon = 100d * rate / periodsPerYear;
        // Everything paid at maturity: the coupon scaled by the full fraction plus redemption.
        // With the example fraction 0.5 and a coupon of 4, that is 102.
        double total = fullFraction * coupon + redemption;
        if (price)
        {
            // The price discounts by simple interest over the remaining fraction and then
            // subtracts the accrued coupon.
            double discount = remainingFraction * value / periodsPerYear + 1d;
            return total / discount - accruedFraction * coupon;
        }
        double paid = accruedFraction * coupon + value;
        // The yield is the gain over the amount paid (price plus accrued coupon), annualized by
        // frequency / remainingFraction.
        return (total - paid) / paid * (periodsPerYear / remainingFraction);
    }

    /// <summary>
    /// Requires lastInterest &lt; settlement &lt; maturity, then prices through OddLastValue.
    /// </summary>
    internal static object OddLastPrice(System.DateTime settlement, System.DateTime maturity, System.DateTime lastInterest, double rate, double yld, int redemption, int frequency, int basis)
    {
        if (frequency != 1 && frequency != 2 && frequency != 4)
            return ErrorValue.Number;
        if (rate < 0d || yld < 0d || redemption < 0)
            return ErrorValue.Number;
        if (maturity <= settlement || settlement <= lastInterest)
            return ErrorValue.Number;
        if (basis < 0 || basis > 4)
            return ErrorValue.Number;
        return OddLastValue(settlement, maturity, lastInterest, rate, yld, redemption, frequency, basis, true);
    }

    /// <summary>
    /// Same checks as OddLastPrice with the price in place of the yield, then solves through
    /// OddLastValue.
    /// </summary>
    internal static object OddLastYield(System.DateTime settlement, System.DateTime maturity, System.DateTime lastInterest, double rate, double price, int redemption, int frequency, int basis)
    {
        if (frequency != 1 && frequency != 2 && frequency != 4)
            return ErrorValue.Number;
        if (rate < 0d || price < 0d || redemption < 0)
            return ErrorValue.Number;
        if (maturity <= settlement || settlement <= lastInterest)
            return ErrorValue.Number;
        if (basis < 0 || basis > 4)
            return ErrorValue.Number;
        return OddLastValue(settlement, maturity, lastInterest, rate, price, redemption, frequency, basis, false);
    }

    /// <summary>
    /// For example redemption 100, discount 0.05, 90 days and basis 2 (360-day year) give 100 -
    /// 0.05 * 100 * 90 / 360 = 98.75.
    /// </summary>
    internal static object DiscountedSecurityPrice(System.DateTime settlement, System.DateTime maturity, double discount, double redemption, int basis)
    {
        if (discount <= 0d || redemption <= 0d)
            return ErrorValue.Number;
        if (basis < 0 || basis > 4)
            return ErrorValue.Number;
        if (settlement >= maturity)
            return ErrorValue.Number;

        double yearDays = DaysInYear(settlement, maturity, basis);
        double days = DayCount(settlement, maturity, 1, basis);
        return redemption - discount * redemption * days / yearDays;
    }

    /// <summary>
    /// Bond-equivalent yield of a bill. Settlement may be no more than one year before maturity.
    /// </summary>
    internal static object TreasuryBillEquivalentYield(System.DateTime settlement, System.DateTime maturity, double discount)
    {
        if (discount <= 0d)
            return ErrorValue.Number;
        if (settlement > maturity)
            return ErrorValue.Number;
        if (settlement.AddYears(1) < maturity)
            return ErrorValue.Number;

        double days = ActualDays(settlement, maturity);
        // Up to 182 days the formula is simple. For example discount 0.05 over 91 days gives 365 *
        // 0.05 / (360 - 4.55) = 0.05134.
        if (days <= 182d)
            return 365d * discount / (360d - discount * days);

        // Longer terms use the price per 1 of face value in the root formula below.
        double price = (100d - discount * 100d * days / 360d) / 100d;
        // A year of 366 days is used only when the term is exactly 366 days.
        double yearDays = days != 366d ? 365d : 366d;
        double term = System.Math.Pow(days / yearDays, 2d) - (2d * days / yearDays - 1d) * (1d - 1d / price);
        double root = System.Math.Sqrt(term);
        double denominator = 2d * days / yearDays - 1d;
        return 2d * (root - days / yearDays) / denominator;
    }

    /// <summary>
    /// Returns the price per 100 face value implied by the discount. For example 0.05 over 90 days
    /// gives 100 * (1 - 0.05 * 90 / 360) = 98.75.
    /// </summary>
    internal static object DiscountYield(System.DateTime settlement, System.DateTime maturity, double discount)
    {
        if (discount <= 0d)
            return ErrorValue.Number;
        if (settlement > maturity)
            return ErrorValue.Number;
        if (settlement.AddYears(1) < maturity)
            return ErrorValue.Number;

        double days = ActualDays(settlement, maturity);
        return 100d * (1d - discount * days / 360d);
    }

    /// <summary>
    /// For example price 98.75 over 90 days gives 1.25 / 98.75 * 360 / 90 = 0.0506.
    /// </summary>
    internal static object YieldFromPrice(System.DateTime settlement, System.DateTime maturity, double price)
    {
        if (price <= 0d)
            return ErrorValue.Number;
        if (settlement >= maturity)
            return ErrorValue.Number;
        if (settlement.AddYears(1) < maturity)
            return ErrorValue.Number;

        double days = ActualDays(settlement, maturity);
        return (100d - price) / price * 360d / days;
    }

    /// <summary>
    /// The gain over the investment is scaled to a year. For example 1000 returning 1014 over 180
    /// days under basis 2 gives 0.014 * 360 / 180 = 0.028.
    /// </summary>
    internal static object DiscountRateFromPrice(System.DateTime settlement, System.DateTime maturity, double investment, double redemption, int basis)
    {
        if (investment <= 0d || redemption <= 0d)
            return ErrorValue.Number;
        if (basis < 0 || basis > 4)
            return ErrorValue.Number;
        if (settlement >= maturity)
            return ErrorValue.Number;

        double yearDays = DaysInYear(settlement, maturity, basis);
        double days = DayCount(settlement, maturity, 1, basis);
        return (redemption - investment) / investment * yearDays / days;
    }

    /// <summary>
    /// Passes straight through to OddFirstYield with the same arguments.
    /// </summary>
    internal static object OddFirstPriceYield(System.DateTime settlement, System.DateTime maturity, System.DateTime issue, System.DateTime firstCoupon, double rate, double price, int redemption, int frequency, int basis)
    {
        return OddFirstYield(settlement, maturity, issue, firstCoupon, rate, price, redemption, frequency, basis);
    }

    /// <summary>
    /// Yield of a regular bond. With one coupon period left the yield is computed directly;
    /// otherwise it is searched for.
    /// </summary>
    internal static object BondYield(System.DateTime settlement, System.DateTime maturity, double rate, double price, double redemption, int frequency, int basis)
    {
        if (frequency != 1 && frequency != 2 && frequency != 4)
            return ErrorValue.Number;
        if (rate < 0d || price <= 0d || redemption <= 0d)
            return ErrorValue.Number;
        if (settlement >= maturity)
            return ErrorValue.Number;
        if (basis < 0 || basis > 4)
            return ErrorValue.Number;

        double couponCount = (double)CouponCount(settlement, maturity, frequency, basis);
        System.DateTime previous = (System.DateTime)PreviousCouponDate(settlement, maturity, frequency, basis);
        double accruedDays = DayCount(previous, settlement, 1, basis);
        double periodDays = (double)CouponDays(settlement, maturity, frequency, basis);
        // The days to the next coupon are used only by the single-period formula below.
        double toNext = periodDays - accruedDays;

        // In the single-period case the yield is the gain over price plus accrued interest,
        // annualized over the days left to the coupon.
        if (couponCount <= 1d)
        {
            double numerator = redemption / 100d + rate / frequency - (price / 100d + accruedDays / periodDays * rate / frequency);
            double denominator = price / 100d + accruedDays / periodDays * rate / frequency;
            return numerator / denominator * frequency * periodDays / toNext;
        }

        // Redemption is truncated to int for spr4709, and 0.05 is passed both to its constructor
        // and to apue. Any ErrorValue from it is reported as NotAvailable.
        spr4709 solver = new spr4709(settlement, maturity, rate, (int)redemption, frequency, basis, price, 0.05);
        object result = solver.apue(0.05);
        if (result is ErrorValue)
            return ErrorValue.NotAvailable;
        return result;
    }

    /// <summary>
    /// Macaulay duration in years, per 100 face value, with coupon as an annual rate. Each cash
    /// flow's present value is weighted by its time in periods, and the weighted mean is divided by
    /// frequency.
    /// </summary>
    static double CalculateDuration(System.DateTime settlement, System.DateTime maturity, double coupon, double yld, int frequency, int basis, bool modified)
    {
        double daysBefore = (double)CouponDaysBeforeSettlement(settlement, maturity, frequency, basis);
        double periodDays = (double)CouponDays(settlement, maturity, frequency, basis);
        double couponCount = (double)CouponCount(settlement, maturity, frequency, basis);
        double remainingDays = periodDays - daysBefore;
        double fraction = remainingDays / periodDays;
        // Time of the final cash flow in periods. For example a fraction of 0.5 with 3 coupons
        // puts the coupons at 0.5, 1.5 and 2.5, and the redemption at 2.5.
        double lastTime = fraction + couponCount - 1d;
        double factor = yld / frequency + 1d;
        double discount = System.Math.Pow(factor, lastTime);
        double weightedRedemption = lastTime * 100d / discount;
        double redemptionValue = 100d / discount;
        double weightedCoupons = 0d;
        double coupons = 0d;
        for (int k = 1; k <= couponCount; k++)
        {
            double time = k - 1 + fraction;
            double present = System.Math.Pow(factor, time);
            double value = 100d * coupon / frequency / present;
            weightedCoupons += value * time;
            coupons += value;
        }

        double weighted = weightedRedemption + weightedCoupons;
        double total = redemptionValue + coupons;
        // The modified form divides once more by 1 + yld / frequency.
        if (modified)
            return weighted / total / frequency / factor;
        return weighted / total / frequency;
    }

    /// <summary>
    /// Validates, then returns the boxed coupon date on or before settlement.
    /// </summary>
    internal static object PreviousCouponDate(System.DateTime settlement, System.DateTime maturity, int frequency, int basis)
    {
        if (frequency != 1 && frequency != 2 && frequency != 4)
            return ErrorValue.Number;
        if (settlement >= maturity)
            return ErrorValue.Number;
        if (basis < 0 || basis > 4)
            return ErrorValue.Number;
        return FindPreviousCouponDate(settlement, maturity, frequency, basis);
    }

    /// <summary>
    /// Validates, then returns the boxed first coupon date after settlement.
    /// </summary>
    internal static object NextCouponDate(System.DateTime settlement, System.DateTime maturity, int frequency, int basis)
    {
        if (frequency != 1 && frequency != 2 && frequency != 4)
            return ErrorValue.Number;
        if (settlement >= maturity)
            return ErrorValue.Number;
        if (basis < 0 || basis > 4)
            return ErrorValue.Number;
        return FindNextCouponDate(settlement, maturity, frequency, basis);
    }

    /// <summary>
    /// Coupons from the previous coupon date to maturity, counted by months. For example previous
    /// 2023-12-15, maturity 2025-06-15 and frequency 2 give 18 * 2 / 12 = 3.
    /// </summary>
    internal static object CouponCount(System.DateTime settlement, System.DateTime maturity, int frequency, int basis)
    {
        if (frequency != 1 && frequency != 2 && frequency != 4)
            return ErrorValue.Number;
        if (settlement >= maturity)
            return ErrorValue.Number;
        if (basis < 0 || basis > 4)
            return ErrorValue.Number;

        System.DateTime previous = FindPreviousCouponDate(settlement, maturity, frequency, basis);
        double months = (maturity.Year - previous.Year) * 12 + (maturity.Month - previous.Month);
        return months * frequency / 12d;
    }

    /// <summary>
    /// Price per 100 of a security that pays all interest at maturity. The face value plus interest
    /// from issue to maturity is discounted by simple interest from settlement, and the interest
    /// accrued from issue to settlement is subtracted.
    /// </summary>
    internal static object PriceAtMaturity(System.DateTime settlement, System.DateTime maturity, System.DateTime issue, double rate, double yld, int basis)
    {
        if (rate < 0d || yld < 0d)
            return ErrorValue.Number;
        if (settlement >= maturity)
            return ErrorValue.Number;
        if (basis < 0 || basis > 4)
            return ErrorValue.Number;

        // The year length is taken over the span from issue to settlement, not from settlement to
        // maturity.
        double yearDays = DaysInYear(issue, settlement, basis);
        double issueToMaturity = DayCount(issue, maturity, 1, basis);
        double issueToSettlement = DayCount(issue, settlement, 1, basis);
        double settlementToMaturity = issueToMaturity - issueToSettlement;
        double numerator = 100d + issueToMaturity / yearDays * rate * 100d;
        double denominator = 1d + settlementToMaturity / yearDays * yld;
        double accrued = issueToSettlement / yearDays * rate * 100d;
        return numerator / denominator - accrued;
    }

    /// <summary>
    /// Inverse of PriceAtMaturity. The gain per unit paid (price plus accrued interest) is
    /// annualized over the days from settlement to maturity.
    /// </summary>
    internal static object YieldAtMaturity(System.DateTime settlement, System.DateTime maturity, System.DateTime issue, double rate, double price, int basis)
    {
        if (rate < 0d || price <= 0d)
            return ErrorValue.Number;
        if (settlement >= maturity)
            return ErrorValue.Number;
        if (basis < 0 || basis > 4)
            return ErrorValue.Number;

        double yearDays = DaysInYear(issue, settlement, basis);
        double issueToMaturity = DayCount(issue, maturity, 1, basis);
        double issueToSettlement = DayCount(issue, settlement, 1, basis);
        double settlementToMaturity = issueToMaturity - issueToSettlement;
        double numerator = issueToMaturity / yearDays * rate + 1d - price / 100d - issueToSettlement / yearDays * rate;
        double denominator = price / 100d + issueToSettlement / yearDays * rate;
        double annualize = yearDays / settlementToMaturity;
        return numerator / denominator * annualize;
    }

    /// <summary>
    /// Future value of a present value and level payments. With a rate of 0 it is just -pv - pmt *
    /// nper. For example pv 100, pmt 10 and nper 5 give -150.
    /// </summary>
    internal static double FutureValue(double rate, double nper, double pmt, double pv, double type)
    {
        double result = 0d;
        if (rate != 0d)
        {
            // growth is what SpecialMath.tgd returns for 1 + rate and nper. Payments are scaled by
            // 1 + rate when type is 1.
            double growth = SpecialMath.tgd(1d + rate, nper);
            result = -pv * growth;
            result -= pmt * (1d + type * rate) * (growth - 1d) / rate;
        }
        else
        {
            result = -pv - pmt * nper;
        }
        return result;
    }

    /// <summary>
    /// Present value of level payments and a future value, each discounted over nper periods. For
    /// example rate 0.1, nper 2, pmt -100, fv 0 and type 0 give 100 * 2.1 / 1.21 = 173.55.
    /// </summary>
    internal static double LoanPayment(double rate, double nper, double pmt, double fv, double type)
    {
        double result = 0d;
        if (rate == 0d)
            return -fv - pmt * nper;

        result = -fv;
        double growth = System.Math.Pow(1d + rate, nper);
        // When the growth factor overflows, the result falls back to its limit, -pmt * (1 + rate *
        // type) / rate.
        if (double.IsInfinity(growth))
            return -pmt * (1d + rate * type) / rate;

        result -= pmt * (1d + type * rate) * ((growth - 1d) / rate);
        result /= growth;
        return result;
    }

    /// <summary>
    /// Principal part of the payment in period per, negative when pv is positive. For example pv
    /// 1000, rate 0.1, nper 2 and type 0 give a payment of -576.19. Period 1 then gives -576.19 +
    /// 100 = -476.19, and period 2 gives -523.81. Per 0 returns the payment itself.
    /// </summary>
    internal static double PeriodicPayment(double rate, double per, double nper, double pv, double fv, double type)
    {
        double payment = PresentValueFactor(rate, nper, pv, fv, type);
        double result = payment;
        double interest = 0d;
        // With payments at the start of each period, the first payment cuts the balance before any
        // interest, so one fewer step runs.
        if (type == 1d)
        {
            per--;
            pv += payment;
        }
        for (int i = 0; i < per; i++)
        {
            interest = pv * rate;
            result = payment + interest;
            pv += result;
        }
        return result;
    }

    /// <summary>
    /// Interest part of the payment in period per, negated. The balance walk is the same as in
    /// PeriodicPayment. With the same example, period 1 gives -100 and period 2 gives -52.38. When
    /// no step runs, the result is 0.
    /// </summary>
    internal static double AdjustedBondYield(double rate, double per, double nper, double pv, double fv, double type)
    {
        double payment = PresentValueFactor(rate, nper, pv, fv, type);
        double principal = 0d;
        double interest = 0d;
        if (type == 1d)
        {
            per--;
            pv += payment;
        }
        for (int i = 0; i < per; i++)
        {
            interest = pv * rate;
            principal = payment + interest;
            pv += principal;
        }
        return -interest;
    }

    /// <summary>
    /// Level payment per period that pays off pv and reaches fv. For example rate 0.1, nper 2, pv
    /// 1000 and fv 0 give -1210 / 2.1 = -576.19. With a rate of 0 the total is spread evenly over
    /// nper periods.
    /// </summary>
    internal static double PresentValueFactor(double rate, double nper, double pv, double fv, double type)
    {
        double result = 0d;
        if (rate == 0d)
            return -(fv + pv) / nper;

        double growth = System.Math.Pow(1d + rate, nper);
        // If the growth factor overflows, only the interest on pv is left in the payment.
        if (double.IsInfinity(growth))
            return -pv * rate / (1d + rate * type);

        result = -fv;
        result = (result - pv * growth) / ((1d + type * rate) * ((growth - 1d) / rate));
        return result;
    }

    /// <summary>
    /// When payments exactly make up the gap between pv and fv with no interest, the rate is 0 and
    /// is returned directly. Otherwise AnnuityYieldSolver searches from guess.
    /// </summary>
    internal static object SolveRateOfReturn(double nper, double pmt, double pv, double fv, double type, double guess)
    {
        if (pv + fv + pmt * nper == 0d)
            return 0d;

        AnnuityYieldSolver solver = new AnnuityYieldSolver();
        object result = solver.__n5feceb66ffc86f38d952786c(nper, pmt, pv, fv, type, guess);
        return result;
    }

    /// <summary>
    /// Number of periods, taken as the logarithm to base 1 + rate of the ratio between the final
    /// and the initial balances. For example rate 0.1, pmt -100, pv 500 and fv 0 give a ratio of 2
    /// and about 7.27 periods. At rate 0 it is -(500 + 0) / -100 = 5.
    /// </summary>
    internal static double ImpliedRate(double rate, double pmt, double pv, double fv, double type)
    {
        if (rate == 0d)
        {
            return -(pv + fv) / pmt;
        }
        double ratio = 0d;
        ratio = (pmt * (1d + rate * type) / rate - fv) / (pv + pmt * (1d + rate * type) / rate);
        return System.Math.Log(ratio, 1d + rate);
    }

    internal static object DiscountedValue(double cost, double salvage, double life, double period, double month)
    {
        // Period may go past life only into one extra year, and only when the first year has fewer
        // than 12 months.
        if (period > life + 1d)
            return ErrorValue.Number;
        if (period > life && month == 12d)
            return ErrorValue.Number;
        if (cost == 0d)
            return 0d;

        // Fixed declining rate from salvage / cost over life, rounded to three decimals. For
        // example cost 1000000, salvage 100000 and life 6 give 0.319.
        double rate = 1d - System.Math.Pow(salvage / cost, 1d / life);
        rate = System.Math.Floor(rate * 1000d + 0.5) / 1000d;
        // The first year is prorated by month. With 7 months that is 1000000 * 0.319 * 7 / 12 =
        // 186083.33.
        double total = cost * rate * month / 12d;
        if (period <= 1d)
            return total * period;

        // Accumulates the depreciation of years 2 through period - 1, so each later year applies
        // the rate to what is left. Year 2 in the example gives 813916.67 * 0.319 = 259639.42.
        for (int i = 2; i < period; i++)
            total += (cost - total) * rate;

        // The extra year after life takes only the 12 - month months the first year left out.
        if (period > life)
            return (cost - total) * rate * (12d - month) / 12d;
        return (cost - total) * rate;
    }

    internal static object AccruedValue(double cost, double salvage, double life, double period, double factor)
    {
        // Declining balance at factor / life. Each period takes the smaller of the rate times the
        // book value and what is left above salvage. For example cost 2400, salvage 300, life 10
        // and factor 2 give 480 in period 1 and 384 in period 2.
        if (period >= life + 1d)
            return ErrorValue.Number;

        double rate = factor / life;
        double total = 0d;
        double depreciation = 0d;
        // The period is rounded half up to a whole count, so 2.5 runs 3 periods.
        int lastPeriod = (int)(period + 0.5);
        for (int i = 1; i <= lastPeriod; i++)
        {
            depreciation = System.Math.Min((cost - total) * rate, cost - total - salvage);
            total += depreciation;
        }
        // A fractional period scales the last depreciation: period 2.5 with lastPeriod 3 gives half
        // the third period's amount.
        return depreciation - depreciation * Math.Abs(period - lastPeriod);
    }

    /// <summary>
    /// Sums declining-balance depreciation for the periods after startPeriod up to endPeriod. With
    /// reserved false, each period takes at least the straight-line share of what is left over the
    /// remaining life. For example cost 2400, salvage 300, life 10, factor 2, start 0 and end 1.5
    /// give 480 + 384 - 384 * 0.5 = 672.
    /// </summary>
    internal static double SolvePeriodYield(double cost, double salvage, double life, double startPeriod, double endPeriod, double factor, bool reserved)
    {
        if (endPeriod > life + 1d)
            return 0d;

        double rate = factor / life;
        double total = 0d;
        double sum = 0d;
        double depreciation = 0d;
        int lastPeriod = (int)(endPeriod + 0.5);
        for (int i = 1; i <= lastPeriod; i++)
        {
            depreciation = System.Math.Min((cost - total) * rate, cost - total - salvage);
            if (!reserved)
                depreciation = System.Math.Max(depreciation, (cost - total - salvage) / System.Math.Max(life - i + 1d, 1d));
            // Only periods strictly after startPeriod are added, so a start of 0 includes period
            // 1.
            if (startPeriod < i)
                sum += depreciation;
            total += depreciation;
        }
        // A fractional end takes back the unused part of the last period.
        return sum - depreciation * (lastPeriod - endPeriod);
    }

    /// <summary>
    /// For example price 97.5 and redemption 100 over 180 days under basis 2 give (1 - 0.975) * 360
    /// / 180 = 0.05.
    /// </summary>
    internal static object DiscountRate(System.DateTime settlement, System.DateTime maturity, double price, double redemption, int basis)
    {
        if (price <= 0d || redemption <= 0d)
            return ErrorValue.Number;
        if (basis < 0 || basis > 4)
            return ErrorValue.Number;
        if (settlement >= maturity)
            return ErrorValue.Number;

        double yearDays = DaysInYear(settlement, maturity, basis);
        double days = DayCount(settlement, maturity, 1, basis);
        double discount = 1d - price / redemption;
        return discount * yearDays / days;
    }

    /// <summary>
    /// Converts a price written with a fractional part in units of fraction into a decimal. The
    /// remainder is divided by fraction and scaled by the power of ten at or above fraction. For
    /// example 1.02 with fraction 16 gives 1 + 0.02 / 16 * 100 = 1.125.
    /// </summary>
    internal static object PercentOfValue(double fractionalDollar, double fraction)
    {
        if (fraction < 0d)
            return ErrorValue.Number;
        if (fraction == 0d)
            return ErrorValue.DivisionByZero;

        // The cast truncates toward zero and % keeps the sign, so -1.02 splits into -1 and -0.02.
        double integer = (int)fractionalDollar;
        double remainder = fractionalDollar % 1d;
        return integer + remainder / fraction * System.Math.Pow(10d, System.Math.Ceiling(System.Math.Log10(fraction)));
    }

    /// <summary>
    /// Reverse of PercentOfValue. For example 1.125 with fraction 16 gives 1 + 0.125 * 16 / 100 =
    /// 1.02.
    /// </summary>
    internal static object PercentToDecimal(double decimalDollar, double fraction)
    {
        if (fraction < 0d)
            return ErrorValue.Number;
        if (fraction == 0d)
            return ErrorValue.DivisionByZero;

        double integer = (int)decimalDollar;
        double remainder = decimalDollar % 1d;
        return integer + remainder * fraction / System.Math.Pow(10d, System.Math.Ceiling(System.Math.Log10(fraction)));
    }

    /// <summary>
    /// Effective annual rate from a nominal rate compounded periods times. For example 0.0525 over
    /// 4 periods gives (1.013125)^4 - 1 = 0.05354.
    /// </summary>
    internal static object CompoundedGrowth(double nominalRate, int periods)
    {
        if (nominalRate <= 0d || periods < 1)
            return ErrorValue.Number;
        return System.Math.Pow(1d + nominalRate / periods, (double)periods) - 1d;
    }

    /// <summary>
    /// Nominal rate from an effective rate. For example 0.05354 over 4 periods gives back about
    /// 0.0525.
    /// </summary>
    internal static object CompoundedRate(double effectRate, int periods)
    {
        if (effectRate <= 0d || periods < 1)
            return ErrorValue.Number;
        double root = System.Math.Pow(effectRate + 1d, 1d / periods);
        return (root - 1d) * periods;
    }

    /// <summary>
    /// Computes the same annualized gain ratio as DiscountRateFromPrice.
    /// </summary>
    internal static object FutureValueInterest(System.DateTime settlement, System.DateTime maturity, double investment, double redemption, int basis)
    {
        if (investment <= 0d || redemption <= 0d)
            return ErrorValue.Number;
        if (basis < 0 || basis > 4)
            return ErrorValue.Number;
        if (settlement >= maturity)
            return ErrorValue.Number;

        double yearDays = DaysInYear(settlement, maturity, basis);
        double days = DayCount(settlement, maturity, 1, basis);
        return (redemption - investment) / investment * yearDays / days;
    }

    /// <summary>
    /// Amount received at maturity for an investment at a discount rate. For example 1000 at 0.05
    /// over 180 of 360 days gives 1000 / 0.975 = 1025.64.
    /// </summary>
    internal static object PresentValueInterest(System.DateTime settlement, System.DateTime maturity, double investment, double discount, int basis)
    {
        if (investment <= 0d || discount <= 0d)
            return ErrorValue.Number;
        if (basis < 0 || basis > 4)
            return ErrorValue.Number;
        if (settlement >= maturity)
            return ErrorValue.Number;

        double yearDays = DaysInYear(settlement, maturity, basis);
        double days = DayCount(settlement, maturity, 1, basis);
        double discounted = discount * days / yearDays;
        return investment / (1d - discounted);
    }

    /// <summary>
    /// Compounds the principal by each rate in array order. An empty array returns the principal
    /// unchanged. For example 1 with 0.09, 0.11 and 0.1 gives 1.33089.
    /// </summary>
    internal static double FutureValueSchedule(double principal, double[] rates)
    {
        for (int i = 0; i < rates.Length; i++)
        {
            double rate = rates[i];
            principal *= 1d + rate;
        }
        return principal;
    }

    /// <summary>
    /// Walks the loan balance period by period and adds up the interest of the periods from
    /// startPeriod to endPeriod. The total is returned negated. For example pv 1000, rate 0.1, nper
    /// 2 and type 0 over periods 1 to 2 give -(100 + 52.38) = -152.38.
    /// </summary>
    internal static double CumulativeInterest(double rate, double nper, double pv, double startPeriod, double endPeriod, double type)
    {
        double total = 0d;
        double interest = 0d;
        double payment = PresentValueFactor(rate, nper, pv, 0d, type);
        int period = 1;
        // Payments at period start make the first payment before any interest, so the walk begins
        // at period 2.
        if (type == 1d)
        {
            pv += payment;
            period++;
        }
        // endPeriod is truncated to a whole period for the loop bound.
        while (period <= (int)endPeriod)
        {
            interest = pv * rate;
            double principal = payment + interest;
            pv += principal;
            if (startPeriod <= period)
                total += interest;
            period++;
        }
        return -total;
    }

    /// <summary>
    /// Interest for period per when principal is repaid in equal parts, negated. For example pv
    /// 1200, nper 12, rate 0.01 and per 1 leave 1100 owed and give -11.
    /// </summary>
    internal static double StraightLineInterest(double rate, double per, double nper, double pv)
    {
        double repayment = pv / nper;
        return -(pv - repayment * per) * rate;
    }

    internal static double CumulativePrincipal(double rate, double nper, double pv, double startPeriod, double endPeriod, double type)
    {
        double interest = 0d;
        interest = CumulativeInterest(rate, nper, pv, startPeriod, endPeriod, type);
        // Payments over the range minus the cumulative interest, which is negative, leave the
        // principal repaid. The example over periods 1 to 2 gives 2 * -576.19 + 152.38 = -1000.
        return (endPeriod - startPeriod + 1d) * PresentValueFactor(rate, nper, pv, 0d, type) - interest;
    }

    internal static double NetPresentValue(double rate, double[] values)
    {
        // The first value is discounted one full period, and each later value one period more. For
        // example rate 0.1 with values 110 and 121 gives 100 + 100 = 200.
        double discount = rate + 1d;
        double result = 0d;
        for (int i = 0; i < values.Length; i++)
        {
            result += values[i] / discount;
            discount *= rate + 1d;
        }
        return result;
    }

    internal static object ModifiedInternalRate(double[] values, double financeRate, double reinvestRate)
    {
        int negativeCount = 0;
        for (int i = 0; i < values.Length; i++)
        {
            if (values[i] < 0d)
                negativeCount++;
        }
        // Without at least one negative and one non-negative flow the ratio below has no meaning,
        // so the call returns ErrorValue.DivisionByZero.
        if (negativeCount == 0 || negativeCount == values.Length)
            return ErrorValue.DivisionByZero;

        // Flows are split by sign at their own periods, and zero counts as positive. Example:
        // {-100, 0, 50} gives negatives {-100, 0, 0} and positives {0, 0, 50}.
        double[] positives = new double[values.Length];
        double[] negatives = new double[values.Length];
        int positiveIndex = 0;
        int negativeIndex = 0;
        for (int i = 0; i < values.Length; i++)
        {
            if (values[i] < 0d)
                negatives[i] = values[i];
            else
                positives[i] = values[i];
        }

        // Positive flows are compounded to the final period: NetPresentValue discounts from period
        // 1, so multiplying by (1+r)^n leaves each flow grown to the end. The positives keep the
        // positions of their original periods.
        double futureValue = -NetPresentValue(reinvestRate, positives) * System.Math.Pow(1d + reinvestRate, (double)positives.Length);
        // Multiplying by 1 + rate undoes the one-period discount, so the first negative flow
        // counts at face value.
        double presentValue = NetPresentValue(financeRate, negatives) * (1d + financeRate);
        // Takes the root over values.Length - 1 periods. For example flows -100, 0 and 121 at
        // rates 0.1 give 121 / 100 = 1.21, whose square root minus 1 is 0.1.
        return System.Math.Pow(futureValue / presentValue, 1d / (values.Length - 1)) - 1d;
    }
}

internal partial class BondCalculator
{
	/// <summary>
	/// Rounds halves away from zero, unlike Math.Round's default rounding to even. 2.5 gives
	/// Floor(3.0) = 3 and -2.5 gives Ceiling(-3.0) = -3. Zero takes the second branch and gives
	/// Ceiling(-0.5), which is zero.
	/// </summary>
	private static double RoundAwayFromZero(double value)
	{
		if (value > 0.0)
		{
			return System.Math.Floor(value + 0.5);
		}
		return System.Math.Ceiling(value - 0.5);
	}

	/// <summary>
	/// Counts actual calendar days from start to end, negative when end is earlier. TimeSpan.Days
	/// keeps only whole days, so any time-of-day part is dropped.
	/// </summary>
	private static double DaysBetween(System.DateTime start, System.DateTime end)
	{
		return (end - start).Days;
	}

	/// <summary>
	/// Plain 30/360 count with no day-of-month adjustment, so any 31st must be moved to the 30th
	/// before the call. Example: 31 Jan to 1 Mar of one year gives 0 * 360 + 2 * 30 + (1 - 31) =
	/// 30.
	/// </summary>
	private static double Days360Raw(System.DateTime start, System.DateTime end)
	{
		double num = end.Year - start.Year;
		double num2 = end.Month - start.Month;
		double num3 = end.Day - start.Day;
		return num * 360.0 + num2 * 30.0 + num3;
	}

	/// <summary>
	/// Counts 365 days per whole year plus the actual days left over, so a leap day inside a whole
	/// year is not counted. A 29 February at either end is first moved to the 28th, so the shifted
	/// date below can be built in any year. Example: 15 Mar 2019 to 10 Jan 2021 shifts the start to
	/// 15 Mar 2021, giving 2 * 365 + (-64) = 666.
	/// </summary>
	private static double DaysActual365(System.DateTime start, System.DateTime end)
	{
		System.DateTime from = start;
		System.DateTime to = end;
		if (start.Day > 28 && start.Month == 2)
		{
			from = new System.DateTime(from.Year, from.Month, 28);
		}
		if (end.Day > 28 && end.Month == 2)
		{
			to = new System.DateTime(to.Year, to.Month, 28);
		}
		// Moves the start's day and month into the end's year. This date is always valid, because
		// only February changes length between years and any February day above 28 was clamped
		// above.
		System.DateTime shifted = new System.DateTime(to.Year, from.Month, from.Day);
		return (to.Year - from.Year) * 365 + DaysBetween(shifted, to);
	}

	/// <summary>
	/// US 30/360 count. With method 0 the end day becomes 30 only if it is the last day of February
	/// and the start is too, or if it is the 31st and the start day is 30 or 31. Method 1 applies
	/// both end rules whatever the start. A start on the 31st or on the last day of February always
	/// counts as the 30th. Example, method 0: 28 Feb 2023 to 31 Mar 2023 keeps end day 31 and makes
	/// the start day 30, giving 30 + 1 = 31.
	/// </summary>
	private static double Days360Us(System.DateTime start, System.DateTime end, byte method)
	{
		int endDay = end.Day;
		int startDay = start.Day;
		if (IsLastDayOfFebruary(end) && (IsLastDayOfFebruary(start) || method == 1))
		{
			endDay = 30;
		}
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
	/// European 30/360 count: a 31st at either end counts as the 30th, and February is never
	/// adjusted. So 31 Jan to 31 Mar gives 2 * 30 + (30 - 30) = 60.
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
		// Building real dates from the adjusted days always works, because every month that has a
		// 31st also has a 30th.
		return Days360Raw(new System.DateTime(start.Year, start.Month, startDay), new System.DateTime(end.Year, end.Month, endDay));
	}

	private static bool IsLastDayOfFebruary(System.DateTime date)
	{
		return date.Month == 2 && IsLastDayOfMonth(date);
	}

	/// <summary>
	/// Compares the day with DaysInMonth, so 30 April is a month end and 30 May is not.
	/// </summary>
	private static bool IsLastDayOfMonth(System.DateTime date)
	{
		return DaysInMonth(date.Year, date.Month) == date.Day;
	}

	/// <summary>
	/// Length of the year that holds date. Basis 1 gives 365 or 366 by the calendar. Other bases
	/// take the fixed divisor from YearBasis: 365 for basis 3 and 360 otherwise.
	/// </summary>
	private static double DaysInYear(System.DateTime date, int basis)
	{
		if (basis == 1)
		{
			return IsLeapYear(date.Year) ? 366.0 : 365.0;
		}
		return YearBasis(date, date, basis);
	}

	private static bool IsLeapYear(double year)
	{
		// Gregorian rule: 2024 and 2000 are leap years, 1900 is not.
		return (year % 4.0 == 0.0 && year % 100.0 != 0.0) || year % 400.0 == 0.0;
	}

	/// <summary>
	/// Days-per-year divisor. Basis 3 uses 365, and bases 0, 2 and 4 use 360. Basis 1 uses 366 or
	/// 365 when the span is at most one year. A longer span uses the average year length over every
	/// calendar year it touches.
	/// </summary>
	private static double YearBasis(System.DateTime start, System.DateTime end, int basis)
	{
		switch (basis)
		{
		case 1:
			if (IsWithinOneYear(start, end))
			{
				return IncludesLeapYear(start, end) ? 366.0 : 365.0;
			}
			// Example: 1 Jun 2019 to 1 Mar 2021 touches three calendar years. 1 Jan 2019 to 1 Jan
			// 2022 is 365 + 366 + 365 = 1096 days, so the divisor is 1096 / 3 = 365.33.
			double years = end.Year - start.Year + 1;
			double days = DaysBetween(new System.DateTime(start.Year, 1, 1), new System.DateTime(end.Year + 1, 1, 1));
			return days / years;
		case 3:
			return 365.0;
		default:
			return 360.0;
		}
	}

	/// <summary>
	/// Day count between two dates for a basis. Basis 1 always counts actual days. Bases 2 and 3
	/// count actual days only when useActualDays is 1; otherwise they fall back to US 30/360 or the
	/// 365-per-year count. Bases 0 and 4 use US and European 30/360, and any other basis returns 0.
	/// </summary>
	private static double DayCount(System.DateTime start, System.DateTime end, byte useActualDays, int basis)
	{
		switch (basis)
		{
		case 0:
			return Days360Us(start, end, 0);
		case 1:
			return DaysBetween(start, end);
		case 2:
			if (useActualDays != 1)
			{
				return Days360Us(start, end, 0);
			}
			return DaysBetween(start, end);
		case 3:
			if (useActualDays != 1)
			{
				return DaysActual365(start, end);
			}
			return DaysBetween(start, end);
		case 4:
			return Days360European(start, end);
		default:
			return 0.0;
		}
	}

	/// <summary>
	/// True when end is no more than one year after start. That means the same calendar year, or
	/// the next year with an earlier month, or the same month with an equal or earlier day. 10 Mar
	/// 2023 to 10 Mar 2024 passes; 10 Mar 2023 to 11 Mar 2024 does not.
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
	/// Decides whether a span of at most one year counts as 366 days. It does when both ends fall
	/// in one leap year, when the end is on 29 February, or when the span crosses a 29 February.
	/// </summary>
	private static bool IncludesLeapYear(System.DateTime start, System.DateTime end)
	{
		if (start.Year == end.Year && IsLeapYear(start.Year))
		{
			return true;
		}
		if (end.Month == 2 && end.Day == 29)
		{
			return true;
		}
		return ContainsLeapDay(start, end);
	}

	/// <summary>
	/// For a same-year span, 29 February is crossed when the year is leap, the start is in January
	/// or February and the end is after February. For adjacent years, the leap day is in the start
	/// year when the start is in January or February. Otherwise it is in the end year when the end
	/// is past February. In YearBasis, spans further apart never reach here, because
	/// IsWithinOneYear is false for them.
	/// </summary>
	private static bool ContainsLeapDay(System.DateTime start, System.DateTime end)
	{
		if (start.Year == end.Year)
		{
			return IsLeapYear(start.Year) && start.Month <= 2 && end.Month > 2;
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
	/// Steps back from maturity by whole multiples of months, which is negative here. It returns
	/// the first date on or before settlement, the coupon date that opens settlement's period. Each
	/// step is counted from maturity, not from the previous step, so month-end clamping does not
	/// pile up across steps.
	/// </summary>
	private static System.DateTime FindPreviousCouponDate(System.DateTime settlement, System.DateTime maturity, int months, int basis, double offset, bool endOfMonth)
	{
		// A backward step needs maturity on or after settlement, and a forward step needs maturity
		// on or before it. Any other pairing returns settlement unchanged.
		bool invalid = months <= 0 ? maturity < settlement : settlement < maturity;
		if (invalid)
		{
			return settlement;
		}
		System.DateTime date = maturity;
		int count = 1;
		while (date > settlement)
		{
			date = AddMonths(maturity, months * count++, basis, endOfMonth);
			// A date that does not move before maturity means months is zero. Returning settlement
			// here keeps the loop from running forever.
			if (date >= maturity)
			{
				return settlement;
			}
		}
		return date;
	}

	/// <summary>
	/// Same backward walk as FindPreviousCouponDate, but it returns the last date still after
	/// settlement: the coupon date that closes settlement's period. If settlement equals maturity,
	/// the loop does not run and maturity is returned. Example, semiannual with maturity 15 Jan
	/// 2026 and settlement 10 Mar 2024: the walk visits 15 Jul 2025, 15 Jan 2025 and 15 Jul 2024.
	/// It stops at 15 Jan 2024, so the result is 15 Jul 2024.
	/// </summary>
	private static System.DateTime FindNextCouponDate(System.DateTime settlement, System.DateTime maturity, int months, int basis, double offset, bool endOfMonth)
	{
		bool invalid = months <= 0 ? maturity < settlement : settlement < maturity;
		if (invalid)
		{
			return settlement;
		}
		System.DateTime date = maturity;
		System.DateTime next = maturity;
		int count = 1;
		while (date > settlement)
		{
			// next keeps the last date that was still after settlement, before the step below may
			// pass it.
			next = date;
			date = AddMonths(maturity, months * count++, basis, endOfMonth);
			if (date >= maturity)
			{
				return next;
			}
		}
		return next;
	}

	/// <summary>
	/// The month step is -12 / frequency: 12, 6 or 3 months back for frequency 1, 2 or 4. The
	/// month-end flag comes from settlement. When settlement is a month end and maturity is too,
	/// every stepped date is moved to the end of its month.
	/// </summary>
	private static System.DateTime PreviousCouponDate(System.DateTime settlement, System.DateTime maturity, int frequency, int basis)
	{
		bool endOfMonth = DaysInMonth(settlement.Year, settlement.Month) == settlement.Day;
		int months = -12 / frequency;
		return FindPreviousCouponDate(settlement, maturity, months, basis, 0.0, endOfMonth);
	}

	/// <summary>
	/// Actual length in days of the coupon period that holds settlement. It always passes basis 1
	/// to the date finders.
	/// </summary>
	private static double CouponPeriodDays(System.DateTime settlement, System.DateTime maturity, int frequency)
	{
		return DaysBetween(PreviousCouponDate(settlement, maturity, frequency, 1), NextCouponDate(settlement, maturity, frequency, 1));
	}

	private static System.DateTime NextCouponDate(System.DateTime settlement, System.DateTime maturity, int frequency, int basis)
	{
		bool endOfMonth = DaysInMonth(settlement.Year, settlement.Month) == settlement.Day;
		int months = -12 / frequency;
		return FindNextCouponDate(settlement, maturity, months, basis, 0.0, endOfMonth);
	}

	/// <summary>
	/// Finds the last day by stepping back one day from the first of the next month. December is
	/// answered directly, because month + 1 would be 13, which DateTime rejects.
	/// </summary>
	private static int DaysInMonth(int year, int month)
	{
		if (month != 12)
		{
			return new System.DateTime(year, month + 1, 1).AddDays(-1.0).Day;
		}
		return 31;
	}

	/// <summary>
	/// DateTime.AddMonths already clamps to the last valid day, so 31 Aug plus one month is 30 Sep.
	/// When endOfMonth is set and the source date is a month end, the result is also moved to its
	/// month's end. So 28 Feb 2023 plus one month gives 31 Mar, not 28 Mar.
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
	/// Accrued interest for a security whose first coupon period is irregular. It returns par *
	/// rate / frequency times the fraction of a coupon period accrued. That fraction first counts
	/// the days from the later of issue and periodStart to settlement, over the period's length. If
	/// issue is before periodStart, the stretch from issue to periodStart is added with its own
	/// divisor per basis. Example: par 1000, rate 0.1, frequency 2 and a fraction of 0.5 give 1000
	/// * 0.1 / 2 * 0.5 = 25.
	/// </summary>
	internal static object PriceOddFirstCoupon(System.DateTime issue, System.DateTime firstInterest, System.DateTime settlement, double rate, double par, int frequency, int basis)
	{
		if (rate <= 0.0 || par <= 0.0)
		{
			return ErrorCode.InvalidNumber;
		}
		if (frequency != 1 && frequency != 2 && frequency != 4)
		{
			return ErrorCode.InvalidNumber;
		}
		if (basis < 0 || basis > 4 || issue >= settlement)
		{
			return ErrorCode.InvalidNumber;
		}
		int months = 12 / frequency;
		System.DateTime periodStart;
		// After the first coupon, firstInterest is passed as the settlement argument. The walk
		// then goes back from settlement in coupon steps to the first date on or before
		// firstInterest. Before the first coupon, the period starts one coupon length before
		// firstInterest.
		if (settlement > firstInterest)
		{
			periodStart = PreviousCouponDate(firstInterest, settlement, frequency, basis);
		}
		else
		{
			periodStart = AddMonths(firstInterest, -months, basis, false);
		}
		System.DateTime start = issue > periodStart ? issue : periodStart;
		double days = DayCount(start, settlement, 1, basis);
		// Length of a regular coupon period. An error here, such as periodStart not before
		// firstInterest, is returned unchanged.
		object couponDays = CouponDaysForward(periodStart, firstInterest, frequency, basis);
		if (couponDays is ErrorCode)
		{
			return couponDays;
		}
		double periodDays = (double)couponDays;
		double sum = days / periodDays;
		if (periodStart > issue)
		{
			if (basis == 0)
			{
				// Basis 0 counts issue to start with US method 1 rules, less one day. The divisor
				// is then the full period for basis 0, 365 / frequency for basis 3, and the period
				// length less two days for bases 1, 2 and 4.
				days = Days360Us(issue, start, 1) - 1.0;
			}
			else
			{
				days = DayCount(issue, start, 1, basis);
			}
			if (basis == 0)
			{
				// This call and the one below use the same arguments as the call above, which
				// already returned a number, so the casts read a double.
				periodDays = (double)CouponDaysForward(periodStart, firstInterest, frequency, basis);
			}
			else if (basis == 3)
			{
				periodDays = 365.0 / frequency;
			}
			else
			{
				periodDays = (double)CouponDaysForward(periodStart, firstInterest, frequency, basis) - 2.0;
			}
			sum += days / periodDays;
		}
		return par * rate / frequency * sum;
	}

	/// <summary>
	/// Discount amount per par over the term: par * rate * days / yearDays. Example: par 100, rate
	/// 0.05, basis 2 and 90 actual days give 100 * 0.05 * 90 / 360 = 1.25.
	/// </summary>
	internal static object DiscountSecurityPrice(System.DateTime settlement, System.DateTime maturity, double rate, double par, int basis)
	{
		if (rate <= 0.0 || par <= 0.0 || settlement >= maturity)
		{
			return ErrorCode.InvalidNumber;
		}
		if (basis < 0 || basis > 4)
		{
			return ErrorCode.InvalidNumber;
		}
		double days = DayCount(settlement, maturity, 1, basis);
		double yearDays = YearBasis(settlement, maturity, basis);
		return par * rate * days / yearDays;
	}

	/// <summary>
	/// For the actual-day bases 1 and 3 in a leap year, 28 and 29 February both become the 28th, so
	/// the leap day adds nothing to the first-period count. Other dates and bases pass through
	/// unchanged.
	/// </summary>
	private static System.DateTime ClampLeapFebruary(System.DateTime date, int basis)
	{
		if ((basis == 1 || basis == 3) && IsLeapYear(date.Year) && date.Month == 2 && date.Day >= 28)
		{
			return new System.DateTime(date.Year, date.Month, 28);
		}
		return date;
	}

	/// <summary>
	/// Multiplier on the straight rate, by life in years. A life of 3 to 4 gives 1.5, 5 to 6 gives
	/// 2, and above 6 gives 2.5. Anything else, including lives under 3 or between 4 and 5, gives
	/// 1.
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
	/// Declining-balance depreciation for one period, with a prorated first period; basis 2 is
	/// rejected. The straight rate is multiplied by a coefficient from the life 1 / rate rounded
	/// up. The first charge is prorated by the days from purchase to the end of the first period,
	/// capped at cost - salvage, and rounded. Later periods go through DepreciateRecursive.
	/// Example: cost 2400, salvage 300, rate 0.15 gives life 7, coefficient 2.5 and rate 0.375.
	/// With 134 days in a 366-day year, the first charge is 329.51, rounded to 330. Period 1 then
	/// charges 2070 * 0.375 = 776.25, rounded to 776.
	/// </summary>
	internal static object OddFirstPeriodYield(double cost, System.DateTime purchased, System.DateTime firstPeriod, double salvage, double period, double rate, int basis)
	{
		if (cost < 0.0 || salvage < 0.0 || salvage >= cost || period < 0.0)
		{
			return ErrorCode.InvalidNumber;
		}
		if (purchased >= firstPeriod || rate < 0.0 || basis == 2)
		{
			return ErrorCode.InvalidNumber;
		}
		// Lives under 3 years or strictly between 4 and 5 years are rejected before rounding up.
		// So rate 0.4 (life 2.5) or 0.22 (life about 4.55) gives an error.
		double life = 1.0 / rate;
		if (life > 0.0 && life < 3.0)
		{
			return ErrorCode.InvalidNumber;
		}
		if (life > 4.0 && life < 5.0)
		{
			return ErrorCode.InvalidNumber;
		}
		double years = System.Math.Ceiling(1.0 / rate);
		// Returns 0 as a boxed int here, while the rounded charges are boxed doubles.
		if (cost == salvage || period > years)
		{
			return 0;
		}
		double coefficient = DepreciationCoefficient(years);
		double depreciationRate = rate * coefficient;
		double yearDays = DaysInYear(purchased, basis);
		System.DateTime start = ClampLeapFebruary(purchased, basis);
		System.DateTime end = ClampLeapFebruary(firstPeriod, basis);
		double days = DayCount(start, end, 1, basis);
		double firstDepreciation = days / yearDays * depreciationRate * cost;
		// A zero first-period charge switches to a full year's charge, and the life then runs
		// years periods instead of years + 1. This happens, for example, when 28 and 29 February
		// both clamp to the 28th.
		double firstAmount = firstDepreciation != 0.0 ? firstDepreciation : cost * depreciationRate;
		double periods = firstDepreciation != 0.0 ? years + 1.0 : years;
		double depreciable = cost - salvage;
		double limited = firstAmount > depreciable ? depreciable : firstAmount;
		double rounded = RoundAwayFromZero(limited);
		if (period == 0.0)
		{
			return rounded;
		}
		// Starts from the value left after the rounded first charge and walks from period 1 up to
		// the requested period.
		return DepreciateRecursive(1.0, 0.0, depreciationRate, cost - rounded, periods, period, salvage);
	}

	private static bool NearlyEqual(double first, double second)
	{
		return System.Math.Abs(first - second) < 0.0001;
	}

	/// <summary>
	/// Moves forward one period per call until period passes targetPeriod, then returns the rounded
	/// charge of the last period walked. Each charge is remaining * rate, and the recursion gets
	/// one level deeper per period walked.
	/// </summary>
	private static double DepreciateRecursive(double period, double amount, double rate, double remaining, double lifePeriods, double targetPeriod, double salvage)
	{
		if (period > targetPeriod)
		{
			return RoundAwayFromZero(amount);
		}
		period++;
		double periodsLeft = lifePeriods - period;
		// When two periods are left, the charge is half the remaining value and rate becomes 1, so
		// the next period takes everything above salvage. Example: with 8 life periods, the step
		// where period becomes 6 leaves 2, so it charges half.
		double depreciation = NearlyEqual(periodsLeft, 2.0) ? remaining * 0.5 : remaining * rate;
		rate = NearlyEqual(periodsLeft, 2.0) ? 1.0 : rate;
		// Once the charge would take the remaining value below salvage, the charge is the excess
		// over salvage, never negative.
		if (remaining - depreciation < salvage)
		{
			amount = remaining - salvage < 0.0 ? 0.0 : remaining - salvage;
		}
		else
		{
			amount = depreciation;
		}
		remaining -= amount;
		return DepreciateRecursive(period, amount, rate, remaining, lifePeriods, targetPeriod, salvage);
	}

	/// <summary>
	/// Straight-line depreciation with a prorated first period. Each full period charges rate *
	/// cost, and the first charges days / yearDays of that. No charge goes past cost - salvage.
	/// There is no coefficient, and the first charge is not rounded. Example: cost 2400, salvage
	/// 300, rate 0.15 and 134 days in a 366-day year give a first charge of 131.80, and period 1
	/// charges 360.
	/// </summary>
	internal static object OddLastPeriodPrice(double cost, System.DateTime purchased, System.DateTime firstPeriod, double salvage, double period, double rate, int basis)
	{
		if (cost < 0.0 || salvage < 0.0 || salvage >= cost || period < 0.0)
		{
			return ErrorCode.InvalidNumber;
		}
		if (purchased >= firstPeriod || rate < 0.0 || basis == 2)
		{
			return ErrorCode.InvalidNumber;
		}
		double years = System.Math.Ceiling(1.0 / rate);
		double yearDays = DaysInYear(purchased, basis);
		System.DateTime start = ClampLeapFebruary(purchased, basis);
		System.DateTime end = ClampLeapFebruary(firstPeriod, basis);
		double days = DayCount(start, end, 1, basis);
		double firstDepreciation = days / yearDays * rate * cost;
		double firstAmount = firstDepreciation != 0.0 ? firstDepreciation : cost * rate;
		double periods = firstDepreciation != 0.0 ? years + 1.0 : years;
		double depreciable = cost - salvage;
		double first = firstAmount > depreciable ? depreciable : firstAmount;
		// The limit counts the extra prorated period. With years 7 and a nonzero first charge,
		// periods up to 8 still reach the charge calculation.
		if (cost == salvage || period > periods)
		{
			return 0.0;
		}
		if (period == 0.0)
		{
			return first;
		}
		// remaining is what is left after the first charge, and it caps every later charge.
		return LinearDepreciation(1.0, rate * cost, cost - salvage - first, period);
	}

	/// <summary>
	/// Takes one period per call. Each charge is capped at what remains, and remaining is reduced
	/// but never below zero. Returns the charge of the last period up to targetPeriod; a
	/// targetPeriod below 1 returns amount uncapped.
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
	/// Macaulay duration in years, after checking frequency, the signs of coupon and yield, the
	/// date order and basis.
	/// </summary>
	internal static object AccruedYieldByBasis(System.DateTime settlement, System.DateTime maturity, double coupon, double yield, int frequency, int basis)
	{
		if (frequency != 1 && frequency != 2 && frequency != 4)
		{
			return ErrorCode.InvalidNumber;
		}
		if (coupon < 0.0 || yield < 0.0 || settlement >= maturity)
		{
			return ErrorCode.InvalidNumber;
		}
		if (basis < 0 || basis > 4)
		{
			return ErrorCode.InvalidNumber;
		}
		return ComputeDuration(settlement, maturity, coupon, yield, frequency, basis, false);
	}

	/// <summary>
	/// Modified duration: the same checks, with ComputeDuration dividing the Macaulay value by 1 +
	/// yield / frequency.
	/// </summary>
	internal static object AccruedPriceByBasis(System.DateTime settlement, System.DateTime maturity, double coupon, double yield, int frequency, int basis)
	{
		if (frequency != 1 && frequency != 2 && frequency != 4)
		{
			return ErrorCode.InvalidNumber;
		}
		if (coupon < 0.0 || yield < 0.0 || settlement >= maturity)
		{
			return ErrorCode.InvalidNumber;
		}
		if (basis < 0 || basis > 4)
		{
			return ErrorCode.InvalidNumber;
		}
		return ComputeDuration(settlement, maturity, coupon, yield, frequency, basis, true);
	}

	/// <summary>
	/// Days from the start of settlement's coupon period to settlement. Basis 0 uses US 30/360 and
	/// basis 4 uses European 30/360. All other bases count actual days, so bases 2 and 3 use actual
	/// days here too.
	/// </summary>
	internal static object CouponDaysAdjusted(System.DateTime settlement, System.DateTime maturity, int frequency, int basis)
	{
		if (frequency != 1 && frequency != 2 && frequency != 4)
		{
			return ErrorCode.InvalidNumber;
		}
		if (settlement >= maturity || basis < 0 || basis > 4)
		{
			return ErrorCode.InvalidNumber;
		}
		switch (basis)
		{
		case 0:
			return Days360Us(PreviousCouponDate(settlement, maturity, frequency, basis), settlement, 0);
		case 4:
			return Days360European(PreviousCouponDate(settlement, maturity, frequency, basis), settlement);
		default:
			return DaysBetween(PreviousCouponDate(settlement, maturity, frequency, basis), settlement);
		}
	}

	/// <summary>
	/// Length of the coupon period that holds settlement. Basis 1 counts actual days. Basis 3 uses
	/// a fixed 365 / frequency and the other bases 360 / frequency, such as 180 for basis 0 with
	/// frequency 2.
	/// </summary>
	internal static object CouponDaysForward(System.DateTime settlement, System.DateTime maturity, int frequency, int basis)
	{
		if (frequency != 1 && frequency != 2 && frequency != 4)
		{
			return ErrorCode.InvalidNumber;
		}
		if (settlement >= maturity || basis < 0 || basis > 4)
		{
			return ErrorCode.InvalidNumber;
		}
		switch (basis)
		{
		case 1:
			return CouponPeriodDays(settlement, maturity, frequency);
		case 3:
			return 365.0 / frequency;
		default:
			return 360.0 / frequency;
		}
	}

	/// <summary>
	/// Days from settlement to the next coupon date. Basis 0 counts the whole period with US method
	/// 1 and subtracts the elapsed part counted with method 0, so the two parts can use different
	/// month-end rules. Basis 4 uses European 30/360, and the rest count actual days.
	/// </summary>
	internal static object CouponDaysBackward(System.DateTime settlement, System.DateTime maturity, int frequency, int basis)
	{
		if (frequency != 1 && frequency != 2 && frequency != 4)
		{
			return ErrorCode.InvalidNumber;
		}
		if (settlement >= maturity || basis < 0 || basis > 4)
		{
			return ErrorCode.InvalidNumber;
		}
		switch (basis)
		{
		case 0:
		{
			System.DateTime previous = PreviousCouponDate(settlement, maturity, frequency, basis);
			System.DateTime next = NextCouponDate(settlement, maturity, frequency, basis);
			double periodDays = Days360Us(previous, next, 1);
			double elapsedDays = Days360Us(previous, settlement, 0);
			return periodDays - elapsedDays;
		}
		case 4:
			return Days360European(settlement, NextCouponDate(settlement, maturity, frequency, basis));
		default:
			return DaysBetween(settlement, NextCouponDate(settlement, maturity, frequency, basis));
		}
	}

	/// <summary>
	/// Day count with negative results clamped to zero, so an end before the start contributes
	/// nothing.
	/// </summary>
	private static double PositiveDayCount(System.DateTime start, System.DateTime end, int basis)
	{
		double days = DayCount(start, end, 1, basis);
		if (days > 0.0)
		{
			return days;
		}
		return 0.0;
	}

	private static double PositiveDays360(System.DateTime start, System.DateTime end)
	{
		double days = Days360Us(start, end, 1);
		if (days > 0.0)
		{
			return days;
		}
		return 0.0;
	}

	/// <summary>
	/// Basis 0 uses US method 1, not the method 0 that DayCount applies; other bases go through
	/// DayCount.
	/// </summary>
	private static double PeriodDays(System.DateTime start, System.DateTime end, int basis)
	{
		if (basis == 0)
		{
			return PositiveDays360(start, end);
		}
		return PositiveDayCount(start, end, basis);
	}

	/// <summary>
	/// Counts whole coupon steps from end toward start. end is moved forward by months until it
	/// reaches or passes start, and the count less one is returned, leaving out the partial period.
	/// Example, months 6: end 15 Jan and start 1 Jul take one step to 15 Jul, so the result is 0. A
	/// pair in the wrong order returns 0 without stepping.
	/// </summary>
	private static double CountPeriods(System.DateTime start, System.DateTime end, int months, int basis, bool countFromStart)
	{
		bool startIsMonthEnd = start.Day == DaysInMonth(start.Year, start.Month);
		bool endOfMonth;
		// The else branch is reached only when start falls on the 29th or 30th of a month other
		// than February that is not its last day. In that case the month-end flag is taken from
		// end instead.
		if (startIsMonthEnd || start.Month == 2 || start.Day <= 28 || start.Day >= DaysInMonth(start.Year, start.Month))
		{
			endOfMonth = startIsMonthEnd;
		}
		else
		{
			endOfMonth = end.Day == DaysInMonth(end.Year, end.Month);
		}
		bool invalid = months <= 0 ? end < start : start < end;
		double count = 0.0;
		if (invalid)
		{
			return count;
		}
		System.DateTime date = end;
		while (date < start)
		{
			date = AddMonths(date, months, basis, endOfMonth);
			count++;
		}
		return count - 1.0;
	}

	/// <summary>
	/// Price per 100 of a security whose last coupon period is irregular. Settlement must lie
	/// strictly between the last coupon date and maturity.
	/// </summary>
	internal static object OddLastCouponPrice(System.DateTime settlement, System.DateTime maturity, System.DateTime lastInterest, double rate, double yield, int redemption, int frequency, int basis)
	{
		if (frequency != 1 && frequency != 2 && frequency != 4)
		{
			return ErrorCode.InvalidNumber;
		}
		if (rate < 0.0 || yield < 0.0 || redemption < 0)
		{
			return ErrorCode.InvalidNumber;
		}
		if (maturity <= settlement || settlement <= lastInterest)
		{
			return ErrorCode.InvalidNumber;
		}
		if (basis < 0 || basis > 4)
		{
			return ErrorCode.InvalidNumber;
		}
		return OddLastCoupon(settlement, maturity, lastInterest, rate, yield, redemption, frequency, basis, true);
	}

	/// <summary>
	/// Yield of a security with an irregular last coupon period, found from its price. It runs the
	/// same checks as the price form, then the shared calculation with calculatePrice false.
	/// </summary>
	internal static object OddLastCouponYield(System.DateTime settlement, System.DateTime maturity, System.DateTime lastInterest, double rate, double price, int redemption, int frequency, int basis)
	{
		if (frequency != 1 && frequency != 2 && frequency != 4)
		{
			return ErrorCode.InvalidNumber;
		}
		if (price < 0.0 || rate < 0.0 || redemption < 0)
		{
			return ErrorCode.InvalidNumber;
		}
		if (maturity <= settlement || settlement <= lastInterest)
		{
			return ErrorCode.InvalidNumber;
		}
		if (basis < 0 || basis > 4)
		{
			return ErrorCode.InvalidNumber;
		}
		return OddLastCoupon(settlement, maturity, lastInterest, rate, price, redemption, frequency, basis, false);
	}

	/// <summary>
	/// Splits lastInterest to maturity into regular quasi-coupon periods. Each period adds three
	/// fractions of a normal period: the days counted in it (the last one ends at maturity), the
	/// days before settlement, and the days from settlement to the period's end or maturity. The
	/// price form discounts coupons plus redemption with simple interest over the remaining
	/// fraction, then subtracts accrued interest. The yield form solves the same relation for the
	/// yield.
	/// </summary>
	private static object OddLastCoupon(System.DateTime settlement, System.DateTime maturity, System.DateTime lastInterest, double rate, double value, int redemption, int frequency, int basis, bool calculatePrice)
	{
		double freq = frequency;
		int months = 12 / frequency;
		System.DateTime periodStart = lastInterest;
		// The cast reads a number, because the callers already required lastInterest < settlement
		// < maturity and checked frequency and basis.
		double count = (double)CouponCount(periodStart, maturity, frequency, basis);
		double totalFraction = 0.0;
		double accruedFraction = 0.0;
		double remainingFraction = 0.0;
		for (double index = 1.0; index <= count; index++)
		{
			System.DateTime periodEnd = AddMonths(periodStart, months, basis, false);
			double normalDays = PeriodDays(periodStart, periodEnd, basis);
			double countedDays;
			if (index < count)
			{
				countedDays = normalDays;
			}
			else
			{
				countedDays = PeriodDays(periodStart, maturity, basis);
			}
			double accruedDays;
			if (periodEnd < settlement)
			{
				accruedDays = countedDays;
			}
			else if (periodStart < settlement)
			{
				accruedDays = PositiveDayCount(periodStart, settlement, basis);
			}
			else
			{
				accruedDays = 0.0;
			}
			System.DateTime from = settlement > periodStart ? settlement : periodStart;
			System.DateTime to = maturity < periodEnd ? maturity : periodEnd;
			double remainingDays = PositiveDayCount(from, to, basis);
			periodStart = periodEnd;
			totalFraction += countedDays / normalDays;
			accruedFraction += accruedDays / normalDays;
			remainingFraction += remainingDays / normalDays;
		}
		// Example: rate 0.06, frequency 2, redemption 100, totalFraction 0.5, accruedFraction
		// 0.25, remainingFraction 0.25 and yield 0.08. These give coupon 3, total 101.5,
		// denominator 1.01 and price 101.5 / 1.01 - 0.75 = 99.745.
		double coupon = 100.0 * rate / freq;
		double total = totalFraction * coupon + redemption;
		if (calculatePrice)
		{
			double denominator = remainingFraction * value / freq + 1.0;
			double accruedInterest = accruedFraction * coupon;
			return total / denominator - accruedInterest;
		}
		// paid is the clean price plus accrued interest. The yield is the gain over paid,
		// annualised by frequency / remainingFraction.
		double paid = accruedFraction * coupon + value;
		double factor = freq / remainingFraction;
		return (total - paid) / paid * factor;
	}

	/// <summary>
	/// Price of a discounted security: redemption less discount * redemption * days / yearDays.
	/// Example: redemption 100, discount 0.05 and 90 days on a 360 basis give 98.75.
	/// </summary>
	internal static object PriceDiscount(System.DateTime settlement, System.DateTime maturity, double discount, double redemption, int basis)
	{
		if (discount <= 0.0 || redemption <= 0.0 || basis < 0 || basis > 4)
		{
			return ErrorCode.InvalidNumber;
		}
		if (settlement >= maturity)
		{
			return ErrorCode.InvalidNumber;
		}
		double yearDays = YearBasis(settlement, maturity, basis);
		double days = DayCount(settlement, maturity, 1, basis);
		return redemption - discount * redemption * days / yearDays;
	}

	/// <summary>
	/// Bond-equivalent yield of a bill held at most one year. Up to 182 days it uses 365 * discount
	/// / (360 - discount * days). Longer terms solve a quadratic in the price per unit. Example:
	/// discount 0.0914 over 150 days gives 33.361 / 346.29 = 0.0963. Equal dates are allowed here
	/// and give zero days, which take the short formula.
	/// </summary>
	internal static object TreasuryBillEquivalent(System.DateTime settlement, System.DateTime maturity, double discount)
	{
		if (discount <= 0.0 || settlement > maturity || settlement.AddYears(1) < maturity)
		{
			return ErrorCode.InvalidNumber;
		}
		double days = DaysBetween(settlement, maturity);
		if (days > 182.0)
		{
			double price = (100.0 - discount * 100.0 * days / 360.0) / 100.0;
			// A 366-day year is used only for a term of exactly 366 days.
			double yearDays = days == 366.0 ? 366.0 : 365.0;
			double term = System.Math.Pow(days / yearDays, 2.0) - (2.0 * days / yearDays - 1.0) * (1.0 - 1.0 / price);
			double root = System.Math.Sqrt(term);
			double denominator = 2.0 * days / yearDays - 1.0;
			return 2.0 * (root - days / yearDays) / denominator;
		}
		return 365.0 * discount / (360.0 - discount * days);
	}

	/// <summary>
	/// Price per 100 from the discount, over actual days on a 360-day year. Example: discount 0.09
	/// over 90 days gives 100 * (1 - 0.0225) = 97.75.
	/// </summary>
	internal static object TreasuryBillPrice(System.DateTime settlement, System.DateTime maturity, double discount)
	{
		if (discount <= 0.0 || settlement > maturity || settlement.AddYears(1) < maturity)
		{
			return ErrorCode.InvalidNumber;
		}
		double days = DaysBetween(settlement, maturity);
		return 100.0 * (1.0 - discount * days / 360.0);
	}

	/// <summary>
	/// Simple yield on a 360-day year from the price per 100. Example: price 98 over 90 days gives
	/// 2 / 98 * 360 / 90 = 0.0816. Equal dates are rejected, so days is never zero.
	/// </summary>
	internal static object TreasuryBillYield(System.DateTime settlement, System.DateTime maturity, double price)
	{
		if (price <= 0.0 || settlement >= maturity || settlement.AddYears(1) < maturity)
		{
			return ErrorCode.InvalidNumber;
		}
		double days = DaysBetween(settlement, maturity);
		return (100.0 - price) / price * 360.0 / days;
	}

	/// <summary>
	/// Annualised simple yield of a discounted security: (redemption - price) / price, scaled by
	/// yearDays / days.
	/// </summary>
	internal static object DiscountYield(System.DateTime settlement, System.DateTime maturity, double price, double redemption, int basis)
	{
		if (price <= 0.0 || redemption <= 0.0 || basis < 0 || basis > 4)
		{
			return ErrorCode.InvalidNumber;
		}
		if (settlement >= maturity)
		{
			return ErrorCode.InvalidNumber;
		}
		double yearDays = YearBasis(settlement, maturity, basis);
		double days = DayCount(settlement, maturity, 1, basis);
		return (redemption - price) / price * yearDays / days;
	}

	/// <summary>
	/// Passes the inputs to YieldSolver with 0.05 as the start value, without checking them here.
	/// Any error it returns becomes NotConverged, so callers cannot tell one failure from another.
	/// </summary>
	internal static object DurationOfBond(System.DateTime settlement, System.DateTime maturity, System.DateTime issue, System.DateTime firstCoupon, double rate, double price, int redemption, int frequency, int basis)
	{
		YieldSolver solver = new YieldSolver(settlement, maturity, issue, firstCoupon, rate, redemption, frequency, basis, price, 0.05);
		object result = solver.Solve(0.05);
		if (result is ErrorCode)
		{
			return ErrorCode.NotConverged;
		}
		return result;
	}

	/// <summary>
	/// Price per 100 of a security with an irregular first coupon period, after checks that require
	/// issue &lt; settlement &lt; firstCoupon &lt; maturity. A first period shorter than a regular
	/// one is priced directly. A longer one is split into quasi-coupon periods, walked back from
	/// the first coupon date.
	/// </summary>
	internal static object ModifiedDuration(System.DateTime settlement, System.DateTime maturity, System.DateTime issue, System.DateTime firstCoupon, double rate, double yield, int redemption, int frequency, int basis)
	{
		if (frequency != 1 && frequency != 2 && frequency != 4)
		{
			return ErrorCode.InvalidNumber;
		}
		if (rate < 0.0 || yield < 0.0 || redemption < 0)
		{
			return ErrorCode.InvalidNumber;
		}
		if (maturity <= firstCoupon || firstCoupon <= settlement || settlement <= issue)
		{
			return ErrorCode.InvalidNumber;
		}
		if (basis < 0 || basis > 4)
		{
			return ErrorCode.InvalidNumber;
		}
		int months = 12 / frequency;
		int backMonths = -months;
		// Both casts read numbers, since settlement is before maturity and frequency and basis
		// were checked above.
		double couponDays = (double)CouponDaysForward(settlement, maturity, frequency, basis);
		double couponCount = (double)CouponCount(settlement, maturity, frequency, basis);
		double freq = frequency;
		double firstPeriodDays = PositiveDayCount(issue, firstCoupon, basis);
		// Short first period: the first coupon is scaled by firstPeriodDays / couponDays. Every
		// cash flow is discounted from settlement by whole periods plus the fraction of a period
		// up to the first coupon. Interest accrued since issue is then subtracted.
		if (firstPeriodDays < couponDays)
		{
			double daysToFirst = PositiveDayCount(settlement, firstCoupon, basis);
			double accruedDays = PositiveDayCount(issue, settlement, basis);
			double factor = yield / freq + 1.0;
			double fraction = daysToFirst / couponDays;
			double redemptionValue = redemption / System.Math.Pow(factor, couponCount - 1.0 + fraction);
			double firstCouponValue = 100.0 * rate / freq * firstPeriodDays / couponDays / System.Math.Pow(factor, fraction);
			double couponsValue = 0.0;
			// Coupons 2 through couponCount are regular; the first coupon was valued above.
			for (int period = 2; period <= couponCount; period++)
			{
				couponsValue += 100.0 * rate / freq / System.Math.Pow(factor, period - 1 + fraction);
			}
			double couponRate = rate / freq;
			double accrued = accruedDays / couponDays * couponRate * 100.0;
			return redemptionValue + firstCouponValue + couponsValue - accrued;
		}
		// Long first period: each quasi period between issue and the first coupon adds two shares
		// of a regular coupon. accruedSum gets the share it pays, and settledSum the share accrued
		// by settlement. The earliest period, where remaining is 1, counts only from issue.
		double quasiCount = (double)CouponCount(issue, firstCoupon, frequency, basis);
		System.DateTime quasiEnd = firstCoupon;
		double accruedSum = 0.0;
		double settledSum = 0.0;
		double remaining = quasiCount;
		while (remaining >= 1.0)
		{
			System.DateTime quasiStart = AddMonths(quasiEnd, backMonths, basis, false);
			double quasiDays;
			if (basis != 1)
			{
				quasiDays = couponDays;
			}
			else
			{
				quasiDays = PositiveDayCount(quasiStart, quasiEnd, basis);
			}
			double periodDays;
			if (remaining > 1.0)
			{
				periodDays = quasiDays;
			}
			else
			{
				periodDays = PositiveDayCount(issue, quasiEnd, basis);
			}
			// The overlap of issue-to-settlement with this quasi period sets how much of it has
			// accrued.
			System.DateTime from = issue > quasiStart ? issue : quasiStart;
			System.DateTime to = settlement < quasiEnd ? settlement : quasiEnd;
			double elapsedDays = PositiveDayCount(from, to, basis);
			quasiEnd = quasiStart;
			accruedSum += periodDays / quasiDays;
			settledSum += elapsedDays / quasiDays;
			remaining--;
		}
		double daysToNext;
		// Bases 2 and 3 count actual days to the next quasi date. The other bases take couponDays
		// less the days since the previous quasi date. The casts read dates, because settlement is
		// before firstCoupon and frequency and basis were checked.
		if (basis == 2 || basis == 3)
		{
			System.DateTime next = (System.DateTime)NextCouponDateChecked(settlement, firstCoupon, frequency, basis);
			daysToNext = PositiveDayCount(settlement, next, basis);
		}
		else
		{
			System.DateTime previous = (System.DateTime)PreviousCouponDateChecked(settlement, firstCoupon, frequency, basis);
			double elapsed = DayCount(previous, settlement, 1, basis);
			daysToNext = couponDays - elapsed;
		}
		// Counts the whole quasi periods between the next quasi date after settlement and the
		// first coupon date; they add to every discount exponent.
		double periodsToFirst = CountPeriods(firstCoupon, settlement, months, basis, true);
		double remainingCoupons = (double)CouponCount(firstCoupon, maturity, frequency, basis);
		double growth = yield / freq + 1.0;
		double nextFraction = daysToNext / couponDays;
		// The odd first coupon is worth accruedSum regular coupons, paid periodsToFirst +
		// nextFraction periods after settlement. Regular coupons and redemption follow at
		// one-period steps.
		double finalValue = redemption / System.Math.Pow(growth, nextFraction + periodsToFirst + remainingCoupons);
		double firstValue = 100.0 * rate / freq * accruedSum / System.Math.Pow(growth, periodsToFirst + nextFraction);
		double couponSum = 0.0;
		for (int period = 1; period <= remainingCoupons; period++)
		{
			couponSum += 100.0 * rate / freq / System.Math.Pow(growth, period + periodsToFirst + nextFraction);
		}
		double accruedInterest = 100.0 * rate / freq * settledSum;
		return finalValue + firstValue + couponSum - accruedInterest;
	}

	/// <summary>
	/// Price per 100 of a coupon bond between coupon dates, where DSC is the days to the next
	/// coupon and E the period length. With several coupons left, each coupon is discounted by
	/// period - 1 + DSC/E periods, and redemption by count - 1 + DSC/E. A single remaining coupon
	/// uses simple interest instead. Accrued interest is subtracted in both cases.
	/// </summary>
	internal static object BondPrice(System.DateTime settlement, System.DateTime maturity, double rate, double yield, int redemption, int frequency, int basis)
	{
		if (frequency != 1 && frequency != 2 && frequency != 4)
		{
			return ErrorCode.InvalidNumber;
		}
		if (rate < 0.0 || yield < 0.0 || redemption <= 0 || settlement >= maturity)
		{
			return ErrorCode.InvalidNumber;
		}
		if (basis < 0 || basis > 4)
		{
			return ErrorCode.InvalidNumber;
		}
		double count = (double)CouponCount(settlement, maturity, frequency, basis);
		System.DateTime previous = (System.DateTime)PreviousCouponDateChecked(settlement, maturity, frequency, basis);
		double accruedDays = DayCount(previous, settlement, 1, basis);
		double periodDays = (double)CouponDaysForward(settlement, maturity, frequency, basis);
		double daysToNext = periodDays - accruedDays;
		double coupon = 100.0 * rate / frequency;
		double accrued = coupon * accruedDays / periodDays;
		double redemptionValue = redemption / System.Math.Pow(1.0 + yield / frequency, count - 1.0 + daysToNext / periodDays);
		double couponsValue = 0.0;
		for (int period = 1; period <= count; period++)
		{
			couponsValue += coupon / System.Math.Pow(1.0 + yield / frequency, period - 1 + daysToNext / periodDays);
		}
		if (count != 1.0)
		{
			return redemptionValue + couponsValue - accrued;
		}
		// Example: redemption 100, coupon 3, DSC/E 0.5 and yield 0.08 give 103 / 1.02 = 100.98,
		// less accrued 1.5, which is 99.48.
		return (redemption + coupon) / (1.0 + daysToNext / periodDays * yield / frequency) - accrued;
	}

	/// <summary>
	/// Price per 100 of a security that pays all interest at maturity. It takes redemption plus
	/// interest from issue to maturity, discounts it with simple interest from settlement, and
	/// subtracts interest accrued since issue. Example on 360-day years: 360 days from issue to
	/// maturity, 90 to settlement, rate 0.06 and yield 0.05 give 106 / 1.0375 - 1.5 = 100.67.
	/// </summary>
	internal static object PriceAtMaturity(System.DateTime settlement, System.DateTime maturity, System.DateTime issue, double rate, double yield, int basis)
	{
		if (rate < 0.0 || yield < 0.0 || settlement >= maturity)
		{
			return ErrorCode.InvalidNumber;
		}
		if (basis < 0 || basis > 4)
		{
			return ErrorCode.InvalidNumber;
		}
		// The year length is taken over issue to settlement, which changes the result only for
		// basis 1.
		double yearDays = YearBasis(issue, settlement, basis);
		double issueToMaturity = DayCount(issue, maturity, 1, basis);
		double issueToSettlement = DayCount(issue, settlement, 1, basis);
		double settlementToMaturity = issueToMaturity - issueToSettlement;
		double numerator = 100.0 + issueToMaturity / yearDays * rate * 100.0;
		double denominator = 1.0 + settlementToMaturity / yearDays * yield;
		double accrued = issueToSettlement / yearDays * rate * 100.0;
		return numerator / denominator - accrued;
	}

	/// <summary>
	/// Closed-form inverse of PriceAtMaturity. It takes the gain per unit of price plus accrued
	/// interest, annualised by yearDays / settlementToMaturity.
	/// </summary>
	internal static object YieldAtMaturity(System.DateTime settlement, System.DateTime maturity, System.DateTime issue, double rate, double price, int basis)
	{
		if (rate < 0.0 || price <= 0.0 || settlement >= maturity)
		{
			return ErrorCode.InvalidNumber;
		}
		if (basis < 0 || basis > 4)
		{
			return ErrorCode.InvalidNumber;
		}
		double yearDays = YearBasis(issue, settlement, basis);
		double issueToMaturity = DayCount(issue, maturity, 1, basis);
		double issueToSettlement = DayCount(issue, settlement, 1, basis);
		double settlementToMaturity = issueToMaturity - issueToSettlement;
		double numerator = issueToMaturity / yearDays * rate + 1.0 - price / 100.0 - issueToSettlement / yearDays * rate;
		double denominator = price / 100.0 + issueToSettlement / yearDays * rate;
		double factor = yearDays / settlementToMaturity;
		return numerator / denominator * factor;
	}

	/// <summary>
	/// Yield of a coupon bond from its price. With one coupon or fewer left, it uses the
	/// simple-interest closed form. Otherwise PriceSolver searches from 0.05, and any error becomes
	/// NotConverged.
	/// </summary>
	internal static object BondYield(System.DateTime settlement, System.DateTime maturity, double rate, double price, double redemption, int frequency, int basis)
	{
		if (frequency != 1 && frequency != 2 && frequency != 4)
		{
			return ErrorCode.InvalidNumber;
		}
		if (rate < 0.0 || price <= 0.0 || redemption <= 0.0 || settlement >= maturity)
		{
			return ErrorCode.InvalidNumber;
		}
		if (basis < 0 || basis > 4)
		{
			return ErrorCode.InvalidNumber;
		}
		double count = (double)CouponCount(settlement, maturity, frequency, basis);
		System.DateTime previous = (System.DateTime)PreviousCouponDateChecked(settlement, maturity, frequency, basis);
		double accruedDays = DayCount(previous, settlement, 1, basis);
		double periodDays = (double)CouponDaysForward(settlement, maturity, frequency, basis);
		double daysToRedemption = periodDays - accruedDays;
		if (count <= 1.0)
		{
			double priceValue = price;
			// Example: redemption 100, rate 0.06, frequency 2, price 99 and A/E 0.5 give gain 1 +
			// 0.03 - (0.99 + 0.015) = 0.025 and cost 1.005. With DSR = E / 2, the yield is 0.025 /
			// 1.005 * 2 * 2 = 0.0995.
			double gain = redemption / 100.0 + rate / frequency - (priceValue / 100.0 + accruedDays / periodDays * rate / frequency);
			double cost = priceValue / 100.0 + accruedDays / periodDays * rate / frequency;
			return gain / cost * frequency * periodDays / daysToRedemption;
		}
		// The (int) cast drops any fraction of redemption before it reaches the solver.
		PriceSolver solver = new PriceSolver(settlement, maturity, rate, (int)redemption, frequency, basis, price, 0.05);
		object result = solver.Solve(0.05);
		if (result is ErrorCode)
		{
			return ErrorCode.NotConverged;
		}
		return result;
	}

	/// <summary>
	/// Weighted average time of the cash flows. Coupons fall at times period - 1 + fraction and 100
	/// at the last time, each weighted by its present value at factor per period. The average in
	/// periods is divided by frequency to give years, and also by factor for the modified form. The
	/// casts read numbers because both callers check the same conditions as the coupon helpers.
	/// </summary>
	private static double ComputeDuration(System.DateTime settlement, System.DateTime maturity, double coupon, double yield, int frequency, int basis, bool modified)
	{
		double daysFromStart = (double)CouponDaysAdjusted(settlement, maturity, frequency, basis);
		double periodDays = (double)CouponDaysForward(settlement, maturity, frequency, basis);
		double count = (double)CouponCount(settlement, maturity, frequency, basis);
		double daysToNext = periodDays - daysFromStart;
		double fraction = daysToNext / periodDays;
		double lastTime = fraction + count - 1.0;
		double factor = yield / frequency + 1.0;
		double discount = System.Math.Pow(factor, lastTime);
		double weightedRedemption = lastTime * 100.0 / discount;
		double redemptionValue = 100.0 / discount;
		double weightedSum = 0.0;
		double valueSum = 0.0;
		for (int period = 1; period <= count; period++)
		{
			double time = period - 1 + fraction;
			double periodDiscount = System.Math.Pow(factor, time);
			double cashFlow = 100.0 * coupon / frequency / periodDiscount;
			weightedSum += cashFlow * time;
			valueSum += cashFlow;
		}
		double weighted = weightedRedemption + weightedSum;
		double total = redemptionValue + valueSum;
		if (modified)
		{
			// Example: one remaining payment at fraction 0.5 has a weighted time of 0.5 periods;
			// with frequency 2 that is 0.25 years.
			return weighted / total / frequency / factor;
		}
		return weighted / total / frequency;
	}

	/// <summary>
	/// Returns InvalidNumber for a bad frequency, settlement not before maturity, or basis outside
	/// 0 to 4. Otherwise it returns the boxed date.
	/// </summary>
	internal static object PreviousCouponDateChecked(System.DateTime settlement, System.DateTime maturity, int frequency, int basis)
	{
		if (frequency != 1 && frequency != 2 && frequency != 4)
		{
			return ErrorCode.InvalidNumber;
		}
		if (settlement >= maturity || basis < 0 || basis > 4)
		{
			return ErrorCode.InvalidNumber;
		}
		return PreviousCouponDate(settlement, maturity, frequency, basis);
	}

	/// <summary>
	/// Same checks as PreviousCouponDateChecked, returning the coupon date that closes settlement's
	/// period.
	/// </summary>
	internal static object NextCouponDateChecked(System.DateTime settlement, System.DateTime maturity, int frequency, int basis)
	{
		if (frequency != 1 && frequency != 2 && frequency != 4)
		{
			return ErrorCode.InvalidNumber;
		}
		if (settlement >= maturity || basis < 0 || basis > 4)
		{
			return ErrorCode.InvalidNumber;
		}
		return NextCouponDate(settlement, maturity, frequency, basis);
	}

	/// <summary>
	/// Counts the coupons left after settlement: the months from the opening coupon date of
	/// settlement's period to maturity, times frequency / 12. Example: settlement 10 Mar 2024,
	/// maturity 15 Jan 2026 and frequency 2 give the opening date 15 Jan 2024, 24 months and 4
	/// coupons.
	/// </summary>
	internal static object CouponCount(System.DateTime settlement, System.DateTime maturity, int frequency, int basis)
	{
		if (frequency != 1 && frequency != 2 && frequency != 4)
		{
			return ErrorCode.InvalidNumber;
		}
		if (settlement >= maturity || basis < 0 || basis > 4)
		{
			return ErrorCode.InvalidNumber;
		}
		System.DateTime previous = PreviousCouponDate(settlement, maturity, frequency, basis);
		double months = (maturity.Year - previous.Year) * 12 + (maturity.Month - previous.Month);
		return months * frequency / 12.0;
	}

	/// <summary>
	/// Future value of a present amount plus a level payment. Type 1 places payments at the start
	/// of each period, so each grows by one more period. Rate zero reduces to -presentValue -
	/// payment * periods, so positive inputs give a negative result.
	/// </summary>
	internal static double FutureValue(double rate, double periods, double payment, double presentValue, double type)
	{
		if (rate != 0.0)
		{
			double growth = PowerHelper.Power(1.0 + rate, periods);
			double result = -presentValue * growth;
			result -= payment * (1.0 + type * rate) * (growth - 1.0) / rate;
			return result;
		}
		return -presentValue - payment * periods;
	}

	/// <summary>
	/// Present value of a level payment and a future amount. If (1 + rate)^periods overflows to
	/// infinity, the future-value term vanishes and the limit -payment * (1 + rate * type) / rate
	/// is returned.
	/// </summary>
	internal static double PresentValue(double rate, double periods, double payment, double futureValue, double type)
	{
		if (rate != 0.0)
		{
			double result = -futureValue;
			double growth = System.Math.Pow(1.0 + rate, periods);
			if (!double.IsInfinity(growth))
			{
				result -= payment * (1.0 + type * rate) * ((growth - 1.0) / rate);
				result /= growth;
				return result;
			}
			return -payment * (1.0 + rate * type) / rate;
		}
		return -futureValue - payment * periods;
	}

	/// <summary>
	/// Principal part of the payment in a given period, found by walking the amortisation. Each
	/// step adds interest on the balance plus the payment to the balance. Type 1 applies the first
	/// payment at once and walks one step fewer, so period 1 returns the whole payment. The loop
	/// compares an int with a double period, so a fractional period such as 2.5 walks 3 steps.
	/// </summary>
	internal static double PrincipalPayment(double rate, double period, double periods, double presentValue, double futureValue, double type)
	{
		double payment = Payment(rate, periods, presentValue, futureValue, type);
		double principal = payment;
		if (type == 1.0)
		{
			period--;
			presentValue += payment;
		}
		for (int current = 0; current < period; current++)
		{
			double interest = presentValue * rate;
			principal = payment + interest;
			presentValue += principal;
		}
		return principal;
	}

	/// <summary>
	/// Same walk as PrincipalPayment, returning the interest of the last step with its sign
	/// flipped. With type 1 and period 1, no step runs and the result is zero.
	/// </summary>
	internal static double InterestPayment(double rate, double period, double periods, double presentValue, double futureValue, double type)
	{
		double payment = Payment(rate, periods, presentValue, futureValue, type);
		double interest = 0.0;
		if (type == 1.0)
		{
			period--;
			presentValue += payment;
		}
		for (int current = 0; current < period; current++)
		{
			interest = presentValue * rate;
			double principal = payment + interest;
			presentValue += principal;
		}
		return -interest;
	}

	/// <summary>
	/// Level payment per period. An infinite growth factor falls back to the limit -presentValue *
	/// rate / (1 + rate * type). Rate zero splits presentValue + futureValue evenly: 10 periods and
	/// present value 1000 give -100.
	/// </summary>
	internal static double Payment(double rate, double periods, double presentValue, double futureValue, double type)
	{
		if (rate != 0.0)
		{
			double growth = System.Math.Pow(1.0 + rate, periods);
			if (!double.IsInfinity(growth))
			{
				double result = -futureValue;
				return (result - presentValue * growth) / ((1.0 + type * rate) * ((growth - 1.0) / rate));
			}
			return -presentValue * rate / (1.0 + rate * type);
		}
		return -(futureValue + presentValue) / periods;
	}

	/// <summary>
	/// When presentValue + futureValue + payment * periods is exactly zero, a zero rate already
	/// balances the cash flows and is returned without calling the solver.
	/// </summary>
	internal static object SolveForRate(double periods, double payment, double presentValue, double futureValue, double type, double guess)
	{
		if (presentValue + futureValue + payment * periods == 0.0)
		{
			return 0.0;
		}
		BondSolver solver = new BondSolver();
		return solver.Solve(periods, payment, presentValue, futureValue, type, guess);
	}

	/// <summary>
	/// Solves the annuity relation for the number of periods, as a logarithm in base 1 + rate. Rate
	/// zero instead gives -(presentValue + futureValue) / payment.
	/// </summary>
	internal static double NumberOfPeriods(double rate, double payment, double presentValue, double futureValue, double type)
	{
		if (rate == 0.0)
		{
			return -(presentValue + futureValue) / payment;
		}
		double ratio = (payment * (1.0 + rate * type) / rate - futureValue) / (presentValue + payment * (1.0 + rate * type) / rate);
		return System.Math.Log(ratio, 1.0 + rate);
	}

	/// <summary>
	/// Fixed-rate declining depreciation for one period. The rate 1 - (salvage / cost)^(1 / life)
	/// is rounded to three decimals. The first period is prorated by month / 12, middle periods
	/// charge rate times the value left, and a period past life takes the remaining (12 - month) /
	/// 12 share. Example: cost 1,000,000, salvage 100,000, life 6 and month 7 give rate 0.319 and a
	/// first charge of 186,083.33.
	/// </summary>
	internal static object RateFromPrice(double cost, double salvage, double life, double period, double month)
	{
		if (period > life + 1.0)
		{
			return ErrorCode.InvalidNumber;
		}
		if (period > life && month == 12.0)
		{
			return ErrorCode.InvalidNumber;
		}
		if (cost == 0.0)
		{
			return 0.0;
		}
		double rate = 1.0 - System.Math.Pow(salvage / cost, 1.0 / life);
		rate = System.Math.Floor(rate * 1000.0 + 0.5) / 1000.0;
		double total = cost * rate * month / 12.0;
		// A period of 1 or less scales the first charge linearly, so period 0 returns 0.
		if (period <= 1.0)
		{
			return total * period;
		}
		// Builds the total charged through period - 1. The loop starts at 2 because the first
		// charge is already in total.
		for (int current = 2; current < period; current++)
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
	/// Declining-balance charge for one period at rate factor / life. Each charge is capped so the
	/// value stays above salvage. A fractional period is rounded to a whole one, and the last
	/// charge is reduced by the distance to it. Example: cost 2400, salvage 300, life 10, factor 2
	/// and period 1 give min(480, 2100) = 480.
	/// </summary>
	internal static object PriceFromYield(double cost, double salvage, double life, double period, double factor)
	{
		if (period >= life + 1.0)
		{
			return ErrorCode.InvalidNumber;
		}
		double rate = factor / life;
		double total = 0.0;
		double amount = 0.0;
		// Adding 0.5 before the cast rounds halves up for non-negative periods: 2.5 becomes 3 and
		// 2.4 becomes 2.
		int whole = (int)(period + 0.5);
		for (int current = 1; current <= whole; current++)
		{
			amount = System.Math.Min((cost - total) * rate, cost - total - salvage);
			total += amount;
		}
		return amount - amount * System.Math.Abs(period - whole);
	}

	/// <summary>
	/// Sums the declining-balance charges for periods after startPeriod through endPeriod, each
	/// capped at the value above salvage. Unless noSwitch is set, each period takes the larger of
	/// that charge and straight-line depreciation of the rest over the remaining life. An endPeriod
	/// past life + 1 returns 0. A fractional endPeriod is rounded to a whole one, and (whole -
	/// endPeriod) of the last charge is removed.
	/// </summary>
	internal static double DecliningBalanceBetween(double cost, double salvage, double life, double startPeriod, double endPeriod, double factor, bool noSwitch)
	{
		if (endPeriod > life + 1.0)
		{
			return 0.0;
		}
		double rate = factor / life;
		double total = 0.0;
		double sum = 0.0;
		double amount = 0.0;
		int whole = (int)(endPeriod + 0.5);
		for (int current = 1; current <= whole; current++)
		{
			amount = System.Math.Min((cost - total) * rate, cost - total - salvage);
			if (!noSwitch)
			{
				// Max with 1 keeps the divisor at least 1 in periods at or past the end of life.
				double straightLine = (cost - total - salvage) / System.Math.Max(life - current + 1.0, 1.0);
				amount = System.Math.Max(amount, straightLine);
			}
			if (startPeriod < current)
			{
				sum += amount;
			}
			total += amount;
		}
		return sum - amount * (whole - endPeriod);
	}

	/// <summary>
	/// Discount rate of a security: (1 - price / redemption), annualised by yearDays / days.
	/// Example: price 97.5, redemption 100 and 90 days on a 360 basis give 0.025 * 4 = 0.1.
	/// </summary>
	internal static object AccruedRatioOfYear(System.DateTime settlement, System.DateTime maturity, double price, double redemption, int basis)
	{
		if (price <= 0.0 || redemption <= 0.0 || basis < 0 || basis > 4)
		{
			return ErrorCode.InvalidNumber;
		}
		if (settlement >= maturity)
		{
			return ErrorCode.InvalidNumber;
		}
		double yearDays = YearBasis(settlement, maturity, basis);
		double days = DayCount(settlement, maturity, 1, basis);
		double discount = 1.0 - price / redemption;
		return discount * yearDays / days;
	}

	/// <summary>
	/// Reads the fractional part of dollar as a count of 1 / fraction units written in decimal
	/// digits. The scale is the power of ten with enough digits for fraction, so 16 needs 100.
	/// Example: 1.02 with fraction 16 gives 1 + 0.02 / 16 * 100 = 1.125.
	/// </summary>
	internal static object DollarDecimal(double dollar, double fraction)
	{
		if (fraction < 0.0)
		{
			return ErrorCode.InvalidNumber;
		}
		if (fraction == 0.0)
		{
			return ErrorCode.DivisionByZero;
		}
		// The int cast truncates toward zero and % keeps the sign of dollar, so negative prices
		// split the same way.
		double whole = (int)dollar;
		double remainder = dollar % 1.0;
		return whole + remainder / fraction * System.Math.Pow(10.0, System.Math.Ceiling(System.Math.Log10(fraction)));
	}

	/// <summary>
	/// Inverse of DollarDecimal: 1.125 with fraction 16 gives 1 + 0.125 * 16 / 100 = 1.02.
	/// </summary>
	internal static object DollarFraction(double dollar, double fraction)
	{
		if (fraction < 0.0)
		{
			return ErrorCode.InvalidNumber;
		}
		if (fraction == 0.0)
		{
			return ErrorCode.DivisionByZero;
		}
		double whole = (int)dollar;
		double remainder = dollar % 1.0;
		return whole + remainder * fraction / System.Math.Pow(10.0, System.Math.Ceiling(System.Math.Log10(fraction)));
	}

	/// <summary>
	/// Effective annual rate from a nominal rate compounded periods times a year. Example: 0.0525
	/// quarterly gives 1.013125^4 - 1 = 0.05354.
	/// </summary>
	internal static object EffectiveRate(double nominalRate, int periods)
	{
		if (nominalRate <= 0.0 || periods < 1)
		{
			return ErrorCode.InvalidNumber;
		}
		return System.Math.Pow(1.0 + nominalRate / periods, periods) - 1.0;
	}

	/// <summary>
	/// Nominal rate whose compounding over periods gives effectiveRate; it inverts EffectiveRate.
	/// </summary>
	internal static object NominalRate(double effectiveRate, int periods)
	{
		if (effectiveRate <= 0.0 || periods < 1)
		{
			return ErrorCode.InvalidNumber;
		}
		double growth = System.Math.Pow(effectiveRate + 1.0, 1.0 / periods);
		return (growth - 1.0) * periods;
	}

	/// <summary>
	/// Simple annual rate earned: (redemption - investment) / investment, scaled by yearDays /
	/// days.
	/// </summary>
	internal static object InterestRate(System.DateTime settlement, System.DateTime maturity, double investment, double redemption, int basis)
	{
		if (investment <= 0.0 || redemption <= 0.0 || basis < 0 || basis > 4)
		{
			return ErrorCode.InvalidNumber;
		}
		if (settlement >= maturity)
		{
			return ErrorCode.InvalidNumber;
		}
		double yearDays = YearBasis(settlement, maturity, basis);
		double days = DayCount(settlement, maturity, 1, basis);
		return (redemption - investment) / investment * yearDays / days;
	}

	/// <summary>
	/// Amount received at maturity for a discounted investment: investment / (1 - discount * days /
	/// yearDays). Example: 1,000,000 at discount 0.0575 over 180 days on a 360 basis gives
	/// 1,000,000 / 0.97125 = 1,029,601.03.
	/// </summary>
	internal static object AmountReceived(System.DateTime settlement, System.DateTime maturity, double investment, double discount, int basis)
	{
		if (investment <= 0.0 || discount <= 0.0 || basis < 0 || basis > 4)
		{
			return ErrorCode.InvalidNumber;
		}
		if (settlement >= maturity)
		{
			return ErrorCode.InvalidNumber;
		}
		double yearDays = YearBasis(settlement, maturity, basis);
		double days = DayCount(settlement, maturity, 1, basis);
		double discountPart = discount * days / yearDays;
		return investment / (1.0 - discountPart);
	}

	/// <summary>
	/// Compounds principal by each rate in order; an empty array returns principal unchanged.
	/// Example: 1 with 0.09, 0.11 and 0.1 gives 1.33089.
	/// </summary>
	internal static double CompoundGrowth(double principal, double[] rates)
	{
		foreach (double rate in rates)
		{
			principal *= 1.0 + rate;
		}
		return principal;
	}

	/// <summary>
	/// Total interest paid from startPeriod through endPeriod, found by the same amortisation walk
	/// as InterestPayment and returned negated. Type 1 applies the first payment before any
	/// interest and starts the walk at period 2, since period 1 carries no interest. endPeriod is
	/// truncated to a whole period.
	/// </summary>
	internal static double CumulativeValue(double rate, double periods, double presentValue, double startPeriod, double endPeriod, double type)
	{
		double total = 0.0;
		double payment = Payment(rate, periods, presentValue, 0.0, type);
		int current = 1;
		if (type == 1.0)
		{
			presentValue += payment;
			current++;
		}
		for (; current <= (int)endPeriod; current++)
		{
			double interest = presentValue * rate;
			double principal = payment + interest;
			presentValue += principal;
			if (startPeriod <= current)
			{
				total += interest;
			}
		}
		return -total;
	}

	/// <summary>
	/// Interest for one period when principal is repaid in equal parts: the balance after period
	/// repayments times rate, negated. Example: rate 0.1, period 1, periods 3 and 8,000,000 give
	/// -(8,000,000 - 2,666,666.67) * 0.1 = -533,333.33.
	/// </summary>
	internal static double ValueAtRate(double rate, double period, double periods, double presentValue)
	{
		double step = presentValue / periods;
		return -(presentValue - step * period) * rate;
	}

	/// <summary>
	/// Total principal over the span. It takes the level payments for the span and subtracts the
	/// negative cumulative interest, leaving the principal part with the payment's sign.
	/// </summary>
	internal static double ReturnFromRate(double rate, double periods, double presentValue, double startPeriod, double endPeriod, double type)
	{
		double interest = CumulativeValue(rate, periods, presentValue, startPeriod, endPeriod, type);
		return (endPeriod - startPeriod + 1.0) * Payment(rate, periods, presentValue, 0.0, type) - interest;
	}

	/// <summary>
	/// Present value of the flows, with the first flow discounted one period. Example: rate 0.1 and
	/// flows 100 and 110 give 100 / 1.1 + 110 / 1.21 = 181.82.
	/// </summary>
	internal static double SumWeightedFlows(double rate, double[] values)
	{
		double discount = rate + 1.0;
		double sum = 0.0;
		for (int i = 0; i < values.Length; i++)
		{
			sum += values[i] / discount;
			discount *= rate + 1.0;
		}
		return sum;
	}

	/// <summary>
	/// Modified internal rate of return. Positive flows are compounded to the end at reinvestRate,
	/// and negative flows are discounted to the start at financeRate. The rate is the root of their
	/// ratio over length - 1 periods. Zero flows count as positive.
	/// </summary>
	internal static object SolveIrrOfSeries(double[] values, double financeRate, double reinvestRate)
	{
		int negatives = 0;
		for (int i = 0; i < values.Length; i++)
		{
			if (values[i] < 0.0)
			{
				negatives++;
			}
		}
		// Flows that are all of one sign give DivisionByZero. This also rules out arrays of fewer
		// than two values, so length - 1 below is at least 1.
		if (negatives == 0 || negatives == values.Length)
		{
			return ErrorCode.DivisionByZero;
		}
		// Both arrays keep the full length, with zeros at the other sign's positions, so each flow
		// stays in its own period.
		double[] positive = new double[values.Length];
		double[] negative = new double[values.Length];
		int positiveIndex = 0;
		int negativeIndex = 0;
		for (int i = 0; i < values.Length; i++)
		{
			if (values[i] < 0.0)
			{
				negative[i] = values[i];
			}
			else
			{
				positive[i] = values[i];
			}
		}
		// SumWeightedFlows discounts from period 1. Multiplying by (1 + r)^n moves the positive
		// flows to the last period, and multiplying the negatives by (1 + r) moves them to period
		// 0. The minus sign makes the ratio positive.
		double futurePositive = -SumWeightedFlows(reinvestRate, positive) * System.Math.Pow(1.0 + reinvestRate, positive.Length);
		double presentNegative = SumWeightedFlows(financeRate, negative) * (1.0 + financeRate);
		return System.Math.Pow(futurePositive / presentNegative, 1.0 / (values.Length - 1)) - 1.0;
	}
}

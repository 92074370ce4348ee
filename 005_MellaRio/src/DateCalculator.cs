/*
 * Static date helpers: one finds a month-end from a DateTime, and the others turn serial numbers
 * into DateTime values through DateConverter3.atxt with the use1904 flag, then compute a 30/360
 * day count or an average year length. The methods share no state.
 */
using System;

internal class DateCalculator
{
  /// <summary>
  /// Returns the last day of the month lying months after date's month: it takes the first of the
  /// next month, shifts by months and steps back one day, so 2021-01-15 with 1 gives 2021-02-28.
  /// </summary>
  public static DateTime EndOfMonthOffset(DateTime date, int months)
  {
    DateTime dateTime;
    if (date.Month != 12)
      dateTime = new DateTime(date.Year, date.Month + 1, 1);
    else
      dateTime = new DateTime(date.Year + 1, 1, 1);
    return dateTime.AddMonths(months).AddDays(-1.0);
  }

  internal static double Days360(double startSerial, double endSerial, bool european, bool use1904)
  {
    double days = 0.0;
    if (startSerial == 60.0)
    {
      ++startSerial;
      ++days;
    }
    DateTime startDate = DateConverter3.atxt(startSerial, use1904);
    DateTime endDate = DateConverter3.atxt(endSerial, use1904);
    bool endIsLeapDay = false;
    if (endDate.Day == 29 && endDate.Month == 2 && DateTime.IsLeapYear(endDate.Year))
      endIsLeapDay = true;
    int years = endDate.Year - startDate.Year;
    // Whole years count 360 each. End moves into start's year, and if it then falls before start,
    // one year fewer is counted and end moves on a year. For example, 2020-06-10 to 2022-03-05
    // gives 360, then 65 + 200, for 625.
    endDate = endDate.AddYears(startDate.Year - endDate.Year);
    if (endDate < startDate)
    {
      endDate = endDate.AddYears(1);
      days += (double) (360 * (years - 1));
      if (endIsLeapDay)
        ++days;
    }
    else
    {
      days += (double) (360 * years);
      if (endIsLeapDay && !DateTime.IsLeapYear(endDate.Year))
        ++days;
    }
    if (endDate.Year > startDate.Year)
    {
      days += (double) ((endDate.Month - 1) * 30);
      days += (double) endDate.Day;
      if (endDate.Day == 31)
      {
        if (european)
          --days;
        else if (startDate.Day == 30 || startDate.Day == 31)
          --days;
      }
      days += (double) ((13 - startDate.Month) * 30 - startDate.Day);
      if (startDate.Day == 31)
        ++days;
      return days;
    }
    days += (double) ((endDate.Month - startDate.Month) * 30 + endDate.Day - startDate.Day);
    switch (startDate.Day)
    {
      case 28:
        // In US mode, a non-leap February 28 start counts as day 30.
        if (!european && startDate.Month == 2 && startDate.Year != 1900 && !DateTime.IsLeapYear(startDate.Year))
          days -= 2.0;
        break;
      case 29:
        if (!european && startDate.Month == 2 && DateTime.IsLeapYear(startDate.Year))
          --days;
        break;
      case 31:
        ++days;
        break;
    }
    if (endDate.Day == 31)
    {
      if (european)
        --days;
      else if (startDate.Day == 30 || startDate.Day == 31)
        --days;
    }
    return days;
  }

  internal static double YearFractionActual(double startSerial, double endSerial, bool use1904)
  {
    // Averages the lengths of the calendar years from start's year through end's, ignoring month
    // and day: 2019 to 2020 gives 731 / 2 = 365.5.
    DateTime dateTime1 = DateConverter3.atxt(startSerial, use1904);
    DateTime dateTime2 = DateConverter3.atxt(endSerial, use1904);
    int year1 = dateTime1.Year;
    int year2 = dateTime2.Year;
    int yearCount = year2 - year1 + 1;
    DateTime firstDay = new DateTime(year1, 1, 1);
    DateTime afterLastDay = new DateTime(year2 + 1, 1, 1);
    TimeSpan timeSpan = afterLastDay - firstDay;
    int totalDays = (int) timeSpan.TotalDays;
    return (double) totalDays / (double) yearCount;
  }
}

/*
 * Converts between Excel-style serial day numbers and DateTime values in both directions,
 * honouring a 1904 flag, and recognises error strings. ToDateTime shifts the serial and hands it
 * to DateTime.FromOADate. FromDateTime subtracts reference dates held in EpochDates and returns -1
 * when the result would be negative. IsErrorValue builds a shared lookup table in FormatTables on
 * first use.
 */
using System;
using System.Collections.Generic;

internal class ExcelValueConverter
{
  /// <summary>
  /// Serials above the threshold return DateTime.MaxValue; for example, 30 without the 1904 flag
  /// becomes 31 before FromOADate.
  /// </summary>
  public static DateTime ToDateTime(double value, bool use1904)
  {
    if (value > 2958465.99999998)
      return DateTime.MaxValue;
    if (use1904)
      value += 1462.0;
    if (value < 60.0)
      ++value;
    return DateTime.FromOADate(value);
  }

  public static double FromDateTime(DateTime date, bool use1904)
  {
    if (use1904)
    {
      TimeSpan timeSpan1904 = date - EpochDates.kno;
      double totalDays = timeSpan1904.TotalDays;
      if (totalDays < 0.0)
        return -1.0;
      return totalDays;
    }
    TimeSpan remaining = DateTime.MaxValue - date;
    if (remaining.TotalDays < 0.0)
      return -1.0;
    TimeSpan sinceLeapDay = date - EpochDates.knn;
    TimeSpan timeSpan;
    // Which reference date is subtracted depends on whether date falls after EpochDates.knn.
    if (sinceLeapDay.TotalDays > 0.0)
      timeSpan = date - EpochDates.knp;
    else
      timeSpan = date - EpochDates.knq;
    if (timeSpan.TotalDays < 0.0)
      return -1.0;
    double days = timeSpan.TotalDays;
    if (date.Year == 1900 && date.Month == 3 && date.Day == 1)
      ++days;
    return days;
  }

  internal static bool IsErrorValue(string value)
  {
    int errorCode;
    switch (value)
    {
      case null:
        return false;
      case "":
        return false;
      default:
        if (value[0] != '#')
          return false;
        // The table is built once and reused by later calls.
        if (FormatTables.azjj == null)
        {
          Dictionary<string, int> errorCodes = new Dictionary<string, int>(7);
          errorCodes.Add("#ERROR0", 0);
          errorCodes.Add("#ERROR1", 1);
          errorCodes.Add("#ERROR2", 2);
          errorCodes.Add("#ERROR3", 3);
          errorCodes.Add("#ERROR4", 4);
          errorCodes.Add("#ERROR5", 5);
          errorCodes.Add("#ERROR6", 6);
          FormatTables.azjj = errorCodes;
        }
        if (FormatTables.azjj.TryGetValue(value, out errorCode) && errorCode >= 0 && errorCode < 7)
          return true;
        return false;
    }
  }
}

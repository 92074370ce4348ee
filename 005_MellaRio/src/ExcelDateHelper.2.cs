/*
 * Converts between DateTime values and serial day numbers under a plain or 1904-based system, and
 * tests whether a string starting with '#' is a key in a seven-entry static lookup table.
 */
using System;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class ExcelDateHelper
{
   internal static bool IsErrorText (string str)
   {
       if (str == null || str.Length == 0)
          return false;
       if (str[0] != '#')
          return false;
       // The table is built on the first call that gets past the '#' check, then cached in
       // LookupTables2.bcme for later calls.
       if (LookupTables2.bcme == null)
       {
          Dictionary<string,int> dictionary = new Dictionary<string,int>(7);
          dictionary.Add(RecordTableEnumerator.b("", 18), 0);
          dictionary.Add(RecordTableEnumerator.b("", 18), 1);
          dictionary.Add(RecordTableEnumerator.b("", 18), 2);
          dictionary.Add(RecordTableEnumerator.b("", 18), 3);
          dictionary.Add(RecordTableEnumerator.b("", 18), 4);
          dictionary.Add(RecordTableEnumerator.b("", 18), 5);
          dictionary.Add(RecordTableEnumerator.b("", 18), 6);
          LookupTables2.bcme = dictionary;
       }
       int num;
       if (!LookupTables2.bcme.TryGetValue(str, out num))
          return false;
       return num >= 0 && num <= 6;
   }

   public static DateTime FromSerialNumber (double dSerialValue, bool isCheckDate1904)
   {
       // Serials above this limit return DateTime.MaxValue and never reach FromOADate.
       if (dSerialValue > 2.95846599e+06)
          return DateTime.MaxValue;
       if (isCheckDate1904)
          dSerialValue += 1462;
       // Serials below 60 move up one day, so serial 1 becomes 2, which FromOADate maps to 1
       // January 1900; serials 59 and 60 both land on 28 February 1900.
       if (dSerialValue < 60)
          dSerialValue++;
       return DateTime.FromOADate(dSerialValue);
   }

   public ExcelDateHelper ()
   {
   }

   public static double ToSerialNumber (DateTime date, bool isCheckDate1904)
   {
       if (isCheckDate1904)
       {
          TimeSpan span1904 = date - DateConstants.ioq;
          double days1904 = span1904.TotalDays;
          // Any date before DateConstants.ioq gives -1.
          if (days1904 < 0)
             return -1;
          return days1904;
       }
       TimeSpan date2 = DateTime.MaxValue - date;
       if (date2.TotalDays < 0)
          return -1;
       // Dates after DateConstants.iop are measured from ior, all others from ios.
       date2 = date - DateConstants.iop;
       if (date2.TotalDays > 0)
          date2 = date - DateConstants.ior;
       else
          date2 = date - DateConstants.ios;
       if (date2.TotalDays < 0)
          return -1;
       double num = date2.TotalDays;
       // 1 March 1900 gets one extra day on top of its span from the chosen base.
       if (date.Year == 1900 && date.Month == 3 && date.Day == 1)
          num++;
       return num;
   }
}

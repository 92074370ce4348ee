/*
 * Converts between Excel serial day numbers and DateTime, allowing for the 1904 date system, and
 * tests whether text is one of seven error strings held in a shared lookup built on first use.
 */
using System;
using System.Collections.Generic;

internal class ExcelValueHelper
{
public static DateTime ToDateTime(double initialOADate,bool isWorkBook1904)
{
 // Serials past this limit are clamped to DateTime.MaxValue instead of being converted.
 if(initialOADate > 2958465.99)
 {
  return DateTime.MaxValue;
 }
 if(isWorkBook1904)
 {
  // Shifts a 1904-system serial onto the 1900 base before the OA conversion.
  initialOADate += 1462.0;
 }
 // Below 60 the OA date runs one day behind the Excel serial, so serial 1 becomes OA date 2, which
 // is 1 January 1900.
 if(initialOADate < 60.0)
 {
  initialOADate += 1.0;
 }
 return DateTime.FromOADate(initialOADate);
}
public static double ToExcelSerial(DateTime dtValue,bool isWorkBook1904)
{
 if(isWorkBook1904)
 {
  TimeSpan span1904=dtValue - DateConstants.jkl;
  double result=span1904.TotalDays;
  if(result < 0.0)
  {
   // Dates before the 1904 base give -1.
   return -1.0;
  }
  return result;
 }
 TimeSpan timeSpan=DateTime.MaxValue - dtValue;
 if(timeSpan.TotalDays < 0.0)
 {
  return -1.0;
 }
 // The base date is chosen by which side of jkk the value falls on.
 timeSpan=dtValue - DateConstants.jkk;
 if(timeSpan.TotalDays > 0.0)
 {
  timeSpan=dtValue - DateConstants.jkm;
 }
 else
 {
  timeSpan=dtValue - DateConstants.jkn;
 }
 if(timeSpan.TotalDays < 0.0)
 {
  return -1.0;
 }
 double days=timeSpan.TotalDays;
 // Only 1 March 1900 gets the extra day.
 if(dtValue.Year == 1900 && dtValue.Month == 3 && dtValue.Day == 1)
 {
  days += 1.0;
 }
 return days;
}
internal static bool IsErrorText(string value)
{
const int key=3;
 // Null, empty or text without a leading '#' returns false without touching the lookup.
 if(value == null || value.Length == 0 || value[0] != '#')
 {
  return false;
 }
 // The dictionary is built on the first call and reused afterwards through LookupTables.azuc.
 if(LookupTables.azuc == null)
 {
  Dictionary<string,int> errorCodes=new Dictionary<string,int>(7);
  errorCodes.Add(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("",key),0);
  errorCodes.Add(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("",key),1);
  errorCodes.Add(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("",key),2);
  errorCodes.Add(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("",key),3);
  errorCodes.Add(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("",key),4);
  errorCodes.Add(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("",key),5);
  errorCodes.Add(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("",key),6);
  LookupTables.azuc=errorCodes;
 }
 int num2;
 if(LookupTables.azuc.TryGetValue(value,out num2))
 {
  switch (num2)
  {
  case 0:
  case 1:
  case 2:
  case 3:
  case 4:
  case 5:
  case 6:
   return true;
  }
 }
 return false;
}
}

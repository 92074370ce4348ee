/*
 * Evaluates date and number-formatting spreadsheet functions for one formula node. Most methods
 * first check the argument count, then evaluate argument subtrees through EvaluateNode against the
 * current cell. Results are converted through ValueConverter using the context's 1904-date option,
 * and a failed conversion is returned as the result. A wrong argument count throws a
 * RecordException built from the sheet name and cell address. EvaluateEdate and EvaluateWorkDays
 * share EvaluateNumericArgument and EvaluateOptionalArgument to turn arguments into DateTime
 * values and plain numbers, and two methods map array arguments element by element into jagged
 * arrays.
 */
using System;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator2
{
/// <summary>
/// Computes the fraction of a year between two date serials under day-count basis 0 to 4. Any
/// conversion result that is not a double is returned unchanged, and swapping the two dates never
/// changes the result.
/// </summary>
private object EvaluateYearFraction(FormulaNode node, CellValue8 cell)
// 如果 start_date比 end_date 大, 将交换两个参数的位置
{
// Two or three arguments are accepted, and a missing basis stays 0.
if (node.GetArguments() == null || node.GetArguments().Count < 2 || node.GetArguments().Count > 3)
throw new RecordException(ErrorCode.WrongArgumentCount, New.rar(x.l, Res.P) + cell.Sheet().GetWorksheet().GetName() + New.rar(x.l, Res.P) + cell.ToAddress());
object int_start_date = null;
double start_date = 0;
object int_end_date = null;
double end_date = 0;
int_start_date = this.EvaluateNode((FormulaNode)node.GetArguments()[0], cell);
int_start_date = ValueConverter.ToDateSerial(int_start_date, this.Context.GetOptions().IsDate1904(), this.Context.GetOptions().UseLegacyDates());
if (int_start_date is double)
{
start_date = (double)int_start_date;
}
else
{
return int_start_date;
}
// Dropping the time part means a start of 45000.75 and an end of 45001.2 count as exactly one day
// apart.
start_date = Math.Floor(start_date);
int_end_date = this.EvaluateNode((FormulaNode)node.GetArguments()[1], cell);
int_end_date = ValueConverter.ToDateSerial(int_end_date, this.Context.GetOptions().IsDate1904(), this.Context.GetOptions().UseLegacyDates());
if (int_end_date is double)
{
end_date = (double)int_end_date;
}
else
{
return int_end_date;
}
end_date = Math.Floor(end_date);
int basis = 0;
if (node.GetArguments().Count == 3)
{
FormulaNode formulaPart = (FormulaNode)node.GetArguments()[2];
object fpRes = this.EvaluateNode(formulaPart, cell);
fpRes = ValueConverter.ToNumber(fpRes, this.Context.GetOptions().IsDate1904());
if (fpRes is double)
{
// The int cast truncates toward zero, so 1.9 selects basis 1, and any value outside 0 to 4 reaches
// the default branch and gives ErrorValue.Num.
basis = (int)ValueConverter4.ToDouble(fpRes);
}
else
{
return fpRes;
}
}
switch (basis)
{
// Bases 0 and 4 both pass the earlier date first to DayCountBetween and divide its count by a
// 360-day year. The boolean flag is false here and true for basis 4.
case 0:
// 0（或忽略）：US（NASD）30/360
if (start_date < end_date)
{
return DayCountConventions.DayCountBetween(start_date, end_date, false, this.Context.GetOptions().IsDate1904()) / 360.0;
}
else if (start_date > end_date)
{
return DayCountConventions.DayCountBetween(end_date, start_date, false, this.Context.GetOptions().IsDate1904()) / 360.0;
}
else
{
return 0.0; // end_date = start_date, 返回值为0
}
case 1:
if (start_date < end_date)
{
// Actual days are divided by the value DayCountConventions.YearFraction returns for the ordered
// pair, so 183 days over a result of 366 gives 0.5.
return (end_date - start_date) / DayCountConventions.YearFraction(start_date, end_date, this.Context.GetOptions().IsDate1904());
}
else if (start_date > end_date)
{
return (start_date - end_date) / DayCountConventions.YearFraction(end_date, start_date, this.Context.GetOptions().IsDate1904());
}
else
{
return 0.0; // end_date = start_date, 返回值为0
}
case 2:
// Actual/360 on the absolute difference: dates 90 days apart give 0.25 whichever comes first.
return Math.Abs(start_date - end_date) / 360.0;
case 3:
// Actual/365 on the absolute difference: dates 73 days apart give 0.2.
return Math.Abs(start_date - end_date) / 365.0;
case 4:
if (start_date < end_date)
{
return DayCountConventions.DayCountBetween(start_date, end_date, true, this.Context.GetOptions().IsDate1904()) / 360.0;
}
else if (start_date > end_date)
{
return DayCountConventions.DayCountBetween(end_date, start_date, true, this.Context.GetOptions().IsDate1904()) / 360.0;
}
else
{
return 0.0; // end_date = start_date, 返回值为0
}
default:
return ErrorValue.Num;
}
}
/// <summary>
/// Returns a weekday number for a date serial, or for each element of an array argument. The
/// optional second argument, default 1, is truncated and passed to DayOfWeekNumber as the return
/// type.
/// </summary>
private object FormatArrayValues(FormulaNode node, CellValue8 cell)
{
if (node.GetArguments() == null || node.GetArguments().Count < 1 || node.GetArguments().Count > 2)
throw new RecordException(ErrorCode.WrongArgumentCount, New.rar(x.l, Res.P) + cell.Sheet().GetWorksheet().GetName() + New.rar(x.l, Res.P) + cell.ToAddress());

int returnType = 1;
if (node.GetArguments().Count > 1)
{
object typeValue = this.EvaluateNode((FormulaNode)node.GetArguments()[1], cell);
typeValue = ValueConverter.ToNumber(this.Context, typeValue, true);
if (typeValue is ErrorValue)
{
return typeValue;
}
returnType = (int)ValueConverter4.ToDouble(typeValue);
}

object dateValue = this.EvaluateNode((FormulaNode)node.GetArguments()[0], cell);
if (dateValue is Array)
{
Array tem_array = (Array)dateValue;
// Every row is sized from the first row, so the first row must be non-null and no later row may be
// longer. A null row is left as an array of nulls.
object[][] re_value_array = new object[tem_array.Length][];
Array tem_array1 = (Array)tem_array.GetValue(0);
int len = tem_array1.Length;
for (int i = 0; i < tem_array.Length; i++)
{
re_value_array[i] = new object[len];
tem_array1 = (Array)tem_array.GetValue(i);
if (tem_array1 == null)
{
continue;
}
for (int j = 0; j < tem_array1.Length; j++)
{
object item = ValueConverter.ToNumber(this.Context, tem_array1.GetValue(j), true);
if (item is ErrorValue)
{
// One unconvertible element makes the whole result that error rather than an array.
return item;
}
DateTime itemDate = DateConverter.FromSerial((double)item, this.Context.GetOptions().IsDate1904());
re_value_array[i][j] = DateCalculations.DayOfWeekNumber(returnType, itemDate);
}
}
return re_value_array;
}

dateValue = ValueConverter.ToNumber(this.Context, dateValue, true);
if (dateValue is ErrorValue)
{
return dateValue;
}
double day = (double)dateValue;
// Serials below 60 are moved down one day before conversion, so 59 becomes 58, while 60 and above
// pass unchanged. This shift happens only on the single-value path.
if (day < 60)
{
day--;
}
DateTime date = DateConverter.FromSerial(day, this.Context.GetOptions().IsDate1904());
return DateCalculations.DayOfWeekNumber(returnType, date);
}
/// <summary>
/// Evaluates one argument into a DateTime. A null result is read as serial 0, errors from
/// evaluation or from number conversion are returned unchanged, and everything else is converted
/// with the context's date system.
/// </summary>
private object EvaluateNumericArgument(FormulaNode node, CellValue8 cell)
{
object res = this.EvaluateNode(node, cell);
if (res == null)
{
return DateConverter.FromSerial(0, this.Context.GetOptions().IsDate1904());
}
if (res is ErrorValue)
{
return res;
}
res = ValueConverter.ToNumber(this.Context, res, false);
if (res is ErrorValue)
{
return res;
}
return DateConverter.FromSerial((double)res, this.Context.GetOptions().IsDate1904());
}
/// <summary>
/// Works like EvaluateNumericArgument but yields a plain number, with null read as 0.0, for use as
/// a month or day offset.
/// </summary>
private object EvaluateOptionalArgument(FormulaNode node, CellValue8 cell)
{
object res = this.EvaluateNode(node, cell);
if (res == null)
{
return 0.0;
}
if (res is ErrorValue)
{
return res;
}
return ValueConverter.ToNumber(this.Context, res, false);
}
/// <summary>
/// Shifts the start date by the second argument according to which of two function names the caller
/// passes. One name adds calendar months, and the other hands the count and optional holidays to
/// AddWorkdaysSkippingHolidays. A null or unmatched name gives null.
/// </summary>
private object EvaluateEdate(FormulaNode node, CellValue8 cell, string functionName)
{
DateTime startDate;
object dateNum = null;
int months_ = 0;
DateTime[] dateHolidays = null;
// The start argument is evaluated before the name is checked, so its error is returned even when
// the name is unknown.
object start = this.EvaluateNumericArgument((FormulaNode)node.GetArguments()[0], cell);
if (start is ErrorValue)
{
return start;
}
startDate = (DateTime)start;

if (functionName == null)
{
return null;
}

if (functionName == New.rar(x.l, Res.Common.aaod))
{
dateNum = this.EvaluateOptionalArgument((FormulaNode)node.GetArguments()[1], cell);
if (dateNum is ErrorValue)
{
return dateNum;
}
// Fractional counts are truncated, so 2.7 adds 2 months. AddMonths clamps to the last day of the
// target month, so 31 January plus 1 month lands on 28 or 29 February.
months_ = (int)ValueConverter4.ToDouble(dateNum);
return startDate.AddMonths(months_);
}

if (functionName == New.rar(x.l, Res.Common.aamk))
{
dateNum = this.EvaluateOptionalArgument((FormulaNode)node.GetArguments()[1], cell);
if (dateNum is ErrorValue)
{
return dateNum;
}
months_ = (int)ValueConverter4.ToDouble(dateNum);
dateHolidays = null;

if (node.GetArguments().Count >= 3)
{
object holiday = this.EvaluateNode((FormulaNode)node.GetArguments()[2], cell);
// The holiday argument must convert to a DateTime array, and any error from the converter is
// returned before the cast.
holiday = ValueConverter.ToDateSerial(holiday, cell, this.Context.GetOptions().IsDate1904());
if (holiday is ErrorValue)
{
return holiday;
}
dateHolidays = (DateTime[])holiday;
}
return DateCalculations.AddWorkdaysSkippingHolidays(startDate, months_, dateHolidays);
}

return null;
}
/// <summary>
/// Counts working days between the first two arguments with optional holidays, but only when the
/// node's function name matches one resource string. Otherwise it returns null, after both dates
/// have been evaluated and checked for errors.
/// </summary>
private object EvaluateWorkDays(FormulaNode node, CellValue8 cell)
{
DateTime startDate, endDate;
DateTime[] dateHolidays = null;

object start = this.EvaluateNumericArgument((FormulaNode)node.GetArguments()[0], cell);
if (start is ErrorValue)
{
return start;
}
object objreturn = this.EvaluateNumericArgument((FormulaNode)node.GetArguments()[1], cell);
if (objreturn is ErrorValue)
{
return objreturn;
}
startDate = (DateTime)start;
endDate = (DateTime)objreturn;

string strFunc = node.GetFunctionName();
if (strFunc == null)
return null;

if (strFunc != New.rar(x.l, Res.Common.aape))
return null;

dateHolidays = null;
if (node.GetArguments().Count >= 3)
{
object holiday = this.EvaluateNode((FormulaNode)node.GetArguments()[2], cell);
holiday = ValueConverter.ToDateSerial(holiday, cell, this.Context.GetOptions().IsDate1904());
if (holiday is ErrorValue)
{
return holiday;
}
dateHolidays = (DateTime[])holiday;
}
return DateCalculations.CountWorkdaysBetween(startDate, endDate, dateHolidays, this.Context.GetOptions().IsDate1904());
}
/// <summary>
/// Returns the week number of a date serial. The optional second argument, default 1, is truncated
/// to an int and passed to WeekOfYear.
/// </summary>
private object EvaluateDateValue(FormulaNode node, CellValue8 cell)
{
object h = null;
int count;
DateTime datetime;

if (node.GetArguments() == null || node.GetArguments().Count < 1 || node.GetArguments().Count > 2)
{
throw new RecordException(ErrorCode.WrongArgumentCount, New.rar(x.l, Res.P) + cell.Sheet().GetWorksheet().GetName() + New.rar(x.l, Res.P) + cell.ToAddress());
}

h = this.EvaluateNode((FormulaNode)node.GetArguments()[0], cell);
h = ValueConverter.ToNumber(this.Context, h, true);
if (h is ErrorValue)
{
return h;
}
datetime = DateConverter.FromSerial((double)h, this.Context.GetOptions().IsDate1904());
count = 1;

if (node.GetArguments().Count > 1)
{
h = this.EvaluateNode((FormulaNode)node.GetArguments()[1], cell);
h = ValueConverter.ToNumber(this.Context, h, true);
if (h is ErrorValue)
{
return h;
}
count = (int)ValueConverter4.ToDouble(h);
}

return DateCalculations.WeekOfYear(datetime, count);
}
/// <summary>
/// Extracts the date component chosen by datePart from one argument, or from each element of an
/// array argument, using the context options.
/// </summary>
private object FormatArgumentsWithArray(FormulaNode node, CellValue8 cell, int datePart)
{
if (node.GetArguments() == null || node.GetArguments().Count != 1)
throw new RecordException(ErrorCode.WrongArgumentCount, New.rar(x.l, Res.P) + cell.Sheet().GetWorksheet().GetName() + New.rar(x.l, Res.P) + cell.ToAddress());

FormulaNode argNode = (FormulaNode)node.GetArguments()[0];
object value = this.EvaluateNode(argNode, cell);

if (value is Array)
{
Array tem_array = (Array)value;
object first = tem_array.GetValue(0);
object[][] re_value_array = new object[tem_array.Length][];
// The first element sets the column count, so a scalar first element gives one column and later
// array rows must not be longer than it. Rows that are not arrays fill only column 0.
int len = 1;
if (first is Array)
{
len = ((Array)first).Length;
}
for (int i = 0; i < tem_array.Length; i++)
{
re_value_array[i] = new object[len];
object row = tem_array.GetValue(i);
if (row == null)
{
continue;
}
if (row is Array)
{
Array tem_array1 = (Array)row;
for (int j = 0; j < tem_array1.Length; j++)
{
re_value_array[i][j] = DateCalculations.ParseDatePart(datePart, tem_array1.GetValue(j), this.Context.GetOptions());
}
}
else
{
re_value_array[i][0] = DateCalculations.ParseDatePart(datePart, row, this.Context.GetOptions());
}
}
return re_value_array;
}

return DateCalculations.ParseDatePart(datePart, value, this.Context.GetOptions());
}
/// <summary>
/// Rounds the number to the requested decimal count, default 2, then formats it with a custom
/// pattern built from a resource string. The pattern includes a grouping separator unless the third
/// argument is true.
/// </summary>
private object FormatNumberText(FormulaNode node, CellValue8 cell)
{
object val = null;
FormulaNode argNode;
int decimal_count;
double tem_multiply = 0, num321 = 0;
bool no_commas = false;
StringBuilder tem_format;

if (node.GetArguments() == null || node.GetArguments().Count < 1 || node.GetArguments().Count > 3)
{
throw new RecordException(ErrorCode.WrongArgumentCount, New.rar(x.l, Res.P) + cell.Sheet().GetWorksheet().GetName() + New.rar(x.l, Res.P) + cell.ToAddress());
}
argNode = (FormulaNode)node.GetArguments()[0];
val = this.EvaluateNode(argNode, cell);
val = ValueConverter.ToNumber(val, this.Context.GetOptions().IsDate1904());
if (val is ErrorValue)
{
return val;
}

object numdecimal_v;
if (node.GetArguments().Count > 1)
{
argNode = (FormulaNode)node.GetArguments()[1];
numdecimal_v = this.EvaluateNode(argNode, cell);
// An empty decimals argument is also read as 2.
if (numdecimal_v == null)
{
numdecimal_v = 2.0;
}
else
{
numdecimal_v = ValueConverter.ToNumber(numdecimal_v, this.Context.GetOptions().IsDate1904());
if (numdecimal_v is ErrorValue)
{
return numdecimal_v;
}
}
}
else
{
numdecimal_v = 2.0;
}

decimal_count = (int)ValueConverter4.ToDouble(numdecimal_v);
// A negative count gives a fractional multiplier that rounds to the left of the point: -1 gives
// 0.1, so 1234 becomes 123.4 plus 0.5, truncated to 123, then 1230.
tem_multiply = Math.Pow(10, decimal_count);
num321 = (double)val;

// Rounding is half away from zero: with 2 decimals, 1.125 becomes 112.5 plus 0.5, truncated to
// 113, giving 1.13, and -1.125 becomes -1.13.
num321 = num321 > 0 ? Math.Truncate(num321 * tem_multiply + 0.5) / tem_multiply : Math.Truncate(num321 * tem_multiply - 0.5) / tem_multiply;

if (node.GetArguments().Count == 3)
{
argNode = (FormulaNode)node.GetArguments()[2];
object dozero_v = this.EvaluateNode(argNode, cell);
// An empty third argument makes the whole result null, while a non-boolean value keeps the
// separators.
if (dozero_v == null)
{
return null;
}
if (dozero_v is bool)
{
no_commas = (bool)dozero_v;
}
}

if (no_commas)
{
tem_format = new StringBuilder(New.rar(x.l, Res.Common.aaod));
}
else
{
tem_format = new StringBuilder(New.rar(x.l, Res.Common.aaod) + "," + New.rar(x.l, Res.Common.aaod));
}

// Fraction digits are appended only for a positive count, so a count of 0 or below formats with no
// decimal point.
if (decimal_count > 0)
{
tem_format.Append(".");
for (int i = 0; i < decimal_count; i++)
{
tem_format.Append(New.rar(x.l, Res.Common.aaod));
}
}
return num321.ToString(tem_format.ToString());
}
}

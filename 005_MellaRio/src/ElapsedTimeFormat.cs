/*
 * Writes a value measured in days as a whole count of hours, minutes or seconds, picked by the
 * unit kind given to the constructor. The count gets a sign and is left-padded with zeros up to a
 * minimum digit count.
 */
using System;
using System.Text;
internal class ElapsedTimeFormat : TextRecordBase {
private readonly double unitsPerDay;
private readonly int minimumDigits;
internal ElapsedTimeFormat(FormatContext context, string source, string text, int unitKind, int minimumDigits) : base(context, source, text) {
this.minimumDigits = minimumDigits;
switch (unitKind) {
case 0:
unitsPerDay = 24.0;
return;
case 1:
unitsPerDay = 1440.0;
return;
case 2:
unitsPerDay = 86400.0;
return;
}
// Any unit kind other than 0, 1 or 2 counts whole days.
unitsPerDay = 1.0;
}
public override bool IsNumeric {
get {
return true;
}
}
public override bool IsFixedWidth {
get {
return false;
}
}
protected override void FormatValue(ExportOptions options, DateTime date, double value, StringBuilder builder) {
int units;
// Only seconds (86400 per day) pass this test, and they round half away from zero, so 0.5 days
// gives 43200. Hours and minutes round to whole milliseconds and then truncate toward zero, so
// 1.99 days in hours gives 47.
if (unitsPerDay > 72000.0) {
if (value < 0.0) {
units = (int)(value * unitsPerDay - 0.5);
} else {
units = (int)(value * unitsPerDay + 0.5);
}
} else {
units = (int)(Math.Round(value * 86400000.0, 0) / 86400000.0 * unitsPerDay);
}
string numStr = Math.Abs(units).ToString();
if (units < 0) {
builder.Append('-');
}
// Zeros go after the sign, so -5 with two minimum digits gives -05.
for (int length = numStr.Length; length < minimumDigits; length++) {
builder.Append('0');
}
builder.Append(numStr);
}
}

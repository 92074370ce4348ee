/*
 * Rounds a number to a fixed count of significant mantissa digits, finds the decimal separator and
 * exponent marker in formatted text, and parses the exponent part of a scientific pattern into a
 * FormatBuffer. The pattern parser sets anmb from FormatHelper.acml() and resets anmc, and the
 * other two methods read both fields, so the pattern has to be parsed first.
 */
using System;

internal class ScientificFormatter : FormatterBase {
internal ScientificFormatter(FormatContext2 context, string pattern) : base(context, pattern) {
}
protected override double __n5feceb66ffc86f38d952786c(double value) {
// Zero returns at once, because Log10(0) is negative infinity and would break the exponent step.
if (value == 0d) {
return 0d;
}
bool negative = false;
if (value < 0d) {
negative = true;
value = -value;
}
// For 1234.5 the exponent is 3 and the scale is 1000, so ztq rounds the mantissa 1.2345 to anmb
// digits before it is scaled back.
int exponent = (int)Math.Floor(Math.Log10(value));
double scale = Math.Pow(10d, (double)exponent);
value /= scale;
value += 5e-15;
value = MathHelper2.ztq(value, anmb);
value *= scale;
if (negative) {
return -value;
}
return value;
}
protected override char[] __n5feceb66ffc86f38d952786c(char[] text, int[] positions, int[] kinds) {
// The value -1 means no separator has been found yet. A separator found before the E gives kind 1;
// otherwise the E position is used instead, with kind 0.
positions[1] = -1;
for (int index = 0; index < text.Length; index++) {
if (text[index] == aeus()) {
positions[1] = index;
kinds[1] = 1;
continue;
}
if (text[index] != 'e' && text[index] != 'E') {
continue;
}
if (positions[1] < 0) {
positions[1] = index;
kinds[1] = 0;
}
positions[2] = index;
if (index + 1 >= text.Length) {
return text;
}
// An existing sign gives kind 2. With anmc cleared there is no sign, giving kind 1. Otherwise a
// '+' is inserted, so "1.5E3" becomes "1.5E+3", and positions[3] takes the longer length.
if (text[index + 1] == '-' || text[index + 1] == '+') {
kinds[2] = 2;
return text;
}
if (!anmc) {
kinds[2] = 1;
return text;
}
char[] expanded = new char[text.Length + 1];
Array.Copy(text, 0, expanded, 0, index + 1);
expanded[index + 1] = '+';
Array.Copy(text, index + 1, expanded, index + 2, text.Length - index - 1);
text = expanded;
kinds[2] = 2;
positions[3] = text.Length;
return text;
}
// When there is no E, the separator and exponent positions both fall back to the end of the text.
if (positions[1] < 0) {
positions[1] = text.Length;
kinds[1] = 0;
}
positions[2] = text.Length;
kinds[2] = 0;
return text;
}
protected override void __n5feceb66ffc86f38d952786c(char[] pattern, int start, int end, FormatBuffer buffer) {
bool zeroPadded = false, signPending = false;
// A '-' directly after the E clears anmc, which suppresses the inserted '+' sign.
anmc = true;
anmb = FormatHelper.acml();
FormatHelper.acmj(-1);
FormatHelper.acmo(-1);
while (start < end) {
char current = pattern[start];
if (current != 'E' && current != 'e') {
start = aeus(pattern, start, end, buffer);
continue;
}
// acmp() is set at the first E, so any later E is copied as a literal character.
if (FormatHelper.acmp() >= 0) {
buffer.azkg().Append(pattern[start]);
start++;
continue;
}
if (FormatHelper.acmm() >= 0) {
anma = FormatHelper.acmm();
buffer.azkf(false, FormatHelper.acmm() + 1);
} else {
anma = buffer.azkh().Length;
buffer.azkf(true, anma);
buffer.azkf(true, anma);
}
FormatHelper.acmo(buffer.azkh().Length);
buffer.azkh().Append('E');
zeroPadded = false;
signPending = true;
start++;
while (start < end) {
char symbol = pattern[start];
switch (symbol) {
case '#':
buffer.azke();
buffer.azkh().Append(zeroPadded ? '0' : '#');
start++;
break;
case '+':
// Only the first sign after the E is taken as the sign flag. Later ones go through aeus.
if (signPending) {
signPending = false;
start++;
} else {
start = aeus(pattern, start, end, buffer);
}
break;
case '-':
if (signPending) {
signPending = false;
anmc = false;
start++;
} else {
start = aeus(pattern, start, end, buffer);
}
break;
case '.':
buffer.azkg().Append(aeus());
start++;
while (start < end) {
// After '.', the '#' characters are skipped and everything else goes through gdq into azkg.
if (pattern[start] == '#') {
start++;
} else {
start = gdq(pattern, start, end, buffer.azkg());
}
}
break;
case '0':
buffer.azke();
zeroPadded = true;
buffer.azkh().Append('0');
start++;
break;
case '?':
buffer.azkf(false);
buffer.azke();
buffer.azkh().Append(zeroPadded ? '0' : '#');
start++;
break;
default:
start = aeus(pattern, start, end, buffer);
break;
}
}
}
buffer.azkf(true, buffer.azkh().Length);
// Trailing '#' characters after the E are dropped. If no digit is left, a '0' is appended, so the
// exponent always shows at least one digit.
for (int index = buffer.azkh().Length - 1; index > FormatHelper.acmp(); index--) {
if (buffer.azkh()[index] == '#') {
buffer.azkh().Remove(index, 1);
}
}
if (FormatHelper.acmp() + 1 == buffer.azkh().Length) {
buffer.azkh().Append('0');
}
}
}

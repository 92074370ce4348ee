/*
 * Computes value-axis tick lists and label extents for chart layout. RoundToNiceRange and
 * RoundUpToNiceStep turn a magnitude into a rounded step and upper bound, working on the decimal
 * digits of the number's text. BuildTickList walks between the lower and upper bounds in step
 * increments to fill a caller-owned list, clamping values to the range and optionally adding or
 * dropping end ticks. MeasureLongestLabel formats every axis value, keeps the longest string and
 * multiplies its measured size by the number of gaps between labels.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Drawing;
using MellaRio.Core.Spreadsheet.Collections;

 internal partial class ChartLayoutHelper {
  /// <summary>
  /// Clears and refills ticks on every call. With a positive step, each branch leaves the list
  /// ordered from the highest value down: mode 1 walks down from upper, mode 2 walks up from lower
  /// and then reverses, and any other mode walks up from zero, reverses, then walks down below
  /// zero.
  /// </summary>
  private static void BuildTickList(ValueRange range, int mode,
                                    double step, double lower, double upper,
                                    ArrayList ticks, double dataMin, double dataMax,
                                    bool extendLow, bool extendHigh, bool trimEnds) {
   ChartModel2 chart = range.ozg();
   bool keepZero = false;
   // keepZero is false unless ShouldSkipSeries holds, so by default the extension checks in modes
   // 1 and 2 skip a last tick of exactly zero.
   if (ShouldSkipSeries(chart.__n6b51d431df5d7f141cbececc()))
    keepZero = range.ozc();
   bool skippable = IsSkippableToken(range.ozg());
   ticks.Clear();
   if (mode == 1) {
    double value = upper, last;
    int digits = MathHelper2.ayix(step);
    while (value >= lower || MathHelper2.ayix(lower, value) < step ||
           (lower == step && value > 0) || lower == value) {
     value = MathHelper2.ayir(value, digits);
     // When the flag is false, a value past the range's limit is replaced by that limit, so more
     // than one tick can hold the same clamped value.
     if (range.__n670671cd97404156226e5079() == false &&
         value < range.__nf5ca38f748a1d6eaf726b8a4())
      ticks.Add(range.__nf5ca38f748a1d6eaf726b8a4());
     else ticks.Add(value);
     value -= step;
    }
    if (extendHigh) {
     // int.MaxValue is used only when the loop added no tick.
     last = 2147483647;
     if (ticks.Count > 0) last = (double)ticks[ticks.Count-1];
     // A gap wider than one step pushes a trial tick one step further and drops the last tick if
     // the data ratio is at or below the fixed threshold. Otherwise a ratio above it appends one
     // more rounded tick.
     if (MathHelper2.ayix(dataMax, last) > step && (last != 0 || keepZero)) {
      last += step;
      if ((dataMax - upper) / (last - upper) <= 0.9523809523809523)
       ticks.RemoveAt(ticks.Count-1);
     } else if ((dataMax - upper) / (last - upper) > 0.9523809523809523 &&
                (last != 0 || keepZero)) {
      value = MathHelper2.ayir(last - step, digits);
      ticks.Add(value);
     }
    }
   } else if (mode == 2) {
    double value = lower, last;
    int digits = MathHelper2.ayix(step);
    while (value <= upper || value < upper + step ||
           (value == step && upper > 0) || value == upper) {
     value = MathHelper2.ayir(value, digits);
     if (range.__n59e19706d51d39f66711c265() == false &&
         value > range.__nb17ef6d19c7a5b1ee83b907c())
      ticks.Add(range.__nb17ef6d19c7a5b1ee83b907c());
     else ticks.Add(value);
     value += step;
    }
    if (extendLow) {
     // int.MinValue is used only when the loop added no tick.
     last = -2147483648;
     if (ticks.Count > 0) last = (double)ticks[ticks.Count-1];
     if (MathHelper2.ayix(last, dataMin) > step && (last != 0 || keepZero)) {
      last -= step;
      if ((dataMin - lower) / (last - lower) <= 0.9523809523809523)
       ticks.RemoveAt(ticks.Count-1);
     } else if ((dataMin - lower) / (last - lower) > 0.9523809523809523 &&
                (last != 0 || keepZero)) {
      value = MathHelper2.ayir(last + step, digits);
      ticks.Add(value);
     }
    }
    // The walk ran upward, so reversing puts the highest tick first, as in mode 1.
    ticks.Reverse();
   } else {
    double value = 0, last;
    int digits = MathHelper2.ayix(step);
    while (value <= upper || MathHelper2.ayix(value, upper) < step ||
           (value == step && upper > 0) || value == upper) {
     value = MathHelper2.ayir(value, digits);
     if (range.__n59e19706d51d39f66711c265() == false &&
         value > range.__nb17ef6d19c7a5b1ee83b907c())
      ticks.Add(range.__nb17ef6d19c7a5b1ee83b907c());
     else ticks.Add(value);
     value += step;
    }
    if (extendLow) {
     last = -2147483648;
     if (ticks.Count > 0) last = (double)ticks[ticks.Count-1];
     // Unlike modes 1 and 2, this branch measures the ratio against the opposite data bound and
     // has no zero guard.
     if (last - dataMin > step) {
      last -= step;
      if ((dataMin - dataMax) / (last - dataMax) <= 0.9523809523809523)
       ticks.RemoveAt(ticks.Count-1);
     } else if ((dataMin - dataMax) / (last - dataMax) > 0.9523809523809523) {
      value = MathHelper2.ayir(last + step, digits);
      ticks.Add(value);
     }
    }
    ticks.Reverse();
    // Starting one step below zero keeps zero from being added a second time.
    value = 0 - step;
    while (value >= lower || MathHelper2.ayix(lower, value) < step ||
           (lower == step && value > 0) || lower == value) {
     value = MathHelper2.ayir(value, digits);
     if (range.__n670671cd97404156226e5079() == false &&
         value < range.__nf5ca38f748a1d6eaf726b8a4())
      ticks.Add(range.__nf5ca38f748a1d6eaf726b8a4());
     else ticks.Add(value);
     value -= step;
    }
    if (extendHigh) {
     last = 2147483647;
     if (ticks.Count > 0) last = (double)ticks[ticks.Count-1];
     if (dataMax - last > step) {
      last += step;
      if ((dataMax - dataMin) / (last - dataMin) <= 0.9523809523809523)
       ticks.RemoveAt(ticks.Count-1);
     } else if ((dataMax - dataMin) / (last - dataMin) > 0.9523809523809523) {
      value = MathHelper2.ayir(last - step, digits);
      ticks.Add(value);
     }
    }
   }
   // Trimming needs at least two ticks, and each removal below also needs three, so at least two
   // always remain.
   if (ticks.Count < 2) return;
   if (trimEnds || skippable) {
    // ticks[0] is the highest tick here. It is dropped only if it is nonzero, at least one step
    // above dataMin, and extendLow was set.
    if ((double)ticks[0] >= dataMin + step && (double)ticks[0] != 0 &&
        extendLow && ticks.Count >= 3)
     ticks.RemoveAt(0);
   }
   if (trimEnds || skippable) {
    if ((double)ticks[ticks.Count-1] <= MathHelper2.ayix(dataMax, step) &&
        (double)ticks[ticks.Count-1] != 0 && extendHigh && ticks.Count >= 3)
     ticks.RemoveAt(ticks.Count-1);
   }
  }

   internal static int MeasureLongestLabel(RenderContext context, ValueRange range,
                                           bool horizontal, DataSeries series,
                                           Rectangle bounds) {
    // Date axes report no label extent.
    if (range.__n6f4b6612125fb3a0daecd279() == LayoutMode2.Date)
     return 0;
    TokenKind kind = series.__n4a44dc15364204a80fe80e90();
    TextStyle style = range.ozm();
    DataPoint3 point = series.mvd().owq(0);
    string format = point != null ? point.__n4523540f1504cd17100c4835() : "";
    bool linked = point != null && point.__n4ec9599fc203d176a301536c();
    bool useFormat = false;
    // The point's number format is used only when the style flag is set and a first data point
    // exists.
    if (style.__n4e07408562bedb8b60ce05c1() && point != null)
     useFormat = true;
    string longest = "";
    for (int index = 0; index < range.oym.Count; index++) {
     double value = System.Convert.ToDouble(range.oym[index]);
     if (IsPercentKind(kind)) {
      value /= 100;
      // For percent series the value is divided by 100 and the point's format is replaced for
      // every later label.
      format = RecordTableEnumerator.b("", 12);
     }
     string text;
     value = value*Math.Pow(10,
               (int)range.ozb().__n6b86b273ff34fce19d6b804e());
     if (useFormat)
      text = TextFormatter.bbif(range.ozg().__n3d914f9348c9cc0ff8a79716(),
                                (object)value, format, linked);
     else
      text = LabelLayout2.FormatCellText(range, (object)value);
     // The strict comparison keeps the first of several equally long labels.
     if (text.Length > longest.Length) longest = text;
    }
    Size area = new Size(bounds.Width, bounds.Height);
    Size size = TextMeasurer.msb(
      range.ozg().__n5feceb66ffc86f38d952786c(), longest,
      style.__nef2d127de37b942baad06145(),
      style.__n5feceb66ffc86f38d952786c(),
      area,
      TextAlignment.None,
      TextAlignment.None
    );
    float extent;
    // Gaps, not labels, are counted. For example, 4 values with a 30-pixel-wide longest label give
    // 30 × 3 = 90, and 90 + 0.5 truncates to 90.
    if (horizontal) extent = size.Width * (range.oym.Count-1);
    else extent = size.Height * (range.oym.Count-1);
    return (int)(extent + 0.5);
   }

   /// <summary>
   /// Works on the magnitude and restores the sign at the end. Zero yields a step and upper bound
   /// of 0.
   /// </summary>
   private static void RoundToNiceRange(double value, out double step, out double upper) {
    bool positive = true;
    if (value < 0) positive = false;
    value = Math.Abs(value);
    step = 0;
    upper = 0;
    if (value > 1) {
     RoundUpToNiceStep(value, out step, out upper);
    }
    else
    if (value == 0) {
     return;
    }
    else {
     int exponent;
     double scaled;
     exponent = MathHelper2.ayix(value);
     scaled = value * Math.Pow(10, exponent);
     RoundUpToNiceStep(scaled, out step, out upper);
     step = step / Math.Pow(10, exponent);
     upper = upper / Math.Pow(10, exponent);
    }
    if (!positive) {
     step = -step;
     upper = -upper;
    }
   }

   /// <summary>
   /// Rounds from the first two significant digits of value.ToString(). A leading 1 rounds the
   /// second digit up to the next even number with step 2. A leading 5–9 rounds up to the next ten
   /// with step 10. A leading 2–4 rounds up to the next 5 with step 5.
   /// </summary>
   private static void RoundUpToNiceStep(double value, out double step, out double upper) {
    char separator = Convert.ToChar(NumberFormatInfo.CurrentInfo.
                                    NumberDecimalSeparator);
    int first, second, half, length, separatorIndex;
    value = Math.Abs(value);
    step = 1;
    upper = 1;
    string text = value.ToString(), exponent = "";
    // Scientific notation is split so that only the mantissa's digits are examined, and the
    // exponent is appended back at the end.
    if (text.IndexOf("E") > 0) {
     string[] parts = text.Split('E');
     text = parts[0];
     exponent = "E" + parts[1];
    }

    first = int.Parse(text[0].ToString());
    second = 0;
    if (text.Length > 1) {
     // When the second character is the decimal separator, the digit after it is used instead.
     if (text[1] == separator)
      second = int.Parse(text[2].ToString());
     else second = int.Parse(text[1].ToString());
    }

    if (first == 1) {
     // 13 gives second 3, half 3/2+1 = 2, and second 4, so the upper bound is 14 and the step is
     // 2. A second digit of 9 becomes 10, giving 20.
     half = second / 2;
     half++;
     second = half * 2;
     step = 2;
    } else if (first >= 5) {
     first++;
     step = 10;
     second = 0;
    } else {
     // 32 becomes 40 because 2 % 5 > 0. 30 and 35 both become 35.
     if (second % 5 > 0) {
      first++;
      second = 0;
     } else second = 5;
     step = 5;
    }

    length = text.Length;
    separatorIndex = text.IndexOf(separator, 0);
    if (separatorIndex > 0) length = separatorIndex;
    // The integer-digit count sets the scale. 137.5 has 3 digits, giving step 2 × 10 = 20 and
    // upper 14 × 10 = 140. A single digit 7 gives step 10 × 0.1 = 1 and upper 80 × 0.1 = 8.
    step = step * Math.Pow(10, length - 2);
    upper = (first*10+second)*Math.Pow(10, length-2);
    if (exponent != "") {
     step = Convert.ToDouble(step.ToString() + exponent);
     upper = Convert.ToDouble(upper.ToString() + exponent);
    }
   }
 }

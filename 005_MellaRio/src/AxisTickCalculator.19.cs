/*
 * Computes the tick values for a numeric chart axis and writes the chosen top, bottom and step
 * back onto the series. ComputeTickPositions gets a range and step from ResolveAxisRange and fills
 * the caller's ticks list through CollectTickLabels. It then measures the labels with
 * MeasureLabelExtent and, while a series flag holds, widens the step and rebuilds the list until
 * the labels fit. The ticks list is shared and cleared on every rebuild, so after the call it
 * holds the last pass only.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial class AxisTickCalculator
{
  /// <summary>
  /// Builds an ArrayList with one nested ArrayList per item, recursing into each item's child list;
  /// an empty input returns an empty list, which is what ends the recursion.
  /// </summary>
  internal static ArrayList FlattenNestedLists(IList items, bool flag)
  {
    ArrayList result = new ArrayList();
    for (int index = 0; index < items.Count; index++)
    {
      // Every item is cast to CellValue3, so an item of any other type throws
      // InvalidCastException.
      ArrayList nested = AxisTickCalculator.FlattenNestedLists(((CellValue3) items[index]).__n5feceb66ffc86f38d952786c(), flag);
      result.Add((object) nested);
    }
    return result;
  }

  internal static void ComputeTickPositions(
    RenderContext2 context,
    ChartSeries2 series,
    double maximum,
    double minimum,
    ArrayList ticks,
    TokenKind kind,
    Rectangle bounds,
    bool horizontal,
    ChartModel3 model)
  {
    // The incoming bounds are kept because ResolveAxisRange may overwrite minimum and maximum
    // through ref.
    double originalMaximum = maximum;
    double originalMinimum = minimum;
    series.pab();
    // A range of zero to zero would give no spread, so maximum becomes 10 before the range is
    // resolved.
    if (maximum == minimum && maximum == 0.0)
    {
      series.__n4e07408562bedb8b60ce05c1(10.0);
      maximum = 10.0;
      originalMaximum = 10.0;
      series.__nef2d127de37b942baad06145(1.0);
    }
    // Both flags are read here, before the series calls below, and CollectTickLabels gets these
    // captured values.
    bool maximumAuto = series.__n59e19706d51d39f66711c265();
    bool minimumAuto = series.__n670671cd97404156226e5079();
    double step = 0.0;
    int mode = 1;
    bool percent = model.mwq();
    if (percent)
    {
      if (maximum == 100.0 && series.__n59e19706d51d39f66711c265())
        series.__n4e07408562bedb8b60ce05c1(100.0);
      if (minimum >= 1.0 && series.__n670671cd97404156226e5079())
        series.__nef2d127de37b942baad06145(1.0);
    }
    double upper = 0.0;
    double lower = 0.0;
    AxisTickCalculator.ResolveAxisRange(ref upper, ref lower, ref minimum, ref maximum, ref step, ref mode, series, horizontal);
    AxisTickCalculator.CollectTickLabels(series, mode, step, lower, upper, ticks, originalMaximum, originalMinimum, maximumAuto, minimumAuto, percent);
    int extent = AxisTickCalculator.MeasureLabelExtent(context, series, horizontal, model, bounds);
    // Horizontal axes take a width and vertical axes a height, from the series when its check
    // passes and otherwise from bounds.
    int available;
    if (series.pab().ahcz())
      available = horizontal ? (int) series.pab().ahcy().hmr() : (int) series.pab().ahcy().hmt();
    else
      available = horizontal ? bounds.Width : bounds.Height;
    // Each pass raises the step by one and rebuilds, stopping once the labels fit, at three or
    // fewer ticks, or when available is 0. For example, 0 to 10 with step 1 gives 11 ticks, and
    // step 2 gives 6.
    while (series.__n35135aaa6cc23891b40cb3f3() && ticks.Count > 3 && extent > available && available != 0)
    {
      step++;
      AxisTickCalculator.CollectTickLabels(series, mode, step, lower, upper, ticks, originalMaximum, originalMinimum, maximumAuto, minimumAuto, percent);
      extent = AxisTickCalculator.MeasureLabelExtent(context, series, horizontal, model, bounds);
    }
    if (ticks.Count < 2)
      return;
    // Ticks are always in descending order, so the first entry is the top and the last is the
    // bottom.
    series.__n4e07408562bedb8b60ce05c1(MathHelper.ayjr((double) ticks[0]));
    series.__nef2d127de37b942baad06145(MathHelper.ayjr((double) ticks[ticks.Count - 1]));
    if (series.__n35135aaa6cc23891b40cb3f3())
      series.ozw(MathHelper.ayjr(step));
    if (series.__n624b60c58c9d8bfb6ff1886c())
      series.paa(series.__n8527a891e224136950ff32ca());
  }

  private static void ResolveAxisRange(
    ref double upper,
    ref double lower,
    ref double minimum,
    ref double maximum,
    ref double step,
    ref int mode,
    ChartSeries2 series,
    bool horizontal)
  {
    double rangeLower;
    double rangeUpper;
    // Step defaults to 1 and is replaced only when the series flag is false.
    step = 1.0;
    if (series.__n35135aaa6cc23891b40cb3f3())
    {
      rangeLower = AxisTickCalculator.FloorSymmetric(minimum);
      rangeUpper = AxisTickCalculator.RoundSymmetric(maximum);
    }
    else
    {
      step = MathHelper.ayjq(series.__n8527a891e224136950ff32ca());
      // The int casts truncate toward zero, and upper gets one extra step. For example, with
      // minimum 2.7, maximum 8.4 and step 2, lower is 2 and upper is 10.
      rangeLower = (double) (int) minimum;
      rangeUpper = (double) (int) maximum + step;
    }
    lower = rangeLower;
    upper = rangeUpper;
    // With both flags set, ticks count up from lower, and a non-negative range starts at 0: for
    // example, 3 to 12 becomes 0 to 12.
    if (series.__n59e19706d51d39f66711c265() && series.__n670671cd97404156226e5079())
    {
      if (rangeLower >= 0.0 && rangeUpper >= 0.0)
      {
        series.__nef2d127de37b942baad06145(MathHelper.ayjr(0.0));
        mode = 2;
        lower = 0.0;
      }
      else
      {
        series.__nef2d127de37b942baad06145(MathHelper.ayjr(rangeLower));
        mode = 2;
        lower = rangeLower;
      }
      return;
    }
    // With only the second flag set, mode 1 counts down from an upper bound taken from the series.
    if (!series.__n59e19706d51d39f66711c265() && series.__n670671cd97404156226e5079())
    {
      mode = 1;
      upper = MathHelper.ayjq(series.__nb17ef6d19c7a5b1ee83b907c());
      maximum = upper;
      return;
    }
    if (series.__n59e19706d51d39f66711c265() && !series.__n670671cd97404156226e5079())
    {
      mode = 2;
      lower = MathHelper.ayjq(series.__nf5ca38f748a1d6eaf726b8a4());
      minimum = lower;
      return;
    }
    // With neither flag set, both bounds come from the series, and minimum and maximum are
    // overwritten to match.
    mode = 2;
    lower = MathHelper.ayjq(series.__nf5ca38f748a1d6eaf726b8a4());
    upper = MathHelper.ayjq(series.__nb17ef6d19c7a5b1ee83b907c());
    minimum = MathHelper.ayjq(series.__nf5ca38f748a1d6eaf726b8a4());
    maximum = MathHelper.ayjq(series.__nb17ef6d19c7a5b1ee83b907c());
  }

  private static void CollectTickLabels(
    ChartSeries2 series,
    int mode,
    double step,
    double lower,
    double upper,
    ArrayList ticks,
    double originalMaximum,
    double originalMinimum,
    bool maximumAuto,
    bool minimumAuto,
    bool percent)
  {
    // Clearing first lets each resize pass replace the list instead of appending to it.
    ticks.Clear();
    if (mode == 1)
    {
      // Mode 1 counts down from upper, and the second condition can keep the loop going after
      // value has passed lower. When the flag is off, values under series.pal() are replaced by
      // it, so that value can repeat.
      for (double value = upper; value >= lower || MathHelper.ayjs(lower, value) < step; value -= step)
      {
        if (!series.__n670671cd97404156226e5079() && value < series.pal())
          ticks.Add((object) series.pal());
        else
          ticks.Add((object) value);
      }
      return;
    }
    if (mode == 2)
    {
      // When step is positive this runs while value is below upper plus step, so the last tick can
      // overshoot upper. For example, lower 0, upper 10 and step 3 give 0, 3, 6, 9 and 12, which
      // are then reversed.
      for (double value = lower; value <= upper || value < upper + step; value += step)
      {
        if (!series.__n59e19706d51d39f66711c265() && value > series.pak())
          ticks.Add((object) series.pak());
        else
          ticks.Add((object) value);
      }
      ticks.Reverse();
      return;
    }
    // Any other mode counts up from zero, reverses that part, and then appends negatives from
    // minus step downward, so zero is always a tick.
    double current = 0.0;
    while (current <= upper || MathHelper.ayjs(current, upper) < step)
    {
      if (!series.__n59e19706d51d39f66711c265() && current > series.pak())
        ticks.Add((object) series.pak());
      else
        ticks.Add((object) current);
      current += step;
    }
    ticks.Reverse();
    current = 0.0 - step;
    while (current >= lower || MathHelper.ayjs(lower, current) < step)
    {
      if (!series.__n670671cd97404156226e5079() && current < series.pal())
        ticks.Add((object) series.pal());
      else
        ticks.Add((object) current);
      current -= step;
    }
  }

  /// <summary>
  /// Rounds the magnitude up, away from zero: 2.3 gives 3 and -2.3 gives -3.
  /// </summary>
  private static int CeilingSymmetric(double value)
  {
    if (value >= 0.0)
      return (int) Math.Ceiling(value);
    return -(int) Math.Ceiling(-value);
  }

  private static int MeasureLabelExtent(
    RenderContext2 context,
    ChartSeries2 series,
    bool horizontal,
    ChartModel3 model,
    Rectangle bounds)
  {
    // An axis whose label kind is None takes no space.
    if (series.__n6f4b6612125fb3a0daecd279() == ValueKind8.None)
      return 0;
    TextStyle style = series.pah();
    DataPoint3 point = model.mvy().oxl(0);
    string format = point != null ? point.__n4523540f1504cd17100c4835() : "";
    bool linked = point != null && point.__n4ec9599fc203d176a301536c();
    bool useFormat = false;
    // The first data point's format is used only when the style flag is set and that point exists.
    // Otherwise each value goes through ChartRenderer4.FormatCellValue.
    if (style.__n4e07408562bedb8b60ce05c1() && point != null)
      useFormat = true;
    int extent = 0;
    for (int index = 0; index < series.ozh.Count; index++)
    {
      double value = MathHelper.ayjr((double) series.ozh[index]);
      if (model.mwq())
      {
        // In percent mode the value is scaled down by 100 and the format is replaced for every
        // label.
        value /= 100.0;
        format = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12);
      }
      string text = useFormat
        ? TextFormatter.bbja(series.pab().__n3d914f9348c9cc0ff8a79716(), (object) value, format, linked)
        : ChartRenderer4.FormatCellValue(series, (object) value);
      Size size = TextMeasurer.msz(series.pab().__n5feceb66ffc86f38d952786c(), text, style.__nef2d127de37b942baad06145(), style.__n5feceb66ffc86f38d952786c(), new Size(bounds.Width, bounds.Height), TextAlignment.Center, TextAlignment.Center);
      // Edge labels count half their size minus 1 and inner labels their full size minus 2. For
      // example, three labels 40 wide give 19 + 38 + 19 = 76.
      bool isEdge = index == 0 || index == series.ozh.Count - 1;
      if (horizontal)
        extent += isEdge ? size.Width / 2 : size.Width;
      else
        extent += isEdge ? size.Height / 2 : size.Height;
      if (isEdge)
        extent--;
      else
        extent -= 2;
    }
    return (int) ((double) extent + 0.5);
  }

  /// <summary>
  /// For positive input the ayjo result is raised by one when it differs from the value; for
  /// negative input the negated ayjo result is returned without that adjustment.
  /// </summary>
  private static double RoundSymmetric(double value)
  {
    bool positive = true;
    if (value < 0.0)
      positive = false;
    value = Math.Abs(value);
    if (!positive)
      return -MathHelper.ayjo(value);
    double whole = MathHelper.ayjo(value);
    if (whole != value)
      whole++;
    return whole;
  }

  /// <summary>
  /// This mirrors RoundSymmetric: positive input returns the ayjo result unchanged, and negative
  /// input gets the raise by one before being negated.
  /// </summary>
  private static double FloorSymmetric(double value)
  {
    bool positive = true;
    if (value < 0.0)
      positive = false;
    value = Math.Abs(value);
    if (positive)
      return MathHelper.ayjo(value);
    double whole = MathHelper.ayjo(value);
    if (whole != value)
      whole++;
    return -whole;
  }

  private static bool ContainsNumericToken(ChartModel4 model)
  {
    // Any Array, Reference or Range token makes the result false before the second scan runs, and
    // an empty token list also yields false.
    for (int index = 0; index < model.__n4523540f1504cd17100c4835().Count; index++)
    {
      IDocumentReader token = model.__n4523540f1504cd17100c4835().__n5feceb66ffc86f38d952786c(index);
      if (token.__n8527a891e224136950ff32ca() == TokenKind.Array
          || token.__n8527a891e224136950ff32ca() == TokenKind.Reference
          || token.__n8527a891e224136950ff32ca() == TokenKind.Range)
        return false;
    }
    for (int index = 0; index < model.__n4523540f1504cd17100c4835().Count; index++)
    {
      IDocumentReader token = model.__n4523540f1504cd17100c4835().__n5feceb66ffc86f38d952786c(index);
      if (token.__n4a44dc15364204a80fe80e90())
        return true;
    }
    return false;
  }
}

internal partial struct LayoutEngine
{
  /// <summary>
  /// Builds a new list holding one boxed int per node, in node order. Each element is cast to
  /// CellNode, and the value from __n5feceb66ffc86f38d952786c is passed to ConvertToInt along with
  /// flag. An element that is not a CellNode throws InvalidCastException, and an empty input gives
  /// an empty list.
  /// </summary>
  internal static System.Collections.ArrayList CollectNodeValues(System.Collections.ArrayList nodes, bool flag)
  {
    System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
    int index = 0;
    while (index < nodes.Count)
    {
      int num = LayoutEngine.ConvertToInt(((CellNode) nodes[index]).__n5feceb66ffc86f38d952786c(), flag);
      arrayList.Add((object) num);
      ++index;
    }
    return arrayList;
  }

  /// <summary>
  /// Fills values with tick values for the series, ordered from highest to lowest, then writes the
  /// first and last ticks back to the series. ComputeAxisRange must run first because it supplies
  /// the range, step and mode that CollectAxisTicks walks. The later loop rebuilds the ticks with a
  /// wider step.
  /// </summary>
  internal static void ComputeSeriesLayout(
    RenderContext context,
    DataSeries series,
    double maximum,
    double minimum,
    System.Collections.ArrayList values,
    SeriesChartKind kind,
    System.Drawing.Rectangle bounds,
    bool vertical,
    CellRecord5 record)
  {
    // These copies are taken before ComputeAxisRange runs, because it can overwrite minimum and
    // maximum through ref. CollectAxisTicks still receives the values as they were on entry.
    double originalMaximum = maximum;
    double originalMinimum = minimum;
    series.aovx();
    // When both bounds are zero the range is empty. Maximum becomes 10, and the series receives 10
    // and 1 through its setters, so later steps get a non-zero span.
    if (maximum == minimum && maximum == 0.0)
    {
      series.__n6b86b273ff34fce19d6b804e(10.0);
      maximum = 10.0;
      originalMaximum = 10.0;
      series.__nef2d127de37b942baad06145(1.0);
    }
    // The two flags are read once, before ComputeAxisRange runs. They are passed unchanged to
    // every CollectAxisTicks call.
    bool autoMaximum = series.__n59e19706d51d39f66711c265();
    bool autoMinimum = series.__n670671cd97404156226e5079();
    double step = 0.0;
    int mode = 1;
    bool isPercent = record.aegn();
    if (isPercent)
    {
      // This applies only when record.aegn() holds. A maximum of exactly 100 is written back, and
      // a minimum of 1 or more is replaced by 1, each only when its matching flag is set.
      if (maximum == 100.0 && series.__n59e19706d51d39f66711c265())
        series.__n6b86b273ff34fce19d6b804e(100.0);
      if (minimum >= 1.0 && series.__n670671cd97404156226e5079())
        series.__nef2d127de37b942baad06145(1.0);
    }
    double rangeMax = 0.0;
    double rangeMin = 0.0;
    LayoutEngine.ComputeAxisRange(ref rangeMax, ref rangeMin, ref minimum, ref maximum, ref step, ref mode, series, vertical);
    LayoutEngine.CollectAxisTicks(series, mode, step, rangeMin, rangeMax, values, originalMaximum, originalMinimum, autoMaximum, autoMinimum, isPercent);
    int labelExtent = LayoutEngine.ComputeLabelOffset(context, series, vertical, record, bounds);
    int available;
    // The room for labels comes from the layout's aiku sizes when aiky() is true. Otherwise it is
    // the bounds width for vertical and the height for horizontal.
    if (series.aovx().aiky())
      available = vertical ? (int) series.aovx().aiku().aede() : (int) series.aovx().aiku().aedg();
    else
      available = vertical ? bounds.Width : bounds.Height;
    // While labels overflow, the step grows by one and the ticks are rebuilt. For example, mode 2
    // over 0..10 gives 11 ticks at step 1 and 6 at step 2. The loop stops once there are 3 or
    // fewer ticks, and a zero available size skips it entirely.
    while (series.__n35135aaa6cc23891b40cb3f3() && values.Count > 3 && labelExtent > available && available != 0)
    {
      ++step;
      LayoutEngine.CollectAxisTicks(series, mode, step, rangeMin, rangeMax, values, originalMaximum, originalMinimum, autoMaximum, autoMinimum, isPercent);
      labelExtent = LayoutEngine.ComputeLabelOffset(context, series, vertical, record, bounds);
    }
    // With fewer than two ticks, nothing is written back to the series.
    if (values.Count < 2)
      return;
    // CollectAxisTicks leaves values in descending order, so index 0 holds the top tick and the
    // last index the bottom one.
    series.__n6b86b273ff34fce19d6b804e(series.aowb((double) values[0]));
    series.__nef2d127de37b942baad06145(series.aowb((double) values[values.Count - 1]));
    if (series.__n35135aaa6cc23891b40cb3f3())
      series.__ne7f6c011776e8db7cd330b54(series.aowb(step));
    if (series.__n624b60c58c9d8bfb6ff1886c())
      series.aovw(series.__n8527a891e224136950ff32ca());
  }

  /// <summary>
  /// Sets step, rangeMin, rangeMax and mode, and may overwrite minimum and maximum with the series'
  /// own values. Every branch leaves mode as 1 or 2.
  /// </summary>
  private static void ComputeAxisRange(
    ref double rangeMax,
    ref double rangeMin,
    ref double minimum,
    ref double maximum,
    ref double step,
    ref int mode,
    DataSeries series,
    bool vertical)
  {
    step = 1.0;
    double low;
    double high;
    // When the flag is false, the step comes from the series and the bounds are truncated toward
    // zero, with one extra step added on top. For example, minimum 2.7, maximum 9.4 and step 2
    // give low 2 and high 11.
    if (!series.__n35135aaa6cc23891b40cb3f3())
    {
      step = series.aowa(series.__n8527a891e224136950ff32ca());
      low = (double) (int) minimum;
      high = (double) (int) maximum + step;
    }
    else
    {
      low = LayoutEngine.ComputeRoundedStep(minimum);
      high = LayoutEngine.ScaleToPowerOfTen(maximum);
    }
    rangeMin = low;
    rangeMax = high;
    // When both flags are set, the lower end is pinned to 0 for an all non-negative range and to
    // low otherwise. Mode 2 then builds the ticks upward from rangeMin.
    if (series.__n59e19706d51d39f66711c265() && series.__n670671cd97404156226e5079())
    {
      if (low >= 0.0 && high >= 0.0)
      {
        series.__nef2d127de37b942baad06145(series.aowb(0.0));
        mode = 2;
        rangeMin = 0.0;
      }
      else
      {
        series.__nef2d127de37b942baad06145(series.aowb(low));
        mode = 2;
        rangeMin = low;
      }
    }
    else if (!series.__n59e19706d51d39f66711c265() && series.__n670671cd97404156226e5079())
    {
      mode = 1;
      rangeMax = series.aowa(series.__nb17ef6d19c7a5b1ee83b907c());
      maximum = rangeMax;
    }
    else if (series.__n59e19706d51d39f66711c265() && !series.__n670671cd97404156226e5079())
    {
      mode = 2;
      rangeMin = series.aowa(series.__nf5ca38f748a1d6eaf726b8a4());
      minimum = rangeMin;
    }
    else
    {
      mode = 2;
      rangeMin = series.aowa(series.__nf5ca38f748a1d6eaf726b8a4());
      rangeMax = series.aowa(series.__nb17ef6d19c7a5b1ee83b907c());
      minimum = series.aowa(series.__nf5ca38f748a1d6eaf726b8a4());
      maximum = series.aowa(series.__nb17ef6d19c7a5b1ee83b907c());
    }
  }

  /// <summary>
  /// Clears values and refills it in descending order. Mode 1 walks down from rangeMax. Mode 2
  /// walks up from rangeMin and then reverses. Any other mode walks up from 0 and then down from
  /// minus one step, so 0 appears once. When a flag is clear, ticks beyond the series' aowd or aowe
  /// limits are replaced by that limit.
  /// </summary>
  private static void CollectAxisTicks(
    DataSeries series,
    int mode,
    double step,
    double rangeMin,
    double rangeMax,
    System.Collections.ArrayList values,
    double originalMaximum,
    double originalMinimum,
    bool autoMaximum,
    bool autoMinimum,
    bool isPercent)
  {
    values.Clear();
    if (mode == 1)
    {
      double value = rangeMax;
      while (value >= rangeMin || RoundingHelper.acec(rangeMin, value) < step)
      {
        if (!series.__n670671cd97404156226e5079() && value < series.aowe())
          values.Add((object) series.aowe());
        else
          values.Add((object) value);
        value -= step;
      }
      return;
    }
    if (mode == 2)
    {
      double value = rangeMin;
      // The second test allows one tick past an uneven rangeMax. For example, 0..9 at step 2 gives
      // 0, 2, 4, 6, 8, 10, because 10 is below 11 but 12 is not.
      while (value <= rangeMax || value < rangeMax + step)
      {
        if (!series.__n59e19706d51d39f66711c265() && value > series.aowd())
          values.Add((object) series.aowd());
        else
          values.Add((object) value);
        value += step;
      }
      values.Reverse();
      return;
    }
    double tick = 0.0;
    while (tick <= rangeMax || RoundingHelper.acec(tick, rangeMax) < step)
    {
      if (!series.__n59e19706d51d39f66711c265() && tick > series.aowd())
        values.Add((object) series.aowd());
      else
        values.Add((object) tick);
      tick += step;
    }
    values.Reverse();
    // Starting at minus one step keeps 0 from being added twice.
    tick = 0.0 - step;
    while (tick >= rangeMin || RoundingHelper.acec(rangeMin, tick) < step)
    {
      if (!series.__n670671cd97404156226e5079() && tick < series.aowe())
        values.Add((object) series.aowe());
      else
        values.Add((object) tick);
      tick -= step;
    }
  }

  /// <summary>
  /// Rounds away from zero: 2.1 gives 3 and -2.1 gives -3.
  /// </summary>
  private static int CeilingToInt(double value)
  {
    if (value >= 0.0)
      return (int) System.Math.Ceiling(value);
    return -(int) System.Math.Ceiling(-value);
  }

  /// <summary>
  /// Returns 0 for AnchorMode.aehw. Otherwise it formats and measures each value in series.aovc and
  /// sums widths when vertical or heights otherwise. Edge labels count half and subtract 1, and
  /// inner labels subtract 2. For example, three vertical labels 40 wide give 19 + 38 + 19 = 76.
  /// </summary>
  private static int ComputeLabelOffset(
    RenderContext context,
    DataSeries series,
    bool vertical,
    CellRecord5 record,
    System.Drawing.Rectangle bounds)
  {
    if (series.__n6f4b6612125fb3a0daecd279() == AnchorMode.aehw)
      return 0;
    LayoutContext layout = series.aovx();
    CellFont font = series.__ne7f6c011776e8db7cd330b54();
    ChartSeries chartSeries = record.aeft().fwu(0);
    string format = chartSeries != null ? chartSeries.__n4523540f1504cd17100c4835() : "";
    bool linked = chartSeries != null && chartSeries.__n4ec9599fc203d176a301536c();
    // NumberFormatter is used only when the font flag is set and a chart series exists. In every
    // other case ValueFormatter.sno formats the value.
    bool useFormat = false;
    if (font.__n4e07408562bedb8b60ce05c1() && chartSeries != null)
      useFormat = true;
    int offset = 0;
    for (int index = 0; index < series.aovc.Count; ++index)
    {
      double value = series.aowb((double) series.aovc[index]);
      // Under record.aegn() each value is divided by 100, and the chart series format is replaced
      // by a fixed one.
      if (record.aegn())
      {
        value /= 100.0;
        format = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7);
      }
      string text = useFormat
        ? NumberFormatter.vrc(layout.__n0b918943df0962bc7a1824c0(), (object) value, format, linked)
        : ValueFormatter.sno(series, (object) value);
      System.Drawing.Size area = new System.Drawing.Size(bounds.Width, bounds.Height);
      // Each label is measured centered inside an area the size of the whole bounds.
      System.Drawing.Size size = TextMeasurer.aecj(series.aovx().__nd59eced1ded07f84c145592f(), text, font.__nef2d127de37b942baad06145(), font.__n19581e27de7ced00ff1ce50b(), area, TextAlignment2.Center, TextAlignment2.Center);
      bool isEdge = index == 0 || index == series.aovc.Count - 1;
      if (vertical)
        offset += isEdge ? size.Width / 2 : size.Width;
      else
        offset += isEdge ? size.Height / 2 : size.Height;
      if (isEdge)
        offset--;
      else
        offset -= 2;
    }
    return (int) ((double) offset + 0.5);
  }

  /// <summary>
  /// A non-negative input returns RoundingHelper.acdz of it, plus 1 when that differs from the
  /// input. A negative input returns the negated acdz of its magnitude, without the increment.
  /// ComputeRoundedStep applies the increment the other way round.
  /// </summary>
  private static double ScaleToPowerOfTen(double value)
  {
    bool positive = true;
    if (value < 0.0)
      positive = false;
    value = System.Math.Abs(value);
    if (!positive)
      return -RoundingHelper.acdz(value);
    double result = RoundingHelper.acdz(value);
    if (result != value)
      ++result;
    return result;
  }

  private static double ComputeRoundedStep(double value)
  {
    bool positive = true;
    if (value < 0.0)
      positive = false;
    value = System.Math.Abs(value);
    if (positive)
      return RoundingHelper.acdz(value);
    double result = RoundingHelper.acdz(value);
    if (result != value)
      ++result;
    return -result;
  }

  /// <summary>
  /// Returns false as soon as any token is NameX, Area3D or Ref3D. Only after that check does it
  /// return true if some token's __n4a44dc15364204a80fe80e90 holds. An empty list gives false.
  /// </summary>
  private static bool IsValidFormulaList(LayoutContext layout)
  {
    for (int index = 0; index < layout.__ne629fa6598d732768f7c726b().Count; ++index)
    {
      FormulaToken3 token = layout.__ne629fa6598d732768f7c726b().__n5feceb66ffc86f38d952786c(index);
      if (token.__n8527a891e224136950ff32ca() == PtgKind.NameX
          || token.__n8527a891e224136950ff32ca() == PtgKind.Area3D
          || token.__n8527a891e224136950ff32ca() == PtgKind.Ref3D)
        return false;
    }
    for (int index = 0; index < layout.__ne629fa6598d732768f7c726b().Count; ++index)
    {
      FormulaToken3 token = layout.__ne629fa6598d732768f7c726b().__n5feceb66ffc86f38d952786c(index);
      if (token.__n4a44dc15364204a80fe80e90())
        return true;
    }
    return false;
  }
}

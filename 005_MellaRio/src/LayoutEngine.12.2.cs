/*
 * Works out a chart's value axis from lists of cell records and a primary and secondary data
 * series. Record lists are first compared by chart-kind family, and the two series are ordered by
 * which is active. The value ranges of the record groups are then merged and overridden by any
 * fixed limits the series carries. ApplyChartLayout turns that minimum and maximum into tick
 * values, widens the step until the labels fit the plot length, and writes the final limits and
 * units back onto the series.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LayoutEngine {
 /// <summary>
 /// Only the first record of each list decides the kind. The families are: clustered, stacked or
 /// percent-stacked column plus clustered cylinder; the three bar kinds; and radar. Any other first
 /// kind, or an empty list, gives false. A family match counts only when the two series are not
 /// both active.
 /// </summary>
 private static bool ListsMatch(LayoutContext context, IList first, IList second) {
  if (second.Count <= 0) {
   return false;
  }
  if (first.Count <= 0) {
   return false;
  }
  DataSeries primary = context.GetPrimarySeries();
  DataSeries secondary = context.GetSecondarySeries();
  CellRecord5 firstItem = (CellRecord5)first[0];
  CellRecord5 secondItem = (CellRecord5)second[0];
  SeriesChartKind firstKind = firstItem.GetKind();
  SeriesChartKind secondKind = secondItem.GetKind();
  bool matched;
  if (firstKind == SeriesChartKind.ColumnClustered || firstKind == SeriesChartKind.ColumnStacked || firstKind == SeriesChartKind.ColumnPercentStacked || firstKind == SeriesChartKind.CylinderClustered) {
   matched = secondKind == SeriesChartKind.ColumnClustered || secondKind == SeriesChartKind.ColumnStacked || secondKind == SeriesChartKind.ColumnPercentStacked || secondKind == SeriesChartKind.CylinderClustered;
  } else if (firstKind == SeriesChartKind.BarClustered || firstKind == SeriesChartKind.BarStacked || firstKind == SeriesChartKind.BarPercentStacked) {
   matched = secondKind == SeriesChartKind.BarClustered || secondKind == SeriesChartKind.BarStacked || secondKind == SeriesChartKind.BarPercentStacked;
  } else if (firstKind == SeriesChartKind.Radar) {
   matched = secondKind == SeriesChartKind.Radar;
  } else {
   return false;
  }
  if (!matched) {
   return false;
  }
  if (!primary.IsActive()) {
   return true;
  }
  return !secondary.IsActive();
 }
 /// <summary>
 /// Returns primary unless primary is inactive and secondary is active. PickLastRange returns the
 /// other series in every case, so the pair always names two different series.
 /// </summary>
 private static DataSeries PickFirstRange(LayoutContext context) {
  DataSeries primary = context.GetPrimarySeries();
  DataSeries secondary = context.GetSecondarySeries();
  if (primary.IsActive()) {
   return primary;
  }
  if (!secondary.IsActive()) {
   return primary;
  }
  return secondary;
 }
 private static DataSeries PickLastRange(LayoutContext context) {
  DataSeries primary = context.GetPrimarySeries();
  DataSeries secondary = context.GetSecondarySeries();
  if (primary.IsActive()) {
   return secondary;
  }
  if (!secondary.IsActive()) {
   return secondary;
  }
  return primary;
 }
 /// <summary>
 /// Takes the union of both lists' ranges; for example, ranges 2..8 and -1..5 give -1..8. A fixed
 /// limit on the series then replaces the matching end, passed through ToLogScale on a logarithmic
 /// axis. The bounds are written even when the result is false, which only says whether every
 /// record in both lists is visible.
 /// </summary>
 internal static bool ComputeBounds(IList first, IList second, out double minimum, out double maximum, DataSeries series) {
  double firstMinimum, firstMaximum, secondMinimum, secondMaximum;
  GetValueRange(first, out firstMinimum, out firstMaximum);
  GetValueRange(second, out secondMinimum, out secondMaximum);
  if (firstMinimum < secondMinimum) {
   minimum = firstMinimum;
  } else {
   minimum = secondMinimum;
  }
  if (firstMaximum < secondMaximum) {
   maximum = secondMaximum;
  } else {
   maximum = firstMaximum;
  }
  if (!series.IsMinimumAuto()) {
   minimum = series.IsLogarithmic() ? series.ToLogScale(series.GetMinimum()) : series.GetMinimum();
  }
  if (!series.IsMaximumAuto()) {
   maximum = series.IsLogarithmic() ? series.ToLogScale(series.GetMaximum()) : series.GetMaximum();
  }
  if (!AllItemsVisible(first)) {
   return false;
  }
  return AllItemsVisible(second);
 }
 /// <summary>
 /// An empty list, or one with no groups, leaves both bounds at zero. Otherwise the first group
 /// seeds the range and later groups only widen it; the return value of TryGetBounds is ignored.
 /// </summary>
 internal static void GetValueRange(IList values, out double minimum, out double maximum) {
  IList groups = SplitIntoGroups(values);
  minimum = 0d;
  maximum = 0d;
  for (int index = 0; index < groups.Count; index++) {
   double low, high;
   TryGetBounds((ArrayList)groups[index], out low, out high);
   if (index == 0) {
    minimum = low;
    maximum = high;
   } else {
    if (low < minimum) {
     minimum = low;
    }
    if (high > maximum) {
     maximum = high;
    }
   }
  }
 }
 /// <summary>
 /// Crosses-at and log base are copied here but are not among the fields that SnapshotValues saves.
 /// </summary>
 private static void CopyProperties(DataSeries target, DataSeries source) {
  target.ScaleType = source.ScaleType;
  target.SetMaximum(source.GetMaximum());
  target.SetMinimum(source.GetMinimum());
  target.SetCrossesAt(source.GetCrossesAt());
  target.SetMajorUnit(source.GetMajorUnit());
  target.SetLogBase(source.GetLogBase());
  target.SetMinorUnit(source.GetMinorUnit());
 }
 private static void SnapshotValues(DataSeries series) {
  series.SavedScaleType = series.ScaleType;
  series.SavedMaximum = series.GetMaximum();
  series.SavedMinimum = series.GetMinimum();
  series.SavedMajorUnit = series.GetMajorUnit();
  series.SavedMinorUnit = series.GetMinorUnit();
 }
 private static bool AllItemsVisible(IList items) {
  bool result = true;
  foreach (CellRecord5 item in items) {
   if (!item.IsVisible()) {
    result = false;
   }
  }
  return result;
 }
 /// <summary>
 /// True only when every item reports selected; an empty list also gives true.
 /// </summary>
 private static bool AnyItemSelected(IList items) {
  bool result = true;
  foreach (CellRecord5 item in items) {
   if (!item.IsSelected()) {
    result = false;
   }
  }
  return result;
 }
 /// <summary>
 /// Logarithmic axes are handed entirely to ComputeSeriesLayout. On the linear path, ticks is
 /// refilled in place, and the series limits and units change only when at least two ticks result.
 /// </summary>
 internal static void ApplyChartLayout(RenderContext context, DataSeries series, double maximum, double minimum, bool checkVisibility, ArrayList ticks, SeriesChartKind kind, Rectangle bounds, bool horizontal, CellRecord5 record) {
  if (series.IsLogarithmic()) {
   ComputeSeriesLayout(context, series, maximum, minimum, ticks, kind, bounds, horizontal, record);
   return;
  }
  double originalMaximum = maximum;
  double originalMinimum = minimum;
  series.GetContext();
  bool percentStacked = IsTerminatorToken(kind);
  // An all-zero range gets a default top of 1. It becomes 1.2 only when checkVisibility is set and
  // some value of the record is not visible, and 100 for the kinds flagged by IsTerminatorToken.
  if (maximum == minimum && maximum == 0d) {
   double limit = 1.2;
   if (!checkVisibility || AllItemsVisible(record.GetValues())) {
    limit = 1d;
   }
   if (percentStacked) {
    limit = 100d;
   }
   series.SetMaximum(limit);
   maximum = limit;
   originalMaximum = limit;
   series.SetMinimum(0d);
  } else if (maximum <= minimum) {
   if (!series.IsMaximumAuto() && series.IsMinimumAuto()) {
    series.SetMinimum(maximum - 1d);
    minimum = series.GetMinimum();
   } else if (series.IsMaximumAuto() && !series.IsMinimumAuto()) {
    series.SetMaximum(minimum + 1d);
    maximum = series.GetMaximum();
   }
  }
  bool maximumAuto = series.IsMaximumAuto();
  bool minimumAuto = series.IsMinimumAuto();
  double step = 0d;
  int level = 1;
  if (percentStacked) {
   if (maximum == 100d && series.IsMaximumAuto()) {
    series.SetMaximum(100d);
   }
   if (minimum == -100d && series.IsMinimumAuto()) {
    series.SetMinimum(-100d);
   }
   // The auto flags read before pinning 100 or -100 are written back, whatever SetMaximum and
   // SetMinimum did to them.
   series.SetMaximumAuto(maximumAuto);
   series.SetMinimumAuto(minimumAuto);
  }
  double tickMaximum = 0d;
  double tickMinimum = 0d;
  ComputeTickRange(ref tickMaximum, ref tickMinimum, ref minimum, ref maximum, ref step, ref level, series, horizontal, originalMaximum, originalMinimum, maximumAuto, minimumAuto);
  // A fixed minor unit larger than a fixed major unit is rejected, and a fixed minor unit also
  // sets the least step allowed.
  if (!series.IsMinorUnitAuto()) {
   if (!series.IsMajorUnitAuto() && series.GetMajorUnit() < series.GetMinorUnit()) {
    throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 5));
   }
   if (step < series.GetMinorUnit()) {
    step = series.GetMinorUnit();
   }
  }
  BuildTickValues(series, level, step, tickMinimum, tickMaximum, ticks, originalMaximum, originalMinimum, maximumAuto, minimumAuto, percentStacked);
  int labelSize = MeasureLabelWidth(context, series, horizontal, record, bounds);
  int available;
  // The length the labels must fit in comes from the series context's fixed plot size when it has
  // one, otherwise from bounds. Width is used for horizontal axes and height for vertical ones.
  if (series.GetContext().HasFixedPlotSize()) {
   if (horizontal) {
    available = (int)series.GetContext().GetPlotSize().GetWidth();
   } else {
    available = (int)series.GetContext().GetPlotSize().GetHeight();
   }
  } else {
   available = horizontal ? bounds.Width : bounds.Height;
  }
  // Each pass runs the step through NormalizeRange, multiplies it by ten and rebuilds and
  // re-measures the ticks. It stops once the labels fit, three or fewer ticks remain, the major
  // unit is fixed, or the length is zero. Cone, cylinder and line charts also stop at twelve ticks
  // or fewer.
  while (series.IsMajorUnitAuto() && ticks.Count > 3 && labelSize > available && available != 0) {
   SeriesChartKind chartKind = series.GetContext().GetChartKind();
   bool manyLabelsAllowed = chartKind == SeriesChartKind.ConeClustered || chartKind == SeriesChartKind.CylinderClustered || chartKind == SeriesChartKind.CylinderStacked || chartKind == SeriesChartKind.CylinderPercentStacked || chartKind == SeriesChartKind.ConeStacked || chartKind == SeriesChartKind.Line;
   if (manyLabelsAllowed && ticks.Count <= 12) {
    break;
   }
   double unused;
   NormalizeRange(step, out step, out unused);
   step *= 10d;
   BuildTickValues(series, level, step, tickMinimum, tickMaximum, ticks, originalMaximum, originalMinimum, maximumAuto, minimumAuto, percentStacked);
   labelSize = MeasureLabelWidth(context, series, horizontal, record, bounds);
  }
  if (ticks.Count < 2) {
   return;
  }
  // The first tick is taken as the maximum and the last as the minimum.
  series.SetMaximum((double)ticks[0]);
  series.SetMinimum((double)ticks[ticks.Count - 1]);
  if (series.IsMajorUnitAuto()) {
   series.SetMajorUnit(step);
  }
  if (series.IsMinorUnitAuto()) {
   // An automatic minor unit is a fifth of the major unit, so a major unit of 10 gives 2.
   series.SetMinorUnit(series.GetMajorUnit() / 5d);
  }
 }
}

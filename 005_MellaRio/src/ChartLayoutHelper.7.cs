/*
 * Decides on which side an axis is drawn from the settings of the range it crosses, then trims a
 * layout rectangle to leave room for that axis's labels and title. The first overload stores its
 * choice in axis.Dock as 0, 1, 2 or 3, and for automatic crossing it may also write the cross
 * range's cross value. The other overloads read Dock and move or shrink bounds edge by edge. For
 * Dock 3, the spacing overload hands off to the last overload, which places the labels at the
 * crossing point found by proportion along the rectangle.
 */
using System.Collections;
using System.Drawing;

partial class ChartLayoutHelper {

  /// <summary>
  /// Explicit Primary and Secondary modes pick a fixed side, and a reversed cross range swaps them.
  /// Auto starts at Dock 3 and moves to an edge only when the cross point lands on a boundary.
  /// </summary>
  static void ApplyDockLayout(ValueRange axis, ValueRange crossAxis, SeriesCollection series, ChartModel2 model) {
    TokenKind kind = series.GetSeries(0).GetKind();
    switch (axis.GetLayoutMode()) {
      case LayoutMode2.Primary:
        axis.Dock = 2;
        if (crossAxis.IsReversed())
          axis.Dock = 1;
        return;
      case LayoutMode2.Secondary:
        axis.Dock = 1;
        if (crossAxis.IsReversed())
          axis.Dock = 2;
        return;
      case LayoutMode2.Auto:
        break;
      case LayoutMode2.Hidden:
        axis.Dock = 0;
        return;
      default:
        return;
    }
    axis.Dock = 3;
    if (crossAxis.GetCrossMode() == Alignment3.Maximum) {
      if (crossAxis.IsReversed())
        axis.Dock = 1;
      else
        axis.Dock = 2;
    }
    else if (crossAxis.GetCrossMode() == Alignment3.Auto) {
      // Percent displays always cross at 0. Normal and stacked ones cross at 0 only when
      // CrossesAtZero accepts the first series' kind, and otherwise at the range minimum.
      if (crossAxis.GetDisplayMode() == DisplayMode.Percent || crossAxis.GetDisplayMode() == DisplayMode.PercentStacked) {
        crossAxis.SetCrossValue(0d);
      }
      else if (crossAxis.GetDisplayMode() == DisplayMode.Normal || crossAxis.GetDisplayMode() == DisplayMode.Stacked) {
        if (CrossesAtZero(kind))
          crossAxis.SetCrossValue(0d);
        else
          crossAxis.SetCrossValue(crossAxis.GetMinimum());
      }
    }
    // The Maximum and Auto cases end here, so only Custom crossing goes on to test its cross value
    // against the range ends.
    if (crossAxis.GetCrossMode() != Alignment3.Custom)
      return;
    // Value scales, non-normal displays and scatter or bubble series are compared against the
    // numeric minimum. Everything else is treated as category positions counted from 1.
    bool useMinimum = crossAxis.GetScaleKind() == ScaleKind2.Value
      || (crossAxis.GetDisplayMode() != DisplayMode.Normal && crossAxis.GetDisplayMode() != DisplayMode.Stacked)
      || series.GetSeries(0).GetKind() == TokenKind.Scatter
      || series.GetSeries(0).GetKind() == TokenKind.Bubble;
    if (useMinimum) {
      double minimum = crossAxis.GetMinimum();
      if (crossAxis.GetCrossValue() <= minimum) {
        if (crossAxis.IsReversed())
          axis.Dock = 2;
        else
          axis.Dock = 1;
      }
      return;
    }
    // Between-category placement or a transposed model adds one slot. A count of 1 or less becomes
    // 2, so the range [first, count] is never empty.
    int count = FindMaxOffset((IList)series.GetItems());
    if (crossAxis.IsBetweenCategories() || model.IsTransposed())
      count++;
    int first = 1;
    if (count <= first)
      count = 2;
    double cross = crossAxis.GetCrossValue();
    if (crossAxis.GetCrossMode() == Alignment3.Maximum)
      cross = count;
    if (cross > count)
      cross = count;
    else if (cross < first)
      cross = first;
    // The cross value is clamped into [1, count], so a custom value of 0.5 with a count of 4
    // becomes 1 and docks the axis at 1 (2 when reversed).
    if (crossAxis.IsReversed()) {
      if (cross == first)
        axis.Dock = 2;
    }
    else if (cross == first) {
      axis.Dock = 1;
    }
  }

  /// <summary>
  /// For horizontal axes, Dock 1 takes label and title height off the bottom and Dock 2 takes it
  /// off the top. For vertical axes, Dock 1 takes width off the left and Dock 2 off the right.
  /// </summary>
  static void ApplyDockLayout(ChartModel2 model, RenderContext context, ValueRange axis, Size labelSize, Size titleSize, ref Rectangle bounds, bool horizontal) {
    if (horizontal) {
      switch (axis.Dock) {
        case 1:
          bounds.Height -= labelSize.Height;
          bounds.Height -= titleSize.Height;
          break;
        case 2:
          bounds.Y += labelSize.Height;
          bounds.Height -= labelSize.Height;
          bounds.Y += titleSize.Height;
          bounds.Height -= titleSize.Height;
          break;
        case 3:
          if (model.IsTransposed())
            bounds.Height -= 5;
          break;
      }
    }
    else {
      switch (axis.Dock) {
        case 1:
          // When transposed, only the part of label plus title that is wider than the plot area is
          // taken. For example, 30 + 20 against a plot width of 40 shifts X by 10.
          if (model.IsTransposed()) {
            Size plotSize = model.GetPlotArea().GetSize();
            if (labelSize.Width + titleSize.Width > plotSize.Width) {
              bounds.X += labelSize.Width + titleSize.Width - plotSize.Width;
              bounds.Width -= labelSize.Width + titleSize.Width - plotSize.Width;
            }
          }
          else {
            bounds.X += labelSize.Width;
            bounds.Width -= labelSize.Width;
            bounds.X += titleSize.Width;
            bounds.Width -= titleSize.Width;
          }
          break;
        case 2:
          bounds.Width -= labelSize.Width;
          bounds.Width -= titleSize.Width;
          break;
      }
    }
    MathHelper2.Normalize(ref bounds);
  }

  /// <summary>
  /// Same edge trimming, but with a single spacing in place of the title. Here the horizontal flag
  /// adjusts X and Width, and the other branch adjusts Y and Height.
  /// </summary>
  static void ApplyDockLayout(ChartModel2 model, RenderContext context, ValueRange axis, Size labelSize, int spacing, ref Rectangle bounds, bool horizontal) {
    if (horizontal) {
      switch (axis.Dock) {
        case 1:
          if (model.IsTransposed()) {
            Size plotSize = model.GetPlotArea().GetSize();
            if (labelSize.Width + spacing > plotSize.Width) {
              bounds.X += labelSize.Width + spacing - plotSize.Width;
              bounds.Width -= labelSize.Width + spacing - plotSize.Width;
            }
          }
          else {
            bounds.X += labelSize.Width + spacing;
            bounds.Width -= labelSize.Width + spacing;
          }
          break;
        case 2:
          bounds.Width -= labelSize.Width + spacing;
          break;
        case 3:
          ApplyDockLayout(LabelLayout2.ResolveChildItem(axis), ref bounds, horizontal, labelSize, spacing);
          break;
      }
    }
    else {
      // A transposed category axis in this branch is hidden. Setting Dock to 0 matches no case
      // below, so bounds are only normalized.
      if (model.IsTransposed() && axis.GetScaleKind() != ScaleKind2.Value) {
        axis.Dock = 0;
        axis.SetLabelPosition(LabelPosition4.None);
        axis.SetTickLabelPosition(LabelPosition4.None);
        spacing = 0;
      }
      switch (axis.Dock) {
        case 1:
          bounds.Height -= labelSize.Height + spacing;
          break;
        case 2:
          if (model.IsTransposed() && axis.GetScaleKind() == ScaleKind2.Value) {
            bounds.Y += labelSize.Height + spacing;
            bounds.Height -= labelSize.Height + spacing + LayoutSpacing;
          }
          else {
            bounds.Y += labelSize.Height + spacing;
            bounds.Height -= labelSize.Height + spacing;
          }
          break;
        case 3:
          if (model.IsTransposed() && axis.GetScaleKind() == ScaleKind2.Value)
            bounds.Height -= LayoutSpacing;
          else
            ApplyDockLayout(LabelLayout2.ResolveChildItem(axis), ref bounds, horizontal, labelSize, spacing);
          break;
      }
    }
    MathHelper2.Normalize(ref bounds);
  }

  /// <summary>
  /// Label size plus spacing is compared with the distance from the range start to the crossing
  /// point. Any overlap is cut from the start edge, or from the far edge when the range is
  /// reversed.
  /// </summary>
  internal static void ApplyDockLayout(ValueRange axis, ref Rectangle bounds, bool horizontal, Size labelSize, int spacing) {
    var size = new Size(labelSize.Width, labelSize.Height);
    size.Width += spacing;
    size.Height += spacing;
    float length = horizontal ? bounds.Width : bounds.Height;
    // On log scales the minimum, maximum and cross value are all converted with Log10 before the
    // proportion is taken.
    double cross = axis.IsLogScale() ? MathHelper2.Log10(axis.GetCrossValue()) : axis.GetCrossValue();
    double maximum = axis.IsLogScale() ? MathHelper2.Log10(axis.GetMaximum()) : axis.GetMaximum();
    double minimum = axis.IsLogScale() ? MathHelper2.Log10(axis.GetMinimum()) : axis.GetMinimum();
    if (axis.GetCrossMode() == Alignment3.Maximum)
      cross = maximum;
    if (cross > maximum)
      cross = maximum;
    if (cross < minimum)
      cross = minimum;
    // Example: min 0, max 100, cross 25 and length 200 give an offset of 50.
    float offset = (float)((cross - minimum) / (maximum - minimum) * length);
    if (horizontal) {
      var original = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
      // Each pass rebuilds bounds from the original. Pass two uses the offset rescaled to the
      // shrunk width. Example: a label width of 80 with offset 50 cuts 30, and width 170 rescales
      // the offset to 42.5. Pass two then cuts (int)37.5 = 37, leaving width 163.
      for (int pass = 2; pass > 0; pass--) {
        bounds = new Rectangle(original.X, original.Y, original.Width, original.Height);
        int overlap = (int)(size.Width - offset);
        if (overlap > 0) {
          if (axis.IsReversed()) {
            bounds.Width -= overlap;
          }
          else {
            bounds.X += overlap;
            bounds.Width -= overlap;
          }
        }
        // The offset is a float, so the rescaled value keeps fractions until the next overlap is
        // truncated to int.
        offset = bounds.Width * offset / original.Width;
      }
    }
    else {
      var original = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
      for (int pass = 2; pass > 0; pass--) {
        bounds = new Rectangle(original.X, original.Y, original.Width, original.Height);
        // Vertically the start side is the bottom, so the height shrinks there. A reversed range
        // instead moves Y down and takes the cut from the top.
        int overlap = (int)(size.Height - offset);
        if (overlap > 0) {
          if (axis.IsReversed()) {
            bounds.Y += overlap;
            bounds.Height -= overlap;
          }
          else {
            bounds.Height -= overlap;
          }
        }
        offset = bounds.Height * offset / original.Height;
      }
    }
  }
}

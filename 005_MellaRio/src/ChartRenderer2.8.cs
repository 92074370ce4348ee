internal partial struct ChartRenderer2
{
  /// <summary>创建柱形图项</summary>
  private static System.Collections.ArrayList LayoutSeries(
    RenderContext context,
    DataSeries series,
    System.Drawing.Rectangle bounds)
  {
    // The axisKind check below picks which group every later step uses: the category range, value
    // range, bar count and category list all come from either the primary or the secondary set.
    ChartModel2 model = series.muv();
    AxisKind axisKind = series.mvm();
    TokenKind token = TokenKind.Column;
    SeriesCollection collection = model.ahbx();
    // Both settings are read as percentages and turned into fractions, so 50 becomes 0.5; barWidth
    // further down uses them.
    float overlap = series.__n4ec9599fc203d176a301536c() / 100f;
    float gapRatio = series.__n4523540f1504cd17100c4835() / 100f;
    ValueRange categoryRange;
    ValueRange valueRange;
    int barCount;
    System.Collections.ArrayList categories;
    if (axisKind == AxisKind.Primary)
    {
      categoryRange = model.__n4a44dc15364204a80fe80e90();
      valueRange = model.ahbz();
      barCount = collection.arxs(AxisKind.Primary, token);
      categories = ChartLayoutHelper.CollectChildLists((System.Collections.IList) model.ahbx().arxp(), series.muv().__n7a61b53701befdae0eeeffae());
    }
    else
    {
      categoryRange = model.ahbt();
      valueRange = model.ahca();
      barCount = collection.arxs(AxisKind.Secondary, token);
      categories = ChartLayoutHelper.CollectChildLists((System.Collections.IList) model.ahbx().arxr(), series.muv().__n7a61b53701befdae0eeeffae());
    }
    // Every value-to-pixel conversion below divides by span, so a zero span gives infinite or NaN
    // heights.
    float span = (float) (valueRange.__nb17ef6d19c7a5b1ee83b907c() - valueRange.__nf5ca38f748a1d6eaf726b8a4());
    float baseline;
    // When __n44cb730c420480a0477b505a is true the baseline is measured up from the bottom,
    // otherwise down from the top. With Y 0, Height 200, span 100 and __nb17ef6d19c7a5b1ee83b907c
    // at 25, the baseline is 150 in the first case and 50 in the second.
    if (valueRange.__n44cb730c420480a0477b505a())
      baseline = bounds.Bottom - (float) valueRange.__nb17ef6d19c7a5b1ee83b907c() / span * bounds.Height;
    else
      baseline = bounds.Y + (float) valueRange.__nb17ef6d19c7a5b1ee83b907c() / span * bounds.Height;
    System.Collections.ArrayList result = new System.Collections.ArrayList();
    int count = categories.Count;
    ScaleInfo scale = categoryRange.__nd4735e3a265e16eee03f5971();
    int minDate = (int) categoryRange.__nf5ca38f748a1d6eaf726b8a4();
    int maxDate = (int) categoryRange.__nb17ef6d19c7a5b1ee83b907c();
    int slotCount;
    // If either flag is set, one extra slot is added. Otherwise the count is kept at least 1, so
    // slotWidth never divides by zero.
    if (categoryRange.__n5feceb66ffc86f38d952786c() || model.__ne29c9c180c6279b0b02abd6a())
    {
      slotCount = LabelLayout2.CountYearsBetween(scale, maxDate, minDate, series.muv().__n7a61b53701befdae0eeeffae()) + 1;
    }
    else
    {
      slotCount = LabelLayout2.CountYearsBetween(scale, maxDate, minDate, series.muv().__n7a61b53701befdae0eeeffae());
      if (slotCount == 0)
        slotCount = 1;
    }
    // For example, a width of 600 with 6 slots gives slots 100 pixels wide.
    double slotWidth = (double) bounds.Width / (double) slotCount;
    System.Collections.ArrayList merged = new System.Collections.ArrayList();
    for (int index = 0; index < count; ++index)
    {
      DataPoint3 point = series.mvd().owq(index);
      // The slot holds barCount bars, less the overlapped parts, plus one gap. With slotWidth 100,
      // barCount 3, overlap 0 and gapRatio 1.5 this is 100 / 4.5, about 22.2 pixels.
      float barWidth = (float) (slotWidth / (barCount - overlap * (barCount - 1) + gapRatio));
      float overlapWidth = barWidth * overlap;
      float gapWidth = barWidth * gapRatio;
      // Each category entry must parse as an integer, or int.Parse throws. The same index is used
      // to read this series' data point.
      int category = int.Parse(categories[index].ToString());
      category = LabelLayout2.TruncateToPeriod(scale, category, series.muv().__n7a61b53701befdae0eeeffae());
      // The category is cut to its period and counted in slots from minDate. Without either flag,
      // the offset moves back half a slot.
      int slot = LabelLayout2.CountYearsBetween(scale, category, minDate, series.muv().__n7a61b53701befdae0eeeffae());
      float offset = (float) (slotWidth * slot);
      if (!categoryRange.__n5feceb66ffc86f38d952786c() && !model.__ne29c9c180c6279b0b02abd6a())
        offset -= (float) (slotWidth / 2d);
      float left;
      // In the reversed case bars are placed leftward from the right edge. Both branches keep a
      // 1-pixel margin and half a gap.
      if (categoryRange.__n44cb730c420480a0477b505a())
        left = bounds.X + bounds.Width - offset - gapWidth / 2f - barWidth - 1f;
      else
        left = bounds.X + offset + gapWidth / 2f + 1f;
      System.Collections.IList seriesList = collection.arxq(axisKind, new TokenKind[] { token });
      int seriesIndex = collection.arxq(series, axisKind, new TokenKind[] { token });
      // If this series is not in the collection, the method stops and returns the entries gathered
      // so far.
      if (seriesIndex == -1)
        return result;
      int seriesOrder = series.mvo();
      // Each series sits seriesIndex steps over, each step being the part of a bar that does not
      // overlap the next.
      if (categoryRange.__n44cb730c420480a0477b505a())
        left -= seriesIndex * (barWidth - overlapWidth);
      else
        left += seriesIndex * (barWidth - overlapWidth);
      System.Collections.ArrayList segments = new System.Collections.ArrayList();
      if (point != null)
      {
        double value = point.__n8527a891e224136950ff32ca();
        double total = value;
        // Stacking only adds earlier series whose values have the same sign. For example, earlier
        // values 30 and -10 with this value 20 give a total of 50. Total is the outer end of this
        // bar's segment.
        if (value >= 0d)
        {
          for (int other = 0; other < seriesIndex; ++other)
          {
            DataPoint3 stacked = ((DataSeries) seriesList[other]).mvd().owq(index);
            if (stacked != null)
            {
              double stackedValue = stacked.__n8527a891e224136950ff32ca();
              if (stackedValue > 0d)
                total += stackedValue;
            }
          }
        }
        else
        {
          for (int other = 0; other < seriesIndex; ++other)
          {
            DataPoint3 stacked = ((DataSeries) seriesList[other]).mvd().owq(index);
            if (stacked != null)
            {
              double stackedValue = stacked.__n8527a891e224136950ff32ca();
              if (stackedValue <= 0d)
                total += stackedValue;
            }
          }
        }
        // Height is this segment's length in pixels, and top is the distance from the baseline to
        // the stack's outer end.
        float height = (float) System.Math.Abs(value) / span * bounds.Height;
        float top = (float) System.Math.Abs(total) / span * bounds.Height;
        bool isEmpty = height == 0f;
        Axis errorBar = series.mux();
        // An error bar is placed unless its kind is ScaleKind.Horizontal. Its anchor starts at the
        // bar's centre on the baseline and is then moved to the stack end.
        if (errorBar != null && errorBar.__n4e07408562bedb8b60ce05c1() != ScaleKind.Horizontal)
        {
          System.Drawing.PointF anchor = new System.Drawing.PointF(left + barWidth / 2f, baseline);
          double plus = 0d;
          double minus = 0d;
          switch (errorBar.__ne7f6c011776e8db7cd330b54())
          {
            case LabelPosition.Custom:
              // With Custom, values come from the per-index lists, and missing entries count as 0.
              // With Percentage, 10 on a value of -40 gives 4 each way. Any other case leaves both
              // at 0.
              plus = errorBar.__n4b227777d4dd1fc61c6f884f().Count > index ? errorBar.aykn(errorBar.__n4b227777d4dd1fc61c6f884f()[index]) : 0d;
              minus = errorBar.__nef2d127de37b942baad06145().Count > index ? errorBar.aykn(errorBar.__nef2d127de37b942baad06145()[index]) : 0d;
              break;
            case LabelPosition.Fixed:
              plus = errorBar.__nd4735e3a265e16eee03f5971();
              minus = plus;
              break;
            case LabelPosition.Percentage:
              plus = errorBar.__nd4735e3a265e16eee03f5971() * System.Math.Abs(value) / 100d;
              minus = plus;
              break;
          }
          float plusLength = (float) plus / span * bounds.Height;
          float minusLength = (float) minus / span * bounds.Height;
          if (valueRange.__n44cb730c420480a0477b505a())
          {
            if (value < 0d)
              anchor.Y -= top;
            else
              anchor.Y += top;
          }
          else
          {
            if (value < 0d)
              anchor.Y += top;
            else
              anchor.Y -= top;
          }
          errorBar.aykn(anchor, plusLength, minusLength);
        }
        // This turns top from a distance off the baseline into the rectangle's top edge, taking
        // the sign and direction into account.
        if (valueRange.__n44cb730c420480a0477b505a())
          top = value < 0d ? baseline - top : baseline + top - height;
        else
          top = value < 0d ? baseline + top - height : baseline - top;
        if (point.ydu().aykb())
          height--;
        // The extra pixel of height makes up for the decrement above.
        System.Drawing.RectangleF rect = new System.Drawing.RectangleF(left, top, barWidth, height + 1f);
        // The rectangle is clipped to the bounds vertically. The bottom may stick out by one pixel
        // before it is trimmed.
        if (rect.Y < bounds.Y)
        {
          rect.Height -= bounds.Y - rect.Y;
          rect.Y = (float) bounds.Y;
        }
        if (rect.Bottom > bounds.Bottom + 1)
          rect.Height -= rect.Bottom - bounds.Bottom;
        // Bars wholly outside the bounds horizontally are skipped. Bars that are partly outside
        // are trimmed on the side that sticks out.
        if (rect.Right >= bounds.X && rect.Left <= bounds.Right)
        {
          if (rect.X < bounds.X)
          {
            rect.Width -= bounds.X - rect.X;
            rect.X = (float) bounds.X;
          }
          else if (rect.Right > bounds.Right)
            rect.Width -= rect.Right - bounds.Right;
          // Bars trimmed to under about a third of their width are dropped. For barWidth 22 the
          // limit is 7, which rect.Width plus 1 must reach.
          if (rect.Width + 1f >= (barWidth - 1f) / 3f)
          {
            // Zero-height bars are not drawn, but they are still recorded below.
            if (!isEmpty)
              DrawLabelCell(context, point, rect, model.__n7902699be42c8a8e46fbbb45(series.__n0b918943df0962bc7a1824c0()).uno(seriesOrder), baseline, valueRange);
            object[] entry = new object[5];
            bool above;
            // A midpoint above the baseline means above. A zero value falls back to the opposite
            // of the range flag.
            if (rect.Y + rect.Height / 2f < baseline)
              above = true;
            else if (value != 0d)
              above = false;
            else
              above = !valueRange.__n44cb730c420480a0477b505a();
            // The entry holds the series order, point index, rectangle, category range and the
            // above flag.
            entry[0] = (object) seriesOrder;
            entry[1] = (object) index;
            entry[2] = (object) rect;
            entry[3] = categoryRange;
            entry[4] = (object) above;
            if (!point.__n5feceb66ffc86f38d952786c())
              result.Add((object) entry);
            // Rectangles and flags are stored in pairs for MergeSegments.
            if (series.__nc6f3ac57944a531490cd3990())
            {
              segments.Add((object) rect);
              segments.Add((object) above);
            }
          }
        }
      }
      // merged is passed by reference and shared across all iterations. The call runs even when
      // segments is empty.
      MergeSegments(context, series, ref merged, segments);
    }
    // The result is a list of five-element object arrays, one for each recorded bar.
    return result;
  }
}

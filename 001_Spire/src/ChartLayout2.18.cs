internal partial struct ChartLayout2 {
  /// <summary>
  /// Lays out one bar per series and category. For each series it computes every category's slot
  /// position and bar height and builds corner geometry with ComputeArcPoints. It then passes those
  /// points to RenderSeriesPoints and their label anchors to LayoutBoxes, so a series is drawn
  /// before its labels. The chart value tested against 0–360 ranges below picks one of two loops
  /// and the order in which series and categories are visited.
  /// </summary>
  private static void LayoutEntries(RenderContext3 context, ChartModel chart, float depth, double crossValue) {
    ChartBuilder builder = chart.aggy();
    _ = builder.Count;
    AxisScale2 valueAxis = chart.agha();
    AxisScale2 categoryAxis = chart.__n6b51d431df5d7f141cbececc();
    AxisScale2 seriesAxis = chart.aghc();
    float widthRatio = chart.__n535fa30d7e25dd8a49f15367() / 100f;
    float gapRatio = chart.__nc2356069e9d1e79ca9243781() / 100f;
    System.Collections.ArrayList labels = new System.Collections.ArrayList();
    PairedIndex pairedIndex = categoryAxis.__n4523540f1504cd17100c4835();
    int categoryMin = (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4();
    int categoryMax = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
    int slotCount = 0;

    // The category axis flag forces the between-categories layout; otherwise the chart's own
    // setting decides.
    bool betweenCategories;
    if (categoryAxis.__n5feceb66ffc86f38d952786c()) {
      betweenCategories = true;
    }
    else {
      betweenCategories = chart.__n624b60c58c9d8bfb6ff1886c();
    }

    // Between categories adds one extra slot. If pac returns 4, there are 5 slots; otherwise there
    // are 4, and a result of 0 becomes 1 so the width division below never divides by zero.
    if (betweenCategories) {
      slotCount = ChartLabelLayout.pac(pairedIndex, categoryMax, categoryMin, chart.__n9f14025af0065b30e47e23eb()) + 1;
    }
    else {
      slotCount = ChartLabelLayout.pac(pairedIndex, categoryMax, categoryMin, chart.__n9f14025af0065b30e47e23eb());
      if (slotCount == 0) {
        slotCount = 1;
      }
    }

    float slotWidth = chart.aghe().agel() / slotCount;
    // The bar width scales the slot by the first ratio and shrinks it by the gap ratio. A 100-wide
    // slot with settings 80 and 25 gives 100 * 0.8 / 1.25 = 64.
    float barWidth = slotWidth * widthRatio / (1f + gapRatio);
    System.Collections.ArrayList seriesPoints = new System.Collections.ArrayList();
    System.Collections.IList seriesList = builder.avlz();
    System.Collections.ArrayList categories = AxisLabelLayout.CollectDescendants(chart.aggy().avlq(), chart.__n9f14025af0065b30e47e23eb());
    int categoryCount = categories.Count;

    // This loop handles values in [0,90) or [180,270); the second loop below handles [90,180) and
    // [270,360), and any other value lays out nothing.
    bool frontFacing = chart.__n785f3ec7eb32f30b90cd0fcf() >= 0 && chart.__n785f3ec7eb32f30b90cd0fcf() < 90
      || chart.__n785f3ec7eb32f30b90cd0fcf() >= 180 && chart.__n785f3ec7eb32f30b90cd0fcf() < 270;

    if (frontFacing) {
      for (int seriesStep = 0; seriesStep < seriesList.Count; seriesStep++) {
        // Series are visited last to first, and a value in [180,270) reverses that again. With 3
        // series, step 0 gives index 2, then 3 - 1 - 2 = 0 in that range. A reversed series axis
        // flips the order once more.
        int seriesIndex = seriesList.Count - 1 - seriesStep;
        if (chart.__n785f3ec7eb32f30b90cd0fcf() >= 180 && chart.__n785f3ec7eb32f30b90cd0fcf() < 270) {
          seriesIndex = seriesList.Count - 1 - seriesIndex;
        }
        if (seriesAxis.__n2c624232cdd221771294dfbb()) {
          seriesIndex = seriesList.Count - 1 - seriesIndex;
        }
        ChartSeries2 series = (ChartSeries2)seriesList[seriesIndex];
        int seriesNumber = series.avkt();
        DataPointCollection2 points = series.avkj();

        for (int categoryStep = 0; categoryStep < categoryCount; categoryStep++) {
          int categoryPosition = categoryStep;
          // Categories are walked backwards only in [180,270), matching the series reversal above.
          if (chart.__n785f3ec7eb32f30b90cd0fcf() >= 180 && chart.__n785f3ec7eb32f30b90cd0fcf() < 270) {
            categoryPosition = categoryCount - 1 - categoryPosition;
          }
          // Category entries are parsed as integers, mapped through pad, and turned by pac into a
          // slot count measured from the category axis minimum.
          int category = int.Parse(categories[categoryPosition].ToString());
          category = ChartLabelLayout.pad(pairedIndex, category, chart.__n9f14025af0065b30e47e23eb());
          int slot = ChartLabelLayout.pac(pairedIndex, category, (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4(), chart.__n9f14025af0065b30e47e23eb());
          // The position is the plot's left coordinate plus slot * slotWidth. With slotWidth 50
          // and slot 2 this is the left coordinate + 100, plus 25 more when bars sit between
          // categories.
          float slotOffset = (float)(slotWidth * slot);
          float position = chart.aghe().ageh() + slotOffset;
          if (betweenCategories) {
            position += slotWidth / 2f;
          }

          // The data point index flips only with the category axis reversal, independently of the
          // quadrant-based visiting order.
          int pointIndex = categoryPosition;
          if (categoryAxis.__n2c624232cdd221771294dfbb()) {
            pointIndex = categoryCount - 1 - categoryPosition;
          }
          DataPoint point = points.aeoa(pointIndex);
          // A missing or flagged point still adds a null to seriesPoints in this loop, while the
          // second loop simply skips it.
          if (point == null || point.__n5feceb66ffc86f38d952786c()) {
            seriesPoints.Add((object)null);
            continue;
          }

          double pointValue = valueAxis.__n19581e27de7ced00ff1ce50b(point.__n3fdba35f04dc8c462986c992());
          // The height is the gap between the cross value and the point, as a fraction of the
          // value axis span times the plot extent agen. With cross 0, value 25, span 0–100 and
          // agen 200, the height is -50. The sign flips when the value axis is reversed.
          float height = (float)(crossValue - pointValue) / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * chart.aghe().agen();
          if (valueAxis.__n2c624232cdd221771294dfbb()) {
            height = -height;
          }

          // Each entry pairs the data point with the PointF array from ComputeArcPoints; the
          // series number is passed 1-based.
          object[] entry = new object[2];
          entry[0] = point;
          entry[1] = ComputeArcPoints(context, chart, depth, height, position, barWidth, seriesNumber + 1, seriesList.Count);
          seriesPoints.Add((object)entry);

          // The label anchors at point 1 of that array when the value is in [90,270), otherwise at
          // point 0.
          int cornerIndex = 0;
          if (!(chart.__n785f3ec7eb32f30b90cd0fcf() < 90) && !(chart.__n785f3ec7eb32f30b90cd0fcf() >= 270)) {
            cornerIndex = 1;
          }

          // This three-element form (series number, point index, anchor) is what LayoutBoxes reads
          // when it has no fourth element.
          object[] label = new object[3];
          label[0] = (object)seriesNumber;
          label[1] = (object)pointIndex;
          label[2] = (object)((System.Drawing.PointF[])entry[1])[cornerIndex];
          labels.Add((object)label);
        }

        // Points are rendered and labels placed once per series, and both lists are cleared so the
        // next series starts empty.
        RenderSeriesPoints(context, chart, (System.Collections.IList)seriesPoints);
        seriesPoints.Clear();
        LayoutBoxes(context, chart, labels);
        labels.Clear();
      }
      return;
    }

    bool backFacing = chart.__n785f3ec7eb32f30b90cd0fcf() >= 90 && chart.__n785f3ec7eb32f30b90cd0fcf() < 180
      || chart.__n785f3ec7eb32f30b90cd0fcf() >= 270 && chart.__n785f3ec7eb32f30b90cd0fcf() < 360;
    if (!backFacing) {
      return;
    }

    // Here series and categories run first to last, both reversed in [270,360), and the series
    // order flips again for a reversed series axis.
    for (int seriesStep = 0; seriesStep < seriesList.Count; seriesStep++) {
      int seriesIndex = seriesStep;
      if (chart.__n785f3ec7eb32f30b90cd0fcf() >= 270 && chart.__n785f3ec7eb32f30b90cd0fcf() < 360) {
        seriesIndex = seriesList.Count - 1 - seriesIndex;
      }
      if (seriesAxis.__n2c624232cdd221771294dfbb()) {
        seriesIndex = seriesList.Count - 1 - seriesIndex;
      }
      ChartSeries2 series = (ChartSeries2)seriesList[seriesIndex];
      int seriesNumber = series.avkt();
      DataPointCollection2 points = series.avkj();

      for (int categoryStep = 0; categoryStep < categoryCount; categoryStep++) {
        int categoryPosition = categoryStep;
        if (chart.__n785f3ec7eb32f30b90cd0fcf() >= 270 && chart.__n785f3ec7eb32f30b90cd0fcf() < 360) {
          categoryPosition = categoryCount - 1 - categoryPosition;
        }
        int category = int.Parse(categories[categoryPosition].ToString());
        category = ChartLabelLayout.pad(pairedIndex, category, chart.__n9f14025af0065b30e47e23eb());
        int slot = ChartLabelLayout.pac(pairedIndex, category, (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4(), chart.__n9f14025af0065b30e47e23eb());
        float slotOffset = (float)(slotWidth * slot);
        float position = chart.aghe().ageh() + slotOffset;
        if (betweenCategories) {
          position += slotWidth / 2f;
        }

        int pointIndex = categoryPosition;
        if (categoryAxis.__n2c624232cdd221771294dfbb()) {
          pointIndex = categoryCount - 1 - categoryPosition;
        }
        DataPoint point = points.aeoa(pointIndex);
        if (point == null || point.__n5feceb66ffc86f38d952786c()) {
          continue;
        }

        double pointValue = valueAxis.__n19581e27de7ced00ff1ce50b(point.__n3fdba35f04dc8c462986c992());
        float height = (float)(crossValue - pointValue) / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * chart.aghe().agen();
        if (valueAxis.__n2c624232cdd221771294dfbb()) {
          height = -height;
        }

        object[] entry = new object[2];
        entry[0] = point;
        entry[1] = ComputeArcPoints(context, chart, depth, height, position, barWidth, seriesNumber + 1, seriesList.Count);
        seriesPoints.Add((object)entry);

        int cornerIndex = 0;
        if (!(chart.__n785f3ec7eb32f30b90cd0fcf() < 90) && !(chart.__n785f3ec7eb32f30b90cd0fcf() >= 270)) {
          cornerIndex = 1;
        }

        object[] label = new object[3];
        label[0] = (object)seriesNumber;
        label[1] = (object)pointIndex;
        label[2] = (object)((System.Drawing.PointF[])entry[1])[cornerIndex];
        labels.Add((object)label);
      }

      RenderSeriesPoints(context, chart, (System.Collections.IList)seriesPoints);
      seriesPoints.Clear();
      LayoutBoxes(context, chart, labels);
      labels.Clear();
    }
  }

  /// <summary>
  /// Inserts item into items, ordered by its rounded item[2] + item[3]. For example, 10.4 + 5.3 +
  /// 0.5 = 16.2 gives position 16. An empty list just receives the item.
  /// </summary>
  private static void InsertByBounds(double value, object[] item, System.Collections.ArrayList items, AxisScale2 axis) {
    ChartModel model = axis.ahxq();
    int position = (int)((float)item[2] + (float)item[3] + 0.5);
    if (items.Count == 0) {
      items.Add((object)item);
      return;
    }

    for (int index = 0; index < items.Count; index++) {
      object[] current = (object[])items[index];
      int currentPosition = (int)((float)current[2] + (float)current[3] + 0.5);

      // When the model value is negative, the list is kept ascending, so the item goes before the
      // first entry with a larger position.
      if (model.__n5f9c4ab08cac7457e9111a30() < 0) {
        if (position < currentPosition) {
          items.Insert(index, (object)item);
          return;
        }
        // On a tie with a non-reversed axis, a positive value goes before the equal entry and any
        // other value after it; a reversed axis swaps this.
        if (position == currentPosition) {
          if (axis.__n2c624232cdd221771294dfbb()) {
            if (value < 0d) {
              items.Insert(index, (object)item);
            }
            else {
              items.Insert(index + 1, (object)item);
            }
          }
          else {
            if (value > 0d) {
              items.Insert(index, (object)item);
            }
            else {
              items.Insert(index + 1, (object)item);
            }
          }
          return;
        }
      }
      else {
        // Otherwise the list is kept descending, and the tie rule below is the mirror of the
        // ascending case.
        if (position > currentPosition) {
          items.Insert(index, (object)item);
          return;
        }
        if (position == currentPosition) {
          if (axis.__n2c624232cdd221771294dfbb()) {
            if (value > 0d) {
              items.Insert(index, (object)item);
            }
            else {
              items.Insert(index + 1, (object)item);
            }
          }
          else {
            if (value < 0d) {
              items.Insert(index, (object)item);
            }
            else {
              items.Insert(index + 1, (object)item);
            }
          }
          return;
        }
      }

      // If the last entry has been passed without an insert, the item is appended at the end.
      if (index == items.Count - 1) {
        items.Add((object)item);
        return;
      }
    }
  }

  /// <summary>
  /// Moves position by LayoutMetrics.ageq, subtracting it when upward and adding it otherwise. It
  /// then compares the centre (location + half size) with the edge agek and passes twice their
  /// distance to GetCornerPoint. With edge 100, location 80 and size 10, the centre is 85, the
  /// extent 30 and the corner 0; a centre past the edge uses corner 1.
  /// </summary>
  private static System.Drawing.PointF PlaceAtEdge(ChartModel chart, float location, float size, float offset, float position, bool upward) {
    float halfSize = size / 2f;
    float shift = LayoutMetrics.ageq;
    if (upward) {
      position -= shift;
    }
    else {
      position += shift;
    }

    float edge = chart.aghe().agek();
    location += halfSize;
    float extent;
    if (location <= edge) {
      extent = 2f * (edge - location);
      return GetCornerPoint(chart, offset + position, extent, 0f, 0);
    }
    extent = 2f * (location - edge);
    return GetCornerPoint(chart, offset + position, extent, 0f, 1);
  }

  internal static System.Drawing.PointF ComputeAnchorPoint(ChartModel chart, float location, float size, float depth, float position, float width) {
    // Integer division gives octants; a value of 100 gives octant 2, which shifts by the full size
    // and zeroes depth.
    int octant = chart.__n785f3ec7eb32f30b90cd0fcf() / 45;
    float shift = 0f;
    int side = 0;
    // Octants 1, 2, 5 and 6 zero the depth, and 3 and 4 set side. Values outside 0–8 match no
    // case, keeping shift 0 and the given depth.
    switch (octant) {
      case 0:
      case 8:
        shift = size / 2f;
        break;
      case 1:
        shift = size;
        depth = 0f;
        break;
      case 2:
        shift = size;
        depth = 0f;
        break;
      case 3:
        shift = size / 2f;
        side = 1;
        break;
      case 4:
        shift = size / 2f;
        side = 2;
        break;
      case 5:
        shift = 0f;
        depth = 0f;
        break;
      case 6:
        shift = 0f;
        depth = 0f;
        break;
      case 7:
        shift = size / 2f;
        break;
    }

    float edge = chart.aghe().agek();
    location += shift;
    float extent;
    int corner;
    // A nonzero side picks corners 3 or 2 instead of 0 or 1, on the same before-or-after-edge test
    // as PlaceAtEdge.
    if (location <= edge) {
      extent = 2f * (edge - location);
      corner = side != 0 ? 3 : 0;
    }
    else {
      extent = 2f * (location - edge);
      corner = side != 0 ? 2 : 1;
    }
    // The horizontal argument is the middle of the bar, position + width / 2.
    return GetCornerPoint(chart, position + width / 2f, extent, depth, corner);
  }

  /// <summary>
  /// Each entry holds a series number, a point index, an anchor and an optional bool. The label
  /// text is measured, its box is centred on the anchor and set on the label, and then the cell is
  /// rendered.
  /// </summary>
  internal static void LayoutBoxes(RenderContext3 context, ChartModel chart, System.Collections.ArrayList entries) {
    ChartBuilder builder = chart.aggy();
    for (int index = 0; index < entries.Count; index++) {
      object[] entry = (object[])entries[index];
      int seriesNumber = (int)entry[0];
      int pointIndex = (int)entry[1];
      System.Drawing.PointF anchor = (System.Drawing.PointF)entry[2];
      bool aligned = false;
      bool above = false;
      if (entry.Length == 4) {
        aligned = true;
        above = (bool)entry[3];
      }

      DataLabel label = builder.avlr(seriesNumber).avkj().aeoa(pointIndex).amia();
      System.Drawing.SizeF size = TextLayoutHelper.MeasureCell(context, chart.__n6b51d431df5d7f141cbececc(), builder, seriesNumber, pointIndex, (int)chart.aghe().agel());
      float left = anchor.X - size.Width / 2f;
      float top = anchor.Y - size.Height / 2f;
      // With the bool, the box sits wholly above or below the anchor instead of centred. With
      // anchor Y 200 and height 20, top is 190 when centred, 180 above and 200 below.
      if (aligned) {
        if (above) {
          top = anchor.Y - size.Height;
        }
        else {
          top = anchor.Y;
        }
      }

      // The rectangle is stored before atie is called, and RenderCell then receives athi from the
      // same object.
      label.amgs().athj = new System.Drawing.Rectangle(MathHelper3.rce((double)left), MathHelper3.rce((double)top), MathHelper3.rcc(size.Width), MathHelper3.rcc(size.Height));
      label.amgs().atie();
      TextLayoutHelper.RenderCell(context, chart.__n6b51d431df5d7f141cbececc(), builder, seriesNumber, pointIndex, label.amgs().athi);
    }
  }
}

internal partial struct LabelLayout {
  /// <summary>
  /// Draws a horizontal axis whose values are date units. It draws the axis line at position and
  /// one label per entry of axis.odt, placed by its unit distance from the minimum. Tick marks
  /// follow the major interval, and minor grid marks are then walked outward until they leave the
  /// bounds.
  /// </summary>
  private static void RenderSeries(RenderContext3 context, AxisScale axis, bool opposite, float position, System.Drawing.Rectangle bounds) {
    System.Collections.ArrayList values = axis.odt;
    ChartData2 chartData = axis.oen();
    LineDrawer.wtv(context, bounds.X, position, bounds.Right, position, axis.oeq());
    float labelTop = 0.0f;
    float offset = axis.oet().hcx();
    if (axis.odu != 0) {
      offset += axis.ofa();
    }
    float labelY = 0.0f;
    // odu 1 hangs labels below bounds.Bottom. odu 2 subtracts odp as well, so the label box ends
    // offset above bounds.Y. odu 3 anchors at position, above it when opposite. Any other value
    // leaves labelTop and labelY at 0.
    if (axis.odu == 1) {
      labelTop = bounds.Bottom + offset;
      labelY = bounds.Bottom + offset;
    } else if (axis.odu == 2) {
      labelTop = bounds.Y - offset - axis.odp;
      labelY = bounds.Y - offset;
    } else if (axis.odu == 3) {
      if (opposite) {
        labelTop = position - offset - axis.odp;
        labelY = position - offset;
      } else {
        labelTop = position + offset;
        labelY = position + offset;
      }
    }
    TextStyle style = axis.oet();
    System.Collections.ArrayList items;
    System.Collections.ArrayList[] groups;
    bool customLabels;
    // oeo() picks one of two item lists, group arrays and custom-label flags from the same afnh()
    // source: 0 takes the first set and any other value takes the second.
    if (axis.oeo() == 0) {
      items = chartData.afnh().aqbp();
      groups = chartData.afnh().aqbt();
      customLabels = chartData.afnh().aqbk;
    } else {
      items = chartData.afnh().aqbr();
      groups = chartData.afnh().aqbu();
      customLabels = chartData.afnh().aqbl;
    }
    // hasItems needs a non-empty items list in both cases: either the style flag is set, or there
    // is at least one group array.
    bool hasItems = false;
    if (style.__n4e07408562bedb8b60ce05c1() && items.Count > 0) {
      hasItems = true;
    }
    if (groups != null && groups.Length > 0 && items.Count > 0) {
      hasItems = true;
    }
    int unitCount;
    int maxValue = (int)axis.__nb17ef6d19c7a5b1ee83b907c();
    int minValue = (int)axis.__nf5ca38f748a1d6eaf726b8a4();
    Affine2D baseDate = axis.__nd4735e3a265e16eee03f5971();
    if (chartData.__n4a44dc15364204a80fe80e90().__n5feceb66ffc86f38d952786c() || chartData.__ne29c9c180c6279b0b02abd6a()) {
      unitCount = GetDateDifference(baseDate, maxValue, minValue, axis.oen().__n7a61b53701befdae0eeeffae()) + 1;
    } else {
      unitCount = GetDateDifference(baseDate, maxValue, minValue, axis.oen().__n7a61b53701befdae0eeeffae());
      if (unitCount == 0) {
        unitCount = 1;
      }
    }
    // Pixels per unit: a width of 300 over 5 units gives 60.
    double unitWidth = (double)bounds.Width / unitCount;
    float step = 0.0f;
    float labelX = 0.0f;
    float textX = 0.0f;
    float tickPosition;
    // When this flag is true the axis runs right to left, so ticks start at the right edge and
    // move left.
    if (axis.__n44cb730c420480a0477b505a()) {
      tickPosition = bounds.X + bounds.Width;
    } else {
      tickPosition = bounds.X;
    }
    System.Drawing.SizeF maxSize = new System.Drawing.SizeF(axis.odn, axis.odp);
    for (int index = 0; index < values.Count; index++) {
      // The value is parsed from its string form. Text that is not an integer makes Int32.Parse
      // throw.
      int value = System.Int32.Parse(axis.odt[index].ToString());
      int units = GetDateDifference(baseDate, value, minValue, axis.oen().__n7a61b53701befdae0eeeffae());
      // labelOffset is measured from the minimum. step is the pixel width from this value to the
      // value one major interval later, as given by AddDateUnits. tickPosition accumulates these
      // steps, so tick spacing follows the sequence of values rather than each value's own offset.
      float labelOffset = (float)(unitWidth * units);
      step = (float)(unitWidth * GetDateDifference(baseDate, AddDateUnits(axis.__nd4735e3a265e16eee03f5971(), axis.__ne629fa6598d732768f7c726b(), (int)axis.__n8527a891e224136950ff32ca(), value, axis.oen().__n7a61b53701befdae0eeeffae()), value, axis.oen().__n7a61b53701befdae0eeeffae()));
      // Labels are centred in their unit slot: units 2 with unitWidth 60 gives 120 + 30 = 150.
      if (axis.__n5feceb66ffc86f38d952786c() || chartData.__ne29c9c180c6279b0b02abd6a()) {
        labelOffset += (float)(unitWidth / 2d);
      }
      if (axis.__n44cb730c420480a0477b505a()) {
        labelX = bounds.X + bounds.Width - labelOffset;
        textX = labelX;
        tickPosition -= step;
      } else {
        labelX = bounds.X + labelOffset;
        textX = labelX;
        tickPosition += step;
      }
      // Only every n-th value gets a label, where n is the __n535 interval. That interval must be
      // nonzero, or the modulo throws.
      if (axis.odu != 0 && index % axis.__n535fa30d7e25dd8a49f15367() == 0) {
        System.String text = "";
        System.Drawing.Color color = style.__n6b86b273ff34fce19d6b804e();
        // The label starts from the default cell formatting. It is then replaced by the format of
        // the first item whose date serial equals the value, and break stops at that first match.
        if (hasItems && customLabels) {
          System.String format = "";
          bool linked = false;
          text = FormatCellValue(axis, axis.odt[index]);
          color = TextFormatter.ApplyFormat(axis.odt[index], style.__nd4735e3a265e16eee03f5971(), color);
          foreach (LabelItem item in items) {
            if (LayoutCalculator.ToDateSerial(item.__n5feceb66ffc86f38d952786c(), chartData.__n7a61b53701befdae0eeeffae()) == System.Convert.ToInt32(axis.odt[index])) {
              format = item.__nd4735e3a265e16eee03f5971();
              linked = item.__n6b86b273ff34fce19d6b804e();
              text = TextFormatter.ApplyFormat(axis.oen().__n3d914f9348c9cc0ff8a79716(), axis.odt[index], format, linked);
              color = TextFormatter.ApplyFormat(axis.odt[index], format, color);
              break;
            }
          }
        } else {
          text = FormatCellValue(axis, axis.odt[index]);
          color = TextFormatter.ApplyFormat(axis.odt[index], style.__nd4735e3a265e16eee03f5971(), color);
        }
        // The label box uses odp as its height unless the measured text is shorter, in which case
        // it shrinks to the text height.
        float labelHeight = axis.odp;
        System.Drawing.Size measured = TextMeasurer.MeasureText(context, text, style.__nef2d127de37b942baad06145(), style.__n5feceb66ffc86f38d952786c(), maxSize, TextAlignment.Center, TextAlignment.Center);
        if (measured.Height < axis.odp) {
          labelHeight = measured.Height;
        }
        // The box is odn wide and centred horizontally on labelX.
        System.Drawing.RectangleF labelRect = new System.Drawing.RectangleF(labelX - axis.odn / 2f, labelTop, axis.odn, labelHeight);
        // Angles of 0, 90 and -90 are drawn centred in the rounded box. Any other angle is drawn
        // from the point (textX, labelY) through DrawTruncatedText with the same width and height
        // limits.
        if (style.__nef2d127de37b942baad06145() == 0 || style.__nef2d127de37b942baad06145() == 90 || style.__nef2d127de37b942baad06145() == -90) {
          DrawAlignedText(context, System.Drawing.Rectangle.Round(labelRect), text, style.__nef2d127de37b942baad06145(), style.__n5feceb66ffc86f38d952786c(), color, TextAlignment.Center, TextAlignment.Center);
        } else {
          DrawTruncatedText(context, text, new System.Drawing.PointF(textX, labelY), new System.Drawing.SizeF(axis.odn, labelHeight), style.__nef2d127de37b942baad06145(), style.__n5feceb66ffc86f38d952786c(), color, axis.oeh());
        }
      }
      // Ticks follow their own index interval and are drawn only inside the bounds, edges
      // included.
      if (index % axis.__nb7a56873cd771f2c446d369b() == 0 && tickPosition >= bounds.X && tickPosition <= bounds.X + bounds.Width) {
        DrawTickMarks(context, axis, opposite, tickPosition, position, bounds);
      }
    }
    // The grid walk restarts from the same starting edge as the ticks and uses its own running
    // position.
    float gridPosition;
    if (axis.__n44cb730c420480a0477b505a()) {
      gridPosition = bounds.X + bounds.Width;
    } else {
      gridPosition = bounds.X;
    }
    // previous walks forward one minor interval at a time from the minimum, while nextMajor tracks
    // the next major value so that grid marks landing on it can be skipped.
    int previous = minValue;
    int nextMajor = AddDateUnits(axis.__nd4735e3a265e16eee03f5971(), axis.__ne629fa6598d732768f7c726b(), (int)axis.__n8527a891e224136950ff32ca(), minValue, axis.oen().__n7a61b53701befdae0eeeffae());
    do {
      bool drawGrid = true;
      int current = AddDateUnits(axis.__nd4735e3a265e16eee03f5971(), axis.__n9400f1b21cb527d7fa3d3eab(), (int)axis.__n4ec9599fc203d176a301536c(), previous, axis.oen().__n7a61b53701befdae0eeeffae());
      // A minor step that lands exactly on the next major value draws no grid mark, and the major
      // target moves one interval on.
      if (current == nextMajor) {
        drawGrid = false;
        nextMajor = AddDateUnits(axis.__nd4735e3a265e16eee03f5971(), axis.__ne629fa6598d732768f7c726b(), (int)axis.__n8527a891e224136950ff32ca(), nextMajor, axis.oen().__n7a61b53701befdae0eeeffae());
      }
      // If a minor step jumps past the major target, the target advances by one more major
      // interval. It advances only once per pass.
      if (current >= nextMajor) {
        nextMajor = AddDateUnits(axis.__nd4735e3a265e16eee03f5971(), axis.__ne629fa6598d732768f7c726b(), (int)axis.__n8527a891e224136950ff32ca(), nextMajor, axis.oen().__n7a61b53701befdae0eeeffae());
      }
      float gridStep = (float)(unitWidth * GetDateDifference(baseDate, current, previous, axis.oen().__n7a61b53701befdae0eeeffae()));
      // A zero step would leave gridPosition unchanged and the loop would never end, so the walk
      // stops here.
      if (gridStep == 0f) {
        break;
      }
      if (axis.__n44cb730c420480a0477b505a()) {
        gridPosition -= gridStep;
      } else {
        gridPosition += gridStep;
      }
      if (drawGrid && gridPosition >= bounds.X && gridPosition <= bounds.X + bounds.Width) {
        DrawGridMarks(context, axis, opposite, gridPosition, position, bounds);
      }
      previous = current;
    } while (gridPosition >= bounds.X && gridPosition <= bounds.X + bounds.Width);
  }
  /// <summary>
  /// Draws a numeric horizontal axis. Each value in axis.odt is mapped linearly between the axis
  /// minimum and maximum, its label is optionally scaled and formatted, a tick is drawn at it, and
  /// DrawRow and the legend frame are handled last. It returns without drawing when
  /// MathUtil2.awkn(bounds) is true.
  /// </summary>
  internal static void RenderAxis(RenderContext3 context, AxisScale axis, bool opposite, float position, System.Drawing.Rectangle bounds, ChartSeries2 series) {
    if (MathUtil2.awkn(bounds)) {
      return;
    }
    TokenKind3 kind = series.__n4a44dc15364204a80fe80e90();
    TextStyle style = axis.oet();
    DataPoint firstPoint = series.mbw().obx(0);
    // The number format and linked flag come from the first data point. With no point they are an
    // empty string and false, and usePointFormat stays false.
    System.String numberFormat = firstPoint != null ? firstPoint.__n4523540f1504cd17100c4835() : "";
    bool linked = firstPoint != null && firstPoint.__n4ec9599fc203d176a301536c();
    bool usePointFormat = false;
    if (style.__n4e07408562bedb8b60ce05c1() && firstPoint != null) {
      usePointFormat = true;
    }
    LineDrawer.wtv(context, bounds.X, position, bounds.Right, position, axis.oeq());
    LabelFrame frame = axis.oei();
    float labelTop = 0.0f;
    float padding = 2 * axis.ofa();
    float halfWidth = axis.odn / 2f;
    if (axis.odu == 1) {
      labelTop = bounds.Bottom;
      labelTop += padding;
      // The frame is placed below the label band when labels sit under the line, and above it, by
      // its own height, when they sit over the line.
      frame.atgv().afkb.Y = (int)(labelTop + axis.odo);
    } else if (axis.odu == 2) {
      labelTop = bounds.Y - axis.odo;
      frame.atgv().afkb.Y = (int)labelTop - frame.atgv().__nb7a56873cd771f2c446d369b();
    } else if (axis.odu == 3) {
      if (opposite) {
        labelTop = position - axis.odo;
        frame.atgv().afkb.Y = (int)labelTop - frame.atgv().__nb7a56873cd771f2c446d369b();
      } else {
        labelTop = position;
        labelTop += padding;
        frame.atgv().afkb.Y = (int)(labelTop + axis.odo);
      }
    }
    // The frame is right-aligned to the plot bounds.
    frame.atgv().afkb.X = bounds.Right - frame.atgv().afkb.Width;
    System.Collections.ArrayList values = axis.odt;
    axis.oew();
    axis.oex();
    // range is read from oey() after oew() and oex() have run; oez() follows.
    double range = axis.oey();
    axis.oez();
    // This is a relative tolerance: the awko result is divided by range before it is compared.
    double tolerance = 1e-10;
    if (axis.__n44cb730c420480a0477b505a()) {
      for (int index = axis.odt.Count - 1; index >= 0; index--) {
        double value = (double)axis.odt[index];
        // The `index - 1 > 0` test is false for index 1, so indices 0 and 1 are compared with the
        // next entry and later indices with the previous one. A value whose ratio exceeds 1e-10 is
        // skipped, along with its label and tick.
        if (index - 1 > 0) {
          if (System.Math.Abs(MathUtil2.awko(range, System.Math.Abs(MathUtil2.awko(value, System.Convert.ToDouble(values[index - 1]))))) / range > tolerance) {
            continue;
          }
        } else if (index + 1 < values.Count) {
          if (System.Math.Abs(MathUtil2.awko(range, System.Math.Abs(MathUtil2.awko(value, System.Convert.ToDouble(values[index + 1]))))) / range > tolerance) {
            continue;
          }
        }
        // The mapping is reversed, so the maximum lands at bounds.X. With min 0, max 100, width
        // 200 and value 25 this gives X + 75/100*200 = X + 150.
        float labelX = (float)(bounds.X + (axis.__nb17ef6d19c7a5b1ee83b907c() - value) / (axis.__nb17ef6d19c7a5b1ee83b907c() - axis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Width);
        if (axis.odu != 0) {
          if (LayoutCalculator.IsKeywordToken(kind)) {
            // For kinds accepted by IsKeywordToken, the value is divided by 100 and the number
            // format is replaced before any scaling.
            value /= 100d;
            numberFormat = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("⌒〔", 8);
          }
          System.String text = "";
          System.Drawing.Color color = style.__n6b86b273ff34fce19d6b804e();
          // The value is scaled by a power of ten taken from the frame: an exponent of 3 turns 2.5
          // into 2500.
          value *= System.Math.Pow(10d, (int)axis.oei().__n6b86b273ff34fce19d6b804e());
          if (usePointFormat) {
            text = TextFormatter.ApplyFormat(axis.oen().__n3d914f9348c9cc0ff8a79716(), value, numberFormat, linked);
            color = TextFormatter.ApplyFormat(value, numberFormat, color);
          } else {
            text = FormatCellValue(axis, value);
            color = TextFormatter.ApplyFormat(value, style.__nd4735e3a265e16eee03f5971(), color);
          }
          // The label box is odn wide, centred on labelX, and odo minus the gap tall.
          System.Drawing.RectangleF labelRect = new System.Drawing.RectangleF(labelX - halfWidth, labelTop, axis.odn, axis.odo - padding);
          DrawAlignedText(context, System.Drawing.Rectangle.Round(labelRect), text, style.__nef2d127de37b942baad06145(), style.__n5feceb66ffc86f38d952786c(), color, TextAlignment.Center, TextAlignment.Center);
        }
        // A tick is drawn for every value that passes the filter, even when odu is 0 and no label
        // is drawn.
        DrawTickMarks(context, axis, opposite, labelX, position, bounds);
      }
    } else {
      for (int index = 0; index < axis.odt.Count; index++) {
        double value = (double)axis.odt[index];
        if (index - 1 > 0) {
          if (System.Math.Abs(MathUtil2.awko(range, System.Math.Abs(MathUtil2.awko(value, System.Convert.ToDouble(values[index - 1]))))) / range > tolerance) {
            continue;
          }
        } else if (index + 1 < values.Count) {
          if (System.Math.Abs(MathUtil2.awko(range, System.Math.Abs(MathUtil2.awko(value, System.Convert.ToDouble(values[index + 1]))))) / range > tolerance) {
            continue;
          }
        }
        // The mapping runs forward: with min 0, max 100, width 200 and value 25 this gives X + 50.
        float labelX = (float)(bounds.X + (value - axis.__nf5ca38f748a1d6eaf726b8a4()) / (axis.__nb17ef6d19c7a5b1ee83b907c() - axis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Width);
        if (axis.odu != 0) {
          if (LayoutCalculator.IsKeywordToken(kind)) {
            value /= 100d;
            numberFormat = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("⌒〔", 8);
          }
          System.String text = "";
          System.Drawing.Color color = style.__n6b86b273ff34fce19d6b804e();
          value *= System.Math.Pow(10d, (int)axis.oei().__n6b86b273ff34fce19d6b804e());
          if (usePointFormat) {
            text = TextFormatter.ApplyFormat(axis.oen().__n3d914f9348c9cc0ff8a79716(), value, numberFormat, linked);
            color = TextFormatter.ApplyFormat(value, numberFormat, color);
          } else {
            text = FormatCellValue(axis, value);
            color = TextFormatter.ApplyFormat(value, style.__nd4735e3a265e16eee03f5971(), color);
          }
          System.Drawing.RectangleF labelRect = new System.Drawing.RectangleF(labelX - halfWidth, labelTop, axis.odn, axis.odo - padding);
          DrawAlignedText(context, System.Drawing.Rectangle.Round(labelRect), text, style.__nef2d127de37b942baad06145(), style.__n5feceb66ffc86f38d952786c(), color, TextAlignment.Center, TextAlignment.Center);
        }
        DrawTickMarks(context, axis, opposite, labelX, position, bounds);
      }
    }
    // After all ticks, DrawRow spans the full bounds width, and the legend then receives the frame
    // positioned above.
    DrawRow(context, axis, opposite, position, (float)bounds.X, (float)bounds.Right, bounds);
    ChartLegend.jql(axis.oen(), frame);
  }
}

internal partial struct AxisLabelLayout
{
  /// <summary>
  /// Draws the vertical axis line, then one label and one tick per accepted entry of scale.ahxh,
  /// then the evenly spaced ticks from PaintBulletRange, and finally calls shape.cuq(). The order
  /// of entries depends on scale.__n2c624232cdd221771294dfbb(): when it is true they run first to
  /// last and the label Y grows with the value; otherwise they run last to first and the label Y
  /// grows as the value falls below the maximum.
  /// </summary>
  internal static void PaintBulletItems(RenderContext2 context, AxisScale scale, bool mirrored, float axisX, System.Drawing.Rectangle bounds, ChartSeries3 series)
  {
    int stringKey = 12;
    // When MathHelper.rch accepts the bounds, nothing is drawn at all, including the axis line.
    if (MathHelper.rch(bounds))
      return;
    Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart chartType = series.__n7902699be42c8a8e46fbbb45();
    TextStyle2 textStyle = scale.ahyc();
    DataPoint3 firstPoint = series.avko().aeog(0);
    // With no first data point the format is null, the source flag is false and useSourceFormat
    // stays false, so labels fall back to pag.
    string format = firstPoint != null ? firstPoint.__ne629fa6598d732768f7c726b() : null;
    bool sourceFlag = firstPoint != null && firstPoint.__nb17ef6d19c7a5b1ee83b907c();
    bool useSourceFormat = false;
    if (textStyle.__n4e07408562bedb8b60ce05c1() && firstPoint != null)
      useSourceFormat = true;

    // The axis segment runs from the top to the bottom of bounds at axisX, through the same call
    // the ticks use.
    scale.ahxy().__n5feceb66ffc86f38d952786c(axisX, (float) bounds.Y, axisX, (float) bounds.Bottom);
    BulletShape shape = scale.ahxr();
    Alignment horizontalAlignment = Alignment.Right;
    float labelX = 0f;
    float labelGap = 2f * ScaleByPointFour(scale.ahyc().__n5feceb66ffc86f38d952786c().Size);
    float halfHeight = scale.ahxc / 2f;
    // scale.ahxi selects label placement. With 1, labels end at bounds.X, right-aligned. With 2,
    // they start labelGap past bounds.Right, left-aligned. With 3, they sit beside axisX, on the
    // right only when mirrored. Any other value leaves labelX at 0, but then no labels are drawn
    // (see the check on ahxi below).
    if (scale.ahxi == 1)
    {
      // Example: bounds.X = 100 and ahxb = 40 give labelX = 60, and the shape is placed just left
      // of that.
      labelX = bounds.X - scale.ahxb;
      shape.cup().atho.X = (int) labelX - shape.cup().atho.Width;
    }
    else if (scale.ahxi == 2)
    {
      horizontalAlignment = Alignment.Left;
      labelX = bounds.Right;
      labelX += labelGap;
      shape.cup().atho.X = (int) (labelX + scale.ahxb);
    }
    else if (scale.ahxi == 3)
    {
      if (!mirrored)
      {
        labelX = axisX - scale.ahxb;
        shape.cup().atho.X = (int) labelX - shape.cup().atho.Width;
      }
      else
      {
        horizontalAlignment = Alignment.Left;
        labelX = axisX;
        labelX += labelGap;
        shape.cup().atho.X = (int) (labelX + scale.ahxb);
      }
    }
    shape.cup().atho.Y = bounds.Y;

    System.Collections.ArrayList values = scale.ahxh;
    // When __ne7f6c011776e8db7cd330b54() is true, the limits and the major unit pass through ahxv
    // before use. The raw limits are still used for tickY in the ascending branch.
    double maximum = scale.__ne7f6c011776e8db7cd330b54() ? scale.ahxv(scale.__nb17ef6d19c7a5b1ee83b907c()) : scale.__nb17ef6d19c7a5b1ee83b907c();
    double minimum = scale.__ne7f6c011776e8db7cd330b54() ? scale.ahxv(scale.__nf5ca38f748a1d6eaf726b8a4()) : scale.__nf5ca38f748a1d6eaf726b8a4();
    double majorUnit = scale.__ne7f6c011776e8db7cd330b54() ? scale.ahxv(scale.__n8527a891e224136950ff32ca()) : scale.__n8527a891e224136950ff32ca();
    double tolerance = 1E-06;

    if (scale.__n2c624232cdd221771294dfbb())
    {
      for (int index = 0; index < values.Count; index++)
      {
        double value = (double) values[index];
        double labelValue = scale.__ne7f6c011776e8db7cd330b54() ? scale.ahxr(value) : value;
        // For the first two entries the spacing is checked against the next value, and for later
        // ones against the previous value. An entry whose relative deviation from majorUnit, as
        // computed through MathHelper.rci, exceeds 1e-6 gets neither a label nor a tick.
        if (index - 1 <= 0)
        {
          if (index + 1 < values.Count && System.Math.Abs(MathHelper.rci(majorUnit, System.Math.Abs(MathHelper.rci(value, (double) values[index + 1])))) / majorUnit > tolerance)
            continue;
        }
        else if (System.Math.Abs(MathHelper.rci(majorUnit, System.Math.Abs(MathHelper.rci(value, (double) values[index - 1])))) / majorUnit > tolerance)
          continue;

        // Example: with min 0, max 100 and height 200, the value 25 lands at bounds.Y + 50.
        float tickY = (float) (bounds.Y + (value - scale.__nf5ca38f748a1d6eaf726b8a4()) / (scale.__nb17ef6d19c7a5b1ee83b907c() - scale.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height);
        if (scale.ahxi != 0)
        {
          if (ChartLayoutHelper2.IsPercentStacked(chartType))
          {
            // For percent-stacked charts, a maximum above 1.1 means the values are on a 0 to 100
            // scale, so 50 becomes 0.5. The format is then replaced for every remaining label,
            // including in the source-format path.
            if (maximum > 1.1)
              labelValue /= 100.0;
            format = Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey);
          }
          // When the transform flag is off, each label is multiplied by a power of ten taken from
          // scale.ahxr(). An exponent of 3 turns 2.5 into 2500.
          if (!scale.__ne7f6c011776e8db7cd330b54())
            labelValue *= System.Math.Pow(10.0, (int) scale.ahxr().__n6b86b273ff34fce19d6b804e());
          System.Drawing.Color labelColor = textStyle.__n6b86b273ff34fce19d6b804e();
          string labelText;
          if (!useSourceFormat)
          {
            labelText = pag(scale, (object) labelValue);
            labelColor = TextFormatter.cud((object) labelValue, textStyle.__nd4735e3a265e16eee03f5971(), labelColor);
          }
          else
          {
            labelText = TextFormatter.cud((object) labelValue, format, sourceFlag);
            labelColor = TextFormatter.cud((object) labelValue, format, labelColor);
          }
          // The label box is centred vertically on the tick, ahxc tall and ahxb minus labelGap
          // wide, so it stops labelGap short of the shape or axis side.
          System.Drawing.RectangleF labelRect = new System.Drawing.RectangleF(labelX, tickY - halfHeight, scale.ahxb - labelGap, scale.ahxc);
          DrawRotatedText(context, System.Drawing.Rectangle.Round(labelRect), labelText, textStyle.__nef2d127de37b942baad06145(), textStyle.__n5feceb66ffc86f38d952786c(), labelColor, horizontalAlignment, Alignment.Middle);
        }
        PaintBulletAt(context, scale, mirrored, axisX, tickY);
      }
    }
    else
    {
      for (int index = values.Count - 1; index >= 0; index--)
      {
        double value = (double) values[index];
        double labelValue = scale.__ne7f6c011776e8db7cd330b54() ? scale.ahxr(value) : value;
        if (index - 1 <= 0)
        {
          if (index + 1 < values.Count && System.Math.Abs(MathHelper.rci(majorUnit, System.Math.Abs(MathHelper.rci(value, (double) values[index + 1])))) / majorUnit > tolerance)
            continue;
        }
        else if (System.Math.Abs(MathHelper.rci(majorUnit, System.Math.Abs(MathHelper.rci(value, (double) values[index - 1])))) / majorUnit > tolerance)
          continue;

        // Example: with max 100, min 0 and height 200, the value 75 lands at bounds.Y + 50, so
        // larger values sit higher.
        float tickY = (float) (bounds.Y + (maximum - value) / (maximum - minimum) * bounds.Height);
        if (scale.ahxi != 0)
        {
          if (ChartLayoutHelper2.IsPercentStacked(chartType))
          {
            if (maximum > 1.1)
              labelValue /= 100.0;
            format = Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey);
          }
          if (!scale.__ne7f6c011776e8db7cd330b54())
            labelValue *= System.Math.Pow(10.0, (int) scale.ahxr().__n6b86b273ff34fce19d6b804e());
          System.Drawing.Color labelColor = textStyle.__n6b86b273ff34fce19d6b804e();
          string labelText;
          if (!useSourceFormat)
          {
            labelText = pag(scale, (object) labelValue);
            labelColor = TextFormatter.cud((object) labelValue, textStyle.__nd4735e3a265e16eee03f5971(), labelColor);
          }
          else
          {
            labelText = TextFormatter.cud((object) labelValue, format, sourceFlag);
            labelColor = TextFormatter.cud((object) labelValue, format, labelColor);
          }
          float labelY = tickY - halfHeight;
          // A label top in the range [0, 1) is pushed to 1, so 0.4 becomes 1, while negative tops
          // are left as they are.
          if (labelY >= 0f && System.Math.Abs(labelY) < 1f)
            labelY = 1f;
          System.Drawing.RectangleF labelRect = new System.Drawing.RectangleF(labelX, labelY, scale.ahxb - labelGap, scale.ahxc);
          DrawRotatedText(context, System.Drawing.Rectangle.Round(labelRect), labelText, textStyle.__nef2d127de37b942baad06145(), textStyle.__n5feceb66ffc86f38d952786c(), labelColor, horizontalAlignment, Alignment.Middle);
        }
        PaintBulletAt(context, scale, mirrored, axisX, tickY);
      }
    }

    // The secondary range ticks are drawn after the labelled ticks, and shape.cuq() runs only once
    // everything has been painted.
    PaintBulletRange(context, scale, mirrored, axisX, (float) bounds.Y, (float) bounds.Bottom);
    shape.cuq();
  }

  /// <summary>
  /// Draws one tick of length ScaleByPointFour(font size) at height y, on the sides chosen by the
  /// layout mode from __n3fdba35f04dc8c462986c992(). The context parameter is not used here.
  /// </summary>
  private static void PaintBulletAt(RenderContext2 context, AxisScale scale, bool mirrored, float axisX, float y)
  {
    AxisScale textBody = ResolveTextBody(scale);
    bool drawRight = false;
    bool drawLeft = false;
    LayoutMode mode = scale.__n3fdba35f04dc8c462986c992();
    // Cross draws on both sides. Inside defaults to the right and Outside to the left. Mirroring
    // swaps that side, and textBody.ahxk() swaps it once more. Example: Inside, mirrored and ahxk
    // true draws on the right. Any other mode draws nothing.
    switch (mode)
    {
      case LayoutMode.Cross:
        drawRight = true;
        drawLeft = true;
        break;
      case LayoutMode.Inside:
        drawRight = true;
        if (mirrored)
        {
          drawRight = false;
          drawLeft = true;
        }
        if (textBody.ahxk())
        {
          if (mirrored)
          {
            drawRight = true;
            drawLeft = false;
          }
          else
          {
            drawRight = false;
            drawLeft = true;
          }
        }
        break;
      case LayoutMode.Outside:
        drawLeft = true;
        if (mirrored)
        {
          drawLeft = false;
          drawRight = true;
        }
        if (textBody.ahxk())
        {
          if (mirrored)
          {
            drawRight = false;
            drawLeft = true;
          }
          else
          {
            drawRight = true;
            drawLeft = false;
          }
        }
        break;
    }
    float tickLength = ScaleByPointFour(scale.ahyc().__n5feceb66ffc86f38d952786c().Size);
    if (drawRight)
      scale.ahxy().__n5feceb66ffc86f38d952786c(axisX, y, axisX + tickLength, y);
    if (drawLeft)
      scale.ahxy().__n5feceb66ffc86f38d952786c(axisX - tickLength, y, axisX, y);
  }

  /// <summary>
  /// Draws evenly spaced short ticks of length ScaleByPointTwoEight(font size) between top and
  /// bottom, using the mode from __n4523540f1504cd17100c4835(). The sides are chosen by the same
  /// rules as in PaintBulletAt.
  /// </summary>
  private static void PaintBulletRange(RenderContext2 context, AxisScale scale, bool mirrored, float axisX, float top, float bottom)
  {
    if (scale.__n4523540f1504cd17100c4835() == LayoutMode.None)
      return;
    AxisScale textBody = ResolveTextBody(scale);
    bool drawRight = false;
    bool drawLeft = false;
    LayoutMode mode = scale.__n4523540f1504cd17100c4835();
    switch (mode)
    {
      case LayoutMode.Cross:
        drawRight = true;
        drawLeft = true;
        break;
      case LayoutMode.Inside:
        drawRight = true;
        if (mirrored)
        {
          drawRight = false;
          drawLeft = true;
        }
        if (textBody.ahxk())
        {
          if (mirrored)
          {
            drawRight = true;
            drawLeft = false;
          }
          else
          {
            drawRight = false;
            drawLeft = true;
          }
        }
        break;
      case LayoutMode.Outside:
        drawLeft = true;
        if (mirrored)
        {
          drawLeft = false;
          drawRight = true;
        }
        if (textBody.ahxk())
        {
          if (mirrored)
          {
            drawRight = false;
            drawLeft = true;
          }
          else
          {
            drawRight = true;
            drawLeft = false;
          }
        }
        break;
    }
    // The step is one __n4ec9599fc203d176a301536c() unit in pixels. Example: a unit of 5 over a
    // range of 0 to 20 with 100 pixels gives 25, so ticks fall at top, +25, +50, +75 and bottom.
    float step = (float) (scale.__n4ec9599fc203d176a301536c() / (scale.__nb17ef6d19c7a5b1ee83b907c() - scale.__nf5ca38f748a1d6eaf726b8a4()) * (bottom - top));
    float position;
    // In the ascending layout the walk starts at top and moves down; otherwise it starts at bottom
    // with a negated step.
    if (scale.__n2c624232cdd221771294dfbb())
    {
      position = top;
    }
    else
    {
      position = bottom;
      step = -step;
    }
    float tickLength = ScaleByPointTwoEight(scale.ahyc().__n5feceb66ffc86f38d952786c().Size);
    // The do-while always draws at least one tick at the start position. It stops when the step is
    // zero, so a zero unit cannot loop forever, or when the position leaves [top, bottom]. With
    // floating-point steps the last tick at the far end may be missed.
    do
    {
      if (drawRight)
        scale.ahxy().__n5feceb66ffc86f38d952786c(axisX, position, axisX + tickLength, position);
      if (drawLeft)
        scale.ahxy().__n5feceb66ffc86f38d952786c(axisX - tickLength, position, axisX, position);
      position += step;
    }
    while (step != 0f && top <= position && position <= bottom);
  }
}

/*
 * Draws the value labels of a horizontal chart axis and the category labels around a circular
 * chart, each placed in a box and passed to DrawRotatedText. Both methods return early when
 * MathHelper.ayjr is true for the plot area. Each label's text and color come either from a source
 * number format or from the axis's own formatting through FormatCellValue. RenderAxisLabels draws
 * the axis line, places the labels and the layout session's box, maps each kept value linearly
 * across the plot width, and ends with DrawBranch and LabelRenderer.RenderLabelLayout.
 * RenderRadialLabels spaces one label per category evenly around a circle and shifts each box by
 * its measured size.
 */
using System;
using System.Collections;
using System.Drawing;

// ReSharper disable once CheckNamespace
internal partial struct ChartRenderer4
{
  internal static void RenderAxisLabels(
    RenderContext2 context,
    ChartSeries2 axis,
    bool labelsAbove,
    float crossPosition,
    Rectangle plotArea,
    ChartModel3 model)
  {
    if (MathHelper.ayjr(plotArea))
      return;
    LineRenderer.DrawLine(context, plotArea.X, crossPosition, plotArea.Right, crossPosition, axis.pae());
    LayoutState layout = axis.ozw();
    float labelTop = 0.0f;
    float tickLength = axis.pah().hni();
    // ozi picks where labels go: 1 below the plot, 2 above it, 3 beside the crossing line on the
    // side given by labelsAbove. Any other value leaves labelTop at 0, and ozi 0 also suppresses
    // label text below. When labels go above, the session box's Y is moved up by its own height so
    // its bottom meets the label band.
    if (axis.ozi == 1)
    {
      labelTop = plotArea.Bottom + tickLength;
      layout.GetSession().agzm.Y = (int) (labelTop + axis.ozc);
    }
    else if (axis.ozi == 2)
    {
      labelTop = plotArea.Y - tickLength - axis.ozc;
      layout.GetSession().agzm.Y = (int) labelTop - layout.GetSession().agzm.Height;
    }
    else if (axis.ozi == 3)
    {
      if (labelsAbove)
      {
        labelTop = crossPosition - tickLength - axis.ozc;
        layout.GetSession().agzm.Y = (int) labelTop - layout.GetSession().agzm.Height;
      }
      else
      {
        labelTop = crossPosition + tickLength;
        layout.GetSession().agzm.Y = (int) (labelTop + axis.ozc);
      }
    }
    // Right-aligns the layout session box with the plot area.
    layout.GetSession().agzm.X = plotArea.Right - layout.GetSession().agzm.Width;
    TextStyle style = axis.pah();
    // The number format and linked flag come from the model's first data point. Without a point,
    // source formatting is off and the axis formats its own labels.
    DataPoint3 point = model.mvy().oxl(0);
    string numberFormat = point != null ? point.__n6b51d431df5d7f141cbececc() : null;
    bool sourceLinked = point != null && point.__n3fdba35f04dc8c462986c992();
    bool useSourceFormat = false;
    // Source formatting needs a point.
    if (style.__n4e07408562bedb8b60ce05c1() && point != null)
      useSourceFormat = true;
    ArrayList values = axis.ozh;
    bool isLogarithmic = axis.__ne7f6c011776e8db7cd330b54();
    // On a logarithmic axis the bounds and step pass through MathHelper.ayjq, so positions and
    // spacing are computed in that converted scale.
    double max = isLogarithmic ? MathHelper.ayjq(axis.__nb17ef6d19c7a5b1ee83b907c()) : axis.__nb17ef6d19c7a5b1ee83b907c();
    double min = isLogarithmic ? MathHelper.ayjq(axis.__nf5ca38f748a1d6eaf726b8a4()) : axis.__nf5ca38f748a1d6eaf726b8a4();
    double step = isLogarithmic ? MathHelper.ayjq(axis.__n8527a891e224136950ff32ca()) : axis.__n8527a891e224136950ff32ca();
    // When this flag is set, values are walked from last to first and positioned mirrored from
    // max. For example, min 0, max 100, value 25, X 50, width 400 gives x = 50 + 0.75 * 400 = 350
    // instead of 150.
    if (axis.__n44cb730c420480a0477b505a())
    {
      for (int index = values.Count - 1; index >= 0; --index)
      {
        double value = Convert.ToDouble(values[index]);
        double scaled = isLogarithmic ? MathHelper.ayjr(value) : value;
        bool show;
        // A value is kept only if its MathHelper.ayjs distance to a neighbour equals step. From
        // index 2 on it checks the previous value. Indexes 0 and 1 check the next value, and a
        // lone last value is kept.
        if (index - 1 > 0)
          show = Math.Abs(MathHelper.ayjs(value, Convert.ToDouble(values[index - 1]))) == step;
        else
          show = index + 1 >= values.Count || Math.Abs(MathHelper.ayjs(value, Convert.ToDouble(values[index + 1]))) == step;
        if (!show)
          continue;
        // max equal to min divides by zero here, so callers need a non-empty range.
        float x = (float) (plotArea.X + (max - value) / (max - min) * plotArea.Width);
        // Label text is skipped when ozi is 0, but RenderLeadingEdge still runs for every kept
        // value.
        if (axis.ozi != 0)
        {
          string text = "";
          Color color = style.__n6b86b273ff34fce19d6b804e();
          // Linear values are scaled by ten to the integer returned by GetSource, so 2.5 with 3
          // becomes 2500. Logarithmic values use MathHelper.ayjr(value) unchanged.
          double labelValue = isLogarithmic ? scaled : scaled * Math.Pow(10.0, (double) (int) axis.ozw().GetSource());
          if (!useSourceFormat)
          {
            text = FormatCellValue(axis, (object) labelValue);
            color = TextFormatter.bbja((object) labelValue, style.__nd4735e3a265e16eee03f5971(), color);
          }
          else
          {
            text = TextFormatter.bbja(axis.pab().__n3d914f9348c9cc0ff8a79716(), (object) labelValue, numberFormat, sourceLinked);
            color = TextFormatter.bbja((object) labelValue, numberFormat, color);
          }
          // The label box has width ozb and height ozc, centered horizontally on the tick's x and
          // starting at labelTop.
          RectangleF bounds = new RectangleF(x - axis.ozb / 2f, labelTop, axis.ozb, axis.ozc);
          DrawRotatedText(context, Rectangle.Round(bounds), text, style.__nef2d127de37b942baad06145(), style.__n5feceb66ffc86f38d952786c(), color, TextAlignment.Center, TextAlignment.Center);
        }
        RenderLeadingEdge(context, axis, labelsAbove, x, crossPosition, plotArea);
      }
    }
    else
    {
      for (int index = 0; index < values.Count; ++index)
      {
        double value = Convert.ToDouble(values[index]);
        double scaled = isLogarithmic ? MathHelper.ayjr(value) : value;
        bool show;
        if (index - 1 > 0)
          show = Math.Abs(MathHelper.ayjs(value, Convert.ToDouble(values[index - 1]))) == step;
        else
          show = index + 1 >= values.Count || Math.Abs(MathHelper.ayjs(value, Convert.ToDouble(values[index + 1]))) == step;
        if (!show)
          continue;
        float x = (float) (plotArea.X + (value - min) / (max - min) * plotArea.Width);
        if (axis.ozi != 0)
        {
          string text = "";
          Color color = style.__n6b86b273ff34fce19d6b804e();
          double labelValue = isLogarithmic ? scaled : scaled * Math.Pow(10.0, (double) (int) axis.ozw().GetSource());
          if (!useSourceFormat)
          {
            text = FormatCellValue(axis, (object) labelValue);
            color = TextFormatter.bbja((object) labelValue, style.__nd4735e3a265e16eee03f5971(), color);
          }
          else
          {
            text = TextFormatter.bbja(axis.pab().__n3d914f9348c9cc0ff8a79716(), (object) labelValue, numberFormat, sourceLinked);
            color = TextFormatter.bbja((object) labelValue, numberFormat, color);
          }
          RectangleF bounds = new RectangleF(x - axis.ozb / 2f, labelTop, axis.ozb, axis.ozc);
          DrawRotatedText(context, Rectangle.Round(bounds), text, style.__nef2d127de37b942baad06145(), style.__n5feceb66ffc86f38d952786c(), color, TextAlignment.Center, TextAlignment.Center);
        }
        RenderLeadingEdge(context, axis, labelsAbove, x, crossPosition, plotArea);
      }
    }
    // Runs once after every label and edge has been drawn, across the full plot width at the
    // crossing position.
    DrawBranch(context, axis, labelsAbove, crossPosition, (float) plotArea.X, (float) plotArea.Right, plotArea);
    LabelRenderer.RenderLabelLayout(axis.pab(), layout);
  }

  internal static void RenderRadialLabels(
    RenderContext2 context,
    SeriesCollection seriesCollection,
    ChartSeries2 axis,
    Rectangle plotArea)
  {
    if (MathHelper.ayjr(plotArea))
      return;
    if (axis.__n6f4b6612125fb3a0daecd279() == ValueKind8.None)
      return;
    ChartModel4 chart = axis.pab();
    TextStyle style = axis.pah();
    seriesCollection.aryl(0);
    ArrayList categories;
    // A nonzero pac selects the category list from arym and calls aryp, otherwise aryk and aryo
    // are used.
    if ((int) axis.pac() != 0)
    {
      categories = chart.ahcs().arym();
      chart.ahcs().aryp();
    }
    else
    {
      categories = chart.ahcs().aryk();
      chart.ahcs().aryo();
    }
    float tickLength = axis.pah().hni();
    // count is the largest series length. ozh must hold at least count entries, since it is
    // indexed up to count - 1.
    int count = AxisTickCalculator.GetLargestCount((IList) seriesCollection.arys());
    double angleStep = 2.0 * Math.PI / count;
    double centerX = plotArea.X + plotArea.Width / 2.0;
    double centerY = plotArea.Y + plotArea.Height / 2.0;
    // Starts one step past a quarter turn and subtracts before each use, so the first label sits
    // at 90 degrees (top) and later ones go clockwise. Degrees then stay in (-270, 90].
    double angle = Math.PI / 2.0 + angleStep;
    double radius = plotArea.Width / 2;
    for (int index = 0; index < count; ++index)
    {
      angle -= angleStep;
      string text = "";
      Color color = style.__n6b86b273ff34fce19d6b804e();
      SizeF maxSize = new SizeF(axis.ozb, axis.ozc);
      if (style.__n4e07408562bedb8b60ce05c1() && categories.Count > 0)
      {
        // Categories beyond the list's end use an empty format and are not linked.
        string format = index < categories.Count ? ((CellValue3) categories[index]).__nd4735e3a265e16eee03f5971() : "";
        bool sourceLinked = index < categories.Count && ((CellValue3) categories[index]).__n6b86b273ff34fce19d6b804e();
        text = TextFormatter.bbja(axis.pab().__n3d914f9348c9cc0ff8a79716(), axis.ozh[index], format, sourceLinked);
        color = TextFormatter.bbja(axis.ozh[index], format, color);
      }
      else
      {
        text = FormatCellValue(axis, axis.ozh[index]);
        color = TextFormatter.bbja(axis.ozh[index], style.__nd4735e3a265e16eee03f5971(), color);
      }
      Font font = style.__n5feceb66ffc86f38d952786c();
      int rotation = style.__nef2d127de37b942baad06145();
      Size size = TextMeasurer.msy(axis.pab().__n5feceb66ffc86f38d952786c(), text, rotation, font, maxSize, TextAlignment.Center, TextAlignment.Center);
      // The point lies tickLength beyond the radius, in y-up coordinates. It is flipped into
      // screen space further down.
      double x = (radius + tickLength) * Math.Cos(angle);
      double y = (radius + tickLength) * Math.Sin(angle);
      double degrees = angle / Math.PI * 180.0;
      // The x shift keeps each box outside the circle. Near the top and bottom the box is centered
      // on the point, on the left it ends at the point, and on the right it starts there. At -90
      // degrees the shift is (-90 + 45) * w / 90 = -w/2.
      if (degrees >= -135.0 && degrees <= -45.0)
        x = (float) (x + (degrees + 45.0) * size.Width / 90.0);
      else if (degrees <= -225.0 && degrees >= -270.0)
        x = (float) (x - (degrees + 315.0) * size.Width / 90.0);
      else if (degrees <= 90.0 && degrees >= 45.0)
        x = (float) (x - (degrees - 45.0) * size.Width / 90.0);
      else if (degrees <= -135.0 && degrees >= -225.0)
        x -= size.Width;
      // Adding height lifts the box's top edge above the point. On the right side, 0 degrees adds
      // h/2 so the label is vertically centered. At 45 degrees it adds h so the label sits above,
      // and at -45 it adds nothing so the label hangs below.
      if (degrees >= -225.0 && degrees <= -135.0)
        y = (float) (y - (degrees + 135.0) * size.Height / 90.0);
      else if (degrees >= -45.0 && degrees <= 45.0)
        y = (float) (y + (degrees + 45.0) * size.Height / 90.0);
      else if ((degrees <= -225.0 && degrees >= -270.0) || (degrees <= 90.0 && degrees >= 45.0))
        y += size.Height;
      x = centerX + x;
      // Screen y grows downward, so the y-up offset is subtracted from the center.
      y = centerY - y;
      Rectangle bounds = new Rectangle((int) x, (int) y, size.Width, size.Height);
      DrawRotatedText(context, bounds, text, rotation, font, color, TextAlignment.Center, TextAlignment.Center);
    }
  }
}

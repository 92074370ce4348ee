/*
 * Draws axis lines, value labels and tick positions for two kinds of axis. LayoutItems handles a
 * vertical axis whose values are whole units. It counts base units between the minimum and maximum
 * to get a pixel height per unit. It then places labels and major ticks value by value, and
 * afterwards walks minor steps from the maximum. LayoutItemsWithStyle handles a horizontal axis.
 * It maps each value linearly across the width, skips values whose gap to a neighbour is not the
 * major unit, then draws tick marks and commits the label shape whose bounds it positioned.
 */
using System;

using System.Collections;

using System.Drawing;

internal partial struct AxisLabelLayout
{
  /// <summary>
  /// Process to draw the labels and tick marks of a vertical axis.
  /// </summary>
  /// <param name="grp">Graphics to draw axis labels.</param>
  /// <param name="cva">Axis to draw.</param>
  /// <param name="axisright_side">Is right side axis or not</param>
  /// <param name="mX">X of the axis line.</param>
  /// <param name="pos">postion to draw element.</param>
  private static void LayoutItems(RenderContext2 grp, AxisScale cva, bool axisright_side, float mX, Rectangle pos)
  {
    // Each entry of div is one axis value and yields one label slot and one possible major tick.
    ArrayList div = cva.Values;
    ChartModel2 chart = cva.GetChart();
    cva.GetAxisLine().DrawLine(mX, (float)pos.Y, mX, (float)pos.Bottom);
    float labelX = 0f;
    float offset = cva.GetLabelStyle().GetOffset();
    Alignment alignment = Alignment.Right;
    // Position 1 puts labels left of the plot, right-aligned; 2 right of it, left-aligned; 3
    // beside the axis line, on the side chosen by axisright_side. Position 0 leaves labelX at 0,
    // and the later check draws no labels.
    if (cva.LabelPosition == 1)
    {
      labelX = pos.X - cva.LabelWidth - offset;
    }
    else if (cva.LabelPosition == 2)
    {
      labelX = pos.Right + offset;
      alignment = Alignment.Left;
    }
    else if (cva.LabelPosition == 3)
    {
      if (axisright_side)
      {
        labelX = mX + offset;
        alignment = Alignment.Left;
      }
      else
      {
        labelX = mX - offset - cva.LabelWidth;
      }
    }

    TextStyle2 st = cva.GetLabelStyle();
    ArrayList itemLabels;
    ArrayList[] itemRanges;
    // A non-zero axis group reads the secondary label lists, otherwise the primary ones.
    if (cva.GetAxisGroup() != 0)
    {
      itemLabels = chart.GetPlotData().GetSecondaryLabels();
      itemRanges = chart.GetPlotData().GetSecondaryLabelRanges();
    }
    else
    {
      itemLabels = chart.GetPlotData().GetPrimaryLabels();
      itemRanges = chart.GetPlotData().GetPrimaryLabelRanges();
    }

    // Item labels are used only when at least one exists, and then only if the style is
    // source-linked or label ranges are present.
    bool useItemLabels = false;
    if (st.IsSourceLinked() && itemLabels.Count > 0)
      useItemLabels = true;
    if (itemRanges != null && itemRanges.Length > 0 && itemLabels.Count > 0)
      useItemLabels = true;

    int splits;
    int min = (int)cva.GetMinimum();
    int max = (int)cva.GetMaximum();
    SeriesRange scale = cva.GetBaseUnit();
    // Cross-between or column charts get one extra slot. For example, if CountUnits returns 4 and
    // pos.Height is 500, splits is 5 and unitY is 100.
    if (chart.GetAxisOptions().IsCrossBetween() || chart.HasColumnSeries())
    {
      splits = CountUnits(scale, min, max, cva.GetChart().GetDateSystem()) + 1;
    }
    else
    {
      splits = CountUnits(scale, min, max, cva.GetChart().GetDateSystem());
      // Zero splits would make unitY infinite when minimum equals maximum.
      if (splits == 0)
        splits = 1;
    }

    double unitY = (double)pos.Height / (double)splits;
    float step = 0f;
    float y = 0f;
    // The major tick walk starts at the top edge for a reversed axis and at the bottom edge
    // otherwise.
    float tickY = cva.IsReversed() ? pos.Y : pos.Y + pos.Height;

    for (int i = 0; i < div.Count; i++)
    {
      int val = System.Convert.ToInt32(div[i]);
      // Distance is measured in units from val up to max. With unitY 100 and 3 units it is 300, so
      // a non-reversed label sits 300 pixels above the bottom.
      int unitsToEnd = CountUnits(scale, val, max, cva.GetChart().GetDateSystem());
      float distance = (float)(unitY * unitsToEnd);
      // Step is the pixel length of one major unit starting at val, so tickY advances one major
      // interval per value.
      step = (float)(unitY * CountUnits(scale, AddUnits(cva.GetBaseUnit(), cva.GetMajorUnitScale(), (int)cva.GetMajorUnit(), val, cva.GetChart().GetDateSystem()), val, cva.GetChart().GetDateSystem()));
      // A half-slot shift centres the label between ticks rather than on them.
      if (cva.IsBetweenTicks() || chart.HasColumnSeries())
        distance += (float)(unitY / 2d);

      if (cva.IsReversed())
      {
        tickY += step;
        y = pos.Y + distance;
      }
      else
      {
        tickY -= step;
        y = pos.Y + pos.Height - distance;
      }
      // Moves y from the label's centre to its top edge.
      y -= cva.LabelHeight / 2f;

      // Labels are drawn only on every label-interval-th value; modulo by a zero interval throws
      // DivideByZeroException.
      if (cva.LabelPosition != 0 && i % cva.GetLabelInterval() == 0)
      {
        string text = "";
        Color color = st.GetColor();
        if (useItemLabels)
        {
          // When there are fewer item labels than values, the extra values get an empty format and
          // are not source-linked.
          string info = i < itemLabels.Count ? ((Item)itemLabels[i]).GetFormatCode() : "";
          bool linked = i < itemLabels.Count ? ((Item)itemLabels[i]).IsSourceLinked() : false;
          text = TextFormatter.FormatText(div[i], info, linked);
          color = TextFormatter.FormatColor(div[i], info, color);
        }
        else
        {
          text = FormatLabel(cva, div[i]);
          color = TextFormatter.FormatColor(div[i], st.GetNumberFormat(), color);
        }
        RectangleF clip = new RectangleF(labelX, y, cva.LabelWidth, cva.LabelHeight);
        DrawRotatedText(grp, Rectangle.Round(clip), text, st.GetRotation(), st.GetFont(), color, alignment, Alignment.Center);
      }

      // Ticks outside the plot's vertical span are not drawn.
      if (i % cva.GetTickInterval() == 0 && tickY >= pos.Y && tickY <= pos.Y + pos.Height)
        PaintBulletAt(grp, cva, axisright_side, mX, tickY);
    }

    // The minor pass starts from the same edge as the major walk. Steps that land exactly on the
    // next major position are not drawn, since a major tick is already there.
    float minorY = cva.IsReversed() ? pos.Y : pos.Y + pos.Height;
    int current = max;
    int nextMajor = AddUnits(cva.GetBaseUnit(), cva.GetMajorUnitScale(), (int)cva.GetMajorUnit(), max, cva.GetChart().GetDateSystem());
    do
    {
      bool draw = true;
      int next = AddUnits(cva.GetBaseUnit(), cva.GetMinorUnitScale(), (int)cva.GetMinorUnit(), current, cva.GetChart().GetDateSystem());
      if (next == nextMajor)
      {
        draw = false;
        nextMajor = AddUnits(cva.GetBaseUnit(), cva.GetMajorUnitScale(), (int)cva.GetMajorUnit(), nextMajor, cva.GetChart().GetDateSystem());
      }
      // This keeps nextMajor ahead of the current minor position when a minor step passes it.
      if (next >= nextMajor)
        nextMajor = AddUnits(cva.GetBaseUnit(), cva.GetMajorUnitScale(), (int)cva.GetMajorUnit(), nextMajor, cva.GetChart().GetDateSystem());

      float minorStep = (float)(unitY * CountUnits(scale, next, current, cva.GetChart().GetDateSystem()));
      // A zero-length step would never leave the plot span, so the loop stops here instead.
      if (minorStep == 0f)
        break;
      if (cva.IsReversed())
        minorY += minorStep;
      else
        minorY -= minorStep;

      if (draw && minorY >= pos.Y && minorY <= pos.Y + pos.Height)
        DrawItemLabels(grp, cva, axisright_side, mX, minorY, pos);
      current = next;
    }
    while (minorY >= pos.Y && minorY <= pos.Y + pos.Height);
  }

  /// <summary>
  /// Process to draw axis label.
  /// </summary>
  /// <param name="grp">Graphics to draw axis labels.</param>
  /// <param name="cva">Axis to draw.</param>
  /// <param name="axisright_side">Is right side axis or not</param>
  /// <param name="mX">Y of the axis line.</param>
  /// <param name="pos">Position to draw element.</param>
  /// <param name="cei">Series whose number format is used.</param>
  internal static void LayoutItemsWithStyle(RenderContext2 grp, AxisScale cva, bool axisright_side, float mX, Rectangle pos, ChartSeries3 cei)
  {
    // An empty rectangle draws nothing, not even the axis line.
    if (MathHelper.IsEmpty(pos))
      return;

    // mX is used as the Y coordinate of this horizontal axis line.
    cva.GetAxisLine().DrawLine((float)pos.X, mX, (float)pos.Right, mX);
    BulletShape tick = cva.GetLabelShape();
    float y = 0f;
    float offset = cva.GetLabelStyle().GetOffset();
    // Position 1 puts labels below the plot with the label shape under them; 2 puts them above
    // with the shape over them; 3 puts them beside the axis line.
    if (cva.LabelPosition == 1)
    {
      y = pos.Bottom + offset;
      tick.GetLayout().Bounds.Y = (int)(y + cva.LabelHeight);
    }
    else if (cva.LabelPosition == 2)
    {
      y = pos.Y - offset - cva.LabelHeight;
      tick.GetLayout().Bounds.Y = (int)y - tick.GetLayout().Bounds.Height;
    }
    else if (cva.LabelPosition == 3)
    {
      if (axisright_side)
      {
        y = mX - offset - cva.LabelHeight;
        tick.GetLayout().Bounds.Y = (int)y - tick.GetLayout().Bounds.Height;
      }
      else
      {
        y = mX + offset;
        tick.GetLayout().Bounds.Y = (int)(y + cva.LabelHeight);
      }
    }

    // The label shape is right-aligned to the plot.
    tick.GetLayout().Bounds.X = pos.Right - tick.GetLayout().Bounds.Width;
    TextStyle2 st = cva.GetLabelStyle();
    // Number format and link flag come from the series' first point. A null point gives a null
    // format, aln false, and ordinary axis formatting.
    DataPoint3 cea = cei.GetPoints().GetAt(0);
    string strFormat = cea != null ? cea.GetNumberFormat() : null;
    bool aln = cea != null && cea.IsSourceLinked();
    bool vert = false;
    if (st.IsSourceLinked() && cea != null)
      vert = true;

    ArrayList div = cva.Values;
    // On a log scale the bounds and unit are converted with ToScaleBound, so spacing checks and x
    // mapping happen in scaled space. labelValue converts back with ToScaleValue for display.
    double min = cva.IsLogScale() ? cva.ToScaleBound(cva.GetMinimum()) : cva.GetMinimum();
    double max = cva.IsLogScale() ? cva.ToScaleBound(cva.GetMaximum()) : cva.GetMaximum();
    double unitV = cva.IsLogScale() ? cva.ToScaleBound(cva.GetMajorUnit()) : cva.GetMajorUnit();

    if (cva.IsReversed())
    {
      for (int i = div.Count - 1; i >= 0; i--)
      {
        double val = (double)div[i];
        double labelValue = cva.IsLogScale() ? cva.ToScaleValue(val) : val;
        // Indexes 0 and 1 compare with the next value; later ones compare with the previous. For
        // values 0, 2, 4, 5 with unitV 2, value 5 is skipped.
        if (i - 1 > 0)
        {
          if (MathHelper.Difference(Math.Abs(MathHelper.Difference(val, (double)div[i - 1])), unitV) != 0d)
            continue;
        }
        else if (i + 1 < div.Count)
        {
          if (MathHelper.Difference(Math.Abs(MathHelper.Difference(val, (double)div[i + 1])), unitV) != 0d)
            continue;
        }

        // Here min maps to the left edge. For min 0, max 100, width 200 and val 25, x is pos.X +
        // 50.
        float x = (float)(pos.X + (min - val) / (min - max) * pos.Width);
        if (cva.LabelPosition != 0)
        {
          string text = "";
          Color color = st.GetColor();
          // The label shape's exponent is truncated to an int. An exponent of 3 turns 2.5 into
          // 2500.
          if (!cva.IsLogScale())
            labelValue = labelValue * Math.Pow(10d, (double)(int)cva.GetLabelShape().GetExponent());
          if (vert)
          {
            text = TextFormatter.FormatText(labelValue, strFormat, aln);
            color = TextFormatter.FormatColor(labelValue, strFormat, color);
          }
          else
          {
            text = FormatLabel(cva, labelValue);
            color = TextFormatter.FormatColor(labelValue, st.GetNumberFormat(), color);
          }
          // The label box is centred horizontally on x.
          RectangleF clip = new RectangleF(x - cva.LabelWidth / 2f, y, cva.LabelWidth, cva.LabelHeight);
          DrawRotatedText(grp, Rectangle.Round(clip), text, st.GetRotation(), st.GetFont(), color, Alignment.Center, Alignment.Center);
        }
        ArrangeHeader(grp, cva, axisright_side, x, mX, pos);
      }
    }
    else
    {
      for (int i = 0; i < div.Count; i++)
      {
        double val = (double)div[i];
        double labelValue = cva.IsLogScale() ? cva.ToScaleValue(val) : val;
        if (i - 1 > 0)
        {
          if (MathHelper.Difference(Math.Abs(MathHelper.Difference(val, (double)div[i - 1])), unitV) != 0d)
            continue;
        }
        else if (i + 1 < div.Count)
        {
          if (MathHelper.Difference(Math.Abs(MathHelper.Difference(val, (double)div[i + 1])), unitV) != 0d)
            continue;
        }

        // Here max maps to the left edge and min to the right. For min 0, max 100, width 200 and
        // val 25, x is pos.X + 150.
        float x = (float)(pos.X + (val - max) / (min - max) * pos.Width);
        if (cva.LabelPosition != 0)
        {
          string text = "";
          Color color = st.GetColor();
          if (!cva.IsLogScale())
            labelValue = labelValue * Math.Pow(10d, (double)(int)cva.GetLabelShape().GetExponent());
          if (vert)
          {
            text = TextFormatter.FormatText(labelValue, strFormat, aln);
            color = TextFormatter.FormatColor(labelValue, strFormat, color);
          }
          else
          {
            text = FormatLabel(cva, labelValue);
            color = TextFormatter.FormatColor(labelValue, st.GetNumberFormat(), color);
          }
          RectangleF clip = new RectangleF(x - cva.LabelWidth / 2f, y, cva.LabelWidth, cva.LabelHeight);
          DrawRotatedText(grp, Rectangle.Round(clip), text, st.GetRotation(), st.GetFont(), color, Alignment.Center, Alignment.Center);
        }
        // ArrangeHeader is called for every kept value, even when labels are off.
        ArrangeHeader(grp, cva, axisright_side, x, mX, pos);
      }
    }

    // After all values, tick marks span the full width, then the label shape's bounds set above
    // are committed.
    DrawTickMarks(grp, cva, axisright_side, mX, (float)pos.X, (float)pos.Right, pos);
    tick.Commit();
  }
}

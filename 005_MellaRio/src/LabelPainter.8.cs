/*
 * Lays out and draws the labels and tick marks of a chart axis, with one overload for a vertical
 * axis counted in date or category units and one for a horizontal value axis. The vertical
 * overload places each label from the unit count between the minimum and the tick value. It then
 * walks minor steps on its own to draw minor marks between the majors. The horizontal overload
 * maps each tick linearly across the width, in log scale space when the axis is logarithmic, and
 * moves the display-unit frame next to the label row before drawing it last. Both read tick
 * values, label geometry and intervals from the ChartCanvas and format label text through
 * TextFormatter.
 */
using System;

internal partial struct LabelPainter {
  /// <summary>
  /// Vertical axis whose line sits at axisX; opposite only matters for label position 3.
  /// </summary>
  private static void LayoutCells(RenderContext context, ChartCanvas canvas, bool opposite, float axisX, System.Drawing.Rectangle area) {
    var values = canvas.TickValues;
    var plotArea = canvas.GetPlotArea();
    canvas.GetAxisLine().DrawLine(axisX, area.Y, axisX, area.Bottom);
    float labelX = 0;
    float offset = canvas.GetLabelStyle().Offset();
    Alignment alignment = Alignment.Right;
    // Position 1 puts labels outside the left edge, right-aligned; 2 puts them outside the right
    // edge, left-aligned; 3 puts them beside the axis line on the side set by opposite. Any other
    // value leaves labelX at 0 with right alignment.
    switch (canvas.LabelPosition) {
    case 1:
      labelX = area.X - canvas.LabelWidth - offset;
      break;
    case 2:
      labelX = area.Right + offset;
      alignment = Alignment.Left;
      break;
    case 3:
      if (opposite) {
        labelX = axisX + offset;
        alignment = Alignment.Left;
      } else {
        labelX = axisX - offset - canvas.LabelWidth;
      }
      break;
    }
    ChartLabelStyle style = canvas.GetLabelStyle();
    System.Collections.ArrayList items;
    System.Collections.ArrayList[] levels;
    // Any nonzero axis type reads the date label lists; zero reads the plain category labels.
    if ((int)canvas.GetAxisType() != 0) {
      items = plotArea.GetCategoryData().GetDateLabels();
      levels = plotArea.GetCategoryData().GetDateLabelLevels();
    } else {
      items = plotArea.GetCategoryData().GetLabels();
      levels = plotArea.GetCategoryData().GetLabelLevels();
    }
    bool useItemFormats = false;
    // Per-item format codes are used when the style asks for source formatting or label levels
    // exist, but only if at least one item is present.
    if (style.UseSourceFormat() && items.Count > 0) {
      useItemFormats = true;
    }
    if (levels != null && levels.Length > 0 && items.Count > 0) {
      useItemFormats = true;
    }
    int maximum = (int)canvas.GetMaximum();
    int minimum = (int)canvas.GetMinimum();
    DateUnit baseUnit = canvas.GetBaseUnit();
    int count;
    // Cross-between and bar charts add one slot so each category gets a full band: if CountUnits
    // gives 4, count is 5 and a 300-pixel area gets 60 pixels per unit. Otherwise count is forced
    // to at least 1 so the division below never divides by zero.
    if (plotArea.GetAxisOptions().IsCrossBetween() || plotArea.IsBarChart()) {
      count = CountUnits(baseUnit, maximum, minimum, canvas.GetPlotArea().IsDate1904()) + 1;
    } else {
      count = CountUnits(baseUnit, maximum, minimum, canvas.GetPlotArea().IsDate1904());
      if (count == 0) {
        count = 1;
      }
    }
    double unitHeight = (double)area.Height / (double)count;
    float step = 0;
    float labelY = 0;
    float tickY;
    // Tick marks start at the top edge on a reversed axis and at the bottom edge otherwise, then
    // move by one major-step length per value.
    if (canvas.IsReversed()) {
      tickY = area.Y;
    } else {
      tickY = area.Y + area.Height;
    }
    for (int index = 0; index < values.Count; index++) {
      int value = Convert.ToInt32(canvas.TickValues[index]);
      int position = CountUnits(baseUnit, value, minimum, canvas.GetPlotArea().IsDate1904());
      float distance = (float)(unitHeight * position);
      // step is the pixel length of one major step starting at this value, found by counting base
      // units from the value to the value plus the major step, so it can differ from tick to tick.
      step = (float)(unitHeight * CountUnits(baseUnit, AddUnits(canvas.GetBaseUnit(), canvas.GetMajorUnit(), (int)canvas.GetMajorStep(), value, canvas.GetPlotArea().IsDate1904()), value, canvas.GetPlotArea().IsDate1904()));
      // Centres the label in its slot: with 60-pixel units, position 2 gives distance 120, shifted
      // to 150.
      if (canvas.IsBetweenTicks() || plotArea.IsBarChart()) {
        distance += (float)(unitHeight / 2d);
      }
      if (canvas.IsReversed()) {
        tickY += step;
        labelY = area.Y + distance;
      } else {
        tickY -= step;
        labelY = area.Y + area.Height - distance;
      }
      // Centres the label box vertically on the computed Y.
      labelY -= canvas.LabelHeight / 2f;
      // The label interval thins labels: with interval 2, only indices 0, 2, 4 and so on get text,
      // and position 0 hides every label.
      if (canvas.LabelPosition != 0 && index % canvas.GetLabelInterval() == 0) {
        string text = "";
        System.Drawing.Color color = style.Color();
        if (useItemFormats) {
          // Indices past the item list fall back to an empty format code and are treated as
          // unlinked.
          string formatCode = index < items.Count ? ((LabelItem)items[index]).GetFormatCode() : "";
          bool linked = index < items.Count ? ((LabelItem)items[index]).IsSourceLinked() : false;
          text = TextFormatter.FormatText(plotArea.GetWorkbook(), canvas.TickValues[index], formatCode, linked);
          color = TextFormatter.FormatColor(canvas.TickValues[index], formatCode, color);
        } else {
          text = FormatTickLabel(canvas, canvas.TickValues[index]);
          color = TextFormatter.FormatColor(canvas.TickValues[index], style.Label(), color);
        }
        var labelRect = new System.Drawing.RectangleF(labelX, labelY, canvas.LabelWidth, canvas.LabelHeight);
        DrawRotatedText(context, System.Drawing.Rectangle.Round(labelRect), text, style.Rotation(), style.Font(), color, alignment, Alignment.Center);
      }
      // Tick marks follow their own interval and are skipped when they fall outside the area's
      // vertical span.
      if (index % canvas.GetTickInterval() == 0 && tickY >= area.Y && tickY <= area.Y + area.Height) {
        RenderSpan(context, canvas, opposite, axisX, tickY);
      }
    }
    float minorY;
    if (canvas.IsReversed()) {
      minorY = area.Y;
    } else {
      minorY = area.Y + area.Height;
    }
    // Minor marks walk from the minimum in minor steps and track the next major position, so a
    // step landing on a major value is not drawn as a minor mark.
    int previous = minimum;
    int nextMajor = AddUnits(canvas.GetBaseUnit(), canvas.GetMajorUnit(), (int)canvas.GetMajorStep(), minimum, canvas.GetPlotArea().IsDate1904());
    // The do-while runs at least one step and ends once minorY leaves the area.
    do {
      bool isMinor = true;
      int current = AddUnits(canvas.GetBaseUnit(), canvas.GetMinorUnit(), (int)canvas.GetMinorStep(), previous, canvas.GetPlotArea().IsDate1904());
      if (current == nextMajor) {
        isMinor = false;
        nextMajor = AddUnits(canvas.GetBaseUnit(), canvas.GetMajorUnit(), (int)canvas.GetMajorStep(), nextMajor, canvas.GetPlotArea().IsDate1904());
      }
      // Also advances the major target when a minor step overshoots it: with minor steps of 3 and
      // majors of 5 from 0, current 6 passes 5, so the target becomes 10.
      if (current >= nextMajor) {
        nextMajor = AddUnits(canvas.GetBaseUnit(), canvas.GetMajorUnit(), (int)canvas.GetMajorStep(), nextMajor, canvas.GetPlotArea().IsDate1904());
      }
      float gap = (float)(unitHeight * CountUnits(baseUnit, current, previous, canvas.GetPlotArea().IsDate1904()));
      // A zero gap means the minor step did not move, so the loop stops instead of repeating
      // forever.
      if (gap == 0f) {
        break;
      }
      if (canvas.IsReversed()) {
        minorY += gap;
      } else {
        minorY -= gap;
      }
      if (isMinor && minorY >= area.Y && minorY <= area.Y + area.Height) {
        DrawItemHeaders(context, canvas, opposite, axisX, minorY, area);
      }
      previous = current;
    } while (minorY >= area.Y && minorY <= area.Y + area.Height);
  }

  /// <summary>
  /// Horizontal value axis; the series supplies the number format of its first cell.
  /// </summary>
  internal static void LayoutCells(RenderContext context, ChartCanvas canvas, bool opposite, float axisY, System.Drawing.Rectangle area, ChartSeries series) {
    if (MathHelper.IsEmpty(area)) {
      return;
    }
    canvas.GetAxisLine().DrawLine(area.X, axisY, area.Right, axisY);
    PlotArea2 plotArea = canvas.GetPlotArea();
    ColumnBounds displayUnit = canvas.GetDisplayUnit();
    float labelY = 0;
    float offset = canvas.GetLabelStyle().Offset();
    // Position 1 puts the label row below the area with the display-unit frame under it; 2 puts it
    // above the area with the frame above it; 3 puts it beside the axis line on the side chosen by
    // opposite. Other values leave labelY at 0 and the frame's Y unchanged.
    switch (canvas.LabelPosition) {
    case 1:
      labelY = area.Bottom + offset;
      displayUnit.GetFrame().Bounds.Y = (int)(labelY + canvas.LabelHeight);
      break;
    case 2:
      labelY = area.Y - offset - canvas.LabelHeight;
      displayUnit.GetFrame().Bounds.Y = (int)labelY - displayUnit.GetFrame().Bounds.Height;
      break;
    case 3:
      if (opposite) {
        labelY = axisY - offset - canvas.LabelHeight;
        displayUnit.GetFrame().Bounds.Y = (int)labelY - displayUnit.GetFrame().Bounds.Height;
      } else {
        labelY = axisY + offset;
        displayUnit.GetFrame().Bounds.Y = (int)(labelY + canvas.LabelHeight);
      }
      break;
    }
    // The frame is right-aligned to the area and changed in place; it is drawn only after all
    // ticks.
    displayUnit.GetFrame().Bounds.X = area.Right - displayUnit.GetFrame().Bounds.Width;
    ChartLabelStyle style = canvas.GetLabelStyle();
    CellItem cell = series.GetCells().GetItem(0);
    // With no first cell, the format code is empty, the link flag is off and source formatting
    // stays off.
    string formatCode = cell != null ? cell.GetFormatCode() : "";
    bool linked = cell != null && cell.IsSourceLinked();
    bool useSourceFormat = false;
    if (style.UseSourceFormat() && cell != null) {
      useSourceFormat = true;
    }
    System.Collections.ArrayList values = canvas.TickValues;
    // On a logarithmic axis the bounds and step are converted into scale space, the space the tick
    // values are compared in, and each value is converted back with FromScale for its label.
    double maximum = canvas.IsLogarithmic() ? canvas.ToScale(canvas.GetMaximum()) : canvas.GetMaximum();
    double minimum = canvas.IsLogarithmic() ? canvas.ToScale(canvas.GetMinimum()) : canvas.GetMinimum();
    double majorStep = canvas.IsLogarithmic() ? canvas.ToScale(canvas.GetMajorStep()) : canvas.GetMajorStep();
    if (!canvas.IsReversed()) {
      for (int index = 0; index < values.Count; index++) {
        double value = Convert.ToDouble(values[index]);
        double labelValue = canvas.IsLogarithmic() ? canvas.FromScale(value) : value;
        // Keeps only ticks one major step from a neighbour: indices 0 and 1 compare with the next
        // value, later ones with the previous. With values 0, 10, 20, 25 and a step of 10, 25 is
        // skipped. The comparison is exact.
        if (index - 1 <= 0) {
          if (index + 1 < values.Count && Math.Abs(MathHelper.Difference(value, Convert.ToDouble(values[index + 1]))) != majorStep) {
            continue;
          }
        } else if (Math.Abs(MathHelper.Difference(value, Convert.ToDouble(values[index - 1]))) != majorStep) {
          continue;
        }
        // Linear map from value to pixels: area.X 50, width 400, minimum 0, maximum 100 and value
        // 25 give 50 + 0.25 * 400 = 150.
        float tickX = (float)(area.X + (value - minimum) / (maximum - minimum) * area.Width);
        if (canvas.LabelPosition != 0) {
          string text = "";
          System.Drawing.Color color = style.Color();
          // On linear axes the label value is multiplied by ten to the display unit's power, so
          // power 3 turns 2.5 into 2500 before formatting.
          labelValue = canvas.IsLogarithmic() ? labelValue : labelValue * Math.Pow(10d, (double)(int)canvas.GetDisplayUnit().GetPower());
          if (useSourceFormat) {
            text = TextFormatter.FormatText(plotArea.GetWorkbook(), (object)labelValue, formatCode, linked);
            color = TextFormatter.FormatColor((object)labelValue, formatCode, color);
          } else {
            text = FormatTickLabel(canvas, (object)labelValue);
            color = TextFormatter.FormatColor((object)labelValue, style.Label(), color);
          }
          // The label box is centred horizontally on the tick.
          var labelRect = new System.Drawing.RectangleF(tickX - canvas.LabelWidth / 2f, labelY, canvas.LabelWidth, canvas.LabelHeight);
          DrawRotatedText(context, System.Drawing.Rectangle.Round(labelRect), text, style.Rotation(), style.Font(), color, Alignment.Center, Alignment.Center);
        }
        // Connector lines are drawn for every kept tick, even when labels are hidden.
        DrawConnectorLines(context, canvas, opposite, tickX, axisY, area);
      }
    } else {
      // A reversed axis walks the values from last to first and measures each from the maximum, so
      // the same value 25 lands at 50 + 0.75 * 400 = 350.
      for (int index = values.Count - 1; index >= 0; index--) {
        double value = Convert.ToDouble(values[index]);
        double labelValue = canvas.IsLogarithmic() ? canvas.FromScale(value) : value;
        if (index - 1 <= 0) {
          if (index + 1 < values.Count && Math.Abs(MathHelper.Difference(value, Convert.ToDouble(values[index + 1]))) != majorStep) {
            continue;
          }
        } else if (Math.Abs(MathHelper.Difference(value, Convert.ToDouble(values[index - 1]))) != majorStep) {
          continue;
        }
        float tickX = (float)(area.X + (maximum - value) / (maximum - minimum) * area.Width);
        if (canvas.LabelPosition != 0) {
          string text = "";
          System.Drawing.Color color = style.Color();
          labelValue = canvas.IsLogarithmic() ? labelValue : labelValue * Math.Pow(10d, (double)(int)canvas.GetDisplayUnit().GetPower());
          if (useSourceFormat) {
            text = TextFormatter.FormatText(plotArea.GetWorkbook(), (object)labelValue, formatCode, linked);
            color = TextFormatter.FormatColor((object)labelValue, formatCode, color);
          } else {
            text = FormatTickLabel(canvas, (object)labelValue);
            color = TextFormatter.FormatColor((object)labelValue, style.Label(), color);
          }
          var labelRect = new System.Drawing.RectangleF(tickX - canvas.LabelWidth / 2f, labelY, canvas.LabelWidth, canvas.LabelHeight);
          DrawRotatedText(context, System.Drawing.Rectangle.Round(labelRect), text, style.Rotation(), style.Font(), color, Alignment.Center, Alignment.Center);
        }
        DrawConnectorLines(context, canvas, opposite, tickX, axisY, area);
      }
    }
    // The label row spans the full area width, and the display-unit frame positioned earlier is
    // drawn last.
    LayoutLabelRow(context, canvas, opposite, axisY, (float)area.X, (float)area.Right, area);
    displayUnit.Draw();
  }
}

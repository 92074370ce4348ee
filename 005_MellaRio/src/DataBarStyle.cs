/*
 * Draws a conditional-formatting data bar for one cell, either as shapes with a gradient fill or
 * as two inline CSS strings. Both paths resolve the rule's minimum and maximum thresholds through
 * CellStyle3.smethod_0 and turn the cell's double value into a fill ratio. They then rescale that
 * ratio into the rule's method_22 to method_24 percentage band and place the bar. Under axis-aware
 * layout, negative values get their own colour and sit left of the right edge or of a zero axis.
 * Any exception yields null.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class DataBarStyle : CellStyle3
{
  /// <summary>
  /// Rule supplies thresholds, colours, the length band, border and axis settings. Scale and Area
  /// are only passed with Cell to CellStyle3.smethod_0, and Cell's double value is what the bar
  /// shows.
  /// </summary>
  internal DataBar2 Rule;
  internal CalcEngine Scale;
  internal Cell Cell;
  internal CellArea2 Area;

  public DataBarStyle(
    DataBar2 rule,
    CalcEngine scale,
    Cell cell,
    CellArea2 area)
  {
    this.Rule = rule;
    this.Scale = scale;
    this.Cell = cell;
    this.Area = area;
  }

  public override spr䟎 Render(RectangleF bounds, double[] values, CellAlignment alignment)
  {
    try
    {
      double maxValue = (double) CellStyle3.smethod_0(this.Cell, this.Rule.method_15(), this.Area, this.Scale);
      double minValue = (double) CellStyle3.smethod_0(this.Cell, this.Rule.method_14(), this.Area, this.Scale);
      // When either threshold has the kind tested here, equal thresholds give a full bar instead
      // of a half one.
      bool forceFull = this.Rule.method_14().method_13() == ConditionValueKind.const_7 || this.Rule.method_15().method_13() == ConditionValueKind.const_6;
      float ratio;
      // Equal thresholds would divide by zero, so the ratio is chosen directly: 0.5 at the
      // threshold, and 1 above it or with forceFull set. Otherwise the ratio is linear; for
      // example, min 0, max 200 and value 50 give 0.25.
      if (maxValue == minValue)
      {
        if (this.Cell.GetDoubleValue() == maxValue && !forceFull)
          ratio = 0.5f;
        else if (this.Cell.GetDoubleValue() > maxValue | forceFull)
          ratio = 1f;
        else
          ratio = 0.0f;
      }
      else
        ratio = (float) ((this.Cell.GetDoubleValue() - minValue) / (maxValue - minValue));
      spr䟎 shapes = new spr䟎();
      // Axis-aware layout applies when the axis mode is the default and method_0().method_4() is
      // true, or when the mode is const_1. All other rules take the plain bar in the else branch.
      if (this.Rule.method_5() == default (DataBarAxisMode) && this.Rule.method_0().method_4() || this.Rule.method_5() == DataBarAxisMode.const_1)
      {
        float axisRatio = 0.0f;
        float axisX = -1f;
        float range = 0.0f;
        // A range crossing zero puts the axis at the negative part's share of the width. For
        // example, min -50 and max 150 give axisRatio 0.25.
        if (minValue * maxValue < 0.0 && this.Rule.method_5() == default (DataBarAxisMode))
        {
          axisRatio = (float) Math.Abs(minValue / (maxValue - minValue));
          axisX = bounds.Location.X + bounds.Width * axisRatio;
          range = (float) (maxValue - minValue);
        }
        // Same-sign ranges map the ratio into the band. For example, ratio 0.25 with a band of 10
        // to 90 gives (0.25*80+10)/100 = 0.3. All-negative ranges swap the band ends by absolute
        // value, so lower values get longer bars.
        if (minValue * maxValue >= 0.0)
        {
          if (maxValue >= 0.0)
            ratio = (ratio * (this.Rule.method_24() - this.Rule.method_22()) + this.Rule.method_22()) / 100f;
          else
            ratio = (ratio * (Math.Abs(this.Rule.method_22()) - Math.Abs(this.Rule.method_24())) + Math.Abs(this.Rule.method_24())) / 100f;
        }
        else if (minValue <= 0.0 && maxValue >= 0.0)
          ratio = (float) Math.Abs(this.Cell.GetDoubleValue() / range);
        // A zero-crossing range uses |value| over the full range instead (-25 over 200 gives
        // 0.125). Every case is then clamped to the band.
        if (ratio > this.Rule.method_24() / 100f)
          ratio = this.Rule.method_24() / 100f;
        if (ratio < this.Rule.method_22() / 100f)
          ratio = this.Rule.method_22() / 100f;
        // Outside const_1 mode, both colours match and the fill is solid. Negative values take
        // method_12().method_9().
        Color startColor = Color.FromArgb(255, this.Rule.method_18());
        Color endColor;
        if (this.Rule.method_7() == CalcMode2.const_1)
          endColor = Color.FromArgb(255, 255, 255, 255);
        else if (this.Cell.GetDoubleValue() >= 0.0)
          endColor = Color.FromArgb(255, this.Rule.method_18());
        else
          endColor = Color.FromArgb(255, this.Rule.method_12().method_9());
        // Raised to 0.01 so the bar keeps some width.
        if (ratio == 0.0f)
          ratio = 0.01f;
        RectangleF barBounds;
        ArrayList gradientShapes;
        // Positive values start 1 px right of axisX when min is negative and max is not, otherwise
        // 1 px inside the left edge. The bar is inset 1 px at top and bottom.
        if (this.Cell.GetDoubleValue() >= 0.0)
        {
          if (minValue * maxValue <= 0.0 && minValue < 0.0)
            barBounds = new RectangleF(new PointF(axisX + 1f, bounds.Location.Y + 1f), new SizeF(bounds.Width * ratio, bounds.Height - 2f));
          else
            barBounds = new RectangleF(new PointF(bounds.Location.X + 1f, bounds.Location.Y + 1f), new SizeF(bounds.Width * ratio, bounds.Height - 2f));
          gradientShapes = GradientShapeBuilder.BuildShapes(startColor, endColor, barBounds, GradientStyle2.const_5, 1);
          shapes.ᜀ(spr䟞.ᜂ(barBounds));
        }
        else if (minValue * maxValue >= 0.0)
        {
          // The bar is built rightward from the right edge. Rotating it 180 degrees about that
          // edge's midpoint maps it onto the strip just left of the edge.
          barBounds = new RectangleF(new PointF(bounds.Location.X + bounds.Width, bounds.Location.Y + 1f), new SizeF(bounds.Width * ratio, bounds.Height - 2f));
          startColor = Color.FromArgb(255, this.Rule.method_12().method_9());
          gradientShapes = GradientShapeBuilder.BuildShapes(startColor, endColor, barBounds, GradientStyle2.const_5, 1);
          Matrix matrix = new Matrix();
          matrix.RotateAt(180f, new PointF(bounds.Location.X + bounds.Width, bounds.Location.Y + 1f + (bounds.Height - 2f) / 2f));
          shapes.ᜀ(spr䟞.ᜂ(barBounds));
          shapes.ᜀ(spr䑌.ᜀ(matrix));
        }
        else
        {
          // The bar is built from just left of the axis and rotated about that point, so it lies
          // left of the axis.
          barBounds = new RectangleF(new PointF(axisX - 1f, bounds.Location.Y + 1f), new SizeF(bounds.Width * ratio, bounds.Height - 2f));
          startColor = Color.FromArgb(255, this.Rule.method_12().method_9());
          gradientShapes = GradientShapeBuilder.BuildShapes(startColor, endColor, barBounds, GradientStyle2.const_5, 1);
          Matrix matrix = new Matrix();
          matrix.RotateAt(180f, new PointF(axisX - 1f, bounds.Location.Y + 1f + (bounds.Height - 2f) / 2f));
          shapes.ᜀ(spr䟞.ᜂ(barBounds));
          shapes.ᜀ(spr䑌.ᜀ(matrix));
        }
        // Gradient shapes follow the rectangle and any rotation matrix. Only this branch gets a
        // border.
        foreach (spr䟞 shape in gradientShapes)
          ((spr䟑) shapes).ᜀ((spr䟛) shape);
        this.DrawBorder(shapes, barBounds);
      }
      else
      {
        // The plain branch ignores the axis and the negative colour, and starts at the left edge
        // without a horizontal inset.
        ratio = (ratio * (this.Rule.method_24() - this.Rule.method_22()) + this.Rule.method_22()) / 100f;
        if (ratio > this.Rule.method_24() / 100f)
          ratio = this.Rule.method_24() / 100f;
        if (ratio < this.Rule.method_22() / 100f)
          ratio = this.Rule.method_22() / 100f;
        Color startColor = Color.FromArgb(255, this.Rule.method_18());
        Color endColor;
        if (this.Rule.method_7() == CalcMode2.const_1)
          endColor = Color.FromArgb(255, 255, 255, 255);
        else
          endColor = Color.FromArgb(255, this.Rule.method_18());
        if (ratio == 0.0f)
          ratio = 0.01f;
        RectangleF barBounds = new RectangleF(new PointF(bounds.Location.X, bounds.Location.Y + 1f), new SizeF(bounds.Width * ratio, bounds.Height - 2f));
        ArrayList gradientShapes = GradientShapeBuilder.BuildShapes(startColor, endColor, barBounds, GradientStyle2.const_5, 1);
        shapes.ᜀ(spr䟞.ᜂ(barBounds));
        foreach (spr䟞 shape in gradientShapes)
          ((spr䟑) shapes).ᜀ((spr䟛) shape);
      }
      return shapes;
    }
    catch
    {
      // Callers must handle null, which stands for any failure.
      return null;
    }
  }

  /// <summary>
  /// Draws only in border mode const_1. The lines sit 0.5 px inside each edge, so each 1 px stroke
  /// stays within the rectangle.
  /// </summary>
  private void DrawBorder(spr䟎 shapes, RectangleF bounds)
  {
    if (this.Rule.method_11().method_5() != DataBarBorderMode.const_1)
      return;
    spr䎰 pen = new spr䎰(this.Rule.method_11().method_3(), 1f);
    pen.ᜀ(DashStyle.Solid);
    spr䞾 topLine = new spr䞾(new PointF(bounds.X, bounds.Y + 0.5f), new PointF(bounds.Right, bounds.Y + 0.5f));
    topLine.ᜂ = pen;
    ((spr䟑) shapes).ᜀ((spr䟛) topLine);
    spr䞾 leftLine = new spr䞾(new PointF(bounds.X + 0.5f, bounds.Y), new PointF(bounds.X + 0.5f, bounds.Bottom));
    leftLine.ᜂ = pen;
    ((spr䟑) shapes).ᜀ((spr䟛) leftLine);
    spr䞾 rightLine = new spr䞾(new PointF(bounds.Right - 0.5f, bounds.Y), new PointF(bounds.Right - 0.5f, bounds.Bottom));
    rightLine.ᜂ = pen;
    ((spr䟑) shapes).ᜀ((spr䟛) rightLine);
    spr䞾 bottomLine = new spr䞾(new PointF(bounds.X, bounds.Bottom - 0.5f), new PointF(bounds.Right, bounds.Bottom - 0.5f));
    bottomLine.ᜂ = pen;
    ((spr䟑) shapes).ᜀ((spr䟛) bottomLine);
  }

  /// <summary>
  /// Returns two declarations: index 0 pads the container to position the bar, and index 1 sizes it
  /// and gives it a solid background. Width and height lose 2 for the 1 px inset on each side.
  /// </summary>
  public string[] BuildCssStyles(int width, int height)
  {
    width -= 2;
    height -= 2;
    string[] styles = new string[2];
    string[] result;
    try
    {
      double maxValue = (double) CellStyle3.smethod_0(this.Cell, this.Rule.method_15(), this.Area, this.Scale);
      double minValue = (double) CellStyle3.smethod_0(this.Cell, this.Rule.method_14(), this.Area, this.Scale);
      float ratio;
      // Here the equal-threshold case ignores forceFull. A default-axis rule with min kind
      // const_7, max kind const_6 and both thresholds positive measures from zero instead; for
      // example, max 200 and value 50 give 0.25.
      if (maxValue == minValue)
      {
        if (this.Cell.GetDoubleValue() == maxValue)
          ratio = 0.5f;
        else if (this.Cell.GetDoubleValue() > maxValue)
          ratio = 1f;
        else
          ratio = 0.0f;
      }
      else if (this.Rule.method_5() == default (DataBarAxisMode) && this.Rule.method_0().method_4() && this.Rule.class1990_0.method_13() == ConditionValueKind.const_7 && this.Rule.class1990_1.method_13() == ConditionValueKind.const_6 && minValue * maxValue > 0.0 && minValue > 0.0)
        ratio = (float) (this.Cell.GetDoubleValue() / maxValue);
      else
        ratio = (float) ((this.Cell.GetDoubleValue() - minValue) / (maxValue - minValue));
      if (this.Rule.method_5() == default (DataBarAxisMode) && this.Rule.method_0().method_4() || this.Rule.method_5() == DataBarAxisMode.const_1)
      {
        float axisRatio = 0.0f;
        float range = 0.0f;
        if (minValue * maxValue < 0.0 && this.Rule.method_5() == default (DataBarAxisMode))
        {
          axisRatio = (float) Math.Abs(minValue / (maxValue - minValue));
          range = (float) (maxValue - minValue);
        }
        if (minValue * maxValue >= 0.0)
        {
          if (maxValue >= 0.0)
            ratio = (ratio * (this.Rule.method_24() - this.Rule.method_22()) + this.Rule.method_22()) / 100f;
          else
            ratio = (ratio * (Math.Abs(this.Rule.method_22()) - Math.Abs(this.Rule.method_24())) + Math.Abs(this.Rule.method_24())) / 100f;
        }
        else if (minValue <= 0.0 && maxValue >= 0.0)
          ratio = (float) Math.Abs(this.Cell.GetDoubleValue() / range);
        if (ratio > this.Rule.method_24() / 100f)
          ratio = this.Rule.method_24() / 100f;
        if (ratio < this.Rule.method_22() / 100f)
          ratio = this.Rule.method_22() / 100f;
        if (ratio == 0.0f)
          ratio = 0.01f;
        Color color = Color.FromArgb(255, this.Rule.method_18());
        if (this.Cell.GetDoubleValue() >= 0.0)
        {
          if (minValue * maxValue <= 0.0 && minValue < 0.0)
          {
            // The padding places the bar at the axis; for example, width 98 and axisRatio 0.25
            // give 24.5 px.
            float padding = width * axisRatio;
            styles[0] = "padding-left:" + padding.ToString() + "px;padding-top:1px;";
            float barWidth = width * ratio;
            styles[1] = "width:" + barWidth.ToString() + "px;height:" + height.ToString() + "px;background-color:" + ColorTranslator.ToHtml(color) + ";";
          }
          else
          {
            styles[0] = "padding-left:1px;padding-top:1px;";
            float barWidth = width * ratio;
            styles[1] = "width:" + barWidth.ToString() + "px;height:" + height.ToString() + "px;background-color:" + ColorTranslator.ToHtml(color) + ";";
          }
        }
        else if (minValue * maxValue >= 0.0)
        {
          color = Color.FromArgb(255, this.Rule.method_12().method_9());
          // width / 2 is integer division, so the bar is at most half the width and ends at the
          // right edge. For example, width 100 and ratio 0.4 give padding 80 and a 20 px bar.
          float padding = width - width / 2 * ratio;
          styles[0] = "padding-left:" + padding.ToString() + "px;padding-top:1px;";
          float barWidth = width / 2 * ratio;
          styles[1] = "width:" + barWidth.ToString() + "px;height:" + height.ToString() + "px;background-color:" + ColorTranslator.ToHtml(color) + ";";
        }
        else
        {
          color = Color.FromArgb(255, this.Rule.method_12().method_9());
          // The bar ends at the axis: 24.5 - 12.25 = 12.25 px of padding for ratio 0.125.
          float padding = width * axisRatio - width * ratio;
          styles[0] = "padding-left:" + padding.ToString() + "px;padding-top:1px;";
          float barWidth = width * ratio;
          styles[1] = "width:" + barWidth.ToString() + "px;height:" + height.ToString() + "px;background-color:" + ColorTranslator.ToHtml(color) + ";";
        }
      }
      else
      {
        ratio = (ratio * (this.Rule.method_24() - this.Rule.method_22()) + this.Rule.method_22()) / 100f;
        if (ratio > this.Rule.method_24() / 100f)
          ratio = this.Rule.method_24() / 100f;
        if (ratio < this.Rule.method_22() / 100f)
          ratio = this.Rule.method_22() / 100f;
        Color color = Color.FromArgb(255, this.Rule.method_18());
        if (ratio == 0.0f)
          ratio = 0.01f;
        styles[0] = "padding-left:1px;padding-top:1px;";
        float barWidth = width * ratio;
        styles[1] = "width:" + barWidth.ToString() + "px;height:" + height.ToString() + "px;background-color:" + ColorTranslator.ToHtml(color) + ";";
      }
      result = styles;
    }
    catch (Exception)
    {
      result = null;
    }
    return result;
  }

  /// <summary>
  /// Visibility comes solely from the rule's method_26.
  /// </summary>
  public override bool IsVisible() => this.Rule.method_26();
}

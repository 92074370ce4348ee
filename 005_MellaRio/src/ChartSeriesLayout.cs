/*
 * Lays out and draws the points of a chart series as sized circles, and widens automatic axis
 * ranges around the data. CollectSeriesPoints maps each point's x and y values into pixel
 * positions inside the bounds and skips points outside the axis limits. It hands each position to
 * the error-bar renderers and then to TryDrawBubble, whose radius is scaled against the largest
 * size that GetMaxBubbleSize finds across the collection. RenderSeriesChart works separately: it
 * uses ComputeValueRanges and GetTickMode to extend or thin each axis's tick list (aozd) in place,
 * writes the results back to the axis, and then calls LayoutMath.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal struct ChartSeriesLayout
{
  /// <summary>
  /// Returns one object[4] per drawn point: series index, point index, center as PointF, and the x
  /// AxisScale. Each drawn point also gets its circle's diameter stored in aowv. Points that are
  /// null, flagged, out of range or given no circle are left out.
  /// </summary>
  internal static ArrayList CollectSeriesPoints(ShapeContext context, ChartElement element, Rectangle bounds, float top, double baseValue, int pointCount)
  {
    // The GraphicsState captured here is handed back to the context at the end, after every point
    // has been processed.
    GraphicsState graphicsState = context.__n4b227777d4dd1fc61c6f884f();
    context.__ne7f6c011776e8db7cd330b54();
    context.__n4e07408562bedb8b60ce05c1(bounds);
    ChartModel model = element.aejl();
    AxisKind kind = element.aeke();
    AxisScale xAxis;
    AxisScale yAxis;
    // The axis kind picks which pair of scales the series is measured against: aioj/aioq for aeqc,
    // otherwise aiok/aior.
    if (kind == AxisKind.aeqc)
    {
      xAxis = model.aioj();
      yAxis = model.aioq();
    }
    else
    {
      xAxis = model.aiok();
      yAxis = model.aior();
    }
    AxisCollection axes = model.aioo();
    bool yLog = yAxis.__n3fdba35f04dc8c462986c992();
    double yMin = yLog ? yAxis.apab(yAxis.__nf5ca38f748a1d6eaf726b8a4()) : yAxis.__nf5ca38f748a1d6eaf726b8a4();
    double yMax = yLog ? yAxis.apab(yAxis.__nb17ef6d19c7a5b1ee83b907c()) : yAxis.__nb17ef6d19c7a5b1ee83b907c();
    if (yLog)
    {
      baseValue = yAxis.apab(baseValue);
    }
    bool xLog = xAxis.__n3fdba35f04dc8c462986c992();
    double xMin = xLog ? xAxis.apab(xAxis.__nf5ca38f748a1d6eaf726b8a4()) : xAxis.__nf5ca38f748a1d6eaf726b8a4();
    double xMax = xLog ? xAxis.apab(xAxis.__nb17ef6d19c7a5b1ee83b907c()) : xAxis.__nb17ef6d19c7a5b1ee83b907c();
    ArrayList result = new ArrayList();
    double xScale = bounds.Width / (xMax - xMin);
    double maxBubbleSize = GetMaxBubbleSize(axes, yMin, yMax, xMin, xMax);
    int seriesIndex = element.aekh();
    BarGroup points = element.aejt();
    for (int i = 0; i < pointCount; i++)
    {
      DataPoint point = points.fzi(i);
      // A point is dropped if either of its two flags is set, so it gets neither error bars nor a
      // circle.
      if (point == null || point.__n5feceb66ffc86f38d952786c() || point.__n6b86b273ff34fce19d6b804e())
      {
        continue;
      }
      if (point.__n8527a891e224136950ff32ca() > yMax || point.__n8527a891e224136950ff32ca() < yMin)
      {
        continue;
      }
      if (point.__n19581e27de7ced00ff1ce50b() > xMax || point.__n19581e27de7ced00ff1ce50b() < xMin)
      {
        continue;
      }
      double x = (float)xScale * (point.__n19581e27de7ced00ff1ce50b() - xMin);
      if (!xAxis.__n2c624232cdd221771294dfbb())
      {
        x = bounds.X + x;
      }
      else
      {
        x = bounds.X + bounds.Width - x;
      }
      double y = top;
      double yValue = point.__n8527a891e224136950ff32ca();
      double offset = (yValue - baseValue) / (yMax - yMin) * bounds.Height;
      SeriesRenderer xErrorRenderer = element.aejo();
      PointF location = new PointF((float)x, top);
      if (yAxis.__n2c624232cdd221771294dfbb())
      {
        location.Y += (float)offset;
      }
      else
      {
        location.Y -= (float)offset;
      }
      double plusValue = 0.0;
      double minusValue = 0.0;
      float plusLength = 0f;
      float minusLength = 0f;
      if (xErrorRenderer != null)
      {
        // ahal reads per-point plus and minus values by index, using 0 when the list is shorter
        // than i. ahas uses one fixed value for both sides. ahat treats that value as a percentage
        // of |x|, so 5 on x = 10 gives 0.5.
        switch (xErrorRenderer.__ne7f6c011776e8db7cd330b54())
        {
          case BarStyle.ahal:
            plusValue = xErrorRenderer.__n4b227777d4dd1fc61c6f884f().Count > i ? xErrorRenderer.vva(xErrorRenderer.__n4b227777d4dd1fc61c6f884f()[i]) : 0.0;
            minusValue = xErrorRenderer.__nef2d127de37b942baad06145().Count > i ? xErrorRenderer.vva(xErrorRenderer.__nef2d127de37b942baad06145()[i]) : 0.0;
            break;
          case BarStyle.ahas:
            plusValue = xErrorRenderer.__nd4735e3a265e16eee03f5971();
            minusValue = plusValue;
            break;
          case BarStyle.ahat:
            plusValue = xErrorRenderer.__nd4735e3a265e16eee03f5971() * Math.Abs(point.__n19581e27de7ced00ff1ce50b()) / 100.0;
            minusValue = plusValue;
            break;
        }
        // Error amounts are converted to pixels with the same scale as x. For example, 0.5 over
        // range 60 and width 300 gives 2.5 px.
        plusLength = (float)(plusValue / (xMax - xMin) * bounds.Width);
        minusLength = (float)(minusValue / (xMax - xMin) * bounds.Width);
        xErrorRenderer.vva(location, plusLength, minusLength);
      }
      // The y error bars are computed the same way as the x ones, but scaled by the y range and
      // height and using |y| for the percentage case. The totals are reset first so x values don't
      // carry over.
      SeriesRenderer yErrorRenderer = element.aejn();
      plusValue = 0.0;
      minusValue = 0.0;
      plusLength = 0f;
      minusLength = 0f;
      if (yErrorRenderer != null)
      {
        switch (yErrorRenderer.__ne7f6c011776e8db7cd330b54())
        {
          case BarStyle.ahal:
            plusValue = yErrorRenderer.__n4b227777d4dd1fc61c6f884f().Count > i ? yErrorRenderer.vva(yErrorRenderer.__n4b227777d4dd1fc61c6f884f()[i]) : 0.0;
            minusValue = yErrorRenderer.__nef2d127de37b942baad06145().Count > i ? yErrorRenderer.vva(yErrorRenderer.__nef2d127de37b942baad06145()[i]) : 0.0;
            break;
          case BarStyle.ahas:
            plusValue = yErrorRenderer.__nd4735e3a265e16eee03f5971();
            minusValue = plusValue;
            break;
          case BarStyle.ahat:
            plusValue = yErrorRenderer.__nd4735e3a265e16eee03f5971() * Math.Abs(point.__n8527a891e224136950ff32ca()) / 100.0;
            minusValue = plusValue;
            break;
        }
        plusLength = (float)plusValue / (float)(yMax - yMin) * bounds.Height;
        minusLength = (float)minusValue / (float)(yMax - yMin) * bounds.Height;
        yErrorRenderer.vva(location, plusLength, minusLength);
      }
      if (yAxis.__n2c624232cdd221771294dfbb())
      {
        y += offset;
      }
      else
      {
        y -= offset;
      }
      PointF center = new PointF((float)x, (float)y);
      float diameter = 0f;
      // The unit is an eighth of the shorter side of the bounds. When no circle is drawn, the
      // point is not added to the result and its aowv is left unchanged.
      if (!TryDrawBubble(context, center, element, point, maxBubbleSize, (int)GetRectangleUnit(bounds), ref diameter))
      {
        continue;
      }
      // Callers read these four slots by position, so their order and count must stay as they are.
      object[] entry = new object[4]
      {
        seriesIndex,
        i,
        center,
        xAxis
      };
      point.aowv = diameter;
      result.Add(entry);
    }
    context.__n5feceb66ffc86f38d952786c(graphicsState);
    return result;
  }

  /// <summary>
  /// Sizes the circle from the point's size value so that a size equal to maxSize gives a radius of
  /// one unit before the percentage scale. It returns false, drawing nothing, for size 0 and for
  /// negative sizes unless the element's flag allows them.
  /// </summary>
  private static bool TryDrawBubble(ShapeContext context, PointF center, ChartElement element, DataPoint point, double maxSize, int unit, ref float diameter)
  {
    double size = point.__n9400f1b21cb527d7fa3d3eab();
    float scale = element.__n9f14025af0065b30e47e23eb() / 100f;
    ShapeKind4 sizeKind = element.__n7a61b53701befdae0eeeffae();
    bool showNegative = element.__n76a50887d8f1c2e930175542();
    if (size == 0.0)
    {
      return false;
    }
    if (showNegative)
    {
      size = Math.Abs(size);
    }
    else if (size < 0.0)
    {
      return false;
    }
    double radius;
    // aiai makes area proportional to size. With unit 30 and maxSize 50, size 50 gives radius 30
    // and size 12.5 gives sqrt(12.5*900/50) = 15. The other kind makes the radius linear: size 25
    // gives 25*60/50/2 = 15.
    if (sizeKind == ShapeKind4.aiai)
    {
      double ratio = Math.PI * Math.Pow(unit, 2.0) / maxSize;
      radius = Math.Sqrt(size * ratio / Math.PI);
    }
    else
    {
      double ratio = 2 * unit / maxSize;
      radius = size * ratio / 2.0;
    }
    // The element's percentage is applied last. For example, 50 halves every radius computed
    // above.
    radius *= scale;
    RectangleF rect = new RectangleF(center.X - (float)radius, center.Y - (float)radius, (float)CurrencyFormatter.achx(2f * (float)radius), (float)CurrencyFormatter.achx(2f * (float)radius));
    GraphicsPath graphicsPath = new GraphicsPath();
    graphicsPath.AddEllipse(rect);
    // A point whose original size is not positive reaches this branch only when negative sizes are
    // allowed. It gets the ellipse bounds sent to the context with a white SolidBrush instead of
    // the aoxe call with the path.
    if (point.aoxe().__n4b227777d4dd1fc61c6f884f() != 0)
    {
      if (point.__n9400f1b21cb527d7fa3d3eab() > 0.0)
      {
        point.aoxe().__n5feceb66ffc86f38d952786c(graphicsPath);
      }
      else
      {
        context.__n5feceb66ffc86f38d952786c(new SolidBrush(Color.White), rect);
      }
    }
    point.aoxf().aelg(graphicsPath);
    // The width of the rectangle from achx is what the caller stores as the diameter.
    diameter = rect.Width;
    return true;
  }

  /// <summary>
  /// Scans every point of every series whose cell type is aenu or aenv, not just the first
  /// pointCount. Negative sizes count only as absolute values when the series flag is set. The
  /// result starts at 0, so it stays 0 when nothing positive is found.
  /// </summary>
  private static double GetMaxBubbleSize(AxisCollection axes, double yMin, double yMax, double xMin, double xMax)
  {
    double maxSize = 0.0;
    for (int i = 0; i < axes.Count; i++)
    {
      ChartElement chartElement = axes.nbz(i);
      bool useAbsolute = chartElement.__n76a50887d8f1c2e930175542();
      if (chartElement.__n8527a891e224136950ff32ca() != CellType.aenu && chartElement.__n8527a891e224136950ff32ca() != CellType.aenv)
      {
        continue;
      }
      BarGroup points = chartElement.aejt();
      for (int j = 0; j < points.Count; j++)
      {
        DataPoint point = points.fzi(j);
        if (point == null || point.__n5feceb66ffc86f38d952786c())
        {
          continue;
        }
        double size = point.__n9400f1b21cb527d7fa3d3eab();
        if (useAbsolute)
        {
          size = Math.Abs(size);
        }
        if (maxSize < size)
        {
          maxSize = size;
        }
      }
    }
    return maxSize;
  }

  internal static float GetRectangleUnit(Rectangle rectangle)
  {
    RectangleF rect = new RectangleF(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
    return GetSmallerSideEighth(rect);
  }

  /// <summary>
  /// Example: a 400x240 rectangle gives 240/8 = 30.
  /// </summary>
  internal static float GetSmallerSideEighth(RectangleF rectangle)
  {
    float side;
    if (rectangle.Width > rectangle.Height)
    {
      side = rectangle.Height;
    }
    else
    {
      side = rectangle.Width;
    }
    return side / 8f;
  }

  /// <summary>
  /// The y axis is handled first, then the x axis. Each is skipped when its flag from
  /// __n3fdba35f04dc8c462986c992 is set. Tick lists are treated as ordered from the maximum at
  /// index 0 to the minimum at the end.
  /// </summary>
  internal static void RenderSeriesChart(ShapeContext context, AxisCollection axes, Rectangle bounds, int pointCount, bool isXMajorAuto, bool isXMinorAuto, bool isXMaxAuto, bool isXMinAuto, bool isYMajorAuto, bool isYMinorAuto, bool isYMaxAuto, bool isYMinAuto)
  {
    ChartModel model = axes.nbz(0).aejl();
    AxisScale xAxis = model.aioj();
    AxisScale yAxis = model.aioq();
    double yMin = yAxis.__nf5ca38f748a1d6eaf726b8a4();
    double yMax = yAxis.__nb17ef6d19c7a5b1ee83b907c();
    double yMajor = yAxis.__n8527a891e224136950ff32ca();
    double xMin = xAxis.__nf5ca38f748a1d6eaf726b8a4();
    double xMax = xAxis.__nb17ef6d19c7a5b1ee83b907c();
    double xMajor = xAxis.__n8527a891e224136950ff32ca();
    // Half of each axis span serves as a fallback that ComputeValueRanges keeps only when no point
    // supplies a value.
    double xDataMax = (xMax - xMin) / 2.0;
    double xDataMin = xDataMax;
    double yDataMax = (yMax - yMin) / 2.0;
    double yDataMin = yDataMax;
    ComputeValueRanges(axes, pointCount, ref xDataMax, ref xDataMin, ref yDataMax, ref yDataMin);
    double unit = GetRectangleUnit(bounds);
    // One unit of padding is converted from pixels to axis units. For example, unit 30, range
    // 0..100 and height 200 give 15.
    double xPadding = unit * (xMax - xMin) / bounds.Width;
    double yPadding = unit * (yMax - yMin) / bounds.Height;
    if (!yAxis.__n3fdba35f04dc8c462986c992())
    {
      ArrayList yValues = yAxis.aozd;
      bool yChanged = false;
      // When the padded data minimum reaches the axis minimum, a new minimum from acib is appended
      // to the end of the list. The padding is then recomputed because the range has changed.
      if (isYMinAuto && yDataMin - yPadding <= yMin)
      {
        yMin = CurrencyFormatter.acib(yMin, yMajor);
        yValues.Add(yMin);
        yPadding = unit * (yMax - yMin) / bounds.Height;
        yChanged = true;
      }
      if (isYMaxAuto && yDataMax + yPadding >= yMax)
      {
        yMax = CurrencyFormatter.achw(yMax, yMajor);
        yValues.Insert(0, yMax);
        yPadding = unit * (yMax - yMin) / bounds.Height;
        yChanged = true;
      }
      // With more than 11 ticks, the step is doubled only if the padded data comes within 0.35 of
      // a step of either end tick.
      if (isYMajorAuto && yAxis.aozd.Count > 11)
      {
        double threshold = yMajor * 0.35;
        if (yDataMin - yPadding - (double)yValues[yValues.Count - 1] < threshold || (double)yValues[0] - (yDataMax + yPadding) < threshold)
        {
          yChanged = true;
          yMajor *= 2.0;
          double first = (double)yValues[0];
          double last = (double)yValues[yValues.Count - 1];
          int decimals = CurrencyFormatter.acia(yMajor);
          yValues.Clear();
          // The list is rebuilt after the step doubles. Mode 1 walks down from the old top, and
          // mode 2 walks up from the old bottom and then reverses. Mode 3 walks up from zero,
          // reverses, then walks down from -yMajor, so zero stays a tick between the two halves.
          int mode = GetTickMode(isYMaxAuto, isYMinAuto, first, last);
          if (mode == 1)
          {
            double value = first;
            while (value > last || CurrencyFormatter.acib(last, value) < yMajor)
            {
              value = CurrencyFormatter.achw(value, decimals);
              yValues.Add(value);
              value -= yMajor;
            }
          }
          else if (mode == 2)
          {
            double value = last;
            while (value <= first || CurrencyFormatter.acib(value, first) < yMajor)
            {
              value = CurrencyFormatter.achw(value, decimals);
              yValues.Add(value);
              value += yMajor;
            }
            yValues.Reverse();
          }
          else
          {
            double value = 0.0;
            while (value <= first || CurrencyFormatter.acib(value, first) < yMajor)
            {
              value = CurrencyFormatter.achw(value, decimals);
              yValues.Add(value);
              value += yMajor;
            }
            yValues.Reverse();
            value = -yMajor;
            while (value > last || CurrencyFormatter.acib(last, value) < yMajor)
            {
              value = CurrencyFormatter.achw(value, decimals);
              yValues.Add(value);
              value -= yMajor;
            }
          }
        }
      }
      // Limits are written back only when at least two ticks exist, taking the maximum from index
      // 0 and the minimum from the end. The minor step is a fifth of the major, so 20 gives 4.
      if (yChanged)
      {
        if (yValues.Count >= 2)
        {
          if (isYMaxAuto)
          {
            yAxis.__n6b86b273ff34fce19d6b804e((double)yValues[0]);
          }
          if (isYMinAuto)
          {
            yAxis.__nef2d127de37b942baad06145((double)yValues[yValues.Count - 1]);
          }
          if (isYMajorAuto)
          {
            yAxis.__ne7f6c011776e8db7cd330b54(yMajor);
          }
          if (isYMinorAuto)
          {
            yAxis.aozx(yMajor / 5.0);
          }
        }
        LayoutMath.srb(context, yAxis, axes.nbz(0), false);
      }
    }
    // The x-axis adjustments below are skipped entirely when this flag is set. The y-axis work
    // above has already run by this point.
    if (xAxis.__n3fdba35f04dc8c462986c992())
    {
      return;
    }
    ArrayList xValues = xAxis.aozd;
    bool xChanged = false;
    if (isXMinAuto && xDataMin - xPadding <= xMin)
    {
      xMin = CurrencyFormatter.acib(xMin, xMajor);
      xValues.Add(xMin);
      xPadding = unit * (xMax - xMin) / bounds.Width;
      xChanged = true;
    }
    if (isXMaxAuto && xDataMax + xPadding >= xMax)
    {
      xMax = CurrencyFormatter.achw(xMax, xMajor);
      xValues.Insert(0, xMax);
      xPadding = unit * (xMax - xMin) / bounds.Width;
      xChanged = true;
    }
    // Adds one more step below when the padded data span is more than 0.9523809523809523 of the
    // distance from xMin to the padded data maximum. With padded data 10..90, xMin 5 gives 80/85 =
    // 0.94 and is kept, while xMin 8 gives 80/82 = 0.98 and is extended.
    if (isXMinAuto)
    {
      int decimals = CurrencyFormatter.acia(xMajor);
      if ((xDataMin - xPadding - (xDataMax + xPadding)) / (xMin - (xDataMax + xPadding)) > 0.9523809523809523)
      {
        xMin = CurrencyFormatter.achw(xMin - xMajor, decimals);
        xValues.Add(xMin);
        xPadding = unit * (xMax - xMin) / bounds.Width;
        xChanged = true;
      }
    }
    // Mirror of the previous check for the upper end, inserting the new maximum at index 0 to keep
    // the list order.
    if (isXMaxAuto)
    {
      int decimals = CurrencyFormatter.acia(xMajor);
      if ((xDataMax + xPadding - (xDataMin - xPadding)) / (xMax - (xDataMin - xPadding)) > 0.9523809523809523)
      {
        xMax = CurrencyFormatter.achw(xMax + xMajor, decimals);
        xValues.Insert(0, xMax);
        xPadding = unit * (xMax - xMin) / bounds.Width;
        xChanged = true;
      }
    }
    // Unlike the y axis, the x step doubles whenever there are more than 11 ticks, with no
    // distance threshold.
    if (isXMajorAuto && xValues.Count > 11)
    {
      xChanged = true;
      xMajor *= 2.0;
      double first = (double)xValues[0];
      double last = (double)xValues[xValues.Count - 1];
      int decimals = CurrencyFormatter.acia(xMajor);
      xValues.Clear();
      int mode = GetTickMode(isXMaxAuto, isXMinAuto, first, last);
      if (mode == 1)
      {
        double value = first;
        while (value > last || CurrencyFormatter.acib(last, value) < xMajor)
        {
          value = CurrencyFormatter.achw(value, decimals);
          xValues.Add(value);
          value -= xMajor;
        }
      }
      else if (mode == 2)
      {
        double value = last;
        while (value <= first || CurrencyFormatter.acib(value, first) < xMajor)
        {
          value = CurrencyFormatter.achw(value, decimals);
          xValues.Add(value);
          value += xMajor;
        }
        xValues.Reverse();
      }
      else
      {
        double value = 0.0;
        while (value <= first || CurrencyFormatter.acib(value, first) < xMajor)
        {
          value = CurrencyFormatter.achw(value, decimals);
          xValues.Add(value);
          value += xMajor;
        }
        xValues.Reverse();
        value = -xMajor;
        while (value > last || CurrencyFormatter.acib(last, value) < xMajor)
        {
          value = CurrencyFormatter.achw(value, decimals);
          xValues.Add(value);
          value -= xMajor;
        }
      }
    }
    // With no change, LayoutMath is not called and the x axis keeps its values.
    if (!xChanged)
    {
      return;
    }
    if (xValues.Count >= 2)
    {
      if (isXMaxAuto)
      {
        xAxis.__n6b86b273ff34fce19d6b804e((double)xValues[0]);
      }
      if (isXMinAuto)
      {
        xAxis.__nef2d127de37b942baad06145((double)xValues[xValues.Count - 1]);
      }
      if (isXMajorAuto)
      {
        xAxis.__ne7f6c011776e8db7cd330b54(xMajor);
      }
      if (isXMinorAuto)
      {
        xAxis.aozx(xMajor / 5.0);
      }
    }
    LayoutMath.sqz(context, xAxis, bounds, bounds, pointCount, false, axes.nbz(0));
  }

  /// <summary>
  /// If only one limit is automatic, the rebuild starts from the fixed end: 1 when just the minimum
  /// is automatic, 2 otherwise. With both automatic, a zero at either end chooses that end. Any
  /// other case returns 3, which builds ticks outward from zero.
  /// </summary>
  private static int GetTickMode(bool isMaxAuto, bool isMinAuto, double first, double last)
  {
    if (!isMaxAuto || !isMinAuto)
    {
      return isMinAuto ? 1 : 2;
    }
    if (last == 0.0)
    {
      return 2;
    }
    if (first == 0.0)
    {
      return 1;
    }
    return 3;
  }

  /// <summary>
  /// Only the first pointCount points of each series are scanned. The x range ignores points with
  /// one flag set, and the y range ignores points with the other, so each range is seeded by the
  /// first point it accepts.
  /// </summary>
  private static void ComputeValueRanges(AxisCollection axes, int pointCount, ref double xMax, ref double xMin, ref double yMax, ref double yMin)
  {
    bool hasX = false;
    bool hasY = false;
    for (int i = 0; i < axes.Count; i++)
    {
      BarGroup points = axes.nbz(i).aejt();
      for (int j = 0; j < pointCount; j++)
      {
        DataPoint point = points.fzi(j);
        if (point == null)
        {
          continue;
        }
        if (!point.__n6b86b273ff34fce19d6b804e())
        {
          if (!hasX)
          {
            xMax = point.__n19581e27de7ced00ff1ce50b();
            xMin = xMax;
            hasX = true;
          }
          else
          {
            if (point.__n19581e27de7ced00ff1ce50b() > xMax)
            {
              xMax = point.__n19581e27de7ced00ff1ce50b();
            }
            if (point.__n19581e27de7ced00ff1ce50b() < xMin)
            {
              xMin = point.__n19581e27de7ced00ff1ce50b();
            }
          }
        }
        // This check comes after the x update, so a point excluded from y can still widen the x
        // range.
        if (point.__n5feceb66ffc86f38d952786c())
        {
          continue;
        }
        if (!hasY)
        {
          yMax = point.__n8527a891e224136950ff32ca();
          yMin = yMax;
          hasY = true;
        }
        else
        {
          if (point.__n8527a891e224136950ff32ca() > yMax)
          {
            yMax = point.__n8527a891e224136950ff32ca();
          }
          if (point.__n8527a891e224136950ff32ca() < yMin)
          {
            yMin = point.__n8527a891e224136950ff32ca();
          }
        }
      }
    }
  }
}

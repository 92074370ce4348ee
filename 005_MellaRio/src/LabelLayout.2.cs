internal partial struct LabelLayout
{
    internal static void DrawRadarSeries(
      RenderContext context,
      Canvas2 canvas,
      System.Drawing.Rectangle bounds,
      int count)
    {
      if (MathHelper.aevq(bounds))
        return;
      double step = 6.2831853071795862 / (double) count;
      double centerX = (double) bounds.X + (double) bounds.Width / 2.0;
      double centerY = (double) bounds.Y + (double) bounds.Height / 2.0;
      double radius = bounds.Width / 2;
      if (canvas.arui().aldq && (object) canvas == (object) canvas.arui().alei())
      {
        double max = canvas.__ne7f6c011776e8db7cd330b54() ? canvas.aruh(canvas.artb) : canvas.artb;
        double min = canvas.__ne7f6c011776e8db7cd330b54() ? canvas.aruh(canvas.artc) : canvas.artc;
        double majorUnit = canvas.__ne7f6c011776e8db7cd330b54() ? canvas.aruh(canvas.artd) : canvas.artd;
        double minorUnit = canvas.__ne7f6c011776e8db7cd330b54() ? canvas.aruh(canvas.arte) : canvas.arte;
        if (majorUnit > 0.0)
        {
          for (double value = min + majorUnit; value <= max; value = MathHelper.aevm(value, majorUnit))
          {
            double ringRadius = radius * System.Math.Abs(value - min) / (max - min);
            double angle = 1.5707963267948966;
            System.Drawing.PointF previous = System.Drawing.PointF.Empty;
            for (int index = 0; index < count; ++index)
            {
              if (canvas.arul().agyb())
              {
                System.Drawing.PointF current = new System.Drawing.PointF((float) (centerX + ringRadius * System.Math.Cos(angle)), (float) (centerY - ringRadius * System.Math.Sin(angle)));
                // For the first vertex, previous is seeded with the vertex one step back (angle +
                // step), which is the ring's last vertex, so the first segment closes the polygon.
                // With count 4 the vertices come at π/2, 0, -π/2 and -π, the seed is at π, and the
                // four segments drawn are left→top, top→right, right→bottom and bottom→left.
                if (index == 0)
                  previous = new System.Drawing.PointF((float) (centerX + ringRadius * System.Math.Cos(angle + step)), (float) (centerY - ringRadius * System.Math.Sin(angle + step)));
                // A segment is drawn only if it spans more than one pixel in X or Y. Otherwise
                // previous is kept, so the next segment starts from the last point actually drawn
                // and very small rings collapse to few or no lines.
                if (System.Math.Abs(current.X - previous.X) > 1f || System.Math.Abs(current.Y - previous.Y) > 1f)
                {
                  canvas.arul().__n5feceb66ffc86f38d952786c(current, previous);
                  previous = current;
                }
              }
              // The angle advances even when agyb() returns false, so later vertices keep their
              // positions when some edges are not drawn.
              angle -= step;
            }
          }
        }
        // Minor rings use the same geometry but are drawn through arum() after all major rings.
        // They are not filtered against major values, so a minor ring that falls on a major value
        // is drawn again on top of it.
        if (minorUnit > 0.0)
        {
          for (double value = min + minorUnit; value <= max; value = MathHelper.aevm(value, minorUnit))
          {
            double ringRadius = radius * System.Math.Abs(value - min) / (max - min);
            double angle = 1.5707963267948966;
            System.Drawing.PointF previous = System.Drawing.PointF.Empty;
            for (int index = 0; index < count; ++index)
            {
              if (canvas.arum().agyb())
              {
                System.Drawing.PointF current = new System.Drawing.PointF((float) (centerX + ringRadius * System.Math.Cos(angle)), (float) (centerY - ringRadius * System.Math.Sin(angle)));
                if (index == 0)
                  previous = new System.Drawing.PointF((float) (centerX + ringRadius * System.Math.Cos(angle + step)), (float) (centerY - ringRadius * System.Math.Sin(angle + step)));
                if (System.Math.Abs(current.X - previous.X) > 1f || System.Math.Abs(current.Y - previous.Y) > 1f)
                {
                  canvas.arum().__n5feceb66ffc86f38d952786c(current, previous);
                  previous = current;
                }
              }
              angle -= step;
            }
          }
        }
      }
      else
      {
        // This branch reads the range and units from arup, aruq, arur and arus directly, without
        // the aruh conversion used above. The drawing loops that follow are the same.
        double max = canvas.arup();
        double min = canvas.aruq();
        double majorUnit = canvas.arur();
        double minorUnit = canvas.arus();
        if (majorUnit > 0.0)
        {
          for (double value = min + majorUnit; value <= max; value = MathHelper.aevm(value, majorUnit))
          {
            double ringRadius = radius * System.Math.Abs(value - min) / (max - min);
            double angle = 1.5707963267948966;
            System.Drawing.PointF previous = System.Drawing.PointF.Empty;
            for (int index = 0; index < count; ++index)
            {
              if (canvas.arul().agyb())
              {
                System.Drawing.PointF current = new System.Drawing.PointF((float) (centerX + ringRadius * System.Math.Cos(angle)), (float) (centerY - ringRadius * System.Math.Sin(angle)));
                if (index == 0)
                  previous = new System.Drawing.PointF((float) (centerX + ringRadius * System.Math.Cos(angle + step)), (float) (centerY - ringRadius * System.Math.Sin(angle + step)));
                if (System.Math.Abs(current.X - previous.X) > 1f || System.Math.Abs(current.Y - previous.Y) > 1f)
                {
                  canvas.arul().__n5feceb66ffc86f38d952786c(current, previous);
                  previous = current;
                }
              }
              angle -= step;
            }
          }
        }
        if (minorUnit > 0.0)
        {
          for (double value = min + minorUnit; value <= max; value = MathHelper.aevm(value, minorUnit))
          {
            double ringRadius = radius * System.Math.Abs(value - min) / (max - min);
            double angle = 1.5707963267948966;
            System.Drawing.PointF previous = System.Drawing.PointF.Empty;
            for (int index = 0; index < count; ++index)
            {
              if (canvas.arum().agyb())
              {
                System.Drawing.PointF current = new System.Drawing.PointF((float) (centerX + ringRadius * System.Math.Cos(angle)), (float) (centerY - ringRadius * System.Math.Sin(angle)));
                if (index == 0)
                  previous = new System.Drawing.PointF((float) (centerX + ringRadius * System.Math.Cos(angle + step)), (float) (centerY - ringRadius * System.Math.Sin(angle + step)));
                if (System.Math.Abs(current.X - previous.X) > 1f || System.Math.Abs(current.Y - previous.Y) > 1f)
                {
                  canvas.arum().__n5feceb66ffc86f38d952786c(current, previous);
                  previous = current;
                }
              }
              angle -= step;
            }
          }
        }
      }
    }

    /// <summary>
    /// Draws the vertical value axis of a radar chart at axisX and places one label per entry in
    /// canvas.artn, positioned by canvas.arto. Entries are walked forward or backward depending on
    /// __n73475cb40a568e8da8a045ce(). WrapSegment runs for each kept entry and then once for the
    /// whole axis span, and the layout's closing call comes last.
    /// </summary>
    internal static void DrawRadarAxisLabels(
      RenderContext context,
      Canvas2 canvas,
      bool rightSide,
      float axisX,
      System.Drawing.Rectangle bounds,
      Series2 series)
    {
      int formatKey = 10;
      if (MathHelper.aevq(bounds))
        return;
      PlotArea2 plotArea = canvas.arui();
      TokenKind kind = series.__n4a44dc15364204a80fe80e90();
      LabelStyle style = canvas.arun();
      DataPoint2 point = series.agwr().hiz(0);
      // The format code and linked flag come from the series' first data point. They fall back to
      // an empty string and false when hiz(0) returns null.
      string formatCode = point != null ? point.__n4523540f1504cd17100c4835() : "";
      bool linked = point != null && point.__n4ec9599fc203d176a301536c();
      bool useSourceFormat = false;
      // Source formatting is used only when the style flag is set and a first data point exists,
      // so a null point always falls back to FormatCellValue.
      if (style.__n4e07408562bedb8b60ce05c1() && point != null)
        useSourceFormat = true;
      // The axis line runs the full height of bounds and is drawn before any labels.
      canvas.aruk().__n5feceb66ffc86f38d952786c(axisX, (float) bounds.Y, axisX, (float) bounds.Bottom);
      ElementLayout layout = canvas.aruc();
      TextAlignment alignment = TextAlignment.Right;
      float labelX = 0f;
      float padding = 2 * canvas.arut();
      float halfHeight = canvas.arti / 2f;
      // arto 1 puts right-aligned labels in a column arth wide ending at axisX, with the layout
      // box further left. arto 2 puts left-aligned labels just past bounds.Right plus padding.
      // arto 3 picks one of these by rightSide, using axisX instead of bounds.Right. Any other
      // value leaves labelX at 0 and alignment Right.
      if (canvas.arto == 1)
      {
        labelX = axisX - canvas.arth;
        layout.arqe().hjm.X = (int) labelX - layout.arqe().hjm.Width;
      }
      else if (canvas.arto == 2)
      {
        alignment = TextAlignment.Left;
        labelX = bounds.Right;
        labelX += padding;
        layout.arqe().hjm.X = (int) (labelX + canvas.arth);
      }
      else if (canvas.arto == 3)
      {
        if (!rightSide)
        {
          labelX = axisX - canvas.arth;
          layout.arqe().hjm.X = (int) labelX - layout.arqe().hjm.Width;
        }
        else
        {
          alignment = TextAlignment.Left;
          labelX = axisX;
          labelX += padding;
          layout.arqe().hjm.X = (int) (labelX + canvas.arth);
        }
      }
      layout.arqe().hjm.Y = bounds.Y;
      System.Collections.ArrayList values = canvas.artn;
      double max = canvas.__ne7f6c011776e8db7cd330b54() ? canvas.aruh(canvas.__nb17ef6d19c7a5b1ee83b907c()) : canvas.__nb17ef6d19c7a5b1ee83b907c();
      double min = canvas.__ne7f6c011776e8db7cd330b54() ? canvas.aruh(canvas.__nf5ca38f748a1d6eaf726b8a4()) : canvas.__nf5ca38f748a1d6eaf726b8a4();
      double unit = canvas.__ne7f6c011776e8db7cd330b54() ? canvas.aruh(canvas.__n8527a891e224136950ff32ca()) : canvas.__n8527a891e224136950ff32ca();
      double tolerance = 1e-10;
      // A value of 1000 from __nef2d127de37b942baad06145() is replaced with 0 through the
      // one-argument call before it reaches DrawRotatedText.
      if (style.__nef2d127de37b942baad06145() == 1000)
        style.__n5feceb66ffc86f38d952786c(0);
      // In this order min maps to the top of bounds and larger values move down. The mapping at
      // the labelY line uses the unconverted range getters, not the possibly aruh-converted max
      // and min.
      if (canvas.__n73475cb40a568e8da8a045ce())
      {
        for (int index = 0; index < values.Count; ++index)
        {
          double raw = System.Convert.ToDouble(values[index]);
          double value = canvas.__ne7f6c011776e8db7cd330b54() ? canvas.aruc(raw) : raw;
          bool skip;
          // Indexes 0 and 1 are compared with the next entry and later indexes with the previous
          // one. A one-entry list, or index 1 of a two-entry list, is never skipped. An entry is
          // dropped when |aevr(unit, |aevr(raw, neighbour)|)| / unit exceeds 1e-10.
          if (index - 1 <= 0)
            skip = index + 1 < values.Count && System.Math.Abs(MathHelper.aevr(unit, System.Math.Abs(MathHelper.aevr(raw, System.Convert.ToDouble(values[index + 1]))))) / unit > tolerance;
          else
            skip = System.Math.Abs(MathHelper.aevr(unit, System.Math.Abs(MathHelper.aevr(raw, System.Convert.ToDouble(values[index - 1]))))) / unit > tolerance;
          if (skip)
            continue;
          // Example: with bounds.Y 10, height 200, range 0 to 100 and raw 25, labelY is 10 + 0.25
          // × 200 = 60.
          float labelY = (float) (bounds.Y + (raw - canvas.__nf5ca38f748a1d6eaf726b8a4()) / (canvas.__nb17ef6d19c7a5b1ee83b907c() - canvas.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height);
          // When arto is 0 no text is drawn, but WrapSegment below still runs for the value.
          if (canvas.arto != 0)
          {
            // For kinds accepted by IsNavigationKey, the value is divided by 100 and formatCode is
            // replaced. The new formatCode then stays in effect for every later label.
            if (LayoutEngine.IsNavigationKey(kind))
            {
              value /= 100d;
              formatCode = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", formatKey);
            }
            // Without the __ne7f6c011776e8db7cd330b54() conversion, the value is scaled by ten to
            // the layout's __n6b86b273ff34fce19d6b804e() value, truncated to an integer. A value
            // of 2.7 gives a factor of 100.
            value = canvas.__ne7f6c011776e8db7cd330b54() ? value : value * System.Math.Pow(10d, (double) (int) canvas.aruc().__n6b86b273ff34fce19d6b804e());
            System.Drawing.Color color = style.__n6b86b273ff34fce19d6b804e();
            string text;
            // Both the text and the color depend on the format. With source formatting they use
            // the point's format code and linked flag; otherwise the text comes from
            // FormatCellValue and the color from the style's own format.
            if (useSourceFormat)
            {
              text = TextFormatter2.ybm(plotArea.__n3d914f9348c9cc0ff8a79716(), (object) value, formatCode, linked);
              color = TextFormatter2.ybm((object) value, formatCode, color);
            }
            else
            {
              text = FormatCellValue(canvas, (object) value);
              color = TextFormatter2.ybm((object) value, style.__nd4735e3a265e16eee03f5971(), color);
            }
            // The label box is arth minus padding wide and arti tall, centered vertically on
            // labelY. With arti 14 its top sits at labelY − 7, and the box is rounded to whole
            // pixels before drawing.
            System.Drawing.RectangleF labelRect = new System.Drawing.RectangleF(labelX, labelY - halfHeight, canvas.arth - padding, canvas.arti);
            DrawRotatedText(context, System.Drawing.Rectangle.Round(labelRect), text, style.__nef2d127de37b942baad06145(), style.__n5feceb66ffc86f38d952786c(), color, alignment, TextAlignment.Center);
          }
          WrapSegment(context, canvas, rightSide, axisX, labelY);
        }
      }
      else
      {
        // In this order max maps to the top of bounds, and the same neighbour-based skip rule is
        // applied while walking from the last entry to the first.
        for (int index = values.Count - 1; index >= 0; --index)
        {
          double raw = System.Convert.ToDouble(values[index]);
          double value = canvas.__ne7f6c011776e8db7cd330b54() ? canvas.aruc(raw) : raw;
          bool skip;
          if (index - 1 <= 0)
            skip = index + 1 < values.Count && System.Math.Abs(MathHelper.aevr(unit, System.Math.Abs(MathHelper.aevr(raw, System.Convert.ToDouble(values[index + 1]))))) / unit > tolerance;
          else
            skip = System.Math.Abs(MathHelper.aevr(unit, System.Math.Abs(MathHelper.aevr(raw, System.Convert.ToDouble(values[index - 1]))))) / unit > tolerance;
          if (skip)
            continue;
          // Example: with bounds.Y 10, height 200, range 0 to 100 and raw 25, labelY is 10 + 0.75
          // × 200 = 160. This uses the max and min that may have been converted by aruh.
          float labelY = (float) (bounds.Y + (max - raw) / (max - min) * bounds.Height);
          if (canvas.arto != 0)
          {
            if (LayoutEngine.IsNavigationKey(kind))
            {
              value /= 100d;
              formatCode = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", formatKey);
            }
            value = canvas.__ne7f6c011776e8db7cd330b54() ? value : value * System.Math.Pow(10d, (double) (int) canvas.aruc().__n6b86b273ff34fce19d6b804e());
            System.Drawing.Color color = style.__n6b86b273ff34fce19d6b804e();
            string text;
            if (useSourceFormat)
            {
              text = TextFormatter2.ybm(plotArea.__n3d914f9348c9cc0ff8a79716(), (object) value, formatCode, linked);
              color = TextFormatter2.ybm((object) value, formatCode, color);
            }
            else
            {
              text = FormatCellValue(canvas, (object) value);
              color = TextFormatter2.ybm((object) value, style.__nd4735e3a265e16eee03f5971(), color);
            }
            System.Drawing.RectangleF labelRect = new System.Drawing.RectangleF(labelX, labelY - halfHeight, canvas.arth - padding, canvas.arti);
            DrawRotatedText(context, System.Drawing.Rectangle.Round(labelRect), text, style.__nef2d127de37b942baad06145(), style.__n5feceb66ffc86f38d952786c(), color, alignment, TextAlignment.Center);
          }
          WrapSegment(context, canvas, rightSide, axisX, labelY);
        }
      }
      // After the per-value calls, the five-argument overload is called once over the full span
      // from bounds.Y to bounds.Bottom.
      WrapSegment(context, canvas, rightSide, axisX, (float) bounds.Y, (float) bounds.Bottom);
      // This call is made last, after the layout box's X and Y have been set above.
      layout.__n5feceb66ffc86f38d952786c();
    }
}

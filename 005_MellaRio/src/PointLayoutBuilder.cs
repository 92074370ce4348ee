/// <summary>
/// Turns each data point of a series into a pixel position inside the bounds rectangle. The
/// category and value axes are picked by series.agxv(). For each point, LayoutPoints draws its X
/// and Y error bars and records a label entry when the point lies inside both axis ranges. It then
/// runs ClipPoints and ChartLayout.RenderPath over the positions. The returned list holds only
/// label entries, one object[4] per labelled point.
/// </summary>
internal struct PointLayoutBuilder
{
   internal static System.Collections.ArrayList LayoutPoints(RenderContext2 context, DataSeries series,
      System.Drawing.Rectangle bounds, float baseY, double baseValue, int pointCount)
   {
      ChartModel chart = series.agxe();
      LegendPosition axisGroup = series.agxv();
      AxisScale categoryAxis;
      AxisScale valueAxis;
      // Any group other than LegendPosition.Primary takes its axes from alex and alfe, and Primary
      // takes them from the other pair.
      if (axisGroup != LegendPosition.Primary)
      {
         categoryAxis = chart.alex();
         valueAxis = chart.alfe();
      }
      else
      {
         categoryAxis = chart.__n3fdba35f04dc8c462986c992();
         valueAxis = chart.alfd();
      }

      // When __ne7f6c011776e8db7cd330b54 is set on an axis, its min and max go through arvc, and
      // for the value axis baseValue does too, so every later offset on that axis is taken in that
      // converted space.
      double valueMin = valueAxis.__ne7f6c011776e8db7cd330b54()
         ? valueAxis.arvc(valueAxis.__nf5ca38f748a1d6eaf726b8a4())
         : valueAxis.__nf5ca38f748a1d6eaf726b8a4();
      double valueMax = valueAxis.__ne7f6c011776e8db7cd330b54()
         ? valueAxis.arvc(valueAxis.__nb17ef6d19c7a5b1ee83b907c())
         : valueAxis.__nb17ef6d19c7a5b1ee83b907c();
      if (valueAxis.__ne7f6c011776e8db7cd330b54())
      {
         baseValue = valueAxis.arvc(baseValue);
      }
      double categoryMin = categoryAxis.__ne7f6c011776e8db7cd330b54()
         ? categoryAxis.arvc(categoryAxis.__nf5ca38f748a1d6eaf726b8a4())
         : categoryAxis.__nf5ca38f748a1d6eaf726b8a4();
      double categoryMax = categoryAxis.__ne7f6c011776e8db7cd330b54()
         ? categoryAxis.arvc(categoryAxis.__nb17ef6d19c7a5b1ee83b907c())
         : categoryAxis.__nb17ef6d19c7a5b1ee83b907c();

      series.__n9400f1b21cb527d7fa3d3eab();
      series.__nef2d127de37b942baad06145();
      series.agxp();
      series.__n4b227777d4dd1fc61c6f884f();
      series.agxr();
      System.Collections.ArrayList labels = new System.Collections.ArrayList();
      // Pixels per category unit: a width of 400 over a range of 0 to 4 gives 100.
      double categoryWidth = bounds.Width / (categoryMax - categoryMin);
      int count = pointCount;
      // With arum set, the loop runs to the axis maximum cast to int instead of pointCount. With
      // __n5feceb66ffc86f38d952786c also set, the width is divided by one more slot, e.g. 400 / (4
      // - 0 + 1) = 80.
      if (categoryAxis.arum)
      {
         count = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
         if (categoryAxis.__n5feceb66ffc86f38d952786c())
         {
            categoryWidth = bounds.Width / (categoryMax - categoryMin + 1d);
         }
      }

      System.Collections.ArrayList paths = new System.Collections.ArrayList();
      System.Collections.ArrayList points = new System.Collections.ArrayList();
      DataPointCollection dataPoints = series.agxm();
      // points gets exactly one entry per index, null for absent or flagged points, so its
      // positions stay aligned with dataPoints indices, which ClipPoints relies on when it calls
      // GetPoint(index).
      for (int index = 0; index < count; index++)
      {
         DataPoint2 point = dataPoints.GetPoint(index);
         if (point == null || point.__n5feceb66ffc86f38d952786c() || point.__n6b86b273ff34fce19d6b804e())
         {
            points.Add(null);
            continue;
         }

         // With categoryWidth 80, categoryMin 0 and an X of 2, posX is 160, plus 40 for the
         // half-slot shift, then bounds.X + 200, or bounds.X + Width - 200 when
         // __n73475cb40a568e8da8a045ce mirrors the axis.
         double posX = (float)categoryWidth * (point.__n9f14025af0065b30e47e23eb() - categoryMin);
         if (categoryAxis.__n5feceb66ffc86f38d952786c())
         {
            posX += (float)categoryWidth / 2f;
         }
         if (!categoryAxis.__n73475cb40a568e8da8a045ce())
         {
            posX = bounds.X + posX;
         }
         else
         {
            posX = bounds.X + bounds.Width - posX;
         }

         double posY = baseY;
         // A value of 30 with baseValue 10, a range of 0 to 100 and a height of 200 gives 40
         // pixels, subtracted from baseY normally and added when the value axis has
         // __n73475cb40a568e8da8a045ce set.
         double offsetY = (point.__n8527a891e224136950ff32ca() - baseValue) / (valueMax - valueMin) * bounds.Height;
         SeriesErrorBars xErrorBar = series.agxh();
         // errorOrigin repeats the posY arithmetic so both error bars are drawn at the point's
         // final position before posY itself is moved below.
         System.Drawing.PointF errorOrigin = new System.Drawing.PointF((float)posX, baseY);
         if (valueAxis.__n73475cb40a568e8da8a045ce())
         {
            errorOrigin.Y += (float)offsetY;
         }
         else
         {
            errorOrigin.Y -= (float)offsetY;
         }
         double plusValue = 0d;
         double minusValue = 0d;
         float plusLength = 0f;
         float minusLength = 0f;
         if (xErrorBar != null)
         {
            // Custom takes per-index values from two lists through yct, giving 0 past their ends.
            // Fixed uses one value for both arms. Percentage takes that percent of the absolute X,
            // e.g. 10 of -3 gives 0.3. Any other mode leaves both arms at zero.
            switch (xErrorBar.__ne7f6c011776e8db7cd330b54())
            {
               case LabelMode.Custom:
                  plusValue = xErrorBar.__n4b227777d4dd1fc61c6f884f().Count > index
                     ? xErrorBar.yct(xErrorBar.__n4b227777d4dd1fc61c6f884f()[index]) : 0d;
                  minusValue = xErrorBar.__nef2d127de37b942baad06145().Count > index
                     ? xErrorBar.yct(xErrorBar.__nef2d127de37b942baad06145()[index]) : 0d;
                  break;
               case LabelMode.Fixed:
                  plusValue = xErrorBar.__nd4735e3a265e16eee03f5971();
                  minusValue = plusValue;
                  break;
               case LabelMode.Percentage:
                  plusValue = xErrorBar.__nd4735e3a265e16eee03f5971() * System.Math.Abs(point.__n9f14025af0065b30e47e23eb()) / 100d;
                  minusValue = plusValue;
                  break;
            }
            // Horizontal arms scale by pixels per category unit, so 0.3 units at 80 pixels give
            // 24-pixel arms.
            plusLength = (float)(plusValue * categoryWidth);
            minusLength = (float)(minusValue * categoryWidth);
            xErrorBar.yct(errorOrigin, plusLength, minusLength);
         }

         SeriesErrorBars yErrorBar = series.agxg();
         // Resetting here keeps the Y bar from inheriting the X bar's values when its mode matches
         // no case.
         plusValue = 0d;
         minusValue = 0d;
         plusLength = 0f;
         minusLength = 0f;
         if (yErrorBar != null)
         {
            switch (yErrorBar.__ne7f6c011776e8db7cd330b54())
            {
               case LabelMode.Custom:
                  plusValue = yErrorBar.__n4b227777d4dd1fc61c6f884f().Count > index
                     ? yErrorBar.yct(yErrorBar.__n4b227777d4dd1fc61c6f884f()[index]) : 0d;
                  minusValue = yErrorBar.__nef2d127de37b942baad06145().Count > index
                     ? yErrorBar.yct(yErrorBar.__nef2d127de37b942baad06145()[index]) : 0d;
                  break;
               case LabelMode.Fixed:
                  plusValue = yErrorBar.__nd4735e3a265e16eee03f5971();
                  minusValue = plusValue;
                  break;
               case LabelMode.Percentage:
                  plusValue = yErrorBar.__nd4735e3a265e16eee03f5971() * System.Math.Abs(point.__n8527a891e224136950ff32ca()) / 100d;
                  minusValue = plusValue;
                  break;
            }
            // Vertical arm lengths use the value range; horizontal ones above use categoryWidth.
            plusLength = (float)plusValue / (float)(valueMax - valueMin) * bounds.Height;
            minusLength = (float)minusValue / (float)(valueMax - valueMin) * bounds.Height;
            yErrorBar.yct(errorOrigin, plusLength, minusLength);
         }

         if (valueAxis.__n73475cb40a568e8da8a045ce())
         {
            posY += offsetY;
         }
         else
         {
            posY -= offsetY;
         }
         System.Drawing.PointF location = new System.Drawing.PointF((float)posX, (float)posY);
         points.Add(location);
         SliceLabel label = point.arsm();

         // Digit counts are taken only on flagged axes and set the rounding precision for the
         // range checks below, so a value that differs from an axis limit only beyond that
         // precision still counts as inside.
         int xDigits = categoryAxis.__ne7f6c011776e8db7cd330b54()
            ? ShapeGeometry2.CountDecimalDigits((double)point.__n4fc82b26aecb47d2868c4efb()) : 0;
         int yDigits = valueAxis.__ne7f6c011776e8db7cd330b54()
            ? ShapeGeometry2.CountDecimalDigits((double)point.__ne7f6c011776e8db7cd330b54()) : 0;
         bool outsideX = true;
         bool outsideY = true;

         if (categoryAxis.__ne7f6c011776e8db7cd330b54())
         {
            // On a flagged axis, the point and both limits go through arux and are rounded before
            // the comparison; otherwise the raw X is compared directly.
            if (System.Math.Round(categoryAxis.arux(point.__n9f14025af0065b30e47e23eb()), xDigits) <= System.Math.Round(categoryAxis.arux(categoryMax), xDigits)
               && System.Math.Round(categoryAxis.arux(point.__n9f14025af0065b30e47e23eb()), xDigits) >= System.Math.Round(categoryAxis.arux(categoryMin), xDigits))
            {
               outsideX = false;
            }
         }
         else if (point.__n9f14025af0065b30e47e23eb() <= categoryMax && point.__n9f14025af0065b30e47e23eb() >= categoryMin)
         {
            outsideX = false;
         }

         if (valueAxis.__ne7f6c011776e8db7cd330b54())
         {
            if (System.Math.Round(valueAxis.arux(point.__n8527a891e224136950ff32ca()), yDigits) <= System.Math.Round(valueAxis.arux(valueMax), yDigits)
               && System.Math.Round(valueAxis.arux(point.__n8527a891e224136950ff32ca()), yDigits) >= System.Math.Round(valueAxis.arux(valueMin), yDigits))
            {
               outsideY = false;
            }
         }
         else if (point.__n8527a891e224136950ff32ca() <= valueMax && point.__n8527a891e224136950ff32ca() >= valueMin)
         {
            outsideY = false;
         }

         // A point outside either range is still positioned and drawn but gets no label entry, and
         // neither does a point whose avaz is false.
         if (label.avaz() && !outsideX && !outsideY)
         {
            labels.Add(new object[4] { series.agxx(), index, location, categoryAxis });
         }
      }

      // points.Count counts null entries too, so RenderPath is reached whenever the list has two
      // or more slots.
      ClipPoints(context, series, points, bounds);
      if (points.Count > 1)
      {
         ChartLayout.RenderPath(context, series, points, bounds);
      }
      paths.Add(points);
      return labels;
   }

   /// <summary>
   /// Calls aewx with each non-null position that falls within bounds grown by one pixel per side,
   /// for points whose arsj().aexa() is true. The list index is reused as the data point index.
   /// </summary>
   internal static void ClipPoints(RenderContext2 context, DataSeries series,
      System.Collections.IList points, System.Drawing.Rectangle bounds)
   {
      bounds = new System.Drawing.Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
      // For X 0 and width 400, Right becomes 401 and X becomes -1, so 400.5 is accepted and 401.5
      // is skipped.
      bounds.Inflate(1, 1);
      for (int index = 0; index < points.Count; index++)
      {
         object item = points[index];
         if (item == null)
         {
            continue;
         }
         DataPoint2 point = series.agxm().GetPoint(index);
         System.Drawing.PointF location = (System.Drawing.PointF)item;
         if (location.X < bounds.X || location.Y < bounds.Y || location.X > bounds.Right || location.Y > bounds.Bottom)
         {
            continue;
         }
         if (!point.arsj().aexa())
         {
            continue;
         }
         point.arsj().aewx(location.X, location.Y);
      }
   }
}

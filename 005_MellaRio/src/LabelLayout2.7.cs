/*
 * Draws one chart axis with its labels and marks, in one of two orientations. The private overload
 * handles a vertical axis. It spaces values by DateDifference in the axis base unit, then makes a
 * second pass over finer steps built with AddDateInterval. The internal overload handles a
 * horizontal axis. It maps numeric values linearly across the plot width and positions the editor
 * host rectangle around the label row. Both overloads read the same AxisScale layout: aruj picks
 * the label side, and aruc and arud serve as the label box width and height.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelLayout2
{
   /// <summary>
   /// Draws a vertical axis line at crossPosition, then places labels in one column at heights
   /// proportional to each value's distance from the minimum.
   /// </summary>
   private static void RenderNodes(RenderContext2 context, AxisScale axis, bool opposite, float crossPosition, Rectangle plotArea)
   {
      ArrayList values = axis.arui;
      ChartModel model = axis.arvd();
      axis.arvf().__n5feceb66ffc86f38d952786c(crossPosition, (float)plotArea.Y, crossPosition, (float)plotArea.Bottom);
      float labelX = 0f;
      float tickOffset = axis.arvi().abkm();
      TextAlignment alignment = TextAlignment.Right;
      // aruj picks the label column. With 1, the column sits left of the plot, right-aligned so
      // the text ends tickOffset before the edge. With 2, it sits right of the plot and is
      // left-aligned. With 3, it sits beside the crossing, and opposite flips the side. Any other
      // value leaves labelX at 0, and labels are drawn only when aruj is nonzero.
      if (axis.aruj == 1)
      {
         labelX = plotArea.X - axis.aruc - tickOffset;
      }
      else if (axis.aruj == 2)
      {
         labelX = plotArea.Right + tickOffset;
         alignment = TextAlignment.Left;
      }
      else if (axis.aruj == 3)
      {
         if (opposite)
         {
            labelX = crossPosition + tickOffset;
            alignment = TextAlignment.Left;
         }
         else
         {
            labelX = crossPosition - tickOffset - axis.aruc;
         }
      }

      LabelStyle style = axis.arvi();
      ArrayList items;
      ArrayList[] groups;
      // The arve() result chooses which item list and group array from alfb() can supply per-index
      // label text.
      if ((int)axis.arve() != 0)
      {
         items = model.alfb().owo();
         groups = model.alfb().owr();
      }
      else
      {
         items = model.alfb().owm();
         groups = model.alfb().owq();
      }

      // Item text replaces FormatCellValue only when items is non-empty and either the style flag
      // is set or groups has entries.
      bool useItems = false;
      if (style.__n4e07408562bedb8b60ce05c1() && items.Count > 0)
      {
         useItems = true;
      }
      if (groups != null && groups.Length > 0 && items.Count > 0)
      {
         useItems = true;
      }

      int maxValue = (int)axis.__nb17ef6d19c7a5b1ee83b907c();
      int minValue = (int)axis.__nf5ca38f748a1d6eaf726b8a4();
      AxisScale2 baseUnit = axis.__nd4735e3a265e16eee03f5971();
      int intervalCount;
      // Counts base-unit intervals between minimum and maximum. For a difference of 5, this branch
      // gives 6 and the other gives 5. The other branch raises 0 to 1 so that step below never
      // divides by zero.
      if (model.__n3fdba35f04dc8c462986c992().__n5feceb66ffc86f38d952786c() || model.__ne29c9c180c6279b0b02abd6a())
      {
         intervalCount = DateDifference(baseUnit, maxValue, minValue, axis.arvd().__n7a61b53701befdae0eeeffae()) + 1;
      }
      else
      {
         intervalCount = DateDifference(baseUnit, maxValue, minValue, axis.arvd().__n7a61b53701befdae0eeeffae());
         if (intervalCount == 0)
         {
            intervalCount = 1;
         }
      }

      // Pixels per base unit. For example, a height of 300 with 6 intervals gives a step of 50.
      double step = (double)plotArea.Height / (double)intervalCount;
      float offset = 0f;
      float labelY = 0f;
      float position;
      // position follows the segment marks. It starts at the top edge and grows downward when the
      // flag is true, or starts at the bottom edge and grows upward otherwise.
      if (axis.__n73475cb40a568e8da8a045ce())
      {
         position = plotArea.Y;
      }
      else
      {
         position = plotArea.Y + plotArea.Height;
      }

      for (int index = 0; index < values.Count; index++)
      {
         int value = Convert.ToInt32(axis.arui[index]);
         int distance = DateDifference(baseUnit, value, minValue, axis.arvd().__n7a61b53701befdae0eeeffae());
         float labelOffset = (float)(step * distance);
         // offset is the pixel length of the single interval that starts at value, built with the
         // __ne629…/__n8527… unit and amount. It is what position advances by on each pass.
         offset = (float)(step * DateDifference(baseUnit, AddDateInterval(axis.__nd4735e3a265e16eee03f5971(), axis.__ne629fa6598d732768f7c726b(), (int)axis.__n8527a891e224136950ff32ca(), value, axis.arvd().__n7a61b53701befdae0eeeffae()), value, axis.arvd().__n7a61b53701befdae0eeeffae()));
         // Moves the label half a step so it sits midway between two boundaries. With step 50, a
         // label at distance 2 moves from 100 to 125.
         if (axis.__n5feceb66ffc86f38d952786c() || model.__ne29c9c180c6279b0b02abd6a())
         {
            labelOffset += (float)(step / 2d);
         }

         if (axis.__n73475cb40a568e8da8a045ce())
         {
            position += offset;
            labelY = plotArea.Y + labelOffset;
         }
         else
         {
            position -= offset;
            labelY = plotArea.Y + plotArea.Height - labelOffset;
         }
         // arud is the box height, so subtracting half of it centres the label box vertically on
         // its point.
         labelY -= axis.arud / 2f;

         // Only every __n535…-th value gets a label. Items are indexed by the same index as arui.
         if (axis.aruj != 0 && index % axis.__n535fa30d7e25dd8a49f15367() == 0)
         {
            string text;
            Color color = style.__n6b86b273ff34fce19d6b804e();
            if (useItems)
            {
               string itemText = index < items.Count ? ((LabelItem)items[index]).__nd4735e3a265e16eee03f5971() : "";
               bool itemFlag = index < items.Count ? ((LabelItem)items[index]).__n6b86b273ff34fce19d6b804e() : false;
               text = CellRenderer3.FormatValue(model.__n3d914f9348c9cc0ff8a79716(), axis.arui[index], itemText, itemFlag);
               color = CellRenderer3.ResolveColor(axis.arui[index], itemText, color);
            }
            else
            {
               text = FormatCellValue(axis, axis.arui[index]);
               color = CellRenderer3.ResolveColor(axis.arui[index], style.__nd4735e3a265e16eee03f5971(), color);
            }
            RectangleF bounds = new RectangleF(labelX, labelY, axis.aruc, axis.arud);
            DrawRotatedText(context, Rectangle.Round(bounds), text, style.__nef2d127de37b942baad06145(), style.__n5feceb66ffc86f38d952786c(), color, alignment, TextAlignment.Center);
         }

         // position has already advanced past this value's interval, so the segment lands at that
         // interval's far end. It is drawn only when position is inside the plot and the index is
         // a multiple of __nb7a….
         if (index % axis.__nb7a56873cd771f2c446d369b() == 0 && position >= plotArea.Y && position <= plotArea.Y + plotArea.Height)
         {
            ArrangeSegment(context, axis, opposite, crossPosition, position);
         }
      }

      // Second pass over finer steps (__n9400…/__n4ec9…), starting from the same edge as position.
      float tickPosition;
      if (axis.__n73475cb40a568e8da8a045ce())
      {
         tickPosition = plotArea.Y;
      }
      else
      {
         tickPosition = plotArea.Y + plotArea.Height;
      }
      int current = minValue;
      // limit holds the next boundary of the larger interval, beginning one interval after
      // minValue.
      int limit = AddDateInterval(axis.__nd4735e3a265e16eee03f5971(), axis.__ne629fa6598d732768f7c726b(), (int)axis.__n8527a891e224136950ff32ca(), minValue, axis.arvd().__n7a61b53701befdae0eeeffae());
      bool hasTick = false;
      int next = minValue;
      while (true)
      {
         // hasTick is false on the first pass, so the starting edge is never drawn. It is also
         // false right after a step lands exactly on limit.
         if (hasTick && tickPosition >= plotArea.Y && tickPosition <= plotArea.Y + plotArea.Height)
         {
            DrawLabels(context, axis, opposite, crossPosition, tickPosition, plotArea);
         }
         current = next;
         if (!(tickPosition >= plotArea.Y && tickPosition <= plotArea.Y + plotArea.Height))
         {
            break;
         }

         hasTick = true;
         next = AddDateInterval(axis.__nd4735e3a265e16eee03f5971(), axis.__n9400f1b21cb527d7fa3d3eab(), (int)axis.__n4ec9599fc203d176a301536c(), current, axis.arvd().__n7a61b53701befdae0eeeffae());
         // If a fine step lands exactly on the boundary, that point is skipped and limit moves to
         // the next boundary. If a step overshoots, limit still moves so later comparisons stay
         // ahead.
         if (next == limit)
         {
            hasTick = false;
            limit = AddDateInterval(axis.__nd4735e3a265e16eee03f5971(), axis.__ne629fa6598d732768f7c726b(), (int)axis.__n8527a891e224136950ff32ca(), limit, axis.arvd().__n7a61b53701befdae0eeeffae());
         }
         if (next >= limit)
         {
            limit = AddDateInterval(axis.__nd4735e3a265e16eee03f5971(), axis.__ne629fa6598d732768f7c726b(), (int)axis.__n8527a891e224136950ff32ca(), limit, axis.arvd().__n7a61b53701befdae0eeeffae());
         }

         float delta = (float)(step * DateDifference(baseUnit, next, current, axis.arvd().__n7a61b53701befdae0eeeffae()));
         // A zero-length step would never leave the plot, so the loop stops here. Otherwise it
         // ends once tickPosition falls outside the plot range.
         if (delta == 0f)
         {
            break;
         }
         if (axis.__n73475cb40a568e8da8a045ce())
         {
            tickPosition += delta;
         }
         else
         {
            tickPosition -= delta;
         }
      }
   }

   /// <summary>
   /// Draws a horizontal axis, with labels and ticks for values spaced exactly one major unit from
   /// a neighbour. It returns at once for an empty plot area.
   /// </summary>
   internal static void RenderNodes(RenderContext2 context, AxisScale axis, bool opposite, float crossPosition, Rectangle plotArea, DataSeries series)
   {
      if (ShapeGeometry2.IsEmptyRect(plotArea))
      {
         return;
      }

      axis.arvf().__n5feceb66ffc86f38d952786c((float)plotArea.X, crossPosition, (float)plotArea.Right, crossPosition);
      ChartModel model = axis.arvd();
      CellEditor editor = axis.arux();
      float labelY = 0f;
      float tickOffset = axis.arvi().abkm();
      // aruj places the label row. With 1, it goes below the plot. With 2, it goes above. With 3,
      // it goes beside the crossing, flipped by opposite. The host rectangle hkh is moved just
      // beyond the label row, on the side away from the plot.
      if (axis.aruj == 1)
      {
         labelY = plotArea.Bottom + tickOffset;
         editor.Host().hkh.Y = (int)(labelY + axis.arud);
      }
      else if (axis.aruj == 2)
      {
         labelY = plotArea.Y - tickOffset - axis.arud;
         editor.Host().hkh.Y = (int)labelY - editor.Host().hkh.Height;
      }
      else if (axis.aruj == 3)
      {
         if (opposite)
         {
            labelY = crossPosition - tickOffset - axis.arud;
            editor.Host().hkh.Y = (int)labelY - editor.Host().hkh.Height;
         }
         else
         {
            labelY = crossPosition + tickOffset;
            editor.Host().hkh.Y = (int)(labelY + axis.arud);
         }
      }
      // Right-aligns the host rectangle with the plot's right edge.
      editor.Host().hkh.X = plotArea.Right - editor.Host().hkh.Width;

      LabelStyle style = axis.arvi();
      // The first point of the series supplies the number format and flag. Both are used only when
      // the style flag is set.
      DataPoint2 point = series.agxm().hju(0);
      string numberFormat = point != null ? point.__n6b51d431df5d7f141cbececc() : "";
      bool linkedFormat = point != null && point.__n3fdba35f04dc8c462986c992();
      bool usePointFormat = false;
      if (style.__n4e07408562bedb8b60ce05c1() && point != null)
      {
         usePointFormat = true;
      }

      ArrayList values = axis.arui;
      // When __ne7f6… is true, the bounds and the major unit pass through arvc. Entries in arui
      // are then used as-is for placement and major tests, and only the displayed value goes
      // through arux.
      double maximum = axis.__ne7f6c011776e8db7cd330b54() ? axis.arvc(axis.__nb17ef6d19c7a5b1ee83b907c()) : axis.__nb17ef6d19c7a5b1ee83b907c();
      double minimum = axis.__ne7f6c011776e8db7cd330b54() ? axis.arvc(axis.__nf5ca38f748a1d6eaf726b8a4()) : axis.__nf5ca38f748a1d6eaf726b8a4();
      double majorUnit = axis.__ne7f6c011776e8db7cd330b54() ? axis.arvc(axis.__n8527a891e224136950ff32ca()) : axis.__n8527a891e224136950ff32ca();

      // Reversed order walks the list from last to first and maps maximum to the left edge.
      if (axis.__n73475cb40a568e8da8a045ce())
      {
         for (int index = values.Count - 1; index >= 0; index--)
         {
            double raw = Convert.ToDouble(values[index]);
            double value = axis.__ne7f6c011776e8db7cd330b54() ? axis.arux(raw) : raw;
            bool isMajor;
            // Index 0 or 1 is compared with the next entry, and later indexes with the previous
            // one. A last entry with no neighbour counts as major. With entries 0, 10, 20, 25 and
            // a unit of 10, only 25 is skipped.
            if (index - 1 <= 0)
            {
               isMajor = index + 1 >= values.Count || Math.Abs(ShapeGeometry2.SubtractRounded(raw, Convert.ToDouble(values[index + 1]))) == majorUnit;
            }
            else
            {
               isMajor = Math.Abs(ShapeGeometry2.SubtractRounded(raw, Convert.ToDouble(values[index - 1]))) == majorUnit;
            }
            if (!isMajor)
            {
               continue;
            }

            // With minimum 0, maximum 100, X 50 and width 400, a raw value of 25 lands at 50 +
            // 0.75 × 400 = 350.
            float position = (float)(plotArea.X + (maximum - raw) / (maximum - minimum) * plotArea.Width);
            if (axis.aruj != 0)
            {
               Color color = style.__n6b86b273ff34fce19d6b804e();
               if (!axis.__ne7f6c011776e8db7cd330b54())
               {
                  // Scales the display value by a power of ten. An exponent of 3 turns 2.5 into
                  // 2500.
                  value = value * Math.Pow(10d, (int)axis.arux().Owner());
               }
               string text;
               if (usePointFormat)
               {
                  text = CellRenderer3.FormatValue(model.__n3d914f9348c9cc0ff8a79716(), (object)value, numberFormat, linkedFormat);
                  color = CellRenderer3.ResolveColor((object)value, numberFormat, color);
               }
               else
               {
                  text = FormatCellValue(axis, (object)value);
                  color = CellRenderer3.ResolveColor((object)value, style.__nd4735e3a265e16eee03f5971(), color);
               }
               // The label box is centred horizontally on the tick position.
               RectangleF bounds = new RectangleF(position - axis.aruc / 2f, labelY, axis.aruc, axis.arud);
               DrawRotatedText(context, Rectangle.Round(bounds), text, style.__nef2d127de37b942baad06145(), style.__n5feceb66ffc86f38d952786c(), color, TextAlignment.Center, TextAlignment.Center);
            }
            // Ticks are drawn for every major value, even when aruj is 0 and no label is drawn.
            DrawTickMarks(context, axis, opposite, position, crossPosition, plotArea);
         }
      }
      else
      {
         for (int index = 0; index < values.Count; index++)
         {
            double raw = Convert.ToDouble(values[index]);
            double value = axis.__ne7f6c011776e8db7cd330b54() ? axis.arux(raw) : raw;
            bool isMajor;
            if (index - 1 <= 0)
            {
               isMajor = index + 1 >= values.Count || Math.Abs(ShapeGeometry2.SubtractRounded(raw, Convert.ToDouble(values[index + 1]))) == majorUnit;
            }
            else
            {
               isMajor = Math.Abs(ShapeGeometry2.SubtractRounded(raw, Convert.ToDouble(values[index - 1]))) == majorUnit;
            }
            if (!isMajor)
            {
               continue;
            }

            // Forward mapping puts minimum at the left edge. With the same numbers as above, 25
            // lands at 150.
            float position = (float)(plotArea.X + (raw - minimum) / (maximum - minimum) * plotArea.Width);
            if (axis.aruj != 0)
            {
               Color color = style.__n6b86b273ff34fce19d6b804e();
               if (!axis.__ne7f6c011776e8db7cd330b54())
               {
                  value = value * Math.Pow(10d, (int)axis.arux().Owner());
               }
               string text;
               if (usePointFormat)
               {
                  text = CellRenderer3.FormatValue(model.__n3d914f9348c9cc0ff8a79716(), (object)value, numberFormat, linkedFormat);
                  color = CellRenderer3.ResolveColor((object)value, numberFormat, color);
               }
               else
               {
                  text = FormatCellValue(axis, (object)value);
                  color = CellRenderer3.ResolveColor((object)value, style.__nd4735e3a265e16eee03f5971(), color);
               }
               RectangleF bounds = new RectangleF(position - axis.aruc / 2f, labelY, axis.aruc, axis.arud);
               DrawRotatedText(context, Rectangle.Round(bounds), text, style.__nef2d127de37b942baad06145(), style.__n5feceb66ffc86f38d952786c(), color, TextAlignment.Center, TextAlignment.Center);
            }
            DrawTickMarks(context, axis, opposite, position, crossPosition, plotArea);
         }
      }

      // After all ticks, one label line spans the plot width. The editor call comes last, after
      // its host rectangle was positioned at the start of this method.
      DrawLabelLine(context, axis, opposite, crossPosition, (float)plotArea.X, (float)plotArea.Right, plotArea);
      editor.__n5feceb66ffc86f38d952786c();
   }
}

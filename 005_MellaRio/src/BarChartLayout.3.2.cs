using global::System;
using global::System.Collections;
using global::System.Drawing;
using global::System.Drawing.Drawing2D;

internal partial struct BarChartLayout
{
   /// <summary>
   /// Finds the bounding box of all points, reduces the tension when its larger extent gives a
   /// result above 4 from MathUtil2.axcc, then draws either one curve with the given pen or
   /// per-segment curves when the series check on the next branch succeeds.
   /// </summary>
   private static void DrawSampledPath(RenderContext context, Pen pen, PointF[] points, float tension, int startIndex, int endIndex, ArrayList skippedIndices, DataSeries2 series)
   {
      float minX = 0f;
      float maxX = 0f;
      float minY = 0f;
      float maxY = 0f;
      // The first point seeds all four bounds; with an empty array they stay at zero.
      for (int i = 0; i < points.Length; i++)
      {
         if (i == 0)
         {
            minX = points[i].X;
            maxX = minX;
            minY = points[i].Y;
            maxY = minY;
            continue;
         }
         if (points[i].X < minX)
         {
            minX = points[i].X;
         }
         if (points[i].X > maxX)
         {
            maxX = points[i].X;
         }
         if (points[i].Y < minY)
         {
            minY = points[i].Y;
         }
         if (points[i].Y > maxY)
         {
            maxY = points[i].Y;
         }
      }
      int widthDigits = MathUtil2.axcc((double)(maxX - minX));
      int heightDigits = MathUtil2.axcc((double)(maxY - minY));
      int digits;
      if (widthDigits > heightDigits)
      {
         digits = widthDigits;
      }
      else
      {
         digits = heightDigits;
      }
      // Worked example: if the larger result is 6, tension is multiplied by 10^(4-6) = 0.01;
      // results of 4 or less leave it unchanged.
      if (digits > 4)
      {
         tension *= (float)Math.Pow(10d, (double)(4 - digits));
      }
      // Only this branch uses startIndex, endIndex and skippedIndices; the single-pen path ignores
      // them.
      if (series.__nb17ef6d19c7a5b1ee83b907c())
      {
         DrawSampledSegments(context, series.mpg(), points, tension, startIndex, endIndex, skippedIndices);
         return;
      }
      context.__n5feceb66ffc86f38d952786c(pen, points, tension);
   }

   private static void DrawSampledSegments(RenderContext context, ItemCollection items, PointF[] points, float tension, int startIndex, int endIndex, ArrayList skippedIndices)
   {
      int segment = 0;
      for (int index = startIndex + 1; index <= endIndex; index++)
      {
         // Indices at or past the item count are skipped so that items.opl is never asked for a
         // missing item.
         if (skippedIndices.Contains(index) || index >= items.Count)
         {
            continue;
         }
         DataPoint3 dataPoint = items.opl(index);
         if (dataPoint == null)
         {
            continue;
         }
         // Each segment gets its own pen built from its data point, and the finally block disposes
         // it even if drawing throws.
         Pen pen = GraphicsHelper.xir(dataPoint.xkj());
         try
         {
            // Draws one segment starting at the segment offset; once the offset reaches the last
            // point, later indices are counted but not drawn.
            if (segment < points.Length - 1)
            {
               context.__n5feceb66ffc86f38d952786c(pen, points, segment, 1, tension);
            }
            segment++;
         }
         finally
         {
            if (pen != null)
            {
               pen.Dispose();
            }
         }
      }
   }

   private static PointF[] ToPointArray(IList list)
   {
      PointF[] pointFArray = new PointF[list.Count];
      for (int i = 0; i < list.Count; i++)
      {
         pointFArray[i] = (PointF)list[i];
      }
      return pointFArray;
   }

   /// <summary>
   /// Both ends are inclusive: firstIndex 2 and lastIndex 5 give a 4-element array.
   /// </summary>
   private static PointF[] ToPointArrayRange(IList list, int firstIndex, int lastIndex)
   {
      PointF[] pointFArray = new PointF[lastIndex - firstIndex + 1];
      for (int num = firstIndex; num <= lastIndex; num++)
      {
         pointFArray[num - firstIndex] = (PointF)list[num];
      }
      return pointFArray;
   }

   private static void DrawCurvedPoints(RenderContext context, PointF[] points, DataPoint3 dataPoint)
   {
      // Needs at least two points; with two, a straight line is drawn between them.
      if (points.Length < 3)
      {
         GraphicsHelper.xir(context, points[0], points[1], dataPoint.xkj());
         return;
      }
      RemoveEmptyPoints(ref points);
      ArrayList arrayLists = new ArrayList();
      PointF pointF = points[0];
      PointF pointF1 = points[1];
      arrayLists.Add(pointF);
      arrayLists.Add(pointF1);
      // Walks consecutive triples; a turn sharper than 30 degrees at the middle point ends the
      // current run, draws it, draws a straight line to the new point, and starts a new run from
      // the middle point.
      for (int num = 2; num < points.Length; num++)
      {
         PointF item = points[num];
         double angle = ComputeAngle(pointF, pointF1, item);
         angle = angle * 180d / Math.PI;
         if (angle < 30d)
         {
            DrawPointPath(context, arrayLists, dataPoint);
            GraphicsHelper.xir(context, pointF1, item, dataPoint.xkj());
            pointF = pointF1;
            pointF1 = item;
            arrayLists.Clear();
            arrayLists.Add(pointF);
            arrayLists.Add(pointF1);
         }
         else
         {
            arrayLists.Add(item);
            pointF = pointF1;
            pointF1 = item;
         }
      }
      if (arrayLists.Count > 1)
      {
         DrawPointPath(context, arrayLists, dataPoint);
      }
   }

   /// <summary>
   /// Law of cosines: cos = (a² + b² − c²) / (2ab), giving the angle at vertex in radians. Example:
   /// (0,0), (1,0), (2,0) gives (1+1−4)/2 = −1, so π (180°); returning to (0,0) gives 1, so 0.
   /// </summary>
   private static double ComputeAngle(PointF first, PointF vertex, PointF last)
   {
      double num = Math.Sqrt(Math.Pow(vertex.Y - first.Y, 2) + Math.Pow(vertex.X - first.X, 2));
      double num1 = Math.Sqrt(Math.Pow(last.Y - vertex.Y, 2) + Math.Pow(last.X - vertex.X, 2));
      double num2 = Math.Sqrt(Math.Pow(last.Y - first.Y, 2) + Math.Pow(last.X - first.X, 2));
      // If vertex coincides with a neighbour this is 0/0 and the result is NaN, which fails the <
      // 30 test so the point joins the current run.
      double num3 = (Math.Pow(num, 2) + Math.Pow(num1, 2) - Math.Pow(num2, 2)) / (2 * num * num1);
      return Math.Acos(num3);
   }

   private static void DrawPointPath(RenderContext context, ArrayList points, DataPoint3 dataPoint)
   {
      // A two-point run is drawn as a plain line rather than a path.
      if (points.Count == 2)
      {
         GraphicsHelper.xir(context, (PointF)points[0], (PointF)points[1], dataPoint.xkj());
         return;
      }
      GraphicsPath graphicsPath = new GraphicsPath();
      PointF[] pointFArray = ToPointArray(points);
      graphicsPath.AddLines(pointFArray);
      Pen pen = GraphicsHelper.xir(dataPoint.xkj());
      try
      {
         context.__n5feceb66ffc86f38d952786c(pen, graphicsPath);
         pen.Dispose();
      }
      finally
      {
         if (pen != null)
         {
            ((IDisposable)pen).Dispose();
         }
      }
   }

   /// <summary>
   /// Removes in place every point within 1 unit in both X and Y of the last kept point, stopping
   /// once only two remain. Example: (0,0), (0.5,0.5), (0.9,0.2), (3,3) becomes (0,0), (3,3).
   /// </summary>
   private static void RemoveRedundantPoints(ArrayList points)
   {
      PointF previous = PointF.Empty;
      if (points.Count > 0)
      {
         previous = (PointF)points[0];
      }
      for (int i = 1; i < points.Count; i++)
      {
         PointF item = (PointF)points[i];
         if (points.Count <= 2)
         {
            return;
         }
         if (Math.Abs(previous.X - item.X) < 1f && Math.Abs(previous.Y - item.Y) < 1f)
         {
            points.RemoveAt(i);
            // Stepping back keeps i on the element that shifted into the removed slot.
            i--;
         }
         else
         {
            previous = (PointF)points[i];
         }
      }
   }

   /// <summary>
   /// Same 1-unit test as RemoveRedundantPoints, but matches are marked PointF.Empty first and
   /// compacted into a new array afterwards; the caller's array is replaced only if something was
   /// removed.
   /// </summary>
   private static void RemoveEmptyPoints(ref PointF[] points)
   {
      PointF previous = PointF.Empty;
      if (points.Length > 0)
      {
         previous = points[0];
      }
      int removed = 0;
      for (int i = 1; i < points.Length; i++)
      {
         PointF pointF = points[i];
         // Stops once removals would leave two points, so at least two remain.
         if (points.Length - removed <= 2)
         {
            break;
         }
         if (Math.Abs(previous.X - pointF.X) < 1f && Math.Abs(previous.Y - pointF.Y) < 1f)
         {
            points[i] = PointF.Empty;
            removed++;
         }
         else
         {
            previous = points[i];
         }
      }
      if (removed > 0)
      {
         PointF[] pointFArray = new PointF[points.Length - removed];
         int num1 = 0;
         for (int i = 0; i < points.Length; i++)
         {
            if (!points[i].IsEmpty)
            {
               pointFArray[num1] = points[i];
               num1++;
            }
         }
         points = pointFArray;
      }
   }

   internal static void DrawVisiblePoints(RenderContext context, DataSeries2 series, IList points, Rectangle bounds)
   {
      object obj;
      DataPoint3 dataPoint = null;
      PointF empty = PointF.Empty;
      bounds = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
      // Growing the area by one unit on each side keeps points lying just on the edges.
      bounds.Inflate(1, 1);
      for (int i = 0; i < points.Count; i++)
      {
         obj = points[i];
         if (obj == null)
         {
            continue;
         }
         // Points are matched to series items by their position in the list.
         dataPoint = series.mpg().opl(i);
         empty = (PointF)obj;
         if (empty.X < bounds.X || empty.Y < bounds.Y || empty.X > bounds.Right || empty.Y > bounds.Bottom)
         {
            continue;
         }
         // A marker is drawn only when the data point's style object reports keg() true, using its
         // own size value.
         if (dataPoint.__n4b227777d4dd1fc61c6f884f().keg())
         {
            Painter.mms(context, empty.X, empty.Y, dataPoint.__n4b227777d4dd1fc61c6f884f(), (float)dataPoint.__n4b227777d4dd1fc61c6f884f().__nd4735e3a265e16eee03f5971(), false);
         }
      }
   }
}

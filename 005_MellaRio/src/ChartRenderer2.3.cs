/*
 * Places a data point's label relative to its bar rectangle, and draws line-style series as
 * polylines split into drawable segments. TraceRoute saves the graphics state, applies the clip
 * and sets to null, in the caller's own list, every point that PenFactory.ycc flags against the
 * visible bounds. It then walks the points, skipping points whose data point has any of three
 * flags set and closing a segment at each missing point. One branch passes segments to
 * StrokeRoute, which splits them again where points change their PenFactory.ycc result against the
 * clip. The other branch draws through DrawAngleFilteredPath, and the saved state is restored at
 * the end.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct ChartRenderer2
{
    private static void PlaceLabel(
      RenderContext context,
      ValueRange range,
      int seriesIndex,
      int pointIndex,
      RectangleF bounds,
      bool reversed,
      int measureOption)
    {
      SeriesCollection seriesCollection = range.ozg().ahbx();
      SliceLabel label = seriesCollection.arxq(seriesIndex).mvd().owq(pointIndex).ydv();
      // The label size comes from TextFormatter.bbif with measureOption, and x centres the label
      // horizontally: bounds.X=100, Width=40 and label width 20 give x=100+20-10=110.
      SizeF sizeF = TextFormatter.bbif(context, range, seriesCollection, seriesIndex, pointIndex, measureOption);
      float x = bounds.X + bounds.Width / 2f - sizeF.Width / 2f;
      float y;
      LabelPosition2 position = label.__n7902699be42c8a8e46fbbb45();
      // An Automatic position is resolved through a TextFormatter.bbif overload, using the value
      // the series at seriesIndex returns, before the switch runs.
      if (position == LabelPosition2.Automatic)
        position = TextFormatter.bbif(seriesCollection.__n5feceb66ffc86f38d952786c(seriesIndex).__n8527a891e224136950ff32ca());
      switch (position)
      {
        case LabelPosition2.Center:
          y = bounds.Y + bounds.Height / 2f - sizeF.Height / 2f;
          break;
        // With bounds.Y=50, Height=100 and label height 12, reversed gives y=50+100-12-1=137,
        // pinned near the bottom edge; otherwise y=55, five units below the top.
        case LabelPosition2.InsideBase:
          if (reversed)
            y = bounds.Y + bounds.Height - sizeF.Height - 1f;
          else
            y = bounds.Y + 5f;
          break;
        case LabelPosition2.InsideEnd:
          if (reversed)
            y = bounds.Y + 5f;
          else
            y = bounds.Y + bounds.Height - sizeF.Height - 1f;
          break;
        // Any position other than the three above puts the label outside the rectangle: when
        // reversed it sits above the top by its height plus 1, otherwise five units below the
        // bottom.
        default:
          if (reversed)
            y = bounds.Y - sizeF.Height - 1f;
          else
            y = bounds.Y + bounds.Height + 5f;
          break;
      }
      DataSeries series = seriesCollection.arxq(seriesIndex);
      // For series that pass the StackedLine check, the label is pulled back inside the bounds.
      // When reversed, any amount by which y plus TextFormatter.bbie plus the label height passes
      // bounds.Bottom is subtracted. Otherwise a y above the top is raised to bounds.Y, so y=45
      // with bounds.Y=50 becomes 50.
      if (series.__n5feceb66ffc86f38d952786c(new TokenKind[1] { TokenKind.StackedLine }))
      {
        if (reversed)
        {
          if (y + TextFormatter.bbie + sizeF.Height > bounds.Bottom)
            y -= y + TextFormatter.bbie + sizeF.Height - bounds.Bottom;
        }
        else if (y < bounds.Y)
        {
          y += bounds.Y - y;
        }
      }
      // The rectangle must be assigned before agzl is called and before agyq is passed to the
      // final TextFormatter.bbif call, so this order should stay.
      label.abmg().agyr = new Rectangle(MathHelper2.ayiu(x), MathHelper2.ayiu(y), MathHelper2.ayis(sizeF.Width), MathHelper2.ayis(sizeF.Height));
      label.abmg().agzl();
      TextFormatter.bbif(context, range, seriesCollection, seriesIndex, pointIndex, label.abmg().agyq);
    }

    internal static void TraceRoute(
      RenderContext context,
      DataSeries series,
      IList points,
      Pen pen,
      Rectangle clip)
    {
      // The state saved here is restored on the method's last line, so the clip set next affects
      // only this drawing.
      GraphicsState graphicsState = context.__n4b227777d4dd1fc61c6f884f();
      RectangleF visibleBounds = context.__ne7f6c011776e8db7cd330b54();
      context.__n4e07408562bedb8b60ce05c1(clip);
      // For the four scatter kinds the three data-point flags are ignored, so no point is skipped
      // for them.
      bool keepAllPoints = false;
      if (series.__n8527a891e224136950ff32ca() == TokenKind.ScatterLine
          || series.__n8527a891e224136950ff32ca() == TokenKind.ScatterSmoothMarkers
          || series.__n8527a891e224136950ff32ca() == TokenKind.Scatter
          || series.__n8527a891e224136950ff32ca() == TokenKind.ScatterSmooth)
        keepAllPoints = true;
      // Each point is tested at one tenth of its coordinates, so (500,300) is checked as (50,30).
      // Points that match become null gaps, and the loops below treat them as breaks.
      for (int index = 0; index < points.Count; ++index)
      {
        if (points[index] != null)
        {
          PointF point = (PointF) points[index];
          if (PenFactory.ycc(new PointF(point.X / 10f, point.Y / 10f), visibleBounds))
            points[index] = (object) null;
        }
      }
      if (series.__n6b51d431df5d7f141cbececc())
      {
        if (points.Count > 1)
        {
          ArrayList segment = new ArrayList();
          int segmentStart = 0;
          // Indices of flagged points in the current segment are passed to StrokeRoute as breaks,
          // so its index counting steps over them.
          ArrayList hiddenIndices = new ArrayList();
          for (int index = 0; index < points.Count; ++index)
          {
            DataPoint3 dataPoint = series.mvd().owq(index);
            // For the two radar kinds the last point uses the first data point's flags, because it
            // closes the loop.
            if (index == points.Count - 1 && (series.__n8527a891e224136950ff32ca() == TokenKind.Radar || series.__n8527a891e224136950ff32ca() == TokenKind.RadarMarkers))
              dataPoint = series.mvd().owq(0);
            // A flagged point is skipped without breaking the segment. A missing data point or a
            // nulled coordinate ends the segment instead.
            if (dataPoint != null && !keepAllPoints && (dataPoint.__n4e07408562bedb8b60ce05c1() || dataPoint.ydx() || dataPoint.__n785f3ec7eb32f30b90cd0fcf()))
            {
              hiddenIndices.Add((object) index);
            }
            else if (dataPoint == null || points[index] == null)
            {
              // A segment of one point is dropped, since at least two points are needed for a
              // line.
              if (segment.Count > 1)
                StrokeRoute(context, pen, (IList) segment, clip, segmentStart, index, hiddenIndices, series);
              segment.Clear();
              hiddenIndices.Clear();
            }
            else
            {
              PointF point = (PointF) points[index];
              segment.Add((object) point);
              if (segment.Count == 1)
                segmentStart = index;
            }
          }
          // The final segment is flushed with points.Count-1 as its end index.
          if (segment.Count > 1)
            StrokeRoute(context, pen, (IList) segment, clip, segmentStart, points.Count - 1, hiddenIndices, series);
        }
      }
      else if (points.Count > 1)
      {
        ArrayList path = new ArrayList();
        DataPoint3 pathPoint = null;
        int first = 0;
        // This loop finds the first unflagged point to start the path, and its data point becomes
        // pathPoint even when its coordinate is null.
        while (first < points.Count)
        {
          DataPoint3 dataPoint = series.mvd().owq(first);
          if (dataPoint != null && !keepAllPoints && (dataPoint.__n4e07408562bedb8b60ce05c1() || dataPoint.ydx() || dataPoint.__n785f3ec7eb32f30b90cd0fcf()))
          {
            ++first;
            continue;
          }
          pathPoint = dataPoint;
          if (points[first] != null)
            path.Add(points[first]);
          break;
        }
        for (int index = 1; index < points.Count; ++index)
        {
          object point = points[index];
          DataPoint3 dataPoint = series.mvd().owq(index);
          if (index == points.Count - 1 && (series.__n8527a891e224136950ff32ca() == TokenKind.Radar || series.__n8527a891e224136950ff32ca() == TokenKind.RadarMarkers))
            dataPoint = series.mvd().owq(0);
          if (dataPoint != null && !keepAllPoints && (dataPoint.__n4e07408562bedb8b60ce05c1() || dataPoint.ydx() || dataPoint.__n785f3ec7eb32f30b90cd0fcf()))
            continue;
          // A gap draws what has accumulated, if it holds at least two points, and restarts the
          // path.
          if (dataPoint == null || point == null)
          {
            if (path.Count > 1)
              DrawAngleFilteredPath(context, ToPointArray((IList) path), pathPoint);
            path.Clear();
            pathPoint = dataPoint;
            continue;
          }
          // When pathPoint's ydu check against the next point's ydu fails, the path so far is
          // drawn. A new path then starts from its last point, so the two pieces meet without a
          // visual gap.
          if (path.Count > 1 && !pathPoint.ydu().__n5feceb66ffc86f38d952786c(dataPoint.ydu()))
          {
            DrawAngleFilteredPath(context, ToPointArray((IList) path), pathPoint);
            pathPoint = dataPoint;
            PointF last = (PointF) path[path.Count - 1];
            path.Clear();
            path.Add((object) last);
            path.Add(point);
            continue;
          }
          path.Add(point);
          pathPoint = dataPoint;
        }
        if (path.Count > 1)
          DrawAngleFilteredPath(context, ToPointArray((IList) path), pathPoint);
      }
      context.__n5feceb66ffc86f38d952786c(graphicsState);
    }

    private static void StrokeRoute(
      RenderContext context,
      Pen pen,
      IList points,
      Rectangle clip,
      int startIndex,
      int endIndex,
      ArrayList breaks,
      DataSeries series)
    {
      // Runs of fewer than three points skip the splitting below and are drawn whole at width
      // 0.5f, point by point through DrawPointLabels when the series flag is set.
      if (points.Count < 3)
      {
        PointF[] allPoints = ToPointArray(points);
        if (series.__nb17ef6d19c7a5b1ee83b907c())
          DrawPointLabels(context, series.mvd(), allPoints, 0.5f, startIndex, endIndex, breaks);
        else
          context.__n5feceb66ffc86f38d952786c(pen, allPoints, 0.5f);
        return;
      }
      ArrayList coordinates = new ArrayList();
      bool hasOutside = false;
      bool hasInside = false;
      // endIndex follows the original index of the newest coordinate and skips indices listed in
      // breaks. With startIndex 4 and breaks {6}, the second point gives 5 and the third gives 7.
      endIndex = startIndex;
      int index = 0;
      while (index < points.Count)
      {
        PointF point = (PointF) points[index];
        coordinates.Add((object) point);
        if (coordinates.Count == 1)
        {
          startIndex = endIndex;
        }
        else
        {
          ++endIndex;
          while (breaks.Contains((object) endIndex))
            ++endIndex;
        }
        // From the third coordinate on, a point is clip-tested only when its absolute slope is at
        // least 2 and its rise is at least 8 times the previous rise. Any other point is kept
        // without a test and leaves hasInside and hasOutside unchanged. Equal X or zero previous
        // rise gives Infinity or NaN under float rules, not an exception.
        if (coordinates.Count >= 3)
        {
          PointF firstPoint = (PointF) coordinates[coordinates.Count - 3];
          PointF middlePoint = (PointF) coordinates[coordinates.Count - 2];
          float slope = (point.Y - middlePoint.Y) / (point.X - middlePoint.X);
          float previousRise = middlePoint.Y - firstPoint.Y;
          float rise = point.Y - middlePoint.Y;
          if (Math.Abs(slope) < 2f || rise / previousRise < 8f)
          {
            ++index;
            continue;
          }
        }
        bool isOutside = PenFactory.ycc(point, clip);
        // When a point that passes the clip test follows earlier failing ones, the run is sent to
        // DrawStrokedPath at width 0.3f and restarts at this point.
        if (!isOutside)
        {
          if (hasOutside)
          {
            DrawStrokedPath(context, pen, ToPointArray((IList) coordinates), 0.3f, startIndex, endIndex, breaks, series);
            coordinates.Clear();
            coordinates.Add((object) point);
            startIndex = endIndex;
            hasOutside = false;
            hasInside = false;
          }
        }
        else if (hasInside)
        {
          // splitIndex is the coordinate just before this point. The following points that also
          // fail the test are appended, and index is stepped back so the outer increment lands on
          // the first point that passes.
          int splitIndex = coordinates.Count - 1 - 1;
          ++index;
          while (index < points.Count)
          {
            PointF nextPoint = (PointF) points[index];
            if (!PenFactory.ycc(nextPoint, clip))
              break;
            coordinates.Add((object) nextPoint);
            ++index;
          }
          --index;
          // With only two coordinates or splitIndex 0, the whole run goes to DrawStrokedPath.
          // Otherwise the inner part up to splitIndex is drawn plainly, and the part from
          // splitIndex onward, sharing that coordinate, goes to DrawStrokedPath.
          if (coordinates.Count == 2 || splitIndex == 0)
          {
            DrawStrokedPath(context, pen, ToPointArray((IList) coordinates), 0.3f, startIndex, endIndex, breaks, series);
            coordinates.Clear();
            coordinates.Add((object) point);
            startIndex = endIndex;
            hasOutside = false;
            hasInside = false;
          }
          else if (coordinates.Count > 2)
          {
            PointF[] innerPoints = ToPointRange((IList) coordinates, 0, splitIndex);
            if (series.__nb17ef6d19c7a5b1ee83b907c())
              DrawPointLabels(context, series.mvd(), innerPoints, 0.5f, startIndex, startIndex + splitIndex, breaks);
            else
              context.__n5feceb66ffc86f38d952786c(pen, innerPoints, 0.5f);
            DrawStrokedPath(context, pen, ToPointRange((IList) coordinates, splitIndex, coordinates.Count - 1), 0.3f, startIndex + splitIndex, endIndex, breaks, series);
            coordinates.Clear();
            coordinates.Add((object) point);
            startIndex = endIndex;
            hasOutside = false;
            hasInside = false;
          }
        }
        // The flags are set after any restart, so a fresh run already accounts for its first
        // point.
        if (!isOutside)
          hasInside = true;
        else
          hasOutside = true;
        ++index;
      }
      // The leftover run is drawn with DrawStrokedPath if any point failed the clip test, and
      // plainly otherwise. A single leftover coordinate is dropped.
      if (coordinates.Count <= 1)
        return;
      if (hasOutside)
      {
        DrawStrokedPath(context, pen, ToPointArray((IList) coordinates), 0.3f, startIndex, endIndex, breaks, series);
        return;
      }
      PointF[] remainingPoints = ToPointArray((IList) coordinates);
      if (series.__nb17ef6d19c7a5b1ee83b907c())
        DrawPointLabels(context, series.mvd(), remainingPoints, 0.5f, startIndex, endIndex, breaks);
      else
        context.__n5feceb66ffc86f38d952786c(pen, remainingPoints, 0.5f);
    }
}

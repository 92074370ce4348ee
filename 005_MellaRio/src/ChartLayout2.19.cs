/*
 * Turns one data point's position and depth into screen outlines for a chart whose series sit side
 * by side in depth, then fills and strokes them. BuildBandPoints produces an eight-point straight
 * band and passes it to DrawBand. BuildAnglePoints samples two half-ellipses into degree-keyed
 * tables and passes them to DrawBranchOutline. Both derive the same lateral offset from the
 * point's index, the series count and the gap percentage, and both place each point through
 * ComputeArcPoint on the near or far side of the model's centre value. DrawSegments walks a list
 * of point/outline pairs and calls FillBetweenPaths to fill the quad joining each neighbouring
 * pair.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct ChartLayout2
{
  /// <summary>
  /// Points 0 to 3 form the inner edge and 4 to 7 the outer edge, and every outer point is moved
  /// down by shiftY. Row 0 fills slots 0, 3, 4 and 7, and row 1 fills slots 1, 2, 5 and 6.
  /// </summary>
  private static void BuildBandPoints(RenderContext2 context, DataPoint3 point, ChartModel4 model, float angle, float shiftY, float top, float height, float depth, int index, int count, float ratio)
  {
    // gap is the model's percentage applied to depth, so depth 5 and a value of 40 give 2.
    float gap = depth * model.__n5f9c4ab08cac7457e9111a30() / 100f;
    PointF[] points = new PointF[8];
    float center = model.ahcy().hmu();
    ChartSeries2 series = model.ahcw();
    float inner = top;
    // The outer edge of length height*ratio is centred on the inner edge. With top 0, height 20
    // and ratio 0.5, outer runs from 5 to 15 while inner runs from 0 to 20.
    float outer = top + height * (1f - ratio) / 2f;
    float step = model.ahcy().hms() / count;
    float half = count / 2f;
    if (series.__n44cb730c420480a0477b505a())
    {
      // When the series flag is set, the index is mirrored (index 1 of 4 becomes 4) and flipped
      // stays false.
      index = count + 1 - index;
    }
    bool flipped = false;
    if (index <= half && !series.__n44cb730c420480a0477b505a())
    {
      flipped = true;
    }
    // The offset grows with the index's distance from the middle slot. With count 4, index 1, step
    // 10, gap 2 and depth 5 it is ((1-2)*10-1-5)*2 = -32, which becomes 32 once flipped.
    float offset = ((index - half) * step - gap / 2f - depth) * 2f;
    int nearSide;
    int farSide;
    if (flipped)
    {
      offset = -offset;
      nearSide = 0;
      farSide = 1;
    }
    else
    {
      nearSide = 3;
      farSide = 2;
    }
    // span is 3 on row 0 and 1 on row 1, so the back points land in slots 3 then 2 and 7 then 6,
    // which keeps each edge in outline order.
    int span = 3;
    PointF corner = PointF.Empty;
    for (int row = 0; row < 2; row++)
    {
      float distance;
      // The distance is twice the gap to the centre value on either side. The side index passed to
      // ComputeArcPoint records which side of the centre the edge lies on.
      if (inner <= center)
      {
        distance = 2f * (center - inner);
        points[row] = ComputeArcPoint(model, angle, distance, offset, nearSide);
        if (flipped)
        {
          offset -= depth * 2f;
        }
        else
        {
          offset += depth * 2f;
        }
        points[row + span] = ComputeArcPoint(model, angle, distance, offset, nearSide);
      }
      else
      {
        distance = 2f * (inner - center);
        points[row] = ComputeArcPoint(model, angle, distance, offset, farSide);
        if (flipped)
        {
          offset -= depth * 2f;
        }
        else
        {
          offset += depth * 2f;
        }
        points[row + span] = ComputeArcPoint(model, angle, distance, offset, farSide);
      }
      // The inner step above changed offset, so it is reset to the base value before the outer
      // edge.
      offset = ((index - half) * step - gap / 2f - depth) * 2f;
      if (flipped)
      {
        offset = -offset;
      }
      if (outer <= center)
      {
        distance = 2f * (center - outer);
        corner = ComputeArcPoint(model, angle, distance, ApplyInset(offset, flipped, depth, ratio), nearSide);
        points[row + 4].X = corner.X;
        points[row + 4].Y = corner.Y + shiftY;
        // The far outer point moves back by one depth scaled by ratio, and ApplyInset centres
        // the tapered band.
        if (ratio != 0f)
        {
          if (flipped)
          {
            offset -= depth * 2f * ratio;
          }
          else
          {
            offset += depth * 2f * ratio;
          }
        }
        corner = ComputeArcPoint(model, angle, distance, ApplyInset(offset, flipped, depth, ratio), nearSide);
        points[row + span + 4].X = corner.X;
        points[row + span + 4].Y = corner.Y + shiftY;
      }
      else
      {
        distance = 2f * (outer - center);
        corner = ComputeArcPoint(model, angle, distance, ApplyInset(offset, flipped, depth, ratio), farSide);
        points[row + 4].X = corner.X;
        points[row + 4].Y = corner.Y + shiftY;
        if (ratio != 0f)
        {
          if (flipped)
          {
            offset -= depth * 2f * ratio;
          }
          else
          {
            offset += depth * 2f * ratio;
          }
        }
        corner = ComputeArcPoint(model, angle, distance, ApplyInset(offset, flipped, depth, ratio), farSide);
        points[row + span + 4].X = corner.X;
        points[row + span + 4].Y = corner.Y + shiftY;
      }
      // For row 1, inner moves by the full height but outer only by height*ratio, which ends the
      // outer edge at the far end of its centred span.
      span = 1;
      inner += height;
      outer += height * ratio;
      offset = ((index - half) * step - gap / 2f - depth) * 2f;
      if (flipped)
      {
        offset = -offset;
      }
    }
    DrawBand(context, model, point, points, shiftY);
  }

  /// <summary>
  /// Samples a top half-ellipse of full width and depth, and a bottom one scaled by ratio and
  /// shifted by shiftY. Each is stored in a Hashtable keyed by degree from 0 to 360.
  /// </summary>
  private static void BuildAnglePoints(RenderContext2 context, DataPoint3 point, ChartModel4 model, float angle, float shiftY, float left, float width, float depth, int index, int count, float ratio)
  {
    float center = model.ahcy().hmu();
    Hashtable topPoints = new Hashtable();
    Hashtable bottomPoints = new Hashtable();
    float middle = left + width / 2f;
    float gap = depth * model.__n5f9c4ab08cac7457e9111a30() / 100f;
    ChartSeries2 series = model.ahcw();
    float step = model.ahcy().hms() / count;
    float half = count / 2f;
    if (series.__n44cb730c420480a0477b505a())
    {
      index = count + 1 - index;
    }
    bool flipped = false;
    if (index <= half && !series.__n44cb730c420480a0477b505a())
    {
      flipped = true;
    }
    // The offset matches BuildBandPoints except that it subtracts half the depth. With count 4,
    // index 1, step 10, gap 2 and depth 5 it gives -27, or 27 once flipped.
    float offset = ((index - half) * step - gap / 2f - depth / 2f) * 2f;
    int nearSide;
    int farSide;
    if (flipped)
    {
      offset = -offset;
      nearSide = 0;
      farSide = 1;
    }
    else
    {
      nearSide = 3;
      farSide = 2;
    }
    // Each degree d gives one x and two keys, d and 360-d, which share that x but put lift on
    // opposite sides of the offset. At d = 180 both keys are 180, so the ContainsKey checks skip
    // the second add.
    for (int degree = 0; degree <= 180; degree++)
    {
      double radians = degree * Math.PI / 180d;
      float lift = (float)(depth * Math.Sin(radians));
      float x = (float)(middle + width / 2f * Math.Cos(radians));
      float distance;
      if (x <= center)
      {
        distance = 2f * (center - x);
        if (!topPoints.ContainsKey(360 - degree))
        {
          topPoints.Add(360 - degree, ComputeArcPoint(model, angle, distance, OffsetByQuadrant(360 - degree, flipped, offset, lift), nearSide));
        }
        if (!topPoints.ContainsKey(degree))
        {
          topPoints.Add(degree, ComputeArcPoint(model, angle, distance, OffsetByQuadrant(degree, flipped, offset, lift), nearSide));
        }
      }
      else
      {
        distance = 2f * (x - center);
        if (!topPoints.ContainsKey(360 - degree))
        {
          topPoints.Add(360 - degree, ComputeArcPoint(model, angle, distance, OffsetByQuadrant(360 - degree, flipped, offset, lift), farSide));
        }
        if (!topPoints.ContainsKey(degree))
        {
          topPoints.Add(degree, ComputeArcPoint(model, angle, distance, OffsetByQuadrant(degree, flipped, offset, lift), farSide));
        }
      }
      // The bottom ellipse keeps the same middle and offset but scales width and depth by ratio. A
      // ratio of 0 collapses every bottom point to one spot.
      x = (float)(middle + width / 2f * ratio * Math.Cos(radians));
      lift = (float)(depth * ratio * Math.Sin(radians));
      if (x <= center)
      {
        distance = 2f * (center - x);
        if (!bottomPoints.ContainsKey(360 - degree))
        {
          PointF mirrored = ComputeArcPoint(model, angle, distance, OffsetByQuadrant(360 - degree, flipped, offset, lift), nearSide);
          mirrored.Y += shiftY;
          bottomPoints.Add(360 - degree, mirrored);
        }
        if (!bottomPoints.ContainsKey(degree))
        {
          PointF direct = ComputeArcPoint(model, angle, distance, OffsetByQuadrant(degree, flipped, offset, lift), nearSide);
          direct.Y += shiftY;
          bottomPoints.Add(degree, direct);
        }
      }
      else
      {
        distance = 2f * (x - center);
        if (!bottomPoints.ContainsKey(360 - degree))
        {
          PointF mirrored = ComputeArcPoint(model, angle, distance, OffsetByQuadrant(360 - degree, flipped, offset, lift), farSide);
          mirrored.Y += shiftY;
          bottomPoints.Add(360 - degree, mirrored);
        }
        if (!bottomPoints.ContainsKey(degree))
        {
          PointF direct = ComputeArcPoint(model, angle, distance, OffsetByQuadrant(degree, flipped, offset, lift), farSide);
          direct.Y += shiftY;
          bottomPoints.Add(degree, direct);
        }
      }
    }
    DrawBranchOutline(context, point, topPoints, bottomPoints, shiftY);
  }

  /// <summary>
  /// Keys above 180 and keys up to 180 move the value in opposite directions, and flipping swaps
  /// them. Unflipped, key 90 gets value+delta and key 270 gets value-delta.
  /// </summary>
  private static float OffsetByQuadrant(int angle, bool flipped, float value, float delta)
  {
    if (flipped)
    {
      if (angle > 180)
      {
        return value + delta;
      }
      return value - delta;
    }
    if (angle > 180)
    {
      return value - delta;
    }
    return value + delta;
  }

  /// <summary>
  /// Shifts value by depth*(1-ratio) toward the point's side. Ratio 1 leaves it unchanged; ratio
  /// 0.5 with depth 5 moves it by 2.5, or by -2.5 when flipped.
  /// </summary>
  private static float ApplyInset(float value, bool flipped, float depth, float ratio)
  {
    if (flipped)
    {
      value -= depth * (1f - ratio);
    }
    else
    {
      value += depth * (1f - ratio);
    }
    return value;
  }

  /// <summary>
  /// Each item is null or an object array holding a DataPoint3 and its PointF outline. A list with
  /// fewer than two items draws nothing.
  /// </summary>
  private static void DrawSegments(RenderContext2 context, ChartModel4 model, IList items)
  {
    if (items.Count <= 1)
    {
      return;
    }
    PointF[] previous = null;
    int start = 0;
    // Leading nulls are skipped. The first non-null entry only seeds previous and is not drawn; if
    // every item is null, the loop below never runs.
    while (start < items.Count)
    {
      if (items[start] != null)
      {
        object[] first = (object[])items[start];
        previous = (PointF[])first[1];
        start++;
        break;
      }
      start++;
    }
    for (int i = start; i < items.Count; i++)
    {
      // A null entry breaks the chain. The next entry is then paired with a null previous, which
      // FillBetweenPaths ignores, so no quad spans the gap.
      if (items[i] == null)
      {
        previous = null;
        continue;
      }
      object[] entry = (object[])items[i];
      DataPoint3 point = (DataPoint3)entry[0];
      PointF[] current = (PointF[])entry[1];
      FillBetweenPaths(context, model, point, previous, current);
      previous = current;
    }
  }

  /// <summary>
  /// Both arrays need at least two points, and a null argument draws nothing.
  /// </summary>
  private static void FillBetweenPaths(RenderContext2 context, ChartModel4 model, DataPoint3 point, PointF[] previous, PointF[] current)
  {
    if (previous == null || current == null || point == null)
    {
      return;
    }
    BrushModel brushModel = point.__nd4735e3a265e16eee03f5971();
    GraphicsPath path = new GraphicsPath();
    PointF[] polygon = new PointF[4];
    polygon[0] = previous[0];
    polygon[1] = current[0];
    polygon[2] = current[1];
    polygon[3] = previous[1];
    path.AddPolygon(polygon);
    path.CloseAllFigures();
    Brush brush = null;
    using (Pen pen = LineRenderer.CreatePen(point.yep()))
    {
      int rotation = model.__nd029fa3a95e174a19934857f();
      // Each branch calls uoh either with or without the 0.6666667f argument. At 0 or 360, the
      // extra argument is used when current[1] lies below current[0] on screen; at 180 the choice
      // is reversed.
      if (rotation == 0 || rotation == 360 || rotation == 180)
      {
        if (current[1].Y > current[0].Y)
        {
          if (rotation == 0 || rotation == 360)
          {
            brush = BrushFactory.uoh(brushModel, PathConverter.adtb(path), 0.6666667f);
          }
          else
          {
            brush = BrushFactory.uoh(brushModel, PathConverter.adtb(path));
          }
        }
        else if (rotation == 0 || rotation == 360)
        {
          brush = BrushFactory.uoh(brushModel, PathConverter.adtb(path));
        }
        else
        {
          brush = BrushFactory.uoh(brushModel, PathConverter.adtb(path), 0.6666667f);
        }
      }
      else if (rotation == 90 || rotation == 270)
      {
        // At 90 or 270, current[0] lying below previous[0] on screen selects the plain call.
        if (current[0].Y > previous[0].Y)
        {
          brush = BrushFactory.uoh(brushModel, PathConverter.adtb(path));
        }
        else
        {
          brush = BrushFactory.uoh(brushModel, PathConverter.adtb(path), 0.6666667f);
        }
      }
      else if (previous[1].X != current[1].X && previous[1].Y != current[1].Y)
      {
        float origin = 0f;
        // Builds the line through previous[1] and current[1] with Y negated. For (0,10) and
        // (10,20) the slope is (-10+20)/(0-10) = -1 and the intercept is -20+10 = -10.
        float slope = (origin - previous[1].Y - (origin - current[1].Y)) / (previous[1].X - current[1].X);
        float intercept = origin - current[1].Y - slope * current[1].X;
        // With current[0] at (10,0), startY 0 exceeds lineY -20, so the point lies above the line.
        float startY = origin - current[0].Y;
        float lineY = slope * current[0].X + intercept;
        if ((rotation > 0 && rotation < 90) || (rotation > 270 && rotation < 360))
        {
          if (startY > lineY)
          {
            brush = BrushFactory.uoh(brushModel, PathConverter.adtb(path), 0.6666667f);
          }
          else
          {
            brush = BrushFactory.uoh(brushModel, PathConverter.adtb(path));
          }
        }
        else if (rotation > 90 && rotation < 270)
        {
          if (startY < lineY)
          {
            brush = BrushFactory.uoh(brushModel, PathConverter.adtb(path), 0.6666667f);
          }
          else
          {
            brush = BrushFactory.uoh(brushModel, PathConverter.adtb(path));
          }
        }
      }
      // Reached for rotations outside the ranges tested above, or when previous[1] and current[1]
      // share an X or a Y.
      if (brush == null)
      {
        brush = BrushFactory.uoh(brushModel, PathConverter.adtb(path));
      }
      // The brush fills the path, then the pen strokes the four edges in the polygon's corner
      // order.
      context.__n5feceb66ffc86f38d952786c(brush, path);
      context.__n5feceb66ffc86f38d952786c(pen, previous[0], current[0]);
      context.__n5feceb66ffc86f38d952786c(pen, current[0], current[1]);
      context.__n5feceb66ffc86f38d952786c(pen, current[1], previous[1]);
      context.__n5feceb66ffc86f38d952786c(pen, previous[1], previous[0]);
      if (brush != null)
      {
        brush.Dispose();
      }
    }
  }
}

/*
 * Builds the filled faces of a 3D chart surface or block as polygon paths, shades each one and
 * appends it to a shape's path list. DrawBlock takes eight projected corners, DrawWall takes
 * paired top and bottom point runs, and DrawSurface takes a list of rows whose cells are two-point
 * arrays. The view's elevation and rotation decide which faces are built and in what order.
 * Rotation is compared against ranges up to 360, so callers are expected to pass it in that range.
 * The order in which paths are added to the list is the only ordering the shape receives.
 */
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct SurfaceGeometry
{
  private static void DrawBlock(
    RenderContext context,
    ChartView3D view,
    SurfaceShape shape,
    PointF[] corners)
  {
    Shading shading = shape.GetShading();
    // Screen Y grows downward, so a larger Y sum for corners 0–3 than for corners 4–7 means the
    // front face lies lower on screen.
    bool frontIsLower = corners[0].Y + corners[1].Y + corners[2].Y + corners[3].Y > corners[4].Y + corners[5].Y + corners[6].Y + corners[7].Y;
    // A positive elevation reverses the choice, so the same corner layout yields the opposite face
    // order when the view looks from above.
    bool backFirst = view.GetElevation() > 0 ? !frontIsLower : frontIsLower;
    PointF[] front = new PointF[4];
    front[0] = corners[0];
    front[1] = corners[1];
    front[2] = corners[2];
    front[3] = corners[3];
    PointF[] back = new PointF[4];
    back[0] = corners[4];
    back[1] = corners[5];
    back[2] = corners[6];
    back[3] = corners[7];
    GraphicsPath firstPath = new GraphicsPath();
    firstPath.AddPolygon(backFirst ? back : front);
    // Both caps use the same 2/3 shading factor, so only their order in the list tells them apart.
    shading.Apply(firstPath, 2f / 3f);
    shape.GetPaths().Add(firstPath);
    GraphicsPath secondPath = new GraphicsPath();
    secondPath.AddPolygon(backFirst ? front : back);
    shading.Apply(secondPath, 2f / 3f);
    shape.GetPaths().Add(secondPath);
    // The side face joins front corners 1 and 2 to back corners 6 and 5, so its outline stays
    // closed and does not cross itself.
    if (view.GetRotation() <= 360)
    {
      PointF[] side = new PointF[4];
      side[0] = corners[1];
      side[1] = corners[2];
      side[2] = corners[6];
      side[3] = corners[5];
      GraphicsPath sidePath = new GraphicsPath();
      sidePath.AddPolygon(side);
      shading.Apply(sidePath, 0.5f);
      shape.GetPaths().Add(sidePath);
    }
  }

  private static void DrawWall(
    RenderContext context,
    ChartView3D view,
    SurfaceShape shape,
    PointF[] firstTop,
    PointF[] secondTop,
    PointF[] firstBottom,
    PointF[] secondBottom)
  {
    Shading shading = shape.GetShading();
    int rotation = view.GetRotation();
    PointF[] outline;
    // From 0 through 90 and from above 270 through 360 the first wall is used, from above 90
    // through 270 the second. Any rotation above 360 adds nothing.
    if (rotation <= 90 || (rotation > 270 && rotation <= 360))
    {
      outline = new PointF[firstTop.Length * 2];
      // Tops go in forward and bottoms in reverse to make one closed ring. With three points this
      // gives top0, top1, top2, bottom2, bottom1, bottom0. The bottom array must be at least as
      // long as the top array.
      for (int index = 0; index < firstTop.Length; index++)
      {
        outline[index] = firstTop[index];
        outline[outline.Length - 1 - index] = firstBottom[index];
      }
    }
    else if (rotation <= 270)
    {
      outline = new PointF[secondTop.Length * 2];
      for (int index = 0; index < secondTop.Length; index++)
      {
        outline[index] = secondTop[index];
        outline[outline.Length - 1 - index] = secondBottom[index];
      }
    }
    else
    {
      return;
    }
    GraphicsPath path = new GraphicsPath();
    path.AddPolygon(outline);
    shading.Apply(path);
    shape.GetPaths().Add(path);
  }

  private static PointF[] GetEdgePoints(
    ChartView3D view,
    float position,
    float size,
    float origin,
    RenderContext context)
  {
    PointF[] points = new PointF[2];
    float middle = view.GetDepthLayout().GetMiddle();
    float distance;
    // Positions at or before the depth middle use projection corners 0 and 3, and later ones use 1
    // and 2. The distance is twice the offset from the middle. With middle 5 and position 3 the
    // distance is 4. A position equal to the middle gives distance 0 in the first branch.
    if (position <= middle)
    {
      distance = 2f * (middle - position);
      points[0] = PointProjector.Project(view, origin, distance, size, 0);
      points[1] = PointProjector.Project(view, origin, distance, size, 3);
    }
    else
    {
      distance = 2f * (position - middle);
      points[0] = PointProjector.Project(view, origin, distance, size, 1);
      points[1] = PointProjector.Project(view, origin, distance, size, 2);
    }
    return points;
  }

  private static void DrawSurface(
    RenderContext context,
    ChartView3D view,
    SurfaceShape[] shapes,
    IList rows)
  {
    // Every later step pairs a row with the one before it, so fewer than two rows leaves nothing
    // to build.
    if (rows.Count < 2)
      return;
    IList firstRow = (IList) rows[0];
    IList lastRow = (IList) rows[rows.Count - 1];
    for (int index = 1; index < firstRow.Count; index++)
    {
      // When the view looks from below, this first loop adds no faces at all.
      if (view.GetElevation() < 0)
        continue;
      int lastIndex = rows.Count - 1;
      // Every face from this loop goes to the shape of the last row pair.
      SurfaceShape shape = shapes[lastIndex - 1];
      Shading shading = shape.GetShading();
      PointF[] crossing;
      bool crosses = TryGetCrossing(lastRow, firstRow, index, out crossing);
      if (view.GetFormat().IsRightAngleAxes())
      {
        // With right-angle axes, a segment is only drawn where the lower lines of the last and
        // first rows meet. Each half then runs from one row's point pair to the crossing points.
        if (!crosses)
          continue;
        IList row = (IList) rows[lastIndex];
        PointF[] quad = new PointF[4];
        PointF[] segment = (PointF[]) row[index - 1];
        // If the crossing is at or below the last row's point on screen, the first row's points
        // form this side of the quad. Otherwise the last row's points are used.
        if (crossing[0].Y >= segment[0].Y)
        {
          PointF[] start = (PointF[]) firstRow[index - 1];
          quad[0] = start[0];
          quad[1] = start[1];
        }
        else
        {
          quad[0] = segment[0];
          quad[1] = segment[1];
        }
        quad[2] = crossing[1];
        quad[3] = crossing[0];
        GraphicsPath firstPath = new GraphicsPath();
        firstPath.AddPolygon(quad);
        shading.Apply(firstPath, 2f / 3f);
        shape.GetPaths().Add(firstPath);
        segment = (PointF[]) row[index];
        if (crossing[0].Y >= segment[0].Y)
        {
          PointF[] end = (PointF[]) firstRow[index];
          quad[0] = end[0];
          quad[1] = end[1];
        }
        else
        {
          quad[0] = segment[0];
          quad[1] = segment[1];
        }
        quad[2] = crossing[1];
        quad[3] = crossing[0];
        GraphicsPath secondPath = new GraphicsPath();
        secondPath.AddPolygon(quad);
        shading.Apply(secondPath, 2f / 3f);
        shape.GetPaths().Add(secondPath);
      }
      else if (IsBelow(lastRow, firstRow, index))
      {
        IList row = (IList) rows[lastIndex];
        PointF[] quad = new PointF[4];
        PointF[] segment = (PointF[]) row[index - 1];
        quad[0] = segment[0];
        quad[1] = segment[1];
        segment = (PointF[]) row[index];
        quad[2] = segment[1];
        quad[3] = segment[0];
        GraphicsPath path = new GraphicsPath();
        path.AddPolygon(quad);
        shading.Apply(path, 2f / 3f);
        shape.GetPaths().Add(path);
      }
    }
    for (int index = 1; index < rows.Count; index++)
    {
      SurfaceShape shape = shapes[index - 1];
      Shading shading = shape.GetShading();
      IList previousRow = (IList) rows[index - 1];
      IList currentRow = (IList) rows[index];
      PointF[] previousEdge;
      PointF[] currentEdge;
      // Rotations above 180 close the side at column 0, and smaller ones close it at the last
      // column.
      if (view.GetRotation() > 180)
      {
        previousEdge = (PointF[]) previousRow[0];
        currentEdge = (PointF[]) currentRow[0];
      }
      else
      {
        previousEdge = (PointF[]) previousRow[previousRow.Count - 1];
        currentEdge = (PointF[]) currentRow[currentRow.Count - 1];
      }
      PointF[] side = new PointF[4];
      side[0] = previousEdge[0];
      side[1] = previousEdge[1];
      side[2] = currentEdge[1];
      side[3] = currentEdge[0];
      GraphicsPath path = new GraphicsPath();
      path.AddPolygon(side);
      shading.Apply(path, 0.5f);
      shape.GetPaths().Add(path);
    }
    for (int index = 1; index < rows.Count; index++)
    {
      SurfaceShape shape = shapes[index - 1];
      Shading shading = shape.GetShading();
      IList previousRow = (IList) rows[index - 1];
      IList currentRow = (IList) rows[index];
      // The outline size comes from the current row while the loop walks the previous row, so both
      // rows must have the same number of cells.
      int length = currentRow.Count * 2;
      PointF[] outline = new PointF[length];
      for (int point = 0; point < previousRow.Count; point++)
      {
        PointF[] previousPoints = (PointF[]) previousRow[point];
        PointF[] currentPoints = (PointF[]) currentRow[point];
        int rotation = view.GetRotation();
        // The same rotation ranges as in DrawWall pick element 0 or element 1 of each cell. The
        // chosen points from the previous row run forward and those from the current row run in
        // reverse.
        int side = rotation <= 90 || (rotation > 270 && rotation <= 360) ? 0 : 1;
        outline[point] = previousPoints[side];
        outline[length - point - 1] = currentPoints[side];
      }
      GraphicsPath path = new GraphicsPath();
      path.AddPolygon(outline);
      shading.Apply(path);
      shape.GetPaths().Add(path);
    }
  }

  private static bool IsBelow(IList first, IList second, int index)
  {
    PointF firstStart = ((PointF[]) first[index - 1])[0];
    PointF firstEnd = ((PointF[]) first[index])[0];
    PointF secondStart = ((PointF[]) second[index - 1])[0];
    PointF secondEnd = ((PointF[]) second[index])[0];
    // Both comparisons are strict, so equal Y at either end returns false.
    return firstStart.Y < secondStart.Y && firstEnd.Y < secondEnd.Y;
  }

  private static bool TryGetCrossing(
    IList first,
    IList second,
    int index,
    out PointF[] points)
  {
    PointF firstStart = ((PointF[]) first[index - 1])[0];
    PointF firstEnd = ((PointF[]) first[index])[0];
    PointF secondStart = ((PointF[]) second[index - 1])[0];
    PointF secondEnd = ((PointF[]) second[index])[0];
    PointF lowerCrossing;
    // Only the intersection of the element-0 lines decides the return value. The element-1
    // intersection is stored whatever its own outcome.
    bool result = TryGetIntersection(firstStart, firstEnd, secondStart, secondEnd, out lowerCrossing);
    firstStart = ((PointF[]) first[index - 1])[1];
    firstEnd = ((PointF[]) first[index])[1];
    secondStart = ((PointF[]) second[index - 1])[1];
    secondEnd = ((PointF[]) second[index])[1];
    PointF upperCrossing;
    TryGetIntersection(firstStart, firstEnd, secondStart, secondEnd, out upperCrossing);
    points = new PointF[2];
    points[0] = lowerCrossing;
    points[1] = upperCrossing;
    return result;
  }
}

/*
 * Builds five GraphicsPath pieces inside the box given by element.armn, armo, armk and arml,
 * choosing one of four layouts, and hands them to graphics. The override makes one brush sized to
 * that box and one pen. It asks CreateScrollPart for parts 0 to 4, passes all five paths with the
 * brush and then all five with the pen, and finally calls LayoutContent. Each of the two passes
 * can be skipped by a check on the source of its brush or pen. CreateScrollPart takes one length
 * from the smaller side of the box, optionally scaled by a value in arlw.mls, and picks the
 * geometry by element.arlj.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ItemPainter139 : ShapeElement
{
  internal ItemPainter139(RenderContext context, float left, float top, ShapeStyle3 style) : base(context, left, top, style) { }
  internal override void __n5feceb66ffc86f38d952786c()
  {
    // These four values are read once and passed to every CreateScrollPart call as the box.
    // CreateScrollPart reads armk and arml again to size roll.
    float left = element.armn();
    float top = element.armo();
    float width = element.armk();
    float height = element.arml();
    System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(left, top, width, height);
    System.Drawing.Drawing2D.GraphicsPath boundsPath = new System.Drawing.Drawing2D.GraphicsPath();
    boundsPath.AddRectangle(bounds);
    // The brush is built against the whole bounding rectangle, not against any one piece, so all
    // five pieces share one brush mapped to the same box.
    System.Drawing.Brush fillBrush = ShapeGeometry2.CreatePathBrush(element.arms(), boundsPath);
    System.Drawing.Pen outlinePen = ShapeGeometry2.CreatePen(element.armt());
    // Part indexes 0 to 4 each select one branch in CreateScrollPart. The five paths are reused by
    // both passes below.
    System.Drawing.Drawing2D.GraphicsPath body = CreateScrollPart(left, top, width, height, 0);
    System.Drawing.Drawing2D.GraphicsPath part1 = CreateScrollPart(left, top, width, height, 1);
    System.Drawing.Drawing2D.GraphicsPath part2 = CreateScrollPart(left, top, width, height, 2);
    System.Drawing.Drawing2D.GraphicsPath part3 = CreateScrollPart(left, top, width, height, 3);
    System.Drawing.Drawing2D.GraphicsPath part4 = CreateScrollPart(left, top, width, height, 4);
    // When aegf on the brush source returns true, the whole brush pass is skipped. Pieces go in
    // the order 0, 1, 3, 2, 4, so part 3 is handed over before part 2. Where pieces overlap, a
    // later call paints over an earlier one.
    if (!element.arms().aegf())
    {
      graphics.__n5feceb66ffc86f38d952786c(fillBrush, body);
      graphics.__n5feceb66ffc86f38d952786c(fillBrush, part1);
      graphics.__n5feceb66ffc86f38d952786c(fillBrush, part3);
      graphics.__n5feceb66ffc86f38d952786c(fillBrush, part2);
      graphics.__n5feceb66ffc86f38d952786c(fillBrush, part4);
    }
    // The pen pass runs after the whole brush pass, so every outline lies above every filled area.
    // If akxe on the pen source returns true, this pass is skipped.
    if (!element.armt().akxe())
    {
      graphics.__n5feceb66ffc86f38d952786c(outlinePen, body);
      graphics.__n5feceb66ffc86f38d952786c(outlinePen, part1);
      graphics.__n5feceb66ffc86f38d952786c(outlinePen, part2);
      graphics.__n5feceb66ffc86f38d952786c(outlinePen, part3);
      graphics.__n5feceb66ffc86f38d952786c(outlinePen, part4);
    }
    // LayoutContent runs after both passes, and it also runs when both are skipped.
    base.LayoutContent();
  }
  /// <summary>
  /// Returns an empty path when arlj is not 1 to 4. Any part value other than 0 to 3 takes the last
  /// branch of the chosen case. Within one figure, AddArc and AddLine join each new segment to the
  /// previous end point with a straight line, so gaps between the listed segments are bridged.
  /// StartFigure breaks that link.
  /// </summary>
  private System.Drawing.Drawing2D.GraphicsPath CreateScrollPart(float x, float y, float width, float height, int part)
  {
    System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
    float size = 0;
    // roll scales with the smaller side. With width 200, height 100 and no arlw value it is 13630
    // * 100 / 100000 = 13.63. With mls[0] equal to 25000 it is 25. A null arlw or an empty mls
    // falls back to 13630.
    if (element.arlw != null && element.arlw.mls.Count > 0)
      size = System.Convert.ToSingle(element.arlw.mls[0]) * (element.armk() > element.arml() ? element.arml() : element.armk()) / 100000f;
    else
      size = 13630f * (element.armk() > element.arml() ? element.arml() : element.armk()) / 100000f;
    float roll = size;
    int kind = element.arlj;
    // Every case builds the same five kinds of piece from the same arcs and lines, with positions
    // taken from different edges of the box.
    switch (kind)
    {
      case 1:
        if (part == 0)
        {
          // Trace of part 0 with x = y = 0, width 200, height 100 and roll 20. The outline starts
          // at (200, 10), arcs to (190, 20) and runs left to (10, 20). It loops round the left
          // circle down to (10, 40), rises to (10, 30) and makes the small arc to (20, 30). It
          // then drops by an implicit line to (20, 80), runs right to (190, 80), arcs to (200, 70)
          // and climbs back to (200, 10).
          path.AddArc(x + width - roll, y, roll, roll, 0, 90);
          path.AddLine(x + width - roll / 2, y + roll, x + roll / 2, y + roll);
          path.AddArc(x, y + roll, roll, roll, 270, -180);
          path.AddLine(x + roll / 2, y + 2 * roll, x + roll / 2, y + 1.5f * roll);
          path.AddArc(x + 0.5f * roll, y + 1.25f * roll, roll / 2, roll / 2, 180, 180);
          path.AddLine(x + roll, y + height - roll, x + width - roll / 2, y + height - roll);
          path.AddArc(x + width - roll, y + height - 2 * roll, roll, roll, 90, -90);
          path.AddLine(x + width, y + height - 1.5f * roll, x + width, y + roll / 2);
        }
        else if (part == 1)
        {
          // Part 1 has two figures: a small half-circle arc, then an open three-sided outline. The
          // outline goes down from (x + width - roll/2, y + roll/2), across to x + width - roll
          // and back up. StartFigure keeps it from being joined to the arc.
          path.AddArc(x + width - roll, y + 0.25f * roll, roll / 2, roll / 2, 180, -180);
          path.StartFigure();
          path.AddLine(x + width - roll / 2, y + roll / 2, x + width - roll / 2, y + roll);
          path.AddLine(x + width - roll / 2, y + roll, x + width - roll, y + roll);
          path.AddLine(x + width - roll, y + roll, x + width - roll, y + roll / 2);
        }
        else if (part == 2)
        {
          // Part 2 joins the other half of the same small circle to a 270-degree arc of the corner
          // circle. StartFigure then keeps the last vertical line separate.
          path.AddArc(x + width - roll, y + 0.25f * roll, roll / 2, roll / 2, 0, 180);
          path.AddArc(x + width - roll, y, roll, roll, 180, 270);
          path.StartFigure();
          path.AddLine(x + width - roll / 2, y + roll, x + width - roll / 2, y + roll / 2);
        }
        else if (part == 3)
        {
          // The first figure of part 3 is the strip along the left edge, from y + 1.5 * roll down
          // to the bottom arc. The arc after StartFigure is a separate half circle at y + roll.
          path.AddLine(x + roll, y + 1.5f * roll, x + roll, y + height - roll / 2);
          path.AddArc(x, y + height - roll, roll, roll, 0, 180);
          path.AddLine(x, y + height - roll / 2, x, y + 1.5f * roll);
          path.StartFigure();
          path.AddArc(x, y + roll, roll, roll, 180, -180);
        }
        else
        {
          // In every case, part 4 is the only piece closed with CloseFigure. With roll 20 at the
          // origin, the small arc ends at (20, 30), the quarter arc runs from there to (10, 40),
          // and the closing segment returns to (10, 30).
          path.AddArc(x + 0.5f * roll, y + 1.25f * roll, roll / 2, roll / 2, 180, 180);
          path.AddArc(x, y + roll, roll, roll, 0, 90);
          path.CloseFigure();
        }
        break;
      // Case 2 reflects case 1 top to bottom: offsets are measured up from y + height and the arc
      // sweeps change sign. Here part 2 has no StartFigure, so its final line is joined to the
      // arc.
      case 2:
        if (part == 0)
        {
          path.AddArc(x + width - roll, y + height - roll, roll, roll, 0, -90);
          path.AddLine(x + width - roll / 2, y + height - roll, x + roll / 2, y + height - roll);
          path.AddArc(x, y + height - 2 * roll, roll, roll, 90, 180);
          path.AddLine(x + roll / 2, y + height - 2 * roll, x + roll / 2, y + height - 1.5f * roll);
          path.AddArc(x + 0.5f * roll, y + height - 1.75f * roll, roll / 2, roll / 2, 180, -180);
          path.AddLine(x + roll, y + roll, x + width - roll / 2, y + roll);
          path.AddArc(x + width - roll, y + roll, roll, roll, 270, 90);
          path.AddLine(x + width, y + 1.5f * roll, x + width, y + height - roll / 2);
        }
        else if (part == 1)
        {
          path.AddArc(x + width - roll, y + height - 0.75f * roll, roll / 2, roll / 2, 180, 180);
          path.StartFigure();
          path.AddLine(x + width - roll / 2, y + height - roll / 2, x + width - roll / 2, y + height - roll);
          path.AddLine(x + width - roll / 2, y + height - roll, x + width - roll, y + height - roll);
          path.AddLine(x + width - roll, y + height - roll, x + width - roll, y + height - roll / 2);
        }
        else if (part == 2)
        {
          path.AddArc(x + width - roll, y + height - 0.75f * roll, roll / 2, roll / 2, 0, -180);
          path.AddArc(x + width - roll, y + height - roll, roll, roll, 180, -270);
          path.AddLine(x + width - roll / 2, y + height - roll, x + width - roll / 2, y + height - roll / 2);
        }
        else if (part == 3)
        {
          path.AddLine(x, y + height - 1.5f * roll, x, y + roll / 2);
          path.AddArc(x, y, roll, roll, 180, 180);
          path.AddLine(x + roll, y + roll / 2, x + roll, y + height - 1.5f * roll);
          path.StartFigure();
          path.AddArc(x, y + height - 2 * roll, roll, roll, 0, -180);
        }
        else
        {
          path.AddArc(x + 0.5f * roll, y + height - 1.75f * roll, roll / 2, roll / 2, 180, -180);
          path.AddArc(x, y + height - 2 * roll, roll, roll, 0, -90);
          path.CloseFigure();
        }
        break;
      // Case 3 reflects case 2 left to right, so the pieces sit near the bottom-left corner and
      // along the right edge. Its part 2 consists of the two arcs alone.
      case 3:
        if (part == 0)
        {
          path.AddArc(x, y + height - roll, roll, roll, 180, 90);
          path.AddLine(x + roll / 2, y + height - roll, x + width - roll / 2, y + height - roll);
          path.AddArc(x + width - roll, y + height - 2 * roll, roll, roll, 90, -180);
          path.AddLine(x + width - roll / 2, y + height - 2 * roll, x + width - roll / 2, y + height - 1.5f * roll);
          path.AddArc(x + width - roll, y + height - 1.75f * roll, roll / 2, roll / 2, 0, 180);
          path.AddLine(x + width - roll, y + roll, x + roll / 2, y + roll);
          path.AddArc(x, y + roll, roll, roll, 270, -90);
          path.AddLine(x, y + 1.5f * roll, x, y + height - roll / 2);
        }
        else if (part == 1)
        {
          path.AddArc(x + 0.5f * roll, y + height - 0.75f * roll, roll / 2, roll / 2, 180, 180);
          path.StartFigure();
          path.AddLine(x + roll, y + height - roll / 2, x + roll, y + height - roll);
          path.AddLine(x + roll, y + height - roll, x + roll / 2, y + height - roll);
          path.AddLine(x + roll / 2, y + height - roll, x + roll / 2, y + height - roll / 2);
        }
        else if (part == 2)
        {
          path.AddArc(x + roll / 2, y + height - 0.75f * roll, roll / 2, roll / 2, 180, 180);
          path.AddArc(x, y + height - roll, roll, roll, 0, 270);
        }
        else if (part == 3)
        {
          path.AddLine(x + width, y + height - 1.5f * roll, x + width, y + roll / 2);
          path.AddArc(x + width - roll, y, roll, roll, 0, -180);
          path.AddLine(x + width - roll, y + roll / 2, x + width - roll, y + height - 1.5f * roll);
          path.StartFigure();
          path.AddArc(x + width - roll, y + height - 2 * roll, roll, roll, 180, 180);
        }
        else
        {
          path.AddArc(x + width - roll, y + height - 1.75f * roll, roll / 2, roll / 2, 0, 180);
          path.AddArc(x + width - roll, y + height - 2 * roll, roll, roll, 180, 90);
          path.CloseFigure();
        }
        break;
      // Case 4 reflects case 1 left to right: the corner pieces sit at the top-left and the long
      // curl runs down the right edge. As in case 3, part 2 consists of only two arcs.
      case 4:
        if (part == 0)
        {
          path.AddArc(x, y, roll, roll, 180, -90);
          path.AddLine(x + roll / 2, y + roll, x + width - roll / 2, y + roll);
          path.AddArc(x + width - roll, y + roll, roll, roll, 270, 180);
          path.AddLine(x + width - roll / 2, y + 2 * roll, x + width - roll / 2, y + 1.5f * roll);
          path.AddArc(x + width - roll, y + 1.25f * roll, roll / 2, roll / 2, 0, -180);
          path.AddLine(x + width - roll, y + height - roll, x + roll / 2, y + height - roll);
          path.AddArc(x, y + height - 2 * roll, roll, roll, 90, 90);
          path.AddLine(x, y + height - 1.5f * roll, x, y + roll / 2);
        }
        else if (part == 1)
        {
          path.AddArc(x + 0.5f * roll, y + 0.25f * roll, roll / 2, roll / 2, 180, -180);
          path.StartFigure();
          path.AddLine(x + roll, y + roll / 2, x + roll, y + roll);
          path.AddLine(x + roll, y + roll, x + roll / 2, y + roll);
          path.AddLine(x + roll / 2, y + roll, x + roll / 2, y + roll / 2);
        }
        else if (part == 2)
        {
          path.AddArc(x + roll / 2, y + 0.25f * roll, roll / 2, roll / 2, 180, -180);
          path.AddArc(x, y, roll, roll, 0, -270);
        }
        else if (part == 3)
        {
          path.AddLine(x + width, y + 1.5f * roll, x + width, y + height - roll / 2);
          path.AddArc(x + width - roll, y + height - roll, roll, roll, 0, 180);
          path.AddLine(x + width - roll, y + height - roll / 2, x + width - roll, y + 1.5f * roll);
          path.StartFigure();
          path.AddArc(x + width - roll, y + roll, roll, roll, 180, -180);
        }
        else
        {
          path.AddArc(x + width - roll, y + 1.25f * roll, roll / 2, roll / 2, 0, -180);
          path.AddArc(x + width - roll, y + roll, roll, roll, 180, -90);
          path.CloseFigure();
        }
        break;
    }
    // The override calls this builder five times per paint, so roll is recomputed for each piece.
    return path;
  }
}

/*
 * Builds the closed outline of a rectangle with some corners cut off diagonally, and returns it as
 * a GraphicsPath that the caller then owns. ShapeData.armr sets the cut lengths. When it is null,
 * each cut is 16 percent of the shorter side. Otherwise the first one or two entries of armr.mmn
 * give two separate cut lengths. ShapeData.arme picks which corners take which cut: values 1 and 4
 * give one layout, and 2 and 3 give the mirrored one. Depending on which cuts are nonzero, the
 * result is a six-point outline, an eight-point outline or a plain rectangle.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ChamferedShape : ShapePainter2 {
  internal ChamferedShape(RenderContext2 context, float x, float y, ShapeStyle5 style) : base(context, x, y, style) { }
  internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds) {
    // cornerA and cornerB are cut lengths in the same units as bounds. Each stays 0 until a branch
    // below sets it, and a cut of 0 leaves that pair of corners square.
    float cornerA = 0, cornerB = 0;
    // pts holds the six vertices used when only one pair of corners is cut, and ptsd holds the
    // eight used when all four are cut. Both start at (0,0), and if arme is not 1 to 4 no case
    // fills them, so every vertex stays there.
    PointF[] pts = new PointF[6], ptsd = new PointF[8];
    GraphicsPath gp = new GraphicsPath();
    if (ShapeData.armr == null) {
      // The default cut for a 100 by 60 box is 0.16 × 60 = 9.6 on each cut corner.
      cornerA = Math.Min(bounds.Width, bounds.Height) * 0.16f;
      // Values 1 and 4 cut the two top corners, and 2 and 3 cut the two bottom corners. Every
      // vertex is absolute, built from bounds.X, bounds.Y, bounds.Right and bounds.Bottom.
      switch (ShapeData.arme) {
        case 1:
          pts[0] = new PointF(cornerA + bounds.X, bounds.Y);
          pts[1] = new PointF(bounds.Right - cornerA, bounds.Y);
          pts[2] = new PointF(bounds.Right, cornerA + bounds.Y);
          pts[3] = new PointF(bounds.Right, bounds.Bottom);
          pts[4] = new PointF(bounds.X, bounds.Bottom);
          pts[5] = new PointF(bounds.X, cornerA + bounds.Y);
          break;
        case 2:
          pts[0] = new PointF(bounds.X, bounds.Y);
          pts[1] = new PointF(bounds.Right, bounds.Y);
          pts[2] = new PointF(bounds.Right, bounds.Bottom - cornerA);
          pts[3] = new PointF(bounds.Right - cornerA, bounds.Bottom);
          pts[4] = new PointF(cornerA + bounds.X, bounds.Bottom);
          pts[5] = new PointF(bounds.X, bounds.Bottom - cornerA);
          break;
        case 3:
          pts[0] = new PointF(bounds.X, bounds.Y);
          pts[1] = new PointF(bounds.Right, bounds.Y);
          pts[2] = new PointF(bounds.Right, bounds.Bottom - cornerA);
          pts[3] = new PointF(bounds.Right - cornerA, bounds.Bottom);
          pts[4] = new PointF(cornerA + bounds.X, bounds.Bottom);
          pts[5] = new PointF(bounds.X, bounds.Bottom - cornerA);
          break;
        case 4:
          pts[0] = new PointF(cornerA + bounds.X, bounds.Y);
          pts[1] = new PointF(bounds.Right - cornerA, bounds.Y);
          pts[2] = new PointF(bounds.Right, cornerA + bounds.Y);
          pts[3] = new PointF(bounds.Right, bounds.Bottom);
          pts[4] = new PointF(bounds.X, bounds.Bottom);
          pts[5] = new PointF(bounds.X, cornerA + bounds.Y);
          break;
      }
      // The six segments run clockwise on screen from the start of the top edge back to it, so
      // consecutive segments share endpoints and form one connected outline.
      gp.AddLine(pts[0], pts[1]);
      gp.AddLine(pts[1], pts[2]);
      gp.AddLine(pts[2], pts[3]);
      gp.AddLine(pts[3], pts[4]);
      gp.AddLine(pts[4], pts[5]);
      gp.AddLine(pts[5], pts[0]);
    } else {
      // Adjustment values are in 1/100000 of the shorter side, so 50000 on a 100 by 60 box gives a
      // cut of 30. When the list holds only one entry, cornerB stays 0.
      if (ShapeData.armr.mmn.Count > 0) {
        cornerA = Math.Min(bounds.Width, bounds.Height) * Convert.ToSingle(ShapeData.armr.mmn[0]) / 100000;
        cornerB = ShapeData.armr.mmn.Count > 1 ? Math.Min(bounds.Width, bounds.Height) * Convert.ToSingle(ShapeData.armr.mmn[1]) / 100000 : 0f;
      } else {
        // An empty list leaves both cuts at 0, which falls through to the plain rectangle branch
        // below.
        cornerA = 0f;
        cornerB = 0f;
      }
      // Only the first cut is set, so the same corners as in the null-armr branch are cut, now by
      // cornerA.
      if (cornerA != 0f && cornerB == 0f) {
        switch (ShapeData.arme) {
          case 1:
            pts[0] = new PointF(cornerA + bounds.X, bounds.Y);
            pts[1] = new PointF(bounds.Right - cornerA, bounds.Y);
            pts[2] = new PointF(bounds.Right, cornerA + bounds.Y);
            pts[3] = new PointF(bounds.Right, bounds.Bottom);
            pts[4] = new PointF(bounds.X, bounds.Bottom);
            pts[5] = new PointF(bounds.X, cornerA + bounds.Y);
            break;
          case 2:
            pts[0] = new PointF(bounds.X, bounds.Y);
            pts[1] = new PointF(bounds.Right, bounds.Y);
            pts[2] = new PointF(bounds.Right, bounds.Bottom - cornerA);
            pts[3] = new PointF(bounds.Right - cornerA, bounds.Bottom);
            pts[4] = new PointF(cornerA + bounds.X, bounds.Bottom);
            pts[5] = new PointF(bounds.X, bounds.Bottom - cornerA);
            break;
          case 3:
            pts[0] = new PointF(bounds.X, bounds.Y);
            pts[1] = new PointF(bounds.Right, bounds.Y);
            pts[2] = new PointF(bounds.Right, bounds.Bottom - cornerA);
            pts[3] = new PointF(bounds.Right - cornerA, bounds.Bottom);
            pts[4] = new PointF(cornerA + bounds.X, bounds.Bottom);
            pts[5] = new PointF(bounds.X, bounds.Bottom - cornerA);
            break;
          case 4:
            pts[0] = new PointF(cornerA + bounds.X, bounds.Y);
            pts[1] = new PointF(bounds.Right - cornerA, bounds.Y);
            pts[2] = new PointF(bounds.Right, cornerA + bounds.Y);
            pts[3] = new PointF(bounds.Right, bounds.Bottom);
            pts[4] = new PointF(bounds.X, bounds.Bottom);
            pts[5] = new PointF(bounds.X, cornerA + bounds.Y);
            break;
        }
        gp.AddLine(pts[0], pts[1]);
        gp.AddLine(pts[1], pts[2]);
        gp.AddLine(pts[2], pts[3]);
        gp.AddLine(pts[3], pts[4]);
        gp.AddLine(pts[4], pts[5]);
        gp.AddLine(pts[5], pts[0]);
      } else if (cornerA == 0f && cornerB != 0f) {
        switch (ShapeData.arme) {
          case 1:
            pts[0] = new PointF(bounds.X, bounds.Y);
            pts[1] = new PointF(bounds.Right, bounds.Y);
            pts[2] = new PointF(bounds.Right, bounds.Bottom - cornerB);
            pts[3] = new PointF(bounds.Right - cornerB, bounds.Bottom);
            pts[4] = new PointF(cornerB + bounds.X, bounds.Bottom);
            pts[5] = new PointF(bounds.X, bounds.Bottom - cornerB);
            break;
          case 2:
            pts[0] = new PointF(cornerB + bounds.X, bounds.Y);
            pts[1] = new PointF(bounds.Right - cornerB, bounds.Y);
            pts[2] = new PointF(bounds.Right, cornerB + bounds.Y);
            pts[3] = new PointF(bounds.Right, bounds.Bottom);
            pts[4] = new PointF(bounds.X, bounds.Bottom);
            pts[5] = new PointF(bounds.X, cornerB + bounds.Y);
            break;
          case 3:
            pts[0] = new PointF(cornerB + bounds.X, bounds.Y);
            pts[1] = new PointF(bounds.Right - cornerB, bounds.Y);
            pts[2] = new PointF(bounds.Right, cornerB + bounds.Y);
            pts[3] = new PointF(bounds.Right, bounds.Bottom);
            pts[4] = new PointF(bounds.X, bounds.Bottom);
            pts[5] = new PointF(bounds.X, cornerB + bounds.Y);
            break;
          case 4:
            pts[0] = new PointF(bounds.X, bounds.Y);
            pts[1] = new PointF(bounds.Right, bounds.Y);
            pts[2] = new PointF(bounds.Right, bounds.Bottom - cornerB);
            pts[3] = new PointF(bounds.Right - cornerB, bounds.Bottom);
            pts[4] = new PointF(cornerB + bounds.X, bounds.Bottom);
            pts[5] = new PointF(bounds.X, bounds.Bottom - cornerB);
            break;
        }
        gp.AddLine(pts[0], pts[1]);
        gp.AddLine(pts[1], pts[2]);
        gp.AddLine(pts[2], pts[3]);
        gp.AddLine(pts[3], pts[4]);
        gp.AddLine(pts[4], pts[5]);
        gp.AddLine(pts[5], pts[0]);
      } else if (cornerA == 0f) {
        gp.AddRectangle(bounds);
      } else {
        // Both cuts are set, so all four corners are cut. Under arme 1 and 4, cornerA cuts the top
        // pair and cornerB the bottom pair; under 2 and 3 the roles reverse. For example, a 100 by
        // 60 box at (0,0) with entries 50000 and 25000 gives cornerA 30 and cornerB 15. Under arme
        // 1, the top edge then runs from x 30 to 70 and the bottom edge from x 15 to 85.
        switch (ShapeData.arme) {
          case 1:
            ptsd[0] = new PointF(cornerA + bounds.X, bounds.Y);
            ptsd[1] = new PointF((bounds.Right - cornerA), bounds.Y);
            ptsd[2] = new PointF(bounds.Right, cornerA + bounds.Y);
            ptsd[3] = new PointF(bounds.Right, bounds.Bottom - cornerB);
            ptsd[4] = new PointF((bounds.Right - cornerB), bounds.Bottom);
            ptsd[5] = new PointF(cornerB + bounds.X, bounds.Bottom);
            ptsd[6] = new PointF(bounds.X, (bounds.Bottom - cornerB));
            ptsd[7] = new PointF(bounds.X, cornerA + bounds.Y);
            break;
          case 2:
            ptsd[0] = new PointF(cornerB + bounds.X, bounds.Y);
            ptsd[1] = new PointF((bounds.Right - cornerB), bounds.Y);
            ptsd[2] = new PointF(bounds.Right, cornerB + bounds.Y);
            ptsd[3] = new PointF(bounds.Right, bounds.Bottom - cornerA);
            ptsd[4] = new PointF((bounds.Right - cornerA), bounds.Bottom);
            ptsd[5] = new PointF(cornerA + bounds.X, bounds.Bottom);
            ptsd[6] = new PointF(bounds.X, (bounds.Bottom - cornerA));
            ptsd[7] = new PointF(bounds.X, cornerB + bounds.Y);
            break;
          case 3:
            ptsd[0] = new PointF(cornerB + bounds.X, bounds.Y);
            ptsd[1] = new PointF((bounds.Right - cornerB), bounds.Y);
            ptsd[2] = new PointF(bounds.Right, cornerB + bounds.Y);
            ptsd[3] = new PointF(bounds.Right, bounds.Bottom - cornerA);
            ptsd[4] = new PointF((bounds.Right - cornerA), bounds.Bottom);
            ptsd[5] = new PointF(cornerA + bounds.X, bounds.Bottom);
            ptsd[6] = new PointF(bounds.X, (bounds.Bottom - cornerA));
            ptsd[7] = new PointF(bounds.X, cornerB + bounds.Y);
            break;
          case 4:
            ptsd[0] = new PointF(cornerA + bounds.X, bounds.Y);
            ptsd[1] = new PointF((bounds.Right - cornerA), bounds.Y);
            ptsd[2] = new PointF(bounds.Right, cornerA + bounds.Y);
            ptsd[3] = new PointF(bounds.Right, bounds.Bottom - cornerB);
            ptsd[4] = new PointF((bounds.Right - cornerB), bounds.Bottom);
            ptsd[5] = new PointF(cornerB + bounds.X, bounds.Bottom);
            ptsd[6] = new PointF(bounds.X, (bounds.Bottom - cornerB));
            ptsd[7] = new PointF(bounds.X, cornerA + bounds.Y);
            break;
        }
        // The eight segments walk from the top edge round the right, bottom and left sides and
        // back to ptsd[0].
        gp.AddLine(ptsd[0], ptsd[1]);
        gp.AddLine(ptsd[1], ptsd[2]);
        gp.AddLine(ptsd[2], ptsd[3]);
        gp.AddLine(ptsd[3], ptsd[4]);
        gp.AddLine(ptsd[4], ptsd[5]);
        gp.AddLine(ptsd[5], ptsd[6]);
        gp.AddLine(ptsd[6], ptsd[7]);
        gp.AddLine(ptsd[7], ptsd[0]);
      }
    }
    // CloseFigure marks the current figure as closed, so fills and pen joins treat the last vertex
    // as joined to the first. In the rectangle case, AddRectangle has already added a closed
    // figure.
    gp.CloseFigure();
    return gp;
  }
}

/*
 * Builds the outline of a bent arrow inside a rectangle: a leg runs along one side edge, turns
 * through a rounded corner and ends in a triangular head at the opposite side. Four sizes taken
 * from the shorter side set the leg thickness, the head's half-height, the head length and the
 * corner radius. The value of hex.arme picks which of four mirrored layouts is traced, and the
 * overridden method returns a new GraphicsPath on each call.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class CornerTabShape : ShapePainter2
{
  internal CornerTabShape(RenderContext2 context, float x, float y, ShapeStyle5 style)
    : base(context, x, y, style)
  {
  }

  internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
  {
    float left = bounds.X;
    float top = bounds.Y;
    float width = bounds.Width;
    float height = bounds.Height;
    // All four sizes scale with the shorter side, so a wide or tall box keeps the arrow's
    // proportions instead of stretching them.
    float minSide = Math.Min(width, height);
    float adj1;
    float adj2;
    float adj3;
    float adj4;
    // With no stored values, or fewer than four, the defaults apply; for minSide 100 they give
    // thickness 23.83, head half-height 25, head length 25 and radius 43.75.
    if (this.hex.armr == null)
    {
      adj1 = minSide * 0.2383f;
      adj2 = minSide * 0.25f;
      adj3 = minSide * 0.25f;
      adj4 = minSide * 0.4375f;
    }
    else if (this.hex.armr.mmn.Count <= 3)
    {
      adj1 = minSide * 0.2383f;
      adj2 = minSide * 0.25f;
      adj3 = minSide * 0.25f;
      adj4 = minSide * 0.4375f;
    }
    else
    {
      // A list of at least four entries is read at indexes 0 to 3. Each is a
      // fraction of the shorter side scaled by 100000.
      adj1 = minSide * (Convert.ToSingle(this.hex.armr.mmn[0]) / 100000f);
      adj2 = minSide * Convert.ToSingle(this.hex.armr.mmn[1]) / 100000f;
      adj3 = minSide * Convert.ToSingle(this.hex.armr.mmn[2]) / 100000f;
      adj4 = minSide * Convert.ToSingle(this.hex.armr.mmn[3]) / 100000f;
    }
    float thickness = adj1;
    float radius = adj4;
    float headLength = adj3;
    float headHalf = adj2;
    float outerRadius = radius;
    // With the defaults at minSide 100, the inner bend radius is 43.75 - 23.83 = 19.92.
    float innerRadius = radius - thickness;
    // This is the distance from the head's outer edge to the shaft's near edge, which centres the
    // shaft on the head's midline at headHalf; with the defaults it is 25 - 23.83 / 2 = 13.085.
    float shaftTop = headHalf - thickness / 2f;
    GraphicsPath graphicsPath = new GraphicsPath();
    // Values 1 to 4 choose the layout; any other value adds no segments, so the path stays empty.
    switch (this.hex.arme)
    {
      // The head is at the top right and points right, with the leg running down the left edge to
      // the bottom; the outer arc sweeps from the left side (180) up to the top (270).
      case 1:
        graphicsPath.AddArc(left, top + shaftTop, 2f * outerRadius, 2f * outerRadius, 180f, 90f);
        graphicsPath.AddLine(left + radius, top + shaftTop, left + (width - headLength), top + shaftTop);
        graphicsPath.AddLine(left + (width - headLength), top + shaftTop, left + (width - headLength), top);
        graphicsPath.AddLine(left + (width - headLength), top, left + width, top + headHalf);
        graphicsPath.AddLine(left + width, top + headHalf, left + (width - headLength), top + 2f * headHalf);
        // This line starts lower than the previous one ended; GraphicsPath joins consecutive
        // segments of an open figure with a straight line, and that line forms the back edge of
        // the head below the shaft.
        graphicsPath.AddLine(left + (width - headLength), top + headHalf + thickness / 2f, left + radius, top + 2f * headHalf - shaftTop);
        // The negative sweep traces the inner arc from its top back to its left side, so the
        // outline keeps one direction of travel around the shape.
        graphicsPath.AddArc(left + thickness, top + headHalf + thickness / 2f, 2f * innerRadius, 2f * innerRadius, 270f, -90f);
        // This is the bottom end of the leg; CloseFigure later draws the leg's outer edge back up
        // to the first arc's start.
        graphicsPath.AddLine(left + thickness, top + height, left, top + height);
        break;
      // This mirrors case 1 vertically: the head is at the bottom right and the leg runs up the
      // left edge to the top.
      case 2:
        graphicsPath.AddArc(left, top + height - shaftTop - 2f * outerRadius, 2f * outerRadius, 2f * outerRadius, 180f, -90f);
        graphicsPath.AddLine(left + radius, top + height - shaftTop, left + (width - headLength), top + height - shaftTop);
        graphicsPath.AddLine(left + (width - headLength), top + height - shaftTop, left + (width - headLength), top + height);
        graphicsPath.AddLine(left + (width - headLength), top + height, left + width, top + height - headHalf);
        graphicsPath.AddLine(left + width, top + height - headHalf, left + (width - headLength), top + height - 2f * headHalf);
        graphicsPath.AddLine(left + (width - headLength), top + height - thickness - shaftTop, left + radius, top + height - thickness - shaftTop);
        graphicsPath.AddArc(left + thickness, top + height - thickness - shaftTop - 2f * innerRadius, 2f * innerRadius, 2f * innerRadius, 90f, 90f);
        graphicsPath.AddLine(left + thickness, top, left, top);
        break;
      // The head is at the bottom left and points left, with the leg running up the right edge to
      // the top.
      case 3:
        graphicsPath.AddArc(left + width - 2f * outerRadius, top + height - shaftTop - 2f * outerRadius, 2f * outerRadius, 2f * outerRadius, 0.0f, 90f);
        graphicsPath.AddLine(left + width - radius, top + height - shaftTop, left + headLength, top + height - shaftTop);
        graphicsPath.AddLine(left + headLength, top + height - shaftTop, left + headLength, top + height);
        graphicsPath.AddLine(left + headLength, top + height, left, top + height - headHalf);
        graphicsPath.AddLine(left, top + height - headHalf, left + headLength, top + height - 2f * headHalf);
        graphicsPath.AddLine(left + headLength, top + height - thickness - shaftTop, left + width - radius, top + height - thickness - shaftTop);
        graphicsPath.AddArc(left + width - thickness - 2f * innerRadius, top + height - thickness - shaftTop - 2f * innerRadius, 2f * innerRadius, 2f * innerRadius, 90f, -90f);
        graphicsPath.AddLine(left + width - thickness, top, left + width, top);
        break;
      // The head is at the top left and points left, with the leg running down the right edge to
      // the bottom.
      case 4:
        graphicsPath.AddArc(left + width - 2f * outerRadius, top + shaftTop, 2f * outerRadius, 2f * outerRadius, 0.0f, -90f);
        graphicsPath.AddLine(left + width - radius, top + shaftTop, left + headLength, top + shaftTop);
        graphicsPath.AddLine(left + headLength, top + shaftTop, left + headLength, top);
        graphicsPath.AddLine(left + headLength, top, left, top + headHalf);
        graphicsPath.AddLine(left, top + headHalf, left + headLength, top + 2f * headHalf);
        graphicsPath.AddLine(left + headLength, top + thickness + shaftTop, left + width - radius, top + thickness + shaftTop);
        graphicsPath.AddArc(left + width - thickness - 2f * innerRadius, top + thickness + shaftTop, 2f * innerRadius, 2f * innerRadius, 270f, 90f);
        graphicsPath.AddLine(left + width - thickness, top + height, left + width, top + height);
        break;
    }
    graphicsPath.CloseFigure();
    return graphicsPath;
  }
}

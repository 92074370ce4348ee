/*
 * Draws a brace-like outline inside the element's bounds: two vertical runs joined by
 * quarter-ellipse arcs, with a tip between them at a height set by the middle value. Draw takes
 * the arc radius and tip height from the element's adjust values and picks the mirror direction
 * from FlipKind. It fills the closed path if a fill is set and strokes the arcs and lines if a
 * line is set. It then lays out content and restores the smoothing mode it changed.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class BracketPainter : ShapeElement
{
      internal BracketPainter(RenderContext context, float x, float y, ShapeStyle3 style)
      : base(context, x, y, style)
    {
    }

      internal override void Draw()
    {
        float left = this.positionX;
        float top = this.positionY;
        float width = element.GetBounds().Width;
        float height = element.GetBounds().Height;

        // The caller's smoothing mode is saved so it can be put back at the end, after
        // anti-aliasing is forced for the curves.
        SmoothingMode previousMode = graphics.GetSmoothingMode();

        graphics.SetSmoothingMode(SmoothingMode.AntiAlias);

        // The pen is created before the switch, even when no line ends up being drawn.
        Pen pen = ShapeGeometry2.CreatePen(element.GetLine());
        float radius = 0;
        float middle = 0;

        // Index 1 is read only when the list holds a second value; otherwise the middle point
        // sits at half the height.
        if (element.Geometry != null && element.Geometry.AdjustValues.Count > 0)
        {
            // Both values scale with the height alone; the width only sets the horizontal span of
            // each arc. For example, a height of 200 and a second value of 50000 give a middle of
            // 100.
            radius = height * Convert.ToSingle(element.Geometry.AdjustValues[0]) / 209999.98f;
            middle = element.Geometry.AdjustValues.Count > 1
                ? height * Convert.ToSingle(element.Geometry.AdjustValues[1]) / 100000f
                : (3 * height) / 6;
        }
        else
        {
            // With no adjust values, a height of 70 gives a radius of 2 and a middle of 35.
            radius = height / 35;
            middle = (3 * height) / 6;
        }

        // Only kinds 1 to 4 draw anything; any other value skips straight to layout and restoring
        // the smoothing mode.
        switch (element.FlipKind)
        {
            // Kinds 1 and 2 draw the same shape: the ends sit at x = left, the straight runs at
            // left + width/2 and the tip at left + width.
            case 1:
            case 2:
                if (!element.GetFill().IsEmpty())
                {
                    GraphicsPath path = new GraphicsPath();
                    path.AddArc(left - (width / 2), top, width, 2 * radius, 270, 90);
                    path.AddLine(left + (width / 2), top + radius, left + (width / 2), top + middle - radius);
                    path.AddArc(left + (width / 2), (top + middle) - (2 * radius), width, 2 * radius, 180, -90);
                    path.AddArc(left + (width / 2), top + middle, width, 2 * radius, 270, -90);
                    path.AddLine(left + (width / 2), (top + middle) + radius, left + (width / 2), (top + height) - radius);
                    path.AddArc(left - (width / 2), top + height - (2 * radius), width, 2 * radius, 0, 90);
                    // Closing adds a straight edge from the bottom end back to the top end, so the
                    // fill covers the area between the brace and that edge; the stroke below never
                    // draws it.
                    path.CloseFigure();
                    Brush brush = ShapeGeometry2.CreatePathBrush(element.GetFill(), path);
                    graphics.FillPath(brush, path);
                }
                // The stroke comes after the fill so the outline stays on top of it.
                if (!element.GetLine().IsEmpty())
                {
                    graphics.DrawArc(pen, left - (width / 2), top, width, 2 * radius, 270, 90);
                    graphics.DrawArc(pen, left + (width / 2), (top + middle) - (2 * radius), width, 2 * radius, 180, -90);
                    graphics.DrawArc(pen, left + (width / 2), top + middle, width, 2 * radius, 270, -90);
                    graphics.DrawArc(pen, left - (width / 2), (top + height) - (2 * radius), width, 2 * radius, 0, 90);
                    graphics.DrawLine(pen, left + (width / 2), top + radius, left + (width / 2), (top + middle) - radius);
                    graphics.DrawLine(pen, left + (width / 2), top + middle + radius, left + (width / 2), top + height - radius);
                }
                break;
            // Mirror of kinds 1 and 2: the ends sit at left + width and the tip at x = left.
            case 3:
            case 4:
                if (!element.GetFill().IsEmpty())
                {
                    GraphicsPath path = new GraphicsPath();
                    path.AddArc(left + (width / 2), top, width, 2 * radius, 270, -90);
                    path.AddLine(left + (width / 2), top + radius, left + (width / 2), top + middle - radius);
                    path.AddArc(left - (width / 2), top + middle - (2 * radius), width, 2 * radius, 0, 90);
                    path.AddArc(left - (width / 2), top + middle, width, 2 * radius, 270, 90);
                    path.AddLine(left + (width / 2), top + middle + radius, left + (width / 2), top + height - radius);
                    path.AddArc(left + (width / 2), top + height - (2 * radius), width, 2 * radius, 180, -90);
                    path.CloseFigure();

                    Brush brush = ShapeGeometry2.CreatePathBrush(element.GetFill(), path);
                    graphics.FillPath(brush, path);
                }
                if (!element.GetLine().IsEmpty())
                {
                    graphics.DrawArc(pen, left + (width / 2), top, width, 2 * radius, 270, -90);
                    graphics.DrawArc(pen, left - (width / 2), (top + middle) - (2 * radius), width, 2 * radius, 0, 90);
                    graphics.DrawArc(pen, left - (width / 2), top + middle, width, 2 * radius, 270, 90);
                    graphics.DrawArc(pen, left + (width / 2), (top + height) - (2 * radius), width, 2 * radius, 180, -90);
                    graphics.DrawLine(pen, left + (width / 2), top + radius, left + (width / 2), (top + middle) - radius);
                    graphics.DrawLine(pen, left + (width / 2), top + middle + radius, left + (width / 2), top + height - radius);
                }
                break;
        }

        // Content is laid out while anti-aliasing is still on; the saved mode is restored only
        // afterwards.
        base.LayoutContent();
        graphics.SetSmoothingMode(previousMode);
    }
}

/*
 * Builds the outline path of an X-shaped cross inside a bounds rectangle, placed at OriginX and
 * OriginY. Bar thickness defaults to a fraction of the shorter side, and the first value in
 * hex.armr.mmn replaces it when present. A thickness of zero or less yields two bare diagonal
 * strokes. Any other thickness yields one closed twelve-point polygon that traces both crossed
 * bars.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class CrossShape3 : ShapePainter2 {
    internal CrossShape3(RenderContext2 context, float x, float y, ShapeStyle5 style) : base(context, x, y, style) {
    }

    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds) {
        GraphicsPath graphicsPath = new GraphicsPath();
        // Angle of the top-left to bottom-right diagonal from the horizontal. The degree round
        // trip returns the same radians, so a 100 by 100 box gives 45 degrees (about 0.785).
        float angle = (float)AngleConversion.DegreesToRadians(AngleConversion.RadiansToDegrees(Math.Atan((double)(bounds.Height / bounds.Width))));
        var points = new PointF[12];
        // Default bar thickness is about 24 percent of the shorter side, which is 24.153 for a 100
        // by 100 box.
        float thickness = Math.Min(bounds.Width, bounds.Height) * 0.24153f;

        if (hex.armr != null)
        {
            if (hex.armr.mmn.Count > 0)
            {
                // The value is read in units of 1/100000 of the shorter side, so 50000 on a 100 by
                // 60 box gives a thickness of 30. Zero or a negative value sends the method to the
                // line-only branch below.
                thickness = Math.Min(bounds.Width, bounds.Height) * Convert.ToSingle(hex.armr.mmn[0]) / 100000f;
            }
        }

        if (thickness <= 0)
        {
            // These are the corners of an inner box inset 24 percent from each edge. The two
            // diagonals are added as separate figures, so they stroke as lines and enclose no area
            // to fill.
            points[0] = new PointF(0.24f * bounds.Width + OriginX, 0.24f * bounds.Height + OriginY);
            points[1] = new PointF(bounds.Width * 0.76f + OriginX, bounds.Height * 0.24f + OriginY);
            points[2] = new PointF(0.76f * bounds.Width + OriginX, bounds.Height * 0.76f + OriginY);
            points[3] = new PointF(0.24f * bounds.Width + OriginX, bounds.Height * 0.76f + OriginY);
            graphicsPath.AddLine(points[0], points[2]);
            graphicsPath.StartFigure();
            graphicsPath.AddLine(points[1], points[3]);
            graphicsPath.StartFigure();
            return graphicsPath;
        }

        float offsetX = 0f;
        float offsetY = 0f;
        float halfThickness = 0f;
        halfThickness = thickness / 2f;
        // offsetX and offsetY move a point half a thickness perpendicular to the diagonal. At 45
        // degrees with thickness 24.153, both are about 8.54.
        offsetX = (float)(halfThickness * Math.Sin((double)angle));
        offsetY = (float)(halfThickness * Math.Cos((double)angle));
        float insetX = 0.24f * bounds.Width;
        float insetY = 0.24f * bounds.Height;
        // These are where a bar edge crosses the vertical and horizontal centre lines:
        // half/cos(angle) and half/sin(angle). Each is about 17.08 in the 45 degree example, and
        // they set the four notches where the bars meet.
        float verticalReach = halfThickness / (float)Math.Cos((double)angle);
        float horizontalReach = halfThickness / (float)Math.Sin((double)angle);
        // Points run clockwise from the upper corner of the top-left bar end, alternating between
        // bar-end corners and centre notches. The twelve segments therefore trace a single
        // outline.
        points[0] = new PointF(OriginX + offsetX + insetX, OriginY + insetY - offsetY);
        points[1] = new PointF(OriginX + bounds.Width / 2f, OriginY + bounds.Height / 2f - verticalReach);
        points[2] = new PointF(OriginX + bounds.Width - insetX - offsetX, OriginY + insetY - offsetY);
        points[3] = new PointF(OriginX + bounds.Width - insetX + offsetX, OriginY + insetY + offsetY);
        points[4] = new PointF(OriginX + bounds.Width / 2f + horizontalReach, OriginY + bounds.Height / 2f);
        points[5] = new PointF(OriginX + bounds.Width - insetX + offsetX, OriginY + bounds.Height - (insetY + offsetY));
        points[6] = new PointF(OriginX + bounds.Width - insetX - offsetX, OriginY + bounds.Height - (insetY - offsetY));
        points[7] = new PointF(OriginX + bounds.Width / 2f, OriginY + bounds.Height / 2f + verticalReach);
        points[8] = new PointF(OriginX + insetX + offsetX, OriginY + bounds.Height - (insetY - offsetY));
        points[9] = new PointF(OriginX + insetX - offsetX, OriginY + bounds.Height - (insetY + offsetY));
        points[10] = new PointF(OriginX + bounds.Width / 2f - horizontalReach, OriginY + bounds.Height / 2f);
        points[11] = new PointF(OriginX + insetX - offsetX, OriginY + insetY + offsetY);
        graphicsPath.AddLine(points[0], points[1]);
        graphicsPath.AddLine(points[1], points[2]);
        graphicsPath.AddLine(points[2], points[3]);
        graphicsPath.AddLine(points[3], points[4]);
        graphicsPath.AddLine(points[4], points[5]);
        graphicsPath.AddLine(points[5], points[6]);
        graphicsPath.AddLine(points[6], points[7]);
        graphicsPath.AddLine(points[7], points[8]);
        graphicsPath.AddLine(points[8], points[9]);
        graphicsPath.AddLine(points[9], points[10]);
        graphicsPath.AddLine(points[10], points[11]);
        graphicsPath.AddLine(points[11], points[0]);
        graphicsPath.CloseFigure();
        return graphicsPath;
    }
}

/*
 * Builds a closed eleven-point polygon inside the frame given by geg, geh and ShapeState.aswi().
 * The polygon is a full-width rectangular box joined to a narrower shaft and an arrowhead that
 * points away from the box. Four proportions come from ShapeState.asvn.aksh or from defaults.
 * ShapeState.asva chooses between the box at the top with the tip pointing down and the box at the
 * bottom with the tip pointing up.
 */
using System;
using System.Linq;

internal class CanGeometry : ShapeBase2
{
    internal CanGeometry(RenderContext context, float x, float y, ShapeStyle style)
      : base(context, x, y, style)
    {
    }

    internal override System.Drawing.Drawing2D.GraphicsPath __n5feceb66ffc86f38d952786c(
      System.Drawing.RectangleF bounds)
    {
        float left = geg;
        float top = geh;
        float width = ShapeState.aswi().Width;
        float height = ShapeState.aswi().Height;
        float shaftWidth = 0.0f;
        float headWidth = 0.0f;
        float headLength = 0.0f;
        float shaftLength = 0.0f;
        float minSide = Math.Min(width, height);
        // Defaults apply unless there are at least four adjust values: the first three become a
        // quarter of the shorter side and the fourth becomes 0.66019 of the height.
        if (ShapeState.asvn == null || ShapeState.asvn.aksh.Count <= 3)
        {
            shaftWidth = minSide * 0.25f;
            headWidth = minSide * 0.25f;
            headLength = minSide * 0.25f;
            shaftLength = height * 0.66019f;
        }
        else
        {
            // Adjust values are in 1/100000 units, so aksh[0] of 25000 with a shorter side of 200
            // gives a shaftWidth of 50.
            shaftWidth = minSide * (Convert.ToSingle(ShapeState.asvn.aksh[0]) / 100000f);
            headWidth = minSide * Convert.ToSingle(ShapeState.asvn.aksh[1]) / 100000f;
            headLength = minSide * Convert.ToSingle(ShapeState.asvn.aksh[2]) / 100000f;
            shaftLength = height * Convert.ToSingle(ShapeState.asvn.aksh[3]) / 100000f;
        }

        // By the code, shaftLength is the depth of the box, shaftWidth is the full shaft width and
        // headWidth is half the head width. For example, with width 200, height 300 and the
        // defaults: headBase is 250, headInset 50 and shaftInset 75. The box then spans y 0 to
        // about 198, the shaft x 75 to 125, and the head x 50 to 150 at y 250, with its tip at
        // (100, 300).
        float headBase = height - headLength;
        float headInset = width / 2f - headWidth;
        float shaftInset = width / 2f - shaftWidth / 2f;
        System.Drawing.PointF[] points = new System.Drawing.PointF[11];
        System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
        switch (ShapeState.asva)
        {
            // Box along the top edge, tip at the bottom centre.
            case 1:
            case 4:
                points[0] = new System.Drawing.PointF(left, top);
                points[1] = new System.Drawing.PointF(left, top + shaftLength);
                points[2] = new System.Drawing.PointF(left + shaftInset, top + shaftLength);
                points[3] = new System.Drawing.PointF(left + shaftInset, top + headBase);
                points[4] = new System.Drawing.PointF(left + headInset, top + headBase);
                points[5] = new System.Drawing.PointF(left + width / 2f, top + height);
                points[6] = new System.Drawing.PointF(left + width - headInset, top + headBase);
                points[7] = new System.Drawing.PointF(left + width - shaftInset, top + headBase);
                points[8] = new System.Drawing.PointF(left + width - shaftInset, top + shaftLength);
                points[9] = new System.Drawing.PointF(left + width, top + shaftLength);
                points[10] = new System.Drawing.PointF(left + width, top);
                break;

            // Mirror image: box along the bottom edge, tip at the top centre; any other asva value
            // leaves all eleven points at (0, 0).
            case 2:
            case 3:
                points[0] = new System.Drawing.PointF(left, top + height - shaftLength);
                points[1] = new System.Drawing.PointF(left + shaftInset, top + height - shaftLength);
                points[2] = new System.Drawing.PointF(left + shaftInset, top + headLength);
                points[3] = new System.Drawing.PointF(left + headInset, top + headLength);
                points[4] = new System.Drawing.PointF(left + width / 2f, top);
                points[5] = new System.Drawing.PointF(left + width - headInset, top + headLength);
                points[6] = new System.Drawing.PointF(left + width - shaftInset, top + headLength);
                points[7] = new System.Drawing.PointF(left + width - shaftInset, top + height - shaftLength);
                points[8] = new System.Drawing.PointF(left + width, top + height - shaftLength);
                points[9] = new System.Drawing.PointF(left + width, top + height);
                points[10] = new System.Drawing.PointF(left, top + height);
                break;
        }

        path.AddPolygon(points);
        return path;
    }
}

/*
 * Builds a twelve-point polygon outline inside a given rectangle and, on construction, sets a
 * mirroring transform on the canvas. The constructor runs after the ShapeBase2 constructor and
 * picks a flip from the element's zoom value. BuildPath reads up to three adjustment values from
 * the element's controller and scales each against the bounds' width and height, relative to
 * geometrySize. It then places the vertices at those offsets from the rectangle's corner.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ArrowShape : ShapeBase2
{
    internal ArrowShape(IGraphicsCanvas canvas, float left, float top, DiagramElement element) : base(canvas, left, top, element)
    {
        // Each matrix is (m11, m12, m21, m22, dx, dy). A -1 on the diagonal mirrors that axis, and
        // the matching offset shifts the mirrored shape back into the element's box. Zoom values
        // other than 2, 3 and 4 set no transform.
        switch (this.element.zoom)
        {
            case 4:
                {
                    // Maps x to Width - x, a left-right flip; for example, with Width 80 a point
                    // at x 10 lands at 70.
                    Matrix matrix = new Matrix(-1f, 0f, 0f, 1f, this.element.Width(), 0f);
                    this.canvas.SetTransform(matrix);
                    break;
                }
            case 2:
                {
                    // Maps y to Height - y, a top-bottom flip.
                    Matrix matrix = new Matrix(1f, 0f, 0f, -1f, 0f, this.element.Height());
                    this.canvas.SetTransform(matrix);
                    break;
                }
            case 3:
                {
                    // Flips both axes, which equals a half turn about the element's centre.
                    Matrix matrix = new Matrix(-1f, 0f, 0f, -1f, this.element.Width(), this.element.Height());
                    this.canvas.SetTransform(matrix);
                    break;
                }
        }
    }
    internal override GraphicsPath BuildPath(RectangleF bounds)
    {
        float x = bounds.X;
        float y = bounds.Y;
        float width = bounds.Width;
        float height = bounds.Height;
        float horizontalAdjust1 = 0f;
        float horizontalAdjust2 = 0f;
        float horizontalAdjust3 = 0f;
        float verticalAdjust1 = 0f;
        float verticalAdjust2 = 0f;
        float verticalAdjust3 = 0f;
        // The adjustment count decides which offsets come from the controller, and any offset not
        // supplied falls back to a fixed value over geometrySize. Three values fill all offsets in
        // order, two fill the second and third, and one fills the first. Any other count,
        // including more than three, uses all fixed values.
        if (this.element.Controller.Adjustments.Count == 3)
        {
            // Each adjustment gives both a horizontal offset scaled by width and a vertical offset
            // scaled by height, so the same value keeps its proportion when the bounds are not
            // square. The two groupings of multiply and divide give the same result up to float
            // rounding.
            horizontalAdjust1 = width * (Convert.ToSingle(((ShapeParameter)this.element.Controller.Adjustments[0]).GetValue()) / this.geometrySize);
            horizontalAdjust2 = (width * Convert.ToSingle(((ShapeParameter)this.element.Controller.Adjustments[1]).GetValue())) / this.geometrySize;
            horizontalAdjust3 = (width * Convert.ToSingle(((ShapeParameter)this.element.Controller.Adjustments[2]).GetValue())) / this.geometrySize;
            verticalAdjust1 = height * (Convert.ToSingle(((ShapeParameter)this.element.Controller.Adjustments[0]).GetValue()) / this.geometrySize);
            verticalAdjust2 = (height * Convert.ToSingle(((ShapeParameter)this.element.Controller.Adjustments[1]).GetValue())) / this.geometrySize;
            verticalAdjust3 = (height * Convert.ToSingle(((ShapeParameter)this.element.Controller.Adjustments[2]).GetValue())) / this.geometrySize;
        }
        else if (this.element.Controller.Adjustments.Count == 2)
        {
            horizontalAdjust1 = width * 9146f / this.geometrySize;
            horizontalAdjust2 = (width * Convert.ToSingle(((ShapeParameter)this.element.Controller.Adjustments[0]).GetValue())) / this.geometrySize;
            horizontalAdjust3 = (width * Convert.ToSingle(((ShapeParameter)this.element.Controller.Adjustments[1]).GetValue())) / this.geometrySize;
            verticalAdjust1 = height * 9146f / this.geometrySize;
            verticalAdjust2 = (height * Convert.ToSingle(((ShapeParameter)this.element.Controller.Adjustments[0]).GetValue())) / this.geometrySize;
            verticalAdjust3 = (height * Convert.ToSingle(((ShapeParameter)this.element.Controller.Adjustments[1]).GetValue())) / this.geometrySize;
        }
        else if (this.element.Controller.Adjustments.Count == 1)
        {
            horizontalAdjust1 = (width * Convert.ToSingle(((ShapeParameter)this.element.Controller.Adjustments[0]).GetValue())) / this.geometrySize;
            horizontalAdjust2 = width * 18486f / this.geometrySize;
            horizontalAdjust3 = width * 6314f / this.geometrySize;
            verticalAdjust1 = (height * Convert.ToSingle(((ShapeParameter)this.element.Controller.Adjustments[0]).GetValue())) / this.geometrySize;
            verticalAdjust2 = height * 18486f / this.geometrySize;
            verticalAdjust3 = height * 6314f / this.geometrySize;
        }
        else
        {
            horizontalAdjust1 = width * 9146f / this.geometrySize;
            horizontalAdjust2 = width * 18486f / this.geometrySize;
            horizontalAdjust3 = width * 6314f / this.geometrySize;
            verticalAdjust1 = height * 9146f / this.geometrySize;
            verticalAdjust2 = height * 18486f / this.geometrySize;
            verticalAdjust3 = height * 6314f / this.geometrySize;
        }
        // The vertices run around the outline in order, and AddPolygon closes the figure from the
        // last point back to the first.
        GraphicsPath path = new GraphicsPath();
        PointF[] points = new PointF[12];
        // y + (height - v1) / 2 + v1 simplifies to y + (height + v1) / 2, the point on the left
        // edge midway between the first vertical offset and the bottom.
        points[0] = new PointF(x, y + (height - verticalAdjust1) / 2f + verticalAdjust1);
        points[1] = new PointF(x + horizontalAdjust3, y + verticalAdjust1);
        points[2] = new PointF(x + horizontalAdjust3, y + (height - verticalAdjust2) + verticalAdjust1);
        points[3] = new PointF(x + horizontalAdjust1 + (width - horizontalAdjust2), y + (height - verticalAdjust2) + verticalAdjust1);
        points[4] = new PointF(x + horizontalAdjust1 + (width - horizontalAdjust2), y + verticalAdjust3);
        points[5] = new PointF(x + horizontalAdjust1, y + verticalAdjust3);
        // This vertex sits on the top edge, horizontally midway between the first horizontal
        // offset and the right edge.
        points[6] = new PointF(x + horizontalAdjust1 + (width - horizontalAdjust1) / 2f, y);
        points[7] = new PointF(x + width, y + verticalAdjust3);
        points[8] = new PointF(x + horizontalAdjust2, y + verticalAdjust3);
        points[9] = new PointF(x + horizontalAdjust2, y + verticalAdjust2);
        points[10] = new PointF(x + horizontalAdjust3, y + verticalAdjust2);
        points[11] = new PointF(x + horizontalAdjust3, y + height);
        path.AddPolygon(points);
        return path;
    }
}

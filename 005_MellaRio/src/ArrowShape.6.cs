/*
 * Builds a closed arrow outline of eleven vertices: a full-height box at one end, a narrower
 * shaft, and a triangular head at the other end. The size comes from ShapeModel.armb() and the
 * top-left corner from hdp and hdq. The lengths come from ShapeModel.arlg.mld, scaled by 100000,
 * or from fixed fractions when fewer than four values exist. ShapeModel.arkt picks the direction:
 * 1 or 2 points right, 3 or 4 points left, and any other value yields an empty path.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Custom shape with 11 vertexs.
/// </summary>
internal class ArrowShape : ShapeBase
{

    /// <summary>
    /// Initializes a new instance of the ArrowShape class.
    /// </summary>
    internal ArrowShape(RenderContext context, float offsetX, float offsetY, ShapeStyle2 style) : base(context, offsetX, offsetY, style)
    {
    }

    /// <summary>
    /// Covert bounds to GraphicsPath .
    /// </summary>
    /// <param name="bounds">The bounds of the shape.</param>
    /// <returns>GraphicsPath</returns>
    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
    {
        GraphicsPath path;
        PointF[] points;
        float x = this.hdp;
        float y = this.hdq;
        float width = ShapeModel.armb().Width;
        float height = ShapeModel.armb().Height;
        float shaftThickness = 0f;
        float headSize = 0f;
        float headLength = 0f;
        float boxWidth = 0f;
        float headStart = 0f;
        float boxLength = 0f;
        float headTop = 0f;
        float shaftTop = 0f;
        // Thickness and head sizes scale with the smaller side, while the box length scales with
        // the width alone.
        float side = Math.Min(width, height);
        if (ShapeModel.arlg == null || ShapeModel.arlg.mld.Count <= 3)
        {
            shaftThickness = side * 0.25f;
            headSize = side * 0.25f;
            headLength = side * 0.25f;
            boxLength = width * 0.64616f;
        }
        else
        {
            // The first four adjustment values are read only when all four are present.
            shaftThickness = side * (Convert.ToSingle(ShapeModel.arlg.mld[0]) / 100000f);
            headSize = (side * Convert.ToSingle(ShapeModel.arlg.mld[1])) / 100000f;
            headLength = (side * Convert.ToSingle(ShapeModel.arlg.mld[2])) / 100000f;
            boxLength = (width * Convert.ToSingle(ShapeModel.arlg.mld[3])) / 100000f;
        }
        boxWidth = boxLength;
        headStart = width - headLength;
        // headSize is the head's half-height, and shaftThickness is the shaft's full height; both
        // are centred on the middle line. Example with the defaults, width 200 and height 100:
        // side is 100, each of the three sizes is 25, boxLength is 129.232, headStart is 175,
        // headTop is 25 and shaftTop is 37.5.
        headTop = (height / 2f) - headSize;
        shaftTop = (height / 2f) - (shaftThickness / 2f);
        path = new GraphicsPath();
        points = new PointF[11];
        switch (ShapeModel.arkt)
        {
            case 1:
            case 2:
                // The walk starts at the top-left corner and runs along the box top, down to the
                // shaft, along to the head and out to the tip at mid-height, then back the
                // mirrored way. In the example the tip is at (x+200, y+50) and the head's base
                // runs from y+25 to y+75.
                points[0] = new PointF(x, y);
                points[1] = new PointF(x + boxWidth, y);
                points[2] = new PointF(x + boxWidth, y + shaftTop);
                points[3] = new PointF(x + headStart, y + shaftTop);
                points[4] = new PointF(x + headStart, y + headTop);
                points[5] = new PointF(x + width, y + (height / 2f));
                points[6] = new PointF(x + headStart, (y + height) - headTop);
                points[7] = new PointF(x + headStart, (y + height) - shaftTop);
                points[8] = new PointF(x + boxWidth, (y + height) - shaftTop);
                points[9] = new PointF(x + boxWidth, y + height);
                points[10] = new PointF(x, y + height);
                path.AddPolygon(points);
                return path;

            case 3:
            case 4:
                // This is the horizontal mirror of the case above: the box sits against the right
                // edge, the head length is measured from the left edge, and the tip lies at (x,
                // mid-height).
                points[0] = new PointF((x + width) - boxWidth, y);
                points[1] = new PointF(x + width, y);
                points[2] = new PointF(x + width, y + height);
                points[3] = new PointF((x + width) - boxWidth, y + height);
                points[4] = new PointF((x + width) - boxWidth, (y + height) - shaftTop);
                points[5] = new PointF(x + headLength, (y + height) - shaftTop);
                points[6] = new PointF(x + headLength, (y + height) - headTop);
                points[7] = new PointF(x, y + (height / 2f));
                points[8] = new PointF(x + headLength, y + headTop);
                points[9] = new PointF(x + headLength, y + shaftTop);
                points[10] = new PointF((x + width) - boxWidth, y + shaftTop);
                path.AddPolygon(points);
                return path;
        }
        // Reached only when arkt is outside 1 to 4, and the path is then empty.
        return path;
    }
}

/*
 * Builds outlines for one shape and draws another. AdjustedPathGeometry turns a bounding size and
 * up to two adjustment values into a seven-point arrow path with a triangular head and a
 * rectangular shaft, or into a line figure or a triangle in two exact cases where the shaft width
 * is zero or negative. BentConnector5Renderer collects three adjust values from the shape's
 * property list and packs them with fixed vertex, segment and formula tables into a ShapeGeometry.
 * It then passes that geometry to a ShapeRenderer together with the shape's position, size,
 * colours, rotation and flips, and the ShapeRenderer draws onto Canvas.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class AdjustedPathGeometry : ShapeBase2 {
    internal AdjustedPathGeometry(RenderContext2 context, float left, float top, ShapeFormat format) : base(context, left, top, format) {
    }

    internal override GraphicsPath CreateOutline(RectangleF bounds) {
        float shaftWidth;
        float headOffset;
        PointF[] points = new PointF[7];
        GraphicsPath path = new GraphicsPath();
        // The ratio is 1 unless the box is taller than it is wide, so for a box 100 wide and 200
        // high it is 2. Dividing by it makes the head depth adj1*width/100000 in tall boxes
        // instead of following the height.
        float ratio = bounds.Height > bounds.Width ? bounds.Height / bounds.Width : 1f;

        // Adjustments are in units of 1/100000. The first sets the shaft width as a fraction of
        // the width, and the second sets the head depth; a missing second value falls back to
        // 50000.
        if (transform.Adjustments != null && transform.Adjustments.Values.Count > 0) {
            shaftWidth = bounds.Width * Convert.ToSingle(transform.Adjustments.Values[0]) / 100000f;
            // Worked example for 100x200 with a second value of 50000: headOffset =
            // 200*(1-50000/200000) = 150, which leaves a head 50 deep and a shaft 150 long.
            headOffset = bounds.Height * (1f - (transform.Adjustments.Values.Count > 1 ? Convert.ToSingle(transform.Adjustments.Values[1]) : 50000f) / (100000f * ratio));
        } else {
            shaftWidth = bounds.Width * 0.5f;
            headOffset = bounds.Height * (1f - 50000f / (100000f * ratio));
        }

        // The path is placed at originalLeft and originalTop; only the size of bounds is used.
        float x = originalLeft;
        float y = originalTop;

        // A zero or negative shaft gives a special figure only in the two exact cases below. Any
        // other headOffset falls through to the normal seven-point outline.
        if (shaftWidth <= 0f) {
            // headOffset equals the height when the second adjustment is 0, so there is no head.
            // The result is an open top edge with a vertical stroke down the middle.
            if (headOffset == bounds.Height) {
                points[0] = new PointF(x, y);
                points[1] = new PointF(x + bounds.Width / 2f, y);
                points[2] = new PointF(x + bounds.Width, y);
                points[3] = new PointF(x + bounds.Width / 2f, bounds.Height + y);
                path.AddLine(points[0], points[1]);
                path.AddLine(points[1], points[2]);
                path.AddLine(points[1], points[3]);
                return path;
            }
            // headOffset reaches zero or below when the head fills the whole height, so the
            // outline is a closed triangle with its apex at top centre.
            if (headOffset <= 0f) {
                points[0] = new PointF(x + bounds.Width / 2f, y);
                points[1] = new PointF(x + bounds.Width, bounds.Height + y);
                points[2] = new PointF(x, bounds.Height + y);
                path.AddLine(points[0], points[1]);
                path.AddLine(points[1], points[2]);
                path.AddLine(points[2], points[0]);
                return path;
            }
        }

        // The shaft is centred horizontally: with width 100 and shaftWidth 50 it spans x+25 to
        // x+75.
        float shaftLeft = x + (bounds.Width - shaftWidth) / 2f;
        float shaftRight = shaftLeft + shaftWidth;

        switch (transform.ArrowType) {
        // Head at the top: the apex is at top centre and the head's base lies height-headOffset
        // below the top. The shaft runs from there to the bottom edge.
        case 1:
        case 4:
            points[0] = new PointF(x, bounds.Height - headOffset + y);
            points[1] = new PointF(x + bounds.Width / 2f, y);
            points[2] = new PointF(x + bounds.Width, bounds.Height - headOffset + y);
            points[3] = new PointF(shaftRight, bounds.Height - headOffset + y);
            points[4] = new PointF(shaftRight, bounds.Height + y);
            points[5] = new PointF(shaftLeft, bounds.Height + y);
            points[6] = new PointF(shaftLeft, bounds.Height - headOffset + y);
            break;
        // Head at the bottom: the shaft runs headOffset down from the top, then the head widens to
        // full width and narrows to bottom centre.
        case 2:
        case 3:
            points[0] = new PointF(shaftLeft, y);
            points[1] = new PointF(shaftRight, y);
            points[2] = new PointF(shaftRight, headOffset + y);
            points[3] = new PointF(x + bounds.Width, headOffset + y);
            points[4] = new PointF(x + bounds.Width / 2f, bounds.Height + y);
            points[5] = new PointF(x, headOffset + y);
            points[6] = new PointF(shaftLeft, headOffset + y);
            break;
        }

        // The seven segments join the points in order and then back to the start.
        path.AddLine(points[0], points[1]);
        path.AddLine(points[1], points[2]);
        path.AddLine(points[2], points[3]);
        path.AddLine(points[3], points[4]);
        path.AddLine(points[4], points[5]);
        path.AddLine(points[5], points[6]);
        path.AddLine(points[6], points[0]);
        path.CloseFigure();
        path.CloseFigure();
        return path;
    }
}

internal class BentConnector5Renderer : ShapeRenderer6 {
    /// <summary>
    /// This equals int.MinValue and is passed for both arguments that follow the 21600 pair when
    /// the geometry is built.
    /// </summary>
    internal const int UnsetValue = -2147483648;

    private static readonly Point[] Vertices = new Point[] {
        new Point(0, 0),
        new Point(int.MinValue, 0),
        new Point(int.MinValue, -2147483647),
        new Point(-2147483646, -2147483647),
        new Point(-2147483646, 21600),
        new Point(21600, 21600)
    };

    private static readonly ushort[] Segments = new ushort[] { 5, 32768 };

    private static readonly ShapeGuide2[] Formulas = new ShapeGuide2[] {
        new ShapeGuide2(8192, 327, 0, 0),
        new ShapeGuide2(8192, 328, 0, 0),
        new ShapeGuide2(8192, 329, 0, 0)
    };

    private static readonly Point[] TextBoxes = new Point[0];

    /// <summary>
    /// This array is replaced only when the shape has properties, so with an empty list Render
    /// reuses whatever an earlier call stored.
    /// </summary>
    private int[] adjustValues = new int[] { 10800, 10800, 10800 };

    internal BentConnector5Renderer(RenderContext2 context, float left, float top, ShapeStyle style) : base(context, left, top, style) {
    }

    internal override void Render() {
        // The float position and size are truncated to int, so 10.7 becomes 10, and the bounds
        // rectangle uses the truncated values.
        int left = (int)Shape.GetLeft();
        int top = (int)Shape.GetTop();
        int width = (int)Shape.GetWidth();
        int height = (int)Shape.GetHeight();
        RectangleF bounds = new RectangleF((float)left, (float)top, (float)width, (float)height);
        ArrayList properties = Shape.Properties.Items;
        int adjust1 = 10800;
        int adjust2 = 10800;
        int adjust3 = 10800;

        if (properties.Count > 0) {
            // Every item must be a PathCommand2 or the foreach cast throws. Ids 327 to 329
            // override the three adjust values, a repeated id lets the last one win, and other ids
            // are ignored.
            foreach (PathCommand2 property in properties) {
                if (property.GetId() == 327) {
                    adjust1 = Convert.ToInt32(property.GetValue());
                }
                if (property.GetId() == 328) {
                    adjust2 = Convert.ToInt32(property.GetValue());
                }
                if (property.GetId() == 329) {
                    adjust3 = Convert.ToInt32(property.GetValue());
                }
            }
            // If properties exist but none match, all three values reset to 10800.
            adjustValues = new int[] { adjust1, adjust2, adjust3 };
        }

        ShapeGeometry geometry = new ShapeGeometry(Vertices, Segments, Formulas, adjustValues, null, 21600, 21600, UnsetValue, UnsetValue, TextBoxes);
        ShapeRenderer renderer = new ShapeRenderer(ShapeKind.BentConnector5, left, top, width, height, Shape.GetLineFormat().GetColor(), Shape.GetLineFormat().GetWidth(), Shape.GetFillFormat().GetColor(), geometry);
        // Rotation and both flips are set before Draw is called.
        renderer.SetRotation((float)Shape.GetRotation());
        renderer.SetFlipHorizontal(Shape.GetFlipHorizontal());
        renderer.SetFlipVertical(Shape.GetFlipVertical());
        renderer.Draw(Canvas, Shape, bounds);
    }
}

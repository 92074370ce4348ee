/// <summary>
/// Paints a frame shape as five separate polygons: four trapezoid sides between an outer rectangle
/// and an inset inner rectangle, plus the inner rectangle itself. The inset fraction comes from the
/// first adjustment value or defaults to 0.14. It fills all five polygons first and outlines them
/// second, each step only when that fill or line is not hidden, and then draws the text through the
/// base class.
/// </summary>
internal class QuadrantFrame : ShapePainter2
{
    internal QuadrantFrame(RenderContext2 context, float x, float y, ShapeStyle5 info)
        : base(context, x, y, info)
    {
    }

    internal override void Draw()
    {
        // Clearing the transform means the corners are drawn in untransformed device coordinates,
        // so any rotation or scale left on Graphics by earlier drawing does not apply here.
        this.Graphics.ResetTransform();
        this.Graphics.SetSmoothingMode(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
        var left = OriginX;
        var top = OriginY;
        var width = this.Info.GetBounds().Width;
        var height = this.Info.GetBounds().Height;
        var inset = 0.0f;
        var frameRect = new System.Drawing.RectangleF(left, top, width, height);
        var framePath = new System.Drawing.Drawing2D.GraphicsPath();
        framePath.AddRectangle(frameRect);
        // The brush is made from the whole outer rectangle's path rather than from each polygon,
        // so all five pieces share one brush laid out over the full frame.
        var brush = LabelLayout3.CreatePathBrush(this.Info.GetFill(), framePath);
        var pen = LabelLayout3.CreatePen(this.Info.GetLine());

        if (this.Info.Adjustments != null && this.Info.Adjustments.Values.Count > 0)
        {
            // Adjustment values are scaled by 100000, so 25000 gives an inset of 0.25. With a
            // width of 200, the inner left edge then sits 50 from the left and the inner right
            // edge 150 from the left. Values above 50000 put the inner left edge to the right of
            // the inner right edge.
            inset = System.Convert.ToSingle(this.Info.Adjustments.Values[0]) / 100000f;
        }
        else
        {
            inset = 0.14f;
        }

        System.Drawing.PointF outerTopLeft = new System.Drawing.PointF(left, top);
        System.Drawing.PointF outerTopRight = new System.Drawing.PointF(left + width, top);
        System.Drawing.PointF outerBottomRight = new System.Drawing.PointF(left + width, top + height);
        System.Drawing.PointF outerBottomLeft = new System.Drawing.PointF(left, top + height);
        System.Drawing.PointF innerTopLeft = new System.Drawing.PointF(left + inset * width, top + inset * height);
        System.Drawing.PointF innerTopRight = new System.Drawing.PointF(left + (1 - inset) * width, top + inset * height);
        System.Drawing.PointF innerBottomRight = new System.Drawing.PointF(left + (1 - inset) * width, top + (1 - inset) * height);
        System.Drawing.PointF innerBottomLeft = new System.Drawing.PointF(left + inset * width, top + (1 - inset) * height);
        // Each side goes outer-outer-inner-inner, so neighbouring trapezoids share a diagonal edge
        // from an outer corner to an inner corner, and outlining them draws those mitre lines.
        System.Drawing.PointF[] topSide = new System.Drawing.PointF[]
        {
            outerTopLeft,
            outerTopRight,
            innerTopRight,
            innerTopLeft
        };
        System.Drawing.PointF[] rightSide = new System.Drawing.PointF[]
        {
            outerTopRight,
            outerBottomRight,
            innerBottomRight,
            innerTopRight
        };
        System.Drawing.PointF[] bottomSide = new System.Drawing.PointF[]
        {
            outerBottomRight,
            outerBottomLeft,
            innerBottomLeft,
            innerBottomRight
        };
        System.Drawing.PointF[] leftSide = new System.Drawing.PointF[]
        {
            outerBottomLeft,
            outerTopLeft,
            innerTopLeft,
            innerBottomLeft
        };
        System.Drawing.PointF[] center = new System.Drawing.PointF[]
        {
            innerTopLeft,
            innerTopRight,
            innerBottomRight,
            innerBottomLeft
        };
        // Fills come before outlines so that no later fill paints over a shared edge.
        if (!this.Info.GetFill().IsHidden())
        {
            this.Graphics.FillPolygon(brush, topSide);
            this.Graphics.FillPolygon(brush, rightSide);
            this.Graphics.FillPolygon(brush, bottomSide);
            this.Graphics.FillPolygon(brush, leftSide);
            this.Graphics.FillPolygon(brush, center);
        }

        if (!this.Info.GetLine().IsHidden())
        {
            this.Graphics.DrawPolygon(pen, topSide);
            this.Graphics.DrawPolygon(pen, rightSide);
            this.Graphics.DrawPolygon(pen, bottomSide);
            this.Graphics.DrawPolygon(pen, leftSide);
            this.Graphics.DrawPolygon(pen, center);
        }

        // The text is drawn last, which puts it on top of both the fills and the outlines.
        base.DrawContent();
    }
}

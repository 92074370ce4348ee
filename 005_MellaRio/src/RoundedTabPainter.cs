/*
 * Paints a shape with a band of height arcHeight at one end, built as a GraphicsPath of two
 * half-ellipse arcs joined by vertical sides, and then lays its text out pushed down by that band.
 * The render method saves the canvas smoothing mode and switches to antialiasing. It fills the
 * shape unless Controller.xzt() is true, strokes it unless Metrics.ayfa() is true, calls
 * RenderContent, and then restores the saved mode. arcHeight is state shared by both methods: the
 * render method computes it and RenderContent offsets by it, so calling RenderContent on its own
 * uses the last computed value, which is zero before the first render.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class RoundedTabPainter : ShapeRenderer3
{
    private float arcHeight;

    internal RoundedTabPainter(RenderContext2 context, float left, float top, ShapeStyle shape)
        : base(context, left, top, shape)
    {
    }

    internal override void __n5feceb66ffc86f38d952786c()
    {
        // The shape's size is placed at OriginLeft and OriginTop, so drawing follows the origin
        // given to the constructor, not the position of the shape rectangle.
        RectangleF rect = new RectangleF(this.OriginLeft, this.OriginTop, this.Shape.Rectangle().Width, this.Shape.Rectangle().Height);
        SmoothingMode oldMode = this.Canvas.__n8527a891e224136950ff32ca();
        this.Canvas.__n5feceb66ffc86f38d952786c(SmoothingMode.AntiAlias);
        GraphicsPath path = new GraphicsPath();
        path.AddRectangle(rect);
        Brush brush = DrawingStyles.CreatePathBrush(this.Shape.Controller, path);
        Pen pen = DrawingStyles.CreatePen(this.Shape.Metrics);

        // The first shape adjustment scales the height by xzz()/21600: a height of 100 with xzz()
        // of 5400 gives 25. With no adjustments the band is a quarter of the height, which is also
        // 25 for a height of 100.
        if (this.Shape.canvas.ShapeAdjustments.Count > 0)
        {
            this.arcHeight = rect.Height * ((ShapeAdjustment)this.Shape.canvas.ShapeAdjustments[0]).xzz() / 21600;
        }
        else
        {
            this.arcHeight = rect.Height * 0.25f;
        }

        PointF[] pts = new PointF[4];

        if (!this.Shape.Controller.xzt())
        {
            // A band height of zero means there are no arcs, so the plain rectangle is passed to
            // __n6b86b273ff34fce19d6b804e.
            if (this.arcHeight == 0f)
            {
                this.Canvas.__n6b86b273ff34fce19d6b804e(brush, rect);
            }
            else
            {
                // ausl values 1 and 4 put the separately painted band at the top, and 2 and 3 put
                // it at the bottom; any other value with a nonzero band paints nothing here.
                switch (this.Shape.ausl)
                {
                    case 1:
                    case 4:
                        {
                            RectangleF rect1 = new RectangleF(rect.Location, new SizeF(rect.Width, this.arcHeight));
                            RectangleF rect2 = new RectangleF(rect.Location, new SizeF(rect.Width, this.arcHeight));
                            // The sides run between the centres of the top and bottom band
                            // rectangles. The lower y reduces to H - a/2, so a height of 100 with
                            // a band of 25 gives sides from 12.5 to 87.5 below OriginTop.
                            pts[0] = new PointF(OriginLeft, this.arcHeight / 2 + OriginTop);
                            pts[1] = new PointF(rect.Width + OriginLeft, this.arcHeight / 2 + OriginTop);
                            pts[2] = new PointF(rect.Width + OriginLeft, this.arcHeight + (rect.Height - 2 * this.arcHeight) + this.arcHeight / 2 + OriginTop);
                            pts[3] = new PointF(OriginLeft, this.arcHeight + (rect.Height - 2 * this.arcHeight) + this.arcHeight / 2 + OriginTop);

                            Brush bbc;
                            // When xzw() is true, the band brush is a sized path brush. Otherwise
                            // it is a sized rectangle brush, unless xzv() is white, in which case
                            // the main brush is reused. ToArgb is compared so that a named White
                            // and an equal unnamed color both count as white, which Color equality
                            // would not do.
                            if (this.Shape.Controller.xzw())
                            {
                                bbc = DrawingStyles.CreatePathBrushSized(this.Shape.Controller, path, 0.8f, 0f);
                            }
                            else
                            {
                                Color b = this.Shape.Controller.xzv();
                                if (b.ToArgb() != Color.White.ToArgb())
                                    bbc = DrawingStyles.CreateRectBrushSized(this.Shape.Controller, rect1, 0.8f, 80f);
                                else
                                    bbc = brush;
                            }

                            this.Canvas.__n5feceb66ffc86f38d952786c(bbc, rect1);
                            GraphicsPath path1 = new GraphicsPath();
                            // GDI+ angles run clockwise with y pointing down, so a sweep from 0 to
                            // 180 is the lower half of the top ellipse. After the left side, rect2
                            // moves down to OriginTop + H - a, and the -180 sweep from 180 traces
                            // the lower half of the bottom ellipse back to the right; the right
                            // side then closes the figure.
                            path1.AddArc(rect2, 0, 180f);
                            path1.AddLine(pts[0], pts[3]);
                            rect2.Y = this.arcHeight + (rect.Height - 2 * this.arcHeight + OriginTop);
                            path1.AddArc(rect2, 180, -180f);
                            path1.AddLine(pts[2], pts[1]);
                            path1.CloseFigure();
                            this.Canvas.__n5feceb66ffc86f38d952786c(brush, path1);
                            break;
                        }
                    case 2:
                    case 3:
                        {
                            RectangleF rect1 = new RectangleF(rect.X, rect.Y + rect.Height - this.arcHeight, rect.Width, this.arcHeight);
                            RectangleF rect2 = new RectangleF(rect.X, rect.Y + rect.Height - this.arcHeight, rect.Width, this.arcHeight);
                            pts[0] = new PointF(OriginLeft, rect.Height - (this.arcHeight / 2) + OriginTop);
                            pts[1] = new PointF(rect.Width + OriginLeft, rect.Height - (this.arcHeight / 2) + OriginTop);
                            pts[2] = new PointF(rect.Width + OriginLeft, this.arcHeight / 2 + OriginTop);
                            pts[3] = new PointF(OriginLeft, this.arcHeight / 2 + OriginTop);

                            Brush bba;
                            if (this.Shape.Controller.xzw())
                            {
                                bba = DrawingStyles.CreatePathBrushSized(this.Shape.Controller, path, 0.8f, 0f);
                            }
                            else
                            {
                                Color a = this.Shape.Controller.xzv();
                                if (a.ToArgb() != Color.White.ToArgb())
                                    bba = DrawingStyles.CreateRectBrushSized(this.Shape.Controller, rect1, 0.8f, 80f);
                                else
                                    bba = brush;
                            }

                            this.Canvas.__n5feceb66ffc86f38d952786c(bba, rect1);
                            GraphicsPath path1 = new GraphicsPath();
                            // The mirror of the case above: the upper half of the bottom ellipse,
                            // the left side going up, the upper half of the top ellipse at
                            // OriginTop, and then the right side going down.
                            path1.AddArc(rect2, 0f, -180f);
                            path1.AddLine(pts[0], pts[3]);
                            rect2.Y = this.OriginTop;
                            path1.AddArc(rect2, 180f, 180f);
                            path1.AddLine(pts[2], pts[1]);
                            path1.CloseFigure();
                            this.Canvas.__n5feceb66ffc86f38d952786c(brush, path1);
                            break;
                        }
                }
            }
        }

        if (!this.Shape.Metrics.ayfa())
        {
            if (this.arcHeight == 0f)
            {
                // The rectangle edges are cast to int here, which drops fractional parts, so 10.7
                // becomes 10.
                this.Canvas.__nd4735e3a265e16eee03f5971(pen, (int)rect.X, (int)rect.Y, (int)rect.Width, (int)rect.Height);
            }
            else
            {
                switch (this.Shape.ausl)
                {
                    case 1:
                    case 4:
                        {
                            RectangleF rect1 = new RectangleF(rect.Location, new SizeF(rect.Width, this.arcHeight));
                            RectangleF rect2 = new RectangleF(rect.Location, new SizeF(rect.Width, this.arcHeight));
                            pts[0] = new PointF(OriginLeft, this.arcHeight / 2 + OriginTop);
                            pts[1] = new PointF(rect.Width + OriginLeft, this.arcHeight / 2 + OriginTop);
                            pts[2] = new PointF(rect.Width + OriginLeft, this.arcHeight + (rect.Height - 2 * this.arcHeight) + this.arcHeight / 2 + OriginTop);
                            pts[3] = new PointF(OriginLeft, this.arcHeight + (rect.Height - 2 * this.arcHeight) + this.arcHeight / 2 + OriginTop);

                            // The outline is stroked as separate calls for the band, each arc and
                            // each side, using the same angles as the fill path.
                            this.Canvas.__n5feceb66ffc86f38d952786c(pen, rect1);
                            this.Canvas.__n5feceb66ffc86f38d952786c(pen, rect2, 0, 180f);
                            this.Canvas.__n5feceb66ffc86f38d952786c(pen, pts[0], pts[3]);
                            rect2.Y = this.arcHeight + (rect.Height - 2 * this.arcHeight + OriginTop);
                            this.Canvas.__n5feceb66ffc86f38d952786c(pen, rect2, 180, -180f);
                            this.Canvas.__n5feceb66ffc86f38d952786c(pen, pts[2], pts[1]);
                            break;
                        }
                    case 2:
                    case 3:
                        {
                            RectangleF rect1 = new RectangleF(rect.X, rect.Y + rect.Height - this.arcHeight, rect.Width, this.arcHeight);
                            RectangleF rect2 = new RectangleF(rect.X, rect.Y + rect.Height - this.arcHeight, rect.Width, this.arcHeight);
                            pts[0] = new PointF(OriginLeft, rect.Height - this.arcHeight / 2 + OriginTop);
                            pts[1] = new PointF(rect.Width + OriginLeft, rect.Height - this.arcHeight / 2 + OriginTop);
                            pts[2] = new PointF(rect.Width + OriginLeft, this.arcHeight / 2 + OriginTop);
                            pts[3] = new PointF(OriginLeft, this.arcHeight / 2 + OriginTop);

                            this.Canvas.__n5feceb66ffc86f38d952786c(pen, rect1);
                            this.Canvas.__n5feceb66ffc86f38d952786c(pen, rect2, 0, -180f);
                            this.Canvas.__n5feceb66ffc86f38d952786c(pen, pts[0], pts[3]);
                            rect2.Y = OriginTop;
                            this.Canvas.__n5feceb66ffc86f38d952786c(pen, rect2, 180, 180f);
                            this.Canvas.__n5feceb66ffc86f38d952786c(pen, pts[2], pts[1]);
                            break;
                        }
                }
            }
        }

        // The text is drawn after the outline and while antialiasing is still set, before the
        // saved mode is restored.
        RenderContent();
        Canvas.__n5feceb66ffc86f38d952786c(oldMode);
    }

    internal override void RenderContent()
    {
        this.Canvas.__n4e07408562bedb8b60ce05c1();

        RectangleF clientRect = Shape.Rectangle();

        if (!Shape.Metrics.ayfa())
        {
            // When an outline is drawn, each side moves in by half of ayfh(): a value of 4 moves X
            // and Y by 2 and shrinks both width and height by 4.
            clientRect.Inflate(-(Shape.Metrics.ayfh() / 2f), -(Shape.Metrics.ayfh() / 2f));
        }

        // JagTop and JagLeft anchors move the text right by the font spacing, while the default
        // anchor and JagBottom narrow it by the same amount; any other anchor leaves it unchanged.
        float ter = DrawingStyles.GetFontSpacing(Shape.Font);
        if ((Shape.SourceAnchor == ShapeKind2.JagTop) || (Shape.SourceAnchor == ShapeKind2.JagLeft))
            clientRect.X += ter;
        else if ((Shape.SourceAnchor == default(ShapeKind2)) || (Shape.SourceAnchor == ShapeKind2.JagBottom))
            clientRect.Width -= ter;

        // The Formatter values pad each side, and the top is also pushed down by arcHeight, which
        // relies on the render method having set arcHeight first.
        clientRect.X += Shape.Formatter.aenp();
        clientRect.Y += Shape.Formatter.aenr() + arcHeight;
        clientRect.Width -= Shape.Formatter.aenq();
        clientRect.Height -= Shape.Formatter.aens();

        // A box shorter than one line of the font grows to the font height around its own centre.
        // For a height of 10 and a font height of 16 the shift is 3, so Y moves up by 3 and the
        // centre stays 5 below the old Y.
        if (clientRect.Height < Shape.Font.Height)
        {
            float shift = (Shape.Font.Height - clientRect.Height) / 2f;
            clientRect = new RectangleF(clientRect.X, clientRect.Y - shift, clientRect.Width, Shape.Font.Height);
        }

        DrawingStyles.DrawTextInRect(Canvas, Shape, clientRect, Shape.Text, Shape.Alignment, Shape.Font, Shape.ForeColor, Shape.SourceAnchor, Shape.TargetAnchor);
    }
}

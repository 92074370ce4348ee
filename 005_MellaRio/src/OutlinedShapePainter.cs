/*
 * Paints a shape whose left and right sides are quarter-circle arcs, first filling it and then
 * stroking its outline, before the base class draws the content. The fill and stroke each build
 * their own path from the same bounds and arc size, and the caller's smoothing mode is restored at
 * the end.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class OutlinedShapePainter : ShapePainter2
{
    internal OutlinedShapePainter(RenderContext2 wordArtObject, float width, float height, ShapeStyle5 wrdsetting)
        : base(wordArtObject, width, height, wrdsetting)
    {
    }

    internal override void Draw()
    {
        // Save the current smoothing mode so it can be restored once the content has been drawn.
        SmoothingMode smoothmode = Graphics.GetSmoothingMode();
        Graphics.SetSmoothingMode(SmoothingMode.AntiAlias);

        Pen pen = LabelLayout3.CreatePen(ShapeData.GetLine());

        if (!ShapeData.GetFill().IsNone())
        {
            RectangleF rect = ShapeData.GetBounds();
            GraphicsPath wordartPath = new GraphicsPath();
            PointF[] pts = new PointF[4];
            float updownspace;
            // The first warp adjustment is a fraction of the height in 1/100000 units; for
            // example, a height of 100 and an adjustment of 24000 give 24, the same as the 0.24
            // default.
            if (ShapeData.WarpSettings != null && ShapeData.WarpSettings.Adjustments.Count > 0)
                updownspace = rect.Height * Convert.ToSingle(ShapeData.WarpSettings.Adjustments[0]) / 100000f;
            else
                updownspace = rect.Height * 0.24f;

            // With no arc radius, the shape reduces to two vertical edge lines, kept as separate
            // figures so they are not joined.
            if (updownspace <= 0)
            {
                pts[0] = new PointF(OriginX, OriginY);
                pts[1] = new PointF(OriginX, rect.Height + OriginY);
                pts[2] = new PointF(rect.Width + OriginX, OriginY);
                pts[3] = new PointF(rect.Width + OriginX, rect.Height + OriginY);
                wordartPath.AddLine(pts[0], pts[1]);
                wordartPath.StartFigure();
                wordartPath.AddLine(pts[2], pts[3]);
            }
            else
            {
                // The arcs have a diameter of twice the space, so with a space of 24 each arc box
                // is 48 by 48, placed at a corner of the bounds.
                float diameter = updownspace * 2f;
                SizeF arcSize = new SizeF(diameter, diameter);
                PointF arcleftupAngle = new PointF(OriginX, OriginY);
                RectangleF arc = new RectangleF(arcleftupAngle, arcSize);

                // top arc 
                arc.X = rect.Width - diameter + OriginX;
                wordartPath.AddArc(arc, 270, 90);

                //2. Bottom Arc
                arc.Y = rect.Height - diameter + OriginY;
                wordartPath.AddArc(arc, 0, 90);

                //3. Left Arc
                arc.X = OriginX;
                wordartPath.AddArc(arc, 90, 90);

                //4. Top 
                arc.Y = OriginY;
                wordartPath.AddArc(arc, 180, 90);

                // Closing the figure joins the four arcs into one outline with straight top and
                // bottom edges, so it can be filled.
                wordartPath.CloseFigure();
            }

            // The brush is built from the path itself, so the fill is mapped to the shape's
            // outline.
            Brush brush = LabelLayout3.CreatePathBrush(ShapeData.GetFill(), wordartPath);
            Graphics.FillPath(brush, wordartPath);
        }

        // The stroke path repeats the fill geometry but is not closed, so only the curved sides
        // get an outline.
        if (!ShapeData.GetLine().IsNone())
        {
            RectangleF rect = ShapeData.GetBounds();
            GraphicsPath downgrPath = new GraphicsPath();
            PointF[] pts = new PointF[4];
            float updownspace;
            if (ShapeData.WarpSettings != null && ShapeData.WarpSettings.Adjustments.Count > 0)
                updownspace = rect.Height * Convert.ToSingle(ShapeData.WarpSettings.Adjustments[0]) / 100000f;
            else
                updownspace = rect.Height * 0.24f;

            if (updownspace <= 0)
            {
                pts[0] = new PointF(OriginX, OriginY);
                pts[1] = new PointF(OriginX, rect.Height + OriginY);
                pts[2] = new PointF(rect.Width + OriginX, OriginY);
                pts[3] = new PointF(rect.Width + OriginX, rect.Height + OriginY);
                downgrPath.AddLine(pts[0], pts[1]);
                downgrPath.StartFigure();
                downgrPath.AddLine(pts[2], pts[3]);
            }
            else
            {
                float diameter = updownspace * 2f;
                SizeF arcSize = new SizeF(diameter, diameter);
                PointF arcleftupAngle = new PointF(OriginX, OriginY);
                RectangleF arc = new RectangleF(arcleftupAngle, arcSize);

                // top arc 
                arc.X = rect.Width - diameter + OriginX;
                downgrPath.AddArc(arc, 270, 90);

                //2. Bottom Arc
                arc.Y = rect.Height - diameter + OriginY;
                downgrPath.AddArc(arc, 0, 90);
                // A new figure after the right-hand arcs keeps the right side separate from the
                // left, so no top or bottom edge is drawn between them.
                downgrPath.StartFigure();

                //3. Left Arc
                arc.X = OriginX;
                downgrPath.AddArc(arc, 90, 90);

                //4. Top 
                arc.Y = OriginY;
                downgrPath.AddArc(arc, 180, 90);
                downgrPath.StartFigure();
            }

            Graphics.DrawPath(pen, downgrPath);
        }

        // Content is drawn after the fill and outline so it sits on top of them.
        base.DrawContent();
        Graphics.SetSmoothingMode(smoothmode);
    }
}

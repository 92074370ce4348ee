/*
 * Draws and serializes an ellipse. Rendering skips hidden or empty shapes and paints the ellipse
 * unless a delegated overload reports it handled. It then pushes itself on shapeStack while body
 * text and animation effects render into an inset rectangle. The stream overload writes a header
 * and, for image-based fills, the image data.
 */
using Spire.Presentation.Converter.Entity;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;

internal sealed class EllipseShape : ShapeRenderer
{
    /// <summary>
    /// Eight unit-square points, each at distance 0.5 from (0.5, 0.5): the four edge midpoints and
    /// the four 45-degree points, in the order top, upper left, left, lower left, bottom, lower
    /// right, right, upper right.
    /// </summary>
    private static readonly PointF[] normalizedPoints = new PointF[] { new PointF(0.5f, 0f), new PointF(0.1464467f, 0.1464467f), new PointF(0f, 0.5f), new PointF(0.1464467f, 0.8535533f), new PointF(0.5f, 1f), new PointF(0.8535533f, 0.8535533f), new PointF(1f, 0.5f), new PointF(0.8535533f, 0.1464467f) };

    internal EllipseShape(ItemContainer3 container) : base(container)
    {
    }

    internal EllipseShape(ItemContainer3 container, SlideTiming timing) : base(container, timing)
    {
    }

    public override void __n5feceb66ffc86f38d952786c(Stream stream)
    {
        ImagePart2 imagePart = null;
        BinaryWriter writer = new BinaryWriter(stream);
        writer.Write(0x11310135);
        writer.Write((byte) 1);
        this.GetParentGroup().bxf(writer);
        // Pattern, texture and picture fills make the same lookup; any other fill type leaves
        // imagePart null, so nothing follows the parent group data.
        if (this.GetGeometry().tjh() == FillType.Pattern)
        {
            imagePart = base.bvs().GetContext().uxk().ibh(this.GetGeometry().tju());
        }
        else if (this.GetGeometry().tjh() == FillType.Texture)
        {
            imagePart = base.bvs().GetContext().uxk().ibh(this.GetGeometry().tju());
        }
        else if (this.GetGeometry().tjh() == FillType.Picture)
        {
            imagePart = base.bvs().GetContext().uxk().ibh(this.GetGeometry().tju());
        }
        if (imagePart != null)
        {
            // The 0x11 byte precedes the image data only when an image part was found, so
            // otherwise the stream has no marker at all.
            writer.Write((byte) 0x11);
            imagePart.imageData.bxf(writer);
        }
    }

    internal override void __n5feceb66ffc86f38d952786c(System.Drawing.Image image, TransformMatrix matrix, ArrayList shapeStack, ArrayList transformStack, RenderContext2 context)
    {
        if (this.GetHidden())
        {
            return;
        }
        if (this.IsEmptySequence())
        {
            return;
        }
        this.__n6b51d431df5d7f141cbececc();
        bool added;
        // added is set here and decides later whether the body and effects are drawn, even when
        // the ellipse itself was not painted.
        if (this.__n5feceb66ffc86f38d952786c(context.iwi.__n5feceb66ffc86f38d952786c(this, shapeStack), ref context.iwi, out added))
        {
            Graphics graphics = System.Drawing.Graphics.FromImage(image);
            float factor;
            TransformMatrix transform = this.BuildTransform(transformStack, out factor);
            // oldMatrix is taken before the caller's matrix is appended, and it is what the
            // overload call below receives along with the path.
            TransformMatrix oldMatrix = transform.__n785f3ec7eb32f30b90cd0fcf();
            transform.__n2c624232cdd221771294dfbb(matrix, MatrixOrder.Append);
            graphics.Transform = TransformConverter.reh(transform);
            graphics.SmoothingMode = SmoothingMode.HighQuality;
            System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
            path.AddEllipse(this.ComputeCenterX(), this.ComputeCenterY(), this.ComputeRotatedWidth(), this.ComputeRotatedHeight());
            RenderState3 renderState = null;
            this.__n5feceb66ffc86f38d952786c(oldMatrix, path, ref renderState);
            bool handled;
            // If this overload sets handled, the default fill and outline below are skipped.
            this.__n5feceb66ffc86f38d952786c(graphics, matrix, transformStack, renderState, context, out handled);
            if (!handled)
            {
                System.Drawing.Drawing2D.GraphicsPath path2 = new System.Drawing.Drawing2D.GraphicsPath();
                path2.AddEllipse(this.ComputeCenterX(), this.ComputeCenterY(), this.ComputeRotatedWidth(), this.ComputeRotatedHeight());
                System.Drawing.Brush brush = this.GetGeometry().tjf(this, factor, path2);
                System.Drawing.Pen pen = this.GetStyle().ece(transform);
                graphics.FillPath(brush, path2);
                // The pen is created even when this check fails and no outline is drawn.
                if (this.GetStyle().edb())
                {
                    graphics.DrawPath(pen, path2);
                }
                brush.Dispose();
                pen.Dispose();
                path2.Dispose();
            }
            graphics.Dispose();
        }
        if (!added)
        {
            return;
        }
        // The shape is pushed before the body and effects render and removed at the end, so
        // shapeStack returns to its incoming depth.
        shapeStack.Add(this);
        if (this.GetBody() != null)
        {
            // Example: a 100 by 50 ellipse at (0, 0) gives a body rectangle of (14.5, 7.25, 71,
            // 35.5); 14.5% on each side plus 71% covers the full width.
            this.GetBody().__n5feceb66ffc86f38d952786c(new RectangleF(this.ComputeCenterX() + (this.ComputeRotatedWidth() * 1.45E-01f), this.ComputeCenterY() + (this.ComputeRotatedHeight() * 1.45E-01f), this.ComputeRotatedWidth() * 7.1E-01f, this.ComputeRotatedHeight() * 7.1E-01f));
            this.GetBody().__n5feceb66ffc86f38d952786c(image, matrix, shapeStack, transformStack, context);
        }
        if (this.HasAnimation())
        {
            ChangeHandler handler = this.EnumerateEffects();
            if (handler != null)
            {
                RectangleF rectangle2 = new RectangleF(this.ComputeCenterX() + (this.ComputeRotatedWidth() * 1.45E-01f), this.ComputeCenterY() + (this.ComputeRotatedHeight() * 1.45E-01f), this.ComputeRotatedWidth() * 7.1E-01f, this.ComputeRotatedHeight() * 7.1E-01f);
                handler.__n5feceb66ffc86f38d952786c(rectangle2);
                handler.__n5feceb66ffc86f38d952786c(image, matrix, shapeStack, transformStack, this, context);
            }
        }
        shapeStack.RemoveAt(shapeStack.Count - 1);
    }

    internal override void __n6b51d431df5d7f141cbececc()
    {
        // The inset rectangle is set and the base method runs only when bus exists, muw() holds
        // and mue is false; in every other case nothing happens.
        if ((this.bus != null) && (this.bus.muw() && !this.bus.mue))
        {
            this.bus.__n5feceb66ffc86f38d952786c(new RectangleF(this.ComputeCenterX() + (this.ComputeRotatedWidth() * 1.45E-01f), this.ComputeCenterY() + (this.ComputeRotatedHeight() * 1.45E-01f), this.ComputeRotatedWidth() * 7.1E-01f, this.ComputeRotatedHeight() * 7.1E-01f));
            base.__n6b51d431df5d7f141cbececc();
        }
    }

    internal override ShapeRenderer2[] GetConnectionSites()
    {
        // Returns one site wrapping the ellipse path when the shape is filled or stroked, using
        // the same edb check as rendering; otherwise it returns the shared ShapeRenderer.Anchors.
        if ((this.GetGeometry().tjh() != FillType.None) || this.GetStyle().edb())
        {
            this.__n6b51d431df5d7f141cbececc();
            System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
            path.AddEllipse(this.ComputeCenterX(), this.ComputeCenterY(), this.ComputeRotatedWidth(), this.ComputeRotatedHeight());
            ShapeRenderer2 item = new ShapeRenderer2(this, path, TransitionKind.FillAndStroke, TripleMode.CurvePath, System.Drawing.Color.Empty, OutlineLevel.SolidColor, null);
            return new ShapeRenderer2[] { item };
        }
        return ShapeRenderer.Anchors;
    }

    internal override void SetSize(float width, float height)
    {
        // Dividing by 0.71 makes the inset text rectangle equal the requested size: a requested
        // width of 71 becomes a shape width of 100.
        base.SetSize(width / 7.1E-01f, height / 7.1E-01f);
    }

    internal override PointF[] __n4e07408562bedb8b60ce05c1()
    {
        return normalizedPoints;
    }
}

/*
 * Collects drawable items from slides and shape groups, then draws them in one pass against an
 * IRenderContext. RenderSlide and RenderGroup each derive a fill colour and a LineFormat3.
 * AddShape then holds that format as shared state while AddBuckets appends text and shape
 * drawables to a single list. Render later walks that list in insertion order, passing each item's
 * bounds centre to the context before drawing it. Picture fills and rectangle pattern fills are
 * first painted into an offscreen context sized to powers of two, and the context's return value
 * for the resulting bitmap becomes the colour.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

internal sealed class PageRenderer : IDisposable
{
    public const double DefaultZoom = 3116.0;
    /// <summary>
    /// Passed to path.erc and awst when shapes and frames are produced; starts at the same value as
    /// DefaultZoom.
    /// </summary>
    private double zoom;
    private IRenderContext context;
    /// <summary>
    /// Set only for the duration of AddShape, which is where AddBuckets reads it; null at all other
    /// times.
    /// </summary>
    private LineFormat3 currentFormat;
    /// <summary>
    /// Grows with every RenderSlide or RenderGroup call; Render draws it in order and does not
    /// clear it.
    /// </summary>
    private readonly List<IDrawable> drawables;
    public double Zoom()
    {
        return this.zoom;
    }

    public void SetZoom(double value)
    {
        if (this.zoom < 0.0)
        {
            throw new ArgumentOutOfRangeException("shapesDistance");
        }
        this.zoom = value;
    }

    public PageRenderer(IRenderContext graph)
    {
        // Rejecting null here lets every later use of context assume an instance is present until
        // Dispose.
        if (graph == null)
        {
            throw new ArgumentNullException("graph");
        }
        this.context = graph;
        this.zoom = 3116.0;
        this.drawables = new List<IDrawable>();
    }

    /// <summary>
    /// Only drops the reference; the context itself is not disposed here, so whoever supplied it
    /// still owns it.
    /// </summary>
    public void Dispose()
    {
        this.context = null;
    }

    /// <summary>
    /// All shapes from one path share a single colour and a single format instance, computed once
    /// from the transform and path.eqb().
    /// </summary>
    public void RenderSlide(PathBuilder path, Transform transform)
    {
        Shape2[] shapes = path.erc(this.zoom);
        uint color = this.GetFillColor(transform, path.eqb());
        LineFormat3 format = new LineFormat3(transform, path.eqb(), color);
        int i = 0;
        while (i < shapes.Length)
        {
            this.AddShape(shapes[i], format);
            i++;
        }
    }

    /// <summary>
    /// Unlike RenderSlide, each frame gets its own transform via auha, and therefore its own colour
    /// and format.
    /// </summary>
    public void RenderGroup(ShapeGroup group, Transform transform)
    {
        ShapeContext shapeContext = group.aizf();
        Frame2[] frames = group.aize().awst(shapeContext, this.zoom);
        for (int i = 0; i < frames.Length; i++)
        {
            Frame2 frame = frames[i];
            Transform frameTransform = frame.auha(transform);
            uint color = this.GetFillColor(frameTransform, shapeContext);
            this.AddShape(frame.auhb(), new LineFormat3(frameTransform, shapeContext, color));
        }
    }

    public void Render()
    {
        foreach (IDrawable drawable in this.drawables)
        {
            // Each drawable is bracketed by Flush before and Begin after; Begin sits in finally,
            // so it still runs when drawing throws.
            this.context.Flush();
            try
            {
                // When the owner has a layer list, its qgt and qgv calls wrap the positioning
                // step.
                ItemLayerList layers = drawable.ucj().Owner().qll();
                if (layers != null)
                {
                    layers.gtx().qgt(this.context);
                }
                // Passes the centre of the drawable's bounds with y negated: bounds at (10, 20)
                // sized 40 by 60 give (30, -50).
                this.context.Shear(drawable.ucj().Bounds().adwb().grn() + drawable.ucj().Bounds().adwd().ene() / 2.0, -drawable.ucj().Bounds().adwb().gro() - drawable.ucj().Bounds().adwd().enf() / 2.0, 0.0);
                if (layers != null)
                {
                    layers.gtx().qgv(this.context);
                }
                drawable.ucj(this.context);
            }
            finally
            {
                this.context.Begin();
            }
        }
    }

    private void SetCurrentFormat(LineFormat3 format)
    {
        this.currentFormat = format;
    }

    private void ResetCurrentFormat()
    {
        this.currentFormat = null;
    }

    private void AddShape(Shape2 shape, LineFormat3 format)
    {
        // The try/finally clears the format even if AddBuckets throws, so a stale format never
        // reaches a later call.
        this.SetCurrentFormat(format);
        try
        {
            this.AddBuckets(shape.bacp());
        }
        finally
        {
            this.ResetCurrentFormat();
        }
    }

    /// <summary>
    /// Must run inside AddShape, because currentFormat is dereferenced here and is null otherwise.
    /// An empty array adds nothing.
    /// </summary>
    private void AddBuckets(Bucket[] buckets)
    {
        // Text items are built only when the first bucket's style is not Empty, and that style is
        // applied to every text item.
        if (buckets.Length > 0 && buckets[0].advq() != LineStyle2.Empty)
        {
            IGeometrySource source = new IGeometrySource(buckets);
            SequenceBuilder builder = new SequenceBuilder(source);
            ItemSlot slot = builder.BuildResult();
            int count = slot.aowt();
            for (int i = 0; i < count; i++)
            {
                // qlf is called on a per-item copy, not on currentFormat, which the shape items
                // below receive directly.
                LineFormat3 format = this.currentFormat.Copy();
                format.Owner().qlf(buckets[0].advq());
                TextDrawable item = new TextDrawable(format);
                item.aqru(slot.aowt(i));
                this.drawables.Add(item);
            }
        }
        // Every bucket whose advt() is true becomes a shape item. These follow all text items in
        // the list, so Render draws them after the text.
        int index = 0;
        while (index < buckets.Length)
        {
            if (buckets[index].advt())
            {
                ShapeDrawable item2 = new ShapeDrawable(this.currentFormat);
                item2.uco(buckets[index]);
                this.drawables.Add(item2);
            }
            index++;
        }
    }

    /// <summary>
    /// Brush and line styles yield 0. A picture fill, or a pattern fill of Rectangle kind, is
    /// painted to a bitmap, and the context's return value for that bitmap is the colour. Other
    /// pattern kinds yield 0. Any other fill type, including a null qle(), throws
    /// NotImplementedException.
    /// </summary>
    private uint GetFillColor(Transform transform, ShapeContext shapeContext)
    {
        uint result = 0u;
        FillBrush fillBrush = transform.qle() as FillBrush;
        LineStyle lineStyle = transform.qle() as LineStyle;
        if (fillBrush != null)
        {
            result = 0u;
        }
        else if (lineStyle != null)
        {
            result = 0u;
        }
        else
        {
            PictureFill2 pictureFill = transform.qle() as PictureFill2;
            if (pictureFill != null)
            {
                Bitmap image = this.CreateGradientBitmap(pictureFill, shapeContext);
                result = this.context.__n5feceb66ffc86f38d952786c(image);
                return result;
            }
            PatternFill patternFill = transform.qle() as PatternFill;
            if (patternFill == null)
            {
                throw new NotImplementedException();
            }
            if (patternFill.bcdn() == FillKind.Rectangle)
            {
                Bitmap image2 = this.CreatePatternBitmap(patternFill, shapeContext);
                result = this.context.__n5feceb66ffc86f38d952786c(image2);
            }
        }
        return result;
    }

    private Bitmap CreateGradientBitmap(PictureFill2 fill, ShapeContext shapeContext)
    {
        PixelSize viewSize = this.context.__n5feceb66ffc86f38d952786c();
        // Each side is the context's pixel count scaled by the shape's size over the matrix's
        // along that axis, then rounded and raised to a power of two; for example, 300 becomes
        // 512.
        int width = this.NextPowerOfTwo((int)Math.Round(viewSize.awqn() * shapeContext.adwd().ene() / this.context.GetMatrix().ene()));
        PixelSize viewSize2 = this.context.__n5feceb66ffc86f38d952786c();
        int height = this.NextPowerOfTwo((int)Math.Round(viewSize2.awqm() * shapeContext.adwd().enf() / this.context.GetMatrix().enf()));
        PixelSize size = new PixelSize(width, height);
        Bitmap result;
        // The using block disposes the offscreen context once its bitmap has been taken.
        using (IRenderContext target = this.context.__n5feceb66ffc86f38d952786c(size.awqn(), size.awqm(), 1.0, 1.0))
        {
            target.Shear(0.5, -0.5, 0.0);
            double angle = fill.alpe() / 60000.0;
            double scale = 1.0;
            // The fill angle divided by 60000 is treated as degrees. Scale grows by |cos|+|sin| so
            // the rotated drawing still spans the square: 45 degrees gives about 1.414, while 0 or
            // 90 degrees gives 1.
            double radians = fill.alpe() / 60000.0 * 3.1415926535897931 / 180.0;
            scale *= (Math.Abs(Math.Cos(radians)) + Math.Abs(Math.Sin(radians)));
            // When snf() is set, the shape's rotation is added to the angle and its own
            // |cos|+|sin| factor is divided out.
            if (fill.snf())
            {
                angle += shapeContext.adwf() / 60000.0;
                double shapeRadians = shapeContext.adwf() / 60000.0 * 3.1415926535897931 / 180.0;
                scale /= (Math.Abs(Math.Cos(shapeRadians)) + Math.Abs(Math.Sin(shapeRadians)));
            }
            target.__n5feceb66ffc86f38d952786c(scale);
            target.Skew(0.0, 0.0, -angle);
            // Draws one quad per neighbouring pair of entries, so fewer than two entries draw
            // nothing. Each entry's adxn()/100 - 0.5 sets an x edge, and its adxm() is passed
            // before that edge's two points. For example, values 0 and 50 span x from -0.5 to 0
            // over y from -0.5 to 0.5.
            for (int i = 0; i < fill.snd().adxg() - 1; i++)
            {
                target.__n4e07408562bedb8b60ce05c1();
                target.__n5feceb66ffc86f38d952786c(fill.snd().adxg(i).adxm());
                target.__n5feceb66ffc86f38d952786c(fill.snd().adxg(i).adxn() / 100.0 - 0.5, -0.5, 0.0);
                target.__n5feceb66ffc86f38d952786c(fill.snd().adxg(i).adxn() / 100.0 - 0.5, 0.5, 0.0);
                target.__n5feceb66ffc86f38d952786c(fill.snd().adxg(i + 1).adxm());
                target.__n5feceb66ffc86f38d952786c(fill.snd().adxg(i + 1).adxn() / 100.0 - 0.5, 0.5, 0.0);
                target.__n5feceb66ffc86f38d952786c(fill.snd().adxg(i + 1).adxn() / 100.0 - 0.5, -0.5, 0.0);
                target.__nef2d127de37b942baad06145();
            }
            result = target.GetBitmap();
        }
        return result;
    }

    private Bitmap CreatePatternBitmap(PatternFill fill, ShapeContext shapeContext)
    {
        PixelSize viewSize = this.context.__n5feceb66ffc86f38d952786c();
        int width = this.NextPowerOfTwo((int)Math.Round(viewSize.awqn() * shapeContext.adwd().ene() / this.context.GetMatrix().ene()));
        PixelSize viewSize2 = this.context.__n5feceb66ffc86f38d952786c();
        int height = this.NextPowerOfTwo((int)Math.Round(viewSize2.awqm() * shapeContext.adwd().enf() / this.context.GetMatrix().enf()));
        PixelSize size = new PixelSize(width, height);
        Bitmap result;
        using (IRenderContext target = this.context.__n5feceb66ffc86f38d952786c(size.awqn(), size.awqm(), 1.0, 1.0))
        {
            target.Shear(0.5, -0.5, 0.0);
            // There is no fill angle here; only the shape's rotation applies when snf() is set,
            // using the same |cos|+|sin| division as the gradient.
            double angle = 0.0;
            double scale = 1.0;
            if (fill.snf())
            {
                angle += shapeContext.adwf() / 60000.0;
                double radians = shapeContext.adwf() / 60000.0 * 3.1415926535897931 / 180.0;
                scale /= (Math.Abs(Math.Cos(radians)) + Math.Abs(Math.Sin(radians)));
            }
            target.__n5feceb66ffc86f38d952786c(scale);
            target.Skew(0.0, 0.0, -angle);
            // Each pair of entries draws two quads that together form an L-shaped band against the
            // (0.5, 0.5) corner. The band lies between squares whose sides are adxn()/100 of entry
            // i and of entry i+1. For example, values 0 and 50 fill x and y from 0 to 0.5.
            for (int i = 0; i < fill.snd().adxg() - 1; i++)
            {
                target.__n4e07408562bedb8b60ce05c1();
                target.__n5feceb66ffc86f38d952786c(fill.snd().adxg(i).adxm());
                target.__n5feceb66ffc86f38d952786c(0.5 - fill.snd().adxg(i).adxn() / 100.0, 0.5, 0.0);
                target.__n5feceb66ffc86f38d952786c(0.5 - fill.snd().adxg(i).adxn() / 100.0, 0.5 - fill.snd().adxg(i).adxn() / 100.0, 0.0);
                target.__n5feceb66ffc86f38d952786c(fill.snd().adxg(i + 1).adxm());
                target.__n5feceb66ffc86f38d952786c(0.5 - fill.snd().adxg(i + 1).adxn() / 100.0, 0.5 - fill.snd().adxg(i + 1).adxn() / 100.0, 0.0);
                target.__n5feceb66ffc86f38d952786c(0.5 - fill.snd().adxg(i + 1).adxn() / 100.0, 0.5, 0.0);
                target.__nef2d127de37b942baad06145();
                target.__n4e07408562bedb8b60ce05c1();
                target.__n5feceb66ffc86f38d952786c(fill.snd().adxg(i).adxm());
                target.__n5feceb66ffc86f38d952786c(0.5, 0.5 - fill.snd().adxg(i).adxn() / 100.0, 0.0);
                target.__n5feceb66ffc86f38d952786c(0.5 - fill.snd().adxg(i).adxn() / 100.0, 0.5 - fill.snd().adxg(i).adxn() / 100.0, 0.0);
                target.__n5feceb66ffc86f38d952786c(fill.snd().adxg(i + 1).adxm());
                target.__n5feceb66ffc86f38d952786c(0.5 - fill.snd().adxg(i + 1).adxn() / 100.0, 0.5 - fill.snd().adxg(i + 1).adxn() / 100.0, 0.0);
                target.__n5feceb66ffc86f38d952786c(0.5, 0.5 - fill.snd().adxg(i + 1).adxn() / 100.0, 0.0);
                target.__nef2d127de37b942baad06145();
            }
            result = target.GetBitmap();
        }
        return result;
    }

    /// <summary>
    /// Returns the smallest power of two strictly greater than value, between 2 and 2048. For
    /// example, 300 gives 512 and 512 gives 1024, while 0 or a negative value gives 2. Any value of
    /// 2048 or more is capped at 2048.
    /// </summary>
    private int NextPowerOfTwo(int value)
    {
        int size = 2;
        for (int exponent = 1; exponent <= 11; exponent++)
        {
            size = 1 << exponent;
            if (size > value)
            {
                return size;
            }
        }
        return size;
    }
}

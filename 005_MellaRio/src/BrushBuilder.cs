/*
 * Holds one fill setting at a time and turns it into GDI+ brushes for the caller's drawing code.
 * Each Set method records the kind of fill in fillType and stores what that kind needs: a
 * GradientBrushBuilder, a HatchBrush or a TextureBrush. Every Create method switches on fillType.
 * It asks a gradient helper for a brush in the gradient case, returns or recolours the stored
 * brush for hatch and texture kinds, and falls back to a new white SolidBrush otherwise.
 * PaintBrush uses the same state to fill an area, and draws corner-shaded gradients itself as two
 * triangles. A later Set call changes the kind, but brushes stored by earlier calls stay in their
 * fields.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class BrushBuilder
{
    /// <summary>
    /// Set by both gradient setters and read only while fillType is Gradient.
    /// </summary>
    private GradientBrushBuilder gradient;
    /// <summary>
    /// Decides which field every Create method and PaintBrush reads; only the Set methods change
    /// it.
    /// </summary>
    private BorderStyle5 fillType;
    /// <summary>
    /// Created in the constructor, so SetTexturePath can use the field directly; the TextureFactory
    /// getter recreates it only if it has been cleared to null.
    /// </summary>
    private spr3463 textureFactory;
    private HatchBrush hatchBrush;
    private TextureBrush pathTextureBrush;
    private TextureBrush textureBrush;
    /// <summary>
    /// Built on first use through OutlineBrushSource and needed only for gradient outlines.
    /// </summary>
    private spr10094 outlineBrushSource = null;
    private FillInfo fillInfo;
    private GradientFill gradientFill;

    public BrushBuilder(FillInfo fillInfo)
    {
        this.fillInfo = fillInfo;
        this.textureFactory = new spr3463();
    }

    internal spr3463 TextureFactory
    {
        get
        {
            if (this.textureFactory == null)
            {
                this.textureFactory = new spr3463();
            }
            return this.textureFactory;
        }
    }

    /// <summary>
    /// Creates the helper on first access; later calls get the same instance.
    /// </summary>
    internal spr10094 OutlineBrushSource
    {
        get
        {
            if (this.outlineBrushSource == null)
            {
                this.outlineBrushSource = new spr10094();
            }
            return this.outlineBrushSource;
        }
    }

    internal object Owner
    {
        get
        {
            return this.fillInfo;
        }
    }

    internal GradientFill StyleSource
    {
        get
        {
            return this.gradientFill;
        }
    }

    /// <summary>
    /// The style and direction stored here decide whether PaintBrush takes the corner-shading
    /// branch.
    /// </summary>
    internal void SetGradient(Color startColor, Color endColor, ShadeStyle style, GradientDirection2 direction, ColorBlend blend)
    {
        this.fillType = BorderStyle5.Gradient;
        this.gradient = new GradientBrushBuilder(startColor, endColor, style, direction, blend);
    }

    /// <summary>
    /// Gradient variant that hands an int style, an angle and a scale to GradientBrushBuilder
    /// instead of a ShadeStyle and a direction.
    /// </summary>
    internal void SetGradientScaled(Color startColor, Color endColor, int style, float angle, float scale, ColorBlend blend)
    {
        this.fillType = BorderStyle5.Gradient;
        this.gradient = new GradientBrushBuilder(startColor, endColor, style, angle, scale, blend);
    }

    /// <summary>
    /// The hatch brush built here is also the template for the recoloured copies made by
    /// CreateTintedBrush and CreateShadedBrush.
    /// </summary>
    internal void SetHatch(Color foreColor, Color backColor, HatchStyle hatchStyle)
    {
        this.fillType = BorderStyle5.Pattern;
        this.hatchBrush = new HatchBrush(hatchStyle, foreColor, backColor);
    }

    /// <summary>
    /// The factory result is cast to TextureBrush, so a brush of any other type would throw
    /// InvalidCastException here.
    /// </summary>
    internal void SetTexturePath(Image image, GraphicsPath path)
    {
        this.fillType = BorderStyle5.Texture;
        this.pathTextureBrush = (TextureBrush) this.textureFactory.aefv(image, path);
    }

    /// <summary>
    /// Marks the fill as Picture and wraps the whole image in a TextureBrush.
    /// </summary>
    internal void SetTextureRect(Image image, RectangleF bounds)
    {
        this.fillType = BorderStyle5.Picture;
        this.textureBrush = new TextureBrush(image);
    }

    /// <summary>
    /// Only the gradient case builds from bounds. The other kinds hand back the stored brush
    /// object, so a caller that disposes it breaks later calls that return that same object.
    /// </summary>
    public Brush CreateBrush(RectangleF bounds)
    {
        switch (this.fillType)
        {
            case BorderStyle5.Gradient:
                return this.gradient.CreateBrush(bounds, false);

            case BorderStyle5.Texture:
                return this.pathTextureBrush;

            case BorderStyle5.Pattern:
                return this.hatchBrush;

            case BorderStyle5.Picture:
                return this.textureBrush;
        }
        // Reached when fillType is none of the four handled kinds, and a new white brush is made
        // on each such call.
        return new SolidBrush(Color.White);
    }

    /// <summary>
    /// In the gradient case the brush comes from OutlineBrushSource, built from the path, pen,
    /// reverse flag and factor, rather than from gradient.
    /// </summary>
    public Brush CreateOutlineBrush(GraphicsPath path, Pen pen, bool reverse, float factor)
    {
        switch (this.fillType)
        {
            case BorderStyle5.Gradient:
                return this.OutlineBrushSource.hfi(path, pen, reverse, factor);

            case BorderStyle5.Texture:
                return this.pathTextureBrush;

            case BorderStyle5.Pattern:
                return this.hatchBrush;

            case BorderStyle5.Picture:
                return this.textureBrush;
        }
        return new SolidBrush(Color.White);
    }

    /// <summary>
    /// Like CreateBrush, but passes reverse on to the gradient. PaintBrush calls this for every
    /// fill except corner shading.
    /// </summary>
    public Brush CreateFilledBrush(RectangleF bounds, bool reverse)
    {
        switch (this.fillType)
        {
            case BorderStyle5.Gradient:
                return this.gradient.CreateBrush(bounds, reverse);

            case BorderStyle5.Texture:
                return this.pathTextureBrush;

            case BorderStyle5.Pattern:
                return this.hatchBrush;

            case BorderStyle5.Picture:
                return this.textureBrush;
        }
        return new SolidBrush(Color.White);
    }

    /// <summary>
    /// Gradients are scaled through CreateScaledBrush and hatch patterns get a new recoloured
    /// HatchBrush, while textures come back unchanged.
    /// </summary>
    public Brush CreateTintedBrush(RectangleF bounds, float factor)
    {
        switch (this.fillType)
        {
            case BorderStyle5.Gradient:
                return this.gradient.CreateScaledBrush(bounds, factor);

            case BorderStyle5.Texture:
                return this.pathTextureBrush;

            case BorderStyle5.Pattern:
                // Each channel is multiplied and truncated, so R 200 with factor 0.5 gives 100.
                // The three-argument FromArgb makes both colours opaque, and a factor that pushes
                // a channel above 255 or below 0 makes FromArgb throw ArgumentException.
                return new HatchBrush(this.hatchBrush.HatchStyle, Color.FromArgb((int) (this.hatchBrush.ForegroundColor.R * factor), (int) (this.hatchBrush.ForegroundColor.G * factor), (int) (this.hatchBrush.ForegroundColor.B * factor)), Color.FromArgb((int) (this.hatchBrush.BackgroundColor.R * factor), (int) (this.hatchBrush.BackgroundColor.G * factor), (int) (this.hatchBrush.BackgroundColor.B * factor)));

            case BorderStyle5.Picture:
                return this.textureBrush;
        }
        return new SolidBrush(Color.White);
    }

    /// <summary>
    /// Fills bounds, or clipPath when one is given, with the current fill. This happens between a
    /// context call that returns a GraphicsState and a final call that receives that state back.
    /// </summary>
    public void PaintBrush(RenderContext2 context, GraphicsPath clipPath, RectangleF bounds, bool reverse)
    {
        GraphicsState state = context.__n4b227777d4dd1fc61c6f884f();
        context.__ne7f6c011776e8db7cd330b54();
        // When a clip path is given, it goes to the context before any drawing.
        if (clipPath != null)
        {
            context.__n5feceb66ffc86f38d952786c(clipPath);
        }
        // Stays true unless the gradient is FromCorner, which is drawn here instead of through
        // CreateFilledBrush.
        bool useBrush = true;
        if (this.fillType == BorderStyle5.Gradient)
        {
            Color firstColor = this.gradient.StartColor;
            Color secondColor = this.gradient.EndColor;
            // Reverse swaps the start and end colours for the corner triangles below.
            if (reverse)
            {
                firstColor = this.gradient.EndColor;
                secondColor = this.gradient.StartColor;
            }
            PointF topLeft = new PointF(bounds.X, bounds.Y);
            PointF topRight = new PointF(bounds.Right, bounds.Y);
            PointF bottomLeft = new PointF(bounds.X, bounds.Bottom);
            PointF bottomRight = new PointF(bounds.Right, bounds.Bottom);
            // FromCorner splits bounds along a diagonal into two triangles, each filled by its own
            // linear brush: 90 degrees gives a vertical blend and 0 a horizontal one. For a
            // Direction outside the four cases, useBrush is already false and nothing is painted.
            if (this.gradient.Style == ShadeStyle.FromCorner)
            {
                useBrush = false;
                LinearGradientBrush brush;
                switch (this.gradient.Direction)
                {
                    // TopLeft splits along the topLeft to bottomRight diagonal: the lower-left
                    // triangle gets the vertical blend and the upper-right one the horizontal
                    // blend. SetSigmaBellShape(1, 1) puts the end colour at the far edge with a
                    // bell-curve falloff, and TileFlipXY mirrors the gradient beyond bounds
                    // instead of repeating it.
                    case GradientDirection2.TopLeft:
                        brush = new LinearGradientBrush(bounds, firstColor, secondColor, 90f, true);
                        brush.WrapMode = WrapMode.TileFlipXY;
                        brush.SetSigmaBellShape(1f, 1f);
                        context.__n6b86b273ff34fce19d6b804e(brush, new PointF[] { topLeft, bottomLeft, bottomRight });
                        brush = new LinearGradientBrush(bounds, firstColor, secondColor, 0f, true);
                        brush.WrapMode = WrapMode.TileFlipXY;
                        brush.SetSigmaBellShape(1f, 1f);
                        context.__n6b86b273ff34fce19d6b804e(brush, new PointF[] { topLeft, topRight, bottomRight });
                        break;

                    // TopRight splits along the topRight to bottomLeft diagonal, and its first
                    // brush starts from secondColor so that the horizontal blend runs the other
                    // way.
                    case GradientDirection2.TopRight:
                        brush = new LinearGradientBrush(bounds, secondColor, firstColor, 0f, true);
                        brush.WrapMode = WrapMode.TileFlipXY;
                        brush.SetSigmaBellShape(1f, 1f);
                        context.__n6b86b273ff34fce19d6b804e(brush, new PointF[] { topLeft, topRight, bottomLeft });
                        brush = new LinearGradientBrush(bounds, firstColor, secondColor, 90f, true);
                        brush.WrapMode = WrapMode.TileFlipXY;
                        brush.SetSigmaBellShape(1f, 1f);
                        context.__n6b86b273ff34fce19d6b804e(brush, new PointF[] { topRight, bottomLeft, bottomRight });
                        break;

                    // BottomLeft also uses the topRight to bottomLeft diagonal, with the vertical
                    // blend reversed in the upper-left triangle.
                    case GradientDirection2.BottomLeft:
                        brush = new LinearGradientBrush(bounds, secondColor, firstColor, 90f, true);
                        brush.WrapMode = WrapMode.TileFlipXY;
                        brush.SetSigmaBellShape(1f, 1f);
                        context.__n6b86b273ff34fce19d6b804e(brush, new PointF[] { topLeft, topRight, bottomLeft });
                        brush = new LinearGradientBrush(bounds, firstColor, secondColor, 0f, true);
                        brush.WrapMode = WrapMode.TileFlipXY;
                        brush.SetSigmaBellShape(1f, 1f);
                        context.__n6b86b273ff34fce19d6b804e(brush, new PointF[] { topRight, bottomLeft, bottomRight });
                        break;

                    // BottomRight uses the topLeft to bottomRight diagonal, and both of its blends
                    // start from secondColor.
                    case GradientDirection2.BottomRight:
                        brush = new LinearGradientBrush(bounds, secondColor, firstColor, 0f, true);
                        brush.WrapMode = WrapMode.TileFlipXY;
                        brush.SetSigmaBellShape(1f, 1f);
                        context.__n6b86b273ff34fce19d6b804e(brush, new PointF[] { topLeft, bottomLeft, bottomRight });
                        brush = new LinearGradientBrush(bounds, secondColor, firstColor, 90f, true);
                        brush.WrapMode = WrapMode.TileFlipXY;
                        brush.SetSigmaBellShape(1f, 1f);
                        context.__n6b86b273ff34fce19d6b804e(brush, new PointF[] { topLeft, topRight, bottomRight });
                        break;
                }
            }
        }
        if (useBrush)
        {
            Brush fillBrush = this.CreateFilledBrush(bounds, reverse);
            // With a clip path, the brush and the path go to one context overload; otherwise the
            // brush and the rectangle go to another.
            if (clipPath != null)
            {
                context.__n5feceb66ffc86f38d952786c(fillBrush, clipPath);
            }
            else
            {
                context.__n6b86b273ff34fce19d6b804e(fillBrush, bounds);
            }
        }
        // Hands back the state obtained at the start, whichever branch ran.
        context.__n5feceb66ffc86f38d952786c(state);
    }

    /// <summary>
    /// The gradient case builds a GradientBrushBuilder2 from StyleSource and passes it a value
    /// taken from fillInfo. The hatch case keeps each colour's alpha, unlike CreateTintedBrush.
    /// </summary>
    public Brush CreateShadedBrush(GraphicsPath path, bool reverse, float factor)
    {
        switch (this.fillType)
        {
            case BorderStyle5.Gradient:
            {
                GradientBrushBuilder2 builder = new GradientBrushBuilder2(this.StyleSource);
                return builder.CreateBrush(path, null, this.fillInfo.aegz().armx(), reverse, factor);
            }
            case BorderStyle5.Texture:
                return this.pathTextureBrush;

            case BorderStyle5.Pattern:
                // Channels scale and truncate as in CreateTintedBrush, so G 150 with factor 0.8
                // gives 120, but alpha is copied. Factors that take a channel outside 0 to 255
                // make FromArgb throw.
                return new HatchBrush(this.hatchBrush.HatchStyle, Color.FromArgb(this.hatchBrush.ForegroundColor.A, (int) (this.hatchBrush.ForegroundColor.R * factor), (int) (this.hatchBrush.ForegroundColor.G * factor), (int) (this.hatchBrush.ForegroundColor.B * factor)), Color.FromArgb(this.hatchBrush.BackgroundColor.A, (int) (this.hatchBrush.BackgroundColor.R * factor), (int) (this.hatchBrush.BackgroundColor.G * factor), (int) (this.hatchBrush.BackgroundColor.B * factor)));

            case BorderStyle5.Picture:
                return this.textureBrush;
        }
        return new SolidBrush(Color.White);
    }
}

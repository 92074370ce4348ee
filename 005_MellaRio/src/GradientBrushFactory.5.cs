/*
 * Builds GDI+ brushes that fill a rectangle with a gradient between two colours. A factory is set
 * up once by one of two constructors, either with a style and a direction or with an explicit
 * angle, focus and scale. The useAngle flag that each constructor sets decides which branch
 * CreateBrush takes. CreateBrush returns a linear gradient for the diagonal, vertical and
 * horizontal styles, a path gradient for the centre and corner styles, and a solid brush when no
 * case matches. CreateScaledBrush swaps scaled colours into the fields for one CreateBrush call
 * and then puts the stored colours back.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial class GradientBrushFactory
{
    private Color firstColor;
    private Color secondColor;
    /// <summary>
    /// Read only when useAngle is false; angle, focus and scale are read only when it is true.
    /// </summary>
    private GradientStyle2 style;
    private GradientDirection direction;
    /// <summary>
    /// Optional. When non-null it is assigned to linear brushes only, never to the path-gradient
    /// brushes.
    /// </summary>
    private ColorBlend blend;
    private int angle;
    private float focus;
    private float scale;
    private bool useAngle;
    /// <summary>
    /// Style mode. Angle, focus and scale keep their default of zero and are not read.
    /// </summary>
    public GradientBrushFactory(Color color1, Color color2, GradientStyle2 style, GradientDirection direction, ColorBlend blend)
    {
        this.firstColor = color1;
        this.secondColor = color2;
        this.style = style;
        this.direction = direction;
        this.blend = blend;
        this.useAngle = false;
    }

    /// <summary>
    /// Angle mode. Style and direction are not read, and the angle in degrees is passed with
    /// isAngleScaleable false, so the rectangle's shape does not skew it.
    /// </summary>
    public GradientBrushFactory(Color color1, Color color2, int angle, float focus, float scale, ColorBlend blend)
    {
        this.firstColor = color1;
        this.secondColor = color2;
        this.angle = angle;
        this.focus = focus;
        this.scale = scale;
        this.blend = blend;
        this.useAngle = true;
    }

    /// <summary>
    /// swapColors exchanges the two colours for this call only and leaves the fields unchanged.
    /// </summary>
    public Brush CreateBrush(RectangleF rect, bool swapColors)
    {
        // A rectangle with no width or no height gets a plain white brush instead of a gradient.
        if (rect.Width <= 0f)
        {
            return new SolidBrush(Color.White);
        }
        if (rect.Height <= 0f)
        {
            return new SolidBrush(Color.White);
        }
        Color color = this.firstColor;
        Color color2 = this.secondColor;
        if (swapColors)
        {
            color = this.secondColor;
            color2 = this.firstColor;
        }
        if (this.useAngle)
        {
            LinearGradientBrush brush7 = new LinearGradientBrush(rect, color, color2, (float) this.angle, false);
            brush7.WrapMode = WrapMode.TileFlipXY;
            // The first argument is the point from 0 to 1 where the second colour peaks. At 1 the
            // gradient ends on it; at 0.5 it peaks mid-way and fades back toward the first colour
            // at both edges.
            brush7.SetSigmaBellShape(this.focus, this.scale);
            if (this.blend != null)
            {
                // Assigning InterpolationColors replaces the bell-shaped falloff with the blend's
                // own colours and positions.
                brush7.InterpolationColors = this.blend;
            }
            return brush7;
        }
        GradientStyle2 style = this.style;
        // Any style other than the four linear ones is handled first, as a path gradient or as a
        // solid fill.
        if ((style != GradientStyle2.DiagonalUp) && (style != GradientStyle2.DiagonalDown)
            && (style != GradientStyle2.Vertical) && (style != GradientStyle2.Horizontal))
        {
            if (style == GradientStyle2.FromCenter)
            {
                // For FromCenter, the FromTopToBottom direction puts the second colour in the
                // middle and the first at the border.
                if (this.direction == GradientDirection.FromTopToBottom)
                {
                    Color swap = color2;
                    color2 = color;
                    color = swap;
                }
                GraphicsPath centerPath = new GraphicsPath();
                centerPath.AddRectangle(rect);
                // A path brush's centre point defaults to the centroid of the path, here the
                // middle of the rectangle. The centre colour fades out to the single surround
                // colour at the edges.
                return new PathGradientBrush(centerPath.PathPoints) { 
                    CenterColor = color,
                    SurroundColors = new Color[] { color2 }
                };
            }
            if (style != GradientStyle2.FromCorner)
            {
                return new SolidBrush(color);
            }
            // The rectangle is a struct copy, so the caller's value is untouched. Doubling it and
            // shifting it puts its centroid on one corner of the original. With (0,0,100,50):
            // FromLeftToRight gives (-100,-50,200,100), centred at the top-left (0,0).
            // FromTopToBottom centres at (100,0), FromCenter at (0,50) and
            // FromBottomRightToUpperLeft at (100,50). Any other direction leaves the gradient
            // centred.
            switch (this.direction)
            {
                case GradientDirection.FromLeftToRight:
                    rect.X -= rect.Width;
                    rect.Y -= rect.Height;
                    rect.Width *= 2f;
                    rect.Height *= 2f;
                    break;

                case GradientDirection.FromTopToBottom:
                    rect.Y -= rect.Height;
                    rect.Width *= 2f;
                    rect.Height *= 2f;
                    break;

                case GradientDirection.FromCenter:
                    rect.X -= rect.Width;
                    rect.Width *= 2f;
                    rect.Height *= 2f;
                    break;

                case GradientDirection.FromBottomRightToUpperLeft:
                    rect.Width *= 2f;
                    rect.Height *= 2f;
                    break;
            }
            GraphicsPath cornerPath = new GraphicsPath();
            cornerPath.AddRectangle(rect);
            return new PathGradientBrush(cornerPath.PathPoints) { 
                CenterColor = color,
                SurroundColors = new Color[] { color2 }
            };
        }
        // The style picks the angle: DiagonalUp -45, DiagonalDown 45, Vertical 90 and Horizontal
        // 0. The direction picks the colour order and the bell focus, 1 for a plain edge-to-edge
        // ramp and 0.5 for a band peaking in the middle.
        LinearGradientBrush b = null;
        if (style == GradientStyle2.DiagonalUp)
        {
            switch (this.direction)
            {
                case GradientDirection.FromLeftToRight:
                    // Under DiagonalUp the colour order for each direction is the reverse of the
                    // other three styles. Here FromLeftToRight starts from the second colour.
                    b = new LinearGradientBrush(rect, color2, color, -45f, true);
                    b.WrapMode = WrapMode.TileFlipXY;
                    b.SetSigmaBellShape(1f, 1f);
                    break;

                case GradientDirection.FromTopToBottom:
                    b = new LinearGradientBrush(rect, color, color2, -45f, true);
                    b.WrapMode = WrapMode.TileFlipXY;
                    b.SetSigmaBellShape(1f, 1f);
                    break;

                case GradientDirection.FromCenter:
                    b = new LinearGradientBrush(rect, color2, color, -45f, true);
                    b.WrapMode = WrapMode.TileFlipXY;
                    b.SetSigmaBellShape(0.5f, 1f);
                    break;

                case GradientDirection.FromBottomRightToUpperLeft:
                    b = new LinearGradientBrush(rect, color, color2, -45f, true);
                    b.WrapMode = WrapMode.TileFlipXY;
                    b.SetSigmaBellShape(0.5f, 1f);
                    break;
            }
        }
        else if (style == GradientStyle2.DiagonalDown)
        {
            switch (this.direction)
            {
                case GradientDirection.FromLeftToRight:
                    b = new LinearGradientBrush(rect, color, color2, 45f, true);
                    b.WrapMode = WrapMode.TileFlipXY;
                    b.SetSigmaBellShape(1f, 1f);
                    break;

                case GradientDirection.FromTopToBottom:
                    b = new LinearGradientBrush(rect, color2, color, 45f, true);
                    b.WrapMode = WrapMode.TileFlipXY;
                    b.SetSigmaBellShape(1f, 1f);
                    break;

                case GradientDirection.FromCenter:
                    b = new LinearGradientBrush(rect, color, color2, 45f, true);
                    b.WrapMode = WrapMode.TileFlipXY;
                    b.SetSigmaBellShape(0.5f, 1f);
                    break;

                case GradientDirection.FromBottomRightToUpperLeft:
                    b = new LinearGradientBrush(rect, color2, color, 45f, true);
                    b.WrapMode = WrapMode.TileFlipXY;
                    b.SetSigmaBellShape(0.5f, 1f);
                    break;
            }
        }
        else if (style == GradientStyle2.Vertical)
        {
            switch (this.direction)
            {
                case GradientDirection.FromLeftToRight:
                    b = new LinearGradientBrush(rect, color, color2, 90f, true);
                    b.WrapMode = WrapMode.TileFlipXY;
                    b.SetSigmaBellShape(1f, 1f);
                    break;

                case GradientDirection.FromTopToBottom:
                    b = new LinearGradientBrush(rect, color2, color, 90f, true);
                    b.WrapMode = WrapMode.TileFlipXY;
                    b.SetSigmaBellShape(1f, 1f);
                    break;

                case GradientDirection.FromCenter:
                    b = new LinearGradientBrush(rect, color, color2, 90f, true);
                    b.WrapMode = WrapMode.TileFlipXY;
                    b.SetSigmaBellShape(0.5f, 1f);
                    break;

                case GradientDirection.FromBottomRightToUpperLeft:
                    b = new LinearGradientBrush(rect, color2, color, 90f, true);
                    b.WrapMode = WrapMode.TileFlipXY;
                    b.SetSigmaBellShape(0.5f, 1f);
                    break;
            }
        }
        else
        {
            switch (this.direction)
            {
                case GradientDirection.FromLeftToRight:
                    b = new LinearGradientBrush(rect, color, color2, 0f, true);
                    b.WrapMode = WrapMode.TileFlipXY;
                    b.SetSigmaBellShape(1f, 1f);
                    break;

                case GradientDirection.FromTopToBottom:
                    b = new LinearGradientBrush(rect, color2, color, 0f, true);
                    b.WrapMode = WrapMode.TileFlipXY;
                    b.SetSigmaBellShape(1f, 1f);
                    break;

                case GradientDirection.FromCenter:
                    b = new LinearGradientBrush(rect, color, color2, 0f, true);
                    b.SetSigmaBellShape(0.5f, 1f);
                    break;

                case GradientDirection.FromBottomRightToUpperLeft:
                    b = new LinearGradientBrush(rect, color2, color, 0f, true);
                    b.WrapMode = WrapMode.TileFlipXY;
                    b.SetSigmaBellShape(0.5f, 1f);
                    break;
            }
        }
        // A direction that matches none of the cases leaves b null, and the first colour is used
        // as a solid fill.
        if (b == null)
        {
            return new SolidBrush(color);
        }
        if (this.blend != null)
        {
            b.InterpolationColors = this.blend;
        }
        return b;
    }

    /// <summary>
    /// The colours are scaled per channel. With factor 0.5, R=200 becomes 100. With factor 1.5,
    /// R=200 would become 300 and is held at 255. The three-argument FromArgb also makes the
    /// scaled colours fully opaque.
    /// </summary>
    public Brush CreateScaledBrush(RectangleF rect, float factor)
    {
        // The size check is repeated here, so an empty rectangle returns before the fields are
        // touched.
        if (rect.Width <= 0f)
        {
            return new SolidBrush(Color.White);
        }
        if (rect.Height <= 0f)
        {
            return new SolidBrush(Color.White);
        }
        // CreateBrush reads the colour fields, so the scaled colours are written into them for the
        // call and the originals are kept here.
        Color color3 = this.firstColor;
        Color color4 = this.secondColor;
        try
        {
            // A negative factor gives a channel below 0. FromArgb rejects that with an exception,
            // and the finally block still restores the fields.
            this.firstColor = Color.FromArgb(System.Math.Min(255, (int) (this.firstColor.R * factor)), System.Math.Min(255, (int) (this.firstColor.G * factor)), System.Math.Min(255, (int) (this.firstColor.B * factor)));
            // Color.Empty has zero channels and would scale to opaque black. Resetting it keeps an
            // empty colour empty.
            if (color3.IsEmpty)
            {
                this.firstColor = Color.Empty;
            }
            this.secondColor = Color.FromArgb(System.Math.Min(255, (int) (this.secondColor.R * factor)), System.Math.Min(255, (int) (this.secondColor.G * factor)), System.Math.Min(255, (int) (this.secondColor.B * factor)));
            if (color4.IsEmpty)
            {
                this.secondColor = Color.Empty;
            }
            return this.CreateBrush(rect, false);
        }
        finally
        {
            // Restoring in finally leaves the fields as they were, whether CreateBrush returns or
            // throws.
            this.firstColor = color3;
            this.secondColor = color4;
        }
    }
}

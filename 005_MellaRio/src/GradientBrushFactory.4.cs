/*
 * Turns a two-colour gradient description into GDI+ brushes for whatever rectangle it is later
 * given. One constructor stores a FillMode3 and GradientDirection preset, the other an explicit
 * angle with bell focus and scale, and useAngle records which one ran. CreateBrush reads these
 * fields and builds a linear or path gradient through CreateLinearBrush or CreatePathBrush.
 * CreateScaledBrush briefly overwrites both colour fields with scaled copies, calls CreateBrush,
 * then puts the originals back. A non-null ColorBlend replaces the two-colour ramp on linear
 * brushes; path brushes never use it.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial class GradientBrushFactory
{
    private Color startColor;
    private Color endColor;
    /// <summary>
    /// fillMode and direction matter only when useAngle is false, and angle, focus and scale only
    /// when it is true.
    /// </summary>
    private FillMode3 fillMode;
    private GradientDirection direction;
    private System.Drawing.Drawing2D.ColorBlend colorBlend;
    private int angle;
    private float focus;
    private float scale;
    private bool useAngle;

    public GradientBrushFactory(Color startColor, Color endColor, FillMode3 fillMode, GradientDirection direction, System.Drawing.Drawing2D.ColorBlend colorBlend)
    {
        this.startColor = startColor;
        this.endColor = endColor;
        this.fillMode = fillMode;
        this.direction = direction;
        this.colorBlend = colorBlend;
        this.useAngle = false;
    }

    public GradientBrushFactory(Color startColor, Color endColor, int angle, float focus, float scale, System.Drawing.Drawing2D.ColorBlend colorBlend)
    {
        this.startColor = startColor;
        this.endColor = endColor;
        this.angle = angle;
        this.focus = focus;
        this.scale = scale;
        this.colorBlend = colorBlend;
        this.useAngle = true;
    }

    public System.Drawing.Brush CreateBrush(System.Drawing.RectangleF bounds, bool swapColors)
    {
        // A rectangle without positive width and height gets a white solid brush, whatever the
        // colours are.
        if (bounds.Width <= 0f || bounds.Height <= 0f)
        {
            return new SolidBrush(Color.White);
        }

        Color color = this.startColor;
        Color color2 = this.endColor;
        // This swap applies to every branch; FromCenter with Variant2 swaps again, so there the
        // two swaps cancel.
        if (swapColors)
        {
            color = this.endColor;
            color2 = this.startColor;
        }

        if (this.useAngle)
        {
            // This brush passes false for angle scaling, while the preset brushes pass true and so
            // tilt with the rectangle's aspect. Setting InterpolationColors afterwards replaces
            // the bell-shaped blend.
            System.Drawing.Drawing2D.LinearGradientBrush angleBrush = new System.Drawing.Drawing2D.LinearGradientBrush(bounds, color, color2, (float)this.angle, false);
            angleBrush.WrapMode = System.Drawing.Drawing2D.WrapMode.TileFlipXY;
            angleBrush.SetSigmaBellShape(this.focus, this.scale);
            if (this.colorBlend != null)
            {
                angleBrush.InterpolationColors = this.colorBlend;
            }
            return angleBrush;
        }

        System.Drawing.Drawing2D.LinearGradientBrush brush = null;
        // The preset linear modes use these angles: DiagonalUp -45, DiagonalDown 45, Horizontal 90
        // and Vertical 0 degrees. A bell focus of 1 ramps to the second colour passed at the far
        // side, and 0.5 puts it in the middle with the first colour at both edges. DiagonalUp
        // passes the colours in the reverse order of the other modes.
        switch (this.fillMode)
        {
            case FillMode3.DiagonalUp:
                switch (this.direction)
                {
                    case GradientDirection.Variant1:
                        brush = CreateLinearBrush(bounds, color2, color, -45f, 1f);
                        break;
                    case GradientDirection.Variant2:
                        brush = CreateLinearBrush(bounds, color, color2, -45f, 1f);
                        break;
                    case GradientDirection.Variant3:
                        brush = CreateLinearBrush(bounds, color2, color, -45f, 0.5f);
                        break;
                    case GradientDirection.Variant4:
                        brush = CreateLinearBrush(bounds, color, color2, -45f, 0.5f);
                        break;
                }
                break;

            case FillMode3.DiagonalDown:
                switch (this.direction)
                {
                    case GradientDirection.Variant1:
                        brush = CreateLinearBrush(bounds, color, color2, 45f, 1f);
                        break;
                    case GradientDirection.Variant2:
                        brush = CreateLinearBrush(bounds, color2, color, 45f, 1f);
                        break;
                    case GradientDirection.Variant3:
                        brush = CreateLinearBrush(bounds, color, color2, 45f, 0.5f);
                        break;
                    case GradientDirection.Variant4:
                        brush = CreateLinearBrush(bounds, color2, color, 45f, 0.5f);
                        break;
                }
                break;

            case FillMode3.Horizontal:
                switch (this.direction)
                {
                    case GradientDirection.Variant1:
                        brush = CreateLinearBrush(bounds, color, color2, 90f, 1f);
                        break;
                    case GradientDirection.Variant2:
                        brush = CreateLinearBrush(bounds, color2, color, 90f, 1f);
                        break;
                    case GradientDirection.Variant3:
                        brush = CreateLinearBrush(bounds, color, color2, 90f, 0.5f);
                        break;
                    case GradientDirection.Variant4:
                        brush = CreateLinearBrush(bounds, color2, color, 90f, 0.5f);
                        break;
                }
                break;

            case FillMode3.Vertical:
                switch (this.direction)
                {
                    case GradientDirection.Variant1:
                        brush = CreateLinearBrush(bounds, color, color2, 0f, 1f);
                        break;
                    case GradientDirection.Variant2:
                        brush = CreateLinearBrush(bounds, color2, color, 0f, 1f);
                        break;
                    case GradientDirection.Variant3:
                        brush = CreateLinearBrush(bounds, color, color2, 0f, 0.5f);
                        break;
                    case GradientDirection.Variant4:
                        brush = CreateLinearBrush(bounds, color2, color, 0f, 0.5f);
                        break;
                }
                break;

            // The centre colour sits in the middle of the rectangle and the other colour on its
            // boundary.
            case FillMode3.FromCenter:
                if (this.direction == GradientDirection.Variant2)
                {
                    System.Drawing.Color color3 = color;
                    color = color2;
                    color2 = color3;
                }
                return CreatePathBrush(bounds, color, color2);

            // The rectangle is doubled and shifted so the path's centre lands on one corner of the
            // original. For bounds (0, 0, 10, 10), Variant1 gives (-10, -10, 20, 20), centred on
            // the top-left corner; Variant2, 3 and 4 give the top-right, bottom-left and
            // bottom-right. bounds is a struct copy, so the caller's rectangle does not change.
            case FillMode3.FromCorner:
                switch (this.direction)
                {
                    case GradientDirection.Variant1:
                        bounds.X -= bounds.Width;
                        bounds.Y -= bounds.Height;
                        bounds.Width *= 2f;
                        bounds.Height *= 2f;
                        break;
                    case GradientDirection.Variant2:
                        bounds.Y -= bounds.Height;
                        bounds.Width *= 2f;
                        bounds.Height *= 2f;
                        break;
                    case GradientDirection.Variant3:
                        bounds.X -= bounds.Width;
                        bounds.Width *= 2f;
                        bounds.Height *= 2f;
                        break;
                    case GradientDirection.Variant4:
                        bounds.Width *= 2f;
                        bounds.Height *= 2f;
                        break;
                }
                return CreatePathBrush(bounds, color, color2);

            // Any other FillMode3 value gives a solid brush of the first colour, after any swap.
            default:
                return new SolidBrush(color);
        }

        // brush stays null when a linear mode meets a direction outside the four variants.
        if (brush == null)
        {
            return new SolidBrush(color);
        }
        if (this.colorBlend != null)
        {
            brush.InterpolationColors = this.colorBlend;
        }
        return brush;
    }

    /// <summary>
    /// Each channel is multiplied by factor and truncated. Factor 0.5 turns (200, 100, 40) into
    /// (100, 50, 20), and 1.5 gives (255, 150, 60), since 300 is capped. A negative factor yields a
    /// negative channel, which FromArgb rejects with an ArgumentException.
    /// </summary>
    public System.Drawing.Brush CreateScaledBrush(System.Drawing.RectangleF bounds, float factor)
    {
        if (bounds.Width <= 0f || bounds.Height <= 0f)
        {
            return new System.Drawing.SolidBrush(Color.White);
        }

        Color color = this.startColor;
        Color color2 = this.endColor;
        // The fields are overwritten because CreateBrush reads them directly, and the finally
        // block restores them whether the call returns or throws.
        try
        {
            // The three-argument FromArgb makes the colour fully opaque, so the original alpha is
            // dropped. A channel that the factor pushes above 255 is held at 255.
            this.startColor = Color.FromArgb(System.Math.Min(255, (int)(this.startColor.R * factor)), System.Math.Min(255, (int)(this.startColor.G * factor)), System.Math.Min(255, (int)(this.startColor.B * factor)));
            // An empty colour has zero channels and would come out opaque black, so it is kept
            // empty instead.
            if (color.IsEmpty)
            {
                this.startColor = System.Drawing.Color.Empty;
            }
            this.endColor = System.Drawing.Color.FromArgb(System.Math.Min(255, (int)(this.endColor.R * factor)), System.Math.Min(255, (int)(this.endColor.G * factor)), System.Math.Min(255, (int)(this.endColor.B * factor)));
            if (color2.IsEmpty)
            {
                this.endColor = System.Drawing.Color.Empty;
            }
            return this.CreateBrush(bounds, false);
        }
        finally
        {
            this.startColor = color;
            this.endColor = color2;
        }
    }

    /// <summary>
    /// The angle is in degrees clockwise from the x-axis, and a bell scale of 1 brings the far
    /// colour to full strength at the focus.
    /// </summary>
    private static System.Drawing.Drawing2D.LinearGradientBrush CreateLinearBrush(System.Drawing.RectangleF bounds, Color from, Color to, float gradientAngle, float bellFocus)
    {
        System.Drawing.Drawing2D.LinearGradientBrush brush = new System.Drawing.Drawing2D.LinearGradientBrush(bounds, from, to, gradientAngle, true);
        brush.WrapMode = System.Drawing.Drawing2D.WrapMode.TileFlipXY;
        brush.SetSigmaBellShape(bellFocus, 1f);
        return brush;
    }

    /// <summary>
    /// The rectangle's four corners form the path, they share one surround colour, and the centre
    /// colour sits at the rectangle's middle.
    /// </summary>
    private static System.Drawing.Brush CreatePathBrush(System.Drawing.RectangleF bounds, Color centerColor, Color surroundColor)
    {
        GraphicsPath path = new GraphicsPath();
        path.AddRectangle(bounds);
        System.Drawing.PointF[] fArray = path.PathPoints;
        System.Drawing.Drawing2D.PathGradientBrush brush = new System.Drawing.Drawing2D.PathGradientBrush(fArray);
        brush.CenterColor = centerColor;
        Color[] colorArray = new Color[] { surroundColor };
        brush.SurroundColors = colorArray;
        return brush;
    }
}

/*
 * Creates GDI+ brushes for a two-colour gradient over a rectangle, in one of two modes fixed by
 * the constructor: an explicit angle with bell-shaped falloff, or a style and direction pair
 * mapped to a linear brush or a rectangular path brush. CreateScaledBrush reuses CreateBrush after
 * brightening or darkening both colours for the length of one call. An optional ColorBlend, when
 * set, replaces the two-colour interpolation of linear brushes.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

partial class GradientBrushFactory2 {
    private Color startColor;
    private Color endColor;
    private GradientStyle2 style;
    private GradientDirection direction;
    /// <summary>
    /// Used only for linear brushes; path brushes ignore it.
    /// </summary>
    private ColorBlend blend;
    private int angle;
    private float sigmaFocus;
    private float sigmaScale;
    /// <summary>
    /// True selects the angle mode, in which style and direction are ignored; false uses them and
    /// ignores angle, sigmaFocus and sigmaScale.
    /// </summary>
    private bool useAngle;
    public GradientBrushFactory2(Color startColor, Color endColor, GradientStyle2 style, GradientDirection direction, ColorBlend blend) {
        this.startColor = startColor;
        this.endColor = endColor;
        this.style = style;
        this.direction = direction;
        this.blend = blend;
        useAngle = false;
    }
    public GradientBrushFactory2(Color startColor, Color endColor, int angle, float sigmaFocus, float sigmaScale, ColorBlend blend) {
        this.startColor = startColor;
        this.endColor = endColor;
        this.angle = angle;
        this.sigmaFocus = sigmaFocus;
        this.sigmaScale = sigmaScale;
        this.blend = blend;
        useAngle = true;
    }
    public Brush CreateBrush(RectangleF rect, bool swapColors) {
        // A rectangle with no area yields a plain white brush rather than a gradient.
        if (rect.Width <= 0 || rect.Height <= 0) {
            return new SolidBrush(Color.White);
        }
        Color first = startColor;
        Color second = endColor;
        if (swapColors) {
            first = endColor;
            second = startColor;
        }
        if (useAngle) {
            LinearGradientBrush angled = null;
            // The angle is not scaled with the rectangle's aspect ratio, and TileFlipXY mirrors
            // the gradient when painting beyond the rectangle.
            angled = new LinearGradientBrush(rect, first, second, (float)angle, false);
            angled.WrapMode = WrapMode.TileFlipXY;
            angled.SetSigmaBellShape(sigmaFocus, sigmaScale);
            if (blend != null) {
                angled.InterpolationColors = blend;
            }
            return angled;
        }
        // Each of these four styles fixes the gradient angle (Horizontal -45, Vertical 45, Center
        // 90, In_Out 0). The direction picks the colour order and a bell focus: 1 ends the
        // gradient at the far edge, while 0.5 puts the second colour in the middle and the first
        // at both edges.
        if (style == GradientStyle2.Horizontal || style == GradientStyle2.Vertical
            || style == GradientStyle2.Center || style == GradientStyle2.In_Out) {
            LinearGradientBrush linear = null;
            switch (style) {
            case GradientStyle2.Horizontal:
                switch (direction) {
                case GradientDirection.Upword_Diagonal:
                    linear = CreateLinearBrush(rect, second, first, -45f, 1f);
                    break;
                case GradientDirection.Downward_Diagonal:
                    linear = CreateLinearBrush(rect, first, second, -45f, 1f);
                    break;
                case GradientDirection.Vertical:
                    linear = CreateLinearBrush(rect, second, first, -45f, 0.5f);
                    break;
                case GradientDirection.Horizontal:
                    linear = CreateLinearBrush(rect, first, second, -45f, 0.5f);
                    break;
                }
                break;
            case GradientStyle2.Vertical:
                switch (direction) {
                case GradientDirection.Upword_Diagonal:
                    linear = CreateLinearBrush(rect, first, second, 45f, 1f);
                    break;
                case GradientDirection.Downward_Diagonal:
                    linear = CreateLinearBrush(rect, second, first, 45f, 1f);
                    break;
                case GradientDirection.Vertical:
                    linear = CreateLinearBrush(rect, first, second, 45f, 0.5f);
                    break;
                case GradientDirection.Horizontal:
                    linear = CreateLinearBrush(rect, second, first, 45f, 0.5f);
                    break;
                }
                break;
            case GradientStyle2.Center:
                switch (direction) {
                case GradientDirection.Upword_Diagonal:
                    linear = CreateLinearBrush(rect, first, second, 90f, 1f);
                    break;
                case GradientDirection.Downward_Diagonal:
                    linear = CreateLinearBrush(rect, second, first, 90f, 1f);
                    break;
                case GradientDirection.Vertical:
                    linear = CreateLinearBrush(rect, first, second, 90f, 0.5f);
                    break;
                case GradientDirection.Horizontal:
                    linear = CreateLinearBrush(rect, second, first, 90f, 0.5f);
                    break;
                }
                break;
            case GradientStyle2.In_Out:
                switch (direction) {
                case GradientDirection.Upword_Diagonal:
                    linear = CreateLinearBrush(rect, first, second, 0f, 1f);
                    break;
                case GradientDirection.Downward_Diagonal:
                    linear = CreateLinearBrush(rect, second, first, 0f, 1f);
                    break;
                case GradientDirection.Vertical:
                    // This case builds its brush directly, so it keeps the default wrap mode
                    // instead of TileFlipXY.
                    linear = new LinearGradientBrush(rect, first, second, 0f, true);
                    linear.SetSigmaBellShape(0.5f, 1f);
                    break;
                case GradientDirection.Horizontal:
                    linear = CreateLinearBrush(rect, second, first, 0f, 0.5f);
                    break;
                }
                break;
            }
            // A direction outside the four handled values leaves no brush, so a solid fill in the
            // first colour is used.
            if (linear == null) {
                return new SolidBrush(first);
            }
            if (blend != null) {
                linear.InterpolationColors = blend;
            }
            return linear;
        }
        // The first colour fills the centre of the rectangle and fades to the second at its edges;
        // Downward_Diagonal swaps the two.
        if (style == GradientStyle2.Diagonal_Up) {
            if (direction == GradientDirection.Downward_Diagonal) {
                Color swap = second;
                second = first;
                first = swap;
            }
            return CreatePathBrush(rect, first, second);
        }
        if (style == GradientStyle2.Diagonal_Down) {
            // The rectangle is doubled in both dimensions and shifted so that its centre, where
            // the path brush places the first colour, lands on one corner of the original:
            // Upword_Diagonal top-left, Downward_Diagonal top-right, Vertical bottom-left,
            // Horizontal bottom-right. For example, (0,0,100,50) under Upword_Diagonal becomes
            // (-100,-50,200,100), centred at (0,0). rect is a copy, so the caller's value is
            // unchanged.
            switch (direction) {
            case GradientDirection.Upword_Diagonal:
                rect.X -= rect.Width;
                rect.Y -= rect.Height;
                rect.Width *= 2;
                rect.Height *= 2;
                break;
            case GradientDirection.Downward_Diagonal:
                rect.Y -= rect.Height;
                rect.Width *= 2;
                rect.Height *= 2;
                break;
            case GradientDirection.Vertical:
                rect.X -= rect.Width;
                rect.Width *= 2;
                rect.Height *= 2;
                break;
            case GradientDirection.Horizontal:
                rect.Width *= 2;
                rect.Height *= 2;
                break;
            }
            return CreatePathBrush(rect, first, second);
        }
        // Any other style falls back to a solid brush in the first colour.
        return new SolidBrush(first);
    }
    public Brush CreateScaledBrush(RectangleF rect, float factor) {
        if (rect.Width <= 0 || rect.Height <= 0) {
            return new SolidBrush(Color.White);
        }
        Color savedStart = startColor;
        Color savedEnd = endColor;
        try {
            // Each RGB component is multiplied and capped at 255, and alpha becomes opaque: factor
            // 1.2 turns 230 into 255 and 100 into 120. A negative factor gives negative
            // components, which Color.FromArgb rejects with an exception.
            startColor = Color.FromArgb(System.Math.Min(255, (int)(startColor.R * factor)), System.Math.Min(255, (int)(startColor.G * factor)), System.Math.Min(255, (int)(startColor.B * factor)));
            // An empty colour would otherwise become opaque black, so it is kept empty.
            if (savedStart.IsEmpty) {
                startColor = Color.Empty;
            }
            endColor = Color.FromArgb(System.Math.Min(255, (int)(endColor.R * factor)), System.Math.Min(255, (int)(endColor.G * factor)), System.Math.Min(255, (int)(endColor.B * factor)));
            if (savedEnd.IsEmpty) {
                endColor = Color.Empty;
            }
            return CreateBrush(rect, false);
        } finally {
            // The fields are restored even if building the brush throws, so the scaling affects
            // only this call.
            startColor = savedStart;
            endColor = savedEnd;
        }
    }
    /// <summary>
    /// The angle scales with the rectangle, and focus is where the end colour peaks in a
    /// bell-shaped falloff at full scale.
    /// </summary>
    private static LinearGradientBrush CreateLinearBrush(RectangleF rect, Color from, Color to, float gradientAngle, float focus) {
        LinearGradientBrush brush = new LinearGradientBrush(rect, from, to, gradientAngle, true);
        brush.WrapMode = WrapMode.TileFlipXY;
        brush.SetSigmaBellShape(focus, 1f);
        return brush;
    }
    /// <summary>
    /// The path follows the rectangle's four corners and the single surround colour applies to all
    /// of them, so the gradient runs from the centre out to every edge.
    /// </summary>
    private static PathGradientBrush CreatePathBrush(RectangleF rect, Color center, Color surround) {
        GraphicsPath path = new GraphicsPath();
        path.AddRectangle(rect);
        PointF[] points = path.PathPoints;
        PathGradientBrush brush = new PathGradientBrush(points);
        brush.CenterColor = center;
        Color[] surroundColors = new Color[1];
        surroundColors[0] = surround;
        brush.SurroundColors = surroundColors;
        return brush;
    }
}

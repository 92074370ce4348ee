/*
 * Creates GDI+ brushes from two colors in one of two modes, chosen by the constructor used. The
 * angle mode uses a sigma bell shape; the style-and-direction mode yields linear, centered or
 * corner path gradients. The useAngle flag records which set of fields applies, and the other
 * mode's fields keep their defaults. CreateBrush(bounds, reverse) builds every brush; the factor
 * overload temporarily overwrites the two color fields, calls it, and then restores them.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial class GradientBrushFactory
{
    private Color firstColor;
    private Color secondColor;
    private GradientStyle3 gradientStyle;
    private GradientDirection gradientDirection;
    private ColorBlend colorBlend;
    private int angle;
    private float sigmaFocus;
    private float sigmaScale;
    /// <summary>
    /// True only after the angle constructor. It decides whether CreateBrush reads angle,
    /// sigmaFocus and sigmaScale, or gradientStyle and gradientDirection.
    /// </summary>
    private bool useAngle;

    public GradientBrushFactory(Color color1, Color color2, GradientStyle3 style, GradientDirection direction, ColorBlend blend)
    {
        firstColor = color1;
        secondColor = color2;
        gradientStyle = style;
        gradientDirection = direction;
        colorBlend = blend;
        useAngle = false;
    }

    public GradientBrushFactory(Color color1, Color color2, int gradientAngle, float focus, float scale, ColorBlend blend)
    {
        firstColor = color1;
        secondColor = color2;
        angle = gradientAngle;
        sigmaFocus = focus;
        sigmaScale = scale;
        colorBlend = blend;
        useAngle = true;
    }

    /// <summary>
    /// Each call returns a new brush. A zero or negative width or height yields a white solid brush
    /// instead of a gradient, because a gradient brush cannot be built on an empty rectangle.
    /// reverse swaps the two colors before any mode-specific swapping.
    /// </summary>
    public Brush CreateBrush(RectangleF bounds, bool reverse)
    {
        if (bounds.Width <= 0f || bounds.Height <= 0f)
        {
            return new SolidBrush(Color.White);
        }

        Color startColor = firstColor;
        Color endColor = secondColor;
        if (reverse)
        {
            startColor = secondColor;
            endColor = firstColor;
        }

        if (useAngle)
        {
            // The angle is used as given, not scaled to the rectangle's aspect ratio. The bell
            // shape places the end color at the focus fraction of the gradient, and TileFlipXY
            // mirrors the pattern wherever the brush fills beyond the rectangle.
            LinearGradientBrush angleBrush = new LinearGradientBrush(bounds, startColor, endColor, (float)angle, false);
            angleBrush.WrapMode = WrapMode.TileFlipXY;
            angleBrush.SetSigmaBellShape(sigmaFocus, sigmaScale);
            if (colorBlend != null)
            {
                angleBrush.InterpolationColors = colorBlend;
            }
            return angleBrush;
        }

        // Each linear style has a fixed angle, scaled to the rectangle's aspect ratio: DiagonalUp
        // -45, DiagonalDown 45, Horizontal 90, Vertical 0. Variants 1 and 2 run color to color
        // with focus 1. Variants 3 and 4 use focus 0.5, so the second color passed sits in the
        // middle and the first returns at both edges. Within each pair, the two variants swap the
        // color order.
        if (gradientStyle == GradientStyle3.DiagonalUp || gradientStyle == GradientStyle3.DiagonalDown
            || gradientStyle == GradientStyle3.Horizontal || gradientStyle == GradientStyle3.Vertical)
        {
            LinearGradientBrush brush = null;
            switch (gradientStyle)
            {
                case GradientStyle3.DiagonalUp:
                    switch (gradientDirection)
                    {
                        case GradientDirection.Variant1:
                            brush = new LinearGradientBrush(bounds, endColor, startColor, -45f, true);
                            brush.WrapMode = WrapMode.TileFlipXY;
                            brush.SetSigmaBellShape(1f, 1f);
                            break;
                        case GradientDirection.Variant2:
                            brush = new LinearGradientBrush(bounds, startColor, endColor, -45f, true);
                            brush.WrapMode = WrapMode.TileFlipXY;
                            brush.SetSigmaBellShape(1f, 1f);
                            break;
                        case GradientDirection.Variant3:
                            brush = new LinearGradientBrush(bounds, endColor, startColor, -45f, true);
                            brush.WrapMode = WrapMode.TileFlipXY;
                            brush.SetSigmaBellShape(0.5f, 1f);
                            break;
                        case GradientDirection.Variant4:
                            brush = new LinearGradientBrush(bounds, startColor, endColor, -45f, true);
                            brush.WrapMode = WrapMode.TileFlipXY;
                            brush.SetSigmaBellShape(0.5f, 1f);
                            break;
                    }
                    break;
                case GradientStyle3.DiagonalDown:
                    switch (gradientDirection)
                    {
                        case GradientDirection.Variant1:
                            brush = new LinearGradientBrush(bounds, startColor, endColor, 45f, true);
                            brush.WrapMode = WrapMode.TileFlipXY;
                            brush.SetSigmaBellShape(1f, 1f);
                            break;
                        case GradientDirection.Variant2:
                            brush = new LinearGradientBrush(bounds, endColor, startColor, 45f, true);
                            brush.WrapMode = WrapMode.TileFlipXY;
                            brush.SetSigmaBellShape(1f, 1f);
                            break;
                        case GradientDirection.Variant3:
                            brush = new LinearGradientBrush(bounds, startColor, endColor, 45f, true);
                            brush.WrapMode = WrapMode.TileFlipXY;
                            brush.SetSigmaBellShape(0.5f, 1f);
                            break;
                        case GradientDirection.Variant4:
                            brush = new LinearGradientBrush(bounds, endColor, startColor, 45f, true);
                            brush.WrapMode = WrapMode.TileFlipXY;
                            brush.SetSigmaBellShape(0.5f, 1f);
                            break;
                    }
                    break;
                case GradientStyle3.Horizontal:
                    switch (gradientDirection)
                    {
                        case GradientDirection.Variant1:
                            brush = new LinearGradientBrush(bounds, startColor, endColor, 90f, true);
                            brush.WrapMode = WrapMode.TileFlipXY;
                            brush.SetSigmaBellShape(1f, 1f);
                            break;
                        case GradientDirection.Variant2:
                            brush = new LinearGradientBrush(bounds, endColor, startColor, 90f, true);
                            brush.WrapMode = WrapMode.TileFlipXY;
                            brush.SetSigmaBellShape(1f, 1f);
                            break;
                        case GradientDirection.Variant3:
                            brush = new LinearGradientBrush(bounds, startColor, endColor, 90f, true);
                            brush.WrapMode = WrapMode.TileFlipXY;
                            brush.SetSigmaBellShape(0.5f, 1f);
                            break;
                        case GradientDirection.Variant4:
                            brush = new LinearGradientBrush(bounds, endColor, startColor, 90f, true);
                            brush.WrapMode = WrapMode.TileFlipXY;
                            brush.SetSigmaBellShape(0.5f, 1f);
                            break;
                    }
                    break;
                case GradientStyle3.Vertical:
                    switch (gradientDirection)
                    {
                        case GradientDirection.Variant1:
                            brush = new LinearGradientBrush(bounds, startColor, endColor, 0f, true);
                            brush.WrapMode = WrapMode.TileFlipXY;
                            brush.SetSigmaBellShape(1f, 1f);
                            break;
                        case GradientDirection.Variant2:
                            brush = new LinearGradientBrush(bounds, endColor, startColor, 0f, true);
                            brush.WrapMode = WrapMode.TileFlipXY;
                            brush.SetSigmaBellShape(1f, 1f);
                            break;
                        case GradientDirection.Variant3:
                            brush = new LinearGradientBrush(bounds, startColor, endColor, 0f, true);
                            brush.SetSigmaBellShape(0.5f, 1f);
                            break;
                        case GradientDirection.Variant4:
                            brush = new LinearGradientBrush(bounds, endColor, startColor, 0f, true);
                            brush.WrapMode = WrapMode.TileFlipXY;
                            brush.SetSigmaBellShape(0.5f, 1f);
                            break;
                    }
                    break;
            }

            // A direction outside the four variants leaves brush null, so a solid brush in the
            // start color is returned.
            if (brush == null)
            {
                return new SolidBrush(startColor);
            }
            // Setting InterpolationColors replaces the two colors and the bell blend with the
            // ColorBlend's preset colors and positions.
            if (colorBlend != null)
            {
                brush.InterpolationColors = colorBlend;
            }
            return brush;
        }

        if (gradientStyle == GradientStyle3.FromCenter)
        {
            // Variant2 puts the second color at the center; every other direction centers the
            // first color.
            if (gradientDirection == GradientDirection.Variant2)
            {
                Color swap = endColor;
                endColor = startColor;
                startColor = swap;
            }
            return CreateRectanglePathBrush(bounds, startColor, endColor);
        }

        if (gradientStyle == GradientStyle3.FromCorner)
        {
            // The rectangle is doubled and moved so the original box becomes one quadrant of it,
            // which puts the gradient's center on a corner. With bounds 0,0,10,10: Variant1 spans
            // -10 to 10 on both axes and centers at (0,0); Variant2 centers at (10,0), Variant3 at
            // (0,10), Variant4 at (10,10). Any other direction keeps the box, so the gradient is
            // centered in it. bounds is a struct copy, so the caller's rectangle is unchanged.
            switch (gradientDirection)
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
            return CreateRectanglePathBrush(bounds, startColor, endColor);
        }

        // Any other style gives a flat brush in the start color.
        return new SolidBrush(startColor);
    }

    /// <summary>
    /// Builds a path gradient over the rectangle's corner points, with centerColor at the path's
    /// center fading to surroundColor. GDI+ applies that single surround color to every boundary
    /// point. No ColorBlend is applied here.
    /// </summary>
    private static Brush CreateRectanglePathBrush(RectangleF bounds, Color centerColor, Color surroundColor)
    {
        GraphicsPath path = new GraphicsPath();
        path.AddRectangle(bounds);
        PointF[] points = path.PathPoints;
        PathGradientBrush brush = new PathGradientBrush(points);
        brush.CenterColor = centerColor;
        Color[] surroundColors = new Color[1];
        surroundColors[0] = surroundColor;
        brush.SurroundColors = surroundColors;
        return brush;
    }

    /// <summary>
    /// Builds the same brush as CreateBrush(bounds, false), but with every RGB channel of both
    /// colors multiplied by factor: above 1 lightens, below 1 darkens. For (200, 100, 50), factor
    /// 1.5 gives (255, 150, 75) and factor 0.5 gives (100, 50, 25). A negative channel makes
    /// Color.FromArgb throw, and the finally block still restores the fields.
    /// </summary>
    public Brush CreateBrush(RectangleF bounds, float factor)
    {
        if (bounds.Width <= 0f || bounds.Height <= 0f)
        {
            return new SolidBrush(Color.White);
        }

        Color savedFirst = firstColor;
        Color savedSecond = secondColor;
        try
        {
            // Alpha is dropped here, making the result opaque; a channel that a factor above 1
            // pushes past 255 is held at 255.
            firstColor = Color.FromArgb(System.Math.Min(255, (int)(firstColor.R * factor)), System.Math.Min(255, (int)(firstColor.G * factor)), System.Math.Min(255, (int)(firstColor.B * factor)));
            // An empty color has zero channels and would otherwise scale to opaque black, so it is
            // set back to Color.Empty.
            if (savedFirst.IsEmpty)
            {
                firstColor = Color.Empty;
            }
            secondColor = Color.FromArgb(System.Math.Min(255, (int)(secondColor.R * factor)), System.Math.Min(255, (int)(secondColor.G * factor)), System.Math.Min(255, (int)(secondColor.B * factor)));
            if (savedSecond.IsEmpty)
            {
                secondColor = Color.Empty;
            }
            // The other overload reads the color fields, so the scaled colors must stay in those
            // fields for the duration of this call.
            return CreateBrush(bounds, false);
        }
        finally
        {
            // Restoring here keeps the factory's colors unchanged for later calls, even if
            // building the brush throws.
            firstColor = savedFirst;
            secondColor = savedSecond;
        }
    }
}

/*
 * Holds the two colors and settings of a gradient and turns them into a GDI+ brush for a given
 * rectangle. One constructor stores a kind and a shape, which CreateBrush maps to a fixed angle
 * and bell curve. The other stores an explicit angle, focus and scale and sets hasCustomAngle so
 * those values are used instead. CreateScaledBrush scales both colors' RGB channels, builds the
 * brush through CreateBrush and then puts the original colors back. When an optional ColorBlend is
 * present, it replaces the two-color interpolation on the linear brush.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial class GradientFill
{
    /// <summary>
    /// First gradient color; CreateBrush swaps it with endColor when asked to reverse.
    /// </summary>
    private Color startColor;

    private Color endColor;

    /// <summary>
    /// Read only when hasCustomAngle is false; together with shape it picks the angle, color order
    /// and bell focus in CreateBrush.
    /// </summary>
    private ChartKind kind;

    private GradientShape shape;

    /// <summary>
    /// May be null; when set, CreateBrush assigns it as the linear brush's InterpolationColors.
    /// </summary>
    private ColorBlend blend;

    /// <summary>
    /// Set only by the second constructor and read only when hasCustomAngle is true, together with
    /// focus and scale.
    /// </summary>
    private int angle;

    private float focus;

    private float scale;

    /// <summary>
    /// Selects which of the two constructor forms CreateBrush follows.
    /// </summary>
    private bool hasCustomAngle;

    /// <summary>
    /// Keeps its default value when the angle constructor was used.
    /// </summary>
    public ChartKind FillType
    {
        get
        {
            return kind;
        }
    }

    public Color StartColor
    {
        get
        {
            return startColor;
        }
    }

    public Color EndColor
    {
        get
        {
            return endColor;
        }
    }

    public GradientShape Direction
    {
        get
        {
            return shape;
        }
    }

    /// <summary>
    /// Angle, focus and scale stay at zero, since CreateBrush ignores them in this form.
    /// </summary>
    public GradientFill(Color A_0, Color A_1, ChartKind A_2, GradientShape A_3, ColorBlend A_4)
    {
        startColor = A_0;
        endColor = A_1;
        kind = A_2;
        shape = A_3;
        blend = A_4;
        hasCustomAngle = false;
    }

    /// <summary>
    /// Kind and shape keep their default values, since CreateBrush never reads them when
    /// hasCustomAngle is true.
    /// </summary>
    public GradientFill(Color A_0, Color A_1, int A_2, float A_3, float A_4, ColorBlend A_5)
    {
        startColor = A_0;
        endColor = A_1;
        angle = A_2;
        focus = A_3;
        scale = A_4;
        blend = A_5;
        hasCustomAngle = true;
    }

    /// <summary>
    /// A_1 reverses the two colors. A rectangle with zero or negative width or height gets a plain
    /// white brush instead of a gradient.
    /// </summary>
    public Brush CreateBrush(RectangleF A_0, bool A_1)
    {
        if (A_0.Width <= 0f || A_0.Height <= 0f)
        {
            return new SolidBrush(Color.White);
        }
        Color color = startColor;
        Color color2 = endColor;
        if (A_1)
        {
            color = endColor;
            color2 = startColor;
        }
        LinearGradientBrush result = null;
        if (hasCustomAngle)
        {
            // A custom angle is not scaled to the rectangle's aspect ratio. TileFlipXY mirrors the
            // pattern beyond the rectangle, and SetSigmaBellShape(focus, scale) places the peak of
            // the second color at the focus fraction along the gradient.
            result = new LinearGradientBrush(A_0, color, color2, angle, isAngleScaleable: false);
            result.WrapMode = WrapMode.TileFlipXY;
            result.SetSigmaBellShape(focus, scale);
        }
        else
        {
            // Each kind fixes the angle: DiagonalUp -45, DiagonalDown 45, Horizontal 90 and
            // Vertical 0 degrees. Variants 3 and 4 use focus 0.5 instead of 1, so the second color
            // peaks in the middle rather than at the far edge. Variants 1 and 3 share one color
            // order and variants 2 and 4 the other, with DiagonalUp using the opposite order from
            // the other kinds. For example, Horizontal with Variant3 runs color to color2 at 90
            // degrees, with color2 peaking at the center.
            switch (kind)
            {
                case ChartKind.DiagonalUp:
                    switch (shape)
                    {
                        case GradientShape.Variant1:
                            result = new LinearGradientBrush(A_0, color2, color, -45f, isAngleScaleable: true);
                            result.WrapMode = WrapMode.TileFlipXY;
                            result.SetSigmaBellShape(1f, 1f);
                            break;
                        case GradientShape.Variant2:
                            result = new LinearGradientBrush(A_0, color, color2, -45f, isAngleScaleable: true);
                            result.WrapMode = WrapMode.TileFlipXY;
                            result.SetSigmaBellShape(1f, 1f);
                            break;
                        case GradientShape.Variant3:
                            result = new LinearGradientBrush(A_0, color2, color, -45f, isAngleScaleable: true);
                            result.WrapMode = WrapMode.TileFlipXY;
                            result.SetSigmaBellShape(0.5f, 1f);
                            break;
                        case GradientShape.Variant4:
                            result = new LinearGradientBrush(A_0, color, color2, -45f, isAngleScaleable: true);
                            result.WrapMode = WrapMode.TileFlipXY;
                            result.SetSigmaBellShape(0.5f, 1f);
                            break;
                    }
                    break;
                case ChartKind.DiagonalDown:
                    switch (shape)
                    {
                        case GradientShape.Variant1:
                            result = new LinearGradientBrush(A_0, color, color2, 45f, isAngleScaleable: true);
                            result.WrapMode = WrapMode.TileFlipXY;
                            result.SetSigmaBellShape(1f, 1f);
                            break;
                        case GradientShape.Variant2:
                            result = new LinearGradientBrush(A_0, color2, color, 45f, isAngleScaleable: true);
                            result.WrapMode = WrapMode.TileFlipXY;
                            result.SetSigmaBellShape(1f, 1f);
                            break;
                        case GradientShape.Variant3:
                            result = new LinearGradientBrush(A_0, color, color2, 45f, isAngleScaleable: true);
                            result.WrapMode = WrapMode.TileFlipXY;
                            result.SetSigmaBellShape(0.5f, 1f);
                            break;
                        case GradientShape.Variant4:
                            result = new LinearGradientBrush(A_0, color2, color, 45f, isAngleScaleable: true);
                            result.WrapMode = WrapMode.TileFlipXY;
                            result.SetSigmaBellShape(0.5f, 1f);
                            break;
                    }
                    break;
                case ChartKind.Horizontal:
                    switch (shape)
                    {
                        case GradientShape.Variant1:
                            result = new LinearGradientBrush(A_0, color, color2, 90f, isAngleScaleable: true);
                            result.WrapMode = WrapMode.TileFlipXY;
                            result.SetSigmaBellShape(1f, 1f);
                            break;
                        case GradientShape.Variant2:
                            result = new LinearGradientBrush(A_0, color2, color, 90f, isAngleScaleable: true);
                            result.WrapMode = WrapMode.TileFlipXY;
                            result.SetSigmaBellShape(1f, 1f);
                            break;
                        case GradientShape.Variant3:
                            result = new LinearGradientBrush(A_0, color, color2, 90f, isAngleScaleable: true);
                            result.WrapMode = WrapMode.TileFlipXY;
                            result.SetSigmaBellShape(0.5f, 1f);
                            break;
                        case GradientShape.Variant4:
                            result = new LinearGradientBrush(A_0, color2, color, 90f, isAngleScaleable: true);
                            result.WrapMode = WrapMode.TileFlipXY;
                            result.SetSigmaBellShape(0.5f, 1f);
                            break;
                    }
                    break;
                case ChartKind.Vertical:
                    switch (shape)
                    {
                        case GradientShape.Variant1:
                            result = new LinearGradientBrush(A_0, color, color2, 0f, isAngleScaleable: true);
                            result.WrapMode = WrapMode.TileFlipXY;
                            result.SetSigmaBellShape(1f, 1f);
                            break;
                        case GradientShape.Variant2:
                            result = new LinearGradientBrush(A_0, color2, color, 0f, isAngleScaleable: true);
                            result.WrapMode = WrapMode.TileFlipXY;
                            result.SetSigmaBellShape(1f, 1f);
                            break;
                        case GradientShape.Variant3:
                            result = new LinearGradientBrush(A_0, color, color2, 0f, isAngleScaleable: true);
                            result.WrapMode = WrapMode.TileFlipXY;
                            result.SetSigmaBellShape(0.5f, 1f);
                            break;
                        case GradientShape.Variant4:
                            result = new LinearGradientBrush(A_0, color2, color, 0f, isAngleScaleable: true);
                            result.WrapMode = WrapMode.TileFlipXY;
                            result.SetSigmaBellShape(0.5f, 1f);
                            break;
                    }
                    break;
            }
        }
        // Null means kind or shape matched no case; the result is then a solid brush of the first
        // color in effect, which is endColor when A_1 reversed them.
        if (result == null)
        {
            return new SolidBrush(color);
        }
        // Setting InterpolationColors replaces the start and end colors and the bell falloff set
        // above.
        if (blend != null)
        {
            result.InterpolationColors = blend;
        }
        return result;
    }

    /// <summary>
    /// Multiplies each RGB channel by A_1, truncates toward zero and clamps it at 255, so (100,
    /// 200, 50) with A_1 = 1.5 becomes (150, 255, 75). Alpha becomes 255, and the brush is built
    /// without reversing.
    /// </summary>
    public Brush CreateScaledBrush(RectangleF A_0, float A_1)
    {
        if (A_0.Width <= 0f || A_0.Height <= 0f)
        {
            return new SolidBrush(Color.White);
        }
        Color b = startColor;
        Color c = endColor;
        // The fields are changed only because CreateBrush reads them; the finally block restores
        // the saved colors even if CreateBrush throws.
        try
        {
            startColor = Color.FromArgb(System.Math.Min(255, (int)(startColor.R * A_1)), System.Math.Min(255, (int)(startColor.G * A_1)), System.Math.Min(255, (int)(startColor.B * A_1)));
            // Color.Empty has zero channels, so scaling would turn it into opaque black; this
            // check keeps an empty color empty.
            if (b.IsEmpty)
            {
                startColor = Color.Empty;
            }
            endColor = Color.FromArgb(System.Math.Min(255, (int)(endColor.R * A_1)), System.Math.Min(255, (int)(endColor.G * A_1)), System.Math.Min(255, (int)(endColor.B * A_1)));
            if (c.IsEmpty)
            {
                endColor = Color.Empty;
            }
            return CreateBrush(A_0, false);
        }
        finally
        {
            startColor = b;
            endColor = c;
        }
    }
}

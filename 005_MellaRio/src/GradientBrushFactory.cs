/*
 * Turns a start and end colour into a GDI+ brush for a given rectangle. The first constructor
 * selects a preset style and direction; the second selects a custom angle with a sigma-bell focus
 * and scale. The useCustomAngle flag each one sets decides which branch CreateBrush takes. Linear
 * presets choose a colour order, angle and bell focus per direction, while the centre and corner
 * styles build path gradients from the rectangle's corners. The factor overload rescales the
 * stored colours for one call and delegates to the reverse overload.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial class GradientBrushFactory
{
    /// <summary>
    /// Colours used by both modes; the factor overload of CreateBrush rewrites them for one call
    /// and puts them back.
    /// </summary>
    private Color startColor;

    private Color endColor;

    /// <summary>
    /// Style and direction are only read when useCustomAngle is false.
    /// </summary>
    private GradientStyle2 style;

    private GradientDirection direction;

    /// <summary>
    /// Optional multi-colour blend; when not null it is applied to every linear brush, but the path
    /// gradient branches return before it is read.
    /// </summary>
    private ColorBlend blend;

    /// <summary>
    /// Angle in degrees, bell focus and bell scale, read only in custom-angle mode.
    /// </summary>
    private int angle;

    private float focus;

    private float scale;

    /// <summary>
    /// Set by each constructor; true sends CreateBrush to the custom-angle branch.
    /// </summary>
    private bool useCustomAngle;

    public GradientBrushFactory(Color startColor, Color endColor, GradientStyle2 style, GradientDirection direction, ColorBlend blend)
    {
        this.startColor = startColor;
        this.endColor = endColor;
        this.style = style;
        this.direction = direction;
        this.blend = blend;
        useCustomAngle = false;
    }

    public GradientBrushFactory(Color startColor, Color endColor, int angle, float focus, float scale, ColorBlend blend)
    {
        this.startColor = startColor;
        this.endColor = endColor;
        this.angle = angle;
        this.focus = focus;
        this.scale = scale;
        this.blend = blend;
        useCustomAngle = true;
    }

    /// <summary>
    /// Builds a brush for rect, swapping start and end colours when reverse is true. Unknown
    /// styles, unmatched directions and degenerate rectangles fall back to solid brushes.
    /// </summary>
    public Brush CreateBrush(RectangleF rect, bool reverse)
    {
        // A rectangle with zero or negative width or height gets a plain white brush, so no
        // gradient brush is built over an empty area.
        if (rect.Width <= 0f || rect.Height <= 0f)
        {
            return new SolidBrush(Color.White);
        }

        Color first = startColor;
        Color second = endColor;
        if (reverse)
        {
            first = endColor;
            second = startColor;
        }

        if (useCustomAngle)
        {
            // The angle is not scaled to the rectangle's aspect ratio (last argument false), and
            // the tile-flip wrap mirrors the gradient outside rect instead of repeating it with a
            // hard edge. SetSigmaBellShape(focus, scale) puts the pure second colour at the
            // fraction focus along the gradient; focus 1 gives a plain ramp, focus 0.5 gives
            // first, second, first.
            LinearGradientBrush customBrush = new LinearGradientBrush(rect, first, second, angle, false)
            {
                WrapMode = WrapMode.TileFlipXY
            };
            customBrush.SetSigmaBellShape(focus, scale);
            // A non-null blend is assigned after the bell shape and takes over the colour
            // distribution.
            if (blend != null)
            {
                customBrush.InterpolationColors = blend;
            }
            return customBrush;
        }

        LinearGradientBrush brush = null;
        // Presets use angle -45 for DiagonalUp, 45 for DiagonalDown, 90 for Horizontal and 0 for
        // Vertical, scaled to the rectangle's shape. In every style Variant1 and Variant2 use
        // focus 1 for a plain ramp, Variant3 and Variant4 use focus 0.5 for a mirrored band, and
        // odd and even variants pass the colours in opposite orders.
        switch (style)
        {
            // DiagonalUp passes the colours in the opposite order to the other linear styles for
            // the same variant: Variant1 starts from second here but from first under
            // DiagonalDown.
            case GradientStyle2.DiagonalUp:
                switch (direction)
                {
                    case GradientDirection.Variant1:
                        brush = new LinearGradientBrush(rect, second, first, -45f, true)
                        {
                            WrapMode = WrapMode.TileFlipXY
                        };
                        brush.SetSigmaBellShape(1f, 1f);
                        break;
                    case GradientDirection.Variant2:
                        brush = new LinearGradientBrush(rect, first, second, -45f, true)
                        {
                            WrapMode = WrapMode.TileFlipXY
                        };
                        brush.SetSigmaBellShape(1f, 1f);
                        break;
                    case GradientDirection.Variant3:
                        brush = new LinearGradientBrush(rect, second, first, -45f, true)
                        {
                            WrapMode = WrapMode.TileFlipXY
                        };
                        brush.SetSigmaBellShape(0.5f, 1f);
                        break;
                    case GradientDirection.Variant4:
                        brush = new LinearGradientBrush(rect, first, second, -45f, true)
                        {
                            WrapMode = WrapMode.TileFlipXY
                        };
                        brush.SetSigmaBellShape(0.5f, 1f);
                        break;
                }

                break;
            case GradientStyle2.DiagonalDown:
                switch (direction)
                {
                    case GradientDirection.Variant1:
                        brush = new LinearGradientBrush(rect, first, second, 45f, true)
                        {
                            WrapMode = WrapMode.TileFlipXY
                        };
                        brush.SetSigmaBellShape(1f, 1f);
                        break;
                    case GradientDirection.Variant2:
                        brush = new LinearGradientBrush(rect, second, first, 45f, true)
                        {
                            WrapMode = WrapMode.TileFlipXY
                        };
                        brush.SetSigmaBellShape(1f, 1f);
                        break;
                    case GradientDirection.Variant3:
                        brush = new LinearGradientBrush(rect, first, second, 45f, true)
                        {
                            WrapMode = WrapMode.TileFlipXY
                        };
                        brush.SetSigmaBellShape(0.5f, 1f);
                        break;
                    case GradientDirection.Variant4:
                        brush = new LinearGradientBrush(rect, second, first, 45f, true)
                        {
                            WrapMode = WrapMode.TileFlipXY
                        };
                        brush.SetSigmaBellShape(0.5f, 1f);
                        break;
                }

                break;
            case GradientStyle2.Horizontal:
                switch (direction)
                {
                    case GradientDirection.Variant1:
                        brush = new LinearGradientBrush(rect, first, second, 90f, true)
                        {
                            WrapMode = WrapMode.TileFlipXY
                        };
                        brush.SetSigmaBellShape(1f, 1f);
                        break;
                    case GradientDirection.Variant2:
                        brush = new LinearGradientBrush(rect, second, first, 90f, true)
                        {
                            WrapMode = WrapMode.TileFlipXY
                        };
                        brush.SetSigmaBellShape(1f, 1f);
                        break;
                    case GradientDirection.Variant3:
                        brush = new LinearGradientBrush(rect, first, second, 90f, true)
                        {
                            WrapMode = WrapMode.TileFlipXY
                        };
                        brush.SetSigmaBellShape(0.5f, 1f);
                        break;
                    case GradientDirection.Variant4:
                        brush = new LinearGradientBrush(rect, second, first, 90f, true)
                        {
                            WrapMode = WrapMode.TileFlipXY
                        };
                        brush.SetSigmaBellShape(0.5f, 1f);
                        break;
                }

                break;
            case GradientStyle2.Vertical:
                switch (direction)
                {
                    case GradientDirection.Variant1:
                        brush = new LinearGradientBrush(rect, first, second, 0f, true)
                        {
                            WrapMode = WrapMode.TileFlipXY
                        };
                        brush.SetSigmaBellShape(1f, 1f);
                        break;
                    case GradientDirection.Variant2:
                        brush = new LinearGradientBrush(rect, second, first, 0f, true)
                        {
                            WrapMode = WrapMode.TileFlipXY
                        };
                        brush.SetSigmaBellShape(1f, 1f);
                        break;
                    case GradientDirection.Variant3:
                        brush = new LinearGradientBrush(rect, first, second, 0f, true);
                        brush.SetSigmaBellShape(0.5f, 1f);
                        break;
                    case GradientDirection.Variant4:
                        brush = new LinearGradientBrush(rect, second, first, 0f, true)
                        {
                            WrapMode = WrapMode.TileFlipXY
                        };
                        brush.SetSigmaBellShape(0.5f, 1f);
                        break;
                }

                break;
            case GradientStyle2.FromCenter:
                {
                    // Variant2 swaps the colours so the end colour sits in the middle; every other
                    // direction keeps the start colour in the middle.
                    if (direction == GradientDirection.Variant2)
                    {
                        Color swap = second;
                        second = first;
                        first = swap;
                    }

                    // The path gradient runs from the rectangle's centre in the first colour out
                    // to its four corners in the second. It returns at once, so blend is not
                    // applied.
                    GraphicsPath path = new GraphicsPath();
                    path.AddRectangle(rect);
                    PointF[] pathPoints = path.PathPoints;
                    PathGradientBrush pathGradientBrush = new PathGradientBrush(pathPoints)
                    {
                        CenterColor = first,
                        SurroundColors = new Color[1]
                        {
                            second
                        }
                    };
                    return pathGradientBrush;
                }
            case GradientStyle2.FromCorner:
                {
                    // Each direction doubles the rectangle and shifts it so one original corner
                    // becomes its centre, where the first colour sits. For rect (0, 0, 100, 50):
                    // Variant1 gives (-100, -50, 200, 100), centred on the top-left corner (0, 0);
                    // Variant2 centres on (100, 0), Variant3 on (0, 50) and Variant4 on (100, 50).
                    // Any other direction leaves rect as is. rect is a struct parameter, so the
                    // caller's rectangle is unchanged.
                    switch (direction)
                    {
                        case GradientDirection.Variant1:
                            rect.X -= rect.Width;
                            rect.Y -= rect.Height;
                            rect.Width *= 2f;
                            rect.Height *= 2f;
                            break;
                        case GradientDirection.Variant2:
                            rect.Y -= rect.Height;
                            rect.Width *= 2f;
                            rect.Height *= 2f;
                            break;
                        case GradientDirection.Variant3:
                            rect.X -= rect.Width;
                            rect.Width *= 2f;
                            rect.Height *= 2f;
                            break;
                        case GradientDirection.Variant4:
                            rect.Width *= 2f;
                            rect.Height *= 2f;
                            break;
                    }

                    GraphicsPath path = new GraphicsPath();
                    path.AddRectangle(rect);
                    PointF[] pathPoints = path.PathPoints;
                    PathGradientBrush pathGradientBrush = new PathGradientBrush(pathPoints)
                    {
                        CenterColor = first,
                        SurroundColors = new Color[1]
                        {
                            second
                        }
                    };
                    return pathGradientBrush;
                }
            // Any other style gets a solid brush in the first colour, after any swap for reverse.
            default:
                return new SolidBrush(first);
        }

        // brush is still null when the direction matches none of the four variants.
        if (brush == null)
        {
            return new SolidBrush(first);
        }

        if (blend != null)
        {
            brush.InterpolationColors = blend;
        }

        return brush;
    }

    /// <summary>
    /// Darkens or lightens both colours by the factor for one call and then restores them in the
    /// finally block, so the factory's colours never change permanently. Alpha is dropped, and a
    /// factor above 1 on a bright channel is held at 255.
    /// </summary>
    public Brush CreateBrush(RectangleF rect, float factor)
    {
        // The originals are kept in locals so the finally block can restore the fields.
        Color first = startColor;
        Color second = endColor;
        // A degenerate rectangle returns white at once, leaving the colours untouched.
        if (rect.Width > 0f && !(rect.Height <= 0f))
        {
            try
            {
                // An empty colour is left as it is, since scaling its zero channels would turn it
                // into opaque black. Example: factor 0.5 on (200, 100, 40) gives (100, 50, 20);
                // factor 1.5 gives 300, 150 and 60, with the 300 held at 255.
                if (!first.IsEmpty)
                {
                    startColor = Color.FromArgb(Math.Min(255, (int)(startColor.R * factor)), Math.Min(255, (int)(startColor.G * factor)), Math.Min(255, (int)(startColor.B * factor)));
                }

                if (!second.IsEmpty)
                {
                    endColor = Color.FromArgb(Math.Min(255, (int)(endColor.R * factor)), Math.Min(255, (int)(endColor.G * factor)), Math.Min(255, (int)(endColor.B * factor)));
                }

                // Delegates with reverse false; that overload copies the rescaled startColor and
                // endColor fields into first and second.
                return CreateBrush(rect, false);
            }
            finally
            {
                // Runs even if the inner call throws, for example when a negative factor gives a
                // negative channel that Color.FromArgb rejects.
                startColor = first;
                endColor = second;
            }
        }

        return new SolidBrush(Color.White);
    }
}

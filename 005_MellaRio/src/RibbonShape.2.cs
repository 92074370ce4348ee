/*
 * Builds a closed wavy outline as a GraphicsPath: a top and a bottom edge, each made of two Bezier
 * curves. The adjust list gives a wave amplitude and a horizontal shift in 21600-unit terms,
 * scaled to the current height and width. The shift moves one edge sideways by twice its size, and
 * the other edge is shortened to match. A comparison of avsd() with avsc() selects either the
 * outline or its left-right mirror image.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class RibbonShape : ShapeBase
{
    internal RibbonShape(RenderContext context, float width, float height, ShapeFormat format) : base(context, width, height, format)
    {
    }

    /// <summary>
    /// The rectangle argument is ignored. The bounds are read from ArcConstants instead.
    /// </summary>
    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
    {
        return __n5feceb66ffc86f38d952786c(ArcConstants.avre(), ArcConstants.avrg(), ArcConstants.avrb(), ArcConstants.avrd());
    }

    public GraphicsPath __n5feceb66ffc86f38d952786c(float x, float y, float width, float height)
    {
        GraphicsPath path = new GraphicsPath();
        float amplitude = 0;
        float shift = 0;
        // With one entry, key 327 makes it the amplitude with no shift; any other key makes it the
        // shift, with amplitude at 2880. With two entries, index 0 is the amplitude and index 1 is
        // the shift, whatever their keys. Any other count uses the defaults. For example, at
        // height 216 the default amplitude is 2880 * 216 / 21600 = 28.8.
        switch (ArcConstants.avqr.asyt.Count)
        {
            case 1:
                if (((AdjustValue) (ArcConstants.avqr.asyt[0])).jus() == 327)
                {
                    amplitude = System.Convert.ToSingle(((AdjustValue) (ArcConstants.avqr.asyt[0])).jur()) * height / 21600;
                    shift = 0 * width / 21600;
                }
                else
                {
                    amplitude = 2880 * height / 21600;
                    // The shift is measured from the centre value 10800. At width 216, a value of
                    // 12960 gives (12960 - 10800) * 216 / 21600 = 21.6, and 8640 gives -21.6.
                    shift = (System.Convert.ToSingle(((AdjustValue) (ArcConstants.avqr.asyt[0])).jur()) - 10800) * width / 21600;
                }

                break;
            case 2:
                amplitude = System.Convert.ToSingle(((AdjustValue) (ArcConstants.avqr.asyt[0])).jur()) * height / 21600;
                shift = (System.Convert.ToSingle(((AdjustValue) (ArcConstants.avqr.asyt[1])).jur()) - 10800) * width / 21600;
                break;
            default:
                amplitude = 2880 * height / 21600;
                shift = 0 * width / 21600;
                break;
        }

        // Each edge spans this width, and the shifted edge starts 2 * |shift| further along, so
        // the two edges together cover the full width. With width 216 and shift 21.6, span is
        // 172.8: one edge runs over x to x + 172.8 and the other over x + 43.2 to x + 216.
        float span = width - 2 * System.Math.Abs(shift);
        if (ArcConstants.avsd() == ArcConstants.avsc())
        {
            if (shift >= 0)
            {
                // Control points sit at 2 * amplitude above and 4 * amplitude below the baseline y
                // + amplitude, which bends each half-span into an S-shaped wave. The bottom edge
                // mirrors this about y + height - amplitude.
                path.AddBezier(x, y + amplitude, x + span / 4, y - 2 * amplitude, x + 1 * span / 4, y + 4 * amplitude, x + span / 2, y + amplitude);
                path.AddBezier(x + 1 * span / 2, y + amplitude, x + 1 * span / 2 + span / 4, y - 2 * amplitude, x + 1 * span / 2 + 1 * span / 4, y + 4 * amplitude, x + span, y + amplitude);
                // The top edge runs left to right and the bottom edge right to left. GraphicsPath
                // joins each curve's start to the previous end with a straight line, which forms
                // the side edges.
                path.AddBezier(x + width, y + height - amplitude, x + 2 * System.Math.Abs(shift) + 3 * span / 4, y + height + 2 * amplitude, x + 2 * System.Math.Abs(shift) + 3 * span / 4, y + height - 4 * amplitude, x + 2 * System.Math.Abs(shift) + span / 2, y + height - amplitude);
                path.AddBezier(x + 2 * System.Math.Abs(shift) + span / 2, y + height - amplitude, x + 2 * System.Math.Abs(shift) + 1 * span / 4, y + height + 2 * amplitude, x + 2 * System.Math.Abs(shift) + 1 * span / 4, y + height - 4 * amplitude, x + 2 * System.Math.Abs(shift), y + height - amplitude);
            }
            else
            {
                // A negative shift moves the top edge right by 2 * |shift|, while the bottom edge
                // starts at x.
                path.AddBezier(x + 2 * System.Math.Abs(shift), y + amplitude, x + 2 * System.Math.Abs(shift) + span / 4, y - 2 * amplitude, x + 2 * System.Math.Abs(shift) + 1 * span / 4, y + 4 * amplitude, x + 2 * System.Math.Abs(shift) + span / 2, y + amplitude);
                path.AddBezier(x + 2 * System.Math.Abs(shift) + 1 * span / 2, y + amplitude, x + 2 * System.Math.Abs(shift) + 1 * span / 2 + span / 4, y - 2 * amplitude, x + 2 * System.Math.Abs(shift) + 1 * span / 2 + 1 * span / 4, y + 4 * amplitude, x + width, y + amplitude);
                path.AddBezier(x + span, y + height - amplitude, x + 3 * span / 4, y + height + 2 * amplitude, x + 3 * span / 4, y + height - 4 * amplitude, x + span / 2, y + height - amplitude);
                path.AddBezier(x + span / 2, y + height - amplitude, x + 1 * span / 4, y + height + 2 * amplitude, x + 1 * span / 4, y + height - 4 * amplitude, x, y + height - amplitude);
            }

            // Closing the figure draws the left side from the last bottom point back to the first
            // top point.
            path.CloseFigure();
        }
        else
        {
            // This gives the mirror image of the branch above: the shifted edge and the wave phase
            // swap sides. The top edge is drawn right to left and the bottom edge left to right.
            if (shift >= 0)
            {
                path.AddBezier(x + width, y + amplitude, x + 2 * System.Math.Abs(shift) + 3 * span / 4, y - 2 * amplitude, x + 2 * System.Math.Abs(shift) + 3 * span / 4, y + 4 * amplitude, x + 2 * System.Math.Abs(shift) + span / 2, y + amplitude);
                path.AddBezier(x + 2 * System.Math.Abs(shift) + 1 * span / 2, y + amplitude, x + 2 * System.Math.Abs(shift) + span / 4, y - 2 * amplitude, x + 2 * System.Math.Abs(shift) + span / 4, y + 4 * amplitude, x + 2 * System.Math.Abs(shift), y + amplitude);
                path.AddBezier(x, y + height - amplitude, x + span / 4, y + height + 2 * amplitude, x + span / 4, y + height - 4 * amplitude, x + span / 2, y + height - amplitude);
                path.AddBezier(x + span / 2, y + height - amplitude, x + 3 * span / 4, y + height + 2 * amplitude, x + 3 * span / 4, y + height - 4 * amplitude, x + span, y + height - amplitude);
            }
            else
            {
                path.AddBezier(x + span, y + amplitude, x + 3 * span / 4, y - 2 * amplitude, x + 3 * span / 4, y + 4 * amplitude, x + span / 2, y + amplitude);
                path.AddBezier(x + span / 2, y + amplitude, x + span / 4, y - 2 * amplitude, x + span / 4, y + 4 * amplitude, x, y + amplitude);
                path.AddBezier(x + 2 * System.Math.Abs(shift), y + height - amplitude, x + 2 * System.Math.Abs(shift) + span / 4, y + height + 2 * amplitude, x + 2 * System.Math.Abs(shift) + span / 4, y + height - 4 * amplitude, x + 2 * System.Math.Abs(shift) + span / 2, y + height - amplitude);
                path.AddBezier(x + 2 * System.Math.Abs(shift) + span / 2, y + height - amplitude, x + 2 * System.Math.Abs(shift) + 3 * span / 4, y + height + 2 * amplitude, x + 2 * System.Math.Abs(shift) + 3 * span / 4, y + height - 4 * amplitude, x + width, y + height - amplitude);
            }

            path.CloseFigure();
        }

        // The caller owns the returned path and is responsible for disposing it.
        return path;
    }
}

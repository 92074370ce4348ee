/*
 * Builds a closed outline with wavy top and bottom edges from four cubic Beziers, two per edge,
 * sized to the painter's bounds. The first adjust entry sets the wave amplitude as a share of the
 * height in 100000ths, defaulting to 6520. The second entry shifts the two edges apart
 * horizontally as a share of the width, defaulting to 0. Comparing hex.aroj() with hex.aroi(),
 * together with the sign of the shift, picks one of four variants. They differ only in tracing
 * direction and in which edge is offset.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System;

internal class CurvedShape : ShapePainter2
{
    internal CurvedShape(RenderContext2 context, float offsetX, float offsetY, ShapeStyle5 style)
        : base(context, offsetX, offsetY, style)
    {
    }

    /// <summary>
    /// Unpacks the bounds and delegates, so callers that already hold separate coordinates can call
    /// BuildWavePath directly.
    /// </summary>
    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
    {
        float x = bounds.X;
        float y = bounds.Y;
        float width = bounds.Width;
        float height = bounds.Height;
        return BuildWavePath(x, y, width, height);
    }

    public GraphicsPath BuildWavePath(float x, float y, float width, float height)
    {
        GraphicsPath graphicsPath = new GraphicsPath();
        float amplitude;
        float shift;
        // Example: height 200, width 400 and adjusts [10000, 5000] give an amplitude of 20 and a
        // shift of 20; without a second entry the shift stays 0.
        if (hex.armr != null && hex.armr.mmn.Count > 0)
        {
            amplitude = Convert.ToSingle(hex.armr.mmn[0]) * height / 100000f;
            shift = hex.armr.mmn.Count > 1 ? Convert.ToSingle(hex.armr.mmn[1]) * width / 100000f : 0f;
        }
        else
        {
            // Without adjusts, a height of 200 gives an amplitude of 13.04 and a shift of 0.
            amplitude = 6520f * height / 100000f;
            shift = 0f * width / 100000f;
        }
        // Each edge covers the width minus twice the absolute shift, which leaves room to offset
        // one edge by 2*|shift| from the other; width 400 and shift 20 give a span of 360.
        float span = width - 2f * Math.Abs(shift);
        if (hex.aroj() == hex.aroi())
        {
            // With a non-negative shift, the top edge runs from x to x+span and the bottom edge,
            // traced right to left, runs from x+width back to x+2*|shift|, so the bottom edge is
            // pushed right.
            if (shift >= 0f)
            {
                // Each half-wave starts and ends at y+amplitude, with both control points at its
                // quarter point, one 3*amplitude above the end height and one 3*amplitude below
                // it.
                graphicsPath.AddBezier(x, y + amplitude, x + span / 4f, y - 2f * amplitude, x + 1f * span / 4f, y + 4f * amplitude, x + span / 2f, y + amplitude);
                graphicsPath.AddBezier(x + 1f * span / 2f, y + amplitude, x + 1f * span / 2f + span / 4f, y - 2f * amplitude, x + 1f * span / 2f + 1f * span / 4f, y + 4f * amplitude, x + span, y + amplitude);
                graphicsPath.AddBezier(x + width, y + height - amplitude, x + 2f * Math.Abs(shift) + 3f * span / 4f, y + height + 2f * amplitude, x + 2f * Math.Abs(shift) + 3f * span / 4f, y + height - 4f * amplitude, x + 2f * Math.Abs(shift) + span / 2f, y + height - amplitude);
                graphicsPath.AddBezier(x + 2f * Math.Abs(shift) + span / 2f, y + height - amplitude, x + 2f * Math.Abs(shift) + 1f * span / 4f, y + height + 2f * amplitude, x + 2f * Math.Abs(shift) + 1f * span / 4f, y + height - 4f * amplitude, x + 2f * Math.Abs(shift), y + height - amplitude);
                // CloseFigure joins the last bottom point back to the first top point, which forms
                // the two straight sides.
                graphicsPath.CloseFigure();
            }
            else
            {
                // A negative shift moves the offset to the top edge: it runs from x+2*|shift| to
                // x+width, while the bottom edge runs from x+span back to x.
                graphicsPath.AddBezier(x + 2f * Math.Abs(shift), y + amplitude, x + 2f * Math.Abs(shift) + span / 4f, y - 2f * amplitude, x + 2f * Math.Abs(shift) + 1f * span / 4f, y + 4f * amplitude, x + 2f * Math.Abs(shift) + span / 2f, y + amplitude);
                graphicsPath.AddBezier(x + 2f * Math.Abs(shift) + 1f * span / 2f, y + amplitude, x + 2f * Math.Abs(shift) + 1f * span / 2f + span / 4f, y - 2f * amplitude, x + 2f * Math.Abs(shift) + 1f * span / 2f + 1f * span / 4f, y + 4f * amplitude, x + width, y + amplitude);
                graphicsPath.AddBezier(x + span, y + height - amplitude, x + 3f * span / 4f, y + height + 2f * amplitude, x + 3f * span / 4f, y + height - 4f * amplitude, x + span / 2f, y + height - amplitude);
                graphicsPath.AddBezier(x + span / 2f, y + height - amplitude, x + 1f * span / 4f, y + height + 2f * amplitude, x + 1f * span / 4f, y + height - 4f * amplitude, x, y + height - amplitude);
                graphicsPath.CloseFigure();
            }
        }
        else
        {
            // When aroj() and aroi() differ, each edge is traced in the opposite direction, so the
            // wave pattern is mirrored horizontally and a non-negative shift now pushes the top
            // edge right instead of the bottom.
            if (shift >= 0f)
            {
                graphicsPath.AddBezier(x + width, y + amplitude, x + 2f * Math.Abs(shift) + 3f * span / 4f, y - 2f * amplitude, x + 2f * Math.Abs(shift) + 3f * span / 4f, y + 4f * amplitude, x + 2f * Math.Abs(shift) + span / 2f, y + amplitude);
                graphicsPath.AddBezier(x + 2f * Math.Abs(shift) + 1f * span / 2f, y + amplitude, x + 2f * Math.Abs(shift) + span / 4f, y - 2f * amplitude, x + 2f * Math.Abs(shift) + span / 4f, y + 4f * amplitude, x + 2f * Math.Abs(shift), y + amplitude);
                graphicsPath.AddBezier(x, y + height - amplitude, x + span / 4f, y + height + 2f * amplitude, x + span / 4f, y + height - 4f * amplitude, x + span / 2f, y + height - amplitude);
                graphicsPath.AddBezier(x + span / 2f, y + height - amplitude, x + 3f * span / 4f, y + height + 2f * amplitude, x + 3f * span / 4f, y + height - 4f * amplitude, x + span, y + height - amplitude);
                graphicsPath.CloseFigure();
            }
            else
            {
                // A negative shift in this orientation keeps the top edge between x and x+span and
                // offsets the bottom edge to run from x+2*|shift| to x+width.
                graphicsPath.AddBezier(x + span, y + amplitude, x + 3f * span / 4f, y - 2f * amplitude, x + 3f * span / 4f, y + 4f * amplitude, x + span / 2f, y + amplitude);
                graphicsPath.AddBezier(x + span / 2f, y + amplitude, x + span / 4f, y - 2f * amplitude, x + span / 4f, y + 4f * amplitude, x, y + amplitude);
                graphicsPath.AddBezier(x + 2f * Math.Abs(shift), y + height - amplitude, x + 2f * Math.Abs(shift) + span / 4f, y + height + 2f * amplitude, x + 2f * Math.Abs(shift) + span / 4f, y + height - 4f * amplitude, x + 2f * Math.Abs(shift) + span / 2f, y + height - amplitude);
                graphicsPath.AddBezier(x + 2f * Math.Abs(shift) + span / 2f, y + height - amplitude, x + 2f * Math.Abs(shift) + 3f * span / 4f, y + height + 2f * amplitude, x + 2f * Math.Abs(shift) + 3f * span / 4f, y + height - 4f * amplitude, x + width, y + height - amplitude);
                graphicsPath.CloseFigure();
            }
        }
        return graphicsPath;
    }
}

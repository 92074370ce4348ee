/*
 * Builds a closed band whose top and bottom edges are waves, each made of two cubic Bezier curves.
 * The first _GetPath overload reads position and size from Layout2 and passes them to the second.
 * The second takes the wave height and a horizontal shift from Layout2.Segments and picks one of
 * four point layouts by the flip flags and the sign of the shift. The bottom wave is drawn in
 * reverse, so the four curves form one outline that CloseFigure joins back to its start.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class WavyShape : ShapeBase
{
    internal WavyShape( RenderContext painter, float posX, float posY, ShapeStyle shape )
        : base( painter, posX, posY, shape )
    {
    }

    /// <summary>
    /// rec is not read; the bounds come from Layout2.
    /// </summary>
    internal override GraphicsPath _GetPath( RectangleF rec )
    {
        float x = Layout2.X2();
        float y = Layout2.Y2();
        float width = Layout2.Width2();
        float height = Layout2.Height2();
        return _GetPath(x, y, width, height);
    }

    public GraphicsPath _GetPath( float x, float y, float width, float height )
    {
        GraphicsPath gp = new GraphicsPath();
        float amplitude = 0f;
        float shift = 0f;
        // Both values are fractions scaled by 100000, of the height and of the width; a missing
        // second value means no shift. Example: height 100 and a first value of 10000 give an
        // amplitude of 10.
        if (Layout2.Segments != null && Layout2.Segments.Values2.Count > 0)
        {
            amplitude = Convert.ToSingle(Layout2.Segments.Values2[0]) * height / 100000f;
            shift = Layout2.Segments.Values2.Count > 1 ? Convert.ToSingle(Layout2.Segments.Values2[1]) * width / 100000f : 0f;
        }
        else
        {
            // For a height of 100 the default amplitude is 6.52, and the default shift is always
            // zero.
            amplitude = 6520f * height / 100000f;
            shift = 0f * width / 100000f;
        }

        // Each wave spans waveWidth, and one of them is pushed sideways by offset. Example: width
        // 200 and shift -20 give offset 40 and waveWidth 160.
        float offset = 2f * Math.Abs(shift);
        float waveWidth = width - offset;

        // Equal flags, both set or both clear, keep the left-to-right layout; differing flags use
        // the mirrored layout below.
        if (Layout2.FlipVertical() == Layout2.FlipHorizontal())
        {
            // A non-negative shift keeps the top wave from x to x plus waveWidth and moves the
            // bottom wave so it ends at x plus width; a negative shift moves the top wave instead.
            if (shift >= 0f)
            {
                // Each half-wave starts and ends one amplitude in from the edge; its control
                // points at minus two and plus four amplitudes bend it toward the edge first and
                // then away.
                gp.AddBezier(x, y + amplitude, x + waveWidth / 4f, y - 2f * amplitude, x + waveWidth / 4f, y + 4f * amplitude, x + waveWidth / 2f, y + amplitude);
                gp.AddBezier(x + waveWidth / 2f, y + amplitude, x + waveWidth / 2f + waveWidth / 4f, y - 2f * amplitude, x + waveWidth / 2f + waveWidth / 4f, y + 4f * amplitude, x + waveWidth, y + amplitude);
                gp.AddBezier(x + width, y + height - amplitude, x + offset + 3f * waveWidth / 4f, y + height + 2f * amplitude, x + offset + 3f * waveWidth / 4f, y + height - 4f * amplitude, x + offset + waveWidth / 2f, y + height - amplitude);
                gp.AddBezier(x + offset + waveWidth / 2f, y + height - amplitude, x + offset + waveWidth / 4f, y + height + 2f * amplitude, x + offset + waveWidth / 4f, y + height - 4f * amplitude, x + offset, y + height - amplitude);
                gp.CloseFigure();
            }
            else
            {
                gp.AddBezier(x + offset, y + amplitude, x + offset + waveWidth / 4f, y - 2f * amplitude, x + offset + waveWidth / 4f, y + 4f * amplitude, x + offset + waveWidth / 2f, y + amplitude);
                gp.AddBezier(x + offset + waveWidth / 2f, y + amplitude, x + offset + waveWidth / 2f + waveWidth / 4f, y - 2f * amplitude, x + offset + waveWidth / 2f + waveWidth / 4f, y + 4f * amplitude, x + width, y + amplitude);
                gp.AddBezier(x + waveWidth, y + height - amplitude, x + 3f * waveWidth / 4f, y + height + 2f * amplitude, x + 3f * waveWidth / 4f, y + height - 4f * amplitude, x + waveWidth / 2f, y + height - amplitude);
                gp.AddBezier(x + waveWidth / 2f, y + height - amplitude, x + waveWidth / 4f, y + height + 2f * amplitude, x + waveWidth / 4f, y + height - 4f * amplitude, x, y + height - amplitude);
                gp.CloseFigure();
            }
        }
        else
        {
            // The top wave is drawn right to left here, so the shift moves the opposite wave from
            // the branch above.
            if (shift >= 0f)
            {
                gp.AddBezier(x + width, y + amplitude, x + offset + 3f * waveWidth / 4f, y - 2f * amplitude, x + offset + 3f * waveWidth / 4f, y + 4f * amplitude, x + offset + waveWidth / 2f, y + amplitude);
                gp.AddBezier(x + offset + waveWidth / 2f, y + amplitude, x + offset + waveWidth / 4f, y - 2f * amplitude, x + offset + waveWidth / 4f, y + 4f * amplitude, x + offset, y + amplitude);
                gp.AddBezier(x, y + height - amplitude, x + waveWidth / 4f, y + height + 2f * amplitude, x + waveWidth / 4f, y + height - 4f * amplitude, x + waveWidth / 2f, y + height - amplitude);
                gp.AddBezier(x + waveWidth / 2f, y + height - amplitude, x + 3f * waveWidth / 4f, y + height + 2f * amplitude, x + 3f * waveWidth / 4f, y + height - 4f * amplitude, x + waveWidth, y + height - amplitude);
                gp.CloseFigure();
            }
            else
            {
                gp.AddBezier(x + waveWidth, y + amplitude, x + 3f * waveWidth / 4f, y - 2f * amplitude, x + 3f * waveWidth / 4f, y + 4f * amplitude, x + waveWidth / 2f, y + amplitude);
                gp.AddBezier(x + waveWidth / 2f, y + amplitude, x + waveWidth / 4f, y - 2f * amplitude, x + waveWidth / 4f, y + 4f * amplitude, x, y + amplitude);
                gp.AddBezier(x + offset, y + height - amplitude, x + offset + waveWidth / 4f, y + height + 2f * amplitude, x + offset + waveWidth / 4f, y + height - 4f * amplitude, x + offset + waveWidth / 2f, y + height - amplitude);
                gp.AddBezier(x + offset + waveWidth / 2f, y + height - amplitude, x + offset + 3f * waveWidth / 4f, y + height + 2f * amplitude, x + offset + 3f * waveWidth / 4f, y + height - 4f * amplitude, x + width, y + height - amplitude);
                gp.CloseFigure();
            }
        }

        return gp;
    }
}

/*
 * Builds the element's outline as a band whose top and bottom edges are S-shaped Bezier curves,
 * shifted sideways by a signed amount. CreateOutline ignores the bounds it is given and uses the
 * element's own position and size.
 */
using System;
using System.Drawing.Drawing2D;

internal class WaveBorder : ShapeBase2
{
    internal WaveBorder(IGraphicsCanvas canvas, float width, float height, DiagramElement element) : base(canvas, width, height, element) { }

    internal override GraphicsPath CreateOutline(System.Drawing.RectangleF bounds)
    {
        float x = element.X();
        float y = element.Y();
        float width = element.Width();
        float height = element.Height();

        return BuildWavePath(x, y, width, height);
    }

    private GraphicsPath BuildWavePath(float x, float y, float width, float height)
    {
        GraphicsPath graphicsPath = new GraphicsPath();
        float amplitude = 0f;
        float shift = 0f;
        int count = element.Controller.Parameters.Count;

        // With two parameters, the first gives the amplitude and the second the shift. A single
        // parameter is the amplitude when its id is 327 and the shift otherwise. Any other count
        // uses amplitude 2880 and zero shift. The shift is the value minus 10800, so smaller
        // values shift left.
        if (count != 1)
        {
            if (count == 2)
            {
                amplitude = Convert.ToSingle(((ShapeParameter)element.Controller.Parameters[0]).GetValue()) * height / coordinateSize;
                shift = (Convert.ToSingle(((ShapeParameter)element.Controller.Parameters[1]).GetValue()) - 10800f) * width / coordinateSize;
            }
            else
            {
                amplitude = 2880 * height / coordinateSize;
                shift = 0f * width / coordinateSize;
            }
        }
        else if (((ShapeParameter)element.Controller.Parameters[0]).GetId() == 327)
        {
            amplitude = Convert.ToSingle(((ShapeParameter)element.Controller.Parameters[0]).GetValue()) * height / coordinateSize;
            shift = 0f * width / coordinateSize;
        }
        else
        {
            amplitude = 2880 * height / coordinateSize;
            shift = (Convert.ToSingle(((ShapeParameter)element.Controller.Parameters[0]).GetValue()) - 10800) * width / coordinateSize;
        }

        // Example: width 200 and shift 20 give waveWidth 160, so the top curve runs from x to
        // x+160 and the bottom one from x+200 back to x+40.
        float waveWidth = width - 2 * Math.Abs(shift);

        // When Hidden() and Locked() differ, nothing is added and an empty path is returned.
        if (element.Hidden() == element.Locked())
        {
            if (shift >= 0f)
            {
                graphicsPath.AddBezier(x, y + amplitude, x + waveWidth / 2, y - 2 * amplitude, x + 1 * waveWidth / 2, y + 4 * amplitude, x + waveWidth, y + amplitude);
                // The figure joins the first curve's end to this curve's start with a straight
                // line, and CloseFigure adds the last side.
                graphicsPath.AddBezier(x + width, y + height - amplitude, x + 2 * Math.Abs(shift) + 1 * waveWidth / 2, y + height + 2 * amplitude, x + 2 * Math.Abs(shift) + waveWidth / 2, y + height - 4 * amplitude, x + 2 * Math.Abs(shift), y + height - amplitude);
                graphicsPath.CloseFigure();
            }
            else
            {
                graphicsPath.AddBezier(x + 2 * Math.Abs(shift), y + amplitude, x + 2 * Math.Abs(shift) + waveWidth / 2, y - 2 * amplitude, x + 2 * Math.Abs(shift) + waveWidth / 2, y + 4 * amplitude, x + width, y + amplitude);
                graphicsPath.AddBezier(x + waveWidth, y + height - amplitude, x + waveWidth / 2, y + height + 2 * amplitude, x + waveWidth / 2, y + height - 4 * amplitude, x, y + height - amplitude);
                graphicsPath.CloseFigure();
            }
        }

        return graphicsPath;
    }
}

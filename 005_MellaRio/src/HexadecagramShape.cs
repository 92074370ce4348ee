/*
 * Draws a sixteen-pointed star inside the ellipse of its bounds. The first adjust value, or a
 * fixed default, sets how deep the notches go. CreatePath joins outer tips and inner notches into
 * one figure. Caption drawing and the other drawing steps come from the shape base class.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class HexadecagramShape : ShapeBase
{
    internal HexadecagramShape(IGraphicsCanvas graphicsCanvas, float originX, float originY, DrawingShape drawingShape) : base(graphicsCanvas, originX, originY, drawingShape)
    {
    }

    internal override GraphicsPath CreatePath(RectangleF bounds)
    {
        float x = bounds.X;
        float y = bounds.Y;
        float width = bounds.Width;
        float height = bounds.Height;

        float innerOffset = 0f;
        // When there is no hyperlink or the adjust list is empty, the default 38542 is used. Both
        // size branches come out to the height, because Min(width, height) is the height when
        // width > height and Max(width, height) is the height otherwise.
        if (shape.hyperlink != null)
        {
            if (shape.hyperlink.adjustValues.Count > 0)
            {
                if (width > height)
                    innerOffset = Math.Min(width, height) * Convert.ToSingle(shape.hyperlink.adjustValues[0]) / adjustDivisor;
                else
                    innerOffset = Math.Max(width, height) * Convert.ToSingle(shape.hyperlink.adjustValues[0]) / adjustDivisor;
            }
            else
            {
                if (width > height)
                    innerOffset = Math.Min(width, height) * 38542f / adjustDivisor;
                else
                    innerOffset = Math.Max(width, height) * 38542f / adjustDivisor;
            }
        }
        else
        {
            if (width > height)
                innerOffset = Math.Min(width, height) * 38542f / adjustDivisor;
            else
                innerOffset = Math.Max(width, height) * 38542f / adjustDivisor;
        }

        // innerHeight reduces to 2 × innerOffset, and innerWidth follows the bounds' aspect ratio.
        // For 160 × 80 bounds with innerOffset 20, innerMargin is 20, innerHeight 40 and
        // innerWidth 80.
        float innerMargin = bounds.Height / 2f - innerOffset;
        float innerHeight = height - 2f * innerMargin;
        float innerWidth = (innerHeight * width / height);

        GraphicsPath path = new GraphicsPath();
        PointF[] points = new PointF[3];
        // Sixteen steps of 22.5° cover the full circle. Each notch sits 11.25° past its tip,
        // halfway to the next tip, and the screen coordinates are truncated to whole units.
        for (int i = 0; i < 16; i++)
        {
            points[0] = new PointF((float)(int)(x + width / 2 + Math.Cos(AngleConverter.DegreesToRadians((float)(i * 22.5))) * width / 2), (float)(int)(y + height / 2 + -Math.Sin(AngleConverter.DegreesToRadians((float)(i * 22.5))) * height / 2));
            points[2] = new PointF((float)(int)(x + width / 2 + Math.Cos(AngleConverter.DegreesToRadians((float)((i + 1) * 22.5))) * width / 2), (float)(int)(y + height / 2 + -Math.Sin(AngleConverter.DegreesToRadians((float)((i + 1) * 22.5))) * height / 2));
            points[1] = new PointF((float)(int)(x + width / 2 + Math.Cos(AngleConverter.DegreesToRadians((float)(11.25 + i * 22.5))) * innerWidth / 2), (float)(int)(y + height / 2 + -Math.Sin(AngleConverter.DegreesToRadians((float)(11.25 + i * 22.5))) * innerHeight / 2));
            path.AddLine(points[0], points[1]);
            path.AddLine(points[1], points[2]);
        }

        return path;
    }
}

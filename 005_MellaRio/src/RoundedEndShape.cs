/*
 * Builds a horizontal outline whose ends are half-ellipses 0.3 × Width wide. For Direction 1 or 2,
 * the left end bulges outward and the right end is cut inward by an equal curve; 3 and 4 mirror
 * this. Any other Direction returns an empty path. For example, with Width 100 each curve spans 30
 * units and the straight edges run between 15 and 85.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class RoundedEndShape : ShapeBase
{
    // Methods
    internal RoundedEndShape(RenderContext context, float width, float height, ShapeStyle style) : base(context, width, height, style)
    {
    }

    internal override GraphicsPath CreatePath(RectangleF bounds)
    {
        float X = bounds.X;
        float Y = bounds.Y;
        float Width = bounds.Width;
        float Height = bounds.Height;
        GraphicsPath path = new GraphicsPath();
        switch (this.Settings.Direction)
        {
            case 1:
            case 2:
                path.AddArc(X, Y, 0.3f * Width, Height, 90f, 180f);
                path.AddLine(X + (0.15f * Width), Y, X + (0.85f * Width), Y);
                // A negative sweep traces the left half of an ellipse centred on the right edge,
                // which makes the right end concave.
                path.AddArc(X + (0.85f * Width), Y, 0.3f * Width, Height, 270f, -180f);
                path.AddLine(X + (0.85f * Width), Y + Height, X + (0.15f * Width), Y + Height);
                break;

            case 3:
            case 4:
                path.AddLine(X, Y, X + (0.15f * Width), Y);
                path.AddArc(X + (bounds.Width * 0.7f), Y, 0.3f * Width, Height, 270f, 180f);
                path.AddLine(X + (0.85f * Width), Y + Height, X, Y + Height);
                path.AddArc(X - (0.15f * Width), Y, 0.3f * Width, Height, 90f, -180f);
                break;
        }
        return path;
    }
}

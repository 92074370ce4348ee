/// <summary>
/// Builds an eight-pointed star outline whose outer points lie on the ellipse of the bounds and
/// whose inner points lie on a smaller ellipse with the same aspect ratio. It also draws the host's
/// text in a box shrunk by the same inset. CreatePath writes the inset field and RenderContent
/// reads it, so RenderContent sees an inset of 0 unless CreatePath has run before it.
/// </summary>
internal class SpokeWheelShape : ShapeBase
{
    private float inset;

    internal SpokeWheelShape(RenderContext context, float originX, float originY, ShapeStyle style)
        : base(context, originX, originY, style)
    {
    }

    internal override System.Drawing.Drawing2D.GraphicsPath CreatePath(System.Drawing.RectangleF bounds)
    {
        var x = bounds.X;
        var y = bounds.Y;
        var width = bounds.Width;
        var height = bounds.Height;
        if (host.Geometry.Parameters.Count > 0)
        {
            // The first parameter over 10800 sets how far the inner points move in from the
            // half-height: height 100 and value 5400 give an inset of 50 * (1 - 0.5) = 25.
            inset = height / 2f * (1f - System.Convert.ToSingle(((ShapeParameter)host.Geometry.Parameters[0]).GetValue()) / 10800f);
        }
        else
        {
            inset = height / 2f * 0.7364815f;
        }
        var graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
        var innerMargin = bounds.Height / 2f - inset;
        // innerHeight works out to 2 * inset, and innerWidth keeps the outer aspect ratio, so a
        // 200 by 100 box with inset 25 gets a 100 by 50 inner ellipse.
        var innerHeight = height - 2f * innerMargin;
        var innerWidth = innerHeight * width / height;
        var points = new System.Drawing.PointF[3];
        int index = 0;
        while (true)
        {
            if (index >= 8)
            {
                return graphicsPath;
            }
            // Each step adds an outer point, an inner point at the half angle, and the next outer
            // point. Y is subtracted so angles turn counterclockwise on screen, and (int)
            // truncates each coordinate.
            points[0] = new System.Drawing.PointF((float)(int)(x + width / 2f + System.Math.Cos(AngleConverter.ToRadians(index * 45)) * (double)width / 2.0), (float)(int)(y + height / 2f - System.Math.Sin(AngleConverter.ToRadians(index * 45)) * (double)height / 2.0));
            points[2] = new System.Drawing.PointF((float)(int)(x + width / 2f + System.Math.Cos(AngleConverter.ToRadians((index + 1) * 45)) * (double)width / 2.0), (float)(int)(y + height / 2f - System.Math.Sin(AngleConverter.ToRadians((index + 1) * 45)) * (double)height / 2.0));
            points[1] = new System.Drawing.PointF((float)(int)(x + width / 2f + System.Math.Cos(AngleConverter.ToRadians(22.5 + (double)index * 45.0)) * (double)innerWidth / 2.0), (float)(int)(y + height / 2f - System.Math.Sin(AngleConverter.ToRadians(22.5 + (double)index * 45.0)) * (double)innerHeight / 2.0));
            graphicsPath.AddLine(points[0], points[1]);
            graphicsPath.AddLine(points[1], points[2]);
            index++;
        }
    }

    internal override void RenderContent()
    {
        canvas.Reset();
        var bounds = host.GetBounds();
        // Removing the full inset here and moving the box by half of it below centres the box: 200
        // by 100 with inset 25 becomes 175 by 75, shifted by 12.5.
        bounds.Width -= inset;
        bounds.Height -= inset;
        if (!host.GetLine().IsEmpty())
        {
            bounds.Inflate((0f - host.GetLine().GetWeight()) / 2f, (0f - host.GetLine().GetWeight()) / 2f);
        }
        float padding = BrushFactory.GetFontPadding(host.GetFont());
        if (host.GetHorizontalAlignment() == ShapeKind2.Left || host.GetHorizontalAlignment() == ShapeKind2.Justify)
        {
            bounds.X += padding;
        }
        else if (host.GetHorizontalAlignment() == ShapeKind2.General || host.GetHorizontalAlignment() == ShapeKind2.Right)
        {
            bounds.Width -= padding;
        }
        bounds.X += (float)host.GetTextOffset().GetX() + inset / 2f;
        bounds.Y += (float)host.GetTextOffset().GetY() + inset / 2f;
        if (bounds.Height < host.GetFont().Height)
        {
            var shift = (host.GetFont().Height - bounds.Height) / 2f;
            bounds = new System.Drawing.RectangleF(bounds.X, bounds.Y - shift, bounds.Width, host.GetFont().Height);
        }
        BrushFactory.DrawText(canvas, host, bounds, host.GetText(), host.GetTextOptions(), host.GetFont(), host.GetFontColor(), host.GetHorizontalAlignment(), host.GetVerticalAlignment());
    }
}

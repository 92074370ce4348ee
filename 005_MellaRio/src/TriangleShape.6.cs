/// <summary>
/// Builds a triangle path: a base along one horizontal edge and an apex on the opposite edge. The
/// apex's horizontal position comes from the first guide in PresetCatalog.Guides, and
/// PresetCatalog.GuideIndex selects which way the triangle points. The points are placed relative
/// to the inherited OffsetX and OffsetY; only the size of the bounds is used.
/// </summary>
internal class TriangleShape : ShapeBase
{
    internal TriangleShape(ShapeContext context, float firstValue, float secondValue, DiagramNode node) : base(context, firstValue, secondValue, node)
    {
    }

    internal override System.Drawing.Drawing2D.GraphicsPath CreatePath(System.Drawing.RectangleF bounds)
    {
        float apexX;
        var path = new System.Drawing.Drawing2D.GraphicsPath();
        var points = new System.Drawing.PointF[3];

        if (PresetCatalog.Guides.Items.Count > 0)
            apexX = bounds.Width * System.Convert.ToSingle(((ShapeGuide)PresetCatalog.Guides.Items[0]).GetValue()) / 21600f;
        else
            apexX = bounds.Width / 2f;

        switch (PresetCatalog.GuideIndex)
        {
            // In modes 1 and 4 the apex is on the top edge and the base runs along the bottom.
            // Modes 2 and 3 flip this, with the base along the top and the apex at the bottom.
            case 1:
            case 4:
                points[0] = new System.Drawing.PointF(apexX + OffsetX, OffsetY);
                points[1] = new System.Drawing.PointF(bounds.Width + OffsetX, bounds.Height + OffsetY);
                points[2] = new System.Drawing.PointF(OffsetX, bounds.Height + OffsetY);
                break;
            case 2:
            case 3:
                points[0] = new System.Drawing.PointF(OffsetX, OffsetY);
                points[1] = new System.Drawing.PointF(bounds.Width + OffsetX, OffsetY);
                points[2] = new System.Drawing.PointF(apexX + OffsetX, bounds.Height + OffsetY);
                break;
        }

        path.AddLine(points[0], points[1]);
        path.AddLine(points[1], points[2]);
        path.AddLine(points[2], points[0]);
        path.CloseFigure();
        return path;
    }
}

/*
 * Strokes one straight line that a WorkbookModel builds from a move and a line-to over the shape's
 * bounds, with antialiasing on while drawing. The model has no adjustments, formula tokens or
 * arcs, and its two field pairs repeat the line's two endpoints.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ShapeOutlineRenderer : ShapeElement
{

    internal ShapeOutlineRenderer(RenderContext context, float originX, float originY, ShapeStyle3 style) : base(context, originX, originY, style)
    {
    }
    internal override void __n5feceb66ffc86f38d952786c()
    {
        WorkbookModel model = new WorkbookModel(new NamedValue[0], new FormulaToken3[0], null, null, new ShapePath[1]
		{
			new ShapePath(new SegmentKind2[2]
			{
				SegmentKind2.MoveTo,
				SegmentKind2.LineTo
			}, new long[4]
			{
				-27273042329608L,
				-27273042329609L,
				-27273042329610L,
				-27273042329611L
			}, 0L, 0L, FillMode2.Normal, true, true)
		}, new FieldPair(-27273042329608L, -27273042329609L), new FieldPair(-27273042329610L, -27273042329611L));
        model.Kind(RenderMode2.Default);
        float x = 0;
        float y = 0;
        // When arlm is set, the line is placed at the constructor's origin. Otherwise the origin
        // is the negated position of armf(), so a frame at (30, 40) gives (-30, -40).
        if (element.arlm)
        {
            x = originX;
            y = originY;
        }
        else
        {
            RectangleF frameForX = element.armf();
            x = -frameForX.X;
            RectangleF frameForY = element.armf();
            y = -frameForY.Y;
        }
        float width = element.armr().Width;
        float height = element.armr().Height;
        RectangleF bounds = new RectangleF(x, y, width, height);
        SmoothingMode previousMode = graphics.__n8527a891e224136950ff32ca();
        graphics.__n5feceb66ffc86f38d952786c(SmoothingMode.AntiAlias);
        GraphicsPath boundsPath = new GraphicsPath();
        boundsPath.AddRectangle(bounds);
        ShapeGeometry2.CreatePathBrush(element.arms(), boundsPath);
        Pen pen = ShapeGeometry2.CreatePen(element.armt());
        // Paths are built from the chosen origin and the size of armr().
        GraphicsPath[] paths = model.BuildPaths(bounds.X, bounds.Y, bounds.Width, bounds.Height);
        int count = paths.Length;
        if (count == 0)
        {
            return;
        }
        // Each path is stroked unless the pen style flag is set. The saved smoothing mode is
        // restored after base content layout.
        for (int index = 0; index < count; index++)
        {
            if (!element.armt().akxe())
            {
                graphics.__n5feceb66ffc86f38d952786c(pen, paths[index]);
            }
        }
        base.LayoutContent();
        graphics.__n5feceb66ffc86f38d952786c(previousMode);
    }
}

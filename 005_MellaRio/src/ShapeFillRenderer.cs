/*
 * Strokes a curved shape described as data. A WorkbookModel is built from one named adjustment,
 * five formula tokens, one arc definition and a single path made of a move and two cubic Bézier
 * segments. Its two field pairs repeat the path's first and last points. The model is turned into
 * GraphicsPath objects over the shape's bounds at the constructor's origin. Each path is outlined
 * with the style's pen under antialiasing, the base class lays out content, and the earlier
 * smoothing mode is put back.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ShapeFillRenderer : ShapeElement
{
    internal ShapeFillRenderer(RenderContext context, float originX, float originY, ShapeStyle3 style) : base(context, originX, originY, style)
    {
    }

    internal override void __n5feceb66ffc86f38d952786c()
    {
        Int64 adjustment = 0;
        // The adjustment defaults to 50000 when the element carries none. Otherwise only the first
        // value is used, converted with Convert.ToInt64, which throws if it is not numeric.
        if (element.arlw == null || element.arlw.mls.Count <= 0)
        {
            adjustment = 50000;
        }
        else
        {
            adjustment = Convert.ToInt64(element.arlw.mls[0]);
        }
        WorkbookModel model = new WorkbookModel(new NamedValue[1]
		{
			new NamedValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), adjustment)
		}, new FormulaToken3[5]
		{
			new FormulaToken3(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), PathCommandKind.MultiplyDivide, -27273042329602L, 27273042316901L, 100000L, false),
			new FormulaToken3(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), PathCommandKind.AddDivide, -27273042329608L, -27273042329612L, 2L, false),
			new FormulaToken3(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), PathCommandKind.AddDivide, -27273042329610L, -27273042329612L, 2L, false),
			new FormulaToken3(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), PathCommandKind.MultiplyDivide, -27273042329603L, 3L, 4L, false),
			new FormulaToken3(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), PathCommandKind.MultiplyDivide, -27273042329603L, 1L, 4L, true)
		}, null, new ArcDefinition[1]
		{
			new ArcDefinition(false, 27273042316901L, -2147483647L, 2147483647L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329612L, -27273042329607L)
		}, new ShapePath[1]
		{
			new ShapePath(new SegmentKind2[3]
			{
				SegmentKind2.MoveTo,
				SegmentKind2.CubicBezierTo,
				SegmentKind2.CubicBezierTo
			}, new long[14]
			{
				-27273042329608L,
				-27273042329609L,
				-27273042329613L,
				-27273042329609L,
				-27273042329612L,
				-27273042329616L,
				-27273042329612L,
				-27273042329607L,
				-27273042329612L,
				-27273042329615L,
				-27273042329614L,
				-27273042329611L,
				-27273042329610L,
				-27273042329611L
			}, 0L, 0L, FillMode2.Normal, true, true)
		}, new FieldPair(-27273042329608L, -27273042329609L), new FieldPair(-27273042329610L, -27273042329611L));
        // The model's render mode is set before BuildPaths is asked for geometry.
        model.Kind(RenderMode2.Default);
        float x = originX;
        float y = originY;
        // Only the size of armr() is used; the position comes from the constructor's origin.
        float width = element.armr().Width;
        float height = element.armr().Height;
        RectangleF bounds = new RectangleF(x, y, width, height);
        // The current smoothing mode is saved here and restored after content layout.
        SmoothingMode previousMode = graphics.__n8527a891e224136950ff32ca();
        graphics.__n5feceb66ffc86f38d952786c(SmoothingMode.AntiAlias);
        GraphicsPath boundsPath = new GraphicsPath();
        boundsPath.AddRectangle(bounds);
        ShapeGeometry2.CreatePathBrush(element.arms(), boundsPath);
        Pen pen = ShapeGeometry2.CreatePen(element.armt());
        GraphicsPath[] paths = model.BuildPaths(bounds.X, bounds.Y, bounds.Width, bounds.Height);
        int count = paths.Length;
        if (count == 0)
        {
            return;
        }
        for (int index = 0; index < count; index++)
        {
            // Paths are only stroked, never filled. When the pen style flag is set nothing is
            // drawn, but content layout still runs.
            if (!element.armt().akxe())
            {
                graphics.__n5feceb66ffc86f38d952786c(pen, paths[index]);
            }
        }
        base.LayoutContent();
        graphics.__n5feceb66ffc86f38d952786c(previousMode);
    }
}

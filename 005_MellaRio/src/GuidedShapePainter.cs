/// <summary>
/// Draws a preset shape described by a table of guides, arcs, paths and segments, scaled to the
/// shape's frame at the painter's origin. DrawShape takes three adjustment values from the shape's
/// hyperlink values, or uses defaults. It builds a PresetGeometry from them and fixed tables, then
/// asks it for GraphicsPath objects fitted to the bounds. Each path is filled from the text body
/// and stroked with the outline pen under anti-aliasing. After that the base class draws the text
/// and the earlier smoothing mode is put back.
/// </summary>
internal class GuidedShapePainter : ShapeBase
{
    internal GuidedShapePainter(IGraphicsCanvas canvas, float originX, float originY, DrawingShape shape) : base(canvas, originX, originY, shape)
    {
    }

    internal override void DrawShape()
    {
        long adj1, adj2, adj3;
        float x, y, width, height;
        System.Drawing.RectangleF bounds;
        System.Drawing.Drawing2D.SmoothingMode oldSmoothingMode;
        System.Drawing.Pen pen;
        System.Drawing.Drawing2D.GraphicsPath[] paths;
        int pathCount;
        System.Drawing.RectangleF frame;
        int index;
        System.Drawing.Brush brush;
        // The zero assignments are overwritten on every branch below, so the three values end up
        // either parsed from the hyperlink or set to 25000, 50000 and 25000.
        adj1 = 0;
        adj2 = 0;
        adj3 = 0;
        if (shape.hyperlink != null)
        {
            // Only three or more values are read, and only the first three of them; with one or
            // two values all three defaults are used rather than a mix of parsed and default
            // values. Convert.ToInt64 throws if a value can't be converted, which ends the draw.
            if (shape.hyperlink.values.Count > 2)
            {
                adj1 = System.Convert.ToInt64(shape.hyperlink.values[0]);
                adj2 = System.Convert.ToInt64(shape.hyperlink.values[1]);
                adj3 = System.Convert.ToInt64(shape.hyperlink.values[2]);
            }
            else
            {
                adj1 = 25000;
                adj2 = 50000;
                adj3 = 25000;
            }
        }
        else
        {
            // These are the same defaults as in the short-list branch, so any change to them has
            // to be made in both places.
            adj1 = 25000;
            adj2 = 50000;
            adj3 = 25000;
        }
        // A new geometry is built on every call. The three adjustments are passed by name,
        // followed by fixed guide, arc, path and segment tables and two points. Guide operands are
        // plain longs, and only the last four guides pass true as their final argument. The third
        // segment repeats the first segment's opening commands and its eighteen values, then
        // continues with further commands and twelve more values instead of ending on
        // DeviceClass.Value0. It also differs from the other two in its PowerState2 value and its
        // first flag.
        PresetGeometry geometry = new PresetGeometry(new GeometryAdjustment[]
        {
			new GeometryAdjustment("adj1", adj1),
			new GeometryAdjustment("adj2", adj2),
			new GeometryAdjustment("adj3", adj3)
        }, new GeometryGuide[]
        {
			new GeometryGuide("maxAdj2", GuideOperator.MultiplyDivide, 50000L, -27273042329603L, -27273042329604L, false),
			new GeometryGuide("a2", GuideOperator.Pin, 0L, 27273042316902L, -27273042329612L, false),
			new GeometryGuide("a1", GuideOperator.Pin, 0L, 27273042316901L, -27273042329613L, false),
			new GeometryGuide("th", GuideOperator.MultiplyDivide, -27273042329604L, -27273042329614L, 100000L, false),
			new GeometryGuide("aw", GuideOperator.MultiplyDivide, -27273042329604L, -27273042329613L, 100000L, false),
			new GeometryGuide("q1", GuideOperator.AddDivide, -27273042329615L, -27273042329616L, 4L, false),
			new GeometryGuide("hR", GuideOperator.AddSubtract, -27273042329653L, 0L, -27273042329617L, false),
			new GeometryGuide("q7", GuideOperator.MultiplyDivide, -27273042329618L, 2L, 1L, false),
			new GeometryGuide("q8", GuideOperator.MultiplyDivide, -27273042329619L, -27273042329619L, 1L, false),
			new GeometryGuide("q9", GuideOperator.MultiplyDivide, -27273042329615L, -27273042329615L, 1L, false),
			new GeometryGuide("q10", GuideOperator.AddSubtract, -27273042329620L, 0L, -27273042329621L, false),
			new GeometryGuide("q11", GuideOperator.SquareRoot, -27273042329622L, 0L, 0L, false),
			new GeometryGuide("idx", GuideOperator.MultiplyDivide, -27273042329623L, -27273042329602L, -27273042329619L, false),
			new GeometryGuide("maxAdj3", GuideOperator.MultiplyDivide, 100000L, -27273042329624L, -27273042329604L, false),
			new GeometryGuide("a3", GuideOperator.Pin, 0L, 27273042316903L, -27273042329625L, false),
			new GeometryGuide("ah", GuideOperator.MultiplyDivide, -27273042329604L, -27273042329626L, 100000L, false),
			new GeometryGuide("y3", GuideOperator.AddSubtract, -27273042329618L, -27273042329615L, 0L, false),
			new GeometryGuide("q2", GuideOperator.MultiplyDivide, -27273042329602L, -27273042329602L, 1L, false),
			new GeometryGuide("q3", GuideOperator.MultiplyDivide, -27273042329627L, -27273042329627L, 1L, false),
			new GeometryGuide("q4", GuideOperator.AddSubtract, -27273042329629L, 0L, -27273042329630L, false),
			new GeometryGuide("q5", GuideOperator.SquareRoot, -27273042329631L, 0L, 0L, false),
			new GeometryGuide("dy", GuideOperator.MultiplyDivide, -27273042329632L, -27273042329618L, -27273042329602L, false),
			new GeometryGuide("y5", GuideOperator.AddSubtract, -27273042329618L, -27273042329633L, 0L, false),
			new GeometryGuide("y7", GuideOperator.AddSubtract, -27273042329628L, -27273042329633L, 0L, false),
			new GeometryGuide("q6", GuideOperator.AddSubtract, -27273042329616L, 0L, -27273042329615L, false),
			new GeometryGuide("dh", GuideOperator.MultiplyDivide, -27273042329636L, 1L, 2L, false),
			new GeometryGuide("y4", GuideOperator.AddSubtract, -27273042329634L, 0L, -27273042329637L, false),
			new GeometryGuide("y8", GuideOperator.AddSubtract, -27273042329635L, -27273042329637L, 0L, false),
			new GeometryGuide("aw2", GuideOperator.MultiplyDivide, -27273042329616L, 1L, 2L, false),
			new GeometryGuide("y6", GuideOperator.AddSubtract, -27273042329611L, 0L, -27273042329640L, false),
			new GeometryGuide("x1", GuideOperator.AddSubtract, -27273042329610L, 0L, -27273042329627L, false),
			new GeometryGuide("swAng", GuideOperator.ArcTan2, -27273042329627L, -27273042329633L, 0L, false),
			new GeometryGuide("stAng", GuideOperator.AddSubtract, -27273042329654L, 0L, -27273042329643L, false),
			new GeometryGuide("mswAng", GuideOperator.AddSubtract, 0L, 0L, -27273042329643L, false),
			new GeometryGuide("ix", GuideOperator.AddSubtract, -27273042329610L, 0L, -27273042329624L, false),
			new GeometryGuide("iy", GuideOperator.AddDivide, -27273042329618L, -27273042329628L, 2L, false),
			new GeometryGuide("q12", GuideOperator.MultiplyDivide, -27273042329615L, 1L, 2L, false),
			new GeometryGuide("dang2", GuideOperator.ArcTan2, -27273042329624L, -27273042329648L, 0L, false),
			new GeometryGuide("swAng2", GuideOperator.AddSubtract, -27273042329649L, 0L, -27273042329655L, false),
			new GeometryGuide("swAng3", GuideOperator.AddSubtract, -27273042329655L, -27273042329649L, 0L, false),
			new GeometryGuide("stAng3", GuideOperator.AddSubtract, -27273042329654L, 0L, -27273042329649L, false),
			new GeometryGuide("hd2", GuideOperator.MultiplyDivide, -27273042329603L, 1L, 2L, true),
			new GeometryGuide("cd2", GuideOperator.MultiplyDivide, -27273042329601L, 1L, 2L, true),
			new GeometryGuide("cd4", GuideOperator.MultiplyDivide, -27273042329601L, 1L, 4L, true),
			new GeometryGuide("3cd4", GuideOperator.MultiplyDivide, -27273042329601L, 3L, 4L, true)
        }, new GeometryArc[]
        {
			new GeometryArc(-27273042329608L, -27273042329647L, -27273042329654L),
			new GeometryArc(-27273042329642L, -27273042329639L, -27273042329655L),
			new GeometryArc(-27273042329610L, -27273042329641L, 0L),
			new GeometryArc(-27273042329642L, -27273042329638L, 0L),
			new GeometryArc(-27273042329610L, -27273042329648L, 0L)
        }, new GeometryPath[]
        {
			new GeometryPath(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316901L, 0L, -27273042329613L, -27273042329642L, -27273042329634L),
			new GeometryPath(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316902L, 0L, -27273042329612L, -27273042329610L, -27273042329638L),
			new GeometryPath(false, 27273042316903L, 0L, -27273042329625L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329642L, -27273042329611L)
        }, new GeometryPathSegment[]
        {
			new GeometryPathSegment(new DeviceClass[]
			{
				DeviceClass.Value1,
				DeviceClass.Value3,
				DeviceClass.Value2,
				DeviceClass.Value2,
				DeviceClass.Value2,
				DeviceClass.Value2,
				DeviceClass.Value3,
				DeviceClass.Value0
			}, new long[]
			{
				-27273042329608L,
				-27273042329618L,
				-27273042329602L,
				-27273042329618L,
				-27273042329654L,
				-27273042329645L,
				-27273042329642L,
				-27273042329638L,
				-27273042329610L,
				-27273042329641L,
				-27273042329642L,
				-27273042329639L,
				-27273042329642L,
				-27273042329635L,
				-27273042329602L,
				-27273042329618L,
				-27273042329644L,
				-27273042329643L
			}, 0L, 0L, PowerState2.Value1, false, false),
			new GeometryPathSegment(new DeviceClass[]
			{
				DeviceClass.Value1,
				DeviceClass.Value3,
				DeviceClass.Value3,
				DeviceClass.Value0
			}, new long[]
			{
				-27273042329610L,
				-27273042329615L,
				-27273042329602L,
				-27273042329618L,
				-27273042329656L,
				-27273042329650L,
				-27273042329602L,
				-27273042329618L,
				-27273042329652L,
				-27273042329651L
			}, 0L, 0L, PowerState2.Value5, false, false),
			new GeometryPathSegment(new DeviceClass[]
			{
				DeviceClass.Value1,
				DeviceClass.Value3,
				DeviceClass.Value2,
				DeviceClass.Value2,
				DeviceClass.Value2,
				DeviceClass.Value2,
				DeviceClass.Value3,
				DeviceClass.Value2,
				DeviceClass.Value3,
				DeviceClass.Value2,
				DeviceClass.Value3
			}, new long[]
			{
				-27273042329608L,
				-27273042329618L,
				-27273042329602L,
				-27273042329618L,
				-27273042329654L,
				-27273042329645L,
				-27273042329642L,
				-27273042329638L,
				-27273042329610L,
				-27273042329641L,
				-27273042329642L,
				-27273042329639L,
				-27273042329642L,
				-27273042329635L,
				-27273042329602L,
				-27273042329618L,
				-27273042329644L,
				-27273042329643L,
				-27273042329608L,
				-27273042329618L,
				-27273042329602L,
				-27273042329618L,
				-27273042329654L,
				-27273042329655L,
				-27273042329610L,
				-27273042329615L,
				-27273042329602L,
				-27273042329618L,
				-27273042329656L,
				-27273042329650L
			}, 0L, 0L, PowerState2.Value0, true, false)
        }, new GeometryPoint(-27273042329608L, -27273042329609L), new GeometryPoint(-27273042329610L, -27273042329611L));
        // The path mode is set before CreatePaths below turns the geometry into drawable paths.
        geometry.SetPathMode(PathMode.Value1);
        // Position comes from the painter's origin, not the frame; the frame supplies only width
        // and height. For example, origin (10, 20) and a 100 by 50 frame give bounds at 10, 20
        // with size 100 by 50.
        x = originX;
        y = originY;
        frame = shape.Frame();
        width = frame.Width;
        frame = shape.Frame();
        height = frame.Height;
        bounds = new System.Drawing.RectangleF(x, y, width, height);
        // The current smoothing mode is saved so it can be restored once the paths and text are
        // drawn.
        oldSmoothingMode = canvas.GetSmoothingMode();
        canvas.SetSmoothingMode(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
        // One pen built from the outline serves every path in the loop.
        pen = GraphicsHelper.CreateLinePen(shape.Outline());
        paths = geometry.CreatePaths(bounds.X, bounds.Y, bounds.Width, bounds.Height);
        pathCount = paths.Length;
        // With no paths the method returns here, so no fill, outline or text is drawn.
        if (pathCount == 0)
        {
            return;
        }
        // Each path is filled before it is stroked, so its outline lies on top of its own fill,
        // and a path drawn later can cover an earlier one.
        for (index = 0; index < pathCount; index++)
        {
            if (!shape.TextBody().IsNoFill())
            {
                // A brush is created for each path because CreatePathFillBrush takes the path as
                // well as the text body.
                brush = GraphicsHelper.CreatePathFillBrush(shape.TextBody(), paths[index]);
                canvas.FillPath(brush, paths[index]);
            }
            if (!shape.Outline().IsNoLine())
            {
                // Stroking is decided by the outline's own test, independent of whether a fill was
                // drawn.
                canvas.DrawPathSimple(pen, paths[index]);
            }
        }
        // Text is drawn once, after every path, so it sits above the shape's fill and outline.
        base.DrawText();
        // Puts back the mode saved before drawing began.
        canvas.SetSmoothingMode(oldSmoothingMode);
    }
}

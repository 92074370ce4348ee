/*
 * Draws a shape from a table-driven geometry. A PresetGeometry is assembled from one adjustment
 * value, a fixed list of named guides, four arc entries, one path entry, one segment of command
 * kinds with operand values, and two points. method_1 sets its path mode, and method_2 then turns
 * it into one or more GraphicsPath objects laid out in the frame at (float_4, float_5). Each
 * returned path is filled and then stroked with anti-aliasing on, and the caller's smoothing mode
 * is restored at the end.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class PresetGeometryRenderer : ShapeBase
{
    //Methods
    internal PresetGeometryRenderer(IGraphicsCanvas canvas, float offsetX, float offsetY, DrawingShape shape) : base(canvas, offsetX, offsetY, shape)
    {
    }
    internal override void Draw()
    {
        // The adjustment named "adj" is the only per-shape input to the geometry. It comes from
        // the first value of hyperlink.arrayList_0, and is 25000 when there is no hyperlink or the
        // list is empty.
        long long_smile;
        long_smile = 0;
        if (class1065_0.hyperlink != null)
        {
            if (class1065_0.hyperlink.arrayList_0.Count > 0)
            {
                // Convert.ToInt64 throws for a value it cannot convert, and that happens before
                // anything is drawn.
                long_smile = Convert.ToInt64(class1065_0.hyperlink.arrayList_0[0]);
            }
            else
            {
                long_smile = 25000;
            }
        }
        else
        {
            long_smile = 25000;
        }

        // Every other argument is a fixed literal, so changing one changes the geometry for every
        // shape drawn here. Each guide takes a name, a GuideOperator, three long operands and a
        // flag. The command-kind array and the operand array go into the same GeometryPathSegment
        // together, so neither list should be edited without the other. The command kinds repeat
        // Value1, Value2, Value2, Value0 and end with Value1, Value3, Value0.
        PresetGeometry smiley = new PresetGeometry(new GeometryAdjustment[]
			{
				new GeometryAdjustment("adj", long_smile)
			}, new GeometryGuide[]
			{
				new GeometryGuide("a", GuideOperator.const_11, 12500L, 27273042316901L, 46875L, false),
				new GeometryGuide("g0", GuideOperator.const_1, 50000L, 0L, -27273042329612L, false),
				new GeometryGuide("g1", GuideOperator.const_0, -27273042329613L, 30274L, 32768L, false),
				new GeometryGuide("g2", GuideOperator.const_0, -27273042329613L, 12540L, 32768L, false),
				new GeometryGuide("g3", GuideOperator.const_1, -27273042329614L, 50000L, 0L, false),
				new GeometryGuide("g4", GuideOperator.const_1, -27273042329615L, 50000L, 0L, false),
				new GeometryGuide("g5", GuideOperator.const_1, 50000L, 0L, -27273042329614L, false),
				new GeometryGuide("g6", GuideOperator.const_1, 50000L, 0L, -27273042329615L, false),
				new GeometryGuide("g7", GuideOperator.const_0, -27273042329613L, 23170L, 32768L, false),
				new GeometryGuide("g8", GuideOperator.const_1, 50000L, -27273042329620L, 0L, false),
				new GeometryGuide("g9", GuideOperator.const_1, 50000L, 0L, -27273042329620L, false),
				new GeometryGuide("g10", GuideOperator.const_0, -27273042329618L, 3L, 4L, false),
				new GeometryGuide("g11", GuideOperator.const_0, -27273042329619L, 3L, 4L, false),
				new GeometryGuide("g12", GuideOperator.const_1, -27273042329623L, 3662L, 0L, false),
				new GeometryGuide("g13", GuideOperator.const_1, -27273042329624L, 3662L, 0L, false),
				new GeometryGuide("g14", GuideOperator.const_1, -27273042329624L, 12500L, 0L, false),
				new GeometryGuide("g15", GuideOperator.const_1, 100000L, 0L, -27273042329623L, false),
				new GeometryGuide("g16", GuideOperator.const_1, 100000L, 0L, -27273042329625L, false),
				new GeometryGuide("g17", GuideOperator.const_1, 100000L, 0L, -27273042329626L, false),
				new GeometryGuide("g18", GuideOperator.const_1, 100000L, 0L, -27273042329627L, false),
				new GeometryGuide("ox1", GuideOperator.const_0, -27273042329602L, 18436L, 21600L, false),
				new GeometryGuide("oy1", GuideOperator.const_0, -27273042329603L, 3163L, 21600L, false),
				new GeometryGuide("ox2", GuideOperator.const_0, -27273042329602L, 3163L, 21600L, false),
				new GeometryGuide("oy2", GuideOperator.const_0, -27273042329603L, 18436L, 21600L, false),
				new GeometryGuide("x8", GuideOperator.const_0, -27273042329602L, -27273042329621L, 100000L, false),
				new GeometryGuide("x9", GuideOperator.const_0, -27273042329602L, -27273042329622L, 100000L, false),
				new GeometryGuide("x10", GuideOperator.const_0, -27273042329602L, -27273042329623L, 100000L, false),
				new GeometryGuide("x12", GuideOperator.const_0, -27273042329602L, -27273042329625L, 100000L, false),
				new GeometryGuide("x13", GuideOperator.const_0, -27273042329602L, -27273042329626L, 100000L, false),
				new GeometryGuide("x14", GuideOperator.const_0, -27273042329602L, -27273042329627L, 100000L, false),
				new GeometryGuide("x15", GuideOperator.const_0, -27273042329602L, -27273042329628L, 100000L, false),
				new GeometryGuide("x16", GuideOperator.const_0, -27273042329602L, -27273042329629L, 100000L, false),
				new GeometryGuide("x17", GuideOperator.const_0, -27273042329602L, -27273042329630L, 100000L, false),
				new GeometryGuide("x18", GuideOperator.const_0, -27273042329602L, -27273042329631L, 100000L, false),
				new GeometryGuide("x19", GuideOperator.const_0, -27273042329602L, -27273042329612L, 100000L, false),
				new GeometryGuide("wR", GuideOperator.const_0, -27273042329602L, -27273042329613L, 100000L, false),
				new GeometryGuide("hR", GuideOperator.const_0, -27273042329603L, -27273042329613L, 100000L, false),
				new GeometryGuide("y8", GuideOperator.const_0, -27273042329603L, -27273042329621L, 100000L, false),
				new GeometryGuide("y9", GuideOperator.const_0, -27273042329603L, -27273042329622L, 100000L, false),
				new GeometryGuide("y10", GuideOperator.const_0, -27273042329603L, -27273042329623L, 100000L, false),
				new GeometryGuide("y12", GuideOperator.const_0, -27273042329603L, -27273042329625L, 100000L, false),
				new GeometryGuide("y13", GuideOperator.const_0, -27273042329603L, -27273042329626L, 100000L, false),
				new GeometryGuide("y14", GuideOperator.const_0, -27273042329603L, -27273042329627L, 100000L, false),
				new GeometryGuide("y15", GuideOperator.const_0, -27273042329603L, -27273042329628L, 100000L, false),
				new GeometryGuide("y16", GuideOperator.const_0, -27273042329603L, -27273042329629L, 100000L, false),
				new GeometryGuide("y17", GuideOperator.const_0, -27273042329603L, -27273042329630L, 100000L, false),
				new GeometryGuide("y18", GuideOperator.const_0, -27273042329603L, -27273042329631L, 100000L, false),
				new GeometryGuide("3cd4", GuideOperator.const_0, -27273042329601L, 3L, 4L, true),
				new GeometryGuide("cd2", GuideOperator.const_0, -27273042329601L, 1L, 2L, true),
				new GeometryGuide("cd4", GuideOperator.const_0, -27273042329601L, 1L, 4L, true)
			}, new GeometryArc[]
			{
				new GeometryArc(-27273042329606L, -27273042329609L, -27273042329659L),
				new GeometryArc(-27273042329608L, -27273042329607L, -27273042329660L),
				new GeometryArc(-27273042329606L, -27273042329611L, -27273042329661L),
				new GeometryArc(-27273042329610L, -27273042329607L, 0L)
			}, new GeometryPath[]
			{
				new GeometryPath(false, 27273042316901L, 12500L, 46875L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329646L, -27273042329607L)
			}, new GeometryPathSegment[]
			{
				new GeometryPathSegment(new DeviceClass[]
				{
					DeviceClass.Value1,
					DeviceClass.Value2,
					DeviceClass.Value2,
					DeviceClass.Value0,
					DeviceClass.Value1,
					DeviceClass.Value2,
					DeviceClass.Value2,
					DeviceClass.Value0,
					DeviceClass.Value1,
					DeviceClass.Value2,
					DeviceClass.Value2,
					DeviceClass.Value0,
					DeviceClass.Value1,
					DeviceClass.Value2,
					DeviceClass.Value2,
					DeviceClass.Value0,
					DeviceClass.Value1,
					DeviceClass.Value2,
					DeviceClass.Value2,
					DeviceClass.Value0,
					DeviceClass.Value1,
					DeviceClass.Value2,
					DeviceClass.Value2,
					DeviceClass.Value0,
					DeviceClass.Value1,
					DeviceClass.Value2,
					DeviceClass.Value2,
					DeviceClass.Value0,
					DeviceClass.Value1,
					DeviceClass.Value2,
					DeviceClass.Value2,
					DeviceClass.Value0,
					DeviceClass.Value1,
					DeviceClass.Value3,
					DeviceClass.Value0
				}, new long[]
				{
					-27273042329610L,
					-27273042329607L,
					-27273042329642L,
					-27273042329658L,
					-27273042329642L,
					-27273042329654L,
					-27273042329632L,
					-27273042329633L,
					-27273042329643L,
					-27273042329653L,
					-27273042329644L,
					-27273042329652L,
					-27273042329606L,
					-27273042329609L,
					-27273042329645L,
					-27273042329651L,
					-27273042329641L,
					-27273042329651L,
					-27273042329634L,
					-27273042329633L,
					-27273042329640L,
					-27273042329652L,
					-27273042329639L,
					-27273042329653L,
					-27273042329608L,
					-27273042329607L,
					-27273042329638L,
					-27273042329654L,
					-27273042329638L,
					-27273042329658L,
					-27273042329634L,
					-27273042329635L,
					-27273042329639L,
					-27273042329657L,
					-27273042329640L,
					-27273042329656L,
					-27273042329606L,
					-27273042329611L,
					-27273042329641L,
					-27273042329655L,
					-27273042329645L,
					-27273042329655L,
					-27273042329632L,
					-27273042329635L,
					-27273042329644L,
					-27273042329656L,
					-27273042329643L,
					-27273042329657L,
					-27273042329646L,
					-27273042329607L,
					-27273042329647L,
					-27273042329648L,
					-27273042329660L,
					21600000L
				}, 0L, 0L, PowerState2.Value1, true, true)
			}, new GeometryPoint(-27273042329637L, -27273042329650L), new GeometryPoint(-27273042329636L, -27273042329649L));
        // The path mode is set on the geometry before method_2 generates paths from it.
        smiley.method_1(PathMode.const_1);
        // The target box takes its position from float_4 and float_5 and its size from Frame();
        // method_2 receives it as four separate floats.
        float double_lurcornerx = float_4;
        float float_lurcornery = float_5;
        float float_width = class1065_0.Frame().Width, float_height = class1065_0.Frame().Height;
        RectangleF rectangleF_transitBounds = new RectangleF(double_lurcornerx, float_lurcornery, float_width, float_height);
        SmoothingMode smoothingModeOld = interface83_0.GetSmoothingMode();
        interface83_0.SetSmoothingMode(SmoothingMode.AntiAlias);
        // One pen is shared by all parts. A fill brush is created per part, because
        // CreatePathFillBrush takes that part's path.
        Pen pen_stroke = GraphicsHelper.CreateLinePen(class1065_0.Outline());
        GraphicsPath[] graphicsPath_parts = smiley.method_2(rectangleF_transitBounds.X, rectangleF_transitBounds.Y, rectangleF_transitBounds.Width, rectangleF_transitBounds.Height);
        int long_pathLength = graphicsPath_parts.Length;
        // When there are no parts, the method returns here, before vmethod_4 runs and before the
        // smoothing mode is set back.
        if (long_pathLength == 0)
        {
            return;
        }
        // Parts are handled in array order, each filled and then stroked, so a later part's fill
        // covers an earlier part's outline where they overlap.
        for (int iint_path = 0; iint_path < long_pathLength; iint_path++)
        {
            // For each part, the fill is skipped when TextBody().method_1() is true and the stroke
            // is skipped when Outline().method_3() is true.
            if (!this.class1065_0.TextBody().method_1())
            {
                Brush brush_fill = GraphicsHelper.CreatePathFillBrush(this.class1065_0.TextBody(), graphicsPath_parts[iint_path]);
                this.interface83_0.FillPath(brush_fill, graphicsPath_parts[iint_path]);
            }
            if (!this.class1065_0.Outline().method_3())
            {
                this.interface83_0.DrawPathSimple(pen_stroke, graphicsPath_parts[iint_path]);
            }
        }
        // vmethod_4 runs with anti-aliasing still on; the saved mode is restored only after it.
        base.vmethod_4();
        interface83_0.SetSmoothingMode(smoothingModeOld);
        return;
    }
}

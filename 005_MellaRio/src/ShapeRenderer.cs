/*
 * Draws the outline of the shape in class1065_0. It asks a PresetGeometry with a single path
 * segment for its paths over the shape's frame, then strokes each path with a pen built from the
 * shape's outline.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
internal class ShapeRenderer : ShapeBase
{
	internal ShapeRenderer(IGraphicsCanvas canvas, float offsetX, float offsetY, DrawingShape shape)
		: base(canvas, offsetX, offsetY, shape)
	{
	}

	internal override void Render()
	{
		PresetGeometry @class = new PresetGeometry(new GeometryAdjustment[0], new GeometryGuide[0], null, null, new GeometryPathSegment[1]
		{
			new GeometryPathSegment(new DeviceClass[2]
			{
				DeviceClass.Value1,
				DeviceClass.Value2
			}, new long[4] { -27273042329608L, -27273042329609L, -27273042329610L, -27273042329611L }, 0L, 0L, PowerState2.Value0, true, true)
		}, new GeometryPoint(-27273042329608L, -27273042329609L), new GeometryPoint(-27273042329610L, -27273042329611L));
		@class.method_1(PathMode.const_1);
		float num = 0f;
		float num2 = 0f;
		// The origin is the negated TextBounds position unless isVertical is set, in which case
		// float_4 and float_5 are used; the size always comes from Frame.
		if (!class1065_0.isVertical)
		{
			num = 0f - class1065_0.TextBounds().X;
			num2 = 0f - class1065_0.TextBounds().Y;
		}
		else
		{
			num = float_4;
			num2 = float_5;
		}
		float width = class1065_0.Frame().Width;
		float height = class1065_0.Frame().Height;
		RectangleF rectangleF = new RectangleF(num, num2, width, height);
		// The current smoothing mode is saved here so it can be put back after the paths are
		// drawn.
		SmoothingMode smoothingMode = interface83_0.GetSmoothingMode();
		interface83_0.SetSmoothingMode(SmoothingMode.AntiAlias);
		GraphicsPath graphicsPath = new GraphicsPath();
		graphicsPath.AddRectangle(rectangleF);
		GraphicsHelper.CreatePathFillBrush(class1065_0.TextBody(), graphicsPath);
		Pen pen = GraphicsHelper.CreateLinePen(class1065_0.Outline());
		GraphicsPath[] array = @class.method_2(rectangleF.X, rectangleF.Y, rectangleF.Width, rectangleF.Height);
		int num3 = array.Length;
		if (num3 == 0)
		{
			return;
		}
		for (int i = 0; i < num3; i++)
		{
			// The condition is checked again on each pass, and a path is stroked only when
			// Outline().method_3() returns false.
			if (!class1065_0.Outline().method_3())
			{
				interface83_0.DrawPathSimple(pen, array[i]);
			}
		}
		vmethod_4();
		interface83_0.SetSmoothingMode(smoothingMode);
	}
}

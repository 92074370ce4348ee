/// <summary>
/// Builds a PresetGeometry set to PathMode.const_77 and draws every GraphicsPath its method_2
/// returns for the frame-sized rectangle at float_4 and float_5. Each path is filled with its own
/// brush unless TextBody().method_1() is true, and stroked unless Outline().method_3() is true.
/// Smoothing is antialiased and then restored. The caption is drawn once after all paths, and is
/// skipped when method_2 returns no paths.
/// </summary>
internal class MultiPathShape : ShapeBase
{
	internal MultiPathShape(IGraphicsCanvas canvas, float x, float y, DrawingShape shape)
		: base(canvas, x, y, shape)
	{
	}

	internal override void Draw()
	{
		PresetGeometry geometry = new PresetGeometry();
		geometry.method_1(PathMode.const_77);
		float left = float_4;
		float top = float_5;
		float width = class1065_0.Frame().Width;
		float height = class1065_0.Frame().Height;
		System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(left, top, width, height);
		System.Drawing.Drawing2D.SmoothingMode previousMode = interface83_0.GetSmoothingMode();
		interface83_0.SetSmoothingMode(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
		System.Drawing.Pen pen = GraphicsHelper.CreateLinePen(class1065_0.Outline());
		System.Drawing.Drawing2D.GraphicsPath[] paths = geometry.method_2(bounds.X, bounds.Y, bounds.Width, bounds.Height);
		int count = paths.Length;
		if (count == 0)
		{
			interface83_0.SetSmoothingMode(previousMode);
			return;
		}
		int index = 0;
		while (true)
		{
			if (index >= count)
			{
				base.DrawCaption();
				interface83_0.SetSmoothingMode(previousMode);
				break;
			}
			if (!class1065_0.TextBody().method_1())
			{
				System.Drawing.Brush brush = GraphicsHelper.CreatePathFillBrush(class1065_0.TextBody(), paths[index]);
				interface83_0.FillPath(brush, paths[index]);
			}
			if (!class1065_0.Outline().method_3())
			{
				interface83_0.DrawPathSimple(pen, paths[index]);
			}
			index++;
		}
	}
}

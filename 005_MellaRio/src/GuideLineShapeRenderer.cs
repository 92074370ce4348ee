/*
 * Draws a straight guide line by stroking a fixed preset geometry inside the shape's frame. The
 * geometry has two guides, two points and one move-then-line path. The frame's origin comes from
 * the renderer offsets when the shape uses them, and otherwise from its negated bounds position.
 * Its size comes from the shape frame. The rectangle is filled with the shape fill first. Each
 * generated path is then stroked with a pen from the shape line unless that line is hidden, and
 * FinishRender runs before the earlier smoothing mode is restored.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using MellaRio.Core.Spreadsheet.Collections;

internal class GuideLineShapeRenderer : ChartShapeRenderer
{
	internal GuideLineShapeRenderer(ShapeData shape, float offsetX, float offsetY, RenderOptions options)
		: base(shape, offsetX, offsetY, options)
	{
	}

	internal override void Render()
	{
		GeometryGuide[] guides = new GeometryGuide[2]
		{
			new GeometryGuide(RecordTableEnumerator.Decode("", 8), GuideOperation.Literal, -27273042329601L, 1L, 4L, true),
			new GeometryGuide(RecordTableEnumerator.Decode("", 8), GuideOperation.Literal, -27273042329601L, 3L, 4L, true)
		};
		GeometryPoint[] points = new GeometryPoint[2]
		{
			new GeometryPoint(-27273042329608L, -27273042329609L, -27273042329612L),
			new GeometryPoint(-27273042329610L, -27273042329611L, -27273042329613L)
		};
		GeometryPath[] paths = new GeometryPath[1]
		{
			new GeometryPath(new PathCommand[2]
			{
				PathCommand.MoveTo,
				PathCommand.LineTo
			}, new long[4]
			{
				-27273042329608L,
				-27273042329609L,
				-27273042329610L,
				-27273042329611L
			}, 0L, 0L, PathFill.None, true, true)
		};
		PresetGeometry geometry = new PresetGeometry(new GeometryAdjustment[0], guides, points, null, paths, null, null);
		geometry.SetMode(GeometryMode.Stroke);
		float x;
		float y;
		if (Shape.UseOffset)
		{
			x = OffsetX;
			y = OffsetY;
		}
		else
		{
			RectangleF bounds = Shape.GetBounds();
			// Without offsets the origin is the negated bounds position, so bounds at (10, 20)
			// give (-10, -20).
			x = -bounds.X;
			RectangleF bounds2 = Shape.GetBounds();
			y = -bounds2.Y;
		}
		RectangleF frame = Shape.GetFrame();
		float width = frame.Width;
		RectangleF frame2 = Shape.GetFrame();
		RectangleF rectangle = new RectangleF(x, y, width, frame2.Height);
		// The previous smoothing mode is saved so it can be set back after drawing.
		SmoothingMode previousMode = Canvas.GetSmoothingMode();
		Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
		GraphicsPath graphicsPath = new GraphicsPath();
		graphicsPath.AddRectangle(rectangle);
		DrawingHelper.FillPath(Shape.GetFill(), graphicsPath);
		Pen pen = DrawingHelper.CreatePen(Shape.GetLine());
		GraphicsPath[] array = geometry.CreatePaths(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
		int count = array.Length;
		// With no generated paths the method returns after the fill and skips FinishRender.
		if (count == 0)
		{
			return;
		}
		for (int i = 0; i < count; i++)
		{
			if (!Shape.GetLine().IsHidden())
			{
				Canvas.DrawPath(pen, array[i]);
			}
		}
		base.FinishRender();
		Canvas.SetSmoothingMode(previousMode);
	}
}

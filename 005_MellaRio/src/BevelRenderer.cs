/*
 * Draws a bevelled rectangle as four trapezoid side faces around an inner rectangle. The inset
 * comes from the first geometry adjustment divided by 21600, or 0.14 when there is none. Every
 * fill brush is built on the centre face's path. The side faces use three calls to
 * CreatePathBrushSized with size arguments 0.6, 0.8 and 1, so they are shaded differently from the
 * centre. Faces are filled, then outlined, and the shape's content is rendered last.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class BevelRenderer : ShapeRenderer3
{
	internal BevelRenderer(RenderContext2 A_0, float A_1, float A_2, ShapeStyle A_3) : base(A_0, A_1, A_2, A_3)
	{
	}

	internal override void Draw()
	{
		Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
		float left = OriginLeft;
		float top = OriginTop;
		float width = Shape.GetFrame().Width;
		float height = Shape.GetFrame().Height;
		float inset;
		Pen pen = DrawingStyles.CreatePen(Shape.GetLine());
		ArrayList adjustments = Shape.Geometry.Adjustments;
		if (adjustments.Count > 0)
		{
			// The inset is a fraction of the frame's width and height. For example, an adjustment
			// of 2700 gives 0.125, so the inner rectangle starts 12.5% in from each edge.
			inset = Convert.ToSingle(((ShapeAdjustment)adjustments[0]).GetValue()) / 21600f;
		}
		else
		{
			inset = 0.14f;
		}
		PointF outerTopLeft = new PointF(left, top);
		PointF outerTopRight = new PointF(left + width, top);
		PointF outerBottomRight = new PointF(left + width, top + height);
		PointF outerBottomLeft = new PointF(left, top + height);
		// With the default 0.14 and a width of 100, the inner corners sit at x = left + 14 and x =
		// left + 86.
		PointF innerTopLeft = new PointF(left + inset * width, top + inset * height);
		PointF innerTopRight = new PointF(left + (1f - inset) * width, top + inset * height);
		PointF innerBottomRight = new PointF(left + (1f - inset) * width, top + (1f - inset) * height);
		PointF innerBottomLeft = new PointF(left + inset * width, top + (1f - inset) * height);
		// Each face lists two outer corners and then the matching inner corners in reverse order,
		// so each quadrilateral is traced without crossing itself.
		PointF[] topFace = new PointF[4] { outerTopLeft, outerTopRight, innerTopRight, innerTopLeft };
		PointF[] rightFace = new PointF[4] { outerTopRight, outerBottomRight, innerBottomRight, innerTopRight };
		PointF[] bottomFace = new PointF[4] { outerBottomRight, outerBottomLeft, innerBottomLeft, innerBottomRight };
		PointF[] leftFace = new PointF[4] { outerBottomLeft, outerTopLeft, innerTopLeft, innerBottomLeft };
		PointF[] centerFace = new PointF[4] { innerTopLeft, innerTopRight, innerBottomRight, innerBottomLeft };
		GraphicsPath graphicsPath = new GraphicsPath();
		graphicsPath.AddPolygon(centerFace);
		Brush brush = DrawingStyles.CreatePathBrushSized(Shape.GetFill(), graphicsPath, 0.6f, 0f);
		Brush brush2 = DrawingStyles.CreatePathBrushSized(Shape.GetFill(), graphicsPath, 0.8f, 0f);
		Brush brush3 = DrawingStyles.CreatePathBrushSized(Shape.GetFill(), graphicsPath, 1f, 0f);
		Brush brush4 = DrawingStyles.CreatePathBrush(Shape.GetFill(), graphicsPath);
		// The brushes are created even when the fill is none; only the painting is skipped.
		if (!Shape.GetFill().IsNone())
		{
			// Top and left share the same brush, right and bottom each use their own, and the
			// centre uses the unsized path brush.
			Canvas.FillPolygon(brush3, topFace);
			Canvas.FillPolygon(brush, rightFace);
			Canvas.FillPolygon(brush2, bottomFace);
			Canvas.FillPolygon(brush3, leftFace);
			Canvas.FillPolygon(brush4, centerFace);
		}
		// Outlines come after all fills, so the edges stay visible over neighbouring faces.
		if (!Shape.GetLine().IsNone())
		{
			Canvas.DrawPolygon(pen, topFace);
			Canvas.DrawPolygon(pen, rightFace);
			Canvas.DrawPolygon(pen, bottomFace);
			Canvas.DrawPolygon(pen, leftFace);
			Canvas.DrawPolygon(pen, centerFace);
		}
		RenderContent();
	}
}

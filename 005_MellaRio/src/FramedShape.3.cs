/*
 * Draws a stack of sheets: a front sheet whose bottom edge is a Bezier wave, with two L-shaped
 * strips stepped up and to the right behind it. Render derives the step sizes from the bounds. It
 * fills the three pieces unless IsActive() on Shape.ᜧ() is true, outlines them unless
 * Shape.ᜇ().ᜊ() is true, and then lays out text through RenderContent. RenderContent reads the
 * insets that Render stores, so Render must run first; before that they are zero.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class FramedShape : ShapeRenderer6
{
	private float insetX;

	private float insetY;

	internal FramedShape(RenderContext2 context, float x, float y, ShapeStyle style)
		: base(context, x, y, style)
	{
	}

	internal override void Render()
	{
		// For example, bounds of 200 by 100 give insetX 14.8 and insetY 9.2.
		insetX = 0.074f * Shape.ᜊ().Width;
		insetY = 0.092f * Shape.ᜊ().Height;
		// The mode returned here is handed back to Canvas at the end, after RenderContent has
		// drawn.
		SmoothingMode smoothingMode = Canvas.__n01485efd6a05ab365aec7ee8();
		Canvas.ᜀ(SmoothingMode.AntiAlias);
		// The front sheet starts two vertical steps below the top and is two horizontal steps
		// narrower, leaving room on the top and right for the strips behind it.
		RectangleF rectangleF = new RectangleF(OriginX, OriginY + 2f * insetY, Shape.ᜊ().Width - 2f * insetX, Shape.ᜊ().Height - 2f * insetY);
		Pen pen = BrushFactory2.ᜀ(Shape.ᜇ());
		GraphicsPath graphicsPath = new GraphicsPath();
		graphicsPath.AddRectangle(Shape.ᜊ());
		// One brush, built from a path covering the full bounds, is reused for all three fills.
		Brush brush = BrushFactory2.ᜀ(Shape.ᜧ(), graphicsPath);
		if (!Shape.ᜧ().IsActive())
		{
			GraphicsPath graphicsPath2 = new GraphicsPath();
			// The right edge stops at 80% of the front height and the left edge at 93%; the Bezier
			// between them has control points at the midpoint at 80% and 113%, which gives the
			// wavy bottom.
			PointF[] points2 = new PointF[4]
			{
				new PointF(rectangleF.X, rectangleF.Y),
				new PointF(rectangleF.X + rectangleF.Width, rectangleF.Y),
				new PointF(rectangleF.X + rectangleF.Width, rectangleF.Y + 0.8f * rectangleF.Height),
				new PointF(rectangleF.X, rectangleF.Y + 0.93f * rectangleF.Height)
			};
			PointF point = new PointF(rectangleF.X + rectangleF.Width / 2f, rectangleF.Y + rectangleF.Height * 1.13f);
			PointF point2 = new PointF(rectangleF.X + rectangleF.Width / 2f, rectangleF.Y + 0.8f * rectangleF.Height);
			graphicsPath2.AddLine(points2[0], points2[1]);
			graphicsPath2.AddLine(points2[1], points2[2]);
			graphicsPath2.AddBezier(points2[2], point2, point, points2[3]);
			graphicsPath2.AddLine(points2[3], points2[0]);
			graphicsPath2.CloseFigure();
			Canvas.ᜀ(brush, graphicsPath2);
			GraphicsPath graphicsPath5 = new GraphicsPath();
			// Middle strip: one step in from each side and one step down from the top, with its
			// right leg running 66% of Shape.uwo() below that.
			PointF[] points5 = new PointF[6]
			{
				new PointF(OriginX + insetX, OriginY + 2f * insetY),
				new PointF(OriginX + insetX, OriginY + insetY),
				new PointF(OriginX + Shape.ᜏ() - insetX, OriginY + insetY),
				new PointF(OriginX + Shape.ᜏ() - insetX, OriginY + insetY + 0.66f * (float)Shape.uwo()),
				new PointF(OriginX + Shape.ᜏ() - 2f * insetX, OriginY + insetY + 0.66f * (float)Shape.uwo()),
				new PointF(OriginX + Shape.ᜏ() - 2f * insetX, OriginY + 2f * insetY)
			};
			graphicsPath5.AddPolygon(points5);
			Canvas.ᜀ(brush, graphicsPath5);
			GraphicsPath graphicsPath6 = new GraphicsPath();
			// Back strip: the same outline as the middle strip, moved up one step and right one
			// step.
			PointF[] points6 = new PointF[6]
			{
				new PointF(OriginX + 2f * insetX, OriginY + insetY),
				new PointF(OriginX + 2f * insetX, OriginY),
				new PointF(OriginX + Shape.ᜏ(), OriginY),
				new PointF(OriginX + Shape.ᜏ(), OriginY + 0.66f * (float)Shape.uwo()),
				new PointF(OriginX + Shape.ᜏ() - insetX, OriginY + 0.66f * (float)Shape.uwo()),
				new PointF(OriginX + Shape.ᜏ() - insetX, OriginY + insetY)
			};
			graphicsPath6.AddPolygon(points6);
			Canvas.ᜀ(brush, graphicsPath6);
		}
		// The outlines repeat the fill geometry point for point, so a change to either block must
		// be mirrored in the other.
		if (!Shape.ᜇ().ᜊ())
		{
			GraphicsPath graphicsPath3 = new GraphicsPath();
			PointF[] points3 = new PointF[4]
			{
				new PointF(rectangleF.X, rectangleF.Y),
				new PointF(rectangleF.X + rectangleF.Width, rectangleF.Y),
				new PointF(rectangleF.X + rectangleF.Width, rectangleF.Y + 0.8f * rectangleF.Height),
				new PointF(rectangleF.X, rectangleF.Y + 0.93f * rectangleF.Height)
			};
			PointF point3 = new PointF(rectangleF.X + rectangleF.Width / 2f, rectangleF.Y + rectangleF.Height * 1.13f);
			PointF point4 = new PointF(rectangleF.X + rectangleF.Width / 2f, rectangleF.Y + 0.8f * rectangleF.Height);
			graphicsPath3.AddLine(points3[0], points3[1]);
			graphicsPath3.AddLine(points3[1], points3[2]);
			graphicsPath3.AddBezier(points3[2], point4, point3, points3[3]);
			graphicsPath3.AddLine(points3[3], points3[0]);
			graphicsPath3.CloseFigure();
			Canvas.ᜀ(pen, graphicsPath3);
			GraphicsPath graphicsPath7 = new GraphicsPath();
			PointF[] points7 = new PointF[6]
			{
				new PointF(OriginX + insetX, OriginY + 2f * insetY),
				new PointF(OriginX + insetX, OriginY + insetY),
				new PointF(OriginX + Shape.ᜏ() - insetX, OriginY + insetY),
				new PointF(OriginX + Shape.ᜏ() - insetX, OriginY + insetY + 0.66f * (float)Shape.uwo()),
				new PointF(OriginX + Shape.ᜏ() - 2f * insetX, OriginY + insetY + 0.66f * (float)Shape.uwo()),
				new PointF(OriginX + Shape.ᜏ() - 2f * insetX, OriginY + 2f * insetY)
			};
			graphicsPath7.AddPolygon(points7);
			Canvas.ᜀ(pen, graphicsPath7);
			GraphicsPath graphicsPath8 = new GraphicsPath();
			PointF[] points8 = new PointF[6]
			{
				new PointF(OriginX + 2f * insetX, OriginY + insetY),
				new PointF(OriginX + 2f * insetX, OriginY),
				new PointF(OriginX + Shape.ᜏ(), OriginY),
				new PointF(OriginX + Shape.ᜏ(), OriginY + 0.66f * (float)Shape.uwo()),
				new PointF(OriginX + Shape.ᜏ() - insetX, OriginY + 0.66f * (float)Shape.uwo()),
				new PointF(OriginX + Shape.ᜏ() - insetX, OriginY + insetY)
			};
			graphicsPath8.AddPolygon(points8);
			Canvas.ᜀ(pen, graphicsPath8);
		}
		RenderContent();
		Canvas.ᜀ(smoothingMode);
	}

	internal override void RenderContent()
	{
		Canvas.ᜃ();
		RectangleF rectangle = Shape.ᜊ();
		// Shrinks by half of Shape.ᜇ().ᜃ() on each side, under the same condition that gates the
		// outlines in Render.
		if (!Shape.ᜇ().ᜊ())
		{
			rectangle.Inflate((0f - Shape.ᜇ().ᜃ()) / 2f, (0f - Shape.ᜇ().ᜃ()) / 2f);
		}
		float textOffset = BrushFactory2.ᜀ(Shape.ᜡ());
		// Kinds ᜇ and ᜉ push the text right by the offset, while ᜀ and ᜈ narrow it instead; any
		// other kind leaves the box as it is.
		switch (Shape.uwp())
		{
		case TokenKind7.ᜇ:
		case TokenKind7.ᜉ:
			rectangle.X += textOffset;
			break;
		case TokenKind7.ᜀ:
		case TokenKind7.ᜈ:
			rectangle.Width -= textOffset;
			break;
		}
		rectangle.X += (float)Shape.ᜄ().ᜂ();
		// The text starts below the two stepped strips, and the width drops by three horizontal
		// steps.
		rectangle.Y += (float)Shape.ᜄ().ᜀ() + insetY * 2f;
		rectangle.Width -= insetX * 3f;
		// A box shorter than Shape.ᜡ().Height is grown to that height around its old centre: Y 100
		// with height 40 and a target of 60 gives a shift of 10, so Y 90 and height 60.
		if (Shape.ᜡ().Height > rectangle.Height)
		{
			float shift = (float)((double)(Shape.ᜡ().Height - rectangle.Height) / 2.0);
			rectangle = new RectangleF(rectangle.X, rectangle.Y - shift, rectangle.Width, Shape.ᜡ().Height);
		}
		BrushFactory2.ᜀ(Canvas, Shape, rectangle, Shape.ᜍ(), Shape.uws(), Shape.ᜡ(), Shape.ᜋ(), Shape.uwp(), Shape.uwq());
	}
}

/*
 * Builds the same pair of mirrored slanted quadrilaterals as a path, reading geometry from
 * GameApi, and draws the shape's text. The slant is the rectangle width times the first adjust
 * value over 21600, or 0.25444445 of the width when the list is empty. DrawContent resets the
 * graphics context and trims the bounds for the line stroke. It then offsets or narrows the area
 * by a quarter of the width plus the font margin, and moves the origin by the left and top text
 * margins before handing off to BrushFactory2.DrawTextWithFormat.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
internal class BarShape : AdjustableShapeBase
{
	internal BarShape(RenderContext3 context, float x, float y, ShapeStyle3 style)
	: base(context, x, y, style)
	{
	}
	internal override System.Drawing.Drawing2D.GraphicsPath getShapeGraphicsPath(System.Drawing.RectangleF rect)
	{
		System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
		float num;
		if (GameApi.Geometry.AdjustValues.Count > 0)
		{
			// Scaled against the width only, not the shorter side: width 216 with a value of 5400
			// gives 216 * 5400 / 21600 = 54.
			num = rect.Width * System.Convert.ToSingle(((GuideEntry)GameApi.Geometry.AdjustValues[0]).GetValue()) / 21600f;
		}
		else
		{
			// The default for a 200-wide rectangle is 200 * 0.25444445 = 50.889.
			num = rect.Width * 0.25444445f;
		}
		System.Drawing.PointF[] array;
		// A zero or negative slant gives a rectangle at rect's own position, whereas the polygon
		// below is anchored at OffsetX and OffsetY.
		if (num <= 0f)
		{
			graphicsPath.AddRectangle(rect);
			graphicsPath.CloseFigure();
			return graphicsPath;
		}
		array = new System.Drawing.PointF[4];
		// Directions 1 and 3 build identical points, as do 2 and 4; the second pair mirrors the
		// first left to right.
		switch (GameApi.Direction)
		{
		case 1:
			array[0] = new System.Drawing.PointF(num + OffsetX, OffsetY);
			array[1] = new System.Drawing.PointF(rect.Width + OffsetX, OffsetY);
			array[2] = new System.Drawing.PointF(rect.Width - num + OffsetX, rect.Height + OffsetY);
			array[3] = new System.Drawing.PointF(OffsetX, rect.Height + OffsetY);
			break;
		case 2:
			array[0] = new System.Drawing.PointF(OffsetX, OffsetY);
			array[1] = new System.Drawing.PointF(rect.Width - num + OffsetX, OffsetY);
			array[2] = new System.Drawing.PointF(rect.Width + OffsetX, rect.Height + OffsetY);
			array[3] = new System.Drawing.PointF(num + OffsetX, rect.Height + OffsetY);
			break;
		case 3:
			array[0] = new System.Drawing.PointF(num + OffsetX, OffsetY);
			array[1] = new System.Drawing.PointF(rect.Width + OffsetX, OffsetY);
			array[2] = new System.Drawing.PointF(rect.Width - num + OffsetX, rect.Height + OffsetY);
			array[3] = new System.Drawing.PointF(OffsetX, rect.Height + OffsetY);
			break;
		case 4:
			array[0] = new System.Drawing.PointF(OffsetX, OffsetY);
			array[1] = new System.Drawing.PointF(rect.Width - num + OffsetX, OffsetY);
			array[2] = new System.Drawing.PointF(rect.Width + OffsetX, rect.Height + OffsetY);
			array[3] = new System.Drawing.PointF(num + OffsetX, rect.Height + OffsetY);
			break;
		}
		graphicsPath.AddLine(array[0], array[1]);
		graphicsPath.AddLine(array[1], array[2]);
		graphicsPath.AddLine(array[2], array[3]);
		graphicsPath.AddLine(array[3], array[0]);
		graphicsPath.CloseFigure();
		return graphicsPath;
	}
	internal override void DrawContent()
	{
		GraphicsContext.Reset();
		System.Drawing.RectangleF rectangleF = GameApi.GetBounds();
		if (!GameApi.GetLine().IsNoLine())
		{
			rectangleF.Inflate(-(GameApi.GetLine().GetWeight() / 2f), -(GameApi.GetLine().GetWeight() / 2f));
		}
		// Uses the unshrunk bounds width, so a 200-wide shape reserves 50 plus the font margin.
		float num = GameApi.GetBounds().Width / 4f;
		float num3 = BrushFactory2.GetFontMargin(GameApi.GetFont());
		// Left and Distributed push the start right without narrowing. General and Right narrow
		// from the right. Other alignments keep the stroke-trimmed rectangle.
		if (GameApi.GetHorizontalAlignment() == AnchorMode.Left || GameApi.GetHorizontalAlignment() == AnchorMode.Distributed)
		{
			rectangleF.X = rectangleF.X + (num3 + num);
		}
		else
		{
			if (GameApi.GetHorizontalAlignment() == AnchorMode.General || GameApi.GetHorizontalAlignment() == AnchorMode.Right)
			{
				rectangleF.Width = rectangleF.Width - (num3 + num);
			}
		}
		// Margins move X and Y only and do not reduce width or height. Left 4 and top 2 shift the
		// whole area 4 right and 2 down.
		rectangleF.X = rectangleF.X + (float)GameApi.GetTextMargins().GetLeft();
		rectangleF.Y = rectangleF.Y + (float)GameApi.GetTextMargins().GetTop();
		BrushFactory2.DrawTextWithFormat(GraphicsContext, GameApi, rectangleF, GameApi.GetText(), GameApi.GetTextFormat(), GameApi.GetFont(), GameApi.GetFontColor(), GameApi.GetHorizontalAlignment(), GameApi.GetVerticalAlignment());
	}
}

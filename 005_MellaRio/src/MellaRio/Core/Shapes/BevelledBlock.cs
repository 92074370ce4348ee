/*
 * Paints a block as a front face plus two bevel strips, one along a horizontal edge and one along
 * a vertical edge, so that two opposite corners are cut diagonally, and then draws the title text.
 * Draw computes the bevel depth from the first controller parameter, fills each face with a brush
 * built from Sizer() and outlines the faces with the pen from Spacer(); zoom 1 to 4 chooses which
 * pair of edges carries the strips. In all four cases the horizontal strip uses a shaded brush
 * with 1 and 20, the vertical strip one with 0.8 and 0, and the front face the plain brush. The
 * depth is kept in a field so that DrawText, called at the end of Draw, can shift and narrow the
 * text box by it. Smoothing is set to antialias for the pass and restored afterwards.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace MellaRio.Core.Shapes;

internal class BevelledBlock : ShapeBase2
{
	/// <summary>
	/// Set on every Draw call and read by DrawText; it is 0 until Draw first runs.
	/// </summary>
	private float bevelSize;

	internal BevelledBlock(IGraphicsCanvas graphics, float x, float y, DiagramElement owner)
		: base(graphics, x, y, owner)
	{
	}

	internal override void Draw()
	{
		float x = offsetX;
		float y = offsetY;
		float width = element.Bounds().Width;
		float height = element.Bounds().Height;
		RectangleF rectangleF = new RectangleF(x, y, width, height);
		SmoothingMode smoothingMode = canvas.GetSmoothingMode();
		canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
		Pen pen = DrawingHelper.CreatePen(element.Spacer());
		PointF[] array = new PointF[7];
		if (element.Controller.Parameters.Count > 0)
		{
			// The depth scales the full height by the parameter over adjustDivisor; with no
			// parameter it is 0.24 of the height, so a 50-high block gets 12. Width plays no part
			// in it.
			bevelSize = rectangleF.Height * Convert.ToSingle(((ShapeParameter)element.Controller.Parameters[0]).GetValue()) / adjustDivisor;
		}
		else
		{
			bevelSize = rectangleF.Height * 0.24f;
		}
		if (!element.Sizer().IsNone())
		{
			if (bevelSize == 0f)
			{
				// A zero bevel fills the whole block with the element's fill.
				GraphicsPath rectPath = new GraphicsPath();
				rectPath.AddRectangle(rectangleF);
				canvas.FillRectangleFSpan(DrawingHelper.CreateBrush(element.Sizer(), rectPath), rectangleF, -1f);
			}
			else
			{
				// Each case places seven points, all shifted by offsetX and offsetY, and fills
				// three quadrilaterals that share one inner corner: point 3 in cases 1, 2 and 4,
				// and point 4 in case 3. Any other zoom value fills nothing.
				switch (element.zoom)
				{
				case 1:
				{
					// Zoom 1 puts the strips along the top and right and the front face at lower
					// left; points 0 and 1 mark the top-left cut, 4 and 5 the bottom-right cut,
					// and point 3 at (W - b, b) is the inner corner.
					array[0] = new PointF(offsetX, bevelSize + offsetY);
					array[1] = new PointF(bevelSize + offsetX, offsetY);
					array[2] = new PointF(rectangleF.Width + offsetX, offsetY);
					array[3] = new PointF(rectangleF.Width - bevelSize + offsetX, bevelSize + offsetY);
					array[4] = new PointF(rectangleF.Width + offsetX, rectangleF.Height - bevelSize + offsetY);
					array[5] = new PointF(rectangleF.Width - bevelSize + offsetX, rectangleF.Height + offsetY);
					array[6] = new PointF(offsetX, rectangleF.Height + offsetY);
					GraphicsPath obj = new GraphicsPath();
					obj.AddLine(array[0], array[1]);
					obj.AddLine(array[1], array[2]);
					obj.AddLine(array[2], array[3]);
					obj.AddLine(array[3], array[0]);
					obj.CloseFigure();
					// The top strip runs from the top-left cut to the full top-right corner.
					Brush brush = DrawingHelper.CreateShadedBrush(element.Sizer(), obj, 1f, 20f);
					canvas.FillPath(brush, obj);
					GraphicsPath obj2 = new GraphicsPath();
					obj2.AddLine(array[0], array[3]);
					obj2.AddLine(array[3], array[5]);
					obj2.AddLine(array[5], array[6]);
					obj2.AddLine(array[6], array[0]);
					obj2.CloseFigure();
					Brush brush2 = DrawingHelper.CreateBrush(element.Sizer(), obj2);
					canvas.FillPath(brush2, obj2);
					GraphicsPath obj3 = new GraphicsPath();
					obj3.AddLine(array[3], array[2]);
					obj3.AddLine(array[2], array[4]);
					obj3.AddLine(array[4], array[5]);
					obj3.AddLine(array[5], array[3]);
					obj3.CloseFigure();
					// The right strip lies between the inner edge at W - b and the right edge,
					// from the top-right corner down to the bottom-right cut.
					Brush brush3 = DrawingHelper.CreateShadedBrush(element.Sizer(), obj3, 0.8f, 0f);
					canvas.FillPath(brush3, obj3);
					break;
				}
				case 2:
				{
					// Zoom 2 puts the front face at upper left and the strips on the right and
					// bottom, with cuts at top-right (points 2 and 4) and bottom-left (points 6
					// and 0); point 3 at (W - b, H - b) is the inner corner.
					array[0] = new PointF(offsetX, rectangleF.Height - bevelSize + offsetY);
					array[1] = new PointF(offsetX, offsetY);
					array[2] = new PointF(rectangleF.Width - bevelSize + offsetX, offsetY);
					array[3] = new PointF(rectangleF.Width - bevelSize + offsetX, rectangleF.Height - bevelSize + offsetY);
					array[4] = new PointF(rectangleF.Width + offsetX, bevelSize + offsetY);
					array[5] = new PointF(rectangleF.Width + offsetX, rectangleF.Height + offsetY);
					array[6] = new PointF(bevelSize + offsetX, rectangleF.Height + offsetY);
					GraphicsPath obj4 = new GraphicsPath();
					obj4.AddLine(array[0], array[1]);
					obj4.AddLine(array[1], array[2]);
					obj4.AddLine(array[2], array[3]);
					obj4.AddLine(array[3], array[0]);
					obj4.CloseFigure();
					Brush brush4 = DrawingHelper.CreateBrush(element.Sizer(), obj4);
					canvas.FillPath(brush4, obj4);
					GraphicsPath obj5 = new GraphicsPath();
					obj5.AddLine(array[3], array[2]);
					obj5.AddLine(array[2], array[4]);
					obj5.AddLine(array[4], array[5]);
					obj5.AddLine(array[5], array[3]);
					obj5.CloseFigure();
					// Right strip, from the top-right cut down to the full bottom-right corner.
					Brush brush5 = DrawingHelper.CreateShadedBrush(element.Sizer(), obj5, 0.8f, 0f);
					canvas.FillPath(brush5, obj5);
					GraphicsPath obj6 = new GraphicsPath();
					obj6.AddLine(array[0], array[3]);
					obj6.AddLine(array[3], array[5]);
					obj6.AddLine(array[5], array[6]);
					obj6.AddLine(array[6], array[0]);
					obj6.CloseFigure();
					// Bottom strip, from the bottom-left cut across to the bottom-right corner.
					Brush brush6 = DrawingHelper.CreateShadedBrush(element.Sizer(), obj6, 1f, 20f);
					canvas.FillPath(brush6, obj6);
					break;
				}
				case 3:
				{
					// Zoom 3 puts the front face at upper right and the strips on the left and
					// bottom, with cuts at top-left (points 0 and 1) and bottom-right (points 3
					// and 6); point 4 at (b, H - b) is the inner corner.
					array[0] = new PointF(offsetX, bevelSize + offsetY);
					array[1] = new PointF(bevelSize + offsetX, offsetY);
					array[2] = new PointF(rectangleF.Width + offsetX, offsetY);
					array[3] = new PointF(rectangleF.Width + offsetX, rectangleF.Height - bevelSize + offsetY);
					array[4] = new PointF(bevelSize + offsetX, rectangleF.Height - bevelSize + offsetY);
					array[5] = new PointF(offsetX, rectangleF.Height + offsetY);
					array[6] = new PointF(rectangleF.Width - bevelSize + offsetX, rectangleF.Height + offsetY);
					GraphicsPath obj7 = new GraphicsPath();
					obj7.AddLine(array[1], array[2]);
					obj7.AddLine(array[2], array[3]);
					obj7.AddLine(array[3], array[4]);
					obj7.AddLine(array[4], array[1]);
					obj7.CloseFigure();
					Brush brush7 = DrawingHelper.CreateBrush(element.Sizer(), obj7);
					canvas.FillPath(brush7, obj7);
					GraphicsPath obj8 = new GraphicsPath();
					obj8.AddLine(array[1], array[4]);
					obj8.AddLine(array[4], array[5]);
					obj8.AddLine(array[5], array[0]);
					obj8.AddLine(array[0], array[1]);
					obj8.CloseFigure();
					// Left strip, from the top-left cut down to the full bottom-left corner.
					Brush brush8 = DrawingHelper.CreateShadedBrush(element.Sizer(), obj8, 0.8f, 0f);
					canvas.FillPath(brush8, obj8);
					GraphicsPath obj9 = new GraphicsPath();
					obj9.AddLine(array[4], array[5]);
					obj9.AddLine(array[5], array[6]);
					obj9.AddLine(array[6], array[3]);
					obj9.AddLine(array[3], array[4]);
					obj9.CloseFigure();
					Brush brush9 = DrawingHelper.CreateShadedBrush(element.Sizer(), obj9, 1f, 20f);
					canvas.FillPath(brush9, obj9);
					break;
				}
				case 4:
				{
					// Zoom 4 puts the strips along the top and left and the front face at lower
					// right, with cuts at top-right (points 1 and 2) and bottom-left (points 6 and
					// 5); point 3 at (b, b) is the inner corner.
					array[0] = new PointF(offsetX, offsetY);
					array[1] = new PointF(rectangleF.Width - bevelSize + offsetX, offsetY);
					array[2] = new PointF(rectangleF.Width + offsetX, bevelSize + offsetY);
					array[3] = new PointF(bevelSize + offsetX, bevelSize + offsetY);
					array[4] = new PointF(rectangleF.Width + offsetX, rectangleF.Height + offsetY);
					array[5] = new PointF(bevelSize + offsetX, rectangleF.Height + offsetY);
					array[6] = new PointF(offsetX, rectangleF.Height - bevelSize + offsetY);
					GraphicsPath obj10 = new GraphicsPath();
					obj10.AddLine(array[0], array[1]);
					obj10.AddLine(array[1], array[2]);
					obj10.AddLine(array[2], array[3]);
					obj10.AddLine(array[3], array[0]);
					obj10.CloseFigure();
					// Top strip, from the full top-left corner across to the top-right cut.
					Brush brush10 = DrawingHelper.CreateShadedBrush(element.Sizer(), obj10, 1f, 20f);
					canvas.FillPath(brush10, obj10);
					GraphicsPath obj11 = new GraphicsPath();
					obj11.AddLine(array[3], array[0]);
					obj11.AddLine(array[0], array[6]);
					obj11.AddLine(array[6], array[5]);
					obj11.AddLine(array[5], array[3]);
					obj11.CloseFigure();
					Brush brush11 = DrawingHelper.CreateShadedBrush(element.Sizer(), obj11, 0.8f, 0f);
					canvas.FillPath(brush11, obj11);
					GraphicsPath obj12 = new GraphicsPath();
					obj12.AddLine(array[3], array[2]);
					obj12.AddLine(array[2], array[4]);
					obj12.AddLine(array[4], array[5]);
					obj12.AddLine(array[5], array[3]);
					obj12.CloseFigure();
					Brush brush12 = DrawingHelper.CreateBrush(element.Sizer(), obj12);
					canvas.FillPath(brush12, obj12);
					break;
				}
				}
			}
		}
		if (!element.Spacer().IsNone())
		{
			if (bevelSize == 0f)
			{
				// The zero-bevel outline drops the fractional part of every coordinate, so it can
				// sit up to a pixel off the filled area.
				canvas.DrawRectOutlineInts(pen, (int)x, (int)y, (int)width, (int)height);
			}
			else
			{
				// Every case rebuilds the same seven points as the fill above, so a change to one
				// set of points has to be copied to the other.
				switch (element.zoom)
				{
				case 1:
				{
					// All three faces go into one figure; GraphicsPath joins each line's start to
					// the previous line's end, and CloseFigure joins the last point to the first,
					// and in every case those joins fall on edges the faces already share, so only
					// face edges are stroked.
					GraphicsPath graphicsPath4 = new GraphicsPath();
					array[0] = new PointF(offsetX, bevelSize + offsetY);
					array[1] = new PointF(bevelSize + offsetX, offsetY);
					array[2] = new PointF(rectangleF.Width + offsetX, offsetY);
					array[3] = new PointF(rectangleF.Width - bevelSize + offsetX, bevelSize + offsetY);
					array[4] = new PointF(rectangleF.Width + offsetX, rectangleF.Height - bevelSize + offsetY);
					array[5] = new PointF(rectangleF.Width - bevelSize + offsetX, rectangleF.Height + offsetY);
					array[6] = new PointF(offsetX, rectangleF.Height + offsetY);
					graphicsPath4.AddLine(array[0], array[1]);
					graphicsPath4.AddLine(array[1], array[2]);
					graphicsPath4.AddLine(array[2], array[3]);
					graphicsPath4.AddLine(array[3], array[0]);
					graphicsPath4.AddLine(array[0], array[3]);
					graphicsPath4.AddLine(array[3], array[5]);
					graphicsPath4.AddLine(array[5], array[6]);
					graphicsPath4.AddLine(array[6], array[0]);
					graphicsPath4.AddLine(array[3], array[2]);
					graphicsPath4.AddLine(array[2], array[4]);
					graphicsPath4.AddLine(array[4], array[5]);
					graphicsPath4.AddLine(array[5], array[3]);
					graphicsPath4.CloseFigure();
					canvas.DrawPathSimple(pen, graphicsPath4);
					break;
				}
				case 2:
				{
					// Same faces as zoom 2 above, front face first, then the right strip and the
					// bottom strip, traced as one figure.
					GraphicsPath graphicsPath3 = new GraphicsPath();
					array[0] = new PointF(offsetX, rectangleF.Height - bevelSize + offsetY);
					array[1] = new PointF(offsetX, offsetY);
					array[2] = new PointF(rectangleF.Width - bevelSize + offsetX, offsetY);
					array[3] = new PointF(rectangleF.Width - bevelSize + offsetX, rectangleF.Height - bevelSize + offsetY);
					array[4] = new PointF(rectangleF.Width + offsetX, bevelSize + offsetY);
					array[5] = new PointF(rectangleF.Width + offsetX, rectangleF.Height + offsetY);
					array[6] = new PointF(bevelSize + offsetX, rectangleF.Height + offsetY);
					graphicsPath3.AddLine(array[0], array[1]);
					graphicsPath3.AddLine(array[1], array[2]);
					graphicsPath3.AddLine(array[2], array[3]);
					graphicsPath3.AddLine(array[3], array[0]);
					graphicsPath3.AddLine(array[3], array[2]);
					graphicsPath3.AddLine(array[2], array[4]);
					graphicsPath3.AddLine(array[4], array[5]);
					graphicsPath3.AddLine(array[5], array[3]);
					graphicsPath3.AddLine(array[0], array[3]);
					graphicsPath3.AddLine(array[3], array[5]);
					graphicsPath3.AddLine(array[5], array[6]);
					graphicsPath3.AddLine(array[6], array[0]);
					graphicsPath3.CloseFigure();
					canvas.DrawPathSimple(pen, graphicsPath3);
					break;
				}
				case 3:
				{
					// Same faces as zoom 3 above, front face first, then the left strip and the
					// bottom strip, traced as one figure.
					GraphicsPath graphicsPath2 = new GraphicsPath();
					array[0] = new PointF(offsetX, bevelSize + offsetY);
					array[1] = new PointF(bevelSize + offsetX, offsetY);
					array[2] = new PointF(rectangleF.Width + offsetX, offsetY);
					array[3] = new PointF(rectangleF.Width + offsetX, rectangleF.Height - bevelSize + offsetY);
					array[4] = new PointF(bevelSize + offsetX, rectangleF.Height - bevelSize + offsetY);
					array[5] = new PointF(offsetX, rectangleF.Height + offsetY);
					array[6] = new PointF(rectangleF.Width - bevelSize + offsetX, rectangleF.Height + offsetY);
					graphicsPath2.AddLine(array[1], array[2]);
					graphicsPath2.AddLine(array[2], array[3]);
					graphicsPath2.AddLine(array[3], array[4]);
					graphicsPath2.AddLine(array[4], array[1]);
					graphicsPath2.AddLine(array[1], array[4]);
					graphicsPath2.AddLine(array[4], array[5]);
					graphicsPath2.AddLine(array[5], array[0]);
					graphicsPath2.AddLine(array[0], array[1]);
					graphicsPath2.AddLine(array[4], array[5]);
					graphicsPath2.AddLine(array[5], array[6]);
					graphicsPath2.AddLine(array[6], array[3]);
					graphicsPath2.AddLine(array[3], array[4]);
					graphicsPath2.CloseFigure();
					canvas.DrawPathSimple(pen, graphicsPath2);
					break;
				}
				case 4:
				{
					// Same faces as zoom 4 above; the repeated line from point 3 to point 0
					// retraces an edge already in the figure.
					GraphicsPath graphicsPath = new GraphicsPath();
					array[0] = new PointF(offsetX, offsetY);
					array[1] = new PointF(rectangleF.Width - bevelSize + offsetX, offsetY);
					array[2] = new PointF(rectangleF.Width + offsetX, bevelSize + offsetY);
					array[3] = new PointF(bevelSize + offsetX, bevelSize + offsetY);
					array[4] = new PointF(rectangleF.Width + offsetX, rectangleF.Height + offsetY);
					array[5] = new PointF(bevelSize + offsetX, rectangleF.Height + offsetY);
					array[6] = new PointF(offsetX, rectangleF.Height - bevelSize + offsetY);
					graphicsPath.AddLine(array[0], array[1]);
					graphicsPath.AddLine(array[1], array[2]);
					graphicsPath.AddLine(array[2], array[3]);
					graphicsPath.AddLine(array[3], array[0]);
					graphicsPath.AddLine(array[3], array[0]);
					graphicsPath.AddLine(array[0], array[6]);
					graphicsPath.AddLine(array[6], array[5]);
					graphicsPath.AddLine(array[5], array[3]);
					graphicsPath.AddLine(array[3], array[2]);
					graphicsPath.AddLine(array[2], array[4]);
					graphicsPath.AddLine(array[4], array[5]);
					graphicsPath.AddLine(array[5], array[3]);
					graphicsPath.CloseFigure();
					canvas.DrawPathSimple(pen, graphicsPath);
					break;
				}
				}
			}
		}
		DrawText();
		canvas.SetSmoothingMode(smoothingMode);
	}

	internal override void DrawText()
	{
		// Starts from the element bounds with the clip reset; the width drops by the bevel depth
		// whichever corners the zoom case cut.
		canvas.ResetClip();
		RectangleF rectangleF = element.Bounds();
		rectangleF.Width -= bevelSize;
		if (!element.Spacer().IsNone())
		{
			rectangleF.Inflate(0f - element.Spacer().GetWidth() / 2f, 0f - element.Spacer().GetWidth() / 2f);
		}
		float num = DrawingHelper.GetTextIndent(element.TextFont());
		// Right-aligned text is moved in by the font's indent, while left-aligned text loses that
		// indent from its width.
		if (element.PrimaryAlignment() == TextAlignment2.Right || element.PrimaryAlignment() == TextAlignment2.BottomRight)
		{
			rectangleF.X += num;
		}
		else if (element.PrimaryAlignment() == TextAlignment2.Left || element.PrimaryAlignment() == TextAlignment2.BottomLeft)
		{
			rectangleF.Width -= num;
		}
		rectangleF.X += element.Background().GetLeft();
		// Text starts below the top margin plus the bevel depth; here only the left and top
		// margins from Background() are applied.
		rectangleF.Y += (float)element.Background().GetTop() + bevelSize;
		// A box shorter than one line is grown to the font height about the same centre: 10 high
		// with a 16-high font moves up 3 and becomes 16 high.
		if (rectangleF.Height < element.TextFont().Height)
		{
			float num2 = (element.TextFont().Height - rectangleF.Height) / 2f;
			rectangleF = new RectangleF(rectangleF.X, rectangleF.Y - num2, rectangleF.Width, element.TextFont().Height);
		}
		DrawingHelper.DrawText(canvas, element, rectangleF, element.Title(), element.Mode(), element.TextFont(), element.TextColor(), element.PrimaryAlignment(), element.SecondaryAlignment());
	}
}

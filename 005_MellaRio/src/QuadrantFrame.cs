/*
 * Draws a rectangular frame as four trapezoids around an inner rectangle, giving a bevelled box.
 * The inset comes from the first entry of DrawingState.aqep.mdr as a part of 100000, or 0.14 when
 * that entry is missing. All five pieces share one brush and one pen. Each piece is filled when
 * aqfl().adfj() is false and outlined when aqfm().ajtv() is false, and the base class then draws
 * the contents.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing;

internal class QuadrantFrame : ShapeBase
{
	internal QuadrantFrame(RenderContext context, float left, float top, ShapeStyle style) : base(context, left, top, style)
	{
	}

	internal override void __n5feceb66ffc86f38d952786c()
	{
		Canvas.__n4ec9599fc203d176a301536c();
		Canvas.__n5feceb66ffc86f38d952786c(SmoothingMode.AntiAlias);
		float x = hce;
		float y = hcf;
		RectangleF rectangleF = DrawingState.aqfk();
		float width = rectangleF.Width;
		RectangleF rectangleF2 = DrawingState.aqfk();
		float height = rectangleF2.Height;
		float num2;
		GraphicsPath graphicsPath = new GraphicsPath();
		graphicsPath.AddRectangle(new RectangleF(x, y, width, height));
		// The brush is built from the path of the whole rectangle, so it is sized to the full
		// shape rather than to any single piece.
		Brush brush = BoundsCalculator.CreatePathBrush(DrawingState.aqfl(), graphicsPath);
		Pen pen = BoundsCalculator.CreatePen(DrawingState.aqfm());
		if (DrawingState.aqep == null || DrawingState.aqep.mdr.Count <= 0)
		{
			num2 = 0.14f;
		}
		else
		{
			num2 = Convert.ToSingle(DrawingState.aqep.mdr[0]) / 100000f;
		}
		PointF pointF = new PointF(x, y);
		PointF pointF2 = new PointF(x + width, y);
		PointF pointF3 = new PointF(x + width, y + height);
		PointF pointF4 = new PointF(x, y + height);
		// Inner corners sit num2 of the way in on each axis; for example, 200x100 with 0.14 gives
		// an inner rectangle from (28,14) to (172,86).
		PointF pointF5 = new PointF(x + num2 * width, y + num2 * height);
		PointF pointF6 = new PointF(x + (1f - num2) * width, y + num2 * height);
		PointF pointF7 = new PointF(x + (1f - num2) * width, y + (1f - num2) * height);
		PointF pointF9 = new PointF(x + num2 * width, y + (1f - num2) * height);
		// Each side piece joins two outer corners to the matching inner corners, listed in order
		// around its edge; array5 is the inner rectangle itself.
		PointF[] array = new PointF[]
		{
			pointF,
			pointF2,
			pointF6,
			pointF5
		};
		PointF[] array2 = new PointF[]
		{
			pointF2,
			pointF3,
			pointF7,
			pointF6
		};
		PointF[] array3 = new PointF[]
		{
			pointF3,
			pointF4,
			pointF9,
			pointF7
		};
		PointF[] array4 = new PointF[]
		{
			pointF4,
			pointF,
			pointF5,
			pointF9
		};
		PointF[] array5 = new PointF[]
		{
			pointF5,
			pointF6,
			pointF7,
			pointF9
		};
		if (!DrawingState.aqfl().adfj())
		{
			Canvas.__n6b86b273ff34fce19d6b804e(brush, array);
			Canvas.__n6b86b273ff34fce19d6b804e(brush, array2);
			Canvas.__n6b86b273ff34fce19d6b804e(brush, array3);
			Canvas.__n6b86b273ff34fce19d6b804e(brush, array4);
			Canvas.__n6b86b273ff34fce19d6b804e(brush, array5);
		}
		if (!DrawingState.aqfm().ajtv())
		{
			Canvas.__n4b227777d4dd1fc61c6f884f(pen, array);
			Canvas.__n4b227777d4dd1fc61c6f884f(pen, array2);
			Canvas.__n4b227777d4dd1fc61c6f884f(pen, array3);
			Canvas.__n4b227777d4dd1fc61c6f884f(pen, array4);
			Canvas.__n4b227777d4dd1fc61c6f884f(pen, array5);
		}
		base.DrawContents();
	}
}

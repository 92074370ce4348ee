/*
 * Builds an eleven-point polygon: a full-height box with an arrow running out of one side. Its
 * size comes from class1065_0.Frame() and its position from float_4 and float_5, so the bounds
 * argument is not read. Four values from class1065_0.hyperlink.arrayList_0 give the shaft
 * thickness, head half-height, head length and box width. int_3 1 or 2 puts the box on the right
 * with the head pointing left, and 3 or 4 reverses it.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class HorizontalArrowShape : ShapeBase
{
	internal HorizontalArrowShape(IGraphicsCanvas canvas, float x, float y, DrawingShape shape) : base(canvas, x, y, shape)
	{
	}
	internal override GraphicsPath CreatePath(RectangleF bounds)
	{
		float left = this.float_4;
		float top = this.float_5;
		float width = this.class1065_0.Frame().Width;
		float height = this.class1065_0.Frame().Height;
		float shaftThickness = 0f;
		float headHalfHeight = 0f;
		float headLength = 0f;
		float bodyLength = 0f;
		float tailLength = 0f;
		float headStart = 0f;
		float headTop = 0f;
		float shaftTop = 0f;
		float minSide = Math.Min(width, height);
		if (this.class1065_0.hyperlink != null)
		{
			// With fewer than four values, or no hyperlink, the shaft and head each take a quarter
			// of the shorter side and the box takes 0.64616 of the width.
			if (this.class1065_0.hyperlink.arrayList_0.Count > 3)
			{
				shaftThickness = minSide * (Convert.ToSingle(this.class1065_0.hyperlink.arrayList_0[0]) / this.float_2);
				headHalfHeight = minSide * Convert.ToSingle(this.class1065_0.hyperlink.arrayList_0[1]) / this.float_2;
				headLength = minSide * Convert.ToSingle(this.class1065_0.hyperlink.arrayList_0[2]) / this.float_2;
				bodyLength = width * Convert.ToSingle(this.class1065_0.hyperlink.arrayList_0[3]) / this.float_2;
			}
			else
			{
				shaftThickness = minSide * 0.25f;
				headHalfHeight = minSide * 0.25f;
				headLength = minSide * 0.25f;
				bodyLength = width * 0.64616f;
			}
		}
		else
		{
			shaftThickness = minSide * 0.25f;
			headHalfHeight = minSide * 0.25f;
			headLength = minSide * 0.25f;
			bodyLength = width * 0.64616f;
		}
		// headTop and shaftTop are distances down from the top, and the lower edges mirror them as
		// height minus each. Example: a 200 by 100 frame at the defaults gives a shaft at y
		// 37.5..62.5, a head at y 25..75 with its base at x 175, and a box 129.232 wide.
		tailLength = bodyLength;
		headStart = width - headLength;
		headTop = height / 2f - headHalfHeight;
		shaftTop = height / 2f - shaftThickness / 2f;
		GraphicsPath graphicsPath = new GraphicsPath();
		PointF[] array = new PointF[11];
		int direction = this.class1065_0.int_3;
		if (direction == 1 || direction == 2)
		{
			array[0] = new PointF(left + width - tailLength, top);
			array[1] = new PointF(left + width, top);
			array[2] = new PointF(left + width, top + height);
			array[3] = new PointF(left + width - tailLength, top + height);
			array[4] = new PointF(left + width - tailLength, top + height - shaftTop);
			array[5] = new PointF(left + headLength, top + height - shaftTop);
			array[6] = new PointF(left + headLength, top + height - headTop);
			array[7] = new PointF(left, top + height / 2f);
			array[8] = new PointF(left + headLength, top + headTop);
			array[9] = new PointF(left + headLength, top + shaftTop);
			array[10] = new PointF(left + width - tailLength, top + shaftTop);
		}
		else if (direction == 3 || direction == 4)
		{
			array[0] = new PointF(left, top);
			array[1] = new PointF(left + tailLength, top);
			array[2] = new PointF(left + tailLength, top + shaftTop);
			array[3] = new PointF(left + headStart, top + shaftTop);
			array[4] = new PointF(left + headStart, top + headTop);
			array[5] = new PointF(left + width, top + height / 2f);
			array[6] = new PointF(left + headStart, top + height - headTop);
			array[7] = new PointF(left + headStart, top + height - shaftTop);
			array[8] = new PointF(left + tailLength, top + height - shaftTop);
			array[9] = new PointF(left + tailLength, top + height);
			array[10] = new PointF(left, top + height);
		}
		// An int_3 outside 1 to 4 leaves all eleven points at (0,0).
		graphicsPath.AddPolygon(array);
		return graphicsPath;
	}
}

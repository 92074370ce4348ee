/*
 * Builds closed polygon outlines for a box joined to one arrow: CalloutRectShape stacks box and
 * arrow vertically, and MirroredCalloutShape sets them side by side. Each CreateOutline takes the
 * frame size from transform.ᜏ() and sizes the shaft, head and box from four adjust values in
 * transform.tnk or from fixed defaults. It then derives the insets that centre the arrow on the
 * frame and lets transform.tmy choose which side carries the box. The eleven points form one
 * GraphicsPath polygon.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class CalloutRectShape : ShapeBase2
{
	internal CalloutRectShape(RenderContext2 context, float offsetX, float offsetY, spr័ source)
		: base(context, offsetX, offsetY, source)
	{
	}

	internal override GraphicsPath CreateOutline(RectangleF bounds)
	{
		PointF[] array = new PointF[11];
		GraphicsPath graphicsPath = new GraphicsPath();
		// The polygon is anchored at originalLeft and originalTop, while only the width and height
		// come from the transform rectangle.
		float left = originalLeft;
		float top = originalTop;
		RectangleF rectangleF = transform.ᜏ();
		float width = rectangleF.Width;
		RectangleF rectangleF2 = transform.ᜏ();
		float height = rectangleF2.Height;
		float shaftWidth = 0f;
		float headWidth = 0f;
		float headLength = 0f;
		float boxHeight = 0f;
		float headInset = 0f;
		float shaftInset = 0f;
		float boxEdge = 0f;
		float headBase = 0f;
		// The arrow sizes scale with the shorter side, so they keep their proportions in a tall or
		// wide frame, while the box scales with the full height.
		float minSide = Math.Min(width, height);
		if (transform.tnk == null)
		{
			shaftWidth = minSide * 0.25f;
			headWidth = minSide * 0.25f;
			headLength = minSide * 0.25f;
			boxHeight = height * 0.66019f;
		}
		else if (transform.tnk.ᜀ.Count > 3)
		{
			// Adjust values are in 1/100000 of the reference side, so 25000 on a 40-unit shorter
			// side gives 10. Four entries are read only when at least four are present.
			shaftWidth = minSide * (Convert.ToSingle(transform.tnk.ᜀ[0]) / 100000f);
			headWidth = minSide * Convert.ToSingle(transform.tnk.ᜀ[1]) / 100000f;
			headLength = minSide * Convert.ToSingle(transform.tnk.ᜀ[2]) / 100000f;
			boxHeight = height * Convert.ToSingle(transform.tnk.ᜀ[3]) / 100000f;
		}
		else
		{
			shaftWidth = minSide * 0.25f;
			headWidth = minSide * 0.25f;
			headLength = minSide * 0.25f;
			boxHeight = height * 0.66019f;
		}
		// headWidth is measured from the centre line, so the head is twice that wide. Example with
		// width 100, height 80 and the defaults: all three arrow sizes are 20 and the box is 52.8.
		// That gives headBase 60, headInset 30 and shaftInset 40, so the shaft spans x 40 to 60,
		// the head spans 30 to 70, and the tip sits at (50, 80).
		boxEdge = boxHeight;
		headBase = height - headLength;
		headInset = width / 2f - headWidth;
		shaftInset = width / 2f - shaftWidth / 2f;
		// tmy 2 or 3 put the box along the top and the tip at the bottom centre, while 1 or 4 put
		// the tip at the top centre and the box along the bottom. The points run in order around
		// the outline.
		switch (transform.tmy)
		{
		case 2:
		case 3:
			array[0] = new PointF(left, top);
			array[1] = new PointF(left, top + boxEdge);
			array[2] = new PointF(left + shaftInset, top + boxEdge);
			array[3] = new PointF(left + shaftInset, top + headBase);
			array[4] = new PointF(left + headInset, top + headBase);
			array[5] = new PointF(left + width / 2f, top + height);
			array[6] = new PointF(left + width - headInset, top + headBase);
			array[7] = new PointF(left + width - shaftInset, top + headBase);
			array[8] = new PointF(left + width - shaftInset, top + boxEdge);
			array[9] = new PointF(left + width, top + boxEdge);
			array[10] = new PointF(left + width, top);
			break;
		case 1:
		case 4:
			array[0] = new PointF(left, top + height - boxEdge);
			array[1] = new PointF(left + shaftInset, top + height - boxEdge);
			array[2] = new PointF(left + shaftInset, top + headLength);
			array[3] = new PointF(left + headInset, top + headLength);
			array[4] = new PointF(left + width / 2f, top);
			array[5] = new PointF(left + width - headInset, top + headLength);
			array[6] = new PointF(left + width - shaftInset, top + headLength);
			array[7] = new PointF(left + width - shaftInset, top + height - boxEdge);
			array[8] = new PointF(left + width, top + height - boxEdge);
			array[9] = new PointF(left + width, top + height);
			array[10] = new PointF(left, top + height);
			break;
		}
		graphicsPath.AddPolygon(array);
		return graphicsPath;
	}
}
/// <summary>
/// Horizontal counterpart: the box is a full-height strip at one side, the arrow runs across to the
/// other side, and the box size is taken from the width.
/// </summary>
internal class MirroredCalloutShape : ShapeBase2
{
	internal MirroredCalloutShape(RenderContext2 context, float offsetX, float offsetY, spr័ source)
		: base(context, offsetX, offsetY, source)
	{
	}

	internal override GraphicsPath CreateOutline(RectangleF bounds)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		PointF[] array = new PointF[11];
		float left = originalLeft;
		float top = originalTop;
		RectangleF rectangleF = transform.ᜏ();
		float width = rectangleF.Width;
		RectangleF rectangleF2 = transform.ᜏ();
		float height = rectangleF2.Height;
		float shaftWidth = 0f;
		float headWidth = 0f;
		float headLength = 0f;
		float boxWidth = 0f;
		float boxEdge = 0f;
		float headBase = 0f;
		float headInset = 0f;
		float shaftInset = 0f;
		float minSide = Math.Min(width, height);
		if (transform.tnk == null)
		{
			shaftWidth = minSide * 0.25f;
			headWidth = minSide * 0.25f;
			headLength = minSide * 0.25f;
			boxWidth = width * 0.64616f;
		}
		else if (transform.tnk.ᜀ.Count > 3)
		{
			shaftWidth = minSide * (Convert.ToSingle(transform.tnk.ᜀ[0]) / 100000f);
			headWidth = minSide * Convert.ToSingle(transform.tnk.ᜀ[1]) / 100000f;
			headLength = minSide * Convert.ToSingle(transform.tnk.ᜀ[2]) / 100000f;
			boxWidth = width * Convert.ToSingle(transform.tnk.ᜀ[3]) / 100000f;
		}
		else
		{
			shaftWidth = minSide * 0.25f;
			headWidth = minSide * 0.25f;
			headLength = minSide * 0.25f;
			boxWidth = width * 0.64616f;
		}
		// Example with width 120, height 60 and the defaults: the arrow sizes are 15 and the box
		// is 77.5. shaftInset 22.5 and headInset 15 put the shaft between y 22.5 and 37.5 and the
		// head between 15 and 45.
		boxEdge = boxWidth;
		headBase = width - headLength;
		headInset = height / 2f - headWidth;
		shaftInset = height / 2f - shaftWidth / 2f;
		// tmy 3 or 4 put the box at the right and the tip at the left middle, measuring headLength
		// from the left edge. Values 1 or 2 mirror that layout using headBase. Because AddPolygon
		// sits inside the cases, any other tmy value returns an empty path.
		switch (transform.tmy)
		{
		case 3:
		case 4:
			array[0] = new PointF(left + width - boxEdge, top);
			array[1] = new PointF(left + width, top);
			array[2] = new PointF(left + width, top + height);
			array[3] = new PointF(left + width - boxEdge, top + height);
			array[4] = new PointF(left + width - boxEdge, top + height - shaftInset);
			array[5] = new PointF(left + headLength, top + height - shaftInset);
			array[6] = new PointF(left + headLength, top + height - headInset);
			array[7] = new PointF(left, top + height / 2f);
			array[8] = new PointF(left + headLength, top + headInset);
			array[9] = new PointF(left + headLength, top + shaftInset);
			array[10] = new PointF(left + width - boxEdge, top + shaftInset);
			graphicsPath.AddPolygon(array);
			break;
		case 1:
		case 2:
			array[0] = new PointF(left, top);
			array[1] = new PointF(left + boxEdge, top);
			array[2] = new PointF(left + boxEdge, top + shaftInset);
			array[3] = new PointF(left + headBase, top + shaftInset);
			array[4] = new PointF(left + headBase, top + headInset);
			array[5] = new PointF(left + width, top + height / 2f);
			array[6] = new PointF(left + headBase, top + height - headInset);
			array[7] = new PointF(left + headBase, top + height - shaftInset);
			array[8] = new PointF(left + boxEdge, top + height - shaftInset);
			array[9] = new PointF(left + boxEdge, top + height);
			array[10] = new PointF(left, top + height);
			graphicsPath.AddPolygon(array);
			break;
		}
		return graphicsPath;
	}
}

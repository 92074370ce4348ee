/*
 * Builds the outline of a block joined by a narrow shaft to a triangular head, as one eleven-point
 * polygon. Size comes from ShapeHost.GetBounds() and position from X, Y. The first switch turns
 * the adjustments into four lengths, each a fraction of the width or height with a fixed default.
 * The derived values then place the shaft and head symmetrically about the mid-height, and the
 * orientation decides whether the head points right or left.
 */
using System.Drawing.Drawing2D;
using System.Drawing;
internal class SegmentedGaugeShape : ShapeBase{
	internal SegmentedGaugeShape(RenderContext context, float x, float y, ShapeStyle style):base(context,x,y,style){
	}


	internal override GraphicsPath CreatePath(RectangleF bounds) {
		float left = X;
		float top = Y;
		float width = ShapeHost.GetBounds().Width;
		float height = ShapeHost.GetBounds().Height;
		// Each of the four lengths is a value out of 21600 scaled by the width (boxWidth,
		// headStart) or the height (headTop, shaftTop).
		float boxWidth = 0f;
		float headTop = 0f;
		float headStart = 0f;
		float shaftTop = 0f;
		var adjustments = ShapeHost.Adjustments.Items;
		// Adjustments are matched by their kind: 327 sets boxWidth, 328 headTop, 329 headStart and
		// 330 shaftTop, and any length not supplied keeps its default. Every item must be a
		// ShapeParameter or the cast throws.
		switch (adjustments.Count) {
			case 1:
				// A single adjustment of an unlisted kind leaves all four lengths at zero.
				if (((ShapeParameter)adjustments[0]).GetKind() == 327) {
					boxWidth = width * (System.Convert.ToSingle(((ShapeParameter)adjustments[0]).GetValue()) / 21600f);
					headTop = height * 5233f / 21600f;
					headStart = width * 18106f / 21600f;
					shaftTop = height * 7905f / 21600f;
				}
				else if (((ShapeParameter)adjustments[0]).GetKind() == 328) {
					boxWidth = width * 14294f / 21600f;
					headTop = height * System.Convert.ToSingle(((ShapeParameter)adjustments[0]).GetValue()) / 21600f;
					headStart = width * 18106f / 21600f;
					shaftTop = height * 7905f / 21600f;
				}
				else if (((ShapeParameter)adjustments[0]).GetKind() == 329) {
					boxWidth = width * 14294f / 21600f;
					headTop = height * 5233f / 21600f;
					headStart = width * System.Convert.ToSingle(((ShapeParameter)adjustments[0]).GetValue()) / 21600f;
					shaftTop = height * 7905f / 21600f;
				}
				else if (((ShapeParameter)adjustments[0]).GetKind() == 330) {
					boxWidth = width * 14294f / 21600f;
					headTop = height * 5233f / 21600f;
					headStart = width * 18106f / 21600f;
					shaftTop = height * System.Convert.ToSingle(((ShapeParameter)adjustments[0]).GetValue()) / 21600f;
				}
				break;
			case 2:
				// With two or three adjustments the kinds must appear in ascending order; an
				// unlisted combination or order leaves all four lengths at zero.
				if (((ShapeParameter)adjustments[0]).GetKind() == 327 && ((ShapeParameter)adjustments[1]).GetKind() == 328) {
					boxWidth = width * (System.Convert.ToSingle(((ShapeParameter)adjustments[0]).GetValue()) / 21600f);
					headTop = height * System.Convert.ToSingle(((ShapeParameter)adjustments[1]).GetValue()) / 21600f;
					headStart = width * 18106f / 21600f;
					shaftTop = height * 7905f / 21600f;
				}
				else if (((ShapeParameter)adjustments[0]).GetKind() == 327 && ((ShapeParameter)adjustments[1]).GetKind() == 329) {
					boxWidth = width * (System.Convert.ToSingle(((ShapeParameter)adjustments[0]).GetValue()) / 21600f);
					headTop = height * 5233f / 21600f;
					headStart = width * System.Convert.ToSingle(((ShapeParameter)adjustments[1]).GetValue()) / 21600f;
					shaftTop = height * 7905f / 21600f;
				}
				else if (((ShapeParameter)adjustments[0]).GetKind() == 327 && ((ShapeParameter)adjustments[1]).GetKind() == 330) {
					boxWidth = width * (System.Convert.ToSingle(((ShapeParameter)adjustments[0]).GetValue()) / 21600f);
					headTop = height * 5233f / 21600f;
					headStart = width * 18106f / 21600f;
					shaftTop = height * System.Convert.ToSingle(((ShapeParameter)adjustments[1]).GetValue()) / 21600f;
				}
				else if (((ShapeParameter)adjustments[0]).GetKind() == 328 && ((ShapeParameter)adjustments[1]).GetKind() == 329) {
					boxWidth = width * 14294f / 21600f;
					headTop = height * System.Convert.ToSingle(((ShapeParameter)adjustments[0]).GetValue()) / 21600f;
					headStart = width * System.Convert.ToSingle(((ShapeParameter)adjustments[1]).GetValue()) / 21600f;
					shaftTop = height * 7905f / 21600f;
				}
				else if (((ShapeParameter)adjustments[0]).GetKind() == 328 && ((ShapeParameter)adjustments[1]).GetKind() == 330) {
					boxWidth = width * 14294f / 21600f;
					headTop = height * System.Convert.ToSingle(((ShapeParameter)adjustments[0]).GetValue()) / 21600f;
					headStart = width * 18106f / 21600f;
					shaftTop = height * System.Convert.ToSingle(((ShapeParameter)adjustments[1]).GetValue()) / 21600f;
				}
				else if (((ShapeParameter)adjustments[0]).GetKind() == 329 && ((ShapeParameter)adjustments[1]).GetKind() == 330) {
					boxWidth = width * 14294f / 21600f;
					headTop = height * 5233f / 21600f;
					headStart = width * System.Convert.ToSingle(((ShapeParameter)adjustments[0]).GetValue()) / 21600f;
					shaftTop = height * System.Convert.ToSingle(((ShapeParameter)adjustments[1]).GetValue()) / 21600f;
				}
				break;
			case 3:
				if (((ShapeParameter)adjustments[0]).GetKind() == 327 && ((ShapeParameter)adjustments[1]).GetKind() == 328 && ((ShapeParameter)adjustments[2]).GetKind() == 329) {
					boxWidth = width * (System.Convert.ToSingle(((ShapeParameter)adjustments[0]).GetValue()) / 21600f);
					headTop = height * System.Convert.ToSingle(((ShapeParameter)adjustments[1]).GetValue()) / 21600f;
					headStart = width * System.Convert.ToSingle(((ShapeParameter)adjustments[2]).GetValue()) / 21600f;
					shaftTop = height * 7905f / 21600f;
				}
				else if (((ShapeParameter)adjustments[0]).GetKind() == 327 && ((ShapeParameter)adjustments[1]).GetKind() == 328 && ((ShapeParameter)adjustments[2]).GetKind() == 330) {
					boxWidth = width * (System.Convert.ToSingle(((ShapeParameter)adjustments[0]).GetValue()) / 21600f);
					headTop = height * System.Convert.ToSingle(((ShapeParameter)adjustments[1]).GetValue()) / 21600f;
					headStart = width * 18106f / 21600f;
					shaftTop = height * System.Convert.ToSingle(((ShapeParameter)adjustments[2]).GetValue()) / 21600f;
				}
				else if (((ShapeParameter)adjustments[0]).GetKind() == 327 && ((ShapeParameter)adjustments[1]).GetKind() == 329 && ((ShapeParameter)adjustments[2]).GetKind() == 330) {
					boxWidth = width * (System.Convert.ToSingle(((ShapeParameter)adjustments[0]).GetValue()) / 21600f);
					headTop = height * 5233f / 21600f;
					headStart = width * System.Convert.ToSingle(((ShapeParameter)adjustments[1]).GetValue()) / 21600f;
					shaftTop = height * System.Convert.ToSingle(((ShapeParameter)adjustments[2]).GetValue()) / 21600f;
				}
				else if (((ShapeParameter)adjustments[0]).GetKind() == 328 && ((ShapeParameter)adjustments[1]).GetKind() == 329 && ((ShapeParameter)adjustments[2]).GetKind() == 330) {
					boxWidth = width * 14294f / 21600f;
					headTop = height * System.Convert.ToSingle(((ShapeParameter)adjustments[0]).GetValue()) / 21600f;
					headStart = width * System.Convert.ToSingle(((ShapeParameter)adjustments[1]).GetValue()) / 21600f;
					shaftTop = height * System.Convert.ToSingle(((ShapeParameter)adjustments[2]).GetValue()) / 21600f;
				}
				break;
			case 4:
				// With four adjustments the kinds are not checked: position alone decides, first
				// to boxWidth through fourth to shaftTop.
				boxWidth = width * (System.Convert.ToSingle(((ShapeParameter)adjustments[0]).GetValue()) / 21600f);
				headTop = height * System.Convert.ToSingle(((ShapeParameter)adjustments[1]).GetValue()) / 21600f;
				headStart = width * System.Convert.ToSingle(((ShapeParameter)adjustments[2]).GetValue()) / 21600f;
				shaftTop = height * System.Convert.ToSingle(((ShapeParameter)adjustments[3]).GetValue()) / 21600f;
				break;
			default:
				// No adjustments, or more than four, use all defaults; for a 216 by 216 shape that
				// gives boxWidth 142.94, headTop 52.33, headStart 181.06 and shaftTop 79.05.
				boxWidth = width * 14294f / 21600f;
				headTop = height * 5233f / 21600f;
				headStart = width * 18106f / 21600f;
				shaftTop = height * 7905f / 21600f;
				break;
		}
		// The shaft is centred vertically with shaftTop above and below it, so shaftY below works
		// out to shaftTop again; a shaftTop over half the height makes this height negative.
		float shaftHeight = height - 2f * shaftTop;
		// Likewise headY reduces to headTop and headLeft to headStart; with the defaults above the
		// head spans y 52.33 to 163.67 and starts at x 181.06.
		float headHalfHeight = height / 2f - headTop;
		float headLength = width - headStart;
		// boxRight equals boxWidth: the block's width measured from the side opposite the head.
		float boxEdge = boxWidth;
		float boxRight = boxEdge;
		float headLeft = width - headLength;
		float headY = height / 2f - headHalfHeight;
		float shaftY = height / 2f - shaftHeight / 2f;
		GraphicsPath path = new GraphicsPath();
		PointF[] points = new PointF[11];
		// Orientations 1 and 2 put the block at the left and the tip at the right edge's
		// mid-height; 3 and 4 mirror this horizontally. Any other orientation adds no figure and
		// the path comes back empty.
		switch (ShapeHost.Orientation) {
			case 1:
			case 2:
				// Points run clockwise from the block's top-left: across the block top, down to
				// the shaft, along the shaft to the head base, out to the head's upper corner, to
				// the tip, and back the same way underneath.
				points[0] = new PointF(left, top);
				points[1] = new PointF(left + boxRight, top);
				points[2] = new PointF(left + boxRight, top + shaftY);
				points[3] = new PointF(left + headLeft, top + shaftY);
				points[4] = new PointF(left + headLeft, top + headY);
				points[5] = new PointF(left + width, top + height / 2f);
				points[6] = new PointF(left + headLeft, top + height - headY);
				points[7] = new PointF(left + headLeft, top + height - shaftY);
				points[8] = new PointF(left + boxRight, top + height - shaftY);
				points[9] = new PointF(left + boxRight, top + height);
				points[10] = new PointF(left, top + height);
				path.AddPolygon(points);
				break;
			case 3:
			case 4:
				// The mirror places the block flush with the right edge and the head base at
				// headLength from the left, so the head keeps the same length as in the
				// right-pointing form; with the defaults the base is at x 34.94.
				points[0] = new PointF(left + width - boxRight, top);
				points[1] = new PointF(left + width, top);
				points[2] = new PointF(left + width, top + height);
				points[3] = new PointF(left + width - boxRight, top + height);
				points[4] = new PointF(left + width - boxRight, top + height - shaftY);
				points[5] = new PointF(left + headLength, top + height - shaftY);
				points[6] = new PointF(left + headLength, top + height - headY);
				points[7] = new PointF(left, top + height / 2f);
				points[8] = new PointF(left + headLength, top + headY);
				points[9] = new PointF(left + headLength, top + shaftY);
				points[10] = new PointF(left + width - boxRight, top + shaftY);
				path.AddPolygon(points);
				break;
		}
		return path;
	}


}

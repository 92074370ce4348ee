/*
 * Builds the outline of an arrow shape that joins a rectangular box as one closed 11-point
 * polygon, in absolute coordinates, from the shape's origin, its size and up to four adjustment
 * entries. Each adjustment value is a fraction of 21600 that replaces one of four proportions: box
 * width, head top, neck position and shaft top. The method first turns these into lengths, then
 * derives the offsets used by the vertices. Finally it lays out the points so the arrow points
 * left (ausl 1 or 2) or right (ausl 3 or 4).
 */
using System;
using System.Linq;
using System.Drawing.Drawing2D;
using System.Drawing;

internal class ShapePathBuilder : ShapeRenderer3 {

	internal ShapePathBuilder(RenderContext2 canvas, float originLeft, float originTop, ShapeStyle shape)
		: base(canvas, originLeft, originTop, shape) {
	}

	/// <summary>
	/// The returned path is a new GraphicsPath, which is IDisposable, so the caller must dispose
	/// it.
	/// </summary>
	internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds) {
		float left = this.OriginLeft, top = this.OriginTop, width = this.Shape.autr().Width, 
			height = this.Shape.autr().Height;
		// These four start at zero. An adjustment count of 1 to 3 whose ids match none of the
		// branches below leaves all four at zero, giving a zero-width box and a polygon without
		// shaft or head insets.
		float boxWidth = 0f, headTop = 0f, neckX = 0f, shaftTop = 0f;
		float shaftHeight, headHalf, arrowLength, boxEdge, boxSize, bodyWidth, headOffset, shaftOffset;
		// The entry count picks the branch, and each id from 327 to 330 replaces one default
		// proportion. Multi-entry branches only match when the ids appear in ascending order at
		// consecutive positions.
		switch (this.Shape.ausx.agtn.Count) {
			case 1:
				if (((ShapeAdjustment)this.Shape.ausx.agtn[0]).yaa() == 327) {
					// Ids 327 and 329 are measured back from the right edge. For example, value
					// 5400 with width 216 gives boxWidth = 216 - 216 * 5400 / 21600 = 162.
					boxWidth = width - width * (Convert.ToSingle(((ShapeAdjustment)this.Shape.ausx.agtn[0]).xzz()) / 21600);
					headTop = height * 5233 / 21600;
					neckX = width * 18106 / 21600;
					shaftTop = height * 7905 / 21600;
				} else if (((ShapeAdjustment)this.Shape.ausx.agtn[0]).yaa() == 328) {
					boxWidth = width * 14294 / 21600;
					// Ids 328 and 330 are measured down from the top edge, so value 5400 with
					// height 216 gives 54.
					headTop = height * Convert.ToSingle(((ShapeAdjustment)this.Shape.ausx.agtn[0]).xzz()) / 21600;
					neckX = width * 18106 / 21600;
					shaftTop = height * 7905 / 21600;
				} else if (((ShapeAdjustment)this.Shape.ausx.agtn[0]).yaa() == 329) {
					boxWidth = width * 14294 / 21600;
					headTop = height * 5233 / 21600;
					neckX = width - width * Convert.ToSingle(((ShapeAdjustment)this.Shape.ausx.agtn[0]).xzz()) / 21600;
					shaftTop = height * 7905 / 21600;
				} else if (((ShapeAdjustment)this.Shape.ausx.agtn[0]).yaa() == 330) {
					boxWidth = width * 14294 / 21600;
					headTop = height * 5233 / 21600;
					neckX = width * 18106 / 21600;
					shaftTop = height * Convert.ToSingle(((ShapeAdjustment)this.Shape.ausx.agtn[0]).xzz()) / 21600;
				}
				break;
			case 2:
				if (((ShapeAdjustment)this.Shape.ausx.agtn[0]).yaa() == 327 &&
					((ShapeAdjustment)this.Shape.ausx.agtn[1]).yaa() == 328) {
					boxWidth = width - width * (Convert.ToSingle(((ShapeAdjustment)this.Shape.ausx.agtn[0]).xzz()) / 21600);
					headTop = height * Convert.ToSingle(((ShapeAdjustment)this.Shape.ausx.agtn[1]).xzz()) / 21600;
					neckX = width * 18106 / 21600;
					shaftTop = height * 7905 / 21600;
				} else if (((ShapeAdjustment)this.Shape.ausx.agtn[0]).yaa() == 327 &&
					((ShapeAdjustment)this.Shape.ausx.agtn[1]).yaa() == 329) {
					boxWidth = width - width * (Convert.ToSingle(((ShapeAdjustment)this.Shape.ausx.agtn[0]).xzz()) / 21600);
					headTop = height * 5233 / 21600;
					neckX = width - width * Convert.ToSingle(((ShapeAdjustment)this.Shape.ausx.agtn[1]).xzz()) / 21600;
					shaftTop = height * 7905 / 21600;
				} else if (((ShapeAdjustment)this.Shape.ausx.agtn[0]).yaa() == 327 &&
					((ShapeAdjustment)this.Shape.ausx.agtn[1]).yaa() == 330) {
					boxWidth = width - width * (Convert.ToSingle(((ShapeAdjustment)this.Shape.ausx.agtn[0]).xzz()) / 21600);
					headTop = height * 5233 / 21600;
					neckX = width * 18106 / 21600;
					shaftTop = height * Convert.ToSingle(((ShapeAdjustment)this.Shape.ausx.agtn[1]).xzz()) / 21600;
				} else if (((ShapeAdjustment)this.Shape.ausx.agtn[0]).yaa() == 328 &&
					((ShapeAdjustment)this.Shape.ausx.agtn[1]).yaa() == 329) {
					boxWidth = width * 14294 / 21600;
					headTop = height * Convert.ToSingle(((ShapeAdjustment)this.Shape.ausx.agtn[0]).xzz()) / 21600;
					neckX = width - width * Convert.ToSingle(((ShapeAdjustment)this.Shape.ausx.agtn[1]).xzz()) / 21600;
					shaftTop = height * 7905 / 21600;
				} else if (((ShapeAdjustment)this.Shape.ausx.agtn[0]).yaa() == 328 &&
					((ShapeAdjustment)this.Shape.ausx.agtn[1]).yaa() == 330) {
					boxWidth = width * 14294 / 21600;
					headTop = height * Convert.ToSingle(((ShapeAdjustment)this.Shape.ausx.agtn[0]).xzz()) / 21600;
					neckX = width * 18106 / 21600;
					shaftTop = height * Convert.ToSingle(((ShapeAdjustment)this.Shape.ausx.agtn[1]).xzz()) / 21600;
				} else if (((ShapeAdjustment)this.Shape.ausx.agtn[0]).yaa() == 329 &&
					((ShapeAdjustment)this.Shape.ausx.agtn[1]).yaa() == 330) {
					boxWidth = width * 14294 / 21600;
					headTop = height * 5233 / 21600;
					neckX = width - width * Convert.ToSingle(((ShapeAdjustment)this.Shape.ausx.agtn[0]).xzz()) / 21600;
					shaftTop = height * Convert.ToSingle(((ShapeAdjustment)this.Shape.ausx.agtn[1]).xzz()) / 21600;
				}
				break;
			case 3:
				if (((ShapeAdjustment)this.Shape.ausx.agtn[0]).yaa() == 327 &&
					((ShapeAdjustment)this.Shape.ausx.agtn[1]).yaa() == 328 &&
					((ShapeAdjustment)this.Shape.ausx.agtn[2]).yaa() == 329) {
					boxWidth = width - width * (Convert.ToSingle(((ShapeAdjustment)this.Shape.ausx.agtn[0]).xzz()) / 21600);
					headTop = height * Convert.ToSingle(((ShapeAdjustment)this.Shape.ausx.agtn[1]).xzz()) / 21600;
					neckX = width - width * Convert.ToSingle(((ShapeAdjustment)this.Shape.ausx.agtn[2]).xzz()) / 21600;
					shaftTop = height * 7905 / 21600;
				} else if (((ShapeAdjustment)this.Shape.ausx.agtn[0]).yaa() == 327 &&
					((ShapeAdjustment)this.Shape.ausx.agtn[1]).yaa() == 328 &&
					((ShapeAdjustment)this.Shape.ausx.agtn[2]).yaa() == 330) {
					boxWidth = width - width * (Convert.ToSingle(((ShapeAdjustment)this.Shape.ausx.agtn[0]).xzz()) / 21600);
					headTop = height * Convert.ToSingle(((ShapeAdjustment)this.Shape.ausx.agtn[1]).xzz()) / 21600;
					neckX = width * 18106 / 21600;
					shaftTop = height * Convert.ToSingle(((ShapeAdjustment)this.Shape.ausx.agtn[2]).xzz()) / 21600;
				} else if (((ShapeAdjustment)this.Shape.ausx.agtn[0]).yaa() == 327 &&
					((ShapeAdjustment)this.Shape.ausx.agtn[1]).yaa() == 329 &&
					((ShapeAdjustment)this.Shape.ausx.agtn[2]).yaa() == 330) {
					boxWidth = width - width * (Convert.ToSingle(((ShapeAdjustment)this.Shape.ausx.agtn[0]).xzz()) / 21600);
					headTop = height * 5233 / 21600;
					neckX = width - width * Convert.ToSingle(((ShapeAdjustment)this.Shape.ausx.agtn[1]).xzz()) / 21600;
					shaftTop = height * Convert.ToSingle(((ShapeAdjustment)this.Shape.ausx.agtn[2]).xzz()) / 21600;
				} else if (((ShapeAdjustment)this.Shape.ausx.agtn[0]).yaa() == 328 &&
					((ShapeAdjustment)this.Shape.ausx.agtn[1]).yaa() == 329 &&
					((ShapeAdjustment)this.Shape.ausx.agtn[2]).yaa() == 330) {
					boxWidth = width * 14294 / 21600;
					headTop = height * Convert.ToSingle(((ShapeAdjustment)this.Shape.ausx.agtn[0]).xzz()) / 21600;
					neckX = width - width * Convert.ToSingle(((ShapeAdjustment)this.Shape.ausx.agtn[1]).xzz()) / 21600;
					shaftTop = height * Convert.ToSingle(((ShapeAdjustment)this.Shape.ausx.agtn[2]).xzz()) / 21600;
				}
				break;
			case 4:
				// With four entries the positions are read as 327, 328, 329 and 330 in that order,
				// without checking their ids.
				boxWidth = width - width * (Convert.ToSingle(((ShapeAdjustment)this.Shape.ausx.agtn[0]).xzz()) / 21600);
				headTop = height * Convert.ToSingle(((ShapeAdjustment)this.Shape.ausx.agtn[1]).xzz()) / 21600;
				neckX = width - width * Convert.ToSingle(((ShapeAdjustment)this.Shape.ausx.agtn[2]).xzz()) / 21600;
				shaftTop = height * Convert.ToSingle(((ShapeAdjustment)this.Shape.ausx.agtn[3]).xzz()) / 21600;
				break;
			default:
				// Defaults for width 216 and height 216 are boxWidth 142.94, headTop 52.33, neckX
				// 181.06 and shaftTop 79.05.
				boxWidth = width * 14294 / 21600;
				headTop = height * 5233 / 21600;
				neckX = width * 18106 / 21600;
				shaftTop = height * 7905 / 21600;
				break;
		}
		// After the algebra, headOffset equals headTop and shaftOffset equals shaftTop. With the
		// defaults above, shaftHeight = 216 - 158.1 = 57.9 and shaftOffset = 108 - 28.95 = 79.05.
		shaftHeight = height - 2 * shaftTop;
		headHalf = height / 2 - headTop;
		// arrowLength mirrors neckX about the right edge (216 - 181.06 = 34.94). Left-pointing
		// layouts use it as the neck x, and bodyWidth restores neckX for right-pointing ones.
		arrowLength = width - neckX;
		boxEdge = boxWidth;
		boxSize = boxEdge;
		bodyWidth = width - arrowLength;
		headOffset = height / 2 - headHalf;
		shaftOffset = height / 2 - shaftHeight / 2;
		GraphicsPath graphicsPath = new GraphicsPath();
		PointF[] points = new PointF[11];
		// Any ausl value other than 1 to 4 adds nothing, so an empty path is returned.
		switch(this.Shape.ausl) {
			case 1:
			case 2:
				// The box sits against the right edge. The outline runs clockwise round it, then
				// along the lower shaft edge and head to the tip at point 7, then back along the
				// upper edges.
				points[0] = new PointF(left + width - boxSize, top);
				points[1] = new PointF(left + width, top);
				points[2] = new PointF(left + width, top + height);
				points[3] = new PointF(left + width - boxSize, top + height);
				points[4] = new PointF(left + width - boxSize, top + height - shaftOffset);
				points[5] = new PointF(left + arrowLength, top + height - shaftOffset);
				points[6] = new PointF(left + arrowLength, top + height - headOffset);
				points[7] = new PointF(left, top + height / 2);
				points[8] = new PointF(left + arrowLength, top + headOffset);
				points[9] = new PointF(left + arrowLength, top + shaftOffset);
				points[10] = new PointF(left + width - boxSize, top + shaftOffset);
				// AddPolygon closes the figure, joining point 10 back to point 0.
				graphicsPath.AddPolygon(points);
				break;
			case 3:
			case 4:
				// This is the mirror image: the box is against the left edge, and the tip at point
				// 5 lies on the right edge at mid-height.
				points[0] = new PointF(left, top);
				points[1] = new PointF(left + boxSize, top);
				points[2] = new PointF(left + boxSize, top + shaftOffset);
				points[3] = new PointF(left + bodyWidth, top + shaftOffset);
				points[4] = new PointF(left + bodyWidth, top + headOffset);
				points[5] = new PointF(left + width, top + height / 2);
				points[6] = new PointF(left + bodyWidth, top + height - headOffset);
				points[7] = new PointF(left + bodyWidth, top + height - shaftOffset);
				points[8] = new PointF(left + boxSize, top + height - shaftOffset);
				points[9] = new PointF(left + boxSize, top + height);
				points[10] = new PointF(left, top + height);
				graphicsPath.AddPolygon(points);
				break;
		}
		return graphicsPath;
	}
}

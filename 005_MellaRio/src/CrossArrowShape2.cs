/*
 * Builds the outline of an arrow joined to a rectangular block as one closed eleven-point polygon.
 * The size comes from the parent element's bounds, and the position from offsetX/offsetY; the rect
 * argument is not used. BuildPath first turns up to four adjustment parameters on the parent's
 * controller into four lengths, using fixed fractions of geometryScale for any that are absent. It
 * then derives the polygon's edges from those lengths. Parent.zoom chooses the facing: values 1
 * and 2 place the block on the right with the tip at the left edge, and 3 and 4 mirror that.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class CrossArrowShape2 : ShapeBase2
{
	internal CrossArrowShape2(IGraphicsCanvas canvas, float x, float y, DiagramElement parent)
		: base(canvas, x, y, parent)
	{
	}

	/// <summary>
	/// Returns a new GraphicsPath on each call, so the shape's extent depends only on
	/// Parent.Bounds() and the offsets.
	/// </summary>
	internal override GraphicsPath BuildPath(RectangleF rect)
	{
		float left = offsetX;
		float top = offsetY;
		// Every later length is a proportion of these two values, so resizing the parent rescales
		// the whole outline.
		float width = Parent.Bounds().Width;
		float height = Parent.Bounds().Height;
		// These start at zero because some branches below assign nothing; in that case the lengths
		// stay 0.
		float shaftThickness = 0f;
		float headOffset = 0f;
		float headLength = 0f;
		float boxSize = 0f;
		float headBase = 0f;
		float headEdge = 0f;
		float shaftEdge = 0f;
		float boxWidth = 0f;
		float headInset = 0f;
		float shaftEnd = 0f;
		float shaftInset = 0f;
		// The parameter count picks the branch. For counts 1 to 3, the ids in list order decide
		// which lengths come from parameter values: ids 327, 328, 329 and 330 feed boxWidth,
		// headInset, shaftEnd and shaftInset in that order. Lists are matched only in ascending id
		// order.
		switch (Parent.Controller.Parameters.Count)
		{
		// With no parameters, or more than four, every length uses its default fraction; for
		// example, boxWidth is width * 14294 / geometryScale.
		default:
			boxWidth = width * 14294f / geometryScale;
			headInset = height * 5233f / geometryScale;
			shaftEnd = width * 18106f / geometryScale;
			shaftInset = height * 7905f / geometryScale;
			break;
		case 1:
			if (((ShapeParameter)Parent.Controller.Parameters[0]).GetId() == 327)
			{
				// Ids 327 and 329 hold the distance from the far edge, so the length used is the
				// complement: with width 200 and a value of three quarters of geometryScale,
				// boxWidth = 200 - 150 = 50.
				boxWidth = width - width * (System.Convert.ToSingle(((ShapeParameter)Parent.Controller.Parameters[0]).GetValue()) / geometryScale);
				headInset = height * 5233f / geometryScale;
				shaftEnd = width * 18106f / geometryScale;
				shaftInset = height * 7905f / geometryScale;
			}
			else if (((ShapeParameter)Parent.Controller.Parameters[0]).GetId() == 328)
			{
				boxWidth = width * 14294f / geometryScale;
				// Ids 328 and 330 are used directly as a fraction of height: a quarter of
				// geometryScale on height 100 gives 25.
				headInset = height * System.Convert.ToSingle(((ShapeParameter)Parent.Controller.Parameters[0]).GetValue()) / geometryScale;
				shaftEnd = width * 18106f / geometryScale;
				shaftInset = height * 7905f / geometryScale;
			}
			else if (((ShapeParameter)Parent.Controller.Parameters[0]).GetId() == 329)
			{
				boxWidth = width * 14294f / geometryScale;
				headInset = height * 5233f / geometryScale;
				shaftEnd = width - width * System.Convert.ToSingle(((ShapeParameter)Parent.Controller.Parameters[0]).GetValue()) / geometryScale;
				shaftInset = height * 7905f / geometryScale;
			}
			else if (((ShapeParameter)Parent.Controller.Parameters[0]).GetId() == 330)
			{
				boxWidth = width * 14294f / geometryScale;
				headInset = height * 5233f / geometryScale;
				shaftEnd = width * 18106f / geometryScale;
				shaftInset = height * System.Convert.ToSingle(((ShapeParameter)Parent.Controller.Parameters[0]).GetValue()) / geometryScale;
			}
			// If the single id is none of 327 to 330, all four lengths stay 0.
			break;
		case 2:
			// Two parameters must arrive in ascending id order; any other pair fails every test
			// and leaves all four lengths at 0.
			if (((ShapeParameter)Parent.Controller.Parameters[0]).GetId() == 327 && ((ShapeParameter)Parent.Controller.Parameters[1]).GetId() == 328)
			{
				boxWidth = width - width * (System.Convert.ToSingle(((ShapeParameter)Parent.Controller.Parameters[0]).GetValue()) / geometryScale);
				headInset = height * System.Convert.ToSingle(((ShapeParameter)Parent.Controller.Parameters[1]).GetValue()) / geometryScale;
				shaftEnd = width * 18106f / geometryScale;
				shaftInset = height * 7905f / geometryScale;
			}
			else if (((ShapeParameter)Parent.Controller.Parameters[0]).GetId() == 327 && ((ShapeParameter)Parent.Controller.Parameters[1]).GetId() == 329)
			{
				boxWidth = width - width * (System.Convert.ToSingle(((ShapeParameter)Parent.Controller.Parameters[0]).GetValue()) / geometryScale);
				headInset = height * 5233f / geometryScale;
				shaftEnd = width - width * System.Convert.ToSingle(((ShapeParameter)Parent.Controller.Parameters[1]).GetValue()) / geometryScale;
				shaftInset = height * 7905f / geometryScale;
			}
			else if (((ShapeParameter)Parent.Controller.Parameters[0]).GetId() == 327 && ((ShapeParameter)Parent.Controller.Parameters[1]).GetId() == 330)
			{
				boxWidth = width - width * (System.Convert.ToSingle(((ShapeParameter)Parent.Controller.Parameters[0]).GetValue()) / geometryScale);
				headInset = height * 5233f / geometryScale;
				shaftEnd = width * 18106f / geometryScale;
				shaftInset = height * System.Convert.ToSingle(((ShapeParameter)Parent.Controller.Parameters[1]).GetValue()) / geometryScale;
			}
			else if (((ShapeParameter)Parent.Controller.Parameters[0]).GetId() == 328 && ((ShapeParameter)Parent.Controller.Parameters[1]).GetId() == 329)
			{
				boxWidth = width * 14294f / geometryScale;
				headInset = height * System.Convert.ToSingle(((ShapeParameter)Parent.Controller.Parameters[0]).GetValue()) / geometryScale;
				shaftEnd = width - width * System.Convert.ToSingle(((ShapeParameter)Parent.Controller.Parameters[1]).GetValue()) / geometryScale;
				shaftInset = height * 7905f / geometryScale;
			}
			else if (((ShapeParameter)Parent.Controller.Parameters[0]).GetId() == 328 && ((ShapeParameter)Parent.Controller.Parameters[1]).GetId() == 330)
			{
				boxWidth = width * 14294f / geometryScale;
				headInset = height * System.Convert.ToSingle(((ShapeParameter)Parent.Controller.Parameters[0]).GetValue()) / geometryScale;
				shaftEnd = width * 18106f / geometryScale;
				shaftInset = height * System.Convert.ToSingle(((ShapeParameter)Parent.Controller.Parameters[1]).GetValue()) / geometryScale;
			}
			else if (((ShapeParameter)Parent.Controller.Parameters[0]).GetId() == 329 && ((ShapeParameter)Parent.Controller.Parameters[1]).GetId() == 330)
			{
				boxWidth = width * 14294f / geometryScale;
				headInset = height * 5233f / geometryScale;
				shaftEnd = width - width * System.Convert.ToSingle(((ShapeParameter)Parent.Controller.Parameters[0]).GetValue()) / geometryScale;
				shaftInset = height * System.Convert.ToSingle(((ShapeParameter)Parent.Controller.Parameters[1]).GetValue()) / geometryScale;
			}
			break;
		case 3:
			// Three parameters cover the four ways of leaving one length at its default; the
			// omitted id takes its fixed fraction.
			if (((ShapeParameter)Parent.Controller.Parameters[0]).GetId() == 327 && ((ShapeParameter)Parent.Controller.Parameters[1]).GetId() == 328 && ((ShapeParameter)Parent.Controller.Parameters[2]).GetId() == 329)
			{
				boxWidth = width - width * (System.Convert.ToSingle(((ShapeParameter)Parent.Controller.Parameters[0]).GetValue()) / geometryScale);
				headInset = height * System.Convert.ToSingle(((ShapeParameter)Parent.Controller.Parameters[1]).GetValue()) / geometryScale;
				shaftEnd = width - width * System.Convert.ToSingle(((ShapeParameter)Parent.Controller.Parameters[2]).GetValue()) / geometryScale;
				shaftInset = height * 7905f / geometryScale;
			}
			else if (((ShapeParameter)Parent.Controller.Parameters[0]).GetId() == 327 && ((ShapeParameter)Parent.Controller.Parameters[1]).GetId() == 328 && ((ShapeParameter)Parent.Controller.Parameters[2]).GetId() == 330)
			{
				boxWidth = width - width * (System.Convert.ToSingle(((ShapeParameter)Parent.Controller.Parameters[0]).GetValue()) / geometryScale);
				headInset = height * System.Convert.ToSingle(((ShapeParameter)Parent.Controller.Parameters[1]).GetValue()) / geometryScale;
				shaftEnd = width * 18106f / geometryScale;
				shaftInset = height * System.Convert.ToSingle(((ShapeParameter)Parent.Controller.Parameters[2]).GetValue()) / geometryScale;
			}
			else if (((ShapeParameter)Parent.Controller.Parameters[0]).GetId() == 327 && ((ShapeParameter)Parent.Controller.Parameters[1]).GetId() == 329 && ((ShapeParameter)Parent.Controller.Parameters[2]).GetId() == 330)
			{
				boxWidth = width - width * (System.Convert.ToSingle(((ShapeParameter)Parent.Controller.Parameters[0]).GetValue()) / geometryScale);
				headInset = height * 5233f / geometryScale;
				shaftEnd = width - width * System.Convert.ToSingle(((ShapeParameter)Parent.Controller.Parameters[1]).GetValue()) / geometryScale;
				shaftInset = height * System.Convert.ToSingle(((ShapeParameter)Parent.Controller.Parameters[2]).GetValue()) / geometryScale;
			}
			else if (((ShapeParameter)Parent.Controller.Parameters[0]).GetId() == 328 && ((ShapeParameter)Parent.Controller.Parameters[1]).GetId() == 329 && ((ShapeParameter)Parent.Controller.Parameters[2]).GetId() == 330)
			{
				boxWidth = width * 14294f / geometryScale;
				headInset = height * System.Convert.ToSingle(((ShapeParameter)Parent.Controller.Parameters[0]).GetValue()) / geometryScale;
				shaftEnd = width - width * System.Convert.ToSingle(((ShapeParameter)Parent.Controller.Parameters[1]).GetValue()) / geometryScale;
				shaftInset = height * System.Convert.ToSingle(((ShapeParameter)Parent.Controller.Parameters[2]).GetValue()) / geometryScale;
			}
			break;
		// With four parameters the ids are not checked: positions 0 to 3 are read as 327, 328, 329
		// and 330 in turn.
		case 4:
			boxWidth = width - width * (System.Convert.ToSingle(((ShapeParameter)Parent.Controller.Parameters[0]).GetValue()) / geometryScale);
			headInset = height * System.Convert.ToSingle(((ShapeParameter)Parent.Controller.Parameters[1]).GetValue()) / geometryScale;
			shaftEnd = width - width * System.Convert.ToSingle(((ShapeParameter)Parent.Controller.Parameters[2]).GetValue()) / geometryScale;
			shaftInset = height * System.Convert.ToSingle(((ShapeParameter)Parent.Controller.Parameters[3]).GetValue()) / geometryScale;
			break;
		}
		// These steps reduce algebraically: shaftEdge equals shaftInset, headEdge equals
		// headInset, headBase equals shaftEnd, and headLength is width minus shaftEnd. Each value
		// is therefore an offset from the nearest outer edge.
		shaftThickness = height - 2f * shaftInset;
		headOffset = height / 2f - headInset;
		headLength = width - shaftEnd;
		boxSize = boxWidth;
		headBase = width - headLength;
		headEdge = height / 2f - headOffset;
		shaftEdge = height / 2f - shaftThickness / 2f;
		// For zoom 3 with width 200, height 100, boxWidth 50, headInset 10, shaftEnd 150 and
		// shaftInset 25: the block spans x 0 to 50, the shaft runs from 50 to 150 between y 25 and
		// 75, and the head spans y 10 to 90 and meets at (200, 50).
		GraphicsPath graphicsPath = new GraphicsPath();
		// Eleven points: four block corners, four shaft corners, and three points for the head.
		PointF[] points = new PointF[11];
		switch (Parent.zoom)
		{
		// Zoom 1 and 2 mirror the layout: the block occupies the rightmost boxSize of the width
		// and headLength is measured from the left edge, so the tip sits at (left, top + height /
		// 2).
		case 1:
		case 2:
			points[0] = new PointF(left + width - boxSize, top);
			points[1] = new PointF(left + width, top);
			points[2] = new PointF(left + width, top + height);
			points[3] = new PointF(left + width - boxSize, top + height);
			points[4] = new PointF(left + width - boxSize, top + height - shaftEdge);
			points[5] = new PointF(left + headLength, top + height - shaftEdge);
			points[6] = new PointF(left + headLength, top + height - headEdge);
			points[7] = new PointF(left, top + height / 2f);
			points[8] = new PointF(left + headLength, top + headEdge);
			points[9] = new PointF(left + headLength, top + shaftEdge);
			points[10] = new PointF(left + width - boxSize, top + shaftEdge);
			graphicsPath.AddPolygon(points);
			break;
		case 3:
		// Zoom 3 and 4 put the block at the left and the tip at the right edge, walking clockwise
		// on screen from the top-left corner.
		case 4:
			points[0] = new PointF(left, top);
			points[1] = new PointF(left + boxSize, top);
			points[2] = new PointF(left + boxSize, top + shaftEdge);
			points[3] = new PointF(left + headBase, top + shaftEdge);
			points[4] = new PointF(left + headBase, top + headEdge);
			points[5] = new PointF(left + width, top + height / 2f);
			points[6] = new PointF(left + headBase, top + height - headEdge);
			points[7] = new PointF(left + headBase, top + height - shaftEdge);
			points[8] = new PointF(left + boxSize, top + height - shaftEdge);
			points[9] = new PointF(left + boxSize, top + height);
			points[10] = new PointF(left, top + height);
			graphicsPath.AddPolygon(points);
			break;
		}
		// For any other zoom value the points are built but never added, so the path has no
		// figures.
		return graphicsPath;
	}
}

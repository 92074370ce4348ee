/*
 * Paints the faces of a 3D chart element as filled, outlined polygons, using one brush model and
 * one pen per data point. DrawFaces builds front and back quadrilaterals from eight projected
 * corners and picks their paint order, adding a side face when a model value is at most 360.
 * DrawMorphedStrips joins a start and end outline into one closed strip. ComputeEdgePoints returns
 * two arc points offset by twice the distance from a reference value.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct BranchRenderer
{
	private static void DrawFaces(RenderContext2 context, ChartModel4 model, DataPoint3 point, PointF[] corners)
	{
		BrushModel brushModel = point.__nd4735e3a265e16eee03f5971();
		using (Pen pen = LineRenderer.CreatePen(point.yep()))
		{
			PointF[] front = new PointF[4] { corners[0], corners[1], corners[2], corners[3] };
			PointF[] back = new PointF[4] { corners[4], corners[5], corners[6], corners[7] };
			// Compares the Y sums of the two faces; in GDI+ Y grows downward, so the larger sum is
			// the face lower on screen.
			bool frontIsLower = corners[0].Y + corners[1].Y + corners[2].Y + corners[3].Y > corners[4].Y + corners[5].Y + corners[6].Y + corners[7].Y;
			// At a model value of zero or less, a lower front face makes the back paint first so
			// the front lands on top; a positive value flips this.
			bool backFirst = model.__n59e19706d51d39f66711c265() <= 0 ? frontIsLower : !frontIsLower;
			if (backFirst)
			{
				FillAndOutline(context, brushModel, pen, back, 2f / 3f);
				FillAndOutline(context, brushModel, pen, front, 2f / 3f);
			}
			else
			{
				FillAndOutline(context, brushModel, pen, front, 2f / 3f);
				FillAndOutline(context, brushModel, pen, back, 2f / 3f);
			}
			if (model.__nd029fa3a95e174a19934857f() <= 360)
			{
				// Runs along front edge 1-2, then back edge 6-5, so the polygon follows the two
				// faces' shared outline.
				PointF[] side = new PointF[4] { corners[1], corners[2], corners[6], corners[5] };
				FillAndOutline(context, brushModel, pen, side, 0.5f);
			}
		}
	}

	private static void FillAndOutline(RenderContext2 context, BrushModel brushModel, Pen pen, PointF[] points, float ratio)
	{
		GraphicsPath path = new GraphicsPath();
		path.AddPolygon(points);
		using (Brush brush = BrushFactory.uoh(brushModel, PathConverter.adtb(path), ratio))
		{
			context.__n5feceb66ffc86f38d952786c(brush, path);
		}
		// The outline is drawn after the fill so the fill does not cover the edges.
		context.__n5feceb66ffc86f38d952786c(pen, path);
	}

	private static void DrawMorphedStrips(RenderContext2 context, ChartModel4 model, DataPoint3 point, PointF[] frontStart, PointF[] backStart, PointF[] frontEnd, PointF[] backEnd)
	{
		BrushModel brushModel = point.__nd4735e3a265e16eee03f5971();
		using (Pen pen = LineRenderer.CreatePen(point.yep()))
		{
			var rotation = model.__nd029fa3a95e174a19934857f();
			// Rotations up to 90 or in (270, 360] show the front strip, (90, 270] the back; above
			// 360 nothing is drawn.
			if (rotation <= 90 || (rotation > 270 && rotation <= 360))
			{
				// With three start points the array holds six: start at 0..2, end reversed at
				// 5..3, so the polygon goes out along one outline and back along the other.
				PointF[] frontPoints = new PointF[frontStart.Length * 2];
				for (int i = 0; i < frontStart.Length; i++)
				{
					frontPoints[i] = frontStart[i];
					frontPoints[frontPoints.Length - 1 - i] = frontEnd[i];
				}
				GraphicsPath frontPath = new GraphicsPath();
				frontPath.AddPolygon(frontPoints);
				using (Brush brush = BrushFactory.uoh(brushModel, PathConverter.adtb(frontPath)))
				{
					context.__n5feceb66ffc86f38d952786c(brush, frontPath);
				}
				context.__n5feceb66ffc86f38d952786c(pen, frontPath);
			}
			else if (rotation <= 270)
			{
				PointF[] backPoints = new PointF[backStart.Length * 2];
				for (int i = 0; i < backStart.Length; i++)
				{
					backPoints[i] = backStart[i];
					backPoints[backPoints.Length - 1 - i] = backEnd[i];
				}
				GraphicsPath backPath = new GraphicsPath();
				backPath.AddPolygon(backPoints);
				using (Brush brush = BrushFactory.uoh(brushModel, PathConverter.adtb(backPath)))
				{
					context.__n5feceb66ffc86f38d952786c(brush, backPath);
				}
				context.__n5feceb66ffc86f38d952786c(pen, backPath);
			}
		}
	}

	private static PointF[] ComputeEdgePoints(ChartModel4 model, float position, float height, float radius, RenderContext2 context)
	{
		PointF[] points = new PointF[2];
		float reference = model.ahcy().hmu();
		if (position <= reference)
		{
			// For reference 10 and position 4 the offset is 12 with arc indices 0 and 3; above the
			// reference, indices 1 and 2 are used.
			float offset = 2f * (reference - position);
			points[0] = ChartLayout2.ComputeOffsetArcPoint(model, radius, offset, height, 0);
			points[1] = ChartLayout2.ComputeOffsetArcPoint(model, radius, offset, height, 3);
		}
		else
		{
			float offset = 2f * (position - reference);
			points[0] = ChartLayout2.ComputeOffsetArcPoint(model, radius, offset, height, 1);
			points[1] = ChartLayout2.ComputeOffsetArcPoint(model, radius, offset, height, 2);
		}
		return points;
	}
}

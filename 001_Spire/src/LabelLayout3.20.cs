/*
 * Draws three-dimensional chart shapes with GDI+ paths: a box from eight projected corners, and an
 * elliptical band built from sampled top and bottom edge points. DrawCubeFaces strokes the box
 * edges, then fills and outlines up to two side faces chosen by a degree-like value from the chart
 * model, then at most one end cap chosen by the sign of another model value. DrawArcBand samples
 * whole degrees from 0 to 180, mirrors each sample to 360 minus the angle, and hands both point
 * tables to DrawBandOutline. ComputeArcPoint repeats the top-edge calculation for a single angle,
 * and both arc methods turn a horizontal distance from the model's center X plus a side code into
 * a point through ComputeArcVertex.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct LabelLayout3
{
	/// <summary>
	/// Corners 0 to 3 form one quad and 4 to 7 the matching quad, with corner i joined to corner i
	/// + 4.
	/// </summary>
	private static void DrawCubeFaces(RenderContext context, ChartModel2 chartData, DataPoint dataPoint, PointF[] corners, float depth)
	{
		ChartFill fill = dataPoint.clt();
		Pen pen = StrokeDrawing.CreatePen(dataPoint.clu());
		// The first quad is always outlined; with zero depth it is the only geometry.
		context.__n5feceb66ffc86f38d952786c(pen, corners[0], corners[1]);
		context.__n5feceb66ffc86f38d952786c(pen, corners[1], corners[2]);
		context.__n5feceb66ffc86f38d952786c(pen, corners[2], corners[3]);
		context.__n5feceb66ffc86f38d952786c(pen, corners[0], corners[3]);
		// Any nonzero depth, positive or negative, adds the second quad and the four connecting
		// edges.
		if (depth != 0f)
		{
			context.__n5feceb66ffc86f38d952786c(pen, corners[4], corners[5]);
			context.__n5feceb66ffc86f38d952786c(pen, corners[5], corners[6]);
			context.__n5feceb66ffc86f38d952786c(pen, corners[6], corners[7]);
			context.__n5feceb66ffc86f38d952786c(pen, corners[4], corners[7]);
			context.__n5feceb66ffc86f38d952786c(pen, corners[0], corners[4]);
			context.__n5feceb66ffc86f38d952786c(pen, corners[1], corners[5]);
			context.__n5feceb66ffc86f38d952786c(pen, corners[2], corners[6]);
			context.__n5feceb66ffc86f38d952786c(pen, corners[3], corners[7]);
		}
		// A flat shape fills only the first quad and returns before any face selection; the brush
		// gets 0 when __n5f9c4ab08cac7457e9111a30() is zero or less and 0.6666667 when it is
		// positive.
		if (depth == 0f)
		{
			GraphicsPath flatPath = new GraphicsPath();
			flatPath.AddPolygon(new PointF[] { corners[0], corners[1], corners[2], corners[3] });
			Brush flatBrush;
			if (chartData.__n5f9c4ab08cac7457e9111a30() <= 0)
			{
				flatBrush = BrushFactory.ath(fill, GeometryConverter.GetPathBounds(flatPath), 0f);
			}
			else
			{
				flatBrush = BrushFactory.ath(fill, GeometryConverter.GetPathBounds(flatPath), 0.6666667f);
			}
			context.__n5feceb66ffc86f38d952786c(flatBrush, flatPath);
			context.__n5feceb66ffc86f38d952786c(pen, flatPath);
			return;
		}

		PointF[] litFace = null;
		PointF[] shadedFace = null;
		// The value is bucketed in 45-degree steps, and each bucket picks two side faces that
		// share an edge. Example: 100 falls in the 90-to-135 bucket, giving faces 1-2-6-5 and
		// 2-3-7-6. Values of 45 or less, including negatives, and exactly 360 take the first
		// bucket; values above 360 match no branch, so both faces stay null and no side face is
		// drawn.
		if (chartData.__n785f3ec7eb32f30b90cd0fcf() <= 45 || chartData.__n785f3ec7eb32f30b90cd0fcf() == 360)
		{
			litFace = new PointF[] { corners[0], corners[1], corners[5], corners[4] };
			shadedFace = new PointF[] { corners[1], corners[2], corners[6], corners[5] };
		}
		else if (chartData.__n785f3ec7eb32f30b90cd0fcf() <= 90)
		{
			litFace = new PointF[] { corners[1], corners[2], corners[6], corners[5] };
			shadedFace = new PointF[] { corners[0], corners[1], corners[5], corners[4] };
		}
		else if (chartData.__n785f3ec7eb32f30b90cd0fcf() <= 135)
		{
			litFace = new PointF[] { corners[1], corners[2], corners[6], corners[5] };
			shadedFace = new PointF[] { corners[2], corners[3], corners[7], corners[6] };
		}
		else if (chartData.__n785f3ec7eb32f30b90cd0fcf() <= 180)
		{
			litFace = new PointF[] { corners[2], corners[3], corners[7], corners[6] };
			shadedFace = new PointF[] { corners[1], corners[2], corners[6], corners[5] };
		}
		else if (chartData.__n785f3ec7eb32f30b90cd0fcf() <= 225)
		{
			litFace = new PointF[] { corners[2], corners[3], corners[7], corners[6] };
			shadedFace = new PointF[] { corners[3], corners[0], corners[4], corners[7] };
		}
		else if (chartData.__n785f3ec7eb32f30b90cd0fcf() <= 270)
		{
			litFace = new PointF[] { corners[3], corners[0], corners[4], corners[7] };
			shadedFace = new PointF[] { corners[2], corners[3], corners[7], corners[6] };
		}
		else if (chartData.__n785f3ec7eb32f30b90cd0fcf() <= 315)
		{
			litFace = new PointF[] { corners[3], corners[0], corners[4], corners[7] };
			shadedFace = new PointF[] { corners[0], corners[1], corners[5], corners[4] };
		}
		else if (chartData.__n785f3ec7eb32f30b90cd0fcf() < 360)
		{
			litFace = new PointF[] { corners[0], corners[1], corners[5], corners[4] };
			shadedFace = new PointF[] { corners[3], corners[0], corners[4], corners[7] };
		}

		// litFace and shadedFace are always assigned together, so checking one covers both.
		if (litFace != null)
		{
			GraphicsPath litPath = new GraphicsPath();
			litPath.AddPolygon(litFace);
			// The first face uses the two-argument ath overload while the second passes 0.5, so
			// the two sides get different brushes from the same ChartFill.
			Brush litBrush = BrushFactory.ath(fill, GeometryConverter.GetPathBounds(litPath));
			context.__n5feceb66ffc86f38d952786c(litBrush, litPath);
			GraphicsPath shadedPath = new GraphicsPath();
			shadedPath.AddPolygon(shadedFace);
			Brush shadedBrush = BrushFactory.ath(fill, GeometryConverter.GetPathBounds(shadedPath), 0.5f);
			context.__n5feceb66ffc86f38d952786c(shadedBrush, shadedPath);
			// Both fills come before both outlines, so the second fill cannot paint over the first
			// face's border along their shared edge.
			context.__n5feceb66ffc86f38d952786c(pen, litPath);
			context.__n5feceb66ffc86f38d952786c(pen, shadedPath);
		}

		// One cap is drawn when __n5f9c4ab08cac7457e9111a30() is nonzero and none when it is zero;
		// depth is known nonzero here, so depth <= 0 means negative. A positive value with
		// negative depth, or a negative value with positive depth, fills corners 4 to 7 with
		// 0.6666667; the other pairings fill corners 0 to 3 with 0.
		PointF[] bottomFace = new PointF[] { corners[0], corners[1], corners[2], corners[3] };
		PointF[] topFace = new PointF[] { corners[4], corners[5], corners[6], corners[7] };
		if (chartData.__n5f9c4ab08cac7457e9111a30() > 0)
		{
			if (depth <= 0f)
			{
				GraphicsPath topPath = new GraphicsPath();
				topPath.AddPolygon(topFace);
				Brush topBrush = BrushFactory.ath(fill, GeometryConverter.GetPathBounds(topPath), 0.6666667f);
				context.__n5feceb66ffc86f38d952786c(topBrush, topPath);
				context.__n5feceb66ffc86f38d952786c(pen, topPath);
			}
			else
			{
				GraphicsPath bottomPath = new GraphicsPath();
				bottomPath.AddPolygon(bottomFace);
				Brush bottomBrush = BrushFactory.ath(fill, GeometryConverter.GetPathBounds(bottomPath), 0f);
				context.__n5feceb66ffc86f38d952786c(bottomBrush, bottomPath);
				context.__n5feceb66ffc86f38d952786c(pen, bottomPath);
			}
		}
		else if (chartData.__n5f9c4ab08cac7457e9111a30() < 0)
		{
			if (depth <= 0f)
			{
				GraphicsPath bottomPath = new GraphicsPath();
				bottomPath.AddPolygon(bottomFace);
				Brush bottomBrush = BrushFactory.ath(fill, GeometryConverter.GetPathBounds(bottomPath), 0f);
				context.__n5feceb66ffc86f38d952786c(bottomBrush, bottomPath);
				context.__n5feceb66ffc86f38d952786c(pen, bottomPath);
			}
			else
			{
				GraphicsPath topPath = new GraphicsPath();
				topPath.AddPolygon(topFace);
				Brush topBrush = BrushFactory.ath(fill, GeometryConverter.GetPathBounds(topPath), 0.6666667f);
				context.__n5feceb66ffc86f38d952786c(topBrush, topPath);
				context.__n5feceb66ffc86f38d952786c(pen, topPath);
			}
		}
	}

	/// <summary>
	/// The top edge uses the width scaled by topScale; the bottom edge uses bottomScale and is
	/// shifted by depth in Y.
	/// </summary>
	private static void DrawArcBand(RenderContext context, DataPoint dataPoint, ChartModel2 chartData, float left, float width, float radiusY, float centerY, float depth, float bottomScale, float topScale)
	{
		// Horizontal distances are measured from this model X, not from the band's own middle.
		float centerX = chartData.msh().fly();
		dataPoint.cls().hvu();
		// Hashtable.Add throws on a duplicate key, and angle 180 maps to key 180 twice, so
		// ContainsKey guards every insert and the first insert, with code 0 or 1, wins.
		Hashtable topPoints = new Hashtable();
		Hashtable bottomPoints = new Hashtable();
		float middle = left + width / 2f;
		// Keys angle and 360 - angle share the same cosine, so they get the same edgeX, distance
		// and offset, and only the side code separates them. Angle 30 fills keys 30 and 330, and
		// angle 0 fills 0 and 360, so each table ends with 361 entries.
		for (int angle = 0; angle <= 180; angle++)
		{
			double radians = angle * Math.PI / 180.0;
			float offsetY = (float)(radiusY * Math.Sin(radians));
			// Example: middle 100, width 40, topScale 1 and angle 60 give edgeX = 100 + 20 * 0.5 =
			// 110; with centerX 100 the distance is 2 * 10 = 20, and codes 1 and 2 apply.
			float edgeX = (float)(middle + width * topScale / 2f * Math.Cos(radians));
			float distance;
			// Points at or left of centerX use code 0 for key 360 - angle and 3 for key angle;
			// points to the right use 1 and 2.
			if (edgeX <= centerX)
			{
				distance = 2f * (centerX - edgeX);
				if (!topPoints.ContainsKey(360 - angle))
				{
					topPoints.Add(360 - angle, ComputeArcVertex(chartData, centerY, distance, offsetY * topScale, 0));
				}
				if (!topPoints.ContainsKey(angle))
				{
					topPoints.Add(angle, ComputeArcVertex(chartData, centerY, distance, offsetY * topScale, 3));
				}
			}
			else
			{
				distance = 2f * (edgeX - centerX);
				if (!topPoints.ContainsKey(360 - angle))
				{
					topPoints.Add(360 - angle, ComputeArcVertex(chartData, centerY, distance, offsetY * topScale, 1));
				}
				if (!topPoints.ContainsKey(angle))
				{
					topPoints.Add(angle, ComputeArcVertex(chartData, centerY, distance, offsetY * topScale, 2));
				}
			}

			// offsetY is reused but scaled by bottomScale, and edgeX is recomputed, so the
			// left/right choice can differ from the top's at the same angle.
			edgeX = (float)(middle + width * bottomScale / 2f * Math.Cos(radians));
			if (edgeX <= centerX)
			{
				distance = 2f * (centerX - edgeX);
				if (!bottomPoints.ContainsKey(360 - angle))
				{
					PointF point = ComputeArcVertex(chartData, centerY, distance, offsetY * bottomScale, 0);
					// PointF is a struct, so the local copy is shifted before it is stored.
					point.Y += depth;
					bottomPoints.Add(360 - angle, point);
				}
				if (!bottomPoints.ContainsKey(angle))
				{
					PointF point = ComputeArcVertex(chartData, centerY, distance, offsetY * bottomScale, 3);
					point.Y += depth;
					bottomPoints.Add(angle, point);
				}
			}
			else
			{
				distance = 2f * (edgeX - centerX);
				if (!bottomPoints.ContainsKey(360 - angle))
				{
					PointF point = ComputeArcVertex(chartData, centerY, distance, offsetY * bottomScale, 1);
					point.Y += depth;
					bottomPoints.Add(360 - angle, point);
				}
				if (!bottomPoints.ContainsKey(angle))
				{
					PointF point = ComputeArcVertex(chartData, centerY, distance, offsetY * bottomScale, 2);
					point.Y += depth;
					bottomPoints.Add(angle, point);
				}
			}
		}
		DrawBandOutline(context, dataPoint, topPoints, bottomPoints, depth);
	}

	/// <summary>
	/// Returns one point on the top edge at any angle in degrees. halfHeight is the vertical
	/// radius, scaled by the sine of the angle as in DrawArcBand.
	/// Angles from 180 to 360 inclusive fall on the half that DrawArcBand stores under 360-angle.
	/// </summary>
	private static PointF ComputeArcPoint(RenderContext context, DataPoint dataPoint, ChartModel2 chartData, float left, float width, float halfHeight, float centerY, float depth, float bottomScale, float topScale, double angle)
	{
		float centerX = chartData.msh().fly();
		float middle = left + width / 2f;
		double radians = angle * Math.PI / 180.0;
		// halfHeight is overwritten with its sine-scaled value, which is negative for angles
		// between 180 and 360; angle 270 gives sine -1 and cosine 0, so edgeX equals middle.
		halfHeight = (float)(halfHeight * Math.Sin(radians));
		float edgeX = (float)(middle + width * topScale / 2f * Math.Cos(radians));
		float distance;
		if (edgeX <= centerX)
		{
			distance = 2f * (centerX - edgeX);
			// Angles from 180 to 360 use codes 0 and 1, matching DrawArcBand's 360 - angle keys,
			// including key 180; all other angles, negatives and values above 360 included, use
			// codes 3 and 2.
			if (angle >= 180.0 && angle <= 360.0)
			{
				return ComputeArcVertex(chartData, centerY, distance, halfHeight * topScale, 0);
			}
			return ComputeArcVertex(chartData, centerY, distance, halfHeight * topScale, 3);
		}
		distance = 2f * (edgeX - centerX);
		if (angle >= 180.0 && angle <= 360.0)
		{
			return ComputeArcVertex(chartData, centerY, distance, halfHeight * topScale, 1);
		}
		return ComputeArcVertex(chartData, centerY, distance, halfHeight * topScale, 2);
	}
}

/*
 * Draws one chart element as a three-dimensional elliptical band. DrawBranch samples a top ring
 * and a bottom ring of points, keyed by whole degrees, through ComputeArcPoint, and passes both
 * tables to DrawBranchOutline. DrawBranchOutline fills the side wall as shaded slices when depth
 * is nonzero. It then fills and outlines one face, chosen by the model's elevation and the sign of
 * depth, and joins the rings at their edge points. ComputeBranchPoint returns a single top-ring
 * point for any angle, using the same selector rules as the tables.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct ChartLayout2
{
	/// <summary>
	/// Both tables end up with the integer keys 0 through 360, which is 361 entries, and
	/// DrawBranchOutline's curve loop depends on exactly that key set.
	/// </summary>
	private static void DrawBranch(RenderContext2 context, DataPoint3 point, ChartModel4 model, float left, float width, float radiusY, float offset, float depth, float bottomScale, float topScale)
	{
		float centerX;
		float center;
		double radians;
		float height;
		float x;
		float distance;
		int angle;
		Hashtable topPoints;
		Hashtable bottomPoints;
		PointF pointF;
		// Distances are measured from the center of the model's bounds, not from this element's
		// own center, so the element's left and width move its points relative to the chart
		// center.
		centerX = model.GetBounds().GetCenterX();
		point.GetSeries().EnsureLayout();
		topPoints = new Hashtable();
		bottomPoints = new Hashtable();
		center = left + width / 2f;
		// Sweeping only 0 to 180 covers the full ring, because each angle writes key angle and key
		// 360-angle with the same sine height. At 0 this gives keys 0 and 360. At 180 both keys
		// are 180, so ContainsKey skips the second add; Hashtable.Add would otherwise throw on the
		// duplicate key.
		for (angle = 0; angle <= 180; angle++)
		{
			radians = (double)angle * Math.PI / 180.0;
			height = (float)(radiusY * Math.Sin(radians));
			// Example: left 60, width 80, topScale 1, and a bounds center of 100 give center 100.
			// At 60 degrees, cos is 0.5, so x = 100 + 40 * 0.5 = 120 and distance = 2 * (120 -
			// 100) = 40.
			x = (float)(center + width * topScale / 2f * Math.Cos(radians));
			if (x > centerX)
			{
				// The distance is kept non-negative, and the side of centerX is passed instead as
				// the selector: 1 or 2 on the right, 0 or 3 on the left.
				distance = 2f * (x - centerX);
				if (!topPoints.ContainsKey(360 - angle))
				{
					topPoints.Add(360 - angle, ComputeArcPoint(model, offset, distance, height * topScale, 1));
				}
				if (!topPoints.ContainsKey(angle))
				{
					topPoints.Add(angle, ComputeArcPoint(model, offset, distance, height * topScale, 2));
				}
			}
			else
			{
				distance = 2f * (centerX - x);
				if (!topPoints.ContainsKey(360 - angle))
				{
					topPoints.Add(360 - angle, ComputeArcPoint(model, offset, distance, height * topScale, 0));
				}
				if (!topPoints.ContainsKey(angle))
				{
					topPoints.Add(angle, ComputeArcPoint(model, offset, distance, height * topScale, 3));
				}
			}
			// The bottom ring scales both width and height by bottomScale, and each point is then
			// moved down by depth. A negative depth moves it up.
			x = (float)(center + width * bottomScale / 2f * Math.Cos(radians));
			if (x > centerX)
			{
				distance = 2f * (x - centerX);
				if (!bottomPoints.ContainsKey(360 - angle))
				{
					pointF = ComputeArcPoint(model, offset, distance, height * bottomScale, 1);
					pointF.Y += depth;
					bottomPoints.Add(360 - angle, pointF);
				}
				if (!bottomPoints.ContainsKey(angle))
				{
					pointF = ComputeArcPoint(model, offset, distance, height * bottomScale, 2);
					pointF.Y += depth;
					bottomPoints.Add(angle, pointF);
				}
			}
			else
			{
				distance = 2f * (centerX - x);
				if (!bottomPoints.ContainsKey(360 - angle))
				{
					pointF = ComputeArcPoint(model, offset, distance, height * bottomScale, 0);
					pointF.Y += depth;
					bottomPoints.Add(360 - angle, pointF);
				}
				if (!bottomPoints.ContainsKey(angle))
				{
					pointF = ComputeArcPoint(model, offset, distance, height * bottomScale, 3);
					pointF.Y += depth;
					bottomPoints.Add(angle, pointF);
				}
			}
		}
		DrawBranchOutline(context, point, topPoints, bottomPoints, depth);
	}

	/// <summary>
	/// Unlike DrawBranch, this accepts a fractional angle and computes only the top ring. Angles
	/// from 180 to 360 inclusive take the selectors DrawBranch uses for keys 360-angle, and other
	/// angles take those used for keys angle. That keeps 180 consistent, because DrawBranch stores
	/// key 180 through its 360-angle branch.
	/// </summary>
	private static PointF ComputeBranchPoint(RenderContext2 context, DataPoint3 point, ChartModel4 model, float left, float width, float radiusY, float offset, float depth, float bottomScale, float topScale, double angle)
	{
		float value;
		float centerX;
		float center;
		double radians;
		float x;
		centerX = model.GetBounds().GetCenterX();
		center = left + width / 2f;
		radians = angle * Math.PI / 180.0;
		// The radiusY parameter is scaled by the sine of the angle, as in DrawBranch.
		radiusY = (float)(radiusY * Math.Sin(radians));
		x = (float)(center + width * topScale / 2f * Math.Cos(radians));
		if (x > centerX)
		{
			value = 2f * (x - centerX);
			if (angle >= 180.0 && angle <= 360.0)
			{
				return ComputeArcPoint(model, offset, value, radiusY * topScale, 1);
			}
			return ComputeArcPoint(model, offset, value, radiusY * topScale, 2);
		}
		value = 2f * (centerX - x);
		if (angle >= 180.0 && angle <= 360.0)
		{
			return ComputeArcPoint(model, offset, value, radiusY * topScale, 0);
		}
		return ComputeArcPoint(model, offset, value, radiusY * topScale, 3);
	}

	private static void DrawBranchOutline(RenderContext2 context, DataPoint3 point, Hashtable topPoints, Hashtable bottomPoints, float depth)
	{
		ChartModel4 model;
		BrushModel brushModel;
		int startAngle;
		PointF topEdgeA;
		PointF topEdgeB;
		PointF bottomEdgeA;
		PointF bottomEdgeB;
		int firstIndex;
		int lastIndex;
		int bottomFirstIndex;
		int bottomLastIndex;
		int halfTurn;
		int fullTurn;
		float shade;
		float step;
		float angle;
		float relative;
		float sweep;
		int index;
		int endIndex;
		int count;
		int i;
		PointF topStart;
		PointF bottomStart;
		PointF topEnd;
		PointF bottomEnd;
		GraphicsPath path;
		PointF[] topArc;
		PointF[] bottomArc;
		Brush brush;
		Pen pen;
		GraphicsPath topPath;
		GraphicsPath bottomPath;
		PointF[] topCurve;
		PointF[] bottomCurve;
		int elevation;
		point.GetSeries().EnsureLayout();
		model = point.GetChartModel();
		brushModel = point.GetBrushModel();
		startAngle = model.GetStartAngle();
		// The edge points and index pairs from FindExtremePoints serve as corners of the first and
		// last wall slices, as the ends of the joining lines, and as the range handed to
		// DrawCurveFromTable.
		FindExtremePoints(topPoints, out topEdgeA, out topEdgeB, out firstIndex, out lastIndex);
		FindExtremePoints(bottomPoints, out bottomEdgeA, out bottomEdgeB, out bottomFirstIndex, out bottomLastIndex);
		if (depth != 0f)
		{
			halfTurn = 180;
			fullTurn = 360;
			shade = 0.5f;
			step = 7.5f;
			// The wall is drawn over a half turn, from 180 + startAngle to 360 + startAngle.
			angle = halfTurn + startAngle;
			while (angle <= fullTurn + startAngle)
			{
				// The cast to int matters because the keys are boxed ints, and a boxed float key
				// would never match them. A missing key returns null, and unboxing null throws.
				index = (int)(angle % 360f);
				topStart = (PointF)topPoints[index];
				bottomStart = (PointF)bottomPoints[index];
				// The first slice starts at the edge point rather than at the table entry, so the
				// wall meets the side edge exactly.
				if (angle == halfTurn + startAngle)
				{
					topStart = topEdgeB;
					bottomStart = bottomEdgeB;
				}
				sweep = step;
				relative = angle - halfTurn;
				// When the relative angle lands exactly on one of these listed values, the slice
				// spans 15 degrees instead of 7.5.
				if ((relative == 45f && startAngle <= 30)
					|| (relative == 135f && startAngle > 30)
					|| relative == 90f
					|| relative == 180f
					|| (relative == 225f && startAngle > 120)
					|| relative == 270f
					|| (relative == 315f && startAngle > 210)
					|| relative == 360f
					|| (relative == 405f && startAngle > 300)
					|| relative == 450f)
				{
					sweep = 2f * step;
				}
				// The first slice is shortened to align later slices to multiples of 7.5. Example:
				// startAngle 10 gives a sweep of 7.5 - 10 % 7.5 = 5, so slices run 190 to 195,
				// then 195 to 202.5, and so on.
				if (angle == halfTurn + startAngle)
				{
					sweep = step - startAngle % step;
				}
				// A sweep that overshoots the end is clamped, and a slice reaching the end closes
				// on edge point A.
				if (angle + sweep > fullTurn + startAngle)
				{
					endIndex = (fullTurn + startAngle) % 360;
				}
				else
				{
					endIndex = (int)((angle + sweep) % 360f);
				}
				topEnd = (PointF)topPoints[endIndex];
				bottomEnd = (PointF)bottomPoints[endIndex];
				if (angle + sweep >= fullTurn + startAngle)
				{
					topEnd = topEdgeA;
					bottomEnd = bottomEdgeA;
				}
				path = new GraphicsPath();
				topArc = new PointF[(int)sweep + 1];
				count = 0;
				for (i = (int)angle; i <= (int)angle + (int)sweep; i++)
				{
					topArc[count] = (PointF)topPoints[i % 360];
					count++;
				}
				// Each slice is the quadrilateral top start, top end, bottom end, bottom start,
				// closed back to top start.
				path.AddLine(topStart, topEnd);
				path.AddLine(topEnd, bottomEnd);
				bottomArc = new PointF[(int)sweep + 1];
				count = 0;
				for (i = (int)angle + (int)sweep; i >= (int)angle; i--)
				{
					bottomArc[count] = (PointF)bottomPoints[i % 360];
					count++;
				}
				path.AddLine(bottomEnd, bottomStart);
				path.AddLine(bottomStart, topStart);
				// Shade ramps linearly with the relative angle within a bucket chosen by
				// startAngle. Example, startAngle 0: relative 0 gives 0.75 and relative 30 gives
				// about 0.917. Relative 45 gives 1.0, which is then nudged below 1, and relative
				// 180 gives 0.625.
				if (startAngle >= 0 && startAngle <= 30)
				{
					if (relative < 45f)
					{
						shade = 0.75f + 0.5f * (relative / 90f);
					}
					else
					{
						shade = 1.125f - 0.5f * (relative / 180f);
					}
				}
				else if (startAngle > 30 && startAngle <= 120)
				{
					if (relative < 135f)
					{
						shade = 0.625f + 0.5f * (relative / 180f);
					}
					else
					{
						shade = 1.375f - 0.5f * (relative / 180f);
					}
				}
				else if (startAngle > 120 && startAngle <= 210)
				{
					if (relative < 225f)
					{
						shade = 0.625f + 0.5f * ((relative - 90f) / 180f);
					}
					else
					{
						shade = 1.375f - 0.5f * ((relative - 90f) / 180f);
					}
				}
				else if (startAngle > 210 && startAngle <= 300)
				{
					if (relative < 315f)
					{
						shade = 0.625f + 0.5f * ((relative - 180f) / 180f);
					}
					else
					{
						shade = 1.375f - 0.5f * ((relative - 180f) / 180f);
					}
				}
				else if (startAngle > 300 && startAngle <= 360)
				{
					if (relative < 405f)
					{
						shade = 0.625f + 0.5f * ((relative - 270f) / 180f);
					}
					else
					{
						shade = 1.375f - 0.5f * ((relative - 270f) / 180f);
					}
				}
				// A shade of exactly 1 is lowered slightly before the brush is built.
				if (shade == 1f)
				{
					shade -= 0.011111111f;
				}
				// A new brush is created for each slice and disposed right after the fill.
				brush = BrushFactory.CreateShadedBrush(brushModel, PathConverter.GetBounds(path), shade);
				try
				{
					context.FillPath(brush, path);
				}
				finally
				{
					if (brush != null)
					{
						((IDisposable)brush).Dispose();
					}
				}
				angle += sweep;
			}
		}
		pen = LineRenderer.CreatePen(point.GetBorder());
		try
		{
			topPath = new GraphicsPath();
			bottomPath = new GraphicsPath();
			// Both arrays are sized from the top table and filled for keys 0 to 360. Either table
			// holding anything other than those 361 keys throws here.
			topCurve = new PointF[topPoints.Count];
			bottomCurve = new PointF[topPoints.Count];
			for (i = 0; i <= 360; i++)
			{
				topCurve[i] = (PointF)topPoints[i];
				bottomCurve[i] = (PointF)bottomPoints[i];
			}
			topPath.AddCurve(topCurve);
			bottomPath.AddCurve(bottomCurve);
			// A positive elevation with negative depth fills the bottom face. With positive depth
			// it fills the top face, and it then draws part of the other ring between the extreme
			// indices.
			elevation = model.GetElevation();
			if (elevation > 0)
			{
				if (depth < 0f)
				{
					// Brush bounds come from bottomPath in every branch, even where topPath is the
					// one being filled.
					brush = BrushFactory.CreateShadedBrush(brushModel, PathConverter.GetBounds(bottomPath), 0.7f);
					try
					{
						context.FillPath(brush, bottomPath);
					}
					finally
					{
						if (brush != null)
						{
							((IDisposable)brush).Dispose();
						}
					}
					context.DrawPath(pen, bottomPath);
					DrawCurveFromTable(context, firstIndex, lastIndex, topPoints, pen);
				}
				else if (depth > 0f)
				{
					brush = BrushFactory.CreateShadedBrush(brushModel, PathConverter.GetBounds(bottomPath), 0f);
					try
					{
						context.FillPath(brush, topPath);
					}
					finally
					{
						if (brush != null)
						{
							((IDisposable)brush).Dispose();
						}
					}
					context.DrawPath(pen, topPath);
					DrawCurveFromTable(context, firstIndex, lastIndex, bottomPoints, pen);
				}
				else
				{
					brush = BrushFactory.CreateShadedBrush(brushModel, PathConverter.GetBounds(bottomPath), 0.7f);
					try
					{
						context.FillPath(brush, topPath);
					}
					finally
					{
						if (brush != null)
						{
							((IDisposable)brush).Dispose();
						}
					}
					context.DrawPath(pen, topPath);
				}
			}
			else if (elevation >= 0)
			{
				// At zero elevation no face is filled; only a straight line joining the two edge
				// points is drawn on each ring.
				context.DrawLine(pen, topEdgeB.X, topEdgeB.Y, topEdgeA.X, topEdgeA.Y);
				context.DrawLine(pen, bottomEdgeB.X, bottomEdgeB.Y, bottomEdgeA.X, bottomEdgeA.Y);
			}
			else if (depth < 0f)
			{
				// A negative elevation reverses the positive case: negative depth fills the top
				// face and traces part of the bottom ring, and positive depth does the opposite.
				brush = BrushFactory.CreateShadedBrush(brushModel, PathConverter.GetBounds(bottomPath), 0f);
				try
				{
					context.FillPath(brush, topPath);
				}
				finally
				{
					if (brush != null)
					{
						((IDisposable)brush).Dispose();
					}
				}
				context.DrawPath(pen, topPath);
				DrawCurveFromTable(context, firstIndex, lastIndex, bottomPoints, pen);
			}
			else if (depth > 0f)
			{
				brush = BrushFactory.CreateShadedBrush(brushModel, PathConverter.GetBounds(bottomPath), 0.7f);
				try
				{
					context.FillPath(brush, bottomPath);
				}
				finally
				{
					if (brush != null)
					{
						((IDisposable)brush).Dispose();
					}
				}
				context.DrawPath(pen, bottomPath);
				DrawCurveFromTable(context, firstIndex, lastIndex, topPoints, pen);
			}
			else
			{
				brush = BrushFactory.CreateShadedBrush(brushModel, PathConverter.GetBounds(bottomPath), 0f);
				try
				{
					context.FillPath(brush, topPath);
				}
				finally
				{
					if (brush != null)
					{
						((IDisposable)brush).Dispose();
					}
				}
				context.DrawPath(pen, topPath);
			}
			// The two lines drawn here connect the top and bottom rings at both edge points,
			// closing the sides of the band.
			if (depth != 0f)
			{
				context.DrawLine(pen, topEdgeB.X, topEdgeB.Y, bottomEdgeB.X, bottomEdgeB.Y);
				context.DrawLine(pen, topEdgeA.X, topEdgeA.Y, bottomEdgeA.X, bottomEdgeA.Y);
			}
		}
		finally
		{
			if (pen != null)
			{
				((IDisposable)pen).Dispose();
			}
		}
	}
}

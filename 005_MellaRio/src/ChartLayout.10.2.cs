/*
 * Draws a 3D cylinder for one data point. It samples the top and base ellipses at every whole
 * degree into Hashtables keyed 0 to 360, then finds each ellipse's highest and lowest points. It
 * fills the side as a strip of shaded quadrilaterals, then outlines the ends and joins them with
 * two edge lines. Both tables and their extremes must exist before the side and outline passes,
 * which read them by key.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct ChartLayout
{
	private static void DrawCylinder(RenderContext context, DataPoint3 point, ChartModel2 model, float left, float width, float radius, float top, float depth, float baseScale, float topScale)
	{
		ColorSource fill = point.GetFill();
		float topY = top;
		float centerY = model.GetBounds().GetCenterY();
		Hashtable topPoints = new Hashtable();
		Hashtable basePoints = new Hashtable();
		float center = left - width / 2f;
		// Each i from 0 to 90 is mirrored into four keys, so after the loop both tables hold
		// exactly the keys 0 to 360, which is 361 entries.
		for (int i = 0; i <= 90; i++)
		{
			double angle = (double)i * Math.PI / 180.0;
			float offset = (float)(radius * topScale * Math.Cos(angle));
			float nearX = (float)(center - width * topScale / 2f * Math.Sin(angle));
			float farX = (float)(center + width * topScale / 2f * Math.Sin(angle));
			// above is true when the ellipse's Y is greater than the model's center Y; height is
			// twice the distance from that center either way.
			bool above = !(topY <= centerY);
			float height = above ? 2f * (topY - centerY) : 2f * (centerY - topY);
			AddEllipsePoints(topPoints, model, i, nearX, farX, height, offset, above);

			// The base ellipse sits depth below the top and is sized by baseScale instead of
			// topScale.
			float baseY = topY + depth;
			float baseOffset = (float)(radius * baseScale * Math.Cos(angle));
			nearX = (float)(center - width * baseScale / 2f * Math.Sin(angle));
			farX = (float)(center + width * baseScale / 2f * Math.Sin(angle));
			above = !(baseY <= centerY);
			height = above ? 2f * (baseY - centerY) : 2f * (centerY - baseY);
			AddEllipsePoints(basePoints, model, i, nearX, farX, height, baseOffset, above);
		}
		PointF topMaxY;
		PointF topMinY;
		int topMaxYKey;
		int topMinYKey;
		FindExtremes(topPoints, out topMaxY, out topMinY, out topMaxYKey, out topMinYKey);
		PointF baseMaxY;
		PointF baseMinY;
		int baseMaxYKey;
		int baseMinYKey;
		FindExtremes(basePoints, out baseMaxY, out baseMinY, out baseMaxYKey, out baseMinYKey);
		if (depth != 0f)
		{
			int startAngle = 90;
			int endAngle = 270;
			int rotation = model.GetRotation();
			float step = 7.5f;
			float current = startAngle - rotation;
			while (current <= endAngle - rotation)
			{
				// Wraps any angle into 0..359; with rotation 100 the first current is -10, which
				// maps to key 350.
				int index = ((int)(current % 360f) + 360) % 360;
				PointF topStart = (PointF)topPoints[index];
				PointF baseStart = (PointF)basePoints[index];
				// The first face starts at the lowest-Y points rather than the table entry, so the
				// side begins exactly at the ellipse's extreme.
				if (current == startAngle - rotation)
				{
					topStart = topMinY;
					baseStart = baseMinY;
				}
				float sweep = step;
				if ((current - startAngle == 30f && rotation <= 30) || current - startAngle == 75f || (current - startAngle == 120f && rotation > 30))
				{
					sweep = 2f * step;
				}
				// When rotation is not a multiple of 7.5 the first sweep is shortened to realign
				// the walk; rotation 10 starts at 80 with sweep 2.5, so the next face begins at
				// 82.5.
				if (current == startAngle - rotation && rotation % step != 0f)
				{
					sweep = rotation % step;
				}
				int endIndex = (current + sweep > endAngle - rotation) ? (((endAngle - rotation) % 360 + 360) % 360) : (((int)((current + sweep) % 360f) + 360) % 360);
				PointF topEnd = (PointF)topPoints[endIndex];
				PointF baseEnd = (PointF)basePoints[endIndex];
				// The last face is clipped to end at the highest-Y points.
				if (current + sweep >= endAngle - rotation)
				{
					topEnd = topMaxY;
					baseEnd = baseMaxY;
				}
				GraphicsPath face = new GraphicsPath();
				face.AddLine(topStart, topEnd);
				face.AddLine(topEnd, baseEnd);
				face.AddLine(baseEnd, baseStart);
				face.AddLine(baseStart, topStart);
				float delta = current - startAngle;
				float brightness;
				// Brightness rises linearly to a peak of 1 and then falls: outside rotation 0..30
				// it goes from 0.667 at delta 0 to 1 at delta 120; otherwise it peaks at delta 30.
				if (rotation < 0 || rotation > 30)
				{
					brightness = (delta <= 120f) ? (0.6666667f + 0.5f * (delta / 180f)) : (1.3333334f - 0.5f * (delta / 180f));
				}
				else
				{
					brightness = (delta <= 30f) ? (0.9166667f + 0.5f * (delta / 180f)) : (1.0833334f - 0.5f * (delta / 180f));
				}
				// An exact 1 is lowered to about 0.989 before it is passed to CreateBrush.
				if (brightness == 1f)
				{
					brightness -= 0.011111111f;
				}
				using (Brush brush = BrushPainter.CreateBrush(fill, PathBounds.GetBounds(face), brightness))
				{
					context.FillPath(brush, face);
				}
				// The two additions together advance current by sweep.
				current += sweep - step;
				current += step;
			}
		}
		using (Pen pen = PenFactory.CreatePen(point.GetBorder()))
		{
			PointF[] topCurve = new PointF[topPoints.Count];
			PointF[] baseCurve = new PointF[basePoints.Count];
			// Copying by key puts the points in angle order, because Hashtable enumeration order
			// is not defined and AddCurve needs them in sequence.
			for (int key = 0; key <= 360; key++)
			{
				topCurve[key] = (PointF)topPoints[key];
				baseCurve[key] = (PointF)basePoints[key];
			}
			GraphicsPath topPath = new GraphicsPath();
			topPath.AddCurve(topCurve);
			GraphicsPath basePath = new GraphicsPath();
			basePath.AddCurve(baseCurve);
			// At zero elevation each ellipse is drawn as a straight line between its extreme
			// points.
			if (model.GetElevation() == 0)
			{
				context.DrawLine(pen, topMinY.X, topMinY.Y, topMaxY.X, topMaxY.Y);
				context.DrawLine(pen, baseMinY.X, baseMinY.Y, baseMaxY.X, baseMaxY.Y);
			}
			else if (depth > 0f)
			{
				// With positive depth the base ellipse is filled at brightness 0.7 and outlined,
				// and only a partial arc of the top is drawn.
				using (Brush brush = BrushPainter.CreateBrush(fill, PathBounds.GetBounds(basePath), 0.7f))
				{
					context.FillPath(brush, basePath);
				}
				context.DrawPath(pen, basePath);
				ChartRenderer2.DrawCurve(context, topMaxYKey, topMinYKey, topPoints, pen);
			}
			else if (depth < 0f)
			{
				// With negative depth the top ellipse is filled and outlined instead, and an arc
				// is drawn over the base points.
				using (Brush brush = BrushPainter.CreateBrush(fill, PathBounds.GetBounds(basePath), 0f))
				{
					context.FillPath(brush, topPath);
				}
				context.DrawPath(pen, topPath);
				ChartRenderer2.DrawCurve(context, topMaxYKey, topMinYKey, basePoints, pen);
			}
			else
			{
				using (Brush brush = BrushPainter.CreateBrush(fill, PathBounds.GetBounds(basePath), 0.7f))
				{
					context.FillPath(brush, topPath);
				}
				context.DrawPath(pen, topPath);
			}
			if (depth != 0f)
			{
				// The side's outer edges join the matching extremes of the top and base ellipses.
				context.DrawLine(pen, topMinY.X, topMinY.Y, baseMinY.X, baseMinY.Y);
				context.DrawLine(pen, topMaxY.X, topMaxY.Y, baseMaxY.X, baseMaxY.Y);
			}
		}
	}

	private static void AddEllipsePoints(Hashtable points, ChartModel2 model, int degree, float nearX, float farX, float height, float offset, bool above)
	{
		int sideMode = above ? 1 : 0;
		int endMode = above ? 2 : 3;
		// Angles 0 and 90 produce duplicate keys such as 180 and 270, and Hashtable.Add throws on
		// a duplicate, so the first value stored for a key is kept.
		if (!points.ContainsKey(180 - degree))
		{
			points.Add(180 - degree, ChartRenderer2.GetLabelCorner(model, nearX, height, offset, sideMode));
		}
		if (!points.ContainsKey(180 + degree))
		{
			points.Add(180 + degree, ChartRenderer2.GetLabelCorner(model, farX, height, offset, sideMode));
		}
		if (!points.ContainsKey(degree))
		{
			points.Add(degree, ChartRenderer2.GetLabelCorner(model, nearX, height, offset, endMode));
		}
		if (!points.ContainsKey(360 - degree))
		{
			points.Add(360 - degree, ChartRenderer2.GetLabelCorner(model, farX, height, offset, endMode));
		}
	}

	private static void FindExtremes(Hashtable points, out PointF maxYPoint, out PointF minYPoint, out int maxYKey, out int minYKey)
	{
		maxYPoint = PointF.Empty;
		minYPoint = PointF.Empty;
		maxYKey = 0;
		minYKey = 0;
		foreach (DictionaryEntry item in points)
		{
			PointF pointF = (PointF)item.Value;
			// PointF.Empty marks "not yet set", so the first entry always initialises both
			// extremes.
			if (maxYPoint == PointF.Empty || pointF.Y > maxYPoint.Y)
			{
				maxYPoint = pointF;
				maxYKey = (int)item.Key;
			}
			if (minYPoint == PointF.Empty || pointF.Y < minYPoint.Y)
			{
				minYPoint = pointF;
				minYKey = (int)item.Key;
			}
		}
	}
}

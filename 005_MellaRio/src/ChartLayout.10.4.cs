/*
 * Draws an elliptical plot from two sampled outlines centred depth/2 above bottom, an outer one
 * scaled by outerScale and an inner one scaled by innerScale. DrawPolarPlot first fills one
 * Hashtable per outline with a point for every degree, then uses FindExtremes to find the points
 * of largest and smallest Y in each. When shift is nonzero it shades the band between the outlines
 * in strips. Finally it fills and strokes the curves with a pen from element.GetAxis().
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct ChartLayout
{
	private static void DrawPolarPlot(RenderContext2 context, ChartElement2 element, SeriesSource series, float bottom, float depth, float radius, float level, float shift, float innerScale, float outerScale)
	{
		BackgroundData background = element.GetLayout();
		float baseLevel = series.pcm().ᜍ();
		Hashtable outerPoints = new Hashtable();
		Hashtable innerPoints = new Hashtable();
		float middle = bottom - depth / 2f;

		// Only 0..90 degrees are sampled, and each point is mirrored into keys 180−a, 180+a, a and
		// 360−a, so each table ends with exactly the 361 keys 0..360. The ContainsKey guards skip
		// keys already filled, since Hashtable.Add throws on a duplicate: a=0 hits 180 twice, and
		// a=90 hits 90 and 270 twice.
		for (int angle = 0; angle <= 90; angle++)
		{
			double radians = angle * Math.PI / 180d;
			float outerX = (float)(radius * outerScale * Math.Cos(radians));
			float upper = (float)(middle - depth * outerScale / 2f * Math.Sin(radians));
			float lower = (float)(middle + depth * outerScale / 2f * Math.Sin(radians));
			// span is twice the distance between level and baseLevel; the last argument is 0 for
			// keys 180±a and 3 for a and 360−a at or below baseLevel, and 1 or 2 above it.
			float span;
			if (level <= baseLevel)
			{
				span = 2f * (baseLevel - level);
				if (!outerPoints.ContainsKey(180 - angle))
				{
					outerPoints.Add(180 - angle, CurvePoints.ᜀ(series, upper, span, outerX, 0));
				}
				if (!outerPoints.ContainsKey(180 + angle))
				{
					outerPoints.Add(180 + angle, CurvePoints.ᜀ(series, lower, span, outerX, 0));
				}
				if (!outerPoints.ContainsKey(angle))
				{
					outerPoints.Add(angle, CurvePoints.ᜀ(series, upper, span, outerX, 3));
				}
				if (!outerPoints.ContainsKey(360 - angle))
				{
					outerPoints.Add(360 - angle, CurvePoints.ᜀ(series, lower, span, outerX, 3));
				}
			}
			else
			{
				span = 2f * (level - baseLevel);
				if (!outerPoints.ContainsKey(180 - angle))
				{
					outerPoints.Add(180 - angle, CurvePoints.ᜀ(series, upper, span, outerX, 1));
				}
				if (!outerPoints.ContainsKey(180 + angle))
				{
					outerPoints.Add(180 + angle, CurvePoints.ᜀ(series, lower, span, outerX, 1));
				}
				if (!outerPoints.ContainsKey(angle))
				{
					outerPoints.Add(angle, CurvePoints.ᜀ(series, upper, span, outerX, 2));
				}
				if (!outerPoints.ContainsKey(360 - angle))
				{
					outerPoints.Add(360 - angle, CurvePoints.ᜀ(series, lower, span, outerX, 2));
				}
			}

			// The inner outline repeats the construction at level + shift, so its span is measured
			// from a shifted level.
			float innerLevel = level + shift;
			float innerX = (float)(radius * innerScale * Math.Cos(radians));
			upper = (float)(middle - depth * innerScale / 2f * Math.Sin(radians));
			lower = (float)(middle + depth * innerScale / 2f * Math.Sin(radians));
			if (innerLevel <= baseLevel)
			{
				span = 2f * (baseLevel - innerLevel);
				if (!innerPoints.ContainsKey(180 - angle))
				{
					innerPoints.Add(180 - angle, CurvePoints.ᜀ(series, upper, span, innerX, 0));
				}
				if (!innerPoints.ContainsKey(180 + angle))
				{
					innerPoints.Add(180 + angle, CurvePoints.ᜀ(series, lower, span, innerX, 0));
				}
				if (!innerPoints.ContainsKey(angle))
				{
					innerPoints.Add(angle, CurvePoints.ᜀ(series, upper, span, innerX, 3));
				}
				if (!innerPoints.ContainsKey(360 - angle))
				{
					innerPoints.Add(360 - angle, CurvePoints.ᜀ(series, lower, span, innerX, 3));
				}
			}
			else
			{
				span = 2f * (innerLevel - baseLevel);
				if (!innerPoints.ContainsKey(180 - angle))
				{
					innerPoints.Add(180 - angle, CurvePoints.ᜀ(series, upper, span, innerX, 1));
				}
				if (!innerPoints.ContainsKey(180 + angle))
				{
					innerPoints.Add(180 + angle, CurvePoints.ᜀ(series, lower, span, innerX, 1));
				}
				if (!innerPoints.ContainsKey(angle))
				{
					innerPoints.Add(angle, CurvePoints.ᜀ(series, upper, span, innerX, 2));
				}
				if (!innerPoints.ContainsKey(360 - angle))
				{
					innerPoints.Add(360 - angle, CurvePoints.ᜀ(series, lower, span, innerX, 2));
				}
			}
		}

		PointF outerMax;
		PointF outerMin;
		int outerMaxKey;
		int outerMinKey;
		FindExtremes(outerPoints, out outerMax, out outerMin, out outerMaxKey, out outerMinKey);
		PointF innerMax;
		PointF innerMin;
		int innerMaxKey;
		int innerMinKey;
		FindExtremes(innerPoints, out innerMax, out innerMin, out innerMaxKey, out innerMinKey);

		if (shift != 0f)
		{
			int firstAngle = 90;
			int lastAngle = 270;
			int rotation = series.__n844e20388dd97f9e974f1348();
			float step = 7.5f;
			// Walks 90..270 shifted by rotation in 7.5-degree steps. startIndex wraps a current
			// below zero into 0..359 so that it is a valid key.
			float current = firstAngle - rotation;
			while (current <= lastAngle - rotation)
			{
				int startIndex = ((int)(current % 360f) + 360) % 360;
				PointF outerStart = (PointF)outerPoints[startIndex];
				PointF innerStart = (PointF)innerPoints[startIndex];
				// The first strip starts on the smallest-Y points and the strip reaching lastAngle
				// − rotation ends on the largest-Y points, so the band runs exactly between the
				// extremes.
				if (current == firstAngle - rotation)
				{
					outerStart = outerMin;
					innerStart = innerMin;
				}

				// Most strips cover 7.5 degrees, but the strip starting 75 degrees past 90, or 30
				// past when rotation ≤ 30, or 120 past when rotation > 30, covers 15.
				float sweep = step;
				if ((current - firstAngle == 30f && rotation <= 30) || current - firstAngle == 75f || (current - firstAngle == 120f && rotation > 30))
				{
					sweep = 2f * step;
				}
				// A rotation not divisible by 7.5 shortens the first strip to the remainder:
				// rotation 10 gives a 2.5-degree strip from 80 to 82.5, after which strips land on
				// multiples of 7.5.
				if (current == firstAngle - rotation && rotation % step != 0f)
				{
					sweep = rotation % step;
				}

				int endIndex = current + sweep > lastAngle - rotation ? ((lastAngle - rotation) % 360 + 360) % 360 : ((int)((current + sweep) % 360f) + 360) % 360;
				PointF outerEnd = (PointF)outerPoints[endIndex];
				PointF innerEnd = (PointF)innerPoints[endIndex];
				if (current + sweep >= lastAngle - rotation)
				{
					outerEnd = outerMax;
					innerEnd = innerMax;
				}

				GraphicsPath path = new GraphicsPath();
				path.AddLine(outerStart, outerEnd);
				path.AddLine(outerEnd, innerEnd);
				path.AddLine(innerEnd, innerStart);
				path.AddLine(innerStart, outerStart);

				// Shade rises linearly with the offset from 90 and then falls: for rotation 0,
				// offset 0 gives 0.9167, offset 30 gives 1.0 and offset 180 gives 0.5833; outside
				// 0..30 the peak of 1.0 moves to offset 120 (0.6667 + 0.3333).
				float shade;
				if (rotation < 0 || rotation > 30)
				{
					if (current - firstAngle <= 120f)
					{
						shade = 0.6666667f + 0.5f * ((current - firstAngle) / 180f);
					}
					else
					{
						shade = 1.3333334f - 0.5f * ((current - firstAngle) / 180f);
					}
				}
				else if (current - firstAngle <= 30f)
				{
					shade = 0.9166667f + 0.5f * ((current - firstAngle) / 180f);
				}
				else
				{
					shade = 1.0833334f - 0.5f * ((current - firstAngle) / 180f);
				}
				// A shade of exactly 1 is lowered by 1/90.
				if (shade == 1f)
				{
					shade -= 0.011111111f;
				}

				using (Brush brush = BrushFactory.ᜀ(background, sprự.ᜀ(path), shade))
				{
					context.ᜀ(brush, path);
				}
				current += sweep;
			}
		}

		using (Pen pen = LineDrawer.ᜀ(element.GetAxis()))
		{
			// The index loop depends on each table holding keys 0..360. Keys 0 and 360 are built
			// from the same arguments, since sin 0 is 0, so the open curve from AddCurve ends
			// where it began.
			PointF[] outerCurve = new PointF[outerPoints.Count];
			PointF[] innerCurve = new PointF[innerPoints.Count];
			for (int index = 0; index <= 360; index++)
			{
				outerCurve[index] = (PointF)outerPoints[index];
				innerCurve[index] = (PointF)innerPoints[index];
			}
			GraphicsPath outerPath = new GraphicsPath();
			outerPath.AddCurve(outerCurve);
			GraphicsPath innerPath = new GraphicsPath();
			innerPath.AddCurve(innerCurve);

			// When this value is 0, only chords between the extreme points are drawn. Otherwise a
			// positive shift fills and outlines the inner curve and passes the outer table with
			// its extreme keys to CurvePoints.ᜀ; a negative shift does the reverse with shade 0; a
			// zero shift fills and outlines the outer curve.
			if (series.__nb90eea43b1018d208bd0d121() == 0)
			{
				context.ᜁ(pen, outerMin.X, outerMin.Y, outerMax.X, outerMax.Y);
				context.ᜁ(pen, innerMin.X, innerMin.Y, innerMax.X, innerMax.Y);
			}
			else if (shift > 0f)
			{
				using (Brush brush = BrushFactory.ᜀ(background, sprự.ᜀ(innerPath), 0.7f))
				{
					context.ᜀ(brush, innerPath);
				}
				context.ᜀ(pen, innerPath);
				CurvePoints.ᜀ(context, outerMaxKey, outerMinKey, outerPoints, pen);
			}
			else if (shift < 0f)
			{
				using (Brush brush = BrushFactory.ᜀ(background, sprự.ᜀ(innerPath), 0f))
				{
					context.ᜀ(brush, outerPath);
				}
				context.ᜀ(pen, outerPath);
				CurvePoints.ᜀ(context, innerMaxKey, innerMinKey, innerPoints, pen);
			}
			else
			{
				using (Brush brush = BrushFactory.ᜀ(background, sprự.ᜀ(innerPath), 0.7f))
				{
					context.ᜀ(brush, outerPath);
				}
				context.ᜀ(pen, outerPath);
			}

			// These lines join the outer and inner extremes, closing both ends of the shaded band.
			if (shift != 0f)
			{
				context.ᜁ(pen, outerMin.X, outerMin.Y, innerMin.X, innerMin.Y);
				context.ᜁ(pen, outerMax.X, outerMax.Y, innerMax.X, innerMax.Y);
			}
		}
	}

	/// <summary>
	/// Returns the points of largest and smallest Y with their keys. PointF.Empty marks a result
	/// not yet set. Strict comparisons keep the first point met on a tie, so ties depend on
	/// Hashtable enumeration order. An empty table yields Empty points and keys 0.
	/// </summary>
	private static void FindExtremes(Hashtable points, out PointF maxPoint, out PointF minPoint, out int maxKey, out int minKey)
	{
		maxPoint = PointF.Empty;
		minPoint = PointF.Empty;
		maxKey = 0;
		minKey = 0;
		IDictionaryEnumerator enumerator = points.GetEnumerator();
		while (enumerator.MoveNext())
		{
			PointF point = (PointF)enumerator.Value;
			if (maxPoint == PointF.Empty || point.Y > maxPoint.Y)
			{
				maxPoint = point;
				maxKey = (int)enumerator.Key;
			}
			if (minPoint == PointF.Empty || point.Y < minPoint.Y)
			{
				minPoint = point;
				minKey = (int)enumerator.Key;
			}
		}
	}
}

/*
 * Draws one data point as a three-dimensional elliptical slab: a near face and a far face are each
 * sampled once per degree into a key-to-point table, and the far face is built from top shifted by
 * depth. FindExtremePoints picks the lowest- and highest-Y points of each table; these close the
 * ends of the side wall and the two connecting edges. The side wall is filled as shaded strips
 * joining the two faces over the rotated half from 90 to 270 degrees. After the wall, one face is
 * filled and outlined, or only min-to-max lines are drawn when the sheet style is 0.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct ChartLayout3
{
	private static void RenderArc(RenderContext context, DataPoint dataPoint, Worksheet3 sheet, float position, float height, float width, float top, float depth, float farScale,
		float nearScale)
	{
		ColorModel colorModel = dataPoint.GetColorModel();
		float baseline = sheet.GetPlotArea().GetMidline();
		Hashtable nearPoints = new Hashtable();
		Hashtable farPoints = new Hashtable();
		// Sampling starts at position minus half the height, so the ellipse sits above position.
		float centerY = position - height / 2f;

		// Each angle from 0 to 90 is mirrored into four keys, so both tables end up with keys 0
		// through 360, which is 361 entries. The two arrays below depend on that count.
		for (int angle = 0; angle <= 90; angle++)
		{
			double radians = angle * 3.141592653589793 / 180d;
			float nearX = (float)(width * nearScale * Math.Cos(radians));
			float upperY = (float)(centerY - height * nearScale / 2f * Math.Sin(radians));
			float lowerY = (float)(centerY + height * nearScale / 2f * Math.Sin(radians));
			float span;
			int sideQuadrant;
			int endQuadrant;
			// This choice depends only on top and the midline, not on the angle. When top is at or
			// above the midline it uses quadrants 0 and 3; otherwise it uses 1 and 2.
			if (top <= baseline)
			{
				span = 2f * (baseline - top);
				sideQuadrant = 0;
				endQuadrant = 3;
			}
			else
			{
				span = 2f * (top - baseline);
				sideQuadrant = 1;
				endQuadrant = 2;
			}
			// Mirrored keys coincide at angle 0 (180) and at angle 90 (90 and 270). Hashtable.Add
			// throws on a duplicate key, so each add checks for the key first.
			if (!nearPoints.ContainsKey(180 - angle))
			{
				nearPoints.Add(180 - angle, AnchorCalculator.Locate(sheet, upperY, span, nearX, sideQuadrant));
			}
			if (!nearPoints.ContainsKey(180 + angle))
			{
				nearPoints.Add(180 + angle, AnchorCalculator.Locate(sheet, lowerY, span, nearX, sideQuadrant));
			}
			if (!nearPoints.ContainsKey(angle))
			{
				nearPoints.Add(angle, AnchorCalculator.Locate(sheet, upperY, span, nearX, endQuadrant));
			}
			if (!nearPoints.ContainsKey(360 - angle))
			{
				nearPoints.Add(360 - angle, AnchorCalculator.Locate(sheet, lowerY, span, nearX, endQuadrant));
			}

			// The far face repeats the near face, using farScale and a top moved by depth.
			float shiftedTop = top + depth;
			float farX = (float)(width * farScale * Math.Cos(radians));
			upperY = (float)(centerY - height * farScale / 2f * Math.Sin(radians));
			lowerY = (float)(centerY + height * farScale / 2f * Math.Sin(radians));
			if (shiftedTop <= baseline)
			{
				span = 2f * (baseline - shiftedTop);
				sideQuadrant = 0;
				endQuadrant = 3;
			}
			else
			{
				span = 2f * (shiftedTop - baseline);
				sideQuadrant = 1;
				endQuadrant = 2;
			}
			if (!farPoints.ContainsKey(180 - angle))
			{
				farPoints.Add(180 - angle, AnchorCalculator.Locate(sheet, upperY, span, farX, sideQuadrant));
			}
			if (!farPoints.ContainsKey(180 + angle))
			{
				farPoints.Add(180 + angle, AnchorCalculator.Locate(sheet, lowerY, span, farX, sideQuadrant));
			}
			if (!farPoints.ContainsKey(angle))
			{
				farPoints.Add(angle, AnchorCalculator.Locate(sheet, upperY, span, farX, endQuadrant));
			}
			if (!farPoints.ContainsKey(360 - angle))
			{
				farPoints.Add(360 - angle, AnchorCalculator.Locate(sheet, lowerY, span, farX, endQuadrant));
			}
		}

		PointF nearMax;
		PointF nearMin;
		PointF farMax;
		PointF farMin;
		int nearMaxKey;
		int nearMinKey;
		int farMaxKey;
		int farMinKey;
		FindExtremePoints(nearPoints, out nearMax, out nearMin, out nearMaxKey, out nearMinKey);
		FindExtremePoints(farPoints, out farMax, out farMin, out farMaxKey, out farMinKey);

		// With zero depth the faces coincide, so no wall is drawn.
		if (depth != 0f)
		{
			int startAngle = 90;
			int endAngle = 270;
			int rotation = sheet.GetRotation();
			float step = 7.5f;
			float current = startAngle - rotation;
			while (current <= endAngle - rotation)
			{
				// This maps negative or large angles into 0 to 359, truncating fractions. For
				// rotation 100, current starts at -10 and the key is 350.
				int startKey = ((int)(current % 360f) + 360) % 360;
				PointF nearStart = (PointF)nearPoints[startKey];
				PointF farStart = (PointF)farPoints[startKey];
				// The first strip starts at the lowest-Y points instead of a sampled key.
				if (current == startAngle - rotation)
				{
					nearStart = nearMin;
					farStart = farMin;
				}
				float sweep = step;
				// These offsets from 90 take a double-width strip.
				if ((current - startAngle == 30f && rotation <= 30) || current - startAngle == 75f || (current - startAngle == 120f && rotation > 30))
				{
					sweep = 2f * step;
				}
				// A leading partial strip aligns the rest to multiples of 7.5. For rotation 10,
				// current starts at 80, the sweep is 2.5, and the next strip starts at 82.5.
				if (current == startAngle - rotation && rotation % step != 0f)
				{
					sweep = rotation % step;
				}
				int endKey;
				// The last strip is clamped to 270 minus rotation, and it ends at the highest-Y
				// points.
				if (current + sweep > endAngle - rotation)
				{
					endKey = ((endAngle - rotation) % 360 + 360) % 360;
				}
				else
				{
					endKey = ((int)((current + sweep) % 360f) + 360) % 360;
				}
				PointF nearEnd = (PointF)nearPoints[endKey];
				PointF farEnd = (PointF)farPoints[endKey];
				if (current + sweep >= endAngle - rotation)
				{
					nearEnd = nearMax;
					farEnd = farMax;
				}

				GraphicsPath wall = new GraphicsPath();
				wall.AddLine(nearStart, nearEnd);
				wall.AddLine(nearEnd, farEnd);
				wall.AddLine(farEnd, farStart);
				wall.AddLine(farStart, nearStart);

				float shade;
				// The shade rises linearly to 1.0 and then falls. The peak is at offset 120 when
				// rotation is outside 0 to 30, and at offset 30 otherwise. For rotation 0 the
				// first strip gets 0.9166667.
				if (rotation < 0 || rotation > 30)
				{
					if (current - startAngle <= 120f)
					{
						shade = 0.6666667f + 0.5f * ((current - startAngle) / 180f);
					}
					else
					{
						shade = 1.3333334f - 0.5f * ((current - startAngle) / 180f);
					}
				}
				else
				{
					if (current - startAngle <= 30f)
					{
						shade = 0.9166667f + 0.5f * ((current - startAngle) / 180f);
					}
					else
					{
						shade = 1.0833334f - 0.5f * ((current - startAngle) / 180f);
					}
				}
				// An exact 1.0 is lowered by 1/90.
				if (shade == 1f)
				{
					shade -= 0.011111111f;
				}
				colorModel.Fill(wall, shade);
				// Together these two steps advance current by sweep.
				current += sweep - step;
				current += step;
			}
		}

		LineFormat lineFormat = dataPoint.GetLineFormat();
		PointF[] nearCurve = new PointF[nearPoints.Count];
		PointF[] farCurve = new PointF[farPoints.Count];
		// Keys 0 to 360 fill the arrays in angle order for AddCurve.
		for (int index = 0; index <= 360; index++)
		{
			nearCurve[index] = (PointF)nearPoints[index];
			farCurve[index] = (PointF)farPoints[index];
		}
		GraphicsPath nearPath = new GraphicsPath();
		nearPath.AddCurve(nearCurve);
		GraphicsPath farPath = new GraphicsPath();
		farPath.AddCurve(farCurve);

		if (sheet.GetStyle() == 0)
		{
			lineFormat.Draw(nearMin.X, nearMin.Y, nearMax.X, nearMax.Y);
			lineFormat.Draw(farMin.X, farMin.Y, farMax.X, farMax.Y);
		}
		else if (depth > 0f)
		{
			colorModel.Fill(farPath, 0.7f);
			lineFormat.Draw(farPath);
			AnchorCalculator.Locate(context, dataPoint, nearMaxKey, nearMinKey, nearPoints);
		}
		else if (depth < 0f)
		{
			colorModel.Fill(nearPath, 0f);
			lineFormat.Draw(nearPath);
			AnchorCalculator.Locate(context, dataPoint, farMaxKey, farMinKey, farPoints);
		}
		else
		{
			colorModel.Fill(nearPath, 0.7f);
			lineFormat.Draw(nearPath);
		}

		// These two lines join the matching extreme points of the faces.
		if (depth != 0f)
		{
			lineFormat.Draw(nearMin.X, nearMin.Y, farMin.X, farMin.Y);
			lineFormat.Draw(nearMax.X, nearMax.Y, farMax.X, farMax.Y);
		}
	}

	/// <summary>
	/// An enumerator walks every entry, keeping the greatest Y as max and the smallest Y as min
	/// along with their keys. A point equal to PointF.Empty counts as unset, and on equal Y the
	/// first entry enumerated wins. An empty table returns Empty points and keys 0.
	/// </summary>
	private static void FindExtremePoints(Hashtable points, out PointF maxPoint, out PointF minPoint, out int maxKey, out int minKey)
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

/*
 * Draws a three-dimensional elliptical slice as two rings of points, an upper one and a lower one
 * shifted vertically by a height, joined by shaded side strips. DrawSlices samples the rings into
 * two angle-keyed tables and hands them to DrawSliceOutlines. That method paints the side band
 * strip by strip with a shade that varies with angle and rotation. It then outlines the rings with
 * a pen, choosing which ring to paint from the chart's direction and the sign of the height.
 * ComputeArcPoint repeats the upper-ring math for one arbitrary angle.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct BarChartLayout {
	/// <summary>
	/// Only half a turn is sampled, and each angle fills two keys, angle and 360 - angle. Both
	/// tables therefore end with the integer keys 0 to 360 that DrawSliceOutlines indexes.
	/// </summary>
	private static void DrawSlices(RenderContext context, DataPoint3 point, ChartModel chart, float left, float width, float radiusY, float depth, float height, float lowerScale, float upperScale) {
		float baseline = chart.agdn().hmg();
		point.xkg().opl();
		Hashtable upper = new Hashtable();
		Hashtable lower = new Hashtable();
		float centerX = left + width / 2f;
		// At angle 0 the keys are 0 and 360. At angle 180 both keys are 180, so the ContainsKey
		// guard skips the second add and leaves 361 entries.
		for (int angle = 0; angle <= 180; angle++) {
			double radians = angle * Math.PI / 180d;
			float sine = (float)(radiusY * Math.Sin(radians));
			float x = (float)(centerX + width * upperScale / 2f * Math.Cos(radians));
			float offset;
			// Points on or left of the baseline use corner index 0 for keys 180..360 and 3 for
			// keys 0..180, and points to the right use 1 and 2. The offset is twice the distance
			// to the baseline: with baseline 100 and x 80 it is 40.
			if (x <= baseline) {
				offset = 2f * (baseline - x);
				if (!upper.ContainsKey(360 - angle)) {
					upper.Add(360 - angle, GetCornerPoint(chart, depth, offset, sine * upperScale, 0));
				}
				if (!upper.ContainsKey(angle)) {
					upper.Add(angle, GetCornerPoint(chart, depth, offset, sine * upperScale, 3));
				}
			} else {
				offset = 2f * (x - baseline);
				if (!upper.ContainsKey(360 - angle)) {
					upper.Add(360 - angle, GetCornerPoint(chart, depth, offset, sine * upperScale, 1));
				}
				if (!upper.ContainsKey(angle)) {
					upper.Add(angle, GetCornerPoint(chart, depth, offset, sine * upperScale, 2));
				}
			}
			// The lower ring uses lowerScale for both x and the sine term, then moves each point
			// down by height.
			x = (float)(centerX + width * lowerScale / 2f * Math.Cos(radians));
			if (x <= baseline) {
				offset = 2f * (baseline - x);
				if (!lower.ContainsKey(360 - angle)) {
					PointF corner = GetCornerPoint(chart, depth, offset, sine * lowerScale, 0);
					corner.Y += height;
					lower.Add(360 - angle, corner);
				}
				if (!lower.ContainsKey(angle)) {
					PointF corner = GetCornerPoint(chart, depth, offset, sine * lowerScale, 3);
					corner.Y += height;
					lower.Add(angle, corner);
				}
			} else {
				offset = 2f * (x - baseline);
				if (!lower.ContainsKey(360 - angle)) {
					PointF corner = GetCornerPoint(chart, depth, offset, sine * lowerScale, 1);
					corner.Y += height;
					lower.Add(360 - angle, corner);
				}
				if (!lower.ContainsKey(angle)) {
					PointF corner = GetCornerPoint(chart, depth, offset, sine * lowerScale, 2);
					corner.Y += height;
					lower.Add(angle, corner);
				}
			}
		}
		DrawSliceOutlines(context, point, upper, lower, height);
	}
	/// <summary>
	/// Returns the upper-ring point for any angle, fractional angles included. Angles from 180 to
	/// 360 take corners 0 and 1, matching the 360 - angle keys that DrawSlices fills.
	/// </summary>
	private static PointF ComputeArcPoint(RenderContext context, DataPoint3 point, ChartModel chart, float left, float width, float radiusY, float depth, float height, float lowerScale, float upperScale, double angle) {
		float offset;
		float baseline = chart.agdn().hmg();
		float centerX = left + width / 2f;
		double radians = angle * Math.PI / 180d;
		// The radiusY argument is scaled by the sine of the angle, as in DrawSlices.
		radiusY = (float)(radiusY * Math.Sin(radians));
		float x = (float)(centerX + width * upperScale / 2f * Math.Cos(radians));
		bool lowerHalf = angle >= 180d && angle <= 360d;
		if (x <= baseline) {
			offset = 2f * (baseline - x);
			return GetCornerPoint(chart, depth, offset, radiusY * upperScale, lowerHalf ? 0 : 3);
		}
		offset = 2f * (x - baseline);
		return GetCornerPoint(chart, depth, offset, radiusY * upperScale, lowerHalf ? 1 : 2);
	}
	/// <summary>
	/// Both tables must hold every integer key from 0 to 360, because the outline loop below reads
	/// each key directly.
	/// </summary>
	private static void DrawSliceOutlines(RenderContext context, DataPoint3 point, Hashtable upper, Hashtable lower, float height) {
		point.xkg().opl();
		ChartModel chart = point.xkh();
		GradientSettings gradient = point.xki();
		int rotation = chart.__nc2356069e9d1e79ca9243781();
		PointF upperEnd, upperStart, lowerEnd, lowerStart;
		int firstIndex, secondIndex, lowerFirstIndex, lowerSecondIndex;
		// The start and end points bound the visible side band, and the two indexes limit the
		// partial curve drawn on the far ring.
		FindExtremePoints(upper, out upperEnd, out upperStart, out firstIndex, out secondIndex);
		FindExtremePoints(lower, out lowerEnd, out lowerStart, out lowerFirstIndex, out lowerSecondIndex);
		if (height != 0f) {
			int start = 180;
			int end = 360;
			float shade = 0.5f;
			float step = 7.5f;
			// Positions run from 180 + rotation to 360 + rotation, and table keys wrap modulo 360.
			// With rotation 10 the walk covers 190..370, and position 370 reads key 10.
			float position = start + rotation;
			while (position <= end + rotation) {
				int fromKey = (int)(position % 360f);
				PointF upperFrom = (PointF)upper[fromKey];
				PointF lowerFrom = (PointF)lower[fromKey];
				// The first strip begins at the start points rather than at a table entry.
				if (position == start + rotation) {
					upperFrom = upperStart;
					lowerFrom = lowerStart;
				}
				float relative = position - start;
				float length = step;
				if ((relative == 45f && rotation <= 30)
					|| (relative == 135f && rotation > 30)
					|| relative == 90f
					|| relative == 180f
					|| (relative == 225f && rotation > 120)
					|| relative == 270f
					|| (relative == 315f && rotation > 210)
					|| relative == 360f
					|| (relative == 405f && rotation > 300)
					|| relative == 450f) {
					length = 2f * step;
				}
				// The first strip is shortened so later positions fall on multiples of 7.5. With
				// rotation 10 its length is 5, giving 195, then 202.5, whose key truncates to 202.
				if (position == start + rotation) {
					length = step - rotation % step;
				}
				// A strip that would pass the end is cut at the end key and closed on the end
				// points.
				int toKey = position + length > end + rotation
					? (end + rotation) % 360
					: (int)((position + length) % 360f);
				PointF upperTo = (PointF)upper[toKey];
				PointF lowerTo = (PointF)lower[toKey];
				if (position + length >= end + rotation) {
					upperTo = upperEnd;
					lowerTo = lowerEnd;
				}
				GraphicsPath path = new GraphicsPath();
				path.AddLine(upperFrom, upperTo);
				path.AddLine(upperTo, lowerTo);
				path.AddLine(lowerTo, lowerFrom);
				path.AddLine(lowerFrom, upperFrom);
				// Shade rises linearly to 1 and then falls. For rotation 0..30, relative 0 gives
				// 0.75, relative 45 gives 1.0 and relative 180 gives 0.625. A rotation outside
				// 0..360 matches no band and keeps the previous shade, starting at 0.5.
				if (rotation >= 0 && rotation <= 30) {
					shade = relative < 45f
						? 0.75f + 0.5f * (relative / 90f)
						: 1.125f - 0.5f * (relative / 180f);
				} else if (rotation > 30 && rotation <= 120) {
					shade = relative < 135f
						? 0.625f + 0.5f * (relative / 180f)
						: 1.375f - 0.5f * (relative / 180f);
				} else if (rotation > 120 && rotation <= 210) {
					shade = relative < 225f
						? 0.625f + 0.5f * ((relative - 90f) / 180f)
						: 1.375f - 0.5f * ((relative - 90f) / 180f);
				} else if (rotation > 210 && rotation <= 300) {
					shade = relative < 315f
						? 0.625f + 0.5f * ((relative - 180f) / 180f)
						: 1.375f - 0.5f * ((relative - 180f) / 180f);
				} else if (rotation > 300 && rotation <= 360) {
					shade = relative < 405f
						? 0.625f + 0.5f * ((relative - 270f) / 180f)
						: 1.375f - 0.5f * ((relative - 270f) / 180f);
				}
				// A shade of exactly 1 is lowered by 1/90 before the brush is made.
				if (shade == 1f) {
					shade -= 0.011111111f;
				}
				// A new path and brush are built for each strip, and the brush is disposed once
				// that strip is painted.
				using (Brush brush = BrushFactory.uez(gradient, PathConverter.actr(path), shade)) {
					context.__n5feceb66ffc86f38d952786c(brush, path);
				}
				position += length;
			}
		}
		// Each ring becomes one smooth curve through all 361 of its points.
		using (Pen pen = GraphicsHelper.xir(point.xkj())) {
			GraphicsPath upperPath = new GraphicsPath();
			GraphicsPath lowerPath = new GraphicsPath();
			PointF[] upperPoints = new PointF[upper.Count];
			// Both arrays take the upper table's size, so the lower table must hold the same keys
			// 0..360.
			PointF[] lowerPoints = new PointF[upper.Count];
			for (int index = 0; index <= 360; index++) {
				upperPoints[index] = (PointF)upper[index];
				lowerPoints[index] = (PointF)lower[index];
			}
			upperPath.AddCurve(upperPoints);
			lowerPath.AddCurve(lowerPoints);
			// Each nonzero direction paints and outlines one full ring and draws the other only
			// between firstIndex and secondIndex. The sign of height picks which ring is full.
			// With zero height only the upper ring is drawn.
			int direction = chart.__n59e19706d51d39f66711c265();
			if (direction > 0) {
				if (height < 0f) {
					using (Brush brush = BrushFactory.uez(gradient, PathConverter.actr(lowerPath), 0.7f)) {
						context.__n5feceb66ffc86f38d952786c(brush, lowerPath);
					}
					context.__n5feceb66ffc86f38d952786c(pen, lowerPath);
					DrawCurveFromTable(context, firstIndex, secondIndex, upper, pen);
				} else if (height > 0f) {
					using (Brush brush = BrushFactory.uez(gradient, PathConverter.actr(lowerPath), 0f)) {
						context.__n5feceb66ffc86f38d952786c(brush, upperPath);
					}
					context.__n5feceb66ffc86f38d952786c(pen, upperPath);
					DrawCurveFromTable(context, firstIndex, secondIndex, lower, pen);
				} else {
					using (Brush brush = BrushFactory.uez(gradient, PathConverter.actr(lowerPath), 0.7f)) {
						context.__n5feceb66ffc86f38d952786c(brush, upperPath);
					}
					context.__n5feceb66ffc86f38d952786c(pen, upperPath);
				}
			} else if (direction >= 0) {
				// A zero direction draws just the straight chords from start to end on each ring.
				context.__n6b86b273ff34fce19d6b804e(pen, upperStart.X, upperStart.Y, upperEnd.X, upperEnd.Y);
				context.__n6b86b273ff34fce19d6b804e(pen, lowerStart.X, lowerStart.Y, lowerEnd.X, lowerEnd.Y);
			} else {
				// A negative direction mirrors the positive case: negative height paints the upper
				// ring with shade 0, and positive height paints the lower ring with 0.7.
				if (height < 0f) {
					using (Brush brush = BrushFactory.uez(gradient, PathConverter.actr(lowerPath), 0f)) {
						context.__n5feceb66ffc86f38d952786c(brush, upperPath);
					}
					context.__n5feceb66ffc86f38d952786c(pen, upperPath);
					DrawCurveFromTable(context, firstIndex, secondIndex, lower, pen);
				} else if (height > 0f) {
					using (Brush brush = BrushFactory.uez(gradient, PathConverter.actr(lowerPath), 0.7f)) {
						context.__n5feceb66ffc86f38d952786c(brush, lowerPath);
					}
					context.__n5feceb66ffc86f38d952786c(pen, lowerPath);
					DrawCurveFromTable(context, firstIndex, secondIndex, upper, pen);
				} else {
					using (Brush brush = BrushFactory.uez(gradient, PathConverter.actr(lowerPath), 0f)) {
						context.__n5feceb66ffc86f38d952786c(brush, upperPath);
					}
					context.__n5feceb66ffc86f38d952786c(pen, upperPath);
				}
			}
			// Vertical edges join the rings at the start and end points whenever the shape has a
			// side band.
			if (height != 0f) {
				context.__n6b86b273ff34fce19d6b804e(pen, upperStart.X, upperStart.Y, lowerStart.X, lowerStart.Y);
				context.__n6b86b273ff34fce19d6b804e(pen, upperEnd.X, upperEnd.Y, lowerEnd.X, lowerEnd.Y);
			}
		}
	}
}

/*
 * Builds and paints an elliptical band made of two rings. DrawRadialSlices samples a half-ellipse
 * at whole degrees and mirrors each sample to 360 minus its angle. It maps every sample through
 * GetLabelCorner into bottom and top lookup tables keyed 0 to 360, and shifts the top entries by
 * offset_y on Y. RenderSliceBand takes both tables and fills the side band between the rings as
 * quadrilaterals in roughly 7.5 degree steps, shaded by angle. It then draws the ring curves and
 * edges with a pen. ComputeArcPoint repeats the per-angle mapping for a single angle, which may be
 * fractional.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct ChartRenderer2
{
	private static void DrawRadialSlices(RenderContext context, DataPoint3 point, ChartModel2 model, float left, float width, float depth, float size, float offset_y, float top_scale, float bottom_scale)
	{
		float baseline = model.ahcd().hlz();
		point.ydr().owp();
		// Keys are whole-degree angles boxed as int. RenderSliceBand later reads every key from 0
		// through 360 from both tables, so each of those keys must be filled here.
		Hashtable bottom_anchors = new Hashtable();
		Hashtable top_anchors = new Hashtable();
		float center_x = left + width / 2f;
		// Only the upper half is sampled. Each sample at angle also fills key 360 - angle with the
		// same x and a positive sine. At angle 180 both keys are 180, so the ContainsKey checks
		// keep the first entry (variant 0 or 1) and skip the second, leaving 361 keys in each
		// table.
		for (int angle = 0; angle <= 180; angle++)
		{
			double radians = angle * 3.141592653589793 / 180.0;
			float sine = (float)(depth * Math.Sin(radians));
			// Example: at angle 60 the cosine is 0.5, so x lies width * bottom_scale / 4 to the
			// right of center_x, and sine is depth * 0.866.
			float x = (float)(center_x + width * bottom_scale / 2f * Math.Cos(radians));
			float distance;
			// The last argument to GetLabelCorner is 0 or 3 when x is at or left of baseline, and
			// 1 or 2 when it is right of baseline. The first of each pair goes to the mirrored
			// key. distance is twice the horizontal gap to baseline, so it is never negative.
			if (x <= baseline)
			{
				distance = 2f * (baseline - x);
				if (!bottom_anchors.ContainsKey(360 - angle))
				{
					bottom_anchors.Add(360 - angle, GetLabelCorner(model, size, distance, sine * bottom_scale, 0));
				}
				if (!bottom_anchors.ContainsKey(angle))
				{
					bottom_anchors.Add(angle, GetLabelCorner(model, size, distance, sine * bottom_scale, 3));
				}
			}
			else
			{
				distance = 2f * (x - baseline);
				if (!bottom_anchors.ContainsKey(360 - angle))
				{
					bottom_anchors.Add(360 - angle, GetLabelCorner(model, size, distance, sine * bottom_scale, 1));
				}
				if (!bottom_anchors.ContainsKey(angle))
				{
					bottom_anchors.Add(angle, GetLabelCorner(model, size, distance, sine * bottom_scale, 2));
				}
			}
			// Same mapping for the top ring, using top_scale in place of bottom_scale and adding
			// offset_y to Y after the corner is computed.
			x = (float)(center_x + width * top_scale / 2f * Math.Cos(radians));
			if (x <= baseline)
			{
				distance = 2f * (baseline - x);
				if (!top_anchors.ContainsKey(360 - angle))
				{
					PointF anchor = GetLabelCorner(model, size, distance, sine * top_scale, 0);
					anchor.Y += offset_y;
					top_anchors.Add(360 - angle, anchor);
				}
				if (!top_anchors.ContainsKey(angle))
				{
					PointF anchor = GetLabelCorner(model, size, distance, sine * top_scale, 3);
					anchor.Y += offset_y;
					top_anchors.Add(angle, anchor);
				}
			}
			else
			{
				distance = 2f * (x - baseline);
				if (!top_anchors.ContainsKey(360 - angle))
				{
					PointF anchor = GetLabelCorner(model, size, distance, sine * top_scale, 1);
					anchor.Y += offset_y;
					top_anchors.Add(360 - angle, anchor);
				}
				if (!top_anchors.ContainsKey(angle))
				{
					PointF anchor = GetLabelCorner(model, size, distance, sine * top_scale, 2);
					anchor.Y += offset_y;
					top_anchors.Add(angle, anchor);
				}
			}
		}
		RenderSliceBand(context, point, bottom_anchors, top_anchors, offset_y);
	}

	/// <summary>
	/// The depth argument is scaled by the sine of the angle, as in DrawRadialSlices.
	/// </summary>
	private static PointF ComputeArcPoint(RenderContext context, DataPoint3 point, ChartModel2 model, float left, float width, float depth, float size, float offset_y, float top_scale, float scale, double angle)
	{
		float baseline = model.ahcd().hlz();
		float center_x = left + width / 2f;
		double radians = angle * 3.141592653589793 / 180.0;
		depth = (float)(depth * Math.Sin(radians));
		float x = (float)(center_x + width * scale / 2f * Math.Cos(radians));
		// Angles from 180 to 360 inclusive use the variants given to mirrored keys in
		// DrawRadialSlices (0 or 1). All other angles use 3 or 2. Of the parameters, only model,
		// left, width, depth, size, scale and angle affect the result.
		bool lower_half = angle >= 180.0 && angle <= 360.0;
		if (x <= baseline)
		{
			float distance = 2f * (baseline - x);
			return GetLabelCorner(model, size, distance, depth * scale, lower_half ? 0 : 3);
		}
		float outer_distance = 2f * (x - baseline);
		return GetLabelCorner(model, size, outer_distance, depth * scale, lower_half ? 1 : 2);
	}

	private static void RenderSliceBand(RenderContext context, DataPoint3 point, Hashtable bottom_anchors, Hashtable top_anchors, float depth_offset)
	{
		point.ydr().owp();
		ChartModel2 model = point.ydt();
		ColorSource color = point.__nd4735e3a265e16eee03f5971();
		int start_angle = model.__nd029fa3a95e174a19934857f();
		PointF bottom_start;
		PointF bottom_end;
		int bottom_start_index;
		int bottom_end_index;
		PointF top_start;
		PointF top_end;
		int top_start_index;
		int top_end_index;
		// FindExtremes reports two points per table plus their keys. The end points open the side
		// band, the start points close it, and the keys bound the DrawCurve calls below.
		FindExtremes(bottom_anchors, out bottom_start, out bottom_end, out bottom_start_index, out bottom_end_index);
		FindExtremes(top_anchors, out top_start, out top_end, out top_start_index, out top_end_index);
		// A zero depth_offset fills no side band and draws no joining edges.
		if (depth_offset != 0f)
		{
			int first_angle = 180;
			int last_angle = 360;
			float shade = 0.5f;
			float segment = 7.5f;
			float angle = first_angle + start_angle;
			// Walks half a turn, from 180 + start_angle to 360 + start_angle. index wraps the
			// running angle into the table keys 0 to 359.
			while (angle <= last_angle + start_angle)
			{
				int index = (int)(angle % 360f);
				PointF bottom_from = (PointF)bottom_anchors[index];
				PointF top_from = (PointF)top_anchors[index];
				// The first quad starts at the end points reported by FindExtremes rather than at
				// the table entries.
				if (angle == first_angle + start_angle)
				{
					bottom_from = bottom_end;
					top_from = top_end;
				}
				float step = segment;
				float offset = angle - first_angle;
				// At these offsets the step doubles to 15 degrees, and which offsets apply depends
				// on the start_angle band. Every step after the first lands on a multiple of 7.5,
				// so these exact float comparisons can match.
				if ((offset == 45f && start_angle <= 30) || (offset == 135f && start_angle > 30) || offset == 90f || offset == 180f || (offset == 225f && start_angle > 120) || offset == 270f || (offset == 315f && start_angle > 210) || offset == 360f || (offset == 405f && start_angle > 300) || offset == 450f)
				{
					step = 2f * segment;
				}
				if (angle == first_angle + start_angle)
				{
					// The first step aligns the angles that follow to multiples of 7.5. With
					// start_angle 10, angle starts at 190, step is 7.5 - 2.5 = 5, and the next
					// angle is 195.
					step = segment - start_angle % segment;
				}
				int end_index;
				// A step that overshoots is clamped to the final key. Any step that reaches the
				// end closes the band on the FindExtremes start points instead.
				if (angle + step > last_angle + start_angle)
				{
					end_index = (last_angle + start_angle) % 360;
				}
				else
				{
					end_index = (int)((angle + step) % 360f);
				}
				PointF bottom_to = (PointF)bottom_anchors[end_index];
				PointF top_to = (PointF)top_anchors[end_index];
				if (angle + step >= last_angle + start_angle)
				{
					bottom_to = bottom_start;
					top_to = top_start;
				}
				// Each quad runs along the bottom ring, across to the top ring, back along the top
				// ring, and down again to close.
				GraphicsPath path = new GraphicsPath();
				path.AddLine(bottom_from, bottom_to);
				path.AddLine(bottom_to, top_to);
				path.AddLine(top_to, top_from);
				path.AddLine(top_from, bottom_from);
				// Shade rises linearly, then falls, around a peak that moves with start_angle. For
				// start_angle 0..30, offset 30 gives 0.75 + 0.5 * 30/90 ≈ 0.917, and offset 90
				// gives 1.125 - 0.25 = 0.875. A start_angle outside 0..360 keeps the earlier
				// shade.
				if (start_angle >= 0 && start_angle <= 30)
				{
					if (offset < 45f)
					{
						shade = 0.75f + 0.5f * (offset / 90f);
					}
					else
					{
						shade = 1.125f - 0.5f * (offset / 180f);
					}
				}
				else if (start_angle > 30 && start_angle <= 120)
				{
					if (offset < 135f)
					{
						shade = 0.625f + 0.5f * (offset / 180f);
					}
					else
					{
						shade = 1.375f - 0.5f * (offset / 180f);
					}
				}
				else if (start_angle > 120 && start_angle <= 210)
				{
					if (offset < 225f)
					{
						shade = 0.625f + 0.5f * ((offset - 90f) / 180f);
					}
					else
					{
						shade = 1.375f - 0.5f * ((offset - 90f) / 180f);
					}
				}
				else if (start_angle > 210 && start_angle <= 300)
				{
					if (offset < 315f)
					{
						shade = 0.625f + 0.5f * ((offset - 180f) / 180f);
					}
					else
					{
						shade = 1.375f - 0.5f * ((offset - 180f) / 180f);
					}
				}
				else if (start_angle > 300 && start_angle <= 360)
				{
					if (offset < 405f)
					{
						shade = 0.625f + 0.5f * ((offset - 270f) / 180f);
					}
					else
					{
						shade = 1.375f - 0.5f * ((offset - 270f) / 180f);
					}
				}
				// A shade of exactly 1 is moved just below 1 before the brush is created.
				if (shade == 1f)
				{
					shade -= 0.011111111f;
				}
				using (Brush brush = BrushPainter.CreateBrush(color, PathBounds.adsg(path), shade))
				{
					context.__n5feceb66ffc86f38d952786c(brush, path);
				}
				// Together these two lines advance angle by step.
				angle += step - segment;
				angle += segment;
			}
		}
		using (Pen pen = PenFactory.ycc(point.ydu()))
		{
			GraphicsPath bottom_path = new GraphicsPath();
			GraphicsPath top_path = new GraphicsPath();
			// The loop reads keys 0 through 360 from both tables into arrays sized by
			// bottom_anchors.Count. That count must therefore be at least 361, and both tables
			// must hold every one of those keys.
			PointF[] bottom_points = new PointF[bottom_anchors.Count];
			PointF[] top_points = new PointF[bottom_anchors.Count];
			for (int i = 0; i <= 360; i++)
			{
				bottom_points[i] = (PointF)bottom_anchors[i];
				top_points[i] = (PointF)top_anchors[i];
			}
			// AddCurve fits a cardinal spline through all 361 samples of each ring.
			bottom_path.AddCurve(bottom_points);
			top_path.AddCurve(top_points);
			// The signs of model.__n59e19706d51d39f66711c265() and depth_offset choose which ring
			// is filled, with shade 0.7 or 0. They also choose which table gets the partial
			// DrawCurve outline. A negative value with a negative depth_offset draws what a
			// positive value does with a positive depth_offset, and the reverse.
			if (model.__n59e19706d51d39f66711c265() > 0)
			{
				if (depth_offset < 0f)
				{
					using (Brush brush = BrushPainter.CreateBrush(color, PathBounds.adsg(top_path), 0.7f))
					{
						context.__n5feceb66ffc86f38d952786c(brush, top_path);
					}
					context.__n5feceb66ffc86f38d952786c(pen, top_path);
					DrawCurve(context, bottom_start_index, bottom_end_index, bottom_anchors, pen);
				}
				else if (depth_offset > 0f)
				{
					using (Brush brush = BrushPainter.CreateBrush(color, PathBounds.adsg(top_path), 0f))
					{
						context.__n5feceb66ffc86f38d952786c(brush, bottom_path);
					}
					context.__n5feceb66ffc86f38d952786c(pen, bottom_path);
					DrawCurve(context, bottom_start_index, bottom_end_index, top_anchors, pen);
				}
				else
				{
					using (Brush brush = BrushPainter.CreateBrush(color, PathBounds.adsg(top_path), 0.7f))
					{
						context.__n5feceb66ffc86f38d952786c(brush, bottom_path);
					}
					context.__n5feceb66ffc86f38d952786c(pen, bottom_path);
				}
			}
			else if (model.__n59e19706d51d39f66711c265() >= 0)
			{
				context.__n6b86b273ff34fce19d6b804e(pen, bottom_end.X, bottom_end.Y, bottom_start.X, bottom_start.Y);
				context.__n6b86b273ff34fce19d6b804e(pen, top_end.X, top_end.Y, top_start.X, top_start.Y);
			}
			else if (depth_offset < 0f)
			{
				using (Brush brush = BrushPainter.CreateBrush(color, PathBounds.adsg(top_path), 0f))
				{
					context.__n5feceb66ffc86f38d952786c(brush, bottom_path);
				}
				context.__n5feceb66ffc86f38d952786c(pen, bottom_path);
				DrawCurve(context, bottom_start_index, bottom_end_index, top_anchors, pen);
			}
			else if (depth_offset > 0f)
			{
				using (Brush brush = BrushPainter.CreateBrush(color, PathBounds.adsg(top_path), 0.7f))
				{
					context.__n5feceb66ffc86f38d952786c(brush, top_path);
				}
				context.__n5feceb66ffc86f38d952786c(pen, top_path);
				DrawCurve(context, bottom_start_index, bottom_end_index, bottom_anchors, pen);
			}
			else
			{
				using (Brush brush = BrushPainter.CreateBrush(color, PathBounds.adsg(top_path), 0f))
				{
					context.__n5feceb66ffc86f38d952786c(brush, bottom_path);
				}
				context.__n5feceb66ffc86f38d952786c(pen, bottom_path);
			}
			// With a nonzero depth_offset, two lines join the rings at their end and start points,
			// outlining the sides of the band.
			if (depth_offset != 0f)
			{
				context.__n6b86b273ff34fce19d6b804e(pen, bottom_end.X, bottom_end.Y, top_end.X, top_end.Y);
				context.__n6b86b273ff34fce19d6b804e(pen, bottom_start.X, bottom_start.Y, top_start.X, top_start.Y);
			}
		}
	}
}

/*
 * Draws concentric rings inside a rectangle, one set spaced by a major step and one by a minor
 * step, each ring built from segmentCount straight segments that start at the top and run
 * clockwise. A ring's radius is proportional to how far its value lies above the lower bound.
 * Rings go to MainTimeline or AuxTimeline; when that timeline is hidden, short tick marks are
 * added to Timeline at each vertex instead.
 */
using System;
using System.Drawing;

internal partial struct AutoFitLayout
{
	internal static void DrawSpiral(RenderContext context, AnimationEffect6 effect, Rectangle bounds, int segmentCount)
	{
		if (ShapeLayoutHelper.IsDegenerateRectangle(bounds))
		{
			return;
		}
		float tickLength = ScaleByZeroPointFour(effect.KeyFrames().LogBase().Size);
		float minorTickLength = ScaleByZeroPointTwoEight(effect.KeyFrames().LogBase().Size);
		// Angle per segment in radians; for example, 36 segments give 10 degrees.
		double angleStep = 6.283185307179586 / segmentCount;
		double centerX = bounds.X + bounds.Width / 2d;
		double centerY = bounds.Y + bounds.Height / 2d;
		// Width is divided as an integer, so a width of 101 gives a radius of 50.
		double radius = bounds.Width / 2;

		double upper;
		double lower;
		double majorStep;
		double minorStep;
		// The primary effect of an enabled slide reads its origin and target values, passed
		// through ComputeLog while running. All other effects use the scaled values.
		if (effect.Slide().IsEnabled && object.ReferenceEquals(effect, effect.Slide().GetPrimaryEffect()))
		{
			upper = effect.IsRunning() ? effect.ComputeLog(effect.originX) : effect.originX;
			lower = effect.IsRunning() ? effect.ComputeLog(effect.originY) : effect.originY;
			majorStep = effect.IsRunning() ? effect.ComputeLog(effect.targetX) : effect.targetX;
			minorStep = effect.IsRunning() ? effect.ComputeLog(effect.targetY) : effect.targetY;
		}
		else
		{
			upper = effect.ScaledStartOffset();
			lower = effect.ScaledMoveDistance();
			majorStep = effect.ScaledRepeatCount();
			minorStep = effect.ScaledEndOffset();
		}

		if (majorStep > 0d)
		{
			// Rings run from one step above lower up to and including upper. For example, lower 0,
			// upper 10 and step 2.5 give rings at 25%, 50%, 75% and 100% of the radius.
			for (double value = lower + majorStep; value <= upper; value = ShapeLayoutHelper.RoundSum(value, majorStep))
			{
				double ringRadius = radius * Math.Abs(value - lower) / (upper - lower);
				double angle = Math.PI / 2d;
				PointF previous = PointF.Empty;
				for (int index = 0; index < segmentCount; index++)
				{
					if (effect.MainTimeline().IsVisible())
					{
						PointF current = new PointF((float)(centerX + ringRadius * Math.Cos(angle)), (float)(centerY - ringRadius * Math.Sin(angle)));
						if (index == 0)
						{
							// Seeds previous with the vertex one step counterclockwise, which is
							// the ring's last vertex, so the first segment closes the polygon.
							previous = new PointF((float)(centerX + ringRadius * Math.Cos(angle + angleStep)), (float)(centerY - ringRadius * Math.Sin(angle + angleStep)));
						}
						// Moves under one unit on both axes are skipped while previous is kept, so
						// small steps add up until the gap is larger.
						if (Math.Abs(current.X - previous.X) > 1f || Math.Abs(current.Y - previous.Y) > 1f)
						{
							effect.MainTimeline().AddLine(current, previous);
							previous = current;
						}
					}
					else if (effect.RepeatMode() != Alignment6.None && !effect.AuxTimeline().IsVisible() && effect.IsPreserved())
					{
						// Both endpoints lie ringRadius out along the vertex direction and
						// tickLength to either side of it. This gives a tangential tick 2 ×
						// tickLength long, centred on the vertex.
						double offset = Math.Atan(tickLength / ringRadius);
						double distance = Math.Sqrt(Math.Pow(ringRadius, 2d) + Math.Pow((double)tickLength, 2d));
						PointF start = new PointF((float)(centerX + distance * Math.Cos(angle + offset)), (float)(centerY - distance * Math.Sin(angle + offset)));
						PointF end = new PointF((float)(centerX + distance * Math.Cos(angle - offset)), (float)(centerY - distance * Math.Sin(angle - offset)));
						effect.Timeline().AddLine(start, end);
					}
					angle -= angleStep;
				}
			}
		}

		if (minorStep > 0d)
		{
			// Same as the major rings, but on AuxTimeline with the minor tick length, and ticks
			// depend only on RestartMode and IsPreserved.
			for (double value = lower + minorStep; value <= upper; value = ShapeLayoutHelper.RoundSum(value, minorStep))
			{
				double ringRadius = radius * Math.Abs(value - lower) / (upper - lower);
				double angle = Math.PI / 2d;
				PointF previous = PointF.Empty;
				for (int index = 0; index < segmentCount; index++)
				{
					if (effect.AuxTimeline().IsVisible())
					{
						PointF current = new PointF((float)(centerX + ringRadius * Math.Cos(angle)), (float)(centerY - ringRadius * Math.Sin(angle)));
						if (index == 0)
						{
							previous = new PointF((float)(centerX + ringRadius * Math.Cos(angle + angleStep)), (float)(centerY - ringRadius * Math.Sin(angle + angleStep)));
						}
						if (Math.Abs(current.X - previous.X) > 1f || Math.Abs(current.Y - previous.Y) > 1f)
						{
							effect.AuxTimeline().AddLine(current, previous);
							previous = current;
						}
					}
					else if (effect.RestartMode() != Alignment6.None && effect.IsPreserved())
					{
						double offset = Math.Atan(minorTickLength / ringRadius);
						double distance = Math.Sqrt(Math.Pow(ringRadius, 2d) + Math.Pow((double)minorTickLength, 2d));
						PointF start = new PointF((float)(centerX + distance * Math.Cos(angle + offset)), (float)(centerY - distance * Math.Sin(angle + offset)));
						PointF end = new PointF((float)(centerX + distance * Math.Cos(angle - offset)), (float)(centerY - distance * Math.Sin(angle - offset)));
						effect.Timeline().AddLine(start, end);
					}
					angle -= angleStep;
				}
			}
		}
	}
}

/*
 * Approximates a cubic Bezier curve with a polyline by recursive midpoint subdivision, then
 * optionally trims both ends. Flatten seeds a list with the start point, lets Subdivide append
 * interior points until each piece passes a flatness test, and adds the end point. While Active,
 * it then calls Trim at each end, and Trim uses Intersect to place the point where the polyline
 * leaves a circle around that endpoint. The instance fields are settings shared by all these
 * steps.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

internal sealed class CurveFlattener
{

    /// <summary>
    /// Appends to points rather than replacing it, so the list must already exist.
    /// </summary>
    public void Flatten(PointF start, PointF control1, PointF control2, PointF end, ref List<PointF> points)
    {
        List<PointF> flattened = new List<PointF>();
        flattened.Add(new PointF(start.X, start.Y));
        Subdivide(start.X, start.Y, control1.X, control1.Y, control2.X, control2.Y, end.X, end.Y, 0, ref flattened);
        flattened.Add(new PointF(end.X, end.Y));
        if (this.active)
        {
            double startHandle = Math.Sqrt(Math.Pow(start.X - control1.X, 2) + Math.Pow(start.Y - control1.Y, 2));
            double endHandle = Math.Sqrt(Math.Pow(end.X - control2.X, 2) + Math.Pow(end.Y - control2.Y, 2));
            // Each end's trim radius scales with the ratio of the handle lengths: handles of 10
            // and 20 trim 27200 at the start and 108800 at the end. A zero-length end handle makes
            // the start radius infinite, which strips every interior point.
            double startRatio = startHandle / endHandle;
            double endRatio = endHandle / startHandle;
            double trimScale = 54400d;
            this.Trim(ref flattened, (float)(trimScale * startRatio), false);
            this.Trim(ref flattened, (float)(trimScale * endRatio), true);
        }
        points.AddRange(flattened);

    }

    public bool Active
    {
        get { return this.active; }
        set { this.active = value; }
    }

    private double cuspLimit = 2.8797932657906435;
    private double angleToleranceEpsilon = 0.1;
    private double collinearityEpsilon = 1e-30;

    private bool active = true;
    /// <summary>
    /// Subdivide returns at depth 33 without adding a point, so pieces beyond that depth add
    /// nothing to the output.
    /// </summary>
    private ulong recursionLimit = 32;
    private double distanceToleranceSquare = Math.Pow(4762, 2);
    private double angleTolerance = 0.08726646259971647;

    /// <summary>
    /// Exposes the squared distance tolerance directly, so a caller wanting a tolerance of 10 must
    /// set 100; the default is 4762² = 22,676,644.
    /// </summary>
    public double Tolerance
    {
        get { return this.distanceToleranceSquare; }
        set { this.distanceToleranceSquare = value; }
    }

    /// <summary>
    /// Cuts the polyline where it leaves a circle around the first point, or the last when fromEnd,
    /// and keeps that anchor itself. Lists of fewer than two points and non-positive radii are left
    /// unchanged.
    /// </summary>
    private void Trim(ref List<PointF> points, float radius, bool fromEnd)
	{
		int count = points.Count;
		if (count < 2)
		{
			return;
		}
		if (radius <= 0f)
		{
			return;
		}
		double radiusSquare = (double)(radius * radius);
		if (!fromEnd)
		{
			int index = 0;
			PointF anchor = points[index];
			while (index < count - 1)
			{
				index++;
				PointF current = points[index];
				double distanceSquare = Math.Pow(current.X - anchor.X, 2) + Math.Pow(current.Y - anchor.Y, 2);
				if (distanceSquare > radiusSquare)
				{
					// Points 1..index-1 lie inside the circle and are dropped, and the crossing
					// goes right after the anchor. For P0..P4 with P3 first outside, the result is
					// P0, crossing, P3, P4.
					PointF crossing = this.Intersect(current, points[index - 1], anchor, radius);
					if (index > 1)
					{
						points.RemoveRange(1, index - 1);
					}
					points.Insert(1, crossing);
					return;
				}
				// A point exactly on the circle becomes the anchor's neighbour, with no crossing
				// inserted.
				if (Math.Abs(Math.Abs(distanceSquare) - Math.Abs(radiusSquare)) < 1e-10)
				{
					if (index > 1)
					{
						points.RemoveRange(1, index - 1);
					}
					return;
				}
			}
		}
		else
		{
			int index = count - 1;
			PointF anchor = points[index];
			while (index > 0)
			{
				index--;
				PointF current = points[index];
				double distanceSquare = Math.Pow(current.X - anchor.X, 2) + Math.Pow(current.Y - anchor.Y, 2);
				if (distanceSquare > radiusSquare)
				{
					PointF crossing = this.Intersect(current, points[index + 1], anchor, radius);
					if (index + 2 < points.Count)
					{
						points.RemoveRange(index + 1, points.Count - 2 - index);
					}
					points.Insert(points.Count - 1, crossing);
					return;
				}
				if (Math.Abs(Math.Abs(distanceSquare) - Math.Abs(radiusSquare)) < 1e-10)
				{
					if (index + 2 < points.Count)
					{
						points.RemoveRange(index + 1, points.Count - 2 - index);
					}
					return;
				}
			}
		}
		// Reached only when no point lies outside or on the circle: every interior point is
		// removed, leaving the two endpoints.
		points.RemoveRange(1, points.Count - 2);
    }

    /// <summary>
    /// Intersects the line through first and second with the circle. With no intersection it
    /// returns the center, and a tangent gives its single point. Of two candidates, the one with
    /// the smaller summed squared distance to both segment ends wins.
    /// </summary>
    private PointF Intersect(PointF first, PointF second, PointF center, float radius)
	{
		PointF[] array = new PointF[2];
		if (Math.Abs(first.X - second.X) < 1e-10)
		{
			if (Math.Abs(first.X - center.X) > radius)
			{
				return center;
			}
			double offset = Math.Sqrt((double)(radius * radius - (first.X - center.X) * (first.X - center.X)));
			array[0] = new PointF(first.X, (float)(center.Y - offset));
			array[1] = new PointF(first.X, (float)(center.Y + offset));
		}
		else
		{
			double c = (first.Y - second.Y) / (first.X - second.X);
			double d = first.Y - c * first.X;
			double num3 = Math.Pow(2.0 * c * d - 2f * center.X - 2f * center.Y * c, 2.0) - (4.0 + 4.0 * c * c) * (d * d - radius * radius + center.X * center.X + center.Y * center.Y - 2f * center.Y * d);
			if (num3 < 0.0)
			{
				return center;
			}
			double root = Math.Sqrt(num3);
			double e = (-(2.0 * c * d - 2f * center.X - 2f * center.Y * c) + root) / (2.0 + 2.0 * c * c);
			double y = c * e + d;
			if (Math.Abs(root) < 1e-10)
			{
				return new PointF((float)e, (float)y);
			}
			array[0] = new PointF((float)e, (float)y);
			e = (-(2.0 * c * d - 2f * center.X - 2f * center.Y * c) - root) / (2.0 + 2.0 * c * c);
			y = c * e + d;
			array[1] = new PointF((float)e, (float)y);
		}

        double num7 = Math.Pow(array[0].X - first.X, 2) + Math.Pow(array[0].Y - first.Y, 2) + Math.Pow(array[0].X - second.X, 2) + Math.Pow(array[0].Y - second.Y, 2);
        double num8 = Math.Pow(array[1].X - first.X, 2) + Math.Pow(array[1].Y - first.Y, 2) + Math.Pow(array[1].X - second.X, 2) + Math.Pow(array[1].Y - second.Y, 2);
        if (num7 < num8)
        {
            return array[0];
        }
        return array[1];
    }

    /// <summary>
    /// Splits the curve at its parameter midpoint by repeated averaging. Level 0 always splits,
    /// while deeper levels first test whether the piece is flat enough to emit a single point.
    /// </summary>
    private void Subdivide(double x1, double y1, double x2, double y2, double x3, double y3, double x4, double y4, ulong level, ref List<PointF> points)
	{
		if (level > this.recursionLimit)
		{
			return;
		}
		double x12 = (x1 + x2) / 2.0;
		double y12 = (y1 + y2) / 2.0;
		double x23 = (x2 + x3) / 2.0;
		double y23 = (y2 + y3) / 2.0;
		double x34 = (x3 + x4) / 2.0;
		double y34 = (y3 + y4) / 2.0;
		double x123 = (x12 + x23) / 2.0;
		double y123 = (y12 + y23) / 2.0;
		double x234 = (x23 + x34) / 2.0;
		double y234 = (y23 + y34) / 2.0;
		double x1234 = (x123 + x234) / 2.0;
		double y1234 = (y123 + y234) / 2.0;
		if (level > 0UL)
		{
			double dx = x4 - x1;
			double dy = y4 - y1;
			// d2 and d3 are the control points' distances from the chord, scaled by the chord
			// length. The flatness tests therefore compare them with the squared tolerance times
			// the squared chord length.
			double d2 = Math.Abs((x2 - x4) * dy - (y2 - y4) * dx);
			double d3 = Math.Abs((x3 - x4) * dy - (y3 - y4) * dx);
			double angle1;
			double angle2;
			if (d2 > this.collinearityEpsilon && d3 > this.collinearityEpsilon)
			{
				if ((d2 + d3) * (d2 + d3) <= this.distanceToleranceSquare * (dx * dx + dy * dy))
				{
					// With the fields as initialized, angleTolerance is below
					// angleToleranceEpsilon, so a flat enough piece returns here with its midpoint
					// and the angle and cusp checks below are not reached.
					if (this.angleTolerance < this.angleToleranceEpsilon)
					{
						points.Add(new PointF((float)x1234, (float)y1234));
						return;
					}
					double middleAngle = Math.Atan2(y3 - y2, x3 - x2);
					angle1 = Math.Abs(middleAngle - Math.Atan2(y2 - y1, x2 - x1));
					angle2 = Math.Abs(Math.Atan2(y4 - y3, x4 - x3) - middleAngle);
					if (angle1 >= Math.PI)
					{
						angle1 = 2.0 * Math.PI - angle1;
					}
					if (angle2 >= Math.PI)
					{
						angle2 = 2.0 * Math.PI - angle2;
					}
					if (angle1 + angle2 < this.angleTolerance)
					{
						points.Add(new PointF((float)x1234, (float)y1234));
						return;
					}
					if (Math.Abs(this.cuspLimit) > 1E-10)
					{
						if (angle1 > this.cuspLimit)
						{
							points.Add(new PointF((float)x2, (float)y2));
							return;
						}
						if (angle2 > this.cuspLimit)
						{
							points.Add(new PointF((float)x3, (float)y3));
							return;
						}
					}
				}
			}
			else if (d2 > this.collinearityEpsilon)
			{
				if (d2 * d2 <= this.distanceToleranceSquare * (dx * dx + dy * dy))
				{
					if (this.angleTolerance < this.angleToleranceEpsilon)
					{
						points.Add(new PointF((float)x1234, (float)y1234));
						return;
					}
					angle1 = Math.Abs(Math.Atan2(y3 - y2, x3 - x2) - Math.Atan2(y2 - y1, x2 - x1));
					if (angle1 >= Math.PI)
					{
						angle1 = 2.0 * Math.PI - angle1;
					}
					if (angle1 < this.angleTolerance)
					{
						points.Add(new PointF((float)x2, (float)y2));
						points.Add(new PointF((float)x3, (float)y3));
						return;
					}
					if (Math.Abs(this.cuspLimit) > 1E-10 && angle1 > this.cuspLimit)
					{
						points.Add(new PointF((float)x2, (float)y2));
						return;
					}
				}
			}
			else if (d3 > this.collinearityEpsilon)
			{
				if (d3 * d3 <= this.distanceToleranceSquare * (dx * dx + dy * dy))
				{
					if (this.angleTolerance < this.angleToleranceEpsilon)
					{
						points.Add(new PointF((float)x1234, (float)y1234));
						return;
					}
					angle1 = Math.Abs(Math.Atan2(y4 - y3, x4 - x3) - Math.Atan2(y3 - y2, x3 - x2));
					if (angle1 >= Math.PI)
					{
						angle1 = 2.0 * Math.PI - angle1;
					}
					if (angle1 < this.angleTolerance)
					{
						points.Add(new PointF((float)x2, (float)y2));
						points.Add(new PointF((float)x3, (float)y3));
						return;
					}
					if (Math.Abs(this.cuspLimit) > 1E-10 && angle1 > this.cuspLimit)
					{
						points.Add(new PointF((float)x3, (float)y3));
						return;
					}
				}
			}
			else
			{
				dx = x1234 - (x1 + x4) / 2.0;
				dy = y1234 - (y1 + y4) / 2.0;
				if (dx * dx + dy * dy <= this.distanceToleranceSquare)
				{
					points.Add(new PointF((float)x1234, (float)y1234));
					return;
				}
			}
		}
		// Left half first, then right half, so points are appended in curve order.
		this.Subdivide(x1, y1, x12, y12, x123, y123, x1234, y1234, level + 1UL, ref points);
		this.Subdivide(x1234, y1234, x234, y234, x34, y34, x4, y4, level + 1UL, ref points);
	}
}

/*
 * Holds a cloned array of Point3D values together with its bounding corners and an Axis.
 * ComputeBounds must run before CompareTo, which orders instances by MinCorner.ujj. BuildAxis uses
 * the first, second and last points and the forward flag.
 */
using System;
using System.Drawing;

internal class PointSetBounds : System.IComparable {
	internal Point3D[]
	Points;
	private bool forward;
	internal Point3D
	Axis,
	MinCorner,
	MaxCorner;
	internal System.Drawing.Color OutlineColor;
    public PointSetBounds(Point3D[] points, bool forward)
    {
        // Clone copies the array but shares the Point3D objects it holds.
        Points = (Point3D[])points.Clone();
        this.forward = forward;
        MinCorner = null;
        MaxCorner = null;
    }
    public void ComputeBounds()
    {
		// Starting at the infinities lets the first point set every component; with no points the
		// corners stay infinite.
		MinCorner = new Point3D(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity);
		MaxCorner = new Point3D(float.NegativeInfinity, float.NegativeInfinity, float.NegativeInfinity);
		foreach (Point3D point in Points) {
			if (MinCorner.ujh > point.ujh) {
				MinCorner.ujh = point.ujh;
			}
			if (MinCorner.uji > point.uji) {
				MinCorner.uji = point.uji;
			}
			if (MinCorner.ujj > point.ujj) {
				MinCorner.ujj = point.ujj;
			}
			if (MaxCorner.ujh < point.ujh) {
				MaxCorner.ujh = point.ujh;
			}
			if (MaxCorner.uji < point.uji) {
				MaxCorner.uji = point.uji;
			}
			if (MaxCorner.ujj < point.ujj) {
				MaxCorner.ujj = point.ujj;
			}
		}
    }
    public void BuildAxis()
    {
		Point3D
		first,
		last;
		// Needs at least two points; with exactly two, first and last are equal.
		first = Point3D.ujl(Points[1], Points[0]);
		last = Point3D.ujl(Points[Points.Length - 1], Points[0]);
		// The forward flag picks the operand order passed to ujk.
		if (forward) {
			Axis = Point3D.ujk(first, last);
		} else {
			Axis = Point3D.ujk(last, first);
		}
		Axis.ujn();
    }
    public int CompareTo(object obj)
    {
		float
		otherDepth;
		otherDepth = ((PointSetBounds)obj).MinCorner.ujj;
		// A larger ujj sorts first: 2 against 5 returns 1, which places this instance after the
		// other.
		if (MinCorner.ujj < otherDepth) {
			return 1;
		}
		if (MinCorner.ujj > otherDepth) {
			return -1;
		}
		return 0;
    }
}

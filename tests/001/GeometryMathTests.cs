using System;
using System.Collections.Generic;
using System.Drawing;
using Xunit;

namespace Enterprise.Tests.Part1
{
	// The presentation library is not whole yet (see README, 001): no document job runs end to end. These test the
	// curve rules its compiled geometry code implements, through the first commit's own classes.
	public class GeometryMathTests
	{
		// (x - 1)(x - 2)(x - 3), coefficients from the constant term up
		private static readonly double[] Cubic = { -6d, 11d, -6d, 1d };

		[Fact]
		public void FindRootsInInterval_gives_each_real_root_inside_the_interval_in_order()
		{
			double[] roots = PolynomialRoots.FindRootsInInterval(Cubic, 0d, 3.7d);
			Assert.Equal(3, roots.Length);
			Assert.Equal(1d, roots[0], 6);
			Assert.Equal(2d, roots[1], 6);
			Assert.Equal(3d, roots[2], 6);

			double[] inner = PolynomialRoots.FindRootsInInterval(Cubic, 1.5d, 3.7d);
			Assert.Equal(new[] { 2d, 3d }, Array.ConvertAll(inner, r => Math.Round(r, 6)));
		}

		[Fact]
		public void FindRootsInInterval_keeps_a_root_that_lies_on_the_interval_boundary()
		{
			double[] roots = PolynomialRoots.FindRootsInInterval(Cubic, 1d, 2.5d);
			Assert.Equal(new[] { 1d, 2d }, Array.ConvertAll(roots, r => Math.Round(r, 6)));
		}

		[Fact]
		public void FindRootsInInterval_finds_the_roots_when_the_slope_is_zero_at_the_midpoint()
		{
			// x² - 1 on [-2, 2]: Newton starts at the midpoint 0, where the derivative is 0.
			double[] roots = PolynomialRoots.FindRootsInInterval(new[] { -1d, 0d, 1d }, -2d, 2d);
			Assert.Equal(new[] { -1d, 1d }, Array.ConvertAll(roots, r => Math.Round(r, 6)));
		}

		[Fact]
		public void CountRootsInInterval_counts_distinct_real_roots_by_sturm_sign_changes()
		{
			double[][] sequence = PolynomialRoots.BuildSturmSequence(Cubic);
			Assert.Equal(3, PolynomialRoots.CountRootsInInterval(sequence, 0d, 4d));
			Assert.Equal(1, PolynomialRoots.CountRootsInInterval(sequence, 1.5d, 2.5d));
			Assert.Equal(0, PolynomialRoots.CountRootsInInterval(sequence, 3.5d, 10d));
		}

		[Fact]
		public void Flatten_keeps_the_end_points_and_stays_within_tolerance_of_the_curve()
		{
			PointF p0 = new PointF(0, 0), p1 = new PointF(0, 300000), p2 = new PointF(400000, 300000), p3 = new PointF(400000, 0);
			CurveFlattener flattener = new CurveFlattener { Active = false };
			List<PointF> points = new List<PointF>();
			flattener.Flatten(p0, p1, p2, p3, ref points);

			Assert.True(points.Count > 4);
			Assert.Equal(p0, points[0]);
			Assert.Equal(p3, points[points.Count - 1]);
			double tolerance = Math.Sqrt(flattener.Tolerance);
			foreach (PointF p in points)
			{
				double nearest = double.MaxValue;
				for (int i = 0; i <= 2000; i++)
				{
					double t = i / 2000d, u = 1 - t;
					double x = u * u * u * p0.X + 3 * u * u * t * p1.X + 3 * u * t * t * p2.X + t * t * t * p3.X;
					double y = u * u * u * p0.Y + 3 * u * u * t * p1.Y + 3 * u * t * t * p2.Y + t * t * t * p3.Y;
					nearest = Math.Min(nearest, Math.Sqrt((x - p.X) * (x - p.X) + (y - p.Y) * (y - p.Y)));
				}
				Assert.True(nearest <= tolerance, "point " + p + " is " + nearest + " from the curve");
			}
		}

		[Fact]
		public void Elliptical_quadrants_each_start_where_the_previous_one_ended()
		{
			// one escape command: elliptical quadrants, x first, two points after the start (0,0): (100,100), (200,0)
			GridRecord segments = new GridRecord(326, 1, 2);
			segments.SetUInt32(0, 0xA702u);
			AnimationEffectTables geometry = new AnimationEffectTables();
			typeof(AnimationEffectTables).GetMethod("BuildPaths", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
				.Invoke(geometry, new object[] { segments, new System.Collections.ArrayList(), new long[] { 0, 0, 100, 100, 200, 0 }, 200L, 100L });
			AnimationTrack path = ((AnimationTrack[])typeof(AnimationEffectTables).GetField("Subpaths", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(geometry))[0];

			Assert.Equal(new[] { ConnectorType.MoveTo, ConnectorType.CubicBezierTo, ConnectorType.CubicBezierTo }, path.Commands);
			// the first leaves (0,0) across and ends going down; the second leaves (100,100) up and ends across
			Assert.Equal(new long[] { 0, 0, 50, 0, 100, 50, 100, 100, 100, 50, 150, 0, 200, 0 }, path.fre);
		}
	}
}

/*
 * Places text points along a sequence of measures, shrinking them uniformly when any point is
 * longer than its measure. ComputeSegments splits the points over the measures with Distribute,
 * gets the shrink factor from ComputeScale and applies it with ScaleAll. It then walks each
 * measure's points in order and bends their element paths onto the measure with
 * BuildPointSegments.
 */
using System;

using System.Collections.Generic;

namespace Spire.Presentation
{
	internal abstract class ScaledLayout : Spire.Presentation.ShapeNode3
	{
		internal override Spire.Presentation.Segment[] ComputeSegments(System.Collections.Generic.List<Spire.Presentation.ShapeNode3.ShapePoint> A_0)
		{
			Spire.Presentation.Measure[] array = this.GetMeasures();
			int[] array2 = Spire.Presentation.ShapeNode3.Distribute(A_0.Count, array.Length);
			// The factor starts at 1 and only decreases, so points are scaled down, never up.
			double num = this.ComputeScale(A_0, array, array2);
			if (num < 1.0)
			{
				this.ScaleAll(A_0, num);
			}
			System.Collections.Generic.List<Spire.Presentation.Segment> list = new System.Collections.Generic.List<Spire.Presentation.Segment>();
			int num2 = 0;
			int num3 = 0;
			while (num3 < array.Length)
			{
				Spire.Presentation.Measure measure = array[num3];
				int num4 = array2[num3];
				double num5 = 0.0;
				double num6 = 0.0;
				int num7 = 0;
				while (num7 < num4)
				{
					Spire.Presentation.ShapeNode3.ShapePoint point = A_0[num2 + num7];
					num5 += point.Advance();
					if (point.Height() > num6)
					{
						num6 = point.Height();
					}
					num7++;
				}
				// num5 starts as the measure's total advance. Measure 2 negates it and counts
				// upward, measure 1 with several points starts at three quarters of it, and all
				// others count down. Example with advances 10 and 20: measure 0 gives offsets 20
				// then 0, measure 2 gives -20 then 0, and measure 1 gives 12.5 then -7.5.
				if (num3 == 2)
				{
					num5 *= -1.0;
				}
				else if (num3 == 1 && num4 > 1)
				{
					num5 *= 0.75;
				}
				int num8 = 0;
				while (num8 < num4)
				{
					Spire.Presentation.ShapeNode3.ShapePoint point2 = A_0[num2];
					num5 = num5 + (num3 == 2 ? point2.Advance() : -point2.Advance());
					// Every point of a measure is passed the same tallest height num6, so all
					// points on one measure get the same vertical offset inside
					// BuildPointSegments.
					list.AddRange(this.BuildPointSegments(point2, measure.Offset(num5), num6));
					num2++;
					num8++;
				}
				num3++;
			}
			return list.ToArray();
		}

		/// <summary>
		/// Scales every point about the origin of the bounds of all points merged together, so the
		/// points shrink relative to one shared reference.
		/// </summary>
		private void ScaleAll(System.Collections.Generic.List<Spire.Presentation.ShapeNode3.ShapePoint> A_0, double A_1)
		{
			Spire.Presentation.ShapeNode3.ShapePoint merged = Spire.Presentation.ShapeNode3.ShapePoint.Merge(A_0);
			Spire.Presentation.Bounds2 bounds = merged.Bounds();
			Spire.Presentation.Point2D origin = bounds.Origin();
			foreach (Spire.Presentation.ShapeNode3.ShapePoint point in A_0)
			{
				point.ScaleAbout(origin, A_1);
			}
		}

		/// <summary>
		/// Returns the smallest ratio of measure length to point length over all points, walking
		/// them in the same order ComputeSegments uses and starting from 1. Example: a 100-long
		/// measure holding a 250-long point gives 0.4.
		/// </summary>
		private double ComputeScale(System.Collections.Generic.IList<Spire.Presentation.ShapeNode3.ShapePoint> A_0, Spire.Presentation.Measure[] A_1, int[] A_2)
		{
			double num = 1.0;
			int num2 = 0;
			int num3 = 0;
			while (num3 < A_1.Length)
			{
				Spire.Presentation.Measure measure = A_1[num3];
				int num4 = A_2[num3];
				int num5 = 0;
				while (num5 < num4)
				{
					Spire.Presentation.ShapeNode3.ShapePoint point = A_0[num2];
					double num6 = measure.Length() / point.Length();
					if (num6 < num)
					{
						num = num6;
					}
					num2++;
					num5++;
				}
				num3++;
			}
			return num;
		}

		/// <summary>
		/// Bends each element of one point onto the measure. The start offset comes from alignment:
		/// Center gives (L - len)/2, Right gives L - len, and anything else gives 0. Each element's
		/// center maps to the parameter (offset + width/2)/L. Example: L 200, point length 100,
		/// centered, element width 20 gives t = (50 + 10)/200 = 0.3.
		/// </summary>
		private Spire.Presentation.Segment[] BuildPointSegments(Spire.Presentation.ShapeNode3.ShapePoint A_0, Spire.Presentation.Measure A_1, double A_2)
		{
			System.Collections.Generic.List<Spire.Presentation.Segment> list = new System.Collections.Generic.List<Spire.Presentation.Segment>();
			double num = 0.0;
			if (A_0.Alignment() == Spire.Presentation.PointKind.Center)
			{
				num = (A_1.Length() - A_0.Length()) / 2.0;
			}
			else if (A_0.Alignment() == Spire.Presentation.PointKind.Right)
			{
				num = A_1.Length() - A_0.Length();
			}
			Spire.Presentation.ArcSegment direction = new Spire.Presentation.ArcSegment(this.Settings().Direction().X(), this.Settings().Direction().Y());
			Spire.Presentation.TextElement[] array = A_0.Items();
			int num2 = 0;
			while (num2 < array.Length)
			{
				Spire.Presentation.TextElement element = array[num2];
				double num3 = (num + element.Bounds().Width() / 2.0) / A_1.Length();
				Spire.Presentation.Point2D point = A_1.PointAt(num3);
				Spire.Presentation.ArcSegment tangent = A_1.TangentAt(num3, 1.0, true);
				Spire.Presentation.ArcSegment normal = Spire.Presentation.ArcSegment.Perpendicular(tangent.Normalize());
				// The anchor on the measure is shifted by the settings' direction vector before
				// paths are placed.
				point = Spire.Presentation.ArcSegment.Translate(point, direction);
				Spire.Presentation.GeometryPath2[] paths = element.Segment().Geometry().Paths();
				int num4 = 0;
				while (num4 < paths.Length)
				{
					Spire.Presentation.GeometryPath2 path = paths[num4];
					// Each path point is taken as origin minus point, where origin is the
					// element's bottom center raised by A_2 * 127 * 0.5. The point is then rebuilt
					// as anchor + normal * dx + tangent * dy, so the glyph turns with the measure.
					// Paths are rewritten in place in the element's own geometry.
					Spire.Presentation.Point2D origin = new Spire.Presentation.Point2D(element.Bounds().Left() + element.Bounds().Width() / 2.0, element.Bounds().Bottom() - A_2 * 127.0 * 0.5);
					int num5 = 0;
					while (num5 < path.Count())
					{
						Spire.Presentation.ArcSegment delta = Spire.Presentation.Point2D.Subtract(origin, path.GetPoint(num5));
						Spire.Presentation.ArcSegment shift = Spire.Presentation.ArcSegment.Add(Spire.Presentation.ArcSegment.Scale(normal, delta.X()), Spire.Presentation.ArcSegment.Scale(tangent, delta.Y()));
						path.SetPoint(num5, Spire.Presentation.ArcSegment.Translate(point, shift));
						num5++;
					}
					num4++;
				}
				list.Add(element.Segment());
				// Moving the offset on by the element's width makes the next element start where
				// this one ended.
				num = num + element.Bounds().Width();
				num2++;
			}
			return list.ToArray();
		}

		protected ScaledLayout()
		{
		}
	}
}

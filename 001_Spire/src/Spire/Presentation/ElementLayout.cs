/*
 * Lays out text points along paired measures. ComputeSegments expands the incoming points, splits
 * them into one group per pair of measures and merges each group. It then asks FitBounds to give
 * all groups boxes of common height and proportional width. Finally it hands each group, its box
 * and its two measures to BuildSegments. Measures are read in order as consecutive pairs.
 */
using System;

using System.Collections.Generic;

namespace Spire.Presentation
{
	internal abstract class ElementLayout : Spire.Presentation.ShapeNode3
	{
		internal override Spire.Presentation.Segment[] ComputeSegments(System.Collections.Generic.List<Spire.Presentation.ShapeNode3.ShapePoint> A_0)
		{
			// Measures pair up as (2i, 2i+1) for group i; with an odd count the last measure is
			// never read, because num is the integer half.
			Spire.Presentation.Measure[] array = this.GetMeasures();
			int num = array.Length / 2;
			System.Collections.Generic.List<Spire.Presentation.ShapeNode3.ShapePoint> list = Spire.Presentation.ShapeNode3.ShapePoint.Expand(A_0);
			// array2[i] is how many expanded points go to group i; the inner loop consumes them in
			// order through the running index num2, so each group takes a contiguous run of list.
			int[] array2 = Spire.Presentation.ShapeNode3.Distribute(list.Count, num);
			Spire.Presentation.ShapeNode3.ShapePoint[] array3 = new Spire.Presentation.ShapeNode3.ShapePoint[num];
			double[] array4 = new double[num];
			int num2 = 0;
			int num3 = 0;
			while (num3 < num)
			{
				int num4 = array2[num3];
				Spire.Presentation.ShapeNode3.ShapePoint[] array5 = new Spire.Presentation.ShapeNode3.ShapePoint[num4];
				int num5 = 0;
				while (num5 < num4)
				{
					array5[num5] = list[num2];
					num2++;
					num5++;
				}
				array3[num3] = Spire.Presentation.ShapeNode3.ShapePoint.Merge(array5);
				// Each group's target length is the mean of its two measures, e.g. lengths 300 and
				// 100 give 200; FitBounds divides widths by it.
				array4[num3] = (array[num3 * 2].Length() + array[num3 * 2 + 1].Length()) / 2.0;
				num3++;
			}
			Spire.Presentation.Bounds3[] array6 = this.FitBounds(array3, array4);
			List<Spire.Presentation.Segment> list2 = new List<Spire.Presentation.Segment>();
			int num6 = 0;
			while (num6 < num)
			{
				Spire.Presentation.ShapeNode3.ShapePoint point = array3[num6];
				list2.AddRange(this.BuildSegments(point.Items(), array6[num6], array[num6 * 2], array[num6 * 2 + 1]));
				num6++;
			}
			return list2.ToArray();
		}

		/// <summary>
		/// Pads every group's outline bounds so all share the tallest height and each width equals
		/// the largest width-to-target ratio times its own target. Example: widths 100 and 60 with
		/// targets 2 and 1 give ratios 50 and 60, so the first box grows to 120 and the second
		/// stays 60. A single group keeps its bounds unpadded.
		/// </summary>
		private Spire.Presentation.Bounds3[] FitBounds(Spire.Presentation.ShapeNode3.ShapePoint[] A_0, double[] A_1)
		{
			Spire.Presentation.Bounds2[] array = new Spire.Presentation.Bounds2[A_0.Length];
			int num = 0;
			while (num < A_0.Length)
			{
				Spire.Presentation.Bounds2 bounds = A_0[num].Outline().GetBounds();
				array[num] = bounds;
				num++;
			}
			if (A_0.Length > 1)
			{
				double num2 = (double)array[0].Height();
				double num3 = (double)array[0].Width() / A_1[0];
				int num4 = 1;
				while (num4 < array.Length)
				{
					Spire.Presentation.Bounds2 current = array[num4];
					if ((double)current.Height() > num2)
					{
						num2 = (double)current.Height();
					}
					if ((double)current.Width() / A_1[num4] > num3)
					{
						num3 = (double)current.Width() / A_1[num4];
					}
					num4++;
				}
				int num7 = 0;
				while (num7 < array.Length)
				{
					Spire.Presentation.Bounds2 bounds2 = array[num7];
					// Vertical padding is always split evenly above and below. Horizontal padding
					// depends on alignment: Center splits it, Right adds it all on the left, and
					// any other alignment adds it on the right.
					double num5 = num2 - (double)bounds2.Height();
					double num6 = num3 * A_1[num7] - (double)bounds2.Width();
					if (A_0[num7].Alignment() == Spire.Presentation.PointKind.Center)
					{
						array[num7] = new Spire.Presentation.Bounds2((double)bounds2.Left() - num6 / 2.0, (double)bounds2.Top() - num5 / 2.0, (double)bounds2.Right() + num6 / 2.0, (double)bounds2.Bottom() + num5 / 2.0);
					}
					else if (A_0[num7].Alignment() == Spire.Presentation.PointKind.Right)
					{
						array[num7] = new Spire.Presentation.Bounds2((double)bounds2.Left() - num6, (double)bounds2.Top() - num5 / 2.0, (double)bounds2.Right(), (double)bounds2.Bottom() + num5 / 2.0);
					}
					else
					{
						array[num7] = new Spire.Presentation.Bounds2((double)bounds2.Left(), (double)bounds2.Top() - num5 / 2.0, (double)bounds2.Right() + num6, (double)bounds2.Bottom() + num5 / 2.0);
					}
					num7++;
				}
			}
			Spire.Presentation.Bounds3[] array2 = new Spire.Presentation.Bounds3[array.Length];
			int num8 = 0;
			while (num8 < array2.Length)
			{
				array2[num8] = new Spire.Presentation.Bounds3(array[num8]);
				num8++;
			}
			return array2;
		}

		protected ElementLayout()
		{
		}
	}
}

/*
 * Builds the shapes and label placement for a pie chart. DrawPieSlices sums the absolute point
 * values, builds each slice's pie path (moved outward by its explosion) and stores it as the
 * point's fill and outline, while gathering every slice into one shared path. A second pass gives
 * each label its mid-slice angle and an anchor on the slice's outer arc, lays out its text, and
 * may draw a leader line. DrawSliceOutline picks an edge of the label from where the anchor lies
 * and uses TryDrawLeader to test one or two elbow routes against the shared slice path. PlaceLabel
 * lowers a point's explosion one step at a time until the label bounds fit the chart or the
 * explosion reaches zero, then translates the render context.
 */
using System;
using System.Drawing ;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace Spire.Presentation
{
	internal partial struct PieLabelLayout
	{

		private static void DrawSliceOutline(RenderContext3 A_0, AxisOwner A_1, GraphicsPath A_2, RectangleF A_3, PointF A_4, float A_5)
		{
			// The anchor is pushed one unit away from the centre of all slices on each axis; the
			// overlap test in TryDrawLeader ends at this shifted point, while the drawn line still
			// ends at the real anchor.
			RectangleF rectangleF= PathConverter.GetBounds(A_2);
			PointF point = new PointF(rectangleF.X + rectangleF.Width / 2, rectangleF.Y + rectangleF.Height / 2);
			PointF pointF = A_4;
			if (A_4.X < point.X)
			{
				pointF.X -= 1;
			}
			else
			{
				pointF.X += 1;
			}
			if (A_4.Y < point.Y)
			{
				pointF.Y -= 1;
			}
			else
			{
				pointF.Y += 1;
			}
			// Attachment points: left edge two thirds down, top edge one third across, right edge
			// two thirds down, bottom edge one third across.
			PointF pointF2 = new PointF(A_3.Left, A_3.Top + A_3.Height / 3 * 2);
			PointF pointF3 = new PointF(A_3.Left + A_3.Width / 3, A_3.Top);
			PointF pointF4 = new PointF(A_3.Right, A_3.Top + A_3.Height / 3 * 2);
			PointF pointF5 = new PointF(A_3.Left + A_3.Width / 3, A_3.Bottom);
			// Diagonal codes (2, 4, 6, 8) try a horizontal route first and fall back to a vertical
			// one. Code 0 (anchor within both bands of the label) matches no case, so no leader is
			// drawn. Example: label (0,0,30,15) and anchor (50,20) give code 2, first trying
			// (30,10) to (30+A_5,10).
			int num = PieLabelLayout.ComputeOutcode(A_4, A_3);
			PointF pointF6 = PointF.Empty;
			switch (num)
			{
			case 1:
				pointF6 = new PointF(pointF4.X + A_5, pointF4.Y);
				// The last argument rejects an elbow that overshoots the anchor, here an elbow to
				// the right of it.
				PieLabelLayout.TryDrawLeader(A_0, A_1, A_2, pointF4, pointF6, pointF, A_4, pointF6.X <= A_4.X);
				break;
			case 2:
				pointF6 = new PointF(pointF4.X + A_5, pointF4.Y);
				if (!PieLabelLayout.TryDrawLeader(A_0, A_1, A_2, pointF4, pointF6, pointF, A_4, pointF6.X <= A_4.X))
				{
					pointF6 = new PointF(pointF5.X, pointF5.Y + A_5);
					PieLabelLayout.TryDrawLeader(A_0, A_1, A_2, pointF5, pointF6, pointF, A_4, pointF6.Y <= A_4.Y);
				}
				break;
			case 3:
				pointF6 = new PointF(pointF5.X, pointF5.Y + A_5);
				PieLabelLayout.TryDrawLeader(A_0, A_1, A_2, pointF5, pointF6, pointF, A_4, pointF6.Y <= A_4.Y);
				break;
			case 4:
				pointF6 = new PointF(pointF2.X - A_5, pointF2.Y);
				if (!PieLabelLayout.TryDrawLeader(A_0, A_1, A_2, pointF2, pointF6, pointF, A_4, pointF6.X >= A_4.X))
				{
					pointF6 = new PointF(pointF5.X, pointF5.Y + A_5);
					PieLabelLayout.TryDrawLeader(A_0, A_1, A_2, pointF5, pointF6, pointF, A_4, pointF6.Y <= A_4.Y);
				}
				break;
			case 5:
				pointF6 = new PointF(pointF2.X - A_5, pointF2.Y);
				PieLabelLayout.TryDrawLeader(A_0, A_1, A_2, pointF2, pointF6, pointF, A_4, pointF6.X >= A_4.X);
				break;
			case 6:
				pointF6 = new PointF(pointF2.X - A_5, pointF2.Y);
				if (!PieLabelLayout.TryDrawLeader(A_0, A_1, A_2, pointF2, pointF6, pointF, A_4, pointF6.X >= A_4.X))
				{
					pointF6 = new PointF(pointF3.X, pointF3.Y - A_5);
					PieLabelLayout.TryDrawLeader(A_0, A_1, A_2, pointF3, pointF6, pointF, A_4, pointF6.Y >= A_4.Y);
				}
				break;
			case 7:
				pointF6 = new PointF(pointF3.X, pointF3.Y - A_5);
				PieLabelLayout.TryDrawLeader(A_0, A_1, A_2, pointF3, pointF6, pointF, A_4, pointF6.Y >= A_4.Y);
				break;
			case 8:
				pointF6 = new PointF(pointF4.X + A_5, pointF4.Y);
				if (!PieLabelLayout.TryDrawLeader(A_0, A_1, A_2, pointF4, pointF6, pointF, A_4, pointF6.X <= A_4.X))
				{
					pointF6 = new PointF(pointF3.X, pointF3.Y - A_5);
					PieLabelLayout.TryDrawLeader(A_0, A_1, A_2, pointF3, pointF6, pointF, A_4, pointF6.Y >= A_4.Y);
				}
				break;
			}
		}

		/// <summary>
		/// A route is rejected if the pen-widened test path overlaps the slice region or the elbow
		/// passes the anchor. An accepted route is drawn to the real target with a pen made from
		/// the test path.
		/// </summary>
		private static bool TryDrawLeader(RenderContext3 context, AxisOwner owner, GraphicsPath slices, PointF anchor, PointF elbow, PointF shiftedTarget, PointF target, bool pointsToTarget)
		{
			GraphicsPath graphicsPath = new GraphicsPath();
			graphicsPath.AddLine(anchor, elbow);
			graphicsPath.AddLine(elbow, shiftedTarget);
			graphicsPath.Widen(owner.CreatePen(graphicsPath));
			Region region = new Region(graphicsPath);
			region.Intersect(slices);
			if (!context.GetCanvas().IsEmpty(region) || !pointsToTarget)
			{
				return false;
			}
			GraphicsPath leaderPath = new GraphicsPath();
			leaderPath.AddLine(anchor, elbow);
			leaderPath.AddLine(elbow, target);
			context.DrawPath(owner.CreatePen(graphicsPath), leaderPath);
			return true;
		}

		/// <summary>
		/// Comparisons are strict, so an anchor lying exactly on a label edge counts as inside that
		/// band.
		/// </summary>
		private static int ComputeOutcode(PointF A_0, RectangleF A_1)
		{
			int result = 0;
			if (A_1.Right < A_0.X)
			{
				if (A_1.Bottom < A_0.Y)
				{
					result = 2;
				}
				else if (A_1.Top > A_0.Y)
				{
					result = 8;
				}
				else
				{
					result = 1;
				}
			}
			else if (A_1.Left > A_0.X)
			{
				if (A_1.Bottom < A_0.Y)
				{
					result = 4;
				}
				else if (A_1.Top > A_0.Y)
				{
					result = 6;
				}
				else
				{
					result = 5;
				}
			}
			else
			{
				if (A_1.Bottom < A_0.Y)
				{
					result = 3;
				}
				else if (A_1.Top > A_0.Y)
				{
					result = 7;
				}
				else
				{
					result = 0;
				}
			}
			return result;
		}

		private static PointF PointOnCircle(double A_0, double A_1, double A_2, double A_3)
		{
			// Degrees are turned into radians modulo 2π. Y is subtracted because screen y grows
			// downward, so angles run counter-clockwise on screen. Example: centre (100,100), 90°,
			// radius 10 gives (100,90).
			double num = A_2 * 3.1415926535897931 / 180.0 % 6.2831853071795862;
			double num2 = A_3 * Math.Cos(num);
			double num3 = A_3 * Math.Sin(num);
			num2 = A_0 + num2;
			num3 = A_1 - num3;
			return new PointF((float)num2, (float)num3);
		}

		private static bool IsRectangleWithin(RectangleF A_0, Rectangle A_1)
		{
			return PieLabelLayout.IsRectangleContained(A_0, new RectangleF(A_1.X, A_1.Y, A_1.Width, A_1.Height));
		}

		/// <summary>
		/// Edges are inclusive, so a rectangle touching the boundary still counts as contained.
		/// </summary>
		private static bool IsRectangleContained(RectangleF A_0, RectangleF A_1)
		{
			if (A_0.Left < A_1.Left)
			{
				return false;
			}
			if (A_0.Right > A_1.Right)
			{
				return false;
			}
			if (A_0.Top < A_1.Top)
			{
				return false;
			}
			if (A_0.Bottom > A_1.Bottom)
			{
				return false;
			}
			return true;
		}

		private static void PlaceLabel(DataPoint A_0, Rectangle A_1, double A_2, double A_3, double A_4)
		{
			ChartModel chartModel = A_0.GetChart();
			RenderContext3 renderContext = chartModel.GetRenderContext();
			Rectangle rectangle = new Rectangle(0, 0, chartModel.GetWidth(), chartModel.GetHeight());
			int num = A_0.GetExplosion();
			// Explosion is a percentage of the radius. Example: width 200 gives radius 100, and
			// explosion 25 gives an offset of 25 along the slice's mid-angle A_4 - A_3/2.
			double num2 = A_1.X + A_1.Width / 2.0;
			double num3 = A_1.Y + A_1.Height / 2.0;
			double num4 = A_1.Width / 2.0;
			double num5 = num4 * (double)num / 100.0;
			PointF pointF = PieLabelLayout.PointOnCircle(num2, num3, A_4 - A_3 / 2.0, num5);
			Rectangle rectangle2 = new Rectangle(MathHelper3.Round((double)pointF.X - num4), MathHelper3.Round((double)pointF.Y - num4), A_1.Width, A_1.Height);
			RectangleF ipe = PieLabelLayout.GetLabelBounds(rectangle2, A_2, A_3);
			if (num > 0)
			{
				// Each pass moves the explosion one step toward zero. At zero the loop stops even
				// if the label still does not fit.
				while (!PieLabelLayout.IsRectangleWithin(ipe, rectangle) && num > 0)
				{
					num--;
					num5 = num4 * (double)num / 100.0;
					pointF = PieLabelLayout.PointOnCircle(num2, num3, A_4 - A_3 / 2.0, num5);
					rectangle2 = new Rectangle(MathHelper3.Round((double)pointF.X - num4), MathHelper3.Round((double)pointF.Y - num4), A_1.Width, A_1.Height);
					ipe = PieLabelLayout.GetLabelBounds(rectangle2, A_2, A_3);
				}
			}
			else
			{
				while (!PieLabelLayout.IsRectangleWithin(ipe, rectangle) && num < 0)
				{
					num++;
					num5 = num4 * (double)num / 100.0;
					pointF = PieLabelLayout.PointOnCircle(num2, num3, A_4 - A_3 / 2.0, num5);
					rectangle2 = new Rectangle(MathHelper3.Round((double)pointF.X - num4), MathHelper3.Round((double)pointF.Y - num4), A_1.Width, A_1.Height);
					ipe = PieLabelLayout.GetLabelBounds(rectangle2, A_2, A_3);
				}
			}
			// The context is moved by the final offset of the slice from the pie centre.
			Matrix matrix = new Matrix();
			matrix.Translate((float)(pointF.X - num2), (float)(pointF.Y - num3));
			renderContext.MultiplyTransform(matrix);
		}

		private static void DrawPieSlices(RenderContext3 A_0, ChartModel A_1, Rectangle A_2, ChartSeries2 A_3)
		{
			A_1.ResetLayout();
			int num = A_3.GetLabelPosition();
			double total = 0.0;
			DataPointCollection2 points = A_3.GetDataPoints();
			int i = 0;
			while (i < points.Count)
			{
				// Absolute values are summed, so negative points take up slices of the pie by
				// their magnitude.
				total += Math.Abs(points.GetItem(i).GetValue());
				i++;
			}
			double num2 = A_2.X + A_2.Width / 2.0;
			double num3 = A_2.Y + A_2.Height / 2.0;
			GraphicsPath graphicsPath = new GraphicsPath();
			// num4 is the GDI+ start angle, which runs clockwise from +x; subtracting 90 puts the
			// first slice at the top. num6 is the same position as a counter-clockwise angle, used
			// for the mid-slice direction.
			double num4 = (double)(A_3.GetFirstSliceAngle() - 90f);
			double num5 = 0.0;
			double num6 = (double)(90f - A_3.GetFirstSliceAngle());
			int j = 0;
			while (j < points.Count)
			{
				points.GetPoint(j).GetDataLabel();
				num5 = PieLabelLayout.GetSweepAngle(points.GetItem(j).GetValue(), total);
				double num7 = (num6 - num5 / 2.0) * 3.1415926535897931 / 180.0 % 6.2831853071795862;
				DataPoint dataPoint = points.GetPoint(j);
				double num8 = dataPoint.GetExplosion() / 100f;
				// The radius shrinks so that the exploded slice's outer edge stays at half the
				// width. Example: width 200 and explosion 20 give radius 83.33 and offset 16.67,
				// totalling 100.
				double num9 = A_2.Width / 2.0 / (1.0 + num8);
				double num10 = num9 * num8;
				double num11 = num2 + num10 * Math.Cos(num7);
				double num12 = num3 - num10 * Math.Sin(num7);
				Rectangle rectangle = new Rectangle((int)(num11 - num9), (int)(num12 - num9), (int)(2.0 * num9), (int)(2.0 * num9));
				// A zero sweep becomes 0.001 so AddPie still receives a non-zero angle; this runs
				// after the direction num7 has already been computed.
				if (num5 == 0.0)
				{
					num5 = 0.001;
				}
				GraphicsPath slicePath = new GraphicsPath();
				slicePath.AddPie(rectangle, (float)num4, (float)num5);
				graphicsPath.AddPie(rectangle, (float)num4, (float)num5);
				dataPoint.GetFillShape().SetPath(slicePath);
				// A slice that fills the whole circle gets an outline that is only its arc, with
				// no radial edges.
				if (num5 == 360.0)
				{
					slicePath = new GraphicsPath();
					slicePath.AddArc(rectangle, (float)num4, (float)num5);
				}
				dataPoint.GetOutlineShape().SetPath(slicePath);
				num4 += num5;
				num6 -= num5;
				j++;
			}
			double num13 = (double)(90f - A_3.GetFirstSliceAngle());
			int k = 0;
			while (k < points.Count)
			{
				DataPoint dataPoint2 = points.GetPoint(k);
				DataLabel dataLabel = dataPoint2.GetDataLabel();
				double num14;
				// When the total is zero, every point uses the fraction 0.01 instead of dividing
				// by zero.
				if (total == 0.0)
				{
					num14 = 0.01;
				}
				else
				{
					num14 = Math.Abs(dataPoint2.GetValue()) / total;
				}
				num5 = PieLabelLayout.GetSweepAngle(points.GetItem(k).GetValue(), total);
				double num15 = (num13 - num5 / 2.0) % 360.0;
				double num16 = num15 * 3.1415926535897931 / 180.0;
				// The label angle is stored in radians, measured counter-clockwise from +x.
				dataLabel.Angle = num16;
				double num17 = dataPoint2.GetExplosion() / 100f;
				double num18 = A_2.Width / 2.0 / (1.0 + num17);
				// Radius times (1 + explosion) reaches the outer arc of the exploded slice, so the
				// anchor lies on the slice edge along its mid-angle.
				double num19 = (1.0 + num17) * num18 * Math.Cos(num16);
				double num20 = (1.0 + num17) * num18 * Math.Sin(num16);
				num19 = num2 + num19;
				num20 = num3 - num20;
				RectangleF rectangleF = dataLabel.Bounds;
				// The bounds are adjusted before text layout and before the leader line uses them.
				A_1.AdjustLabelBounds(ref rectangleF);
				PieLabelLayout.LayoutTextLines(A_0, A_1, num, k, num14, rectangleF, 0.0);
				dataLabel.AnchorPoint = new PointF((float)num19, (float)num20);
				float num21 = (float)(num18 * aems);
				// A leader line is drawn only when the series has leader lines, and is skipped
				// only when the label layout is both manual and hidden.
				if (A_3.HasLeaderLines() && (!dataLabel.GetLayout().IsManual() || !dataLabel.GetLayout().IsHidden()))
				{
					PieLabelLayout.DrawSliceOutline(A_0, A_3.GetAxisOwner(), graphicsPath, rectangleF, dataLabel.AnchorPoint, num21);
				}
				// Subtracting the sweep moves the counter-clockwise angle to the next slice,
				// matching num6 in the first loop.
				num13 -= num5;
				k++;
			}
		}
	}
}

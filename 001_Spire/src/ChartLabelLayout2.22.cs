/*
 * Geometry and drawing helpers for a chart whose corner points come from GetBranchCorners, picked
 * by an index 0 to 3 that depends on the side of a center X and on the vertical half.
 * DrawStackedSegment builds eight corners for one segment with separately scaled top and bottom
 * widths and hands them to DrawBoxFaces. DrawQuadFace fills and outlines one four-point face,
 * choosing a plain or 0.6666667-factor brush from the chart's angle value. ComputeLabelAnchor
 * places a point with the same corner lookup. GetValueRatio, SumSeriesValues and GetStackRange
 * scan values across all series to find positive and negative extents.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

internal partial struct ChartLabelLayout2
{
	private static void DrawQuadFace(RenderContext2 A_0, ChartModel2 A_1, DataPoint3 A_2, System.Drawing.PointF[] A_3, System.Drawing.PointF[] A_4)
	{
		if (A_3 == null || A_4 == null || A_2 == null)
		{
			return;
		}
		// The polygon runs A_3[0], A_4[0], A_4[1], A_3[1], so A_3 and A_4 must each hold at least
		// two points.
		Fill2 fill = A_2.amie();
		System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
		path.AddPolygon(new System.Drawing.PointF[]
		{
			A_3[0],
			A_4[0],
			A_4[1],
			A_3[1]
		});
		path.CloseAllFigures();
		// This plain brush is the default, and it stays when no branch below replaces it, for
		// example at an oblique angle when A_3[1] and A_4[1] share an X or a Y.
		System.Drawing.Brush brush = fill.vcv(path);
		int angle = A_1.__n785f3ec7eb32f30b90cd0fcf();
		// At 180 the result is the reverse of 0 and 360: the factor brush is used when A_4[1] lies
		// lower than A_4[0] at 0 or 360, but higher at 180.
		if (angle == 0 || angle == 360 || angle == 180)
		{
			if (A_4[1].Y > A_4[0].Y)
			{
				if (angle == 180)
				{
					brush = fill.vcv(path);
				}
				else
				{
					brush = fill.vcv(path, 0.6666667f);
				}
			}
			else if (angle == 180)
			{
				brush = fill.vcv(path, 0.6666667f);
			}
			else
			{
				brush = fill.vcv(path);
			}
		}
		else if (angle == 90 || angle == 270)
		{
			if (A_4[0].Y > A_3[0].Y)
			{
				brush = fill.vcv(path);
			}
			else
			{
				brush = fill.vcv(path, 0.6666667f);
			}
		}
		else if (A_3[1].X != A_4[1].X && A_3[1].Y != A_4[1].Y)
		{
			// Y is negated (0 minus Y) so the line is measured upward. Example: A_3[1]=(10,20) and
			// A_4[1]=(0,0) give slope -2 and intercept 0. For A_4[0]=(5,5), pointY is -5 and lineY
			// is -10, so at angle 45 the factor brush is chosen.
			float num = 0f;
			float slope = (num - A_3[1].Y - (num - A_4[1].Y)) / (A_3[1].X - A_4[1].X);
			float intercept = num - A_4[1].Y - slope * A_4[1].X;
			float pointY = num - A_4[0].Y;
			float lineY = slope * A_4[0].X + intercept;
			if ((angle > 0 && angle < 90) || (angle > 270 && angle < 360))
			{
				if (pointY > lineY)
				{
					brush = fill.vcv(path, 0.6666667f);
				}
				else
				{
					brush = fill.vcv(path);
				}
			}
			else if (angle > 90 && angle < 270)
			{
				if (pointY < lineY)
				{
					brush = fill.vcv(path, 0.6666667f);
				}
				else
				{
					brush = fill.vcv(path);
				}
			}
		}
		// The fill is drawn first, then the four edges are stroked in polygon order so the outline
		// sits on top.
		A_0.__n5feceb66ffc86f38d952786c(brush, path);
		System.Drawing.Pen pen = A_2.amif().tdc(path);
		A_0.__n5feceb66ffc86f38d952786c(pen, A_3[0], A_4[0]);
		A_0.__n5feceb66ffc86f38d952786c(pen, A_4[0], A_4[1]);
		A_0.__n5feceb66ffc86f38d952786c(pen, A_4[1], A_3[1]);
		A_0.__n5feceb66ffc86f38d952786c(pen, A_3[1], A_3[0]);
	}

	private static System.Drawing.PointF ComputeLabelAnchor(ChartModel2 A_0, float A_1, float A_2, float A_3, float A_4, float A_5, int A_6, int A_7, bool A_8)
	{
		// Integer division maps angles 0–44 to sector 0, 45–89 to 1, and so on up to 360 → 8. Any
		// sector without a case keeps both offsets at 0.
		int sector = A_0.__n785f3ec7eb32f30b90cd0fcf() / 45;
		float offsetX = 0f;
		float offsetY = 0f;
		switch (sector)
		{
		case 0:
		case 8:
			offsetX = A_4 / 2f;
			break;
		case 1:
		case 2:
			offsetX = A_4;
			offsetY = A_5 / 2f;
			break;
		case 3:
		case 4:
			offsetX = A_4 / 2f;
			offsetY = A_5;
			break;
		case 5:
		case 6:
			offsetX = 0f;
			offsetY = A_5 / 2f;
			break;
		case 7:
			offsetX = A_4 / 2f;
			break;
		}
		float center = A_0.aghk().ageq();
		A_3 += offsetX;
		float gap = ChartMetrics.agew;
		if (A_8)
		{
			A_2 -= gap;
		}
		else
		{
			A_2 += gap;
		}
		AxisScale axisScale = A_0.aghi();
		float depth = A_5 * A_0.__nc2356069e9d1e79ca9243781() / 100f;
		float step = A_0.aghk().ages() / A_7;
		float middle = A_7 / 2f;
		if (axisScale.__n2c624232cdd221771294dfbb())
		{
			// Mirrors the index. With A_7=4, index 1 becomes 4.
			A_6 = A_7 + 1 - A_6;
		}
		float width;
		float height;
		// When the flag is set, this branch is taken even if the mirrored index is at or below
		// middle. In that case (A_6 - middle) is negative or zero.
		if (!(A_6 <= middle) || axisScale.__n2c624232cdd221771294dfbb())
		{
			// Both heights and widths are doubled before the lookup. Example: A_7=4 gives middle
			// 2, and A_6=3 gives a first term of 1*step.
			height = ((A_6 - middle) * step - depth / 2f - A_5 + offsetY) * 2f;
			if (A_3 <= center)
			{
				width = 2f * (center - A_3);
				return GetBranchCorners(A_0, A_1 + A_2, width, height, 3);
			}
			width = 2f * (A_3 - center);
			return GetBranchCorners(A_0, A_1 + A_2, width, height, 2);
		}
		height = ((middle - A_6) * step + depth / 2f + A_5 - offsetY) * 2f;
		if (A_3 <= center)
		{
			width = 2f * (center - A_3);
			return GetBranchCorners(A_0, A_1 + A_2, width, height, 0);
		}
		width = 2f * (A_3 - center);
		return GetBranchCorners(A_0, A_1 + A_2, width, height, 1);
	}

	internal static double GetValueRatio(DataPoint3 A_0)
	{
		double positiveRange = 0.0;
		double negativeRange = 0.0;
		// The largest positive and negative distances from origin are gathered over every series
		// at each index of this point's collection. Null points are skipped.
		AxisScale axisScale = A_0.__ne7f6c011776e8db7cd330b54().aghg();
		double origin = axisScale.__nd4735e3a265e16eee03f5971();
		ChartBuilder chartBuilder = A_0.__ne7f6c011776e8db7cd330b54().aghe();
		chartBuilder.avmb();
		for (int i = 0; i < A_0.amic().Count; i++)
		{
			for (int j = 0; j < chartBuilder.Count; j++)
			{
				DataPoint3 point = chartBuilder.avlw(j).avko().aeog(i);
				if (point == null)
				{
					continue;
				}
				double value = point.__n3fdba35f04dc8c462986c992();
				if (value > origin && positiveRange < value - origin)
				{
					positiveRange = value - origin;
				}
				if (value < origin && negativeRange < origin - value)
				{
					negativeRange = origin - value;
				}
			}
		}
		// Example: origin 0, positive range 10, scaled value 4 → (10-4)/10 = 0.6. A range of zero
		// returns 1.0 so there is no division by zero.
		double scaled = axisScale.__n19581e27de7ced00ff1ce50b(A_0.__n3fdba35f04dc8c462986c992());
		if (A_0.__n3fdba35f04dc8c462986c992() >= origin)
		{
			if (positiveRange == 0.0)
			{
				return 1.0;
			}
			return (positiveRange - (scaled - origin)) / positiveRange;
		}
		if (negativeRange == 0.0)
		{
			return 1.0;
		}
		return (negativeRange - (origin - scaled)) / negativeRange;
	}

	internal static void SumSeriesValues(ChartBuilder A_0, int A_1, out double A_2, out double A_3)
	{
		A_2 = 0.0;
		A_3 = 0.0;
		for (int i = 0; i < A_0.Count; i++)
		{
			// Zeros add to neither sum. Values 3, -2, 5, 0 give A_2=8 and A_3=-2.
			double num = A_0.avlw(i).avko().__n5feceb66ffc86f38d952786c(A_1).__n3fdba35f04dc8c462986c992();
			if (num > 0.0)
			{
				A_2 += num;
			}
			else if (num < 0.0)
			{
				A_3 += num;
			}
		}
	}

	internal static void GetStackRange(ChartBuilder A_0, int A_1, out double A_2, out double A_3)
	{
		// Both start at 0, so A_2 is never below 0 and A_3 is never above 0. A count of zero
		// returns 0 and 0.
		A_2 = 0.0;
		A_3 = 0.0;
		int num = A_0.avmb();
		for (int i = 0; i < num; i++)
		{
			double num2;
			double num3;
			SumSeriesValues(A_0, i, out num2, out num3);
			if (num2 > A_2)
			{
				A_2 = num2;
			}
			if (num3 < A_3)
			{
				A_3 = num3;
			}
		}
	}

	private static void DrawStackedSegment(RenderContext2 A_0, DataPoint3 A_1, ChartModel2 A_2, float A_3, float A_4, float A_5, float A_6, float A_7, float A_8, float A_9)
	{
		System.Drawing.PointF[] corners = new System.Drawing.PointF[8];
		float center = A_2.aghk().ageq();
		A_1.amic().aeof();
		int offset = 3;
		System.Drawing.PointF point = System.Drawing.PointF.Empty;
		// Each edge is inset by half the width removed by its scale, which centers it. Example:
		// A_3=0, A_4=10, A_9=0.5 give topLeft 2.5 and a top width of 5.
		float bottomLeft = A_3 + A_4 * (1f - A_8) / 2f;
		float topLeft = A_3 + A_4 * (1f - A_9) / 2f;
		// On the first pass offset is 3, so top corners go to 0 and 3 and bottom corners to 4 and
		// 7. On the second pass offset is 1, filling 1, 2, 5 and 6.
		for (int i = 0; i < 2; i++)
		{
			float width;
			if (topLeft <= center)
			{
				width = 2f * (center - topLeft);
				corners[i] = GetBranchCorners(A_2, A_6, width, A_5 * A_9, 0);
				corners[i + offset] = GetBranchCorners(A_2, A_6, width, A_5 * A_9, 3);
			}
			else
			{
				width = 2f * (topLeft - center);
				corners[i] = GetBranchCorners(A_2, A_6, width, A_5 * A_9, 1);
				corners[i + offset] = GetBranchCorners(A_2, A_6, width, A_5 * A_9, 2);
			}
			if (bottomLeft <= center)
			{
				width = 2f * (center - bottomLeft);
				point = GetBranchCorners(A_2, A_6, width, A_5 * A_8, 0);
				corners[i + 4].X = point.X;
				// Bottom corners are shifted down by A_7 relative to the top corners.
				corners[i + 4].Y = point.Y + A_7;
				point = GetBranchCorners(A_2, A_6, width, A_5 * A_8, 3);
				corners[i + offset + 4].X = point.X;
				corners[i + offset + 4].Y = point.Y + A_7;
			}
			else
			{
				width = 2f * (bottomLeft - center);
				point = GetBranchCorners(A_2, A_6, width, A_5 * A_8, 1);
				corners[i + 4].X = point.X;
				corners[i + 4].Y = point.Y + A_7;
				point = GetBranchCorners(A_2, A_6, width, A_5 * A_8, 2);
				corners[i + offset + 4].X = point.X;
				corners[i + offset + 4].Y = point.Y + A_7;
			}
			offset = 1;
			// Each edge advances by its scaled width, so the second pass computes the right-hand
			// corners.
			topLeft += A_4 * A_9;
			bottomLeft += A_4 * A_8;
		}
		DrawBoxFaces(A_0, A_2, A_1, corners, A_7);
	}
}

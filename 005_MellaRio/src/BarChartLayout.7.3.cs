/*
 * Lays out stacked bar-chart segments as layers of shapes. It builds a baseline layer first, then
 * one layer per series whose top edge sits at that series' running stacked total, and collects
 * label anchors as it goes. Each layer holds one PointF array per column from InterpolateCurve, so
 * series n's band lies between layer n and layer n-1. A line-aligned category axis is handed to
 * TraceSegments instead, and the finished layers and labels go to PaintSegments and then
 * Painter.bbhq.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct BarChartLayout
{
	internal static void BuildSegments(RenderContext context, LayoutContext layout, float baseline, double spacing, int segmentCount, bool percentStacked)
	{
		// With a single uncentered column, divisions below would be zero, so fewer than two
		// columns draw nothing.
		if (segmentCount < 2)
		{
			return;
		}
		SeriesCollection seriesCollection = layout.ahbh();
		AxisRange valueAxis = layout.ahbj();
		AxisRange categoryAxis = layout.__n4a44dc15364204a80fe80e90();
		if (categoryAxis.__n4e07408562bedb8b60ce05c1() == Alignment3.Line)
		{
			TraceSegments(context, layout, baseline, spacing, percentStacked);
			return;
		}
		float widthRatio = layout.__nb7a56873cd771f2c446d369b() / 100f;
		float gapRatio = layout.__n5f9c4ab08cac7457e9111a30() / 100f;
		float origin;
		// The value axis flag picks which end the zero line is measured from. For example, with a
		// maximum of 100, a minimum of -50 and an hlj of 300, zero lies 100/150*300 = 200 units
		// from that end.
		if (valueAxis.__n44cb730c420480a0477b505a())
		{
			origin = (float)layout.ahbn().hlg() - (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * layout.ahbn().hlj();
		}
		else
		{
			origin = (float)(layout.ahbn().hlg() - layout.ahbn().hlj()) + (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * layout.ahbn().hlj();
		}
		ArrayList labels = new ArrayList();
		bool centered = categoryAxis.__n5feceb66ffc86f38d952786c() || layout.__ne29c9c180c6279b0b02abd6a();
		// Centered columns split the span into segmentCount slots and sit at slot middles.
		// Otherwise the first and last columns land on the span edges.
		int divisions = centered ? segmentCount : segmentCount - 1;
		float step = layout.ahbn().hlh() / divisions;
		// For example, a step of 40, a width ratio of 0.8 and a gap ratio of 0.25 give 40*0.8/1.25
		// = 25.6.
		float width = step * widthRatio / (1f + gapRatio);
		ArrayList layers = new ArrayList();
		ArrayList baseLine = new ArrayList();
		for (int column = 0; column < segmentCount; column++)
		{
			float x = layout.ahbn().hlf() + step * column;
			if (centered)
			{
				x += step / 2f;
			}
			PointF[] basePoints = InterpolateCurve(layout, x, width, baseline, context);
			baseLine.Add(basePoints);
		}
		layers.Add(baseLine);
		IList dataList = seriesCollection.arxi();
		DataPoint2[] firstPoints = new DataPoint2[dataList.Count];
		ArrayList previous = null;
		for (int seriesIndex = 0; seriesIndex < dataList.Count; seriesIndex++)
		{
			ChartData data = (ChartData)dataList[seriesIndex];
			int dataId = data.muz();
			SliceCollection slices = data.muo();
			ArrayList current = new ArrayList();
			if (seriesIndex == 0)
			{
				previous = baseLine;
			}
			for (int index = 0; index < segmentCount; index++)
			{
				float position = layout.ahbn().hlf() + step * index;
				if (centered)
				{
					position += step / 2f;
				}
				// A reversed category axis reads the data from the last point backwards, while
				// positions still run left to right.
				int pointIndex = categoryAxis.__n44cb730c420480a0477b505a() ? segmentCount - 1 - index : index;
				DataPoint2 point = slices.owb(pointIndex);
				double stacked = 0d;
				double total = 0d;
				// The stacked value is this point's magnitude plus the magnitudes of every earlier
				// series at the same point, so each layer's edge is a cumulative height.
				if (point != null && !point.__n5feceb66ffc86f38d952786c())
				{
					firstPoints[seriesIndex] = point;
					stacked = Math.Abs(point.__n8527a891e224136950ff32ca());
					for (int lower = 0; lower < seriesIndex; lower++)
					{
						DataPoint2 below = ((ChartData)dataList[lower]).muo().owb(pointIndex);
						if (below != null)
						{
							stacked += Math.Abs(below.__n8527a891e224136950ff32ca());
						}
					}
				}
				for (int other = 0; other < dataList.Count; other++)
				{
					DataPoint2 otherPoint = ((ChartData)dataList[other]).muo().owb(pointIndex);
					if (otherPoint != null)
					{
						total += Math.Abs(otherPoint.__n8527a891e224136950ff32ca());
					}
				}
				float height;
				if (percentStacked)
				{
					// A zero total means a zero stacked value; a unit divisor keeps the shape
					// on the zero line and the row aligned by index.
					if (total == 0d)
					{
						total = 1d;
					}
					// For example, a stack of 30 out of 60 is 50 percent. With a range of 100 and
					// an hlj of 200, that gives a height of 100.
					height = (float)stacked * 100f / (float)total / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * layout.ahbn().hlj();
				}
				else
				{
					height = (float)stacked / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * layout.ahbn().hlj();
				}
				if (valueAxis.__n44cb730c420480a0477b505a())
				{
					height = -height;
				}
				// A shape is added even for missing or flagged points. This keeps every layer at
				// segmentCount entries, so previous[index] always matches this column.
				PointF[] corners = InterpolateCurve(layout, position, width, origin - height, context);
				current.Add(corners);
				if (point == null || point.__n5feceb66ffc86f38d952786c())
				{
					continue;
				}
				// The label sits on the column edge, halfway between this layer and the one below
				// it.
				if (!data.mvo() && previous.Count > index)
				{
					PointF gap = new PointF(0f, 0f);
					PointF[] previousCorners = (PointF[])previous[index];
					// The angle chooses corner 0 or corner 1 as the visible side.
					if (layout.__nd029fa3a95e174a19934857f() < 90 || layout.__nd029fa3a95e174a19934857f() >= 270)
					{
						gap.X = corners[0].X;
						gap.Y = (previousCorners[0].Y + corners[0].Y) / 2f;
					}
					else
					{
						gap.X = corners[1].X;
						gap.Y = (previousCorners[1].Y + corners[1].Y) / 2f;
					}
					labels.Add(new object[] { dataId, pointIndex, gap });
				}
				// This is reached only when the last point exists and is not flagged, because of
				// the continue above.
				if (index == segmentCount - 1)
				{
					PointF[] first = (PointF[])current[Math.Max(segmentCount / 2 - 1, 0)];
					PointF[] second = (PointF[])current[segmentCount / 2];
					PointF[] firstPrevious = (PointF[])previous[Math.Max(segmentCount / 2 - 1, 0)];
					PointF[] secondPrevious = (PointF[])previous[segmentCount / 2];
					// For odd counts, the columns on either side of the middle are averaged. With
					// 5 columns, those are columns 1 and 3.
					if (segmentCount % 2 != 0 && segmentCount > 1)
					{
						second = (PointF[])current[segmentCount / 2 + 1];
						secondPrevious = (PointF[])previous[segmentCount / 2 + 1];
					}
					PointF center = new PointF(0f, 0f);
					int side = (layout.__nd029fa3a95e174a19934857f() < 90 || layout.__nd029fa3a95e174a19934857f() >= 270) ? 0 : 1;
					center.X = (first[side].X + firstPrevious[side].X + second[side].X + secondPrevious[side].X) / 4f;
					center.Y = (first[side].Y + firstPrevious[side].Y + second[side].Y + secondPrevious[side].Y) / 4f;
					labels.Add(new object[] { dataId, 0, center });
				}
			}
			layers.Add(current);
			// This layer becomes the lower bound for the next series' labels.
			previous = current;
		}
		PaintSegments(context, layout, firstPoints, layers);
		Painter.bbhq(context, layout, labels);
	}
}

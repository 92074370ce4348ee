/*
 * Builds stacked ribbon geometry across evenly spaced segment positions and then draws it. The
 * first row of curve handles sits on the baseline. Each data point then adds a row whose handles
 * are placed at the running stacked total for that segment. While the rows are built, label
 * anchors are collected either per segment or once per point, placed between a row and the row
 * beneath it. The rows go to DrawSegmentedRibbon and the labels to CurveMath.adia, in that order.
 * A category depth range hands the whole job to DrawSeries instead.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartGeometry
{
	internal static void SampleProfile(RenderContext context, Analyzer analyzer, float baseline, double value, int segmentCount, bool asPercent)
	{
		// With fewer than two segments there is no span to build, so nothing is drawn.
		if (segmentCount < 2)
		{
			return;
		}
		SeriesCollection seriesCollection = analyzer.vpr();
		ValueRange valueRange = analyzer.vpt();
		ValueRange depthRange = analyzer.__n3fdba35f04dc8c462986c992();
		if (depthRange.__n4e07408562bedb8b60ce05c1() == StepKind2.Category)
		{
			DrawSeries(context, analyzer, baseline, value, asPercent);
			return;
		}
		// Both settings are percentages turned into fractions, so 150 becomes 1.5.
		float gapWidth = analyzer.__nb7a56873cd771f2c446d369b() / 100f;
		float overlap = analyzer.__n5f9c4ab08cac7457e9111a30() / 100f;
		float origin;
		// Origin is the pixel position of the zero value. With range values 100 and -100, a start
		// of 300 and a length of 200, the first branch gives 300 - 100/200*200 = 200.
		if (valueRange.__n73475cb40a568e8da8a045ce())
		{
			origin = (float)analyzer.vpx().agjn() - (float)valueRange.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueRange.__nb17ef6d19c7a5b1ee83b907c() - valueRange.__nf5ca38f748a1d6eaf726b8a4()) * analyzer.vpx().agjq();
		}
		else
		{
			origin = (float)(analyzer.vpx().agjn() - analyzer.vpx().agjq()) + (float)valueRange.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueRange.__nb17ef6d19c7a5b1ee83b907c() - valueRange.__nf5ca38f748a1d6eaf726b8a4()) * analyzer.vpx().agjq();
		}
		ArrayList labels = new ArrayList();
		// When shifted, each segment sits in the middle of its own slot. Otherwise segments sit on
		// slot edges, so n segments span n-1 slots.
		bool shifted = depthRange.__n5feceb66ffc86f38d952786c() || analyzer.__ne29c9c180c6279b0b02abd6a();
		int slotCount;
		if (shifted)
		{
			slotCount = segmentCount;
		}
		else
		{
			slotCount = segmentCount - 1;
			if (slotCount == 0)
			{
				slotCount = 1;
			}
		}
		float slotWidth = analyzer.vpx().agjo() / slotCount;
		// For example, a width of 400 with 5 unshifted segments gives 4 slots of 100. Then 1.5 and
		// 0.5 give a handle width of 100*1.5/1.5 = 100.
		float handleWidth = slotWidth * gapWidth / (1f + overlap);
		ArrayList rows = new ArrayList();
		ArrayList baseRow = new ArrayList();
		for (int index = 0; index < segmentCount; index++)
		{
			float position = analyzer.vpx().agjm() + slotWidth * index;
			if (shifted)
			{
				position += slotWidth / 2f;
			}
			PointF[] handles = ComputeCurveHandles(analyzer, position, handleWidth, baseline, context);
			baseRow.Add(handles);
		}
		// The baseline row is row zero and also serves as the previous row for the first point.
		rows.Add(baseRow);
		IList points = seriesCollection.scs();
		ChartElement[] elements = new ChartElement[points.Count];
		ArrayList previousRow = null;
		for (int pointIndex = 0; pointIndex < points.Count; pointIndex++)
		{
			DataPoint point = (DataPoint)points[pointIndex];
			int pointKey = point.avxr();
			ChartSheet sheet = point.avxf();
			ArrayList row = new ArrayList();
			if (pointIndex == 0)
			{
				previousRow = baseRow;
			}
			for (int segment = 0; segment < segmentCount; segment++)
			{
				float position = slotWidth * segment;
				position = analyzer.vpx().agjm() + position;
				if (shifted)
				{
					position += slotWidth / 2f;
				}
				int elementIndex = segment;
				if (depthRange.__n73475cb40a568e8da8a045ce())
				{
					// A reversed depth range reads the elements from the last index down.
					elementIndex = segmentCount - 1 - segment;
				}
				ChartElement element = sheet.psn(elementIndex);
				double total = 0d;
				double sum = 0d;
				if (element != null && !element.__n5feceb66ffc86f38d952786c())
				{
					elements[pointIndex] = element;
					// The stacked total is this point's value plus the values at the same index of
					// every earlier point.
					total = element.Left();
					for (int below = 0; below < pointIndex; below++)
					{
						ChartElement lower = ((DataPoint)points[below]).avxf().psn(elementIndex);
						if (lower != null)
						{
							total += lower.Left();
						}
					}
				}
				// The sum of absolute values across all points is the divisor for the percent
				// mode.
				for (int other = 0; other < points.Count; other++)
				{
					ChartElement item = ((DataPoint)points[other]).avxf().psn(elementIndex);
					if (item != null)
					{
						sum += Math.Abs(item.Left());
					}
				}
				float offset;
				if (asPercent)
				{
					// A zero total means a zero stacked value; a unit divisor keeps the shape
					// on the zero line and the row aligned by index.
					if (sum == 0d)
					{
						sum = 1d;
					}
					// For example, a total of 30 over a sum of 60 is 50 percent. Over a range span
					// of 100 and a length of 200, that gives an offset of 100 pixels.
					offset = (float)Math.Abs(total) * 100f / (float)sum / (float)(valueRange.__nb17ef6d19c7a5b1ee83b907c() - valueRange.__nf5ca38f748a1d6eaf726b8a4()) * analyzer.vpx().agjq();
				}
				else
				{
					offset = (float)Math.Abs(total) / (float)(valueRange.__nb17ef6d19c7a5b1ee83b907c() - valueRange.__nf5ca38f748a1d6eaf726b8a4()) * analyzer.vpx().agjq();
				}
				float level;
				if (valueRange.__n73475cb40a568e8da8a045ce())
				{
					// The sign of the total and the range orientation together decide which side
					// of the origin the level falls on.
					level = total <= 0d ? origin - offset : origin + offset;
				}
				else
				{
					level = total <= 0d ? origin + offset : origin - offset;
				}
				PointF[] segmentHandles = ComputeCurveHandles(analyzer, position, handleWidth, level, context);
				// Missing or skipped elements still add handles, so the row's indexes keep
				// matching previousRow.
				row.Add(segmentHandles);
				if (element == null || element.__n5feceb66ffc86f38d952786c())
				{
					continue;
				}
				if (!point.avye())
				{
					PointF anchor = new PointF(0f, 0f);
					PointF[] previous = (PointF[])previousRow[segment];
					// The angle chooses handle 0 or handle 1. The label sits midway in Y between
					// this row and the one below.
					if (analyzer.__nc2356069e9d1e79ca9243781() < 90 || analyzer.__nc2356069e9d1e79ca9243781() >= 270)
					{
						anchor.X = segmentHandles[0].X;
						anchor.Y = (previous[0].Y + segmentHandles[0].Y) / 2f;
					}
					else
					{
						anchor.X = segmentHandles[1].X;
						anchor.Y = (previous[1].Y + segmentHandles[1].Y) / 2f;
					}
					labels.Add(new object[] { pointKey, elementIndex, anchor });
				}
				else if (segment == segmentCount - 1)
				{
					// One label per point, placed on the last segment at the mean of four handles
					// around the middle. Four segments use indexes 1 and 2, while five segments
					// use indexes 1 and 3.
					PointF[] first = (PointF[])row[Math.Max(segmentCount / 2 - 1, 0)];
					PointF[] second = (PointF[])row[segmentCount / 2];
					PointF[] previousFirst = (PointF[])previousRow[Math.Max(segmentCount / 2 - 1, 0)];
					PointF[] previousSecond = (PointF[])previousRow[segmentCount / 2];
					if (segmentCount % 2 != 0 && segmentCount > 1)
					{
						second = (PointF[])row[segmentCount / 2 + 1];
						previousSecond = (PointF[])previousRow[segmentCount / 2 + 1];
					}
					PointF center = new PointF(0f, 0f);
					if (analyzer.__nc2356069e9d1e79ca9243781() < 90 || analyzer.__nc2356069e9d1e79ca9243781() >= 270)
					{
						center.X = (first[0].X + previousFirst[0].X + second[0].X + previousSecond[0].X) / 4f;
						center.Y = (first[0].Y + previousFirst[0].Y + second[0].Y + previousSecond[0].Y) / 4f;
					}
					else
					{
						center.X = (first[1].X + previousFirst[1].X + second[1].X + previousSecond[1].X) / 4f;
						center.Y = (first[1].Y + previousFirst[1].Y + second[1].Y + previousSecond[1].Y) / 4f;
					}
					labels.Add(new object[] { pointKey, 0, center });
				}
			}
			rows.Add(row);
			// Each new row becomes the lower edge for the next point's labels.
			previousRow = row;
		}
		DrawSegmentedRibbon(context, analyzer, elements, (IList)rows);
		CurveMath.adia(context, analyzer, labels);
	}
}

/*
 * Lays out and draws per-point labels for a chart, and turns the chart rotation and a position
 * into label corner points. PlaceNodes walks the ordered series and the categories in an order
 * chosen by the rotation. For each point it derives a horizontal slot from the category value and
 * a height from the point value. It then hands each series' segments to RenderSegmentList and its
 * label anchors to DrawEntries, one series at a time. InsertEntry keeps a list sorted by a rounded
 * coordinate sum, and ComputeOffset and ComputeAnchor map the rotation's 45-degree sector to a
 * corner for GetLabelCorner.
 */
using System;
using System.Drawing;
using System.Collections;

internal partial struct ChartRenderer2
{ 
	
	// Positions the data labels of every series, walking series and categories in the order given by the rotation.
	private static void PlaceNodes(RenderContext context, ChartModel2 chart,
		float centX,
		double firstVal
		)
	{ 
		SeriesCollection series = chart.GetSeries(); 

		ValueRange catType = chart.GetCategoryAxis();
		ValueRange valType = chart.GetValueAxis(); 
		ValueRange showType = chart.GetSeriesAxis(); 
		// Percent settings become fractions, so 150 becomes 1.5; they are only used in barWidth
		// below.
		float chartWidthPercent = chart.GetWidthPercent() / 100f;
		float chartHeightPercent = chart.GetHeightPercent() / 100f;
		
		ArrayList axisLabels = new ArrayList();
		ScaleInfo list = valType.GetScale();
		int minScale = (int)valType.GetMinimum();
		int maxScale = (int)valType.GetMaximum();

		// The value axis can demand slots between categories; otherwise the chart's cross-between
		// flag decides.
		bool betweenCategories;
		if (valType.IsBetweenCategories())
			betweenCategories = true;
		else
			betweenCategories = chart.IsCrossBetween();

		int majorStep;
		if (betweenCategories)
		{
			// Between categories, the span from minimum to maximum plus one is the slot count, so
			// points sit in slot centres.
			majorStep = LabelLayout2.CountYearsBetween(list, maxScale, minScale, chart.IsDate1904()) + 1;
		}
		else
		{
			majorStep = LabelLayout2.CountYearsBetween(list, maxScale, minScale, chart.IsDate1904());
			// On the axis, the span alone is used, forced to at least one so the step width below
			// stays finite.
			if (majorStep == 0)
				majorStep = 1;
		}

		float stepWidth = chart.GetPlotArea().GetWidth() / majorStep;
		// Example: a step of 100 with width 150 and height 50 percent gives 100 * 1.5 / 1.5 = 100.
		float barWidth = stepWidth * chartWidthPercent / (1f + chartHeightPercent);
		ArrayList pts = new ArrayList();
		IList keys = series.GetOrderedSeries(); 
		ArrayList cats = ChartLayoutHelper.CollectChildLists((IList)chart.GetSeries().GetCategories(),
			chart.IsDate1904()); 
		int catCount = cats.Count; 

		// Rotations in [0,90) and [180,270) take this branch and [90,180) and [270,360) take the
		// next; any other rotation places nothing.
		if ((chart.GetRotation() >= 0 && chart.GetRotation() < 90) ||
			(chart.GetRotation() >= 180 && chart.GetRotation() < 270))
		{
			for (int i1 = 0; i1 < keys.Count; i1++)
			{
				// This starts from the back of the ordered series. The [180,270) range flips it to
				// front-to-back, and a reversed series axis flips it once more.
				int seriesPos = keys.Count - 1 - i1;
				if (chart.GetRotation() >= 180 && chart.GetRotation() < 270)
					seriesPos = keys.Count - 1 - seriesPos;
				if (showType.IsReversed())
					seriesPos = keys.Count - 1 - seriesPos;

				DataSeries group = (DataSeries)keys[seriesPos];
				int seriesIndex = group.GetIndex();
				SampleCollection values = group.GetSamples();

				for (int j = 0; j < catCount; j++)
				{
					int catPos = j;
					if (chart.GetRotation() >= 180 && chart.GetRotation() < 270)
						catPos = catCount - 1 - catPos;

					// Each category must print as an int or int.Parse throws. The value is
					// truncated to the scale period, then its slot count from the axis minimum
					// sets the x offset.
					int catValue = int.Parse(cats[catPos].ToString());
					catValue = LabelLayout2.TruncateToPeriod(list, catValue, chart.IsDate1904());
					int steps = LabelLayout2.CountYearsBetween(list, catValue, (int)valType.GetMinimum(), chart.IsDate1904());
					float offset = (float)(stepWidth * steps);
					// Example: left 10, step 50 and three steps give 160, and between categories
					// adds 25 for 185.
					float left = chart.GetPlotArea().GetLeft() + offset;
					if (betweenCategories)
						left += stepWidth / 2f;

					int pointPos = catPos;
					// A reversed value axis reads the sample at the mirrored index, while the
					// horizontal slot still follows catPos.
					if (valType.IsReversed())
						pointPos = catCount - 1 - catPos;

					DataPoint3 point = values.GetSample(pointPos);
					// Blank points push null into pts and add no label entry.
					if (point == null || point.IsBlank())
					{
						pts.Add(null);
						continue;
					}

					double pointValue = catType.ToDouble(point.GetValue());
					// Height is the point's distance from firstVal as a share of the category axis
					// range, times plot height: firstVal 0, value 50, range 0..100 and height 200
					// give -100.
					float height = (float)(firstVal - pointValue) / (float)(catType.GetMaximum() - catType.GetMinimum()) * chart.GetPlotArea().GetHeight();
					if (catType.IsReversed())
						height = -height;

					object[] segment = new object[2];
					segment[0] = point;
					segment[1] = CalculateLabelPoints(context, chart, centX, height, left, barWidth, seriesIndex + 1, keys.Count);
					pts.Add(segment);

					// The anchor is the first returned point, or the second for rotations in
					// [90,270).
					int corner = 0;
					if (!(chart.GetRotation() < 90 || chart.GetRotation() >= 270))
						corner = 1;

					// DrawEntries unpacks this {series index, sample index, anchor} layout.
					axisLabels.Add(new object[] { seriesIndex, pointPos, ((PointF[])segment[1])[corner] });
				}

				// Each series' segments and labels are drawn before the next series starts, and
				// the clears let both lists be reused.
				RenderSegmentList(context, chart, (IList)pts);
				pts.Clear();
				DrawEntries(context, chart, axisLabels);
				axisLabels.Clear();
			}
		}
		else if ((chart.GetRotation() >= 90 && chart.GetRotation() < 180) ||
			(chart.GetRotation() >= 270 && chart.GetRotation() < 360))
		{
			for (int i1 = 0; i1 < keys.Count; i1++)
			{
				int seriesPos = i1;
				if (chart.GetRotation() >= 270 && chart.GetRotation() < 360)
					seriesPos = keys.Count - 1 - seriesPos;
				if (showType.IsReversed())
					seriesPos = keys.Count - 1 - seriesPos;

				DataSeries group = (DataSeries)keys[seriesPos];
				int seriesIndex = group.GetIndex();
				SampleCollection values = group.GetSamples();

				for (int j = 0; j < catCount; j++)
				{
					int catPos = j;
					if (chart.GetRotation() >= 270 && chart.GetRotation() < 360)
						catPos = catCount - 1 - catPos;

					int catValue = int.Parse(cats[catPos].ToString());
					catValue = LabelLayout2.TruncateToPeriod(list, catValue, chart.IsDate1904());
					int steps = LabelLayout2.CountYearsBetween(list, catValue, (int)valType.GetMinimum(), chart.IsDate1904());
					float offset = (float)(stepWidth * steps);
					float left = chart.GetPlotArea().GetLeft() + offset;
					if (betweenCategories)
						left += stepWidth / 2f;

					int pointPos = catPos;
					if (valType.IsReversed())
						pointPos = catCount - 1 - catPos;

					DataPoint3 point = values.GetSample(pointPos);
					// Here blank points are skipped without a null placeholder in pts.
					if (point == null || point.IsBlank())
						continue;

					double pointValue = catType.ToDouble(point.GetValue());
					float height = (float)(firstVal - pointValue) / (float)(catType.GetMaximum() - catType.GetMinimum()) * chart.GetPlotArea().GetHeight();
					if (catType.IsReversed())
						height = -height;

					object[] segment = new object[2];
					segment[0] = point;
					segment[1] = CalculateLabelPoints(context, chart, centX, height, left, barWidth, seriesIndex + 1, keys.Count);
					pts.Add(segment);

					int corner = 0;
					if (!(chart.GetRotation() < 90 || chart.GetRotation() >= 270))
						corner = 1;

					axisLabels.Add(new object[] { seriesIndex, pointPos, ((PointF[])segment[1])[corner] });
				}

				RenderSegmentList(context, chart, (IList)pts);
				pts.Clear();
				DrawEntries(context, chart, axisLabels);
				axisLabels.Clear();
			}
		}
	} 

	// insert value to the arraylist, keeping them ordered by the sum of item[2] and item[3]
	private static void InsertEntry(double value, object[] item, ArrayList items, ValueRange valueType)
	{ 
		int pos = 0; 
		int startValue;
		ChartModel2 axis = valueType.GetChart();
		// The sort key is item[2] + item[3] + 0.5 truncated to int, and both must be boxed floats
		// for the casts; 3.2 and 4.5 give 8.
		int curValue= (int)((float)item[2] + (float)item[3] + 0.5);

		if (items.Count == 0)
		{
			items.Add(item); 
			return; 
		}
		else
		{
			for (pos = 0; pos < items.Count; pos++)
			{
				object[] _item = (object[])items[pos];
				startValue = (int)((float)_item[2] + (float)_item[3] + 0.5);
				// A non-negative chart direction keeps descending key order, so the item goes
				// before the first smaller key.
				if ((axis.GetDirection() >= 0))
				{ // 插入位置：
					// On a tie the item lands directly before or after the first equal entry,
					// chosen by the sign of value and by axis reversal.
					if (curValue == startValue)
					{
						bool before = valueType.IsReversed() ? value > 0d : value < 0d;
						items.Insert(before ? pos : pos + 1, item);
						return;
					}
					else if (curValue > startValue)
					{
						items.Insert(pos, item);
						return;
					}
					else if (curValue < startValue)
					{
						// The item is appended only once the last entry is passed. E.g. with keys
						// [10, 5], 7 is inserted at index 1 and 3 is appended.
						if (pos == items.Count - 1)
						{
							items.Add(item);
							return;
						}
						else
							continue;
					}
				}
				else
				{
					// A negative direction mirrors these rules: ascending order, with the
					// tie-break sign flipped.
					if (curValue == startValue)
					{
						bool before = valueType.IsReversed() ? value < 0d : value > 0d;
						items.Insert(before ? pos : pos + 1, item);
						return;
					}
					else if (curValue < startValue)
					{
						items.Insert(pos, item);
						return;
					}
					else if (curValue > startValue)
					{
						if (pos == items.Count - 1)
						{
							items.Add(item);
							return;
						}
						else
							continue;
					}
				}
			}
		}
	}

	private static PointF ComputeOffset(ChartModel2 chart, float x, float y, float startAngle, float nRadius)
	{
		// Integer division gives a 45-degree sector 0..8, where 8 is exactly 360; other values
		// match no case and leave offset 0 and nRadius unchanged.
		int quadrant = chart.GetRotation() / 45;
		
		float offset = 0;

		switch (quadrant)
		{
			case 0:
			case 3:
			case 4:
			case 7:
			case 8:
				offset = y / 2f;
				break;
			case 1:
			case 2:
				offset = y;
				nRadius /= 2f;
				break;
			case 5:
			case 6:
				offset = 0f;
				nRadius /= 2f;
				break;
		}

		float centerX = chart.GetPlotArea().GetCenterX();
		x += offset;
		
		float width;
		// Width is twice the shifted x's distance from the plot centre, with corner 0 at or left
		// of centre. E.g. rotation 100 (sector 2), x 40, y 20 and centre 100 give x 60, width 80,
		// corner 0.
		if(x <= centerX)
		{
			width = 2f*(centerX - x);
			return GetLabelCorner(chart, startAngle+nRadius, width, 0f, 0);
		}
		else
		{
			width = 2f*(x - centerX);
			return GetLabelCorner(chart, startAngle+nRadius, width, 0f, 1);
		}
	}
	
	internal static PointF ComputeAnchor(ChartModel2 chart, float x, float y, float startAngle, float nRadius, float axisWidth)
	{
		int quadrant = chart.GetRotation() / 45;

		float offset = 0;
		int side = 0;

		// The sectors match ComputeOffset, but 1, 2, 5 and 6 zero startAngle instead of halving
		// the radius. Sectors 3 and 4 set side, which matters only as nonzero.
		switch (quadrant)
		{
			case 0:
			case 7:
			case 8:
				offset = y / 2f;
				break;
			case 1:
			case 2:
				offset = y;
				startAngle = 0f;
				break;
			case 3:
				offset = y / 2f;
				side = 1;
				break;
			case 4:
				offset = y / 2f;
				side = 2;
				break;
			case 5:
			case 6:
				offset = 0f;
				startAngle = 0f;
				break;
		}

		float centerX = chart.GetPlotArea().GetCenterX();
		x += offset;

		float width;
		int corner;
		// With side set, corners 3 (left) and 2 (right) replace 0 and 1.
		if (x <= centerX)
		{
			width = 2f*(centerX - x);
			corner = side != 0 ? 3 : 0;
		}
		else
		{
			width = 2f*(x - centerX);
			corner = side != 0 ? 2 : 1;
		}
		// Unlike ComputeOffset, the second argument is the radius plus half the axis width, and
		// startAngle goes fourth.
		return GetLabelCorner(chart, nRadius + axisWidth/2f, width, startAngle, corner);
	}

	/// <summary>
	/// Measures, positions and draws the labels of the given entries.
	/// </summary>
	/// <param name="context">given render context.</param>
	/// <param name="chart">given chart.</param>
	/// <param name="entries">entries holding series index, category index and anchor point.</param>
	internal static void DrawEntries(RenderContext context, ChartModel2 chart, 
		ArrayList entries)
	{
		SeriesCollection series = chart.GetSeries();

		for (int i = 0; i < entries.Count; i++)
		{ 
			object[] ob = (object[])entries[i]; 
			
			int isr = (int)ob[0]; 
			int icat = (int)ob[1]; 
			PointF point = (PointF)ob[2]; 
            
				// PlaceNodes adds entries only for non-blank samples, so this chained lookup
				// expects a sample at icat.
				SliceLabel fAuto = series.GetSeriesAt(isr).GetSamples().
					GetSample(icat).GetLabel(); 
				
				SizeF size = TextFormatter.MeasureLabel(context,
					chart.GetValueAxis(),
					series,
					isr,
					icat,
					(int)chart.GetPlotArea().GetWidth()); 
				
				// The label is centred on its anchor: anchor (100,50) with size 40x20 gives
				// top-left (80,40).
				float x = point.X - size.Width / 2f; 
				float y = point.Y - size.Height / 2f; 

				var tf = fAuto.GetFrame(); 
				
				// Flooring the position and ceiling the size keep fractional labels from
				// shrinking; x 80.4 and width 39.2 become 80 and 40.
				tf.Bounds = new Rectangle(
					MathHelper2.FloorToInt(x), 
					MathHelper2.FloorToInt(y), 
					MathHelper2.CeilingToInt(size.Width), 
					MathHelper2.CeilingToInt(size.Height)
					); 

				// Layout must be refreshed after Bounds changes, because drawing uses
				// LayoutBounds.
				tf.UpdateLayout();

				TextFormatter.DrawLabel(context,
					chart.GetValueAxis(),
					series,
					isr,
					icat,
					tf.LayoutBounds);
		} 
	}
}

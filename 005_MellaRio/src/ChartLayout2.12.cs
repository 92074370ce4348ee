/*
 * Lays out and draws one series of a 100%-stacked line chart. Each point's value is added to the
 * same-sign values of the series stacked before it, then scaled against the sum of absolute values
 * of every series of those line types in the axis group at that category. A first pass over the
 * group's series collects screen points per series, drawing drop lines, the path and error-bar
 * anchors only for the requested series. A second pass walks the categories across the collected
 * rows to draw high-low lines and up/down bars. Label anchors are returned to the caller, and a
 * time-scale category axis is handed off whole to RenderSeries.
 */
using System;
using System.Drawing;
using System.Collections;

internal partial struct ChartLayout2 {
	/// <summary>
	/// Returns one object array per non-empty point of the requested series, holding series index,
	/// point index, screen location and category axis. floorY is the lower end of drop lines, and
	/// pointCount bounds the categories read from every series.
	/// </summary>
	internal static ArrayList DrawSeries(RenderContext2 context, ChartModel3 series, Rectangle plotArea, float floorY, int pointCount) {
		ChartModel4 chart=series.GetChart();
		TokenKind[] lineTypes=new TokenKind[]{TokenKind.LineStacked100,TokenKind.LineMarkersStacked100};
		LegendPosition axisGroup=series.GetAxisGroup();
		ChartSeries2 valueAxis, categoryAxis;
		if(axisGroup==LegendPosition.Secondary) {
			categoryAxis=chart.GetSecondaryCategoryAxis();
			valueAxis=chart.GetSecondaryValueAxis();
		}else {
			categoryAxis=chart.GetPrimaryCategoryAxis();
			valueAxis=chart.GetPrimaryValueAxis();
		}
		if(categoryAxis.GetAxisType()==LabelPosition2.TimeScale)
		{
			return RenderSeries(context, series, plotArea, floorY);
		}
		float zeroY;
		if(valueAxis.IsReversed())
		{
			// zeroY is the pixel of value zero. With an axis of 0 to 100 over a 200-pixel plot,
			// max/(max-min) is 1, so zero sits 200 pixels below the top edge, or on the top edge
			// when the axis is reversed.
			zeroY=plotArea.Bottom-(float)valueAxis.GetMaximum()/
				(float)(valueAxis.GetMaximum()-valueAxis.GetMinimum())*plotArea.Height;
		}else
		{
			zeroY=plotArea.Y+(float)valueAxis.GetMaximum()/
				(float)(valueAxis.GetMaximum()-valueAxis.GetMinimum())*plotArea.Height;
		}
		SeriesCollection allSeries=chart.GetSeries();
		int seriesCount=allSeries.Count;
		float gapRatio=series.GetGapWidth()/100.0f;
		bool showDropLines=series.HasDropLines();
		AxisLabelOptions dropLines=series.GetDropLines();
		AxisLabelOptions highLowLines=series.GetHighLowLines();
		CellLayout upBars=series.GetUpBars();
		CellLayout downBars=series.GetDownBars();
		ArrayList labelPoints=new ArrayList();
		int categoryCount=pointCount;
		// A fixed axis maximum replaces the point count for spacing, so points keep the axis'
		// category slots even when fewer values exist.
		if(categoryAxis.IsMaximumFixed)
		{
			categoryCount=(int)categoryAxis.GetMaximum();
		}
		int intervalCount;
		if(categoryAxis.IsBetweenCategories() || chart.IsBetweenCategories())
		{
			intervalCount=categoryCount;
		}else
		{
			// With points on the tick marks, n categories span n-1 intervals. A single category
			// would give zero and a division by zero, so it is held at one.
			intervalCount=categoryCount-1;
			if(intervalCount==0)
			{
				intervalCount=1;
			}
		}
		// For example, a 400-pixel plot with 5 on-tick categories has 4 intervals of 100 pixels.
		double categoryWidth=(double)plotArea.Width/(double)intervalCount;
		ArrayList seriesPoints=new ArrayList();
		ArrayList ownPoints=new ArrayList();
		IList groupSeries=allSeries.GetSeriesByType(axisGroup,lineTypes);
		for(int seriesIndex=0; seriesIndex<groupSeries.Count; seriesIndex++) {
			ChartModel3 current=(ChartModel3)groupSeries[seriesIndex];
			bool isOwn=current.Equals(series);
			if(chart.DrawsOwnSeriesOnly() && !isOwn)
			{
				continue;
			}
			// Other series are only needed for each category's high, low, open and close, so
			// without up/down bars or high-low lines only the requested series is processed.
			if(!series.HasUpDownBars() && !series.HasHighLowLines() && !isOwn)
			{
				continue;
			}
			int stackIndex=allSeries.IndexOfSeries(current,axisGroup,lineTypes);
			int currentIndex=current.GetIndex();
			Pen pen=null;
			ArrayList points=new ArrayList();
			DataPointCollection2 dataPoints=current.GetDataPoints();
			for(int pointIndex=0; pointIndex<pointCount; pointIndex++) {
				DataPoint3 point=dataPoints.GetAt(pointIndex);
				if(point==null)
				{
					// Null placeholders keep each row indexed by category, which the second pass
					// relies on.
					points.Add(null);
					if(isOwn)
					{
						ownPoints.Add(null);
					}
					continue;
				}
				if(pen!=null)
				{
					pen.Dispose();
				}
				// The pen is rebuilt for each present point, so the path is drawn with the line
				// format of the last present point, or of the series when no point is present.
				pen=LineRenderer.CreatePen(point.GetLineFormat());
				// Continuing the example, point 2 lands 201 pixels from the plot edge, plus 50
				// more when points sit between categories. It is measured from the right edge when
				// the category axis is reversed.
				double posX=(float)categoryWidth*pointIndex+1f;
				if(categoryAxis.IsBetweenCategories() || chart.IsBetweenCategories())
				{
					posX+=(float)(categoryWidth/2d);
				}
				if(categoryAxis.IsReversed())
				{
					posX=plotArea.X+plotArea.Width-posX;
				}else
				{
					posX=plotArea.X+posX;
				}
				double value=point.GetValue();
				double stackedValue=value;
				double totalValue=0;
				// Zero counts as positive. Positive values stack on the positive values below them
				// and negative values on the zero-or-negative ones, so the two sides grow away
				// from zero separately.
				if(value>=0)
				{
					for(int lowerIndex=0; lowerIndex<stackIndex; lowerIndex++) {
						DataPoint3 lowerPoint=((ChartModel3)groupSeries[lowerIndex]).GetDataPoints().GetAt(pointIndex);
						if(lowerPoint==null)
						{
							continue;
						}
						double lowerValue=lowerPoint.GetValue();
						if(lowerValue>0)
						{
							stackedValue+=lowerValue;
						}
					}
				}else
				{
					for(int negativeIndex=0; negativeIndex<stackIndex; negativeIndex++) {
						DataPoint3 negativePoint=((ChartModel3)groupSeries[negativeIndex]).GetDataPoints().GetAt(pointIndex);
						if(negativePoint==null)
						{
							continue;
						}
						double negativeValue=negativePoint.GetValue();
						if(negativeValue<=0)
						{
							stackedValue+=negativeValue;
						}
					}
				}
				// The total uses absolute values of every series in the group, including those
				// skipped above, so each category's stack fills 100.
				for(int totalIndex=0; totalIndex<groupSeries.Count; totalIndex++) {
					DataPoint3 totalPoint=((ChartModel3)groupSeries[totalIndex]).GetDataPoints().GetAt(pointIndex);
					if(totalPoint==null)
					{
						continue;
					}
					double pointValue=totalPoint.GetValue();
					totalValue+=Math.Abs(pointValue);
				}
				float offset=0;
				if(totalValue!=0)
				{
					// Example: values 30, 50 and 20 with this series third give a stacked value of
					// 100 and a total of 100. On a 0 to 100 axis of 200 pixels the offset is 200
					// pixels, putting the point on the top edge.
					offset=(float)Math.Abs(stackedValue)*100f/(float)totalValue/
						(float)(valueAxis.GetMaximum()-valueAxis.GetMinimum())*plotArea.Height;
				}
				BarSeries errorBars=series.GetErrorBars();
				if(errorBars!=null && errorBars.GetKind()!=FlagKind.None)
				{
					PointF barAnchor=new PointF((float)posX,zeroY);
					double plusValue=0, minusValue=0;
					float plusLength=0, minusLength=0;
					if(!point.IsEmpty())
					{
						switch(errorBars.GetMode())
						{
							case LabelMode.Custom: {
									if(errorBars.GetPlusValues().Count>pointIndex)
									{
										plusValue=errorBars.ToValue(errorBars.GetPlusValues()[pointIndex]);
									}else
									{
										plusValue=0;
									}
									if(errorBars.GetMinusValues().Count>pointIndex)
									{
										minusValue=errorBars.ToValue(errorBars.GetMinusValues()[pointIndex]);
									}else
									{
										minusValue=0;
									}
									break ;
								}case LabelMode.FixedValue: {
									plusValue=errorBars.GetFixedValue();
									minusValue=plusValue;
									break ;
								}case LabelMode.Percentage: {
									plusValue=errorBars.GetFixedValue()*Math.Abs(value)/100d;
									minusValue=plusValue;
									break ;
								}default: {
									break ;
								}
						}
						// Error amounts are turned into percent of the category total, like the
						// point values, before being scaled to pixels.
						minusValue= totalValue!=0 ? minusValue*100d/totalValue : 0;
						plusValue= totalValue!=0 ? plusValue*100d/totalValue : 0;
						plusLength=(float)plusValue/
							(float)(valueAxis.GetMaximum()-valueAxis.GetMinimum())*plotArea.Height;
						minusLength=(float)minusValue/
							(float)(valueAxis.GetMaximum()-valueAxis.GetMinimum())*plotArea.Height;
						if(valueAxis.IsReversed())
						{
							if(value<0)
							{
								barAnchor.Y-=offset;
							}else
							{
								barAnchor.Y+=offset;
							}
						}else
						{
							if(value<0)
							{
								barAnchor.Y+=offset;
							}else
							{
								barAnchor.Y-=offset;
							}
						}
					}
					// Although computed for each series processed, bars are recorded only for
					// non-empty points of the requested series.
					if(isOwn && !point.IsEmpty())
					{
						errorBars.AddBar(barAnchor,plusLength,minusLength);
					}
				}
				float pointY;
				if(valueAxis.IsReversed())
				{
					pointY= value<0 ? zeroY-offset : zeroY+offset;
				}else
				{
					pointY= value<0 ? zeroY+offset : zeroY-offset;
				}
				PointF location=new PointF((float)posX,pointY);
				points.Add(location);
				// Other series contribute only positions to the per-category pass below.
				if(!isOwn)
				{
					continue;
				}
				if(showDropLines)
				{
					LineRenderer.DrawLine(context, (float)posX, pointY, (float)posX, floorY, dropLines);
				}
				// Empty points still get a drop line and a position for DrawVisiblePoints, but no
				// label entry.
				ownPoints.Add(location);
				if(point.IsEmpty())
				{
					continue;
				}
				labelPoints.Add(new object[]{currentIndex,pointIndex,location,categoryAxis});
			}
			if(isOwn)
			{
				if(pen==null)
				{
					pen=LineRenderer.CreatePen(current.GetLineFormat());
				}
				DrawPathSegments(context, current, (IList)points, pen, plotArea);
			}
			if(pen!=null)
			{
				pen.Dispose();
			}
			seriesPoints.Add(points);
		}
		// The second pass scans, for each category, the collected rows in group order.
		for(int category=0; category<pointCount; category++) {
			bool hasFirst=false, hasRange=false;
			float bottomY=0, topY=0, columnX=0;
			bool hasOpen=false, hasClose=false;
			float openY=0, closeY=0;
			for(int seriesRow=0; seriesRow<seriesPoints.Count; seriesRow++) {
				ArrayList rowPoints=(ArrayList)seriesPoints[seriesRow];
				if(rowPoints.Count<=category || rowPoints[category]==null)
				{
					continue;
				}
				PointF pt=(PointF)rowPoints[category];
				columnX=pt.X;
				// bottomY keeps the largest pixel Y, which is lowest on screen, and topY keeps the
				// smallest. The first point only seeds bottomY, so a range exists once a second
				// point is found.
				if(!hasFirst)
				{
					bottomY=pt.Y;
					hasFirst=true;
				}else if(hasRange)
				{
					if(bottomY<pt.Y)
					{
						bottomY=pt.Y;
					}
					if(topY>pt.Y)
					{
						topY=pt.Y;
					}
				}else
				{
					if(bottomY<pt.Y)
					{
						topY=bottomY;
						bottomY=pt.Y;
					}else
					{
						topY=pt.Y;
					}
					hasRange=true;
				}
				// Open comes from the first collected row and close from the last collected row.
				if(seriesRow==0)
				{
					openY=pt.Y;
					hasOpen=true;
				}else if(seriesRow==seriesPoints.Count-1)
				{
					closeY=pt.Y;
					hasClose=true;
				}
			}
			// FitsWithinBounds receives the coordinates by reference, and the line is drawn only
			// when it returns true.
			if(series.HasHighLowLines() && hasFirst && hasRange &&
				FitsWithinBounds(valueAxis.GetPosition(), plotArea, ref columnX, ref bottomY, ref columnX, ref topY))
			{
				LineRenderer.DrawLine(context, columnX, bottomY, columnX, topY, highLowLines);
			}
			if(series.HasUpDownBars() && hasOpen && hasClose)
			{
				// Bar width is the category width shrunk by the gap: 100 pixels with gap width 150
				// gives 100/2.5 = 40 pixels.
				int barWidth=(int)(categoryWidth/(1f+gapRatio));
				RectangleF barRect=new RectangleF();
				// An open pixel at or above the close pixel is filled with the down-bar format,
				// otherwise with the up-bar format.
				if(openY<=closeY)
				{
					barRect.Width=barWidth;
					barRect.Height=closeY-openY;
					barRect.X=columnX-barRect.Width/2.0f;
					barRect.Y=openY;
					DrawBarFill(context, downBars, barRect);
				}else
				{
					barRect.Width=barWidth;
					barRect.Height=openY-closeY;
					barRect.X=columnX-barRect.Width/2.0f;
					barRect.Y=closeY;
					DrawBarFill(context, upBars, barRect);
				}
			}
		}
		// Markers are drawn last, after lines and bars, from the requested series' positions
		// including null placeholders.
		DrawVisiblePoints(context, series, (IList)ownPoints, plotArea);
		return labelPoints;
	}
}

/*
 * Works out how much room an axis's labels need in a chart layout. MeasureChildSpan builds each
 * axis value's label text and measures it with the axis font, returning the widest width.
 * ComputeLabelBounds places one label rectangle per shown value along the segment between two
 * outline points. It offsets each rectangle from the axis by the text style's margin, with the
 * placement depending on the axis slope, and merges them into one integer bounding rectangle. It
 * reads axis.LabelWidth and LabelHeight, and for date labels it changes the axis base unit as a
 * side effect.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLabelLayout3
{
	private static float MeasureChildSpan(RenderContext3 context, ValueAxis axis, ChartSeries2 series)
	{
		float y=0;
		int index;
		bool flag;
		bool useItems;
		ChartModel2 model;
		ArrayList values;
		TextStyle2 style;
		ArrayList items;
		ArrayList[] levels;
		string text;
		string label;
		float width;
		model=axis.GetModel();
		values=axis.Values;
		style=axis.GetTextStyle();
		text="";
		flag=false;
		useItems=false;
		items=model.GetDataSource().GetDataPoints();
		levels=model.GetDataSource().GetLevels();
		// Item text is used if the style asks for it or the data source has levels, but only when
		// there are data points.
		if(style.UseItemText() && items.Count>0)
		{
			useItems=true;
		}
		if(levels!=null && levels.Length>0 && items.Count>0)
		{
			useItems=true;
		}
		y=0f;
		index=0;
		while(index<values.Count)
		{
			label="";
			// A nonzero label source always formats the raw axis value, even when item text would
			// apply.
			if(axis.GetLabelSource()!=0)
			{
				label=FormatAxisValue(axis, values[index]);
			}
			else if(!useItems)
			{
				label=FormatAxisValue(axis, values[index]);
			}
			else
			{
				// Values past the last data point get empty text and no source link, so every
				// value still yields a label.
				if(index<items.Count)
				{
					text=((ChartDataPoint2)items[index]).GetText();
				}
				else
				{
					text="";
				}
				if(index<items.Count)
				{
					flag=((ChartDataPoint2)items[index]).IsSourceLinked();
				}
				else
				{
					flag=false;
				}
				label=TableCellPainter.FormatValue(values[index], text, flag);
			}
			width=TextMeasurer.MeasureWidth(context, label, style.GetFont());
			// y holds the running maximum, so an axis with no values measures 0.
			if(width>y)
			{
				y=width;
			}
			index++;
		}
		return y;
	}


	internal static Rectangle ComputeLabelBounds(RenderContext3 context, ValueAxis axis, int count, bool vertical)
	{
		ArrayList list=(ArrayList)axis.Values.Clone();
		ChartModel2 model=axis.GetModel();
		model.GetPlotArea();
		bool useOutline=true;
		PointF[] axisPoints;
		// A nonzero label source takes the 3D outline and clears useOutline, which later sets
		// intervals to the value count and skips the date and vertical cases.
		if(axis.GetLabelSource()!=0)
		{
			axisPoints=ChartLayout3.GetPie3DSliceOutline(model);
			useOutline=false;
		}
		else
		{
			axisPoints=ChartLayout3.GetPieSliceOutline(model);
		}
		bool isDate=false;
		// Date labels force a fixed base unit of 1 on the axis itself, not just for this
		// calculation.
		if(useOutline && axis.GetLabelPosition()==LabelPosition.Date)
		{
			isDate=true;
			axis.SetAutoBaseUnit(false);
			axis.SetBaseUnit(1);
		}
		ValueAxis crossAxis=model.GetCrossAxis();
		double maximum=crossAxis.GetMaximum();
		double minimum=crossAxis.GetMinimum();
		double crossesAt=crossAxis.GetCrossesAt();
		bool autoCross=false;
		if(crossAxis.GetCrossType()==crossAxis.GetAutoCrossType())
		{
			autoCross=true;
		}
		// crossesAt becomes a distance from the start of the cross range: min 0, max 100, crossing
		// at 25 gives 25, or 75 if reversed; on a 200-high plot shift is then 50 or 150.
		if(crossAxis.IsReversed())
		{
			crossesAt=maximum-crossesAt;
		}
		else
		{
			crossesAt-=minimum;
		}
		int shift=(int)(crossesAt/(maximum-minimum)*model.GetPlotArea().GetHeight());
		if(axis.GetChartKind()==ChartKind.Offset)
		{
			axisPoints[0].Y-=shift;
			axisPoints[1].Y-=shift;
		}
		model.GetDataSource();
		axis.GetTextStyle();
		model.GetDataSource().GetDataPoints();
		model.GetDataSource().GetLevels();
		float margin=axis.GetTextStyle().GetOffset();
		bool betweenTicks;
		if(axis.IsBetweenTicks())
		{
			betweenTicks=true;
		}
		else
		{
			betweenTicks=model.IsBetweenTicks();
		}
		// Between ticks each value owns a slot (count intervals); on ticks 5 values span 4
		// intervals, clamped to at least 1.
		int intervals=0;
		if(!useOutline)
		{
			intervals=list.Count;
		}
		else if(isDate)
		{
			int minimumDate=(int)model.GetDateScale().GetMinimum();
			int maximumDate=(int)model.GetDateScale().GetMaximum();
			PairedIndex dateUnit=axis.GetDateUnit();
			if(betweenTicks)
			{
				// The extra slot mirrors the between-ticks count rule for the non-date case.
				intervals=CalculateDateDifference(dateUnit, minimumDate, maximumDate, axis.GetModel().UseDate1904())+1;
			}
			else
			{
				intervals=CalculateDateDifference(dateUnit, minimumDate, maximumDate, axis.GetModel().UseDate1904());
				if(intervals==0)
				{
					intervals=1;
				}
			}
		}
		else if(betweenTicks)
		{
			intervals=count;
		}
		else
		{
			intervals=count-1;
			if(intervals==0)
			{
				intervals=1;
			}
		}
		float stepX=(axisPoints[1].X-axisPoints[0].X)/intervals;
		float stepY=(axisPoints[1].Y-axisPoints[0].Y)/intervals;
		// Vertical layout drops the outline's x step and spreads labels evenly over the plot
		// height.
		if(useOutline && vertical)
		{
			stepX=0f;
			stepY=(float)(model.GetPlotArea().GetHeight()/intervals);
		}
		double angle;
		// Angle of the outline from horizontal; a vertical outline is set to pi/2 directly to
		// avoid dividing by zero.
		if(axisPoints[1].X==axisPoints[0].X)
		{
			angle=1.5707963267948966;
		}
		else
		{
			angle=Math.Atan((double)(Math.Abs((axisPoints[0].Y-axisPoints[1].Y)/(axisPoints[1].X-axisPoints[0].X))));
		}
		int degrees=MathUtil.RoundToInt(angle*180d/Math.PI);
		bool flat=false;
		if(degrees<=MathUtil.FlatAngleLimit)
		{
			flat=true;
		}
		ArrayList rectangles=new ArrayList();
		int index=0;
		while(index<list.Count)
		{
			// Reversed axes test the label interval from the far end, while placement still uses
			// index.
			int position=index;
			if(axis.IsReversed())
			{
				position=list.Count-1-index;
			}
			if(axis.GetChartKind()!=ChartKind.Hidden && position%axis.GetLabelInterval()==0)
			{
				RectangleF bounds=RectangleF.Empty;
				float center=axisPoints[0].X+index*stepX+stepX/2f;
				// Direction 0 or above puts labels below or beside the axis; a negative direction
				// only places them, on the other side, for non-auto-crossing Offset axes, and any
				// other case leaves bounds empty so it is dropped.
				if(model.GetDirection()>=0)
				{
					if(axisPoints[0].Y==axisPoints[1].Y)
					{
						bounds.X=center-axis.LabelWidth/2f;
						bounds.Y=axisPoints[0].Y+margin;
						if(!betweenTicks)
						{
							bounds.X-=stepX/2f;
						}
						bounds.Width=axis.LabelWidth;
						bounds.Height=axis.LabelHeight;
					}
					else
					{
						if(flat)
						{
							bounds.X=center-axis.LabelWidth/2f;
							bounds.Y=axisPoints[0].Y+index*stepY+stepY/2f;
							bounds.Y+=margin;
							bounds.Width=axis.LabelWidth;
							bounds.Height=axis.LabelHeight;
						}
						else
						{
							// Horizontal gap that keeps half the label height and the margin clear
							// of a sloped axis: at 45°, height 20, margin 5 it is 10 + 5/0.707,
							// about 17.1.
							float offset=(float)(axis.LabelHeight/2f/Math.Tan(angle)+margin/Math.Sin(angle));
							// The step signs tell which way the axis runs, choosing the side the
							// label is pushed to.
							if(stepX>0f && stepY>0f)
							{
								bounds.X=center-offset-axis.LabelWidth;
							}
							else if(stepX<0f && stepY>0f)
							{
								bounds.X=center+offset;
							}
							else if(stepX<0f && stepY<0f)
							{
								bounds.X=center-offset-axis.LabelWidth;
							}
							else
							{
								bounds.X=center+offset;
							}
							bounds.Y=axisPoints[0].Y+index*stepY+stepY/2f-axis.LabelHeight/2f;
							bounds.Width=axis.LabelWidth;
							bounds.Height=axis.LabelHeight;
						}
						// On-tick labels move back half a step, from the slot middle onto the
						// tick.
						if(!betweenTicks)
						{
							bounds.X-=stepX/2f;
							bounds.Y-=stepY/2f;
						}
					}
				}
				else if(!autoCross && axis.GetChartKind()==ChartKind.Offset)
				{
					if(axisPoints[0].Y==axisPoints[1].Y)
					{
						bounds.X=center-axis.LabelWidth/2f;
						bounds.Y=axisPoints[0].Y-axis.LabelHeight-margin;
						if(!betweenTicks)
						{
							bounds.X-=stepX/2f;
						}
						bounds.Width=axis.LabelWidth;
						bounds.Height=axis.LabelHeight;
					}
					else
					{
						if(flat)
						{
							bounds.X=center-axis.LabelWidth/2f;
							bounds.Y=axisPoints[0].Y+index*stepY+stepY/2f;
							bounds.Y-=margin;
							bounds.Y-=axis.LabelHeight;
							bounds.Width=axis.LabelWidth;
							bounds.Height=axis.LabelHeight;
						}
						else
						{
							float offset=(float)(axis.LabelHeight/2f/Math.Tan(angle)+margin/Math.Sin(angle));
							if(stepX>0f && stepY<0f)
							{
								bounds.X=center-offset-axis.LabelWidth;
							}
							else if(stepX<0f && stepY<0f)
							{
								bounds.X=center+offset;
							}
							else if(stepX<0f && stepY>0f)
							{
								bounds.X=center-offset-axis.LabelWidth;
							}
							else
							{
								bounds.X=center+offset;
							}
							bounds.Y=axisPoints[0].Y+index*stepY+stepY/2f-axis.LabelHeight/2f;
							bounds.Width=axis.LabelWidth;
							bounds.Height=axis.LabelHeight;
						}
						if(!betweenTicks)
						{
							bounds.X-=stepX/2f;
							bounds.Y-=stepY/2f;
						}
					}
				}
				if(!bounds.IsEmpty && bounds.Width>0f && bounds.Height>0f)
				{
					rectangles.Add(bounds);
				}
			}
			index++;
		}
		// The first rectangle seeds the union and later ones only widen its edges. Casts truncate
		// fractions, and no labels gives Rectangle.Empty.
		Rectangle result=Rectangle.Empty;
		for(int i=0; i<rectangles.Count; i++)
		{
			RectangleF item=(RectangleF)rectangles[i];
			if(result.IsEmpty)
			{
				result=new Rectangle((int) item.X, (int) item.Y, (int) item.Width, (int) item.Height);
			}
			else
			{
				if(item.X<result.X)
				{
					result.Width+=(int) (result.X-item.X);
					result.X=(int) item.X;
				}
				if(item.Y<result.Y)
				{
					result.Height+=(int) (result.Y-item.Y);
					result.Y=(int) item.Y;
				}
				if(item.Right>result.Right)
				{
					result.Width+=(int) (item.Right-result.Right);
				}
				if(item.Bottom>result.Bottom)
				{
					result.Height+=(int) (item.Bottom-result.Bottom);
				}
			}
		}
		return result;
	}
}

/*
 * Reserves room for an axis's labels, either by shrinking the drawingbounds rectangle passed by
 * ref or by growing the chart's InsetX/InsetY/InsetWidth/InsetHeight. The private ArrangeRegion
 * works from the axis LabelRegion value (1, 2 or 3), treating horizontal and vertical layouts
 * separately. Region 3 goes to the internal overload through AxisLabelLayout.ResolveTextBody. That
 * overload places labels at the axis cross point and reserves only the part of the label size that
 * runs past the plot edge.
 */
using System.Drawing;

internal partial struct ChartLayoutHelper2
{
	/// <summary>
	/// Static, so its value is shared by every call. It is added to the height reserved when the
	/// chart has a data table and the axis sits at the bottom.
	/// </summary>
	public static int ExtraGap;

	/// <summary>
	/// An auto plot area always picks the rectangle. If the plot area is not auto but the inner
	/// layout is, the insets are used instead. Otherwise the rectangle is used only when the chart
	/// has no manual layout.
	/// </summary>
	private static bool UsesDrawingBounds(ChartModel2 chart)
	{
		if(chart.GetPlotAreaLayout().IsAuto())return true;
		if(chart.GetInnerLayout().IsAuto())return false;
		return !chart.HasManualLayout();
	}

	private static void ArrangeRegion(ChartModel2 chart, RenderContext2 context, AxisScale axis, Size dim, int interMergin, ref Rectangle drawingbounds, bool horizontal, bool final)
	{
		if(horizontal)
		{
			switch (axis.LabelRegion)
			{
				// Region 1 takes space on the left. With a data table, only the part beyond the
				// table width is taken: a width of 40 plus a margin of 5 against a table width of
				// 30 shifts the edge by 15.
				case 1:
					if(UsesDrawingBounds(chart))
					{
						if(chart.HasDataTable())
						{
							Size tableSize=chart.GetDataTable().GetSize();
							if(dim.Width+interMergin>tableSize.Width)
							{
								drawingbounds.X+=dim.Width+interMergin-tableSize.Width;
								drawingbounds.Width-=dim.Width+interMergin-tableSize.Width;
							}
						}
						else
						{
							drawingbounds.X+=dim.Width+interMergin;
							drawingbounds.Width-=dim.Width+interMergin;
						}
					}
					else
					{
						// Lowering InsetX while raising InsetWidth by the same amount keeps the
						// inset's right edge fixed.
						if(chart.HasDataTable())
						{
							Size tableSize=chart.GetDataTable().GetSize();
							if(dim.Width+interMergin>tableSize.Width)
							{
								chart.InsetX-=dim.Width+interMergin-tableSize.Width;
								chart.InsetWidth+=dim.Width+interMergin-tableSize.Width;
							}
						}
						else
						{
							chart.InsetX-=dim.Width+interMergin;
							chart.InsetWidth+=dim.Width+interMergin;
						}
					}
					break;
				case 2:
					if(UsesDrawingBounds(chart))drawingbounds.Width-=dim.Width+interMergin;
					else chart.InsetWidth+=dim.Width+interMergin;
					break;
				case 3:
					ArrangeRegion(AxisLabelLayout.ResolveTextBody(axis),ref drawingbounds,horizontal,dim,interMergin);
					break;
			}
			return;
		}
		// Non-bottom axes over a data table get LabelRegion 0, which no case below matches. So
		// nothing is reserved for them.
		if(chart.HasDataTable()&&axis.GetPosition()!=AxisPosition.Bottom)
		{
			axis.LabelRegion=0;
			axis.SetLayoutMode(LayoutMode.None);
			axis.SetTextLayoutMode(LayoutMode.None);
			interMergin=0;
		}
		switch (axis.LabelRegion)
		{
			case 1:
				if(UsesDrawingBounds(chart))drawingbounds.Height-=dim.Height+interMergin;
				else chart.InsetHeight+=dim.Height+interMergin;
				break;
			// The top edge moves down. A bottom axis with a data table also loses ExtraGap from
			// the height.
			case 2:
				if(UsesDrawingBounds(chart))
				{
					if(chart.HasDataTable()&&axis.GetPosition()==AxisPosition.Bottom)
					{
						drawingbounds.Y+=dim.Height+interMergin;
						drawingbounds.Height-=dim.Height+interMergin+ExtraGap;
					}
					else
					{
						drawingbounds.Y+=dim.Height+interMergin;
						drawingbounds.Height-=dim.Height+interMergin;
					}
				}
				else
				{
					if(chart.HasDataTable()&&axis.GetPosition()==AxisPosition.Bottom)
					{
						chart.InsetY-=dim.Height+interMergin;
						chart.InsetHeight+=dim.Height+interMergin+ExtraGap;
					}
					else
					{
						chart.InsetY-=dim.Height+interMergin;
						chart.InsetHeight+=dim.Height+interMergin;
					}
				}
				break;
			// A bottom axis with a data table reserves only ExtraGap. Every other axis uses the
			// cross-point placement.
			case 3:
				if(UsesDrawingBounds(chart))
				{
					if(chart.HasDataTable()&&axis.GetPosition()==AxisPosition.Bottom)drawingbounds.Height-=ExtraGap;
					else ArrangeRegion(AxisLabelLayout.ResolveTextBody(axis),ref drawingbounds,horizontal,dim,interMergin);
				}
				else
				{
					if(chart.HasDataTable()&&axis.GetPosition()==AxisPosition.Bottom)chart.InsetHeight+=ExtraGap;
					else ArrangeRegion(AxisLabelLayout.ResolveTextBody(axis),ref drawingbounds,horizontal,dim,interMergin);
				}
				break;
		}
	}

	internal static void ArrangeRegion(AxisScale axis, ref Rectangle drawingbounds, bool horizontal, Size dim, int interMergin)
	{
		Size size=PathConverter.Copy(dim);
		ChartModel2 chart=axis.GetChart();
		size.Width+=interMergin;
		size.Height+=interMergin;
		float length=horizontal?drawingbounds.Width:drawingbounds.Height;
		// Logarithmic axes compare cross, maximum and minimum in log space, so the offset is
		// proportional along the drawn scale.
		double crossValue=axis.IsLogarithmic()?axis.ToLogScale(axis.GetCrossValue()):axis.GetCrossValue();
		double maximum=axis.IsLogarithmic()?axis.ToLogScale(axis.GetMaximum()):axis.GetMaximum();
		double minimum=axis.IsLogarithmic()?axis.ToLogScale(axis.GetMinimum()):axis.GetMinimum();
		if(axis.GetCrossMode()==ScaleMode.Maximum)crossValue=maximum;
		if(crossValue>maximum)crossValue=maximum;
		if(crossValue<minimum)crossValue=minimum;
		// With minimum 0, maximum 100, cross 25 and length 400, the offset is 100.
		float offset=(float)((crossValue-minimum)/(maximum-minimum)*length);
		if(horizontal)
		{
			Rectangle original=PathConverter.Copy(drawingbounds);
			var originalInsetX=chart.InsetX;
			var originalInsetWidth=chart.InsetWidth;
			// The second pass reuses the offset rescaled to the narrowed rectangle. With a label
			// width of 130, offset 100 and width 400, the first pass gives overflow 30, width 370
			// and offset 92.5. The second pass gives overflow 37 and width 363.
			for(int pass=2;pass>0;pass--)
			{
				// Each pass restarts from the original rectangle and insets so overflow is never
				// applied twice.
				drawingbounds=new Rectangle(original.X,original.Y,original.Width,original.Height);
				chart.InsetX=originalInsetX;
				chart.InsetWidth=originalInsetWidth;
				int overflow=(int)(size.Width-offset);
				if(overflow>0)
				{
					// A reversed axis trims only the width, from the right. Otherwise the left
					// edge moves right.
					if(chart.GetPlotAreaLayout().IsAuto())
					{
						if(axis.IsReversed())
						{
							drawingbounds.Width-=overflow;
						}
						else
						{
							drawingbounds.X+=overflow;
							drawingbounds.Width-=overflow;
						}
					}
					else if(axis.IsReversed())
					{
						chart.InsetWidth+=overflow;
					}
					else
					{
						chart.InsetX-=overflow;
						chart.InsetWidth+=overflow;
					}
				}
				offset=drawingbounds.Width*offset/original.Width;
			}
		}
		else
		{
			Rectangle original=PathConverter.Copy(drawingbounds);
			var originalInsetY=chart.InsetY;
			var originalInsetHeight=chart.InsetHeight;
			for(int pass=2;pass>0;pass--)
			{
				drawingbounds=new Rectangle(original.X,original.Y,original.Width,original.Height);
				chart.InsetY=originalInsetY;
				chart.InsetHeight=originalInsetHeight;
				int overflow=(int)(size.Height-offset);
				if(overflow>0)
				{
					if(chart.GetPlotAreaLayout().IsAuto())
					{
						// This mirrors the horizontal case: a reversed axis moves the top edge
						// down, while a normal axis trims height from the bottom.
						if(axis.IsReversed())
						{
							drawingbounds.Y+=overflow;
							drawingbounds.Height-=overflow;
						}
						else
						{
							drawingbounds.Height-=overflow;
						}
					}
					else if(axis.IsReversed())
					{
						chart.InsetY-=overflow;
						chart.InsetHeight+=overflow;
					}
					else
					{
						chart.InsetHeight+=overflow;
					}
				}
				offset=drawingbounds.Height*offset/original.Height;
			}
		}
	}
}

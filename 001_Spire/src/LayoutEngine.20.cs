/*
 * Draws a chart category axis and its labels. It draws the axis line at its base and, when the
 * value axis crosses elsewhere, a copy shifted by the crossing offset converted to plot pixels. It
 * then places each label in an equal slot along the line and finishes with DrawDashedPath. The
 * axis slope decides whether labels sit centred across a flat line or beside a slanted one.
 */
using System;
using System.Drawing;

internal partial struct LayoutEngine
{
	internal static float Factor;

	static LayoutEngine()
	{
		Factor = 4f;
	}

	internal static void DrawLabels( RenderContext context, AxisRange axis )
	{
		// A deleted axis draws nothing, neither line nor labels.
		if( axis.GetData().GetAxisOptions().IsDeleted() )
			{
				return;
			}

		ChartModel2 chart = axis.GetData();
		chart.GetPlotArea();
		PointF[] points = PathBuilder2.GetAxisPoints( chart );
		AxisRange valueAxis = chart.GetValueAxis();
		double max = valueAxis.GetMaximum();
		double min = valueAxis.GetMinimum();
		double crossValue = valueAxis.GetCrossesAt();
		bool crossesAtDefault = false;

		// When the value axis keeps its default crossing, the above-the-line label branch further
		// down is never taken.
		if( valueAxis.GetCrossKind() == valueAxis.GetDefaultCrossKind() )
			{
				crossesAtDefault = true;
			}

		// Measures the crossing point from the end the value axis starts at, so a reversed axis
		// counts down from its maximum.
		if( valueAxis.IsReversed() )
			{
				crossValue = max - crossValue;
			}
		else
			{
				crossValue -= min;
			}

		// Scales the crossing to pixels and truncates: with min 0, max 100, crossing 25 and plot
		// height 200, offset is 50; on a reversed axis it is 75/100*200 = 150.
		int offset = ( int )( crossValue / ( max - min ) * chart.GetPlotArea().GetHeight() );

		if( offset != 0 )
			{
				StrokeDrawing.DrawSegment( context, points[0].X, points[0].Y - offset, points[1].X, points[1].Y - offset, axis.GetLineFormat() );
			}

		if( chart.GetAxisPosition() >= 0 )
			{
				StrokeDrawing.DrawSegment( context, points[0].X, points[0].Y, points[1].X, points[1].Y, axis.GetLineFormat() );
			}

		// The points are moved only after both lines are drawn, so NextTo labels follow the
		// shifted line rather than the base one.
		if( axis.GetLabelPosition() == QuadKind.NextTo )
			{
				points[0].Y -= offset;
				points[1].Y -= offset;
			}

		chart.GetStyle();
		TextFormat textFormat = axis.GetTextFormat();
		chart.GetStyle().Refresh();
		float margin = axis.GetTextFormat().GetAlphaLevel();

		double angle;

		// A vertical axis would divide by zero in the slope, so it gets pi/2 directly; otherwise
		// the angle comes from the absolute slope and lies between 0 and pi/2.
		if( points[1].X == points[0].X )
			{
				angle = 1.5707963267948966;
			}
		else
			{
				angle = Math.Atan( ( double )Math.Abs( ( points[0].Y - points[1].Y ) / ( points[1].X - points[0].X ) ) );
			}

		int degrees = GeometryHelper.RoundToInt( 180d * angle / 3.141592653589793 );
		bool isHorizontal = false;

		if( !( degrees > GeometryHelper.PixelMargin ) )
			{
				isHorizontal = true;
			}

		// Each label gets an equal slot: for a line from X 0 to 300 with 3 labels, stepX is 100
		// and slot 1 is centred at 150. With no labels the loop body never runs.
		float stepX = ( float )( points[1].X - points[0].X ) / axis.Labels.Count;
		float stepY = ( float )( points[1].Y - points[0].Y ) / axis.Labels.Count;
		TextAlignment horizontalAlignment = TextAlignment.Center;
		TextAlignment verticalAlignment = TextAlignment.Center;

		for( int index = 0; index < axis.Labels.Count; index++ )
		{
			int labelIndex = index;

			if( axis.IsReversed() )
				{
					labelIndex = axis.Labels.Count - 1 - index;
				}

			string text = FormatCellValue( axis, axis.Labels[labelIndex] );

			if( axis.GetLabelPosition() == QuadKind.None )
				{
					continue;
				}

			// The interval test uses labelIndex, so on a reversed axis the kept labels are still
			// counted from the start of the label list; with interval 2 and five labels, entries
			// 0, 2 and 4 are drawn.
			if( labelIndex % axis.GetLabelInterval() != 0 )
				{
					continue;
				}

			RectangleF bounds = RectangleF.Empty;
			horizontalAlignment = TextAlignment.Center;
			verticalAlignment = TextAlignment.Center;

			if( chart.GetAxisPosition() >= 0 )
				{
					if( points[0].Y == points[1].Y )
						{
							bounds.X = points[0].X + index * stepX + stepX / 2f - axis.LabelWidth / 2f;
							bounds.Y = points[0].Y + margin;
							verticalAlignment = TextAlignment.Top;
							bounds.Width = axis.LabelWidth;
							bounds.Height = axis.LabelHeight;
						}
					else if( isHorizontal )
						{
							bounds.X = points[0].X + index * stepX + stepX / 2f - axis.LabelWidth / 2f;
							bounds.Y = points[0].Y + index * stepY + stepY / 2f;
							bounds.Y += margin;
							verticalAlignment = TextAlignment.Top;
							bounds.Width = axis.LabelWidth;
							bounds.Height = axis.LabelHeight;
						}
					else
						{
							// Horizontal clearance that keeps half the label height plus the
							// margin off a line sloped at angle; the signs of the steps then pick
							// the side and the alignment.
							float slant = ( float )( axis.LabelHeight / 2f / Math.Tan( angle ) + margin / Math.Sin( angle ) );

							if( stepX > 0f && stepY > 0f )
								{
									bounds.X = points[0].X + index * stepX + stepX / 2f - slant - axis.LabelWidth;
									horizontalAlignment = TextAlignment.Right;
								}
							else if( stepX < 0f && stepY > 0f )
								{
									bounds.X = points[0].X + index * stepX + stepX / 2f + slant;
									horizontalAlignment = TextAlignment.Left;
								}
							else if( stepX < 0f && stepY < 0f )
								{
									bounds.X = points[0].X + index * stepX + stepX / 2f - slant - axis.LabelWidth;
									horizontalAlignment = TextAlignment.Right;
								}
							else
								{
									bounds.X = points[0].X + index * stepX + stepX / 2f + slant;
									horizontalAlignment = TextAlignment.Left;
								}

							bounds.Y = points[0].Y + index * stepY + stepY / 2f - axis.LabelHeight / 2f;
							bounds.Width = axis.LabelWidth;
							bounds.Height = axis.LabelHeight;
						}
				}
			else if( !crossesAtDefault && axis.GetLabelPosition() == QuadKind.NextTo )
				{
					// Reached only for a negative axis position with a non-default crossing and
					// NextTo labels; labels go above the line, LabelHeight plus margin up.
					if( points[0].Y == points[1].Y )
						{
							bounds.X = points[0].X + index * stepX + stepX / 2f - axis.LabelWidth / 2f;
							bounds.Y = points[0].Y - axis.LabelHeight - margin;
							bounds.Width = axis.LabelWidth;
							bounds.Height = axis.LabelHeight;
						}
					else if( isHorizontal )
						{
							bounds.X = points[0].X + index * stepX + stepX / 2f - axis.LabelWidth / 2f;
							bounds.Y = points[0].Y + index * stepY + stepY / 2f;
							bounds.Y -= margin;
							bounds.Y -= axis.LabelHeight;
							verticalAlignment = TextAlignment.Bottom;
							bounds.Width = axis.LabelWidth;
							bounds.Height = axis.LabelHeight;
						}
					else
						{
							float slant = ( float )( axis.LabelHeight / 2f / Math.Tan( angle ) + margin / Math.Sin( angle ) );

							if( stepX > 0f && stepY < 0f )
								{
									bounds.X = points[0].X + index * stepX + stepX / 2f - slant - axis.LabelWidth;
									horizontalAlignment = TextAlignment.Right;
								}
							else if( stepX < 0f && stepY < 0f )
								{
									bounds.X = points[0].X + index * stepX + slant;
									horizontalAlignment = TextAlignment.Left;
								}
							else if( stepX < 0f && stepY > 0f )
								{
									bounds.X = points[0].X + index * stepX + stepX / 2f - axis.LabelWidth - slant;
									horizontalAlignment = TextAlignment.Right;
								}
							else
								{
									bounds.X = points[0].X + index * stepX + stepX / 2f + slant;
									horizontalAlignment = TextAlignment.Left;
								}

							bounds.Y = points[0].Y + index * stepY + stepY / 2f - axis.LabelHeight / 2f;
							bounds.Width = axis.LabelWidth;
							bounds.Height = axis.LabelHeight;
						}
				}

			// Empty or non-positive bounds mean no branch placed the label, so it is skipped; the
			// rectangle is rounded to whole pixels before drawing.
			if( !bounds.IsEmpty && bounds.Width > 0f && bounds.Height > 0f )
				{
					DrawRotatedText( context, Rectangle.Round( bounds ), text, textFormat.GetAngle(), textFormat.GetDefaultSpacing(), textFormat.ForeColor(), horizontalAlignment, verticalAlignment );
				}
		}

		DrawDashedPath( context, axis, offset, axis.Labels.Count );
	}
}

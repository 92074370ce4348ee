/*
 * Turns a series' data points into screen points inside a plot rectangle, then draws the
 * connecting line and moves each point's marker. BuildSeriesPoints picks horizontal and vertical
 * axis settings by the series' arrow type. It converts their ranges and the base value through
 * ComputeLog when IsRunning is set, then maps each entry's Duration to X and its Offset to Y
 * relative to baseY. Along the way it gives each position to the series' upper and lower nodes
 * with sizes in pixels and records which points carry a label. It keeps null slots for skipped
 * entries so that list index matches data index, which ClipPointsToBounds relies on.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Graphics;
using Spire.Presentation;
using System.Collections;
using System.Drawing;
using Spire.Presentation.Charts;
internal partial struct SeriesPointBuilder
{
	internal static ArrayList BuildSeriesPoints(RenderContext context, ChartSeries2 series, Rectangle bounds, float baseY, double baseValue, int count)
	{
		PrintLayout layout = series.GetLayout();
		ArrowType2 arrowType = series.GetArrowType();
		AnimationEffect6 horizontalEffect;
		AnimationEffect6 verticalEffect;
		// Secondary series take the page one and three views; every other arrow type takes the
		// page two and four views.
		if (arrowType != ArrowType2.Secondary)
		{
			horizontalEffect = layout.GetPageTwoView();
			verticalEffect = layout.GetPageFourView();
		}
		else
		{
			horizontalEffect = layout.GetPageOneView();
			verticalEffect = layout.GetPageThreeView();
		}
		// Only the range ends and baseValue pass through ComputeLog; entry.Duration and
		// entry.Offset below are used as read.
		double minY = verticalEffect.IsRunning() ? verticalEffect.ComputeLog(verticalEffect.MoveDistance()) : verticalEffect.MoveDistance();
		double maxY = verticalEffect.IsRunning() ? verticalEffect.ComputeLog(verticalEffect.StartOffset()) : verticalEffect.StartOffset();
		baseValue = verticalEffect.IsRunning() ? verticalEffect.ComputeLog(baseValue) : baseValue;
		double minX = horizontalEffect.IsRunning() ? horizontalEffect.ComputeLog(horizontalEffect.MoveDistance()) : horizontalEffect.MoveDistance();
		double maxX = horizontalEffect.IsRunning() ? horizontalEffect.ComputeLog(horizontalEffect.StartOffset()) : horizontalEffect.StartOffset();
		ArrayList labelPoints = new ArrayList();
		// Pixels per X unit; for example, a width of 400 over an X range of 0 to 8 gives 50.
		double scaleX = bounds.Width / (maxX - minX);
		ArrayList points = new ArrayList();
		PointCollection dataPoints = series.GetDataPoints();
		for (int index = 0; index < count; index++)
		{
			AnimationSequence2 entry = dataPoints.GetEntry(index);
			// Null, empty or active entries get a null slot, keeping points aligned with data
			// indices; both DrawSeriesLine and ClipPointsToBounds receive the list with these
			// gaps.
			if (entry == null || entry.IsEmpty() || entry.IsActive())
			{
				points.Add(null);
				continue;
			}
			// With scaleX 50, minX 0 and Duration 3, pointX is 150 before the bounds offset is
			// applied.
			double pointX = (float)scaleX * (entry.Duration() - minX);
			// Looping measures X from the right edge: with X 10, width 400 and pointX 150, the
			// result is 260 instead of 160.
			if (!horizontalEffect.IsLooping())
			{
				pointX = bounds.X + pointX;
			}
			else
			{
				pointX = bounds.X + bounds.Width - pointX;
			}
			double pointY = baseY;
			double value = entry.Offset();
			// Pixel distance of the value from the base: value 30, base 10, Y range 0 to 100 and
			// height 200 give 40.
			double delta = (value - baseValue) / (maxY - minY) * bounds.Height;
			ShapeNode upperNode = series.GetUpperNode();
			PointF location = new PointF((float)pointX, baseY);
			double start = 0.0;
			double end = 0.0;
			float width = 0f;
			float height = 0f;
			// location.Y is moved by delta only inside this block, so when there is no upper node
			// the lower node also receives the unchanged baseY.
			if (upperNode != null)
			{
				switch (upperNode.GetStyleMode())
				{
				case LabelMode.Custom:
				{
					double itemValue = 0.0;
					try
					{
						// An index past the end of a list gives 0. A failed conversion is logged
						// and leaves itemValue as it was, so a failed secondary read makes end
						// equal to start.
						itemValue = upperNode.GetPrimaryItems().Count <= index ? 0.0 : Convert.ToDouble(upperNode.GetPrimaryItems()[index]);
					}
					catch (Exception ex)
					{
						GraphicsUtils.LogException(ex);
					}
					start = itemValue;
					try
					{
						itemValue = upperNode.GetSecondaryItems().Count <= index ? 0.0 : Convert.ToDouble(upperNode.GetSecondaryItems()[index]);
					}
					catch (Exception ex)
					{
						GraphicsUtils.LogException(ex);
					}
					end = itemValue;
					break;
				}
				case LabelMode.Fixed:
					start = upperNode.GetScale();
					end = start;
					break;
				case LabelMode.Percentage:
					// Percentage mode scales by the absolute X value; for example, scale 50 and
					// Duration -4 give 2.
					start = upperNode.GetScale() * Math.Abs(entry.Duration()) / 100.0;
					end = start;
					break;
				}
				// Upper node sizes use the X scale (bounds width over the X range); the lower node
				// below uses the Y scale instead.
				width = (float)(start / (maxX - minX) * bounds.Width);
				height = (float)(end / (maxX - minX) * bounds.Width);
				if (verticalEffect.IsLooping())
				{
					location.Y += (float)delta;
				}
				else
				{
					location.Y -= (float)delta;
				}
			}
			if (upperNode != null) upperNode.AddVertex(location, width, height);
			ShapeNode lowerNode = series.GetLowerNode();
			start = 0.0;
			end = 0.0;
			width = 0f;
			height = 0f;
			if (lowerNode != null)
			{
				switch (lowerNode.GetStyleMode())
				{
				case LabelMode.Custom:
				{
					double itemValue = 0.0;
					try
					{
						itemValue = lowerNode.GetPrimaryItems().Count <= index ? 0.0 : Convert.ToDouble(lowerNode.GetPrimaryItems()[index]);
					}
					catch (Exception ex)
					{
						GraphicsUtils.LogException(ex);
					}
					start = itemValue;
					try
					{
						itemValue = lowerNode.GetSecondaryItems().Count <= index ? 0.0 : Convert.ToDouble(lowerNode.GetSecondaryItems()[index]);
					}
					catch (Exception ex)
					{
						GraphicsUtils.LogException(ex);
					}
					end = itemValue;
					break;
				}
				case LabelMode.Fixed:
					start = lowerNode.GetScale();
					end = start;
					break;
				case LabelMode.Percentage:
					// The lower node's percentage uses the entry's Y value, Offset, rather than
					// Duration.
					start = lowerNode.GetScale() * Math.Abs(entry.Offset()) / 100.0;
					end = start;
					break;
				}
				width = (float)start / (float)(maxY - minY) * bounds.Height;
				height = (float)end / (float)(maxY - minY) * bounds.Height;
			}
			if (lowerNode != null) lowerNode.AddVertex(location, width, height);
			// Same sign rule as location.Y above: looping adds delta, otherwise it is subtracted
			// from baseY.
			if (verticalEffect.IsLooping())
			{
				pointY += delta;
			}
			else
			{
				pointY -= delta;
			}
			PointF point = new PointF((float)pointX, (float)pointY);
			points.Add(point);
			SliceLabel2 label = entry.Trigger();
			if (label.HasLabel())
			{
				// Each labelled point is stored as series index, data index, screen point and
				// horizontal axis settings.
				labelPoints.Add(new object[4]
				{
					series.GetSeriesIndex(),
					index,
					point,
					horizontalEffect
				});
			}
		}
		// The count includes null slots, so two entries with one skipped still reach
		// DrawSeriesLine.
		if (points.Count > 1)
		{
			RadialLayout.DrawSeriesLine(context, series, points, bounds);
		}
		ClipPointsToBounds(context, series, points, bounds);
		return labelPoints;
	}

	internal static void ClipPointsToBounds(RenderContext context, ChartSeries2 series, IList points, Rectangle bounds)
	{
		bounds = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
		// Growing by one pixel on each side keeps points on the edge; for example, a point at
		// bounds.Right + 1 still passes the test below.
		bounds.Inflate(1, 1);
		for (int i = 0; i < points.Count; i++)
		{
			// The entry is looked up by the same index as the point; for lists built by
			// BuildSeriesPoints, a null entry always has a null point and is skipped before use.
			AnimationSequence2 entry = series.GetDataPoints().GetEntry(i);
			object obj = points[i];
			if (obj == null)
			{
				continue;
			}
			PointF pointF = (PointF)obj;
			if (pointF.X < (float)bounds.X || pointF.X > (float)bounds.Right || pointF.Y > (float)bounds.Bottom || pointF.Y < (float)bounds.Y)
			{
				continue;
			}
			// Points outside the grown bounds, or whose sequencer reports it cannot move, are left
			// where they are.
			if (!entry.Sequencer().CanMove())
			{
				continue;
			}
			entry.Sequencer().MoveTo(pointF.X, pointF.Y);
		}
	}
}

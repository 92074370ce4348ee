/*
 * Draws a multi-ring pie (doughnut) chart: each series in the list becomes one concentric ring
 * between the hole and the outer radius, and the first series' first-slice angle and hole size
 * govern every ring. Each method makes two passes, first filling and stroking one closed wedge
 * path per nonzero point, then centering a data label in the middle of each wedge. Only the
 * outermost ring's slices are pushed out by their explosion, and the label pass repeats that
 * offset so labels follow their slices. Both methods share centerX, centerY and ringRect across
 * loops and reset the center between passes. Both need a nonempty list, since item 0 is read
 * first.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct PieChartRenderer2
{
	/// <summary>
	/// Takes the radius as half the bounds width with no allowance for explosion, so an exploded
	/// outer slice reaches past that radius.
	/// </summary>
	private static void DrawPieSeries(RenderContext context, ChartModel2 chart, Rectangle bounds, IList seriesList)
	{
		// Only this series' settings shape the layout; other series contribute just their points
		// and styles.
		DataSeries firstSeries = (DataSeries)seriesList[0];
		int firstSliceAngle = firstSeries.GetFirstSliceAngle();
		int holeSize = firstSeries.GetHoleSize();
		double radius = bounds.Width / 2d;
		double holeRadius = radius * holeSize / 100d;
		// Example: width 200 and hole size 50 give radius 100 and holeRadius 50; with two series
		// ringWidth is 25, so ring 0 spans 50 to 75 and ring 1 spans 75 to 100.
		double ringWidth = (radius - holeRadius) / seriesList.Count;
		double centerX = bounds.X + bounds.Width / 2d;
		double centerY = bounds.Y + bounds.Height / 2d;
		RectangleF ringRect = new RectangleF((float)(centerX - radius), (float)(centerY - radius), (float)(2d * radius), (float)(2d * radius));
		// Shrinking the full circle by (radius - holeRadius) on each side leaves a square of
		// radius holeRadius around the center, the inner edge of ring 0.
		ringRect.X += (float)(radius - holeRadius);
		ringRect.Y += (float)(radius - holeRadius);
		ringRect.Width -= 2f * (float)(radius - holeRadius);
		ringRect.Height -= 2f * (float)(radius - holeRadius);
		double ringRadius = holeRadius;
		int ringIndex = 0;
		while (ringIndex < seriesList.Count)
		{
			DataSeries series = (DataSeries)seriesList[ringIndex];
			series.GetIndex();
			double total = 0d;
			SampleCollection points = series.GetSamples();
			int index = 0;
			while (index < points.Count)
			{
				// Totals use absolute values, so a negative value takes a slice sized by its
				// magnitude.
				total += Math.Abs(points.GetPoint(index).GetValue());
				index++;
			}
			// GDI+ arc angles run clockwise from three o'clock, so subtracting 90 makes a
			// first-slice angle of 0 start at twelve o'clock.
			double startAngle = firstSliceAngle - 90f;
			double sweep = 0d;
			index = 0;
			while (index < points.Count)
			{
				DataPoint3 sample = points.GetSample(index);
				// Zero points are skipped without moving startAngle, so they take no space and get
				// no path.
				if (points.GetPoint(index).GetValue() == 0d)
				{
					index++;
					continue;
				}
				sweep = GetSweepAngle(points.GetPoint(index).GetValue(), total);
				// Forces a tiny positive sweep instead of a zero-length arc.
				if (sweep == 0d)
				{
					sweep = 0.001;
				}
				// Explosion applies only to the last (outermost) ring. ringRect is rebuilt around
				// the moved center on every slice, so each slice starts from the unshifted bounds
				// center.
				if (ringIndex == seriesList.Count - 1)
				{
					// Converts the clockwise GDI+ angle to a counterclockwise math angle (360
					// minus it), and the Y term below is subtracted because screen Y grows
					// downward.
					double explodeAngle = (360d - startAngle - sweep / 2d) * Math.PI / 180d;
					double explodeOffset = radius * sample.GetExplosion() / 100d;
					centerX = bounds.X + bounds.Width / 2d + explodeOffset * Math.Cos(explodeAngle);
					centerY = bounds.Y + bounds.Height / 2d - explodeOffset * Math.Sin(explodeAngle);
					ringRect.X = (float)(centerX - ringRadius);
					ringRect.Y = (float)(centerY - ringRadius);
					ringRect.Width = (float)(2d * ringRadius);
					ringRect.Height = (float)(2d * ringRadius);
				}
				// The wedge is inner arc forward, radial line out, outer arc backward, then radial
				// line back in, which closes the ring segment.
				GraphicsPath path = new GraphicsPath();
				RectangleF innerArc = MathHelper2.Normalize(ringRect);
				path.AddArc(innerArc, (float)startAngle, (float)sweep);
				// Example: startAngle -90 and sweep 0 give 450 degrees, so cos is 0 and sin is 1,
				// which puts the point straight above the center.
				double angle = (360d - startAngle - sweep) * Math.PI / 180d;
				PointF innerEnd = new PointF((float)(centerX + ringRadius * Math.Cos(angle)), (float)(centerY - ringRadius * Math.Sin(angle)));
				PointF outerEnd = new PointF((float)(centerX + (ringRadius + ringWidth) * Math.Cos(angle)), (float)(centerY - (ringRadius + ringWidth) * Math.Sin(angle)));
				path.AddLine(innerEnd, outerEnd);
				// The outer arc's box is the inner box grown by ringWidth on every side.
				RectangleF outerArc = MathHelper2.Normalize(ringRect);
				outerArc.X -= (float)ringWidth;
				outerArc.Y -= (float)ringWidth;
				outerArc.Width += 2f * (float)ringWidth;
				outerArc.Height += 2f * (float)ringWidth;
				path.AddArc(outerArc, (float)(startAngle + sweep), -(float)sweep);
				angle = (360d - startAngle) * Math.PI / 180d;
				PointF innerStart = new PointF((float)(centerX + ringRadius * Math.Cos(angle)), (float)(centerY - ringRadius * Math.Sin(angle)));
				PointF outerStart = new PointF((float)(centerX + (ringRadius + ringWidth) * Math.Cos(angle)), (float)(centerY - (ringRadius + ringWidth) * Math.Sin(angle)));
				path.AddLine(outerStart, innerStart);
				RectangleF pathBounds = PathBounds.GetBounds(path);
				// The brush is sized to the wedge's bounds and disposed in the finally block even
				// if filling throws; the pen below is handled the same way.
				Brush brush = BrushPainter.CreateBrush(sample.GetFill(), pathBounds);
				try
				{
					context.FillPath(brush, path);
				}
				finally
				{
					if (brush != null)
						((IDisposable)brush).Dispose();
				}
				Pen pen = PenFactory.CreatePen(sample.GetLine());
				try
				{
					context.DrawPath(pen, path);
				}
				finally
				{
					if (pen != null)
						((IDisposable)pen).Dispose();
				}
				// Only drawn slices advance the angle, so the next wedge starts where this one
				// ended.
				startAngle += sweep;
				index++;
			}
			// Moves the inner edge out to the next ring. On the outermost ring this grows a box
			// around the last exploded center, but no ring follows.
			ringRadius += ringWidth;
			ringRect.X -= (float)ringWidth;
			ringRect.Y -= (float)ringWidth;
			ringRect.Width += 2f * (float)ringWidth;
			ringRect.Height += 2f * (float)ringWidth;
			ringIndex++;
		}
		// The slice pass left the center shifted by the last exploded slice, so the label pass
		// starts from the true center.
		centerX = bounds.X + bounds.Width / 2d;
		centerY = bounds.Y + bounds.Height / 2d;
		float labelWidth;
		// Without custom label options, labels may be 20% of the chart width wide. With them, they
		// may be the full pie diameter.
		if (!chart.GetLabelOptions().IsCustom())
		{
			labelWidth = chart.GetWidth() * 0.2f;
		}
		else
		{
			labelWidth = (float)(2d * radius);
		}
		float labelHeight = chart.GetHeight();
		int seriesPosition = 0;
		while (seriesPosition < seriesList.Count)
		{
			DataSeries series = (DataSeries)seriesList[seriesPosition];
			int seriesIndex = series.GetIndex();
			SampleCollection points = series.GetSamples();
			double startAngle = firstSliceAngle - 90f;
			double sweep = 0d;
			double total = 0d;
			int index = 0;
			while (index < points.Count)
			{
				total += Math.Abs(points.GetPoint(index).GetValue());
				index++;
			}
			// Puts the label midway through its ring; in the example above ring 0 labels sit at
			// 62.5 and ring 1 labels at 87.5.
			double labelRadius = holeRadius + seriesPosition * ringWidth + ringWidth / 2d;
			int pointIndex = 0;
			while (pointIndex < points.Count)
			{
				if (points.GetPoint(pointIndex).GetValue() == 0d)
				{
					pointIndex++;
					continue;
				}
				// Fallback share when the total is zero, passed to text measuring and drawing.
				double ratio = 0.01;
				if (total != 0d)
				{
					ratio = Math.Abs(points.GetPoint(pointIndex).GetValue()) / total;
				}
				// The size is measured first so the box can be centered on the anchor point below.
				SizeF labelSize = MeasureCellText(context, chart.GetDataLabels(), seriesIndex, pointIndex, ratio, labelWidth, labelHeight, 0d);
				// Unlike the slice pass, a zero sweep is not bumped here.
				sweep = GetSweepAngle(points.GetPoint(pointIndex).GetValue(), total);
				double midAngle = (360d - startAngle - sweep / 2d) * Math.PI / 180d;
				// Recomputes the same outward offset as the slice pass so outer-ring labels move
				// with their exploded slices.
				if (seriesPosition == seriesList.Count - 1)
				{
					double explodeOffset = radius * points.GetPoint(pointIndex).GetExplosion() / 100d;
					centerX = bounds.X + bounds.Width / 2d + explodeOffset * Math.Cos(midAngle);
					centerY = bounds.Y + bounds.Height / 2d - explodeOffset * Math.Sin(midAngle);
				}
				double labelX = centerX + labelRadius * Math.Cos(midAngle);
				double labelY = centerY - labelRadius * Math.Sin(midAngle);
				// Shifts by half the measured size so the label is centered on the ring's
				// mid-angle point.
				labelX -= labelSize.Width / 2f;
				labelY -= labelSize.Height / 2f;
				RectangleF labelRect = new RectangleF((float)labelX, (float)labelY, labelSize.Width, labelSize.Height);
				DrawCellText(context, chart, seriesIndex, pointIndex, ratio, labelRect, 0d);
				startAngle += sweep;
				pointIndex++;
			}
			seriesPosition++;
		}
	}

	/// <summary>
	/// Draws the same rings and labels as DrawPieSeries, but divides the radius by (1 + first
	/// series explosion / 100) so exploded slices stay inside the bounds. Example: width 200 and
	/// explosion 25 give radius 80, and an offset of 20 brings the outer edge back to 100.
	/// </summary>
	private static void DrawPieLabels(RenderContext context, ChartModel2 chart, Rectangle bounds, IList seriesList)
	{
		DataSeries firstSeries = (DataSeries)seriesList[0];
		int firstSliceAngle = firstSeries.GetFirstSliceAngle();
		int holeSize = firstSeries.GetHoleSize();
		double radius = bounds.Width / 2d / (1f + firstSeries.GetExplosion() / 100f);
		double holeRadius = radius * holeSize / 100d;
		double ringWidth = (radius - holeRadius) / seriesList.Count;
		double centerX = bounds.X + bounds.Width / 2d;
		double centerY = bounds.Y + bounds.Height / 2d;
		double ringRadius = holeRadius;
		// Builds the hole-sized square around the center directly, rather than shrinking the full
		// circle as in DrawPieSeries.
		RectangleF ringRect = RectangleF.Empty;
		ringRect.X = (float)(centerX - ringRadius);
		ringRect.Y = (float)(centerY - ringRadius);
		ringRect.Width = (float)(2d * ringRadius);
		ringRect.Height = (float)(2d * ringRadius);
		int ringIndex = 0;
		while (ringIndex < seriesList.Count)
		{
			DataSeries series = (DataSeries)seriesList[ringIndex];
			series.GetIndex();
			double total = 0d;
			SampleCollection points = series.GetSamples();
			int index = 0;
			while (index < points.Count)
			{
				total += Math.Abs(points.GetPoint(index).GetValue());
				index++;
			}
			double startAngle = firstSliceAngle - 90f;
			double sweep = 0d;
			index = 0;
			while (index < points.Count)
			{
				DataPoint3 sample = points.GetSample(index);
				if (points.GetPoint(index).GetValue() == 0d)
				{
					index++;
					continue;
				}
				sweep = GetSweepAngle(points.GetPoint(index).GetValue(), total);
				if (sweep == 0d)
				{
					sweep = 0.001;
				}
				// Same outermost-only explosion as DrawPieSeries, here using the reduced radius
				// for the offset.
				if (ringIndex == seriesList.Count - 1)
				{
					double explodeAngle = (360d - startAngle - sweep / 2d) * Math.PI / 180d;
					double explodeOffset = radius * sample.GetExplosion() / 100d;
					centerX = bounds.X + bounds.Width / 2d + explodeOffset * Math.Cos(explodeAngle);
					centerY = bounds.Y + bounds.Height / 2d - explodeOffset * Math.Sin(explodeAngle);
					ringRect.X = (float)(centerX - ringRadius);
					ringRect.Y = (float)(centerY - ringRadius);
					ringRect.Width = (float)(2d * ringRadius);
					ringRect.Height = (float)(2d * ringRadius);
				}
				GraphicsPath path = new GraphicsPath();
				RectangleF innerArc = MathHelper2.Normalize(ringRect);
				path.AddArc(innerArc, (float)startAngle, (float)sweep);
				double angle = (360d - startAngle - sweep) * Math.PI / 180d;
				PointF innerEnd = new PointF((float)(centerX + ringRadius * Math.Cos(angle)), (float)(centerY - ringRadius * Math.Sin(angle)));
				PointF outerEnd = new PointF((float)(centerX + (ringRadius + ringWidth) * Math.Cos(angle)), (float)(centerY - (ringRadius + ringWidth) * Math.Sin(angle)));
				path.AddLine(innerEnd, outerEnd);
				RectangleF outerArc = MathHelper2.Normalize(ringRect);
				outerArc.X -= (float)ringWidth;
				outerArc.Y -= (float)ringWidth;
				outerArc.Width += 2f * (float)ringWidth;
				outerArc.Height += 2f * (float)ringWidth;
				path.AddArc(outerArc, (float)(startAngle + sweep), -(float)sweep);
				angle = (360d - startAngle) * Math.PI / 180d;
				PointF innerStart = new PointF((float)(centerX + ringRadius * Math.Cos(angle)), (float)(centerY - ringRadius * Math.Sin(angle)));
				PointF outerStart = new PointF((float)(centerX + (ringRadius + ringWidth) * Math.Cos(angle)), (float)(centerY - (ringRadius + ringWidth) * Math.Sin(angle)));
				path.AddLine(outerStart, innerStart);
				RectangleF pathBounds = PathBounds.GetBounds(path);
				Brush brush = BrushPainter.CreateBrush(sample.GetFill(), pathBounds);
				try
				{
					context.FillPath(brush, path);
				}
				finally
				{
					if (brush != null)
						((IDisposable)brush).Dispose();
				}
				Pen pen = PenFactory.CreatePen(sample.GetLine());
				try
				{
					context.DrawPath(pen, path);
				}
				finally
				{
					if (pen != null)
						((IDisposable)pen).Dispose();
				}
				startAngle += sweep;
				index++;
			}
			// After the last ring, ringRadius equals holeRadius plus count times ringWidth, which
			// is the reduced radius.
			ringRadius += ringWidth;
			ringRect.X -= (float)ringWidth;
			ringRect.Y -= (float)ringWidth;
			ringRect.Width += 2f * (float)ringWidth;
			ringRect.Height += 2f * (float)ringWidth;
			ringIndex++;
		}
		// Clears the explosion shift left by the slice pass before placing labels.
		centerX = bounds.X + bounds.Width / 2d;
		centerY = bounds.Y + bounds.Height / 2d;
		float labelWidth;
		if (!chart.GetLabelOptions().IsCustom())
		{
			labelWidth = chart.GetWidth() * 0.2f;
		}
		else
		{
			// Custom labels may span the full reduced diameter, because ringRadius now equals the
			// outer radius.
			labelWidth = (float)(2d * ringRadius);
		}
		float labelHeight = chart.GetHeight();
		int seriesPosition = 0;
		while (seriesPosition < seriesList.Count)
		{
			DataSeries series = (DataSeries)seriesList[seriesPosition];
			int seriesIndex = series.GetIndex();
			SampleCollection points = series.GetSamples();
			double startAngle = firstSliceAngle - 90f;
			double sweep = 0d;
			double total = 0d;
			int index = 0;
			while (index < points.Count)
			{
				total += Math.Abs(points.GetPoint(index).GetValue());
				index++;
			}
			// Uses the reduced radius's ring geometry, so labels stay midway through the rings
			// drawn above.
			double labelRadius = holeRadius + seriesPosition * ringWidth + ringWidth / 2d;
			int pointIndex = 0;
			while (pointIndex < points.Count)
			{
				if (points.GetPoint(pointIndex).GetValue() == 0d)
				{
					pointIndex++;
					continue;
				}
				double ratio = 0.01;
				if (total != 0d)
				{
					ratio = Math.Abs(points.GetPoint(pointIndex).GetValue()) / total;
				}
				SizeF labelSize = MeasureCellText(context, chart.GetDataLabels(), seriesIndex, pointIndex, ratio, labelWidth, labelHeight, 0d);
				sweep = GetSweepAngle(points.GetPoint(pointIndex).GetValue(), total);
				double midAngle = (360d - startAngle - sweep / 2d) * Math.PI / 180d;
				if (seriesPosition == seriesList.Count - 1)
				{
					// Scales the offset by the reduced radius, matching the slice pass in this
					// method.
					double explodeOffset = radius * points.GetPoint(pointIndex).GetExplosion() / 100d;
					centerX = bounds.X + bounds.Width / 2d + explodeOffset * Math.Cos(midAngle);
					centerY = bounds.Y + bounds.Height / 2d - explodeOffset * Math.Sin(midAngle);
				}
				double labelX = centerX + labelRadius * Math.Cos(midAngle);
				double labelY = centerY - labelRadius * Math.Sin(midAngle);
				labelX -= labelSize.Width / 2f;
				labelY -= labelSize.Height / 2f;
				RectangleF labelRect = new RectangleF((float)labelX, (float)labelY, labelSize.Width, labelSize.Height);
				DrawCellText(context, chart, seriesIndex, pointIndex, ratio, labelRect, 0d);
				startAngle += sweep;
				pointIndex++;
			}
			seriesPosition++;
		}
	}
}

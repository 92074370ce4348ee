/*
 * Lays out a pie chart whose trailing data points are split off into a stacked bar beside it. The
 * pie gains one extra slice that stands for the bar's total. LayoutSlices first places the pie and
 * the bar inside the bounds and divides the points between them. It then makes passes in a fixed
 * order: slice fill paths, slice outline paths, bar segment rectangles, optional connector lines,
 * then pie labels and bar labels. Nothing is drawn here; paths, rectangles and line endpoints are
 * handed to per-point and per-series objects. Label text goes through MeasureFormattedText and
 * FormatParagraph with the same index, percentage and aggregate value.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct PieChartRenderer
{
	private static void LayoutSlices(RenderContext2 context, ChartModel2 model, Rectangle bounds, ChartSeries3 series)
	{
		int pieRadius = model.aghp();
		int barWidth = model.aghr();
		int gap = model.aghs();
		DataPoint3 otherPoint = series.avke();
		// Leftover width after the pie diameter, gap and bar, split evenly on both sides. Example:
		// width 400, radius 100, gap 50 and bar 50 give a margin of 100, so the pie centre is 150
		// right of bounds.X and the bar starts at bounds.X + 300.
		int margin = bounds.Width - (2 * pieRadius + gap + barWidth);
		int pieCenterX = bounds.X + margin / 2 + pieRadius;
		int pieCenterY = bounds.Y + bounds.Height / 2;
		int barX = bounds.Right - margin / 2 - barWidth;
		int barCenterY = pieCenterY;
		model.aghe();
		int labelFormat = series.avky();
		PointCollection points = series.avko();
		int count = points.Count;
		int pieCount;
		int barCount;
		// A single point goes entirely to the bar, so the pie holds only the aggregate slice,
		// which then fills the whole circle.
		if (count == 1)
		{
			pieCount = 1;
			barCount = 1;
		}
		else
		{
			// About a third of the points go to the bar, and the pie keeps the rest plus slot 0
			// for the aggregate. Example: 6 points with barCount 2 give pieCount 5.
			barCount = MathHelper.rcf(count / 3f);
			pieCount = count - barCount + 1;
		}

		double[] pieValues = new double[pieCount];
		double[] barValues = new double[barCount];
		double pieTotal = 0.0;
		double barTotal = 0.0;
		double total = 0.0;
		// Points fill pie slots 1 to pieCount-1 in order and then the bar from slot 0. In the
		// example, points 0-3 land in pieValues[1..4] and points 4-5 in barValues[0..1]. Values
		// are absolute, and total sums every point to serve as the label percentage denominator.
		for (int index = 0; index < count; index++)
		{
			if (index + 1 < pieCount)
			{
				pieValues[index + 1] = Math.Abs(points.__n5feceb66ffc86f38d952786c(index).__n3fdba35f04dc8c462986c992());
				pieTotal += pieValues[index + 1];
			}
			else
			{
				barValues[index + 1 - pieCount] = Math.Abs(points.__n5feceb66ffc86f38d952786c(index).__n3fdba35f04dc8c462986c992());
				barTotal += barValues[index + 1 - pieCount];
			}
			total += Math.Abs(points.__n5feceb66ffc86f38d952786c(index).__n3fdba35f04dc8c462986c992());
		}
		// Slot 0 is the aggregate slice, so adding barTotal makes pieTotal count the bar points
		// once.
		pieValues[0] = barTotal;
		pieTotal += barTotal;

		// Slice fills
		double startAngle = (pieTotal == 0.0) ? 0.0 : (-Math.Abs(pieValues[0]) / pieTotal * 360.0 / 2.0);
		// The start angle centres the aggregate slice on 0 degrees, the side facing the bar. A 25%
		// aggregate starts at -45 and sweeps 90. With only one slot, the full circle simply starts
		// at 0.
		if (pieCount == 1)
		{
			startAngle = 0.0;
		}
		double sweepAngle = 0.0;
		Rectangle pieRect = new Rectangle(pieCenterX - pieRadius, pieCenterY - pieRadius, 2 * pieRadius, 2 * pieRadius);
		for (int index = 0; index < pieValues.Length; index++)
		{
			DataPoint3 point = null;
			if (pieValues[index] == 0.0)
			{
				continue;
			}
			// Slot i above 0 belongs to point i-1. Slot 0 belongs to the series' separate point
			// object; without one, no object receives its path.
			if (index != 0)
			{
				point = points.aeog(index - 1);
			}
			else if (otherPoint != null)
			{
				// The palette is requested with one colour more than the point count, and its last
				// entry, at index count, colours the aggregate slice.
				Color[] palette = model.__ne629fa6598d732768f7c726b().ajrm().axrm(model.__nf5ca38f748a1d6eaf726b8a4(), count + 1);
				Color otherColor = palette[count];
				otherPoint.amie().__n5feceb66ffc86f38d952786c(otherColor);
				point = otherPoint;
			}
			sweepAngle = ComputeSweepAngle(pieValues[index], pieTotal);
			// A zero sweep is nudged to 0.001 so AddPie still gets a wedge.
			if (sweepAngle == 0.0)
			{
				sweepAngle = 0.001;
			}
			GraphicsPath slicePath = new GraphicsPath();
			slicePath.AddPie(pieRect, (float)startAngle, (float)sweepAngle);
			if (point != null)
			{
				point.amie().__n5feceb66ffc86f38d952786c(slicePath);
			}
			startAngle += sweepAngle;
		}

		// Slice outlines
		startAngle = (pieTotal == 0.0) ? 0.0 : (-Math.Abs(pieValues[0]) / pieTotal * 360.0 / 2.0);
		if (pieCount == 1)
		{
			startAngle = 0.0;
		}
		for (int index = 0; index < pieValues.Length; index++)
		{
			DataPoint3 point = null;
			if (pieValues[index] == 0.0)
			{
				continue;
			}
			if (index != 0)
			{
				point = points.aeog(index - 1);
			}
			else if (otherPoint != null)
			{
				point = otherPoint;
			}
			sweepAngle = ComputeSweepAngle(pieValues[index], pieTotal);
			if (sweepAngle == 0.0)
			{
				sweepAngle = 0.001;
			}
			GraphicsPath outlinePath = new GraphicsPath();
			// A full-circle slice is outlined with AddArc, so no radius line runs from the centre
			// to the rim.
			if (sweepAngle != 360.0)
			{
				outlinePath.AddPie(pieRect, (float)startAngle, (float)sweepAngle);
			}
			else
			{
				outlinePath.AddArc(pieRect, (float)startAngle, (float)sweepAngle);
			}
			if (point != null)
			{
				point.amif().__n5feceb66ffc86f38d952786c(outlinePath);
			}
			startAngle += sweepAngle;
		}

		// Bar segments
		double barTop = barCenterY - barWidth;
		// Segments stack downward from barWidth above the centre line over a total height of
		// 2*barWidth. Each segment's height is its share of barTotal.
		for (int index = 0; index < barValues.Length; index++)
		{
			if (barValues[index] == 0.0)
			{
				continue;
			}
			// Bar slot i belongs to point pieCount-1+i, the first point after those in the pie.
			int pointIndex = pieValues.Length - 1 + index;
			DataPoint3 point = points.aeog(pointIndex);
			double height = Math.Abs(barValues[index]) / barTotal * 2.0 * barWidth;
			RectangleF barRect = new RectangleF((float)barX, (float)barTop, (float)barWidth, (float)height);
			point.amie().__n5feceb66ffc86f38d952786c(barRect);
			point.amif().__n5feceb66ffc86f38d952786c(barRect);
			barTop += height;
		}

		// Connector lines between pie and bar
		if (series.__neb1e33e8a81b697b75855af6())
		{
			PointF barTopLeft = new PointF((float)barX, (float)(barCenterY - barWidth));
			PointF barBottomLeft = new PointF((float)barX, (float)(barCenterY + barWidth));
			double angle;
			// If the aggregate slice spans more than half the circle, the connector starts at
			// acos(radius/distance) plus asin(barWidth/distance). Here distance is the horizontal
			// gap from the pie centre to the bar, since both share one centre line. Otherwise the
			// connector leaves from the aggregate slice's edges at plus and minus half its angle.
			if (Math.Abs(pieValues[0]) / pieTotal * 2.0 * Math.PI > Math.PI)
			{
				double distance = Math.Sqrt(Math.Pow((double)(barCenterY - pieCenterY), 2.0) + Math.Pow((double)(barX - pieCenterX), 2.0));
				angle = Math.Acos(pieRadius / distance) + Math.Asin(barWidth / distance);
			}
			else
			{
				angle = Math.Abs(pieValues[0]) / pieTotal * Math.PI;
			}
			// Y is subtracted because screen y grows downward. The lower point mirrors the upper
			// one across the centre line.
			PointF upperPoint = new PointF((float)(pieCenterX + pieRadius * Math.Cos(angle)), (float)(pieCenterY - pieRadius * Math.Sin(angle)));
			PointF lowerPoint = new PointF((float)(pieCenterX + pieRadius * Math.Cos(-angle)), (float)(pieCenterY - pieRadius * Math.Sin(-angle)));
			series.avkv().__n5feceb66ffc86f38d952786c(upperPoint, barTopLeft);
			series.avkv().__n5feceb66ffc86f38d952786c(lowerPoint, barBottomLeft);
		}

		// Pie labels
		ChartElement label = series.avkh();
		// percentage is set to each slice's share before MeasureFormattedText runs, so the
		// measured and drawn text use the same value.
		double percentage = pieValues[0];
		SizeF labelSize = new SizeF(0f, 0f);
		double labelX = 0.0;
		double labelY = 0.0;
		// Labels use counter-clockwise, y-up angles in which startAngle is the current slice's
		// leading edge. The aggregate slice again straddles 0, so its mid-angle is 0.
		startAngle = (pieTotal == 0.0) ? 0.0 : (Math.Abs(pieValues[0]) / pieTotal * 180.0);
		double labelEndAngle = -startAngle;
		if (pieCount == 1)
		{
			startAngle = 0.0;
		}
		sweepAngle = 0.0;
		float labelFactor = model.__nc6f3ac57944a531490cd3990();
		for (int index = 0; index < pieValues.Length; index++)
		{
			if (pieValues[index] == 0.0)
			{
				continue;
			}
			DataPoint3 point = null;
			double explosion = 0.0;
			if (index != 0)
			{
				point = points.aeog(index - 1);
			}
			else if (otherPoint != null)
			{
				point = otherPoint;
			}
			// When a slot has no point, label keeps its previous element, starting from the
			// series' element. Explosion is a percentage of the radius added to every placement
			// distance.
			if (point != null)
			{
				label = point.amig();
				explosion = point.__nf5ca38f748a1d6eaf726b8a4() / 100f;
			}
			float labelExtent;
			if (!label.amgy().atid().tde())
			{
				labelExtent = model.__n5feceb66ffc86f38d952786c() * 0.2f;
			}
			else
			{
				labelExtent = model.__n5feceb66ffc86f38d952786c() * 0.175f;
			}
			// The share is taken against all points, not pieTotal, and a zero total falls back to
			// 0.01.
			percentage = (total == 0.0) ? 0.01 : (pieValues[index] / total);
			labelSize = MeasureFormattedText(context, model.aghe(), labelFormat, index - 1, percentage, labelExtent, labelFactor, pieValues[0]);
			sweepAngle = (pieTotal == 0.0) ? 0.0 : (pieValues[index] / pieTotal * 360.0);
			double labelRadius = pieRadius * explosion;
			// Example: a slice starting at 45 and sweeping 90 has its mid-angle at 0.
			double midAngle = (startAngle - sweepAngle / 2.0) % 360.0;
			double midRadians = midAngle * Math.PI / 180.0;
			bool placed = false;
			LabelPosition position = label.__n2c624232cdd221771294dfbb();
			labelX = 0.0;
			labelY = 0.0;
			// Only the default branch can fail to place a label. If the label neither fits inside
			// the slice nor gets a non-empty anchor, the position switches to OutsideEnd and the
			// next pass places it outside, so the loop runs at most twice.
			while (!placed)
			{
				double distance;
				switch (position)
				{
					case LabelPosition.Outside:
					case LabelPosition.OutsideEnd:
						distance = labelRadius + pieRadius * 1.04;
						labelX = distance * Math.Cos(midRadians);
						labelY = distance * Math.Sin(midRadians);
						OffsetOutsideLabel(ref labelX, ref labelY, midAngle, labelSize);
						placed = true;
						break;
					case LabelPosition.Center:
						distance = labelRadius + pieRadius * 0.5;
						labelX = distance * Math.Cos(midRadians);
						labelY = distance * Math.Sin(midRadians);
						labelX -= labelSize.Width / 2f;
						labelY += labelSize.Height / 2f;
						placed = true;
						break;
					case LabelPosition.InsideEnd:
						distance = labelRadius + pieRadius * 0.96;
						labelX = distance * Math.Cos(midRadians);
						labelY = distance * Math.Sin(midRadians);
						OffsetInsideLabel(ref labelX, ref labelY, midAngle, labelSize);
						placed = true;
						break;
					default:
						distance = labelRadius + pieRadius * 0.96;
						labelX = distance * Math.Cos(midRadians);
						labelY = distance * Math.Sin(midRadians);
						OffsetInsideLabel(ref labelX, ref labelY, midAngle, labelSize);
						RectangleF insideRect = new RectangleF((float)labelX, (float)labelY, labelSize.Width, labelSize.Height);
						if (FitsInsideSlice(context, (float)labelEndAngle, (float)startAngle, (float)sweepAngle, (float)pieRadius, (float)labelRadius, insideRect, label))
						{
							placed = true;
						}
						else
						{
							PointF anchor = ComputeAnchorPoint(context, (float)labelEndAngle, (float)startAngle, (float)sweepAngle, (float)pieRadius, (float)labelRadius, labelSize, label);
							if (!anchor.IsEmpty)
							{
								labelX = anchor.X;
								labelY = anchor.Y;
								placed = true;
							}
							else
							{
								position = LabelPosition.OutsideEnd;
							}
						}
						break;
				}
			}
			// Offsets are relative to the pie centre with y up, so they are converted to screen
			// coordinates here.
			labelX = pieCenterX + labelX;
			labelY = pieCenterY - labelY;
			// Unless both flags hold, the rounded rectangle is stored in atho and atij() is
			// called. The position is then read back from athn, which may differ from the computed
			// one.
			if (!label.amgy().__n19581e27de7ced00ff1ce50b() || !label.amgy().__n4a44dc15364204a80fe80e90())
			{
				label.amgy().atho = new Rectangle(MathHelper.rcf(labelX), MathHelper.rcf(labelY), MathHelper.rcf(labelSize.Width), MathHelper.rcf(labelSize.Height));
				label.amgy().atij();
				labelX = label.amgy().athn.X;
				labelY = label.amgy().athn.Y;
			}
			RectangleF textRect = new RectangleF((float)labelX, (float)labelY, labelSize.Width, labelSize.Height);
			FormatParagraph(context, model, labelFormat, index - 1, percentage, textRect, pieValues[0]);
			// The next slice begins where this one ended, moving clockwise on screen.
			startAngle -= sweepAngle;
			labelEndAngle += sweepAngle;
		}

		// Bar labels
		barTop = barCenterY - barWidth;
		labelFactor = model.__nc6f3ac57944a531490cd3990();
		// Resetting to the series element stops the last pie point's label settings from carrying
		// into the bar.
		label = series.avkh();
		for (int index = 0; index < barValues.Length; index++)
		{
			if (barValues[index] == 0.0)
			{
				continue;
			}
			DataPoint3 point = null;
			int pointIndex = pieValues.Length + index - 1;
			// Bar slots are checked against the point count before fetching, and a missing point
			// leaves the current label element in use.
			if (pointIndex < series.avko().Count)
			{
				point = points.aeog(pointIndex);
			}
			if (point != null)
			{
				label = point.amig();
			}
			float labelExtent;
			if (!label.amgy().atid().tde())
			{
				labelExtent = model.__n5feceb66ffc86f38d952786c() * 0.2f;
			}
			else
			{
				labelExtent = model.__n5feceb66ffc86f38d952786c() * 0.175f;
			}
			double height = Math.Abs(barValues[index]) / barTotal * 2.0 * barWidth;
			labelX = barX;
			labelY = barTop;
			barTop += height;
			percentage = (total == 0.0) ? 0.01 : (barValues[index] / total);
			labelSize = MeasureFormattedText(context, model.aghe(), labelFormat, pointIndex, percentage, labelExtent, labelFactor, pieValues[0]);
			// Center centres the text in its segment, and InsideEnd centres it horizontally at the
			// segment's top. Any other position puts it 1 pixel right of the bar, centred
			// vertically.
			switch (label.__n2c624232cdd221771294dfbb())
			{
				case LabelPosition.Center:
					labelX += (barWidth - labelSize.Width) / 2f;
					labelY += (height - labelSize.Height) / 2.0;
					break;
				case LabelPosition.InsideEnd:
					labelX += (barWidth - labelSize.Width) / 2f;
					break;
				default:
					labelX = labelX + barWidth + 1.0;
					labelY += (height - labelSize.Height) / 2.0;
					break;
			}
			if (!label.amgy().__n19581e27de7ced00ff1ce50b() || !label.amgy().__n4a44dc15364204a80fe80e90())
			{
				label.amgy().atho = new Rectangle(MathHelper.rcf(labelX), MathHelper.rcf(labelY), MathHelper.rcf(labelSize.Width), MathHelper.rcf(labelSize.Height));
				label.amgy().atij();
				labelX = label.amgy().athn.X;
				labelY = label.amgy().athn.Y;
			}
			RectangleF textRect = new RectangleF((float)labelX, (float)labelY, labelSize.Width, labelSize.Height);
			FormatParagraph(context, model, labelFormat, pointIndex, percentage, textRect, pieValues[0]);
		}
	}
}
